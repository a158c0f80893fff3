/*
 * A WPF window that runs either a minutes:seconds countdown or an hours:minutes:seconds count-up,
 * with three layouts: normal, shrunk and full screen. A System.Threading.Timer calls DetectionDisk
 * once a second while running. DetectionDisk moves onto the UI thread and either borrows down the
 * four countdown digit bytes or rolls the stopwatch bytes up, then writes them to the labels.
 * Those byte fields, the digit labels and the flags m_istimerstart, m_iscountdown, m_isminwindow
 * and m_ismaxwindow are shared by every handler, so each reset path stops both timers before it
 * rewrites digits or layout. User actions are also sent through MQTTTool. UsingTimer,
 * SetTimerContent, SetFullScreen and StartOrPause let other code drive the window, and a countdown
 * started by UsingTimer closes the window and raises CountdownOverBtnEvent when it ends.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObteRix;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Resources;
using System.ComponentModel;
using RalvaRia.CalteLio.Tools.NetTools;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// TimerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TimerWindow : Window
    {
        #region 变量
        //关闭委托
        public delegate void ClickCloseDelegate();
        //关闭事件
        public event ClickCloseDelegate ClickCloseEvent;
        //倒计时结束
        public delegate void CountdownOverBtnDelegate();
        //倒计时结束事件
        public event CountdownOverBtnDelegate CountdownOverBtnEvent;
        //拖动时记录的鼠标位置
        System.Drawing.Point m_tOldPoint;
        /// <summary>
        /// The old point is the cursor position at the last drag step and the new point is the one
        /// just read. Both come from System.Windows.Forms.Control.MousePosition, and their
        /// difference is added straight to Top and Left.
        /// </summary>
        System.Drawing.Point m_tNewPoint;
        //透明刷
        SolidColorBrush m_transparent = new SolidColorBrush(Colors.Transparent);
        //白刷
        SolidColorBrush m_write = new SolidColorBrush(Colors.White);
        //低红色刷
        SolidColorBrush m_lowred = new SolidColorBrush(Color.FromArgb(255, 239, 117, 138));
        //红色刷
        SolidColorBrush m_red = new SolidColorBrush(Colors.Red);
        //蓝色刷
        SolidColorBrush m_blue = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
        //灰黑色刷
        SolidColorBrush m_black = new SolidColorBrush(Colors.Black);
        //用来计时定时器/计数定时器
        private byte m_timersecond;
        /// <summary>
        /// Stopwatch parts are written only by DetectionDisk and TimerReset. Seconds roll into
        /// minutes at 60, minutes roll into hours at 60, and TimerReset sets all three back to
        /// zero.
        /// </summary>
        private byte m_timerminute;
        private byte m_timerhour;
        //倒计时定时器
        private byte m_countdownonesecond;
        /// <summary>
        /// Countdown digits are kept one per field: tens of minutes, minutes, tens of seconds and
        /// seconds. The adjust buttons keep the tens digits in 0..5 and the ones digits in 0..9.
        /// Each tick borrows across these fields, and the fields must match the labels because a
        /// resume reads the fields, not the labels.
        /// </summary>
        private byte m_countdowntensecond;
        private byte m_countdownoneminute;
        private byte m_countdowntenminute;
        //倒计时总数
        public int m_sumtime = 5 * 60;
        //记录目前计时的类型
        public bool m_iscountdown = true;
        //调整面板按钮是否可用
        private bool m_isadjustbtnvisible = true;
        /// <summary>
        /// The visible flag follows m_adjustGrid, and the enabled flag is set only by
        /// AdjustBtnVisOrHideControl and UsingTimer. When both are true the countdown has not
        /// started since the last reset, so StartOrPauseTimer reads the digits from the labels and
        /// CountdownReset returns early.
        /// </summary>
        private bool m_isadjustbtnEnabled = true;
        //是否是最小化窗口
        private bool m_isminwindow = false;
        //窗口最大化控制
        private bool m_ismaxwindow = false;
        //是否是窗口大小已更改
        private bool m_isWindowChange = false;
        //记录窗口坐标点
        private double m_windowtop;
        /// <summary>
        /// Window position recorded when a drag begins. The drag itself works from cursor deltas.
        /// </summary>
        private double m_windowleft;
        //拖动控制
        private bool m_AllowMove = false;
        //创建定时器
        private System.Threading.Timer m_dispatcherTimer = null;
        //是否正在计算
        private bool m_istimerstart = false;
        //最小化自动消失定时器
        System.Windows.Threading.DispatcherTimer m_minwindowTimer = new System.Windows.Threading.DispatcherTimer();
        //记录是否其他用户在使用工具
        private bool m_isotheruser = false;
        //播放音频
        MediaPlayer m_playerwav = new MediaPlayer();
        #endregion


        #region 构造
        //构造
        public TimerWindow()
        {
            // Named elements from the XAML exist only after this call, so it must come before
            // anything below touches them.
            InitializeComponent();
            try
            {
                // A failure to load the icon is ignored, so the window still opens.
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {
            }
            try
            {
                // These offsets centre the normal 610 x 445 layout: 445 / 2 = 222.5 and 610 / 2 =
                // 305. On a 1920 x 1080 screen this gives Top 317.5 and Left 655. Window_Loaded
                // later moves it 80 lower.
                Top = SystemParameters.PrimaryScreenHeight / 2 - 222.5;
                Left = SystemParameters.PrimaryScreenWidth / 2 - 305;

                // Due time and period of -1 (Timeout.Infinite) create the timer stopped. It first
                // fires only after Change(1000, 1000), and its callback runs on a thread-pool
                // thread, which is why DetectionDisk goes through the Dispatcher.
                m_dispatcherTimer = new System.Threading.Timer(DetectionDisk, null, -1, -1);
                //最小化定时器事件
                m_minwindowTimer.Tick += new EventHandler(MinWindow);
                // Five seconds after it starts without a restart, MinWindow shrinks the window to
                // just the digits. Window_MouseUp restarts it after a drag so the full layout
                // stays a while longer.
                m_minwindowTimer.Interval = new TimeSpan(0, 0, 5);
            }
            catch (Exception ex)
            {
                // Errors here are logged rather than thrown, so construction always finishes. A
                // failure before the timer is created leaves m_dispatcherTimer null.
                InfoLog.write("Meth:TimerWindow Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 接口属性
        /// <summary>
        /// Setting true increments the shared window counter in SysInfoData only on a false-to-true
        /// change. Repeated true sets while already true do not count again. Setting false re-arms
        /// it, so the next use is counted once more.
        /// </summary>
        public bool BUsed
        {
            // The getter returns the backing field unchanged. Only the setter touches the shared
            // counter.
            get { return bUsed; }
            set
            {
                // The old value is tested before it is overwritten, which is what limits counting
                // to the first true after a false.
                if (bUsed == false)
                {
                    if (value == true)
                    {
                        SysInfoData.m_staticsysinfodata.m_TimerWinNum++;
                    }
                }
                // The field is written last, after the counter decision, whatever the old value
                // was.
                bUsed = value;
            }
        }

        /// <summary>
        /// Starts false, so the first start through StartOrPauseTimer counts one use.
        /// </summary>
        private bool bUsed = false;
        #endregion

        #region 热键处理
        /// <summary>
        /// 窗口按键处理按钮按下事件
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports keys as Key.System and puts the real key in
            // SystemKey, so both Alt and F4 are tested there.
            try
            {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    // Remembers that Alt is down so a following F4 can be recognised as Alt+F4.
                    AltDown = true;
                }
                else if (e.SystemKey == Key.F4 && AltDown)
                {
                    // Marking Alt+F4 handled stops the shortcut here. Window_Closing cancels any
                    // close that gets through anyway.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                // Errors in the key handler are logged and never block later key events.
                InfoLog.write("Meth:Window_PreviewKeyDown Info:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 窗口按键处理按钮抬起事件
        /// </summary>
        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Mirrors the key-down handler so that AltDown tracks the physical Alt key.
            try
            {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    // Clears the flag so a later F4 pressed alone is not swallowed.
                    AltDown = false;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged in the same way as on key down.
                InfoLog.write("Meth:Window_PreviewKeyUp Info:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Set and cleared only by the two preview key handlers above.
        /// </summary>
        private bool AltDown = false;//alt键按下
        #endregion

        #region 鼠标单击关闭按钮事件
        /// <summary>
        /// 鼠标单击关闭按钮事件
        /// </summary>
        public void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            // Dispatcher.Invoke lets this run from other code as well as from the button and from
            // the countdown end in DetectionDisk. When already on the UI thread, Invoke runs the
            // body at once.
            this.Dispatcher.Invoke(() =>
            {
                // Errors are caught inside the dispatched body, so a failure in any step below is
                // only logged.
                try
                {
                    // A countdown started through UsingTimer that is still running is stopped
                    // here. The layout is restored, both timers are stopped and the end grid is
                    // shown before the window goes away.
                    if (m_isotheruser && m_iscountdown)
                    {
                        // With m_isotheruser set, an argument other than 0 also hides the window
                        // and clears BUsed.
                        MinRecoveryNormalWindow(1);
                        UIVisibleOrHiddenControl(5);
                        m_istimerstart = false;
                        // Stops the one-second ticks by setting due time and period to infinite.
                        m_dispatcherTimer.Change(-1, -1);
                        m_minwindowTimer.Stop();
                        // Case 3 shows the end grid and dims and disables the start button.
                        UIVisibleOrHiddenControl(3);
                    }
                    // Cleared so the next close, or the next end of a countdown, behaves as a
                    // plain user session.
                    m_isotheruser = false;

                    // Peers are told about the close before the window is hidden and reset
                    // locally.
                    SendCloseScreen();
                    // Hides the instance held by ManageWindows rather than closing it. Closing is
                    // cancelled in Window_Closing, so the same window is reused.
                    ManageWindows.m_staticmanagewindows.m_timerWindow.Hide();
                    BUsed = false;
                    // Puts countdown mode back with the last total, stopped, in the normal layout,
                    // ready for the next Show.
                    ResetTeachingTimer();

                    System.GC.Collect();
                }
                catch (Exception ex)
                {
                    InfoLog.write("Meth:OnMouseClickCloseBtn Info:" + ex.Message, true);
                }
            });
        }
        #endregion


        #region 窗口单击清零
        /// <summary>
        /// Returns the window to a stopped countdown in the normal layout. The stopwatch is zeroed,
        /// the countdown digits are rebuilt from m_sumtime, and any shrunk or full-screen state is
        /// undone last.
        /// </summary>
        public void ResetTeachingTimer()
        {
            //背景层蓝色
            m_CountdownBtn.Background = m_blue;
            // The countdown tab is highlighted blue and the stopwatch tab white, the same colours
            // OnClick_CountdownButton uses.
            m_CountdownBtn.Foreground = m_write;
            m_TimerBtn.Background = m_write;
            m_TimerBtn.Foreground = m_black;
            m_iscountdown = true;
            //调整计数按钮isenabled
            m_countdowntenminuteadd.BeginAnimation(Button.OpacityProperty, null);
            m_countdownoneminuteadd.BeginAnimation(Button.OpacityProperty, null);
            m_countdowntensecondadd.BeginAnimation(Button.OpacityProperty, null);
            m_countdownonesecondadd.BeginAnimation(Button.OpacityProperty, null);
            m_countdowntenminuteminus.BeginAnimation(Button.OpacityProperty, null);
            m_countdownoneminuteminus.BeginAnimation(Button.OpacityProperty, null);
            m_countdowntensecondminus.BeginAnimation(Button.OpacityProperty, null);
            m_countdownonesecondminus.BeginAnimation(Button.OpacityProperty, null);
            //显示按钮
            m_adjustGrid.Visibility = Visibility.Visible;
            m_isadjustbtnvisible = true;
            //重置计数器
            TimerReset();
            //控制全屏按钮和倒计时调整按钮
            AdjustBtnVisOrHideControl(true);
            //StartOrPauseImage
            m_StartCanvas.Visibility = Visibility.Visible; m_StartCanvas.Opacity = 1;
            m_StopCanvs.Visibility = Visibility.Hidden;
            //界面控制
            UIVisibleOrHiddenControl(5);//控制全屏按钮
            //定时
            m_istimerstart = false;
            // Both timers are stopped here as well so no late tick changes the digits being
            // rewritten below.
            m_dispatcherTimer.Change(-1, -1);
            m_minwindowTimer.Stop();
            // Resets any red from the last ten seconds back to black.
            m_countdowntenminutelabel.Foreground = m_black;
            m_countdownoneminutelabel.Foreground = m_black;
            m_countdowntensecondlabel.Foreground = m_black;
            m_countdownonesecondlabel.Foreground = m_black;
            m_ellipsetop.Fill = m_black;
            m_ellipsebottom.Fill = m_black;
            //重置倒计数器label
            int[] minsec = GetMinuteSecond(m_sumtime);
            m_countdownonesecondlabel.Content = minsec[3];
            m_countdowntensecondlabel.Content = minsec[2];
            m_countdownoneminutelabel.Content = minsec[1];
            m_countdowntenminutelabel.Content = minsec[0];
            // The byte fields must match the labels, because DetectionDisk decrements the fields
            // and a resume reads them.
            m_countdownonesecond = (byte)minsec[3];
            m_countdowntensecond = (byte)minsec[2];
            m_countdownoneminute = (byte)minsec[1];
            m_countdowntenminute = (byte)minsec[0];
            // Case 1 shows the countdown grid, hides the end grid and re-enables the start button.
            UIVisibleOrHiddenControl(1);
            //标准化
            if (m_isminwindow)
            {
                // MinRecoveryNormalWindow restarts the five-second shrink timer, so it is stopped
                // again right after.
                MinRecoveryNormalWindow(1);
                m_minwindowTimer.Stop();
            }
            // Full screen is undone after the digits are set, so the restore reads the black fill
            // set above and shows black labels.
            if (m_ismaxwindow)
            {
                MaxRecoveryNormalWindow();
            }
            // Forces measure and arrange now so the new sizes apply before the method returns.
            this.UpdateLayout();
            DispatcherHelper.DoEvents();
        }
        #endregion


        #region 关闭按钮
        /// <summary>
        /// 关闭按钮进入颜色事件
        /// </summary>
        private void m_closebtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Hover colour for the close glyph. MouseLeave puts back white.
                m_pathclosebtn.Fill = m_lowred;
            }
            catch (Exception ex)
            {
                // Errors from the hover colour change are only logged.
                InfoLog.write("Meth:m_closebtn_MouseEnter Info:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 关闭按钮离开颜色事件
        /// </summary>
        private void m_closebtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Puts back the normal white close glyph when the cursor leaves the button.
                m_pathclosebtn.Fill = m_write;
            }
            catch (Exception ex)
            {
                // Errors from the colour reset are only logged.
                InfoLog.write("Meth:m_closebtn_MouseLeave Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 窗口拖动事件
        /// <summary>
        /// In full screen a left click restores the normal size instead of starting a drag, and
        /// peers are told with "restoreScreen".
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The return that follows keeps this click from also starting a drag.
                if (m_ismaxwindow)
                {
                    //发送
                    SendFullScreen("restoreScreen");
                    //还原窗口
                    MaxRecoveryNormalWindow();
                    
                    return;
                }
                // The drag starts here. Capturing the mouse keeps MouseMove and MouseUp coming to
                // this window even when the cursor leaves it during a fast drag.
                m_AllowMove = true;
                m_windowtop = this.Top;
                m_windowleft = this.Left;
                // The starting cursor position, against which the first move is measured.
                m_tOldPoint = System.Windows.Forms.Control.MousePosition;
                // Mouse capture is released again in Window_MouseUp.
                this.CaptureMouse();
            }
            catch (Exception ex)
            {
                InfoLog.write("Meth:Window_MouseLeftButtonDown Info:" + ex.Message, true);
            }
        }
        /// <summary>
        /// Moves the window by how far the cursor has moved since the last step.
        /// </summary>
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Ignores moves unless the left button went down inside this window first.
                if (!m_AllowMove)
                {
                    return;
                }
                // Moves seen after the button is released are ignored, even before MouseUp
                // arrives.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    //获取当前点位置
                    m_tNewPoint = System.Windows.Forms.Control.MousePosition;
                    //计算坐标差
                    double diffx = m_tNewPoint.X - m_tOldPoint.X;
                    double diffy = m_tNewPoint.Y - m_tOldPoint.Y;
                    this.Top = this.Top + diffy;
                    this.Left = this.Left + diffx;
                    // The new point becomes the base for the next step, so each move is relative
                    // and the deltas do not add up twice.
                    m_tOldPoint = m_tNewPoint;
                }
            }
            catch (Exception ex)
            {
                // Errors during a move are logged and the drag continues on the next event.
                InfoLog.write("Meth:Window_MouseMove Info:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 窗口拖动结束事件
        /// </summary>
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends a drag and, while counting, gives the window a fresh five seconds before it
            // shrinks.
            try
            {
                // Stop followed by Start restarts the DispatcherTimer interval from zero. This
                // happens only while counting.
                if (m_istimerstart)
                {
                    m_minwindowTimer.Stop();
                    m_minwindowTimer.Start();
                }
                // Clears the drag flag and releases the capture taken when the button went down.
                m_AllowMove = false;
                this.ReleaseMouseCapture();
            }
            catch (Exception ex)
            {
                // Errors while ending a drag are only logged.
                InfoLog.write("Meth:Window_MouseUp Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 启动或暂停按钮
        /// <summary>
        /// 启动或暂停按钮
        /// </summary>
        private void OnClick_TurnCloseButton(object sender, RoutedEventArgs e)
        {
            // The send must come first. SendStartOrPauseTimer reads m_istimerstart and the digit
            // labels before StartOrPauseTimer toggles them.
            SendStartOrPauseTimer();
            // Toggles between running and paused for whichever mode is selected.
            StartOrPauseTimer();
        }
        #endregion


        #region 启动或暂停计时器
        /// <summary>
        /// 启动或暂停计时器
        /// </summary>
        private void StartOrPauseTimer()
        {
            // Errors from anywhere in the toggle are caught below and logged under its name.
            try
            {
                //使用标记
                BUsed = true;
                // When running, this pauses. The digit fields are kept, so the next call resumes
                // from them.
                if (m_istimerstart)
                {
                    m_StartCanvas.Visibility = Visibility.Visible;
                    m_StopCanvs.Visibility = Visibility.Hidden;
                    // Stops the ten-second warning sound if it is playing.
                    m_playerwav.Stop();
                    UIVisibleOrHiddenControl(5);
                    m_istimerstart = false;
                    // Suspends the ticks. The countdown digit fields and the stopwatch fields keep
                    // their values.
                    m_dispatcherTimer.Change(-1, -1);
                    m_minwindowTimer.Stop();
                }
                else
                {
                    // Shows the pause icon at once. The zero check below puts the play icon back
                    // if nothing can start.
                    m_StartCanvas.Visibility = Visibility.Hidden;
                    m_StopCanvs.Visibility = Visibility.Visible;
                    // In stopwatch mode none of the digit handling below applies and the timer
                    // just starts.
                    if (m_iscountdown)
                    {
                        // The digits are only re-read from the labels when the adjust panel is
                        // showing with its buttons enabled, which is the state before the first
                        // start. On a resume after a pause, the byte fields that the ticks left
                        // behind are used as they are.
                        if (m_isadjustbtnvisible && m_isadjustbtnEnabled)
                        {
                            //记录用时
                            m_countdownonesecond = Convert.ToByte(m_countdownonesecondlabel.Content.ToString());
                            m_countdowntensecond = Convert.ToByte(m_countdowntensecondlabel.Content.ToString());
                            m_countdownoneminute = Convert.ToByte(m_countdownoneminutelabel.Content.ToString());
                            m_countdowntenminute = Convert.ToByte(m_countdowntenminutelabel.Content.ToString());
                            // For example labels 1, 2, 3, 0 (12:30) give 0 + 3*10 + 2*60 + 1*600 =
                            // 750 seconds.
                            m_sumtime = m_countdownonesecond + m_countdowntensecond * 10 + m_countdownoneminute * 60 + m_countdowntenminute * 600;
                        }
                        // A zero total, or a resume with no time left, is not started. The play
                        // icon is put back and nothing else changes.
                        if (m_sumtime == 0 || (m_countdownonesecond == 0 && m_countdowntensecond == 0 && m_countdownoneminute == 0 && m_countdowntenminute == 0))
                        {
                            m_StartCanvas.Visibility = Visibility.Visible;
                            m_StopCanvs.Visibility = Visibility.Hidden;
                            return;
                        }
                        // The adjust panel fades out only on a fresh start. A resume leaves it as
                        // it is.
                        if (m_isadjustbtnvisible && m_isadjustbtnEnabled)
                        {
                            ((Storyboard)this.FindResource("DisappearStoryboard")).Begin(this);
                        }
                        //控制全屏按钮和倒计时调整按钮
                        AdjustBtnVisOrHideControl(false);
                        // The labels turn red at once when the start is at 00:10 or has tens of
                        // seconds, minutes and tens of minutes all at zero, that is nine seconds
                        // or less. For example 00:07 and 00:10 start red, while 00:11 starts black
                        // and turns red when a tick reaches 00:10.
                        if ((m_countdowntensecondlabel.Content.ToString() == "0" && m_countdownoneminutelabel.Content.ToString() == "0" && m_countdowntenminutelabel.Content.ToString() == "0") || (m_countdowntensecondlabel.Content.ToString() == "1" && m_countdownoneminutelabel.Content.ToString() == "0" && m_countdowntenminutelabel.Content.ToString() == "0" && m_countdownonesecondlabel.Content.ToString() == "0"))
                        {
                            m_countdowntenminutelabel.Foreground = m_red;
                            m_countdownoneminutelabel.Foreground = m_red;
                            m_countdowntensecondlabel.Foreground = m_red;
                            m_countdownonesecondlabel.Foreground = m_red;
                            m_ellipsetop.Fill = m_red;
                            m_ellipsebottom.Fill = m_red;
                        }
                    }
                    // First tick after 1000 ms and then every 1000 ms. The shrink timer starts
                    // alongside, and case 4 enables the full-screen button.
                    m_istimerstart = true;
                    m_dispatcherTimer.Change(1000, 1000);
                    m_minwindowTimer.Start();
                    UIVisibleOrHiddenControl(4);
                }
            }
            catch (Exception ex)
            {
                // The log entry names the method by a different label than its own name.
                InfoLog.write("Meth:OnClick_StarOrPauseTimer Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 计时器
        /// <summary>
        /// 定时器
        /// </summary>
        private void DetectionDisk(object sender)
        {
            // Invoke runs the tick on the UI thread, so labels and fields are changed only there.
            // The timer thread waits until the tick is done.
            this.Dispatcher.Invoke(() =>
            {
                // Any error in a tick is caught inside the dispatched body and logged, and the
                // next tick still runs.
                try
                {
                    // The countdown branch runs only while counting. Every other case takes the
                    // stopwatch step in the else branch.
                    if (m_iscountdown && m_istimerstart)
                    {
                        // A tick that finds all digits already zero stops the timer. None of the
                        // borrow cases below changes anything then.
                        if (m_countdownonesecond == 0 && m_countdowntensecond == 0 && m_countdownoneminute == 0 && m_countdowntenminute == 0)
                        {
                            // Only the timer is stopped here. The end handling further down runs
                            // in the same tick, since the digits are still all zero.
                            m_dispatcherTimer.Change(-1, -1);
                        }
                        // Borrowing works from the lowest digit up. For example 10:00 becomes
                        // 09:59 (tens of minutes 1 to 0, the rest 9, 5 and 9), and 03:40 becomes
                        // 03:39 (tens of seconds 4 to 3, seconds 9).
                        if (m_countdownonesecond == 0)
                        {
                            if (m_countdowntensecond == 0)
                            {
                                if (m_countdownoneminute == 0)
                                {
                                    if (m_countdowntenminute != 0)
                                    {
                                        m_countdowntenminute--;
                                        m_countdownonesecond = 9;
                                        m_countdowntensecond = 5;
                                        m_countdownoneminute = 9;
                                    }
                                }
                                else
                                {
                                    // A minute is borrowed, so the seconds restart at 59.
                                    m_countdownoneminute--;
                                    m_countdownonesecond = 9;
                                    m_countdowntensecond = 5;
                                }
                            }
                            else
                            {
                                // Ten seconds are borrowed, so the seconds digit restarts at 9.
                                m_countdowntensecond--;
                                m_countdownonesecond = 9;
                            }
                        }
                        else
                        {
                            // The plain case: only the seconds digit counts down.
                            m_countdownonesecond--;
                        }
                        // The fields are written back to the labels after each tick. The labels
                        // hold numbers here and strings after an adjust click, and both compare
                        // the same through ToString.
                        m_countdownonesecondlabel.Content = m_countdownonesecond;
                        m_countdowntensecondlabel.Content = m_countdowntensecond;
                        m_countdownoneminutelabel.Content = m_countdownoneminute;
                        m_countdowntenminutelabel.Content = m_countdowntenminute;
                        // Exactly at 00:10 the warning sound starts at 0.9 speed and all digits
                        // and dots turn red for the final ten seconds.
                        if (m_countdowntensecondlabel.Content.ToString() == "1" && m_countdownoneminutelabel.Content.ToString() == "0" && m_countdowntenminutelabel.Content.ToString() == "0" && Convert.ToInt32(m_countdownonesecondlabel.Content.ToString()) == 0)
                        {
                            // The sound is reopened from its path every time it is played.
                            m_playerwav.Open(new Uri("/DSResources/Timer/countdown.wav", UriKind.RelativeOrAbsolute));
                            m_playerwav.SpeedRatio = 0.9;
                            m_playerwav.Play();
                            m_countdowntenminutelabel.Foreground = m_red;
                            m_countdownoneminutelabel.Foreground = m_red;
                            m_countdowntensecondlabel.Foreground = m_red;
                            m_countdownonesecondlabel.Foreground = m_red;
                            m_ellipsetop.Fill = m_red;
                            m_ellipsebottom.Fill = m_red;
                        }
                        // When the countdown reaches zero it returns to the normal layout, the
                        // full-screen button is disabled, both timers stop and case 3 shows the
                        // end grid with the start button dimmed.
                        if (m_countdownonesecond == 0 && m_countdowntensecond == 0 && m_countdownoneminute == 0 && m_countdowntenminute == 0)
                        {
                            //倒计时结束处理
                            //停止前的处理
                            MinRecoveryNormalWindow(1);
                            UIVisibleOrHiddenControl(5);
                            m_dispatcherTimer.Change(-1, -1);
                            m_istimerstart = false;
                            m_minwindowTimer.Stop();
                            UIVisibleOrHiddenControl(3);
                            // For a countdown started by UsingTimer, the window is closed and
                            // reset, then subscribers of CountdownOverBtnEvent are called.
                            if (m_isotheruser)
                            {
                                InfoLog.write("TimerOver", true);
                                OnMouseClickCloseBtn(null, null);
                                CountdownOverBtnEvent();
                            }
                           
                            // Peers are told the countdown ended, whether or not it was started by
                            // UsingTimer.
                            SendTimerGoEnd();
                        }
                    }
                    else
                    {
                        // Stopwatch step. For example 00:59:59 becomes seconds 60 and then 0,
                        // minutes 60 and then 0, and hours 1, showing 01:00:00. Each label is
                        // padded to two digits.
                        m_timersecond++;
                        // Only the seconds label is written on every tick. The minutes label
                        // changes only when the seconds roll over.
                        if (m_timersecond == 60)
                        {
                            m_timersecond = 0;
                            m_timerminute++;
                            m_timerminutelabel.Content = m_timerminute.ToString().PadLeft(2, '0');
                        }
                        // Checked after the seconds rollover so that a carry into minutes can
                        // carry into hours in the same tick.
                        if (m_timerminute == 60)
                        {
                            m_timerminute = 0;
                            m_timerhour++;
                            // Hours are not capped. They keep growing as long as the stopwatch
                            // runs.
                            m_timerhourlabel.Content = m_timerhour.ToString().PadLeft(2, '0');
                            m_timerminutelabel.Content = m_timerminute.ToString().PadLeft(2, '0');
                        }
                        m_timersecondlabel.Content = m_timersecond.ToString().PadLeft(2, '0');
                    }
                }
                catch (Exception ex)
                {
                    // A failed tick is logged and the next one still runs.
                    InfoLog.write("Meth:DetectionDisk Info:" + ex.Message, true);
                }
            });

        }
        #endregion


        #region 重置按钮
        /// <summary>
        /// 重置按钮
        /// </summary>
        private void OnClick_ResetButton(object sender, RoutedEventArgs e)
        {
            // Peers are told before the local reset, in the same order as the other buttons.
            SendResetTimer();
            // Resets only the mode that is currently selected.
            ResetTimer();
        }
        #endregion


        #region 重置计时器 
        /// <summary>
        /// 重置计时器 
        /// </summary>
        public void ResetTimer()
        {
            // Returns to the normal size if shrunk, resets only the current mode and stops any
            // warning sound.
            try
            {
                if (m_isminwindow)
                {
                    // With m_isotheruser set, this also hides the window. The shrink timer it
                    // restarts is stopped right after.
                    MinRecoveryNormalWindow(1);
                    m_minwindowTimer.Stop();
                }
                if (m_iscountdown)
                {
                    // The countdown side keeps its last total. See CountdownReset for when the
                    // digits are rewritten.
                    CountdownReset();
                }
                else
                {
                    // The stopwatch side goes back to 00:00:00.
                    TimerReset();
                }
                // Stopped after either reset, so a warning that was playing does not outlast it.
                m_playerwav.Stop();
            }
            catch (Exception ex)
            {
                // The log entry names the method by a different label than its own name.
                InfoLog.write("Meth:OnClick_TimerReset Info:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 倒计时重置
        /// </summary>
        private void CountdownReset()
        {
            // Stops counting and shows the play icon. The digits are rewritten only when the
            // adjust buttons are disabled, which means a countdown was started since the last
            // reset.
            try
            {//StartOrPauseImage
                m_StartCanvas.Visibility = Visibility.Visible; m_StartCanvas.Opacity = 1;
                m_StopCanvs.Visibility = Visibility.Hidden;
                UIVisibleOrHiddenControl(5);
                m_istimerstart = false;
                // Both timers stop before the early return, so even that path leaves nothing
                // counting.
                m_dispatcherTimer.Change(-1, -1);
                m_minwindowTimer.Stop();
                //调整计数器
                if (m_isadjustbtnEnabled)
                {
                    return;
                }
                else
                {
                    // The panel fades back in only if it is shown but disabled. In stopwatch mode
                    // it stays hidden.
                    if (m_isadjustbtnvisible && !m_isadjustbtnEnabled)
                    {
                        ((Storyboard)this.FindResource("VisibleStoryboard")).Begin(this);
                    }
                }
                AdjustBtnVisOrHideControl(true);
                m_countdowntenminutelabel.Foreground = m_black;
                m_countdownoneminutelabel.Foreground = m_black;
                m_countdowntensecondlabel.Foreground = m_black;
                m_countdownonesecondlabel.Foreground = m_black;
                m_ellipsetop.Fill = m_black;
                m_ellipsebottom.Fill = m_black;
                //重置倒计数器label
                int[] minsec = GetMinuteSecond(m_sumtime);
                m_countdownonesecondlabel.Content = minsec[3];
                m_countdowntensecondlabel.Content = minsec[2];
                m_countdownoneminutelabel.Content = minsec[1];
                m_countdowntenminutelabel.Content = minsec[0];
                m_countdownonesecond = (byte)minsec[3];
                m_countdowntensecond = (byte)minsec[2];
                m_countdownoneminute = (byte)minsec[1];
                m_countdowntenminute = (byte)minsec[0];
                // Case 1 also re-enables the start button that case 3 disabled at the end of a
                // countdown.
                UIVisibleOrHiddenControl(1);
            }
            catch (Exception ex)
            {
                InfoLog.write("Meth:CountdownReset Info:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 计时器重置
        /// </summary>
        private void TimerReset()
        {
            // Stops both timers and sets the stopwatch back to 00:00:00. It is also called on the
            // way into countdown mode, so the stopwatch always starts from zero.
            try
            {       //StartOrPauseImage
                m_StartCanvas.Visibility = Visibility.Visible; m_StartCanvas.Opacity = 1;
                m_StopCanvs.Visibility = Visibility.Hidden;
                UIVisibleOrHiddenControl(5);
                m_istimerstart = false;
                m_dispatcherTimer.Change(-1, -1);
                m_minwindowTimer.Stop();
                // The three fields are zeroed before the labels are refreshed from them.
                m_timersecond = 0;
                m_timerminute = 0;
                m_timerhour = 0;
                // PadLeft keeps two characters, so a zero shows as "00".
                m_timerhourlabel.Content = m_timerhour.ToString().PadLeft(2, '0');
                m_timerminutelabel.Content = m_timerminute.ToString().PadLeft(2, '0');
                m_timersecondlabel.Content = m_timersecond.ToString().PadLeft(2, '0');
            }
            catch (Exception ex)
            {
                InfoLog.write("Meth:CountdownReset Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 倒计时按钮
        /// <summary>
        /// 倒计时按钮
        /// </summary>
        public void OnClick_CountdownButton(object sender, RoutedEventArgs e)
        {
            // Switches to countdown mode unless a count is running.
            try
            {
                // Switching is refused while counting. ShowDialog blocks until the alert is
                // dismissed, and nothing changes afterwards.
                if (m_istimerstart)
                {
                    DsAlertWindow alert = new DsAlertWindow(ResBundle.getInstance().GetString("ORdinstruction1"),
                       /*Name="正在计时，请先暂停计时，再进行操作！"*/                          ResBundle.getInstance().GetString("TimingPleaseClickThePauseBeforeYou"),
                                                           /*Name="知道了"*/             ResBundle.getInstance().GetString("Iknow"));
                    // The alert is stored on the shared ManageWindows instance before it is shown.
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();
                    return;
                }

                //背景层蓝色
                m_CountdownBtn.Background = m_blue;
                m_CountdownBtn.Foreground = m_write;
                m_TimerBtn.Background = m_write;
                m_TimerBtn.Foreground = m_black;
                // Already in countdown mode, so only the tab colours above are reapplied.
                if (m_iscountdown)
                {
                    return;
                }
                // From here on the state matches a fresh countdown, so the next start reads the
                // labels.
                m_iscountdown = true;
                //调整计数按钮isenabled
                m_countdowntenminuteadd.BeginAnimation(Button.OpacityProperty, null);
                m_countdownoneminuteadd.BeginAnimation(Button.OpacityProperty, null);
                m_countdowntensecondadd.BeginAnimation(Button.OpacityProperty, null);
                m_countdownonesecondadd.BeginAnimation(Button.OpacityProperty, null);
                m_countdowntenminuteminus.BeginAnimation(Button.OpacityProperty, null);
                m_countdownoneminuteminus.BeginAnimation(Button.OpacityProperty, null);
                m_countdowntensecondminus.BeginAnimation(Button.OpacityProperty, null);
                m_countdownonesecondminus.BeginAnimation(Button.OpacityProperty, null);
                //显示按钮
                m_adjustGrid.Visibility = Visibility.Visible;
                m_isadjustbtnvisible = true;
                //重置计时器
                TimerReset();
                //重置界面
                UIVisibleOrHiddenControl(1);//控制全屏按钮
                //控制全屏按钮和倒计时调整按钮
                AdjustBtnVisOrHideControl(true);
            }
            catch (Exception ex)
            {
                InfoLog.write("Meth:OnClick_ButtonCountdown Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 计时按钮
        /// <summary>
        /// 计时按钮
        /// </summary>
        public void OnClick_TimerButton(object sender, RoutedEventArgs e)
        {
            // Switches to stopwatch mode unless a count is running, the counterpart of
            // OnClick_CountdownButton.
            try
            {
                // The same refusal as in countdown mode: switching is refused while counting.
                if (m_istimerstart)
                {
                    DsAlertWindow alert = new DsAlertWindow(ResBundle.getInstance().GetString("ORdinstruction1"),
                                                                /*Name="正在计时，请先暂停计时，再进行操作！"*/                              ResBundle.getInstance().GetString("TimingPleaseClickThePauseBeforeYou"),
                                                                    /*Name="知道了"*/  ResBundle.getInstance().GetString("Iknow"));

                    // The alert is stored on the shared ManageWindows instance before it is shown.
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();

                    return;
                }
                //背景层蓝色
                m_CountdownBtn.Background = m_write;
                m_CountdownBtn.Foreground = m_black;
                m_TimerBtn.Background = m_blue;
                m_TimerBtn.Foreground = m_write;
                // Already in stopwatch mode, so only the tab colours are reapplied.
                if (!m_iscountdown)
                {
                    return;
                }
                // The switch is recorded before the resets below, so DetectionDisk takes the
                // stopwatch branch on the next start.
                m_iscountdown = false;
                //隐藏按钮
                m_adjustGrid.Visibility = Visibility.Hidden;
                m_isadjustbtnvisible = false;
                //重置计时器
                CountdownReset();
                //重置界面
                UIVisibleOrHiddenControl(2);//控制全屏按钮
                //控制全屏按钮和倒计时调整按钮
                AdjustBtnVisOrHideControl(false);
            }
            catch (Exception ex)
            {
                InfoLog.write("Meth:OnClick_ButtonTimer Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 界面显示或隐藏控制
        /// <summary>
        /// 界面显示或隐藏控制
        /// </summary>
        private void UIVisibleOrHiddenControl(byte i)
        {
            // Switches parts of the UI by a code from 1 to 5. Other values do nothing. The
            // Dispatcher.Invoke makes it usable from any thread.
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    switch (i)
                    {
                        //倒计时具有调整按钮
                        case 1:
                            // Case 1 is a countdown ready to run: countdown grid shown, stopwatch
                            // and end grids hidden, start button usable.
                            m_timergrid.Visibility = Visibility.Hidden;
                            m_endgrid.Visibility = Visibility.Hidden;
                            m_countdowngrid.Visibility = Visibility.Visible;

                            m_turnclosebutton.IsEnabled = true;
                            break;
                        //正计时
                        case 2:
                            // Case 2 shows the stopwatch grid in place of the countdown grid. The
                            // end grid and start button are left as they are.
                            m_countdowngrid.Visibility = Visibility.Hidden;
                            m_timergrid.Visibility = Visibility.Visible;
                            break;

                        //倒计时时间已经达到零
                        case 3:
                            // Enlarges the end grid first when in full screen, then stops the
                            // shrink timer so the finished display is not shrunk.
                            MaxEndCountDown();
                            m_minwindowTimer.Stop();
                            m_countdowngrid.Visibility = Visibility.Hidden;
                            m_endgrid.Visibility = Visibility.Visible;

                            // A finished countdown cannot be started again until case 1 re-enables
                            // the button through a reset, SetTimerContent or a mode switch.
                            m_turnclosebutton.IsEnabled = false;
                            m_StartCanvas.Visibility = Visibility.Visible;
                            m_StartCanvas.Opacity = 0.3;
                            m_StopCanvs.Visibility = Visibility.Hidden;
                            break;
                        //全屏按钮切换启动
                        case 4:
                            // Case 4, used when counting starts: the full-screen button becomes
                            // usable.
                            m_allbutton.IsEnabled = true;
                            m_allbutton.Opacity = 1;
                            break;
                        //全屏按钮切换禁用
                        case 5:
                            // Case 5, used on every stop or reset: the full-screen button is
                            // disabled and dimmed.
                            m_allbutton.IsEnabled = false;
                            m_allbutton.Opacity = 0.3;
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                // Errors while switching parts of the UI are only logged.
                InfoLog.write("Meth:UIVisibleOrHiddenControl Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 控制全屏按钮和倒计时调整按钮
        /// <summary>
        /// 控制全屏按钮和倒计时调整按钮
        /// </summary>
        private void AdjustBtnVisOrHideControl(bool IsEnabled)
        {
            // Enables or disables all eight adjust buttons together and records the result in
            // m_isadjustbtnEnabled, which StartOrPauseTimer, CountdownReset and UsingTimer read.
            try
            {
                if (IsEnabled)
                {
                    //调整计数按钮isenabled
                    m_countdowntenminuteadd.IsEnabled = true;
                    m_countdownoneminuteadd.IsEnabled = true;
                    m_countdowntensecondadd.IsEnabled = true;
                    m_countdownonesecondadd.IsEnabled = true;
                    m_countdowntenminuteminus.IsEnabled = true;
                    m_countdownoneminuteminus.IsEnabled = true;
                    m_countdowntensecondminus.IsEnabled = true;
                    m_countdownonesecondminus.IsEnabled = true;
                    // Recorded last, once all eight buttons have their new state.
                    m_isadjustbtnEnabled = true;
                }
                else
                {
                    //调整计数按钮isenabled
                    m_countdowntenminuteadd.IsEnabled = false;
                    m_countdownoneminuteadd.IsEnabled = false;
                    m_countdowntensecondadd.IsEnabled = false;
                    m_countdownonesecondadd.IsEnabled = false;
                    m_countdowntenminuteminus.IsEnabled = false;
                    m_countdownoneminuteminus.IsEnabled = false;
                    m_countdowntensecondminus.IsEnabled = false;
                    m_countdownonesecondminus.IsEnabled = false;
                    // A disabled flag marks a countdown that has started. CountdownReset then
                    // rebuilds the digits instead of returning early.
                    m_isadjustbtnEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // Errors while switching the adjust buttons are only logged.
                InfoLog.write("Meth:AdjustBtnVisOrHideControl Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 倒计时调整按钮单击事件
        /// <summary>
        /// 倒计时加减按钮单击事件
        /// </summary>
        private void OnClick_AdjustBtn(object sender, RoutedEventArgs e)
        {
            // One handler serves all eight adjust buttons, chosen by the button's Name, so a name
            // not listed here matches no case and the click does nothing. Only the label text
            // changes here. The digit fields and m_sumtime are filled from the labels on the next
            // fresh start.
            try
            {
                string name = ((Button)sender).Name;
                switch (name)
                {
                    //增加按钮
                    case "m_countdowntenminuteadd":
                        // Tens digits wrap from 5 back to 0 (5 + 1 = 6).
                        if (((Convert.ToByte(m_countdowntenminutelabel.Content.ToString())) + 1) == 6)
                        {
                            m_countdowntenminutelabel.Content = "0";
                        }
                        else
                        {
                            m_countdowntenminutelabel.Content = ((Convert.ToByte(m_countdowntenminutelabel.Content.ToString())) + 1).ToString();
                        }
                        break;
                    case "m_countdownoneminuteadd":
                        // Ones digits wrap from 9 back to 0 (9 + 1 = 10).
                        if (((Convert.ToByte(m_countdownoneminutelabel.Content.ToString())) + 1) == 10)
                        {
                            m_countdownoneminutelabel.Content = "0";
                        }
                        else
                        {
                            m_countdownoneminutelabel.Content = ((Convert.ToByte(m_countdownoneminutelabel.Content.ToString())) + 1).ToString();
                        }
                        break;
                    case "m_countdowntensecondadd":
                        // Tens of seconds wrap like tens of minutes, from 5 back to 0.
                        if (((Convert.ToByte(m_countdowntensecondlabel.Content.ToString())) + 1) == 6)
                        {
                            m_countdowntensecondlabel.Content = "0";
                        }
                        else
                        {
                            m_countdowntensecondlabel.Content = ((Convert.ToByte(m_countdowntensecondlabel.Content.ToString())) + 1).ToString();
                        }
                        break;
                    case "m_countdownonesecondadd":
                        // Ones of seconds wrap like ones of minutes, from 9 back to 0.
                        if (((Convert.ToByte(m_countdownonesecondlabel.Content.ToString())) + 1) == 10)
                        {
                            m_countdownonesecondlabel.Content = "0";
                        }
                        else
                        {
                            m_countdownonesecondlabel.Content = ((Convert.ToByte(m_countdownonesecondlabel.Content.ToString())) + 1).ToString();
                        }
                        break;
                    //减少按钮
                    case "m_countdowntenminuteminus":
                        // Subtracting 1 from a byte gives an int, so 0 - 1 is -1 rather than 255.
                        // The tens digit then wraps round to 5.
                        if (((Convert.ToByte(m_countdowntenminutelabel.Content.ToString())) - 1) == -1)
                        {
                            m_countdowntenminutelabel.Content = "5";
                        }
                        else
                        {
                            m_countdowntenminutelabel.Content = ((Convert.ToByte(m_countdowntenminutelabel.Content.ToString())) - 1).ToString();
                        }
                        break;
                    case "m_countdownoneminuteminus":
                        // The ones digit wraps from 0 round to 9.
                        if (((Convert.ToByte(m_countdownoneminutelabel.Content.ToString())) - 1) == -1)
                        {
                            m_countdownoneminutelabel.Content = "9";
                        }
                        else
                        {
                            m_countdownoneminutelabel.Content = ((Convert.ToByte(m_countdownoneminutelabel.Content.ToString())) - 1).ToString();
                        }
                        break;
                    case "m_countdowntensecondminus":
                        // Tens of seconds wrap from 0 round to 5.
                        if (((Convert.ToByte(m_countdowntensecondlabel.Content.ToString())) - 1) == -1)
                        {
                            m_countdowntensecondlabel.Content = "5";
                        }
                        else
                        {
                            m_countdowntensecondlabel.Content = ((Convert.ToByte(m_countdowntensecondlabel.Content.ToString())) - 1).ToString();
                        }
                        break;
                    case "m_countdownonesecondminus":
                        // Ones of seconds wrap from 0 round to 9.
                        if (((Convert.ToByte(m_countdownonesecondlabel.Content.ToString())) - 1) == -1)
                        {
                            m_countdownonesecondlabel.Content = "9";
                        }
                        else
                        {
                            m_countdownonesecondlabel.Content = ((Convert.ToByte(m_countdownonesecondlabel.Content.ToString())) - 1).ToString();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // A label that does not parse as a byte lands here, and the click leaves the label
                // unchanged.
                InfoLog.write("Meth:OnClick_AdjustBtn Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 最小化计时器页面控制  
        /// <summary>
        /// 最小化定时器
        /// </summary>
        private void MinWindow(object sender, EventArgs e)
        {
            // Runs on every tick of the five-second DispatcherTimer. The m_isminwindow check makes
            // repeat ticks do nothing once shrunk.
            try
            {
                if (!m_isminwindow)
                {
                    if (m_iscountdown)
                    {
                        // The window shrinks to 525 x 150 and moves by +156 and +37.5, about the
                        // grid's normal margins of 155 and 37, so the digits stay roughly where
                        // they were on screen while the frame around them disappears.
                        this.Width = 525;
                        this.Height = 150;
                        this.Top = this.Top + 156;
                        this.Left = this.Left + 37.5;
                        m_countdowngrid.Margin = new Thickness(0, 0, 0, 0);
                        m_countdowngrid.Background = m_write;
                        m_backgrid.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.Width = 525;
                        this.Height = 150;
                        this.Top = this.Top + 156;
                        this.Left = this.Left + 37.5;
                        // The stopwatch grid keeps its own white background, so only its margin is
                        // cleared.
                        m_timergrid.Margin = new Thickness(0, 0, 0, 0);
                        m_backgrid.Visibility = Visibility.Hidden;
                    }
                    // MinRecoveryNormalWindow reads this flag to apply the reverse offsets.
                    m_isminwindow = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Meth:MinWindow Info:" + ex.Message, true);
            }
        }



        /// <summary>
        /// 最小化界面双击恢复正常页面
        /// </summary>
        private void m_MinGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click restores a shrunk window. The argument 0 keeps it visible even
                // for a count started through UsingTimer.
                if (m_isminwindow)
                {
                    if (e.ClickCount == 2)
                    {
                        // Restoring restarts the five-second shrink timer, so the window shrinks
                        // again after five seconds.
                        MinRecoveryNormalWindow(0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the double-click are only logged.
                InfoLog.write("Meth:m_MinGrid_MouseDown Info:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 最小化窗口恢复到正常界面
        /// </summary>
        private void MinRecoveryNormalWindow(byte i)
        {
            // Undoes the compact label layout that UsingTimer set, and when the argument is not 0
            // it also hides the window. It then grows a shrunk window back and restarts the shrink
            // timer, which is why most callers stop that timer right after.
            try
            {
                if (m_isotheruser)
                {
                    // Every call site passes 1 when the window should go away: on close, on reset
                    // and at the end of a countdown.
                    if (i != 0)
                    {
                        ManageWindows.m_staticmanagewindows.m_timerWindow.Hide();
                        BUsed = false;
                    }
                    if (m_isotheruser)
                    {
                        // Label sizes of 98 and 110 mean the normal layout is already in place.
                        // Only when they differ, after UsingTimer's compact layout, is the window
                        // moved 125 to the left.
                        if (!(m_countdowntenminutelabel.FontSize == 98 && m_timerhourlabel.FontSize == 110))
                        {
                            this.Left = this.Left - 125;
                        }
                    }

                    //倒计时设置正常界面
                    m_countdowntenminutelabel.Margin = new Thickness(26, 0, 399, 0);
                    m_countdowntenminutelabel.FontSize = 98;
                    m_countdownoneminutelabel.Margin = new Thickness(131, 0, 294, 0);
                    m_countdownoneminutelabel.FontSize = 98;
                    m_countdowntensecondlabel.Margin = new Thickness(293, 0, 132, 0);
                    m_countdowntensecondlabel.FontSize = 98;
                    m_countdownonesecondlabel.Margin = new Thickness(397, 0, 28, 0);
                    m_countdownonesecondlabel.FontSize = 98;
                    m_ellipsetop.Width = 12;
                    m_ellipsetop.Height = 12;
                    m_ellipsebottom.Width = 12;
                    m_ellipsebottom.Height = 12;
                    m_ellipsetop.Margin = new Thickness(0, 57, 0, 0);
                    m_ellipsebottom.Margin = new Thickness(0, 83, 0, 0);

                    //计时器设置正常界面
                    m_timergrid.Width = 525;
                    m_timergrid.Height = 150;
                    m_timergrid.Background = m_write;
                    m_timerhourlabel.Margin = new Thickness(5, 0, 370, 0);
                    m_timerhourlabel.FontSize = 110;
                    m_timerhourlabel.Foreground = m_black;
                    m_timerminutelabel.Margin = new Thickness(187, 0, 188, 0);
                    m_timerminutelabel.FontSize = 110;
                    m_timerminutelabel.Foreground = m_black;
                    m_timersecondlabel.Margin = new Thickness(370, 0, 5, 0);
                    m_timersecondlabel.FontSize = 110;
                    m_timersecondlabel.Foreground = m_black;

                    // The four stopwatch dots return to 12 x 12 at their normal spots, replacing
                    // the 5 x 5 compact ones.
                    m_ellipselefttop.Width = 12;
                    m_ellipselefttop.Height = 12;
                    m_ellipseleftbottom.Width = 12;
                    m_ellipseleftbottom.Height = 12;
                    m_ellipserighttop.Width = 12;
                    m_ellipserighttop.Height = 12;
                    m_ellipserightbottom.Width = 12;
                    m_ellipserightbottom.Height = 12;
                    m_ellipselefttop.Margin = new Thickness(165, 56, 0, 0);
                    m_ellipseleftbottom.Margin = new Thickness(165, 82, 0, 0);
                    m_ellipserighttop.Margin = new Thickness(347, 56, 0, 0);
                    m_ellipserightbottom.Margin = new Thickness(347, 82, 0, 0);
                    m_ellipselefttop.Fill = m_black;
                    m_ellipseleftbottom.Fill = m_black;
                    m_ellipserighttop.Fill = m_black;
                    m_ellipserightbottom.Fill = m_black;
                }
                // The reverse of MinWindow: back to 610 x 445 and moved by -156 and -37.5 so the
                // digits stay in place.
                if (m_isminwindow)
                {
                    if (m_iscountdown)
                    {
                        this.Width = 610;
                        this.Height = 445;
                        this.Top = this.Top - 156;
                        this.Left = this.Left - 37.5;
                        // The grid margins go back to 37, 155, 37 and 128, the values MinWindow
                        // had cleared to zero.
                        m_countdowngrid.Margin = new Thickness(37, 155, 37, 128);
                        m_countdowngrid.Background = m_transparent;
                        m_backgrid.Visibility = Visibility.Visible;
                        m_minwindowTimer.Stop();
                    }
                    else
                    {
                        this.Width = 610;
                        this.Height = 445;
                        this.Top = this.Top - 156;
                        this.Left = this.Left - 37.5;
                        m_timergrid.Margin = new Thickness(37, 155, 37, 128);
                        m_backgrid.Visibility = Visibility.Visible;
                        m_minwindowTimer.Stop();
                    }
                    m_isminwindow = false;
                    // The shrink timer starts again in either mode, so the window will shrink
                    // again unless the caller stops it.
                    m_minwindowTimer.Start();
                }
            }
            catch (Exception ex)
            {
                // Errors while restoring are only logged.
                InfoLog.write("Meth:MinRecoveryNormalWindow Info:" + ex.Message, true);
            }
        }
        #endregion


        #region 倒计时窗口放大控制
        /// <summary>
        /// 窗口放大按钮
        /// </summary>
        private void OnClick_FullButton(object sender, RoutedEventArgs e)
        {
            // Peers are told before the local switch.
            SendFullScreen("fullScreen");
            // Applies full screen on this window.
            OnFullScreen();
        }
        /// <summary>
        /// 窗口放大
        /// </summary>
        public void OnFullScreen()
        {
            try
            {
                // Covers the primary screen, kept on top with a black background. The shrink timer
                // stops so the full-screen view is not shrunk.
                m_ismaxwindow = true;
                m_minwindowTimer.Stop();
                // Topmost keeps the window above other windows until MaxRecoveryNormalWindow
                // clears it.
                this.Topmost = true;
                this.Left = 0;
                this.Top = 0;
                this.Width = SystemParameters.PrimaryScreenWidth;
                this.Height = SystemParameters.PrimaryScreenHeight;
                this.Background = m_black;
                // Only the grid of the current mode is enlarged.
                if (m_iscountdown)
                {
                    m_countdowngrid.Width = 1000;
                    m_countdowngrid.Height = 400;
                    m_countdowngrid.Background = m_black;
                    // The red test compares brush references, and every red set in this file uses
                    // m_red. A countdown already in its last ten seconds stays red, and any other
                    // becomes white on black.
                    if (m_ellipsetop.Fill == m_red)
                    {
                        m_countdowntenminutelabel.Foreground = m_red;
                        m_countdownoneminutelabel.Foreground = m_red;
                        m_countdowntensecondlabel.Foreground = m_red;
                        m_countdownonesecondlabel.Foreground = m_red;
                        m_ellipsetop.Fill = m_red;
                        m_ellipsebottom.Fill = m_red;
                    }
                    else
                    {
                        m_countdowntenminutelabel.Foreground = m_write;
                        m_countdownoneminutelabel.Foreground = m_write;
                        m_countdowntensecondlabel.Foreground = m_write;
                        m_countdownonesecondlabel.Foreground = m_write;
                        m_ellipsetop.Fill = m_write;
                        m_ellipsebottom.Fill = m_write;
                    }
                    
                    // Digit positions and sizes for the 1000 x 400 grid.
                    m_countdowntenminutelabel.Margin = new Thickness(0, 0, 800, 0);
                    m_countdowntenminutelabel.FontSize = 300;
                    m_countdownoneminutelabel.Margin = new Thickness(230, 0, 570, 0);
                    m_countdownoneminutelabel.FontSize = 300;
                    m_countdowntensecondlabel.Margin = new Thickness(570, 0, 230, 0);
                    m_countdowntensecondlabel.FontSize = 300;
                    m_countdownonesecondlabel.Margin = new Thickness(800, 0, 0, 0);
                    m_countdownonesecondlabel.FontSize = 300;
                    m_ellipsetop.Width = 30;
                    m_ellipsetop.Height = 30;
                    m_ellipsebottom.Width = 30;
                    m_ellipsebottom.Height = 30;
                    m_ellipsetop.Margin = new Thickness(0, 150, 0, 0);
                    m_ellipsebottom.Margin = new Thickness(0, 220, 0, 0);

                    // The frame is hidden so only the digits show on black.
                    m_backgrid.Visibility = Visibility.Hidden;
                }
                else
                {

                    // The stopwatch grid and its labels become 1000 x 400 with white 220-point
                    // digits.
                    m_timergrid.Width = 1000;
                    m_timergrid.Height = 400;
                    m_timergrid.Background = m_black;
                    m_timerhourlabel.Margin = new Thickness(0, 0, 750, 0);
                    m_timerhourlabel.FontSize = 220;
                    m_timerhourlabel.Foreground = m_write;
                    m_timerminutelabel.Margin = new Thickness(375, 0, 375, 0);
                    m_timerminutelabel.FontSize = 220;
                    m_timerminutelabel.Foreground = m_write;
                    m_timersecondlabel.Margin = new Thickness(750, 0, 0, 0);
                    m_timersecondlabel.FontSize = 220;
                    m_timersecondlabel.Foreground = m_write;
                    // The four stopwatch dots grow to 22 x 22 and move to match the larger digits.
                    m_ellipselefttop.Width = 22;
                    m_ellipselefttop.Height = 22;
                    m_ellipseleftbottom.Width = 22;
                    m_ellipseleftbottom.Height = 22;
                    m_ellipserighttop.Width = 22;
                    m_ellipserighttop.Height = 22;
                    m_ellipserightbottom.Width = 22;
                    m_ellipserightbottom.Height = 22;
                    m_ellipselefttop.Margin = new Thickness(300, 160, 0, 0);
                    m_ellipseleftbottom.Margin = new Thickness(300, 220, 0, 0);
                    m_ellipserighttop.Margin = new Thickness(680, 160, 0, 0);
                    m_ellipserightbottom.Margin = new Thickness(680, 220, 0, 0);
                    m_ellipselefttop.Fill = m_write;
                    m_ellipseleftbottom.Fill = m_write;
                    m_ellipserighttop.Fill = m_write;
                    m_ellipserightbottom.Fill = m_write;
                }
                // Hidden again after either branch, so the frame is gone in both modes.
                m_backgrid.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                // The log entry names the method by a different label than its own name.
                InfoLog.write("Meth:OnClickMaxSize Info:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 窗口复原
        /// </summary>
        private void MaxRecoveryNormalWindow()
        {
            try
            {
                // While counting, the shrink timer starts again so the restored window shrinks
                // after five seconds.
                if (m_istimerstart)
                {
                    m_minwindowTimer.Start();
                }
                // No longer kept above other windows once back at normal size.
                this.Topmost = false;
                this.Width = 610;
                this.Height = 445;
                // The window is centred on the primary screen. For example 1920 x 1080 gives Left
                // (1920 - 610) / 2 = 655 and Top (1080 - 445) / 2 = 317.5.
                double ScreenHeight = SystemParameters.PrimaryScreenHeight;
                double ScreenWight = SystemParameters.PrimaryScreenWidth;
                this.Top = (ScreenHeight - 445) / 2;
                this.Left = (ScreenWight - 610) / 2;
                // A null background removes the black that OnFullScreen set.
                this.Background = null;
                if (m_iscountdown)
                {
                    m_countdowngrid.Width = 525;
                    m_countdowngrid.Height = 150;
                    m_countdowngrid.Background = m_transparent;
                    // Red is kept for a countdown in its last ten seconds. Otherwise the labels go
                    // back to black on the transparent grid.
                    if (m_ellipsetop.Fill == m_red)
                    {
                        m_countdowntenminutelabel.Foreground = m_red;
                        m_countdownoneminutelabel.Foreground = m_red;
                        m_countdowntensecondlabel.Foreground = m_red;
                        m_countdownonesecondlabel.Foreground = m_red;
                        m_ellipsetop.Fill = m_red;
                        m_ellipsebottom.Fill = m_red;
                    }
                    else
                    {
                        m_countdowntenminutelabel.Foreground = m_black;
                        m_countdownoneminutelabel.Foreground = m_black;
                        m_countdowntensecondlabel.Foreground = m_black;
                        m_countdownonesecondlabel.Foreground = m_black;
                        m_ellipsetop.Fill = m_black;
                        m_ellipsebottom.Fill = m_black;
                    }
                    m_countdowntenminutelabel.Margin = new Thickness(26, 0, 399, 0);
                    m_countdowntenminutelabel.FontSize = 98;
                    m_countdownoneminutelabel.Margin = new Thickness(131, 0, 294, 0);
                    m_countdownoneminutelabel.FontSize = 98;
                    m_countdowntensecondlabel.Margin = new Thickness(293, 0, 132, 0);
                    m_countdowntensecondlabel.FontSize = 98;
                    m_countdownonesecondlabel.Margin = new Thickness(397, 0, 28, 0);
                    m_countdownonesecondlabel.FontSize = 98;
                    m_ellipsetop.Width = 12;
                    m_ellipsetop.Height = 12;
                    m_ellipsebottom.Width = 12;
                    m_ellipsebottom.Height = 12;
                    m_ellipsetop.Margin = new Thickness(0, 57, 0, 0);
                    m_ellipsebottom.Margin = new Thickness(0, 83, 0, 0);

                    // The end grid also goes back to normal size, undoing MaxEndCountDown.
                    m_endgrid.Width = 525;
                    m_endgrid.Height = 150;
                    m_endgrid.Background = m_write;
                    m_endcountdownlabel.Margin = new Thickness(78, 0, 78, 38);
                    m_endcountdownlabel.FontSize = 36;
                    m_endcountdownlabel.Foreground = m_black;
                    m_endcountdownlabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    m_endcountdownlabel.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                }
                else
                {
                    // The stopwatch grid goes back to its normal 525 x 150 white layout with black
                    // 110-point digits.
                    m_timergrid.Width = 525;
                    m_timergrid.Height = 150;
                    m_timergrid.Background = m_write;
                    m_timerhourlabel.Margin = new Thickness(5, 0, 370, 0);
                    m_timerhourlabel.FontSize = 110;
                    m_timerhourlabel.Foreground = m_black;
                    m_timerminutelabel.Margin = new Thickness(187, 0, 188, 0);
                    m_timerminutelabel.FontSize = 110;
                    m_timerminutelabel.Foreground = m_black;
                    m_timersecondlabel.Margin = new Thickness(370, 0, 5, 0);
                    m_timersecondlabel.FontSize = 110;
                    m_timersecondlabel.Foreground = m_black;

                    m_ellipselefttop.Width = 12;
                    m_ellipselefttop.Height = 12;
                    m_ellipseleftbottom.Width = 12;
                    m_ellipseleftbottom.Height = 12;
                    m_ellipserighttop.Width = 12;
                    m_ellipserighttop.Height = 12;
                    m_ellipserightbottom.Width = 12;
                    m_ellipserightbottom.Height = 12;
                    m_ellipselefttop.Margin = new Thickness(165, 56, 0, 0);
                    m_ellipseleftbottom.Margin = new Thickness(165, 82, 0, 0);
                    m_ellipserighttop.Margin = new Thickness(347, 56, 0, 0);
                    m_ellipserightbottom.Margin = new Thickness(347, 82, 0, 0);
                    
                    m_ellipselefttop.Fill = m_black;
                    m_ellipseleftbottom.Fill = m_black;
                    m_ellipserighttop.Fill = m_black;
                    m_ellipserightbottom.Fill = m_black;
                }
                // Cleared at the end, so a failure above leaves the window marked as full screen.
                m_ismaxwindow = false;
                // The frame comes back, reversing the hide in OnFullScreen.
                m_backgrid.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                // The log entry names the method by a different label than its own name.
                InfoLog.write("Meth:OnClickNormal Info:" + ex.Message, true);
            }
        }
        #endregion

        #region 清零 结束
        /// <summary>
        /// 结束界面放大
        /// </summary>
        private void MaxEndCountDown()
        {
            try
            {
                // Called only from case 3. It makes the end message fill the black screen when the
                // countdown ends in full screen, and leaves the end grid alone otherwise.
                if (m_ismaxwindow)
                {
                    //结束界面放大
                    m_endgrid.Width = 1000;
                    m_endgrid.Height = 400;
                    m_endgrid.Background = m_black;
                    m_endcountdownlabel.Margin = new Thickness(0, 0, 0, 0);
                    m_endcountdownlabel.FontSize = 150;
                    m_endcountdownlabel.Foreground = m_write;
                }
            }
            catch (Exception ex)
            {
                // The log entry names the method by a different label than its own name.
                InfoLog.write("Meth:OnClickEndICon Info:" + ex.Message, true);
            }
        }
        #endregion

        #region 隐藏窗口
        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            // Hides the window without touching the timers or digits, and clears BUsed so the next
            // start counts as a new use.
            try
            {
                //窗口隐藏
                Hide();

                // Cleared after the hide, so the next true set counts once more.
                BUsed = false;
            }
            catch (Exception ex)
            {
                // Errors while hiding are only logged.
                InfoLog.write("Meth:HideWindow Info:" + ex.Message, true);
            }
        }

        #endregion
        #region Other Functions
        /// <summary>
        /// 使用倒计时
        /// </summary>
        public void UsingTimer(int sumsecond)
        {
            // Starts a countdown of the given seconds for other code and shows it as a small strip
            // at the top centre of the screen. Any open session is closed first, and the window is
            // shown at the end.
            try
            {
                if (ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility == Visibility.Visible)
                {
                    OnMouseClickCloseBtn(null, null);
                }
                // Marks the session as started by other code. Its end then closes the window and
                // raises CountdownOverBtnEvent, and a restore with a non-zero argument hides it.
                m_isotheruser = true;
                m_sumtime = sumsecond;
                //取消调整按钮
                m_isadjustbtnEnabled = false;
                CountdownReset();
                //背景层蓝色
                m_CountdownBtn.Background = m_blue;
                m_CountdownBtn.Foreground = m_write;
                m_TimerBtn.Background = m_write;
                m_TimerBtn.Foreground = m_black;

                // The mode is forced to countdown whatever it was before.
                m_iscountdown = true;
                //调整计数按钮isenabled
                m_countdowntenminuteadd.BeginAnimation(Button.OpacityProperty, null);
                m_countdownoneminuteadd.BeginAnimation(Button.OpacityProperty, null);
                m_countdowntensecondadd.BeginAnimation(Button.OpacityProperty, null);
                m_countdownonesecondadd.BeginAnimation(Button.OpacityProperty, null);
                m_countdowntenminuteminus.BeginAnimation(Button.OpacityProperty, null);
                m_countdownoneminuteminus.BeginAnimation(Button.OpacityProperty, null);
                m_countdowntensecondminus.BeginAnimation(Button.OpacityProperty, null);
                m_countdownonesecondminus.BeginAnimation(Button.OpacityProperty, null);
                //显示按钮
                m_adjustGrid.Visibility = Visibility.Visible;
                m_isadjustbtnvisible = true;
                //重置计时器
                TimerReset();
                //重置界面
                UIVisibleOrHiddenControl(1);
                //控制全屏按钮和倒计时调整按钮
                AdjustBtnVisOrHideControl(true);
                // The resets above leave m_istimerstart false, so normally the start branch below
                // runs.
                if (m_istimerstart)
                {
                    //StartOrPauseImage
                    m_StartCanvas.Visibility = Visibility.Visible; m_StartCanvas.Opacity = 1;
                    m_StopCanvs.Visibility = Visibility.Hidden;
                    UIVisibleOrHiddenControl(5);//控制全屏按钮
                    m_istimerstart = false;
                    m_dispatcherTimer.Change(-1, -1);
                    m_minwindowTimer.Stop();
                }
                else
                {//StartOrPauseImage
                    m_StartCanvas.Visibility = Visibility.Hidden;
                    m_StopCanvs.Visibility = Visibility.Visible;
                    if (m_iscountdown)
                    {
                        // The labels just set are read back. For example 01:30 gives 0*600 + 1*60
                        // + 3*10 + 0 = 90.
                        if (m_isadjustbtnvisible)
                        {
                            //记录用时
                            m_countdownonesecond = Convert.ToByte(m_countdownonesecondlabel.Content.ToString());
                            m_countdowntensecond = Convert.ToByte(m_countdowntensecondlabel.Content.ToString());
                            m_countdownoneminute = Convert.ToByte(m_countdownoneminutelabel.Content.ToString());
                            m_countdowntenminute = Convert.ToByte(m_countdowntenminutelabel.Content.ToString());
                            m_sumtime = m_countdownonesecond + m_countdowntensecond * 10 + m_countdownoneminute * 60 + m_countdowntenminute * 600;
                        }
                        // A zero total returns before the compact layout and Show below, so the
                        // window is not shown.
                        if (m_sumtime == 0)
                        {
                            m_StartCanvas.Visibility = Visibility.Visible;
                            m_StopCanvs.Visibility = Visibility.Hidden;
                            return;
                        }
                        if (m_isadjustbtnvisible && m_isadjustbtnEnabled)
                        {
                            ((Storyboard)this.FindResource("DisappearStoryboard")).Begin(this);
                        }
                        //控制全屏按钮和倒计时调整按钮
                        AdjustBtnVisOrHideControl(false);
                        // The same check as in StartOrPauseTimer: a start at 00:10 or at nine
                        // seconds or less begins red.
                        if ((m_countdowntensecondlabel.Content.ToString() == "0" && m_countdownoneminutelabel.Content.ToString() == "0" && m_countdowntenminutelabel.Content.ToString() == "0") || (m_countdowntensecondlabel.Content.ToString() == "1" && m_countdownoneminutelabel.Content.ToString() == "0" && m_countdowntenminutelabel.Content.ToString() == "0" && m_countdownonesecondlabel.Content.ToString() == "0"))
                        {
                            m_countdowntenminutelabel.Foreground = m_red;
                            m_countdownoneminutelabel.Foreground = m_red;
                            m_countdowntensecondlabel.Foreground = m_red;
                            m_countdownonesecondlabel.Foreground = m_red;
                            m_ellipsetop.Fill = m_red;
                            m_ellipsebottom.Fill = m_red;
                        }
                    }
                    m_istimerstart = true;
                    m_dispatcherTimer.Change(1000, 1000);
                    m_minwindowTimer.Start();
                    UIVisibleOrHiddenControl(4);
                }
                // Repeats the colour choice for the compact view: red if already red, otherwise
                // black.
                if (m_ellipsetop.Fill == m_red)
                {
                    m_countdowntenminutelabel.Foreground = m_red;
                    m_countdownoneminutelabel.Foreground = m_red;
                    m_countdowntensecondlabel.Foreground = m_red;
                    m_countdownonesecondlabel.Foreground = m_red;
                    m_ellipsetop.Fill = m_red;
                    m_ellipsebottom.Fill = m_red;
                }
                else
                {
                    m_countdowntenminutelabel.Foreground = m_black;
                    m_countdownoneminutelabel.Foreground = m_black;
                    m_countdowntensecondlabel.Foreground = m_black;
                    m_countdownonesecondlabel.Foreground = m_black;
                    m_ellipsetop.Fill = m_black;
                    m_ellipsebottom.Fill = m_black;
                }
                // Compact layout with 70-point digits. The negative left margins shift the digits
                // left inside the grid.
                m_countdowntenminutelabel.Margin = new Thickness(-220, -40, 220, 40);
                m_countdowntenminutelabel.FontSize = 70;
                m_countdownoneminutelabel.Margin = new Thickness(-170, -40, 170, 40);
                m_countdownoneminutelabel.FontSize = 70;
                m_countdowntensecondlabel.Margin = new Thickness(-100, -40, 100, 40);
                m_countdowntensecondlabel.FontSize = 70;
                m_countdownonesecondlabel.Margin = new Thickness(-50, -40, 50, 40);
                m_countdownonesecondlabel.FontSize = 70;
                m_ellipsetop.Width = 8;
                m_ellipsetop.Height = 8;
                m_ellipsebottom.Width = 8;
                m_ellipsebottom.Height = 8;
                // The two colon dots shrink to 8 x 8 and move with the compact digits.
                m_ellipsetop.Margin = new Thickness(-135, 20, 135, 0);
                m_ellipsebottom.Margin = new Thickness(-135, 40, 135, 0);
                m_backgrid.Visibility = Visibility.Hidden;
                // Becomes a 262.5 x 75 strip at Top -5, centred: on a 1920-wide screen, Left is
                // 960 - 131 = 829. The window is marked as shrunk so MinWindow does nothing and a
                // restore grows it back.
                if (!m_isminwindow)
                {
                    if (m_iscountdown)
                    {
                        this.Width = Convert.ToDouble(262.5);
                        this.Height = 75;
                        this.Top = -5;
                        this.Left = SystemParameters.PrimaryScreenWidth / 2 - Convert.ToDouble(131);

                        m_countdowngrid.Margin = new Thickness(0, 0, 0, 0);
                        m_countdowngrid.Background = m_write;
                        m_backgrid.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // Top and Left end at the values set last in this branch.
                        this.Width = Convert.ToDouble(525);
                        this.Height = 150;
                        this.Top = this.Top + 156;
                        this.Left = this.Left + 37.5;

                        this.Top = -5;
                        this.Left = SystemParameters.PrimaryScreenWidth / 2 - Convert.ToDouble(262.5);
                        m_timergrid.Margin = new Thickness(0, 0, 0, 0);
                        m_backgrid.Visibility = Visibility.Hidden;
                    }
                    m_isminwindow = true;
                }
                m_backgrid.Visibility = Visibility.Hidden;
                // Shows the instance held by ManageWindows. Invoke keeps it on the UI thread.
                Dispatcher.Invoke(() =>
                {
                    ManageWindows.m_staticmanagewindows.m_timerWindow.Show();
                });
            }
            catch (Exception ex)
            {
                // Errors anywhere in the countdown start are only logged.
                InfoLog.write("Meth:UsingTimer Info:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 使用正计时
        /// </summary>
        public void UsingTimer()
        {
            // Starts a stopwatch from 00:00:00 for other code in the same small strip at the top
            // centre, and shows the window.
            try
            {
                if (ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility == Visibility.Visible)
                {
                    OnMouseClickCloseBtn(null, null);
                }
                // The session is marked as started by other code before the resets below, in the
                // same way as the countdown overload.
                m_isotheruser = true;
                // Zeros the stopwatch and stops both timers, so the start branch below normally
                // runs.
                TimerReset();
                //计时按钮蓝色
                m_CountdownBtn.Background = m_write;
                m_CountdownBtn.Foreground = m_black;
                m_TimerBtn.Background = m_blue;
                m_TimerBtn.Foreground = m_write;
                m_iscountdown = false;
                //隐藏调整按钮
                m_adjustGrid.Visibility = Visibility.Hidden;
                m_isadjustbtnvisible = false;
                //重置倒计时
                CountdownReset();
                //重置界面
                UIVisibleOrHiddenControl(2);
                //控制全屏按钮和倒计时调整按钮
                AdjustBtnVisOrHideControl(false);
                // After the resets above m_istimerstart is false, so normally the start branch
                // runs.
                if (m_istimerstart)
                {
                    //StartOrPauseImage
                    m_StartCanvas.Visibility = Visibility.Visible;
                    m_StopCanvs.Visibility = Visibility.Hidden;
                    UIVisibleOrHiddenControl(5);//控制全屏按钮
                    m_istimerstart = false;
                    m_dispatcherTimer.Change(-1, -1);
                    m_minwindowTimer.Stop();
                }
                else
                {
                    //StartOrPauseImage
                    m_StartCanvas.Visibility = Visibility.Hidden;
                    m_StopCanvs.Visibility = Visibility.Visible;
                    // Ticks every second with no zero check, because the stopwatch has no end.
                    m_dispatcherTimer.Change(1000, 1000);
                    m_istimerstart = true;
                    m_minwindowTimer.Start();
                    UIVisibleOrHiddenControl(4);
                }
                //小窗口计时界面
                m_timergrid.Width = 258.5;
                m_timergrid.Height = 65;
                m_timerhourlabel.Margin = new Thickness(0, -5, 160, 5);
                m_timerhourlabel.FontSize = 60;
                m_timerminutelabel.Margin = new Thickness(0, -5, 0, 5);
                m_timerminutelabel.FontSize = 60;
                m_timersecondlabel.Margin = new Thickness(160, -5, 0, 5);
                m_timersecondlabel.FontSize = 60;
                m_ellipselefttop.Width = 5;
                m_ellipselefttop.Height = 5;
                m_ellipseleftbottom.Width = 5;
                m_ellipseleftbottom.Height = 5;
                m_ellipserighttop.Width = 5;
                m_ellipserighttop.Height = 5;
                m_ellipserightbottom.Width = 5;
                m_ellipserightbottom.Height = 5;
                m_ellipselefttop.Margin = new Thickness(87, 28, 0, 0);
                m_ellipseleftbottom.Margin = new Thickness(87, 40, 0, 0);
                m_ellipserighttop.Margin = new Thickness(167, 28, 0, 0);
                m_ellipserightbottom.Margin = new Thickness(167, 40, 0, 0);
                // Shrinks a window that is not already shrunk into the 262.5 x 75 strip at the top
                // centre, in the same way as the countdown overload.
                if (!m_isminwindow)
                {
                    this.Width = 262.5;
                    this.Height = 75;
                    this.Top = -5;
                    this.Left = SystemParameters.PrimaryScreenWidth / 2 - 131;
                    m_timergrid.Margin = new Thickness(0, 0, 0, 0);
                    m_backgrid.Visibility = Visibility.Hidden;
                    m_isminwindow = true;
                }
                m_backgrid.Visibility = Visibility.Hidden;
                Dispatcher.Invoke(() =>
                {
                    // Shows the instance held by ManageWindows. Invoke keeps it on the UI thread.
                    ManageWindows.m_staticmanagewindows.m_timerWindow.Show();
                });
            }
            catch (Exception ex)
            {
                // Errors anywhere in the stopwatch start are only logged.
                InfoLog.write("Meth:UsingTimer Info:" + ex.Message, true);
            }
        }


        /// <summary>
        /// True between a start and the next pause, reset or countdown end.
        /// </summary>
        public bool GetIsTaking()
        {
            return m_istimerstart;
        }
        /// <summary>
        /// This GetType takes no arguments and returns int, so it hides Object.GetType for calls
        /// made through this class. It returns 1 for countdown and 2 for stopwatch, and
        /// SendStartOrPauseTimer sends that value as a string.
        /// </summary>
        public int GetType()
        {

            if (m_iscountdown)
            {
                return 1;
            }
            else
            {

                return 2;
            }
        }
        /// <summary>
        /// True from OnFullScreen until MaxRecoveryNormalWindow.
        /// </summary>
        public bool GetIsFullScreen()
        {
            return m_ismaxwindow;
        }



        /// <summary>
        /// Toggles start and pause like the button does, but sends no MQTT message.
        /// </summary>
        public void StartOrPause()
        {
            StartOrPauseTimer();

        }

        /// <summary>Stops a running count (a new test page has come up); a stopped one stays as it is.</summary>
        public void StopIT()
        {
            if (m_istimerstart)
            {
                StartOrPauseTimer();
            }
        }
        /// <summary>
        /// Grows a shrunk window back without hiding it. The shrink timer restarts inside
        /// MinRecoveryNormalWindow.
        /// </summary>
        public void ResetMinState()
        {
            if (m_isminwindow)
            {
                MinRecoveryNormalWindow(0);
            }
        }
        /// <summary>
        /// Sets the countdown digits from a number of seconds without starting or stopping
        /// anything. For example 125 gives 02:05. An end grid that is showing is replaced by the
        /// countdown grid first.
        /// </summary>
        public void SetTimerContent(int se)
        {
            int[] a = GetMinuteSecond(se);
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (m_endgrid.Visibility == Visibility.Visible)
                {
                    UIVisibleOrHiddenControl(1);
                }
                m_countdowntenminutelabel.Content = a[0];
                m_countdownoneminutelabel.Content = a[1];
                m_countdowntensecondlabel.Content = a[2];
                m_countdownonesecondlabel.Content = a[3];
                m_countdownonesecond = (byte)a[3];
                m_countdowntensecond = (byte)a[2];
                m_countdownoneminute = (byte)a[1];
                m_countdowntenminute = (byte)a[0];
            }));
            // m_sumtime is set after Invoke returns, so a later reset goes back to this value.
            m_sumtime = se;
        }
        /// <summary>
        /// 分钟和秒
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private int[] GetMinuteSecond(int num)
        {
            // Splits seconds into four digits. For example 754 gives 12 minutes and 34 seconds,
            // that is [1, 2, 3, 4]. A total of 3600 or more gives a tens-of-minutes digit of 6 or
            // higher, so 3600 gives [6, 0, 0, 0].
            int[] ints = new int[4];
            int minnum = (int)Math.Floor(num / 60.0);
            int secnum = num - minnum * 60;
            int MinutesTens = (int)Math.Floor(minnum / 10.0);
            int MinutesSingles = minnum - MinutesTens * 10;
            int SecondsTens = (int)Math.Floor(secnum / 10.0);
            int SecondsSingles = secnum - SecondsTens * 10;
            ints[0] = MinutesTens; ints[1] = MinutesSingles; ints[2] = SecondsTens; ints[3] = SecondsSingles;
            return ints;
        }

        /// <summary>
        /// Applies "fullScreen" or "restoreScreen" only when it changes the state, and sends no
        /// MQTT message. Any other string is ignored.
        /// </summary>
        public void SetFullScreen(string type)
        {
            if (type == "fullScreen")
            {
                if (m_ismaxwindow == true)
                {
                    return;
                }
                else
                {
                    OnFullScreen();
                    return;
                }
            }
            if (type == "restoreScreen")
            {
                if (m_ismaxwindow == false)
                {
                    return;
                }
                else
                {
                    MaxRecoveryNormalWindow();
                    return;
                }
            }
        }
        #endregion


        #region MQTT

        /// <summary>
        /// 发送启动或暂停计时器
        /// </summary>
        private void SendStartOrPauseTimer()
        {
            // The type is "1" for countdown and "2" for stopwatch. The state string comes from
            // m_istimerstart before the toggle, so this must run before StartOrPauseTimer.
            string tp = GetType().ToString();
            string state = m_istimerstart ? "restoreScreen" : "fullScreen";
            // Stays 0 in stopwatch mode. Only the countdown digits are added up below.
            int se = 0;
            if (tp == "1")
            {

                byte OneSecond = Convert.ToByte(m_countdownonesecondlabel.Content.ToString());
                byte TenSecond = Convert.ToByte(m_countdowntensecondlabel.Content.ToString());
                byte OneMinute = Convert.ToByte(m_countdownoneminutelabel.Content.ToString());
                byte TenMinute = Convert.ToByte(m_countdowntenminutelabel.Content.ToString());
                // The seconds shown on the labels. For example 04:15 gives 5 + 1*10 + 4*60 + 0*600
                // = 255.
                se = OneSecond + TenSecond * 10 + OneMinute * 60 + TenMinute * 600;
            }
            // All messages go through the shared MQTTTool instance.
            MQTTTool.m_staticmqtttool.SendStartOrPauseTimer(tp, se, state);
        }
        /// <summary>
        /// 发送重置计时器
        /// </summary>
        private void SendResetTimer()
        {
            // Sends the reset before the local ResetTimer runs.
            MQTTTool.m_staticmqtttool.SendReset();
        }
        /// <summary>
        /// 发送全屏操作
        /// </summary>
        /// <param name="act"></param>
        private void SendFullScreen(string act)
        {
            // Carries "fullScreen" or "restoreScreen", the same strings SetFullScreen accepts.
            MQTTTool.m_staticmqtttool.SendFullScreen(act);
        }
        /// <summary>
        /// 发送关闭计时器
        /// </summary>
        private void SendCloseScreen()
        {
            // Sent from the close button before the window hides.
            MQTTTool.m_staticmqtttool.SendCloseTimer();
        }
        /// <summary>
        /// 发送计时结束
        /// </summary>
        private void SendTimerGoEnd()
        {
            // Sent when a countdown reaches zero, whoever started it.
            MQTTTool.m_staticmqtttool.SendTimerGoEnd();
        }
        #endregion
        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Every close request is cancelled, so the window stays alive and is reused. It
                // goes away through Hide on the close button, HideWindow or the end of a
                // countdown.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("Meth:Window_Closing Info:" + ex.Message, true);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once the window has loaded and moves it 80 below the centred spot set in the
            // constructor.
            this.Top = this.Top + 80;
        }



    }
}
