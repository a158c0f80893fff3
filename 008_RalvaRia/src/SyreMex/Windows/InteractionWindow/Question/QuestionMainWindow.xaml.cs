/*
 * Crops a captured bitmap and publishes it as a question, or opens the same answer windows from a
 * received JSON message. SetData supplies the bitmap. The selection is the Black element, whose
 * four margins are measured inside an m_shotcutwidth by m_shotcutheight area. After every drag,
 * rotation or resize, four half-transparent strips and eight Ellipse handles are redrawn from
 * those margins, by MoveRectImage and then ResetEllipseLocation. Sending turns the margins into
 * ratios, crops m_updateimage, saves and compresses the picture, publishes messages through
 * MQTTTool, opens the matching answer window, records statistics, copies and uploads the file, and
 * ends with ResetData. ReceviedTeaQuestionInfo reaches the same answer windows from a JSON message
 * instead of a local crop.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;
using HCWebP;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question
{
    /// <summary>
    /// Interaction logic for QuestionMainWindow.xaml
    /// </summary>
    public partial class QuestionMainWindow : Window
    {
        /// <summary>
        /// Last mouse position, in window coordinates, while the whole crop frame is dragged;
        /// m_tNewPoint holds the position of the current move, and their difference is the step
        /// applied to Black.
        /// </summary>
        private Point m_tOldPoint;
        private Point m_tNewPoint;
        /// <summary>
        /// Same pair of points for dragging a resize handle; each move applies the difference and
        /// then makes the new point the old one, so a step is never applied twice.
        /// </summary>
        private Point m_EllipseOldPoint;
        private Point m_EllipseNewPoint;
        /// <summary>
        /// Smallest width and height the crop frame may shrink to; ChangeRectImage refuses a handle
        /// move that would leave less than this and hands the drag to the opposite handle instead.
        /// </summary>
        private double m_minWidth = 10;
        private double m_minHeight = 10;
        /// <summary>
        /// Lower limits for Black's left and right margins. They are zero for the upright preview,
        /// and become the width of the empty side bands when the preview is turned sideways, which
        /// keeps the frame over the image.
        /// </summary>
        private double m_minLeftLength = 0;
        private double m_minRightLength = 0;
        /// <summary>
        /// m_orignimage keeps the bitmap as given to SetData; m_updateimage is the working copy
        /// that rotations replace and that StartQuestion crops. SetData disposes both before
        /// replacing them.
        /// </summary>
        private System.Drawing.Bitmap m_orignimage;
        private System.Drawing.Bitmap m_updateimage;
        private Ellipse m_ellipse;
        /// <summary>
        /// Size of the area the crop frame lives in, recomputed from the window size by ResetData
        /// and OnSizeChanged_Window; every margin-to-ratio conversion divides by these values.
        /// </summary>
        private double m_shotcutwidth;
        private double m_shotcutheight;
        /// <summary>
        /// True at start and flipped by each quarter turn, so it is true when the preview angle is
        /// 0 or a multiple of 180 degrees and false when the preview is sideways; rotation,
        /// resizing and cropping all branch on it.
        /// </summary>
        private bool m_isrotatedouble = true;
        /// <summary>
        /// Copy of the last cropped picture; each answer window receives its own clone of it.
        /// </summary>
        private System.Drawing.Image m_screenimg;
        /// <summary>
        /// Question kind: 1 takes the objective branches in StartQuestion and 2 the subjective
        /// branch; ResetData puts it back to 2.
        /// </summary>
        private int m_subject = 2;
        private Window m_sraf = null;
        /// <summary>
        /// When false, StartQuestion sends the question without a picture; OnClick_CheckBox toggles
        /// it.
        /// </summary>
        private bool m_isshotcut = true;
        /// <summary>
        /// Answer mode 1 to 4, set by the four answer buttons; it picks the answer window and is
        /// written into every outgoing question message.
        /// </summary>
        private int m_answerway = 1;
        /// <summary>
        /// Objective answer type 1, 2 or 3 from the single, multi and right-wrong buttons;
        /// statistics replace it with 4 for subjective questions.
        /// </summary>
        private int m_answertype = 1;
        /// <summary>
        /// Set by a title-bar double click and cleared when the title bar is next dragged with the
        /// left button held.
        /// </summary>
        private bool m_doubleclick = false;
        /// <summary>
        /// Controls are built first, because ResetData reads the window size and sets named
        /// elements; a failure to load the icon is swallowed so the window still opens.
        /// </summary>
        public QuestionMainWindow()
        {
            InitializeComponent();
            try
            {
                Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DSUtil.StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {

            }
            // ResetData computes the crop area from Width and Height here, and lays out frame,
            // strips and handles before the window is first shown.
            ResetData();
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // Every close request is cancelled, so this instance stays alive for reuse; the
                // window is only hidden, through OnClick_Closebtn or HideWindow.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnWindowClosing::" + ex.Message, true);
            }
        }

        private void MouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    // DragMove runs only while the left button is really down, and a maximized
                    // window is left where it is.
                    if (WindowState == WindowState.Maximized)
                        return;
                    this.DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.MouseLeftButtonDown_Titlelab::" + ex.Message, true);
            }
        }

        private void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // A drag after a double click clears the flag set in
                    // OnMouseDoubleClick_Titlelab.
                    if (m_doubleclick)
                        m_doubleclick = false;

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseMove_Titlelab::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Preview clearing and hiding happen only when the window is visible; setting
                // imagecut1.Source to null on the UI thread drops the WPF copy of the bitmap, so
                // the forced collection below can reclaim it.
                if (this.Visibility == Visibility.Visible)
                {
                   
                    //清除缓存图片
                    this.Dispatcher.Invoke(() =>
                    {
                        imagecut1.Source = null;
                    });


                    Hide();
                    GC.Collect();
                }
                // ResetData runs even when the window was already hidden, so the next opening
                // starts from the default subject, answer mode, crop frame and rotation.
                ResetData();
                //发送工具条按钮信息
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);

                //添加，关闭窗口时，给主窗口获得焦点
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                {
                    // Focus goes back to the main window only when it exists and is visible;
                    // SetFocus receives its native handle.
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow.Visibility == Visibility.Visible)
                    {
                        Win32APIS.SetFocus(ManageWindows.m_staticmanagewindows.m_mainwindow.Handle);
                    }
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnClick_Closebtn::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 去除裁剪大小的 Ellipse的MouseLeftButtonDown事件，设置初始点击点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_Ellipse(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The press position is stored before capture, so the first MouseMove measures its
                // step from here; capture keeps move events coming to this handle even when the
                // pointer runs ahead of it.
                m_EllipseOldPoint = e.GetPosition(null);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    ((Ellipse)sender).CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseLeftButtonDown_Ellipse::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 去除裁剪大小的 Ellipse的MouseMove事件，根据控制点移动改变其遮罩的大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove_Ellipse(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    m_EllipseNewPoint = e.GetPosition(null);
                    // Each move shifts the handle by the pointer delta: left and top grow by it
                    // while right and bottom shrink by it, so the handle keeps its size. A 6 pixel
                    // move right turns margins (100, 40, 690, 450) into (106, 40, 684, 450).
                    double cha_x = m_EllipseNewPoint.X - m_EllipseOldPoint.X;
                    double cha_y = m_EllipseNewPoint.Y - m_EllipseOldPoint.Y;

                    ((Ellipse)sender).Margin = new Thickness(((Ellipse)sender).Margin.Left + cha_x, ((Ellipse)sender).Margin.Top + cha_y, ((Ellipse)sender).Margin.Right - cha_x, ((Ellipse)sender).Margin.Bottom - cha_y);

                    // The four checks keep the handle centre inside the allowed area: left not
                    // below m_minLeftLength minus half the handle width, top not below minus half
                    // its height, and likewise for right and bottom.
                    if (((Ellipse)sender).Margin.Left < m_minLeftLength - ((Ellipse)sender).Width / 2)
                    {
                        ((Ellipse)sender).Margin = new Thickness(m_minLeftLength - ((Ellipse)sender).Width / 2, ((Ellipse)sender).Margin.Top, ((Ellipse)sender).Margin.Left + ((Ellipse)sender).Margin.Right, ((Ellipse)sender).Margin.Bottom);
                    }
                    if (((Ellipse)sender).Margin.Top < -((Ellipse)sender).Height / 2)
                    {
                        ((Ellipse)sender).Margin = new Thickness(((Ellipse)sender).Margin.Left, -((Ellipse)sender).Height / 2, ((Ellipse)sender).Margin.Right, ((Ellipse)sender).Margin.Top + ((Ellipse)sender).Margin.Bottom);
                    }
                    if (((Ellipse)sender).Margin.Right < m_minRightLength - ((Ellipse)sender).Width / 2)
                    {
                        ((Ellipse)sender).Margin = new Thickness(((Ellipse)sender).Margin.Left + ((Ellipse)sender).Margin.Right, ((Ellipse)sender).Margin.Top, m_minRightLength - ((Ellipse)sender).Width / 2, ((Ellipse)sender).Margin.Bottom);
                    }
                    if (((Ellipse)sender).Margin.Bottom < -((Ellipse)sender).Height / 2)
                    {
                        ((Ellipse)sender).Margin = new Thickness(((Ellipse)sender).Margin.Left, ((Ellipse)sender).Margin.Top + ((Ellipse)sender).Margin.Bottom, ((Ellipse)sender).Margin.Right, -((Ellipse)sender).Height / 2);
                    }

                    // Order matters. ChangeRectImage moves Black to follow the handle,
                    // MoveRectImage refits the strips to Black, and ResetEllipseLocation snaps all
                    // eight handles back onto Black's edges, overwriting the margins set above.
                    ChangeRectImage((Ellipse)sender, e);
                    MoveRectImage();
                    ResetEllipseLocation();

                    // Advancing the old point makes the next move measure only its own step.
                    m_EllipseOldPoint = m_EllipseNewPoint;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseMove_Ellipse::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 去除裁剪大小的 Ellipse的MouseLeftButtonUp ，Ellipse释放鼠标捕获
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonUp_Ellipse(object sender, MouseButtonEventArgs e)
        {
            // Releasing capture on the sender ends the resize drag.
            try
            {
                ((Ellipse)sender).ReleaseMouseCapture();
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseLeftButtonUp_Ellipse::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 用于在移动裁剪控制点时修改遮罩大小
        /// </summary>
        /// <param name="ellipse">具体哪个控制点</param>
        /// <param name="e"></param>
        private void ChangeRectImage(Ellipse ellipse, MouseEventArgs e)
        {
            // Moves one edge or corner of Black to follow the dragged handle, chosen by the
            // handle's Name, placing that edge at the handle centre (margin plus half the handle
            // size). If the move would leave the frame narrower than m_minWidth or lower than
            // m_minHeight, Black is left unchanged and mouse capture passes to the handle on the
            // opposite side, so further movement arrives there instead.
            try
            {
                //修改遮罩范围生成四个图片
                if (ellipse.Name == "LeftTop")
                {
                    // Width test for a left handle: handle margin plus m_minWidth plus Black's
                    // right margin beyond m_shotcutwidth means the frame would be too narrow. With
                    // width 800, right margin 80 and m_minWidth 10, any left margin above 710
                    // trips it.
                    if (ellipse.Margin.Left + m_minWidth + Black.Margin.Right > m_shotcutwidth || ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > m_shotcutheight)
                    {

                        // Both tests are repeated, so a corner can pass capture horizontally,
                        // vertically or both; when both hold, the handle captured second keeps the
                        // capture, since only one element holds it at a time.
                        if (ellipse.Margin.Left + m_minWidth + Black.Margin.Right > m_shotcutwidth)
                        {
                            RightTop.CaptureMouse();
                        }
                        if (ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > m_shotcutheight)
                        {
                            LeftBottom.CaptureMouse();
                        }
                    }
                    else
                    {
                        // A corner handle changes only its own two margins; the other two are
                        // kept, so the opposite corner stays fixed.
                        Black.Margin = new Thickness(ellipse.Margin.Left + ellipse.Width / 2, ellipse.Margin.Top + ellipse.Height / 2, Black.Margin.Right, Black.Margin.Bottom);
                    }

                }
                else if (ellipse.Name == "MiddleTop")
                {
                    // Middle handles change a single margin and test only the matching dimension.
                    if (ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > m_shotcutheight)
                    {
                        MiddleBottom.CaptureMouse();
                    }
                    else
                    {
                        Black.Margin = new Thickness(Black.Margin.Left, ellipse.Margin.Top + ellipse.Height / 2, Black.Margin.Right, Black.Margin.Bottom);
                    }

                }
                else if (ellipse.Name == "RightTop")
                {
                    // Right-side handles measure from their right margin against Black's left
                    // margin, mirroring the left-side test.
                    if (ellipse.Margin.Right + m_minWidth + Black.Margin.Left > m_shotcutwidth || ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > m_shotcutheight)
                    {
                        if (ellipse.Margin.Right + m_minWidth + Black.Margin.Left > m_shotcutwidth)
                        {
                            LeftTop.CaptureMouse();
                        }
                        if (ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > m_shotcutheight)
                        {
                            RightBottom.CaptureMouse();
                        }
                    }
                    else
                    {
                        Black.Margin = new Thickness(Black.Margin.Left, ellipse.Margin.Top + ellipse.Height / 2, ellipse.Margin.Right + ellipse.Width / 2, Black.Margin.Bottom);
                    }

                }
                else if (ellipse.Name == "LeftBottom")
                {
                    // LeftBottom pairs the left-side width test with a height test against Black's
                    // top margin, passing capture to RightBottom or LeftTop.
                    if (ellipse.Margin.Left + m_minWidth + Black.Margin.Right > m_shotcutwidth || ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > m_shotcutheight)
                    {
                        if (ellipse.Margin.Left + m_minWidth + Black.Margin.Right > m_shotcutwidth)
                        {
                            RightBottom.CaptureMouse();
                        }
                        if (ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > m_shotcutheight)
                        {
                            LeftTop.CaptureMouse();
                        }
                    }
                    else
                    {
                        Black.Margin = new Thickness(ellipse.Margin.Left + ellipse.Width / 2, Black.Margin.Top, Black.Margin.Right, ellipse.Margin.Bottom + ellipse.Height / 2);
                    }

                }
                else if (ellipse.Name == "MiddleBottom")
                {
                    // MiddleBottom hands capture to MiddleTop when the height would fall below
                    // m_minHeight.
                    if (ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > m_shotcutheight)
                    {
                        MiddleTop.CaptureMouse();
                    }
                    else
                    {
                        Black.Margin = new Thickness(Black.Margin.Left, Black.Margin.Top, Black.Margin.Right, ellipse.Margin.Bottom + ellipse.Height / 2);
                    }
                }
                else if (ellipse.Name == "RightBottom")
                {
                    // RightBottom passes capture to LeftBottom for width and to RightTop for
                    // height.
                    if (ellipse.Margin.Right + m_minWidth + Black.Margin.Left > m_shotcutwidth || ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > m_shotcutheight)
                    {
                        if (ellipse.Margin.Right + m_minWidth + Black.Margin.Left > m_shotcutwidth)
                        {
                            LeftBottom.CaptureMouse();
                        }
                        if (ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > m_shotcutheight)
                        {
                            RightTop.CaptureMouse();
                        }
                    }
                    else
                    {
                        Black.Margin = new Thickness(Black.Margin.Left, Black.Margin.Top, ellipse.Margin.Right + ellipse.Width / 2, ellipse.Margin.Bottom + ellipse.Height / 2);
                    }

                }
                else if (ellipse.Name == "LeftMiddle")
                {
                    // LeftMiddle and RightMiddle change only the horizontal margins and pass
                    // capture to each other.
                    if (ellipse.Margin.Left + m_minWidth + Black.Margin.Right > m_shotcutwidth)
                    {
                        RightMiddle.CaptureMouse();
                    }
                    else
                    {
                        Black.Margin = new Thickness(ellipse.Margin.Left + ellipse.Width / 2, Black.Margin.Top, Black.Margin.Right, Black.Margin.Bottom);
                    }
                }
                else if (ellipse.Name == "RightMiddle")
                {
                    if (ellipse.Margin.Right + m_minWidth + Black.Margin.Left > m_shotcutwidth)
                    {
                        LeftMiddle.CaptureMouse();
                    }
                    else
                    {
                        Black.Margin = new Thickness(Black.Margin.Left, Black.Margin.Top, ellipse.Margin.Right + ellipse.Width / 2, Black.Margin.Bottom);
                    }

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.ChangeRectImage::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 依据遮罩大小更改其他部分地图片的大小
        /// </summary>
        private void MoveRectImage()
        {
            try
            {
                // Strips are sized straight from Black's margins: the left and right strips sit
                // beside the frame, and the top and bottom strips span only the frame's width
                // between them.
                imagecutLeft.Width = Black.Margin.Left;
                imagecutRight.Width = Black.Margin.Right;

                imagecutTop.Height = Black.Margin.Top;
                // Math.Abs keeps the width non-negative, since a WPF Width cannot be negative;
                // with width 800 and side margins of 80 the top strip is 640 wide.
                imagecutTop.Width = Math.Abs(m_shotcutwidth - Black.Margin.Left - Black.Margin.Right);
                imagecutTop.Margin = new Thickness(Black.Margin.Left, 0, Black.Margin.Right, imagecutTop.Margin.Bottom);

                imagecutBottom.Height = Black.Margin.Bottom;
                imagecutBottom.Width = Math.Abs(m_shotcutwidth - Black.Margin.Left - Black.Margin.Right);
                // The bottom strip is pushed down by the area height minus its own height; with
                // height 500 and bottom margin 50, its top margin is 450.
                imagecutBottom.Margin = new Thickness(Black.Margin.Left, m_shotcutheight - imagecutBottom.Height, Black.Margin.Right, 0);
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.MoveRectImage::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 依据遮罩位置美化控制点的位置
        /// </summary>
        private void ResetEllipseLocation()
        {
            // Centres each handle on a corner or edge midpoint of Black by subtracting half the
            // handle size from that point. For MiddleTop, with width 800, side margins 80 and a 10
            // pixel handle, the inner width is 640 and the left margin is 80 + 320 − 5 = 395,
            // which centres it at 400.
            try
            {
                //基于遮罩重新定位Ellipse
                LeftTop.Margin = new Thickness(Black.Margin.Left - LeftTop.Width / 2, Black.Margin.Top - LeftTop.Height / 2, m_shotcutwidth - Black.Margin.Left - LeftTop.Width, m_shotcutheight - Black.Margin.Top - LeftTop.Height);

                MiddleTop.Margin = new Thickness(Black.Margin.Left + (m_shotcutwidth - Black.Margin.Left - Black.Margin.Right) / 2 - MiddleTop.Width / 2, Black.Margin.Top - MiddleTop.Height / 2, Black.Margin.Right + (m_shotcutwidth - Black.Margin.Left - Black.Margin.Right) / 2 - MiddleTop.Width / 2, m_shotcutheight - Black.Margin.Top - MiddleTop.Height);

                RightTop.Margin = new Thickness(m_shotcutwidth - Black.Margin.Right - RightTop.Width / 2, Black.Margin.Top - RightTop.Height / 2, Black.Margin.Right - RightTop.Width / 2, m_shotcutheight - Black.Margin.Top - RightTop.Height / 2);

                LeftBottom.Margin = new Thickness(Black.Margin.Left - LeftBottom.Width / 2, m_shotcutheight - LeftBottom.Height / 2 - Black.Margin.Bottom, m_shotcutwidth - Black.Margin.Left - LeftBottom.Width, Black.Margin.Bottom - LeftBottom.Height / 2);

                MiddleBottom.Margin = new Thickness(Black.Margin.Left - MiddleBottom.Width / 2 + (m_shotcutwidth - Black.Margin.Left - Black.Margin.Right) / 2, m_shotcutheight - MiddleBottom.Height / 2 - Black.Margin.Bottom, Black.Margin.Right - MiddleBottom.Width / 2 + (m_shotcutwidth - Black.Margin.Left - Black.Margin.Right) / 2, Black.Margin.Bottom - MiddleBottom.Height / 2);

                RightBottom.Margin = new Thickness(m_shotcutwidth - Black.Margin.Right - RightBottom.Width / 2, m_shotcutheight - RightBottom.Height / 2 - Black.Margin.Bottom, Black.Margin.Right - RightBottom.Width / 2, Black.Margin.Bottom - RightBottom.Height / 2);

                // Middle handles add half of the frame's inner height, so they sit halfway between
                // its top and bottom edges.
                LeftMiddle.Margin = new Thickness(Black.Margin.Left - LeftMiddle.Width / 2, m_shotcutheight - LeftMiddle.Height / 2 - Black.Margin.Bottom - (m_shotcutheight - Black.Margin.Top - Black.Margin.Bottom) / 2, m_shotcutwidth - Black.Margin.Left - LeftMiddle.Width, m_shotcutheight - LeftMiddle.Height / 2 - Black.Margin.Top - (m_shotcutheight - Black.Margin.Top - Black.Margin.Bottom) / 2);

                RightMiddle.Margin = new Thickness(m_shotcutwidth - Black.Margin.Right - RightMiddle.Width / 2, m_shotcutheight - RightMiddle.Height / 2 - Black.Margin.Bottom - (m_shotcutheight - Black.Margin.Top - Black.Margin.Bottom) / 2, Black.Margin.Right - LeftTop.Width / 2, m_shotcutheight - RightMiddle.Height / 2 - Black.Margin.Top - (m_shotcutheight - Black.Margin.Top - Black.Margin.Bottom) / 2);

            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.ResetEllipseLocation::" + ex.Message, true);
            }
        }

        #region 用于图片裁剪的MouseMove，MouseLeftButtonDown，和MouseLeftButtonUp
        /// <summary>
        /// 图片裁剪部分的鼠标按下，设置初始点击点nav，哈哈，CV的图片裁剪
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_ImageCut_LTRB(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A press on the crop area stores the start point and captures imagecut2, so the
                // following mouse events go to that element.
                m_tOldPoint = e.GetPosition(null);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    imagecut2.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseLeftButtonDown_ImageCut_LTRB::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 图片裁剪部分的鼠标移动，不做处理
        /// </summary>
        private void OnMouseMove_ImageCut_LTRB(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// 图片裁剪部分的的鼠标抬起，释放鼠标捕获,CV的图片裁剪
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonUp_ImageCut_LTRB(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (m_ellipse != null)
                {
                    m_ellipse.ReleaseMouseCapture();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseLeftButtonUp_ImageCut_LTRB::" + ex.Message, true);
            }
        }
        #endregion

        #region 左上右下拖动遮罩范围
        /// <summary>
        /// 左上角部分的的鼠标按下，设置初始点击点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_ImageCut2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The second click of a double click returns early, so it neither moves the start
                // point nor starts a capture.
                if (e.ClickCount >= 2)
                {
                    return;
                }
                m_tOldPoint = e.GetPosition(null);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    imagecut2.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseLeftButtonDown_ImageCut2::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 左上角部分的的鼠标抬起，释放鼠标捕获
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonUp_ImageCut2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Releasing capture ends the frame drag that a press on the crop area started.
                imagecut2.ReleaseMouseCapture();
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseLeftButtonUp_ImageCut2::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 左上角部分的鼠标移动，移动遮罩范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove_ImageCut2(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The whole frame moves by the pointer delta: left and top grow while right
                    // and bottom shrink, so its size is unchanged.
                    m_tNewPoint = e.GetPosition(null);
                    double cha_x = m_tNewPoint.X - m_tOldPoint.X;
                    double cha_y = m_tNewPoint.Y - m_tOldPoint.Y;
                    //移动遮罩
                    Black.Margin = new Thickness(Black.Margin.Left + cha_x, Black.Margin.Top + cha_y, Black.Margin.Right - cha_x, Black.Margin.Bottom - cha_y);
                    // Each clamp pins one side and gives the overshoot to the opposite margin,
                    // keeping the frame size. With m_minLeftLength 0, margins left −20 and right
                    // 100 become 0 and 80.
                    if (Black.Margin.Left <= m_minLeftLength)
                    {
                        Black.Margin = new Thickness(m_minLeftLength, Black.Margin.Top, Black.Margin.Left + Black.Margin.Right - m_minLeftLength, Black.Margin.Bottom);
                    }
                    if (Black.Margin.Top <= 0)
                    {
                        Black.Margin = new Thickness(Black.Margin.Left, 0, Black.Margin.Right, Black.Margin.Top + Black.Margin.Bottom);
                    }
                    if (Black.Margin.Right <= m_minRightLength)
                    {
                        Black.Margin = new Thickness(Black.Margin.Left + Black.Margin.Right - m_minRightLength, Black.Margin.Top, m_minRightLength, Black.Margin.Bottom);
                    }
                    if (Black.Margin.Bottom < 0)
                    {
                        Black.Margin = new Thickness(Black.Margin.Left, Black.Margin.Top + Black.Margin.Bottom, Black.Margin.Right, 0);
                    }
                    // Advancing the start point before the redraw makes each move apply only its
                    // own step.
                    m_tOldPoint = m_tNewPoint;
                    MoveRectImage();
                    ResetEllipseLocation();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnMouseMove_ImageCut2::" + ex.Message, true);
            }
        }
        #endregion


        /// <summary>
        /// 设置显示图片
        /// </summary>
        /// <param name="Bmp"></param>
        public void SetData(System.Drawing.Bitmap Bmp)
        {
            try
            {
                // Earlier bitmaps are disposed before new ones are assigned, so repeated calls do
                // not keep old GDI+ images alive.
                if (m_orignimage != null)
                {
                    m_orignimage.Dispose();
                }
                if (m_updateimage != null)
                {
                    m_updateimage.Dispose();
                }
                // Two separate clones: m_orignimage stays as given, while m_updateimage is the
                // copy that rotations replace and StartQuestion crops.
                m_orignimage = (System.Drawing.Bitmap)Bmp.Clone();
               
                m_updateimage = (System.Drawing.Bitmap)m_orignimage.Clone();
                // The preview is built from the caller's bitmap before that bitmap is disposed two
                // lines below, so this method takes ownership of Bmp and the caller must not use
                // it afterwards.
                imagecut1.Source = ManageWindows.BitmapToBitmapImage(Bmp);

                //清除缓存图片
                Bmp.Dispose();
                // A new picture starts with answer type 1; subject and answer mode keep their
                // current values.
                m_answertype = 1;
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.SetData::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 重置数据-----直接恢复为初始状态
        /// </summary>
        private void ResetData()
        {
            try
            {
                // Restores the opening state: button colours, subjective subject, answer mode 1,
                // answer type 1, cropping on, no side limits, upright preview at scale 1. It runs
                // from the constructor, after every send, and on close and hide.
                ResetButtonDate();
                m_subject = 2;
                m_sraf = null;
                m_isshotcut = true;
                m_answerway = 1;
                m_answertype = 1;
                m_minLeftLength = 0;
                m_minRightLength = 0;
                m_isrotatedouble = true;
                Image1Rotate.Angle = 0;

                m_shotcutcheckbox.IsChecked = true;
                imageover.Visibility = Visibility.Hidden;
                imagecut1.Visibility = Visibility.Visible;
                imageover.Visibility = Visibility.Hidden;
                HideOrShowShotcutControl(true);
                image1Scale.ScaleX = 1;
                image1Scale.ScaleY = 1;

                // The crop area is the window width minus its side borders, and the height minus
                // the borders and the crop grid's margins; with Width 1000 and borders of 1,
                // m_shotcutwidth is 998.
                m_shotcutwidth = Width - BorderThickness.Left - BorderThickness.Right;
                m_shotcutheight = Height - (m_shotcutgrid.Margin.Top + m_shotcutgrid.Margin.Bottom + BorderThickness.Top + BorderThickness.Bottom + 0);

                imagecutLeft.Opacity = 0.5;
                imagecutRight.Opacity = 0.5;
                imagecutTop.Opacity = 0.5;
                imagecutBottom.Opacity = 0.5;
                // The default frame sits 80 pixels in from each side and 50 from top and bottom;
                // strips and then handles are refitted to it, in that order.
                Black.Margin = new Thickness(80, 50, 80, 50);
                MoveRectImage();
                ResetEllipseLocation();

               
                
        }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("QuestionMainWindow.ResetData::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 逆时针旋转按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_CounterClockwiseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rotation is refused while imageover is visible, which is the state with cropping
                // switched off.
                if (imageover.Visibility == Visibility.Visible)
                {
                    return;
                }
                // From upright, this turn makes the preview sideways: X is scaled by height over
                // width and Y by 0.625 about the top-left corner, and the frame is limited to a
                // centred column. With an 800×500 area, ScaleX is 0.625, the column is 312.5 wide,
                // and both side margins and side limits are 243.75.
                if (m_isrotatedouble)
                {
                    image1Scale.CenterX = 0;
                    image1Scale.CenterY = 0;
                    image1Scale.ScaleX = m_shotcutheight / m_shotcutwidth;
                    image1Scale.ScaleY = 0.625;
                    Black.Margin = new Thickness(m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2, 0, m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2, 0);
                    m_minLeftLength = m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2;
                    m_minRightLength = m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2;
                }
                else
                {
                    // Turning back to upright removes the scale, restores the default 80/50 frame
                    // and clears the side limits.
                    image1Scale.CenterX = 0;
                    image1Scale.CenterY = 0;
                    image1Scale.ScaleX = 1;
                    image1Scale.ScaleY = 1;
                    Black.Margin = new Thickness(80, 50, 80, 50);
                    m_minLeftLength = 0;
                    m_minRightLength = 0;
                }

                // The preview turns 90 degrees per click; this button subtracts and the clockwise
                // button adds.
                Image1Rotate.Angle -= 90;

                MoveRectImage();
                ResetEllipseLocation();

                // RotateImg disposes the bitmap it is given and returns a new one, which keeps the
                // working copy in step with the preview; the flag flips only after everything
                // above has succeeded, so an exception leaves it unchanged.
                m_updateimage = (System.Drawing.Bitmap)RotateImg(m_updateimage, 90).Clone();
                m_isrotatedouble = !m_isrotatedouble;
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnClick_CounterClockwiseBtn::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 顺时针旋转按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_ClockwiseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                if (imageover.Visibility == Visibility.Visible)
                {
                    return;
                }
                // Same layout switch as the counter-clockwise button; only the preview angle and
                // the RotateImg angle have the opposite sign.
                if (m_isrotatedouble)
                {
                    image1Scale.CenterX = 0;
                    image1Scale.CenterY = 0;
                    image1Scale.ScaleX = m_shotcutheight / m_shotcutwidth;
                    image1Scale.ScaleY = 0.625;
                    Black.Margin = new Thickness(m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2, 0, m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2, 0);
                    m_minLeftLength = m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2;
                    m_minRightLength = m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2;
                }
                else
                {
                    image1Scale.CenterX = 0;
                    image1Scale.CenterY = 0;
                    image1Scale.ScaleX = 1;
                    image1Scale.ScaleY = 1;
                    Black.Margin = new Thickness(80, 50, 80, 50);
                    m_minLeftLength = 0;
                    m_minRightLength = 0;
                }

                Image1Rotate.Angle += 90;

                MoveRectImage();
                ResetEllipseLocation();

                m_updateimage = (System.Drawing.Bitmap)RotateImg(m_updateimage, -90).Clone();
                m_isrotatedouble = !m_isrotatedouble;
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnClick_ClockwiseBtn::" + ex.Message, true);
            }
        }

        /// <summary>
        /// Draws the image rotated about its centre onto a new bitmap large enough for the rotated
        /// bounds, disposes the source, and returns the new bitmap, which the caller then owns.
        /// </summary>
        public System.Drawing.Image RotateImg(System.Drawing.Image b, int angle)
        {
            angle = angle % 360;
            //弧度转换
            double radian = angle * Math.PI / 180.0;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);
            //原图的宽和高
            int w = b.Width;
            int h = b.Height;
            // The target size is the bounding box of the turned rectangle; for an 800×600 image at
            // angle 90, cos is about 0 and sin is 1, so W is 600 and H is 800.
            int W = (int)(Math.Max(Math.Abs(w * cos - h * sin), Math.Abs(w * cos + h * sin)));
            int H = (int)(Math.Max(Math.Abs(w * sin - h * cos), Math.Abs(w * sin + h * cos)));
            //目标位图
            System.Drawing.Bitmap bitMap = new System.Drawing.Bitmap(W, H);
            //获取位图的画布
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitMap);

            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            //计算偏移量
            System.Drawing.Point Offset = new System.Drawing.Point((W - w) / 2, (H - h) / 2);

            //构造图像显示区域：让图像的中心与窗口的中心点一致
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(Offset.X, Offset.Y, w, h);
            // The source rectangle is centred in the target. In the 90 degree example the offset
            // is (−100, 100), the rectangle is (−100, 100, 800, 600), and its centre (300, 400) is
            // the centre of the 600×800 bitmap.
            System.Drawing.Point center = new System.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

            g.TranslateTransform(center.X, center.Y);
            // The rotation is made about that centre: translate to it, rotate by 360 minus angle
            // degrees, translate back, then draw.
            g.RotateTransform(360 - angle);
            //恢复图像在水平和垂直方向的平移
            g.TranslateTransform(-center.X, -center.Y);
            g.DrawImage(b, rect);
            //重至绘图的所有变换
            g.ResetTransform();
            g.Save();
            // The Graphics object is released before returning, and the source b is disposed right
            // after, so callers must not use it afterwards.
            g.Dispose();
            //释放原图
            b.Dispose();
            return bitMap;

        }

        /// <summary>
        /// 将Visual保存成Bitmap类型
        /// </summary>
        /// <param name="vsual"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private System.Windows.Media.Imaging.RenderTargetBitmap RenderVisaulToBitmap(Visual vsual, int width, int height)
        {
            try
            {
                // Renders a Visual into a 96 dpi RenderTargetBitmap of the given pixel size; on
                // failure it logs and returns null.
                System.Windows.Media.Imaging.RenderTargetBitmap bmp = new System.Windows.Media.Imaging.RenderTargetBitmap(width, height, 96d, 96d, System.Windows.Media.PixelFormats.Default);
                bmp.Render(vsual);
                return bmp;
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.OnClick_SendBtn::" + ex.Message + "::" + ex.StackTrace, true);
            }
            return null;
        }

        #region 发送图片
        /// <summary>
        /// 发送按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_SendBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The send time is recorded before the check, so it changes even when nothing is
                // sent.
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                // If m_onlinestulist is empty, a modal alert is shown and nothing is sent;
                // otherwise the question goes to the whole class, signalled by null student and
                // group lists.
                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                {
                    DsAlertWindow DsAlertWindow = new DsAlertWindow("消息", "当前班级无在线学生", "> 我知道了");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = DsAlertWindow;
                    DsAlertWindow.ShowDialog();
                }
                else
                {
                    StartQuestion(null, null);
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("QuestionMainWindow.OnClick_SendBtn::" + ex.Message, true);
            }

        }

        /// <summary>
        /// 发布提问
        /// </summary>
        /// <param name="stulist"></param>
        /// <param name="groupids"></param>
        private void StartQuestion(List<StudentInfo> stulist, List<string> groupids)
        {
            try
            {
                // A non-null groupids marks a group question; this changes the topics, the message
                // contents and the statistics below.
                bool group = groupids == null ? false : true;
                // The window hides and drops its preview first. The crop is built from
                // m_updateimage and Black's margins, which stay untouched until ResetData at the
                // end.
                if (this.Visibility == Visibility.Visible)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        imagecut1.Source = null;
                    });

                    Hide();
                    GC.Collect();
                }
                UploadStruct upstruct = new UploadStruct();
                upstruct.upload_person = UserInfo.s_login_name;
                upstruct.m_picList = new JArray();
                //截图提问数
                SysInfoData.m_staticsysinfodata.m_screenshotQuestionNum++;
                ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                // One GUID names the compressed picture in the upload folder, its entry in the
                // upload list, and the picture name carried by the question messages.
                Guid guid = Guid.NewGuid();

                string screenpicname = guid.ToString() + ".webp";
                if (m_isshotcut)
                {
                    // A folder named to the second under the cache path holds the full-size crop;
                    // it is created only if it does not already exist.
                    string datetime = DateTime.Now.ToString("yyyyMMddHHmmss");

                    if (!Directory.Exists(SysInfoData.m_staticsysinfodata.m_syscachepath + datetime))
                    {
                        Directory.CreateDirectory(SysInfoData.m_staticsysinfodata.m_syscachepath + datetime);
                    }

                    //计算出遮罩所占用原始图片的比例
                    DateTime dt = DateTime.Now;

                    // Mask size in area pixels, truncated to int; with an 800×500 area and margins
                    // 80, 50, 80, 50 it is 640×400.
                    int mask_width = (int)(m_shotcutwidth - Black.Margin.Left - Black.Margin.Right);
                    int mask_height = (int)(m_shotcutheight - Black.Margin.Top - Black.Margin.Bottom);
                    double cregion_left = 0;
                    double cregion_top = 0;
                    double cregion_right = 0;
                    // Upright, the image fills the whole area, so Black's left and top margins are
                    // the offsets. Sideways, the image fills only a width of height²/width;
                    // cregion_right is the unused width, and half of it is taken off the left
                    // margin. With 800×500 that width is 312.5, cregion_right is 487.5, and a
                    // frame at left 243.75 starts at 0.
                    if (m_isrotatedouble)
                    {
                        cregion_left = Black.Margin.Left;
                        cregion_top = Black.Margin.Top;
                    }
                    else
                    {
                        cregion_right = (m_shotcutwidth - (m_shotcutheight * m_shotcutheight / m_shotcutwidth));
                        cregion_left = Black.Margin.Left - cregion_right / 2;
                        cregion_top = Black.Margin.Top;
                    }

                    // Ratios of the mask to the image's displayed size. Upright 800×500 with a
                    // 640×400 frame at (80, 50) gives wr 0.8, hr 0.8, lr 0.1 and tr 0.1, so on a
                    // 1920×1080 image the source rectangle is (192, 108, 1536, 864). Sideways with
                    // the full 312.5 column, wr is 1 and lr is 0.
                    float wr = (float)mask_width / (float)(m_shotcutwidth - cregion_right);
                    float hr = (float)mask_height / (float)m_shotcutheight;
                    float lr = (float)cregion_left / (float)(m_shotcutwidth - cregion_right);
                    float tr = (float)cregion_top / (float)m_shotcutheight;

                    //以默认比例方式构造RectangleF结构
                    RectangleF rectangle = new RectangleF(m_updateimage.Width * lr, m_updateimage.Height * tr, m_updateimage.Width * wr, m_updateimage.Height * hr);

                    //获取原始图片坐标
                    Bitmap destImage = new Bitmap((int)rectangle.Width, (int)rectangle.Height);

                    Graphics g = Graphics.FromImage(destImage);


                    // Only the selected rectangle of the working copy is scaled into destImage,
                    // which has the rectangle's truncated size.
                    g.DrawImage(m_updateimage, new System.Drawing.Rectangle(0, 0, destImage.Width, destImage.Height), rectangle, GraphicsUnit.Pixel);


                    // SavePicToPersonFile stores a personal copy and copies it to the uploads
                    // area; the cache copy is saved next, and SendImage then compresses that cache
                    // file into the upload folder under the GUID name.
                    SavePicToPersonFile(destImage);
                    dt = DateTime.Now;
                    string pptpicnamt = dt.ToString("yyyyMMddHHmmss") + ".webp";
                    destImage.Save(SysInfoData.m_staticsysinfodata.m_syscachepath + datetime + @"\" + pptpicnamt);
                    // Each answer window gets its own clone, so disposing destImage and the
                    // Graphics object below does not affect them.
                    m_screenimg = (System.Drawing.Image)destImage.Clone();

                    //显示图片

                    ManageWindows.m_staticmanagewindows.m_questionallanswindow.QuestionImage = (System.Drawing.Image)m_screenimg.Clone();
                    ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.QuestionImage = (System.Drawing.Image)m_screenimg.Clone();
                    ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.QuestionImage = (System.Drawing.Image)m_screenimg.Clone();
                    ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.QuestionImage = (System.Drawing.Image)m_screenimg.Clone();
                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.QuestionImage = (System.Drawing.Image)m_screenimg.Clone();

                    SendImage(SysInfoData.m_staticsysinfodata.m_syscachepath + datetime + @"\" + pptpicnamt, guid.ToString());

                    upstruct.m_picList.Add(guid.ToString() + ".webp");
                    destImage.Dispose();
                    g.Dispose();
                }
                else
                {
                    // Without cropping, every answer window loses its picture and the messages
                    // carry an empty picture name.
                    ManageWindows.m_staticmanagewindows.m_questionallanswindow.QuestionImage = null;
                    ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.QuestionImage = null;
                    ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.QuestionImage = null;
                    ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.QuestionImage = null;
                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.QuestionImage = null;
                    screenpicname = "";
                }



                // When m_listencarefully is "0", it is set to "1" before the question goes out;
                // the change is published on LCBroadCast, TeaToStuSync and ClassBroadCast, and the
                // main window refreshes its state.
                if (SysInfoData.m_staticsysinfodata.m_listencarefully == "0")
                {
                    //立即停止听课
                    SysInfoData.m_staticsysinfodata.m_listencarefully = "1"; //允许下次提问时开始听课
                    //发给学生
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("LCBroadCast", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("TeaToStuSync", JsonTool.m_staticjsontool.SendListencarefullyToTea());

                    //发给托管学生
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("ClassBroadCast", JsonTool.m_staticjsontool.SendListencarefullyToClass());

                    //主界面刷新标题，设置按钮状态；
                    ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();

                }

                //发送提问消息
                //是否是分组提问
                JArray StudentArray = new JArray();
                // Group questions go to one topic per group id and then once to TeaToStuSync with
                // the full groupids list; class questions go to ClassBroadCast and TeaToStuSync.
                // In both cases a copy also goes to Interacted_Desktop.
                if (group)
                {
                    foreach (string Groupid in groupids)
                    {
                        StudentArray.Add(Groupid);

                        MQTTTool.m_staticmqtttool.SendMsgToTopic(Groupid, JsonTool.m_staticjsontool.SendQuestionRequire(screenpicname, 0, m_answerway, m_answertype, m_subject, null, 1, null, 20, "", "", "", null, group, StudentArray)); ;
                    }

                    MQTTTool.m_staticmqtttool.SendMsgToTopic("TeaToStuSync", JsonTool.m_staticjsontool.SendQuestionRequire(screenpicname, 0, m_answerway, m_answertype, m_subject, null, 1, null, 20, "", "", "", null, group, StudentArray, groupids));
                }
                else
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("ClassBroadCast", JsonTool.m_staticjsontool.SendQuestionRequire(screenpicname, 0, m_answerway, m_answertype, m_subject, null, 1, null, 20, "", "", "", null, group, StudentArray));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("TeaToStuSync", JsonTool.m_staticjsontool.SendQuestionRequire(screenpicname, 0, m_answerway, m_answertype, m_subject, null, 1, null, 20, "", "", "", null, group, StudentArray));
                }
                   
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("Interacted_Desktop", JsonTool.m_staticjsontool.SendQuestionRequire(screenpicname, 0, m_answerway, m_answertype, m_subject, null, 1, null, 20, "", "", "", null, group, StudentArray));


                // Subject 1 opens the objective window for the current answer mode; a mode outside
                // 1 to 4 opens none.
                if (m_subject == 1)  //客观题
                {
                    if (m_answerway == 1)///全员作答
                    {
                        ManageWindows.m_staticmanagewindows.m_questionallanswindow.SetData(m_answertype, stulist, groupids);
                        ManageWindows.m_staticmanagewindows.m_questionallanswindow.Show();
                        ManageWindows.m_staticmanagewindows.m_questionallanswindow.WindowState = WindowState.Normal;
                    }
                    else if (m_answerway == 2)///全员抢答
                    {
                        ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.SetData(true, stulist, groupids);
                        ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.Show();
                        ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.WindowState = WindowState.Normal;
                    }
                    else if (m_answerway == 3)///全员随机
                    {
                        ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.SetData(true, stulist, groupids);
                        ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.Show();
                        ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.WindowState = WindowState.Normal;
                    }
                    else if (m_answerway == 4)//指定作答
                    {
                        ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.SetData();
                        ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.Show();
                        ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.WindowState = WindowState.Normal;
                    }
                }
                else if (m_subject == 2)//主观题
                {
                    // Subject 2 always opens the subjective window and passes the answer mode as a
                    // name; an unknown mode gives an empty name.
                    string answerway = "";
                    if (m_answerway == 1)///全员作答
                    {
                        answerway = "allanswer";
                    }
                    else if (m_answerway == 2)///全员抢答
                    {
                        answerway = "firstanswer";
                    }
                    else if (m_answerway == 3)///全员随机
                    {
                        answerway = "randomanswer";
                    }
                    else if (m_answerway == 4)//指定作答
                    {
                        answerway = "namedanswer";
                    }

                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.SetData(answerway, stulist, groupids);
                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.WindowState = WindowState.Normal;
                }

                int isgroup = 0;
                List<GroupInfo> grouplist = null;
                // Group ids are turned back into GroupInfo records. Each id takes the first match
                // in m_grouplist, and ids with no match are skipped.
                if (groupids != null)
                {
                    isgroup = 1;
                    grouplist = new List<GroupInfo>();
                    foreach (string id in groupids)
                    {
                        foreach (GroupInfo group1 in SysInfoData.m_staticsysinfodata.m_grouplist)
                        {
                            if (group1.GroupID == id)
                            {
                                grouplist.Add(group1);
                                break;
                            }
                        }
                    }
                }
                // Statistics record the objective answer type, or 4 for any subjective question.
                int questiontype = m_answertype;
                if (m_subject == 2)
                {
                    questiontype = 4;
                }
                DataStatisticsController.m_DataStatisticsController.AddNewCutPictureQuestion(isgroup, grouplist, questiontype, m_subject, m_answerway);
                // Each uploaded picture is copied from the upload folder into the user's folder
                // for the class, with the user name and question kind as a prefix; the whole list
                // then goes to the uploader.
                if (m_isshotcut)
                {
                    foreach (string pic in upstruct.m_picList)
                    {
                        string formpath = SysInfoData.m_staticsysinfodata.m_sysuploadpath + pic;
                        string user = UserInfo.s_person_name;
                        string classname = SysInfoData.m_staticsysinfodata.m_currentclassname;
                        string dt = "提问作答";
                        string type = m_subject == 1 ? "客观题" : "主观题";
                        string toformpath = SysInfoData.m_staticsysinfodata.m_sysfilepath + user + @"\" + classname + @"\" + SysInfoData.m_staticsysinfodata.m_DTStartTime + @"\" + dt;
                        if (!Directory.Exists(toformpath))
                        {
                            Directory.CreateDirectory(toformpath);
                        }
                        string picname = toformpath + @"\" + UserInfo.s_person_name + "_" + type + "_" + pic;
                        FileCopyTool.m_FileCopyTool.StartCopy(formpath, picname, false);
                    }
                    //再处理上传服务器
                    UploadPicClass.m_UploadPicClass.StartUpload(upstruct);
                }
                //重置数据
                ResetData();
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.StartQuestion::" + ex.Message + "::" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 发送截屏图片
        /// </summary>
        /// <param name="fileformpath">图片路径</param>
        /// <param name="filenamestring">发送的截屏图片名称，不包括后缀名</param>
        private void SendImage(string fileformpath, string filenamestring)
        {
            try
            {
                // Compresses the cache file into the upload folder within m_MaxWidth and
                // m_MaxHeight; a failure is only logged, so the question is still sent.
                WebUtil.CreateCompressPic(fileformpath, SysInfoData.m_staticsysinfodata.m_sysuploadpath + filenamestring + ".webp", SysInfoData.m_staticsysinfodata.m_MaxWidth, SysInfoData.m_staticsysinfodata.m_MaxHeight);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                InfoLog.write("QuestionMainWindow.SendImage::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 复制文件到 和 上传目录下
        /// </summary>
        /// <param name="screenimg"></param>
        public void SavePicToPersonFile(System.Drawing.Image screenimg)
        {
            // There is no try block here, so file and folder errors propagate to the calling send
            // or receive method, which logs them.
            string username = RalvaRia.ObvoTor.UserInfo.s_person_name;
            string classname = SysInfoData.m_staticsysinfodata.m_currentclassname;
            string type = "课堂提问";
            // The target folder is the file root, then user name, m_currentclassname,
            // m_DTStartTime and a fixed type folder; it is created if missing.
            string destDir = SysInfoData.m_staticsysinfodata.m_sysfilepath + username +
                @"\" + classname + @"\" + SysInfoData.m_staticsysinfodata.m_DTStartTime.ToString() + @"\" + type;

            if (!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }

            string datetime = DateTime.Now.ToString("yyyyMMddHHmmss");
            string HMS = "";


            // HMS joins the pieces of a date and 12-hour time string split on colons. It holds the
            // date, a space and the time digits without separators, so the file name carries the
            // time in two forms.
            string[] foo = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss").Split(':');
            foreach (string fooi in foo)
            {
                HMS += fooi;
            }

            string fileName = "屏幕截图_" + datetime + "_" + HMS + ".webp";

            //截图保存
            screenimg.Save(destDir + @"\" + fileName);

            // The picture counter rises once per saved picture, before the copy to the uploads
            // area.
            SysInfoData.m_staticsysinfodata.m_Pic_Count++;


            // The saved file is then copied into the uploads area under the same file name.
            FileCopyTool.m_FileCopyTool.CopyFileToUploads(destDir + @"\" + fileName, fileName, "2");
        }

        #endregion

        /// <summary>
        /// 选择问题按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_SelectQuestion(object sender, RoutedEventArgs e)
        {
            try
            {
                m_subjectivequestionbtn.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_subjectivequestionbtn.Foreground = new SolidColorBrush(Colors.Black);
                // Choosing objective greys the subjective button and sets subject 1; answer type
                // and the objective buttons keep their state.
                m_subject = 1;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_SelectQuestion::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 选择主观题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_SubjectiveQuestion(object sender, RoutedEventArgs e)
        {
            try
            {
                m_subjectivequestionbtn.Background = new SolidColorBrush(Color.FromArgb(255, 44, 131, 234));
                m_subjectivequestionbtn.Foreground = new SolidColorBrush(Colors.White);


                m_singleselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_singleselect.Foreground = new SolidColorBrush(Colors.Black);
                m_multiselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_multiselect.Foreground = new SolidColorBrush(Colors.Black);
                m_rightwrongselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_rightwrongselect.Foreground = new SolidColorBrush(Colors.Black);
                // Subjective clears the three objective highlights; m_answertype keeps its value
                // but is replaced by 4 in the statistics.
                m_subject = 2;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_SubjectiveQuestion::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 无需关闭窗口，只需要隐藏窗口就能达到相应目的
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // Unlike the close button, this closes m_sraf when it is set and does not hand
                // focus to the main window; the hide, reset and toolbar notice are the same.
                if (m_sraf != null)
                {
                    m_sraf.Close();
                }
                if (this.Visibility == Visibility.Visible)
                {
                    Hide();
                    GC.Collect();

                }
                ResetData();
                //发送工具条按钮信息
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.HideWindow::" + ex.Message, true);
            }
        }

        private void OnClick_AllAnswerBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Answer mode numbers 1 to 4 match the branches in StartQuestion and the messages
                // it sends.
                m_answerway = 1;
                SetAnswerButtonCondition((Button)sender);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_AllAnswerBtn::" + ex.Message, true);
            }
        }

        private void OnClick_RobAnswerBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_answerway = 2;
                SetAnswerButtonCondition((Button)sender);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_RobAnswerBtn::" + ex.Message, true);
            }
        }

        private void OnClick_RandomAnswerBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_answerway = 3;
                SetAnswerButtonCondition((Button)sender);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_RandomAnswerBtn::" + ex.Message, true);
            }
        }

        private void OnClick_NamedAnswerBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_answerway = 4;
                SetAnswerButtonCondition((Button)sender);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_NamedAnswerBtn::" + ex.Message, true);
            }
        }

        private void ResetButtonDate()
        {
            try
            {
                // Restores the default highlights that match ResetData's values: subjective
                // selected and the all-answer button selected.
                m_singleselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_singleselect.Foreground = new SolidColorBrush(Colors.Black);
                m_multiselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_multiselect.Foreground = new SolidColorBrush(Colors.Black);
                m_rightwrongselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_rightwrongselect.Foreground = new SolidColorBrush(Colors.Black);

                m_subjectivequestionbtn.Background = new SolidColorBrush(Color.FromArgb(255, 44, 131, 234));
                m_subjectivequestionbtn.Foreground = new SolidColorBrush(Colors.White);

                m_allanswerbtn.Background = new SolidColorBrush(Color.FromArgb(255, 44, 131, 234));
                m_allanswerbtn.Foreground = new SolidColorBrush(Colors.White);
                m_robanswerbtn.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_robanswerbtn.Foreground = new SolidColorBrush(Colors.Black);
                m_randomanswerbtn.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_randomanswerbtn.Foreground = new SolidColorBrush(Colors.Black);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.ResetButtonDate::" + ex.Message, true);
            }
        }

        private void SetAnswerButtonCondition(Button btn)
        {
            try
            {
                // Greys the all, rob and random answer buttons, then highlights the clicked one.
                m_allanswerbtn.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_allanswerbtn.Foreground = new SolidColorBrush(Colors.Black);
                m_robanswerbtn.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_robanswerbtn.Foreground = new SolidColorBrush(Colors.Black);
                m_randomanswerbtn.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_randomanswerbtn.Foreground = new SolidColorBrush(Colors.Black);
                btn.Background = new SolidColorBrush(Color.FromArgb(255, 44, 131, 234));
                btn.Foreground = new SolidColorBrush(Colors.White);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.SetAnswerButtonCondition::" + ex.Message, true);
            }
        }

        private void OnClick_SelectSingleBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets the answer type without changing any highlight.
                m_answertype = 1;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_SelectSingleBtn::" + ex.Message, true);
            }
        }

        private void OnClick_SelectMultiBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_answertype = 2;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_SelectMultiBtn::" + ex.Message, true);
            }
        }

        private void OnClick_CheckBox(object sender, RoutedEventArgs e)
        {
            try
            {
                // The toggle follows imageover's visibility rather than the checkbox state.
                // ResetData sets the checkbox checked and imageover hidden, so the two start in
                // agreement. Hiding the crop controls also hides the rotate buttons.
                if (imageover.Visibility == Visibility.Hidden)
                {
                    imagecut1.Visibility = Visibility.Hidden;
                    imageover.Visibility = Visibility.Visible;
                    HideOrShowShotcutControl(false);
                    m_isshotcut = false;
                }
                else
                {
                    imagecut1.Visibility = Visibility.Visible;
                    imageover.Visibility = Visibility.Hidden;
                    HideOrShowShotcutControl(true);
                    m_isshotcut = true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("QuestionMainWindow.OnClick_CheckBox::" + ex.Message, true);
            }
        }


        /// <summary>
        /// Opens a question from a JSON message. It reads the answer mode (issingle), subject,
        /// picname, oral, answertype and group, copies the picture from the upload folder into the
        /// cache, and shows it in the window chosen by subject and mode. It then notifies the
        /// toolbar, records statistics, and copies and uploads the picture. A missing key makes the
        /// JValue cast yield null and ToString throw; the catch logs it, so nothing opens.
        /// </summary>
        public void ReceviedTeaQuestionInfo(string json)
        {
            try
            {
                UploadStruct upstruct = new UploadStruct();
                upstruct.upload_person = UserInfo.s_login_name;
                upstruct.m_picList = new JArray();

                //截图提问数
                SysInfoData.m_staticsysinfodata.m_screenshotQuestionNum++;
                // The local strings m_subject and m_issingle hide the field names. The m_subject
                // field is not changed here, while the m_answertype field is.
                string m_issingle = ((JValue)JObject.Parse(json)["issingle"]).ToString();
                string m_subject = ((JValue)JObject.Parse(json)["subject"]).ToString();
                string m_picname = ((JValue)JObject.Parse(json)["picname"]).ToString();
                string m_oral = ((JValue)JObject.Parse(json)["oral"]).ToString();
                m_answertype = int.Parse(((JValue)JObject.Parse(json)["answertype"]).ToString());
                // Any group value other than the text "false" is treated as a group question.
                int isgroup = ((JValue)JObject.Parse(json)["group"]).ToString() == "false" ? 0 : 1;
                List<StudentInfo> stulist = null;
                List<string> groupids = null;
                if (isgroup != 0)
                {
                    JArray Student = (JArray)JObject.Parse(json)["studentarray"];
                    stulist = new List<StudentInfo>();
                    groupids = new List<string>();
                    foreach (JToken js in Student)
                    {
                        // Each id in studentarray becomes a group id, and the students of the
                        // first group with that id are appended to stulist; an unknown id adds no
                        // students.
                        groupids.Add(js.ToString());
                        foreach (GroupInfo group in SysInfoData.m_staticsysinfodata.m_grouplist)
                        {
                            if (group.GroupID == js.ToString())
                            {
                                stulist.AddRange(group.StuList);
                                break;
                            }
                        }
                    }
                }
                string uploadpath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                string cachepath = SysInfoData.m_staticsysinfodata.m_syscachepath;

                bool isdownloadpic = false;
                // The picture is copied only when a name is given; the name joins the upload list
                // even if the copy fails.
                if (m_picname != "")
                {
                    isdownloadpic = DownloadQuestionPic(cachepath, uploadpath, m_picname);
                    upstruct.m_picList.Add(m_picname);
                }
                string cachepicname = cachepath + m_picname;
                // Objective answer mode 1 also saves the picture to the personal folder; modes 2
                // to 4 only show it. When the copy failed, the window's picture is cleared; when
                // it succeeded but the cache file is missing, the previous picture is kept.
                if (m_subject.Equals("1"))
                {
                    if (m_issingle.Equals("1"))
                    {
                        if (m_picname != "")
                        {
                            if (isdownloadpic)
                            {
                                if (File.Exists(cachepicname))
                                {
                                    System.Drawing.Image tempimg = WebpToImage(cachepicname);

                                    SavePicToPersonFile(tempimg);


                                    ManageWindows.m_staticmanagewindows.m_questionallanswindow.QuestionImage = (System.Drawing.Image)tempimg.Clone();
                                }
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_questionallanswindow.QuestionImage = null;
                            }
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_questionallanswindow.QuestionImage = null;
                        }
                        ManageWindows.m_staticmanagewindows.m_questionallanswindow.SetData(m_answertype, stulist, groupids);
                        ManageWindows.m_staticmanagewindows.m_questionallanswindow.Show();
                        ManageWindows.m_staticmanagewindows.m_questionallanswindow.WindowState = WindowState.Normal;
                    }
                    else if (m_issingle.Equals("2"))
                    {
                        if (m_picname != "")
                        {
                            if (isdownloadpic)
                            {
                                if (File.Exists(cachepicname))
                                {
                                    System.Drawing.Image screenimg = WebpToImage(cachepicname);

                                    ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.QuestionImage = (System.Drawing.Image)screenimg.Clone();
                                }

                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.QuestionImage = null;
                            }
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.QuestionImage = null;
                        }
                        //这是全员抢答
                        ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.SetData(false, stulist, groupids);
                        ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.Show();
                        ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.WindowState = WindowState.Normal;
                    }
                    else if (m_issingle.Equals("3"))
                    {
                        // Non-empty oral text is shown after the reference-answer label; otherwise
                        // the text is cleared.
                        if (m_oral != "")
                        {
                            ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.RightText = "参考答案:" + m_oral;
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.RightText = "";
                        }

                        if (m_picname != "")
                        {
                            if (isdownloadpic)
                            {
                                if (File.Exists(cachepicname))
                                {
                                    System.Drawing.Image screenimg = WebpToImage(cachepicname);

                                    //通知教师端显示图片
                                    ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.QuestionImage = (System.Drawing.Image)screenimg.Clone();
                                }
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.QuestionImage = null;
                            }
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.QuestionImage = null;
                        }

                        ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.SetData(false, stulist, groupids);
                        ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.Show();
                        ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.WindowState = WindowState.Normal;
                    }
                    else if (m_issingle.Equals("4"))
                    {
                        if (m_oral != "")
                        {
                            ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.RightText = "参考答案:" + m_oral;
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.RightText = "";
                        }
                        if (m_picname != "")
                        {
                            if (isdownloadpic)
                            {
                                if (File.Exists(cachepicname))
                                {
                                    System.Drawing.Image screenimg = WebpToImage(cachepicname);

                                    //通知教师端显示图片
                                    ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.QuestionImage = (System.Drawing.Image)screenimg.Clone();
                                }
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.QuestionImage = null;
                            }
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.QuestionImage = null;
                        }

                        ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.SetData();
                        ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.Show();
                        ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.WindowState = WindowState.Normal;
                    }
                }
                else if (m_subject.Equals("2"))
                {
                    if (m_picname != "")
                    {
                        if (isdownloadpic)
                        {
                            if (File.Exists(cachepicname))
                            {
                                System.Drawing.Image screenimg = WebpToImage(cachepicname);

                                //通知教师端显示图片
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.QuestionImage = (System.Drawing.Image)screenimg.Clone();
                            }
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.QuestionImage = null;
                        }
                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.QuestionImage = null;
                    }
                    if (m_issingle.Equals("1"))
                    {
                        ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.SetData("allanswer", stulist, groupids);
                    }
                    else if (m_issingle.Equals("2"))
                    {
                        ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.SetData("firstanswer", stulist, groupids);
                    }
                    else if (m_issingle.Equals("3"))
                    {
                        ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.SetData("randomanswer", stulist, groupids);
                    }
                    else if (m_issingle.Equals("4"))
                    {
                        // Answer mode 4 passes no student or group lists.
                        ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.SetData("namedanswer", null, null);
                    }

                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.WindowState = WindowState.Normal;
                }
                // The toolbar is told 2 here, while the close and hide paths send 0.
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(2);


                int isgroup2 = 0;
                List<GroupInfo> grouplist = null;
                if (groupids != null)
                {
                    isgroup2 = 1;
                    grouplist = new List<GroupInfo>();
                    foreach (string id in groupids)
                    {
                        foreach (GroupInfo group1 in SysInfoData.m_staticsysinfodata.m_grouplist)
                        {
                            if (group1.GroupID == id)
                            {
                                grouplist.Add(group1);
                                break;
                            }
                        }
                    }
                }
                int questiontype = m_answertype;
                if (m_subject == "2")
                {
                    questiontype = 4;
                }

                // Subject and answer mode are parsed to integers for the statistics; a non-numeric
                // value throws here, after the windows have already opened.
                DataStatisticsController.m_DataStatisticsController.AddNewCutPictureQuestion(isgroup2, grouplist, questiontype, int.Parse(m_subject), int.Parse(m_issingle));
                if (m_picname != "")
                {
                    foreach (string pic in upstruct.m_picList)
                    {
                        string formpath = SysInfoData.m_staticsysinfodata.m_sysuploadpath + pic;
                        string user = UserInfo.s_person_name;
                        string classname = SysInfoData.m_staticsysinfodata.m_currentclassname;
                        string dt = "提问作答";
                        string type = m_subject == "1" ? "客观题" : "主观题";
                        string toformpath = SysInfoData.m_staticsysinfodata.m_sysfilepath + user + @"\" + classname + @"\" + SysInfoData.m_staticsysinfodata.m_DTStartTime + @"\" + dt;
                        if (!Directory.Exists(toformpath))
                        {
                            Directory.CreateDirectory(toformpath);
                        }
                        string picname = toformpath + @"\" + UserInfo.s_person_name + "_" + type + "_" + pic;
                        // Unlike StartQuestion, the copy is started with true as its third
                        // argument.
                        FileCopyTool.m_FileCopyTool.StartCopy(formpath, picname, true);

                    }
                    //再处理上传服务器
                    UploadPicClass.m_UploadPicClass.StartUpload(upstruct);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("QuestionMainWindow.ReceviedStuQuestionInfo::" + ex.Message, true);
            }
        }

        /// <summary>
        /// Ends the current question in the first visible window found, checked in a fixed order,
        /// so a call closes only one of them. The class test window's two statistics windows are
        /// hidden on its own dispatcher, and the main window then removes its QUESTION entry.
        /// </summary>
        public void CloseQuestion()
        {
            try
            {
                if (ManageWindows.m_staticmanagewindows.m_questionallanswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_questionallanswindow.CloseQuestion();
                }
                else if (ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.HideWindow();
                }
                else if (ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.CloseQuestion();
                }
                else if (ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.CloseQuestion();
                }
                else if (ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.CloseQuestion();
                }
                else if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null && ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.CloseQuestion();
                }
                //新的多题统计界面
                else if (ManageWindows.m_staticmanagewindows.m_classTestMainForm != null && ManageWindows.m_staticmanagewindows.m_classTestMainForm.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_classTestMainForm.HideWindow();
                }
                else if (ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm != null && ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm.HideWindow();
                }
                else if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.CloseQuestion();
                }

                if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Dispatcher.Invoke(() =>
                    {
                        if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow.manyQuestionStatic != null)
                        {
                            if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow.manyQuestionStatic.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_classTestMainWindow.manyQuestionStatic.Hide();
                            }
                        }
                        if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow.handwritemanyQuestionStatic != null)
                        {
                            if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow.handwritemanyQuestionStatic.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_classTestMainWindow.handwritemanyQuestionStatic.Hide();
                            }
                        }
                    });
                }


                ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.QUESTION);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("QuestionMainWindow.CloseQuestion::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 下载指定目录的图片，不直接覆盖
        /// </summary>
        /// <param name="directory1"></param>
        /// <param name="directory2"></param>
        /// <param name="picname"></param>
        /// <returns></returns>
        private bool DownloadQuestionPic(string directory1, string directory2, string picname)
        {
            try
            {
                // Copies picname from directory2 into directory1, creating directory1 if needed.
                // FileInfo.CopyTo without overwrite throws when the target exists, so an existing
                // file stays in place and false is returned, as for any other failure.
                if (!Directory.Exists(directory1))
                {
                    Directory.CreateDirectory(directory1);
                }

                FileInfo f = new FileInfo(directory2 + picname);
                f.CopyTo(directory1 + picname);
                return true;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.DownloadQuestionPic::" + ex.Message, true);
                return false;
            }
        }

        /// <summary>
        /// webp格式转image
        /// </summary>
        /// <param name="filePath">webp图片的路径</param>
        /// <returns></returns>
        private System.Drawing.Image WebpToImage(string filePath)
        {
            try
            {
                // Reads the whole file into memory and decodes the bytes with HCWebPTool; on any
                // failure it logs and returns null.
                HCWebPTool wpTool = new HCWebPTool();
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MemoryStream ms = new MemoryStream();
                fs.CopyTo(ms);
                return wpTool.Decode(ms.ToArray());
            }
            catch (Exception ex)
            {
                InfoLog.write("QuestionMainWindow.WebpToImage::" + ex.Message + "::" + ex.StackTrace, true);
            }
            return null;
        }

        /// <summary>
        /// Shows or hides the four strips, Black, all eight handles and both rotate buttons
        /// together, so crop mode is either fully on or fully off.
        /// </summary>
        private void HideOrShowShotcutControl(bool isshow)
        {
            try
            {
                if (isshow)
                {
                    imagecutLeft.Visibility = Visibility.Visible;
                    imagecutTop.Visibility = Visibility.Visible;
                    imagecutRight.Visibility = Visibility.Visible;
                    imagecutBottom.Visibility = Visibility.Visible;
                    Black.Visibility = Visibility.Visible;
                    LeftTop.Visibility = Visibility.Visible;
                    MiddleTop.Visibility = Visibility.Visible;
                    RightTop.Visibility = Visibility.Visible;
                    LeftMiddle.Visibility = Visibility.Visible;
                    LeftBottom.Visibility = Visibility.Visible;
                    MiddleBottom.Visibility = Visibility.Visible;
                    RightMiddle.Visibility = Visibility.Visible;
                    RightBottom.Visibility = Visibility.Visible;
                    m_clockwise.Visibility = Visibility.Visible;
                    m_counterclockwise.Visibility = Visibility.Visible;
                }
                else
                {
                    imagecutLeft.Visibility = Visibility.Hidden;
                    imagecutTop.Visibility = Visibility.Hidden;
                    imagecutRight.Visibility = Visibility.Hidden;
                    imagecutBottom.Visibility = Visibility.Hidden;
                    Black.Visibility = Visibility.Hidden;
                    LeftTop.Visibility = Visibility.Hidden;
                    MiddleTop.Visibility = Visibility.Hidden;
                    RightTop.Visibility = Visibility.Hidden;
                    LeftMiddle.Visibility = Visibility.Hidden;
                    LeftBottom.Visibility = Visibility.Hidden;
                    MiddleBottom.Visibility = Visibility.Hidden;
                    RightMiddle.Visibility = Visibility.Hidden;
                    RightBottom.Visibility = Visibility.Hidden;
                    m_clockwise.Visibility = Visibility.Hidden;
                    m_counterclockwise.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.HideOrShowShotcutControl::" + ex.Message, true);
            }
        }

        #region 压缩图片

        /// <summary> 
        /// 生成缩图，根据设定的长或者的高生成缩图 
        /// </summary> 
        /// <param name="iSource">原图</param>   
        /// <param name="dFile">生成缩图保存的文件</param> 
        /// <param name="dHeight">生成缩图的高度</param> 
        /// <param name="dWidth">生成缩图的宽度</param> 
        /// <param name="flag">图片质量（范围是0到100，100表示质量最留情最好但容量更大）</param> 
        /// <returns>生成成功返回true 不成功返回false</returns> 
        private bool GetPicThumbnail(System.Drawing.Image iSource, string dFile, int dHeight, int dWidth, int flag)
        {
            System.Drawing.Imaging.ImageFormat tFormat = iSource.RawFormat;

            int sW = 0, sH = 0;
            // 按比例缩放 
            System.Drawing.Size tem_size = new System.Drawing.Size(iSource.Width, iSource.Height);
            // Fits the image inside dWidth×dHeight while keeping its aspect ratio, and centres it
            // on a WhiteSmoke canvas of exactly that size. The cross-multiplication picks the
            // limiting side: for a 1600×900 source into 800×600, 1600·600 > 900·800, so the image
            // becomes 800×450 drawn at (0, 75).
            if (tem_size.Width > dHeight || tem_size.Width > dWidth)
            {
                if ((tem_size.Width * dHeight) > (tem_size.Height * dWidth))
                {
                    sW = dWidth;
                    // Integer division truncates the derived side.
                    sH = (dWidth * tem_size.Height) / tem_size.Width;
                }
                else
                {
                    sH = dHeight;
                    sW = (tem_size.Width * dHeight) / tem_size.Height;
                }
            }
            else
            {
                sW = tem_size.Width;
                sH = tem_size.Height;
            }

            System.Drawing.Bitmap ob = new System.Drawing.Bitmap(dWidth, dHeight);
            try
            {
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(ob);

                g.Clear(System.Drawing.Color.WhiteSmoke);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                // The whole source is drawn scaled into the centred rectangle, and the canvas
                // background shows in any border left around it.
                g.DrawImage(iSource, new System.Drawing.Rectangle((dWidth - sW) / 2, (dHeight - sH) / 2, sW, sH), 0, 0, iSource.Width, iSource.Height, System.Drawing.GraphicsUnit.Pixel);
                g.Dispose();

                //以下代码为保存图片时，设置压缩质量 
                System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
                // flag becomes the Quality parameter for the JPEG encoder, which is found by its
                // FormatDescription; if none is found, the canvas is saved in the source's
                // original format without that parameter.
                long[] qy = new long[1];
                qy[0] = flag;//设置压缩的比例1-100 
                System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
                ep.Param[0] = eParam;

                System.Drawing.Imaging.ImageCodecInfo[] arrayICI = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                System.Drawing.Imaging.ImageCodecInfo jpegICIinfo = null;
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegICIinfo = arrayICI[x];
                        break;
                    }
                }
                if (jpegICIinfo != null)
                {
                    ob.Save(dFile, jpegICIinfo, ep);//dFile是压缩后的新路径 
                }
                else
                {
                    ob.Save(dFile, tFormat);
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // The canvas and the source image are both disposed whatever the outcome, so the
                // caller gives up iSource.
                iSource.Dispose();
                ob.Dispose();
            }
        }
        #endregion

        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The Max1 icon is set whenever a resize finds the window maximized.
                if (this.WindowState == WindowState.Maximized)
                {
                    m_maxpath.Data = (System.Windows.Media.Geometry)this.FindResource("Max1");
                }
                // Margins are kept as fractions of the old area before it is recomputed, then
                // reapplied; a left margin of 80 in an 800 wide area is 0.1, which becomes 100
                // when the area grows to 1000.
                double zbl_left = Black.Margin.Left / m_shotcutwidth;
                double zbl_right = Black.Margin.Right / m_shotcutwidth;
                double zbl_top = Black.Margin.Top / m_shotcutheight;
                double zbl_bottom = Black.Margin.Bottom / m_shotcutheight;

                m_shotcutwidth = Width - BorderThickness.Left - BorderThickness.Right;
                m_shotcutheight = Height - (m_shotcutgrid.Margin.Top + m_shotcutgrid.Margin.Bottom + BorderThickness.Top + BorderThickness.Bottom + 0);

                Trace.WriteLine(m_shotcutwidth);
                Trace.WriteLine(m_shotcutheight);

                // A sideways preview recomputes the scale and centred column from the new size
                // instead, which replaces the user's frame.
                if (!m_isrotatedouble)
                {
                    image1Scale.CenterX = 0;
                    image1Scale.CenterY = 0;
                    image1Scale.ScaleX = m_shotcutheight / m_shotcutwidth;
                    image1Scale.ScaleY = 0.625;
                    Black.Margin = new Thickness(m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2, 0, m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2, 0);
                    m_minLeftLength = m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2;
                    m_minRightLength = m_shotcutwidth / 2 - (m_shotcutheight * 0.625) / 2;
                }
                else
                {
                    Black.Margin = new Thickness(m_shotcutwidth * zbl_left, m_shotcutheight * zbl_top, m_shotcutwidth * zbl_right, m_shotcutheight * zbl_bottom);
                }
                // Strips and then handles are refitted to the new frame, in the same order as
                // everywhere else.
                MoveRectImage();
                ResetEllipseLocation();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnSizeChanged_Window::" + ex.Message, true);
            }
        }

        /// <summary>
        /// Toggles the maximized state and records the double click in m_doubleclick.
        /// </summary>
        private void OnMouseDoubleClick_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MaximizeOrRestore();
                m_doubleclick = true;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnMouseDoubleClick_Titlelab::" + ex.Message, true);
            }
        }

        /// <summary>
        /// The icon geometry follows the state, Max1 when maximized and Max2 when normal; both are
        /// looked up as resources, and a missing one throws, which is logged.
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                if (this.WindowState != WindowState.Maximized)
                {
                    this.WindowState = WindowState.Maximized;
                    m_maxpath.Data = (System.Windows.Media.Geometry)this.FindResource("Max1");
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                    m_maxpath.Data = (System.Windows.Media.Geometry)this.FindResource("Max2");
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.MaximizeOrRestore::" + ex.Message, true);
            }
        }

        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnMouseClickMinBtn::" + ex.Message, true);
            }
        }



        /// <summary>
        /// Highlights single choice alone, greying the other objective buttons and the subjective
        /// button, and sets subject 1 with answer type 1; the multi and right-wrong handlers do the
        /// same with types 2 and 3.
        /// </summary>
        private void OnClick_Single(object sender, RoutedEventArgs e)
        {
            try
            {
                m_singleselect.Background = new SolidColorBrush(Color.FromArgb(255, 44, 131, 234));
                m_singleselect.Foreground = new SolidColorBrush(Colors.White);
                m_multiselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_multiselect.Foreground = new SolidColorBrush(Colors.Black);
                m_rightwrongselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_rightwrongselect.Foreground = new SolidColorBrush(Colors.Black);
                m_subjectivequestionbtn.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_subjectivequestionbtn.Foreground = new SolidColorBrush(Colors.Black);
                m_subject = 1;
                m_answertype = 1;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_Single::" + ex.Message + "::" + ex.StackTrace, true);
            }
        }

        private void OnClick_Multi(object sender, RoutedEventArgs e)
        {
            try
            {
                m_singleselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_singleselect.Foreground = new SolidColorBrush(Colors.Black);
                m_multiselect.Background = new SolidColorBrush(Color.FromArgb(255, 44, 131, 234));
                m_multiselect.Foreground = new SolidColorBrush(Colors.White);
                m_rightwrongselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_rightwrongselect.Foreground = new SolidColorBrush(Colors.Black);
                m_subjectivequestionbtn.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_subjectivequestionbtn.Foreground = new SolidColorBrush(Colors.Black);
                m_subject = 1;
                m_answertype = 2;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_Multi::" + ex.Message + "::" + ex.StackTrace, true);
            }
        }

        private void OnClick_RightWrong(object sender, RoutedEventArgs e)
        {
            try
            {
                m_singleselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_singleselect.Foreground = new SolidColorBrush(Colors.Black);
                m_multiselect.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_multiselect.Foreground = new SolidColorBrush(Colors.Black);
                m_rightwrongselect.Background = new SolidColorBrush(Color.FromArgb(255, 44, 131, 234));
                m_rightwrongselect.Foreground = new SolidColorBrush(Colors.White);
                m_subjectivequestionbtn.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                m_subjectivequestionbtn.Foreground = new SolidColorBrush(Colors.Black);
                m_subject = 1;
                m_answertype = 3;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("QuestionMainWindow.OnClick_RightWrong::" + ex.Message + "::" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Moves the window 80 pixels down once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Top += 80;
        }

        /// <summary>
        /// Same empty m_onlinestulist check as the send button, plus a refusal when m_grouplist
        /// holds only the group with id DEFAULT.
        /// </summary>
        private void OnClick_SendGroupBtn(object sender, RoutedEventArgs e)
        {
            SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
            if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
            {
                DsAlertWindow DsAlertWindow = new DsAlertWindow("消息", "当前班级无在线学生", "> 我知道了");
                ManageWindows.m_staticmanagewindows.m_alertwindow = DsAlertWindow;
                DsAlertWindow.ShowDialog();

                return;
            }
            if (SysInfoData.m_staticsysinfodata.m_grouplist.Count == 1 && SysInfoData.m_staticsysinfodata.m_grouplist[0].GroupID == "DEFAULT")
            {
                DsAlertWindow DsAlertWindow = new DsAlertWindow("消息", "当前未分组", "> 我知道了");
                ManageWindows.m_staticmanagewindows.m_alertwindow = DsAlertWindow;
                DsAlertWindow.ShowDialog();
                return;
            }
            // Removing each handler before adding it keeps a single subscription, however often
            // the button is pressed.
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler += M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler += M_GroupSendWindow_SelectGroupWindowCloseHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SetData();
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Show();
            // This window stays hidden while the group window is open; the close handler shows it
            // again.
            this.Hide();
        }

        private void M_GroupSendWindow_SelectGroupStudentHandler(List<StudentInfo> stulist, List<string> groupids)
        {
            // Both handlers unsubscribe first, so each opening of the group window triggers at
            // most one of them; the chosen students and group ids then start a group question.
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;
            StartQuestion(stulist, groupids);
        }

        /// <summary>
        /// Closing the group window without a choice unsubscribes and shows this window again, with
        /// its crop unchanged.
        /// </summary>
        private void M_GroupSendWindow_SelectGroupWindowCloseHandler()
        {
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;
            this.Show();
        }

        /// <summary>
        /// Offline mode hides the group send button; the choice is made again on every visibility
        /// change.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (SystemConfigInfo.s_IsOffline)
            {
                this.GroupSend.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.GroupSend.Visibility = Visibility.Visible;
            }
            
        }
    }
}
