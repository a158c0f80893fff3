// Test-only look-alike of WPF's System.Windows.Application (PresentationFramework) in the form the
// console's MQTT dispatch uses it (Application.Current.Dispatcher); not the real library. There is
// one application object, as App.Main makes one before any window; its Dispatcher is the one that
// every look-alike object shares (WindowsBase), which runs a delegate at once.
namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; } = new Application();
    }
}
