using System.Windows;

namespace RalvaRia.Login
{
    /// <summary>The dialog where offline resource files are added to the import list.</summary>
    public class OfflineAddFiles : Window
    {
        public OfflineAddFiles()
        {
            Title = "OfflineAddFiles";
            Width = 600;
            Height = 400;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
