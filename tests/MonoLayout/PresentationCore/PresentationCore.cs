// Test-only look-alikes of the WPF types (PresentationCore) that 008's lesson windows, the
// explain-together photo turn and the console's MQTT dispatch name, so Mono can compile them;
// not the real library. An element keeps the visibility it is given (a window shown is
// visible); nothing else of them runs.
namespace System.Windows
{
    public enum Visibility { Visible, Hidden, Collapsed }
    public class UIElement
    {
        // An element's values are kept beside it, not in fields: Mono hands these members to the
        // look-alike elements that do not derive from this class too.
        static readonly Runtime.CompilerServices.ConditionalWeakTable<object, Collections.Generic.Dictionary<string, object>> values =
            new Runtime.CompilerServices.ConditionalWeakTable<object, Collections.Generic.Dictionary<string, object>>();
        protected T Value<T>(string name) { object value; return values.GetOrCreateValue(this).TryGetValue(name, out value) ? (T)value : default(T); }
        protected void Store(string name, object value) { values.GetOrCreateValue(this)[name] = value; }
        public Visibility Visibility { get { return Value<Visibility>("Visibility"); } set { Store("Visibility", value); } }
        public bool IsEnabled { get { return true; } set { } }
        public void UpdateLayout() { }
    }
    public class RoutedEventArgs : EventArgs { public bool Handled { get; set; } }
    public class RoutedEvent { }
    public class UIPropertyMetadata { public UIPropertyMetadata(object defaultValue) { } }
}
namespace System.Windows.Ink { public class IncrementalStrokeHitTester { } }
namespace System.Windows.Media { public class MediaPlayer { } public class RotateTransform { } public class ScaleTransform { } public class SolidColorBrush { } public class ImageBrush { } }
namespace System.Windows.Media.Imaging { public class BitmapSource { } public enum Rotation { Rotate0, Rotate90, Rotate180, Rotate270 } }
namespace System.Windows.Media.Animation { public class DoubleAnimation { } }
