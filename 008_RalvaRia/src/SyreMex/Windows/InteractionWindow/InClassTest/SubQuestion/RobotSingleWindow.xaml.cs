/*
 * Shows one pen's handwriting in its own draggable window, in three modes picked by the Pic,
 * RealTime and PlayBack tabs. Live pen events from the RobotPen or PendoPen tool are filtered by
 * m_mac, mapped to canvas coordinates by compressPoint and drawn on m_canvas; a pen-up
 * (m_lastState of 0) makes the next point start a new stroke. The picture and real-time tabs
 * redraw the parent window's recorded point list for m_mac through Restore, the picture tab
 * stopping at m_SubmitPointSum. Playback runs a System.Threading.Timer whose DetectionDisk
 * callback advances the m_TimeGranules clock and calls PlayBackRestore, which draws each recorded
 * point that has come due and keeps a resume index in m_AlreadyPaintPoint; the back-off, forward,
 * reset and speed buttons change that clock, index and timer period. Closing removes the pen and
 * submit handlers that the constructor added.
 */
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using static RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass.PaperPenClassSubQuestionWindow;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
	/// <summary>
	/// RobotSingleWindow.xaml 的交互逻辑
	/// </summary>
	public partial class RobotSingleWindow : Window
	{
		/// <summary>
		/// Device coordinate extents used by compressPoint for RobotPen input: m_nDeviceW is the
		/// raw X range the rotation subtracts from, and both values feed the scale ratio.
		/// </summary>
		private int m_nDeviceW = 22600;

		private int m_nDeviceH = 16650;

		/// <summary>
		/// Pen address this window follows; pen events with another sMac are ignored, and it is the
		/// key into the parent window's m_keyValuePairs recordings and its m_sps submit totals.
		/// </summary>
		public string m_mac = "";

		/// <summary>
		/// Set once this pen's submission has been reported; StuPictrueItem_CubmitChangeInfoHandler
		/// ignores repeats while it is true, and the close icon returns to white instead of black
		/// on mouse leave.
		/// </summary>
		public bool m_submit;

		/// <summary>
		/// Last pen state seen by this window: 0 after a pen-up, so the next drawn point opens a
		/// new stroke instead of extending the last one.
		/// </summary>
		private int m_lastState;

		/// <summary>
		/// Shared brushes: default blue for normal controls, m_downcolor for the selected tab or
		/// speed and pressed buttons, gray for disabled playback buttons. Hover handlers compare
		/// Foreground to m_downcolor by reference, so the selected state must be set with this
		/// exact instance.
		/// </summary>
		private SolidColorBrush m_defaultcolor = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 49, 168, 250));

		private SolidColorBrush m_downcolor = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 1, 120, 224));

		private SolidColorBrush m_graycolor = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 229, 229, 229));

		private SolidColorBrush m_black = new SolidColorBrush(Colors.Black);

		/// <summary>
		/// Playback timer period in ms, set by the speed buttons: 200 (0.25X), 100 (0.5X), 50 (1.0X),
		/// 33 (1.5X), 25 (2.0X) or 17 (3.0X). The values 25 and 17 act as speed codes. For them the timer
		/// still fires every 50 ms, and each tick advances 2 or 3 granules instead of 1.
		/// </summary>
		private int m_timecycle = 50;

		/// <summary>
		/// Number of recorded points that make up the submission, copied from the parent's m_sps on
		/// submit; -1 until then. While live painting is off, Restore and PlayBackRestore stop
		/// drawing at this index.
		/// </summary>
		private int m_SubmitPointSum = -1;

		/// <summary>
		/// PendoPen device extents, used by compressPoint in place of m_nDeviceW and m_nDeviceH.
		/// </summary>
		private int m_nDeviceW2 = 31000;

		private int m_nDeviceH2 = 22500;

		private double m_windowtop;

		private double m_windowleft;

		private SolidColorBrush m_DeepBlue = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 1, 120, 234));

		private SolidColorBrush m_ShallowBlue = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 49, 168, 250));

		/// <summary>
		/// True in real-time mode, where pen events draw straight onto the canvas; cleared on
		/// submit and by the picture and playback tabs, which also makes Restore and
		/// PlayBackRestore honour m_SubmitPointSum.
		/// </summary>
		public bool m_AllowPaint = true;

		public List<PointInfo> m_LIST = new List<PointInfo>();

		/// <summary>
		/// Playback is running, so the speed buttons apply their new period to the timer at once
		/// instead of only storing it.
		/// </summary>
		private bool m_isPlayBackTurnOn;

		/// <summary>
		/// Playback clock; created stopped with -1 for due time and period, and started through
		/// Change. Its callback DetectionDisk runs on a thread-pool thread.
		/// </summary>
		private System.Threading.Timer m_HandWBPointtimer;

		/// <summary>
		/// When true, the next timer tick moves m_TimeGranules forward to the first recorded point,
		/// skipping the idle time before writing began.
		/// </summary>
		private bool m_isstart = true;

		/// <summary>
		/// Playback clock in the recording's TimeGranules units; points stamped at or below it are
		/// drawn.
		/// </summary>
		private int m_TimeGranules;

		/// <summary>
		/// Play/pause toggle state read by OnClick_PlayBackTurnBtn: true while playing.
		/// </summary>
		private bool m_isContinueDraw = true;

		/// <summary>
		/// One-shot flag from OnClick_BackOffBtn telling the next PlayBackRestore pass to resume
		/// from m_backoffstructs.
		/// </summary>
		private bool m_BackoffBtnBool;

		/// <summary>
		/// Set when playback reaches the submitted point count; the next play click then restarts
		/// from the beginning.
		/// </summary>
		private bool m_Isoverplayback;

		/// <summary>
		/// Index into the recorded list where the next PlayBackRestore pass resumes: the first
		/// point not yet due.
		/// </summary>
		public int m_AlreadyPaintPoint;

		/// <summary>
		/// Count of points PlayBackRestore has consumed, pen-up markers included; back-off
		/// subtracts from it and playback then resumes at this index.
		/// </summary>
		private int m_backoffstructs;

		public bool m_isclick;

		public int m_pointpoint;

		/// <summary>
		/// Lock objects: SingleWinobj1 is held by the back-off handler, SingleWinobj2 by
		/// PlayBackRestore.
		/// </summary>
		public object SingleWinobj1 = new object();

		public object SingleWinobj2 = new object();

		/// <summary>
		/// Screen cursor positions from Control.MousePosition used to drag the window; each move
		/// shifts the window by their difference and then stores the new position.
		/// </summary>
		private System.Drawing.Point m_tOldPoint;

		private System.Drawing.Point m_tNewPoint;

		/// <summary>
		/// True between mouse down and mouse up on the window, enabling the drag in
		/// Window_MouseMove.
		/// </summary>
		private bool m_AllowMove;

		/// <summary>
		/// Loads the icon, creates the playback timer stopped, subscribes to the active pen tool's
		/// point event and to submission changes, and selects the picture tab and 1.0X speed. Each
		/// handler is removed before it is added, so it runs once per event; an exception leaves
		/// the window partly set up and is not logged.
		/// </summary>
		public RobotSingleWindow()
		{
			InitializeComponent();
			try
			{
				base.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
				m_HandWBPointtimer = new System.Threading.Timer(DetectionDisk, null, -1, -1);
				if (StaticVariableEnum.m_PenType == PenType.RobotPen)
				{
					HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler -= EVENT_RobotPenInfoHandler;
					HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler += EVENT_RobotPenInfoHandler;
				}
				else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
				{
					HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler -= EVENT_PenDoInfoHandler;
					HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler += EVENT_PenDoInfoHandler;
				}
				// Initial view: the picture tab marked by its line and m_downcolor, and 1.0X
				// underlined, matching the default m_timecycle of 50.
				m_PicLine.Visibility = Visibility.Visible;
				m_RealTimeTextBlock.TextDecorations = null;
				m_RealTimeLine.Visibility = Visibility.Hidden;
				m_PlayBackTextBlock.TextDecorations = null;
				m_PlayBackLine.Visibility = Visibility.Hidden;
				m_PicTextBlock.Foreground = m_downcolor;
				m_RealTimeTextBlock.Foreground = m_black;
				m_PlayBackTextBlock.Foreground = m_black;
				m_1_0TextB.TextDecorations = TextDecorations.Underline;
				m_0_25TextB.TextDecorations = null;
				m_0_5TextB.TextDecorations = null;
				m_1_5TextB.TextDecorations = null;
				m_2_0TextB.TextDecorations = null;
				m_3_0TextB.TextDecorations = null;
				m_1_0TextB.Foreground = m_downcolor;
				m_0_25TextB.Foreground = m_black;
				m_0_5TextB.Foreground = m_black;
				m_1_5TextB.Foreground = m_black;
				m_2_0TextB.Foreground = m_black;
				m_3_0TextB.Foreground = m_black;
				StuPictrueItem.CubmitChangeInfoHandler -= StuPictrueItem_CubmitChangeInfoHandler;
				StuPictrueItem.CubmitChangeInfoHandler += StuPictrueItem_CubmitChangeInfoHandler;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Receives PendoPen points. An up of 0 or less is a pen-up from any pen and resets
		/// m_lastState; otherwise, only for this window's pen in real-time mode, the point is
		/// scaled and either opens a new stroke or is appended to the newest one, and up becomes
		/// the new m_lastState.
		/// </summary>
		private void EVENT_PenDoInfoHandler(string sMac, int ux, int uy, int up)
		{
			try
			{
				if (up <= 0)
				{
					m_lastState = 0;
				}
				else if (sMac == m_mac && m_AllowPaint)
				{
					System.Windows.Point pt = new System.Windows.Point(ux, uy);
					compressPoint(ref pt);
					if (m_lastState == 0)
					{
						AddNewStroke(pt);
					}
					else
					{
						// Dispatcher.Invoke runs the append on the thread that owns m_canvas, as
						// WPF requires for changing its strokes.
						m_canvas.Dispatcher.Invoke(delegate
						{
							int index = m_canvas.Strokes.Count;
							StylusPoint item = new StylusPoint(pt.X, pt.Y);
							m_canvas.Strokes[index - 1].StylusPoints.Add(item);
						});
					}
					m_lastState = up;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("触控笔笔迹信息接收:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Handles a submission report. For this window's pen, and only the first time, it stops
		/// live drawing, shows the three mode buttons unless playback is open, recolors the header,
		/// and copies the submitted point count and student name from the parent's m_sps; if
		/// several entries match, the last one wins.
		/// </summary>
		public void StuPictrueItem_CubmitChangeInfoHandler(string sMac, string stuname)
		{
			try
			{
				if (!(sMac == m_mac))
				{
					return;
				}
				if (m_submit)
				{
					return;
				}
				// m_submit is set before the other steps, so a repeated report is ignored even if
				// a later step throws.
				m_submit = true;
				m_AllowPaint = false;
				if (m_PlayBackGrid.Visibility == Visibility.Hidden)
				{
					m_ThreeBtnGrid.Visibility = Visibility.Visible;
				}
				m_labborder.Background = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 49, 168, 250));
				m_StuName.Foreground = new SolidColorBrush(Colors.White);
				m_pathclosebtn.Fill = new SolidColorBrush(Colors.White);
				// If no entry matches, m_SubmitPointSum keeps its current value, -1 at first, and
				// drawing is then not cut off at any index.
				foreach (SubmitPonitSum sp in ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_sps)
				{
					if (sp.Mac == m_mac)
					{
						m_SubmitPointSum = sp.p;
						m_StuName.Content = stuname;
					}
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("触控笔笔迹信息接:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Same effect as the submit handler but without the m_submit guard, so clicking the
		/// student's item reapplies the state and refreshes the point count every time.
		/// </summary>
		public void ClickStuPictrueItem(string sMac, string stuname)
		{
			try
			{
				if (!(sMac == m_mac))
				{
					return;
				}
				m_submit = true;
				m_AllowPaint = false;
				if (m_PlayBackGrid.Visibility == Visibility.Hidden)
				{
					m_ThreeBtnGrid.Visibility = Visibility.Visible;
				}
				m_labborder.Background = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 49, 168, 250));
				m_StuName.Foreground = new SolidColorBrush(Colors.White);
				m_pathclosebtn.Fill = new SolidColorBrush(Colors.White);
				foreach (SubmitPonitSum sp in ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_sps)
				{
					if (sp.Mac == m_mac)
					{
						m_SubmitPointSum = sp.p;
						m_StuName.Content = stuname;
					}
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("触控笔笔迹信息接:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Receives RobotPen points. As with PendoPen, an up of 0 or less marks pen-up; for this
		/// pen in real-time mode a point is drawn only when us is 17, while every accepted event
		/// stores us in m_lastState, so a nonzero us other than 17 still lets the next drawn point
		/// extend the last stroke.
		/// </summary>
		private void EVENT_RobotPenInfoHandler(string sMac, ushort us, ushort ux, ushort uy, ushort up)
		{
			try
			{
				if (up <= 0)
				{
					m_lastState = 0;
				}
				else if (sMac == m_mac && m_AllowPaint)
				{
					if (us == 17)
					{
						System.Windows.Point pt = new System.Windows.Point(ux, uy);
						compressPoint(ref pt);
						if (m_lastState == 0)
						{
							AddNewStroke(pt);
						}
						else
						{
							m_canvas.Dispatcher.Invoke(delegate
							{
								int index = m_canvas.Strokes.Count;
								StylusPoint item = new StylusPoint(pt.X, pt.Y);
								m_canvas.Strokes[index - 1].StylusPoints.Add(item);
							});
						}
					}
					m_lastState = us;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("触控笔笔迹信息接收:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Redraws a recorded point list in one pass. Points with us 0 are separators: they are not
		/// drawn, and the point after one starts a new stroke, as does index 0; other points are
		/// appended to the newest stroke. With live painting off and a known submit count the loop
		/// stops at index m_SubmitPointSum, so a count of 40 draws indices 0 to 39.
		/// </summary>
		public void Restore(List<PointInfo> list)
		{
			try
			{
				for (int index = 0; index < list.Count; index++)
				{
					if (!m_AllowPaint && m_SubmitPointSum == index)
					{
						break;
					}
					PointInfo ptinfo = list[index];
					if (ptinfo.us == 0)
					{
						continue;
					}
					compressPoint(ref ptinfo.pt);
					if (index == 0)
					{
						AddNewStroke(ptinfo.pt);
						continue;
					}
					if (list[index - 1].us == 0)
					{
						AddNewStroke(ptinfo.pt);
						continue;
					}
					m_canvas.Dispatcher.Invoke(delegate
					{
						int index2 = m_canvas.Strokes.Count;
						StylusPoint item = new StylusPoint(ptinfo.pt.X, ptinfo.pt.Y);
						m_canvas.Strokes[index2 - 1].StylusPoints.Add(item);
					});
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("触控笔笔迹信息接收:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Opens a new stroke holding one point, with a clone of the canvas default drawing
		/// attributes so later changes to the defaults leave strokes already drawn unchanged.
		/// </summary>
		private void AddNewStroke(System.Windows.Point point)
		{
			try
			{
				StylusPoint item = new StylusPoint(point.X, point.Y);
				StylusPointCollection spc = new StylusPointCollection();
				spc.Add(item);
				m_canvas.Dispatcher.Invoke(delegate
				{
					DrawingAttributes drawingAttributes = m_canvas.DefaultDrawingAttributes.Clone();
					Stroke stroke = new Stroke(spc, drawingAttributes);
					m_canvas.Strokes.Add(stroke);
				});
			}
			catch (Exception ex)
			{
				InfoLog.write("触控笔笔迹信息接收:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Maps raw pen coordinates to canvas coordinates in place; other pen types pass through
		/// unchanged. RobotPen points turn a quarter turn (new X is old Y, new Y is m_nDeviceW
		/// minus old X), then are divided by the smaller of 16650/600 = 27.75 and 22600/810 ≈
		/// 27.90, so 27.75, and Y shrinks a further 1 percent. Example: raw (11300, 8325) rotates
		/// to (8325, 11300) and maps to (300, ≈403.1).
		/// </summary>
		private void compressPoint(ref System.Windows.Point point)
		{
			try
			{
				if (StaticVariableEnum.m_PenType == PenType.RobotPen)
				{
					double x = point.Y;
					point.Y = (double)m_nDeviceW - point.X;
					point.X = x;
					double m_nCompressW = 0.0;
					double m_nCompressH = 0.0;
					double ratio = 0.0;
					Dispatcher.Invoke(delegate
					{
						m_nCompressW = (double)m_nDeviceH / 600.0;
						m_nCompressH = (double)m_nDeviceW / 810.0;
					});
					ratio = ((m_nCompressW > m_nCompressH) ? m_nCompressH : m_nCompressW);
					float dx = (float)(point.X / ratio);
					float dy = (float)(point.Y / ratio);
					point.X = dx;
					point.Y = (double)dy * 0.99;
				}
				else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
				{
					// PendoPen points keep their orientation; the ratio is the smaller of
					// 22500/600 = 37.5 and 31000/800 = 38.75, so 37.5, and X is widened by 7
					// percent. Example: raw (15500, 11250) maps to about (442.3, 300).
					double m_nCompressW = 0.0;
					double m_nCompressH = 0.0;
					double ratio = 0.0;
					Dispatcher.Invoke(delegate
					{
						m_nCompressW = (double)m_nDeviceH2 / 600.0;
						m_nCompressH = (double)m_nDeviceW2 / 800.0;
					});
					ratio = ((m_nCompressW > m_nCompressH) ? m_nCompressH : m_nCompressW);
					float dx2 = (float)(point.X / ratio);
					float dy2 = (float)(point.Y / ratio);
					point.X = (double)dx2 * 1.07;
					point.Y = dy2;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("系统手写板数据压缩:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Stops the playback timer and removes this window's pen and submit handlers, which hang
		/// on events reached through static members and would otherwise keep calling into the
		/// closed window.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			try
			{
				m_HandWBPointtimer.Dispose();
				if (StaticVariableEnum.m_PenType == PenType.RobotPen)
				{
					HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler -= EVENT_RobotPenInfoHandler;
				}
				else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
				{
					HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler -= EVENT_PenDoInfoHandler;
				}
				StuPictrueItem.CubmitChangeInfoHandler -= StuPictrueItem_CubmitChangeInfoHandler;
			}
			catch (Exception ex)
			{
				InfoLog.write("机械笔关闭:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Starts a window drag: records the screen cursor position and captures the mouse so move
		/// and up events keep arriving when the cursor leaves the window.
		/// </summary>
		private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			try
			{
				m_AllowMove = true;
				m_windowtop = base.Top;
				m_windowleft = base.Left;
				m_tOldPoint = System.Windows.Forms.Control.MousePosition;
				CaptureMouse();
			}
			catch (Exception ex)
			{
				InfoLog.write("机械笔箭头按下:" + ex.Message, true);
			}
		}

		/// <summary>
		/// While dragging with the left button held, moves the window by the cursor's change since
		/// the last event: from (500, 300) to (510, 296) adds 10 to Left and -4 to Top.
		/// </summary>
		private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			try
			{
				if (!m_AllowMove)
				{
					return;
				}
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					m_tNewPoint = System.Windows.Forms.Control.MousePosition;
					double dx = m_tNewPoint.X - m_tOldPoint.X;
					double dy = m_tNewPoint.Y - m_tOldPoint.Y;
					base.Top += dy;
					base.Left += dx;
					m_tOldPoint = m_tNewPoint;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("机械笔箭头移动:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Ends the drag and gives up the mouse capture taken in Window_MouseDown.
		/// </summary>
		private void Window_MouseUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				m_AllowMove = false;
				ReleaseMouseCapture();
			}
			catch (Exception ex)
			{
				InfoLog.write("机械笔箭头弹起:" + ex.Message, true);
			}
		}

		private void m_closebtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			try
			{
				m_pathclosebtn.Fill = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 239, 117, 138));
			}
			catch (Exception ex)
			{
				InfoLog.write("机械笔箭头鼠标移动至关闭箭头:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Restores the close icon to the color that suits the header: white once submitted, black
		/// before.
		/// </summary>
		private void m_closebtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			try
			{
				if (!m_submit)
				{
					m_pathclosebtn.Fill = new SolidColorBrush(Colors.Black);
				}
				else
				{
					m_pathclosebtn.Fill = new SolidColorBrush(Colors.White);
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("机械笔箭头鼠标移出关闭箭头:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Removes this window from the parent's list of open single windows, stops playback,
		/// zeroes its clock and index, closes the window and then forces a full garbage collection.
		/// </summary>
		private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
		{
			Dispatcher.Invoke(delegate
			{
				try
				{
					ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_RobotSinglewindowsList.Remove(this);
					m_HandWBPointtimer.Change(-1, -1);
					m_TimeGranules = 0;
					m_AlreadyPaintPoint = 0;
					Close();
					GC.SuppressFinalize(this);
					GC.Collect();
					GC.WaitForPendingFinalizers();
					GC.Collect();
				}
				catch (Exception ex)
				{
					InfoLog.write("关闭机械笔箭头单窗口:" + ex.Message, true);
				}
			});
		}

		/// <summary>
		/// Picture tab: stops any playback, turns live drawing off, clears the canvas and redraws
		/// the recording through Restore, which with m_AllowPaint false stops at the submitted
		/// point count. The recording is read only if the parent holds one for m_mac.
		/// </summary>
		private void OnClick_PicBtn(object sender, RoutedEventArgs e)
		{
			try
			{
				m_TimeGranules = 0;
				m_AlreadyPaintPoint = 0;
				m_HandWBPointtimer.Change(-1, -1);
				m_AllowPaint = false;
				if (m_PlayBackGrid.Visibility == Visibility.Visible)
				{
					m_isPlayBackTurnOn = false;
					m_PlayBackGrid.Visibility = Visibility.Hidden;
					m_StartCanvas.Visibility = Visibility.Hidden;
					m_StopCanvs.Visibility = Visibility.Visible;
				}
				m_PicTextBlock.Foreground = m_downcolor;
				m_RealTimeTextBlock.Foreground = m_black;
				m_PlayBackTextBlock.Foreground = m_black;
				m_PicLine.Visibility = Visibility.Visible;
				m_RealTimeTextBlock.TextDecorations = null;
				m_RealTimeLine.Visibility = Visibility.Hidden;
				m_PlayBackTextBlock.TextDecorations = null;
				m_PlayBackLine.Visibility = Visibility.Hidden;
				m_canvas.Strokes.Clear();
				if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs.ContainsKey(m_mac))
				{
					Restore(ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac]);
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("机械笔箭头点击图片按钮:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Real-time tab: like the picture tab but turns live drawing on, so Restore draws the
		/// whole recording and later pen events keep adding to it. The recording is indexed without
		/// a ContainsKey check; a missing key throws into the catch and is logged, leaving the
		/// canvas cleared.
		/// </summary>
		private void OnClick_RealTimeBtn(object sender, RoutedEventArgs e)
		{
			try
			{
				m_TimeGranules = 0;
				m_AlreadyPaintPoint = 0;
				m_HandWBPointtimer.Change(-1, -1);
				m_AllowPaint = true;
				if (m_PlayBackGrid.Visibility == Visibility.Visible)
				{
					m_isPlayBackTurnOn = false;
					m_PlayBackGrid.Visibility = Visibility.Hidden;
					m_StartCanvas.Visibility = Visibility.Hidden;
					m_StopCanvs.Visibility = Visibility.Visible;
				}
				m_PlayBackGrid.Visibility = Visibility.Hidden;
				m_PicTextBlock.Foreground = m_black;
				m_RealTimeTextBlock.Foreground = m_downcolor;
				m_PlayBackTextBlock.Foreground = m_black;
				m_PicTextBlock.TextDecorations = null;
				m_PicLine.Visibility = Visibility.Hidden;
				m_RealTimeLine.Visibility = Visibility.Visible;
				m_PlayBackTextBlock.TextDecorations = null;
				m_PlayBackLine.Visibility = Visibility.Hidden;
				m_canvas.Strokes.Clear();
				Restore(ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac]);
				// Resetting m_lastState makes the next live point open a new stroke rather than
				// join the last restored one.
				m_lastState = 0;
			}
			catch (Exception ex)
			{
				InfoLog.write("机械笔箭头点击实时按钮:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Playback tab: clears the canvas, resets the resume index, back-off count and end flag,
		/// sets m_isstart so the first tick jumps to the first recorded point, enables play, back
		/// and forward, and starts the timer at once. m_TimeGranules is not reset here; the picture
		/// and real-time tabs zero it.
		/// </summary>
		private void OnClick_PlayBackBtn(object sender, RoutedEventArgs e)
		{
			m_isPlayBackTurnOn = true;
			m_PlayBackGrid.Visibility = Visibility.Visible;
			m_HandWBPointtimer.Change(-1, -1);
			m_AlreadyPaintPoint = 0;
			m_backoffstructs = 0;
			m_Isoverplayback = false;
			m_isPlayBackTurnOn = true;
			m_isstart = true;
			m_PicTextBlock.Foreground = m_black;
			m_RealTimeTextBlock.Foreground = m_black;
			m_PlayBackTextBlock.Foreground = m_downcolor;
			m_PicTextBlock.TextDecorations = null;
			m_PicLine.Visibility = Visibility.Hidden;
			m_RealTimeTextBlock.TextDecorations = null;
			m_RealTimeLine.Visibility = Visibility.Hidden;
			m_PlayBackLine.Visibility = Visibility.Visible;
			m_AllowPaint = false;
			m_PlayBackTurnPath1.Fill = m_defaultcolor;
			m_PlayBackTurnPath3.Fill = m_defaultcolor;
			m_PlayBackTurnPath4.Fill = m_defaultcolor;
			m_PlayBackTurnBtn.IsEnabled = true;
			m_BackOffPath1.Stroke = m_defaultcolor;
			m_BackOffPath2.Foreground = m_defaultcolor;
			m_BackOffPath3.Stroke = m_defaultcolor;
			m_BackOffPath4.Stroke = m_defaultcolor;
			m_BackOffBtn.IsEnabled = true;
			m_ForwardPath1.Stroke = m_defaultcolor;
			m_ForwardPath2.Foreground = m_defaultcolor;
			m_ForwardPath3.Stroke = m_defaultcolor;
			m_ForwardPath4.Stroke = m_defaultcolor;
			m_ForwardBtn.IsEnabled = true;
			m_canvas.Strokes.Clear();
			if (m_timecycle == 17 || m_timecycle == 25)
			{
				m_HandWBPointtimer.Change(0, 50);
			}
			else
			{
				m_HandWBPointtimer.Change(0, m_timecycle);
			}
		}

		/// <summary>
		/// Timer callback on a thread-pool thread, so its work is sent to the UI thread. On the
		/// first tick after a start or reset it moves the clock to the TimeGranules of the first
		/// point later than the clock, for example from 0 to 120 if writing began at 120, so
		/// playback does not idle on a blank canvas. It then draws every point due at the clock and
		/// advances it by 1, or by 2 or 3 for the speed codes 25 and 17.
		/// </summary>
		private void DetectionDisk(object sender)
		{
			Dispatcher.Invoke(delegate
			{
				try
				{
					if (m_isstart)
					{
						for (int i = 0; i < ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac].Count; i++)
						{
							if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac][i].TimeGranules > m_TimeGranules)
							{
								m_TimeGranules = ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac][i].TimeGranules;
								break;
							}
						}
						m_isstart = false;
					}
					PlayBackRestore(ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac], m_TimeGranules);
					if (m_timecycle == 25)
					{
						m_TimeGranules += 2;
					}
					else if (m_timecycle == 17)
					{
						m_TimeGranules += 3;
					}
					else
					{
						m_TimeGranules++;
						Trace.WriteLine(m_TimeGranules + "n");
					}
				}
				catch (Exception ex)
				{
					InfoLog.write("机械笔箭头定时器:" + ex.Message + ex.StackTrace, true);
				}
			});
			Trace.WriteLine(m_TimeGranules.ToString());
		}

		/// <summary>
		/// Draws the points of list that have come due at time, starting from the resume index
		/// m_AlreadyPaintPoint, and stores the index of the first point not yet due for the next
		/// tick. Called from DetectionDisk already on the UI thread, where Dispatcher.Invoke runs
		/// the delegate directly.
		/// </summary>
		public void PlayBackRestore(List<PointInfo> list, int time)
		{
			Dispatcher.Invoke(delegate
			{
				lock (SingleWinobj2)
				{
					try
					{
						for (int i = m_AlreadyPaintPoint; i < list.Count; i++)
						{
							// Keeps the resume index within 0 to m_SubmitPointSum - 1; the
							// adjusted value is what later passes start from, while i for this
							// pass was taken from it at loop start.
							if (m_AlreadyPaintPoint < 0)
							{
								m_AlreadyPaintPoint = 0;
							}
							if (m_AlreadyPaintPoint >= m_SubmitPointSum)
							{
								do
								{
									m_AlreadyPaintPoint--;
								}
								while (m_AlreadyPaintPoint >= m_SubmitPointSum);
							}
							// After a back-off, jumps once to the rewound count m_backoffstructs,
							// clamped the same way; if that index is a pen-up marker, the pass
							// starts at the point before it.
							if (m_BackoffBtnBool)
							{
								if (m_backoffstructs < 0)
								{
									m_backoffstructs = 0;
								}
								if (m_backoffstructs >= m_SubmitPointSum)
								{
									do
									{
										m_backoffstructs--;
									}
									while (m_backoffstructs >= m_SubmitPointSum);
								}
								if (list[m_backoffstructs].us == 0)
								{
									i = m_backoffstructs - 1;
									m_BackoffBtnBool = false;
								}
								else
								{
									i = m_backoffstructs;
									m_BackoffBtnBool = false;
								}
							}
							// A point is due when its TimeGranules is at or below the clock; the
							// first point that is not due ends the pass.
							if (list[i].TimeGranules <= time)
							{
								if (!m_AllowPaint)
								{
									// With no submitted points nothing is replayed. Reaching index
									// m_SubmitPointSum - 1 ends playback before that point is
									// drawn: the play icon returns, back and forward are greyed,
									// the timer stops, clock and index reset, and m_Isoverplayback
									// makes the next play click restart.
									if (m_SubmitPointSum == 0)
									{
										break;
									}
									if (m_SubmitPointSum == i + 1)
									{
										m_Isoverplayback = true;
										m_StartCanvas.Visibility = Visibility.Visible;
										m_StopCanvs.Visibility = Visibility.Hidden;
										m_PlayBackTurnPath1.Fill = m_defaultcolor;
										m_PlayBackTurnPath3.Fill = m_defaultcolor;
										m_PlayBackTurnPath4.Fill = m_defaultcolor;
										m_PlayBackTurnBtn.IsEnabled = true;
										m_BackOffPath1.Stroke = m_graycolor;
										m_BackOffPath2.Foreground = m_graycolor;
										m_BackOffPath3.Stroke = m_graycolor;
										m_BackOffPath4.Stroke = m_graycolor;
										m_BackOffBtn.IsEnabled = false;
										m_ForwardPath1.Stroke = m_graycolor;
										m_ForwardPath2.Foreground = m_graycolor;
										m_ForwardPath3.Stroke = m_graycolor;
										m_ForwardPath4.Stroke = m_graycolor;
										m_ForwardBtn.IsEnabled = false;
										m_isPlayBackTurnOn = false;
										m_HandWBPointtimer.Change(-1, -1);
										m_TimeGranules = 0;
										m_AlreadyPaintPoint = 0;
										break;
									}
								}
								// Every consumed point is counted, markers included, so back-off
								// can rewind this count.
								m_backoffstructs++;
								PointInfo ptinfo = list[i];
								// Same stroke rule as Restore: index 0 or a point after a marker
								// opens a stroke, other points extend the newest one. When
								// m_lastState is 0, the appended point is also placed as the start
								// of a new stroke.
								if (ptinfo.us != 0)
								{
									compressPoint(ref ptinfo.pt);
									if (i == 0)
									{
										AddNewStroke(ptinfo.pt);
									}
									else if (list[i - 1].us == 0)
									{
										AddNewStroke(ptinfo.pt);
									}
									else
									{
										int index = m_canvas.Strokes.Count;
										StylusPoint item = new StylusPoint(ptinfo.pt.X, ptinfo.pt.Y);
										m_canvas.Strokes[index - 1].StylusPoints.Add(item);
										if (m_lastState == 0)
										{
											AddNewStroke(ptinfo.pt);
										}
									}
								}
							}
							else
							{
								// Saves the first point not yet due as the resume index for the
								// next tick.
								m_AlreadyPaintPoint = i;
								break;
							}
						}
					}
					catch (Exception ex)
					{
						InfoLog.write("视频回放笔迹信息接收:" + ex.Message + ex.StackTrace, true);
					}
				}
			});
		}

		/// <summary>
		/// Play/pause button. After playback has ended it restarts through OnClick_ResetBtn.
		/// Otherwise it toggles m_isContinueDraw: pausing stops the timer, shows the play icon and
		/// greys back and forward; resuming restarts the timer at the current speed without
		/// touching the clock or index, so drawing continues where it stopped.
		/// </summary>
		private void OnClick_PlayBackTurnBtn(object sender, RoutedEventArgs e)
		{
			if (m_Isoverplayback)
			{
				m_Isoverplayback = false;
				OnClick_ResetBtn(null, null);
				return;
			}
			m_lastState = 0;
			if (m_isContinueDraw)
			{
				m_isPlayBackTurnOn = false;
				m_isContinueDraw = false;
				m_HandWBPointtimer.Change(-1, -1);
				m_StartCanvas.Visibility = Visibility.Visible;
				m_StopCanvs.Visibility = Visibility.Hidden;
				m_BackOffPath1.Stroke = m_graycolor;
				m_BackOffPath2.Foreground = m_graycolor;
				m_BackOffPath3.Stroke = m_graycolor;
				m_BackOffPath4.Stroke = m_graycolor;
				m_BackOffBtn.IsEnabled = false;
				m_ForwardPath1.Stroke = m_graycolor;
				m_ForwardPath2.Foreground = m_graycolor;
				m_ForwardPath3.Stroke = m_graycolor;
				m_ForwardPath4.Stroke = m_graycolor;
				m_ForwardBtn.IsEnabled = false;
				return;
			}
			m_isPlayBackTurnOn = true;
			m_isContinueDraw = true;
			if (m_timecycle == 17 || m_timecycle == 25)
			{
				m_HandWBPointtimer.Change(0, 50);
			}
			else
			{
				m_HandWBPointtimer.Change(0, m_timecycle);
			}
			m_StartCanvas.Visibility = Visibility.Hidden;
			m_StopCanvs.Visibility = Visibility.Visible;
			m_BackOffPath1.Stroke = m_defaultcolor;
			m_BackOffPath2.Foreground = m_defaultcolor;
			m_BackOffPath3.Stroke = m_defaultcolor;
			m_BackOffPath4.Stroke = m_defaultcolor;
			m_BackOffBtn.IsEnabled = true;
			m_ForwardPath1.Stroke = m_defaultcolor;
			m_ForwardPath2.Foreground = m_defaultcolor;
			m_ForwardPath3.Stroke = m_defaultcolor;
			m_ForwardPath4.Stroke = m_defaultcolor;
			m_ForwardBtn.IsEnabled = true;
		}

		/// <summary>
		/// Rewinds playback by 200 granules. It stops the timer, counts how many points lie in the
		/// rewound span by walking back from the resume index, removes that many stylus points from
		/// the end of the canvas, lowers m_backoffstructs by the steps taken so the next pass
		/// resumes there, and restarts the timer. A rewind below time 0 becomes a full reset.
		/// </summary>
		private void OnClick_BackOffBtn(object sender, RoutedEventArgs e)
		{
			Dispatcher.Invoke(delegate
			{
				lock (SingleWinobj1)
				{
					try
					{
						m_HandWBPointtimer.Change(-1, -1);
						m_BackoffBtnBool = true;
						int removedPoints = 0;
						int stepBack = 0;
						int penUpCount = 0;
						// Example: at clock 350 the target is 150 and granules 350 down to 151 are
						// scanned; at clock 120 the target is negative and playback restarts.
						int targetTime = m_TimeGranules - 200;
						if (targetTime < 0)
						{
							m_Isoverplayback = false;
							OnClick_ResetBtn(null, null);
							return;
						}
						// For RobotPen, if the next pending point is later than the clock, the
						// clock first moves up to it, so the span is counted back from that point;
						// targetTime was taken before this move.
						if (StaticVariableEnum.m_PenType == PenType.RobotPen && ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac][m_AlreadyPaintPoint].TimeGranules > m_TimeGranules)
						{
							m_TimeGranules = ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac][m_AlreadyPaintPoint].TimeGranules;
						}
						// For each granule from the clock down to targetTime + 1, at most 15 steps
						// back from the resume index: markers are stepped over and counted apart,
						// points stamped with exactly that granule are counted as removed, points
						// above the clock are stepped over, and any other point below the clock
						// ends the inner loop so the next granule is tried. stepBack carries over
						// between granules and never passes the resume index.
						for (int i = m_TimeGranules; i > targetTime; i--)
						{
							for (int j = 0; j < 15; j++)
							{
								if (stepBack >= m_AlreadyPaintPoint)
								{
									break;
								}
								if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac][m_AlreadyPaintPoint - stepBack].us == 0)
								{
									stepBack++;
									penUpCount++;
								}
								else
								{
									if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac][m_AlreadyPaintPoint - stepBack].TimeGranules == i)
									{
										removedPoints++;
									}
									else if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.m_keyValuePairs[m_mac][m_AlreadyPaintPoint - stepBack].TimeGranules < m_TimeGranules)
									{
										break;
									}
									stepBack++;
								}
							}
						}
						// Markers are added to stepBack a second time, so each one rewinds the
						// count by two.
						stepBack += penUpCount;
						// The resume index goes to 0; the m_BackoffBtnBool jump in PlayBackRestore
						// then moves the pass to the rewound m_backoffstructs.
						m_AlreadyPaintPoint = 0;
						m_backoffstructs -= stepBack;
						// Removes removedPoints stylus points from the newest strokes backward. A
						// stroke no larger than the remainder is deleted whole, but the remainder
						// drops by its size less one; a larger stroke is trimmed from its end,
						// keeping at least one point. Example: 7 to remove, last stroke 5 points,
						// deleted leaving 3; next stroke 10 points, trimmed to 7.
						for (int k = m_canvas.Strokes.Count; k > 0; k--)
						{
							if (removedPoints - m_canvas.Strokes[k - 1].StylusPoints.Count >= 0)
							{
								removedPoints = removedPoints - m_canvas.Strokes[k - 1].StylusPoints.Count + 1;
								m_canvas.Strokes.RemoveAt(k - 1);
							}
							else if (removedPoints - m_canvas.Strokes[k - 1].StylusPoints.Count < 0)
							{
								for (int l = m_canvas.Strokes[k - 1].StylusPoints.Count; l > 0; l--)
								{
									if (m_canvas.Strokes[k - 1].StylusPoints.Count == 1)
									{
										break;
									}
									m_canvas.Strokes[k - 1].StylusPoints.RemoveAt(l - 1);
									removedPoints--;
									if (removedPoints == 0)
									{
										break;
									}
								}
							}
							if (removedPoints <= 0)
							{
								break;
							}
						}
						// The clock drops by 200 from its value after the RobotPen adjustment, so
						// a clock raised to 505 becomes 305.
						m_TimeGranules -= 200;
						if (m_timecycle == 17 || m_timecycle == 25)
						{
							m_HandWBPointtimer.Change(0, 50);
						}
						else
						{
							m_HandWBPointtimer.Change(0, m_timecycle);
						}
					}
					catch (Exception ex)
					{
						InfoLog.write("视频回放笔迹信息接收:" + ex.Message + ex.StackTrace, true);
					}
				}
			});
		}

		/// <summary>
		/// Skips ahead 200 granules by moving only the clock; the resume index is unchanged, so the
		/// next tick draws every point due up to the new time in one pass.
		/// </summary>
		private void OnClick_ForwardBtn(object sender, RoutedEventArgs e)
		{
			Dispatcher.Invoke(delegate
			{
				m_HandWBPointtimer.Change(-1, -1);
				m_TimeGranules += 200;
				if (m_timecycle == 17 || m_timecycle == 25)
				{
					m_HandWBPointtimer.Change(0, 50);
				}
				else
				{
					m_HandWBPointtimer.Change(0, m_timecycle);
				}
			});
		}

		/// <summary>
		/// Restarts playback from the beginning: clears the canvas, zeroes the clock, resume index
		/// and back-off count, sets m_isstart so the first tick jumps to the first point, marks
		/// playing, enables every control and starts the timer at the current speed. Play after the
		/// end and a back-off below time 0 both use it.
		/// </summary>
		private void OnClick_ResetBtn(object sender, RoutedEventArgs e)
		{
			m_AlreadyPaintPoint = 0;
			m_backoffstructs = 0;
			m_HandWBPointtimer.Change(-1, -1);
			m_Isoverplayback = false;
			m_isPlayBackTurnOn = true;
			m_isstart = true;
			m_isContinueDraw = true;
			m_StartCanvas.Visibility = Visibility.Hidden;
			m_StopCanvs.Visibility = Visibility.Visible;
			m_PlayBackTurnPath1.Fill = m_defaultcolor;
			m_PlayBackTurnPath3.Fill = m_defaultcolor;
			m_PlayBackTurnPath4.Fill = m_defaultcolor;
			m_PlayBackTurnBtn.IsEnabled = true;
			m_BackOffPath1.Stroke = m_defaultcolor;
			m_BackOffPath2.Foreground = m_defaultcolor;
			m_BackOffPath3.Stroke = m_defaultcolor;
			m_BackOffPath4.Stroke = m_defaultcolor;
			m_BackOffBtn.IsEnabled = true;
			m_ForwardPath1.Stroke = m_defaultcolor;
			m_ForwardPath2.Foreground = m_defaultcolor;
			m_ForwardPath3.Stroke = m_defaultcolor;
			m_ForwardPath4.Stroke = m_defaultcolor;
			m_ForwardBtn.IsEnabled = true;
			m_canvas.Strokes.Clear();
			m_TimeGranules = 0;
			m_AlreadyPaintPoint = 0;
			if (m_timecycle == 17 || m_timecycle == 25)
			{
				m_HandWBPointtimer.Change(0, 50);
			}
			else
			{
				m_HandWBPointtimer.Change(0, m_timecycle);
			}
		}

		private void M_PlayBackTurnBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		private void M_PlayBackTurnBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		private void M_PlayBackTurnBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
		}

		private void M_PlayBackTurnBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// The back-off icon takes the pressed color while held and returns to the default color on
		/// release or leave.
		/// </summary>
		private void M_BackOffBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			m_BackOffPath1.Stroke = m_downcolor;
			m_BackOffPath2.Foreground = m_downcolor;
			m_BackOffPath3.Stroke = m_downcolor;
			m_BackOffPath4.Stroke = m_downcolor;
		}

		private void M_BackOffBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		private void M_BackOffBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			m_BackOffPath1.Stroke = m_defaultcolor;
			m_BackOffPath2.Foreground = m_defaultcolor;
			m_BackOffPath3.Stroke = m_defaultcolor;
			m_BackOffPath4.Stroke = m_defaultcolor;
		}

		private void M_BackOffBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			m_BackOffPath1.Stroke = m_defaultcolor;
			m_BackOffPath2.Foreground = m_defaultcolor;
			m_BackOffPath3.Stroke = m_defaultcolor;
			m_BackOffPath4.Stroke = m_defaultcolor;
		}

		/// <summary>
		/// The forward icon takes the pressed color while held.
		/// </summary>
		private void M_ForwardBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			m_ForwardPath1.Stroke = m_downcolor;
			m_ForwardPath2.Foreground = m_downcolor;
			m_ForwardPath3.Stroke = m_downcolor;
			m_ForwardPath4.Stroke = m_downcolor;
		}

		private void M_ForwardBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		/// <summary>
		/// Resets the color only while enabled, so a greyed forward icon stays grey.
		/// </summary>
		private void M_ForwardBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (m_ForwardBtn.IsEnabled)
			{
				m_ForwardPath1.Stroke = m_defaultcolor;
				m_ForwardPath2.Foreground = m_defaultcolor;
				m_ForwardPath3.Stroke = m_defaultcolor;
				m_ForwardPath4.Stroke = m_defaultcolor;
			}
		}

		private void M_ForwardBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (m_ForwardBtn.IsEnabled)
			{
				m_ForwardPath1.Stroke = m_defaultcolor;
				m_ForwardPath2.Foreground = m_defaultcolor;
				m_ForwardPath3.Stroke = m_defaultcolor;
				m_ForwardPath4.Stroke = m_defaultcolor;
			}
		}

		/// <summary>
		/// Greys the forward icon when the button becomes disabled; the code that enables it sets
		/// the normal colors again.
		/// </summary>
		private void M_ForwardBtn_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!m_ForwardBtn.IsEnabled)
			{
				m_ForwardPath1.Stroke = m_graycolor;
				m_ForwardPath2.Foreground = m_graycolor;
				m_ForwardPath3.Stroke = m_graycolor;
				m_ForwardPath4.Stroke = m_graycolor;
			}
		}

		/// <summary>
		/// The reset icon takes the pressed color while held and returns to the default on release
		/// or leave.
		/// </summary>
		private void M_ResetBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			m_ResetPath1.Stroke = m_downcolor;
			m_ResetPath2.Foreground = m_downcolor;
		}

		private void M_ResetBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		private void M_ResetBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			m_ResetPath1.Stroke = m_defaultcolor;
			m_ResetPath2.Foreground = m_defaultcolor;
		}

		private void M_ResetBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			m_ResetPath1.Stroke = m_defaultcolor;
			m_ResetPath2.Foreground = m_defaultcolor;
		}

		private void M_canvas_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
		}

		private void M_canvas_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
		}

		private void M_canvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		private void M_canvas_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Tab press and hover colors: a tab whose text already uses the shared m_downcolor brush
		/// is the selected one and keeps it, decided by reference comparison.
		/// </summary>
		private void M_PicBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (m_PicTextBlock.Foreground != m_downcolor)
			{
				m_PicTextBlock.Foreground = m_downcolor;
			}
		}

		private void M_PicBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (m_PicTextBlock.Foreground != m_downcolor)
			{
				m_PicTextBlock.Foreground = m_defaultcolor;
			}
		}

		private void M_PicBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (m_PicTextBlock.Foreground != m_downcolor)
			{
				m_PicTextBlock.Foreground = m_defaultcolor;
			}
		}

		/// <summary>
		/// On leave, a tab goes back to black only if its underline line is hidden, meaning it is
		/// not the selected tab.
		/// </summary>
		private void M_PicBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (m_PicLine.Visibility == Visibility.Hidden)
			{
				m_PicTextBlock.Foreground = m_black;
			}
		}

		private void M_RealTimeBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (m_RealTimeTextBlock.Foreground != m_downcolor)
			{
				m_RealTimeTextBlock.Foreground = m_defaultcolor;
			}
		}

		private void M_RealTimeBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (m_RealTimeLine.Visibility == Visibility.Hidden)
			{
				m_RealTimeTextBlock.Foreground = m_black;
			}
		}

		private void M_RealTimeBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (m_RealTimeTextBlock.Foreground != m_downcolor)
			{
				m_RealTimeTextBlock.Foreground = m_downcolor;
			}
		}

		private void M_RealTimeBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (m_RealTimeTextBlock.Foreground != m_downcolor)
			{
				m_RealTimeTextBlock.Foreground = m_defaultcolor;
			}
		}

		private void M_PlayBackBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (m_PlayBackTextBlock.Foreground != m_downcolor)
			{
				m_PlayBackTextBlock.Foreground = m_defaultcolor;
			}
		}

		private void M_PlayBackBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (m_PlayBackLine.Visibility == Visibility.Hidden)
			{
				m_PlayBackTextBlock.Foreground = m_black;
			}
		}

		private void M_PlayBackBtn_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (m_PlayBackTextBlock.Foreground != m_downcolor)
			{
				m_PlayBackTextBlock.Foreground = m_downcolor;
			}
		}

		/// <summary>
		/// Unlike the other tabs, mouse-up turns a playback label in m_downcolor to the default
		/// blue.
		/// </summary>
		private void M_PlayBackBtn_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (m_PlayBackTextBlock.Foreground == m_downcolor)
			{
				m_PlayBackTextBlock.Foreground = m_defaultcolor;
			}
		}

		/// <summary>
		/// Speed buttons, identified by control name. Each stores its period code in m_timecycle
		/// and, while playback runs, restarts the timer with it at once; otherwise the code applies
		/// at the next start. It then marks the chosen speed with m_downcolor and an underline and
		/// clears the others.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			switch (((System.Windows.Controls.Button)sender).Name.ToString())
			{
			case "m_0_25Btn":
				if (m_isPlayBackTurnOn)
				{
					m_HandWBPointtimer.Change(0, 200);
					m_timecycle = 200;
				}
				else
				{
					m_timecycle = 200;
				}
				m_0_25TextB.Foreground = m_downcolor;
				m_0_5TextB.Foreground = m_black;
				m_1_0TextB.Foreground = m_black;
				m_1_5TextB.Foreground = m_black;
				m_2_0TextB.Foreground = m_black;
				m_3_0TextB.Foreground = m_black;
				m_0_25TextB.TextDecorations = TextDecorations.Underline;
				m_0_5TextB.TextDecorations = null;
				m_1_0TextB.TextDecorations = null;
				m_1_5TextB.TextDecorations = null;
				m_2_0TextB.TextDecorations = null;
				m_3_0TextB.TextDecorations = null;
				break;
			case "m_0_5Btn":
				if (m_isPlayBackTurnOn)
				{
					m_HandWBPointtimer.Change(0, 100);
					m_timecycle = 100;
				}
				else
				{
					m_timecycle = 100;
				}
				m_0_25TextB.Foreground = m_black;
				m_0_5TextB.Foreground = m_downcolor;
				m_1_0TextB.Foreground = m_black;
				m_1_5TextB.Foreground = m_black;
				m_2_0TextB.Foreground = m_black;
				m_3_0TextB.Foreground = m_black;
				m_0_25TextB.TextDecorations = null;
				m_0_5TextB.TextDecorations = TextDecorations.Underline;
				m_1_0TextB.TextDecorations = null;
				m_1_5TextB.TextDecorations = null;
				m_2_0TextB.TextDecorations = null;
				m_3_0TextB.TextDecorations = null;
				break;
			case "m_1_0Btn":
				if (m_isPlayBackTurnOn)
				{
					m_HandWBPointtimer.Change(0, 50);
					m_timecycle = 50;
				}
				else
				{
					m_timecycle = 50;
				}
				m_0_25TextB.Foreground = m_black;
				m_0_5TextB.Foreground = m_black;
				m_1_0TextB.Foreground = m_downcolor;
				m_1_5TextB.Foreground = m_black;
				m_2_0TextB.Foreground = m_black;
				m_3_0TextB.Foreground = m_black;
				m_0_25TextB.TextDecorations = null;
				m_0_5TextB.TextDecorations = null;
				m_1_0TextB.TextDecorations = TextDecorations.Underline;
				m_1_5TextB.TextDecorations = null;
				m_2_0TextB.TextDecorations = null;
				m_3_0TextB.TextDecorations = null;
				break;
			case "m_1_5Btn":
				if (m_isPlayBackTurnOn)
				{
					// While playing, 1.5X applies a 38 ms period, but m_timecycle holds 33, the
					// period used whenever the timer is later restarted.
					m_HandWBPointtimer.Change(0, 38);
					m_timecycle = 33;
				}
				else
				{
					m_timecycle = 33;
				}
				m_0_25TextB.Foreground = m_black;
				m_0_5TextB.Foreground = m_black;
				m_1_0TextB.Foreground = m_black;
				m_1_5TextB.Foreground = m_downcolor;
				m_2_0TextB.Foreground = m_black;
				m_3_0TextB.Foreground = m_black;
				m_0_25TextB.TextDecorations = null;
				m_0_5TextB.TextDecorations = null;
				m_1_0TextB.TextDecorations = null;
				m_1_5TextB.TextDecorations = TextDecorations.Underline;
				m_2_0TextB.TextDecorations = null;
				m_3_0TextB.TextDecorations = null;
				break;
			case "m_2_0Btn":
				if (m_isPlayBackTurnOn)
				{
					m_HandWBPointtimer.Change(0, 50);
					m_timecycle = 25;
				}
				else
				{
					m_timecycle = 25;
				}
				m_0_25TextB.Foreground = m_black;
				m_0_5TextB.Foreground = m_black;
				m_1_0TextB.Foreground = m_black;
				m_1_5TextB.Foreground = m_black;
				m_2_0TextB.Foreground = m_downcolor;
				m_3_0TextB.Foreground = m_black;
				m_0_25TextB.TextDecorations = null;
				m_0_5TextB.TextDecorations = null;
				m_1_0TextB.TextDecorations = null;
				m_1_5TextB.TextDecorations = null;
				m_2_0TextB.TextDecorations = TextDecorations.Underline;
				m_3_0TextB.TextDecorations = null;
				break;
			case "m_3_0Btn":
				if (m_isPlayBackTurnOn)
				{
					m_HandWBPointtimer.Change(0, 50);
					m_timecycle = 17;
				}
				else
				{
					m_timecycle = 17;
				}
				m_0_25TextB.Foreground = m_black;
				m_0_5TextB.Foreground = m_black;
				m_1_0TextB.Foreground = m_black;
				m_1_5TextB.Foreground = m_black;
				m_2_0TextB.Foreground = m_black;
				m_3_0TextB.Foreground = m_downcolor;
				m_0_25TextB.TextDecorations = null;
				m_0_5TextB.TextDecorations = null;
				m_1_0TextB.TextDecorations = null;
				m_1_5TextB.TextDecorations = null;
				m_2_0TextB.TextDecorations = null;
				m_3_0TextB.TextDecorations = TextDecorations.Underline;
				break;
			}
		}

		/// <summary>
		/// Hover turns an unselected speed label default blue; the selected one keeps m_downcolor.
		/// </summary>
		private void Button_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			switch (((System.Windows.Controls.Button)sender).Name.ToString())
			{
			case "m_0_25Btn":
				if (m_0_25TextB.Foreground != m_downcolor)
				{
					m_0_25TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_0_5Btn":
				if (m_0_5TextB.Foreground != m_downcolor)
				{
					m_0_5TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_1_0Btn":
				if (m_1_0TextB.Foreground != m_downcolor)
				{
					m_1_0TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_1_5Btn":
				if (m_1_5TextB.Foreground != m_downcolor)
				{
					m_1_5TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_2_0Btn":
				if (m_2_0TextB.Foreground != m_downcolor)
				{
					m_2_0TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_3_0Btn":
				if (m_3_0TextB.Foreground != m_downcolor)
				{
					m_3_0TextB.Foreground = m_defaultcolor;
				}
				break;
			}
		}

		/// <summary>
		/// On leave, a label without an underline, meaning not the selected speed, goes back to
		/// black.
		/// </summary>
		private void Button_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			switch (((System.Windows.Controls.Button)sender).Name.ToString())
			{
			case "m_0_25Btn":
				if (m_0_25TextB.TextDecorations == null)
				{
					m_0_25TextB.Foreground = m_black;
				}
				break;
			case "m_0_5Btn":
				if (m_0_5TextB.TextDecorations == null)
				{
					m_0_5TextB.Foreground = m_black;
				}
				break;
			case "m_1_0Btn":
				if (m_1_0TextB.TextDecorations == null)
				{
					m_1_0TextB.Foreground = m_black;
				}
				break;
			case "m_1_5Btn":
				if (m_1_5TextB.TextDecorations == null)
				{
					m_1_5TextB.Foreground = m_black;
				}
				break;
			case "m_2_0Btn":
				if (m_2_0TextB.TextDecorations == null)
				{
					m_2_0TextB.Foreground = m_black;
				}
				break;
			case "m_3_0Btn":
				if (m_3_0TextB.TextDecorations == null)
				{
					m_3_0TextB.Foreground = m_black;
				}
				break;
			}
		}

		/// <summary>
		/// Press turns the speed label to m_downcolor until release or the click handler settles
		/// the selection.
		/// </summary>
		private void Button_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			switch (((System.Windows.Controls.Button)sender).Name.ToString())
			{
			case "m_0_25Btn":
				if (m_0_25TextB.Foreground != m_downcolor)
				{
					m_0_25TextB.Foreground = m_downcolor;
				}
				break;
			case "m_0_5Btn":
				if (m_0_5TextB.Foreground != m_downcolor)
				{
					m_0_5TextB.Foreground = m_downcolor;
				}
				break;
			case "m_1_0Btn":
				if (m_1_0TextB.Foreground != m_downcolor)
				{
					m_1_0TextB.Foreground = m_downcolor;
				}
				break;
			case "m_1_5Btn":
				if (m_1_5TextB.Foreground != m_downcolor)
				{
					m_1_5TextB.Foreground = m_downcolor;
				}
				break;
			case "m_2_0Btn":
				if (m_2_0TextB.Foreground != m_downcolor)
				{
					m_2_0TextB.Foreground = m_downcolor;
				}
				break;
			case "m_3_0Btn":
				if (m_3_0TextB.Foreground != m_downcolor)
				{
					m_3_0TextB.Foreground = m_downcolor;
				}
				break;
			}
		}

		/// <summary>
		/// Release turns a label default blue unless it already uses m_downcolor.
		/// </summary>
		private void Button_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			switch (((System.Windows.Controls.Button)sender).Name.ToString())
			{
			case "m_0_25Btn":
				if (m_0_25TextB.Foreground != m_downcolor)
				{
					m_0_25TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_0_5Btn":
				if (m_0_5TextB.Foreground != m_downcolor)
				{
					m_0_5TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_1_0Btn":
				if (m_1_0TextB.Foreground != m_downcolor)
				{
					m_1_0TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_1_5Btn":
				if (m_1_5TextB.Foreground != m_downcolor)
				{
					m_1_5TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_2_0Btn":
				if (m_2_0TextB.Foreground != m_downcolor)
				{
					m_2_0TextB.Foreground = m_defaultcolor;
				}
				break;
			case "m_3_0Btn":
				if (m_3_0TextB.Foreground != m_downcolor)
				{
					m_3_0TextB.Foreground = m_defaultcolor;
				}
				break;
			}
		}
	}
}
