// Stand-ins for the decoders of the program's hidden strings (not the real ones): each decodes
// nothing, it hands back the key it is given (the key number as text, or the key string
// unchanged). No text is recovered from any key.
namespace RalvaRia
{
    /// <summary>Hidden strings of the main window pieces, by key number.</summary>
    public static class StringTable
    {
        public static string Get(int key) { return key.ToString(); }
    }

    /// <summary>Hidden strings of the lesson-preparation window, by encoded key.</summary>
    public static class KwPwYa1M_u8
    {
        public static string QQomoTMu3ONZN(string key) { return key; }
    }
}

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Hidden strings of the teaching window, by key number.</summary>
    public static class EncodedStrings
    {
        public static string Get(int key) { return key.ToString(); }
    }

    /// <summary>Hidden strings of the picture viewer, by key number.</summary>
    public static class ProtectedStrings
    {
        public static string Get(int key) { return key.ToString(); }
    }

    /// <summary>Hidden strings of the teaching window (MQTT topics among them), by key number.</summary>
    public static class SysInfoDescribe
    {
        public static readonly KeyedStrings Infostring = new KeyedStrings();
    }

    /// <summary>A table indexed by key number that gives the key number as text.</summary>
    public class KeyedStrings
    {
        public string this[int key] { get { return key.ToString(); } }
    }

    /// <summary>The timer window's text bundle, by key name.</summary>
    public class ResBundle
    {
        private static readonly ResBundle s_instance = new ResBundle();

        public static ResBundle getInstance() { return s_instance; }

        public string GetString(string key) { return key; }
    }
}

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>The in-class test windows' text resources, by key name.</summary>
    public static class Default
    {
        public static string GetString(string key) { return key; }
    }
}

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>Hidden strings of the sub-question window, by key number.</summary>
    public static class RunTime
    {
        public static class StringTable
        {
            public static string Get(int key) { return key.ToString(); }
        }
    }

    /// <summary>Hidden JSON key names of the sub-question window, by key number (as text).</summary>
    public static class _no
    {
        public static string no_ins(string key) { return key; }
    }
}

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>Hidden strings of the lesson-preparation dialogs, by key number.</summary>
    public static class StringResources
    {
        public static string Get(int key) { return key.ToString(); }
    }
}

namespace vJiGl01UUJfXfNWas3
{
    /// <summary>The hidden-string decoder of the ObteRix helpers and the windows: gives the key number as text.</summary>
    public static class DyyVDbaRvM1YfIq9il
    {
        public static string KX0HrYNeb(int key) { return key.ToString(); }
    }
}

namespace cH8IXcwQY4Peh2qpAn
{
    /// <summary>The start-up call the login and teaching windows make first; there is nothing to set up.</summary>
    public static class xrUtBVoaXtCT6B0w6a
    {
        public static void C0GHeInzquKIt() { }
    }
}

namespace RalvaRia.ObteRix
{
    /// <summary>Holder of the upload command's hidden strings.</summary>
    public static class EnumResClass
    {
        public static class CentricbarConstant
        {
            /// <summary>Hidden strings of the document upload command, by key number.</summary>
            public static class dsdocCmdPath
            {
                public static string KX0HrYNeb(int key) { return key.ToString(); }
            }
        }
    }
}

namespace RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend
{
    /// <summary>The group-send window's text resources, by key name (the key itself).</summary>
    public static class ResManager
    {
        public static string GetString(string key) { return key; }
    }
}

namespace RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass
{
    /// <summary>The paper-pen windows' text resources, by key name (the key itself).</summary>
    public static class StrResourceManageHelper
    {
        public static string GetString(string key) { return key; }
    }
}

namespace RalvaRia
{
    /// <summary>The main window's language texts, by key (the key itself).</summary>
    public static class DSLanguage
    {
        public static string GetValue(string key) { return key; }
    }
}
