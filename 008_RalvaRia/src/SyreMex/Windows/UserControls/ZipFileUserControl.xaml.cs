/*
 * Defines two removable list-item controls, one for a package and one for a single file. Each
 * keeps its data in public fields and copies its name into a text block when it loads. The package
 * item also keeps a checked state: a click flips it, recolors two shapes and then raises
 * OnCheckBoxChanged. Both close buttons only raise DeleteItemEvent with the control as sender, so
 * removal is left to the subscriber. Both also whiten the close glyph on hover.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// ZipFileUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PackageUserControl : UserControl
    {
        /// <summary>
        /// Set these before the control loads. The name is read only once, in the Loaded handler,
        /// so later changes do not reach tbPackageName.
        /// </summary>
        public string strPackageName;
        public string strPackagePath;
        public string strPackageID;
        public DateTime dtCreateTime ;
        private bool isChecked;
        public PackageUserControl()
        {
            strPackageName = "";
            strPackagePath = "";
            strPackageID = "";
            // Holds the construction time unless the owner overwrites it.
            dtCreateTime = DateTime.Now;
            InitializeComponent();
            this.Loaded += ZipFileUserControl_Loaded;
        }
        void ZipFileUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tbPackageName.Text = strPackageName;
        }

        public bool IsChecked
        {
            get { return isChecked; }
            // Every set repaints, even with an unchanged value. Checked gives path1 the light blue
            // (136, 214, 242) and path2 the stronger blue. Unchecked moves the light blue to path2
            // and a pale fill to path1.
            set 
            { 
                isChecked = value;
                if (isChecked)
                {
                    path1.Fill = new SolidColorBrush(Color.FromRgb(136, 214, 242));
                    path2.Fill = new SolidColorBrush(Color.FromRgb(49, 168, 250));
                }
                else 
                {
                    path2.Fill = new SolidColorBrush(Color.FromRgb(136, 214, 242));
                    path1.Fill = new SolidColorBrush(Color.FromRgb(229, 243, 249));
                }
            }
        }
        public delegate void CheckBoxChanged(object send);
        public event CheckBoxChanged OnCheckBoxChanged;

        private void m_PackageFile_Click(object sender, RoutedEventArgs e)
        {
            // Marking the routed click handled keeps ancestor elements from also reacting. The
            // state flips before notifying, so handlers read the new value.
            e.Handled = true;
            IsChecked = !IsChecked;
            OnCheckBoxChanged?.Invoke(this);
        }

        public delegate void PackageUCDeleteItem(object sender);
        public event PackageUCDeleteItem DeleteItemEvent;
        private void OnClick_CloseBtn(object sender, RoutedEventArgs e)
        {
            // Stops bubbling here too, so a close click does not reach ancestor elements.
            e.Handled = true;
            DeleteItemEvent?.Invoke(this);
        }
        private void CloseButton_MouseEnter(object sender, MouseEventArgs e)
        {
            closePath1.Fill = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            closePath2.Fill = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        }
        private void CloseButton_MouseLeave(object sender, MouseEventArgs e)
        {
            closePath1.Fill = new SolidColorBrush(Color.FromRgb(89, 87, 87));
            closePath2.Fill = new SolidColorBrush(Color.FromRgb(89, 87, 87));
        }
    }

    /// <summary>
    /// ZipFileUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ZipFileUserControl : UserControl
    {
        public string strFileName;
        public string strFilePath;
        public string strFileID;
        public ZipFileUserControl()
        {
            strFileName = "";
            strFilePath = "";
            strFileID = "";
            InitializeComponent();
            this.Loaded += ZipFileUserControl_Loaded;
        }
        void ZipFileUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tbFileName.Text = strFileName;
        }
        public delegate void DDeleteItem(object send);
        public event DDeleteItem DeleteItemEvent;
        private void OnClick_CloseBtn(object sender, RoutedEventArgs e)
        {
            // Unlike the package item, this click is not marked handled, so it keeps bubbling to
            // ancestor elements.
            DeleteItemEvent?.Invoke(this);
        }
        private void CloseButton_MouseEnter(object sender, MouseEventArgs e)
        {
            closePath1.Fill = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            closePath2.Fill = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        }
        private void CloseButton_MouseLeave(object sender, MouseEventArgs e)
        {
            closePath1.Fill = new SolidColorBrush(Color.FromRgb(89, 87, 87));
            closePath2.Fill = new SolidColorBrush(Color.FromRgb(89, 87, 87));
        }
    }
}
