/*
 * Ends or tidies up classroom interactions for the teaching main window and launches tests, using
 * the shared ManageWindows registry of windows and the MQTTTool singleton to tell connected
 * clients what to close or show. CloseAllInteraction reads the current function string CurrntFun
 * to choose which close messages to publish and which minimized windows to restore, then minimizes
 * the main window and clears stored restore messages. ShowTestOrTools queues its work on the
 * dispatcher, creates the internet test window on first use, and routes class tests through
 * ShowClassTest, which parses a JSON description and opens the matching question window. Closing a
 * course notifies the office side, ends the presentation and, after a 500 ms one-shot timer, hides
 * the courseware buttons on the UI thread.
 */
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Business.TestBusiness;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObteRix;
using MahApps.Metro.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using static RalvaRia.SyreMex.Tool.CommonTools.ManageWindows;

namespace RalvaRia.SyreMex.Windows
{
	/// <summary>
	/// TeachingMainWindows.xaml 的交互逻辑
	/// </summary>
	public partial class TeachingMainWindows : System.Windows.Window, IDisposable
	{
		/// <summary>
		/// Works in two passes over CurrntFun: the first switch publishes close messages for the
		/// active interaction, and the second restores that interaction's window if it is
		/// minimized. A CurrntFun that matches no case skips both switches, but the explain-window
		/// steps, the main-window minimize and ClearRestoreMessage still run.
		/// </summary>
		public void CloseAllInteraction()
		{
			switch (CurrntFun)
			{
				case "答案抢答":
					{
						// The same close-question message is published separately to all clients,
						// pads and set-top boxes, and each SendMsgToTopic call gets a newly built
						// payload from SendCloseQuestionRequire.
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, JsonTool.m_staticjsontool.SendCloseQuestionRequire());
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, JsonTool.m_staticjsontool.SendCloseQuestionRequire());

						// When the subjective-question window is visible, picture collection and
						// then the subjective question are also closed on the same three client
						// types.
						if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
						{
							MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
							MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
							MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));

							MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, JsonTool.m_staticjsontool.CloseSubRequire(true));
							MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, JsonTool.m_staticjsontool.CloseSubRequire(true));
							MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, JsonTool.m_staticjsontool.CloseSubRequire(true));
						}
						break;
					}

				case "拍照抢答":
					{
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
						break;
					}

				case "随机点名":
					{
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
						break;
					}

				case "投票":
					{
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, JsonTool.m_staticjsontool.SendCloseVoteRequire());
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, JsonTool.m_staticjsontool.SendCloseVoteRequire());
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, JsonTool.m_staticjsontool.SendCloseVoteRequire());
						// Besides the three topics, the close-vote payload is also passed to the
						// separate CalteLio MQTTTool instance through SendCloseVote.
						CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendCloseVote(JsonTool.m_staticjsontool.SendCloseVoteRequire());
						break;
					}

				case "Z囋表口算":
					{
						// This label is handled locally by EndAllQuestion(0) instead of by
						// publishing messages here.
						EndAllQuestion(0);
						break;
					}

				case "抢红包":
					{
						// The close button handler is called directly with null sender and args,
						// so it runs without a real click event, and only when the window is
						// visible.
						if (ManageWindows.m_staticmanagewindows.m_quickRobAnswerWindow.Visibility == Visibility.Visible)
						{
							ManageWindows.m_staticmanagewindows.m_quickRobAnswerWindow.OnMouseClickCloseBtn(null, null);
						}
						break;
					}
			}
			// A visible explain window has its picture collection closed with true, whatever
			// CurrntFun is.
			if (ManageWindows.m_staticmanagewindows.m_explainwindow.Visibility == Visibility.Visible)
			{
				MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
				MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
				MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, JsonTool.m_staticjsontool.CloseCollPicRequire(true));
			}
			// In each else-if chain only the first visible window is considered. It is set to
			// Normal only if minimized, and DoEvents follows each restore. For example, if both
			// the vote window and the vote result window are visible, only the vote window is
			// checked.
			switch (CurrntFun)
			{
				case "答案抢答":
					{
						if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_subjectivequestionwindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						else if (ManageWindows.m_staticmanagewindows.m_questionmainwindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_questionmainwindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_questionmainwindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						else if (ManageWindows.m_staticmanagewindows.m_questionallanswindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_questionallanswindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_questionallanswindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						else if (ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_questionfirstanswindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						else if (ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_questionrandomanswindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						break;
					}

				case "拍照抢答":
					{
						if (ManageWindows.m_staticmanagewindows.m_sharepicmainwindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_sharepicmainwindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_sharepicmainwindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						else if (ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						break;
					}

				case "随机点名":
					{
						// Has the same effect as the nested checks in the other cases, written as
						// one combined condition.
						if (ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Visibility == Visibility.Visible && ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.WindowState == WindowState.Minimized)
						{
							ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.WindowState = WindowState.Normal;
							DoEvents();
						}
						break;
					}

				case "投票":
					{
						if (ManageWindows.m_staticmanagewindows.m_votewindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_votewindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_votewindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						else if (ManageWindows.m_staticmanagewindows.m_voteresultwindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_voteresultwindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_voteresultwindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						else if (ManageWindows.m_staticmanagewindows.m_votestatisticalwindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_votestatisticalwindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_votestatisticalwindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						else if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.Visibility == Visibility.Visible)
						{
							if (ManageWindows.m_staticmanagewindows.m_votepersonswindow.WindowState == WindowState.Minimized)
							{
								ManageWindows.m_staticmanagewindows.m_votepersonswindow.WindowState = WindowState.Normal;
								DoEvents();
							}
						}
						break;
					}
			}
			// Because this runs after the block above, a visible explain window first gets
			// CloseCollPicRequire(true). If it is also minimized, it then gets
			// CloseCollPicRequire(false) and is restored to Normal.
			if (ManageWindows.m_staticmanagewindows.m_explainwindow.Visibility == Visibility.Visible)
			{
				if (ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState == WindowState.Minimized)
				{
					MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
					MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
					MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, JsonTool.m_staticjsontool.CloseCollPicRequire(false));
					ManageWindows.m_staticmanagewindows.m_explainwindow.WindowState = WindowState.Normal;
				}
			}
			if (ManageWindows.m_staticmanagewindows.m_explaintogether.Visibility == Visibility.Visible)
			{
				if (ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState == WindowState.Minimized)
				{
					// Unlike the other windows, this one is restored to Maximized rather than
					// Normal.
					ManageWindows.m_staticmanagewindows.m_explaintogether.WindowState = WindowState.Maximized;
				}
			}
			if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
			{
				// The main window is minimized and then activated through its own Dispatcher, and
				// the step is skipped when no main window is registered.
				ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.Invoke(() =>
				{
					ManageWindows.m_staticmanagewindows.m_mainwindow.WindowState = WindowState.Minimized;
					ManageWindows.m_staticmanagewindows.m_mainwindow.Activate();
				});
			}
			// Restore messages are cleared last, after every close message above has been
			// published.
			MQTTTool.m_staticmqtttool.ClearRestoreMessage();
		}

		/// <summary>
		/// Ends the class through the class-over button handler, then hides child UIs, every
		/// managed window and the class member view. The magnifier and spotlight are closed only if
		/// they are open, and this window is hidden last. It always returns true, and exceptions
		/// from these calls are not caught here.
		/// </summary>
		public bool OverClassAndHide()
		{
			this.OnClick_m_ClessOverBtn(null, null);
			HideAllChildrenUIs();
			ManageWindows.m_staticmanagewindows.HideAllWindow();
			Classmembershowwindow_ClickCloseEvent();
			if (magnifierWindow != null && magnifierWindow.Visibility == Visibility.Visible)
			{
				magnifierWindow.OnClick_CloseBtn(null, null);
			}
			if (spotlightWindow != null && spotlightWindow.Visibility == Visibility.Visible)
			{
				spotlightWindow.OnClick_CloseBtn(null, null);
			}
			this.Hide();
			return true;
		}

		public void ShowTestOrTools(string type, string url_address)
		{
			// The work is queued at Background priority with BeginInvoke, so this method returns
			// before any window is shown, and the body runs on this window's UI thread.
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart
			(
				delegate
				{
					// For every type, including class tests and unrecognised types, the internet
					// test window is created and hidden on first use, so later calls reuse the
					// same instance.
					if (RalvaRia.SyreMex.Business.TestBusiness.TestHandler.m_internettestwindow == null)
					{
						RalvaRia.SyreMex.Business.TestBusiness.TestHandler.InstanceTestWindow(this);
						RalvaRia.SyreMex.Business.TestBusiness.TestHandler.m_internettestwindow.Hide();
					}
					// Type strings are compared exactly, and an unrecognised type does nothing
					// beyond the lazy creation above.
					if (type == "internettest")
					{
						RalvaRia.SyreMex.Business.TestBusiness.TestHandler.m_internettestwindow.WebIsShow = true;
						RalvaRia.SyreMex.Business.TestBusiness.TestHandler.m_internettestwindow.ShowWindows(url_address);
						// The URL is announced to set-top boxes, all clients and pads, while the
						// "internettesttopad" branch below sends it only to the teacher pad.
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, JsonTool.m_staticjsontool.InternetTestToRobotRequire(url_address));
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, JsonTool.m_staticjsontool.InternetTestToRobotRequire(url_address));
						MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, JsonTool.m_staticjsontool.InternetTestToRobotRequire(url_address));
					}
					else if (type == "classtest")
					{
						// For class tests, url_address carries a JSON object rather than a URL,
						// and ShowClassTest parses it.
						ShowClassTest(url_address);
					}
					else if (type == "classtesttopad")
					{
						ShowClassTest(url_address, true);
					}
					else if (type == "internettesttopad")
					{
						RalvaRia.SyreMex.Business.TestBusiness.TestHandler.m_internettestwindow.WebIsShow = true;
						RalvaRia.SyreMex.Business.TestBusiness.TestHandler.m_internettestwindow.ShowWindows(url_address);
						MQTTTool.m_staticmqtttool.SendMsgToTeacherPad(JsonTool.m_staticjsontool.InternetTestToRobotRequire(url_address), true);
					}
				}
			));
		}

		/// <summary>
		/// Parses classtestinfo and opens the test. testId, showPageWithoutAns and statisticalPage
		/// are required, and type defaults to "0". For example,
		/// {"testId":"7","showPageWithoutAns":"a","statisticalPage":"b"} with isStartFromPad false
		/// calls ShowTestQuestionWindow("7","a","b",null,"0"). Invalid JSON or a missing required
		/// key throws inside the try, so the error is only logged and nothing is shown.
		/// </summary>
		public void ShowClassTest(String classtestinfo, Boolean isStartFromPad = false)
		{
			try
			{
				JObject classtestobj = JObject.Parse(classtestinfo);
				String testId = classtestobj["testId"].ToString();
				String showPageWithoutAns = classtestobj["showPageWithoutAns"].ToString();
				String statisticalPage = classtestobj["statisticalPage"].ToString();
				String type = "0";
				if (classtestobj.Property("type") != null)
				{
					type = classtestobj["type"].ToString();
				}
				// A type "2" test while CurrntFun is one of the two listed labels shows a hint,
				// sends the test through SendTestToDevice and returns without opening a question
				// window.
				if (type == "2")
				{
					if (CurrntFun == "Z囋表口算" || CurrntFun == "Z囋刷题")
					{
						Dispatcher.Invoke(() =>
						{
							MessageBox.Show(Properties.Resources.BrushHintStr, Properties.Resources.TipStr, MessageBoxButton.OK, MessageBoxImage.Information);
							SendTestToDevice(classtestinfo);
						});
						return;
					}
				}
				Dispatcher.Invoke(() =>
				{
					// A test started from the pad opens the manage window and passes this window
					// and true. Otherwise the plain test question window is opened, with null in
					// the fourth argument.
					if (isStartFromPad)
					{
						TestHandler.ShowManageTestQuestionWindow(testId, showPageWithoutAns, statisticalPage, type, this, true);
					}
					else
					{
						TestHandler.ShowTestQuestionWindow(testId, showPageWithoutAns, statisticalPage, null, type);
					}
				});
				// Dispatcher.Invoke blocks until its delegate completes, so DoEvents runs only
				// after the question window call has finished.
				RalvaRia.ObteRix.DispatcherHelper.DoEvents();
			}
			catch (Exception ex)
			{
				InfoLog.write("TestWindows _RevInfo Exception:" + ex.Message + "\n" + ex.StackTrace, true);
			}
		}

		public void ChangeBrocastVisible()
		{
			try
			{
				Dispatcher.Invoke(() =>
				{
					// Only a visible full-screen media window is brought to the top. Both the
					// check and the call run on the UI thread through Invoke, and any exception is
					// logged instead of thrown.
					if (ManageWindows.m_staticmanagewindows.m_fullscreenmediawindow.IsVisible)
					{
						ManageWindows.m_staticmanagewindows.m_fullscreenmediawindow.ToTop();
					}
				});
			}
			catch (Exception ex)
			{
				InfoLog.write("TeachingMainWindows ChangeBrocastVisible Exception:" + ex.Message + "\n" + ex.StackTrace, true);
			}
		}

		/// <summary>
		/// Shows or hides the courseware controls as a group. The page-turn and hide buttons use
		/// Hidden, which keeps their layout space, while the exit courseware elements use
		/// Collapsed, which frees it. The right bottom bar is 286 wide when shown and 216 when
		/// hidden, a change of 70.
		/// </summary>
		private void HideOrShowPPTBtn(bool isshow)
		{
			if (isshow)
			{
				m_LeftTurnPage.Visibility = Visibility.Visible;
				m_RightTurnPage.Visibility = Visibility.Visible;
				m_exitcourseware.Visibility = Visibility.Visible;
				Bor_ExitCoursware.Visibility = Visibility.Visible;
				m_right_bottomBar.Width = 286;
				m_hideBtn.Visibility = Visibility.Visible;
				m_hideBtn1.Visibility = Visibility.Visible;
			}
			else
			{
				m_LeftTurnPage.Visibility = Visibility.Hidden;
				m_RightTurnPage.Visibility = Visibility.Hidden;
				m_exitcourseware.Visibility = Visibility.Collapsed;
				Bor_ExitCoursware.Visibility = Visibility.Collapsed;
				m_right_bottomBar.Width = 216;
				m_hideBtn.Visibility = Visibility.Hidden;
				m_hideBtn1.Visibility = Visibility.Hidden;
			}
		}

		private void OnClic_CloseCourse(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				// Office is told to end the lesson before the local lesson and the presentation
				// are ended, and EndLesson runs only in the PrepareAss teaching mode.
				PreLessonAssistantHandler.SendMessageToOffice("endlesson", "");
				if (TeachCondition == TeachTypeEnum.PrepareAss)
				{
					PreLessonAssistantHandler.EndLesson();
				}
				EndPPT();
				// The courseware buttons are hidden later by a 500 ms timer instead of here, and
				// AutoReset false makes it fire once. Its Elapsed event is raised on a thread-pool
				// thread, which is why Time_Elapsed goes through the Dispatcher.
				System.Timers.Timer aTimer = new System.Timers.Timer(500);
				aTimer.Elapsed += Time_Elapsed;
				aTimer.AutoReset = false;
				aTimer.Enabled = true;
				aTimer.Start();
			}
			catch (Exception ex)
			{
				InfoLog.write("TeachingMainWindows OnClic_CloseCourse1 Exception:" + ex.Message + "\n" + ex.StackTrace, true);
			}
		}

		/// <summary>
		/// This handler is raised by the System.Timers.Timer off the UI thread, so HideOrShowPPTBtn
		/// is run through Dispatcher.Invoke. Changing the WPF controls directly from the timer
		/// thread would throw an InvalidOperationException.
		/// </summary>
		private void Time_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			this.Dispatcher.Invoke(() =>
			{
				HideOrShowPPTBtn(false);
			});
		}
	}
}
