using System;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.Login
{
    /// <summary>
    /// LoginWin.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWin : System.Windows.Window, System.IDisposable, System.Windows.Markup.IComponentConnector
    {
        
        /// <summary>
        /// Sign-in data passed to the login flow; isQRlogin marks a QR-code sign-in rather than
        /// user and password.
        /// </summary>
        public struct LoginStruct
        {
            public string login_user;
            public string login_pwd;
            public Boolean isQRlogin;

        }

        // LastPersonInfo (the same five fields) is declared once, in LoginWin.AfterLogin.cs.

        /// <summary>
        /// Callback used to request a new captcha image.
        /// </summary>
        public delegate void RefreshCaptcha();
        
        private sealed partial class InfoTipClosure
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public InfoTipClosure()
            {
                cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.C0GHeInzquKIt();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ShowInfo()
            {
                // In silent sign-in no dialog is shown, so the login can proceed without waiting
                // for user input.
                if (!this.parent.owner.m_bSilentLogin)
                {
                    RalvaRia.SyreMex.Windows.DsAlertWindow ds_alert_win = new RalvaRia.SyreMex.Windows.DsAlertWindow(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(7580), this.info, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(7668));
                    // ShowDialog blocks until the alert window is closed, so code after ShowInfo() runs
                    // only after the user dismisses the notice.
                    ds_alert_win.ShowDialog();
                }
            }
        }
    }
}
