// Test-only look-alikes of the WPF types that fields of 008's non-WPF classes are typed with (WebUtil's
// EvreDorSchoolWindow, PLWComView's window…), so Mono can load those classes; not the real library.
// The login window's text and password boxes keep what is written into them; a window shown is visible;
// a progress bar (the upload windows and controls) keeps its value and maximum.
namespace System.Windows { public class Window : FrameworkElement { public void Close() { } public void Show() { Visibility = Visibility.Visible; } public bool? ShowDialog() { throw new NotSupportedException(); } } public enum WindowState { Normal, Minimized, Maximized } }
namespace System.Windows.Controls
{
    public class TextBox { public string Text { get; set; } } public class PasswordBox { public string Password { get; set; } }
    public class Grid { } public class RowDefinition { } public class ColumnDefinition { } public class Button : FrameworkElement { } public class Control { } public class ListBoxItem { } public class RadioButton { } public class TreeViewItem { }
}
namespace System.Windows.Controls.Primitives
{
    public class Popup { }
    public class RangeBase : FrameworkElement
    {
        public double Value { get { return base.Value<double>("Value"); } set { Store("Value", value); } }
        public double Maximum { get { return base.Value<double>("Maximum"); } set { Store("Maximum", value); } }
    }
}
namespace System.Windows.Shapes { public class Path { } }
