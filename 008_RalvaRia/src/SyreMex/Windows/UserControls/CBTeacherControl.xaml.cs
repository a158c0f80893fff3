/*
 * A checkbox-like tile for one teacher, showing TeacherName and flipping its checked state on a
 * click. After each flip it raises OnCheckBoxChanged with itself. The checked state is drawn by
 * swapping the visibility of three path elements, and hovering recolours path1. The name is copied
 * to the label only on Loaded, so it must be set before the control loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// CBTeacherControl.xaml 的交互逻辑
    /// </summary>
    public partial class CBTeacherControl : UserControl
    {
        /// <summary>
        /// Handlers receive the control itself, from which they can read IsChecked, TeacherID and
        /// TeacherName.
        /// </summary>
        public delegate void CheckBoxChanged(object send);
        public event CheckBoxChanged OnCheckBoxChanged;
        public string TeacherName { get; set; }//老师名称
        public string TeacherID { get; set; }//老师ID
        private bool isChecked;
        public bool IsChecked
        { 
            get
            {
                return isChecked;
            }
            set
            {
                // The visuals are updated on every set, even if the value is unchanged. Checked
                // shows only path3, and unchecked shows path1 and path2.
                isChecked = value;
                if (isChecked)
                {
                    path1.Visibility = Visibility.Hidden;
                    path2.Visibility = Visibility.Hidden;
                    path3.Visibility = Visibility.Visible;
                }
                else
                {
                    path1.Visibility = Visibility.Visible;
                    path2.Visibility = Visibility.Visible;
                    path3.Visibility = Visibility.Hidden;
                }
            }
                }



        public CBTeacherControl()
        {
            InitializeComponent();
            Loaded += CBClassControl_Loaded;

        }

        private void CBClassControl_Loaded(object sender, RoutedEventArgs e)
        {
            // This copy is made once, so changing TeacherName after load does not update the label
            // or the tooltip.
            m_label.Text = TeacherName;
            ToolTip = TeacherName;
        }

        private void m_border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the mouse-down from bubbling further. The state is
            // flipped before the event fires, so handlers see the new value.
            e.Handled = true;
            IsChecked = !IsChecked;
            OnCheckBoxChanged?.Invoke(this);
        }

        private void m_border_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void m_border_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering sets path1 to RGB 58,171,248, and leaving restores LightGray. This applies
            // even while path1 is hidden in the checked state.
            path1.Fill = new SolidColorBrush(Color.FromRgb(58, 171, 248));
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            path1.Fill = new SolidColorBrush(Colors.LightGray);
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            // The close button behaves the same as clicking the border: it flips the state and
            // notifies listeners.
            e.Handled = true;
            IsChecked = !IsChecked;
            OnCheckBoxChanged?.Invoke(this);
        }
    }
}
