// Test-only look-alike of WPF's System.Windows.Forms.Integration.ElementHost (WindowsFormsIntegration)
// so Mono can load the type of LoginWin's field; not the real library, it has no members.
namespace System.Windows.Forms.Integration
{
    public class ElementHost
    {
    }
}
