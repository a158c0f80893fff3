/*
 * Lets a teacher pick an offline course package and one of its classes, then starts an offline
 * class by loading that package's teacher and student data into shared static state. On load it
 * scans the offline build folder for packages imported earlier. The import path unzips the chosen
 * archives on a worker thread, copies them into that folder and adds them to the list through the
 * dispatcher. The package list keeps an "add package" control at index 0 and real packages from
 * index 1, which is why inserts and fallback selections use index 1. Confirming runs
 * GenerateConfig before HaveClass, because HaveClass copies the teacher identity that
 * GenerateConfig writes into UserInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Threading.Tasks;
using System.ComponentModel;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Diagnostics;
using System.Threading;
using RalvaRia.ObteRix;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Threading;
using RalvaRia.Login.OfflineModel;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Tool.CommonTools;
using MahApps.Metro.Controls;
using RalvaRia.SyreMex.Windows;
using RalvaRia.SyreMex.Data;
using System.Xml.Linq;
using RalvaRia.SyreMex.Tool;
using System.Runtime.CompilerServices;
using RalvaRia.SyreMex.Tool.NetTools;
using ObviBex;
using Directory = Pri.LongPath.Directory;
using DirectoryInfo = Pri.LongPath.DirectoryInfo;
using File = Pri.LongPath.File;
using Path = Pri.LongPath.Path;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// OfflineSelectClassWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OfflineSelectClassWindow : System.Windows.Window
    {
        /// <summary>
        /// Bound to m_ziplistbox. Index 0 holds the control that opens the import dialog, added
        /// first in Window_Loaded. Every real package is inserted at index 1, so the most recent
        /// insert shows just below that control.
        /// </summary>
        public BindingList<CoursePackageUserControl> BLZipFile = new BindingList<CoursePackageUserControl>();

        private bool _sure;

        public double _width;

        public double _height;

        /// <summary>
        /// Set to true only by OnSwitchLogin, just before the window hides; nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool m_bSwitchLogin = false;

        /// <summary>
        /// Reset at the end of Window_Loaded. HaveClass maps this value to m_ClassType 0 and the
        /// in-class value to 1, and leaves m_ClassType unchanged for any other text.
        /// </summary>
        private string m_current_selectclass = "未上课";
        /// <summary>
        /// Re-entrance guard for HaveClass, for example against a second confirm click while the
        /// first is still running. It is cleared at the end of HaveClass and in its catch.
        /// </summary>
        private bool m_bisAskStartClass = false;
        /// <summary>
        /// Becomes true only at the end of a successful HaveClass. Closing, cancelling or switching
        /// login sets it to false.
        /// </summary>
        public bool Sure
        {
            get { return _sure; }
            set { _sure = value; }
        }
        /// <summary>
        /// Classroom kind that HaveClass passes to IcomNetTool.InitData. HaveClass overwrites it
        /// from the two radio buttons, and it keeps its earlier value when neither is checked.
        /// </summary>
        private string m_class_type = "未上课";
        public BindingList<CBClassControl> BLClass = new BindingList<CBClassControl>();
        /// <summary>
        /// Parsed ClassInfo.txt of whichever package was read last. Window_Loaded, AddCourseFile
        /// and HaveClass each overwrite it before use. AddCourseFile writes it on a worker thread
        /// and then reads it inside its dispatcher callback.
        /// </summary>
        private ListClsssInfor ClassInfoModel;

        public OfflineSelectClassWindow()
        {
            InitializeComponent();
        }

        #region 提示窗口
        /// <summary>
        /// Close button: it hides the window instead of closing it, so the same instance can be
        /// shown again, and reports through Sure that no class was started.
        /// </summary>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {

                Sure = false;
                this.Hide();
            }
            catch (Exception exp)
            {
                InfoLog.write("【OnMouseClickCloseBtn】" + exp.Message);
            }
        }
        /// <summary>
        /// The class currently chosen in m_myclasslistbox. It is set by CBClass_OnCheckBoxChanged
        /// and m_ziplistbox_SelectionChanged, and read by OnClick_Determinebtn and HaveClass.
        /// </summary>
        private CBClassControl OrgCBClass = new CBClassControl();
        /// <summary>
        /// OrgCBClass falls back to this instance when the already chosen class is clicked again,
        /// so that none of the listed classes remains the chosen one.
        /// </summary>
        private CBClassControl defaultCBClass = new CBClassControl();

        /// <summary>
        /// Confirm button. While the chosen class has a null ClassID it only shows an alert and
        /// returns, before any shared state is touched.
        /// </summary>
        private void OnClick_Determinebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                if (OrgCBClass.ClassID == null)
                {
                    DsAlertWindow m_alert = new DsAlertWindow("提示", "没有班级，请联系老师", "确定");
                    m_alert.ShowDialog();
                    return;
                }
                // The course window is flashed only when s_bUseForm is false.
                if (!SystemConfigInfo.s_bUseForm)
                {
                    ManageWindows.m_staticmanagewindows.m_CourseWindow.FlashAll();
                }

                InfoLog.write("activeEqual您确定该操作吗？？？");
                // With no package selected, nothing happens beyond the log line.
                if (m_ziplistbox.SelectedItem != null)
                {
                    SysInfoData.m_staticsysinfodata.m_bIsTokenError = false;
                    string message;
                    // Must run before HaveClass. It reads TeacherInfo.txt into UserInfo, and
                    // HaveClass then copies that person id and login name into DsUseParam.
                    GenerateConfig(out message);
                    HaveClass(true);
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("【OnMouseClickCloseBtn】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }

        /// <summary>
        /// Applies the chosen package and class to shared state, refills the student lists,
        /// refreshes the other class windows, and hides this window with Sure set to true. With
        /// ishaveclass false, no students are loaded and a fixed class name with id "1" is used
        /// instead.
        /// </summary>
        private void HaveClass(bool ishaveclass)
        {
            try
            {
                // Returns without doing anything while an earlier call has not yet finished.
                if (m_bisAskStartClass)
                {
                    return;
                }
                // Interaction mode follows the PadClassRoom radio button.
                if (PadClassRoom.IsChecked.Value)
                {
                    SystemConfigInfo.s_bUseInteraction = true;
                }
                else
                {
                    SystemConfigInfo.s_bUseInteraction = false;
                }
                m_bisAskStartClass = true;

                DsUseParam.m_staticuseparam.m_userid = UserInfo.s_person_id;
                DsUseParam.m_staticuseparam.m_teacheruser = UserInfo.s_login_name;
                // The online student list is cleared on every start, whatever the value of
                // ishaveclass.
                SysInfoData.m_staticsysinfodata.m_onlinestulist.Clear();

                SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = false;
                SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = false;
                if (ishaveclass)
                {
                    SysInfoData.m_staticsysinfodata.m_currentclassname = OrgCBClass.ClassName;
                    SysInfoData.m_staticsysinfodata.m_currentclassid = OrgCBClass.ClassID;
                    // All three student lists are emptied before the refill, so switching to
                    // another class never keeps students from the previous one.
                    SysInfoData.m_staticsysinfodata.m_allstulist.Clear();
                    DsUseParam.m_staticuseparam.m_StudentInfoList.Clear();
                    DsUseParam.m_staticuseparam.m_allstulistname.Clear();
                    if (m_current_selectclass == "未上课")
                    {
                        SysInfoData.m_staticsysinfodata.m_ClassType = 0;
                    }
                    else if (m_current_selectclass == "上课中")
                    {
                        SysInfoData.m_staticsysinfodata.m_ClassType = 1;
                    }
                    // Students are read only while the chosen class is still checked. Otherwise
                    // the lists stay empty and only a log line is written.
                    if (OrgCBClass.IsChecked)
                    {
                        string sInfo = string.Empty;
                        // Re-reads ClassInfo.txt from the selected package folder instead of using
                        // ClassInfoModel, which may hold a different package that was parsed
                        // later.
                        StaticFunctionHelper.ReadTxtFile((m_ziplistbox.SelectedItem as CoursePackageUserControl).strPackagePath + "\\ClassInfo.txt", ref sInfo);
                        ClassInfoModel = StaticFunctionHelper.Serializerjson(sInfo, typeof(ListClsssInfor)) as ListClsssInfor;
                        bool isFirst = false;
                        // Only the first class whose baseClassId equals the chosen ClassID is
                        // used; the break below ends the search there.
                        foreach (ClassInfor item in ClassInfoModel.classList)
                        {
                            if (item.baseClassId == OrgCBClass.ClassID)
                            {
                                foreach (student stu in item.studentList)
                                {
                                    // Students whose userName is null or empty are left out of all
                                    // three lists.
                                    if (stu.userName != null && stu.userName != "")
                                    {
                                        string tempUser = "";
                                        // The login name falls back to the user id. For example,
                                        // loginName "" with baseUserId "u42" gives tempUser "u42".
                                        if (stu.loginName == null || stu.loginName == "")
                                            tempUser = stu.baseUserId;
                                        else
                                            tempUser = stu.loginName;
                                        // Each student is added to three lists in three shapes: a
                                        // StudentInfo for SysInfoData, a StudentInfoModel for
                                        // DsUseParam, and a JSON object holding the login name,
                                        // display name and id.
                                        StudentInfo student = new StudentInfo();
                                        student.Person_ID = stu.baseUserId;
                                        student.Class_ID = stu.baseClassId;
                                        student.Login_Name = tempUser;
                                        student.Student_Name = stu.userName;
                                        student.Sex = stu.sex;
                                        SysInfoData.m_staticsysinfodata.m_allstulist.Add(student);
                                        StudentInfoModel stumodel = new StudentInfoModel();
                                        stumodel.PersonId = stu.baseUserId;
                                        stumodel.ClassId = stu.baseClassId;
                                        stumodel.User = tempUser;
                                        stumodel.UserName = stu.userName;
                                        DsUseParam.m_staticuseparam.m_StudentInfoList.Add(stumodel);
                                        JObject studentjson = new JObject();
                                        studentjson["loginName"] = tempUser;
                                        studentjson["userName"] = stu.userName;
                                        studentjson["baseUserId"] = stu.baseUserId;
                                        DsUseParam.m_staticuseparam.m_allstulistname.Add(studentjson);
                                        // The school name and id come from the first accepted
                                        // student only.
                                        if (!isFirst)
                                        {
                                            SysInfoData.m_staticsysinfodata.m_currentSchoolName = stu.bureauName;
                                            SysInfoData.m_staticsysinfodata.m_currentSchoolId = stu.bureauId;
                                            isFirst = true;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        InfoLog.write("需要在Education平台添加学生");
                    }

                    // These windows read the student lists filled above, so they are refreshed
                    // only after the loop has finished.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.Window_Init();
                    ManageWindows.m_staticmanagewindows.m_classmembershowwindow.SetAllStuData();
                    ManageWindows.m_staticmanagewindows.m_PushScreenWindow.AddTeacherAndStudents();
                    ManageWindows.m_staticmanagewindows.m_SingleSendWindow.AddStudents();
                }
                else
                {

                    // No class chosen: a fixed name and the id "1" are used, and the student lists
                    // are left as they were.
                    SysInfoData.m_staticsysinfodata.m_currentclassname = "无班级";
                    SysInfoData.m_staticsysinfodata.m_currentclassid = "1";

                }
                // Copies the final class id and name from either branch into DsUseParam, together
                // with the teacher identity that GenerateConfig placed in UserInfo.
                DsUseParam.m_staticuseparam.m_classid = SysInfoData.m_staticsysinfodata.m_currentclassid.ToString();
                DsUseParam.m_staticuseparam.m_classname = SysInfoData.m_staticsysinfodata.m_currentclassname;
                DsUseParam.m_staticuseparam.m_userid = UserInfo.s_person_id;
                DsUseParam.m_staticuseparam.m_teacherName_Offline = UserInfo.s_person_name;
                // If both buttons were checked, the later FreeClassRoom test wins. If neither is
                // checked, m_class_type and m_currentclasstype keep their earlier values.
                if (PadClassRoom.IsChecked == true)
                {
                    m_class_type = "教学一体机";
                    SysInfoData.m_staticsysinfodata.m_currentclasstype = "教学一体机";
                }
                if (FreeClassRoom.IsChecked == true)
                {
                    m_class_type = "自由教室";
                    SysInfoData.m_staticsysinfodata.m_currentclasstype = "自由教室";
                }

                #region 初始化一体机相关内容
                // Runs only after the class id and classroom kind are final, because InitData
                // takes both.
                IcomNetTool.InitData(SysInfoData.m_staticsysinfodata.m_currentclassid, m_class_type);
                ManageWindows.m_staticmanagewindows.m_ClassInfoWindow.SetData();
                #endregion
                // The guard is cleared only after all setup is done. Dispatcher.Invoke runs the
                // hide on the window's thread, immediately when already on that thread.
                Sure = true;
                m_bisAskStartClass = false;
                this.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        this.Hide();
                    }
                ));
            }
            catch (Exception exp)
            {
                // On failure Sure keeps its earlier value, and the guard is cleared so that a
                // later confirm can try again.
                InfoLog.write("【HaveClass】" + exp.Message);
                m_bisAskStartClass = false;
            }
        }

        /// <summary>
        /// 重置(退出教学情况)
        /// </summary>
        private void ResetData()
        {
            try
            {
                // Clears the class list by dropping its binding source.
                this.m_myclasslistbox.ItemsSource = null;
            }
            catch (Exception exp)
            {
                InfoLog.write("【ResetData】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Runs only on a real close, not on Hide. It resets UserInfo's class-info flag and
                // empties its class id-to-name map.
                UserInfo.s_bGetClassInfo = false;
                UserInfo.m_ClassIDNameDic.Clear();

            }
            catch (Exception exp)
            {
                InfoLog.write("【Window_Closed】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds the package list: the import control first, then every valid package folder
            // found under the offline build path, newest first.
            try
            {
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
                #region 离线模块
                //添加控件
                CoursePackageUserControl cpu = new CoursePackageUserControl();
                // The index 0 control raises this event to open the import dialog; it does not
                // take part in package selection logic.
                cpu.addCoursePackageEvent += ImportNewCourseBackage_Click;
                cpu.AddCoursePackage();
                BLZipFile.Add(cpu);
                m_ziplistbox.ItemsSource = BLZipFile;
                #region 显示历史课程包
                //存储expander
                List<CoursePackageUserControl> zipExpanderlist = new List<CoursePackageUserControl>();
                // Package folders are expected two levels down, as build path\teacher-id\guid.
                // This is the same layout AddCourseFile writes, so the two nested loops reach each
                // package folder.
                DirectoryInfo teacherFilePath = new DirectoryInfo(SysInfoData.m_staticsysinfodata.m_OfflineBuildpath);
                foreach (DirectoryInfo subdir in teacherFilePath.GetDirectories())
                {
                    foreach (DirectoryInfo subzipdir in subdir.GetDirectories())
                    {
                        // Each package folder has its own try, so a bad or unreadable package is
                        // logged and skipped while the others still load.
                        try
                        {
                            // A folder without VisResult.xml is deleted with all its contents and
                            // is not listed.
                            if (subzipdir.GetFiles().Any(f => f.Name.Equals("VisResult.xml")) == false)///过滤掉无用文件
                            {
                                subzipdir.Delete(true);
                                continue;
                            }
                            string sInfo = string.Empty;
                            StaticFunctionHelper.ReadTxtFile(subzipdir.FullName + "\\TeacherInfo.txt", ref sInfo);
                            JObject jprof = JObject.Parse(sInfo);
                            // TeacherInfo.txt must contain userName and baseUserId. If a key is
                            // missing, ToString is called on null, the call throws, and the
                            // package is skipped.
                            string subzipdir_teaname = jprof["userName"].ToString();
                            string subzipdir_teaId = jprof["baseUserId"].ToString();

                            string sInfo2 = string.Empty;
                            StaticFunctionHelper.ReadTxtFile(subzipdir.FullName + "\\BaseCourse.txt", ref sInfo2);
                            JObject jprof2 = JObject.Parse(sInfo2);
                            string subzipdir_zipname = jprof2["courseName"].ToString();
                            string subzipdir_zipid = jprof2["id"].ToString();
                            DateTime createTime = subzipdir.CreationTime;
                            // The creation time comes from BaseCourse.txt when that property
                            // exists; otherwise the folder's own creation time is used. The list
                            // is sorted on this value.
                            if (jprof2.Property("createTime") != null)
                                createTime = DateTime.Parse(jprof2["createTime"].ToString());
                            string classInfo = string.Empty;
                            StaticFunctionHelper.ReadTxtFile(subzipdir.FullName + "\\ClassInfo.txt", ref classInfo);
                            ClassInfoModel = StaticFunctionHelper.Serializerjson(classInfo, typeof(ListClsssInfor)) as ListClsssInfor;

                            CoursePackageUserControl newPackage = new CoursePackageUserControl()
                            {
                                strPackageName = subzipdir_zipname,
                                strTeacherName = subzipdir_teaname,
                                strPackageID = subzipdir_zipid,
                                strPackagePath = subzipdir.FullName,
                                dtCreateTime = createTime
                            };
                            // Checking the package makes it the list selection; its delete button
                            // removes both its folder and its list entry.
                            newPackage.OnCheckBoxChanged += new CoursePackageUserControl.CheckBoxChanged(Temp_CheckItemEvent); ;
                            newPackage.DeleteItemEvent += new CoursePackageUserControl.PackageUCDeleteItem(Temp_DeleteItemEvent);
                            BindingList<CBClassControl> expanderclass = new BindingList<CBClassControl>();
                            foreach (ClassInfor item in ClassInfoModel.classList)
                            {
                                var classtt = new CBClassControl() { ClassID = item.baseClassId, ClassName = item.className };
                                // Every class control from every package reports to the same
                                // handler, so only one class is chosen at a time across all
                                // packages.
                                classtt.OnCheckBoxChanged += new CBClassControl.CheckBoxChanged(CBClass_OnCheckBoxChanged);
                                expanderclass.Add(classtt);
                            }
                            newPackage.classList = expanderclass;
                            zipExpanderlist.Add(newPackage);

                        }
                        catch (Exception exp)
                        {
                            InfoLog.write("【Window_Loaded】加载课程包异常" + exp.Message + "\r\n" + exp.StackTrace);
                        }
                    }
                }

                if (zipExpanderlist.Count > 0)
                {
                    // The packages are sorted oldest first and each is inserted at index 1, so the
                    // newest ends up at index 1. For creation times A<B<C, the list becomes [add,
                    // C, B, A].
                    zipExpanderlist.Sort((pcu1, pcu2) => pcu1.dtCreateTime.CompareTo(pcu2.dtCreateTime));
                    zipExpanderlist.ForEach((puc) => {
                        //显示历史课程包
                        BLZipFile.Insert(1, puc);
                    });
                    // Selecting the newest package raises SelectionChanged, which shows its
                    // classes and chooses the first one.
                    m_ziplistbox.SelectedItem = BLZipFile[1];
                }
                #endregion

                #endregion
            }
            catch (Exception exp)
            {
                InfoLog.write("【Window_Loaded】" + exp.Message + "\r\n" + exp.StackTrace);
            }
            // Runs even when loading failed, so the class status always starts at the not-in-class
            // value.
            m_current_selectclass = "未上课";
            DispatcherHelper.DoEvents();
        }

        /// <summary>
        /// Keeps a single class chosen. Clicking a different class unchecks the old one and adopts
        /// the new one. Clicking the chosen class again switches OrgCBClass to defaultCBClass.
        /// </summary>
        private void CBClass_OnCheckBoxChanged(object send)
        {
            try
            {
                CBClassControl temp = (CBClassControl)send;
                if (OrgCBClass != temp)
                {
                    OrgCBClass.IsChecked = false;
                    OrgCBClass = temp;
                }else
                {
                    OrgCBClass = defaultCBClass;
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("【Expander_CheckBoxChanged】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }

        /// <summary>
        /// 窗口移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_TitleName(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down, so it is called only then, and
                // only when the window is not maximized.
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    if (WindowState != WindowState.Maximized)
                    {
                        DragMove();
                    }
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("【OnMouseLeftButtonDown_TitleName】" + exp.Message);
            }
        }
        #endregion


        private void OnSwitchLogin(object sender, RoutedEventArgs e)
        {
            // Hides the window, reports that no class was started, marks the exit as a login
            // switch, then asks the school window to change user.
            try
            {
                this.Sure = false;
                m_bSwitchLogin = true;
                this.Hide();
                WebUtil.m_EvredorSchoolWindow.ChangeUserFromOutSide(false,true);
            }
            catch (Exception exp)
            {
                InfoLog.write("【OnCancelbtn】" + exp.Message + "\r\n" + exp.StackTrace);

            }
        }

        #region MouseEvent
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {

            try
            {

                // Only minimizes the window; no state changes.
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception exp)
            {

                InfoLog.write("【OnMouseClickMinBtn】" + exp.Message + "\r\n" + exp.StackTrace);


            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // A close from the title bar or the system also reports that no class was started.
                this.Sure = false;
            }
            catch (Exception exp)
            {
                InfoLog.write("【Window_Closing】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }

        #endregion
        #region 生成配置文件

        /// <summary>
        /// Returns true with a null message once the selected package's teacher is loaded and its
        /// URLs are built. If the selection is not a package, or reading or parsing throws, it logs
        /// the error and falls through to return false with a prompt.
        /// </summary>
        private bool GenerateConfig(out string message)
        {
            if (m_ziplistbox.SelectedItem is CoursePackageUserControl)
            {
                CoursePackageUserControl selectPack = m_ziplistbox.SelectedItem as CoursePackageUserControl;
                try
                {
                    // The course path is stored before TeacherInfo.txt is read, so it stays set
                    // even if parsing then fails.
                    SysInfoData.m_staticsysinfodata.m_SelectCoursePath = selectPack.strPackagePath;
                    string sInfo = "";
                    StaticFunctionHelper.ReadTxtFile(SysInfoData.m_staticsysinfodata.m_SelectCoursePath + "\\TeacherInfo.txt", ref sInfo);
                    // The package's TeacherInfo.txt becomes the current identity; the following
                    // lines overwrite the UserInfo fields with the package's teacher.
                    TeacherModel offlineTea = StaticFunctionHelper.Serializerjson(sInfo, typeof(TeacherModel)) as TeacherModel;


                    UserInfo.s_person_id = offlineTea.baseUserId;
                    SysInfoData.m_staticsysinfodata.m_TeacherID = offlineTea.baseUserId;
                    UserInfo.s_person_name = offlineTea.userName;
                    UserInfo.s_login_name = offlineTea.loginName;
                    UserInfo.s_identity_id = offlineTea.identityCode;
                    UserInfo.s_bureau_id = offlineTea.bureauId;
                    UserInfo.s_school_name = offlineTea.bureauName;
                    string url = SystemConfigInfo.s_url_Packageip;
                    // Board URL: for base b and board path p it is b + p + base64(b).
                    StaticURL.strBoradURL = url + StaticURL.url_BoradURL + StaticFunctionHelper.strTobase64(url);
                    // The course package URL is the base, then the package path, then the package
                    // ID taken from BaseCourse.txt.
                    StaticURL.strKCBURL = url + StaticURL.url_CoursePackageURL + selectPack.strPackageID;
                    message = null;
                    return true;
                }
                catch (Exception exp)
                {
                    InfoLog.write("【GenerateConfig】" + exp.Message + "\r\n" + exp.StackTrace);
                }
            }
            message = "请选择课程包后，点击确定";
            return false;
        }
        #endregion

        #region 导入课程包
        private void ImportNewCourseBackage_Click(object sender, RoutedEventArgs e)
        {
            // Lets the user pick up to 10 archives and imports them one after another on a worker
            // thread.
            try
            {
                var dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.Multiselect = true;//该值确定是否可以选择多个文件
                dialog.Title = "请选择文件";
                dialog.Filter = "文件(*.*)|*.*";
                dialog.CheckFileExists = true;
                dialog.CheckPathExists = true;
                if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
                {
                    //通过dialog.FileNames来获取用户选择的文件名，返回类型为数组
                    var resources = dialog.FileNames;
                    // Limit check: 10 files are accepted, while 11 show an alert and import
                    // nothing.
                    if (resources.Length > 10)
                    {
                        this.Dispatcher.Invoke(new Action(
                          () =>
                          {
                              DsAlertWindow m_alert = new DsAlertWindow("提示", "请选择数量小于10个课程包导入", "确定");
                              ManageWindows.m_staticmanagewindows.m_alertwindow = m_alert;
                              m_alert.ShowDialog();
                          }
                          ));
                        return;

                    }
                    else if (resources.Length == 0) return;
                    // The imports run one by one on a pool thread so the window keeps responding.
                    // AddCourseFile catches its own errors, so one bad archive does not stop the
                    // rest.
                    Task.Run(() =>
                    {
                        try
                        {
                            foreach (var path in resources)
                            {
                                string errorMessage;
                                this.AddCourseFile(path, out errorMessage);
                            }
                        }
                        catch (Exception exp)
                        {
                            InfoLog.write("【HyperlinkButton_Backage_MouseLeftButtonUp】" + exp.Message + "\r\n" + exp.StackTrace);
                        }
                    });
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("【ImportNewCourseBackage_Click】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }

        /// <summary>
        /// 导入课程包
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool AddCourseFile(string filePath, out string errorMessage)
        {
            // Unzips the archive into a new temp folder, reads the three metadata files, copies
            // the folder into the build path and adds a package control on the UI thread. It
            // returns false with a message when unzipping fails or any read or parse throws.
            try
            {
                // The GUID suffix gives each import its own temp folder, so importing the same
                // archive twice does not mix files.
                string uploadDataFileContent = Environment.GetEnvironmentVariable("TEMP") + "\\zipCoursepackage" + Guid.NewGuid().ToString();
                // Every archive is opened with the same shared package password.
                bool unzip = UnZip(filePath, uploadDataFileContent, StaticURL.s_zippw);
                if (unzip)
                {

                    string strTeaName;
                    string strCourseName;
                    string str_courseid;
                    string sInfo = string.Empty;
                    //读取文件
                    Thread.Sleep(100);
                    StaticFunctionHelper.ReadTxtFile(uploadDataFileContent + "\\TeacherInfo.txt", ref sInfo);
                    JObject jprof = JObject.Parse(sInfo);
                    strTeaName = jprof["userName"].ToString();
                    string strTeaId = jprof["baseUserId"].ToString();
                    string sInfo2 = string.Empty;
                    StaticFunctionHelper.ReadTxtFile(uploadDataFileContent + "\\BaseCourse.txt", ref sInfo2);
                    JObject jprof2 = JObject.Parse(sInfo2);
                    strCourseName = jprof2["courseName"].ToString();
                    str_courseid = jprof2["id"].ToString();

                    ///课程包创建时间
                    DateTime createTime = System.DateTime.Now;
                    // Unlike Window_Loaded, a missing createTime here defaults to the import time.
                    if (jprof2.Property("createTime") != null)
                        createTime = DateTime.Parse(jprof2["createTime"].ToString());

                    string classInfo = string.Empty;
                    StaticFunctionHelper.ReadTxtFile(uploadDataFileContent + "\\ClassInfo.txt", ref classInfo);
                    ClassInfoModel = StaticFunctionHelper.Serializerjson(classInfo, typeof(ListClsssInfor)) as ListClsssInfor;
                    // No separator is added between the build path and the teacher folder name, so
                    // the build path must already end with one. For example, build path D:\off\,
                    // teacher T and id 7 give D:\off\T-7\ followed by a new GUID.
                    string targetPath = SysInfoData.m_staticsysinfodata.m_OfflineBuildpath + strTeaName + "-" + strTeaId + "\\" + Guid.NewGuid(); //课程包存放地址
                    CopyDir(uploadDataFileContent, targetPath);
                    //设置相关参数
                    this.Dispatcher.Invoke(new Action(
                        () =>
                        {
                            CoursePackageUserControl newPage = new CoursePackageUserControl()
                            {
                                strPackageName = strCourseName,
                                strTeacherName = strTeaName,
                                strPackageID = str_courseid, ////课程包ID
                                strPackagePath = targetPath,
                                dtCreateTime = createTime
                            };
                            newPage.OnCheckBoxChanged += new CoursePackageUserControl.CheckBoxChanged(Temp_CheckItemEvent);
                            newPage.DeleteItemEvent += new CoursePackageUserControl.PackageUCDeleteItem(Temp_DeleteItemEvent);
                            BindingList<CBClassControl> expanderclass = new BindingList<CBClassControl>();
                            foreach (ClassInfor item in ClassInfoModel.classList)
                            {
                                var classtt = new CBClassControl() { ClassID = item.baseClassId, ClassName = item.className };
                                classtt.OnCheckBoxChanged += new CBClassControl.CheckBoxChanged(CBClass_OnCheckBoxChanged);
                                expanderclass.Add(classtt);
                            }
                            newPage.classList = expanderclass;
                            //存储
                            try
                            {
                                // Inserted just after the import control. Selecting it raises
                                // SelectionChanged, which shows its classes.
                                BLZipFile.Insert(1, newPage);
                                this.m_ziplistbox.SelectedItem = newPage;
                            }
                            catch (Exception exp)
                            {
                                InfoLog.write("【AddCourseFile】将课程包插入到面板异常：" + exp.Message + "\r\n" + exp.StackTrace);
                            }
                        }
                    ));

                    errorMessage = null;
                    return true;
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("【AddCourseFile】" + exp.Message + "\r\n" + exp.StackTrace);
            }
            errorMessage = "课程包已校验失败！";
            InfoLog.write("【AddCourseFile】课程包已校验失败！");
            return false;

        }
        /// <summary>
        /// 删除离线包
        /// </summary>
        /// <param name="send">课程包组件</param>
        private void Temp_DeleteItemEvent(object send)
        {
            // After confirmation, deletes the package folder on a pool thread and removes the list
            // entry at once, without waiting for the deletion.
            try
            {
                DsConfirmWindow m_confirm = new DsConfirmWindow("确认是否删除？", "提示", "删除");
                ManageWindows.m_staticmanagewindows.m_alertwindow = m_confirm;
                m_confirm.ShowDialog();
                if (m_confirm.Sure)
                {
                    CoursePackageUserControl packageUserControl;
                    packageUserControl = send as CoursePackageUserControl;
                    if (packageUserControl != null)
                    {
                        Task.Run(() =>
                        {
                            try
                            {
                                DirectoryInfo directoryInfo = new DirectoryInfo(packageUserControl.strPackagePath);
                                directoryInfo.Delete(true);
                                // The teacher folder is removed as soon as its last package is
                                // gone, keeping the two-level layout Window_Loaded scans.
                                if (directoryInfo.Parent.GetDirectories().Length == 0)
                                {
                                    directoryInfo.Parent.Delete();
                                }
                            }
                            catch (Exception exp)
                            {
                                InfoLog.write("【Temp_DeleteItemEvent】" + exp.Message + "\r\n" + exp.StackTrace);
                            }
                        });
                        //删除主页面对应课程包显示
                        BLZipFile.Remove(packageUserControl);
                        // A count above 1 means at least one real package remains besides the
                        // import control at index 0. Otherwise the class list is cleared.
                        if (BLZipFile.Count > 1)
                            m_ziplistbox.SelectedItem = BLZipFile[1];
                        else m_myclasslistbox.ItemsSource = null;
                    }
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("【Temp_DeleteItemEvent】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }
        /// <summary>
        ///课程包组选项
        /// </summary>
        /// <param name="send">课程包组</param>
        private void Temp_CheckItemEvent(object send)
        {
            // Turns a click on a package's checkbox into a list selection. The Equals check skips
            // packages that are already selected, so no extra SelectionChanged is raised.
            try
            {
                CoursePackageUserControl packageUserControl = send as CoursePackageUserControl;
                if (packageUserControl != null)
                {
                    if (!packageUserControl.Equals(m_ziplistbox.SelectedItem))
                        m_ziplistbox.SelectedItem = packageUserControl;
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("【Temp_CheckItemEvent】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// 课程包组选项切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ziplistbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The newly selected package is marked checked, its classes are shown, and its first
            // class becomes the chosen one. The package that lost selection is unchecked.
            try
            {
                if (e.AddedItems.Count > 0)
                {
                    CoursePackageUserControl packageUserControl;
                    if ((packageUserControl = e.AddedItems[0] as CoursePackageUserControl) != null)
                    {
                        packageUserControl.IsChecked = true;
                        m_myclasslistbox.ItemsSource = packageUserControl.classList;
                        OrgCBClass.IsChecked = false;
                        // First throws on an empty class list. The exception is caught and logged,
                        // and OrgCBClass keeps pointing at the previous class, which was already
                        // unchecked above.
                        OrgCBClass = packageUserControl.classList.First();
                        OrgCBClass.IsChecked = true;
                    }
                }
                if (e.RemovedItems.Count > 0)
                {
                    CoursePackageUserControl packageUserControl;
                    if ((packageUserControl = e.RemovedItems[0] as CoursePackageUserControl) != null)
                    {
                        packageUserControl.IsChecked = false;
                    }
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("【m_ziplistbox_SelectionChanged】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }

        #region zip解压缩
        /// <summary>
        /// 解压zip的方法。
        /// </summary>
        /// <param name="filetounzip">zip文件。</param>
        /// <param name="zipedfolder">解压到的目录。</param>
        /// <param name="password">解压密码。</param>
        /// <returns>是否解压成功。</returns>
        private bool UnZip(string filetounzip, string zipedfolder, string password)
        {
            // Returns false only when an exception occurs or the archive file does not exist.
            // Entries that would land outside the target folder are skipped and still count as
            // success.
            bool result = true;
            FileStream fs = null;
            ZipInputStream zipStream = null;
            ZipEntry ent = null;

            try
            {
                // The archive is opened as a ZipFile first; a missing or unreadable archive throws
                // here and ends in the catch.
                ZipFile files = new ZipFile(filetounzip.Trim());
                Int32 filesCount = (Int32)files.Count;
                String fileName;
                Int32 realNameCount = 0;

                if (!File.Exists(filetounzip))
                {
                    return false;
                }

                if (!Directory.Exists(zipedfolder))
                {
                    Directory.CreateDirectory(zipedfolder);
                }
                // The trailing backslash keeps the prefix test from accepting a sibling folder.
                // With root C:\t\a\, the path C:\t\ab\x fails, whereas C:\t\a would have matched
                // it.
                string rootFolder = Path.GetFullPath(zipedfolder);
                if (!rootFolder.EndsWith("\\"))
                {
                    rootFolder += "\\";
                }
                zipStream = new ZipInputStream(File.OpenRead(filetounzip.Trim()));

                // The password is applied only when it is not empty.
                if (!string.IsNullOrEmpty(password))
                {
                    zipStream.Password = password;
                }

                while ((ent = zipStream.GetNextEntry()) != null)
                {
                    if (!string.IsNullOrEmpty(ent.Name))
                    {
                        realNameCount++;
                        fileName = Path.Combine(zipedfolder, ent.Name);
                        // Zip entry names use forward slashes; converting them lets the
                        // trailing-separator and LastIndexOf checks below work.
                        fileName = fileName.Replace('/', '\\');

                        // An entry such as ..\x resolves outside the root, so it is logged and
                        // skipped.
                        if (!Path.GetFullPath(fileName).StartsWith(rootFolder, StringComparison.OrdinalIgnoreCase))
                        {
                            InfoLog.write("【UnZip】跳过目录外的条目：" + ent.Name);
                            continue;
                        }

                        // A name ending in a separator is a folder entry: the folder is created
                        // and nothing is written.
                        if (fileName.EndsWith("\\"))
                        {
                            if (!Directory.Exists(fileName))
                            {
                                Directory.CreateDirectory(fileName);
                            }
                            continue;
                        }
                        else
                        {
                            // The parent folder is created here as well, because a file entry may
                            // come before its folder entry, or the archive may have no folder
                            // entry at all.
                            if (!Directory.Exists(fileName.Substring(0, fileName.LastIndexOf("\\"))))
                            {
                                Directory.CreateDirectory(fileName.Substring(0, fileName.LastIndexOf("\\")));
                            }
                        }
                        using (fs = File.Create(fileName))
                        {
                            // Copies in 2048-byte chunks until Read returns 0, which marks the end
                            // of the current entry.
                            int size = 2048;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                size = zipStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    fs.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                result = false;
                InfoLog.write("【UnZip】" + exp.Message + "\r\n" + exp.StackTrace);
            }
            finally
            {
                // Closes whatever stream is still open, on both success and failure.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (zipStream != null)
                {
                    zipStream.Close();
                    zipStream.Dispose();
                }
                if (ent != null)
                {
                    ent = null;
                }
                GC.Collect();
                GC.Collect(1);
            }
            return result;
        }

        private void CopyDir(string srcPath, string aimPath)
        {
            try
            {
                // 检查目标目录是否以目录分割字符结束，如果不是则添加
                if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
                {
                    aimPath += Path.DirectorySeparatorChar;
                }
                // 判断目标目录是否存在，如果不存在则新建
                if (!Directory.Exists(aimPath))
                {
                    Directory.CreateDirectory(aimPath);
                }

                // 得到源目录的文件列表，该里面是包含文件以及目录路径的一个数组
                string[] fileList = Directory.GetFileSystemEntries(srcPath);

                // 遍历文件列表
                foreach (string file in fileList)
                {
                    // 先当作目录处理如果存在这个目录就递归Copy该目录下面的文件
                    if (Directory.Exists(file))
                    {
                        CopyDir(file, aimPath + Path.GetFileName(file));
                    }
                    // 否则直接Copy文件
                    else
                    {
                        File.Copy(file, aimPath + Path.GetFileName(file), true);
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception ends the copy at that point and is logged; no result is returned
                // to the caller.
                InfoLog.write("【CopyDir】" + exp.Message + "\r\n" + exp.StackTrace);
            }
        }
        #endregion

    }
}
