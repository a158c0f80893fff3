using System.Windows;

namespace RalvaRia.Login.SSO
{
    /// <summary>
    /// The single-sign-on login page (WinForms host). After ShowDialog, ParamterString holds the
    /// user string the page returned, or "exit" / empty when nothing was signed in.
    /// </summary>
    public class SSOLoginForm : System.Windows.Forms.Form
    {
        public Window m_ownerwin;
        public string ParamterString = "";
    }

    /// <summary>The single-sign-on login page as a WPF window; same result as SSOLoginForm.</summary>
    public class SSOLoginWindow : Window
    {
        public Window m_ownerwin;
        public string ParamterString = "";
        public SettingWin m_setting_win;
        public string m_ShowType;
    }
}
