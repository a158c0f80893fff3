/*
 * Turns messages from the message broker into screen changes for a classroom question window. Two
 * handlers branch first on the window's answer type (photo, text, choice or random roll call) and
 * then on the message code. They fill m_stupanel with one item per answer and rewrite the header
 * panels. Photo and text answers store m_stupicname and m_resoponstime, which MQTTBordSaveHasCome
 * later reads to match a whiteboard-save reply, forward the time and load the image. ClosedWindow
 * hides the window and resets its shared state, and IsResponderPictrue records submissions by Mac
 * under a lock before redrawing the sorted student list and counters.
 */
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>
    /// SubQuestionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SubQuestionWindow : Window
    {
        /// <summary>
        /// Only the choice and random answer types are handled here; any other type, or a code not
        /// matching its branch, leaves the window untouched.
        /// </summary>
        private void MQTTTool_OnMQTTMsgHasCome(string topic, string code, string json)
        {
            if (this.m_anstype == InteractionAnswerType.QUESTION_ANSWER_TYPE_CHOICE)
            {
                if (code.Equals("QUESTIONANSWER"))
                {
                    //试做对应的json处理界面绘制
                    m_answersed = false;
                    m_namegrid.Visibility = Visibility.Collapsed;
                    m_timegrid.Visibility = Visibility.Collapsed;
                    m_answergrid.Visibility = Visibility.Collapsed;
                    Panel_Appraise.Visibility = Visibility.Collapsed;
                    m_stunamelab.Visibility = Visibility.Visible;
                    m_stunamelab.Text = "默认选项";
                    // Clearing the image keeps a picture from an earlier answer from staying on
                    // screen under the default label.
                    m_questionimage.Source = null;
                    m_commonbtn.Content = "一键评价";
                }
                else if (code.Equals("SELECT_CHOICE_OPTION"))
                {
                    //试做选择题答案处理这里是选择题电子班牌直接把流发过来的情况
                    m_namegrid.Visibility = Visibility.Collapsed;
                    m_timegrid.Visibility = Visibility.Collapsed;
                    m_answergrid.Visibility = Visibility.Collapsed;

                    Panel_Appraise.Visibility = Visibility.Collapsed;
                    m_stunamelab.Visibility = Visibility.Visible;
                    m_stunamelab.Text = "显示答案";
                    m_answersed = true;
                    m_commonbtn.Content = "隐藏答案";
                }
            }
            else if (this.m_anstype == InteractionAnswerType.QUESTION_ANSWER_TYPE_RANDOM)
            {
                if (code.Equals("RESPONDERRANDOM_STU_LIST"))
                {
                    //获取学生列表
                    m_randomTimer.Enabled = true;
                    m_showquestionbtn.Visibility = Visibility.Collapsed;
                    // Reset stays disabled while a roll call is pending and is re-enabled when the
                    // chosen student's name arrives.
                    m_Resetbtn.IsEnabled = false;
                    m_stunameborder.Visibility = Visibility.Visible;
                    m_questionimage.Source = null;
                    m_commonbtn.Content = "随机点名";
                    m_israndomanswer = true;
                    // Requests the student list on the teacher topic; this request is sent every
                    // time the list code arrives.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTServerAddress.Topic02TeacherSystem, JsonTool.m_staticjsontool.SendStuListRequire());
                }
                else if (code.Equals("RESPONDERRANDOM_ANSWER"))
                {
                    m_randomTimer.Enabled = false;
                    // Requires json to be an object with a RANDOM_STU field; there is no try block
                    // in this method.
                    m_stunamelab.Text = JObject.Parse(json)["RANDOM_STU"].ToString();
                    m_commonbtn.Content = "结束点名";
                    m_israndomanswer = false;
                    m_showquestionbtn.Visibility = Visibility.Visible;
                    m_Resetbtn.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// 接受回复
        /// </summary>
        private void mqMQTTMsgHasCome(string topic, string code, string json)

        {
            // While bHavedSJD is true, every answer reply is ignored.
            if (bHavedSJD == false)
            {
                try
                {

                    // Both the code and the window's answer type must match, so a PHOTOANSWER
                    // received while the window is in another mode falls through to the later
                    // branches and matches none of them.
                    if (code.Equals("PHOTOANSWER") && this.m_anstype == InteractionAnswerType.QUESTION_ANSWER_TYPE_PHOTO)
                    {

                        {
                            // Each field re-parses the whole json string; the payload must carry
                            // AnswerLoginName, AnswerStuName, a numeric AnswerTime and a
                            // StuPictureID object with id and path.
                            string user = JObject.Parse(json)["AnswerLoginName"].ToString();

                            string name = JObject.Parse(json)["AnswerStuName"].ToString();

                            double ResoponsTime = Convert.ToDouble(JObject.Parse(json)["AnswerTime"].ToString());

                            JToken picture = JObject.Parse(json)["StuPictureID"];
                            string picture_id = picture["id"].ToString();
                            // No separator is added, so the upload path must end with one or path
                            // must begin with one: for example, "C:/up/" plus "a/b.png" gives
                            // "C:/up/a/b.png".
                            string bitmapString = SysInfoData.m_staticsysinfodata.m_sysuploadpath + picture["path"];


                            //每次有图片进来也顺便记录回答问题总个数
                            CountRespondAnwserNumber();

                            //在界面线程中加载新人新来的
                            m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new AddItem(delegate
                            {

                                StuPictrueItem p = new StuPictrueItem();
                                // The right margin m_rowlength sets the spacing between items in
                                // the row.
                                p.Margin = new Thickness(p.Margin.Left, p.Margin.Top, this.m_rowlength, p.Margin.Bottom);

                                // Online, the image is loaded from a URI built from the path;
                                // offline, it is read through the local path helper.
                                if (!SystemConfigInfo.s_IsOffline)
                                {
                                    p.Picture = new BitmapImage(new Uri(bitmapString));
                                }
                                else
                                {
                                    p.Picture = StaticFunctionHelper.GetBitmapImageFromPath(bitmapString);
                                }


                                // The content joins the picture id and the answer type with "--",
                                // for example "--42--QUESTION_ANSWER_TYPE_PHOTO" for id 42.
                                p.CheckItem.Content = "--" + picture_id + "--" + m_anstype;
                                p.StuUser = user;
                                p.StuName = name;
                                p.StuPic = picture;
                                // Every new item subscribes to the same click handler.
                                p.CheckItem.Click += OnClick_CheckItem;
                                m_stupanel.Children.Add(p);
                                // Adding an unselected item clears m_checkbox so it does not stay
                                // checked.
                                m_checkbox.IsChecked = false;

                            }));



                            m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new AddItem(delegate
                            {

                                try
                                {
                                    m_namegrid.Visibility = Visibility.Visible;
                                    m_timegrid.Visibility = Visibility.Visible;
                                    if (SystemConfigInfo.s_IsOffline == false)
                                    {
                                        // The appraisal panel is shown only when the system is
                                        // online.
                                        this.Panel_Appraise.Visibility = Visibility.Visible;
                                    }
                                    m_answergrid.Visibility = Visibility.Collapsed;
                                    m_stunamelab.Visibility = Visibility.Collapsed;
                                    m_stunamelab.Text = name;
                                    m_nametextblock.Text = name;
                                    // "0.0" keeps one decimal: 12.34 seconds shows as "12.3秒".
                                    m_timetextblock.Text = ResoponsTime.ToString("0.0") + "秒";
                                    // Stores the picture id (the same value as picture_id) and the
                                    // response time of the latest responder; MQTTBordSaveHasCome
                                    // drops any save reply whose id differs from m_stupicname.
                                    m_stupicname = JObject.Parse(picture.ToString())["id"].ToString();
                                    m_resoponstime = ResoponsTime;
                                    m_questionimage.Source = null;
                                    // The first child of sp_borswer must exist; if it is not a
                                    // DSCEFControl, the as-cast yields null and nothing is hidden.
                                    DSCEFControl browser = sp_borswer.Children[0] as DSCEFControl;
                                    if (browser != null)
                                    {
                                        browser.Visibility = Visibility.Hidden;
                                    }

                                    m_showquestionbtn.Visibility = Visibility.Visible;
                                    m_Resetbtn.IsEnabled = true;
                                    m_commonbtn.Content = "隐藏答案";
                                }
                                catch (Exception ee)
                                {
                                    InfoLog.write("进触发么回答问题Wdow  text set:" + ee.Message + "-----------" + ee.StackTrace, true);
                                }
                            }));
                        }
                    }


                    else if (code.Equals("RESPONDERRANDOM_ANSWER") && this.m_anstype == InteractionAnswerType.QUESTION_ANSWER_TYPE_RANDOM)
                    {
                        // The random branch shows the browser again, which the photo branch had
                        // hidden.
                        DSCEFControl browser = sp_borswer.Children[0] as DSCEFControl;
                        if (browser != null)
                        {
                            browser.Visibility = Visibility.Visible;
                        }
                        string name = JObject.Parse(json)["RANDOM_STU"].ToString();
                        string user = JObject.Parse(json)["user"].ToString();
                        // The chosen student's login name is kept in m_naduser; json must carry
                        // both RANDOM_STU and user.
                        m_naduser = user;
                        m_stunamelab.Text = name;
                        // Only when m_isshowquestion is true is the layout reduced to the
                        // roll-call view; otherwise only the name label changes.
                        if (m_isshowquestion == true)
                        {
                            //只显示正在点名
                            m_timegrid.Visibility = Visibility.Hidden;
                            Panel_Appraise.Visibility = Visibility.Hidden;
                            m_answergrid.Visibility = Visibility.Hidden;
                            m_stunameborder.Visibility = Visibility.Visible;
                            m_showquestionbtn.Visibility = Visibility.Hidden;
                            m_commonbtn.Content = "结束点名";
                        }
                        // Clears m_israndomanswer, matching the RESPONDERRANDOM_ANSWER branch of
                        // the other handler, and allows reset again.
                        m_israndomanswer = false;
                        m_Resetbtn.IsEnabled = true;

                    }

                    else if (code.Equals("SELECT_CHOICE_OPTION") && this.m_anstype == InteractionAnswerType.QUESTION_ANSWER_TYPE_CHOICE)
                    {
                        String selectItem = JObject.Parse(json)["SELECT_OPTION"].ToString();
                        String choiceAnswer = JObject.Parse(json)["ANSWER_OPTION"].ToString();
                        String user = JObject.Parse(json)["USER_LOGIN_NAME"].ToString();
                        String name = JObject.Parse(json)["USER_NAME"].ToString();
                        bool ChoineResut = false;
                        // An answer is correct only if the two strings are exactly equal, so "AC"
                        // against "CA" counts as wrong; a correct answer is counted through the
                        // overload taking true.
                        if (choiceAnswer == selectItem)
                        {
                            ChoineResut = true;
                            CountRespondAnwserNumber(true);
                        }
                        else
                        {
                            CountRespondAnwserNumber();
                        }

                        m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new AddItem(delegate
                        {
                            StuPictrueItem p = new StuPictrueItem();

                            p.Margin = new Thickness(p.Margin.Left, p.Margin.Top, this.m_rowlength, 0);

                            // Choice items hide the picture area and show the choice area instead.
                            p.Sp_pic.Visibility = Visibility.Hidden;
                            p.Sp_chioce.Visibility = Visibility.Visible;


                            // Unlike photo items, the content starts with the value derived from
                            // the login name, followed by the selected option and the answer type,
                            // joined by "--".
                            p.CheckItem.Content = new CoreAngleClientS().GetClientSillString(user) + "--" + selectItem + "--" + m_anstype;

                            p.StuUser = user;
                            p.StuName = name;
                            // Choice answers have no picture, so StuPic is null; ChoiceSelect
                            // receives the correct option, not the student's selection.
                            p.StuPic = null;
                            // The item is marked with the result of the comparison above.
                            p.Check.CheckResult(ChoineResut);
                            p.ChoiceSelect = choiceAnswer;
                            p.CheckItem.Click += OnClick_CheckItem;
                            m_stupanel.Children.Add(p);
                            m_checkbox.IsChecked = false;
                        }));
                        m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new AddItem(delegate
                        {
                            m_namegrid.Visibility = Visibility.Visible;
                            m_timegrid.Visibility = Visibility.Hidden;

                            m_answergrid.Visibility = Visibility.Hidden;
                            m_questionimage.Source = null;
                            Panel_Appraise.Visibility = Visibility.Hidden;
                            m_stunamelab.Visibility = Visibility.Hidden;
                            m_stunamelab.Text = name;
                            m_nametextblock.Text = name;
                            // In choice mode the time text block shows the selected option instead
                            // of a response time.
                            m_timetextblock.Text = selectItem;
                            m_showquestionbtn.Visibility = Visibility.Visible;
                            m_Resetbtn.IsEnabled = true;
                        }));
                    }
                    else if (code.Equals("QUESTIONANSWER") && this.m_anstype == InteractionAnswerType.QUESTION_ANSWER_TYPE_TEXT)
                    {
                        // Text answers use the same payload fields as photo answers and are
                        // counted the same way.
                        double ResoponsTime = Convert.ToDouble(JObject.Parse(json)["AnswerTime"].ToString());
                        string user = JObject.Parse(json)["AnswerLoginName"].ToString();

                        string name = JObject.Parse(json)["AnswerStuName"].ToString();


                        JToken picture = JObject.Parse(json)["StuPictureID"];
                        string picture_id = picture["id"].ToString();
                        string bitmapString = SysInfoData.m_staticsysinfodata.m_sysuploadpath + picture["path"];

                        //每次有图片进来也顺便记录回答问题总个数
                        CountRespondAnwserNumber();

                        m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new AddItem(delegate
                        {
                            StuPictrueItem p = new StuPictrueItem();
                            // Unlike photo items, text items drop their top and bottom margins.
                            p.Margin = new Thickness(p.Margin.Left, 0, this.m_rowlength, 0);
                            //图片的获取有两种方式
                            if (!SystemConfigInfo.s_IsOffline)
                            {
                                p.Picture = new BitmapImage(new Uri(bitmapString));
                            }
                            else
                            {
                                p.Picture = StaticFunctionHelper.GetBitmapImageFromPath(bitmapString);
                            }
                            p.CheckItem.Content = new CoreAngleClientS().GetClientSillString(user) + "--" + picture_id + "--" + m_anstype;
                            p.StuUser = user;
                            p.StuName = name;
                            p.StuPic = picture;
                            p.CheckItem.Click += OnClick_CheckItem;
                            m_stupanel.Children.Add(p);
                            m_checkbox.IsChecked = false;
                        }));
                        m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new AddItem(delegate
                        {
                            try
                            {
                                m_namegrid.Visibility = Visibility.Visible;
                                m_timegrid.Visibility = Visibility.Visible;
                                if (SystemConfigInfo.s_IsOffline == false)
                                {
                                    this.Panel_Appraise.Visibility = Visibility.Visible;
                                }
                                // The answer grid is shown for text answers, while the photo
                                // branch collapses it.
                                m_answergrid.Visibility = Visibility.Visible;
                                m_stunamelab.Visibility = Visibility.Hidden;
                                m_stunamelab.Text = name;
                                m_nametextblock.Text = name;
                                m_timetextblock.Text = ResoponsTime.ToString("0.0") + "秒";
                                m_stupicname = JObject.Parse(picture.ToString())["id"].ToString();
                                m_resoponstime = ResoponsTime;
                            }
                            catch (Exception ee)
                            {
                                // This catch logs only failures inside the screen update; parsing
                                // failures reach the outer catch.
                                InfoLog.write("文字回答回复提问Wdow  text set:" + ee.Message + "-----------" + ee.StackTrace);
                            }
                        }));
                    }
                }
                catch (Exception ee)
                {
                    // Any parsing or lookup failure in the branches above is logged and the
                    // message is dropped.
                    InfoLog.write("不重要 回复提问问题Wdow 解析回复数据异常:" + ee.Message + "-----" + ee.StackTrace);
                }
            }
        }


        /// <summary>
        /// 当弹出问题窗口的时候 如果网络异常走保存白板方法
        /// </summary>
        private void MQTTBordSaveHasCome(string json)
        {
            try
            {
                // Messages without a PictureID key are ignored without logging; the fields are
                // then read by parsing json again.
                JObject jb = JObject.Parse(json);
                if (jb.ContainsKey("PictureID"))
                {
                    string id = JObject.Parse(json)["PictureID"].ToString();
                    string picname = JObject.Parse(json)["id"].ToString();
                    // The reply must belong to the latest photo or text answer; a save reply for
                    // an earlier student is dropped before anything is sent.
                    if (picname != m_stupicname)
                    {
                        return;
                    }
                    // The same payload, with an empty last argument, goes to both the teacher
                    // topic and the platform topic.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTServerAddress.Topic02TeacherSystem, JsonTool.m_staticjsontool.SendTimeToTeacher(id, m_resoponstime, picname, ""));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTServerAddress.Topic05PlatSystem, JsonTool.m_staticjsontool.SendTimeToTeacher(id, m_resoponstime, picname, ""));
                    // If an image is already shown, the time is still forwarded but the picture is
                    // not loaded again.
                    if (m_questionimage.Source != null)
                    {
                        return;
                    }
                    string netbitmappath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;

                    // Reaching this check with an empty m_stupicname means the reply's id was
                    // empty too, since the two already matched.
                    if (m_stupicname == "")
                    {
                        return;
                    }
                    if (File.Exists(netbitmappath + "/" + m_stupicname))
                    {
                        m_questionimage.Source = WebUtil.WebpToImage(netbitmappath + "/" + m_stupicname);
                    }
                    else
                    {
                        // The alert is registered as m_alertwindow so that ClosedWindow can close
                        // it.
                        DsAlertWindow alertdialog = new DsAlertWindow("白板缓存路径", "保存白板图片失败", "请联系客户工程部");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = alertdialog;
                        alertdialog.Show();
                    }
                }
            }
            catch (Exception er)
            {
                InfoLog.write("回答问题参数解析失败:" + er.Message + "-----" + er.ToString());
            }
        }
        /// <summary>
        /// 处理窗口自己被关闭的情况
        /// </summary>
        private void ClosedWindow(bool isclose)
        {
            // A false argument leaves the window as it is.
            if (isclose)
            {
                if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                }
                if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.HideWindow();
                }
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                }

                // The window is hidden rather than closed. Its items, selection count, checkbox
                // and roll-call timer are reset before ResetData, so the next question starts
                // empty.
                this.Visibility = Visibility.Hidden;
                m_stupanel.Children.Clear();
                m_selectedcount = 0;
                m_countlab.Content = "（已选择0人）";
                m_checkbox.IsChecked = false;
                m_randomTimer.Enabled = false;
                ResetData();
                // The main window and the event manager are told that the question window has
                // gone.
                ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.QUESTION);
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
            }
        }


        /// <summary>
        /// 有新图片进来
        /// </summary>
        /// <param name="sMac"></param>
        public void IsResponderPictrue(string sMac, bool isautomatic = true)
        {
            try
            {
                // PenPaperobj5 makes calls from different threads run one at a time, so the lists
                // and counters below stay consistent.
                lock (PenPaperobj5)
                {
                    // With no students in the list, there is nothing to mark.
                    if (m_stuPictrueList.Count == 0 ) return;

                    bool ibool = false;
                    // Every entry with this Mac adds it to m_RBsubmitsum at most once and appends
                    // a SubmitPonitSum to m_sps on each call. m_keyValuePairs must contain the
                    // Mac; otherwise the lookup throws and the outer catch logs it.
                    for (int i = 0; i < m_stuPictureItemsList.Count; i++)
                    {
                        if (m_stuPictureItemsList[i].Mac == sMac)
                        {
                            ibool = true;
                            if (!m_RBsubmitsum.Exists(x => x == sMac))
                            {
                                m_RBsubmitsum.Add(sMac);
                            }
                            SubmitPonitSum sp;
                            sp.Mac = sMac;
                            sp.p = m_keyValuePairs[m_stuPictureItemsList[i].Mac].Count;
                            m_sps.Add(sp);
                        }
                    }
                    // A Mac not found among the picture items ends the call without changing
                    // anything.
                    if (!ibool)
                    {
                        return;
                    }
                    //计时器里面的时间
                    double time;
                    // Automatic calls take the timer window's total; otherwise the time is the
                    // elapsed time since sending, rounded to 0.1 s.
                    if (isautomatic)
                    {
                        time = ManageWindows.m_staticmanagewindows.m_timerWindow.m_sumtime;
                    }
                    else
                    {
                        //当前时间减去开始计时的时间
                        TimeSpan ts = DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime;
                        // Example: sent at 10:00:00 and called at 10:00:37.46 gives 37.5; during a
                        // countdown with m_sumtime 30, the check below lowers it to 30.
                        time = Math.Round(ts.TotalSeconds, 1);
                        //后续计时器时间不能超过计时时间
                        if (ManageWindows.m_staticmanagewindows.m_timerWindow.m_iscountdown && time > ManageWindows.m_staticmanagewindows.m_timerWindow.m_sumtime)
                        {
                            time = ManageWindows.m_staticmanagewindows.m_timerWindow.m_sumtime;
                        }
                    }
                    foreach (StudentSubInfo x in m_stuPictrueList)
                    {
                        // Only the first student with this Mac is updated. If that student has
                        // already submitted, the loop stops, so the time and the name suffix, such
                        // as "---37.5秒", are added only once.
                        if (x.Mac == sMac)
                        {
                            if (x.Submit)
                            {
                                break;
                            }
                            x.time = time;
                            x.Student_Name = x.Student_Name + "---" + time.ToString() + "秒";
                            break;
                        }
                    }
                    // Marks the student as submitted, then reorders the list with
                    // SortCompareSubmit before it is redrawn.
                    m_stuPictrueList.Find(stu => stu.Mac == sMac).Submit = true;
                    m_stuPictrueList.Sort(SortCompareSubmit);
                    foreach (StudentSubInfo x in m_stuPictrueList)
                    {
                        // Each student is passed to AddItem2 in sorted order with its new index;
                        // each Invoke waits for the UI thread before the next one.
                        m_stupanel.Dispatcher.Invoke(DispatcherPriority.Background, new AddItemDelegate2(AddItem2), x.Login_Name, x.Student_Name, x.Submit, m_stuPictrueList.IndexOf(x), x.Mac);
                    }
                    // The submitted count is the number of distinct Macs in m_RBsubmitsum. The
                    // overall total comes from the handwriting-board collection, while the
                    // not-submitted count subtracts from m_stuPictureItems.Count.
                    m_SubmissionTotal = m_RBsubmitsum.Count;
                    m_personprogress.Value = m_SubmissionTotal;
                    m_personblock.Text = "人数/总计：" + m_SubmissionTotal + "/" + NetTools.HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
                    m_Submittedtextblock.Text = "已提交：" + m_SubmissionTotal + "人";
                    m_NoSubmittedtextblock.Text = "未提交：" + (m_stuPictureItems.Count - m_SubmissionTotal) + "人";
                }
            }
            catch (Exception ee)
            {
                // Any failure inside the lock is logged with the flag set, and the list keeps
                // whatever changes were made before the failure.
                InfoLog.write("回答问题页面出现异常http未提交完整，使用socket:" + ee.Message, true);
            }
        }

    }
}
