/*
 * Ends an in-class answering round and passes the results on. The close-button handler either
 * broadcasts the list of answering students and opens the multiple-choice result window, or, for a
 * whole paper, starts a worker thread that collects papers or uploads pen data. Messages go to the
 * TA, SD and TE MQTT topics and are built by the shared JsonTool. Worker-thread methods reach the
 * window only through synchronous Dispatcher.Invoke calls, so each UI step finishes before the
 * worker goes on. UploadAnswers adds an empty answer for each class student without one, posts
 * everything as a form, and uses m_canUseInterface to refuse an overlapping call.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    public partial class ClassTestMainWindow : Window
    {
        /// <summary>
        /// Handles the close-answer button. The button is disabled while the work runs and
        /// re-enabled at the end. Its effect depends on questionType and m_subject: subject 1 with
        /// the 出题收答案 type is handled on the UI thread, and subject 3 is passed to a worker thread.
        /// Any other combination only resets the title and popup.
        /// </summary>
        public void OnClick_Closeansbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.m_closeansbtn.IsEnabled = false;
                // Puts the window's own Title back into the title block and closes the about popup
                // before any branch runs.
                this.m_titleblock.Text = base.Title;
                this.popAbout.IsOpen = false;
                if (this.questionType == QuestionTypeEnum.出题收答案 && this.m_subject == 1)
                {
                    // No student answered. The round is closed on every topic and the teacher is
                    // told, instead of opening a result window with nothing to show.
                    if (this.m_heroInfolist.Count == 0)
                    {
                        if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                        {
                            // Pen and cloud classrooms also close the answer session on the
                            // handwriting board.
                            HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                        }
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/TA", JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/SD", JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/TE", JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        // Clears the restore message so a closed question is not replayed later.
                        MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                        new DsAlertWindow("very sorry", "答题时间已结束，但是没人回答。", "确定").ShowDialog();
                        // ReShow runs and the button is re-enabled here, because this window stays
                        // visible for the next question.
                        this.ReShow();
                        this.m_closeansbtn.IsEnabled = true;
                    }
                    else
                    {
                        // Each answering student becomes a JSON object holding name, answer and
                        // answer time, in the order of m_heroInfolist.
                        JArray heroArray = new JArray();
                        foreach (HeroInfo heroInfo in this.m_heroInfolist)
                        {
                            JObject heroJson = new JObject
                            {
                                {
                                    "StuName",
                                    heroInfo.StuName
                                },
                                {
                                    "StuAns",
                                    heroInfo.StuAns
                                },
                                {
                                    "StuAnsTime",
                                    heroInfo.StuAnsTime
                                }
                            };
                            heroArray.Add(heroJson);
                        }
                        // The same student array with mode 3 is sent to the TA, SD and TE topics,
                        // one SendHeroListInfos call per topic.
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/TA", JsonTool.m_staticjsontool.SendHeroListInfos(heroArray, 3, ""));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/SD", JsonTool.m_staticjsontool.SendHeroListInfos(heroArray, 3, ""));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/TE", JsonTool.m_staticjsontool.SendHeroListInfos(heroArray, 3, ""));
                        List<StuNameAndTimeItem> notSubmittedItems = new List<StuNameAndTimeItem>();
                        List<StuNameAndTimeItem> submittedItems = new List<StuNameAndTimeItem>();
                        // New items are built from the ones shown in both panels rather than
                        // handing the shown ones over, because a WPF element already inside a
                        // panel cannot be added to another panel. Items from m_stupanel1 go into
                        // the first list and items from m_stupanel2 into the second.
                        foreach (StuNameAndTimeItem shownItem in this.m_stupanel1.Children)
                        {
                            StuNameAndTimeItem copy = new StuNameAndTimeItem
                            {
                                StuName = shownItem.StuName,
                                StuTime = shownItem.StuTime,
                                StuSubCondition = shownItem.StuSubCondition,
                                Margin = new Thickness(0.0, 0.0, 14.0, 14.0)
                            };
                            notSubmittedItems.Add(copy);
                        }
                        foreach (StuNameAndTimeItem shownItem in this.m_stupanel2.Children)
                        {
                            StuNameAndTimeItem copy = new StuNameAndTimeItem
                            {
                                StuName = shownItem.StuName,
                                StuTime = shownItem.StuTime,
                                StuSubCondition = shownItem.StuSubCondition,
                                Margin = new Thickness(0.0, 0.0, 14.0, 14.0)
                            };
                            submittedItems.Add(copy);
                        }
                        if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                        {
                            // Walks backwards so that removing an index does not shift entries
                            // that have not been checked yet. With answer counts [2,0,1], i=2 is
                            // kept, i=1 is removed from all three parallel lists, and [2,1]
                            // remains.
                            for (int i = ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_quesitems.Count - 1; i >= 0; i--)
                            {
                                if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_AnsNum[i] == 0)
                                {
                                    ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_quesitems.RemoveAt(i);
                                    ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_AnsNum.RemoveAt(i);
                                    ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_voteitempersons.RemoveAt(i);
                                }
                            }
                            HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                            for (int j = 0; j < ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_voteitempersons.Count; j++)
                            {
                                // Removes every "、" from each voter string before the charts show
                                // it.
                                ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_voteitempersons[j] = ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_voteitempersons[j].Replace("、", "");
                            }
                            // The histogram and pie pages get the same trimmed option, count and
                            // voter lists.
                            ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_HistogramPage.UpdateChart(ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_quesitems, ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_AnsNum, true, ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_voteitempersons);
                            ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_PiePage.UpdateChart(ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_quesitems, ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_AnsNum, true, ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.m_voteitempersons);
                        }
                        // SetData hands the answer, URL, student list, progress value and maximum,
                        // and both copied lists to the result window before it is shown.
                        ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.SetData(this.questionType, this.m_RightAns, this.strURL, this.m_heroInfolist, this.m_personprogress.Value, this.m_personprogress.Maximum, notSubmittedItems, submittedItems);
                        ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Show();
                        // A minimized result window is maximized so that Show actually brings it
                        // into view.
                        if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.WindowState == WindowState.Minimized)
                        {
                            ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.WindowState = WindowState.Maximized;
                        }
                        this.ResetData();
                        // This window is hidden rather than closed, after ResetData has cleared it
                        // for the next round.
                        base.Visibility = Visibility.Hidden;
                    }
                }
                else if (this.m_subject == 3)
                {
                    try
                    {
                        // Pen classrooms in 组卷 mode upload the pen data first. Work goes to a
                        // separate thread because both paths block, with waits or polling, and
                        // would freeze the UI.
                        if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom && this.m_iszujuan)
                        {
                            new Thread(new ThreadStart(this.StartSendAllDataToServer))
                            {
                                IsBackground = true
                            }.Start();
                        }
                        else
                        {
                            // Unlike the thread above, this thread is not a background thread, so
                            // the process waits for it to finish before exiting.
                            new Thread(new ThreadStart(this.CollectPapers)).Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only failures in creating or starting the thread are caught here.
                        // Exceptions inside the thread itself are not.
                        InfoLog.write("点击学生名单按钮：" + ex.Message, true);
                    }
                }
                // This runs for every branch, including the subject-3 case where the worker thread
                // may still be running.
                this.m_closeansbtn.IsEnabled = true;
            }
            catch (Exception ex2)
            {
                InfoLog.write("点击对话框按钮出现错误：" + ex2.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CollectPapers()
        {
            // Sends mode 5 with no student list to all three topics, then ends the class test
            // through the other MQTT tool.
            MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/TA", JsonTool.m_staticjsontool.SendHeroListInfos(null, 5, ""));//发送课堂总结请求
            MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/SD", JsonTool.m_staticjsontool.SendHeroListInfos(null, 5, ""));//发送课堂总结请求
            MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/TE", JsonTool.m_staticjsontool.SendHeroListInfos(null, 5, ""));//发送课堂总结请求
            RalvaRia.CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendEndClassTest();
            // Invoke is synchronous, so OnCollectPapersStarted has updated the UI before the wait
            // begins.
            base.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(this.OnCollectPapersStarted));
            // Spins without sleeping until 5000 ms of TickCount have passed, giving devices time
            // to respond before the finished handler runs.
            int tickCount = Environment.TickCount;
            do
            {
            }   //延迟5s
            while (Math.Abs(Environment.TickCount - tickCount) < 5000);
            // The flag is set before OnCollectPapersFinished runs on the UI thread, so that
            // handler already sees it.
            m_IsAfterFirstUpoladAnswers = true;
            base.Dispatcher.Invoke(new ThreadStart(OnCollectPapersFinished), new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowStatisticalPage()
        {
            this.m_startbtn.Visibility = Visibility.Collapsed;
            this.m_closeansbtn.Visibility = Visibility.Collapsed;
            if (this.m_function_type == "3")
            {
                this.m_resetbtn.Visibility = Visibility.Visible;
            }
            else if (this.m_function_type == "2")
            {
                this.m_resetbtn.Visibility = Visibility.Collapsed;
            }
            // strURL is updated before the reload because OnClick_Closeansbtn passes strURL on to
            // the result window.
            this.strURL = this.m_statisticalPageURL;
            this.ResetCEF(this.m_statisticalPageURL);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UploadAnswers()
        {
            if (!this.m_canUseInterface)
            {
                InfoLog.write("UploadAnswers:正在上传答案...请勿重复点击.......", true);
                return false;
            }
            // The flag is cleared before any work and set again only at the end. Every failure
            // path below is caught, so the flag is restored even when the request fails.
            this.m_canUseInterface = false;
            string s_person_id = UserInfo.s_person_id;
            string s_subject_id = UserInfo.s_subject_id;
            JArray questions = new JArray();
            foreach (TopUploadInfo topUploadInfo in this.TopUploadsList)
            {
                JObject question = new JObject();
                question["question_id_char"] = topUploadInfo.question_id_char;
                question["que_source"] = topUploadInfo.que_source;
                question["jy_subject_en_name"] = topUploadInfo.jy_subject_en_name;
                question["new_ans"] = topUploadInfo.new_ans;
                question["qt_id"] = topUploadInfo.qt_id;
                question["qt_name"] = topUploadInfo.qt_name;
                question["qt_type"] = topUploadInfo.qt_type;
                question["que_scores"] = topUploadInfo.que_scores;
                question["que_nd"] = topUploadInfo.que_nd;
                question["que_sort"] = topUploadInfo.que_sort;
                // hw_num is fixed at -1 and the picture path and type arrays are empty for every
                // question.
                question["hw_num"] = -1;
                question["client_path"] = new JArray();
                question["pic_types"] = new JArray();
                questions.Add(question);
            }
            JArray emptySubQuestions = new JArray();
            JArray blankAnswers = new JArray();
            // For each class student, the collected answers are searched linearly by person_id, so
            // this costs students × answers comparisons.
            foreach (StudentInfo studentInfo in SysInfoData.m_staticsysinfodata.m_allstulist)
            {
                bool hasAnswer = false;
                for (int i = 0; i < this.stu_answer_json_jarray.Count; i++)
                {
                    string answerPersonId = this.stu_answer_json_jarray[i]["person_id"].ToString();
                    if (studentInfo.Person_ID == answerPersonId)
                    {
                        hasAnswer = true;
                        break;
                    }
                }
                if (!hasAnswer)
                {
                    JObject blankAnswer = new JObject();
                    blankAnswer["class_id"] = SysInfoData.m_staticsysinfodata.m_currentclassid;
                    blankAnswer["class_name"] = SysInfoData.m_staticsysinfodata.m_currentclassname;
                    blankAnswer["person_id"] = studentInfo.Person_ID;
                    // The same emptySubQuestions instance is placed in every blank entry. Adding to it
                    // later would change all of them at once.
                    blankAnswer["sub_questions"] = emptySubQuestions;
                    blankAnswers.Add(blankAnswer);
                }
            }
            // The padding entries are appended to stu_answer_json_jarray itself. A later call
            // finds them there and adds none again.
            if (blankAnswers.Count > 0)
            {
                foreach (JToken item in blankAnswers)
                {
                    this.stu_answer_json_jarray.Add(item);
                }
            }
            string url = SystemConfigInfo.s_server + "/sschool/ans/hero_test/submit.action";
            string questionsJson = questions.ToString();
            string answersJson = this.stu_answer_json_jarray.ToString();
            // The JSON arrays are URL encoded before being concatenated into the form body, so a
            // '&', '=' or '+' inside them does not change how the server splits the fields.
            string body = string.Concat(new string[]
            {
                "person_id=",
                s_person_id,
                "&subject_id=",
                s_subject_id,
                "&question=",
                System.Net.WebUtility.UrlEncode(questionsJson),
                "&stu_answer=",
                System.Net.WebUtility.UrlEncode(answersJson),
                "&test_paper_id=",
                ClassroomTestHWBRecTool.m_CTHWBRTool.m_CurrentTestPaperID
            });
            try
            {
                HttpParamsModel entity = new HttpParamsModel();
                entity.Url = url;
                entity.Content = body;
                entity.Method = "POST";
                entity.Outtimer = 10000;
                entity.ContentType = "application/x-www-form-urlencoded";
                string response = WebUtil.HttpWebRequestAPI(entity);
                // The request counts as successful only when Errormsg is empty and the response's
                // "flag" is "Y" in any letter case. Anything else is logged with the full request
                // and shows the alert.
                if (entity.Errormsg.Trim().Equals(""))
                {
                    JObject result = (JObject)JsonConvert.DeserializeObject(response);
                    if (result["flag"].ToString().ToUpper().Equals("Y"))
                    {
                        Console.WriteLine("UploadAnswers:课堂总结-收齐答案：成功");
                        // The success handler runs on the UI thread and finishes first. After
                        // that, an empty statistics message goes to SD and TE under the lock on
                        // obj. ShowManyQuestionStaticWindow holds the same lock while it builds
                        // its payload.
                        base.Dispatcher.Invoke(new Action(this.OnUploadAnswersSucceeded));
                        lock (this.obj)
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/SD", JsonTool.m_staticjsontool.SendStatisticsInfos(""));
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/TE", JsonTool.m_staticjsontool.SendStatisticsInfos(""));
                        }
                    }
                    else
                    {
                        InfoLog.write("UploadAnswers:课堂总结-收齐答案-返回失败：" + result.ToString() + "\r\n请求地址：" + url + "\r\n  请求参数:" + body, true);
                        this.ShowSaveFailedAlert();
                    }
                }
                else
                {
                    string errormsg = entity.Errormsg;
                    InfoLog.write("UploadAnswers:课堂总结-收齐答案-url=" + url + "\r\n" + errormsg, true);
                    this.ShowSaveFailedAlert();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("UploadAnswers:课堂总结-收齐答案出现错误-url=" + url + "\r\n" + ex.Message, true);
                this.ShowSaveFailedAlert();
            }
            this.m_canUseInterface = true;
            InfoLog.write("UploadAnswers:答案上传结束....", true);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSaveFailedAlert()
        {
            // Lets worker threads show the failure message by marshalling it synchronously onto
            // the UI thread.
            base.Dispatcher.Invoke(new Action(ShowSaveFailedMessage));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartSendAllDataToServer()
        {
            try
            {
                ClassroomTestHWBRecTool.m_CTHWBRTool.SendCurrentDataToServer();
                base.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(this.OnSendingDataToServer));
                while (true)
                {
                    Thread.Sleep(3000);
                    if (ClassroomTestHWBRecTool.m_CTHWBRTool.m_canuploadresult)
                    {
                        break;
                    }
                    Console.WriteLine("正在等待壁报数据传送到服务器...");
                }
                // A failed answer upload shows the alert, but the steps after it still run.
                if (!ClassroomTestHWBRecTool.m_CTHWBRTool.SendAnsToServer(this.TopUploadsList))
                    this.ShowSaveFailedAlert();
                // The UI updates run in this order on the dispatcher, with m_delayTimer started
                // between them.
                base.Dispatcher.Invoke(new Action(this.OnAnswersSentToServer));
                this.m_delayTimer.Start();
                base.Dispatcher.Invoke(new Action(this.UpdateAfterAnswersSent));
                base.Dispatcher.Invoke(new ThreadStart(this.OnSendAllDataFinished), new object[0]);
            }
            catch (Exception ex)
            {
                // Logs the message and stack trace, then tries to show the failure state. Errors
                // from that last Invoke are swallowed, because an unhandled exception on a thread
                // would end the process.
                InfoLog.write("StartSendAllDataToServer:等待壁报数据传送到服务器，出错!错误信息:" + ex.Message + "\r\n錯誤詳情:" + ex.StackTrace, true);
                try
                {
                    base.Dispatcher.Invoke(new ThreadStart(this.OnSendAllDataFailed), new object[0]);
                }
                catch (Exception)
                {
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowManyQuestionStaticWindow(ClassAnswerInfo classAnswerInfo)
        {
            ClassTestMainWindow.ManyQuestionStatisticsState state = new ClassTestMainWindow.ManyQuestionStatisticsState();
            state.Owner = this;
            this.bShowManyQues = true;
            string s = "";
            state.Gzip = "";
            lock (this.obj)
            {
                // The JSON is trimmed, base64-encoded and then gzip-compressed, under the same
                // lock that UploadAnswers uses for its empty statistics broadcast.
                s = StaticFunctionHelper.strTobase64(this.SendJsonDataAcdQue(classAnswerInfo).Trim());
                state.Gzip = StaticFunctionHelper.GZipCompressString(s);
            }
            // ClearCode_64 runs before the new compressed payload is sent to both topics.
            MQTTTool.m_staticmqtttool.ClearCode_64();
            MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/SD", JsonTool.m_staticjsontool.SendStatisticsInfos(state.Gzip));
            MQTTTool.m_staticmqtttool.SendMsgToTopic("cmd/Output/TE", JsonTool.m_staticjsontool.SendStatisticsInfos(state.Gzip));
            // ShowStatistics runs on the UI thread, so this method can be called from a worker
            // thread.
            base.Dispatcher.Invoke(new Action(state.ShowStatistics));
        }
    }
}
