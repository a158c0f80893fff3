// Test-only look-alikes of the WPF types (PresentationCore) that 008's show window, its items, its
// laser pen and its spotlight name (and the teaching window's slide ink), so Mono can run the show
// window's handling of the pad's input; not the real library. Strokes and their points are kept as
// given (a copy of a stroke list holds the same strokes); the mouse button is never held.
namespace System.Windows.Input
{
    public enum MouseButtonState { Released, Pressed }
    public static class Mouse { public static MouseButtonState LeftButton { get { return MouseButtonState.Released; } } }
    public struct StylusPoint
    {
        public StylusPoint(double x, double y) : this() { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }
    public class StylusPointCollection : Collections.ObjectModel.Collection<StylusPoint> { }
}
namespace System.Windows.Ink
{
    public class DrawingAttributes
    {
        public Media.Color Color { get; set; }
        public bool IsHighlighter { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public DrawingAttributes Clone() { return (DrawingAttributes)MemberwiseClone(); }
    }
    public class Stroke
    {
        public Stroke(Input.StylusPointCollection stylusPoints) : this(stylusPoints, new DrawingAttributes()) { }
        public Stroke(Input.StylusPointCollection stylusPoints, DrawingAttributes drawingAttributes) { StylusPoints = stylusPoints; DrawingAttributes = drawingAttributes; }
        public Input.StylusPointCollection StylusPoints { get; set; }
        public DrawingAttributes DrawingAttributes { get; set; }
    }
    public class StrokeCollection : Collections.ObjectModel.Collection<Stroke>
    {
        public StrokeCollection() { }
        public StrokeCollection(Collections.Generic.IEnumerable<Stroke> strokes) : base(new Collections.Generic.List<Stroke>(strokes)) { }
    }
}
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
    }
}
namespace System.Windows.Media.Imaging { public class BitmapImage : BitmapSource { } }
