/*
 * A window whose only behavior is loading its XAML layout; it has no fields, handlers or
 * properties of its own.
 */
using RalvaRia.ObteRix;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// SelSectionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelSectionWindow : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SelSectionWindow()
        {
            InitializeComponent();
        }
    }
}
