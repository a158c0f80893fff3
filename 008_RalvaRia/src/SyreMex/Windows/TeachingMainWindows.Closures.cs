/*
 * Nested helper classes of TeachingMainWindows, each holding the state and parameterless methods
 * that the window hands to dispatchers or runs later. SlideShowStart fills in the page counters
 * when a slideshow starts, allocates per-page stroke storage and queues a background reset.
 * LambdaCache keeps shared static delegates and stateless methods that show, hide or close windows
 * held by ManageWindows.m_staticmanagewindows and end the current class. The remaining classes
 * match stylus points, remove minimized-tool entries, open the pre-subject tool window and show
 * alerts. SysInfoData.m_currentclassid is read by ShowPptPageInfo and reset by the class-finishing
 * methods, which is what ties those paths together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Windows.Media;
using log4net;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;
using GColor = System.Drawing.Color;
using Point = System.Windows.Point;
using Color = System.Windows.Media.Color;
using RalvaRia.SyreMex.Windows.InteractionWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using RalvaRia.SyreMex.Windows.InteractionWindow.Question;
using NewScreenTool;
using RalvaRia.SyreMex.Tool.NetTools;
using Keyboard = System.Windows.Input.Keyboard;
using CefSharp;
using Clipboard = System.Windows.Forms.Clipboard;
using DataFormats = System.Windows.Forms.DataFormats;
using MessageBox = System.Windows.MessageBox;
using System.Net.Http.Headers;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Xml.Serialization;
using SolroTo;
using System.Drawing.Imaging;
using System.Timers;
using System.Windows.Input.StylusPlugIns;
using System.Net.Http;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Runtime.Serialization.Json;
namespace RalvaRia.SyreMex.Windows
{
	public partial class TeachingMainWindows : System.Windows.Window, System.Windows.Markup.IComponentConnector
	{
		private sealed partial class SlideShowStart
		{
			/// <summary>
			/// Runs when a slideshow starts, using currentpage and count on this object. It copies
			/// them into the owner's four page labels and page count, then replaces the stroke
			/// storage. Nothing is done while the class id equals the value returned by
			/// KX0HrYNeb(72002), the same value FinishCurrentClass and FinishClassWithoutId store.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowPptPageInfo()
			{
				try
				{
					if (RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(72002))
					{
						return;
					}
					this.owner.TeachCondition = RalvaRia.SyreMex.Data.TeachTypeEnum.PPT;
					this.owner.m_currentpage.Text = this.currentpage.ToString();
					this.owner.m_currentpage1.Text = this.currentpage.ToString();
					this.owner.m_totalpage.Text = this.count.ToString();
					this.owner.m_totalpage1.Text = this.count.ToString();
					// On the desktop the owner is switched back to its white-board state before
					// the page data is replaced.
					if (this.owner.IsDeskTop)
					{
						this.owner.ReturnWhiteCondition();
					}
					this.owner.m_PageCount = this.count;
					// One slot per page, each starting as null, so strokes from the previous show
					// are dropped. For example, a count of 12 gives 12 empty slots and a count of
					// 0 gives an empty array. A negative count throws OverflowException, which is
					// logged below after the labels have already been updated.
					this.owner.m_strokesarray = new System.Windows.Ink.StrokeCollection[this.count];
					// The delegate is created once and cached in clearBackgroundStart, so later
					// calls reuse it.
					// BeginInvoke queues ClearBackground on the window's dispatcher and returns
					// without waiting, so the background is cleared after this method ends.
					this.owner.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, this.clearBackgroundStart ?? (this.clearBackgroundStart = new System.Threading.ThreadStart(this.ClearBackground)));
				}
				catch (System.Exception e)
				{
					// Any failure is logged with message and stack trace and is not rethrown, so
					// the slideshow start continues without page data.
					RalvaRia.ObteRix.InfoLog.write(string.Concat(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(270822), e.Message, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(270854), e.StackTrace), true);
				}
			}

			/// <summary>
			/// Runs on the window's dispatcher thread, queued by ShowPptPageInfo. Alpha 0 makes the
			/// brush fully transparent. Because the brush is not null, WPF still hit-tests the
			/// grid.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ClearBackground()
			{
				try
				{
					this.owner.m_backgroundgrid.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, byte.MaxValue, byte.MaxValue, byte.MaxValue));
				}
				catch (System.Exception e)
				{
					RalvaRia.ObteRix.InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(270864) + e.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(20374) + e.StackTrace, true);
				}
			}
		}

		private sealed class StylusPointMatcher
		{
			/// <summary>
			/// Uses whole-number coordinates from System.Drawing, compared against the double
			/// coordinates of stylus points.
			/// </summary>
			public System.Drawing.Point point;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public StylusPointMatcher()
			{
				cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.C0GHeInzquKIt();
			}

			/// <summary>
			/// The match is a square box, not a circle, and both bounds are inclusive. With point
			/// (10,20), a stylus point (11.0,19.5) differs by 1.0 and 0.5 and matches, while
			/// (11.2,20) differs by 1.2 on X and does not.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal bool IsNear(System.Windows.Input.StylusPoint p)
			{
				return System.Math.Abs(p.X - this.point.X) <= 1.0 && System.Math.Abs(p.Y - this.point.Y) <= 1.0;
			}
		}

		/// <summary>
		/// Delegates stored in the static fields are built once and then reused, as
		/// CloseQuestionStatistics does with HideWaitWindowCallback. The instance methods read no
		/// instance fields, so the single Instance serves as the target for every delegate.
		/// </summary>
		[System.Serializable]
		private sealed class LambdaCache
		{
			public static readonly RalvaRia.SyreMex.Windows.TeachingMainWindows.LambdaCache Instance;

			public static System.Action CachedAction1;

			public static System.Threading.ThreadStart CachedThreadStart1;

			public static System.Action CachedAction2;

			public static System.Action CachedAction3;

			public static System.Action CachedAction4;

			public static System.Threading.ThreadStart HideWaitWindowCallback;

			public static System.Action CachedAction5;

			public static System.Threading.ThreadStart CachedThreadStart2;

			public static System.Action CachedAction6;

			public static System.Action CachedAction7;

			public static System.Action CachedAction8;

			public static System.Action CachedAction9;

			public static System.Action CachedAction10;

			public static System.Action CachedAction11;

			public static System.Action CachedAction12;

			public static System.Action CachedAction13;

			public static System.Action CachedAction14;

			public static System.Action CachedAction15;

			public static System.Action CachedAction16;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			static LambdaCache()
			{
				cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.C0GHeInzquKIt();
				// The static constructor runs before any static field is first touched, so
				// Instance is already set when a delegate bound to its methods is created.
				RalvaRia.SyreMex.Windows.TeachingMainWindows.LambdaCache.Instance = new RalvaRia.SyreMex.Windows.TeachingMainWindows.LambdaCache();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public LambdaCache()
			{
				cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.C0GHeInzquKIt();
			}

			/// <summary>
			/// Empty body; invoking it has no effect.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void EmptyAction1()
			{
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowClassStatistics()
			{
				if (RalvaRia.ObvoTor.SystemConfigInfo.s_bUseForm)
				{
					// The form path creates a new form on each call, owned by the main window
					// through SetFormOwer. DoEvents pumps pending messages so the form paints
					// before this returns.
					RalvaRia.SyreMex.Windows.ClassStatisticalForm classStatisticalForm = new RalvaRia.SyreMex.Windows.ClassStatisticalForm();
					classStatisticalForm.Show(RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.SetFormOwer(RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow));
					classStatisticalForm.BringToFront();
					classStatisticalForm.Refresh();
					classStatisticalForm.Activate();
					RalvaRia.ObteRix.DispatcherHelper.DoEvents();
					return;
				}
				// The WPF path reuses the one window held by ManageWindows and resets its browser
				// after showing it.
				RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_ClassStatisticalWindow.Show();
				RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_ClassStatisticalWindow.ResetCEF();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void FinishClassWithoutId()
			{
				// Ends the class with an empty id. The id is then reset, so ShowPptPageInfo
				// returns early until a new id is set.
				RalvaRia.SyreMex.Tool.NetTools.IcomNetTool.FinishClass("");
				RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(72002);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void DeleteSmartClassroom()
			{
				// Unlike the finishing methods, this leaves m_currentclassid unchanged.
				RalvaRia.SyreMex.Tool.NetTools.IcomNetTool.DelSmarterClassRoom(RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid.ToString());
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void FinishCurrentClass()
			{
				// The current id must be read and sent before it is overwritten on the next line.
				// Swapping the two steps would send the reset value instead.
				RalvaRia.SyreMex.Tool.NetTools.IcomNetTool.FinishClass(RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid.ToString());
				RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(72002);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void CloseQuestionStatistics()
			{
				// Failures here are discarded. If Close throws, the wait window is not hidden, but
				// the code after the try still runs.
				try
				{
					if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.handwritemanyQuestionStatic != null)
					{
						RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.handwritemanyQuestionStatic.Close();
					}
					// Invoke is synchronous, so this returns only after HideWaitWindow has run on
					// the test window's thread.
					RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.Dispatcher.Invoke(RalvaRia.SyreMex.Windows.TeachingMainWindows.LambdaCache.HideWaitWindowCallback ?? (RalvaRia.SyreMex.Windows.TeachingMainWindows.LambdaCache.HideWaitWindowCallback = new System.Threading.ThreadStart(RalvaRia.SyreMex.Windows.TeachingMainWindows.LambdaCache.Instance.HideWaitWindow)));
				}
				catch (System.Exception)
				{
				}
				// This window is hidden, not closed, and only while visible. Exceptions here are
				// outside the try and reach the caller.
				if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.manyQuestionStatic != null && RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.manyQuestionStatic.Visibility == System.Windows.Visibility.Visible)
				{
					RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classTestMainWindow.manyQuestionStatic.Hide();
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void HideWaitWindow()
			{
				RalvaRia.ObteRix.StaticFunctionHelper.HideWaitWindow();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowScreenshotWindow()
			{
				// Blocks the calling thread for 200 ms before the capture, so the bitmap reflects
				// the screen after that pause. On the UI thread this freezes the interface for the
				// same time.
				System.Threading.Thread.Sleep(200);
				try
				{
					// The bitmap is handed over before Show, so the window already has its data
					// when it appears.
					RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_shotcutscreenwindow.SetData(RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.GetCurrentScreenBitmap());
					RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_shotcutscreenwindow.Show();
				}
				catch (System.Exception e)
				{
					RalvaRia.ObteRix.InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(94934) + e.Message, true);
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowPaperPenAllAnswers()
			{
				RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Show();
			}

			/// <summary>
			/// Same body as ShowPaperPenAllAnswers: both show the one shared window and create
			/// nothing new.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowPaperPenAllAnswersAgain()
			{
				RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassAllAnsWindow.Show();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowPaperPenFirstAnswer()
			{
				RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.Show();
			}

			/// <summary>
			/// Same body as ShowPaperPenFirstAnswer, acting on the same shared window.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowPaperPenFirstAnswerAgain()
			{
				RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_paperPenFirstAnswerWindow.Show();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowPaperPenSubQuestion()
			{
				RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Show();
			}

			/// <summary>
			/// Same body as ShowPaperPenSubQuestion, acting on the same shared window.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowPaperPenSubQuestionAgain()
			{
				RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Show();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void HideAllWindowsCancelListen()
			{
				try
				{
					// Errors are logged with stack trace instead of propagating to the dispatcher.
					RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.HideAllWindow_CancelListen1();
				}
				catch (System.Exception e)
				{
					RalvaRia.ObteRix.InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(270928) + e.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(20374) + e.StackTrace, true);
				}
			}

			/// <summary>
			/// Empty body; invoking it has no effect.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void EmptyAction2()
			{
			}

			/// <summary>
			/// Empty body; invoking it has no effect.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void EmptyAction3()
			{
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void HideCourseForm()
			{
				if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_CourseForm != null)
				{
					// Setting Visible to false hides the form but keeps the instance, so it can be
					// shown again. A null form is skipped.
					RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_CourseForm.Visible = false;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowAlert()
			{
				// ShowDialog is modal and blocks until the alert closes. This alert is not stored
				// in m_alertwindow, unlike the one in ClassTestAlertScope.
				DsAlertWindow dsAlertWindow = new DsAlertWindow(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(7580), vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(270992), vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(7668));
				dsAlertWindow.ShowDialog();
			}
		}

		private sealed class MinToolItemRemover
		{
			public TeachingMainWindows owner;

			/// <summary>
			/// Entries whose m_minMizeEnum equals this value are removed.
			/// </summary>
			public RalvaRia.SyreMex.Data.MiniMizeWindowType miniMizeWindowType;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public MinToolItemRemover()
			{
				cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.C0GHeInzquKIt();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void RemoveMinToolItems()
			{
				try
				{
					// The loop walks backwards so each removal shifts only indices already
					// visited. With children [A,B,A] and A as the target, it removes index 2,
					// keeps B and then removes index 0, leaving [B]; every duplicate goes.
					for (int i = this.owner.m_MinToolStackPanel.Children.Count - 1; i >= 0; i--)
					{
						// A child that is not a MinToolItem throws InvalidCastException. That
						// stops the loop, leaves lower-index children untouched and is logged
						// below.
						if (this.miniMizeWindowType == ((RalvaRia.SyreMex.Windows.UserControls.MinToolItem)this.owner.m_MinToolStackPanel.Children[i]).m_minMizeEnum)
						{
							this.owner.m_MinToolStackPanel.Children.Remove(this.owner.m_MinToolStackPanel.Children[i]);
						}
					}
				}
				catch (System.Exception e)
				{
					RalvaRia.ObteRix.InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(271014) + e.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(20374) + e.StackTrace, true);
				}
			}
		}

		private sealed class PreSubjectToolLauncher
		{
			/// <summary>
			/// Matched by prefix below. A null value throws inside the try and is logged.
			/// </summary>
			public string type;

			public TeachingMainWindows owner;

			public string url_address;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public PreSubjectToolLauncher()
			{
				cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.C0GHeInzquKIt();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowPreSubjectToolWindow()
			{
				try
				{
					// Types starting with either prefix skip the window entirely, but focus is
					// still returned to the owner.
					if (!this.type.StartsWith(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(22968)) && !this.type.StartsWith(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(32354)))
					{
						if (this.owner.prestw == null)
						{
							// Created on first use and kept on the owner, so later calls reuse the
							// same window and only reload its URL.
							this.owner.prestw = new RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.PreSubjectToolWindow();
						}
						this.owner.prestw.strURL = this.url_address;
						this.owner.prestw.ResetCEF(this.url_address);
						this.owner.prestw.Show();
						this.owner.prestw.Activate();
						this.owner.prestw.UpdateLayout();
						// The window handle is read after Show and UpdateLayout and then passed to
						// SendMessageToOffice with the first argument.
						RalvaRia.PelleMex.DSPreLessonAssistant.PreLessonAssistantHandler.SendMessageToOffice(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(271078), this.owner.prestw.handle_prestw.ToString());
					}
					// Runs on both branches, so focus goes back to the owner window after the tool
					// window has been activated.
					RalvaRia.WindowsAPI.Win32APIS.SetFocus(this.owner.Handle);
				}
				catch (System.Exception e)
				{
					RalvaRia.ObteRix.InfoLog.write(string.Concat(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(271094), e.Message, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(476), e.StackTrace), true);
				}
			}
		}

		private sealed partial class ClassTestAlertScope
		{
			/// <summary>
			/// Supplies CurrntFun for the alert text; ClassTestLauncher reaches these fields
			/// through classTestScope.
			/// </summary>
			public TeachingMainWindows owner;

			public string classtestinfo;

			public bool isStartFromPad;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ClassTestAlertScope()
			{
				cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.C0GHeInzquKIt();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ShowFunctionInUseAlert()
			{
				// The message is a fixed string followed by the owner's CurrntFun.
				DsAlertWindow dsAlertWindow = new DsAlertWindow(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(7580), string.Concat(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(271186), this.owner.CurrntFun), vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(7668));
				// Stored in the shared field before ShowDialog, so the reference is already set
				// while the modal loop runs.
				RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlertWindow;
				dsAlertWindow.ShowDialog();
			}
		}

		private sealed partial class ClassTestLauncher
		{
			public string type;

			public string statisticalPage;

			public string showPageWithoutAns;

			public string testId;

			/// <summary>
			/// Links the launcher to the scope object holding owner, classtestinfo and
			/// isStartFromPad, so both see the same values.
			/// </summary>
			public RalvaRia.SyreMex.Windows.TeachingMainWindows.ClassTestAlertScope classTestScope;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ClassTestLauncher()
			{
				cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.C0GHeInzquKIt();
			}
		}
	}
}
