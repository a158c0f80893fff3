/*
 * Handlers for the teaching main window that switch between teaching modes, toggle classroom
 * features and keep companion windows in step. The mode handlers read and set the shared
 * TeachCondition, swap in the m_SCB background and then open whiteboard handwriting. They also
 * share IsDisposed: a failure there disposes the window, and later calls return early. The
 * open/close handlers store 0/1 flags that later handlers read. The student avatar routine queues
 * downloads and then refreshes whichever ManageWindows windows are showing.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.UpLoadAndDownLoad;
using RalvaRia.WindowsAPI;
using Lierda.WPFHelper;
using LiveCharts.Wpf;
using MahApps.Metro.Controls;
using NewScreenTool;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows
{
	public partial class TeachingMainWindows : Window, IDisposable
	{
		/// <summary>
		/// Only the PrepareAss mode is switched to the whiteboard when the document camera closes;
		/// in any other mode the window is just reactivated. An exception marks the window disposed
		/// and disposes it, so later guarded handlers return at once.
		/// </summary>
		private void OnDocumentCameraClosed()
		{
			try
			{
				if (IsDisposed)
				{
					return;
				}
				if (TeachCondition == TeachTypeEnum.PrepareAss)
				{
					m_backgroundgrid.Background = m_SCB;
					TeachCondition = TeachTypeEnum.WhiteBoard;
					OpenWhiteBoardHandWriting();
				}
				Activate();
			}
			catch (Exception ex)
			{
				InfoLog.write("实物展台关闭异常:" + ex.Message, true);
				IsDisposed = true;
				Dispose();
			}
		}

		/// <summary>
		/// Shows the timer control and starts it counting.
		/// </summary>
		private void UserControl5_OnClickEvent()
		{
			uctime.Visibility = Visibility.Visible;
			uctime.IsStartTiming = true;
		}

		private void OpenSharpPen()
		{
			try
			{
				new SubjectToolPreviewWindow
				{
					Owner = this
				}.Show();
			}
			catch (Exception ex)
			{
				InfoLog.write("打开画图工具窗口异常:" + ex.Message + "," + ex.StackTrace, true);
			}
		}

		private void m_CloseThreeToolGridBtn_Click()
		{
			CloseThreeToolGrid();
		}

		/// <summary>
		/// These state fields use 0 for open and 1 for closed; QuestionClick reads m_questionstate
		/// to decide what to send.
		/// </summary>
		private void Vote_Open()
		{
			m_votestate = 0;
		}

		private void Vote_Close()
		{
			m_votestate = 1;
		}

		private void Question_Open()
		{
			m_questionstate = 0;
		}

		private void Question_Close()
		{
			m_questionstate = 1;
		}

		private void CollectPic_Open()
		{
			m_collectpicstate = 0;
		}

		private void CollectPic_Close()
		{
			m_collectpicstate = 1;
		}

		private void SharePic_Open()
		{
			m_sharepicstate = 0;
		}

		private void SharePic_Close()
		{
			m_sharepicstate = 1;
		}

		/// <summary>
		/// The shared m_listencarefully value is compared with "Start" to pick the branch. This
		/// method does not write that value itself. The button text and background show the action
		/// the next click will take.
		/// </summary>
		private void ListenCarefulBtn_Click()
		{
			try
			{
				if (SysInfoData.m_staticsysinfodata.m_listencarefully.Equals("Start"))
				{
					m_ListenCarefulltBtn.Background = m_transparent;
					m_ListenCareFullTextBlock.Text = "认真听讲";
					DataStatisticsController.m_DataStatisticsController.StopListenCarefully();
				}
				else
				{
					m_ListenCarefulltBtn.Background = m_InteractionBtnMouseDownGray;
					m_ListenCareFullTextBlock.Text = "停止听讲";
					DataStatisticsController.m_DataStatisticsController.AddNewListenCarefully();
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("认真听讲异常:" + ex.Message + "," + ex.StackTrace, true);
			}
		}

		/// <summary>
		/// Only the PPT and PrepareAss modes switch to the whiteboard; a click while already in
		/// WhiteBoard does nothing. Failures dispose the window, as in OnDocumentCameraClosed.
		/// </summary>
		private void m_WhiteBoardBtn_Click()
		{
			try
			{
				if (IsDisposed)
				{
					return;
				}
				if (TeachCondition == TeachTypeEnum.PPT)
				{
					TeachCondition = TeachTypeEnum.WhiteBoard;
					// Leaving PPT also hides the class test window if it is showing.
					if (ManageWindows.m_staticmanagewindows.m_classTestMainWindow != null && ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Visibility == Visibility.Visible)
					{
						ManageWindows.m_staticmanagewindows.m_classTestMainWindow.HideWindow();
					}
					// In desktop mode the background is left unchanged.
					if (!m_isDeskTop)
					{
						m_backgroundgrid.Background = m_SCB;
					}
					OpenWhiteBoardHandWriting();
				}
				else if (TeachCondition == TeachTypeEnum.PrepareAss)
				{
					TeachCondition = TeachTypeEnum.WhiteBoard;
					if (!m_isDeskTop)
					{
						m_backgroundgrid.Background = m_SCB;
					}
					OpenWhiteBoardHandWriting();
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("白板书写异常:" + ex.Message, true);
				IsDisposed = true;
				Dispose();
			}
		}

		/// <summary>
		/// Resolves each student's avatar to the local file MaterialPath\Class_ID\Person_ID.png. An
		/// existing file is reused directly; otherwise a download is queued. Students without an
		/// avatar id are skipped.
		/// </summary>
		private void GetAllStuFileID()
		{
			foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_allstulist)
			{
				try
				{
					if (stu.AvatarFileid == null)
					{
						continue;
					}
					string stuavavtorid = stu.AvatarFileid;
					string strdatapath = SystemConfigInfo.s_MaterialPath + "\\" + stu.Class_ID;
					string strfinalpath = strdatapath + "\\" + stu.Person_ID + ".png";
					if (File.Exists(strfinalpath))
					{
						stu.AvatarFileLocalPath = strfinalpath;
						continue;
					}
					if (!Directory.Exists(strdatapath))
					{
						_ = Directory.CreateDirectory(strdatapath);
					}
					string stuavavtorfileurl = ((!stuavavtorid.StartsWith("http://")) ? (SystemConfigInfo.s_resource_server + "/static/" + stu.AvatarFileid) : stuavavtorid);
					stu.AppAvatarFileid = stuavavtorfileurl;
					// Single-threaded download to strfinalpath, with progress reported through
					// NotifyProce; AvatarFileLocalPath is set here only on the cached-file path.
					DownParamModel downparam = new DownParamModel
					{
						Downurl = stuavavtorfileurl,
						Filename = stu.Person_ID,
						Listener = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener
						{
							doSendMsg = NotifyProce
						},
						Savepath = strfinalpath,
						Threadnum = 1,
						Authorization = "",
						Ua = ""
					};
					DSDownLoad.StartDown(downparam);
				}
				catch (Exception)
				{
				}
			}
			// After the loop, visible member, push-screen and single-send windows reload their
			// data. The appraise window is reinitialised whenever it exists, even if hidden.
			// Errors here are swallowed, as per-student errors are above, so one failure does not
			// stop the rest.
			try
			{
				if (ManageWindows.m_staticmanagewindows.m_classmembershowwindow != null && ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Visibility == Visibility.Visible)
				{
					ManageWindows.m_staticmanagewindows.m_classmembershowwindow.SetData(true);
				}
				if (ManageWindows.m_staticmanagewindows.m_PushScreenWindow != null && ManageWindows.m_staticmanagewindows.m_PushScreenWindow.Visibility == Visibility.Visible)
				{
					ManageWindows.m_staticmanagewindows.m_PushScreenWindow.SetData(true);
				}
				if (ManageWindows.m_staticmanagewindows.m_SingleSendWindow != null && ManageWindows.m_staticmanagewindows.m_SingleSendWindow.Visibility == Visibility.Visible)
				{
					ManageWindows.m_staticmanagewindows.m_SingleSendWindow.SetData();
				}
				if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
				{
					ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.Window_Init();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Applies the saved background, pen colour and class-file deletion setting to their
		/// selector controls.
		/// </summary>
		private void Init_color()
		{
			ManageWindows.m_staticmanagewindows.m_ChangeBackground.SetSelectBackground(SysInfoData.m_staticsysinfodata.m_SelectBackgroud);
			m_penchildrenUI.SetSelectColor(SysInfoData.m_staticsysinfodata.m_SelectPenColor);
			ManageWindows.m_staticmanagewindows.m_ChangeBackground.SetSelectDeleteDays(SysInfoData.m_staticsysinfodata.m_DeleteClassFileSetting);
		}

		/// <summary>
		/// The confirm dialog is stored as the current alert window. Statistics are generated only
		/// when the user confirms, by calling the button handler with null sender and arguments.
		/// </summary>
		private void m_Btn_ClassStatistical_Click()
		{
			DsConfirmWindow confirmwindow = new DsConfirmWindow("确定生成本次上课统计表格吗？", "提示", "取消");
			ManageWindows.m_staticmanagewindows.m_alertwindow = confirmwindow;
			_ = confirmwindow.ShowDialog();
			if (confirmwindow.Sure)
			{
				m_ClassStatisticalBtn_Click(null, null);
			}
		}

		private void m_Btn_Clean_Click()
		{
			try
			{
				// In whiteboard mode the current handwriting is saved before the strokes are
				// cleared; other modes clear without saving.
				if (TeachCondition == TeachTypeEnum.WhiteBoard)
				{
					SaveWhiteBoardHandWriting();
				}
				m_inkcanvas.Strokes.Clear();
			}
			catch (Exception ex)
			{
				InfoLog.write("撤销至上一笔异常:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Sends 1 while the question state is open (0) and 0 otherwise, then records the current
		/// function name.
		/// </summary>
		private void QuestionClick()
		{
			if (m_questionstate == 0)
			{
				ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(1);
			}
			else
			{
				ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(0);
			}
			CurrntFun = "问卷调查";
		}

		/// <summary>
		/// m_IsStartRecordingScreen selects the branch. Starting shows the recording window and
		/// calls SetDate. Stopping marks the timer state End and calls StopRecScreen(false). Both
		/// text blocks always carry the same label.
		/// </summary>
		private void RecordingScreenStartEndBtn_Click()
		{
			if (!m_IsStartRecordingScreen)
			{
				m_IsStartRecordingScreen = true;
				m_RecordingScreenTextBlock.Text = "停止录屏";
				m_RecordingScreenTextBlockTable.Text = "停止录屏";
				ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.Show();
				ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.SetDate();
			}
			else
			{
				m_IsStartRecordingScreen = false;
				m_RecordingScreenTextBlock.Text = "录制屏幕";
				m_RecordingScreenTextBlockTable.Text = "录制屏幕";
				m_RecordingScreenstate = RecordingScreenTimerState.End;
				ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.StopRecScreen(false);
			}
		}

		/// <summary>
		/// Appends a broadcast item to the minimised-tool strip and pages the strip in groups of
		/// 10.
		/// </summary>
		private void AddMinTool()
		{
			try
			{
				MinToolItem mtitem = new MinToolItem(null, MiniMizeWindowType.BROADCAST);
				mtitem.RemoveEvent += RemoveEvent;
				mtitem.m_pathGrid.Background = (DrawingBrush)FindResource("minbroadcastdrawing");
				_ = m_MinToolStackPanel.Children.Add(mtitem);
				// Above 10 items the strip is left-aligned and the left arrow shown. The margin
				// moves -550 per full group of 10, minus 5: 15 items give 15/10 = 1, so -555. At
				// an exact multiple such as 20 the margin is left as it was.
				if (m_MinToolStackPanel.Children.Count > 10)
				{
					m_LeftMinToolBtn.Visibility = Visibility.Visible;
					m_RightMinToolBtn.Visibility = Visibility.Collapsed;
					m_MinToolStackPanel.HorizontalAlignment = HorizontalAlignment.Left;
					if (m_MinToolStackPanel.Children.Count % 10 != 0)
					{
						m_MinToolStackPanel.Margin = new Thickness(-550 * (m_MinToolStackPanel.Children.Count / 10) - 5, 0.0, 0.0, 0.0);
					}
				}
				else
				{
					// Ten or fewer items fit, so both arrows are hidden and the strip is centred
					// with no offset.
					m_LeftMinToolBtn.Visibility = Visibility.Collapsed;
					m_RightMinToolBtn.Visibility = Visibility.Collapsed;
					m_MinToolStackPanel.HorizontalAlignment = HorizontalAlignment.Center;
					m_MinToolStackPanel.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("添加最小化工具栏对象异常:" + ex.Message + "," + ex.StackTrace, true);
			}
		}

		/// <summary>
		/// Reactivates the window, then uses the Win32 handle to give it keyboard focus and bring
		/// it to the foreground.
		/// </summary>
		private void Window_StateChanged()
		{
			_ = Activate();
			Win32APIS.SetFocus(Handle);
			_ = Win32APIS.SetForegroundWindow(Handle);
		}

		private void DisposeDsImageUserControl()
		{
			try
			{
				// Only the first child is checked. If it is an image control, its picture is
				// disposed and the control removed before a forced garbage collection.
				if (m_imagecontrolcontainer.Children.Count > 0)
				{
					if (m_imagecontrolcontainer.Children[0] is DSImageUserControl dSImageUserControl)
					{
						dSImageUserControl.DisposePic();
						m_imagecontrolcontainer.Children.Remove(dSImageUserControl);
						dSImageUserControl = null;
						GC.Collect();
					}
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("清理实图图片异常:" + ex.Message + "," + ex.StackTrace, true);
			}
		}

		private void RefreshLayout()
		{
			// Offsets by minus half the gap between the scroll viewer and the turn-page control;
			// heights 800 and 200 give -300.
			popup_scrollviewer.VerticalOffset = -(mScrollViewer.ActualHeight - m_LeftTurnPage.ActualHeight) / 2.0;
		}
	}
}
