/*
 * Shows one student as a button whose content is the name, and exposes both the name and the
 * button to owning code.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// VoteStuItem.xaml 的交互逻辑
    /// </summary>
    public partial class VoteStuItem : UserControl
    {
        public string StuName {
            // Reads back whatever Content holds, converted to text with ToString.
            get { return m_stunamebtn.Content.ToString(); }
            set { m_stunamebtn.Content = value; }
        }

        public Button StuBtn
        {
            get { return m_stunamebtn; }
            set { m_stunamebtn = value; }
        }
        public VoteStuItem()
        {
            InitializeComponent();
        }
    }
}
