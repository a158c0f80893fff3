/*
 * Shows a contact window owned by the application's main window when one exists. It can be dragged
 * with the left mouse button, shows a hand cursor over its Grid, and closes from its close button,
 * logging any error.
 */
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia.Login
{
    /// <summary>
    /// ContactUs.xaml 的交互逻辑
    /// </summary>
    public partial class ContactUs : Window
    {
        public ContactUs()
        {
            InitializeComponent();
            // Setting Owner keeps this window above the main window and minimizes it along with
            // it; any failure is ignored so the window still opens unowned.
            try
            {
                if (StaticVariableWindow.app_platform.MainWindow != null)
                    this.Owner = StaticVariableWindow.app_platform.MainWindow;
            }
            catch (Exception) { }
        }

        #region 窗口拖动、关闭

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            { 
                InfoLog.write("btn_close_Click 报错:" + ex.Message, true);
            }
            
        }
        #endregion

    }
}
