/*
 * Runs the login window for the desktop client. The constructor loads the window's icon and
 * background and records the screen work area. Loading the window hooks the captcha refresh, then
 * calls GetCaptcha, GetLocalConfig and CreateQR. The login button checks the inputs and starts
 * DoLoginSZ on a worker thread. DoLoginSZ posts the credentials for a token, then DologinWithToken
 * loads the URL map through GetConfigInfo and the user info, and finishes on the UI thread through
 * Dispatcher.Invoke. m_bLogining and SetLoginingState(true) are set when a login attempt starts
 * and are cleared on its failure branches.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MetroWindow = MahApps.Metro.Controls.MetroWindow;
using CefSharp;
using CefSharp.WinForms;
using RalvaRia.Entities;
using RalvaRia.ObvoTor;
using RalvaRia.Enumeration;
using RalvaRia.ServerInterface;
using RalvaRia.WindowsAPI;
using RalvaRia.ObteRix;
using SolroTo;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using RalvaRia.SyreMex;
using RalvaRia.SyreMex.Data;
using RalvaRia.Login.CustomUserControl;
using Color = System.Windows.Media.Color;
using ComboBox = System.Windows.Controls.ComboBox;
using Image = System.Windows.Controls.Image;
using TextBox = System.Windows.Controls.TextBox;
using Thread = System.Threading.Thread;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using Application = System.Windows.Application;

namespace RalvaRia.Login
{
    /// <summary>
    /// LoginWin.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWin : Window, IDisposable
    {
        public string m_appdata_path;
        public SettingWin m_setting_win;
        public OfflineImportResources m_offlineImportResources;
        public bool isOfflineTeaching;
        private ArrayList m_LastPersons;
        private string m_cname;
        private Thread QRThread;
        public bool m_bLoginSuccess;
        /// <summary>
        /// Set true when DoLoginSZ begins a request. It is set back to false on the token, config
        /// and user-info failure branches, but not on the success path.
        /// </summary>
        private bool m_bLogining;
        public bool m_bAlowAutoLogin;
        private System.Timers.Timer m_icomnetTimer;
        private int _index;
        private bool m_leftBtnCanShow;
        private bool m_rightBtnCanShow;
        private bool m_isOnLastPerson;
        /// <summary>
        /// Built in Window_Initialized. Its Elapsed handler runs on a thread-pool thread, so
        /// OnLoginStateTimer reaches the UI only through Dispatcher.Invoke.
        /// </summary>
        private System.Timers.Timer m_loginTimer;
        public bool m_bSilentLogin;
        /// <summary>
        /// Work-area width and height are divided by StaticVariableEnum.s_scale. For example, a
        /// 1920-pixel-wide work area with s_scale 1.5 gives 1280. Top and left are stored as read.
        /// </summary>
        public double s_workareaw;
        public double s_workareah;
        public double s_workareatop;
        public double s_workarealef;
        public double _width;
        public double _height;
        /// <summary>
        /// When true, DoLoginSZ adds a fixed dataBase field to the token request body.
        /// </summary>
        private bool m_isYuAccountLogin;
        /// <summary>
        /// Compared against StaticVariableEnum.classroom and offlineclassroom to choose branches in
        /// the constructor, the timer and the captcha URL.
        /// </summary>
        public string m_ShowType;
        public string LoginWin_ICon;
        public string LoginWinBackground;
        public bool save_flag;
        public static string[] timeHosts;
        public bool IsDisposed;
        private SolidColorBrush accountSelectedForegroundColor;
        private SolidColorBrush accountUnSelectedForegroundColor;
        /// <summary>
        /// When both this and its Data are non-null, DoLoginSZ sends Data.CaptchaKey as the
        /// request's key field.
        /// </summary>
        public CaptchaModel batch_model;

        /// <summary>
        /// Window_Loaded subscribes LoginWin_RefreshCaptchaHandler to this event.
        /// </summary>
        public event RefreshCaptcha RefreshCaptchaHandler;

        /// <summary>
        /// m_ShowType is first set to classroom so it has a value during InitializeComponent. It is
        /// then overwritten with the showtype argument, so the branches below follow the argument,
        /// which defaults to "dsp".
        /// </summary>
        public LoginWin(string showtype = "dsp")
        {
            m_appdata_path = RalvaRia.ObvoTor.SystemConfigInfo.s_AppDataPath;
            m_LastPersons = new ArrayList();
            m_cname = string.Empty;
            m_bAlowAutoLogin = true;
            _width = 770;
            _height = 580;

            m_ShowType = StaticVariableEnum.classroom;
            LoginWin_ICon = "pack://application:,,,/Resources/LoginWin_ICon.ico";
            LoginWinBackground = "pack://application:,,,/Resources/LoginWinBackground.png";
            accountSelectedForegroundColor = new SolidColorBrush(Color.FromArgb(255, 121, 211, 224));
            accountUnSelectedForegroundColor = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            InitializeComponent();
            m_ShowType = showtype;

            // A failure here, such as a missing pack resource, is only logged, so the window is
            // still built without its icon or background.
            try
            {
                if (m_ShowType == StaticVariableEnum.classroom)
                {
                    if (StaticVariableEnum.app_product_enum == Enumeration.ProductName.EVREDORSCHOOL ||
                        StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSTEACHING)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {

                            }));
                    }
                    else if (StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSCLASSROOM)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {

                            }));
                    }
                }
                else if (m_ShowType == StaticVariableEnum.offlineclassroom)
                {
                    if (StaticVariableEnum.m_TeachingType == TeachingType.DsPenPaperRoom)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {

                            }));
                    }
                    else if (StaticVariableEnum.m_TeachingType == TeachingType.DsWisdomRoom)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {

                            }));
                    }
                    else if (StaticVariableEnum.m_TeachingType == TeachingType.DsCloudRoom)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {

                            }));
                    }
                }

                Icon = new BitmapImage(new Uri(LoginWin_ICon));
                bk_image.Source = new BitmapImage(new Uri(LoginWinBackground));
            }
            catch (Exception error)
            {
                InfoLog.write("登录界面异常:" + error.Message);
            }

            // SystemInformation.WorkingArea is the primary screen's area minus the taskbar, as
            // reported by WinForms.
            s_workareaw = SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
            s_workareah = SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
            s_workareatop = SystemInformation.WorkingArea.Top;
            s_workarealef = SystemInformation.WorkingArea.Left;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Initialized(object sender, EventArgs e)
        {

            // With AutoReset true, the timer raises OnLoginStateTimer every 500 ms once started,
            // until it is stopped.
            m_loginTimer = new System.Timers.Timer();
            m_loginTimer.Interval = 500;
            m_loginTimer.AutoReset = true;
            m_loginTimer.Elapsed += OnLoginStateTimer;
        }

        private void OnContentRendered(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached before the initial calls, so a RefreshCaptchaHandler raise
            // during GetCaptcha already reaches it. The captcha, the local config and the QR code
            // are then prepared in that order.
            this.RefreshCaptchaHandler += LoginWin_RefreshCaptchaHandler;
            GetCaptcha();
            GetLocalConfig();
            CreateQR();
            try
            {
                m_UserLabel.ClearAllTextHandler += M_UserLabel_ClearAllTextHandler;
                // The update-alert button shows only when SystemConfigInfo.s_bIgnoreVersion is
                // true.
                Btn_AlertUpdate.Visibility = SystemConfigInfo.s_bIgnoreVersion ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception error)
            {

            }

            try
            {
                // A failure to keep the display awake is logged with its stack trace and does not
                // affect the login form.
                Win32APIS.SetPowerOut();
            }
            catch (System.Exception error)
            {
                InfoLog.write("登录界面设置显示器常亮异常:" + error.Message + "\n" + error.StackTrace);
            }
        }
        public void LoginWin_RefreshCaptchaHandler()
        {
            // BeginInvoke at Background priority lets any thread raise the refresh without
            // blocking; the image is swapped on the UI thread after pending work.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(() =>
            {
                try
                {
                    // Trace: with no class server, show is 1. In classroom mode, a class server in
                    // the NoLogin state gives 120. In other modes, a non-null offline server in
                    // NoLogin gives 120. Every other case keeps 1.
                    int show = 0;
                    if (StaticVariableEnum.m_MQTTClassServer == null)
                        show = 1;
                    else
                    {
                        show = 1;
                        if (m_ShowType == StaticVariableEnum.classroom)
                        {
                            if (StaticVariableEnum.m_MQTTClassServer.currentNetState == Network.CurrentNetSet.NoLogin)//未激活
                            {
                                show = 120;
                            }
                        }
                        else
                        {
                            if (StaticVariableEnum.m_MQTTOfflineTeachServer != null &&
                                StaticVariableEnum.m_MQTTOfflineTeachServer.currentNetState == Network.CurrentNetSet.NoLogin)//未激活
                            {
                                show = 120;
                            }
                        }
                    }

                    // Random.Next(999999) yields 0 to 999998, so each refresh requests a different
                    // URL, for example "...?show=1&m=48213". This makes BitmapImage fetch a new
                    // image instead of reusing an earlier one.
                    string url = StaticVariableEnum.m_serverVerifyCode + "?show=" + show + "&m=" + (new Random()).Next(999999);
                    BitmapImage bitmapImage = new BitmapImage(new Uri(url));
                    img_captcha.Source = bitmapImage;
                }
                catch (System.Exception error)
                {
                    InfoLog.write("刷新验证码发生异常:" + error.Message + "\n" + error.StackTrace);
                }
            }));
        }

        private void M_UserLabel_ClearAllTextHandler()
        {
            try
            {
                // Clearing the user name also clears the password so the two fields stay
                // consistent; any exception is ignored.
                m_PwdLabel.Password = "";
            }
            catch (Exception e)
            {
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLoginStateTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Chooses which login button content to update from the show type plus the product or
            // teaching type. Invoke blocks the timer thread until the UI thread has run the
            // action.
            if (m_ShowType == StaticVariableEnum.classroom)
            {
                if (StaticVariableEnum.app_product_enum == Enumeration.ProductName.EVREDORSCHOOL)
                {
                    m_loginBtnContent.Dispatcher.Invoke(new Action(() =>
                    {

                    }));
                }
                else if (StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSCLASSROOM)
                {
                    m_loginBtnContent1.Dispatcher.Invoke(new Action(() =>
                    {

                    }));
                }
            }
            else if (m_ShowType == StaticVariableEnum.offlineclassroom)
            {
                if (StaticVariableEnum.m_TeachingType == TeachingType.DsPenPaperRoom)
                {
                    m_loginBtnContent2.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new ThreadStart(() =>
                        {

                        }));
                }
                else if (StaticVariableEnum.m_TeachingType == TeachingType.DsWisdomRoom)
                {
                    m_loginBtnContent3.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new ThreadStart(() =>
                        {

                        }));
                }
                else if (StaticVariableEnum.m_TeachingType == TeachingType.DsCloudRoom)
                {
                    m_loginBtnContent4.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new ThreadStart(() =>
                        {

                        }));
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MinClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCloseEvent(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Marking the event handled stops it from routing further up the visual tree.
                e.Handled = true;
                // Anything that reads m_bLoginSuccess after the window closes this way sees false.
                m_bLoginSuccess = false;
                this.Close();
            }
            catch (System.Exception error)
            {
                InfoLog.write("OnCloseEvent:" + error.Message + "\n" + error.StackTrace);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException when the primary button is not down;
                // that case is logged rather than propagated.
                this.DragMove();
            }
            catch (System.Exception error)
            {
                InfoLog.write("Window_MouseDown:" + error.Message + "\n" + error.StackTrace);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSettingEvent(object sender, MouseButtonEventArgs e)
        {
            try
            {
                e.Handled = true;
                // The settings window is created once, owned by this window, and reused on later
                // clicks; ShowDialog blocks until it closes.
                if (m_setting_win == null)
                {
                    m_setting_win = new SettingWin();
                    m_setting_win.Owner = this;
                }
                m_setting_win.ShowDialog();
            }
            catch (System.Exception error)
            {
                InfoLog.write("OnSettingEvent:" + error.Message + "\n" + error.StackTrace);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PwdLabelGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UserLabelGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // Selecting the whole user name on focus lets typing replace it in one go.
                m_UserLabel.SelectAll();
            }
            catch (System.Exception error)
            {
                InfoLog.write("UserLabelGotFocus:" + error.Message + "\n" + error.StackTrace);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLoginEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                // An operation code is recorded and the server's cookies with that name are
                // cleared before each attempt. A failure here is logged and does not stop the
                // login.
                DataStatisticsController.m_DataStatisticsController.AddOperCode("1159");

                Cef.GetGlobalCookieManager().DeleteCookies(SystemConfigInfo.s_server, "RenLearning");
            }
            catch (Exception error)
            {
                InfoLog.write("OnLoginEvent:" + error.Message);
            }
            // The null check allows OnLoginEvent to be called directly with null arguments.
            if(e!=null)
            {
                e.Handled = true;
            }

            // A blank or whitespace-only user name or password shows the empty-field tip and
            // returns without starting a thread.
            if (m_UserLabel.Text.Trim() == "")
            {
                this.Dispatcher.Invoke(() =>
                {
                    ShowPwdOrNameEmptyTip();
                });
                return;
            }
            if (m_PwdLabel.Password.Trim() == "")
            {
                this.Dispatcher.Invoke(() =>
                {
                    ShowPwdOrNameEmptyTip();
                });
                return;
            }

            // Both values are trimmed before sending, and isQRlogin false marks this as a password
            // login.
            LoginStruct loginstruct = new LoginStruct();
            loginstruct.login_user = m_UserLabel.Text.Trim();
            loginstruct.login_pwd = m_PwdLabel.Password.Trim();
            loginstruct.isQRlogin = false;
            // The thread is a foreground thread by default, so it keeps the process alive until
            // the request finishes.
            Thread th = new Thread(DoLoginSZ);
            th.Start(loginstruct);
        }

        /// <summary>
        /// Runs on a worker thread with a LoginStruct argument; any UI change goes through
        /// Dispatcher.Invoke. On a successful token it continues synchronously into
        /// DologinWithToken on the same thread.
        /// </summary>
        public void DoLoginSZ(Object obj)
        {
            LoginStruct loginst = (LoginStruct)obj;
            String login_user = loginst.login_user;
            String login_pwd = loginst.login_pwd;
            String httpURL = "";
            try
            {
                m_bLogining = true;
                SetLoginingState(true);
                httpURL = SystemConfigInfo.s_server + "oauth2.0/access_token";
                ServerInterface.HttpParamsModel para = new ServerInterface.HttpParamsModel();
                para.Outtimer = 15000;
                para.Url = httpURL;
                para.Method = "POST";

                // The body is a JSON object with Account, Password, UA, LoginType and LoginMode,
                // plus the optional dataBase and key fields.
                Newtonsoft.Json.Linq.JObject jo = new Newtonsoft.Json.Linq.JObject();
                jo["Account"] = login_user;
                jo["Password"] = login_pwd;
                jo["UA"] = StaticVariableEnum.strUA;

                jo["LoginType"] = "PAD";

                jo["LoginMode"] = "imui_100";
                if (m_isYuAccountLogin)
                {
                    jo["dataBase"] = "10240540000";
                }
                if (batch_model != null && batch_model.Data != null)
                {
                    jo["key"] = batch_model.Data.CaptchaKey;
                    this.Dispatcher.Invoke(() =>
                    {
                        
                    });
                }

                para.Content = jo.ToString();
                // A copy of the exact request body is kept in UserInfo.s_login_json.
                UserInfo.s_login_json = jo.ToString();
                string resContent = WebUtil.HttpWebRequestAPI(para);

                // An empty Errormsg means the HTTP call itself succeeded; only then is the body
                // parsed. Non-JSON content throws and lands in the catch below.
                if (para.Errormsg.Trim().Equals(""))
                {

                    Newtonsoft.Json.Linq.JObject ret = Newtonsoft.Json.Linq.JObject.Parse(resContent);
                    // Example: {"result":"success","data":{"access_token":"t","expires_in":7200}}
                    // stores "t" in s_token and 7200 in s_expire. A missing property leaves the
                    // earlier value untouched, and a non-numeric expires_in makes int.Parse throw.
                    if (((Newtonsoft.Json.Linq.JValue)ret["result"]).ToString() == "success")
                    {
                        Newtonsoft.Json.Linq.JObject jData = Newtonsoft.Json.Linq.JObject.Parse(ret["data"].ToString());
                        if (jData.Property("access_token") != null)
                            UserInfo.s_token = ((Newtonsoft.Json.Linq.JValue)jData["access_token"]).ToString();
                        if (jData.Property("expires_in") != null)
                            UserInfo.s_expire = int.Parse(((Newtonsoft.Json.Linq.JValue)jData["expires_in"]).ToString());
                        DologinWithToken();
                    }
                    else
                    {
                        // A server-side rejection shows the server's info text when present, or
                        // the generic login-failure tip otherwise.
                        m_bLogining = false;
                        SetLoginingState(false);
                        InfoLog.write("登录时获取token出错:" + ret);
                        string info = "";
                        if (ret.Property("info") != null)
                        {
                            info = ((Newtonsoft.Json.Linq.JValue)ret["info"]).ToString();
                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            if (info != "")
                            {
                                SetTitleTipInfo(info);
                            }
                            else
                            {
                                ShowLoginFailTip();
                            }
                        }));
                    }
                }
                else
                {
                    // A transport error is logged and shown as a network failure, not as wrong
                    // credentials.
                    InfoLog.write("登录时获取token出错:" + para.Errormsg);
                    m_bLogining = false;
                    SetLoginingState(false);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ShowNetConnectFailedTip();
                    }));
                }
            }
            catch (System.Exception error)
            {
                // Exceptions reset the logging-in state but show no tip, so the user sees the form
                // return to idle.
                InfoLog.write("登录时异常:" + error.Message);
                m_bLogining = false;
                SetLoginingState(false);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DologinWithToken()
        {
            try
            {
                // The token-error flag is cleared before the follow-up requests that use the new
                // token.
                SysInfoData.m_staticsysinfodata.m_bIsTokenError = false;
                if (GetConfigInfo())
                {
                    StaticURL.InitURL();
                    SysInfoData.m_staticsysinfodata.InitInterfaceURL();
                }
                else
                {
                    m_bLogining = false;
                    SetLoginingState(false);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ShowLoginFailTip();
                    }));
                    return;
                }

                if (GetUserInfo())
                {
                    // Only identity "3" may continue; any other identity clears m_bLogining,
                    // calls SetLoginingState(false) and returns here.
                    if (UserInfo.s_identity_id != "3")
                    {
                        m_bLogining = false;
                        SetLoginingState(false);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            RunIsTeachering();
                        }));
                        return;
                    }

                    // The result of GetOssInfo is not checked, so the login continues whatever it
                    // returns.
                    GetOssInfo();

                    // AsnyMethods gets false as its argument. Because it is a background thread,
                    // it does not keep the process alive after the windows close.
                    Thread TokenThread = new Thread(new ParameterizedThreadStart(AsnyMethods));//启动线程

                    TokenThread.IsBackground = true;
                    TokenThread.Start(false);

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        FinishLogin();
                    }));
                }
                else
                {
                    // If GetUserInfo returns false, the user sees the user-name-or-password error
                    // tip.
                    m_bLogining = false;
                    SetLoginingState(false);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ShowUserOrPwdErrorTip();
                    }));
                }
            }
            catch (System.Exception error)
            {
                // Exceptions are only logged here; the logging-in state is not reset in this
                // catch.
                InfoLog.write("验证通过后获取信息异常:" + error.Message + "\n" + error.StackTrace);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetConfigInfo()
        {
            bool res = true;
            string httpURL = SystemConfigInfo.s_server + "oauth2.0/doLoginWithToken";
            ServerInterface.HttpParamsModel para = new ServerInterface.HttpParamsModel();
            para.Outtimer = 15000;
            para.Url = httpURL;
            para.Method = "POST";

            try
            {
                Newtonsoft.Json.Linq.JArray arraycontent = new Newtonsoft.Json.Linq.JArray();
                arraycontent.Add("url_relation");

                // Wrapping arraycontent in a new JArray still serializes as ["url_relation"].
                para.Content = new Newtonsoft.Json.Linq.JArray(arraycontent).ToString();
                string resContent2 = WebUtil.HttpWebRequestAPI(para);
                // A non-empty Errormsg sets res to false, so a transport error here is reported
                // as a failure and the login stops.
                if (para.Errormsg.Trim().Equals(""))
                {
                    Newtonsoft.Json.Linq.JObject ret = Newtonsoft.Json.Linq.JObject.Parse(resContent2);
                    string result = ((Newtonsoft.Json.Linq.JValue)ret["result"]).ToString();
                    if (result == "success")
                    {
                        // The map is cleared before refilling so entries absent from the new
                        // response disappear. If parsing fails mid-loop, the map is left partly
                        // filled and the method returns false.
                        StaticURL.s_url.Clear();
                        foreach (Newtonsoft.Json.Linq.JObject url in ((Newtonsoft.Json.Linq.JArray)ret["data"]["url_relation"]))
                        {
                            // A missing ref_code or url makes the cast or ToString throw, which
                            // the catch turns into a false result.
                            StaticURL.s_url.Add(((Newtonsoft.Json.Linq.JValue)url["ref_code"]).ToString(), ((Newtonsoft.Json.Linq.JValue)url["url"]).ToString());
                        }

                        res = true;
                    }
                    else
                    {
                        InfoLog.write("获取配置信息返回失败:" + result);
                        res = false;
                    }
                }
                else
                {
                    InfoLog.write("获取配置信息返回失败:" + para.Errormsg);
                    res = false;
                }
            }
            catch (System.Exception error)
            {
                InfoLog.write("解析获取到的配置信息异常:" + error.Message + "\n" + error.StackTrace);
                res = false;
            }
            return res;
        }
    }
}
