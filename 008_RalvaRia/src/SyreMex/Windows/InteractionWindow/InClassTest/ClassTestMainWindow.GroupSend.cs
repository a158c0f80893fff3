/*
 * Part of the class-test window that handles group-targeted sending, resetting the answer state,
 * and showing and hiding the handwriting statistics and lesson views. Group sending runs through
 * the shared group-send dialog: the click handler subscribes two callbacks and shows it modally,
 * and the selection callback sets the group fields, runs the start-button logic, then clears those
 * fields again. The other members are small helpers. They toggle the shared wait window, reuse one
 * lazily created statistics window, swap the z-order of the loading and lesson panels, and hide
 * the window while closing the shared child windows and resetting data.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using Image = System.Drawing.Image;
using Newtonsoft.Json.Linq;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// тѕЏТхІсђ?
    /// </summary>
    public partial class ClassTestMainWindow : System.Windows.Window
    {
        #region ТіЦтЉіТЋ░ТЇ«ТЃЁтє?

        /// <summary>
        /// т░ЂжЮбТїЅжњ«уѓ╣тЄ╗С║ІС╗?
        /// </summary>
        private void OnClick_GroupSendBtn(object sender, RoutedEventArgs e)
        {
            // When the only group in the list has this exact ID, the method shows a modal alert
            // and returns without opening the group dialog; any other count or ID goes on.
            if (SysInfoData.m_staticsysinfodata.m_grouplist.Count == 1 && SysInfoData.m_staticsysinfodata.m_grouplist[0].GroupID == "72002")
            {
                DsAlertWindow m_alertwindow = new DsAlertWindow("ТЈљуц║", "тйЊтЅЇуГЅу║ДСИЇТћ»ТїЂт░ЂжЮбтЈЉжђ?", "уА«т«џ");
                ManageWindows.m_staticmanagewindows.m_alertwindow = m_alertwindow;
                m_alertwindow.ShowDialog(); 
                return;
            }
            // Each handler is removed before it is added. The dialog is a shared instance, so
            // repeated clicks would otherwise stack duplicate subscriptions and fire the callback
            // more than once. Removing a handler that is not attached does nothing.
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler += M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler += M_GroupSendWindow_SelectGroupWindowCloseHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SetData();
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Topmost = true;
            // ShowDialog blocks until the dialog closes, so Topmost is only reset once the user
            // has finished with it.
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.ShowDialog();
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Topmost = false;
        }

        /// <summary>
        /// жђЅТІЕу╗ётЏътѕ░
        /// </summary>
        void M_GroupSendWindow_SelectGroupStudentHandler(List<StudentInfo> stulist, List<string> groupids)
        {            
            // Both callbacks detach themselves first, so a single selection is handled once and
            // the next button click starts from a clean subscription.
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;
            // The group flag, the group IDs and the JSON array must all be set before
            // StartBtn_Click runs, because that call follows directly.
            m_isGroupSend = true;
            // m_GroupIds keeps a reference to the caller's list and does not copy it. A null
            // groupids would throw in the foreach before StartBtn_Click runs.
            m_GroupIds = groupids;
            // IDs are appended, not replaced, so the array must be empty on entry; ClearGroupInfo
            // below is what empties it after each send.
            foreach (string groupid in groupids)
            {
                m_GroupIdJarr.Add(groupid);
            }
            // Runs the start button's logic (StartBtn_Click) with a placeholder sender and null
            // event args; it reads neither beyond the sender's null check.
            StartBtn_Click(new object(), null); 
            // The group state lives only for this one StartBtn_Click call. Afterwards the flag
            // goes false and the IDs are dropped, so a later ordinary start is not sent to groups.
            ClearGroupInfo();
        }
        /// <summary>
        /// тЁ│жЌГу╗ётЏътѕ?
        /// </summary>
        void M_GroupSendWindow_SelectGroupWindowCloseHandler()
        {
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= M_GroupSendWindow_SelectGroupStudentHandler;
            ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= M_GroupSendWindow_SelectGroupWindowCloseHandler;
        }

        /// <summary>
        /// ТИЁуј«у╗ётЏљуГћС┐АТЂ?
        /// </summary>
        public void ClearGroupInfo()
        {
            m_isGroupSend = false;
            // Only the reference is set to null; the list passed in by the dialog callback is left
            // intact.
            m_GroupIds = null;
            m_GroupIdJarr.Clear();
        }

        #endregion ТіЦтЉіТЋ░ТЇ«ТЃЁтє?

        #region Тў»тљдтѕ░У┤д

        /// <summary>
        /// ТАїжђЅТІЕсђёУ┤ЪТЋ░тѕцт«џтЇЋжђ?
        /// </summary>
        private void ResetSubjectAnswerState()
        {
            // The whole reset applies only when m_subject is 3; for any other value the method
            // leaves every field and control unchanged.
            if (m_subject == 3)
            {
                bShowManyQues = false;
                m_listbox.Visibility = System.Windows.Visibility.Collapsed;
                m_startbtn.Visibility = System.Windows.Visibility.Visible;
                m_closeansbtn.Visibility = System.Windows.Visibility.Collapsed;
                m_closeansbtn.Visibility = System.Windows.Visibility.Collapsed;
                InitTimer();
                m_subpiclist.Clear();
                m_classAnswerInfo.CorrectAns.Clear();
                stu_answer_json_jarray.Clear();
                m_IsAfterFirstUpoladAnswers = false;
                TopUploadsList.Clear();
                m_classAnswerInfo.CorrectAns.Clear();
                m_classAnswerInfo.Stu_List.Clear();
                m_classAnswerInfo.QuestionDataList.Clear();
                m_classAnswerInfo.Class_Name = SysInfoData.m_staticsysinfodata.m_currentclassname;
                // Returns to the first question and first page. With m_totalpages at 4, for
                // example, the label reads "1/4".
                m_ComboBox.SelectedIndex = 0;
                SetQuesIndex(0);
                m_currentpage = 1;
                m_currentpagelab.Content = m_currentpage + "/" + m_totalpages;
                // In robot-pen or cloud classrooms, the time-limit grid and the start button are
                // shown only when m_iszujuan is true. In other classrooms the start button is
                // always shown and the grid's visibility is not changed.
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    if (m_iszujuan == true)
                    {
                        m_LimitTimeGrid.Visibility = System.Windows.Visibility.Visible;
                        m_startbtn.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        m_LimitTimeGrid.Visibility = System.Windows.Visibility.Collapsed;
                        m_startbtn.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    m_startbtn.Visibility = System.Windows.Visibility.Visible;
                }
                // Enabled in every branch, including the ones where the button stays collapsed.
                m_startbtn.IsEnabled = true;
            }
        }
        #endregion

        #region т╝ђтДІ

        /// <summary>
        /// т╝ђтДІС╗БуаЂ
        /// </summary>
        private void CloseAnswerInvoke()
        {
            // Calls the close-answer click handler directly with null sender and arguments.
            OnClick_Closeansbtn(null, null);
        }

        #endregion

        /// <summary>
        /// У┐Љу╗ЊТіЦтЉі
        /// </summary>
        private void ShowWaitForReport()
        {
            StaticFunctionHelper.ShowWaitWindow(this);
            this.UpdateLayout();
        }

        private void ShowStatisticalPageAndHideWait()
        {
            // The statistics page is shown before the wait window is hidden, so the wait overlay
            // covers the switch.
            ShowStatisticalPage();
            StaticFunctionHelper.HideWaitWindow();
        }

        #region  жђњуГћжбўуЏ«
        private void ShowHandWriteQuestionStatic()
        {
            // The statistics window is created once on first use and then reused.
            if (handwritemanyQuestionStatic == null)
            {
                handwritemanyQuestionStatic = new HandWriteManyQuestionStaticWindow();
            }
            // A window that is already visible only refreshes. A hidden one is reloaded with empty
            // URL data, reset, given this window as owner and shown.
            if (handwritemanyQuestionStatic.Visibility == Visibility.Visible)
            {
                handwritemanyQuestionStatic.RefreshPage();
            }
            else
            {
                handwritemanyQuestionStatic.LoadURLData("");
                handwritemanyQuestionStatic.ResetlessonCEF();
                handwritemanyQuestionStatic.Owner = this;
                handwritemanyQuestionStatic.Show();
            }
        }
        #endregion жђњуГћжбўуЏ«

        #region ТЋ┤СйЊу╗ЪУ«А
        private void ShowWaitForStatistic()
        {
            StaticFunctionHelper.ShowWaitWindow(this);
            this.UpdateLayout();
        }

        /// <summary>
        /// Unlike ShowHandWriteQuestionStatic, this always reloads and also calls resetPageShow,
        /// even when the window is already visible.
        /// </summary>
        private void ShowHandWriteQuestionStaticReset()
        {
                if (handwritemanyQuestionStatic == null)
                {
                    handwritemanyQuestionStatic = new HandWriteManyQuestionStaticWindow();
                }
                handwritemanyQuestionStatic.LoadURLData("");
                handwritemanyQuestionStatic.ResetlessonCEF();
                handwritemanyQuestionStatic.resetPageShow();
                handwritemanyQuestionStatic.Owner = this;
                handwritemanyQuestionStatic.Show();

        }
        #endregion ТЋ┤СйЊу╗ЪУ«А

        #region have two classes to show
        private void ShowWaitForLesson()
        {
            StaticFunctionHelper.ShowWaitWindow(this);
            this.UpdateLayout();
        }

        private void BringLessonToFront()
        {
            // The lower z-index puts root_lesson above root_Load. Its size follows the window
            // width and the current height of row rd2.
            System.Windows.Controls.Panel.SetZIndex(root_Load, -1);
            System.Windows.Controls.Panel.SetZIndex(root_lesson, 0);
            root_lesson.Width = this.ActualWidth;
            root_lesson.Height = rd2.ActualHeight;
        }

        private void ResizeLessonBrowserLater()
        {
            // Queued at Background priority, so it runs after pending layout and render work. The
            // 500 ms sleep runs on the dispatcher thread before the sizes are read.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
             {
                 Thread.Sleep(500);
                 cef_lesson.Width = this.ActualWidth;
                 // The browser is kept 10 pixels shorter than the row; for a 600-pixel row it
                 // becomes 590.
                 cef_lesson.Height = rd2.ActualHeight - 10;
             }));
        }

        private void HideWaitAndUpdateLayout()
        {
            StaticFunctionHelper.HideWaitWindow();
            this.UpdateLayout();
        }

        private void HideAndResetWindow()
        {
            // Any exception is logged with its message only. If it occurs before the visibility
            // change, the window stays visible and ResetData is skipped.
            try
            {

                if (ManageWindows.m_staticmanagewindows.m_alertwindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_alertwindow.Close();
                }
                // The full-screen picture and student selection windows are hidden only if they
                // are currently visible.
                if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.HideWindow();
                }
                if (ManageWindows.m_staticmanagewindows.m_selectstudentswindow.Visibility == Visibility.Visible)
                {
                    ManageWindows.m_staticmanagewindows.m_selectstudentswindow.HideWindow();
                }
                Visibility = System.Windows.Visibility.Hidden;
                ResetData();
            }
            catch (Exception ee)
            {
                DSUtil.InfoLog.write("ClassTestMainWindow hide error: " + ee.Message, true);
            }
        }

        private void EndAndHideWindow()
        {
            // Ending the answer, closing the popup, resetting, stopping the delay timer and
            // clearing the one-time message flag happen only when the main window's CurrntFun is
            // non-empty. Restoring the title and hiding the window happen in every case.
            if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun != "")
            {
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom || SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom)
                {
                    // The handwriting board session is ended only in robot-pen or cloud
                    // classrooms.
                    HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                }
                popAbout.IsOpen = false;
                OnClick_Resetbtn(null, null);
                m_delayTimer.Stop();
                m_NeedSendOnceMsg = false;
            }
            m_titleblock.Text = Title;
            Visibility = System.Windows.Visibility.Hidden;
        }
        #endregion

    }
}
