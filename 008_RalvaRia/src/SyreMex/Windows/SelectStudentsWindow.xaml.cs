/*
 * A reusable WPF dialog for picking students. Each StudentItem in m_stupanel stands for the online
 * student at the same index in SysInfoData.m_staticsysinfodata.m_onlinestulist, and the "select
 * all" box and the "已选N人" count label are kept in step with the items' check states. Submit copies
 * the checked students' login names and names into UserList and UserName, sets ClickSureBtn and
 * hides the window. Closing is always cancelled, so the one instance is hidden and shown again,
 * and HideWindow clears the list between uses. A custom title bar handles maximize, restore,
 * minimize and dragging, and resizing spreads leftover width evenly into the gaps between items.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using System.Windows.Media;
using RalvaRia.SyreMex.Tool.CommonTools;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// SelectStudentsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectStudentsWindow : Window, IComponentConnector
    {
        #region private field
        JArray m_userlist = new JArray();
        JArray m_username = new JArray();
        bool m_clicksurebtn;
        /// <summary>
        /// Lower bound of the gap; CalculateItemsLength adds each item's share of the leftover
        /// width to this.
        /// </summary>
        int m_minlength = 16; //控件间的最小间隔
        /// <summary>
        /// Gap last applied to the items' right margins; Window_SizeChanged compares against it and
        /// skips the relayout when it is unchanged.
        /// </summary>
        double m_length = 16.6; //学生控件间的距离
        int m_itemlength = 120; //学生控件的大小
        double m_panelleft = 16.6; //面板距离窗口左侧的距离
        /// <summary>
        /// Set by a title double-click so the next drag move does not restore and drag the window
        /// again.
        /// </summary>
        bool m_doubleclick;
        object obj = new object();
        #endregion

        #region public property
        /// <summary>
        /// True only after a submit with at least one checked student; the close button and any
        /// failed submit leave it false.
        /// </summary>
        public bool ClickSureBtn
        {
            get {
                return m_clicksurebtn;
            }
        }

        /// <summary>
        /// Login names from the last successful submit; an unsuccessful submit keeps the earlier
        /// array.
        /// </summary>
        public  JArray UserList
        {
            get {
                return m_userlist;
            }
        }

        public JArray UserName
        {
            get {
                return m_username;
            }
        }
        #endregion

        /// <summary>
        /// A failure to load the icon is swallowed, so the window still opens without one;
        /// ResetData then starts it with an empty, unchecked list.
        /// </summary>
        public SelectStudentsWindow()
        {
            InitializeComponent();
            try
            {
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {
            }
            ResetData();
        }

        #region event handle function
        /// <summary>
        /// Hides without calling ResetData, so the items and their check states remain for the next
        /// showing, unlike HideWindow.
        /// </summary>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                m_clicksurebtn = false;
                Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("单击学生列表右上角关闭按钮出现异常：" + ex.Message, true);
            }
        }

        private void OnClick_SelectAllCbox(object sender, RoutedEventArgs e)
        { 
            try
            {
                // Checking marks every item and reports the full child count; unchecking clears
                // them all and reports 0, with no recount needed.
                if (m_selectallcbox.IsChecked == true)
                {
                    foreach (StudentItem itm in m_stupanel.Children)
                    {
                        itm.IsChecked = true;
                    }
                    m_personnumlab.Content = string.Format("已选{0}人", m_stupanel.Children.Count);
                }
                else
                {
                    foreach (StudentItem itm in m_stupanel.Children)
                    {
                        itm.IsChecked = false;
                    }
                    m_personnumlab.Content = string.Format("已选{0}人", 0);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("点击“选择全部”按钮出现异常：" + ex.Message, true);
            }
        }

        private void OnClick_Submitbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                //判断学生列表中学生个数为0或没有选择学生
                bool anyChecked = false;
                // Cleared first so that a rejected or failing submit never leaves an earlier true
                // behind.
                m_clicksurebtn = false;
                foreach (StudentItem itm in m_stupanel.Children)
                {
                    if (itm.IsChecked)
                        anyChecked = true;
                }
                // Submit goes through only when at least one student is checked. On an empty panel
                // anyChecked stays false, so the prompt is shown and the window stays open.
                if (m_stupanel.Children.Count != 0 && anyChecked)
                {
                    JArray userlist = new JArray();
                    JArray userName = new JArray();
                    // Walks from the last child to the first, so the arrays come out in reverse
                    // panel order; child i-1 is read against list entry i-1, which requires the
                    // panel and the online list to be in the same order and of at least the same
                    // length. For example, with three items where the first and third are checked,
                    // userlist becomes [third, first].
                    for (int i = m_stupanel.Children.Count; i > 0; i--)
                    {
                        if (((StudentItem)m_stupanel.Children[i - 1]).IsChecked)
                        {
                            userlist.Add(SysInfoData.m_staticsysinfodata.m_onlinestulist[i - 1].Login_Name);
                            userName.Add(SysInfoData.m_staticsysinfodata.m_onlinestulist[i - 1].Student_Name);
                       }
                    }
                    // The new arrays replace the old ones only here, after the loop has finished.
                    m_userlist = userlist;
                    m_username = userName;
                    m_clicksurebtn = true;
                    Hide();
                }
                else
                {
                    MessageBox.Show("请先选择学生再执行此操作", "提示");
                }
                    
            }
            catch (Exception ans)
            {
                Trace.WriteLine(ans.Message);
                InfoLog.write("選擇學生窗口中提交成員列表時出現異常：" + ans.Message, true);
            }
        }

        /// <summary>
        /// set data every time when block showing current window.
        /// </summary>
        private void ResetData()
        {
            try
            {
                m_stupanel.Children.Clear();
                m_personnumlab.Content = "已选0人";
                m_selectallcbox.IsChecked = false;
            }
            catch (Exception ex)
            {
                InfoLog.write("清空当前选择的学生列表出现异常：" + ex.Message, true);
            }

        }

        public void SetData()
        {
            try
            {
                lock (obj)
                {
                }
                    
            }
            catch (Exception ex)
            {
                Trace.WriteLine("OnSetStuList_Handle出现异常：" + ex.Message);
                InfoLog.write("设置学生列表时出现异常：" + ex.Message, true);
            }
        }

        private void OnMouseLeftButtonDown_SI(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Starts true, so an empty panel counts as fully checked and ticks the select-all
                // box.
                bool isAllChecked = true;
                int i = 0;
                foreach (StudentItem itm in m_stupanel.Children)
                {
                    if (!itm.IsChecked)
                    {
                        isAllChecked = false;
                    }
                    else
                    {
                        i++;
                    }
                }
                // The label shows the recounted number, and the select-all box is ticked only when
                // no item is left unchecked.
                m_personnumlab.Content = string.Format("已选{0}人", i);
                if (isAllChecked)
                {
                    m_selectallcbox.IsChecked = true;
                }
                else
                {
                    m_selectallcbox.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("在学生列表选择學生時出現異常：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public  void HideWindow()
        {
            try
            {
               
                // Hidden first, then cleared, so the reset happens while the window is not
                // visible.
                Hide();
                ResetData();
            }
            catch (Exception ex)
            {
                InfoLog.write("隱藏窗口時出現異常：" + ex.Message, true);
            }
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // Every close request is cancelled, so the instance is never destroyed; the
                // title-bar close button and HideWindow hide it instead.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("关闭窗口时出现异常：" + ex.Message, true);
            }
        }

        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        /// <summary>
        /// 窗口最大化或正常化
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                    m_maxpath.Data = (Geometry)FindResource("maxbtnpathdata");
                }
                else
                {
                    WindowState = WindowState.Maximized;
                    m_maxpath.Data = (Geometry)FindResource("reducebtnpathdata");
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("设置窗口最大化或最小化时出现异常：" + ex.Message, true);
            }
        }

        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void TitleName_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MaximizeOrRestore();
            m_doubleclick = true;
        }

        private void TitleName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Maximized windows are not dragged here; TitleName_MouseMove restores them first
                // and then starts the drag.
                if (e.ButtonState == MouseButtonState.Pressed &&
                    WindowState != WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("按下标题移动窗口出现异常：" + ex.Message, true);
            }

        }


        private void TitleName_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The move right after a double-click is consumed so the window just maximized
                    // is not pulled back to normal.
                    if (m_doubleclick)
                    {
                        m_doubleclick = false;
                        return;
                    }

                    if (WindowState == WindowState.Maximized)
                    {
                        WindowState = WindowState.Normal;
                        ManageWindows.POINT pt = new ManageWindows.POINT();
                        ManageWindows.GetCursorPos(out  pt);
                        // Centers the restored window horizontally under the cursor, clamped at
                        // the left screen edge. For example, cursor X 300 and Width 800 give -100,
                        // so Left becomes 0.
                        var _temp = pt.X - Width/2;
                        if (_temp < 0)
                            Left = 0;
                        else
                            Left = pt.X - Width/2;
                        Top = 0;
                        m_maxpath.Data = (Geometry)FindResource("maxbtnpathdata");
                        DragMove();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("移动窗体出现异常：" + ex.Message, true);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Keeps the restore glyph in step when maximizing happens without
                // MaximizeOrRestore.
                if(WindowState == WindowState.Maximized)
                {
                    m_maxpath.Data = (Geometry)FindResource("reducebtnpathdata");
                }
                double size = CalculateItemsLength();
                if (size == m_length)
                    return;
                foreach (StudentItem itm in m_stupanel.Children)
                {
                    // Only the right margin carries the computed gap; the other sides keep their
                    // values.
                    itm.Margin = new Thickness(itm.Margin.Left, itm.Margin.Top, size, itm.Margin.Bottom);
                }
                m_length = size;
            }
            catch (Exception ex)
            {
                InfoLog.write("修改窗口尺寸出现异常：" + ex.Message, true);
            }
        }
        #endregion

        /// <summary>
        /// 计算学生子项之间的距离
        /// </summary>
        /// <returns></returns>
        private double CalculateItemsLength()
        {
            try
            {
                // Usable width is the window width less the panel's left offset and both border
                // sides.
                double panelwidth = Width - m_panelleft;
                double panelbodywidth = panelwidth - BorderThickness.Left - BorderThickness.Right;
                // How many item-plus-minimum-gap slots fit on one line, rounded down.
                int maxnumofline = (int)(panelbodywidth / (m_itemlength + m_minlength));
                double spacewidth = panelbodywidth - maxnumofline * (m_itemlength + m_minlength);
                // The leftover width is shared equally among those slots. For example, Width 800
                // with no border gives 783.4, 5 slots of 136 take 680, and 103.4 / 5 + 16 gives a
                // gap of 36.68.
                double lengthbetween = m_minlength + spacewidth / maxnumofline;
                return lengthbetween;
            }
            catch (Exception ex)
            {
                InfoLog.write("计算单位距离出现异常：" + ex.Message+"，堆栈轨迹："+ex.StackTrace, true);
            }
            // Reached only after an exception; a result of 0 then gets applied as the items' right
            // margins unless m_length already equals 0.
            return 0;
        }
    }
}
