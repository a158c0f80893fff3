/*
 * Runs the teacher-side actions of a subjective-question answering window: ending the answer
 * round, sending chosen student answers to an explain view, clearing state between rounds,
 * enlarging the answer image, and resizing or maximizing the window. Ending a round stops the
 * random timer, publishes close notices over MQTT to three topics, calls ResetData and hides the
 * window. Explaining reads the checked StuPictrueItem entries in m_stupanel. In robot pen mode it
 * builds drawing boards from m_keyValuePairs; otherwise it fills the explain window's lists and
 * broadcasts the selection. Resizing recomputes the items' right margin through
 * CalculateItemsLength and caches it in m_rowlength.
 */
#pragma warning disable CS1591

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using RalvaRia.CalteLor;
    using RalvaRia.SyreMex.Data;
    using RalvaRia.SyreMex.Tool.CommonTools;
    using RalvaRia.SyreMex.Tool.NetTools;
    using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
    using RalvaRia.SyreMex.Windows.UserControls;
    using RalvaRia.ObteRix;
    using Newtonsoft.Json.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// SubQuestionWindow
    /// </summary>
    public partial class SubQuestionWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        // m_rowlength is declared once, with its start value, in SubQuestionWindow.xaml.cs.

        /// <summary>
        /// EndAllAnswer_SubQuestion
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndAllAnswer_SubQuestion()
        {
            // An exception in any step is logged with its stack trace, and the steps after it are
            // skipped, so the window can stay visible and the reset button unchanged.
            try
            {
                ////结束手写结束
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                {
                    HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                }

                // Stopping the timer first keeps RandomStu from firing while the round is torn
                // down; ResetData later re-subscribes RandomStu but leaves the timer disabled.
                m_randomTimer.Enabled = false;
                // The countdown window is closed through its own close-button handler, with null
                // sender and arguments.
                ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                // Each close notice goes to the same three string-table topics that
                // OnClick_Explainbtn broadcasts to; the collect-picture close is sent to all three
                // before the subjective close.
                MQTTTool.m_staticmqtttool.SendMsgToTopic(RunTime.StringTable.Get(16624), JsonTool.m_staticjsontool.CloseCollPicRequire(true));

                MQTTTool.m_staticmqtttool.SendMsgToTopic(RunTime.StringTable.Get(73540), JsonTool.m_staticjsontool.CloseCollPicRequire(true));

                MQTTTool.m_staticmqtttool.SendMsgToTopic(RunTime.StringTable.Get(16580), JsonTool.m_staticjsontool.CloseCollPicRequire(true));

                // The second round of notices uses CloseSubRequire, again to all three topics in
                // the same order.
                MQTTTool.m_staticmqtttool.SendMsgToTopic(RunTime.StringTable.Get(16624), JsonTool.m_staticjsontool.CloseSubRequire(true));

                MQTTTool.m_staticmqtttool.SendMsgToTopic(RunTime.StringTable.Get(73540), JsonTool.m_staticjsontool.CloseSubRequire(true));

                MQTTTool.m_staticmqtttool.SendMsgToTopic(RunTime.StringTable.Get(16580), JsonTool.m_staticjsontool.CloseSubRequire(true));

                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
                MQTTTool.m_staticmqtttool.ClearRestoreMessage();
                // ResetData clears the student panel, the caches and the visibility layout before
                // the window is hidden, so the next round starts from the selection layout.
                ResetData();

                ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                // The reset button is enabled again only when every step above has completed
                // without an exception.
                m_Resetbtn.IsEnabled = true;
                this.Visibility = Visibility.Hidden;
            }
            catch (Exception es)
            {
                InfoLog.write("SubQuestion_SubQuestionForm EndAllAnswer_SubQuestion Error:" + es.Message + "StackTrace:" + es.StackTrace, true);
            }
        }

        /// <summary>
        /// OnClick_Explainbtn
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_Explainbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // list holds one JSON object per checked student and is used only in the non-robot
                // branch; intk counts the checked items in both branches.
                var list = new JArray();
                var intk = 0;

                //立讲机器人
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                {
                    // The previous boards are removed and the viewer is scrolled to the top before
                    // new boards are added.
                    ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow.m_WarpPanel.Children.Clear();
                    ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow.m_adminscrollviewer.ScrollToTop();
                    // DoEvents lets the dispatcher process the clear and scroll before the loop
                    // below builds the boards.
                    DispatcherHelper.DoEvents();
                    foreach (StuPictrueItem item in this.m_stupanel.Children)
                    {
                        var isCheck = item.CheckItem.IsChecked;
                        // IsChecked is a nullable bool, so comparing it to true treats both
                        // unchecked and indeterminate items as not selected.
                        if (isCheck == true)
                        {
                            var tmpPerperPenDrawingBoard = new PerperPenDrawingBoard();
                            tmpPerperPenDrawingBoard.m_mac = item.m_MAC;
                            // Boards are keyed by the item's MAC; a checked item whose MAC has no
                            // entry in m_keyValuePairs throws, and the exception is caught and
                            // logged below, leaving any boards already added in the panel.
                            tmpPerperPenDrawingBoard.m_LIST = m_keyValuePairs[item.m_MAC];
                            tmpPerperPenDrawingBoard.m_NameLab.Content = item.StuName;
                            tmpPerperPenDrawingBoard.Restore(m_keyValuePairs[item.m_MAC]);
                            ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow.m_WarpPanel.Children.Add(tmpPerperPenDrawingBoard);
                            intk++;
                        }
                    }
                    // The limits are checked only after the loop, so with 9 checked items all 9
                    // boards are added before the more-than-8 alert is shown and the method
                    // returns.
                    if (intk == 0)
                    {
                        var temp = new DsAlertWindow(RunTime.StringTable.Get(7580), RunTime.StringTable.Get(158258), RunTime.StringTable.Get(7668));
                        ManageWindows.m_staticmanagewindows.m_alertwindow = temp;
                        temp.ShowDialog();
                        return;
                    }
                    if (intk > 8)
                    {
                        var temp = new DsAlertWindow(RunTime.StringTable.Get(7580), RunTime.StringTable.Get(168878), RunTime.StringTable.Get(7668));
                        ManageWindows.m_staticmanagewindows.m_alertwindow = temp;
                        temp.ShowDialog();
                        return;
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                    }));
                    //关闭倒计时窗口
                    ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                    // Each open single-student robot window is closed, and the list is then
                    // emptied so ResetData does not close them again.
                    foreach (var item in m_RobotSinglewindowsList)
                    {
                        item.Close();
                    }
                    m_RobotSinglewindowsList.Clear();

                    // The robot pen branch returns here, so the JSON broadcast and the
                    // explain-window setup below are skipped.
                    this.Visibility = Visibility.Hidden;
                    ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
                    return;
                }

                // The six lists are cleared together and then appended in the same order, so index
                // i in each list refers to the same student.
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ItemNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuUserList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuNameList.Clear();
                ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicIDList.Clear();
                foreach (StuPictrueItem item in this.m_stupanel.Children)
                {
                    var isCheck = item.CheckItem.IsChecked;
                    if (isCheck == true)
                    {
                        // StuPic is parsed as a JSON object twice, once for each field; a missing
                        // key yields null and the ToString call then throws, which ends in the
                        // catch below.
                        var img = JObject.Parse((item.StuPic).ToString())[RunTime.StringTable.Get(157548)].ToString();
                        var url = JObject.Parse((item.StuPic).ToString())[RunTime.StringTable.Get(138874)].ToString();
                        ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicList.Add(item.Picture);
                        ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ItemNameList.Add(item.CheckItem.Content.ToString());
                        ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuUserList.Add(item.StuUser);
                        ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicNameList.Add(url.ToString());
                        ManageWindows.m_staticmanagewindows.m_Subexplainwindow.StuNameList.Add(item.StuName);
                        ManageWindows.m_staticmanagewindows.m_Subexplainwindow.PicIDList.Add(img);
                        // Each broadcast entry carries the student's user, name and the full
                        // StuPic value, not only the two fields read above.
                        JObject jb = new JObject();
                        jb[RunTime.StringTable.Get(73618)] = item.StuUser;
                        jb[RunTime.StringTable.Get(2370)] = item.StuName;
                        jb[RunTime.StringTable.Get(157502)] = item.StuPic;
                        list.Add(jb);
                        intk++;
                    }
                }
                // With more than 18 checked items the alert is shown, but the explain window's
                // lists have already been filled with every checked student.
                if (intk > 18)
                {
                    var temp = new DsAlertWindow(RunTime.StringTable.Get(7580), RunTime.StringTable.Get(158222), RunTime.StringTable.Get(7668));
                    ManageWindows.m_staticmanagewindows.m_alertwindow = temp;
                    temp.ShowDialog();
                    return;
                }
                // Here list.Count equals intk, so an empty list means nothing was checked.
                if (list.Count != 0)
                {
                    // itype maps m_anstype to 1 to 4 by comparing it with four string-table
                    // entries; any other value leaves it at 0.
                    int itype = 0;
                    if (m_anstype == RunTime.StringTable.Get(113088))
                    {
                        itype = 1;
                    }
                    else if (m_anstype == RunTime.StringTable.Get(113096))
                    {
                        itype = 2;
                    }
                    else if (m_anstype == RunTime.StringTable.Get(155224))
                    {
                        itype = 3;
                    }
                    else if (m_anstype == RunTime.StringTable.Get(155234))
                    {
                        itype = 4;
                    }
                    m_randomTimer.Enabled = false;
                    // ExplainPicRequire builds a separate payload for each of the three topics,
                    // from the same list and itype.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(RunTime.StringTable.Get(16624), JsonTool.m_staticjsontool.ExplainPicRequire(list, itype));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(RunTime.StringTable.Get(73540), JsonTool.m_staticjsontool.ExplainPicRequire(list, itype));
                    MQTTTool.m_staticmqtttool.SendMsgToTopic(RunTime.StringTable.Get(16580), JsonTool.m_staticjsontool.ExplainPicRequire(list, itype));
                    this.Visibility = Visibility.Hidden;
                    // Type is set before SetData, and the window is maximized with resizing
                    // disabled before it is shown.
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Type = m_anstype;
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.SetData();
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.WindowState = WindowState.Maximized;
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.ResizeMode = ResizeMode.NoResize;
                    ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Show();
                }
                else
                {
                    var temp = new DsAlertWindow(RunTime.StringTable.Get(7580), RunTime.StringTable.Get(158258), RunTime.StringTable.Get(7668));
                    ManageWindows.m_staticmanagewindows.m_alertwindow = temp;
                    temp.ShowDialog();
                    return;
                }
                // Reached only after the explain window is shown; the empty-selection and too-many
                // branches return earlier.
                ManageWindows.m_staticmanagewindows.RemovePCBroadCast();
            }
            catch (Exception es)
            {
                InfoLog.write("SubQuestion_SubQuestionForm OnClick_Explainbtn Error:" + es.Message, true);
            }
        }

        /// <summary>
        /// ResetData
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetData()
        {
            try
            {
                //缓存列表
                m_RBsubmitsum.Clear();
                // Removing the handler before adding it keeps exactly one RandomStu subscription
                // however often ResetData runs, because removing a handler that is not subscribed
                // does nothing.
                m_randomTimer.Elapsed -= RandomStu;
                m_randomTimer.Elapsed += RandomStu;
                m_israndomanswer = false;
                m_answertime = 0;
                m_selectedcount = 0;
                // The count label and m_selectedcount are reset together so the label matches the
                // empty selection.
                m_countlab.Content = RunTime.StringTable.Get(157650);
                m_stupanel.Children.Clear();
                this.m_selectedcount = 0;
                m_checkbox.IsChecked = false;
                this.m_isOpened = false;
                // The visibility settings below return the window to the selection layout: the
                // panel, count label, explain button and check box are shown, and the name, time,
                // answer and appraise areas are collapsed.
                this.m_commonbtn.Visibility = Visibility.Visible;
                this.m_showquestionbtn.Visibility = Visibility.Visible;
                this.m_stunameborder.Visibility = Visibility.Hidden;
                this.m_testquestionGrid.Visibility = Visibility.Hidden;
                this.m_testquestionGrid1.Visibility = Visibility.Hidden;
                this.m_progressgird.Visibility = Visibility.Hidden;
                this.m_countlab.Visibility = Visibility.Visible;
                this.m_explainbtn.Visibility = Visibility.Visible;
                this.m_checkbox.Visibility = Visibility.Visible;
                this.m_scrollviewer.Visibility = Visibility.Visible;
                this.m_namegrid.Visibility = Visibility.Collapsed;
                this.m_timegrid.Visibility = Visibility.Collapsed;
                this.m_answergrid.Visibility = Visibility.Collapsed;
                this.Panel_Appraise.Visibility = Visibility.Collapsed;
                this.m_stunamelab.Visibility = Visibility.Visible;
                this.m_stunamelab.Text = "";
                m_questionimage.Source = null;
                this.m_stuPictrueList.Clear();

                this.m_SubmissionTotal = 0;
                // The manager and main window are checked for null, so a reset can run while they
                // do not yet exist.
                if (ManageWindows.m_staticmanagewindows != null)
                {
                    if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                    {
                        ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                    }
                    // The countdown window is closed only when it is currently visible.
                    if (ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
                    }
                }
                m_showquestionbtn.Content = RunTime.StringTable.Get(168948);
                #region 立讲机器人
                // These caches and windows exist only in robot pen mode, so they are cleared only
                // in that mode.
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
                {
                    m_keyValuePairs.Clear();
                    this.m_stuPictureItems.Clear();
                    //清理显示画笔的窗口
                    foreach (var item in m_RobotSinglewindowsList)
                    {
                        item.Close();
                    }
                    m_RobotSinglewindowsList.Clear();
                    m_HandWBPointtimer.Change(-1, -1);//停止定时器
                    m_TimeGranules = 0;
                }
                #endregion
                // The upload index and both upload queues are cleared in every mode, so the next
                // round starts counting from zero.
                m_index = 0;
                m_UplodingList.Clear();
                m_WaitingList.Clear();
            }
            catch (Exception es)
            {
                InfoLog.write("SubQuestion_SubQuestionForm ResetData Error:" + es.Message, true);
            }
        }

        /// <summary>
        /// OnMouseLeftButtonDown_QuestionImage
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseLeftButtonDown_QuestionImage(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Without a stored student answer image the click is ignored and the event is left
                // unhandled.
                if (m_stuanspic == null)
                {
                    return;
                }
                // Marking the event handled stops it from routing to the elements that contain the
                // image.
                e.Handled = true;
                // Owner is set to this window so the full-screen window stays above it;
                // ResetData(false) clears the previous contents before the new image is set.
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Owner = this;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
                // m_stuanspic is cast to Bitmap, so an image of another type throws and the
                // exception is logged.
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = ManageWindows.BitmapToBitmapImage((Bitmap)m_stuanspic);
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_SINGLE;
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
                // Show does not change a minimized window's state, so a minimized full-screen
                // window is maximized here to make it visible.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == WindowState.Minimized)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = WindowState.Maximized;
                }
            }
            catch (Exception es)
            {
                InfoLog.write("SubQuestion_SubQuestionForm OnMouseLeftButtonDown_QuestionImage Error:" + es.Message, true);
            }
        }

        /// <summary>
        /// OnSizeChanged_Window
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSizeChanged_Window(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The browser control is expected as the first child of root_lesson; its height is
                // rd2's height plus 40, and its width follows the container.
                if (root_lesson.Children.Count > 0)
                {
                    InfoLog.write(RunTime.StringTable.Get(193482) + root_lesson.Children.Count, true);
                    // A direct cast throws if the first child is not a DSCEFControl, so the null
                    // check below only covers a null child.
                    DSCEFControl cefswf = (DSCEFControl)root_lesson.Children[0];
                    InfoLog.write(RunTime.StringTable.Get(193538), true);

                    if (cefswf != null)
                    {
                        InfoLog.write(RunTime.StringTable.Get(193642) + root_lesson.ActualWidth + RunTime.StringTable.Get(12892) + rd2.ActualHeight + 40, true);
                        cefswf.Width = root_lesson.ActualWidth;
                        cefswf.Height = rd2.ActualHeight + 40;
                    }
                }
                if (sp_borswer.Children.Count > 0)
                {
                    // The second browser fills m_testquestionGrid1 exactly, without the extra 40
                    // used for the lesson browser.
                    DSCEFControl cefswf = (DSCEFControl)sp_borswer.Children[0];
                    InfoLog.write(RunTime.StringTable.Get(193710), true);

                    if (cefswf != null)
                    {
                        InfoLog.write(RunTime.StringTable.Get(193824) + m_testquestionGrid1.ActualWidth + RunTime.StringTable.Get(12892) + m_testquestionGrid1.ActualHeight + 40, true);
                        cefswf.Width = m_testquestionGrid1.ActualWidth;
                        cefswf.Height = m_testquestionGrid1.ActualHeight;
                    }
                }
                // When the computed spacing equals the cached m_rowlength, the margins are left
                // untouched and no layout pass is triggered for the items.
                var tmpItemsLength = this.CalculateItemsLength();
                if (tmpItemsLength == m_rowlength)
                {
                    return;
                }
                foreach (StuPictrueItem item in m_stupanel.Children)
                {
                    // Only the right margin changes; left, top and bottom keep each item's
                    // existing values.
                    item.Margin = new Thickness(item.Margin.Left, item.Margin.Top, tmpItemsLength, item.Margin.Bottom);
                }
                m_rowlength = tmpItemsLength;
            }
            catch (Exception es)
            {
                InfoLog.write("SubQuestion_SubQuestionForm OnSizeChanged_Window Error:" + es.Message, true);
            }
        }

        /// <summary>
        /// OnMouseDoubleClick_Titlelab
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseDoubleClick_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // m_doubleclick is set only after the state has been toggled, and only when the
                // toggle did not throw.
                MaximizeOrRestore();
                this.m_doubleclick = true;
            }
            catch (Exception es)
            {
                InfoLog.write("SubQuestion_SubQuestionForm OnMouseDoubleClick_Titlelab Error:" + es.Message, true);
            }
        }

        /// <summary>
        /// OnMouseClickMaxBtn
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        /// <summary>
        /// OnMouseClickMinBtn
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception es)
            {
                InfoLog.write("SubQuestion_SubQuestionForm OnMouseClickMinBtn Error:" + es.Message, true);
            }
        }

        /// <summary>
        /// MaximizeOrRestore
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MaximizeOrRestore()
        {
            try
            {
                // Any state other than Maximized, including Minimized, goes to Maximized; only a
                // maximized window goes back to Normal.
                if (this.WindowState != WindowState.Maximized)
                {
                    this.WindowState = WindowState.Maximized;
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                }
            }
            catch (Exception es)
            {
                InfoLog.write("SubQuestion_SubQuestionForm MaximizeOrRestore Error:" + es.Message, true);
            }
        }

        /// <summary>
        /// CalculateItemsLength
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double CalculateItemsLength()
        {
            // Example: Width 1000, m_panelleft 40 and borders of 5 and 5 give 950; with
            // m_itemlength 200 and m_minlength 20, 950 / 220 gives 4 columns, 950 - 880 leaves 70,
            // and the result is 20 + 70 / 4 = 37.5.
            var tmppanelwidth = this.Width - this.m_panelleft - this.BorderThickness.Left - this.BorderThickness.Right;
            // The cast applies to tmppanelwidth alone, so this is integer division and the
            // remainder is dropped.
            int tmpcolnum = (int)tmppanelwidth / (m_itemlength + m_minlength);
            var tmpIterplength = tmppanelwidth - tmpcolnum * (m_itemlength + m_minlength);
            // If fewer than one column fits, tmpcolnum is 0 and this double division gives an
            // infinite or NaN value instead of throwing.
            return m_minlength + tmpIterplength / tmpcolnum;
        }

        /// <summary>
        /// M_personprogress_MouseDown
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_personprogress_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the progress area runs the show-question button handler with null sender
            // and arguments.
            this.OnClick_ShowQuestionBtn(null, null);
        }

        /// <summary>
        /// Window_Loaded
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// ClearCEF
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCEF()
        {
            // A browser is cleared only when browser_Loading is false; its host panel is emptied
            // before Dispose, so the control is detached before it is disposed.
            if (cef_lesson1 != null && !browser_Loading)
            {
                sp_borswer.Children.Clear();
                cef_lesson1.Dispose();

            }
            if (cef_lesson != null && !browser_Loading)
            {
                root_lesson.Children.Clear();
                cef_lesson.Dispose();
            }
        }
    }
}
