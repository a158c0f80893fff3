namespace RalvaRia
{
    /// <summary>Texts of the main window (each constant holds its own name).</summary>
    public static partial class DSConstText
    {
        public const string c_TITLE = "c_TITLE";
        public const string c_mainTitle_ex = "c_mainTitle_ex";
        public const string c_classTitle_ex = "c_classTitle_ex";
    }
}
