/*
 * Code-behind for a WPF window whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// WaitingBox.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingBox : Window
    {
        public WaitingBox()
        {
            this.InitializeComponent();
        }
    }
}
