namespace ToolBrowser.ObteRix
{
    /// <summary>
    /// Stand-in for the program's language-resource lookup (not the real one).
    /// It decodes nothing: it answers the key it is asked for.
    /// </summary>
    public class LanguageHelper
    {
        public static string GetResText(string section, string key)
        {
            return key;
        }
    }
}
