/*
 * Code-behind for a small draggable window with a close button whose icon swaps on hover and
 * press. Once the window loads, its native window handle is published through the static
 * Handle_Ptr, so other code can read it without holding the instance. The parent grid and main
 * window references are only stored here, set by code inside the assembly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.ComponentModel;
namespace RalvaRia.CalteLor
{
    /// <summary>
    /// WaitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WaitWindow : Window
    {
        public WaitWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by all instances: IntPtr.Zero before any window loads, and the latest loaded
        /// window's handle afterwards.
        /// </summary>
        static IntPtr _Handle_Ptr = IntPtr.Zero;
        public static IntPtr Handle_Ptr
        {
            get
            {
                return _Handle_Ptr;
            }
            internal set
            {
                _Handle_Ptr = value;
            }
        }

        Grid _ParentG;
        public Grid ParentG
        {
            get
            {
                return _ParentG;
            }
            internal set
            {
                _ParentG = value;
            }
        }

        PelleMexWindow _MainWindowObject;
        public PelleMexWindow MainWindowObject
        {
            get
            {
                return _MainWindowObject;
            }
            internal set
            {
                _MainWindowObject = value;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes without resetting Handle_Ptr, so this closed window's handle stays published;
            // only Close_Btn_Click clears it.
            this.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held, which this MouseLeftButtonDown handler
            // guarantees.
            this.DragMove();
        }

        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
            // Hover and press show the mouseover icon; leaving or releasing restores the normal
            // one.
            this.app_cls10.Source = new BitmapImage(new Uri("../Config/Themes/Image/close_mark_mouseover.png", UriKind.Relative));
        }

        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
            this.app_cls10.Source = new BitmapImage(new Uri("../Config/Themes/Image/close_mark.png", UriKind.Relative));
        }

        private void ButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.app_cls10.Source = new BitmapImage(new Uri("../Config/Themes/Image/close_mark.png", UriKind.Relative));
        }

        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.app_cls10.Source = new BitmapImage(new Uri("../Config/Themes/Image/close_mark_mouseover.png", UriKind.Relative));
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            Handle_Ptr = IntPtr.Zero;
            this.Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The HWND exists by Loaded, so the presentation source here is an HwndSource whose
            // handle can be read.
            HwndSource hs = (HwndSource)PresentationSource.FromVisual(this);
            Handle_Ptr = hs.Handle;
        }
    }
}
