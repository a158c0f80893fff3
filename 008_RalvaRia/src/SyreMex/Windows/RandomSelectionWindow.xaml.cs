/*
 * Runs a random pick window with three modes, stored in m_type: 1 draws students, 2 draws one
 * group, and 3 shows one tile per group. Setting m_type rebuilds Panel_Container and shows only
 * that mode's selectors. A first click of the start button locks the selectors, starts a 100 ms
 * timer that flashes random names and loops a sound. A second click stops the draw, fills the
 * panel with the result, plays a second sound and records the result through
 * DataStatisticsController. m_isTaking holds the running state and is reset by the close and hide
 * paths. The praise, warn and comment handlers read the selected tiles and pass their login names
 * to the appraise window that ManageWindows holds.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.CalteLio.Tools.NetTools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows
{
	public partial class RandomSelectionWindow : Window
	{
		/// <summary>
		/// Raised only in mode 3 when a draw starts, with the current range index (0 for the whole
		/// class, 1 for online students).
		/// </summary>
		public delegate void StartRandomEvent(int rangetype);

		/// <summary>
		/// Raised only in mode 3 when a draw stops, before the group tiles are read for the
		/// students they picked.
		/// </summary>
		public delegate void StopRandomEvent();

		/// <summary>
		/// Interval of 100 ms. It is enabled only while m_isTaking is true. Elapsed fires on a
		/// thread-pool thread, so RandomStu sends every UI write through the dispatcher.
		/// </summary>
		private Timer m_randomTimer = new Timer(100.0);

		/// <summary>
		/// Fill for the close button while the mouse is over it; m_white restores it when the mouse
		/// leaves.
		/// </summary>
		private SolidColorBrush m_red = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 239, 117, 138));

		private SolidColorBrush m_white = new SolidColorBrush(Colors.White);

		/// <summary>
		/// m_play1 loops during a draw through M_play1_MediaEnded; m_play2 plays once when a draw
		/// stops.
		/// </summary>
		private MediaPlayer m_play1 = new MediaPlayer();

		private MediaPlayer m_play2 = new MediaPlayer();

		/// <summary>
		/// Backing field for m_type. It starts at 1, which matches cb_Mode index 0 after
		/// ModeChangeEvent adds one.
		/// </summary>
		private int _type = 1;

		/// <summary>
		/// True between a start click and a stop click. It chooses the branch in
		/// StartORStopRandomSelection and decides whether m_play1 restarts when it ends.
		/// </summary>
		public bool m_isTaking;

		/// <summary>
		/// ModeChangeEvent turns index i into mode i + 1, so this order must stay in step with
		/// modes 1, 2 and 3.
		/// </summary>
		public List<string> m_SelectModeList = new List<string> { "点名模式", "分组模式", "小组模式" };

		/// <summary>
		/// The selected index is stored as m_RangeType: 0 picks from the whole class list, 1 from
		/// the online list.
		/// </summary>
		public List<string> m_SelectRangeList = new List<string> { "全部", "在线" };

		/// <summary>
		/// NumChangeEvent parses the numeric entries; the text entries take the size of the
		/// student list they name.
		/// </summary>
		public List<string> m_SelectNumList = new List<string> { "1", "5", "10", "15", "20", "25", "30", "全部", "在线", "所有人" };

		/// <summary>
		/// The system group list minus any entry whose GroupID is "-1". It is refilled each time
		/// m_type is set to 2 or 3 and left as it is for mode 1.
		/// </summary>
		public List<GroupInfo> m_mygrouplist = new List<GroupInfo>();

		/// <summary>
		/// How many students a mode 1 draw picks; NumChangeEvent writes it.
		/// </summary>
		private int m_SelectNum = 1;

		/// <summary>
		/// Index from cb_Range, written by RangeChangeEvent.
		/// </summary>
		private int m_RangeType;

		/// <summary>
		/// Set while Alt is held, so Window_PreviewKeyDown can swallow an F4 pressed together with
		/// it.
		/// </summary>
		private bool AltDown;

		public event RandomSelectionWindow.StartRandomEvent StartRandomEventHandler;

		public event RandomSelectionWindow.StopRandomEvent StopRandomEventHandler;

		/// <summary>
		/// Setting this property switches modes: it stores the value, then rebuilds the UI for that
		/// mode on the dispatcher thread.
		/// </summary>
		public int m_type
		{
			get
			{
				return _type;
			}
			set
			{
				try
				{
					_type = value;
					// Invoke is synchronous, so when the setter returns the panel and selectors
					// already show the new mode. Errors inside the delegate propagate to the catch
					// below and are logged.
					this.Dispatcher.Invoke((System.Action)delegate
					{
						// Every mode change drops the tiles of the previous result.
						Panel_Container.Children.Clear();
						if (_type != 1)
						{
							m_mygrouplist.Clear();
							foreach (GroupInfo groupInfo in SysInfoData.m_staticsysinfodata.m_grouplist)
							{
								if (groupInfo.GroupID != "-1")
								{
									m_mygrouplist.Add(groupInfo);
								}
							}
						}
						if (_type == 1)
						{
							txt_Range.Visibility = System.Windows.Visibility.Visible;
							cb_Range.Visibility = System.Windows.Visibility.Visible;
							txt_Mode.Visibility = System.Windows.Visibility.Visible;
							cb_Mode.Visibility = System.Windows.Visibility.Visible;
							txt_Num.Visibility = System.Windows.Visibility.Visible;
							cb_Num.Visibility = System.Windows.Visibility.Visible;
							Txt_Title.Text = "点名模式";
						}
						else if (_type == 2)
						{
							txt_Range.Visibility = System.Windows.Visibility.Hidden;
							cb_Range.Visibility = System.Windows.Visibility.Hidden;
							txt_Mode.Visibility = System.Windows.Visibility.Visible;
							cb_Mode.Visibility = System.Windows.Visibility.Visible;
							txt_Num.Visibility = System.Windows.Visibility.Hidden;
							cb_Num.Visibility = System.Windows.Visibility.Hidden;
							Txt_Title.Text = "分组模式";
						}
						else if (_type == 3)
						{
							txt_Range.Visibility = System.Windows.Visibility.Visible;
							cb_Range.Visibility = System.Windows.Visibility.Visible;
							txt_Mode.Visibility = System.Windows.Visibility.Visible;
							cb_Mode.Visibility = System.Windows.Visibility.Visible;
							txt_Num.Visibility = System.Windows.Visibility.Hidden;
							cb_Num.Visibility = System.Windows.Visibility.Hidden;
							Txt_Title.Text = "小组模式";
							// Mode 3 shows per-group tiles instead of the central name block. The
							// tiles are built here, so a mode 3 draw works on these same tiles and
							// adds none.
							m_PersonNameBlock.Visibility = System.Windows.Visibility.Hidden;
							foreach (GroupInfo groupInfo2 in m_mygrouplist)
							{
								RandomSelectGroupItem randomSelectGroupItem = new RandomSelectGroupItem();
								randomSelectGroupItem.SetParent(this, groupInfo2);
								randomSelectGroupItem.IsShowPhoto = false;
								Panel_Container.Children.Add(randomSelectGroupItem);
							}
						}
					});
				}
				catch (System.Exception ex)
				{
					InfoLog.write("[RandomSelectionWindow:SetMode]" + ex.Message + "\n" + ex.StackTrace);
				}
			}
		}

		public RandomSelectionWindow()
		{
			// InitializeComponent must run first, because the steps below use named controls from
			// the XAML.
			InitializeComponent();
			try
			{
				// A missing or bad icon is silently ignored.
				base.Icon = new BitmapImage(new System.Uri(StaticFunctionHelper.s_Teaching_ICon));
			}
			catch (System.Exception)
			{
			}
			try
			{
				// Removing the handler before adding it keeps exactly one RandomStu subscription.
				m_randomTimer.Elapsed -= RandomStu;
				m_randomTimer.Elapsed += RandomStu;
			}
			catch (System.Exception ex)
			{
				InfoLog.write("[RandomSelectionWindow:RandomSelectionWindow]" + ex.Message);
			}
			m_play1.Open(new System.Uri("Media/dianming.wav", UriKind.Relative));
			// Replaying from M_play1_MediaEnded keeps the draw sound looping while a draw runs.
			m_play1.MediaEnded += M_play1_MediaEnded;
			m_play2.Open(new System.Uri("Media/dianming_ok.wav", UriKind.Relative));
			cb_Range.ItemsSource = m_SelectRangeList;
			cb_Mode.ItemsSource = m_SelectModeList;
			cb_Num.ItemsSource = m_SelectNumList;
			// These defaults match the field starting values: cb_Mode index 0 is mode 1 and cb_Num
			// index 0 is "1", the same as m_type 1 and m_SelectNum 1.
			cb_Range.SelectedIndex = 0;
			cb_Mode.SelectedIndex = 0;
			cb_Num.SelectedIndex = 0;
		}

		public void SetData()
		{
			// Offline forces student draws and hides the mode selector. Online shows the selector
			// again and leaves the current mode unchanged.
			if (SystemConfigInfo.s_IsOffline)
			{
				m_type = 1;
				cb_Mode.Visibility = System.Windows.Visibility.Hidden;
				txt_Mode.Visibility = System.Windows.Visibility.Hidden;
			}
			else
			{
				cb_Mode.Visibility = System.Windows.Visibility.Visible;
				txt_Mode.Visibility = System.Windows.Visibility.Visible;
			}
		}

		private void M_play1_MediaEnded(object sender, System.EventArgs e)
		{
			// The sound loops only while a draw runs; after a stop it ends and stays silent.
			if (m_isTaking)
			{
				m_play1.Position = new System.TimeSpan(0L);
				m_play1.Play();
			}
		}

		/// <summary>
		/// 随堂点名关闭按键
		/// </summary>
		public void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
		{
			try
			{
				// Stops the timer first, so no further name flashes are queued while the window
				// resets.
				m_randomTimer.Enabled = false;
				m_startORStopImage.Source = new BitmapImage(new System.Uri("/Resource/StartRandom.png", UriKind.Relative));
				m_PersonNameBlock.Visibility = System.Windows.Visibility.Hidden;
				m_play1.Pause();
				m_play1.Position = new System.TimeSpan(0L);
				m_play2.Pause();
				m_play2.Position = new System.TimeSpan(0L);
				m_PersonNameBlock.Text = "";
				// The window goes back to the first mode entry and to the idle state, so the next
				// opening starts fresh. HideWindow repeats these resets without the MQTT message.
				cb_Mode.SelectedIndex = 0;
				m_isTaking = false;
				cb_Range.IsEnabled = true;
				cb_Mode.IsEnabled = true;
				cb_Num.IsEnabled = true;
				Panel_Appraise.Visibility = System.Windows.Visibility.Hidden;
				Panel_Appraise1.Visibility = System.Windows.Visibility.Hidden;
				ClearGroupItemText();
				Panel_Container.Children.Clear();
				// Tells the MQTT side that the random window closed; HideWindow does not send
				// this.
				MQTTTool.m_staticmqtttool.SendCloseRandomMsg();
				this.InvalidateMeasure();
				this.UpdateLayout();
				GC.Collect();
				DispatcherHelper.DoEvents();
				DispatcherHelper.DoEvents1();
				DispatcherHelper.DoEvents2();
				GC.Collect();
				this.Dispatcher.Invoke((System.Action)delegate
				{
					this.Hide();
				});
			}
			catch (System.Exception ex)
			{
				InfoLog.write("随机点名-X 关闭按钮点击事件错误：" + ex.Message);
			}
		}

		/// <summary>
		/// 随堂点名按钮响应事件
		/// </summary>
		private void m_closebtn_MouseEnter(object sender, MouseEventArgs e)
		{
			try
			{
				// m_red is a single brush shared between enter events.
				m_pathclosebtn.Fill = m_red;
			}
			catch (System.Exception ex)
			{
				InfoLog.write("鼠标进入关闭按钮上的响应事件错误:" + ex.Message);
			}
		}

		/// <summary>
		/// 随堂点名按钮取消响应事件
		/// </summary>
		private void m_closebtn_MouseLeave(object sender, MouseEventArgs e)
		{
			try
			{
				m_pathclosebtn.Fill = m_white;
			}
			catch (System.Exception ex)
			{
				InfoLog.write("鼠标进入关闭按钮上的响应事件错误:" + ex.Message);
			}
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// Alt arrives in SystemKey while it is held. The next branch marks F4 as handled
				// only after Alt went down, which together with Window_Closing keeps Alt+F4 from
				// closing the window.
				if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
				{
					AltDown = true;
				}
				else if (e.SystemKey == Key.F4 && AltDown)
				{
					e.Handled = true;
				}
			}
			catch (System.Exception ex)
			{
				InfoLog.write("应用程序主窗口按下ALT+F4事件：" + ex.Message);
			}
		}

		private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Clears the flag, so a later F4 on its own is not swallowed.
				if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
				{
					AltDown = false;
				}
			}
			catch (System.Exception ex)
			{
				InfoLog.write("应用程序主窗口弹起ALT事件：" + ex.Message);
			}
		}

		private void m_StartORStopBtn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Toggles first, so m_isTaking already holds the new state here. If the start
				// branch returns at a count alert, m_isTaking stays false and "stop" is sent.
				StartORStopRandomSelection();
				// This calls the class's own int GetType, which returns m_type, not
				// object.GetType.
				int type = GetType();
				if (m_isTaking)
				{
					MQTTTool.m_staticmqtttool.SendStartOrStopRandomMsg("start", type);
				}
				else
				{
					MQTTTool.m_staticmqtttool.SendStartOrStopRandomMsg("stop", type);
				}
			}
			catch (System.Exception ex)
			{
				InfoLog.write("开始点名事件错误：" + ex.Message);
			}
		}

		/// <summary>
		/// 开始或停止随机点名
		/// </summary>
		public void StartORStopRandomSelection()
		{
			// Whole toggle runs inside a synchronous dispatcher Invoke, so it can be called from
			// any thread. The first branch starts a draw and the second stops it and builds the
			// result.
			try
			{
				this.Dispatcher.Invoke((System.Action)delegate
				{
					if (!m_isTaking)
					{
						if (m_type == 1)
						{
							// The count is read again here, so the text entries count the students
							// as they are when the roll call starts.
							NumChangeEvent(null, null);
							// Example: with m_SelectNum 10, range 1 and 8 students online, the
							// alert shows and nothing below runs. m_isTaking stays false and the
							// timer stays off.
							if (m_RangeType == 0)
							{
								if (SysInfoData.m_staticsysinfodata.m_allstulist.Count < m_SelectNum)
								{
									DsAlertWindow dsAlertWindow = new DsAlertWindow(SyreMex.Data.Resources.Resource.alert, "请检查，当前设置人数大于班级人总数！", SyreMex.Data.Resources.Resource.ok);
									dsAlertWindow.ShowDialog();
									// The return leaves only the delegate, and the outer method
									// then ends normally.
									return;
								}
							}
							else if (m_RangeType == 1 && SysInfoData.m_staticsysinfodata.m_onlinestulist.Count < m_SelectNum)
							{
								DsAlertWindow dsAlertWindow2 = new DsAlertWindow(SyreMex.Data.Resources.Resource.alert, "请检查，当前设置人数大于在线人总数！", SyreMex.Data.Resources.Resource.ok);
								dsAlertWindow2.ShowDialog();
								return;
							}
							Panel_Container.Children.Clear();
							m_PersonNameBlock.Visibility = System.Windows.Visibility.Visible;
						}
						else if (m_type == 2)
						{
							m_PersonNameBlock.Visibility = System.Windows.Visibility.Visible;
							Panel_Container.Children.Clear();
						}
						else if (m_type == 3)
						{
							m_PersonNameBlock.Visibility = System.Windows.Visibility.Hidden;
							// In mode 3 the draw itself is left to the subscribers, which get the
							// range index.
							if (StartRandomEventHandler != null)
							{
								StartRandomEventHandler(m_RangeType);
							}
						}
						// Steps shared by every mode once the count checks pass.
						m_isTaking = true;
						m_startORStopImage.Source = new BitmapImage(new System.Uri("/Resource/StopRandom.png", UriKind.Relative));
						m_randomTimer.Enabled = true;
						Panel_Appraise.Visibility = System.Windows.Visibility.Hidden;
						Panel_Appraise1.Visibility = System.Windows.Visibility.Hidden;
						// Clears select-all, because the tiles it applied to were removed or are
						// about to be redrawn.
						m_SelectAll.IsChecked = false;
						m_play1.Position = new System.TimeSpan(0L);
						m_play1.Play();
						cb_Range.IsEnabled = false;
						cb_Mode.IsEnabled = false;
						cb_Num.IsEnabled = false;
					}
					else
					{
						// Stop branch: unlocks the selectors, stops the flashing, plays the end
						// sound and builds the result for the current mode.
						cb_Range.IsEnabled = true;
						cb_Mode.IsEnabled = true;
						cb_Num.IsEnabled = true;
						m_isTaking = false;
						m_startORStopImage.Source = new BitmapImage(new System.Uri("/Resource/StartRandom.png", UriKind.Relative));
						m_randomTimer.Enabled = false;
						// Praise and warn panels appear only online.
						if (!SystemConfigInfo.s_IsOffline)
						{
							Panel_Appraise.Visibility = System.Windows.Visibility.Visible;
							Panel_Appraise1.Visibility = System.Windows.Visibility.Visible;
						}
						m_play1.Pause();
						m_play2.Position = new System.TimeSpan(0L);
						m_play2.Play();
						m_play1.Position = new System.TimeSpan(0L);
						Random random = new Random();
						List<StudentInfo> list = new List<StudentInfo>();
						if (m_type == 1)
						{
							m_PersonNameBlock.Visibility = System.Windows.Visibility.Hidden;
							// The pool is the same list the count check above used for this range.
							List<StudentInfo> pool = ((m_RangeType == 0) ? SysInfoData.m_staticsysinfodata.m_allstulist : SysInfoData.m_staticsysinfodata.m_onlinestulist);
							// This asks for m_SelectNum indices in [0, Count-1] from the chosen
							// range list. Each index is used directly into pool.
							int[] picks = StaticFunctionHelper.GetRandom(0, true, pool.Count - 1, true, m_SelectNum, random, false);
							foreach (int index in picks)
							{
								StudentInfo studentInfo = pool[index];
								RandomSelectPersonItem randomSelectPersonItem = new RandomSelectPersonItem();
								randomSelectPersonItem.IsShowPhoto = true;
								randomSelectPersonItem.Loginname = studentInfo.Login_Name;
								randomSelectPersonItem.Personname = studentInfo.Student_Name;
								randomSelectPersonItem.Personid = studentInfo.Person_ID;
								randomSelectPersonItem.UserPhoto = GetLocalPhoto(studentInfo.AvatarFileLocalPath);
								// A single pick is preselected, so the appraise buttons act on it
								// at once. With several picks none is selected until the user
								// chooses.
								if (m_SelectNum == 1)
								{
									randomSelectPersonItem.IsSelected = true;
									m_SelectAll.IsChecked = true;
								}
								Panel_Container.Children.Add(randomSelectPersonItem);
								list.Add(studentInfo);
							}
							// Mode 1 records a student list and no group.
							DataStatisticsController.m_DataStatisticsController.AddNewRandomSelect(list, null, m_type);
						}
						else if (m_type == 2)
						{
							m_PersonNameBlock.Visibility = System.Windows.Visibility.Hidden;
							// Next(0, Count) returns 0 to Count - 1; with 4 groups it yields 0 to
							// 3. Exactly one group is picked.
							int groupIndex = random.Next(0, m_mygrouplist.Count);
							GroupInfo groupInfo = m_mygrouplist[groupIndex];
							RandomSelectPersonItem randomSelectPersonItem2 = new RandomSelectPersonItem();
							randomSelectPersonItem2.IsShowPhoto = false;
							// The group goes into a person tile with its GroupID as Loginname. The
							// appraise handlers later pass that GroupID on as a login, with the
							// appraise type set to 2.
							randomSelectPersonItem2.Loginname = groupInfo.GroupID;
							randomSelectPersonItem2.Personname = groupInfo.GroupName;
							randomSelectPersonItem2.Personid = groupInfo.GroupID;
							randomSelectPersonItem2.IsSelected = true;
							m_SelectAll.IsChecked = true;
							Panel_Container.Children.Add(randomSelectPersonItem2);
							DataStatisticsController.m_DataStatisticsController.AddNewRandomSelect(null, groupInfo, m_type);
						}
						else if (m_type == 3)
						{
							// Subscribers run first, so the group tiles can hold their picked
							// students before the loop below reads them.
							if (StopRandomEventHandler != null)
							{
								StopRandomEventHandler();
							}
							// A lone group tile is preselected, like a single student pick in mode
							// 1.
							if (m_mygrouplist.Count == 1)
							{
								for (int j = 0; j < Panel_Container.Children.Count; j++)
								{
									if (Panel_Container.Children[j] is RandomSelectGroupItem)
									{
										((RandomSelectGroupItem)Panel_Container.Children[j]).IsSelected = true;
										m_SelectAll.IsChecked = true;
									}
								}
							}
							// Collects each tile's picked student; tiles whose m_SelectStudentInfo
							// is null add nothing.
							for (int i = 0; i < Panel_Container.Children.Count; i++)
							{
								if (Panel_Container.Children[i] is RandomSelectGroupItem && ((RandomSelectGroupItem)Panel_Container.Children[i]).m_SelectStudentInfo != null)
								{
									list.Add(((RandomSelectGroupItem)Panel_Container.Children[i]).m_SelectStudentInfo);
								}
							}
							DataStatisticsController.m_DataStatisticsController.AddNewRandomSelect(list, null, m_type);
						}
					}
				});
			}
			catch (System.Exception ex)
			{
				InfoLog.write("开始或者是停止随机分组事件错误：" + ex.Message);
			}
		}

		/// <summary>
		/// Timer callback on a thread-pool thread. It draws the index here and writes the name on
		/// the UI thread through BeginInvoke. Mode 1 always flashes names from the whole class
		/// list, whatever the range. Mode 3 flashes nothing here.
		/// </summary>
		private void RandomStu(object source, ElapsedEventArgs e)
		{
			try
			{
				Random random = new Random();
				if (m_type == 1)
				{
					// Example: with 30 students, Next(1, 31) gives 1 to 30, and randKey - 1 picks
					// index 0 to 29.
					int randKey = random.Next(1, SysInfoData.m_staticsysinfodata.m_allstulist.Count + 1);
					this.Dispatcher.BeginInvoke((System.Action)delegate
					{
						try
						{
							// Checked again on the UI thread, because the list can shrink between
							// the draw and the queued write.
							if (randKey <= SysInfoData.m_staticsysinfodata.m_allstulist.Count)
							{
								m_PersonNameBlock.Text = SysInfoData.m_staticsysinfodata.m_allstulist[randKey - 1].Student_Name;
							}
						}
						catch (System.Exception ex5)
						{
							InfoLog.write("[RandomSelectionWindow:RandomStu]" + ex5.Message + "\n" + ex5.StackTrace);
						}
					});
				}
				else if (m_type == 2)
				{
					// Here the key is zero-based, so the queued check below uses < instead of <=.
					int randKey = random.Next(0, m_mygrouplist.Count);
					this.Dispatcher.BeginInvoke((System.Action)delegate
					{
						try
						{
							if (randKey < m_mygrouplist.Count)
							{
								GroupInfo groupInfo2 = m_mygrouplist[randKey];
								m_PersonNameBlock.Text = groupInfo2.GroupName;
							}
						}
						catch (System.Exception ex6)
						{
							InfoLog.write("[RandomSelectionWindow:BeginInvoke]" + ex6.Message + "\n" + ex6.StackTrace);
						}
					});
				}
			}
			catch (System.Exception ex4)
			{
				InfoLog.write("随机选出人员姓名显示错误:" + ex4.Message);
			}
		}

		private void Window_MouseDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// DragMove works only while the left button is down. Other buttons cause an
				// exception that is logged.
				DragMove();
			}
			catch (System.Exception ex)
			{
				InfoLog.write("窗体的鼠标左键按下事件错误：" + ex.Message);
			}
		}

		private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
		}

		private void Window_MouseMove(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// 隐藏随堂点名界面
		/// </summary>
		public void HideWindow()
		{
			// Hides the window first, then resets the same state the close button resets, except
			// that no MQTT close message is sent.
			try
			{
				this.Hide();
				m_startORStopImage.Source = new BitmapImage(new System.Uri("/Resource/StartRandom.png", UriKind.Relative));
				// Stopping the timer keeps RandomStu from writing names after the window is
				// hidden.
				m_randomTimer.Enabled = false;
				m_play1.Pause();
				m_play1.Position = new System.TimeSpan(0L);
				m_play2.Pause();
				m_play2.Position = new System.TimeSpan(0L);
				Panel_Appraise.Visibility = System.Windows.Visibility.Hidden;
				Panel_Appraise1.Visibility = System.Windows.Visibility.Hidden;
				m_PersonNameBlock.Text = "";
				Panel_Container.Children.Clear();
				cb_Mode.SelectedIndex = 0;
				m_isTaking = false;
				cb_Range.IsEnabled = true;
				cb_Mode.IsEnabled = true;
				cb_Num.IsEnabled = true;
				ClearGroupItemText();
			}
			catch (System.Exception ex)
			{
				InfoLog.write("隐藏随堂点名界面错误：" + ex.Message);
			}
		}

		/// <summary>
		/// 消息泵，让阻塞的UI线程继续从消息队列中取出消息
		/// </summary>
		public void DoEvents()
		{
			// Queues ExitFrames at Background priority and pushes a nested frame. The nested loop
			// runs all pending work of higher priority until ExitFrames clears Continue. It uses
			// CurrentDispatcher, so it must be called on the UI thread.
			try
			{
				DispatcherFrame frame = new DispatcherFrame();
				System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
				try
				{
					System.Windows.Threading.Dispatcher.PushFrame(frame);
				}
				catch (System.Exception ex)
				{
					InfoLog.write("[Dispatcher:DoEvents]" + ex.Message);
				}
			}
			catch (System.Exception ex2)
			{
				InfoLog.write("Dispatcher:DoEvents(退出当前消息时间同步):" + ex2.Message);
			}
		}

		private object ExitFrames(object frame)
		{
			try
			{
				((DispatcherFrame)frame).Continue = false;
			}
			catch (System.Exception ex)
			{
				InfoLog.write("[Dispatcher:ExitFrames]" + ex.Message + "\n" + ex.StackTrace);
			}
			return null;
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// Every close request is cancelled, so the window is only ever hidden, by
				// HideWindow or the close button.
				e.Cancel = true;
			}
			catch (System.Exception ex)
			{
				InfoLog.write("窗口关闭事件错误：" + ex.Message);
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Moves the window 80 units down each time Loaded fires.
			base.Top += 80.0;
		}

		private void OnChangeSelectType(object sender, RoutedEventArgs e)
		{
			try
			{
				if (m_isTaking)
				{
				}
			}
			catch (System.Exception ex)
			{
				InfoLog.write("改变选择类型按钮响应事件错误:" + ex.Message + "\n" + ex.StackTrace);
			}
		}

		/// <summary>
		/// 改变选择类型
		/// </summary>
		public string ChangeRandomType()
		{
			// Returns "1" when mode 2 is set and the only group is the "-1" entry, otherwise "".
			// The check runs on the UI thread, and the closure writes errormsg before Invoke
			// returns.
			string errormsg = "";
			this.Dispatcher.Invoke((System.Action)delegate
			{
				try
				{
					if (m_type == 2 && SysInfoData.m_staticsysinfodata.m_grouplist.Count == 1 && SysInfoData.m_staticsysinfodata.m_grouplist[0].GroupID == "-1")
					{
						errormsg = "1";
					}
				}
				catch (System.Exception ex)
				{
					InfoLog.write("ChangeRandomType错误：" + ex.Message + "\n" + ex.StackTrace);
				}
			});
			return errormsg;
		}

		private void ClearGroupItemText()
		{
		}

		public void SetType(int type)
		{
			m_type = type;
		}

		/// <summary>
		/// Hides object.GetType for calls made through this class and returns the mode number.
		/// </summary>
		public int GetType()
		{
			return m_type;
		}

		public bool GetTaking()
		{
			return m_isTaking;
		}

		public void SetGroupList()
		{
		}

		/// <summary>
		/// 学生点赞
		/// </summary>
		private void OnGiveALike(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// The Viewbox that was clicked is where the animation starts; it is null if the
				// sender is some other element.
				Viewbox sendthis = sender as Viewbox;
				if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
				{
					List<string> list = new List<string>();
					// Modes 1 and 2 read person tiles. In mode 2 the Loginname is the group's
					// GroupID.
					if (m_type == 1 || m_type == 2)
					{
						for (int i = 0; i < Panel_Container.Children.Count; i++)
						{
							if (Panel_Container.Children[i] is RandomSelectPersonItem && ((RandomSelectPersonItem)Panel_Container.Children[i]).IsSelected)
							{
								// The crown marks each tile that was praised.
								list.Add(((RandomSelectPersonItem)Panel_Container.Children[i]).Loginname);
								((RandomSelectPersonItem)Panel_Container.Children[i]).IsShowCrown = true;
							}
						}
					}
					else if (m_type == 3)
					{
						for (int j = 0; j < Panel_Container.Children.Count; j++)
						{
							if (Panel_Container.Children[j] is RandomSelectGroupItem && ((RandomSelectGroupItem)Panel_Container.Children[j]).IsSelected)
							{
								StudentInfo m_SelectStudentInfo = ((RandomSelectGroupItem)Panel_Container.Children[j]).m_SelectStudentInfo;
								// Selected group tiles without a chosen student are skipped.
								if (m_SelectStudentInfo == null)
								{
									continue;
								}
								list.Add(m_SelectStudentInfo.Login_Name);
								((RandomSelectGroupItem)Panel_Container.Children[j]).IsShowCrown = true;
							}
						}
					}
					// Nothing is sent or animated when no tile is selected.
					if (list.Count != 0)
					{
						// Appraise type 1 acts on students (modes 1 and 3) and type 2 on a group
						// (mode 2).
						if (m_type == 1 || m_type == 3)
						{
							ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
						}
						else
						{
							ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 2;
						}
						ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("Praise.png", Grid_Animation, sendthis, "Praise.webp");
						ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveALike(list);
					}
				}
			}
			catch (System.Exception ex)
			{
				InfoLog.write("学生点赞错误：" + ex.Message + "\n" + ex.StackTrace);
			}
		}

		/// <summary>
		/// Collects tiles the same way as OnGiveALike, but sets no crown and sends the list through
		/// GiveAlert with the warn image.
		/// </summary>
		private void OnWarn(object sender, MouseButtonEventArgs e)
		{
			try
			{
				Viewbox sendthis = sender as Viewbox;
				if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
				{
					List<string> list = new List<string>();
					if (m_type == 1 || m_type == 2)
					{
						for (int i = 0; i < Panel_Container.Children.Count; i++)
						{
							if (Panel_Container.Children[i] is RandomSelectPersonItem && ((RandomSelectPersonItem)Panel_Container.Children[i]).IsSelected)
							{
								list.Add(((RandomSelectPersonItem)Panel_Container.Children[i]).Loginname);
							}
						}
					}
					else if (m_type == 3)
					{
						for (int j = 0; j < Panel_Container.Children.Count; j++)
						{
							if (Panel_Container.Children[j] is RandomSelectGroupItem && ((RandomSelectGroupItem)Panel_Container.Children[j]).IsSelected)
							{
								StudentInfo m_SelectStudentInfo = ((RandomSelectGroupItem)Panel_Container.Children[j]).m_SelectStudentInfo;
								if (m_SelectStudentInfo == null)
								{
									continue;
								}
								list.Add(m_SelectStudentInfo.Login_Name);
							}
						}
					}
					if (list.Count != 0)
					{
						if (m_type == 1 || m_type == 3)
						{
							ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
						}
						else
						{
							ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 2;
						}
						ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("Warn.png", Grid_Animation, sendthis, "Praise.webp");
						ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveAlert(list);
					}
				}
			}
			catch (System.Exception ex)
			{
				InfoLog.write("学生警告错误：" + ex.Message + "\n" + ex.StackTrace);
			}
		}

		/// <summary>
		/// gotopage is passed through unchanged to the appraise comments window. Selected names and
		/// logins are sent as comma-joined strings.
		/// </summary>
		private void OnComment(string gotopage)
		{
			try
			{
				if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
				{
					List<string> names = new List<string>();
					List<string> logins = new List<string>();
					if (m_type == 1 || m_type == 2)
					{
						for (int i = 0; i < Panel_Container.Children.Count; i++)
						{
							if (Panel_Container.Children[i] is RandomSelectPersonItem && ((RandomSelectPersonItem)Panel_Container.Children[i]).IsSelected)
							{
								logins.Add(((RandomSelectPersonItem)Panel_Container.Children[i]).Loginname);
								names.Add(((RandomSelectPersonItem)Panel_Container.Children[i]).Personname);
							}
						}
					}
					else if (m_type == 3)
					{
						for (int j = 0; j < Panel_Container.Children.Count; j++)
						{
							if (Panel_Container.Children[j] is RandomSelectGroupItem && ((RandomSelectGroupItem)Panel_Container.Children[j]).IsSelected)
							{
								StudentInfo m_SelectStudentInfo = ((RandomSelectGroupItem)Panel_Container.Children[j]).m_SelectStudentInfo;
								if (m_SelectStudentInfo == null)
								{
									continue;
								}
								logins.Add(m_SelectStudentInfo.Login_Name);
								names.Add(m_SelectStudentInfo.Student_Name);
							}
						}
					}
					if (logins.Count != 0)
					{
						if (m_type == 1 || m_type == 3)
						{
							ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
						}
						else
						{
							ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 2;
						}
						// Example: names Ann and Bo build "Ann,Bo," before the trim below.
						string usernames = "";
						foreach (string item in names)
						{
							usernames = usernames + item + ",";
						}
						// This drops the trailing comma. names is not empty here, because
						// logins.Count is non-zero and both are filled together. For example,
						// "Ann,Bo," becomes "Ann,Bo".
						usernames = usernames.Substring(0, usernames.Length - 1);
						string actorslogin = "";
						foreach (string login in logins)
						{
							actorslogin = actorslogin + login + ",";
						}
						// Same trim for logins, so "s01,s02," becomes "s01,s02".
						actorslogin = actorslogin.Substring(0, actorslogin.Length - 1);
						ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.onShowAppraiseCommentsWindowFormOutside(usernames, actorslogin, gotopage);
					}
				}
			}
			catch (System.Exception ex)
			{
				InfoLog.write("学生评语错误：" + ex.Message + "\n" + ex.StackTrace);
			}
		}

		private void OnGiveStar(object sender, MouseButtonEventArgs e)
		{
			// Each of these handlers differs only in the page code it passes: "2" to "5".
			OnComment("2");
		}

		private void OnGiveMedal(object sender, MouseButtonEventArgs e)
		{
			OnComment("3");
		}

		private void OnGiveMark(object sender, MouseButtonEventArgs e)
		{
			OnComment("4");
		}

		private void OnGiveComments(object sender, MouseButtonEventArgs e)
		{
			OnComment("5");
		}

		private void ModeChangeEvent(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				int selectedIndex = cb_Mode.SelectedIndex;
				// Modes 2 and 3 need a group. A list holding only the "-1" entry counts as none,
				// so the user is alerted and the mode selector returns to the first entry.
				if (selectedIndex == 1 || selectedIndex == 2)
				{
					List<GroupInfo> m_grouplist = SysInfoData.m_staticsysinfodata.m_grouplist;
					if (m_grouplist.Count == 1 && m_grouplist[0].GroupID == "-1")
					{
						DsAlertWindow dsAlertWindow = new DsAlertWindow(SyreMex.Data.Resources.Resource.alert, "请检查，不存在已创建的小组！", SyreMex.Data.Resources.Resource.ok);
						ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlertWindow;
						dsAlertWindow.ShowDialog();
						cb_Mode.SelectedIndex = 0;
						return;
					}
				}
				m_SelectAll.IsChecked = false;
				// Example: index 2 sets m_type to 3, and the setter builds the group tiles.
				m_type = selectedIndex + 1;
			}
			catch (System.Exception ex)
			{
				InfoLog.write("模式改变事件错误：" + ex.Message + "\n" + ex.StackTrace);
			}
		}

		private void RangeChangeEvent(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// 0 means the whole class and 1 means online students, as used by the count check
				// and the pool choice.
				m_RangeType = cb_Range.SelectedIndex;
			}
			catch (System.Exception ex)
			{
				InfoLog.write("范围改变事件错误：" + ex.Message + "\n" + ex.StackTrace);
			}
		}

		private void NumChangeEvent(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// 全部 and 所有人 count every student of the class and 在线 the students online, the
				// same lists the range selector picks from.
				string num = cb_Num.SelectedValue.ToString();
				// Example: "15" gives 15, and "在线" with 12 students online gives 12. If parsing
				// fails or SelectedValue is null, the error is logged and m_SelectNum keeps its
				// earlier value.
				m_SelectNum = (num == "在线") ? SysInfoData.m_staticsysinfodata.m_onlinestulist.Count : ((num == "全部" || num == "所有人") ? SysInfoData.m_staticsysinfodata.m_allstulist.Count : int.Parse(num));
			}
			catch (System.Exception ex)
			{
				InfoLog.write("点名的人数改变错误：" + ex.Message + "\n" + ex.StackTrace);
			}
		}

		private string GetLocalPhoto(string userphoto)
		{
			// This is the default shown whenever no usable local file is found.
			string result = "Images/personal.png";
			try
			{
				// The path is used only if it exists and has no sibling with .webp or .raw
				// appended. Example: "a.jpg" next to "a.jpg.webp" falls back to the default.
				if (!string.IsNullOrEmpty(userphoto) && System.IO.File.Exists(userphoto) && !System.IO.File.Exists(userphoto + ".webp") && !System.IO.File.Exists(userphoto + ".raw"))
				{
					return userphoto;
				}
			}
			catch (System.Exception ex)
			{
				InfoLog.write("GetLocalPhoto获取本地头像错误：" + ex.Message + "\n" + ex.StackTrace);
			}
			return result;
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// 全选按钮
		/// </summary>
		private void M_SelectAll_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// IsChecked.Value throws if the checkbox is indeterminate; the exception is caught
				// and logged below.
				bool isChecked = m_SelectAll.IsChecked.Value;
				if (m_type == 1 || m_type == 2)
				{
					for (int i = 0; i < Panel_Container.Children.Count; i++)
					{
						if (Panel_Container.Children[i] is RandomSelectPersonItem)
						{
							((RandomSelectPersonItem)Panel_Container.Children[i]).IsSelected = isChecked;
						}
					}
				}
				else
				{
					// Only modes 1, 2 and 3 have tiles; any other value leaves the panel
					// untouched.
					if (m_type != 3)
					{
						return;
					}
					for (int j = 0; j < Panel_Container.Children.Count; j++)
					{
						if (Panel_Container.Children[j] is RandomSelectGroupItem)
						{
							((RandomSelectGroupItem)Panel_Container.Children[j]).IsSelected = isChecked;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				InfoLog.write("全选按钮点击事件错误：" + ex.Message + "\n" + ex.StackTrace);
			}
		}
	}
}
