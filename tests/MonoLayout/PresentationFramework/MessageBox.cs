// Test-only look-alike of WPF's System.Windows.MessageBox (PresentationFramework) in the form the
// add-in's LoginFromSignare calls it; not the real library: the text goes to the console, the answer is OK.
namespace System.Windows
{
    public enum MessageBoxResult { OK = 1 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.WriteLine(messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
