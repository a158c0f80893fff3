/*
 * A WPF window built from its XAML markup, whose back button simply closes it.
 */
using System.Windows;

namespace RalvaRia.DSIdealSchool
{
    /// <summary>
    /// DSIdealSchoolView.xaml 的交互逻辑
    /// </summary>
    public partial class DSIdealSchoolView : Window
    {
        public DSIdealSchoolView()
        {
            InitializeComponent();
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
