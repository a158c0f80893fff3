/*
 * Nested closure classes that carry state captured from the school window (the owner window plus a
 * few strings) into single actions: switching the logged-in account, showing a message, opening
 * the local resource update dialog, moving the teaching slide show, starting a lesson or
 * pre-lesson, and opening, creating, editing or refreshing a web resource. SwitchLogin tears down
 * the current session, runs the login dialog and restarts the polling timer and the school API.
 * The lesson closures hand off to the teaching window, an external launcher, or the pre-lesson
 * assistant. The web resource closures share static state on the window: each of them clears
 * s_webmodel.model and s_lock in a finally block, whatever the outcome.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.DsCommModel;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.Login;
using RalvaRia.Update.LocalResourceupdate;
using ObviBex;
namespace RalvaRia
{
	public partial class EvreDorSchoolWindow : Window, IUdpParamAnalysis, IComponentConnector
	{
		private sealed partial class SwitchLoginClosure
		{
			/// <summary>
			/// Window whose polling timer, browser panels, teaching window and visibility
			/// SwitchLogin resets.
			/// </summary>
			public EvreDorSchoolWindow owner;

			/// <summary>
			/// When true, the login dialog is shown and load_broswer is raised above root_broswer.
			/// When false, m_bLoginSuccess is set to true without any prompt.
			/// </summary>
			public bool needshowloginwin;

			/// <summary>
			/// Ends the current session, re-authenticates, then restarts polling and the school
			/// API. Any exception escaping the steps is logged, not rethrown.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void SwitchLogin()
			{
				try
				{
					this.owner.strLoginType = StringTable.Get(265980);
					// Polling stops while logged out. It is restarted further down only when the
					// client is online afterwards.
					if (this.owner.m_pollingTimer != null)
					{
						this.owner.m_pollingTimer.Stop();
					}
					try
					{
						// Matching windows are closed. The select-class window is found by Title
						// and cast by the offline flag, and the class test window is found by Tag.
						// A failure here is logged so the rest of the logout still runs.
						foreach (Window window in Application.Current.Windows)
						{
							if (window.Title == StringTable.Get(266046))
							{
								if (SystemConfigInfo.s_IsOffline)
								{
									(window as OfflineClassWindow).m_bSwitchLogin = true;
									(window as OfflineClassWindow).Sure = false;
									window.Close();
								}
								else
								{
									(window as SZSelectClassWindow).m_bSwitchLogin = true;
									(window as SZSelectClassWindow).Sure = false;
									window.Close();
								}
								SystemConfigInfo.m_bShowSelectClassWindow = false;
							}
							if (window.Tag != null && window.Tag.ToString() == StringTable.Get(119530))
							{
								(window as ClassTestMainWindow).IsDisposed = true;
								(window as ClassTestMainWindow).Close();
							}
						}
					}
					catch (Exception ex)
					{
						InfoLog.write(StringTable.Get(266058) + ex.Message + StringTable.Get(20374) + ex.StackTrace, true);
					}
					// Login state and the last class id are cleared before any re-login, so
					// nothing reads the old session's class.
					SystemConfigInfo.m_bLoginSuccess = false;
					SysInfoData.m_staticsysinfodata.m_lastclassid = "";
					// A class that has not reached ClassEND is closed synchronously on the UI
					// thread before the login prompt appears.
					if (StaticVariableEnum.ctClassType != ClassType.ClassEND)
					{
						this.owner.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(this.CloseCurrentClass));
					}
					if (StaticVariableEnum.jsUploadModel != null)
					{
						StaticVariableEnum.jsUploadModel.ClearALL();
					}
					// z-index 0 versus -1 puts load_broswer in front of root_broswer.
					if (this.needshowloginwin)
					{
						UserInfo.s_cookie_message = "";
						Panel.SetZIndex(this.owner.load_broswer, 0);
						Panel.SetZIndex(this.owner.root_broswer, -1);
					}
					// Visibility is remembered so the window is shown again after login only if it
					// was visible before.
					bool wasVisible = this.owner.Visibility == Visibility.Visible;
					this.owner.Visibility = Visibility.Hidden;
					PreLessonAssistantHandler.ExitPreTeach();
					if (this.owner.bMuliLogin)
					{
						StaticFunctionHelper.MyMessageBox(StringTable.Get(266096), null);
					}
					if (SystemConfigInfo.m_bIsCalleFen)
					{
						if (this.needshowloginwin)
						{
							this.owner.CalleFenLogin();
						}
						else
						{
							SystemConfigInfo.m_bLoginSuccess = true;
						}
					}
					else
					{
						if (this.needshowloginwin)
						{
							// The offline flag is cleared and mirrored into DsUseParam before
							// prompting, so the login dialog starts in online mode.
							if (SystemConfigInfo.s_IsOffline)
							{
								SystemConfigInfo.s_IsOffline = false;
								if (DsUseParam.m_staticuseparam != null)
								{
									DsUseParam.m_staticuseparam.m_isOffLine = SystemConfigInfo.s_IsOffline;
								}
								bool showLoginAgain = true;
								// A failed or cancelled login writes the safe-close marker, closes
								// the welcome window and exits with code 0. A successful login
								// sets showLoginAgain to false on both the offline and the online
								// path, so the loop ends; going offline is only logged.
								do
								{
									LoginWin loginWin = new LoginWin(StringTable.Get(16344));
									loginWin.ShowDialog();
									if (!loginWin.m_bLoginSuccess)
									{
										showLoginAgain = false;
										StaticFunctionHelper.WriteIsSafeClose(StringTable.Get(10260));
										this.owner.m_welcome.Close();
										Environment.Exit(0);
									}
									if (SystemConfigInfo.s_IsOffline)
									{
										InfoLog.write(StringTable.Get(16354), true);
										showLoginAgain = false;
									}
									else
									{
										showLoginAgain = false;
									}
								}
								while (showLoginAgain);
							}
							else
							{
								bool showLoginAgain = true;
								do
								{
									LoginWin loginWin = new LoginWin(StringTable.Get(16344));
									loginWin.ShowDialog();
									if (!loginWin.m_bLoginSuccess)
									{
										showLoginAgain = false;
										StaticFunctionHelper.WriteIsSafeClose(StringTable.Get(10260));
										this.owner.m_welcome.Close();
										Environment.Exit(0);
									}
									if (SystemConfigInfo.s_IsOffline)
									{
										InfoLog.write(StringTable.Get(16354), true);
										showLoginAgain = false;
									}
									else
									{
										showLoginAgain = false;
									}
								}
								while (showLoginAgain);
							}
						}
						else
						{
							SystemConfigInfo.m_bLoginSuccess = true;
						}
					}
					// After an offline login the timer stays stopped.
					if (!SystemConfigInfo.s_IsOffline && this.owner.m_pollingTimer != null)
					{
						this.owner.m_pollingTimer.Start();
					}
					// Failures while restoring visibility or restarting the school API are
					// swallowed, so bMuliLogin is still reset below.
					try
					{
						if (wasVisible)
						{
							this.owner.Visibility = Visibility.Visible;
						}
						this.owner.BeginSchoolAPI("", "");
					}
					catch (Exception)
					{
					}
					this.owner.bMuliLogin = false;
				}
				catch (Exception ex2)
				{
					InfoLog.write(StringTable.Get(266132) + ex2.Message + StringTable.Get(266028) + ex2.StackTrace, true);
				}
			}

			/// <summary>
			/// Ends a running class through the teaching window's class-over handler, passing null
			/// sender and args. It is skipped when no live teaching window exists; errors are
			/// logged.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CloseCurrentClass()
			{
				try
				{
					if (this.owner.teach_mainwindow != null && !this.owner.teach_mainwindow.IsDisposed)
					{
						this.owner.teach_mainwindow.OnClick_m_ClessOverBtn(null, null);
					}
				}
				catch (Exception ex)
				{
					InfoLog.write(StringTable.Get(266170) + ex.Message, true);
				}
			}
		}

		/// <summary>
		/// After the message call returns, r_flag is set to true, so a caller can poll it to learn
		/// the box has been shown.
		/// </summary>
		private sealed class MessageBoxClosure
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void ShowMessage()
			{
				StaticFunctionHelper.MyMessageBox(StringTable.Get(29230), this.window);
				this.r_flag = true;
			}

			public bool r_flag;

			public EvreDorSchoolWindow window;
		}

		/// <summary>
		/// The update window is created once and reused. SetData and ShowDialog run only when it is
		/// not already visible, so a second request while it is open does nothing.
		/// </summary>
		private sealed class LocalResourceUpdateClosure
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void ShowUpdateWindow()
			{
				if (this.window.m_localResourceUpdateWindow == null)
				{
					this.window.m_localResourceUpdateWindow = new LocalResourceUpdateWindow();
				}
				if (this.window.m_localResourceUpdateWindow.Visibility != Visibility.Visible)
				{
					this.window.m_localResourceUpdateWindow.SetData(this.filelist, this.maxversion);
					this.window.m_localResourceUpdateWindow.ShowDialog();
				}
			}

			public EvreDorSchoolWindow window;

			public Array filelist;

			public string maxversion;
		}

		/// <summary>
		/// Both strings go through int.Parse with no catch here, so non-numeric text throws to the
		/// caller before EndAllQuestion(0) runs.
		/// </summary>
		private sealed class SlideShowClosure
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void GoToSlide()
			{
				this.window.teach_mainwindow.SlideShowNextClick(int.Parse(this.current1), int.Parse(this.allcount1));
				this.window.teach_mainwindow.EndAllQuestion(0);
			}

			public string current1;

			public string allcount1;

			public EvreDorSchoolWindow window;
		}

		/// <summary>
		/// Chooses how to start by markers in path. The first marker is the same table entry
		/// EditResource appends to Resourceid, and sends the path to ShowDsekFromEvreDor. Either of
		/// two other markers launches the external program. A null, empty or unmatched path starts
		/// the teaching class directly.
		/// </summary>
		private sealed class StartLessonClosure
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void StartLesson()
			{
				try
				{
					InfoLog.write(StringTable.Get(266206), true);
					InfoLog.write(StringTable.Get(266264), true);
					if (!string.IsNullOrEmpty(this.path) && this.path.LastIndexOf(StringTable.Get(13958)) != -1)
					{
						this.window.ShowDsekFromEvreDor(this.path, this.appandstr);
					}
					else
					{
						if (!string.IsNullOrEmpty(this.path) && (this.path.LastIndexOf(StringTable.Get(75796)) != -1 || this.path.LastIndexOf(StringTable.Get(228566)) != -1))
						{
							// One message is sent before the launch and another after it, whether
							// or not the launch succeeded.
							PreLessonAssistantHandler.SendMessageToOffice(StringTable.Get(75808), "");
							// The same GUID is given to the launcher and to the login message, so
							// the launched process can pair them.
							string taskGuid = Guid.NewGuid().ToString();
							if (this.window.StartExeToPPTStartLesson(this.path, taskGuid))
							{
								LoginModel loginModel = new LoginModel();
								loginModel.guid = taskGuid;
								loginModel.login_data = UserInfo.s_login_json;
								loginModel.msg_type = StringTable.Get(17374);
								loginModel.isShowSwf = SystemConfigInfo.s_bCanUseGongJuDongHua;
								PreLessonAssistantHandler.SendMessageToOffice(StringTable.Get(17392), StaticFunctionHelper.ObjectToJson(loginModel));
							}
							PreLessonAssistantHandler.SendMessageToOffice(StringTable.Get(266322), "");
						}
						else
						{
							PreLessonAssistantHandler.SendMessageToOffice(StringTable.Get(75808), "");
							InfoLog.write(StringTable.Get(266338), true);
							this.window.StartTeachingClass();
							InfoLog.write(StringTable.Get(266404), true);
						}
					}
					InfoLog.write(StringTable.Get(266470), true);
				}
				catch (Exception ex)
				{
					InfoLog.write(StringTable.Get(266528) + ex.Message, true);
				}
			}

			public string path;

			public EvreDorSchoolWindow window;

			public string appandstr;
		}

		/// <summary>
		/// Without teaching permission, only an alert is shown. Otherwise a live teaching window is
		/// reused, or a class is chosen and a window created, and then the pre-lesson assistant
		/// starts with appandstr.
		/// </summary>
		private sealed class PreLessonClosure
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void StartPreLesson()
			{
				try
				{
					bool flag = !SystemConfigInfo.s_bCanUseTeaching;
					if (flag)
					{
						new DsAlertWindow(StringTable.Get(7580), StringTable.Get(20272), StringTable.Get(7668)).ShowDialog();
					}
					else
					{
						InfoLog.write(StringTable.Get(30604), true);
						if (this.window.teach_mainwindow == null || this.window.teach_mainwindow.IsDisposed)
						{
							// The flag keeps a second select-class dialog from opening while one
							// is already up. It is set around ShowDialog and cleared afterwards.
							if (SystemConfigInfo.m_bShowSelectClassWindow)
							{
								return;
							}
							SZSelectClassWindow selectClassWindow = new SZSelectClassWindow();
							SystemConfigInfo.m_bShowSelectClassWindow = true;
							selectClassWindow.ShowDialog();
							SystemConfigInfo.m_bShowSelectClassWindow = false;
							// On cancel, the upload model is cleared and the assistant is not
							// started.
							if (!selectClassWindow.Sure)
							{
								selectClassWindow.Close();
								if (StaticVariableEnum.jsUploadModel != null)
								{
									StaticVariableEnum.jsUploadModel.ClearALL();
								}
								return;
							}
							// The class type is set before the window is built and reset to
							// ClassEND if building throws. Dispatcher.Invoke rethrows the
							// delegate's exception here, and the failure notice is then posted
							// asynchronously.
							StaticVariableEnum.ctClassType = ClassType.DSWClassType;
							try
							{
								this.window.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(this.CreateTeachingWindow));
								InfoLog.write(StringTable.Get(266564), true);
							}
							catch (Exception ex2)
							{
								StaticVariableEnum.jsUploadModel.ClearALL();
								InfoLog.write(StringTable.Get(266610) + ex2.Message, true);
								this.window.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(StaticClosures.Instance.OnStartClassFailed));
								StaticVariableEnum.ctClassType = ClassType.ClassEND;
							}
						}
						// This is still reached after a failed window creation, so the assistant
						// starts either way.
						InfoLog.write(StringTable.Get(266684) + this.appandstr, true);
						PreLessonAssistantHandler.StartPreLessonAssistant(this.appandstr, StringTable.Get(111820));
					}
				}
				catch (Exception ex3)
				{
					InfoLog.write(StringTable.Get(266792) + ex3.Message, true);
				}
			}

			/// <summary>
			/// The owner and SetMainWindow are set up before Show, so the window is fully wired
			/// when it first appears.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CreateTeachingWindow()
			{
				this.window.teach_mainwindow = new TeachingMainWindows();
				this.window.teach_mainwindow.OwnerWindow = this.window;
				this.window.teach_mainwindow.SetMainWindow();
				this.window.teach_mainwindow.Show();
			}

			public EvreDorSchoolWindow window;

			public string appandstr;
		}

		private sealed partial class WebResourceClosure
		{
			/// <summary>
			/// The part of text after the separator is the file path. A text without the separator
			/// throws on index [1], which is caught and logged. The upload model is filled from the
			/// shared web model before launching, and a launch failure is only logged.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void OpenResource()
			{
				try
				{
					string filePath = this.text.Split(new string[]
					{
						StringTable.Get(263396)
					}, StringSplitOptions.None)[1];
					if (StaticVariableEnum.jsUploadModel == null)
					{
						StaticVariableEnum.jsUploadModel = new JsUploadModel();
					}
					// CopyAll runs first, then id and name are assigned explicitly, and the model
					// is flagged as opened or edited.
					StaticVariableEnum.jsUploadModel.CopyAll(EvreDorSchoolWindow.s_webmodel.model.Json);
					StaticVariableEnum.jsUploadModel.Resourceid = EvreDorSchoolWindow.s_webmodel.model.Json.Resourceid;
					StaticVariableEnum.jsUploadModel.Resourcename = EvreDorSchoolWindow.s_webmodel.model.Json.Resourcename;
					StaticVariableEnum.jsUploadModel.BFromOpenOrEdit = true;
					string taskGuid = Guid.NewGuid().ToString();
					if (this.window.StartExeToPPT(filePath, taskGuid))
					{
						LoginModel loginModel = new LoginModel();
						loginModel.guid = taskGuid;
						loginModel.login_data = UserInfo.s_login_json;
						loginModel.msg_type = StringTable.Get(17374);
						loginModel.isShowSwf = SystemConfigInfo.s_bCanUseGongJuDongHua;
						PreLessonAssistantHandler.SendMessageToOffice(StringTable.Get(17392), StaticFunctionHelper.ObjectToJson(loginModel));
					}
					else
					{
						InfoLog.write(StringTable.Get(17408), true);
					}
				}
				catch (Exception ex)
				{
					InfoLog.write(StringTable.Get(21180) + ex.Message + StringTable.Get(21230) + ex.Message, true);
				}
				finally
				{
					EvreDorSchoolWindow.s_webmodel.model = null;
					EvreDorSchoolWindow.s_lock = false;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CreateNewResource()
			{
				try
				{
					string text = this.text.Split(new string[]
					{
						StringTable.Get(263396)
					}, StringSplitOptions.None)[1];
					string resourceGuid = Guid.NewGuid().ToString();
					string subFolder = resourceGuid.Substring(0, 2);
					string path = SystemConfigInfo.s_MaterialPath + StringTable.Get(76048) + subFolder + StringTable.Get(264300);
					if (!Directory.Exists(SystemConfigInfo.s_MaterialPath + StringTable.Get(76048) + subFolder))
					{
						Directory.CreateDirectory(SystemConfigInfo.s_MaterialPath + StringTable.Get(76048) + subFolder);
					}
					// Close releases the handle from File.Create so the File.Copy below can read
					// the file.
					File.Create(path).Close();
					string emptyFilePath = path;
					string folderGuid = Guid.NewGuid().ToString();
					path = string.Concat(new string[]
					{
						SystemConfigInfo.s_MaterialPath,
						StringTable.Get(14122),
						folderGuid,
						StringTable.Get(528),
						resourceGuid
					});
					string copyPath = path + StringTable.Get(264300);
					if (!Directory.Exists(path))
					{
						Directory.CreateDirectory(path);
					}
					// A failed copy is logged, but the launch is still attempted with copyPath.
					try
					{
						File.Copy(emptyFilePath, copyPath);
					}
					catch (Exception ex)
					{
						InfoLog.write(StringTable.Get(16854) + ex.Message, true);
					}
					string taskGuid = Guid.NewGuid().ToString();
					if (this.window.StartExeToPPT(copyPath, taskGuid))
					{
						LoginModel loginModel = new LoginModel();
						loginModel.guid = taskGuid;
						loginModel.login_data = UserInfo.s_login_json;
						loginModel.msg_type = StringTable.Get(17374);
						loginModel.isShowSwf = SystemConfigInfo.s_bCanUseGongJuDongHua;
						PreLessonAssistantHandler.SendMessageToOffice(StringTable.Get(17392), StaticFunctionHelper.ObjectToJson(loginModel));
					}
					else
					{
						InfoLog.write(StringTable.Get(17408), true);
					}
				}
				catch (Exception ex2)
				{
					InfoLog.write(StringTable.Get(21180) + ex2.Message + StringTable.Get(21230) + ex2.Message, true);
				}
				finally
				{
					EvreDorSchoolWindow.s_webmodel.model = null;
					EvreDorSchoolWindow.s_lock = false;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void EditResource()
			{
				try
				{
					string filePath = this.text.Split(new string[]
					{
						StringTable.Get(263396)
					}, StringSplitOptions.None)[1];
					EvreDorSchoolWindow.s_webmodel.model.Json.Localfilepath = filePath;
					EvreDorSchoolWindow.s_webmodel.model.Json.Resourceid += StringTable.Get(13958);
					PreLessonAssistantHandler.StartPreLessonAssistant(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(EvreDorSchoolWindow.s_webmodel.model.Json)), StringTable.Get(19942));
				}
				catch (Exception ex)
				{
					InfoLog.write(StringTable.Get(21180) + ex.Message + StringTable.Get(21230) + ex.Message, true);
				}
				finally
				{
					EvreDorSchoolWindow.s_webmodel.model = null;
					EvreDorSchoolWindow.s_lock = false;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void RefreshSchool()
			{
				try
				{
					this.window.BeginSchoolAPI("", "");
				}
				catch (Exception ex)
				{
					InfoLog.write(StringTable.Get(21180) + ex.Message + StringTable.Get(21230) + ex.Message, true);
				}
				finally
				{
					EvreDorSchoolWindow.s_webmodel.model = null;
					EvreDorSchoolWindow.s_lock = false;
				}
			}

			/// <summary>
			/// Expected to contain the separator, with the file path as the second piece. Only
			/// OpenResource, CreateNewResource and EditResource read it.
			/// </summary>
			public string text;

			public EvreDorSchoolWindow window;
		}
	}
}
