/*
 * Code-behind for a text box with a clear image. The image is visible only while the text is
 * non-empty. Clicking it empties the box and returns focus to it, and hovering over it switches
 * the cursor to a hand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LessonPreparationToolAddIn.View.Login.CustomUserControl
{
    /// <summary>
    /// RadisTextBoxUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class RadisTextBoxUserControl
    {
        private string text;
        public RadisTextBoxUserControl()
        {
            InitializeComponent();
        }

        public string Text
        {
            get
            {
                // Reads the box directly; the text field is only written, never read.
                return m_contentBox.Text;
            }
            set
            {
                text = value;
                m_contentBox.Text = value;
            }
        }

        // 鼠标过去以后变成手状
        private void m_del_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        // 鼠标过去以后变回原来
        private void m_del_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Setting empty text raises TextChanged, which collapses the clear image.
            m_contentBox.Text = "";
            m_contentBox.Focus();
        }

        private void m_contentBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty string collapses the clear image, and anything else shows it.
            if ((sender as TextBox).Text == "")
            {
                m_del.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                m_del.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
