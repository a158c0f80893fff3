/*
 * Runs the classroom-test window: it publishes a test to the server, announces it to students and
 * teachers over MQTT, and later collects papers and shows a statistics page in an embedded
 * browser. Publishing starts at OnClick_Determinebtn, either from the start button, from the
 * group-send window's callback, or from StartClassTest; it copies or cancels the test on the
 * server, publishes it, records a history entry and claims the main window's CurrntFun slot.
 * Collecting goes from OnClick_Closeansbtn to CollectPapers on a worker thread, which waits five
 * seconds and then loads m_statisticalPageURL through ResetCEF. Several paths give CurrntFun back
 * when it holds "测验", and methods that touch controls from other threads go through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using Newtonsoft.Json;
using System.Threading;
using System.Web;
using RalvaRia.ServerInterface;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Data;
//MessageBox才是win10App命名空间下的类
using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    public partial class ClassTestMainForm : CalteLor.BaseForm
    {
        /// <summary>
        /// Group-send state, set by the group-selection callback and read when the question message
        /// is built; ClearGroupInfo resets all three fields after each publish attempt.
        /// </summary>
        public bool m_isGroupSend = false;
        public List<string> m_GroupIds = null;
        public JArray m_GroupIdJarr = new JArray();

        /// <summary>
        /// Browser control hosted in panel_broswer; ResetCEF creates it lazily and creates it again
        /// whenever it has been disposed.
        /// </summary>
        CalteLor.UCCEFControl cef_lesson;

        public string m_function_type = "测验";//发布（传图）ID类型

        //当前页面内容 0-初始页面，1-已发布或已发布结果，2-已回收或已回收结果
        int m_selected_type = 0;
        public string m_classTestId = "";//发布（传图）ID
        /// <summary>
        /// Only the value 3 lets OnClick_Closeansbtn start CollectPapers and lets SetData clear
        /// answer state; ResetData puts it back to 3.
        /// </summary>
        int m_subject = 3;//测验
        QuestionTypeEnum questionType;//题目类型

        List<HeroInfo> m_heroInfolist = new List<HeroInfo>();

        #region//MQTT相关定义：1_数据模块_空间语义相关
        public string m_type = "";
        public string m_title = "";
        /// <summary>
        /// Question payload sent to students; CopyClassTest rewrites the old test ID inside it to
        /// the copied test's ID.
        /// </summary>
        public string m_classtestinfo_json = "";
        /// <summary>
        /// Page that OnClick_Resetbtn reloads into the browser when the test is redone.
        /// </summary>
        public string m_showPage = "";
        /// <summary>
        /// URL a newly created browser control starts on; callers set it before ResetCEF so a
        /// re-created control and a reused one show the same page.
        /// </summary>
        public string strURL = "";
        #endregion//1_数据模块_空间语义相关
        
        List<JToken> m_subpiclist = new List<JToken>();//需要纠错的题目数量对应的文件路径JToken列表
        
        //30002——回传作答、生成结果DT
        ClassAnswerInfo m_classAnswerInfo = new ClassAnswerInfo();

        /// <summary>
        /// Per-test answer state, emptied by SetData; CollectPapers sets
        /// m_IsAfterFirstUpoladAnswers once the five-second wait has passed.
        /// </summary>
        JArray stu_answer_json_jarray = new JArray();
        bool m_IsAfterFirstUpoladAnswers = false;
        List<TopUploadInfo> TopUploadsList = new List<TopUploadInfo>();
        /// <summary>
        /// Statistics page shown after collection; CopyClassTest swaps the old test ID in it for
        /// the new one.
        /// </summary>
        public string m_statisticalPageURL = "";
        
        public ClassTestMainForm()
        {
            InitializeComponent();
            
            // Load does the placement and first browser creation; Shown has an empty handler.
            Load += SetGroupForm_Load;
            Shown += SetGroupForm_Shown;
        }

        private void SetGroupForm_Shown(object sender, EventArgs e)
        {
        }

        private void SetGroupForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Registers this instance as the shared test form so other windows can reach it
                // through ManageWindows.
                ManageWindows.m_staticmanagewindows.m_classTestMainForm = this;                
                double totalWidth = System.Windows.Forms.SystemInformation.WorkingArea.Width;
                double totalHeight = System.Windows.Forms.SystemInformation.WorkingArea.Height;
                // Centers the form in the working area, e.g. a 1920-wide area and an 800-wide form
                // give x = (1920 - 800) / 2 = 560, before the window is maximized on the next
                // lines.
                int x = (int)((totalWidth - this.Width) / 2);
                int y = (int)((totalHeight - this.Height) / 2);
                this.Location = new System.Drawing.Point(x, y);
                this.WindowState = FormWindowState.Maximized;
                m_titleblock.Text = m_title;
                // Called with no URL, so the first control is created on strURL.
                ResetCEF();
            }
            catch (Exception ex)
            {
                InfoLog.write("载入互动授课课堂检测失败：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// When the control is missing or disposed, the url argument is not used and the new
        /// control opens strURL; otherwise the existing control navigates to url, so callers keep
        /// strURL and url equal to get the same page either way.
        /// </summary>
        public void ResetCEF(string url = "")
        {
            try
            {
                if (cef_lesson == null || cef_lesson.IsDispose())
                {
                    // Clears the panel first so a disposed browser is not left among its child
                    // controls.
                    panel_broswer.Controls.Clear();
                    cef_lesson = new CalteLor.UCCEFControl();
                    // Subscribes before the control is added, so the end of the first load also
                    // hides the wait window.
                    cef_lesson.OnLoadingStateChanged += Cef_lesson_OnLoadingStateChanged;
                    cef_lesson.strUrl = strURL;
                    cef_lesson.Dock = DockStyle.Fill;
                    panel_broswer.Controls.Add(cef_lesson);
                }
                else
                {
                    cef_lesson.LoadURL(url);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("打开页面失败：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Any wait window shown by ShowWaitWindow or CollectPapers is closed here once the page
        /// stops loading.
        /// </summary>
        private void Cef_lesson_OnLoadingStateChanged(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                // Invoke marshals the hide onto the form's thread, because this handler may be
                // raised on a browser thread.
                this.Invoke(new System.Threading.ThreadStart(() =>
                {
                    StaticFunctionHelper.HideWaitWindow();
                }));
            }
        }

        private void M_coursecefcontrol_OnLoadEnd(object browserControl, CefSharp.FrameLoadEndEventArgs frameLoadEndArgs)
        {
        }

        /// <summary>
        /// Closing the window also ends the test for every client: state is reset, a close-question
        /// message goes to the function, teacher and student topics, and cached MQTT messages are
        /// dropped.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            try
            {
                //重置状态
                ResetData();
                //结束做答，收卷指令（用于学生端更新状态）
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_fuction, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_tea, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_stu, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();//清空缓存消息

                // Gives back CurrntFun only when this test holds it, so another running function
                // keeps its claim.
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == "测验")
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                }
                this.Visible = false;
            }
            catch (Exception ex)
            {
                InfoLog.write("关闭互动授课课堂检测失败：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 重置状态
        /// </summary>
        private void ResetData()
        {
            try
            {
                //当前页面内容 0-初始页面，1-已发布或已发布结果，2-已回收或已回收结果
                m_titleblock.Text = m_title;
                m_startbtn.Enabled = true;
                m_selected_type = 0;                
                m_startbtn.Visible = true;
                m_closeansbtn.Visible = false;

                //清除已生成的题目信息
                m_classAnswerInfo.DisPose();
                m_resetbtn.Visible = false;
                m_closeansbtn.Visible = false;
                m_staticbtn.Visible = false;
                
                //清除30002——回传作答、生成结果信息
                TopUploadsList.Clear();
                m_classAnswerInfo.CorrectAns.Clear();
                m_classAnswerInfo.QuestionDataList.Clear();
                m_subpiclist.Clear();

                //功能执行完毕关闭
                if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == "测验")
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                }
                m_subject = 3;
            }
            catch (Exception ex)
            {
                InfoLog.write("重置状态失败：" + ex.Message, true);
            }
        }

        /// <summary>
        /// The end button takes the same path as the close picture.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            pictureBox1_Click(null, null);
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            try
            {
                this.Invoke(new Action(() =>
                {
                    //功能执行完毕关闭
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == "测验")
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                    }
                    ResetData();
                    this.Visible = false;
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("隐藏课堂检测窗口失败：" + ex.Message, true);
            }
        }

        /// <summary>
        /// With a single group whose ID is that fixed value, an alert is shown instead of the group
        /// picker.
        /// </summary>
        private void OnClick_GroupSendBtn(object sender, EventArgs e)
        {
            if (SysInfoData.m_staticsysinfodata.m_grouplist.Count == 1 && SysInfoData.m_staticsysinfodata.m_grouplist[0].GroupID == "11111111111111111111111111111111")
            {
                DsAlertWindow alert = new DsAlertWindow("提示", "暂无分组", "确定");
                ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                alert.ShowDialog();
            }
            else
            {
                // Removing each handler before adding it keeps exactly one subscription even if
                // the button is clicked several times.
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler += M_GroupSendWindow_SelectGroupStudentHandler;

                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler += M_GroupSendWindow_SelectGroupWindowCloseHandler;

                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SetData();
                // Topmost is set only while the modal picker is open and is turned off once
                // ShowDialog returns.
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Topmost = true;
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.ShowDialog();
                ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Topmost = false;
            }
        }

        /// <summary>
        /// 手机端选中的学生信息
        /// </summary>
        /// <param name="stulist"></param>
        private void M_GroupSendWindow_SelectGroupStudentHandler(List<StudentInfo> stulist, List<string> groupids)
        {
            // Both handlers detach themselves here, so each open of the picker produces at most
            // one callback.
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;

            m_isGroupSend = true;
            m_GroupIds = groupids;
            // The IDs are appended to m_GroupIdJarr, which goes into the question message and, for
            // 撤销测验, into the history entry.
            foreach(string one in groupids)
            {
                m_GroupIdJarr.Add(one);
            }
            // A non-null sender that is not "FUNC_126" takes the normal publish path and also
            // triggers SendStartClassTest.
            OnClick_Determinebtn(new object(), null);
            // Clears group state again because OnClick_Determinebtn returns early on several
            // alerts without reaching its own ClearGroupInfo.
            ClearGroupInfo();
        }

        /// <summary>
        /// Closing the picker without a choice only detaches the handlers, so no publish happens.
        /// </summary>
        private void M_GroupSendWindow_SelectGroupWindowCloseHandler()
        {
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;

        }
        
        /// <summary>
        /// 发布测验、取消发布测验按钮响应函数
        /// </summary>
        public void OnClick_Determinebtn(object sender, EventArgs e)
        {
            // The whole body runs through Invoke, so StartClassTest and the group callback can
            // call it from other threads and still show alerts and change buttons.
            this.Invoke(new Action(() =>
            {
                try
                {
                    //检查在线学生
                    if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                    {
                        DsAlertWindow alert = new DsAlertWindow("提示", "学生未全部登陆不能进行" + this.m_function_type + "！", "确定");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = alert;                   
                        alert.ShowDialog();
                        return;
                    }

                    // Only one interactive function can hold CurrntFun at a time. If another one
                    // is running, this method shows an alert and returns before the server
                    // publish and the history record below.
                    if (!ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals(""))
                    {
                        if (m_function_type == "测验")
                        {
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals("测验"))
                            {
                                DsAlertWindow alert = new DsAlertWindow("提示", "正在进行班级测验，请先结束", "确定");
                                ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                                alert.ShowDialog();
                            }
                            else
                            {
                                DsAlertWindow alert = new DsAlertWindow("提示", ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun + "正在进行，班级测验功能不可用", "确定");
                                ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                                alert.ShowDialog();
                            }
                        }
                        else if (m_function_type == "撤销测验")
                        {
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals("撤销测验"))
                            {
                                DsAlertWindow alert = new DsAlertWindow("提示", "正在进行选题，请先结束", "确定");
                                ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                                alert.ShowDialog();
                            }
                            else
                            {
                                DsAlertWindow alert = new DsAlertWindow("提示", ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun + "正在进行，选题功能不可用", "确定");
                                ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                                alert.ShowDialog();
                            }
                        }
                        return;
                    }

                    bool isXXDXOldType = false;
                    //兼容旧版FUNC_125支持新增试题，功能号为FUNC_126
                    if (sender != null && sender.ToString() == "FUNC_126")
                    {
                        isXXDXOldType = true;
                    }
                    
                    if (!isXXDXOldType)
                    {
                        //发布测验、取消发布测验
                        if (m_function_type == "测验")
                        {
                            // Copy failures are only logged, so PublishClassTest then posts
                            // whatever ID m_classTestId still holds.
                            CopyClassTest();
                        }
                        else if (m_function_type == "撤销测验")
                        {
                            CancelPublishClassTest();
                        }
                        // Publish is what decides success; on failure an alert is shown and
                        // nothing is recorded or claimed.
                        if (!PublishClassTest())
                        {
                            DsAlertWindow alert = new DsAlertWindow("提示", "班级" + this.m_function_type + "失败", "确定");
                            ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                            alert.ShowDialog();
                            return;
                        }
                    }
                    
                    // StartClassTest passes null, so an automatic publish does not send the start
                    // notice.
                    if (sender != null) //auto发布没通知consolelittle
                    {
                        CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendStartClassTest();
                    }

                    //测验
                    JObject nowjobject = new JObject();
                    if (m_function_type == "测验")
                    {
                        nowjobject["type"] = "5";//测验
                        nowjobject["id"] = m_classTestId;
                        // The title pads the counter to two digits, e.g. count 3 gives "测验03" and
                        // count 12 gives "测验12"; CopyClassTest used the same counter before it is
                        // increased here, so the copy's server name matches this title.
                        nowjobject["title"] = "测验" + SysInfoData.m_staticsysinfodata.m_ClassTest_Count.ToString().PadLeft(2, '0');
                        nowjobject["time"] = StaticFunctionHelper.GetCurrentTime();
                        SysInfoData.m_staticsysinfodata.m_ClassTest_Count++;
                        // The entry is stored as a string, so its content is fixed at this point
                        // and later changes to m_GroupIdJarr do not alter it.
                        SysInfoData.m_staticsysinfodata.m_classTest_json.Add(nowjobject.ToString());
                    }
                    else if (m_function_type == "撤销测验")
                    {
                        nowjobject["type"] = "11";//选题
                        nowjobject["id"] = m_classTestId;
                        nowjobject["title"] = "撤销测验" + SysInfoData.m_staticsysinfodata.m_SelectQuestion_Count.ToString().PadLeft(2, '0');
                        nowjobject["isGroup"] = m_isGroupSend ? 1 : 0;
                        nowjobject["groupids"] = m_GroupIdJarr;
                        nowjobject["time"] = StaticFunctionHelper.GetCurrentTime();
                        SysInfoData.m_staticsysinfodata.m_SelectQuestion_Count++;
                        SysInfoData.m_staticsysinfodata.m_selectQuestion_json.Add(nowjobject.ToString());
                    }

                    // CurrntFun was checked free above, so this function now claims it.
                    ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = m_function_type;

                    //主动打开辅助功能
                    ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                    //关闭提醒听讲
                    if (SysInfoData.m_staticsysinfodata.m_listencarefully == "1")
                    {
                        SysInfoData.m_staticsysinfodata.m_listencarefully = "0";
                        //主动关闭推送给学生的听讲提醒
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_all, JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_tea, JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_fuction, JsonTool.m_staticjsontool.SendListencarefullyToClass());
                        ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();
                    }
                    
                    m_startbtn.Visible = false;
                    m_groupsendbtn.Visible = false;
                    m_closeansbtn.Visible = true;
                    // The collect button takes the start button's place, e.g. (579, 8) from the
                    // layout; ShowStatisticalPage later moves the redo button to this same spot.
                    m_closeansbtn.Location = m_startbtn.Location;
                    // Send time recorded for other parts of the program to read.
                    SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                    //测验开始标记，会去静默拍照，所以记录日志
                    InfoLog.write("--------:正在推送课堂检测到学生，会进行屏幕拍照\r\n", true);

                    if (!isXXDXOldType)
                    {
                        // In group mode each selected group ID is its own topic and gets the
                        // message, then the student topic gets it with the ID list as the last
                        // argument; otherwise the function and student topics get it without a
                        // list; the teacher topic gets it in both cases.
                        if (m_isGroupSend)
                        {
                            foreach (string onegroupid in m_GroupIds)
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(onegroupid, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, null));
                            }
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_stu, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, m_GroupIds));
                        }
                        else
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_fuction, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, null));
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_stu, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, null));
                        }
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_tea, JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_isGroupSend, m_GroupIdJarr, null));
                    }
                    // Group selection is used for one publish only.
                    ClearGroupInfo();
                }
                catch (Exception ex)
                {
                    // On an exception the start and mode buttons are enabled again so the teacher
                    // can retry.
                    m_startbtn.Enabled = true;
                    m_robans.Enabled = true;
                    m_randans.Enabled = true;
                    InfoLog.write("发布课堂检测失败：" + ex.Message, true);
                }
            }));
            
        }

        /// <summary>
        /// Highlights one button in the accent color, whitens up to two others, and sets
        /// m_function_type from the chosen button's Tag.
        /// </summary>
        private void setButSelectOrUnselect(Button selbut, Button unselbut = null, Button unselbut1 = null)
        {
            selbut.BackColor = System.Drawing.Color.FromArgb(49, 168, 250);
            selbut.ForeColor = System.Drawing.Color.White;
            m_function_type = selbut.Tag.ToString();
            if (unselbut1 != null)
            {
                unselbut1.BackColor = System.Drawing.Color.White;
                unselbut1.ForeColor = System.Drawing.Color.Black;
            }
            if (unselbut != null)
            {
                unselbut.BackColor = System.Drawing.Color.White;
                unselbut.ForeColor = System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Leaves m_GroupIdJarr as the same instance, emptied in place.
        /// </summary>
        public void ClearGroupInfo()
        {
            m_isGroupSend = false;
            m_GroupIds = null;
            m_GroupIdJarr.Clear();
        }

        /// <summary>
        /// 复制班级测验
        /// </summary>
        private void CopyClassTest()
        {
            try
            {
                //先调用获取课堂测验ID的接口
                string url = SystemConfigInfo.s_server + ClassTest_Abstract._url + m_classTestId + ClassTest_Abstract._copy_url + HttpUtility.UrlEncode("测验" + SysInfoData.m_staticsysinfodata.m_ClassTest_Count.ToString().PadLeft(2, '0'));
                HttpParamsModel http_model = new HttpParamsModel();
                http_model.Url = url;
                http_model.Outtimer = 15000;
                http_model.Method = "POST";
                string _json = WebUtil.HttpWebRequestAPI(http_model);
                if (http_model.Errormsg.Trim().Equals(""))
                {
                    JToken _jkncontents = (JToken)JsonConvert.DeserializeObject(_json);
                    if (_jkncontents["ret_code"].ToString() != "0")
                    {
                        InfoLog.write("复制班级测验失败：" + _json, true);
                    }
                    else
                    {
                        //获取id
                        string _class_test_id = JObject.Parse(_jkncontents["ret_content"].ToString())["id"].ToString();

                        // Replaces the old ID before m_classTestId is reassigned, because Replace
                        // needs the old value to find it.
                        m_classtestinfo_json = m_classtestinfo_json.Replace(m_classTestId, _class_test_id);
                        m_statisticalPageURL = m_statisticalPageURL.Replace(m_classTestId, _class_test_id);//修改统计页url中的id

                        //获取课堂测验后对m_classTestId赋值
                        m_classTestId = _class_test_id;
                    }
                }
                else
                {
                    InfoLog.write("复制班级测验失败：" + http_model.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("复制班级测验失败：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 取消发布班级测验
        /// </summary>
        private void CancelPublishClassTest()
        {
            try
            {
                // Issues DELETE on the current test ID; a failed response is only logged and the
                // caller goes on to publish.
                string url = SystemConfigInfo.s_server + ClassTest_Abstract._url + m_classTestId;
                HttpParamsModel http_model = new HttpParamsModel();
                http_model.Url = url;
                http_model.Outtimer = 15000;
                http_model.Method = "DELETE";
                string _json = WebUtil.HttpWebRequestAPI(http_model);
                if (http_model.Errormsg.Trim().Equals(""))
                {
                    JToken _jkncontents = (JToken)JsonConvert.DeserializeObject(_json);
                    if (_jkncontents["ret_code"].ToString() != "0")
                    {
                        InfoLog.write("取消发布班级测验失败：" + _json, true);
                    }
                }
                else
                {
                    InfoLog.write("取消发布班级测验失败：" + http_model.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("取消发布班级测验异常：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 发布班级测验
        /// </summary>
        /// <returns></returns>
        private bool PublishClassTest()
        {
            bool _IsSucess = false;
            try
            {
                //发布班级测验
                string url = SystemConfigInfo.s_server + ClassTest_Abstract._publish_url;
                HttpParamsModel http_model = new HttpParamsModel();
                http_model.Url = url;
                http_model.Method = "POST";

                JObject jpostcontentnew = new JObject();
                jpostcontentnew["id"] = m_classTestId;

                JArray _classes = new JArray();
                JObject classesinfo_contents = new JObject();

                // Invariant culture keeps the 14-digit yyyyMMddHHmmss stamp stable whatever the
                // system locale is; expired_time is the same clock plus 45 minutes.
                classesinfo_contents["publish_time"] = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                classesinfo_contents["is_expired"] = 1;
                classesinfo_contents["expired_time"] = DateTime.Now.AddMinutes(45).ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                classesinfo_contents["is_hurry"] = 0;
                classesinfo_contents["region_id"] = UserInfo.s_bureau_id;
                classesinfo_contents["region_name"] = UserInfo.s_school_name;

                JObject _class = new JObject();
                _class["cid"] = 12;
                JArray _class_infos = new JArray();
                JObject _class_info = new JObject();
                // The class list holds one entry, the current class, taken from SysInfoData.
                _class_info["cid"] = SysInfoData.m_staticsysinfodata.m_currentclassid;
                _class_info["cname"] = SysInfoData.m_staticsysinfodata.m_currentclassname;
                _class_info["total"] = 1;
                _class_infos.Add(_class_info);
                _class["class_infos"] = _class_infos;
                classesinfo_contents["classes"] = _class;

                _classes.Add(classesinfo_contents);
                jpostcontentnew["classes"] = _classes;
                http_model.Content = jpostcontentnew.ToString();
                string _json = WebUtil.HttpWebRequestAPI(http_model);
                if (http_model.Errormsg.Trim().Equals(""))
                {
                    JToken _jkncontents = (JToken)JsonConvert.DeserializeObject(_json);
                    if (_jkncontents["ret_code"].ToString() != "0")
                    {
                        _IsSucess = false;
                        InfoLog.write("发布班级测验失败：" + _json, true);
                    }
                    else
                    {
                        _IsSucess = true;
                    }
                }
                else
                {
                    _IsSucess = false;
                    InfoLog.write("发布班级测验失败：" + http_model.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                _IsSucess = false;
                InfoLog.write("发布班级测验失败：" + ex.Message, true);
            }
            return _IsSucess;
        }

        #region//测验自动收卷显示结果

        /// <summary>
        /// 一键重做按钮相应函数
        /// </summary>
        private void OnClick_Resetbtn(object sender, EventArgs e)
        {
            try
            {
                if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == "测验")
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                }

                //清空缓存消息
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                //重置各按钮状态
                m_startbtn.Visible = true;
                m_closeansbtn.Visible = false;
                m_resetbtn.Visible = false;

                //结束做答，收卷指令（用于学生端更新状态）
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_fuction, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_tea, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_stu, JsonTool.m_staticjsontool.SendCloseQuestionRequire());

                MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                // strURL is set first so a browser re-created by ResetCEF opens the same page as a
                // reused one.
                strURL = m_showPage;
                ResetCEF(strURL);
                ShowWaitWindow();
            }
            catch (Exception ex)
            {
                InfoLog.write("一键重做班级测验失败：" + ex.Message, true);
            }
        }

        public void ShowWaitWindow()
        {
            // Invoke keeps the wait window on the form's thread for callers on worker threads.
            this.Invoke(new Action(() =>
            {
                StaticFunctionHelper.ShowWaitWindow(ManageWindows.m_staticmanagewindows.m_mainwindow);
            }));
        }

        /// <summary>
        /// 收卷函数
        /// </summary>
        public void OnClick_Closeansbtn(object sender, EventArgs e)
        {
            try
            {
                m_closeansbtn.Enabled = false;
                m_titleblock.Text = m_title;
                if (m_subject == 3)
                {
                    try
                    {
                        //收卷方法
                        Thread _t = new Thread(new ThreadStart(CollectPapers));
                        _t.Start();
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("开起线程调用CollectPapers方法失败：" + ex.Message, true);
                    }
                }

                // The button is enabled again as soon as the thread starts, so the disable only
                // covers the synchronous part.
                m_closeansbtn.Enabled = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("收卷失败：" + ex.Message, true);
            }
        }
        
        /// <summary>
        /// 测验结束后，关闭测验窗口，然后重置状态后再显示测验窗口
        /// </summary>
        internal void ReShow()
        {
            try
            {
                SetData();
                this.Visible = true;
                this.Activate();
                ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
            }
            catch (Exception ex)
            {
                InfoLog.write("班级测验被收回窗口显示异常：" + ex.Message, true);
            }
        }
        
        /// <summary>
        /// 赋值所有信息
        /// </summary>
        public void SetData()
        {
            try
            {
                // Invoke lets this run from non-UI threads; the clearing happens only when
                // m_subject is 3.
                this.Invoke(new Action(() =>
                {
                    if (m_subject == 3)
                    {
                        m_startbtn.Visible = true;
                        m_closeansbtn.Visible = false;

                        //清除作答信息
                        m_subpiclist.Clear();
                        m_classAnswerInfo.CorrectAns.Clear();
                        stu_answer_json_jarray.Clear();
                        m_IsAfterFirstUpoladAnswers = false;
                        TopUploadsList.Clear();
                        m_classAnswerInfo.CorrectAns.Clear();
                        m_classAnswerInfo.Stu_List.Clear();
                        m_classAnswerInfo.QuestionDataList.Clear();
                        // The class name is copied again so a class change between tests shows up
                        // in the next result.
                        m_classAnswerInfo.Class_Name = SysInfoData.m_staticsysinfodata.m_currentclassname;
                        m_startbtn.Enabled = true;
                    }
                }));
            }
            catch(Exception ex)
            {
                m_startbtn.Enabled = true;
                InfoLog.write("SetData错误：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 收卷方法
        /// </summary>
        public void CollectPapers()
        {
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_fuction, JsonTool.m_staticjsontool.SendHeroListInfos(null, 7));//发送获取英雄榜的消息
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_tea, JsonTool.m_staticjsontool.SendHeroListInfos(null, 7));//发送获取英雄榜的消息
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTopicInfo.s_lecturer_to_stu, JsonTool.m_staticjsontool.SendHeroListInfos(null, 7));//发送获取英雄榜的消息

            CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendEndClassTest();//发送班级测验收卷消息

            // UI work is pushed to the form's thread with Invoke because this method is off the UI
            // thread.
            this.Invoke(new ThreadStart(delegate()
            {
                StaticFunctionHelper.ShowWaitWindow(ManageWindows.m_staticmanagewindows.m_mainwindow);//显示等待窗体
            }));

            //延时5秒再显示统计页面
            int _ts = Environment.TickCount;
            // Spins on Environment.TickCount until the absolute difference reaches 5000
            // milliseconds; the loop keeps the worker thread busy but not the window.
            do
            {
            }
            while (Math.Abs(Environment.TickCount - _ts) < 5 * 1000);

            // Marks that the first answer upload window is over, before the page is shown.
            m_IsAfterFirstUpoladAnswers = true;
            this.Invoke(new ThreadStart(() =>
            {
                ShowStatisticalPage();
                // Hides the wait window right after the navigation starts; the loading handler
                // hides it again when the page finishes.
                StaticFunctionHelper.HideWaitWindow();
            }));
        }

        /// <summary>
        /// 显示统计页面
        /// </summary>
        private void ShowStatisticalPage()
        {
            m_startbtn.Visible = false;
            m_closeansbtn.Visible = false;

            if (m_function_type == "测验")
            {
                m_resetbtn.Visible = true;
                m_resetbtn.Location = m_closeansbtn.Location;
            }
            else if (m_function_type == "撤销测验")
            {
                m_resetbtn.Visible = false;
            }

            strURL = m_statisticalPageURL;
            ResetCEF(m_statisticalPageURL);
        }
        #endregion
        
        /// <summary>
        /// 收到教师端结束所有题目后的相应函数
        /// </summary>
        public void EndAllQuestion_ClassTest()
        {
            try
            {
                this.Invoke(new Action(() =>
                {
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun != "")
                    {
                        OnClick_Resetbtn(null, null);
                    }
                    
                    m_titleblock.Text = this.Text;
                    this.Visible = false;
                }));
            }
            catch(Exception ex)
            {
                InfoLog.write("教师手动结束班级测验失败：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 开始课堂检测
        /// </summary>
        public void StartClassTest()
        {
            OnClick_Determinebtn(null, null);
        }

        /// <summary>
        /// 结束课堂检测
        /// </summary>
        public void EndClassTest()
        {
            OnClick_Resetbtn(null, null);
        }
    }
}
