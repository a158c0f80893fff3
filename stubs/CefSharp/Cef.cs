// Stand-in for CefSharp's Cef/CefSettings (not the real library): keeps the settings it is given,
// starts no Chromium.
using System.Collections.Generic;

namespace CefSharp
{
    public static partial class Cef
    {
        public static string ChromiumVersion { get { return "stand-in"; } }
        public static string CefVersion { get { return "stand-in"; } }
        public static string CefSharpVersion { get { return "stand-in"; } }
        static bool initialized;

        /// <summary>Only once per process, like the real one.</summary>
        public static bool Initialize(WinForms.CefSettings settings)
        {
            if (initialized) return false;
            initialized = true;
            return true;
        }

        public static void EnableHighDPISupport() { }
    }

    public static partial class CefSharpSettings
    {
        public static bool LegacyJavascriptBindingEnabled { get; set; }
        public static bool SubprocessExitIfParentProcessClosed { get; set; }
    }

    public partial class BindingOptions
    {
        public bool CamelCaseJavascriptNames { get; set; } = true;
    }
}

namespace CefSharp.WinForms
{
    // In CefSharp.WinForms, as in the real library (callers write CefSharp.WinForms.CefSettings).
    public partial class CefSettings
    {
        public bool MultiThreadedMessageLoop { get; set; }
        public bool ExternalMessagePump { get; set; }
        public string CachePath { get; set; }
        public bool PersistSessionCookies { get; set; }
        public CommandLineArgDictionary CefCommandLineArgs { get; } = new CommandLineArgDictionary();
    }
}
