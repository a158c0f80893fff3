/*
 * Lets the teacher pick a class for an offline lesson from a class list saved to disk and turns
 * that choice into the shared session data the other windows use. Window_Loaded reads the saved
 * JSON into ClassInfoModel and adds one checkbox control per class to BLClass.
 * CBClass_OnCheckBoxChanged keeps OrgCBClass pointing at the single selected control. The start
 * button passes that selection to HaveClass, which rebuilds the static student lists, sets class
 * id, name and type, notifies other windows and the network tool, then hides the window. Sure
 * records the outcome: true only after HaveClass completes, false on close, cancel or switching
 * login.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.Login.OfflineModel;
using ObviBex;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// OfflineClassWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OfflineClassWindow : Window
    {
        //登录成功标志
        bool m_bSure;
        /// <summary>
        /// Set to true only at the end of a successful HaveClass; the close button, Window_Closing
        /// and OnSwitchLogin set it to false.
        /// </summary>
        public bool Sure
        {
            get { return m_bSure; }
            set { m_bSure = value; }
        }

        /// <summary>
        /// HaveClass maps "Class" to class type 0 and "Course" to 1; Window_Loaded resets it to
        /// "Class".
        /// </summary>
        string m_current_selectclass = "Class";
        bool m_bisAskStartClass;
        /// <summary>
        /// Passed to IcomNetTool.InitData; the class-room radio buttons overwrite it, and if
        /// neither is checked it keeps its last value.
        /// </summary>
        string m_class_type = "PCClass";
        public double _width;
        public double _height;
        public bool m_bSwitchLogin;
        /// <summary>
        /// Bound as the list box source in Window_Loaded, so each control added to it shows up in
        /// the list.
        /// </summary>
        public BindingList<CBClassControl> BLClass = new BindingList<CBClassControl>();
        /// <summary>
        /// Filled from the saved file in Window_Loaded; HaveClass searches its classList for the
        /// students of the chosen class.
        /// </summary>
        private RalvaRia.Login.OfflineModel.ListClsssInfor ClassInfoModel;
        #region 互斥班级选择

        //当前选中的班级
        private CBClassControl OrgCBClass = new CBClassControl();

        //默认班级状态
        private CBClassControl defaultCBClass = new CBClassControl();

        #endregion



        public OfflineClassWindow()
        {
            InitializeComponent();
        }

        public OfflineClassWindow(string _interface)
        {
        }

        /// <summary>  
        /// 点击关闭按钮  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window is hidden rather than closed, so Window_Closed does not run and the
                // loaded class list stays in memory.
                Sure = false;

                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("关闭上课进程出错：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 开始上课按钮
        /// </summary>
        private void OnClick_Determinebtn(Object sender, RoutedEventArgs e)
        {
            // A null ClassID is treated as no class chosen; the alert is modal, so the method
            // returns only after the user dismisses it.
            if (OrgCBClass.ClassID == null)
            {
                DsAlertWindow m = new DsAlertWindow("alert.png", "请先选择班级", "关闭");
                m.ShowDialog();
                return;
            }
            //上课之前设置手机控制端显示内容
            if (!SystemConfigInfo.s_bUseForm)
            {
                // Refreshes the course window before the lesson starts, and only when s_bUseForm
                // is false.
                ManageWindows.m_staticmanagewindows.m_CourseWindow.FlashAll();
            }

            InfoLog.write("离线模式登录验证成功，开始上课。", true);
            // Passing true loads the selected class; with false HaveClass would use the fixed
            // offline test class instead.
            HaveClass(true);
        }

        /// <summary>
        /// 是否开始上课
        /// </summary>
        /// <param name="ishaveclass"></param>
        private void HaveClass(bool ishaveclass)
        {
            try
            {
                // Re-entrancy guard. The flag is raised before any shared state is touched and
                // lowered once the session data is prepared or preparing fails, so a second click
                // meanwhile returns at once.
                if (m_bisAskStartClass)//已经在登录验证中
                    return;

                // The interaction flag follows the PadClassRoom radio button.
                if (PadClassRoom.IsChecked.Value)
                {
                    SystemConfigInfo.s_bUseInteraction = true;
                }
                else
                {
                    SystemConfigInfo.s_bUseInteraction = false;
                }

                // Raised only after the interaction flag is set, and before any shared list is
                // cleared.
                m_bisAskStartClass = true;

                DsUseParam.m_staticuseparam.m_userid = UserInfo.s_person_id;
                DsUseParam.m_staticuseparam.m_teacheruser = UserInfo.s_login_name;

                //清空在线学生列表
                SysInfoData.m_staticsysinfodata.m_onlinestulist.Clear();

                SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = false;
                SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = false;

                if (ishaveclass)//显示课程信息
                {
                    SysInfoData.m_staticsysinfodata.m_currentclassname = OrgCBClass.ClassName;

                    SysInfoData.m_staticsysinfodata.m_currentclassid = OrgCBClass.ClassID;

                    // These three lists are cleared together and each accepted student is appended
                    // to all three in the same order, so matching indexes refer to the same
                    // student.
                    SysInfoData.m_staticsysinfodata.m_allstulist.Clear();

                    DsUseParam.m_staticuseparam.m_StudentInfoList.Clear();

                    DsUseParam.m_staticuseparam.m_allstulistname.Clear();

                    // Any other value of m_current_selectclass leaves m_ClassType as it was.
                    if (m_current_selectclass == "Class")
                    {
                        SysInfoData.m_staticsysinfodata.m_ClassType = 0;
                    }
                    else if (m_current_selectclass == "Course")
                    {
                        SysInfoData.m_staticsysinfodata.m_ClassType = 1;
                    }

                    // If the held control is not checked, no students are loaded and the lesson
                    // starts with empty lists.
                    if (OrgCBClass.IsChecked)
                    {
                        // Only the first class whose baseClassId matches is used; the break stops
                        // the search there.
                        foreach (var _item in ClassInfoModel.classList)
                        {
                            if (_item.baseClassId == OrgCBClass.ClassID)
                            {
                                foreach (var _items in _item.studentList)
                                {
                                    // Students with a null or empty userName are left out of all
                                    // three lists.
                                    if (_items.userName != null && _items.userName != "")
                                    {
                                        string logname = "";

                                        // Login name falls back to the user id: with loginName ""
                                        // and baseUserId "u1", logname becomes "u1".
                                        if (_items.loginName == null || _items.loginName == "")
                                        {
                                            logname = _items.baseUserId;
                                        }
                                        else
                                        {
                                            logname = _items.loginName;
                                        }

                                        StudentInfo m_student = new StudentInfo();
                                        m_student.Person_ID = _items.baseUserId;
                                        m_student.Class_ID = _items.baseClassId;
                                        m_student.Login_Name = logname;
                                        m_student.Student_Name = _items.userName;
                                        m_student.Sex = _items.sex;
                                        SysInfoData.m_staticsysinfodata.m_allstulist.Add(m_student);
                                        StudentInfoModel m_studentinfo = new StudentInfoModel();
                                        m_studentinfo.PersonId = _items.baseUserId;
                                        m_studentinfo.ClassId = _items.baseClassId;
                                        m_studentinfo.User = logname;
                                        m_studentinfo.UserName = _items.userName;
                                        DsUseParam.m_staticuseparam.m_StudentInfoList.Add(m_studentinfo);

                                        // Each entry holds the logname, fullname and userid keys.
                                        Newtonsoft.Json.Linq.JObject m = new Newtonsoft.Json.Linq.JObject();//加入学生列表
                                        m["logname"] = logname;
                                        m["fullname"] = _items.userName;
                                        m["userid"] = _items.baseUserId;
                                        DsUseParam.m_staticuseparam.m_allstulistname.Add(m);
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        InfoLog.write("离线模式，没有指定班级，按0人数进行上课", true);
                    }

                    // These windows are rebuilt from the lists filled above, so the calls must
                    // come after the student loop.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.Window_Init();

                    ManageWindows.m_staticmanagewindows.m_classmembershowwindow.SetAllStuData();

                    ManageWindows.m_staticmanagewindows.m_PushScreenWindow.AddTeacherAndStudents();

                    ManageWindows.m_staticmanagewindows.m_SingleSendWindow.AddStudents();
                }
                else
                {
                    // Fixed name and id "-1000" stand for an offline test lesson with no real
                    // class.
                    SysInfoData.m_staticsysinfodata.m_currentclassname = "离线测试";

                    SysInfoData.m_staticsysinfodata.m_currentclassid = "-1000";
                }

                // Mirrors the chosen id and name into DsUseParam for both branches above.
                DsUseParam.m_staticuseparam.m_classid = SysInfoData.m_staticsysinfodata.m_currentclassid.ToString();

                DsUseParam.m_staticuseparam.m_classname = SysInfoData.m_staticsysinfodata.m_currentclassname;

                DsUseParam.m_staticuseparam.m_userid = UserInfo.s_person_id;

                DsUseParam.m_staticuseparam.m_teacherName_Offline = UserInfo.s_person_name;

                // MobileClass and PCClass come from the two radio buttons; when PadClassRoom is
                // checked m_currentclasstype is also updated.
                if (PadClassRoom.IsChecked == true)
                {
                    m_class_type = "MobileClass";
                    SysInfoData.m_staticsysinfodata.m_currentclasstype = "MobileClass";
                }
                if (FreeClassRoom.IsChecked == true)
                {
                    m_class_type = "PCClass";
                    SysInfoData.m_staticsysinfodata.m_currentclasstype = "PCClass";
                }
                // The network tool receives the class id and type only after all session data
                // above has been set.
                IcomNetTool.InitData(SysInfoData.m_staticsysinfodata.m_currentclassid, m_class_type);
                
                ManageWindows.m_staticmanagewindows.m_ClassInfoWindow.SetData();

                // Sure is set before the guard is lowered and the window hidden, so it already
                // reads true once the window is hidden.
                Sure = true;

                m_bisAskStartClass = false;

                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.Hide();
                }));
            }
            catch (Exception ex)
            {
                // On failure the guard is lowered so the user can try again; Sure is not set and
                // the window stays visible.
                InfoLog.write("准备上课基本信息时出错：" + ex.Message, true);
                m_bisAskStartClass = false;
            }

        }

        private void StartClass()
        {

        }




        /// <summary>
        /// 重置数据
        /// </summary>
        private void ResetData()
        {
            try
            {
                // Detaches the list box from BLClass.
                m_mylistbox.ItemsSource = null;

            }
            catch (Exception ex)
            {
                InfoLog.write("重置上课进程数据出错：" + ex.Message + "  堆栈情况:" + ex.StackTrace, true);
            }
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs only on a real close, not on Hide, and clears the class info flag and the
            // id-to-name dictionary in UserInfo.
            UserInfo.s_bGetClassInfo = false;
            UserInfo.m_ClassIDNameDic.Clear();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            #region 加载选课
            try
            {
                // Bound before the loop, so each Add below is shown through the BindingList change
                // notifications.
                m_mylistbox.ItemsSource = BLClass;

                Icon = new BitmapImage(new Uri(DSUtil.StaticFunctionHelper.s_Teaching_ICon));

                // With no saved path, no classes are loaded and the list stays empty, so the start
                // button will show the alert.
                if (!string.IsNullOrEmpty(SysInfoData.m_staticsysinfodata.m_SelectCoursePath))
                {
                    string m_select_txt = "";
                    // Reads saveclassinfo.txt from the selected course folder into m_select_txt.
                    DSUtil.StaticFunctionHelper.ReadTxtFile(SysInfoData.m_staticsysinfodata.m_SelectCoursePath + "\\saveclassinfo.txt", ref m_select_txt);//读取选课内容

                    // Any read or parse failure goes to the empty catch below and leaves the list
                    // partly or wholly empty.
                    ClassInfoModel = (ListClsssInfor)DSUtil.StaticFunctionHelper.Serializerjson(m_select_txt, typeof(ListClsssInfor));
                    foreach (var _item in ClassInfoModel.classList)
                    {
                        CBClassControl m_CBClassControl = new CBClassControl();
                        m_CBClassControl.ClassID = _item.baseClassId;
                        m_CBClassControl.ClassName = _item.className;
                        // Each control reports its checkbox changes here, which keeps the
                        // selection to one class.
                        m_CBClassControl.OnCheckBoxChanged += new CBClassControl.CheckBoxChanged(CBClass_OnCheckBoxChanged);
                        BLClass.Add(m_CBClassControl);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            #endregion

            m_current_selectclass = "Class";

            // Lets pending dispatcher work, such as rendering the new list items, run before the
            // load handler returns.
            DispatcherHelper.DoEvents();
        }

        /// <summary>
        /// Keeps at most one class selected. Example: checking A sets OrgCBClass to A; checking B
        /// unchecks A and moves to B; clicking B again falls back to defaultCBClass, so no class
        /// counts as chosen.
        /// </summary>
        private void CBClass_OnCheckBoxChanged(object send)
        {
            CBClassControl notifyobj = (CBClassControl)send;
            if (OrgCBClass != notifyobj)
            {

                OrgCBClass.IsChecked = false;
                OrgCBClass = notifyobj;
            }
            else
            {
                OrgCBClass = defaultCBClass;
            }
        }


        /// <summary>
        /// Allows the window to be dragged by its title area.
        /// </summary>
        private void OnMouseLeftButtonDown_TitleName(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //左键按下,同时，窗体不能是最大化的状态。
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != System.Windows.WindowState.Maximized)
                {
                    this.DragMove(); //拖动
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("离线上课窗口标题拖动出错：" + ex.Message, true);
            }
        }

        #region 切换登录
        private void OnSwitchLogin(Object sender, RoutedEventArgs e)
        {
            // Sure is false and m_bSwitchLogin is true, which marks this as a login switch rather
            // than a lesson start; the school window is then asked to change the user.
            Sure = false;
            m_bSwitchLogin = true;
            this.Hide();
            WebUtil.m_EvredorSchoolWindow.ChangeUserFromOutSide(false, true);


        }
        #endregion

        private void OnMouseClickMinBtn(Object sender, RoutedEventArgs e)
        {
            try
            {
                // Minimizes the window.
                WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
            	 
            }
        }

        //点击关闭，那么可以认为是取消上课
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing the window counts as cancelling the lesson, so Sure is set to false.
            try
            {
                //设置返回false
                Sure = false;
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}
