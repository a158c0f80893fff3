/*
 * Code-behind for a username field that works like the password control: it has a watermark, a
 * clear image, and an Enable switch that masks left clicks and tints the border. Clicking the
 * clear image also raises ClearAllTextHandler after emptying and focusing the box. The Text setter
 * puts the caret after the last character.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace LessonPreparationToolAddIn.View.Login.CustomUserControl
{
    /// <summary>
    /// UserNameUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserNameUserControl
    {
        private SolidColorBrush disenable_color = new SolidColorBrush(Color.FromArgb(204, 242, 242, 244));
        private SolidColorBrush enable_color = new SolidColorBrush(Color.FromArgb(0, 242, 242, 244));
        
        public delegate void ClearAllText();
        /// <summary>
        /// Raised only from Image_MouseDown, after the box has been cleared and focused.
        /// </summary>
        public event ClearAllText ClearAllTextHandler;

        //控件是否具有用户交互性
        private bool m_bMask = false;
        public string Text
        {
            get
            {
                return m_contentBox.Text;
            }
            set
            {
                text = value;
                m_contentBox.Text = value;

                try
                {
                    // Puts the caret at the end after a set. For example, "teacher01" gives
                    // SelectionStart 9. Any exception is ignored.
                    m_contentBox.SelectionStart = m_contentBox.Text.Length;
                }
                catch (System.Exception)
                {

                }
            }
        }

        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
                m_contentBox.Focusable = value;
                // The same rule as in the password control: clicks are swallowed while the control
                // is disabled.
                m_bMask = !enable;
                if (enable)
                {
                    m_bor.Background = enable_color;
                }
                else
                {
                    m_bor.Background = disenable_color;
                }
            }
        }

        private string text;
        private bool enable = true;

        public UserNameUserControl()
        {
            InitializeComponent();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text shows the watermark and hides the clear image, and non-empty text does
            // the reverse.
            if ((sender as TextBox).Text == "")
            {
                m_water.Visibility = System.Windows.Visibility.Visible;
                m_del.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                m_water.Visibility = System.Windows.Visibility.Collapsed;
                m_del.Visibility = System.Windows.Visibility.Visible;
            }
            // Writes the change list of each text edit to the console.
            System.Console.WriteLine(e.Changes);
        }

        private void Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            m_contentBox.Text = "";
            m_contentBox.Focus();

            // The null check covers the case where the event has no subscribers.
            if (ClearAllTextHandler != null )
            {
                ClearAllTextHandler();
            }
        }

        public void SelectAll()
        {
            m_contentBox.SelectAll();
        }

        //屏蔽点击事件
        private void Grid_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the preview event handled while disabled keeps the left click from reaching
            // the text box.
            e.Handled = m_bMask;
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
    }
}
