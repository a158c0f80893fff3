/*
 * Shows a list of names as VoteStuItem tiles in a borderless window that can be dragged,
 * maximized, restored and minimized from its own title bar. A caller fills LikePersonList and then
 * calls SetData, which clears m_stupanel and adds one tile per name using the current right-margin
 * gap m_length. Each size change recomputes that gap from the window width so the tiles spread
 * evenly across a row, and writes it onto every tile. Closing is refused unless it comes through
 * the close button or the IsRightCloseWindow setter has been used first.
 */
using RalvaRia.SyreMex.Windows.UserControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static RalvaRia.SyreMex.Tool.CommonTools.ManageWindows;
using static RalvaRia.ObteRix.StaticFunctionHelper;
using RalvaRia.ObteRix;
using System.Windows.Controls;
namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>
    /// LikePersonsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LikePersonsWindow : Window
    {
        /// <summary>
        /// Names to show; stays null until a caller assigns LikePersonList, so SetData needs it set
        /// first.
        /// </summary>
        List<string> m_likepersonlist  = null;
        /// <summary>
        /// Gate read by OnWindowClosing; while false, every close request is cancelled.
        /// </summary>
        bool m_isRightCloseWindow = false;
        /// <summary>
        /// Smallest right-hand gap, in device-independent units, left after each tile.
        /// </summary>
        int m_minlength=36;
        /// <summary>
        /// Current right-hand gap on the tiles; starts at the minimum and is replaced whenever
        /// CalculateItemsLength returns a different value.
        /// </summary>
        double m_length=36;
        /// <summary>
        /// Width counted for one tile when working out how many fit across a row.
        /// </summary>
        int m_itemlength=60;
        /// <summary>
        /// Space subtracted from the window width before tiles are counted.
        /// </summary>
        double m_panelleft = 20;
        /// <summary>
        /// Set after a title-bar double-click and cleared by the next title-bar mouse move with the
        /// left button held.
        /// </summary>
        bool m_doubleclick = false;
        #region 属性
        /// <summary>
        /// Write-only; setting it true lets a later Close() from outside get past OnWindowClosing.
        /// </summary>
        public bool IsRightCloseWindow
        {
            set { this.m_isRightCloseWindow = value; }
        }

        public List<String> LikePersonList
        {
            get { return m_likepersonlist; }
            set { m_likepersonlist = value; }
        }

        /// <summary>
        /// Reads and writes the content of the TitleName element; the getter calls ToString on that
        /// content.
        /// </summary>
        public String LikeTitle
        {
            get { return TitleName.Content.ToString(); }
            set { TitleName.Content = value; }
        }
        #endregion
        public LikePersonsWindow()
        {
            InitializeComponent();
            try
            {
                // A failed icon load is swallowed, so the window still opens without the custom
                // icon.
                this.Icon = new BitmapImage(new Uri(s_Teaching_ICon));
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// 使窗口可拖拽
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag must be raised before Close(), because OnWindowClosing runs during
                // Close() and would otherwise cancel it.
                this.m_isRightCloseWindow = true;
                this.Close();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("LikePersonsWindow[OnMouseClickCloseBtn]: " + ex.Message, true);
            }
        }

        public void SetData()
        {
            try
            {
                // Cleared first, so repeated calls replace the tiles instead of appending
                // duplicates.
                this.m_stupanel.Children.Clear();
                // A null LikePersonList throws here; the exception is logged and the panel is left
                // empty.
                foreach (String sname in LikePersonList)
                {
                    VoteStuItem item = new VoteStuItem();
                    item.StuName = sname;
                    // Only the right margin takes m_length, so new tiles match the gap
                    // OnSizeChanged_Window last computed; the bottom margin is fixed at 10.
                    item.Margin = new Thickness(item.Margin.Left,item.Margin.Top,m_length,10);
                    this.m_stupanel.Children.Add(item);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("LikeWindow[SetData]:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 关闭当前窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // Cancelling keeps the window open for any close not routed through the close
                // button or IsRightCloseWindow.
                if (!m_isRightCloseWindow)
                {
                    e.Cancel = true;
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("LikePersonsWindow[OnWindowClosing]:" + ex.Message, true);
            }
        }

        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The maximized state switches the button glyph to the m_backimg geometry and
                // shows the toolbar; other states only hide the toolbar.
                if (this.WindowState == WindowState.Maximized)
                {
                    this.m_maxpath.Data = (Geometry)this.FindResource("m_backimg");
                    this.m_waistToolbar.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.m_waistToolbar.Visibility = System.Windows.Visibility.Hidden;
                }
                // An unchanged gap means the tiles already have the right margin, so the loop is
                // skipped.
                double itemlength = CalculateItemsLength();
                if (itemlength==m_length) {
                    return;
                }
                // Each child is cast to VoteStuItem, which holds because SetData adds only those;
                // the left, top and bottom margins are kept.
                foreach (VoteStuItem item in m_stupanel.Children) {
                    item.Margin = new Thickness(item.Margin.Left, item.Margin.Top, itemlength, item.Margin.Bottom);
                }
                // Stored so tiles added by a later SetData use the same gap.
                m_length = itemlength;
            }
            catch(Exception ex)
            {
                InfoLog.write("LikePersonsWindow[OnSizeChanged_Window]:" + ex.Message, true);
            }
        }

        double CalculateItemsLength() {
            // Usable width: for a Width of 600 with no border, 600 - 20 = 580.
            double lenTotal = this.Width - m_panelleft - this.BorderThickness.Left - this.BorderThickness.Right;
            // The cast truncates lenTotal before the integer division by a 96-unit slot (60 for
            // the tile plus 36 for the gap); 580 / 96 gives 6 slots.
            int count = (int)lenTotal / (m_itemlength + m_minlength);
            // Leftover width after the whole slots: 580 - 6 * 96 = 4.
            double len = lenTotal - count * (m_itemlength+m_minlength);
            // The leftover is shared among the gaps: 36 + 4 / 6 ≈ 36.67, so while count is
            // positive the gap never drops below m_minlength.
            return m_minlength + len / count;
        }

        /// <summary>
        /// 窗口最大化还原
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                // Shared by the title-bar double-click and the maximize button; the glyph and
                // toolbar are set here as well as in OnSizeChanged_Window, which also runs after
                // the state change resizes the window.
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                    this.m_maxpath.Data = (Geometry)this.FindResource("s_backimg");
                    this.m_waistToolbar.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    WindowState = WindowState.Maximized;
                    this.m_maxpath.Data = (Geometry)this.FindResource("m_backimg");
                    this.m_waistToolbar.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("LikePersonsWindow[MaximizeOrRestore]:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 标题栏双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDoubleClick_TitleName(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MaximizeOrRestore();// 窗口最大化还原
                this.m_doubleclick = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("LikePersonsWindow[OnMouseDoubleClick_TitleName]:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 标题栏鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_TitleName(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // 窗口拖拽
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                {
                    // Dragging runs only when the window is not maximized, so a maximized window
                    // stays in place.
                    this.DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("LikePersonsWindow[OnMouseLeftButtonDown_TitleName]:" + ex.Message, true);
            }
        }

        private void OnMouseMove_TitleName(object sender, MouseEventArgs e)
        {
            try
            {

                // Any drag on the title bar after a double-click resets the flag.
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick) {
                    this.m_doubleclick = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("LikePersonsWindow[OnMouseMove_TitleName]:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();// 窗口最大化还原
        }

        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 加载完成时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once after loading, moving the window 80 units down from its initial position.
            this.Top += 80;
        }

    }
}
