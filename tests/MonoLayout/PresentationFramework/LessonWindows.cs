// Test-only look-alikes of the WPF types (PresentationFramework) that fields of 008's lesson windows
// are typed with, so Mono can lay those windows out when it compiles the console's MQTT dispatch
// (MQTTTool.PublishReceived, which names them through ManageWindows); not the real library. Border,
// Ellipse and Rectangle keep the margin and size they are given; nothing else of them runs.
namespace System.Windows
{
    public static class SystemParameters
    {
        public static double PrimaryScreenWidth { get { return 0; } }
        public static double PrimaryScreenHeight { get { return 0; } }
    }
}
namespace System.Windows.Controls
{
    public class Border : FrameworkElement { } public class Canvas { } public class CheckBox { } public class ComboBox { }
    public class ContentControl { } public class DockPanel { } public class Frame { } public class GridSplitter { }
    public class Image { } public class Label { } public class ListBox { }
    public class Page { } public class ProgressBar : Primitives.RangeBase { } public class ScrollViewer { } public class StackPanel { }
    public class TabControl { } public class TextBlock { public string Text { get; set; } } public class Viewbox { } public class WrapPanel { }
}
namespace System.Windows.Media.Animation { public class ThicknessAnimation { } }
namespace System.Windows.Shapes { public class Ellipse : FrameworkElement { } public class Polygon { } public class Rectangle : FrameworkElement { } }
