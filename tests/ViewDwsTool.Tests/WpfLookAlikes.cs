// Test-only look-alikes of the two WPF types that 011's ShockWaveUserControl.cs names
// (Mono has no WPF). They only hold what the control sets, so the tests can read it back.
namespace System.Windows
{
    public class Window
    {
        public double Width, Height, Left, Top;
    }
}

namespace System.Windows.Controls
{
    public class Border
    {
    }
}
