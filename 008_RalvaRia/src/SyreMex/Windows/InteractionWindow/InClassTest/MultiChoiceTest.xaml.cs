/*
 * Runs one in-class question round in three modes chosen by SetData: Common collects every
 * student's option into statistics, Rob shows only the first answer, and Random cycles through
 * student names on a timer until the teacher stops it. Answers arrive as JSON through
 * ReceviedStuQuestionInfo or, in pen or cloud classrooms, through ReceviedPaperPenClassInfo. Both
 * write to three parallel lists (option labels, counts and voter names) that feed the histogram
 * and pie pages. The flags m_isfirstanswer, m_answersed and m_israndomanswer are flipped by the
 * buttons and by remote codes, and each change is broadcast over MQTT to three topics.
 * OnWindowClosing cancels closing, so the window is hidden and ResetData clears its state for the
 * next round.
 */
namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using CefSharp;
using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion.Pages;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using MahApps.Metro.Controls;
using Microsoft.CSharp;
using Newtonsoft.Json.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Timers;


    public partial class MultiChoiceTest : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        #region 属性字段
        /// <summary>
        /// Set when a random round ends, from the name on display. The Random branch of
        /// ReceviedPaperPenClassInfo compares each answerer's MAC with it and ignores every other
        /// student.
        /// </summary>
        public string m_RandomAnsMac; //随机作答到的学生的MAC
        /// <summary>
        /// Kept parallel to m_quesitems and m_voteitempersons: m_AnsNum[j] is the number of
        /// students whose answer is m_quesitems[j]. Any insert, append or clear must touch all
        /// three lists together.
        /// </summary>
        public List<int> m_AnsNum; //每个投票项的选项总数
        /// <summary>
        /// This property only has a setter. ResetData also writes the backing field, setting it to
        /// false.
        /// </summary>
        public bool IsOpened { 
            set => m_isOpened = value; 
        }
        /// <summary>
        /// Each entry joins names with a ";" after every name, for example "Li;Wang;". The
        /// resubmission logic depends on that trailing ";" when it searches for and removes
        /// "name;".
        /// </summary>
        public List<string> m_voteitempersons; //每个投票项的选择人
        /// <summary>
        /// New labels are inserted in String.Compare order, so the list stays sorted, except that
        /// "正确率" is always appended. An empty answer is stored as "空".
        /// </summary>
        public List<string> m_quesitems; //选项列表
        /// <summary>
        /// Shown in the Question tab. Its URL is set in SetData, and it only loads when the
        /// snapshot button is pressed.
        /// </summary>
        private QuestionPage m_QuestionPage; //弹出方式显示的Page
        /// <summary>
        /// Gets this window as its parent in the constructor. It is redrawn by UpdateChart from the
        /// three parallel lists, or by UpdateVoteList from the item list passed to SetData.
        /// </summary>
        public PiePage m_PiePage; //饼状图Page
        public HistogramPage m_HistogramPage; //柱状图Page
        /// <summary>
        /// Created only by the Common branch of SetData, so it is null until a Common round has
        /// been set up. Window_Loaded may therefore assign null to the Statistical tab.
        /// </summary>
        private StatisticalPage m_StatisticalPage; //统计Page
        private bool m_isOpened; //判断当前窗口是否开启
        /// <summary>
        /// A new window is built each time the answers button is clicked. EndAllAnswer_Multi closes
        /// it if it is still visible.
        /// </summary>
        public HerosListWindow m_herosList; //作答情况窗口
        /// <summary>
        /// The Common branch of SetData replaces this list with the caller's list object. Because
        /// that is a reference assignment, later Add and Remove calls here change the caller's list
        /// too.
        /// </summary>
        private List<HeroInfo> m_heroInfolist; //学生作答信息
        private string m_rightans; //正确答案
        private string m_url; //题目链接
        private string m_randomuser; //随机会根到的学生的登录名
        /// <summary>
        /// Fires every 100 ms. Its Elapsed handler is RandomPaperPen in pen or cloud classrooms and
        /// RandomStu otherwise; SetData and ResetData rebind it. System.Timers.Timer raises Elapsed
        /// on a thread-pool thread, which is why both handlers move their UI work onto the
        /// Dispatcher.
        /// </summary>
        private System.Timers.Timer m_randomTimer; //随机抽取定时器
        /// <summary>
        /// True while names are cycling in a random round. The random button flips it on every
        /// click, so its value decides whether the next click starts or stops a round.
        /// </summary>
        private bool m_israndomanswer; //是否正在随机作答
        /// <summary>
        /// True once the current rob round has a winner or has been ended. While it is true, the
        /// Rob branches ignore incoming answers.
        /// </summary>
        private bool m_answersed; //本题是否有已经抢答了
        /// <summary>
        /// True while a rob round is open. OnClick_StartRobbtn flips it on every click.
        /// </summary>
        private bool m_isfirstanswer; //是否先作答的情况
        private int m_count;
        private QuestionTypeEnum m_questionType; //本次授课类型
        /// <summary>
        /// Created lazily by ResetCEF and added to m_testquestionGrid. ClearCEF disposes it and
        /// removes it from the grid.
        /// </summary>
        private DSCEFControl m_questionimage; //题目显示控件
        /// <summary>
        /// Starts true and becomes false after the first finished page load. ClearCEF refuses to
        /// dispose the browser until then.
        /// </summary>
        private bool browser_Loading = true;

        #endregion

        #region 构造函数

        //构造函数
        public MultiChoiceTest()
        {
            //加载布局文件
            InitializeComponent();
            //对m_AnsNum进行构造
            m_AnsNum = new List<int>();
            //每个投票项的选择人
            m_voteitempersons = new List<string>();
            //选项列表构造
            m_quesitems = new List<string>();
            //弹出方式显示的Page
            m_QuestionPage = new();
            //实例化饼状图Page
            m_PiePage = new();
            //实例化柱状图Page
            m_HistogramPage = new();
            //学生作答情况集合
            m_heroInfolist = new List<HeroInfo>();
            //正确答案
            m_rightans = "";
            //题目链接
            m_url = "";
            //随机抽取计时器对象
            m_randomTimer = new System.Timers.Timer(interval: 100);

            // A missing or invalid icon URI must not stop the window from being built. The
            // exception is swallowed and the default icon stays.
            try
            {
                this.Icon = new BitmapImage(new Uri(DSUtil.StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {

            }
            // Gives both chart pages a reference back to this window, so they must be constructed
            // first, as they are above.
            m_PiePage.SetParent(this);
            m_HistogramPage.SetParent(this);
        }
        #endregion

        #region 界面响应事件
        //切换页面到题目
        private void OnSelected_Question(object sender, RoutedEventArgs e)
        {
            // Tab 0 holds the question page. The snapshot button also switches between tab 0 and
            // tab 1.
            TabCtrl.SelectedIndex = 0;
        }
        //切换界面到饼状图
        private void OnSelected_Pie(object sender, RoutedEventArgs e)
        {
            TabCtrl.SelectedIndex = 1;
        }
        //切换界面到柱状图
        private void OnSelected_Columns(object sender, RoutedEventArgs e)
        {
            TabCtrl.SelectedIndex = 2;
        }
        //开始抢答
        private void OnClick_StartRobbtn(object sender, RoutedEventArgs e)
        {
            // Each click alternates the rob round: after the toggle, true means a round is being
            // opened and false means the open round is being closed.
            m_isfirstanswer = !m_isfirstanswer;
            try
            {
                // Opening a round records the send time, hides the previous winner's name, time,
                // answer and appraisal rows, and shows the waiting text.
                if (m_isfirstanswer)
                {
                    //记录发送抢答的时间
                    SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;

                    // Clearing this flag lets the next answer to arrive, from either receive
                    // method, claim the round.
                    m_answersed = false;
                    m_startrobbtn.Content = "结束抢答";
                    m_namegrid.Visibility = Visibility.Collapsed;
                    m_timegrid.Visibility = Visibility.Collapsed;
                    m_answergrid.Visibility = Visibility.Collapsed;
                    Panel_Appraise.Visibility = Visibility.Collapsed;
                    m_stunamelab.Visibility = Visibility.Visible;
                    m_stunamelab.Text = "学生作答中";
                    // Closing the question is blocked while a round is open. It is enabled again
                    // when the round ends or when a winner arrives.
                    m_closeansbtn.IsEnabled = false;
                    //向列表内的机器发送发布消息
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("windows", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                    //向素问端发送消息
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                    //mips
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                    //发送清空消息
                    MQTTTool.m_staticmqtttool.ClearCode19_22_28_21();
                    // Pen and cloud classrooms also start answering on the hand-write boards,
                    // using the board tool's current answer type.
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer(HandWriteBoardTool.m_HandWriteBoardTool.m_paperPenAnswerTypeEnum);
                    }
                }
                else
                {
                    // Setting this flag makes the Rob branches drop any answers that arrive after
                    // the teacher ends the round.
                    m_answersed = true;
                    m_startrobbtn.Content = "开始抢答";
                    
                    m_namegrid.Visibility = Visibility.Collapsed;
                    m_timegrid.Visibility = Visibility.Collapsed;
                    m_answergrid.Visibility = Visibility.Collapsed;
                    Panel_Appraise.Visibility = Visibility.Collapsed;
                    m_stunamelab.Visibility = Visibility.Visible;
                    m_stunamelab.Text = "学生作答结束";
                    // The same three topics are told that answering is closed. Pen and cloud
                    // boards are also stopped.
                    m_closeansbtn.IsEnabled = true;
                    //调用接口向所有PC端发送抢答指令，查找作答时间最短的学生
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("windows", JsonTool.m_staticjsontool.CloseAnswerDoneRequire());
                    //素问
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.CloseAnswerDoneRequire());
                    //发送到mips端
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.CloseAnswerDoneRequire());
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                    }
                }
            } catch(Exception e1)
            {
                InfoLog.write("抢答处理有问题" + e1.Message, true);
            }
           
        }
        //用于平板端随机作答情况
        internal void ReceviedPaperPenClassInfo(double ResoponsTime, List<string> vs)
        {
            // The list must hold the name at index 0 and the answer at index 1. A shorter list
            // throws here, before any try block, so the exception reaches the caller.
            string name = vs[0];
            string opts = vs[1];


            // m_questionType is whatever SetData or ResetData stored last. After ResetData it is
            // Common, so incoming answers are counted as statistics.
            switch (m_questionType)
            {
                case QuestionTypeEnum.Common:
                    try
                    {
                        bool isalreadyadd = false;
                        // In pen and cloud classrooms a student may answer again. The name is
                        // removed from the first option that contains "name;" and that count drops
                        // by one, so only the latest answer counts. For example, "Li;Wang;" with
                        // count 2 becomes "Wang;" with count 1. The option itself stays in the
                        // lists, even if its count reaches 0.
                        if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                        {
                            for (int j = 0; j < m_voteitempersons.Count; j++)
                            {
                                //统计信息列表里面找到这个人，并把名字从原来的选项中移除
                                if (m_voteitempersons[j].ToString().Contains(name + ";"))
                                {
                                    //名字从原来的选项中移除
                                    m_voteitempersons[j] = m_voteitempersons[j].Replace(name + ";", "");
                                    m_AnsNum[j] = m_AnsNum[j] - 1;
                                    break;
                                }
                            }
                        }
                        //先删掉之前的记录
                        foreach (HeroInfo item in m_heroInfolist)
                        {
                            // The Remove is followed at once by break. Continuing a foreach over a
                            // List after changing it would throw InvalidOperationException on the
                            // next step.
                            if (item.StuName == name)
                            {
                                m_heroInfolist.Remove(item);
                                break;
                            }
                        }
                        // The new record keeps the latest answer and response time for the answers
                        // window.
                        HeroInfo heroinfo = new()
                        {
                            StuName = name,
                            StuAns = opts,
                            StuAnsTime = ResoponsTime
                        };
                        m_heroInfolist.Add(heroinfo);
                        // An exact label match increments the count and appends the name. The loop
                        // has no break, but a label is only inserted when it is absent, so at most
                        // one entry matches.
                        for (int j = 0; j < m_quesitems.Count; j++)
                        {
                            //刚好是这个选项
                            if (opts == m_quesitems[j].ToString())
                            {
                                //数量+1
                                m_AnsNum[j] = m_AnsNum[j] + 1;
                                m_voteitempersons[j] = m_voteitempersons[j] + name + ";";
                                isalreadyadd = true;
                            }
                        }

                        // For a label not seen before, "空" is compared as "无" so that it sorts at
                        // that position, and it is turned back into "空" before it is stored.
                        if (!isalreadyadd)
                        {
                            //修正特殊结果
                            if (opts == "空")
                            {
                                opts = "无";
                            }
                            bool isalreadyfind = false;
                            for (int j = 0; j < m_quesitems.Count; j++)
                            {
                                // Inserts before the first existing label that compares greater.
                                // For example, ["A","C"] with "B" gives Compare("B","A") > 0 and
                                // Compare("B","C") < 0, so "B" is inserted at 1 with count 1. The
                                // isalreadyfind guard stops a second insert once the entries after
                                // j have shifted. String.Compare with no options uses the current
                                // culture.
                                if (String.Compare(opts, m_quesitems[j].ToString()) < 0 && !isalreadyfind)
                                {
                                    //正确率不要插入
                                    if (opts == "正确率")
                                    {
                                        // The break leaves isalreadyfind false, so "正确率" falls
                                        // through to the append below and always ends up last.
                                        break;
                                    }
                                    if (opts == "无")
                                    {
                                        opts = "空";
                                    }
                                    //按顺序插入
                                    m_quesitems.Insert(j, opts);
                                    // The voter string and the count of 1 are inserted at the same
                                    // index as the label, which keeps the three lists aligned.
                                    m_voteitempersons.Insert(j, name + ";");
                                    m_AnsNum.Insert(j, 1);
                                    isalreadyfind = true;
                                }
                            }
                            //如果最后没有插入
                            if (!isalreadyfind)
                            {
                                // This append runs when no label compares greater, when the label
                                // is "正确率", or when the lists are empty. For example, the first
                                // answer "B" gives ["B"], [1] and ["name;"].
                                if (opts == "无")
                                {
                                    opts = "空";
                                }
                                m_quesitems.Add(opts);
                                m_voteitempersons.Add(name + ";");
                                m_AnsNum.Add(1);
                            }
                        }
                        else if (m_AnsNum.Count == 0)
                        {
                            // Reached only when a label matched while the count list is empty,
                            // which means the parallel lists disagree in length. Nothing is
                            // changed; the case is only logged.
                            InfoLog.write("[B004008]统计信息个数等于0！", true);
                        }
                    }
                    catch (System.Exception e3)
                    {
                        InfoLog.write("[B004009]统计信息 报错" + e3.Message, true);
                    }


                    // This branch only updates the lists and the answer records; it does not call
                    // UpdateChart on the chart pages.
                    break;
                case QuestionTypeEnum.Rob:
                    try
                    {
                        // The first answer while the flag is clear wins the round. The flag is set
                        // before the UI work is queued, so a later call is rejected even if the
                        // display has not updated yet.
                        if (!m_answersed)
                        {
                            m_answersed = true;
                            // BeginInvoke moves the label and visibility changes onto the window's
                            // UI thread, because this method may be called from another thread.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    m_stunamelab.Text = name + System.Environment.NewLine + "作答时间:" + ResoponsTime + "秒" + System.Environment.NewLine + "作答选项:" + opts;
                                    m_stunamelab.Visibility = Visibility.Collapsed;
                                    m_nametextblock.Text = name;
                                    m_timetextblock.Text = ResoponsTime.ToString() + "秒";
                                    m_answertextblock.Text = opts;
                                    m_namegrid.Visibility = Visibility.Visible;
                                    m_timegrid.Visibility = Visibility.Visible;
                                    m_answergrid.Visibility = Visibility.Visible;
                                    // The appraisal panel (like, warn, comment) is shown only when
                                    // the system is not offline.
                                    if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                                    {
                                        Panel_Appraise.Visibility = Visibility.Visible;
                                    }
                                    m_startrobbtn.Content = "开始抢答";
                                    m_closeansbtn.IsEnabled = true;
                                    //抢答成功后发送指令给平板结束作答
                                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                                    {
                                        // Ends board answering once a winner is shown, so other
                                        // students cannot keep submitting.
                                        HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                                    }
                                }
                                catch (Exception e5)
                                {
                                    InfoLog.write("抢答结果显示出现问题" + e5.Message + e5.StackTrace, true);
                                }
                            }));
                            // Marks the rob round as closed, so the next click on the rob button
                            // opens a new round.
                            m_isfirstanswer = false;
                        }
                    }
                    catch (System.Exception e3)
                    {
                        InfoLog.write("[B004025]抢答处理 报错" + e3.Message, true);
                    }
                    break;
                case QuestionTypeEnum.Random:
                    try
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                //只显示被随机到的学生的作答
                                if (m_RandomAnsMac != ManageWindows.m_staticmanagewindows.FindMacByName(name))
                                {
                                    return;
                                }
                                m_stunamelab.Text = name + System.Environment.NewLine + "作答时间:" + ResoponsTime + "秒" + System.Environment.NewLine + "作答选项:" + opts;
                                m_stunamelab.Visibility = Visibility.Collapsed;
                                m_nametextblock.Text = name;
                                m_timetextblock.Text = ResoponsTime.ToString() + "秒";
                                m_answertextblock.Text = opts;
                                m_namegrid.Visibility = Visibility.Visible;
                                m_timegrid.Visibility = Visibility.Visible;
                                m_answergrid.Visibility = Visibility.Visible;
                                if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                                {
                                    Panel_Appraise.Visibility = Visibility.Visible;
                                }
                                m_startrandombtn.Content = "开始随机";
                                m_closeansbtn.IsEnabled = true;
                                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                                {
                                    HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                                }
                            }
                            catch (Exception e5)
                            {
                                InfoLog.write("随机结果显示出现问题" + e5.Message, true);
                            }
                        }));
                        // This runs outside the queued check, so the random round is marked
                        // finished even when the answer came from a student who was not picked.
                        m_israndomanswer = false;
                    }
                    catch (System.Exception e4)
                    {
                        InfoLog.write("[B004026]抢答处理 报错" + e4.Message, true);
                    }

                    break;
            }
        }
        //随机作答
        private void OnClick_StartRandombtn(object sender, RoutedEventArgs e)
        {
            // The toggle decides the branch: true starts cycling names, false stops on the name
            // currently shown.
            m_israndomanswer = !m_israndomanswer;
            try
            {
                if (m_israndomanswer)//开始
                {
                    //向老师端发送获取所有学生信息的请求
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.SendStuListRequire());
                    // Pen and cloud classrooms count connected boards; other classrooms count
                    // m_onlinestulist. With none, a modal alert is shown, the flag and timer are
                    // reset, and the method returns before anything is broadcast.
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                        if (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count == 0)
                        {
                            DsAlertWindow win = new("提示", "目前没有学生联机", "明白");
                            ManageWindows.m_staticmanagewindows.m_alertwindow = win;
                            win.ShowDialog();
                            m_israndomanswer = false;
                            m_randomTimer.Enabled = false;
                            return;
                        }
                    }
                    else
                    {
                        if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                        {
                            DsAlertWindow win = new("提示", "目前没有学生联机", "明白");
                            ManageWindows.m_staticmanagewindows.m_alertwindow = win;
                            win.ShowDialog();
                            m_israndomanswer = false;
                            m_randomTimer.Enabled = false;
                            return;
                        }
                    }

                    // Enabling the timer starts the Elapsed handler, which replaces the shown name
                    // every 100 ms until the round is stopped.
                    m_closeansbtn.IsEnabled = false;
                    m_randomTimer.Enabled = true;
                    m_stunameborder.Visibility = Visibility.Visible;
                    m_startrandombtn.Content = "随机结束";
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("windows", JsonTool.m_staticjsontool.StartRandomAnswer(false));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.StartRandomAnswer(false));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.StartRandomAnswer(false));
                    // The start message goes to all three topics, followed by the clear call.
                    MQTTTool.m_staticmqtttool.ClearCode997_18_22_28_47();
                    m_timegrid.Visibility = Visibility.Collapsed;
                    m_answergrid.Visibility = Visibility.Collapsed;
                }
                else//结束
                {
                    // Stopping the timer fixes the winner as whatever name the last tick
                    // displayed.
                    m_randomTimer.Enabled = false;
                    m_startrandombtn.Content = "开始随机";
                    m_closeansbtn.IsEnabled = true;
                    // An empty name means no student was available while names were cycling. In
                    // that case only the "mips" topic gets the request, with empty names.
                    // Otherwise the send time is recorded and all three topics receive the login
                    // name from m_randomuser and the display name.
                    if (m_stunamelab.Text.ToString().Equals(""))
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString()));
                    }
                    else
                    {
                        //记录发送随机作答的时间
                        SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;

                        MQTTTool.m_staticmqtttool.SendMsgToTopic("windows", JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString()));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString()));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_stunamelab.Text.ToString()));
                        if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                        {
                            // In pen and cloud classrooms the MAC is looked up from the shown name
                            // and kept for filtering answers. Board answering is then started only
                            // for that MAC.
                            m_RandomAnsMac = ManageWindows.m_staticmanagewindows.FindMacByName(m_stunamelab.Text.ToString());
                            HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer(HandWriteBoardTool.m_HandWriteBoardTool.m_paperPenAnswerTypeEnum, m_RandomAnsMac);
                        }
                    }
                }
            }catch(Exception e1)
            {
                InfoLog.write("[B004026]抢答处理 报错" + e1.Message, true);
            }

        }
        //随机学生先关操作
        private void RandomStu(object source, ElapsedEventArgs e)
        {
            try
            {
                // With no online students the display is blanked. A stop at that moment leaves an
                // empty name, which sends the "mips"-only request above.
                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        try
                        {
                            m_stunamelab.Visibility = Visibility.Visible;
                            m_timegrid.Visibility = Visibility.Collapsed;
                            m_answergrid.Visibility = Visibility.Collapsed;
                            m_namegrid.Visibility = Visibility.Collapsed;
                            Panel_Appraise.Visibility = Visibility.Collapsed;
                            m_stunamelab.Text = "";
                        }
                        catch (Exception e2)
                        {
                            InfoLog.write("清空随机学生显示出现问题" + e2.Message + e2.StackTrace, true);
                        }
                    }));
                }
                else
                {

                    this.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        try
                        {
                            // Ticks queued before the timer was stopped would otherwise overwrite
                            // the chosen name after the round has ended, so each queued callback
                            // checks again.
                            if (!m_randomTimer.Enabled)
                            {
                                return;
                            }
                            // Next(1, Count + 1) returns 1 to Count, so index - 1 is a valid
                            // position. With 3 students the index is 1, 2 or 3, giving positions
                            // 0, 1 or 2. The bound check covers the list shrinking between reads.
                            Random r = new();

                            //从1开始取值
                            int index = r.Next(1, SysInfoData.m_staticsysinfodata.m_onlinestulist.Count + 1);

                            if (index <= SysInfoData.m_staticsysinfodata.m_onlinestulist.Count)//index - 1确保上述取值没有越界
                            {
                                m_stunamelab.Text = SysInfoData.m_staticsysinfodata.m_onlinestulist[index - 1].Student_Name;
                                m_stunamelab.Visibility = Visibility.Visible;
                                m_nametextblock.Text = SysInfoData.m_staticsysinfodata.m_onlinestulist[index - 1].Student_Name;
                                m_timegrid.Visibility = Visibility.Collapsed;
                                m_answergrid.Visibility = Visibility.Collapsed;
                                m_namegrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                // The login name is kept for the request sent when the round
                                // stops. The display name stays in m_stunamelab.
                                m_randomuser = SysInfoData.m_staticsysinfodata.m_onlinestulist[index - 1].Login_Name;
                            }
                        }
                        catch (Exception e2)
                        {
                            InfoLog.write("随机显示学生出现问题" + e2.Message, true);
                        }

                    }));
                }
            } catch(Exception e1)
            {
                InfoLog.write("[B004010]抽取随机学生问题" + e1.Message, true);
            }
        }
        //重新加载Url
        public void ResetCEF(string url = "")
        {
            try
            {
                
                // The browser is created on first use, or when it reports itself disposed after
                // ClearCEF. Its width comes from m_testquestionGrid and its height from
                // m_testquestionGrid1. Otherwise the existing browser reloads, with the root_Load
                // overlay raised above the grid until loading finishes.
                if (m_questionimage is null || m_questionimage.IsDispose() == true)
                {
                    m_questionimage = new DSCEFControl();
                m_questionimage.URL = url;
                m_questionimage.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;
                m_questionimage.Width = m_testquestionGrid.ActualWidth;
                m_questionimage.Height = m_testquestionGrid1.ActualHeight;
                    m_questionimage.Visibility = Visibility.Visible;
                    m_testquestionGrid.Children.Add(m_questionimage);
                }
                else
                {

                    // Setting root_Load to z 0 and the question grid to -1 puts the loading
                    // overlay on top. Cef_lesson_LoadingStateChangedEvent reverses this when the
                    // load completes.
                    Panel.SetZIndex(root_Load, 0);
                    Panel.SetZIndex(m_testquestionGrid, -1);
                    
                    m_questionimage.LoadURL(url);
                }

            } catch(Exception e1)
            {
                InfoLog.write("[B004011]重新加载url" + e1.Message, true);
            }
        }
        //加载完成
        private void Cef_lesson_LoadingStateChangedEvent(object sender, LoadingStateChangedEventArgs e)
        {
            // Acts only when loading ends. Clearing browser_Loading is what lets ClearCEF dispose
            // the browser later.
            if (  e.IsLoading == false)
            {
                browser_Loading = e.IsLoading;
                // CefSharp raises LoadingStateChanged off the UI thread, so the z-order changes
                // are sent to the Dispatcher with a blocking Invoke.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Panel.SetZIndex(root_Load, -1);
                    Panel.SetZIndex(m_questionimage, 0);
                }));
            }
        }

        //设置UI、数据等
        public void SetData(QuestionTypeEnum questionType, string rightans, string url
            , List<HeroInfo> heroInfos = null, double receviedCount = 0, double totalCount = 0, List<StuNameAndTimeItem> UI1 = null, List<StuNameAndTimeItem> UI2 = null)
        {
            // Stores the mode, correct answer and URL, sets up the controls for that mode, then
            // computes the correct rate on whichever statistics page the tab shows.
            try
            {
                m_questionType = questionType;
                m_rightans = rightans;
                // The question page gets the same URL, but it only loads when the snapshot button
                // is pressed.
                m_url = url;
                //弹出窗口中的请求快照
                m_QuestionPage.m_strURL = url;
                

                switch (m_questionType)
                {
                    // Every Common call builds a new StatisticalPage over the shared histogram and
                    // pie pages.
                    case QuestionTypeEnum.Common:
                        m_titleblock.Text = "答题";
                        m_StatisticalPage = new(m_HistogramPage, m_PiePage);
                        m_StatisticalPage.Correct.Visibility = Visibility.Visible;
                        m_checkbtn.Visibility = Visibility.Visible;
                        TabCtrl.Visibility = Visibility.Visible;
                        m_startrobbtn.Visibility = Visibility.Collapsed;
                        m_startrandombtn.Visibility = Visibility.Collapsed;
                        m_stunameborder.Visibility = Visibility.Collapsed;
                        m_closeansbtn.IsEnabled = true;
                        m_herolistbtn.Visibility = Visibility.Visible;
                        m_heroInfolist = heroInfos;
                        //设置进度条
                        progressgrid.Visibility = Visibility.Visible;
                        // For example, 12 received out of 30 gives the text "已收到 12/30" and a bar
                        // at 12 with a maximum of 30.
                        m_personblock.Text = "已收到 " + receviedCount + "/" + totalCount;//设置文本
                        m_personprogress.Value = receviedCount;
                        m_personprogress.Maximum = totalCount;

                        ResetCEF(m_url);
                        m_answersborder.Visibility = Visibility.Hidden;
                        
                        //统计界面
                        if (UI1 != null && UI2 != null)
                        {
                            //设置对应的UI
                            m_stupanel1.Children.Clear();
                            // The panels are rebuilt only when both lists are given. The second
                            // panel's count is the "wrong" total passed to CalculateCorrectRate.
                            foreach (StuNameAndTimeItem item in UI1)
                            {
                                m_stupanel1.Children.Add(item);
                            }
                            m_stupanel2.Children.Clear();
                            foreach (StuNameAndTimeItem item in UI2)
                            {
                                m_stupanel2.Children.Add(item);
                            }
                            //设置文本数量显示
                            text1.Text = "认为答案正确的" + "(" + m_stupanel1.Children.Count + "人)";
                            text2.Text = "认为答案错误的" + "(" + m_stupanel2.Children.Count + "人)";

                            // BeginInvoke queues the rate calculation after the current dispatcher
                            // work, so it sees the panels as filled here.
                            if (m_StatisticalPage != null)
                            {
                                //计算并设置正确率
                                m_StatisticalPage.Dispatcher.BeginInvoke(new Action(delegate ()
                                {
                                    try
                                    {
                                        m_StatisticalPage.CalculateCorrectRate(m_quesitems, m_AnsNum, m_rightans, m_stupanel2.Children.Count);
                                    }
                                    catch (Exception e3)
                                    {
                                        InfoLog.write("[B004016]m_StatisticalPage转换失败" + e3.Message + e3.StackTrace, true);
                                    }
                                }));

                            }

                            // The chart pages take the second list here, not the parallel option
                            // lists.
                            m_HistogramPage.UpdateVoteList(UI2);
                            m_PiePage.UpdateVoteList(UI2);
                        }
                        break;
                    case QuestionTypeEnum.Rob:
                        m_titleblock.Text = "抢答";
                        // Rob mode stops any running random timer so no name-cycling handler keeps
                        // ticking.
                        m_randomTimer.Enabled = false;
                        m_checkbtn.Visibility = Visibility.Collapsed;
                        TabCtrl.Visibility = Visibility.Collapsed;
                        m_startrobbtn.Visibility = Visibility.Visible;
                        m_startrandombtn.Visibility = Visibility.Collapsed;
                        progressgrid.Visibility = Visibility.Collapsed;
                        // The round opens at once, with m_answersed false and m_isfirstanswer
                        // true, and the start is broadcast. The teacher's first click on the rob
                        // button therefore ends this round.
                        m_answersed = false;
                        m_stunameborder.Visibility = Visibility.Visible;
                        m_answersborder.Visibility = Visibility.Visible;
                        m_herolistbtn.Visibility = Visibility.Collapsed;
                        m_stunamelab.Visibility = Visibility.Visible;
                        m_timegrid.Visibility = Visibility.Collapsed;
                        m_answergrid.Visibility = Visibility.Collapsed;
                        m_namegrid.Visibility = Visibility.Collapsed;
                        Panel_Appraise.Visibility = Visibility.Collapsed;
                        m_stunamelab.Text = "学生作答中";
                        m_answersed = false;
                        m_startrobbtn.Content = "结束抢答";
                        m_isfirstanswer = true;
                        m_closeansbtn.IsEnabled = false;
                        //设置
                        ResetCEF(m_url);
                        InfoLog.write("进行抢答的题目链接是：" + m_url, true);
                        //向所有PC端发送开始抢答的消息
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("windows", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
                        MQTTTool.m_staticmqtttool.ClearCode19_22_28_21();
                        break;
                    case QuestionTypeEnum.Random:
                        m_titleblock.Text = "随机";
                        //设置
                        ResetCEF(m_url);
                        InfoLog.write("进行随机的题目链接是：" + m_url, true);
                        
                        m_checkbtn.Visibility = Visibility.Collapsed;
                        TabCtrl.Visibility = Visibility.Collapsed;
                        m_startrobbtn.Visibility = Visibility.Collapsed;
                        m_startrandombtn.Visibility = Visibility.Visible;
                        m_herolistbtn.Visibility = Visibility.Collapsed;
                        progressgrid.Visibility = Visibility.Collapsed;
                        m_stunameborder.Visibility = Visibility.Visible;
                        m_answersborder.Visibility = Visibility.Visible;
                        if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                        {
                            // Removing before adding keeps exactly one subscription. Delegates on
                            // the same target and method compare equal, so the -= drops an earlier
                            // one and repeated SetData or ResetData calls do not make the handler
                            // run twice per tick.
                            m_randomTimer.Elapsed -= new ElapsedEventHandler(RandomPaperPen);
                            //随机 绑定子函数
                            m_randomTimer.Elapsed += new ElapsedEventHandler(RandomPaperPen);
                        }
                        else
                        {
                            m_randomTimer.Elapsed -= new ElapsedEventHandler(RandomStu);
                            //随机 绑定子函数
                            m_randomTimer.Elapsed += new ElapsedEventHandler(RandomStu);
                        }
                        
                        // The toggle in OnClick_StartRandombtn assumes m_israndomanswer is false,
                        // as ResetData leaves it, so this call starts a round. With no students,
                        // that method shows the alert and disables the timer again.
                        m_randomTimer.Enabled = true;
                        OnClick_StartRandombtn(null, null);
                        m_closeansbtn.IsEnabled = false;
                        break;
                }

                // The Statistical tab is set only when it is empty. Later Common calls create new
                // pages, but the tab keeps the first one, and the rate code below works on the
                // page the tab actually shows.
                this.Question.Content = m_QuestionPage;
                if (this.Statistical.Content == null)
                {
                    this.Statistical.Content = m_StatisticalPage;
                }
                //计算并设置正确率
                if (this.Statistical.Content != null)
                {
                    // The cast throws if the tab holds anything other than a StatisticalPage. That
                    // exception is caught and logged inside the queued action.
                    this.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        try
                        {
                            ((StatisticalPage)Statistical.Content).CalculateCorrectRate(m_quesitems, m_AnsNum, m_rightans, m_stupanel2.Children.Count);
                        }
                        catch (Exception e3)
                        {
                            InfoLog.write("[B004018]m_StatisticalPage转换失败" + e3.Message + e3.StackTrace, true);
                        }
                    }));
                }
            } catch(Exception e1)
            {
                InfoLog.write("[B004019]设置UI数据出现问题" + e1.Message + e1.StackTrace, true);
            }
        }

        /// <summary>
        /// Picks a random connected board, 1 to Count as in RandomStu, and shows the name found for
        /// its MAC. Unlike RandomStu, it does not check whether the timer is still enabled, and it
        /// does not update m_randomuser.
        /// </summary>
        private void RandomPaperPen(object source, ElapsedEventArgs e)
        {
            try
            {
                if (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count == 0)
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        try
                        {
                            m_namegrid.Visibility = Visibility.Collapsed;
                            m_timegrid.Visibility = Visibility.Collapsed;
                            m_answergrid.Visibility = Visibility.Collapsed;
                            Panel_Appraise.Visibility = Visibility.Collapsed;
                            m_stunamelab.Visibility = Visibility.Visible;
                            m_stunamelab.Text = "";
                        }
                        catch (Exception e2)
                        {
                            InfoLog.write("清空随机平板显示出现问题" + e2.Message + e2.StackTrace, true);
                        }
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate ()
                    {

                        Random r = new();

                        //从1开始取值
                        int index = r.Next(1, HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count + 1);

                        if (index <= HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count)//index - 1确保上述取值没有越界
                        {
                            // The name comes from the board's MAC, looked up twice for the label
                            // and the name row.
                            m_stunamelab.Text = ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[index - 1].MAC);
                            m_stunamelab.Visibility = Visibility.Visible; 
                            m_nametextblock.Text = ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[index - 1].MAC);
                            m_namegrid.Visibility = Visibility.Collapsed;
                            Panel_Appraise.Visibility = Visibility.Collapsed;
                        }

                    }));
                }
            } catch(Exception e1)
            {
                InfoLog.write("[B004012]随机问题" + e1.Message, true);
            }
        }

        //窗口载入事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes so that switching to voting mode closes the submission-details popup.
            this.Question.Content = m_QuestionPage;
            this.Statistical.Content = m_StatisticalPage;
            ManageWindows.m_staticmanagewindows.SchoolTeachingStateChangedHandler += M_staticmanagewindows_SchoolTeachingStateChangedHandler;
        }

        private void M_staticmanagewindows_SchoolTeachingStateChangedHandler(string targetMode)
        {
            // Only the "投票" mode string closes the popup; other modes leave it open.
            if (targetMode == "投票")//投票开启时关闭提交详情弹窗
            {
                if (popAbout.IsOpen == true)
                {
                    popAbout.IsOpen = false;
                }
            }
        }

        //重置
        public void ResetData()
        {
            try
            {
                // Rebinds the timer handler the same way SetData does, but does not change
                // Enabled. Callers such as ReceivedCloseInfo and EndAllAnswer_Multi stop the timer
                // themselves.
                m_isOpened = false;
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    m_randomTimer.Elapsed -= new ElapsedEventHandler(RandomPaperPen);
                    //随机 绑定子函数
                    m_randomTimer.Elapsed += new ElapsedEventHandler(RandomPaperPen);
                }
                else
                {
                    m_randomTimer.Elapsed -= new ElapsedEventHandler(RandomStu);
                    //随机 绑定子函数
                    m_randomTimer.Elapsed += new ElapsedEventHandler(RandomStu);
                }

                this.m_scr.ScrollToTop();
                // The mode goes back to Common, so answers arriving between rounds are counted as
                // statistics until the next SetData.
                m_questionType = QuestionTypeEnum.Common;
                m_israndomanswer = false;
                m_stunameborder.Visibility = Visibility.Hidden;
                m_namegrid.Visibility = Visibility.Collapsed;
                m_timegrid.Visibility = Visibility.Collapsed;
                m_answergrid.Visibility = Visibility.Collapsed;
                Panel_Appraise.Visibility = Visibility.Collapsed;
                m_stunamelab.Visibility = Visibility.Visible;
                m_stunamelab.Text = "";
                // All four collections are cleared together, which brings the parallel lists back
                // to equal length zero.
                m_AnsNum.Clear();
                m_heroInfolist.Clear();
                m_quesitems.Clear();
                m_voteitempersons.Clear();
                this.m_checkbtn.Content = "快照";
                // Tab 1 and the "快照" label go back to their starting state, matching the toggle in
                // OnClick_Checkbtn.
                this.TabCtrl.SelectedIndex = 1;
                this.m_closeansbtn.Visibility = Visibility.Visible;
                m_HistogramPage.ClearData();
                m_PiePage.ClearData();
            }
            catch (Exception e1)
            {
                InfoLog.write("[B004020]重置多选题窗体" + e1.Message, true);
            }
            
        }
        #endregion
        //窗口关闭
    #region 窗口关闭
    private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // Cancelling keeps the window object alive for reuse. Rounds end through Hide
                // calls instead.
                e.Cancel = true;
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region 收到其他设备的回复信息
        //通知开始和结束作答
        public void ReceviedStartOrEnd(string json)
        {
            // Parsing happens outside the try, so malformed JSON, or a missing "code" (which gives
            // a null token), throws to the caller.
            string code = JObject.Parse(json)["code"].ToString();
            try
            {
                //请求控制
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    // The try around BeginInvoke does not catch exceptions thrown later inside
                    // this action, such as a missing "student_name" below.
                    switch (m_questionType)
                    {
                        case QuestionTypeEnum.Rob:
                            // Rob: code "17" opens a round the same way the start button does, and
                            // "18" closes it. Other codes change nothing.
                            if (code.Equals("17"))
                            {
                                m_answersed = false;
                                m_namegrid.Visibility = Visibility.Collapsed;
                                m_timegrid.Visibility = Visibility.Collapsed;
                                m_answergrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                m_stunamelab.Visibility = Visibility.Visible;
                                m_stunamelab.Text = "学生作答中";
                                m_startrobbtn.Content = "结束抢答";
                                m_closeansbtn.IsEnabled = false;
                                m_isfirstanswer = true;
                                //此时因为平板打开进入，所以需要重新设置抢答的时间
                                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                            }
                            else if (code.Equals("18"))
                            {
                                m_namegrid.Visibility = Visibility.Collapsed;
                                m_timegrid.Visibility = Visibility.Collapsed;
                                m_answergrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                m_stunamelab.Visibility = Visibility.Visible;
                                m_stunamelab.Text = "学生作答结束";
                                m_answersed = true;
                                m_startrobbtn.Content = "开始抢答";
                                m_isfirstanswer = false;
                                m_closeansbtn.IsEnabled = true;
                            }
                            break;
                        case QuestionTypeEnum.Random:
                            // Random: code "997" starts cycling names and requests the student
                            // list. Code "998" stops on the student named in the JSON.
                            if (code.Equals("997"))
                            {
                                m_randomTimer.Enabled = true;
                                m_stunameborder.Visibility = Visibility.Visible;
                                m_startrandombtn.Content = "随机结束";
                                m_closeansbtn.IsEnabled = false;
                                m_israndomanswer = true;
                                //请求学生列表
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.SendStuListRequire());
                            }
                            else if (code.Equals("998"))
                            {
                                //记录发送随机作答的时间
                                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                                // Stopping the timer first keeps a pending tick from replacing the
                                // name read from the JSON.
                                m_randomTimer.Enabled = false;
                                m_nametextblock.Text = JObject.Parse(json)["student_name"].ToString();
                                m_stunamelab.Text = JObject.Parse(json)["student_name"].ToString();
                                m_namegrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                m_startrandombtn.Content = "开始随机";
                                m_closeansbtn.IsEnabled = true;
                                m_israndomanswer = false;
                            }
                            break;

                        default:
                            break;
                    }
                }));
            } catch(Exception e1)
            {
                InfoLog.write("[B004021]请求抢答状态出现问题" + e1.Message, true);
            }
            
        }
        //通知关闭
        public void ReceivedCloseInfo(string json)
        {
            try
            {
                // bool.Parse accepts only "True" or "False", in any case. Anything else, or a
                // missing "isclose", throws, and the empty catch drops it silently.
                string closejson = JObject.Parse(json)["isclose"].ToString();
                bool isclose = bool.Parse(closejson);
                //请求控制
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    // A value of false changes nothing. A value of true closes any open alert,
                    // hides the window, stops the timer and resets the data.
                    if (isclose == true)//修改关闭
                    {
                        if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                        }
                        this.Hide();
                        m_randomTimer.Enabled = false;
                        ResetData();
                    }
                }));

            }
            catch (Exception)
            {
            }
        }

        //接受学生发送上来的作答结果信息
        public void ReceviedStuQuestionInfo(string json, double ResoponsTime)
        {
            try
            {
                // Each message must carry "target", "student_name" and "content". A missing field
                // makes ToString throw, which the inner catch for that mode logs.
                switch (m_questionType)
                {
                    case QuestionTypeEnum.Common:
                        try
                        {
                            // Unlike the pen path, a student's earlier answer is not removed here,
                            // so a repeat submission is counted again.
                            bool isalreadyadd = false;
                            string mac = JObject.Parse(json)["target"].ToString();
                            string name = JObject.Parse(json)["student_name"].ToString();
                            string opts = JObject.Parse(json)["content"].ToString();
                            // An empty content becomes "空" before matching, so blank answers are
                            // counted under their own label.
                            if (opts == "") opts = "空";
                            else if (opts == "正确率") opts = "正确率";

                            for (int j = 0; j < m_quesitems.Count; j++)
                            {
                                //刚好是这个选项
                                if (opts == m_quesitems[j].ToString())
                                {
                                    //数量+1
                                    m_AnsNum[j] = m_AnsNum[j] + 1;
                                    m_voteitempersons[j] = m_voteitempersons[j] + name + ";";
                                    isalreadyadd = true;
                                }
                            }

                            // A new label goes through the same sorted insert as in
                            // ReceviedPaperPenClassInfo: "空" is compared as "无", and "正确率" is
                            // appended at the end.
                            if (!isalreadyadd)
                            {
                                //修正特殊结果
                                if (opts == "空")
                                {
                                    opts = "无";
                                }
                                // For example, ["A","C"] with "B" puts "B" at index 1. An empty
                                // list, or a label greater than all the others, falls through to
                                // the append.
                                bool isalreadyfind = false;
                                for (int j = 0; j < m_quesitems.Count; j++)
                                {
                                    //通过ASCLL比较大小
                                    if (String.Compare(opts, m_quesitems[j].ToString()) < 0 && !isalreadyfind)
                                    {
                                        //正确率不要插入
                                        if (opts == "正确率")
                                        {
                                            break;
                                        }
                                        if (opts == "无")
                                        {
                                            opts = "空";
                                        }
                                        //按顺序插入
                                        m_quesitems.Insert(j, opts);
                                        m_voteitempersons.Insert(j, name + ";");
                                        m_AnsNum.Insert(j, 1);
                                        isalreadyfind = true;
                                    }
                                }
                                //如果最后没有插入
                                if (!isalreadyfind)
                                {
                                    if (opts == "无")
                                    {
                                        opts = "空";
                                    }
                                    m_quesitems.Add(opts);
                                    m_voteitempersons.Add(name + ";");
                                    m_AnsNum.Add(1);
                                }
                                //更新每个选项的学生作答情况
                                m_HistogramPage.UpdateChart(m_quesitems, m_AnsNum, true, m_voteitempersons);
                                // The third argument is true when a new option was added and false
                                // when an existing count changed, so the charts know whether their
                                // set of options grew.
                                m_PiePage.UpdateChart(m_quesitems, m_AnsNum, true, m_voteitempersons);
                            }
                            else if (m_AnsNum.Count == 0)
                            {
                                InfoLog.write("[B004013]统计信息个数等于0！", true);
                            }
                            else
                            {
                                //更新选项的学生名
                                m_HistogramPage.UpdateChart(m_quesitems, m_AnsNum, false, m_voteitempersons);
                                m_PiePage.UpdateChart(m_quesitems, m_AnsNum, false, m_voteitempersons);
                            }
                        }
                        catch (Exception e3)
                        {
                            InfoLog.write("[B004014]统计信息 报错" + e3.Message, true);
                        }
                        break;
                    case QuestionTypeEnum.Rob:
                        //接受第一个回复者
                        try
                        {
                            // The answer is read before the winner check, so every answer is
                            // parsed, but only the first one in a round changes anything.
                            HeroInfo heroinfo1 = new();
                            var mac = JObject.Parse(json)["target"].ToString();
                            heroinfo1.StuName = JObject.Parse(json)["student_name"].ToString();
                            heroinfo1.StuAns = JObject.Parse(json)["content"].ToString();

                            if (heroinfo1.StuAns == "")
                            {
                                heroinfo1.StuAns = "空";
                            }
                            else if (heroinfo1.StuAns == "正确率")
                            {
                                heroinfo1.StuAns = "正确率";
                            }

                            // The first answer while the flag is clear wins. The UI update is
                            // queued, the round is closed, and the winner's MAC, name and answer
                            // are broadcast to all three topics.
                            if (!m_answersed)
                            {
                                m_answersed = true;
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // The time is formatted with "0.00", so 3.456 seconds shows as
                                    // "3.46秒".
                                    m_stunamelab.Text = heroinfo1.StuName + System.Environment.NewLine + "作答时间:" + ResoponsTime.ToString("0.00") + "秒" + System.Environment.NewLine + "作答选项:" + heroinfo1.StuAns;
                                    m_stunamelab.Visibility = Visibility.Collapsed;
                                    m_nametextblock.Text = heroinfo1.StuName;
                                    m_timetextblock.Text = ResoponsTime.ToString("0.00") + "秒";
                                    m_answertextblock.Text = heroinfo1.StuAns;
                                    m_namegrid.Visibility = Visibility.Visible;
                                    m_timegrid.Visibility = Visibility.Visible;
                                    m_answergrid.Visibility = Visibility.Visible;
                                    if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                                    {
                                        Panel_Appraise.Visibility = Visibility.Visible;
                                    }
                                    m_startrobbtn.Content = "开始抢答";
                                    m_closeansbtn.IsEnabled = true;
                                }));
                                m_isfirstanswer = false;
                                //发送抢答成功的消息
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("windows", JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(mac, heroinfo1.StuName, heroinfo1.StuAns));
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(mac, heroinfo1.StuName, heroinfo1.StuAns));
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(mac, heroinfo1.StuName, heroinfo1.StuAns));

                            }
                        }
                        catch (Exception e3)
                        {
                            InfoLog.write("[B004023]抢答处理 报错" + e3.Message, true);
                        }
                        break;
                    case QuestionTypeEnum.Random:
                        try
                        {
                            // Unlike the pen path, there is no check that this student is the one
                            // picked. Every answer is displayed and announced with
                            // SendRandomDoneRequire.
                            var mac = JObject.Parse(json)["target"].ToString();
                            var name = JObject.Parse(json)["student_name"].ToString();
                            var opts = JObject.Parse(json)["content"].ToString();

                            if (opts == "")
                            {
                                opts = "空";
                            }
                            else if (opts == "正确率")
                            {
                                opts = "正确率";
                            }

                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                m_stunamelab.Text = name + System.Environment.NewLine + "作答时间:" + ResoponsTime.ToString("0.00") + "秒" + System.Environment.NewLine + "作答选项:" + opts;
                                m_stunamelab.Visibility = Visibility.Collapsed;
                                m_nametextblock.Text = name;
                                m_timetextblock.Text = ResoponsTime.ToString("0.00") + "秒";
                                m_answertextblock.Text = opts;
                                m_namegrid.Visibility = Visibility.Visible;
                                m_timegrid.Visibility = Visibility.Visible;
                                m_answergrid.Visibility = Visibility.Visible;
                                if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                                {
                                    Panel_Appraise.Visibility = Visibility.Visible;
                                }
                                m_startrandombtn.Content = "开始随机";
                                m_closeansbtn.IsEnabled = true;
                            }));
                            // The round is marked finished before the queued UI update runs.
                            m_israndomanswer = false;
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("windows", JsonTool.m_staticjsontool.SendRandomDoneRequire(mac, name));
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.SendRandomDoneRequire(mac, name));
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.SendRandomDoneRequire(mac, name));
                        }
                        catch (Exception e3)
                        {
                            InfoLog.write("[B004024]抢答处理 报错" + e3.Message, true);
                        }

                        break;
                }
            } catch(Exception e1)
            {
                InfoLog.write("[B004015]请求选择问题答案出现问题" + e1.Message + e1.StackTrace, true);
            }
        }

        #endregion
        //点击隐藏窗口按钮的响应窗口，和ReceivedCloseInfo()共用一处代码
        internal void HideWindow()
        {
            // Reset comes before hiding, so the window is already cleared when it is shown again.
            ResetData();
            this.Hide();
        }
        //点击关闭按钮，结束调试
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Pen and cloud classrooms always ask for confirmation, even when called with a
                // null sender. On yes, board answering ends, the test main window is restored, and
                // this window is reset and hidden. No close messages are sent on this path, and
                // the dialog is closed on either answer.
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    // The confirmation text repeats the class test window's current function name.
                    DsConfirmWindow win = new("您是否需要关闭" + ManageWindows.m_staticmanagewindows.m_classTestMainWindow.m_curruntfun + "，" + ManageWindows.m_staticmanagewindows.m_classTestMainWindow.m_curruntfun + "结束调试?", "提示");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = win;
                    win.ShowDialog();
                    popAbout.IsOpen = false;
                    if (win.Sure == true)
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                        ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                        ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                        ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Show();
                        ManageWindows.m_staticmanagewindows.m_classTestMainWindow.SetData();
                        ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Activate();//绑定快捷键触发的事件
                        ManageWindows.m_staticmanagewindows.m_classTestMainWindow.ResetCEF();//重置播放界面
                        ResetData();
                        this.Hide();
                    }
                    win.Close();
                    return;
                }
                // Other classrooms ask for confirmation only when a real sender is passed.
                // EndClassTest passes null and closes without asking.
                var isclose = true;
                if (sender != null)//非外部触发
                {
                    DsConfirmWindow win = new("您是否需要关闭？", "提示");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = win;
                    win.ShowDialog();
                    isclose = win.Sure;
                }
                // The submission-details popup is closed whether or not the user confirms.
                popAbout.IsOpen = false;
                //如果需要关闭
                if (isclose == true)
                {
                    //无论是外部触发还是内部触发
                    ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);

                        //发送结束答题请求、关闭窗口请求
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("windows", JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        //发送到mips端
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        //素问
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        //清除最后恢复窗体的请求消息
                        MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                        // Clearing the main window's current function, and the extra end message
                        // after it, happen only on this confirmed close path.
                        ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                        //通知 LITTLE-PAD 端应用退出
                        CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendEndClassTest();

                    

                    //无论是外部触发还是内部触发
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Show();
                    // The class test main window is shown, refilled, activated and has its player
                    // reset before this window resets and hides.
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.SetData();
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Activate();//绑定快捷键触发的事件
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.ResetCEF();//重置播放界面
                    ResetData();
                    this.Hide();
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {
                // Any exception here ends the close quietly and nothing is logged.
                return;
            }

        }

        public void EndAllAnswer_Multi()
        {
            try
            {
                // Ends every interaction without asking: boards stop, an open answers window
                // closes, the timer stops, close messages go to the three topics, and the window
                // resets and hides. Unlike OnClick_Closebtn, it does not restore the class test
                // main window.
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                }
                // Only a visible answers window is closed; a hidden one is left as it is.
                if (m_herosList != null && m_herosList.Visibility == Visibility.Visible)
                {
                    m_herosList.Close();
                }
                ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                popAbout.IsOpen = false;
                m_randomTimer.Enabled = false;
                ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);

                //发送结束答题请求、关闭窗口请求
                MQTTTool.m_staticmqtttool.SendMsgToTopic("windows", JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                //mips
                MQTTTool.m_staticmqtttool.SendMsgToTopic("mips", JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                //素问
                MQTTTool.m_staticmqtttool.SendMsgToTopic("samsungboard", JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                //清除最后恢复窗体的请求消息
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();

                //重置
                ResetData();
                //隐藏
                this.Hide();
            } catch (Exception e1)
            {
                InfoLog.write("[B004027]关闭抢答随机出现问题" + e1.Message, true);
            }
            
            
            
        }
        //点击作答情况按钮
        private void OnClick_Herolistbtn(object sender, RoutedEventArgs e)
        {
            // A visible voter window is hidden on its own dispatcher before the modal answers
            // window opens.
            if (ManageWindows.m_staticmanagewindows.m_votepersonswindow != null)
            {
                if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_votepersonswindow.Dispatcher.Invoke(() =>
                    {
                        ManageWindows.m_staticmanagewindows.m_votepersonswindow.Hide();
                    });
                } 
                
            }
            // A new window is built on each click from the current correct answer and the shared
            // answer list. It is shown as a modal dialog owned by this window.
            m_herosList = new(m_rightans, m_heroInfolist,false)
            {
                Owner = this
            };
            popAbout.IsOpen = false;
            m_herosList.ShowDialog();
        }
        private void OnSelected_Statistial(object sender, RoutedEventArgs e)
        {
            TabCtrl.SelectedIndex = 1;
        }
        //换页
        private void OnClick_Checkbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button's own text holds the state: "快照" loads the question page and shows
                // tab 0, while "返回" goes back to tab 1.
                popAbout.IsOpen = false;
                //如果文字是快照
                if (m_checkbtn.Content.ToString() == "快照")
                {
                    m_checkbtn.Content = "返回";
                    m_QuestionPage.LoadUrl(m_url);
                    TabCtrl.SelectedIndex = 0;
                }
                //如果是返回，就应该返回咯
                else
                {
                    m_checkbtn.Content = "快照";
                    TabCtrl.SelectedIndex = 1;
                }

            } catch(Exception e1)
            {
                InfoLog.write("[B004028]页面变换" + e1.Message, true);
            }
        }
        //关闭提交详情弹窗
        private void OnClick_Popup(object sender, RoutedEventArgs e)
        {
            popAbout.IsOpen = false;
        }
        //打开提交详情
        private void OnMouseDown_PersonProgress(object sender, MouseButtonEventArgs e)
        {
            // Each press toggles the popup, because the return stops the open check below from
            // reopening it.
            if (popAbout.IsOpen == true)
            {
                popAbout.IsOpen = false;
                return;
            }
            if (popAbout.IsOpen == false)
            {
                popAbout.IsOpen = true;
            }
        }

        public void ClearHistogramPage()
        {
            // Only two of the three parallel lists are cleared. m_voteitempersons keeps its
            // entries until ResetData clears it, so the lists differ in length until then.
            m_quesitems.Clear();
            m_AnsNum.Clear();
        }
        //在软件端
        internal void CloseQuestion()
        {
            try
            {
                // Runs on the main window's dispatcher. It closes any alert, hides the full-screen
                // picture and student-selection windows if they are visible, then resets and
                // hides. No MQTT messages are sent.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    try
                    {
                        if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                        }

                        //如果快照无图片窗口播放中
                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                        }

                        if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_selectstudentswindow.HideWindow();
                        }
                        ResetData();
                        this.Hide();
                    }
                    catch (Exception e2)
                    {
                        InfoLog.write("关闭题目窗口出现问题" + e2.Message, true);
                    }

                }));

                
            }catch(Exception e1)
            {
                InfoLog.write(e1.Message, true);
            }
        }

        //收听窗口尺寸改变事件
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The first child of the grid is cast to DSCEFControl. Any other child type throws
                // InvalidCastException, which the catch logs.
                if (m_testquestionGrid.Children.Count != 0)
                {
                    InfoLog.write("当前孩子txm_testquestionGrid.Children.Count:" + m_testquestionGrid.Children.Count, true);
                    DSCEFControl currentCef = (DSCEFControl)m_testquestionGrid.Children[0];
                    InfoLog.write("当前孩子currentCef获取完成", true);
                    if (currentCef != null)
                    {
                        InfoLog.write($"重设大小宽{m_answersborder.ActualWidth}高{m_answersborder.ActualHeight}", true);
                        // Both width and height come from m_testquestionGrid1, while ResetCEF
                        // takes the width from m_testquestionGrid.
                        currentCef.Width = m_testquestionGrid1.ActualWidth;
                        currentCef.Height = m_testquestionGrid1.ActualHeight;
                    }
                }
            }catch(Exception e1)
            {
                InfoLog.write("重设相关尺寸出现问题" + e1.Message, true);
            }
            
        }

        //清理内存
        public void ClearCEF()
        {
            
                // The browser is disposed only after a load has finished. Emptying the grid first
                // means the next ResetCEF, which checks IsDispose, builds and adds a fresh
                // control.
                if(m_questionimage is not null  && browser_Loading == false)
                {
                    m_testquestionGrid.Children.Clear();
                    m_questionimage.Dispose();
                }
                // The question page's own browser is released through its own ClearCEF.
                if(m_QuestionPage is not null)
                {
                    m_QuestionPage.ClearCEF();
                }


        }
        #region 提交详情开关事件
        private void M_SubmissionDetailsbtn_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle as OnMouseDown_PersonProgress: an open popup closes, and a closed one
            // opens.
            if (popAbout.IsOpen == true)
            {
                popAbout.IsOpen = false;
                return;
            }
            if (popAbout.IsOpen == false)
            {
                popAbout.IsOpen = true;
            }
        }
        #endregion

        #region 结束
        //异常关闭非随机抢答
        public void EndClassTest()
        {
            // A null sender skips the confirmation in ordinary classrooms. In pen and cloud
            // classrooms the dialog still appears.
            OnClick_Closebtn(null, null);
        }
        #endregion
        #region 点赞
        private void OnGiveALike(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The displayed name is mapped to a user with GetUserByName. An empty result, or
                // no appraisal window, means nothing happens.
                string mac = StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (mac != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> cur_mac_List = new();
                    cur_mac_List.Add(mac);
                    // m_type is set to 1 before each appraisal call. The warn and comment handlers
                    // below do the same.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveALike(cur_mac_List);
                }
            }
            catch (Exception e1)
            {
                InfoLog.write("候选题点赞按钮按下去奏贺" + e1.Message + e1.StackTrace, true);
            }
        }
        #endregion
        #region 警示
        private void OnWarn(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same lookup as the like handler, but it calls GiveAlert for the one selected
                // student.
                string mac = StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (mac != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> cur_mac_List = new();
                    cur_mac_List.Add(mac);
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveAlert(cur_mac_List);
                }
            }
            catch (Exception e1)
            {
                InfoLog.write("候选题警示按钮按下去奏贺" + e1.Message + e1.StackTrace, true);
            }
        }
        #endregion
        #region 评论
        private void OnComment(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string mac = StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (mac != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    // Opens the comment window for the shown student, passing the name, the
                    // looked-up user and the label "快问快答".
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.onShowAppraiseCommentsWindowFormOutside(m_nametextblock.Text, mac, "快问快答");
                }
            }
            catch (Exception e1)
            {
                InfoLog.write("候选题评论按钮按下去奏贺" + e1.Message + e1.StackTrace, true);
            }
        }
        #endregion
    }
}
