/*
 * A borderless-style window hosts a DSCEFControl browser under a custom title strip, along with a
 * converter that turns a bool into a Visibility. The constructor measures the screen work area,
 * centers a default 1200x720 restore rectangle and starts the window maximized. Window_Loaded then
 * creates the browser and points it at strURL, so strURL and strTitle must be set before the
 * window loads. The field state, the remembered bounds in rcnormal and the max/restore icon
 * visibilities are toggled together by the title-strip double-click and the maximize button.
 * Closing hands browser disposal to a background task.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Forms;
using System.ComponentModel;
using RalvaRia.CalteLor;
using RalvaRia.ObvoTor;
using System.Windows.Threading;
using RalvaRia.ObteRix;
using CefSharp;
using System.Timers;
using Newtonsoft.Json;

using RalvaRia.PelleMex.DSPLWindow;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// Maps a bool to Visibility for one-way bindings; ConvertBack throws, so two-way bindings
    /// cannot write back through it.
    /// </summary>
    public class VisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// 说明：判断元素控件显示值状态
        /// </summary>
        public VisibilityConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return System.Windows.Visibility.Collapsed;

            // A non-null value that is not a bool throws an InvalidCastException here rather than
            // collapsing.
            if (!(bool)value)
                return System.Windows.Visibility.Collapsed;

            return System.Windows.Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Window3DView.xaml 的交互逻辑
    /// </summary>
    public partial class Window3DView : Window
    {
        /// <summary>
        /// Stays null until Window_Loaded runs; the maximize, restore and closing handlers
        /// dereference it without a check.
        /// </summary>
        public DSCEFControl broswer { get; private set; }
        /// <summary>
        /// Read only in Window_Loaded, so later changes do not navigate the browser.
        /// </summary>
        public string strURL = "";
        /// <summary>
        /// Tracks maximized or normal separately from the WindowState property. Its default value
        /// is Normal, which makes the constructor's MaxInitial call maximize the window.
        /// </summary>
        public WindowState state;
        /// <summary>
        /// Bounds restored when leaving the maximized mode; overwritten each time the window is
        /// maximized.
        /// </summary>
        private Rect rcnormal;
        /// <summary>
        /// Width and height are scaled work-area sizes, while top and left keep the raw
        /// SystemInformation values.
        /// </summary>
        public double s_workareaw;
        public double s_workareah;
        public double s_workareatop;
        public double s_workarealef;

        /// <summary>
        /// Default restore size, clamped by the constructor to the work area.
        /// </summary>
        public double _width = 1200.0;
        public double _height = 720.0;
        private string strtitle;
        public string strTitle
        {
            get { return strtitle; }
            set { strtitle = value; }
        }

        public Window3DView()
        {
            InitializeComponent();
            // Example: a 1920x1040 work area with s_scale 1 leaves 1200x720 unchanged; an
            // 1000-wide area clamps _width to 1000.
            s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
            s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
            s_workareatop = System.Windows.Forms.SystemInformation.WorkingArea.Top;
            s_workarealef = System.Windows.Forms.SystemInformation.WorkingArea.Left;
            if (s_workareaw < _width)
            {
                _width = s_workareaw;
            }

            if (s_workareah < _height)
            {
                _height = s_workareah;
            }
            this.MaxWidth = s_workareaw;
            this.MaxHeight = s_workareah;
            // Centers the restore rectangle, e.g. (1920-1200)/2 = 360 left and (1040-720)/2 = 160
            // top.
            double l = (s_workareaw - _width) / 2;
            double t = (s_workareah - _height) / 2;
            rcnormal = new Rect(l, t, _width, _height);
            // Runs before the browser exists, so it resizes only the window and not the browser.
            MaxInitial(l, t);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            lab_title.Content = strTitle;

            broswer = new DSCEFControl();
            broswer.Width = this.Width;
            // The browser is sized 28 units shorter than the window; the same offset is reapplied
            // on every maximize or restore.
            broswer.Height = (this.Height) - 28;
            broswer.Visibility = Visibility.Visible;
            broswer.URL = strURL;
            // Clearing first keeps at most one browser in the panel if Loaded fires again.
            this.sp_broswer.Children.Clear();
            this.sp_broswer.Children.Add(broswer);

        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 初始化为最大化状态
        /// </summary>
        private void MaxInitial(double left, double top)
        {
            try
            {
                // Only acts from the Normal state, which is the default, so the first call always
                // maximizes.
                if (state == WindowState.Normal)
                {
                    state = WindowState.Maximized;
                    // Saves the centered rectangle so the first restore returns to it.
                    rcnormal = new Rect(left, top, _width, _height);
                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    this.Width = s_workareaw;
                    this.m_maxpath.Visibility = Visibility.Collapsed;
                    this.m_restorepath.Visibility = Visibility.Visible;
                    this.Height = s_workareah;
                    this.MaxHeight = s_workareah;
                    this.WindowState = WindowState.Maximized;
                }
                // Layout is updated both inside the try block and again after the catch, so it
                // also runs after a logged failure.
                this.UpdateLayout();
            }
            catch (Exception e)
            {
                InfoLog.write("DSIndexLinkDlg程序运行日志：" + e.Message, true);
            }
            this.UpdateLayout();
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Dispose is queued on a thread-pool task instead of running inside the handler; the
            // close itself is never cancelled.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                broswer.Dispose();
            });
        }

        private void _menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click toggles between maximized and normal, mirroring Max_Btn_Click.
            if (e.ClickCount == 2)
            {
                if (state == WindowState.Normal)
                {
                    state = WindowState.Maximized;
                    // Captures the current bounds before they are overwritten, so a dragged or
                    // resized position survives maximizing.
                    rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    // The browser is resized explicitly because it was given fixed sizes in
                    // Window_Loaded.
                    this.broswer.Height = (this.s_workareah) - 28;
                    this.broswer.Width = s_workareaw;
                    this.Width = s_workareaw;
                    this.Height = s_workareah;
                    this.m_maxpath.Visibility = Visibility.Collapsed;
                    this.m_restorepath.Visibility = Visibility.Visible;
                    this.WindowState = WindowState.Maximized;
                }
                else if (state == WindowState.Maximized)
                {
                    // Restores the bounds saved in rcnormal, then sizes the browser from the
                    // restored window size.
                    state = WindowState.Normal;
                    this.Left = rcnormal.Left;
                    this.Top = rcnormal.Top;
                    this.Width = rcnormal.Width;
                    this.Height = rcnormal.Height;
                    this.broswer.Height = (this.Height) - 28;
                    this.broswer.Width = this.Width;
                    this.m_maxpath.Visibility = Visibility.Visible;
                    this.m_restorepath.Visibility = Visibility.Collapsed;
                    this.WindowState = WindowState.Normal;
                }
                this.UpdateLayout();
                // Returning here keeps the double-click from also starting a drag.
                return;
            }

            // Dragging is allowed only in the normal state, so a maximized window stays fixed.
            if (e.ButtonState == MouseButtonState.Pressed && state == WindowState.Normal)
            {
                this.DragMove();
            }
        }

        private void DockPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Same toggle as the title-strip double-click, kept in step with state and the two icon
        /// paths.
        /// </summary>
        private void Max_Btn_Click(object sender, RoutedEventArgs e)
        {
            if (state == WindowState.Normal)
            {
                state = WindowState.Maximized;
                rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
                this.Left = s_workarealef;
                this.Top = s_workareatop;
                this.broswer.Height = (this.s_workareah) - 28;
                this.broswer.Width = s_workareaw;
                this.Width = s_workareaw;
                this.Height = s_workareah;
                this.m_maxpath.Visibility = Visibility.Collapsed;
                this.m_restorepath.Visibility = Visibility.Visible;
                this.WindowState = WindowState.Maximized;
            }
            else if (state == WindowState.Maximized)
            {
                state = WindowState.Normal;
                this.Left = rcnormal.Left;
                this.Top = rcnormal.Top;
                this.Width = rcnormal.Width;
                this.Height = rcnormal.Height;
                this.broswer.Height = (this.Height) - 28;
                this.broswer.Width = this.Width;
                this.m_maxpath.Visibility = Visibility.Visible;
                this.m_restorepath.Visibility = Visibility.Collapsed;
                this.WindowState = WindowState.Normal;
            }
            this.UpdateLayout();
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Min_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing leaves state untouched, so the next toggle still follows the mode that
            // was active before minimizing.
            this.WindowState = WindowState.Minimized;
        }
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
