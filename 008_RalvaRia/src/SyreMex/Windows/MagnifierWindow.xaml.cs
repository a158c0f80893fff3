/*
 * Shows a full-screen, topmost overlay over a still capture of the primary screen and lets the
 * user frame part of it with a rectangle whose area is mapped into the vb viewbox, either as the
 * middle half of the frame or as the whole frame over a dimmed backdrop. The frame's position and
 * size live entirely in magnifierRectangle.Margin, measured inward from each window edge. Every
 * change, whether from dragging the frame, dragging one of four corner handles, or the public
 * Caltelio_Move and Caltelio_Stretching calls, rewrites those margins and then calls
 * ResetEllipseLocation and ShowLight in that order, so the handles, viewbox and close button
 * follow. Mouse drags share m_tOldPoint and m_tNewPoint: a button-down stores the start point and
 * captures the mouse, each move applies the delta and advances the start point, and a button-up
 * releases capture. Alt+F4 is swallowed, so closing goes through the close button or a ShowLight
 * failure, and both raise WindowCloseEvent before Close.
 */
#define TRACE

#pragma warning disable 1591

namespace RalvaRia.SyreMex.Windows {
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Drawing.Imaging;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using RalvaRia.SyreMex.Tool.CommonTools;
    using RalvaRia.ObteRix;

    /// <summary>
    /// MagnifierWindow
    /// </summary>
    public partial class MagnifierWindow : System.Windows.Window {
        
        /// <summary>
        /// 记录鼠标拖动时的点
        /// </summary>
        private System.Windows.Point m_tOldPoint;
        
        /// <summary>
        /// 记录鼠标拖动时的点
        /// </summary>
        private System.Windows.Point m_tNewPoint;
        
        /// <summary>
        /// Lower width bound used by the corner-handle resize checks. Those checks start from the
        /// handle's margin rather than from the frame edge, so the frame can shrink to this value
        /// minus half a handle width. Caltelio_Stretching uses a literal 200 instead of reading
        /// this field.
        /// </summary>
        private byte m_minWidth = 200; // 放大镜圆圈/矩形的最小宽度   
        
        /// <summary>
        /// Lower height bound for the corner-handle resize checks. As with m_minWidth, the real
        /// floor is this value minus half a handle height, because the tests start from the
        /// handle's margin.
        /// </summary>
        private byte m_minHeight = 200; // 放大镜圆圈/矩形的最小高度   
        
        /// <summary>
        /// Vertical room kept free for the close button. The resize checks keep Top plus Bottom
        /// margins above this, which means the frame height stays below the window height minus
        /// 100. Caltelio_Stretching refuses to grow past the same limit.
        /// </summary>
        private byte m_closebtnheight = 100; // 放大镜关闭按钮的最小距离

        /// <summary>
        /// Black at alpha 200 of 255, so roughly 78% opaque. It is painted on m_backRcetangle only
        /// when m_ismagifiernoSpotlight is false, dimming the backdrop.
        /// </summary>
        private System.Windows.Media.SolidColorBrush m_Spotlight = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(200, 0, 0, 0));

        /// <summary>
        /// Chooses between the two display modes for the constructor and ShowLight. True keeps the
        /// frame's XAML stroke and maps only the middle half of the frame into the viewbox. False
        /// fills the backdrop with m_Spotlight, removes the stroke and maps the whole frame.
        /// </summary>
        private bool m_ismagifiernoSpotlight;

        /// <summary>
        /// Raised with no arguments just before the window closes, both from the close button and
        /// from ShowLight's failure path. Subscribers must be attached before either of these can
        /// fire.
        /// </summary>
        public event CloseEvent WindowCloseEvent;

        /// <summary>
        /// True between an Alt key-down and its key-up, as reported through SystemKey.
        /// Window_PreviewKeyDown uses it to recognise Alt+F4.
        /// </summary>
        private bool AltDown;
        
        /// <summary>
        /// MagnifierWindow Constructor
        /// </summary>
        public MagnifierWindow(bool ismagifiernoSpotlight) {
            // InitializeComponent must run first, because every named element used below
            // (m_backRcetangle, magnifierRectangle, m_image, vb and the four handles) is created
            // by it.
            this.InitializeComponent();
            // The icon load sits in its own try block, so an unreadable icon path leaves the
            // window without an icon instead of skipping all of the setup below.
            try {
                Uri uri = new Uri(StaticFunctionHelper.s_Teaching_ICon);
                Icon = new BitmapImage(uri);
            } catch (Exception) {
            }
            try {
                this.m_ismagifiernoSpotlight = ismagifiernoSpotlight;
                // Spotlight mode dims the backdrop and removes the frame stroke. With the flag
                // true, both keep their XAML values.
                if (!m_ismagifiernoSpotlight) {
                    this.m_backRcetangle.Fill = this.m_Spotlight;
                    this.magnifierRectangle.StrokeThickness = 0.00000;
                }
                // Maximized, topmost and sized to the primary screen, so the overlay covers that
                // screen. Width and Height are read afterwards as the window size in every margin
                // calculation.
                this.WindowState = System.Windows.WindowState.Maximized;
                this.Topmost = true;
                this.Left = 0.00000;
                this.Top = 0.00000;
                this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                this.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
                // Centres a 400 by 400 frame, because each margin is half the screen dimension
                // minus 200. On a 1920 by 1080 screen, Left and Right become 760 and Top and
                // Bottom 340. That leaves 1920 − 1520 = 400 wide and 1080 − 680 = 400 high.
                this.magnifierRectangle.Margin = new System.Windows.Thickness(((System.Windows.SystemParameters.PrimaryScreenWidth / 2.00) 
                                - 200.00), ((System.Windows.SystemParameters.PrimaryScreenHeight / 2.00) 
                                - 200.00), ((System.Windows.SystemParameters.PrimaryScreenWidth / 2.00) 
                                - 200.00), ((System.Windows.SystemParameters.PrimaryScreenHeight / 2.00) 
                                - 200.00));
                // Captures the screen once and uses it as the image source, so the overlay shows
                // this still capture rather than a live view. A failed conversion yields null and
                // leaves the image empty.
                this.m_image.ImageSource = BitmapToBitmapImage(ManageWindows.GetCurrentScreenBitmap());
                // Processes pending dispatcher work above Background priority before the handles
                // and viewbox are placed.
                this.DoEvents();
                // Forces a full collection right after the capture and its BMP copy have been
                // made.
                GC.Collect();
                // Handles are placed before ShowLight. This is the same order used by every later
                // update of the frame.
                this.ResetEllipseLocation();
                this.ShowLight(this.magnifierRectangle);
            } catch (Exception ex) {
                // A failure here is only logged, so the window still opens with whatever part of
                // the setup had completed.
                InfoLog.write("MagnifierWindow窗口加载异常，异常信息如下：" + ex.Message, true);
            }
        }

        /// <summary>
        /// With Alt held, WPF reports keys as Key.System and puts the real key in SystemKey, which
        /// is why both tests read SystemKey. Alt sets AltDown. F4 while AltDown is marked handled,
        /// which stops the default Alt+F4 close. All other keys pass through untouched.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt) {
                    AltDown = true;
                } else if (e.SystemKey == Key.F4 && AltDown) {
                    e.Handled = true;
                }
            } catch (Exception ex) {
                InfoLog.write("" + ex.Message, true);
            }
        }

        /// <summary>
        /// Keeps AltDown in step with the Alt key, so F4 is only suppressed while Alt is still
        /// held.
        /// </summary>
        private void Window_PreviewKeyUp(object sender, KeyEventArgs e) {
            try {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt) {
                    AltDown = false;
                }
            } catch (Exception ex) {
                InfoLog.write("" + ex.Message, true);
            }
        }

        /// <summary>
        /// Bitmap 转 BitmapImage，与UI绑定
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap) {
            // Encodes the GDI+ bitmap as BMP into a memory stream and decodes that into a WPF
            // BitmapImage. Any failure, including a null bitmap, is logged and returns null
            // instead of throwing, so callers must accept a null image source.
            try {
                System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream()) {
                    // BMP is lossless, so the pixels reach WPF exactly as captured.
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = ms;
                    // OnLoad must be set before EndInit. It makes EndInit read the whole stream at
                    // once, which is what allows the using block to dispose the stream before the
                    // image is used.
                    bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    // Freezing makes the image read-only, so it can be shared across threads and
                    // bound to the UI without further change tracking.
                    bitmapImage.Freeze();
                }
                return bitmapImage;
            } catch (Exception ex) {
                InfoLog.write("Bitmap 转 BitmapImage，与UI绑定异常，异常信息如下：" + ex.Message + "错误详细：" + ex.StackTrace, true);
                return null;
            }
        }

        private void MagnifierEllipse_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                // The second click of a double-click is ignored, so it does not restart a drag.
                if (e.ClickCount >= 2) {
                    return;
                }
                // The point is taken relative to the root rather than the frame, so moving the
                // frame does not shift the reference. It is also stored before the button test
                // below.
                this.m_tOldPoint = e.GetPosition(null);
                if ((e.LeftButton != MouseButtonState.Pressed)) {
                    return;
                }
                this.Cursor = System.Windows.Input.Cursors.SizeAll;
                // Capture keeps MouseMove events arriving at the frame when the pointer runs ahead
                // of it or leaves it, until MagnifierEllipse_MouseUp releases it.
                this.magnifierRectangle.CaptureMouse();
            } catch (Exception ex) {
                InfoLog.write("MagnifierEllipse_MouseLeftButtonDown异常，异常信息如下：" + ex.Message, true);
            }
        }

        private void MagnifierEllipse_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            try {
                // Moves without the left button held are ignored, so hovering never shifts the
                // frame.
                if ((e.LeftButton == MouseButtonState.Pressed)) {
                    this.m_tNewPoint = e.GetPosition(null);
                    // The delta is measured from the previous event, not from the button-down
                    // point, because m_tOldPoint advances at the end of each move.
                    double x = (this.m_tNewPoint.X - this.m_tOldPoint.X);
                    double y = (this.m_tNewPoint.Y - this.m_tOldPoint.Y);
                    // At most half of the frame may pass any window edge. If applying x would
                    // bring Left, or Right (which moves by −x), to or past minus half the width,
                    // the horizontal step is dropped for this event. Example: width 400, Left
                    // −150, x −60 gives −210 ≤ −200, so x becomes 0 and the frame stays put
                    // horizontally.
                    if ((((x + this.magnifierRectangle.Margin.Left) <= (-this.magnifierRectangle.ActualWidth / 2)) 
                                || (((-x + this.magnifierRectangle.Margin.Right)) <= (-this.magnifierRectangle.ActualWidth / 2)))) {
                        x = 0.00000;
                    }
                    // Same rule vertically, using the height and the Top and Bottom margins.
                    if ((((y + this.magnifierRectangle.Margin.Top) <= (-this.magnifierRectangle.ActualHeight / 2)) 
                                || (((-y + this.magnifierRectangle.Margin.Bottom)) <= (-this.magnifierRectangle.ActualHeight / 2)))) {
                        y = 0.00000;
                    }
                    // Left and Right change by equal and opposite amounts, as do Top and Bottom,
                    // so the frame keeps its size and only translates.
                    this.magnifierRectangle.Margin = new System.Windows.Thickness((this.magnifierRectangle.Margin.Left + x), (this.magnifierRectangle.Margin.Top + y), (this.magnifierRectangle.Margin.Right - x), (this.magnifierRectangle.Margin.Bottom - y));
                    // 控制 放大镜拖动 在主窗口的边界范围内 
                    if ((this.magnifierRectangle.Margin.Left <= (-this.magnifierRectangle.ActualWidth / 2))) {
                        // The checks above guarantee x is 0 whenever this fires. It therefore only
                        // pulls back a Left margin that was already beyond minus half the width,
                        // for example after a resize.
                        this.magnifierRectangle.Margin = new System.Windows.Thickness((-this.magnifierRectangle.ActualWidth / 2), this.magnifierRectangle.Margin.Top, (this.magnifierRectangle.Margin.Right + x), this.magnifierRectangle.Margin.Bottom);
                    }
                    if ((this.magnifierRectangle.Margin.Top <= (-this.magnifierRectangle.ActualHeight / 2))) {
                        // Same pull-back for a Top margin that was already past minus half the
                        // height. y is 0 here for the same reason.
                        this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (-this.magnifierRectangle.ActualHeight / 2), this.magnifierRectangle.Margin.Right, (this.magnifierRectangle.Margin.Bottom + y));
                    }
                    if ((this.magnifierRectangle.Margin.Right <= (-this.magnifierRectangle.ActualWidth / 2))) {
                        // Same pull-back for the Right margin.
                        this.magnifierRectangle.Margin = new System.Windows.Thickness((this.magnifierRectangle.Margin.Left - x), this.magnifierRectangle.Margin.Top, (-this.magnifierRectangle.ActualWidth / 2), this.magnifierRectangle.Margin.Bottom);
                    }
                    if ((this.magnifierRectangle.Margin.Bottom <= (-this.magnifierRectangle.ActualHeight / 2))) {
                        // Same pull-back for the Bottom margin.
                        this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (this.magnifierRectangle.Margin.Top - y), this.magnifierRectangle.Margin.Right, (-this.magnifierRectangle.ActualHeight / 2));
                    }
                    // Advancing the reference point makes each event apply only its own increment.
                    // Without it, deltas would pile up from the button-down point.
                    this.m_tOldPoint = this.m_tNewPoint;
                    this.ResetEllipseLocation();
                    this.ShowLight(this.magnifierRectangle);
                }
            } catch (Exception ex) {
                InfoLog.write("MagnifierEllipse_MouseMove异常，异常信息如下：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Ends a frame drag by clearing the SizeAll cursor set on button-down and releasing the
        /// capture.
        /// </summary>
        private void MagnifierEllipse_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                this.Cursor = null;
                this.magnifierRectangle.ReleaseMouseCapture();
            } catch (Exception ex) {
                InfoLog.write("MagnifierEllipse_MouseUp异常，异常信息如下：" + ex.Message, true);
            }
        }
        
        /// <summary>
        /// 高亮舞台
        /// </summary>
        /// <param name="tns"></param>
        private void ShowLight(object tns) {
            // Maps the frame's area, worked out from its margins and the window size, onto the vb
            // viewbox, then places the close button. The Rect is copied, edited and assigned back
            // because Rect is a struct returned by value. tns must be a Rectangle, and every
            // caller passes magnifierRectangle.
            try {
                if (this.m_ismagifiernoSpotlight) {
                    System.Windows.Shapes.Rectangle rc = ((System.Windows.Shapes.Rectangle)(tns));
                    System.Windows.Rect vb_viewbox = this.vb.Viewbox;
                    // Middle half of the frame: with frame width w = Width − Left − Right, the
                    // viewbox starts a quarter of w in and spans w/2, and likewise vertically.
                    // Example: Width 1920 with Left = Right = 760 gives w = 400, so X = 860 and
                    // Width = 200.
                    vb_viewbox.X = (rc.Margin.Left + ((this.Width - rc.Margin.Left - rc.Margin.Right) * 0.25));
                    vb_viewbox.Y = (rc.Margin.Top + ((this.Height - rc.Margin.Top - rc.Margin.Bottom) * 0.25));
                    vb_viewbox.Width = ((this.Width - rc.Margin.Left - rc.Margin.Right) / 2.00);
                    vb_viewbox.Height = ((this.Height - rc.Margin.Top - rc.Margin.Bottom) / 2.00);
                    this.vb.Viewbox = vb_viewbox;
                    // A frame that reaches or passes the bottom edge (Bottom ≤ 0) gets the button
                    // above it; otherwise the button goes below. Because the viewbox sits a
                    // quarter of the frame in, Top − Height/2 is the frame's top edge, Bottom +
                    // Height/2 its bottom edge and Left + Width/2 its horizontal centre. The
                    // button is therefore centred on the frame in both cases.
                    if ((this.magnifierRectangle.Margin.Bottom <= 0)) {
                        this.m_closebtn.Margin = new System.Windows.Thickness(((vb_viewbox.Left + (vb_viewbox.Width / 2)) 
                                        - (this.m_closebtn.Width / 2)), ((vb_viewbox.Top - (vb_viewbox.Height / 2)) 
                                        - this.m_closebtn.Height), 0.00000, 0.00000);
                    }else {
                        this.m_closebtn.Margin = new System.Windows.Thickness(((vb_viewbox.Left + (vb_viewbox.Width / 2)) 
                                        - (this.m_closebtn.Width / 2)), (vb_viewbox.Bottom + (vb_viewbox.Height / 2)), 0.00000, 0.00000);
                    }
                } else {
                    System.Windows.Shapes.Rectangle rc = ((System.Windows.Shapes.Rectangle)(tns));
                    System.Windows.Rect vb_viewbox = this.vb.Viewbox;
                    // In this mode the viewbox is exactly the frame's rectangle, so the button is
                    // placed directly against its edges.
                    vb_viewbox.X = rc.Margin.Left;
                    vb_viewbox.Y = rc.Margin.Top;
                    vb_viewbox.Width = ((this.Width - rc.Margin.Left) 
                                - rc.Margin.Right);
                    vb_viewbox.Height = ((this.Height - rc.Margin.Top) 
                                - rc.Margin.Bottom);
                    this.vb.Viewbox = vb_viewbox;
                    // Same placement rule as above: the button goes above the frame when the frame
                    // touches or passes the bottom edge, and is centred horizontally on it.
                    if ((this.magnifierRectangle.Margin.Bottom <= 0)) {
                        this.m_closebtn.Margin = new System.Windows.Thickness(((vb_viewbox.Left + (vb_viewbox.Width / 2)) 
                                        - (this.m_closebtn.Width / 2)), (vb_viewbox.Top - this.m_closebtn.Height), 0.00000, 0.00000);
                    }else {
                        this.m_closebtn.Margin = new System.Windows.Thickness(((vb_viewbox.Left + (vb_viewbox.Width / 2)) 
                                        - (this.m_closebtn.Width / 2)), vb_viewbox.Bottom, 0.00000, 0.00000);
                    }
                }
            } catch (Exception ex) {
                // Any failure while mapping, for example an InvalidCastException from a
                // non-Rectangle argument, ends the overlay. Listeners are told first, then the
                // window closes, and only after that is the message logged.
                if ((this.WindowCloseEvent != null) 
                            && (this != null)) {
                    this.WindowCloseEvent();
                }
                this.Close();
                InfoLog.write("ShowLight异常，异常信息如下：" + ex.Message, true);
            }
        }
        
        /// <summary>
        /// 圆圈按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_Ellipse(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Starts a handle drag. It reuses the same m_tOldPoint as frame drags, and the handle
            // itself captures the mouse so its MouseMove events keep arriving. sender must be an
            // Ellipse. Unlike a frame drag, the cursor is not changed.
            try {
                this.m_tOldPoint = e.GetPosition(null);
                if ((e.LeftButton != MouseButtonState.Pressed)) {
                    return;
                }
                ((System.Windows.Shapes.Ellipse)(sender)).CaptureMouse();
            } catch (Exception ex) {
                InfoLog.write("OnMouseLeftButtonDown_Ellipse异常，异常信息如下：" + ex.Message, true);
            }
        }
        
        /// <summary>
        /// OnMouseMove_Ellipse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove_Ellipse(object sender, System.Windows.Input.MouseEventArgs e) {
            // Routes the pointer delta to the resize routine for the handle named by sender. A
            // handle with any other name changes nothing, but still advances the reference point
            // and refreshes the handles and viewbox.
            try {
                double x;
                double y;
                if ((e.LeftButton == MouseButtonState.Pressed)) {
                    this.m_tNewPoint = e.GetPosition(null);
                    x = (this.m_tNewPoint.X - this.m_tOldPoint.X);
                    y = (this.m_tNewPoint.Y - this.m_tOldPoint.Y);
                    System.Windows.Shapes.Ellipse ellipse = ((System.Windows.Shapes.Ellipse)(sender));
                    if ((ellipse.Name == "m_lefttopellipse")) {
                        this.ResizeFromLeftTop(ellipse, x, y);
                    } else if ((ellipse.Name == "m_leftbottomellipse")) {
                        this.ResizeFromLeftBottom(ellipse, x, y);
                    } else if ((ellipse.Name == "m_righttopellipse")) {
                        this.ResizeFromRightTop(ellipse, x, y);
                    } else if ((ellipse.Name == "m_rightbottomellipse")) {
                        this.ResizeFromRightBottom(ellipse, x, y);
                    }
                    this.m_tOldPoint = this.m_tNewPoint;
                    // Snaps all four handles, including the one being dragged, to the corners of
                    // the resized frame, so any difference between the handle and the frame corner
                    // is discarded after each event.
                    this.ResetEllipseLocation();
                    this.ShowLight(this.magnifierRectangle);
                }
            } catch (Exception ex) {
                InfoLog.write("OnMouseMove_Ellipse异常，异常信息如下：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 拖动左上圆圈调整放大镜区域
        /// </summary>
        private void ResizeFromLeftTop(System.Windows.Shapes.Ellipse ellipse, double x, double y) {
            // Moves the top-left corner by (x, y). ellipse.Margin.Left is the frame's left edge
            // minus half a handle. The first test keeps the new width above m_minWidth less half a
            // handle, and the second does the same for height. The third (Left + Right + x > 0)
            // keeps the width below the window width, and the fourth keeps the height below the
            // window height minus m_closebtnheight.
            if (((ellipse.Margin.Left + this.m_minWidth + this.magnifierRectangle.Margin.Right + x) < this.Width) 
                        && ((ellipse.Margin.Top + this.m_minHeight + this.magnifierRectangle.Margin.Bottom + y) < this.Height) 
                        && ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right + x) > 0) 
                        && ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight + y) > 0)) {
                // All limits hold, so the handle moves by both deltas.
                ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), (ellipse.Margin.Top + y), ellipse.Margin.Right, ellipse.Margin.Bottom);
                // The frame's Left and Top follow the handle's centre, which is its margin plus
                // half its size.
                this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), (ellipse.Margin.Top + (ellipse.Height / 2)), this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
                return;
            }
            // Frame too narrow. Nothing moves if a vertical limit also fails. Otherwise x is
            // applied only when negative, which widens the frame, and then y is applied.
            if ((ellipse.Margin.Left + this.m_minWidth + this.magnifierRectangle.Margin.Right + x) >= this.Width) {
                if (((ellipse.Margin.Top + this.m_minHeight + this.magnifierRectangle.Margin.Bottom + y) >= this.Height) 
                            || ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight + y) <= 0)) {
                    return;
                }
                if ((x < 0)) {
                    ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, ellipse.Margin.Right, ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), ellipse.Margin.Top, this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + y), ellipse.Margin.Right, ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (ellipse.Margin.Top + (ellipse.Height / 2)), this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
            }
            // Frame too short. Mirror of the block above: y is applied only when negative, which
            // makes the frame taller, and then x. The blocks do not return after running, so the
            // later tests see margins that may already have changed.
            if ((ellipse.Margin.Top + this.m_minHeight + this.magnifierRectangle.Margin.Bottom + y) >= this.Height) {
                if (((ellipse.Margin.Left + this.m_minWidth + this.magnifierRectangle.Margin.Right + x) >= this.Width) 
                            || ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right + x) <= 0)) {
                    return;
                }
                if ((y < 0)) {
                    ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + y), ellipse.Margin.Right, ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + (ellipse.Height / 2)), this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, ellipse.Margin.Right, ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
            }
            // Frame at full width. x is applied only when positive, which narrows the frame, and
            // then y. Nothing moves if the height is also at its limit.
            if ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right + x) <= 0) {
                if ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight + y) <= 0) {
                    return;
                }
                if ((x > 0)) {
                    ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, ellipse.Margin.Right, ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), ellipse.Margin.Top, this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + y), ellipse.Margin.Right, ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (ellipse.Margin.Top + (ellipse.Height / 2)), this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
            }
            // What remains is the height limit on its own. The method leaves unless that limit
            // fails and the width limit holds. In that case y is applied only when positive, which
            // shortens the frame, followed by x.
            if (((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight + y) > 0) 
                        || ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right + x) <= 0)) {
                return;
            }
            if ((y > 0)) {
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + y), ellipse.Margin.Right, ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + (ellipse.Height / 2)), this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
            }
            ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, ellipse.Margin.Right, ellipse.Margin.Bottom);
            this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
        }

        /// <summary>
        /// 拖动左下圆圈调整放大镜区域
        /// </summary>
        private void ResizeFromLeftBottom(System.Windows.Shapes.Ellipse ellipse, double x, double y) {
            // Moves the bottom-left corner. Horizontally it works as in ResizeFromLeftTop, but
            // vertically the Bottom margins of the handle and frame shrink by y, so dragging down
            // (y > 0) makes the frame taller. Since the handle's Top is the window height minus
            // half a handle minus the frame's Bottom, the second test reduces to ActualHeight + y
            // > m_minHeight − half a handle. The fourth test reduces to height + y < window height
            // − m_closebtnheight.
            if (((ellipse.Margin.Left + this.m_minWidth + this.magnifierRectangle.Margin.Right + x) < this.Width) 
                        && ((ellipse.Margin.Top - this.magnifierRectangle.ActualHeight + this.m_minHeight + this.magnifierRectangle.Margin.Bottom - y) < this.Height) 
                        && ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right + x) > 0) 
                        && ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight - y) > 0)) {
                ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, ellipse.Margin.Right, (ellipse.Margin.Bottom - y));
                // The frame's Bottom follows the handle's centre, which is its Bottom margin plus
                // half its height.
                this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, (ellipse.Margin.Bottom + (ellipse.Height / 2)));
                return;
            }
            // Frame too narrow. x is applied only when negative, and then the bottom edge moves by
            // y.
            if ((ellipse.Margin.Left + this.m_minWidth + this.magnifierRectangle.Margin.Right + x) >= this.Width) {
                if (((ellipse.Margin.Top - this.magnifierRectangle.ActualHeight + this.m_minHeight + this.magnifierRectangle.Margin.Bottom - y) >= this.Height) 
                            || ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight - y) <= 0)) {
                    return;
                }
                if ((x < 0)) {
                    ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, ellipse.Margin.Right, ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, ellipse.Margin.Right, (ellipse.Margin.Bottom - y));
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, (ellipse.Margin.Bottom + (ellipse.Height / 2)));
            }
            // Frame too short. y is applied only when positive, which grows the frame downward,
            // and then x.
            if ((ellipse.Margin.Top - this.magnifierRectangle.ActualHeight + this.m_minHeight + this.magnifierRectangle.Margin.Bottom - y) >= this.Height) {
                if (((ellipse.Margin.Left + this.m_minWidth + this.magnifierRectangle.Margin.Right + x) >= this.Width) 
                            || ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right + x) <= 0)) {
                    return;
                }
                if ((y > 0)) {
                    ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, ellipse.Margin.Right, (ellipse.Margin.Bottom - y));
                    this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, (ellipse.Margin.Bottom + (ellipse.Height / 2)));
                }
                ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, ellipse.Margin.Right, ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
            }
            // Frame at full width. x is applied only when positive, and then y.
            if ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right + x) <= 0) {
                if ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight - y) <= 0) {
                    return;
                }
                if ((x > 0)) {
                    ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, ellipse.Margin.Right, ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, ellipse.Margin.Right, (ellipse.Margin.Bottom - y));
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, (ellipse.Margin.Bottom + (ellipse.Height / 2)));
            }
            // Height limit on its own. y is applied only when negative, which lifts the bottom
            // edge and shortens the frame, and then x.
            if (((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight - y) > 0) 
                        || ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right + x) <= 0)) {
                return;
            }
            if ((y < 0)) {
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, ellipse.Margin.Right, (ellipse.Margin.Bottom - y));
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, (ellipse.Margin.Bottom + (ellipse.Height / 2)));
            }
            ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, ellipse.Margin.Right, ellipse.Margin.Bottom);
            this.magnifierRectangle.Margin = new System.Windows.Thickness((ellipse.Margin.Left + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
        }

        /// <summary>
        /// 拖动右上圆圈调整放大镜区域
        /// </summary>
        private void ResizeFromRightTop(System.Windows.Shapes.Ellipse ellipse, double x, double y) {
            // Moves the top-right corner. The Right margins of the handle and frame shrink by x,
            // so dragging right widens the frame. The width test rebuilds the frame width from the
            // handle's Left margin (window width minus Right minus half a handle), which gives
            // ActualWidth + x > m_minWidth − half a handle. The third test becomes Left + Right −
            // x > 0.
            if (((ellipse.Margin.Left - this.magnifierRectangle.ActualWidth + this.m_minWidth + this.magnifierRectangle.Margin.Right - x) < this.Width) 
                        && ((ellipse.Margin.Top + this.m_minHeight + this.magnifierRectangle.Margin.Bottom + y) < this.Height) 
                        && ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right - x) > 0) 
                        && ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight + y) > 0)) {
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + y), (ellipse.Margin.Right - x), ellipse.Margin.Bottom);
                // The frame's Top and Right follow the handle's centre.
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (ellipse.Margin.Top + (ellipse.Height / 2)), (ellipse.Margin.Right + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Bottom);
                return;
            }
            // Frame too narrow. x is applied only when positive, which widens the frame, and then
            // y.
            if ((ellipse.Margin.Left - this.magnifierRectangle.ActualWidth + this.m_minWidth + this.magnifierRectangle.Margin.Right - x) >= this.Width) {
                if (((ellipse.Margin.Top + this.m_minHeight + this.magnifierRectangle.Margin.Bottom + y) >= this.Height) 
                            || ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight + y) <= 0)) {
                    return;
                }
                if ((x > 0)) {
                    ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, (ellipse.Margin.Right - x), ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, (ellipse.Margin.Right + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + y), ellipse.Margin.Right, ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (ellipse.Margin.Top + (ellipse.Height / 2)), this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
            }
            // Frame too short. y is applied only when negative, and then the horizontal change.
            if ((ellipse.Margin.Top + this.m_minHeight + this.magnifierRectangle.Margin.Bottom + y) >= this.Height) {
                if (((ellipse.Margin.Left - this.magnifierRectangle.ActualWidth + this.m_minWidth + this.magnifierRectangle.Margin.Right - x) >= this.Width) 
                            || ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right - x) <= 0)) {
                    return;
                }
                if ((y < 0)) {
                    ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + y), ellipse.Margin.Right, ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (ellipse.Margin.Top + (ellipse.Height / 2)), this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, (ellipse.Margin.Right - x), ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, (ellipse.Margin.Right + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Bottom);
            }
            // Frame at full width. x is applied only when negative, which narrows the frame, and
            // then y.
            if ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right - x) <= 0) {
                if ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight + y) <= 0) {
                    return;
                }
                if ((x < 0)) {
                    ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, (ellipse.Margin.Right - x), ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, (ellipse.Margin.Right + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + y), ellipse.Margin.Right, ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (ellipse.Margin.Top + (ellipse.Height / 2)), this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
            }
            // Height limit on its own. The method leaves unless it fails while the width limit
            // holds. Then y is applied only when positive, followed by the horizontal change.
            if (((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight + y) > 0) 
                        || ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right - x) <= 0)) {
                return;
            }
            if ((y > 0)) {
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, (ellipse.Margin.Top + y), ellipse.Margin.Right, ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (ellipse.Margin.Top + (ellipse.Height / 2)), this.magnifierRectangle.Margin.Right, this.magnifierRectangle.Margin.Bottom);
            }
            ellipse.Margin = new System.Windows.Thickness((ellipse.Margin.Left + x), ellipse.Margin.Top, (ellipse.Margin.Right - x), ellipse.Margin.Bottom);
            this.magnifierRectangle.Margin = new System.Windows.Thickness((this.magnifierRectangle.Margin.Left + ((ellipse.Margin.Right + (ellipse.Width / 2)) - this.magnifierRectangle.Margin.Right)), this.magnifierRectangle.Margin.Top, (ellipse.Margin.Right + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Bottom);
        }

        /// <summary>
        /// 拖动右下圆圈调整放大镜区域
        /// </summary>
        private void ResizeFromRightBottom(System.Windows.Shapes.Ellipse ellipse, double x, double y) {
            // Moves the bottom-right corner. Both the Right and Bottom margins shrink by the
            // deltas, so dragging right and down enlarges the frame. The width tests are those of
            // ResizeFromRightTop and the height tests those of ResizeFromLeftBottom.
            if (((ellipse.Margin.Left - this.magnifierRectangle.ActualWidth + this.m_minWidth + this.magnifierRectangle.Margin.Right - x) < this.Width) 
                        && ((ellipse.Margin.Top - this.magnifierRectangle.ActualHeight + this.m_minHeight + this.magnifierRectangle.Margin.Bottom - y) < this.Height) 
                        && ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right - x) > 0) 
                        && ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight - y) > 0)) {
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, (ellipse.Margin.Right - x), (ellipse.Margin.Bottom - y));
                // The frame's Right and Bottom follow the handle's centre, which is its margins
                // plus half its size.
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, (ellipse.Margin.Right + (ellipse.Width / 2)), (ellipse.Margin.Bottom + (ellipse.Height / 2)));
                return;
            }
            // Frame too narrow. x is applied only when positive, and then y.
            if ((ellipse.Margin.Left - this.magnifierRectangle.ActualWidth + this.m_minWidth + this.magnifierRectangle.Margin.Right - x) >= this.Width) {
                if (((ellipse.Margin.Top - this.magnifierRectangle.ActualHeight + this.m_minHeight + this.magnifierRectangle.Margin.Bottom - y) >= this.Height) 
                            || ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight - y) <= 0)) {
                    return;
                }
                if ((x > 0)) {
                    ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, (ellipse.Margin.Right - x), ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, (ellipse.Margin.Right + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, ellipse.Margin.Right, (ellipse.Margin.Bottom - y));
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, (ellipse.Margin.Bottom + (ellipse.Height / 2)));
            }
            // Frame too short. y is applied only when positive, and then x.
            if ((ellipse.Margin.Top - this.magnifierRectangle.ActualHeight + this.m_minHeight + this.magnifierRectangle.Margin.Bottom - y) >= this.Height) {
                if (((ellipse.Margin.Left - this.magnifierRectangle.ActualWidth + this.m_minWidth + this.magnifierRectangle.Margin.Right - x) >= this.Width) 
                            || ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right - x) <= 0)) {
                    return;
                }
                if ((y > 0)) {
                    ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, ellipse.Margin.Right, (ellipse.Margin.Bottom - y));
                    this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, (ellipse.Margin.Bottom + (ellipse.Height / 2)));
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, (ellipse.Margin.Right - x), ellipse.Margin.Bottom);
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, (ellipse.Margin.Right + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Bottom);
            }
            // Frame at full width. x is applied only when negative, and then y.
            if ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right - x) <= 0) {
                if ((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight - y) <= 0) {
                    return;
                }
                if ((x < 0)) {
                    ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, (ellipse.Margin.Right - x), ellipse.Margin.Bottom);
                    this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, (ellipse.Margin.Right + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Bottom);
                }
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, ellipse.Margin.Right, (ellipse.Margin.Bottom - y));
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, (ellipse.Margin.Bottom + (ellipse.Height / 2)));
            }
            // Height limit on its own. y is applied only when negative, and then x.
            if (((this.magnifierRectangle.Margin.Top + this.magnifierRectangle.Margin.Bottom - this.m_closebtnheight - y) > 0) 
                        || ((this.magnifierRectangle.Margin.Left + this.magnifierRectangle.Margin.Right - x) <= 0)) {
                return;
            }
            if ((y < 0)) {
                ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, ellipse.Margin.Right, (ellipse.Margin.Bottom - y));
                this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, this.magnifierRectangle.Margin.Right, (ellipse.Margin.Bottom + (ellipse.Height / 2)));
            }
            ellipse.Margin = new System.Windows.Thickness(ellipse.Margin.Left, ellipse.Margin.Top, (ellipse.Margin.Right - x), ellipse.Margin.Bottom);
            this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, this.magnifierRectangle.Margin.Top, (ellipse.Margin.Right + (ellipse.Width / 2)), this.magnifierRectangle.Margin.Bottom);
        }
        
        /// <summary>
        /// 小圆圈抬起按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonUp_Ellipse(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Ends a handle drag by clearing the window cursor and releasing the handle's capture,
            // so further moves stop resizing.
            try {
                this.Cursor = null;
                ((System.Windows.Shapes.Ellipse)(sender)).ReleaseMouseCapture();
            } catch (Exception ex) {
                InfoLog.write("OnMouseLeftButtonUp_Ellipse异常，异常信息如下：" + ex.Message, true);
            }
        }
        
        /// <summary>
        /// Centres each handle on its frame corner. The near horizontal margin is the frame margin
        /// minus half a handle, measured from the matching window edge. Example: with a 20-wide
        /// handle and frame Left 760, the top-left handle's Left is 750, putting its centre at 760.
        /// A Right margin of 760 in a 1920 window puts the right-hand handles' Left at 1150, centre
        /// 1160. The resize routines read these margins back, so this must run after every frame
        /// change and before the next resize.
        /// </summary>
        private void ResetEllipseLocation() {
            try {
                this.m_lefttopellipse.Margin = new System.Windows.Thickness((this.magnifierRectangle.Margin.Left 
                                - (this.m_lefttopellipse.Width / 2)), (this.magnifierRectangle.Margin.Top 
                                - (this.m_lefttopellipse.Height / 2)), (this.Width - this.magnifierRectangle.Margin.Left 
                                - this.m_lefttopellipse.Width), (this.Height - this.magnifierRectangle.Margin.Top 
                                - this.m_lefttopellipse.Height));
                this.m_righttopellipse.Margin = new System.Windows.Thickness((this.Width - this.magnifierRectangle.Margin.Right 
                                - (this.m_righttopellipse.Width / 2)), (this.magnifierRectangle.Margin.Top 
                                - (this.m_righttopellipse.Height / 2)), (this.magnifierRectangle.Margin.Right 
                                - (this.m_righttopellipse.Width / 2)), (this.Height - this.magnifierRectangle.Margin.Top 
                                - (this.m_righttopellipse.Height / 2)));
                this.m_leftbottomellipse.Margin = new System.Windows.Thickness((this.magnifierRectangle.Margin.Left 
                                - (this.m_leftbottomellipse.Width / 2)), (this.Height 
                                - (this.m_leftbottomellipse.Height / 2) 
                                - this.magnifierRectangle.Margin.Bottom), (this.Width - this.magnifierRectangle.Margin.Left 
                                - this.m_leftbottomellipse.Width), (this.magnifierRectangle.Margin.Bottom 
                                - (this.m_leftbottomellipse.Height / 2)));
                this.m_rightbottomellipse.Margin = new System.Windows.Thickness((this.Width - this.magnifierRectangle.Margin.Right 
                                - (this.m_rightbottomellipse.Width / 2)), (this.Height 
                                - (this.m_rightbottomellipse.Height / 2) 
                                - this.magnifierRectangle.Margin.Bottom), (this.magnifierRectangle.Margin.Right 
                                - (this.m_rightbottomellipse.Width / 2)), (this.magnifierRectangle.Margin.Bottom 
                                - (this.m_rightbottomellipse.Height / 2)));
            } catch (Exception ex) {
                InfoLog.write("ResetEllipseLocation异常，异常信息如下：" + ex.Message, true);
            }
        }
        
        /// <summary>
        /// DoEvents
        /// </summary>
        public void DoEvents() {
            // Runs a nested dispatcher loop until ExitFrames, queued here at Background priority,
            // clears the frame's Continue flag. All queued work of higher priority is processed
            // before the method returns. An InvalidOperationException from PushFrame is ignored,
            // in which case the method returns without pumping.
            try {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                try {
                    Dispatcher.PushFrame(frame);
                } catch (InvalidOperationException) {
                }
            } catch (Exception ex) {
                InfoLog.write("DoEvents异常，异常信息如下：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Callback for DoEvents. Setting Continue to false makes PushFrame return once this
        /// callback completes. It returns null because the result of a DispatcherOperationCallback
        /// is not used here.
        /// </summary>
        private object ExitFrames(object frame) {
            try {
                ((DispatcherFrame)(frame)).Continue = false;
            } catch (Exception ex) {
                InfoLog.write("ExitFrames异常，异常信息如下：" + ex.Message + "错误详细：" + ex.StackTrace, true);
            }
            return null;
        }
        
        /// <summary>
        /// OnClick_CloseBtn
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnClick_CloseBtn(object sender, System.Windows.RoutedEventArgs e) {
            // Listeners are notified before the window closes, so they still see it open. A full
            // collection is forced after Close.
            try {
                if ((this.WindowCloseEvent != null) && (this != null)) {
                    this.WindowCloseEvent();
                }
                this.Close();
                GC.Collect();
            } catch (Exception ex) {
                InfoLog.write("OnClick_CloseBtn异常，异常信息如下：" + ex.Message, true);
            }
        }
        
        /// <summary>
        /// Parameterless signature of WindowCloseEvent: listeners receive no sender and no reason.
        /// </summary>
        public delegate void CloseEvent();
        
        /// <summary>
        /// 移动放大镜区域
        /// </summary>
        public void Caltelio_Move(double OX, double OY) {
            // Queues the move on the window's dispatcher, so it can be called from any thread, and
            // returns before the frame has moved. Inside, UpdateLayout refreshes ActualWidth and
            // ActualHeight before the limits use them.
            this.Dispatcher.BeginInvoke(new Action(() => {
            try {
                this.UpdateLayout();
                // The offsets are ignored while the left button is down, so an external move never
                // competes with a mouse drag. Otherwise the clamping matches
                // MagnifierEllipse_MouseMove: steps that would take more than half the frame past
                // an edge are dropped per axis.
                if (System.Windows.Input.Mouse.LeftButton != MouseButtonState.Pressed) {
                    if ((((OX + this.magnifierRectangle.Margin.Left) <= (-this.magnifierRectangle.ActualWidth / 2)) || (((-OX + this.magnifierRectangle.Margin.Right)) <= (-this.magnifierRectangle.ActualWidth / 2)))) {
                        OX = 0.00000;
                    }
                    if ((((OY + this.magnifierRectangle.Margin.Top) <= (-this.magnifierRectangle.ActualHeight / 2)) || (((-OY + this.magnifierRectangle.Margin.Bottom)) <= (-this.magnifierRectangle.ActualHeight / 2)))) {
                        OY = 0.00000;
                    }
                    this.magnifierRectangle.Margin = new System.Windows.Thickness((this.magnifierRectangle.Margin.Left + OX), (this.magnifierRectangle.Margin.Top + OY), (this.magnifierRectangle.Margin.Right - OX), (this.magnifierRectangle.Margin.Bottom - OY));
                    // 控制 放大镜拖动 在主窗口的边界范围内 
                    if ((this.magnifierRectangle.Margin.Left <= (-this.magnifierRectangle.ActualWidth / 2))) {
                        this.magnifierRectangle.Margin = new System.Windows.Thickness((-this.magnifierRectangle.ActualWidth / 2), this.magnifierRectangle.Margin.Top, (this.magnifierRectangle.Margin.Right + OX), this.magnifierRectangle.Margin.Bottom);
                    }
                    if ((this.magnifierRectangle.Margin.Top <= (-this.magnifierRectangle.ActualHeight / 2))) {
                        this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (-this.magnifierRectangle.ActualHeight / 2), this.magnifierRectangle.Margin.Right, (this.magnifierRectangle.Margin.Bottom + OY));
                    }
                    if ((this.magnifierRectangle.Margin.Right <= (-this.magnifierRectangle.ActualWidth / 2))) {
                        this.magnifierRectangle.Margin = new System.Windows.Thickness((this.magnifierRectangle.Margin.Left - OX), this.magnifierRectangle.Margin.Top, (-this.magnifierRectangle.ActualWidth / 2), this.magnifierRectangle.Margin.Bottom);
                    }
                    if ((this.magnifierRectangle.Margin.Bottom <= (-this.magnifierRectangle.ActualHeight / 2))) {
                        this.magnifierRectangle.Margin = new System.Windows.Thickness(this.magnifierRectangle.Margin.Left, (this.magnifierRectangle.Margin.Top - OY), this.magnifierRectangle.Margin.Right, (-this.magnifierRectangle.ActualHeight / 2));
                    }
                    // Same refresh order as the mouse paths: handles first, then the viewbox and
                    // close button.
                    this.ResetEllipseLocation();
                    this.ShowLight(this.magnifierRectangle);
                }
            } catch (Exception ex) {
                InfoLog.write("小白板窗体摄像头拉近异常，异常信息如下：" + ex.Message, true);
            }
            }), new object[0]);
        }
        
        /// <summary>
        /// 缩放放大镜区域
        /// </summary>
        public void Caltelio_Stretching(double scale) {
            // Scales the frame about its centre by scale, on the UI thread as Caltelio_Move does.
            // UpdateLayout runs first so the checks use the current rendered size.
            this.Dispatcher.BeginInvoke(new Action(() => {
            try {
                this.UpdateLayout();
                // Each check still lets a scale through if it moves away from the violated limit:
                // an undersized frame may still grow, and an oversized one may still shrink.
                // Example: a 400 frame with scale 0.4 gives 160 < 200 with scale ≤ 1, so nothing
                // changes.
                if (this.magnifierRectangle.ActualWidth * scale < 200 || this.magnifierRectangle.ActualHeight * scale < 200) {
                    if (scale <= 1) {
                        return;
                    }
                }
                // Growth is refused once the result would exceed the window width, or the window
                // height minus m_closebtnheight.
                if (this.magnifierRectangle.ActualWidth * scale > Width || this.magnifierRectangle.ActualHeight * scale > Height - m_closebtnheight) {
                    if (scale >= 1) {
                        return;
                    }
                }
                // Every margin drops by half the size change, so the centre stays fixed. Example:
                // a 400 by 400 frame with scale 1.5 grows by 200, so each margin falls by 100. On
                // a 1920 screen, Left and Right go from 760 to 660, giving a width of 600.
                this.magnifierRectangle.Margin = new System.Windows.Thickness((this.magnifierRectangle.Margin.Left - ((this.magnifierRectangle.ActualWidth * scale / 2) - (this.magnifierRectangle.ActualWidth / 2))), (this.magnifierRectangle.Margin.Top - ((this.magnifierRectangle.ActualHeight * scale / 2) - (this.magnifierRectangle.ActualHeight / 2))), (this.magnifierRectangle.Margin.Right - ((this.magnifierRectangle.ActualWidth * scale / 2) - (this.magnifierRectangle.ActualWidth / 2))), (this.magnifierRectangle.Margin.Bottom - ((this.magnifierRectangle.ActualHeight * scale / 2) - (this.magnifierRectangle.ActualHeight / 2))));
                this.ResetEllipseLocation();
                this.ShowLight(this.magnifierRectangle);
            } catch (Exception ex) {
                InfoLog.write("小白板窗体摄像头拉伸异常，异常信息如下：" + ex.Message, true);
            }
            }), new object[0]);
        }
    }
}
