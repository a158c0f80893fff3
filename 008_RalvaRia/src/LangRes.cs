namespace RalvaRia
{
    /// <summary>Texts of the main window (each constant holds its own name).</summary>
    public static partial class LangRes
    {
        public const string HINT = "HINT";
        public const string LOGIN_FAILURE = "LOGIN_FAILURE";
        public const string CONFIRM = "CONFIRM";
    }
}
