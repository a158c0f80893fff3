/*
 * Runs screen recording behind a countdown window. SetDate starts a one-second DispatcherTimer,
 * and each tick shows the remaining count in the window's label. When the count reaches zero, the
 * window hides itself and StartRecScreen starts a DsScreen capture into a folder built from the
 * user, class and start time. StopRecScreen either cancels a countdown that is still on screen, or
 * stops the capture, raises a shared counter and copies the video toward the upload folder. The
 * window reaches itself and the main window through ManageWindows.m_staticmanagewindows, and
 * closing is always cancelled, so the same instance is hidden and reused.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using DsScreenRecord;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows
{
	/// <summary>
	/// RecordingScreenWindow.xaml 的交互逻辑
	/// </summary>
	public partial class RecordingScreenWindow : Window
	{
		/// <summary>
		///  DS录屏对象
		/// </summary>
		private DsScreen m_dsScreen;
		/// <summary>
		/// 录屏前的时间计数器
		/// </summary>
		private DispatcherTimer m_dispatcherTimer;
		/// <summary>
		/// 开始录屏的计数器
		/// </summary>
		private int m_num;
		/// <summary>
		/// 时间戳文件保存路径
		/// </summary>
		private string m_fileSavePath;
		/// <summary>
		/// 时间戳文件名
		/// </summary>
		private string m_fileName;
		/// <summary>
		/// 标记是否正在录屏
		/// </summary>
		private bool m_bIsRecording;

		/// <summary>
		/// 录屏时间间隔
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DetectionDisk(object sender, EventArgs e)
		{
			// With m_num starting at 2, the ticks show 2, 1 and 0. On the third tick the timer
			// stops and recording starts, and the final decrement leaves m_num at 2 while the
			// label reads 3, ready for the next countdown.
			try
			{
				this.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
				{
					try
					{
						m_lab.Content = m_num.ToString();

						//录屏倒计时1秒，再开始录屏
						if (m_num == 0)
						{
							// Once stopped, no further tick runs until SetDate starts the timer
							// again.
							m_dispatcherTimer.Stop();
							m_num = 3;
							m_lab.Content = m_num;

							//隐藏录屏开始前的倒计时数字窗口
							ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.Hide();
							//开始录屏
							StartRecScreen();

							//把状态改为开始录屏
							if (m_bIsRecording)
							{
								// The state changes only when m_bIsRecording is true after the
								// call, and a StartRecScreen that throws never sets it.
								ManageWindows.m_staticmanagewindows.m_mainwindow.m_RecordingScreenstate = TeachingMainWindows.RecordingScreenTimerState.Start;
							}
						}

						m_num--;
					}
					catch (Exception ex)
					{
						InfoLog.write("RecordingScreenWindow.DetectionDisk倒计时出现异常：" + ex.Message, true);
					}
				}));
			}
			catch (Exception ex)
			{
				InfoLog.write("RecordingScreenWindow.DetectionDisk出现异常：" + ex.Message, true);
			}
		}

		/// <summary>
		/// 阻止关闭窗体
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// The window can only be hidden, so its fields and timer survive for the next
				// countdown.
				e.Cancel = true;
			}
			catch (Exception ex)
			{
				InfoLog.write("RecordingScreenWindow.Window_Closing出现异常：" + ex.Message, true);
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public RecordingScreenWindow()
		{
			InitializeComponent();

			//实例化DS录屏对象
			m_dsScreen = new DsScreen();

			//实例化DispatcherTimer
			m_dispatcherTimer = new DispatcherTimer();

			//录屏开始前的倒计时计数器
			m_num = 2;

			//时间戳文件保存路径
			m_fileSavePath = "";

			//时间戳文件名
			m_fileName = "";

			try
			{
				// If PrepareRecord throws, the next two lines are skipped and the timer is left
				// without a Tick handler.
				m_dsScreen.PrepareRecord();

				m_dispatcherTimer.Tick += new EventHandler(DetectionDisk);

				m_dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
			}
			catch (Exception ex)
			{
				InfoLog.write("RecordingScreenWindow构造函数初始化实例化DS录屏对象出现错误：" + ex.Message, true);
			}
		}

		#region "方法"
		/// <summary>
		/// 设置时间间隔
		/// </summary>
		public void SetDate()
		{
			try
			{
				// The first tick arrives one second after this call; recording itself is started
				// from DetectionDisk, not here.
				m_dispatcherTimer.Start();
			}
			catch (Exception ex)
			{
				InfoLog.write("RecordingScreenWindow.SetDate出现异常：" + ex.Message, true);
			}
		}

		/// <summary>
		/// 开始录屏
		/// </summary>
		public void StartRecScreen()
		{
			// m_bIsRecording is set last, so an exception while building the path, creating the
			// folder or starting DsScreen leaves it false, and m_Movie_Count rises only after
			// StartRecording returns.
			try
			{
				//获取姓名
				string name = UserInfo.s_person_name;

				//获取班级名
				string strClassName = SysInfoData.m_staticsysinfodata.m_currentclassname;

				//时间戳文件后缀
				string endstr = "setTime.txt";

				//拼接生成时间戳文件保存路径
				string strSavePath = SysInfoData.m_staticsysinfodata.m_sysfilepath + name + "/" + strClassName + "/" + SysInfoData.m_staticsysinfodata.m_DTStartTime + "/" + endstr;

				//判断系统路径中是否存在，不存在则创建该目录
				if (!Directory.Exists(strSavePath))
				{
					// The path ends in setTime.txt, so that name is created as a directory and the
					// .avi is written inside it: m_sysfilepath +
					// name/class/m_DTStartTime/setTime.txt/.
					Directory.CreateDirectory(strSavePath);
				}

				//获取录屏文件名时间
				string strTime1 = DateTime.Now.ToString("yyyy-MM-dd");

				//去掉时间中的冒号
				string strTime = "";
				// The "hh" format is the 12-hour clock; 03:07:09 becomes 030709 once the pieces
				// are joined, giving TFlag_<yyyy-MM-dd>_030709.avi.
				string[] strArray = DateTime.Now.ToString("hh:mm:ss").Split(':');
				foreach (string str in strArray)
				{
					strTime += str;
				}

				//拼接生成时间戳文件名
				string fileName = "TFlag_" + strTime1 + "_" + strTime + ".avi";

				//文件保存路径+文件名
				string path = strSavePath + "/" + fileName;

				//保存文件路径
				m_fileSavePath = path;

				//保存文件名
				m_fileName = fileName;

				//准备录屏
				m_dsScreen.PrepareRecord();

				//开始录屏
				m_dsScreen.StartRecording(strSavePath + "/", fileName);

				//录屏视频计数器+1
				SysInfoData.m_staticsysinfodata.m_Movie_Count = SysInfoData.m_staticsysinfodata.m_Movie_Count + 1;

				//标记为正在录屏
				m_bIsRecording = true;
			}
			catch (Exception ex)
			{
				InfoLog.write("RecordingScreenWindow.StartRecScreen出现异常：" + ex.Message, true);
			}
		}

		/// <summary>
		/// 结束录屏
		/// </summary>
		/// <param name="isclassover">true - 系统上下课 false - 学生手动结束</param>
		public void StopRecScreen(bool isclassover)
		{
			try
			{
				// A manual stop while the countdown window is still visible means recording has
				// not begun, so only the countdown is reset.
				if (isclassover == false)
				{
					if (ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.Visibility == Visibility.Visible)
					{
						//关闭录屏计时器
						m_dispatcherTimer.Stop();
						// This is the same reset DetectionDisk leaves after a finished countdown:
						// m_num at 2 and the label at 3.
						m_num = 2;
						m_lab.Content = 3;

						//隐藏录屏计数窗体
						ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.Hide();

						//标记为录屏结束
						m_bIsRecording = false;
					}
					else
					{
						//判断录屏时间是否已超过1秒，小于1秒则强制睡眠，防止数据无法保存
						if (ManageWindows.m_staticmanagewindows.m_mainwindow.m_timeSpan.Seconds <= 1)
						{
							// BeginInvoke queues the stop, so this method returns before recording
							// ends; the one-second Thread.Sleep runs on the dispatcher thread and
							// blocks this window's UI for that second.
							this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate()
							{
								//因为SDK原因，不能设置录屏时间为小于1秒，所以只能强制睡眠，防止数据无法保存
								Thread.Sleep(1000);

								try
								{
									//结束录屏
									m_dsScreen.StopRecording();

									//显示提示窗口“视频信息已转存至上传列表窗口，请登录进行上传。”
									DsAlertWindow dsdialog = new DsAlertWindow("提示", "视频信息已转存至上传列表窗口，请登录进行上传。", "确定");
									// ShowDialog is modal, so the counter update and the copy into
									// MP4UploadPath wait until the user dismisses the prompt.
									dsdialog.ShowDialog();

									//录屏结束，计数器+1
									SysInfoData.m_staticsysinfodata.m_RecordScreenNum = SysInfoData.m_staticsysinfodata.m_RecordScreenNum + 1;

									//复制时间戳文件到MP4UploadPath文件夹
									FileCopyTool.m_FileCopyTool.CopyFileToUploads(m_fileSavePath, m_fileName, "MP4UploadPath");

									//清除变量的值
									m_fileSavePath = m_fileName = "";

									m_bIsRecording = false;
								}
								catch (Exception ex)
								{
									InfoLog.write("RecordingScreenWindow.StopRecScreen出现异常：" + ex.Message, true);
								}
							}));
						}
						else
						{
							// This runs the same sequence as the queued branch, but at once.
							try
							{
								//结束录屏
								m_dsScreen.StopRecording();

								//显示提示窗口“视频信息已转存至上传列表窗口，请登录进行上传。”
								DsAlertWindow dsdialog = new DsAlertWindow("提示", "视频信息已转存至上传列表窗口，请登录进行上传。", "确定");
								dsdialog.ShowDialog();

								//录屏结束，计数器+1
								SysInfoData.m_staticsysinfodata.m_RecordScreenNum = SysInfoData.m_staticsysinfodata.m_RecordScreenNum + 1;

								//复制时间戳文件到MP4UploadPath文件夹
								FileCopyTool.m_FileCopyTool.CopyFileToUploads(m_fileSavePath, m_fileName, "MP4UploadPath");

								//清除变量的值
								m_fileSavePath = m_fileName = "";

								m_bIsRecording = false;
							}
							catch (Exception ex)
							{
								InfoLog.write("RecordingScreenWindow.StopRecScreen出现异常：" + ex.Message, true);
							}
						}
					}
				}
				else
				{
					//判断是否录屏开始前的倒计时，是则结束倒计时时间并隐藏录屏计数窗口
					if (ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.Visibility == Visibility.Visible)
					{
						//关闭录屏计时器
						m_dispatcherTimer.Stop();
						// At class end, a countdown still running is cancelled and the method
						// returns without touching DsScreen.
						m_num = 2;
						m_lab.Content = 3;

						//隐藏录屏计数窗体
						ManageWindows.m_staticmanagewindows.m_RecordingScreenWindow.Hide();

						//标记为录屏结束
						m_bIsRecording = false;

						return;
					}

					// Unlike the manual stop, this branch stops only when m_bIsRecording is set,
					// and it shows no prompt.
					if (m_bIsRecording == true)
					{
						//结束录屏
						m_dsScreen.StopRecording();

						//录屏结束，计数器+1
						SysInfoData.m_staticsysinfodata.m_RecordScreenNum = SysInfoData.m_staticsysinfodata.m_RecordScreenNum + 1;

						//复制时间戳文件到MP4UploadPath文件夹
						FileCopyTool.m_FileCopyTool.CopyFileToUploads(m_fileSavePath, m_fileName, "MP4UploadPath");

						//清除变量的值
						m_fileSavePath = m_fileName = "";

						//标记为录屏结束
						m_bIsRecording = false;
					}
				}
			}
			catch (Exception ex)
			{
				// This catch covers only the synchronous work; the queued delegate logs its own
				// exceptions.
				InfoLog.write("RecordingScreenWindow.StopRecScreen出现异常：" + ex.Message, true);
			}
		}

		/// <summary>
		/// 隐藏RecordingScreenWindow窗口
		/// </summary>
		public void HideWindow()
		{
			try
			{
				// Only the window is hidden; the countdown timer and m_num keep their state.
				this.Hide();
			}
			catch (Exception ex)
			{
				InfoLog.write("RecordingScreenWindow.HideWindow出现异常：" + ex.Message, true);
			}
		}
		#endregion
	}
}
