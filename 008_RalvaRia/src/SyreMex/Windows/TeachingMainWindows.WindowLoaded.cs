/*
 * Sets up the teaching main window once it has loaded: it works out the screen scale, starts the
 * server class-info sync when online, places the window, notes the visible right-hand controls and
 * opens the course page. It then stamps the class with a new ID and start times and creates a
 * statistics folder and log file for it. Online it sends statistics and class state at once and
 * then on timers; offline it clears the upload folder. State is shared through the static
 * SysInfoData, SystemConfigInfo and ManageWindows objects.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace RalvaRia.SyreMex.Windows
{
    public partial class TeachingMainWindows : Window, IDisposable
    {

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IsVisble = !SystemConfigInfo.s_IsOffline;
                // Needs the window's native handle, which exists only once the window is loaded;
                // any failure here is swallowed and s_scale keeps its earlier value.
                Handle = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
                // Scale is the horizontal DPI over the 96 DPI base, e.g. 144 DPI gives 1.5; a
                // result below 1 is raised to 1.
                StaticVariableEnum.s_scale = Graphics.FromHwnd(Handle).DpiX / 96;
                if (StaticVariableEnum.s_scale < 1)
                {
                    StaticVariableEnum.s_scale = 1;
                }
            }
            catch
            { }
            // The thread object is always built but is started only when not offline.
            Thread SynServolder = new Thread(SynServerClassInfo);
            if (!SystemConfigInfo.s_IsOffline)
            {
                SynServolder.Start();
            }
            try
            {
                ManageWindows.m_staticmanagewindows.SetWindowShowScreen(this);
                // The user-name adorner is added for every teaching type except Ubooked.
                if (StaticVariableEnum.m_TeachingType != StaticVariableEnum.TeachingType.Ubooked)
                {
                    Dispatcher.Invoke(new Action(UserNameAdorner));
                }

                // Only controls visible at this moment go into Listobj; controls shown later are
                // not added.
                foreach (UIElement item in dp_rootRight.Children)
                {
                    if (item.Visibility == Visibility.Visible)
                    {
                        Listobj.Add(item);
                    }
                }
                try
                {
                    // Errors from CenterBtnSetValue are swallowed, so the course window still
                    // opens.
                    Dispatcher.Invoke(new Action(CenterBtnSetValue));
                }
                catch (Exception)
                {
                }

                //如果使用CEF 
                if (!SystemConfigInfo.s_bUseForm)
                {
                    ManageWindows.m_staticmanagewindows.m_CourseWindow.Show();
                    ManageWindows.m_staticmanagewindows.m_CourseWindow.FlashAll();
                    ManageWindows.m_staticmanagewindows.m_CourseWindow.ResetCEF("http://courses.example/materials?solution_type=1");
                    ManageWindows.m_staticmanagewindows.m_ToolListWindow.ResetCEF("");
                }
                //如果是使用winForm 
                else
                {
                    // A null or disposed course form is replaced by a new one, so a closed form
                    // can be reopened.
                    if (ManageWindows.m_staticmanagewindows.m_CourseForm == null || ManageWindows.m_staticmanagewindows.m_CourseForm.IsDisposed)
                    { ManageWindows.m_staticmanagewindows.m_CourseForm = new CEFCourseForm(); }
                    // The form is shown owned by the main window and then placed at the top-left
                    // corner of the screen.
                    ManageWindows.m_staticmanagewindows.m_CourseForm.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                    ManageWindows.m_staticmanagewindows.m_CourseForm.ResetCEF("http://courses.example/materials?solution_type=1");
                    ManageWindows.m_staticmanagewindows.m_CourseForm.FlashAll();
                    ManageWindows.m_staticmanagewindows.m_CourseForm.Left = 0;
                    ManageWindows.m_staticmanagewindows.m_CourseForm.Top = 0;
                }


                InfoLog.write("写入课堂开始时间", true);
                // Format "N" gives 32 hex digits without hyphens; this ID names the class log file
                // below.
                SysInfoData.m_staticsysinfodata.m_StartClassID = System.Guid.NewGuid().ToString("N");
                // Format "HH" is the 24-hour clock, so 09:00 and 21:00 give different text; this
                // string also names the statistics folder below.
                SysInfoData.m_staticsysinfodata.m_DTStartTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);

                //清空本地以前的临时数据
                new Thread(DeleteClassFileByDays) { IsBackground = true }.Start();

                //创建本次上课的统计文件夹
                try
                {
                    // Path is system folder, person name, class name, then the start-time text;
                    // any failure to create the folder or file is only logged, and loading goes
                    // on.
                    string classdir = SysInfoData.m_staticsysinfodata.m_sysfilepath + UserInfo.s_person_name + "\\" + SysInfoData.m_staticsysinfodata.m_currentclassname + "\\" + SysInfoData.m_staticsysinfodata.m_DTStartTime;
                    if (!Directory.Exists(classdir))
                    {
                        Directory.CreateDirectory(classdir);
                    }
                    string classstatepath = classdir + "\\" + SysInfoData.m_staticsysinfodata.m_StartClassID + ".Log";
                    if (!File.Exists(classstatepath))
                    {
                        // File.Create opens a stream; closing it at once leaves an empty file with
                        // no open handle.
                        File.Create(classstatepath).Close();
                    }
                }
                catch (Exception)
                {
                    InfoLog.write("创建本次上课统计文件失败", true);
                }


                // This start time comes from the server clock, unlike the local-clock text in
                // m_DTStartTime.
                SysInfoData.m_staticsysinfodata.m_DateTimeStartClass = StaticFunctionHelper.GetCurrentServerTime();


                if (!SystemConfigInfo.s_IsOffline)
                {
                    //页面加载执行
                    SendStatisticalInfo(new object(), null);
                    //周期执行 五分钟
                    m_statisticalTimer.Interval = 1000 * 60 * 5;
                    m_statisticalTimer.AutoReset = true;
                    m_statisticalTimer.Elapsed += new ElapsedEventHandler(SendStatisticalInfo);
                    m_statisticalTimer.Start();

                    //页面加载执行
                    SendClassStateInfo(new object(), null);
                    //周期执行 时间 按2分20秒上报
                    m_classstateTimer.Interval = 1000 * 60 * 2 + 1000 * 20;
                    m_classstateTimer.AutoReset = true;
                    m_classstateTimer.Elapsed += new ElapsedEventHandler(SendClassStateInfo);
                    m_classstateTimer.Start();
                }
                else
                {
                    // With no server to report to, the upload folder is deleted and the
                    // interaction button gets its unknown-state style.
                    StaticFunctionHelper.DeleteFolder(SysInfoData.m_staticsysinfodata.m_sysuploadpath);
                    m_InteractionBtn.Style = (Style)FindResource("InteractionBtn_Unkonw");
                }

                if (SysInfoData.m_staticsysinfodata.m_currentclasstype == "1")
                {
                    // For class type "1", the listen-carefully button's click handler runs as if
                    // clicked, with null arguments.
                    m_ListenCarefulltBtn_Click(null, null);
                }

            }
            catch (Exception ex)
            {
                // Any error here ends the rest of the loading steps; only its message and stack
                // trace are logged.
                InfoLog.write("PageTeaching_Loaded-error:" + ex.Message + " " + ex.StackTrace, true);
            }

        }
    }
}
