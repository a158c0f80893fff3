/*
 * Drives a separate teaching helper process, DsPreTeachEnd, over UDP. It either launches that
 * process or, if it is already running, sends it a desk path or a lesson-start command at once.
 * After a fresh launch, the helper's "preTeachEnvInit"/"startupSuccess" message starts GetToken.
 * GetToken fetches a login token over HTTP and resends it on a 2-second timer until a
 * "returnTokenToPreTeach" success reply arrives or the retry count runs out; on that reply the
 * action chosen by m_type runs. All state is static and shared across calls, and every send
 * dereferences DsUdpSend.m_DsUdpSend, so InitUdp must have run and created it first.
 */
using System;
using static RalvaRia.PelleMex.DSPreLessonAssistant.DsUdpData;
using System.Windows.Threading;
using System.Windows;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using RalvaRia.ObvoTor;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Timers;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ServerInterface;
using RalvaRia.SyreMex.Tool.CommonTools;

namespace RalvaRia.PelleMex.DSPreLessonAssistant
{
    public class PreLessonAssistantHandler
    {
        /// <summary>
        /// When true, StartPreLessonAssistant returns without launching the helper executable if no
        /// running DsPreTeachEnd process is found.
        /// </summary>
        private static bool isDebug = false;
        private static string m_token = "";
        /// <summary>
        /// Shared by GetToken and SendToken: GetToken sets it to fire every 2000 ms with AutoReset,
        /// and each tick resends the token until the reply handler or the retry limit stops it.
        /// </summary>
        private static System.Timers.Timer m_timeoutTimer = new System.Timers.Timer();
        /// <summary>
        /// Counts SendToken calls since GetToken reset it to 0. Calls 1 to 3 send; the 4th stops
        /// the timer and reports failure. Trace: send at 0 s → 1, 2 s → 2, 4 s → 3, 6 s → 4 &gt; 3
        /// → StartUpEventHandler(false), so the token is sent three times in all.
        /// </summary>
        private static int m_repetNum = 0;
        /// <summary>
        /// Payload kept until SendDeskPath runs, which may be later, after the token reply for a
        /// freshly launched helper.
        /// </summary>
        private static string m_deskPath = "";
        /// <summary>
        /// Payload kept until StartLesson runs, directly or after the token reply.
        /// </summary>
        private static string m_startLessonStr = "";
        public static event FlexAllowExitEvent FlexAllowExitEventHandler = null;
        /// <summary>
        /// 允许退出
        /// </summary>
        public delegate void FlexAllowExitEvent();

        public static event StartUpEvent StartUpEventHandler = null;
        /// <summary>
        /// 启动课前助手
        /// </summary>
        /// <param name="success">flex课前助手是否启动成功</param>
        public delegate void StartUpEvent(bool success);

        public static event StartLessonEvent StartLessonEventHandler = null;
        /// <summary>
        /// 开始上课
        /// </summary>
        /// <param name="success">是否成功</param>
        public delegate void StartLessonEvent(bool success);
        public static event EndLessonEvent EndLessonEventHandler = null;
        /// <summary>
        /// 结束上课
        /// </summary>
        /// <param name="success">是否成功</param>
        public delegate void EndLessonEvent(bool success);
        public static event PrePageEvent PrePageEventHandler = null;
        /// <summary>
        /// 回到上一页
        /// </summary>
        /// <param name="success">是否成功</param>
        public delegate void PrePageEvent(bool success);
        public static event NextPageEvent NextPageEventHandler = null;
        /// <summary>
        /// 跳到下一页
        /// </summary>
        /// <param name="success">是否成功</param>
        public delegate void NextPageEvent(bool success);

        /// <summary>
        /// Selects what Obj_UDPRequestHandler does after a successful token reply; any value other
        /// than STARTLESSON or EDITDESK means nothing runs.
        /// </summary>
        private static string m_type = "";

        public const string STARTLESSON = "startlesson";
        public const string EDITDESK = "editdesk";
        /// <summary>
        /// Set as soon as the init thread starts, so later InitUdp calls do nothing even if
        /// InitUdpServer only logged an error.
        /// </summary>
        private static bool isInit = false;

        /// <summary>
        /// 初始化udp连接
        /// </summary>
        public static void InitUdp()
        {
            if (!isInit)
            {
                // A background thread does not keep the application alive at exit.
                Thread thread = new Thread(InitUdpServer);
                thread.IsBackground = true;
                thread.Start();
                isInit = true;
            }
        }

        /// <summary>
        /// 卸载udp连接
        /// </summary>
        public static void UnstallUdp()
        {
            // isInit and the static reference both stay set after Dispose, so a later InitUdp call
            // creates no new receiver.
            if (DsUdpReceive.m_DsUdpReceive != null)
            {
                DsUdpReceive.m_DsUdpReceive.Dispose();
            }
        }
        /// <summary>
        /// 启动课前助手
        /// </summary>
        public static void StartPreLessonAssistant(string customstr, string type)
        {
            // Stored before the process check because, after a fresh launch, the token reply
            // handler reads m_type later.
            m_type = type;
            // Only the payload matching the type is replaced; the other keeps its value from an
            // earlier call.
            if (type == STARTLESSON)
            {
                m_startLessonStr = customstr;
            }
            else if (type == EDITDESK)
            {
                m_deskPath = customstr;
            }
            // If the helper is already running, the requested action is sent directly with no
            // token exchange.
            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName == "DsPreTeachEnd")
                {
                    if (m_type == EDITDESK)
                    {
                        SendDeskPath();
                        return;
                    }
                    else if (m_type == STARTLESSON)
                    {
                        StartLesson();
                    }
                    // An unrecognised type with the helper running returns here without sending
                    // anything.
                    return;
                }
            }
            if (isDebug)
            {
                return;
            }
            // The helper is looked for in a fixed subfolder of the application's startup
            // directory.
            string strPath = System.Windows.Forms.Application.StartupPath + "\\课前助手\\DsPreTeachEnd.exe";
            try
            {
                if (File.Exists(strPath))
                {
                    // Starts the helper without waiting for it; success is reported later through
                    // StartUpEventHandler once the token flow finishes.
                    Process.Start(new ProcessStartInfo(strPath));
                }
                else
                {
                    InfoLog.write("启动课前助手出错" + strPath, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("启动课前助手出错" + ex.Message + ex.StackTrace, true);
            }
        }

        public static void StartPreLessonAssistant1(string SDEKPath)
        {
            // Resourcename is the text after the last backslash, e.g. "C:\d\x.sdek" → "x.sdek";
            // with no backslash LastIndexOf gives -1, +1 = 0, so the whole path is used. The JSON
            // is then base64-encoded.
            string customstr = StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(new RalvaRia.CalteLor.DsCommModel.JsUploadModel()
            {
                Resourcename = SDEKPath.Substring(SDEKPath.LastIndexOf("\\") + 1),
                Localfilepath = SDEKPath
            }));
            string type = EDITDESK;
            // Both branches overwrite the initial value: ClassEND selects EDITDESK, and any other
            // class type selects STARTLESSON.
            if (StaticVariableEnum.ctClassType == Enumeration.ClassType.ClassEND)
            {
                type = EDITDESK;
            }
            else
            {
                type = STARTLESSON;
            }
            StartPreLessonAssistant(customstr, type);
        }

        private static void GetToken()
        {
            // Login request for the current user; a random number is added as parameter t.
            string strUrl = SystemConfigInfo.s_server + "/DraraTiaService/login.action?username=" + UserInfo.s_login_name + "&t=" + StaticFunctionHelper.CreateRandomNum();
            HttpParamsModel hpm = new HttpParamsModel();
            hpm.Outtimer = 15000;
            hpm.Url = strUrl;
            try
            {
                string res = WebUtil.HttpWebRequestAPI(hpm);
                // An empty Errormsg means the request succeeded. The body is then parsed as JSON,
                // "result" is compared to "success" ignoring case, and "content" holds the token.
                if (hpm.Errormsg.Trim().Equals(""))
                {
                    JObject jobj = (JObject)JsonConvert.DeserializeObject(res);
                    if (jobj["result"].ToString().ToLower() == "success")
                    {
                        m_token = jobj["content"].ToString();
                        m_timeoutTimer.AutoReset = true;
                        m_timeoutTimer.Interval = 2000;
                        // Removing and then adding the handler keeps exactly one subscription when
                        // GetToken runs more than once.
                        m_timeoutTimer.Elapsed -= M_timeoutTimer_Elapsed;
                        m_timeoutTimer.Elapsed += M_timeoutTimer_Elapsed;
                        m_timeoutTimer.Start();
                        // Reset before the first send, so the immediate SendToken below counts as
                        // attempt 1.
                        m_repetNum = 0;
                        SendToken(m_token);
                    }
                    else
                    {
                        string str = jobj["message"].ToString();
                        InfoLog.write("url：" + strUrl + "获取tocket失败，失败消息为" + res, true);
                    }
                }
                else
                {
                    InfoLog.write("url：" + strUrl + "获取tocket失败，失败消息为" + hpm.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("发送Token到课前助手出错：" + ex.Message + ex.StackTrace, true);
            }
        }

        private static void M_timeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SendToken(m_token);
        }

        private static void SendToken(string token)
        {
            // Incremented before the check, so this call counts as an attempt whether it sends or
            // stops.
            m_repetNum++;
            if (m_repetNum > 3)
            {
                m_timeoutTimer.Stop();
                if (StartUpEventHandler != null)
                {
                    StartUpEventHandler(false);
                }
                return;
            }
            DSMSG dp = new DSMSG();
            dp.COMMAND = "tokenToPreTeach";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = token;
            dp.TARGETPORT = 38319;
            DsUdpCustomObject obj = new DsUdpCustomObject();
            dp.EVENTSENDER = obj;
            // Each send gets a fresh DsUdpCustomObject as EVENTSENDER, with Obj_UDPRequestHandler
            // subscribed to its UDPRequestHandler event.
            obj.UDPRequestHandler += Obj_UDPRequestHandler;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
        }

        private static void Obj_UDPRequestHandler(DSMSG msg)
        {
            // Only a success reply to the token stops the timer; any other reply is ignored and
            // the retries go on.
            if (msg.COMMAND == "returnTokenToPreTeach" && msg.CUSTOM == "success")
            {
                // After the timer stops, the action stored in m_type runs, with the payload saved
                // by StartPreLessonAssistant.
                m_timeoutTimer.Stop();
                if (m_type == EDITDESK)
                {
                    SendDeskPath();
                }
                else if (m_type == STARTLESSON)
                {
                    StartLesson();
                }
            }
        }
        /// <summary>
        /// 初始化udp服务
        /// </summary>
        private static void InitUdpServer()
        {
            try
            {
                // Each instance is created only if absent, so repeated calls reuse the existing
                // sender and receiver.
                if (DsUdpSend.m_DsUdpSend == null)
                {
                    DsUdpSend.m_DsUdpSend = new DsUdpSend();
                }
                if (DsUdpReceive.m_DsUdpReceive == null)
                {
                    DsUdpReceive.m_DsUdpReceive = new DsUdpReceive();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; an instance that failed to construct stays null.
                InfoLog.write("初始化课前助手 Udp服务 报错" + ex.Message, true);
            }
        }

        private static void SendDeskPath()
        {
            DSMSG dp = new DSMSG();
            dp.COMMAND = "openDisk";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = m_deskPath;
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
            // Success is reported right after sending, without waiting for any reply from the
            // helper.
            if (StartUpEventHandler != null)
            {
                StartUpEventHandler(true);
            }
        }

        /// <summary>
        /// 退出教学
        /// </summary>
        public static void ExitPreTeach()
        {
            bool needStartPretech = false;
            // If the helper is not running there is nothing to end, so exit is allowed at once.
            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName == "DsPreTeachEnd")
                {
                    needStartPretech = true;
                    break;
                }
            }
            if (!needStartPretech)
            {
                if (FlexAllowExitEventHandler != null)
                {
                    FlexAllowExitEventHandler();
                }
                return;
            }
            // With the helper running, it is told to end the class with payload "1". Exit is then
            // allowed without waiting for a reply.
            DSMSG dp = new DSMSG();
            dp.COMMAND = "endClass";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = "1";
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
            if (FlexAllowExitEventHandler != null)
            {
                FlexAllowExitEventHandler();
            }
        }
        /// <summary>
        /// 开始上课教材展示
        /// </summary>
        public static void StartLesson()
        {
            // Sends the payload saved by StartPreLessonAssistant (or an empty string if none was
            // saved) and reports success right after sending.
            DSMSG dp = new DSMSG();
            dp.COMMAND = "courseShowCMD";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = m_startLessonStr;
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
            if (StartLessonEventHandler != null)
            {
                StartLessonEventHandler(true);
            }
        }
        /// <summary>
        /// 结束上课
        /// </summary>
        public static void EndLesson()
        {
            // Uses a fixed text payload and reports success as soon as the message is sent.
            DSMSG dp = new DSMSG();
            dp.COMMAND = "endLessonCMD";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = "中途结束课程";
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
            if (EndLessonEventHandler != null)
            {
                EndLessonEventHandler(true);
            }
        }
        /// <summary>
        /// 返回教学桌面
        /// </summary>
        public static void ReturnDeskTop(string customstr)
        {
            // This method and the four below each send their command with the caller's payload and
            // a new GUID to port 38319. None of them raises an event.
            DSMSG dp = new DSMSG();
            dp.COMMAND = "returnDeskTopCMD";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = customstr;
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
        }
        /// <summary>
        /// 返回电子白板
        /// </summary>
        public static void ReturnWhiteBoard(string customstr)
        {
            DSMSG dp = new DSMSG();
            dp.COMMAND = "returnWhiteBoardCMD";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = customstr;
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
        }
        /// <summary>
        /// 最小化窗口
        /// </summary>
        public static void MinSize(string customstr)
        {
            DSMSG dp = new DSMSG();
            dp.COMMAND = "minSizeCMD";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = customstr;
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
        }
        /// <summary>
        /// 进入上一页
        /// </summary>
        public static void GoToPrePage(string customstr)
        {
            DSMSG dp = new DSMSG();
            dp.COMMAND = "goToPrePageCMD";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = customstr;
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
        }
        /// <summary>
        /// 进入下一页
        /// </summary>
        public static void GoToNextPage(string customstr)
        {
            DSMSG dp = new DSMSG();
            dp.COMMAND = "goToNextPageCMD";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = customstr;
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
        }
        /// <summary>
        /// 接收到消息入口
        /// </summary>
        /// <param name="msg"></param>
        private static void MessagePoster_MessageHandler(DSMSG msg)
        {
            // Startup confirmation from the helper begins the token exchange on a new thread, so
            // the HTTP call, with a timeout of up to 15 s, does not block the thread that
            // delivered the message.
            if (msg.COMMAND == "preTeachEnvInit")
            {
                if (msg.CUSTOM == "startupSuccess")
                {
                    //发送token给课前助手
                    Thread thread = new Thread(GetToken);
                    thread.Start();
                }
            }
            else if (msg.COMMAND == "")
            {
            }
            else if (msg.COMMAND == "displayStudentListCMD")
            {
                // Window work is queued onto the class member window's dispatcher thread. The
                // m_bShowSelectClassWindow flag stops a second selection dialog opening while one
                // is shown, since ShowDialog blocks until it closes.
                ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    if (SystemConfigInfo.m_bShowSelectClassWindow)
                    {
                        return;
                    }
                    SZSelectClassWindow szSelectClassWindow = new SZSelectClassWindow();
                    SystemConfigInfo.m_bShowSelectClassWindow = true;
                    szSelectClassWindow.ShowDialog();
                    SystemConfigInfo.m_bShowSelectClassWindow = false;
                    // If the dialog is cancelled, it is closed and nothing is sent. If confirmed,
                    // the main window is ensured, the class type is set and coursePreComplete is
                    // sent with an empty payload.
                    if (!szSelectClassWindow.Sure)
                    {
                        szSelectClassWindow.Close();
                        return;
                    }
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow == null)
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow = new TeachingMainWindows();
                        ManageWindows.m_staticmanagewindows.m_mainwindow.SetMainWindow();
                    }
                    StaticVariableEnum.ctClassType = Enumeration.ClassType.DSEKClassType;
                    RespondStartLesson("");
                }));
            }
            else if (msg.COMMAND == "courseShowCMD")
            {
                // Creation is only queued here; the forwarding check below runs right away on this
                // thread, so it forwards only if a main window already exists at that moment.
                if (ManageWindows.m_staticmanagewindows.m_mainwindow == null)
                {
                    ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow = new TeachingMainWindows();
                        ManageWindows.m_staticmanagewindows.m_mainwindow.SetMainWindow();
                    }));
                }
            }
            // Every message, including the ones handled above, is also passed to the main window's
            // handler on the dispatcher thread when that window exists.
            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
            {
                ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow.MessagePoster_MessageHandler(msg);
                    }
                }));
            }
        }
        /// <summary>
        /// 开始上课
        /// </summary>
        public static void RespondStartLesson(string customstr)
        {
            DSMSG dp = new DSMSG();
            // Reply sent to the helper once the class selection has been confirmed.
            dp.COMMAND = "coursePreComplete";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = customstr;
            dp.TARGETPORT = 38319;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
        }
        /// <summary>
        /// 发送token到flex
        /// </summary>
        public static void SendTokenToFlex()
        {
            // Repeats the startup token flow: the retry counter is reset, the 2-second timer
            // restarts, and a success reply again triggers the action in m_type.
            Thread thread = new Thread(GetToken);
            thread.Start();
        }
        /// <summary>
        /// 发送token到黑板系统
        /// </summary>
        public static void SendTokenToOffice()
        {
            Thread thread = new Thread(GetTokenToOffice);
            thread.Start();
        }
        /// <summary>
        /// 获取token并发送到黑板系统
        /// </summary>
        private static void GetTokenToOffice()
        {
            #region 请求token
            // Same login request as GetToken, but without the retry timer. The token is sent once
            // to port 38321, and no reply is awaited.
            string strUrl = SystemConfigInfo.s_server + "/DraraTiaService/login.action?username=" + UserInfo.s_login_name + "&t=" + StaticFunctionHelper.CreateRandomNum();
            HttpParamsModel hpm = new HttpParamsModel();
            hpm.Outtimer = 15000;
            hpm.Url = strUrl;
            try
            {
                string res = WebUtil.HttpWebRequestAPI(hpm);
                if (hpm.Errormsg.Trim().Equals(""))
                {
                    JObject jobj = (JObject)JsonConvert.DeserializeObject(res);
                    if (jobj["result"].ToString().ToLower() == "success")
                    {
                        m_token = jobj["content"].ToString();
                        SendMessageToOffice("sendTokenForConnect", m_token);
                    }
                    else
                    {
                        string str = jobj["message"].ToString();
                        InfoLog.write("url：" + strUrl + "获取tocket失败，失败消息为" + res, true);
                    }
                }
                else
                {
                    InfoLog.write("url：" + strUrl + "获取tocket失败，失败消息为" + hpm.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("发送Token到课前助手出错：" + ex.Message + ex.StackTrace, true);
            }
            #endregion
        }

        /// <summary>
        /// 发送登录信息给黑板电脑
        /// </summary>
        public static void SendLoginMessageToOffice()
        {
            // Sends the stored login JSON to port 38321, base64-encoded and then compressed by
            // SendMessageToOffice.
            SendMessageToOffice("returnLoginMessage", RalvaRia.ObvoTor.UserInfo.s_login_json);
        }
        /// <summary>
        /// 发送课前助手消息到黑板系统
        /// </summary>
        public static void SendMessageToOffice(string command, string customstr = "")
        {
            string message = "";
            // For a null or empty customstr the message is sent with an empty CUSTOM. Otherwise
            // the text is base64-encoded first and the result gzip-compressed.
            if (!String.IsNullOrEmpty(customstr))
            {
                message = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(customstr));
            }
            DSMSG dp = new DSMSG();
            dp.COMMAND = command;
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = message;
            dp.TARGETPORT = 38321;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
        }
        /// <summary>
        /// 发送消息给自己
        /// </summary>
        public static void SendMessageToMyself(string customstr)
        {
            DSMSG dp = new DSMSG();
            dp.COMMAND = "notifySelf";
            dp.GUID = Guid.NewGuid().ToString();
            dp.CUSTOM = customstr;
            // Port 38320 is used here, apart from the helper's 38319 and the 38321 used for
            // messages sent by SendMessageToOffice.
            dp.TARGETPORT = 38320;
            DsUdpSend.m_DsUdpSend.SendMessage(dp);
        }
    }
}
