/*
 * Shows the page at a given URL in a resizable preview window built around an embedded browser
 * control. The constructor only stores the URL; Window_Loaded then takes the native window handle,
 * fills the font-size list and creates the browser control with that URL, so loadURL and zooming
 * depend on it having run. Window_SizeChanged keeps the browser filling the window above a fixed
 * 77-unit band. uczoom_SetZoomValue turns a numeric step into a browser zoom level and a percent
 * label. The title-bar handlers switch between maximized and normal, minimize, close and drag the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalvaRia.CalteLor;
using RalvaRia.PelleMex.DSPLUserControl;
using RalvaRia.ObteRix;
using System.Windows.Threading;
using System.Windows.Interop;
using CefSharp;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// 预览
    /// </summary>
    public partial class ShowQues : Window
    {     
        

        public string strURL = "http://www.baidu.com";
        public string strJS = "";
        public string strTitle = "";
        public string strDowninfo = "";
        public string strType = "";
        private bool bProce;
        public Window OwnerWindow;
        /// <summary>
        /// Forwards to the browser control, which exists only after Window_Loaded has created it.
        /// </summary>
        public void loadURL(string URL) {
            cef_lesson.LoadURL(URL);
        }
        DSCEFControl cef_lesson;
        public ShowQues(string url)
        {
            // Stored before InitializeComponent and read in Window_Loaded, so it replaces the
            // field's default as the first page shown.
            strURL = url;
            InitializeComponent();
        }

        public static IntPtr hwnd = IntPtr.Zero;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The native handle is available only once the window is shown, which is why it is
                // taken here; the maximize paths pass it to Screen.FromHandle to find the window's
                // monitor.
                Handle = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
                for (int i = 1; i <= 30; i++) {
                    fontsize.Items.Add(i);
                }
                // Sizes 1 to 30 are listed, and 16 is the preselected entry.
                fontsize.Text = "16";
                // The control is built only once, so a second Loaded event reuses it instead of
                // replacing it.
                if (cef_lesson == null)
                {
                    cef_lesson = new DSCEFControl();
                    cef_lesson.URL = strURL;
                }
                // A fixed starting size; the next Window_SizeChanged resizes the control to the
                // window's actual size.
                cef_lesson.Width = 1200;
                cef_lesson.Height = 645;
                root_lesson.Children.Add(cef_lesson);
            }
            catch (Exception ex)
            {
                // Any failure while setting up is logged, and the window stays open without a
                // browser.
                InfoLog.write("启动进程出错:" + ex.Message, true);
            }
        }


     
   

        private void Cef_lesson_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
           
        }



   

      

        #region 按钮操作

        private void btn_view_Click(object sender, RoutedEventArgs e)
        {
           

           
        }

        private void zy_view_Click(object sender, RoutedEventArgs e)
        {
        } 

        private void dt_view_Click(object sender, RoutedEventArgs e)
        {

        }


        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {            
         

        }
        //离开
        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
           

        }

        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           



            
        }

        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
          
           
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // Unlike Close_Btn_Click, this close path logs an exception instead of letting it
            // escape.
            try
            {
               this.Close();
          
            }
            catch (Exception ex)
            {
                InfoLog.write("toolBoxFun_MouseLeftButtonDown出错:" + ex.Message, true);
            }
        }
      

        #endregion

        private void AddinButton_Click(object sender, RoutedEventArgs e)
        {
            
        }

        public IntPtr Handle { get; private set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Below 40 units of window height the container keeps its old height; above it, 77
                // units are reserved, e.g. a 720-high window leaves 643 for the page.
                if (this.ActualHeight > 40)
                {
                    root_lesson.Height = (this.ActualHeight - 77);
                }
                root_lesson.Width = this.ActualWidth ;
                // SizeChanged may run before Window_Loaded has created the browser, so the control
                // is resized only once it exists.
                if (cef_lesson != null)
                {
                    cef_lesson.Height = this.ActualHeight-77;
                    cef_lesson.Width = this.ActualWidth;
                }
               
            }
            catch (Exception ex)
            {
                InfoLog.write("PerViewWindow_StateChanged出错:" + ex.Message, true);
                return;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
           
        }
        #region 窗口按钮

        private void dp_zoom_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int count = e.ClickCount;
        }
       
        private void uczoom_SetZoomValue(string value)
        {
            try
            {
                double s = Convert.ToDouble(value);
                string strProc = "";
                double zoomLevel;
                if (s < 1)
                {
                    zoomLevel = s - 2;
                    if (s == 0)
                    {
                        strProc = "50%";
                    }
                    
                }
                else
                {
                    zoomLevel = (s - 1);
                    if (s == 1)
                    {
                        strProc = "100%";                                         
                    }
                    else if (s == 2)
                    {
                        strProc = "150%";                       
                    }
                    else if (s == 3)
                    {
                        strProc = "200%";
                    }
                    else if (s == 4)
                    {
                        strProc = "250%";
                    }
                    else if (s == 5)
                    {
                        strProc = "300%";
                    }     
                }
                if (!string.IsNullOrEmpty(strProc))
                {
                    // Dispatcher.Invoke runs the label update on the UI thread, so this method
                    // also works when called from another thread.
                    percent.Dispatcher.Invoke(new Action(() => { percent.Content = strProc; }));
                }
                cef_lesson.Zoom(zoomLevel);
            }
            catch (Exception ex)
            {
                InfoLog.write("uczoom_SetZoomValue出错:" + ex.Message, true);
                return;
            }
        }

        private void Max_Btn_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                // Swaps the maximize icon for the restore icon so the button shows the action the
                // next click will take.
                m_maxpath.Visibility = System.Windows.Visibility.Collapsed;
                m_restorepath.Visibility = System.Windows.Visibility.Visible;
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(this.Handle);
                // MaxHeight is capped at the monitor's working-area height divided by s_scale
                // before maximizing, so the window is limited to that height rather than the whole
                // screen.
                this.MaxHeight = screen.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                this.WindowState = WindowState.Maximized;
            }
            else if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                m_maxpath.Visibility = System.Windows.Visibility.Visible;
                m_restorepath.Visibility = System.Windows.Visibility.Collapsed;
                this.WindowState = WindowState.Normal;
            }
            // Forces layout to run now so the new state and size take effect at once.
            UpdateLayout();
        }
        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Min_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 双击最大化预览窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int count = e.ClickCount;
            // A double click toggles maximized and normal exactly as Max_Btn_Click does; a single
            // press drags the window instead.
            if (count == 2)
            {
                if (this.WindowState == System.Windows.WindowState.Normal)
                {
                    m_maxpath.Visibility = System.Windows.Visibility.Collapsed;
                    m_restorepath.Visibility = System.Windows.Visibility.Visible;
                    System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(this.Handle);
                    this.MaxHeight = screen.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                    this.WindowState = WindowState.Maximized;
                }
                else if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    m_maxpath.Visibility = System.Windows.Visibility.Visible;
                    m_restorepath.Visibility = System.Windows.Visibility.Collapsed;
                    this.WindowState = WindowState.Normal;
                }
                UpdateLayout();
            }
            else
            {
                // DragMove needs the left button still down, and it runs only in the normal state
                // so a maximized window is not moved.
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    if (this.WindowState == System.Windows.WindowState.Normal)
                    {
                        this.DragMove();
                    }
                }
            }
        }

        private void DockPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void dp_zoom_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a single-click release opens the zoom popup, so the second release of a double
            // click does not open it again.
            if (e.ClickCount == 1) {
                this.popup_zoom.IsOpen = true;
            }
        }

        #endregion

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
