/*
 * Runs a subjective-question answer window. It handles question commands that arrive as JSON
 * strings, records pen strokes per pen key, picks students at random, and switches between a
 * question view and a student grid. ReceviedCommonFunOprate runs each command on the main window's
 * dispatcher: code 201 loads or queues a question, and codes 414 and 415 tear down pen and browser
 * state. Two pen event sources filter their samples and append them to m_keyValuePairs, each
 * stamped with m_TimeGranules, a counter advanced by m_HandWBPointtimer. A 100 ms
 * System.Timers.Timer drives RandomStu, which queues each pick onto the UI thread and writes
 * picked users into the StuPictrueItem children of m_stupanel through AddItem1. OnWindowClosing
 * cancels every close request; the close button instead hides the window, broadcasts close
 * messages and calls ResetData.
 */
using CefSharp;
using ZalviRen;
using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    // Token: 0x0200100F RID: 4111
    public partial class SubQuestionWindow : Window
    {
        /// <summary>
        /// Write-only: the value is kept in m_isOpened and there is no getter.
        /// </summary>
        public bool IsOpened
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_isOpened = value;
            }
        }

        /// <summary>
        /// Write-only: the image reference is stored in m_questionpic as is.
        /// </summary>
        public System.Drawing.Image QuestionImage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_questionpic = value;
            }
        }

        // Token: 0x0600E0A9 RID: 57513 RVA: 0x00004349 File Offset: 0x00002549
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubQuestionWindow()
        {
            // InitializeComponent must run first so the named XAML elements exist before anything
            // else in the window touches them.
            this.InitializeComponent();

            // Icon loading and timer creation share one try, so an icon failure also skips
            // creating m_HandWBPointtimer, and the exception is swallowed without logging; new Uri
            // needs s_Teaching_ICon to be an absolute URI or it throws UriFormatException.
            try
            {
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
                // Created stopped: Timeout.Infinite for both the due time and the period means
                // DetectionDisk does not fire until Change is called on this timer.
                m_HandWBPointtimer = new System.Threading.Timer(DetectionDisk, null, Timeout.Infinite, Timeout.Infinite);
            }
            catch (Exception e){ }
            // Runs outside the try, so it executes even when the icon or timer setup failed.
            ResetData();
        }

        // Token: 0x0600E0AA RID: 57514 RVA: 0x00001B2C File Offset: 0x0000FD2C
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DetectionDisk(object sender)
        {
            // Each tick advances the counter that the pen handlers copy into every recorded
            // PointInfo; a System.Threading.Timer callback runs on a thread-pool thread, not the
            // UI thread.
            m_TimeGranules++;
        }

        // Token: 0x0600E0AB RID: 57515 RVA: 0x000775A0 File Offset: 0x000757A0
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_robotPenTool_EVENT_RobotPenInfoHandler(string sMac, ushort us, ushort ux, ushort uy, ushort up)
        {
            try
            {
                // The matching items are copied with ToList before the loop, so the enumeration is
                // not invalidated if m_stuPictureItems changes meanwhile. One point is appended
                // per item whose m_name equals the pen key, and none when no item matches.
                foreach (StuPictrueItem stuPictrueItem in (from x in this.m_stuPictureItems
                                                           where x.m_name == sMac
                                                           select x).ToList<StuPictrueItem>())
                {
                    // Only pens that already have a stroke list are recorded: this handler never
                    // creates the entry, and for an unknown key the break ends the loop.
                    if (!this.m_keyValuePairs.ContainsKey(sMac))
                    {
                        break;
                    }
                    // Coordinates are stored exactly as the pen reports them, with no scaling.
                    System.Windows.Point pt = new System.Windows.Point((double)ux, (double)uy);
                    SubQuestionWindow.PointInfo pointInfo = default(SubQuestionWindow.PointInfo);
                    // The first sample of a list is stored whatever its status, so a list can
                    // begin with a status other than 0 or 17.
                    if (this.m_keyValuePairs[sMac].Count == 0)
                    {
                        pointInfo.us = us;
                        pointInfo.pt = pt;
                        // The stamp is the tick count at arrival, so samples that arrive within
                        // one tick share the same stamp.
                        pointInfo.TimeGranules = this.m_TimeGranules;
                        this.m_keyValuePairs[sMac].Add(pointInfo);
                    }
                    else if (us == 0)
                    {
                        // A status-0 sample is kept only right after a 17 sample, so repeated 0
                        // samples collapse into one: with stored statuses 17,17 and then inputs
                        // 0,0, only the first 0 is added.
                        if (this.m_keyValuePairs[sMac][this.m_keyValuePairs[sMac].Count - 1].us == 17)
                        {
                            pointInfo.us = us;
                            pointInfo.pt = pt;
                            pointInfo.TimeGranules = this.m_TimeGranules;
                            this.m_keyValuePairs[sMac].Add(pointInfo);
                        }
                        else
                        {
                            // This returns instead of continuing, so a rejected 0 sample also ends
                            // the loop over any further matching items.
                            return;
                        }
                    }
                    else if (us == 17)
                    {
                        // Every status-17 sample is appended; samples with any status other than 0
                        // or 17 fall through all the branches and are dropped.
                        pointInfo.us = us;
                        pointInfo.pt = pt;
                        pointInfo.TimeGranules = this.m_TimeGranules;
                        this.m_keyValuePairs[sMac].Add(pointInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("M_robotPenTool_EVENT_RobotPenInfoHandler:" + ex.Message, true);
            }
        }

        // Token: 0x0600E0AC RID: 57516 RVA: 0x00077AA4 File Offset: 0x00075CA4
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EVENT_PenDoInfoHandler(string sMac, int ux, int uy, int up)
        {
            try
            {
                foreach (StuPictrueItem stuPictrueItem in (from x in this.m_stuPictureItems
                                                           where x.m_name == sMac
                                                           select x).ToList<StuPictrueItem>())
                {
                    // As in the robot pen handler, a key with no stroke list ends the loop without
                    // recording anything.
                    if (!this.m_keyValuePairs.ContainsKey(sMac))
                    {
                        break;
                    }
                    System.Windows.Point pt = new System.Windows.Point((double)ux, (double)uy);
                    SubQuestionWindow.PointInfo pointInfo = default(SubQuestionWindow.PointInfo);
                    if (this.m_keyValuePairs[sMac].Count == 0)
                    {
                        // The pressure value up doubles as the status and is narrowed to ushort,
                        // so out-of-range ints wrap: -1 is stored as 65535.
                        pointInfo.us = (ushort)up;
                        pointInfo.pt = pt;
                        pointInfo.TimeGranules = this.m_TimeGranules;
                        this.m_keyValuePairs[sMac].Add(pointInfo);
                    }
                    else if (up == 0)
                    {
                        // A zero-pressure sample is kept only after a nonzero one, which marks a
                        // stroke end once: stored 5,8 and then inputs 0,0 add only the first 0.
                        if (this.m_keyValuePairs[sMac][this.m_keyValuePairs[sMac].Count - 1].us != 0)
                        {
                            pointInfo.us = (ushort)up;
                            pointInfo.pt = pt;
                            pointInfo.TimeGranules = this.m_TimeGranules;
                            this.m_keyValuePairs[sMac].Add(pointInfo);
                        }
                        else
                        {
                            // Returning here also skips any remaining matching items for this
                            // sample.
                            return;
                        }
                    }
                    else if (up != 0)
                    {
                        // Any nonzero pressure is appended, whereas the robot pen handler keeps
                        // only status 17.
                        pointInfo.us = (ushort)up;
                        pointInfo.pt = pt;
                        pointInfo.TimeGranules = this.m_TimeGranules;
                        this.m_keyValuePairs[sMac].Add(pointInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("EVENT_PenDoInfoHandler:" + ex.Message, true);
            }
        }

        // Token: 0x0600E0AE RID: 57518 RVA: 0x000042DB File Offset: 0x000024DB
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // Every close request is cancelled, so the window object stays alive and is
                // reused; OnClick_Closebtn hides it instead.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("OnWindowClosing:" + ex.Message, true);
            }
        }

        // Token: 0x0600E0B2 RID: 57522 RVA: 0x000044F4 File Offset: 0x000026F4
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down, so the state is checked first. A
                // maximized window is not dragged here; OnMouseMove_Titlelab handles that case by
                // restoring the window first.
                if (e.ButtonState == MouseButtonState.Pressed && base.WindowState != WindowState.Maximized)
                {
                    base.DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseLeftButtonDown_Titlelab:" + ex.Message, true);
            }
        }

        // Token: 0x0600E0B7 RID: 57527 RVA: 0x0007A9CC File Offset: 0x00078BCC
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseMove_Titlelab(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // m_doubleclick is a one-shot flag: the first move with the button down after
                    // it is set only clears it, so that move neither restores nor drags the
                    // window.
                    if (this.m_doubleclick)
                    {
                        this.m_doubleclick = false;
                    }
                    else if (base.WindowState == WindowState.Maximized)
                    {
                        // The window is restored before dragging because a maximized window cannot
                        // be moved; the restored window is then centred horizontally on the
                        // cursor.
                        base.WindowState = WindowState.Normal;
                        ManageWindows.POINT p = default(ManageWindows.POINT);
                        ManageWindows.GetCursorPos(out p);
                        // Example: a cursor at X 500 with Width 800 gives Left 100. At X 300 the
                        // result would be -100, which is clamped to 0 so the window never starts
                        // past the left edge.
                        double left = (double)p.X - base.Width / 2.0;
                        if (left < 0.0)
                        {
                            base.Left = 0.0;
                        }
                        else
                        {
                            base.Left = left;
                        }
                        // Top is pinned to 0, which puts the title bar at the top of the screen
                        // before DragMove takes over.
                        base.Top = 0.0;
                        base.DragMove();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnMouseMove_Titlelab:" + ex.Message, true);
            }
        }

        // Token: 0x0600E0BE RID: 57534 RVA: 0x0007AA98 File Offset: 0x00078C98
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The confirm window is stored in ManageWindows.m_alertwindow before ShowDialog
                // blocks this handler until the user answers.
                DsConfirmWindow dsConfirmWindow = new DsConfirmWindow("Whether to close the answer?", "Confirmation", "");
                ManageWindows.m_staticmanagewindows.m_alertwindow = dsConfirmWindow;
                dsConfirmWindow.ShowDialog();
                // Sure is read after ShowDialog returns; if the user cancels, only the Close at
                // the end runs.
                if (dsConfirmWindow.Sure)
                {
                    // The window is hidden rather than closed, matching OnWindowClosing.
                    // m_randomTimer is stopped so no further picks are queued, and RandomStu also
                    // drops a pick that was already queued once Enabled is false.
                    Visibility = Visibility.Hidden;
                    this.m_randomTimer.Enabled = false;
                    // The close-collection message and then the close-subjective message are each
                    // published to the same three topics, six messages in all, before the stored
                    // restore message is cleared.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("topic/face/command", JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("/topic/dtalk/message/object", JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("/topic/teacher/action/result", JsonTool.m_staticjsontool.CloseCollPicRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("topic/face/command", JsonTool.m_staticjsontool.CloseSubRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("/topic/dtalk/message/object", JsonTool.m_staticjsontool.CloseSubRequire(true));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("/topic/teacher/action/result", JsonTool.m_staticjsontool.CloseSubRequire(true));
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                    ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                    // Robot pen classrooms also end the pen answer session, call the timer window
                    // close a second time, and set ManageWindows' m_subquestionWindow to
                    // Maximized.
                    if (SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                    {
                        HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EndAnswer();
                        ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                        ManageWindows.m_staticmanagewindows.m_subquestionWindow.WindowState = WindowState.Maximized;
                    }
                    // ResetData runs last, after all messages are sent, and only when the close
                    // was confirmed.
                    ResetData();
                }
                // The dialog is closed whichever answer was given.
                dsConfirmWindow.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_Closebtn" + ex.Message, true);
            }
        }

        // Token: 0x0600E123 RID: 57635 RVA: 0x0007B244 File Offset: 0x00079444
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClick_ShowQuestionBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // This runs before the toggle below. For answer type "2", the progress grid is
                // shown whenever the button does not already read m_GroupList1, so it appears on
                // the switch from m_FourScreen and is hidden again by the m_GroupList1 branch on
                // the next click.
                if (this.m_anstype == "2" && this.m_showquestionbtn.Content.ToString() != ManageWindows.m_staticmanagewindows.m_GroupList1)
                {
                    this.m_progressgird.Visibility = Visibility.Visible;
                }
                // The button text serves as the view state and toggles between the m_FourScreen
                // and m_GroupList1 labels; any other text changes nothing except the progress grid
                // step above.
                if (this.m_showquestionbtn.Content.ToString() == ManageWindows.m_staticmanagewindows.m_FourScreen)
                {
                    this.m_showquestionbtn.Content = ManageWindows.m_staticmanagewindows.m_GroupList1;
                    // The direct cast throws if sp_borswer has no children or its first child is
                    // not a DSCEFControl, and that exception is logged below; the null check only
                    // covers a null child.
                    DSCEFControl dsCEFControl = (DSCEFControl)this.sp_borswer.Children[0];
                    if (dsCEFControl != null)
                    {
                        dsCEFControl.Visibility = Visibility.Visible;
                    }
                    this.m_testquestionGrid.Visibility = Visibility.Visible;
                }
                else if (this.m_showquestionbtn.Content.ToString() == ManageWindows.m_staticmanagewindows.m_GroupList1)
                {
                    this.m_showquestionbtn.Content = ManageWindows.m_staticmanagewindows.m_FourScreen;
                    this.m_progressgird.Visibility = Visibility.Hidden;
                    this.m_testquestionGrid.Visibility = Visibility.Hidden;
                    // The browser is hidden and the scroll viewer set to z-index 0 only when
                    // either flag is set or the answer type is "2"; otherwise the browser keeps
                    // its current visibility.
                    if (this.BHavedQD || this.bHavedSJD || this.m_anstype == "2")
                    {
                        Panel.SetZIndex(this.m_scrollviewer, 0);
                        (this.sp_borswer.Children[0] as DSCEFControl).Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_ShowQuestionBtn" + ex.Message, true);
            }
        }

        // Token: 0x0600E124 RID: 57636 RVA: 0x0007B39C File Offset: 0x0007959C
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cef_lesson_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            try
            {
                // Only a successful load (HTTP 200) of a URL containing m_jsanswerhandwb is
                // forwarded. CefSharp raises this event on its own thread, so Invoke blocks that
                // thread until the WPF UI thread has run the handler.
                if (frameLoadEndArgs.HttpStatusCode == 200 && frameLoadEndArgs.Url.Contains(SyreMex.Data.SysInfoData.m_staticsysinfodata.m_jsanswerhandwb))
                {
                    base.Dispatcher.Invoke(delegate
                    {
                        this.Cef_lesson_UCFrameLoadEnd();
                    });
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Cef_lesson_OnLoadEnd" + ex.Message, true);
            }
        }

        // Token: 0x0600E125 RID: 57637 RVA: 0x00004536 File Offset: 0x00002736
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cef_lesson_UCFrameLoadEnd()
        {
        }

        // Token: 0x0600E130 RID: 57648 RVA: 0x0007B424 File Offset: 0x00079624
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_CheckBox(object sender, RoutedEventArgs e)
        {
            try
            {
                // The foreach casts each child to StuPictrueItem, so a child of another type
                // throws, ends the loop and is logged below. Items whose check box is Hidden keep
                // their state.
                foreach (StuPictrueItem stuPictrueItem in this.m_stupanel.Children)
                {
                    if (stuPictrueItem.m_checkBox.Visibility != Visibility.Hidden)
                    {
                        // IsChecked == true treats an indeterminate (null) master as unchecked.
                        // The count is set to m_SubmissionTotal or 0 rather than counted from the
                        // ticked items. It stays unchanged when no item has a visible check box.
                        // Example: master checked, three visible items and m_SubmissionTotal 3
                        // give Selected(3).
                        if (this.m_checkbox.IsChecked == true)
                        {
                            stuPictrueItem.CheckItem.IsChecked = new bool?(true);
                            this.m_selectedcount = this.m_SubmissionTotal;
                        }
                        else
                        {
                            stuPictrueItem.CheckItem.IsChecked = new bool?(false);
                            this.m_selectedcount = 0;
                        }
                    }
                }
                // The label is rewritten even when the loop changed nothing.
                this.m_countlab.Content = "Selected(" + this.m_selectedcount.ToString() + ")";
            }
            catch (Exception ex)
            {
                InfoLog.write("OnClick_CheckBox" + ex.Message, true);
            }
        }

        // Token: 0x0600E13F RID: 57663 RVA: 0x0007B4C0 File Offset: 0x000796C0
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RandomStu(object source, ElapsedEventArgs e)
        {
            try
            {
                // This handler runs on a thread-pool thread every 100 ms while the timer is
                // enabled, so all UI work is queued with BeginInvoke. The surrounding try covers
                // only the queuing, not exceptions inside the queued delegates. With no online
                // students, the pick is cleared and the bare title is shown.
                if (RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                {
                    this.m_stupanel.Dispatcher.BeginInvoke(new Action(delegate()
                    {
                        this.m_randomuser = "";
                        this.m_titlelab.Content = ManageWindows.m_staticmanagewindows.m_Subjectiveanswer;
                    }), new object[0]);
                }
                else
                {
                    this.m_stupanel.Dispatcher.BeginInvoke(new Action(delegate()
                    {
                        // A tick queued before the pause picks no one once the timer is off.
                        if (!this.m_randomTimer.Enabled)
                            return;
                        // m_answersed is set on every tick that reaches this point, even when no
                        // branch below picks anyone.
                        this.m_answersed = true;
                        bool addPickedStudents = false;
                        // addPickedStudents is true only when the operate window is not maximized and the
                        // button reads m_GroupList1. Only then are the picked students added and
                        // their pen data requested.
                        if (SubQuestionWindow.m_subquestionoperate.WindowState != WindowState.Maximized && ManageWindows.m_staticmanagewindows.m_GroupList1 == this.m_showquestionbtn.Content.ToString())
                        {
                            addPickedStudents = true;
                        }
                        // Single mode. IsChecked == false excludes null, so an indeterminate group
                        // box matches none of the three branches, and the tick only sets
                        // m_answersed.
                        if (chkGroup.IsChecked == false && this.m_stupanel.Children.Count != 0)
                        {
                            // Next(n) returns 0 to n-1, so any child can be picked; with 4
                            // children, an index of 2 picks the third item's StuUser.
                            int index = this.m_randomgenerator.Next(this.m_stupanel.Children.Count);
                            string stuUser = (this.m_stupanel.Children[index] as StuPictrueItem).StuUser;
                            this.m_randomuser = stuUser;
                            this.m_titlelab.Content = ManageWindows.m_staticmanagewindows.m_Subjectiveanswer + this.m_randomuser;
                            if (addPickedStudents)
                            {
                                // The pick is written into slot 0, overwriting the first item's
                                // StuUser, StuName and Submit, and then that user's pen data is
                                // requested.
                                this.AddItem1(this.m_randomuser, "", false, 0);
                                this.OnPenPenPaperInfo(this.m_randomuser);
                            }
                        }
                        else if (chkGroup.IsChecked == true && this.m_stupanel.Children.Count <= SyreMex.Data.SysInfoData.m_staticsysinfodata.m_groupsetingnum)
                        {
                            // Group mode with no more children than the group size: every child is
                            // taken in panel order and the names are joined with commas, none
                            // after the last, for example A,B,C.
                            this.m_randomuser = "";
                            for (int i = 0; i < this.m_stupanel.Children.Count; i++)
                            {
                                if (i == this.m_stupanel.Children.Count - 1)
                                {
                                    this.m_randomuser = this.m_randomuser + (this.m_stupanel.Children[i] as StuPictrueItem).StuUser;
                                }
                                else
                                {
                                    this.m_randomuser = this.m_randomuser + (this.m_stupanel.Children[i] as StuPictrueItem).StuUser + ",";
                                }
                            }
                            if (addPickedStudents)
                            {
                                // Each item is rewritten with its own StuUser at its own index,
                                // which keeps the user but clears StuName and Submit, and then
                                // that user's pen data is requested.
                                for (int j = 0; j < this.m_stupanel.Children.Count; j++)
                                {
                                    this.AddItem1((this.m_stupanel.Children[j] as StuPictrueItem).StuUser, "", false, j);
                                    this.OnPenPenPaperInfo((this.m_stupanel.Children[j] as StuPictrueItem).StuUser);
                                }
                            }
                            this.m_titlelab.Content = ManageWindows.m_staticmanagewindows.m_Subjectiveanswer;
                        }
                        else if (chkGroup.IsChecked == true && this.m_stupanel.Children.Count > SyreMex.Data.SysInfoData.m_staticsysinfodata.m_groupsetingnum)
                        {
                            string pickedUsers = "";
                            // Group mode with more children than the group size: m_groupsetingnum
                            // names are drawn. Slot k's current user is the first candidate and is
                            // replaced by random draws while it is already taken. Example with
                            // children A,B,C,D and group size 2: k 0 keeps A (taken list [""]),
                            // then k 1 keeps B (taken list [A, ""]), giving A,B.
                            this.m_randomuser = "";
                            for (int k = 0; k < SyreMex.Data.SysInfoData.m_staticsysinfodata.m_groupsetingnum; k++)
                            {
                                string item = (this.m_stupanel.Children[k] as StuPictrueItem).StuUser;
                                this.m_answersed = true;
                                int draws = 0;
                                // Retries stop after 100 random draws, so a duplicate can still be
                                // added when few unused names remain. m_randomuser is cleared
                                // first, so only names picked in this tick count as taken.
                                while (this.m_randomuser.Split(new char[]
                                {
                                    ','
                                }).Contains(item) && draws != 100)
                                {
                                    draws++;
                                    int index2 = this.m_randomgenerator.Next(this.m_stupanel.Children.Count);
                                    item = (this.m_stupanel.Children[index2] as StuPictrueItem).StuUser;
                                }
                                // Only the last of the m_groupsetingnum names is appended without
                                // a trailing comma.
                                if (k == SyreMex.Data.SysInfoData.m_staticsysinfodata.m_groupsetingnum - 1)
                                {
                                    this.m_randomuser += item;
                                    pickedUsers += item;
                                }
                                else
                                {
                                    this.m_randomuser = this.m_randomuser + item + ",";
                                    pickedUsers = pickedUsers + item + ",";
                                }
                                if (addPickedStudents)
                                {
                                    // The chosen name is written into slot k, so later draws in
                                    // this tick that land on slot k read the new name; the slot's
                                    // m_num and Submit are then cleared.
                                    this.AddItem1(item, "", false, k);
                                    this.OnPenPenPaperInfo(item);
                                    (this.m_stupanel.Children[k] as StuPictrueItem).m_num = false;
                                    (this.m_stupanel.Children[k] as StuPictrueItem).Submit = false;
                                }
                            }
                            if (addPickedStudents)
                            {
                                // Slots past the group size have their m_link hidden and m_num
                                // cleared, which leaves only the first m_groupsetingnum slots
                                // active.
                                for (int l = SyreMex.Data.SysInfoData.m_staticsysinfodata.m_groupsetingnum; l < this.m_stupanel.Children.Count; l++)
                                {
                                    (this.m_stupanel.Children[l] as StuPictrueItem).m_link.Visibility = Visibility.Hidden;
                                    (this.m_stupanel.Children[l] as StuPictrueItem).m_num = false;
                                }
                            }
                            this.m_titlelab.Content = ManageWindows.m_staticmanagewindows.m_Subjectiveanswer;
                        }
                    }), new object[0]);
                }
            }
            catch (Exception ex)
            {
                // Only exceptions from the dispatch calls themselves reach this point; they are
                // written to both InfoLog and Trace.
                InfoLog.write("RandomStu" + ex.Message, true);
                Trace.WriteLine(ex.Message);
            }
        }

        // Token: 0x0600E23C RID: 57916 RVA: 0x0007D194 File Offset: 0x0007B394
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetItemData(string name, string imgbase64)
        {
            try
            {
                // Convert.FromBase64String throws FormatException on malformed text, and the
                // Bitmap constructor throws on data it cannot decode. Both are logged below, and
                // m_imagepath keeps its previous value.
                Stream stream = new MemoryStream(Convert.FromBase64String(imgbase64));
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(stream);
                // Creates one folder per second of the current time, formatted yyyy-MM-dd
                // HH.mm.ss. The path is built by plain concatenation, so m_syscachepath has to end
                // with a separator for the folder to land inside it.
                string folderName = DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss");
                if (!Directory.Exists(SysInfoData.m_staticsysinfodata.m_syscachepath + folderName))
                {
                    Directory.CreateDirectory(SysInfoData.m_staticsysinfodata.m_syscachepath + folderName);
                }
                // The file name adds hundredths of a second (ff), an underscore and the given
                // name. No extension is appended, although the data is written in BMP format.
                string fileName = DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss ff") + "_" + name;
                string imagePath = SysInfoData.m_staticsysinfodata.m_syscachepath + folderName + "/" + fileName;
                // The bitmap is saved while its source stream is still open, which GDI+ requires
                // for a stream-backed Bitmap; both are disposed only after the save.
                bitmap.Save(imagePath, System.Drawing.Imaging.ImageFormat.Bmp);
                stream.Dispose();
                bitmap.Dispose();
                stream.Close();
                // m_imagepath is updated only after a successful save.
                this.m_imagepath = imagePath;
            }
            catch (Exception ex)
            {
                InfoLog.write("SetItemData" + ex.Message, true);
            }
        }

        // Token: 0x0600E39A RID: 58266 RVA: 0x00081CF8 File Offset: 0x0007FEF8
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceviedCommonFunOprate(string json)
        {
            // Parsing happens before the try, so invalid JSON or a missing code key throws to the
            // caller instead of being logged. The code string is captured by the delegate below.
            string code = JObject.Parse(json)["code"].ToString();
            try
            {
                // All handling is queued on the main window's dispatcher, so it runs later on the
                // UI thread, and the catch below sees only failures of the queuing itself.
                ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    CommonJson commonJson = JsonConvert.DeserializeObject<CommonJson>(json);
                    QuestionJson questionJson = null;
                    // Code 201 delivers a question. It is handled only when ShowModuleValue is 2
                    // or 7; in any other mode the message is dropped.
                    if (code == "201")
                    {
                        questionJson = JsonConvert.DeserializeObject<QuestionJson>(json);
                        if (QuestionManager.m_QuestionManager.ShowModuleValue == 2 || QuestionManager.m_QuestionManager.ShowModuleValue == 7)
                        {
                            // A question whose questionId appears in m_fastquestionarray skips
                            // every check below: it is loaded at once, announced with
                            // ShowQuestionType(6, "") and answered with AvailableCard.
                            if (StaticFunctionHelper.StringArrayIndexOf(SyreMex.Data.SysInfoData.m_staticsysinfodata.m_fastquestionarray, commonJson.questionId) != -1)
                            {
                                this.QuestionReset();
                                this.QuestionInfo(json);
                                MQTTTool.m_staticmqtttool.SendMsgToTopic("/topic/dtalk/interaction/result", JsonTool.m_staticjsontool.ShowQuestionType(6, ""));
                                this.QuestionManager.AnswerQuestion("AvailableCard");
                                return;
                            }
                            // In module 7, a question with any item of mediaType 3 is ignored
                            // while m_subquestionoperate is not hidden. Module 2 applies the same
                            // rule to mediaType 4 below. Both loops scan every item rather than
                            // stopping at the first match.
                            if (QuestionManager.m_QuestionManager.ShowModuleValue == 7)
                            {
                                bool hasMediaType3 = false;
                                for (int i = 0; i < questionJson.questionData.datum.Count; i++)
                                {
                                    if (questionJson.questionData.datum[i].question.mediaType == 3)
                                    {
                                        hasMediaType3 = true;
                                    }
                                }
                                if (hasMediaType3 && SubQuestionWindow.m_subquestionoperate.Visibility != Visibility.Hidden)
                                {
                                    return;
                                }
                            }
                            if (QuestionManager.m_QuestionManager.ShowModuleValue == 2)
                            {
                                bool hasMediaType4 = false;
                                for (int j = 0; j < questionJson.questionData.datum.Count; j++)
                                {
                                    if (questionJson.questionData.datum[j].question.mediaType == 4)
                                    {
                                        hasMediaType4 = true;
                                    }
                                }
                                if (hasMediaType4 && SubQuestionWindow.m_subquestionoperate.Visibility != Visibility.Hidden)
                                {
                                    return;
                                }
                            }
                            // When m_bIsStudentAnswer is 2 the question is not shown; only the
                            // student answer tip's Sure flag is cleared.
                            if (SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsStudentAnswer == 2)
                            {
                                ManageWindows.m_staticmanagewindows.m_studentanswertesttip.Sure = false;
                                return;
                            }
                            // Only the first item is checked here. A mediaType 9 question is added
                            // to m_WaitingList with the raw json and the e_json201 tag and handed
                            // to StartUploadPic instead of being shown now.
                            if (questionJson.questionData.datum[0].question.mediaType == 9)
                            {
                                this.m_WaitingList.Add(new UploadStruct
                                {
                                    pagenum = UploadConst.e_json201,
                                    subjson = json
                                });
                                this.StartUploadPic();
                                return;
                            }
                            // The normal path resets the window, loads the question, announces
                            // type 6 and keeps the MQTT tool's current detail in m_ltDetil.
                            this.QuestionReset();
                            this.QuestionInfo(json);
                            MQTTTool.m_staticmqtttool.SendMsgToTopic("/topic/dtalk/interaction/result", JsonTool.m_staticjsontool.ShowQuestionType(6, ""));
                            this.m_ltDetil = MQTTTool.m_staticmqtttool.detail;
                            return;
                        }
                    }
                    else
                    {
                        // Code 415 only closes the pen paper info window, and only when one
                        // exists.
                        if (code == "415")
                        {
                            if (ManageWindows.m_staticmanagewindows.m_penpaperinfowindow != null)
                            {
                                ManageWindows.m_staticmanagewindows.m_penpaperinfowindow.Close();
                                return;
                            }
                        }
                        else
                        {
                            // Code 414 hides and resets the answer browser, then clears pen state
                            // according to the classroom flags. The flags are checked in the order
                            // written, and the first true flag wins.
                            if (code == "414")
                            {
                                if (this.cef_lesson.Visibility == Visibility.Visible)
                                {
                                    this.cef_lesson.Visibility = Visibility.Hidden;
                                }
                                // ResetValue runs once per completed load because LTLoadedComplete
                                // is cleared first.
                                if (this.cef_lesson.LTLoadedComplete)
                                {
                                    this.cef_lesson.LTLoadedComplete = false;
                                    this.cef_lesson.ResetValue();
                                }
                                // UHF, smart pen and teacher pen classrooms all clear
                                // m_alInfoAnswer and then call ClearPen; robot pen classrooms call
                                // ClearRobotPen instead.
                                if (SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsUHFClassRoom)
                                {
                                    PenStatus.m_staticpenstatus.m_alInfoAnswer.Clear();
                                    ManageWindows.m_staticmanagewindows.ClearPen();
                                }
                                else if (SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                                {
                                    ManageWindows.m_staticmanagewindows.ClearRobotPen();
                                }
                                else if (SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsSmartPenClassRoom)
                                {
                                    PenStatus.m_staticpenstatus.m_alInfoAnswer.Clear();
                                    ManageWindows.m_staticmanagewindows.ClearPen();
                                }
                                else if (SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsTeacherPenYiTaLBBClassRoom)
                                {
                                    PenStatus.m_staticpenstatus.m_alInfoAnswer.Clear();
                                    ManageWindows.m_staticmanagewindows.ClearPen();
                                }
                                else if (SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsCmpApplicationClassRoom || SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsNewPenPage)
                                {
                                    ManageWindows.m_staticmanagewindows.QuestionParameterCXC = questionJson;
                                    // Cmp application and new pen page classrooms publish type 6
                                    // and then call NewPenIssue("2").
                                    MQTTTool.m_staticmqtttool.SendMsgToTopic("/topic/dtalk/interaction/result", JsonTool.m_staticjsontool.ShowQuestionType(6, ""));
                                    ManageWindows.m_staticmanagewindows.NewPenIssue("2");
                                    return;
                                }
                            }
                        }
                    }
                }), new object[0]);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("ReceviedCommonFunOprate" + ex.Message, true);
            }
        }

        // Token: 0x0600E3B5 RID: 58293 RVA: 0x000455D2 File Offset: 0x000437D2
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddItem1(string loginname, string stuname, bool submit, int index)
        {
            // Each line casts the child at index to StuPictrueItem. An index out of range or a
            // child of another type throws at the first line, before any field is set, and the
            // exception is logged.
            try
            {
                ((StuPictrueItem)this.m_stupanel.Children[index]).StuUser = loginname;
                ((StuPictrueItem)this.m_stupanel.Children[index]).StuName = stuname;
                ((StuPictrueItem)this.m_stupanel.Children[index]).Submit = submit;
            }
            catch (Exception ex)
            {
                InfoLog.write("AddItem1:" + ex.Message, true);
            }
        }
        #region 局部变量

        // Token: 0x04009673 RID: 38515
        private bool m_isOpened;

        // Token: 0x04009674 RID: 38516
        private int m_selectedcount;

        // Token: 0x04009678 RID: 38520
        private string m_imagepath;

        // Token: 0x04009679 RID: 38521
        private System.Drawing.Image m_stuanspic;

        // Token: 0x0400967A RID: 38522
        private List<StuPictrueItem> m_stuPictureItems = new List<StuPictrueItem>();

        // Token: 0x0400967B RID: 38523
        private System.Drawing.Image m_questionpic;

        // Token: 0x0400967D RID: 38525
        public string m_anstype;

        // Token: 0x0400967E RID: 38526
        private string m_randomuser;

        // Token: 0x0400967F RID: 38527
        private System.Timers.Timer m_randomTimer = new System.Timers.Timer(100.0);

        // Token: 0x04009680 RID: 38528
        private bool m_israndomanswer;

        // Token: 0x04009681 RID: 38529
        private bool m_answersed;

        // Token: 0x04009682 RID: 38530
        private bool m_isfirstanswer;

        // Token: 0x04009683 RID: 38531
        private int m_answertime;

        // Token: 0x04009684 RID: 38532
        private int m_minlength = 7;

        // Token: 0x04009685 RID: 38533
        private double m_rowlength = 7.0;

        // Token: 0x04009686 RID: 38534
        private int m_itemlength = 180;

        // Token: 0x04009687 RID: 38535
        private double m_panelleft = 20.0;

        // Token: 0x04009688 RID: 38536
        private bool m_doubleclick;

        // Token: 0x04009689 RID: 38537
        private string m_stupicname = "";

        // Token: 0x0400968A RID: 38538
        private double m_resoponstime;

        // Token: 0x0400968B RID: 38539
        private List<StudentSubInfo> m_stuPictrueList = new List<StudentSubInfo>();

        // Token: 0x0400968C RID: 38540
        public List<InClassTestRobotSingleWindow> m_RobotSinglewindowsList = new List<InClassTestRobotSingleWindow>();

        // Token: 0x04009693 RID: 38547
        private int m_SubmissionTotal;

        // Token: 0x04009694 RID: 38548
        public List<PointInfo> m_pts = new List<PointInfo>();

        // Token: 0x04009695 RID: 38549
        public Dictionary<string, List<PointInfo>> m_keyValuePairs = new Dictionary<string, List<PointInfo>>();

        // Token: 0x04009696 RID: 38550
        private List<stuPictureItemsList> m_stuPictureItemsList = new List<stuPictureItemsList>();

        // Token: 0x04009698 RID: 38552
        public List<SubmitPonitSum> m_sps = new List<SubmitPonitSum>();

        // Token: 0x04009699 RID: 38553
        private System.Threading.Timer m_HandWBPointtimer;

        // Token: 0x0400969A RID: 38554
        private int m_TimeGranules;

        // Token: 0x0400969B RID: 38555
        private DSCEFControl cef_lesson;

        // Token: 0x0400969C RID: 38556
        public string m_strURL = "";

        // Token: 0x0400969D RID: 38557
        public string strPNGPath = ObvoTor.SystemConfigInfo.s_Path + "";

        // Token: 0x0400969E RID: 38558
        private string strQuesNum = "";

        // Token: 0x0400969F RID: 38559
        private bool BHavedQD;

        // Token: 0x040096A0 RID: 38560
        private bool bHavedSJD;

        // Token: 0x040096A1 RID: 38561
        private object lockobject = new object();

        // Token: 0x040096A2 RID: 38562
        private DateTime m_questiontime;

        // Token: 0x040096A3 RID: 38563
        private List<Task> ltask = new List<Task>();

        // Token: 0x040096A4 RID: 38564
        public DSCEFControl cef_lesson1;

        // Token: 0x040096A5 RID: 38565
        private bool bLock1;

        // Token: 0x040096A6 RID: 38566
        private bool browser1_Loading = true;

        // Token: 0x040096A7 RID: 38567
        private bool browser_Loading = true;

        // Token: 0x040096AA RID: 38570
        public List<string> m_RBsubmitsum = new List<string>();

        // Token: 0x040096AB RID: 38571
        public static object PenPaperobj5;

        // Token: 0x040096B1 RID: 38577
        private List<UploadStruct> m_WaitingList = new List<UploadStruct>();

        // Token: 0x040096B2 RID: 38578
        private List<UploadStruct> m_UplodingList = new List<UploadStruct>();

        // Token: 0x040096B3 RID: 38579
        private bool m_bRunning;

        // Token: 0x040096B4 RID: 38580
        private int m_MaxUploadPersonNum = ObvoTor.SystemConfigInfo.m_SubjectiveMaxNum;

        // Token: 0x040096B5 RID: 38581
        private int m_index;

        // Token: 0x040096B6 RID: 38582
        private object lockobj = new object();
        #endregion
    }
}
