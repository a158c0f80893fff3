/*
 * These are the teaching main window's toolbar handlers: closing popups, starting a quick answer
 * (抢答), screen-broadcast settings, pushing the screen, opening the shared tool windows, opening
 * local files, and showing and exporting class statistics. Most handlers first record an operation
 * code with DataStatisticsController and then show a window held by
 * ManageWindows.m_staticmanagewindows. Shared fields link the handlers: the Set…Selected flags and
 * is_bMouseEnterThreeBtn decide when the arrow tool comes back, CurrntFun names the running
 * interaction, and m_settingwin is the open settings dialog. m_bNeedShowStatisticWindow,
 * m_bIsShowStatisticWindow and m_StatictisData tie a statistics request to the background export
 * thread that waits for the window and then exports it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.ScreenBroadcast;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using ObviBex;
using log4net;
using Microsoft.Win32;

namespace RalvaRia.SyreMex.Windows
{
    public partial class TeachingMainWindows : Window
    {
        /// <summary>
        /// 学科工具箱Popup关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Popup_subjecttool_Closed(object sender, EventArgs e)
        {
            // Clears this popup's own flag first, because the check below includes
            // SetSubjectToolSelected and could never pass while it is still set.
            SetSubjectToolSelected = false;
            // The arrow tool is restored only when no other tool or popup flag is set and the
            // pointer is not over the three-button group. For example, closing this popup while
            // the paint brush is selected leaves the brush selected.
            if (!SetOnlineStuSelected && !SetPaintBrushSelected && !SetRubberSelected && !SetCoursePackageSelected &&
                !SetCoursePackageSelected1 && !SetCoursePackageSelected2 && !SetSubjectToolSelected &&
                !SetInteractionSelected && !is_bMouseEnterThreeBtn)
            {
                SetArrowSelected = true;
            }
        }

        /// <summary>
        /// 课堂互动Popup关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Popup_interaction_Closed(object sender, EventArgs e)
        {
            // Clears the interaction flag before the check below, which also tests
            // SetInteractionSelected; the same rule as the subject-tool popup follows.
            SetInteractionSelected = false;
            if (!SetOnlineStuSelected && !SetPaintBrushSelected && !SetRubberSelected && !SetCoursePackageSelected &&
                !SetCoursePackageSelected1 && !SetCoursePackageSelected2 && !SetSubjectToolSelected &&
                !SetInteractionSelected && !is_bMouseEnterThreeBtn)
            {
                SetArrowSelected = true;
            }
        }

        /// <summary>
        /// 鼠标放在三个按钮上时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_BtnGroup_MouseEnter(object sender, MouseEventArgs e)
        {
            // Read by both popup Closed handlers: while this is true they leave SetArrowSelected
            // unchanged.
            is_bMouseEnterThreeBtn = true;
        }

        /// <summary>
        /// 离开三个按钮上时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_BtnGroup_MouseLeave(object sender, MouseEventArgs e)
        {
            // Once the pointer leaves the group, a later popup close can fall back to the arrow
            // tool again.
            is_bMouseEnterThreeBtn = false;
        }

        /// <summary>
        /// 客户端请求抢答点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_QuickRobBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs before any guard, so the tool grids close even when the request is rejected
                // below.
                CloseThreeToolGrid();
                // Any broadcast mark other than "0" blocks quick answer. The alert text names the
                // forwarding side or the live side when the mark equals one of those two
                // constants.
                if (DsUseParam.m_staticuseparam.m_broadcastmark != "0")
                {
                    // If the mark matches neither constant, showstr stays empty and the alert
                    // shows no message text.
                    string showstr = "";
                    if (DsUseParam.m_staticuseparam.m_broadcastmark == ClientScreenBroadcastParam.is_from_return)
                        showstr = "该功能无法在“转发端”使用！";
                    else if (DsUseParam.m_staticuseparam.m_broadcastmark == ClientScreenBroadcastParam.is_from_broad)
                        showstr = "该功能无法在“直播端”使用！";
                    DsAlertWindow alert = new DsAlertWindow("提示", showstr, "确定");
                    // The alert is stored as the current alert in the shared window manager before
                    // the modal ShowDialog call blocks.
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();
                    return;
                }

                // Quick answer is also refused on a screen flagged as the robber screen.
                if (DsUseParam.m_staticuseparam.m_bIsRobberScreen == true)
                {
                    DsAlertWindow alert = new DsAlertWindow("提示", "该功能在当前屏上不可用！", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();
                    return;
                }

                // A class id of "0" is rejected. The start message below is published on a topic
                // built from this class id.
                if (SysInfoData.m_staticsysinfodata.m_currentclassid == "0")
                {
                    DsAlertWindow alert = new DsAlertWindow("提示", "该功能仅在课堂模式下可用！", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();
                    return;
                }
                
                // CurrntFun names the interaction in progress. Empty means none, so quick answer
                // starts. When it is already "Robber", neither branch runs and the click does
                // nothing.
                if (CurrntFun.Equals(""))
                {
                    ManageWindows.m_staticmanagewindows.m_quickRobAnswerWindow.Show();
                    // The same QuickRobJson(0, "", "") payload is published twice, once on the
                    // teacher-scoped topic and once on the class-scoped topic.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MqttTools.TOPICPREFIX + UserData.m_staticuserdata.GetTeacherID() + "/QuickRob",
                        JsonTool.m_staticjsontool.QuickRobJson(0, "", ""));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(MqttTools.ClassTOPICPREFIX + SysInfoData.m_staticsysinfodata.m_currentclassid + "/QuickRob",
                        JsonTool.m_staticjsontool.QuickRobJson(0, "", ""));
                    // Set after both sends, so a second click lands in the "Robber" case and
                    // starts nothing new.
                    CurrntFun = "Robber";
                }
                else if (!CurrntFun.Equals("Robber"))
                {
                    
                    // Another interaction is running. Its name from CurrntFun goes into the prompt
                    // asking the teacher to close it first.
                    DsCloseTipWindow alert = new DsCloseTipWindow("请关闭" + CurrntFun + "后进入抢答！", "确定", "取消");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();
                    // alert.flag is read after the modal dialog returns, and only a true value
                    // continues.
                    if (alert.flag)
                    {
                        // CloseAllInteraction runs first. The handler then calls itself with null
                        // arguments, which it never reads, so every guard is checked again and the
                        // empty-CurrntFun branch can start the quick answer.
                        CloseAllInteraction();
                        this.m_QuickRobBtn_Click(null, null);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one from the MQTT sends or the alert windows, is logged
                // with its stack trace and not rethrown to the UI.
                InfoLog.write("客户端请求抢答点击事件错误:" + ex.Message + ":" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 直播设置点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_BroadcastSettingBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Unlike quick answer, the message here inserts m_broadcastname directly rather
                // than choosing text by mark.
                if (DsUseParam.m_staticuseparam.m_broadcastmark != "0")
                {
                    DsAlertWindow alert = new DsAlertWindow("提示", "该功能无法在“" + DsUseParam.m_staticuseparam.m_broadcastname + "”中使用！", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();
                    return;
                }
                // m_settingwin is non-null only while the modal dialog is open. This check blocks
                // a second dialog, and resetting the field after ShowDialog returns allows the
                // next open. RefreshSettingWindowState also reads this field.
                if (m_settingwin == null)
                {
                    m_settingwin = new ScreenBroadCastSettingWindow();
                    // The dialog is seeded with the remembered-quality flag and the current
                    // quality from SystemConfigInfo.
                    m_settingwin.SetData(SystemConfigInfo.m_RemeberScreenBroadCastQuality, SystemConfigInfo.m_ScreenBroadCastQuality);
                    m_settingwin.Owner = this;
                    m_settingwin.ShowDialog();
                    m_settingwin = null;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("直播设置点击事件错误:" + ex.Message + ":" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 设置窗体读取配置文件，刷新配置窗体状态
        /// </summary>
        /// <param name="quality"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshSettingWindowState(string quality)
        {
            // The field is copied into a local, so the reset to null after the dialog closes
            // cannot change the reference between the null check and its use.
            ScreenBroadCastSettingWindow settingwin = m_settingwin;
            if (settingwin != null)
            {
                // Dispatcher.Invoke runs the update synchronously on the dialog's own thread, so
                // other threads may call this method. A hidden dialog is skipped. The remembered
                // flag is re-read from SystemConfigInfo, while the quality comes from the
                // argument.
                settingwin.Dispatcher.Invoke(new Action(delegate ()
                {
                    if (settingwin.Visibility == Visibility.Visible)
                    {
                        settingwin.SetData(SystemConfigInfo.m_RemeberScreenBroadCastQuality, quality);
                    }
                }));
            }
        }

        /// <summary>
        /// 推送屏幕点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]

        private void OnClick_PushScreenBtn(object sender, RoutedEventArgs e)
        {
            // A visible m_SecondMainGrid selects the BeginClass statistic code, otherwise the
            // InClass code. The appraise and group-score handlers use the same test.
            string code = (m_SecondMainGrid.Visibility == Visibility.Visible) ? KeyCodeIconUtils.KeyIndex_BeginClass_PushScreen : KeyCodeIconUtils.KeyIndex_InClass_PushScreen;
            DataStatisticsController.m_DataStatisticsController.AddOperCode(code);
            // The push-screen window is shown and un-minimized only if it exists. The student-list
            // request below is sent in either case.
            if (ManageWindows.m_staticmanagewindows.m_PushScreenWindow != null)
            {
                ManageWindows.m_staticmanagewindows.m_PushScreenWindow.Show();
                ManageWindows.m_staticmanagewindows.m_PushScreenWindow.WindowState = WindowState.Normal;
            }
            // Publishes a student-list request on the fixed STULISTREQUIRETOPIC topic.
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MqttTools.STULISTREQUIRETOPIC, JsonTool.m_staticjsontool.SendStuListRequire());
        }
        /// <summary>
        /// 对外开放接口，关闭所有
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseAllInteractionFromOutSide()
        {
            // Public entry point so code outside this window can run the private
            // CloseAllInteraction.
            CloseAllInteraction();
        }

        /// <summary>
        /// 对外开放接口，打开投票窗口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenVoteFromOutSide()
        {
            // Reuses the vote button handler with null sender and args, so outside callers go
            // through the same path as a click.
            this.m_VoteBtn_Click(null, null);
        }

        /// <summary>
        /// 点赞页面点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAppraiseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string code = (m_SecondMainGrid.Visibility == Visibility.Visible) ? KeyCodeIconUtils.KeyIndex_BeginClass_Appraise : KeyCodeIconUtils.KeyIndex_InClass_Appraise;
                DataStatisticsController.m_DataStatisticsController.AddOperCode(code);

                // Show followed by Activate brings the window to the front even if it is already
                // open.
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.Show();
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.Activate();
            }
            catch (Exception ex)
            {
                InfoLog.write("点赞页面点击事件错误:" + ex.Message + ":" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 更换界面背景点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClickChangeBackGround(object sender, RoutedEventArgs e)
        {
            try
            {
                // Always records the InClass code; there is no m_SecondMainGrid test here.
                DataStatisticsController.m_DataStatisticsController.AddOperCode(KeyCodeIconUtils.KeyIndex_InClass_ChangeBackGround);
                ManageWindows.m_staticmanagewindows.m_ChangeBackground.Show();
            }
            catch (Exception ex)
            {
                InfoLog.write("更换界面背景点击事件错误:" + ex.Message + ":" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 班级信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClickClassInfo(object sender, RoutedEventArgs e)
        {
            try
            {
                DataStatisticsController.m_DataStatisticsController.AddOperCode(KeyCodeIconUtils.KeyIndex_InClass_ClassInfo);
                ManageWindows.m_staticmanagewindows.m_ClassInfoWindow.Show();
            }
            catch (Exception ex)
            {
                InfoLog.write("班级信息点击事件错误:" + ex.Message + ":" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 扫码连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_QR(object sender, RoutedEventArgs e)
        {
            try
            {
                DataStatisticsController.m_DataStatisticsController.AddOperCode(KeyCodeIconUtils.KeyIndex_InClass_Tools_QRCONNECT);
                // Closes the menu popup before the QR window appears.
                popup_menu.IsOpen = false;
                // Show and SetData run only when the QR window is not already visible, so clicking
                // again while it is open does not reload its data.
                if (ManageWindows.m_staticmanagewindows.m_QRwindow.Visibility != Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_QRwindow.Show();
                    // SetData is called after Show, with the JSON string from
                    // IcomNetTool.ConcatJson().
                    ManageWindows.m_staticmanagewindows.m_QRwindow.SetData(IcomNetTool.ConcatJson());
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("扫码连接点击事件错误:" + ex.Message + ":" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 显示下载列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowDownloadList(object sender, RoutedEventArgs e)
        {
            DataStatisticsController.m_DataStatisticsController.AddOperCode(KeyCodeIconUtils.KeyIndex_InClass_DownloadList);
            // Works as a toggle: a visible download list is hidden, otherwise it is shown.
            if (ManageWindows.m_staticmanagewindows.m_DownloadListWindow.Visibility == Visibility.Visible)
            {
                ManageWindows.m_staticmanagewindows.m_DownloadListWindow.Hide();
            }
            else
            {
                ManageWindows.m_staticmanagewindows.m_DownloadListWindow.Show();
            }
        }

        /// <summary>
        /// 点击打开本地资源按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_localsource_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataStatisticsController.m_DataStatisticsController.AddOperCode(KeyCodeIconUtils.KeyIndex_InClass_Tools_LocalSource);

                //手动执行垃圾处理程序                
                this.Dispatcher.Invoke(delegate ()
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                });
                OpenFileDialog dlg = new OpenFileDialog();
                // Several files may be selected, but only dlg.FileName, the first selection, is
                // handled below.
                dlg.Multiselect = true;
                dlg.Title = "打开本地资源";
                dlg.Filter = "所有文件(*.*)|*.*";
                // ShowDialog returns a nullable bool, and Value is true only when the user
                // confirms.
                if (dlg.ShowDialog().Value)
                {
                    string selectedpath = dlg.FileName;
                    string ext = System.IO.Path.GetExtension(selectedpath);

                    // StartsWith(".ppt") matches .ppt, .pptx and .pptm. The test is
                    // case-sensitive, so ".PPT" goes to the shell-open branch. The office side is
                    // notified before the file starts, and the path is sent after it.
                    if (ext.StartsWith(".ppt"))
                    {
                        PreLessonAssistantHandler.SendMessageToOffice(WindowActionCode.Action_InClassOpenOffice, "");
                        this.StartExeToPPT(selectedpath, "");
                        PreLessonAssistantHandler.SendMessageToOffice(WindowActionCode.Action_InClassPPTAssigment, selectedpath);
                    }
                    else if (ext == ".jpg" || ext == ".png" || ext == ".bmp" || ext == ".jpeg" || ext == ".gif")
                    {
                        PicViewWindow alert = new PicViewWindow();
                        alert.strImgPath = selectedpath;
                        alert.strImgName = System.IO.Path.GetFileName(selectedpath);
                        alert.Show();
                        alert.Topmost = true;
                        // The picture window is made topmost after Show and registered with
                        // MiniMizeDelegate under the SUBJECTTOOl type.
                        MiniMizeDelegate(alert, MiniMizeWindowType.SUBJECTTOOl);
                    }
                    else
                    {
                        try
                        {
                            // The "open" verb asks the shell to open the file with its associated
                            // program.
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                            {
                                Verb = "open",
                                FileName = selectedpath
                            });
                        }
                        catch (Exception exception)
                        {
                            InfoLog.write("打开本地资源错误3tryExec：" + exception.Message, true);
                            // If the shell open fails, Explorer is started with /select instead.
                            // Quotes are stripped from the path and it is wrapped in quotes again,
                            // so C:\a b\x.dat becomes /select,"C:\a b\x.dat".
                            System.Diagnostics.Process proc = new System.Diagnostics.Process();
                            proc.EnableRaisingEvents = false;
                            proc.StartInfo.FileName = "explorer";
                            proc.StartInfo.Arguments = @"/select," + "\"" + selectedpath.Replace("\"", "") + "\"";
                            proc.Start();
                        }

                    }
                }

            }
            catch (Exception)
            {
                // The outer catch logs only a fixed text, without the exception details.
                InfoLog.write("打开本地资源错误", true);
            }
        }
        /// <summary>
        /// 班级统计点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_ClassStatisticalBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataStatisticsController.m_DataStatisticsController.AddOperCode(KeyCodeIconUtils.KeyIndex_InClass_Tools_ClassStatisticData);
                popup_menu.IsOpen = false;
                // m_bNeedShowStatisticWindow acts as an in-progress flag: while it is true,
                // further clicks return at once. ExportClassStatisticData clears it after a
                // successful export.
                if (m_bNeedShowStatisticWindow)
                {
                    return;
                }
                m_bNeedShowStatisticWindow = true;
                // This path passes a non-null sender to SendStatisticalInfo; the export path
                // passes null.
                SendStatisticalInfo(new object(), null);
            }
            catch (Exception ex)
            {
                InfoLog.write("班级统计点击事件错误:" + ex.Message + ":" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 点击班级统计下载按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void m_ClassExportBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popup_menu.IsOpen = false;
                // A WinForms FolderBrowserDialog is used for choosing the folder. Nothing is
                // exported unless the user presses OK.
                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                fbd.Description = "请选择保存路径";
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string exportFilePath = fbd.SelectedPath;
                    this.ExportClassStatisticData(exportFilePath, sender);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("点击班级统计下载按钮错误:" + ex.Message + ":" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 数据统计分析下载
        /// </summary>
        /// <param name="exportFilePath"></param>
        /// <param name="sender"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportClassStatisticData(string exportFilePath, object sender)
        {
            // The export waits for the statistics window, so the report request asks for it.
            m_bNeedShowStatisticWindow = true;
            // The statistics request goes out on the calling thread; the waiting and exporting
            // then move to a worker thread.
            SendStatisticalInfo(null, null);
            // The worker polls m_bIsShowStatisticWindow once per second, with no time limit,
            // before it reads anything from the statistics window.
            Thread thread = new Thread(delegate ()
            {
                //等待统计窗口打开
                while (!m_bIsShowStatisticWindow)
                {
                    Thread.Sleep(1000);
                }

                try
                {
                    // Order matters: the chart data is read first, CopyFileToTempDir then rewrites
                    // file names inside it, and only after that does the Excel export run. The
                    // flag is cleared only when all three succeed; after a caught exception it
                    // stays true.
                    m_StatictisData = ManageWindows.m_staticmanagewindows.m_ClasstatisticalWindow.GetTimeChartData();
                    this.CopyFileToTempDir();

                    ManageWindows.m_staticmanagewindows.m_ClasstatisticalWindow.ExportExcel(exportFilePath);
                    m_bNeedShowStatisticWindow = false;
                }
                catch (Exception ex)
                {
                    InfoLog.write("点击班级统计下载按钮错误1:" + ex.Message + ":" + ex.StackTrace, true);
                }
            });
            // A background thread does not keep the process alive on exit, even while it is still
            // polling.
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// clone文件夹并重命名文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyFileToTempDir()
        {
            try
            {
                try
                {
                    // A missing temp folder is created, and an existing one is passed to
                    // DeleteFolder. Errors here are logged, and the copying below still runs.
                    if (!Directory.Exists(SysInfoData.m_staticsysinfodata.m_temppath))
                    {
                        Directory.CreateDirectory(SysInfoData.m_staticsysinfodata.m_temppath);
                    }
                    else
                    {
                        DSUtil.StaticFunctionHelper.DeleteFolder(SysInfoData.m_staticsysinfodata.m_temppath);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("clone文件夹并重命名文件错误:" + ex.Message + ":" + ex.StackTrace, true);
                }

                // Only files directly inside the upload folder are copied; subfolders are skipped.
                if (Directory.Exists(SysInfoData.m_staticsysinfodata.m_sysuploadpath))
                {
                    String[] strFile1 = System.IO.Directory.GetFileSystemEntries(SysInfoData.m_staticsysinfodata.m_sysuploadpath);
                    foreach (String fileOrDirName1 in strFile1)
                    {
                        if (!Directory.Exists(fileOrDirName1))
                        {
                            if (File.Exists(fileOrDirName1))
                            {
                                string filename = System.IO.Path.GetFileName(fileOrDirName1);
                                string fileext = System.IO.Path.GetExtension(fileOrDirName1);
                                string filenamenoext = System.IO.Path.GetFileNameWithoutExtension(fileOrDirName1);
                                // The "N" format gives 32 hex digits with no hyphens, so each copy
                                // gets a distinct name.
                                string newfilename = System.Guid.NewGuid().ToString("N");//需要唯一的

                                // For example, upload\photo.jpg is copied to
                                // temp\photo___<guid>.jpg.
                                File.Copy(fileOrDirName1, SysInfoData.m_staticsysinfodata.m_temppath + "\\" + filenamenoext + "___" + newfilename + fileext);

                                // Every occurrence of the full name "photo.jpg" in m_StatictisData
                                // becomes the bare GUID, with neither the original stem nor the
                                // extension.
                                m_StatictisData = m_StatictisData.Replace(filename, newfilename);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while copying or renaming are logged here. The export caller then
                // continues with whatever data has been rewritten so far.
                InfoLog.write("clone文件夹并重命名文件错误1:" + ex.Message + ":" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 小组积分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_GroupScoreBtn_Click(object sender, RoutedEventArgs e)
        {
            // Chooses the BeginClass or InClass code with the same m_SecondMainGrid test as the
            // other handlers.
            string code = (m_SecondMainGrid.Visibility == Visibility.Visible) ? KeyCodeIconUtils.KeyIndex_BeginClass_GroupScore : KeyCodeIconUtils.KeyIndex_InClass_GroupScore;
            DataStatisticsController.m_DataStatisticsController.AddOperCode(code);
            // The interaction popup is closed before the group-score window opens.
            popup_interaction.IsOpen = false;
            ManageWindows.m_staticmanagewindows.m_GroupScoreWindow.Show();
            // After Show, a window that is still minimized is restored to the normal state so the
            // teacher can see it.
            if (ManageWindows.m_staticmanagewindows.m_GroupScoreWindow.Visibility == Visibility.Visible && ManageWindows.m_staticmanagewindows.m_GroupScoreWindow.WindowState == WindowState.Minimized)
            {
                ManageWindows.m_staticmanagewindows.m_GroupScoreWindow.WindowState = WindowState.Normal;
            }
        }
    }
}
