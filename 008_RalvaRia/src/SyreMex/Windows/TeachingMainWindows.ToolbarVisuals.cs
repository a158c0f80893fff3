/*
 * Drives the teaching window's toolbar visuals: a thumbnail popup opened from the left or right
 * page-turn button, margin slide animations for those buttons and the bottom toolbar, and the
 * selected or unselected colouring of the left-panel tool buttons. A page-turn click creates one
 * DSImageUserControl if none exists and starts both hide animations. When the clicked side's
 * animation completes, popup_scrollviewer opens, and when that popup closes, the show animations
 * run. Clicking the thumbnail toggles the popup and forwards the clicked panel's Tag to
 * PreLessonAssistantHandler. InitAnimation builds the animation objects the other handlers start,
 * so it needs to run before them. Tool selection lives in private flags whose setters repaint only
 * on a change, and closing the course-package popup falls back to the arrow tool.
 */
#region

using CefSharp;
using RalvaRia.SyreMex.Windows.UserControls;
using System;
using System.Diagnostics;
using System.Windows.Media.Animation;
using RalvaRia.ObteRix;
using Lierda.WPFHelper;
using System.Windows;
using System.Windows.Controls;
using RalvaRia.SyreMex.Data;
using Path = System.IO.Path;
using System.Windows.Input;
using System.Xml.Serialization;
using Newtonsoft.Json;
using RalvaRia.PelleMex.DSPreLessonAssistant;

#endregion

namespace RalvaRia.SyreMex.Windows
{
    public partial class TeachingMainWindows
    {
        #region 事件响应
        #region 辅助教学工具发送临屏信号

        #region 显示临屏截图
        /// <summary>
        /// Click handler for the thumbnail control created in CheckPPTThumbFile; the sender is
        /// expected to be a StackPanel whose Tag carries the text to send.
        /// </summary>
        private void Imagecontrol_ClickEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                // The popup is toggled before the message is sent, so it opens or closes even when
                // sending then fails. Closing it raises Popup_scrollviewer_Closed, which slides
                // the page-turn buttons back in.
                popup_scrollviewer.IsOpen = !popup_scrollviewer.IsOpen;

                // If the sender is not a StackPanel or its Tag is null, this throws a
                // NullReferenceException. The catch below logs it and nothing is sent.
                string str = (sender as StackPanel).Tag.ToString();
                // The fixed first argument is passed through unchanged, and the panel's Tag text
                // goes as the second argument.
                PreLessonAssistantHandler.SendMessageToOffice("0, 5, ", str);

            }
            catch (Exception exp)
            {
                InfoLog.write("辅助教学工具发送Pri文件异常。失败信息：" + exp.Message + "\r\n" + exp.StackTrace, true);
            }
        }
        #endregion


        #region 滚动截图视图
        /// <summary>
        /// 屏蔽临屏工具截图视图滚动到边界时的窗口反馈
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MScrollViewer_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF's default boundary feedback, which shifts the
            // whole window when a touch pan runs past the end of the scroll viewer.
            e.Handled = true;
        }
        #endregion

        #region 革新老师端PPT缩略图位置（2019年3月5日前）
        #region 左侧PPT缩略图弹窗事件（2019年3月5日前）
        /// <summary>
        /// 左侧PPT缩略图弹窗事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftTurnPageShowPPTThumb(object sender, RoutedEventArgs e)
        {
            try
            {
                // In the PrepareAss condition the handler returns at once, so no thumbnail control
                // is created, no hide animation starts and the popup stays as it is.
                if (TeachCondition == TeachTypeEnum.PrepareAss)
                {
                    return;
                }
                // Makes sure the popup has its thumbnail control before it can be opened by the
                // animation completion below.
                CheckPPTThumbFile();

                // The popup is anchored to the right of the left border so it opens beside the
                // button that was clicked. The right-side handler mirrors this with Left
                // placement.
                popup_scrollviewer.PlacementTarget = this.m_LeftTurnPageBorder;
                popup_scrollviewer.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                // The completion handler is first removed from both hide animations and then added
                // to the left one only. Without the removals, repeated clicks would stack the
                // handler, and the popup would also open when the other side's animation
                // completed.
                this.m_LeftTurnPage_Hide.Completed -= M_LeftTurnPage_Hide_Completed;
                this.m_RightTurnPage_Hide.Completed -= M_LeftTurnPage_Hide_Completed;
                this.m_LeftTurnPage_Hide.Completed += M_LeftTurnPage_Hide_Completed;
                // Both page-turn buttons slide out together, but only the left animation carries
                // the popup-opening handler at this point.
                StartHideTurnPage();
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_LeftTurnPageShowPPTThumb:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion

        #region 右侧侧PPT缩略图弹窗事件（2019年3月5日前）
        /// <summary>
        /// 右侧侧PPT缩略图弹窗事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightTurnPageShowPPTThumb(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TeachCondition == TeachTypeEnum.PrepareAss)
                {
                    return;
                }
                CheckPPTThumbFile();

                popup_scrollviewer.PlacementTarget = this.m_RightTurnPageBorder;
                popup_scrollviewer.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
                // Same detach-then-attach sequence as the left handler, leaving the handler on the
                // right hide animation only, so the popup opens once that slide finishes.
                this.m_LeftTurnPage_Hide.Completed -= M_LeftTurnPage_Hide_Completed;
                this.m_RightTurnPage_Hide.Completed -= M_LeftTurnPage_Hide_Completed;
                this.m_RightTurnPage_Hide.Completed += M_LeftTurnPage_Hide_Completed;
                StartHideTurnPage();
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_RightTurnPageShowPPTThumb:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion

        #region 左右翻页动画完成
        /// <summary>
        /// Shared completion handler for whichever hide animation was chosen last. It opens the
        /// popup only after the buttons have slid away, so the popup does not overlap them
        /// mid-animation.
        /// </summary>
        private void M_LeftTurnPage_Hide_Completed(object sender, EventArgs e)
        {
            popup_scrollviewer.IsOpen = true;
        }
        #endregion

        #region 检查缩略图内容
        /// <summary>
        /// 检查缩略图内容
        /// </summary>
        private void CheckPPTThumbFile()
        {
            try
            {
                // The control is created only while the container is empty, so repeated page-turn
                // clicks reuse the single existing thumbnail control instead of adding more.
                if (m_imagecontrolcontainer.Children.Count == 0)
                {
                    DSImageUserControl imageControl = new DSImageUserControl();
                    imageControl.HorizontalAlignment = HorizontalAlignment.Left;
                    imageControl.Width = 280;
                    // Its click routes to Imagecontrol_ClickEvent, and its Loaded event wires it
                    // to the PrepareLesson.DsPpt events in Dsuc_Loaded.
                    imageControl.ClickEvent += Imagecontrol_ClickEvent;
                    imageControl.Loaded += Dsuc_Loaded;

                    m_imagecontrolcontainer.Children.Add(imageControl);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_CheckPPTThumbFile:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion

        #region 释放缩略图文件
        /// <summary>
        /// 释放缩略图文件
        /// </summary>
        private void DisposePPTThumb()
        {
            // Dispatcher.Invoke runs the loop synchronously on the UI thread, so this can be
            // called from another thread and returns only after every control has been released.
            this.Dispatcher.Invoke(() =>
            {
                foreach (var item in this.m_imagecontrolcontainer.Children)
                {
                    // Any child that is not a DSImageUserControl is skipped; only those controls
                    // get Release called.
                    if (item is DSImageUserControl)
                    {
                        DSImageUserControl dsimageuc = item as DSImageUserControl;
                        dsimageuc.Release();
                    }
                }
            });
            
        }

        private void Dsuc_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded already fires on the UI thread, so Invoke here runs the body directly. The
            // sender cast relies on the handler being attached only to DSImageUserControl
            // instances, as CheckPPTThumbFile does.
            this.Dispatcher.Invoke(() =>
            {
                DSImageUserControl dsimageuc = sender as DSImageUserControl;
                // These handlers are attached each time Loaded fires. Any earlier attachment is
                // removed first, so a reloaded control, for example after a popup closes and
                // reopens, holds each handler only once.
                PrepareLesson.DsPpt.InputFileMessageEvent -= dsimageuc.InputFileMessageEvent;
                PrepareLesson.DsPpt.UnInputFileMessageEvent -= dsimageuc.UnInputFileMessageEvent;
                PrepareLesson.DsPpt.InputFileMessageEvent += dsimageuc.InputFileMessageEvent;
                PrepareLesson.DsPpt.UnInputFileMessageEvent += dsimageuc.UnInputFileMessageEvent;
                // Copies the lesson's current slide index into DsPpt each time the control loads,
                // so the thumbnail view starts from the slide currently shown.
                PrepareLesson.DsPpt.IndexOfPresentationSlides = PrepareLesson.CurrentIndexOfPresentationSlides;
            });
        }
        #endregion
        #endregion
        #region 革新老师端PPT缩略图位置（2019年3月5日开始截图及PPT临屏缩略图改为新的播课窗口UI）

        #region 弹出简易云课堂窗口
        private void ShowSimpleCloudClassroom()
        {
            try
            {
                // The static call is wrapped in an Action and marshalled synchronously to the UI
                // thread. An exception thrown inside it propagates out of Dispatcher.Invoke and is
                // caught and logged here.
                var show = new Action(MainStudentRestfulApi.ShowSimpleCloudClassroom);
                this.Dispatcher.Invoke(show);

            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_LeftTurnPageShowPPTThumb:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        #endregion

        #endregion
        #endregion

        #region 左右侧翻页按钮显示、隐藏动画
        /// <summary>
        /// 左右侧翻页按钮显示、隐藏动画
        /// </summary>
        private void InitAnimation()
        {
            try
            {
                // The left button hides by animating its left margin from 5 to -40 over 0.5
                // seconds, moving it 45 units past the left edge. The show animation reverses
                // those values.
                this.m_LeftTurnPage_Hide = new ThicknessAnimation();
                this.m_LeftTurnPage_Hide.From = new Thickness(5, 0, 0, 0);
                this.m_LeftTurnPage_Hide.To = new Thickness(-40, 0, 0, 0);
                this.m_LeftTurnPage_Hide.Duration = TimeSpan.FromSeconds(0.5);

                this.m_LeftTurnPage_Show = new ThicknessAnimation();
                this.m_LeftTurnPage_Show.From = new Thickness(-40, 0, 0, 0);
                this.m_LeftTurnPage_Show.To = new Thickness(5, 0, 0, 0);
                this.m_LeftTurnPage_Show.Duration = TimeSpan.FromSeconds(0.5);

                // The right button uses the same values on its right margin, so it slides off the
                // right edge instead.
                this.m_RightTurnPage_Hide = new ThicknessAnimation();
                this.m_RightTurnPage_Hide.From = new Thickness(0, 0, 5, 0);
                this.m_RightTurnPage_Hide.To = new Thickness(0, 0, -40, 0);
                this.m_RightTurnPage_Hide.Duration = TimeSpan.FromSeconds(0.5);

                this.m_RightTurnPage_Show = new ThicknessAnimation();
                this.m_RightTurnPage_Show.From = new Thickness(0, 0, -40, 0);
                this.m_RightTurnPage_Show.To = new Thickness(0, 0, 5, 0);
                this.m_RightTurnPage_Show.Duration = TimeSpan.FromSeconds(0.5);

                // The toolbar slides by its bottom margin, from 0 to -80 over 0.7 seconds, to move
                // below the window edge. The show animation goes back from -80 to 0.
                this.m_ToolBar_Hide = new ThicknessAnimation();
                this.m_ToolBar_Hide.From = new Thickness(0, 0, 0, 0);
                this.m_ToolBar_Hide.To = new Thickness(0, 0, 0, -80);
                this.m_ToolBar_Hide.Duration = TimeSpan.FromSeconds(.7);
                // The completion handlers are attached once, here. Calling InitAnimation again
                // replaces the animation objects, and the page-turn handlers then attach to the
                // new ones.
                this.m_ToolBar_Hide.Completed += M_ToolBar_Hide_Completed;

                this.m_ToolBar_Show = new ThicknessAnimation();
                this.m_ToolBar_Show.From = new Thickness(0, 0, 0, -80);
                this.m_ToolBar_Show.To = new Thickness(0, 0, 0, 0);
                this.m_ToolBar_Show.Duration = TimeSpan.FromSeconds(.7);
                this.m_ToolBar_Show.Completed += M_ToolBar_Show_Completed;
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_InitAnimation:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion

        #region M_ToolBar动画
        /// <summary>
        /// Runs when the toolbar has fully slid out and only then reveals both show buttons, so a
        /// show cannot be requested while the hide is still running.
        /// </summary>
        private void M_ToolBar_Hide_Completed(object sender, EventArgs e)
        {
            m_showBtn.Visibility = Visibility.Visible;
            m_showBtn1.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Mirror of the hide completion: both hide buttons reappear only once the toolbar is fully
        /// back in place.
        /// </summary>
        private void M_ToolBar_Show_Completed(object sender, EventArgs e)
        {
            m_hideBtn.Visibility = Visibility.Visible;
            m_hideBtn1.Visibility = Visibility.Visible;
        }
        #endregion

        #region 翻页按钮动画
        /// <summary>
        /// 翻页按钮开始隐藏动画
        /// </summary>
        private void StartHideTurnPage()
        {
            try
            {
                // BeginAnimation replaces any animation already running on the Margin property, so
                // a hide started during a show takes over from the current animated value.
                this.m_LeftTurnPage.BeginAnimation(MarginProperty, this.m_LeftTurnPage_Hide);
                this.m_RightTurnPage.BeginAnimation(MarginProperty, this.m_RightTurnPage_Hide);
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_StartHideTurnPage:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 翻页按钮开始显示动画
        /// </summary>
        private void StartShowTurnPage()
        {
            try
            {
                this.m_LeftTurnPage.BeginAnimation(MarginProperty, this.m_LeftTurnPage_Show);
                this.m_RightTurnPage.BeginAnimation(MarginProperty, this.m_RightTurnPage_Show);
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_StartShowTurnPage:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion

        #region Popup窗口关闭事件
        /// <summary>
        /// Any close of the thumbnail popup, whether from a thumbnail click or from the popup
        /// itself, brings the page-turn buttons back.
        /// </summary>
        private void Popup_scrollviewer_Closed(object sender, EventArgs e)
        {
            StartShowTurnPage();
        }
        #endregion

        #region 隐藏ToolBar事件
        /// <summary>
        /// 隐藏ToolBar事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both hide buttons are set to Hidden rather than Collapsed, so they keep their
                // layout space while the toolbar animates. M_ToolBar_Show_Completed makes them
                // visible again.
                m_hideBtn.Visibility = Visibility.Hidden;
                m_hideBtn1.Visibility = Visibility.Hidden;
                m_ToolBar.BeginAnimation(MarginProperty, m_ToolBar_Hide);
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_HideButton_Click:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion

        #region 显示ToolBar事件
        /// <summary>
        /// 显示ToolBar事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The show buttons disappear for the length of the slide-in, and
                // M_ToolBar_Hide_Completed is what restores them after a later hide.
                m_showBtn.Visibility = Visibility.Hidden;
                m_showBtn1.Visibility = Visibility.Hidden;
                m_ToolBar.BeginAnimation(MarginProperty, m_ToolBar_Show);
            }
            catch (Exception ex)
            {
                InfoLog.write("TeachingMainWindows_ShowButton_Click:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion

        #region 左侧面板
        #region 全部子工具状态取消
        /// <summary>
        /// 全部子工具状态取消
        /// </summary>
        private void SetAllUnSelected()
        {
            // Clears all nine selection flags through their setters, so every tool button that has
            // visuals is repainted to its unselected colours. The arrow tool is cleared too.
            SetOnlineStuSelected = false;
            SetArrowSelected = false;
            SetRubberSelected = false;
            SetPaintBrushSelected = false;
            SetCoursePackageSelected = false;
            SetCoursePackageSelected1 = false;
            SetCoursePackageSelected2 = false;
            SetInteractionSelected = false;
            SetSubjectToolSelected = false;
        }
        #endregion
        #region 箭头 10电子笔
        /// <summary>
        /// Each selection setter follows the same pattern: repaint only when the value changes,
        /// then always store it. Setting true twice repaints once, and setting false on an
        /// unselected tool changes nothing visible. This one paints both the full-size and the Min
        /// arrow buttons.
        /// </summary>
        private bool SetArrowSelected
        {
            get { return _ArrowSelected; }
            set
            {
                if (value != _ArrowSelected)
                {
                    if (value)
                    {
                        m_ArrowBtn.Background = SelectedBackgroundColor;
                        m_ArrowBtn.Foreground = SelectedTextColor;
                        Path_tablebtn7.Fill = SelectedPathColor;
                        m_MinArrowBtn.Background = SelectedBackgroundColor;
                        m_MinArrowBtn.Foreground = SelectedTextColor;
                        Path_tablebtn20.Fill = SelectedPathColor;
                    }
                    else
                    {
                        m_ArrowBtn.Background = UnSelectedBackgroundColor;
                        m_ArrowBtn.Foreground = UnSelectedTextColor;
                        Path_tablebtn7.Fill = UnSelectedPathColor;

                        m_MinArrowBtn.Background = UnSelectedBackgroundColor;
                        m_MinArrowBtn.Foreground = UnSelectedTextColor;
                        Path_tablebtn20.Fill = UnSelectedPathColor;

                    }
                }
                // The flag is stored outside the change check. Because the check compares against
                // the stored value, this store is redundant when nothing changed, but it keeps the
                // getter in step in every case.
                _ArrowSelected = value;
            }
        }
        #endregion

        #region 高亮 6钻石橡皮
        /// <summary>
        /// Keeps the full-size and Min paint brush buttons in the same state, painting their icon
        /// paths Path_tablebtn8 and Path_tablebtn24.
        /// </summary>
        private bool SetPaintBrushSelected
        {
            get { return _PaintBrushSelected; }
            set
            {
                if (_PaintBrushSelected != value)
                {
                    if (value)
                    {
                        m_PaintBrushBtn.Background = SelectedBackgroundColor;
                        m_PaintBrushBtn.Foreground = SelectedTextColor;
                        Path_tablebtn8.Fill = SelectedPathColor;
                        m_MinPaintBrushBtn.Background = SelectedBackgroundColor;
                        m_MinPaintBrushBtn.Foreground = SelectedTextColor;
                        Path_tablebtn24.Fill = SelectedPathColor;
                    }
                    else
                    {
                        m_PaintBrushBtn.Background = UnSelectedBackgroundColor;
                        m_PaintBrushBtn.Foreground = UnSelectedTextColor;
                        Path_tablebtn8.Fill = UnSelectedPathColor;
                        m_MinPaintBrushBtn.Background = UnSelectedBackgroundColor;
                        m_MinPaintBrushBtn.Foreground = UnSelectedTextColor;
                        Path_tablebtn24.Fill = UnSelectedPathColor;
                    }
                }

                _PaintBrushSelected = value;
            }
        }
        #endregion

        #region 橡皮 2签名笔
        /// <summary>
        /// Repaints the full-size and Min rubber buttons together, with icon paths Path_tablebtn12
        /// and Path_tablebtn25.
        /// </summary>
        private bool SetRubberSelected
        {
            get { return _RubberSelected; }
            set
            {
                if (_RubberSelected != value)
                {
                    if (value)
                    {
                        m_RubberBtn.Background = SelectedBackgroundColor;
                        m_RubberBtn.Foreground = SelectedTextColor;
                        Path_tablebtn12.Fill = SelectedPathColor;
                        m_MinRubberBtn.Background = SelectedBackgroundColor;
                        m_MinRubberBtn.Foreground = SelectedTextColor;
                        Path_tablebtn25.Fill = SelectedPathColor;
                    }
                    else
                    {
                        m_RubberBtn.Background = UnSelectedBackgroundColor;
                        m_RubberBtn.Foreground = UnSelectedTextColor;
                        Path_tablebtn12.Fill = UnSelectedPathColor;
                        m_MinRubberBtn.Background = UnSelectedBackgroundColor;
                        m_MinRubberBtn.Foreground = UnSelectedTextColor;
                        Path_tablebtn25.Fill = UnSelectedPathColor;
                    }

                }

                _RubberSelected = value;
            }
        }
        #endregion

        #region  其他

        /// <summary>
        /// Only the single m_CoursePackageBtn is repainted here, together with its six icon paths.
        /// </summary>
        private bool SetCoursePackageSelected
        {
            get { return _CoursePackageSelected; }
            set
            {
                if (_CoursePackageSelected != value)
                {
                    if (value)
                    {
                        m_CoursePackageBtn.Background = SelectedBackgroundColor;
                        m_CoursePackageBtn.Foreground = SelectedTextColor;
                        // Path resolves to the window's element named Path rather than the
                        // System.IO.Path alias, because C# looks up class members before using
                        // aliases, and System.IO.Path has no Fill.
                        Path.Fill = SelectedPathColor;
                        Path_0.Fill = SelectedPathColor;
                        Path_1.Fill = SelectedPathColor;
                        Path_2.Fill = SelectedPathColor;
                        Path_3.Fill = SelectedPathColor;
                        Path_4.Fill = SelectedPathColor;
                    }
                    else
                    {
                        m_CoursePackageBtn.Background = UnSelectedBackgroundColor;
                        m_CoursePackageBtn.Foreground = UnSelectedTextColor;
                        Path.Fill = UnSelectedPathColor;
                        Path_0.Fill = UnSelectedPathColor;
                        Path_1.Fill = UnSelectedPathColor;
                        Path_2.Fill = UnSelectedPathColor;
                        Path_3.Fill = UnSelectedPathColor;
                        Path_4.Fill = UnSelectedPathColor;
                    }
                }

                _CoursePackageSelected = value;
            }
        }

        /// <summary>
        /// Second course-package button, which has a single icon path, Path_5.
        /// </summary>
        private bool SetCoursePackageSelected1
        {
            get { return _CoursePackageSelected1; }
            set
            {
                if (_CoursePackageSelected1 != value)
                {
                    if (value)
                    {
                        m_CoursePackageBtn1.Background = SelectedBackgroundColor;
                        m_CoursePackageBtn1.Foreground = SelectedTextColor;
                        Path_5.Fill = SelectedPathColor;
                    }
                    else
                    {
                        m_CoursePackageBtn1.Background = UnSelectedBackgroundColor;
                        m_CoursePackageBtn1.Foreground = UnSelectedTextColor;
                        Path_5.Fill = UnSelectedPathColor;
                    }
                }
                _CoursePackageSelected1 = value;
            }
        }

        /// <summary>
        /// Third course-package button, which has the icon paths Path_11 and Path_12.
        /// </summary>
        private bool SetCoursePackageSelected2
        {
            get { return _CoursePackageSelected2; }
            set
            {
                if (_CoursePackageSelected2 != value)
                {
                    if (value)
                    {
                        m_CoursePackageBtn2.Background = SelectedBackgroundColor;
                        m_CoursePackageBtn2.Foreground = SelectedTextColor;
                        Path_11.Fill = SelectedPathColor;
                        Path_12.Fill = SelectedPathColor;
                    }
                    else
                    {
                        m_CoursePackageBtn2.Background = UnSelectedBackgroundColor;
                        m_CoursePackageBtn2.Foreground = UnSelectedTextColor;
                        Path_11.Fill = UnSelectedPathColor;
                        Path_12.Fill = UnSelectedPathColor;
                    }
                }
                _CoursePackageSelected2 = value;
            }
        }
        /// <summary>
        /// Repaints the full-size and Min interaction buttons together, each with three icon paths.
        /// </summary>
        private bool SetInteractionSelected
        {
            get { return _InteractionSelected; }
            set
            {
                if (_InteractionSelected != value)
                {
                    if (value)
                    {
                        m_InteractionBtn.Background = SelectedBackgroundColor;
                        m_InteractionBtn.Foreground = SelectedTextColor;
                        Path_tablebtn13.Fill = SelectedPathColor;
                        Path_tablebtn14.Fill = SelectedPathColor;
                        Path_tablebtn15.Fill = SelectedPathColor;
                        m_MinInteractionBtn.Background = SelectedBackgroundColor;
                        m_MinInteractionBtn.Foreground = SelectedTextColor;
                        Path_tablebtn21.Fill = SelectedPathColor;
                        Path_tablebtn22.Fill = SelectedPathColor;
                        Path_tablebtn23.Fill = SelectedPathColor;
                    }
                    else
                    {
                        m_InteractionBtn.Background = UnSelectedBackgroundColor;
                        m_InteractionBtn.Foreground = UnSelectedTextColor;
                        Path_tablebtn13.Fill = UnSelectedPathColor;
                        Path_tablebtn14.Fill = UnSelectedPathColor;
                        Path_tablebtn15.Fill = UnSelectedPathColor;
                        m_MinInteractionBtn.Background = UnSelectedBackgroundColor;
                        m_MinInteractionBtn.Foreground = UnSelectedTextColor;
                        Path_tablebtn21.Fill = UnSelectedPathColor;
                        Path_tablebtn22.Fill = UnSelectedPathColor;
                        Path_tablebtn23.Fill = UnSelectedPathColor;
                    }
                }
                _InteractionSelected = value;
            }
        }
        /// <summary>
        /// This setter only stores the flag and paints no button. It still takes part in the check
        /// in Popup_coursepackage_Closed.
        /// </summary>
        private bool SetSubjectToolSelected
        {
            get { return _SubjectToolSelected; }
            set
            {
                _SubjectToolSelected = value;
            }
        }

        /// <summary>
        /// Paints the m_OnlineStuBtn button and its table counterpart m_OnlineStuBtntable together,
        /// each with two icon paths.
        /// </summary>
        private bool SetOnlineStuSelected
        {
            get { return _OnlineStuSelected; }
            set
            {
                if (_OnlineStuSelected != value)
                {
                    if (value)
                    {
                        m_OnlineStuBtn.Background = SelectedBackgroundColor;
                        m_OnlineStuBtn.Foreground = SelectedTextColor;
                        Path_tablebtn1.Fill = SelectedPathColor;
                        Path_tablebtn2.Fill = SelectedPathColor;
                        m_OnlineStuBtntable.Background = SelectedBackgroundColor;
                        m_OnlineStuBtntable.Foreground = SelectedTextColor;
                        Path_tablebtn1table.Fill = SelectedPathColor;
                        Path_tablebtn2table.Fill = SelectedPathColor;
                    }
                    else
                    {
                        m_OnlineStuBtn.Background = UnSelectedBackgroundColor;
                        m_OnlineStuBtn.Foreground = UnSelectedTextColor;
                        Path_tablebtn1.Fill = UnSelectedPathColor;
                        Path_tablebtn2.Fill = UnSelectedPathColor;
                        m_OnlineStuBtntable.Background = UnSelectedBackgroundColor;
                        m_OnlineStuBtntable.Foreground = UnSelectedTextColor;
                        Path_tablebtn1table.Fill = UnSelectedPathColor;
                        Path_tablebtn2table.Fill = UnSelectedPathColor;
                    }
                }
                _OnlineStuSelected = value;
            }
        }

        #endregion

        #region 窗口关闭事件
        /// <summary>
        /// 视频窗口关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Popup_coursepackage_Closed(object sender, EventArgs e)
        {
            // Closing the course-package popup deselects all three course-package buttons,
            // whichever one opened it.
            SetCoursePackageSelected = false;
            SetCoursePackageSelected1 = false;
            SetCoursePackageSelected2 = false;

            // The arrow is chosen as a fallback only when no other tool flag is set and
            // is_bMouseEnterThreeBtn is false. For example, with the rubber still selected the
            // condition fails and the arrow stays as it was. The arrow's own flag is not part of
            // the test.
            if (!SetOnlineStuSelected && !SetPaintBrushSelected && !SetRubberSelected && !SetCoursePackageSelected
                && !SetCoursePackageSelected1 && !SetCoursePackageSelected2 && !SetSubjectToolSelected && !SetInteractionSelected
                && !is_bMouseEnterThreeBtn)
            {
                // If the arrow is already selected, its setter sees no change and does not
                // repaint.
                SetArrowSelected = true;
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
