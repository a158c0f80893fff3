using NewScreenTool;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;

using System.Diagnostics;

using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObviBex
{
    /// <summary>
    /// Dispose only sets IsDisposed and suppresses finalization. It does not stop the timer,
    /// disconnect m_mqttclient or remove the event handlers that StartMQTTClient adds to the static
    /// screen tools.
    /// </summary>
    public class MQTTThread : IDisposable
    {
        /// <summary>
        /// 等待发送的消息集合
        /// </summary>
        struct MQTTMSG
        {
            /// <summary>
            /// One queued publish: the destination topic and the message text. The text is encoded
            /// as UTF-8 only at the moment it is published.
            /// </summary>
            public string topic;
            public string msg;
        }
        /// <summary>
        /// mqtt客户端，供窗体发送消息
        /// </summary>
        public MqttClient m_mqttclient;

        /// <summary>
        /// Current layout of the synchronized screen windows, kept as a string: "0" until a layout
        /// command arrives, "1" for a single window, "4" or "6" for the grids. Comparisons use
        /// string Equals, so any other value reaching SetNumOfScreen or code 53 is stored but shows
        /// no layout. Commands 6, 8, 11, 54, 55 and 56 branch or return early on this value.
        /// </summary>
        private string m_screennum = "0";

        /// <summary>
        /// 标记是否正在关闭
        /// </summary>
        private bool m_isclosing = false;

        /// <summary>
        /// 标记是否要进入关闭状态线程
        /// </summary>
        private bool m_isfinallyclose = false;

        /// <summary>
        /// 标记是否第一次启动推送屏幕
        /// </summary>
        private bool m_isfirststartscreen = true;

        /// <summary>
        /// 当前客户端屏幕工具
        /// </summary>
        public ManageScreen m_screentool;

        /// <summary>
        /// 监控同步屏幕工具
        /// </summary>
        private MiroVio.ManageScreen m_managescreen;

        /// <summary>
        /// 推送视频流的IP
        /// </summary>
        private string m_pushscreenip = "";

        /// <summary>
        /// 连接服务器时启动的定时器
        /// </summary>
        private System.Timers.Timer m_timer;

        /// <summary>
        /// 是否执行标记，用于慢慢排队发送消息
        /// </summary>
        public bool m_flag = true;

        /// <summary>
        /// 发送消息的线程是否正在执行
        /// </summary>
        private bool m_bRunning;

        /// <summary>
        /// 待发送消息队列
        /// </summary>
        private ConcurrentQueue<MQTTMSG> m_wait_send_msgs = new ConcurrentQueue<MQTTMSG>();

        /// <summary>
        /// Creates the local screen tool and also stores it in the static
        /// ManageScreen.m_mangeScreen, so a second MQTTThread replaces the first one's tool there.
        /// The two close handlers are wired before StartMQTTClient runs. If they fire that early,
        /// SendMsgToTopic drops their messages because m_mqttclient is still null, but their layout
        /// changes still happen.
        /// </summary>
        public MQTTThread()
        {
            m_screentool = new ManageScreen();
            ManageScreen.m_mangeScreen = m_screentool;
            m_screentool.CloseUserPushScreenHandler += M_screentool_CloseUserPushScreenHandler;
            m_screentool.CloseAllScreenHandler += M_screentool_CloseAllScreenHandler;
        }
        #region 弹窗工具事件处理
        /// <summary>
        /// Runs when the local screen tool reports that all pushes are closed. The teacher is told
        /// first, then the layout falls back to a single window using the same three steps as
        /// CloseScreenFrom. With no teacher logged in the topic is empty and SendMsgToTopic skips
        /// the send, but the layout is still reset.
        /// </summary>
        private void M_screentool_CloseAllScreenHandler()
        {
            SendMsgToTopic(ObviBex.DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.CloseAllUserPushScreen("1"));
            m_screennum = "1";
            m_screentool.m_type = 1;
            m_screentool.SetFormStyle("1");
        }
        /// <summary>
        /// 关闭单个用户的推送，需要通知教师端窗口中对应的推送值清空
        /// </summary>
        /// <param name="user"></param>
        private void M_screentool_CloseUserPushScreenHandler(string user)
        {
            // The teacher always gets the close notice. The user whose push stopped gets a second
            // message only when that user is not the teacher, so a teacher-owned push produces one
            // message instead of two.
            SendMsgToTopic(ObviBex.DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.CloseUserPushScreen(user));
            if (user != ObviBex.DsUseParam.m_staticuseparam.m_teacherusername)
            {
                //同时为发送关闭推送的人发送消息
                SendMsgToTopic(user, StaticUseParamJsonObject.CloseStudentPushScreen(user));
            }
        }
        #endregion

        /// <summary>
        /// 启动MQTT客户端
        /// </summary>
        public void StartMQTTClient()
        {
            // The synchronized-screen manager is created first because every handler wired at the
            // end of this method forwards to it. Those handlers exist only after this line, so
            // none of them can see a null m_managescreen.
            m_managescreen = new MiroVio.ManageScreen();
            // A new five-second timer is built on every call. It is started only when the first
            // connect fails. AutoReset then runs ReconnectMQTTServer on every tick until
            // MqttClientMsgSubscribed stops the timer.
            m_timer = new System.Timers.Timer(5000);
            m_timer.Interval = 5000;    //执行间隔时间,单位为毫秒  
            m_timer.AutoReset = true;
            m_timer.Elapsed += new System.Timers.ElapsedEventHandler(ReconnectMQTTServer);
            // Any earlier client is disconnected and released before a new one takes its place, so
            // two clients are never kept in the field at once.
            if (m_mqttclient != null)
            {
                m_mqttclient.Disconnect();
                m_mqttclient = null;
                GC.Collect();
            }
            // This handler and the screen-event handlers below are added with +=, so each call of
            // StartMQTTClient adds them again. A second call would make every one of these events
            // run its handler twice.
            StaticThreadMsgTool.StaticSendStateCodeEvent += ThreadMsgToolSendStateCode;
            try
            {
                //MQTT客户端服务器地址和端口，先默认写死
                m_mqttclient = new MqttClient("127.0.0.1");
                //连接断开的通知事件
                m_mqttclient.ConnectionClosed += MqttClientConnectionClosed;
                //消息发布成功的通知事件
                m_mqttclient.MqttMsgPublished += MqttClientMsgPublished;
                //接收消息的通知事件
                m_mqttclient.MqttMsgPublishReceived += MqttClientMsgPublishReceived;
                //订阅主题成功的通知事件
                m_mqttclient.MqttMsgSubscribed += MqttClientMsgSubscribed;
                //主题取消订阅成功的通知事件
                m_mqttclient.MqttMsgUnsubscribed += MqttClientMsgUnsubscribed;
                //连接服务器，ObviBex是客户端名称
                m_mqttclient.Connect("ObviBex");

                //订阅相关主题
                string[] topics = { "server_topic", "whiteboard_topic" };
                // Both topics are subscribed at QoS 2 (exactly once), the same level the private
                // SendMsgToTopic uses when publishing.
                byte[] qos_levels = { MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE, MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE };
                m_mqttclient.Subscribe(topics, qos_levels);
            }
            catch (Exception ex)
            {
                // A failed connect or subscribe is logged and passed to the reconnect timer. The
                // screen-event wiring below runs either way, so the screen tools respond to their
                // own events while the broker is unreachable.
                ObviBex.DsUseParam.m_staticuseparam.m_log.Error("ObviBex连接异常：" + ex.Message);
                m_timer.Start();
            }
            #region 同步推送相关
            // These subscriptions connect the static event hubs to this instance. State reports go
            // to GetScreenState and ScreenEventToolScreenStateReturn, a close message resets the
            // layout, and each Screen_Event_Tool command event is forwarded to m_managescreen by a
            // one-line handler.
            StaticExceptionTool.StaticStateMessageEvent += GetScreenState;
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.ScreenStateReturn += ScreenEventToolScreenStateReturn;
            StaticExceptionTool.StaticCloseMessageEvent += ExceptionToolCloseMessage;
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.ShowScreenFormEvent += ScreenEventToolShowScreenForm;
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StartPushScreenEvent += ScreenEventToolStartPushScreen;
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.Zoom_BigEvent += ScreenEventToolZoomBig;
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.Zoom_SmallEvent += ScreenEventToolZoomSmall;
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StopPushScreenEvent += ScreenEventToolStopPushScreen;
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.CloseScreenFormEvent += ScreenEventToolCloseScreenForm;
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StopScreenEvent += ScreenEventToolStopScreen;
            #endregion
        }

        /// <summary>
        /// 重新连接MQTTServer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReconnectMQTTServer(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Repeats the connect, handler wiring and subscribe sequence of StartMQTTClient on a
            // timer thread. A successful pass does not stop the timer here. It keeps ticking until
            // the subscribe acknowledgement reaches MqttClientMsgSubscribed, which stops it and
            // resets the interval.
            try
            {
                //MQTT客户端服务器地址和端口，先默认写死
                m_mqttclient = new MqttClient("127.0.0.1");
                //连接断开的通知事件
                m_mqttclient.ConnectionClosed += MqttClientConnectionClosed;
                //消息发布成功的通知事件
                m_mqttclient.MqttMsgPublished += MqttClientMsgPublished;
                //接收消息的通知事件
                m_mqttclient.MqttMsgPublishReceived += MqttClientMsgPublishReceived;
                //订阅主题成功的通知事件
                m_mqttclient.MqttMsgSubscribed += MqttClientMsgSubscribed;
                //主题取消订阅成功的通知事件
                m_mqttclient.MqttMsgUnsubscribed += MqttClientMsgUnsubscribed;
                //连接服务器，ObviBex是客户端名称
                m_mqttclient.Connect("ObviBex");

                //订阅相关主题
                string[] topics = { "server_topic", "whiteboard_topic" };
                byte[] qos_levels = { MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE, MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE };
                m_mqttclient.Subscribe(topics, qos_levels);
                DsUseParam.m_staticuseparam.m_log.Error("重启MQTTClient——ObviBex成功");
            }
            catch (Exception ex)
            {
                //连接异常
                DsUseParam.m_staticuseparam.m_log.Error("MQTTThread_ERROR_003:" + ex.Message + ",位置：" + ex.StackTrace);
                // Back-off: each failure adds ten seconds while the interval is at most 45
                // seconds. Starting from 5000 ms, the ticks become 15000, 25000, 35000, 45000 and
                // then 55000 ms. At 55000 the test fails, so the interval stays there until a
                // successful subscribe or a closed connection sets it back to 5000.
                try
                {
                    //这里时间一定要计算，不然对端口有无法释放的可能性，这会导致出现系统异常
                    //45秒之后，就不要再增加间隔时间了
                    if (m_timer.Interval <= 45000)
                    {
                        m_timer.Interval += 10000;
                    }

                    // A half-built client is disconnected, closed and set to null, so the next
                    // tick starts from a new MqttClient. The forced garbage collections run only
                    // on this failure path.
                    if (m_mqttclient != null)
                    {

                        m_mqttclient.Disconnect();

                        m_mqttclient.Close();

                        m_mqttclient = null;
                        GC.SuppressFinalize(this);
                        //强制回收
                        GC.Collect();

                        //回收所有放弃的对象
                        GC.WaitForPendingFinalizers();

                        //在一次强制回收
                        GC.Collect();
                    }
                }
                catch (Exception e1)
                {
                    DsUseParam.m_staticuseparam.m_log.Error("MQTTThread_ERROR_002:" + ex.Message + ",位置：" + ex.StackTrace);
                }
            }
        }

        #region 同步推送事件处理

        /// <summary>
        /// 关闭同步推送窗口
        /// </summary>
        private void ScreenEventToolCloseScreenForm()
        {
            // Each handler in this region only forwards a Screen_Event_Tool event to
            // m_managescreen with its arguments unchanged. Window numbers arrive as strings such
            // as "1".."6", and names are display names.
            m_managescreen.CloseScreenForm();
        }
        /// <summary>
        /// 停止所有同步窗口的视频流端点
        /// </summary>
        private void ScreenEventToolStopScreen()
        {
            // StopScreenEvent maps to StopAllScreens, which ends the stream of every synchronized
            // window. StopPushScreenEvent below ends only the window it names.
            m_managescreen.StopAllScreens();
        }
        /// <summary>
        /// 停止某个同步窗口的视频流
        /// </summary>
        /// <param name="local"></param>
        /// <param name="ip"></param>
        /// <param name="name"></param>
        private void ScreenEventToolStopPushScreen(string local, string ip, string name)
        {
            m_managescreen.StopPushScreen(local, ip, name);
        }
        /// <summary>
        /// 同步窗口四屏中的指定窗口缩小为小窗口
        /// </summary>
        /// <param name="local"></param>
        /// <param name="name"></param>
        private void ScreenEventToolZoomSmall(string local, string name)
        {
            m_managescreen.Zoom_Small(local, name);
        }
        /// <summary>
        /// 全屏显示指定的同步窗口
        /// </summary>
        /// <param name="local"></param>
        /// <param name="name"></param>
        private void ScreenEventToolZoomBig(string local, string name)
        {
            m_managescreen.Zoom_Big(local, name);
        }
        /// <summary>
        /// 开始同步推送屏幕
        /// </summary>
        /// <param name="local"></param>
        /// <param name="ip"></param>
        /// <param name="name"></param>
        private void ScreenEventToolStartPushScreen(string local, string ip, string name)
        {
            // local is the window number, ip the source of the stream and name the label shown for
            // it. All three are passed to m_managescreen exactly as the event delivered them.
            m_managescreen.StartPushScreen(local, ip, name);
        }

        /// <summary>
        /// 显示服务器端视图
        /// </summary>
        /// <param name="num"></param>
        private void ScreenEventToolShowScreenForm(string num)
        {
            // num selects the layout of the synchronized form and takes the same "1", "4" and "6"
            // values that SetNumOfScreen sends.
            m_managescreen.ShowScreenForm(num);
        }
        /// <summary>
        /// 响应服务器返回消息
        /// </summary>
        /// <param name="code">数字代码</param>
        /// <param name="msg">消息详情</param>
        /// <param name="offline_login">离线登录标记</param>
        private void ThreadMsgToolSendStateCode(StaticThreadMsgTool.CodeEnum code, string msg, string offline_login)
        {
            // Turns a state code from StaticThreadMsgTool into MQTT replies. msg is a
            // '/'-separated record, and each branch indexes it directly, so a record with too few
            // fields throws IndexOutOfRangeException to whoever raised the event. Codes other than
            // the three handled here are ignored.
            switch (code)
            {
                case StaticThreadMsgTool.CodeEnum.LOGIN_CODE:
                    {
                        //msg结构 学生登陆验证结果，参数分别是用户名/登陆结果(1成功，0失败)/原因/班级ID/人员ID/身份ID/学生姓名/核心类型
                        string[] result = msg.Split('/');

                        // Field 1 is the verdict, and "1" means accepted. Field 2 equal to "5"
                        // selects the teacher branch; any other value in field 2 is handled as a
                        // student login.
                        if (result[1].Equals("1"))
                        {
                            if (result[2].Equals("5"))//教师端登陆验证通过
                            {
                                // new_push tells the teacher client whether it starts fresh ("1")
                                // or rejoins ("0"). A username not yet in m_teaconinfo, or one
                                // marked "false" by a code 31 logout, gets "1" and is marked
                                // "true". A username already marked "true" gets "0" only when
                                // m_teacherstatus is "1". Example: a first login adds the key and
                                // sends "1". A second login with no logout in between, while
                                // m_teacherstatus is "1", sends "0".
                                string new_push = "1";//0：用人单位   1：教师
                                if (!DsUseParam.m_staticuseparam.m_teaconinfo.ContainsKey(result[0]))
                                {
                                    DsUseParam.m_staticuseparam.m_teaconinfo.Add(result[0], "true");
                                    new_push = "1";
                                }
                                else
                                {
                                    if (DsUseParam.m_staticuseparam.m_teaconinfo[result[0]].Equals("false"))
                                    {
                                        new_push = "1";
                                        DsUseParam.m_staticuseparam.m_teaconinfo[result[0]] = "true";
                                    }
                                    else
                                    {
                                        if (DsUseParam.m_staticuseparam.m_teacherstatus.Equals("1"))
                                        {
                                            new_push = "0";
                                        }
                                        else
                                        {
                                            new_push = "1";
                                        }
                                    }
                                }
                                // The answer goes to a topic named after the teacher's username,
                                // and null is passed for the class ID in this branch. class_topic
                                // and whiteboard_gettopic are then told that a teacher is online.
                                SendMsgToTopic(result[0], StaticUseParamJsonObject.StaticLoginAnsTeacherJson("1", null,
                              result[4], result[5], result[6], new_push, result[7], offline_login));
                                SendMsgToTopic("class_topic", StaticUseParamJsonObject.StaticTeaLoginSuccess());
                                SendMsgToTopic("whiteboard_gettopic", StaticUseParamJsonObject.StaticTeaLoginSuccess());
                            }
                            else//学生登陆验证成功
                            {


                                //向已存储的学生信息中逐个查询，获取满足该学生用户名的字段信息，发送到学生端
                                JArray jarray = DsUseParam.m_staticuseparam.m_stuarr;

                                // Every m_stuarr entry whose user matches gets an answer carrying
                                // that entry's ClientID. Duplicate entries therefore produce
                                // duplicate answers, and a username missing from the list gets no
                                // answer at all.
                                int lenth = jarray.Count;

                                for (int i = 0; i < lenth; i++)
                                {
                                    if (result[0].Equals((string)jarray[i]["user"]))
                                    {
                                        SendMsgToTopic(result[0], StaticUseParamJsonObject.StaticLoginAnsStuJson("1", result[3],
                                      result[4], result[5], result[6], result[7], result[0],
                                      (string)jarray[i]["ClientID"], offline_login));

                                    }
                                }
                            }
                        }
                        else
                        {
                            // A rejected login is answered with status "0" and takes the client ID
                            // from field 8, so a rejection record needs at least nine fields. The
                            // student-format answer is used here whether the rejected user is a
                            // teacher or a student.
                            SendMsgToTopic(result[0], StaticUseParamJsonObject.StaticLoginAnsStuJson("0", result[3],
                                result[4], result[5], result[6], result[7], result[0], result[8], offline_login));
                        }
                    }
                    break;
                case StaticThreadMsgTool.CodeEnum.LOGIN_CODE_REPEAT:
                    {
                        // Repeat-login notices: field 0 names the receiving topic and field 1 is
                        // handed to the JSON builder. The two repeat codes differ only in which
                        // builder formats the answer.
                        string[] result = msg.Split('/');
                        SendMsgToTopic(result[0], StaticUseParamJsonObject.StaticReturnRepeatLoginJson(result[1]));
                    }
                    break;
                case StaticThreadMsgTool.CodeEnum.LOGIN_CODE_REPEAT2:
                    {
                        string[] result = msg.Split('/');
                        SendMsgToTopic(result[0], StaticUseParamJsonObject.StaticReturnRepeatLoginJson2(result[1]));
                    }
                    break;
            }

        }
        /// <summary>
        /// 很早以前写的工具代码，可以根据参数控制公司总部的数据弹窗的开启和关闭
        /// </summary>
        /// <param name="style">需要操作的弹窗数量代号</param>
        /// <param name="local">该次操刚刚涉及到的弹窗编号</param>
        /// <param name="state">弹窗状态</param>
        /// <param name="ip">操作弹窗的IP</param>
        /// <param name="name">操作的学生姓名</param>
        private void ScreenEventToolScreenStateReturn(string style, string local, string state, string ip, string name)
        {
            // A report from a layout other than the current one is dropped. For example, a late
            // report from a four-window grid is ignored after the layout has switched to a single
            // window.
            if (!m_screennum.Equals(style))
            {
                return;
            }
            try
            {
                // local is one-based and becomes the zero-based slot number for the "no:" field,
                // so local "3" is reported as no:2. A non-numeric local throws here, and the empty
                // catch below discards the whole report.
                int i = Int32.Parse(local);
                i--;//将ip数组的序列号设置为当前所操作的窗体

                switch (style)
                {
                    case "1":
                        {
                            if (state.Equals("success"))
                            {
                                // In single-window mode the pushing IP is remembered on success
                                // and cleared on error, and the slot is always reported as no:0.
                                // The text has the form "type:X/ip:Y/name:Z/code:C/no:N", which
                                // GetScreenState splits on '/' and then on ':'.
                                m_pushscreenip = ip;
                                StaticExceptionTool.SendStateMessage("type:" +
                                    "PushScreenSuccess/ip:" + m_pushscreenip + "/name:" + name + "/code:0/no:0");
                                //通知总部，获取成功的状态
                            }
                            else if (state.Equals("error"))
                            {

                                StaticExceptionTool.SendStateMessage("type:" +
                                    "PushScreenError/ip:" + ip + "/name:" + name + "/code:error/no:0");
                                //通知总部，获取异常的状态
                                if (m_screennum.Equals("1"))//如果是最大化才控制关闭该窗口
                                {
                                    // On error the single window is closed and
                                    // m_isfirststartscreen is reset, so the next SetIPToShowScreen
                                    // opens the form again before starting a push. The outer check
                                    // has already required style "1", so this inner test passes
                                    // whenever this branch runs.
                                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.CloseScreenForm();
                                    m_isfirststartscreen = true;

                                }
                                m_pushscreenip = "";
                            }
                        }
                        break;
                    case "4":
                        {
                            // The grid layouts report success, error, or any other state as Close,
                            // each with its zero-based slot. The "4" and "6" branches differ only
                            // in the type prefix of the text.
                            if (state.Equals("success"))
                            {
                                StaticExceptionTool.SendStateMessage("type:" +
                                    "PushFourScreenSuccess/ip:" + ip + "/name:" + name + "/code:0/no:" + i.ToString());
                                //通知总部，获取成功的状态
                            }
                            else if (state.Equals("error"))
                            {
                                StaticExceptionTool.SendStateMessage("type:" +
                                    "PushFourScreenError/ip:" + ip + "/name:" + name + "/code:error/no:" + i.ToString());

                            }
                            else
                            {
                                StaticExceptionTool.SendStateMessage("type:" +
                                    "Close/ip:" + ip + "/name:" + name + "/code:close/no:" + i.ToString());
                            }
                        }
                        break;
                    case "6":
                        {
                            if (state.Equals("success"))
                            {
                                StaticExceptionTool.SendStateMessage("type:" +
                                    "PushSixScreenSuccess/ip:" + ip + "/name:" + name + "/code:0/no:" + i.ToString());
                                //通知总部，获取成功的状态
                            }
                            else if (state.Equals("error"))
                            {
                                StaticExceptionTool.SendStateMessage("type:" +
                                    "PushSixScreenError/ip:" + ip + "/name:" + name + "/code:error/no:" + i.ToString());

                            }
                            else
                            {
                                StaticExceptionTool.SendStateMessage("type:" +
                                    "Close/ip:" + ip + "/name:" + name + "/code:close/no:" + i.ToString());
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 异常工具的关闭消息，应支持双屏
        /// </summary>
        private void ExceptionToolCloseMessage()
        {
            // Resets the local tool to a single window and sets m_screennum to "1". Unlike
            // ClosePushScreen, it does not close the synchronized window form.
            CloseScreenFrom();//关闭双屏弹窗、
            m_screennum = "1";
        }
        /// <summary>
        /// 处理服务端连接异常消息
        /// </summary>
        /// <param name="msg"></param>
        private void GetScreenState(string msg)//处理异常状态的工具
        {
            // Nothing is reported while no teacher is logged in, because every result from this
            // method goes to the teacher's topic.
            if (DsUseParam.m_staticuseparam.m_teacherusername == "")
            {
                return;
            }
            string[] mes;
            // mes[0] must look like "type:X" and mes[1] like "ip:Y". Each is split on ':' and part
            // 1 is used, so a message missing ':' in either part throws IndexOutOfRangeException
            // to whoever raised the event.
            mes = GetTrueMessage(msg);
            // The order of the tests matters: Success first, then PingError, then Error, because
            // "PingError" also contains "Error". The teacher receives "1" for success, "2" for a
            // ping failure, "3" for any other error and "0" for everything else. Example:
            // "type:PushFourScreenError/ip:..." fails the first two tests and sends "3", while
            // "type:Close/..." reaches the last branch and sends "0".
            if (mes[0].Split(':')[1].ToString().Contains("Success"))
            {
                string username = "";//当前用户名
                // The IP is resolved to a username. The teacher's IP maps to the teacher.
                // Otherwise m_stuarr is scanned without a break, so the last student with that IP
                // wins, and an unknown IP leaves the username empty while the result is still
                // sent.
                if (mes[1].Split(':')[1].ToString().Equals(DsUseParam.m_staticuseparam.m_teacherip))
                {
                    username = DsUseParam.m_staticuseparam.m_teacherusername;
                    SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticPushScreenResult("1", username));
                }
                else
                {
                    JArray jarray = DsUseParam.m_staticuseparam.m_stuarr;
                    int lenth = jarray.Count;

                    //向已存储的学生信息中逐个查询，获取满足该学生用户名的字段信息，发送到教师端

                    for (int i = 0; i < lenth; i++)
                    {
                        if (mes[1].Split(':')[1].ToString().Equals((string)jarray[i]["ip"]))
                        {
                            username = (string)jarray[i]["user"];

                        }
                    }
                    SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticPushScreenResult("1", username));
                }
            }
            else if (mes[0].Split(':')[1].ToString().Contains("PingError"))//ping过不去，直接发送消息给teacherusername
            {
                // A ping failure also raises a local state message before the teacher is told. The
                // IP lookup that follows matches the success branch.
                StaticThreadMsgTool.SendStateMessage(DsMessageInfoStatic.ShowMessageInfo(DsMessageInfoStatic.MessageCollectEnum.MESSAGE_SCREEN_PINGERROR));
                string username = "";//当前用户名
                if (mes[1].Split(':')[1].ToString().Equals(DsUseParam.m_staticuseparam.m_teacherip))
                {
                    username = DsUseParam.m_staticuseparam.m_teacherusername;

                    SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticPushScreenResult("2", username));
                }
                else
                {
                    JArray jarray = DsUseParam.m_staticuseparam.m_stuarr;
                    int lenth = jarray.Count;

                    //向已存储的学生信息中逐个查询，获取满足该学生用户名的字段信息，发送到教师端

                    for (int i = 0; i < lenth; i++)
                    {
                        Trace.WriteLine("测试：" + (string)jarray[i]["ip"]);
                        if (mes[1].Split(':')[1].ToString().Equals((string)jarray[i]["ip"]))
                        {
                            username = (string)jarray[i]["user"];
                        }
                    }
                    SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticPushScreenResult("2", username));
                }
            }
            else if (mes[0].Split(':')[1].ToString().Contains("Error"))
            {
                string username = "";//当前用户名
                if (mes[1].Split(':')[1].ToString().Equals(DsUseParam.m_staticuseparam.m_teacherip))
                {
                    username = DsUseParam.m_staticuseparam.m_teacherusername;
                    SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticPushScreenResult("3", username));
                }
                else
                {
                    JArray jarray = DsUseParam.m_staticuseparam.m_stuarr;
                    int lenth = jarray.Count;

                    //向已存储的学生信息中逐个查询，获取满足该学生用户名的字段信息，发送到教师端

                    for (int i = 0; i < lenth; i++)
                    {
                        if (mes[1].Split(':')[1].ToString().Equals((string)jarray[i]["ip"]))
                        {
                            username = (string)jarray[i]["user"];

                        }
                    }
                    SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticPushScreenResult("3", username));
                }
            }
            else
            {
                string username = "";//当前用户名
                if (mes[1].Split(':')[1].ToString().Equals(DsUseParam.m_staticuseparam.m_teacherip))
                {
                    username = DsUseParam.m_staticuseparam.m_teacherusername;

                    SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticPushScreenResult("0", username));
                }
                else
                {
                    JArray jarray = DsUseParam.m_staticuseparam.m_stuarr;
                    int lenth = jarray.Count;

                    //向已存储的学生信息中逐个查询，获取满足该学生用户名的字段信息，发送到教师端

                    for (int i = 0; i < lenth; i++)
                    {
                        if (mes[1].Split(':')[1].ToString().Equals((string)jarray[i]["ip"]))
                        {
                            username = (string)jarray[i]["user"];
                        }
                    }
                    SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticPushScreenResult("0", username));
                }
            }

        }
        /// <summary>
        /// 结构化处理服务端进行消息处理的解析工作
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private string[] GetTrueMessage(string msg)
        {
            // String.Split keeps empty parts, so the array has one element per '/' plus one.
            // Callers read elements 0 and 1, so the text must contain at least one '/'.
            return msg.Split('/');
        }


        /// <summary>
        /// Delegate types in this region match the signatures of the private screen methods beside
        /// them (SetNumOfScreen, SetIPToShowScreen, SetIPsToShowScreen, ZoomScreen and the close
        /// methods).
        /// </summary>
        public delegate void SetNumOfScreenDelegate(string num);
        /// <summary>
        /// 开启双屏或者四屏，修改最大化窗口显示样式，供界面线程执行
        /// </summary>
        /// <param name="num"></param>
        private void SetNumOfScreen(string num)
        {
            // A request for the layout already shown does nothing, so repeated code 5 messages do
            // not reopen the form. Any change resets m_isfirststartscreen, so the next
            // single-window push opens its form again. Values other than "1", "4" or "6" are
            // stored in m_screennum but show nothing.
            if (m_screennum.Equals(num))
            {
                return;
            }
            m_screennum = num;

            switch (m_screennum)
            {
                case "1":
                    m_isfirststartscreen = true;
                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.ShowScreenForm("1");
                    break;
                case "4":
                    m_isfirststartscreen = true;
                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.ShowScreenForm("4");
                    break;
                case "6":
                    m_isfirststartscreen = true;
                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.ShowScreenForm("6");
                    break;
            }
        }
        public delegate void ShowPushScreenDelegate(string ip, string name);
        /// <summary>
        /// 开始视频流推送（IP为0.0.0.0时，停止视频流推送）
        /// </summary>
        /// <param name="ip"></param>
        private void SetIPToShowScreen(string ip, string name)
        {
            if (ip.Equals("0.0.0.0"))
            {
                MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.CloseScreenForm();
                m_isfirststartscreen = true;//停止推送

            }
            else
            {
                if (m_isfirststartscreen)
                {
                    m_isfirststartscreen = false;
                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.ShowScreenForm("1");
                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StartPushScreen("1", ip, name);
                }
                else
                {
                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StopPushScreen("1", ip, name);
                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StartPushScreen("1", ip, name);
                }
            }

        }

        public delegate void ShowScreensDelegate(string no, string ip, string control, string name);
        /// <summary>
        /// 向其他窗口推送视频流
        /// </summary>
        /// <param name="no">窗口编码</param>
        /// <param name="ip">视频流推送地址</param>
        /// <param name="control">1：开启 0:关闭</param>
        private void SetIPsToShowScreen(string no, string ip, string control, string name)
        {
            // The arguments are packed into a struct and handed to a new background thread on
            // every call, so the caller never waits on Screen_Event_Tool. Two quick calls for the
            // same window run on separate threads with no fixed order between them.
            PushScreenDataStruct pu = new PushScreenDataStruct();
            pu.m_ip = ip;
            pu.m_no = no;
            pu.m_control = control;
            pu.m_name = name;
            Thread screentop = new Thread(ThreadToPushScreen);
            screentop.IsBackground = true;
            screentop.Start(pu);
        }

        /// <summary>
        /// Carries one grid push command across the Thread.Start(object) boundary. Because it is a
        /// struct, it is boxed when passed and unboxed by the cast in ThreadToPushScreen.
        /// </summary>
        struct PushScreenDataStruct
        {
            public string m_no;
            public string m_ip;
            public string m_control;
            public string m_name;
        }
        /// <summary>
        /// 使用线程分发视频流
        /// </summary>
        /// <param name="rc"></param>
        private void ThreadToPushScreen(object rc)
        {
            try
            {
                // The window number is shifted up by one before use: no "0" becomes window "1" and
                // no "3" becomes window "4". A non-numeric no or a wrong object type throws, and
                // the empty catch ends the thread without logging.
                PushScreenDataStruct pssd = (PushScreenDataStruct)rc;

                //窗体序号加1，因为1号窗体被手机端自己占用着
                int index = Int32.Parse(pssd.m_no);
                index++;
                // control "0" stops the window with the given IP and name. Any other value starts
                // it.
                if (pssd.m_control.Equals("0"))
                {
                    //ip为0.0.0.0时停止服务器端收流
                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StopPushScreen(index.ToString(), pssd.m_ip, pssd.m_name);
                }
                else
                {

                    MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StartPushScreen(index.ToString(), pssd.m_ip, pssd.m_name);
                }
            }
            catch (Exception ex)
            {
                //不打印
            }
        }

        public delegate void ZoomScreenDelegate(string local, string control);
        /// <summary>
        /// 控制双屏、四屏中单个窗口的大小和当前主窗口视频流开关
        /// </summary>
        /// <param name="local"></param>
        /// <param name="control"></param>
        private void ZoomScreen(string local, string control)
        {
            // Parsing happens outside the try, so a non-numeric local throws straight to the
            // caller. Local "2" addresses window "3". control "1" enlarges the window, "0" shrinks
            // it and anything else does nothing. The name argument is always passed empty.
            int No_index = Int32.Parse(local);
            No_index++;
            try
            {
                switch (control)
                {
                    case "1":
                        MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.Zoom_Big(No_index.ToString(), "");
                        break;
                    case "0":
                        MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.Zoom_Small(No_index.ToString(), "");
                        break;
                }
            }
            catch (Exception e)
            {
                throw;
            }
        }
        public delegate void CloseScreenFormDelegate();
        /// <summary>
        /// 关闭本地端显示的服务端弹出窗体（所有）提供工作窗体修改样式
        /// </summary>
        private void CloseScreenFrom_old()
        {
            // Closes the synchronized window form through the event hub. Code 5 with num "1" takes
            // this path after setting m_screennum itself.
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.CloseScreenForm();
        }
        /// <summary>
        /// 关闭本地端显示的服务端弹出窗体（所有）提供工作窗体修改样式
        /// </summary>
        private void CloseScreenFrom()
        {
            // Resets both records of the layout together: m_screennum here, plus m_type and the
            // form style on the local tool. Code 53 with num "1" and the close-all handler perform
            // the same three steps inline.
            m_screennum = "1";
            m_screentool.m_type = 1;
            m_screentool.SetFormStyle("1");
        }
        /// <summary>
        /// 定时器触发的方法，检查是否可以关闭窗体
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public void theout(object source, System.Timers.ElapsedEventArgs e)
        {
            // Has the Elapsed signature of System.Timers.Timer. The layout is reset only when
            // m_isfinallyclose is set and m_isclosing is not.
            if (m_isfinallyclose)
            {
                if (m_isclosing)
                {
                    return;
                }
                CloseScreenFrom();
            }

        }
        public delegate void ClosePushScreenDelegate();
        /// <summary>
        /// 异常工具关闭消息
        /// </summary>
        private void ClosePushScreen()
        {
            // Only closes the synchronized form. m_screennum and m_isfirststartscreen are left as
            // they are, unlike the error path in ScreenEventToolScreenStateReturn.
            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.CloseScreenForm();
        }

        #endregion

        #region MQTT事件处理

        /// <summary>
        /// 监听MQTT客户端推送过来的消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MqttClientMsgPublishReceived(object sender, MqttMsgPublishEventArgs e)
        {
            try
            {
                // Runs inside the client's publish-received event and dispatches first by topic,
                // then by the JSON "code" field. Any exception that escapes a branch is caught by
                // the empty outer catch and the message is dropped; one example is ToString on a
                // missing field, where the indexer returns null. Replies are queued through
                // SendMsgToTopic and published either on this thread or by whichever thread is
                // already draining the queue.
                DsUseParam.m_staticuseparam.m_log.Info("接收到来自客户端的消息：" + e.Topic);

                switch (e.Topic)
                {
                    case "server_topic":
                        {
                            //将json数据转化为对象类型并赋值给listdata
                            string recv_msg = Encoding.UTF8.GetString(e.Message);

                            // In this log line the body of any message containing a "pwd" key is
                            // replaced by a placeholder text, so login passwords do not appear
                            // here.
                            DsUseParam.m_staticuseparam.m_log.Info("接收到来自客户端的消息：" + e.Topic + ":" + (recv_msg.Contains("\"pwd\"") ? "(登录消息，内容已省略)" : recv_msg));
                            JObject json = JObject.Parse(recv_msg);

                            // code is required. A message without it throws here and is dropped by
                            // the outer catch before any branch runs.
                            string code = json["code"].ToString();

                            try//防止传过来的数据中不包含restore字段
                            {
                                // A message flagged with restore "1" is appended to
                                // m_restoremsglist before dispatch, so it is kept even if its own
                                // branch fails later. The inner catch keeps a malformed restore
                                // field from stopping dispatch.
                                if (json.Property("restore") != null && json.Property("restore").ToString() != "" && json["restore"].ToString() == "1")
                                {
                                    DsUseParam.m_staticuseparam.m_restoremsglist.Add(recv_msg);
                                }
                            }
                            catch (Exception exception)
                            {
                                DsUseParam.m_staticuseparam.m_log.Info("MQTTThread_ERROR_004:" + exception.Message + ",位置：" + exception.StackTrace);

                            }


                            switch (code)
                            {
                                case "0":
                                    {
                                        // Login request. The branch fills in user details and
                                        // hands everything to StaticThreadMsgTool.SendLoginInfo.
                                        // user, id, dsideal and status must be present, or the
                                        // message is dropped.
                                        string user = json["user"].ToString();
                                        string id = json["id"].ToString();
                                        string statedictionaryinfo = json["dsideal"].ToString();
                                        string status = json["status"].ToString();
                                        string pwd = "";
                                        string name = "";
                                        string jgid = "";


                                        //离线登录要特殊处理
                                        if (DsUseParam.m_staticuseparam.m_isOffLine)
                                        {
                                            // Offline mode resolves the user from locally stored
                                            // data. A match sets pwd to an empty string and fills
                                            // the class, person, identity and name fields. An
                                            // unknown user gets an error reply and processing
                                            // stops.
                                            UserInfo ui = GetUserInfoByUserName(user);
                                            if (ui.m_bHaveUser)
                                            {
                                                json["pwd"] = "";
                                                json["class_id"] = ui.Class_Id;
                                                json["person_id"] = ui.Person_Id;
                                                json["identify_id"] = ui.Identity_Id;
                                                json["person_name"] = ui.Person_Name;
                                            }
                                            else
                                            {
                                                //发送离线登录不成功的消息
                                                SendMsgToTopic(user, StaticUseParamJsonObject.UserErrorMessage());
                                                return;
                                            }
                                        }
                                        else//下面是在线登录的人员信息部分
                                        {
                                            // An online login needs a usable person_id: a missing
                                            // field, an empty value or the text "null" in any
                                            // casing all get the error reply. Example:
                                            // "person_id": "NULL" is rejected because the
                                            // comparison uses ToLower.
                                            if (json.Property("person_id") == null || 
                                                (json.Property("person_id") != null && (json["person_id"].ToString() == "" || json["person_id"].ToString().ToLower() == "null")))//这里会通过MQTT将用户登录信息发送给回去，中介格式存在问题
                                            {
                                                SendMsgToTopic(user, StaticUseParamJsonObject.UserErrorMessage());
                                                return;
                                            }

                                        }

                                        // pwd, person_name and identify_id are read without checks
                                        // from here on. In online mode a message lacking any of
                                        // them throws and is dropped.
                                        pwd = json["pwd"].ToString();
                                        name = json["person_name"].ToString();
                                        jgid = json["identify_id"].ToString();

                                        //教师端0123，学生端1234
                                        string type = "";
                                        // A missing new_push makes the indexer return null,
                                        // ToString then throws, and the catch falls back to "1".
                                        try
                                        {
                                            type = json["new_push"].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            type = "1";
                                        }


                                        // Broadcast handling uses the login status, the person
                                        // name and jgid before the login details are sent on.
                                        StaticThreadMsgTool.HandleBroadcast(status, name, jgid);//处理广播问题

                                        // Offline logins pass the rewritten JSON, with the blanked
                                        // pwd and the filled fields, while online logins pass the
                                        // message text exactly as received.
                                        if (DsUseParam.m_staticuseparam.m_isOffLine)
                                        {
                                            //离线登录每次登录，都单独存放记录，然后，程序退出再统一上传
                                            recv_msg = json.ToString();
                                        }

                                        StaticThreadMsgTool.SendLoginInfo(user, pwd, recv_msg, id, statedictionaryinfo, type);
                                    }
                                    break;
                                case "4"://更新代码
                                    {
                                        // Only sets the update flag. Nothing in this class reads
                                        // m_startupdate.
                                        DsUseParam.m_staticuseparam.m_startupdate = "1";
                                    }
                                    break;
                                case "5"://开启,双屏、四屏
                                    {
                                        // num "1" forces single mode and closes the synchronized
                                        // form directly, bypassing SetNumOfScreen. Other values go
                                        // through SetNumOfScreen, which ignores a repeat of the
                                        // current layout. The teacher gets the acknowledgement in
                                        // both cases.
                                        string num = json["num"].ToString();
                                        //同步修改视频流视图


                                        if (num.Equals("1"))
                                        {
                                            m_screennum = "1";
                                            CloseScreenFrom_old();
                                        }

                                        else
                                        {
                                            SetNumOfScreen(num);
                                        }
                                        SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticDelipScreen(num, "1"));
                                    }
                                    break;
                                case "6":
                                    {
                                        // A push command promotes an unset layout to single-window
                                        // mode. The target's IP and name come from the last
                                        // matching m_stuarr entry. When the user is the teacher,
                                        // the teacher's stored IP and name override them.
                                        if (m_screennum.Equals("0"))
                                        {
                                            m_screennum = "1";
                                        }
                                        //向学生推送视频流
                                        string user = json["user"].ToString();
                                        string pos = json["pos"].ToString();
                                        string on = json["on"].ToString();
                                        JArray jarray = DsUseParam.m_staticuseparam.m_stuarr;

                                        int lenth = jarray.Count;

                                        //向已存储的学生信息中逐个查询，获取满足该学生用户名的字段信息，发送到学生
                                        string student_ip = "";
                                        string name1 = "";
                                        for (int i = 0; i < lenth; i++)
                                        {
                                            if (user.Equals((string)jarray[i]["user"]))
                                            {
                                                student_ip = (string)jarray[i]["ip"];
                                                name1 = (string)jarray[i]["name"];
                                            }
                                        }
                                        if (DsUseParam.m_staticuseparam.m_teacherusername.Equals(user))
                                        {
                                            student_ip = DsUseParam.m_staticuseparam.m_teacherip;
                                            name1 = DsUseParam.m_staticuseparam.m_teachername;
                                        }

                                        if (on.Equals("2"))
                                        {
                                            if (m_screennum.Equals("1"))
                                            {
                                                SetIPToShowScreen("0.0.0.0", name1);
                                            }
                                            else
                                            {
                                                SetIPsToShowScreen(pos, "127.0.0.1", "0", name1);
                                            }
                                        }

                                        // An unknown user ends processing here, after any stop
                                        // above has already been issued.
                                        if (student_ip.Equals(""))
                                        {
                                            return;
                                        }
                                        // Single mode goes to SetIPToShowScreen on the calling
                                        // thread. Grid modes use SetIPsToShowScreen with control
                                        // "1" to start or "0" to stop, each on its own background
                                        // thread, where pos is shifted up by one.
                                        if (m_screennum.Equals("1"))
                                        {
                                            if (on.Equals("2"))
                                            {
                                                SetIPToShowScreen("0.0.0.0", name1);
                                            }
                                            else
                                            {
                                                SetIPToShowScreen(student_ip, name1);
                                            }
                                        }
                                        else
                                        {
                                            if (on.Equals("2"))
                                            {
                                                SetIPsToShowScreen(pos, student_ip, "0", name1);
                                            }
                                            else
                                            {
                                                SetIPsToShowScreen(pos, student_ip, "1", name1);
                                            }

                                        }
                                    }
                                    break;
                                case "8"://停止所有同步窗口的视频流
                                    {

                                        // Stops all synchronized streams, unless no layout has
                                        // been chosen yet.
                                        if (m_screennum.Equals("0"))
                                        {
                                            return;
                                        }
                                        MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StopScreens();
                                    }
                                    break;
                                case "11"://关闭同步窗口或停止视频流
                                    {

                                        // Single mode closes the form, mode "0" does nothing, and
                                        // a grid mode stops the streams while leaving the grid
                                        // open.
                                        if (m_screennum.Equals("1"))
                                        {
                                            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.CloseScreenForm();
                                        }
                                        else if (m_screennum.Equals("0"))
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            MiroVio.Tools.ScreenEventTool.Screen_Event_Tool.StopScreens();
                                        }
                                    }
                                    break;
                                case "12":
                                    {
                                        try
                                        {
                                            // A missing act is swallowed by the empty catch, which
                                            // leaves the previous m_listencarefully value in
                                            // place.
                                            var act = json["act"].ToString();
                                            DsUseParam.m_staticuseparam.m_listencarefully = act;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                    break;
                                case "24":
                                    {
                                        try
                                        {
                                            var act = json["act"].ToString();
                                            // Same pattern as code 12, for the classroom lock flag
                                            // m_lock.
                                            DsUseParam.m_staticuseparam.m_lock = act;
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                    break;
                                case "31":
                                    {


                                        try
                                        {
                                            // Logout. Client IDs present in m_errorlogininfo are
                                            // ignored entirely, so a logout from such a connection
                                            // changes no state.
                                            string user = json["user"].ToString();

                                            string clientid = json["id"].ToString();

                                            if (DsUseParam.m_staticuseparam.m_errorlogininfo.ContainsKey(clientid))
                                            {
                                                return;
                                            }

                                            // A user who was being monitored loses that role on
                                            // logout, which releases the block that code 49
                                            // checks.
                                            if (DsUseParam.m_staticuseparam.m_monitoruser.Equals(user))
                                            {
                                                DsUseParam.m_staticuseparam.m_monitoruser = "";
                                            }

                                            //收到学生下线消息后，从内存中移除掉断开连接学生的存储信息。以学生该用户名为条件，逐条查询内存
                                            if (DsUseParam.m_staticuseparam.m_teacherusername.Equals(user))
                                            {
                                                // Teacher logout. When grab-screen mode is active,
                                                // lock and unlock entries are removed from the
                                                // restore list; keepLast55 false removes every 55 as
                                                // well. class_topic, whiteboard_sendtopic and
                                                // restore_topic are then told that grab mode has
                                                // ended.
                                                BigDataTool.m_staticbigdatatool.m_teaperson_id = 0;
                                                if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)//--20180411---
                                                {
                                                    ClearCode_9_10_55_56(false);

                                                    DsUseParam.m_staticuseparam.m_bIsRobberScreen = false;
                                                    //如果当前断开的是抢课状态下的教师，需要发送抢课状态关闭的指令给課纲和白板
                                                    m_screentool.m_isBRobScreen = false;

                                                    SendMsgToTopic("class_topic", StaticUseParamJsonObject.CloseRobScreen());
                                                    SendMsgToTopic("whiteboard_sendtopic", StaticUseParamJsonObject.CloseRobScreen());

                                                    SendMsgToTopic("restore_topic", StaticUseParamJsonObject.CloseRobScreen());
                                                }

                                                // Marking the teacher "false" makes the next teacher
                                                // login in ThreadMsgToolSendStateCode compute
                                                // new_push "1" again.
                                                if (DsUseParam.m_staticuseparam.m_teaconinfo.ContainsKey(DsUseParam.m_staticuseparam.m_teacherusername))
                                                {
                                                    DsUseParam.m_staticuseparam.m_teaconinfo[DsUseParam.m_staticuseparam.m_teacherusername] = "false";
                                                }

                                                // The state and log messages read the teacher
                                                // fields, so they must run before those fields are
                                                // cleared below.
                                                StaticThreadMsgTool.SendLoginStateMessage(StaticThreadMsgTool.StatusEnum.T0.ToString(), DsUseParam.m_staticuseparam.m_teacherusername,
                                                    DsUseParam.m_staticuseparam.m_teachername, "0.0.0");
                                                StaticThreadMsgTool.SendStateMessage("教师：" + DsUseParam.m_staticuseparam.m_teachername + " 退出登录");

                                                DsUseParam.m_staticuseparam.m_teacherusername = "";
                                                DsUseParam.m_staticuseparam.m_teachername = "";
                                                DsUseParam.m_staticuseparam.m_teacherip = "";
                                                DsUseParam.m_staticuseparam.m_teachercore = "";
                                                // An active broadcast mark is turned off, because
                                                // the teacher session that owned it has ended.
                                                if (DsUseParam.m_staticuseparam.m_broadcastmark == "1")
                                                {
                                                    DsUseParam.m_staticuseparam.m_broadcastmark = "0";
                                                }

                                                DsUseParam.m_staticuseparam.m_monitoruser = "";//当老师退出时，将监控用户清空

                                                SendMsgToTopic("class_topic", StaticUseParamJsonObject.StaticTeaOffline("", ""));
                                                SendMsgToTopic("whiteboard_gettopic", StaticUseParamJsonObject.StaticTeaOffline("", ""));
                                            }
                                            else
                                            {
                                                // Only the first matching entry is handled, and the
                                                // break matters. Remove shifts the later entries
                                                // while the loop keeps its old lenth, so continuing
                                                // after a removal would read past the end of the
                                                // array.
                                                JArray jarray = DsUseParam.m_staticuseparam.m_stuarr;

                                                int lenth = jarray.Count;

                                                for (int i = 0; i < lenth; i++)
                                                {
                                                    if (user.Equals((string)jarray[i]["user"]))
                                                    {
                                                        if (!DsUseParam.m_staticuseparam.m_teacherusername.Equals(""))
                                                        {
                                                            SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername,
                                                            StaticUseParamJsonObject.StaticTeaOffline((string)jarray[i]["user"], (string)jarray[i]["name"]));
                                                        }
                                                        else
                                                        {
                                                            Trace.WriteLine("学生离线，但是没有教师登录，不发送离线消息");
                                                        }

                                                        StaticThreadMsgTool.SendLoginStateMessage("0", (string)jarray[i]["user"], (string)jarray[i]["name"], "0.0.0");
                                                        StaticThreadMsgTool.SendStateMessage("学生：" + (string)jarray[i]["name"] + " 退出登录");

                                                        SendMsgToTopic("whiteboard_gettopic", StaticUseParamJsonObject.StaticSendStuInfoToWhiteBoard(jarray[i], false));
                                                        // Removal is done under m_lockobj, the lock object
                                                        // shared through DsUseParam.m_staticuseparam.
                                                        lock (DsUseParam.m_staticuseparam.m_lockobj)
                                                        {
                                                            DsUseParam.m_staticuseparam.m_stuarr.Remove(jarray[i]);
                                                        }

                                                        break;
                                                    }
                                                }
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            DsUseParam.m_staticuseparam.m_log.Error("MQTTThread_ERROR_001:" + ex.Message + ",位置：" + ex.StackTrace);
                                        }
                                    }
                                    break;
                                case "48"://登录成功通知
                                    {

                                        // Login confirmation. identify_id "5" is the teacher, and
                                        // the stored teacher fields, not the message, supply the
                                        // name and core. For a student, every matching m_stuarr
                                        // entry notifies the teacher (when one is logged in) and
                                        // the whiteboard. The name and core of the last match go
                                        // into the local state message, and both stay empty when
                                        // nothing matches.
                                        string identify_id = json["identify_id"].ToString();


                                        string user = json["user"].ToString();
                                        String username = "";
                                        string core = "";

                                        if (identify_id.Equals("5"))//教师端
                                        {
                                            StaticThreadMsgTool.SendLoginStateMessage(StaticThreadMsgTool.StatusEnum.T1.ToString(), DsUseParam.m_staticuseparam.m_teacherusername,
                                                DsUseParam.m_staticuseparam.m_teachername, DsUseParam.m_staticuseparam.m_teachercore);
                                            StaticThreadMsgTool.SendStateMessage("教师：" + DsUseParam.m_staticuseparam.m_teachername + " 登录成功");

                                        }
                                        else//学生端
                                        {
                                            //向已存储的学生信息中逐个查询，获取满足该学生用户名的字段信息
                                            JArray jarray = DsUseParam.m_staticuseparam.m_stuarr;

                                            int lenth = jarray.Count;

                                            for (int i = 0; i < lenth; i++)
                                            {
                                                if (user.Equals((string)jarray[i]["user"]))
                                                {
                                                    if (!DsUseParam.m_staticuseparam.m_teacherusername.Equals(""))
                                                    {
                                                        SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername,
                                                        StaticUseParamJsonObject.StaticStuLoginSuccess(user, (string)jarray[i]["name"],
                                                      (string)jarray[i]["core"], (string)jarray[i]["ver"],
                                                      (string)jarray[i]["push"], (string)jarray[i]["upgrade"], (string)jarray[i]["status"], (string)jarray[i]["ip"]));
                                                    }

                                                    username = (string)jarray[i]["name"];
                                                    core = (string)jarray[i]["core"];

                                                    SendMsgToTopic("whiteboard_gettopic", StaticUseParamJsonObject.StaticSendStuInfoToWhiteBoard(jarray[i], true));
                                                }
                                            }

                                            StaticThreadMsgTool.SendLoginStateMessage("1", user, username, core);
                                            StaticThreadMsgTool.SendStateMessage("学生：" + username + " 登录成功");
                                        }
                                    }
                                    break;
                                case "49"://监控代码
                                    {
                                        // Ignored while a user is being monitored, so a monitoring
                                        // session started by code 50 blocks broadcast changes
                                        // until it ends. A missing act or srcName leaves the
                                        // previous values in place.
                                        if (!DsUseParam.m_staticuseparam.m_monitoruser.Equals(""))
                                        {
                                            return;
                                        }
                                        try
                                        {
                                            DsUseParam.m_staticuseparam.m_broadcastmark = json["act"].ToString();//--20180316--
                                            DsUseParam.m_staticuseparam.m_broadcastname = json["srcName"].ToString();//--20180321--
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        //广播代码
                                        Process[] processes = Process.GetProcesses();
                                        // Only the first process named NewBroadcastServer is
                                        // killed because of the break, whereas code 50 kills every
                                        // process with that name.
                                        for (int i = 0; i < processes.Length; i++)
                                        {
                                            Process pro = processes[i];
                                            if (pro.ProcessName == "NewBroadcastServer")
                                            {
                                                pro.Kill(); break;
                                            }
                                        }

                                        // With mark "1", NewBroadcastServer.exe is started from
                                        // the application's startup folder with the argument
                                        // "haswindow", using Process.Start(path, args).
                                        if (DsUseParam.m_staticuseparam.m_broadcastmark.Equals("1"))
                                        {
                                            string workPath = Application.StartupPath + "\\NewBroadcastServer.exe"; //将路径转为字符串类型
                                            Process action = new Process();                         //新建进程
                                            ProcessStartInfo starinfo = new ProcessStartInfo();     //新建ProcessStartInfo类
                                            starinfo.RedirectStandardOutput = false;
                                            starinfo.RedirectStandardError = false;                 //转换错误信息
                                            starinfo.UseShellExecute = false;
                                            starinfo.CreateNoWindow = true;
                                            action.StartInfo = starinfo;
                                            Process.Start(workPath, "haswindow");

                                        }
                                    }
                                    break;
                                case "50"://同屏代码
                                    {
                                        // act "1" restarts NewBroadcastServer.exe with "nowindow"
                                        // and records the monitoring user, which makes code 49
                                        // ignore further messages. Any other act clears the
                                        // monitoring user and removes code 50 entries from the
                                        // restore list.
                                        var broadcast_action = json["act"].ToString();

                                        Process[] processes = Process.GetProcesses();
                                        for (int i = 0; i < processes.Length; i++)
                                        {
                                            Process pro = processes[i];
                                            if (pro.ProcessName == "NewBroadcastServer")
                                            {
                                                pro.Kill();
                                            }
                                        }

                                        if (broadcast_action.Equals("1"))
                                        {
                                            string workPath = Application.StartupPath + "\\NewBroadcastServer.exe"; //将路径转为字符串类型
                                            Process action = new Process();                         //新建进程
                                            ProcessStartInfo starinfo = new ProcessStartInfo();     //新建ProcessStartInfo类
                                            starinfo.RedirectStandardOutput = false;
                                            starinfo.RedirectStandardError = false;                 //转换错误信息
                                            starinfo.UseShellExecute = false;
                                            starinfo.CreateNoWindow = true;
                                            action.StartInfo = starinfo;
                                            Process.Start(workPath, "nowindow");

                                            DsUseParam.m_staticuseparam.m_monitoruser = json["user"].ToString();

                                        }
                                        else
                                        {
                                            DsUseParam.m_staticuseparam.m_monitoruser = "";

                                            //下面开始清除50数据
                                            ClearCode50();

                                        }



                                    }
                                    break;
                                case "53"://接收开启，双屏、四屏
                                    {
                                        // Layout change for the local screen tool. m_screennum and
                                        // the tool's m_type and form style are set together. A num
                                        // other than 1, 4 or 6 updates m_screennum only. Unlike
                                        // code 5 there is no same-layout check, so repeating a
                                        // layout applies the style again.
                                        string num = json["num"].ToString();

                                        if (num.Equals("1"))
                                        {
                                            m_screennum = "1";
                                            m_screentool.m_type = 1;
                                            m_screentool.SetFormStyle("1");
                                        }

                                        else
                                        {
                                            m_screennum = num;
                                            if (num.Equals("4"))
                                            {
                                                m_screentool.m_type = 4;
                                                m_screentool.SetFormStyle("4");
                                            }
                                            else if (num.Equals("6"))
                                            {
                                                m_screentool.m_type = 6;
                                                m_screentool.SetFormStyle("6");
                                            }
                                        }
                                        SendMsgToTopic(DsUseParam.m_staticuseparam.m_teacherusername, StaticUseParamJsonObject.StaticDelipScreen(num, "1"));
                                    }
                                    break;
                                case "54"://向窗口推送视频流
                                    {
                                        // Push to the local screen tool. An unset layout is
                                        // promoted to single mode, and the IP and name lookup
                                        // works as in code 6: the last matching student,
                                        // overridden by the teacher's stored values.
                                        if (m_screennum.Equals("0"))
                                        {
                                            m_screennum = "1";
                                            m_screentool.m_type = 1;
                                            m_screentool.SetFormStyle("1");
                                        }
                                        //向学生推送视频流
                                        string user = json["user"].ToString();
                                        string pos = json["pos"].ToString();
                                        string on = json["on"].ToString();
                                        JArray jarray = DsUseParam.m_staticuseparam.m_stuarr;

                                        int lenth = jarray.Count;

                                        //向已存储的学生信息中逐个查询，获取满足该学生用户名的字段信息，发送到学生
                                        string student_ip = "";
                                        string name_text = "";
                                        for (int i = 0; i < lenth; i++)
                                        {

                                            if (user.Equals((string)jarray[i]["user"]))
                                            {
                                                student_ip = (string)jarray[i]["ip"];
                                                name_text = (string)jarray[i]["name"];
                                            }
                                        }

                                        if (DsUseParam.m_staticuseparam.m_teacherusername.Equals(user))
                                        {
                                            student_ip = DsUseParam.m_staticuseparam.m_teacherip;
                                            name_text = DsUseParam.m_staticuseparam.m_teachername;
                                        }

                                        // Stop handling: single mode resets the form and clears
                                        // the tool's whole TCP list. The grid modes free only slot
                                        // pos and remove this user's TCP client. This runs before
                                        // the IP check, so a stop works even for a user who is no
                                        // longer listed.
                                        if (on.Equals("2"))
                                        {
                                            if (m_screennum.Equals("1"))
                                            {
                                                m_screentool.m_type = 1;
                                                m_screentool.SetFormStyle("1");
                                                m_screentool.ClearTCPList();

                                            }
                                            else if (m_screennum.Equals("4"))
                                            {

                                                m_screentool.ChangeScreenDic(pos, false);
                                                m_screentool.RemoveTcpClient(user);
                                            }
                                            else
                                            {
                                                m_screentool.ChangeScreenDic(pos, false);
                                                m_screentool.RemoveTcpClient(user);
                                            }
                                        }



                                        if (student_ip.Equals(""))
                                        {
                                            return;
                                        }
                                        
                                        // Single mode applies the single style again on every
                                        // command. Stops were fully handled above, so only starts
                                        // reach PushScreen. Mode "0" cannot get here because it
                                        // was promoted to "1" at the top.
                                        if (m_screennum.Equals("1"))
                                        {
                                            m_screentool.m_type = 1;
                                            m_screentool.SetFormStyle("1");
                                            if (on.Equals("2"))
                                            {

                                            }
                                            else
                                            {
                                                m_screentool.PushScreen(student_ip, pos, name_text, user);
                                            }
                                        }
                                        else if (m_screennum.Equals("4"))
                                        {
                                            if (on.Equals("2"))
                                            {
                                                m_screentool.ChangeScreenDic(pos, false);
                                                m_screentool.RemoveTcpClient(user);
                                            }
                                            else
                                            {
                                                m_screentool.PushScreen(student_ip, pos, name_text, user);
                                            }
                                        }
                                        else if (m_screennum.Equals("6"))
                                        {
                                            if (on.Equals("2"))
                                            {
                                                m_screentool.ChangeScreenDic(pos, false);
                                                m_screentool.RemoveTcpClient(user);
                                            }
                                            else
                                            {
                                                m_screentool.PushScreen(student_ip, pos, name_text, user);
                                            }
                                        }
                                    }
                                    break;
                                case "55"://恢复——锁屏
                                    {
                                        
                                        // Before restoring, lock and unlock entries are pruned
                                        // from the restore list so that only the newest 55
                                        // remains. Then, unless no layout is set, single mode
                                        // resets its style and the grid modes clear all their
                                        // slots.
                                        ClearCode_9_10_55_56(true);

                                        if (m_screennum.Equals("0"))
                                        {
                                            return;
                                        }
                                        switch (m_screennum)
                                        {
                                            case "1":
                                                m_screentool.m_type = 1;
                                                m_screentool.SetFormStyle("1");
                                                break;
                                            case "4":
                                                m_screentool.ClearAllValue();
                                                break;
                                            case "6":
                                                m_screentool.ClearAllValue();
                                                break;
                                        }
                                    }
                                    break;
                                case "56"://恢复——解屏
                                    {

                                        // Same layout reset as code 55, but the restore list is
                                        // left untouched.
                                        if (m_screennum.Equals("0"))
                                        {
                                            return;

                                        }
                                        switch (m_screennum)
                                        {
                                            case "1":
                                                m_screentool.m_type = 1;
                                                m_screentool.SetFormStyle("1");
                                                break;
                                            case "4":
                                                m_screentool.ClearAllValue();
                                                break;
                                            case "6":
                                                m_screentool.ClearAllValue();
                                                break;
                                        }
                                    }
                                    break;

                                case "59"://设置是否抢课状态--20180411--
                                    {
                                        try
                                        {
                                            // The flag is compared with bool.TrueString and
                                            // bool.FalseString ("True" and "False")
                                            // case-sensitively, so "true" or any other text leaves
                                            // both flags unchanged. DsUseParam and the screen tool
                                            // are always updated together.
                                            string isInGrabScreen = json["isInGrabScreen"].ToString();
                                            if (isInGrabScreen.Equals(bool.FalseString))
                                            {
                                                DsUseParam.m_staticuseparam.m_bIsRobberScreen = false;
                                                m_screentool.m_isBRobScreen = false;
                                            }
                                            else if (isInGrabScreen.Equals(bool.TrueString))
                                            {
                                                DsUseParam.m_staticuseparam.m_bIsRobberScreen = true;
                                                m_screentool.m_isBRobScreen = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DsUseParam.m_staticuseparam.m_log.Error("MQTTThread_ERROR_005:" + ex.Message + ",位置：" + ex.StackTrace);
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case "restore_topic":
                        {
                            // Maintains the restore lists. Code 23 goes to m_restoremsglistfile,
                            // codes 33, 14, 42 and 43 clear m_restoremsglist, and every other code
                            // is appended to it. A message without a code throws and is dropped by
                            // the outer catch.
                            string recv_msg = Encoding.UTF8.GetString(e.Message);

                            string code = JObject.Parse(recv_msg)["code"].ToString();

                            switch (code)
                            {
                                case "23":
                                    DsUseParam.m_staticuseparam.m_restoremsglistfile.Add(recv_msg);
                                    break;
                                case "33":
                                    DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
                                    break;
                                case "14":
                                    DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
                                    break;
                                case "42":
                                    DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
                                    break;
                                case "43":
                                    DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
                                    break;
                                default:
                                    DsUseParam.m_staticuseparam.m_restoremsglist.Add(recv_msg);
                                    break;
                            }

                        }
                        break;
                    case "whiteboard_topic":
                        {
                            string recv_msg = Encoding.UTF8.GetString(e.Message);
                            // Whiteboard requests: login ("0") and the student list request
                            // ("103") are answered on whiteboard_gettopic. Codes 12 and 24 set the
                            // same flags as on server_topic, but here a missing act throws to the
                            // outer catch.
                            string code = JObject.Parse(recv_msg)["code"].ToString();
                            switch (code)
                            {
                                case "0"://网页白板登录
                                    {
                                        SendMsgToTopic("whiteboard_gettopic", StaticUseParamJsonObject.StaticReturnControlStateToWhiteBoard());
                                    }
                                    break;
                                case "12"://仔细聆听状态切换
                                    {
                                        DsUseParam.m_staticuseparam.m_listencarefully = JObject.Parse(recv_msg)["act"].ToString();

                                    }
                                    break;
                                case "24"://课堂限制开关状态切换
                                    {
                                        DsUseParam.m_staticuseparam.m_lock = JObject.Parse(recv_msg)["act"].ToString();
                                    }
                                    break;
                                case "103"://获取学生信息列表
                                    {
                                        SendMsgToTopic("whiteboard_gettopic", StaticUseParamJsonObject.StaticSendStuInfoListToWhiteBoard());
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// 向MQTTServer发送消息
        /// </summary>
        /// <param name="topic">主题</param>
        /// <param name="msg">消息内容</param>
        public void SendMsgToTopic(string topic, string msg, int retrynum = 100)
        {
            try
            {
                // Messages are dropped without a log entry when no client exists or the topic is
                // null or empty. That happens for teacher-addressed messages while no teacher is
                // logged in. Otherwise the message is queued. The caller that finds m_bRunning
                // false becomes the sender and drains the queue on its own thread before
                // returning, while callers that find it true return at once and their message is
                // sent by that thread.
                if (m_mqttclient != null && topic != null && !topic.Equals(""))
                {
                    MQTTMSG msgtmp = new MQTTMSG();
                    msgtmp.topic = topic;
                    msgtmp.msg = msg;

                    //启动发送消息线程
                    // The enqueue and the flag are taken under the same lock under which the
                    // send loop clears the flag.
                    bool bStart;
                    // The enqueue and the m_bRunning test-and-set form one step under lock(this).
                    // Exactly one caller sees bStart true until the send loop clears the flag
                    // again.
                    lock (this)
                    {
                        m_wait_send_msgs.Enqueue(msgtmp);
                        bStart = !m_bRunning;
                        m_bRunning = true;
                    }
                    if (bStart)
                    {
                        StartSendMessage();
                    }
                }
            }
            catch (Exception e)
            {
                DsUseParam.m_staticuseparam.m_log.Info("MQTTThreadSendMessage_ERROR_001：" + e.Message + "，位置：" + e.StackTrace);
            }
        }
        /// <summary>
        /// 后台开启线程发送消息
        /// </summary>
        private void StartSendMessage()
        {
            try
            {
                // Runs on the thread of the caller that started it and serves every producer. It
                // dequeues and publishes until the queue is empty, sleeping 1 ms between rounds.
                // Each publish is synchronous and may retry, so one slow publish delays every
                // queued message and holds up the draining caller.
                while (m_bRunning)
                {
                    if (m_wait_send_msgs.Count > 0)
                    {
                        MQTTMSG msgtmp;
                        lock (m_wait_send_msgs)
                        {
                            // The lock on the queue serializes dequeue and publish. Only the
                            // draining thread enters it while m_bRunning is true.
                            if (m_wait_send_msgs.TryDequeue(out msgtmp))
                            {
                                SendMsgToTopic(msgtmp);
                            }
                        }
                        Thread.Sleep(1);
                    }
                    else
                    {
                        // Cleared only while the queue is still empty, so a message enqueued
                        // meanwhile is sent by this loop.
                        lock (this)
                        {
                            // The flag is recomputed under the same lock the producers use for
                            // their enqueue. If a message arrived after the Count check above, the
                            // flag stays true and the loop sends it. Otherwise the loop exits and
                            // the next producer starts a new drain.
                            m_bRunning = m_wait_send_msgs.Count > 0;
                        }
                        Thread.Sleep(1);
                    }
                }

            }
            catch (Exception e)
            {
                DsUseParam.m_staticuseparam.m_log.Info("MQTTThreadSendMessage_ERROR_003：" + e.Message + "，位置：" + e.StackTrace);
            }
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="msg"></param>
        /// <param name="retrynum"></param>
        private void SendMsgToTopic(MQTTMSG mqttmsg, int retrynum = 100)
        {
            try
            {
                // Each message is logged in full, then published as UTF-8 with QoS 2 and no retain
                // flag.
                DsUseParam.m_staticuseparam.m_log.Info("向主题：" + mqttmsg.topic + "发送消息：" + mqttmsg.msg);
                m_mqttclient.Publish(mqttmsg.topic, Encoding.UTF8.GetBytes(mqttmsg.msg), MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE, false);
            }
            catch (Exception e)
            {
                DsUseParam.m_staticuseparam.m_log.Info("MQTTThreadSendMessage_ERROR_002：" + e.Message + "，位置：" + e.StackTrace);
                DsUseParam.m_staticuseparam.m_log.Info("重新发送（" + retrynum + "）向主题：" + mqttmsg.topic + "发送消息：" + mqttmsg.msg);
                // On failure the method calls itself with retrynum one lower and stops after the
                // attempt made with 1. The default of 100 therefore allows up to 100 attempts in a
                // row with no delay between them.
                if (retrynum <= 1)
                {
                    return;
                }
                retrynum--;
                SendMsgToTopic(mqttmsg, retrynum);
            }
        }

        /// <summary>
        /// MQTT连接断开的通知事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MqttClientConnectionClosed(object sender, EventArgs e)
        {
            // When m_flag is false a lost connection is ignored. Otherwise the reconnect timer
            // restarts at 5 seconds, which discards any back-off left from earlier failures.
            if (!m_flag)
                return;
            DsUseParam.m_staticuseparam.m_log.Error("ObviBex客户端断开连接，准备重新订阅消息");
            try
            {
                //对事件循环周期Interval 赋值
                m_timer.Interval = 5000;
                m_timer.Start();
            }
            catch (Exception ex)
            {
                DsUseParam.m_staticuseparam.m_log.Error("ObviBex重新连接异常：" + ex.Message + "，位置：" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 消息发布成功的通知事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MqttClientMsgPublished(object sender, MqttMsgPublishedEventArgs e)
        {
            // Only writes a trace line for each acknowledged publish. The queue does not wait for
            // this event.
            Trace.WriteLine("消息发布成功");
        }

        /// <summary>
        /// 主题取消订阅成功的通知事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MqttClientMsgUnsubscribed(object sender, MqttMsgUnsubscribedEventArgs e)
        {
            // Any unsubscribe acknowledgement shows a modal box asking the user to restart the
            // software. The thread that raised the event is blocked until the box is dismissed.
            Trace.WriteLine("主题取消订阅成功");
            MessageBox.Show("理想讲师发生致命问题，请重新启动软件……", "注意");
        }

        /// <summary>
        /// 订阅主题成功的通知事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MqttClientMsgSubscribed(object sender, MqttMsgSubscribedEventArgs e)
        {
            // A subscribe acknowledgement ends reconnecting. A status message is raised, the
            // interval goes back to 5 seconds for the next outage, and the timer stops.
            StaticThreadMsgTool.SendStateMessage(DsMessageInfoStatic.ShowMessageInfo(DsMessageInfoStatic.MessageCollectEnum.MESSAGE_SERVER_MESSAGESUBSUCCESS) + '\n');
            m_timer.Interval = 5000;   //定时器事件5秒周期
            m_timer.Stop();
        }

        public bool IsDisposed;
        public void Dispose()
        {
            // Only marks the instance as disposed. The timer, the client and the handlers added to
            // static events stay as they are.
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 清除9和10
        /// </summary>
        /// <param name="keepLast55"></param>

        private void ClearCode_9_10_55_56(bool keepLast55)
        {
            try
            {
                // Walks m_restoremsglist from the end so that RemoveAt never shifts an entry not
                // yet visited. Codes 9, 10 and 56 are always removed. With keepLast55 false every
                // 55 is removed; with true, the first 55 met from the end, the newest one, is
                // kept. Example with codes [55, 9, 55, 10] and true: 10 is removed, the 55 at
                // index 2 is kept (i=1), 9 is removed and the 55 at index 0 is removed (i=2),
                // leaving [55]. An entry that fails to parse stops the walk and leaves the earlier
                // entries untouched.
                int i = 0;
                for (int index = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; index > -1; index--)
                {
                    string code = JObject.Parse(DsUseParam.m_staticuseparam.m_restoremsglist[index])["code"].ToString();

                    if (code == "9" || code == "10" || code == "56")//解锁
                    {
                        DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(index);
                    } 
                    else if(code=="55")//锁定
                    {
                        if (!keepLast55)
                        {
                            DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(index);
                        }
                        else
                        {
                            i++;
                            if (i > 1)
                            {
                                DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(index);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DsUseParam.m_staticuseparam.m_log.Error("MQTTThread_ERROR_006:" + ex.Message + ",位置：" + ex.StackTrace);
            }

        }

        /// <summary>
        /// 清除50
        /// </summary>
        private void ClearCode50()
        {
            try
            {
                // Uses the same backward walk as ClearCode_9_10_55_56 and removes every code 50
                // entry. A parse failure stops the walk and is logged.
                for (int index = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; index > -1; index--)
                {
                    string code = JObject.Parse(DsUseParam.m_staticuseparam.m_restoremsglist[index])["code"].ToString();

                    if (code == "50")
                    {
                        DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(index);
                    }

                }
            }
            catch (Exception ex)
            {
                DsUseParam.m_staticuseparam.m_log.Error("MQTTThread_ERROR_007:" + ex.Message + ",位置：" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Result of an offline user lookup. m_bHaveUser tells whether the other fields were filled
        /// from a match.
        /// </summary>
        struct UserInfo
        {
            public string User;
            public string Person_Id;
            public string Identity_Id;
            public string Class_Id;
            public string Person_Name;
            public bool m_bHaveUser;

        }

        private UserInfo GetUserInfoByUserName(string user)
        {
            // The teacher is matched against m_teacheruser, not m_teacherusername, and gets
            // identity "5". Students come from m_StudentInfoList with identity "6", and the first
            // match wins. Class_Id is set on the student path even when no student matches, while
            // m_bHaveUser stays false.
            UserInfo userinfo = new UserInfo();
            userinfo.m_bHaveUser = false;
            if (user == DsUseParam.m_staticuseparam.m_teacheruser)
            {
                userinfo.User = user;
                userinfo.Person_Id = DsUseParam.m_staticuseparam.m_userid;
                userinfo.Person_Name = DsUseParam.m_staticuseparam.m_teacherName_Offline;
                userinfo.Class_Id = DsUseParam.m_staticuseparam.m_classid;
                userinfo.Identity_Id = "5";//教师 
                userinfo.m_bHaveUser = true; ;
            }
            else
            {
                userinfo.Class_Id = DsUseParam.m_staticuseparam.m_classid;
                foreach (StudentInfoModel stuinfo in DsUseParam.m_staticuseparam.m_StudentInfoList)
                {
                    if (stuinfo.User == user)
                    {
                        userinfo.User = user;
                        userinfo.Person_Id = stuinfo.PersonId;
                        userinfo.Person_Name = stuinfo.UserName;
                        userinfo.Identity_Id = "6";
                        userinfo.m_bHaveUser = true;
                        break;
                    }
                }
            }

            return userinfo;
        }
        #endregion
    }
}
