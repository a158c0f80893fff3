using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("CefDSWeb")]
[assembly: AssemblyProduct("CefDSWeb")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
// Logs (InfoLog) go where log4net.config beside the program says.
[assembly: log4net.Config.XmlConfigurator(ConfigFile = "log4net.config", Watch = false)]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ToolBrowser.Tests")]
