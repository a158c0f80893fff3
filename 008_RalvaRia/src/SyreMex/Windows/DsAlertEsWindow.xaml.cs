/*
 * Shows an alert with a message, a confirm button and a cancel button, and records in strFlag how
 * it was dismissed: "1" for the confirm button or Enter, "2" for cancel, "3" for the close button.
 * The constructor fills the XAML-defined controls and hooks the Loaded and PreviewKeyDown events.
 * Loaded stores the native window handle in the static hwnd, which all instances share, so it
 * holds the handle of the most recently loaded window. After the confirm button closes the window,
 * keyboard focus goes back to the main window held by ManageWindows when that window is visible.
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
    /// DsAlertEsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DsAlertEsWindow : Window
    {

        public string strContent = "";
        public string strTitle = "";
        public string strBtntext = "";
        public string strBtntext1 = "";
        /// <summary>
        /// Starts at "1", so a window closed by any path that does not set the flag reports the
        /// same result as confirm.
        /// </summary>
        public string strFlag = "1";
        public double _width;
        public double _height;

        public static IntPtr hwnd = IntPtr.Zero;
        public DsAlertEsWindow(string title, string text, string btntext = "确定", string btntext1 = "取消")
        {
            InitializeComponent();
            
            try
            {
                m_surebtn.Content = btntext;
                m_title.Content = title;
                m_textblock.Text = text;
                this.Title = title;

                m_cancelbtn.Content = btntext1;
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
                // Every key is marked handled before it is checked, so no key press reaches the
                // buttons or other controls in the window, and only Enter while visible has an
                // effect.
                e.Handled = true;
                if ((e.Key == Key.Return) && this.Visibility == Visibility.Visible)
                {

                    strFlag = "1";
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
               
                    strFlag = "1";
                
                this.Close();
                // Runs after Close so the main window can take focus back once the alert is gone.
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

        }

        private void m_cancelbtn_Click(object sender, RoutedEventArgs e)
        {
            strFlag = "2";
            this.Close();

        }

        private void m_closebtn_Click(object sender, RoutedEventArgs e)
        {
            strFlag = "3";
            this.Close();

        }
    }
}
