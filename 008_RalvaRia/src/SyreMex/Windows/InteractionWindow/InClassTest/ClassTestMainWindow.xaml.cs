/*
 * Runs the in-class test window, which hosts a CEF browser page, reacts to answers that students
 * submit with pens, and talks to the test server over HTTP. On creation the window registers
 * itself in the shared ManageWindows instance and sets up a 1.5-second repeating timer that pushes
 * the shared answer info when a flag asks for it. Once loaded, it subscribes to classroom-mode
 * changes and to the countdown window's finish event. Pen answers are kept in a per-student list,
 * and each one is shown as a PPT tip on the UI thread. Server helpers copy, publish and cancel a
 * class test; a successful copy switches the stored test id, test JSON and statistics URL to the
 * new test.
 */
using CefSharp;
using CefSharp.WinForms;
using RalvaRia;
using RalvaRia.CalteLor;
using RalvaRia.SyreMex;
using RalvaRia.SyreMex.Data;
using static RalvaRia.SyreMex.Tool.CommonTools.ManageWindows;
using RalvaRia.SyreMex.Windows.InteractionWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using Lierda.WPFHelper;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using RalvaRia.SyreMex.Tool.CommonTools;

namespace  RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    public partial class ClassTestMainWindow : System.Windows.Window
    {
        /// <summary>
        /// Pp-M01专用，学科。1-英语笔，2-数学笔，3-普通主观题
        /// </summary>
        private  int m_subject = 3;

        private System.Windows.Window m_sraf;
        /// <summary>
        /// 群发总人数
        /// </summary>
        private  List<HeroInfo> m_heroInfolist = new List<HeroInfo>();//成绩

        private int m_count;
        /// <summary>
        /// 考试正确答案
        /// </summary>
        private string m_RightAns = "";

        /// <summary>
        /// 当前题型
        /// </summary>
        private QuestionTypeEnum questionType;

        /// <summary>
        /// 题数
        /// </summary>
        private string m_quedata = "";

        /// <summary>
        /// 题数
        /// </summary>
        private int m_quecount;

        /// <summary>
        /// 页数
        /// </summary>
        private int m_totalpages;

        /// <summary>
        /// 当前页数
        /// </summary>
        private int m_currentpage = 1;

        /// <summary>
        /// 顶拍在线批改上传信息列表
        /// </summary>
        private List<TopUploadInfo> TopUploadsList = new List<TopUploadInfo>();

        /// <summary>
        /// Shared answer object that the delay timer hands to FlashAnswerInfo whenever
        /// m_NeedSendOnceMsg is set at tick time.
        /// </summary>
        ClassAnswerInfo m_classAnswerInfo =

         new
         ClassAnswerInfo();

        /// <summary>
        /// 多题单屏
        /// </summary>
        public ManyQuestionStaticWindow manyQuestionStatic = new ManyQuestionStaticWindow();
        /// <summary>
        /// 手写批改多题单屏
        /// </summary>
        public HandWriteManyQuestionStaticWindow handwritemanyQuestionStatic = new HandWriteManyQuestionStaticWindow();
        /// <summary>
        /// 单题<sub>集合
        /// </summary>
        private  List<JToken> m_subpiclist = new List<JToken>();

        //----------Pp-M01专用----------结束-------

        /// <summary>
        /// 等待线程
        /// </summary>
        private System.Threading.Timer m_waittimer;

        /// <summary>
        /// 加载页面
        /// </summary>
        private  DSCEFControl cef_lesson;

        /// <summary>
        /// 加载的网页地址
        /// </summary>
        public string strURL = "";

        /// <summary>
        /// 生成的图片目录
        /// </summary>
        public string strPNGPath = SystemConfigInfo.s_Path + "pagepic";
        private int m_selected_type = 0;
        /// <summary>
        /// Repeating timer that coalesces answer refreshes; it is configured in the constructor and
        /// polls m_NeedSendOnceMsg on every tick.
        /// </summary>
        private System.Timers.Timer m_delayTimer = new System.Timers.Timer();

        /// <summary>
        /// Request flag for one FlashAnswerInfo call; every timer tick clears it, so several
        /// requests within one 1.5-second interval produce a single send.
        /// </summary>
        bool m_NeedSendOnceMsg = false;
        private  bool m_iszujuan = false;

        #region 伪造问题所需参数
        /// <summary>
        /// 试卷内容信息json--伪造的
        /// </summary>
        public string m_classtestinfo_json = "";
        /// <summary>
        /// 统计服务器页面--伪造的
        /// </summary>
        public string m_statisticalPageURL = "";

        public string m_showPage = "";
        /// <summary>
        /// 班级测试id--原来的
        /// </summary>
        public string m_classTestId = "";
        /// <summary>
        /// 笔试, 拍照上传, 电子稿件上传
        /// </summary>
        public string m_type = "";
        /// <summary>
        /// 发送类型
        /// </summary>
        public string m_function_type = "笔试";
        public bool m_isGroupSend;
        public List<string> m_GroupIds;
        public JArray m_GroupIdJarr = new JArray();
        #endregion


        /// <summary>
        /// 窗口的handle
        /// </summary>
        public IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// PPT
        /// </summary>
        string strQuesNum = "";
        public string m_curruntfun = "";//记录当前功能 新平台端切割题目问题

        public string strQuesID = "";
        private bool m_canUseInterface = true;
        private bool m_IsAfterFirstUpoladAnswers = false;

        /// <summary>
        /// 介入成绩火狐扫描功能
        /// </summary>
        private bool bShowManyQues = false;

        private int i = 0;
        private object obj = new object();

        //互动问题批改，上传答案的存放地址
        JArray stu_answer_json_jarray = new JArray();



        private System.Timers.Timer m_22timer;

        private bool browser_Loading = true;
        public bool IsDisposed;
        private bool bLoadUrl;

        /// <summary>
        /// 终端
        /// </summary>
        public ClassTestMainWindow()
        {
            // InitializeComponent must run before anything touches XAML-defined elements; the
            // window then registers itself so other windows can reach it through ManageWindows.
            InitializeComponent();
            ManageWindows.m_staticmanagewindows.m_classTestMainWindow = this;
            try
            {
                // A missing or invalid icon URI only leaves the default icon, because the
                // exception is swallowed.
                Icon = new System.Windows.Media.Imaging.BitmapImage(
                          new Uri(StaticFunctionHelper.s_Teaching_ICon)
                    );
            }
            catch (Exception)
            {

            }

            // Ticks every 1500 ms and keeps repeating (AutoReset), so a pending send waits at most
            // about 1.5 seconds once the timer is running.
            m_delayTimer.Interval = 1500;
            m_delayTimer.AutoReset = true;
            m_delayTimer.Elapsed += M_delayTimer_Elapsed;
        }

        private void M_delayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread because System.Timers.Timer has no SynchronizingObject
            // here; the flag is cleared whether or not a send happened.
            if (m_NeedSendOnceMsg)
            {
                FlashAnswerInfo(m_classAnswerInfo);
            }
            m_NeedSendOnceMsg = false;
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The native window handle exists only after the window is shown, which is why it
                // is read in Loaded rather than in the constructor.
                handle = ((HwndSource)HwndSource.FromVisual(this)).Handle;
                ManageWindows.m_staticmanagewindows.SchoolTeachingStateChangedHandler += M_staticmanagewindows_SchoolTeachingStateChangedHandler;
                // Unsubscribing before subscribing keeps a single handler attached even if Loaded
                // fires more than once, so one countdown end triggers one callback.
                ManageWindows.m_staticmanagewindows.m_timerWindow.CountdownOverBtnEvent -= TimerWindow_CountdownOverBtnEvent;
                ManageWindows.m_staticmanagewindows.m_timerWindow.CountdownOverBtnEvent += TimerWindow_CountdownOverBtnEvent;
            }
            catch (Exception ae)
            {
                // Any failure, such as ManageWindows having no timer window yet, is only logged,
                // and the window stays usable without those subscriptions.
                InfoLog.write("添加PPT切割时 出错：" + ae.Message, true);
            }
        }


        private void Cef_lesson_UCFrameLoadEnd()
        {
            // SetData runs only after the hosted page reports that its frame finished loading.
            SetData();
        }

        /// <summary>
        /// 学堂的模式发生变化
        /// </summary>
        /// <param name="targetMode"></param>
        private void M_staticmanagewindows_SchoolTeachingStateChangedHandler(string targetMode)
        {
            if (targetMode == "CloudClassRoomMode")
            {
                // Switching to CloudClassRoomMode closes the popAbout popup if it is open; other
                // modes leave it as it is.
                if (popAbout.IsOpen == true)
                {
                    popAbout.IsOpen = false;
                }
            }
        }



        /// <summary>
        /// 接受到笔迹坐标和学生提交笔迹信息03 写通Event
        /// </summary>
        internal void ReceviedPaperPenClassInfo(double resoponsTime, List<string> vs)
        {
            try
            {
                // Answers are collected for subject 1 (English pen) in a robot-pen classroom, or
                // for any subject in a cloud classroom; all other cases ignore the call.
                if (
                    (m_subject == 1 && SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom) || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    // vs must hold at least the name at index 0 and the answer at index 1; a
                    // shorter list throws, and the catch below logs it.
                    string name = vs[0];
                    string ans = vs[1];
                    // Drops the student's earlier entry, first match by name, so the list keeps
                    // only the latest answer per student; the break prevents modifying the list
                    // while it is still being enumerated.
                    foreach (var item in m_heroInfolist)
                    {
                        if (item.StuName == name)
                        {
                            m_heroInfolist.Remove(item);
                            break;
                        }
                    }
                    HeroInfo heroInfo = new HeroInfo()
                    {
                        StuName = name,
                        StuAns = ans,
                        StuAnsTime = resoponsTime
                    };
                    m_heroInfolist.Add(heroInfo);
                    // BeginInvoke queues the tip on the UI thread without blocking the caller,
                    // because PPT UI objects must be touched there.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        PPTGifInfo pptgifinfo = new PPTGifInfo();
                        // The raw numeric answer is turned into a letter before display, so "0"
                        // shows as "A" and "2" as "C".
                        pptgifinfo.tipsay = this.DecodeEliteNet(ans);
                        PPTModeController.getInstance().AddNewTip(pptgifinfo);
                    }));


                }
            }
            catch (Exception e)
            {
                InfoLog.write("写通 学生答题坐标收集发生了问题： " + e.Message, true);
            }
        }

        private void Cef_lesson_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {

        }

        /// <summary>
        /// 加载Url网址
        /// </summary>
        public void LoadUrl(string url)
        {
            try
            {
                // The URL is stored even when the browser control is null, so strURL always
                // reflects the last requested page.
                strURL = url;
                if (cef_lesson != null)
                {
                    cef_lesson.LoadURL(url);
                }

                // Loading a new page stops a visible countdown window; Dispatcher.Invoke runs
                // StopIT on the UI thread and blocks until it returns.
                if (ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility == Visibility.Visible)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        ManageWindows.m_staticmanagewindows.m_timerWindow.StopIT();
                    });
                }
            }
            catch (Exception e)
            {
                InfoLog.write("页面加载过程中发生了问题：" + e.Message, true);
            }

        }

        // 按键点击事件
        public void OnClick_Determinebtn(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button with a non-null Tag; the Tag text becomes the function
            // name sent to the page.
            this.Dispatcher.Invoke(new Action(() =>
            {
                NotifyFrameMessageMessage myjson = new NotifyFrameMessageMessage();
                myjson.function = ((Button)sender).Tag.ToString();
                myjson.param = "{}";
                // The page receives JSON such as {"function":"next","param":"{}"}, with param
                // always an empty JSON object in string form.
                cef_lesson.JsExecute(JsonConvert.SerializeObject(myjson));
                return;
            }));
        }

        /// <summary>
        /// 复制试卷
        /// </summary>
        private void CopyClassTest()
        {
            try
            {
                // The copy is named "笔试" plus the test count padded to two digits, so count 3
                // gives "笔试03" and count 12 gives "笔试12"; the name is URL-encoded because it
                // contains non-ASCII text.
                string url = SystemConfigInfo.s_server
                             + "?aop=copyDsClassTest&class_test_id="
                             + m_classTestId
                             + "&new_test_name="
                             + HttpUtility.UrlEncode("笔试" + SysInfoData.m_staticsysinfodata.m_ClassTest_Count.ToString().PadLeft(2, '0'))
                                ;


                HttpParamsModel httpparam = new HttpParamsModel();
                httpparam.Url = url;
                httpparam.Outtimer = 15000;
                httpparam.Method = "GET";
                String ret = RalvaRia.ObteRix.WebUtil.HttpWebRequestAPI(httpparam);
                // An empty Errormsg means the request itself succeeded; the State field then
                // decides whether the server accepted the copy.
                if (httpparam.Errormsg.Trim().Equals(""))
                {
                    JToken jtoken = (JToken)
                        JsonConvert.DeserializeObject(ret);
                    if (jtoken["State"].ToString() != StaticFunctionHelper.s_cszq)
                    {
                        InfoLog.write("复制试卷请求 请求结果： " + ret, true);
                    }
                    else
                    {
                        //保存新的班级测试id
                        string copyclasstestid = JObject.Parse(jtoken["Result"].ToString())["class_test_id"].ToString();
                        // Both replacements search for the old id, so they must run before
                        // m_classTestId is overwritten, or the JSON and the URL would keep
                        // pointing at the original test.
                        m_classtestinfo_json = m_classtestinfo_json.Replace(m_classTestId, copyclasstestid);
                        m_statisticalPageURL = m_statisticalPageURL.Replace(m_classTestId, copyclasstestid);
                        m_classTestId = copyclasstestid;
                    }
                }
                else
                {
                    InfoLog.write("复制试卷请求 请求出错：" + httpparam.Errormsg, true);
                }
            }
            catch (Exception ae)
            {
                InfoLog.write("复制试卷请求 出错：" + ae.Message, true);
            }
        }

        /// <summary>
        /// 注销班级测试
        /// </summary>
        private void CancelPublishClassTest()
        {
            try
            {
                string url = SystemConfigInfo.s_server
                             + "?aop=cancelPublishDsClassTest&class_test_id="
                             + m_classTestId;


                HttpParamsModel httpparam = new HttpParamsModel();
                httpparam.Url = url;
                httpparam.Outtimer = 15000;
                // Same request pattern as CopyClassTest but with DELETE; failures are only logged,
                // and the caller gets no result.
                httpparam.Method = "DELETE";
                String ret = RalvaRia.ObteRix.WebUtil.HttpWebRequestAPI(httpparam);
                if (httpparam.Errormsg.Trim().Equals(""))
                {
                    JToken jtoken = (JToken)
                        JsonConvert.DeserializeObject(ret);
                    if (jtoken["State"].ToString() != StaticFunctionHelper.s_cszq)
                    {

                        InfoLog.write("注销班级测试执行  请求结果： " + ret, true);
                    }
                }
                else
                {
                    InfoLog.write("注销班级测试执行  请求出错：" + httpparam.Errormsg, true);
                }
            }
            catch (Exception ae)
            {
                InfoLog.write("注销班级测试执行  出错：" + ae.Message, true);
            }
        }

                /// <summary>
        /// 发布班级测试
        /// </summary>
        private bool PublishClassTest()
        {
            bool bret = false;

            try
            {
                string url = SystemConfigInfo.s_server
                            + "?aop=publishDsClassTest";
                HttpParamsModel httpparam = new HttpParamsModel();
                httpparam.Url = url;
                // The publish payload travels in Content even though the method is GET.
                httpparam.Method = "GET";

                JObject jobj = new JObject();

                jobj["class_test_id"] = this.m_classTestId;
                JArray jarr = new JArray();
                JObject jo = new JObject();
                // Opens the test now and closes it 45 minutes later, using invariant formatting; a
                // publish at 09:00:00 gives an end time of 09:45:00.
                jo["publish_begin_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                jo["max_client_count"] = 1;
                jo["publish_end_time"] = DateTime.Now.AddMinutes(45).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                jo["allow_late_time"] = 0;
                jo["bureau_id"] = UserInfo.s_bureau_id;
                jo["school_name"] = UserInfo.s_school_name;
                // Nests one relation entry (type 12) whose publish_object_list holds only the
                // current class, with publish_state 1.
                JObject jo1 = new JObject();
                jo1["create_relation_type"] = 12;
                JArray jarr1 = new JArray();
                JObject joo = new JObject();
                joo["class_id"] = SysInfoData.m_staticsysinfodata.m_currentclassid;
                joo["class_name"] = SysInfoData.m_staticsysinfodata.m_currentclassname;
                joo["publish_state"] = 1;
                jarr1.Add(joo);
                jo1["publish_object_list"] = jarr1;
                jo["create_relation_type"] = jo1;
                jarr.Add(jo);
                jobj["create_relation_class_list"] = jarr;
                httpparam.Content = jobj.ToString();
                String ret = RalvaRia.ObteRix.WebUtil.HttpWebRequestAPI(httpparam);
                if (httpparam.Errormsg.Trim().Equals(""))
                {
                    JToken jtoken = (JToken)JsonConvert.DeserializeObject(ret);
                    // Returns true only when the server State equals the success code; transport
                    // errors, other states and exceptions all return false.
                    if (jtoken["State"].ToString() != StaticFunctionHelper.s_cszq)
                    {
                        bret = false;
                        InfoLog.write("发布班级测试 请求结果： " + ret, true);
                    }
                    else
                    {
                        bret = true;
                    }
                }
                else
                {
                    bret = false;
                    InfoLog.write("发布班级测试 请求出错：" + httpparam.Errormsg, true);
                }
            }
            catch (Exception e)
            {
                bret = false;
                InfoLog.write("发布班级测试 出错：" + e.Message, true);
            }

            return bret;
        }

        /// <summary>
        /// 解析加密字符串
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private string DecodeEliteNet(string code)
        {
            try
            {
                // Treats the input as a zero-based option number and adds 65 to get its ASCII
                // letter, e.g. "1" becomes 66, which is "B"; surrounding spaces are trimmed first.
                int temp = Convert.ToInt32(code.Trim());
                temp = temp + 65;
                byte[] c = new byte[1];
                c[0] = (byte)temp;
                string s = Convert.ToString(System.Text.Encoding.ASCII.GetString(c));
                return s;
            }
            catch (Exception e)
            {
                // Non-numeric input such as "A" fails in Convert.ToInt32, is logged, and returns
                // an empty string.
                InfoLog.write("解析加密答案出错：" + e.Message, true);
                return "";

            }
        }

        /// <summary>
        /// base64解码
        /// </summary>
        /// <param name="encode"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static string DecodeBase64(Encoding encode, string result)
        {
            string decode = "";
            // Invalid Base64 throws here to the caller, because only the text decoding below is
            // inside the try.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encode.GetString(bytes);
            }
            catch
            {
                // If the chosen encoding cannot decode the bytes, the original Base64 text is
                // returned unchanged.
                decode = result;
            }
            return decode;
        }

        /// <summary>
        /// Assumes the first child of root_lesson is a DSCEFControl; num 3 runs "setCurIndex(3);"
        /// in that page.
        /// </summary>
        private void SetQuesIndex(int num)
        {
            ((DSCEFControl)root_lesson.Children[0]).ExecuteJavascript("setCurIndex(" + num + ");");
        }

        /// <summary>
        /// 上传顶拍的方向
        /// </summary>
        /// <param name="objParma"></param>
        /// <param name="type">0：课观 1：主观</param>
        private void UpLoadThread(Object objParma, string type)
        {
            // Only the exact string "0" selects the objective-answer upload; any other value, not
            // just "1", takes the subjective path.
            if (type.Equals("0"))
            {
                // Each upload runs on its own task, so the caller returns at once and is not told
                // when the upload finishes or fails.
                Task.Factory.StartNew(() => { UpLoadKeGuanAnws(objParma); });
            }
            else
            {
                Task.Factory.StartNew(() => { UpLoadZhuGuanAnws(objParma); });
            }
        }
    }
}
