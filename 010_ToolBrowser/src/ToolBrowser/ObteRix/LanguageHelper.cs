namespace ToolBrowser.ObteRix
{
    /// <summary>
    /// Stand-in for the maker's language-resource lookup, which the first commit does not hold.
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
