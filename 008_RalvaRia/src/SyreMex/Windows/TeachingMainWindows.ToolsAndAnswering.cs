/*
 * Handles the teaching window's tool buttons (board, spotlight, timer, screenshot, personal files,
 * screen recording) and two answering activities. Each tool handler records an operation code
 * through DataStatisticsController and calls CloseThreeToolGrid. It then shows or creates a shared
 * window held by ManageWindows.m_staticmanagewindows, and some handlers bump a usage counter in
 * SysInfoData. The two answering handlers share the CurrntFun field as the single running
 * activity: an empty value lets a new activity start at once, while any other value makes a
 * different request go through a confirmation that closes the current activity's window before
 * opening the new one. Exceptions raised inside the try blocks are logged with InfoLog.write
 * instead of being passed on.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using CefSharp;
using System.Windows.Controls.Primitives;
using DsScreenRecord;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// TeachingMainWindows.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingMainWindows : Window, IDisposable
    {
        #region 工具组
        /// <summary>
        /// 画板
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void m_HandBoardBtn_Click(object sender, RoutedEventArgs e)
        {
            // The same button records a different statistics code depending on whether
            // m_SecondMainGrid is visible, so presses from the second tool grid and from the main
            // toolbar are counted apart.
            string statisticsStr = m_SecondMainGrid.Visibility == Visibility.Visible ? DSConstStaticKeys.ButtonNameConst.btnHandwritingBoardSecondToolGrid : DSConstStaticKeys.ButtonNameConst.btnHandwritingBoard;
            DataStatisticsController.m_DataStatisticsController.AddOperCode(statisticsStr);
            CloseThreeToolGrid();
            try
            {
                // SystemConfigInfo.s_bUseForm chooses between the WinForms board (m_BroadForm) and
                // the WPF board (m_BroadWindow); only the form branch checks for a missing
                // instance.
                if (SystemConfigInfo.s_bUseForm)
                {
                    // A disposed WinForms form cannot be shown again, so a null or disposed
                    // m_BroadForm is replaced by a new BroadForm before Show.
                    if (ManageWindows.m_staticmanagewindows.m_BroadForm == null || ManageWindows.m_staticmanagewindows.m_BroadForm.IsDisposed)
                    {
                        ManageWindows.m_staticmanagewindows.m_BroadForm = new BroadForm();
                        // The main window, passed through SetFormOwer, is the owner argument of
                        // Show; the reuse branch below passes the same owner.
                        ManageWindows.m_staticmanagewindows.m_BroadForm.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_BroadForm.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                    }
                    // Bring to front, repaint and activate run for both new and reused forms, and
                    // ResetCEF is called on every open, not only on creation.
                    ManageWindows.m_staticmanagewindows.m_BroadForm.BringToFront();
                    ManageWindows.m_staticmanagewindows.m_BroadForm.Refresh();
                    ManageWindows.m_staticmanagewindows.m_BroadForm.Activate();
                    ManageWindows.m_staticmanagewindows.m_BroadForm.ResetCEF("");
                }
                else
                {
                    // The WPF board is used without a null check, so m_BroadWindow must already
                    // exist when s_bUseForm is false.
                    ManageWindows.m_staticmanagewindows.m_BroadWindow.Show();
                    ManageWindows.m_staticmanagewindows.m_BroadWindow.ResetCEF("");
                }

                // The whiteboard counter rises only if every step above succeeded; an exception
                // skips it.
                SysInfoData.m_staticsysinfodata.m_WhiteboradNum += 1;
            }
            catch (Exception ex)
            {
                InfoLog.write("Click event for handbutton exception is :" + ex.Message, true);
            }
        }

        /// <summary>
        /// 聚光灯
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void m_SpotlightBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string statisticsStr = m_SecondMainGrid.Visibility == Visibility.Visible ? DSConstStaticKeys.ButtonNameConst.btnspotlightSecondToolGrid : DSConstStaticKeys.ButtonNameConst.btnspotlight;
                DataStatisticsController.m_DataStatisticsController.AddOperCode(statisticsStr);
                CloseThreeToolGrid();
                // A full garbage collection and DoEvents run before each spotlight window is
                // built.
                GC.Collect();
                DoEvents();
                // Every click creates a fresh SpotlightWindow and replaces the reference in
                // spotlightWindow; this handler does not close the earlier one.
                spotlightWindow = new SpotlightWindow();
                spotlightWindow.Show();
                SysInfoData.m_staticsysinfodata.m_SpotlightNum += 1;
            }
            catch (Exception ex)
            {
                InfoLog.write("Spotlight windows exception is:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 计时器
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        public void m_TimerBtn_Click(object sender, RoutedEventArgs e)
        {
            // The handler is public and may be called from code with a null sender; only real
            // button clicks record a statistics code.
            if (sender != null)
            {
                string statisticsStr = m_SecondMainGrid.Visibility == Visibility.Visible ? DSConstStaticKeys.ButtonNameConst.btntimerSecondToolGrid : DSConstStaticKeys.ButtonNameConst.btntimer;
                DataStatisticsController.m_DataStatisticsController.AddOperCode(statisticsStr);
            }
            // CloseThreeToolGrid runs outside the try block, so an exception from it is not logged
            // here.
            CloseThreeToolGrid();

            try
            {
                // The timer is centred only when hidden, so an already visible timer keeps its
                // position; on a 1920x1080 primary screen it gets Top (1080-445)/2 = 317.5 and
                // Left (1920-610)/2 = 655.
                if (ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility != Visibility.Visible)
                {
                    double s_screenHeight = SystemParameters.PrimaryScreenHeight;
                    double s_screenWidth = SystemParameters.PrimaryScreenWidth;
                    ManageWindows.m_staticmanagewindows.m_timerWindow.Top = (s_screenHeight - 445) / 2;
                    ManageWindows.m_staticmanagewindows.m_timerWindow.Left = (s_screenWidth - 610) / 2;
                }
                // Show is called whether or not the window was already visible.
                ManageWindows.m_staticmanagewindows.m_timerWindow.Show();
            }
            catch (Exception ex)
            {
                InfoLog.write("Click event for Timer Button is:" + ex.Message, true);
            }


        }

        /// <summary>
        /// 截屏
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void m_ScreenShotBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string statisticsStr = m_SecondMainGrid.Visibility == Visibility.Visible ? DSConstStaticKeys.ButtonNameConst.btnscreenshotSecondToolGrid : DSConstStaticKeys.ButtonNameConst.btnscreenshot;
                DataStatisticsController.m_DataStatisticsController.AddOperCode(statisticsStr);
                CloseThreeToolGrid();

                DoEvents();

                // BeginInvoke queues the grab on the dispatcher, so fullscreengrab runs after this
                // handler returns instead of inside it; an exception thrown there is not caught by
                // this try block.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    SiteToolsNew.fullscreengrab(false, true);

                }));

            }
            catch (Exception ex)
            {
                InfoLog.write("Screenshot exception is:" + ex.Message, true);
            };
        }

        /// <summary>
        /// 个人文件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void m_PersonFileBtn_Click(object sender, RoutedEventArgs e)
        {

            CloseThreeToolGrid();
            try
            {
                // Unlike the other tools, this always records the second-grid code, whichever grid
                // is visible.
                DataStatisticsController.m_DataStatisticsController.AddOperCode(DSConstStaticKeys.ButtonNameConst.btnpersonfileSecondToolGrid);

                // The file list is refreshed before Show, so reopening the window shows the
                // current contents.
                ManageWindows.m_staticmanagewindows.m_personalFilesWindow.RefreshPersonalFilesWindow();
                ManageWindows.m_staticmanagewindows.m_personalFilesWindow.Show();
            }
            catch (Exception ex)
            {
                InfoLog.write("Click event for person file btn exception is :" + ex.Message, true);
            }
        }

        /// <summary>
        /// 录屏
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        public void m_RecordingScreenBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // A null sender means a call from code, which records no statistics.
                if (sender != null)
                {

                    // The code is recorded only while m_IsStartRecordingScreen is false, so the
                    // click that stops a running recording is not counted as a start.
                    if (!m_IsStartRecordingScreen)
                    {
                        string statisticsStr = m_SecondMainGrid.Visibility == Visibility.Visible ? DSConstStaticKeys.ButtonNameConst.btnrecordscreenSecondToolGrid : DSConstStaticKeys.ButtonNameConst.btnrecordscreen;
                        DataStatisticsController.m_DataStatisticsController.AddOperCode(statisticsStr);
                    }
                }
                // Dispatcher.Invoke runs RecordingScreen synchronously on the window's UI thread,
                // which lets code on another thread call this method as well.
                Dispatcher.Invoke(() =>
                {
                    RecordingScreen();
                });


            }
            
            catch (Exception ex)
            {
                InfoLog.write("Recording Screen exception is:"+ex.Message, true);
            }
        }       

        #endregion

        #region 全班作答

        /// <summary>
        /// 全班作答
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void OnClick_AllAnsBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty m_BoardCollection means no student boards are open; the alert is shown
                // modally and nothing else happens.
                if (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count <= 0)
                {
                    DsAlertWindow alertWindow = new DsAlertWindow("提示", "还未打开学生电子板，请先打开学生电子板！", "OK");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alertWindow;
                    alertWindow.ShowDialog();
                    return;
                }

                // An empty CurrntFun means no answering activity is running, so the requested one
                // starts without confirmation.
                if (this.CurrntFun.Equals(""))
                {
                    CloseThreeToolGrid();
                    DoEvents();
                    // UsingTimer is called before the activity starts, even if the Tag matches
                    // neither question type below.
                    ManageWindows.m_staticmanagewindows.m_timerWindow.UsingTimer();

                    // The Tag picks the answer type: the choice tag starts MultipleSelection and
                    // stores dbzzztdxzt, the judgment tag starts Judge and stores dbzzztdxzt2; a
                    // visible class-wide window, or a tag matching neither key, leaves CurrntFun
                    // empty.
                    if (ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Visibility != Visibility.Visible)
                    {
                        if (((Button)sender).Tag.ToString() == (DSConstStaticKeys.IdeaKeys.choicequestionphraseKey))
                        {
                            HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer(PaperPenAnswerTypeEnum.MultipleSelection, "",false);
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.SetData(PaperPenAnswerTypeEnum.MultipleSelection);
                            CurrntFun = DSConstStaticKeys.IdeaKeys.dbzzztdxzt;
                        }
                        else if (((Button)sender).Tag.ToString() == (DSConstStaticKeys.IdeaKeys.JudgmentquestionphraseKey))
                        {
                            HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer(PaperPenAnswerTypeEnum.Judge, "",false);
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.SetData(PaperPenAnswerTypeEnum.Judge);
                            CurrntFun = DSConstStaticKeys.IdeaKeys.dbzzztdxzt2;
                        }
                    }

                    //发送互动时间
                    SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                    // IsSwipeClick is cleared through Dispatcher.Invoke, the same way as in every
                    // other start path in this file.
                    this.Dispatcher.Invoke(() =>
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.IsSwipeClick = false;
                    });                    
                }
                else//执行判断是否能够继续的操作
                {
                    // An unknown Tag leaves activityKey empty; that case falls through to the
                    // confirmation below with an empty target activity.
                    string activityKey = String.Empty;
                    if (((Button)sender).Tag.ToString() == DSConstStaticKeys.IdeaKeys.choicequestionphraseKey)
                    {
                        activityKey = DSConstStaticKeys.IdeaKeys.dbzzztdxzt;
                    }
                    else if (((Button)sender).Tag.ToString() == DSConstStaticKeys.IdeaKeys.JudgmentquestionphraseKey)
                    {
                        activityKey = DSConstStaticKeys.IdeaKeys.dbzzztdxzt2;
                    }

                    // Asking for the activity that is already running shows an alert and changes
                    // nothing; for example, CurrntFun dbzzztdxzt plus the choice button gives the
                    // choice-in-progress alert.
                    if (CurrntFun.Equals(DSConstStaticKeys.IdeaKeys.dbzzztdxzt) && activityKey == DSConstStaticKeys.IdeaKeys.dbzzztdxzt)
                    {
                        DsAlertWindow alertWindow = new DsAlertWindow("提示", "全班选择题正在进行中，您无法开启此功能！", "OK");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = alertWindow;
                        alertWindow.ShowDialog();
                    }
                    else if (CurrntFun.Equals(DSConstStaticKeys.IdeaKeys.dbzzztdxzt2) && activityKey == DSConstStaticKeys.IdeaKeys.dbzzztdxzt2)
                    {
                        DsAlertWindow alertWindow = new DsAlertWindow("提示", "全班判断题正在进行中，您无法开启此功能！", "OK");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = alertWindow;
                        alertWindow.ShowDialog();
                    }
                    else//是否继续
                    {
                        // Any other combination, such as choice running and judgment requested, or
                        // a first-answer or subjective activity running, needs the teacher's
                        // confirmation before switching.
                        DsConfirmWindow confirmWindow = new DsConfirmWindow("您确定要结束" + CurrntFun + "活动（" + CurrntFun + "），开始" + activityKey + "活动吗？", "提示", "");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = confirmWindow;
                        confirmWindow.ShowDialog();
                        if (confirmWindow.Sure) //结束当前活动开启下一个活动
                        {
                            // The window of the current activity is closed first: MainSubject uses
                            // the subjective window, dbzzztdxzt and dbzzztdxzt2 the class-wide
                            // window, and DBSingle and DBJudge the first-answer window.
                            if (this.CurrntFun == DSConstStaticKeys.IdeaKeys.MainSubject)//主观题
                            {
                                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.CloseSunQuestionWindows();
                            }
                            else if (this.CurrntFun == DSConstStaticKeys.IdeaKeys.dbzzztdxzt || this.CurrntFun == DSConstStaticKeys.IdeaKeys.dbzzztdxzt2)//选择题,2是判断题
                            {
                                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.CloseAllAnswerWindows();
                            }
                            else if (this.CurrntFun == DSConstStaticKeys.IdeaKeys.DBSingle || this.CurrntFun == DSConstStaticKeys.IdeaKeys.DBJudge)//单板目前包含单选和判断
                            {
                                ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.CloseFirstAnswerWindows();
                            }

                            CloseThreeToolGrid();
                            DoEvents();
                            ManageWindows.m_staticmanagewindows.m_timerWindow.UsingTimer();

                            // The class-wide window must be hidden for the new activity to start;
                            // after CloseAllAnswerWindows it normally is.
                            if (ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Visibility != Visibility.Visible)
                            {
                                if (activityKey == DSConstStaticKeys.IdeaKeys.dbzzztdxzt)
                                {
                                    HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer(PaperPenAnswerTypeEnum.MultipleSelection, "", false);
                                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.SetData(PaperPenAnswerTypeEnum.MultipleSelection);
                                }
                                else if (activityKey == DSConstStaticKeys.IdeaKeys.dbzzztdxzt2)//判断题
                                {
                                    HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer(PaperPenAnswerTypeEnum.Judge, "", false);
                                    ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.SetData(PaperPenAnswerTypeEnum.Judge);
                                }

                            }

                            //发送互动时间
                            SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                            this.Dispatcher.Invoke(() =>
                            {
                                HandWriteBoardTool.m_HandWriteBoardTool.IsSwipeClick = false;
                            });

                            // CurrntFun takes the new key only after confirmation, so cancelling
                            // keeps the running activity recorded.
                            this.CurrntFun = activityKey;
                        }
                        // The confirm window is closed after the dialog returns, whether or not
                        // the teacher confirmed.
                        confirmWindow.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Verification of all real exam failed" + ex.Message, true);
            }
        }

        #endregion

        #region 第一作答
        /// <summary>
        /// 第一作答
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void OnClick_FirstAnsBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same guard as the class-wide handler: with no student boards open, only an alert
                // is shown.
                if (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count <= 0)
                {
                    DsAlertWindow alertWindow = new DsAlertWindow("提示", "还未打开学生电子板，请先打开学生电子板！", "OK");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alertWindow;
                    alertWindow.ShowDialog();
                    return;
                }
                // An empty CurrntFun starts the single-board activity at once; unlike the
                // class-wide path, no UsingTimer or StartAnswer call is made.
                if (this.CurrntFun.Equals(""))
                {
                    CloseThreeToolGrid();
                    DoEvents();
                    // A visible first-answer window ends the handler early, leaving CurrntFun
                    // unchanged.
                    if (ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.Visibility == Visibility.Visible)
                    {
                        return;
                    }
                    // The choice tag sets the MultipleSelection type and stores DBSingle; the
                    // judgment tag sets Judge and stores DBJudge; any other tag sets nothing and
                    // leaves CurrntFun empty.
                    if (((Button)sender).Tag.ToString() == (DSConstStaticKeys.IdeaKeys.choicequestionKey))
                    {
                        ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.SetDate(PaperPenAnswerTypeEnum.MultipleSelection);
                        CurrntFun = DSConstStaticKeys.IdeaKeys.DBSingle;
                    }
                    else if (((Button)sender).Tag.ToString() == (DSConstStaticKeys.IdeaKeys.JudgmentquestionKey))
                    {
                        ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.SetDate(PaperPenAnswerTypeEnum.Judge);
                        CurrntFun = DSConstStaticKeys.IdeaKeys.DBJudge;
                    }
                    // IsSwipeClick is cleared even when neither tag matched.
                    this.Dispatcher.Invoke(() =>
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.IsSwipeClick = false;
                    });
                }
                else//执行判断是否能够继续的操作
                {
                    // The requested key is DBSingle or DBJudge, or empty for an unknown Tag, and
                    // it is compared with CurrntFun below.
                    string activityKey = String.Empty;
                    if (((Button)sender).Tag.ToString() == DSConstStaticKeys.IdeaKeys.choicequestionKey)
                    {
                        activityKey = DSConstStaticKeys.IdeaKeys.DBSingle;
                    }
                    else if (((Button)sender).Tag.ToString() == DSConstStaticKeys.IdeaKeys.JudgmentquestionKey)
                    {
                        activityKey = DSConstStaticKeys.IdeaKeys.DBJudge;
                    }
                    // Requesting the single-board activity that is already running only shows an
                    // alert.
                    if (CurrntFun.Equals(DSConstStaticKeys.IdeaKeys.DBSingle) && activityKey == DSConstStaticKeys.IdeaKeys.DBSingle)
                    {
                        DsAlertWindow alertWindow = new DsAlertWindow("提示", "单选test正在进行中，您无法开启此功能！", "OK");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = alertWindow;
                        alertWindow.ShowDialog();
                    }
                    else if (CurrntFun.Equals(DSConstStaticKeys.IdeaKeys.DBJudge) && activityKey == DSConstStaticKeys.IdeaKeys.DBJudge)
                    {
                        DsAlertWindow alertWindow = new DsAlertWindow("提示", "判断test正在进行中，您无法开启此功能！", "OK");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = alertWindow;
                        alertWindow.ShowDialog();
                    }
                    else//是否继续
                    {
                        // Switching, for example from a class-wide choice to a single-board
                        // judgment, needs confirmation; cancelling leaves everything as it was.
                        DsConfirmWindow confirmWindow = new DsConfirmWindow("您确定要结束" + CurrntFun + "活动（" + CurrntFun + "），开始" + activityKey + "活动吗？", "提示", "");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = confirmWindow;
                        confirmWindow.ShowDialog();
                        if (confirmWindow.Sure) //结束当前活动开启下一个活动
                        {
                            // The current activity's window is closed with the same mapping as in
                            // the class-wide handler.
                            if (this.CurrntFun == DSConstStaticKeys.IdeaKeys.MainSubject)//主观题
                            {
                                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.CloseSunQuestionWindows();
                            }
                            else if (this.CurrntFun == DSConstStaticKeys.IdeaKeys.dbzzztdxzt || this.CurrntFun == DSConstStaticKeys.IdeaKeys.dbzzztdxzt2)//选择题
                            {
                                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.CloseAllAnswerWindows();
                            }
                            else if (this.CurrntFun == DSConstStaticKeys.IdeaKeys.DBSingle || this.CurrntFun == DSConstStaticKeys.IdeaKeys.DBJudge)
                            {
                                ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.CloseFirstAnswerWindows();
                            }

                            CloseThreeToolGrid();
                            DoEvents();
                            // Returning here leaves CurrntFun at the old key, even though that
                            // activity's window was just closed.
                            if (ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.Visibility == Visibility.Visible)//任意一个有开启就是是不能开启的，那么就跳出去
                            {
                                return;
                            }

                            // The single-board activity starts only while the class-wide window is
                            // hidden.
                            if (ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Visibility != Visibility.Visible)
                            {
                                if (activityKey == DSConstStaticKeys.IdeaKeys.DBSingle)
                                {
                                    ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.SetDate(PaperPenAnswerTypeEnum.MultipleSelection);
                                }
                                else if (activityKey == DSConstStaticKeys.IdeaKeys.DBJudge)
                                {
                                    ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.SetDate(PaperPenAnswerTypeEnum.Judge);
                                }
                            }

                            this.Dispatcher.Invoke(() =>
                            {
                                HandWriteBoardTool.m_HandWriteBoardTool.IsSwipeClick = false;
                            });

                            // CurrntFun is updated only when the switch gets this far.
                            this.CurrntFun = activityKey;
                        }
                        // The confirm window is closed on both the confirm and the cancel path.
                        confirmWindow.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("The assessment of the first answer failed" + ex.Message, true);
            }
        }
        #endregion
    }
}
