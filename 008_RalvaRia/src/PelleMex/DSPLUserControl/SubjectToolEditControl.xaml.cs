/*
 * Closes the SubjectToolEditWindow that hosts this control, restores the previous window, and
 * carries a Url string. On click it reads the window from Tag, gives its native handle the desktop
 * as parent, and closes it. It then shows the window whose handle PelleMexWindow keeps if the
 * current type is PPT and hides it otherwise. Exceptions are logged, not thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.Enumeration;
using RalvaRia.ObteRix;

namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// SubjectToolEditControl.xaml 的交互逻辑
    /// </summary>
    public partial class SubjectToolEditControl : System.Windows.Controls.UserControl
    {
        public bool wd_Flag = false;

        public SubjectToolEditControl()
        {
            InitializeComponent();
            // Url starts empty rather than null.
            url = "";
        }

        [DllImport("user32.dll")]
        public static extern bool BringWindowToTop(IntPtr hWnd);//把指定窗体放在Z-Order顶部

        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        private static extern int SetParent(IntPtr hWndChild, IntPtr hWndParent);//设置窗体的父子关系

        [DllImport("user32.dll")]
        static extern int ShowWindow(IntPtr hWnd, uint nCmdShow);//控制窗体显示

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag must hold the SubjectToolEditWindow, since any other value makes the cast
                // null and the exception from the next line is logged.
                DSPLWindow.SubjectToolEditWindow windowOpen = this.Tag as DSPLWindow.SubjectToolEditWindow;
                IntPtr ParentHandle = GetDesktopWindow();//get parent window handle
                SetParent(windowOpen.Handle_Ptr, ParentHandle);//Restore the parent of this program by the desktop handle
                windowOpen.Close();
                #region 还原前一个窗口
                if (PelleMexWindow.cur_type == ControlType.PPT)
                {
                    // ShowWindow with 1 shows the window normally, and 0 hides it.
                    ShowWindow(PelleMexWindow.wd_handle, 1);
                }
                else {
                    ShowWindow(PelleMexWindow.wd_handle, 0);
                }

                #endregion
            }
            catch (Exception ex)
            {
                InfoLog.write("SubjectToolEditControl Button_Click:" + ex.Message, true);
            }   
        }

        string url;

        /// <summary>
        /// Only stores the string, and setting it changes nothing else in this control.
        /// </summary>
        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }


    }
}
