/*
 * Runs one select-question session in a maximized form that hosts an embedded browser. The teacher
 * picks a paper on a web page, the paper is published to the platform over HTTP, and start, close
 * and end messages go to students and the teacher over MQTT. Every start, whether from a button,
 * the group or single-send dialog, or a shortcut, first asks the page for its current element. The
 * page answers through the injected $PPTControler object, and that callback re-enters
 * OnClick_Determinebtn with m_flag set to do the real work. The send target stays in m_sendType,
 * m_GroupIds, m_GroupIdJarr and m_SingleSendArr until ClearGroupInfo resets it to whole class.
 * While a session runs the form claims the main window's CurrntFun; ending collects papers on a
 * worker thread, waits about five seconds, then loads the statistics page.
 */
using CefSharp;
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.SyreMex.Data;
using CommonTools = RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using log4net.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// 选择提问
    /// </summary>
    public class ClassSelectTestMainForm : BaseForm
    {
        #region 变量定义
        /// <summary>
        /// 浏览器参数
        /// </summary>
        private UCCEFControl cef_lesson;
        /// <summary>
        /// 发送类型，全班/分组/单个
        /// </summary>
        public int m_sendType = 0;
        /// <summary>
        /// 当前发送的是哪个分组
        /// </summary>
        public List<String> m_GroupIds = null;
        /// <summary>
        /// 当前发送的分组ids
        /// </summary>
        public JArray m_GroupIdJarr = new JArray();
        /// <summary>
        /// 单个发送时传递参数
        /// </summary>
        public List<StudentInfo> m_SingleSendArr = new List<StudentInfo>();
        /// <summary>
        /// 当前功能类型（提问/选择提问）
        /// </summary>
        public String m_function_type = SysInfoData.function_ClassTest;
        /// <summary>
        /// 窗体状态，开始，结束
        /// </summary>
        private int m_selected_type = 0;
        /// <summary>
        /// 当前试卷的id和类型
        /// </summary>
        public string m_classTestId = "", m_classtestinfo_json = "";
        /// <summary>
        /// 选择提问试卷的id和类型
        /// </summary>
        public string m_classTestSelectId = "", m_classtestinfo_select_json = "";
        /// <summary>
        /// 学科
        /// </summary>
        private int m_subject = 3;
        /// <summary>
        /// 题目速率
        /// </summary>
        private QuestionTypeEnum questionType;

        /// <summary>
        /// 每题关联知识点信息列表
        /// </summary>
        private List<HeroInfo> m_heroInfolist = new List<HeroInfo>();
        /// <summary>
        /// 题型
        /// </summary>
        public string m_type = "";
        /// <summary>
        /// 标题
        /// </summary>
        public string m_title = "";
        /// <summary>
        /// 选择提问考试的句柄
        /// </summary>
        private Boolean m_flag = false;
        /// <summary>
        /// 页面显示
        /// </summary>
        public string m_showPage = "";
        /// <summary>
        /// Address a newly built browser control opens. ResetCEF reads this field, not its url
        /// argument, whenever it has to create the control, so each caller sets it to the same page
        /// before calling ResetCEF.
        /// </summary>
        public string strURL = "";
        /// <summary>
        /// 题目列表
        /// </summary>
        private List<JToken> m_subpiclist = new List<JToken>();
        /// <summary>
        /// 试卷信息
        /// </summary>
        private ClassAnswerInfo m_classAnswerInfo = new ClassAnswerInfo();
        /// <summary>
        /// 认知因子答案列表
        /// </summary>
        private JArray stu_answer_json_jarray = new JArray();
        /// <summary>
        /// 决定是否为关闭试题后的第一次上传答案
        /// </summary>
        private Boolean m_IsAfterFirstUpoladAnswers = false;
        /// <summary>
        /// 置顶上传项
        /// </summary>
        private List<TopUploadInfo> TopUploadsList = new List<TopUploadInfo>();

        /// <summary>
        /// 数据统计页面URL
        /// </summary>
        public string m_statisticalPageURL = "";

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Host panel for the browser control. ResetCEF empties it before adding a new control,
        /// which also removes the designer's hidden m_listbox from it.
        /// </summary>
        private System.Windows.Forms.Panel panel_broswer;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Bottom Exit button. It leads to the same exit path as the title-bar pictureBox1.
        /// </summary>
        private System.Windows.Forms.Button m_endbtn1;
        private System.Windows.Forms.Button m_staticbtn;
        private System.Windows.Forms.Panel m_listbox;
        private System.Windows.Forms.Button m_randans;
        private System.Windows.Forms.Button m_robans;
        private System.Windows.Forms.Button m_comans;
        public System.Windows.Forms.Button m_groupsendbtn;
        public System.Windows.Forms.Button m_startbtn;
        public System.Windows.Forms.Button m_closeansbtn;
        public System.Windows.Forms.Button m_resetbtn;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Continue button. It is shown only on the statistics page and leads to the restart path.
        /// </summary>
        private System.Windows.Forms.Button m_ContinueSelectQuestion;
        public System.Windows.Forms.Button m_SingleSendBtn;
        #endregion

        #region 初始化
        /// <summary>
        /// 窗体加载
        /// </summary>
        public ClassSelectTestMainForm()
        {
            // Load is hooked after the designer layout is built, so SetGroupForm_Load can read the
            // final Width and Height when it centers the form.
            InitializeComponent();
            Load += SetGroupForm_Load;
            this.Shown += SetGroupForm_Shown;
        }

        private void SetGroupForm_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 加载窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetGroupForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Registers the form in ManageWindows first, so code holding that manager can
                // reach it. The centering step works like this: a working area of 1920 by 1040
                // with a form 800 wide and 600 high gives Location (560, 220). The form is then
                // maximized, so that location only matters once the window is restored.
                CommonTools.ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm = this;
                double width, height;
                width = SystemInformation.WorkingArea.Width;
                height = SystemInformation.WorkingArea.Height;
                int l = (int)((width - this.Width) / 2);
                int t = (int)((height - this.Height) / 2);
                this.Location = new System.Drawing.Point(l, t);
                this.WindowState = FormWindowState.Maximized;
                // m_title must be set before the form loads, because the title block copies it
                // here and ResetData copies it again later.
                m_titleblock.Text = this.m_title;
            }
            catch (Exception ex)
            {
                InfoLog.write("ClassSelectTestMainForm" + ex.Message + "\n" + ex.StackTrace,true);
            }
        }

        /// <summary>
        /// 重置CEF浏览器
        /// </summary>
        /// <param name="url">页面地址</param>
        public void ResetCEF(string url = "")
        {
            try
            {
                // When the control is missing or disposed, the panel is emptied and a new control
                // is built. That control loads this.strURL rather than url, and both handlers are
                // attached before it joins the panel. Otherwise the live control just navigates to
                // url, and an empty default is passed on as it is.
                if (cef_lesson == null || cef_lesson.IsDispose() == true)   ///如果浏览器控件未曾初始化或已被释放
                {
                    this.panel_broswer.Controls.Clear();
                    this.cef_lesson = new UCCEFControl();
                    this.cef_lesson.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;                    ///挂载事件
                    this.cef_lesson.OnLoadingStateChanged += Cef_lesson_OnLoadingStateChanged;      ///挂载事件
                    this.cef_lesson.strUrl = this.strURL;                   
                    this.cef_lesson.Dock = DockStyle.Fill;
                    this.panel_broswer.Controls.Add(this.cef_lesson);
                }
                else
                {
                    this.cef_lesson.LoadURL(url);
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("Reset_CEF" + ex.Message, true);
            }
        }

        private void Cef_lesson_OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Loading-state events come from the browser, so the wait window is hidden through
            // Invoke on the form's thread once loading has stopped. This pairs with the
            // ShowWaitWindow call made around each navigation.
            if (e.IsLoading == false)
            {
                this.Invoke(new System.Threading.ThreadStart(() => {
                    StaticFunctionHelper.HideWaitWindow();   ///隐藏等待页面
                }));
            }
        }

        /// <summary>
        /// 浏览器加载完成事件监听
        /// </summary>
        private void Cef_lesson_UCFrameLoadEnd()
        {
            try
            {
                //定义回调函数
                SelectQuestionHandler SQH = new SelectQuestionHandler();        ///实例化屏幕广播javascript函数回调类对象
                SQH.ViewChildrenPaperEventHandler += SQH_ViewChildrenPaperEventHandler;     ///委托事件挂载               
                SQH.IsTestRootPaperEventHandler += SQH_IsTestRootPaperEventHandler;         ///委托事件挂载
                this.cef_lesson.RegJavascript("$PPTControler", SQH);    ///注入回调类到浏览器  
            }
            catch (Exception ex)
            {
                InfoLog.write("CefControl_UCFrameLoadEnd" + ex.Message, true);
            }
        }

        /// <summary>
        /// 浏览器回调      核对当前id是否为父节点
        /// </summary>
        /// <param name="testid"></param>
        /// <returns></returns>
        private String SQH_IsTestRootPaperEventHandler(String testid)
        {
            try
            {
                // Answers the page with the strings "true" or "false". Only an exact match with
                // m_classTestSelectId, the id stored by the last ViewChildrenPaper callback, gives
                // "true". An exception also yields "false".
                if(m_classTestSelectId == testid)
                {
                    return "true";
                }
                return "false";
            }
            catch(Exception ex)
            {
                InfoLog.write("SQH_IsTestRootPaperEventHandler"+ex.Message, true);
            }
            return "false";
        }

        /// <summary>
        /// javascript回调事件     功能入口
        /// </summary>
        /// <param name="data"></param>
        private void SQH_ViewChildrenPaperEventHandler(String data)
        {
            try
            {
                // The data is Base64 text of a JSON object, decoded here and again when it is
                // stored. A missing issave, id or errmsg key throws and is only logged. An issave
                // of "false" in any letter case means start: the decoded JSON and its id become
                // the select paper, and m_flag is raised so the re-entry publishes instead of
                // asking the page again.
                JObject jobj = JObject.Parse(StaticFunctionHelper.Base64ToStr(data));
                if (jobj["issave"].ToString().ToLower() == "false")
                {
                    this.m_flag = true;
                    this.m_classtestinfo_select_json = StaticFunctionHelper.Base64ToStr(data);
                    m_classTestSelectId = jobj["id"].ToString();
                    // A non-null sender with a null e keeps the send type chosen in the group or
                    // single dialog and makes OnClick_Determinebtn send the start broadcast. That
                    // method runs its body inside Invoke, so m_flag stays true for the whole call
                    // and is cleared right after it.
                    OnClick_Determinebtn(new object(), null);
                }
                else
                {
                    // Any other issave value shows the page's errmsg in a modal alert on the
                    // form's thread and starts nothing.
                    Invoke(new Action(() =>
                    {
                        String Msg = jobj["errmsg"].ToString();
                        DsAlertWindow linew = new DsAlertWindow("提示", Msg, "确定");
                        CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = linew;
                        linew.ShowDialog();
                    }));
                }
                this.m_flag = false;
            }
            catch (Exception ex)
            {
                InfoLog.write("SQH_ViewChildrenPaperEventHandler" + ex.Message, true);
            }
        }

        private void M_coursecefcontrol_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {

        }
        #endregion

        #region Button点击事件
        /// <summary>
        /// 退出考试
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            try
            {
                // Exit path. State is reset, and the class, teacher and control topics are told
                // the question is closed. Retained messages are then dropped before the form
                // unregisters itself and is disposed.
                ResetData();    ///重置数据
                //清除当前互动状态
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_staticsysinfodata.m_currentclassid, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_currenttearchid, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_ContralControlRedrect + SysInfoData.m_staticsysinfodata.m_currentclassid, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();        ///清除消息

                // CurrntFun is cleared only when it names this function, so a claim on the main
                // window by another feature is left alone.
                if(CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null && CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == SysInfoData.function_SelectQuestion)
                {
                    CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";     ///设置当前状态到主窗体
                }

                /// 为解决弹出窗口内存无法释放问题，需将全局句柄置空
                CommonTools.ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm = null;
                // The global reference is already cleared before disposal, so ManageWindows no
                // longer hands out this instance. The main window is reactivated last and must
                // exist at that point.
                this.Dispose(true);   ///关闭并释放资源
                this.Close();         ///关闭窗体
                CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Activate();  ///重新激活主窗体
            }
            catch(Exception ex)
            {
                InfoLog.write("Reset_CEF" + ex.Message, true);
            }
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        private void ResetData()
        {
            try
            {
                // Returns the buttons and answer state to their idle values. Start is enabled but
                // hidden; close, restart and statistics are hidden. The answer, upload and
                // question lists are emptied after m_classAnswerInfo is disposed, and m_subject
                // goes back to 3.
                m_titleblock.Text = m_title;
                m_startbtn.Enabled = true;
                m_selected_type = 0;
                m_startbtn.Visible = false;
                m_closeansbtn.Visible = false;
                this.m_classAnswerInfo.DisPose();
                m_resetbtn.Visible = false;
                m_closeansbtn.Visible = false;
                m_staticbtn.Visible = false;
                TopUploadsList.Clear();
                m_classAnswerInfo.CorrectAns.Clear();
                m_classAnswerInfo.QuestionDataList.Clear();
                m_subpiclist.Clear();

                if (CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == SysInfoData.function_SelectQuestion)
                {
                    CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";     ///设置当前状态到主窗体
                }
                m_subject = 3;

            }
            catch(Exception ex)
            {
                InfoLog.write("SelectQuestionForm_endbtn1_Click"+ex.Message, true);
            }
        }

        /// <summary>
        /// 结束按钮
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The bottom Exit button uses the title-bar exit path. Passing nulls works because
            // pictureBox1_Click does not read its arguments.
            pictureBox1_Click(null, null);
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // Same teardown as the exit path but without the close-question messages. It is
                // wrapped in Invoke so it can be called from another thread. State is reset and
                // the global reference cleared before the form is disposed.
                this.Invoke(new Action(() => { //退出
                    if (CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == SysInfoData.function_SelectQuestion)
                    {
                        CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";     ///设置当前状态到主窗体
                    }
                    ResetData();    ///重置数据
                    CommonTools.ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm = null;           ///清空句柄
                    this.Dispose(true);   ///关闭并释放资源
                    this.Close();         ///关闭窗体
                    CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Activate();  ///重新激活主窗体
                }));
            }
            catch(Exception ex)
            {
                InfoLog.write("select_HideWindow"+ex.Message, true);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWindow()
        {
            // Hides the single-send window if it is showing, then disposes and closes the form.
            // Unlike HideWindow, it does not reset data or clear CurrntFun or the ManageWindows
            // reference.
            Invoke(new Action(() =>
            {
                if (CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.Visibility == Visibility.Visible) ///若选择单发窗口打开则关闭
                {
                    CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.HideWindow();
                }
                this.Dispose(true);   ///关闭并释放资源
                this.Close();         ///关闭窗体
            }));

        }

        /// <summary>
        ///分组发送
        /// </summary>
        /// 分组发送
        private void OnClick_GroupSendBtn(Object sender, EventArgs e)
        {
            // A class whose group list is exactly one entry with GroupID "0" counts as ungrouped
            // and cannot use group send.
            if (SysInfoData.m_staticsysinfodata.m_grouplist.Count == 1 && SysInfoData.m_staticsysinfodata.m_grouplist[0].GroupID == "0") ///班级未分组情况下无发送对象
            {
                DsAlertWindow linew1 = new DsAlertWindow("提示","该班级还未分组", "确定");
                CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = linew1;
                linew1.ShowDialog();
                return;
            }

            // The group window is shared through ManageWindows. Removing each handler before
            // adding it leaves exactly one subscription however often the button is clicked,
            // because removing a handler that is not attached does nothing.
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;            ///执行不具备任何意义 目的是为了避免多个闭包情况 ，该句柄是静态的。
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler += M_GroupSendWindow_SelectGroupStudentHandler;            ///挂载分组提交事件
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;      ///删除事件
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler += M_GroupSendWindow_SelectGroupWindowCloseHandler;      ///挂载【分组发送】窗口关闭

            // SetData fills the dialog before it opens. ShowDialog blocks until the dialog closes,
            // and Topmost is set only for that span.
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SetData();        ///设置数据
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Topmost = true;
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.ShowDialog();
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Topmost = false;
        }

        /// <summary>
        /// 【选择分组界面】返回数据
        /// </summary>
        /// <param name="stulist">学生信息</param>
        /// <param name="groupids">分组的Ids</param>
        private void M_GroupSendWindow_SelectGroupStudentHandler(List<StudentInfo> stulist, List<string> groupids)
        {
            // Both handlers are detached together, so a later use of the shared window does not
            // reach this form until the button subscribes again. m_GroupIds keeps the list object
            // passed in. m_sendType 1 survives the first pass through OnClick_Determinebtn because
            // that pass has a null e.
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;
            this.m_sendType = 1;///分组发送状态
            this.m_GroupIds = groupids;
            foreach (String str in groupids)
            {
                // The ids are appended, not replaced. ClearGroupInfo empties the array after each
                // send or stopped start so that groups from one send do not carry into the next.
                this.m_GroupIdJarr.Add(str);
            }
            // With m_flag false, this first call only asks the page for its current element. The
            // page's callback then re-enters with the group data still in place, since that first
            // pass returns before ClearGroupInfo.
            OnClick_Determinebtn(new object(), null);///入口调用
        }

        /// <summary>
        ///【分组发送窗口】关闭事件响应函数
        /// </summary>
        private void M_GroupSendWindow_SelectGroupWindowCloseHandler()
        {
            // Closing the dialog without a choice detaches both handlers, so the shared window no
            // longer calls this form. m_sendType and the group fields are left unchanged.
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            CommonTools.ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;
        }

        /// <summary>
        /// 开始按钮点击事件  ---- 启动功能整套流程
        /// </summary>
        public void OnClick_Determinebtn(object sender, EventArgs e)
        {
            // The whole sequence runs inside Invoke, so calls from browser callbacks and dialog
            // handlers still touch controls on the form's thread. Any exception re-enables
            // m_startbtn, m_robans and m_randans and is logged.
            this.Invoke(new Action(() =>
            {
                try
                {
                    // With no online students nothing is published. ClearGroupInfo runs so that a
                    // group or single choice made for this attempt is not used by the next start.
                    if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)///若无在线学生，弹出报错
                    {
                        DsAlertWindow linew = new DsAlertWindow("提示", "该班级还没有学生上课，无法发起" + m_function_type + "!",  "确定");
                        CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = linew;
                        linew.ShowDialog();
                        this.ClearGroupInfo();
                        return;
                    }
                    // Only a real click on the start button supplies both a sender and EventArgs,
                    // and only then is the target forced to whole class. The dialog handlers, the
                    // browser callback and StartClassTest all pass a null e, so they keep the
                    // m_sendType already set.
                    if ((sender != null) && (e != null))
                    {
                        m_sendType = 0; ///全班发送 （若为分组与单个发送，在调用入口时均修改了发送状态）
                    }
                    // Any non-empty CurrntFun, including this function's own name, blocks a new
                    // start before anything is copied, published or sent.
                    String currntFun = CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun;
                    if (!currntFun.Equals(""))
                    {
                        DsAlertWindow linewBusy = new DsAlertWindow("提示", currntFun + "正在进行中", "确定");
                        CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = linewBusy;
                        linewBusy.ShowDialog();
                        this.ClearGroupInfo();
                        return;
                    }
                    bool m_bFlag = false;
                    string srcTestId = m_classTestId;


                    // A string sender equal to "已发送" skips the browser round trip, the copy,
                    // unpublish and publish calls, and the final question messages. It still
                    // broadcasts the start, loads the page, records the session and claims
                    // CurrntFun.
                    if (sender != null && sender.ToString() == "已发送")
                    {
                        m_bFlag = true;   ///已发送为特殊值
                    }

                    if (m_bFlag == false)
                    {
                        // First pass: with m_flag false, the page is asked for its current element
                        // and the method returns without clearing the send target. Group or single
                        // choices therefore survive until the callback re-enters.
                        if (m_flag == false)
                        {
                            cef_lesson.ExecuteJavascript("$PPTControler.getCurrentPPTElement();");
                            return;
                        }

                        // The class-test function copies the paper first, which may replace
                        // m_classTestId. Select-question unpublishes the select paper so it can be
                        // published again to the new target. A failure in either step is only
                        // logged; only a false from PublishClassTest stops the start.
                        if (m_function_type == SysInfoData.function_ClassTest)
                        {
                            CopyClassTest();
                        }
                        else if (m_function_type == SysInfoData.function_SelectQuestion)
                        {
                            CancelPublishClassTest();
                        }
                        if (PublishClassTest() == false)///试卷发布状态未取消，弹出错误弹窗
                        {
                            DsAlertWindow linew = new DsAlertWindow("提示", "试卷" + m_function_type + "发布状态未取消!", "确定");
                            CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = linew;
                            linew.ShowDialog();
                            this.ClearGroupInfo();
                            return;
                        }
                    }
                    // Any non-null sender triggers the start broadcast, including the new object()
                    // the callbacks pass. StartClassTest's null sender returns at the m_flag check
                    // before reaching this point.
                    if (sender != null)
                    {
                        CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendStartClassTest(); /// 发送开始考试广播
                    }
                    // The stored select-paper JSON must carry Url and StatisticPageUrl. srcTestId
                    // was read before CopyClassTest ran, so a changed id is swapped into the
                    // statistics path: with source id A and new id B, a path containing A becomes
                    // one containing B. The server address is then prefixed.
                    JObject parser_ClassTest_obj = JObject.Parse(m_classtestinfo_select_json);
                    string flashURL = parser_ClassTest_obj["Url"].ToString();
                    String statisicalPageURL = parser_ClassTest_obj["StatisticPageUrl"].ToString();
                    m_statisticalPageURL = SystemConfigInfo.s_server + (srcTestId == m_classTestId ? statisicalPageURL : statisicalPageURL.Replace(srcTestId, m_classTestId));

                    // The wait window is shown before navigation and hidden by the loading-state
                    // handler. strURL is set first so that a rebuilt browser control opens the
                    // same page.
                    ShowWaitWindow();
                    this.strURL = SystemConfigInfo.s_server + flashURL;
                    ResetCEF(SystemConfigInfo.s_server + flashURL);




                    // Each start appends one session record as JSON text to the shared history.
                    // The name is the function label plus the counter padded to two digits, so 3
                    // gives "03", 12 stays "12" and 123 stays "123". The counter is incremented
                    // after it is used.
                    JObject sessionRecord = new JObject();
                    if (m_function_type == SysInfoData.function_ClassTest)
                    {
                        sessionRecord["state"] = "1";
                        sessionRecord["classId"] = m_classTestId;
                        sessionRecord["name"] = SysInfoData.function_ClassTest + SysInfoData.m_staticsysinfodata.m_ClassTest_Count.ToString().PadLeft(2, '0');
                        sessionRecord["time"] = StaticFunctionHelper.GetCurrentTime();
                        SysInfoData.m_staticsysinfodata.m_ClassTest_Count++;
                        SysInfoData.m_staticsysinfodata.m_classTest_json.Add(sessionRecord.ToString());
                    }
                    else if (m_function_type == SysInfoData.function_SelectQuestion)
                    {
                        // Select-question records also keep the send target. IsgroupSend is 1 only
                        // for m_sendType 1 and SingleSend only for 2; groupSendID holds the group
                        // id array and SingleSendID the chosen students' Person_ID values. The
                        // record is turned into a string here, so ClearGroupInfo emptying
                        // m_GroupIdJarr later does not change it.
                        sessionRecord["state"] = SysInfoData.Start;
                        sessionRecord["classId"] = m_classTestSelectId;
                        sessionRecord["name"] = SysInfoData.function_SelectQuestion + SysInfoData.m_staticsysinfodata.m_SelectQuestion_Count.ToString().PadLeft(2, '0');
                        sessionRecord["IsgroupSend"] = m_sendType == 1 ? 1 : 0;
                        sessionRecord["groupSendID"] = m_GroupIdJarr;
                        sessionRecord["SingleSend"] = m_sendType == 2 ? 1 : 0;
                        JArray jarr = new JArray();
                        if(m_SingleSendArr != null)
                        {
                            foreach (StudentInfo stu in m_SingleSendArr)
                            {
                                jarr.Add(stu.Person_ID);
                            }
                        }
                        sessionRecord["SingleSendID"] = jarr;
                        sessionRecord["time"] = StaticFunctionHelper.GetCurrentTime();
                        SysInfoData.m_staticsysinfodata.m_SelectQuestion_Count++;
                        SysInfoData.m_staticsysinfodata.m_selectQuestion_json.Add(sessionRecord.ToString());
                    }

                    // Only an empty CurrntFun lets this form claim the main window. Otherwise a
                    // dialog names the running function and the method returns. An active function
                    // is also checked at the top of this method, before anything is published.
                    if (CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals(""))
                    {
                        CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = m_function_type;
                    }
                    else
                    {
                        // The alert names the function holding the main window. The session record
                        // added above stays in the history list even though this start returns.
                        if (m_function_type == SysInfoData.function_ClassTest)
                        {
                            if (CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals(SysInfoData.function_ClassTest))
                            {
                                DsAlertWindow linew = new DsAlertWindow("提示", "考试正在进行中!", "确定");
                                CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = linew;
                                linew.ShowDialog();
                            }
                            else
                            {
                                DsAlertWindow linew = new DsAlertWindow("提示", CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun + "正在进行中", "确定");
                                CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = linew;
                                linew.ShowDialog();
                            }
                        }
                        else if (m_function_type == SysInfoData.function_SelectQuestion)
                        {
                            if (CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.Equals(SysInfoData.function_SelectQuestion))
                            {
                                DsAlertWindow linew = new DsAlertWindow("提示", "选择提问正在进行中!", "确定");
                                CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = linew;
                                linew.ShowDialog();
                            }
                            else
                            {
                                DsAlertWindow linew = new DsAlertWindow("提示", CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun + "正在进行中", "确定");
                                CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = linew;
                                linew.ShowDialog();
                            }
                        }
                        return;
                    }

                    //指令发送
                    CommonTools.ManageWindows.m_staticmanagewindows.RemovePCBroadCast();

                    // If listen-carefully is on, it is switched off first. The teacher's hands and
                    // information topics and the class topic are told, and the main window
                    // refreshes its indicator before the question goes out.
                    if (SysInfoData.m_staticsysinfodata.m_listencarefully == "1")
                    {
                        SysInfoData.m_staticsysinfodata.m_listencarefully = "0";
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_studentHands + SysInfoData.m_currenttearchid, JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_currenttearchid, JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_staticsysinfodata.m_currentclassid, JsonTool.m_staticjsontool.SendListencarefullyToClass());

                        CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.RefreshListencareState();

                    }

                    // Start, group and single buttons hide and only close stays visible, so no
                    // second start can be clicked while this one runs. The send time is stamped
                    // into the shared session data.
                    m_startbtn.Visible = false;
                    m_groupsendbtn.Visible = false;
                    m_SingleSendBtn.Visible = false;
                    m_closeansbtn.Visible = true;
                    SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                    InfoLog.write("select time-18", true);
                    if (m_bFlag == false)
                    {
                        string requireMessage = "";
                        // Group send builds one message from the group id array and list. It
                        // publishes that message to each group id used directly as a topic name,
                        // then to the class control topic and the teacher topic. m_GroupIds must
                        // be non-null here.
                        if (this.m_sendType == 1)     ///分组发送
                        {
                            requireMessage = JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_sendType == 1, m_GroupIdJarr, m_GroupIds, false, null, m_classtestinfo_select_json, false);
                            foreach (string groupid in m_GroupIds)
                            {
                                MQTTTool.m_staticmqtttool.SendMsgToTopic(groupid, requireMessage);
                            }
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_ContralControlRedrect + SysInfoData.m_staticsysinfodata.m_currentclassid, requireMessage);
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_currenttearchid, requireMessage);
                        }
                        else if (m_sendType == 0)   ///全班发送
                        {
                            // Whole-class send publishes to the class information topic instead of
                            // per group, plus the control and teacher topics.
                            requireMessage = JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, m_sendType == 1, m_GroupIdJarr, null, false, null, m_classtestinfo_select_json, false);
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_staticsysinfodata.m_currentclassid, requireMessage);
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_ContralControlRedrect + SysInfoData.m_staticsysinfodata.m_currentclassid, requireMessage);
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_currenttearchid, requireMessage);
                        }
                        else if (m_sendType == 2)    ///单个发送
                        {
                            // In single send each student is addressed on a topic named by their
                            // Login_Name. If m_SingleSendArr is null, requireMessage stays empty and only the
                            // teacher and control topics receive a message.
                            JArray jarr = new JArray(); //保存学生动态ID
                            if (this.m_SingleSendArr != null)
                            {
                                foreach (StudentInfo stu in m_SingleSendArr)
                                {
                                    jarr.Add(stu.Login_Name);
                                }
                                // The students' Login_Name array goes into the message as its
                                // recipient list, and the same text is then published to each
                                // student's own topic.
                                requireMessage = JsonTool.m_staticjsontool.SendQuestionRequire("", 0, 0, 0, 3, "", 1, m_classtestinfo_json, 20, "", "", "", null, false, null, null, true, jarr, m_classtestinfo_select_json, false);
                                foreach (StudentInfo stu in m_SingleSendArr)
                                {
                                    MQTTTool.m_staticmqtttool.SendMsgToTopic(stu.Login_Name, requireMessage);
                                }
                            }
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_currenttearchid, requireMessage);
                            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_ContralControlRedrect + SysInfoData.m_staticsysinfodata.m_currentclassid, requireMessage);
                        }
                    }
                    // After a send, the target goes back to whole class so the next plain start
                    // does not reuse these groups or students.
                    this.ClearGroupInfo();///发送完成后清除分组信息
                }
                catch (Exception ex)
                {
                    m_startbtn.Enabled = true;
                    m_robans.Enabled = true;
                    m_randans.Enabled = true;
                    InfoLog.write("OnClick_startbtn----" + ex.Message, true);
                }
            }));
        }

        /// <summary>
        /// 设置按钮的选中状态
        /// </summary>
        private void setButSelectOrUnselect(Button selbut, Button unselbut = null, Button unselbut1 = null)
        {
            // Highlights one button with the blue used across the form and turns up to two others
            // white. The selected button's Tag, which must be set, becomes m_function_type.
            selbut.BackColor = System.Drawing.Color.FromArgb(49, 168, 250);
            selbut.ForeColor = System.Drawing.Color.White;
            m_function_type = selbut.Tag.ToString();
            if (unselbut1 != null)
            {
                unselbut1.BackColor = System.Drawing.Color.White;
                unselbut1.ForeColor = System.Drawing.Color.Black;
            }
            if (unselbut != null)
            {
                unselbut.BackColor = System.Drawing.Color.White;
                unselbut.ForeColor = System.Drawing.Color.Black;
            }
        }
        /// <summary>
        /// 清除分组信息
        /// </summary>
        public void ClearGroupInfo()
        {
            // Restores the whole-class default. The group array is emptied in place rather than
            // replaced, so every holder of that array sees it empty. A null single-send list is
            // left null.
            m_GroupIds = null;
            m_GroupIdJarr.Clear();
            m_sendType = 0;  ///DS_3060修复 单发结束后再切换全班发送，还是按照二次选中状态发送
            if (m_SingleSendArr != null)
            {
                m_SingleSendArr.Clear();     ///DS_3060修复 单发结束后再切换全班发送，还是按照二次选中状态发送
            }
        }
        /// <summary>
        /// 复制出来一份试题
        /// </summary>
        private void CopyClassTest()
        {
            try
            {
                // The copy request names the new paper with the class-test label and the current
                // counter, URL-encoded; a count of 5 appends the label followed by "05". The
                // request is a POST with a 15-second timeout.
                string url = SystemConfigInfo.s_server + SysInfoData.s_create_ClassTest + this.m_classTestId + "&type=" +
                             HttpUtility.UrlEncode(SysInfoData.function_ClassTest + SysInfoData.m_staticsysinfodata.m_ClassTest_Count.ToString().PadLeft(2, '0'));
                HttpParamsModel erserverTool = new HttpParamsModel
                {
                    Url = url,///接口地址
                    Outtimer = 15000,//通讯等待时间
                    Method = "POST"//POST方法
                };
                string result = WebUtil.HttpWebRequestAPI(erserverTool);
                // An empty Errormsg means the HTTP call itself went through; the server's own code
                // must then be the string "200". The result field is converted to text and parsed
                // again, so it may arrive either as a JSON object or as a string holding JSON.
                if (erserverTool.Errormsg.Trim().Equals(""))///请求成功
                {
                    //解析接口返回的数据result
                    JToken json = (JToken)JsonConvert.DeserializeObject(result);
                    if (json["code"].ToString() != "200")///状态码不等于200，说明通讯异常
                    {
                        InfoLog.write("queryStudentClassATestResult 接口错误：===》" + result, true);
                        return;
                    }
                    String classtestAPI = JObject.Parse(json["result"].ToString())["classTestId"].ToString();
                    // The old id is replaced in the paper JSON and in the statistics URL before
                    // m_classTestId is overwritten, because the replacement needs the old value.
                    // On any failure the id stays as it was.
                    m_classtestinfo_json = m_classtestinfo_json.Replace(this.m_classTestId, classtestAPI); ///替换测试的Id，用于发送分享。
                    m_statisticalPageURL = m_statisticalPageURL.Replace(this.m_classTestId, classtestAPI); ///替换测试的Id，用于发送分享。
                    this.m_classTestId = classtestAPI;
                }
                else///请求不成功
                {
                    InfoLog.write("queryStudentClassATestResult---" + erserverTool.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("createClassTest---" + ex.Message, true);
            }
        }
        /// <summary>
        /// 取消发布试卷状态
        /// </summary>
        private void CancelPublishClassTest()
        {
            try
            {
                // Sends a PUT to the unpublish endpoint with the select paper id as the last path
                // segment. A non-200 code or a transport error is only logged, and the caller goes
                // on to publish either way.
                string url = SystemConfigInfo.s_server + SysInfoData.s_unpublished_ClassTest + "/" + m_classTestSelectId;
                HttpParamsModel erserverTool = new HttpParamsModel
                {
                    Url = url,///接口地址
                    Outtimer = 15000,//通讯等待时间
                    Method = "PUT"//PUT方法
                };
                string result = WebUtil.HttpWebRequestAPI(erserverTool);
                if (erserverTool.Errormsg.Trim().Equals(""))///请求成功
                {
                    //解析接口返回的数据result
                    JToken json = (JToken)JsonConvert.DeserializeObject(result);
                    if (json["code"].ToString() != "200")///状态码不等于200，说明通讯异常
                    {
                        InfoLog.write("select_HideWindow" + result, true);
                        return;
                    }
                }
                else///请求不成功
                {
                    InfoLog.write("queryStudentClassATestResult---" + erserverTool.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PublishclassTest---" + ex.Message, true);
            }

        }

        /// <summary>
        /// 调用平台接口发布试卷
        /// </summary>
        private bool PublishClassTest()
        {
            // Returns true only when the request had no transport error and the server code is
            // "200". Every other path, including exceptions, returns false. The body names the
            // select paper plus one details entry whose shape depends on m_sendType.
            bool published = false;
            try
            {
                string url = SystemConfigInfo.s_server + SysInfoData.s_publish_ClassTest;
                HttpParamsModel erserverTool = new HttpParamsModel
                {
                    Url = url,///接口地址
                    Method = "POST",
                };

                JObject reqBody_json = new JObject(); //POST请求参数

                reqBody_json["classTestId"] = this.m_classTestSelectId; ///试题Id

                // Whole class: the details entry is stamped with now and with 45 minutes later, so
                // 10:00 gives an end of 10:45. Its objType object lists the current class with
                // accessType 1.
                if (m_sendType == 0)
                {
                    //发送对象信息列表
                    JArray details = new JArray();
                    //json 1 具体的考试信息
                    JObject detail_json = new JObject();
                    detail_json["dateTime"] = DateTime.Now.ToString("yyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                    detail_json["isTimeout"] = 1;
                    detail_json["endDateTime"] = DateTime.Now.AddMinutes(45).ToString("yyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                    detail_json["result"] = 0;
                    detail_json["bureauId"] = UserInfo.s_bureau_id;
                    detail_json["schoolName"] = UserInfo.s_school_name;

                    //json 2 具体的发送对象信息列表
                    JObject json_sets = new JObject();

                    json_sets["objType"] = 12; //【全班】类型
                    JArray classararr = new JArray();
                    JObject class_json = new JObject();
                    class_json["classId"] = SysInfoData.m_staticsysinfodata.m_currentclassid;
                    class_json["className"] = SysInfoData.m_staticsysinfodata.m_currentclassname;
                    class_json["accessType"] = 1;
                    classararr.Add(class_json);
                    json_sets["classs"] = classararr;

                    ///end
                    //加入json 2中
                    detail_json["objType"] = json_sets;
                    //具体json 1 加入到列表中
                    details.Add(detail_json);

                    reqBody_json["details"] = details;

                }
                else if (m_sendType == 1)
                {
                    // Group: the class id and name sit on the entry itself, and objType lists each
                    // selected group id with the name looked up for it. m_GroupIds must not be
                    // null here.
                    JArray details = new JArray();
                    JObject detail_json = new JObject();
                    detail_json["dateTime"] = DateTime.Now.ToString("yyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                    detail_json["isTimeout"] = 1;
                    detail_json["endDateTime"] = DateTime.Now.AddMinutes(45).ToString("yyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                    detail_json["result"] = 0;
                    detail_json["bureauId"] = UserInfo.s_bureau_id;
                    detail_json["schoolName"] = UserInfo.s_school_name;
                    detail_json["classId"] = SysInfoData.m_staticsysinfodata.m_currentclassid;
                    detail_json["className"] = SysInfoData.m_staticsysinfodata.m_currentclassname;

                    JObject json_sets = new JObject();
                    json_sets["objType"] = 2; //【分组】类型
                    JArray groupsjarr = new JArray(); ///日志里所有分组
                    foreach (String id in this.m_GroupIds)
                    {
                        JObject group_json = new JObject();
                        group_json["groupid"] = id;
                        group_json["groupname"] = StaticFunctionHelper.GetGroupNameByGroupId(id);
                        groupsjarr.Add(group_json);
                    }
                    json_sets["groups"] = groupsjarr;

                    detail_json["objType"] = json_sets;
                    details.Add(detail_json);
                    reqBody_json["details"] = details;
                }
                else if (m_sendType == 2)
                {
                    // Single send depends on ClassType. Type 0 lists the students directly under
                    // objType with their Person_ID and name, and skips the list when it is null.
                    // Any other ClassType besides 0 and 1 adds no details at all.
                    if (SysInfoData.m_staticsysinfodata.m_ClassType == 0)   ///行政班
                    {
                        JArray details = new JArray();
                        JObject detail_json = new JObject();
                        detail_json["dateTime"] = DateTime.Now.ToString("yyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                        detail_json["isTimeout"] = 1;
                        detail_json["endDateTime"] = DateTime.Now.AddMinutes(45).ToString("yyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                        detail_json["result"] = 0;
                        detail_json["bureauId"] = UserInfo.s_bureau_id;
                        detail_json["schoolName"] = UserInfo.s_school_name;
                        detail_json["classId"] = SysInfoData.m_staticsysinfodata.m_currentclassid;
                        detail_json["className"] = SysInfoData.m_staticsysinfodata.m_currentclassname;

                        JObject json_sets = new JObject();
                        json_sets["objType"] = 3; //【单发】类型
                        JArray singleSendarr = new JArray(); ///单发的所有学生

                        if (this.m_SingleSendArr != null)
                        {
                            foreach (StudentInfo stu in m_SingleSendArr)
                            {
                                JObject stu_json = new JObject();
                                stu_json["stuId"] = stu.Person_ID;
                                stu_json["stuName"] = stu.Student_Name;
                                singleSendarr.Add(stu_json);
                            }
                        }

                        json_sets["stu"] = singleSendarr;

                        detail_json["objType"] = json_sets;
                        details.Add(detail_json);
                        reqBody_json["details"] = details;
                    }
                    else if (SysInfoData.m_staticsysinfodata.m_ClassType == 1)   ///教学班
                    {
                        // Type 1 sends a whole-class objType with accessType 2 and places the
                        // chosen students under that class entry. The student list is read without
                        // a null check here, so it must exist.
                        JArray details = new JArray();
                        JObject detail_json = new JObject();
                        detail_json["dateTime"] = DateTime.Now.ToString("yyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                        detail_json["isTimeout"] = 1;
                        detail_json["endDateTime"] = DateTime.Now.AddMinutes(45).ToString("yyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                        detail_json["result"] = 0;
                        detail_json["bureauId"] = UserInfo.s_bureau_id;
                        detail_json["schoolName"] = UserInfo.s_school_name;

                        JObject json_sets = new JObject();

                        json_sets["objType"] = 12; //【全班】类型

                        JArray classararr = new JArray();
                        JObject class_json = new JObject();
                        class_json["classId"] = SysInfoData.m_staticsysinfodata.m_currentclassid;
                        class_json["className"] = SysInfoData.m_staticsysinfodata.m_currentclassname;
                        class_json["accessType"] = 2;
                        classararr.Add(class_json);
                        json_sets["classs"] = classararr;

                        JArray singleSendarr = new JArray(); ///单发的所有学生
                        foreach (StudentInfo stu in m_SingleSendArr)
                        {
                            JObject stu_json = new JObject();
                            stu_json["stuId"] = stu.Person_ID;
                            stu_json["stuName"] = stu.Student_Name;
                            singleSendarr.Add(stu_json);
                        }
                        class_json["stu"] = singleSendarr;

                        detail_json["objType"] = json_sets;
                        details.Add(detail_json);
                        reqBody_json["details"] = details;
                    }

                }
                // The body is attached only after the branch. An m_sendType other than 0, 1 or 2
                // sends just classTestId with no details.
                erserverTool.Content = reqBody_json.ToString();

                string result = WebUtil.HttpWebRequestAPI(erserverTool);

                if (erserverTool.Errormsg.Trim().Equals(""))///请求成功
                {
                    //解析接口返回的数据result
                    JToken json = (JToken)JsonConvert.DeserializeObject(result);
                    if (json["code"].ToString() != "200")///状态码不等于200，说明通讯异常
                    {
                        published = false;
                        InfoLog.write("queryStudentClassATestResult 接口错误：===》" + result, true);
                    }
                    else
                    {
                        published = true;
                    }
                }
                else///请求不成功
                {
                    published = false;
                    InfoLog.write("queryStudentClassATestResult---" + erserverTool.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                published = false;
                InfoLog.write("PublishclassTest---" + ex.Message, true);
            }
            return published;
        }
        /// <summary>
        /// 重启
        /// </summary>
        private void OnClick_Resetbtn(object sender, EventArgs e)
        {
            // Restart path. It releases CurrntFun if this function holds it and restores the
            // start, group and single buttons. It then closes the question on all three topics and
            // reloads m_showPage; retained messages are cleared both before and after the close
            // messages.
            try
            {
                //清理互动状态

                if(CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == SysInfoData.function_SelectQuestion)
                {
                    CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";     ///设置当前状态到主窗体
                }

                MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                m_startbtn.Visible = true;
                m_groupsendbtn.Visible = true;
                m_SingleSendBtn.Visible = true;
                m_closeansbtn.Visible = false;
                m_resetbtn.Visible = false;
                m_ContinueSelectQuestion.Visible = false;

                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_staticsysinfodata.m_currentclassid, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_currenttearchid, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_ContralControlRedrect + SysInfoData.m_staticsysinfodata.m_currentclassid, JsonTool.m_staticjsontool.SendCloseQuestionRequire());

                MQTTTool.m_staticmqtttool.ClearRestoreMessage();

                // strURL is set to the page first so that a rebuilt browser control opens it too.
                // The wait window appears after navigation starts and is hidden by the
                // loading-state handler.
                strURL = m_showPage;
                ResetCEF(strURL);
                ShowWaitWindow();
            }
            catch (Exception ex)
            {
                InfoLog.write("ClassSelectTestMainForm_Resetbtn" + ex.Message, true);
            }
        }
        public void ShowWaitWindow()
        {
            this.Invoke(new System.Threading.ThreadStart(() => {
                // The WPF main window is passed as the wait window's owner. Invoke lets this
                // method be called from any thread.
                StaticFunctionHelper.ShowWaitWindow((System.Windows.Window)CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow);

            }));
        }
        /// <summary>
        /// 结束按钮点击
        /// </summary>
        public void OnClick_Closeansbtn(object sender, EventArgs e)
        {
            try
            {
                // The button is disabled only while the worker thread is created and started; it
                // comes back on at once because CollectPapers runs asynchronously. Collection
                // happens only when m_subject is 3, the value it starts with and that ResetData
                // restores.
                m_closeansbtn.Enabled = false;
                m_titleblock.Text = m_title;
              
                if (this.m_subject == 3)///文理学科
                {
                    try
                    {
                        System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(CollectPapers));
                        t.Start();
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("OnClick_closeansbtn" + ex.Message, true);
                    }
                }
                m_closeansbtn.Enabled = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_closeansbtn" + ex.Message, true);
            }
        }
        #endregion
        #region 全局功能函数
        /// <summary>
        /// 重新展示
        /// </summary>
        internal void ReShow()
        {
            try
            {
                // Resets answer state, shows and activates the form, and then clears CurrntFun
                // unconditionally. The exit paths, by contrast, clear it only when it names this
                // function.
                this.SetData();
                this.Visible = true;
                this.Activate();

                CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";     ///设置当前状态到主窗体

            }
            catch(Exception ex)
            {
                InfoLog.write("ClassSelectTestMainForm_ReShow" + ex.Message, true);
            }
        }
        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData()
        {
            try
            {
                // Runs on the form's thread and only when m_subject is 3. Start is shown and
                // enabled and close hidden; the question, answer, upload and student lists are
                // emptied, and the class name is copied from the current session.
                // m_IsAfterFirstUpoladAnswers goes back to false until the next collection.
                this.Invoke(new Action(() =>
                {
                    ///规范化状态调用
                    if (m_subject == 3)///文理学科
                    {
                        m_startbtn.Visible = true;
                        m_closeansbtn.Visible = false;
                        this.m_subpiclist.Clear();
                        m_classAnswerInfo.CorrectAns.Clear();
                        stu_answer_json_jarray.Clear();
                        m_IsAfterFirstUpoladAnswers = false;
                        TopUploadsList.Clear();   ///清除置顶答案信息列表,用于区分答案判定正误  
                        m_classAnswerInfo.CorrectAns.Clear();
                        m_classAnswerInfo.Stu_List.Clear();
                        m_classAnswerInfo.QuestionDataList.Clear();
                        m_classAnswerInfo.Class_Name = SysInfoData.m_staticsysinfodata.m_currentclassname;
                        this.m_startbtn.Enabled = true;
                    }
                }));
            }
            catch (Exception ex)
            {
                m_startbtn.Enabled = true;
                InfoLog.write("ClassSelectTestMainForm_SetData--"+ ex.Message, true);
            }
        }
        #endregion
        #region 文理学科
        /// <summary>
        /// 结束收卷
        /// </summary>
        public void CollectPapers()
        {
            // Runs on the worker thread started by OnClick_Closeansbtn. The same end message goes
            // to the class, teacher and control topics, followed by the end-of-test broadcast. The
            // wait window is then shown through Invoke.
            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_staticsysinfodata.m_currentclassid, JsonTool.m_staticjsontool.SendHeroListInfos(null, 6, ""));
            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_information + SysInfoData.m_currenttearchid, JsonTool.m_staticjsontool.SendHeroListInfos(null, 6, ""));
            MQTTTool.m_staticmqtttool.SendMsgToTopic(SysInfoData.t_ContralControlRedrect + SysInfoData.m_staticsysinfodata.m_currentclassid, JsonTool.m_staticjsontool.SendHeroListInfos(null, 6, ""));

            CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendEndClassTest(); /// 发送结束考试广播

            this.Invoke(new System.Threading.ThreadStart(() => {
                StaticFunctionHelper.ShowWaitWindow((System.Windows.Window)CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow);

            }));

            // Loops until TickCount has moved at least 5000 ms past the start, so a start of
            // 100000 leaves the loop at 105000 or later. This keeps the worker thread, not the UI
            // thread, occupied. Only after the wait is the first upload after closing flagged and
            // the statistics page loaded.
            int tickCount = System.Environment.TickCount;
            do
            {
            } while (Math.Abs(System.Environment.TickCount - tickCount) < 5000);

            m_IsAfterFirstUpoladAnswers = true;

            this.Invoke(new System.Threading.ThreadStart(() =>
            {
                ShowStatisticalPage();
                StaticFunctionHelper.HideWaitWindow();
            }));
        }   

        /// <summary>
        ///  显示统计页面
        /// </summary>
        private void ShowStatisticalPage()
        {
            // Switches to the result state, where continue is shown and restart appears only for
            // the class-test function. The browser then opens m_statisticalPageURL, which
            // OnClick_Determinebtn built and CopyClassTest may have updated.
            m_startbtn.Visible = false;
            m_closeansbtn.Visible = false;
            m_ContinueSelectQuestion.Visible = true;

            if(m_function_type == SysInfoData.function_ClassTest)
            {
                m_resetbtn.Visible = true;                  ///  当前状态（考试），重启按钮可见
            }
            else if(m_function_type == SysInfoData.function_SelectQuestion)
            {
                m_resetbtn.Visible = false;                 ///当前状态（选择提问），重启按钮不可见
            }

            strURL = m_statisticalPageURL;
            ResetCEF(m_statisticalPageURL);///添加增加第二版统分页面的地址
        }
        #endregion

        /// <summary>
        /// 文理科结束所有子题集中处理
        /// </summary>
        public void EndAllQuestion_ClassTest()
        {
            try
            {
                this.Invoke(new Action(() =>
                {
                    // If any function holds the main window, not only this one, the full exit path
                    // runs with its close messages and disposal. Afterwards the title takes the
                    // form's Text and the form is hidden.
                    if (CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun != "")
                    {
                        pictureBox1_Click(null, null);
                    }
                    this.m_titleblock.Text = this.Text;
                    this.Visible = false;
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("EndAllQuestion_ClassTest---" + ex.Message, true);
            }
        }

        /// <summary>
        /// DS_3058 修复快捷键启动问题
        /// </summary>
        public void StartClassTest()
        {
            // Shortcut start. A null sender and e keep the current m_sendType, and with m_flag
            // false the call only asks the page for its element; the page's callback then performs
            // the start.
            this.OnClick_Determinebtn(null, null);
        }

        /// <summary>
        /// DS_3058 修复快捷键结束问题
        /// </summary>
        public void EndClassTest()
        {
            // Shortcut end goes through the restart path, not through paper collection.
            this.OnClick_Resetbtn(null, null);
        }


        /// <summary>
        /// 20210127
        /// 继续提问调用函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onClick_ContinueSelectQuestion(object sender, EventArgs e)
        {
            // Continue works by restarting: the question is closed on all topics and the paper
            // page reloads.
            OnClick_Resetbtn(null, null);
        }

        /// <summary>
        /// DS_3081 20211117 单个发送按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onClick_SingleSendBtn(object sender, EventArgs e)
        {
            try
            {
                //给窗口赋值句柄
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SelectStudentHandler -= M_SingleSendWindow_SelectStudentHandler;
                // Same remove-then-add pattern as group send, so the shared single-send window
                // holds one subscription of each handler.
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SelectStudentHandler += M_SingleSendWindow_SelectStudentHandler;
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SingleSendWindowCloseHandler -= M_SingleSendWindow_SingleSendWindowCloseHandler;
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SingleSendWindowCloseHandler += M_SingleSendWindow_SingleSendWindowCloseHandler;
                //窗口赋值数据
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SetData();
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.Topmost = true;
                //显示窗口
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.ShowDialog();
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.Topmost = false;
            }
            catch (Exception ex)
            {

                InfoLog.write("onClick_SingleSendBtn----" + ex.Message, true);
            }
        }


        /// <summary>
        ///[单发窗口返回信息接收]
        /// </summary>
        /// <param name="stulist"></param>
        private void M_SingleSendWindow_SelectStudentHandler(List<StudentInfo> stulist)
        {
            try
            {
                // Selecting students switches to single send and replaces the previous selection
                // instead of extending it. The items are copied into the form's own list, so
                // adding or removing items in the caller's list later does not change it.
                m_sendType = 2;
                if (m_SingleSendArr == null)
                {
                    m_SingleSendArr = new List<StudentInfo>();
                }
                else
                {
                    m_SingleSendArr.Clear();
                }
                //返回数据存储
                foreach (StudentInfo stu in stulist)
                {
                    m_SingleSendArr.Add(stu);
                }
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SelectStudentHandler -= M_SingleSendWindow_SelectStudentHandler;
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SingleSendWindowCloseHandler -= M_SingleSendWindow_SingleSendWindowCloseHandler;
                // As with group send, this first call only asks the page for its element. The
                // callback then re-enters with m_sendType 2 and the stored students.
                OnClick_Determinebtn(new object(), null);///入口调用
                
            }
            catch (Exception ex)
            {

                InfoLog.write("M_SingleSendWindow_SelectStudentHandler----" + ex.Message, true);
            }
        }

        /// <summary>
        /// [单发窗口关闭接收]
        /// </summary>
        private void M_SingleSendWindow_SingleSendWindowCloseHandler()
        {
            try
            {
                // Closing without a choice only detaches both handlers; the send type and the
                // student list stay as they were.
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SelectStudentHandler -= M_SingleSendWindow_SelectStudentHandler;
                CommonTools.ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SingleSendWindowCloseHandler -= M_SingleSendWindow_SingleSendWindowCloseHandler;
            }
            catch (Exception ex)
            {

                InfoLog.write("M_SingleSendWindow_SelectStudentHandler----" + ex.Message, true);
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal: the component container is disposed only when managed
            // disposal is requested and the container exists, then the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码
        /// <summary>
        /// Builds the designer layout. The browser panel fills the top and holds a hidden m_listbox
        /// with three answer-mode buttons tagged "0", "1" and "2". The bottom bar carries
        /// right-docked buttons, and only Exit starts visible. m_titleblock and pictureBox1 come
        /// from BaseForm and are only positioned and wired here. Clicks are routed to the start,
        /// group, single, close, restart, continue and exit handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassSelectTestMainForm));
            this.panel_broswer = new System.Windows.Forms.Panel();
            this.m_listbox = new System.Windows.Forms.Panel();
            this.m_randans = new System.Windows.Forms.Button();
            this.m_robans = new System.Windows.Forms.Button();
            this.m_comans = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_ContinueSelectQuestion = new System.Windows.Forms.Button();
            this.m_staticbtn = new System.Windows.Forms.Button();
            this.m_resetbtn = new System.Windows.Forms.Button();
            this.m_closeansbtn = new System.Windows.Forms.Button();
            this.m_SingleSendBtn = new System.Windows.Forms.Button();
            this.m_groupsendbtn = new System.Windows.Forms.Button();
            this.m_startbtn = new System.Windows.Forms.Button();
            this.m_endbtn1 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel_broswer.SuspendLayout();
            this.m_listbox.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_titleblock
            // 
            this.m_titleblock.Location = new System.Drawing.Point(7, 6);
            this.m_titleblock.Text = SysInfoData.function_SelectQuestion;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(772, 3);
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // panel_broswer
            // 
            this.panel_broswer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_broswer.BackColor = System.Drawing.SystemColors.Control;
            this.panel_broswer.Controls.Add(this.m_listbox);
            this.panel_broswer.Location = new System.Drawing.Point(1, 32);
            this.panel_broswer.Name = "panel_broswer";
            this.panel_broswer.Size = new System.Drawing.Size(798, 522);
            this.panel_broswer.TabIndex = 4;
            // 
            // m_listbox
            // 
            this.m_listbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_listbox.Controls.Add(this.m_randans);
            this.m_listbox.Controls.Add(this.m_robans);
            this.m_listbox.Controls.Add(this.m_comans);
            this.m_listbox.Location = new System.Drawing.Point(3, 479);
            this.m_listbox.Name = "m_listbox";
            this.m_listbox.Size = new System.Drawing.Size(382, 38);
            this.m_listbox.TabIndex = 4;
            this.m_listbox.Visible = false;
            // 
            // m_randans
            // 
            this.m_randans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_randans.BackColor = System.Drawing.SystemColors.Control;
            this.m_randans.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_randans.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_randans.Location = new System.Drawing.Point(170, 5);
            this.m_randans.Margin = new System.Windows.Forms.Padding(0);
            this.m_randans.Name = "m_randans";
            this.m_randans.Size = new System.Drawing.Size(75, 30);
            this.m_randans.TabIndex = 4;
            this.m_randans.Tag = "2";
            this.m_randans.Text = "随机";
            this.m_randans.UseVisualStyleBackColor = false;
            this.m_randans.Visible = false;
            // 
            // m_robans
            // 
            this.m_robans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_robans.BackColor = System.Drawing.SystemColors.Control;
            this.m_robans.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_robans.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_robans.Location = new System.Drawing.Point(93, 5);
            this.m_robans.Margin = new System.Windows.Forms.Padding(0);
            this.m_robans.Name = "m_robans";
            this.m_robans.Size = new System.Drawing.Size(75, 30);
            this.m_robans.TabIndex = 5;
            this.m_robans.Tag = "1";
            this.m_robans.Text = "抢答";
            this.m_robans.UseVisualStyleBackColor = false;
            this.m_robans.Visible = false;
            // 
            // m_comans
            // 
            this.m_comans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_comans.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_comans.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_comans.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_comans.Location = new System.Drawing.Point(16, 5);
            this.m_comans.Margin = new System.Windows.Forms.Padding(0);
            this.m_comans.Name = "m_comans";
            this.m_comans.Size = new System.Drawing.Size(75, 30);
            this.m_comans.TabIndex = 6;
            this.m_comans.Tag = "0";
            this.m_comans.Text = "答题";
            this.m_comans.UseVisualStyleBackColor = false;
            this.m_comans.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.m_ContinueSelectQuestion);
            this.panel2.Controls.Add(this.m_staticbtn);
            this.panel2.Controls.Add(this.m_resetbtn);
            this.panel2.Controls.Add(this.m_closeansbtn);
            this.panel2.Controls.Add(this.m_SingleSendBtn);
            this.panel2.Controls.Add(this.m_groupsendbtn);
            this.panel2.Controls.Add(this.m_startbtn);
            this.panel2.Controls.Add(this.m_endbtn1);
            this.panel2.Location = new System.Drawing.Point(120, 7);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(613, 30);
            this.panel2.TabIndex = 5;
            // 
            // m_ContinueSelectQuestion
            // 
            this.m_ContinueSelectQuestion.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_ContinueSelectQuestion.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_ContinueSelectQuestion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_ContinueSelectQuestion.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_ContinueSelectQuestion.Location = new System.Drawing.Point(13, 0);
            this.m_ContinueSelectQuestion.Margin = new System.Windows.Forms.Padding(0);
            this.m_ContinueSelectQuestion.Name = "m_ContinueSelectQuestion";
            this.m_ContinueSelectQuestion.Size = new System.Drawing.Size(75, 30);
            this.m_ContinueSelectQuestion.TabIndex = 3;
            this.m_ContinueSelectQuestion.Text = "继续提问";
            this.m_ContinueSelectQuestion.UseVisualStyleBackColor = false;
            this.m_ContinueSelectQuestion.Visible = false;
            this.m_ContinueSelectQuestion.Click += new System.EventHandler(this.onClick_ContinueSelectQuestion);
            // 
            // m_staticbtn
            // 
            this.m_staticbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_staticbtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_staticbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_staticbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_staticbtn.Location = new System.Drawing.Point(88, 0);
            this.m_staticbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_staticbtn.Name = "m_staticbtn";
            this.m_staticbtn.Size = new System.Drawing.Size(75, 30);
            this.m_staticbtn.TabIndex = 3;
            this.m_staticbtn.Text = "统计";
            this.m_staticbtn.UseVisualStyleBackColor = false;
            this.m_staticbtn.Visible = false;
            // 
            // m_resetbtn
            // 
            this.m_resetbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_resetbtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_resetbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_resetbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_resetbtn.Location = new System.Drawing.Point(163, 0);
            this.m_resetbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_resetbtn.Name = "m_resetbtn";
            this.m_resetbtn.Size = new System.Drawing.Size(75, 30);
            this.m_resetbtn.TabIndex = 2;
            this.m_resetbtn.Text = "重启";
            this.m_resetbtn.UseVisualStyleBackColor = false;
            this.m_resetbtn.Visible = false;
            this.m_resetbtn.Click += new System.EventHandler(this.OnClick_Resetbtn);
            // 
            // m_closeansbtn
            // 
            this.m_closeansbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_closeansbtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_closeansbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_closeansbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_closeansbtn.Location = new System.Drawing.Point(238, 0);
            this.m_closeansbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_closeansbtn.Name = "m_closeansbtn";
            this.m_closeansbtn.Size = new System.Drawing.Size(75, 30);
            this.m_closeansbtn.TabIndex = 1;
            this.m_closeansbtn.Text = "结束";
            this.m_closeansbtn.UseVisualStyleBackColor = false;
            this.m_closeansbtn.Visible = false;
            this.m_closeansbtn.Click += new System.EventHandler(this.OnClick_Closeansbtn);
            // 
            // m_SingleSendBtn
            // 
            this.m_SingleSendBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_SingleSendBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_SingleSendBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_SingleSendBtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_SingleSendBtn.Location = new System.Drawing.Point(313, 0);
            this.m_SingleSendBtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_SingleSendBtn.Name = "m_SingleSendBtn";
            this.m_SingleSendBtn.Size = new System.Drawing.Size(75, 30);
            this.m_SingleSendBtn.TabIndex = 0;
            this.m_SingleSendBtn.Text = "单个发送";
            this.m_SingleSendBtn.UseVisualStyleBackColor = false;
            this.m_SingleSendBtn.Visible = false;
            this.m_SingleSendBtn.Click += new System.EventHandler(this.onClick_SingleSendBtn);
            // 
            // m_groupsendbtn
            // 
            this.m_groupsendbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_groupsendbtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_groupsendbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_groupsendbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_groupsendbtn.Location = new System.Drawing.Point(388, 0);
            this.m_groupsendbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_groupsendbtn.Name = "m_groupsendbtn";
            this.m_groupsendbtn.Size = new System.Drawing.Size(75, 30);
            this.m_groupsendbtn.TabIndex = 0;
            this.m_groupsendbtn.Text = "分组发送";
            this.m_groupsendbtn.UseVisualStyleBackColor = false;
            this.m_groupsendbtn.Visible = false;
            this.m_groupsendbtn.Click += new System.EventHandler(this.OnClick_GroupSendBtn);
            // 
            // m_startbtn
            // 
            this.m_startbtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_startbtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_startbtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_startbtn.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_startbtn.Location = new System.Drawing.Point(463, 0);
            this.m_startbtn.Margin = new System.Windows.Forms.Padding(0);
            this.m_startbtn.Name = "m_startbtn";
            this.m_startbtn.Size = new System.Drawing.Size(75, 30);
            this.m_startbtn.TabIndex = 0;
            this.m_startbtn.Text = "开始";
            this.m_startbtn.UseVisualStyleBackColor = false;
            this.m_startbtn.Visible = false;
            this.m_startbtn.Click += new System.EventHandler(this.OnClick_Determinebtn);
            // 
            // m_endbtn1
            // 
            this.m_endbtn1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(168)))), ((int)(((byte)(250)))));
            this.m_endbtn1.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_endbtn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_endbtn1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_endbtn1.Location = new System.Drawing.Point(538, 0);
            this.m_endbtn1.Margin = new System.Windows.Forms.Padding(0);
            this.m_endbtn1.Name = "m_endbtn1";
            this.m_endbtn1.Size = new System.Drawing.Size(75, 30);
            this.m_endbtn1.TabIndex = 0;
            this.m_endbtn1.Text = "退出";
            this.m_endbtn1.UseVisualStyleBackColor = false;
            this.m_endbtn1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Location = new System.Drawing.Point(1, 555);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(798, 44);
            this.panel1.TabIndex = 5;
            // 
            // ClassSelectTestMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel_broswer);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ClassSelectTestMainForm";
            this.Text = "";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Controls.SetChildIndex(this.m_titleblock, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.panel_broswer, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel_broswer.ResumeLayout(false);
            this.m_listbox.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
