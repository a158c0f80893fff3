// Test-only look-alike of the WPF type (WindowsBase) that fields of 008's show items are typed with
// and the tool editor's insert makes, so Mono can load them; not the real library.
namespace System.Windows { public struct Size { public Size(double width, double height) : this() { Width = width; Height = height; } public double Width { get; set; } public double Height { get; set; } } }
