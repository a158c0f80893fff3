/*
 * Shows web pages in an embedded browser control inside a draggable window. On first load the
 * window builds one browser from strURL and puts it in sp_broswer, so strURL must be set before
 * the window loads, and LoadUrl only works after that. Closing the window is turned into hiding it
 * after blanking the page, so the same window and browser can be shown again. MaxInitial resizes
 * the window to the work area values, which a caller must fill first.
 */
using CefSharp;
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;

namespace RalvaRia.CalteLor
{
    /// <summary>
    /// HelpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HelpWindow : Window
    {
        #region 声明变量
        // 记录窗口正常尺寸之前的位置, 以便今后用户还原之
        Rect rcnormal;
        // 获得显示器的尺寸, 这样窗口最大化的时候就不会覆盖任务条了
        public double s_workareaw;
        public double s_workareah;
        public double s_workareatop;
        public double s_workarealef;
        /// <summary>
        /// Normal size that MaxInitial records into rcnormal; the constructor sets it to 1200 by
        /// 720.
        /// </summary>
        public double _width;
        public double _height;
        /// <summary>
        /// Kept apart from WindowState and starts as Normal, its zero value; MaxInitial acts only
        /// while it is Normal, and the shown code never sets it back.
        /// </summary>
        public WindowState state;
        /// <summary>
        /// Stays null until Window_Loaded runs, so LoadUrl called before then does nothing.
        /// </summary>
        DSCEFControl lession_broswer;
        /// <summary>
        /// Read only once, when the browser is built on first load; later changes need LoadUrl to
        /// take effect.
        /// </summary>
        public string strURL;
        #endregion

        #region 构造函数
        public HelpWindow()
        {
            _width = 1200;
            _height = 720;
            this.strURL = "";      //网址传入需要完整的，包括http
            InitializeComponent();
        }
        #endregion

        #region 页面最大化、还原
        //最大化
        private void MaxInitial(double left, double top)
        {
            {
                try
                {
                    if (state == WindowState.Normal)
                    {
                        state = WindowState.Maximized;
                        // Stores the given position with the fixed normal size, e.g. left 100 and
                        // top 50 give a rect of 100, 50, 1200, 720.
                        rcnormal = new Rect(left, top, _width, _height); ;
                        // These fields are zero unless a caller sets them, and zero values would
                        // give the window no size.
                        this.Left = this.s_workarealef;
                        this.Top = this.s_workareatop;
                        this.Width = this.s_workareaw;
                        this.Height = this.s_workareah;
                        sp_broswer.Width= this.Width;
                        sp_broswer.Height = this.Height;
                        this.MaxHeight = s_workareah;
                        this.WindowState = WindowState.Maximized;
                    }

                    this.UpdateLayout();
                }
                catch (Exception e)
                {
                    InfoLog.write("maxInitial() =" + e.Message, true);
                }
            }
            this.UpdateLayout();
        }
        #endregion

        #region 窗口初始化
        private void Window_Loaded(object sender, RoutedEventArgs e) 
        {
            if (lession_broswer == null)
            {
                // The null check means later Loaded events, such as after the window is shown
                // again, reuse the browser instead of adding another one.
                this.sp_broswer.Children.Clear();
                lession_broswer = new DSCEFControl();
                lession_broswer.URL = strURL;
                // Fixed size that does not follow the window's size.
                lession_broswer.Width = 458;
                lession_broswer.Height = 455;
                this.sp_broswer.Children.Add(lession_broswer);
            }

        }

        public void LoadUrl(String url) 
        {
            if (lession_broswer != null)
            {
                lession_broswer.LoadURL(url);
            }
        }
        #endregion

        #region 关闭事件
        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("btn_close_Click() =" + ex.Message, true);
            }
        }
        #endregion

        #region 拖动
        /// <summary>
        /// 鼠标拖动窗口事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// 窗口释放事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 关闭网页
            lession_broswer.LoadURL("about:blank");
            // Cancelling and hiding keeps the window object and its browser alive, so callers can
            // show it again.
            e.Cancel =true;
            this.Visibility = Visibility.Hidden;
        }

        private void sp_broswer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged from the browser panel as well as from the dock panel.
            this.DragMove();
        }
        #endregion


    }
}
