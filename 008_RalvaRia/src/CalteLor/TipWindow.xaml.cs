using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Input;

namespace RalvaRia.CalteLor
{
    /// <summary>
    /// TipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TipWindow : System.Windows.Window, System.IDisposable
    {
        /// <summary>
        /// The parameterless constructor leaves tb empty; use the string overload to show a prompt.
        /// </summary>
        public TipWindow()
        {
            InitializeComponent();
        }

        public TipWindow(string title)
        {
            InitializeComponent();
            // tb exists only after InitializeComponent, so this assignment must follow it.
            this.tb.Text = title;
        }

        private void SureButtonClick(object sender, RoutedEventArgs e)
        {
            // Yes and confirm share this handler, so the caller cannot tell which was clicked; only
            // this button sets a positive dialog result.
            try
            {
                this.DialogResult = true;
            }
            catch (System.InvalidOperationException)
            {
                // A window opened with Show() has no dialog result.
            }
            this.Close();
            this.Dispose();
        }

        private void DenyButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
            this.Dispose();
        }

        #region 按钮鼠标事件
        private void ButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion
        public void Dispose()
        {
            // Dispose only suppresses finalization and releases nothing.
            System.GC.SuppressFinalize(this);
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            this.Dispose();
        }

        #region 窗体button鼠标事件
        private void ButtonMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void ButtonMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        #endregion
    }
}
