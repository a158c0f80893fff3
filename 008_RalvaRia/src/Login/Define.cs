namespace RalvaRia.Login
{
    /// <summary>Login definitions.</summary>
    public static partial class Define
    {
        /// <summary>The login texts, by key name (the key itself).</summary>
        public static readonly LanguageManager language_manager = new LanguageManager();
    }

    /// <summary>Looks up a login text by its key.</summary>
    public class LanguageManager
    {
        public string GetString(string key) { return key; }
    }
}
