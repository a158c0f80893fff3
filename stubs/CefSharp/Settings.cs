// Stand-in for the CefSharp settings members the main program (008) uses (not the real library):
// custom scheme registration and command-line switches on the settings, kept as plain data.
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>The command-line switches of the settings; Add(name) adds a switch without a value.</summary>
    public class CommandLineArgDictionary : Dictionary<string, string>
    {
        public void Add(string arg)
        {
            Add(arg, "1");
        }
    }

    public partial class CefCustomScheme
    {
        public string SchemeName { get; set; }
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

}

namespace CefSharp.WinForms
{
    public partial class CefSettings
    {
        public List<CefCustomScheme> CefCustomSchemes { get; } = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            CefCustomSchemes.Add(scheme);
        }
    }
}
