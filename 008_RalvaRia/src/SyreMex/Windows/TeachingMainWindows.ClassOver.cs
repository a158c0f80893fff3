/*
 * Ends a class session from the main teaching window and turns pages of the current lesson.
 * OnClick_m_ClessOverBtn asks for confirmation when the user clicks and uses m_isbOverClass so
 * only one run can happen at a time. It then sends end-of-class notices and clears shared statics
 * on DsUseParam, SysInfoData and DataStatisticsController. It also stops timers, closes tool
 * windows and helper processes, writes pen and background settings to the config XML through
 * WriteXmlWithSelectPenColor, and finally closes this window. The work is split into three try
 * blocks, so a failure in one phase is logged and the later phases still run. The two paging
 * handlers pick what to do from TeachCondition: an Office message for PPT, or the prepare-lesson
 * handler's page navigation.
 */
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.UpLoadAndDownLoad;
using MahApps.Metro.Controls;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using CalteLio.Tools.CommonTools;
using RalvaRia.SyreMex.Tool;
using ObviBex;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// Interaction logic for TeachingMainWindows.xaml
    /// </summary>
    public partial class TeachingMainWindows : Window, IDisposable
    {
        /// <summary>
        /// Ends the class. Code can call it with null sender and e. Then no operation code is
        /// recorded and no confirmation dialog appears, and later the owner-window switch for
        /// non-Normal teaching is skipped because sender is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClick_m_ClessOverBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Records operation code "1" when m_SecondMainGrid is visible and "4" otherwise. A
                // call with null e records nothing.
                if (e != null)
                {
                    var sprog = m_SecondMainGrid.Visibility == Visibility.Visible ? "1" : "4";
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(sprog);
                }

                // Guard against running twice. The flag is set only after confirmation and is
                // cleared on the last line. Each phase catches its own exceptions, so a failure
                // inside a phase does not leave the flag stuck at true.
                if (m_isbOverClass)
                {
                    return;
                }

                // Asks for confirmation only when both sender and e are non-null, and uses
                // different wording when offline. The dialog is stored in ManageWindows before it
                // is shown modally. If the user cancels, the method returns before m_isbOverClass
                // is set, so no state changes.
                if (sender != null && e != null)
                {
                    var temptext = "确定要下课吗？";
                    if (ObvoTor.SystemConfigInfo.s_IsOffline)
                    {
                        temptext = "确定要结束授课吗？";
                    }
                    DsConfirmWindow alertwindow = new DsConfirmWindow(temptext, "提示", "");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                    alertwindow.ShowDialog();
                    if (!alertwindow.Sure)
                    {
                        return;
                    }
                }

                m_isbOverClass = true;


                // Clears per-class fields on the shared use-parameter object. m_ischecked is left
                // alone here because the file-writing step further down reads it and resets it.
                if (DsUseParam.m_staticuseparam != null)
                {
                    DsUseParam.m_staticuseparam.m_isCheckUseEvreDorBox = 0;
                    DsUseParam.m_staticuseparam.m_classid = "";
                    DsUseParam.m_staticuseparam.m_restoremsglist.Clear();
                    // 关闭“请韪仔细听讲”
                    DsUseParam.m_staticuseparam.m_listencarefully = "0";
                    DsUseParam.m_staticuseparam.m_broadcastmark = "0";
                    DsUseParam.m_staticuseparam.m_broadcastname = "";
                    DsUseParam.m_staticuseparam.m_monitoruser = "";
                }

                //将广播配置恢复到初始状态
                StaticFunctionHelper.UpdateXmlAttribute(SystemConfigInfo.s_ConfigXmlPath, "", new string[]
                {
                    "lastScreenBroadCastQuality",
                    "remeberLastScreenBroadCastQuality"
                }, new string[]
                {
                    SystemConfigInfo.m_ScreenBroadCastQuality, SystemConfigInfo.m_RemeberScreenBroadCastQuality.ToString().ToLower()
                });

                //发送下课通知
                if (SystemConfigInfo.s_IsOffline)
                {
                    //发送下课通知
                    ManageWindows.m_staticmanagewindows.m_CourseForm.SendClassIsOver();
                    //保存数据
                    m_ClassExportBtn_Click(null, null);
                }
                else if (SystemConfigInfo.s_bUseForm)
                {
                    // When online with s_bUseForm set, the end-of-class notice goes through
                    // m_CourseForm; otherwise it goes through m_CourseWindow. The offline branch
                    // above also exports class data by calling the export handler with null
                    // arguments.
                    ManageWindows.m_staticmanagewindows.m_CourseForm.SendClassIsOver();
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_CourseWindow.SendClassIsOver();
                }

                if (ManageWindows.m_staticmanagewindows.m_ClassInfoWindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_ClassInfoWindow.HideWindow();
                }
                // Stops any screen recording still running, passing true.
                ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.StopRecScreen(true);
                // Statistics and class state are sent only when online. Both calls run before
                // ResetAllData and the SysInfoData resets below, so any counters they read still
                // hold this class's values.
                if (!SystemConfigInfo.s_IsOffline)
                {
                    SendStatisticalInfo(null, null);
                    SendClassStateInfo(null, null);
                }
                DataStatisticsController.m_DataStatisticsController.ResetAllData();

                // Per-item counters restart at 1, while the usage tallies that follow restart at
                // 0.
                SysInfoData.m_staticsysinfodata.m_Pic_Count = 1;
                SysInfoData.m_staticsysinfodata.m_Movie_Count = 1;
                SysInfoData.m_staticsysinfodata.m_ClassTest_Count = 1;
                SysInfoData.m_staticsysinfodata.m_SelectQuestion_Count = 1;

                SysInfoData.m_staticsysinfodata.m_voteNum = 0;
                SysInfoData.m_staticsysinfodata.m_sharePicNum = 0;
                SysInfoData.m_staticsysinfodata.m_collectPicNum = 0;
                SysInfoData.m_staticsysinfodata.m_screenshotQuestionNum = 0;
                // Empties the lesson-package attributes and the stored class-test and question
                // JSON so the next class starts with empty collections.
                SysInfoData.m_staticsysinfodata.m_lessionpackage_attributes.Clear();
                // 清空私有题库的试卷以及成绩的情况
                SysInfoData.m_staticsysinfodata.m_classTest_json.Clear();
                SysInfoData.m_staticsysinfodata.m_selectQuestion_json.Clear();
                // 清空开课时保存的数据
                SysInfoData.m_staticsysinfodata.m_StartClassID = "";
                SysInfoData.m_staticsysinfodata.m_DTStartTime = "";
                SysInfoData.m_staticsysinfodata.m_BeenOnlineList.Clear();
                SysInfoData.m_staticsysinfodata.m_resourceUseNum = 0;
                SysInfoData.m_staticsysinfodata.m_validTimeStart = DateTime.MinValue;
                SysInfoData.m_staticsysinfodata.m_SpotlightNum = 0;
                SysInfoData.m_staticsysinfodata.m_MagnifierNum = 0;
                SysInfoData.m_staticsysinfodata.m_TimerWinNum = 0;//点击计数器的次数
                SysInfoData.m_staticsysinfodata.m_WhiteboradNum = 0;
                SysInfoData.m_staticsysinfodata.m_ClassroomStatisticNum = 0;
                SysInfoData.m_staticsysinfodata.m_SubjectToolUseNum = 0;
                //微课统计
                SysInfoData.m_staticsysinfodata.m_CalteLio_PicNum = 0;
                SysInfoData.m_staticsysinfodata.m_CalteLio_MovieNum = 0;
                //课堂教学统计
                SysInfoData.m_staticsysinfodata.m_CutPicNum = 0;
                SysInfoData.m_staticsysinfodata.m_RecordScreenNum = 0;


                // Hides the appraisal window and sets its m_type back to 1.
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.HideWindow();
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;

                // Both timers stop after the last statistics and state messages above were sent.
                m_classstateTimer.Stop();
                m_statisticalTimer.Stop();

                //将试卷工具还原
                try
                {
                    // dstest is marked IsDisposed before Close, and both dstest and prestw are
                    // then nulled. Any exception is logged and end-of-class handling continues.
                    if (dstest != null)
                    {
                        dstest.IsDisposed = true;
                    }
                    dstest?.Close();
                    dstest = null;

                    prestw?.Close();
                    prestw = null;
                }
                catch (Exception ex)
                {
                    InfoLog.write("IsDisposed同屏异常:" + ex.Message + "\r\nStackTrace:" + ex.StackTrace, true);
                }
                SysInfoData.m_staticsysinfodata.m_bShowBroadcastBtn = false;

                ManageWindows.m_staticmanagewindows.m_ClassInfoWindow.StopTimer();
                // WriteXmlWithSelectPenColor runs before the two assignments below. The config
                // file therefore keeps the background and pen color used in this class, while the
                // in-memory values go back to 1 and 9.
                ClosePen();
                //将墨迹设置到默认
                WriteXmlWithSelectPenColor();

                SysInfoData.m_staticsysinfodata.m_SelectBackgroud = 1;
                SysInfoData.m_staticsysinfodata.m_SelectPenColor = 9;

                //生成idealbox上课文件
                if (SysInfoData.m_staticsysinfodata.m_currentclassid == "0-0")
                {
                    // When the class id is "0-0", only WriteTxtContent1 runs. Otherwise
                    // WriteTxtContent3 runs if m_ischecked is set, and that also flips m_ischecked
                    // off and m_ischecksuccess on; WriteTxtContent2 always runs. These are
                    // thread-pool tasks that nothing waits for, so their exceptions never reach
                    // this method's catch.
                    Task.Factory.StartNew(() => { WriteTxtController.m_writeTxtController.WriteTxtContent1(); });
                }
                else
                {
                    //电子教室课程处理
                    if (DsUseParam.m_staticuseparam.m_ischecked)
                    {
                        Task.Factory.StartNew(() => { WriteTxtController.m_writeTxtController.WriteTxtContent3(); });
                        DsUseParam.m_staticuseparam.m_ischecked = false;
                        DsUseParam.m_staticuseparam.m_ischecksuccess = true;
                    }
                    Task.Factory.StartNew(() => { WriteTxtController.m_writeTxtController.WriteTxtContent2(); });
                }

                // m_CourseForm is closed and nulled only here, after the SendClassIsOver calls
                // above have used it.
                if (ManageWindows.m_staticmanagewindows.m_CourseForm != null)
                {

                    ManageWindows.m_staticmanagewindows.m_CourseForm.Close();
                    ManageWindows.m_staticmanagewindows.m_CourseForm = null;
                }

                if (ManageWindows.m_staticmanagewindows.m_ToolListForm != null)
                {
                    ManageWindows.m_staticmanagewindows.m_ToolListForm.Close();
                    ManageWindows.m_staticmanagewindows.m_ToolListForm = null;
                }
                // Releases PPT thumbnails and stops pending downloads.
                DisposePPTThumb();
                DSDownLoad.ExitDownLoad();

                // Resets window ownership in both ManageWindows and ManageUITool.
                ManageWindows.m_staticmanagewindows.ResetOwner();
                ManageWindows.m_staticmanagewindows.ResetOwner1();
                ManageUITool.ResetOwner();

                // 窃屏把
                try
                {
                    // Closes every screen share and switches the push-screen window back to screen
                    // 1. Any exception in this block is swallowed without logging.
                    StaticExceptionTool.CloseAllScreens();
                    DsUseParam.m_staticuseparam.m_bIsRobberScreen = false;
                    // 切换回窃屏
                    if (ManageWindows.m_staticmanagewindows.m_PushScreenWindow != null)
                    {
                        ManageWindows.m_staticmanagewindows.m_PushScreenWindow.ChangeScreenNum(1, false);
                    }

                }
                catch (Exception)
                {
                }

                // 关闭音频广播
                ShutDownBroadcast();

                // 清空批注工具menu画板的数据
                ManageWindows.m_staticmanagewindows.m_handwriteboardwindow.ClearAllStrokes();
                // Resets the teaching timer. The handwriting-board server connection is stopped
                // only for robot-pen or cloud classrooms.
                ManageWindows.m_staticmanagewindows.m_timerWindow.ResetTeachingTimer();
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    HandWriteBoardTool.m_HandWriteBoardTool.StopConnectServer();
                }

                // 给准备授课抛下课指令
                PreLessonAssistantHandler.SendMessageToOffice("1011", "");

                //清空图片上传的信息
                if (StaticVariableEnum.jsUploadModel != null)
                {
                    // Clears upload state only when the upload model exists.
                    StaticVariableEnum.jsUploadModel.ClearALL();
                }
                // Resets m_index to 0 for the next session.
                this.m_index = 0;

            }
            catch (Exception ex)
            {
                // Logs the failure of this first phase. The next two phases still run.
                InfoLog.write("下课异常:" + ex.Message + "\r\nStackTrace:" + ex.StackTrace, true);
            }

            //先关闭三个工具的Grid,会影响到后边的代码执行，这里采用try-catch
            try
            {
                // CloseThreeToolGrid and ChangeBackground.Reset sit in their own try block, so a
                // failure there is logged without blocking window cleanup below.
                CloseThreeToolGrid();
                ManageWindows.m_staticmanagewindows.m_ChangeBackground.Reset();
                InfoLog.write("下课完成：ChangeBackground", true);
            }
            catch (Exception ex)
            {
                InfoLog.write("下课异常ChangeBackground.Reset():" + ex.Message, true);
            }

            try
            {
                // Stops further display, clears all embedded browser instances, and hides all
                // windows while cancelling their listeners.
                SysInfoData.m_staticsysinfodata.m_isshow = false;  //退出时不显示了
                ManageWindows.m_staticmanagewindows.ClearAllCef();
                ManageWindows.m_staticmanagewindows.HideAllWindow_CancelListen();

                if (ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_classmembershowwindow.HideWindow();
                }
                // The magnifier and spotlight close through their own close-button handlers with
                // null arguments, so each window runs its usual close logic.
                if (magnifierWindow != null && magnifierWindow.Visibility == Visibility.Visible)
                {
                    magnifierWindow.OnClick_CloseBtn(null, null);
                }
                if (spotlightWindow != null && spotlightWindow.Visibility == Visibility.Visible)
                {
                    spotlightWindow.OnClick_CloseBtn(null, null);
                }
                // subjectprewindow is only hidden, while lesson is closed. Both are touched only
                // when non-null and visible.
                if (subjectprewindow != null)
                {
                    if (subjectprewindow.Visibility == Visibility.Visible)
                    {
                        subjectprewindow.Hide();
                    }
                }
                if (lesson != null)
                {
                    if (lesson.Visibility == Visibility.Visible)
                    {
                        lesson.Close();
                    }
                }

                // 清空当前广播的内容
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();

                // In both teaching types, only the PrepareAss condition ends the prepare-lesson
                // session; every other condition does nothing here.
                if (StaticVariableEnum.m_TeachingType == TeachingType.Normal)
                {
                    switch (TeachCondition)
                    {
                        case TeachTypeEnum.PrepareAss:
                            PreLessonAssistantHandler.EndLesson();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (TeachCondition)
                    {
                        case TeachTypeEnum.PrepareAss:
                            //授课结束了
                            PreLessonAssistantHandler.EndLesson();
                            break;
                        default:
                            break;
                    }
                }


                // Marks the class as ended before this window closes.
                StaticVariableEnum.ctClassType = ClassType.ClassEND;
                if (StaticVariableEnum.m_TeachingType != TeachingType.Normal)
                {
                    // For non-Normal teaching with a real sender, if OwnerWindow is hidden,
                    // pending dispatcher work is pumped first. Then
                    // OwnerWindow.ChangeUserFromOutSide(false, false) is called.
                    if (sender != null)
                    {
                        if (OwnerWindow.Visibility != Visibility.Visible)
                        {
                            //强制刷新
                            DispatcherHelper.DoEvents();

                            OwnerWindow.ChangeUserFromOutSide(false, false);
                        }
                    }
                }
                InfoLog.write("下课完成：DoEvents", true);
                // Closes this window, then pumps the dispatcher so the close is processed before
                // the method returns.
                Close();

                DispatcherHelper.DoEvents();
            }
            catch (Exception ex)
            {
                InfoLog.write("下课异常：" + ex.Message + "\r\nStackTrace:" + ex.StackTrace, true);
            }

            // Clears the guard after all three phases, whether or not any of them logged an
            // exception.
            m_isbOverClass = false;
        }
        /// <summary>
        /// Loads the config XML and updates the first User element whose DD attribute equals
        /// UserInfo.s_person_id. It sets B to m_SelectBackgroud, PC to m_SelectPenColor and DELETE
        /// to m_DeleteClassFileSetting. If no element matches, the file is saved unchanged. Load or
        /// save errors are logged and not rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteXmlWithSelectPenColor()
        {
            try
            {
                // 写入xml配置文件中
                XmlDocument doc = new XmlDocument();
                doc.Load(SystemConfigInfo.s_ConfigXmlPath);
                XmlNodeList nodelist = doc.DocumentElement.GetElementsByTagName("User");
                // The loop breaks after the first match, so if several User elements share the id,
                // only the first is updated.
                foreach (XmlElement node in nodelist)
                {
                    if (node.GetAttribute("DD") == UserInfo.s_person_id)
                    {
                        node.SetAttribute("B", SysInfoData.m_staticsysinfodata.m_SelectBackgroud.ToString());
                        node.SetAttribute("PC", SysInfoData.m_staticsysinfodata.m_SelectPenColor.ToString());
                        node.SetAttribute("DELETE", SysInfoData.m_staticsysinfodata.m_DeleteClassFileSetting.ToString());
                        break;
                    }

                }
                doc.Save(SystemConfigInfo.s_ConfigXmlPath);
            }
            catch (Exception ex)
            {
                InfoLog.write("写入上次选中笔的颜色异常：" + ex.Message + "\r\nStackTrace:" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Kills every process on the machine whose name matches the media-player name, the VLC
        /// name or "ffmpeg", including processes this program did not start. There is no catch
        /// here, so an exception from Kill reaches the caller's first try block and the rest of
        /// that phase is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShutDownBroadcast()
        {
            Process[] pArray = Process.GetProcesses();
            foreach (Process p in pArray)
            {
                if (p.ProcessName == WebMediaPlayerWindow.m_strWMProcessName)
                {
                    p.Kill();
                }
                if (p.ProcessName == WebMediaPlayerWindow.m_strVLCProcessName)
                {
                    p.Kill();
                }
                if (p.ProcessName == "ffmpeg")
                {
                    p.Kill();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangePPT(string path)
        {
            this.Dispatcher.BeginInvoke((Action)delegate ()
            {
            });
        }

        /// <summary>
        /// Goes to the previous page. Tool grids are closed even when TeachCondition is None, and a
        /// visible timer window is closed through its close handler. For PPT, message "1004" is
        /// sent to Office before EndAllQuestion(0); for PrepareAss, the prepare-lesson handler goes
        /// back one page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_TopPagingBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseThreeToolGrid();
            try
            {
                if (TeachCondition == TeachTypeEnum.None)
                {
                    return;
                }
                if (ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                }
                switch (TeachCondition)
                {
                    case TeachTypeEnum.PPT:
                        PreLessonAssistantHandler.SendMessageToOffice("1004", "");
                        EndAllQuestion(0);
                        break;
                    case TeachTypeEnum.PrepareAss:
                        PreLessonAssistantHandler.GoToPrePage("");
                        break;
                    case TeachTypeEnum.WhiteBoard:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("m_TopPagingBtn_Click  异常：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Goes to the next page, using the same checks as the previous-page handler. For PPT,
        /// EndAllQuestion(0) runs before message "1005" is sent, the reverse of the previous-page
        /// order. For PrepareAss, the prepare-lesson handler moves forward one page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_BottomPagingBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseThreeToolGrid();
            try
            {
                if (TeachCondition == TeachTypeEnum.None)
                {
                    return;
                }

                if (ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                }
                switch (TeachCondition)
                {
                    case TeachTypeEnum.PPT:
                        EndAllQuestion(0);
                        PreLessonAssistantHandler.SendMessageToOffice("1005", "");
                        break;
                    case TeachTypeEnum.PrepareAss:
                        PreLessonAssistantHandler.GoToNextPage("");
                        break;
                    case TeachTypeEnum.WhiteBoard:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("m_BottomPagingBtn_Click : 异常 " + ex.Message, true);
            }
        }

    }
}
