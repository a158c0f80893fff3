/*
 * Drives the sub-question window of an in-class test: hiding it, filling its student panel from an
 * explanation message, and handling the common button and the reset button. The common button's
 * behaviour depends on m_anstype, which picks one of three modes; two of them flip a flag so that
 * clicks alternate between starting and closing a round. Each change of round is broadcast by
 * sending the same JsonTool payload to three MQTT topics in turn. Hiding and resetting both end
 * with ResetData and ClickQuestion(0), and reset first closes picture collection and the
 * sub-question on all three topics before going back to the class test main window.
 */
using System.Windows;
using System.Drawing.Imaging;
using System;
using System.Linq;
using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using System.Text.RegularExpressions;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using MahApps.Metro.Controls;
using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>
    /// SubQuestionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SubQuestionWindow : Window
    {
        /// <summary>
        /// 隐藏窗体
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // Windows opened from this one are closed first, and only when they are currently
                // visible.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();

                if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.Visibility == Visibility.Visible)
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.HideWindow();

                this.Visibility = Visibility.Hidden;

                // ResetData runs after the window is hidden, so the next time it is shown it
                // starts from the cleared state.
                ResetData();

                // ClickQuestion is given 0 here, the same call OnClick_Resetbtn makes when it ends
                // the question.
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers of HideWindow never see them.
                InfoLog.write("隐藏答题窗口出错," + ex.Message, true);
            }
        }

        #region 发送笔迹集
        /// <summary>
        /// 接受讲解信息
        /// </summary>
        /// <param name="json"></param>
        public void ReceivedExplainInfo(string json)
        {
            try
            {
                // Messages that arrive while the window is hidden are ignored, and the panel and
                // lists keep their previous contents.
                if (this.Visibility == System.Windows.Visibility.Hidden) //隐藏
                    return;
                // Clearing goes through the panel's dispatcher, so it also works when the message
                // arrives on a thread other than the UI thread. Invoke blocks until the clear is
                // done.
                m_stupanel.Dispatcher.Invoke(new Action(delegate { m_stupanel.Children.Clear();  }));
                // All six lists kept by the explain window are emptied before any new student is
                // read, so no entry from an earlier explanation remains.
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ItemNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuUserList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicIDList.Clear();
                // The root must hold an array under this key. If the key is missing the indexer
                // yields null, ToArray throws, and the method ends in the catch below with the
                // panel already cleared.
                var objs = Newtonsoft.Json.Linq.JObject.Parse(json)[_no.no_ins("158022")].ToArray();
                foreach (var item in objs)
                    
                {
                    // Each array element is parsed again from its text as an object. An element
                    // that is not a JSON object throws and stops the loop.
                    var stuobjs = Newtonsoft.Json.Linq.JObject.Parse(item.ToString());
                    string user = stuobjs[_no.no_ins("73618")].ToString();
                    string stuname = stuobjs[_no.no_ins("2370")].ToString();
                    // The nested field is kept as text and parsed once for each value read from it
                    // below.
                    string problist = stuobjs[_no.no_ins("157502")].ToString();
                    string sumscore = Newtonsoft.Json.Linq.JObject.Parse(problist)[_no.no_ins("157520")].ToString();
                    string picid = Newtonsoft.Json.Linq.JObject.Parse(problist)[_no.no_ins("157548")].ToString();
                    string pic = Newtonsoft.Json.Linq.JObject.Parse(problist)[_no.no_ins("138874")].ToString();

                    // Each student becomes an ExplainStudentItem owned by this window. It reaches
                    // the panel only through its own UpdatestupanelEvent.
                    ExplainStudentItem l = new ExplainStudentItem();
                    l.Owner = this;
                    l.user = user;
                    l.name = stuname;
                    l.picture_id = picid;
                    l.picName = pic;   

                    // Invoke, not BeginInvoke, so each student is added to the panel before the
                    // loop moves to the next entry. The panel clear above also uses Invoke on
                    // the same dispatcher, so it runs before these additions.
                    m_stupanel.Dispatcher.Invoke(new Action(l.UpdatestupanelEvent));  
                };

                // Reading the pictures is queued with BeginInvoke on the main window's dispatcher,
                // so this method does not wait for it to run.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //读取图片
                    ClientMQTTManageNetWorkManageTool.m_staticclientmqttmanagenetworkmanagetool.ReadPicMsgWebClient(_no.no_ins("157512"));
                }));

            }
            catch (Exception ex)
            {
                // Any parse or lookup failure is logged here, and the students added before it
                // stay on the panel.
                InfoLog.write("接受讲解信息出现异常," + ex.Message, true);
            }
        }

        /// <summary>
        /// 两个账号比较
        /// </summary>
        private bool CompareUserName(string name1, string name2)
        {
            try
            {
                // An empty name on either side counts as no match, even when both names are empty.
                if (name1 == "")
                {
                    return false;
                }
                if (name2 == "")
                {
                    return false;
                }
                // Each name is reduced to the text before its first separator; a name without the
                // separator is used whole. For example, with separator S, "abS12" and "abS34" both
                // become "ab" and match. If the split yields only one piece, the string stays
                // empty.
                string str_1 = "";
                string str_2 = "";
                if (name1.IndexOf(_no.no_ins("128380")) != -1)
                {
                    // Regex.Split treats the separator as a regular expression pattern, while
                    // IndexOf above searches for it as plain text.
                    string[] sArray = Regex.Split(name1, _no.no_ins("128380"));
                    if (sArray.Length > 1)
                    {
                        str_1 = sArray[0];
                    }
                }
                else
                {
                    str_1 = name1;
                }

                if (name2.IndexOf(_no.no_ins("128380")) != -1)
                {
                    string[] sArray2 = Regex.Split(name2, _no.no_ins("128380"));
                    if (sArray2.Length > 1)
                    {
                        str_2 = sArray2[0];
                    }
                }
                else
                {
                    str_2 = name2;
                }

                // Two empty prefixes compare equal, so two names that both begin with the
                // separator match.
                if (str_1 == str_2)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // An exception counts as no match, so callers only ever get true or false.
                InfoLog.write("用户名称对比出现异常," + ex.Message + "\r\n" + ex.StackTrace, true);
                return false;
            }
        }
        #endregion
        #region 点击事件

        /// <summary>
        /// 点击抢答按钮
        /// </summary>
        private void OnClick_CommonBtn(Object sender,RoutedEventArgs e)
        {
            try
            {
                // The send time is stamped on every click before any mode is checked, including
                // clicks that end in an alert or a cancelled dialog.
                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                // Any m_anstype value other than the three tested here does nothing beyond the
                // timestamp.
                if (m_anstype == _no.no_ins("113096"))
                {
                    // The flag is flipped before it is tested, so clicks alternate: true after the
                    // flip starts a round and false closes it.
                    m_isfirstanswer = !m_isfirstanswer;
                    if (m_isfirstanswer)
                    {
                        // Starting clears both state flags, hides the name, time, answer and
                        // appraise areas and the question image, and disables reset until the
                        // round is closed.
                        BHavedQD = false;
                        m_answersed = false;
                        m_commonbtn.Content = _no.no_ins("91408");
                        m_namegrid.Visibility = Visibility.Collapsed;
                        m_timegrid.Visibility = Visibility.Collapsed;
                        m_answergrid.Visibility = Visibility.Collapsed;
                        Panel_Appraise.Visibility = Visibility.Collapsed;
                        m_stunamelab.Visibility = Visibility.Visible;
                        m_stunamelab.Text = _no.no_ins("157826");
                        m_questionimage.Source = null;
                        m_showquestionbtn.Visibility = Visibility.Collapsed;
                        m_Resetbtn.IsEnabled = false;
                        // The first child of sp_borswer is cast to DSCEFControl and shown. A child
                        // of another type throws here and the click ends in the catch below.
                        DSCEFControl borser = (DSCEFControl)sp_borswer.Children[0];
                        if (borser !=null)
                            borser.Visibility = Visibility.Visible;
                        m_testquestionGrid.Visibility = Visibility.Hidden;
                        m_showquestionbtn.Content = _no.no_ins("168948");
                        //修改为抢答
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16624"), JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("73540"), JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16580"), JsonTool.m_staticjsontool.SendFirstAnswerRequire(null));
                        // ClearCode19_22_28_21 is called only after the start request has gone to
                        // all three topics.
                        MQTTTool.m_staticmqtttool.ClearCode19_22_28_21();
                    }
                    else
                    {        
                        // Closing sets m_answersed, shows the show-question button and re-enables
                        // reset, then sends the close request to the same three topics in the same
                        // order. BHavedQD is left as it is.
                        m_answersed = true;
                        m_commonbtn.Content = _no.no_ins("90892");
                        m_namegrid.Visibility = Visibility.Collapsed;
                        m_timegrid.Visibility = Visibility.Collapsed;
                        m_answergrid.Visibility = Visibility.Collapsed;
                        Panel_Appraise.Visibility = Visibility.Collapsed;
                        m_stunamelab.Visibility = Visibility.Visible;
                        m_stunamelab.Text = _no.no_ins("158100");
                        m_showquestionbtn.Visibility = Visibility.Visible;
                        m_Resetbtn.IsEnabled = true;

                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16624"), JsonTool.m_staticjsontool.CloseAnswerDoneRequire(null));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("73540"), JsonTool.m_staticjsontool.CloseAnswerDoneRequire(null));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16580"), JsonTool.m_staticjsontool.CloseAnswerDoneRequire(null));
                    }

                }
                else if (m_anstype == _no.no_ins("155224"))
                {
                    // Random mode uses its own flag and alternates in the same way: true starts
                    // the picking timer and false stops it on the current name.
                    m_israndomanswer = !m_israndomanswer;
                    if (m_israndomanswer)
                    {
                        // The online count is read right after the list request is sent, so it may
                        // not yet reflect a reply to that request.
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("73394"), JsonTool.m_staticjsontool.SendStuListRequire());  
                        // With no online student a modal alert is shown, the flag is put back to
                        // false and the timer stopped, so the next click tries to start again.
                        if(SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                        {
                            DsAlertWindow alertwindow = new DsAlertWindow(_no.no_ins("7580"), _no.no_ins("158112"), _no.no_ins("7668"));
                            ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                            alertwindow.ShowDialog();
                            m_israndomanswer = false;
                            m_randomTimer.Enabled = false;
                            return;
                        }
                        bHavedSJD = false;
                        DSCEFControl borser = (DSCEFControl)sp_borswer.Children[0];
                        if (borser != null)
                            borser.Visibility = Visibility.Visible;
                        m_showquestionbtn.Visibility =Visibility.Collapsed;
                        m_Resetbtn.IsEnabled = false;
                        // The timer is enabled only here. It is disabled when the round stops or
                        // when no student is online.
                        m_randomTimer.Enabled = true;

                        m_stunameborder.Visibility = Visibility.Visible;
                        m_questionimage.Source = null;
                        m_commonbtn.Content = _no.no_ins("157842");
                        m_testquestionGrid.Visibility = Visibility.Hidden;
                        m_testquestionGrid1.Visibility = Visibility.Visible;
                        m_showquestionbtn.Content = _no.no_ins("168948");

                        //随机点名
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16624"), JsonTool.m_staticjsontool.StartRandomAnswer(false,null,null)); 
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16580"), JsonTool.m_staticjsontool.StartRandomAnswer(false,null,null)); 
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("73540"), JsonTool.m_staticjsontool.StartRandomAnswer(false,null,null)); 
                        // Cached messages are cleared only after the start request has gone to all
                        // three topics.
                        MQTTTool.m_staticmqtttool.ClearCode997_18_22_28_47();      
                    }
                    else
                    {

                        // The timer is stopped before the label is read, so the name sent is the
                        // last one it showed.
                        m_randomTimer.Enabled = false;
                        m_commonbtn.Content = _no.no_ins("91654");
                        m_showquestionbtn.Visibility = Visibility.Visible;
                        m_Resetbtn.IsEnabled = true;   
                        DSCEFControl borser = (DSCEFControl)sp_borswer.Children[0];
                       
                        // When the label is empty the request goes to a single topic. Otherwise
                        // the same request, carrying m_randomuser and the label text, goes to all
                        // three.
                        if (m_stunamelab.Text.ToString().Equals(""))
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16580"), JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser,m_stunamelab.Text.ToString(),null)); 
                        }
                        else
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16624"), JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser,m_stunamelab.Text.ToString(),null)); 
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("73540"), JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser,m_stunamelab.Text.ToString(),null)); 
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16580"), JsonTool.m_staticjsontool.SendRandomStuRequire(m_randomuser,m_stunamelab.Text.ToString(),null)); 
                        }
                    }

                }
                else if (m_anstype == _no.no_ins("155234"))
                {
                    // The student list is requested, then the selection window is filled and shown
                    // modally. Nothing more happens unless it was closed with its confirm button.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("73394"), JsonTool.m_staticjsontool.SendStuListRequire());  
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.SetData();
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.ShowDialog();

                    if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.ClickSureBtn)
                    {
                        // m_answertime is increased before sending, so each confirmed call carries
                        // a new count; from 2, all three sends carry 3.
                        m_answertime++;
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16624"), JsonTool.m_staticjsontool.SendCallNameRequire(m_answertime, ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16580"), JsonTool.m_staticjsontool.SendCallNameRequire(m_answertime, ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("73540"), JsonTool.m_staticjsontool.SendCallNameRequire(m_answertime, ManageWindows.m_staticmanagewindows.m_selectstudentswindow.UserName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in any mode are logged here, and the flags and controls keep whatever
                // state they had reached.
                InfoLog.write("点击抢答按钮出现异常," + ex.Message, true);
            }



        }
        /// <summary>
        /// 恢复此页面改变的内容
        /// </summary>
        private void OnClick_Resetbtn(Object sender,RoutedEventArgs e)
        {
            try
            {
                // A null sender, as when the method is called from code, skips the confirmation
                // and resets at once. A real click asks first.
                bool bIsSure = true;
                if(sender != null)
                {
                    DsConfirmWindow confirmwindow = new DsConfirmWindow(_no.no_ins("187636"), _no.no_ins("7580"), "");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = confirmwindow;
                    confirmwindow.ShowDialog();
                    // If the dialog is not confirmed, nothing below runs and the window stays as
                    // it was.
                    bIsSure = confirmwindow.Sure;
                }
             
                if (bIsSure)
                {
                    // Reset is disabled during the teardown and enabled again at the end, or in
                    // the catch if a step throws.
                    m_Resetbtn.IsEnabled = false;
                    // The timer window is closed by calling its close-button handler with null
                    // arguments.
                    ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                    // The pen answer is ended only when the classroom is flagged as a robot pen
                    // classroom.
                    if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                    }
                    // Picture collection is closed on all three topics before the sub-question
                    // itself is closed on them.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16624"), JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("73540"), JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16580"), JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16624"), JsonTool.m_staticjsontool.CloseSubRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("73540"), JsonTool.m_staticjsontool.CloseSubRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(_no.no_ins("16580"), JsonTool.m_staticjsontool.CloseSubRequire(true));
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    // Restore messages are cleared only after every close request has been sent
                    // and ClickQuestion(0) has run.
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                    ResetData();
                    ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                    CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendEndClassTest();
                    // The class test main window is shown, filled, activated and its browser view
                    // reset before this window hides itself.
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Show();
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.SetData();
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Activate();
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.ResetCEF("");                   
                    m_Resetbtn.IsEnabled = true;
                    this.Visibility = Visibility.Hidden;
                }



            }
            catch (Exception ex)
            {
                // Reset is enabled again even when a step fails, so the user can retry.
                m_Resetbtn.IsEnabled = true;
                InfoLog.write("恢复操作窗口，更改内容出现异常," + ex.Message, true);
            }
        }
        #endregion
    }
}
