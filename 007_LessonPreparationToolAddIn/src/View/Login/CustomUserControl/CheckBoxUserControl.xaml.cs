/*
 * Draws a custom check box as a border plus a check-mark image, with the checked state stored as
 * that image's visibility. The Text dependency property pushes every new value into the label
 * through a static change callback. Clicking the border toggles the image and raises
 * OnCheckBoxChanged, but setting IsChecked in code raises nothing. Mouse enter and leave on the
 * grid switch the border between a blue hover colour and grey.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace LessonPreparationToolAddIn.View.Login.CustomUserControl
{
    /// <summary>
    /// CheckBoxUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CheckBoxUserControl : UserControl
    {
        /// <summary>
        /// Defaults to an empty string; every change, including one from a binding, is routed
        /// through OnTextChanged to the owning instance's label.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
          "Text", typeof(string), typeof(CheckBoxUserControl), new PropertyMetadata("", OnTextChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = (CheckBoxUserControl)sender;
            control.OnValueChanged(args);
        }

        protected void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            m_label.Content = e.NewValue.ToString();
        }

        public delegate void CheckBoxChanged();
        /// <summary>
        /// Backing delegate for OnCheckBoxChanged, null until a subscriber is added.
        /// </summary>
        CheckBoxChanged hi;
        public event CheckBoxChanged OnCheckBoxChanged
        {
            add
            {
                hi += value;
            }
            remove
            {
                hi -= value;
            }
        }

        bool isChecked;
        public CheckBoxUserControl()
        {
            InitializeComponent();
        }

        public bool IsChecked
        {
            get
            {
                // Re-derived from the image on each read, because clicks toggle only the image;
                // the field is just a cache of the last answer.
                this.isChecked = this.m_image.Visibility == Visibility.Visible;
                return this.isChecked;
            }
            set
            {
                this.isChecked = value;
                if (isChecked)
                {
                    this.m_image.Visibility = Visibility.Visible;
                }
                else
                {
                    this.m_image.Visibility = Visibility.Hidden;
                }
            }
        }

        private void m_border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the click handled so it stops here, and toggles the image before notifying, so
            // subscribers reading IsChecked see the new state.
            e.Handled = true;
            if (m_image.Visibility == Visibility.Hidden)
            {
                this.m_image.Visibility = Visibility.Visible;
            }
            else
            {
                this.m_image.Visibility = Visibility.Hidden;
            }
            if (hi != null)
            {
                hi();
            }
        }

        private void m_border_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void m_border_MouseLeave(object sender, MouseEventArgs e)
        {
            // Resets the border to grey; Grid_MouseLeave applies the same colour and also restores
            // the arrow cursor.
            this.m_border.BorderBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA));
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            this.m_border.BorderBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0x31, 0xA8, 0xFA));
            this.Cursor = Cursors.Hand;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_border.BorderBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA));
            this.Cursor = Cursors.Arrow;
        }
    }
}
