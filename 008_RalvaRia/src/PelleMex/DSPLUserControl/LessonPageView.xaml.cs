/*
 * Hosts a CEF browser control that shows a lesson page inside a WindowOpenForAddCourseware. The
 * constructor sets the start URL and subscribes to load completion. After each load, the script
 * stored in strJS runs; strJS starts empty, so the caller has to set it. strTitle is copied into
 * the title label on Loaded, so it must be set before the control loads. The close button swaps
 * its icon on hover and press, and clicking it reparents the host window to the desktop and closes
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RalvaRia.CalteLor;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;

namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// LessonPageView.xaml 的交互逻辑
    /// </summary>
    public partial class LessonPageView : UserControl
    {
        public string strURL;
        public string strJS;
        public string strTitle;
        public LessonPageView(string url)
        {
            InitializeComponent();
            this.strURL = "";
            this.strJS = "";
            this.strTitle = "";
            // The URL is assigned before the OnLoadEnd handler is attached.
            cef_lesson.URL = url;
            cef_lesson.OnLoadEnd += new DSCEFControl.DOnLoadEnd(Cef_lesson_OnLoadEnd);
        }

        /// <summary>
        /// This runs on every OnLoadEnd raised by cef_lesson, including loads started by loadURL,
        /// so strJS is executed again after each one. Failures are only logged.
        /// </summary>
        private void Cef_lesson_OnLoadEnd(object browserControl, CefSharp.FrameLoadEndEventArgs frameLoadEndArgs)
        {
            try
            {
                cef_lesson.ExecuteJavascript(strJS);
            }
            catch (Exception ex)
            {
                InfoLog.write("LessonPageView 269:" + ex.Message, true);
            }
        }
        public void loadURL(string URL)
        {
            cef_lesson.LoadURL(URL);
        }

        private void btn_view_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void zy_view_Click(object sender, RoutedEventArgs e)
        {

        }

        private void dt_view_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The icon paths are relative. Entering the image shows 关闭.png, leaving it or pressing
        /// shows 关闭2.png, and releasing shows 关闭1.png.
        /// </summary>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
             img_close.Source = new BitmapImage(new Uri(@"..\..\Resources\blackboard\chalkboard_ctrl\关闭.png", UriKind.Relative)); ;
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
             img_close.Source = new BitmapImage(new Uri(@"..\..\Resources\blackboard\chalkboard_ctrl\关闭2.png", UriKind.Relative)); ;
        }

        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
             img_close.Source = new BitmapImage(new Uri(@"..\..\Resources\blackboard\chalkboard_ctrl\关闭2.png", UriKind.Relative)); ;
        }

        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
             img_close.Source = new BitmapImage(new Uri(@"..\..\Resources\blackboard\chalkboard_ctrl\关闭1.png", UriKind.Relative)); ;
        }

        //关闭预备课件窗口
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A Tag that is not the host window leaves wind null, and the resulting exception
                // is caught and logged below.
                WindowOpenForAddCourseware wind = this.Tag as WindowOpenForAddCourseware;
                Win32APIS.SetParent(wind.Handle_Ptr, Win32APIS.GetDesktopWindow());
                wind.Close();
            } catch (Exception ex)
            {
                InfoLog.write("LessonPageView 169:" + ex.Message, true);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.lab_title.Content = this.strTitle;
        }
    }
}
