/*
 * Connects the teacher client to an MQTT broker, turns each JSON message received on the
 * "teachassist" topic into calls on the application's windows and shared state, and publishes
 * replies. StartMQTTClient builds one M2Mqtt client for the host in SystemConfigInfo.mqtt_ip and
 * subscribes at QoS exactly-once. A System.Timers timer retries the connection after a failed
 * start or a closed connection, backing off by 10 s per failure, and the subscribe acknowledgement
 * stops it again. Received messages move from the library's thread to the WPF dispatcher and are
 * routed by their "opercommand" value. Outgoing messages pass through a queue drained by whichever
 * caller first finds it idle, except "radio_group" messages, which are only appended to the shared
 * restore list. The ClearCode methods prune that restore list by command name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using System.Diagnostics;
using System.Windows;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using System.Timers;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using RalvaRia.WindowsAPI;
using System.Threading;
using System.Collections.Concurrent;
using RalvaRia.SyreMex.Data;
using Lierda.WPFHelper;
using RalvaRia.ObteRix;
using Microsoft.Win32;
using System.Management;
using System.Net.NetworkInformation;
using ObviBex;

namespace RalvaRia.SyreMex.Tool.NetTools
{
    partial class MQTTTool
    {
        /// <summary>
        /// Shared instance; the message handlers below publish their replies through it rather than
        /// through the instance that received the message.
        /// </summary>
        public static MQTTTool m_staticmqtttool = new MQTTTool();
        /// <summary>
        /// The live client, replaced on every connect attempt. SendMsgToTopic checks it for null
        /// before queueing, and ReconnectMQTTServer sets it to null after cleaning up a failed
        /// attempt.
        /// </summary>
        public MqttClient m_mqttclient;
        /// <summary>
        /// Created in StartMQTTClient and never before, so the subscribe and connection-closed
        /// handlers, which use it, depend on StartMQTTClient having run first.
        /// </summary>
        private System.Timers.Timer m_timer = null;
        /// <summary>
        /// Changed only through Interlocked calls in ReconnectMQTTServer. Elapsed callbacks of a
        /// System.Timers.Timer run on pool threads and can overlap when a connect attempt outlasts
        /// the interval.
        /// </summary>
        private int m_timelock = 0;//0代表当前timer允许启动，1代表不允许启动
        /// <summary>
        /// While false, Mqttclient_Connectionclosed returns at once, so a closed connection neither
        /// clears the connected state nor starts the reconnect timer.
        /// </summary>
        internal bool flag = true;
        /// <summary>
        /// Messages waiting to be published. SendMsgToTopic(string, string) adds to it under
        /// lock(this), and StartSendMessage removes from it.
        /// </summary>
        private ConcurrentQueue<MQTTMSG> m_wait_send_msgs;

        /// <summary>
        /// Only creates the send queue; no connection is made until StartMQTTClient is called.
        /// </summary>
        public MQTTTool()
        {
            m_wait_send_msgs = new ConcurrentQueue<MQTTMSG>();
        }

        /// <summary>
        /// Builds the reconnect timer without starting it, drops any existing client, then connects
        /// and subscribes. If anything here throws, the error is logged and the timer is started,
        /// so ReconnectMQTTServer keeps trying every 5 s until a subscribe is acknowledged.
        /// </summary>
        public void StartMQTTClient()
        {
            //初始化mqtt的client
            try
            {
                // With AutoReset true the timer keeps firing at this interval until Stop is
                // called. ReconnectMQTTServer lengthens the interval and the subscribed handler
                // puts it back to 5000.
                m_timer = new System.Timers.Timer(5000);//时隔五秒尝试连接一次
                m_timer.Interval = 5000;
                m_timer.AutoReset = true;
                m_timer.Elapsed += ReconnectMQTTServer;

                // An earlier client is disconnected and dropped before a new one is built, so two
                // clients with the same client id are not left open from this path.
                if (m_mqttclient != null)
                {
                    m_mqttclient.Disconnect();
                    m_mqttclient = null;
                    GC.Collect();
                }

                // All five handlers are attached before Connect, so a close or an incoming message
                // that arrives right after connecting still reaches this class.
                m_mqttclient = new MqttClient(SystemConfigInfo.mqtt_ip);
                m_mqttclient.ConnectionClosed += Mqttclient_Connectionclosed;
                m_mqttclient.MqttMsgPublished += Mqttclient_Mqttmsgpublished;
                m_mqttclient.MqttMsgPublishReceived += Mqttclient_Mqttmsgpublishreceived;
                m_mqttclient.MqttMsgSubscribed += Mqttclient_Mqttmsgsubscribed;
                m_mqttclient.MqttMsgUnsubscribed += Mqttclient_Mqttmsgunsubscribed;
                // The client id is fixed. Under MQTT a broker that sees a second connection with
                // the same id ends the older one, which then raises ConnectionClosed on that older
                // client.
                m_mqttclient.Connect(@"teachassist_client");

#pragma warning disable CS0618 // “byte”已过时:“MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE has been deprecated along with Qos Level.CUstomers should use MqttQoSLevel Enum”
                // Topics and QoS levels are matched by index, so these two arrays must stay the
                // same length.
                string[] console_topic = { @"teachassist" };
                byte[] QoSLevels = { MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE };
#pragma warning restore CS0618 // “byte”已过时:“MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE has been deprecated along with Qos Level.CUstomers should use MqttQoSLevel Enum”

                // The broker's subscribe acknowledgement raises Mqttclient_Mqttmsgsubscribed,
                // which stops the timer and sends the login message. Startup therefore only counts
                // as finished once that handler runs.
                m_mqttclient.Subscribe(console_topic, QoSLevels);

                DSUtil.InfoLog.write(@"mqtt服务器连接开启完成", true);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"启动 mqtt client 失败==>"+ex.Message);
                DSUtil.InfoLog.write(@"启动 mqtt client 失败==>" + ex.Message, true);
                // Starting the timer here is the only retry for a failed first connect; each tick
                // then runs ReconnectMQTTServer.
                m_timer.Start();
            }
        }

        /// <summary>
        /// Timer callback that builds a fresh client and repeats the connect and subscribe steps.
        /// On failure it lengthens the interval and tears the failed client down. The finally block
        /// always releases m_timelock, so the next tick can try again even if the cleanup throws.
        /// </summary>
        private void ReconnectMQTTServer(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Sets the lock from 0 to 1 only if it was 0. A non-zero return means another tick is
            // still inside this method, so this tick is skipped instead of racing it.
            if (Interlocked.CompareExchange(ref m_timelock, 1, 0) != 0)
            {
                return;
            }
            //尝试连接服务器 
            try
            {
                // A new client is created on every attempt, with the same handlers as in
                // StartMQTTClient. After a successful attempt the subscribe acknowledgement stops
                // the timer.
                m_mqttclient = new MqttClient(SystemConfigInfo.mqtt_ip);
                m_mqttclient.ConnectionClosed += Mqttclient_Connectionclosed;
                m_mqttclient.MqttMsgPublished += Mqttclient_Mqttmsgpublished;
                m_mqttclient.MqttMsgPublishReceived += Mqttclient_Mqttmsgpublishreceived;
                m_mqttclient.MqttMsgSubscribed += Mqttclient_Mqttmsgsubscribed;
                m_mqttclient.MqttMsgUnsubscribed += Mqttclient_Mqttmsgunsubscribed;
                m_mqttclient.Connect(@"teachassist_client");

#pragma warning disable CS0618 // “byte”已过时:“MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE has been deprecated along with Qos Level.CUstomers should use MqttQoSLevel Enum”
                string[] console_topic = { @"teachassist" };
                byte[] QoSLevels = { MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE };
#pragma warning restore CS0618 // “byte”已过时:“MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE has been deprecated along with Qos Level.CUstomers should use MqttQoSLevel Enum”

                m_mqttclient.Subscribe(console_topic, QoSLevels);

                DSUtil.InfoLog.write(@"mqtt服务器重连开启完成", true);
            }
            catch (Exception ex)
            {
                // Backoff: the interval grows by 10000 ms per failure (5000, 15000, 25000, 35000,
                // 45000, 55000). On the sixth consecutive failure 55000 > 45000, so the timer is
                // stopped and no further tick runs until something calls m_timer.Start again, such
                // as Mqttclient_Connectionclosed.
                DSUtil.InfoLog.write("重连MQTT服务器失败==>" + ex.Message + "===>" + ex.StackTrace, true);
                try
                {
                    //重连mqtt失败重连时间延迟加长
                    if (m_timer.Interval > 4500 * 10)
                    {
                        m_timer.Stop();
                    }
                    m_timer.Interval += 10000;
                    //连接失败代表已经连上过服务器，需要清理当前m ttclient否则无法重连。
                    if (m_mqttclient!=null)
                    {
                        m_mqttclient.Disconnect();
                        m_mqttclient.Close();
                        m_mqttclient = null;
                        GC.SuppressFinalize(this);
                        // Runs a full collection, waits for pending finalizers, then collects
                        // again so that objects released by those finalizers are reclaimed too.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }
                   
                }
                catch (Exception ex_2)
                {
                    DSUtil.InfoLog.write("关闭当前m_mqttclient失败==>" + ex_2.Message + "===>" + ex_2.StackTrace, true);
                }
               
            }
            finally
            {
                // Releases the re-entry lock on every path (success, logged failure, or failed
                // cleanup) so the next Elapsed tick can attempt a connection.
                Interlocked.Exchange(ref m_timelock, 0);
            }
        }

        /// <summary>
        /// Only traces the event; nothing in this class unsubscribes.
        /// </summary>
        private void Mqttclient_Mqttmsgunsubscribed(object sender, MqttMsgUnsubscribedEventArgs e)
        {
            Trace.WriteLine(@"Mqttclient_Mqttmsgunsubscribed");
        }

        /// <summary>
        /// Runs on each subscribe acknowledgement, that is after every successful start or
        /// reconnect. It marks the interaction server as connected, puts the backoff back to 5 s
        /// for the next outage, stops retries, and sends the login information to the "server"
        /// topic, so login is repeated after each reconnect.
        /// </summary>
        private void Mqttclient_Mqttmsgsubscribed(object sender, MqttMsgSubscribedEventArgs e)
        {
            Trace.WriteLine(@"Mqttclient_Mqttmsgsubscribed");
            //清空定时器

#pragma warning disable CS0618 // 类型或成员已过时
            SysInfoData.m_staticsysinfodata.m_connectinteractser = true;
#pragma warning restore CS0618 // 类型或成员已过时
            // The interval is reset before Stop so that the next m_timer.Start begins at 5 s
            // rather than at the lengthened value.
            m_timer.Interval = 5000;
            m_timer.Stop();
            SendMsgToTopic(@"server", JsonTool.m_staticjsontool.SendLoginInfoToServerJson());//老师端启动后发送登录信息给server，只发送login_name
        }

        /// <summary>
        /// Runs on the M2Mqtt receive thread. Only "teachassist" messages go further, and their
        /// payload is parsed once here: a payload that is not a JSON object, or that has no
        /// "opercommand" property, throws on this line, so it is never queued for PublishReceived.
        /// </summary>
        private void Mqttclient_Mqttmsgpublishreceived(object sender, MqttMsgPublishEventArgs e)
        {
            Trace.WriteLine(@"Mqttclient_Mqttmsgpublishreceived");
            if (e.Topic.Equals(@"teachassist"))
            {
                JObject jobjresult_login_name = JObject.Parse(Encoding.UTF8.GetString(e.Message));
                string opercommand1 = jobjresult_login_name[@"opercommand"].ToString(); //操作类型
                // BeginInvoke queues the work on the application dispatcher and returns at once,
                // so slow UI work never blocks the receive thread. Messages queued at the same
                // priority run in arrival order. The event args object itself is passed on, and
                // PublishReceived decodes it again.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => PublishReceived(e)));
            }
        }
        /// <summary>
        /// Dispatcher-side handler. It first records studentline=false messages in the shared
        /// restore list, then switches on "opercommand". Any exception not caught inside a case is
        /// logged by the outer catch, so one bad message never stops later ones from being
        /// processed.
        /// </summary>
        private void PublishReceived(object info)
        {
            try
            {
                MqttMsgPublishEventArgs e = (MqttMsgPublishEventArgs)info;
                string json = Encoding.UTF8.GetString(e.Message);// e.Message为字节数组
                string opercommand = JObject.Parse(json)["opercommand"].ToString();
                JObject jobjresult = JObject.Parse(json);
                // Keeps the parsed message in detail before dispatch, so detail holds the latest
                // message even when a case below throws.
                detail = jobjresult;

                DSUtil.InfoLog.write($@"接收到的json数据===>{json}", true);

                string title = e.Topic;
                // Only topic "teachassist" is processed; any other topic falls through with no
                // effect.
                if (title == @"teachassist")//处理单播消息
                {
                    try
                    {
                        JObject jobjresult1 = JObject.Parse(json);
                        // Property returns null when the key is absent, so the block needs a
                        // "studentline" property to exist; the value itself is tested on the next
                        // line.
                        if (jobjresult1.Property("studentline") != null && (jobjresult1.Property("studentline")).ToString() != "")
                        {
                            // Entries are recorded only when the token text is exactly "false".
                            // For "screen_brocast", stale start/stop_upload_screen entries are
                            // removed first. Every command except "commonfunc_oprate" is appended,
                            // so the cases below can prune the list knowing their own message is
                            // already in it.
                            if (Newtonsoft.Json.Linq.JObject.Parse(json)["studentline"].ToString() == "false")
                            {
                                if (opercommand == "screen_brocast")
                                {
                                    ClearCode53_54(true);
                                }

                                if (opercommand != @"commonfunc_oprate")
                                {
                                    ObviBex.DsUseParam.m_staticuseparam.m_restoremsglist.Add(json);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DSUtil.InfoLog.write($@"判断当前json是否含有studentline属性出错=>{ex.Message}===>{ex.StackTrace}", true);
                    }
                    // Each case names one command. Cases that touch windows without a null check
                    // assume ManageWindows has already created those windows; any
                    // NullReferenceException ends up in the outer catch.
                    switch (opercommand)
                    {
                        // Replies on the topic named after the logged-in user with the
                        // online-status JSON from JsonTool. Nothing is sent while
                        // DsUseParam.m_staticuseparam is null.
                        case "GetComputerInfo":
                            if (DsUseParam.m_staticuseparam != null)
                            {
                                m_staticmqtttool.SendMsgToTopic(ObvoTor.UserInfo.s_login_name, JsonTool.m_staticjsontool.SendOnlineStus());
                            }
                            break;
                        // Refreshes the online-state display of the class-member and push-screen
                        // windows. This is queued again on the main window's dispatcher, so it
                        // runs after the current handler returns.
                        case "server":
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        ManageWindows.m_staticmanagewindows.m_classmembershowwindow.SetData(false);
                                        ManageWindows.m_staticmanagewindows.m_PushScreenWindow.SetData(false);
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"刷新学生在线状态出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }));
                            }
                            break;
                        // Stores the message's "studentgroup" text as the listen-carefully state.
                        // "group_sort" sets the same field from "listencarefully" instead.
                        case "voiceset":
                            SysInfoData.m_staticsysinfodata.m_listencarefully = JObject.Parse(json)["studentgroup"].ToString();
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();
                            }
                            break;
                        // ReceviedTeaSendVote runs right away, on this thread. Showing the vote
                        // result window is queued and runs afterwards: other windows and the PC
                        // broadcast are hidden first, then the vote window is filled, shown,
                        // restored from minimized, and ClickVote(2) is raised.
                        case "Stuanswergroup":
                            try
                            {
                                //接收到老师group的时候对其它对象进行初始化
                                ManageWindows.m_staticmanagewindows.m_voteresultwindow.ReceviedTeaSendVote(json);
                                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                {
                                    ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        try
                                        {
                                            ManageWindows.m_staticmanagewindows.HideAllWindow_CancelListen();
                                            ManageWindows.m_staticmanagewindows.HideInteractionWindow();
                                            ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                                            ManageWindows.m_staticmanagewindows.m_voteresultwindow.SetData();
                                            ManageWindows.m_staticmanagewindows.m_voteresultwindow.Show();
                                            ManageWindows.m_staticmanagewindows.m_voteresultwindow.WindowState = WindowState.Normal;
                                            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickVote(2);
                                        }
                                        catch (Exception ex)
                                        {
                                            DSUtil.InfoLog.write(@"显示投票结果窗口出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                        }
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {
                                DSUtil.InfoLog.write(@"groupanswerstart==>" + ex.Message + "===>" + ex.StackTrace, true);
                            }

                            break;
                        // Ends the vote view and empties the whole restore list, not only the vote
                        // entries.
                        case "group_choose_close":
                            ManageWindows.m_staticmanagewindows.m_voteresultwindow.CloseVoteResultForm();
                            DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
                            break;
                        case "group_choose_answer":
                            ManageWindows.m_staticmanagewindows.m_voteresultwindow.ReceviedStuVoteInfo(json);
                            break;
                        // exam_type "classtest" opens a class test and sets up its selection
                        // window. exam_type "0" stamps the send time and forwards a question. Any
                        // other value does nothing. Missing fields throw and are logged by this
                        // case's catch, after any settings already made.
                        case "DO_COLLECT":
                            try
                            {
                                JObject jobjresult2 = JObject.Parse(json);
                                string start_exam_type = (jobjresult2[@"exam_type"]).ToString();
                                if (start_exam_type == "classtest")
                                {
                                    string classtest_id = (jobjresult2[@"classtest_id"]).ToString();
                                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_mainwindow.ShowClassTest(classtest_id, true);
                                        // s_bUseForm picks between the WinForms selection form
                                        // (dsseltestForm) and the WPF one (dstest). Both are set
                                        // up and then "clicked" through OnClick_Determinebtn.
                                        if (SystemConfigInfo.s_bUseForm)
                                        {
                                            if (ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm != null)
                                            {
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.ClearGroupInfo();
                                                // m_sendType becomes 1 for group sending when
                                                // classtest_settinggroup reads "true", 2 for single
                                                // students when only classtest_settingsinglestu is
                                                // "true", and 0 otherwise. Group mode wins if both
                                                // are true.
                                                int classtest_settinggroup = ((jobjresult2[@"classtest_settinggroup"]).ToString() == @"true" ? 1 : 0);//分组组内选人
                                                bool classtest_settingsinglestu = ((jobjresult2[@"classtest_settingsinglestu"]).ToString() == @"true");//组内选人出答题器
                                                List<string> strlist = null;
                                                if (classtest_settinggroup == 1)
                                                {
                                                    // Each group id goes into the local list, which
                                                    // becomes m_GroupIds below, and is also appended to
                                                    // m_GroupIdJarr after the ClearGroupInfo call above.
                                                    JArray jarr = (JArray)jobjresult2[@"classtest_groupid"];
                                                    strlist = new List<string>();
                                                    foreach (JToken jarr_info in jarr)
                                                    {
                                                        strlist.Add(jarr_info.ToString());
                                                        ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_GroupIdJarr.Add(jarr_info.ToString());
                                                    }
                                                    ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_sendType = 1;
                                                }
                                                else if (classtest_settingsinglestu)
                                                {
                                                    // Single-student mode reuses m_SingleSendArr when it
                                                    // already exists, after clearing it. Each user id in
                                                    // classtest_singlezu is turned into a StudentInfo
                                                    // through GetStuInfoByUser.
                                                    JArray jarr = (JArray)jobjresult2[@"classtest_singlezu"];
                                                    ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_sendType = 2;
                                                    if (ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_SingleSendArr == null)
                                                    {
                                                        ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_SingleSendArr = new List<StudentInfo>();
                                                    }
                                                    else
                                                    {
                                                        ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_SingleSendArr.Clear();
                                                    }
                                                    foreach (JToken jarr_info in jarr)
                                                    {
ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_SingleSendArr.Add(DSUtil.StaticFunctionHelper.GetStuInfoByUser(jarr_info.ToString()));
                                                    }
                                                }
                                                else//单选
                                                {
                                                    ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_sendType = 0;
                                                }
                                                // strlist is still null unless group mode was
                                                // chosen, so non-group sends leave m_GroupIds null.
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_GroupIds = strlist;
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_classtestinfo_select_json = (jobjresult2[@"classtestinfo_select_json"]).ToString();
                                                // classtestinfo_select_json is itself a JSON string,
                                                // so it is parsed a second time to pull out its
                                                // "classtestinfo" value as the selected test id.
                                                string classTestSelectId = (Newtonsoft.Json.Linq.JObject.Parse(ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_classtestinfo_select_json)[@"classtestinfo"]).ToString();
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.m_classTestSelectId = classTestSelectId;
                                                // Passes the string "btnTestShow" as sender so the
                                                // click handler acts as if that button had been
                                                // pressed.
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.dsseltestForm.OnClick_Determinebtn("btnTestShow", null);
                                            }
                                        }
                                        else
                                        {
                                            if (ManageWindows.m_staticmanagewindows.m_mainwindow.dstest != null)
                                            {
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.dstest.ClearGroupInfo();
                                                // The WPF path only supports group or non-group
                                                // sending; single-student settings in the message
                                                // are ignored here.
                                                bool classtest_settinggroup = ((Newtonsoft.Json.Linq.JObject.Parse(json)["classtest_settinggroup"]).ToString() == "true");
                                                List<string> strlist = null;
                                                if (classtest_settinggroup)
                                                {
                                                    JArray jarr = (JArray)Newtonsoft.Json.Linq.JObject.Parse(json)["classtest_groupid"];
                                                    strlist = new List<string>();
                                                    foreach (JToken jarr_info in jarr)
                                                    {
                                                        strlist.Add(jarr_info.ToString());
                                                        ManageWindows.m_staticmanagewindows.m_mainwindow.dstest.m_GroupIdJarr.Add(jarr_info.ToString());
                                                    }
                                                }

                                                ManageWindows.m_staticmanagewindows.m_mainwindow.dstest.m_isGroupSend = classtest_settinggroup;
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.dstest.m_GroupIds = strlist;
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.dstest.OnClick_Determinebtn("btnTestShow", null);
                                            }
                                        }
                                    }
                                }
                                else if (start_exam_type == "0")
                                {
                                    // This timestamp is the start point for the elapsed-time
                                    // values that "stu_answer_upload" and "stu_pic_upload" compute
                                    // later.
                                    SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            try
                                            {
                                                ManageWindows.m_staticmanagewindows.HideInteractionWindow();
                                                ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                                                ManageWindows.m_staticmanagewindows.m_questionmainwindow.ReceviedTeaQuestionInfo(json);
                                            }
                                            catch (Exception ex)
                                            {
                                                DSUtil.InfoLog.write(@"接收老师发布问题出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                            }
                                        }));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                DSUtil.InfoLog.write(@"DO_COLLECT处理出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                            }
                            break;
                        // Named answering starts only while the subjective-question window is not
                        // showing.
                        case @"classtest_start":
                            if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility != Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.StartNamedAnswer(json);
                            }
                            break;
                        case @"question_tea_upload_picture":
                            // The command goes to the first window that is showing, in this order:
                            // subjective question, multiple-choice test, sub-question. If none is
                            // showing, the random-answer window handles it. The order matters
                            // because only one window receives the message.
                            SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                            if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ReceviedCommonFunOprate(json);
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.ReceviedStartOrEnd(json);
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subquestionWindow.ReceviedCommonFunOprate(json);
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.RandomAnswerSwitch(json);
                            }
                            break;
                        // Same routing as "question_tea_upload_picture", but the fallback is the
                        // rob-answer window. The restore list is pruned afterwards.
                        case "clock_over_time":
                            SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                            if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ReceviedCommonFunOprate(json);
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.ReceviedStartOrEnd(json);
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subquestionWindow.ReceviedCommonFunOprate(json);
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.RobAnswerSwitch(json);
                            }
                            // Keeps only the newest "clock_over_time" entry, which is the one this
                            // message just added if it was recorded, and removes the picture and
                            // commonfunc commands.
                            ClearCode19_22_28_21();
                            break;
                        // Stamps the answer with the seconds since the question was sent, forwards
                        // the amended copy, then passes the original JSON (without the added
                        // fields) to the first visible answer window. Exceptions here are dropped
                        // silently.
                        case "stu_answer_upload"://学生上传问题答案
                            try
                            {
                                TimeSpan answerspan = DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime;
                                // Math.Round to one decimal uses banker's rounding by default. For
                                // example, 12.34 s becomes 12.3, and a midpoint like 12.25 becomes
                                // 12.2.
                                double answertime = Math.Round(answerspan.TotalSeconds, 1);
                                JObject jobjanswer = JObject.Parse(json);
                                jobjanswer["anstime"] = answertime;
                                jobjanswer["ansstate"] = 1;
                                jobjanswer["exam_type"] = 2;
                                // "teacher_pad" goes through the publish queue. The "radio_group"
                                // call below is only appended to the restore list and is never
                                // published.
                                m_staticmqtttool.SendMsgToTopic(@"teacher_pad", jobjanswer.ToString());
                                m_staticmqtttool.SendMsgToTopic(@"radio_group", jobjanswer.ToString());
                                if (ManageWindows.m_staticmanagewindows.m_questionallanswindow.Visibility == Visibility.Visible)
                                {
                                    ManageWindows.m_staticmanagewindows.m_questionallanswindow.ReceviedStuQuestionInfo(json, answertime, null);
                                    ManageWindows.m_staticmanagewindows.m_questionstatisticalwindow.ReceviedStuQuestionInfo(json);
                                }
                                else if (ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.Visibility == Visibility.Visible)
                                {
                                    ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.ReceviedStuAns(json, answertime);
                                }
                                else if (ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.Visibility == Visibility.Visible)
                                {
                                    ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.ReceviedStuAns(json, answertime);
                                }
                                else if (ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.Visibility == Visibility.Visible)
                                {
                                    ManageWindows.m_staticmanagewindows.m_questionnamedanswindow.ReceviedStuAns(json);
                                }
                                else if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Visibility == Visibility.Visible)
                                {
                                    // During a class test both the class test window and the
                                    // multiple-choice window receive the answer.
                                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.ReceviedStuAnsCount(json, answertime);
                                    ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.ReceviedStuQuestionInfo(json, answertime);
                                }
                                else if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible)
                                {
                                    ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.ReceviedStuQuestionInfo(json, answertime);
                                }
                            }
                            catch (Exception)
                            {
                            }
                            break;
                        // The share-picture start is queued on the main window's dispatcher after
                        // the interaction window and PC broadcast are removed.
                        case "start_upload_screen":
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        ManageWindows.m_staticmanagewindows.HideInteractionWindow();
                                        ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(2, json);
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"开始分享图片出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }));
                            }
                            break;
                        // A break inside one of these if blocks leaves the whole switch. So the
                        // collect or share-picture windows take the picture alone, while the
                        // subjective and sub-question windows may both get it, and after that a
                        // time report may be sent.
                        case "stu_pic_upload"://学生上传图片
                            {
                                TimeSpan picspan = DateTime.Now - SysInfoData.m_staticsysinfodata.m_InterActionSendTime;
                                // Seconds since the last send time, rounded to one decimal as in
                                // "stu_answer_upload".
                                double pictime = Math.Round(picspan.TotalSeconds, 1);
                                if (ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Visibility == Visibility.Visible)
                                {
                                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ReceviedStuPic(json);
                                    break;
                                }
                                if (ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Visibility == Visibility.Visible)
                                {
                                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ReceviedStuPic(json);
                                    break;
                                }
                                if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
                                {
                                    ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ReceviedStuPic(json, pictime);
                                }
                                if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                                {
                                    try
                                    {
                                        // For a timed answer with a running countdown, the
                                        // reported time is capped at the countdown length: with
                                        // pictime 95.4 and m_sumtime 90, 90 is used. Errors during
                                        // the cap are ignored so the picture is still delivered.
                                        if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_anstype == "timeanswer" && ManageWindows.m_staticmanagewindows.m_timerWindow.m_iscountdown)
                                        {
                                            int sumtime = ManageWindows.m_staticmanagewindows.m_timerWindow.m_sumtime;
                                            if (pictime > sumtime)
                                            {
                                                pictime = sumtime;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    ManageWindows.m_staticmanagewindows.m_subquestionWindow.ReceviedStuPic(json, pictime);
                                }
                                // In photo-answer or share-answer mode, no time report is sent for
                                // the picture.
                                if ((ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible && (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.m_anstype == "photoanswer" || ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.m_anstype == "shareanswer"))
                                    || (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible && (ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_anstype == "photoanswer" || ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_anstype == "shareanswer")))
                                {
                                    break;
                                }
                                // The time report for the picture's user goes to the teacher pad,
                                // and a copy is appended to the restore list through
                                // "radio_group".
                                string picuser = JObject.Parse(json)["user"].ToString();
                                m_staticmqtttool.SendMsgToTopic(@"teacher_pad", JsonTool.m_staticjsontool.SendTimeToTeacher(picuser, pictime, "", ""));
                                m_staticmqtttool.SendMsgToTopic(@"radio_group", JsonTool.m_staticjsontool.SendTimeToTeacher(picuser, pictime, "", ""));
                            }
                            break;
                        case "stu_like":
                            // Only the first visible explain window receives the like.
                            if (ManageWindows.m_staticmanagewindows.m_explainwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_explainwindow.ReceviedStuLike(json);
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ReceviedStuLike(json);
                            }
                            break;
                        case "screen_start":
                            {
                                // studentgroup "3" first checks that the explained picture exists
                                // on disk. The message is then tagged with the primary screen size
                                // and sent to the explain pad, the restore list and the user's own
                                // topic. "3" then opens the shared explain view and "2" closes it.
                                string explaintype = JObject.Parse(json)["studentgroup"].ToString();
                                if (explaintype == "3")
                                {
                                    try
                                    {
                                        string explainuser = JObject.Parse(json)["sender"].ToString();
                                        string explainpicid = JObject.Parse(json)["picid"].ToString();
                                        string explainpic = "";
                                        if (ManageWindows.m_staticmanagewindows.m_explainwindow.Visibility == Visibility.Visible)
                                        {
                                            explainpic = ManageWindows.m_staticmanagewindows.m_explainwindow.GetPicPathWithPictureId(explainuser, explainpicid);
                                        }
                                        else if (ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Visibility == Visibility.Visible)
                                        {
                                            explainpic = ManageWindows.m_staticmanagewindows.m_Subexplainwindow.GetPicPathWithPictureId(explainuser, explainpicid);
                                        }
                                        // If neither explain window is showing, explainpic stays
                                        // empty. The path is s_showwindowdownpath followed by the
                                        // name exactly as given, with no separator added.
                                        if (!File.Exists(SystemConfigInfo.s_showwindowdownpath + explainpic))
                                        {
                                            // For a missing picture, studentgroup is rewritten to
                                            // 4 and the message is sent back only to the user's
                                            // own topic. The break then leaves the switch, so no
                                            // size, broadcast or window change follows.
                                            JObject jobjmissing = JObject.Parse(json);
                                            jobjmissing["studentgroup"] = 4;
                                            json = Convert.ToString(jobjmissing);
                                            SendMsgToTopic(ObvoTor.UserInfo.s_login_name, json);
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"检查讲解图片出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }
                                // SystemParameters reports the primary screen size in WPF
                                // device-independent units, not raw pixels.
                                double screenwidth = SystemParameters.PrimaryScreenWidth;
                                double screenheight = SystemParameters.PrimaryScreenHeight;
                                JObject jobjexplain = JObject.Parse(json);
                                jobjexplain["width"] = screenwidth;
                                jobjexplain["height"] = screenheight;
                                json = Convert.ToString(jobjexplain);
                                SendMsgToTopic(@"explain_pad", json);
                                SendMsgToTopic(@"radio_group", json);
                                SendMsgToTopic(ObvoTor.UserInfo.s_login_name, json);
                                if (explaintype == "3")
                                {
                                    try
                                    {
                                        if (ManageWindows.m_staticmanagewindows.m_explainwindow != null && ManageWindows.m_staticmanagewindows.m_explainwindow.Visibility == Visibility.Visible)
                                        {
                                            // Invoke is synchronous, so the explain window is
                                            // minimized before the shared explain view is shown on
                                            // top of it.
                                            ManageWindows.m_staticmanagewindows.m_explainwindow.Dispatcher.Invoke(new Action(() =>
                                            {
                                                ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState = WindowState.Minimized;
                                            }));
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    ShowExplainTogether(jobjexplain["sender"].ToString(), jobjexplain["picid"].ToString());
                                }
                                else if (explaintype == "2")
                                {
                                    CloseExplainTogether();
                                }
                            }
                            break;
                        // Ends a broadcast: re-checks offline pushes, clears the screen-rob flag,
                        // refreshes online displays, changes broadcast mark "0" to "3", and kills
                        // every local process named ScreenBroadcastPlayer. The refresh and the
                        // kill are queued on the main window's dispatcher.
                        case "close_brocast":
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                if (ManageWindows.m_staticmanagewindows.m_PushScreenWindow != null)
                                {
                                    ManageWindows.m_staticmanagewindows.m_PushScreenWindow.CheckOfflinePushScreen(json);
                                }
                                if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                                {
                                    DsUseParam.m_staticuseparam.m_bIsRobberScreen = false;
                                }
                                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        ManageWindows.m_staticmanagewindows.m_classmembershowwindow.SetData(false);
                                        ManageWindows.m_staticmanagewindows.m_PushScreenWindow.SetData(false);
                                        if (DsUseParam.m_staticuseparam.m_broadcastmark == "0")
                                        {
                                            DsUseParam.m_staticuseparam.m_broadcastmark = "3";
                                        }
                                        foreach (Process process in Process.GetProcesses())
                                        {
                                            if (process.ProcessName == "ScreenBroadcastPlayer")
                                            {
                                                process.Kill();
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"关闭广播出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }));
                            }
                            break;
                        // Closing the answer tool also empties the whole restore list.
                        case "close_question"://关闭答题器
                            ManageWindows.m_staticmanagewindows.m_questionmainwindow.CloseQuestion();
                            DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
                            break;
                        // Same routing as "clock_over_time", but the restore list is not pruned.
                        case @"classtest_question_start":
                            if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ReceviedCommonFunOprate(json);
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.ReceviedStartOrEnd(json);
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subquestionWindow.ReceviedCommonFunOprate(json);
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.RobAnswerSwitch(json);
                            }
                            break;
                        // opertype "stu_pic_upload" starts picture collection. Any other opertype
                        // is sent as close info to every window that is showing, so several
                        // windows may react. Afterwards, studentline false together with opertype
                        // 29, 30 or 31 prunes the restore list.
                        case "APPRAISE_ONLINE_STUDENT":
                            {
                                string opertype = JObject.Parse(json)["opertype"].ToString();
                                if (opertype == "stu_pic_upload")
                                {
                                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            try
                                            {
                                                // Counts collection rounds. The rest is queued UI
                                                // work, so its errors are logged by its own catch,
                                                // not by this case.
                                                SysInfoData.m_staticsysinfodata.m_collectPicNum++;
                                                ManageWindows.m_staticmanagewindows.HideInteractionWindow();
                                                JObject jobjcollect = JObject.Parse(json);
                                                // Only the text "true" enables group collection.
                                                // Otherwise both lists stay null and are passed to
                                                // ClickCollectPic as null.
                                                string settinggroup = jobjcollect["classtest_settinggroup"].ToString();
                                                List<StudentInfo> stulist = null;
                                                List<string> groupids = null;
                                                if (settinggroup == "true")
                                                {
                                                    groupids = new List<string>();
                                                    stulist = new List<StudentInfo>();
                                                    foreach (JToken groupidtoken in (JArray)jobjcollect["classtest_groupid"])
                                                    {
                                                        string groupid = (string)groupidtoken;
                                                        // Each requested group id is looked up by GroupID
                                                        // and adds that group's students once. Ids with no
                                                        // match in m_grouplist are dropped from both lists.
                                                        foreach (GroupInfo group in SysInfoData.m_staticsysinfodata.m_grouplist)
                                                        {
                                                            if (group.GroupID == groupid)
                                                            {
                                                                groupids.Add(groupid);
                                                                stulist.AddRange(group.StuList);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(2, stulist, groupids);
                                                ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                                                ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Show();
                                                ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.WindowState = WindowState.Normal;
                                            }
                                            catch (Exception ex)
                                            {
                                                DSUtil.InfoLog.write(@"开始收集图片出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                            }
                                        }));
                                    }
                                }
                                else
                                {
                                    if (ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Visibility == Visibility.Visible)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ReceivedCloseInfo(json);
                                    }
                                    if (ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Visibility == Visibility.Visible)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ReceivedCloseInfo(json);
                                    }
                                    if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ReceivedCloseInfo(json);
                                    }
                                    if (ManageWindows.m_staticmanagewindows.m_explainwindow.Visibility == Visibility.Visible)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.ReceivedCloseInfo(json);
                                    }
                                    if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.ReceivedCloseInfo(json);
                                    }
                                    if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_subquestionWindow.ReceivedCloseInfo(json);
                                    }
                                    if (ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Visibility == Visibility.Visible)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ReceivedCloseInfo(json);
                                    }
                                }
                                // bool.Parse accepts "true"/"false" in any casing and throws on
                                // anything else or on a missing "studentline", which the outer
                                // catch logs.
                                if (!bool.Parse(JObject.Parse(json)["studentline"].ToString()) && (opertype == "29" || opertype == "30" || opertype == "31"))
                                {
                                    ClearCode35_37();
                                }
                            }
                            break;
                        case @"STU_ANS":
                            // Every visible collect, share, subjective and sub-question window
                            // receives the explain info. The PC broadcast is then removed, whether
                            // or not any window was showing.
                            if (ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ReceivedExplainInfo(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ReceivedExplainInfo(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ReceivedExplainInfo(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subquestionWindow.ReceivedExplainInfo(json);
                            }
                            ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                            break;
                        case "every_answer":
                            if (ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.ReceviedPicDone(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.ReceviedPicDone(json);
                            }
                            break;
                        // Both of these commands only empty the whole restore list.
                        case "force_close":
                            DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
                            break;
                        case "close_teacher_upload_window":
                            DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
                            break;
                        case "screen_all_brocast":
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        ManageWindows.m_staticmanagewindows.ReceviedScreen_BroadCast(json);
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"接收屏幕广播出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }));
                            }
                            break;
                        // screennum must be an integer string; int.Parse throws otherwise and the
                        // message ends in the outer catch. Stale upload-screen entries were
                        // removed earlier if studentline was "false".
                        case @"screen_brocast":
                            {
                                string screennum = JObject.Parse(json)["screennum"].ToString();
                                if (ManageWindows.m_staticmanagewindows.m_PushScreenWindow != null)
                                {
                                    ManageWindows.m_staticmanagewindows.m_PushScreenWindow.ChangeScreenNum(int.Parse(screennum), false);
                                }
                            }
                            break;
                        // The first SetPushScreen argument is false when the push comes from this
                        // user and true for any other sender. Nothing changes while
                        // DsUseParam.m_staticuseparam is null.
                        case @"commonfunc_oprate":
                            {
                                string pushuser = JObject.Parse(json)["sender"].ToString();
                                string puship = JObject.Parse(json)["screenip"].ToString();
                                string pushport = JObject.Parse(json)["screenport"].ToString();
                                if (DsUseParam.m_staticuseparam != null)
                                {
                                    if (ObvoTor.UserInfo.s_login_name.Equals(pushuser))
                                    {
                                        if (ManageWindows.m_staticmanagewindows.m_PushScreenWindow != null)
                                        {
                                            ManageWindows.m_staticmanagewindows.m_PushScreenWindow.SetPushScreen(false, pushuser, puship, pushport);
                                        }
                                    }
                                    else if (ManageWindows.m_staticmanagewindows.m_PushScreenWindow != null)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_PushScreenWindow.SetPushScreen(true, pushuser, puship, pushport);
                                    }
                                }
                            }
                            break;
                        case "screen_rob":
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        ManageWindows.m_staticmanagewindows.ReceviedScreen_Rob(json);
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"接收抢屏出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }));
                            }
                            break;
                        case "teacher_like":
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        // Both explain windows receive the like, whether or not
                                        // they are visible.
                                        ManageWindows.m_staticmanagewindows.m_explainwindow.ReceviedTeaLikeOrNotInfo(json);
                                        ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ReceviedTeaLikeOrNotInfo(json);
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"接收老师点赞出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }));
                            }
                            break;
                        case "close_answer"://关闭答题器
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        // anstype "0" finishes the all-answer window. With forms,
                                        // "30" closes the select-test form and "31" the class-test
                                        // form. In WPF mode any other anstype closes the class
                                        // test window.
                                        string anstype = JObject.Parse(json)["anstype"].ToString();
                                        if (anstype == "0")
                                        {
                                            ManageWindows.m_staticmanagewindows.m_questionallanswindow.OnClick_FinishQuesBtn(null, null);
                                        }
                                        else if (SystemConfigInfo.s_bUseForm)
                                        {
                                            if (anstype == "30")
                                            {
                                                if (ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm != null)
                                                {
                                                    ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm.OnClick_Closeansbtn(null, null);
                                                }
                                            }
                                            else if (anstype == "31" && ManageWindows.m_staticmanagewindows.m_classTestMainForm != null)
                                            {
                                                ManageWindows.m_staticmanagewindows.m_classTestMainForm.OnClick_Closeansbtn(null, null);
                                            }
                                        }
                                        else if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null)
                                        {
                                            ManageWindows.m_staticmanagewindows.m_classTestMainWindow.OnClick_Closeansbtn(null, null);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"关闭答题器出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }));
                            }
                            break;
                        case "screen_close":
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        ManageWindows.m_staticmanagewindows.m_questionallanswindow.ReceviedRightAnsInfo(json);
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"接收正确答案出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }));
                                // ClearCode_62 runs now, before the queued ReceviedRightAnsInfo,
                                // and keeps only the newest "screen_start" entry.
                                ClearCode_62();
                            }
                            break;
                        case "submit_file":
                            // A window takes the file when it is showing or when the main window's
                            // CurrntFun names its function. More than one window can receive the
                            // same file.
                            if (ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Visibility == Visibility.Visible || ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == "CollectPic")
                            {
                                ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.OnNewRevicePic(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Visibility == Visibility.Visible || ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == "SharePicCollect")
                            {
                                ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.OnNewRevicePic(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible || ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == "SubjectiveQuestion")
                            {
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.OnNewRevicePic(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subquestionWindow.OnNewRevicePic(json);
                            }
                            break;
                        // Answers a connection check on the sender's own topic, echoing its window
                        // type.
                        case "connection_check":
                            {
                                string checkuser = JObject.Parse(json)["sender"].ToString();
                                string checktype = JObject.Parse(json)["windowtype"].ToString();
                                SendMsgToTopic(checkuser, JsonTool.m_staticjsontool.SendConnetionCheck(checktype));
                            }
                            break;
                        case "stu_pic_done":
                            if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ReceviedPicDone(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subquestionWindow.ReceviedPicDone(json);
                            }
                            break;
                        case "screen_brocast_start":
                            // The flag is set before the refresh so ChangeBrocastVisible sees the
                            // new state.
                            SysInfoData.m_staticsysinfodata.m_bShowBroadcastBtn = true;
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.ChangeBrocastVisible();
                            }
                            break;
                        case "screen_switch_window":
                            if (ManageWindows.m_staticmanagewindows.m_quickRobAnswerWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_quickRobAnswerWindow.HandleRobMessage(json);
                            }
                            break;
                        // The quality text is stored both in SystemConfigInfo and in DsUseParam
                        // before the settings window is refreshed.
                        case "change_quality":
                            {
                                string quality = JObject.Parse(json)["quality"].ToString();
                                SystemConfigInfo.m_ScreenBroadCastQuality = quality;
                                DsUseParam.m_staticuseparam.m_quality = quality;
                                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                {
                                    ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshSettingWindowState(quality);
                                }
                            }
                            break;
                        case "appraise_online_finish":
                            ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.ReceiveData(json);
                            break;
                        case "get_appraise_online_finish":
                            List<string> ipls = new List<string>();
                            // Called with an empty address list and true.
                            ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SendMessageToTeacher(ipls, true);
                            break;
                        case "random_select":
                            {
                                // A non-numeric windowtype or a non-array stulist throws, and the
                                // error is ignored.
                                JObject jobjselect = JObject.Parse(json);
                                try
                                {
                                    string selecttype = jobjselect["windowtype"].ToString();
                                    JArray selectstus = (JArray)jobjselect["stulist"];
                                    DataStatisticsController.m_DataStatisticsController.AddNewRandomSelectFromPad(selectstus, int.Parse(selecttype));
                                }
                                catch (Exception)
                                {
                                }
                            }
                            break;
                        case "GROUP_SEND_SCORE":
                            SysInfoData.m_staticsysinfodata.m_groupScoreNum++;
                            break;
                        case "sharepic_done":
                            ManageValnoLioEvent.m_staticmanagevalnolioevent.SharePicUploadSuccess(json);
                            break;
                        case "group_sort":
                            SysInfoData.m_staticsysinfodata.m_listencarefully = JObject.Parse(json)["listencarefully"].ToString();
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();
                            }
                            break;
                        case "STU_LINE":
                            // No class selected ("-1"): return leaves PublishReceived, which has
                            // no further work after the switch.
                            if (SysInfoData.m_staticsysinfodata.m_currentclassid == "-1")
                            {
                                return;
                            }
                            // The student list is refreshed first; then each visible collect,
                            // share or subjective window, the push-screen window and the
                            // appraise-comments window react to the online change.
                            ManageWindows.m_staticmanagewindows.GetStuList(json);
                            if (ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.StudentLineChange(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.StudentLineChange(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.StudentLineChange(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_PushScreenWindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_PushScreenWindow.CheckOfflinePushScreen(json);
                            }
                            if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow != null && ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.RefreshOnlineState();
                            }
                            break;
                        case "SET_CURRENY_CLASS":
                            // Switching class resets the broadcast mark to "3", clears the
                            // broadcast name and screen-rob flag, and queues hiding of all
                            // windows.
                            DsUseParam.m_staticuseparam.m_broadcastmark = "3";
                            DsUseParam.m_staticuseparam.m_broadcastname = "";
                            DsUseParam.m_staticuseparam.m_bIsRobberScreen = false;
                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        ManageWindows.m_staticmanagewindows.HideAllWindow_CancelListen();
                                    }
                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write(@"隐藏所有窗口出错==>" + ex.Message + "===>" + ex.StackTrace, true);
                                    }
                                }));
                            }
                            break;
                        case @"user_offline"://老师端在线人员变化
                            ManageWindows.m_staticmanagewindows.UpdateOnLineStuList(json);
                            break;
                        // Same routing as "question_tea_upload_picture". The restore list then
                        // keeps only the newest "explain_start" and drops the picture, commonfunc
                        // and stop-upload entries.
                        case "explain_start":
                            if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.ReceviedCommonFunOprate(json);
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.ReceviedStartOrEnd(json);
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_subquestionWindow.ReceviedCommonFunOprate(json);
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.RandomAnswerSwitch(json);
                            }
                            ClearCode997_18_22_28_47();//997,18,22,28,47  
                            break;
                        case "broadcast_whiteboard":
                            if (SystemConfigInfo.s_bUseForm)
                            {
                                // A null or disposed form is replaced, so by the next check a
                                // usable form always exists. The data is passed in both branches;
                                // only a hidden form is also shown.
                                if (ManageWindows.m_staticmanagewindows.m_BroadForm == null || ManageWindows.m_staticmanagewindows.m_BroadForm.IsDisposed)
                                {
                                    ManageWindows.m_staticmanagewindows.m_BroadForm = new SyreMex.Windows.BroadForm();
                                }
                                if (ManageWindows.m_staticmanagewindows.m_BroadForm != null && !ManageWindows.m_staticmanagewindows.m_BroadForm.IsDisposed)
                                {
                                    if (ManageWindows.m_staticmanagewindows.m_BroadForm.Visible)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_BroadForm.ReceiveOpenData(json);
                                    }
                                    else
                                    {
                                        ManageWindows.m_staticmanagewindows.m_BroadForm.ReceiveOpenData(json);
                                        if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                        {
                                            // Invoke blocks until the form is shown, owned by the
                                            // main window, brought to front and activated.
                                            // DispatcherHelper.DoEvents then processes pending
                                            // dispatcher work so the form paints immediately.
                                            ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.Invoke(new Action(() =>
                                            {
                                                ManageWindows.m_staticmanagewindows.m_BroadForm.Show((System.Windows.Forms.IWin32Window)ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                                                ManageWindows.m_staticmanagewindows.m_BroadForm.BringToFront();
                                                ManageWindows.m_staticmanagewindows.m_BroadForm.Refresh();
                                                ManageWindows.m_staticmanagewindows.m_BroadForm.Activate();
                                                DispatcherHelper.DoEvents();
                                            }));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_BroadWindow.ReceiveOpenData(json);
                            }
                            break;
                        case "broadcast_whiteboards":
                            if (SystemConfigInfo.s_bUseForm)
                            {
                                // Unlike "broadcast_whiteboard", this uses m_BroadForm without
                                // recreating it.
                                ManageWindows.m_staticmanagewindows.m_BroadForm.ReceiveStudentData(json);
                            }
                            else
                            {
                                ManageWindows.m_staticmanagewindows.m_BroadWindow.ReceiveStudentData(json);
                            }
                            break;
                        case "change_whiteboard_display":
                            if (SystemConfigInfo.s_bUseForm)
                            {
                                if (ManageWindows.m_staticmanagewindows.m_BroadForm != null && ManageWindows.m_staticmanagewindows.m_BroadForm.Visible)
                                {
                                    ManageWindows.m_staticmanagewindows.m_BroadForm.HideWindow();
                                }
                            }
                            else if (ManageWindows.m_staticmanagewindows.m_BroadWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_BroadWindow.HideWindow();
                            }
                            // Removes every whiteboard command from the restore list, including
                            // this message if it was just recorded.
                            ClearCode2001234();
                            break;
                        case "change_whiteboard_display_two":
                            {
                                // Reads from the object parsed at the top of PublishReceived
                                // instead of parsing again.
                                string whiteboarduser = jobjresult["sender"].ToString();
                                string whiteboardgroup = jobjresult["groupid"].ToString();
                                string whiteboardpage = jobjresult["page"].ToString();
                                DataStatisticsController.m_DataStatisticsController.AddWhiteboardData(whiteboardgroup, whiteboarduser, whiteboardpage);
                            }
                            break;
                        case "decode_type":
                            {
                                string decodeuser = JObject.Parse(json)["sender"].ToString();
                                string decodename = JObject.Parse(json)["windowtype"].ToString();
                                // "3" is the reply when the window type is found in none of the
                                // three lists.
                                string decodetype = "3";
                                // Each list that contains the name sends a reply right away and
                                // stops scanning that list, and a final reply is always sent. A
                                // name only in m_avc therefore gets "1" twice; a name in no list
                                // gets one "3".
                                foreach (string mtk in SysInfoData.m_staticsysinfodata.m_MTK)
                                {
                                    if (decodename.Equals(mtk))
                                    {
                                        decodetype = "0";
                                        SendMsgToTopic(decodeuser, JsonTool.m_staticjsontool.SendDecodeTypeJson(decodetype));
                                        break;
                                    }
                                }
                                foreach (string avc in SysInfoData.m_staticsysinfodata.m_avc)
                                {
                                    if (decodename.Equals(avc))
                                    {
                                        decodetype = "1";
                                        SendMsgToTopic(decodeuser, JsonTool.m_staticjsontool.SendDecodeTypeJson(decodetype));
                                        break;
                                    }
                                }
                                foreach (string bit in SysInfoData.m_staticsysinfodata.m_bit)
                                {
                                    if (decodename.Equals(bit))
                                    {
                                        decodetype = "2";
                                        SendMsgToTopic(decodeuser, JsonTool.m_staticjsontool.SendDecodeTypeJson(decodetype));
                                        break;
                                    }
                                }
                                SendMsgToTopic(decodeuser, JsonTool.m_staticjsontool.SendDecodeTypeJson(decodetype));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write(@"MQTT接收到的json处理出错==>" + ex.Message + "===>" + ex.StackTrace, true);
            }
        }
        private void Mqttclient_Mqttmsgpublished(object sender, MqttMsgPublishedEventArgs e)
        {
            Trace.WriteLine(@"Mqttclient_Mqttmsgpublished");
        }
        /// <summary>
        /// Runs on the client's thread when the connection drops. It marks the server as
        /// disconnected and starts the reconnect timer at whatever interval it currently has.
        /// </summary>
        private void Mqttclient_Connectionclosed(object sender, EventArgs e)
        {
            if (!flag)
                return;
            Trace.WriteLine(@"====Connection closed======");
#pragma warning disable CS0618 // 类型或成员已过时
            SysInfoData.m_staticsysinfodata.m_connectinteractser = false;
#pragma warning restore CS0618 // 类型或成员已过时
            m_timer.Start();
        }

        /// <summary>
        /// Shows the shared explain view for one student's picture. The picture path comes from
        /// whichever explain window is showing, or is empty if neither is. The window work runs
        /// synchronously on the explain view's dispatcher, so the caller continues only after the
        /// view is up.
        /// </summary>
        public void ShowExplainTogether(string user, string picid)
        {
            string picname = "";
            if (ManageWindows.m_staticmanagewindows.m_explainwindow != null && ManageWindows.m_staticmanagewindows.m_explainwindow.Visibility == Visibility.Visible)
            {
                picname = ManageWindows.m_staticmanagewindows.m_explainwindow.GetPicPathWithPictureId(user, picid);
            }
            else if (ManageWindows.m_staticmanagewindows.m_Subexplainwindow != null && ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Visibility == Visibility.Visible)
            {
                picname = ManageWindows.m_staticmanagewindows.m_Subexplainwindow.GetPicPathWithPictureId(user, picid);
            }

            if (DsUseParam.m_staticuseparam != null)
            {
                // Records whose picture is being explained. CloseExplainTogether clears it again.
                DsUseParam.m_staticuseparam.m_explainingStu = user;
            }
            ManageWindows.m_staticmanagewindows.m_explaintogether.Dispatcher.Invoke(new Action(() =>
            {
                ManageWindows.m_staticmanagewindows.m_explaintogether.SetData(picname);
                ManageWindows.m_staticmanagewindows.m_explaintogether.Show();
                //使全屏窗口有效
                if (ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState == WindowState.Minimized)
                {
                    // A minimized view is maximized so the full-screen display is visible again.
                    ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState = WindowState.Maximized;
                }
                ManageWindows.m_staticmanagewindows.m_explaintogether.Topmost = false;
                // Setting Topmost to false and then true forces the property to change, so the
                // window is placed at the top again even if it was already topmost.
                ManageWindows.m_staticmanagewindows.m_explaintogether.Topmost = true;
                Win32APIS.SetFocus(ManageWindows.m_staticmanagewindows.m_explaintogether.Handle);
            }));
        }

        /// <summary>
        /// Clears the explaining student, restores the explain window to Normal, then closes the
        /// shared view. Each window step runs only while that window is showing, and all errors are
        /// logged here.
        /// </summary>
        public void CloseExplainTogether()
        {
            try
            {
                if (DsUseParam.m_staticuseparam != null)
                {
                    DsUseParam.m_staticuseparam.m_explainingStu = "";
                }

                if (ManageWindows.m_staticmanagewindows.m_explainwindow != null && ManageWindows.m_staticmanagewindows.m_explainwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_explainwindow.Dispatcher.Invoke(new Action(() =>
                    {
                        ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState = WindowState.Normal;
                    }));
                }

                if (ManageWindows.m_staticmanagewindows.m_explaintogether != null && ManageWindows.m_staticmanagewindows.m_explaintogether.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_explaintogether.Dispatcher.Invoke(new Action(() =>
                    {
                        if (ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState == WindowState.Minimized)
                        {
                            ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState = WindowState.Maximized;
                        }
                    }));
                    // OnClose runs on the calling thread once the synchronous Invoke above has
                    // finished.
                    ManageWindows.m_staticmanagewindows.m_explaintogether.OnClose();
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("结束讲解界面出错==>" + ex.Message + "===>" + ex.StackTrace, true);
            }
        }

        //指定主题发布消息，加入队列发出
        public void SendMsgToTopic(string topic, string msg)
        {
            // "radio_group" messages are only added to the restore list and are never published.
            // For any other topic, a null client or a null/empty topic drops the message silently.
            // Otherwise it is queued, and the caller that finds no send loop running drains the
            // queue itself before returning.
            try
            {
                #region 消息缓存
                //群播消息优先存放在还原消息队列
                if (topic == @"radio_group")
                {
                    AddRestoreMsg(msg);
                    return;
                }

                if (m_mqttclient != null)
                {
                    if (topic == null)
                    {
                        return;
                    }
                    if (topic.Equals(""))
                    {
                        return;
                    }
                    MQTTMSG mqttdata = new MQTTMSG();
                    mqttdata.topic = topic;
                    mqttdata.msg = msg;
                    // The enqueue and the flag are taken under the same lock under which the
                    // send loop clears the flag.
                    bool bStart;
                    // Only one caller can see m_bRunning as false and set it true, so only one
                    // thread runs StartSendMessage at a time, and the others return straight after
                    // enqueueing.
                    lock (this)
                    {
                        m_wait_send_msgs.Enqueue(mqttdata);
                        bStart = !m_bRunning;
                        m_bRunning = true;
                    }
                    if (bStart)
                    {
                        // Runs on the caller's own thread, often the dispatcher. The caller stays
                        // here until the queue is empty, including messages queued meanwhile by
                        // other threads.
                        StartSendMessage();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("MQTT客户端消息队列线程方法出错==>" + ex.Message + "===>" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Written only under lock(this). It is true while some thread is inside StartSendMessage.
        /// </summary>
        private bool m_bRunning = false;
         /// <summary>
         /// Send loop. Each pass publishes at most one queued message and sleeps 1 ms, so a burst
         /// of n messages keeps the caller busy for at least n sleeps. The loop ends only after it
         /// sees an empty queue and clears m_bRunning under the lock.
         /// </summary>
         private void StartSendMessage()
        {
            try
            {
                while (m_bRunning)
                {
                    // After m_bRunning is cleared, the sleep and continue lead back to the while
                    // test, which then exits.
                    if (m_wait_send_msgs.Count <= 0)
                    {
                        // Cleared only while the queue is still empty, so a message enqueued
                        // meanwhile is sent by this loop.
                        lock (this)
                        {
                            m_bRunning = m_wait_send_msgs.Count > 0;
                        }
                        Thread.Sleep(1);
                        continue;
                    }

                    // The dequeue and the publish are done while holding the queue's monitor.
                    lock (m_wait_send_msgs)
                    {
                        // The initial value is overwritten by TryDequeue, which returns false if
                        // the queue has been emptied in the meantime.
                        MQTTMSG mqttmsg = new MQTTMSG();
                        if (m_wait_send_msgs.TryDequeue(out mqttmsg))
                        {
                            SendMsgToTopic(mqttmsg);
                        }
                    }
                    Thread.Sleep(1);
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("MQTT客户端消息队列线程方法出错==>" + ex.Message + "===>" + ex.StackTrace, true);
            }
        }

         /// <summary>
         /// Publishes one message at QoS exactly-once without the retain flag. On an exception it
         /// calls itself with retrynum lowered by one, with no delay. The default 100 gives at most
         /// 100 attempts: 100, 99, …, 1. After the attempt with 1 fails, the message is dropped and
         /// only the logs remain.
         /// </summary>
         private void SendMsgToTopic(MQTTMSG mqttmsg, int retrynum= 100)
        {
            try
            {
                DSUtil.InfoLog.write($@"MQTT实际发送到topic==>{mqttmsg.topic}===json==>{mqttmsg.msg}", true);
#pragma warning disable CS0618 // 类型或成员已过时
                m_mqttclient.Publish(mqttmsg.topic, Encoding.UTF8.GetBytes(mqttmsg.msg), MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE, false);
#pragma warning restore CS0618 // 类型或成员已过时
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write($@"mqtt发送消息失败==>{ex.Message}===>{ex.StackTrace}", true);
                DSUtil.InfoLog.write($@"重试发送 retrynum==>{retrynum}===>topic==>{mqttmsg.topic}===>msg==>{mqttmsg.msg}", true);
                if (retrynum > 1)
                {
                    retrynum--;
                    SendMsgToTopic(mqttmsg, retrynum);
                }
            }
        }

        /// <summary>
        /// 添加恢复消息，非转播
        /// </summary>
        /// <param name="msg"></param>
        public void AddRestoreMsg(string msg)
        {
            // Appends the raw JSON to the shared restore list. Any exception, such as one raised
            // while DsUseParam.m_staticuseparam is null, is logged, and the message is not stored.
            try
            {
                DsUseParam.m_staticuseparam.m_restoremsglist.Add(msg);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("恢复消息==>" + ex.Message + "===>" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Empties the whole restore list; failures are only logged.
        /// </summary>
        public void ClearRestoreMessage()
        {
            try
            {
                DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("清空还原消息==>" + ex.Message + "===>" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Walks the restore list from the end so that RemoveAt only shifts entries already
        /// visited. It removes every "STU_ANS" entry and each "APPRAISE_ONLINE_STUDENT" entry whose
        /// studentline is false and whose opertype is 29, 30 or 31. An entry that fails to parse
        /// ends the pass, but removals already made stay.
        /// </summary>
        public void ClearCode35_37()
        {
            try
            {
                for (int i = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; i > -1; i--)
                {
                    string msgInfo = DsUseParam.m_staticuseparam.m_restoremsglist[i];
                    JObject jobjresult = JObject.Parse(msgInfo);
                    string opercommand = (jobjresult[@"opercommand"]).ToString();

                    switch (opercommand)
                    {
                        case @"STU_ANS":
                            DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                            break;
                        case "APPRAISE_ONLINE_STUDENT":
                            bool bleft = bool.Parse((jobjresult[@"studentline"]).ToString()); ;
                            string type = (jobjresult[@"opertype"]).ToString();

                            if (!bleft)
                            {
                                if (type == "29" || type == "30" || type == "31")
                                {
                                    DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write($@"Clearcode35_37错误==>{ex.Message}===>{ex.StackTrace}", true);
            }

        }
        //问题发布通知-取消限时抢答
        public void ClearCode_64()
        {
            // Removes every "screen_quicklyrob" entry, walking backwards so indices stay valid
            // after RemoveAt.
            try
            {
                for (int i = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; i > -1; i--)
                {
                    string currentMsg = DsUseParam.m_staticuseparam.m_restoremsglist[i];
                    JObject jobjresult = JObject.Parse(currentMsg);
                    string opercommand = (jobjresult[@"opercommand"]).ToString();

                    switch (opercommand)
                    {
                        case @"screen_quicklyrob":
                            DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write($@"ClearCode_64错误==>{ex.Message}===>{ex.StackTrace}", true);
            }
        }

        /// <summary>
        /// Removes "whiteboard_page" entries whose studentline text is exactly "false"; other
        /// entries stay.
        /// </summary>
        public void ClearCode_49()
        {
            try
            {
                for (int i = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; i > -1; i--)
                {
                    string currentMsg = DsUseParam.m_staticuseparam.m_restoremsglist[i];
                    JObject jobjresult = JObject.Parse(currentMsg);
                    string opercommand = (jobjresult[@"opercommand"]).ToString();

                    switch (opercommand)
                    {
                        case "whiteboard_page":
                            string type = (jobjresult[@"studentline"]).ToString();
                            if (type == "false")
                            {
                                DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write($@"ClearCode_49错误==>{ex.Message}===>{ex.StackTrace}", true);
            }


        }
        /// <summary>
        /// Removes every "screen_start" entry from the restore list.
        /// </summary>
        public void ClearCode_30()
        {
            try
            {
                for (int i = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; i > -1; i--)
                {
                    string json = DsUseParam.m_staticuseparam.m_restoremsglist[i];
                    JObject jobjresult = JObject.Parse(json);
                    string opercommand = (jobjresult[@"opercommand"]).ToString();
                    switch (opercommand)
                    {
                        case "screen_start":
                            DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write($@"收到转播开始截屏操作指令，判断接收到的存储消息错误==>{ex.Message}===>{ex.StackTrace}", true);
            }
        }

        /// <summary>
        /// Keeps only the newest "screen_start". Walking from the end, the first match sets i to 1
        /// and stays, and each older match (i &gt; 1) is removed. For example, [screen_start A, x,
        /// screen_start B] becomes [x, screen_start B].
        /// </summary>
        public void ClearCode_62()
        {
            try
            {
                int i = 0;
                for (int j = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; j > -1; j--)
                {
                    string json = DsUseParam.m_staticuseparam.m_restoremsglist[j];
                    JObject jobjresult = JObject.Parse(json);
                    string opercommand = (jobjresult[@"opercommand"]).ToString();

                    switch (opercommand)
                    {
                        case "screen_start":
                            i++;
                            if (i > 1)
                            {
                                DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(j);
                            }
                            break;
                        default:
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write($@"Clearcode_62错误==>{ex.Message}===>{ex.StackTrace}", true);
            }

        }

        /// <summary>
        /// Keeps only the newest "clock_over_time" entry, using the same counting as ClearCode_62,
        /// and removes every picture-upload and "commonfunc_oprate" entry. It has no catch, so a
        /// bad entry's exception reaches the caller; in PublishReceived that is the outer catch.
        /// </summary>
        public void ClearCode19_22_28_21()
        {
            int i = 0;
            for (int j = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; j > -1; j--)
            {
                string json = DsUseParam.m_staticuseparam.m_restoremsglist[j];
                JObject jobjresult = JObject.Parse(json);
                string opercommand = (jobjresult[@"opercommand"]).ToString();

                switch (opercommand)
                {
                    case "clock_over_time":
                        i++;
                        if (i > 1)
                        {
                            DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(j);
                        }
                        break;
                    case @"classtest_question_tea_upload_picture":
                    case @"question_tea_upload_picture":
                    case @"commonfunc_oprate":
                        DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(j);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Same pattern as ClearCode19_22_28_21 for "explain_start", and it also removes
        /// "stop_upload_screen". Exceptions are left to the caller.
        /// </summary>
        public void ClearCode997_18_22_28_47()
        {
            int i = 0;
            for (int j = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; j > -1; j--)
            {
                string json = DsUseParam.m_staticuseparam.m_restoremsglist[j];
                JObject jobjresult = JObject.Parse(json);
                string opercommand = (jobjresult[@"opercommand"]).ToString();

                switch (opercommand)
                {
                    case "explain_start":
                        i++;
                        if (i > 1)
                        {
                            DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(j);
                        }
                        break;
                    case @"question_tea_upload_picture":
                    case @"classtest_question_tea_upload_picture":
                    case @"commonfunc_oprate":
                    case "stop_upload_screen":
                        DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(j);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// condition 0 removes every "screen_switch_window" entry. Any other value removes only
        /// those whose windowtype is "0", "1", "2" or "5". windowtype is read before the condition
        /// is checked, so every such entry must carry it.
        /// </summary>
        public void ClearCode73(int condition)
        {
            for (int i = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; i > -1; i--)
            {
                string json = DsUseParam.m_staticuseparam.m_restoremsglist[i];
                JObject jobjresult = JObject.Parse(json);
                string opercommand = (jobjresult[@"opercommand"]).ToString();

                switch (opercommand)
                {
                    case "screen_switch_window":
                        string widowtype = (jobjresult["windowtype"]).ToString();
                        if (condition == 0)
                        {
                            
                            DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                        }
                        else
                        {
                            if (widowtype == "0" || widowtype == "1" || widowtype == "2" || widowtype == "5")
                            {
                                DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                            }
                        }


                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// "stop_upload_screen" entries are always removed; "start_upload_screen" entries are
        /// removed only when isallclear is true.
        /// </summary>
        public void ClearCode53_54(bool isallclear)
        {
            for (int i = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; i > -1; i--)
            {
                string json = DsUseParam.m_staticuseparam.m_restoremsglist[i];
                JObject jobjresult = JObject.Parse(json);
                string opercommand = (jobjresult[@"opercommand"]).ToString();
                switch (opercommand)
                {
                    case "start_upload_screen":
                        if (isallclear)
                        {
                            DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                        }

                        break;
                    case "stop_upload_screen":

                        DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Removes all four whiteboard commands from the restore list, newest to oldest.
        /// </summary>
        public void ClearCode2001234()
        {
            for (int i = DsUseParam.m_staticuseparam.m_restoremsglist.Count - 1; i > -1; i--)
            {
                string json = DsUseParam.m_staticuseparam.m_restoremsglist[i];
                JObject jobjresult = JObject.Parse(json);
                string opercommand = (jobjresult[@"opercommand"]).ToString();

                switch (opercommand)
                {
                    case "broadcast_whiteboard":
                    case "broadcast_whiteboards":
                    case "change_whiteboard_display":
                    case "change_whiteboard_display_two":
                        DsUseParam.m_staticuseparam.m_restoremsglist.RemoveAt(i);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Queue element pairing a topic with its JSON text. As a struct, it is copied into and out
        /// of the queue.
        /// </summary>
        private struct MQTTMSG
        {
            public string topic;
            public string msg;
        }
    }
}
