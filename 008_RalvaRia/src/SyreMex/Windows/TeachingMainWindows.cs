/*
 * Switches the teaching main window between a desktop mode and its whiteboard or PPT teaching
 * mode. Going to the desktop hides certain minimized tool windows, the mini toolbar and the bottom
 * bar. It then saves the ink of the current mode and opens desktop handwriting. Going back runs
 * the same steps in reverse: it saves desktop ink, restores the ink of the mode and re-activates
 * any visible test windows. TeachCondition picks the branch, m_PageCurrent picks the PPT page,
 * m_SCB holds the whiteboard brush between the two switches, and IsDeskTop records which side is
 * active. Most failures are logged through InfoLog rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.WindowsAPI;
using RalvaRia.SyreMex.Windows.UserControls;
using System.Windows.Interop;
using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// MainWindows.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingMainWindows : System.Windows.Window
    {
        // IsDeskTop (桌面的状态), TeachCondition (教学的状态), m_PageCurrent (当前的页数), m_SCB (背景的画刷选择器)
        // and m_MinMizeStructList (swf快捷方式) are declared once, with their full accessors, in
        // TeachingMainWindows.xaml.cs; SetArrowSelected (选中设置状态的箭头) in TeachingMainWindows.ToolbarVisuals.cs.


        #region 桌面工具栏
        /// <summary>
        /// 快捷方式的桌面工具栏
        /// </summary>
        private void OnClick_m_ReturnDesktopBtn(object sender, RoutedEventArgs e)
        {
            // These first steps sit outside the try block, so an exception from the operation-code
            // call, ClosePen or the grid-closing helpers reaches the caller instead of being
            // logged.
            RalvaRia.SyreMex.Data.DataStatisticsController.m_DataStatisticsController.AddOperCode("FHZZMB");
            ClosePen();
            this.CloseThreeToolGrid();
            this.CloseThreeSecondMainGrid();
            this.SetAllUnSelected();
            this.SetArrowSelected = true;
            this.uctime.Visibility = Visibility.Hidden;
            RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.SendStageChangedEvent("桌面");
            // Only windows of the five listed types are hidden, not closed, so they stay in
            // m_MinMizeStructList and can be shown again; entries of any other type keep their
            // visibility.
            for (int i = 0; i <= m_MinMizeStructList.Count - 1; i++)
            {
                if (m_MinMizeStructList[i].MINMIZEWINDOWTYPE == MiniMizeWindowType.GUIDANCE ||
                    m_MinMizeStructList[i].MINMIZEWINDOWTYPE == MiniMizeWindowType.TEACHINGCASE ||
                    m_MinMizeStructList[i].MINMIZEWINDOWTYPE == MiniMizeWindowType.COURSEWARE ||
                    m_MinMizeStructList[i].MINMIZEWINDOWTYPE == MiniMizeWindowType.TASK ||
                    m_MinMizeStructList[i].MINMIZEWINDOWTYPE == MiniMizeWindowType.SUBJECTTOOl
                    )
                {
                    m_MinMizeStructList[i].WINDOW.Visibility = Visibility.Hidden;
                }
            }
            try
            {
                m_MInToolGrid.Visibility = Visibility.Hidden;
                HideOrShowBottomBar(false);
                #region 判断是PPT还是课件
                // The current mode's ink must be saved before OpenDeskHandWriting replaces the
                // surface. A TeachCondition not listed here saves nothing.
                switch (TeachCondition)
                {
                    case TeachTypeEnum.WhiteBoard:
                        // The brush is kept in m_SCB so ReturnWhiteCondition can put it back. The
                        // replacement is white with alpha 0, which is fully transparent, so the
                        // desktop shows through the grid.
                        m_SCB = (SolidColorBrush)m_backgroundgrid.Background;
                        m_backgroundgrid.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 255, 255));
                        SaveWhiteBoardHandWriting();
                        break;
                    case TeachTypeEnum.PPT:
                        SavePPTHandWritingToList(m_PageCurrent);
                        break;
                    case TeachTypeEnum.PrepareAss:
                        // The pre-lesson mode stores ink per page like PPT, then notifies the
                        // handler with an empty string.
                        SavePPTHandWritingToList(m_PageCurrent);
                        PreLessonAssistantHandler.ReturnDeskTop(""); break;
                }
                OpenDeskHandWriting();
                // A throwaway button carrying the tag is passed to Button_Click with null event
                // args, so that handler runs as if a button with this tag were clicked.
                Button tmpbtn = new Button();
                tmpbtn.Tag = SyreMexDef.TEACHINGMAINWINDIWOS_LXCYZMB;
                Button_Click(tmpbtn, null);

                // ReturnWhiteCondition hides this grid again and clears IsDeskTop. If an exception
                // is thrown before this point, IsDeskTop keeps its old value even though earlier
                // steps already took effect.
                m_SecondMainGrid.Visibility = Visibility.Visible;
                IsDeskTop = true;
                // Each of these windows is adjusted only when it is already visible: the two
                // paper-pen windows are relocated, the background window is hidden and the group
                // score window is minimized.
                if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Visibility == Visibility.Visible)
                {
                    RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.ChangeLocation();
                }
                if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Visibility == Visibility.Visible)
                {
                    RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.ChangeLocation();
                }
                if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_ChangeBackground.Visibility == Visibility.Visible)
                {
                    RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_ChangeBackground.HideWindow();
                }
                if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_GroupScoreWindow.Visibility == Visibility.Visible)
                {
                    RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_GroupScoreWindow.WindowState = WindowState.Minimized;
                }
                //>告诉Flash,已经在最上层
                Type vType = Type.GetTypeFromProgID("DSCoursewareSWF.DsCoursewareSwf");
                // The COM object is late-bound from its ProgID on every call, and its methods are
                // invoked by name. If the ProgID is not registered, GetTypeFromProgID returns
                // null, and the resulting exception lands in the catch below.
                object vFlashArea = Activator.CreateInstance(vType);
                // Only whiteboard mode calls FlashWindowPaint; PPT, pre-lesson and any other mode
                // call FlashWindowPaintPPT.
                if (TeachCondition == SyreMex.Data.TeachTypeEnum.WhiteBoard)
                {
                    vType.InvokeMember("FlashWindowPaint", System.Reflection.BindingFlags.InvokeMethod, null, vFlashArea, null);
                }
                else
                {
                    //>如果是PPT的话，会自己处理
                    vType.InvokeMember("FlashWindowPaintPPT", System.Reflection.BindingFlags.InvokeMethod, null, vFlashArea, null);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the window may be left partly switched to
                // the desktop.
                InfoLog.write("返回桌面出错：" + ex.Message, true);
            }
        }
        #endregion

        /// <summary>
        /// 返回PPT
        /// </summary>
        private void m_ReturnPPTBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Here the operation code is recorded inside the try block, unlike in the desktop
                // handler.
                RalvaRia.SyreMex.Data.DataStatisticsController.m_DataStatisticsController.AddOperCode("FHPPT");
                this.CloseThreeToolGrid();
                this.CloseThreeSecondMainGrid();
                this.SetAllUnSelected();
                this.SetArrowSelected = true;
                //>回到PPT页面
                ReturnWhiteCondition();
                RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.SendStageChangedEvent("PPT画面");

                // The timer that the desktop handler hides comes back only while it is counting.
                if (this.uctime.IsStartTiming)
                {
                    this.uctime.Visibility = Visibility.Visible;
                }
                if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Visibility == Visibility.Visible)
                {
                    RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.ChangeLocation();
                }
                if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Visibility == Visibility.Visible)
                {
                    RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.ChangeLocation();
                }
                // Reparents the window identified by this.Handle under the desktop window, then
                // maximizes it.
                RalvaRia.WindowsAPI.Win32APIS.SetParent(this.Handle, RalvaRia.WindowsAPI.Win32APIS.GetDesktopWindow());
                this.WindowState = WindowState.Maximized;
            }
            catch (Exception ex)
            {
                InfoLog.write("返回PPT出错：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 返回白板工具的状态
        /// </summary>
        private void ReturnWhiteCondition()
        {
            try
            {
                // Reverses the desktop handler's layout: the mini toolbar and bottom bar return
                // and the second main grid is hidden.
                ClosePen();
                this.m_MInToolGrid.Visibility = Visibility.Visible;
                this.m_InteractionGrig.VerticalAlignment = VerticalAlignment.Center;
                HideOrShowBottomBar(true);
                this.m_SecondMainGrid.Visibility = Visibility.Hidden;
                // DoEvents runs after the layout changes and before the desktop ink is saved.
                // Desktop ink must be saved before the mode's own ink is opened, mirroring the
                // order used when entering the desktop.
                DoEvents();
                //保存桌面手写
                SaveDeskHandWriting();
                #region 判断是PPT还是课件
                switch (TeachCondition)
                {
                    case TeachTypeEnum.WhiteBoard:
                        // m_SCB is assigned only in the desktop handler's whiteboard branch, so
                        // this restore depends on that branch having run earlier.
                        m_backgroundgrid.Background = m_SCB;
                        OpenWhiteBoardHandWriting();
                        break;
                    case TeachTypeEnum.PPT:
                        //打开PPt当前画面应该有的手写
                        OpenPPTHandWritingFromList(m_PageCurrent);
                        // s_bUseForm selects whether the class test is a Windows Forms form or a
                        // WPF window, and only one of them is checked.
                        if (SystemConfigInfo.s_bUseForm)
                        {
                            if (ManageWindows.m_staticmanagewindows.m_classTestMainForm != null && ManageWindows.m_staticmanagewindows.m_classTestMainForm.Visible)
                            {
                                // For each non-null, visible window: activate it, maximize it,
                                // show it, then activate this window again so it ends up in front.
                                // The blocks that follow repeat this pattern for the other test
                                // windows.
                                ManageWindows.m_staticmanagewindows.m_classTestMainForm.Activate();
                                ManageWindows.m_staticmanagewindows.m_classTestMainForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                                ManageWindows.m_staticmanagewindows.m_classTestMainForm.Show();
                                this.Activate();
                            }
                        }
                        else
                        {
                            // Windows
                            if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null && ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Visibility == Visibility.Visible)
                            {
                                ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Activate();
                                ManageWindows.m_staticmanagewindows.m_classTestMainWindow.WindowState = WindowState.Maximized;
                                ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Show();
                                this.Activate();
                            }
                        }
                        // These checks run whichever s_bUseForm branch was taken, and each window
                        // is handled on its own.
                        if (ManageWindows.m_staticmanagewindows.m_classPreSubjectToolWindow != null && ManageWindows.m_staticmanagewindows.m_classPreSubjectToolWindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_classPreSubjectToolWindow.Activate();
                            ManageWindows.m_staticmanagewindows.m_classPreSubjectToolWindow.WindowState = WindowState.Maximized;
                            ManageWindows.m_staticmanagewindows.m_classPreSubjectToolWindow.Show();
                            this.Activate();
                        }
                        if (ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow != null && ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Activate();
                            ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.WindowState = WindowState.Maximized;
                            ManageWindows.m_staticmanagewindows.m_multiChoiceTestWindow.Show();
                            this.Activate();
                        }
                        if (ManageWindows.m_staticmanagewindows.m_subquestionWindow != null && ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_subquestionWindow.Activate();
                            ManageWindows.m_staticmanagewindows.m_subquestionWindow.WindowState = WindowState.Maximized;
                            ManageWindows.m_staticmanagewindows.m_subquestionWindow.Show();
                            this.Activate();
                        }
                        if (ManageWindows.m_staticmanagewindows.m_Subexplainwindow != null && ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Activate();
                            ManageWindows.m_staticmanagewindows.m_Subexplainwindow.WindowState = WindowState.Maximized;
                            ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Show();
                            this.Activate();
                        }
                        if (ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow != null && ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow.Visibility == Visibility.Visible)
                        {
                            ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow.Activate();
                            ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow.WindowState = WindowState.Maximized;
                            ManageWindows.m_staticmanagewindows.m_inClassTestPaperPenExpWindow.Show();
                            this.Activate();
                        }
                        break;
                    case TeachTypeEnum.PrepareAss:
                        //打开PPt当前画面应该有的手写
                        OpenPPTHandWritingFromList(m_PageCurrent);
                        // Pre-lesson mode reopens the page ink, then minimizes the main window and
                        // notifies the handler with an empty string. It does not touch the test
                        // windows.
                        MinsizeMainWindow();
                        PreLessonAssistantHandler.ReturnWhiteBoard("");
                        break;
                }
                #endregion

                // This runs only if no step above threw, so after an error IsDeskTop can stay true
                // while the layout already shows the teaching tools.
                IsDeskTop = false;
            }
            catch (Exception ex)
            {
                // Unlike the two click handlers, this log line also includes the stack trace.
                InfoLog.write("返回白板工具出错：" + ex.Message + "|" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 隐藏或者显示下面的栏
        /// </summary>
        private void HideOrShowBottomBar(bool isshow)
        {
            // Toggles the same seven elements together. Hidden keeps their layout space, so the
            // rest of the layout does not shift when the bar comes back.
            if (isshow)
            {
                this.m_left_bottomBar.Visibility = Visibility.Visible;
                this.m_center_bottomBar.Visibility = Visibility.Visible;
                this.m_right_bottomBar.Visibility = Visibility.Visible;
                this.m_LeftTurnPage.Visibility = Visibility.Visible;
                this.m_RightTurnPage.Visibility = Visibility.Visible;
                this.m_hideBtn.Visibility = Visibility.Visible;
                this.m_hideBtn1.Visibility = Visibility.Visible;
            }
            else
            {
                this.m_left_bottomBar.Visibility = Visibility.Hidden;
                this.m_center_bottomBar.Visibility = Visibility.Hidden;
                this.m_right_bottomBar.Visibility = Visibility.Hidden;
                this.m_LeftTurnPage.Visibility = Visibility.Hidden;
                this.m_RightTurnPage.Visibility = Visibility.Hidden;
                this.m_hideBtn.Visibility = Visibility.Hidden;
                this.m_hideBtn1.Visibility = Visibility.Hidden;
            }
        }
    }
}
