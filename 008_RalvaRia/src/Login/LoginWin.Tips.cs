/*
 * Supports the login window by showing modal alert tips, animating the login buttons while a login
 * runs, and closing the window when a login succeeds. Each Show...Tip method builds a
 * DsAlertWindow from resource strings and shows it with ShowDialog, which blocks until the user
 * dismisses it. It does this only when m_bSilentLogin is false, so a silent login reports nothing
 * on screen. The nested sealed classes each bundle fields with a small method that reads or
 * changes the owning window's controls through those fields. They cover setting a captcha, showing
 * caller-supplied messages, toggling inputs during a login, running an external time-sync program
 * and reading the typed credentials.
 */
namespace RalvaRia.Login {
    using RalvaRia.SyreMex.Windows;
    using RalvaRia.ObvoTor;
    using RalvaRia.ServerInterface;
    using MahApps.Metro.Controls;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Controls;

    public partial class LoginWin : Window, IDisposable
    {
        /// <summary>
        /// Appends one dot to m_loginBtnContent4 per call and wraps once the text reaches 10
        /// characters. StartLoginingAnimation seeds the label with " " (length 1), so nine calls
        /// give " ........." (length 10), and the tenth call resets it to " ". The dots therefore
        /// cycle from zero to nine.
        /// </summary>
        private void UpdateLoginingDots()
        {
            // The length test uses >= rather than ==, so text that is already longer than 10
            // characters also resets on the next call instead of growing.
            if (this.m_loginBtnContent4.Text.ToString().Length >= 10)
            {
                this.m_loginBtnContent4.Text = " ";
            }
            else
            {
                this.m_loginBtnContent4.Text = this.m_loginBtnContent4.Text + ".";
            }
        }

        /// <summary>
        /// Every tip below follows this pattern: title key STR_MSG_TITLE_ALERT, a message key, and
        /// the STR_MSG_BTN_OK button label. Because ShowDialog is modal, the caller does not
        /// continue until the user closes the alert.
        /// </summary>
        private void ShowNetDisconnectedTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_NET_DISCONNECTED"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }

        private void ShowNetConnectFailedTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_NET_CONNECTED_FAILED"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Uses the same message key, STR_MSG_LOGINING_TIP, as ShowStillLoginingTip, so the two
        /// show identical text.
        /// </summary>
        private void ShowLoginingTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_LOGINING_TIP"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Unlike the other tips, this one also ends the logining state, whether or not the alert
        /// was shown.
        /// </summary>
        private void ShowPhoneRequestFailedTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_PHONE_REQUEST_FAILED"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
            // These lines run only after the modal dialog closes, so the login controls stay
            // disabled while the alert is on screen and are released once it is dismissed. In
            // silent mode they are released at once.
            this.m_bLogining = false;
            this.SetLoginingState(false);
        }

        /// <summary>
        /// The flag is set on both the instance and the static SystemConfigInfo before Close. Any
        /// Closing or Closed handler, and any code that checks SystemConfigInfo after the window is
        /// gone, therefore already sees the login as successful. FinishLogin performs the same
        /// three steps.
        /// </summary>
        private void CompleteLogin()
        {
            this.m_bLoginSuccess = true;
            SystemConfigInfo.m_bLoginSuccess = true;
            base.Close();
        }

        
        private void ShowStillLoginingTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_LOGINING_TIP"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }
        /// <summary>
        /// Shares the STR_MSG_USER_OR_PWD_ERR message with ShowAccountErrorTip.
        /// </summary>
        private void ShowUserOrPwdErrorTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_USER_OR_PWD_ERR"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }

        private void ShowIllegalVersionTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_ILLEGAL_VERSION_UPDATE"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }
        private void ShowIllegalSchoolTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_ILLEGAL_SCHOOL"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }
        private void ShowValidateCannotLoginTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_VALIDATE_ERROR_CANNOT_LOGIN"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }

        private void ShowValidateKickOutTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_VALIDATE_ERROR_KICK_OUT"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }

        private void ShowKickOutSecondTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_KICK_OUT_SECOND"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }

        /// <summary>
        /// ShowLoginFailAgainTip shows the same STR_MSG_LOGIN_FAIL text, so the two alerts are
        /// indistinguishable to the user.
        /// </summary>
        private void ShowLoginFailTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_LOGIN_FAIL"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }

        private void ShowLoginFailAgainTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_LOGIN_FAIL"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }
        
        private void ShowPwdSpecialTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_PWD_SPECIAL"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Shown for an empty user name or password, keyed by STR_MSG_PWD_NAME_NULL.
        /// </summary>
        private void ShowPwdOrNameEmptyTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_PWD_NAME_NULL"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }
        

        private void ShowLastPhoneTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_LAST_PHONE"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }
        

        /// <summary>
        /// Same effect as CompleteLogin: both success flags are set before Close raises its events.
        /// </summary>
        private void FinishLogin()
        {
            this.m_bLoginSuccess = true;
            SystemConfigInfo.m_bLoginSuccess = true;
            base.Close();
        }

        private void ShowRepeatPhoneTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_REPEAT_PHONE"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }
        private void ShowAccountErrorTip()
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), App.ResourceManager["STR_MSG_USER_OR_PWD_ERR"].ToString(), App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                window.ShowDialog();
            }
        }
        

        /// <summary>
        /// Carries a login request body (jo), the HTTP result model and the owning window, so that
        /// SetCaptcha and ShowHttpError can act on the same request.
        /// </summary>
        private sealed class CaptchaLoginClosure
        {
            public JObject jo;
            public HttpParamsModel httpParams;
            public LoginWin owner;



            /// <summary>
            /// Writes the trimmed captcha text into the "Captcha" key, replacing any earlier value.
            /// Surrounding spaces typed by the user are therefore not sent. This must run before jo
            /// is sent for the captcha to be included.
            /// </summary>
            internal void SetCaptcha()
            {
                this.jo["Captcha"] = this.owner.m_YzmLabel.Text.Trim();
            }

            internal void ShowHttpError()
            {
                // Shows the server's Errormsg text directly rather than a resource string, so the
                // wording comes from the HTTP response model.
                if (!this.owner.m_bSilentLogin)
                {
                    DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), this.httpParams.Errormsg, App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                    window.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Links a message to its CaptchaLoginClosure so the alert can reach the owning window
        /// through parent.owner.
        /// </summary>
        private sealed class CaptchaErrorClosure
        {
            public string info;
            public LoginWin.CaptchaLoginClosure parent;

            internal void ShowInfoAndRefreshCaptcha()
            {
                if (!this.parent.owner.m_bSilentLogin)
                {
                    new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), this.info, App.ResourceManager["STR_MSG_BTN_OK"].ToString()).ShowDialog();
                }
                // GetCaptcha runs even when the login is silent and after the dialog closes, so a
                // fresh captcha is requested after every captcha error.
                this.parent.owner.GetCaptcha();
            }
        }

        /// <summary>
        /// InfoAlertClosure, ErrorAlertClosure, LoginInfoAlertClosure and ServerInfoAlertClosure
        /// all show caller-supplied text with the same title and OK button. They differ only in the
        /// field name they read.
        /// </summary>
        private sealed class InfoAlertClosure
        {
            public string info;
            public LoginWin owner;

            internal void ShowInfo()
            {
                if (!this.owner.m_bSilentLogin)
                {
                    DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), this.info, App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                    window.ShowDialog();
                }
            }
        }

        private sealed class ErrorAlertClosure
        {
            public string errmsg;
            public LoginWin owner;

            internal void ShowError()
            {
                if (!this.owner.m_bSilentLogin)
                {
                    DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), this.errmsg, App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                    window.ShowDialog();
                }
            }
        }

        private sealed class LoginInfoAlertClosure
        {
            public string info;
            public LoginWin owner;

            internal void ShowInfo()
            {
                if (!this.owner.m_bSilentLogin)
                {
                    DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), this.info, App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                    window.ShowDialog();
                }
            }
        }

        private sealed class ServerInfoAlertClosure
        {
            public string info;
            public LoginWin owner;

            internal void ShowInfo()
            {
                if (!this.owner.m_bSilentLogin)
                {
                    DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), this.info, App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                    window.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Holds the owning window plus a flag. When state is true, the Set...Enabled methods
        /// disable their control, because each assigns !state.
        /// </summary>
        private sealed class LoginingStateClosure
        {
            public LoginWin owner;
            public bool state;

            /// <summary>
            /// Blanks all five button captions to a single space before starting m_loginTimer,
            /// giving UpdateLoginingDots its one-character starting text. It then disables every
            /// login button so a second login cannot be started.
            /// </summary>
            internal void StartLoginingAnimation()
            {
                this.owner.m_loginBtnContent.Text = " ";
                this.owner.m_loginBtnContent1.Text = " ";
                this.owner.m_loginBtnContent2.Text = " ";
                this.owner.m_loginBtnContent3.Text = " ";
                this.owner.m_loginBtnContent4.Text = " ";
                this.owner.m_loginTimer.Start();
                this.owner.m_loginBtn.IsEnabled = false;
                this.owner.m_loginBtn1.IsEnabled = false;
                this.owner.m_loginBtn2.IsEnabled = false;
                this.owner.m_loginBtn3.IsEnabled = false;
                this.owner.m_loginBtn4.IsEnabled = false;
            }

            /// <summary>
            /// Stops m_loginTimer before clearing the captions to empty strings, then re-enables
            /// all five buttons. This reverses StartLoginingAnimation.
            /// </summary>
            internal void StopLoginingAnimation()
            {
                this.owner.m_loginTimer.Stop();
                this.owner.m_loginBtnContent.Text = "";
                this.owner.m_loginBtnContent1.Text = "";
                this.owner.m_loginBtnContent2.Text = "";
                this.owner.m_loginBtnContent3.Text = "";
                this.owner.m_loginBtnContent4.Text = "";
                this.owner.m_loginBtn.IsEnabled = true;
                this.owner.m_loginBtn1.IsEnabled = true;
                this.owner.m_loginBtn2.IsEnabled = true;
                this.owner.m_loginBtn3.IsEnabled = true;
                this.owner.m_loginBtn4.IsEnabled = true;
            }

            internal void SetCaptchaEnabled()
            {
                // A state of true (logging in) locks the captcha field, and false unlocks it. The
                // five methods below apply the same rule to their own control.
                this.owner.m_YzmLabel.Enable = !this.state;
            }

            internal void SetUserEnabled()
            {
                this.owner.m_UserLabel.Enable = !this.state;
            }

            internal void SetPwdEnabled()
            {
                this.owner.m_PwdLabel.Enable = !this.state;
            }

            internal void SetRememberPwdEnabled()
            {
                this.owner.m_rememberPwd.IsEnabled = !this.state;
            }

            internal void SetLastPersonListEnabled()
            {
                this.owner.m_lastPersonList.IsEnabled = !this.state;
            }

            internal void SetSettingButtonEnabled()
            {
                this.owner.m_setbtn.IsEnabled = !this.state;
            }
        }

        /// <summary>
        /// Carries a DateTime into RunSyncTime, which launches SyncTime.exe from
        /// SystemConfigInfo.s_Path and passes that time to it.
        /// </summary>
        private sealed class SyncTimeClosure
        {
            public DateTime dt1;

            internal void RunSyncTime()
            {
                try
                {
                    // If SyncTime.exe is missing nothing happens. Any exception from the steps
                    // below is swallowed by the empty catch, so a failed sync never reaches the
                    // caller.
                    if (File.Exists(SystemConfigInfo.s_Path + @"\SyncTime.exe"))
                    {
                        Process process = new Process();
                        process.StartInfo.FileName = SystemConfigInfo.s_Path + @"\SyncTime.exe";
                        // Parses the text form of dt1 back into a DateTime and discards the
                        // result. If that text cannot be parsed, the FormatException jumps to the
                        // catch and the program is not started.
                        Convert.ToDateTime(this.dt1.ToString());
                        // The time is passed in the current culture's ToString format after "/s ".
                        process.StartInfo.Arguments = "/s " + this.dt1.ToString();
                        process.Start();
                        // Blocks the calling thread until SyncTime.exe exits.
                        process.WaitForExit();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Copies the remember-password choice, user name and password from the window's controls
        /// into plain fields so they can be used apart from the controls.
        /// </summary>
        private sealed class LoginInputClosure
        {
            public bool rememberPwd;
            public LoginWin owner;
            public string username;
            public string pwd;

            internal void ReadRememberPwd()
            {
                // The cast from bool? requires IsChecked to hold a value. An indeterminate (null)
                // checkbox state throws InvalidOperationException here.
                this.rememberPwd = (bool)this.owner.m_rememberPwd.IsChecked;
            }

            internal void ReadUserName()
            {
                this.username = this.owner.m_UserLabel.Text;
            }

            internal void ReadPassword()
            {
                // Reads the Password property of m_PwdLabel, so the password comes from that
                // control rather than from a Text property.
                this.pwd = this.owner.m_PwdLabel.Password;
            }
        }

        /// <summary>
        /// Pairs an HTTP result model with the window; ShowHttpError shows httpParams.Errormsg
        /// unless the login is silent.
        /// </summary>
        private sealed class HttpErrorClosure
        {
            public HttpParamsModel httpParams;
            public LoginWin owner;

            internal void ShowHttpError()
            {
                if (!this.owner.m_bSilentLogin)
                {
                    DsAlertWindow window = new DsAlertWindow(App.ResourceManager["STR_MSG_TITLE_ALERT"].ToString(), this.httpParams.Errormsg, App.ResourceManager["STR_MSG_BTN_OK"].ToString());
                    window.ShowDialog();
                }
            }
        }

        private sealed partial class HttpErrorInfoClosure
        {
            /// <summary>
            /// Holds a message alongside the HttpErrorClosure it belongs to, through which
            /// httpParams and the owning window are reachable.
            /// </summary>
            public string info;
            public LoginWin.HttpErrorClosure parent;
        }
    }
}
