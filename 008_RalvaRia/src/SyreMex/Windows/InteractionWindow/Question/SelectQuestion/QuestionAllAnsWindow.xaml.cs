/*
 * Runs a live classroom answer session: each student submission arrives through
 * ReceviedStuQuestionInfo, moves that student's name from the unsubmitted panel to the submitted
 * panel, and is tallied into three parallel lists (distinct answers, counts, voter names) that
 * feed the histogram and pie pages. SetData must run before answers arrive, because it picks the
 * roster, builds the name and group panels and creates the statistics page. Finishing, by button
 * or by a full progress bar, reveals the correct-answer checkboxes, and checking them goes through
 * the RAT property. Closing hides the window, and ResetData clears all per-session state so the
 * same instance is reused.
 */
namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    using RalvaRia.SyreMex.Data;
    using RalvaRia.SyreMex.Tool.CommonTools;
    using RalvaRia.SyreMex.Tool.NetTools;
    using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
    using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion.Pages;
    using RalvaRia.SyreMex.Windows.InteractionWindow.Vote;
    using RalvaRia.SyreMex.Windows.UserControls;
    using MahApps.Metro.Controls;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class QuestionAllAnsWindow : Window
    {
        #region Member...

        /// <summary>
        /// Both chart pages are created once per window and reused across sessions; the constructor
        /// gives them this window as parent, and each SetData wraps them in a new StatisticalPage.
        /// </summary>
        private PiePage m_PiePage = new PiePage();
        private HistogramPage m_HistogramPage = new HistogramPage();
        /// <summary>
        /// Holds the voters for each distinct answer, index-aligned with m_quesitems and m_AnsNum;
        /// each entry is names each followed by a comma, e.g. "name1,name2," after two students
        /// chose that answer.
        /// </summary>
        private List<string> m_voteitempersons = new List<string>();
        private VotePersonsWindow m_vpw;
        /// <summary>
        /// Refilled with fourteen fixed byte triples keyed 1 to 14 on every SetData; Clear runs
        /// first because Add would throw on a duplicate key when SetData is called again.
        /// </summary>
        private Dictionary<int, byte[]> m_colordic = new Dictionary<int, byte[]>();
        private bool m_piepress;//是否为饼状图模式
        /// <summary>
        /// m_AnsNum[i] counts answers equal to m_quesitems[i]; the three parallel lists are only
        /// grown together (Insert or Add at the same index) and cleared together in ResetData.
        /// </summary>
        private List<int> m_AnsNum = new List<int>();//题项回答次数列表
        /// <summary>
        /// Distinct answers are kept in the order ReceviedStuQuestionInfo builds, mostly ascending
        /// by string comparison, not in arrival order.
        /// </summary>
        private List<string> m_quesitems = new List<string>();//题项列表
        /// <summary>
        /// Only copied into the preview image when SetData runs; while it is null, SetData shows
        /// the m_imageover overlay instead.
        /// </summary>
        private System.Drawing.Image m_questionpic = null;//题目预览截图
        /// <summary>
        /// Counts every submission received this session, repeats from the same student included;
        /// it drives the progress bar value and the "回答人" counter text.
        /// </summary>
        private int m_count;
        /// <summary>
        /// When false, the RAT setter skips MQTT publishing; ResetData and ReceviedRightAnsInfo
        /// turn it off only while they change checkboxes from code.
        /// </summary>
        private bool m_isNeedSendMessage = true;
        /// <summary>
        /// Rebuilt in ResetData as the six letter boxes, then right, then error; this order fixes
        /// the order in which checked contents are joined into the answer string.
        /// </summary>
        private List<CheckBox> OptionsCheckBoxes = new List<CheckBox>();
        /// <summary>
        /// Replaced with a new instance on each SetData, and both chart pages are handed to it.
        /// </summary>
        private StatisticalPage m_StatisticalPage;//正确率统计界面
        /// <summary>
        /// Assigned by OnClick_Herobtn; while it is visible, the RAT setter refreshes it, and both
        /// close paths close it.
        /// </summary>
        public HerosListWindow m_herosList;
        /// <summary>
        /// Gets one entry per received submission, in arrival order; it is published as the hero
        /// list on finish and handed to HerosListWindow.
        /// </summary>
        private List<HeroInfo> m_heroInfolist = new List<HeroInfo>();
        /// <summary>
        /// Values 1 and 2 show the letter options, 3 shows right and wrong, and any other value
        /// leaves option visibility unchanged; with 1, OnChecked_Letter keeps only one box checked.
        /// </summary>
        private int m_answertype = 1;
        private bool m_isGroupSend;  // 是否组回答
        /// <summary>
        /// In group mode this is the stulist passed to SetData, otherwise all students from
        /// SysInfoData; its Count is the progress maximum.
        /// </summary>
        private List<StudentInfo> m_StuInfoList; // 回答人列表
        /// <summary>
        /// Backing field for RAT; ResetData writes it directly, so none of the setter's side
        /// effects run during a reset.
        /// </summary>
        private RightAnsType m_rat = RightAnsType.None;
        /// <summary>
        /// Set by a title double-click and cleared by a later drag; in this file it is read only in
        /// OnMouseMove_Titlelabel.
        /// </summary>
        private bool m_doubleclick;
        /// <summary>
        /// Kind of correct answer being marked. The setter keeps the kinds exclusive by unchecking
        /// boxes of other kinds, then rebuilds the answer string from all checked boxes and pushes
        /// it to the statistics window, data statistics, both statistical pages, the hero list and,
        /// when allowed, MQTT.
        /// </summary>
        private RightAnsType RAT
        {
            get
            {
                return m_rat;
            }
            set
            {
                m_rat = value;
                // Enabled first for every kind; only the None case below disables it again.
                m_herobtn.IsEnabled = true;
                switch (m_rat)
                {
                    // A letter clears right and error but leaves other letters checked, so several
                    // letters can form the answer unless OnChecked_Letter has limited it.
                    case RightAnsType.Letter:
                        option_right.IsChecked = false;
                        option_error.IsChecked = false;
                        break;
                    case RightAnsType.Right:
                        option_a.IsChecked = false;
                        option_b.IsChecked = false;
                        option_c.IsChecked = false;
                        option_d.IsChecked = false;
                        option_e.IsChecked = false;
                        option_f.IsChecked = false;
                        option_error.IsChecked = false;
                        break;
                    case RightAnsType.Error:
                        option_a.IsChecked = false;
                        option_b.IsChecked = false;
                        option_c.IsChecked = false;
                        option_d.IsChecked = false;
                        option_e.IsChecked = false;
                        option_f.IsChecked = false;
                        option_right.IsChecked = false;
                        break;
                    // None unchecks nothing; it only disables the hero button, which in turn hides
                    // the Correct panel below.
                    case RightAnsType.None:
                        m_herobtn.IsEnabled = false;
                        break;
                    default:
                        break;
                }
                // Built from every checked box, not only the one just changed; e.g. option_a and
                // option_c checked give their two contents joined in that order.
                string rightans = "";
                // Correct is shown exactly when the hero button is enabled, so it is hidden for
                // None.
                if (StaticPage.Content != null)
                {
                    StatisticalPage page = this.StaticPage.Content as StatisticalPage;
                    if (this.m_herobtn.IsEnabled == true)
                    {
                        page.Correct.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        page.Correct.Visibility = Visibility.Hidden;
                    }
                }
                foreach (CheckBox cb in OptionsCheckBoxes)
                {
                    if (cb.IsChecked == true)
                    {
                        rightans += cb.Content.ToString();
                    }
                }
                // Runs for None too, then passing an empty answer string.
                ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.SetLittleData(rightans);
                // Data statistics is only given an answer when some kind is set.
                if (m_rat != RightAnsType.None)
                {
                    DataStatisticsController.m_DataStatisticsController.SetCutPicQuestionRightAnswer(rightans);
                }
                // Queued with BeginInvoke, so the rate is computed after this setter returns,
                // reading the lists and the submitted panel's child count as they are then; that
                // count is the total behind the rate.
                if (m_StatisticalPage != null)
                {
                    this.m_StatisticalPage.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_StatisticalPage.CalculateCorrectRate(m_quesitems, m_AnsNum, rightans, m_stupanel2.Children.Count);
                    }));
                }
                // After the first SetData, StaticPage can still hold an earlier StatisticalPage
                // than m_StatisticalPage, so both instances are recalculated.
                if (StaticPage.Content != null)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ((StatisticalPage)this.StaticPage.Content).CalculateCorrectRate(m_quesitems, m_AnsNum, rightans, m_stupanel2.Children.Count);
                    }));
                }
                if (m_herosList != null && m_herosList.Visibility == Visibility.Visible)
                {
                    m_herosList.ReFreshData(rightans);
                }
                // Publishes the correct answer to the message and SpeakAnswer topics.
                if (m_isNeedSendMessage == true)
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SendTopic.message, JsonTool.m_staticjsontool.SendCorrentAnsrInfos(rightans));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SendTopic.SpeakAnswer, JsonTool.m_staticjsontool.SendCorrentAnsrInfos(rightans));
                    MQTTTool.m_staticmqtttool.ClearCode_62();
                }
            }
        }

        /// <summary>
        /// 要显示的题目截图
        /// </summary>
        public System.Drawing.Image QuestionImage
        {
            // Only stored here; the image reaches the screen on the next SetData.
            set
            {
                m_questionpic = value;
            }
        }
        #endregion
        #region 构造函数
        public QuestionAllAnsWindow()
        {
            InitializeComponent();
            // A failed icon load is swallowed and construction continues.
            try
            {
                this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(ObteRix.StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception e)
            { }
            // ResetData runs before any SetData, so m_StuInfoList is still null and no names are
            // added yet.
            this.ResetData();
            m_PiePage.SetParent(this);
            m_HistogramPage.SetParent(this);
        }
        #endregion

        #region 移动窗口

        // 移动窗口
        private void OnMouseLeftButtonDown_TitleLable(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove needs the left button held down; it is skipped while maximized, so a
                // maximized window stays in place.
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    if(this.WindowState != System.Windows.WindowState.Maximized)
                    this.DragMove();
                }
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Eroor From QuestionAllAnsWindow OnMouseLeftButtonDown_TitleLable:" + ex.Message); }
        }

        private void OnMouseMove_Titlelabel(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag that follows a title double-click clears the flag set in
                // OnMouseDoubleClick_TitleLable.
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick == true)
                {
                    m_doubleclick = false;
                }
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Eroor From QuestionAllAnsWindow OnMouseMove_Titlelabel:" + ex.Message); }
        }
        #endregion
        #region 窗口命令事件
        /// <summary>
        /// 设置窗口数据
        /// </summary>
        /// <param name="answertype"></param>
        /// <param name="stulist"></param>
        public void SetData(int answertype, List<StudentInfo> stulist = null, List<string> groupids = null)
        {
            // groupids alone picks the mode: non-null, even empty, means group mode with stulist,
            // which must then be non-null or the Count read below throws into the catch; null
            // means every student in SysInfoData.m_allstulist.
            try
            {
                if (groupids == null)
                {
                    m_isGroupSend = false;
                }
                else
                {
                    m_isGroupSend = true;
                }
                if (m_isGroupSend)
                {
                    m_StuInfoList = stulist;
                    m_scr.Visibility = Visibility.Collapsed;
                    this.m_scr_group.Visibility = Visibility.Visible;
                }
                else
                {
                    m_StuInfoList = SysInfoData.m_staticsysinfodata.m_allstulist;
                    m_scr.Visibility = Visibility.Visible;
                    this.m_scr_group.Visibility = Visibility.Collapsed;
                }
                this.m_answertype = answertype;
                // Without a screenshot, the overlay m_imageover is shown instead of an image.
                if (m_questionpic != null)
                {
                    m_questionimage.Source = ManageWindows.BitmapToBitmapImage((Bitmap)m_questionpic);
                }
                else
                {
                    m_imageover.Visibility = Visibility.Visible;
                }
                // Maximum is the roster size, so OnValueChanged_PersonProgress finishes the
                // question once m_count reaches it.
                m_personprogress.Maximum = (double)m_StuInfoList.Count;
                m_personprogress.Value = 0;
                m_personblock.Text = "回答人 0/" + m_StuInfoList.Count;

                m_colordic.Clear();
                m_colordic.Add(1, new byte[] { 71, 194, 194 });
                m_colordic.Add(2, new byte[] { 209, 117, 117 });
                m_colordic.Add(3, new byte[] { 117, 209, 209 });
                m_colordic.Add(4, new byte[] { 194, 71, 71 });
                m_colordic.Add(5, new byte[] { 153, 102, 51 });
                m_colordic.Add(6, new byte[] { 153, 51, 102 });
                m_colordic.Add(7, new byte[] { 153, 51, 153 });
                m_colordic.Add(8, new byte[] { 153, 153, 51 });
                m_colordic.Add(9, new byte[] { 102, 51, 153 });
                m_colordic.Add(10, new byte[] { 51, 153, 51 });
                m_colordic.Add(11, new byte[] { 51, 51, 153 });
                m_colordic.Add(12, new byte[] { 51, 153, 102 });
                m_colordic.Add(13, new byte[] { 51, 102, 153 });
                m_colordic.Add(14, new byte[] { 51, 153, 153 });

                // Records the moment this question was sent out.
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = System.DateTime.Now;

                m_stupanel1.Children.Clear();
                m_stupanel2.Children.Clear();
                m_stupanel_group.Children.Clear();
                // Every roster student starts in the unsubmitted panel; submissions later find
                // them by display name.
                foreach (StudentInfo stu in m_StuInfoList)
                {
                    StuNameAndTimeItem qstu = new StuNameAndTimeItem
                    {
                        StuName = stu.Student_Name,
                        StuTime = "未提交",
                        Margin = new Thickness(0, 0, 14, 14),
                    };
                    m_stupanel1.Children.Add(qstu);
                }
                if (m_isGroupSend)
                {
                    // Each group id gets one control, for the first group with that id; ids with
                    // no matching group are skipped.
                    foreach (string str in groupids)
                    {
                        foreach (GroupInfo tmpgi in SysInfoData.m_staticsysinfodata.m_grouplist)
                        {
                            if (tmpgi.GroupID == str)
                            {
                                GroupSubmitInfoUserControl gsiuc = new GroupSubmitInfoUserControl();
                                gsiuc.SetWidth(798);
                                gsiuc.SetGroupInfo(tmpgi);
                                gsiuc.AddUnSubmitStus(tmpgi.StuList);
                                this.m_stupanel_group.Children.Add(gsiuc);
                                break;
                            }
                        }
                    }
                }
                text1.Text = "未提交人员(" + m_stupanel1.Children.Count + ")";
                text2.Text = "已提交人员(" + m_stupanel2.Children.Count + ")";

                // A fresh statistical page is made on every call, but StaticPage.Content is set
                // only while it is still empty.
                this.m_StatisticalPage = new StatisticalPage(m_HistogramPage, m_PiePage);
                m_HistogramPage.InitChart();
                if (this.StaticPage.Content == null)
                {
                    this.StaticPage.Content = m_StatisticalPage;
                }
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow SetData:" + ex.Message); }
        }

        /// <summary>
        /// 完成答题按钮 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnClick_FinishQuesBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Swaps the finish button for the statistics and hero buttons and shows the answer
                // options that match m_answertype; this also runs from the progress handler with
                // null arguments, which it never reads.
                this.m_finishquestionbtn.Visibility = Visibility.Collapsed;
                this.m_statisticalbtn.Visibility = Visibility.Visible;
                this.m_herobtn.Visibility = Visibility.Visible;
                this.m_selectionspanel.Visibility = Visibility.Visible;
                this.ChangeSelectionPanel();
                #region 向各端发送英雄信息
                // Each hero entry becomes an object with name, option, time and user, and the
                // array is published to mainsub, message and SpeakAnswer.
                JArray ja = new JArray();
                foreach (HeroInfo hi in m_heroInfolist)
                {
                    JObject jo = new JObject
                    {
                        ["name"] = hi.StuName,
                        ["option"] = hi.StuAns,
                        ["time"] = hi.StuAnsTime,
                        ["user"] = hi.StuUser
                    };
                    ja.Add(jo);
                }
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SendTopic.mainsub, JsonTool.m_staticjsontool.SendHeroListInfos(ja, 1 ,""));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SendTopic.message, JsonTool.m_staticjsontool.SendHeroListInfos(ja, 1, ""));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SendTopic.SpeakAnswer, JsonTool.m_staticjsontool.SendHeroListInfos(ja, 1, ""));
                #endregion

                #region 更换已完成人员列表
                List<StuNameAndTimeItem> submittedlistchange = new List<StuNameAndTimeItem>();
                List<StuNameAndTimeItem> submittedlist = new List<StuNameAndTimeItem>();
                foreach (StuNameAndTimeItem SNTimetem in this.m_stupanel1.Children)
                {
                    StuNameAndTimeItem qstu = new StuNameAndTimeItem
                    {
                        StuName = SNTimetem.StuName,
                        StuTime = SNTimetem.StuTime,
                        StuSubCondition = SNTimetem.StuSubCondition,
                        Margin = new Thickness(0, 0, 14, 14),
                    };
                    submittedlistchange.Add(qstu);
                }
                // The charts receive new StuNameAndTimeItem objects copying each submitted
                // student's name, time and submitted flag, not the panel's own elements.
                foreach (StuNameAndTimeItem SNTimetem in this.m_stupanel2.Children)
                {
                    StuNameAndTimeItem qstu = new StuNameAndTimeItem
                    {
                        StuName = SNTimetem.StuName,
                        StuTime = SNTimetem.StuTime,
                        StuSubCondition = SNTimetem.StuSubCondition,
                        Margin = new Thickness(0, 0, 14, 14),
                    };
                    submittedlist.Add(qstu);
                }
                #endregion

                #region Update统计图
                m_HistogramPage.UpdateVoteList(submittedlist);
                m_PiePage.UpdateVoteList(submittedlist);
                #endregion
                // Opens the statistics and sets the matching button text, since
                // OnClick_Statisticalbtn treats that text as its state.
                this.m_statisticalbtn.Content = "收起统计";
                this.StaticPage.Visibility = Visibility.Visible;
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow OnClick_FinishQuesBtn:" + ex.Message); }
        }

        /// <summary>
        ///  关闭按钮 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn_Close(object sender, RoutedEventArgs e)
        {
            try
            {
                // Dropped from topmost before the modal confirmation is shown.
                this.Topmost = false;
                DsConfirmWindow Confirm = new DsConfirmWindow("是否确认关闭答题器？", "暂不关闭", "");
                // Registered as the alert window so CloseQuestion can close it if it runs while
                // the dialog is still open.
                ManageWindows.m_staticmanagewindows.m_alertwindow = Confirm;
                Confirm.ShowDialog();
                // Only a confirmed close hides and resets the window, closes the statistics and
                // hero windows and tells every topic that the question is closed; a cancel just
                // closes the dialog.
                if (Confirm.Sure)
                {
                    this.Hide();
                    System.GC.Collect();
                    this.ResetData();
                    if (ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.HideWindow();
                    }
                    if (m_herosList != null && m_herosList.Visibility == Visibility.Visible)
                    {
                        m_herosList.Close();
                    }
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SendTopic.mainsub, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SendTopic.message, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(SendTopic.SpeakAnswer, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);//关闭答题器，解冻批注工具栏
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                }
                Confirm.Close();
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow  OnMouseClickCloseBtn_Close:" + ex.Message); }
        }
        /// <summary>
        /// 处理收到学生答题信息
        /// </summary>
        /// <param name="json"></param>
        public void ReceviedStuQuestionInfo(string json, double ResoponsTime, List<string> vs = null)
        {
            try
            {
                // The json path needs the user, name and option keys, and a missing key throws
                // into the outer catch before anything is recorded; with json null, vs[0] is the
                // name, vs[1] the option, and user stays empty.
                string user = "";
                string name = "";
                string opts = "";
                if (json != null)
                {
                    user = JObject.Parse(json)["user"].ToString();
                    name = JObject.Parse(json)["name"].ToString();
                    opts = JObject.Parse(json)["option"].ToString();
                }
                else
                {
                    name = vs[0];
                    opts = vs[1];
                }
                #region 构造英雄榜

                // The hero entry is added at once on the calling thread, while panel and counter
                // updates are queued to the UI thread.
                HeroInfo hi = new HeroInfo
                {
                    StuName = name,
                    StuAns = opts,
                    StuAnsTime = ResoponsTime,
                    StuUser = user,
                };
                m_heroInfolist.Add(hi);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // Increments on every call, even when no unsubmitted name matches.
                        this.m_count = m_count + 1;
                        if (m_StuInfoList != null)
                        {
                            this.m_personblock.Text = "回答人 " + this.m_count + "/" + m_StuInfoList.Count;
                        }
                        // Only the first unsubmitted item with exactly this name moves, and break
                        // ends the loop right after the panel being iterated is changed; a repeat
                        // submission finds no match and leaves both panels as they are.
                        foreach (StuNameAndTimeItem stu in m_stupanel1.Children)
                        {
                            if (stu.StuName == name)
                            {
                                stu.StuSubCondition = true;
                                stu.StuTime = ResoponsTime.ToString("F1") + "秒";
                                this.m_stupanel1.Children.Remove(stu);
                                this.m_stupanel2.Children.Add(stu);
                                break;
                            }
                        }
                        // In group mode the student's group is looked up by user and that group's
                        // control records the time; a user without a group leaves the lookup null,
                        // and the error is logged inside this callback.
                        if (m_isGroupSend == true)
                        {
                            StudentInfo tmpStuInfo = ObteRix.StaticFunctionHelper.GetStuInfoByUser(user);
                            GroupInfo tmpGroupInfo = ObteRix.StaticFunctionHelper.GetGroupInfoByUser(user);
                            foreach (GroupSubmitInfoUserControl uc in m_stupanel_group.Children)
                            {
                                if (tmpGroupInfo.GroupID == uc.m_GroupInfo.GroupID)
                                {
                                    uc.RefreshSubmitInfo(tmpStuInfo, ResoponsTime.ToString("F1") + "秒");
                                    break;
                                }
                            }
                        }
                        text1.Text = "未提交人员(" + m_stupanel1.Children.Count + ")";
                        text2.Text = "已提交人员(" + m_stupanel2.Children.Count + ")";
                        // Reaching the maximum here fires OnValueChanged_PersonProgress, which
                        // finishes the question.
                        this.m_personprogress.Value = Convert.ToDouble(m_count);
                    }
                    catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow ReceviedStuQuestionInfo:" + ex.Message + "\n" + ex.StackTrace); }
                }));
                #endregion

                #region 如果此次是新提交的题项，刷新列表，反之刷新投票结果
                // A known answer only bumps its count and appends the name at its index; the loop
                // does not stop at the first match.
                bool issame = false;
                for (int i = 0; i < m_quesitems.Count; i++)
                {
                    if (opts == m_quesitems[i].ToString())
                    {
                        this.m_AnsNum[i] = this.m_AnsNum[i] + 1;
                        this.m_voteitempersons[i] = m_voteitempersons[i] + name + ",";
                        issame = true;
                    }
                }
                // An open vote-persons window that shows this same option gets the new name
                // appended live.
                if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_votepersonswindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.VoteTitle == opts)
                            {
                                List<string> newlist = ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList;
                                newlist.Add(name);
                                ManageWindows.m_staticmanagewindows.m_votepersonswindow.VotePersonList = newlist;
                                ManageWindows.m_staticmanagewindows.m_votepersonswindow.SetData("", false);
                            }
                        }
                        catch(Exception e) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow ReceviedStuQuestionInfo:" + e.Message + "\n" + e.StackTrace); }
                    }));
                }
                // A new answer is inserted before the first item that string.Compare (current
                // culture) ranks above it; e.g. items ["A","C"] plus "B": i=0 is skipped, i=1 has
                // "B" before "C", so "B" goes to index 1 with count 1, and issj blocks further
                // inserts while the loop runs on.
                if (issame == false)
                {
                    bool issj = false;
                    // "未作答" is compared under the key "选项@" and restored before it is stored, so
                    // the list label and the value later passed to AddStuPic_CutPic stay "未作答".
                    if (opts == "未作答")
                    {
                        opts = "选项@";
                    }
                    for (int i = 0; i < m_quesitems.Count; i++)
                    {
                        if (string.Compare(opts, m_quesitems[i].ToString()) < 0)
                        {
                            if (issj == false)
                            {
                                // "对" is never inserted mid-list: break leaves issj false, so it
                                // falls through to the append below and ends up last.
                                if (opts == "对")
                                {
                                    break;
                                }
                                if (opts == "选项@")
                                {
                                    opts = "未作答";
                                }
                                m_quesitems.Insert(i, opts);
                                m_voteitempersons.Insert(i, name + ",");
                                m_AnsNum.Insert(i, 1);
                                issj = true;
                            }
                        }
                    }
                    // Reached when no item ranks above the answer, or the list is empty, so it is
                    // appended.
                    if (issj == false)
                    {
                        if (opts == "选项@")
                        {
                            opts = "未作答";
                        }
                        m_quesitems.Add(opts);
                        m_voteitempersons.Add(name + ",");
                        m_AnsNum.Add(1);
                    }
                    // Passes true when a new answer item was added, and the else branch passes
                    // false when only counts changed.
                    m_HistogramPage.UpdateChart(m_quesitems, m_AnsNum, true, m_voteitempersons);
                    m_PiePage.UpdateChart(m_quesitems, m_AnsNum, true, m_voteitempersons);
                }
                else
                {
                    m_HistogramPage.UpdateChart(m_quesitems, m_AnsNum, false, m_voteitempersons);
                    m_PiePage.UpdateChart(m_quesitems, m_AnsNum, false, m_voteitempersons);
                }
                #endregion
                // opts here equals the received answer, "未作答" included.
                DataStatisticsController.m_DataStatisticsController.AddStuPic_CutPic(null, user, ResoponsTime.ToString(), opts);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                ObteRix.InfoLog.write("Error From QuestionAllAnsWindow ReceviedStuQuestionInfo:" + ex.Message);
            }
        }
        /// <summary>
        /// 刷新数据  在窗口关闭时
        /// </summary>
        private void ResetData()
        {
            try
            {
                // Returns the window to its pre-finish layout and empties the counts, lists and
                // hero entries of the last session.
                this.m_count = 0;
                m_scr.ScrollToTop();
                m_imageover.Visibility = Visibility.Collapsed;
                this.m_voteitempersons.Clear();
                this.m_quesitems.Clear();
                this.m_AnsNum.Clear();
                this.m_finishquestionbtn.Visibility = Visibility.Visible;
                this.m_statisticalbtn.Visibility = Visibility.Collapsed;
                this.m_herobtn.Visibility = Visibility.Collapsed;
                popAbout.IsOpen = false;
                this.m_selectionspanel.Visibility = Visibility.Collapsed;
                this.StaticPage.Visibility = Visibility.Collapsed;
                // Written through the field, so the setter's publishing and recalculation are not
                // triggered.
                m_rat = RightAnsType.None;
                m_heroInfolist.Clear();
                OptionsCheckBoxes.Clear();
                OptionsCheckBoxes.Add(option_a);
                OptionsCheckBoxes.Add(option_b);
                OptionsCheckBoxes.Add(option_c);
                OptionsCheckBoxes.Add(option_d);
                OptionsCheckBoxes.Add(option_e);
                OptionsCheckBoxes.Add(option_f);
                OptionsCheckBoxes.Add(option_right);
                OptionsCheckBoxes.Add(option_error);
                this.m_statisticalbtn.Content = "展开统计";
                if (m_StatisticalPage != null)
                {
                    m_StatisticalPage.Correct.Visibility = Visibility.Hidden;
                }
                // Checkboxes are cleared with publishing off, so any RAT update raised by these
                // changes does not send an empty answer.
                m_isNeedSendMessage = false;
                foreach (CheckBox cb in OptionsCheckBoxes)
                {
                    cb.IsChecked = false;
                }
                m_isNeedSendMessage = true;
                // The static ManageWindows instance may not exist yet when the constructor calls
                // this.
                if (ManageWindows.m_staticmanagewindows != null)
                {
                    ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.ResetData();
                }
                // Panels are refilled from the previous roster, so a reopened window shows every
                // name unsubmitted until SetData replaces the roster.
                this.m_stupanel1.Children.Clear();
                this.m_stupanel2.Children.Clear();
                this.m_stupanel_group.Children.Clear();
                if (m_StuInfoList != null)
                {
                    foreach (StudentInfo stu in m_StuInfoList)
                    {
                        StuNameAndTimeItem qstu = new StuNameAndTimeItem
                        {
                            StuName = stu.Student_Name,
                            StuTime = "未提交",
                            Margin = new Thickness(0, 0, 14, 14),
                        };
                        this.m_stupanel1.Children.Add(qstu);
                    }
                }
                m_HistogramPage.ClearData();
                m_PiePage.ClearData();
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow ResetData:" + ex.Message); }
        }
        /// <summary>
        /// 关闭时隐藏界面
        /// </summary>
        public void CloseQuestion()
        {
            try
            {
                // Runs synchronously on the main window's dispatcher, so it can be called from a
                // non-UI thread and returns after hiding and resetting; unlike the close button,
                // it asks nothing and sends no close messages.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (m_vpw != null && m_vpw.Visibility != Visibility.Hidden)
                        {
                            m_vpw.Hide();
                        }
                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                        }
                        // Closes any open alert, such as the close confirmation registered by
                        // OnMouseClickCloseBtn_Close.
                        if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                        }
                        if (m_herosList != null && m_herosList.Visibility == Visibility.Visible)
                        {
                            m_herosList.Close();
                        }
                        this.Hide();
                        System.GC.Collect();
                        ResetData();
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);//关闭答题器，解冻批注工具栏
                    }
                    catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow CloseQuestion del:" + ex.Message); }
                }));
            }
            catch (Exception ex) { Trace.WriteLine(ex.Message); ObteRix.InfoLog.write("Error From QuestionAllAnsWindow CloseQuestion:" + ex.Message); }
        }
        #endregion
        /// <summary>
        /// Same effect as CloseQuestion, reached under a different name.
        /// </summary>
        public void HideWindow()
        {
            CloseQuestion();
        }

        //禁止关闭
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is always canceled; the instance stays alive and the close paths hide it
            // instead, so it can be shown again.
            e.Cancel = true;
        }
        #region 头部点击事件
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                //窗口最大化状态
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    // Only the maximized case swaps the icon here; MaximizeOrRestore sets it for
                    // both states.
                    this.m_maxpath.Data = (Geometry)this.FindResource("UIWindow2");
                }
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow OnSizeChanged_Window:" + ex.Message); }
        }

        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow OnMouseClickMinBtn:" + ex.Message); }
        }

        private void OnMouseDoubleClick_TitleLable(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MaximizeOrRestore();
                // Set after the toggle so a drag right after the double-click can clear it.
                m_doubleclick = true;
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow OnMouseDoubleClick_TitleLable:" + ex.Message); }
        }

        //窗口还原或最大化
        private void MaximizeOrRestore()
        {
            try
            {
                // Toggles between maximized and normal and sets the title button geometry to
                // match.
                if (this.WindowState != System.Windows.WindowState.Maximized)
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                    this.m_maxpath.Data = (Geometry)this.FindResource("UIWindow2");
                }
                else
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                    this.m_maxpath.Data = (Geometry)this.FindResource("UIWindow1");
                }
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow MaximizeOrRestore:" + ex.Message); }
        }
        #endregion
        #region 人员进度
        //完成时所有人员都回答完毕
        private void OnValueChanged_PersonProgress(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Exact equality triggers finish: with 30 students the 30th counted submission sets
            // Value to 30 and calls OnClick_FinishQuesBtn.
            if (e.NewValue == m_personprogress.Maximum)
            {
                this.OnClick_FinishQuesBtn(null, null);
            }
        }
        private void M_personprogress_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Each click toggles the submission popup.
                if (popAbout.IsOpen == true)
                {
                    popAbout.IsOpen = false;
                }
                else if (popAbout.IsOpen == false)
                {
                    popAbout.IsOpen = true;
                }
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow M_personprogress_MouseDown:" + ex.Message + "\n" + ex.StackTrace); }
        }
        #endregion
        #region 选项面板
        private void ChangeSelectionPanel()
        {
            // Runs through Dispatcher.Invoke, so the option panel can be switched from any thread.
            if (m_answertype == 1 || m_answertype == 2)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.option_right.Visibility = Visibility.Collapsed;
                    this.option_error.Visibility = Visibility.Collapsed;
                    this.option_a.Visibility = Visibility.Visible;
                    this.option_b.Visibility = Visibility.Visible;
                    this.option_c.Visibility = Visibility.Visible;
                    this.option_d.Visibility = Visibility.Visible;
                    this.option_e.Visibility = Visibility.Visible;
                    this.option_f.Visibility = Visibility.Visible;
                }));
            }
            else if (m_answertype == 3)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.option_a.Visibility = Visibility.Collapsed;
                    this.option_b.Visibility = Visibility.Collapsed;
                    this.option_c.Visibility = Visibility.Collapsed;
                    this.option_d.Visibility = Visibility.Collapsed;
                    this.option_e.Visibility = Visibility.Collapsed;
                    this.option_f.Visibility = Visibility.Collapsed;
                    this.option_right.Visibility = Visibility.Visible;
                    this.option_error.Visibility = Visibility.Visible;
                }));
            }
        }

        private void OnClick_Statisticalbtn(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The button's text is its state; any other text leaves everything unchanged.
            if (btn.Content.ToString() == "展开统计")
            {
                try
                {
                    btn.Content = "收起统计";
                    this.StaticPage.Visibility = Visibility.Visible;
                }
                catch (Exception ex) { Trace.WriteLine(ex.Message); }
            }
            else if (btn.Content.ToString() == "收起统计")
            {
                try
                {
                    btn.Content = "展开统计";
                    this.StaticPage.Visibility = Visibility.Collapsed;
                }
                catch (Exception ex) { }
            }
        }

        private void OnClick_Herobtn(object sender, RoutedEventArgs e)
        {
            //打开回答详情窗口
            try
            {
                // Any open vote-persons window is hidden before the modal hero list appears.
                if (ManageWindows.m_staticmanagewindows.m_votepersonswindow != null && ManageWindows.m_staticmanagewindows.m_votepersonswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_votepersonswindow.Dispatcher.Invoke(new Action(() =>
                    {
                        ManageWindows.m_staticmanagewindows.m_votepersonswindow.Hide();
                    }));
                }
                // Builds the answer string the same way as the RAT setter, in OptionsCheckBoxes
                // order.
                string rans = "";
                foreach (CheckBox cb in OptionsCheckBoxes)
                {
                    if (cb.IsChecked == true)
                    {
                        rans += cb.Content.ToString();
                    }
                }
                // A new hero window on every click; ShowDialog blocks until it closes, with this
                // window as owner.
                m_herosList = new HerosListWindow(rans, m_heroInfolist, m_isGroupSend);
                m_herosList.Owner = this;
                popAbout.IsOpen = false;
                m_herosList.ShowDialog();
            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow OnClick_Herobtn:" + ex.Message + "\n" + ex.StackTrace); }
        }

        private void OnChecked_Letter(object sender, RoutedEventArgs e)
        {
            // For answertype 1 only one box may stay checked, so every other checked box, right
            // and error included, is unchecked.
            if (m_answertype == 1)
            {
                CheckBox cb = sender as CheckBox;
                foreach (CheckBox box in OptionsCheckBoxes)
                {
                    if (box.IsChecked == true && box != cb)
                    {
                        box.IsChecked = false;
                    }
                }
            }
            RAT = RightAnsType.Letter;
        }

        private void OnChecked_Right(object sender, RoutedEventArgs e)
        {
            RAT = RightAnsType.Right;
        }

        private void OnChecked_Error(object sender, RoutedEventArgs e)
        {
            RAT = RightAnsType.Error;
        }

        private void OnUnchecked_Options(object sender, RoutedEventArgs e)
        {
            // With any box still checked, RAT = RAT reruns the setter with the same kind,
            // recomputing and republishing the answer from the boxes left; with none checked the
            // kind becomes None.
            foreach (CheckBox cb in OptionsCheckBoxes)
            {
                if (cb.IsChecked == true)
                {
                    RAT = RAT;
                    return;
                }
            }
            RAT = RightAnsType.None;
        }

        public void ReceviedRightAnsInfo(string json)
        {
            try
            {
                // Each box is checked when its content text occurs anywhere in rightans, and
                // publishing is off meanwhile so the received answer is not sent back.
                string ans = JObject.Parse(json)["rightans"].ToString();
                m_isNeedSendMessage = false;
                foreach (CheckBox cb in OptionsCheckBoxes)
                {
                    if (ans.Contains(cb.Content.ToString()))
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
                m_isNeedSendMessage = true;

            }
            catch (Exception ex) { ObteRix.InfoLog.write("Error From QuestionAllAnsWindow ReceviedRightAnsInfo:" + ex.Message + "\n" + ex.StackTrace); }
        }

        #region 标准答案Popup
        private void OnClick_Popup(object sender, RoutedEventArgs e)
        {
            popAbout.IsOpen = false;
        }

        #endregion
        #endregion

        #region 子窗口置于主窗口前端

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes to teaching-state changes and moves the window down 80 units when it
            // loads.
            ManageWindows.m_staticmanagewindows.SchoolTeachingStateChangedHandler += M_staticmanagewindows_SchoolTeachingStateChangedHandler;
            this.Top += 80;
        }

        private void M_staticmanagewindows_SchoolTeachingStateChangedHandler(string targetMode)
        {
            // Switching to SchoolTeachingMode closes the submission popup if it is open.
            if (targetMode == SchoolTeachingState.SchoolTeachingMode && this.popAbout.IsOpen==true)
            {
                this.popAbout.IsOpen = false;
            }
        }
        #endregion

        private void M_SubmissionDetailsbtn_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the same popup as clicking the progress bar.
            if (this.popAbout.IsOpen == true)
            {
                this.popAbout.IsOpen = false;
            }
            else
            {
                this.popAbout.IsOpen = true;
            }
        }

        /// <summary>
        /// Description attributes hold the display text of each kind; None is the starting and
        /// reset value and disables the hero button.
        /// </summary>
        public enum RightAnsType
        {
            [System.ComponentModel.Description("字母")]
            Letter = 0,
            [System.ComponentModel.Description("对")]
            Right = 1,
            [System.ComponentModel.Description("错")]
            Error = 2,
            [System.ComponentModel.Description("默认选项")]
            None = 3,
        }
    }
}
