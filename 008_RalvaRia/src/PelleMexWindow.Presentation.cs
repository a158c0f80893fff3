/*
 * Drives the PowerPoint and browser side of the main window: it steps, activates, embeds, hides
 * and shows the slide show held in tab.cur_control, rebuilds the embedded project browser for the
 * signed-in appid, and releases the PowerPoint application when a class ends. Most public entry
 * points run their work on the window's Dispatcher, either with Invoke, which blocks the caller
 * until the delegate finishes, or with BeginInvoke, which queues it and returns. CommonUserControl
 * chooses between the clswindow host and the teach_mainwindow lesson-button host throughout, and
 * the static pptStartOREnd value gates slide access. ClassOver runs CloseTeachingWindow,
 * ReleaseOffice and OpenIndexWindowFromTeaching in that order.
 */
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using RalvaRia.CalteLor;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.Login;
using RalvaRia.WindowsAPI;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using System.Windows.Media.Animation;

using Application = Microsoft.Office.Interop.PowerPoint.Application;
using RalvaRia.PelleMex.DSPLWindow;
using ObviBex;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Controls.Primitives;
using System.Windows.Shell;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using static RalvaRia.WindowsAPI.Win32APIS;

namespace RalvaRia
{
    public partial class PelleMexWindow : Window
    {
        #region 通信协议 - NewProtocol - Core

        /// <summary>
        /// Steps the running slide show of the current PPTUserControl back one slide and returns
        /// the slide count it read, not the new position. The step happens only when pptStartOREnd
        /// casts to 0, pptApp has at least one open presentation and the deck has more than one
        /// slide. A 3-slide deck returns 3 whether or not Previous succeeded.
        /// </summary>
        public int PreviousSlide()
        {
            // Default result when the guards fail or reading the count throws, so a caller cannot
            // tell a one-slide deck from a skipped call.
            int pages = 1;
            try
            {
                // The static enum value is cast to int and compared with 0; any other value skips
                // all PowerPoint access and the method returns 1.
                if (((int)ObvoTor.StaticVariableEnum.pptStartOREnd == 0))
                {
                    if (tab.pptApp != null && tab.pptApp.Presentations.Count > 0)
                    {
                        // The as cast yields null for a control that is not a PPTUserControl; the
                        // NullReferenceException on ppt.Pres is then caught by the inner handler
                        // and logged.
                        PPTUserControl ppt = tab.cur_control as PPTUserControl;
                        try
                        {
                            pages = ppt.Pres.Slides.Count;
                            // A single-slide deck is never stepped back; only its count is
                            // returned.
                            if (pages > 1)
                            {
                                ppt.Pres.SlideShowWindow.View.Previous();
                            }
                        }
                        catch (Exception ex) {
                            // COM errors from reading the deck or stepping it are logged here;
                            // pages keeps the count if it had already been read.
                            InfoLog.write("Excuting PPT##PrevousSlide##" + ex.Message);
                        }
                    }
                }               
            }
            catch (Exception ex) {
                // The outer handler catches failures in the guard checks themselves, such as a
                // null tab.
                InfoLog.write("Excuting PPT------PrevousSlide----" + ex.Message);
            }
            return pages;
        }

        /// <summary>
        /// Brings the current PPT slide show back to the front and restarts it, synchronously on
        /// the UI thread. It pins the host window chosen by CommonUserControl with SetWindowPos,
        /// starts cls_timer where the layout calls for it, and then either embeds the slide show
        /// window into the teaching layout's host handle and navigates to the saved slide, or
        /// parents it to this window.
        /// </summary>
        public void ActivePPT()
        {
            try
            {              
                // Invoke blocks until the delegate finishes; errors inside it are handled by the
                // inner catch, so the outer catch sees only dispatcher failures.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {                                       
                    try
                    {
                        if (tab.cur_control != null)
                        {
                            // flag selects the host layout: true uses the window of class
                            // screenClass and clswindow, false uses the window named by
                            // StaticVariable.DSEReconnectHWND and
                            // teach_mainwindow.preparteLessonBtn.
                            bool flag = CommonUserControl;
                            IntPtr zero = IntPtr.Zero;
                            if (flag)
                            {
                                zero = Win32APIS.FindWindow("screenClass", null);
                            }
                            else
                            {
                                zero = Win32APIS.FindWindow(StaticVariable.DSEReconnectHWND, null);
                            }
                            // Called with whatever FindWindow returned, including IntPtr.Zero when
                            // no matching window exists.
                            SetWindowPos(zero, (IntPtr)(-1), 0, 0, 0, 0, 3);

                            PPTUserControl ppt = tab.cur_control as PPTUserControl;
                            if (ppt != null)
                            {
                                // Records on tab that the first activation has happened.
                                tab.isFirstActivePPT = false;

                                // In the clswindow layout the escape grid is shown and the timer
                                // started only while the pointer is not visible; in the other
                                // layout the timer always starts. With flag true and a visible
                                // pointer, cls_timer is not started here.
                                if (flag && false == this.clswindow.IsPointerVisiable)
                                {
                                    this.clswindow.grid_esc.Visibility = Visibility.Visible;
                                    cls_timer.Start();
                                }
                                else if (!flag)
                                {
                                    cls_timer.Start();
                                }

                                // Embedding runs only with a teaching window, an open presentation
                                // and appid equal to String.Empty; any non-empty appid falls to
                                // the else branch, which parents the slide show to this window.
                                if (teach_mainwindow != null && ppt.Pres != null && appid == String.Empty)
                                {
                                    this.teach_mainwindow.navigationWidget.PptControl = tab;
                                    this.teach_mainwindow.SetSlideViewButtonsEnabled(true);
                                    // Reports the slide currently showing to the teaching window
                                    // before the view is moved to mCurrentIndex.
                                    this.teach_mainwindow.SetCurrentSlideNum(ppt.Pres.SlideShowWindow.View.Slide.SlideIndex);
                                    // The host handle follows flag: the lesson button's windHandle
                                    // when false, clswindow.slideHandle when true.
                                    SetParent((IntPtr)ppt.Pres.SlideShowWindow.HWND, !flag ? this.teach_mainwindow.preparteLessonBtn.windHandle : this.clswindow.slideHandle);
                                    // GotoSlide then Next: with mCurrentIndex 4 the view lands on
                                    // slide 4 and then advances one navigation step from there.
                                    ppt.Pres.SlideShowWindow.View.GotoSlide(ppt.mCurrentIndex);
                                    ppt.Pres.SlideShowWindow.View.SlideShowNavigation.Next();
                                    // The hide and show requests are posted asynchronously in that
                                    // order, leaving the reparented slide show window shown at the
                                    // end.
                                    Win32APIS.ShowWindowAsync(ppt.Pres.SlideShowWindow.HWND, (int)ShowWindowCommands.SW_HIDE);
                                    Win32APIS.ShowWindowAsync(ppt.Pres.SlideShowWindow.HWND, (int)ShowWindowCommands.SW_SHOW);
                                }
                                else
                                {
                                    SetParent((IntPtr)ppt.Pres.SlideShowWindow.HWND, Handle);
                                }                               
                                // Whichever parent was chosen, the pointer is set to an arrow, the
                                // view is run again and the control's icons are reinitialised.
                                ppt.Pres.SlideShowWindow.View.PointerType = PpSlideShowPointerType.ppSlideShowPointerArrow;
                                ppt.Pres.SlideShowWindow.View.Run();
                                ppt.IconInit();
                            }
                        }
                    }
                    catch (Exception ex)
                    {                      
                            InfoLog.write("Excuting PPT##ActivePPT-Invoke##" + ex.Message);                        
                    }
                });
                    
            }
            catch (Exception ex)
            {
                InfoLog.write("Excuting PPT-----ActivePPT-----" + ex.Message);                
            }
        }


        /// <summary>
        /// Runs AfterOpenActive synchronously on the UI thread; an exception raised inside it
        /// propagates out of Invoke and is logged here.
        /// </summary>
        public void ResetPPT()
        {
            try
            {              
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate ()
                {
                    AfterOpenActive();
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("Excuting PPT-----ResetPPT-----" + ex.Message);
            }
        }

        /// <summary>
        /// Detaches the embedded slide host from the teaching window and, when open_flag is false,
        /// shows this window again and reloads the project list URL for the current appid. There is
        /// no try/catch, so an exception on the UI thread propagates out of Dispatcher.Invoke to
        /// the caller.
        /// </summary>
        public void ResetWindowFromTeachingForBK()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                // Cleared first, even when open_flag later skips the reload.
                teach_mainwindow.flag = false;
                // SetParent with IntPtr.Zero makes the handle a top-level window again; which
                // handle is released depends on CommonUserControl, matching the host chosen in
                // ActivePPT.
                if (this.CommonUserControl)
                {
                    Win32APIS.SetParent(this.clswindow.slideHandle, IntPtr.Zero);
                }
                else
                {
                    Win32APIS.SetParent(teach_mainwindow.preparteLessonBtn.windHandle, IntPtr.Zero);
                }
                if (!open_flag)
                {
                    Win32APIS.ShowWindowAsync((IntPtr)HWnd, 1);
                    Win32APIS.ShowWindowAsync(Handle, 1);
                    // appid is refreshed from the login session so the switch below picks the URL
                    // base for the signed-in app.
                    appid = Login.DsAuthSess.appId;
                    // The path is built under the base directory and backslashes turned into
                    // forward slashes; a base directory of C:\App\ gives C:/App//logs.
                    string path = AppDomain.CurrentDomain.BaseDirectory + "\\logs";
                    path = path.Replace("\\", "/");
                    // Both branches call ShowPPTFromEvreDor with the same URL for each appid; only
                    // the branch where the directory exists also collapses this window afterwards.
                    if (Directory.Exists(path) == false)
                    {
                        switch (appid)
                        {
                            // Each of the three app id constants maps to its own base URL and
                            // suffix; any other id falls to strTeachURLInit plus
                            // project/diy_project/.
                            case DsAuthSess.onlineClassAppId:
                                this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strClassQualityRedirectURL + "diy_project/");
                                break;
                            case DsAuthSess.vBoardAppId:
                                this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strVBoardUploadURL + "project/");
                                break;
                            case DsAuthSess.exctiveMeetingAppId:
                                this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strExctiveMeetingURL + "project/diy_project/");
                                break;
                            default:
                                this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strTeachURLInit + "project/diy_project/");
                                break;
                        }

                    }
                    else
                    {
                        switch (appid)
                        {
                            case DsAuthSess.onlineClassAppId:
                                this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strClassQualityRedirectURL + "diy_project/");
                                break;
                            case DsAuthSess.vBoardAppId:
                                this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strVBoardUploadURL + "project/");
                                break;
                            case DsAuthSess.exctiveMeetingAppId:
                                this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strExctiveMeetingURL + "project/diy_project/");
                                break;
                            default:
                                this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strTeachURLInit + "project/diy_project/");
                                break;
                        }
                        // ShowPPTFromEvreDor uses Invoke on this same dispatcher thread, so its
                        // browser rebuild has already executed when the window collapses.
                        this.Visibility = Visibility.Collapsed;
                    }
                }
                // Reset on every call, whether or not open_flag skipped the reload.
                this.open_close_flag = false;
            });
        }

        /// <summary>
        /// Runs the same sequence as ResetWindowFromTeachingForBK: release the embedded host, and
        /// when open_flag is false show this window, reload the project list for appid and collapse
        /// the window if the logs directory exists. The inner braces only scope the locals.
        /// </summary>
        public void ResetWindowFromTeaching()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                teach_mainwindow.flag = false;
                if (this.CommonUserControl)
                {
                    Win32APIS.SetParent(this.clswindow.slideHandle, IntPtr.Zero);
                }
                else
                {
                    Win32APIS.SetParent(teach_mainwindow.preparteLessonBtn.windHandle, IntPtr.Zero);
                }
                if (!open_flag)
                {
                    Win32APIS.ShowWindowAsync((IntPtr)HWnd, 1);
                    Win32APIS.ShowWindowAsync(Handle, 1);
                    {
                        appid = Login.DsAuthSess.appId;
                        string path = AppDomain.CurrentDomain.BaseDirectory + "\\logs";
                        path = path.Replace("\\", "/");
                        // Directory.Exists decides only whether the window is collapsed after the
                        // reload; the URL chosen is the same either way.
                        if (Directory.Exists(path) == false)
                        {
                            switch (appid)
                            {
                                case DsAuthSess.onlineClassAppId:
                                    this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strClassQualityRedirectURL + "diy_project/");
                                    break;
                                case DsAuthSess.vBoardAppId:
                                    this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strVBoardUploadURL + "project/");
                                    break;
                                case DsAuthSess.exctiveMeetingAppId:
                                    this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strExctiveMeetingURL + "project/diy_project/");
                                    break;
                                default:
                                    this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strTeachURLInit + "project/diy_project/");
                                    break;
                            }
                        }
                        else
                        {
                            switch (appid)
                            {
                                case DsAuthSess.onlineClassAppId:
                                    this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strClassQualityRedirectURL + "diy_project/");
                                    break;
                                case DsAuthSess.vBoardAppId:
                                    this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strVBoardUploadURL + "project/");
                                    break;
                                case DsAuthSess.exctiveMeetingAppId:
                                    this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strExctiveMeetingURL + "project/diy_project/");
                                    break;
                                default:
                                    this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strTeachURLInit + "project/diy_project/");
                                    break;
                            }
                            this.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                // Cleared on every call, so the next open/close cycle starts from false.
                this.open_close_flag = false;
            });
        }

        /// <summary>
        /// Starts a looping slide show over slides 1 to Slides.Count that advances by slide
        /// timings, then jumps to _startindex, passing msoTrue as GotoSlide's second argument, and
        /// sets an arrow pointer. Errors, such as an index outside the deck, are logged.
        /// </summary>
        public void ShowCurrentPPT(int _startindex, int _endindex, Presentation _pres)
        {
            try
            {
                // The settings are written before Run, which starts the show with whatever values
                // are set at that moment.
                SlideShowSettings unnamed = _pres.SlideShowSettings;
                {
                    unnamed.ShowWithAnimation = MsoTriState.msoTrue;
                    unnamed.StartingSlide = 1;
                    // With a 12-slide deck the range is 1 to 12; _startindex only affects the
                    // slide jumped to after Run.
                    unnamed.EndingSlide = _pres.Slides.Count;
                    unnamed.RangeType = PpSlideShowRangeType.ppShowSlideRange;
                    unnamed.AdvanceMode = PpSlideShowAdvanceMode.ppSlideShowUseSlideTimings;
                    // LoopUntilStopped keeps the show running past the last slide instead of
                    // ending it.
                    unnamed.LoopUntilStopped = MsoTriState.msoTrue;
                }
                unnamed.Run();
                // SlideShowWindow exists only once Run has started the show, so this jump must
                // follow Run.
                _pres.SlideShowWindow.View.GotoSlide(_startindex, MsoTriState.msoTrue);
                _pres.SlideShowWindow.View.PointerType = PpSlideShowPointerType.ppSlideShowPointerArrow;
            }
            catch (Exception ex)
            {
                InfoLog.write("Excuting PPT-----ShowCurrentPPT-----" + ex.Message);
            }
        }

        /// <summary>
        /// Overwrites the teaching window's whole extended style with WS_EX_TOOLWINDOW, which keeps
        /// it off the taskbar; because SetWindowLong replaces the value, other extended style bits
        /// set before are cleared.
        /// </summary>
        public void HiddenWindowInTaskWindow()
        {
            try
            {
                if (teach_mainwindow != null)
                {
                    SetWindowLong(teach_mainwindow.Handle, GWL_EXSTYLE, (IntPtr)WS_EX_TOOLWINDOW);
                }
            }
            catch (Exception ex) {
                InfoLog.write("Excuting ShowPPTFromEvreDor-----HiddenWindowInTaskWindow-----" + ex.Message);
            }
        }

        /// <summary>
        /// Hides both the slide show window and the first document window of the current
        /// presentation when pptStartOREnd casts to 0. PowerPoint's Windows collection is 1-based,
        /// so Windows[1] is the first window. A non-PPT control makes unnamed null and the
        /// resulting exception is logged.
        /// </summary>
        public void HiddenPptInTaskWindow()
        {
            if (tab != null && tab.cur_control != null)
            {
                try
                {
                    if ((int)ObvoTor.StaticVariableEnum.pptStartOREnd == 0)
                    {
                        PPTUserControl unnamed = tab.cur_control as PPTUserControl;
                        {
                            // Command value 0 here is undone by command value 1 in
                            // VisiblePptInTaskWindow.
                            ShowWindow((IntPtr)unnamed.Pres.SlideShowWindow.HWND, (uint)0);
                            ShowWindow((IntPtr)unnamed.Pres.Windows[1].HWND, (uint)0);
                        }
                    }
                }
                catch (Exception ex) {
                    InfoLog.write("Excuting ShowPPTFromEvreDor-----HiddenPptInTaskWindow-----" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Counterpart to HiddenPptInTaskWindow: shows the same two windows with command 1 and,
        /// when flag is true (the default), also posts command 3 to the document window and
        /// activates it. Passing false only reverses the hide, without activating.
        /// </summary>
        public void VisiblePptInTaskWindow(bool flag = true)
        {
            if (tab != null && tab.cur_control != null)
            {
                try
                {
                    if ((int)ObvoTor.StaticVariableEnum.pptStartOREnd == 0)
                    {
                        PPTUserControl unnamed = tab.cur_control as PPTUserControl;
                        {
                            ShowWindow((IntPtr)unnamed.Pres.SlideShowWindow.HWND, (uint)1);
                            ShowWindow((IntPtr)unnamed.Pres.Windows[1].HWND, (uint)1);

                            if (flag)
                            {
                                Win32APIS.ShowWindowAsync((IntPtr)unnamed.Pres.Windows[1].HWND, (int)3);

                                unnamed.Pres.Windows[1].Activate();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The log label names HiddenPptInTaskWindow, so failures here appear under
                    // that name.
                    InfoLog.write("Excuting ShowPPTFromEvreDor-----HiddenPptInTaskWindow-----" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens the courseware popup around the shared lession_broswer, creating it with strSCURL
        /// on first use and reusing it afterwards. Nothing opens unless LoginCheck succeeds, so a
        /// cancelled or failed login returns here.
        /// </summary>
        private void Source_btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.LoginCheck() == false)
                {
                    return;
                }
                // IsOpen follows popup_classbegin's state, not popup_source's own: popup_source
                // opens when popup_classbegin is closed and closes when it is open.
                popup_source.IsOpen = !popup_classbegin.IsOpen;
                // The offset is half the window width minus 590; a 1920-wide window gives 960 -
                // 590 = 370.
                popup_source.VerticalOffset = this.Width / 2 - 590;
                this.grid_broswer.Height = 590;
                // Clearing the panel removes whatever browser was shown; lession_broswer is
                // re-added below only if it is not already a child.
                this.sp_broswer.Children.Clear();
                if (lession_broswer == null)
                {
                    lession_broswer = new DSCEFControl();
                    lession_broswer.UCFrameLoadEnd += Lession_broswer_EndLoad;
                    lession_broswer.URL = StaticURL.strSCURL;
                }
                else
                {
                    // Removing before adding keeps exactly one Lession_broswer_EndLoad
                    // subscription no matter how often the button is clicked.
                    lession_broswer.UCFrameLoadEnd -= Lession_broswer_EndLoad;
                    lession_broswer.UCFrameLoadEnd += Lession_broswer_EndLoad;
                }
                rd0.Height = new GridLength(30);
                sp_lb.Visibility = Visibility.Visible;
                lession_broswer.Width = 1050;
                lession_broswer.Height = 560;
                lb_title.Content = "课件扩展区";
                // strURLType records what the browser last showed; the URL is loaded only when
                // that was not 课件, so repeated clicks do not reload the page.
                if (!strURLType.Equals("课件"))
                {
                    string v = ObvoTor.StaticURL.strSCURL;
                    lession_broswer.LoadURL(v);
                }
                lession_broswer.Visibility = Visibility.Visible;
                if (!this.sp_broswer.Children.Contains(lession_broswer))
                {
                    this.sp_broswer.Children.Add(lession_broswer);
                }
                // Marks the browser as showing courseware for the check above on the next click.
                strURLType = "课件";
            }
            catch (Exception ex)
            {
                InfoLog.write("Excuting PelleMexWindow-----Source_btn_Click-----" + ex.Message);
            }
        }

        /// <summary>
        /// Replaces the embedded project browser with a new DSCEFControl pointed at path, after
        /// closing and clearing every control in tab; the temp directory is cleared afterwards. A
        /// null or empty path takes a separate branch queued with BeginInvoke that builds the
        /// browser, loads the path and also shows a DSFloatingMenu owned by this window; a
        /// non-empty path runs synchronously with Invoke.
        /// </summary>
        public void ShowPPTFromEvreDor(string path)
        {
            try
            {
                InfoLog.write(path);
                if (string.IsNullOrEmpty(path))
                {
                    InfoLog.write("ShowPPTFromEvreDor 路径参数为空");
                    // BeginInvoke returns at once, so the early return below happens before this
                    // delegate runs.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate ()
                    {
                        // Dropping the reference and clearing the panel remove the previous
                        // browser from view before a replacement is built.
                        this.ppt_broswer = null;
                        tab.cur_control = null;
                        this.sp_broswer.Children.Clear();
                        this.ppt_broswer = new DSCEFControl();
                        // A fresh download handler is built around each new browser and attached
                        // before any page loads.
                        DSPprep_ppt_broswer_Download ppt_broswer_Download = new DSPprep_ppt_broswer_Download(this.ppt_broswer);
                        this.ppt_broswer.DownloadHandler = ppt_broswer_Download;
                        ppt_broswer.LoadURL(path);
                        this.ppt_broswer.UCFrameLoadEnd += Ppt_broswer_EndLoad;
                        //添加页面加载结束的处理事件
                        this.sp_broswer.Children.Add(ppt_broswer);
                        // A floating menu is created and shown as an owned, non-taskbar window on
                        // each empty-path call.
                        DSFloatingMenu floatingr = new DSFloatingMenu();
                        floatingr.ShowInTaskbar = false;
                        floatingr.Owner = this;
                        floatingr.Show();

                    }));
                    return;
                }
                InfoLog.write("ShowPPTFromEvreDor 路径：");
                // Invoke runs the rebuild before this method returns, so callers that collapse the
                // window right after, such as ResetWindowFromTeaching, do so once the new browser
                // is in place.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate ()
                {
                    this.ppt_broswer = null;
                    // cur_control is set before tab's null check below, so a null tab throws here
                    // and the whole rebuild is logged by the outer catch.
                    tab.cur_control = null;
                    this.sp_broswer.Children.Clear();
                    if (tab != null)
                    {
                        // Controls are closed first, then tab.Clear runs in its own try so a
                        // failure closing the PPT document does not stop the new browser from
                        // being created.
                        tab.CloseALLControl();
                        try
                        {
                            tab.Clear();
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("关闭PPT文档异常:" + ex.Message);

                        }
                    }
                    this.ppt_broswer = new DSCEFControl();
                    DSPprep_ppt_broswer_Download ppt_broswer_Download = new DSPprep_ppt_broswer_Download(this.ppt_broswer);
                    this.ppt_broswer.DownloadHandler = ppt_broswer_Download;
                    // The load-end handler is attached before LoadURL so Ppt_broswer_EndLoad sees
                    // the first load.
                    ppt_broswer.UCFrameLoadEnd += Ppt_broswer_EndLoad;
                    //添加页面加载结束的处理事件
                    this.sp_broswer.Children.Add(ppt_broswer);
                    ppt_broswer.LoadURL(path);
                    try
                    {
                        // Temp cleanup runs last and its failure is only logged; the browser is
                        // already loading.
                        tab.ClearTempDirectory();
                    }
                    catch (Exception ex2)
                    {
                        InfoLog.write("清理缓存文件异常:" + ex2.Message);
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("ShowPPTFromEvreDor异常:" + ex.Message);
            }
        }


        /// <summary>
        /// Returns embedded PowerPoint windows to the desktop, releases the PowerPoint COM
        /// application and hides this window. After CloseALLControlFromOpenType, each
        /// PPTUserControl left in tab.list_Control is shown, reparented to the desktop and given
        /// back tab.pre_old_style. If the list is then empty, Presentations and pptApp are released
        /// and a process whose name contains wppt is killed; otherwise the application window is
        /// restyled, detached and released without killing any process.
        /// </summary>
        public void ReleaseOffice()
        {
            try
            {
                if (tab != null)
                {
                    CloseALLControlFromOpenType();
                    // Per-control failures are swallowed so one window that cannot be restored
                    // does not stop the rest.
                    foreach (UserControl uc in tab.list_Control)
                    {
                        if (uc is PPTUserControl)
                        {
                            PPTUserControl ppt = uc as PPTUserControl;
                            try
                            {
                                ShowWindow(ppt.Pres_HWND, (uint)1);
                                SetParent(ppt.Pres_HWND, GetDesktopWindow());
                                SetWindowLong(ppt.Pres_HWND, GWL_STYLE, (IntPtr)tab.pre_old_style);
                                StaticFunctionHelper.ToChange(ppt.Pres_HWND, true);
                            }
                            catch
                            { }
                        }
                    }
                    // An empty list selects the full shutdown path; any remaining control keeps
                    // the application process running.
                    if (tab.list_Control.Count == 0)
                    {
                        try
                        {
                            // GC.Collect runs before the final release so unreferenced runtime
                            // wrappers of PowerPoint objects can be collected first.
                            GC.Collect();
                            Marshal.FinalReleaseComObject(tab.pptApp.Presentations);

                            // bClearSelf starts true and is only ever assigned true, so the
                            // process search below runs on this path whatever SendMessage returns.
                            bool bClearSelf = true;
                            int nRet = 0;
                            try
                            {
                                // The result of SendMessage with message 0x0010 is stored in nRet;
                                // a throw is logged and treated as 0.
                                nRet = SendMessage((int)tab.pptApp.HWND, 0x0010, 0, 0);
                            }
                            catch (Exception ex)
                            {
                                InfoLog.write("该pptapp调用SendMessage方法出现异常：" + ex.Message);
                                nRet = 0;
                            }
                            if (nRet == 0)
                            {
                                bClearSelf = true;
                            }

                            // ReleaseComObject followed by FinalReleaseComObject drops the runtime
                            // wrapper's reference count for pptApp to zero.
                            Marshal.ReleaseComObject(tab.pptApp);
                            Marshal.FinalReleaseComObject(tab.pptApp);

                            if (bClearSelf || tab.open_close_flag)
                            {
                                // Only the first process whose lowercased name contains wppt is
                                // killed and the loop stops; with no match nothing is killed.
                                Process[] myproc = Process.GetProcesses();
                                for (int i = 0; i < myproc.Length; i++)
                                {
                                    if (myproc[i].ProcessName.ToLower().Contains("wppt"))
                                    {
                                        InfoLog.write("重新搜索，找到PowerPoint.exe 进程");
                                        myproc[i].Kill();
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // If any release step throws, the same search and kill runs as a
                            // fallback, with its own errors swallowed.
                            InfoLog.write("重新搜索，找到PowerPoint.exe 进程" + ex.Message + "StackTrace:" + ex.StackTrace);
                            try
                            {
                                Process[] myproc = Process.GetProcesses();
                                for (int i = 0; i < myproc.Length; i++)
                                {
                                    if (myproc[i].ProcessName.ToLower().Contains("wppt"))
                                    {
                                        InfoLog.write("重新搜索，找到PowerPoint.exe 进程");
                                        myproc[i].Kill();
                                        break;
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }
                    else
                    {
                        // With controls remaining, the application window is shown, moved under
                        // the desktop and given extra style bits before events are detached and
                        // the COM object released; no process is killed on this path.
                        ShowWindow((IntPtr)tab.pptApp.HWND, (uint)1);
                        SetParent((IntPtr)tab.pptApp.HWND, GetDesktopWindow());
                        // Each step ORs bits into the current style and none clears any, so bits
                        // already set stay set.
                        uint window_style = (uint)GetWindowLong((IntPtr)tab.pptApp.HWND, GWL_STYLE);
                        window_style = (uint)(window_style | 0x00040000u);
                        window_style = (uint)(window_style | 0x80880000u);
                        window_style = (uint)(window_style | 0x00040000u);
                        window_style = (uint)(window_style | 0x00000100u);
                        window_style = (uint)(window_style | 0x00C00000u);
                        window_style = (uint)(window_style | (uint)WS_EX_TOOLWINDOW);
                        window_style = (uint)(window_style | 0x00010000u);
                        window_style = (uint)(window_style | 0x00020000u);
                        Win32APIS.SetWindowLong((IntPtr)tab.pptApp.HWND, GWL_STYLE, (int)window_style);
                        // Event handlers are detached from pptApp before the COM object is
                        // released.
                        tab.RemoveEvents();
                        Marshal.ReleaseComObject(tab.pptApp);
                        Marshal.FinalReleaseComObject(tab.pptApp);

                    }
                }
                // Hidden keeps the window's layout space, unlike Collapsed used elsewhere; it is
                // skipped when an exception escapes to the catch below.
                this.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                InfoLog.write("Excuting PelleMexWindow-----ReleaseOffice-----" + ex.Message + "StackTrace:" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Queues, on the UI thread, closing every control in tab and opening the DSEK file at path
        /// with appandstr. The method returns before the file opens, so its catch only sees
        /// failures to queue; errors inside the delegate do not reach it.
        /// </summary>
        public void ShowDsekFromEvreDor(string path, string appandstr)
        {
            try
            {
                InfoLog.write("ShowDsekFromEvreDor：" + path);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    tab.CloseALLControl();
                    this.OpenDSEKFile(path, appandstr);
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("ShowDsekFromEvreDor接口打开Dsek文件异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Records in the static s_preparetype_enum whether this window is visible: PPT_AND_TEACH
        /// when IsWindowVisible is true for Handle, TEACHWINDOW otherwise. Window_IsVisibleChanged
        /// reads it to choose between showing and activating this window and calling SetWindowLong
        /// on HWnd with index -8 and Handle.
        /// </summary>
        public void SetPPTVisibleState()
        {
            try
            {
                if (Win32APIS.IsWindowVisible(this.Handle))
                {
                    ObvoTor.StaticVariableEnum.s_preparetype_enum = PrepareType.PPT_AND_TEACH;
                }
                else
                {
                    ObvoTor.StaticVariableEnum.s_preparetype_enum = PrepareType.TEACHWINDOW;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Excuting PelleMexWindow-----SetPPTVisibleState-----" + ex.Message);
            }
        }

        /// <summary>
        /// Queues initialisation of the teaching window for the current appid and starts the class
        /// with DSMainBeginTeachClass(true); a failure there is logged and shown in a modal alert.
        /// GlobalInit sits outside the try, so its exception escapes the delegate. The shared
        /// PreLessonAssistantHelper is then created once, with its startup callback wired before
        /// Start so a result reported during Start reaches the handler.
        /// </summary>
        public void GreateTeachingWindow()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                appid = Login.DsAuthSess.appId;
                this.teach_mainwindow.GlobalInit(appid);
                try
                {
                    this.teach_mainwindow.DSMainBeginTeachClass(true);
                }
                catch (Exception ex)
                {
                    InfoLog.write("GreateTeachingWindow接口打开课堂失败:" + ex.Message);
                    DsAlertWindow dsAlertWindow = new DsAlertWindow("提示", "启动失败，请重启", "确定");
                    dsAlertWindow.ShowDialog();
                }

                //预先教学助手对象尽早初始化
                if (BaseHelper.PreLessonAssistantHelper == null)
                {
                    BaseHelper.PreLessonAssistantHelper = new PreLessonAssistantHelper();
                    BaseHelper.PreLessonAssistantHelper.StartUpEventHandler = PreLessonAssistantHandler_StartUpEventHandler;
                    BaseHelper.PreLessonAssistantHelper.Start();
                    DSLManager manager = RalvaRia.SingleCase.GlobalCase.dslManager;
                }
            }
            );
        }

        //预先教学助手启动回调
        private void PreLessonAssistantHandler_StartUpEventHandler(bool success)
        {
            // Only a failed start produces feedback, as a modal alert that blocks until dismissed;
            // success is silent.
            if (!success)
            {
                DsAlertWindow dsAlertWindow = new DsAlertWindow("提示", "预先教学助手启动异常", "确定");
                dsAlertWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Centres the teaching window horizontally on the primary screen at a third of its height,
        /// shows it, then makes this window visible and posts show commands to HWnd and Handle.
        /// </summary>
        public void VisibleTeachingWindowAPI()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                if (this.teach_mainwindow != null)
                {
                    // With FullPrimaryScreenWidth 1920, FullPrimaryScreenHeight 1050 and a
                    // 1000-wide window, Left is 960 - 500 = 460 and Top is 350.
                    teach_mainwindow.Left = SystemParameters.FullPrimaryScreenWidth / 2 - teach_mainwindow.Width / 2;
                    teach_mainwindow.Top = SystemParameters.FullPrimaryScreenHeight / 3;
                    teach_mainwindow.Show();
                }
                // Logged even when teach_mainwindow is null and nothing was shown.
                InfoLog.write("VisibleTeachingWindowAPI Successed.");
                this.Visibility = Visibility.Visible;
                Win32APIS.ShowWindowAsync((IntPtr)HWnd, 1);
                Win32APIS.ShowWindowAsync(Handle, 1);
            });
        }

        /// <summary>
        /// Parameterless overload: queues detaching the embedded host chosen by CommonUserControl,
        /// showing HWnd and Handle, reloading the project list for the current appid and collapsing
        /// this window. Unlike the ResetWindowFromTeaching methods it has no open_flag or
        /// logs-directory check, leaves teach_mainwindow.flag and open_close_flag untouched, and
        /// returns before the work runs.
        /// </summary>
        public void ShowPPTFromEvreDor()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {                
                if (CommonUserControl)
                {
                    Win32APIS.SetParent(clswindow.slideHandle, IntPtr.Zero);
                }
                else
                {
                    Win32APIS.SetParent(teach_mainwindow.preparteLessonBtn.windHandle, IntPtr.Zero);
                }
                Win32APIS.ShowWindowAsync((IntPtr)HWnd, 1);
                Win32APIS.ShowWindowAsync(Handle, 1);
                appid = Login.DsAuthSess.appId;
                switch (appid)
                {
                    case DsAuthSess.onlineClassAppId:
                        this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strClassQualityRedirectURL + "diy_project/");
                        break;
                    case DsAuthSess.vBoardAppId:
                        this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strVBoardUploadURL + "project/");
                        break;
                    case DsAuthSess.exctiveMeetingAppId:
                        this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strExctiveMeetingURL + "project/diy_project/");
                        break;
                    default:
                        this.ShowPPTFromEvreDor(ObvoTor.StaticURL.strTeachURLInit + "project/diy_project/");
                        break;
                }
                // The reload above used Invoke on this same dispatcher thread, so the browser has
                // been rebuilt by the time the window collapses.
                this.Visibility = Visibility.Collapsed;
            });
        }


        /// <summary>
        /// Returns true at once if the static login flag is set; otherwise shows a modal LoginWin
        /// centred on this window and returns whether that login succeeded. On success the teacher
        /// photo and name go into the header and the static flag is set so later calls skip the
        /// dialog. An exception, such as a photo string that is not a valid Uri, returns false and
        /// leaves the flag unset, since the flag is set after the photo.
        /// </summary>
        public bool LoginCheck()
        {
            bool loginSuccess = false;
            try
            {
                if (SystemConfigInfo.m_bLoginSuccess)
                {
                    return true;
                }
                LoginWin loginWindow = new LoginWin(DSClassForm.TeachingComposite) { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                loginWindow.ShowDialog();
                if (loginWindow.m_bLoginSuccess)
                {
                    this.user_img.ImageSource = new BitmapImage(new Uri(UserInfo.s_teacher_photo));
                    this.user_name.Content = UserInfo.s_person_name;
                    SystemConfigInfo.m_bLoginSuccess = true;
                    loginSuccess = true;
                }
            }
            catch (Exception ex)
            {
                loginSuccess = false;
                InfoLog.write("Excuting PelleMexWindow-----LoginCheck-----" + ex.Message);
            }
            return loginSuccess;
        }

        /// <summary>
        /// Click handler with the same dialog flow as LoginCheck but no result; it does nothing
        /// when already logged in.
        /// </summary>
        private void LoginUserClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SystemConfigInfo.m_bLoginSuccess)
                {
                    return;
                }
                LoginWin loginWindow = new LoginWin(DSClassForm.TeachingComposite) { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                loginWindow.ShowDialog();
                if (loginWindow.m_bLoginSuccess)
                {
                    this.user_img.ImageSource = new BitmapImage(new Uri(UserInfo.s_teacher_photo));
                    this.user_name.Content = UserInfo.s_person_name;
                    SystemConfigInfo.m_bLoginSuccess = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Excuting PelleMexWindow-----LoginUserClick-----" + ex.Message);
            }
        }

        private void tool_message_btn_Click(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Ends the class synchronously on the UI thread in a fixed order: clear ReturnWindow,
        /// close the teaching window with the string 下课 and closeSchoolTeach, hide its native
        /// window, release PowerPoint through ReleaseOffice, then open the index window with false.
        /// ReleaseOffice hides this window before OpenIndexWindowFromTeaching runs.
        /// </summary>
        public void ClassOver()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                this.ReturnWindow = false;
                teach_mainwindow.CloseTeachingWindow("下课");
                teach_mainwindow.closeSchoolTeach();
                // The native handle comes from the teaching window's HwndSource; when FromVisual
                // returns null, .Handle throws, and with no catch here the exception reaches the
                // caller through Invoke.
                Win32APIS.ShowWindowAsync((IntPtr)((HwndSource)PresentationSource.FromVisual(this.teach_mainwindow)).Handle, 0);
                ReleaseOffice();
                OpenIndexWindowFromTeaching(false);
            });
        }

        /// <summary>
        /// Opens the help popup; HelpButtonClick closes it again on any choice.
        /// </summary>
        private void tool_set_btn_Click(object sender, RoutedEventArgs e)
        {
            this.popup_help.IsOpen = true;
        }

        /// <summary>
        /// Dispatches on the clicked button's Tag string. 视频教程 and 意见建议 share the single HelpWindow
        /// on OwnerWindow, so the later choice reloads that same window with its own URL, while
        /// 使用手册 uses a separate HandBookWindow. 联系我们 and 关于我们 open modal dialogs owned by this
        /// window.
        /// </summary>
        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            this.popup_help.IsOpen = false;
            // sender must be a Button with a non-null Tag; otherwise the resulting exception is
            // logged by the catch.
            Button btnClick = sender as Button;
            try
            {
                string url = "";
                if (btnClick.Tag.Equals("视频教程"))
                {
                    url = StaticURL.strVideoURL;
                    // A newly created window receives its URL through strURL, while an existing
                    // one is made visible and told to load the URL directly.
                    if (OwnerWindow.helpWindow == null)
                    {
                        OwnerWindow.helpWindow = new HelpWindow();
                        OwnerWindow.helpWindow.strURL = url;
                    }
                    else
                    {
                        OwnerWindow.helpWindow.Visibility = Visibility.Visible;
                        OwnerWindow.helpWindow.LoadUrl(url);
                    }
                    OwnerWindow.helpWindow.Show();
                }
                else if (btnClick.Tag.Equals("使用手册"))
                {
                    url = StaticURL.strUseBookURL;
                    if (OwnerWindow.handbookWin == null)
                    {
                        OwnerWindow.handbookWin = new HandBookWindow();
                        OwnerWindow.handbookWin.strURL = url;
                    }
                    else
                    {
                        OwnerWindow.handbookWin.Visibility = Visibility.Visible;
                        OwnerWindow.handbookWin.LoadUrl(url);

                    }
                    OwnerWindow.handbookWin.Show();
                }
                else if (btnClick.Tag.Equals("意见建议"))
                {
                    url = StaticURL.strAdviceURL;

                    if (OwnerWindow.helpWindow == null)
                    {
                        OwnerWindow.helpWindow = new HelpWindow();
                        OwnerWindow.helpWindow.strURL = url;
                    }
                    else
                    {
                        OwnerWindow.helpWindow.Visibility = Visibility.Visible;
                        OwnerWindow.helpWindow.LoadUrl(url);
                    }
                    OwnerWindow.helpWindow.Show();
                }
                else if (btnClick.Tag.Equals("联系我们"))
                {
                    ContactUs unnamed = new ContactUs() { ShowInTaskbar = false, Owner = this };
                    unnamed.ShowDialog();
                    url = StaticURL.strCallURL;
                }
                else if (btnClick.Tag.Equals("关于我们"))
                {
                    AboutUs unnamed = new AboutUs() { ShowInTaskbar = false, Owner = this };
                    unnamed.ShowDialog();
                    url = StaticURL.strAboutURL;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Excuting PelleMexWindow-----HelpButtonClick-----" + ex.Message);
            }
        }

        /// <summary>
        /// When the source popup closes, the highlighted main button's background returns to
        /// m_transparent; with no tracked button nothing changes.
        /// </summary>
        private void PopupSourceClosed(object sender, EventArgs e)
        {
            if (this.cur_mainbtn != null)
            {
                this.cur_mainbtn.Background = this.m_transparent;
            }
        }

        /// <summary>
        /// On a change to Maximized or Normal, tab parses a local operation built from _cur_btn:
        /// with a ControlType of X the command string is LocalOperateX and the Tag text is passed
        /// as argument, then layout is refreshed. Minimizing does nothing, and a null _cur_btn or
        /// Tag throws and is logged.
        /// </summary>
        private void Window_StateChanged(object sender1, EventArgs e)
        {
            try
            {
                if (WindowState == WindowState.Maximized || WindowState == WindowState.Normal)
                {
                    tab.ParsingMessage("LocalOperate" + _cur_btn.ControlType, _cur_btn.Tag.ToString(), "", true, false);
                    this.UpdateLayout();
                }
            }
            catch (Exception ex2)
            {
                InfoLog.write("窗口状态发生改变异常：" + ex2.Message);
            }
        }

        /// <summary>
        /// Queued at Background priority, so it runs after pending higher-priority dispatcher work
        /// and reads IsVisible at that later time rather than from e. When visible, it finds the
        /// host window for the current layout and makes this window its child; with a non-zero HWnd
        /// it then positions and shows the teaching window, sets class-state strings from
        /// strClassform, m_bStateChanged and WindowState, and gives each image window the
        /// tool-window style.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart)delegate ()
            {
                try
                {
                    if (this.IsVisible)
                    {
                        bool flag = this.CommonUserControl;
                        int mcurentState = 0;
                        IntPtr ptr = IntPtr.Zero;
                        if (!flag)
                        {
                            ptr = LessWin32APIS.FindWindow(StaticVariable.DSEReconnectHWND, null);
                            // Bits are added with OR and removed with AND of the complement, so
                            // every other style bit keeps its value when written back.
                            mcurentState = LessWin32APIS.GetWindowLongA((int)(ptr), LessWin32APIS.GWL_STYLE);
                            mcurentState = (mcurentState | LessWin32APIS.WS_POPUP);
                            mcurentState = (mcurentState | LessWin32APIS.WS_VISIBLE);
                            mcurentState = (mcurentState & ~LessWin32APIS.WS_MAXIMIZEBOX);
                            mcurentState = (mcurentState & ~LessWin32APIS.WS_BORDER);
                            mcurentState = (mcurentState & ~LessWin32APIS.WS_IMEMODE);
                            LessWin32APIS.SetWindowLong((IntPtr)(ptr), LessWin32APIS.GWL_STYLE, mcurentState);
                            // The restyled host is made topmost without moving, resizing or
                            // activating it.
                            LessWin32APIS.SetWindowPos(ptr.ToInt32(), LessWin32APIS.HWND_TOPMOST, 0, 0, 0, 0, LessWin32APIS.SWP_NOMOVE | LessWin32APIS.SWP_NOSIZE | LessWin32APIS.SWP_NOACTIVATE);
                        }
                        else
                        {
                            // The screenClass host is made topmost without moving or resizing; it
                            // is not restyled, and SWP_NOACTIVATE is not passed.
                            ptr = LessWin32APIS.FindWindow("screenClass", null);
                            //置顶窗口
                            LessWin32APIS.SetWindowPos(ptr.ToInt32(), LessWin32APIS.HWND_TOPMOST, 0, 0, 0, 0, LessWin32APIS.SWP_NOMOVE | LessWin32APIS.SWP_NOSIZE);
                        }
                        // Reparenting happens whenever the window is visible; if FindWindow
                        // returned zero, this window is made top-level instead.
                        LessWin32APIS.SetParent(this.Handle, ptr);
                        ObvoTorBaseInfo obvoTorBase = new ObvoTorBaseInfo();
                        // A zero HWnd skips all teaching-window handling and the image loop.
                        if (this.HWnd != 0)
                        {
                            // This second IsVisible check chooses between the show path, which
                            // ends in return, and the teardown path that follows it.
                            if (this.IsVisible == true)
                            {
                                // HWnd gets the tool-window extended style ORed in, keeping it off
                                // the taskbar, before it is shown.
                                LessWin32APIS.SetWindowLong(this.HWnd, LessWin32APIS.GWL_EXSTYLE, (LessWin32APIS.GetWindowLong(this.HWnd, LessWin32APIS.GWL_EXSTYLE) | LessWin32APIS.WS_EX_TOOLWINDOW));
                                LessWin32APIS.ShowWindowAsync((int)(this.HWnd), 3);
                                if (ObvoTor.StaticVariableEnum.s_preparetype_enum == PrepareType.PPT_AND_TEACH)
                                {
                                    LessWin32APIS.ShowWindowAsync((int)(Handle.ToInt32()), 3);
                                    LessWin32APIS.SetActiveWindow(this.Handle);
                                }
                                else
                                {
                                    LessWin32APIS.SetWindowLong(this.HWnd, -8, Handle.ToInt32());
                                }
                                // The 35 offset scales by WorkArea height over
                                // FullPrimaryScreenHeight; with width 1920 and both heights 1040,
                                // Left is (1920 - 1210) / 2 - 35 = 320.
                                teach_mainwindow.Left = (SystemParameters.FullPrimaryScreenWidth - 1210) / 2 - 35 * SystemParameters.WorkArea.Height / SystemParameters.FullPrimaryScreenHeight;
                                teach_mainwindow.Top = 0;
                                teach_mainwindow.Topmost = true;
                                teach_mainwindow.IsToolbarButtonInvoke = true;
                                // torestore records whether the teaching window was minimized
                                // before it is shown normally, and later picks between showing it
                                // minimized or restored.
                                torestore = Win32APIS.IsIconic((IntPtr)teach_mainwindow.windHandle);
                                Win32APIS.ShowWindowAsync((IntPtr)teach_mainwindow.windHandle, (int)ShowWindowCommands.SW_SHOWNORMAL);
                                obvoTorBase.g_strClassState = "Begin";

                                // strClassform equal to class takes priority over m_bStateChanged;
                                // this branch queues a Restore then Minimize of the teaching
                                // window and marks the state Over.
                                if (strClassform == "class")
                                {

                                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart)delegate ()
                                    {
                                        obvoTorBase.g_strClassState = "Over";
                                        teach_mainwindow.Restore();
                                        teach_mainwindow.Minimize();
                                    });
                                }
                                else if (m_bStateChanged == true)
                                {
                                    // With m_bStateChanged set and this window Normal, the
                                    // teaching window is moved in z-order with insert-after value
                                    // 1, this window is minimized, the flag cleared, and the
                                    // method returns before the image loop runs.
                                    if (this.WindowState == WindowState.Normal)
                                    {
                                        Win32APIS.SetWindowPos((IntPtr)teach_mainwindow.windHandle, (IntPtr)1, 0, 0, 0, 0, (int)(SetWindowPosFlags.SWP_NOACTIVATE | SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOSIZE));
                                        this.WindowState = WindowState.Minimized;
                                        obvoTorBase.g_strMainWindowSize = "normal";
                                        obvoTorBase.g_strClassState = "Over";
                                        m_bStateChanged = false;
                                        return;
                                    }
                                    else
                                    {
                                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart)delegate ()
                                        {
                                            obvoTorBase.g_strClassState = "Over";
                                            teach_mainwindow.Restore();
                                            teach_mainwindow.Minimize();
                                        });
                                    }
                                }
                                else
                                {
                                    // Default path: state becomes finish and Restore(true) is
                                    // queued; that queued call runs only after this delegate ends,
                                    // so it follows the ShowWindowAsync and SetActiveWindow calls
                                    // below, which use torestore to show the teaching window
                                    // minimized or restored.
                                    if (this.WindowState == WindowState.Normal)
                                    {
                                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart)delegate ()
                                        {
                                            Win32APIS.SetWindowPos((IntPtr)teach_mainwindow.windHandle, (IntPtr)1, 0, 0, 0, 0, (int)(SetWindowPosFlags.SWP_NOACTIVATE | SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOSIZE));
                                         
                                        });                                       

                                        obvoTorBase.g_strMainWindowSize = "normal";
                                    }
                                    obvoTorBase.g_strClassState = "finish";
                                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (ThreadStart)delegate ()
                                    {
                                        teach_mainwindow.Restore(true);
                                    });
                                    Win32APIS.ShowWindowAsync((IntPtr)teach_mainwindow.windHandle, torestore ? (int)ShowWindowCommands.SW_SHOWMINIMIZED : (int)ShowWindowCommands.SW_RESTORE);
                                    Win32APIS.SetActiveWindow((IntPtr)teach_mainwindow.windHandle);
                                }
                                // Each image window in item_ImageSet gets the tool-window extended
                                // style and is shown with command 3.
                                foreach (DSControl.Image img in tab.item_ImageSet.Values)
                                {
                                    LessWin32APIS.SetWindowLong((IntPtr)img.HWND, LessWin32APIS.GWL_EXSTYLE, (LessWin32APIS.GetWindowLong((IntPtr)img.HWND, LessWin32APIS.GWL_EXSTYLE) | LessWin32APIS.WS_EX_TOOLWINDOW));
                                    LessWin32APIS.ShowWindowAsync(img.HWND, 3);
                                }
                                return;
                            }
                            // Teardown path: closeTeach clears ReturnWindow, state becomes finish,
                            // the teaching window is hidden (given the tool-window style first for
                            // a local app), this window's first child is restyled and hidden, HWnd
                            // is hidden, content cleared and this window detached and hidden.
                            if (closeTeach) { ReturnWindow = false; }

                            obvoTorBase.g_strClassState = "finish";
                            if (StaticVariable.isLocalApp)
                            {
                                LessWin32APIS.SetWindowLong((IntPtr)teach_mainwindow.windHandle, LessWin32APIS.GWL_EXSTYLE, (LessWin32APIS.GetWindowLong((IntPtr)teach_mainwindow.windHandle, LessWin32APIS.GWL_EXSTYLE) | LessWin32APIS.WS_EX_TOOLWINDOW));
                                LessWin32APIS.SetWindowPos((IntPtr)teach_mainwindow.windHandle, (IntPtr)0, 0, 0, 0, 0, (int)(SetWindowPosFlags.SWP_HIDEWINDOW | SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOSIZE | SetWindowPosFlags.SWP_NOACTIVATE));
                                teach_mainwindow.Hide();
                            }
                            else
                            {
                                Win32APIS.ShowWindowAsync((int)teach_mainwindow.windHandle, 0);
                            }

                            // GetWindow with GW_CHILD returns the first child handle or 0, so the
                            // block runs only when a child exists; the same child is looked up
                            // again for each call.
                            if (LessWin32APIS.GetWindow((int)this.Handle, LessWin32APIS.GW_CHILD) > 0)
                            {
                                LessWin32APIS.SetWindowLong((int)(LessWin32APIS.GetWindow((int)this.Handle, LessWin32APIS.GW_CHILD)), -20, (LessWin32APIS.GetWindowLong((int)(LessWin32APIS.GetWindow((int)this.Handle, LessWin32APIS.GW_CHILD)), -20) | LessWin32APIS.WS_EX_TOOLWINDOW));

                                LessWin32APIS.ShowWindowAsync((int)(LessWin32APIS.GetWindow((int)this.Handle, LessWin32APIS.GW_CHILD)), 0);
                            }

                            LessWin32APIS.ShowWindowAsync(this.HWnd, 0);

                            // ClearAll is called as an event handler with null sender and
                            // arguments.
                            this.ClearAll(null, null);
                            // A zero parent makes this window top-level again before it is hidden.
                            LessWin32APIS.SetParent(this.Handle, (IntPtr)0);
                            LessWin32APIS.ShowWindowAsync((int)(this.Handle), 0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure inside the queued delegate is logged with its stack trace; since
                    // it runs through BeginInvoke, nothing propagates back to the event source.
                    InfoLog.write("Window_IsVisibleChanged报错" + ex.Message + ex.StackTrace);
                }
            });
        }
        #endregion

    }




}
