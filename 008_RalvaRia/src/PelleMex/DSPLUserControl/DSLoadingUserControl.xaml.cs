/*
 * Code-behind for a WPF user control whose only logic is the constructor loading the layout
 * declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// DSLoadingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DSLoadingUserControl : UserControl
    {
        public DSLoadingUserControl()   
        {
            // Named elements from the XAML are connected here, so they are unusable before this
            // call.
            InitializeComponent();
        }

       

    }
}
