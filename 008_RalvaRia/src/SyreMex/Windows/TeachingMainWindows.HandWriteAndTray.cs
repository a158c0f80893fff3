/*
 * Handles the teacher's random-answer button and the tray of icons for minimized function windows
 * in the teaching main window. The click handler uses the shared string CurrntFun to decide
 * whether to start a random-answer session, refuse, or first close another running activity after
 * confirmation. Starting a session means calling StartAnswer on the shared handwriting-board tool,
 * then showing a student picker whose selected accounts are uploaded one by one. MiniMizeDelegate
 * records each window with its MiniMizeWindowType in m_MinMizeStructList and hooks either its
 * visibility or its window-state changes. The two handlers add a MinToolItem icon to
 * m_MinToolStackPanel when a window hides or minimizes, page the tray in blocks of ten by shifting
 * its left margin 550 units per page, and remove the icon through ForceRemoveEvent when a
 * minimized window is restored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using AxShockwaveFlashObjects;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using static RalvaRia.SyreMex.Tool.NetTools.HandWriteBoardTool;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;

using System.Web;
using Newtonsoft.Json;
using System.Drawing.Imaging;
using System.Windows.Forms.Integration;
using CefSharp.WinForms;
using Newtonsoft.Json.Linq;
using MahApps.Metro.Controls;
using System.IO.Compression;
using System.Windows.Forms;
using Newtonsoft.Json.Serialization;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Label = System.Windows.Controls.Label;
using System.Windows.Media.Effects;
using System.Windows.Documents;
using MessageBox = System.Windows.MessageBox;
using Region = System.Drawing.Region;
using Image = System.Windows.Controls.Image;
using RalvaRia.ObvoTor;
using System.Windows.Forms.VisualStyles;
using Pri.LongPath;
using Brushes = System.Windows.Media.Brushes;
using ItemCollection = System.Windows.Controls.ItemCollection;
using Panel = System.Windows.Controls.Panel;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Drawing.Size;
using Color = System.Windows.Media.Color;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using RalvaRia.Enumeration;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    ///     授课主界面
    /// </summary>
    public partial class TeachingMainWindows : Window, IDisposable
    {
        #region 主界面按钮点击事件
        /// <summary>
        /// 手写板的点击事件（随机作答）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_HandWriteBtn(object sender, RoutedEventArgs e)
        {
            // Exceptions that escape the inner branches are only written to the log with the
            // random-answer prefix. The inner try blocks show their own message boxes instead, so
            // the teacher sees failures from the start sequence but not from the surrounding
            // checks.
            try
            {
                // Only a board collection with at least one entry reaches the session logic. A
                // count of zero stops here with a modal notice, and CurrntFun is left unchanged.
                if (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count <= 0)
                {
                    DsAlertWindow m_alertwindow = new DsAlertWindow("友情提示", "您还有没删除的手写板，请删除后再试", "确定");
                    // The alert is stored in the shared ManageWindows instance before ShowDialog
                    // blocks, so the dialog that is currently open can be reached through that
                    // field.
                    ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                    m_alertwindow.ShowDialog();
                }
                else
                {
                    // An empty CurrntFun means no activity is running, so a random-answer session
                    // starts directly without asking for confirmation.
                    if (CurrntFun.Equals(""))
                    {
                        try
                        {
                            // The start sequence runs in a fixed order: close the tool grid, run
                            // DoEvents, start the timer, record the send time, set the title, then
                            // call StartAnswer before the picker is built. This way the answer
                            // session already exists when the picker callback uploads the selected
                            // accounts.
                            CloseThreeToolGrid();
                            DoEvents();
                            ManageWindows.m_staticmanagewindows.m_timerWindow.UsingTimer();
                            // The send time is taken after the grid is closed and the timer call
                            // is made, so it marks the moment the session is started.
                            SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                            ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.SetData("随机作答");//标题类型
                            // Starts a subjective-question session with an empty second argument
                            // and false. The confirmed branch below makes the same call with the
                            // same arguments.
                            HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer(PaperPenAnswerTypeEnum.SubjectiveQuestions, "", false);
                            // Dispatcher.Invoke runs the delegate synchronously on this window's
                            // dispatcher thread, so the picker is created there before the
                            // robot-pen block below runs.
                            Dispatcher.Invoke(new Action(() =>
                                {
                                    SelectStudent selectStudent = new SelectStudent();
                                    // The picker is drawn with a first argument of 1. Its callback
                                    // receives the chosen account strings and uploads each one in
                                    // list order, so an empty list uploads nothing.
                                    selectStudent.DrowPickerControl(1, new RalvaRia.SyreMex.Windows.UserControls.SelectStudentBeInterActionUserControl.SelectStudentBeInterActionEventHandler(delegate (List<string> strList)
                                    {
                                                //点击回调事件
                                                foreach (string accounts in strList)
                                            {
                                            HandWriteBoardTool.m_HandWriteBoardTool.UploadStudentAccounts(accounts);

                                    }
                                    }));
                                }));
                            //选择学生
                            if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)//机器人实时状态界面
                            {
                                // The pen type picks which kind of item is added. Pen types other
                                // than RobotPen and PendoPen add no item.
                                if (StaticVariableEnum.m_PenType == PenType.RobotPen)
                                {
                                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.RoBotClassAddItem();
                                }
                                else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
                                {
                                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.PenDoClassAddItem();
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // A failure in the start sequence is shown to the teacher, and
                            // execution still continues to the state assignment below.
                            MessageBox.Show(ex.Message);
                        }
                        // This line sits after the try/catch, so CurrntFun records the
                        // random-answer activity even when a start step threw. That recorded name
                        // is what sends the next click to the refusal branch.
                        CurrntFun = "随机作答";
                    }
                    else if (CurrntFun.Equals("随机作答"))
                    {
                        // A second click while random answering is active does not restart the
                        // session. The teacher is only told to have students close the current
                        // activity, and all state is left untouched.
                        DsAlertWindow m_alertwindow = new DsAlertWindow("友情提示", "请通知学生点击否按钮关闭当前活动", "确定");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                        m_alertwindow.ShowDialog();
                    }
                    else
                    {
                        // Any other non-empty CurrntFun names a different running activity, and
                        // that name is quoted twice in the prompt. Starting random answering here
                        // requires the teacher's confirmation.
                        DsConfirmWindow m_alertwindow = new DsConfirmWindow("当前屏幕正在"+ CurrntFun+ "活动，开启随机作答将先关闭"+ CurrntFun+ "活动，确定继续吗，请通知学生点击否按钮关闭当前活动", "友情提示", "");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                        m_alertwindow.ShowDialog();
                        // Sure is read after ShowDialog returns. When it is false, nothing is
                        // closed or started and CurrntFun keeps the other activity's name.
                        if (m_alertwindow.Sure)
                        {
                            // Each known activity name is mapped to the shared window that owns
                            // it, and that window is closed before the new session starts. A name
                            // that matches none of these comparisons closes no window but still
                            // goes on to start the session.
                            if (CurrntFun== "随机作答")
                            {
                                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.CloseSunQuestionWindows();
                            }
                           else if (CurrntFun == "第一人解答" || CurrntFun == "批阅中分享图片")
                            {
                                // These two activity names share the all-answers window, so either
                                // one closes that same window.
                                ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.CloseAllAnswerWindows();
                            }
                            else if (CurrntFun == "首位解答" || CurrntFun == "抢答解答")
                            {
                                // Both first-answer activity names share the first-answer window.
                                ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.CloseFirstAnswerWindows();
                            }
                            // This is the same start sequence as in the empty-CurrntFun branch.
                            // Any change to one copy has to be repeated in the other, or the two
                            // entry paths will behave differently.
                            try
                            {
                                CloseThreeToolGrid();
                                DoEvents();
                                ManageWindows.m_staticmanagewindows.m_timerWindow.UsingTimer();
                                SysInfoData.m_staticsysinfodata.m_InterActionSendTime = DateTime.Now;
                                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.SetData("随机作答");//标题类型
                                HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer(PaperPenAnswerTypeEnum.SubjectiveQuestions, "", false);
                                Dispatcher.Invoke(new Action(() =>
                                    {
                                        SelectStudent selectStudent = new SelectStudent();
                                        selectStudent.DrowPickerControl(1, new RalvaRia.SyreMex.Windows.UserControls.SelectStudentBeInterActionUserControl.SelectStudentBeInterActionEventHandler(delegate (List<string> strList)
                                        {
                                            //点击回调事件
                                            foreach (string accounts in strList)
                                            {
                                                // Each selected account is uploaded separately,
                                                // exactly as in the first branch's callback.
                                                HandWriteBoardTool.m_HandWriteBoardTool.UploadStudentAccounts(accounts);

                                            }
                                        }));
                                    }));
                                //选择学生
                                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)//机器人实时状态界面
                                {
                                    if (StaticVariableEnum.m_PenType == PenType.RobotPen)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.RoBotClassAddItem();
                                    }
                                    else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
                                    {
                                        ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.PenDoClassAddItem();
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                            // As in the first branch, the name is set whether or not the start
                            // sequence threw. Here it happens only after the teacher confirmed.
                            CurrntFun = "随机作答";
                        }
                        // The confirm window is closed explicitly after its result is read, on
                        // both the confirmed and the declined path.
                        m_alertwindow.Close();
                    }

                }


            }
            catch (Exception ex)
            {
                // This handler never rethrows, so a failure here ends the click silently apart
                // from this log entry.
                DSUtil.InfoLog.write("随机作答点击抛出异常:" + ex.Message, true);
            }
        }
        #endregion

        #region 各种功能小面板最小化，恢复按钮，如何在向左按钮消失并向上提一段
        /// <summary>
        /// 功能按钮模式代理
        /// </summary>
        /// <param name="window"></param>
        /// <param name="minMizeEnum"></param>
        public void MiniMizeDelegate(Window window, MiniMizeWindowType minMizeEnum)
        {
            // Registers a window for tray handling. The type passed in decides which window event
            // later creates its tray icon.
            try
            {
                #region  老师功能界面最小化，以及再窗口关闭代码
                // If the window is already registered, both handlers are detached first so a
                // repeated call does not attach a second copy of either handler. The loop stops at
                // the first match, and the old list entry stays in the list.
                for (int index = 0; index <= m_MinMizeStructList.Count - 1; index++)
                {
                    if (m_MinMizeStructList[index].WINDOW == window)
                    {
                        window.StateChanged -= Window_StateChanged;
                        window.IsVisibleChanged -= Window_IsVisibleChanged;
                        break;
                    }
                }
                #endregion


                // These five teacher function types are tracked by visibility, so their tray icon
                // appears when the window is hidden rather than minimized.
                if (minMizeEnum == MiniMizeWindowType.GUIDANCE || minMizeEnum == MiniMizeWindowType.TEACHINGCASE ||
                    minMizeEnum == MiniMizeWindowType.COURSEWARE || minMizeEnum == MiniMizeWindowType.TASK || minMizeEnum == MiniMizeWindowType.SUBJECTTOOl)
                {
                    window.IsVisibleChanged += Window_IsVisibleChanged;
                    MinMizeStruct minMizeStruct = new MinMizeStruct();
                    minMizeStruct.WINDOW = window;
                    minMizeStruct.MINMIZEWINDOWTYPE = minMizeEnum;
                    // The early return keeps these windows from also subscribing to StateChanged
                    // below.
                    m_MinMizeStructList.Add(minMizeStruct);
                    return;
                }
                // Every other type, including GROUPSCORE and the class, vote, picture and booth
                // types, is tracked by window state and gets an icon only when minimized.
                window.StateChanged += Window_StateChanged;
                MinMizeStruct minMizeStructs = new MinMizeStruct();
                minMizeStructs.WINDOW = window;
                minMizeStructs.MINMIZEWINDOWTYPE = minMizeEnum;
                m_MinMizeStructList.Add(minMizeStructs);
            }
            catch (Exception ex)
            {
                // A failed registration is only logged. The window may then have been unsubscribed
                // without being re-subscribed or added to the list.
                DSUtil.InfoLog.write("窗口关闭（最小化）抛出异常:" + ex.Message, true);
            }

        }
        #endregion

        #region 给功能小界面添加按钮（老师的）
        /// <summary>
        /// 老师功能窗口打开方法，窗口被隐藏执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Only the transition to Hidden adds an icon. Becoming Visible or Collapsed does
                // nothing in this handler.
                if (((Window)sender).Visibility == Visibility.Hidden)
                {
                    // Searches the registry for the sender. The first matching entry decides the
                    // icon type, and the loop ends after handling it.
                    for (int index = 0; index <= m_MinMizeStructList.Count - 1; index++)
                    {
                        if (m_MinMizeStructList[index].WINDOW == (Window)sender)
                        {
                            // The cases differ only in the drawing resource looked up by key.
                            // FindResource throws for a missing key, and the catch below logs that
                            // before any item is added. A type without a case adds no icon but
                            // still runs the paging block.
                            switch (m_MinMizeStructList[index].MINMIZEWINDOWTYPE)
                            {
                                case MiniMizeWindowType.GUIDANCE:
                                    {
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        // The item's RemoveEvent is routed to this window's
                                        // RemoveEvent handler.
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("课堂引导");
                                        m_MinToolStackPanel.Children.Add(minToolItem);

                                        break;
                                    }
                                case MiniMizeWindowType.TEACHINGCASE:
                                    {
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("教学案例");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.COURSEWARE:
                                    {
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("教学课件");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.TASK:
                                    {
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("教学任务");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.SUBJECTTOOl:
                                    {
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("学科工具");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.GROUPSCORE:
                                    {
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("组积分名单");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                            }

                            // The tray is paged with ten icons per page and a page width of 550
                            // units. Above ten icons, the left button appears and the panel is
                            // left-aligned so the margin can scroll it.
                            if (m_MinToolStackPanel.Children.Count > 10)
                            {
                                m_LeftMinToolBtn.Visibility = Visibility.Visible;
                                m_RightMinToolBtn.Visibility = Visibility.Hidden;
                                m_MinToolStackPanel.HorizontalAlignment = HorizontalAlignment.Left;
                                // When the count is an exact multiple of ten, the margin keeps its
                                // previous offset and this break leaves the loop, so the break
                                // below is not reached. For example, at 20 icons the panel stays
                                // where it was.
                                if (m_MinToolStackPanel.Children.Count % 10 == 0)
                                {
                                    break;
                                }
                                // Moves to the page that holds the newest icon using integer
                                // division. For 11 icons, 11/10 = 1 gives -550*1-5 = -555. For 25
                                // icons, 25/10 = 2 gives -1105.
                                m_MinToolStackPanel.Margin =
                                    new Thickness(
                                        (-550 * (m_MinToolStackPanel.Children.Count / 10) - 5), 0, 0, 0);
                            }
                            else
                            {
                                // Ten or fewer icons fit on one centered page, so both scroll
                                // buttons are hidden and the offset is reset to zero.
                                m_LeftMinToolBtn.Visibility = Visibility.Hidden;
                                m_RightMinToolBtn.Visibility = Visibility.Hidden;
                                m_MinToolStackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                                m_MinToolStackPanel.Margin = new Thickness(0, 0, 0, 0);
                            }
                            // The window was found and handled, so the loop ends.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the resource lookup or the icon layout are only logged.
                DSUtil.InfoLog.write("显示层级发生变化抛出异常:" + ex.Message, true);
            }
        }
        #endregion

        #region 给功能小界面添加按钮（学生的）
        /// <summary>
        /// 老师功能窗口状态变化方法，最小化窗口执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            try
            {
                // Minimizing adds an icon. Any other state, Normal or Maximized, goes to the else
                // branch and removes the icon.
                if (((Window)sender).WindowState == WindowState.Minimized)
                {
                    for (int index = 0; index <= m_MinMizeStructList.Count - 1; index++)
                    {
                        if (m_MinMizeStructList[index].WINDOW == (Window)sender)
                        {
                            switch (m_MinMizeStructList[index].MINMIZEWINDOWTYPE)
                            {
                                case MiniMizeWindowType.ClASSMEMBER:
                                    {
                                        // Class member and class live items get an opaque blue
                                        // button background and a 30 by 30 icon grid. The other
                                        // types keep the item's default look.
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.m_backgroundBtn.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Width = 30;
                                        minToolItem.m_pathGrid.Height = 30;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("班级成员");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.CLASSLIVE:
                                    {

                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.m_backgroundBtn.Background = new SolidColorBrush(Color.FromArgb(255, 49, 168, 250));

                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Width = 30;
                                        minToolItem.m_pathGrid.Height = 30;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("班级风采");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.VOTE:
                                    {

                                        // Vote, questionnaire, picture and booth items use only
                                        // their named drawing resource.
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("投票活动");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.QUESTION:
                                    {

                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("问卷活动");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.COLLECTPICTURE:
                                    {
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("收集图片");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.SHAREPICTURE:
                                    {
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("分享图片");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                                case MiniMizeWindowType.BOOTH:
                                    {
                                        // The booth case places its break after the braces rather
                                        // than inside them, which behaves the same as the other
                                        // cases.
                                        MinToolItem minToolItem = new MinToolItem((Window)sender, m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background = (DrawingBrush)this.FindResource("展台");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                    }
                                    break;
                                // GROUPSCORE windows reach this handler because MiniMizeDelegate
                                // subscribes every non-teacher type to StateChanged.
                                case MiniMizeWindowType.GROUPSCORE:
                                    {
                                        MinToolItem minToolItem = new MinToolItem((Window)sender,
                                            m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                                        minToolItem.RemoveEvent += RemoveEvent;
                                        minToolItem.m_pathGrid.Background =
                                            (System.Windows.Media.DrawingBrush)this.FindResource("组积分名单");
                                        m_MinToolStackPanel.Children.Add(minToolItem);
                                        break;
                                    }
                            }
                            // Uses the same paging rule as the hidden-window handler. More than
                            // ten icons shows the left button and scrolls to the newest page,
                            // unless the count is an exact multiple of ten.
                            if (m_MinToolStackPanel.Children.Count > 10)
                            {
                                m_LeftMinToolBtn.Visibility = Visibility.Visible;
                                m_RightMinToolBtn.Visibility = Visibility.Hidden;
                                m_MinToolStackPanel.HorizontalAlignment = HorizontalAlignment.Left;
                                if (m_MinToolStackPanel.Children.Count % 10 == 0)
                                {
                                    break;
                                }
                                m_MinToolStackPanel.Margin =
                                    new Thickness(
                                        (-550 * (m_MinToolStackPanel.Children.Count / 10) - 5), 0, 0, 0);
                            }
                            else
                            {
                                m_LeftMinToolBtn.Visibility = Visibility.Hidden;
                                m_RightMinToolBtn.Visibility = Visibility.Hidden;
                                m_MinToolStackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                                m_MinToolStackPanel.Margin = new Thickness(0, 0, 0, 0);
                            }

                            break;

                        }
                    }
                }
                else
                {
                    // When a registered window leaves the minimized state, its tray icon is
                    // removed by type.
                    for (int index = 0; index <= m_MinMizeStructList.Count - 1; index++)
                    {
                        if (m_MinMizeStructList[index].WINDOW == (Window)sender)
                        {
                            // ForceRemoveEvent receives only the type, not the window. The paging
                            // check below reads the child count only after this call and DoEvents.
                            ForceRemoveEvent(m_MinMizeStructList[index].MINMIZEWINDOWTYPE);
                            DoEvents();

                            // When the remaining count is an exact multiple of ten and at least
                            // ten, the panel steps back one page. For example, with 21 icons at
                            // -1105, restoring one leaves 20 and moves the margin to -555. The -5
                            // check stops the first page from moving past its starting offset.
                            if (m_MinToolStackPanel.Children.Count % 10 == 0 && m_MinToolStackPanel.Children.Count >= 10)
                            {
                                if (m_MinToolStackPanel.Margin.Left != -5)
                                {
                                    m_MinToolStackPanel.Margin = new Thickness(m_MinToolStackPanel.Margin.Left + 550, 0, 0,
                                        0);
                                }

                                m_RightMinToolBtn.Visibility = Visibility.Hidden;
                            }
                            // Ten or fewer remaining icons fit on one page, so the left button is
                            // hidden. The margin and alignment keep whatever values were set
                            // above.
                            if (m_MinToolStackPanel.Children.Count <= 10)
                            {
                                m_LeftMinToolBtn.Visibility = Visibility.Hidden;
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors during adding or removing icons are only logged, and the tray keeps its
                // last layout.
                DSUtil.InfoLog.write("老师功能窗口状态变化方法抛出异常:" + ex.Message, true);
            }
        }
        #endregion
    }
}
