/*
 * Keeps class-session state in static fields shared by every caller. StartClass or InitData store
 * the class id, and InitData also stores the class type. ConcatJson combines these with the host's
 * IPv4 addresses and user settings into an encoded JSON string. FinishClass stops any background
 * thread or timer, then sends an end-of-class GET request to the configured server. StartClass,
 * AddSmarterClassRoom and DelSmarterClassRoom return fixed results without any network call, and
 * the timer and cache handlers have empty bodies.
 */
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Timers;

namespace RalvaRia.SyreMex.Tool.NetTools
{
    /// <summary>
    /// 网络请求接口
    /// </summary>
    public class IcomNetTool
    {

        #region 定时器
        /// <summary>
        /// 在线人数缓存数据定时器
        /// </summary>
        private static System.Threading.Thread redis_tea;
        /// <summary>
        /// 在线人数缓存数据定时器
        /// </summary>
        public static System.Timers.Timer m_redis_tea_timer;
        /// <summary>
        /// 开启班级后一段时间弹出信息
        /// </summary>
        private static System.Timers.Timer temp_timer;
        #endregion

        #region 变量
        /// <summary>
        /// 存储班级 ID
        /// </summary>
        private static string m_class_id;
        /// <summary>
        /// 存储班级类型
        /// </summary>
        private static string m_class_type;
        #endregion

        #region 开启班级对象
        /// <summary>
        /// 开启班级对象
        /// </summary>
        public struct StartClass_Object
        {
            public bool isSuccess;
            public string onTeaching_Teacher;
            public string onTeaching_Class;
            public string error_msg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StartClass_Object StartClass(string classid)
        {
            // ConcatJson and FinishClass read this id later, so it should be set before they run.
            // The class type is not touched here and keeps whatever value it last had.
            m_class_id = classid;
            return CheckOnceStartClass();
        }
        #endregion

        #region 插班对象
        /// <summary>
        /// 插班对象
        /// </summary>
        public struct SmarterClassRoomObject
        {
            // 插班是否成功
            public bool isSuccess;
            // 插班列表
            public List<InClass_List_Object> inclassList;
            // 信息
            public string messageInfo;
        }

        // 插班列表数据
        public struct InClass_List_Object
        {
            // 班级名称
            public string class_name;
            // 老师名称
            public string person_name;
        }
        #endregion

        #region 生成 Json 数据
        /// <summary>
        /// 生成 Json 数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConcatJson()
        {
            Newtonsoft.Json.Linq.JObject jo = new Newtonsoft.Json.Linq.JObject();
            Newtonsoft.Json.Linq.JArray ja = new Newtonsoft.Json.Linq.JArray();
            string strResult = "";
            try
            {
                IPHostEntry ipEntry = Dns.GetHostEntry(Dns.GetHostName());
                // Only IPv4 entries are kept. A host that resolves to IPv6 addresses alone yields
                // an empty ips array.
                for (int i = 0; i < ipEntry.AddressList.Length; i++)
                {
                    if (ipEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        ja.Add(ipEntry.AddressList[i].ToString());
                    }
                }
                jo["ips"] = ja;
                jo["person_id"] = UserInfo.s_person_id;
                // m_class_type is assigned only in InitData, so it stays null until InitData runs.
                jo["utype"] = m_class_type;
                // Offline mode is sent as the number 1 or 0, not as a JSON boolean.
                jo["offline"] = SystemConfigInfo.s_IsOffline ? 1 : 0;
                // A null or empty class id is sent as "-2". For example, calling ConcatJson before
                // StartClass or InitData gives cid "-2".
                if (m_class_id == null || m_class_id == "")
                {
                    jo["cid"] = "-2";
                }
                else
                {
                    jo["cid"] = m_class_id;
                }
                // The JSON text is passed through StaticFunctionHelper.strTobase64, and that
                // result is what the method returns.
                strResult = StaticFunctionHelper.strTobase64(jo.ToString());
            }
            catch (Exception ex)
            {
                // Any failure, such as a DNS lookup error, is logged, and the method returns the
                // empty string it started with.
                InfoLog.write("ConcatJson 获取平台信息失败 " + ex.Message + "\n" + ex.StackTrace, true);
            }
            return strResult;
        }
        #endregion

        #region 编码转换
        /// <summary>
        /// 编码转换
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UrlEncode(string str)
        {
            StringBuilder builder = new StringBuilder();
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < bytes.Length; i++)
            {
                // Every byte is encoded, letters included, as % followed by two lowercase hex
                // digits. For example, "a" (0x61) gives "%61", "é" (UTF-8 C3 A9) gives "%c3%a9",
                // and 0x0A is padded to "%0a". Empty input returns "", and null input throws from
                // GetBytes.
                builder.Append("%" + Convert.ToString(bytes[i], 16).PadLeft(2, '0'));
            }
            return builder.ToString();
        }
        #endregion

        #region 设置班级信息
        /// <summary>
        /// 设置班级信息
        /// </summary>
        /// <param name="classid">班级 ID</param>
        /// <param name="classtype">班级类型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitData(string classid, string classtype)
        {
            // Overwrites both shared fields that ConcatJson and FinishClass read.
            m_class_id = classid;
            m_class_type = classtype;
        }
        #endregion

        #region 关闭定时器
        /// <summary>
        /// 关闭定时器
        /// </summary>
        /// <param name="classid">班级 ID</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FinishClass(string classid)
        {
            try
            {
                // Stopping the thread and timers has its own try, so a failure here is logged and
                // the end-of-class request below is still sent.
                try
                {
                    // Each null check lets this run when no thread or timer was ever created.
                    // Interrupt only takes effect once the live thread blocks, waits or sleeps.
                    if (redis_tea != null && redis_tea.IsAlive)
                    {
                        redis_tea.Interrupt();
                    }
                    if (m_redis_tea_timer != null)
                    {
                        m_redis_tea_timer.Stop();
                    }
                    if (temp_timer != null)
                    {
                        temp_timer.Stop();
                    }
                }
                catch (System.Exception ex)
                {
                    InfoLog.write("FinishClass 停止定时器失败 " + ex.Message + "\n" + ex.StackTrace, true);
                }
                try
                {
                    // 结束班级请求
                    string url = SystemConfigInfo.s_server + "/subject/tool/over?sid=" + m_class_id + "&pid=" + UserInfo.s_person_id + "&from=" + UserInfo.s_person_id + "&cid=" + m_class_id;
                    // The URL uses the stored m_class_id for both sid and cid, and the user's
                    // person id for both pid and from.
                    using (var http = new HttpClient())
                    {
                        // Result blocks the calling thread until the response and its body arrive.
                        // HTTP or network failures surface here as exceptions and are logged by
                        // the catch below.
                        var response = http.GetAsync(url);
                        var msg = response.Result.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception ex)
                {
                    InfoLog.write("FinishClass 调用接口 /subject/tool/over?sid= 失败 " + ex.Message + "\n" + ex.StackTrace, true);
                }       
            }
            catch (System.Exception ex)
            {
                InfoLog.write("FinishClass 发送关闭班级请求失败 " + ex.Message + "\n" + ex.StackTrace, true);
            }
        }
        #endregion

        #region 开启班级
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static StartClass_Object CheckOnceStartClass()
        {
            // Only isSuccess is set, to true, and the teacher, class and error fields stay null.
            // As a result, StartClass never reports a failure.
            StartClass_Object smarterClassRoomObject = new StartClass_Object();

            smarterClassRoomObject.isSuccess = true;
            return smarterClassRoomObject;
        }

        /// <summary>
        /// 开启班级定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartClassTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
        }
        #endregion

        #region 插班
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IcomNetTool.SmarterClassRoomObject AddSmarterClassRoom(string classid)
        {
            SmarterClassRoomObject smarterClassRoomObject = new SmarterClassRoomObject();

            // Reports success for any classid, while inclassList and messageInfo stay null.
            smarterClassRoomObject.isSuccess = true;
            return smarterClassRoomObject;
        }
        #endregion

        #region 取消插班
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DelSmarterClassRoom(string classid)
        {
            // Returns an empty string whatever classid is given.
            return "";
        }
        #endregion

        #region 在线人数缓存数据
        /// <summary>
        /// 在线人数缓存数据
        /// </summary>
        /// <param name="classid"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Redis_tea(object classid)
        {
        }

        /// <summary>
        /// 在线人数缓存数据定时器方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Redis_tea_timer_event(object sender, System.Timers.ElapsedEventArgs e)
        {
        }
        #endregion
    }
}
