/*
 * Starts an interactive quiz (互动答题) or a quick-answer round (抢答) from the teacher's window, then
 * tracks which students have answered. StartBtn_Click refuses to start when no student is online
 * or when the main window's CurrntFun already names a running interaction. Otherwise it publishes
 * the test and appends a start record to the shared SysInfoData counters and JSON lists. It then
 * claims CurrntFun and sends the question over MQTT to group, class and bullet-comment topics. The
 * handler also stamps m_InterActionSendTime, which FindStuAndCheck later uses to give each
 * answering student an elapsed time. The remaining methods run result display and button state on
 * the UI thread through the dispatcher.
 */
using ZalviRen;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// ClassTestMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClassTestMainWindow : Window
    {

        /// <summary>
        /// The sender decides how much runs. A sender whose string form is exactly "StackPanel"
        /// sets selectAll, which skips publishing and the question messages. A null sender skips
        /// the SendStartClassTest notice. Any exception re-enables the start, random and
        /// quick-answer buttons and the bottom area, but it does not undo counters or CurrntFun
        /// already changed.
        /// </summary>
        private void StartBtn_Click(object sender, RoutedEventArgs e)
        {
            // Dispatcher.Invoke runs the whole body synchronously on the UI thread, so the modal
            // alerts and control changes work even when the caller is on another thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // This check comes first, so with nobody online nothing is published, counted
                    // or sent.
                    if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)//全班没有学生
                    {
                        DsAlertWindow dsAlert = new DsAlertWindow("提示框", "当前没有在线学生，无法开启" + m_function_type + "功能。", "确定");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlert;
                        dsAlert.ShowDialog();
                        m_listbox.SelectedIndex = 0;
                        return;
                    }
                    //互动窗口弹出的时候,会提示
                    if (!ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals(""))
                    {
                        if (m_function_type == "互动答题")
                        {
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals("互动答题"))
                            {
                                DsAlertWindow dsAlert = new DsAlertWindow("提示框", "当前教师端已有正在作答的互动答题。\n请先关闭后再发起。", "确定");
                                ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlert;
                                dsAlert.ShowDialog();
                            }
                            else
                            {
                                DsAlertWindow dsAlert = new DsAlertWindow("提示框", ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun + "正在作答。\n请先关闭后再发起。", "确定");
                                ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlert;
                                dsAlert.ShowDialog();
                            }
                        }
                        else if (m_function_type == "抢答")
                        {
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals("抢答"))
                            {
                                DsAlertWindow dsAlert = new DsAlertWindow("提示框", "当前教师端已有正在作答的抢答题。\n请先关闭后再发起。", "确定");
                                ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlert;
                                dsAlert.ShowDialog();
                            }
                            else
                            {
                                DsAlertWindow dsAlert = new DsAlertWindow("提示框", ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun + "正在作答。\n请先关闭后再发起。", "确定");
                                ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlert;
                                dsAlert.ShowDialog();
                            }
                        }
                        // The method returns here whichever alert was shown, and it does so
                        // silently for any other m_function_type, so a second interaction never
                        // starts while CurrntFun is set.
                        return;
                    }
                    bool selectAll = false;
                    if (sender != null && sender.ToString() == "StackPanel")//没选人，同时操作两个项(互动答题和抢答)
                    {
                        selectAll = true;
                    }
                    if (!selectAll)
                    {
                        // Before publishing, 互动答题 calls CopyClassTest and 抢答 calls
                        // CancelPublishClassTest. Any other type goes straight to
                        // PublishClassTest.
                        if (m_function_type == "互动答题")
                        {
                            CopyClassTest();
                        }
                        else if (m_function_type == "抢答")
                        {
                            CancelPublishClassTest();
                        }
                        //发布
                        if (!PublishClassTest())
                        {
                            DsAlertWindow dsAlert = new DsAlertWindow("提示框", "目前已有" + m_function_type + "正在作答，\n请先关闭后再发起。", "确定");
                            ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlert;
                            dsAlert.ShowDialog();
                            m_listbox.SelectedIndex = 0;
                            return;
                        }
                    }

                    //告诉手机端要开启测试
                    if (sender != null)
                    {
                        RalvaRia.CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendStartClassTest();
                    }
                    // The start record's "error" field holds the test id and "param" holds a
                    // numbered label. For example, with m_ClassTest_Count at 3, PadLeft gives
                    // "互动答题03". At 100 it gives "互动答题100", because PadLeft only pads and never
                    // cuts. The counter is raised after use.
                    JObject startRecord = new JObject();
                    //题目ID
                    if (m_function_type == "互动答题")
                    {
                        startRecord["result"] = "开启";
                        startRecord["error"] = m_classTestId;
                        startRecord["param"] = "互动答题" + SysInfoData.m_staticsysinfodata.m_ClassTest_Count.ToString().PadLeft(2, '0');
                        SysInfoData.m_staticsysinfodata.m_ClassTest_Count++;
                        SysInfoData.m_staticsysinfodata.m_classTest_json.Add(startRecord.ToString());
                    }
                    else if (m_function_type == "抢答")
                    {
                        // A 抢答 record uses "-1" as its result. It also stores the group flag as 1
                        // or 0, the group id array and the start time, and it keeps its own
                        // counter separate from the quiz one.
                        startRecord["result"] = "-1";
                        startRecord["error"] = m_classTestId;
                        startRecord["param"] = "抢答" + SysInfoData.m_staticsysinfodata.m_SelectQuestion_Count.ToString().PadLeft(2, '0');
                        startRecord["selected"] = m_isGroupSend ? 1 : 0;
                        startRecord["groupids"] = m_GroupIdJarr;
                        startRecord["time"] = StaticFunctionHelper.GetCurrentTime();
                        SysInfoData.m_staticsysinfodata.m_SelectQuestion_Count++;
                        SysInfoData.m_staticsysinfodata.m_selectQuestion_json.Add(startRecord.ToString());
                    }
                    // Setting CurrntFun here is what makes later clicks stop at the busy check
                    // above until something clears it.
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals(""))
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = m_function_type;
                    }
                    ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                    //发送集体听课的消息(集体听课消息放前面 不然答题弹幕会拿到集体听课状态不一致)
                    if (SysInfoData.m_staticsysinfodata.m_listencarefully == "开启")
                    {
                        // Moving the state from "开启" to "进行" means the collective-listening notice
                        // goes out only once. The three topics differ only in the "s", "/s" and
                        // "/c" suffix after the classroom id, each followed by the school id and
                        // teacher id.
                        SysInfoData.m_staticsysinfodata.m_listencarefully = "进行";
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.m_staticsysinfodata.m_mqttadminprefix + SysInfoData.m_staticsysinfodata.m_classroom_id + "s" + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_school_id + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_teacher_id, JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.m_staticsysinfodata.m_mqttadminprefix + SysInfoData.m_staticsysinfodata.m_classroom_id + "/s" + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_school_id + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_teacher_id, JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.m_staticsysinfodata.m_mqttadminprefix + SysInfoData.m_staticsysinfodata.m_classroom_id + "/c" + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_school_id + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_teacher_id, JsonTool.m_staticjsontool.SendListencarefullyToClass());
                        ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();
                    }
                    m_startbtn.Visibility = Visibility.Collapsed;//开始按钮消失
                    m_groupsendbtn.Visibility = Visibility.Collapsed;//分组按钮消失
                    m_closeansbtn.Visibility = Visibility.Visible;//结束开启
                    // This is the zero point for the response times shown by FindStuAndCheck.
                    SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                    InfoLog.write("互动答题发起成功", true);
                    if (!selectAll)
                    {
                        // In group mode, each topic in m_GroupIds gets the question, and then the
                        // class "ps" topic gets a copy that also carries the m_GroupIds list.
                        // Otherwise the "/c" and "ps" topics get it with no group list. Both paths
                        // then also send to "/s".
                        if (m_isGroupSend)
                        {
                            foreach (var item in m_GroupIds)
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(item, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, null, false, null, "", true));
                            }
                            //发送给班级群
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.m_staticsysinfodata.m_mqttadminprefix + SysInfoData.m_staticsysinfodata.m_classroom_id + "ps" + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_school_id + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_teacher_id, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, m_GroupIds, false, null, "", true));
                        }
                        else
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.m_staticsysinfodata.m_mqttadminprefix + SysInfoData.m_staticsysinfodata.m_classroom_id + "/c" + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_school_id + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_teacher_id, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, null, false, null, "", true));
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.m_staticsysinfodata.m_mqttadminprefix + SysInfoData.m_staticsysinfodata.m_classroom_id + "ps" + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_school_id + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_teacher_id, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, null, false, null, "", true));
                        }
                        //发送到弹幕管理
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.m_staticsysinfodata.m_mqttadminprefix + SysInfoData.m_staticsysinfodata.m_classroom_id + "/s" + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_school_id + "/" + MQTTTool.m_staticmqtttool.m_hhtptool.m_teacher_id, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, null, false, null, "", true));
                    }
                    // The group fields are cleared only after every send above has read them. This
                    // also runs in the selectAll path.
                    ClearGroupInfo();
                    // In a robot-pen classroom the handed-in subjective answers (pen strokes and
                    // pictures) come to the sub-question window, which the end of the test closes.
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom && m_subject == 3)
                    {
                        ManageWindows.m_staticmanagewindows.m_subquestionWindow.SetData(SubQuestion.EnumConstants.m_subjective, strURL);
                        ManageWindows.m_staticmanagewindows.m_subquestionWindow.Show();
                    }
                }
                catch (Exception ex)
                {
                    // These controls are re-enabled so the teacher can try again after a failure.
                    m_startbtn.IsEnabled = true;
                    m_robans.IsEnabled = true;
                    m_randans.IsEnabled = true;
                    BottomIsEnable(true);
                    InfoLog.write("互动答题发起失败,原因:" + ex.Message, true);
                }
            }));
        }

        /// <summary>
        /// One ManyQuestionStaticWindow is created lazily and reused. Both resets run before
        /// loading so earlier results are not mixed with new ones, and the same string goes to
        /// LoadJsonData and to ExecuteJavascript. Setting Owner keeps the result window tied to
        /// this window.
        /// </summary>
        private void ShowClasstestres(string Gzip)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (manyQuestionStatic == null)
                {
                    manyQuestionStatic = new ManyQuestionStaticWindow();
                }
                manyQuestionStatic.ResetlessonCEF();
                manyQuestionStatic.resetPageShow();
                manyQuestionStatic.LoadJsonData(Gzip);
                manyQuestionStatic.ExecuteJavascript(Gzip);
                _ = manyQuestionStatic;
                manyQuestionStatic.Owner = this;
                manyQuestionStatic.Show();
            }));
        }

        //更改学生的完成状态
        private void FindStuAndCheck(string name)
        {
            // The elapsed time is taken before Invoke, so any wait in the dispatcher queue is not
            // counted. For example, 12340 ms gives 12.34 and shows as "12.34(sec)".
            double ResoponsTime = (DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime).TotalMilliseconds / 1000.0;
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Every child must be a StuNameAndTimeItem, or the cast throws and the catch
                    // below logs it. The break right after moving the item stops the foreach from
                    // going on over a collection it has just changed.
                    foreach (StuNameAndTimeItem widget in m_stupanel1.Children)
                    {
                        // Only the first still-unfinished item with this name moves. A repeated
                        // call for a name already moved finds nothing, so m_count is not raised
                        // twice, and only the headings refresh.
                        if (widget.StuName == name)
                        {
                            widget.StuSubCondition = true;
                            widget.StuTime = ResoponsTime.ToString("f2") + "(sec)";
                            m_stupanel1.Children.Remove(widget);
                            m_stupanel2.Children.Add(widget);
                            m_count++;
                            // The total counts every student in m_allstulist, not just those
                            // online. The progress bar takes the same finished count.
                            m_personblock.Text = "已完成" + m_count + "/" + SysInfoData.m_staticsysinfodata.m_allstulist.Count;
                            m_personprogress.Value = m_count;
                            break;
                        }
                    }

                    // Both headings are counted from the panels themselves, so they stay right
                    // even when no item matched.
                    text1.Text = "未完成(" + m_stupanel1.Children.Count + "人)";
                    text2.Text = "已完成(" + m_stupanel2.Children.Count + "人)";
                }
                catch (Exception e)
                {
                    InfoLog.write("互动答题ui加载失败" + e.Message, true);
                }
            }));
        }

        //弹网络信息
        public void MessageBox(string res)
        {
            // The message box is shown on the UI thread with this window as owner.
            this.Dispatcher.Invoke(new Action(() =>
            {
                StaticFunctionHelper.MyMessageBox(res, this);
            }));
        }

        /// <summary>
        /// Passing false disables the random and quick-answer buttons and hides the bottom grid.
        /// Hidden keeps the grid's layout space, so nothing shifts. Passing true restores all of
        /// them.
        /// </summary>
        private void SetButtonAndContent(bool enable)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                grid_bottom.IsEnabled = enable;
                m_robans.IsEnabled = enable;
                m_randans.IsEnabled = enable;
                if (!enable)
                    grid_bottom.Visibility = Visibility.Hidden;
                else
                    grid_bottom.Visibility = Visibility.Visible;
            }));
        }
    }
}
