/*
 * A tile that shows a class name and flips between selected and unselected when its border or
 * button is clicked. Each flip repaints its two rings and raises OnCheckBoxChanged with the
 * control itself. The ID and school properties travel with the tile for subscribers to read from
 * the sender. The name reaches the label and tooltip only when the control loads, so ClassName has
 * to be set before it is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// CBClassControl.xaml 的交互逻辑
    /// </summary>
    public partial class CBClassControl : UserControl
    {
        /// <summary>
        /// Subscribers get the control itself and read IsChecked and the ID properties from it,
        /// after the toggle has already happened.
        /// </summary>
        public delegate void CheckBoxChanged(object send);
        public event CheckBoxChanged OnCheckBoxChanged;

        public CBClassControl()
        {
            InitializeComponent();

            /***********载入控件************/
            this.Loaded += CBClassControl_Loaded;
        }

        private void CBClassControl_Loaded(object sender, RoutedEventArgs e)
        {
            m_label.Text = this.ClassName;
            this.ToolTip = this.ClassName;
        }

        private string className;
        public string ClassName
        {
            get
            {
                return className;
            }
            set
            {
                className = value;
            }
        }

        private string classID;
        public string ClassID
        {
            get
            {
                return classID;
            }
            set
            {
                classID = value;
            }
        }

        private string schoolID;
        public string SchoolID
        {
            get
            {
                return schoolID;
            }
            set
            {
                schoolID = value;
            }
        }

        private string schoolName;
        public string SchoolName
        {
            get
            {
                return schoolName;
            }
            set
            {
                schoolName = value;
            }
        }

        /// <summary>
        /// The setter repaints the rings directly, so it relies on the XAML elements created by
        /// InitializeComponent. Setting it from code repaints without raising OnCheckBoxChanged.
        /// </summary>
        private bool isChecked = false;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                if (isChecked)
                {
                    // Checked: the inner fill and the outer ring take the same blue.
                    innerRing.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 8, 111, 158));
                    outerRing.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 8, 111, 158));
                }
                else
                {
                    // Unchecked: a white inner fill and the light gray ring that Grid_MouseLeave
                    // also restores.
                    innerRing.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255));
                    outerRing.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                }
            }
        }

        private void m_border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops it bubbling to ancestors, so containers do not react
            // to the same click.
            e.Handled = true;
            IsChecked = IsChecked ? false : true;
            OnCheckBoxChanged?.Invoke(this);
        }

        private void m_border_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void m_border_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Hover darkens the ring to gray only while the tile is unchecked, so the checked blue is
        /// left alone. Unchecking while hovered resets the ring to light gray until the next enter.
        /// </summary>
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsChecked.Equals(false))
            {
                outerRing.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsChecked.Equals(false))
            {
                outerRing.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
            }
        }

        /// <summary>
        /// Does the same toggle and notification as a border click, and marks the Click handled so
        /// it goes no further.
        /// </summary>
        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            IsChecked = IsChecked ? false : true;
            OnCheckBoxChanged?.Invoke(this);
        }
    }
}
