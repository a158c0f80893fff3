/*
 * Shows a maximized, topmost overlay that darkens the primary screen except for one rectangular
 * opening, m_SpotLightBorder, whose position and size are held entirely in its Margin. Each change
 * to that margin is followed by ResetShadowGridLocation and then ResetEllipseLocation, which
 * derive the four dark grids, the close button and the four corner handles from it. Margin changes
 * come from dragging the border, dragging a corner ellipse, or the public Caltelio_Move and
 * Caltelio_Stretching calls. Mouse drags share m_tOldPoint and m_tNewPoint, and the old point
 * advances after every move so each offset is incremental. Clicking the close button raises
 * WindowCloseEvent and then closes the window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Input;
using RalvaRia.ObteRix;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using ZalviRen;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// SpotlightWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SpotlightWindow : Window
    {
        /// <summary>
        /// 鼠标决定的起点
        /// </summary>
        private Point m_tOldPoint;

        /// <summary>
        /// 鼠标决定的终点
        /// </summary>
        private Point m_tNewPoint;

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        public delegate void CloseEvent();

        /// <summary>
        /// Backing field for WindowCloseEvent. It stays null until a handler subscribes, which is
        /// why OnClick_CloseBtn checks it before invoking.
        /// </summary>
        private CloseEvent m_CloseEvent;
        public event CloseEvent WindowCloseEvent
        {
            add
            {
                // Delegate.Combine with a null field simply yields the new handler, so the first
                // subscription needs no special case.
                this.m_CloseEvent = ((CloseEvent)Delegate.Combine(this.m_CloseEvent, value));
            }
            remove
            {
                // Removing the last remaining handler sets the field back to null.
                this.m_CloseEvent = ((CloseEvent)Delegate.Remove(this.m_CloseEvent, value));
            }
        }
        /// <summary>
        /// Sets the window to cover the primary screen and places an initial 400 by 400 spotlight
        /// in its centre.
        /// </summary>
        public SpotlightWindow()
        {
            InitializeComponent();

            try
            {
                // A failure to load the icon is swallowed, so the window still opens without it.
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));

            }
            catch (System.Exception)
            {
            }
            WindowState = WindowState.Maximized;
            Topmost = true;
            Left = 0;
            Top = 0;

            // These sizes become this.Width and this.Height, which ResetShadowGridLocation uses to
            // size the dark grids.
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;

            m_SpotLightBorder.MaxWidth = SystemParameters.PrimaryScreenWidth;
            // The maximum height leaves room for the close button, which sits above or below the
            // spotlight.
            m_SpotLightBorder.MaxHeight = SystemParameters.PrimaryScreenHeight - m_closebtn.Height;

            m_SpotLightBorder.MinWidth = 100;
            m_SpotLightBorder.MinHeight = 100;

            // Each margin is half the screen minus 200, which leaves a 400-unit box. For example,
            // on a 1920 by 1080 screen the left and right margins are 760 and the top and bottom
            // are 340, so the box is 1920 - 1520 = 400 wide.
            m_SpotLightBorder.Margin = new Thickness(SystemParameters.PrimaryScreenWidth / 2 - 200, SystemParameters.PrimaryScreenHeight / 2 - 200, SystemParameters.PrimaryScreenWidth / 2 - 200, SystemParameters.PrimaryScreenHeight / 2 - 200);
            // The shadow grids are placed first, and the ellipses afterwards, because the ellipses
            // read the same margin only after layout has been updated.
            ResetShadowGridLocation();

            // Replaces the close button position set inside ResetShadowGridLocation. On 1920 by
            // 1080 this gives left and right 925 and top 740 (340 + 400) with bottom 270, which is
            // a 70 by 70 slot centred directly under the spotlight.
            m_closebtn.Margin = new Thickness(m_SpotLightBorder.Margin.Left + 200 - 35, m_SpotLightBorder.Margin.Top + 400, m_SpotLightBorder.Margin.Right + 200 - 35, m_SpotLightBorder.Margin.Bottom - 70);

            ResetEllipseLocation();
        }


        #region 卡主
        /// <summary>
        /// Runs the dispatcher in a nested frame until all queued work above Background priority
        /// has been processed, then returns.
        /// </summary>
        public void DoEvents()
        {
            try
            {
                DispatcherFrame frame = new DispatcherFrame();
                // ExitFrames is queued at Background priority, so it runs only after the
                // higher-priority pending work. It ends the nested frame.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                try
                {
                    // PushFrame blocks here until ExitFrames clears Continue. An
                    // InvalidOperationException, such as one raised when dispatcher processing is
                    // disabled, is ignored.
                    Dispatcher.PushFrame(frame);
                }
                catch (InvalidOperationException)
                {
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Setting Continue to false makes the pending PushFrame in DoEvents return.
        /// </summary>
        private Object ExitFrames(Object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
        #endregion

        #region 四个小椭圆的拖动事件
        //鼠标按下
        private void OnMouseLeftButtonDown_Ellipse(object sender, MouseButtonEventArgs e)
        {
            // GetPosition(null) gives coordinates relative to the window, the same reference used
            // by the move handler, so offsets between the two points are consistent.
            try
            {
                //记录下鼠标按下的坐标。
                m_tOldPoint = e.GetPosition(null);

                //如果鼠标不是左键按下，则返回
                if (e.LeftButton != MouseButtonState.Pressed)
                    return;

                //敲开鼠标的捕获。
                ((Ellipse)sender).CaptureMouse();
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown so a failed press cannot break the
                // overlay.
                InfoLog.write("【SpotlightWindow----OnMouseLeftButtonDown_Ellipse】" + ex.Message + ";" + ex.StackTrace, true);
            }
        }

        //鼠标弹起
        private void OnMouseLeftButtonUp_Ellipse(object sender, MouseButtonEventArgs e)
        {
            // Releasing capture here ends the drag, and later moves no longer reach the ellipse
            // handler.
            try
            {
                //鼠标弹起的时候清除Cursor。
                this.Cursor = null;
                //释放鼠标的捕获。
                ((Ellipse)sender).ReleaseMouseCapture();
            }
            catch (Exception ex)
            {
                InfoLog.write("【SpotlightWindow----OnMouseLeftButtonUp_Ellipse】" + ex.Message + ";" + ex.StackTrace, true);
            }
        }

        //鼠标移动
        private void OnMouseMove_Ellipse(object sender, MouseEventArgs e)
        {
            // Resizes the spotlight from whichever corner ellipse has captured the mouse, one
            // mouse-move step at a time.
            try
            {
                //如果鼠标左键已经按下。
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    //取得鼠标的终点。
                    m_tNewPoint = e.GetPosition(null);

                    //计算鼠标的位移差。
                    //横向。
                    double offsetX = m_tNewPoint.X - m_tOldPoint.X;
                    //纵向。
                    double offsetY = m_tNewPoint.Y - m_tOldPoint.Y;

                    // Forces layout so ActualWidth and ActualHeight reflect the margin set by the
                    // previous move before the bounds checks use them.
                    this.UpdateLayout();

                    // The corner is chosen by the ellipse's element name. For a top-left drag,
                    // positive offsets shrink the box, so each axis is tested against its size
                    // minus twice the offset. An axis whose result falls outside the Min and Max
                    // limits is dropped for this step. For example, width 400 with offsetX 160
                    // gives 400 - 320 = 80, which is below 100, so offsetX becomes 0.
                    if (((Ellipse)sender).Name == "m_lefttopellipse")
                    {
                        //如果拖动的位置已经超出了最小宽度
                        if (m_SpotLightBorder.ActualWidth - 2 * offsetX < m_SpotLightBorder.MinWidth || m_SpotLightBorder.ActualWidth - 2 * offsetX > m_SpotLightBorder.MaxWidth)
                        {
                            offsetX = 0;
                        }
                        if (m_SpotLightBorder.ActualHeight - 2 * offsetY < m_SpotLightBorder.MinHeight || m_SpotLightBorder.ActualHeight - 2 * offsetY > m_SpotLightBorder.MaxHeight)
                        {
                            offsetY = 0;
                        }
                        // Only the left and top margins move, so the opposite corner stays
                        // anchored.
                        m_SpotLightBorder.Margin = new Thickness(m_SpotLightBorder.Margin.Left + offsetX, m_SpotLightBorder.Margin.Top + offsetY, m_SpotLightBorder.Margin.Right, m_SpotLightBorder.Margin.Bottom);
                    }
                    else if (((Ellipse)sender).Name == "m_leftbottomellipse")
                    {
                        //如果拖动的位置已经超出了最小宽度
                        if (m_SpotLightBorder.ActualWidth - 2 * offsetX < m_SpotLightBorder.MinWidth || m_SpotLightBorder.ActualWidth - 2 * offsetX > m_SpotLightBorder.MaxWidth)
                        {
                            offsetX = 0;
                        }
                        //如果拖动的位置已经超出了最小宽度
                        if (m_SpotLightBorder.ActualHeight + 2 * offsetY < m_SpotLightBorder.MinHeight || m_SpotLightBorder.ActualHeight + 2 * offsetY > m_SpotLightBorder.MaxHeight)
                        {
                            offsetY = 0;
                        }
                        // The bottom margin shrinks by offsetY, so dragging this handle down grows
                        // the height while the top edge stays put.
                        m_SpotLightBorder.Margin = new Thickness(m_SpotLightBorder.Margin.Left + offsetX, m_SpotLightBorder.Margin.Top, m_SpotLightBorder.Margin.Right, m_SpotLightBorder.Margin.Bottom - offsetY);
                    }
                    else if (((Ellipse)sender).Name == "m_righttopellipse")
                    {
                        //如果拖动的位置已经超出了最小宽度
                        if (m_SpotLightBorder.ActualWidth + 2 * offsetX < m_SpotLightBorder.MinWidth || m_SpotLightBorder.ActualWidth + 2 * offsetX > m_SpotLightBorder.MaxWidth)
                        {
                            offsetX = 0;
                        }
                        //如果拖动的位置已经超出了最小宽度
                        if (m_SpotLightBorder.ActualHeight - 2 * offsetY < m_SpotLightBorder.MinHeight || m_SpotLightBorder.ActualHeight - 2 * offsetY > m_SpotLightBorder.MaxHeight)
                        {
                            offsetY = 0;
                        }
                        // The right margin shrinks by offsetX, so dragging right grows the width,
                        // and the top margin follows the vertical drag.
                        m_SpotLightBorder.Margin = new Thickness(m_SpotLightBorder.Margin.Left, m_SpotLightBorder.Margin.Top + offsetY, m_SpotLightBorder.Margin.Right - offsetX, m_SpotLightBorder.Margin.Bottom);
                    }
                    else if (((Ellipse)sender).Name == "m_rightbottomellipse")
                    {
                        //如果拖动的位置已经超出了最小宽度
                        if (m_SpotLightBorder.ActualWidth + 2 * offsetX < m_SpotLightBorder.MinWidth || m_SpotLightBorder.ActualWidth + 2 * offsetX > m_SpotLightBorder.MaxWidth)
                        {
                            offsetX = 0;
                        }
                        //如果拖动的位置已经超出了最小宽度
                        if (m_SpotLightBorder.ActualHeight + 2 * offsetY < m_SpotLightBorder.MinHeight || m_SpotLightBorder.ActualHeight + 2 * offsetY > m_SpotLightBorder.MaxHeight)
                        {
                            offsetY = 0;
                        }
                        // Both the right and bottom margins shrink, so the bottom-right corner
                        // follows the mouse and the top-left corner stays fixed.
                        m_SpotLightBorder.Margin = new Thickness(m_SpotLightBorder.Margin.Left, m_SpotLightBorder.Margin.Top, m_SpotLightBorder.Margin.Right - offsetX, m_SpotLightBorder.Margin.Bottom - offsetY);
                    }
                    //拖动后的终点坐标，就是下一次拖动的起点坐标。
                    m_tOldPoint = m_tNewPoint;
                    // Runs after m_tOldPoint has advanced, so the next move event measures from
                    // this position.
                    ResetShadowGridLocation();

                    ResetEllipseLocation();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【SpotlightWindow----OnMouseMove_Ellipse】" + ex.Message + ";" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 小椭圆定位函数
        /// </summary>
        private void ResetEllipseLocation()
        {
            try
            {
                // Positions are computed from the border's margin after a forced layout pass.
                UpdateLayout();
                // Each handle is offset by half its own width and height so its centre sits
                // exactly on the matching spotlight corner. The two sides it does not use are set
                // to zero.
                m_lefttopellipse.Margin = new Thickness(m_SpotLightBorder.Margin.Left - m_lefttopellipse.Width / 2, m_SpotLightBorder.Margin.Top - m_lefttopellipse.Height / 2, 0, 0);
                m_leftbottomellipse.Margin = new Thickness(m_SpotLightBorder.Margin.Left - m_leftbottomellipse.Width / 2, 0, 0, m_SpotLightBorder.Margin.Bottom - m_leftbottomellipse.Height / 2);
                m_righttopellipse.Margin = new Thickness(0, m_SpotLightBorder.Margin.Top - m_righttopellipse.Height / 2, m_SpotLightBorder.Margin.Right - m_righttopellipse.Width / 2, 0);
                m_rightbottomellipse.Margin = new Thickness(0, 0, m_SpotLightBorder.Margin.Right - m_rightbottomellipse.Width / 2, m_SpotLightBorder.Margin.Bottom - m_rightbottomellipse.Height / 2);
            }
            catch (Exception ex)
            {
                InfoLog.write("【SpotlightWindow----ResetEllipseLocation】" + ex.Message + ";" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 黑色半透明区域定位
        /// </summary>
        private void ResetShadowGridLocation()
        {
            try
            {
                UpdateLayout();
                // The top grid spans from the window's top down to the spotlight's top edge,
                // because its bottom margin equals the window height minus the border's top
                // margin. The int casts drop any fractional part of the margins.
                m_TopGrid.Margin = new Thickness(0, 0, 0, this.Height - (int)m_SpotLightBorder.Margin.Top);
                m_BottomGrid.Margin = new Thickness(0, this.Height - (int)m_SpotLightBorder.Margin.Bottom, 0, 0);
                // The left and right grids cover only the band between the spotlight's top and
                // bottom edges, so they never overlap the top and bottom grids.
                m_LeftGrid.Margin = new Thickness(0, (int)m_SpotLightBorder.Margin.Top, this.Width - (int)m_SpotLightBorder.Margin.Left, (int)m_SpotLightBorder.Margin.Bottom);
                m_RightGrid.Margin = new Thickness(this.Width - (int)m_SpotLightBorder.Margin.Right, (int)m_SpotLightBorder.Margin.Top, 0, (int)m_SpotLightBorder.Margin.Bottom);

                // A bottom margin of zero or less means the spotlight touches or passes the screen
                // bottom. In that case the close button is centred just above the box, and
                // otherwise it is centred just below it.
                if (m_SpotLightBorder.Margin.Bottom <= 0.0)
                {
                    //上方关闭按钮
                    m_closebtn.Margin = new Thickness(m_SpotLightBorder.Margin.Left + m_SpotLightBorder.ActualWidth / 2 - m_closebtn.ActualWidth / 2,
                        m_SpotLightBorder.Margin.Top - m_closebtn.ActualHeight, m_SpotLightBorder.Margin.Right + m_SpotLightBorder.ActualWidth / 2 - m_closebtn.ActualWidth / 2,
                        m_SpotLightBorder.Margin.Bottom + m_SpotLightBorder.ActualHeight);
                }
                else
                {
                    //下方关闭按钮
                    m_closebtn.Margin = new Thickness(m_SpotLightBorder.Margin.Left + m_SpotLightBorder.ActualWidth / 2 - m_closebtn.ActualWidth / 2,
                        m_SpotLightBorder.Margin.Top + m_SpotLightBorder.ActualHeight, m_SpotLightBorder.Margin.Right + m_SpotLightBorder.ActualWidth / 2 - m_closebtn.ActualWidth / 2,
                        m_SpotLightBorder.Margin.Bottom - m_closebtn.ActualHeight);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【SpotlightWindow----ResetShadowGridLocation】" + ex.Message + ";" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_SpotLightBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //双击不管
                if (e.ClickCount >= 2)
                {
                    return;
                }

                //记录下鼠标按下的坐标。
                m_tOldPoint = e.GetPosition(null);

                //如果鼠标不是左键按下，则返回
                if (e.LeftButton != MouseButtonState.Pressed)
                    return;

                // The move cursor shown during the drag is cleared again in the button-up handler.
                this.Cursor = Cursors.SizeAll;

                //俘获鼠标
                m_SpotLightBorder.CaptureMouse();
            }
            catch (Exception ex)
            {
                InfoLog.write("【SpotlightWindow----m_SpotLightBorder_MouseLeftButtonDown】" + ex.Message + ";" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_SpotLightBorder_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                //如果鼠标左键已经按下。
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    //取得鼠标的终点。
                    m_tNewPoint = e.GetPosition(null);

                    //计算鼠标的位移差。
                    //横向。
                    double offsetX = m_tNewPoint.X - m_tOldPoint.X;
                    //纵向。
                    double offsetY = m_tNewPoint.Y - m_tOldPoint.Y;

                    this.UpdateLayout();

                    // An offset is discarded if it would push more than half the spotlight past
                    // the left or right screen edge. For example, width 400, left margin -150 and
                    // offsetX -60 give -210, which is at most -200, so offsetX becomes 0.
                    if ((offsetX + m_SpotLightBorder.Margin.Left <= -m_SpotLightBorder.ActualWidth / 2) || (-offsetX + m_SpotLightBorder.Margin.Right <= -m_SpotLightBorder.ActualWidth / 2))
                    {
                        offsetX = 0;
                    }
                    if ((offsetY + m_SpotLightBorder.Margin.Top <= -m_SpotLightBorder.ActualHeight / 2) || (-offsetY + m_SpotLightBorder.Margin.Bottom <= -m_SpotLightBorder.ActualHeight / 2))
                    {
                        offsetY = 0;
                    }

                    // Opposite margins change by equal and opposite amounts, so the spotlight
                    // moves without changing size.
                    m_SpotLightBorder.Margin = new Thickness(m_SpotLightBorder.Margin.Left + offsetX, m_SpotLightBorder.Margin.Top + offsetY, m_SpotLightBorder.Margin.Right - offsetX, m_SpotLightBorder.Margin.Bottom - offsetY);

                    //拖动后的终点坐标，就是下一次拖动的起点坐标。
                    m_tOldPoint = m_tNewPoint;
                    ResetShadowGridLocation();

                    ResetEllipseLocation();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【SpotlightWindow----m_SpotLightBorder_MouseMove】" + ex.Message + ";" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_SpotLightBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //鼠标弹起的时候清除Cursor。
                this.Cursor = null;
                //释放鼠标的捕获。
                m_SpotLightBorder.ReleaseMouseCapture();
            }
            catch (Exception ex)
            {
                InfoLog.write("【SpotlightWindow----m_SpotLightBorder_MouseLeftButtonUp】" + ex.Message + ";" + ex.StackTrace, true);
            }
        }
        #endregion

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnClick_CloseBtn(object sender, RoutedEventArgs e)
        {
            // Subscribers are notified before Close, and a forced garbage collection runs
            // afterwards.
            try
            {
                if (m_CloseEvent != null && this != null)
                {
                    m_CloseEvent();
                }
                this.Close();

                GC.Collect();
            }
            catch (Exception ex)
            {
                InfoLog.write("【SpotlightWindow----OnClick_CloseBtn】" + ex.Message + ";" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 移动窗口
        /// </summary>
        /// <param name="OX"></param>
        /// <param name="OY"></param>
        public void Caltelio_Move(double OX, double OY)
        {
            // The work is queued on the window's dispatcher, so this can be called from any
            // thread. It returns before the move has been applied.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                try
                {
                    // The call is ignored while the left mouse button is down, so an external move
                    // cannot conflict with a drag in progress.
                    if (System.Windows.Input.Mouse.LeftButton != MouseButtonState.Pressed)
                    {
                        this.UpdateLayout();
                        // Applies the same half-width and half-height edge limits as the mouse
                        // drag, axis by axis.
                        if (OX + this.m_SpotLightBorder.Margin.Left <= -m_SpotLightBorder.ActualWidth / 2 || -OX + m_SpotLightBorder.Margin.Right <= -m_SpotLightBorder.ActualWidth / 2)
                        {
                            OX = 0;
                        }
                        if (OY + this.m_SpotLightBorder.Margin.Top <= -m_SpotLightBorder.ActualHeight / 2 || -OY + m_SpotLightBorder.Margin.Bottom <= -m_SpotLightBorder.ActualHeight / 2)
                        {
                            OY = 0;
                        }
                        this.m_SpotLightBorder.Margin = new Thickness(m_SpotLightBorder.Margin.Left + OX, m_SpotLightBorder.Margin.Top + OY, m_SpotLightBorder.Margin.Right - OX, m_SpotLightBorder.Margin.Bottom - OY);

                        ResetShadowGridLocation();
                        ResetEllipseLocation();
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only traced, because this runs inside a dispatcher callback
                    // with no caller to report to.
                    Trace.Write(ex);
                }
            }));
        }

        /// <summary>
        /// 拉伸窗口
        /// </summary>
        /// <param name="scale"></param>
        public void Caltelio_Stretching(double scale)
        {
            // Scales the spotlight about its centre by the given factor, using the window's
            // dispatcher like Caltelio_Move.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                try
                {
                    this.UpdateLayout();

                    // A factor is refused only when it would take either side below 100 and it
                    // does not enlarge. A factor above 1 still applies, so an undersized box can
                    // grow back.
                    if (m_SpotLightBorder.ActualWidth * scale < 100 || m_SpotLightBorder.ActualHeight * scale < 100)
                    {
                        if (scale <= 1)
                        {
                            return;
                        }
                    }
                    // A factor is refused when it would exceed the window width, or the height
                    // minus the close button, unless it shrinks. This keeps the same allowance as
                    // MaxHeight.
                    if (m_SpotLightBorder.ActualWidth * scale > this.Width || m_SpotLightBorder.ActualHeight * scale > this.Height - m_closebtn.Height)
                    {
                        if (scale >= 1)
                        {
                            return;
                        }
                    }

                    // Every margin is reduced by half the change in size, which keeps the centre
                    // fixed. For example, width 400 with scale 1.5 gives 600 / 2 - 200 = 100, so
                    // the left and right margins each drop by 100 and the width becomes 600.
                    m_SpotLightBorder.Margin = new Thickness(m_SpotLightBorder.Margin.Left - (m_SpotLightBorder.ActualWidth * scale / 2 - m_SpotLightBorder.ActualWidth / 2), m_SpotLightBorder.Margin.Top - (m_SpotLightBorder.ActualHeight * scale / 2 - m_SpotLightBorder.ActualHeight / 2), m_SpotLightBorder.Margin.Right - (m_SpotLightBorder.ActualWidth * scale / 2 - m_SpotLightBorder.ActualWidth / 2), m_SpotLightBorder.Margin.Bottom - (m_SpotLightBorder.ActualHeight * scale / 2 - m_SpotLightBorder.ActualHeight / 2));
                    ResetShadowGridLocation();
                    ResetEllipseLocation();
                }
                catch (Exception)
                {

                }
            }));
        }
    }
}
