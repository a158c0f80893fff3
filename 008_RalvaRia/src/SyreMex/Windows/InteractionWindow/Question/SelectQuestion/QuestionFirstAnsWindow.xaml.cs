/*
 * Runs a buzzer-style question round in which only the first student answer that arrives is
 * accepted and shown. Two flags hold the round state. m_isfirstanswer says a round is running, and
 * m_answersed closes the gate once an answer is taken or the round is stopped. SetData, the start
 * button and RobAnswerSwitch code "1" open the gate, and ReceviedStuAns takes the first answer.
 * Each start, stop or accepted answer is published through MQTTTool, either to every group id or
 * to the class topic, and also to the recording topic and the teacher-device topic. The window is
 * never really closed: closing is cancelled, and the hide paths call ResetData so the same
 * instance can run the next question.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Diagnostics;

using Newtonsoft.Json.Linq;

using RalvaRia;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using System.Collections.Generic;
using System.ComponentModel;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>
    /// QuestionFirstAnsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionFirstAnsWindow : Window
    {
        #region 属性
        /// <summary>
        /// Write-only; the image is read later by SetData and by the full-screen click, so assign
        /// it before SetData. Both places cast it to System.Drawing.Bitmap, so any other Image
        /// subtype throws there and the exception is logged.
        /// </summary>
        public System.Drawing.Image QuestionImage
        {
            set { m_questionpic = value; }
        }

        private System.Drawing.Image m_questionpic = null;
        /// <summary>
        /// Answer gate: true once a student answer has been accepted or the round has been stopped,
        /// and ReceviedStuAns drops every message while it is true.
        /// </summary>
        private bool m_answersed = false;
        /// <summary>
        /// True while a round is running; OnClick_Robbtn flips it to decide whether the click
        /// starts or stops a round.
        /// </summary>
        private bool m_isfirstanswer = false;
        /// <summary>
        /// Flipped by the show-answers button and cleared by ResetData.
        /// </summary>
        private bool m_isshowans = false;
        /// <summary>
        /// Set after a title-bar double-click and cleared by OnMouseMove_Titlelab on the next move
        /// with the left button held.
        /// </summary>
        private bool m_doubleclick = false;
        /// <summary>
        /// Chosen in SetData: true whenever a group list was passed, so start, stop and answer
        /// messages go to each group topic instead of the class topic.
        /// </summary>
        private bool m_isGroupSend = false;
        /// <summary>
        /// Group topic ids from SetData; null means class-wide sending.
        /// </summary>
        private List<string> m_GroupIds = null;

        #endregion


        #region 构造函数事件
        /// <summary>
        /// 构造函数
        /// </summary>
        public QuestionFirstAnsWindow()
        {
            // Must run before ResetData, which touches the named XAML controls created here.
            InitializeComponent();

            //设置窗口图标
            try
            {
                // A failed icon load is swallowed so it cannot stop the window from being
                // constructed.
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception) { }

            // Puts the controls into the idle state: the button shows "_START_", the placeholder
            // text shows, and all three flags are false.
            ResetData();
        }
        #endregion

        #region 界面事件
        /// <summary>
        /// close stu info window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Cancelling every close request keeps this instance alive for reuse; it leaves the
            // screen only through Hide in HideWindow, CloseQuestion or a confirmed close button.
            try
            {
                //取消关闭消息
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnWindowClosing Description:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 点击了关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // A modal confirmation is stored as m_alertwindow so that CloseQuestion, if it
                // runs while the dialog is open, can close it and let ShowDialog return.
                DsConfirmWindow confirmwindow = new DsConfirmWindow("提示", "关闭答题窗口,退出后本道抢答题失效，是否继续退出？", "");
                ManageWindows.m_staticmanagewindows.m_alertwindow = confirmwindow;
                confirmwindow.ShowDialog();

                // On confirmation the window hides and resets, sends the close message to the
                // class, teacher-device and recording topics, then clears the tool's
                // restore-message queue.
                if (confirmwindow.Sure)
                {
                    this.Hide();
                    GC.Collect();
                    ResetData();
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.STUDENT_CODE19_22_28_21,
                        JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.LERANINGPEPORTANDSTUDENT_CODE19_22_28_21,
                        JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RECORDING_CODE19_22_28_21,
                     JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                    //清空消息队列
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                }

                // The confirmation window is closed whether or not the user confirmed.
                confirmwindow.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnClick_Closebtn Description:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 查看全部答案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_ShowAnsBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Flipped by each click.
                m_isshowans = !m_isshowans;
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnClick_ShowAnsBtn Description:" + ex.Message, true);
            }
        }


        /// <summary>
        /// 点击了开始/抢答按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Robbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // After the flip, true means the round was idle and this click starts it; false
                // means it was running and this click stops it.
                m_isfirstanswer = !m_isfirstanswer;
                if (m_isfirstanswer)
                {
                    // Clearing the gate lets the next incoming answer be accepted by
                    // ReceviedStuAns.
                    m_answersed = false;
                    m_nametext.Visibility = System.Windows.Visibility.Visible;
                    m_namegrid.Visibility = Visibility.Collapsed;
                    m_timegrid.Visibility = Visibility.Collapsed;
                    m_answergrid.Visibility = Visibility.Collapsed;
                    this.Panel_Appraise.Visibility = Visibility.Collapsed;

                    m_nametext.Text = "选项";

                    m_robbtn.Content = "_STOP_";
                    // The start time goes into the shared SysInfoData, as in SetData and
                    // RobAnswerSwitch.
                    SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                    // In group mode each group topic gets the start request built with null, while
                    // the recording topic gets one request built with the whole group list.
                    if (m_isGroupSend)
                    {
                        foreach (string groupid in m_GroupIds)
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(groupid,
                                    JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                        }
                        //发送教师端
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RECORDING_CODE19_22_28_21,
                        JsonTool.m_staticjsontool.SendFirstAnswerRequire(m_GroupIds));
                    }
                    else {
                        //发送班级端
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.STUDENT_CODE19_22_28_21,
                                        JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                        //发送教师端
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RECORDING_CODE19_22_28_21,
                        JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                    }
                    //发送老师ipad
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.LERANINGPEPORTANDSTUDENT_CODE19_22_28_21,
                                JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));

                    // Called after the start broadcasts, in the same order SetData uses.
                    MQTTTool.m_staticmqtttool.ClearCode19_22_28_21();
                    // Called on both start paths, this button and RobAnswerSwitch code "1", but
                    // not by SetData.
                    DataStatisticsController.m_DataStatisticsController.CopyLastInfo();
                }
                else
                {
                    // Setting the gate on stop makes ReceviedStuAns ignore any answer that arrives
                    // later.
                    m_answersed = true;
                   
                    m_nametext.Visibility = System.Windows.Visibility.Visible;
                    m_namegrid.Visibility = Visibility.Collapsed;
                    m_timegrid.Visibility = Visibility.Collapsed;
                    m_answergrid.Visibility = Visibility.Collapsed;
                    this.Panel_Appraise.Visibility = Visibility.Collapsed;
                    m_nametext.Text = "抢答结束";

                    m_robbtn.Content = "_START_";


                    // Same fan-out as on start, but with the close-done message: every group id or
                    // the class topic, then the recording topic, then the teacher-device topic.
                    if (m_isGroupSend)
                    {
                        foreach (string groupid in m_GroupIds)
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(groupid,
                                    JsonTool.m_staticjsontool.CloseAnswerDoneRequire(null));
                        }
                        //发送教师端
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RECORDING_CODE19_22_28_21,
                        JsonTool.m_staticjsontool.CloseAnswerDoneRequire(m_GroupIds));
                    }
                    else
                    {
                        //发送班级端
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.STUDENT_CODE19_22_28_21,
                                        JsonTool.m_staticjsontool.CloseAnswerDoneRequire(null));
                        //发送教师端
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RECORDING_CODE19_22_28_21,
                                   JsonTool.m_staticjsontool.CloseAnswerDoneRequire(null));
                    }

                    //发送老师ipad
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.LERANINGPEPORTANDSTUDENT_CODE19_22_28_21,
                                JsonTool.m_staticjsontool.CloseAnswerDoneRequire(null));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnClick_Closebtn Description:" + ex.Message, true);
            }
        }

        #endregion

        #region 大图显示
        /// <summary>
        /// 鼠标单击题干图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_QuestionImage(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Without a question image there is nothing to enlarge, so the click is left
                // unhandled.
                if (m_questionpic == null)
                    return;

                // Marks the click handled so elements further up the tree do not also react to it.
                e.Handled = true;

                // The shared full-screen picture window is reused: it is owned by this window,
                // reset, given the image in single-panel mode and shown, and maximized if it was
                // left minimized.
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Owner = this;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = ManageWindows.BitmapToBitmapImage((System.Drawing.Bitmap)m_questionpic);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_SINGLE;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == System.Windows.WindowState.Minimized)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = System.Windows.WindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnMouseLeftButtonDown_QuestionImage Description:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 鼠标单击了Img 关闭通知窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_Img(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                (((((sender as System.Windows.Controls.Image).Parent as System.Windows.Controls.Border)
                    .Parent as System.Windows.Controls.Grid).Parent) as Window).Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnMouseLeftButtonDown_Img Description:" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        #endregion

        #region 方法
        /// <summary>
        /// 关闭答题窗口
        /// </summary>
        public void CloseQuestion()
        {
            try
            {
                //调用主界面UI写法
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(delegate {
                    try
                    {
                        // m_alertwindow is set by OnClick_Closebtn while its confirmation is open.
                        if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                        }

                        // Only a visible full-screen picture window is hidden; a hidden one is
                        // left untouched.
                        if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                        }

                        this.Hide();
                        GC.Collect();
                        ResetData();
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("File:QuestionFirstAnsWindow.cs Method:CloseQuestion Description:" + ex.Message + "\n" + ex.StackTrace, true);
                    }
                }), null);
            }
            catch (Exception ex)
            {
                // This outer catch sees only errors from queuing the delegate; errors inside it
                // are logged by the inner catch.
                Trace.WriteLine(ex.Message);
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnClick_Closebtn Description:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 抢答切换
        /// </summary>
        public void RobAnswerSwitch(string json) {
            // Parsing happens before the try, so malformed JSON or a missing code key, whose
            // ToString on null throws, reaches the caller instead of being logged.
            string code = JObject.Parse(json)[StaticFunctionHelper.s_code].ToString();
            try
            {
                //调用主界面UI写法
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(delegate {

                    // Code "1" repeats the start-button state change and "0" the stop state
                    // change, but neither sends any message. Any other code leaves the window
                    // unchanged.
                    if (code.Equals("1"))
                    {
                        m_answersed = false;
                        m_nametext.Visibility = System.Windows.Visibility.Visible;
                        m_namegrid.Visibility = Visibility.Collapsed;
                        m_timegrid.Visibility = Visibility.Collapsed;
                        m_answergrid.Visibility = Visibility.Collapsed;
                        this.Panel_Appraise.Visibility = Visibility.Collapsed;

                        m_nametext.Text = "选项";

                        m_robbtn.Content = "_STOP_";
                        m_isfirstanswer = true;
                        SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                        DataStatisticsController.m_DataStatisticsController.CopyLastInfo();
                    }
                    else if (code.Equals("0"))
                    {
                        m_answersed = true;

                        m_nametext.Visibility = System.Windows.Visibility.Visible;
                        m_namegrid.Visibility = Visibility.Collapsed;
                        m_timegrid.Visibility = Visibility.Collapsed;
                        m_answergrid.Visibility = Visibility.Collapsed;
                        this.Panel_Appraise.Visibility = Visibility.Collapsed;
                        m_nametext.Text = "抢答结束";

                        m_robbtn.Content = "_START_";
                        m_isfirstanswer = false;
                    }
                }), null);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:RobAnswerSwitch Description:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 接受学生的答案  立即提交不用次处理
        /// </summary>
        public void ReceviedStuAns(string json, double ResoponsTime)
        {
            try
            {
                // Each field comes from its own parse of the same JSON. A missing key throws, the
                // exception is logged below, and the answer is not accepted.
                string stuid = JObject.Parse(json)[StaticFunctionHelper.s_stuID].ToString();
                string name = JObject.Parse(json)[StaticFunctionHelper.s_name].ToString();
                string opts = JObject.Parse(json)[StaticFunctionHelper.s_opt].ToString();
                // The gate is closed on the calling thread before the UI update is queued. A
                // second answer that arrives before the dispatcher runs is therefore already
                // dropped.
                if (!m_answersed)
                {
                    m_answersed = true;
                    this.Dispatcher.BeginInvoke(new Action(delegate {
                        try
                        {
                            // The multi-line text is written to m_nametext but kept collapsed, and
                            // the three separate grids display the answer.
                            m_nametext.Visibility = System.Windows.Visibility.Collapsed;
                            // "F2" fixes two decimals, so a ResoponsTime of 3.456 shows as 3.46
                            // and 2 shows as 2.00.
                            m_nametext.Text = name + System.Environment.NewLine + "响应时间" +
                                ResoponsTime.ToString("F2") + "秒" + System.Environment.NewLine + "选中选项：" + opts;

                            m_nametextblock.Text = name;
                            m_timetextblock.Text = ResoponsTime.ToString("F2") + "秒";
                            m_answertextblock.Text = opts;

                            m_namegrid.Visibility = Visibility.Visible;
                            m_timegrid.Visibility = Visibility.Visible;
                            m_answergrid.Visibility = Visibility.Visible;

                            // The appraise panel (like, warn and comment) appears only when not
                            // offline.
                            if (!SystemConfigInfo.s_IsOffline)
                            {
                                this.Panel_Appraise.Visibility = Visibility.Visible;
                            }

                            // With m_isfirstanswer set false below, the next button click starts a
                            // new round.
                            m_robbtn.Content = "_START_";
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("File:QuestionFirstAnsWindow.cs Method:ReceviedStuAns Description:" + ex.Message + "\n" + ex.StackTrace, true);
                        }
                    }), null);

                    // Set on the calling thread, not inside the queued UI delegate.
                    m_isfirstanswer = false;
                    //发送班级端
                    if (m_isGroupSend)
                    {
                        foreach (string groupid in m_GroupIds)
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(groupid,
                                JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(stuid, name, opts));
                        }
                      
                    }
                    else {
                        //发送班级端
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.STUDENT_CODE19_22_28_21,
                            JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(stuid, name, opts));
                    }
                    
                    //发送老师ipad
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.LERANINGPEPORTANDSTUDENT_CODE19_22_28_21,
                        JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(stuid,name, opts));
                    //发送教师端
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RECORDING_CODE19_22_28_21,
                    JsonTool.m_staticjsontool.SendFirstAnswerDoneRequire(stuid, name, opts));

                    // Recorded with a null picture; ResoponsTime uses default number formatting
                    // here, not the two-decimal form shown on screen.
                    DataStatisticsController.m_DataStatisticsController.AddStuPic_CutPic(null, stuid, ResoponsTime.ToString(), opts);
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:ReceviedStuAns Description:" + ex.Message, true);
            }

        }

        /// <summary>
        /// 设置窗口数据
        /// </summary>
        public void SetData(bool IsPC, List<StudentInfo> stulist = null, List<string> groupids = null)
        {
            // Opens the first round as soon as the window is given its data: it sets group mode,
            // shows the image or the imageover placeholder, marks the round running, and
            // broadcasts the start like the start button.
            try
            {
                //设置题干图片
                m_isGroupSend = groupids == null ? false : true;
                m_GroupIds = groupids;
                if (m_questionpic != null)
                {
                    // The image is converted through a Bitmap cast; a non-Bitmap image throws and
                    // is logged, and the rest of the start sequence is skipped.
                    m_questionimage.Source = ManageWindows.BitmapToBitmapImage((System.Drawing.Bitmap)m_questionpic);
                    imageover.Visibility = Visibility.Hidden;
                    m_questionimage.Visibility = Visibility.Visible;
                }
                else
                {
                    imageover.Visibility = Visibility.Visible;
                    m_questionimage.Visibility = Visibility.Hidden;
                }

                // Unlike the start button, this does not reset the name text or grids, because it
                // relies on ResetData having run at construction or on the last hide.
                m_isfirstanswer = true;
                m_answersed = false;
                m_robbtn.Content = "_STOP_";
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                if (m_isGroupSend)
                {
                    foreach (string groupid in groupids)
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(groupid,
                                JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                    }
                    //发送教师端
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RECORDING_CODE19_22_28_21,
                    JsonTool.m_staticjsontool.SendFirstAnswerRequire(groupids));
                }
                else {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.STUDENT_CODE19_22_28_21,
                                    JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                    //发送教师端
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.RECORDING_CODE19_22_28_21,
                    JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                }
                //发送老师ipad
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopic.LERANINGPEPORTANDSTUDENT_CODE19_22_28_21,
                                               JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                MQTTTool.m_staticmqtttool.ClearCode19_22_28_21();
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:SetData Description:" + ex.Message, true);
            }
        }


        /// <summary>
        /// 重置窗口数据
        /// </summary>
        private void ResetData()
        {
            // Returns the controls and the three round flags to idle. The question image and group
            // settings are kept until the next assignment or SetData call.
            try
            {
                m_robbtn.Content = "_START_";

                m_nametext.Visibility = System.Windows.Visibility.Visible;
                m_namegrid.Visibility = Visibility.Collapsed;
                m_timegrid.Visibility = Visibility.Collapsed;
                m_answergrid.Visibility = Visibility.Collapsed;
                this.Panel_Appraise.Visibility = Visibility.Collapsed;
                m_nametext.Text = "选项";

                m_answersborder.Visibility = Visibility.Visible;

                // The image is shown and the placeholder hidden by default; SetData picks between
                // them once it knows whether an image exists.
                imageover.Visibility = Visibility.Hidden;
                m_questionimage.Visibility = Visibility.Visible;

                m_answersed = false;
                m_isshowans = false;
                m_isfirstanswer = false;
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:ResetData Description:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Hide()不会关闭窗口，手动调用GC方法释放全屏图片窗口的内存资源
        /// </summary>
        public void HideWindow()
        {
            // Same steps as CloseQuestion except closing m_alertwindow, and it runs on the calling
            // thread, so call it from the UI thread.
            try
            {
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                }

                this.Hide();
                GC.Collect();
                ResetData();
                // ClickQuestion(0) comes last on every hide path, after the reset.
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:HideWindow Description:" + ex.Message, true);
            }
        }
        #endregion

        #region 窗口调整大小位置
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Maximizing swaps the button geometry and shows the toolbar. Otherwise only the
                // toolbar is hidden, and the geometry is set back in MaximizeOrRestore.
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    m_maxpath.Data = this.FindResource("_SHOWNORMALGEO_") as Geometry;
                    m_waistToolbar.Visibility = Visibility.Visible;
                }
                else
                {
                    m_waistToolbar.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:HideWindow Description:" + ex.Message, true);
            }
        }

        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            // Has no try of its own; MaximizeOrRestore catches and logs its own errors.
            MaximizeOrRestore();
        }

        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = System.Windows.WindowState.Minimized;

            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnMouseClickMinBtn Description:" + ex.Message, true);
            }
        }

        private void OnMouseDoubleClick_Titlelab(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                MaximizeOrRestore();
                // The flag is set after the state toggle and cleared by the next left-button drag.
                m_doubleclick = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnMouseDoubleClick_Titlelab Description:" + ex.Message, true);
            }
        }

        private void OnMouseLeftButtonDown_Titlelab(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // DragMove requires the left button to be down and is skipped while maximized, so
                // a maximized window cannot be dragged off its maximized position.
                if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                {
                    if (this.WindowState != System.Windows.WindowState.Maximized)
                        this.DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnMouseLeftButtonDown_Titlelab Description:" + ex.Message, true);
            }
        }

        private void OnMouseMove_Titlelab(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                //解决双击与拖动的bug
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && m_doubleclick)
                {
                    m_doubleclick = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.cs Method:OnMouseMove_Titlelab Description:" + ex.Message, true);
            }
        }

        private void MaximizeOrRestore()
        {
            try
            {
                if (this.WindowState != System.Windows.WindowState.Maximized)
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                    m_maxpath.Data = this.FindResource("_SHOWNORMALGEO_") as Geometry;
                    m_waistToolbar.Visibility = Visibility.Visible;

                    // The chained assignment gives all six Viewbox dimensions 40. Restoring uses
                    // 18 for like and comment and 20 for the alert icon.
                    Viewbox_Like.Width = Viewbox_Like.Height = Viewbox_Alert.Width = Viewbox_Alert.Height = Viewbox_Comment.Width = Viewbox_Comment.Height = 40;


                }
                else
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                    m_maxpath.Data = this.FindResource("_SHOWGEO_") as Geometry;
                    m_waistToolbar.Visibility = Visibility.Collapsed;

                    Viewbox_Like.Width = Viewbox_Like.Height = Viewbox_Comment.Width = Viewbox_Comment.Height = 18;

                    Viewbox_Alert.Width = Viewbox_Alert.Height = 20;

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.CS Method:MaximizeOrRestore Description:" + ex.Message, true);
            }
        }
        #endregion


        /// <summary>
        /// 窗口向下移动80
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each Loaded event moves the window down by 80 device-independent units.
            this.Top += 80;
        }

        private void OnGiveALike(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Controls.Viewbox btn = sender as System.Windows.Controls.Viewbox;
                // The student is looked up by the display name that ReceviedStuAns put in
                // m_nametextblock. An empty result skips the like, though the animation has
                // already been started.
                var s = RalvaRia.ObteRix.StaticFunctionHelper.GetUserByName(m_nametextblock.Text);

                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("在还帐            ", Grid_Animation, btn, "      啦啦啦啦啦~~");
                if (s != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> ss = new List<string>();
                    ss.Add(s);
                    // m_type is set to 1 before each call to the appraise window, as in OnWarn and
                    // OnComment.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveALike(ss);
                }
                } catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.CS Method:OnGiveALike Description:" + ex.Message + "\n" + ex.StackTrace, true);
            }

        }

        private void OnWarn(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Controls.Viewbox btn = sender as System.Windows.Controls.Viewbox;
                // Same lookup and flow as OnGiveALike, but it sends an alert for the looked-up
                // student.
                var s = RalvaRia.ObteRix.StaticFunctionHelper.GetUserByName(m_nametextblock.Text);

                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("zzzz zzzz zzz    ", Grid_Animation, btn, "      啦啦啦啦啦~~");
                if (s != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> ss = new List<string>();
                    ss.Add(s);
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveAlert(ss);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.CS Method:OnWarn Description:" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        private void OnComment(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {

                // The comment window gets both the display name and the looked-up value, and only
                // when the lookup is non-empty and the appraise window exists.
                var s = RalvaRia.ObteRix.StaticFunctionHelper.GetUserByName(m_nametextblock.Text);
                if (s != "" && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.onShowAppraiseCommentsWindowFormOutside(m_nametextblock.Text, s, "            评论啦啦啦啦啦");
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("File:QuestionFirstAnsWindow.CS Method:OnComment Description:" + ex.Message + "\n" + ex.StackTrace, true);
            }

        }
    }
}
