// Stand-in for MahApps.Metro (not the real library): maps the XAML namespace the project's
// views use onto the stand-in controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "Controls")]
