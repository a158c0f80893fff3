/*
 * Provides a text box with a placeholder watermark, a clear icon and an enabled/disabled switch.
 * Typing swaps the watermark for the clear icon, and emptying the box swaps them back. Clicking
 * the icon empties the box, refocuses it and then raises ClearAllTextHandler. Enable feeds
 * m_bMask, which the grid's preview handler uses to swallow left clicks while the control is
 * disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace LessonPreparationToolAddIn.View.Login.CustomUserControl
{
    /// <summary>
    /// CaptchaUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CaptchaUserControl : UserControl
    {
        /// <summary>
        /// The disabled tint uses alpha 0xCC (about 80% opaque). The enabled brush is the same grey
        /// at alpha 0, so in the enabled state the border background is fully transparent.
        /// </summary>
        System.Windows.Media.SolidColorBrush disenable_color = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xCC, 0xF2, 0xF2, 0xF4));

        System.Windows.Media.SolidColorBrush enable_color = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0x0, 0xF2, 0xF2, 0xF4));


        public delegate void ClearAllText();
        /// <summary>
        /// Backing delegate for ClearAllTextHandler; it stays null until a handler is added, which
        /// is why Image_MouseDown checks it before invoking.
        /// </summary>
        ClearAllText hf;
        public event ClearAllText ClearAllTextHandler
        {
            add
            {
                hf += value;
            }
            remove
            {
                hf -= value;
            }
        }

        /// <summary>
        /// While true, left clicks are marked handled during the preview phase and never reach the
        /// text box; only Enable sets it, always as the inverse of enable.
        /// </summary>
        bool m_bMask = false;

        private string text;

        public string Text {
            set
            {
                text = value;
                m_contentBox.Text = value;
            }

            get
            {
                // Reads the box rather than the stored field, so the result includes whatever the
                // user typed after the last set.
                return m_contentBox.Text;
            }
        }

        private bool enable = true;

        public bool Enable
        {
            set
            {
                enable = value;
                // Clearing Focusable keeps keyboard focus out while disabled; mouse clicks are
                // blocked separately through m_bMask.
                m_contentBox.Focusable = value;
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
            get
            {
                return enable;
            }
        }


        public CaptchaUserControl()
        {
            InitializeComponent();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((sender as TextBox).Text == "")
            {
                m_water.Visibility = Visibility.Visible;
                m_del.Visibility = Visibility.Hidden;
            }
            else
            {
                m_water.Visibility = Visibility.Hidden;
                m_del.Visibility = Visibility.Visible;
            }

            Console.WriteLine(e.Changes);
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Emptying the box raises TextChanged, which restores the watermark and hides the
            // clear icon before subscribers are notified.
            m_contentBox.Text = "";
            m_contentBox.Focus();

            if (hf != null)
            {
                hf();
            }
        }

        public void SetWaterText(int type)
        {
            // Runs on the control's dispatcher so other threads can call it; type 1 and type 2
            // pick different link prompts, and any other value leaves the watermark unchanged.
            this.Dispatcher.Invoke(() => {
                if (type == 1)
                {
                    m_water.Text = "请输入网页链接地址";
                }
                else if (type == 2)
                {
                    m_water.Text = "请输入资源链接地址";
                }
            });
        }

        public void SelectAll()
        {
            m_contentBox.SelectAll();
        }

        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = m_bMask;
        }

        private void m_del_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void m_del_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
    }
}
