// Test-only look-alikes of the WPF types (WindowsBase) that 008's lesson windows and the console's
// MQTT dispatch name, so Mono can compile that dispatch; not the real library, they have no
// behaviour and nothing of them runs.
namespace System.Windows
{
    public class DependencyProperty
    {
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) { return new DependencyProperty(); }
    }
    public class PropertyMetadata { }
    public struct Point { public double X; public double Y; }
    public struct Rect { public double X; public double Y; public double Width; public double Height; }
}
namespace System.Windows.Threading
{
    public class DispatcherObject
    {
        public Dispatcher Dispatcher { get { return null; } }
    }
    public class Dispatcher
    {
        public DispatcherOperation BeginInvoke(Delegate method, params object[] args) { throw new NotSupportedException(); }
        public void Invoke(Action callback) { throw new NotSupportedException(); }
        public object Invoke(DispatcherPriority priority, Delegate method) { throw new NotSupportedException(); }
    }
    public class DispatcherOperation { }
    public class DispatcherTimer { }
    public enum DispatcherPriority { Background = 4 }
}
