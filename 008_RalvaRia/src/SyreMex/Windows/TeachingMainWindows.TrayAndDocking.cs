/*
 * Runs the teaching main window's strip of minimized-window icons, its edge-docked toolbar,
 * background colours, a nested dispatcher loop, text messaging with a separate broadcast process,
 * and the user-switch and exit flows. The icon strip holds 10 icons per page, each page 550 units
 * wide. Paging works by shifting the strip's left margin in 550-unit steps, with the first page at
 * -5; the arrow handlers, the removal methods and MinToolGridUIAdjust all read and write that
 * margin and the arrow buttons' visibility. Button_Click moves the shared Listobj elements into
 * one of four dock panels according to the clicked button's Tag. WndProc receives WM_COPYDATA text
 * and turns it into BroadCastMinMize or ForceRemoveEvent calls, while SendMessageToExe sends text
 * the other way.
 */
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using CefSharp;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// TeachingMainWindows.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingMainWindows : Window, IDisposable
    {
        /// <summary>
        /// 显示最小化工具图标UI 调整
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MinToolGridUIAdjust()
        {
            // More than 10 icons means paging is active. The last page's margin is -550 * (count /
            // 10) - 5 with integer division, so 25 icons give 25 / 10 = 2 and a last-page margin
            // of -1105.
            if (m_MinToolStackPanel.Children.Count > 10)
            {
                // A margin of -5 means the first page is showing, so only the right arrow is
                // offered.
                if (m_MinToolStackPanel.Margin.Left == -5)	//第一组
                {
                    m_LeftMinToolBtn.Visibility = System.Windows.Visibility.Hidden;//左边按鈕
                    m_RightMinToolBtn.Visibility = Visibility.Visible; //右方按鈕
                }
                else if (m_MinToolStackPanel.Margin.Left == -550 * (m_MinToolStackPanel.Children.Count / 10) - 5)
                {
                    // The margin equals the last page's offset, so only the left arrow is offered.
                    m_LeftMinToolBtn.Visibility = Visibility.Visible;//左边按鈕
                    m_RightMinToolBtn.Visibility = System.Windows.Visibility.Hidden; //右方按鈕
                }
                else if (m_MinToolStackPanel.Margin.Left > -550 * (m_MinToolStackPanel.Children.Count / 10) - 5)   //中间的
                {
                    // The margin lies between the first and last page, so both arrows are shown.
                    m_LeftMinToolBtn.Visibility = Visibility.Visible;//左边按鈕
                    m_RightMinToolBtn.Visibility = Visibility.Visible; //右方按鈕
                }
                else
                {
                    // Reached when the margin is further left than the last page, for example
                    // after icons were removed. The strip moves back one page, and the arrows are
                    // set on a later call.
                    if (m_MinToolStackPanel.Margin.Left < -550 * (m_MinToolStackPanel.Children.Count / 10) - 5)
                    {
                        // Shifts one page (550) to the right, toward the first page.
                        m_MinToolStackPanel.Margin = new System.Windows.Thickness(m_MinToolStackPanel.Margin.Left + 550, 0, 0, 0);
                    }
                }
                // Left alignment makes the negative left margin slide the content; a centred panel
                // would not page the same way.
                m_MinToolStackPanel.HorizontalAlignment = HorizontalAlignment.Left;
            }
            //若小于11
            else
            {
                //居中显示,左右按钮隐藏
                m_LeftMinToolBtn.Visibility = System.Windows.Visibility.Hidden;//左边按鈕
                // With 10 or fewer icons everything fits on one page, so neither arrow is needed.
                m_RightMinToolBtn.Visibility = System.Windows.Visibility.Hidden;//右方按鈕
                m_MinToolStackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                // Resets the margin to zero rather than to the -5 first-page offset, which applies
                // only while paging.
                m_MinToolStackPanel.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// 删除最小化图标事件
        /// </summary>
        /// <param name="window"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveEvent(Window window, MiniMizeWindowType miniMizeWindowType)
        {
            // Exceptions are logged and not rethrown, so callers never see a failure here.
            try
            {
                // The broadcast icon is matched by type, not by window. The broadcast process is
                // told by message first, then the icon is removed by type.
                if (miniMizeWindowType == MiniMizeWindowType.BROADCAST)
                {
                    SendMessageToExe(ObvoTorValue.BroadCastExeProcessName, ObvoTorValue.BroadCastMessage);
                    // ForceRemoveEvent queues the removal on the dispatcher. When called on the UI
                    // thread, the count checked below still includes the broadcast icon.
                    ForceRemoveEvent(miniMizeWindowType);
                    // When the count drops to an exact multiple of 10 (for example 21 to 20), the
                    // last page is left empty. The strip steps back one page unless it is already
                    // on the first, and the right arrow is hidden.
                    if (m_MinToolStackPanel.Children.Count % 10 == 0 && m_MinToolStackPanel.Children.Count >= 10)
                    {
                        if (m_MinToolStackPanel.Margin.Left != -5)
                        {
                            m_MinToolStackPanel.Margin = new System.Windows.Thickness(m_MinToolStackPanel.Margin.Left + 550, 0, 0, 0);
                        }
                        m_RightMinToolBtn.Visibility = Visibility.Hidden;
                    }
                }
                else if (miniMizeWindowType == MiniMizeWindowType.GUIDANCE || miniMizeWindowType == MiniMizeWindowType.TEACHINGCASE
                || miniMizeWindowType == MiniMizeWindowType.COURSEWARE || miniMizeWindowType == MiniMizeWindowType.TASK
                || miniMizeWindowType == MiniMizeWindowType.SUBJECTTOOl)
                {
                    // Icons are matched by reference to their window. Only the first match is
                    // removed.
                    foreach (MinToolItem tempminitool in m_MinToolStackPanel.Children)
                    {
                        if (tempminitool.m_Window == window)
                        {
                            // The break below is needed because the foreach would throw on its
                            // next step after the collection changes.
                            m_MinToolStackPanel.Children.Remove(tempminitool);
                            if (m_MinToolStackPanel.Children.Count % 10 == 0 && m_MinToolStackPanel.Children.Count >= 10)
                            {
                                if (m_MinToolStackPanel.Margin.Left != -5)
                                {
                                    m_MinToolStackPanel.Margin = new System.Windows.Thickness(m_MinToolStackPanel.Margin.Left + 550, 0, 0, 0);
                                }
                                m_RightMinToolBtn.Visibility = Visibility.Hidden;
                                // A multiple of 10 that is 10 or fewer means exactly 10 icons,
                                // which is a single page, so the left arrow goes too.
                                if (m_MinToolStackPanel.Children.Count <= 10)
                                {
                                    m_LeftMinToolBtn.Visibility = Visibility.Hidden;
                                }
                            }
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("hPzi:" + ex.Message, true);
            }
        }


        /// <summary>
        /// Restores the window from its minimized state. It is queued with BeginInvoke, so it can
        /// be called from the message hook or from another thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BroadCastMinMize()
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Removes any effect set on the main grid.
                    this.m_SecondMainGrid.Effect = null;
                    this.WindowState = System.Windows.WindowState.Normal;
                    // Topmost is set here and is not cleared in this method.
                    this.Topmost = true;
                    this.Focus();
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("BroadCastMinMize:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 强制删除最小化图标事件
        /// </summary>
        /// <param name="miniMizeWindowType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForceRemoveEvent(MiniMizeWindowType miniMizeWindowType)
        {
            try
            {
                // The try/catch covers only the queuing. Exceptions thrown inside the queued
                // action are raised later on the dispatcher thread, and the method returns before
                // any icon is removed.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    for (int i = 0; i < m_MinToolStackPanel.Children.Count; i++)
                    {
                        // The cast expects every child of the strip to be a MinToolItem. Only the
                        // first icon of the given type is removed, because of the break.
                        if (((MinToolItem)m_MinToolStackPanel.Children[i]).m_minMizeEnum == miniMizeWindowType)
                        {
                            m_MinToolStackPanel.Children.RemoveAt(i);
                            // Uses the same page step-back rule as RemoveEvent: an exact multiple
                            // of 10 icons (at least 10) leaves the last page empty.
                            if (m_MinToolStackPanel.Children.Count % 10 == 0 && m_MinToolStackPanel.Children.Count >= 10)
                            {
                                if (m_MinToolStackPanel.Margin.Left != -5)
                                {
                                    m_MinToolStackPanel.Margin = new System.Windows.Thickness(m_MinToolStackPanel.Margin.Left + 550, 0, 0, 0);
                                }
                                m_RightMinToolBtn.Visibility = Visibility.Hidden;
                                if (m_MinToolStackPanel.Children.Count <= 10)
                                {
                                    m_LeftMinToolBtn.Visibility = Visibility.Hidden;
                                }
                            }
                            break;
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("ForceRemoveEvent:" + ex.Message, true);
            }
        }

        //最左按鈕事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_LeftMinToolBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The left arrow moves the strip one page right. There is no bound check here; the
                // arrow is hidden on the first page, and MinToolGridUIAdjust then resets the
                // arrows for the new position.
                m_MinToolStackPanel.Margin = new System.Windows.Thickness(m_MinToolStackPanel.Margin.Left + 550, 0, 0, 0);
                MinToolGridUIAdjust();
            }
            catch (Exception ex)
            {
                InfoLog.write("doIt:" + ex.Message, true);
            }

        }

        //最右按鈕事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_RightMinToolBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The right arrow moves the strip one page left. It relies on the arrow being
                // hidden on the last page.
                m_MinToolStackPanel.Margin = new System.Windows.Thickness(m_MinToolStackPanel.Margin.Left - 550, 0, 0, 0);
                MinToolGridUIAdjust();
            }
            catch (Exception ex)
            {
                InfoLog.write("mWO:" + ex.Message, true);
            }
        }

        #region 最小化方向
        //底部最小化触发事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Separators are drawn as 70-by-1 lines. Their orientation follows the docking
                // direction.
                int separatorLength = 70;
                m_MinMaxBtn.Visibility = System.Windows.Visibility.Visible;
                sp_Button.Visibility = Visibility.Hidden;
                Button GetButton = sender as Button;
                // The Tag chooses the direction. A button without a Tag throws here, and the error
                // is caught and logged below.
                strMinDirectionFlag = GetButton.Tag.ToString();
                // All four panels are emptied first because a WPF element can have only one
                // parent. Adding a Listobj element to a new panel while it is still in the old one
                // would throw.
                dp_rootLift.Children.Clear();
                dp_rootRight.Children.Clear();
                dp_rootTop.Children.Clear();
                dp_rootBottom.Children.Clear();
                if (strMinDirectionFlag.Equals("upleft"))
                {
                    m_SecondMainGridBottom.Visibility = Visibility.Visible;
                    m_SecondMainGridRight.Visibility = Visibility.Visible;
                    m_SecondMainGridLift.Visibility = Visibility.Visible;
                    m_SecondMainGridTop.Visibility = Visibility.Hidden;
                    // Items dock to the top and stack vertically, so separators become horizontal
                    // 70-by-1 lines.
                    foreach (UIElement ss in Listobj)
                    {
                        DockPanel.SetDock(ss, Dock.Top);
                        if (ss is Border)
                        {
                            (ss as Border).Width = separatorLength;
                            (ss as Border).Height = 1;
                        }
                        dp_rootTop.Children.Add(ss);
                    }
                    // While IsVisble is false, the top grid is pushed off-screen with negative
                    // margins.
                    if (!IsVisble)
                    {
                        m_SecondMainGridTop.Margin = new Thickness(0, -640, -70, 0);
                    }
                }
                else if (strMinDirectionFlag.Equals("right"))
                {
                    m_SecondMainGridBottom.Visibility = Visibility.Visible;
                    m_SecondMainGridRight.Visibility = Visibility.Visible;
                    m_SecondMainGridLift.Visibility = Visibility.Hidden;
                    m_SecondMainGridTop.Visibility = Visibility.Visible;
                    foreach (UIElement ss in Listobj)
                    {
                        // Items dock left and run horizontally, so separators become vertical
                        // 1-by-70 lines.
                        DockPanel.SetDock(ss, Dock.Left);
                        if (ss is Border)
                        {
                            {
                                (ss as Border).Width = 1;
                                (ss as Border).Height = separatorLength;
                            }
                        }
                        dp_rootLift.Children.Add(ss);
                    }
                    if (!IsVisble)
                    {
                        // A fixed width of 640 matches the -640 left margin, so the grid sits
                        // exactly off-screen.
                        m_SecondMainGridLift.Width = 640;
                        m_SecondMainGridLift.Margin = new Thickness(-640, 0, 0, 0);
                    }
                }
                else if (strMinDirectionFlag.Equals("upri"))
                {
                    m_SecondMainGridBottom.Visibility = Visibility.Visible;
                    m_SecondMainGridRight.Visibility = Visibility.Hidden;
                    m_SecondMainGridLift.Visibility = Visibility.Visible;
                    m_SecondMainGridTop.Visibility = Visibility.Visible;
                    foreach (UIElement ss in Listobj)
                    {
                        // Same as the left case, but the items fill the right panel.
                        DockPanel.SetDock(ss, Dock.Right);
                        if (ss is Border)
                        {
                            (ss as Border).Width = 1;
                            (ss as Border).Height = separatorLength;
                        }
                        dp_rootRight.Children.Add(ss);
                    }
                    if (!IsVisble)
                    {
                        // The right grid is moved off-screen by 710 units while hidden.
                        m_SecondMainGridRight.Margin = new Thickness(0, 0, -710, 0);
                    }
                    // UpdateLayout forces measure and arrange now, so the new children have sizes
                    // before this handler returns.
                    dp_rootRight.UpdateLayout();
                    m_SecondMainGridRight.UpdateLayout();
                }
                else
                {
                    // Any Tag other than "upleft", "right" and "upri" falls here and fills the
                    // bottom panel.
                    m_SecondMainGridBottom.Visibility = Visibility.Hidden;
                    m_SecondMainGridRight.Visibility = Visibility.Visible;
                    m_SecondMainGridLift.Visibility = Visibility.Visible;
                    m_SecondMainGridTop.Visibility = Visibility.Visible;
                    foreach (UIElement ss in Listobj)
                    {
                        DockPanel.SetDock(ss, Dock.Bottom);
                        if (ss is Border)
                        {
                            (ss as Border).Width = separatorLength;
                            (ss as Border).Height = 1;
                        }
                        dp_rootBottom.Children.Add(ss);
                    }
                }
                // This sits outside the if chain, so the bottom grid's off-screen margin is
                // applied for every direction while IsVisble is false.
                if (!IsVisble)
                {
                    m_SecondMainGridBottom.Margin = new Thickness(0, 0, -70, -640);
                }
                m_SecondMainGrid.UpdateLayout();
            }
            catch (Exception ex)
            {
                // The log includes the stack trace, unlike most handlers in this class.
                InfoLog.write("kzB:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion 最小化方向

        /// <summary>
        /// 设置窗口是否需要显示
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetGridVisibility(Visibility bTop, Visibility bBottom, Visibility bLeft, Visibility bRight)
        {
            try
            {
                // The parameters arrive in the order top, bottom, left, right; each is assigned to
                // its matching grid.
                m_SecondMainGridBottom.Visibility = bBottom;
                m_SecondMainGridRight.Visibility = bRight;
                m_SecondMainGridLift.Visibility = bLeft;
                m_SecondMainGridTop.Visibility = bTop;
            }
            catch (Exception ex)
            {
                InfoLog.write("SetGridVisibility:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Runs when the class member window is closed. It turns off the online-student selection
        /// and may turn the arrow tool back on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Classmembershowwindow_ClickCloseEvent()
        {
            try
            {
                SetOnlineStuSelected = false;
                //设置点名为否，画笔和橡皮都没有开启的时候，箭头才能为开启
                if (!SetPaintBrushSelected && !SetRubberSelected)
                {
                    SetArrowSelected = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("vNQyre:" + ex.Message, true);
            }
        }

        /// <summary>  
        /// 使用PushFrame函数 让dispatcher进入一个新的消息循环  
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoEvents()
        {
            try
            {
                // The frame runs a nested message loop until ExitFrames sets Continue to false.
                DispatcherFrame frame = new DispatcherFrame();
                // The exit callback is queued at Background priority, which is below input and
                // render. Pending higher-priority work is therefore processed before the loop
                // ends. CurrentDispatcher is the calling thread's dispatcher, so this must run on
                // the UI thread.
                DispatcherOperation doperation = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                try
                {
                    // PushFrame blocks until the frame stops. Other handlers can run inside this
                    // call, so state may change before DoEvents returns.
                    Dispatcher.PushFrame(frame);
                }
                catch (Exception ex)
                {
                    InfoLog.write("UFKOZG1ex:" + ex.Message, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("UFKOZGex:" + ex.Message, true);
            }

        }

        /// <summary>  
        /// 这个方法把Frame的Continue设置为false 也就是会中断刚才PushFrame里产生的消息循环  
        /// </summary>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Object ExitFrames(Object frame)
        {
            try
            {
                ((DispatcherFrame)frame).Continue = false;
            }
            catch (Exception ex)
            {
                InfoLog.write("5hs:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            // The callback's return value is not needed, so null is returned.
            return null;
        }

        #region 背景颜色切换
        /// <summary>
        /// 背景颜色切换
        /// </summary>
        /// <param name="type"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeBackGround(int type)
        {
            // 1 is white, 2 is green and 3 is black. Any other value leaves the background
            // unchanged.
            if (type == 1)
            {
                OnClic_WhiteBack();
            }
            else if (type == 2)
            {
                OnClick_GreenBack();
            }
            else if (type == 3)
            {
                OnClick_BlackBack();
            }



        }
        /// <summary>
        /// 改成白色背景
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClic_WhiteBack()
        {
            try
            {

                // The grid and m_SCB each get their own brush instance of the same colour, so
                // changing one brush does not affect the other.
                m_backgroundgrid.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)255, (byte)255, (byte)255, (byte)255));
                m_SCB = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)255, (byte)255, (byte)255, (byte)255));
            }
            catch (Exception ex)
            {
                InfoLog.write("PJ32nW:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 改变为黑色背景
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_BlackBack()
        {
            try
            {

                // Black is drawn as near-black RGB 10,10,10, not pure black.
                m_backgroundgrid.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)255, (byte)10, (byte)10, (byte)10));
                m_SCB = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)255, (byte)10, (byte)10, (byte)10));
            }
            catch (Exception ex)
            {
                InfoLog.write("21VizU:" + ex.Message, true);
            }
        }


        /// <summary>
        /// 更改为绿色背景
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_GreenBack()
        {
            try
            {

                // Green is a dark shade, RGB 15,38,30.
                m_backgroundgrid.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)255, (byte)15, (byte)38, (byte)30));
                m_SCB = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)255, (byte)15, (byte)38, (byte)30));
            }
            catch (Exception ex)
            {
                InfoLog.write("XkfcA:" + ex.Message, true);
            }
        }


        #endregion 背景颜色切换

        /// <summary>
        /// 窗口加载完成的触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnContentRendered_Window(object sender, EventArgs e)
        {
            try
            {
                // Defaults to the whiteboard only when no teaching mode was set earlier, so a mode
                // chosen before the first render is kept.
                if (TeachCondition == TeachTypeEnum.None)
                {
                    TeachCondition = TeachTypeEnum.WhiteBoard;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("BvXU:" + ex.Message, true);
            }
        }

        #region 消息通信
        /// <summary>
        /// Sequential layout with the fields dwData, cbData and lpData matches the Win32
        /// COPYDATASTRUCT, which is what lets Marshal pass it to and from SendMessage.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// LPStr marshals the text as an ANSI null-terminated string. This matches cbData being
            /// computed with Encoding.Default plus 1.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendMessageToExe(string exename, string msg)
        {
            // The given name is used as the window title, with no class name, to find the target
            // window.
            IntPtr ptr = (IntPtr)FindWindow(null, exename);
            CopyDataStruct cd;
            // dwData is set to 1; WndProc below does not read it.
            cd.dwData = (IntPtr)1;
            cd.lpData = msg;
            // For "abc" this gives 3 bytes plus 1 for the terminator, so cbData is 4.
            cd.cbData = System.Text.Encoding.Default.GetBytes(msg).Length + 1;
            // SendMessage is synchronous and returns only after the target window has processed
            // the message.
            SendMessage(ptr, WM_COPYDATA, 0, ref cd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The window handle exists only once the source is initialized, so the hook is added
            // here rather than in the constructor.
            base.OnSourceInitialized(e);

            HwndSource source = HwndSource.FromVisual(this) as HwndSource;

            if (source != null)
            {
                IntPtr handle = source.Handle;
                // From now on WndProc sees every message sent to this window.
                source.AddHook(WndProc);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_COPYDATA) // receiving text  
            {
                // The string is copied out of the sender's buffer, which is valid only while this
                // message is being handled.
                CopyDataStruct cds = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));
                string szRecievedText = cds.lpData;
                // A wake-up message restores the window, and a kill message removes the broadcast
                // icon. Any other text is ignored.
                if (szRecievedText == ObvoTorValue.WakeupMessage)
                {
                    BroadCastMinMize();
                }
                else if (szRecievedText == ObvoTorValue.KillBroadCastMessage)
                {
                    ForceRemoveEvent(MiniMizeWindowType.BROADCAST);
                }
            }
            // handled is left false, so WPF passes the message on and this return value is not
            // used as the result.
            return hwnd;

        }
        #endregion

        #region 年级备课 相关事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_m_UserBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Toggles the user menu and closes the three tool grids. Failures are swallowed
                // silently.
                popup_menu.IsOpen = !popup_menu.IsOpen;
                CloseThreeToolGrid();
            }
            catch (Exception ex)
            {

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_m_UserBtntable(object sender, RoutedEventArgs e)
        {

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClick_Qhyh()
        {
            try
            {
                // The prompt appears only while a class is in progress. If the class has already
                // ended, nothing happens at all and the user is not switched.
                if (StaticVariableEnum.ctClassType != ClassType.ClassEND)
                {
                    DsCloseTipWindow winclosetip = new DsCloseTipWindow("切换用户操作将会结束此节课堂，您确定要切换吗？", "切换用户", "取消按钮");
                    // The dialog is registered as the current alert window before it is shown
                    // modally.
                    Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = winclosetip;
                    winclosetip.ShowDialog();
                    // A false flag means the user cancelled.
                    if (!winclosetip.flag)
                    {
                        return;
                    }
                    if (OwnerWindow != null)
                    {
                        OwnerWindow.ChangeUser(true);
                    }
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_Exit(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null sender marks a call from code, which skips both the statistics record and
                // the confirmation dialog.
                if (sender != null)
                {
                    DataStatisticsController.m_DataStatisticsController.AddOperCode("40");//点击退出按钮
                }

                if (sender != null)
                {
                    string strMsg = "退出操作将会结束此节课堂，您确定要退出吗？";
                    if (SystemConfigInfo.s_IsOffline)
                    {
                        strMsg = "离线课堂一经退出，将统一上传备课时间、学生表扬等课堂数据。您确定要退出吗？";
                    }

                    DsCloseTipWindow winclosetip = new DsCloseTipWindow(strMsg, "退出", "取消按钮");
                    winclosetip.ShowDialog();
                    if (!winclosetip.flag)
                    {
                        return;
                    }
                }

                if (OwnerWindow != null)
                {
                    try
                    {
                        // The class is ended first, then the owner window is told about the
                        // change, and then this window is hidden.
                        OnClick_m_ClessOverBtn(null, null);
                        OwnerWindow.ChangeUserFromOutSide(false, false);
                        try
                        {
                            this.Hide();
                        }
                        catch { }
                        // Waits 2 seconds on the UI thread before checking the owner window. If
                        // the owner is not visible, the welcome window is closed, CefSharp is shut
                        // down, and the process exits with code 0. Otherwise the process keeps
                        // running with this window hidden.
                        Thread.Sleep(2000);
                        if (OwnerWindow.Visibility != Visibility.Visible)
                        {
                            OwnerWindow.m_welcome.Close();
                            CefSharp.Cef.Shutdown();
                            System.Environment.Exit(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("gOMYdfwg1:" + ex.Message, true);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion 其他页面相关逻辑
    }
}
