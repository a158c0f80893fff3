// Test-only look-alikes of the WPF types that 011's ShockWaveUserControl.cs names, and of those that
// App.Main and ShockWaveWindow's fields name, so Mono can load App (Mono has no WPF). They only hold
// what the code sets, so the tests can read it back; Run shows nothing.
namespace System.Windows
{
    public class Window
    {
        public double Width, Height, Left, Top;
    }

    public enum ShutdownMode { OnLastWindowClose, OnMainWindowClose, OnExplicitShutdown }

    public class Application
    {
        public Window MainWindow { get; set; }
        public ShutdownMode ShutdownMode { get; set; }
        public int Run(Window window) { return 0; }
    }
}

namespace System.Windows.Controls
{
    public class Border
    {
    }

    public class Button { } public class TextBlock { }
}

namespace System.Windows.Shapes { public class Path { } }

namespace System.Windows.Forms.Integration { public class WindowsFormsHost { } }
