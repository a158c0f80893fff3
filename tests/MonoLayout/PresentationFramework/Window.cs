// Test-only look-alikes of the WPF types that fields of 008's non-WPF classes are typed with (WebUtil's
// EvreDorSchoolWindow, PLWComView's window…), so Mono can load those classes; not the real library,
// they have no members and nothing of them runs.
namespace System.Windows { public class Window { } public enum WindowState { Normal, Minimized, Maximized } }
namespace System.Windows.Controls { public class TextBox { } public class Grid { } public class RowDefinition { } public class Button { } }
namespace System.Windows.Controls.Primitives { public class Popup { } }
namespace System.Windows.Shapes { public class Path { } }
