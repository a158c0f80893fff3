/*
 * Code-behind for a WPF wait panel whose close button closes the WaitForm assigned to ParentForm.
 */
using System.Windows;
using System.Windows.Controls;

namespace ToolBrowser.DSUserControl
{
    /// <summary>
    /// WaitControl.xaml 的交互逻辑
    /// </summary>
    public partial class WaitControl : UserControl
    {
        public WaitControl()
        {
            InitializeComponent();
        }

        private ToolBrowser.CommanForm.WaitForm dw;
        public ToolBrowser.CommanForm.WaitForm ParentForm
        {
            get => dw;
            internal set => dw = value;
        }
        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            // ParentForm must be set before a click, or this throws.
            this.ParentForm.Close();
        }
    }
}
