/*
 * Code-behind for a user control whose only logic is building its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// HomePageControl.xaml 的交互逻辑
    /// </summary>
    public partial class HomePageControl : System.Windows.Controls.UserControl
    {
        public HomePageControl()
        {
            InitializeComponent();
        }
    }
}
