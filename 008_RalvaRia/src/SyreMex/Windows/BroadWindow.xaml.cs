/*
 * Hosts an embedded browser that shows a whiteboard web page and links that page to the rest of
 * the desktop app. ResetCEF creates or reloads the browser control. After each frame load a
 * BroadJS object is registered, so page script can ask for the student list, group info and
 * pending push data, toggle screen recording, and push the board to students over MQTT. Outside
 * callers feed data in through ReceiveOpenData and ReceiveStudentData. If the window is hidden the
 * payload is parked in m_postData until the page asks for it; otherwise it is injected at once
 * through receiveStudentData. Closing is cancelled unless IsDisposed is set, so hiding is the
 * normal way out.
 */
using CefSharp;
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// BroadWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BroadWindow : Window
    {
        /// <summary>
        /// Null until the first ResetCEF, so postStudentList or postData called earlier throw on it
        /// and only log the error.
        /// </summary>
        private DSCEFControl cef_lesson;
        /// <summary>
        /// Set by ResetCEF and included in every board message built by
        /// Bj_SendToStudentEventHandler.
        /// </summary>
        private string m_courseId;
        /// <summary>
        /// One-shot buffer, filled by ReceiveOpenData while the window is hidden and emptied by
        /// Bj_GetPushDataEventHandler when the page asks for it.
        /// </summary>
        private string m_postData;
        private bool browser_Loading;//加载标志;
        /// <summary>
        /// The owner must set this to true before calling Close, otherwise Window_Closing cancels
        /// the close.
        /// </summary>
        public bool IsDisposed;

        public BroadWindow()
        {

            m_courseId = "";
            m_postData = "";
            browser_Loading = true;
            InitializeComponent();
            this.Loaded += BroadWindow_Loaded;
        }

        private void BroadWindow_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// 重置并加载白板页面;
        /// </summary>
        public void ResetCEF(string courseId="")
        {
            try
            {
                m_courseId = courseId;
                // For courseId "12" the URL is strBoradURL +
                // "/technology#broad/index?0&courseId=12"; with the default "" it ends in
                // "courseId=".
                var url = StaticURL.strBoradURL +$"/technology#broad/index?0&courseId=" + courseId;
                // Event handlers are attached only when a control is created, so later reloads
                // through the else branch do not subscribe them a second time.
                if (cef_lesson == null||cef_lesson.IsDispose())
                {
                    cef_lesson = new DSCEFControl();
                    cef_lesson.URL = url;
                    cef_lesson.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
                    cef_lesson.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;
                    cef_lesson.Width= this.Width;
                    cef_lesson.Height = this.Height - 77;
                    cef_lesson.Visibility = Visibility.Visible;
                    root_lesson.Children.Add(cef_lesson);
                }
                else
                {
                    // While the new URL loads, the container is pushed behind other content and
                    // the browser shrunk to 1x1. Cef_lesson_LoadingStateChangedEvent restores
                    // z-index 0 and the full size once loading stops.
                    Panel.SetZIndex(root_lesson, -1);
                    cef_lesson.Width = 1;
                    cef_lesson.Height = 1;
                    cef_lesson.LoadURL(url);
                }
            }
            catch (System.Exception exception)
            {
                InfoLog.write("BroadWindow ResetCEF exception:" + exception.Message, true);
            }
        }

        //页面加载完成
        private void Cef_lesson_UCFrameLoadEnd()
        {
            try
            {
                // A fresh bridge object is registered under the name "BroadJS" on every frame
                // load. Its events all route back to this window's handlers.
                BroadJS bj = new BroadJS();
                bj.ScreenRecordEventHandler += Bj_ScreenRecordEventHandler;
                bj.GetRoleListEventHandler += Bj_GetRoleListEventHandler;
                bj.GetGroupListEventHandler += Bj_GetGroupListEventHandler;
                bj.SendToStudentEventHandler += Bj_SendToStudentEventHandler;
                bj.GetPushDataEventHandler += Bj_GetPushDataEventHandler;
                cef_lesson.RegJavascript("BroadJS", bj);
            }
            catch (System.Exception exception)
            {
                InfoLog.write("Cef_lesson_UCFrameLoadEnd exception:" + exception.Message, true);
            }
        }

        /// <summary>
        /// 获得推送信息
        /// </summary>
        /// <returns></returns>
        private string Bj_GetPushDataEventHandler()
        {
            // Read-and-clear, so the payload is delivered once and a second call returns "".
            var ret = m_postData;
            m_postData = "";
            return ret;
        }

        /// <summary>
        /// 获取分组信息
        /// </summary>
        /// <returns></returns>
        private string Bj_GetGroupListEventHandler()
        {
            var retStr = "";
            try
            {
                // Returns "" if building the group info throws.
                retStr = JsonTool.m_staticjsontool.SendGroupInfo();
            }
            catch (System.Exception exception)
            {
                InfoLog.write("Bj_GetGroupListEventHandler exception:" + exception.Message, true);
            }
            return retStr;
        }

        /// <summary>
        /// 发送演示信息给学生
        /// </summary>
        /// <param name="json"></param>
        private void Bj_SendToStudentEventHandler(string json)
        {
            try
            {
                // Only the first push while the flag is "0" sets it to "1", notifies the server,
                // apps and class topics, and refreshes the main window. Later pushes skip this
                // block.
                if (SysInfoData.m_staticsysinfodata.m_listencarefully == "0")
                {
                    SysInfoData.m_staticsysinfodata.m_listencarefully = "1";
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("ScreenServer/listencarefullys", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("ScreenServer/apps/answer", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                    //classwindow的发送
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("ScreenClient/answer/bj", JsonTool.m_staticjsontool.SendListencarefullyToClass());
                    //更新
                    ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();
                }
                // "type" and "data" are required; if one is missing, ToString on null throws, the
                // error is logged and nothing below runs. The listen-carefully messages above have
                // already been sent by then. "wid", "lessonPlanId" and "resCategory" are optional,
                // defaulting to "", "0" and an empty array.
                JObject jsonob = JObject.Parse(json);
                var type = jsonob["type"].ToString();
                var time = jsonob["data"].ToString();
                var wid = "";
                if (jsonob.Property("wid") != null)
                {
                    wid = jsonob["wid"].ToString();
                }
                JArray pids = null;
                string lessonPlanId= "0";
                JArray resIds = new JArray();
                if (jsonob.Property("lessonPlanId") != null)
                {
                    lessonPlanId = jsonob["lessonPlanId"].ToString();
                }
                if (jsonob.Property("resCategory") != null)
                {
                    resIds = (JArray) jsonob["resCategory"];
                }
                // Type "0" goes to the broadcast topics and leaves pids null. Types "1" and "2" go
                // to the apps topic and then once to each topic listed in "pids", so ["a","b"]
                // gives two extra sends to topics "a" and "b". Any other type sends nothing in
                // this switch.
                switch (type)
                {
                    case "0"://全体推送
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("ScreenClient/answer/bj", JsonTool.m_staticjsontool.SendBoardMessageToStudent(time, m_courseId));
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("ScreenServer/apps/answer", JsonTool.m_staticjsontool.SendBoardMessageToStudent(time, m_courseId));
                        break;
                    case "1":
                    case "2":
                        {
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("ScreenServer/apps/answer", JsonTool.m_staticjsontool.SendBoardMessageToStudent(time, m_courseId));
                            pids = (JArray)jsonob["pids"];
                            foreach (JToken item in pids)
                            {
                                string s1 = (string)item;
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(s1, JsonTool.m_staticjsontool.SendBoardMessageToStudent(time, m_courseId));
                            }
                            break;
                        }
                    default:
                        break;
                }
                // The board topic gets the message for every type, including unknown ones.
                MQTTTool.m_staticmqtttool.SendMsgToTopic("ScreenServer/board", JsonTool.m_staticjsontool.SendBoardMessageToStudent(time, m_courseId));

                //推送的情况
                DataStatisticsController.m_DataStatisticsController.AddNewWhiteboard(lessonPlanId,wid, pids, resIds);
            }
            catch (System.Exception exception)
            {
                InfoLog.write("Bj_SendToStudentEventHandler exception:" + exception.Message, true);
            }
        }

        //学生列表信息
        private string Bj_GetRoleListEventHandler()
        {
            string retJson = "";
            try
            {
                JArray retJarray = new JArray();
                // Each online student becomes {"key": login name, "value": student name, "attr":
                // ""}. An empty list yields "[]".
                for(int i= 0; i < SysInfoData.m_staticsysinfodata.m_onlinestulist.Count; i++)
                {
                    StudentInfo studentInfo = SysInfoData.m_staticsysinfodata.m_onlinestulist[i];
                    JObject item = new JObject();
                    item["key"] = studentInfo.Login_Name;
                    item["value"] = studentInfo.Student_Name;
                    item["attr"] = "";
                    retJarray.Add(item);
                }
                retJson = retJarray.ToString();
            }
            catch (System.Exception exception)
            {
                InfoLog.write("Bj_GetRoleListEventHandler exception:" + exception.Message, true);
            }
            return retJson;
        }

        //录屏
        private void Bj_ScreenRecordEventHandler(string type)
        {
            try
            {
                // The same click handler both starts and stops recording, so the state check keeps
                // "on" from stopping a running recording and "off" from starting one. Other values
                // are ignored.
                if (type == "on")
                {
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && !ManageWindows.m_staticmanagewindows.m_mainwindow.m_IsStartRecordingScreen)
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow.m_RecordingScreenBtn_Click(null, null);
                    }
                }
                else if (type == "off")
                {
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.m_IsStartRecordingScreen)
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow.m_RecordingScreenBtn_Click(null, null);
                    }
                }
            }
            catch (System.Exception exception)
            {
                InfoLog.write("Bj_ScreenRecordEventHandler exception:" + exception.Message, true);
            }
        }

       

        //发送学生给web页面
        public void postStudentList()
        {
            try
            {
                var message = "";
                JArray retJarray = new JArray();
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_onlinestulist.Count; i++)
                {
                    StudentInfo studentInfo = SysInfoData.m_staticsysinfodata.m_onlinestulist[i];
                    JObject item = new JObject();
                    item["key"] = studentInfo.Login_Name;
                    item["value"] = studentInfo.Student_Name;
                    item["attr"] = "";
                    retJarray.Add(item);
                }
                message = retJarray.ToString();
                // The JSON array text is spliced straight in as the argument of the page's
                // receiveStudentData function, which postData also calls.
                cef_lesson.ExecuteJavascript("receiveStudentData(" + message + ")");
            }
            catch (System.Exception exception)
            {
                InfoLog.write("postStudentList exception:" + exception.Message, true);
            }
        }

        //让web模块做事情
        public void postData(string json)
        {
            try
            {
                // DateParseHandling.None keeps date-like strings as plain strings, so
                // re-serializing does not reformat them. Formatting.None gives single-line JSON
                // for the script call. Input that is not valid JSON throws and is only logged.
                var token = JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                cef_lesson.ExecuteJavascript("receiveStudentData(" + token.ToString(Formatting.None) + ")");
            }
            catch (System.Exception exception)
            {
                InfoLog.write("postData exception:" + exception.Message, true);
            }
        }

        //加载状态；
        private void Cef_lesson_LoadingStateChangedEvent(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            try
            {
                if (!e.IsLoading)
                {
                    browser_Loading = e.IsLoading;
                    // Marshals to the window's dispatcher thread before touching WPF layout.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        Panel.SetZIndex(root_lesson, 0);

                    }));
                    // The resize is queued at Background priority, and the 500 ms sleep runs on
                    // the window's thread inside that queued action. Only after it does the
                    // browser get back the size shrunk to 1x1 in ResetCEF's reload path.
                    Task.Factory.StartNew(() =>
                    {
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                        {
                            System.Threading.Thread.Sleep(500);
                            cef_lesson.Width = this.Width;
                            cef_lesson.Height = this.Height- 77;
                        }));

                    });
                }

            }
            catch (System.Exception exception)
            {
                InfoLog.write("Cef_lesson_LoadingStateChangedEvent exception:" + exception.Message, true);
            }
        }
        //隐藏当前窗口
        public void HideWindow()
        {
            try
            {
                // Hides the window and tells both the client and app topics that the board closed,
                // then calls ClearCode2001234 on the MQTT tool.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    this.Hide();
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("ScreenClient/answer/bj", JsonTool.m_staticjsontool.SendCloseBoardMessageToStudent());
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("ScreenServer/apps/answer", JsonTool.m_staticjsontool.SendCloseBoardMessageToStudent());
                    MQTTTool.m_staticmqtttool.ClearCode2001234();
                }));
            }
            catch (System.Exception exception)
            {
                InfoLog.write("ResetCEF exception:" + exception.Message, true);
            }
        }

        //最小化本窗口;
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            HideWindow();
        }

        private void ResetData()
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // If cef_lesson was never created, Dispose throws here and the exception is only
                // logged.
                if (IsDisposed)
                {
                    ResetData();
                    cef_lesson.Dispose();
                }
                else
                {
                    // Cancelling keeps the window object and its browser alive, so it can be shown
                    // again later.
                    e.Cancel = true;
                }
            }
            catch (System.Exception exception)
            {
                InfoLog.write("ResetCEF exception:" + exception.Message, true);
            }
        }

        //获取打开数据;
        public void ReceiveOpenData(string json)
        {
            try
            {
                // Parsed like Bj_SendToStudentEventHandler, except that "pids" is read only for
                // types "1" and "2".
                JObject jsonob = JObject.Parse(json);
                var type = jsonob["type"].ToString();
                var data = jsonob["data"].ToString();
                var wid = "";
                if (jsonob.Property("wid") != null)
                {
                    wid = jsonob["wid"].ToString();
                }
                JArray pids=null;
                if(type =="1" || type == "2")
                {
                    pids = (JArray)jsonob["pids"];
                }
                string lessonPlanId = "0";
                JArray resIds = new JArray();
                if (jsonob.Property("lessonPlanId") != null)
                {
                    lessonPlanId = jsonob["lessonPlanId"].ToString();
                }
                if (jsonob.Property("resCategory") != null)
                {
                    resIds = (JArray)jsonob["resCategory"];
                }
                // The statistics record is added before the window is shown or the data reaches
                // the page.
                DataStatisticsController.m_DataStatisticsController.AddNewWhiteboard(lessonPlanId, wid, pids, resIds);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Hidden case: the data is parked, the window shown and the page reloaded, and
                    // the page fetches the data through GetPushData after loading. ResetCEF is
                    // called with its default "", so m_courseId is cleared. Visible case: the data
                    // goes straight into the loaded page.
                    if (this.Visibility != Visibility.Visible)
                    {
                        m_postData = data;
                        this.Show();
                        this.ResetCEF();
                        // Counted only when a hidden window is opened, not when data is sent to a
                        // window already showing.
                        SysInfoData.m_staticsysinfodata.m_WhiteboradNum++;
                    }
                    else
                    {
                        postData(data);
                    }
                }));



            }
            catch (System.Exception exception)
            {
                InfoLog.write("ResetCEF exception:" + exception.Message, true);
            }
        }

        //获取学生数据；
        public void ReceiveStudentData(string json)
        {
            try
            {
                // postData catches and logs its own errors, so this handler mostly passes the call
                // through.
                postData(json);
            }
            catch (System.Exception exception)
            {
                InfoLog.write("ReceiveStudentData exception:" + exception.Message, true);
            }
        }
    }
}
