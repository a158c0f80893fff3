// Test-only look-alikes of the WPF types (PresentationCore) that 008's lesson windows and the
// console's MQTT dispatch name, so Mono can compile that dispatch; not the real library, they have
// no behaviour and nothing of them runs.
namespace System.Windows
{
    public enum Visibility { Visible, Hidden, Collapsed }
    public class UIElement
    {
        public Visibility Visibility { get { return Visibility.Visible; } set { } }
        public bool IsEnabled { get { return true; } set { } }
    }
    public class RoutedEventArgs : EventArgs { public bool Handled { get; set; } }
    public class UIPropertyMetadata { public UIPropertyMetadata(object defaultValue) { } }
}
namespace System.Windows.Ink { public class IncrementalStrokeHitTester { } public class Stroke { } public class StrokeCollection { } }
namespace System.Windows.Media { public class MediaPlayer { } public class RotateTransform { } public class ScaleTransform { } public class SolidColorBrush { } public class ImageBrush { } }
namespace System.Windows.Media.Imaging { public class BitmapSource { } }
