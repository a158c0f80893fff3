/*
 * A confirmation dialog that shows a title and a message and records which of its two buttons was
 * pressed. Each button sets Sure and then hides the window instead of closing it. Errors during
 * setup or while handling a click are written to the log with their own error codes and are not
 * rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UpdateModule
{
    /// <summary>
    /// DsConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DsConfirmWindow : Window
    {
        private bool m_sure = false;
        public bool Sure { get { return m_sure; } }
        public double _width;
        public double _height;
        public DsConfirmWindow(String text, String title, String option = "")
        {
            InitializeComponent();
            try
            {
                m_title.Content = title;
                m_textblock.Text = text;
                // Only this exact option string replaces both button captions; any other value
                // keeps the captions defined in the markup.
                if (option == "确定取消")
                {
                    m_surebtn.Content = "确定";
                    m_cancel.Content = "取消";
                }
                // The window title is set as well, so the taskbar entry shows the same text as the
                // dialog's title label.
                this.Title = title;//增加任务栏标识
            }
            catch (Exception ex)
            {
                InfoLog.write("DSST_ERROR_1201" + ex.Message);
            }
        }

        private void OnClick_Surebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_sure = true;
                this.Hide();
            }
            catch(Exception ex)
            {
                InfoLog.write("DSST_ERROR_1202" + ex.Message);
            }
           
        }

        private void Onclick_Cancelbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sure is set back to false here, so a cancel after an earlier confirm on the same
                // hidden instance reports false.
                m_sure = false;
                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("DSST_ERROR_1203" + ex.Message);
            }
        }
    }
}
