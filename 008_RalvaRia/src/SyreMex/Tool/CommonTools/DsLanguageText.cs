using System.Windows;

namespace RalvaRia.SyreMex.Tool.CommonTools
{
    /// <summary>The language text looked up for a given application (one language table for the whole program).</summary>
    public static class DsLanguageText
    {
        public static string getLanguageText(this DsLanguage language, string key, Application app)
        {
            return language.getLanguageText(key);
        }
    }
}
