/*
 * Connects the program to an MQTT broker and turns JSON commands from a remote terminal into
 * actions on the desktop windows, the PPT tool and the shared TCP mode string. Replies go out on a
 * topic named after the bound terminal's ID. StartMQTTClient builds the client and subscribes.
 * When connecting fails or the connection closes, a timer drives ReconnectMQTTServer with a
 * growing interval until a subscribe acknowledgement stops it. Incoming messages arrive off the UI
 * thread, so most window work is marshalled through Dispatcher.Invoke or Form.Invoke. m_clientID
 * holds the bound terminal, with "" meaning none, and the public Send helpers publish only while
 * it is set.
 */
using RalvaRia.CalteLio.ShowWindows;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Windows;
using RalvaRia.Enumeration;
using CalteLio.Tools.CommonTools;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using Newtonsoft.Json.Linq;
using System.Windows.Controls;
using System.Timers;
using ObviBex;
using System.Windows.Forms;
using static CalteLio.Tools.NetTools.JSONTool;

namespace RalvaRia.CalteLio.Tools.NetTools
{
    /// <summary>
    /// One MQTT session that the program shares through m_staticmqtttool. Its fields hold the
    /// client, the retry timer with its reentry lock and the bound terminal ID, and the handlers
    /// below all read and write them.
    /// </summary>
    class MQTTTool
    {
        /// <summary>
        /// Created during static initialisation, so the constructor's event hook-ups run the first
        /// time this class is touched. Several cases in the message handler publish through this
        /// field rather than through this.
        /// </summary>
        public static MQTTTool m_staticmqtttool = new MQTTTool();

        public delegate void LoginMQTTSuccess();
        /// <summary>
        /// 登录成功最后一步事件
        /// </summary>
        public event LoginMQTTSuccess LoginMQTT;

        /// <summary>
        /// mqtt连接对象
        /// </summary>
        public MqttClient m_mqttclient;

        /// <summary>
        /// 断开连接定时器
        /// </summary>
        private System.Timers.Timer m_timer;

        /// <summary>
        /// 0代表当前timer允许启动，1代表不允许启动
        /// </summary>
        private int m_timelock = 0;

        /// <summary>
        /// 截图次数
        /// </summary>
        public byte m_screennum;

        /// <summary>
        /// 用户id
        /// </summary>
        public string m_clientID;

        /// <summary>
        /// 标记后台教师端退出系统时通知hub
        /// </summary>
        internal bool flag = true;

        /// <summary>
        /// 通过MQTT改变CalteLio展示项的状态
        /// </summary>
        public bool m_whileFlag = false;

        /// <summary>
        /// 启动MQTT
        /// </summary>
        public void StartMQTTClient()
        {
            // Builds a fresh client, wires its events, connects with LoginHub_KEY as the MQTT
            // client ID and subscribes to the all-device and hub-connect topics. The timer is
            // created first so that the catch can start it. Any failure here, including a
            // malformed address, is handed to ReconnectMQTTServer instead of propagating. Each
            // call creates a new timer object.
            try
            {
                // A 5000 ms period with AutoReset keeps firing ReconnectMQTTServer every 5 s once
                // started. It is not started here, only in the catch below or when the connection
                // closes.
                m_timer = new System.Timers.Timer(5000);
                m_timer.Interval = 5000;
                m_timer.AutoReset = true;
                m_timer.Elapsed += new ElapsedEventHandler(ReconnectMQTTServer);


                // A previous client is disconnected before a new one takes the same client ID.
                // Under MQTT, a second connection with one ID makes the broker drop the first.
                if (m_mqttclient != null)
                {
                    m_mqttclient.Disconnect();
                    m_mqttclient = null;
                    GC.Collect();
                }
                // 地址格式为 "tcp://主机/..."，取出其中的主机部分
                m_mqttclient = new MqttClient(SystemConfigInfo.s_mqttserver_address.Split('/')[2]);

                // ConnectionClosed starts the retry timer. It is wired before Connect so that a
                // drop right after connecting also leads to a retry.
                m_mqttclient.ConnectionClosed += Mqttclient_Connectionclosed;

                // register to message received 
                m_mqttclient.MqttMsgPublished += Mqttclient_MqttMsgPublished;
                // PublishReceived is the entry point for every terminal command handled below.
                m_mqttclient.MqttMsgPublishReceived += Mqttclient_MqttMsgPublishReceived;

                //注册到消息订阅中
                m_mqttclient.MqttMsgSubscribed += Mqttclient_MqttMsgSubscribed;

                //注册到消息退订阅中
                m_mqttclient.MqttMsgUnsubscribed += Mqttclient_MqttMsgUnsubscribed;

                // The M2Mqtt Connect(string) overload uses the string as the MQTT client ID. A
                // connection failure throws, and the catch then starts the timer.
                m_mqttclient.Connect(DSTranslation.LoginHub_KEY);

                // Both topics are subscribed at QoS 2 (exactly once). The two arrays are paired by
                // index, so any topic added here needs a matching QoS entry.
                string[] topicarr = { DSTranslation.ALLDEVICE_MSG_TOPIC, DSTranslation.HUB_CONNECT_SUCCESS_TOPIC };
                byte[] per = { 2, 2 };
                m_mqttclient.Subscribe(topicarr, per);

                // Logged only after Subscribe returns, so this entry shows that the whole start
                // sequence got through.
                InfoLog.write(DSTranslation.MQTTCLIENT_START, true);
            }
            catch (Exception ex)
            {
                InfoLog.write(DSTranslation.MQTTCLIENT_EXCEPTION + ex.Message + DSTranslation.ENTER_ENTER + ex.StackTrace,true);
                // Starts the 5 s retries. From here on, only a subscribe acknowledgement or the
                // back-off limit in ReconnectMQTTServer stops the timer.
                m_timer.Start();
            }
            
           
        }

        /// <summary>
        /// 重新连接mqtt
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void ReconnectMQTTServer(object source, ElapsedEventArgs e)
        {
            // Timer callback that rebuilds and reconnects the client. System.Timers.Timer raises
            // Elapsed on pool threads, and a slow Connect can outlast the interval.
            // CompareExchange therefore moves m_timelock from 0 to 1 atomically, and a callback
            // that finds it already at 1 returns at once. The finally puts it back to 0 whatever
            // the outcome.
            if (System.Threading.Interlocked.CompareExchange(ref m_timelock, 1, 0) != 0)
            {
                return;
            }
            try
            {
                m_mqttclient = new MqttClient(SystemConfigInfo.s_mqttserver_address.Split('/')[2]);

                m_mqttclient.ConnectionClosed += Mqttclient_Connectionclosed;

                // register to message received 
                m_mqttclient.MqttMsgPublished += Mqttclient_MqttMsgPublished;
                m_mqttclient.MqttMsgPublishReceived += Mqttclient_MqttMsgPublishReceived;

                //注册到消息订阅中
                m_mqttclient.MqttMsgSubscribed += Mqttclient_MqttMsgSubscribed;

                //注册到消息退订阅中
                m_mqttclient.MqttMsgUnsubscribed += Mqttclient_MqttMsgUnsubscribed;

                // A successful Connect does not stop the timer by itself. The stop comes from
                // Mqttclient_MqttMsgSubscribed once the broker acknowledges the subscription.
                m_mqttclient.Connect(DSTranslation.LoginHub_KEY);

                string[] topicarr = { DSTranslation.ALLDEVICE_MSG_TOPIC, DSTranslation.HUB_CONNECT_SUCCESS_TOPIC };
                byte[] per = { 2, 2 };
                m_mqttclient.Subscribe(topicarr, per);

                InfoLog.write(DSTranslation.MQTTCLIENT_RESTART_START, true);
            }
            catch (Exception ex)
            {
                InfoLog.write(DSTranslation.MQTTCLIENT_RESTART_EXCEPTION + ex.Message + DSTranslation.ENTER_ENTER + ex.StackTrace,true);
                // Back-off: each failure adds 10 s to the interval, and a failure seen while the
                // interval is above 45 s stops the timer. Starting from 5 s, the interval runs 15,
                // 25, 35, 45 and 55 s. The failure in the 55 s round stops the timer and leaves
                // the interval at 65 s, so six failed reconnect rounds end the retries.
                try
                {
                    //超过一分钟尝试连接失败则停止，防止阻塞
                    if (m_timer.Interval > 45 * 1000)
                    {
                        m_timer.Stop();
                    }

                    m_timer.Interval += 10 * 1000;
                    // A half-built client is disconnected and closed so that the next attempt
                    // starts from a new object. Errors from this cleanup are logged by the inner
                    // catch, so the finally still releases the lock.
                    if (m_mqttclient != null)
                    {
                        m_mqttclient.Disconnect();
                        m_mqttclient.Close();
                        m_mqttclient = null;

                        GC.SuppressFinalize(this);
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }
                }
                catch(Exception ee)
                {
                    InfoLog.write(DSTranslation.MQTTCLIENT_RESTART_CLOSECLIENT_EXCEPTION + ee.Message + DSTranslation.NEW_LINE + ee.StackTrace,true);
                }

            }
            finally
            {
                System.Threading.Interlocked.Exchange(ref m_timelock, 0);
            }


        }


        /// <summary>
        /// Only traces; unsubscribe acknowledgements change no state.
        /// </summary>
        private void Mqttclient_MqttMsgUnsubscribed(object sender, MqttMsgUnsubscribedEventArgs e)
        {
            Trace.WriteLine(DSTranslation.MSG_HAD_UNSUBSCRIBED);
        }


        /// <summary>
        /// The subscribe acknowledgement is the success signal for both StartMQTTClient and
        /// ReconnectMQTTServer. It puts the back-off interval back to 5 s and stops the timer, so
        /// the next dropped connection starts retrying quickly again.
        /// </summary>
        private void Mqttclient_MqttMsgSubscribed(object sender, MqttMsgSubscribedEventArgs e)
        {
            Trace.WriteLine(DSTranslation.SUBSCRIBE_OK);

            m_timer.Interval = 5 * 1000;
            m_timer.Stop();

        }

        /// <summary>
        /// Dispatches one incoming MQTT message. The payload is decoded as UTF-8 JSON and routed
        /// first by topic, then, on the all-device topic, by its type field. Each case re-parses
        /// json for the keys it needs. A missing key or bad number throws, and the outer catch logs
        /// it, so exceptions from one message do not escape this handler. Dispatcher.Invoke blocks
        /// this thread until the UI thread has run the action and rethrows any exception from it
        /// here.
        /// </summary>
        private void Mqttclient_MqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs e)
        {
           
            try
            {
                string json = Encoding.UTF8.GetString(e.Message);

                string type = "";

                InfoLog.write(DSTranslation.MQTT_RECEIVED_MSG + json, true);

                // A message on any other topic matches no case and is only logged above.
                switch (e.Topic)
                {
                    case DSTranslation.ALLDEVICE_MSG_TOPIC:

                        // JObject.Parse throws on text that is not a JSON object. A missing type
                        // key makes the indexer return null, so ToString throws; both cases end in
                        // the outer catch.
                        type = JObject.Parse(json)[DSTranslation.TYPE_KEY].ToString();

                        switch (type)
                        {
                            // 投屏成功，更新展示项的投屏标记
                            case DSTranslation.TYPE_CASTSUCCESS:
                                // A cast success gives the show item at the sent location the
                                // returned value as its marker. The failure case next resets the
                                // same item to STRING_ZERO.
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    string castfvalue = JObject.Parse(json)[DSTranslation.CASTSUCCESS_FVALUE_KEY].ToString();
                                    string castlocation = JObject.Parse(json)[DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE_LOCATION_KEY].ToString();
                                    ManageUITool.m_showwindow.onSetShowItemMedal(castlocation, castfvalue);
                                }));
                                break;

                            // 投屏失败
                            case DSTranslation.TYPE_CASTFAIL:
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    string faillocation = JObject.Parse(json)[DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE_LOCATION_KEY].ToString();
                                    ManageUITool.m_showwindow.onSetShowItemMedal(faillocation, DSTranslation.STRING_ZERO);
                                }));
                                break;

                            case DSTranslation.TYPE_CLASSSTART:
                                // Drives the timer window from the terminal. Without a timer
                                // window there is nothing to control, so the message is dropped.
                                if (ManageWindows.m_staticmanagewindows.m_timerWindow == null)
                                {
                                    break;
                                }

                                ManageWindows.m_staticmanagewindows.m_timerWindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    // IsTaking is read on the UI thread inside the same Invoke, so
                                    // it matches the state that the following calls act on.
                                    bool IsTaking = SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.GetIsTaking();

                                    string mode = JObject.Parse(json)[DSTranslation.TEACHER_MSGACT_KEY].ToString();
                                    // A COUNT_DOWN action acts only when the timer is idle. It
                                    // resets the minimised state, switches the window to the
                                    // requested kind if needed, then calls StartOrPause. A
                                    // COUNT_UP action acts only while the timer is running, and
                                    // calls StartOrPause on it.
                                    if (mode == DSTranslation.COUNT_DOWN)
                                    {
                                        if (IsTaking)
                                        {
                                            return;
                                        }

                                        SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.ResetMinState();

                                        string mode1 = JObject.Parse(json)[DSTranslation.RANDOM_SELECT_SELECTTYPE_KEY].ToString();

                                        int type1 = SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.GetType();
                                        if (mode1 == DSTranslation.COUNT_DOWN_KEY)
                                        {
                                            // The window's int type is compared as text with the
                                            // requested key. When they differ, the countdown
                                            // button's click handler is reused with null sender
                                            // and args to switch modes, so that handler has to
                                            // accept nulls.
                                            if (mode1 != type1.ToString())
                                            {
                                                SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.OnClick_CountdownButton(null, null);
                                            }

                                            string data = JObject.Parse(json)[DSTranslation.TYPE_CLASSSTART_CONTENT_KEY].ToString();

                                            // An empty content field keeps the timer's current
                                            // setting. Otherwise the value is parsed as an int; a
                                            // non-numeric value throws inside Invoke and is logged
                                            // by the outer catch before StartOrPause runs.
                                            if (data != DSTranslation.EMPTY_STRING)
                                            {
                                                SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.SetTimerContent(Int32.Parse(data));
                                            }

                                            SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.StartOrPause();
                                        }
                                        else if (mode1 == DSTranslation.COUNT_UP_KEY)
                                        {
                                            if (mode1 != type1.ToString())
                                            {
                                                SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.OnClick_TimerButton(null, null);
                                            }

                                            SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.StartOrPause();
                                        }

                                    }
                                    else if (mode == DSTranslation.COUNT_UP)
                                    {
                                        if (!IsTaking)
                                        {
                                            return;
                                        }
                                        SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.StartOrPause();
                                    }
                                }));

                                break;

                            case DSTranslation.TYPE_CLASSSTART_FULLSCREEN:
                                if (ManageWindows.m_staticmanagewindows.m_timerWindow == null)
                                {
                                    break;
                                }

                                ManageWindows.m_staticmanagewindows.m_timerWindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    // The act field is passed through as text; SetFullScreen
                                    // decides what it means.
                                    string data1 = JObject.Parse(json)[DSTranslation.TEACHER_MSGACT_KEY].ToString();

                                    SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_timerWindow.SetFullScreen(data1);
                                }));

                                break;

                            // function_selectstu
                            case DSTranslation.TYPE_FUNCTION_SELECTSTU:
                                // Replies on the bound terminal's topic with whether student
                                // selection is the current function, plus the Student_Name of
                                // every entry in m_allstulist, in list order. Without a main
                                // window no reply is sent.
                                if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                {
                                    bool IsSelectStu = false;
                                    if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == DSTranslation.FUNCTION_SELECTSTU)
                                    {
                                        IsSelectStu = true;
                                    }

                                    JArray jArray = new JArray();

                                    for (int i = 0; i < SyreMex.Data.SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
                                    {
                                        jArray.Add(SyreMex.Data.SysInfoData.m_staticsysinfodata.m_allstulist[i].Student_Name);
                                    }

                                    SendMsgToTopic(m_clientID, m_staticjsontool.ReturnVoteState(IsSelectStu, jArray));
                                }
                                break;
                            // 关闭所有互动
                            case DSTranslation.TYPE_FUNCTION_CASTRECORD:
                                if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                {
                                    SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CloseAllInteractionFromOutSide();
                                }
                                break;
                            // 收到终端消息，告诉他是什么功能
                            case DSTranslation.TYPE_FUNCTION_INQUIRE:
                                // Picks the feature to report by precedence. Robber-screen mode
                                // overrides broadcast, and broadcast counts only for the
                                // non-face-to-face and screen marks. If neither applies, the main
                                // window's CurrntFun is sent, which may itself be empty.
                                if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                {
                                    string functype = "";

                                    if (DsUseParam.m_staticuseparam.m_broadcastmark != DSTranslation.BORADCAST_NONE)
                                    {
                                        if (DsUseParam.m_staticuseparam.m_broadcastmark == DSTranslation.BORADCAST_NON_FACE_TOFACE
                                         || DsUseParam.m_staticuseparam.m_broadcastmark == DSTranslation.BORADCAST_SCREEN)
                                        {
                                            functype = DSTranslation.FUNCTION_BROADCAST;
                                        }
                                    }

                                    if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                                    {
                                        functype = DSTranslation.FUNCTION_ROBBER_BROADCAST;
                                    }

                                    if (functype == "")
                                    {
                                        functype = SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun;
                                    }

                                    SendMsgToTopic(m_clientID, m_staticjsontool.ReturnInteractionType(functype));

                                }
                                break;
                            case DSTranslation.TYPE_CLASSTEST_BEGINTEST:
                                string msg = "";
                                bool canbegintest = true;

                                // Decides whether the terminal may start a class test; any
                                // non-empty msg blocks it and is sent as the reason. The checks
                                // run in order. Having no test window or form, or having one that
                                // is hidden, gives the not-created text. Otherwise, with a main
                                // window, having no online students blocks the start. A non-empty
                                // CurrntFun also blocks it, either as another feature in progress
                                // or, when it is the class test itself, as already finished.
                                if ((SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null) || (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm != null))
                                {
                                    if (((SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null) && !IsShownOnUI(SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow))||
                                        (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm != null) && (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm.Visible == false))
                                    {
                                        msg = "未创建考试";
                                    }
                                    else if(SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                    {
                                        if (SyreMex.Data.SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                                        {
                                            msg = "没有在线学生";
                                        }
                                        else if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun != "")
                                        {
                                            if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun != DSTranslation.FUNCTION_CLASSTEST)
                                            {
                                                msg = SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun + "正在进行中";
                                            }
                                            else
                                            {
                                                msg = "该课堂测试已结束";
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    msg = "未创建考试";
                                }

                                if (msg != "")
                                {
                                    canbegintest = false;
                                }

                                // The reply goes out before the test is started. The start follows
                                // s_bUseForm: the Windows Forms version through Form.Invoke,
                                // otherwise the WPF window through its Dispatcher. If the chosen
                                // window is null, only the reply is sent.
                                SendMsgToTopic(m_clientID, m_staticjsontool.ReturnClassTestCanBegin(canbegintest, msg));

                                if (SystemConfigInfo.s_bUseForm)
                                {
                                    if (canbegintest)
                                    {
                                        // 启动窗口
                                        if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm != null)
                                        {
                                            SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                                            {
                                                SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm.StartClassTest();
                                            }));
                                        }
                                    }
                                }
                                else
                                {
                                    // 启动窗口
                                    if (canbegintest)
                                    {
                                        if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null)
                                        {
                                            SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.StartClassTest();
                                                }));
                                        }
                                    }
                                }
                                break;
                            case DSTranslation.TYPE_CLASSTEST_ENDTEST:
                                // Answers that the test can end before checking anything, then
                                // closes what is open. Nothing is closed when neither test window
                                // nor form exists, or when the current function is not the class
                                // test.
                                SendMsgToTopic(m_clientID, m_staticjsontool.ReturnClassTestCanEnd(true, ""));

                                if ((SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow == null) &&
                                    (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm == null))
                                {
                                    break;
                                }

                                if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun != DSTranslation.FUNCTION_CLASSTEST)
                                {
                                    break;
                                }

                                // Operator precedence groups this as (window present and shown) or
                                // (form present and visible). The branch inside then picks the
                                // form or the window by s_bUseForm, not by which of the two
                                // matched.
                                if ((SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null)&&IsShownOnUI(SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow) ||
                                    (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm != null)&& (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm.Visible == true))
                                {
                                    if (SystemConfigInfo.s_bUseForm)
                                    {
                                        SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm.Invoke(new System.Windows.Forms.MethodInvoker(()=>
                                        {
                                            // The close-answer handler runs with null arguments
                                            // only while its button is showing, so a repeated end
                                            // message does not click it again once the button has
                                            // gone.
                                            if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm.m_closeansbtn.Visible)
                                            {
                                                SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainForm.OnClick_Closeansbtn(null, null);
                                            }
                                        }));
                                    }
                                    else
                                    {
                                        SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Dispatcher.Invoke(new Action(() =>
                                        {
                                            if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.m_closeansbtn.Visibility == Visibility.Visible)
                                            {
                                                SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.OnClick_Closeansbtn(null, null);
                                            }
                                        }));
                                    }
                                    
                                }

                                // 单选题关闭
                                if (IsShownOnUI(SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow))
                                {
                                    // Visible multiple-choice and sub-question windows are each
                                    // told to end the test on their own UI threads.
                                    SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Dispatcher.Invoke(new Action(() =>
                                     {
                                         SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.EndClassTest();
                                     }));
                                }

                                // 填空题关闭
                                if (IsShownOnUI(SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_subquestionWindow))
                                {
                                    SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_subquestionWindow.Dispatcher.Invoke(new Action(() =>
                                     {
                                         SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_subquestionWindow.EndClassTest();
                                     }));
                                }

                                break;
                            case DSTranslation.TYPE_CLASSTEST_INQUIRE:

                                // Reports whether the class test is the main window's current
                                // function; without a main window it reports false.
                                bool isRunning = false;
                                if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                {
                                    if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == DSTranslation.FUNCTION_CLASSTEST)
                                    {
                                        isRunning = true;
                                    }
                                }

                                SendMsgToTopic(m_clientID, m_staticjsontool.ReturnClassTestRunning(isRunning));

                                break;

                                #region 截取截图

                            case DSTranslation.TYPE_ORDER_GETDSCOM_PICTUREFROMPPT:
                                // Cuts a picture from the open presentation at the given range and
                                // serial numbers and echoes both numbers back. The reply carries
                                // an empty error text on success and PPTTool's m_errormsg on
                                // failure. A non-numeric field makes Int32.Parse throw, and then
                                // no reply is sent.
                                int sn = Int32.Parse(JObject.Parse(json)[DSTranslation.RANGENUM_KEY].ToString());
                                int ssn = Int32.Parse(JObject.Parse(json)[DSTranslation.SERIALNUM_KEY].ToString());
                                if (PPTTool.m_PPTTool.CutPictureFromPPT(sn, ssn))
                                {
                                    m_staticmqtttool.SendMsgToTopic(m_staticmqtttool.m_clientID, m_staticjsontool.ReturnCutPictureFromPPT(sn, ssn, ""));
                                }
                                else
                                {
                                    m_staticmqtttool.SendMsgToTopic(m_staticmqtttool.m_clientID, m_staticjsontool.ReturnCutPictureFromPPT(sn, ssn, PPTTool.m_PPTTool.m_errormsg));
                                }

                                break;

                            #endregion

                            case DSTranslation.TYPE_LOSTCONNECT:
                                // Unbinds the terminal, so the Send helpers publish nothing until
                                // a new client ID arrives.
                                LostConnet();
                                break;

                            case DSTranslation.TYPE_CLOSE_SHOWWINDOW:
                                // Only close type STRING_TWO closes the show window; any other
                                // value is ignored. The close clears and hides the window and
                                // drops m_type unless a screen push (SCREENSUCC) is active. It
                                // also has the main window remove its BOOTH minimise entry.
                                if (!JObject.Parse(json)[DSTranslation.CLOSE_TYPE_KEY].ToString().Equals(DSTranslation.STRING_TWO))
                                {
                                    break;
                                }

                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.ClearAndHideSelf();
                                    ManageUITool.m_showwindow.Hide();
                                    if (TcpServerTool.m_tcpservertool.m_type != DSTranslation.SCREENSUCC)
                                    {
                                        TcpServerTool.m_tcpservertool.m_type = "";
                                    }

                                    if (ManageWindows.m_staticmanagewindows != null)
                                    {
                                        if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                        {
                                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.BOOTH);
                                        }
                                    }
                                }));
                                break;

                            case DSTranslation.HUB_SEND_CLIENT_ID:
                                // A terminal has logged in and sent its ID. The show window is
                                // reset first, in the same way as a type-two close.
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.ClearAndHideSelf();
                                    ManageUITool.m_showwindow.Hide();
                                    if (TcpServerTool.m_tcpservertool.m_type != DSTranslation.SCREENSUCC)
                                    {
                                        TcpServerTool.m_tcpservertool.m_type = "";
                                    }

                                    if (ManageWindows.m_staticmanagewindows != null)
                                    {
                                        if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                        {
                                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.BOOTH);
                                        }
                                    }
                                }));

                                // If a different terminal was bound, it is told it has been kicked
                                // before the new ID replaces it. A repeated login from the bound
                                // ID sends no kick notice.
                                string clientid = JObject.Parse(json)[DSTranslation.MSGBODY_USERID_KEY].ToString();

                                // 已有其他终端连接时通知其被挤下线
                                if (!m_clientID.Equals(clientid))
                                {
                                    SendMsgToTopic(m_clientID, m_staticjsontool.IsBeKicked());
                                }

                                // After class has ended, the new terminal only gets a class-over
                                // notice. Its ID is not stored, so m_clientID keeps its previous
                                // value.
                                if (StaticVariableEnum.ctClassType == ClassType.ClassEND)
                                {
                                    SendMsgToTopic(clientid, m_staticjsontool.SendClassOver());
                                    break;
                                }

                                // Every running process named screenshot is killed before binding.
                                // An exception from Kill leaves the terminal unbound and is logged
                                // by the outer catch.
                                foreach (var process in Process.GetProcesses()) //遍历进程  
                                {
                                    if (process.ProcessName == "screenshot") //与要结束的进程名相同则执行以下代码  
                                    {
                                        process.Kill(); //杀死进程  
                                    }
                                }

                                InfoLog.write(DSTranslation.HUB_CLIENT_LOGIN + json, true);
                                // The ID is stored only here and in the hub-connect teardown. It
                                // doubles as the reply topic for every later message; the version
                                // reply with STRING_ONE goes to it right away.
                                m_clientID = clientid;
                                SendMsgToTopic(clientid, m_staticjsontool.StaticGetAPKVersionJson(DSTranslation.STRING_ONE));

                                // Resetting the broadcast window has its own try, so a failure
                                // there is logged without undoing the binding above.
                                try
                                {
                                    ManageUITool.m_staticbroadcasewindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        ManageUITool.m_staticbroadcasewindow.Background = Brushes.Transparent;
                                        ManageUITool.m_staticbroadcasewindow.m_canedit = false;
                                        ManageUITool.m_staticbroadcasewindow.m_drawcanvas.EditingMode = InkCanvasEditingMode.None;
                                        ManageUITool.m_staticbroadcasewindow.ClearAll();
                                        ManageUITool.m_staticbroadcasewindow.Hide();
                                    }));
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write(DSTranslation.HUB_CLIENT_LOGIN_EXCEPTION + ex.Message + DSTranslation.ENTER_ENTER + ex.StackTrace, true);
                                }
                                break;

                            case DSTranslation.TYPE_BROADCAST_RECORD:
                                InfoLog.write(DSTranslation.USER_ID + m_staticmqtttool.m_clientID, true);
                                // Prepares screen recording over the TCP server: its mode becomes
                                // SCREENRECORD, and the terminal is told it may connect its
                                // socket.
                                TcpServerTool.m_tcpservertool.m_type = DSTranslation.SCREENRECORD;
                                m_staticmqtttool.SendMsgToTopic(m_staticmqtttool.m_clientID, m_staticjsontool.CanConnectSocket());
                                break;

                            case DSTranslation.TYPE_STARTBROADCAST_FULLSCREEN:
                                TcpServerTool.m_tcpservertool.m_type = "";

                                break;
                            case DSTranslation.TYPE_STARTBROADCAST_PPT:

                                // Enters PPT broadcast mode. m_type becomes PPT and the broadcast
                                // overlay is shown. The cast executable under the application's
                                // startup folder is then launched without a window, with standard
                                // output redirected so that its lines reach
                                // DsComBroadcastServerStartUp.
                                TcpServerTool.m_tcpservertool.m_type = DSTranslation.PPT;
                                ManageUITool.m_staticbroadcasewindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_staticbroadcasewindow.Show();
                                }));
                                try
                                {
                                    Process p = Process.Start(new ProcessStartInfo(System.Windows.Forms.Application.StartupPath + DSTranslation.CAST_F5_EXECUTION_PATH)
                                    {
                                        CreateNoWindow = true,
                                        RedirectStandardOutput = true,
                                        RedirectStandardInput = false,
                                        UseShellExecute = false,
                                    });
                                    // Output lines are delivered one by one to OutputDataReceived.
                                    // UseShellExecute has to stay false for the redirection to be
                                    // allowed.
                                    p.BeginOutputReadLine();
                                    //注册程序输出的回调函数
                                    p.OutputDataReceived += new DataReceivedEventHandler(DsComBroadcastServerStartUp);
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write(DSTranslation.F5_EXCEPTION + ex.Message + DSTranslation.ENTER_ENTER + ex.StackTrace,true);
                                }
                                break;

                            case DSTranslation.TYPE_STOPBROADCAST_PPT:
                                // Stops PPT broadcast. Screenshot processes are killed, the TCP
                                // mode is cleared, and the overlay is reset as on a login:
                                // transparent, not editable, ink editing off, cleared and hidden.
                                // A failure while killing is logged and the reset still runs.
                                try
                                {
                                    foreach (var process in Process.GetProcesses()) //遍历进程  
                                    {
                                        if (process.ProcessName == "screenshot") //与要结束的进程名相同则执行以下代码  
                                        {
                                            process.Kill(); //杀死进程  
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write(DSTranslation.CASCADE_EXECUTION_CLOSE_EXCEPTION + ex.Message + DSTranslation.ENTER_ENTER + ex.StackTrace,true);
                                }

                                TcpServerTool.m_tcpservertool.m_type = "";
                                ManageUITool.m_staticbroadcasewindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_staticbroadcasewindow.Background = Brushes.Transparent;
                                    ManageUITool.m_staticbroadcasewindow.m_canedit = false;
                                    ManageUITool.m_staticbroadcasewindow.m_drawcanvas.EditingMode = InkCanvasEditingMode.None;
                                    ManageUITool.m_staticbroadcasewindow.ClearAll();
                                    ManageUITool.m_staticbroadcasewindow.Hide();
                                }));
                                break;

                            // 播放PPT
                            case DSTranslation.TYPE_PPT_OPEN:
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.SmallShowItem();
                                }));
                                break;

                            case DSTranslation.TYPE_PPT_RETURNTOP:
                                // Opens a downloaded file with its associated program.
                                // GetPathInDownFolder returns null for a name that resolves
                                // outside the download folder, and then nothing opens. The show
                                // window drops Topmost first so that the opened program is not
                                // kept behind it. Errors from resolving or starting are swallowed.
                                string openfilename = JObject.Parse(json)[DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE_SNAME_KEY].ToString();
                                try
                                {
                                    string openfullpath = GetPathInDownFolder(openfilename);
                                    if (openfullpath == null)
                                    {
                                        break;
                                    }
                                    ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        ManageUITool.m_showwindow.Topmost = false;
                                    }));
                                    Process.Start(openfullpath);
                                }
                                catch (Exception)
                                {
                                }
                                break;

                            case DSTranslation.TYPE_PPT_STARTSHOW:
                                // A started slide show replies STRING_ONE with the current slide
                                // and the slide count. A failed start replies STRING_ZERO in all
                                // three fields.
                                if (PPTTool.m_PPTTool.StartShowPPT())
                                {
                                    m_staticmqtttool.SendMsgToTopic(m_staticmqtttool.m_clientID, m_staticjsontool.PPTIsShow(DSTranslation.STRING_ONE, PPTTool.m_PPTTool.GetCurrentSlider().ToString(), PPTTool.m_PPTTool.m_slidercount.ToString()));
                                }
                                else
                                {
                                    m_staticmqtttool.SendMsgToTopic(m_staticmqtttool.m_clientID, m_staticjsontool.PPTIsShow(DSTranslation.STRING_ZERO, DSTranslation.STRING_ZERO, DSTranslation.STRING_ZERO));
                                }
                                break;

                            case DSTranslation.TYPE_PPT_EXITSHOW:
                                PPTTool.m_PPTTool.ExitShowPPT();
                                break;

                            case DSTranslation.TYPE_PPT_GOTOSLIDER:
                                // The slide index is passed on as text; GoToSlider does its own
                                // conversion.
                                string slidernum = JObject.Parse(json)[DSTranslation.SLIDER_INDEX_KEY].ToString();
                                PPTTool.m_PPTTool.GoToSlider(slidernum);
                                break;

                            case DSTranslation.TYPE_PPT_NEXT:
                                PPTTool.m_PPTTool.DoNext();
                                break;

                            case DSTranslation.TYPE_PPT_PREVIOUS:
                                PPTTool.m_PPTTool.DoPrevious();
                                break;

                            case DSTranslation.TYPE_SHOWWINDOW_CONNECT:
                                // The terminal shares to the show window. The window's m_whileFlag
                                // is set, m_type becomes SHOWWINDOW, and the terminal is told it
                                // may connect its socket. The disconnect case below clears both
                                // the flag and the mode.
                                InfoLog.write(DSTranslation.SHOWWINDOW_USER_ID + m_staticmqtttool.m_clientID, true);
                                ManageUITool.m_showwindow.m_whileFlag = true;
                                TcpServerTool.m_tcpservertool.m_type = DSTranslation.SHOWWINDOW;
                                m_staticmqtttool.SendMsgToTopic(m_staticmqtttool.m_clientID, m_staticjsontool.CanConnectSocket());
                                break;

                            case DSTranslation.TYPE_SHOWWINDOW_DISCONNECT:
                                ManageUITool.m_showwindow.m_whileFlag = false;
                                TcpServerTool.m_tcpservertool.m_type = "";
                                break;

                            case DSTranslation.TYPE_CLASSVIDEO_CANNOTCLICK:
                                // Blocks clicks on show items; the SHOWMUSIC case sets m_canClick
                                // back to true.
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.m_canClick = false;
                                }));
                                break;

                            case DSTranslation.TYPE_SHOWWINDOW_SHOW:
                                // Sets the same flag as a connect, but with m_type TYPE_IMATE and
                                // no socket reply.
                                ManageUITool.m_showwindow.m_whileFlag = true;
                                TcpServerTool.m_tcpservertool.m_type = DSTranslation.TYPE_IMATE;
                                break;

                            case DSTranslation.TYPE_CLASSLIVE_OPEN:
                                // Opens the class-live window in CASTRECORD mode, with the mode
                                // set inside the Invoke. The window is owned by the main window
                                // only when a main window exists with a teaching condition other
                                // than None. WPF keeps an owned window above its owner.
                                ManageUITool.m_inclassliveWindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    TcpServerTool.m_tcpservertool.m_type = DSTranslation.CASTRECORD;
                                    // 课堂活动，如果是教师机的课堂活动窗口-常规课堂
                                    if ((ManageWindows.m_staticmanagewindows.m_mainwindow != null) && (ManageWindows.m_staticmanagewindows.m_mainwindow.TeachCondition != TeachTypeEnum.None))
                                    {
                                        ManageUITool.m_inclassliveWindow.Owner = ManageWindows.m_staticmanagewindows.m_mainwindow;
                                    }
                                    ManageUITool.m_inclassliveWindow.MiniMizeDelegate();
                                    ManageUITool.m_inclassliveWindow.Show();
                                }));
                                break;
                            case DSTranslation.TYPE_CLASSLIVE_CLOSE:
                                // Clears and hides the class-live window, drops the TCP mode and
                                // removes its CLASSLIVE minimise entry. PUSHSCREEN_CLOSE below
                                // does the same.
                                ManageUITool.m_inclassliveWindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_inclassliveWindow.ClearImage();
                                    ManageUITool.m_inclassliveWindow.Hide();
                                    TcpServerTool.m_tcpservertool.m_type = "";

                                    if (ManageWindows.m_staticmanagewindows != null)
                                    {
                                        if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                        {
                                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.CLASSLIVE);
                                        }
                                    }

                                }));
                                break;

                            case DSTranslation.TYPE_CLASSLIVE_PREVIOUS:
                                // Page turns use -1 and +1 relative to the show window's current
                                // page.
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.TurnToPage(-1);
                                }));
                                break;

                            case DSTranslation.TYPE_CLASSLIVE_NEXT:
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.TurnToPage(1);
                                }));
                                break;

                            case DSTranslation.TYPE_CLASSLIVE_OPENMAGIFIER:
                                // Spotlight mode sets m_type to MAGNIFIER and opens a new
                                // SpotlightWindow on each message. Its close event notifies the
                                // terminal through MagnifierWindowCloseEvent. The close case below
                                // closes the window and clears the reference.
                                TcpServerTool.m_tcpservertool.m_type = DSTranslation.MAGNIFIER;
                                //聚光灯窗口
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.m_spotlightWindow = new SpotlightWindow();
                                    ManageUITool.m_showwindow.m_spotlightWindow.WindowCloseEvent += MagnifierWindowCloseEvent;
                                    ManageUITool.m_showwindow.m_spotlightWindow.Show();
                                }));
                                break;
                            case DSTranslation.TYPE_CLASSLIVE_CLOSEMAGIFIER:
                                TcpServerTool.m_tcpservertool.m_type = "";
                                //聚光灯窗口
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.m_spotlightWindow.Close();
                                    ManageUITool.m_showwindow.m_spotlightWindow = null;
                                }));

                                break;

                            case DSTranslation.TYPE_SHOWITEM_SCALE:
                                // The location is parsed as an int inside Invoke, so a bad value
                                // is rethrown here and logged by the outer catch.
                                string scalelocation = JObject.Parse(json)[DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE_LOCATION_KEY].ToString();
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.ShowItemScaleForMain(Int32.Parse(scalelocation), true);
                                }));
                                break;

                            case DSTranslation.TYPE_SHOWITEM_PLAYVIDEO:
                                string playvideolocation = JObject.Parse(json)[DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE_LOCATION_KEY].ToString();
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.PlayVideo(Int32.Parse(playvideolocation));
                                }));
                                break;

                            case DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE:

                                // Shows one downloaded picture full screen. The total count goes
                                // up by one, and the window is made topmost, shown, maximised and
                                // loaded with the download folder path plus the sent name.
                                string openname = JObject.Parse(json)[DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE_SNAME_KEY].ToString();
                                ManageUITool.m_showwindow.m_totalPicNum++;
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.m_whileFlag = true;
                                    TcpServerTool.m_tcpservertool.m_type = DSTranslation.TYPE_IMATE;
                                    ManageUITool.m_showwindow.Topmost = true;
                                    ManageUITool.m_showwindow.MiniMizeDelegate();
                                    ManageUITool.m_showwindow.Show();
                                    ManageUITool.m_showwindow.WindowState = System.Windows.WindowState.Maximized;
                                    ManageUITool.m_showwindow.SetPicDataBig(SystemConfigInfo.s_showwindowdownpath + openname); //教师端文件名
                                }));

                                break;
                            case DSTranslation.TYPE_CLASSLIVE_SHOWMUSIC:

                                // Loads a batch of files into show slots. The total count grows by
                                // the sent total_num whether or not every item is later loaded. An
                                // item whose name resolves outside the download folder is skipped.
                                string totalnum = JObject.Parse(json)[DSTranslation.TOTAL_NUM_KEY].ToString();
                                JObject.Parse(json)[DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE_MEDIATYPE_KEY].ToString();
                                JToken[] fileitems = JObject.Parse(json)[DSTranslation.FILE_LIST_KEY].ToArray();
                                ManageUITool.m_showwindow.m_totalPicNum += Int32.Parse(totalnum);

                                foreach (JToken item in fileitems)
                                {
                                    string fname = JObject.Parse(item.ToString())[DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE_SNAME_KEY].ToString();
                                    if (GetPathInDownFolder(fname) == null)
                                    {
                                        continue;
                                    }
                                    string showwindowfromtype = JObject.Parse(item.ToString())[DSTranslation.RANDOM_SELECT_SELECTTYPE_KEY].ToString();
                                    string locatenum = JObject.Parse(item.ToString())[DSTranslation.TYPE_CLASSLIVE_SHOWBIGPICTURE_LOCATION_KEY].ToString();

                                    // Each item gets its own Invoke. Pictures make the window
                                    // topmost and other types do not. The window is then shown
                                    // maximised, the file placed in slot locatenum, and a copy
                                    // archived.
                                    ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        ManageUITool.m_showwindow.m_canClick = true;

                                        if (showwindowfromtype.Equals(DSTranslation.PICTURE_TYPE))
                                        {
                                            ManageUITool.m_showwindow.Topmost = true;
                                        }
                                        else
                                        {
                                            ManageUITool.m_showwindow.Topmost = false;
                                        }
                                        ManageUITool.m_showwindow.MiniMizeDelegate();
                                        ManageUITool.m_showwindow.Show();

                                        ManageUITool.m_showwindow.WindowState = System.Windows.WindowState.Maximized;

                                        string openname1 = SystemConfigInfo.s_showwindowdownpath + fname; //教师端文件名
                                        string suffix = Path.GetExtension(openname1);

                                        string BordName = UserInfo.s_person_name;
                                        string CourseName = SysInfoData.m_staticsysinfodata.m_currentclassname;
                                        string KeChengDaZhiDirName = "课程大纲";

                                        // Archive folder: m_sysfilepath, then the person name,
                                        // course name, m_DTStartTime and a fixed outline folder
                                        // name, created if missing. m_sysfilepath has to end with
                                        // a separator for this concatenation to form a path.
                                        string defaultfilepath =
                                            SysInfoData.m_staticsysinfodata.m_sysfilepath + BordName + @"\" +
                                            CourseName + @"\" + SysInfoData.m_staticsysinfodata.m_DTStartTime + @"\" + KeChengDaZhiDirName;
                                        if (!Directory.Exists(defaultfilepath))
                                        {
                                            Directory.CreateDirectory(defaultfilepath);
                                        }

                                        string finalpicpath = "";
                                        // The format yields a leading dash followed by two-digit
                                        // year, month, day, minute and second.
                                        string nowdatetime = System.DateTime.Now.ToString("-yyMMddmmss");

                                        if (showwindowfromtype.Equals(DSTranslation.PICTURE_TYPE))
                                        {
                                            ManageUITool.m_showwindow.SetPicData(Int32.Parse(locatenum), SystemConfigInfo.s_showwindowdownpath + fname);

                                            // 文件统计
                                            SysInfoData.m_staticsysinfodata.m_CalteLio_PicNum++;
                                            // Example: with the picture counter at 3 and a .png
                                            // file, the name is the folder name, the picture label
                                            // with 03, a dash, the time text with its own leading
                                            // dash, then .png. PadLeft(2,'0') turns 3 into 03 but
                                            // leaves 12 or 123 unchanged. Pictures and audio/video
                                            // keep separate counters.
                                            finalpicpath = defaultfilepath + @"\" + KeChengDaZhiDirName + @"-图片" + (SysInfoData.m_staticsysinfodata.m_CalteLio_PicNum.ToString().PadLeft(2, '0')) + @"-" + nowdatetime + suffix;
                                        }
                                        else
                                        {
                                            ManageUITool.m_showwindow.SetVideo(Int32.Parse(locatenum), SystemConfigInfo.s_showwindowdownpath + fname);

                                            SysInfoData.m_staticsysinfodata.m_CalteLio_MovieNum++;

                                            finalpicpath = defaultfilepath + @"\" + KeChengDaZhiDirName + @"-音视频" + (SysInfoData.m_staticsysinfodata.m_CalteLio_MovieNum.ToString().PadLeft(2, '0')) + @"-" + nowdatetime + suffix;
                                        }


                                        FileCopyTool.m_FileCopyTool.StartCopy(openname1, finalpicpath,false);
                                    }));
                                }

                                break;

                            case DSTranslation.TYPE_PUSHSCREEN_INQUIRE:
                                // Answers whether a screen push can start: STRING_ZERO while one
                                // is already active (m_type is SCREENSUCC), and STRING_ONE
                                // otherwise.
                                if (TcpServerTool.m_tcpservertool.m_type == DSTranslation.SCREENSUCC)
                                {
                                    SendMsgToTopic(m_clientID, m_staticjsontool.PushScreenFailed(DSTranslation.STRING_ZERO));
                                    break;
                                }

                                SendMsgToTopic(m_clientID, m_staticjsontool.PushScreenFailed(DSTranslation.STRING_ONE));
                                break;

                            case DSTranslation.TYPE_PUSHSCREEN_CLOSE:
                                ManageUITool.m_inclassliveWindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_inclassliveWindow.ClearImage();
                                    ManageUITool.m_inclassliveWindow.Hide();
                                    TcpServerTool.m_tcpservertool.m_type = "";

                                    if (ManageWindows.m_staticmanagewindows != null)
                                    {
                                        if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                        {
                                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.CLASSLIVE);
                                        }
                                    }
                                }));
                                break;

                            case DSTranslation.TYPE_PUSHSCREEN_OPEN:
                                // Starts a screen push. m_type becomes SCREENSUCC, and the
                                // class-live window is shown with the same owner rule as
                                // CLASSLIVE_OPEN. After the Invoke returns, the terminal is told
                                // to begin pushing. Several hide paths above leave m_type alone
                                // while it is SCREENSUCC.
                                ManageUITool.m_inclassliveWindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    TcpServerTool.m_tcpservertool.m_type = DSTranslation.SCREENSUCC;
                                    if ((ManageWindows.m_staticmanagewindows.m_mainwindow != null) && (ManageWindows.m_staticmanagewindows.m_mainwindow.TeachCondition != TeachTypeEnum.None))
                                    {
                                        ManageUITool.m_inclassliveWindow.Owner = ManageWindows.m_staticmanagewindows.m_mainwindow;
                                    }
                                    ManageUITool.m_inclassliveWindow.MiniMizeDelegate();
                                    ManageUITool.m_inclassliveWindow.Show();
                                }));
                                // 发送提示
                                SendMsgToTopic(m_clientID, m_staticjsontool.TellClientStartPushScreen());
                                break;

                            case DSTranslation.NATURE_CLASS_RANDOM_INQUIRE:
                                // Reports random-selection status; with no random window there is
                                // no reply. If the window is hidden and a main window exists, the
                                // main window's button handler is run with null arguments to open
                                // it. The taking flag and the window's type are then sent back.
                                if (ManageWindows.m_staticmanagewindows.m_randomSelectionWindow == null)
                                {
                                    break;
                                }

                                if (!IsShownOnUI(ManageWindows.m_staticmanagewindows.m_randomSelectionWindow) && (ManageWindows.m_staticmanagewindows.m_mainwindow != null))
                                {
                                    ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        ManageWindows.m_staticmanagewindows.m_mainwindow.m_RandomSelectionBtn_Click(null, null);
                                    }));
                                }

                                bool isRandomTaking = ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.GetTaking();
                                // GetType here is the window's own int-returning method, which
                                // hides object.GetType; the int is sent as the selection kind.
                                int randomType = ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.GetType();
                                SendMsgToTopic(m_clientID, m_staticjsontool.ReturnRandomSelectState(isRandomTaking, randomType));
                                break;

                            case DSTranslation.NATURE_CLASS_RANDOM:
                                // Starts or stops random selection from the terminal; ignored
                                // unless the window exists and is visible.
                                if ((ManageWindows.m_staticmanagewindows.m_randomSelectionWindow == null) || !IsShownOnUI(ManageWindows.m_staticmanagewindows.m_randomSelectionWindow))
                                {
                                    break;
                                }

                                string jsAct = JObject.Parse(json)[DSTranslation.TEACHER_MSGACT_KEY].ToString();
                                string jsType = JObject.Parse(json)[DSTranslation.RANDOM_SELECT_SELECTTYPE_KEY].ToString();

                                ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    // START acts only when selection is not running.
                                    // RANDOM_SELECT_TYPE sets type 1 and Group_RANDOM_SELECT_TYPE
                                    // sets type 2, and ChangeRandomType then returns an error
                                    // text. Selection starts only when that text is empty, and the
                                    // text is sent back either way. With any other type value, no
                                    // change is made and selection starts with the current type.
                                    if (jsAct == DSTranslation.START)
                                    {
                                        if (!ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.GetTaking())
                                        {
                                            string errormsg = "";
                                            if (jsType == DSTranslation.RANDOM_SELECT_TYPE)
                                            {
                                                ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.SetType(1);
                                                errormsg = ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.ChangeRandomType();
                                            }
                                            else if (jsType == DSTranslation.Group_RANDOM_SELECT_TYPE)
                                            {
                                                ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.SetType(2);
                                                errormsg = ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.ChangeRandomType();
                                            }

                                            if (errormsg == "")
                                            {
                                                ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.StartORStopRandomSelection();
                                            }

                                            this.SendMsgToTopic(this.m_clientID, m_staticjsontool.StartSelectSuccess(errormsg));
                                        }
                                    }

                                    else if (jsAct == DSTranslation.STOP)
                                    {
                                        // STOP acts only while selection is running, so a repeated
                                        // stop does nothing.
                                        if (ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.GetTaking())
                                        {
                                            ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.StartORStopRandomSelection();
                                        }

                                    }
                                }));

                                break;
                            case DSTranslation.NATURE_CLASS_RANDOM_CLOSE:
                                // HideWindow runs only when the random window exists and is
                                // visible.
                                if (ManageWindows.m_staticmanagewindows.m_randomSelectionWindow != null)
                                {
                                    if (IsShownOnUI(ManageWindows.m_staticmanagewindows.m_randomSelectionWindow))
                                    {
                                        ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.Dispatcher.Invoke(new Action(()=>
                                        {
                                            ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.HideWindow();
                                        }));
                                    }
                                }
                                break;
                            case DSTranslation.NATURE_CLASS_TIMER:
                                // Reports timer status. A hidden timer window is opened through
                                // the main window's button handler, then the reply carries the
                                // running flag, int type, full-screen flag and m_sumtime.
                                if (ManageWindows.m_staticmanagewindows.m_timerWindow == null)
                                {
                                    break;
                                }

                                if (!IsShownOnUI(ManageWindows.m_staticmanagewindows.m_timerWindow) && (ManageWindows.m_staticmanagewindows.m_mainwindow != null))
                                {
                                    ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        ManageWindows.m_staticmanagewindows.m_mainwindow.m_TimerBtn_Click(null, null);
                                    }));
                                }

                                bool isTimerTaking = ManageWindows.m_staticmanagewindows.m_timerWindow.GetIsTaking();
                                int timerType = ManageWindows.m_staticmanagewindows.m_timerWindow.GetType();
                                bool isFullScreen = ManageWindows.m_staticmanagewindows.m_timerWindow.GetIsFullScreen();
                                int sumtime = ManageWindows.m_staticmanagewindows.m_timerWindow.m_sumtime;
                                SendMsgToTopic(m_clientID, m_staticjsontool.ReturnTimerState(isTimerTaking, timerType, isFullScreen, sumtime));
                                break;

                            case DSTranslation.NATURE_CLASS_TIMER_RESET:
                                if (ManageWindows.m_staticmanagewindows.m_timerWindow != null)
                                {
                                    // Reset and close both run on the timer window's thread; close
                                    // reuses the close button's handler with null arguments.
                                    ManageWindows.m_staticmanagewindows.m_timerWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        ManageWindows.m_staticmanagewindows.m_timerWindow.ResetTimer();
                                    }));
                                }

                                break;
                            case DSTranslation.NATURE_CLASS_TIMER_CLOSE:
                                if (ManageWindows.m_staticmanagewindows.m_timerWindow != null)
                                {
                                    ManageWindows.m_staticmanagewindows.m_timerWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                                    }));
                                }
                                break;
                        }
                        break;

                    case DSTranslation.HUB_CONNECT_SUCCESS_TOPIC:
                        // Hub-connect topic: acts only while a terminal is bound and only for a
                        // message whose user id matches it. The teardown unbinds the terminal,
                        // kills screenshot processes, hides the show and broadcast windows and
                        // closes the spotlight window. It also closes the class-live window unless
                        // the exception below applies. Any exception during the teardown is
                        // swallowed.
                        if (m_clientID != "")
                        {
                            if (JObject.Parse(json)[DSTranslation.MSGBODY_USERID_KEY].ToString() != m_clientID)
                            {
                                return;
                            }
                            string connecttype = JObject.Parse(json)[DSTranslation.RALMETRA_MSGTYPE_KEY].ToString();
                            // m_clientID is cleared before the teardown, so the Send helpers stop
                            // publishing even if a later step fails. LostConnet at the end clears
                            // it again.
                            this.m_clientID = "";

                            InfoLog.write(DSTranslation.RELOGIN_HUB, true);

                            foreach (var process in Process.GetProcesses()) //遍历进程  
                            {
                                if (process.ProcessName == "screenshot") //与要结束的进程名相同则执行以下代码  
                                {
                                    process.Kill(); //杀死进程  
                                }
                            }

                            try
                            {
                                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_showwindow.ClearAndHideSelf();
                                    ManageUITool.m_showwindow.Hide();

                                    if (ManageWindows.m_staticmanagewindows != null)
                                    {
                                        if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                        {
                                            ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.BOOTH);
                                        }
                                    }

                                }));

                                ManageUITool.m_staticbroadcasewindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    ManageUITool.m_staticbroadcasewindow.m_drawcanvas.Strokes.Clear();
                                    ManageUITool.m_staticbroadcasewindow.Hide();
                                }));

                                // 如果屏幕广播运行时，acitve单单是screenok，那就不关闭
                                if (!((TcpServerTool.m_tcpservertool.m_type == DSTranslation.SCREENSUCC) && (connecttype == DSTranslation.TEACHER_LOGIN_OTHER_)))
                                {
                                    ManageUITool.m_inclassliveWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        ManageUITool.m_inclassliveWindow.ClearImage();
                                        ManageUITool.m_inclassliveWindow.Hide();
                                        TcpServerTool.m_tcpservertool.m_type = "";

                                        if (ManageWindows.m_staticmanagewindows != null)
                                        {
                                            if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                            {
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.CLASSLIVE);
                                            }
                                        }

                                    }));
                                }

                                //关闭magnifierwindow
                                if (ManageUITool.m_showwindow.m_spotlightWindow!=null)
                                {
                                    ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                                        {
                                            ManageUITool.m_showwindow.m_spotlightWindow.Close();
                                            ManageUITool.m_showwindow.m_spotlightWindow = null;
                                        }));
                                }

                                LostConnet();

                            }
                            catch (Exception)
                            {
                            }

                        }

                        break;

                }
            }
            catch(Exception exx)
            {
                InfoLog.write(DSTranslation.MQTT_CLIENT_ON_RECEIVE_EXCEPTION + exx.Message + DSTranslation.ENTER_ENTER + exx.StackTrace,true);
            }
        }

        /// <summary>
        /// 关闭maginfilierwindow后通知教师端
        /// </summary>
        private void MagnifierWindowCloseEvent()
        {
            // Runs when the spotlight window raises its close event. It tells the terminal the
            // magnifier is off and sets the TCP mode back to TYPE_IMATE, the show window's mode.
            SendMsgToTopic(m_clientID, m_staticjsontool.TurnOffMagnifier());
            TcpServerTool.m_tcpservertool.m_type = DSTranslation.TYPE_IMATE;
        }

        /// <summary>
        /// 监测投屏程序是否启动成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DsComBroadcastServerStartUp(object sender, DataReceivedEventArgs e)
        {
            // Reads the cast program's redirected output line by line, off the UI thread. A null
            // line marks the end of the stream and is ignored. A line containing the
            // startup-complete text reports success, one containing the process-not-found text
            // reports failure, and other lines are ignored.
            if (e.Data != null)
            {
                if (e.Data.Contains("启动PPT主窗体启动完成"))
                {
                    //通知教师端投屏程序启动成功
                    SendMsgToTopic(m_clientID, m_staticjsontool.DsComExeStartUpSuccess());
                }
                else if (e.Data.Contains("找不到指定的进程"))
                {
                    //通知教师端投屏程序启动失败
                    SendMsgToTopic(m_clientID, m_staticjsontool.DsComExeStartUpFailed());
                }
            }
        }


        private void Mqttclient_MqttMsgPublished(object sender, MqttMsgPublishedEventArgs e)
        {
            // Raised after a publish completes; it is only traced.
            Trace.WriteLine(DSTranslation.MESSAGE_RECEIVED);
        }

        /// <summary>
        /// mqtt关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mqttclient_Connectionclosed(object sender, EventArgs e)
        {
            // Runs when the broker connection drops; with flag false, no reconnect is attempted.
            // Otherwise the interaction-server flag in SystemConfigInfo is cleared and the retry
            // timer started. The timer runs at the last interval, which is 5 s after any
            // successful subscribe.
            if (flag == false)
            {
                return;
            }
            Trace.WriteLine(DSTranslation.MQTT_CLOSED);
            SystemConfigInfo.s_connectinteractser = false;
            m_timer.Start();
        }

        public void SendMsgToTopic(string topic, string msg)
        {
            try
            {
                // Publishes msg as UTF-8 on topic with QoS 2 and retain off, logging it first.
                // With no client nothing is sent. Any exception from Publish is swallowed, so
                // callers get no sign of failure.
                if (m_mqttclient != null)
                {
                    InfoLog.write(DSTranslation.MQTT_SEND_MSG_TO_TOPIC + topic + DSTranslation.SEND_MSG + msg, true);
                    m_mqttclient.Publish(topic, Encoding.UTF8.GetBytes(msg), 2, false);
                }
            }
            catch (Exception)
            {

            }

        }

        public MQTTTool()
        {
            // Runs for the static instance during type initialisation. m_clientID starts as "" so
            // that the Send helpers stay silent until a terminal logs in. The show window's item
            // and close events and the class-live window's close event are hooked on their UI
            // threads. If those windows are not available, the exception is logged and the events
            // stay unhooked.
            m_clientID = "";

            try
            {
                ManageUITool.m_showwindow.Dispatcher.Invoke(new Action(() =>
                {
                    ManageUITool.m_showwindow.ShowItemEvent += ShowItem;
                    ManageUITool.m_showwindow.CloseSelfEvent += CloseShowWindow;
                }));

                ManageUITool.m_inclassliveWindow.Dispatcher.Invoke(new Action(() =>
                {
                    ManageUITool.m_inclassliveWindow.CloseSelfEvent += CloseInClassLiveWindow;
                }));

            }
            catch (Exception ex)
            {
                InfoLog.write(DSTranslation.MQTT_CONSTRUCTOR_CONFIG_EXCEPTION + ex.Message, true);
            }
        }
        /// <summary>
        /// 通知分享窗口关闭
        /// </summary>
        private void CloseShowWindow()
        {
            // The show window was closed locally. While a client object exists, this clears the
            // TCP mode and tells the terminal.
            try
            {
                if (m_mqttclient != null)
                {
                    TcpServerTool.m_tcpservertool.m_type = "";
                    SendMsgToTopic(m_clientID, m_staticjsontool.StaticCloseShowForm());
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(DSTranslation.CLOSE_CLASS_SHARE_WINDOW_EXCEPTION + ex.Message + DSTranslation.ENTER_ENTER + ex.StackTrace,true);
            }
        }

        /// <summary>
        /// 通知课堂活动关闭
        /// </summary>
        private void CloseInClassLiveWindow()
        {
            // Same pattern for the class-live window: clear the TCP mode and notify the terminal
            // while a client object exists.
            try
            {
                if (m_mqttclient != null)
                {
                    TcpServerTool.m_tcpservertool.m_type = "";
                    SendMsgToTopic(m_clientID, m_staticjsontool.StaticCloseInClassLive());
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(DSTranslation.CLOSE_CLASS_ACT_EXCEPTION + ex.Message + DSTranslation.ENTER_ENTER + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 缩小合上上课分组展示窗口
        /// </summary>
        /// <param name="no"></param>
        private void ShowItem(int no, bool scale)
        {
            // Relays the show window's item event. With scale true, it sends the big-view message
            // with item number no; with false, it sends the close-big-view message. Nothing is
            // sent without a client object.
            try
            {
                if (scale)
                {
                    if (m_mqttclient != null)
                    {
                        SendMsgToTopic(m_clientID, m_staticjsontool.StaticShowBigShowWindow(no));
                    }
                }
                else
                {
                    if (m_mqttclient != null)
                    {
                        SendMsgToTopic(m_clientID, m_staticjsontool.StaticCloseBigShowWindow());
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(DSTranslation.COMMIT_DEVICESTATUS_EXCEPTION + ex.Message + DSTranslation.ENTER_ENTER + ex.StackTrace, true);
            }
        }

        private void LostConnet()
        {
            // Unbinding sets "" rather than null. Every check in this class compares against "",
            // and m_clientID.Equals is called directly in the login case.
            m_clientID = "";
        }

        /// <summary>
        /// 取得下载目录中文件的完整路径，不在该目录中时返回null
        /// </summary>
        private static string GetPathInDownFolder(string filename)
        {
            // Resolves filename against the download folder and returns the full path only when it
            // lies inside that folder. A null folder setting counts as empty, and an empty folder
            // means the current directory with a trailing separator. Example: folder C:\down\ with
            // a.png gives C:\down\a.png, which is returned. ..\x.png resolves to C:\x.png, which
            // lacks the prefix, so null. An empty name resolves to the folder itself, which is not
            // longer than the prefix, so null. Case is ignored.
            string basepath = SystemConfigInfo.s_showwindowdownpath ?? "";
            string prefix = Path.GetFullPath(basepath.Length == 0 ? "." : basepath);
            if (basepath.Length == 0 && !prefix.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                prefix += Path.DirectorySeparatorChar;
            }
            string fullpath = Path.GetFullPath(basepath + filename);
            if (fullpath.Length <= prefix.Length || !fullpath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullpath;
        }

        /// <summary>
        /// 在窗口所属线程上判断窗口是否可见
        /// </summary>
        private static bool IsShownOnUI(UIElement element)
        {
            // WPF elements may only be read on their own dispatcher thread, so Visibility is read
            // inside Invoke and the boxed result is cast back to bool. Collapsed and Hidden both
            // count as not shown.
            return (bool)element.Dispatcher.Invoke(new Func<bool>(() => element.Visibility == Visibility.Visible));
        }

        /// <summary>
        /// 通知终端下课了
        /// </summary>
        public void SendClassOver()
        {
            // Each helper from here on publishes only while a terminal is bound, meaning
            // m_clientID is not "". Most build their payload with JSONTool; the vote helpers send
            // the caller's ready-made text.
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.SendClassOver());
            }
        }


        /// <summary>
        /// The random-selection and timer helpers mirror local actions to the terminal, passing
        /// act, type and total through unchanged.
        /// </summary>
        public void SendStartOrStopRandomMsg(string act, int type)
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.StartOrStopRandom(act, type));
            }
        }

        public void SendChangeRandomTypeMsg(int type)
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.ChangeRandomType(type));
            }
        }

        public void SendCloseRandomMsg()
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.CloseRandomSelect());
            }
        }

        public void SendStartOrPauseTimer(string type, int total, string act)
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.StartOrPauseTimer(type, total, act));
            }
        }

        public void SendReset()
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.ResetTimer());
            }
        }

        public void SendFullScreen(string act)
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.SetTimerFullScreen(act));
            }
        }

        public void SendCloseTimer()
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.CloseTimer());
            }
        }

        public void SendTimerGoEnd()
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.TimerGoEnd());
            }
        }

        public void SendStartVote(string msg)
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, msg);
            }
        }

        public void SendCloseVote(string msg)
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, msg);
            }
        }

        /// <summary>
        /// Class-test start and end notices go out from the local side; the terminal's own end
        /// request is handled in the ENDTEST case above.
        /// </summary>
        public void SendStartClassTest()
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.StartClassTest());
            }
        }

        public void SendEndClassTest()
        {
            if (m_clientID != "")
            {
                SendMsgToTopic(m_clientID, m_staticjsontool.EndClassTest());
            }
        }
    }
}
