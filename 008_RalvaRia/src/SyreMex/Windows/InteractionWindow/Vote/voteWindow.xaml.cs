/*
 * Lets the user build a vote's options, pick how they are labelled, and send the vote out over
 * MQTT, all in one dialog that is reused rather than recreated. Option rows live in m_votepanel;
 * each add or remove rebuilds the minimum-count combo box (m_secondselectBox) and then relabels
 * the rows through UpdateCurrentFlow according to m_currentType, which the four mode buttons
 * switch between "a" letters, "b" numbers, "c" group stems and "d" free text. Student name buttons
 * in m_stupanel, filled by AddStulist, insert a name into the focused row, but only in mode "d".
 * ResetData restores four empty rows in mode "c" and runs on construction, on the close button, on
 * HideWindow and after a send. Sending checks the rows, stores the options and both counts in
 * SysInfoData, publishes the request and opens the result window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.NetTools;
using Newtonsoft.Json.Linq;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.SyreMex.Tool.CommonTools;
using System.Windows.Threading;
using RalvaRia.ObteRix;
using System.Diagnostics;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Vote
{
    /// <summary>
    /// VoteWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VoteWindow : Window
    {
        /// <summary>
        /// 当前类型
        /// </summary>
        private string m_currentType = "d";

        /// <summary>
        /// 字母数组
        /// </summary>
        private string[] m_letterarr = new string[10] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };

        /// <summary>
        /// 数字数组
        /// </summary>
        private string[] m_numarr = new string[10] { "无", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

        /// <summary>
        /// 组数组
        /// </summary>
        private string[] m_grouparr = new string[10] { "甲", "乙", "丙", "丁", "戊", "己", "庚", "辛", "壬", "癸" };

        /// <summary>
        /// Set by a title-bar double-click and cleared by the next mouse move with the left button
        /// held; this file only writes it and never branches on it.
        /// </summary>
        private bool m_doubleclick;

        /// <summary>
        /// CalculateItemsLength treats each student button as taking m_itemlength plus at least
        /// this gap, so the two together (75) decide how many buttons fit on one row.
        /// </summary>
        private int m_minlength = 15; // item间的最小间隔
        /// <summary>
        /// Starts equal to the minimum gap; OnSizeChanged_Window replaces it, and AddItem uses the
        /// current value as the right margin of each new student button.
        /// </summary>
        private double m_length = 15; // item间的实际间隔
        private int m_itemlength = 60; // item自身长度
        /// <summary>
        /// Subtracted from the usable panel width in CalculateItemsLength.
        /// </summary>
        private double m_panelleft = 20; // 左边stk宽度

        /// <summary>
        /// 构造
        /// </summary>
        public VoteWindow()
        {
            // The named controls used by ResetData only exist after InitializeComponent, so it has
            // to run before the try block.
            InitializeComponent();
            try
            {
                // Because this runs here, the window opens in group mode with four rows even
                // though m_currentType is declared as "d".
                this.ResetData();
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));//修改投票弹窗的图标
            }
            catch (Exception ex)
            {
                // A failure is only logged, so the window can still be created with partly
                // initialised controls.
                InfoLog.write("投票控件初始化时出错：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancelling every close keeps the single instance alive so it can be shown again
                // later; the window leaves the screen through Hide in the close button, HideWindow
                // or a send.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("投票窗口关闭时出错：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 标题栏按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_TitleName(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove is skipped while maximized, so a maximized window cannot be dragged off
                // its docked position.
                if (e.ButtonState == MouseButtonState.Pressed && WindowState != System.Windows.WindowState.Maximized)
                {
                    DragMove();//拖动整个窗口使其随着鼠标移动  
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("投票窗口标题栏鼠标按下时出错：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 标题栏移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove_TitleName(object sender, MouseEventArgs e)
        {
            try
            {
                // Any drag with the left button clears the double-click flag that
                // OnMouseDoubleClick_TitleLab sets.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (m_doubleclick)
                    {
                        m_doubleclick = false;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("投票窗口标题栏鼠标移动时出错：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The rows are reset before hiding, so the next Show starts from the four-row
                // group default rather than the last edit.
                this.ResetData();
                this.Hide();
                // ClickVote(0) tells the shared event manager that the vote window is no longer
                // active; the same call closes HideWindow.
                System.GC.Collect();
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickVote(0);
            }
            catch (Exception ex)
            {
                InfoLog.write("投票窗口关闭时出错：" + ex.Message, true);
            }
        }

        /// <summary>   
        /// 退出Frame的回调函数   
        /// </summary>   
        /// <param name="frame"></param>   
        /// <returns></returns>   
        private Object ExitFrames(Object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            // Clearing Continue ends the nested loop that ResetData pushes; the null return is
            // just what DispatcherOperationCallback requires.
            return null;
        }

        /// <summary>
        /// 投票item获取到焦点
        /// </summary>
        /// <param name="sender"></param>
        private void OnGetFocused_SingleVote(VoteItem sender)
        {

        }

        /// <summary>
        /// 点击添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_AddVoteBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ten-row cap matches the ten-entry label arrays, which UpdateCurrentFlow and
                // the mode handlers index by row position; adding an eleventh row would overrun
                // them.
                if (m_votepanel.Children.Count >= 10)
                {
                    DsAlertWindow m_alert = new DsAlertWindow("提示", "选项最多添加10个", "confirm");
                    // The alert is registered with the shared window manager before ShowDialog, so
                    // other code can reach the open alert through m_alertwindow.
                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alert;
                    m_alert.ShowDialog();
                    return;
                }
                //添加  
                VoteItem item = new VoteItem();
                // Each new row gets the same two handlers that ResetData attaches, so rows added
                // here behave the same as the default four.
                item.GetFocused += OnGetFocused_SingleVote;
                item.RemoveCurruntItem += OnRemoveCurruntItem_VoteItem;
                m_votepanel.Children.Add(item);
                //刷新  
                this.OnControlAdded_VoteFlow();
                this.UpdateCurrentFlow();
            }
            catch (Exception m)
            {
                Trace.WriteLine("添加投票选项时出错：" + m.Message);
                InfoLog.write("投票窗口添加按钮点击时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 移除选项
        /// </summary>
        /// <param name="sender"></param>
        private void OnRemoveCurruntItem_VoteItem(VoteItem sender)
        {
            try
            {
                // The selection is read before Items.Clear, because clearing the items resets
                // SelectedIndex.
                int curselect = m_secondselectBox.SelectedIndex;
                this.m_secondselectBox.Items.Clear();
                for (int i = 0; i < m_votepanel.Children.Count; i++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    // The entry at position i is m_numarr[i], so the list always begins with "无"
                    // and has one entry per remaining row, in step with the row count.
                    item.Content = m_numarr[i];
                    item.Width = 56;
                    item.Template = Resources["Customize_ComboBoxItem"] as ControlTemplate;
                    this.m_secondselectBox.Items.Add(item);
                }
                if (m_votepanel.Children.Count != 0)
                {
                    // The old selection is clamped to the new last index; for example, with index
                    // 3 selected and three rows left, the selection moves to 2. An index still in
                    // range is restored unchanged.
                    if (m_votepanel.Children.Count < curselect + 1)
                    {
                        this.m_secondselectBox.SelectedIndex = m_votepanel.Children.Count - 1;
                    }
                    else
                    {
                        this.m_secondselectBox.SelectedIndex = curselect;
                    }
                }
                else
                {
                    // With no rows left the box falls back to a single "无" entry selected at index
                    // 0, so SelectedIndex never stays at -1 after a removal.
                    ComboBoxItem item = new ComboBoxItem();
                    item.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    item.Content = "无";
                    item.Width = 60;
                    item.Template = Resources["Customize_ComboBoxItem"] as ControlTemplate;
                    this.m_secondselectBox.Items.Clear();
                    this.m_secondselectBox.Items.Add(item);
                    this.m_secondselectBox.SelectedIndex = 0;
                }
                // The remaining rows are relabelled by their new positions, so removing B from A,
                // B, C, D gives A, B, C.
                this.UpdateCurrentFlow();
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口移除选项项回调出时错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 增加了item
        /// </summary>
        private void OnControlAdded_VoteFlow()
        {
            try
            {
                // Rows are only added here, so the old index stays in range; ResetData selects
                // index 0 right after calling this.
                int curselect = m_secondselectBox.SelectedIndex;
                this.m_secondselectBox.Items.Clear();
                for (int i = 0; i < m_votepanel.Children.Count; i++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    item.Content = m_numarr[i];
                    item.Width = 56;
                    item.Template = Resources["Customize_ComboBoxItem"] as ControlTemplate;
                    this.m_secondselectBox.Items.Add(item);
                }
                this.m_secondselectBox.SelectedIndex = curselect;
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口增加了选项时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 刷新投票选项的显示
        /// </summary>
        private void UpdateCurrentFlow()
        {
            try
            {
                // The preset modes label each row from its position: "a" uses m_letterarr, "b"
                // counts from 1, and "c" uses m_grouparr; all three lock the row. In mode "d"
                // nothing happens, so typed text is kept.
                if (m_currentType == "a")
                {
                    for (int i = 0; i < m_votepanel.Children.Count; i++)
                    {
                        VoteItem sitem = (VoteItem)m_votepanel.Children[i];
                        sitem.VoteText = m_letterarr[i];
                        sitem.ReadOnly = true;
                    }
                }
                if (m_currentType == "b")
                {
                    for (int i = 0; i < m_votepanel.Children.Count; i++)
                    {
                        VoteItem sitem = (VoteItem)m_votepanel.Children[i];
                        sitem.VoteText = (i + 1).ToString();
                        sitem.ReadOnly = true;
                    }
                }
                if (m_currentType == "c")
                {
                    for (int i = 0; i < m_votepanel.Children.Count; i++)
                    {
                        VoteItem sitem = (VoteItem)m_votepanel.Children[i];
                        sitem.VoteText = m_grouparr[i];
                        sitem.ReadOnly = true;
                    }
                }
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口刷新投票选项显示时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 重置控件数据
        /// </summary>
        private void ResetData()
        {
            try
            {
                // Button colours and m_currentType are set together so the highlighted button
                // always matches the mode the rows are labelled in.
                this.SetBtnsState(3);
                this.m_firstselectBox.SelectedIndex = 0;
                this.m_currentType = "c";
                // Student buttons are cleared as well; they come back only when AddStulist is
                // called again.
                this.m_votepanel.Children.Clear();
                this.m_stupanel.Children.Clear();
                for (int i = 0; i < 4; i++)
                {
                    VoteItem item = new VoteItem();
                    item.GetFocused += OnGetFocused_SingleVote;
                    item.RemoveCurruntItem += OnRemoveCurruntItem_VoteItem;
                    m_votepanel.Children.Add(item);
                }
                // The combo box is rebuilt before UpdateCurrentFlow and before the selection is
                // forced to 0, so the box shows exactly four entries ("无", 1, 2, 3) with the first
                // one selected.
                OnControlAdded_VoteFlow();
                UpdateCurrentFlow();
                this.m_secondselectBox.SelectedIndex = 0;

                // Queuing ExitFrames at Background priority and pushing a nested frame makes the
                // dispatcher work through all pending higher-priority work, such as layout and
                // rendering of the rebuilt rows, before ResetData returns.
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                Dispatcher.PushFrame(frame);
            }
            catch (Exception m)
            {
                InfoLog.write("投票重置控件时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        /// <param name="state"></param>
        private void SetBtnsState(int state)
        {
            try
            {
                // State 0 highlights the custom button, 1 letters, 2 numbers and 3 groups; in each
                // case the other three buttons get the shared inactive brushes. Any other value
                // changes nothing.
                if (state == 0)
                {
                    this.m_customizebtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFCAE18"));
                    this.m_customizeico.Fill = Brushes.White;
                    this.m_customizelab.Foreground = Brushes.White;
                    this.m_letterbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_letterico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_letterlab.Foreground = Brushes.Black;
                    this.m_number.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_numberico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_numberlab.Foreground = Brushes.Black;
                    this.m_groupbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_groupico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_grouplab.Foreground = Brushes.Black;
                }
                else if (state == 1)
                {
                    this.m_customizebtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_customizeico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_customizelab.Foreground = Brushes.Black;
                    this.m_letterbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFCAE18"));
                    this.m_letterico.Fill = Brushes.White;
                    this.m_letterlab.Foreground = Brushes.White;
                    this.m_number.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_numberico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_numberlab.Foreground = Brushes.Black;
                    this.m_groupbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_groupico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_grouplab.Foreground = Brushes.Black;
                }
                else if (state == 2)
                {
                    this.m_number.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFCAE18"));
                    this.m_numberico.Fill = Brushes.White;
                    this.m_numberlab.Foreground = Brushes.White;
                    this.m_letterbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_letterico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_letterlab.Foreground = Brushes.Black;
                    this.m_customizebtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_customizeico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_customizelab.Foreground = Brushes.Black;
                    this.m_groupbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_groupico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_grouplab.Foreground = Brushes.Black;
                }
                else if (state == 3)
                {
                    this.m_groupbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFCAE18"));
                    this.m_groupico.Fill = Brushes.White;
                    this.m_grouplab.Foreground = Brushes.White;
                    this.m_letterbtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_letterico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_letterlab.Foreground = Brushes.Black;
                    this.m_number.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_numberico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_numberlab.Foreground = Brushes.Black;
                    this.m_customizebtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEEEEE"));
                    this.m_customizeico.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB1B1B1"));
                    this.m_customizelab.Foreground = Brushes.Black;
                }
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口设置按钮状态时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 点击自定义
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Customize(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike the other mode buttons there is no check for the current mode, so
                // clicking custom again also wipes text the user has already typed.
                this.SetBtnsState(0);
                for (int i = 0; i < m_votepanel.Children.Count; i++)
                {
                    VoteItem sitem = (VoteItem)m_votepanel.Children[i];
                    // Every row is emptied and unlocked, so in mode "d" the user has to type each
                    // option or insert student names.
                    sitem.VoteText = string.Empty;
                    sitem.ReadOnly = false;
                }
                this.m_currentType = "d";
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口点击自定义时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 点击字母
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Letter(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SetBtnsState(1);
                // Re-clicking the active mode only repaints the buttons; the rows are rewritten
                // only when the mode actually changes.
                if (this.m_currentType != "a")
                {
                    for (int i = 0; i < m_votepanel.Children.Count; i++)
                    {
                        VoteItem sitem = (VoteItem)m_votepanel.Children[i];
                        sitem.VoteText = string.Empty;
                        // Labels come from the row index, so at most ten rows can be labelled,
                        // which matches the cap in OnClick_AddVoteBtn.
                        sitem.VoteText = m_letterarr[i];
                        sitem.ReadOnly = true;
                    }
                    this.m_currentType = "a";
                }
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口点击字母时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 点击数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Number(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SetBtnsState(2);
                if (m_currentType != "b")
                {
                    for (int i = 0; i < m_votepanel.Children.Count; i++)
                    {
                        VoteItem sitem = (VoteItem)m_votepanel.Children[i];
                        sitem.VoteText = string.Empty;
                        // Numbers start at 1, so row index 0 shows "1".
                        sitem.VoteText = (i + 1).ToString();
                        sitem.ReadOnly = true;
                    }
                    this.m_currentType = "b";
                }
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口点击数字时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 点击组数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Group(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SetBtnsState(3);
                if (this.m_currentType != "c")
                {
                    for (int i = 0; i < m_votepanel.Children.Count; i++)
                    {
                        VoteItem sitem = (VoteItem)m_votepanel.Children[i];
                        sitem.VoteText = string.Empty;
                        // Group labels use the same row indexing as the letter mode; this is also
                        // the mode that ResetData sets.
                        sitem.VoteText = m_grouparr[i];
                        sitem.ReadOnly = true;
                    }
                    this.m_currentType = "c";
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("投票窗口点击组时出错：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 排序学生
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int SortCompareName(StudentInfo item1, StudentInfo item2)
        {
            // Null entries sort before any student, and two nulls count as equal, so Sort never
            // reads Student_Name on a null.
            if (item1 == null && item2 == null)
            {
                return 0;
            }
            else if (item1 != null && item2 == null)
            {
                return 1;
            }
            else if (item1 == null && item2 != null)
            {
                return -1;
            }
            // string.Compare with no other arguments uses the current culture's ordering for the
            // names.
            return string.Compare(item1.Student_Name, item2.Student_Name);
        }

        /// <summary>
        /// 生成学生列表
        /// </summary>
        public void AddStulist()
        {
            try
            {
                // This is the shared online list itself, not a copy, so the Sort below reorders it
                // in place for every other reader of m_onlinestulist.
                List<StudentInfo> list = SysInfoData.m_staticsysinfodata.m_onlinestulist;//将所有在线学生存储起来
                list.Sort(SortCompareName);
                //将投票学生界面的所有元素清除掉
                m_stupanel.Dispatcher.BeginInvoke(new Action(delegate { m_stupanel.Children.Clear(); }));
                foreach (StudentInfo item in list)//将当前在在线用户的姓名挨个打印出来
                {
                    // Each name becomes its own background dispatcher operation, so a long list is
                    // built in small steps between other UI work.
                    m_stupanel.Dispatcher.BeginInvoke(DispatcherPriority.Background, new AddItemDelegate(this.AddItem), item.Student_Name);
                }
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口下添加学生列表时出错：" + m.Message, true);
            }
        }

        delegate void AddItemDelegate(string stuname);
        private void AddItem(string stuname)
        {
            VoteStuItem stubtn = new VoteStuItem();
            // The right margin uses m_length as it is when the operation runs; later resizes
            // update it through OnSizeChanged_Window.
            stubtn.Margin = new Thickness(0, 0, m_length, 10);
            stubtn.StuName = stuname;
            stubtn.Cursor = Cursors.Hand;
            // The student button cannot take focus, so clicking it leaves focus in the option text
            // box, which the IsFocused check in OnMouseDown_Stubtn depends on.
            stubtn.Focusable = false;
            stubtn.MouseDown += OnMouseDown_Stubtn;
            this.m_stupanel.Children.Add(stubtn);
        }

        /// <summary>
        /// 点击学生按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDown_Stubtn(object sender, EventArgs e)
        {
            try
            {
                // Names can only be inserted in free-text mode, because the preset modes lock rows
                // to generated labels.
                if (m_currentType != "d")
                {
                    DsAlertWindow m_alert = new DsAlertWindow("提示", "请选择自定义输入模式", "confirm");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alert;
                    m_alert.ShowDialog();
                    return;
                }
                foreach (VoteItem item in m_votepanel.Children)
                {
                    // Only the row whose text box currently has focus gets the name; if none has
                    // focus, the loop ends and the "请选择输入框" alert is shown.
                    if (item.VoteTextBox.IsFocused)
                    {
                        VoteStuItem stubtn = (VoteStuItem)sender;
                        // The combined length is limited to 10 characters; a name that would
                        // exceed it is dropped silently, with no alert.
                        if (item.VoteText.Length + stubtn.StuName.Length > 10)
                        {
                            //当条目是上限的时候就不添加了
                            return;
                        }
                        // The caret position is saved first because assigning VoteText can move
                        // it.
                        int selectionstart = item.selectionstart;//复制光标的位置
                        item.VoteText = item.VoteText.Insert(item.selectionstart, stubtn.StuName);//向光标的位置加入添加的学生的姓名
                        // The caret is placed right after the inserted name; for example, text
                        // "AB" with the caret at 1 and the name "Lee" becomes "ALeeB" with the
                        // caret at 4.
                        item.selectionstart = selectionstart + stubtn.StuName.Length;//复制新的光标的位置
                        return;
                    }
                }
                DsAlertWindow m_alert2 = new DsAlertWindow("提示", "请选择输入框", "confirm");
                ManageWindows.m_staticmanagewindows.m_alertwindow = m_alert2;
                m_alert2.ShowDialog();
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口点击学生名字按钮时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // Here the window is hidden before it is reset, the reverse of the close-button
                // order, and the same ClickVote(0) notification follows.
                this.Hide();
                System.GC.Collect();
                this.ResetData();
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickVote(0);
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口隐藏时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 发送投票信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_SendBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checks run in a fixed order and stop at the first failure: online students,
                // at least two rows, a minimum count chosen, no blank option, no duplicate
                // options.
                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                {
                    DsAlertWindow m_alert = new DsAlertWindow("提示", "暂无在线同学", "confirm");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alert;
                    m_alert.ShowDialog();
                    return;
                }
                if (m_votepanel.Children.Count < 2)
                {
                    DsAlertWindow m_alert = new DsAlertWindow("提示", "选项个数至少为2个", "confirm");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alert;
                    m_alert.ShowDialog();
                    return;
                }
                if (this.m_secondselectBox.SelectedIndex == -1)
                {
                    DsAlertWindow m_alert = new DsAlertWindow("提示", "最少参与投票的人数", "confirm");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alert;
                    m_alert.ShowDialog();
                    return;
                }
                foreach (VoteItem item in m_votepanel.Children)
                {
                    // Only spaces are trimmed here, while the duplicate check below uses Trim()
                    // and so removes all whitespace.
                    if (item.VoteText.Trim(' ') == "")
                    {
                        DsAlertWindow m_alert = new DsAlertWindow("提示", "请输入全部选项", "confirm");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = m_alert;
                        m_alert.ShowDialog();
                        return;
                    }
                }
                // Every ordered pair is compared, so each duplicate pair is found twice, but the
                // first match already returns.
                for (int i = 0; i < m_votepanel.Children.Count; i++)
                {
                    for (int j = 0; j < m_votepanel.Children.Count; j++)
                    {
                        if (i != j && ((VoteItem)m_votepanel.Children[i]).VoteText.Trim() == ((VoteItem)m_votepanel.Children[j]).VoteText.Trim())
                        {
                            DsAlertWindow m_alert = new DsAlertWindow("提示", "存在相同的投票选项", "confirm");
                            ManageWindows.m_staticmanagewindows.m_alertwindow = m_alert;
                            m_alert.ShowDialog();
                            return;
                        }
                    }
                }
                ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                // If the listening state is still "无", it is switched to "结标" and announced on the
                // same three topics before the vote goes out, and the main window's indicator is
                // refreshed.
                if (SysInfoData.m_staticsysinfodata.m_listencarefully == "无")
                {
                    SysInfoData.m_staticsysinfodata.m_listencarefully = "结标";
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("/lecturerSide/SubmitSomething", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("/SchoolControlSide/SubmitMessages", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("/AllClientSide/SendToClient", JsonTool.m_staticjsontool.SendListencarefullyToClass());
                    ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();
                }
                // The shared option list is rebuilt from scratch; each entry holds the option text
                // under both "Answer" and "key", with "value" set to false.
                SysInfoData.m_staticsysinfodata.m_voteitems.Clear();
                List<string> curvotelist = new List<string>();
                foreach (VoteItem v in m_votepanel.Children)
                {
                    JObject pbitem = new JObject();
                    pbitem["Answer"] = v.VoteText;
                    pbitem["key"] = v.VoteText;
                    pbitem["value"] = false;
                    SysInfoData.m_staticsysinfodata.m_voteitems.Add(pbitem);
                    // The texts are also copied into curvotelist so they survive the ResetData
                    // call below.
                    curvotelist.Add(v.VoteText);
                }
                // Derived from the first combo box: index 0 gives 2, index 1 gives 1, index 2
                // gives 0.
                SysInfoData.m_staticsysinfodata.m_votecdt = 2 - this.m_firstselectBox.SelectedIndex;
                // One more than the selected index; for example, the "2" entry at index 2 gives a
                // limit of 3, and the leading "无" entry gives 1.
                SysInfoData.m_staticsysinfodata.m_votelmt = this.m_secondselectBox.SelectedIndex + 1;
                int votetype = 0;
                // Free-text mode sends type 0, while any preset labelling mode sends type 1.
                if (!m_currentType.Equals("d"))
                {
                    votetype = 1;
                }
                // The same request body is built again for each of the three topics and for the
                // second MQTT tool, so all four receivers get identical content.
                MQTTTool.m_staticmqtttool.SendMsgToTopic("/AllClientSide/SendToClient", JsonTool.m_staticjsontool.SendStuVoteRequire(votetype));
                MQTTTool.m_staticmqtttool.SendMsgToTopic("/SchoolControlSide/SubmitMessages", JsonTool.m_staticjsontool.SendStuVoteRequire(votetype));
                MQTTTool.m_staticmqtttool.SendMsgToTopic("/lecturerSide/SubmitSomething", JsonTool.m_staticjsontool.SendStuVoteRequire(votetype));
                RalvaRia.CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendStartVote(JsonTool.m_staticjsontool.SendStuVoteRequire(votetype));

                // The reset happens only after every value it would change has been read into
                // SysInfoData or curvotelist.
                ResetData();

                // The statistics record uses the values just stored in SysInfoData together with
                // the option count and texts captured before the reset.
                DataStatisticsController.m_DataStatisticsController.AddNewVote(SysInfoData.m_staticsysinfodata.m_votecdt, SysInfoData.m_staticsysinfodata.m_votelmt, curvotelist.Count, curvotelist);
                this.Hide();
                System.GC.Collect();
                // SetData runs before Show so the result window opens with the new vote's data,
                // and setting Normal brings it back if it was minimized.
                ManageWindows.m_staticmanagewindows.m_voteresultwindow.SetData();
                ManageWindows.m_staticmanagewindows.m_voteresultwindow.Show();
                ManageWindows.m_staticmanagewindows.m_voteresultwindow.WindowState = System.Windows.WindowState.Normal;
            }
            catch (Exception m)
            {
                Trace.WriteLine(m.Message);
                InfoLog.write("投票窗口点击发送时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 点击最大化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            this.MaximizeOrRestore();
        }

        /// <summary>
        /// 点击最小化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 最大化或复原
        /// </summary>
        private void MaximizeOrRestore()
        {
            //比较窗口的状态 WindowState.Maximized 为最大化  
            try
            {
                // The toolbar is shown only when maximized, and the title icon geometry changes to
                // match the new state.
                if (WindowState != System.Windows.WindowState.Maximized)
                {
                    WindowState = System.Windows.WindowState.Maximized;//最大化窗口  
                    m_maxpath.Data = (Geometry)this.FindResource("zuidahua"); //应用最大化的图片  
                    this.m_waistToolbar.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    WindowState = System.Windows.WindowState.Normal;//默认窗口  
                    m_maxpath.Data = (Geometry)this.FindResource("quxiaozuidahua"); //应用默认窗口的图片  
                    this.m_waistToolbar.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口最大化或回复时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 双击标题栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDoubleClick_TitleLab(object sender, MouseButtonEventArgs e)
        {
            MaximizeOrRestore();//最大化或复原，设置窗口状态  
            m_doubleclick = true;
        }

        /// <summary>
        /// 窗口大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // This keeps the icon and toolbar in step when the window is maximized by means
                // other than MaximizeOrRestore; in the other states only the toolbar is hidden
                // here.
                if (WindowState == System.Windows.WindowState.Maximized)
                {
                    m_maxpath.Data = (Geometry)this.FindResource("zuidahua"); //应用最大化的图片  
                    this.m_waistToolbar.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.m_waistToolbar.Visibility = Visibility.Collapsed;
                }
                double curlength = this.CalculateItemsLength();
                // If the gap has not changed, the buttons are left as they are, so they are not
                // rebuilt on every resize.
                if (curlength == m_length)
                {
                    return;
                }
                //更新item的长度  
                foreach (VoteStuItem item in m_stupanel.Children)
                {
                    // Only the right margin changes; the left, top and bottom margins are kept as
                    // they are.
                    item.Margin = new Thickness(item.Margin.Left, item.Margin.Top, curlength, item.Margin.Bottom);
                }
                m_length = curlength;
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口大小改变时出错：" + m.Message, true);
            }
        }

        /// <summary>
        /// 计算条目之间的长度
        /// </summary>
        /// <returns></returns>
        private double CalculateItemsLength()
        {
            try
            {
                //刷新面板：算出面板一行能显示多少item，然后计算出item之间的实际间距
                int count;//面板一行能显示多少item
                double dist;//剩余的最小间距空间（面板剩余的那一段空间）
                double length;//item之间得到最小长度
                // Half of the inner window width minus the left panel width; for example, Width
                // 1000 with 1-pixel borders gives 998 / 2 - 20 = 479.
                double limitWidth = (this.Width - this.BorderThickness.Left - this.BorderThickness.Right) / 2 - m_panelleft; //面板可用宽度
                // The cast applies to limitWidth before the integer division, so 479 / 75 gives 6
                // buttons per row.
                count = (int)limitWidth / (m_itemlength + m_minlength);
                dist = limitWidth - count * (m_itemlength + m_minlength);
                // The leftover space is spread across the gaps: 479 - 6 * 75 = 29, so the gap
                // becomes 15 + 29 / 6, about 19.83.
                length = m_minlength + dist / count;
                return length;
            }
            catch (Exception m)
            {
                InfoLog.write("投票窗口计算条目长度时出错：" + m.Message + "\r\n" + m.StackTrace, true);
                // On failure the gap is 0, which OnSizeChanged_Window then applies to every
                // student button.
                return 0;
            }
        }

        /// <summary>
        /// 窗口加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is moved 80 pixels down from where it opened once loading is done.
            this.Top += 80;
        }
    }
}
