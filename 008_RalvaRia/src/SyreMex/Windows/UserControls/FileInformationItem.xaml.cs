/*
 * Shows a file entry as an icon and a name. Both are set once in the constructor, and the control
 * offers no way to change them.
 */
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    ///FileInformationItem.xaml 的交互逻辑
    /// </summary>
    public partial class FileInformationItem : UserControl
    {
        public FileInformationItem(System.Windows.Media.ImageSource image,string str)
        {
            InitializeComponent();
            m_fileimage.Source = image;
            m_filename.Text = str;
        }
    }
}
