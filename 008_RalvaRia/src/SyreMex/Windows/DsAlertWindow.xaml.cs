/*
 * Shows a one-button alert with a title and a message and keeps no result value; it closes on the
 * button, on Enter, or on a size change. The constructor sets the control texts and hooks two
 * events. Loaded stores the native handle in the static hwnd, which all instances share.
 * PreviewKeyDown swallows every key and closes the window on Enter while it is visible. Closing
 * through the button then gives keyboard focus back to the main window from ManageWindows if that
 * window exists and is visible.
 */
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// DsAlertWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DsAlertWindow : Window
    {
        public double _width;
        public double _height;

        public static IntPtr hwnd = IntPtr.Zero;
        public DsAlertWindow(string title, string text, string btntext = "确定")
        {
            // Runs outside the try, so a failure to build the XAML tree goes to the caller instead
            // of being logged.
            InitializeComponent();
            
            try
            {
                m_surebtn.Content = btntext;
                m_title.Content = title;
                m_textblock.Text = text;
                this.Title = title;
                this.Loaded += DsAlertWindow_Loaded;
                this.PreviewKeyDown += new KeyEventHandler(OnPreviewKeyUp_DsAlertWindow);
            }
            catch (System.Exception ex)
            {
                InfoLog.write("DsAlertWindow()初始化失败,原因如下" + ex.Message, true);
            }
        }


        private void DsAlertWindow_Loaded(object sender, RoutedEventArgs e)
        {
            hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
        }


        #region --按键隐藏窗口--
        void OnPreviewKeyUp_DsAlertWindow(object sender, KeyEventArgs e)
        {
            try
            {
                e.Handled = true;
                if ((e.Key == Key.Return) && this.Visibility == Visibility.Visible)
                {

                    this.Close();

                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("OnPreviewKeyUp_DsAlertWindow()初始化失败,原因如下" + ex.Message, true);
            }
        }
        #endregion

        private void OnClickSureBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
                // Returns before touching the main window when the manager instance has not been
                // set.
                if (Tool.CommonTools.ManageWindows.m_staticmanagewindows == null) { return; }
                if (Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null && Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Visibility == Visibility.Visible)
                {
                    Win32APIS.SetFocus(Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Handle);
                }
               
            }
            catch (System.Exception ex)
            {
                InfoLog.write("OnClickSureBtn()初始化失败,原因如下" + ex.Message, true);
            }


        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Closes the window on any size change this handler receives, and a failure is
                // only logged.
                this.Close();
            }
            catch (System.Exception ex)
            {
                InfoLog.write("OnSizeChanged失败,原因如下" + ex.Message, true);
            }
        }

    }
}
