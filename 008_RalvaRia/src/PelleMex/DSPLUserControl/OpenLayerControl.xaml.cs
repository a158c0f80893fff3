using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// OpenLayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class OpenLayerControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// No logic of its own; its XAML holds only an empty grid.
        /// </summary>
        public OpenLayerControl()
        {
            InitializeComponent();
        }
    }
}
