/*
 * Hosts a whiteboard web page in an embedded Chromium browser and connects it to the classroom's
 * messaging and statistics. On Load the form is centred and maximised, then ResetCEF creates the
 * browser control or sends an existing one to a new URL. Each time a frame finishes loading, a
 * fresh BroadJS object is registered with the page, and its five events call back into this form
 * for role lists, group lists, pending data, sends to students and screen recording. Messages
 * travel the other way through postData and postStudentList, which run JavaScript in the page.
 * HideWindow closes the form and broadcasts close messages over MQTT.
 */
using CefSharp;
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RalvaRia.SyreMex.Windows
{
    public partial class BroadForm : BaseForm
    {
        /// <summary>
        /// The embedded browser. It is null until ResetCEF first runs, and it is rebuilt whenever
        /// IsDispose reports that the old one is gone.
        /// </summary>
        private UCCEFControl m_coursecefcontrol;
        private string m_courseId = "";
        /// <summary>
        /// An id received while the form was hidden. Bj_GetPushDataEventHandler returns it once and
        /// then clears it.
        /// </summary>
        private string m_postData = "";
        /// <summary>
        /// Set true in the Load handler, just before the browser is first created.
        /// </summary>
        public bool bLoad =false;
        /// <summary>
        /// Cleared by HideWindow and set by ReceiveOpenData.
        /// </summary>
        public bool bPostData = false;
      
        public BroadForm()
        {
            InitializeComponent();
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
                // The working area is divided by s_scale before centring. For example, a width of
                // 1920 with a scale of 1.5 gives 1280, and a form 960 wide then gets startX 160.
                // The position is set before the window is maximised.
                double ScreenWidth = (SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale);
                double ScreenHeight = (SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale);
                int startX = (int)((ScreenWidth - Width) / 2);
                int startY = (int)((ScreenHeight - Height) / 2);
                this.Location = new Point(startX, startY);
                this.WindowState = FormWindowState.Maximized;
                bLoad = true;
                // Called with no argument, so courseId is empty here.
                ResetCEF();
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彠彝彰徦待彺廏廍彡彸彸彴彨彨彭彯彭彯戴彌廑徛彰彸徛彸彯待徂徔徂彯彭彸彻彦徂彭彭徛待彺廏廍彭彸彸彦役彠彭彯待彌廑廏徙廜彻彦彭彇彄彂彭彯彚彯彳彴彇彄廍彩役彭彣彣彴待彮彯彳彌惁惉戴彰彡徦徂彭彡彭彯戴彘" + ex.Message + " " + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 刷新CEF控件Url
        /// </summary>
        /// <param name="courseId"></param>
        public void ResetCEF(string courseId = "")
        {
            try
            {
                string url = "";
                // Offline mode uses the base URL alone. Online mode appends a fixed segment and
                // courseId, so an empty courseId leaves the URL ending in that segment.
                if (SystemConfigInfo.s_IsOffline)
                {
                    url = StaticURL.strBoradURL;
                }
                else
                {
                    url = StaticURL.strBoradURL + "寍威基崕席寍" + courseId;
                }
                // A new control is built only when none exists or the old one was disposed. The
                // panel is cleared first so that only one browser sits in it, and both load events
                // are subscribed before the control is added. Otherwise the existing control
                // navigates, and its handlers stay attached.
                if (m_coursecefcontrol == null || m_coursecefcontrol.IsDispose())
                {
                    panel_broswer.Controls.Clear();
                    m_coursecefcontrol = new UCCEFControl();
                    m_coursecefcontrol.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
                    m_coursecefcontrol.OnLoadEnd += M_coursecefcontrol_OnLoadEnd;
                    m_coursecefcontrol.strUrl = url;
                    m_coursecefcontrol.Dock = DockStyle.Fill;
                    panel_broswer.Controls.Add(m_coursecefcontrol);
                }
                else
                {
                    m_coursecefcontrol.LoadURL(url);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彠彝彰徦待彺廏廍彸彸彴彩彸彇彯形徛微彰彺廏徕廜彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
        }

        private void M_coursecefcontrol_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
        }

        /// <summary>
        /// Runs on every UCFrameLoadEnd. Each time a new BroadJS is built, its five callbacks are
        /// wired, and it is registered under a fixed name so the page's script can call back into
        /// this form after every reload.
        /// </summary>
        private void Cef_lesson_UCFrameLoadEnd()
        {
            try
            {
                BroadJS bj = new BroadJS();
                bj.ScreenRecordEventHandler += new BroadJS.ScreenRecordEvent(Bj_ScreenRecordEventHandler);
                bj.GetRoleListEventHandler += new BroadJS.GetRoleListEvent(Bj_GetRoleListEventHandler);
                bj.GetGroupListEventHandler += new BroadJS.GetGroupListEvent(Bj_GetGroupListEventHandler);
                bj.SendToStudentEventHandler += new BroadJS.SendToStudentEvent(Bj_SendToStudentEventHandler);
                bj.GetPushDataEventHandler += new BroadJS.GetPushDataEvent(Bj_GetPushDataEventHandler);
                m_coursecefcontrol.RegJavascript("ゃぜぁひすみわぁくぃくぉ", bj);
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彠彝彰徦待彺廏廍彡彸彸彴徸彳彙彷彰徦待彺廏廑彷彳徚彷彯彳彩彮惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
        }

        /// <summary>
        /// A one-shot read. If ReceiveOpenData stored "42" while the form was hidden, the first
        /// call returns "42" and the next call returns "".
        /// </summary>
        private string Bj_GetPushDataEventHandler()
        {
            string pushData = m_postData;
            m_postData = "";
            return pushData;
        }

        /// <summary>
        /// Returns "" if SendGroupInfo throws.
        /// </summary>
        private string Bj_GetGroupListEventHandler()
        {
            string groupInfo = "";
            try
            {
                groupInfo = JsonTool.m_staticjsontool.SendGroupInfo();
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彠彝彰徦待彺廏廍彡彸彸彴彩彮彨彸彸得微彰彣彷徛彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
            return groupInfo;
        }

        private void Bj_SendToStudentEventHandler(string json)
        {
            try
            {
                // When the shared m_listencarefully flag holds one particular value, it is
                // switched to another. Notices are then published on three fixed topics and the
                // main window is refreshed, all before the board message itself is handled.
                if (SysInfoData.m_staticsysinfodata.m_listencarefully == "寍威度寄")
                {
                    SysInfoData.m_staticsysinfodata.m_listencarefully = "啟噗疲順兤斅磀";
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("佳彀彘彻彷彉彇彄彂彇彡彚役彻廍彻彝彴彩役彚彯彳彇彷彳待役彴廿彜役彡彷彄彩彸廗徐待微役", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("佳彀彘彻彷彉彇彄彂彇彡彚役彻廍彻彝彴彩役彚彯彳彇彷彳待役彴廿彄彻彸彨彸得徦徾", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("佳彀彘彻彷彉彇彄彂彇彡彚役彻廍彻彝彴彩役彚彯彳彇彷彳待役彴廿彜彡彳敛敁廾彜役彡彷彄彩彸廗徐", JsonTool.m_staticjsontool.SendListencarefullyToClass());
                    ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();

                }
                // "type" and "id" are required. If either key is missing, the indexer returns null
                // and ToString throws; the exception is caught and logged, and no board message is
                // sent.
                var JsonObject = JObject.Parse(json);
                string type = JsonObject["type"].ToString();
                string id = JsonObject["id"].ToString();
                string imgdata = "";
                // The optional fields fall back to defaults: imgdata becomes "", Username a fixed
                // value and jary an empty array.
                if (JsonObject.Property("imgdata") != null)
                {
                    imgdata = JsonObject["imgdata"].ToString();
                }
                JArray toList = null;
                String Username = "寍威度寄";
                JArray jary = new JArray();
                if (JsonObject.Property("Username") != null)
                {
                    Username = JsonObject["Username"].ToString();
                }
                if (JsonObject.Property("jary") != null)
                {
                    jary = (JArray)JsonObject["jary"];
                }
                // The type chooses the recipients. The first value sends to two fixed topics. The
                // other two values send to one fixed topic plus each login name in userListJson.
                // Any other type leaves toList null.
                if (type == "應庿廇彻徛廇廊")
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("佳彀彘彻彷彉彇彄彂彇彡彚役彻廍彻彝彴彩役彚彯彳彇彷彳待役彴廿彜彡彳敛敁廾彜役彡彷彄彩彸廗徐", JsonTool.m_staticjsontool.SendBoardMessageToStudent(id, m_courseId));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("佳彀彘彻彷彉彇彄彂彇彡彚役彻廍彻彝彴彩役彚彯彳彇彷彳待役彴廿彄彻彸彨彸得徦徾", JsonTool.m_staticjsontool.SendBoardMessageToStudent(id, m_courseId));
                }
                else if (type == "應庿廇彻徛廇彸" || type == "應庿廇徾彸")
                {
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("佳彀彘彻彷彉彇彄彂彇彡彚役彻廍彻彝彴彩役彚彯彳彇彷彳待役彴廿彄彻彸彨彸得徦徾", JsonTool.m_staticjsontool.SendBoardMessageToStudent(id, m_courseId));
                    toList = (JArray)JsonObject["userListJson"];
                    // Each JToken in the array is converted to a string and used directly as an
                    // MQTT topic.
                    foreach (string login_name in toList)
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(login_name, JsonTool.m_staticjsontool.SendBoardMessageToStudent(id, m_courseId));
                    }

                }
                // Whatever the type, one more message goes to a further fixed topic. The
                // whiteboard is then recorded in the statistics, with toList still null unless the
                // second branch ran.
                MQTTTool.m_staticmqtttool.SendMsgToTopic("佳彀彘彻彷彉彇彄彂彇彯彴彯彣待廿徙徛待", JsonTool.m_staticjsontool.SendBoardMessageToStudent(id, m_courseId));
                DataStatisticsController.m_DataStatisticsController.AddNewWhiteboard(Username, imgdata, toList, jary);
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彶廓彭彯彷彉役彧彯彷彄彸彻彳徚微彰彣彷徛彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
        }

        /// <summary>
        /// Builds the online-student array with an empty headurl for each student. An empty list
        /// gives "[]", and an exception gives "".
        /// </summary>
        private string Bj_GetRoleListEventHandler()
        {
            string roleList = "";
            try
            {
                JArray students = new JArray();
                for (int i = 0; i < (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count); i++)
                {
                    StudentInfo student = SysInfoData.m_staticsysinfodata.m_onlinestulist[i];
                    JObject jo = new JObject();
                    jo["Login_Name"] = student.Login_Name;
                    jo["UserName"] = student.Student_Name;
                    jo["headurl"] = "";
                    students.Add(jo);
                }
                roleList = students.ToString();
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彶彙彳彨彸徚微彰彣彷徛彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
            return roleList;
        }

        /// <summary>
        /// The main window's record button handler toggles recording, so it is called only when the
        /// current state differs from the request. A repeated start or stop does nothing, as do
        /// other type values and a null main window.
        /// </summary>
        private void Bj_ScreenRecordEventHandler(string type)
        {
            try
            {
                if (type == "彨彴彡彨役")
                {
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                    {
                        if (!ManageWindows.m_staticmanagewindows.m_mainwindow.m_IsStartRecordingScreen)
                        {
                            ManageWindows.m_staticmanagewindows.m_mainwindow.m_RecordingScreenBtn_Click(null, null);
                        }
                    }
                }
                else if (type == "徦役彚徦役")
                {
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                    {
                        if (ManageWindows.m_staticmanagewindows.m_mainwindow.m_IsStartRecordingScreen)
                        {
                            ManageWindows.m_staticmanagewindows.m_mainwindow.m_RecordingScreenBtn_Click(null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彶彩彡彸得徦彻彩彚彯彳役彻微彰彣彷徛彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }

        }
        /// <summary>
        /// Builds the same array as Bj_GetRoleListEventHandler, base64-encodes it, and embeds it in
        /// a fixed script that runs in the page.
        /// </summary>
        public void postStudentList()
        {
            try
            {
                string json = "";
                JArray jarray = new JArray();
                for (int i = 0; i < (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count); i++)
                {
                    StudentInfo student = SysInfoData.m_staticsysinfodata.m_onlinestulist[i];
                    JObject jo = new JObject();
                    jo["Login_Name"] = student.Login_Name;
                    jo["UserName"] = student.Student_Name;
                    jo["headurl"] = "";
                    jarray.Add(jo);
                }
                json = StaticFunctionHelper.strTobase64(jarray.ToString());
                m_coursecefcontrol.ExecuteJavascript("寍至寎徍徜彠彅彷徛彥於" + json + "於啂巎御巰啠老");
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彶彩彄徂彻彷彮彳彩彨彯得微彰彣彷徛彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
        }

        public void postData(string json)
        {
            try
            {
                // The json is placed into the script text as it is, without encoding. The
                // null-conditional call does nothing while no browser exists.
                m_coursecefcontrol?.ExecuteJavascript("寍至寎徍徜彠彅彴得微彰彣彷" + json + "於啂巎御巰啠老");
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彶彡徾彜役彡彷彩彮彯得微彰彣彷徛彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
        }


        public void HideWindow()
        {
            try
            {
                // Nothing happens if the handle was never created. Invoke runs the body on the UI
                // thread. Inside it, the flag is cleared, the form is disposed and closed, close
                // messages go to two fixed topics, and the MQTT tool's ClearCode2001234 runs last.
                if (this.IsHandleCreated)
                {
                    this.Invoke(new Action(() =>
                    {
                        bPostData = false;
                        Dispose(true);
                        this.Close();
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("佳彀彘彻彷彉彇彄彂彇彡彚役彻廍彻彝彴彩役彚彯彳彇彷彳待役彴廿彜彡彳敛敁廾彜役彡彷彄彩彸廗徐", JsonTool.m_staticjsontool.SendCloseBoardMessageToStudent());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("佳彀彘彻彷彉彇彄彂彇彡彚役彻廍彻彝彴彩役彚彯彳彇彷彳待役彴廿彄彻彸彨彸得徦徾", JsonTool.m_staticjsontool.SendCloseBoardMessageToStudent());
                        MQTTTool.m_staticmqtttool.ClearCode2001234();
                    }));

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彶彩彳彨彸徶貟彄徂彻彷彮彳彩彨彯得微彰彣彷徛彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
        }
        /// <summary>
        /// 关闭窗体按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            HideWindow();
        }

        /// <summary>
        /// The picture box and this button both close through HideWindow, so the close messages are
        /// sent either way.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            HideWindow();
        }

        /// <summary>
        /// Parses the same fields as Bj_SendToStudentEventHandler and records the whiteboard in the
        /// statistics, but publishes nothing over MQTT. It then either queues the id or pushes it
        /// to the page.
        /// </summary>
        public void ReceiveOpenData(string json)
        {
            try
            {
                var JsonObject = JObject.Parse(json);
                string type = JsonObject["type"].ToString();
                string id = JsonObject["id"].ToString();
                string imgdata = "";
                if (JsonObject.Property("imgdata") != null)
                {
                    imgdata = JsonObject["imgdata"].ToString();
                }
                JArray toList = null;
                // userListJson is read only for the two types that name recipients.
                if (type == "應庿廇彻徛廇彸" || type == "應庿廇徾彸")
                {
                    toList = (JArray)JsonObject["userListJson"];
                }
                string Username = "寍威度寄";
                JArray jary = new JArray();
                if (JsonObject.Property("Username") != null)
                {
                    Username = JsonObject["Username"].ToString();
                }
                if (JsonObject.Property("jary") != null)
                {
                    jary = (JArray)JsonObject["jary"];
                }
                DataStatisticsController.m_DataStatisticsController.AddNewWhiteboard(Username, imgdata, toList, jary);

                // When the form is hidden, for example with id "7", m_postData becomes "7" and
                // m_WhiteboradNum rises by one; the page later fetches "7" through
                // Bj_GetPushDataEventHandler. A second hidden call replaces the stored id, while
                // the counter counts both calls. When the form is visible, the id is pushed at
                // once.
                if (!this.Visible)
                {
                    m_postData = id;
                    SysInfoData.m_staticsysinfodata.m_WhiteboradNum++;
                }
                else
                {
                    bPostData = true;
                    postData(id);
                }
                bPostData = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彶彩彳彨彸徶貟彄徂彻彷彮彳彩彨彯得微彰彣彷徛彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
        }
        /// <summary>
        /// Forwards the json to the page unchanged through postData. Nothing happens while no
        /// browser exists.
        /// </summary>
        public void ReceiveStudentData(string json)
        {
            try
            {
                postData(json);                
            }
            catch (Exception ex)
            {
                InfoLog.write("佳彀彘彻彷彉彇彄彂彶彩彳彨彸徶貟彡彚役彻得微彰彣彷徛彰廑惁惉戴役彳彇彠徙微彰廏廅惁" + ex.Message, true);
            }
        }
    }
}
