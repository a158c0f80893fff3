/*
 * Code-behind for a WPF user control whose content is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace LessonPreparationToolAddIn.View.WpfView
{
    /// <summary>
    /// DSLoadingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DSLoadingUserControl : UserControl
    {
        public DSLoadingUserControl()
        {
            // Builds the control's elements from its XAML; must run first.
            InitializeComponent();
        }
    }
}
