using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass.UserControls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass
{
    /// <summary>
    /// PaperPenClassSubQuestionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PaperPenClassSubQuestionWindow : Window
    {
        /// <summary>
        /// Signature matching AddItem1, so that method can be passed to Dispatcher.Invoke together
        /// with its four arguments.
        /// </summary>
        private delegate void AddItemDelegate1(string loginname, string stuname, bool submit, int index);

        /// <summary>
        /// Signature matching AddItem2; the submission handlers use it with Dispatcher.Invoke to
        /// relabel the card at a given index, MAC included.
        /// </summary>
        private delegate void AddItemDelegate2(string loginname, string stuname, bool submit, int index, string Mac);
        // 学生提交项
        public struct stuPictureItemsList
        {
            /// <summary>
            /// MAC of a board that got a card in RoBotClassAddItem or PenDoClassAddItem; the
            /// submission handlers ignore any MAC that is not found in this list.
            /// </summary>
            public string Mac;
            public bool submit;
        }
        /// <summary>
        /// Write-only flag with no getter; ResetData sets the backing field back to false.
        /// </summary>
        public bool IsOpened//学生上台讲解是否打开
        {
            set
            {
                m_isOpened = value;
            }
        }
        private bool m_isOpened;
        /// <summary>
        /// Number of selected cards shown in m_countlab, kept as a running count by
        /// OnClick_CheckItem and OnClick_CheckBox rather than recounted from the cards.
        /// </summary>
        private int m_selectedcount;
        private string m_imagepath;
        private System.Drawing.Image m_stuanspic;
        /// <summary>
        /// Cards created for boards in the robot and Pendo flows. The point handlers record a point
        /// only when a card here carries the sending MAC, and after a submission its Count is the
        /// base for the unsubmitted figure.
        /// </summary>
        private List<StuPictrueItem> m_stuPictureItems = new List<StuPictrueItem>();
        /// <summary>
        /// Write-only; stores the image in m_questionpic.
        /// </summary>
        public System.Drawing.Image QuestionImage
        {
            set
            {
                m_questionpic = value;
            }
        }
        private System.Drawing.Image m_questionpic;
        private string m_anstype;
        private int m_minlength = 7;//问题绝对值最小的行数
        /// <summary>
        /// Used as the right margin of every card added to m_stupanel.
        /// </summary>
        private double m_rowlength = 7;//问题行间距
        private string m_stupicname = "";
        /// <summary>
        /// Per-student submission records, in the order the cards are relabeled; SetData fills it,
        /// the submission handlers sort it, and while it is empty they drop every submission.
        /// </summary>
        private List<StudentSubInfo> m_stuPictrueList = new List<StudentSubInfo>();
        /// <summary>
        /// One entry per carded board MAC; ResetData leaves it alone, and CloseSunQuestionWindows
        /// clears it.
        /// </summary>
        private List<stuPictureItemsList> m_stuPictureItemsList = new List<stuPictureItemsList>();
        /// <summary>
        /// Windows that ResetData and a successful robot explain close and then forget.
        /// </summary>
        public List<InClassTest.SubQuestion.RobotSingleWindow> m_RobotSinglewindowsList = new List<InClassTest.SubQuestion.RobotSingleWindow>();
        /// <summary>
        /// Count of distinct submitters, copied from m_RBsubmitsum.Count after each accepted
        /// submission and zeroed by ResetData.
        /// </summary>
        private int m_SubmissionTotal = 0;

        /// <summary>
        /// 笔迹点信息：笔状态、坐标与时间粒度
        /// </summary>
        public struct PointInfo
        {
            /// <summary>
            /// Raw state value delivered with the point by the pen event; the handlers decide
            /// whether to store a point by comparing this value with the us of the last stored
            /// point.
            /// </summary>
            public ushort us;
            public System.Windows.Point pt;
            /// <summary>
            /// Value of m_TimeGranules when the point arrived; at one tick per 50 ms, a value of 40
            /// is about 2 seconds after the timer started.
            /// </summary>
            public int TimeGranules;
        }
        // 每条线的坐标信息

        public List<PointInfo> m_pts = new List<PointInfo>();
        // mac 与 坐标集

        public Dictionary<string, List<PointInfo>> m_keyValuePairs = new Dictionary<string, List<PointInfo>>();
        // 获取答案个数的List
        public struct SubmitPonitSum
        {
            /// <summary>
            /// Number of points stored for Mac at the moment its submission was received.
            /// </summary>
            public int p;
            public string Mac;
        }
        /// <summary>
        /// Gets a new entry on every accepted submission, so a student who submits twice appears
        /// twice with two point counts; cleared by CloseSunQuestionWindows.
        /// </summary>
        public List<SubmitPonitSum> m_sps = new List<SubmitPonitSum>();
        /// <summary>
        /// Thread-pool timer whose only job is to advance m_TimeGranules; created stopped, started
        /// with a 50 ms period by the add-item methods and stopped by CloseSunQuestionWindows.
        /// </summary>
        private Timer m_HandWBPointtimer;
        /// <summary>
        /// Tick counter written on the timer's thread and read by the point handlers; reset to 0
        /// when the window is closed through CloseSunQuestionWindows.
        /// </summary>
        private int m_TimeGranules = 0;
        private DateTime m_questiontime;
        // 机器人提交答案List
        public List<string> m_RBsubmitsum = new List<string>();

        /// <summary>
        /// Static, so every instance of this window shares it; both submission handlers hold it
        /// while they update the lists and cards.
        /// </summary>
        public static object PenPaperobj1 = new object();

        /// <summary>
        /// The timer is created with infinite due time and period, so no ticks happen until an
        /// add-item method calls Change. Any exception here is swallowed; because the icon is
        /// loaded first, a failure there also leaves the timer uncreated.
        /// </summary>
        public PaperPenClassSubQuestionWindow()
        {
            InitializeComponent();
            try
            {
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
                m_HandWBPointtimer = new Timer(DetectionDisk, null, Timeout.Infinite, Timeout.Infinite);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 计时器，每50毫秒触发一次
        /// </summary>
        /// <param name="sender"></param>
        private void DetectionDisk(object sender)
        {
            // Timer callback; each call adds one tick, which gives the time base stored in
            // PointInfo.TimeGranules.
            m_TimeGranules++;
        }

        #region 机器人有参
        //机器人接受坐标
        private void M_robotPenTool_EVENT_RobotPenInfoHandler(string sMac, ushort us, ushort ux, ushort uy, ushort up)
        {
            // Stores robot pen points per MAC. A point is kept only if some card in
            // m_stuPictureItems has the MAC and SetData created a list for it, and the loop adds
            // it once per matching card. After the first point, us 17 is always stored, us 0 is
            // stored only when the last stored point has us 17, and every other value is dropped.
            // Example: incoming us 17, 17, 0, 0, 17 are stored as 17, 17, 0, 17, because the
            // second 0 follows a 0.
            try
            {
                foreach (StuPictrueItem stuitem in m_stuPictureItems.Where(r => r.m_MAC == sMac))
                {
                    // 检查列表中是否存在
                    if (!m_keyValuePairs.ContainsKey(sMac))
                        return;
                    //保存坐标值
                    Point pt = new Point(ux, uy);
                    // The first point for a MAC is stored whatever its us value, so every later
                    // point has a last point to compare with.
                    PointInfo pointinfo = new PointInfo();
                    //如果是第一个点直接放入字典中，避免可能落笔征程
                    if (m_keyValuePairs[sMac].Count == 0)
                    {
                        pointinfo.us = us;
                        pointinfo.pt = pt;
                        pointinfo.TimeGranules = m_TimeGranules;
                        m_keyValuePairs[sMac].Add(pointinfo);
                        pointinfo = new PointInfo();
                    }
                    else
                    {
                        //常规流程，抬笔到落笔之间的点不记录；落笔到抬笔之间的点记录；
                        if (us == 0)
                        {
                            //如果信息表中有点，且最后一位为抬笔，不记录数据
                            if (m_keyValuePairs[sMac][m_keyValuePairs[sMac].Count - 1].us == 17)
                            {
                                pointinfo.us = us;
                                pointinfo.pt = pt;
                                pointinfo.TimeGranules = m_TimeGranules;
                                m_keyValuePairs[sMac].Add(pointinfo);
                                pointinfo = new PointInfo();
                            }
                            else
                            {
                                // A repeated 0 returns from the whole handler, so any further
                                // matching cards are not visited for this point.
                                return;
                            }
                        }
                        else if (us == 17)
                        {
                                pointinfo.us = us;
                                pointinfo.pt = pt;
                                pointinfo.TimeGranules = m_TimeGranules;
                                m_keyValuePairs[sMac].Add(pointinfo);
                                pointinfo = new PointInfo();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("机器人add point:" + ex.Message, true);
            }
        }
        #endregion

        #region Pendo笔
        private void EVENT_PenDoInfoHandler(string sMac, int ux, int uy, int up)
        {
            try
            {
                // Same filtering as the robot handler, but driven by the up argument, which is
                // stored as us. Any non-zero value is stored, and a 0 is stored only when the last
                // stored point is non-zero. Example: up values 5, 0, 0, 3 are stored as 5, 0, 3,
                // so a run of zeros collapses to one.
                foreach (StuPictrueItem stuitem in m_stuPictureItems.Where(r => r.m_MAC == sMac))
                {
                    // 检查列表中是否存在
                    if (!m_keyValuePairs.ContainsKey(sMac))
                        return;
                    //保存坐标值
                    Point pt = new Point(ux, uy);
                    PointInfo pointinfo = new PointInfo();

                    if (m_keyValuePairs[sMac].Count == 0)
                    {
                        // up is an int cast to ushort in an unchecked context, so values outside 0
                        // to 65535 wrap around instead of throwing.
                        pointinfo.us = (ushort)up;
                        pointinfo.pt = pt;
                        pointinfo.TimeGranules = m_TimeGranules;
                        m_keyValuePairs[sMac].Add(pointinfo);
                        pointinfo = new PointInfo();
                    }
                    else
                    {
                        //抬笔到落笔之间的点不记录；落笔到抬笔之间的点记录；
                        if (up == 0)
                        {
                            //如果信息表中有点，且最后一位为抬笔，不记录数据
                            if (m_keyValuePairs[sMac][m_keyValuePairs[sMac].Count - 1].us != 0)
                            {
                                pointinfo.us = (ushort)up;
                                pointinfo.pt = pt;
                                pointinfo.TimeGranules = m_TimeGranules;
                                m_keyValuePairs[sMac].Add(pointinfo);
                                pointinfo = new PointInfo();
                            }
                            else
                            {
                                return;
                            }
                        }
                        else if (up != 0)
                        {
                                pointinfo.us = (ushort)up;
                                pointinfo.pt = pt;
                                pointinfo.TimeGranules = m_TimeGranules;
                                m_keyValuePairs[sMac].Add(pointinfo);
                                pointinfo = new PointInfo();
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("pendopen addpoint:" + ex.Message, true);
            }
        }
        #endregion
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancels every close request, so the window instance survives and can only be
                // hidden; the closing paths go through CloseSunQuestionWindows or HideWindow.
                e.Cancel = true;
            }
            catch (Exception exp)
            {
                InfoLog.write("收回课上笔迹关闭按钮:" + exp.Message, true);
            }
        }
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks for confirmation first; the dialog is registered as the current alert
                // window and is closed after ShowDialog returns, whichever button was pressed.
                DsConfirmWindow dsconfirmwindows = new DsConfirmWindow("您确认退出该主观题！", "", "取消");
                ManageWindows.m_staticmanagewindows.m_alertwindow = dsconfirmwindows;
                dsconfirmwindows.ShowDialog();
                if (dsconfirmwindows.Sure)
                {
                    // Runs only when the confirm button was pressed; cancel leaves the session
                    // untouched.
                    CloseSunQuestionWindows();
                }
                dsconfirmwindows.Close();
            }
            catch (Exception exp)
            {
                InfoLog.write("主观题关闭按钮:" + exp.Message, true);
            }
        }
        public void CloseSunQuestionWindows()
        {
            // Stops the tick timer and clears the two lists that ResetData leaves alone, then ends
            // the answer session on the board tool.
            m_HandWBPointtimer.Change(-1, -1);
            m_TimeGranules = 0;
            m_stuPictureItemsList.Clear();
            m_sps.Clear();

            HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
            // The layout goes back to the strip state before hiding, so the progress strip rather
            // than the title shows next time.
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_progressgird1.Visibility = Visibility.Visible;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_titlelab.Visibility = Visibility.Collapsed;
            m_personprogress1.Value = 0;
            this.InvalidateMeasure();
            this.UpdateLayout();
            // Pumps pending dispatcher work so the layout changes are processed before Hide.
            DispatcherHelper.DoEvents();
            Hide();
            // Also closes the timer window by calling its close-button handler with null
            // arguments.
            ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
            // While hidden, the window is sized to the whole primary screen with a 5-pixel overlap
            // on every side; SetData moves it back into the strip.
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Width = SystemParameters.PrimaryScreenWidth + 10;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Height = SystemParameters.PrimaryScreenHeight + 10;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Top = -5;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Left = -5;
            ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
            // ResetData runs last, after the window is already hidden.
            ResetData();
        }
        /// <summary>
        /// 复选框点击事件用于全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_CheckBox(object sender, RoutedEventArgs e)
        {
            try
            {
                // Select-all: only cards whose m_checkBox is not Hidden are changed, and the count
                // is set to m_SubmissionTotal rather than to the number of cards touched. If no
                // card qualifies, the count keeps its old value.
                foreach (StuPictrueItem stuitem in m_stupanel.Children)
                {
                    if (stuitem.m_checkBox.Visibility != Visibility.Hidden)
                    {
                        if (m_checkbox.IsChecked == true)
                        {
                            stuitem.CheckItem.IsChecked = true;
                            m_selectedcount = m_SubmissionTotal;
                        }
                        else
                        {
                            stuitem.CheckItem.IsChecked = false;
                            m_selectedcount = 0;
                        }
                    }
                }
                m_countlab.Content = "已选中" + m_selectedcount + "份";
            }
            catch (Exception exp)
            {
                InfoLog.write("主观题统一全选按钮:" + exp.Message, true);
            }
        }

        /// <summary>
        /// 添加机器人课堂成员
        /// </summary>
        /// <param name="loginname"></param>
        /// <param name="stuname"></param>
        /// <param name="submit"></param>
        /// <param name="index"></param>
        private void AddItem1(string loginname, string stuname, bool submit, int index)
        {

            // Relabels the existing card at index in place rather than adding one; an index past
            // the panel's children throws, and the exception is logged.
            try
            {
                ((StuPictrueItem)m_stupanel.Children[index]).StuUser = loginname;
                ((StuPictrueItem)m_stupanel.Children[index]).StuName = stuname;
                ((StuPictrueItem)m_stupanel.Children[index]).Submit = submit;
            }
            catch (Exception exp)
            {
                InfoLog.write("添加机器人:" + exp.Message, true);
            }
        }
        private void AddItem2(string loginname, string stuname, bool submit, int index, string Mac)
        {
            // Same as AddItem1, but also rebinds the card's MAC, so after a re-sort a card's MAC
            // follows the student now shown on it.
            try
            {
                ((StuPictrueItem)m_stupanel.Children[index]).StuUser = loginname;
                ((StuPictrueItem)m_stupanel.Children[index]).StuName = stuname;
                ((StuPictrueItem)m_stupanel.Children[index]).m_MAC = Mac;
                ((StuPictrueItem)m_stupanel.Children[index]).Submit = submit;
            }
            catch (Exception exp)
            {
                InfoLog.write("添加机器人:" + exp.Message, true);
            }
        }
        /// <summary>
        /// 按提交时间排序
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private int SortCompareSubmit(StudentSubInfo item1, StudentSubInfo item2)
        {
            // Comparison for List.Sort: null entries sort first, submitted students come before
            // unsubmitted ones, and submitted students are ordered by ascending time. Unsubmitted
            // students compare equal, and List.Sort is not stable, so their relative order may
            // change. Example: A submitted at 12.5 s, B unsubmitted and C submitted at 4.0 s sort
            // to C, A, B.
            try
            {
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
                else if (item1.Submit && !item2.Submit)
                {
                    return -1;
                }
                else if (!item1.Submit && item2.Submit)
                {
                    return 1;
                }
                else if (item1.Submit && item2.Submit)
                {
                    if (item1.time > item2.time)
                    {
                        return 1;
                    }
                    else if (item1.time < item2.time)
                    {
                        return -1;
                    }
                }
                return 0;
            }
            catch (Exception exp)
            {
                InfoLog.write("排序学生图片:" + exp.Message, true);
                return 0;
            }
        }
        public void ResetFormData(bool isClear)
        {
            try
            {
                // true empties the panel and runs a full ResetData; false only unchecks every
                // card, zeroes the count and hides the common button and name border, keeping the
                // cards.
                if (isClear)
                {
                    m_stupanel.Children.Clear();
                    m_selectedcount = 0;
                    m_countlab.Content = "已选中0份";
                    m_checkbox.IsChecked = false;
                    ResetData();
                }
                else
                {
                    foreach (StuPictrueItem stuitem in m_stupanel.Children)
                    {
                        if (stuitem.CheckItem.IsChecked == true)
                        {
                            stuitem.CheckItem.IsChecked = false;
                        }
                    }
                    m_selectedcount = 0;
                    m_countlab.Content = "已选中0份";
                    m_checkbox.IsChecked = false;
                    m_commonbtn.Visibility = Visibility.Collapsed;
                    m_stunameborder.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("清空数据:" + exp.Message, true);
            }
        }
        private void OnClick_CheckItem(object sender, System.EventArgs e)
        {
            try
            {
                // Per-card click handler, also called by CheckBoxChanged with the card's CheckItem
                // and a null e. Unchecking a card clears the select-all box and decrements the
                // running count.
                if (((System.Windows.Controls.CheckBox)sender).IsChecked == false)
                {
                    if (m_checkbox.IsChecked == true)
                    {
                        m_checkbox.IsChecked = false;
                    }
                    m_selectedcount--;
                }
                else
                {
                    //遍历是否全选中
                    bool ischeckall = true;
                    // Counts the unchecked cards that are excused from the all-checked test.
                    byte error = 0;
                    foreach (StuPictrueItem stuitem in m_stupanel.Children)
                    {
                        if (stuitem.CheckItem.IsChecked == false)
                        {
                            // In a robot-pen classroom, an unchecked card whose CheckItem is not
                            // Visible does not block select-all.
                            if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom && stuitem.CheckItem.Visibility != Visibility.Visible)
                            {
                                error++;
                                continue;

                            }
                            ischeckall = false;
                        }
                    }
                    if (ischeckall)
                    {
                        m_checkbox.IsChecked = true;
                        // When every eligible card is checked, the count is recomputed instead of
                        // incremented. Example: 10 cards, of which 4 are unchecked and not visible
                        // and 6 are checked, gives 10 - 4 = 6.
                        m_selectedcount = m_stupanel.Children.Count - error;
                    }
                    else
                    {
                        // Otherwise the running count is only incremented.
                        m_selectedcount++;
                    }
                }
                m_countlab.Content = "已选中" + m_selectedcount + "份";
            }
            catch (Exception exp)
            {
                InfoLog.write("选择学生:" + exp.Message, true);
            }
        }
        /// <summary>
        /// 设置图片和提交项
        /// </summary>
        /// <param name="anstype"></param>
        /// <param name="url"></param>
        public void SetData(string anstype, string url = "")
        {
            try
            {
                // Removing the handler before adding it keeps a single subscription when SetData
                // is called again for another question. The static pen type picks which event is
                // used; other pen types get no point handler.
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                {
                    if (StaticVariableEnum.m_PenType == Enumeration.PenType.RobotPen)
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler -= M_robotPenTool_EVENT_RobotPenInfoHandler;
                        HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler += M_robotPenTool_EVENT_RobotPenInfoHandler;
                    }
                    else if (StaticVariableEnum.m_PenType == Enumeration.PenType.PendoPen)
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler -= EVENT_PenDoInfoHandler;
                        HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler += EVENT_PenDoInfoHandler;
                    }
                }
                // Submission times below are measured from SysInfoData's m_InterActionSendTime,
                // not from this value.
                m_questiontime = System.DateTime.Now;
                m_anstype = anstype;
                // Only this answer type is set up; any other anstype just records the time and
                // type and leaves the window as it is.
                if (anstype == "随堂练习")
                {
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                    {
                        m_titlelab.Content = "学生练习";
                    }
                    else
                    {
                        m_titlelab.Content = m_anstype + "进行中...";
                    }
                    m_commonbtn.Visibility = Visibility.Collapsed;
                    m_stunameborder.Visibility = Visibility.Collapsed;
                    m_answersborder.Visibility = Visibility.Collapsed;
                    m_SunmitGrid.Visibility = Visibility.Visible;
                    m_scrollviewer.Visibility = Visibility.Visible;
                    m_personprogress1.Value = 0;
                    // The progress maximum here is the whole student list; RoBotClassAddItem and
                    // PenDoClassAddItem overwrite it with the board count when they are called
                    // afterwards.
                    m_personprogress1.Maximum = SysInfoData.m_staticsysinfodata.m_allstulist.Count;
                    m_personblock1.Text = "提交进度：0/" + SysInfoData.m_staticsysinfodata.m_allstulist.Count;
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                    {
                        m_Submittedtextblock.Text = "已提交：" + m_SubmissionTotal + "份";
                        // In a robot classroom, the unsubmitted figure counts boards; otherwise it
                        // counts all students.
                        m_NoSubmittedtextblock.Text = "未提交：" + (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count - m_SubmissionTotal) + "份";
                    }
                    else
                    {
                        m_Submittedtextblock.Text = "已提交：" + m_SubmissionTotal + "份";
                        m_NoSubmittedtextblock.Text = "未提交：" + (SysInfoData.m_staticsysinfodata.m_allstulist.Count - m_SubmissionTotal) + "份";
                    }

                    if (!SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                    {
                        // Non-robot classroom: records are appended without clearing first, so
                        // this relies on ResetData having emptied the list.
                        foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_allstulist)
                        {
                            StudentSubInfo info = new StudentSubInfo { Login_Name = stu.Login_Name, Student_Name = stu.Student_Name, Submit = false };
                            m_stuPictrueList.Add(info);
                        }
                    }
                    else
                    {
                        m_stuPictrueList.Clear();
                        // Robot classroom: one record and one empty point list per online student.
                        // Dictionary.Add throws if a MAC is already a key; the outer catch logs
                        // it, and the remaining students and the window placement below are
                        // skipped. ResetData clears the keys.
                        foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_onlinestulist)
                        {
                            //生成坐标集
                                m_keyValuePairs.Add(stu.Mac, new List<PointInfo>());

                                StudentSubInfo info = new StudentSubInfo { Login_Name = stu.Login_Name, Student_Name = stu.Student_Name, Mac = stu.Mac, Submit = false };
                                m_stuPictrueList.Add(info);

                        }
                    }
                    // Starts in the collapsed strip state, with the progress grid shown and the
                    // title hidden.
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_progressgird1.Visibility = Visibility.Visible;
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_titlelab.Visibility = Visibility.Collapsed;
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.IsDeskTop)
                    {
                        // Docks the window as a 60-pixel strip near the bottom of the primary
                        // screen. Example: with a 1080-pixel-high screen, the top is 985 in
                        // desktop mode and 1025 otherwise.
                        ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Top = SystemParameters.PrimaryScreenHeight - 95;

                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Top = SystemParameters.PrimaryScreenHeight - 55;
                    }
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Left = -5;
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Height = 60;
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Width = SystemParameters.PrimaryScreenWidth + 10;
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("设置主观题图片失败,用户id:" + ":" + exp.Message, true);
            }
        }
        public void PenDoSubjectiveSubmissionReceived(string sMac, int keyValue)
        {
                // Queues the work onto the card panel's dispatcher and returns at once; unlike
                // SubjectiveSubmissionReceived, keyValue is not checked.
                m_stupanel.Dispatcher.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        // Shared static lock, so this handler and SubjectiveSubmissionReceived
                        // never update the lists at the same time.
                        lock (PenPaperobj1)
                        {
                            // An empty record list means SetData has not prepared this question or
                            // ResetData has cleared it, so the submission is dropped.
                            if (this.m_stuPictrueList.Count == 0)
                            {
                                return;
                            }
                            bool isin = false;
                            // Only MACs that got a card are accepted.
                            for (int i = 0; i < m_stuPictureItemsList.Count; i++)
                            {
                                if (m_stuPictureItemsList[i].Mac == sMac)
                                {
                                    isin = true;
                                    // m_RBsubmitsum holds each MAC once, so a repeated submission
                                    // does not raise the total, while m_sps still gets another
                                    // entry.
                                    if (!m_RBsubmitsum.Exists(x => x == sMac))
                                    {
                                        m_RBsubmitsum.Add(sMac);
                                    }

                                    // 添加到答案个数容器中
                                    SubmitPonitSum sum = new SubmitPonitSum();
                                    sum.Mac = sMac;
                                    // Snapshot of how many points were stored for this MAC when it
                                    // submitted; the indexer throws if SetData created no list for
                                    // the MAC, and the exception is logged below.
                                    sum.p = m_keyValuePairs[m_stuPictureItemsList[i].Mac].Count;
                                    m_sps.Add(sum);
                                }
                            }
                            if (isin == false)
                            {
                                return;
                            }
                            // Seconds since the interaction was sent, rounded to one decimal; for
                            // example, 12.34 s becomes 12.3.
                            TimeSpan sub = DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime;
                            double time = Math.Round(sub.TotalSeconds, 1);
                            foreach (var item in m_stuPictrueList)
                            {
                                if (item.Mac == sMac)
                                {
                                    item.time = time;
                                    // The time is appended to the display name, so a second
                                    // submission from the same MAC appends a second bracketed
                                    // time.
                                    item.Student_Name = item.Student_Name + "[" + time.ToString() + "秒]";
                                    break;
                                }
                            }

                            // Find returns null when the MAC has a card but no record; the
                            // resulting exception is caught and logged before any card is updated.
                            m_stuPictrueList.Find(stu => stu.Mac == sMac).Submit = true;

                            // Re-sorting puts submitted students first, ordered by time. Each
                            // record is then written onto the card at the same index, so the cards
                            // are relabeled in place rather than moved.
                            m_stuPictrueList.Sort(SortCompareSubmit);
                            foreach (var item in m_stuPictrueList)
                            {
                                // IndexOf gives the record's position after sorting; the call
                                // targets the dispatcher already running this code and finishes
                                // before the next record is written.
                                m_stupanel.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (AddItemDelegate2)AddItem2, item.Login_Name, item.Student_Name, item.Submit, m_stuPictrueList.IndexOf(item), item.Mac);
                            }
                            // The total is the number of distinct submitters; the progress text
                            // divides by the board count, while the unsubmitted figure subtracts
                            // from the number of cards.
                            m_SubmissionTotal = m_RBsubmitsum.Count;
                            m_personprogress1.Value = m_SubmissionTotal;
                            m_personblock1.Text = "提交进度：" + m_SubmissionTotal + "/" + HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
                            m_Submittedtextblock.Text = "已提交：" + m_SubmissionTotal + "份";
                            m_NoSubmittedtextblock.Text = "未提交：" + (m_stuPictureItems.Count - m_SubmissionTotal) + "份";
                        }
                    }
                    catch (Exception exp)
                    {
                        InfoLog.write("笔记主观题被收到" + ":" + exp.Message, true);
                    }
                }));
        }
        //只对机器人进行操作
        public void SubjectiveSubmissionReceived(string sMac, int keyValue)
        {
            try
            {
                // Only keyValue 21 counts as a submission, and any other value is ignored; the
                // queued body is the same as in PenDoSubjectiveSubmissionReceived.
                if (keyValue == 21)
                {
                    // Exceptions inside the queued body are logged there; the outer catch only
                    // sees failures that happen while queuing.
                    m_stupanel.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            lock (PenPaperobj1)
                            {
                                if (this.m_stuPictrueList.Count == 0)
                                {
                                    return;
                                }
                                bool isin = false;
                                for (int i = 0; i < m_stuPictureItemsList.Count; i++)
                                {
                                    if (m_stuPictureItemsList[i].Mac == sMac)
                                    {
                                        isin = true;
                                        if (!m_RBsubmitsum.Exists(x => x == sMac))
                                        {
                                            m_RBsubmitsum.Add(sMac);
                                        }

                                        // 添加到答案个数容器中
                                        SubmitPonitSum sum = new SubmitPonitSum();
                                        sum.Mac = sMac;
                                        sum.p = m_keyValuePairs[m_stuPictureItemsList[i].Mac].Count;
                                        m_sps.Add(sum);
                                    }
                                }
                                if (isin == false)
                                {
                                    return;
                                }
                                TimeSpan sub = DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime;
                                double time = Math.Round(sub.TotalSeconds, 1);
                                foreach (var item in m_stuPictrueList)
                                {
                                    if (item.Mac == sMac)
                                    {
                                        item.time = time;
                                        item.Student_Name = item.Student_Name + "[" + time.ToString() + "秒]";
                                        break;
                                    }
                                }

                                m_stuPictrueList.Find(stu => stu.Mac == sMac).Submit = true;

                                m_stuPictrueList.Sort(SortCompareSubmit);
                                foreach (var item in m_stuPictrueList)
                                {
                                    m_stupanel.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (AddItemDelegate2)AddItem2, item.Login_Name, item.Student_Name, item.Submit, m_stuPictrueList.IndexOf(item), item.Mac);
                                }
                                m_SubmissionTotal = m_RBsubmitsum.Count;
                                m_personprogress1.Value = m_SubmissionTotal;
                                m_personblock1.Text = "提交进度：" + m_SubmissionTotal + "/" + HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
                                m_Submittedtextblock.Text = "已提交：" + m_SubmissionTotal + "份";
                                m_NoSubmittedtextblock.Text = "未提交：" + (m_stuPictureItems.Count - m_SubmissionTotal) + "份";
                            }
                        }
                        catch (Exception exp)
                        {
                            InfoLog.write("主观题被收到" + ":" + exp.Message, true);
                        }
                    }));
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("主观题提交分发失败:" + exp.Message, true);
            }
        }
        public void AddAllItem()
        {
            try
            {
                // Non-robot classroom: one card per student in m_allstulist, with its checkbox
                // hidden. These cards are not added to m_stuPictureItems or m_stuPictureItemsList,
                // so pen points and submissions never match them.
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
                {
                    StuPictrueItem stuitem = new StuPictrueItem();
                    stuitem.Margin = new Thickness(stuitem.Margin.Left, stuitem.Margin.Top, m_rowlength, stuitem.Margin.Bottom);
                    stuitem.CheckItem.Content = "";
                    stuitem.StuUser = SysInfoData.m_staticsysinfodata.m_allstulist[i].Login_Name;
                    stuitem.StuName = SysInfoData.m_staticsysinfodata.m_allstulist[i].Student_Name;
                    stuitem.CheckItem.Click += new RoutedEventHandler(OnClick_CheckItem);
                    // Cards start with their checkbox hidden, which also keeps select-all from
                    // touching them.
                    stuitem.m_checkBox.Visibility = Visibility.Hidden;
                    m_stupanel.Children.Add(stuitem);
                    m_checkbox.IsChecked = false;
                    // Pumps the dispatcher after each card so the panel draws progressively.
                    DispatcherHelper.DoEvents();
                }
                m_Submittedtextblock.Text = "已提交：0份";
                m_NoSubmittedtextblock.Text = "未提交：" + (SysInfoData.m_staticsysinfodata.m_allstulist.Count) + "份";
            }
            catch (Exception exp)
            {
                InfoLog.write("添加学生项失败:" + exp.Message, true);
            }
        }
        /// <summary>
        /// 机器人添加学生提交项
        /// </summary>
        public void RoBotClassAddItem()
        {
            try
            {
                // Robot classroom: the progress maximum and text are set to the board count before
                // any card is built.
                m_personprogress1.Value = 0;
                m_personprogress1.Maximum = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
                m_personblock1.Text = "提交进度：0/" + HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
                for (int i = 0; i < HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count; i++)
                {
                    // Boards whose MAC has no name are skipped, yet the board count is still used
                    // for the progress maximum and the unsubmitted figure. Each kept board gets a
                    // card in the panel and in m_stuPictureItems, plus an entry in
                    // m_stuPictureItemsList; those last two are what make its points and
                    // submissions count.
                    if (ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC) != "")
                    {
                        StuPictrueItem stuitem = new StuPictrueItem();
                        stuitem.Margin = new Thickness(stuitem.Margin.Left, stuitem.Margin.Top, m_rowlength, stuitem.Margin.Bottom);
                        stuitem.CheckItem.Content = "";
                        stuitem.m_MAC = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC;
                        stuitem.StuName = ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC);
                        stuitem.CheckItem.Click += new RoutedEventHandler(OnClick_CheckItem);
                        stuitem.m_checkBox.Visibility = Visibility.Hidden;
                        m_stupanel.Children.Add(stuitem);
                        m_stuPictureItems.Add(stuitem);
                        m_checkbox.IsChecked = false;
                        stuPictureItemsList pix = new stuPictureItemsList() { Mac = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC, submit = false };
                        m_stuPictureItemsList.Add(pix);
                        DispatcherHelper.DoEvents();
                    }
                }
                // The unsubmitted figure is the board count minus any earlier total; the tick
                // timer then starts immediately with a 50 ms period.
                m_Submittedtextblock.Text = "已提交：" + m_SubmissionTotal + "份";
                m_NoSubmittedtextblock.Text = "未提交：" + (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count - m_SubmissionTotal) + "份";

                //开启读系统的计时器，主要针对机器人笔
                m_HandWBPointtimer.Change(0, 50);
            }
            catch (Exception exp)
            {
                InfoLog.write("添加学生项失败:" + exp.Message, true);
            }
        }
        public void PenDoClassAddItem()
        {
            try
            {
                // Same body as RoBotClassAddItem, including the name filter on boards and the
                // start of the 50 ms tick timer.
                m_personprogress1.Value = 0;
                m_personprogress1.Maximum = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
                m_personblock1.Text = "提交进度：0/" + HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
                
                for (int i = 0; i < HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count; i++)
                {
                    if (ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC) != "")
                    {
                        StuPictrueItem stuitem = new StuPictrueItem();
                        stuitem.Margin = new Thickness(stuitem.Margin.Left, stuitem.Margin.Top, m_rowlength, stuitem.Margin.Bottom);
                        stuitem.CheckItem.Content = "";
                        stuitem.m_MAC = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC;
                        stuitem.StuName = ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC);
                        stuitem.CheckItem.Click += new RoutedEventHandler(OnClick_CheckItem);
                        stuitem.m_checkBox.Visibility = Visibility.Hidden;
                        m_stupanel.Children.Add(stuitem);
                        m_stuPictureItems.Add(stuitem);
                        m_checkbox.IsChecked = false;
                        stuPictureItemsList pix = new stuPictureItemsList() { Mac = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC, submit = false };
                        m_stuPictureItemsList.Add(pix);
                        DispatcherHelper.DoEvents();
                    }
                }

                m_Submittedtextblock.Text = "已提交：" + m_SubmissionTotal + "份";
                m_NoSubmittedtextblock.Text = "未提交：" + (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count - m_SubmissionTotal) + "份";

                //开启读系统的计时器，主要针对机器人笔
                m_HandWBPointtimer.Change(0, 50);
            }
            catch (Exception exp)
            {
                InfoLog.write("添加学生项失败:" + exp.Message, true);
            }
        }
        public void HideWindow()
        {
            try
            {
                // Hides any child window that is open over this one before hiding itself.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                }
                if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.HideWindow();
                }
                Hide();
                // Unlike CloseSunQuestionWindows, this does not stop the tick timer or clear
                // m_stuPictureItemsList and m_sps.
                ResetData();
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);

            }
            catch (Exception exp)
            {
                InfoLog.write("主观题再下课隐藏窗口失败:" + exp.Message, true);
            }
        }
        /// <summary>
        /// 讲解显示答案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Explainbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // 机器人讲解
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                {
                    // Robot classroom: the explain panel is emptied and scrolled to the top, then
                    // one drawing control is built per checked card from the points stored for its
                    // MAC.
                    int sum = 0;
                    // 清空讲解容器
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassExpWindow.m_WarpPanel.Children.Clear();
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassExpWindow.m_adminscrollviewer.ScrollToTop();
                    DispatcherHelper.DoEvents();
                    //遍历页面集合
                    foreach (StuPictrueItem stuitem in m_stupanel.Children)
                    {
                        // 如果发现check是true
                        if (stuitem.CheckItem.IsChecked == true)
                        {
                            // 创建讲解的userControl
                            PaPerPenClassDrawingUserControl p = new PaPerPenClassDrawingUserControl();
                            p.m_mac = stuitem.m_MAC;
                            // The control is given the list held in m_keyValuePairs for that MAC
                            // and is restored from the same list. A card whose MAC has no key
                            // throws; the exception is logged, and the controls added so far stay
                            // in the panel.
                            p.m_LIST = this.m_keyValuePairs[stuitem.m_MAC];
                            p.m_NameLab.Content = stuitem.StuName;
                            p.Restore(this.m_keyValuePairs[stuitem.m_MAC]);
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassExpWindow.m_WarpPanel.Children.Add(p);
                            sum++;
                        }
                    }
                    // Controls are added before the count is checked, so after a zero or
                    // over-eight warning the panel keeps what was built until the next explain
                    // clears it. Only 1 to 8 checked cards open the window.
                    if (sum == 0)
                    {
                        //如果为零，警告：请选择你要讲解的学生卡片
                        DsAlertWindow alert = new DsAlertWindow("", "请选择你要讲解的学生卡片", "确定");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                        alert.ShowDialog();
                    }
                    else if (sum > 8)
                    {
                        //大于八个，警告：最多选择八份进行讲解
                        DsAlertWindow alert = new DsAlertWindow("", "最多选择八份进行讲解", "确定");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                        alert.ShowDialog();
                    }
                    else
                    {
                        //显示学生讲解界面
                        ManageWindows.m_staticmanagewindows.m_PaperPenClassExpWindow.Owner = ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow;
                        // After this window is made its owner, the explain window is shown through
                        // Dispatcher.Invoke; then the timer window is closed, and every robot
                        // single window is closed and forgotten.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassExpWindow.Show();
                        }));
                        ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                        foreach (Window window in m_RobotSinglewindowsList)
                        {
                            window.Close();
                        }
                        m_RobotSinglewindowsList.Clear();
                    }
                }
                else
                {
                    // Other classrooms: empties the lists on the shared explain window and calls
                    // RemovePCBroadCast; no window is shown here.
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicList.Clear();
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ItemNameList.Clear();
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuUserList.Clear();
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicNameList.Clear();
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuNameList.Clear();
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicIDList.Clear();
                    ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                }
                
            }
            catch (Exception exp)
            {
                InfoLog.write("讲解主观题按钮失败:" + exp.Message, true);
            }
        }
        private void ResetData()
        {
            try
            {
                // Returns submission state, cards, point lists and display to the initial layout.
                // It does not stop the tick timer or clear m_stuPictureItemsList and m_sps;
                // CloseSunQuestionWindows does those.
                m_RBsubmitsum.Clear();
                m_selectedcount = 0;
                m_countlab.Content = "已选中0份";
                m_stupanel.Children.Clear();
                m_selectedcount = 0;
                m_checkbox.IsChecked = false;
                m_isOpened = false;
                m_commonbtn.Visibility = Visibility.Visible;
                m_showquestionbtn.Visibility = Visibility.Visible;
                m_stunameborder.Visibility = Visibility.Hidden;
                m_testquestionGrid.Visibility = Visibility.Hidden;
                m_testquestionGrid1.Visibility = Visibility.Hidden;
                m_scrollviewer.Visibility = Visibility.Visible;
                m_namegrid.Visibility = Visibility.Collapsed;
                m_timegrid.Visibility = Visibility.Collapsed;
                m_answergrid.Visibility = Visibility.Collapsed;
                m_stunamelab.Visibility = Visibility.Visible;
                m_stunamelab.Text = "";
                m_questionimage.Source = null;
                m_stuPictrueList.Clear();
                m_SubmissionTotal = 0;
                m_showquestionbtn.Content = "收起问题";
                // With the point lists gone, the point handlers drop everything until SetData
                // creates new keys.
                m_keyValuePairs.Clear();
                m_stuPictureItems.Clear();
                // Each robot single window is closed before the list is emptied.
                foreach (Window window in m_RobotSinglewindowsList)
                {
                    window.Close();
                }
                m_RobotSinglewindowsList.Clear();
            }
            catch (Exception exp)
            {
                InfoLog.write("清除数据:" + exp.Message, true);
            }
        }
        /// <summary>
        /// 图片批注的鼠标左键按下事件，主要用于批注内容
        /// </summary>
        private void OnMouseLeftButtonDown_QuestionImage(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Does nothing until a student answer image has been set.
                if (m_stuanspic == null)
                {
                    return;
                }
                // The click is marked handled before the full-screen window is set up. The answer
                // image is cast to Bitmap for conversion, which throws for other Image types, and
                // that exception is logged.
                e.Handled = true;
                //设置所属窗口是当前窗口
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Owner = this;
                //定时器销毁
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                //设置图片的内容 
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = ManageWindows.BitmapToBitmapImage((System.Drawing.Bitmap)m_stuanspic);
                //切换到单图模式 
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_SINGLE;
                //显示窗口
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
                // Show alone leaves a minimized window minimized, so it is maximized here.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == WindowState.Minimized)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = WindowState.Maximized;
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("表格题批注标记点击:" + exp.Message, true);
            }
        }
        /// <summary>
        /// 点击查看答案按钮之后，放大主观题窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_LookAnsbtn_Click(object sender, RoutedEventArgs e)
        {
            // Expands to cover the primary screen with a 5-pixel overlap on each edge, hides the
            // progress strip, shows the title, and resets the button text to the collapse label.
            m_showquestionbtn.Content = "收起问题";
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_progressgird1.Visibility = Visibility.Hidden;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Width = SystemParameters.PrimaryScreenWidth + 10;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Height = SystemParameters.PrimaryScreenHeight + 10;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Top = -5;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Left = -5;
            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_titlelab.Visibility = Visibility.Visible;
            DispatcherHelper.DoEvents();
        }
        /// <summary>
        /// 直接关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_PaperPenSubAnsOverbtn_Click(object sender, RoutedEventArgs e)
        {
            // Takes the same confirmation path as the close button.
            OnClick_Closebtn(null, null);
        }
        /// <summary>
        /// 点击界面最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_personprogress1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking this progress area expands the window.
            M_LookAnsbtn_Click(null, null);
        }
        /// <summary>
        /// 点击界面最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_personprogress_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking this progress area collapses the window back to the strip.
            OnClick_ShowQuestionBtn(null, null);
        }
        /// <summary>
        /// 收起问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnClick_ShowQuestionBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Collapses to the bottom strip; the state goes to Normal before the size is set,
                // so the new Height and Width take effect on a maximized window.
                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_titlelab.Visibility = Visibility.Collapsed;
                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_progressgird1.Visibility = Visibility.Visible;
                DispatcherHelper.DoEvents();
                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.WindowState = WindowState.Normal;
                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Height = 60;
                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Width = SystemParameters.PrimaryScreenWidth + 10;
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.IsDeskTop)
                {
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Top = SystemParameters.PrimaryScreenHeight - 95;
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Top = SystemParameters.PrimaryScreenHeight - 55;
                }
                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Left = -5;
            }
            catch (Exception ex)
            {
                InfoLog.write("收起主观题问题按钮失败:" + ex.Message, true);
            }
        }
        public void ChangeLocation()
        {
            // Recomputes only Top for the current desktop mode, using the same 95 and 55 pixel
            // offsets as the strip layout; size and Left are untouched.
            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.IsDeskTop)
            {
                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Top = SystemParameters.PrimaryScreenHeight - 95;
            }
            else
            {
                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Top = SystemParameters.PrimaryScreenHeight - 55;
            }
        }
        public void CheckBoxChanged(bool ischecked, string picname)
        {
            try
            {
                // Runs synchronously on the panel's dispatcher, so it can be called from another
                // thread and returns after the card has been updated.
                m_stupanel.Dispatcher.Invoke(new Action(() =>
                {
                    for (int i = 0; i < m_stupanel.Children.Count; i++)
                    {
                        StuPictrueItem item = (StuPictrueItem)m_stupanel.Children[i];
                        // Matches by substring of the card's StuPic text, so the first card whose
                        // text contains picname wins.
                        if (item.StuPic.ToString().IndexOf(picname) > -1)
                        {
                            // After the box is set, the click handler runs so the select-all box
                            // and the count follow.
                            item.CheckItem.IsChecked = ischecked;
                            //进行原有的CheckBox的Checked属性一样的时间响应
                            OnClick_CheckItem(item.CheckItem, null);
                            break;
                        }
                    }
                }));
            }
            catch (Exception exp)
            {
                InfoLog.write("解决学生答案CheckBox改变:" + exp.Message, true);
            }
        }
        /// <summary>
        /// 上一张|下一张
        /// </summary>
        /// <param name="dicrect">0上一张1下一张</param>
        /// <param name="picname"></param>
        public void TurnPage(int dicrect, string picname)
        {
            try
            {
                // Runs synchronously on the panel's dispatcher. The search looks for the card
                // whose picture is set and whose StuPic text contains picname; if nothing matches,
                // index ends up equal to the card count.
                m_stupanel.Dispatcher.Invoke(new Action(() =>
                {
                    int index = 0;
                    //遍历所有子元素
                    for (index = 0; index < m_stupanel.Children.Count; index++)
                    {
                        StuPictrueItem item = (StuPictrueItem)m_stupanel.Children[index];
                        //如果图片内容不为空且就是指定图片的内容，退出循环
                        if (item.Picture != null && item.StuPic.ToString().IndexOf(picname) > -1)
                        {
                            break;
                        }
                    }
                    int currentindex = index;
                    //防止下标超出范围
                    if (dicrect.Equals(0))
                    {
                        // Previous: steps back until it reaches a card with a picture, wrapping
                        // from the first card to the last. Example: with 5 cards, pictures at 0, 2
                        // and 4, and the current card at 0, the result is 4.
                        do
                        {
                            if (index == 0)
                            {
                                index = m_stupanel.Children.Count - 1;
                            }
                            else
                            {
                                index--;
                            }
                        } while (((StuPictrueItem)m_stupanel.Children[index]).Picture == null);
                    }
                    else
                    {
                        // Next: steps forward, wrapping from the last card to 0. Example: with the
                        // same cards and the current card at 4, the result is 0.
                        do
                        {
                            if (index == m_stupanel.Children.Count - 1)
                            {
                                index = 0;
                            }
                            else
                            {
                                index++;
                            }
                        } while (((StuPictrueItem)m_stupanel.Children[index]).Picture == null);
                    }
                    // If the only card with a picture is the current one, the walk wraps back to
                    // it and nothing changes.
                    if (index == currentindex)
                    {
                        return;
                    }
                    //经过验证后，将内容加载进去
                    StuPictrueItem tempitem = (StuPictrueItem)m_stupanel.Children[index];
                    string m_sysuploadpath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                    // StuPic is parsed as JSON, and its picnames value names the file in the
                    // upload folder.
                    string picnames = JObject.Parse(tempitem.StuPic.ToString())["picnames"].ToString();
                    //判断文件是否存在
                    if (File.Exists(m_sysuploadpath + @"\" + picnames) && ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(true);
                        // The full-screen window is refreshed only when the file exists and that
                        // window is visible. It is then reset, given the decoded image and a title
                        // made of the name label and the checkbox text, handed the file name and
                        // the card's check state, and switched to choose mode.
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = WebUtil.WebpToImage(m_sysuploadpath + @"\" + picnames);
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = tempitem.m_namelab.Content.ToString() + "-" + tempitem.m_checkBox.Content.ToString();
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = picnames;
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_CheckboxIsChecked = tempitem.CheckItem.IsChecked.Value;
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_CHOOSE;
                        ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.UpdateLayout();
                    }
                }));
            }
            catch (Exception exp)
            {
                InfoLog.write("设置翻页:" + exp.Message, true);
            }
        }
    }
}
