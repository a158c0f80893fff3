using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.Login.CustomUserControl
{
    /// <summary>
    /// The busy mark of the login window (LoginWin.SetLoginingState): shown while a login runs.
    /// </summary>
    public class LoginLoadingControl : ContentControl
    {
        public bool IsLoading
        {
            get { return this.Visibility == Visibility.Visible; }
            set { this.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
