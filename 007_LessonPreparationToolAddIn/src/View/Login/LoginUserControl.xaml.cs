/*
 * Runs the sign-in panel of a WPF control hosted in a WinForms login window. The constructor reads
 * the local XML config to choose a server and to prefill the last user, and loading the control
 * fetches a captcha image. A login click validates the inputs and starts a worker thread: DoLogin
 * posts the credentials, loads the current user's profile, loads configured tool URLs, saves the
 * user back to the XML file and closes the parent form. DoLoginFromWebSZ and DologinFromWeb are
 * alternative login flows. All of them write results into the static SystemConfigInfo and UserInfo
 * holders and report failures through alert dialogs, which m_bSilentLogin suppresses. Worker
 * threads reach the UI only through Dispatcher.Invoke, and SetLoginingState brackets each attempt
 * by disabling the inputs and then re-enabling them.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LessonPreparationToolAddIn.View.Login.CustomUserControl;
using LessonPreparationToolAddIn.WindowsAPI;
using LessonPreparationToolAddIn.ObvoTor;
using System.Xml;
using System.IO;
using System.Net;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.ServerInterface;
using LessonPreparationToolAddIn.Model;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using LessonPreparationToolAddIn.Model.Login;
using System.Net.NetworkInformation;
using System.Timers;
using System.Net.Http;

namespace LessonPreparationToolAddIn.View.Login
{
    /// <summary>
    /// LoginUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUserControl : UserControl
    {
        /// <summary>
        /// LoginOut raises this event with both arguments null, so a handler must not read sender
        /// or the event args.
        /// </summary>
        public delegate void CloseEvent(object sender, RoutedEventArgs e);
        public event CloseEvent CloseEventObject;

        /// <summary>
        /// Backing field for ParentForm, the WinForms host. The close, minimize, drag and settings
        /// handlers and the success path of DoLogin all dereference it, so it has to be set before
        /// the user can interact with the control.
        /// </summary>
        private LoginWin m_login_win;
        public LoginWin ParentForm
        {
            get { return m_login_win; }
            internal set { m_login_win = value; }
        }
        /// <summary>
        /// Copied from SystemConfigInfo once, in the constructor, before InitializeComponent runs.
        /// </summary>
        public string m_appdata_path;//local file dir
        /// <summary>
        /// Created lazily on the first settings click and reused on later clicks, so there is at
        /// most one settings window per control.
        /// </summary>
        public SettingWin m_setting_win;//local XML win
        /// <summary>
        /// Set to true only on the UI thread at the end of a successful login. The close button
        /// sets it to false just before closing the host, so the owner can read the outcome after
        /// the form closes.
        /// </summary>
        public bool m_bLoginSuccess;//login state

        /// <summary>
        /// Set to true at the start of every login flow and cleared on each exit path of those
        /// flows, including error returns.
        /// </summary>
        private bool m_bLogining;//login ing
        /// <summary>
        /// DologinFromWeb stops this timer when it is non-null. Nothing in this class assigns it.
        /// </summary>
        System.Timers.Timer m_icomnetTimer;
        private int _index = 0;
        private bool m_leftBtnCanShow;//left btn
        private bool m_rightBtnCanShow;//right btn
        private bool m_isOnLastPerson;
        public Model.Login.LoginModel s_login_model = null;
        /// <summary>
        /// Parsed response of the most recent password login. DoLogin and DoLoginFromWebSZ set it
        /// to null before parsing, so a failed parse does not leave the previous attempt's model in
        /// place.
        /// </summary>
        public SZLoginModel s_szlogin_model = null;
        System.Timers.Timer m_loginTimer;
        /// <summary>
        /// When true, every alert dialog in the login flows is skipped. The state reset after a
        /// failure still happens.
        /// </summary>
        public bool m_bSilentLogin = false;
        /// <summary>
        /// Set to true at the start of DologinFromWeb.
        /// </summary>
        public bool save_flag;
        /// <summary>
        /// Chosen by SetLoginType ("1" sets it, "0" clears it). DoLogin uses it to add a Type field
        /// to the request, and SaveConfig stores it as the user's login type "1" or "0".
        /// </summary>
        private bool m_isYuAccountLogin;
        /// <summary>
        /// Holds the last parsed captcha response from GetCaptcha. DoLogin copies its CaptchaKey
        /// into the request whenever this field is non-null, without checking its Status.
        /// </summary>
        public CaptchaModel batch_model;
        //-------------------------------------------------------------------------------------
        public struct LoginStruct
        {
            public string login_user;
            public string login_pwd;
        }
        //-------------------------------------------------------------------------------------
        public delegate void RefreshCaptcha();//refresh varication  code
        public event  RefreshCaptcha RefreshCaptchaHandler;
        
        /// <summary>
        /// LoginUserControl Construct
        /// </summary>
        public LoginUserControl()
        {
            m_appdata_path = SystemConfigInfo.s_AppDataPath;
            InitializeComponent();
            //local loding
            m_loginTimer = new System.Timers.Timer();
            m_loginTimer.Interval = 500;
            m_loginTimer.AutoReset = true;
            m_loginTimer.Elapsed += OnLoginStateTimer;

            // Must come after InitializeComponent, because GetLocalConfig writes the user,
            // password and remember controls and calls SetLoginType, which changes the button
            // brushes and underlines.
            GetLocalConfig();
        }
        /// <summary>
        /// 退出登录操作
        /// </summary>
        public void LoginOut()
        {
            CloseEventObject(null, null);
        }

        /// <summary>
        /// setting button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_SettingBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Marking the click handled stops the routed event from bubbling further up the
                // visual tree.
                e.Handled = true;
                // The settings window is a WinForms form, so it uses FormStartPosition. Owning it
                // by ParentForm keeps it tied to the login window.
                if (m_setting_win == null)
                {
                    m_setting_win = new SettingWin();
                    m_setting_win.Owner = ParentForm;
                    m_setting_win.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                }
                m_setting_win.Show();
            }
            catch (System.Exception ex)
            {
                // Failures while creating or showing the settings window are only logged. The
                // login panel stays usable.
                InfoLog.write("SettingWin ovewtime exception:" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// minimized button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_MinBtn(object sender, RoutedEventArgs e)
        {
            ParentForm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
        }

        /// <summary>
        /// load generating
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoginStateTimer(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires off the UI thread, so the text change is marshalled with Invoke. Each
            // tick appends three characters, so the length goes 0, 3, 6, 9, 12; at 12 the next
            // tick resets it to empty, giving a five-step cycle of 2.5 seconds. Only
            // m_loginBtnContent animates; m_loginBtnContent1 stays blank until the state is reset.
            m_loginBtnContent.Dispatcher.Invoke(
                delegate
                {
                    if (m_loginBtnContent.Text.ToString().Length >= 10)
                    {
                        m_loginBtnContent.Text = "";
                    }
                    else
                        m_loginBtnContent.Text += "  .";
                });
        }
        /// <summary>
        /// close button 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_CloseBtn(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before Close, so anything reacting to the form closing sees a
            // failed login.
            e.Handled = true;
            m_bLoginSuccess = false;
            ParentForm.Close();
        }

        /// <summary>
        /// login event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoginEvent(object sender, RoutedEventArgs e)
        {
            // e is checked for null so the method also works when called with no event arguments.
            if (e != null)
                e.Handled = true;

            // A username made only of whitespace counts as empty. In silent mode the dialog is
            // skipped, but the method still returns without logging in.
            if (m_UserLabel.Text.Trim() == "")
            {
                this.Dispatcher.Invoke(delegate
                {
                    if (m_bSilentLogin)
                        return;

                    DsAlertWindow cwd = new DsAlertWindow("提示", "请输入用户名");
                    cwd.ShowDialog();
                });
                return;
            }
            if (m_PwdLabel.Password.Trim() == "")
            {
                this.Dispatcher.Invoke(delegate
                {
                    if (m_bSilentLogin)
                        return;

                    DsAlertWindow cwd = new DsAlertWindow("提示", "请输入密码");
                    cwd.ShowDialog();
                });
                return;
            }
            // Both values are trimmed, so leading or trailing spaces in a password are not sent.
            LoginStruct loginstruct = new LoginStruct();
            loginstruct.login_user = m_UserLabel.Text.Trim();
            loginstruct.login_pwd = m_PwdLabel.Password.Trim();
            // Each click starts a new thread. DoLogin itself calls SetLoginingState(true), which
            // disables the login buttons once the thread begins.
            Thread thread = new Thread(new ParameterizedThreadStart(DoLogin));
            thread.Start(loginstruct);
        }

        /// <summary>
        /// get current user info
        /// </summary>
        /// <returns></returns>
        private bool GetUserInfo()
        {
            // Sends a GET for the current user with a 15 second timeout and returns true only when
            // the response status is "0". Each profile field is copied into UserInfo only when its
            // key text appears somewhere in the raw response. A transport error, a non-zero status
            // or any exception, such as unparsable JSON or a missing status key, returns false
            // after logging.
            try
            {
                string url = SystemConfigInfo.s_server + "<user info path>";
                HttpParamsModel webParam = new HttpParamsModel();
                webParam.Outtimer = 15000;
                webParam.Url = url;
                webParam.Method = "GET";
                string result = WebUtil.HttpWebRequestAPI(webParam);
                if (webParam.Errormsg.Trim().Equals(""))
                {
                    JObject resultObj = JObject.Parse(result);
                    if (resultObj["<status key>"].ToString() == "0")
                    {
                        JObject dataObj = JObject.Parse(resultObj["<data key>"].ToString());
                        if (result.IndexOf("<person id key>") != -1)
                            UserInfo.s_person_id = dataObj["<person id key>"].ToString();
                        if (result.IndexOf("<person name key>") != -1)
                            UserInfo.s_person_name = dataObj["<person name key>"].ToString();
                        if (result.IndexOf("<login name key>") != -1)
                            UserInfo.s_login_name = dataObj["<login name key>"].ToString();
                        if (result.IndexOf("<identity id key>") != -1)
                            UserInfo.s_identity_id = dataObj["<identity id key>"].ToString();
                        if (result.IndexOf("<bureau id key>") != -1)
                            UserInfo.s_bureau_id = dataObj["<bureau id key>"].ToString();
                        if (result.IndexOf("<school name key>") != -1)
                            UserInfo.s_school_name = dataObj["<school name key>"].ToString();
                        if (result.IndexOf("<avatar file id key>") != -1)
                            UserInfo.s_avatar_fileid = dataObj["<avatar file id key>"].ToString();
                        return true;
                    }
                    InfoLog.write("<user info failed: >" + resultObj);
                    return false;
                }
                InfoLog.write("<user info request error: >" + webParam.Errormsg);
                return false;
            }
            catch (System.Exception ex)
            {
                InfoLog.write("<user info exception: >" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// show login error and reset login state
        /// </summary>
        /// <param name="message"></param>
        public void LoginExceptionDo(string message)
        {
            // Dispatcher.Invoke is synchronous, so a worker thread calling this method waits here
            // until the user dismisses the dialog. Only then are the logining flag and the
            // controls reset.
            this.Dispatcher.Invoke(delegate
            {
                if (!m_bSilentLogin)
                {
                    DsAlertWindow cwd = new DsAlertWindow("提示", message);
                    cwd.ShowDialog();
                }
            });
            m_bLogining = false;
            SetLoginingState(false);
        }

        /// <summary>
        /// login thread
        /// </summary>
        /// <param name="obj"></param>
        public void DoLogin(object obj)
        {
            // Runs on the thread started by OnLoginEvent. It has four stages: an optional school
            // pre-login that obtains a token, the credential POST, the current-user GET, and the
            // batch request that fills StaticURL. The first three stages abort the login on
            // failure; exceptions in the batch stage are swallowed.
            LoginStruct loginstruct = (LoginStruct)obj;
            string user = loginstruct.login_user;
            string pwd = loginstruct.login_pwd;
            string url = "";
            string logUrl = "";
            // The flag and the disabled UI are set before any network call, so each of the return
            // paths below has to undo both.
            m_bLogining = true;
            SetLoginingState(true);
            try
            {
                InfoLog.write("<login start>");
                // In school mode, the username and password are first checked against
                // s_schoolServer with a GET that has a 10 second timeout. On success the returned
                // token becomes part of the login URL, and the later POST goes to that URL.
                if (SystemConfigInfo.s_isSchool)
                {
                    string schoolUrl = SystemConfigInfo.s_schoolServer + "<school login path>" + user + "<school password param>" + pwd;
                    using (HttpClient client = new HttpClient())
                    {
                        client.Timeout = new TimeSpan(0, 0, 10);
                        // The .Result calls block this worker thread until the response arrives. A
                        // timeout or network failure surfaces as an exception that the outermost
                        // catch handles.
                        string schoolResult = client.GetAsync(schoolUrl).Result.Content.ReadAsStringAsync().Result;
                        JObject schoolObj = (JObject)JsonConvert.DeserializeObject(schoolResult);
                        if (schoolObj["<result key>"].ToString().ToLower() == "<true>")
                        {
                            InfoLog.write("<login ok>");
                            string token = schoolObj["<token key>"].ToString();
                            url = SystemConfigInfo.s_server + "<token login path>" + token;
                            // logUrl is the same path without the token, and it is the value
                            // written to the log.
                            logUrl = SystemConfigInfo.s_server + "<token login path>";
                        }
                        else
                        {
                            // The school server's own info text is shown to the user, and the
                            // method returns before any request to the main server.
                            string info = schoolObj["<info key>"].ToString();
                            InfoLog.write("<school login failed: >" + url + "<response: >" + schoolResult);
                            this.Dispatcher.Invoke(delegate
                            {
                                if (!m_bSilentLogin)
                                {
                                    DsAlertWindow cwd = new DsAlertWindow("提示", info);
                                    cwd.ShowDialog();
                                }
                            });
                            m_bLogining = false;
                            SetLoginingState(false);
                            return;
                        }
                    }
                }
                else
                {
                    // Outside school mode, the credentials are posted directly to the configured
                    // restful login URL.
                    url = StaticWebAPIParam.s_restful_url;
                    logUrl = url;
                }
                InfoLog.write("<login url: >" + logUrl);
                LoginParamsModel p_model = new LoginParamsModel();
                p_model.Username = user;
                p_model.Password = pwd;
                // The body carries the username, the password and UserInfo.s_ua as Code. The Type
                // field is set only for the m_isYuAccountLogin account kind.
                p_model.Code = UserInfo.s_ua;
                if (m_isYuAccountLogin)
                {
                    p_model.Type = "<yu account type>";
                }
                if (batch_model != null)
                {
                    // The captcha text box belongs to the UI thread, so its value is read inside
                    // Invoke. The key comes from the captcha fetched most recently.
                    p_model.CaptchaKey = batch_model.Data.CaptchaKey;
                    this.Dispatcher.Invoke(delegate
                    {
                        p_model.CaptchaValue = m_YzmLabel.Text.Trim();
                    });
                }
                // The credentials are sent as a JSON body with a 15 second timeout. An empty
                // Errormsg after the call is treated as a transport success.
                HttpParamsModel webParam = new HttpParamsModel();
                webParam.Outtimer = 15000;
                webParam.Url = url;
                webParam.Method = "<post method>";
                webParam.Content = JsonConvert.SerializeObject(p_model);
                try
                {
                    string result = WebUtil.HttpWebRequestAPI(webParam);
                    if (webParam.Errormsg.Trim().Equals(""))
                    {
                        try
                        {
                            s_szlogin_model = null;
                            s_szlogin_model = (SZLoginModel)StaticFunctionHelper.Serializerjson(result, typeof(SZLoginModel));
                            // A Status other than "0" is a rejected login. The server message is
                            // shown, and a new captcha is fetched in the same UI-thread call,
                            // because GetCaptcha sets the image source directly.
                            if (!s_szlogin_model.Status.Trim().Equals("0"))
                            {
                                this.Dispatcher.Invoke(delegate
                                {
                                    if (!m_bSilentLogin)
                                    {
                                        DsAlertWindow cwd = new DsAlertWindow("提示", s_szlogin_model.Message);
                                        cwd.ShowDialog();
                                    }
                                    GetCaptcha();
                                });
                                m_bLogining = false;
                                SetLoginingState(false);
                                return;
                            }
                            // The token is stored before the current-user request below is made.
                            UserInfo.s_token = s_szlogin_model.Data.Token;
                        }
                        catch (System.Exception ex)
                        {
                            InfoLog.write("<login result exception: >" + ex.Message + "<stack: >" + ex.StackTrace);
                            LoginExceptionDo(ex.Message);
                            return;
                        }
                        try
                        {
                            // A 15 second GET for the logged-in user's profile. Each field is
                            // copied only if the data object has that property, so a missing
                            // property leaves the UserInfo value from an earlier session.
                            HttpParamsModel currentParam = new HttpParamsModel();
                            currentParam.Outtimer = 15000;
                            currentParam.Url = StaticWebAPIParam.s_current_url;
                            currentParam.Method = "GET";
                            string currentResult = WebUtil.HttpWebRequestAPI(currentParam);
                            if (currentParam.Errormsg.Trim().Equals(""))
                            {
                                JObject currentObj = JObject.Parse(currentResult);
                                if (currentObj["<status key>"].ToString() == "0")
                                {
                                    JObject dataObj = JObject.Parse(currentObj["<data key>"].ToString());
                                    if (dataObj.Property("<person id key>") != null)
                                        UserInfo.s_person_id = dataObj["<person id key>"].ToString();
                                    if (dataObj.Property("<person name key>") != null)
                                        UserInfo.s_person_name = dataObj["<person name key>"].ToString();
                                    if (dataObj.Property("<login name key>") != null)
                                        UserInfo.s_login_name = dataObj["<login name key>"].ToString();
                                    if (dataObj.Property("<identity id key>") != null)
                                        UserInfo.s_identity_id = dataObj["<identity id key>"].ToString();
                                    if (dataObj.Property("<bureau id key>") != null)
                                        UserInfo.s_bureau_id = dataObj["<bureau id key>"].ToString();
                                    if (dataObj.Property("<school name key>") != null)
                                        UserInfo.s_school_name = dataObj["<school name key>"].ToString();
                                    if (dataObj.Property("<avatar file id key>") != null)
                                        UserInfo.s_avatar_fileid = dataObj["<avatar file id key>"].ToString();
                                }
                                else
                                {
                                    // A non-zero status shows the server's message text and aborts
                                    // the login, even though the credential step succeeded.
                                    InfoLog.write("<user info failed: >" + currentObj);
                                    string message = currentObj.SelectToken("<message key>").Value<string>();
                                    LoginExceptionDo(currentObj["<message key>"].ToString());
                                    return;
                                }
                            }
                            else
                            {
                                // A transport error on the profile request aborts the login with
                                // the transport message.
                                InfoLog.write("<current user request failed: >" + currentResult);
                                LoginExceptionDo(currentParam.Errormsg);
                                return;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            InfoLog.write("<current user exception: >" + ex.Message + "<trace: >" + ex.StackTrace);
                            LoginExceptionDo(ex.Message);
                            return;
                        }
                        try
                        {
                            // Fetches the tool URL list with a fixed POST body. A null model or a
                            // status other than "0" shows an alert and aborts the login.
                            BatchModel batch = null;
                            string batchResult = WebUtil.HttpWebRequestAPI(new HttpParamsModel() { Outtimer = 15000, Url = StaticWebAPIParam.s_batch_url, Method = "<post method>", Content = StaticWebAPIParam.s_batch_content });
                            InfoLog.write("<batch result: >" + batchResult);
                            batch = (BatchModel)StaticFunctionHelper.Serializerjson(batchResult, typeof(BatchModel));
                            if (batch == null || !batch.Status.Equals("0"))
                            {
                                this.Dispatcher.Invoke(delegate
                                {
                                    if (!m_bSilentLogin)
                                    {
                                        DsAlertWindow cwd = new DsAlertWindow("提示", "<batch failed message>");
                                        cwd.ShowDialog();
                                    }
                                });
                                m_bLogining = false;
                                SetLoginingState(false);
                                return;
                            }
                            // Each recognised code sets one StaticURL entry to s_server plus the
                            // entry's Detail path. If a code repeats, the later entry overwrites
                            // the earlier one, and unknown codes are ignored.
                            foreach (BatchDataContent content in batch.Data.Sys_ppt_teach)
                            {
                                if (content.Code.Trim().Equals("<classroom test code>"))
                                    StaticURL.strClassroomTestURL = SystemConfigInfo.s_server + content.Detail;
                                else if (content.Code.Trim().Equals("<subject tool code>"))
                                    StaticURL.strSubjectToolURL = SystemConfigInfo.s_server + content.Detail;
                                else if (content.Code.Trim().Equals("<sc code>"))
                                    StaticURL.strSCURL = SystemConfigInfo.s_server + content.Detail;
                                else if (content.Code.Trim().Equals("<yxmb code>"))
                                    StaticURL.strYXMBURL = SystemConfigInfo.s_server + content.Detail;
                                else if (content.Code.Trim().Equals("<swdt code>"))
                                    StaticURL.strSWDTURL = SystemConfigInfo.s_server + content.Detail;
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                        // Success path: the UI is reset first, then SaveConfig records the user
                        // with the default photo name, and finally, on the UI thread, the success
                        // flags are set and the host form is closed.
                        InfoLog.write("<login finished>");
                        m_bLogining = false;
                        SetLoginingState(false);
                        SaveConfig("<default photo name>", UserInfo.s_person_name);
                        this.Dispatcher.Invoke(delegate
                        {
                            m_bLoginSuccess = true;
                            SystemConfigInfo.m_bLoginSuccess = true;
                            ParentForm.Close();
                        });
                    }
                    else
                    {
                        // The credential POST itself failed at the transport level. A fixed
                        // message is shown instead of the raw error, which goes only to the log.
                        string errormsg = webParam.Errormsg;
                        InfoLog.write("<login request error, url: >" + logUrl + "<error: >" + errormsg);
                        this.Dispatcher.Invoke(delegate
                        {
                            if (!m_bSilentLogin)
                            {
                                DsAlertWindow cwd = new DsAlertWindow("提示", "<login request failed message>");
                                cwd.ShowDialog();
                            }
                        });
                        m_bLogining = false;
                        SetLoginingState(false);
                        return;
                    }
                }
                catch (System.Exception ex)
                {
                    InfoLog.write("<login request exception, url: >" + logUrl + "<error: >" + ex.Message);
                    m_bLogining = false;
                    SetLoginingState(false);
                    return;
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("<login exception: >" + ex.Message + "\r\n" + ex.StackTrace);
                SetLoginingState(false);
            }
            // Reached only after the outer catch, because every other path returns earlier.
            m_bLogining = false;
        }

        /// <summary>
        /// login thread without captcha
        /// </summary>
        /// <param name="obj"></param>
        public void DoLoginFromWebSZ(object obj)
        {
            // Same flow as DoLogin, with three differences: the request carries no Type and no
            // captcha fields, a rejected login does not fetch a new captcha, and the batch stage
            // sets only the classroom test URL.
            LoginStruct loginstruct = (LoginStruct)obj;
            string user = loginstruct.login_user;
            string pwd = loginstruct.login_pwd;
            string url = "";
            string logUrl = "";
            m_bLogining = true;
            SetLoginingState(true);
            try
            {
                InfoLog.write("<login start>");
                if (SystemConfigInfo.s_isSchool)
                {
                    string schoolUrl = SystemConfigInfo.s_schoolServer + "<school login path>" + user + "<school password param>" + pwd;
                    using (HttpClient client = new HttpClient())
                    {
                        client.Timeout = new TimeSpan(0, 0, 10);
                        string schoolResult = client.GetAsync(schoolUrl).Result.Content.ReadAsStringAsync().Result;
                        JObject schoolObj = (JObject)JsonConvert.DeserializeObject(schoolResult);
                        if (schoolObj["<result key>"].ToString().ToLower() == "<true>")
                        {
                            InfoLog.write("<login ok>");
                            string token = schoolObj["<token key>"].ToString();
                            url = SystemConfigInfo.s_server + "<token login path>" + token;
                            logUrl = SystemConfigInfo.s_server + "<token login path>";
                        }
                        else
                        {
                            string info = schoolObj["<info key>"].ToString();
                            InfoLog.write("<school login failed: >" + url + "<response: >" + schoolResult);
                            this.Dispatcher.Invoke(delegate
                            {
                                if (!m_bSilentLogin)
                                {
                                    DsAlertWindow cwd = new DsAlertWindow("提示", info);
                                    cwd.ShowDialog();
                                }
                            });
                            m_bLogining = false;
                            SetLoginingState(false);
                            return;
                        }
                    }
                }
                else
                {
                    url = StaticWebAPIParam.s_restful_url;
                    logUrl = url;
                }
                InfoLog.write("<login url: >" + logUrl);
                // Only username, password and Code are sent here, so this flow does not depend on
                // batch_model or m_YzmLabel.
                LoginParamsModel p_model = new LoginParamsModel();
                p_model.Username = user;
                p_model.Password = pwd;
                p_model.Code = UserInfo.s_ua;
                HttpParamsModel webParam = new HttpParamsModel();
                webParam.Outtimer = 15000;
                webParam.Url = url;
                webParam.Method = "<post method>";
                webParam.Content = JsonConvert.SerializeObject(p_model);
                try
                {
                    string result = WebUtil.HttpWebRequestAPI(webParam);
                    if (webParam.Errormsg.Trim().Equals(""))
                    {
                        try
                        {
                            s_szlogin_model = null;
                            s_szlogin_model = (SZLoginModel)StaticFunctionHelper.Serializerjson(result, typeof(SZLoginModel));
                            if (!s_szlogin_model.Status.Trim().Equals("0"))
                            {
                                // On a rejected login only the message is shown; the captcha image
                                // is not refreshed.
                                this.Dispatcher.Invoke(delegate
                                {
                                    if (!m_bSilentLogin)
                                    {
                                        DsAlertWindow cwd = new DsAlertWindow("提示", s_szlogin_model.Message);
                                        cwd.ShowDialog();
                                    }
                                });
                                m_bLogining = false;
                                SetLoginingState(false);
                                return;
                            }
                            UserInfo.s_token = s_szlogin_model.Data.Token;
                        }
                        catch (System.Exception ex)
                        {
                            InfoLog.write("<login result exception: >" + ex.Message + "<stack: >" + ex.StackTrace);
                            LoginExceptionDo(ex.Message);
                            return;
                        }
                        try
                        {
                            HttpParamsModel currentParam = new HttpParamsModel();
                            currentParam.Outtimer = 15000;
                            currentParam.Url = StaticWebAPIParam.s_current_url;
                            currentParam.Method = "GET";
                            string currentResult = WebUtil.HttpWebRequestAPI(currentParam);
                            if (currentParam.Errormsg.Trim().Equals(""))
                            {
                                JObject currentObj = JObject.Parse(currentResult);
                                if (currentObj["<status key>"].ToString() == "0")
                                {
                                    JObject dataObj = JObject.Parse(currentObj["<data key>"].ToString());
                                    if (dataObj.Property("<person id key>") != null)
                                        UserInfo.s_person_id = dataObj["<person id key>"].ToString();
                                    if (dataObj.Property("<person name key>") != null)
                                        UserInfo.s_person_name = dataObj["<person name key>"].ToString();
                                    if (dataObj.Property("<login name key>") != null)
                                        UserInfo.s_login_name = dataObj["<login name key>"].ToString();
                                    if (dataObj.Property("<identity id key>") != null)
                                        UserInfo.s_identity_id = dataObj["<identity id key>"].ToString();
                                    if (dataObj.Property("<bureau id key>") != null)
                                        UserInfo.s_bureau_id = dataObj["<bureau id key>"].ToString();
                                    if (dataObj.Property("<school name key>") != null)
                                        UserInfo.s_school_name = dataObj["<school name key>"].ToString();
                                    if (dataObj.Property("<avatar file id key>") != null)
                                        UserInfo.s_avatar_fileid = dataObj["<avatar file id key>"].ToString();
                                }
                                else
                                {
                                    InfoLog.write("<user info failed: >" + currentObj);
                                    string message = currentObj.SelectToken("<message key>").Value<string>();
                                    LoginExceptionDo(currentObj["<message key>"].ToString());
                                    return;
                                }
                            }
                            else
                            {
                                InfoLog.write("<current user request failed: >" + currentResult);
                                LoginExceptionDo(currentParam.Errormsg);
                                return;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            InfoLog.write("<current user exception: >" + ex.Message + "<trace: >" + ex.StackTrace);
                            LoginExceptionDo(ex.Message);
                            return;
                        }
                        try
                        {
                            BatchModel batch = null;
                            string batchResult = WebUtil.HttpWebRequestAPI(new HttpParamsModel() { Outtimer = 15000, Url = StaticWebAPIParam.s_batch_url, Method = "<post method>", Content = StaticWebAPIParam.s_batch_content });
                            InfoLog.write("<batch result: >" + batchResult);
                            batch = (BatchModel)StaticFunctionHelper.Serializerjson(batchResult, typeof(BatchModel));
                            if (batch == null || !batch.Status.Equals("0"))
                            {
                                this.Dispatcher.Invoke(delegate
                                {
                                    if (!m_bSilentLogin)
                                    {
                                        DsAlertWindow cwd = new DsAlertWindow("提示", "<batch failed message>");
                                        cwd.ShowDialog();
                                    }
                                });
                                m_bLogining = false;
                                SetLoginingState(false);
                                return;
                            }
                            // Stops at the first entry with the classroom test code. The other
                            // StaticURL entries are left unchanged.
                            foreach (BatchDataContent content in batch.Data.Sys_ppt_teach)
                            {
                                if (content.Code.Trim().Equals("<classroom test code>"))
                                {
                                    StaticURL.strClassroomTestURL = SystemConfigInfo.s_server + content.Detail;
                                    break;
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                        // Same success sequence as DoLogin: reset the UI, save the config, then
                        // set the flags and close the host on the UI thread.
                        InfoLog.write("<login finished>");
                        m_bLogining = false;
                        SetLoginingState(false);
                        SaveConfig("<default photo name>", UserInfo.s_person_name);
                        this.Dispatcher.Invoke(delegate
                        {
                            m_bLoginSuccess = true;
                            SystemConfigInfo.m_bLoginSuccess = true;
                            ParentForm.Close();
                        });
                    }
                    else
                    {
                        string errormsg = webParam.Errormsg;
                        InfoLog.write("<login request error, url: >" + logUrl + "<error: >" + errormsg);
                        this.Dispatcher.Invoke(delegate
                        {
                            if (!m_bSilentLogin)
                            {
                                DsAlertWindow cwd = new DsAlertWindow("提示", "<login request failed message>");
                                cwd.ShowDialog();
                            }
                        });
                        m_bLogining = false;
                        SetLoginingState(false);
                        return;
                    }
                }
                catch (System.Exception ex)
                {
                    InfoLog.write("<login request exception, url: >" + logUrl + "<error: >" + ex.Message);
                    m_bLogining = false;
                    SetLoginingState(false);
                    return;
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("<login exception: >" + ex.Message + "\r\n" + ex.StackTrace);
                SetLoginingState(false);
            }
            m_bLogining = false;
        }

        /// <summary>
        /// get user photo
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Image UserImage()
        {
            // Looks up the user's avatar file id by person id and identity id (5 second timeout),
            // then reuses a cached copy or downloads it into s_PhotoSavePath. Whenever the real
            // photo cannot be obtained, UseDefaultPhoto runs and the returned image is null, so
            // callers must handle a null result.
            System.Drawing.Image image = null;
            string result = "";
            bool bGetPhoto = false;
            string url = SystemConfigInfo.s_server + "<avatar info path>" + UserInfo.s_person_id + "<identity param>" + UserInfo.s_identity_id;
            try
            {
                // The photo folder is created first so that both the cache check and DownloadPic
                // have a directory to work in.
                if (!Directory.Exists(SystemConfigInfo.s_PhotoSavePath))
                {
                    Directory.CreateDirectory(SystemConfigInfo.s_PhotoSavePath);
                }
                HttpParamsModel webParam = new HttpParamsModel();
                webParam.Url = url;
                webParam.Outtimer = 5000;
                result = WebUtil.HttpWebRequestAPI(webParam);
                if (webParam.Errormsg.Trim().Equals(""))
                {
                    JObject resultObj = (JObject)JsonConvert.DeserializeObject(result);
                    if (resultObj["<result key>"].ToString().ToLower() == "<true>")
                    {
                        string fileId = resultObj["<file id key>"].ToString();
                        // An empty file id means the user has no avatar, so the bundled default
                        // photo is used.
                        if (fileId.Trim().Equals(""))
                        {
                            InfoLog.write("<empty avatar, url: >" + url + "<response: >" + result);
                            UseDefaultPhoto();
                            return image;
                        }
                        // The storage folder is the first two characters of the file id, and the
                        // extension is the part after the first dot. For example, "ab12.png" gives
                        // folder "ab" and extension "png". An id shorter than two characters, or
                        // one with no dot, throws here and falls through to the catch, which uses
                        // the default photo.
                        string folder = fileId.Substring(0, 2);
                        string ext = fileId.Split(new char[] { '.' })[1].ToString();
                        string photoUrl = "";
                        // Cloud storage builds the URL from s_prococol and the folder. Store type
                        // 2 includes the extension in the suffix, and store type 3 does not. Any
                        // other type leaves photoUrl empty; the download then fails and the
                        // default photo is used.
                        if (SystemConfigInfo.s_isCloud)
                        {
                            if (SystemConfigInfo.s_store_type == 2)
                            {
                                photoUrl = SystemConfigInfo.s_prococol + "<cloud photo host>" + folder + "<path slash>" + fileId + "<cloud photo suffix>" + ext;
                            }
                            else if (SystemConfigInfo.s_store_type == 3)
                            {
                                photoUrl = SystemConfigInfo.s_prococol + "<cloud photo host>" + folder + "<path slash>" + fileId + "<cloud photo suffix type 3>";
                            }
                            InfoLog.write("<cloud photo url: >" + photoUrl);
                        }
                        else
                        {
                            photoUrl = SystemConfigInfo.s_server + "<local photo path>" + folder + "<path slash>" + fileId;
                            InfoLog.write("<photo url: >" + photoUrl);
                        }
                        // The local cache file is named after the file id. IsInsideFolder rejects
                        // ids whose resolved path lands outside the photo folder, for example ids
                        // with ".." segments, and the default photo is used instead.
                        string localFile = SystemConfigInfo.s_PhotoSavePath + "<file separator>" + fileId;
                        if (!IsInsideFolder(SystemConfigInfo.s_PhotoSavePath, localFile))
                        {
                            InfoLog.write("<photo url: >" + photoUrl + "<download file: >" + localFile);
                            UseDefaultPhoto();
                            return image;
                        }
                        // An existing cached file is loaded without contacting the photo server
                        // again. Opening with FileShare.ReadWrite lets the file be read even while
                        // another handle has it open for writing.
                        if (File.Exists(localFile))
                        {
                            FileStream fs = new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            image = new System.Drawing.Bitmap(fs);
                            fs.Close();
                            fs.Dispose();
                            bGetPhoto = true;
                        }
                        else if (DownloadPic(localFile, photoUrl) == 0)
                        {
                            FileStream fs = new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            image = new System.Drawing.Bitmap(fs);
                            fs.Close();
                            fs.Dispose();
                            bGetPhoto = true;
                        }
                        else
                        {
                            bGetPhoto = false;
                            UseDefaultPhoto();
                        }
                        // After a successful load, the path is published in UserInfo and the file
                        // id is saved as the user's photo in the XML config.
                        if (bGetPhoto)
                        {
                            UserInfo.s_teacher_photo = localFile;
                            SaveConfig(fileId, UserInfo.s_person_name);
                        }
                        InfoLog.write("<user image done>");
                    }
                    else
                    {
                        InfoLog.write("<avatar result error, url: >" + url + "<response: >" + result);
                        UseDefaultPhoto();
                    }
                }
                else
                {
                    InfoLog.write("<avatar request error, url: >" + url + "<avatar error: >" + webParam.Errormsg);
                    UseDefaultPhoto();
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("<user image exception: >" + ex.Message + "\r\n" + ex.StackTrace);
                UseDefaultPhoto();
            }
            return image;
        }

        /// <summary>
        /// check that a file path lies within the given folder
        /// </summary>
        private static bool IsInsideFolder(string folder, string file)
        {
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// use default photo
        /// </summary>
        private void UseDefaultPhoto()
        {
            // Writes the embedded default image to disk only if it is not already there, points
            // UserInfo.s_teacher_photo at it and records the default photo name in the config.
            // Failures are logged and not rethrown.
            try
            {
                if (!File.Exists(SystemConfigInfo.s_PhotoSavePath + "<default photo file>"))
                {
                    Properties.Resources.defaultPhoto.Save(SystemConfigInfo.s_PhotoSavePath + "<default photo file>");
                }
                UserInfo.s_teacher_photo = SystemConfigInfo.s_PhotoSavePath + "<default photo file>";
                SaveConfig("<default photo name>", UserInfo.s_person_name);
            }
            catch (System.Exception ex)
            {
                InfoLog.write("<default photo exception: >" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// download picture
        /// </summary>
        /// <param name="localFile"></param>
        /// <param name="picurl"></param>
        /// <returns>0 success, -1 fail</returns>
        private int DownloadPic(string localFile, string picurl)
        {
            // Returns 0 after copying the HTTP response into localFile in 512-byte chunks, and -1
            // if any step throws, including an empty or malformed URL. UserImage calls it only
            // when the file does not exist yet.
            int ret = 0;
            try
            {
                Stream responseStream = WebRequest.Create(picurl).GetResponse().GetResponseStream();
                FileStream fs = new FileStream(localFile, FileMode.OpenOrCreate, FileAccess.Write);
                byte[] buffer = new byte[512];
                int size = 0;
                while ((size = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fs.Write(buffer, 0, size);
                }
                fs.Close();
            }
            catch (System.Exception ex)
            {
                ret = -1;
                InfoLog.write("<download exception: >" + ex.Message + "<download trace: >" + ex.StackTrace + "<download url: >" + picurl + "<download file: >" + localFile);
            }
            return ret;
        }

        /// <summary>
        /// set logining state
        /// </summary>
        /// <param name="state"></param>
        private void SetLoginingState(bool state)
        {
            // true starts the waiting animation and disables both login buttons; false restores
            // the button text, stops the timer and re-enables them. Every control change goes
            // through Dispatcher.Invoke, so the method can be called from the login threads or
            // from the UI thread.
            if (state)
            {
                m_loginBtnContent.Dispatcher.Invoke(delegate
                {
                    m_loginBtnContent.Text = "";
                    m_loginBtnContent1.Text = "";
                    m_loginTimer.Start();
                    m_loginBtn.IsEnabled = false;
                    m_loginBtn1.IsEnabled = false;
                });
            }
            else
            {
                m_loginBtnContent.Dispatcher.Invoke(delegate
                {
                    m_loginBtnContent.Text = "<login button text>";
                    m_loginBtnContent1.Text = "<login button text>";
                    m_loginTimer.Stop();
                    m_loginBtn.IsEnabled = true;
                    m_loginBtn1.IsEnabled = true;
                });
            }
            // The input fields, the remember check box and the settings button are enabled
            // whenever a login is not running and disabled while one is.
            m_UserLabel.Dispatcher.Invoke(delegate { m_UserLabel.Enable = !state; });
            m_PwdLabel.Dispatcher.Invoke(delegate { m_PwdLabel.Enable = !state; });
            m_rememberPwd.Dispatcher.Invoke(delegate { m_rememberPwd.IsEnabled = !state; });
            m_setbtn.Dispatcher.Invoke(delegate { m_setbtn.IsEnabled = !state; });
        }

        private void OnBtn_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void OnBtn_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void UserLabelGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        private void PwdLabelGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        private void onRemeberGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void onAutoLoginGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void m_rememberPwd_OnCheckBoxChanged()
        {
        }

        /// <summary>
        /// read local config
        /// </summary>
        private void GetLocalConfig()
        {
            // The MAC address is read even when the config file is missing. DologinFromWeb later
            // includes it in its request URL.
            SystemConfigInfo.m_mac = StaticFunctionHelper.GetMacAddressByNetworkInformation();
            try
            {
                // A missing config file is only logged. The server settings then keep whatever
                // values SystemConfigInfo already holds.
                if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(SystemConfigInfo.s_ConfigXmlPath);
                    XmlElement root = doc.DocumentElement;
                    try
                    {
                        if (root.HasAttribute("<safe closed attr>"))
                        {
                            SystemConfigInfo.m_bLastTimeIsSafeClosed = root.GetAttribute("<safe closed attr>") == "<flag value>";
                        }
                        // Builds an inner and an outer server address from a protocol, an IP and
                        // an optional port attribute each. The port separator is added only when
                        // the port is non-empty.
                        string innerProtocol = root.GetAttribute("<inner protocol attr>");
                        string innerIp = root.GetAttribute("<inner ip attr>");
                        string innerPort = root.GetAttribute("<inner port attr>");
                        string innerServer = innerProtocol + innerIp + (innerPort == "" ? "" : "<port separator>" + innerPort);
                        SystemConfigInfo.s_innet_server = innerServer;
                        string outerProtocol = root.GetAttribute("<outer protocol attr>");
                        string outerIp = root.GetAttribute("<outer ip attr>");
                        string outerPort = root.GetAttribute("<outer port attr>");
                        SystemConfigInfo.s_outnet_server = outerProtocol + outerIp + (outerPort == "" ? "" : "<port separator>" + outerPort);
                        // Server choice: only an outer IP selects outer, and only an inner IP
                        // selects inner. With both set, inner is chosen if GetNetThough reports
                        // the inner server reachable, otherwise outer. With neither set, the last
                        // branch selects inner. s_bUseInner is set to true on every inner branch
                        // but is never cleared here.
                        if (innerIp == "" && outerIp != "")
                        {
                            ReadAttribute(root, "<outer flag>");
                        }
                        else if (innerIp != "" && outerIp == "")
                        {
                            SystemConfigInfo.s_bUseInner = true;
                            ReadAttribute(root, "<inner flag>");
                        }
                        else if (WebUtil.GetNetThough(innerServer))
                        {
                            SystemConfigInfo.s_bUseInner = true;
                            ReadAttribute(root, "<inner flag>");
                        }
                        else if (outerIp != "")
                        {
                            ReadAttribute(root, "<outer flag>");
                        }
                        else if (outerIp.Equals(""))
                        {
                            SystemConfigInfo.s_bUseInner = true;
                            ReadAttribute(root, "<inner flag>");
                        }
                        // Users are scanned from last to first, so if several entries share the
                        // last user's person id, the one appended most recently wins. SaveConfig
                        // keeps the current user at the end of the list.
                        string lastUser = root.GetAttribute("<last user attr>");
                        XmlNodeList users = root.GetElementsByTagName("<user tag>");
                        for (int index = users.Count - 1; index > -1; index--)
                        {
                            XmlElement userNode = (XmlElement)users[index];
                            if (userNode.GetAttribute("<person id attr>") == lastUser)
                            {
                                // The remember attribute is treated as "remember" whenever it
                                // differs from the flag value. SaveConfig writes "0" when the box
                                // is checked.
                                bool bRemember = userNode.GetAttribute("<remember attr>") != "<flag value>";
                                try
                                {
                                    // A missing login type attribute falls back to the normal type
                                    // "0". Any exception from SetLoginType is swallowed so the
                                    // username is still restored.
                                    if (userNode.HasAttribute("<login type attr>"))
                                        SetLoginType(userNode.GetAttribute("<login type attr>"));
                                    else
                                        SetLoginType("0");
                                }
                                catch
                                {
                                }
                                // The username is filled in for the last user in every case. The
                                // loop stops here when the password is not remembered, so the
                                // password box stays empty.
                                m_UserLabel.Text = UserInfo.s_login_name = userNode.GetAttribute("<username attr>");
                                if (!bRemember)
                                    break;
                                m_rememberPwd.IsChecked = SystemConfigInfo.s_rememberpassword = userNode.GetAttribute("<remember attr>") != "<flag value>";
                                // The stored password is decrypted with DesCodec and placed both
                                // in the password box and in UserInfo.s_login_pwd.
                                m_PwdLabel.Password = UserInfo.s_login_pwd = DesCodec.m_desCodec.DESDeCode(userNode.GetAttribute("<password attr>"), DesCodec.m_desCodec.DES_Key);
                                break;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        InfoLog.write("<read config exception: >" + ex.Message + "\r\n" + ex.StackTrace);
                    }
                }
                else
                {
                    InfoLog.write("<config file missing: >" + SystemConfigInfo.s_ConfigXmlPath + "<config missing suffix>");
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("<local config exception: >" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// read server attribute
        /// </summary>
        /// <param name="root"></param>
        /// <param name="flag"></param>
        private void ReadAttribute(XmlElement root, string flag)
        {
            try
            {
                // The protocol, IP and port attributes are looked up under names ending in the
                // chosen inner or outer flag. The cloud and school attributes are shared by both.
                SystemConfigInfo.s_prococol = root.GetAttribute("<protocol attr prefix>" + flag);
                SystemConfigInfo.s_loginIp = root.GetAttribute("<ip attr prefix>" + flag);
                SystemConfigInfo.s_loginPort = root.GetAttribute("<port attr prefix>" + flag);
                SystemConfigInfo.s_isCloud = root.GetAttribute("<cloud attr>") == "<true>";
                SystemConfigInfo.s_isSchool = root.GetAttribute("<school attr>") == "<true>";
                // In school mode, the configured address becomes s_schoolServer, which DoLogin
                // uses for the pre-login. s_server and its parts are then replaced with fixed
                // values, and cloud storage is forced on.
                if (SystemConfigInfo.s_isSchool)
                {
                    SystemConfigInfo.s_schoolServer = SystemConfigInfo.s_prococol + SystemConfigInfo.s_loginIp + (SystemConfigInfo.s_loginPort == "" ? "" : "<port separator>" + SystemConfigInfo.s_loginPort);
                    SystemConfigInfo.s_server = "<school mode server>";
                    SystemConfigInfo.s_prococol = "<school mode protocol>";
                    SystemConfigInfo.s_loginIp = "<school mode ip>";
                    SystemConfigInfo.s_loginPort = "<school mode port>";
                    SystemConfigInfo.s_isCloud = true;
                }
                else
                {
                    SystemConfigInfo.s_server = SystemConfigInfo.s_prococol + SystemConfigInfo.s_loginIp + (SystemConfigInfo.s_loginPort == "" ? "" : "<port separator>" + SystemConfigInfo.s_loginPort);
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("<read attribute exception: >" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// save local config
        /// </summary>
        /// <param name="photo"></param>
        /// <param name="person_name"></param>
        private void SaveConfig(string photo, string person_name)
        {
            // autoLogin is never changed, so the auto-login attribute is always written with the
            // value that stands for false.
            bool rememberPwd = false;
            bool autoLogin = false;
            string username = "";
            string pwd = "";
            try
            {
                // The check box and text boxes belong to the UI thread, so each value is copied
                // out with a synchronous Invoke. This lets the login worker threads call
                // SaveConfig.
                m_rememberPwd.Dispatcher.Invoke(delegate { rememberPwd = m_rememberPwd.IsChecked; });
                m_UserLabel.Dispatcher.Invoke(delegate { username = m_UserLabel.Text; });
                m_PwdLabel.Dispatcher.Invoke(delegate { pwd = m_PwdLabel.Password; });
                // If the config file does not exist, nothing is saved. The file is not created
                // here.
                if (!File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    InfoLog.write("<save config missing: >" + SystemConfigInfo.s_ConfigXmlPath);
                    return;
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(SystemConfigInfo.s_ConfigXmlPath);
                XmlElement root = doc.DocumentElement;
                XmlNodeList users = root.GetElementsByTagName("<user tag>");
                bool bFound = false;
                int index = 0;
                // Looks for the current person id. If that entry is already the last element, it
                // is updated in place. Otherwise it is removed and a new element is appended
                // below, which keeps the most recently used user at the end, where GetLocalConfig
                // starts its search.
                foreach (XmlElement userNode in users)
                {
                    if (userNode.GetAttribute("<person id attr>") == UserInfo.s_person_id)
                    {
                        if (index == users.Count - 1)
                        {
                            bFound = true;
                            userNode.SetAttribute("<password attr>", DesCodec.m_desCodec.DESEnCode(pwd, DesCodec.m_desCodec.DES_Key));
                            userNode.SetAttribute("<remember attr>", rememberPwd ? "0" : "<flag value>");
                            userNode.SetAttribute("<auto login attr>", autoLogin ? "0" : "<flag value>");
                            userNode.SetAttribute("<photo attr>", photo);
                            userNode.SetAttribute("<person name attr>", person_name);
                            userNode.SetAttribute("<login type attr>", m_isYuAccountLogin ? "1" : "0");
                            break;
                        }
                        // Breaking right after RemoveChild avoids iterating the live node list
                        // after it has changed.
                        root.RemoveChild(userNode);
                        bFound = false;
                        break;
                    }
                    index++;
                }
                // The last user attribute is updated in every case, so the next start restores
                // this person.
                root.SetAttribute("<last user attr>", UserInfo.s_person_id);
                if (!bFound)
                {
                    // The appended element gets the same attributes as an in-place update, plus
                    // the username and person id that identify it.
                    XmlElement newUser = doc.CreateElement("<user tag>");
                    newUser.SetAttribute("<username attr>", username);
                    newUser.SetAttribute("<password attr>", DesCodec.m_desCodec.DESEnCode(pwd, DesCodec.m_desCodec.DES_Key));
                    newUser.SetAttribute("<remember attr>", rememberPwd ? "0" : "<flag value>");
                    newUser.SetAttribute("<auto login attr>", autoLogin ? "0" : "<flag value>");
                    newUser.SetAttribute("<photo attr>", photo);
                    newUser.SetAttribute("<person name attr>", person_name);
                    newUser.SetAttribute("<person id attr>", UserInfo.s_person_id);
                    newUser.SetAttribute("<login type attr>", m_isYuAccountLogin ? "1" : "0");
                    root.AppendChild(newUser);
                }
                // Saving overwrites the whole file. Any exception while loading or saving is
                // logged and the previous file content stays as it was.
                doc.Save(SystemConfigInfo.s_ConfigXmlPath);
            }
            catch (System.Exception ex)
            {
                InfoLog.write("<save config exception: >" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// login from web signature
        /// </summary>
        /// <param name="signature"></param>
        public void DologinFromWeb(string signature)
        {
            // Logs in with a fixed account plus a signature. Outside school mode, the user,
            // password, MAC and signature go into the query string of a 15 second GET. The
            // response contains several sections, each a JSON string that is parsed again: login,
            // storage, CRM, teaching, class and chapter. Unlike DoLogin, success does not close
            // the host form; the avatar load queued below later saves the config.
            save_flag = true;
            string user = "<web login account>";
            string pwd = "<web login account>";
            string url = "";
            string logUrl = "";
            m_bLogining = true;
            SetLoginingState(true);
            try
            {
                InfoLog.write("<login start>");
                if (SystemConfigInfo.s_isSchool)
                {
                    string schoolUrl = SystemConfigInfo.s_schoolServer + "<school login path>" + user + "<school password param>" + pwd;
                    using (HttpClient client = new HttpClient())
                    {
                        client.Timeout = new TimeSpan(0, 0, 10);
                        string schoolResult = client.GetAsync(schoolUrl).Result.Content.ReadAsStringAsync().Result;
                        JObject schoolObj = (JObject)JsonConvert.DeserializeObject(schoolResult);
                        if (schoolObj["<result key>"].ToString().ToLower() == "<true>")
                        {
                            InfoLog.write("<login ok>");
                            string token = schoolObj["<token key>"].ToString();
                            url = SystemConfigInfo.s_server + "<token login path>" + token;
                            logUrl = SystemConfigInfo.s_server + "<token login path>";
                        }
                        else
                        {
                            string info = schoolObj["<info key>"].ToString();
                            InfoLog.write("<school login failed: >" + url + "<response: >" + schoolResult);
                            this.Dispatcher.Invoke(delegate
                            {
                                if (!m_bSilentLogin)
                                {
                                    DsAlertWindow cwd = new DsAlertWindow("提示", info);
                                    cwd.ShowDialog();
                                }
                            });
                            m_bLogining = false;
                            SetLoginingState(false);
                            return;
                        }
                    }
                }
                else
                {
                    // logUrl omits the query so the log shows only the path.
                    url = SystemConfigInfo.s_server + "<web login path>" + user + "<web password param>" + pwd + "<mac param>" + SystemConfigInfo.m_mac + "<signature param>" + signature;
                    logUrl = SystemConfigInfo.s_server + "<web login path>";
                }
                InfoLog.write("<login url: >" + logUrl);
                HttpParamsModel webParam = new HttpParamsModel();
                webParam.Outtimer = 15000;
                webParam.Url = url;
                try
                {
                    string result = WebUtil.HttpWebRequestAPI(webParam);
                    if (webParam.Errormsg.Trim().Equals(""))
                    {
                        JObject resultObj = (JObject)JsonConvert.DeserializeObject(result);
                        // Two levels of result: the outer result key says whether the request
                        // worked, and the nested login info says whether the account was accepted.
                        if (resultObj["<result key>"].ToString().ToLower() == "<true>")
                        {
                            string loginInfo = resultObj["<login info key>"].ToString();
                            JObject loginObj = (JObject)JsonConvert.DeserializeObject(loginInfo);
                            if (loginObj["<result key>"].ToString().ToLower() == "<true>")
                            {
                                InfoLog.write("<login ok>");
                                UserInfo.s_identity_id = loginObj["<identity key>"].ToString();
                                UserInfo.s_person_id = loginObj["<person key>"].ToString();
                                // If the token is missing, the indexer returns null and ToString
                                // throws. The token then falls back to an empty string instead of
                                // failing the login.
                                try
                                {
                                    UserInfo.s_token = loginObj["<token key>"].ToString();
                                }
                                catch (System.Exception)
                                {
                                    InfoLog.write("<no token>");
                                    UserInfo.s_token = "";
                                }
                                UserInfo.s_person_name = loginObj["<name key>"].ToString();
                                UserInfo.s_bureau_id = loginObj["<bureau key>"].ToString();
                                UserInfo.s_login_name = user;
                                UserInfo.s_login_pwd = pwd;
                                // Only the teacher identity may continue. Any other identity shows
                                // an alert and ends the login, even though the credentials were
                                // accepted.
                                if (UserInfo.s_identity_id != "<teacher identity>")
                                {
                                    this.Dispatcher.Invoke(delegate
                                    {
                                        if (!m_bSilentLogin)
                                        {
                                            DsAlertWindow cwd = new DsAlertWindow("提示", "<not teacher message>");
                                            cwd.ShowDialog();
                                        }
                                    });
                                    m_bLogining = false;
                                    SetLoginingState(false);
                                    return;
                                }
                                // The cookie text combines person id, identity id, token and a
                                // fixed extra value, so it has to be built after the token is
                                // settled.
                                UserInfo.s_cookie_message = string.Format("<cookie format>", UserInfo.s_person_id, UserInfo.s_identity_id, UserInfo.s_token, "<cookie extra>");
                                //storage info
                                try
                                {
                                    // The storage type defaults to 3 and is replaced only when the
                                    // response has a parsable store type. This value decides the
                                    // avatar URL form in UserImage.
                                    SystemConfigInfo.s_store_type = 3;
                                    string storeInfo = resultObj["<store info key>"].ToString();
                                    JObject storeObj = (JObject)JsonConvert.DeserializeObject(storeInfo);
                                    if (storeObj["<result key>"].ToString().ToLower() == "<true>")
                                    {
                                        InfoLog.write("<store info ok>");
                                        JObject dataObj = (JObject)JsonConvert.DeserializeObject(storeObj["<data key>"].ToString());
                                        SystemConfigInfo.s_resource_path = dataObj["<resource path key>"].ToString();
                                        SystemConfigInfo.s_bucket_name = dataObj["<bucket name key>"].ToString();
                                        SystemConfigInfo.s_oss_down_url = dataObj["<oss down url key>"].ToString();
                                        SystemConfigInfo.s_oss_url = dataObj["<oss url key>"].ToString();
                                        SystemConfigInfo.s_accesskey_id = dataObj["<accesskey id key>"].ToString();
                                        try
                                        {
                                            SystemConfigInfo.s_store_type = int.Parse(dataObj["<store type key>"].ToString());
                                        }
                                        catch (System.Exception)
                                        {
                                        }
                                    }
                                    else
                                    {
                                        // A storage section that reports failure aborts the login.
                                        // An exception while reading it is only logged at the
                                        // catch below, and the login continues.
                                        InfoLog.write("<store info failed, url: >" + logUrl + "<response: >" + storeInfo);
                                        string storeMessage = storeObj["<store message key>"].ToString();
                                        this.Dispatcher.Invoke(delegate
                                        {
                                            if (!m_bSilentLogin)
                                            {
                                                DsAlertWindow cwd = new DsAlertWindow("提示", "<store info failed message>");
                                                cwd.ShowDialog();
                                            }
                                        });
                                        m_bLogining = false;
                                        SetLoginingState(false);
                                        return;
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    InfoLog.write("<store info exception: >" + ex.Message);
                                }
                                //CRM info
                                try
                                {
                                    string crmInfo = resultObj["<crm info key>"].ToString();
                                    JObject crmObj = (JObject)JsonConvert.DeserializeObject(crmInfo);
                                    if (crmObj["<result key>"].ToString().ToLower() == "<true>")
                                    {
                                        // Both feature flags are cleared first and then set only
                                        // if the first CRM item lists the matching function code.
                                        // Only the first item is read; its subjects are added to
                                        // s_CRM_XD_Subject.
                                        JToken[] items = ((JObject)JsonConvert.DeserializeObject(crmObj["<crm data key>"].ToString()))["<crm list key>"].ToArray();
                                        SystemConfigInfo.s_bUseInteraction = false;
                                        SystemConfigInfo.s_bCanUseRobotPen = false;
                                        if (items.Length > 0)
                                        {
                                            JObject firstItem = (JObject)items[0];
                                            foreach (JObject subjectObj in firstItem["<subject list key>"].ToArray())
                                            {
                                                SystemConfigInfo.XD_Subject subject = new SystemConfigInfo.XD_Subject();
                                                subject.xd_name = subjectObj["<xd name key>"].ToString();
                                                subject.xd_id = subjectObj["<xd id key>"].ToString();
                                                subject.xk_name = subjectObj["<xk name key>"].ToString();
                                                subject.xk_id = subjectObj["<xk id key>"].ToString();
                                                SystemConfigInfo.s_CRM_XD_Subject.Add(subject);
                                            }
                                            foreach (JToken funcToken in firstItem["<function list key>"].ToArray())
                                            {
                                                string funcCode = ((JObject)funcToken)["<function code key>"].ToString();
                                                if (funcCode == "<interaction code>")
                                                    SystemConfigInfo.s_bUseInteraction = true;
                                                else if (funcCode == "<robot pen code>")
                                                    SystemConfigInfo.s_bCanUseRobotPen = true;
                                                InfoLog.write("<function code: >" + funcCode);
                                            }
                                        }
                                        else
                                        {
                                            InfoLog.write("<crm empty, url: >" + logUrl + "<crm data: >" + crmInfo);
                                        }
                                        InfoLog.write("<crm info ok>");
                                    }
                                    else
                                    {
                                        // A failed CRM result shows its data text as the message
                                        // and aborts the login. Exceptions in this section are
                                        // only logged.
                                        string errmsg = crmObj["<crm data key>"].ToString();
                                        this.Dispatcher.Invoke(delegate
                                        {
                                            if (!m_bSilentLogin)
                                            {
                                                DsAlertWindow cwd = new DsAlertWindow("提示", errmsg);
                                                cwd.ShowDialog();
                                            }
                                        });
                                        m_bLogining = false;
                                        SetLoginingState(false);
                                        InfoLog.write("<crm info failed, url: >" + logUrl + "<response: >" + crmInfo);
                                        return;
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    InfoLog.write("<crm info exception: >" + ex.Message);
                                }
                                //teaching info
                                try
                                {
                                    // bOk chains the teaching, class and chapter sections: each
                                    // runs only if the one before it succeeded. A failed section
                                    // is logged and skips the rest.
                                    bool bOk = true;
                                    string teachInfo = resultObj["<teach info key>"].ToString();
                                    JObject teachObj = (JObject)JsonConvert.DeserializeObject(teachInfo);
                                    if (teachObj["<result key>"].ToString().ToLower() == "<true>")
                                    {
                                        UserInfo.s_stage_name = teachObj["<stage name key>"].ToString();
                                        UserInfo.s_subject_name = teachObj["<subject name key>"].ToString();
                                        UserInfo.s_scheme_name = teachObj["<scheme name key>"].ToString();
                                        UserInfo.s_volume_name = teachObj["<volume name key>"].ToString();
                                        UserInfo.s_stage_id = teachObj["<stage id key>"].ToString();
                                        UserInfo.s_subject_id = teachObj["<subject id key>"].ToString();
                                        UserInfo.s_scheme_id = teachObj["<scheme id key>"].ToString();
                                        UserInfo.s_volume_id = teachObj["<volume id key>"].ToString();
                                    }
                                    else
                                    {
                                        InfoLog.write("<teach info failed, url: >" + logUrl + "<response: >" + teachInfo);
                                        bOk = false;
                                    }
                                    if (bOk)
                                    {
                                        string classInfo = resultObj["<class info key>"].ToString();
                                        JObject classObj = (JObject)JsonConvert.DeserializeObject(classInfo);
                                        if (classObj["<result key>"].ToString().ToLower() == "<true>")
                                        {
                                            UserInfo.s_structure_id = classObj["<id key>"].ToString();
                                            UserInfo.s_classbag_id = classObj["<classbag id key>"].ToString();
                                        }
                                        else
                                        {
                                            InfoLog.write("<class info failed, url: >" + logUrl + "<response: >" + classInfo);
                                            bOk = false;
                                        }
                                    }
                                    if (bOk)
                                    {
                                        string chapterInfo = resultObj["<chapter info key>"].ToString();
                                        JObject chapterObj = (JObject)JsonConvert.DeserializeObject(chapterInfo);
                                        if (chapterObj["<result key>"].ToString().ToLower() == "<true>")
                                        {
                                            JToken[] chapters = chapterObj["<chapter list key>"].ToArray();
                                            bool bFound = false;
                                            // Finds the chapter that has a section whose id equals
                                            // the class structure id and copies that chapter and
                                            // section into UserInfo. Both loops stop at the first
                                            // match, and no match leaves the chapter fields
                                            // unchanged.
                                            for (int index = 0; index < chapters.Length; index++)
                                            {
                                                JObject chapter = (JObject)chapters[index];
                                                string chapterName = chapter["<node name key>"].ToString();
                                                string chapterId = chapter["<id key>"].ToString();
                                                foreach (JObject section in chapter["<section list key>"].ToArray())
                                                {
                                                    string sectionId = section["<id key>"].ToString();
                                                    if (UserInfo.s_structure_id == sectionId)
                                                    {
                                                        UserInfo.s_chapter_id = chapterId;
                                                        UserInfo.s_chapter_name = chapterName;
                                                        UserInfo.s_section_id = section["<id key>"].ToString();
                                                        UserInfo.s_section_name = section["<node name key>"].ToString();
                                                        bFound = true;
                                                        break;
                                                    }
                                                }
                                                if (bFound)
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            InfoLog.write("<chapter info failed, url: >" + logUrl + "<response: >" + chapterInfo);
                                            bOk = false;
                                        }
                                    }
                                    // If any of the three sections failed and CRM returned
                                    // subjects, the stage and subject fall back to the first CRM
                                    // subject.
                                    if (!bOk && SystemConfigInfo.s_CRM_XD_Subject.Count > 0)
                                    {
                                        SystemConfigInfo.XD_Subject firstSubject = SystemConfigInfo.s_CRM_XD_Subject[0];
                                        UserInfo.s_stage_id = firstSubject.xd_id;
                                        UserInfo.s_stage_name = firstSubject.xd_name;
                                        UserInfo.s_subject_id = firstSubject.xk_id;
                                        UserInfo.s_subject_name = firstSubject.xk_name;
                                    }
                                    InfoLog.write("<teach info done>");
                                }
                                catch (System.Exception ex)
                                {
                                    InfoLog.write("<teach info exception: >" + ex.Message);
                                }
                                // The avatar is fetched later at Background priority on the UI
                                // thread, so this worker does not wait for it. UserImage also
                                // saves the config.
                                this.Dispatcher.BeginInvoke(
                                    System.Windows.Threading.DispatcherPriority.Background,
                                    new ThreadStart(delegate
                                    {
                                        UserImage();
                                    }));
                                try
                                {
                                    if (m_icomnetTimer != null)
                                        m_icomnetTimer.Stop();
                                }
                                catch (System.Exception ex)
                                {
                                    InfoLog.write("<stop timer exception: >" + ex.Message + "\r\n" + ex.StackTrace);
                                }
                                InfoLog.write("<login finished>");
                                m_bLogining = false;
                                SetLoginingState(false);
                                // The success flags are set on the UI thread, but the host form is
                                // left open here.
                                this.Dispatcher.Invoke(delegate
                                {
                                    m_bLoginSuccess = true;
                                    SystemConfigInfo.m_bLoginSuccess = true;
                                });
                            }
                            else
                            {
                                string info = loginObj["<info key>"].ToString();
                                InfoLog.write("<web login failed, url: >" + logUrl + "<response: >" + loginInfo);
                                this.Dispatcher.Invoke(delegate
                                {
                                    if (!m_bSilentLogin)
                                    {
                                        DsAlertWindow cwd = new DsAlertWindow("提示", info);
                                        cwd.ShowDialog();
                                    }
                                });
                                m_bLogining = false;
                                SetLoginingState(false);
                                return;
                            }
                        }
                        else
                        {
                            // The outer result reported failure. The message comes from the info
                            // key, or else the CRM data key, or else the default text. A missing
                            // key makes the indexer return null, so ToString throws and the next
                            // fallback is tried.
                            try
                            {
                                InfoLog.write("<web login error, url: >" + logUrl + "<response: >" + result);
                                string info = "<default login error>";
                                try
                                {
                                    info = resultObj["<info key>"].ToString();
                                }
                                catch (System.Exception ex)
                                {
                                    InfoLog.write("<info key exception: >" + ex.Message + "<stack: >" + ex.StackTrace);
                                    try
                                    {
                                        info = resultObj["<crm data key>"].ToString();
                                    }
                                    catch (System.Exception ex2)
                                    {
                                        InfoLog.write("<crm data key exception: >" + ex2.Message + "<stack: >" + ex2.StackTrace);
                                    }
                                }
                                this.Dispatcher.Invoke(delegate
                                {
                                    if (!m_bSilentLogin)
                                    {
                                        DsAlertWindow cwd = new DsAlertWindow("提示", info);
                                        cwd.ShowDialog();
                                    }
                                });
                                m_bLogining = false;
                                SetLoginingState(false);
                                return;
                            }
                            catch (System.Exception)
                            {
                                this.Dispatcher.Invoke(delegate
                                {
                                    if (!m_bSilentLogin)
                                    {
                                        DsAlertWindow cwd = new DsAlertWindow("提示", "<login error message>");
                                        cwd.ShowDialog();
                                    }
                                });
                                m_bLogining = false;
                                SetLoginingState(false);
                                return;
                            }
                        }
                    }
                    else
                    {
                        string errormsg = webParam.Errormsg;
                        InfoLog.write("<login request error, url: >" + logUrl + "<error: >" + errormsg);
                        this.Dispatcher.Invoke(delegate
                        {
                            if (!m_bSilentLogin)
                            {
                                DsAlertWindow cwd = new DsAlertWindow("提示", "<login request failed message>");
                                cwd.ShowDialog();
                            }
                        });
                        m_bLogining = false;
                        SetLoginingState(false);
                        return;
                    }
                }
                catch (System.Exception ex)
                {
                    InfoLog.write("<login request exception, url: >" + logUrl + "<error: >" + ex.Message);
                    m_bLogining = false;
                    SetLoginingState(false);
                    return;
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("<login exception: >" + ex.Message + "\r\n" + ex.StackTrace);
                SetLoginingState(false);
            }
            m_bLogining = false;
        }
        
        //-------------------------------------------------------
        //拖动窗口
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Releasing mouse capture and sending the system move command with the caption
            // hit-test code makes Windows drag the host form, as if its title bar had been
            // grabbed.
            Win32APIS.ReleaseCapture();
            Win32APIS.SendMessage(ParentForm.Handle, Win32APIS.WM_SYSCOMMAND, Win32APIS.SC_MOVE + Win32APIS.HTCAPTION, 0);
        }

        /// <summary>
        /// load control event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The first captcha is fetched on the UI thread as soon as the control loads.
            // Exceptions thrown while subscribing the handlers are swallowed.
            GetCaptcha();
            try
            {
                this.RefreshCaptchaHandler += new RefreshCaptcha(LoginWin_RefreshCaptchaHandler);
                m_UserLabel.ClearAllTextHandler += new UserNameUserControl.ClearAllText(M_UserLabel_ClearAllTextHandler);
            }
            catch (Exception ex)
            { 
            }
        }
        public void LoginWin_RefreshCaptchaHandler()
        {
            // Queues the captcha reload on the dispatcher at Background priority, so this handler
            // can be raised from any thread.
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background,
                new ThreadStart(delegate
                {
                    GetCaptcha();
                }));
            
        }
        private void M_UserLabel_ClearAllTextHandler()
        {
            // Clearing the username through its clear action also empties the password box.
            try
            {
                m_PwdLabel.Password="";
            }
            catch (System.Exception ex)
            {

            }
        }
        /// <summary>
        /// login count type select
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickCountSelect(object sender,RoutedEventArgs e)
        {
            // The button Tag picks the account kind: "normal" maps to type "0" and "yu" maps to
            // "1". Other tags change nothing.
            string tag = (sender as Button).Tag.ToString();
            if(tag == "normal")
            {
                SetLoginType("0");
            }
            else if(tag == "yu")
            {
                SetLoginType("1");
            }
        }
        /// <summary>
        /// set login type
        /// </summary>
        /// <param name="type"></param>
        private void SetLoginType(string type)
        {
            // Changes brushes and visibility directly, so it must run on the UI thread. The active
            // tab gets the opaque blue ARGB(255, 49, 168, 250) and its underline, the other tab
            // turns black with its underline hidden, and the username placeholder text is switched
            // to match. Types other than "0" and "1" are ignored.
            if(type == "0")
            {
                m_isYuAccountLogin = false;
                Btn_Account.Foreground = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                bor_underline_account.Visibility = System.Windows.Visibility.Visible;

                Btn_YuAccount.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                bor_underline_yuaccount.Visibility = System.Windows.Visibility.Hidden;
                SetWaterText(1);
            }
            else if(type == "1")
            {
                m_isYuAccountLogin = true;
                Btn_YuAccount.Foreground = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                bor_underline_yuaccount.Visibility = System.Windows.Visibility.Visible;

                Btn_Account.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                bor_underline_account.Visibility = System.Windows.Visibility.Hidden;
                SetWaterText(2);
            }
        }
        /// <summary>
        /// set username display text
        /// </summary>
        /// <param name="type"></param>
        public void SetWaterText(int type)
        {
            // Type 1 asks for a device number or a teacher name with phone number, and type 2 asks
            // for a phone number only. Other values leave the placeholder unchanged.
            this.Dispatcher.Invoke(delegate{
                if(type == 1)
                {
                    m_UserLabel.m_water.Text = "请输入设备号/教师姓名-手机号";
                }
                else if(type == 2)
                {
                    m_UserLabel.m_water.Text = "请输入手机号";
                }
            });
        }

        private void Viewbox_MouseEnter(object sender, MouseEventArgs e)
        {
           
            // The refresh icon grows from 30 to 40 units while hovered, and the leave handler
            // below restores it.
            m_vb_refresh.Width =40;
            m_vb_refresh.Height = 40;
        }

        private void M_vb_refresh_MouseLeave(object sender, MouseEventArgs e)
        {
            m_vb_refresh.Width = 30;
            m_vb_refresh.Height = 30;
        }


        /// <summary>
        /// get Captcha
        /// </summary>
        public void GetCaptcha()
        {
            // Fetches a captcha with a 15 second GET and stores the parsed model in batch_model,
            // which DoLogin later reads. A status of "0" means the Base64 image is decoded into a
            // BitmapImage, and any other status shows the defaultCaptcha resource. It sets
            // img_captcha directly, so every caller runs it on the UI thread. Any exception, such
            // as a network failure, a null model or bad Base64, is logged with the raw response,
            // and the current image stays in place.
            string aRawValue = "";
            try
            {
                HttpParamsModel webParam = new HttpParamsModel();
                webParam.Outtimer = 15000;
                webParam.Url = SystemConfigInfo.s_server + "<captcha path>";
                webParam.Method = "GET";
                aRawValue = WebUtil.HttpWebRequestAPI(webParam);
                batch_model = (CaptchaModel)LessonPreparationToolAddIn.ObteRix.StaticFunctionHelper.Serializerjson(aRawValue, typeof(CaptchaModel));
                if (batch_model.Status.Equals("0"))
                {
                    byte[] arr = Convert.FromBase64String(batch_model.Data.ImageBase);
                    System.Windows.Media.Imaging.BitmapImage bitmap = new BitmapImage();// 创建Image对象
                    bitmap.BeginInit();
                    bitmap.StreamSource = new MemoryStream(arr);
                    bitmap.EndInit();
                    img_captcha.Source = bitmap;
                }
                else
                {
                    img_captcha.Source = this.FindResource("defaultCaptcha") as BitmapImage;
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("captcha data:" + aRawValue);
                InfoLog.write("GetCaptcha:" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// refresh Captcha
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_RefreshCaptcha(object sender, RoutedEventArgs e)
        {
            // A manual refresh replaces batch_model too, so the next login sends the new captcha
            // key.
            GetCaptcha();
        }

        private void YzmLabelGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // Selecting all text on focus lets a new captcha entry overwrite the previous one.
                m_YzmLabel.SelectAll();
            }
            catch (System.Exception ex)
            {
                InfoLog.write("YzmLabelGotFocus:" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }
    }
}
