/*
 * Code-behind for a password field with a watermark, a clear image and a disabled state. Enable
 * switches focusability, sets a mask flag that swallows left clicks on the Grid, and tints the
 * border overlay. Text selection is suppressed in several ways. Mouse moves and double clicks are
 * marked handled, and Shift with arrow, Home or End keys is blocked. A mouse press moves the caret
 * to the end through PasswordBox's non-public Select method.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;

namespace LessonPreparationToolAddIn.View.Login.CustomUserControl
{
    /// <summary>
    /// PasswordUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PasswordUserControl
    {
        /// <summary>
        /// Both brushes share one RGB value. Alpha 204 (about 80% opaque) tints the disabled
        /// control, and alpha 0 leaves it clear when enabled.
        /// </summary>
        private SolidColorBrush disenable_color = new SolidColorBrush(Color.FromArgb(204, 242, 242, 244));
        private SolidColorBrush enable_color = new SolidColorBrush(Color.FromArgb(0, 242, 242, 244));
        public string Password
        {
            get
            {
                // Reads the box itself, not the password field, so the result includes what the
                // user typed. The field is only ever written.
                return m_contentBox.Password;
            }
            set
            {
                password = value;
                m_contentBox.Password = value;
            }
        }

        //控件是否具有用户交互性
        private bool m_bMask = false;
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
                // Read by Grid_PreviewMouseLeftButtonDown to decide whether a click is swallowed.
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

        private string password;
        private bool enable = true;

        public PasswordUserControl()
        {
            InitializeComponent();
        }

        private void Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clearing the box raises PasswordChanged, which shows the watermark again and hides
            // the clear image.
            m_contentBox.Password = "";
            m_contentBox.Focus();
        }

        private void m_contentBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // An empty password shows the watermark and hides the clear image; otherwise it is the
            // other way round.
            if ((sender as PasswordBox).Password == "")
            {
                m_water.Visibility = System.Windows.Visibility.Visible;
                m_del.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                m_water.Visibility = System.Windows.Visibility.Collapsed;
                m_del.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public void SelectAll()
        {
            m_contentBox.SelectAll();
        }

        //屏蔽点击事件
        private void Grid_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the tunnelling preview event handled while disabled stops the left click
            // from reaching the child controls.
            e.Handled = m_bMask;
        }

        private void m_contentBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //控制shift避免在press时可与鼠标配合选取文本内容
            if (e.Key == System.Windows.Input.Key.LeftShift || e.Key == System.Windows.Input.Key.RightShift)
            {
                ShiftDown = true;
            }
            if (e.Key == System.Windows.Input.Key.Right || e.Key == System.Windows.Input.Key.Left ||
                e.Key == System.Windows.Input.Key.Up || e.Key == System.Windows.Input.Key.Down ||
                e.Key == System.Windows.Input.Key.Home || e.Key == System.Windows.Input.Key.End)
            {
                // Only Shift plus a navigation key is blocked; plain navigation keys pass through.
                if (ShiftDown)
                {
                    e.Handled = true;
                }
            }
        }

        private void m_contentBox_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Handling every preview mouse move stops drag-selection.
            e.Handled = true;
        }

        private void m_contentBox_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //控制shift避免在press时可与鼠标配合选取文本内容
            if (e.Key == System.Windows.Input.Key.LeftShift || e.Key == System.Windows.Input.Key.RightShift)
            {
                // ShiftDown is set in PreviewKeyDown and cleared here, so it tracks whether Shift
                // is held.
                ShiftDown = false;
            }
        }

        private bool ShiftDown;

        private void m_contentBox_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Calls Select(start, length) with start set to the password length and length 0,
                // which puts the caret at the end with nothing selected. For example, "abc" gives
                // Select(3, 0). A failure is logged.
                m_contentBox.GetType().GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_contentBox,
                               new object[] { m_contentBox.Password.Length, 0 });
            }
            catch (Exception exception)
            {
                DSUtil.InfoLog.write("setCursor error: " + exception.Message + " " + exception.StackTrace, true);
            }
        }

        private void m_contentBox_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Suppresses word selection on double-click.
            e.Handled = true;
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
