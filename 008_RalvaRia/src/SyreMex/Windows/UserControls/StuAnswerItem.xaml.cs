/*
 * Wraps a label that shows one answer text; reading the text calls ToString on the label content,
 * so the content must be non-null.
 */
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
	/// <summary>
	/// StuAnswerItem.xaml 的交互逻辑
	/// </summary>
	public partial class StuAnswerItem : UserControl
	{
        public string StuAnsLabText
        { 
            get { return m_stufirstanslab.Content.ToString(); }
            set { m_stufirstanslab.Content = value; }
        }
		public StuAnswerItem()
		{
			this.InitializeComponent();
		}
	}
}
