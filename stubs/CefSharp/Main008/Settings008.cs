// Stand-in for the CefSharp settings members the main program (008) uses (not the real library):
// custom scheme registration on the settings, kept as plain data.
using System.Collections.Generic;

namespace CefSharp
{
    public partial class CefCustomScheme
    {
        public string SchemeName { get; set; }
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    public partial class CefSettings
    {
        public List<CefCustomScheme> CefCustomSchemes { get; } = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            CefCustomSchemes.Add(scheme);
        }
    }
}
