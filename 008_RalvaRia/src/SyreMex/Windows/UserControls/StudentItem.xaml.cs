/*
 * Shows a student name with a check mark that a click toggles. The checked state shows the green
 * path and hides the gray one, and the unchecked state does the reverse.
 */
using System.Windows.Controls;

using System.Windows;
using System.Windows.Input;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// StudentItem.xaml 的交互逻辑
    /// </summary>
    public partial class StudentItem : UserControl
    {
        #region 字段、属性
        public string StuName
        {
            get { return m_stunamelab.Content.ToString(); }
            set { m_stunamelab.Content = value; }
        }

        //是否已经被选中
        bool m_IsChecked;
        /// <summary>
        /// Hidden rather than Collapsed keeps the layout space of both paths, so swapping them does
        /// not shift the item.
        /// </summary>
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                if (m_IsChecked)
                {
                    GrayPath.Visibility = Visibility.Hidden;
                    GreenPath.Visibility = Visibility.Visible;
                }
                else
                {
                    GrayPath.Visibility = Visibility.Visible;
                    GreenPath.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion

        public StudentItem()
        {
            this.InitializeComponent();
        }

        private void OnMouseLeftButtonDown_StudentItem(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The click flips the field directly and repeats the setter's visibility swap, so
            // clicking the item and setting IsChecked leave it in the same state.
            m_IsChecked = !m_IsChecked;

            if (m_IsChecked)
            {
                GrayPath.Visibility = Visibility.Hidden;
                GreenPath.Visibility = Visibility.Visible;
            }
            else
            {
                GrayPath.Visibility = Visibility.Visible;
                GreenPath.Visibility = Visibility.Hidden;
            }
        }
    }
}
