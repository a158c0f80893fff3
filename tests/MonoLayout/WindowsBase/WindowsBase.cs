// Test-only look-alikes of the WPF types (WindowsBase) that 008's lesson windows, the console's
// MQTT dispatch, the login window and the show window name, so Mono can compile them; not the real
// library. Every object shares one Dispatcher, whose Invoke and BeginInvoke run the delegate at once
// (the login's UI updates, the spotlight's move).
namespace System.Windows
{
    public class DependencyProperty
    {
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) { return new DependencyProperty(); }
    }
    public class PropertyMetadata { }
    public struct Point { public Point(double x, double y) : this() { X = x; Y = y; } public double X { get; set; } public double Y { get; set; } }
    public struct Rect { public Rect(Size size) { X = 0; Y = 0; Width = size.Width; Height = size.Height; } public double X; public double Y; public double Width; public double Height; }
}
namespace System.Windows.Threading
{
    public class DispatcherObject
    {
        static readonly Dispatcher current = new Dispatcher();
        public Dispatcher Dispatcher { get { return current; } }
    }
    /// <summary>Runs what it is given at once, on the calling thread.</summary>
    public class Dispatcher
    {
        public DispatcherOperation BeginInvoke(Delegate method, params object[] args) { method.DynamicInvoke(args); return new DispatcherOperation(); }
        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method) { method.DynamicInvoke(); return new DispatcherOperation(); }
        public void Invoke(Action callback) { callback(); }
        public object Invoke(DispatcherPriority priority, Delegate method) { return method.DynamicInvoke(); }
    }
    public enum DispatcherPriority { Invalid = -1, Inactive, SystemIdle, ApplicationIdle, ContextIdle, Background, Input, Loaded, Render, DataBind, Normal, Send }
    public class DispatcherOperation { }
    public class DispatcherTimer { }
}
