/*
 * Drives application startup behind a splash window. When the window is first rendered, it ends
 * leftover helper processes, logs busy ports, loads paths from the registry and settings from
 * LocalConfig.xml, and initializes the embedded Chromium browser and UDP; the rest of startup then
 * runs on worker threads. A worker resolves the resource server and asks the update service for a
 * newer build. Depending on the reply it downloads and unzips a package, hands off to the external
 * updater and exits, asks the user, or carries on. The paths that carry on go through
 * CheckThirdLogin, which optionally fetches third-party login settings and then starts the
 * one-shot timer whose handler creates shared singletons, launches the MQTT and file server
 * processes and hides the window. Settings are read and written through static configuration
 * classes shared with the rest of the program, so the call order decides which values are ready
 * when each step runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Net;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using System.Windows.Threading;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Xml;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.Login;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia;
using RalvaRia.ServerInterface;

using log4net;
using Newtonsoft.Json.Linq;
using CefSharp;
using Microsoft.Win32;
using SolroTo;
using RalvaRia.SyreMex.Data;

using System.Windows.Shell;
using RalvaRia.CalteLor.Hander;
using RalvaRia.SyreMex.Tool.CommonTools;
using CefSharp.WinForms;

using RalvaRia.SyreMex.Tool.NetTools;
using System.Windows.Interop;
using MahApps.Metro.Controls;
using log4net.Plugin;
using RalvaRia.SyreMex.Windows;
using System.Web;

namespace RalvaRia
{
    /// <summary>
    /// Interaction logic for WelcomeWindow.xaml
    /// </summary>
    public partial class WelcomeWindow : Window, IDisposable
    {

        /// <summary>
        /// One-shot trigger for InitServer. APPStart sets AutoReset to false, a 1 ms interval and
        /// the Elapsed handler, and CheckThirdLogin or GetThirdLoginUrl call Start once the update
        /// and login checks finish. Elapsed is raised on a thread-pool thread, which is why
        /// InitServer marshals its work onto the UI dispatcher.
        /// </summary>
        System.Timers.Timer m_timer = new System.Timers.Timer();

        /// <summary>
        /// Set to true by InitServer only after the singletons exist and the server launches have
        /// been started.
        /// </summary>
        public bool m_bInited;

        public bool m_bNeedShowLoginWin = true;

        /// <summary>
        /// Chosen as m_EnterColor by the constructor when the product enum is 0.
        /// </summary>
        private System.Windows.Media.SolidColorBrush m_IdealEnterColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 147, 246));

        /// <summary>
        /// Chosen as m_EnterColor by the constructor when the product is DSTEACHING.
        /// </summary>
        private System.Windows.Media.SolidColorBrush m_TeachingEnterColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 115, 219, 194));

        /// <summary>
        /// The brush OnMouseEnter applies. It stays null when the product enum is neither 0 nor
        /// DSTEACHING, for example DSCLASSROOM, because the constructor assigns it only in those
        /// two branches.
        /// </summary>
        private System.Windows.Media.SolidColorBrush m_EnterColor;
        /// <summary>
        /// 视屏窗口的宽度
        /// </summary>
        public double s_workareaw;

        /// <summary>
        /// 视屏窗口的高度
        /// </summary>
        public double s_workareah;

        /// <summary>
        /// 视频窗口的Top
        /// </summary>
        public double s_workareatop;

        /// <summary>
        /// 视频的Left
        /// </summary>
        public double s_workarealef;

        /// <summary>
        /// Fixed splash width that the constructor subtracts from the scaled work area to get a
        /// centred offset. Example: a work area 1920 units wide gives (1920 - 618) / 2 = 651.
        /// </summary>
        public double _width = 618.0;

        public double _height = 364.0;

        /// <summary>
        /// Lock that serializes the download progress callbacks in NotifyProceUpdateModule, so the
        /// completion branch cannot run twice at the same time.
        /// </summary>
        private object obj = new object();

        /// <summary>
        /// Latch that DownloadUpdateModule clears before each download. The first completion
        /// message sets it, so later callbacks do nothing and UnZip runs a single time per
        /// download.
        /// </summary>
        private bool bProce = false;

        /// <summary>
        /// Scheme handler that InitCEF creates and registers as the factory for the clrsc scheme.
        /// It is held in a static field so the reference stays reachable after this window closes.
        /// </summary>
        public static ZipStreamHandle streamHandle;

        /// <summary>
        /// Set true at the end of Dispose, even when the cleanup steps have logged errors.
        /// </summary>
        public bool IsDisposed;

        /// <summary>
        /// Raw data object from the last update query. CheckLocalUpdate re-reads it after the
        /// unzip, and AskUpdate_UpdateEventHandler passes it to StartUpdate or reads its buildCode.
        /// </summary>
        string UpdateJson = "";

        #region 构造函数 + WelcomeWindow()

        /// <summary>
        /// 构造函数
        /// </summary>
        public WelcomeWindow()
        {
            InitializeComponent();

            // The title and hover colour depend on the product and, for DSTEACHING, on the
            // teaching type. The DsTeaching and DsWisdomRoom types also show backgroundGrid3. An
            // unknown product or type leaves the title empty. Any error in this block is ignored,
            // so the window still opens.
            string titlestr = "";
            try
            {
                if (StaticVariableEnum.app_product_enum == 0 || StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSTEACHING)
                {
                    if (StaticVariableEnum.app_product_enum == 0)
                    {
                        m_EnterColor = m_IdealEnterColor;
                        titlestr = CoreUIResource.Teaching;
                    }
                    else
                    {
                        m_EnterColor = m_TeachingEnterColor;
                        if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsTeaching)
                        {
                            titlestr = CoreUIResource.Teaching;
                            backgroundGrid3.Visibility = Visibility.Visible;
                        }
                        else if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsCloudRoom)
                        {
                            titlestr = CoreUIResource.Room;
                        }
                        else if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsPenPaperRoom)
                        {
                            titlestr = CoreUIResource.PenPaperRoom;
                        }
                        else if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsWisdomRoom)
                        {
                            titlestr = CoreUIResource.Teaching;
                            backgroundGrid3.Visibility = Visibility.Visible;
                        }
                    }
                }
                else if (StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSCLASSROOM)
                {
                    titlestr = CoreUIResource.Class;
                }
            }
            catch
            {

            }

            try
            {
                // The title is set through the dispatcher. When the constructor already runs on
                // the UI thread, Invoke executes the delegate inline.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                {
                    this.Title = titlestr;
                }));
                // Icon and background are loaded from absolute paths held in StaticFunctionHelper.
                // A bad path throws, is logged, and skips the remaining image and layout steps.
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_WelcomeWindow_ICon));
                bk_image.ImageSource = new BitmapImage(new Uri(StaticFunctionHelper.s_WelcomeBackground_ICon));

                this.UpdateLayout();


            }
            catch (Exception ex)
            {
                InfoLog.write(("设置背景失败" + ex.Message), true);
            }

            // The work area is converted from pixels to WPF units by dividing by the global scale.
            // Example: a 2880-pixel-wide area at scale 1.5 gives 1920.
            s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
            s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
            double workarealef = (s_workareaw - _width) / 2;
            double workareatop = (s_workareah - _height) / 2;
        }

        #endregion
        #region 启动启动页 + Window_ContentRendered(object sender, EventArgs e)
        /// <summary>
        /// Starts the startup chain once the splash is on screen, and the order matters. Leftover
        /// helper processes are ended before new ones can be launched. The server address that
        /// GetLocalConfig resolves must exist before APPStart queries it. These steps run on the UI
        /// thread, so the window processes no input until they return; the network calls then move
        /// to a worker thread.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 启动启动页
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // If a vlc-control process is running, ShutdownServer closes the window and exits the
            // program here, before anything else is loaded.
            ShutdownServer();
            InfoLog.write("WelcomeWindow_ContentRendered", true);
            // Only logs ports from its fixed list that already have a listener. Startup continues
            // either way.
            CheckPort();

            // The registry gives the data, program and material folders and the path of
            // LocalConfig.xml, which GetLocalConfig reads next.
            GetRegedit();
            GetLocalConfig();

            // CEF is initialized on the UI thread before any browser is created. CefSharp expects
            // Cef.Initialize to run once per process.
            InitCEF();

            // UDP is set up before the worker starts. Dispose later shuts it down with UnstallUdp.
            PreLessonAssistantHandler.InitUdp();

            // From here on, startup runs off the UI thread, and every later UI change goes through
            // a Dispatcher.Invoke.
            Thread thread = new Thread(APPStart);
            thread.Start();
        }
        /// <summary>
        /// Prepares the timer without starting it, so InitServer cannot run before the update
        /// decision is made. It then resolves the resource server before starting the update check,
        /// because DownloadUpdateModule builds its URL from s_resource_server. The update check
        /// runs on its own thread, and whichever branch continues startup starts m_timer later.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void APPStart()
        {
            m_timer.AutoReset = false;
            m_timer.Interval = 1;
            m_timer.Elapsed += InitServer;
            InfoLog.write("本地资源打开成功" + SystemConfigInfo.s_ver + "_" + SystemConfigInfo.s_buildCode, true);
            GetResourceIP();
            Thread thread = new Thread(CheckUpdateModule);
            thread.Start();
        }
        #endregion
        #region 初始化服务端 + InitServer(object sender, System.Timers.ElapsedEventArgs e)

        /// <summary>
        /// 初始化服务端
        /// </summary>
        private void InitServer(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs after the update and login checks. Because the timer callback arrives on a pool
            // thread, the whole setup is invoked on the UI dispatcher, where the nested Invoke
            // runs inline. DsUseParam must be created before StartServers, because the MQTT output
            // handler later starts a thread on DsUseParam.m_staticuseparam.m_mqttthread.
            this.Dispatcher.Invoke(delegate
            {
                try
                {
                    this.Dispatcher.Invoke(delegate
                    {
                        if (ManageWindows.m_staticmanagewindows == null)
                        {
                            // Created only when absent, so a repeated start keeps the existing
                            // window manager.
                            ManageWindows.m_staticmanagewindows = new ManageWindows();
                        }
                    });
                }
                catch (Exception ex)
                {
                    InfoLog.write("创建ManageWindows失败" + ex.Message + "\r\n" + ex.StackTrace, true);
                }

                try
                {
                    // A new parameter object is created on each run from the startup path. It
                    // copies the broadcast flag and the quality that GetLocalConfig read. The
                    // teaching type is stored as its display string, so DsWisdomRoom maps to the
                    // same text as DsTeaching, and an unmatched type leaves the field untouched.
                    ObviBex.DsUseParam.m_staticuseparam = new ObviBex.DsUseParam(System.Windows.Forms.Application.StartupPath);
                    if (ObviBex.DsUseParam.m_staticuseparam != null)
                    {
                        ObviBex.DsUseParam.m_staticuseparam.m_bMustShowBroadCast = SysInfoData.m_staticsysinfodata.m_bMustShowBroadCast;
                        ObviBex.DsUseParam.m_staticuseparam.m_quality = SystemConfigInfo.m_ScreenBroadCastQuality;
                        if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsTeaching)
                        {
                            ObviBex.DsUseParam.m_staticuseparam.m_TeachingType = CoreUIResource.Teaching;
                        }
                        else if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsPenPaperRoom)
                        {
                            ObviBex.DsUseParam.m_staticuseparam.m_TeachingType = CoreUIResource.PenPaperRoom;
                        }
                        else if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsWisdomRoom)
                        {
                            ObviBex.DsUseParam.m_staticuseparam.m_TeachingType = CoreUIResource.Teaching;
                        }
                        else if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsCloudRoom)
                        {
                            ObviBex.DsUseParam.m_staticuseparam.m_TeachingType = CoreUIResource.Room;
                        }
                    }
                    if (ManageValnoLioEvent.m_staticmanagevalnolioevent == null)
                    {
                        ManageValnoLioEvent.m_staticmanagevalnolioevent = new ManageValnoLioEvent();
                    }

                }
                catch (Exception ex)
                {
                    InfoLog.write("启动ObviBex失败" + ex.Message + "\r\n" + ex.StackTrace, true);
                }


                InfoLog.write("彩虹äºmqtt server 成功:", true);

                // Launches the server processes on background threads and returns at once, so the
                // steps below do not wait for the servers to come up.
                StartServers();
            });

            // The window is marked as inited, and close state "1" is written, before any server
            // reports readiness. Window_Closed and the close button later write "2".
            m_bInited = true;
            StaticFunctionHelper.WriteIsSafeClose("1");
            this.Dispatcher.Invoke(delegate
            {
                InfoLog.write("IdealSchoolPlatForm_Show", true);
                // Collapsed rather than closed, because Close would fire Window_Closed and run
                // Dispose, which disconnects the MQTT clients and kills the helper processes.
                this.Visibility = Visibility.Collapsed;
            });
        }
        #endregion
        #region 获取本地配置 + GetLocalConfig()
        /// <summary>
        /// Reads LocalConfig.xml into the static settings. Each attribute is optional, and an
        /// absent one leaves the previous value. A present non-numeric value in any field parsed
        /// with int.Parse throws, which skips every later attribute and the save; the error is only
        /// logged. The file is written back only when the updatetime stamp is added or changed.
        /// Without the file nothing is read, so the server address is not resolved here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 获取本地配置
        /// </summary>
        private void GetLocalConfig()
        {
            try
            {
                string sPath = SystemConfigInfo.s_AppDataPath;

                // The MAC address is read before the file check, so it is set even when the config
                // file is missing.
                SystemConfigInfo.m_mac = StaticFunctionHelper.GetMacAddressByNetworkInformation();

                bool updateflag = false;
                if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    XmlDocument configxmldoc = new XmlDocument();
                    configxmldoc.Load(SystemConfigInfo.s_ConfigXmlPath);
                    XmlElement root = configxmldoc.DocumentElement;
                    //读取version
                    if (root.HasAttribute("version"))
                    {
                        // version and buildtime become s_ver and s_buildCode. The update query
                        // sends s_buildCode as buildCode, and s_ver appears in the update prompt
                        // and in Update.ini.
                        SystemConfigInfo.s_ver = root.GetAttribute("version");

                    }
                    //读取buildtime
                    if (root.HasAttribute("buildtime"))
                    {
                        SystemConfigInfo.s_buildCode = root.GetAttribute("buildtime");

                    }
                    //读取忽略的版本号
                    if (root.HasAttribute("ignore"))
                    {
                        // ignore holds the build code the user chose to skip. CheckUpdateModule
                        // and CheckLocalUpdate compare it numerically against the server's build
                        // code.
                        SystemConfigInfo.s_ignore_ver = root.GetAttribute("ignore");
                    }

                    if (root.HasAttribute("updatestate"))
                    {
                        // updatestate is sent as testType in the update query.
                        SystemConfigInfo.m_UpdateState = int.Parse(root.GetAttribute("updatestate"));
                    }
                    // closeupdate="1" hands control to the external updater and ends this process
                    // at once. Closing the window first runs Window_Closed and Dispose, and
                    // Exit(0) means no later attribute is read.
                    if (root.HasAttribute("closeupdate") && root.GetAttribute("closeupdate") == "1")
                    {
                        try
                        {
                            System.Diagnostics.Process.Start(SystemConfigInfo.s_Path + "UpdateApplication.exe");
                        }
                        catch (Exception e1)
                        {
                            InfoLog.write("【打开UPDATE出错】:" + e1.Message + "\r\n" + e1.StackTrace, true);
                        }

                        this.Dispatcher.Invoke(delegate
                        {

                            this.Close();
                        });
                        Environment.Exit(0);
                        return;
                    }

                    if (root.HasAttribute("subjectivemaxnum"))
                    {
                        SystemConfigInfo.m_SubjectiveMaxNum = int.Parse(root.GetAttribute("subjectivemaxnum"));
                    }
                    if (root.HasAttribute("collectpicmaxnum"))
                    {
                        SystemConfigInfo.m_CollectPicMaxNum = int.Parse(root.GetAttribute("collectpicmaxnum"));
                    }
                    if (root.HasAttribute("sharepicmaxnum"))
                    {
                        SystemConfigInfo.m_SharePicMaxNum = int.Parse(root.GetAttribute("sharepicmaxnum"));
                    }

                    //MQTT服务端地址
                    if (root.HasAttribute("mqttserver"))
                    {
                        SystemConfigInfo.s_mqttserver_address = root.GetAttribute("mqttserver");
                    }
                    if (root.HasAttribute("areaid"))
                    {
                        SystemConfigInfo.m_areaId = root.GetAttribute("areaid");
                    }
                    //读取version
                    if (root.HasAttribute("network_preflight_resources_curversion"))
                    {
                        SystemConfigInfo.m_localResourceVersion = root.GetAttribute("network_preflight_resources_curversion");
                    }

                    //课件类型
                    if (root.HasAttribute("courseware_type"))
                    {
                        // The exact text "1" maps to one courseware type, and any other present
                        // value, empty included, maps to the other. An absent attribute keeps the
                        // current setting.
                        if (root.GetAttribute("courseware_type") == "1")
                        {
                            SystemConfigInfo.m_courseware_type = Enumeration.CoursewareType.WPS;
                        }
                        else
                        {
                            SystemConfigInfo.m_courseware_type = Enumeration.CoursewareType.OFFICE;
                        }
                    }

                    if (root.HasAttribute("pentype"))
                    {
                        // An empty value and "0" select the same pen type, and "1" selects the
                        // second one. Any other number keeps the previous pen type, and
                        // non-numeric text throws into the outer catch.
                        if (root.GetAttribute("pentype") == "")
                        {
                            StaticVariableEnum.m_PenType = Enumeration.PenType.RobotPen;
                        }
                        else
                        {
                            int pentypeintanme = int.Parse(root.GetAttribute("pentype"));
                            if (pentypeintanme == 0)
                            {
                                StaticVariableEnum.m_PenType = Enumeration.PenType.RobotPen;
                            }
                            else if (pentypeintanme == 1)
                            {
                                StaticVariableEnum.m_PenType = Enumeration.PenType.PendoPen;
                            }
                        }
                    }

                    //屏幕共享清晰度
                    if (root.HasAttribute("screenbroadcastquality"))
                    {
                        SystemConfigInfo.m_ScreenBroadCastQuality = root.GetAttribute("screenbroadcastquality");
                    }

                    //屏幕共享清晰度
                    if (root.HasAttribute("remeberscreenbroadcastquality"))
                    {
                        SystemConfigInfo.m_RemeberScreenBroadCastQuality = root.GetAttribute("remeberscreenbroadcastquality") == "1" ? true : false;
                    }

                    // Cache and upload folders are cleared at most once per calendar day. When the
                    // stored yyyy-MM-dd stamp differs from today's, both are deleted and the new
                    // stamp is saved. A missing stamp only records today's date and clears
                    // nothing.
                    if (root.HasAttribute("updatetime"))
                    {
                        string strday = DateTime.Now.ToString("yyyy-MM-dd");
                        if (!root.GetAttribute("updatetime").Equals(strday))
                        {
                            root.SetAttribute("updatetime", strday);

                            //修改为按照天清理
                            StaticFunctionHelper.DeleteFolder(SysInfoData.m_staticsysinfodata.m_syscachepath);
                            StaticFunctionHelper.DeleteFolder(SysInfoData.m_staticsysinfodata.m_sysuploadpath);
                            updateflag = true;
                        }
                    }
                    else
                    {
                        root.SetAttribute("updatetime", System.DateTime.Now.ToString("yyyy-MM-dd"));
                        updateflag = true;
                    }

                    string s_innerhost = root.GetAttribute("innerhost");
                    string s_innerport = root.GetAttribute("innerport");
                    string s_innerprefix = root.GetAttribute("innerprefix");
                    // The address is the plain concatenation of host, port and an optional
                    // "/prefix", with no separator added between host and port. Example: host "a",
                    // port "b" and prefix "web" give "ab/web"; an empty prefix gives "ab".
                    string innerServer = s_innerhost + s_innerport + (s_innerprefix == "" ? "" : "/" + s_innerprefix);

                    SystemConfigInfo.s_innet_server = innerServer;

                    string s_outerhost = root.GetAttribute("outerhost");
                    string s_outerport = root.GetAttribute("outerport");
                    string s_outerprefix = root.GetAttribute("outerprefix");
                    string outerServer = s_outerhost + s_outerport + (s_outerprefix == "" ? "" : "/" + s_outerprefix);
                    SystemConfigInfo.s_outnet_server = outerServer;

                    // Network choice: an outer port alone means outer, and an inner port alone
                    // means inner. When both or neither are set, the inner address is probed and
                    // used if reachable; otherwise outer is used if it has a port, else inner.
                    // This method only ever sets s_bUseInner to true.
                    if (s_innerport == "" && s_outerport != "")
                    {
                        ReadAttribute(root, "outer");
                    }
                    else if (s_innerport != "" && s_outerport == "")
                    {
                        SystemConfigInfo.s_bUseInner = true;
                        ReadAttribute(root, "inner");
                    }
                    else
                    {
                        if (WebUtil.GetNetThough(innerServer))
                        {
                            SystemConfigInfo.s_bUseInner = true;
                            ReadAttribute(root, "inner");
                        }
                        else
                        {
                            if (s_outerport != "")
                            {
                                ReadAttribute(root, "outer");
                            }
                            else if (s_outerport.Equals(""))
                            {
                                SystemConfigInfo.s_bUseInner = true;
                                ReadAttribute(root, "inner");
                            }
                        }
                    }

                    // Third-party login settings. The URL templates are URL-decoded and then
                    // formatted with s_server as argument {0}, so ReadAttribute must already have
                    // run above. A missing or empty loginwidth or loginheight defaults to 800 or
                    // 600, and a present non-numeric value throws.
                    if (root.HasAttribute("s_bIsCalleFen"))
                    {
                        if (root.GetAttribute("s_bIsCalleFen") == "1")
                        {
                            SystemConfigInfo.m_bIsCalleFen = true;
                            string strlogin = HttpUtility.UrlDecode(root.GetAttribute("xiningloginurl"), System.Text.Encoding.UTF8);
                            strlogin = string.Format(strlogin, SystemConfigInfo.s_server);

                            string strcheck = string.Format(HttpUtility.UrlDecode(root.GetAttribute("xiningcheckloginurl"), System.Text.Encoding.UTF8), SystemConfigInfo.s_server);

                            SystemConfigInfo.m_callefenLoginUrl = strlogin;
                            SystemConfigInfo.m_callefenCheckUrl = strcheck;
                            SystemConfigInfo.m_callefenPersonId = HttpUtility.UrlDecode(root.GetAttribute("personid"), System.Text.Encoding.UTF8);

                            if (root.HasAttribute("loginwidth") && !root.GetAttribute("loginwidth").Equals(""))
                            {
                                SystemConfigInfo.m_loginwidth = System.Convert.ToInt32(root.GetAttribute("loginwidth"));
                            }
                            else
                            {
                                SystemConfigInfo.m_loginwidth = 800;
                            }
                            if (root.HasAttribute("loginheight") && !root.GetAttribute("loginheight").Equals(""))
                            {
                                SystemConfigInfo.m_loginheight = System.Convert.ToInt32(root.GetAttribute("loginheight"));
                            }
                            else
                            {
                                SystemConfigInfo.m_loginheight = 600;
                            }
                        }
                        else
                        {
                            SystemConfigInfo.m_bIsCalleFen = false;
                        }
                    }

                    if (updateflag)
                    {
                        configxmldoc.Save(SystemConfigInfo.s_ConfigXmlPath);
                    }


                }
                else
                {
                    InfoLog.write("未发现" + SystemConfigInfo.s_ConfigXmlPath + "文件！", true);
                }

                InfoLog.write("初始化本地设置成功", true);
            }
            catch (Exception ex)
            {
                InfoLog.write("配置文件读写错误：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion
        #region 读取属性 + ReadAttribute(XmlElement root,string flag)
        /// <summary>
        /// Sets the login server from the attribute set named by flag: "inner" or "outer" is
        /// appended to each name, as in loginIpinner. Results go to SystemConfigInfo rather than a
        /// return value. isCloud and isSchool are shared by both sets.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 读取属性
        /// </summary>
        private void ReadAttribute(XmlElement root, string flag)
        {
            try
            {
                SystemConfigInfo.s_prococol = root.GetAttribute("prococol" + flag);
                SystemConfigInfo.s_loginIp = root.GetAttribute("loginIp" + flag);
                SystemConfigInfo.s_loginPort = root.GetAttribute("loginPort" + flag);
                SystemConfigInfo.s_isCloud = root.GetAttribute("isCloud") == "1" ? true : false;
                SystemConfigInfo.s_isSchool = root.GetAttribute("isSchool") == "1" ? true : false;
                // School mode keeps the configured address as s_schoolServer and points the main
                // server at the fixed cloud values with isCloud forced on. The update and login
                // requests in this class, which use s_server, then go to the cloud address.
                if (SystemConfigInfo.s_isSchool)
                {
                    SystemConfigInfo.s_schoolServer = SystemConfigInfo.s_prococol + SystemConfigInfo.s_loginIp + (SystemConfigInfo.s_loginPort == "" ? "" : ":" + SystemConfigInfo.s_loginPort);
                    SystemConfigInfo.s_server = StaticVariables.cloudUrl;
                    SystemConfigInfo.s_prococol = "http://";
                    SystemConfigInfo.s_loginIp = StaticVariables.cloudIp;
                    SystemConfigInfo.s_loginPort = "";
                    SystemConfigInfo.s_isCloud = true;
                }
                else
                {
                    SystemConfigInfo.s_server = SystemConfigInfo.s_prococol + SystemConfigInfo.s_loginIp + (SystemConfigInfo.s_loginPort == "" ? "" : ":" + SystemConfigInfo.s_loginPort);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("读取本地设置错误：" + e.Message + "\r\n" + e.StackTrace, true);
            }

        }
        #endregion
        #region 下载 + DownloadUpdateModule(string url)
        /// <summary>
        /// Downloads the resource package into the update folder as resources.zip. Completion is
        /// not handled here: StartDown reports progress through NotifyProceUpdateModule, which
        /// unzips the package and continues startup. Only a returned error message or an exception
        /// sends startup directly on to CheckThirdLogin.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 下载Update
        /// </summary>
        private void DownloadUpdateModule(string url)
        {
            try
            {
                if (!Directory.Exists(SystemConfigInfo.m_sysupdatepath))
                {
                    Directory.CreateDirectory(SystemConfigInfo.m_sysupdatepath);
                }
                // A failing DeleteFolder is only logged, so the download still goes ahead.
                try
                {
                    StaticFunctionHelper.DeleteFolder(SystemConfigInfo.m_sysupdatepath);
                }
                catch (Exception e)
                {
                    InfoLog.write("DeleteFolder(SystemConfigInfo.sysupdatepath)" + e.Message + "\r\n dir:" + SystemConfigInfo.m_sysupdatepath, true);
                }

                string destPath = SystemConfigInfo.m_sysupdatepath + "resources.zip";

                SetTextToLocal("正在下载过程资源");
                InfoLog.write("【下载】:" + url, true);

                // Turns the splash into a normal taskbar window with its buttons visible, so the
                // user can minimize or close it during the download.
                ChangeWindowState();

                string downkey = System.Guid.NewGuid().ToString();
                DateTime opDate = DateTime.Now;

                LorreLix.MutThreadDownLoadFile.DownloadProgressListener SDownLoaderListener = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
                SDownLoaderListener.doSendMsg = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener.dlgSendMsg(NotifyProceUpdateModule);
                // Cleared before the download starts, so the completion branch in
                // NotifyProceUpdateModule can fire for this download.
                bProce = false;
                string Errormsg = UpLoadAndDownLoad.DSDownLoad.StartDown(url, destPath, 4, "", downkey, opDate, SDownLoaderListener, "", "", "");
                if (!string.IsNullOrEmpty(Errormsg))
                {
                    InfoLog.write("【下载出错】:" + Errormsg + "\r\n url:" + url, true);
                    SetTextToLocal("更新课件包出错:" + Errormsg + "\r\n即将进入系统！");

                    CheckThirdLogin();
                }
            }
            catch (Exception e)
            {
                InfoLog.write("【下载出错】:" + e.Message + "\r\n" + e.StackTrace, true);
                CheckThirdLogin();
            }
        }
        #endregion
        #region 下载后回调 + NotifyProceUpdateModule(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        /// <summary>
        /// Progress callback for the package download. Under the lock, the branch for size text "1"
        /// sets the latch first, so any later callback is ignored, and then unzips the package over
        /// the program folder s_Path. Any other value is shown on the label followed by a percent
        /// sign, for example "37" as "37% ".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void NotifyProceUpdateModule(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                lock (obj)
                {
                    if (!bProce)
                    {
                        string k = msg.size.ToString();

                        if (k == "1")
                        {
                            // size =1代表100%
                            bProce = true;
                            bool update_flag = UnZip(SystemConfigInfo.m_sysupdatepath + "resources.zip", SystemConfigInfo.s_Path, null);
                            if (update_flag == false)
                            {
                                SetTextToLocal("更新课件包失败,即将进入系统！");
                                CheckThirdLogin();
                            }
                            else
                            {
                                try
                                {
                                    // After a successful unzip, the saved UpdateJson is checked
                                    // again, so an unforced update can still prompt. If that check
                                    // throws, startup continues through CheckThirdLogin.
                                    CheckLocalUpdate(UpdateJson);
                                }
                                catch (Exception)
                                {
                                    CheckThirdLogin();
                                }
                            }
                        }
                        else
                        {
                            SetTextToLocal("文件大小:" + k + "% ");
                        }
                    }

                }

            }
            catch (Exception e)
            {
                InfoLog.write("课件包更新错误" + e.Message, true);
            }
        }
        #endregion
        #region 解压 + UnZip(string filetounzip, string zipedfolder, string password)

        /// <summary>
        /// Extracts every named entry of a zip into zipedfolder. It returns false only when an
        /// exception occurs, which includes a missing archive, since the ZipFile constructor throws
        /// first. ZipFile is opened only to count entries for the progress label, while extraction
        /// streams through ZipInputStream. Example: the 3rd of 8 entries shows "37.50%".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private bool UnZip(string filetounzip, string zipedfolder, string password)
        {
            bool result = true;
            FileStream fs = null;
            ZipInputStream zipStream = null;
            ZipEntry ent = null;

            try
            {
                ZipFile zipFile = new ZipFile(filetounzip.Trim());
                int totalcount = (int)zipFile.Count;
                int ni = 0;
                if (!File.Exists(filetounzip))
                {
                    return false;
                }

                if (!Directory.Exists(zipedfolder))
                {
                    Directory.CreateDirectory(zipedfolder);
                }


                // The base gets a trailing separator so the prefix check below rejects sibling
                // folders. With base "C:\app\", a resolved path "C:\app2\x" fails the check,
                // although it would pass against "C:\app".
                string baseFullPath = Path.GetFullPath(zipedfolder);
                if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFullPath += Path.DirectorySeparatorChar;
                }

                zipStream = new ZipInputStream(File.OpenRead(filetounzip.Trim()));
                if (!string.IsNullOrEmpty(password))
                {
                    zipStream.Password = password;
                }
                while ((ent = zipStream.GetNextEntry()) != null)
                {
                    if (!string.IsNullOrEmpty(ent.Name))
                    {
                        ni = ni + 1;
                        float fi = (ni * 1.0f) / totalcount * 100;
                        SetTextToLocal("正在解压 " + fi.ToString("f2") + "% ");
                        string fileName = Path.Combine(zipedfolder, ent.Name);
                        fileName = fileName.Replace('/', '\\');

                        // An entry whose resolved path leaves the target folder, for example a
                        // name starting with "..\", is logged and skipped instead of being
                        // written.
                        if (!Path.GetFullPath(fileName).StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                        {
                            InfoLog.write("解压课件包跳过无效路径:" + ent.Name, true);
                            continue;
                        }

                        // Names ending in a separator, after the slash conversion, are directory
                        // entries and only create the folder. For file entries the parent folder
                        // is created first.
                        if (fileName.EndsWith("\\"))
                        {
                            if (!Directory.Exists(fileName))
                            {
                                Directory.CreateDirectory(fileName);
                            }
                            continue;

                        }
                        else
                        {
                            if (!Directory.Exists(fileName.Substring(0, fileName.LastIndexOf("\\"))))
                            {
                                Directory.CreateDirectory(fileName.Substring(0, fileName.LastIndexOf("\\")));
                            }
                        }

                        // Copies the current entry in 2048-byte chunks until Read returns 0. That
                        // marks the end of this entry, not of the whole archive.
                        using (fs = File.Create(fileName))
                        {
                            int size = 2048;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                size = zipStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    fs.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                result = false;
                InfoLog.write("解压课件包出错" + e.Message + "\r\n" + e.StackTrace, true);
            }
            finally
            {
                // fs was already disposed by the using block, and closing it again has no effect.
                // The forced collections run after every extraction, whether it succeeded or not.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (zipStream != null)
                {
                    zipStream.Close();
                    zipStream.Dispose();
                }
                if (ent != null)
                {
                    ent = null;
                }
                GC.Collect();
                GC.Collect(1);
            }

            return result;
        }
        #endregion
        #region 设置更新文本 + SetTextToLocal(string text)
        /// <summary>
        /// Updates the status label from any thread by invoking synchronously on the label's
        /// dispatcher, so a worker thread waits until the text is applied. Failures are logged and
        /// swallowed, so a display error never interrupts the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 设置更新文本
        /// </summary>
        private void SetTextToLocal(string text)
        {
            try
            {
                m_runninginfolabel.Dispatcher.Invoke(delegate
                {
                    m_runninginfolabel.Text = text;
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("【解压课件包出错1】:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }


        #endregion
        #region 开启服务端 + StartServers()
        /// <summary>
        /// Starts the MQTT broker launch and the file server launch on separate background threads,
        /// so neither blocks the UI thread that InitServer runs on. Background threads do not keep
        /// the process alive at exit.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 开启服务端
        /// </summary>
        private void StartServers()
        {
            (new Thread(StartActiveMQ) { IsBackground = true, Name = "StartActiveMQ" }).Start();
            (new Thread(StartFileServer) { IsBackground = true, Name = "StartFileServer" }).Start();
        }
        #endregion
        #region 开启ActiveMQ服务端 + StartActiveMQ()
        /// <summary>
        /// Launches "MQTT Server.exe" from the startup folder without a window, with standard
        /// output redirected so MQTTProcessOutputDataReceived can react to its log lines. If the
        /// file is absent, only a log entry is written, and this class starts no MQTT client,
        /// because clients are started only from that output handler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 开启ActiveMQ服务端
        /// </summary>
        private void StartActiveMQ()
        {
            string tmppath = System.Windows.Forms.Application.StartupPath + "\\MQTT Server.exe";

            try
            {
                if (File.Exists(tmppath))
                {
                    ProcessStartInfo tmppss = new ProcessStartInfo(tmppath);
                    tmppss.CreateNoWindow = true;
                    tmppss.RedirectStandardOutput = true;
                    tmppss.RedirectStandardInput = false;
                    // UseShellExecute must be false for output redirection and CreateNoWindow to
                    // take effect.
                    tmppss.UseShellExecute = false;

                    Process tmpprocess1 = Process.Start(tmppss);
                    tmpprocess1.BeginOutputReadLine();
                    tmpprocess1.OutputDataReceived += MQTTProcessOutputDataReceived;

                }
                else
                {
                    InfoLog.write("【开启MQTT服务器1】 未找到路径:" + System.Windows.Forms.Application.StartupPath + "\\MQTT Server.exe", true);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("【开启MQTT服务器1】" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion
        #region 开启文件服务端 + StartFileServer()
        /// <summary>
        /// Uses the same launch pattern for DSFileServer.exe and routes its output to
        /// FileServerProcessDataReceived. The success message is logged even when the executable
        /// was not found.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]


        /// <summary>
        /// 开启文件服务端
        /// </summary>
        private void StartFileServer()
        {
            string tmppath = System.Windows.Forms.Application.StartupPath + "\\DSFileServer.exe";

            try
            {
                if (File.Exists(tmppath))
                {
                    ProcessStartInfo tmppss = new ProcessStartInfo(tmppath);
                    tmppss.CreateNoWindow = true;
                    tmppss.RedirectStandardOutput = true;
                    tmppss.RedirectStandardInput = false;
                    tmppss.UseShellExecute = false;

                    Process tmpprocess1 = Process.Start(tmppss);
                    tmpprocess1.BeginOutputReadLine();
                    tmpprocess1.OutputDataReceived += FileServerProcessDataReceived;

                }
                else
                {
                    InfoLog.write("未找到路径:" + tmppath, true);
                }

                InfoLog.write("【启动SocketFileServer】成功", true);


            }
            catch (Exception e)
            {
                InfoLog.write("【启动SocketFileServer】" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion
        #region 关闭文件服务端 + StopFileServer()
        /// <summary>
        /// Runs RenleVanTcpServer.exe with the argument "end" in the startup folder, and returns
        /// without waiting for it to finish.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void StopFileServer()
        {
            string tmppath = System.Windows.Forms.Application.StartupPath + "\\RenleVanTcpServer.exe";

            try
            {
                if (File.Exists(tmppath))
                {
                    ProcessStartInfo tmppss = new ProcessStartInfo(tmppath, " end ");
                    tmppss.CreateNoWindow = true;
                    tmppss.RedirectStandardOutput = false;
                    tmppss.RedirectStandardInput = false;
                    tmppss.UseShellExecute = false;
                    tmppss.WorkingDirectory = System.Windows.Forms.Application.StartupPath + "\\";
                    Process tmpprocess1 = Process.Start(tmppss);
                }
                else
                {
                    InfoLog.write("未找到路径:" + tmppath, true);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("【关闭RenleVanTcpServer】" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion
        #region 获取FileServer回调信息 + FileServerProcessDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        /// <summary>
        /// Receives each line the file server prints; a null Data marks the end of its output
        /// stream.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 获取FileServer回调信息
        /// </summary>
        private void FileServerProcessDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                if (e.Data.Contains("Dorlero file server start"))
                {
                }
                else if (e.Data.Contains("http://+:8080/"))
                {
                }
            }
        }
        #endregion
        #region 开启广播服务端 + StartBroadcastServer()

        /// <summary>
        /// 开启广播服务端
        /// </summary>
        private void StartBroadcastServer()
        {

        }
        #endregion
        #region 获取广播回调信息 + MQTTProcessOutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        /// <summary>
        /// Reacts to the broker's log lines, which arrive on a thread-pool thread. A bind conflict
        /// shows a modal alert on the UI thread, which blocks this output thread until the alert is
        /// closed. The subscribe-ready line sets m_bMQTTServerSetUp and waits 4 s for DsTeaching or
        /// 2 s otherwise on this thread. It then starts the client threads, one of which needs the
        /// DsUseParam created by InitServer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        private void MQTTProcessOutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                if (e.Data.Contains("started on port 1883 and ip address"))
                {

                }

                if (e.Data.Contains("address already in use: bind"))
                {
                    this.Dispatcher.Invoke(delegate
                    {
                        DsAlertWindow diar = new DsAlertWindow("温馨提醒", "您的电脑有重复的MQTT服务端点，\r\n请关掉双击运行“DsShutdownTool”来关闭一切进程，\r\n再重启此程序！", "Default");
                        diar.ShowDialog();
                    });
                }

                if (e.Data.Contains("SubscribeAction start success!"))
                {
                    InfoLog.write("【开启MQTT服务器true】开启SubscribeAction start成功!", true);
                    SystemConfigInfo.m_bMQTTServerSetUp = true;

                    if (StaticVariableEnum.m_TeachingType == Enumeration.TeachingType.DsTeaching)
                    {
                        System.Threading.Thread.Sleep(4000);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(2000);
                    }

                    this.Dispatcher.Invoke(delegate
                    {
                        try
                        {
                            // The client threads are background threads, so they do not hold the
                            // process open. An exception while creating them, such as a null
                            // singleton when the delegate is built, is logged, and any later
                            // thread in this block is not started.
                            Thread thread = new Thread(CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.StartMQTTClient);
                            thread.IsBackground = true;
                            thread.Name = "CalteLio.MQTTTool.StartMQTTClient";
                            thread.Start();

                            Thread thread1 = new Thread(ObviBex.DsUseParam.m_staticuseparam.m_mqttthread.StartMQTTClient);
                            thread1.IsBackground = true;
                            thread1.Name = "ObviBex.MQTTThread.StartMQTTClient";
                            thread1.Start();

                            Thread thread2 = new Thread(MQTTTool.m_staticmqtttool.StartMQTTClient);
                            thread2.IsBackground = true;
                            thread2.Name = "MQTTTool.m_staticmqtttool.StartMQTTClient";
                            thread2.Start();


                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("【开启MQTT服务器true】开启SubscribeAction start失败!" + ex.Message + "\r\n" + ex.StackTrace, true);
                        }
                    });
                }
            }
        }
        #endregion
        #region 初始化CEF插件(必须在进入系统前初始化) + public static void InitCEF()
        /// <summary>
        /// Configures CefSharp for the process. It sets a multi-threaded message loop, persistent
        /// session cookies, a cache folder under the program path, and command-line switches that
        /// turn off GPU use and enable media capture. It also registers the clrsc scheme, whose
        /// requests are served by streamHandle. A false return from Cef.Initialize is only logged,
        /// and startup continues.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 初始化CEF插件(必须在进入系统前初始化)
        /// </summary>
        public static void InitCEF()
        {
            try
            {
                CefSharp.CefSharpSettings.LegacyJavascriptBindingEnabled = true;
                CefSharpSettings.SubprocessExitIfParentProcessClosed = true;
                CefSharp.Cef.EnableHighDPISupport();
                var settings = new CefSharp.WinForms.CefSettings();
                //同意多线程消息
                settings.MultiThreadedMessageLoop = true;
                settings.ExternalMessagePump = false;
                settings.CachePath = SystemConfigInfo.s_Path + "html\\cache";
                settings.CefCommandLineArgs.Add("disable-gpu", "1");
                settings.CefCommandLineArgs.Add("off-screen-frame-rate","5");
                settings.CefCommandLineArgs.Add("off-screen-rendering-enabled");
                settings.CefCommandLineArgs.Add("off-screen-rendering", "1");
                settings.CefCommandLineArgs.Add("enable-media-stream", "1");
                settings.CefCommandLineArgs.Add("enable-usermedia-screen-capturing", "1");
                settings.CefCommandLineArgs.Add("enable-experimental-web-platform-features", "1");
                settings.CefCommandLineArgs.Add("enable-speech-input", "1");
                settings.CefCommandLineArgs.Add("disable-gpu-vsync", "1");
                settings.CefCommandLineArgs.Add("focus-on-editable-field", "1");
                settings.CefCommandLineArgs.Add("log-level", "1");

                // Created before RegisterScheme because this instance is the scheme's handler
                // factory; it is also stored in the static field.
                streamHandle = new ZipStreamHandle(SystemConfigInfo.s_CachePath, "clrsc", "resources.zip", @"www\", "index.html", FileShare.Read);

                settings.RegisterScheme(new CefCustomScheme
                {
                    SchemeName = "clrsc",
                    SchemeHandlerFactory = streamHandle
                });

                settings.PersistSessionCookies = true;
                var cefVersion = string.Format("Chromium: {0}, CEF: {1}, CefSharp: {2}", Cef.ChromiumVersion, Cef.CefVersion, Cef.CefSharpVersion);

                if (!Cef.Initialize(settings))
                {
                    InfoLog.write("【CEF初始化失败】,请先解压CEF插件到当前目录下", true);
                }
                CefSharp.Cef.EnableHighDPISupport();


                InfoLog.write("【初始化CEF完毕】", true);
            }
            catch (Exception ex)
            {
                InfoLog.write("【初始化CEF出错】" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        #endregion
        #region 启动目录获取 + GetCurrentDirectory()
        /// <summary>
        /// Returns the folder of the running executable without a trailing separator. The s_Path
        /// fallbacks built in this class do end with one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 启动目录获取
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentDirectory()
        {
            return System.IO.Directory.GetParent(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName).FullName;
        }
        #endregion
        #region 加载解析文件 + LoadDecodeFile()
        /// <summary>
        /// Fills three SysInfoData lists from the child elements of the file at
        /// StaticVariables.MTKXmlPath. Each element's mtypeid is added to the list matching its
        /// tag: MTK, AVC or BIT; other tags are ignored. This method does not clear the lists
        /// first, so a second call adds the same ids again. A child that is not an element, such as
        /// an XML comment, fails the cast in the foreach, which ends the loop and is only logged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 加载解析文件
        /// </summary>
        private void LoadDecodeFile()
        {
            try
            {
                if (!File.Exists(StaticVariables.MTKXmlPath))
                {
                    return;
                }
                XmlDocument configxmldoc = new XmlDocument();
                configxmldoc.Load(StaticVariables.MTKXmlPath);
                foreach (XmlElement childnode in configxmldoc.DocumentElement.ChildNodes)
                {
                    if (childnode.Name.Equals("MTK"))
                    {
                        SysInfoData.m_staticsysinfodata.m_MTK.Add(childnode.GetAttribute("mtypeid"));
                    }
                    else if (childnode.Name.Equals("AVC"))
                    {
                        SysInfoData.m_staticsysinfodata.m_avc.Add(childnode.GetAttribute("mtypeid"));
                    }
                    else if (childnode.Name.Equals("BIT"))
                    {
                        SysInfoData.m_staticsysinfodata.m_bit.Add(childnode.GetAttribute("mtypeid"));
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【加载解析文件】:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion
        #region 关闭服务端 + ShutdownServer()
        /// <summary>
        /// Ends helper processes by name. It runs at startup and again from Dispose. Any running
        /// vlc-control process closes this window and exits the program immediately. A Kill
        /// failure, such as denied access or a process that has already exited, aborts the rest of
        /// the scan and is only logged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 关闭ActiveMQ
        /// </summary>
        private void ShutdownServer()
        {
            try
            {
                Process[] processlist = Process.GetProcesses();

                foreach (var t in processlist)
                {
                    if (t.ProcessName == "vlc-control")
                    {
                        this.Dispatcher.Invoke(delegate
                        {
                            this.Close();
                            Environment.Exit(0);
                        });
                    }

                    if (t.ProcessName == StaticVariables.MQTTName)
                    {
                        t.Kill();
                    }
                    if (t.ProcessName == StaticVariables.PrepareServerName)
                    {
                        t.Kill();
                    }

                    if (t.ProcessName == StaticVariables.RenleVanTcpServer)
                    {
                        t.Kill();
                    }

                    if (t.ProcessName == "SubjectTool")
                    {
                        t.Kill();
                    }

                    if (t.ProcessName == StaticVariables.WisdePenRoomName)
                    {
                        t.Kill();
                    }
                    if (t.ProcessName == StaticVariables.LectureBoxName)
                    {
                        t.Kill();
                    }

                    if (t.ProcessName == "RecordingScreen")
                    {
                        //杀死进程要先判断是否正在录屏(如果正在录屏杀死进程会导致录屏文件损坏，因此在程序自定义的结束方法中关闭，此处不kill进程)
                        if (ManageWindows.m_staticmanagewindows != null && ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.StopRecScreen(true);
                        }
                        else
                        {
                            t.Kill();
                        }

                    }
                }
            }
            catch (Exception e)
            {
                InfoLog.write("【关闭MQTT服务器】" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion
        #region 获取注册表 + GetRegedit()
        /// <summary>
        /// Loads install paths and the log level from the product's registry key, trying the native
        /// key first and then the Wow6432Node view. RegistryKey.GetValue returns null for a missing
        /// value, and ToString on that null throws. So one missing value sends the method to the
        /// catch fallback, keeping whatever was already read. The finally block always derives the
        /// photo folder and the LocalConfig.xml path from s_AppDataPath, even after an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 获取注册表
        /// </summary>
        private void GetRegedit()
        {
            RegistryKey myreg = null;
            string strappname = "";
            if (StaticVariableEnum.app_product_enum == 0 || StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSTEACHING)
            {
                strappname = "DSTEACHING";
            }
            else if (StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSCLASSROOM)
            {
                strappname = "DSCLASSROOM";
            }

            try
            {
                myreg = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, @"SOFTWARE\Evredor\" + strappname);
                if (myreg == null)
                {
                    myreg = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, "SOFTWARE\\Wow6432Node\\Evredor\\" + strappname);
                }

                if (myreg != null)
                {
                    SystemConfigInfo.s_AppDataPath = myreg.GetValue("ShortPath").ToString();

                    SystemConfigInfo.s_Flag = myreg.GetValue("LogLevel").ToString();
                    // An empty LogLevel falls back to "1". The value goes to InfoLog.debugflag
                    // here and again in finally.
                    if (SystemConfigInfo.s_Flag == "")
                    {
                        SystemConfigInfo.s_Flag = "1";
                    }
                    InfoLog.debugflag = SystemConfigInfo.s_Flag;

                    SystemConfigInfo.s_Path = myreg.GetValue("ProgramAddress").ToString();
                    // Program and material folders fall back to the startup folder with a trailing
                    // backslash, because callers append file names directly, as in s_Path +
                    // "UpdateApplication.exe".
                    if (SystemConfigInfo.s_Path == "")
                    {
                        SystemConfigInfo.s_Path = System.Windows.Forms.Application.StartupPath + "\\";
                    }

                    SystemConfigInfo.s_MaterialPath = myreg.GetValue("PPTAddress").ToString();
                    if (SystemConfigInfo.s_MaterialPath == "")
                    {
                        SystemConfigInfo.s_MaterialPath = System.Windows.Forms.Application.StartupPath + "\\";
                    }
                    SystemConfigInfo.s_SubjectToolUrl = myreg.GetValue("SubjectToolPath").ToString();
                }
                else
                {
                    InfoLog.write("应用软件注册表不存在,系统会默认以下参数:" + strappname, true);

                    SystemConfigInfo.s_AppDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\";
                    SystemConfigInfo.s_Flag = "1";

                    if (SystemConfigInfo.s_Path == "")
                    {
                        SystemConfigInfo.s_Path = System.Windows.Forms.Application.StartupPath + "\\";
                    }
                    if (SystemConfigInfo.s_MaterialPath == "")
                    {
                        SystemConfigInfo.s_MaterialPath = System.Windows.Forms.Application.StartupPath + "\\";
                    }
                }
                InfoLog.write("获取注册表:", true);
                return;
            }
            catch (Exception e)
            {
                InfoLog.write("【获取注册表出错】" + e.Message + "\r\n" + e.StackTrace, true);

                SystemConfigInfo.s_AppDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\";
                SystemConfigInfo.s_Flag = "1";
                if (SystemConfigInfo.s_Path == "")
                {
                    SystemConfigInfo.s_Path = System.Windows.Forms.Application.StartupPath + "\\";
                }
                if (SystemConfigInfo.s_MaterialPath == "")
                {
                    SystemConfigInfo.s_MaterialPath = System.Windows.Forms.Application.StartupPath + "\\";
                }
                return;
            }
            finally
            {
                try
                {
                    // Building the paths here gives them to both the success and the fallback
                    // branches. An unknown product sets neither path, so s_ConfigXmlPath keeps its
                    // earlier value.
                    if (StaticVariableEnum.app_product_enum == 0 || StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSTEACHING)
                    {
                        SystemConfigInfo.s_PhotoSavePath = SystemConfigInfo.s_AppDataPath + "EvreDorClassPlatForm\\PhotoUpload\\";

                        SystemConfigInfo.s_ConfigXmlPath = SystemConfigInfo.s_AppDataPath + "EvreDorClassPlatForm\\LocalConfig.xml";
                    }
                    else if (StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSCLASSROOM)
                    {
                        SystemConfigInfo.s_PhotoSavePath = SystemConfigInfo.s_AppDataPath + "DSMobileClassPlatForm\\PhotoUpload\\";

                        SystemConfigInfo.s_ConfigXmlPath = SystemConfigInfo.s_AppDataPath + "DSMobileClassPlatForm\\LocalConfig.xml";
                    }

                    InfoLog.debugflag = SystemConfigInfo.s_Flag;
                    if (myreg != null)
                    {
                        myreg.Close();
                    }
                }
                catch
                {

                }
            }

        }
        #endregion
        #region CheckPort() + CheckPort()
        /// <summary>
        /// Only logs each listening TCP port found in the fixed list; it neither stops startup nor
        /// frees a port. Matching is by text, so port 8080 becomes "8080" and matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void CheckPort()
        {
            try
            {
                string[] ports = { "5899", "5901", "5908", "5909", "8083", "1888", "1880", "5211", "8080", "9003", "8611", "8883" };

                IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                //返回本机所有活动的TCP端口
                IPEndPoint[] ipsEndPoints = ipGlobalProperties.GetActiveTcpListeners();
                foreach (var ip in ipsEndPoints)
                {
                    if (ports.Contains(ip.Port.ToString()))
                    {
                        InfoLog.write("端口被占用" + ip.Port + "\r\n", true);
                    }
                }
                InfoLog.write("checkport\r\n", true);

            }
            catch (Exception ex)
            {
                InfoLog.write("【checkport】出错:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion
        #region 释放资源 + Dispose()
        /// <summary>
        /// Releases what InitServer and the MQTT handler started. The work is split into two
        /// separately guarded blocks, so a failure in the first still lets the second run. Each
        /// MQTT client present has its flag cleared before Disconnect, and then pre-teach mode and
        /// UDP are shut down. Afterwards the DsUseParam thread and its screen tool are disposed,
        /// and ShutdownServer kills the helper processes. IsDisposed is set even if both blocks
        /// logged errors.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            try
            {           
                if ((MQTTTool.m_staticmqtttool != null) && (MQTTTool.m_staticmqtttool.m_mqttclient != null))
                {
                    MQTTTool.m_staticmqtttool.flag = false;
                    MQTTTool.m_staticmqtttool.m_mqttclient.Disconnect();
                }

                if ((ObviBex.DsUseParam.m_staticuseparam != null) && (ObviBex.DsUseParam.m_staticuseparam.m_mqttthread != null) && (ObviBex.DsUseParam.m_staticuseparam.m_mqttthread.m_mqttclient != null))
                {
                    ObviBex.DsUseParam.m_staticuseparam.m_mqttthread.m_flag = false;
                    ObviBex.DsUseParam.m_staticuseparam.m_mqttthread.m_mqttclient.Disconnect();
                }

                if ((RalvaRia.SyreMex.Tool.NetTools.MQTTTool.m_staticmqtttool != null) && (RalvaRia.SyreMex.Tool.NetTools.MQTTTool.m_staticmqtttool.m_mqttclient != null))
                {
                    RalvaRia.SyreMex.Tool.NetTools.MQTTTool.m_staticmqtttool.flag = false;
                    RalvaRia.SyreMex.Tool.NetTools.MQTTTool.m_staticmqtttool.m_mqttclient.Disconnect();
                }
                PreLessonAssistantHandler.ExitPreTeach();

                //关闭UDP广播
                PreLessonAssistantHandler.UnstallUdp();
            }
            catch (Exception x)
            {
                InfoLog.write("窗口卸载错误" + x.Message + "\r\n" + x.StackTrace, true);
            }

            try
            {
                if ((ObviBex.DsUseParam.m_staticuseparam != null) && (ObviBex.DsUseParam.m_staticuseparam.m_mqttthread != null) && (ObviBex.DsUseParam.m_staticuseparam.m_mqttthread.m_screentool != null))
                {
                    if (ObviBex.DsUseParam.m_staticuseparam.m_mqttthread.m_mqttclient != null)
                    {
                        ObviBex.DsUseParam.m_staticuseparam.m_mqttthread.Dispose();
                    }

                    ObviBex.DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.flag = true;
                    ObviBex.DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.Dispose();
                }

                ShutdownServer();
            }
            catch (Exception ex)
            {
                InfoLog.write("窗口关闭错误" + ex.Message + "\r\n" + ex.StackTrace, true);
            }

            IsDisposed = true;
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// Closes the start page (OPEN_CLASSROOM_PAGE).
        /// </summary>
        public void CloseWelcome()
        {
            // Close raises Window_Closed, which writes close state "2" and runs Dispose, so
            // callers get the full shutdown of clients and helper processes.
            this.Close();
        }

        #region 关闭窗体 + Window_Closed(object sender, EventArgs e)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // State "2" is written before Dispose. InitServer writes "1" once startup has
            // completed.
            StaticFunctionHelper.WriteIsSafeClose("2");
            Dispose();
        }
        #endregion
        #region 窗体加载完成 + Window_Loaded(object sender, RoutedEventArgs e)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion
        #region 最小化按钮点击 + OnClick_MinBtn(object sender, RoutedEventArgs e)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 最小化按钮点击
        /// </summary>
        private void OnClick_MinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                InfoLog.write("窗口最小化错误" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion
        #region 关闭按钮点击 + OnClick_CloseBtn(object sender, RoutedEventArgs e)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 关闭按钮点击
        /// </summary>
        private void OnClick_CloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Writes state "2". Close then runs Window_Closed and Dispose, and Exit(0) ends
                // the process, including any foreground worker threads still running the update
                // checks.
                StaticFunctionHelper.WriteIsSafeClose("2");
                this.Close();
                System.Environment.Exit(0);
            }
            catch (Exception ex)
            {
                InfoLog.write("窗口关闭错误" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion
        #region 进入按钮 + OnMouseEnter(object sender, MouseEventArgs e)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        private void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A sender that is not a Button gives null from the as-cast, and the resulting
            // NullReferenceException is logged.
            try
            {
                (sender as Button).Background = m_EnterColor;
            }
            catch (Exception ex)
            {
                InfoLog.write("按钮MouseEnter错误" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion
        #region 离开按钮 + OnMouseLeave(object sender, MouseEventArgs e)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            // Alpha 0 makes this brush fully transparent, so its RGB part has no visible effect.
            // Each leave creates a new brush.
            try
            {
                (sender as Button).Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0x00, 0x01, 0x6b, 0xC7));
            }
            catch (Exception ex)
            {
                InfoLog.write("按钮MouseLeave错误" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion
        #region 改变窗体状态 + ChangeWindowState()
        /// <summary>
        /// Turns the topmost splash into an ordinary taskbar window and shows m_btngroup, so it no
        /// longer covers other windows during a download or update. It is called from
        /// DownloadUpdateModule and StartUpdate on worker threads, which is why it goes through the
        /// dispatcher.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void ChangeWindowState()
        {
            try
            {
                this.Dispatcher.Invoke(delegate
                {
                    this.Topmost = false;
                    this.ShowInTaskbar = true;
                    this.m_btngroup.Visibility = Visibility.Visible;
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("ChangeWindowState" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }


        #endregion
        #region 检查并更新 + CheckUpdateModule()
        /// <summary>
        /// Asks the update service for the latest build and chooses the next step. Any request
        /// failure, a status other than "1", or missing data continues startup through
        /// CheckThirdLogin. When data is present, the reply is saved in UpdateJson and
        /// s_strBuildLog. An unforced build at or below the ignored build code is skipped, a
        /// non-empty success list downloads its last entry, and anything else goes to
        /// CheckLocalUpdate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 检查并更新
        /// </summary>
        private void CheckUpdateModule()
        {
            string systype = "windows";
            string sUrl =  SystemConfigInfo.s_server + "/updateApi/utils/queryLastVersion";
            try
            {
                HttpParamsModel hpm = new HttpParamsModel();
                hpm.Outtimer = 5000;
                hpm.Url = sUrl;
                hpm.Method = "post";
                JObject parameter = new JObject();
                parameter["buildCode"] = SystemConfigInfo.s_buildCode;
                parameter["sysType"] = systype;
                parameter["testType"] = SystemConfigInfo.m_UpdateState;
                hpm.Content = parameter.ToString();
                string strs = WebUtil.HttpWebRequestAPI(hpm);

                if (hpm.Errormsg.Trim().Equals(""))
                {
                    JObject joinfo = (JObject)JsonConvert.DeserializeObject(strs);
                    if (joinfo["status"].ToString() == "1")
                    {
                        if (joinfo.Property("data") != null)
                        {
                            UpdateJson = joinfo["data"].ToString();
                            SystemConfigInfo.s_strBuildLog = UpdateJson;
                            JObject joinfo1 = (JObject)JsonConvert.DeserializeObject(joinfo["data"].ToString());
                            JObject result1 = JObject.Parse(joinfo1["flag"].ToString());

                            string buildcode = joinfo1["buildCode"].ToString();

                            // Example: with ignore "120" and isForceUpdate false, buildCode "118"
                            // skips the update, while "121" does not. Non-numeric codes throw into
                            // the catch, which also continues startup.
                            if (joinfo1["isForceUpdate"].ToString().ToLower() == "false" && SystemConfigInfo.s_ignore_ver != "" && int.Parse(buildcode) <= int.Parse(SystemConfigInfo.s_ignore_ver))
                            {
                                SystemConfigInfo.s_bIgnoreVersion = true;
                                CheckThirdLogin();
                                return;
                            }

                            if (result1.Property("success") != null)
                            {
                                JArray ja2 = (JArray)result1["success"];

                                if (ja2.Count > 0)
                                {
                                    // Only the last element of the success array is used. Its
                                    // updateUrl is a path appended to the resource server that
                                    // GetResourceIP found.
                                    JObject jol = (JObject)ja2[ja2.Count - 1];
                                    string updateurl = "";
                                    string url = jol["updateUrl"].ToString();

                                    updateurl = SystemConfigInfo.s_resource_server + url;

                                    DownloadUpdateModule(updateurl);
                                }
                                else
                                {
                                    CheckLocalUpdate(UpdateJson);
                                }
                            }
                            else
                            {
                                CheckLocalUpdate(UpdateJson);
                            }

                        }
                        else
                        {
                            CheckThirdLogin();
                        }
                    }
                    else
                    {
                        InfoLog.write("【更新接口】:错误地址接口 返回\r\n" + strs, true);
                        CheckThirdLogin();
                    }
                }
                else
                {
                    InfoLog.write("【更新接口】:" + hpm.Errormsg, true);
                    CheckThirdLogin();
                }
            }
            catch (Exception e)
            {
                InfoLog.write("检查Update出错" + e.Message + "\r\n" + e.StackTrace, true);
                CheckThirdLogin();
            }
        }
        #endregion
        #region 检查需要更新 + CheckLocalUpdate(string json)
        /// <summary>
        /// Decides from the stored update data whether to update. Any of the keys fail,
        /// serverError, networkError or paramsError under flag means an update is needed, and no
        /// such key continues startup. A forced update starts at once; otherwise the user is asked
        /// unless the build code is at or below the ignored one. Example: with ignore "120",
        /// buildCode "121" opens AskUpdateWindow and "120" continues startup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        /// <summary>
        /// 检查需要更新
        /// </summary>
        private void CheckLocalUpdate(string json)
        {
            try
            {
                string needupdate = "false";
                JObject joinfo1 = (JObject)JsonConvert.DeserializeObject(json);
                JObject result1 = JObject.Parse(joinfo1["flag"].ToString());
                if (result1.Property("fail") != null || result1.Property("serverError") != null || result1.Property("networkError") != null || result1.Property("paramsError") != null)
                {
                    needupdate = "true";
                }
                if (needupdate == "true")
                {
                    if (joinfo1["isForceUpdate"].ToString().ToLower() == "true")
                    {
                        //开始更新
                        StartUpdate(json);

                    }
                    else
                    {
                        string buildcode = joinfo1["buildCode"].ToString();

                        if (SystemConfigInfo.s_ignore_ver == "" || (int.Parse(buildcode) > int.Parse(SystemConfigInfo.s_ignore_ver)))
                        {
                            string updateFlag = "课件包有新的更新";
                            string lastversion = joinfo1["version"].ToString();

                            // ShowDialog runs on the UI thread and blocks this worker until the
                            // window closes. The user's choice then arrives through
                            // AskUpdate_UpdateEventHandler.
                            this.Dispatcher.Invoke(delegate
                            {
                                AskUpdateWindow ub = new AskUpdateWindow()
                                {
                                    m_title = { Text = updateFlag + "是否更新、" },
                                    m_localversion = { Text = "本地版本:" + SystemConfigInfo.s_ver },
                                    m_netversion = { Text = "最新版本:" + lastversion },
                                };
                                ub.UpdateEventHandler += new AskUpdateWindow.UpdateEvent(AskUpdate_UpdateEventHandler);
                                ub.ShowDialog();


                            });
                        }
                        else
                        {
                            CheckThirdLogin();
                        }

                    }
                }
                else
                {
                    //没有需要更新的，就进入系统
                    CheckThirdLogin();
                }
            }
            catch (Exception e)
            {
                InfoLog.write("【检查文件更新错误】:" + e.Message + "\r\n" + e.StackTrace, true);
                CheckThirdLogin();
            }
        }
        #endregion
        #region 请求更新后事件回调 + AskUpdate_UpdateEventHandler(string type)
        /// <summary>
        /// Continues after the update prompt. "update" hands over to StartUpdate. "ignore" saves
        /// the build code as the ignore attribute, which GetLocalConfig reads on the next start, so
        /// the prompt returns only for a newer build. "not" skips for this run only. Both skip
        /// choices set s_bIgnoreVersion and go on to CheckThirdLogin; any other value takes none of
        /// the branches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        /// <summary>
        /// 请求更新后事件回调
        /// </summary>
        private void AskUpdate_UpdateEventHandler(string type)
        {

            try
            {
                switch (type)
                {
                    case "update":

                        #region  update
                        //开始更新
                        StartUpdate(this.UpdateJson);

       
                        break;
                    #endregion
                    case "ignore":
                        #region ignore
                        string buildcode = ((JObject)JsonConvert.DeserializeObject(UpdateJson))["buildCode"].ToString();

                        WriteIgnoreVersion(buildcode);

                        SystemConfigInfo.s_bIgnoreVersion = true;

                        CheckThirdLogin();

                        break;
                    #endregion
                    case "not":
                        #region not
                        SystemConfigInfo.s_bIgnoreVersion = true;

                        CheckThirdLogin();
                        #endregion
                        break;
                }
            }
            catch (Exception e)
            {
                InfoLog.write("【课件包更新错误】:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion
        #region 开始更新 + StartUpdate(string json)
        /// <summary>
        /// Hands the update to the external UpdateApplication.exe and ends this process. It
        /// rebuilds the update folder and writes Update.ini holding the strTobase64 form of a JSON
        /// job: config path, target folder STUDENT\ under s_Path, version, resource server, cloud
        /// flag and the raw update data. It then starts the updater, closes the window and exits.
        /// Only a failed launch or an exception returns to CheckThirdLogin, and startup then
        /// continues without updating.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void StartUpdate(string json)
        {
            try
            {
                ChangeWindowState();

                StaticFunctionHelper.DeleteFolder(SystemConfigInfo.m_sysupdatepath);

                if (!Directory.Exists(SystemConfigInfo.m_sysupdatepath))
                {
                    Directory.CreateDirectory(SystemConfigInfo.m_sysupdatepath);
                }

                string UpdateFilePath = SystemConfigInfo.m_sysupdatepath + "Update.ini";
                if (File.Exists(UpdateFilePath))
                {
                    System.IO.File.Delete(UpdateFilePath);
                }
                string trainflag = "";
                string trainsub = "";
                string innerprefix = "";

                trainflag = "1";
                trainsub = "STUDENT\\";
                innerprefix = "learningh5_web";


                JObject jo = new JObject();
                jo["Buildcode"] = trainflag;
                jo["configpath"] = SystemConfigInfo.s_ConfigXmlPath;
                jo["updatepath"] = SystemConfigInfo.s_Path + trainsub;
                jo["ver"] = SystemConfigInfo.s_ver;
                jo["resource_server"] = SystemConfigInfo.s_resource_server;
                jo["issavecloud"] = SystemConfigInfo.s_isCloud;
                jo["closeUpdate"] = "";
                jo["innerprefix"] = innerprefix;
                jo["jsondata"] = json;

                string updatestr = jo.ToString();
                updatestr = StaticFunctionHelper.strTobase64(updatestr);

                FileStream fs = new FileStream(UpdateFilePath, FileMode.Create);
                byte[] addinfo = Encoding.Default.GetBytes(updatestr);
                fs.Write(addinfo, 0, addinfo.Length);
                fs.Flush();
                fs.Close();


                try
                {
                    System.Diagnostics.Process.Start(SystemConfigInfo.s_Path + "UpdateApplication.exe");
                }
                catch (Exception e1)
                {
                    InfoLog.write("【打开UPDATE出错】:" + e1.Message + "\r\n" + e1.StackTrace, true);
                    CheckThirdLogin();
                    return;
                }


                try
                {
                    // Close runs Window_Closed and Dispose before Exit, so MQTT clients and helper
                    // processes are stopped first. A failure to close is logged, and the exit
                    // still happens.
                    this.Dispatcher.Invoke(delegate
                    {
                        this.Close();
                    });
                }
                catch (Exception e1)
                {
                    InfoLog.write("【关闭客户端出错】:" + e1.Message + "\r\n" + e1.StackTrace, true);
                }

                Environment.Exit(0);
            }
            catch (Exception e)
            {
                InfoLog.write("课件包更新错误" + e.Message + "\r\n" + e.StackTrace, true);
                CheckThirdLogin();
            }
        }
        #endregion
        #region 写入忽略版本 + WriteIgnoreVersion(string buildcode)
        /// <summary>
        /// Stores the skipped build code in the ignore attribute of LocalConfig.xml. Without a
        /// config file nothing is written, so the choice lasts only for the current run.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void WriteIgnoreVersion(string buildcode)
        {
            try
            {
                if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    StaticFunctionHelper.UpdateXmlAttribute(SystemConfigInfo.s_ConfigXmlPath, "", new string[] { "ignore" }, new string[] { buildcode });
                }
            }
            catch (Exception e)
            {
                InfoLog.write("写入忽略版本出错" + e.Message + "\r\n" + e.StackTrace, true);
            }

        }
        #endregion
        #region 检查第三方登录 + CheckThirdLogin()
        /// <summary>
        /// The last step before InitServer: every branch starts m_timer, either here or inside
        /// GetThirdLoginUrl. With third-party login off, the timer starts at once. Otherwise the
        /// server's isOpenThirdLogin reply, where data "true" or an empty value means open, decides
        /// whether login settings are fetched first. Errors and bad replies skip the fetch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]
        private void CheckThirdLogin()
        {
            if (SystemConfigInfo.s_bUseThirdLogin == false)
            {
                m_timer.Start();
                return;
            }
            string sUrl = SystemConfigInfo.s_server + "/learningh5_web/login/isOpenThirdLogin";
            try
            {
                HttpParamsModel hpm = new HttpParamsModel();
                hpm.Outtimer = 5000;
                hpm.Url = sUrl;

                string strs = WebUtil.HttpWebRequestAPI(hpm);

                if (hpm.Errormsg.Trim().Equals(""))
                {
                    JObject joinfo = JObject.Parse(strs);

                    if (joinfo["status"].ToString() == "1")
                    {
                        string flag = joinfo["data"].ToString();
                        if (flag == "true" || flag == "")
                        {
                            GetThirdLoginUrl();
                        }
                        else
                        {
                            m_timer.Start();
                        }
                    }
                    else
                    {
                        InfoLog.write("【三方登录】:错误地址接口 返回\r\n" + strs, true);
                        //检查完毕，没问题进入首页
                        m_timer.Start();
                    }
                }
                else
                {
                    InfoLog.write("【三方登录】:" + hpm.Errormsg, true);
                    //检查完毕，没问题进入首页
                    m_timer.Start();
                }
            }
            catch (Exception e)
            {
                InfoLog.write("【检查三方登录出错】:" + e.Message + "\r\n" + e.StackTrace, true);
                //检查完毕，没问题进入首页
                m_timer.Start();
            }
        }
        #endregion
        #region 获取第三方登录URL + GetThirdLoginUrl()
        /// <summary>
        /// Fetches the login page size and URLs and switches SystemConfigInfo to third-party login,
        /// overriding values read from LocalConfig.xml. int.Parse of width or height can throw
        /// after the flags and URLs are already stored. The timer is started on both the success
        /// and the error path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        private void GetThirdLoginUrl()
        {
            string sUrl = SystemConfigInfo.s_server + "/learningh5_web/login/queryLoginPage";
            try
            {
                HttpParamsModel hpm = new HttpParamsModel();
                hpm.Outtimer = 5000;
                hpm.Url = sUrl;

                string strs = WebUtil.HttpWebRequestAPI(hpm);

                if (hpm.Errormsg.Trim().Equals(""))
                {
                    JObject joinfo = JObject.Parse(strs);

                    if (joinfo["status"].ToString() == "1")
                    {
                        JObject jodata = JObject.Parse(joinfo["data"].ToString());

                        string width = jodata["width"].ToString();
                        string height = jodata["height"].ToString();

                        string loginurl = jodata["loginUrl"].ToString();

                        string checkloginurl = jodata["checkLoginUrl"].ToString();

                        SystemConfigInfo.m_bIsCalleFen = true;
                        SystemConfigInfo.m_bNewThirdLogin = true;
                        SystemConfigInfo.m_callefenLoginUrl = loginurl;
                        SystemConfigInfo.m_callefenCheckUrl = checkloginurl;
                        SystemConfigInfo.m_loginwidth = int.Parse(width);
                        SystemConfigInfo.m_loginheight = int.Parse(height);
                    }
                    else
                    {
                        InfoLog.write("【获取三方登录参数】:" + strs, true);
                    }
                }
                else
                {
                    InfoLog.write("【获取三方登录参数】:" + hpm.Errormsg, true);
                }

                m_timer.Start();
            }
            catch (Exception e)
            {
                InfoLog.write("【获取三方登录参数】:" + e.Message + "\r\n" + e.StackTrace, true);
                //检查完毕，没问题进入首页
                m_timer.Start();
            }
        }
        #endregion
        #region 获取资源IP + GetResourceIP()
        /// <summary>
        /// Reads the resource server base URL from getResourceUrl into s_resource_server. Any
        /// failure is only logged, and the previous value stays. It runs on the APPStart thread
        /// before the update thread starts, so the download URL sees its result. Unlike the other
        /// requests here, which set 5000, no timeout is set on this one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization), System.Reflection.Obfuscation(Exclude = false, ApplyToMembers = false, Feature = "ctrl flow")]

        private void GetResourceIP()
        {

            try
            {
                string sUrl = SystemConfigInfo.s_server + "/learningh5_web/login/getResourceUrl";

                HttpParamsModel hpm = new HttpParamsModel();
                hpm.Url = sUrl;

                string strs = WebUtil.HttpWebRequestAPI(hpm);

                if (hpm.Errormsg.Trim().Equals(""))
                {
                    JObject joinfo = (JObject)JsonConvert.DeserializeObject(strs);
                    if (joinfo["status"].ToString() == "1")
                    {
                        SystemConfigInfo.s_resource_server = joinfo["data"].ToString();
                    }
                    else
                    {
                        InfoLog.write("【获取资源IP】:错误地址接口 返回\r\n" + strs, true);
                    }
                }
                else
                {
                    InfoLog.write("【获取资源IP】:" + hpm.Errormsg, true);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("【获取资源IP】:" + e.Message, true);
            }
        }
        #endregion
    }
}
