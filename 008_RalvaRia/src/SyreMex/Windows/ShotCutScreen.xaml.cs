/*
 * Lets the user pick a rectangle on a full-screen image and save that part as a PNG. SetData hands
 * the window a bitmap: it keeps a clone for cropping and shows a copy behind four half-opaque
 * strips. The selection lives only in Black.Margin, as distances from the left, top, right and
 * bottom window edges. After every change MoveRectImage sizes the strips around it,
 * ResetEllipseLocation puts the eight handle ellipses on its edges, and White is placed just
 * above, below or inside it. m_rectready divides the first press-and-drag, which creates the
 * rectangle, from later moves and resizes. Enter, a double-click or the ButtonSure button calls
 * SaveScreenCut, which crops the clone, writes the file, puts it on the clipboard, passes it to
 * FileCopyTool and hides the window.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Cursor = System.Windows.Input.Cursor;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// 屏幕截图主窗口
    /// </summary>
    public partial class ShotCutScreen : Window
    {
        // 界面变量
        private Point m_tOldPoint;                      // 鼠标事件变量
        /// <summary>
        /// Pointer position on the latest move while the whole selection is dragged; with
        /// m_tOldPoint it gives the step delta in OnMouseMove_ImageCut2.
        /// </summary>
        private Point m_tNewPoint;
        /// <summary>
        /// Previous pointer position while a handle is dragged. The first-press handlers also set
        /// it, so the first resize step is measured from the press point.
        /// </summary>
        private Point m_EllipseOldPoint;
        private Point m_EllipseNewPoint;
        /// <summary>
        /// Anchor of the first press. OnMouseMove_ImageCut_LTRB compares the pointer with it to
        /// pick which corner handle takes the drag.
        /// </summary>
        private Point m_OrignPoint;                     // 屏幕截图的初始点

        // 屏幕截图变量
        private bool m_rectready;                       // 是否截图可用
        /// <summary>
        /// Private clone of the bitmap given to SetData. It is disposed when a new one arrives.
        /// SaveScreenCut uses the Black.Margin values directly as pixel offsets into it.
        /// </summary>
        private Bitmap m_orignimage;                    // 截图的原始图1
        /// <summary>
        /// Corner handle that received mouse capture during the first drag, so that the
        /// left-button-up handler can release it. It is not cleared afterwards.
        /// </summary>
        private Ellipse m_ellipse;                      // 鼠标画圆
        /// <summary>
        /// Gap in window units between the selection edge and the White element. It is 15 from the
        /// constructor.
        /// </summary>
        private double m_blackandwhite;                 // 黑色边沿和白色区域之间的距离
        /// <summary>
        /// Minimum width used to build the first rectangle and to refuse handle moves that would
        /// make the selection too narrow. Together with m_minHeight it is set to 10 before
        /// InitializeComponent runs.
        /// </summary>
        private double m_minWidth;                      // 矩形框最小长度
        private double m_minHeight;                     // 矩形框最小高度

        /// <summary>
        /// Sets up a borderless, topmost, maximized window that covers the primary screen from
        /// (0,0), so that window coordinates line up with the screen image. Failures while setting
        /// properties are only logged, and the window is still created.
        /// </summary>
        public ShotCutScreen()
        {
            m_blackandwhite = 15;
            m_minWidth = 10;
            m_minHeight = 10;
            InitializeComponent();
            try
            {
                // Maximized state together with an explicit Left/Top of 0 and the primary screen
                // size makes the window's Width and Height the basis of all margin arithmetic
                // below.
                WindowState = WindowState.Maximized;
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                Topmost = true;
                Left = 0;
                Top = 0;
                Width = SystemParameters.PrimaryScreenWidth;
                Height = SystemParameters.PrimaryScreenHeight;
                // PreviewKeyUp tunnels from the window down, so Escape and Enter reach
                // OnKeyUp_Window even when a child element has focus.
                PreviewKeyUp += OnKeyUp_Window;
            }
            catch (Exception ex)
            {
                InfoLog.write("mainwindow初始化错误：" + ex.Message, true);
            }
        }

        // 点击叉叉按钮关闭窗口
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Cancelling every close request keeps this instance alive. The code only ever hides
            // it with Hide, so SetData can be called again on the same window.
            try
            {
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("mainwindow窗口关闭错误：" + ex.Message, true);
            }
        }

        // ESC键位关闭 键位保存图片
        private void OnKeyUp_Window(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape clears the ready flag, hides the window, forces a collection so that
                // large bitmaps can be reclaimed, and then resets the selection to empty.
                if (e.Key == Key.Escape)
                {
                    m_rectready = false;
                    Hide();
                    GC.Collect();
                    // 重置数据
                    ResetWindowData();
                }
                // Enter saves only when the window is visible and a rectangle has been finished.
                // The reset runs in every case, and SaveScreenCut hides the window itself on
                // success.
                if (e.Key == Key.Return)
                {
                    if (Visibility == Visibility.Visible && m_rectready)
                        SaveScreenCut();
                    //重置数据
                    ResetWindowData();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面处理键位错误：" + ex.Message, true);
            }
        }
        /// <summary>
        /// 设置图片
        /// </summary>
        public void SetData(Bitmap Bmp)
        {
            //保存当前图片
            if (m_orignimage != null)
                m_orignimage.Dispose();
            
            // A clone is taken because the argument is disposed a few lines below; callers must
            // not use their bitmap after SetData returns.
            m_orignimage = (Bitmap)Bmp.Clone();
            
            // 获取BitmapV截图
            imagecut1.Source = BitmapToBitmapImage(Bmp);

            // The displayed image was already copied into a frozen BitmapImage by
            // BitmapToBitmapImage, so disposing the source here does not affect what is shown.
            Bmp.Dispose();
            // Resets the overlay for a new capture. The strips are dimmed, White is hidden, and
            // Black.Margin is set to (0,0,Width,Height), a zero-size rectangle at the top-left. In
            // MoveRectImage this makes the right strip full width and the bottom strip full
            // height, so the whole screen is dimmed. The handles are then positioned and hidden.
            try
            {
                // 截图界面
                imagecutLeft.Opacity = 0.5;
                imagecutRight.Opacity = 0.5;
                imagecutTop.Opacity = 0.5;
                imagecutBottom.Opacity = 0.5;
                // 颜色变化的区域隐藏
                White.Visibility = Visibility.Hidden;
                Black.Margin = new Thickness(0, 0, Width, Height);
                MoveRectImage();
                ResetEllipseLocation();
                Ellipse_HideOrShow(true);
            }
            catch (Exception ex)
            {
                // Errors go both to the trace output and to InfoLog; the bitmap clone and image
                // source set above stay in place.
                Trace.WriteLine(ex.Message);
                InfoLog.write("设置截图图片错误：" + ex.Message, true);
            }
        }

        // 椭圆控件被按下去
        private void OnMouseLeftButtonDown_Ellipse(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The position is stored before the button check, so the next move delta always
                // starts from the latest press.
                m_EllipseOldPoint = e.GetPosition(null);
                // Capturing on the handle sends later move and up events to these handlers even
                // when the pointer leaves the small ellipse.
                if (e.LeftButton != MouseButtonState.Pressed) return;
                ((Ellipse)sender).CaptureMouse();
            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面椭圆控件按下去处理错误：" + ex.Message, true);
            }
        }

        // 鼠标松开
        private void OnMouseLeftButtonUp_Ellipse(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Letting go of a handle also finishes a first-time selection: m_rectready turns
                // on and White is shown. Later presses on the strips or the inner image then move
                // the rectangle instead of starting a new one.
                Cursor = null;
                ((Ellipse)sender).ReleaseMouseCapture();
                if (!m_rectready)
                {
                    m_rectready = true;
                    White.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面鼠标松开处理错误：" + ex.Message, true);
            }
        }

        // 鼠标被移动--绘制矩形图
        private void OnMouseMove_Ellipse(object sender, MouseEventArgs e)
        {
            try
            {
                // The handle is shifted by the pointer delta: left/top grow and right/bottom
                // shrink by the same amount, which keeps its size. Each of the four checks below
                // pins the handle's centre to a window edge when it would cross it; for example,
                // Margin.Left below minus half the width means the centre is left of x = 0.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    //比较最新的点和鼠标按下去的点
                    m_EllipseNewPoint = e.GetPosition(null);
                    // Delta since the previous move event, not since the press, because
                    // m_EllipseOldPoint is advanced at the end of each step.
                    double deltaX = m_EllipseNewPoint.X - m_EllipseOldPoint.X;
                    double deltaY = m_EllipseNewPoint.Y - m_EllipseOldPoint.Y;
                    ((Ellipse)sender).Margin = new Thickness(((Ellipse)sender).Margin.Left + deltaX, ((Ellipse)sender).Margin.Top + deltaY, ((Ellipse)sender).Margin.Right - deltaX, ((Ellipse)sender).Margin.Bottom - deltaY);
                    //到边沿把坐标值归位
                    if (((Ellipse)sender).Margin.Left < -((Ellipse)sender).Width / 2)
                        ((Ellipse)sender).Margin = new Thickness(-((Ellipse)sender).Width / 2, ((Ellipse)sender).Margin.Top, ((Ellipse)sender).Margin.Left + ((Ellipse)sender).Margin.Right, ((Ellipse)sender).Margin.Bottom);
                    // Same centre clamp for the top edge: Top is held at minus half the height.
                    if (((Ellipse)sender).Margin.Top < -((Ellipse)sender).Height / 2)
                        ((Ellipse)sender).Margin = new Thickness(((Ellipse)sender).Margin.Left, -((Ellipse)sender).Height / 2, ((Ellipse)sender).Margin.Right, ((Ellipse)sender).Margin.Top + ((Ellipse)sender).Margin.Bottom);
                    // Right-edge clamp: Right is held at minus half the width, with the excess
                    // moved into Left.
                    if (((Ellipse)sender).Margin.Right < -((Ellipse)sender).Width / 2)
                        ((Ellipse)sender).Margin = new Thickness(((Ellipse)sender).Margin.Left + ((Ellipse)sender).Margin.Right, ((Ellipse)sender).Margin.Top, -((Ellipse)sender).Width / 2, ((Ellipse)sender).Margin.Bottom);
                    // Bottom-edge clamp: Bottom is held at minus half the height, with the excess
                    // moved into Top.
                    if (((Ellipse)sender).Margin.Bottom < -((Ellipse)sender).Height / 2)
                        ((Ellipse)sender).Margin = new Thickness(((Ellipse)sender).Margin.Left, ((Ellipse)sender).Margin.Top + ((Ellipse)sender).Margin.Bottom, ((Ellipse)sender).Margin.Right, -((Ellipse)sender).Height / 2);

                    //改变边沿矩形大小
                    ChangeRectImage((Ellipse)sender, e);

                    //移动4条边
                    MoveRectImage();

                    //移动4个边的x和y
                    ResetEllipseLocation();
                    // Advancing the old point makes each delta incremental. After
                    // ResetEllipseLocation has snapped the handle back onto the selection edge,
                    // the next step still starts from the actual pointer.
                    m_EllipseOldPoint = m_EllipseNewPoint;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面拖动椭圆控件错误：" + ex.Message, true);
            }
        }
        /// <summary>
        /// Bitmap转BitmapImage
        /// </summary>
        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            // Encodes the GDI+ bitmap as BMP into a memory stream and decodes it into a WPF
            // BitmapImage.
            BitmapImage img = new BitmapImage();
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Bmp);
                img.BeginInit();
                img.StreamSource = stream;
                // OnLoad makes the image decode completely during EndInit, so the stream can be
                // disposed when the using block ends.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                // Freezing makes the image read-only and usable from any thread, and it no longer
                // depends on the stream.
                img.Freeze();
            }
            return img;
        }
        
        // 控件外边框随主框变换而变换
        private void MoveRectImage()
        {
            try
            {
                // Sizes the four strips from Black.Margin. Example with a 1920x1080 window and
                // margin (100,50,820,530): left strip 100 wide, right strip 820 wide, top strip 50
                // high and 1000 wide starting at x = 100, bottom strip 530 high and 1000 wide with
                // its top at 1080 - 530 = 550. The selection is left uncovered at 100..1100 by
                // 50..550.
                imagecutLeft.Width = Black.Margin.Left;
                imagecutRight.Width = Black.Margin.Right;
                imagecutTop.Height = Black.Margin.Top;
                // Math.Abs keeps the value non-negative, which the WPF Width property requires.
                imagecutTop.Width = Math.Abs(Width - Black.Margin.Left - Black.Margin.Right);
                imagecutTop.Margin = new Thickness(Black.Margin.Left, 0, Black.Margin.Right, imagecutTop.Margin.Bottom);
                imagecutBottom.Height = Black.Margin.Bottom;
                imagecutBottom.Width = Math.Abs(Width - Black.Margin.Left - Black.Margin.Right);
                imagecutBottom.Margin = new Thickness(Black.Margin.Left, Height - imagecutBottom.Height, Black.Margin.Right, 0);
            }
            catch (Exception ex)
            {
                InfoLog.write("移动截图控件出错：" + ex.Message, true);
            }
        }

        // 控制椭圆的位置随主框变换而变换
        private void ResetEllipseLocation()
        {
            // Centres each handle on a point of the selection edge by subtracting half its size
            // from that point. The corner handles sit on the corners, the middle handles halfway
            // along each side, and the left and right middle handles at half the selection height.
            // Example with 10x10 handles and margin (100,50,820,530) in 1920x1080: LeftTop gets
            // left 95 and top 45. MiddleTop's centre x is 100 + 1000/2 = 600, so its left is 595.
            // This overrides whatever margin a handle drag gave the handle, so a refused resize
            // snaps it back.
            try
            {
                //左上
                LeftTop.Margin = new Thickness(Black.Margin.Left - LeftTop.Width / 2, Black.Margin.Top - LeftTop.Height / 2, Width - Black.Margin.Left - LeftTop.Width, Height - Black.Margin.Top - LeftTop.Height);

                //中上
                MiddleTop.Margin = new Thickness(Black.Margin.Left + (Width - Black.Margin.Left - Black.Margin.Right) / 2 - MiddleTop.Width / 2, Black.Margin.Top - MiddleTop.Height / 2, Black.Margin.Right + (Width - Black.Margin.Left - Black.Margin.Right) / 2 - MiddleTop.Width / 2, Height - Black.Margin.Top - MiddleTop.Height);

                //右上
                RightTop.Margin = new Thickness(Width - Black.Margin.Right - RightTop.Width / 2, Black.Margin.Top - RightTop.Height / 2, Black.Margin.Right - RightTop.Width / 2, Height - Black.Margin.Top - RightTop.Height / 2);

                //左下
                LeftBottom.Margin = new Thickness(Black.Margin.Left - LeftBottom.Width / 2, Height - LeftBottom.Height / 2 - Black.Margin.Bottom, Width - Black.Margin.Left - LeftBottom.Width, Black.Margin.Bottom - LeftBottom.Height / 2);

                //下中
                MiddleBottom.Margin = new Thickness(Black.Margin.Left - MiddleBottom.Width / 2 + (Width - Black.Margin.Left - Black.Margin.Right) / 2, Height - MiddleBottom.Height / 2 - Black.Margin.Bottom, Black.Margin.Right - MiddleBottom.Width / 2 + (Width - Black.Margin.Left - Black.Margin.Right) / 2, Black.Margin.Bottom - MiddleBottom.Height / 2);

                //右下
                RightBottom.Margin = new Thickness(Width - Black.Margin.Right - RightBottom.Width / 2, Height - RightBottom.Height / 2 - Black.Margin.Bottom, Black.Margin.Right - RightBottom.Width / 2, Black.Margin.Bottom - RightBottom.Height / 2);

                //左中
                LeftMiddle.Margin = new Thickness(Black.Margin.Left - LeftMiddle.Width / 2, Height - LeftMiddle.Height / 2 - Black.Margin.Bottom - (Height - Black.Margin.Top - Black.Margin.Bottom) / 2, Width - Black.Margin.Left - LeftMiddle.Width, Height - LeftMiddle.Height / 2 - Black.Margin.Top - (Height - Black.Margin.Top - Black.Margin.Bottom) / 2);

                //右中
                RightMiddle.Margin = new Thickness(Width - Black.Margin.Right - RightMiddle.Width / 2, Height - RightMiddle.Height / 2 - Black.Margin.Bottom - (Height - Black.Margin.Top - Black.Margin.Bottom) / 2, Black.Margin.Right - LeftTop.Width / 2, Height - RightMiddle.Height / 2 - Black.Margin.Top - (Height - Black.Margin.Top - Black.Margin.Bottom) / 2);
            }
            catch (Exception ex)
            {
                // Failures only leave the handles where they were.
                InfoLog.write("控制椭圆位置出错：" + ex.Message, true);
            }
        }

        // 鼠标按下了
        private void OnMouseLeftButtonDown_ImageCut_LTRB(object sender, MouseButtonEventArgs e)
        {
            // Press on a dimmed strip. With a finished rectangle it starts moving the selection.
            // Otherwise it starts a new one at the press point.
            try
            {
                //如果是截图图片--我们使用鼠标移动
                if (m_rectready)
                {
                    // Capture goes to imagecut2, so the drag continues in OnMouseMove_ImageCut2
                    // even though the press landed on a strip.
                    m_tOldPoint = e.GetPosition(null);
                    if (e.LeftButton != MouseButtonState.Pressed) return;
                    Cursor = Cursors.SizeAll;
                    imagecut2.CaptureMouse(); //鼠标捕获
                }
                else//如果没启用截图使用--我们使用鼠标变化
                {
                    // Both the anchor and the handle drag origin are set to the press point. The
                    // first corner drag then measures its delta from here.
                    m_OrignPoint = e.GetPosition(null);
                    m_EllipseOldPoint = e.GetPosition(null);
                    // Builds a minimum-size rectangle at the press point and flips it up or left
                    // when there is no room. Example: a press at (1915,500) in a 1920-wide window
                    // gives 1920 - 1915 - 10 < 0, so the last branch sets margin (1905,500,5,570),
                    // spanning x 1905..1915.
                    if (Width - m_OrignPoint.X - m_minWidth >= 0 && Height - m_OrignPoint.Y - m_minHeight >= 0)
                        Black.Margin = new Thickness(m_OrignPoint.X, m_OrignPoint.Y, Width - m_OrignPoint.X - m_minWidth, Height - m_OrignPoint.Y - m_minHeight);
                    else if (Width - m_OrignPoint.X - m_minWidth < 0 && Height - m_OrignPoint.Y - m_minHeight < 0)
                        Black.Margin = new Thickness(m_OrignPoint.X - m_minWidth, m_OrignPoint.Y - m_minHeight, Width - m_OrignPoint.X, Height - m_OrignPoint.Y);
                    else if (Width - m_OrignPoint.X - m_minWidth >= 0 && Height - m_OrignPoint.Y - m_minHeight < 0)
                        Black.Margin = new Thickness(m_OrignPoint.X, m_OrignPoint.Y - m_minHeight, Width - m_OrignPoint.X - m_minWidth, Height - m_OrignPoint.Y);
                    else if (Width - m_OrignPoint.X - m_minWidth < 0 && Height - m_OrignPoint.Y - m_minHeight >= 0)
                        Black.Margin = new Thickness(m_OrignPoint.X - m_minWidth, m_OrignPoint.Y, Width - m_OrignPoint.X, Height - m_OrignPoint.Y - m_minHeight);
                    //移动4条边
                    MoveRectImage();

                    //移动4个边的x和y
                    ResetEllipseLocation();

                    // Handles become visible as soon as the first rectangle exists, before any
                    // drag.
                    Ellipse_HideOrShow(false);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("截图控件按下去处理错误：" + ex.Message, true);
            }
        }

        // 鼠标被移动
        private void OnMouseMove_ImageCut_LTRB(object sender, MouseEventArgs e)
        {
            // During the first drag, the direction from the anchor picks a corner handle and moves
            // mouse capture to it. Later move events then go to OnMouseMove_Ellipse, which does
            // the resizing.
            try
            {
                //如果鼠标滑过LTRB4边--可第一次制作截图
                if (e.LeftButton == MouseButtonState.Pressed && !m_rectready)
                {
                    // A pointer exactly level with or directly above or below the anchor matches
                    // no branch, so no handle captures until it moves diagonally.
                    m_EllipseNewPoint = e.GetPosition(null);
                    //右下
                    if (m_EllipseNewPoint.X > m_OrignPoint.X && m_EllipseNewPoint.Y > m_OrignPoint.Y)
                    {
                        RightBottom.CaptureMouse();
                        m_ellipse = RightBottom;
                    }
                    //左下
                    else if (m_EllipseNewPoint.X < m_OrignPoint.X && m_EllipseNewPoint.Y > m_OrignPoint.Y)
                    {
                        LeftBottom.CaptureMouse();
                        m_ellipse = LeftBottom;
                    }
                    //左上
                    else if (m_EllipseNewPoint.X < m_OrignPoint.X && m_EllipseNewPoint.Y < m_OrignPoint.Y)
                    {
                        LeftTop.CaptureMouse();
                        m_ellipse = LeftTop;
                    }
                    //右上
                    else if (m_EllipseNewPoint.X > m_OrignPoint.X && m_EllipseNewPoint.Y < m_OrignPoint.Y)
                    {
                        RightTop.CaptureMouse();
                        m_ellipse = RightTop;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("截图区域鼠标移动处理错误：" + ex.Message, true);
            }
        }

        // 鼠标松开
        private void OnMouseLeftButtonUp_ImageCut_LTRB(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The first release places White. It goes below the selection if the space under
                // it exceeds White.Height plus the gap. It goes just inside the top edge if the
                // space above is also too small. Otherwise it goes above. Horizontally it is
                // right-aligned 5 units inside the selection's right edge. Example: White 40 high,
                // gap 15, bottom margin 530 > 55, so its top is 1080 - 530 + 15 = 565.
                Cursor = null;
                //如果是第一次制作--设置白色y区域
                if (!m_rectready)
                {
                    //如果矩形图距离下方很近
                    if (Black.Margin.Bottom > White.Height + m_blackandwhite)
                        White.Margin = new Thickness(Width - Black.Margin.Right - White.Width - 5, Height - Black.Margin.Bottom + m_blackandwhite, White.Margin.Right, White.Margin.Bottom);
                    else if (Black.Margin.Top < White.Height + m_blackandwhite)
                        White.Margin = new Thickness(Width - Black.Margin.Right - White.Width - 5, Black.Margin.Top + m_blackandwhite, 0, 0);
                    else
                        White.Margin = new Thickness(Width - Black.Margin.Right - White.Width - 5, Black.Margin.Top - m_blackandwhite - White.Height, 0, 0);

                    //如果白色区域在左边界以外
                    if (White.Margin.Left < 0)
                        White.Margin = new Thickness(0, White.Margin.Top, White.Margin.Right, White.Margin.Bottom);
                    // Negative left positions are pinned to 0 first, so White never starts off the
                    // left edge of the screen.
                    White.Visibility = Visibility.Visible;
                }
                // Set on every release, not only the first, so after any press-and-release the
                // next press moves the rectangle instead of starting a new one.
                m_rectready = true;
                // m_ellipse may be null if the pointer never moved diagonally; then only the
                // cursor is reset.
                if (m_ellipse != null)
                    m_ellipse.ReleaseMouseCapture();
            }
            catch (Exception ex)
            {
                InfoLog.write("截图鼠标松开处理错误：" + ex.Message, true);
            }
        }

        // 鼠标右键点击
        private void Black_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Right-click with a finished rectangle discards it and stays open for a new one.
            // Without one, the window hides, keeping its current overlay state.
            try
            {
                //可用情况下--鼠标右键重新设置值
                if (m_rectready)
                    ResetWindowData();
                //不可用情况下--鼠标右键关闭
                else
                {
                    GC.Collect();
                    //关闭截图窗口
                    Hide();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("截图鼠标右键点击处理错误：" + ex.Message, true);
            }
        }

        // 设置椭圆显示隐藏
        private void Ellipse_HideOrShow(bool isHide)
        {
            try
            {
                // Switches all eight handles together; Hidden keeps their layout space, unlike
                // Collapsed.
                if (isHide)
                {
                    LeftTop.Visibility = Visibility.Hidden;
                    LeftMiddle.Visibility = Visibility.Hidden;
                    LeftBottom.Visibility = Visibility.Hidden;
                    RightTop.Visibility = Visibility.Hidden;
                    RightMiddle.Visibility = Visibility.Hidden;
                    RightBottom.Visibility = Visibility.Hidden;
                    MiddleTop.Visibility = Visibility.Hidden;
                    MiddleBottom.Visibility = Visibility.Hidden;
                }
                else
                {
                    LeftTop.Visibility = Visibility.Visible;
                    LeftMiddle.Visibility = Visibility.Visible;
                    LeftBottom.Visibility = Visibility.Visible;
                    RightTop.Visibility = Visibility.Visible;
                    RightMiddle.Visibility = Visibility.Visible;
                    RightBottom.Visibility = Visibility.Visible;
                    MiddleTop.Visibility = Visibility.Visible;
                    MiddleBottom.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("设置椭圆显示隐藏错误：" + ex.Message, true);
            }
        }

        // 更改矩形的位置，大小
        private void ChangeRectImage(Ellipse ellipse, MouseEventArgs e)
        {
            try
            {
                // Turns the dragged handle's margin into a new selection edge by adding half the
                // handle's size. Example: LeftTop at margin left 95 with width 10 sets
                // Black.Margin.Left to 100. A move that would leave less than the minimum width or
                // height against the opposite edge is refused. Instead, mouse capture moves to the
                // mirrored handle, which carries on the same drag from the next move event.
                // Afterwards White is repositioned with the same above/below/inside rule used on
                // mouse up.
                if (ellipse.Name == "LeftTop")
                {
                    // The test uses the handle's left margin plus m_minWidth plus the right gap
                    // against the window width. Both axes are checked separately, so a diagonal
                    // overshoot can hand capture to two handles in turn, and the last one keeps
                    // it.
                    if ((ellipse.Margin.Left + m_minWidth + Black.Margin.Right > Width) || (ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > Height))
                    {
                        if (ellipse.Margin.Left + m_minWidth + Black.Margin.Right > Width)
                            RightTop.CaptureMouse();
                        if (ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > Height)
                            LeftBottom.CaptureMouse();
                    }
                    else
                        Black.Margin = new Thickness(ellipse.Margin.Left + ellipse.Width / 2, ellipse.Margin.Top + ellipse.Height / 2, Black.Margin.Right, Black.Margin.Bottom);
                }
                else if (ellipse.Name == "MiddleTop")
                {
                    // The middle handles change one edge only. They hand over to the opposite
                    // handle only once m_rectready is set; before that, an overshooting move is
                    // just ignored.
                    if (ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > Height)
                    {
                        if (m_rectready)
                            MiddleBottom.CaptureMouse();
                    }
                    else
                        Black.Margin = new Thickness(Black.Margin.Left, ellipse.Margin.Top + ellipse.Height / 2, Black.Margin.Right, Black.Margin.Bottom);
                }
                else if (ellipse.Name == "RightTop")
                {
                    // RightTop writes the right edge from the handle's right margin, mirroring
                    // LeftTop.
                    if ((ellipse.Margin.Right + m_minWidth + Black.Margin.Left > Width) || (ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > Height))
                    {
                        if (ellipse.Margin.Right + m_minWidth + Black.Margin.Left > Width)
                            LeftTop.CaptureMouse();
                        if (ellipse.Margin.Top + m_minHeight + Black.Margin.Bottom > Height)
                            RightBottom.CaptureMouse();
                    }
                    else
                        Black.Margin = new Thickness(Black.Margin.Left, ellipse.Margin.Top + ellipse.Height / 2, ellipse.Margin.Right + ellipse.Width / 2, Black.Margin.Bottom);
                }
                else if (ellipse.Name == "LeftBottom")
                {
                    // LeftBottom writes left and bottom and compares the bottom against the top
                    // gap for the height limit.
                    if ((ellipse.Margin.Left + m_minWidth + Black.Margin.Right > Width) || (ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > Height))
                    {
                        if (ellipse.Margin.Left + m_minWidth + Black.Margin.Right > Width)
                            RightBottom.CaptureMouse();
                        if (ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > Height)
                            LeftTop.CaptureMouse();
                    }
                    else
                        Black.Margin = new Thickness(ellipse.Margin.Left + ellipse.Width / 2, Black.Margin.Top, Black.Margin.Right, ellipse.Margin.Bottom + ellipse.Height / 2);
                }
                else if (ellipse.Name == "MiddleBottom")
                {
                    if (ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > Height)
                    {
                        if (m_rectready)
                            MiddleTop.CaptureMouse();
                    }
                    else
                        Black.Margin = new Thickness(Black.Margin.Left, Black.Margin.Top, Black.Margin.Right, ellipse.Margin.Bottom + ellipse.Height / 2);
                }
                else if (ellipse.Name == "RightBottom")
                {
                    // RightBottom is the handle picked when the first drag goes down-right, so it
                    // drives most first-time selections.
                    if ((ellipse.Margin.Right + m_minWidth + Black.Margin.Left > Width) || (ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > Height))
                    {
                        if (ellipse.Margin.Right + m_minWidth + Black.Margin.Left > Width)
                            LeftBottom.CaptureMouse();
                        if (ellipse.Margin.Bottom + m_minHeight + Black.Margin.Top > Height)
                            RightTop.CaptureMouse();
                    }
                    else
                        Black.Margin = new Thickness(Black.Margin.Left, Black.Margin.Top, ellipse.Margin.Right + ellipse.Width / 2, ellipse.Margin.Bottom + ellipse.Height / 2);
                }
                else if (ellipse.Name == "LeftMiddle")
                {
                    // LeftMiddle moves only the left edge; the width limit is checked against the
                    // current right gap.
                    if (ellipse.Margin.Left + m_minWidth + Black.Margin.Right > Width)
                    {
                        if (m_rectready)
                            RightMiddle.CaptureMouse();
                    }
                    else
                        Black.Margin = new Thickness(ellipse.Margin.Left + ellipse.Width / 2, Black.Margin.Top, Black.Margin.Right, Black.Margin.Bottom);
                }
                else if (ellipse.Name == "RightMiddle")
                {
                    if (ellipse.Margin.Right + m_minWidth + Black.Margin.Left > Width)
                    {
                        if (m_rectready)
                            LeftMiddle.CaptureMouse();
                    }
                    else
                        Black.Margin = new Thickness(Black.Margin.Left, Black.Margin.Top, ellipse.Margin.Right + ellipse.Width / 2, Black.Margin.Bottom);
                }
                //如果矩形图距离下方很近
                if (Black.Margin.Bottom > White.Height + m_blackandwhite)
                    White.Margin = new Thickness(Width - Black.Margin.Right - White.Width - 5, Height - Black.Margin.Bottom + m_blackandwhite, White.Margin.Right, White.Margin.Bottom);
                else if (Black.Margin.Top < White.Height + m_blackandwhite)
                    White.Margin = new Thickness(Width - Black.Margin.Right - White.Width - 5, Black.Margin.Top + m_blackandwhite, 0, 0);
                else
                    White.Margin = new Thickness(Width - Black.Margin.Right - White.Width - 5, Black.Margin.Top - m_blackandwhite - White.Height, 0, 0);

                //如果白色区域在左边界以外
                if (White.Margin.Left < 0)
                    White.Margin = new Thickness(0, White.Margin.Top, White.Margin.Right, White.Margin.Bottom);
            }
            catch (Exception ex)
            {
                InfoLog.write("改变截图矩形位置和大小错误：" + ex.Message, true);
            }
        }

        // 初始化参数
        private void ResetWindowData()
        {
            try
            {
                // Returns to the empty state: zero-size selection at the top-left, whole screen
                // dimmed, handles hidden, not ready, White collapsed. The window's visibility is
                // left as it is.
                Black.Margin = new Thickness(0, 0, Width, Height);
                MoveRectImage();
                ResetEllipseLocation();
                Ellipse_HideOrShow(true);
                m_rectready = false;
                White.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面初始化数据错误：" + ex.Message, true);
            }
        }
        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            // Hides the window and clears the selection, so that it opens empty next time.
            Hide();
            ResetWindowData();
        }

        // 保存屏幕截图
        private void SaveScreenCut()
        {
            // Builds the folder from the system file path, the user name, the current class name,
            // the start time and today's date. The pieces are joined with backslashes, and the
            // base path is prepended directly with no separator added. The folder is created if it
            // does not exist.
            try
            {
                //截图保存
                string sname = UserInfo.s_person_name;
                string currenClassName = SysInfoData.m_staticsysinfodata.m_currentclassname;
                string currentdate = DateTime.Now.ToString("yyyyMMdd");
                string path = SysInfoData.m_staticsysinfodata.m_sysfilepath + sname + @"\" + currenClassName + @"\" + SysInfoData.m_staticsysinfodata.m_DTStartTime + @"\" + currentdate;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                //新建图片的画布
                int drawWidth = (int)(Width - Black.Margin.Left - Black.Margin.Right);
                int drawHeight = (int)(Height - Black.Margin.Top - Black.Margin.Bottom);
                System.Drawing.Image image = new Bitmap(drawWidth, drawHeight);
                // The source rectangle starts at the selection's left/top margins in the stored
                // clone and is copied 1:1 in pixels into the new image.
                Graphics graphic = Graphics.FromImage(image);
                // 绘制截图
                graphic.DrawImage(m_orignimage, new Rectangle(0, 0, drawWidth, drawHeight), new Rectangle((int)Black.Margin.Left, (int)Black.Margin.Top, drawWidth, drawHeight), GraphicsUnit.Pixel);
                // The time is formatted as HH:mm:ss and the parts are rejoined, giving HHmmss
                // (14:05:09 becomes 140509). The file name is jietu plus yyyyMMdd, a dash, that
                // time and .png.
                string sdate = DateTime.Now.ToString("yyyyMMdd");
                string stime = "";
                String[] strarry = DateTime.Now.ToString("HH:mm:ss").Split(':');
                for (int i = 0; i < strarry.Length; i++)
                {
                    stime += strarry[i];
                }
                string filename = @"jietu" + sdate + @"-" + stime + @".png";

                // The same full path string is used to save the file, fill the clipboard drop list
                // and upload.
                image.Save(path + @"\\" + filename);
                // Two counters are advanced on each save: this one after writing, and m_CutPicNum
                // after hiding.
                SysInfoData.m_staticsysinfodata.m_Pic_Count++;
                // Puts the saved file on the clipboard as a file drop list. Clipboard failures are
                // swallowed, so saving and uploading go on.
                try
                {
                    string pTemp = path + @"\\" + filename;
                    StringCollection strColl = new StringCollection { pTemp };
                    Clipboard.SetFileDropList(strColl);
                }
                catch (Exception)
                {
                }
               
                //把截图保存上传数据库
                FileCopyTool.m_FileCopyTool.CopyFileToUploads(path + @"\\" + filename, filename, "jietu");
                // Both GDI+ objects are disposed after the upload call. A failure earlier in the
                // try skips disposal and hiding and is only logged.
                image.Dispose();
                graphic.Dispose();
                Hide();
                GC.Collect();
                SysInfoData.m_staticsysinfodata.m_CutPicNum++;
                // The confirmation dialog is modal, so control returns to the caller only after it
                // is closed.
                SyreMex.Windows.DsAlertWindow dsAlertWindow = new SyreMex.Windows.DsAlertWindow("打开图片", "截图已保存", "确定");
                dsAlertWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure, such as folder creation, image saving or upload, is logged. The
                // window stays visible.
                Trace.WriteLine(ex.Message);
                InfoLog.write("保存屏幕截图错误：" + ex.Message, true);
            }
        }
        // 截图区域鼠标按下去
        private void OnMouseLeftButtonDown_ImageCut2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click anywhere on the inner image saves straight away and resets the
                // window. The method returns before starting a move.
                if (e.ClickCount >= 2)
                {
                    SaveScreenCut();
                    //重置数据
                    ResetWindowData();
                    return;
                }
                // A single press starts a move of the whole selection by capturing imagecut2.
                m_tOldPoint = e.GetPosition(null);
                if (e.LeftButton != MouseButtonState.Pressed) return;
                Cursor = Cursors.SizeAll;
                imagecut2.CaptureMouse(); //鼠标捕获

            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面按下了截图区域处理错误：" + ex.Message, true);
            }
        }

        // 截图区域鼠标松开
        private void OnMouseLeftButtonUp_ImageCut2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Releasing the inner image also finishes a first-time selection, in the same way
                // as releasing a handle.
                Cursor = null;
                //如果是第一次制作--设置白色y区域
                if (!m_rectready)
                {
                    m_rectready = true;
                    White.Visibility = Visibility.Visible;
                }
                imagecut2.ReleaseMouseCapture();

            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面松开了截图区域处理错误：" + ex.Message, true);
            }
        }

        // 鼠标放到截图区域移动
        private void OnMouseMove_ImageCut2(object sender, MouseEventArgs e)
        {
            try
            {
                //如果是截图图片--我们使用鼠标移动
                if (e.LeftButton == MouseButtonState.Pressed && m_rectready)
                {
                    //比较最新的点和鼠标按下去的点
                    m_tNewPoint = e.GetPosition(null);
                    // The step delta shifts the whole rectangle: it is added to left/top and
                    // subtracted from right/bottom, so the size does not change.
                    double deltaX = m_tNewPoint.X - m_tOldPoint.X;
                    double deltaY = m_tNewPoint.Y - m_tOldPoint.Y;
                    Black.Margin = new Thickness(Black.Margin.Left + deltaX, Black.Margin.Top + deltaY, Black.Margin.Right - deltaX, Black.Margin.Bottom - deltaY);

                    //如果太靠近左上角了
                    if (Black.Margin.Left <= 0)
                        Black.Margin = new Thickness(0, Black.Margin.Top, Black.Margin.Left + Black.Margin.Right, Black.Margin.Bottom);
                    // Edge clamps move any overshoot to the opposite margin. Example: margins
                    // (-5,…,825,…) become (0,…,820,…), so the width stays 1000. The top, right and
                    // bottom checks work the same way.
                    if (Black.Margin.Top <= 0)
                        Black.Margin = new Thickness(Black.Margin.Left, 0, Black.Margin.Right, Black.Margin.Top + Black.Margin.Bottom);

                    //如果太靠近右下角了
                    if (Black.Margin.Right <= 0)
                        Black.Margin = new Thickness(Black.Margin.Left + Black.Margin.Right, Black.Margin.Top, 0, Black.Margin.Bottom);
                    // After clamping, White follows the rectangle using the same
                    // above/below/inside rule and left-edge pin.
                    if (Black.Margin.Bottom < 0)
                        Black.Margin = new Thickness(Black.Margin.Left, Black.Margin.Top + Black.Margin.Bottom, Black.Margin.Right, 0);
                    //如果矩形图距离下方很近
                    if (Black.Margin.Bottom > White.Height + m_blackandwhite)
                        White.Margin = new Thickness(Width - Black.Margin.Right - White.Width - 5, Height - Black.Margin.Bottom + m_blackandwhite, 0, 0);
                    else if (Black.Margin.Top < White.Height + m_blackandwhite)
                        White.Margin = new Thickness(Width - Black.Margin.Right - White.Width - 5, Black.Margin.Top + m_blackandwhite, 0, 0);
                    else
                        White.Margin = new Thickness(Width - Black.Margin.Right - White.Width - 5, Black.Margin.Top - m_blackandwhite - White.Height, 0, 0);

                    //如果白色区域在左边界以外
                    if (White.Margin.Left < 0)
                        White.Margin = new Thickness(0, White.Margin.Top, White.Margin.Right, White.Margin.Bottom);
                    // The old point is advanced before the strips and handles are laid out again,
                    // so each event applies only its own step.
                    m_tOldPoint = m_tNewPoint;
                    //移动4条边
                    MoveRectImage();

                    //移动4个边的x和y
                    ResetEllipseLocation();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面鼠标拖动截图区域处理错误：" + ex.Message, true);
            }
        }

        // 点击确定，取消按钮事件
        private void OnClick_Button(object sender, RoutedEventArgs e)
        {
            // The button is identified by its Name. ButtonSure saves; any other button hides the
            // window without saving. The selection is reset in both cases.
            try
            {
                //如果是确定按键--保存文件
                if (((System.Windows.Controls.Button)sender).Name == "ButtonSure")
                    SaveScreenCut();
                else
                {
                    GC.Collect();
                    Hide();
                }
                ResetWindowData();
            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面点击确定或者取消处理错误：" + ex.Message, true);
            }
        }

        // 背景区域鼠标按下
        private void OnMouseLeftButtonDown_Grid(object sender, MouseButtonEventArgs e)
        {
            // Acts only for a press at exactly (0,0) with no finished rectangle. It then creates a
            // minimum rectangle there, margin (0,0,Width-10,Height-10), and shows the handles, in
            // the same way as the strip press handler.
            try
            {
                Point point = e.GetPosition(null);
                if (point.X == 0 && point.Y == 0 && !m_rectready)
                {
                    m_OrignPoint = e.GetPosition(null);
                    m_EllipseOldPoint = e.GetPosition(null);
                    Black.Margin = new Thickness(m_OrignPoint.X, m_OrignPoint.Y, Width - m_OrignPoint.X - m_minWidth, Height - m_OrignPoint.Y - m_minHeight);

                    //移动4条边
                    MoveRectImage();

                    //移动4个边的x和y
                    ResetEllipseLocation();

                    Ellipse_HideOrShow(false);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("截图界面按下了背景区域处理错误：" + ex.Message, true);
            }

        }
    }
}
