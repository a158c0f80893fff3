// Test-only look-alike of WPF's System.Windows.Controls.UserControl (PresentationFramework) so Mono
// can load the type of LoginWin's field; not the real library, it has no members.
namespace System.Windows.Controls
{
    public class UserControl
    {
    }
}
