/*
 * Main teaching window: it switches the classroom between whiteboard, PPT and pre-lesson-assistant
 * modes and keeps its topmost state, paging buttons and the ownership of managed windows in step
 * with that mode. TeachCondition first tears down the old mode, then sets up the new one, and only
 * then stores the value. When IsDeskTop is cleared, it re-applies the current mode, which runs the
 * setter's same-value branch to bring back topmost and focus. Messages from outside the UI thread
 * are queued on the dispatcher, and a shared timer brings the window to the front again after a
 * delay.
 */
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using RalvaRia.SyreMex.Windows.InteractionWindow.OnlineStudents;
using RalvaRia.SyreMex.Windows.InteractionWindow.ScreenBroadcast;
using RalvaRia.SyreMex.Windows.InteractionWindow.Vote;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using LiveCharts;
using LiveCharts.Wpf;
using log4net;
using MahApps.Metro.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Controls.Button;

namespace RalvaRia.SyreMex.Windows
{
	public partial class TeachingMainWindows : System.Windows.Window, IDisposable
	{

		private System.Windows.Point m_tOldPoint;

		private System.Windows.Point m_tNewPoint;

		private bool m_bIsMouseDown;

		private string m_SaveHandWritingPath;

		private System.Windows.Media.SolidColorBrush m_transparent;

		private System.Windows.Media.SolidColorBrush m_BtnDownBlue;

		private System.Windows.Media.SolidColorBrush m_BtnEnterBlue;

		private System.Windows.Media.SolidColorBrush m_Spotlight;

		private System.Windows.Media.SolidColorBrush m_InteractionBtnMouseEnterGray;

		private System.Windows.Media.SolidColorBrush m_InteractionBtnMouseDownGray;

		private PenInfoData m_peninfo;

		private string m_curruntfun;

		private byte m_listencarefullystate;

		private byte m_votestate;

		private byte m_handupliststate;

		private byte m_filetransferstate;

		private byte m_filemanagestate;

		private byte m_questionstate;

		public byte m_collectpicstate;

		private byte m_sharepicstate;

		private bool m_isDeskTop;

		private int m_index;

		private Button m_LastClickBtn;

		public int m_OfficeVersion;

		private System.Timers.Timer m_statisticalTimer;

		private System.Timers.Timer m_classstateTimer;

		private string m_StatictisData;

		private bool m_bNeedShowStatisticWindow;

		/// <summary>
		/// Backing field for TeachCondition. The setter's first switch reads it as the old mode, so
		/// it is overwritten only after both switches have run.
		/// </summary>
		private TeachTypeEnum m_TeachCondition;

		/// <summary>
		/// Shared by every DelaySetTopmost call. Each Elapsed runs BringWindowToFrontOnTimer on the
		/// dispatcher.
		/// </summary>
		private System.Timers.Timer temptimer;

		/// <summary>
		/// One StrokeCollection slot per page. StartWindowFromPrePare reallocates it with the page
		/// count it receives, so its slots start out null.
		/// </summary>
		private StrokeCollection[] m_strokesarray;

		private int m_PageCount;

		private int m_PageCurrent;

		private StrokeCollection m_DeskStrokes;

		private StrokeCollection m_WhiteBoardStrokes;

		private System.Windows.Media.SolidColorBrush m_SCB;

		public bool IsDisposed;

		private List<MinMizeStruct> m_MinMizeStructList;

		public static readonly System.Windows.DependencyProperty IsVisbleProperty;

		public bool flag;

		private bool flag1;

		private bool m_popupClosedAtPress;

		private Button lastOneTemp;

		private List<string> LResourseUseInfo;

		private static object objLock;

		public static object viewFileLock;

		private int iViewCount;

		public SubjectToolPreviewWindow subjectprewindow;

		private TeachingPreviewWindow lesson;

		private Dictionary<int, Stroke> m_currentCanvasStrokes;

		private System.Windows.Ink.IncrementalStrokeHitTester m_strokeHitTester;

		private Stroke m_addingStroke;

		private bool AltDown;

		public static object avatar_lock_flag;

		private DSIdealSchoolWindow m_idealSchoolWindow;

		private nint m_windowHandle;

		private bool m_isbOverClass;

		private MagnifierWindow magnifierWindow;

		private SpotlightWindow spotlightWindow;

		public bool m_IsStartRecordingScreen;

		public RecordingScreenTimerState m_RecordingScreenstate = RecordingScreenTimerState.End;

		public System.TimeSpan m_timeSpan;

		private List<object> Listobj;

		private string strMinDirectionFlag = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(376278);

		/// <summary>
		/// Win32 SetWindowPos, imported with its raw int flags and insert-after value.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		private static extern int SetWindowPos(nint hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);

		/// <summary>
		/// Win32 SendMessage overload that passes a CopyDataStruct by reference, which is the form
		/// a WM_COPYDATA message takes.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern int SendMessage(nint hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

		/// <summary>
		/// Win32 message id for WM_COPYDATA (0x4A).
		/// </summary>
		public const int WM_COPYDATA = 74;

		/// <summary>
		/// Win32 FindWindow returns a zero handle when no window matches the class and title given.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		public static extern nint FindWindow(string lpClassName, string lpWindowName);

		public ClassTestMainWindow dstest;

		public ClassTestMainForm dstestForm;

		public ClassSelectTestMainForm dsseltestForm;

		public PreSubjectToolWindow prestw;

		public static object lock_flag;

		private System.Windows.Media.Animation.ThicknessAnimation m_LeftTurnPage_Hide;

		private System.Windows.Media.Animation.ThicknessAnimation m_LeftTurnPage_Show;

		private System.Windows.Media.Animation.ThicknessAnimation m_RightTurnPage_Hide;

		private System.Windows.Media.Animation.ThicknessAnimation m_RightTurnPage_Show;

		private System.Windows.Media.Animation.ThicknessAnimation m_ToolBar_Hide;

		private System.Windows.Media.Animation.ThicknessAnimation m_ToolBar_Show;

		private System.Windows.Media.SolidColorBrush SelectedBackgroundColor;

		private System.Windows.Media.SolidColorBrush UnSelectedBackgroundColor;

		private System.Windows.Media.SolidColorBrush SelectedPathColor;

		private System.Windows.Media.SolidColorBrush UnSelectedPathColor;

		private System.Windows.Media.SolidColorBrush SelectedTextColor;

		private System.Windows.Media.SolidColorBrush UnSelectedTextColor;

		private bool _ArrowSelected;

		private bool _PaintBrushSelected;

		private bool _RubberSelected;

		private bool _CoursePackageSelected;

		private bool _CoursePackageSelected1;

		private bool _CoursePackageSelected2;

		private bool _InteractionSelected;

		private bool _SubjectToolSelected;

		private bool _OnlineStuSelected;

		private bool is_bMouseEnterThreeBtn;

		private ScreenBroadCastSettingWindow m_settingwin;

		public bool IsDeskTop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_isDeskTop;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_isDeskTop = value;
				// Passes the window handle and the inverse of the new desktop flag.
				StaticFunctionHelper.ToChange1(Handle, !m_isDeskTop);
				if (m_isDeskTop)
				{
					// In desktop mode the managed windows lose this window as owner, and the
					// window is forced topmost because m_isDeskTop is true here.
					ManageWindows.m_staticmanagewindows.ResetOwner();
					Topmost = m_isDeskTop;
				}
				else
				{
					// Assigns the current mode to itself. The values are equal, so the setter
					// skips teardown and takes its same-value branch, which restores topmost and
					// focus for the mode.
					TeachCondition = m_TeachCondition;
				}
			}
		}

		public RalvaRia.SyreMex.Data.TeachTypeEnum TeachCondition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_TeachCondition;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Only PPT and PrepareAss have teardown steps. For example, PrepareAss to PPT
				// calls EndLesson and MinSize(""), then delays topmost by 2000 ms, shows the PPT
				// buttons, enables paging, activates PPT and resets ownership.
				if (m_TeachCondition != value)
				{
					switch (m_TeachCondition)
					{
						case RalvaRia.SyreMex.Data.TeachTypeEnum.PPT:
							ResetPPT();
							EndAllQuestion(0);
							break;
						case RalvaRia.SyreMex.Data.TeachTypeEnum.PrepareAss:
							PreLessonAssistantHandler.EndLesson();
							if (value == RalvaRia.SyreMex.Data.TeachTypeEnum.PPT)
							{
								PreLessonAssistantHandler.MinSize("");
							}
							break;
					}
					switch (value)
					{
						case RalvaRia.SyreMex.Data.TeachTypeEnum.WhiteBoard:
							Topmost = false;
							HideOrShowPPTBtn(false);
							m_BottomPagingBtn.IsEnabled = false;
							// Only whiteboard mode makes this window the owner of the managed
							// windows. The PPT and PrepareAss branches reset ownership instead.
							ManageWindows.m_staticmanagewindows.SetOwner(this);
							break;
						case RalvaRia.SyreMex.Data.TeachTypeEnum.PPT:
							DelaySetTopmost(2000);
							HideOrShowPPTBtn(true);
							m_BottomPagingBtn.IsEnabled = true;
							ActivePPT();
							ManageWindows.m_staticmanagewindows.ResetOwner();
							break;
						case RalvaRia.SyreMex.Data.TeachTypeEnum.PrepareAss:
							DelaySetTopmost(2000);
							HideOrShowPPTBtn(true);
							m_BottomPagingBtn.IsEnabled = true;
							ManageWindows.m_staticmanagewindows.ResetOwner();
							break;
					}
					m_TeachCondition = value;
					return;
				}
				// The same-value branch does nothing in desktop mode, so desktop topmost handling
				// is left as IsDeskTop set it.
				if (!IsDeskTop)
				{
					if (value == RalvaRia.SyreMex.Data.TeachTypeEnum.WhiteBoard)
					{
						Topmost = false;
						HideOrShowPPTBtn(false);
						m_BottomPagingBtn.IsEnabled = false;
					}
					else
					{
						Topmost = true;
					}
					// Invoke runs FocusWindowHandle synchronously, so focus is set before the
					// check below.
					Dispatcher.Invoke(new System.Action(FocusWindowHandle));
					// When m_OfficeVersion is 12 or lower, PPT mode also gets a delayed topmost
					// pass.
					if (value == RalvaRia.SyreMex.Data.TeachTypeEnum.PPT && m_OfficeVersion <= 12)
					{
						DelaySetTopmost(2000);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelaySetTopmost(int interval)
		{
			// Interval is in milliseconds. With AutoReset true, Elapsed repeats every interval
			// until the timer is stopped.
			temptimer.Interval = interval;
			temptimer.AutoReset = true;
			temptimer.Elapsed += Temptimer_Elapsed;
			temptimer.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Temptimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// System.Timers.Timer raises Elapsed on a thread-pool thread, so the UI work is
			// marshalled to the dispatcher. Invoke blocks the timer thread until
			// BringWindowToFrontOnTimer finishes.
			Dispatcher.Invoke(new System.Action(BringWindowToFrontOnTimer));
		}

		public bool IsVisble
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The value is stored in a dependency property, so GetValue returns an object that
				// must be unboxed to bool.
				return (bool)GetValue(IsVisbleProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IsVisbleProperty, value);
			}
		}

		public string CurrntFun
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_curruntfun;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_curruntfun = value;
				// Setting the function to the empty string forces a full garbage collection and
				// then pumps pending messages through DoEvents.
				if (m_curruntfun == "")
				{
					GC.Collect();
					DoEvents();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMainWindow()
		{
			try
			{
				// Maps the teaching type onto the robot-pen and cloud flags. A type that matches
				// none of the three branches leaves both flags unchanged.
				if (RalvaRia.ObvoTor.StaticVariableEnum.m_TeachingType == RalvaRia.Enumeration.TeachingType.DsPenPaperRoom)
				{
					SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = true;
					SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = false;
				}
				else if (RalvaRia.ObvoTor.StaticVariableEnum.m_TeachingType == RalvaRia.Enumeration.TeachingType.DsWisdomRoom)
				{
					SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = false;
					SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = false;
				}
				else if (RalvaRia.ObvoTor.StaticVariableEnum.m_TeachingType == RalvaRia.Enumeration.TeachingType.DsCloudRoom)
				{
					SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom = false;
					SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom = true;
				}
				string currentclassname = SysInfoData.m_staticsysinfodata.m_currentclassname;
				// The class-member window takes the current class name as its title.
				ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Title = currentclassname;
				// A class type equal to this fixed value gets a 170-high interaction area with its
				// grid visible. Any other type gets 80 and a collapsed grid.
				if (SysInfoData.m_staticsysinfodata.m_currentclasstype == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(908))
				{
					m_InteractionContainer.Height = 170.0;
					m_InteractionGrig.Height = 170.0;
					m_InteractionGrid.Visibility = System.Windows.Visibility.Visible;
				}
				else
				{
					m_InteractionContainer.Height = 80.0;
					m_InteractionGrig.Height = 80.0;
					m_InteractionGrid.Visibility = System.Windows.Visibility.Collapsed;
				}
				SetEvents();
				ManageWindows.m_staticmanagewindows.MinMizeMonitor();
				// Subscribes after SetEvents and MinMizeMonitor. Calling this method twice would
				// attach the close handler twice.
				ManageWindows.m_staticmanagewindows.m_classmembershowwindow.ClickCloseEvent += Classmembershowwindow_ClickCloseEvent;
				ResetPen();
				// The path is built by plain concatenation with no separator added, so
				// m_sysfilepath must already end with one.
				string userFolder = SysInfoData.m_staticsysinfodata.m_sysfilepath + RalvaRia.ObvoTor.UserInfo.s_person_name;
				if (!Directory.Exists(userFolder))
				{
					Directory.CreateDirectory(userFolder);
				}
				InitAnimation();
				DoEvents();
			}
			catch (Exception ex)
			{
				// Any exception is logged with its message only, and the steps after the failing
				// one are skipped.
				InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(104194) + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void M_coursecefcontrol_OnLoadEnd(object browserControl, CefSharp.FrameLoadEndEventArgs frameLoadEndArgs)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MessagePoster_MessageHandler(RalvaRia.PelleMex.DSPreLessonAssistant.DsUdpData.DSMSG msg)
		{
			// The message and this window are wrapped together so HandleMessage can reach the
			// window from the dispatcher queue.
			AddInMessage state = new AddInMessage();
			state.msg = msg;
			state.owner = this;
			// BeginInvoke returns at once, so the sender is not held while the message is handled
			// at Normal priority.
			Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(state.HandleMessage));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MinsizeMainWindow()
		{
			try
			{
				// Sends one fixed UTF-8 text as a UDP datagram to this machine's host name on port
				// 36728. There is no reply and no confirmation of delivery.
				UdpClient udpClient = new UdpClient();
				byte[] bytes = Encoding.UTF8.GetBytes(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(15330));
				udpClient.Send(bytes, bytes.Length, Dns.GetHostName(), 36728);
			}
			catch (Exception ex)
			{
				// Send failures are logged with both the message and the stack trace.
				InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(104226) + ex.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(20374) + ex.StackTrace, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartWindowFromPrePare(int count, int currentpage)
		{
			try
			{
				// Nothing happens when the current class id equals this fixed value.
				if (SysInfoData.m_staticsysinfodata.m_currentclassid != vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(72002))
				{
					if (IsDeskTop)
					{
						// Desktop mode is left first so the window is back in a teaching state
						// before the mode changes.
						ReturnWhiteCondition();
					}
					// Switching to PrepareAss runs the setter's teardown of PPT or PrepareAss when
					// it is a different mode. It then delays topmost by 2000 ms and enables
					// paging.
					TeachCondition = RalvaRia.SyreMex.Data.TeachTypeEnum.PrepareAss;
					m_PageCount = count;
					m_PageCurrent = currentpage;
					// Both pairs of page labels are updated together. For example, count 12 and
					// page 3 show 3 and 12 in each pair.
					m_currentpage.Text = currentpage.ToString();
					m_currentpage1.Text = currentpage.ToString();
					m_totalpage.Text = count.ToString();
					m_totalpage1.Text = count.ToString();
					// Discards the strokes of the previous page set. A count of 0 gives an empty
					// array, while a negative count throws and lands in the catch after the mode
					// and labels have already changed.
					m_strokesarray = new StrokeCollection[count];
					// Background clearing is queued rather than run inline, so it happens after
					// this method returns.
					Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(ClearBackgroundOnPrepare));
				}
			}
			catch (Exception ex)
			{
				// Errors are logged with the message only, and the partly applied state is not
				// rolled back.
				InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(104290) + ex.Message, true);
			}
		}
	}
}
