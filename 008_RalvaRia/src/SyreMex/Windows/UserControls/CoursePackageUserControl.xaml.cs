/*
 * Shows one course package as a selectable card with a close button and an optional add element.
 * The public name, teacher and date fields are copied into the card's text blocks once, when it
 * loads. Clicking the card marks it checked and raises OnCheckBoxChanged with the control itself.
 * Nothing here ever sets IsChecked back to false, so any unchecking is left to subscribers. The
 * close button raises DeleteItemEvent, and the add element forwards its click through
 * addCoursePackageEvent.
 */
using System;
using RalvaRia.ObteRix;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
using RalvaRia.SyreMex.Tool.CommonTools;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Windows.Input;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// CoursePackageUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CoursePackageUserControl : UserControl
    {
        public string strPackageName = "名字";
        public string strTeacherName = "老师";
        public string strPackagePath = "路径";
        public string strPackageID = "1";
        public DateTime dtCreateTime = DateTime.Now;
        public BindingList<CBClassControl> classList = new BindingList<CBClassControl>();
        public CoursePackageUserControl()
        {
            InitializeComponent();
            // The Loaded handler reads the fields only once, so changes made to them after the
            // control has loaded never reach the text blocks.
            this.Loaded += ZipFileUserControl_Loaded;
        }


        private void ZipFileUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tbPackageName.Text = strPackageName;
            tbTeacherName.Text = "老师：" + strTeacherName;
            // The custom format gives month and day without zero padding, separated by slashes.
            tbDataTime.Text = "日期：" + dtCreateTime.ToString(@"M/d/yyyy");
        }

        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            // The setter only repaints the border and raises no event, so the click handlers raise
            // OnCheckBoxChanged themselves after setting it.
            set
            {
                isChecked = value;
                if (isChecked)
                {
                    //显示已经选中效果
                    coursePackageBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(0x31, 0xA8, 0xFA));

                }
                else
                {
                    //显示还没有选中效果
                    coursePackageBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(0xE5, 0xF3, 0xF9));
                }
            }
        }



        public delegate void CheckBoxChanged(object send);
        public event CheckBoxChanged OnCheckBoxChanged;


        public delegate void PackageUCDeleteItem(object sender);
        public event PackageUCDeleteItem DeleteItemEvent;


        private void m_PackageFile_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling to ancestor elements, so only this
            // card reacts to the selection.
            e.Handled = true;
            IsChecked = true;
            OnCheckBoxChanged?.Invoke(this);
        }


        /// <summary>
        /// 点击关闭按钮删除该项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_CloseBtn(object sender, RoutedEventArgs e)
        {
            // Handling the click keeps it from bubbling on to ancestor handlers, so a delete does
            // not also pass through them.
            e.Handled = true;
            DeleteItemEvent?.Invoke(this);
        }

        /// <summary>
        /// 鼠标高亮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // Both glyph paths are always recoloured together; MouseLeave puts back the grey fill.
            closePath1.Fill = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            closePath2.Fill = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_MouseLeave(object sender, MouseEventArgs e)
        {
            closePath1.Fill = new SolidColorBrush(Color.FromRgb(89, 87, 87));
            closePath2.Fill = new SolidColorBrush(Color.FromRgb(89, 87, 87));
        }

        public delegate void AddCoursePackageDelegate(object sender, RoutedEventArgs e);
        public event AddCoursePackageDelegate addCoursePackageEvent;

        /// <summary>
        /// This only reveals the add element, and nothing in this class hides it again.
        /// </summary>
        public void AddCoursePackage()
        {
            addCoursePackage.Visibility = Visibility.Visible;
        }

        private void AddCoursePackage_Click(object sender, RoutedEventArgs e)
        {
            // The event passes on the add element's own sender and arguments, not this control.
            addCoursePackageEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Pressing anywhere on the grid has the same effect as clicking the card.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            IsChecked = true;
            OnCheckBoxChanged?.Invoke(this);
        }
    }
}
