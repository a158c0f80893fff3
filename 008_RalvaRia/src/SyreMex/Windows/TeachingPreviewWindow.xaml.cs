/*
 * Hosts a browser control, cef_lesson, that shows a preview page and runs the caller-supplied
 * strJS each time a load ends, inside a window with its own title bar for dragging, hiding,
 * maximizing or restoring, and closing. The constructor clamps the default 1200x720 size to the
 * work area, centres it, and maximizes at once when the extension starts with "app".
 * MaximizeOrRestore shares rcnormal, _width/_height and the work-area fields with the constructor,
 * swaps the button icons, and gives the two popup toolbars width 40 only when maximized. Size and
 * location handlers resize the browser and move open popups through Popup's non-public
 * UpdatePosition. Closing tells m_CourseWindow the m_resourceId, disposes the browser and
 * activates the main window.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalvaRia.CalteLor;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using CefSharp;
using System.ComponentModel;
using RalvaRia.SyreMex.Tool.CommonTools;
using System.Reflection;

namespace RalvaRia.SyreMex.Windows
{
    public partial class TeachingPreviewWindow : Window
    {
        public string strURL = "";        //预览的地址
        /// <summary>
        /// Must be set by the caller before the page finishes loading, because Cef_lesson_OnLoadEnd
        /// reads it at that moment.
        /// </summary>
        public string strJS = "";       //预览文件资源加载完成后执行的JS语句
        public string strTitle = "";   //预览文件窗口的标题
        /// <summary>
        /// Only Left and Top of this rectangle are read back on restore; the size part is not used.
        /// </summary>
        private Rect rcnormal;          //保存非最大化时窗体的位置和大小
        public string m_resourceId = "";//预览文件的资源ID，关闭预览时需要根据该资源ID进行关联关闭
        public double s_workareaw;      //可用桌面宽度
        public double s_workareah;      //可用桌面高度
        public double s_workareatop;    //可用桌面左上角距顶部的Y距离
        public double s_workarealef;    //可用桌面左上角距左边的X距离
        /// <summary>
        /// Default size, reduced in the constructor when the work area is smaller.
        /// </summary>
        public double _width = 1200;    //记录窗口的初始宽度
        public double _height = 720;    //记录窗口的初始高度
        public double left;             //记录窗口距离左边的初始X距离
        public double top;              //记录窗口距离顶部的初始Y距离
        private bool browser_Loading = true;
        /// <summary>
        /// 预览窗口初始化
        /// </summary>
        /// <param name="url"></param>
        /// <param name="extension"></param>
        public TeachingPreviewWindow(String url, String extension)
        {
            // Must run first so that cef_lesson, the popups and the title block exist before the
            // code below touches them.
            InitializeComponent();

            try
            {
                // If loading the icon throws, the IsVisibleChanged subscription on the next line
                // is skipped too, and the error is swallowed without logging.
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
                IsVisibleChanged += TeachingPreviewWindow_IsVisibleChanged;
            }
            catch (System.Exception){}

            //初始化浏览器控件
            try
            {
                cef_lesson.URL = url;

                cef_lesson.OnLoadEnd += Cef_lesson_OnLoadEnd;
                cef_lesson.LoadingStateChangedEvent += Web_browser_LoadingStateChangedEvent;
            }
            catch (System.Exception ex)
            {
                InfoLog.write("预览界面初始化失败：" + ex.Message, true);
            }


            // Work-area width and height are divided by s_scale, while top and left below are not;
            // for example, 1920 pixels at s_scale 1.5 gives 1280.
            s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
            s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
            s_workareatop = System.Windows.Forms.SystemInformation.WorkingArea.Top;
            s_workarealef = System.Windows.Forms.SystemInformation.WorkingArea.Left;

            //保证初始窗口的大小不能大于可用桌面的大小
            if (s_workareaw < _width)
            {
                // For example, a work area 1000 wide turns the 1200 default into 1000, so the
                // window never starts wider than the screen.
                _width = s_workareaw;
            }
            if (s_workareah < _height)
            {
                _height = s_workareah;
            }

            this.MaxWidth = s_workareaw;
            // The maximum height stays 30 below the work-area height, and MaxInitial uses the same
            // reduced height.
            this.MaxHeight = s_workareah - 30;

            //位置信息；初始化为屏幕居中方式显示
            left = (s_workareaw - _width) / 2;
            // Centres the window; with a work-area width of 1280 and _width 1200, left is (1280 -
            // 1200) / 2 = 40.
            top = (s_workareah - _height) / 2;

            rcnormal = new System.Windows.Rect(left, top, _width, _height);

            //授课专属APP预览时需要全屏，否则最小化、最大化时不能实现完全隐藏
            if (extension.StartsWith("app"))
            {
                // Runs after the work-area fields are filled, because MaxInitial reads them.
                MaxInitial();
            }

        }

        /// <summary>
        /// The toolbars get width 40 only when the window becomes visible while maximized; any
        /// hide, or showing in Normal state, sets them to 0.
        /// </summary>
        private void TeachingPreviewWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && this.WindowState == WindowState.Maximized)
            {
                popup_qhyhtable.Width = 40;
                popup_qhyhtable1.Width = 40;
            }
            else
            {
                popup_qhyhtable.Width = 0;
                popup_qhyhtable1.Width = 0;
            }
        }

        private void Cef_lesson_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            try
            {
                // Runs the same strJS on every load end, and load errors are only logged.
                cef_lesson.ExecuteJavascript(strJS); //执行授课中预览文档的加载方法
            }
            catch (System.Exception ex)
            {
                InfoLog.write("预览初始化时执行JS脚本失败，原因是：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 窗口初始化到最大化
        /// </summary>
        private void MaxInitial()
        {
            try
            {
                // Sets the bounds to the work area first; the window is not maximized yet at
                // construction, so MaximizeOrRestore takes its maximize branch.
                this.Left = s_workarealef;
                this.Top = s_workareatop;
                this.Width = s_workareaw;
                this.Height = s_workareah - 30;
                MaximizeOrRestore();
                this.UpdateLayout();
            }
            catch (System.Exception ex)
            {
                InfoLog.write("预览界面窗口最大化初始化失败，原因是：" + ex.Message, true);
            }
            // Runs even when the try block failed, so the layout is refreshed in both cases.
            this.UpdateLayout();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The length limit is counted in bytes of the system default encoding, not in
                // characters; a title that encodes to 120 bytes shows its first 100 bytes decoded,
                // followed by "..".
                byte[] bt = Encoding.Default.GetBytes(strTitle);

                if (bt.Length > 100)
                {
                    m_titleblock.Text = Encoding.Default.GetString(bt, 0, 100) + "..";
                }
                else
                {
                    m_titleblock.Text = strTitle;
                }

                // The tooltip always keeps the full, untrimmed title.
                m_titleblock.ToolTip = strTitle.ToString();
            }
            catch (System.Exception ex)
            {
                InfoLog.write("预览界面设置标题失败，原因是：" + ex.Message, true);
            }

            // Runs even if setting the title failed, moving the window 80 units down from its
            // initial position.
            this.Top += 80;
        }

        /// <summary>
        /// 加载URL
        /// </summary>
        /// <param name="URL"></param>
        public void loadURL(string URL)
        {
            try
            {
                // Dispatcher.Invoke lets callers on other threads load a URL; the call blocks
                // until the UI thread has run it.
                this.Dispatcher.Invoke(() => { cef_lesson.LoadURL(URL); });
            }catch (Exception ex)
            {
                InfoLog.write("预览界面加载URI地址失败，原因是：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 关闭预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Close(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    // The inner catch ensures that a failure in notifying the course window still
                    // lets Close run below.
                    ManageWindows.m_staticmanagewindows.m_CourseWindow.SendClosePreviewWindow(m_resourceId);
                }
                catch (System.Exception)
                {
                }
                // Close raises the Closing event, whose handler disposes the browser.
                Close();
            }
            catch (System.Exception ex)
            {
                InfoLog.write("预览界面关闭按钮关闭窗口失败，原因是：" + ex.Message, true);
            }
        }

        private void m_titlelab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //只有当鼠标左键点下且窗体状态不是最大化时才允许拖拽
                if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed && this.WindowState != System.Windows.WindowState.Maximized)
                {
                    // DragMove is allowed only while the left button is down and the window is not
                    // maximized.
                    this.DragMove();
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("预览界面左键按下标题栏处理失败，原因是：" + ex.Message, true);
            }
        }
        /// <summary>
        /// 部分预览界面最小化按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            // Hides the window instead of minimizing it; the window and browser stay alive, and
            // IsVisibleChanged then sets both toolbar widths to 0.
            this.Hide();
        }
        /// <summary>
        /// 最大化按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }


        /// <summary>
        /// 最大化和复原功能
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                #region 窗体最大化复原函数

                // Saves the current position with the stored initial size before maximizing, so a
                // later restore returns to that position.
                if (this.WindowState != System.Windows.WindowState.Maximized)
                {
                    rcnormal = new Rect(this.Left, this.Top, _width, _height);

                    this.Left = s_workarealef;

                    this.Top = s_workareatop;

                    // Left and Top are moved to the work-area corner before the state change.
                    this.WindowState = System.Windows.WindowState.Maximized;

                    //图片的切换
                    m_maxpath.Data = (Geometry)FindResource("GR_RESTORE");
                    m_maxpath1.Data = (Geometry)FindResource("GR_RESTORE");
                    m_maxpath2.Data = (Geometry)FindResource("GR_RESTORE");

                    //置顶的那个工具栏要进行位置和显示范围的调整
                    this.popup_qhyhtable.PlacementTarget = stackpanel1;
                    this.popup_qhyhtable1.PlacementTarget = stackpanel2;
                    popup_qhyhtable.Width = 40; //全屏或者最大化需要显示覆盖其之上的那个浮动工具栏容器
                    popup_qhyhtable1.Width = 40; //全屏或者最大化需要显示覆盖其之上的那个浮动工具栏容器
                }
                else
                {
                    // Only the position comes back from rcnormal.
                    this.Left = rcnormal.Left;

                    this.Top = rcnormal.Top;

                    this.WindowState = System.Windows.WindowState.Normal;

                    //图片的切换
                    m_maxpath.Data = (Geometry)FindResource("GR_MAX");
                    m_maxpath1.Data = (Geometry)FindResource("GR_MAX");
                    m_maxpath2.Data = (Geometry)FindResource("GR_MAX");

                    //置顶的那个工具栏要进行位置和显示范围的调整
                    this.popup_qhyhtable.PlacementTarget = stackpanel1;
                    this.popup_qhyhtable1.PlacementTarget = stackpanel2;
                    popup_qhyhtable.Width = 0; //窗体非全屏或者非最大化将其隐藏
                    popup_qhyhtable1.Width = 0; //窗体非全屏或者非最大化将其隐藏
                }
                
                // The null-conditional call skips the browser update when cef_lesson is null.
                cef_lesson?.UpdataBroswer();

                

                this.popup_qhyhtable.UpdateLayout();
                this.popup_qhyhtable1.UpdateLayout();
                this.UpdateLayout();

                #endregion 窗体最大化复原函数
            }
            catch (System.Exception ex)
            {
                InfoLog.write("预览界面最大化或者还原失败，原因是：" + ex.Message, true);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                tb_test.Focus();
                if (this.cef_lesson != null)
                {
                    // Keeps the browser 50 smaller in height and 10 smaller in width than the
                    // window's actual size.
                    this.cef_lesson.Height = this.ActualHeight - 50;
                    this.cef_lesson.Width = this.ActualWidth - 10;
                }
            }catch
            { }
            try
            {
                if (popup_qhyhtable.IsOpen)
                {
                    // An open Popup does not follow its window on its own, so its non-public
                    // UpdatePosition is called through reflection; if the method is missing,
                    // Invoke on a null result throws, and the empty catch ignores it.
                    typeof(Popup)
                        .GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(popup_qhyhtable, null);
                }
                if (popup_qhyhtable1.IsOpen)
                {
                    typeof(Popup)
                        .GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(popup_qhyhtable1, null);
                }
            }
            catch { }
        }


        private void Web_browser_LoadingStateChangedEvent(object sender, LoadingStateChangedEventArgs e)
        {
            // Records the loading state each time the browser reports a change.
            this.browser_Loading = e.IsLoading;
        }


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Dispose runs before Activate, so if Dispose throws, the main window is not activated
            // and only a log entry is written.
            try
            {
                //窗口关闭时关闭浏览器
                cef_lesson.Dispose();
                //当关闭预览窗口时将主界面调用顶部显示
                ManageWindows.m_staticmanagewindows.m_mainwindow.Activate();
            }
            catch (System.Exception ex)
            {
                InfoLog.write("预览界面关闭时关闭浏览器失败，原因是：" + ex.Message, true);
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                // Same reflection call as in Window_SizeChanged, so the toolbars follow the window
                // while it is dragged.
                if (popup_qhyhtable.IsOpen)
                {
                    typeof(Popup)
                        .GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(popup_qhyhtable, null);
                }
                if (popup_qhyhtable1.IsOpen)
                {
                    typeof(Popup)
                        .GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(popup_qhyhtable1, null);
                }

            }
            catch { }
        }
    }
}
