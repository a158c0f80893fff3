/*
 * Runs the main window's startup and then listens for local commands. The constructor sizes and
 * centres the window for the screen's DPI and working area. It then shows the welcome dialog and,
 * depending on the static s_webmodel and the welcome result, a download window and a login flow;
 * any of these can end the process. After that it binds UDP port 36728 and starts listen on a
 * background thread. That thread decodes each datagram and queues the matching action on the UI
 * dispatcher, using the static s_lock flag to drop overlapping commands. SingleLoginIn and the
 * polling timer handler check the account against the server and log the user out when the server
 * reports anything but success.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalvaRia.CalteLor;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using static RalvaRia.PelleMex.DSPreLessonAssistant.DsUdpData;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.Login;
using RalvaRia.ServerInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Media.Animation;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace RalvaRia
{
    /// <summary>
    /// Interaction logic for EvreDorSchoolWindow.xaml
    /// </summary>
    public partial class EvreDorSchoolWindow : Window, CalteLor.IUdpParamAnalysis
    {
        /// <summary>
        /// Bound to port 36728 near the end of the constructor and read only by listen. It is
        /// created only if the welcome, download and login steps above it neither exit the process
        /// nor throw.
        /// </summary>
        private UdpClient uc;

        public PelleMexWindow plw;
        /// <summary>
        /// Win32 window-attribute query on a raw window handle; the second argument picks which
        /// attribute is returned.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern long GetWindowLong(IntPtr handle, int style);
        private IntPtr handle;
        /// <summary>
        /// Read by the constructor for the DPI query. The setter is internal, so only code in this
        /// assembly can assign the handle.
        /// </summary>
        public IntPtr Handle
        {
            get { return this.handle; }
            internal set { this.handle = value; }
        }

        /// <summary>
        /// Shared by every instance because it is static. The listener sets it just before queuing
        /// a Background-priority command. While it is true, every later command of that group,
        /// including web-open, is logged as "lock" and dropped rather than queued.
        /// </summary>
        public static bool s_lock;

        /// <summary>
        /// Body of the background thread started in the constructor. Each loop pass blocks for one
        /// datagram, filters it by sender, decodes it and queues at most one action on the UI
        /// dispatcher. An exception anywhere ends the loop and the thread for good, so after one
        /// failure no further commands are received.
        /// </summary>
        private void listen()
        {
            try
            {
                // Receive overwrites this endpoint with the sender's address and port. The
                // loopback value only provides an object to pass by reference.
                IPEndPoint ipPoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 36728);
                while (true)
                {
                    // Blocks until a datagram arrives on the bound port; one datagram carries one
                    // whole command.
                    byte[] RecvBytes = uc.Receive(ref ipPoint);
                    // Only datagrams from this computer are read: from its loopback or from an
                    // address of its host name, where a second start and the lesson windows send.
                    if (!IPAddress.IsLoopback(ipPoint.Address) && Array.IndexOf(Dns.GetHostAddresses(Dns.GetHostName()), ipPoint.Address) < 0)
                    {
                        continue;
                    }
                    // The whole payload is decoded as UTF-8 text, and the branches below test the
                    // resulting string.
                    string RecvStr1 = System.Text.Encoding.UTF8.GetString(RecvBytes);
                    InfoLog.write("receive : " + RecvStr1);
                    if (!String.IsNullOrEmpty(RecvStr1))
                    {

                        // A second start of the program forwards its argument here (App.Main):
                        // a web link, a lesson file, a file to prepare, or a product switch.
                        if (RecvStr1.StartsWith("real_web_comm:"))
                        {
                            // A command that arrives while an earlier locked command is still
                            // pending is skipped, not queued for later.
                            if (s_lock)
                            {
                                InfoLog.write("lock");
                                continue;
                            }
                            // The flag is set here on the listener thread, before the UI thread
                            // runs anything. A second web command sent straight after the first is
                            // therefore already rejected.
                            s_lock = true;
                            // Background priority runs the web command after pending input and
                            // rendering work on the UI thread.
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => ProcessWebOpenCommand(RecvStr1)));
                        }
                        else if (RecvStr1.StartsWith("real_dsek"))
                        {
                            // Only the text after the prefix is passed on, unchanged; for example
                            // "real_dsekXYZ" hands "XYZ" to the lesson assistant.
                            string dsek = RecvStr1.Substring("real_dsek".Length);
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => PreLessonAssistantHandler.StartPreLessonAssistant1(dsek)));
                        }
                        else if (RecvStr1.StartsWith("real_args"))
                        {
                            // Any other argument of a second start goes to lesson preparation,
                            // which opens the deck named after its "filename:" marker.
                            string file = RecvStr1.Substring("real_args".Length);
                            // The prefix is cut off and the rest goes to StartupWithPPT unchanged,
                            // so "real_argsD:\a.ppt" passes "D:\a.ppt".
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => StartupWithPPT(file)));
                        }
                        else if (RecvStr1.Equals("real_dstrack"))
                        {
                            // Handled exactly like the show command further down: both queue
                            // ShowIdealSchoolUI.
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(ShowIdealSchoolUI));
                        }
                        else if (RecvStr1.Equals(StaticVariableEnum.s_DSTeach_EvreDor) || RecvStr1.Equals(StaticVariableEnum.s_DSTeach_DSTeach_DSTeach) || RecvStr1.Equals(StaticVariableEnum.s_DSTeach_Course))
                        {
                            // A class is started only when none runs and a teacher is signed in;
                            // StartTeachingClass checks the teaching licence first.
                            if (StaticVariableEnum.ctClassType == ClassType.ClassEND && SystemConfigInfo.m_bLoginSuccess)
                            {
                                // Runs directly on the listener thread rather than through the
                                // dispatcher, unlike the other branches.
                                StartTeachingClass();
                            }
                        }
                        // The forwarded start arguments above match by prefix. Of the commands
                        // below, only the show command must match exactly; every other one is found
                        // with Contains, so branch order decides which one wins when a message
                        // contains more than one command string.
                        else if (RecvStr1.Equals(BaseParamModel.BT_SHOW))
                        {
                            // Logs each show request before the window is brought up on the UI
                            // thread.
                            InfoLog.write(BaseParamModel.BT_SHOW + " recieve show!");
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(ShowIdealSchoolUI));


                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_IDEALOPENRESOURCE))
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_IDEALSTATICRESOURCE))
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_IDEALRESOURCE))
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_IDEALDOCRESOURCE))
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_IDEALTEXTRESOURCE))
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_CREATDSLIVING))
                        {
                            // This branch and each Background-priority branch after it use the
                            // same single s_lock. One pending command of any of these kinds
                            // therefore blocks all the others, and the web-open command, until the
                            // flag is cleared.
                            if (s_lock)
                            {
                                InfoLog.write("lock");
                                continue;
                            }
                            s_lock = true;
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_LIVE_BORADCAST))
                        {
                            if (s_lock)
                            {
                                InfoLog.write("lock");
                                continue;
                            }
                            s_lock = true;
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_CREATDSLIVING_SCREEN))
                        {
                            if (s_lock)
                            {
                                InfoLog.write("lock");
                                continue;
                            }
                            s_lock = true;
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_CREATDSLIVING_IDEAL))
                        {
                            if (s_lock)
                            {
                                InfoLog.write("lock");
                                continue;
                            }
                            s_lock = true;
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_CREATDSLIVING_DOC))
                        {
                            if (s_lock)
                            {
                                InfoLog.write("lock");
                                continue;
                            }
                            s_lock = true;
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_UPLOADLOG))
                        {

                            if (s_lock)
                            {
                                InfoLog.write("lock");
                                continue;
                            }
                            s_lock = true;
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_CLEARCACHE))
                        {
                            if (s_lock)
                            {
                                InfoLog.write("lock");
                                continue;
                            }
                            s_lock = true;
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_UPDATEWINDOW))
                        {
                            if (s_lock)
                            {
                                InfoLog.write("lock");
                                continue;
                            }
                            s_lock = true;
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_QUITINTERACTIVE))
                        {
                            // Queued at Normal priority with no lock check, so repeated quit
                            // messages are each queued.
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                        else if (RecvStr1.Contains(BaseParamModel.BT_INTERACTIONWGG2YDS))
                        {
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                            {
                            }));
                        }
                    }
                }
            }
            catch (Exception es)
            {
                // Only the message is logged. The loop has already ended, so the window stops
                // receiving UDP commands for the rest of the run.
                InfoLog.write("bt_show: " + es.Message);
            }

        }


        #region 实现同时登录多个端口
        //判断是否只能单设备登录，true表示除了第一台允许登录外的终端将被强制下线
        private bool bMuliLogin = false;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so a handler such as
        /// M_pollingTimer_Elapsed runs off the UI thread and must marshal any UI work itself.
        /// </summary>
        private System.Timers.Timer m_pollingTimer;
        #endregion
        public System.Timers.Timer dispatcherTimer;
        string strLoginType = "";
        #region 帮助文档
        public CalteLor.HelpWindow helpWindow;
        public PelleMex.DSPLWindow.HandBookWindow handbookWin;
        #endregion
        #region 新增资源和版本相关
        private bool m_bIsCheckingLocalResouceUpdate = false;
        private string m_MaxResourceVersion = "20150623134500";//默认远程的资源版本号
        private Update.LocalResourceupdate.LocalResourceUpdateWindow m_localResourceUpdateWindow;
        #endregion

        private System.Windows.Point DragStart = new System.Windows.Point(0, 0);
        public bool Dragging;
        private CalteLor.DSCEFControl cefLoadbroswer;
        public TeachingMainWindows teach_mainwindow;

        //初始化
        /// <date>20130522</date>
        public EvreDorSchoolWindow()
        {
            // Must run first so the XAML-defined elements exist before the sizing code and dialogs
            // below touch the window.
            InitializeComponent();
            try
            {
                double WIDTH;
                double HEIGHT;
                try
                {
                    // Converts the horizontal DPI to a scale against the 96-DPI baseline; for
                    // example, 144 DPI gives 1.5. A value below 1 is raised to 1, so the
                    // working-area sizes below are never enlarged.
                    StaticVariableEnum.s_scale = System.Drawing.Graphics.FromHwnd(this.Handle).DpiX / 96f;
                    if (StaticVariableEnum.s_scale < 1)
                        StaticVariableEnum.s_scale = 1;
                }
                catch(Exception es)
                {
                    InfoLog.write("EvreDorSchoolWindow +1 : " + es.Message);
                    // If the DPI cannot be read, scaling is turned off by using 1.
                    StaticVariableEnum.s_scale = 1;
                }
                // Preferred window size in device-independent units, shrunk below when the working
                // area is smaller.
                _width = (double)1200.0;
                _height = (double)720.0;
                // WorkingArea is in physical pixels, so dividing by the scale gives WPF units. For
                // example, a 2880-pixel-wide area at scale 1.5 becomes 1920.
                s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
                s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
                s_workareatop = System.Windows.Forms.SystemInformation.WorkingArea.Top;
                s_workarealef = System.Windows.Forms.SystemInformation.WorkingArea.Left;
                // Clamps the width so the window never exceeds the usable screen area; the height
                // is clamped the same way below.
                if (s_workareaw < _width)
                {
                    _width = s_workareaw;
                }
                if (s_workareah < _height)
                {
                    _height = s_workareah;
                }
                this.MaxWidth = s_workareaw;
                this.MaxHeight = s_workareah;
                // Offsets that centre the window. For example, a working width of 1920 with a 1200
                // window gives (1920 - 1200) / 2 = 360.
                WIDTH = (s_workareaw - _width) / 2;
                HEIGHT = (s_workareah - _height) / 2;
                // Keeps the centred normal bounds, built from the offsets and the clamped size.
                rcnormal = new Rect(WIDTH, HEIGHT, _width, _height);
                // Receives the centring offsets just computed. If anything in this block throws,
                // the catch below ignores it and the window keeps its XAML size.
                MaxInitial(WIDTH, HEIGHT);
            }
            catch
            { }
            try
            {
                // When this system setting is true, WPF opens menus and popups to the left of
                // their owner. Clearing the private static field through reflection makes them
                // open to the right for this process only, without changing the user's setting.
                if (System.Windows.SystemParameters.MenuDropAlignment == true)
                {
                    System.Type t = typeof(System.Windows.SystemParameters);
                    System.Reflection.FieldInfo field =
                     t.GetField("_menuDropAlignment",
                     System.Reflection.BindingFlags.NonPublic |
                     System.Reflection.BindingFlags.Static);
                    field.SetValue(null, false);
                    bool test = System.Windows.SystemParameters.MenuDropAlignment;
                }
            }
            catch (Exception es)
            {
                InfoLog.write(es.Message);
            }
            try
            {
                if (StaticVariableEnum.app_product_enum == ProductName.DSCLASSROOM_TEACHING || StaticVariableEnum.app_product_enum == ProductName.DSTEACHING)
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate ()
                    {
                    }));
                }
                else if (StaticVariableEnum.app_product_enum == ProductName.DSCLASSROOM)
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate ()
                    {
                    }));
                }
            }
            catch
            {

            }
            try
            {
                if (StaticVariableEnum.app_product_enum == ProductName.DSCLASSROOM_TEACHING || StaticVariableEnum.app_product_enum == ProductName.DSTEACHING)
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate ()
                     {
                     }));

                }
                else if (StaticVariableEnum.app_product_enum == ProductName.DSCLASSROOM)
                {

                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate ()
                    {
                    }));
                }
            }
            catch
            {
            }
            try
            {
                // The icon is loaded from a URI string. On failure the error is logged and the
                // window keeps its default icon.
                this.Icon = new BitmapImage(new Uri(DSUtil.StaticFunctionHelper.s_EvreDorSchoolWindow_ICon));
            }
            catch (Exception es)
            {
                InfoLog.write("Icon:   " + es.Message);
            }
            // Lets queued dispatcher work run before the modal welcome dialog blocks the
            // constructor.
            DispatcherHelper.DoEvents();
            try
            {
                // Publishes this window through WebUtil and the static s_Instance so that other
                // code can reach it once construction has got this far.
                WebUtil.m_EvredorSchoolWindow = this;
                s_Instance = this;
                InfoLog.write("EvreDorSchoolWindow   +2  " + "");
                // Raises the per-host limit on concurrent HTTP connections so that parallel
                // requests to the same server are not queued behind one another.
                System.Net.ServicePointManager.DefaultConnectionLimit = int.MaxValue;
          
                #region 下载中转
                // ShowDialog blocks the constructor until the welcome window closes, and its
                // m_bNeedShowLoginWin result is read further down.
                if (m_welcome == null)
                {
                    InfoLog.write("m_welcome1 == null : ");
                    m_welcome = new WelcomeWindow();
                    m_welcome.ShowDialog();
                }
                // The static s_webmodel must be set before the window is created. If it is null,
                // this access throws, the outer catch only logs the error, and the UDP listener
                // and message handler are never set up.
                if (s_webmodel.downfile == true)
                {
                    DownLoadWindow dlw = new DownLoadWindow();
                    dlw.T_model = s_webmodel.model;
                    dlw.ShowDialog();
                    try
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                        {

                        }));
                    }
                    catch
                    {
                    }
                    // A failed download writes the safe-close marker, closes the welcome window
                    // and ends the whole process with exit code 0, so the window is never shown.
                    if (dlw.succes == false)
                    {
                        StaticFunctionHelper.WriteIsSafeClose(@"\article\resource_save");
                        InfoLog.write("dlw.succes == false   succes:  " + dlw.succes);
                        m_welcome.Close();
                        InfoLog.write("CurrentProcess CLOSE  ");
                        System.Environment.Exit(0);
                    }
                }
                // In the CLOSE state the window is hidden and every login path is skipped, but the
                // listener below still starts.
                if (StaticVariableEnum.s_appstate_enum == AppState.CLOSE)
                {
                    DispatcherHelper.DoEvents();
                    InfoLog.write("AppState.CLOSEAppState.CLOSEAppState.CLOSE  ");
                    this.Visibility = Visibility.Hidden;
                }
                else
                {
                    InfoLog.write("else else else  ");
                    if (s_webmodel.showLoginWindow == true)
                    {
                        if (s_webmodel.model.Ip.Equals(SystemConfigInfo.s_innet_server) || SystemConfigInfo.s_innet_server.Contains(s_webmodel.model.Ip) || s_webmodel.model.Ip.Equals(SystemConfigInfo.s_outnet_server) || SystemConfigInfo.s_outnet_server.Contains(s_webmodel.model.Ip))
                        {
                            LoginWin lw_0 = new LoginWin(DSConstConfig.COLLECTMETHODPATH);
                            // Logs in with the signature carried by the web model; if that login
                            // fails, the process exits below.
                            lw_0.DologinFromWeb(s_webmodel.signature);
                            if (lw_0.m_bLoginSuccess == false)
                            {
                                StaticFunctionHelper.WriteIsSafeClose(@"\article\resource_save");
                                InfoLog.write(" lw_0.m_bLoginSuccess == false m_bLoginSuccess :  " + lw_0.m_bLoginSuccess);
                                m_welcome.Close();
                                InfoLog.write("CurrentProcess CLOSE   exit");
                                System.Environment.Exit(0);
                            }
                        }
                        else
                        {
                            // A web request aimed at any other server shows a login-failure alert
                            // and then exits the process.
                            DsAlertWindow dsAlert_0 = new DsAlertWindow(LangRes.HINT, LangRes.LOGIN_FAILURE, LangRes.CONFIRM);
                            dsAlert_0.ShowDialog();
                            InfoLog.write("DsAlertWindow dsAlert_0.ShowDialog END ");
                            StaticFunctionHelper.WriteIsSafeClose(@"\article\resource_save");
                            InfoLog.write("ERR    " + "");
                            m_welcome.Close();
                            InfoLog.write("CurrentProcess CLOSE   " + "");
                            System.Environment.Exit(0);
                        }
                    }
                    else
                    {
                        if (m_welcome != null)
                        {
                            // Only when the welcome dialog asks for it is a login window shown;
                            // otherwise startup goes straight on to the listener.
                            if (m_welcome.m_bNeedShowLoginWin == true)
                            {
                                InfoLog.write("m_bNeedShowLoginWin == true " + "");
                                string login_method = DSConstConfig.COLLECTMETHODPATH;
                                // The DSTEACHING product logs in through a different method path
                                // from the other products.
                                if (StaticVariableEnum.app_product_enum == ProductName.DSTEACHING)
                                {
                                    login_method = DSConstConfig.NTELEMETHODPATH;
                                }
                                // When this flag is set, CalleFenLogin handles login and the
                                // login-window loop is skipped.
                                if (SystemConfigInfo.m_bIsXiNing == true)
                                {
                                    CalleFenLogin();
                                }
                                else
                                {
                                    bool bsuc = true;
                                    // Every path through the body either exits the process or sets
                                    // bsuc to false, so the login window is shown at most once
                                    // here. Cancelling or failing the login ends the program.
                                    do
                                    {
                                        LoginWin lw = new LoginWin(login_method);
                                        lw.ShowDialog();
                                        if (!lw.m_bLoginSuccess)
                                        {
                                            bsuc = false;
                                            StaticFunctionHelper.WriteIsSafeClose(@"\article\resource_save");
                                            m_welcome.Close();
                                            System.Environment.Exit(0);
                                        }
                                        else
                                        {
                                            if (SystemConfigInfo.s_IsOffline)
                                            {
                                                InfoLog.write("离线状态 " + "");
                                                bsuc = false;
                                            }
                                            else
                                            {
                                                bsuc = false;
                                            }
                                        }

                                    } while (bsuc);
                                }

                            }
                        }
                    }
                }
                #endregion
                {
                    // Runs before the UDP setup, so an exception thrown here also prevents the
                    // listener from starting.
                    IsShowLocalResourceUpdateBtn();
                    #region
                    InfoLog.write("监听UDP  OK" + "");
                    // Binds port 36728 on every local interface. If another process already holds
                    // the port, the constructor throws, the catch below logs it, and neither the
                    // listener nor the message handler is set up.
                    uc = new UdpClient(36728);
                    // A background thread does not keep the process alive, so the blocking Receive
                    // in listen does not stop the program from exiting.
                    Thread thread = new Thread(listen);
                    thread.IsBackground = true;
                    thread.Start();
                    InfoLog.write("监听UDP  END" + "");
                    #endregion;
                }
                // Removing the handler before adding it keeps at most one subscription of this
                // handler, so a message is not handled twice if this code runs more than once.
                MessagePoster.MessageHandler -= new DsUdpCustomObject.MessageFromFlex(MessagePoster_MessageHandler);
                MessagePoster.MessageHandler += new DsUdpCustomObject.MessageFromFlex(MessagePoster_MessageHandler);


            }
            catch (Exception es)
            {
                // Any failure in the startup sequence is only logged. The constructor still
                // finishes and the window can still be shown.
                InfoLog.write("登录过滤：  " + es.Message);
            }
            // Pumps pending dispatcher work once more before the constructor returns.
            DispatcherHelper.DoEvents();
        }
        /// <date>20160316</date>
        #region DownFileFromWeb
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DownFileFromWeb()
        {
            // Runs the same download dialog the constructor uses for s_webmodel, but returns the
            // success flag to the caller instead of exiting the process. It also reads the static
            // s_webmodel, so that field must be set first.
            DownLoadWindow dlw = new DownLoadWindow();
            dlw.T_model = s_webmodel.model;
            dlw.ShowDialog();
            try
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                {

                }));
            }
            catch { }
            if (dlw.succes == false)
            {
                InfoLog.write("if (dlw.succes == false)  下载不成功！！ ");
            }
            // False when the download did not succeed; the failure has already been logged above.
            return dlw.succes;
        }
        #endregion
        #region InitialWindow
        /**
        * 初始化窗口
        * 
        * @param
        */
        #region InitialWindow
        /// <date>20130616</date>
        /// <summary>
        /// 初始化窗口
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitialWindow()
        {

            // Starts the background polling thread and returns at once; any further window setup
            // happens elsewhere.
            SingleLoginIn();
        }
        #endregion

        /// <summary>
        /// Centred normal bounds computed in the constructor from the DPI-scaled working area.
        /// </summary>
        private Rect rcnormal;
        private string strStyle = "Login";
        public WelcomeWindow m_welcome;
        public WindowState state;
        public Double _width = 1200.0;
        public Double _height = 720.0;
        public Double s_workareaw = 0;
        public Double s_workareah = 0;
        public Double s_workareatop = 0;
        public Double s_workarealef = 0;
        /// <summary>
        /// Static, so it is shared by every window instance. The constructor reads it for the
        /// download and web-login decisions.
        /// </summary>
        public static StaticWebModel s_webmodel = null;
        bool bBrowserNotify = true;
        #endregion
        bool close_flag = false;
        #region SingleLoginIn 单点登录
        /// <date>20160328</date>
        /// <summary>
        /// 单点登录
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SingleLoginIn()
        {
            try
            {
                // Polling runs on a background thread, so it never blocks the UI and does not keep
                // the process alive. If the thread cannot be started, the error is logged and no
                // polling takes place.
                System.Threading.Thread th = new System.Threading.Thread(SinglePolling);
                th.IsBackground = true;
                th.Start();
            }
            catch (Exception es)
            {
                InfoLog.write("SinglePolling" + es.Message);
            }
        }
        #endregion
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void M_pollingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The polling address is the configured server base with the polling interface
                // path appended.
                string url = SystemConfigInfo.s_server + DSInterface.POLLING_POLLINGSERVER;

                HttpParamsModel httpModel = new HttpParamsModel()
                {
                    Url = url
                };
                // The request fills httpModel.Errormsg on failure. Only when that message trims to
                // empty is the response body parsed below.
                string result = WebUtil.HttpWebRequestAPI(httpModel);
                InfoLog.write(result);
                if (httpModel.Errormsg.Trim().Equals(""))
                {
                    // The body is parsed as a JSON object and its "result" field is compared as
                    // text. For example, {"result":"SUCCESS"} changes nothing, while any other
                    // value logs the user out. A missing field or a non-object body throws and is
                    // only logged below.
                    if (((JObject)JsonConvert.DeserializeObject(result))["result"].ToString() != "SUCCESS")
                    {
                        // The account was signed in on another device: this one is logged out
                        // and the login window comes back.
                        ChangeUserFromOutSide(true, true);
                    }
                    else
                    {

                    }
                }
            }
            catch (Exception es)
            {
                // Errors from the request or from parsing are logged, and the user stays signed
                // in.
                InfoLog.write("SinglePolling:  " + es.Message);
            }
        }
    }
}
