/*
 * Ends the interactive classroom tools and switches the teacher's screen broadcast on and off,
 * with small helpers for the page buttons and button hover colours. Ending tools sends a close
 * request over MQTT to three topics, then calls the end method of each tool window that is
 * currently visible. Closing tools from the X button is refused while a broadcast or screen grab
 * is active. Otherwise it either closes the tool grid and schedules a 100 ms one-shot timer that
 * marshals OpenQuestionAfterClosePop back to the UI thread, or asks the user to confirm and
 * re-enters itself. The broadcast toggle and the close handler share
 * DsUseParam.m_staticuseparam.m_broadcastmark: it equals m_selectMethod while idle and
 * m_classScreenBroadCastMark while this window is broadcasting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Collections.Concurrent;
using System.Threading;
using System.Runtime.CompilerServices;

using RalvaRia.SyreMex.Tool.CommonTools;

using ObviBex;
using ZalviRen;
using RalvaRia.SyreMex.Data;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Tool.NetTools;
using System.Windows.Media.Animation;
using RalvaRia.PelleMex.DSPLWindow;
using System.Drawing.Printing;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using System.Timers;
using RalvaRia.SyreMex.Windows.InteractionWindow.ScreenBroadcast;


namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// TeachingMainWindows.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingMainWindows : Window, IDisposable
    {
        #region  工具结束 灯光装饰等

        /// <summary>
        /// 结束所有答题
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndAllQuestion(int sliderNum = 0)
        {
            // Any exception in any step is only logged, and the steps after it are skipped.
            try
            {
               
                // CurrntFun is read from the main window held by ManageWindows, not from this
                // instance. When it matches any of these six values, nothing is sent and no window
                // is ended.
                if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == DsLogConstDefine.m_selectstuscores || ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == DsLogConstDefine.m_subuploadUCTool || ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == DsLogConstDefine.m_subvotepersonUCTool || ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == DsLogConstDefine.m_subadvideoUCTool || ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == DsLogConstDefine.m_subbasicinfoUCTool || ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun == DsLogConstDefine.m_subeditvideoUCTool)
                {
                    return;
                }
                // The flag selects between the Windows Forms test windows and the WPF test
                // windows, so only one set is checked.
                if (SystemConfigInfo.s_bUseForm)
                {
                    if (ManageWindows.m_staticmanagewindows.m_classTestMainForm != null && ManageWindows.m_staticmanagewindows.m_classTestMainForm.Visible)
                    {
                        // The same close request goes to the student answer, class and
                        // multiple-choice topics. If both forms are visible, the messages are sent
                        // twice.
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_Stuanswertopic, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_Teacherclassteco, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_TeaMulChoice, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                        // The form is ended only after the close request has gone out and the
                        // restore messages are cleared.
                        ManageWindows.m_staticmanagewindows.m_classTestMainForm.EndAllQuestion_ClassTest();
                    }

                    if (ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm != null && ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm.Visible)
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_Stuanswertopic, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_Teacherclassteco, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_TeaMulChoice, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                        ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm.EndAllQuestion_ClassTest();
                    }
                }
                else
                {
                    // Close messages are sent once if either the class test window or the
                    // multiple-choice window is visible.
                    if ((ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null && ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Visibility == Visibility.Visible) || (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow != null && ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible))
                    {
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_Stuanswertopic, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_Teacherclassteco, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_TeaMulChoice, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
                        MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                    }
                    // Only the class test window is ended here. The multiple-choice window is
                    // ended further down, depending on sliderNum.
                    if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null && ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_classTestMainWindow.EndAllQuestion_ClassTest();
                    }
                    
                }
                // sliderNum 1 skips ending the pre-subject and multiple-choice windows; the
                // default 0 ends them. For example, sliderNum 1 in WPF mode with the
                // multiple-choice window visible sends the close messages but never calls
                // EndAllAnswer_Multi.
                if (sliderNum != 1)
                {
                    if (ManageWindows.m_staticmanagewindows.m_classPreSubjectToolWindow != null && ManageWindows.m_staticmanagewindows.m_classPreSubjectToolWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_classPreSubjectToolWindow.EndAllQuestion_ClassTest();
                    }
                    if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow != null && ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.EndAllAnswer_Multi();
                    }
                }
                
                // The explanation and sub-question windows are ended regardless of sliderNum.
                if (ManageWindows.m_staticmanagewindows.m_Subexplainwindow != null && ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.EndAllAnswer_SubExplain();
                }
                if (ManageWindows.m_staticmanagewindows.m_subquestionWindow != null && ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_subquestionWindow.EndAllAnswer_SubQuestion();
                }
              
                if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                    }));
                   

                }
             
                
                // The paper-pen explanation window uses the same end method name as the
                // explanation window.
                if (ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow != null && ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow.EndAllAnswer_SubExplain();
                }
                // The vote window is hidden whenever it exists, visible or not; it is not closed.
                if (ManageWindows.m_staticmanagewindows.m_votepersonswindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_votepersonswindow.Visibility = Visibility.Hidden;
                }

            }
            catch (Exception ee)
            {

                // The message is prefixed with a log constant so the failing step can be traced in
                // InfoLog.
                InfoLog.write(DsLogConstDefine.m_EndQuestionLog_ColseToolExp + ee.Message);
            }
        }


        /// <summary>
        /// 设置切页按键 自动翻页条件
        /// </summary>
        /// <param name="current"></param>
        /// <param name="count"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PageBtnIsCanUse(int current, int count)
        {
            // Only current is examined; count plays no part in the result.
            try
            {

                // On the first page LeftBtnConditon gets false, which does nothing, so the PPT
                // buttons keep whatever state they had. From page 2 on, the buttons are shown.
                if (current == 1)
                {
                    LeftBtnConditon(false);
                }
                else
                {
                    LeftBtnConditon(true);
                }
            }
            catch (Exception ee)
            {
                InfoLog.write(DsLogConstDefine.m_PageBtnIsCanUseExp + ee.Message);
            }
        }
        /// <summary>
        /// 点击左边切页按键 设置允许几成 右切页为false
        /// </summary>
        /// <param name="used"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LeftBtnConditon(bool used)
        {
            try
            {
                // Only true has an effect, calling HideOrShowPPTBtn(true); false leaves the
                // buttons unchanged.
                if (used)
                {
                    HideOrShowPPTBtn(true);
                }
            }
            catch (Exception ee)
            {
                InfoLog.write(DsLogConstDefine.m_LeftBtnConditonExp + ee.Message);
            }
        }
        /// <summary>
        /// 右切页设置为 used
        /// </summary>
        /// <param name="used"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RightBtnConditon(bool used)
        {
            try
            {
                // The bottom paging button's IsEnabled simply mirrors used.
                if (used)
                {
                    m_BottomPagingBtn.IsEnabled = true;

                }
                else
                {
                    m_BottomPagingBtn.IsEnabled = false;
                }
            }
            catch (Exception ee)
            {
                InfoLog.write(DsLogConstDefine.m_RightBtnConditonExp + ee.Message);
            }
        }

        #endregion
        #region  工具及更多工具

      

        /// <summary>
        /// 点击三种工具显示背景关闭按钮
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseThreeToolGrid(object sender, RoutedEventArgs e)
        {
            try
            {
                // Delegates to the parameterless overload so the same close logic serves both the
                // button and code callers.
                CloseThreeToolGrid();
            }
            catch (Exception ee)
            {
                InfoLog.write(DsLogConstDefine.m_CloseThreeToolGridEventExp + ee.Message);
            }
        }
     
        /// <summary>
        /// 鼠标进入WPF互动按键事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InteractionGridBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The hover colour is applied unless the button holds the pressed brush, so a
                // pressed button keeps its look. The comparison is by brush reference, so only
                // these exact brush fields match.
                if (((Button)sender).Background != m_InteractionBtnMouseDownGray)
                {
                    ((Button)sender).Background = m_InteractionBtnMouseEnterGray;
                }
            }
            catch (Exception ee)
            {
                InfoLog.write(DsLogConstDefine.m_MouseInteractionBtnMouseEnterEventExp + ee.Message);
            }
        }
        /// <summary>
        /// 鼠标离开WPF互动按键事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InteractionGridBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the hover brush is reverted to transparent. A button that was pressed while
                // hovered keeps its pressed brush after the mouse leaves.
                if (((Button)sender).Background == m_InteractionBtnMouseEnterGray)
                {
                    ((Button)sender).Background = m_transparent;
                }
            }
            catch (Exception ee)
            {
                InfoLog.write(DsLogConstDefine.m_MouseInteractionBtnMouseLeaveEventExp + ee.Message);
            }
        }
        #endregion
        
        #region  最下方UI切页按键 统计等
        
        #region  更多工具及更多工具Grid内事件
        /// <summary>
        /// 点击X号按钮  调用此方法关闭所有的互动工具
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_QuestionBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // sender is null only on the recursive calls after a confirmation, so the
                // statistic is recorded once per real click.
                if (sender != null)
                {
                    // The recorded id depends on whether the more-tools grid (m_SecondMainGrid) is
                    // showing.
                    string id = m_SecondMainGrid.Visibility == Visibility.Visible ? DsLogConstDefine.m_InClassMoreToolsEndBtnId : DsLogConstDefine.m_InClassToolsEndBtnId;
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(id);
                }
                // Any broadcast mark other than m_selectMethod blocks closing and returns after
                // the notice. The text is the phone tip or the class tip, and stays empty for any
                // other mark.
                if (DsUseParam.m_staticuseparam.m_broadcastmark != DsLogConstDefine.m_selectMethod)
                {
                    //关闭当前广播
                    string broadcastType = "";
                    if (DsUseParam.m_staticuseparam.m_broadcastmark == DsLogConstDefine.m_manyScreenBroadCastMark)
                    {
                        broadcastType = DsLogConstDefine.m_phoneTips;
                    }
                    else if (DsUseParam.m_staticuseparam.m_broadcastmark == DsLogConstDefine.m_classScreenBroadCastMark)
                    {
                        broadcastType = DsLogConstDefine.m_classTips;
                    }
                    // The dialog is stored in m_alertwindow and ShowDialog blocks until the user
                    // dismisses it.
                    DsAlertWindow alert1 = new DsAlertWindow(DsLogConstDefine.m_notice, broadcastType, DsLogConstDefine.m_know);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert1;
                    alert1.ShowDialog();
                    return;
                }
                // A screen grab blocks closing in the same way, checked only after the broadcast
                // test.
                if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                {
                    DsAlertWindow alert1 = new DsAlertWindow(DsLogConstDefine.m_notice, DsLogConstDefine.m_currentControlScreenProhibitsOperation, DsLogConstDefine.m_know);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert1;
                    alert1.ShowDialog();
                    return;
                }

                // An empty CurrntFun means no tool is running, so the grid can be closed directly.
                if (CurrntFun.Equals(""))
                {
                    //关闭互动
                    CloseThreeToolGrid();


                    // DoEvents lets the UI process the grid closing before the timer is armed.
                    DoEvents();
                    //让便捷弹出界面之后再关闭画板 
                    System.Timers.Timer t = new System.Timers.Timer();
                    // The timer's Elapsed event fires once on a thread-pool thread, which is why
                    // AfterClosePop must marshal to the dispatcher.
                    t.Interval = 100;//执行间隔时间,单位为毫秒
                    t.AutoReset = false;//设置是执行一次（false）还是一直执行(true); 
                    t.Enabled = true;
                    t.Elapsed += new ElapsedEventHandler(AfterClosePop);
                    t.Start();
                }
                else if (CurrntFun.Equals(DsLogConstDefine.m_DownLoad))
                {
                    //请完成当前操作
                    DsCloseTipWindow alert1 = new DsCloseTipWindow(DsLogConstDefine.m_CurrentInClassTool + CurrntFun + DsLogConstDefine.m_operationIsComplete, DsLogConstDefine.m_KnowAndEit, DsLogConstDefine.m_KeepAndExit);
                    // The user must confirm before the running download is abandoned.
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert1;
                    alert1.ShowDialog();
                    // flag true means the user chose to exit. Everything is closed and the handler
                    // runs again with a null sender, so the broadcast and screen-grab checks
                    // repeat and, once CurrntFun is empty, the timer branch runs.
                    if (alert1.flag)
                    {
                        CloseAllInteraction();
                        m_QuestionBtn_Click(null, null);

                    }

                }
                else
                {
                    //请点击X关闭当前工具
                    DsCloseTipWindow alert1 = new DsCloseTipWindow(DsLogConstDefine.m_CurrentInClassTool + CurrntFun + DsLogConstDefine.m_CloseThenStudy, DsLogConstDefine.m_KnowAndEit, DsLogConstDefine.m_KeepAndExit);
                    // Any other running tool gets the same confirm-then-retry path, with a
                    // different message.
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert1;
                    alert1.ShowDialog();
                    if (alert1.flag)
                    {
                        CloseAllInteraction();
                        m_QuestionBtn_Click(null, null);
                    }

                }

            }
            catch (Exception ee)
            {
                InfoLog.write(DsLogConstDefine.m_CloseAllLessonToolsExp + ee.Message);
            }
        }

        /// <summary>
        /// Timer callback for the one-shot delay; because it runs off the UI thread, all window
        /// work is pushed through Dispatcher.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AfterClosePop(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Invoke blocks the timer thread until OpenQuestionAfterClosePop has finished on the UI
            // thread.
            this.Dispatcher.Invoke(new Action(OpenQuestionAfterClosePop));
        }

        #endregion
        #region  课堂内点击屏幕广播按钮


        /// <summary>
        /// 打开关闭实时广播
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClick_ScreenBroadcastBtn(Object sender, RoutedEventArgs e)
        {
            try
            {
                // The guards are tested in order and the first match shows a notice and returns.
                // An empty online list blocks only starting a broadcast, not stopping one.
                if(SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0 && DsUseParam.m_staticuseparam.m_broadcastmark == DsLogConstDefine.m_selectMethod)
                {
                    //全屏
                    DsAlertWindow alert1 = new DsAlertWindow(DsLogConstDefine.m_notice, DsLogConstDefine.m_noClassOnlineStudents, DsLogConstDefine.m_know);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert1;
                    alert1.ShowDialog();
                    return;
                }
                else if(DsUseParam.m_staticuseparam.m_broadcastmark == DsLogConstDefine.m_manyScreenBroadCastMark)
                {
                    //切换状态
                    DsAlertWindow alert1 = new DsAlertWindow(DsLogConstDefine.m_notice, DsLogConstDefine.m_noSwitchingModes, DsLogConstDefine.m_know);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert1;
                    alert1.ShowDialog();
                    return;
                }
                else if(DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                {
                    //抢屏
                    DsAlertWindow alert1 = new DsAlertWindow(DsLogConstDefine.m_notice, DsLogConstDefine.m_noPOBScreening, DsLogConstDefine.m_know);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert1;
                    alert1.ShowDialog();
                    return;
                }
                else if(DsUseParam.m_staticuseparam.m_monitoruser != "")
                {
                    DsAlertWindow alert1 = new DsAlertWindow(DsLogConstDefine.m_notice, DsLogConstDefine.m_noSwitchingModes2, DsLogConstDefine.m_know);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert1;
                    alert1.ShowDialog();
                    return;
                }
                // Every process with the streaming name is killed, both before starting and when
                // stopping. Stopping relies on this kill to end the stream.
                System.Diagnostics.Process[] proc = System.Diagnostics.Process.GetProcesses();
                foreach (System.Diagnostics.Process p in proc)
                {
                    if (p.ProcessName == DsLogConstDefine.m_ScreenProcessName)
                    {
                        p.Kill();
                    }
                }

                // m_selectMethod means no broadcast is running, so this branch starts one; the
                // other branch stops it.
                if (DsUseParam.m_staticuseparam.m_broadcastmark == DsLogConstDefine.m_selectMethod)//全屏
                {
                    // The quality dialog is shown only when the quality is not remembered and no
                    // dialog is open. m_settingwin is reset afterwards so a later click can show
                    // it again.
                    if(!SystemConfigInfo.m_RemeberScreenBroadCastQuality && m_settingwin == null)
                    {
                        m_settingwin = new ScreenBroadCastSettingWindow();
                        m_settingwin.SetData(SystemConfigInfo.m_RemeberScreenBroadCastQuality , SystemConfigInfo.m_ScreenBroadCastQuality);
                        m_settingwin.Owner = this;
                        m_settingwin.ShowDialog();
                        m_settingwin = null;
                    }
                    // The streaming executable is started from the application startup path. The
                    // quality value is appended right after the parameter prefix, without a
                    // separator added here.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.Windows.Forms.Application.StartupPath + DsLogConstDefine.m_ScreenStreamingRelExe, DsLogConstDefine.m_ZWQualityParameter + SystemConfigInfo.m_ScreenBroadCastQuality)
                    {
                        CreateNoWindow = true,
                        RedirectStandardOutput = false, //输出流（重定向某一个进程的输出）  
                        RedirectStandardInput = false,   //输入流（利用外部程序的输入流，向其输入字符串）  
                        UseShellExecute = false,
                    });
                    // The class-broadcast mark set here is what the else branch and
                    // m_QuestionBtn_Click test for later.
                    DsUseParam.m_staticuseparam.m_broadcastmark = DsLogConstDefine.m_classScreenBroadCastMark;
                    DsUseParam.m_staticuseparam.m_broadcastname = "";
                    // SendPCBroadcast(1) announces the start to the student machine, student
                    // special and machine topics.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_StuMachineTopic, JsonTool.m_staticjsontool.SendPCBroadcast(1));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_StuSpecialTopic, JsonTool.m_staticjsontool.SendPCBroadcast(1));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_MachineTopic, JsonTool.m_staticjsontool.SendPCBroadcast(1));
                }
                else
                {
                    // Resetting the mark to m_selectMethod allows tool closing and the next start
                    // again.
                    DsUseParam.m_staticuseparam.m_broadcastmark = DsLogConstDefine.m_selectMethod;
                    DsUseParam.m_staticuseparam.m_broadcastname = "";
                    // SendPCBroadcast(0) tells the same three topics that the broadcast ended.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_StuMachineTopic, JsonTool.m_staticjsontool.SendPCBroadcast(0));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_StuSpecialTopic, JsonTool.m_staticjsontool.SendPCBroadcast(0));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(DsMQTTTopic.m_MachineTopic, JsonTool.m_staticjsontool.SendPCBroadcast(0));
                    // ClearCode_49 runs only on the stop path, after all three stop messages are
                    // sent.
                    MQTTTool.m_staticmqtttool.ClearCode_49();
                }
            }
            catch (Exception ee)
            {
                // Failures in process start, kill or messaging end up here and leave the mark as
                // last set.
                InfoLog.write(DsLogConstDefine.m_OnClick_ScreenBroadcastBtnExp + ee.Message);
            }
        }
        #endregion
        
        #endregion
    }
}
