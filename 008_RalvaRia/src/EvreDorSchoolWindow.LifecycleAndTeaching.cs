/*
 * Manages the main school window's life: it sets up or rebuilds the embedded browser, asks for
 * confirmation on close and then either shuts CefSharp down and exits or only hides while a
 * teaching window is still showing, and opens the class-selection dialogs that lead to a
 * TeachingMainWindows instance. Commands arriving as path strings go through BeginSchoolAPI, which
 * queues them on the UI thread and passes unknown ones to Analysis, where substring markers select
 * an action. The members share the broswer control, teach_mainwindow, m_welcome, close_flag and
 * bBrowserNotify, along with static configuration such as StaticVariableEnum.m_TeachingType and
 * ctClassType, which decide whether closing or cancelling ends the whole process. CalleFenLogin
 * repeats SSO login until it succeeds or offline mode is chosen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using RalvaRia.WindowsAPI;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.PelleMex.DSPLMain;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.CalteLor;
using CefSharp;
using RalvaRia.CalteLor.DsCommModel;
using System.Net.Http;
using System.Net.Http.Headers;
using RalvaRia.Login;
using RalvaRia.Login.SSO;
using System.Windows.Threading;
using System.Diagnostics;
using DsScreenRecord;
using NewScreenTool;
using System.Diagnostics.Eventing.Reader;
using static QRCoder.PayloadGenerator;
namespace RalvaRia
{
    /// <summary>
    /// EvreDorSchoolWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EvreDorSchoolWindow : Window,CalteLor.IUdpParamAnalysis
    {
        /// <summary>
        /// Sets up the browser in one of two ways. With an empty strLoginType it keeps the existing
        /// control, points it at the main URL and attaches the three load handlers. With any other
        /// value it builds a new control in place of the old one. Any exception is written to the
        /// log and the window carries on without a working browser.
        /// </summary>
        private void InitBroswer()
        {
            try
            {
                if (strLoginType == "")
                {
                    broswer.Visibility = Visibility.Visible;
                    broswer.URL = ObvoTor.StaticURL.strMainURL;
                    this.broswer.LoadingStateChangedEvent += new CalteLor.DSCEFControl.DLoadingStateChanged(Broswer_LoadingStateChangedEvent);
                    this.broswer.OnLoadEnd += new CalteLor.DSCEFControl.DOnLoadEnd(broswer_OnLoadEnd);
                    broswer.UCFrameLoadEnd += new CalteLor.DSCEFControl.DUCFrameLoadEnd(Broswer_EndLoad);

                    this.UpdateLayout();

                }
                else
                {
                    // The loading ring and the z-order (load_broswer at 0 above root_broswer at
                    // -1) keep the loading panel on top while the replacement control is created
                    // and loads.
                    this.loading.pro_ring.IsActive = true;
                    Panel.SetZIndex(load_broswer, 0);
                    Panel.SetZIndex(root_broswer, -1);
                    this.UpdateLayout();
                    // The old control is disposed and root_broswer is cleared before the new one
                    // is added, so the container holds only the new instance.
                    broswer.Dispose();
                    broswer = new CalteLor.DSCEFControl();
                    broswer.URL = ObvoTor.StaticURL.strMainURL;
                    // The size is copied from the window's Width and Height at this moment and is
                    // not bound to them, so later resizes of the window do not reach the control
                    // through these lines.
                    broswer.Width = this.Width;
                    broswer.Height = this.Height;
                    broswer.Visibility = Visibility.Visible;
                    root_broswer.Children.Clear();
                    root_broswer.Children.Add(broswer);
                    // The handlers have to be attached again because the new object has its own
                    // events; the subscriptions made on the disposed control do not carry over.
                    this.broswer.OnLoadEnd += new CalteLor.DSCEFControl.DOnLoadEnd(broswer_OnLoadEnd);
                    broswer.UCFrameLoadEnd += new CalteLor.DSCEFControl.DUCFrameLoadEnd(Broswer_EndLoad);
                    this.broswer.LoadingStateChangedEvent += new CalteLor.DSCEFControl.DLoadingStateChanged(Broswer_LoadingStateChangedEvent);
                    this.UpdateLayout();
                }
                this.UpdateLayout();
                DispatcherHelper.DoEvents();
            }
            catch (Exception e)
            {
                InfoLog.write("InitBroswer" + e.Message + e.StackTrace, true);
            }
        }

        private void Broswer_LoadingStateChangedEvent(object sender, LoadingStateChangedEventArgs e)
        {
             Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(delegate()
              {
              }));
        }

        private void CefLoadbroswer_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {

        }

        private void broswer_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // EVREDOR and DSTEACHING use the same text-based confirm dialog and DSCLASSROOM uses
            // its own dialog. Any other product closes with no confirmation.
            if (ObvoTor.StaticVariableEnum.app_product_enum == Enumeration.ProductName.EVREDOR || ObvoTor.StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSTEACHING)
            {
                DsCloseTipWindow closeTipWindow = new DsCloseTipWindow("是否要关闭远端授课客户端？", "请您尽快关闭远端授课客户端，以免占用带宽及系统资源影响整体上课效果。", "关闭远端授课客户端，请点击“确定”。");
                closeTipWindow.ShowDialog();
                // A false flag means the user did not confirm, so the close is cancelled and
                // close_flag is left unchanged.
                if (!closeTipWindow.flag)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else if (ObvoTor.StaticVariableEnum.app_product_enum == Enumeration.ProductName.DSCLASSROOM)
            {
                DsCloseTipWindow1 closeTipWindow = new DsCloseTipWindow1();
                closeTipWindow.ShowDialog();
                if (!closeTipWindow.flag)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // close_flag is set only after confirmation has passed or was not needed.
            close_flag = true;
            try
            {
                // The window is collapsed before the shutdown work starts, so it disappears even
                // if closing the welcome window or shutting down CefSharp takes time or throws.
                this.Visibility = Visibility.Collapsed;
                bool bIsVisible = false;
                // With teaching type 0 the close always goes ahead. With any other type the
                // outcome depends on whether the teaching window is on screen.
                if (StaticVariableEnum.m_TeachingType == 0)
                {
                    try
                    {
                        m_welcome.Close();
                        // Cef.Shutdown ends CefSharp for the whole process, and no browser can be
                        // used after it, so it runs only on paths where the window really closes.
                        Cef.Shutdown();
                    }
                    catch (Exception e2)
                    {
                        InfoLog.write("shut down timer3" + e2.Message, true);
                    }
                }
                else
                {
                    {
                        try
                        {
                            if (teach_mainwindow != null)
                            {
                                // The visibility is read from the native window handle. A null
                                // teach_mainwindow counts as not visible.
                                bIsVisible = Win32APIS.IsWindowVisible(teach_mainwindow.Handle);
                            }
                            else
                            {
                                bIsVisible = false;
                            }
                            if (!bIsVisible)
                            {
                                e.Cancel = false;
                                m_welcome.Close();
                                Cef.Shutdown(); ;
                                return;
                            }
                            else
                            {
                                // While the teaching window is visible the close is cancelled and
                                // this window is only hidden, which keeps the process and CefSharp
                                // alive for the teaching window. close_flag still stays true in
                                // this branch.
                                e.Cancel = true;
                                this.Visibility = Visibility.Hidden;
                            }
                        }
                        catch (Exception e2)
                        {
                            InfoLog.write("shut down timer3" + e2.Message, true);
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                InfoLog.write("Window_Closing出错" + e1.Message, true);
            }
            
        }

        /// <summary>
        /// Launches dspptvdialog.exe to start a lesson with a courseware file. A JszsModel holding
        /// the guid, the path and a fixed JSON marker is serialized to JSON, Base64-encoded and
        /// appended directly after an action token. The token depends on the courseware type: WPP
        /// gets the variant ending in "1" and WPS the one without it. Any other type leaves
        /// Arguments unset. The method returns true once the process has exited and false if
        /// starting it throws.
        /// </summary>
        private bool StartExeToPPTStartLesson(string filePath,string guid)
        {
            try
            {
                string other_data = "{\"name\":\"fromEvreDor\"}";
                JszsModel p_Model = new JszsModel();
                p_Model.guid = guid;
                p_Model.file_path = filePath;
                p_Model.xml_data = other_data;

                Process pro = new Process();
                // s_Path is joined to the file name with no separator added, so it must already
                // end with one.
                pro.StartInfo.FileName = RalvaRia.ObvoTor.SystemConfigInfo.s_Path + "dspptvdialog.exe";
                {
                    if (RalvaRia.ObvoTor.SystemConfigInfo.m_courseware_type == Enumeration.CoursewareType.WPP)
                    {
                        pro.StartInfo.Arguments = "ACTION_STARTLESSONCOURSEWARE1" + StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(p_Model));
                    }
                    else if (RalvaRia.ObvoTor.SystemConfigInfo.m_courseware_type == Enumeration.CoursewareType.WPS)
                    {
                        pro.StartInfo.Arguments = "ACTION_STARTLESSONCOURSEWARE" + StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(p_Model));
                    }
                }
                pro.Start();
                // WaitForExit blocks the calling thread until the external tool closes. On the UI
                // thread, the window stops responding for that whole time.
                pro.WaitForExit();
            }
            catch (Exception e)
            {
                InfoLog.write("pptvletter2" + e.Message + e.StackTrace, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queues the command on the dispatcher and returns at once, so callers on any thread get
        /// no result and the commands run later in posting order. "url15" is compared
        /// case-sensitively and does nothing. "url16" to "url18" are matched after lower-casing the
        /// path. Anything else goes to Analysis with "&amp;appandstr=" and the extra text appended;
        /// for example, path "x?a=1" with an empty appandstr becomes "x?a=1&amp;appandstr=".
        /// </summary>
        public void BeginSchoolAPI(string path, string appandstr = "")
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                if (path.Equals("url15"))
                {
                }
                else if (path.ToLower().Equals("url16"))
                {
                    BeginAIEvaluation();
                }
                else if (path.ToLower().Equals("url17"))
                {
                    StratRecordAndShowFromEvreDor();
                }else if (path.ToLower().Equals("url18"))
                {
                    DSMarkTool.m_worker.PlayVideoView(null,null);
                }
                else
                {
                    Analysis(path + "&appandstr=" + appandstr);
                }
                    
            });
        }

      

        /// <summary>
        /// Records the close marker "1" through the static helper, then ends the process with
        /// Environment.Exit(0). That also tears down every other window and thread, including a
        /// teaching window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                RalvaRia.ObteRix.StaticFunctionHelper.WriteIsSafeClose("1");
            }
            catch (Exception e3)
            {
                InfoLog.write("Closewritelog" + e3.Message, true);
            }
            System.Environment.Exit(0);
        }


        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only on a change to visible, and skips a null or disposed browser.
            if (e.NewValue != e.OldValue && (bool)e.NewValue==true)
            {
                if (broswer!=null && !broswer.IsDispose())
                {
                    broswer.UpdataBroswer();
                }
            }
        }

        /// <summary>
        /// On every state change other than minimizing, the browser gets focus and the whole client
        /// area is invalidated (a null rectangle means the entire area, and 1 asks for the
        /// background to be erased).
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState != System.Windows.WindowState.Minimized)
            {
                broswer.Focus();
                RalvaRia.WindowsAPI.Win32APIS.InvalidateRect(this.Handle, IntPtr.Zero, 1);

                // bBrowserNotify starts out false on the first restore, so the queued dispatcher
                // work is skipped that time. The flag is then set to true for all later changes.
                if (bBrowserNotify)
                {
                    Task.Factory.StartNew(() =>//改成ui线程
                    {
                        Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                        {
                        }));

                    });
                }
                bBrowserNotify = true;
            }
        }

        /// <summary>
        /// Runs NewTeachingMainWindow synchronously on the UI thread, so it can be called from any
        /// thread and returns that method's result.
        /// </summary>
        public bool StartTeachingClass()
        {
            return this.Dispatcher.Invoke<bool>(new Func<bool>(NewTeachingMainWindow));
        }

        /// <summary>
        /// Opens a teaching session in stages. The subject must be licensed, then the user picks a
        /// class in the offline or the cloud dialog, and finally a TeachingMainWindows is created
        /// and shown. It returns true only when that window has been shown. It returns false if the
        /// user switches login or cancels, if the licence check fails, if something throws, or if
        /// the class type does not allow a new window.
        /// </summary>
        private bool NewTeachingMainWindow()
        {
            try
            {
                if (!ObvoTor.SystemConfigInfo.s_bCanUseTeaching)
                {
                    DsAlertWindow alertWindow = new DsAlertWindow("当前学科没有授权", "请确认是否授权", "确定");
                    alertWindow.ShowDialog();
                    return false;
                }
                if (ObvoTor.SystemConfigInfo.s_IsOffline)    //使用离线课堂
                {
                    SyreMex.Windows.OfflineSelectClassWindow selectClassWindow = new SyreMex.Windows.OfflineSelectClassWindow();
                    // m_bShowSelectClassWindow is true only while the modal dialog is open and is
                    // reset as soon as ShowDialog returns.
                    ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow = true;
                    selectClassWindow.ShowDialog();
                    ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow = false;
                    if (selectClassWindow.m_bSwitchLogin)
                    {
                        selectClassWindow.Close();
                        return false;
                    }
                    if (!selectClassWindow.Sure)
                    {
                        selectClassWindow.Close();
                        // A cancelled selection ends the process in one case only: a non-zero
                        // teaching type, this window not yet visible (first start), and a class
                        // type of ClassEND. That case closes the welcome window, shuts CefSharp
                        // down and exits.
                        if (StaticVariableEnum.m_TeachingType != 0 && this.Visibility != System.Windows.Visibility.Visible)  //非备课授课 & 第一次启动初始化 & 有班级端建课过程进入时
                        {
                            if (StaticVariableEnum.ctClassType == RalvaRia.Enumeration.ClassType.ClassEND)
                            {
                                m_welcome.Close();
                                Cef.Shutdown();
                                System.Environment.Exit(0);
                            }
                        }
                        return false;
                    }
                    selectClassWindow.Close();
                }
                else     //使用云课堂
                {
                    SZSelectClassWindow selectClassWindow = new SZSelectClassWindow();
                    //增加读取上课目录导致选择班级窗口显示延迟而停留在控制MAINWINDOWS窗口，所以这里先强制设置可显示上课目录
                    ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow = true;
                    selectClassWindow.ShowDialog();
                    ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow = false;
                    if (selectClassWindow.m_bSwitchLogin)
                    {
                        selectClassWindow.Close();
                        return false;
                    }
                    if (!selectClassWindow.Sure)
                    {
                        selectClassWindow.Close();
                        // Only the cloud path clears the shared upload model on cancel; the
                        // offline path leaves it as it is.
                        if (StaticVariableEnum.jsUploadModel != null)
                        {
                            StaticVariableEnum.jsUploadModel.ClearALL();
                        }
                        if (StaticVariableEnum.m_TeachingType != 0 && this.Visibility != System.Windows.Visibility.Visible)  //非备课授课 & 第一次启动初始化 & 有班级端建课过程进入时
                        {
                            if (StaticVariableEnum.ctClassType == RalvaRia.Enumeration.ClassType.ClassEND)
                            {
                                m_welcome.Close();
                                Cef.Shutdown();
                                System.Environment.Exit(0);
                            }
                        }
                        return false;
                    }
                    selectClassWindow.Close();
                }
                if (StaticVariableEnum.m_TeachingType == 0)
                {
                    StaticVariableEnum.ctClassType = RalvaRia.Enumeration.ClassType.DSWClassType;
                    teach_mainwindow = new SyreMex.Windows.TeachingMainWindows();
                    teach_mainwindow.OwnerWindow = this;
                    teach_mainwindow.SetMainWindow();
                    teach_mainwindow.Show();
                }
                else
                {
                    // For non-zero teaching types a window is opened only from ClassEND, and
                    // ctClassType then becomes DSWClassType. A second call made without resetting
                    // it therefore returns false without opening anything.
                    if (StaticVariableEnum.ctClassType == RalvaRia.Enumeration.ClassType.ClassEND)
                    {
                        StaticVariableEnum.ctClassType = RalvaRia.Enumeration.ClassType.DSWClassType;
                        teach_mainwindow = new SyreMex.Windows.TeachingMainWindows();
                        teach_mainwindow.OwnerWindow = this;
                        teach_mainwindow.SetMainWindow();
                        teach_mainwindow.Show();
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported to the caller as false.
                InfoLog.write("NewTeachingMainWindow出错" + e.Message + e.StackTrace, true);
                return false;
            }
        }

        /// <summary>
        /// Brings up the mark tool. The path is logged, and the rest is queued on the dispatcher:
        /// an existing MarkToolWindow is reused if findTargetWindow returns one, otherwise a new
        /// one owned by this window is created. The main window is restored if minimized and
        /// brought to the foreground, then the tool window is shown. The try block covers only the
        /// logging and queuing, so an exception inside the queued delegate is not caught here.
        /// </summary>
        public void ShowDsekFromEvreDor(string path, string appandstr)
        {
            try
            {
                InfoLog.write("---ShowDsekFromEvreDor接收到URL---" + path, true);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    MarkToolWindow editWindow = null;
                    Window target = RalvaRia.ObvoTor.SystemConfigInfo.findTargetWindow(typeof(MarkToolWindow));
                    if (target != null)
                    {
                        editWindow = (MarkToolWindow)target;
                    }
                    else
                    {
                        editWindow = new MarkToolWindow();
                        editWindow.OwnerWindow = this;
                        editWindow.Show();
                    }
                    editWindow.Visibility = Visibility.Visible;
                    if (this.WindowState == System.Windows.WindowState.Minimized)
                    {
                        this.WindowState = System.Windows.WindowState.Normal;
                    }
                    WindowsAPI.Win32APIS.SetForegroundWindow(this.Handle);
                    WindowsAPI.Win32APIS.ShowWindow(editWindow.Handle, RalvaRia.WindowsAPI.Win32APIS.CommandShow.SW_SHOW);
                });
            }
            catch(Exception e)
            {
                InfoLog.write("编辑出错7" + e.Message, true);
            }
        }


        /// <summary>
        /// Runs GZipDecompress first and then Base64-decodes its output, so the input has to be the
        /// result of encoding in the reverse order.
        /// </summary>
        private string DecodeStr(string str)
        {
            string decooutStr = GZipDecompress(str);
            return StaticFunctionHelper.Base64ToStr(decooutStr);
        }

        /// <summary>
        /// Tests the text for each marker in a fixed order and acts only on the first one it
        /// contains; text with no marker is ignored. Each action runs through a synchronous
        /// Dispatcher.Invoke at Background priority, so the caller waits until the UI thread has
        /// run it.
        /// </summary>
        public void Analysis(string text)
        {
            if (text.Contains(UdpParamUrl.OPEN_CLASSROOM_PAGE))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, (ThreadStart)delegate ()
                {
                    m_welcome.CloseWelcome();
                });
            }
            else if (text.Contains(UdpParamUrl.OPEN_OPEN_GAZE_DETECTION))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, (ThreadStart)delegate ()
                {
                    BeginGazeDetection();
                });
            }
            else if (text.Contains(UdpParamUrl.OPEN_OPEN_BODY_DETECTION))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, (ThreadStart)delegate ()
                {
                    new HttpActions().PrimaryYearBodyDataAddAsync();
                });
            }
            else if (text.Contains(UdpParamUrl.OPEN_OPEN_GAME))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, (ThreadStart)delegate ()
                {
                    BeginGetImage();
                });
            }
            else if (text.Contains(UdpParamUrl.OPEN_COUNTDOWN))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, (ThreadStart)delegate ()
                {
                    // Each count-down command creates a new CCountDown window, centred by the
                    // helper.
                    DSCourseWareTool.Forms.CCountDown w = new DSCourseWareTool.Forms.CCountDown();
                    UIHelper.ShowWindowInCenter(w);
                });
            }
           
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                // UpdatePosition is looked up by name through reflection. If it cannot be found or
                // invoking it throws, the empty catch swallows the error and the popup simply does
                // not move.
                typeof(Popup).GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup_help, null);//popup_help跟随主窗口移动
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Repeats SSO login until a login succeeds or offline mode has been chosen; every other
        /// outcome, including a closed or empty form, goes round the loop again. s_IsOffline is
        /// cleared at the start of each pass, so only a choice made during the current pass ends
        /// the loop through the offline check. Each pass builds a new LoginWin with an empty
        /// password, QR login off and remember-password off, and disposes it afterwards.
        /// </summary>
        private void CalleFenLogin()
        {
            bool bRetry = true;
            while (bRetry)
            {
                ObvoTor.SystemConfigInfo.s_IsOffline = false;
                if (ObvoTor.SystemConfigInfo.s_bUseForm)
                {
                    SSOLoginForm form = new SSOLoginForm();
                    form.m_ownerwin = this;
                    form.ShowDialog();

                   

                    // An empty result or "exit" skips the login attempt, and the loop goes on
                    // unless s_IsOffline became true during this pass.
                    if (!string.IsNullOrEmpty(form.ParamterString) && form.ParamterString != "exit")
                    {
                        string StrUser = form.ParamterString;

                        LoginWin lw = new LoginWin("RalvaRia.exe");
                        LoginWin.LoginStruct stc = default(LoginWin.LoginStruct);
                        stc.login_user = StrUser;
                        stc.login_pwd = "";
                        stc.isQRlogin = false;

                        lw.m_bSilentLogin = false;
                        lw.m_rememberPwd.IsChecked = false;
                        lw.m_UserLabel.Text = "";
                        lw.m_PwdLabel.Password = "";
                        // The form path logs in through ThirdLogin; the window path below uses
                        // DoLoginSZ with the same LoginStruct setup.
                        lw.ThirdLogin(stc);
                        if (lw.m_bLoginSuccess)
                        {
                            bRetry = false;
                        }
                        lw.Dispose();
                    }
                }
                else
                {
                    SSOLoginWindow loginform = new SSOLoginWindow();
                    loginform.m_ownerwin = this;
                    loginform.ShowDialog();
                    // The window path passes ParamterString on with no empty or "exit" check.
                    string StrUser = loginform.ParamterString;

                    LoginWin lw = new LoginWin("RalvaRia.exe");
                    LoginWin.LoginStruct stc = default(LoginWin.LoginStruct);
                    stc.login_user = StrUser;
                    stc.login_pwd = "";
                    stc.isQRlogin = false;

                    lw.m_bSilentLogin = false;
                    lw.m_rememberPwd.IsChecked = false;
                    lw.m_UserLabel.Text = "";
                    lw.m_PwdLabel.Password = "";
                    lw.DoLoginSZ(stc);
                    if (lw.m_bLoginSuccess)
                    {
                        bRetry = false;
                    }
                    lw.Dispose();
                }
                // The offline choice is checked after the login attempt, so it ends the loop
                // whether or not the login succeeded.
                if (ObvoTor.SystemConfigInfo.s_IsOffline == true)
                {
                    InfoLog.write("用户选择使用离线", true);
                    //使用离线课堂
                    bRetry = false;
                }
            }
        }


        /// <summary>
        /// Shows or hides the local-resource update row in the help popup. The grid height changes
        /// by the same 30 as the row: 180 with the 30-high row visible and 150 with the row at 0
        /// and collapsed. Errors are only logged.
        /// </summary>
        private void IsShowLocalResourceUpdateBtn()
        {
            try
            {
                if (ObvoTor.SystemConfigInfo.s_LocalResources)
                {
                    popup_help_grid.Height = 180;
                    m_updateresource.Height = new GridLength(30);
                    checkresourceupdate.Visibility = Visibility.Visible;
                }
                else
                {
                    popup_help_grid.Height = 150;
                    m_updateresource.Height = new GridLength(0);
                    checkresourceupdate.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception e)
            {
                InfoLog.write(e.Message, true);
            }
        }

    }
}
