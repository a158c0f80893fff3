/*
 * Asks the user about an update. Clicking a button passes that button's Tag text to any
 * UpdateEventHandler subscribers and then closes the window. The close button only closes the
 * window. Errors are logged through InfoLog rather than thrown.
 */
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.Login
{
    /// <summary>
    /// AskUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AskUpdateWindow : Window
    {
        public delegate void UpdateEvent(string type);
        public event UpdateEvent UpdateEventHandler;

        public AskUpdateWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (UpdateEventHandler != null)
                {
                    // Every button wired to Button_Click needs a Tag; a null Tag throws here, the
                    // exception is logged and the window stays open.
                    UpdateEventHandler(btn.Tag.ToString());
                }
                this.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("Button_Click 报错:" + ex.Message + " || 堆栈:" + ex.StackTrace, true);
            }
        }

        private void OnClick_CloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("Button_Click 报错:" + ex.Message + " || 堆栈:" + ex.StackTrace, true);
            }
        }
    }
}
