/*
 * Switches the main window between its display modes. It shows the window only after a blocking
 * login check on plw, places and shows plw at an offset from this window, restores, activates or
 * minimizes itself, and swaps help-button visibility, title and browser z-order for the in-class
 * and out-of-class styles. After single sign-on, it turns the pending web command held in the
 * static s_webmodel into UTF-8 UDP text messages sent to port 36728 on the local host name.
 * s_webmodel and s_lock are shared state: the static constructor creates them, and RealoadSchool
 * clears them once the school API has been started.
 */
using CefSharp;
using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.WindowsAPI;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace RalvaRia
{
    /// <summary>
    /// IdealSchool.xaml 的交互逻辑
    /// </summary>
    public partial class EvreDorSchoolWindow : Window, IUdpParamAnalysis
    {
        /// <summary>
        /// Runs once, before the type is first used, so s_webmodel always exists and s_lock starts
        /// false before any instance method reads them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static EvreDorSchoolWindow()
        {
            s_webmodel = new StaticWebModel();
            s_lock = false;
        }

        /// <summary>
        /// Blocks on plw's login check when plw exists and returns without showing if it fails;
        /// when plw is null it only warns the user and still shows the window.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowIdealSchoolUI()
        {
            try
            {
                InfoLog.write("【ignore】" + DSConstText.c_TITLE + "准备显示...", true);
                if (plw != null) //不为空---显示
                {
                    InfoLog.write("【ignore】开始检测备课程序是否登录成功...", true);
                    // Waits here until LoginCheck returns, so the caller's thread is held for up
                    // to the check's timeout; false aborts before anything becomes visible.
                    Boolean isLogin = plw.LoginCheck(); //阻塞，等待备课程序登录，超时退出
                    if (!isLogin)
                    {
                        return; //备课登录失败
                    }
                }
                else //备课没连上警告
                {
                    // No early return here, so execution falls through and the window is shown
                    // even though nothing is logged in yet.
                    StaticFunctionHelper.MyMessageBox("请输入教师账号和密码，点击登录。", this);
                    InfoLog.write("【ignore】提示用户请输入教师账号和密码，点击登录。", true);
                }
                InfoLog.write("【ignore】显示自己...", true);
                Show();
                Visibility = Visibility.Visible;
                Activate();
                // Set only after Show and Activate succeed, so the global state does not claim
                // IDEALSCHOOL if showing throws.
                StaticVariableEnum.s_appstate_enum = AppState.IDEALSCHOOL; //窗口激活，当前运行应用为IdealSchool
                // Forces a synchronous layout pass so the window has its final size as soon as
                // this method returns.
                this.UpdateLayout(); //更新布局
                InfoLog.write("【ignore】显示自己---ok", true);
            }
            catch (Exception ex)
            {
                InfoLog.write("【ignore】显示自身出错:" + ex.Message, true);
            }
        }

        /// <summary>
        /// show备课
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowPrepareUI()
        {
            // Acts only when plw's native window is hidden, so an already visible plw is neither
            // moved nor re-owned.
            if (!Win32APIS.IsWindowVisible(plw.Handle))
            {
                try
                {
                    // Skips the move when either window is maximized, because a maximized window
                    // has no free position to offset from.
                    if (plw.WindowState != WindowState.Maximized && this.state != WindowState.Maximized)
                    {
                        // MoveWindow works in device pixels, so only the size is multiplied by
                        // s_scale; for example Left 100, Top 50, ActualWidth 800, ActualHeight 600
                        // and s_scale 1.25 give x 140, y 90, width 1000, height 750.
                        Win32APIS.MoveWindow(plw.Handle, (int)this.Left + 40, (int)this.Top + 40, (int)(plw.ActualWidth * StaticVariableEnum.s_scale), (int)(plw.ActualHeight * StaticVariableEnum.s_scale), true);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("【prepare】show备课---出错:" + ex.Message, true);
                }
                // Owner is set before Show, so plw opens already tied to this window; a failed
                // move above does not stop it from being shown.
                plw.OwnerWindow = this;
                plw.Visibility = Visibility.Visible;
                plw.Show();
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(delegate
                {
                }));
            }
        }

        /// <summary>
        /// 前台激活窗口
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ActivateMode()
        {
            try
            {
                // Restores and activates only when the native window is already visible; a hidden
                // window stays hidden, but the browser refresh below still runs.
                if (Win32APIS.IsWindowVisible(this.Handle))
                {
                    Visibility = Visibility.Visible;
                    if (WindowState == WindowState.Minimized)
                    {
                        WindowState = WindowState.Normal;
                    }

                    this.Activate();
                }
                // Refreshes the browser whether or not the window was restored, provided the
                // browser has been created.
                if (broswer != null)
                {
                    broswer.UpdataBroswer();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【ignore】激活窗口---出错:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 最小化
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MinimizedMode()
        {
            InfoLog.write("【ignore】当前主UI最小化", true);
            try
            {
                // The guard avoids re-assigning Minimized, so no extra state-change events fire
                // when the window is already minimized.
                if (WindowState != WindowState.Minimized)
                {
                    WindowState = WindowState.Minimized;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【ignore】最小化当前窗口----" + ex.Message, true);
            }
            InfoLog.write("【ignore】当前主UI最小化完成", true);
        }

        /// <summary>
        /// 学校登录成功
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RealoadSchool()
        {
            // Starts the school API with two empty strings, and whether that call returns or
            // throws, the finally block runs.
            try
            {
                BeginSchoolAPI("", "");
                return;
            }
            catch (Exception ex)
            {
                InfoLog.write("【ignore】启动web课堂----" + ex.Message + "\r\n" + ex.Message, true);
                return;
            }
            finally
            {
                // Clearing the model consumes the pending web command, so a later ExucteGlass
                // finds null and sends no UDP message; releasing s_lock lets a new command be
                // stored.
                s_webmodel.model = null;
                s_lock = false;
            }
        }

        /// <summary>
        /// Out-of-class style shows the help button and sets the main title, while
        /// WinClassOpenStyle below hides the button and sets the class title.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WinOpennStyle()
        {
            m_questionbtn.Visibility = Visibility.Visible;
            this.Title = DSConstText.c_mainTitle_ex;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WinClassOpenStyle()
        {
            m_questionbtn.Visibility = Visibility.Hidden;
            this.Title = DSConstText.c_classTitle_ex;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowHelpBtn()
        {
            m_questionbtn.Visibility = Visibility.Visible;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HideHelpBtn()
        {
            m_questionbtn.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 下课后重置状态
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetSchoolStyle()
        {
            // Undoes the -1 z-index that ChangeStudentFromBefore gives load_broswer, putting it
            // back level with root_broswer.
            Panel.SetZIndex(this.load_broswer, 0);
        }

        /// <summary>
        /// Runs single sign-on first, then relays the stored web command over UDP; each branch
        /// builds a "Command:payload" text and sends it to port 36728 on this machine's host name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExucteGlass()
        {
            try
            {
                InfoLog.write("【ignore】开始proc.exe单点登录...", true);
                SingleLoginIn();
                // Pumps pending dispatcher messages so the UI catches up after sign-on before any
                // UDP message is sent.
                DispatcherHelper.DoEvents();
                InfoLog.write("【ignore】enter执行proc.exe单点登录---ok.", true);
                //===============================================================
                //大V webclass监听    添加 要启动webclass的标识
                //===============================================================
                try
                {
                    // A null model means RealoadSchool already consumed the command, or none was
                    // stored, so nothing is sent.
                    if (s_webmodel.model != null)
                    {
                        if (s_webmodel.model.Label.Equals("broadcast"))
                        {//判断广播    监听 云课堂 新添加的
                            // Branches on exact, case-sensitive Type strings; a Type that matches
                            // none of them sends nothing.
                            if (s_webmodel.model.Type.Equals("down")) //如果是下载
                            {
                                // A download message goes out only when downfile is set, e.g.
                                // savepath "D:\x" yields the text "DownLoad:D:\x".
                                if (s_webmodel.downfile == true)
                                {
                                    // Each send uses a new UdpClient, and the bytes are the UTF-8
                                    // encoding of the whole text, prefix included.
                                    UdpClient socket = new UdpClient();
                                    byte[] sjis = Encoding.UTF8.GetBytes("DownLoad:" + s_webmodel.savepath);
                                    socket.Send(sjis, sjis.Length, Dns.GetHostName(), 36728);
                                }
                            }
                            else if (s_webmodel.model.Type.Equals("onclass___")) //如果是新的下课
                            {
                                UdpClient socket = new UdpClient();
                                byte[] sjis = Encoding.UTF8.GetBytes("OnClassNew:");
                                socket.Send(sjis, sjis.Length, Dns.GetHostName(), 36728);
                            }
                            else if (s_webmodel.model.Type.Equals("offclass___")) //如果是下课
                            {
                                UdpClient socket = new UdpClient();
                                byte[] sjis = Encoding.UTF8.GetBytes("OffClass:");
                                socket.Send(sjis, sjis.Length, Dns.GetHostName(), 36728);
                            }
                            else if (s_webmodel.model.Type.Equals("uploadhomeworkNew")) //如果是提交作业
                            {
                                UdpClient socket = new UdpClient();
                                byte[] sjis = Encoding.UTF8.GetBytes("uploadHomeworksNew:" + s_webmodel.savepath);
                                socket.Send(sjis, sjis.Length, Dns.GetHostName(), 36728);
                            }
                        }
                        else if (s_webmodel.model.Label.Equals("openwindow"))
                        {
                            // In the openwindow branches, each condition also requires Format
                            // "max", so any other Format sends nothing.
                            if (s_webmodel.model.Format.Equals("max") && s_webmodel.model.Type.Equals("onclass___"))
                            {
                                //下课模式---最小化
                                this.WindowState = System.Windows.WindowState.Minimized;
                                //下课
                                UdpClient socket = new UdpClient();
                                // Sent after the window is minimized, so the window is already out
                                // of the way when the receiver reacts.
                                byte[] sjis = Encoding.UTF8.GetBytes("OnClassNew:");
                                socket.Send(sjis, sjis.Length, Dns.GetHostName(), 36728);
                            }
                            else if (s_webmodel.model.Format.Equals("max") && s_webmodel.model.Type.Equals("offclass___"))
                            {
                                // This branch leaves the window state unchanged and sends the
                                // DownLoad text with savepath.
                                UdpClient socket = new UdpClient();
                                byte[] sjis = Encoding.UTF8.GetBytes("DownLoad:" + s_webmodel.savepath);
                                socket.Send(sjis, sjis.Length, Dns.GetHostName(), 36728);
                            }
                            else if (s_webmodel.model.Format.Equals("max") && s_webmodel.model.Type.Equals("down"))
                            {
                                //下课模式---最小化
                                this.WindowState = System.Windows.WindowState.Minimized;
                                //下课
                                UdpClient socket = new UdpClient();
                                // The payload is the OffClass prefix followed by savepath; with an
                                // empty savepath only the prefix is sent.
                                byte[] sjis = Encoding.UTF8.GetBytes("OffClass:" + s_webmodel.savepath);
                                socket.Send(sjis, sjis.Length, Dns.GetHostName(), 36728);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The inner catch logs UDP failures with their stack trace, while the outer
                    // catch only covers failures from sign-on and message pumping.
                    InfoLog.write("【ignore】执行Webclass课程准备  UDP消息---出错:" + ex.Message + " Where:" + ex.StackTrace, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【ignore】执行Webclass课程准备---出错:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Web课堂下课
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OffClassFromTeaching()
        {
            InfoLog.write("【ignore】开始执行命令【OffClass()】", true);
            // Calls the page's OffClass() script in the browser and does not wait for a result.
            broswer.ExecuteJavascript("OffClass();");
        }

        /// <summary>
        /// Moves from the loading view to the in-class view: it stops the loading ring and timer,
        /// then raises root_broswer above load_broswer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangeStudentFromBefore()
        {
            //异常处理
            try
            {
                //新webclassjs模式：使设备隐藏一块窗口,改变学生端运行风格
                loading.pro_ring.IsActive = false;
                // Has its own try, so a failure while stopping the timer is logged and the z-order
                // switch still happens.
                try
                {
                    //停止timer
                    if (dispatcherTimer != null && dispatcherTimer.Enabled)
                        dispatcherTimer.Stop();
                }
                catch (Exception ex)
                {
                    InfoLog.write("【ignore】停止dispatch【加载state】出错:" + ex.Message, true);
                }
                //层级，切换用
                Panel.SetZIndex(this.root_broswer, 0);
                // root_broswer at 0 and load_broswer at -1 puts the loaded page in front;
                // ResetSchoolStyle later restores load_broswer to 0.
                Panel.SetZIndex(this.load_broswer, -1);
                root_broswer.Visibility = Visibility.Visible;
                this.UpdateLayout();
                // Layout and pending messages are processed first, so the new view is drawn before
                // teach_mainwindow is brought forward.
                DispatcherHelper.DoEvents();
                //教学用
                if (teach_mainwindow != null && !teach_mainwindow.IsDisposed)
                    teach_mainwindow.Activate();
            }
            catch (Exception ex)
            {
                InfoLog.write("【ignore】WEBCLASS【改变上课风格异常】:" + ex.Message, true);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MyRunWindow()
        {
            // Queues the browser refresh at Background priority and returns at once, so the
            // refresh runs after higher-priority pending dispatcher work.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
                broswer.UpdataBroswer();
            }));
        }
    }
}
