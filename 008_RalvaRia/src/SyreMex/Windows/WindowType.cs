namespace RalvaRia.SyreMex.Windows
{
    /// <summary>The course panels of the teaching window (the type string a preview request names).</summary>
    public static class WindowType
    {
        public const string TASK = "TASK";
        public const string GUIDANCE = "GUIDANCE";
        public const string PLAY = "PLAY";
        public const string COURSE = "COURSE";
        public const string CASE = "CASE";
    }
}
