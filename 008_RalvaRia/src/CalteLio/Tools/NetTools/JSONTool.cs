/*
 * Builds the JSON text messages that the program exchanges over its network tools, one method per
 * message kind. Each method fills a fresh Newtonsoft JObject with a "code" and/or "msg" field plus
 * any parameters, and returns it serialized with ToString(). No method reads or writes shared
 * state, so the methods can be called in any order and on any instance, including the shared
 * m_staticjsontool. Callers pass in the state, such as running flags, page numbers, timer totals
 * or error text, and the method only shapes it into fields.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace CalteLio.Tools.NetTools
{
    /// <summary>
    /// 消息体 
    /// </summary>
    class JSONTool
    {
        /// <summary>
        /// Field names shared by many builders; the two collection-initializer forms and the
        /// indexer forms below all write the same "code" and "msg" keys, whether through these
        /// constants or through literals.
        /// </summary>
        public const string KEY_CODE = "code";
        public const string KEY_MSG = "msg";
        /// <summary>
        /// Running-state flags stored under this key are written as the lowercase strings "true" or
        /// "false", not as JSON booleans, because bool.ToString() gives "True"/"False" and the
        /// builders then call ToLower().
        /// </summary>
        public const string KEY_ISTAKING = "istaking";//判断运行或暂停状态，在各工具类的设置或签到函数里面一起返回也比较方便
        public const string KEY_ISFULLSCREEN = "isfullscreen";
        /// <summary>
        /// Despite its VALUE_ prefix, this is used as a key: the random-select and timer messages
        /// store their numeric or string type under "kickedby".
        /// </summary>
        public const string VALUE_KICKEDBY = "kickedby";

        /// <summary>
        /// Shared instance; since the class keeps no fields of its own, every call on it returns
        /// the same text as a call on any other instance.
        /// </summary>
        public static JSONTool m_staticjsontool = new JSONTool();
        public JSONTool()
        {

        }
        #region 新版本程序

        /// <summary>
        /// 注册到本地服务端的locationjson
        /// </summary>
        /// <returns></returns>
        public string StaticRegLocationJson(string code)
        {
            // The indexer assignment form replaces an existing key, unlike the Add-based
            // initializers below, which throw on a repeated key.
            JObject jo = new JObject();
            jo["msg"] = "registerlocation";
            jo["code"] = code;
            return jo.ToString();
        }

        public string StaticDisConnectFromPC()
        {
            // Produces only a "msg" field with the same value the registration message uses, and
            // no "code" field.
            JObject jo = new JObject();
            jo["msg"] = "registerlocation";

            return jo.ToString();
        }
        /// <summary>
        /// 发送更新版本消息，汇报目前界面大小
        /// </summary>
        /// <param name="success"></param>
        /// <returns></returns>
        public string StaticGetAPKVersionJson(string success)
        {
            // Width and height come from WPF's primary-screen metrics at the moment of the call,
            // so they are numbers in device-independent units and change if the display is
            // reconfigured.
            JObject jo = new JObject
            {
                ["msg"] = "getapkversion",
                ["code"] = "1002",
                ["platform"] = "dsemcoteacherAndroid",
                ["value"] = success,
                ["width"] = System.Windows.SystemParameters.PrimaryScreenWidth,
                ["height"] = System.Windows.SystemParameters.PrimaryScreenHeight
            };
            // JToken.ToString() emits indented JSON, so every returned message spans several lines
            // rather than being compact.
            return jo.ToString();
        }

        public string StaticCloseShowForm()
        {
            JObject jo = new JObject();
            jo["msg"] = "closeshowform";
            return jo.ToString();
        }
        public string StaticRegLocationJson_2(string code)
        {
            JObject jo = new JObject();
            jo["msg"] = "registerlocationstep2";
            jo["code"] = code;
            return jo.ToString();
        }
        public string StaticShowBigShowWindow(int no)
        {
            // The index is written twice as a string: for no = 3 both "index" and "allvalue"
            // become "3".
            JObject jo = new JObject();
            jo["msg"] = "okshowbig";
            jo["index"] = no.ToString();
            jo["allvalue"] = no.ToString();

            return jo.ToString();
        }
        public string StaticCloseBigShowWindow()
        {
            JObject jo = new JObject();
            jo["msg"] = "closebigshowwindow";

            return jo.ToString();
        }
        public string ExitShowPPT()
        {
            // The output of this method matches PCClosePPTShow exactly: {"msg":"exit"}.
            JObject jo = new JObject();
            jo["msg"] = "exit";
            return jo.ToString();
        }
        public string PCClosePPTShow()
        {
            JObject jo = new JObject();
            jo["msg"] = "exit";
            return jo.ToString();
        }
        public string GoToSlider(string page)
        {
            // The page is passed through unchanged as the "value" string, unlike TurnToPage, which
            // converts an int.
            return new JObject()
            {
                { KEY_CODE, "35003" },
                {"value",page }

            }.ToString();
        }
        /// <summary>
        /// 返回PPT放映状态及页码
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="currentSelectPage"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public string PPTIsShow( string flag,string currentSelectPage,string count)
        {
            // All three state values are passed through as the strings the caller supplies, so no
            // conversion or checking happens here.
            JObject jo = new JObject();
            jo["code"] = "1002";
            jo["pptisshow"] =flag;
            jo["currentSelectPage"] = currentSelectPage;
            jo["ppttotal"] = count;
            
            return jo.ToString();
        }

        #endregion

        #region 互动工具
        //退出课堂直播
        public string StaticCloseInClassLive()
        {
            // The trailing comma inside this initializer is allowed in C# and adds no extra entry.
            return new JObject
            {
                {KEY_CODE,"35049"},
            }.ToString();
        }
        /// <summary>
        /// 35057
        /// </summary>
        /// <returns></returns>
        public string IsBeKicked()
        {
            return new JObject()
            {
                {KEY_CODE,"35057"},
            }.ToString();
        }
        /// <summary>
        /// 启动DsCom成功启动
        /// </summary>
        /// <returns></returns>
        public string DsComExeStartUpSuccess()
        {
            return new JObject()
            {
                {KEY_CODE,"35070"},
            }.ToString();
        }
        /// <summary>
        /// 启动DsCom启动失败
        /// </summary>
        /// <returns></returns>
        public string DsComExeStartUpFailed()
        {
            return new JObject()
            {
                {KEY_CODE,"350801"},
            }.ToString();
        }
        /// <summary>
        /// 翻到指定页
        /// </summary>
        /// <param name="pageindex"></param>
        /// <returns></returns>
        public string TurnToPage(int pageindex)
        {
            // The int page index is converted to a string, so page 7 is sent as "value":"7" rather
            // than the number 7.
            return new JObject()
            {
                {KEY_CODE,"35091"},
                {"value",pageindex.ToString() }
            }.ToString();
        }
        /// <summary>
        /// 关闭放大镜
        /// </summary>
        /// <returns></returns>
        public string TurnOffMagnifier()
        {
            return new JObject()
            {
                {KEY_CODE,"251105"}
            }.ToString();
        }
        /// <summary>
        /// 回复截图推屏失败
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        public string PushScreenFailed(string act)
        {
            // The "action" string from the caller is echoed back next to the failure code so the
            // receiver can tell which request failed.
            return new JObject()
            {
                {KEY_CODE,"3560"},
                {"action",act}
            }.ToString();
        }
        /// <summary>
        /// 返回随机点名状态
        /// </summary>
        /// <param name="istaking"></param>
        /// <returns></returns>
        public string ReturnRandomSelectState(bool istaking, int type)
        {
            // "kickedby" holds the int type as a JSON number here, while the running flag is a
            // string, so a call with (true, 2) gives "istaking":"true" and "kickedby":2.
            return new JObject()
            {
                {KEY_CODE,"35172"},
                {KEY_ISTAKING,istaking.ToString().ToLower() } ,//"true"
                {VALUE_KICKEDBY,type }
            }.ToString();
        }
        public string StartOrStopRandom(string act, int type)
        {
            return new JObject()
            {
                {KEY_CODE,"31119" },
                {"action",act },
                {VALUE_KICKEDBY,type }
            }.ToString();
        }
        public string ChangeRandomType(int type)
        {
            return new JObject()
            {
                {KEY_CODE,"35193" },
                {VALUE_KICKEDBY,type }
            }.ToString();
        }
        public string CloseRandomSelect()
        {
            return new JObject()
            {
                {KEY_CODE,"35191" },
            }.ToString();
        }
        /// <summary>
        /// 返回开始点名是否成功
        /// </summary>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public string StartSelectSuccess(string errormsg)
        {
            JObject jo = new JObject();
            jo["code"] = "251112";
            // The outcome depends only on the error text being exactly empty. A null errormsg is
            // not equal to "", so it reports "failed" and writes a null "msg". Any non-empty text
            // also reports "failed" and is copied into "msg".
            if (errormsg == "")
            {
                jo["value"] = "success";
            }
            else
            {
                jo["value"] = "failed";
            }
            
            jo["msg"] = errormsg;

            return jo.ToString();
        }
        /// <summary>
        /// 返回计时器状态
        /// </summary>
        /// <param name="istaking"></param>
        /// <param name="type"></param>
        /// <param name="isfullscreen"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public string ReturnTimerState(bool istaking, int type, bool isfullscreen, int total)
        {
            // Field types are mixed in one message: "istaking" is a lowercase string, while
            // "isfullscreen" is a real JSON boolean and "kickedby" and "total" are numbers.
            return new JObject()
            {
                {KEY_CODE,"35178"},
                {KEY_ISTAKING,istaking.ToString().ToLower()},
                {VALUE_KICKEDBY,type },
                {KEY_ISFULLSCREEN,isfullscreen },
                {"total",total }

            }.ToString();
        }
        /// <summary>
        /// PC启动或暂停计时器
        /// </summary>
        /// <param name="type"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public string StartOrPauseTimer(string type, int total, string act)
        {
            // Here the type arrives as a string, so "kickedby" is a JSON string in this message
            // but a number in ReturnTimerState.
            return new JObject()
            {
                {KEY_CODE,"31174"},
                {"total",total },
                {VALUE_KICKEDBY,type },
                {"action",act }
            }.ToString();
        }
        /// <summary>
        /// 重置倒计时
        /// </summary>
        /// <returns></returns>
        public string ResetTimer()
        {
            return new JObject()
            {
                {KEY_CODE,"31151"}
            }.ToString();
        }
        /// <summary>
        /// 设置倒计时全屏
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        public string SetTimerFullScreen(string act)
        {
            return new JObject()
            {
                {KEY_CODE,"31185"},
                {"action",act }
            }.ToString();
        }
        public string CloseTimer()
        {
            return new JObject()
            {
                {KEY_CODE,"35188"},
            }.ToString();
        }
        public string TimerGoEnd()
        {
            return new JObject()
            {
                {KEY_CODE,"251108"},
            }.ToString();
        }
        public string ReturnVoteState(bool istaking, JArray stulist)
        {
            // The student list JArray is placed into the message as-is, so its items are
            // serialized in whatever form the caller built them.
            return new JObject()
            {
                {KEY_CODE,"35181"},
                {KEY_ISTAKING,istaking.ToString().ToLower() },
                {"studentlist",stulist }

            }.ToString();
        }
        public string ReturnInteractionType(string type)
        {
            return new JObject()
            {
                {KEY_CODE,"293401"},
                {"interacttype",type }
            }.ToString();
        }
        public string StartClassTest()
        {
            return new JObject()
            {
                {KEY_CODE,"41301"}
            }.ToString();
        }
        public string EndClassTest()
        {
            return new JObject()
            {
                {KEY_CODE,"351112"}
            }.ToString();
        }
        public string ReturnClassTestCanBegin(bool canbegin, string errormsg)
        {
            // Whether the test can begin is sent as a lowercase string, and the caller's error
            // text, which may be empty when allowed, goes into "msg".
            return new JObject()
            {
                {KEY_CODE,"3510122"},
                {"canbegin",canbegin.ToString().ToLower()},
                {KEY_MSG,errormsg }

            }.ToString();
        }
        public string ReturnClassTestCanEnd(bool canend, string errormsg)
        {
            // Same shape as ReturnClassTestCanBegin with "canend" in place of "canbegin".
            return new JObject()
            {
                {KEY_CODE,"3510117" },
                {"canend",canend.ToString().ToLower() },
                {KEY_MSG,errormsg }
            }.ToString();
        }
        public string ReturnClassTestRunning(bool isrunning)
        {
            // The running flag is stored under the shared "istaking" key rather than a
            // test-specific name.
            return new JObject()
            {
                {KEY_CODE,"360812"},
                {KEY_ISTAKING,isrunning.ToString().ToLower() }
            }.ToString();
        }
        public string TellClientStartPushScreen()
        {
            return new JObject()
            {
                {KEY_CODE,"3510101" }
            }.ToString();
        }

        #region socket通信
        /// <summary>
        /// 是否查询对方是否可以connect socket
        /// </summary>
        /// <returns></returns>
        public string CanConnectSocket()
        {
            return new JObject()
            {
                {KEY_CODE,"350901"}
            }.ToString();
        }

        public string ReturnCutPictureFromPPT(int startindex, int endindex, string errormsg)
        {
            // The two page bounds are sent as JSON numbers next to the error text; nothing here
            // checks that startindex is at most endindex.
            return new JObject()
            {
                {KEY_CODE,"350903"},
                {"startindex",startindex },
                {"endindex",endindex },
                { KEY_MSG,errormsg }

            }.ToString();
        }
        public string SendClassOver()
        {
            return new JObject()
            {
                {KEY_CODE,"351151"}
            }.ToString();
        }
        #endregion
        #endregion
    }
}
