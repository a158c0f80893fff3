/*
 * A draggable dialog that shows text assigned through Memo and closes when its confirm button is
 * clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia.Login
{
    /// <summary>
    /// UpdateLogWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateLogWindow : Window
    {
        private string memo = "";
        public UpdateLogWindow()
        {
            InitializeComponent();
        }

        public string Memo
        {
            get { return memo; }
            set
            {
                memo = value;
                // Invoke runs the text box update on the window's UI thread and waits for it, so
                // Memo can be set from another thread.
                this.Dispatcher.Invoke(() =>
                {
                    m_memo.Text = memo;
                });
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is down, which this handler ensures.
            this.DragMove();
        }

        private void OnClickSureBtn(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
