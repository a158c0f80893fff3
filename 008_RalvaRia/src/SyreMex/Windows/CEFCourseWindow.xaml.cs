/*
 * Hosts up to three embedded browser controls in a maximized window, one per page tag, and shows
 * one at a time in a single container. ResetCEF picks a control by tag, creating it on first use
 * or after disposal and otherwise re-pointing the existing one. Each created control raises
 * UCFrameLoadEnd, whose handler registers a script bridge named "courseJs" that routes page events
 * to the main window's handlers. strTag, set by ResetCEF, tells that handler which control to use.
 * Closing is cancelled until IsDisposed is set, so the close buttons only hide the window and
 * reactivate the main window.
 */
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace RalvaRia.SyreMex.Windows
{
	/// <summary>
	/// CEFCourseWindow.xaml 的交互逻辑
	/// </summary>
	public partial class CEFCourseWindow : Window
	{
		/// <summary>
		/// Each control is kept across ResetCEF calls so that switching tags reuses a page instead
		/// of rebuilding it; a null or disposed one is recreated.
		/// </summary>
		DSCEFControl m_coursecefcontrol = null;
		DSCEFControl m_coursecefcontrol1 = null;
		DSCEFControl m_coursecefcontrol2 = null;

		string m_courseId = "";

		/// <summary>
		/// Holds the tag from the latest ResetCEF call; the load-end handler reads it to choose
		/// which control gets the script bridge.
		/// </summary>
		public string strTag = "";

		/// <summary>
		/// While this is false, Window_Closing cancels every close request, so the window object
		/// stays alive and is only hidden.
		/// </summary>
		public bool IsDisposed = false;

		public CEFCourseWindow()
		{
			InitializeComponent();
			this.LocationChanged += Window_LocationChanged;
			this.Loaded += BroadWindow_Loaded;
			MaxInitial();
		}

		#region 窗体1初始化
		private void MaxInitial()
		{
			try
			{
				double w = 1200;
				double h = 720;

				// The working area is divided by the scale factor to get device-independent units;
				// for example, 1920 pixels at scale 1.5 gives 1280.
				double mw = SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
				double mh = SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
				double top = SystemInformation.WorkingArea.Top;
				double left = SystemInformation.WorkingArea.Left;
				// The default size of 1200x720 is clamped to the working area so that the
				// centering offsets below are never negative.
				if (mw < w)
					w = mw;
				if (mh < h)
					h = mh;
				MaxWidth = mw;
				MaxHeight = mh;
				// 调整位置
				double posX = (mw - w) / 2;
				double posY = (mh - h) / 2;
				Left = posX;
				Top = posY;
				Width = mw;
				// Height and MaxHeight stop 30 units short of the working area, and the browser
				// controls created later subtract another 30 from Height.
				Height = mh - 30;
				MaxHeight = mh - 30;

				WindowState = WindowState.Maximized;
				this.UpdateLayout();
			}
			catch (Exception ex)
			{
				InfoLog.write("窗体1初始化:MaxInitial():" + ex.Message, true);
			}
			// Layout is updated again outside the try so that it still runs when sizing throws.
			this.UpdateLayout();
		}

		private void BroadWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// The subscription is made on Loaded, so the window reacts to teaching-state changes
			// only after it has loaded.
			ManageWindows.m_staticmanagewindows.SchoolTeachingStateChangedHandler += M_staticmanagewindows_SchoolTeachingStateChangedHandler;
		}

		private void M_staticmanagewindows_SchoolTeachingStateChangedHandler(string targetMode)
		{
			// Only this one mode string hides the window; any other mode leaves its visibility
			// unchanged.
			if (targetMode == "DSFlashUserControl")
			{
				if (this.Visibility == Visibility.Visible)
				{
					this.Visibility = Visibility.Hidden;
				}
			}
		}
		#endregion

		/// <summary>
		/// Any tag other than "CoursePackage" or "CoursePackage1", including the empty default,
		/// selects the third page. Every path clears the container before adding, so at most one
		/// control is its child at a time.
		/// </summary>
		public void ResetCEF(string tag = "")
		{
			try
			{
				strTag = tag;
				if (tag.Equals("CoursePackage"))
				{
					m_titleblock.Text = "课程包";

					// The load-end handler is attached only when a control is created, so a reused
					// control is not subscribed twice.
					if (m_coursecefcontrol == null || m_coursecefcontrol.IsDispose() == true)
					{
						root_lesson.Children.Clear();
						m_coursecefcontrol = new DSCEFControl();
						m_coursecefcontrol.URL = StaticURL.strKCBURL;
						m_coursecefcontrol.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
						m_coursecefcontrol.Width = Width;
						// Size is copied from the window's current Width and Height at creation
						// and is not updated later by this class.
						m_coursecefcontrol.Height = Height - 30;
						m_coursecefcontrol.Visibility = Visibility.Visible;
						root_lesson.Children.Add(m_coursecefcontrol);
					}
					else
					{
						root_lesson.Children.Clear();
						m_coursecefcontrol.URL = StaticURL.strKCBURL;
						root_lesson.Children.Add(m_coursecefcontrol);
					}
				}
				else if (tag.Equals("CoursePackage1"))
				{
					m_titleblock.Text = "作业测试";

					if (m_coursecefcontrol1 == null || m_coursecefcontrol1.IsDispose() == true)
					{
						root_lesson.Children.Clear();
						m_coursecefcontrol1 = new DSCEFControl();
						m_coursecefcontrol1.URL = StaticURL.strWorkURL;
						m_coursecefcontrol1.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
						m_coursecefcontrol1.Width = Width;
						m_coursecefcontrol1.Height = Height - 30;
						m_coursecefcontrol1.Visibility = Visibility.Visible;
						root_lesson.Children.Add(m_coursecefcontrol1);
					}
					else
					{
						root_lesson.Children.Clear();
						m_coursecefcontrol1.URL = StaticURL.strWorkURL;
						root_lesson.Children.Add(m_coursecefcontrol1);
					}
				}
				else
				{
					m_titleblock.Text = "阶段评测";

					if (m_coursecefcontrol2 == null || m_coursecefcontrol2.IsDispose() == true)
					{
						root_lesson.Children.Clear();
						m_coursecefcontrol2 = new DSCEFControl();
						m_coursecefcontrol2.URL = StaticURL.strStageURL;
						m_coursecefcontrol2.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
						m_coursecefcontrol2.Width = Width;
						m_coursecefcontrol2.Height = Height - 30;
						m_coursecefcontrol2.Visibility = Visibility.Visible;
						root_lesson.Children.Add(m_coursecefcontrol2);
					}
					else
					{
						root_lesson.Children.Clear();
						m_coursecefcontrol2.URL = StaticURL.strStageURL;
						root_lesson.Children.Add(m_coursecefcontrol2);
					}

				}
			}
			catch (Exception ex)
			{
				InfoLog.write("窗体1:ResetCEF():" + ex.Message, true);
			}
		}

		/// <summary>
		/// Reloads each existing control from its own URL; the null-conditional calls skip controls
		/// that were never created.
		/// </summary>
		public void FlashAll()
		{
			m_coursecefcontrol?.LoadURL(StaticURL.strKCBURL);
			m_coursecefcontrol1?.LoadURL(StaticURL.strWorkURL);
			m_coursecefcontrol2?.LoadURL(StaticURL.strStageURL);
		}

		private void Cef_lesson_UCFrameLoadEnd()
		{
			try
			{
				try
				{
					// A new bridge object is built on every load end, so each page load gets fresh
					// event wiring to the main window's handlers.
					SZJSEvent szjs = new SZJSEvent();
					szjs.DownFileEvent += new SZJSEvent.dDownFile(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_DownFileEvent);
					szjs.ViewFileEvent += new SZJSEvent.dViewFile(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_ViewFileEvent);
					szjs.ExitLoginEvent += new SZJSEvent.dExitLogin(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_ExitLoginEvent);
					szjs.StartLessionFromIDEvent += new SZJSEvent.dStartLessionFromID(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_StartLessionFromIDEvent);

					szjs.GetSectionEvent += new SZJSEvent.dGetSection(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_GetSectionEvent);
					szjs.StartSectionTimeEvent += new SZJSEvent.dStartSectionTime(ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_StartSectionTimeEvent);

					// strTag holds the tag from the most recent ResetCEF, so the bridge goes to
					// the control that tag selected.
					if (strTag.Equals("CoursePackage"))
						m_coursecefcontrol?.RegJavascript("courseJs", szjs);
					else if (strTag.Equals("CoursePackage1"))
						m_coursecefcontrol1?.RegJavascript("courseJs", szjs);
					else
						m_coursecefcontrol2?.RegJavascript("courseJs", szjs);
				}
				catch (Exception ex)
				{
					InfoLog.write("ProjectClassWindow:Cef_lesson_UCFrameLoadEnd" + ex.Message, true);
				}

			}
			catch (Exception ex)
			{
				InfoLog.write("CEFCourseWindow:Cef_lesson_UCFrameLoadEnd" + ex.Message, true);

			}
		}

		public void HideWindow()
		{
			try
			{
				// Dispatcher.Invoke lets callers on other threads use this method; it blocks until
				// the window is hidden and the main window is activated.
				Dispatcher.Invoke(() =>
				{
					Hide();
					ManageWindows.m_staticmanagewindows.m_mainwindow.Activate();
				});
			}
			catch (Exception ex)
			{
				InfoLog.write("CEFCourseWindow:HideWindow:" + ex.Message, true);
			}
		}

		private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
		{
			HideWindow();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				if (!IsDisposed)
				{
					// Cancelling keeps this instance for later ResetCEF calls; the close buttons
					// reach HideWindow instead.
					e.Cancel = true;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("CEFCourseWindow:HideWindow:" + ex.Message, true);
			}
		}


		/// <summary>
		/// 下发上课已完成信息
		/// </summary>
		public void SendClassIsOver()
		{
			// Only the course package control receives this message; nothing is sent before that
			// control exists.
			if (m_coursecefcontrol != null)
			{
				m_coursecefcontrol.ExecuteJavascript("screenOfClassIsOver()");
			}
		}
		/// <summary>
		/// 下发关闭预览页面的消息
		/// </summary>
		public void SendClosePreviewWindow(string resourceid)
		{
			if (m_coursecefcontrol != null)
			{
				// Backslashes are escaped before quotes so the added quote escapes are not
				// doubled; for example, a'b\c becomes a\'b\\c inside the single-quoted argument.
				// Null becomes an empty string.
				string safeId = (resourceid ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
				m_coursecefcontrol.ExecuteJavascript("closeLayer('" + safeId + "')");
			}
		}

		private void Window_LocationChanged(object sender, EventArgs e)
		{
		}

		private void OnClick_Close(object sender, RoutedEventArgs e)
		{
			HideWindow();
		}

		private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
		{
			
		}

		private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Both popup widths follow visibility: 40 when the window is shown and 0 when it is
			// hidden.
			if ((bool)e.NewValue)
			{
				popup_qhyhtable.Width = 40;
				popup_qhyhtable1.Width = 40;
			}
			else
			{
				popup_qhyhtable.Width = 0;
				popup_qhyhtable1.Width = 0;
			}
		}
	}
}
