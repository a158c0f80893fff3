/*
 * Relays login and session events to subscribers through static events and keeps the shared login
 * state in DsUseParam.m_staticuseparam. SendLoginInfo takes a client's login JSON and may rewrite
 * its push value after pinging the client. It then queues the JSON in m_staticmsglist and builds a
 * login URL that ReadCallbackWithoutNet parses locally, with no network request, to pull the
 * queued entry back out by user name. That method admits or rejects the login on an identify_id
 * "5" path that maintains the m_teacher* fields or on a class-based path for every other identity,
 * and it reports through SendSysCode as slash-separated strings. ReadCallbackFromServer keeps
 * polling a login_check endpoint, sleeping three seconds before each new request, and raises a
 * forced-logout code when the reply status is not "1". HandleBroadcast ends a broadcast and
 * notifies MQTT topics.
 */
using MiroVio;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;

namespace ObviBex
{
    /// <summary>
    ///     对系统/子线程发送消息的工具类
    /// </summary>
    public static class StaticThreadMsgTool
    {
        /// <summary>
        /// Login JSON texts waiting to be matched. SendLoginInfo adds one per call, and
        /// ReadCallbackWithoutNet or ReadCallbackWithoutNetFailed removes the first entry whose
        /// "user" value equals the user in the URL. An entry that never matches stays in the list.
        /// </summary>
        private static List<string> m_staticmsglist = new List<string>();
        /// <summary>
        /// Held around the one-time StuLoginEvent check in ReadCallbackWithoutNet, so the cached
        /// result is set only once.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Cookie values accepted by ReadCallbackFromServer; only the values are consulted, never
        /// the keys.
        /// </summary>
        private static Dictionary<string, string> m_usercookielist = new Dictionary<string, string>();

        public static event SendMessageToSysDelegate StaticStateMessageEvent;

        /// <summary>
        /// Fields mirror the query parameters that SendLoginInfo puts into the login URL.
        /// </summary>
        private struct LoginData
        {
            public string m_url;
            public string m_user;
            public string m_pwd;
            public string m_mac;
            public string m_type;
            public string m_sys_type;
            public string m_ClientID;
            public string m_scrname;
            public string m_check;
        }

        public delegate void SendMessageToSysDelegate(string msg);

        /// <summary>
        ///     发送消息至系统的状态栏,更新用户列表
        ///     type:0-登录用户信息 1-重复登录用户信息 2-重复登录所触发的注销用户信息
        /// </summary>
        /// user:学号 name:用户姓名 core:核心数
        public static event SendLoginMsgToSysDelegate StaticStateLoginMessageEvent;

        public delegate void SendLoginMsgToSysDelegate(string type, string user, string name, string core);

        /// <summary>
        /// Status passed as text with SendLoginStateMessage for a teacher: T0 logout, T1 login.
        /// </summary>
        public enum StatusEnum
        {
            T0,
            T1
        }

        /// <summary>
        /// 编码枚举
        /// </summary>
        public enum CodeEnum
        {
            LOGIN_CODE, //登录请求
            LOGIN_CODE_REPEAT, //重复登陆请求
            LOGIN_CODE_REPEAT2 //自动被登录注销
        }

        /// <summary>
        /// 发送编码至系统 */用户名/是否成功/失败原因/姓名
        /// </summary>
        public static event SendCodeToSysDelegate StaticSendStateCodeEvent;

        /// <summary>
        /// offline_login is passed through from SendSysCode, whose default is "0". The login
        /// handlers here pass "1", except for the student check failure and the forced-logout code,
        /// which pass "0".
        /// </summary>
        public delegate void SendCodeToSysDelegate(CodeEnum code, string msg, string offline_login);

        /// <summary>
        /// 发送启动服务器信号至系统
        /// </summary>
        public static event MainFormEventDelegate StaticStartServerEvent;

        public delegate void MainFormEventDelegate(string code);

        /// <summary>
        /// 判断学生登录时判断什么消息发送事件
        /// </summary>
        public static event StuLoginDelegate StuLoginEvent;

        /// <summary>
        /// The result is read once and cached in m_ischecksuccess; with several subscribers, the
        /// invoke returns the value of the last one.
        /// </summary>
        public delegate bool StuLoginDelegate();

        /// <summary>
        /// 对学生所发来的消息进行处理，并向用户界面进行显示
        /// </summary>
        /// <param name="msg"></param>
        public static void SendStateMessage(string msg)
        {
        }

        /// <summary>
        /// 事件触发函数
        /// </summary>
        /// <param name="user"></param>
        /// <param name="name"></param>
        /// <param name="core"></param>
        public static void SendLoginStateMessage(string type, string user, string name, string core)
        {
            // The ?. invoke makes this and the other senders do nothing when no handler is
            // subscribed.
            StaticStateLoginMessageEvent?.Invoke(type, user, name, core);
        }

        /// <summary>
        /// 发送编码至系统
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        public static void SendSysCode(CodeEnum code, string msg, string offline_login = "0")
        {
            StaticSendStateCodeEvent?.Invoke(code, msg, offline_login);
        }

        /// <summary>
        /// 发送启动server服务器命令
        /// </summary>
        /// <param name="code"></param>
        public static void SendStartServer(string code)
        {
            StaticStartServerEvent?.Invoke(code);
        }

        /// <summary>
        /// 向用户响应函数发送中转登录信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="secret"></param>
        public static void SendLoginInfo(string name, string secret, string json, string clientid, string evredor, string newpush)
        {
            // Each of the four fields below is read by parsing json again. A missing key makes
            // ToString throw, and so does unparsable text; the exception is swallowed and leaves
            // the value as the literal "NULL".
            string scrname = "NULL";
            try
            {
                scrname = JObject.Parse(json)["scrname"].ToString();
            }
            catch (Exception exception)
            {
            }
            string scrcheck = "NULL";
            try
            {
                scrcheck = JObject.Parse(json)["check"].ToString();

            }
            catch (Exception exception)
            {
            }
            string ip = "NULL";
            try
            {
                ip = JObject.Parse(json)["ip"].ToString();
            }
            catch (Exception exception)
            {
            }
            string push = "NULL";
            try
            {
                push = JObject.Parse(json)["push"].ToString();
            }
            catch (Exception exception)
            {
            }
            // The client is pinged only when newpush is "0"; the push value decides which rewrite
            // may apply.
            if (newpush.Equals("0"))
            {
                if (push.Equals("1"))
                {
                    var ping = new Ping();
                    // The && chain stops at the first successful reply, so the address gets one to
                    // three pings of up to 1000 ms each, and only three failures in a row trigger
                    // the rewrite.
                    if (ping.Send(ip, 1000).Status != IPStatus.Success &&
                        ping.Send(ip, 1000).Status != IPStatus.Success &&
                        ping.Send(ip, 1000).Status != IPStatus.Success)
                    {
                        // This is a plain text replace on the compact form "push":1, so a space
                        // after the colon or a quoted value leaves the JSON unchanged. Here 1
                        // becomes 2, and the other branch turns 0 into 3.
                        json = json.Replace("\"push\":1", "\"push\":2");
                    }
                }
                else
                {
                    var ping = new Ping();
                    if (ping.Send(ip, 1000).Status != IPStatus.Success &&
                        ping.Send(ip, 1000).Status != IPStatus.Success &&
                        ping.Send(ip, 1000).Status != IPStatus.Success)
                    {
                        json = json.Replace("\"push\":0", "\"push\":3");
                    }
                }
            }

            // Queued before the URL is built so that ReadCallbackWithoutNet, called synchronously
            // below, can find this entry. It is found only if the JSON's "user" equals name;
            // otherwise that call returns silently and the entry stays queued.
            m_staticmsglist.Add(json);

            var rm = new Random();
            // Next(100, 999) yields 100 to 998, so the mac value is always twelve digits: three
            // random digits, the fixed six-digit middle, then three more random digits.
            var randommacone = rm.Next(100, 999);
            var randommactwo = rm.Next(100, 999);
            Trace.WriteLine("随机生成的伪MAC码" + randommacone + "456789" + randommactwo);

            // The URL is handed to ReadCallbackWithoutNet rather than requested; the server
            // address only prefixes the string whose query is split again there. name and secret
            // are percent-escaped, while ClientID, scrname and check are appended as they are.
            ReadCallbackWithoutNet(
                DsUseParam.m_staticuseparam.m_serveraddress + "/evredor_yy/dzsblogin/doLogin?user=" + Uri.EscapeDataString(name) +
                "&pwd=" + Uri.EscapeDataString(secret) + "&mac=" + randommacone + "456789" + randommactwo + "&type=3&sys_type=22&ClientID=" + clientid +
                "&scrname=" + scrname + "&check=" + scrcheck);
        }

        /// <summary>
        /// Acts only when all three hold: a broadcast is marked active ("1"), the reported status
        /// is "0", and username is the recorded broadcaster. Any other combination does nothing.
        /// </summary>
        public static void HandleBroadcast(string status, string username, string identity)
        {
            if (DsUseParam.m_staticuseparam.m_broadcastmark == "1" && status == "0"
                && username == DsUseParam.m_staticuseparam.m_broadcastname)
            {
                //杀死进程
                foreach (Process pro in Process.GetProcesses())
                {
                    // Only the first process with this exact name is killed. If Kill throws, the
                    // exception leaves this method before the state below is reset.
                    if (pro.ProcessName == "NewBroadcastServer")
                    {
                        pro.Kill();
                        break;
                    }
                }
                // Clearing the mark and name makes a second call for the same user do nothing.
                DsUseParam.m_staticuseparam.m_broadcastmark = "0";
                DsUseParam.m_staticuseparam.m_broadcastname = "";


                // All messages carry the same payload, SendPCBroadcast(0), and the whiteboard
                // topic is skipped when identity is "5".
                if (DsUseParam.m_staticuseparam.m_mqttthread != null)
                {
                    if (identity != "5")
                    {
                        DsUseParam.m_staticuseparam.m_mqttthread.SendMsgToTopic("whiteboard_sendtopic", SendPCBroadcast(0), 100);                    //给白板发送播放消息
                    }
                    DsUseParam.m_staticuseparam.m_mqttthread.SendMsgToTopic("class_topic", SendPCBroadcast(0), 100);                        //给班级发广播
                    DsUseParam.m_staticuseparam.m_mqttthread.SendMsgToTopic("restore_topic", SendPCBroadcast(0), 100);                      //恢复上一次的sync数据
                }
            }
        }

        public static string SendPCBroadcast(int act)
        {
            // Only act varies between calls. code stays the string "49" while act is serialized as
            // a number, e.g. act 0 gives "act": 0, and JObject.ToString returns indented text.
            JObject jsonobj = new JObject
            {
                ["code"] = "49",
                ["act"] = act,
                ["Initiator"] = "md",
                ["restore_flag"] = "all",
                ["send_flag"] = "teacher"
            };
            return jsonobj.ToString();
        }

        /// <summary>
        ///     检验用户名密码JSON字符串生成函数
        /// </summary>
        /// <param name="user">用户名</param>
        /// <param name="pwd">密码</param>
        /// <returns>JSON格式用户名验证成功信号</returns>
        private static string CheckUserPwd(string user, string pwd)
        {
            var flag = false;
            // The class list is a single fixed entry, returned whichever user matches.
            JArray classlist = new JArray();
            JObject clssobj = new JObject
            {
                ["stage_name"] = "小学",
                ["class_name"] = "2017级2班",
                ["stage_id"] = 4,
                ["class_id"] = 9527
            };
            classlist.Add(clssobj);
            JObject flagobj = new JObject();
            // When the XML file is absent, no user can match and the fallback values below are
            // used.
            if (File.Exists(Path.Combine(Path.Combine(Environment.CurrentDirectory, "SysUserPwdInfo"), "SysUserPwdInfo.xml")))
            {
                var xd = new XmlDocument();
                // With XmlResolver null, Load does not resolve external entities or DTD
                // references.
                xd.XmlResolver = null;
                var baseabsurl = xd.BaseURI;
                xd.Load("SysUserPwdInfo/SysUserPwdInfo.xml");
                var root = xd.DocumentElement;
                var xnl = root.ChildNodes;
                // Each child element is compared by exact, case-sensitive username and password.
                // The loop does not stop on a match, so with duplicate entries the last matching
                // element supplies person_name and identify_id.
                foreach (XmlElement xnf in xnl)
                {
                    var username1 = xnf.GetAttribute("username");
                    var pwd1 = xnf.GetAttribute("password");
                    var personname = xnf.GetAttribute("personname");
                    var personid = xnf.GetAttribute("isteacher");
                    var note = xnf.GetAttribute("note");
                    if (username1.Equals(user) && pwd1.Equals(pwd))
                    {
                        flag = true;
                        flagobj["person_name"] = personname;
                        flagobj["identify_id"] = personid;
                    }
                }
            }
            // With no match, person_name is "user" and identify_id is the number 7; a match stores
            // the isteacher attribute text instead.
            if (!flag)
            {
                flagobj["person_name"] = "user";
                flagobj["identify_id"] = 7;
            }
            // success is bool.ToString(), so its text is "True" or "False". info carries the error
            // text even when success is "True".
            flagobj["success"] = flag.ToString();
            flagobj["info"] = "用户名或密码错误！";
            var r = new Random();
            // person_id is random on every call, 10000 to 99998, so one user gets a different
            // value each time.
            var personid1 = r.Next(10000, 99999);
            flagobj["person_id"] = personid1;
            flagobj["class_list"] = classlist;
            return flagobj.ToString();
        }

        /// <summary>
        ///     服务器回调函数(网络失败与返回结果失败情况)
        /// </summary>
        /// <param name="resultURL">回调JSON结果</param>
        private static void ReadCallbackWithoutNetFailed(string resultURL)
        {
            NameValueCollection tmp;
            string absUrl;
            // StaticTool.ParseUrl fills tmp from resultURL. The loops below take the first user,
            // ClientID and scrname keys by exact, case-sensitive name.
            StaticTool.ParseUrl(resultURL, out absUrl, out tmp);
            var iLen = tmp.Keys.Count;
            //获取学生名字用于系统界面刷新
            var uername = "dszhccs";
            for (var i = 0; i < iLen; i++)
            {
                if (tmp.Keys[i].Equals("user"))
                {
                    uername = tmp[i];
                    break;
                }
            }
            //获取clientid
            var clientid = "";
            for (var i = 0; i < iLen; i++)
            {
                if (tmp.Keys[i].Equals("ClientID"))
                {
                    clientid = tmp[i];
                    break;
                }
            }
            //获取屏幕软件名
            var scrname = "";
            for (var i = 0; i < iLen; i++)
            {
                if (tmp.Keys[i].Equals("scrname"))
                {
                    scrname = tmp[i];
                    if (DsUseParam.m_staticuseparam.m_screenapkver.ContainsKey(scrname.Split('.')[0]))
                    {
                        var temp = DsUseParam.m_staticuseparam.m_screenapkver[scrname.Split('.')[0]];
                    }
                    break;
                }
            }

            var tmsgobj = "";
            var ismkobj = false;
            // Finds the first queued JSON whose user matches. If there is none, the method returns
            // without reporting anything.
            foreach (var tmsg in m_staticmsglist)
            {
                if (JObject.Parse(tmsg)["user"].ToString().Equals(uername))
                {
                    tmsgobj = tmsg;
                    ismkobj = true;
                    break;
                }
            }
            if (!ismkobj) return;
            m_staticmsglist.Remove(tmsgobj);
            // The failure string keeps the slot layout of a reply,
            // user/0/0/reason/0.0.0/0/0/0/clientid, with offline_login "1".
            SendSysCode(CodeEnum.LOGIN_CODE,
                uername + "/0/0/离线验证用户名或密码错误/0.0.0/0/0/0/" + clientid, "1");
            SendStateMessage("用户：" + uername + "登录失败，原因：离线验证用户名或密码失败，请检查用户名与密码是否输入正确");
        }

        /// <summary>
        ///     服务器回调函数(无异步情况)
        /// </summary>
        /// <param name="resultURL">回调JSON结果</param>
        private static void ReadCallbackWithoutNet(string resultURL)
        {
            // Extracts the same values as ReadCallbackWithoutNetFailed: the first user, ClientID
            // and scrname query values, with dszhccs and empty strings as fallbacks.
            NameValueCollection tmp;
            string absUrl;
            StaticTool.ParseUrl(resultURL, out absUrl, out tmp);
            var iLen = tmp.Keys.Count;
            //获取学生名字用于系统界面刷新
            var uername = "dszhccs";
            for (var i = 0; i < iLen; i++)
            {
                if (tmp.Keys[i].Equals("user"))
                {
                    uername = tmp[i];
                    break;
                }
            }
            //获取clientid
            var clientid = "";
            for (var i = 0; i < iLen; i++)
            {
                if (tmp.Keys[i].Equals("ClientID"))
                {
                    clientid = tmp[i];
                    break;
                }
            }
            //获取屏幕软件名
            var scrname = "";
            var screntmp = "";
            // screntmp is the stored version for the screen package, keyed by the part of scrname
            // before its first dot. For example, "abc.apk" looks up "abc"; an unknown key or an
            // absent scrname leaves it empty.
            for (var i = 0; i < iLen; i++)
            {
                if (tmp.Keys[i].Equals("scrname"))
                {
                    scrname = tmp[i];
                    if (DsUseParam.m_staticuseparam.m_screenapkver.ContainsKey(scrname.Split('.')[0]))
                    {
                        screntmp = DsUseParam.m_staticuseparam.m_screenapkver[scrname.Split('.')[0]];
                    }
                    else
                    {
                        screntmp = "";
                    }
                    break;
                }
            }
            var tmsgobj = "";
            var ismkobj = false;
            foreach (var tmsg in m_staticmsglist)
            {
                if (JObject.Parse(tmsg)["user"].ToString().Equals(uername))
                {
                    tmsgobj = tmsg;
                    ismkobj = true;
                    break;
                }
            }
            // Without a queued entry for this user nothing is reported. The entry is removed
            // before any admission check, so a rejected login is not retried from the queue.
            if (!ismkobj) return;
            m_staticmsglist.Remove(tmsgobj);
            // The queued JSON must carry core, person_name and identify_id; a missing key makes
            // ToString throw out of this method.
            var core = JObject.Parse(tmsgobj)["core"].ToString();
            var name = JObject.Parse(tmsgobj)["person_name"].ToString();
            var identity = JObject.Parse(tmsgobj)["identify_id"].ToString();
            JObject userobj = new JObject();
            // identify_id "5" takes the branch that maintains the m_teacher* fields and lets only
            // one such account hold them at a time. Every other value goes through the class-based
            // path.
            if (identity.Equals("5"))
            {
                // Status "0" clears both screen-grabbing flags before any admission check.
                if (JObject.Parse(tmsgobj)["status"].ToString().Equals("0"))
                {
                    //停止抢占屏幕
                    DsUseParam.m_staticuseparam.m_bIsRobberScreen = false;
                    DsUseParam.m_staticuseparam.m_mqttthread.m_screentool.m_isBRobScreen = false;
                }
                //登录账户为当前教师时
                if (DsUseParam.m_staticuseparam.m_teacherusername.Equals(uername))
                {
                    // A different ClientID for the current account is recorded in
                    // m_errorlogininfo, mapped to the current teacher name and added only if the
                    // key is new. Offline it records the incoming ClientID, online the stored one;
                    // the code then falls through to replace the stored session.
                    if (!DsUseParam.m_staticuseparam.m_teacherclientid.Equals(clientid))
                    {
                        string clientidtmp = "";
                        if (DsUseParam.m_staticuseparam.m_isOffLine)
                        {
                            clientidtmp = clientid;
                        }
                        else
                        {
                            clientidtmp = DsUseParam.m_staticuseparam.m_teacherclientid;
                        }
                        if (!DsUseParam.m_staticuseparam.m_errorlogininfo.ContainsKey(clientidtmp))
                        {
                            DsUseParam.m_staticuseparam.m_errorlogininfo.Add(clientidtmp, DsUseParam.m_staticuseparam.m_teachername);
                        }
                    }
                    else
                    {
                        //如果收到的消息为离线登录
                        if (DsUseParam.m_staticuseparam.m_isOffLine)
                        {
                            // The same client while offline is confirmed without touching the
                            // stored teacher fields. This requires a class to be set (m_classid
                            // not "-1" or "-2") and person_id to equal m_userid.
                            var personidtmp = JObject.Parse(tmsgobj)["person_id"].ToString();
                            if (DsUseParam.m_staticuseparam.m_classid.Equals("-1") ||
                                DsUseParam.m_staticuseparam.m_classid.Equals("-2") ||
                                (!personidtmp.Equals(DsUseParam.m_staticuseparam.m_userid)))
                            {
                                SendSysCode(CodeEnum.LOGIN_CODE,
                uername + "/0/0/您的账号未在PC端登录/0.0.0/0/0/0/" + clientid, "1");
                                SendStateMessage("用户：" + uername +
                                                 " 登录失败，原因：您的账号未在PC端授课！");
                                return;
                            }


                            // Reaching here means person_id equals m_userid, so the sixth slot
                            // computes to 0.
                            SendSysCode(CodeEnum.LOGIN_CODE,
                                uername + "/1/" + identity + "/" + name + "/" + screntmp + "/" +
                                (((JObject.Parse(tmsgobj)["person_id"]).ToString()).Equals(DsUseParam.m_staticuseparam.m_userid)
                                    ? 0
                                    : 1) + "/" + JObject.Parse(tmsgobj)["push"].ToString() + "/" + JObject.Parse(tmsgobj)["person_id"], "1");
                            return;
                        }
                    }

                    // These fields are written before the class and person check below, so they
                    // keep the new values even when that check rejects the login.
                    DsUseParam.m_staticuseparam.m_teacherusername = uername;
                    DsUseParam.m_staticuseparam.m_teachername = name;
                    DsUseParam.m_staticuseparam.m_teacherip = JObject.Parse(tmsgobj)["ip"].ToString();
                    DsUseParam.m_staticuseparam.m_teacherclientid = clientid;
                    DsUseParam.m_staticuseparam.m_teacherstatus = JObject.Parse(tmsgobj)["status"].ToString();
                    DsUseParam.m_staticuseparam.m_teachercore = core;

                    // The update slot is fixed at "0" for a returning account; CheckNeedUpdate
                    // runs only for a newly admitted one.
                    var temp = "0";

                    var teacherpersonid = JObject.Parse(tmsgobj)["person_id"].ToString();
                    // This check rejects m_classid "-1" but not "-2", so with "-2" and a matching
                    // person_id the login continues.
                    if (DsUseParam.m_staticuseparam.m_classid.Equals("-1") ||
                        (!teacherpersonid.Equals(DsUseParam.m_staticuseparam.m_userid)))
                    {
                        SendSysCode(CodeEnum.LOGIN_CODE,
                            uername + "/0/0/您的账号未在PC端登录/0.0.0/0/0/0/" + clientid, "1");
                        SendStateMessage("用户：" + uername +
                                         " 登录失败，原因：您的账号未在PC端授课！");
                        return;
                    }
                    // Online, a success code is sent here; offline it is skipped. In both cases
                    // LOGIN_CODE_REPEAT follows with user/clientid.
                    if (!DsUseParam.m_staticuseparam.m_isOffLine)
                    {
                        SendSysCode(CodeEnum.LOGIN_CODE,
                            uername + "/1/" + identity + "/" + name + "/" + screntmp + "/" + temp + "/" +
                            JObject.Parse(tmsgobj)["push"].ToString() + "/" + JObject.Parse(tmsgobj)["person_id"], "1");
                    }
                    SendSysCode(CodeEnum.LOGIN_CODE_REPEAT, uername + "/" + clientid, "1");
                    SendStateMessage("教师：" + name + " 登录成功");
                    CheckNetState(uername);
                }
                else
                {
                    // Any other stored username blocks this login; an empty string means the slot
                    // is free.
                    if (!DsUseParam.m_staticuseparam.m_teacherusername.Equals(""))
                    {
                        SendSysCode(CodeEnum.LOGIN_CODE,
                            uername + "/0/0/" + DsUseParam.m_staticuseparam.m_teachername +
                            "老师正在授课，请等待该老师退出后您再登录！ /0.0.0/0/0/0/" + clientid, "1");
                        SendStateMessage("用户：" + uername + "登录失败，原因：已有教师登录");
                        return;
                    }
                    var personidtmp = JObject.Parse(tmsgobj)["person_id"].ToString();
                    if (DsUseParam.m_staticuseparam.m_classid.Equals("-1") ||
                                DsUseParam.m_staticuseparam.m_classid.Equals("-2") ||
                                (!personidtmp.Equals(DsUseParam.m_staticuseparam.m_userid)))
                    {
                        SendSysCode(CodeEnum.LOGIN_CODE,
        uername + "/0/0/您的账号未在PC端登录/0.0.0/0/0/0/" + clientid, "1");
                        SendStateMessage("用户：" + uername +
                                         " 登录失败，原因：您的账号未在PC端授课！");
                        return;
                    }

                    DsUseParam.m_staticuseparam.m_teacherusername = uername;
                    DsUseParam.m_staticuseparam.m_teachername = name;
                    DsUseParam.m_staticuseparam.m_teacherip = JObject.Parse(tmsgobj)["ip"].ToString();
                    DsUseParam.m_staticuseparam.m_teacherclientid = clientid;
                    DsUseParam.m_staticuseparam.m_teacherstatus = JObject.Parse(tmsgobj)["status"].ToString();
                    DsUseParam.m_staticuseparam.m_teachercore = core;

                    // The update flag comes from CheckNeedUpdate, which needs ver, scrname and
                    // scrver in the queued JSON.
                    var checkNeedUpdate = CheckNeedUpdate(
                        JObject.Parse(tmsgobj)["ver"].ToString(),
                        JObject.Parse(tmsgobj)["scrname"].ToString(),
                        JObject.Parse(tmsgobj)["scrver"].ToString());
                    var temp = checkNeedUpdate;
                    // Success layout on this path: user/1/identity/name/screen version/update
                    // flag/push/person_id.
                    SendSysCode(CodeEnum.LOGIN_CODE,
                        uername + "/1/" + identity + "/" + name + "/" + screntmp + "/" + temp + "/" + JObject.Parse(tmsgobj)["push"].ToString() + "/" + JObject.Parse(tmsgobj)["person_id"], "1");
                    CheckNetState(uername);
                }
            }
            else
            {
                // Logins on this path are accepted only for the class set in m_classid. "-1" and
                // "-2" reject every one, and m_classid "12" rejects class_id "13".
                var classid = JObject.Parse(tmsgobj)["class_id"].ToString();

                if (DsUseParam.m_staticuseparam.m_classid.Equals("-1") ||
                    DsUseParam.m_staticuseparam.m_classid.Equals("-2") ||
                    (!DsUseParam.m_staticuseparam.m_classid.Equals(classid)))
                {
                    SendSysCode(CodeEnum.LOGIN_CODE,
                uername + "/0/0/您所在的班级当前未授课/0.0.0/0/0/0/" + clientid, "1");
                    SendStateMessage("用户：" + uername +
                                     " 登录失败，原因：您所在的班级当前未授课");
                    return;
                }

                try
                {
                    // locker makes the StuLoginEvent check run once. The first login that arrives
                    // while m_ischecked is false invokes it, and its result is cached in
                    // m_ischecksuccess for the logins that follow.
                    Monitor.Enter(locker);
                    if (!DsUseParam.m_staticuseparam.m_ischecked)
                    {
                        // With no subscriber the invoke yields null, and null == false is false,
                        // so the check counts as passed.
                        if (StuLoginEvent?.Invoke() == false)
                        {
                            DsUseParam.m_staticuseparam.m_ischecksuccess = false;
                        }
                        else
                        {
                            DsUseParam.m_staticuseparam.m_ischecksuccess = true;
                        }
                        DsUseParam.m_staticuseparam.m_ischecked = true;
                    }
                    if (!DsUseParam.m_staticuseparam.m_ischecksuccess)
                    {
                        // Unlike the other rejections, this one sends offline_login "0" and uses
                        // m_tipstr as the reason.
                        SendSysCode(CodeEnum.LOGIN_CODE,
        uername + "/0/0/" + DsUseParam.m_staticuseparam.m_tipstr + "/0.0.0/0/0/0/" + clientid, "0");
                        Monitor.Exit(locker);
                        return;
                    }
                    Monitor.Exit(locker);
                }
                catch (Exception ex)
                {
                    // An exception inside the block is only traced, and login handling continues
                    // below.
                    Trace.WriteLine(ex.Message);
                }

                // flag stays true unless an existing m_stuarr entry for this user is updated in
                // place.
                var flag = true;
                //判断学生登录
                {
                    var bislocal = false;

                    foreach (var onetoken in DsUseParam.m_staticuseparam.m_stuarr)
                    {
                        if (uername.Equals((string)onetoken["user"]))
                        {
                            // Entries are matched by user. A different ClientID records the
                            // displaced client in m_errorlogininfo, before the entry is
                            // overwritten: offline the incoming ID, online the stored one.
                            if (!((string)onetoken["ClientID"]).Equals(clientid))
                            {
                                string clientidtmp = "";
                                if (DsUseParam.m_staticuseparam.m_isOffLine)
                                {
                                    clientidtmp = clientid;
                                }
                                else
                                {
                                    clientidtmp = (string)onetoken["ClientID"];
                                }
                                if (!DsUseParam.m_staticuseparam.m_errorlogininfo.ContainsKey(clientidtmp))
                                {
                                    DsUseParam.m_staticuseparam.m_errorlogininfo.Add(clientidtmp, uername);
                                }
                            }
                            else
                            {
                                // An offline re-login from the same client leaves the entry
                                // unchanged and sets bislocal. The new-entry path below then
                                // replies with success but does not add a duplicate.
                                if (DsUseParam.m_staticuseparam.m_isOffLine)
                                {

                                    bislocal = true;
                                    break;
                                }
                            }
                            // Reached for an online re-login or a client switch: the entry is
                            // refreshed with the new values, and notify and upgrade are reset to
                            // "0".
                            flag = false;
                            onetoken["user"] = uername;
                            onetoken["name"] = name;
                            onetoken["push"] = JObject.Parse(tmsgobj)["push"].ToString();
                            onetoken["core"] = JObject.Parse(tmsgobj)["core"].ToString();
                            onetoken["ver"] = JObject.Parse(tmsgobj)["ver"].ToString();
                            onetoken["ip"] = JObject.Parse(tmsgobj)["ip"].ToString();
                            onetoken["ClientID"] = clientid;
                            onetoken["status"] = JObject.Parse(tmsgobj)["status"].ToString();
                            onetoken["notify"] = "0";
                            onetoken["upgrade"] = "0";
                            Trace.WriteLine("学生" + name + " 重复登录");
                            SendStateMessage("学生" + name + " 重复登录，开始进行替换登录");
                            //替换如果还在用户监控中应还原设置
                            if (((string)onetoken["status"]).Equals("0"))
                            {
                                if (DsUseParam.m_staticuseparam.m_monitoruser.Equals(uername))
                                {
                                    DsUseParam.m_staticuseparam.m_monitoruser = "";
                                }
                            }
                            if (!DsUseParam.m_staticuseparam.m_isOffLine)
                            {
                                // Success layout on this path: user/1/identity/name/screen
                                // version/push/person_id/class_id. Unlike the identity "5" reply,
                                // it has no update slot.
                                SendSysCode(CodeEnum.LOGIN_CODE,
                                uername + "/1/" + identity + "/" + name + "/" + screntmp + "/" +
                                JObject.Parse(tmsgobj)["push"].ToString() + "/" + JObject.Parse(tmsgobj)["person_id"] + "/" + classid, "1");
                            }
                            SendSysCode(CodeEnum.LOGIN_CODE_REPEAT, uername + "/" + clientid, "1");
                            SendStateMessage("学生：" + name + " 登录成功");
                            CheckNetState(uername);
                            break;
                        }
                    }
                    if (flag)
                    {
                        // A new entry gets notify "1" and an upgrade flag from CheckNeedUpdate.
                        userobj["user"] = uername;
                        userobj["name"] = name;
                        userobj["push"] = JObject.Parse(tmsgobj)["push"].ToString();
                        userobj["core"] = JObject.Parse(tmsgobj)["core"].ToString();
                        userobj["ver"] = JObject.Parse(tmsgobj)["ver"].ToString();
                        userobj["ip"] = JObject.Parse(tmsgobj)["ip"].ToString();
                        userobj["ClientID"] = clientid;
                        userobj["status"] = JObject.Parse(tmsgobj)["status"].ToString();
                        userobj["notify"] = "1";
                        userobj["person_id"] = JObject.Parse(tmsgobj)["person_id"].ToString();
                        var checkNeedUpdate = CheckNeedUpdate(
                            JObject.Parse(tmsgobj)["ver"].ToString(),
                            JObject.Parse(tmsgobj)["scrname"].ToString(),
                            JObject.Parse(tmsgobj)["scrver"].ToString());
                        userobj["upgrade"] = checkNeedUpdate;
                        // m_stunum caps the entry count. With m_stunum 40, a login still fits when
                        // 39 entries exist, but a login arriving at 40 is rejected. The check also
                        // applies to a bislocal re-login, even though nothing would be added.
                        if (DsUseParam.m_staticuseparam.m_stunum <= DsUseParam.m_staticuseparam.m_stuarr.Count)
                        {
                            SendSysCode(CodeEnum.LOGIN_CODE,
            uername + "/0/0/到达规定登录人数上限/0.0.0/0/0/0/" + clientid, "1");
                            SendStateMessage("用户：" + uername +
                                             " 登录失败，原因：到达规定登录人数上限");
                            return;
                        }
                        // The insertion into m_stuarr is made while holding m_lockobj.
                        lock (DsUseParam.m_staticuseparam.m_lockobj)
                        {
                            if (!bislocal)
                            {
                                DsUseParam.m_staticuseparam.m_stuarr.Add(userobj);
                            }
                        }

                        SendSysCode(CodeEnum.LOGIN_CODE,
                            uername + "/1/" + identity + "/" + name + "/" + screntmp + "/" +
                            JObject.Parse(tmsgobj)["push"].ToString() + "/" + JObject.Parse(tmsgobj)["person_id"] + "/" + classid, "1");
                        CheckNetState(uername);
                    }
                }
            }
        }

        /// <summary>
        ///     服务器返回软件版本比较
        /// </summary>
        /// <param name="ver">系统版本号</param>
        /// <param name="scrname">返回屏幕安装包名</param>
        /// <param name="scrver">安装包版本号</param>
        /// <returns></returns>
        private static string CheckNeedUpdate(string ver, string scrname, string scrver)
        {
            // An empty scrver means "1" (update needed), before any version comparison.
            if (scrver.Equals("")) return "1";

            var bResult = "0";
            // Versions compare as integers over the first three dot-separated parts only. A local
            // ver "2.3.9" against m_ver "2.3.10" returns "1", while "2.10.0" against "2.9.0" does
            // not.
            if (!ver.Equals(DsUseParam.m_staticuseparam.m_ver))
            {
                try
                {
                    var netver = DsUseParam.m_staticuseparam.m_ver;
                    var localver = ver;
                    var netstr = netver.Split('.');
                    var localstr = localver.Split('.');
                    if (int.Parse(localstr[0]) < int.Parse(netstr[0])) return "1";

                    // A higher local major or minor part falls through to the screen package check
                    // rather than returning.
                    if (int.Parse(localstr[0]) == int.Parse(netstr[0]))
                    {
                        if (int.Parse(localstr[1]) < int.Parse(netstr[1])) return "1";
                        if (int.Parse(localstr[1]) == int.Parse(netstr[1]))
                            if (int.Parse(localstr[2]) < int.Parse(netstr[2]))
                                return "1";
                    }
                }
                catch (Exception e)
                {
                    // A non-numeric part or fewer than three parts returns "0" at once, skipping
                    // the screen package check below.
                    return bResult;
                }
            }
            // Applies the same rules to scrver and the stored version for the part of scrname
            // before its first dot. Packages not in m_screenapkver are not checked.
            if (DsUseParam.m_staticuseparam.m_screenapkver.ContainsKey(scrname.Split('.')[0]))
            {
                var tmp = DsUseParam.m_staticuseparam.m_screenapkver[scrname.Split('.')[0]];
                try
                {
                    var netver = tmp;
                    var localver = scrver;
                    var netstr = netver.Split('.');
                    var localstr = localver.Split('.');
                    if (int.Parse(localstr[0]) < int.Parse(netstr[0])) return "1";

                    if (int.Parse(localstr[0]) == int.Parse(netstr[0]))
                    {
                        if (int.Parse(localstr[1]) < int.Parse(netstr[1]))
                            return "1";
                        if (int.Parse(localstr[1]) == int.Parse(netstr[1]))
                            if (int.Parse(localstr[2]) < int.Parse(netstr[2]))
                                return "1";
                    }
                }
                catch (Exception e)
                {
                    return bResult;
                }
            }

            return bResult;
        }

        /// <summary>
        /// 判断是否更新
        /// </summary>
        /// <param name="net"></param>
        /// <param name="local"></param>
        /// <returns></returns>
        public static bool IsUpdate(string net, string local)
        {
            bool bResult = false;

            var netver = net;
            var localver = local;
            var netstr = netver.Split('.');
            var localstr = localver.Split('.');
            // Returns true only when net is strictly newer within the first three integer parts.
            // "1.2.10" against "1.2.9" gives true, equal versions give false, and parts after the
            // third are ignored. Parsing is not caught here, so a non-numeric part or fewer than
            // three parts throws to the caller.
            if (int.Parse(netstr[0]) > int.Parse(localstr[0])) return true;

            if (int.Parse(netstr[0]) == int.Parse(localstr[0]))
            {
                if (int.Parse(netstr[1]) > int.Parse(localstr[1]))
                    return true;
                if (int.Parse(netstr[1]) == int.Parse(localstr[1]))
                    if (int.Parse(netstr[2]) > int.Parse(localstr[2]))
                        return true;
            }


            return bResult;
        }

        private static void CheckNetState(string name)
        {
            // Nothing is sent while m_bMustShowBroadCast is set.
            if (DsUseParam.m_staticuseparam.m_bMustShowBroadCast) return;

            // The counter is shared by all users, not kept per user, so once it passes 2 no
            // further query goes out for anyone. It is incremented even when m_mqttthread is null.
            if (DsUseParam.m_staticuseparam.m_isCheckUseEvreDorBox <= 2)
            {
                if (DsUseParam.m_staticuseparam.m_mqttthread != null)
                {
                    // The query is published on a topic named after the user name.
                    DsUseParam.m_staticuseparam.m_mqttthread.SendMsgToTopic(name, StaticUseParamJsonObject.StaticAskIsUseEvreDorBox(), 100);
                }
                DsUseParam.m_staticuseparam.m_isCheckUseEvreDorBox++;
            }
        }

        private static void CheckRepeatFromServer(string personid, string identityid, string token, string personname, string username, string clientid)
        {
        }

        /// <summary>
        /// Completion callback for a login_check request, with the HttpWebRequest passed as
        /// AsyncState. Each response either schedules the next poll through this same method or
        /// ends the chain.
        /// </summary>
        private static void ReadCallbackFromServer(IAsyncResult ar)
        {
            var cookiestr = "";
            // dszhccs is the fallback when zusername or zclientid is absent from the request
            // address.
            var imissname = "dszhccs";
            var iclietnetid = "dszhccs";
            try
            {
                var myRequest = (HttpWebRequest)ar.AsyncState;
                var myResponse = (HttpWebResponse)myRequest.EndGetResponse(ar);
                var resultURL = myRequest.RequestUri.ToString();
                NameValueCollection tmp;
                string absUrl;
                StaticTool.ParseUrl(myRequest.Address.ToString(), out absUrl, out tmp);
                for (var i = 0; i < tmp.Count; i++)
                {
                    if (tmp.Keys[i].Equals("zusername"))
                    {
                        imissname = tmp[i];
                    }
                    if (tmp.Keys[i].Equals("zclientid"))
                    {
                        iclietnetid = tmp[i];
                    }
                }
                // If the request's Cookie header value is not in m_usercookielist, the method
                // returns and no further poll is scheduled. A request without a Cookie header
                // skips this check.
                foreach (var key in myRequest.Headers.AllKeys)
                {
                    if (key.Equals("Cookie"))
                    {
                        cookiestr = myRequest.Headers[key].ToString();
                        if (!m_usercookielist.Values.Contains(cookiestr))
                        {
                            return;
                        }
                    }
                }
                using (var myStreamReader = new StreamReader(myResponse.GetResponseStream()))
                {
                    // The body must be JSON with a status field; a parse failure or a missing
                    // field goes to the catch below and is retried.
                    var jsonobj = JObject.Parse(myStreamReader.ReadToEnd());
                    var flag = (jsonobj["status"].ToString());
                    //未重复登录
                    if (flag.Equals("1"))
                    {
                        // Status "1" sleeps three seconds on the callback thread, then issues a
                        // new request with the same user, client ID and cookie, a 10-second
                        // timeout and no keep-alive.
                        Thread.Sleep(3000);
                        var checklogin = (HttpWebRequest)WebRequest.Create(new Uri(
                            DsUseParam.m_staticuseparam.m_serveraddress + "/evredor_yy/ypt/login_check?zusername=" + imissname +
                            "&zclientid=" + iclietnetid));
                        checklogin.Headers.Add("Cookie", cookiestr);
                        checklogin.KeepAlive = false;
                        checklogin.Timeout = 10000;
                        checklogin.BeginGetResponse(ReadCallbackFromServer, checklogin);
                    }
                    else
                    {
                        // Any other status ends polling for this user and reports
                        // LOGIN_CODE_REPEAT2 with user/clientid and offline_login "0".
                        SendSysCode(CodeEnum.LOGIN_CODE_REPEAT2, imissname + "/" + iclietnetid, "0");
                        SendStateMessage("用户：" + imissname + "在其他地点登录，您被强制下线！");
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including a timeout or network error, is handled like status "1":
                // wait three seconds and poll again. The loop therefore runs until the server
                // returns another status or the cookie check returns.
                Thread.Sleep(3000);
                var checklogin = (HttpWebRequest)WebRequest.Create(new Uri(
                    DsUseParam.m_staticuseparam.m_serveraddress + "/evredor_yy/ypt/login_check?zusername=" + imissname +
                    "&zclientid=" + iclietnetid));
                checklogin.Headers.Add("Cookie", cookiestr);
                checklogin.KeepAlive = false;
                checklogin.Timeout = 10000;
                checklogin.BeginGetResponse(ReadCallbackFromServer, checklogin);
            }
        }
    }
}
