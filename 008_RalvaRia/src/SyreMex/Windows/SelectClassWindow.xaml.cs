/*
 * Lets a teacher pick one of their classes, or no class at all, and then starts a teaching session
 * for that choice. Class lists come from the server. The teacher's own classes are fetched on a
 * worker thread when the window loads, when the my-class button is pressed or on retry. All
 * classes are fetched per teaching stage, using stage ids that GetUserInfo gathers after the first
 * render. Confirming calls HaveClass, which sets the classroom mode flags, loads the student list,
 * fills the shared SysInfoData and DsUseParam state and starts the handwriting board tool, then
 * hands the server start request to StartClass on a background thread. StartClass marshals its
 * result back to the UI thread, where it either rolls the class state back or hides the window
 * with Sure set to true. The close, confirm and set-class paths hide the window instead of closing
 * it, so cached class data survives until Window_Closed runs.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.ServerInterface;
using ObviBex;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// SelectClassWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectClassWindow : Window
    {
        /// <summary>
        /// Backing field for Sure. StartClass sets it true after a successful start, while the
        /// close button, the set-class button and a failed start set it false, so once the window
        /// hides it tells whether a session started.
        /// </summary>
        bool m_bSure;
        /// <summary>Set when the teacher left the picker to sign in again (the cloud picker has no such button, so it stays false).</summary>
        public bool m_bSwitchLogin = false;
        public bool Sure { get { return m_bSure; } set { m_bSure = value; } }
        /// <summary>
        /// Distinct stage ids, filled by GetUserInfo on a worker thread. GetAllClassinfo sends one
        /// class request per entry, so while the list is still empty it sends nothing and the list
        /// box is left empty.
        /// </summary>
        private List<string> m_stageidlist;
        /// <summary>
        /// Holds "myclass" or "allclass". It is set by ChangeButtonCondition and Window_Loaded, and
        /// OnClick_ReTry uses it to decide which list to reload.
        /// </summary>
        private string m_current_selectclass;
        /// <summary>
        /// Set only on the UI thread. It is cleared on the UI thread, except in StartClass's catch,
        /// which runs on the worker thread.
        /// </summary>
        bool m_bisAskStartClass = false;
        public double _width;
        public double _height;
        /// <summary>
        /// The window starts in my-class mode with an empty stage list.
        /// </summary>
        public SelectClassWindow()
        {
            m_stageidlist = new List<string>();
            m_current_selectclass = "myclass";
            InitializeComponent();
        }
        #region 窗体控件
        /// <summary>
        /// Closing hides the window with Sure false instead of closing it, so Window_Closed does
        /// not run and the class dictionary cached in UserInfo survives.
        /// </summary>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Sure = false;
                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("教学班级设置关闭错误:" + ex.Message, true);
            }
        }
        /// <summary>
        /// A class must be selected. With no selection, an alert is shown and the handler returns
        /// without touching any state.
        /// </summary>
        private void OnClick_Determinebtn(object sender, RoutedEventArgs e)
        {
            //判断有没有选班级
            if (m_listbox.SelectedIndex == -1)
            {
                DsAlertWindow m_bDsAlertWindow = new DsAlertWindow("课堂教学提示", "请选择班级！", "确定");
                m_bDsAlertWindow.ShowDialog();
                return;
            }
            // The course window is refreshed only when s_bUseForm is off, and it happens
            // synchronously on the UI thread before HaveClass runs.
            if (!SystemConfigInfo.s_bUseForm)
            {
                // 加载教学计划
                ManageWindows.m_staticmanagewindows.m_CourseWindow.FlashAll();
            }
            InfoLog.write("设置教学班级：确定", true);
            //开始上课
            this.HaveClass(true);
        }
        /// <summary>
        /// Starts a session with no class. No list selection is needed, because HaveClass(false)
        /// never reads m_listbox.
        /// </summary>
        private void OnClick_NullClassBtn(object sender, RoutedEventArgs e)
        {
            this.HaveClass(false);
        }
        /// <summary>
        /// Runs on the UI thread. It resolves the classroom mode, fills SysInfoData and DsUseParam
        /// with the chosen class and its students, starts the handwriting board tool where needed,
        /// then hands the server request to StartClass. If that start fails, StartClass resets only
        /// the class name, the class ids and the DsUseParam ids; the classroom flags and
        /// m_allstulist keep the values written here.
        /// </summary>
        private void HaveClass(bool ishaveclass)
        {
            try
            {
                // This guard stops a second start request while one is already running. It is
                // cleared inside StartClass's UI callback, on both the failure path and the
                // success path, and when HaveClass or StartClass throws.
                if (m_bisAskStartClass == true)
                {
                    return;
                }
                m_bisAskStartClass = true;
                // The user id is written here and again after the mode logic. Because every new
                // attempt rewrites it, it is restored after a failed start has set it to "0".
                ObviBex.DsUseParam.m_staticuseparam.m_userid = UserInfo.s_person_id;
                ObviBex.DsUseParam.m_staticuseparam.m_teacheruser = UserInfo.s_login_name;
                string ClassID = "";
                List<StudentInfo> m_currentstulist = new List<StudentInfo>();

                // The mode flags come from the teaching type. Default reads the two option
                // controls, then overrides them when robot pen or Yunketang is the only capability
                // enabled. Example: robot pen on, with interaction and Yunketang off, gives pen
                // true and cloud false whatever the controls show.
                if (StaticVariableEnum.m_TeachingType == TeachingType.Default)
                {
                    SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = this.RobotPenClassRoom.IsChecked.Value;
                    SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = this.CloudClassRoom.IsChecked.Value;
                    if (SystemConfigInfo.s_bCanUseRobotPen
                       && !SystemConfigInfo.s_bUseInteraction
                       && !SystemConfigInfo.s_bCanUseYunketang)
                    {
                        SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = true;
                        SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = false;
                    }
                    else if (SystemConfigInfo.s_bCanUseYunketang
                        && !SystemConfigInfo.s_bCanUseRobotPen
                        && !SystemConfigInfo.s_bUseInteraction)
                    {
                        SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = true;
                        SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = false;
                    }
                }
                else if (StaticVariableEnum.m_TeachingType == TeachingType.DsPenPaperRoom)
                {
                    // Pen-and-paper rooms are always pen classrooms, wisdom rooms are neither, and
                    // cloud rooms are always cloud. Any other teaching type leaves both flags as
                    // the previous session left them.
                    SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = true;
                    SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = false;
                }
                else if (StaticVariableEnum.m_TeachingType == TeachingType.DsWisdomRoom)
                {
                    SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = false;
                    SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = false;
                }
                else if (StaticVariableEnum.m_TeachingType == TeachingType.DsCloudRoom)
                {
                    SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = true;
                    SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = false;
                }


                // Only the class path reads the selection. The cloud flag picks which student
                // endpoint is called, and either call blocks the UI thread until its HTTP request
                // returns.
                if (ishaveclass)
                {
                    ClassID = ((NewListBoxItem)m_listbox.SelectedItem).ClassID.ToString();
                    if (SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                    {
                        m_currentstulist = CloudClassGetStuList((NewListBoxItem)m_listbox.SelectedItem);
                    }
                    else
                    {
                        m_currentstulist = GetStuList((NewListBoxItem)m_listbox.SelectedItem);
                    }
                }
                //上课:有课，就上课；没课，就自由;教学模式：互动教学(有课，选择教学班级)，非互动教学（有课，隐藏整个界面；没课，隐藏主界面）
                if (ishaveclass)//设置上课的数据
                {
                    //设置教学班级          
                    SysInfoData.m_staticsysinfodata.m_currentclassname = ((NewListBoxItem)m_listbox.SelectedItem).ClassName;
                    // The id is stored as a string. Free mode uses "0", and StartClass checks for
                    // "0" when deciding whether to remember the class as the last one taught.
                    SysInfoData.m_staticsysinfodata.m_currentclassid = ((NewListBoxItem)m_listbox.SelectedItem).ClassID.ToString();
                    // The fetched list replaces the whole-class list even when the fetch failed
                    // and returned an empty list.
                    SysInfoData.m_staticsysinfodata.m_allstulist = m_currentstulist;
                    ManageWindows.m_staticmanagewindows.m_classmembershowwindow.SetAllStuData();
                    //群发推屏
                    ManageWindows.m_staticmanagewindows.m_PushScreenWindow.AddTeacherAndStudents();
                    //单发查看
                    ManageWindows.m_staticmanagewindows.m_SingleSendWindow.AddStudents();
                }
                else //设置下课的数据
                {
                    //设置教学班级          
                    SysInfoData.m_staticsysinfodata.m_currentclassname = "自由";
                    // Free mode leaves m_allstulist and the student windows unchanged.
                    SysInfoData.m_staticsysinfodata.m_currentclassid = "0";
                }
                //开启手写笔连接界面 
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom & ishaveclass)
                {
                    // A pen classroom with a real class starts and connects the board tool. The
                    // cloud check below runs the same pair of calls, so if both flags are set the
                    // pair runs twice.
                    HandWriteBoardTool.m_HandWriteBoardTool.StartHandWriteBoardTool(ishaveclass);
                    HandWriteBoardTool.m_HandWriteBoardTool.StartConnectServer();
                }
                //判断 是不是互动教学班级
                if (SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom & ishaveclass)
                {
                    HandWriteBoardTool.m_HandWriteBoardTool.StartHandWriteBoardTool(ishaveclass);
                    HandWriteBoardTool.m_HandWriteBoardTool.StartConnectServer();
                }
                // When neither classroom flag is set and interaction is disabled, cloud is forced
                // on and the tool is started, in free mode too. Wisdom rooms reach this branch
                // whenever interaction is off. Forcing cloud also makes the ClassID clearing below
                // apply.
                if (!SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom
                    && !SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom
                    && !SystemConfigInfo.s_bUseInteraction)
                {
                    SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = true;
                    HandWriteBoardTool.m_HandWriteBoardTool.StartHandWriteBoardTool(ishaveclass);
                    HandWriteBoardTool.m_HandWriteBoardTool.StartConnectServer();
                }
                //下课，关闭手写笔界面
                if (ishaveclass is false)
                {
                    // In free mode the tool is only started, never connected, and only when no
                    // interface exists yet and one of the classroom flags is set.
                    if (HandWriteBoardTool.m_HandWriteBoardTool.m_handWriteBoardUnifiedInterface == null)
                    {
                        if (SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom || SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                        {
                            HandWriteBoardTool.m_HandWriteBoardTool.StartHandWriteBoardTool(ishaveclass);
                        }
                    }
                }
                InfoLog.write("当前手写笔连接界面：" + HandWriteBoardTool.m_HandWriteBoardTool.m_handWriteBoardUnifiedInterface, true);
                // DsUseParam's class id mirrors SysInfoData: the selected id, or "0" in free mode.
                ObviBex.DsUseParam.m_staticuseparam.m_classid = SysInfoData.m_staticsysinfodata.m_currentclassid.ToString();
                ObviBex.DsUseParam.m_staticuseparam.m_userid = UserInfo.s_person_id;

                //处理上课接口，获取classkey
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    // Pen and cloud classrooms, including a cloud flag forced on above, send the
                    // start request with an empty class id. Only other classrooms send the
                    // selected id. Free mode always sends "", because ClassID keeps its initial
                    // value.
                    ClassID = "";
                }

                // A background thread does not keep the process alive at exit. The guard stays set
                // until StartClass clears it.
                Thread m_StartClassThread = new Thread(new ParameterizedThreadStart(StartClass))
                {
                    IsBackground = true
                };
                m_StartClassThread.Start(ClassID);


            }
            catch (Exception rr)
            {
                // Releasing the guard here lets another click try again.
                InfoLog.write("HaveClass Error" + rr.Message, true);
                m_bisAskStartClass = false;
            }
        }
        /// <summary>
        /// 开始上课
        /// </summary>
        private void StartClass(object str)
        {
            // Worker-thread half of the start. It makes the blocking IcomNetTool.StartClass call
            // with the id HaveClass passed, which may be empty. All UI and shared-state work then
            // happens inside Dispatcher.Invoke, which waits for the UI thread to finish the
            // callback.
            try
            {
                IcomNetTool.StartClass_Object StartClassObject = IcomNetTool.StartClass(str as string);

                this.Dispatcher.Invoke(delegate
                {
                    if (!StartClassObject.isSuccess)
                    {
                        // An empty or null error_msg is treated as the class already being taught,
                        // and the alert names the teacher and class from onTeaching_Teacher and
                        // onTeaching_Class. Any other message is shown as it is.
                        if (StartClassObject.error_msg == "" || StartClassObject.error_msg == null)
                        {
                            DsAlertWindow m_dsAlertWindow = new DsAlertWindow("课堂教学提示", StartClassObject.onTeaching_Teacher + "老师在" + StartClassObject.onTeaching_Class + "班正在上课", "确定");
                            m_dsAlertWindow.ShowDialog();

                        }
                        else
                        {
                            DsAlertWindow m_dsAlertWindow = new DsAlertWindow("课堂教学提示", StartClassObject.error_msg, "确定");
                            m_dsAlertWindow.ShowDialog();
                        }
                        // Rollback after any failure. Sure becomes false, the class name is
                        // cleared, the class ids and the DsUseParam user id become "0", and the
                        // guard is released. The window stays visible so another class can be
                        // picked.
                        this.Sure = false;
                        SysInfoData.m_staticsysinfodata.m_currentclassname = "";
                        SysInfoData.m_staticsysinfodata.m_currentclassid = "0";
                        DsUseParam.m_staticuseparam.m_classid = "0";
                        DsUseParam.m_staticuseparam.m_userid = "0";
                        this.m_bisAskStartClass = false;
                        return;
                    }
                    // On success the window hides first, then the session is recorded. Example:
                    // current id "1203" becomes m_lastclassid. Free mode's "0" keeps the previous
                    // last id, which is still saved again with the current pen flag.
                    this.Hide();
                    if (SysInfoData.m_staticsysinfodata.m_currentclassid != "0")
                    {
                        SysInfoData.m_staticsysinfodata.m_lastclassid = SysInfoData.m_staticsysinfodata.m_currentclassid.ToString();
                    }
                    ManageWindows.SaveTeachingClassID(SysInfoData.m_staticsysinfodata.m_lastclassid, SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom);
                    // Window_Loaded reads this flag next time to pre-check the pen option.
                    SysInfoData.m_staticsysinfodata.m_LastRobotPen = SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom;
                    this.Sure = true;
                    this.m_bisAskStartClass = false;
                });
            }
            catch (Exception rr)
            {

                // Reached on the worker thread when the network call or Invoke throws. Only the
                // guard is reset here, not the class state HaveClass wrote, and Sure keeps its
                // value.
                InfoLog.write("StartClass_ThreadEvent error:" + rr.Message + "\nStackTrace:" + rr.StackTrace, true);
                m_bisAskStartClass = false;
            }
        }
        /// <summary>
        /// 重启应用
        /// </summary>
        private void ResetData()
        {
            // Empties the class list box; any exception is only logged.
            try
            {
                m_listbox.Items.Clear();
            }
            catch (Exception ex)
            {
                InfoLog.write("ResetData error:" + ex.Message + "\nStackTrace:" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Fetches the class's students from the standard endpoint and returns them sorted by name.
        /// As side effects it replaces DsUseParam.m_allstulistname with one {login_name, name}
        /// object per user and clears the online list. Request, status and parsing failures are
        /// logged and return whatever was collected, often an empty list.
        /// </summary>
        private List<StudentInfo> GetStuList(NewListBoxItem newItem)
        {
            //获取当前班级的学生列表
            List<StudentInfo> currentstulist = new List<StudentInfo>();
            try
            {
                //获取当前班级ID对应的学生数据
                string url = SystemConfigInfo.s_server + SysInfoData.m_staticsysinfodata.m_allstuclasslist + "?class_id=" + newItem.ClassID + "&useframetype=1";
                HttpParamsModel hparam = new HttpParamsModel();
                hparam.Url = url;
                // An empty Errormsg after the request is the success signal; a non-empty one skips
                // parsing and is logged.
                string strres = WebUtil.HttpWebRequestAPI(hparam);
                if (hparam.Errormsg.Trim().Equals(""))
                {
                    JToken res = (JToken)JsonConvert.DeserializeObject(strres);
                    string status_code = res["status_code"].ToString();
                    // Only the exact, case-sensitive status "SERVER_ERR" counts as failure here.
                    // Any other status goes on to parse content.
                    if (status_code == "SERVER_ERR")
                    {
                        InfoLog.write("获取班级学生信息错误，原因" + status_code.ToString(), true);
                    }
                    else
                    {
                        // content is turned into text and parsed again, so it works whether the
                        // server sends an object or a JSON string. "users" must be an array.
                        JArray classarray = (JArray)JObject.Parse(res["content"].ToString())["users"];
                        // Clearing happens only after a good status, so after a failure the
                        // previous class's name list remains.
                        DsUseParam.m_staticuseparam.m_allstulistname.Clear();
                        foreach (JToken classinfo in classarray)
                        {
                            JObject jb = new JObject();
                            // Each of the six fields must be present. A missing one makes ToString
                            // throw, which ends the loop, and the students added so far are still
                            // sorted and returned.
                            string Name = classinfo["name"].ToString();
                            string Login_Name = classinfo["login_name"].ToString();
                            string Class_ID = classinfo["class_id"].ToString();
                            string Person_ID = classinfo["person_id"].ToString();
                            string Sex = classinfo["sex"].ToString();
                            string Mac = classinfo["mac"].ToString();
                            jb["login_name"] = classinfo["login_name"];
                            jb["name"] = classinfo["name"];
                            StudentInfo stuinfo0 = new StudentInfo { Class_ID = Class_ID, Person_ID = Person_ID, Student_Name = Name, Login_Name = Login_Name, Sex = Sex, Mac = Mac, Online = false };
                            // Contains uses StudentInfo's Equals, so a repeated user is dropped
                            // only if that type defines value equality. The name list below gets
                            // every user regardless.
                            if (!currentstulist.Contains(stuinfo0))
                            {
                                currentstulist.Add(stuinfo0);
                            }
                            DsUseParam.m_staticuseparam.m_allstulistname.Add(jb);


                        }
                    }
                }
                else
                {
                    InfoLog.write("获取教师的班级列表出错,原因" + hparam.Errormsg, true);
                }

            }
            catch (Exception e)
            {
                InfoLog.write("CloudClassGetStuList error" + e.Message, true);
            }

            //学生排序按名字
            currentstulist.Sort(delegate (StudentInfo s1, StudentInfo s2)
            {

                // Null names sort first, then the rest are ordered by string.Compare under the
                // current culture. Example: null, "Wang", "Li" sorts to null, "Li", "Wang".
                if (s1.Student_Name == null && s2.Student_Name == null) return 0;
                else if (s1.Student_Name == null) return -1;
                else if (s2.Student_Name == null) return 1;
                else return string.Compare(s1.Student_Name, s2.Student_Name);
            });
            //先全部设置为离线
            SysInfoData.m_staticsysinfodata.m_onlinestulist.Clear();
            // The online list is cleared on every call, whether the fetch succeeded or failed.
            return currentstulist;
        }
        /// <summary>
        /// Cloud-classroom twin of GetStuList, with the same return value and side effects. The
        /// differences: the URL has no useframetype, the array is named "stu_list", and success
        /// requires the status "success" in any letter case.
        /// </summary>
        private List<StudentInfo> CloudClassGetStuList(NewListBoxItem newItem)
        {
            //获取当前班级的学生列表
            List<StudentInfo> currentstulist = new List<StudentInfo>();
            try
            {
                //获取当前班级ID对应的学生数据
                string url = SystemConfigInfo.s_server + SysInfoData.m_staticsysinfodata.m_CloudAllstuclasslist + "?class_id=" + newItem.ClassID;
                HttpParamsModel hparam = new HttpParamsModel();
                hparam.Url = url;
                string strres = WebUtil.HttpWebRequestAPI(hparam);
                if (hparam.Errormsg.Trim().Equals(""))
                {
                    JToken res = (JToken)JsonConvert.DeserializeObject(strres);
                    string status_code = res["status_code"].ToString().ToLower();
                    // A missing "message" field throws before the status is checked, and the call
                    // ends in the catch with an empty list.
                    string message = res["message"].ToString().ToLower();
                    if (status_code != "success")
                    {
                        InfoLog.write("获取班级学生信息错误，原因" + status_code.ToString(), true);
                        InfoLog.write("获取班级学生信息错误，原因" + message.ToString(), true);
                    }
                    else
                    {
                        JArray classarray = (JArray)JObject.Parse(res["content"].ToString())["stu_list"];
                        DsUseParam.m_staticuseparam.m_allstulistname.Clear();
                        foreach (JToken classinfo in classarray)
                        {
                            JObject jb = new JObject();
                            string Name = classinfo["name"].ToString();
                            string Login_Name = classinfo["login_name"].ToString();
                            string Class_ID = classinfo["class_id"].ToString();
                            string Person_ID = classinfo["person_id"].ToString();
                            string Sex = classinfo["sex"].ToString();
                            string Mac = classinfo["mac"].ToString();
                            jb["login_name"] = classinfo["login_name"];
                            jb["name"] = classinfo["name"];
                            StudentInfo stuinfo0 = new StudentInfo { Class_ID = Class_ID, Person_ID = Person_ID, Student_Name = Name, Login_Name = Login_Name, Sex = Sex, Mac = Mac, Online = false };
                            if (!currentstulist.Contains(stuinfo0))
                            {
                                currentstulist.Add(stuinfo0);
                            }
                            DsUseParam.m_staticuseparam.m_allstulistname.Add(jb);


                        }
                    }
                }
                else
                {
                    InfoLog.write("获取教师的班级列表出错,原因" + hparam.Errormsg, true);
                }

            }
            catch (Exception e)
            {
                InfoLog.write("CloudClassGetStuList error" + e.Message, true);
            }

            //学生排序按名字
            currentstulist.Sort(delegate (StudentInfo s1, StudentInfo s2)
            {

                if (s1.Student_Name == null && s2.Student_Name == null) return 0;
                else if (s1.Student_Name == null) return -1;
                else if (s2.Student_Name == null) return 1;
                else return string.Compare(s1.Student_Name, s2.Student_Name);
            });
            //先全部设置为离线
            SysInfoData.m_staticsysinfodata.m_onlinestulist.Clear();
            return currentstulist;
        }


        /// <summary>
        /// 获取默认集团ID
        /// </summary>
        /// <returns></returns>
        private string GetXQID()
        {
            // Requests the region endpoint and returns its content lowercased when the status is
            // "success". A non-success status, a transport error (the empty initial value is
            // returned) or any exception all give "".
            try
            {
                string defautxqid = "";
                string url = SystemConfigInfo.s_server + "/tapi/school/loc/region";
                HttpParamsModel hparam = new HttpParamsModel();
                hparam.Url = url;
                string strres = WebUtil.HttpWebRequestAPI(hparam);

                if (hparam.Errormsg.Trim().Equals(""))
                {
                    JToken res = (JToken)JsonConvert.DeserializeObject(strres);
                    string status_code = res["status_code"].ToString().ToLower();
                    if (status_code == "success".ToLower())
                    {
                        defautxqid = res["content"].ToString().ToLower();
                    }
                    else
                    {
                        return "";
                    }

                }
                return defautxqid;
            }
            catch
            {
                return "";
            }
        }
        #endregion

        #region 窗口功能
        /// <summary>
        /// 改变按钮样式
        /// </summary>
        /// <param name="selected"></param>
        private void ChangeButtonCondition(bool selected)
        {
            // true highlights the my-class button (blue 49,168,250 with white text) and greys the
            // all-class one (242,242,244 with black); false swaps the two. It also records the
            // mode for OnClick_ReTry. New brushes are built on every call.
            try
            {
                if (selected)
                {
                    m_myclassbtn.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                    m_myclassbtn.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    m_allclassbtn.Background = new SolidColorBrush(Color.FromArgb(255, 242, 242, 244));
                    m_allclassbtn.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    m_current_selectclass = "myclass";
                }
                else
                {
                    m_myclassbtn.Background = new SolidColorBrush(Color.FromArgb(255, 242, 242, 244));
                    m_myclassbtn.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    m_allclassbtn.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                    m_allclassbtn.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    m_current_selectclass = "allclass";
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ChangButtonCondition error:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 查询我的班级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Myclassbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The buttons change at once on the UI thread. The fetch runs on a new thread that
                // marshals its own UI updates.
                ChangeButtonCondition(true);
                //开启线程，获取数据
                Thread loadinfothread = new Thread(GetTeaClassinfo);
                loadinfothread.Start();
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_Myclassbtn error:" + ex.Message + "\nStackTrace:" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 查询所有的班级，通过学校ID
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Allclassbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // All-class mode runs GetAllClassinfo directly on the UI thread, so the window
                // waits through one request per stage id.
                m_noclassgrid.Visibility = System.Windows.Visibility.Collapsed;
                ChangeButtonCondition(false);
                GetAllClassinfo();
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_Allclassbtn error:" + ex.Message + "\nStackTrace:" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Adds the teacher's stage ids from "subjectstages" to m_stageidlist, skipping any already
        /// present, so repeated calls only add new ids. It runs on the worker thread started by
        /// Window_ContentRendered and touches no controls.
        /// </summary>
        private void GetUserInfo()
        {
            try
            {
                string url = SystemConfigInfo.s_server + SysInfoData.m_staticsysinfodata.m_teainfointerface + "?person_id=" + UserInfo.s_person_id + "&user_identity=" + UserInfo.s_identity_id + "";
                HttpParamsModel hparam = new HttpParamsModel();
                hparam.Url = url;

                string strres = WebUtil.HttpWebRequestAPI(hparam);

                if (hparam.Errormsg.Trim().Equals(""))
                {
                    JObject restingjo = (JObject)JsonConvert.DeserializeObject(strres);
                    // A missing "subjectstages" array or "stage_id" field throws and is logged;
                    // ids added before the failure are kept.
                    foreach (JObject jb in restingjo["subjectstages"].ToArray())
                    {
                        string stageid = jb["stage_id"].ToString();
                        if (!this.m_stageidlist.Contains(stageid))
                        {
                            this.m_stageidlist.Add(stageid);
                        }
                    }
                }
                else
                {
                    InfoLog.write("获取教师的班级列表出错,原因" + hparam.Errormsg, true);
                    return;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("GetUserInfo error:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 获取我的班级信息
        /// </summary>
        private void GetTeaClassinfo()
        {
            // Worker-thread fetch of the teacher's own classes, with every control access made
            // through Dispatcher.Invoke. The fault grid is hidden first and shown again on a
            // transport error, a non-success status or an exception.
            try
            {
                this.Dispatcher.Invoke(delegate
                {
                    m_getclassFaultgrid.Visibility = System.Windows.Visibility.Collapsed;
                });
                Dictionary<int, string> ClassIDNameDic = new Dictionary<int, string>();
                string url = SystemConfigInfo.s_server + SysInfoData.m_staticsysinfodata.m_teaclassinterface + "?person_id=" + UserInfo.s_person_id + "";
                HttpParamsModel hparam = new HttpParamsModel();
                // Only this request sets Outtimer, to 10000; the other requests in this window
                // leave it unset.
                hparam.Outtimer = 10000;
                hparam.Url = url;
                string strres = WebUtil.HttpWebRequestAPI(hparam);

                if (hparam.Errormsg.Trim().Equals(""))
                {
                    InfoLog.write("请求班级数据正常", true);
                    JToken res = (JToken)JsonConvert.DeserializeObject(strres);
                    string status_code = res["status_code"].ToString().ToLower();
                    if (status_code != "SUCCESS".ToLower())
                    {
                        InfoLog.write("获取班级学生信息错误，原因" + status_code.ToString(), true);
                        this.Dispatcher.Invoke(delegate
                        {
                            m_getclassFaultgrid.Visibility = System.Windows.Visibility.Visible;
                        });
                        return;
                    }
                    // For this response, classlist sits at the top level rather than under
                    // content.
                    JArray classarray = (JArray)res["classlist"];
                    foreach (JToken classinfo in classarray)
                    {
                        string Name = classinfo["name"].ToString();
                        // classid must parse as an int; a non-numeric id throws and the fault grid
                        // is shown. For a duplicate id, the first name seen is kept.
                        int ClassID = int.Parse(classinfo["classid"].ToString());

                        if (!ClassIDNameDic.Keys.Contains(ClassID))
                        {
                            ClassIDNameDic.Add(ClassID, Name);
                        }
                    }
                    // If there are classes, the list is filled and the last class preselected. If
                    // there are none, the list is cleared and the no-class grid is shown.
                    if (ClassIDNameDic.Count != 0)
                    {
                        this.Dispatcher.Invoke(delegate
                        {
                            m_noclassgrid.Visibility = System.Windows.Visibility.Collapsed;
                            UpdateListBox(ClassIDNameDic, "myselectclass");
                            m_progressring.Visibility = System.Windows.Visibility.Collapsed;
                        });
                    }
                    else
                    {
                        this.Dispatcher.Invoke(delegate
                        {
                            m_listbox.Items.Clear();
                            m_noclassgrid.Visibility = System.Windows.Visibility.Visible;
                        });
                    }
                }
                else
                {
                    InfoLog.write("获取教师的班级列表出错,原因" + hparam.Errormsg, true);
                    this.Dispatcher.Invoke(delegate
                    {
                        m_getclassFaultgrid.Visibility = System.Windows.Visibility.Visible;
                    });
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("GetTeaClassinfo error:" + ex.Message, true);
                this.Dispatcher.Invoke(delegate
                {
                    m_getclassFaultgrid.Visibility = System.Windows.Visibility.Visible;
                });
            }
        }
        /// <summary>
        /// 获取所有班级信息
        /// </summary>
        private void GetAllClassinfo()
        {
            // Runs on the UI thread, so it sets control visibility directly. Classes from all
            // stages merge into one dictionary keyed by id, keeping the first name seen.
            Dictionary<int, string> ClassIDNameDic = new Dictionary<int, string>();
            try
            {
                m_getclassFaultgrid.Visibility = System.Windows.Visibility.Collapsed;
                foreach (string stageid in this.m_stageidlist)
                {
                    // Each stage gets its own URL. key and time are fresh CreateRandomNum values,
                    // "&callback=jsonp" + 1 concatenates to "&callback=jsonp1", and pagesize=100
                    // is sent.
                    string url = SystemConfigInfo.s_server + SysInfoData.m_staticsysinfodata.m_allclassinterface + "?key=" + StaticFunctionHelper.CreateRandomNum() + "&aid=" + UserInfo.s_bureau_id + "&platform=3" + "&callback=jsonp" + 1 + "&pagesize=" + 100 + "&time=" + StaticFunctionHelper.CreateRandomNum() + "&stage_id=" + stageid;
                    HttpParamsModel hparam = new HttpParamsModel();
                    hparam.Url = url;
                    string strres = WebUtil.HttpWebRequestAPI(hparam);

                    if (hparam.Errormsg.Trim().Equals(""))
                    {
                        InfoLog.write("请求班级数据正常", true);
                        JToken res = (JToken)JsonConvert.DeserializeObject(strres);
                        string status_code = res["status_code"].ToString().ToLower();
                        if (status_code != "SUCCESS".ToLower())
                        {
                            InfoLog.write("获取班级学生信息错误，原因" + status_code.ToString(), true);
                            m_getclassFaultgrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            JArray classarray = (JArray)res["classlist"];
                            foreach (JToken classinfo in classarray)
                            {
                                string Name = classinfo["name"].ToString();
                                int ClassID = int.Parse(classinfo["classid"].ToString());
                                if (!ClassIDNameDic.Keys.Contains(ClassID))
                                {
                                    ClassIDNameDic.Add(ClassID, Name);
                                }
                            }
                        }
                    }
                    else
                    {
                        InfoLog.write("获取教师的班级列表出错,原因" + hparam.Errormsg, true);
                        m_getclassFaultgrid.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                // The list is rebuilt once, after all stages. A stage whose request fails shows
                // the fault grid, but classes from the other stages still appear. With no stage
                // ids, the list box is simply cleared.
                this.UpdateListBox(ClassIDNameDic, "allclass");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);

                InfoLog.write("GetAllClassinfo error:" + ex.Message, true);
                m_getclassFaultgrid.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// 更新当前窗口的数据
        /// </summary>
        private void UpdateListBox(Dictionary<int, string> ds, string type)
        {
            try
            {
                // Clears the list, then adds one centred item per dictionary entry. Keys become
                // strings, e.g. key 1203 gives ClassID "1203", which is the form m_lastclassid is
                // compared against.
                m_listbox.Items.Clear();
                foreach (KeyValuePair<int, string> kv in ds)
                {
                    NewListBoxItem item = new NewListBoxItem()
                    {
                        ClassID = kv.Key.ToString(),
                        ClassName = kv.Value,
                        HorizontalContentAlignment = HorizontalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center
                    };
                    m_listbox.Items.Add(item);
                    //默认选择上次上课班级
                    if (SysInfoData.m_staticsysinfodata.m_lastclassid == item.ClassID.ToString() && type == "myselectclass")
                    {
                        // Only my-class lists preselect the last class. GetAllClassinfo passes
                        // "allclass", so nothing is preselected there.
                        m_listbox.SelectedItem = item;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("UpdateListBox error:" + ex.Message, true);
            }
        }
        #endregion

        #region 窗体事件
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                //增加获取教师年级ID的线程
                Thread loadinfothread = new Thread(GetUserInfo);
                // ContentRendered fires after the first render, so stage ids load in the
                // background once the window is visible. Until they arrive, all-class mode shows
                // nothing.
                loadinfothread.Start();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);

                InfoLog.write("Window_ContentRendered error" + ex.Message, true);
            }
        }
        private void OnMouseLeftButtonDown_TitleName(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove works only while the left button is down, and dragging is skipped when
                // the window is maximized.
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                {
                    this.DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseLeftButtonDown_TitleName error:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 设置班级页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_SetClass(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hides this window with Sure false, then ShowDialog blocks until the
                // teaching-plan window closes. Nothing in this handler shows this window again
                // afterwards.
                this.Sure = false;
                this.Hide();
                TeachingPlanWindow teachingPlanWindow = new TeachingPlanWindow();
                teachingPlanWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_SetClass error message:" + ex.Message, true);
            }
        }
        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // The notify button image has three states: nor2 when the pointer leaves, nor on
                // enter and nor1 on press.
                app_cls10.Source = new BitmapImage(new Uri("/Resources/Images/SelectClass/ic_notify_red_nor2.png", UriKind.Relative));
            }
            catch (Exception ex)
            {
                InfoLog.write("SelectClassWindow ButtonMouseLeave error:" + ex.Message, true);
            }
        }
        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                app_cls10.Source = new BitmapImage(new Uri("/Resources/Images/SelectClass/ic_notify_red_nor.png", UriKind.Relative));
            }
            catch (Exception ex)
            {
                InfoLog.write("SelectClassWindow ButtonMouseEnter error:" + ex.Message, true);
            }
        }
        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                app_cls10.Source = new BitmapImage(new Uri("/Resources/Images/SelectClass/ic_notify_red_nor1.png", UriKind.Relative));
            }
            catch (Exception ex)
            {
                InfoLog.write("SelectClassWindow ButtonMouseLeftButtonDown error:" + ex.Message, true);
            }
        }
        private void OnClick_ReTry(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reloads whichever list the mode names: my-class on a worker thread, all-class
                // inline. Any other value does nothing.
                if (m_current_selectclass == "myclass")
                {
                    //开启线程，获取数据
                    Thread loadinfothread = new Thread(GetTeaClassinfo);
                    loadinfothread.Start();
                }
                else if (m_current_selectclass == "allclass")
                {
                    GetAllClassinfo();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_ReTry error:" + ex.Message + "\nStackTrace:" + ex.StackTrace, true);
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            // Closing, unlike hiding, drops the cached class dictionary and its flag, so the next
            // Window_Loaded fetches classes from the server.
            RalvaRia.ObvoTor.UserInfo.s_bGetClassInfo = false;
            UserInfo.m_ClassIDNameDic.Clear();
        }
        /// <summary>
        /// 窗体加载时，判断窗体状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DispatcherHelper.DoEvents();
            //设置图标
            try
            {
                // A failed icon load is swallowed and leaves Icon unchanged.
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {

            }
            if (StaticVariableEnum.m_TeachingType == TeachingType.Default)
            {
                // chin counts the enabled modes, and the options appear only when more than one is
                // enabled. Example: interaction and robot pen on, Yunketang off gives 2, showing
                // the pad and pen options but not cloud. With a single mode, visibility is left as
                // declared.
                int chin = 0;
                if (SystemConfigInfo.s_bUseInteraction) { chin++; }
                if (SystemConfigInfo.s_bCanUseRobotPen) { chin++; }
                if (SystemConfigInfo.s_bCanUseYunketang) { chin++; }
                if (chin > 1)
                {
                    if (SystemConfigInfo.s_bUseInteraction)
                    {
                        this.PadClassRoom.Visibility = System.Windows.Visibility.Visible;
                    }
                    if (SystemConfigInfo.s_bCanUseRobotPen)
                    {
                        this.RobotPenClassRoom.Visibility = System.Windows.Visibility.Visible;
                    }
                    if (SystemConfigInfo.s_bCanUseYunketang)
                    {
                        this.CloudClassRoom.Visibility = System.Windows.Visibility.Visible;
                    }
                    // The pen option is pre-checked when the last session was a pen classroom;
                    // HaveClass reads IsChecked later.
                    if (SysInfoData.m_staticsysinfodata.m_LastRobotPen == true)
                    {
                        this.RobotPenClassRoom.IsChecked = true;
                    }
                }
            }
            else
            {
                // Fixed teaching types hide all three options, and HaveClass ignores the controls
                // for those types.
                this.PadClassRoom.Visibility = System.Windows.Visibility.Hidden;
                this.RobotPenClassRoom.Visibility = System.Windows.Visibility.Hidden;
                this.CloudClassRoom.Visibility = System.Windows.Visibility.Hidden;
            }
            // Every load resets the mode to my-class, so OnClick_ReTry reloads the teacher's own
            // classes.
            m_current_selectclass = "myclass";
            //获取班级信息
            if (UserInfo.s_bGetClassInfo == true)
            {
                // When UserInfo already holds a class dictionary, it is used directly with no
                // request. Dispatcher.Invoke called from the UI thread runs the delegate at once.
                if (UserInfo.m_ClassIDNameDic.Count != 0)
                {
                    this.Dispatcher.Invoke(delegate
                    {
                        m_noclassgrid.Visibility = System.Windows.Visibility.Collapsed;
                        UpdateListBox(UserInfo.m_ClassIDNameDic, "myselectclass");
                        m_progressring.Visibility = System.Windows.Visibility.Collapsed;
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(delegate
                    {
                        m_listbox.Items.Clear();
                        m_noclassgrid.Visibility = System.Windows.Visibility.Visible;
                    });
                }
            }
            else
            {
                //开启线程，获取数据
                Thread loadinfothread = new Thread(GetTeaClassinfo);
                // With no cached classes, the teacher's classes are fetched on a new worker
                // thread.
                loadinfothread.Start();
            }

            DispatcherHelper.DoEvents();
        }
        #endregion
    }
}
