/*
 * Handles the return and add-courseware buttons on a control hosted in a
 * WindowOpenForAddCourseware, which it reaches through its own Tag. Both handlers reparent that
 * window's native handle to the desktop, close the window, and then show or hide
 * PelleMexWindow.wd_handle depending on whether the current type is PPT. The add handler first
 * maps the clicked button's Tag to a ControlType and stores it in both static type fields on
 * PelleMexWindow. After closing the window, it calls CourseWareAPI on the window's
 * MainWindowObject. Any exception is written to InfoLog and not rethrown.
 */
using System;
using System.Runtime.InteropServices;
using RalvaRia.Enumeration;
using RalvaRia.PelleMex.DSPLWindow;
using System.Windows;
using System.Windows.Controls;
using RalvaRia.PelleMex;
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;

namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// AddCoursewareControl.xaml 的交互逻辑
    /// </summary>
    public partial class AddCoursewareControl : System.Windows.Controls.UserControl
    {
        /// <summary>  
        /// 将指定窗口置于屏幕最前,即使该应用程序不处于活动状态  
        /// </summary>  
        /// <param name="hWnd">需要置于最前的窗口,窗口句柄</param>  
        /// <returns>成功时返回非零值，失败为零</returns>  
        [DllImport("user32.dll", EntryPoint = "BringWindowToTop")]
        public static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll")]
        private static extern int SetParent(IntPtr hWndChild, IntPtr hWndParent);

       [DllImport("user32.dll", SetLastError = true)]
        static extern int ShowWindow(IntPtr hWnd, uint nCmdShow);
        public bool wd_Flag;
        public AddCoursewareControl()
        {
            InitializeComponent();
        }

        //点击返回
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If Tag is not a WindowOpenForAddCourseware, wind is null, the next line throws,
                // and the catch block logs the error.
                WindowOpenForAddCourseware wind = this.Tag as WindowOpenForAddCourseware;
                // The host's native window is moved under the desktop window before Close, so it
                // is detached from this window when the host closes.
                SetParent(wind.Handle_Ptr, GetDesktopWindow());
                wind.Close();

                // A value of 1 (SW_SHOWNORMAL) shows the main document window for PPT, and 0
                // (SW_HIDE) hides it for every other type.
                if (PelleMexWindow.cur_type == ControlType.PPT)
                {
                    ShowWindow(PelleMexWindow.wd_handle, 1);
                }
                else
                {
                    ShowWindow(PelleMexWindow.wd_handle, 0);
                }
            } catch (Exception ex)
            {
                InfoLog.write("PrepareLessonsWindow Close 79:" + ex.Message, true);
            }
        }

        private void AddCourse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                // The PPT default is always overwritten by one of the three branches below.
                ControlType type =ControlType.PPT;
                // Tag "0" selects PPT and "2" selects Word; any other tag, such as "1", falls
                // through to CEF, and a null Tag throws into the catch block.
                if (btn.Tag.Equals("0"))
                {
                    PelleMexWindow.cur_type = ControlType.PPT;
                    PelleMexWindow.type =ControlType.PPT;
                    type = ControlType.PPT;
                }
                else if (btn.Tag.Equals("2"))
                {
                    PelleMexWindow.cur_type = ControlType.Word;
                    PelleMexWindow.type =ControlType.Word;
                    type = ControlType.Word;
                }
                else 
                {
                    PelleMexWindow.cur_type = ControlType.CEF;
                    PelleMexWindow.type =ControlType.CEF;
                    type = ControlType.CEF;
                }
               
                WindowOpenForAddCourseware wind = this.Tag as WindowOpenForAddCourseware;
                SetParent(wind.Handle_Ptr, GetDesktopWindow());
                wind.Close();

                // cur_type was just set above, so for a "0" button the main window is shown, and
                // for every other button it is hidden.
                if (PelleMexWindow.cur_type == ControlType.PPT)
                {
                    ShowWindow(PelleMexWindow.wd_handle, 1);
                }
                else
                {
                    ShowWindow(PelleMexWindow.wd_handle, 0);
                }

                // This runs after Close, through the MainWindowObject reference still held by
                // wind, with the type chosen above.
                wind.MainWindowObject.CourseWareAPI(type,false,"",true);
            }
            catch (Exception ex)
            {
                InfoLog.write("AddCoursewareControl 128:" + ex.Message, true);
            }
        }
    }
}
