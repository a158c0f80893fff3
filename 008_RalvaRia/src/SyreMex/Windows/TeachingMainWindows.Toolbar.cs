/*
 * Toolbar handlers for the teaching window: they expand, collapse and drag the floating small
 * toolbar, switch the ink canvas between pointer, pen and eraser modes, and toggle the class
 * member window. Pen and eraser clicks share one popup, pop_PenOrEraser, and which of
 * m_penchildrenUI and m_eraserchildrenUI is visible decides what it shows and whether a second
 * click closes it. The popup's anchor depends on whether the small toolbar m_SecondMainGrid or the
 * main toolbar is in use. Most button handlers record an operation code, store the sender in
 * m_LastClickBtn, clear selection with SetAllUnSelected and close other tool grids before applying
 * their own state. Dragging shares m_bIsMouseDown and m_tOldPoint: mouse down sets them, each move
 * updates them and mouse up clears the flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RalvaRia.ObvoTor;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using LiveCharts.Wpf;
using LiveCharts;
using System.Runtime.CompilerServices;
using RalvaRia.PelleMex.DSPreLessonAssistant;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// TeachingMainWindows.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingMainWindows : Window
    {
        /// <summary>
        /// 关闭笔与橡皮布局
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClosePenAndRubber()
        {
            // Each sub panel is hidden when it is visible or when its tool is marked selected. Any
            // exception is swallowed without logging, so a failure leaves the panels as they were.
            try
            {
                if (m_penchildrenUI.Visibility == System.Windows.Visibility.Visible || SetPaintBrushSelected)
                {
                    m_penchildrenUI.Visibility = Visibility.Hidden;
                }
                if (m_eraserchildrenUI.Visibility == System.Windows.Visibility.Visible || this.SetRubberSelected)
                {
                    m_eraserchildrenUI.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseThreeSecondMainGrid()
        {
            // Closes the interaction popup and hides both sub panels without checking their state.
            // Every drag step of the small toolbar calls this, so nothing stays open while it
            // moves.
            try
            {
                //弹出框
                popup_interaction.IsOpen = false;
                //笔与橡皮布局关闭
                m_penchildrenUI.Visibility = Visibility.Hidden;
                m_eraserchildrenUI.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.CloseThreeSecondMainGrid" + ex.Message, true);
            }

        }

        /// <summary>
        /// 关闭互动topic栏
        /// </summary>
        /// <param name="isturnon"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseInteractionGrig(bool isturnon)
        {
            try
            {
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.CloseInteractionGrig" + ex.Message, true);
            }
        }

        #region 工具栏

        #region 工具栏

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_HiddenMainGrid_Click(object sender, RoutedEventArgs e)
        {
            // Closes the sub tool grids first so none is left open over a hidden bar.
            // OnClick_m_turndirectionbtn is the counterpart and passes true to bring the bar back.
            try
            {
                //判断工具栏目包含四个子工具栏目的处理
                CloseThreeToolGrid();
                HideOrShowBottomBar(false);
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.m_HiddenMainGrid_Click" + ex.Message, true);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_m_turndirectionbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                HideOrShowBottomBar(true);
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.OnClick_m_turndirectionbtn" + ex.Message, true);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TurnMainToLeft()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TurnMainToRight()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_MinMaxBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button's own visibility holds the state. Visible means the toolbar is
                // collapsed, so the click expands sp_Button. Otherwise the click collapses the
                // toolbar to m_MinMaxBtn and shows m_MinCanvas.
                if (m_MinMaxBtn.Visibility == System.Windows.Visibility.Visible)
                {
                    //如果按钮还为缩小背景，则恢复成默认大小
                    m_MinMaxBtn.Visibility = Visibility.Hidden;
                    sp_Button.Visibility = Visibility.Visible;
                    // All four grid arguments are Hidden, so no sub grid is open right after
                    // expanding.
                    SetGridVisibility(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);
                }
                else
                {
                    m_MinCanvas.Visibility = Visibility.Visible;
                    m_MinMaxBtn.Visibility = Visibility.Visible;
                    sp_Button.Visibility = Visibility.Hidden;
                }


            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.m_MinMaxBtn_Click" + ex.Message, true);
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_MaxMinGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double click, or a press without the left button down, does not start a drag.
                if (e.ClickCount >= 2) { return; }
                if (e.LeftButton != MouseButtonState.Pressed) { return; }
                m_bIsMouseDown = true;
                // The start point is taken relative to the window root (null). MouseMove uses the
                // same reference, so the two points can be subtracted directly.
                m_tOldPoint = e.GetPosition(null);
                this.Cursor = System.Windows.Input.Cursors.SizeAll;
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.m_MaxMinGrid_MouseLeftButtonDown" + ex.Message, true);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_MaxMinGrid_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed && m_bIsMouseDown)
                {
                    //计算鼠标移动的距离
                    m_tNewPoint = e.GetPosition(null);
                    // If the pointer has not moved since the last event, the method returns early
                    // and the clamping and grid closing below are skipped.
                    if (m_tOldPoint == m_tNewPoint) { return; }

                    //计算移动了多少距离
                    double left = m_tNewPoint.X - m_tOldPoint.X;
                    double top = m_tNewPoint.Y - m_tOldPoint.Y;

                    //如果窗体隐藏了，那么鼠标拖动的时候将隐藏窗体恢复显示
                    if (m_MinMaxBtn.Visibility == System.Windows.Visibility.Visible)
                    {
                        m_MinMaxBtn.Visibility = Visibility.Hidden;
                        sp_Button.Visibility = Visibility.Visible;
                        SetGridVisibility(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);
                    }

                    //重新设置位置
                    m_SecondMainGrid.Margin = new Thickness(0, 0, m_SecondMainGrid.Margin.Right - left, m_SecondMainGrid.Margin.Bottom - top);

                    // If the grid would pass the window's left edge (width minus right margin
                    // minus grid width at or below zero), Right is pinned to Width minus
                    // m_MaxMinGrid.Width. For example, width 1920 and grid width 60 give Right
                    // 1860.
                    if (this.Width - m_SecondMainGrid.Margin.Right - m_MaxMinGrid.Width <= 0)
                    {
                        m_SecondMainGrid.Margin = new Thickness(0, 0, this.Width - m_MaxMinGrid.Width, m_SecondMainGrid.Margin.Bottom);
                    }

                    // At the right edge this step's horizontal move is undone instead of pinning
                    // Right to zero. For example, Right 10 moved by +30 becomes -20, and adding
                    // left back restores 10.
                    if (m_SecondMainGrid.Margin.Right <= 0)
                    {
                        m_SecondMainGrid.Margin = new Thickness(0, 0, m_SecondMainGrid.Margin.Right + left, m_SecondMainGrid.Margin.Bottom);
                    }

                    // The vertical counterpart of the left-edge check: past the top, Bottom is
                    // pinned to Height minus m_MaxMinGrid.Height.
                    if (this.Height - m_SecondMainGrid.Margin.Bottom - m_MaxMinGrid.Height <= 0)
                    {
                        m_SecondMainGrid.Margin = new Thickness(0, 0, m_SecondMainGrid.Margin.Right, this.Height - m_MaxMinGrid.Height);
                    }

                    // At the bottom edge, Bottom is pinned to 0, unlike the horizontal case, which
                    // restores the previous value.
                    if (m_SecondMainGrid.Margin.Bottom <= 0)
                    {
                        m_SecondMainGrid.Margin = new Thickness(0, 0, m_SecondMainGrid.Margin.Right, 0);
                    }

                    CloseThreeSecondMainGrid();
                    // Capturing the mouse keeps move events coming to m_MaxMinGrid even when a
                    // fast drag leaves its bounds. MouseUp releases the capture.
                    m_MaxMinGrid.CaptureMouse();

                    // The new point becomes the baseline, so each move applies only the change
                    // since the previous event.
                    m_tOldPoint = m_tNewPoint;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.m_MaxMinGrid_MouseMove" + ex.Message, true);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_MaxMinGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //判断工具栏目包含四个子工具栏目的处理
                CloseThreeToolGrid();
                // Runs on every release, including a plain click without dragging, so
                // CloseThreeToolGrid also runs for simple clicks. The drag ends here: the cursor
                // resets, the flag clears and capture is released.
                this.Cursor = null;
                m_bIsMouseDown = false;
                this.m_MaxMinGrid.ReleaseMouseCapture();
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.m_MaxMinGrid_MouseUp" + ex.Message, true);
            }
        }

        #region 子工具栏目

        /// <summary>
        /// 鼠标进入提高颜色亮度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainGridBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The background is compared by reference with m_BtnDownBlue, so a pressed button
                // keeps its colour on hover. The cast means a sender that is not a Button throws,
                // and the error is logged.
                if (((Button)sender).Background != m_BtnDownBlue)
                {
                    ((Button)sender).Background = m_BtnEnterBlue;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.MainGridBtn_MouseEnter" + ex.Message, true);
            }
        }

        /// <summary>
        /// 鼠标离开恢复颜色亮度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainGridBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the hover brush is reverted to m_transparent. A button showing
                // m_BtnDownBlue keeps that colour when the pointer leaves.
                if (((Button)sender).Background == m_BtnEnterBlue)
                {
                    ((Button)sender).Background = m_transparent;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.MainGridBtn_MouseLeave" + ex.Message, true);
            }
        }
        #endregion

        #region 上面工具栏
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_m_OnlineStuBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The recorded operation code depends on whether the click came while the small
                // toolbar was showing or while the main toolbar was.
                string operCode =  m_SecondMainGrid.Visibility == Visibility.Visible ? "DS_BOTTOM_STU_LIST_OPEN" : "DS_TOP_STU_LIST_OPEN";
                DataStatisticsController.m_DataStatisticsController.AddOperCode(operCode);
                m_LastClickBtn = (Button)sender;

                SetAllUnSelected();
                ClosePen();
                CloseThreeToolGrid();
                // The click toggles the class member window, using its current visibility as the
                // state.
                if (ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Visibility != Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Show();
                    SetOnlineStuSelected = true;
                    // Right after the window is shown, a student list request is published over
                    // MQTT on s_classmemberpath.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DSConstSchoolTeachingWindows.s_classmemberpath, JsonTool.m_staticjsontool.SendStuListRequire());
                    if (ManageWindows.m_staticmanagewindows.m_classmembershowwindow.WindowState == WindowState.Minimized)
                    {
                        ManageWindows.m_staticmanagewindows.m_classmembershowwindow.WindowState = WindowState.Normal;
                    }
                }
                else
                {
                    // Hiding path. When the minimized tool panel holds a nonzero multiple of ten
                    // children, it is shifted right by 550 unless its left margin is already -5,
                    // and the right scroll button is hidden. With ten or fewer children, the left
                    // scroll button is hidden as well.
                    ForceRemoveEvent(MiniMizeWindowType.ClASSMEMBER);
                    if (m_MinToolStackPanel.Children.Count % 10 == 0)
                    {
                        if (m_MinToolStackPanel.Children.Count >= 10)
                        {
                            if (m_MinToolStackPanel.Margin.Left != -5)
                            {
                                m_MinToolStackPanel.Margin = new Thickness(m_MinToolStackPanel.Margin.Left + 550, 0, 0, 0);
                            }
                            m_RightMinToolBtn.Visibility = Visibility.Hidden;
                        }
                    }
                    if (m_MinToolStackPanel.Children.Count <= 10)
                    {
                        m_LeftMinToolBtn.Visibility = Visibility.Hidden;
                    }
                    ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Hide();
                    // Once the member window is hidden, the arrow tool becomes the selected tool.
                    this.SetArrowSelected = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.OnClick_m_OnlineStuBtn" + ex.Message, true);
            }
        }

        /// <summary>
        /// 所有的工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseClick_choosebtn(object sender, RoutedEventArgs e)
        {
            // Selects the pointer tool. Unlike the other handlers, this one has no try block, so
            // exceptions from these calls are not logged here.
            m_LastClickBtn = (Button)sender;
            SetAllUnSelected();
            this.SetArrowSelected = true;
            CloseThreeToolGrid();
            ClosePen();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClosePen()
        {
            try
            {
                // The alpha-0 background and EditingMode None end drawing and erasing. The pen and
                // eraser handlers set alpha 1 instead.
                m_inkcanvas.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                m_inkcanvas.EditingMode = InkCanvasEditingMode.None;
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.ClosePen" + ex.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseClick_penbtn(object sender, RoutedEventArgs e)
        {
            // Like the other toolbar handlers, the operation code depends on which toolbar was
            // visible.
            string operCode = m_SecondMainGrid.Visibility == Visibility.Visible ? "DS_BOTTOM_PEN" : "DS_TOP_PEN";
            DataStatisticsController.m_DataStatisticsController.AddOperCode(operCode);
            // The course window check runs only when the main toolbar is in use. If a course
            // window is showing, the pen opens in m_PenModeWindow and the method returns before
            // the popup is touched.
            if (m_SecondMainGrid.Visibility != Visibility.Visible)
            {
                // With s_bUseForm set, the check reads m_CourseForm.Visible and then looks for any
                // window whose Tag is a visible TeachingPerviewForm and whose title is
                // SyreMex_CourseForm.
                if (SystemConfigInfo.s_bUseForm)
                {
                    try
                    {
                        var isShow = ManageWindows.m_staticmanagewindows.m_CourseForm.Visible;
                        // A failure while enumerating windows is ignored, so isShow keeps the
                        // value taken from m_CourseForm. If the outer block fails, the method
                        // falls through to the normal pen path.
                        try
                        {
                            foreach (Window oneWindow in App.Current.Windows)
                            {
                                if (oneWindow.Tag is TeachingPerviewForm && oneWindow.Title == "SyreMex_CourseForm" && ((TeachingPerviewForm)oneWindow.Tag).Visible)
                                {
                                    isShow = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        if (isShow)
                        {
                            ManageWindows.m_staticmanagewindows.m_PenModeWindow.ResetPen();
                            ManageWindows.m_staticmanagewindows.m_PenModeWindow.Show();
                            return;
                        }
                    }
                    catch { }

                }
                else
                {
                    // CheckWindow is true if any window titled SyreMex_CourseForm or the course
                    // window is visible.
                    if (CheckWindow())
                    {
                        //所有的人触发了画笔模式，课件、课件预览、远程协助屏幕,在其他窗口的情况下打开了画笔有反应
                        ManageWindows.m_staticmanagewindows.m_PenModeWindow.ResetPen();
                        ManageWindows.m_staticmanagewindows.m_PenModeWindow.Show();
                        return;
                    }
                }
            }

            m_LastClickBtn = (Button)sender;
            //如果已经显示
            if (pop_PenOrEraser.IsOpen && m_penchildrenUI.Visibility == System.Windows.Visibility.Visible)
            {
                // A second pen click while the pen panel is showing closes the popup and returns,
                // leaving the canvas editing mode unchanged.
                pop_PenOrEraser.IsOpen = !pop_PenOrEraser.IsOpen;
                return;
            }

            // The popup is opened before its placement is set. UpdateLayout below repositions it
            // once the anchor changes.
            pop_PenOrEraser.IsOpen = true;

            //显示笔与橡皮布局
            m_penchildrenUI.Visibility = Visibility.Visible;
            m_eraserchildrenUI.Visibility = Visibility.Hidden;

            CloseThreeToolGrid();

            try
            {
                SetAllUnSelected();
                this.SetPaintBrushSelected = true;

                // On the small toolbar the popup anchors to m_MinPaintBrushBtn and opens to the
                // right when strMinDirectionFlag is Left or Right, otherwise on top. Offsets are
                // -5 vertical and 20 horizontal here, and the eraser uses -40.
                if (m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    if (strMinDirectionFlag.Equals("Left") || strMinDirectionFlag.Equals("Right"))
                    {
                        pop_PenOrEraser.Placement = PlacementMode.Right;
                    }
                    else
                    {
                        pop_PenOrEraser.Placement = PlacementMode.Top;
                    }
                    pop_PenOrEraser.PlacementTarget = m_MinPaintBrushBtn;
                    pop_PenOrEraser.VerticalOffset = -5;
                    pop_PenOrEraser.HorizontalOffset = 20;
                }
                else
                {
                    // On the main toolbar the popup anchors to m_PaintBrushBtn, opens on top and
                    // uses no offset.
                    pop_PenOrEraser.PlacementTarget = m_PaintBrushBtn;
                    pop_PenOrEraser.VerticalOffset = 0;
                    pop_PenOrEraser.HorizontalOffset = 0;
                    pop_PenOrEraser.Placement = PlacementMode.Top;
                }
                pop_PenOrEraser.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.OnMouseClick_penbtn" + ex.Message, true);
            }

            try
            {
                if (m_inkcanvas.Visibility != Visibility.Visible)
                {
                    m_inkcanvas.Visibility = Visibility.Visible;
                }
                // Alpha 1 makes the background nearly invisible but not fully transparent, unlike
                // the alpha-0 brush ClosePen sets.
                m_inkcanvas.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
                m_inkcanvas.EditingMode = InkCanvasEditingMode.Ink;

                // The pen passes (0, 1, 0) and the eraser handler passes (0, 0, 1).
                OnMouseClickAnyBtn(0, 1, 0);

                m_penchildrenUI.Visibility = Visibility.Visible;
                DoubleAnimation doubleAnimation = new DoubleAnimation
                {
                    From = 0.0,
                    To = 1.0,
                    Duration = new Duration(TimeSpan.FromSeconds(0.25))
                };

                // The panel fades in from opacity 0 to 1 over a quarter second.
                m_penchildrenUI.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);

                m_peninfo.m_statestyle = PenInfoData.StateTypeEnum.BALLPEN;
                m_inkcanvas.EditingMode = InkCanvasEditingMode.Ink;
                // The ink colour takes its RGB from m_peninfo.m_color and its alpha from
                // m_peninfo.m_alpha, so the last chosen colour and transparency carry over each
                // time the pen is picked.
                m_inkcanvas.DefaultDrawingAttributes.Color = Color.FromArgb((byte)m_peninfo.m_alpha, m_peninfo.m_color.R, m_peninfo.m_color.G, m_peninfo.m_color.B);
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.OnMouseClick_penbtn_" + ex.Message, true);
            }
        }

        /// <summary>
        /// 课件和ppt的转化
        /// </summary>
        /// <param name="path"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPPT(string path)
        {
            _ = OwnerWindow;
        }

        /// <summary>
        /// ppt置顶
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetPPT()
        {
            _ = OwnerWindow;
        }

        /// <summary>
        /// 激活ppt置顶
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivePPT()
        {
            _ = OwnerWindow;
        }

        /// <summary>
        /// 解析Dsek
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDsek()
        {
            // Starts the pre-lesson assistant. ResetDsek ends the lesson through the same handler.
            PreLessonAssistantHandler.StartPreLessonAssistant("Dsek", "127.0.0.1");
        }

        /// <summary>
        /// 关闭Dsek
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetDsek()
        {
            PreLessonAssistantHandler.EndLesson();
        }

        /// <summary>
        /// 切换成后切换课件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PPTToDsek()
        {
            // The order matters: the PPT state is reset before Dsek starts.
            ResetPPT();
            SetDsek();

        }

        /// <summary>
        /// 切换成ppt就关闭Dsek
        /// </summary>
        /// <param name="OpenPath">打开路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DsekToPPT(string OpenPath)
        {
            // The reverse switch: the Dsek lesson ends before the PPT path is set.
            ResetDsek();
            SetPPT(OpenPath);
        }

        /// <summary>
        /// 橡皮赚擦
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseClick_eraserbtn(object sender, RoutedEventArgs e)
        {
            // Unlike the pen handler, the eraser does not check for course windows and always
            // works through the shared popup.
            string operCode = m_SecondMainGrid.Visibility == Visibility.Visible ? "DS_BOTTOM_ERASER" : "DS_TOP_ERASER";
            DataStatisticsController.m_DataStatisticsController.AddOperCode(operCode);
            m_LastClickBtn = (Button)sender;
            //如果已经显示
            if (pop_PenOrEraser.IsOpen && m_eraserchildrenUI.Visibility == System.Windows.Visibility.Visible)
            {
                // A second eraser click while the eraser panel is showing only closes the popup.
                pop_PenOrEraser.IsOpen = !pop_PenOrEraser.IsOpen;
                return;
            }

            // The pen panel is hidden first, and the eraser panel is made visible further down,
            // after OnMouseClickAnyBtn. The popup's content switches to the eraser.
            m_penchildrenUI.Visibility = Visibility.Hidden;

            //显示笔与橡皮布局
            pop_PenOrEraser.IsOpen = true;

            CloseThreeToolGrid();
            try
            {
                SetAllUnSelected();
                this.SetRubberSelected = true;

                if (m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    if (strMinDirectionFlag.Equals("Left") || strMinDirectionFlag.Equals("Right"))
                    {
                        pop_PenOrEraser.Placement = PlacementMode.Right;
                    }
                    else
                    {
                        pop_PenOrEraser.Placement = PlacementMode.Top;
                    }
                    pop_PenOrEraser.PlacementTarget = m_MinPaintBrushBtn;
                    pop_PenOrEraser.VerticalOffset = -5;
                    // Same anchor as the pen on the small toolbar, but shifted 40 to the left
                    // rather than 20 to the right.
                    pop_PenOrEraser.HorizontalOffset = -40;
                }
                else
                {
                    pop_PenOrEraser.PlacementTarget = m_PaintBrushBtn;
                    pop_PenOrEraser.VerticalOffset = 0;
                    pop_PenOrEraser.HorizontalOffset = 0;
                    pop_PenOrEraser.Placement = PlacementMode.Top;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.OnMouseClick_eraserbtn" + ex.Message, true);
            }

            try
            {
                if (m_inkcanvas.Visibility != Visibility.Visible)
                {
                    m_inkcanvas.Visibility = Visibility.Visible;
                }
                // The same alpha-1 background as the pen path. The editing mode is set only at the
                // end of the method.
                m_inkcanvas.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.OnMouseClick_eraserbtn_RenderTransform" + ex.Message, true);
            }

            OnMouseClickAnyBtn(0, 0, 1);

            try
            {
                m_eraserchildrenUI.Visibility = Visibility.Visible;
                DoubleAnimation doubleAnimation = new DoubleAnimation
                {
                    From = 0.0,
                    To = 1.0,
                    Duration = new Duration(TimeSpan.FromSeconds(0.25))
                };
                m_eraserchildrenUI.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
                m_peninfo.m_statestyle = PenInfoData.StateTypeEnum.ERASER;
                // The eraser is a 60 by 100 rectangle. EraseByPoint removes only the parts of
                // strokes it touches, not whole strokes.
                m_inkcanvas.EraserShape = new RectangleStylusShape(60, 100);
                m_inkcanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;

                // Layout is refreshed on popup_interaction, not on pop_PenOrEraser, which hosts
                // the eraser panel.
                popup_interaction.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write("Handler.OnMouseClick_eraserbtn_" + ex.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckWindow()
        {
            // Unlike the s_bUseForm branch in the pen handler, this check looks at each window's
            // Visibility and title, not at a form's Visible flag or Tag.
            bool isBreak = false;

            foreach (Window oneWindow in System.Windows.Application.Current.Windows)
            {
                if (oneWindow.Title.Equals("SyreMex_CourseForm") && oneWindow.Visibility == Visibility.Visible)
                {
                    isBreak = true;
                    break;
                }
            }
            // m_CourseWindow counts as well, even when no window has the SyreMex_CourseForm title.
            if (ManageWindows.m_staticmanagewindows.m_CourseWindow.Visibility == Visibility.Visible)
            {
                isBreak = true;
            }
            return isBreak;
        }
        #endregion


        #endregion


    }
}
