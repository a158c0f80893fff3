/*
 * Code-behind for a WPF window whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// countDownSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CountDownSetWindow : Window
    {
        public CountDownSetWindow()
        {
            InitializeComponent();
        }
    }
}
