/*
 * Hosts a browser control in a WPF window and swaps it with a loading panel while pages load.
 * ResetCEF either creates the control inside root_lesson or reuses it. On reuse it raises
 * root_Load, shrinks the control and loads the new URL. The loading-state handler reverses this
 * once loading stops. Closing is cancelled unless close_flag is set, so the window is normally
 * only hidden. ClearCEF removes and disposes the control, and the next ResetCEF call then builds a
 * new one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ZalviRen;
using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObteRix;
using CefSharp;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// PreSubjectToolWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PreSubjectToolWindow : Window
    {
        /// <summary>
        /// Browser control created by ResetCEF and disposed by ClearCEF; it is the only child
        /// ResetCEF adds to root_lesson.
        /// </summary>
        public DSCEFControl cef_lesson_temp;

        public IntPtr handle_prestw = IntPtr.Zero;
        public string strURL;

        /// <summary>
        /// Starts true, so ClearCEF does nothing until a load has been reported finished.
        /// </summary>
        private bool browser_Loading = true;

        /// <summary>
        /// Window_Closing cancels every close request while this is false.
        /// </summary>
        public bool close_flag = false;

        public IntPtr handle;

        public PreSubjectToolWindow()
        {
            InitializeComponent();
            //读取配置文件中的图片地址，将其设置为当前应用程序的icon
            try
            {
                // If the icon path is missing or invalid, the exception is swallowed and the
                // default icon stays.
                this.Icon =
                    new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception ex)
            {

            }

            // Registers the instance in the static manager so other code can reach this window.
            ManageWindows.m_staticmanagewindows.m_classPreSubjectToolWindow = this;
        }

        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            if (cef_lesson_temp != null)
            {
                // Loading about:blank replaces the shown page while the control itself is kept for
                // reuse; the window is hidden, not closed.
                cef_lesson_temp.LoadURL("about:blank");
            }
            
            this.Visibility = Visibility.Hidden;
        }

        //获取到句柄
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The handle only exists once the window has a presentation source; on failure it
                // is logged and handle_prestw stays IntPtr.Zero.
                this.handle_prestw = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(this)).Handle;
            }
            catch (Exception ex)
            {
                InfoLog.write("【Window_Loaded】获取句柄错误：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 重置预裁图CEF控件
        /// </summary>
        /// <param name="url">要加载URL</param>
        public void ResetCEF(string url = "")
        {
            try
            {
                if (cef_lesson_temp == null || cef_lesson_temp.IsDispose())
                {
                    cef_lesson_temp = new DSCEFControl();
                    // A newly created control starts with strURL; the url argument is used only on
                    // the reuse path below.
                    cef_lesson_temp.URL = strURL;
                    cef_lesson_temp.OnLoadEnd += Cef_lesson_OnLoadEnd;
                    cef_lesson_temp.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
                    cef_lesson_temp.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;

                    cef_lesson_temp.Width = this.ActualWidth;
                    // Before layout, rd2.ActualHeight is 0, so the window height is used instead;
                    // for example, a height of 600 gives 520.
                    cef_lesson_temp.Height = rd2.ActualHeight == 0 ? this.Height - 80 : rd2.ActualHeight;
                    cef_lesson_temp.Visibility = Visibility.Visible;

                    root_lesson.Children.Add(cef_lesson_temp);
                }
                else
                {
                    // Reuse path: the loading panel goes on top and the control is shrunk to 1x1
                    // while the new URL loads.
                    Panel.SetZIndex(root_Load, 0);
                    Panel.SetZIndex(root_lesson, -1);
                    cef_lesson_temp.Width = 1;
                    cef_lesson_temp.Height = 1;
                    cef_lesson_temp.LoadURL(url);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【ResetCEF】创建CefControl错误：" + ex.Message, true);
            }
        }

        private void Cef_lesson_LoadingStateChangedEvent(object sender, LoadingStateChangedEventArgs e)
        {
            // Acts only when loading stops; browser_Loading becomes false, which lets ClearCEF
            // dispose the control.
            if (!e.IsLoading)
            {
                browser_Loading = e.IsLoading;
                // The handler can run off the UI thread, so the z-index swap is marshalled to the
                // dispatcher.
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                {
                    Panel.SetZIndex(root_Load, -1);
                    Panel.SetZIndex(root_lesson, 0);
                }));

                Task.Factory.StartNew(() =>
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {
                        // This sleep runs inside the dispatched delegate, so the UI thread pauses
                        // for 500 ms before the full size is restored.
                        Thread.Sleep(500);
                        cef_lesson_temp.Width = this.ActualWidth;
                        cef_lesson_temp.Height = rd2.ActualHeight;
                    }));
                });
            }
        }

        private void Cef_lesson_UCFrameLoadEnd()
        {

        }

        private void Cef_lesson_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 获取窗体的实际宽度
            if (root_lesson.Children.Count != 0)
            {
                // Assumes the first child of root_lesson is the browser control and resizes it to
                // the window width and the rd2 row height.
                DSCEFControl cef = ((DSCEFControl)root_lesson.Children[0]);
                if (cef != null)
                {
                    cef.Width = this.ActualWidth;
                    cef.Height = rd2.ActualHeight;
                }
            }
        }

        #region 外部调用接口函数
        /// <summary>
        /// 结束图库图片
        /// </summary>
        public void EndAllQuestion_ClassTest()
        {
            try
            {
                Task.Factory.StartNew(() =>
                {
                    // The script call and the hide are queued, while the z-index reset below runs
                    // at once, so the loading panel is raised first.
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(delegate
                    {
                        cef_lesson_temp?.ExecuteJavascript("closePrejudge()");
                        this.Visibility = Visibility.Hidden;
                    }));
                });

                Panel.SetZIndex(root_Load, 0);
                Panel.SetZIndex(root_lesson, -1);
            }
            catch (Exception ex)
            {
                InfoLog.write("【EndAllQuestion_ClassTest】预裁图错误：" + ex.Message, true);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!close_flag)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 隐藏预裁图窗体
        /// </summary>
        public void HideWindow()
        {
            try
            {
                this.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                InfoLog.write("【HideWindow】隐藏预裁图窗体：" + ex.Message, true);
            }
        }
        #endregion

        public void ClearCEF()
        {
            // Removing the control from the visual tree before disposing it leaves root_lesson
            // empty; ResetCEF then sees IsDispose and creates a fresh control.
            if (cef_lesson_temp != null && !browser_Loading)
            {
                root_lesson.Children.Clear();
                cef_lesson_temp.Dispose();
            }
        }
    }
}
