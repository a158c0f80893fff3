/*
 * Builds the control's XAML-defined content in the constructor; the code here adds no state or
 * behaviour of its own.
 */
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// ChangeBackGroundUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeBackGroundUserControl : UserControl
    {
        public ChangeBackGroundUserControl()
        {
            InitializeComponent();
        }
    }
}
