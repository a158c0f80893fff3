/*
 * WPF text box control with a watermark, a delete icon and a disabled mode. When the text is empty
 * the watermark shows, and otherwise the delete icon shows. Clicking the icon empties the box,
 * refocuses it and raises ClearAllTextHandler. Setting Enable to false removes focusability, tints
 * the border grey and sets m_bMask, which the grid's preview handler uses to swallow left clicks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalvaRia.Login.CustomUserControl
{
    /// <summary>
    /// UserNameUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserNameUserControl : UserControl
    {
        /// <summary>
        /// Alpha 204 of 255 makes the disabled tint about 80% opaque, while the enabled brush is
        /// the same colour at alpha 0 and so fully transparent.
        /// </summary>
        SolidColorBrush disenable_color = new SolidColorBrush(Color.FromArgb(204,242,242,244));
        SolidColorBrush enable_color = new SolidColorBrush(Color.FromArgb(0, 242, 242, 244));
        public event ClearAllText ClearAllTextHandler;
        public delegate void ClearAllText();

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
            }
        }
        string text;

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
        bool enable=true;
 


        public UserNameUserControl()
        {
            InitializeComponent();
        }


         
          private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
          {
              if ((sender as TextBox).Text == "")
              {
                  m_water.Visibility = Visibility.Visible;
                  m_del.Visibility = Visibility.Collapsed;
              }
              else
              {
                  m_water.Visibility = Visibility.Collapsed;
                  m_del.Visibility = Visibility.Visible;
              }
              Console.WriteLine(e.Changes);
          }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_contentBox.Text = "";
            m_contentBox.Focus();
            // The event is raised only after the text is cleared and focus restored, and only when
            // it has a subscriber.
            if (ClearAllTextHandler != null)
                ClearAllTextHandler();
        }
        public void SetWaterText(int type)
        {
            // Invoke runs the change synchronously on the control's UI thread, so this can be
            // called from a worker thread. A type other than 1 or 2 leaves the watermark
            // unchanged.
            this.Dispatcher.Invoke(() =>
            {
                if (type == 1)
                {
                    m_water.Text = "默认当前所在地区（区号可选择修改）";
                }
                else if (type == 2)
                {
                    m_water.Text = "默认所在地区座机区号";
                }
            });
        }
        public void SelectAll()
        {
            m_contentBox.SelectAll();
        }

        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Preview events tunnel down from the root, so marking the press handled here keeps it
            // from ordinary handlers inside the grid while the control is disabled.
            e.Handled = m_bMask;
        }

        bool m_bMask = false;

        private void m_del_MouseEnter(object sender, MouseEventArgs e)
        {
            // This sets the cursor for the whole control, not just the icon.
            this.Cursor = Cursors.Hand;
        }

        private void m_del_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
    }
}
