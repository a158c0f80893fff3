/*
 * Lets the user pick a locally stored course package and start offline work with it. InitResources
 * scans the offline build folder, whose subfolders stand for teachers and hold package folders,
 * and fills BLTeacher. Checking a teacher reloads BLPackage from that teacher's folders, newest
 * first. OrgCBClass and OrgpackageUser track the one checked teacher and the one checked package,
 * which makes each list single-choice. Analyzing the checked package loads its user data into the
 * static UserInfo fields, sets the start URLs and closes the window, and the close and return
 * buttons each leave their own flag values behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using RalvaRia.ObvoTor;
using RalvaRia.Login.OfflineModel;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows;
using RalvaRia.SyreMex.Windows.UserControls;
using ObviBex;
using System.ComponentModel;

namespace RalvaRia.Login
{
    /// <summary>
    /// OfflineImportResources.xaml 的交互逻辑
    /// </summary>
    public partial class OfflineImportResources : Window
    {
        #region Variables

        /// <summary>
        /// Created on the first import click and reused on later clicks, so the same dialog
        /// instance is shown each time.
        /// </summary>
        public OfflineAddFiles m_offlineAddFiles = null;

        /// <summary>
        /// Filled by InitResources and trimmed when deleting a teacher's last package; entries are
        /// matched by TeacherID.
        /// </summary>
        public BindingList<CBTeacherControl> BLTeacher = new BindingList<CBTeacherControl>();
        /// <summary>
        /// Rebuilt each time a teacher is checked and cleared when the current teacher is
        /// unchecked.
        /// </summary>
        public BindingList<PackageUserControl> BLPackage = new BindingList<PackageUserControl>();

        /// <summary>
        /// Starts true; OnClickClose sets it false and OnClickAnalyzeResources sets it true, so
        /// callers can read it after the window closes.
        /// </summary>
        public bool m_bLoginSuccess = true;

        /// <summary>
        /// Placeholder that is not in BLTeacher, so the first checked teacher always differs from
        /// it and replaces it.
        /// </summary>
        public CBTeacherControl OrgCBClass = new CBTeacherControl();
        /// <summary>
        /// Placeholder whose IsChecked stays false, so OnClickAnalyzeResources shows the alert
        /// until a real package is checked.
        /// </summary>
        public PackageUserControl OrgpackageUser = new PackageUserControl();

        /// <summary>
        /// Set only by OnClickReturn, which lets callers tell a return from the other ways this
        /// window closes.
        /// </summary>
        public bool flag = false;

        #endregion
        #region 构造

        public OfflineImportResources()
        {
            InitializeComponent();
            Loaded += OfflineImportResources_Loaded;
        }
        #endregion

        #region 初始化
        private void OfflineImportResources_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides the window as soon as it finishes loading, so it stays invisible until
            // something shows it again.
            this.Hide();
        }

        #endregion

        #region 导入素材
        private void OnClickImportResources(object sender, RoutedEventArgs e)
        {
            try
            {
                e.Handled = true;

                // The dialog is created once with this window as owner, and later clicks show the
                // same instance again.
                if (m_offlineAddFiles == null)
                {
                    m_offlineAddFiles = new OfflineAddFiles();
                    m_offlineAddFiles.Owner = this;
                }

                m_offlineAddFiles.ShowDialog();
            }
            catch (Exception ee) { InfoLog.write("OfflineImportResources OnClickImportResources :" + ee.Message + "\r\n" + ee.StackTrace, true); }
        }
        #endregion

        #region 关闭
        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            try
            {
                e.Handled = true;

                // Marks the close as a cancelled login before closing.
                m_bLoginSuccess = false;

                this.Close();
            }
            catch (Exception ee) { InfoLog.write("OfflineImportResources OnClickClose :" + ee.Message + "\r\n" + ee.StackTrace, true); }
        }
        /// <summary>
        /// 窗口title鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove is only valid while the left button is down, and a maximized window is
                // not moved.
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                {
                    this.DragMove();
                }
            }
            catch (Exception ee) { InfoLog.write("OfflineImportResources TitleMouseDown :" + ee.Message + "\r\n" + ee.StackTrace, true); }
        }
        #endregion

        #region 列表选项初始化
        /// <summary>
        /// 列表选项初始化
        /// </summary>
        public void InitResources()
        {
            try
            {
                // Creates the base folder if it is missing, so a first run lists nothing instead
                // of throwing.
                if (!Directory.Exists(SysInfoData.m_staticsysinfodata.m_OfflineBuildpath))//目录不存在则新建
                {
                    Directory.CreateDirectory(SysInfoData.m_staticsysinfodata.m_OfflineBuildpath);
                }

                DirectoryInfo hdir = new DirectoryInfo(SysInfoData.m_staticsysinfodata.m_OfflineBuildpath);

                // BLTeacher is not cleared here, so each call appends to entries already present.
                foreach (DirectoryInfo teacherDir in hdir.GetDirectories())
                {
                    // Folder names must hold exactly one '-': "A-B" gives name "A" and ID "B". A
                    // name with no '-' makes teacherMsg[1] throw, and the outer catch then ends
                    // the scan. A name like "A-B-7" loads, but the path rebuilt later from name
                    // and ID is "A-B", which does not match the folder.
                    string[] teacherMsg = teacherDir.Name.Split('-');
                    string TeacherName = teacherMsg[0];
                    string TeacherID = teacherMsg[1];

                    CBTeacherControl tc = new CBTeacherControl();
                    tc.TeacherName = TeacherName;
                    tc.TeacherID = TeacherID;

                    tc.OnCheckBoxChanged += Tc_OnCheckBoxChanged;
                    BLTeacher.Add(tc);
                }

                if (BLTeacher.Count > 0)
                {
                    // Checks the first teacher and calls the handler directly to load that
                    // teacher's packages at once.
                    BLTeacher[0].IsChecked = true;

                    Tc_OnCheckBoxChanged(BLTeacher[0]);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("OfflineImportResources InitResources :" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }

        public void Tc_OnCheckBoxChanged(object send)
        {
            try
            {
                CBTeacherControl tc = send as CBTeacherControl;

                // Unchecks the previously tracked teacher when another one is picked, so at most
                // one teacher stays checked.
                if (OrgCBClass != tc)
                {
                    OrgCBClass.IsChecked = false;
                    OrgCBClass = tc;
                }
                else
                {
                    OrgCBClass = tc;
                }

                if (tc.IsChecked)
                {
                    // The base path is joined by plain concatenation, so it has to end with a
                    // separator for the teacher folder to be found.
                    Pri.LongPath.DirectoryInfo[] dirtpackagePath = new Pri.LongPath.DirectoryInfo(SysInfoData.m_staticsysinfodata.m_OfflineBuildpath + tc.TeacherName + "-" + tc.TeacherID).GetDirectories();

                    BLPackage.Clear();

                    // Packages are collected in a temporary list and sorted there before any of
                    // them is added to the bound list.
                    List<PackageUserControl> tempPackage = new List<PackageUserControl>();
                    foreach (Pri.LongPath.DirectoryInfo pfi in dirtpackagePath)
                    {
                        string tempfullname = pfi.FullName;

                        string strjson = "";
                        // Each package folder must hold ReceiveMessage.json with CourseName and
                        // CourseID. If one is missing or unparsable, that package is skipped and
                        // the remaining packages are still listed.
                        string strCourseName;
                        string strCourseID;
                        try
                        {
                            StaticFunctionHelper.ReadTxtFile(tempfullname + "\\ReceiveMessage.json", ref strjson);

                            Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(strjson);
                            strCourseName = json["CourseName"].ToString();
                            strCourseID = json["CourseID"].ToString();
                        }
                        catch (Exception ee)
                        {
                            InfoLog.write("OfflineImportResources Tc_OnCheckBoxChanged :" + ee.Message + "\r\n" + ee.StackTrace, true);
                            continue;
                        }

                        PackageUserControl pc = new PackageUserControl();
                        pc.strPackageName = strCourseName;
                        pc.strPackageID = strCourseID;
                        pc.strPackagePath = pfi.FullName;
                        pc.dtCreateTime = pfi.CreationTime;

                        pc.OnCheckBoxChanged += Puc_OnCheckBoxChanged;
                        pc.DeleteItemEvent += Puc_DeleteItemEvent;

                        tempPackage.Add(pc);
                    }

                    // Negating CompareTo reverses the order: with folders created at 09:00 and
                    // 10:00, the 10:00 package comes first.
                    tempPackage.Sort((pcu1, pcu2) => { return -pcu1.dtCreateTime.CompareTo(pcu2.dtCreateTime); });//按时间降序

                    foreach (var item in tempPackage)
                    {
                        BLPackage.Add(item);
                    }
                }
                else
                {
                    BLPackage.Clear();
                }

                // The package list has just changed, so the previous package selection is cleared
                // and a new one must be made before analyzing.
                OrgpackageUser.IsChecked = false;
            }
            catch (Exception e)
            {
                InfoLog.write("OfflineImportResources Tc_OnCheckBoxChanged :" + e.Message + "\r\n" + e.StackTrace, true);
            }

        }

        private void Puc_OnCheckBoxChanged(object send)
        {
            PackageUserControl pu = send as PackageUserControl;

            // Same single-choice tracking as for teachers: picking another package unchecks the
            // old one.
            if (OrgpackageUser != pu)
            {
                OrgpackageUser.IsChecked = false;
                OrgpackageUser = pu;
            }
            else
            {
                OrgpackageUser = pu;
            }
        }

        private void Puc_DeleteItemEvent(object sender)
        {
            try
            {
                PackageUserControl pu = sender as PackageUserControl;
                DsAlertEsWindow dw = new DsAlertEsWindow(Application.Current.TryFindResource("string_info") as string,
                          Application.Current.TryFindResource("string_nolocationresources") as string,
                          Application.Current.TryFindResource("string_ok") as string,
                          Application.Current.TryFindResource("string_cancel") as string);
                ManageWindows.m_staticmanagewindows.m_alertwindow = dw;
                dw.ShowDialog();

                // Nothing is removed unless the confirmation dialog reports "yes".
                if (dw.strFlag.Equals("yes"))
                {
                    BLPackage.Remove(pu);

                    Pri.LongPath.DirectoryInfo dtpackage = new Pri.LongPath.DirectoryInfo(pu.strPackagePath);
                    // Deletes the package folder with all its contents, after the item has left
                    // the list.
                    dtpackage.Delete(true);

                    // If the deleted package was the selected one, a fresh placeholder replaces
                    // it, so analyzing no longer targets a deleted path.
                    if (pu.strPackagePath.Equals(OrgpackageUser.strPackagePath))//如果是现在选中的就删了
                    {
                        OrgpackageUser = new PackageUserControl();
                    }

                    Pri.LongPath.DirectoryInfo dt = dtpackage.Parent;
                    // When the teacher folder has no packages left, the teacher entry and the
                    // folder are removed as well.
                    if (dt.GetDirectories().Length == 0)
                    {
                        string[] teacherMsg = dt.Name.Split('-');
                        string TeacherName = teacherMsg[0];
                        string TeacherID = teacherMsg[1];

                        int index = -1;
                        // Looks up the teacher by the ID parsed from the folder name; only the
                        // first match is removed.
                        for (int i = 0; i < BLTeacher.Count; i++)
                        {
                            if (BLTeacher[i].TeacherID.Equals(TeacherID))
                            {
                                index = i;
                                break;
                            }
                        }
                        if (index != -1)
                        {
                            BLTeacher.RemoveAt(index);
                        }

                        dt.Delete(true);
                    }
                }
            }
            catch (Exception ee) { InfoLog.write("OfflineImportResources Puc_DeleteItemEvent :" + ee.Message + "\r\n" + ee.StackTrace, true); }
        }

        #endregion

        #region 刷新素材列表
        /// <summary>
        /// 刷新素材列表
        /// </summary>
        /// <param name="teacherResources">素材列表</param>
        private void RefreshTeacherRources(List<string> teacherResources)
        {
        }
        #endregion

        #region 资源解析
        /// <summary>
        /// 资源解析
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickAnalyzeResources(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a checked package can be analyzed; otherwise the alert below is shown and
                // the window stays open.
                if (OrgpackageUser.IsChecked)
                {
                    SysInfoData.m_staticsysinfodata.m_SelectCoursePath = OrgpackageUser.strPackagePath;

                    string strjson = "";
                    // UserInfo.json inside the package folder supplies the account details that
                    // are copied into the static UserInfo fields below.
                    StaticFunctionHelper.ReadTxtFile(SysInfoData.m_staticsysinfodata.m_SelectCoursePath + "\\UserInfo.json", ref strjson);
                    TeacherModel teacherMsg = (TeacherModel)StaticFunctionHelper.Serializerjson(strjson, typeof(TeacherModel));

                    UserInfo.s_person_id = teacherMsg.baseUserId;
                    SysInfoData.m_staticsysinfodata.m_TeacherID = teacherMsg.baseUserId;
                    UserInfo.s_person_name = teacherMsg.userName;
                    UserInfo.s_login_name = teacherMsg.loginName;
                    UserInfo.s_identity_id = teacherMsg.identityCode;
                    UserInfo.s_bureau_id = teacherMsg.bureauId;
                    UserInfo.s_school_name = teacherMsg.bureauName;

                    string url = "file:///" + System.AppDomain.CurrentDomain.BaseDirectory + "Plugins/HTML/";
                    // The board page gets the plugin URL passed through strTobase64 as its id, and
                    // the course page gets the package ID.
                    StaticURL.strBoradURL = url + "index.html?id=" + StaticFunctionHelper.strTobase64(url);
                    StaticURL.strKCBURL = url + "KCB/index.html?id=" + OrgpackageUser.strPackageID;
                    
                    m_bLoginSuccess = true;
                    this.Close();
                }
                else
                {
                    DsAlertWindow dw = new DsAlertWindow(Application.Current.TryFindResource("string_info") as string,
                       Application.Current.TryFindResource("string_noselectresources") as string,
                       Application.Current.TryFindResource("string_ok") as string);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = dw;
                    dw.ShowDialog();
                }
            }
            catch (Exception ee) { InfoLog.write("OfflineImportResources OnClickAnalyzeResources :" + ee.Message + "\r\n" + ee.StackTrace, true); }
        }
        #endregion

        #region 返回
        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickReturn(object sender, RoutedEventArgs e)
        {
            flag = true;

            // Switches offline mode off and copies the setting into DsUseParam when that object
            // exists. m_bLoginSuccess is not touched, so it keeps whatever value it had, which is
            // true by default.
            SystemConfigInfo.s_IsOffline = false;
            if (DsUseParam.m_staticuseparam != null)
            {
                DsUseParam.m_staticuseparam.m_isOffLine = SystemConfigInfo.s_IsOffline;
            }

            this.Close();
        }


        #endregion

        /// <summary>
        /// True while an Alt key is held; set in PreviewKeyDown and cleared in PreviewKeyUp.
        /// </summary>
        private bool AltDown = false;
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports the pressed key in SystemKey, which is why Alt and F4
            // are read from there.
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = true;
            }
            else
            {
                // Marking Alt+F4 as handled stops it from closing the window, so the window closes
                // only through its own buttons.
                if (e.SystemKey == Key.F4 && AltDown)
                {
                    e.Handled = true;
                }
            }
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = false;
            }
        }
    }
}
