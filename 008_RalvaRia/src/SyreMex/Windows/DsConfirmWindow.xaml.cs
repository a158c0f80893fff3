/*
 * Asks a yes/no question and exposes the answer through Sure, which stays false until the confirm
 * button is clicked. Both buttons hide the window rather than closing it, so the instance stays
 * usable and Sure can be read afterwards. Only confirm also returns focus to the main window when
 * that window is visible.
 */
using RalvaRia.ObteRix;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// DsConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DsConfirmWindow : Window
    {
        private bool m_sure { get; set; }
        public bool Sure { get { return m_sure; } }
        public double _width;
        public double _height;


        public DsConfirmWindow(string text, string title,string option="")
        {
            InitializeComponent();
            
            try
            {
                m_title.Content = title;
                m_textblock.Text = text;
                // option must be exactly two comma-separated labels. "Yes,No" sets confirm to
                // "Yes" and cancel to "No", while "A,B,C" or "Yes" keeps the XAML defaults. A null
                // option passes this test and makes Split throw, which is logged and skips setting
                // Title.
                if (option !="")
                {


                    string[] strs = option.Split(',');
                    if (strs.Length ==2)
                    {
                        m_surebtn.Content = strs[0];
                        m_cancel.Content =strs[1];
                    }
                }
                this.Title = title;
            }
            catch (System.Exception ex)
            {
                InfoLog.write("DsAlertWindow()初始化失败,原因如下" + ex.Message, true);
            }
        }

        private void OnClick_Surebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_sure = true;
                this.Hide();
                if (Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null && Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Visibility == Visibility.Visible)
                {
                    WindowsAPI.Win32APIS.SetFocus(Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Handle);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_Surebtn()" + ex.Message, true);
            }
        }

        private void Onclick_Cancelbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_sure = false;
                 this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("Onclick_Cancelbtn()" + ex.Message, true);
            }
        }
    }
}
