/*
 * Closes a window that hosts this control and restores the previous one. On click it reads the
 * WindowOpen stored in Tag, gives that window's native handle the desktop as parent, and closes
 * it. It then shows or hides the window whose handle PelleMexWindow keeps, depending on whether
 * its current type is PPT. Exceptions are logged, not thrown.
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
    /// SLearningSegmentsControl.xaml 的交互逻辑
    /// </summary>
    public partial class SLearningSegmentsControl : System.Windows.Controls.UserControl
    {
        public bool wd_Flag = false;


        public SLearningSegmentsControl()
        {
            InitializeComponent();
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
                // Tag must hold the WindowOpen, since otherwise the cast yields null and the next
                // line throws, which ends up in the log.
                DSPLWindow.WindowOpen windowOpen = this.Tag as DSPLWindow.WindowOpen;
                IntPtr ParentHandle = GetDesktopWindow();//get parent window handle
                SetParent(windowOpen.Handle_Ptr, ParentHandle);//Restore the parent of this program by the desktop handle
                windowOpen.Close();
                #region 还原前一个窗口
                if (PelleMexWindow.cur_type == ControlType.PPT)
                {
                    // In ShowWindow, 1 shows the window normally and 0 hides it, so the previous
                    // window is visible again only for PPT.
                    ShowWindow(PelleMexWindow.wd_handle, 1);
                }
                else
                {
                    ShowWindow(PelleMexWindow.wd_handle, 0);
                }

                #endregion
            }
            catch (Exception ex)
            {
                InfoLog.write("SLearningSegmentsControl Button_Click:" + ex.Message, true);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
