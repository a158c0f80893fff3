// Test-only look-alikes of the WPF types (PresentationFramework) that 008's show window, its items
// and its spotlight name, so Mono can run the show window's handling of the pad's input; not the
// real library. An element keeps the size and margin it is given; its actual size is that size.
namespace System.Windows
{
    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) : this() { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }
    public class FrameworkElement : UIElement
    {
        public Thickness Margin { get { return Value<Thickness>("Margin"); } set { Store("Margin", value); } }
        public double Width { get { return Value<double>("Width"); } set { Store("Width", value); } }
        public double Height { get { return Value<double>("Height"); } set { Store("Height", value); } }
        public double ActualWidth { get { return Width; } }
        public double ActualHeight { get { return Height; } }
        public object Tag { get { return Value<object>("Tag"); } set { Store("Tag", value); } }
    }
}
namespace System.Windows.Controls
{
    public enum InkCanvasEditingMode { None, Ink }
    public class InkCanvas : FrameworkElement
    {
        public Ink.StrokeCollection Strokes { get; set; } = new Ink.StrokeCollection();
        public Ink.DrawingAttributes DefaultDrawingAttributes { get; set; } = new Ink.DrawingAttributes();
        public InkCanvasEditingMode EditingMode { get; set; }
    }
}
