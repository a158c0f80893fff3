using System;
using System.Windows;
using RalvaRia.CalteLor;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.ServerInterface;

namespace RalvaRia.Login.SSO
{
    /// <summary>
    /// The single-sign-on login page (WinForms host). It shows SystemConfigInfo.m_callefenLoginUrl in
    /// the program's browser control; when the sign-in service sends the page back with a ticket, the
    /// user string m_callefenCheckUrl answers for it becomes ParamterString and the form closes. After
    /// ShowDialog, ParamterString holds that user string, or "exit" / empty when nothing was signed in.
    /// </summary>
    public class SSOLoginForm : System.Windows.Forms.Form
    {
        public Window m_ownerwin;
        public string ParamterString = "";

        public SSOLoginForm()
        {
            Width = SystemConfigInfo.m_loginwidth;
            Height = SystemConfigInfo.m_loginheight;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            UCCEFControl browser = new UCCEFControl();
            browser.strUrl = SystemConfigInfo.m_callefenLoginUrl;
            browser.Dock = System.Windows.Forms.DockStyle.Fill;
            browser.OnLoadEnd += (s, args) =>
            {
                // Page loads end off the UI thread; the form is closed on its own thread.
                string user = CheckTicket(args.Url);
                if (user != "")
                {
                    ParamterString = user;
                    BeginInvoke(new Action(Close));
                }
            };
            Controls.Add(browser);
        }

        /// <summary>
        /// The user string m_callefenCheckUrl answers for the ticket of a page address (…?ticket=…),
        /// or "" when the address carries no ticket or the check fails.
        /// </summary>
        internal static string CheckTicket(string address)
        {
            int index = (address ?? "").IndexOf("ticket=");
            if (index < 0)
            {
                return "";
            }
            string ticket = address.Substring(index + "ticket=".Length).Split('&', '#')[0];
            HttpParamsModel hpm = new HttpParamsModel();
            hpm.Url = SystemConfigInfo.m_callefenCheckUrl + (SystemConfigInfo.m_callefenCheckUrl.Contains("?") ? "&" : "?") + "ticket=" + ticket;
            string user = WebUtil.HttpWebRequestAPI(hpm);
            if (!hpm.Errormsg.Trim().Equals(""))
            {
                InfoLog.write("单点登录-验证票据失败" + hpm.Errormsg, true);
                return "";
            }
            return user.Trim();
        }
    }

    /// <summary>The fields of the single-sign-on window that SettingWin and CalleFenLogin's branch for s_bUseForm off (which nothing sets) read; it shows no page.</summary>
    public class SSOLoginWindow : Window
    {
        public Window m_ownerwin;
        public string ParamterString = "";
        public SettingWin m_setting_win;
        public string m_ShowType;
    }
}
