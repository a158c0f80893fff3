/*
 * Shows a web page inside a borderless window that has its own caption buttons. The constructor
 * fits a default 1200 by 700 box to the working area and opens maximized, and Window_Loaded
 * creates the browser control once from strURL. The field state tracks maximized or normal apart
 * from WindowState, and rcnormal keeps the bounds to restore. The maximize button, a caption
 * double-click and a drag out of the maximized window all update both. Closing only hides the
 * window, so the same instance can be shown again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using RalvaRia.CalteLor;
using System.Windows.Forms;
using RalvaRia.ObteRix;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// HandBookWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandBookWindow : Window
    {
        /// <summary>
        /// Working-area size in WPF units (pixels divided by s_scale), plus its top and left as
        /// read without scaling; filled by the constructor.
        /// </summary>
        public double s_workareaw;
        public double s_workareah;
        public double s_workareatop;
        public double s_workarealef;
        /// <summary>
        /// Default restored size; the constructor sets the height to 700 before use and shrinks
        /// both to fit the working area.
        /// </summary>
        public double _width = 1200;
        public double _height = 720;
        private IntPtr m_handle = IntPtr.Zero;//窗口句柄
        private CalteLor.DSCEFControl lession_broswer = null;
        public string strURL = "";
        /// <summary>
        /// Bounds to return to on restore; a drag out of the maximized window also takes its size
        /// from here.
        /// </summary>
        private Rect rcnormal;
        /// <summary>
        /// Cleared by a caption double-click and set again by a single press or a button release;
        /// Window_MouseMove reads it.
        /// </summary>
        private bool dragflag = true;//拖动判定标志
        /// <summary>
        /// Starts as Normal, the enum default, which is why MaxInitial maximizes; Window_MouseMove
        /// checks this field rather than WindowState.
        /// </summary>
        public WindowState state;
        public IntPtr Handle
        {
            get { return m_handle; }
            internal set { m_handle = value; }
        }

        public HandBookWindow()
        {
            InitializeComponent();
            _width = 1200;
            _height = 700;
            // Dividing by s_scale turns pixels into WPF units, e.g. a 2400-pixel width at scale
            // 1.25 gives 1920.
            s_workareaw = SystemInformation.WorkingArea.Width / ObvoTor.StaticVariableEnum.s_scale;
            s_workareah = SystemInformation.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
            s_workareatop = SystemInformation.WorkingArea.Top;
            s_workarealef = SystemInformation.WorkingArea.Left;
            // Shrinks the default box when the working area is smaller, so the restored window
            // never exceeds the screen.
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
            // Centres the restored box: a 1920 by 1040 working area gives left 360 and top 170 for
            // a 1200 by 700 box.
            double localleft = (s_workareaw - _width) / 2;
            double localtop = (s_workareah - _height) / 2;
            rcnormal = new Rect(localleft, localtop, _width, _height);
            MaxInitial(localleft, localtop);

        }
        #region 初始化设置
        /// <summary>
        /// Runs once from the constructor while state is still Normal: it saves the centred box,
        /// fills the working area and shows the restore glyph. Exceptions are logged instead of
        /// thrown.
        /// </summary>
        private void MaxInitial(double left, double top)
        {
            try
            {
                if (this.state == System.Windows.WindowState.Normal)
                {
                    this.state = System.Windows.WindowState.Maximized;
                    rcnormal = new Rect(left, top, _width, _height);
                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    this.Width = s_workareaw;
                    this.Height = s_workareah;
                    m_maxpath.Visibility = Visibility.Collapsed;
                    m_restorepath.Visibility = Visibility.Visible;
                    this.MaxHeight = s_workareah;
                    this.WindowState = System.Windows.WindowState.Maximized;
                }
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write("Max_Btn_Click click error:" + ex.Message,true);
            }
            this.UpdateLayout();
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //使部件可用
            Handle = ((HwndSource)HwndSource.FromVisual(this)).Handle;

            // Built only once, so strURL must be set before the window first loads; later pages go
            // through LoadUrl.
            if (null == lession_broswer)
            {
                sp_broswer.Children.Clear();
                lession_broswer = new CalteLor.DSCEFControl();
                lession_broswer.URL = strURL;
                sp_broswer.Children.Add(lession_broswer);

                // Matches the browser to the grid's laid-out size; Window_SizeChanged keeps it in
                // step afterwards.
                lession_broswer.Width = grid1.ActualWidth;
                lession_broswer.Height = grid1.ActualHeight;
            }
        }
        /// <summary>
        /// Does nothing until Window_Loaded has created the browser.
        /// </summary>
        public void LoadUrl(string url) {
            if (null != lession_broswer)
            {
                lession_broswer.LoadURL(url);
            }
        }
        private void Window_StateChanged(object sender, EventArgs e)
        {
        }

        #region 最大化最小化和关闭事件

        private void Max_Btn_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                this.state = System.Windows.WindowState.Maximized;
                // The current bounds are saved before resizing, so restore goes back to where the
                // user left the window.
                rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
                m_maxpath.Visibility = Visibility.Collapsed;
                m_restorepath.Visibility = Visibility.Visible;
                // Uses the working area of the monitor that holds the window, converted from
                // pixels by s_scale.
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(Handle);
                this.Left = screen.WorkingArea.Left / ObvoTor.StaticVariableEnum.s_scale;
                this.Top = screen.WorkingArea.Top / ObvoTor.StaticVariableEnum.s_scale;
                this.Width = screen.WorkingArea.Width / ObvoTor.StaticVariableEnum.s_scale;
                this.Height = screen.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                this.MaxHeight = screen.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                this.WindowState = System.Windows.WindowState.Maximized;
            }
            else if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.state = System.Windows.WindowState.Normal;
                // Puts back the bounds saved when maximizing; a minimized window matches neither
                // branch and only gets a layout pass.
                this.Left = rcnormal.Left;
                this.Top = rcnormal.Top;
                this.Width = rcnormal.Width;
                this.Height = rcnormal.Height;
                m_maxpath.Visibility = Visibility.Visible;
                m_restorepath.Visibility = Visibility.Collapsed;
                this.WindowState = System.Windows.WindowState.Normal;
            }
            this.UpdateLayout();
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Min_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        #endregion

        #region 窗口大小更改
        private void _menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles maximize the same way as Max_Btn_Click. Clearing dragflag keeps the mouse
            // moves that follow from taking the restore-on-drag path.
            if (e.ClickCount == 2)
            {
                dragflag = false;//重置拖动标志为假
                if (this.WindowState == System.Windows.WindowState.Normal)
                {
                    this.state = System.Windows.WindowState.Maximized;
                    rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
                    m_maxpath.Visibility = Visibility.Collapsed;
                    m_restorepath.Visibility = Visibility.Visible;
                    System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(Handle);
                    this.Left = screen.WorkingArea.Left / ObvoTor.StaticVariableEnum.s_scale;
                    this.Top = screen.WorkingArea.Top / ObvoTor.StaticVariableEnum.s_scale;
                    this.Width = screen.WorkingArea.Width / ObvoTor.StaticVariableEnum.s_scale;
                    this.Height = screen.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                    this.MaxHeight = screen.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                    this.WindowState = System.Windows.WindowState.Maximized;
                }
                else if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    this.state = System.Windows.WindowState.Normal;
                    this.Left = rcnormal.Left;
                    this.Top = rcnormal.Top;
                    this.Width = rcnormal.Width;
                    this.Height = rcnormal.Height;
                    m_maxpath.Visibility = Visibility.Visible;
                    m_restorepath.Visibility = Visibility.Collapsed;
                    this.WindowState = System.Windows.WindowState.Normal;
                }
                this.UpdateLayout();
            }
            else
            { dragflag = true; }//设置拖动标志为真
        }

        private void DockPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Re-arms restore-on-drag for the next press.
            dragflag = true;//设置拖动标志为真
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // No-op before Window_Loaded has built the browser.
            if (null != lession_broswer)
            {
                lession_broswer.Width = grid1.ActualWidth;
                lession_broswer.Height = grid1.ActualHeight;
            }
        }
        #endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels every close, Close_Btn_Click included, and hides the window instead, so the
            // instance and its browser stay alive.
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;
        }

        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // DragMove must run while the left button is held, hence this check.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (dragflag)//拖动判定
                {
                    // Dragging a maximized window first restores it to rcnormal's size, placed so
                    // the cursor keeps its relative spot.
                    if (this.state == System.Windows.WindowState.Maximized)
                    {
                        System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(Handle);
                        System.Windows.Point pt = System.Windows.Input.Mouse.GetPosition(this);
                        //双分屏模式用是windows分辨率的一半用
                        double wla = screen.WorkingArea.Width / ObvoTor.StaticVariableEnum.s_scale;//一体机实际分辨率
                        double wlef = screen.WorkingArea.Left / ObvoTor.StaticVariableEnum.s_scale;
                        // E.g. a working width of 1920, a cursor at 960 and a saved width of 1200
                        // give wl 600, so Left becomes wlef + 360 and the cursor sits halfway
                        // across the restored window.
                        double wl = (pt.X / wla) * (rcnormal.Width);//鼠标按下位置和全屏宽度的比例乘上之前存储的窗口宽度         
                        // wl exceeds pt.X only when the saved width is wider than the working
                        // area; the other branch then flips the offset.
                        if (pt.X > wl)
                        {
                            this.Left = wlef + pt.X - wl;
                        }
                        else
                        {
                            this.Left = wlef + wl - pt.X;
                        }
                        this.state = System.Windows.WindowState.Normal;
                        this.Width = rcnormal.Width;
                        this.Height = rcnormal.Height;
                        // Pins the restored window to the top of the working area, under the
                        // cursor on the caption.
                        this.Top = screen.WorkingArea.Top / ObvoTor.StaticVariableEnum.s_scale;
                        m_maxpath.Visibility = Visibility.Visible;
                        m_restorepath.Visibility = Visibility.Collapsed;
                        this.WindowState = System.Windows.WindowState.Normal;
                    }
                    // 让窗口可以拖动
                    this.DragMove();

                }
                else//其它拖动，如在窗口标题哪里连续点击两次
                {
                    DragMove();
                }
            }
        }
    }
}
