/*
 * Runs a teacher-side window that picks a random online student to answer a question and reports
 * each stage over MQTT. SetData chooses between whole-class mode and group mode, fills the
 * candidate list, shows the question image and starts the picking. A 100 ms System.Timers.Timer
 * then calls RandomStu on a worker thread, which posts a random name to the UI through the
 * Dispatcher. OnClick_Random (or RandomAnswerSwitch, for remote start and pause messages) stops or
 * restarts the cycle and announces the chosen student. ReceviedStuAns shows the reply and
 * broadcasts the finish. Hiding and closing paths all end in ResetData, so the one window instance
 * is reused for the next question.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Web;
using System.Timers;
using RalvaRia.SyreMex.Tool.CommonTools;
using Newtonsoft.Json.Linq;
using RalvaRia.SyreMex.Data;
using System.Windows.Media.Imaging;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>
    /// QuestionRandomAnsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionRandomAnsWindow : Window
    {
        #region Private Data
        /// <summary>
        /// Bitmap supplied through QuestionImage; null means the question has no picture, which
        /// SetData and the image click handler both check.
        /// </summary>
        private System.Drawing.Image m_questionpic = null;
        /// <summary>
        /// Login name of the student currently on screen, written by each timer tick and sent in
        /// the selection messages when picking pauses.
        /// </summary>
        string m_randomuser = null;
        /// <summary>
        /// Fires every 100 ms on a thread-pool thread while Enabled; RandomStu is its only handler,
        /// attached by ResetData.
        /// </summary>
        private System.Timers.Timer m_randomTimer = null;
        /// <summary>
        /// True while names are cycling; OnClick_Random flips it on each press, so its value
        /// decides whether a press starts or pauses the draw.
        /// </summary>
        private bool m_israndomanswer;
        private bool m_isshowans;
        /// <summary>
        /// Set by a title double-click and cleared by a drag move over the title.
        /// </summary>
        private bool m_doubleclick;
        /// <summary>
        /// True when SetData received group ids; switches messages from the class-wide topic to one
        /// send per group id.
        /// </summary>
        private bool m_isGroupSend;
        /// <summary>
        /// Pool of candidates matched against the online list by Person_ID: the given group
        /// students in group mode, otherwise the full class roster.
        /// </summary>
        private List<StudentInfo> m_StuInfoList;
        /// <summary>
        /// Group identifiers used directly as MQTT topic names for group sends.
        /// </summary>
        private List<string> m_GroupIds;
        /// <summary>
        /// The same group ids as a JArray for the start message payload; SetData leaves it null in
        /// whole-class mode.
        /// </summary>
        private JArray m_GroupIdJarr = null;//公共使用

        #endregion

        #region Property
        /// <summary>
        /// Text of the correct-answer label, which stays hidden until the show-answer toggle makes
        /// it visible; the getter returns the label content converted to a string.
        /// </summary>
        public string RightText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.m_rightlab.Content.ToString();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this.m_rightlab.Content = value; }
        }
        
        /// <summary>
        /// Write-only; the image is only stored here and must be set before SetData for it to
        /// appear in the window.
        /// </summary>
        public System.Drawing.Image QuestionImage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_questionpic = value;
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// 构造函数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public QuestionRandomAnsWindow()
        {
            // Created before InitializeComponent so that the ResetData call at the end of the
            // constructor can attach the tick handler.
            m_randomTimer = new System.Timers.Timer(100);//随机间隔
            m_GroupIdJarr = new JArray();
            InitializeComponent();
            try
            {
                // A failure to load the icon is ignored so the window still opens with the default
                // icon.
                this.Icon = new BitmapImage(new Uri(DSUtil.StaticFunctionHelper.s_Teaching_ICon)); 
            }
            catch (Exception){}
            // Runs after InitializeComponent because it writes to the named controls, and it wires
            // the timer handler for the first time.
            ResetData();
        }
        #endregion

        #region Window Event


        /********************************
         * 函数名（Function）：         OnWindowClosing
         * 描述（Description）：        窗体正在关闭
         * ******************************/
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Every close request is cancelled, so the window object is never disposed; the
                // close button, CloseQuestion and HideWindow hide it instead and reuse it.
                e.Cancel = true;
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnWindowClosing :" + err.Message, true);
            }
        }
        /// <summary>
        /// 窗口拖动部分，按下窗口部分拖动
        /// </summary>
        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove is only allowed while the button is down and the window is not
                // maximized, since dragging a maximized window has no effect on placement.
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnMouseLeftButtonDown_Titlelab :" + err.Message, true);
            }
        }
        
        /// <summary>
        ///标志 不能双击后拖动窗口变成小窗口
        /// </summary>
        private void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                //不能双击后拖动窗口变成小窗口
                if (e.LeftButton == MouseButtonState.Pressed && m_doubleclick)
                {
                    // A drag that follows a double-click clears the flag that the double-click
                    // set.
                    m_doubleclick = false;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnMouseMove_Titlelab :" + err.Message, true);
            }
        }
        
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ending the random draw also ends the whole question, so the user must confirm
                // first; the dialog is registered with ManageWindows so CloseQuestion can close it
                // if the question is ended elsewhere.
                DsConfirmWindow t_alertwindow = new DsConfirmWindow("结束随机回答将自动结束答题，是否确认？", "提示", "");
                ManageWindows.m_staticmanagewindows.m_alertwindow = t_alertwindow;
                t_alertwindow.ShowDialog();
                if (t_alertwindow.Sure)
                {
                    // On confirmation the window is hidden and reset, the question state is
                    // cleared through ClickQuestion(0), and the close message goes to the class
                    // topic, the code topic and the random result topic in turn.
                    Hide();
                    System.GC.Collect();
                    ResetData();
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    //发送结束答题消息
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendAllTopic, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendCodeTopic, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    //发送至随机DB
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RandomDbpublishResultTopic, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    //清除消息队列中残留的保持状态消息
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                }
                // Closed in both the confirm and the cancel case, since ShowDialog has already
                // returned.
                t_alertwindow.Close();
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnClick_Closebtn :" + err.Message, true);
            }
        }
        
        /// <summary>
        /// 随机提问
        /// </summary>
        private void OnClick_Random(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same handler starts and pauses: for example, with the flag false a press
                // sets it true and runs the start branch, and the next press runs the pause
                // branch.
                m_israndomanswer = !m_israndomanswer;
                if (m_israndomanswer)
                {
                    // Asks for a fresh online student list before the count check, but the check
                    // below reads the list as it currently stands.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.SendStuListRequire, JsonTool.m_staticjsontool.SendStuListRequire());
                    // With nobody online the draw is refused and the flag is put back to false, so
                    // the next press tries to start again instead of pausing.
                    if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                    {
                        DsAlertWindow t_alertwindow = new DsAlertWindow("提示", "当前班级没有在线学生,不能进行随机回答!", "");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = t_alertwindow;
                        t_alertwindow.ShowDialog();
                        m_randomTimer.Enabled = false;
                        m_israndomanswer = false;
                        return;
                    }

                    // In group mode at least one online student must also be in m_StuInfoList; the
                    // nested loops compare Person_ID and stop at the first match.
                    if (m_isGroupSend)
                    {
                        bool t_ison = false;
                        foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_onlinestulist)
                        {
                            foreach (StudentInfo stu1 in m_StuInfoList)
                            {
                                if (stu.Person_ID == stu1.Person_ID)
                                {
                                    t_ison = true;
                                    break;
                                }
                            }
                            if (t_ison)
                            {
                                break;
                            }
                        }
                        if (!t_ison)
                        {
                            DsAlertWindow t_alertwindow = new DsAlertWindow("提示", "当前组没有在线学生,不能进行随机回答!", "");
                            ManageWindows.m_staticmanagewindows.m_alertwindow = t_alertwindow;
                            t_alertwindow.ShowDialog();
                            m_randomTimer.Enabled = false;
                            m_israndomanswer = false;
                            return;
                        }
                    }
                    

                    // The timer now drives RandomStu every 100 ms until a pause, a remote pause or
                    // a close.
                    m_randomTimer.Enabled = true;
                    m_randombtn.Content = "暂停";
                    // SetData calls this handler with a null sender and sends its own start
                    // messages afterwards, so this block only sends them for a real button press.
                    if (sender != null)
                    {
                        if (m_isGroupSend)
                        {
                            // Each group id is itself a topic, so a group of three ids gets three
                            // separate start messages, plus one to the result topic that also
                            // lists the ids.
                            foreach (var item in m_GroupIds)
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr)); 
                            }
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RandomDbpublishResultTopic, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr, m_GroupIds)); 
                        }
                        else 
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendAllTopic, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr));
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RandomDbpublishResultTopic, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr)); 
                        }
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendCodeTopic, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr)); 
                        // Called right after the start messages go out, in the same order as at
                        // the end of SetData.
                        MQTTTool.m_staticmqtttool.ClearCode997_18_22_28_47();
                    }
                    if (sender != null)
                    {
                        // Also skipped for the null-sender call from SetData, so the copy only
                        // happens when the user restarts the draw.
                        RalvaRia.SyreMex.Data.DataStatisticsController.m_DataStatisticsController.CopyLastInfo();
                    }
                }
                else
                {
                    // Pausing freezes whatever name the last timer tick showed; that name and
                    // m_randomuser together make up the selection that is sent.
                    m_randomTimer.Enabled = false;
                    m_randombtn.Content = "开始";
                    // An empty name means no student was picked (for example, the pool was empty),
                    // so only the code topic is told and no class, group or result message is
                    // sent.
                    if (m_nametext.Text.ToString().Equals(""))
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendCodeTopic, JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_nametext.Text.ToString(),null));
                    }
                    else
                    {
                        // Marks when the selection was announced; the same timestamp is written
                        // when SetData starts and when a remote pause arrives.
                        SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;

                        if (m_isGroupSend)
                        {
                            foreach (var item in m_GroupIds)
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_nametext.Text.ToString(),null)); 
                            }
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RandomDbpublishResultTopic, JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_nametext.Text.ToString(), m_GroupIds)); 
                        }
                        else
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendAllTopic, JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_nametext.Text.ToString(),null));
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RandomDbpublishResultTopic, JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_nametext.Text.ToString(),null)); 
                        }
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendCodeTopic, JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser, m_nametext.Text.ToString(),null)); 
                    }
                }
                // Any answer panel from an earlier round is collapsed on every start or pause.
                m_timegrid.Visibility = Visibility.Collapsed;
                m_answergrid.Visibility = Visibility.Collapsed;
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnClick_Random :" + err.Message, true);
            }
        }
        
        /// <summary>
        /// 显示答案
        /// </summary>
        private void OnClick_ShowAnsBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Toggles between Visible and Hidden; Hidden keeps the label's layout space, so
                // the window does not jump when the answer is shown.
                m_isshowans = !m_isshowans;
                if (m_isshowans)
                {
                    this.m_rightlab.Visibility = Visibility.Visible;
                }
                else
                {
                    this.m_rightlab.Visibility = Visibility.Hidden; ;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnClick_ShowAnsBtn :" + err.Message, true);
            }
        }

        /// <summary>
        /// 按下显示图片
        /// 图片放大回弹
        /// </summary>
        private void OnMouseLeftButtonDown_QuestionImage(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Without a question picture the click is left unhandled and passes on as usual.
                if (m_questionpic == null)
                {
                    return;
                }
                //不往下传输事件
                e.Handled = true;
               
                // Owning the shared full-screen window ties it to this window for stacking;
                // ResetData(false) clears its previous content before the new bitmap and the
                // single-picture mode are set.
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Owner = this;

                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                // The cast assumes the stored Image is a Bitmap; any other Image type throws here
                // and the exception is only logged.
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = ManageWindows.BitmapToBitmapImage((System.Drawing.Bitmap)m_questionpic);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_SINGLE;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
                // Show does not restore a minimized window, so a full-screen window left minimized
                // is maximized explicitly.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == WindowState.Minimized)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = WindowState.Maximized;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnMouseLeftButtonDown_QuestionImage :" + err.Message, true);
            }
        }
        
        /// <summary>
        /// 按下放回弹
        /// </summary>
        private void OnMouseLeftButtonDown_Img(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //关闭窗口

                Border parentborder = ((System.Windows.Controls.Image)sender).Parent as Border;
                // Climbs from the clicked Image through its Border and Grid to the hosting Window
                // and closes that window; if the nesting differs, a null parent throws and the
                // error is logged with its stack trace.
                Grid parentgrid = parentborder.Parent as Grid;
                Window hostwindow = parentgrid.Parent as Window;
                hostwindow.Close();
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnMouseLeftButtonDown_Img :" + err.Message + "\r\n" + err.StackTrace, true);
            }
        }
        
        /// <summary>
        /// 选人随机回答
        /// </summary>
        private void RandomStu(Object source, ElapsedEventArgs e)
        {
            try
            {
                // Runs on the timer's worker thread, so every control change is posted to the UI
                // thread with BeginInvoke instead of being made here.
                if(SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                {
                    this.Dispatcher.BeginInvoke(
                        new Action(delegate
                        {
                            try
                            {
                                m_nametext.Visibility = Visibility.Visible;
                                m_namegrid.Visibility = Visibility.Collapsed;
                                m_timegrid.Visibility = Visibility.Collapsed;
                                m_answergrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                m_nametext.Text = "";
                                m_nametextblock.Text = "";
                            }
                            catch (Exception ex)
                            {
                                InfoLog.write("Exception At RandomStu NoOnlineStudent :" + ex.Message + "\r\n" + ex.StackTrace, true);
                            }
                        }));
                }
                else
                {
                    // In whole-class mode the flag starts true, so the no-member branch below is
                    // reached only in group mode when no online student is a group member.
                    bool ison = false;
                    if(!m_isGroupSend)
                    {
                        ison = true;
                    }
                    foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_onlinestulist)
                    {
                        foreach (StudentInfo stu1 in m_StuInfoList)
                        {
                            if (stu.Person_ID == stu1.Person_ID)
                            {
                                ison = true;
                                break;
                            }
                        }
                        if (ison)
                        {
                            break;
                        }
                    }
                    if (!ison)
                    {
                        // Clears the displayed name, so a pause at this point sends the empty-name
                        // code-topic message only.
                        this.Dispatcher.BeginInvoke(
                        new Action(delegate
                        {
                            try
                            {
                                m_nametext.Visibility = Visibility.Visible;
                                m_namegrid.Visibility = Visibility.Collapsed;
                                m_timegrid.Visibility = Visibility.Collapsed;
                                m_answergrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                m_nametext.Text = "";
                                m_nametextblock.Text = "";
                            }
                            catch (Exception ex)
                            {
                                InfoLog.write("Exception At RandomStu NoGroupStudent :" + ex.Message + "\r\n" + ex.StackTrace, true);
                            }
                        }));
                    }
                    else
                    {
                        // Collects online students whose Person_ID is in the candidate pool; a
                        // duplicate Person_ID in the pool adds that student twice and doubles
                        // their chance of being picked.
                        List<StudentInfo> randomList = new List<StudentInfo>();
                        foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_onlinestulist)
                        {
                            foreach (StudentInfo stu1 in m_StuInfoList)
                            {
                                if (stu.Person_ID == stu1.Person_ID)
                                {
                                    randomList.Add(stu);
                                }
                            }
                        }
                        // Next(1, Count + 1) returns 1 to Count inclusive; for example, Count 3
                        // gives 1, 2 or 3, and RandKey - 1 selects index 0, 1 or 2.
                        Random ran = new Random();
                        //产生随机数
                        int RandKey = ran.Next(1, randomList.Count + 1);
                        this.Dispatcher.BeginInvoke(
                            new Action(delegate
                            {
                                try
                                {
                                    // The tick changes nothing when randomList is empty (whole-class
                                    // mode, where ison is forced true without any match: RandKey 1,
                                    // Count 0) or when the timer was switched off (paused) after the
                                    // tick was queued.
                                    if (RandKey <= randomList.Count && m_randomTimer.Enabled)
                                    {
                                        m_nametext.Visibility = Visibility.Visible;
                                        m_namegrid.Visibility = Visibility.Collapsed;
                                        m_timegrid.Visibility = Visibility.Collapsed;
                                        m_answergrid.Visibility = Visibility.Collapsed;
                                        Panel_Appraise.Visibility = Visibility.Collapsed;
                                        // Sets the two name controls to the same student and the
                                        // login name alongside them, so the pause messages always
                                        // describe the name on screen.
                                        m_nametext.Text = randomList[RandKey - 1].Student_Name;
                                        m_nametextblock.Text = randomList[RandKey - 1].Student_Name;
                                        m_randomuser = randomList[RandKey - 1].Login_Name;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write("Exception At Dispatcher Invoke :" + ex.Message + "\r\n" + ex.StackTrace, true);
                                }
                            }));
                    }
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message);
                InfoLog.write("Exception At RandomStu :" + err.Message, true);
            }
        }
        
        /// <summary>
        /// 关闭问答
        /// </summary>
        public void CloseQuestion()
        {
            try
            {
                // Marshalled to the main window's dispatcher so it can be called from a network
                // thread.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(
                new Action(delegate
                {
                    try
                    {
                        // Closes any confirm or alert dialog still open from this window before
                        // hiding, so no modal dialog is left waiting.
                        if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                        }

                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                        }

                        Hide();
                        System.GC.Collect();
                        // Unlike HideWindow, this path stops the timer explicitly, and it sends no
                        // MQTT messages because the close comes from elsewhere.
                        m_randomTimer.Enabled = false;
                        ResetData();
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("Exception At Dispatcher Invoke :" + ex.Message + "\r\n" + ex.StackTrace, true);
                    }
                }));
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message);
                InfoLog.write("Exception At CloseQuestion :" + err.Message, true);
            }
        }
        /// <summary>
        /// 随机回答选人切换
        /// </summary>
        public void RandomAnswerSwitch(string json)
        {
            // Parsed before the try block, so a malformed message throws to the caller instead of
            // being logged here.
            string code = JObject.Parse(json)["Msg_Code"].ToString();
            try
            {
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(
                    new Action(delegate
                    {
                        try
                        {
                            //开始
                            if (code.Equals("20001"))
                            {
                                // Code 20001 is a remote start: it mirrors the local start by
                                // enabling the timer, showing the pause caption and setting the
                                // flag, but it skips the online and group checks.
                                m_randomTimer.Enabled = true;
                                m_randombtn.Content = "暂停";
                                m_israndomanswer = true;
                                
                                // 获取当前在线学生并发送
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.SendStuListRequire, JsonTool.m_staticjsontool.SendStuListRequire());

                                //修复BUG暂停以后回答自动保存
                                DataStatisticsController.m_DataStatisticsController.CopyLastInfo();
                            }//暂停
                            else if (code.Equals("20002"))
                            {
                                // Code 20002 is a remote pause: the message itself supplies the
                                // chosen name, which replaces whatever the local timer last
                                // showed.
                                m_randomTimer.Enabled = false;
                                m_nametext.Visibility = Visibility.Visible;
                                m_namegrid.Visibility = Visibility.Collapsed;
                                m_timegrid.Visibility = Visibility.Collapsed;
                                m_answergrid.Visibility = Visibility.Collapsed;
                                Panel_Appraise.Visibility = Visibility.Collapsed;
                                m_nametext.Text = JObject.Parse(json)["Name"].ToString();
                                m_nametextblock.Text = JObject.Parse(json)["Name"].ToString();
                                m_randombtn.Content = "开始";
                                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                                // Leaves the flag false, so the next local press starts the draw
                                // again.
                                m_israndomanswer = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("Exception At RandomAnswerSwitch Invoke :" + ex.Message + "\r\n" + ex.StackTrace, true);
                        }
                    }));
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message);
                InfoLog.write("Exception At RandomAnswerSwitch :" + err.Message, true);
            }     
        } 
        
        /// <summary>
        /// 接收学生答案，显示学生姓名、回答时间和回答内容，并通知结束答题
        /// </summary>
        public void ReceviedStuAns(string json, double ResoponsTime)
        {
            try
            {
                // The fields are read before dispatching; if a key is missing, ToString throws and
                // is logged, and no UI update or finish message happens.
                string username = JObject.Parse(json)["UserName"].ToString();
                string name = JObject.Parse(json)["Name"].ToString();
                string opts = JObject.Parse(json)["Answers"].ToString();
                this.Dispatcher.BeginInvoke(
                        new Action(delegate
                        {
                            try
                            {
                                //显示
                                m_nametext.Visibility = Visibility.Collapsed;
                                // The combined text is built even though this control is
                                // collapsed; the visible name, time and answer go to the three
                                // separate text blocks below.
                                m_nametext.Text = name + Environment.NewLine + "回答时间: " + ResoponsTime.ToString("0.00") + " 秒" + Environment.NewLine + "回答内容: " + opts;
                                m_nametextblock.Text = name;
                                // The "0.00" format rounds to two decimals, for example 3.456
                                // becomes "3.46 秒".
                                m_timetextblock.Text = ResoponsTime.ToString("0.00") + " 秒";
                                m_answertextblock.Text = opts;
                                m_namegrid.Visibility = Visibility.Visible;
                                m_timegrid.Visibility = Visibility.Visible;
                                m_answergrid.Visibility = Visibility.Visible;
                                // The praise, reminder and comment panel is only offered when the
                                // application is not in offline mode.
                                if (!SystemConfigInfo.s_IsOffline)
                                {
                                    Panel_Appraise.Visibility = Visibility.Visible;
                                }
                            }
                            catch (Exception ex)
                            {
                                InfoLog.write("Exception At ReceviedStuAns Invoke :" + ex.Message + "\r\n" + ex.StackTrace, true);
                            }
                            m_randombtn.Content = "开始";
                    }));

                // Resetting the flag means the next start press begins a new draw instead of
                // pausing.
                m_israndomanswer = false;
                //发送结束答题消息
                if (m_isGroupSend)
                {
                    // Each group id receives the finish message, just as with the start and
                    // selection messages.
                    foreach (var item in m_GroupIds)
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.SendRandomDoneRequire(username, name));
                    }
                }
                else
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendAllTopic, JsonTool.m_staticjsontool.SendRandomDoneRequire(username, name)); 
                }
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendCodeTopic, JsonTool.m_staticjsontool.SendRandomDoneRequire(username, name));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RandomDbpublishResultTopic, JsonTool.m_staticjsontool.SendRandomDoneRequire(username, name)); 

                // Records the answer for statistics with no picture and the response time as an
                // unformatted string, unlike the two-decimal display.
                RalvaRia.SyreMex.Data.DataStatisticsController.m_DataStatisticsController.AddStuPic_CutPic(null, username, ResoponsTime.ToString(), opts);

            }
            catch (Exception err)
            {
                InfoLog.write("Exception At ReceviedStuAns:" + err.Message, true);
            }
        }
        #endregion

        #region Data Interface
        
        /// <summary>
        /// 设置分组信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetData(bool IsPC ,List<StudentInfo> stulist = null, List<string> groupids = null)
        {
            try
            {
                // A non-null group id list, even an empty one, selects group mode; only a null
                // list selects whole-class mode.
                this.m_isGroupSend = groupids == null ? false : true;
                
               
                // Cleared first so that a whole-class call never carries group ids left over from
                // an earlier group question.
                m_GroupIdJarr = null;
                if (this.m_isGroupSend)
                {
                    this.m_StuInfoList = stulist;
                    this.m_GroupIds = groupids;
                    m_GroupIdJarr = new JArray();
                    foreach (var item in m_GroupIds)
                    {
                        m_GroupIdJarr.Add(item);
                    }
                }
                else
                {
                    // In whole-class mode the pool is the full roster, so every online student who
                    // appears in it can be picked.
                    this.m_StuInfoList = SysInfoData.m_staticsysinfodata.m_allstulist;
                }

                
                 
                
                // Replaces the image or the placeholder set by ResetData, depending on whether
                // QuestionImage was set.
                if (m_questionpic != null)
                {
                    m_questionimage.Source = ManageWindows.BitmapToBitmapImage((System.Drawing.Bitmap)m_questionpic);
                    imageover.Visibility = Visibility.Hidden;
                    m_questionimage.Visibility = Visibility.Visible; 
                }
                else
                {
                    imageover.Visibility = Visibility.Visible;
                    m_questionimage.Visibility = Visibility.Hidden;
                }



                // Null sender: starts the timer through the same online and group checks as a
                // button press, assuming ResetData left the flag false, while the start messages
                // are sent just below.
                OnClick_Random(null,null);

                // Same topics as the button-press start, except the result topic is sent first
                // here and the code-topic copy is sent after the group or class branch.
                if (m_isGroupSend)
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RandomDbpublishResultTopic, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr, m_GroupIds)); 
                    foreach (var item in m_GroupIds)
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr)); 
                    }
                }
                else
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RandomDbpublishResultTopic, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr)); 
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendAllTopic, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr));
                }
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.teacherSendCodeTopic, JsonTool.m_staticjsontool.StartRandomAnswer(m_isGroupSend, m_GroupIdJarr));
                MQTTTool.m_staticmqtttool.ClearCode997_18_22_28_47();
                // Start time of the interaction; OnClick_Random and RandomAnswerSwitch overwrite
                // it when a student is selected.
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
            }
            catch (Exception ce)
            {
                InfoLog.write("Exception At SetDa:" + ce.Message, true);
            }
        }
        
        /// <summary>
        /// 重置数据
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetData()
        {
            try
            {
                // Returns every control to its waiting state: a blank name, hidden answer panels
                // and the correct answer hidden.
                m_randombtn.Content = "开始";
                m_nametext.Visibility = Visibility.Visible;
                m_namegrid.Visibility = Visibility.Collapsed;
                m_timegrid.Visibility = Visibility.Collapsed;
                m_answergrid.Visibility = Visibility.Collapsed;
                Panel_Appraise.Visibility = Visibility.Collapsed;
                m_nametext.Text = "";//等待加载
                m_rightlab.Visibility = Visibility.Hidden;
                m_answersborder.Visibility = Visibility.Visible;
                imageover.Visibility = Visibility.Hidden;
                m_questionimage.Visibility = Visibility.Visible; 
                m_isshowans = false;
                m_israndomanswer = false;
                // Removing before adding keeps exactly one handler attached, even though ResetData
                // runs at construction and again on each hide or close; for example, after two
                // resets without the removal each tick would run RandomStu twice.
                m_randomTimer.Elapsed -= RandomStu;
                m_randomTimer.Elapsed += RandomStu;
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At ResetData :" + err.Message, true);
            }
        }
        
        /// <summary>
        /// 隐藏窗口
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void HideWindow()
        {
            try
            {
                // Hides any full-screen question picture that this window opened, so it is not
                // left behind.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                }

                // Hides and resets without sending messages or disabling the timer, then clears
                // the question state through ClickQuestion(0).
                Hide();
                System.GC.Collect();
                ResetData();
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At HideWindow :" + err.Message, true);
            }
        }

        /// <summary>
        ///  监控窗体改变事件处理函数 
        ///  完成重绘 和 高亮按钮前景颜色绑定
        /// </summary>
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The middle toolbar is shown only while maximized; the button icon is also
                // switched here, so changes of state not made by MaximizeOrRestore keep it in
                // step.
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    m_maxpath.Data = (System.Windows.Media.Geometry)this.FindResource("戴森-日历");
                    m_waistToolbar.Visibility = Visibility.Visible;
                }
                else
                {
                    m_waistToolbar.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnSizeChanged_Window :" + err.Message, true);
            }
        }
        
        /// <summary>
        ///双击可以在 正常大小 和 最大化 之间切换
        /// </summary>
        private void OnMouseDoubleClick_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The flag is set after the state change so a following drag can clear it.
                MaximizeOrRestore();
                m_doubleclick = true;
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnMouseDoubleClick_Titlelab :" + err.Message, true);
            }
        }
        
        /// <summary>
        /// 双击 最大化/正常 窗体
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MaximizeOrRestore()
        {
            try
            {
                // Toggles between maximized and normal; the praise, reminder and comment icons
                // become 40 units when maximized and 18, 18 and 20 units when restored.
                if (this.WindowState != System.Windows.WindowState.Maximized)
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                    m_maxpath.Data = (System.Windows.Media.Geometry)this.FindResource("戴森-日历");
                    m_waistToolbar.Visibility = Visibility.Visible;
                    Viewbox_Like.Height = Viewbox_Like.Width = Viewbox_Alert.Height = Viewbox_Alert.Width = Viewbox_Comment.Height = Viewbox_Comment.Width = 40;
                }
                else
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                    m_maxpath.Data = (System.Windows.Media.Geometry)this.FindResource("戴森-星");
                    // Hidden rather than Collapsed here, while OnSizeChanged_Window collapses the
                    // toolbar for a non-maximized state that reaches it.
                    m_waistToolbar.Visibility = Visibility.Hidden;
                    Viewbox_Like.Height = Viewbox_Like.Width = Viewbox_Comment.Height = Viewbox_Comment.Width = 18;
                    Viewbox_Alert.Height = Viewbox_Alert.Width = 20;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At MaximizeOrRestore :" + err.Message, true);
            }
        }
        
        /// <summary>
        /// 点击最大化正常化窗口
        /// </summary>
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }
        
        /// <summary>
        /// 点击最小化
        /// </summary>
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnMouseClickMinBtn :" + err.Message, true);
            }
        }
        /// <summary>
        /// 窗口出现时，调整位置
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Moves the window down 80 device-independent units from its initial position each
            // time it loads.
            this.Top = this.Top + 80;
        }
        /// <summary>
        /// 点赞
        /// </summary>
        private void OnGiveALike(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //点赞动画
                Viewbox viewbox = sender as Viewbox;//添加共有的光影效果
                // The animation plays before the student is looked up, so it also runs when no
                // student is shown.
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("Grid_AnimationLike", Grid_Animation, viewbox, "OnGiveALike_Completed");
                // Maps the displayed name back to a user name; an empty result, for example when
                // no student is selected, skips the praise.
                string username = DSUtil.StaticFunctionHelper.GetUserByName(m_nametextblock.Text);

                if (username != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> t_namelist = new List<string>();
                    t_namelist.Add(username);
                    // Type 1 is set on the shared appraisal window before each call, so its mode
                    // is fixed for this action.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveALike(t_namelist);
                }
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnGiveALike :" + err.Message + "\r\n" + err.StackTrace, true);
            }
        }
        /// <summary>
        /// 提醒
        /// </summary>
        private void OnWarn(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //提醒动画
                Viewbox viewbox = sender as Viewbox;
                // Uses the same completion handler name as the praise animation.
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("Grid_AnimationAlert", Grid_Animation, viewbox, "OnGiveALike_Completed");
                string username = DSUtil.StaticFunctionHelper.GetUserByName(m_nametextblock.Text);

                if (username != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> t_namelist = new List<string>();
                    t_namelist.Add(username);
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveAlert(t_namelist);
                }
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnWarn :" + err.Message + "\r\n" + err.StackTrace, true);
            }
        }

        /// <summary>
        /// Opens the shared comment window for the displayed student, passing the display name, the
        /// looked-up user name and the name of a completion handler; nothing happens when the
        /// lookup returns an empty string.
        /// </summary>
        private void OnComment(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string username = DSUtil.StaticFunctionHelper.GetUserByName(m_nametextblock.Text);

                if (username != "")
                {
                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                    {
                        ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                        ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.onShowAppraiseCommentsWindowFormOutside(m_nametextblock.Text, username, "OnAppraiseCommentSubmitWindowQuit");
                    }
                }
            }
            catch (Exception err)
            {
                InfoLog.write("Exception At OnComment :" + err.Message+"\r\n"+err.StackTrace, true);
            }
        }
        #endregion

    }
}
