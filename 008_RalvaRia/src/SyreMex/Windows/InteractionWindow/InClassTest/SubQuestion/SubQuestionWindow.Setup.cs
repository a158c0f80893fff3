/*
 * Prepares the window for one of three question modes, chosen by comparing the mode string with
 * the subjective, random-answer and compete constants; no other value changes anything. For each
 * mode it shows or hides controls, reloads both embedded browsers with the question link and
 * publishes MQTT messages. Subjective mode also wires the shared countdown timer and fills the
 * student list. Submission handlers marshal onto the UI dispatcher, skip a MAC already marked as
 * submitted, and update the shared counter m_SubmissionTotal, the progress bar and the submitted
 * and not-submitted texts. The robot and pen add-item methods build one tile per named board and
 * start m_HandWBPointtimer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Data;
using System.Drawing;
using MahApps.Metro;
using System.Windows.Threading;
using RalvaRia.ObvoTor;
using RalvaRia.Enumeration;
using RalvaRia.CalteLor;
using RalvaRia.ObteRix;
using CefSharp.WinForms;
using CefSharp;
using RalvaRia.SyreMex.Windows.UserControls;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
	/// <summary>
	/// SubQuestionWindow.xaml 的交互逻辑
	/// </summary>
	public partial class SubQuestionWindow : Window
	{
		/// <summary>
		/// 设置题目类型和链接并初始化界面
		/// </summary>
		/// <param name="anstype"></param>
		/// <param name="url"></param>
		public void SetData(string anstype, string url)
		{
			// Any exception in any branch is logged and swallowed, so the window can be left
			// partly configured.
			try
			{
				// In a robot-pen classroom the pen event wiring and the hidden controls are
				// applied before the mode branches run, whatever the mode.
				if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
				{//机器人课堂
					// The robot pen is matched by comparing enum names as strings, while the
					// pen-reader case below compares the enum values directly.
					if (StaticVariableEnum.m_PenType.ToString() == PenType.RobotPen.ToString())
					{
						// Removing first and then adding keeps exactly one subscription even when
						// SetData runs again, because removing a delegate that isn't subscribed
						// does nothing in C#.
						HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler -= new RobotPenTool.EVENT_RobotPenInfo(M_robotPenTool_EVENT_RobotPenInfoHandler);
						HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EVENT_RobotPenInfoHandler += new RobotPenTool.EVENT_RobotPenInfo(M_robotPenTool_EVENT_RobotPenInfoHandler);
					}
					else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
					{//点阅笔课堂
						// Same remove-then-add idiom for the pen-reader event, so repeated setup
						// doesn't double the handler calls.
						HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler -= new PenDoPenTool.EVENT_PenDoInfo(EVENT_PenDoInfoHandler);
						HandWriteBoardTool.m_HandWriteBoardTool.m_PenDoPenTool.EVENT_PenDoInfoHandler += new PenDoPenTool.EVENT_PenDoInfo(EVENT_PenDoInfoHandler);
					}

					//机器人课堂
					m_countlab.Visibility = Visibility.Hidden;
					// The explain button and the select-all box are hidden together with the count
					// label in every robot-pen classroom.
					m_explainbtn.Visibility = Visibility.Hidden;
					m_checkbox.Visibility = Visibility.Hidden;
				}

				//获取链接
				m_strURL = url;
				//获取发题时间
				m_questiontime = DateTime.Now;
				//获取题目类型
				m_anstype = anstype;
				//如果是主观题
				if (anstype == EnumConstants.m_subjective)
				{
					// The title shows a fixed subjective-question text in robot-pen classrooms and
					// the raw mode string otherwise.
					if (RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
					{
						//设置窗口标题（不显示题目类型）
						m_titlelab.Content = "主观题";
					}
					else
					{
						//设置窗口标题
						m_titlelab.Content = m_anstype;
					}
					//设置计时器时间到了发送事件
					ManageWindows.m_staticmanagewindows.m_timerWindow.CountdownOverBtnEvent -= new TimerWindow.CountdownOverBtnDelegate(TimerWindow_CountdownOverBtnEvent);
					// Same remove-then-add pattern on the shared timer window, so countdown expiry
					// calls TimerWindow_CountdownOverBtnEvent once.
					ManageWindows.m_staticmanagewindows.m_timerWindow.CountdownOverBtnEvent += new TimerWindow.CountdownOverBtnDelegate(TimerWindow_CountdownOverBtnEvent);
					//取消按钮是隐藏的
					m_commonbtn.Visibility = Visibility.Collapsed;
					//隐藏学生发题按钮
					m_stunameborder.Visibility = Visibility.Collapsed;
					//开启显示提交情况的网格
					m_SunmitGrid.Visibility = Visibility.Visible;
					// The submission grid and the scrolling tile area are only made visible in
					// subjective mode; the other modes collapse or hide them.
					m_scrollviewer.Visibility = Visibility.Visible;
					//设置进度条的起始值为0
					m_personprogress.Value = 0;
					//设置进度条的最大值为当前人数
					m_personprogress.Maximum = SysInfoData.m_staticsysinfodata.m_allstulist.Count;
					//当前显示的选择人数
					m_personblock.Text = "应提交 " + SysInfoData.m_staticsysinfodata.m_allstulist.Count;
					//测试问题的网格表格可见
					m_testquestionGrid.Visibility = Visibility.Visible;
					//刷新lesson1浏览器
					Resetlesson1CEF(m_strURL);
					//刷新前台浏览器
					ResetlessonCEF(m_strURL);
					//课堂测试的Border隐藏
					m_answersborder.Visibility = Visibility.Hidden;
					// m_SubmissionTotal isn't reset here, so the texts start from whatever it
					// holds; robot classrooms subtract it from the board count (30 boards, 4
					// submitted gives "未提交 26 人"), others from the student list.
					if (RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
					{
						//机器人课堂已提交TextBlock显示
						m_Submittedtextblock.Text = "已提交 " + m_SubmissionTotal + " 人";
						//机器人课堂未提交TextBlock显示
						m_NoSubmittedtextblock.Text = "未提交 " + (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count - m_SubmissionTotal) + " 人";
					}
					else
					{
						//已提交TextBlock显示
						m_Submittedtextblock.Text = "已提交 " + m_SubmissionTotal + " 人";
						//未提交TextBlock显示
						m_NoSubmittedtextblock.Text = "未提交 " + (SysInfoData.m_staticsysinfodata.m_allstulist.Count - m_SubmissionTotal) + " 人";
					}
					// The non-robot path appends to m_stuPictrueList without clearing it, while
					// the robot path clears it first and uses the online list instead of the full
					// list.
					if (!SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
					{//不是机器人课堂
						foreach (SyreMex.Data.StudentInfo items in SyreMex.Data.SysInfoData.m_staticsysinfodata.m_allstulist)
						{
							StudentSubInfo studentsubinfo = new StudentSubInfo
							{
								Login_Name = items.Login_Name,
								Student_Name = items.Student_Name,
								Submit = false
							};
							m_stuPictrueList.Add(studentsubinfo);
						}
					}
					else
					{//机器人课堂
						m_stuPictrueList.Clear();
						foreach (SyreMex.Data.StudentInfo items in SyreMex.Data.SysInfoData.m_staticsysinfodata.m_onlinestulist)
						{
							// Each online student gets an empty PointInfo list keyed by their Mac,
							// and m_keyValuePairs isn't cleared beforehand.
							m_keyValuePairs.Add(items.Mac, new List<PointInfo>());
							StudentSubInfo studentsubinfo = new StudentSubInfo
							{
								Login_Name = items.Login_Name,
								Student_Name = items.Student_Name,
								Mac = items.Mac,
								Submit = false
							};
							m_stuPictrueList.Add(studentsubinfo);
						}
					}
				}
				//如果是随机答题
				else if (anstype == EnumConstants.m_RandomAnswer)
				{
					//随机计数关闭
					m_randomTimer.Enabled = false;
					//设置随机按钮显示
					m_commonbtn.Content = EnumConstants.OPEN;
					//设置窗口标题显示
					m_titlelab.Content = m_anstype;
					//答题win是false
					m_answersed = false;
					//随机抢答计数隐藏
					m_countlab.Visibility = Visibility.Collapsed;
					//设置统计结果隐藏
					m_explainbtn.Visibility = Visibility.Collapsed;
					//全选框隐藏
					m_checkbox.Visibility = Visibility.Collapsed;
					//展示框隐藏
					m_scrollviewer.Visibility = Visibility.Collapsed;
					//随机抢答的grid隐藏
					m_SunmitGrid.Visibility = Visibility.Hidden;
					//显示条形图按钮隐藏
					m_showquestionbtn.Visibility = Visibility.Collapsed;
					//重做按钮是false
					m_Resetbtn.IsEnabled = false;
					//学生姓名Border显示
					m_stunameborder.Visibility = Visibility.Visible;
					//发送Border显示
					m_answersborder.Visibility = Visibility.Visible;
					//左下角浏览器刷新
					Resetlesson1CEF(m_strURL);
					//大浏览器刷新
					ResetlessonCEF(m_strURL);
					//设置学生姓名的grid隐藏
					m_namegrid.Visibility = Visibility.Collapsed;
					//设置计时的grid隐藏
					m_timegrid.Visibility = Visibility.Collapsed;
					//回复grid隐藏
					m_answergrid.Visibility = Visibility.Collapsed;
					//评价类型grid隐藏
					Panel_Appraise.Visibility = Visibility.Collapsed;
					//抢答窗口显示
					m_stunamelab.Visibility = Visibility.Visible;
					//抢答label显示信息
					m_stunamelab.Text = "等待抢答中……";
					//是否抢答为false
					m_answersed = false;
					//随机抢答按钮的名称为重新抢答
					m_commonbtn.Content = EnumConstants.RESTART;
					//第一次答题为true
					m_isfirstanswer = true;
					//是否打乱全局排序为false
					BHavedQD = false;
					//向答题器发送第一次答题信号
					MQTTTool.m_staticmqtttool.SendMsgToTopic("question/21", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
					//如果是窗口不是开启的
					if (!m_isOpened)
					{
						//向头部显示窗口发送第一次答题信号
						MQTTTool.m_staticmqtttool.SendMsgToTopic("display/21", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
						//向左边显示窗口发送第一次答题信号
						MQTTTool.m_staticmqtttool.SendMsgToTopic("display/29", JsonTool.m_staticjsontool.SendFirstAnswerRequire());
					}
					// This runs after the first-answer request has gone to question/21 and, when
					// m_isOpened is false, to display/21 and display/29 as well.
					MQTTTool.m_staticmqtttool.ClearCode19_22_28_21();
				}
				//如果是抢答
				else if (anstype == EnumConstants.m_Compete)
				{
					//设置随机抢答按钮
					m_commonbtn.Content = EnumConstants.FINAL;
					//设置随机抢答的类型
					m_titlelab.Content = m_anstype;
					//设置抢人计数隐藏
					m_countlab.Visibility = Visibility.Collapsed;
					//设置统计结果隐藏
					m_explainbtn.Visibility = Visibility.Collapsed;
					//设置全选框隐藏
					m_checkbox.Visibility = Visibility.Collapsed;
					//设置右边滚动信息列表隐藏
					m_scrollviewer.Visibility = Visibility.Collapsed;
					//设置随机抢答的grid隐藏
					m_SunmitGrid.Visibility = Visibility.Hidden;
					//设置条形图按钮隐藏
					m_showquestionbtn.Visibility = Visibility.Collapsed;
					//设置重做分组抢答信号沿用的按钮
					m_Resetbtn.IsEnabled = false;
					//设置向答题器发送结束抢答
					MQTTTool.m_staticmqtttool.SendMsgToTopic("question/21", JsonTool.m_staticjsontool.StartRandomAnswer(false));
					//设置向班系统发送查询学生信息
					MQTTTool.m_staticmqtttool.SendMsgToTopic("question/47", JsonTool.m_staticjsontool.SendStuListRequire());
					//设置窗口是开启状态设置向前台浏览器发送结束抢答
					if (!m_isOpened)
					{
						// Like the random-answer branch, the display topics are only sent the stop
						// message while m_isOpened is false.
						MQTTTool.m_staticmqtttool.SendMsgToTopic("display/21", JsonTool.m_staticjsontool.StartRandomAnswer(false));
						// The same stop payload, StartRandomAnswer(false), goes to the second
						// display topic.
						MQTTTool.m_staticmqtttool.SendMsgToTopic("display/29", JsonTool.m_staticjsontool.StartRandomAnswer(false));
					}
					//设置向点阅笔发送信息清理
					MQTTTool.m_staticmqtttool.ClearCode997_18_22_28_47();
					//设置测试问题的大网格可见
					m_testquestionGrid1.Visibility = Visibility.Visible;
					//刷新大浏览器
					Resetlesson1CEF(m_strURL);
					//刷新前台浏览器
					ResetlessonCEF(m_strURL);
					//设置学生姓名的border显示
					m_stunameborder.Visibility = Visibility.Visible;
					//设置显示测试的
					m_answersborder.Visibility = Visibility.Visible;
					//设置抢答标志是开启状态
					m_randomTimer.Enabled = true;
					//设置随机抢答界面的按钮是重新抢答
					m_commonbtn.Content = EnumConstants.REAL;
					//设置抢答的标志为true
					m_israndomanswer = true;
					//设置抢答的标志为false
					bHavedSJD = false;
				}
			}
			catch (Exception ex)
			{
				// Errors from any mode's setup end up in this one log line.
				InfoLog.write("获取当前的类型的时候，出现了问题:" + ex.Message, true);
			}
		}

		/// <summary>
		/// 时间到了发送的事件
		/// </summary>
		private void TimerWindow_CountdownOverBtnEvent()
		{
			// Runs when the shared countdown ends in subjective mode; the classroom type decides
			// whether boards are force-submitted or a list message is broadcast.
			if (RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom)
			{//机器人课堂
				// For robot pens every board is passed through the normal submission handler, so
				// boards already submitted are skipped by its MAC check and aren't counted twice.
				if (StaticVariableEnum.m_PenType.ToString() == PenType.RobotPen.ToString())
				{
					foreach (StudentData items in HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection)
					{
						// Key 21 is the only value SubjectiveSubmissionReceived acts on, and true
						// marks the submission as automatic.
						SubjectiveSubmissionReceived(items.MAC, 21, true);
					}
				}
				else if (StaticVariableEnum.m_PenType == PenType.PendoPen)
				{//点阅笔课堂
					foreach (StudentData items in HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection)
					{
						// The pen-reader handler doesn't read keyValue, so 512 has no effect on
						// its result.
						PenDoSubjectiveSubmissionReceived(items.MAC, 512, true);
					}
				}

			}
			else
			{
				// Outside robot-pen classrooms nothing is marked locally; the same
				// SendHeroListInfos(null, 4, "") payload goes to both display topics and the
				// question topic.
				MQTTTool.m_staticmqtttool.SendMsgToTopic("display/21", JsonTool.m_staticjsontool.SendHeroListInfos(null, 4, ""));
				MQTTTool.m_staticmqtttool.SendMsgToTopic("display/29", JsonTool.m_staticjsontool.SendHeroListInfos(null, 4, ""));
				MQTTTool.m_staticmqtttool.SendMsgToTopic("question/21", JsonTool.m_staticjsontool.SendHeroListInfos(null, 4, ""));
			}
		}


		/// <summary>
		/// 隐藏重做按钮
		/// </summary>
		public void HideButton()
		{
			// Only disables the redo button; its visibility isn't changed.
			m_Resetbtn.IsEnabled = false;
		}

		/// <summary>
		/// 点阅笔学生提交消息响应
		/// </summary>
		/// <param name="sMac"></param>
		/// <param name="keyValue"></param>
		/// <param name="isautomatic"></param>
		public void PenDoSubjectiveSubmissionReceived(string sMac, int keyValue, bool isautomatic)
		{
			// BeginInvoke queues the update on the panel's dispatcher and returns at once, so the
			// counters aren't updated yet when this method returns.
			this.m_stupanel.Dispatcher.BeginInvoke((Action)(() =>
			{
				//如果当前的mac地址不包含发送该消息的设备mac地址
				if (this.m_stuPictureItemsList.Where((item) => item.Mac == sMac && item.submit == true).Count() == 0)
				{//向学生提交数组中添加元素
					this.m_stuPictureItemsList.Add(new stuPictureItemsList()
					{
						Mac = sMac,
						submit = true,
					});
					// Each first-time MAC raises the shared total by one.
					m_SubmissionTotal++;//提交人数加1
					//设置已经提交的和未提交人数的提示信息
					this.m_Submittedtextblock.Text = "已提交 " + this.m_SubmissionTotal + " 人";
					// The not-submitted text uses the full student list here, even though the
					// robot setup used the board count (40 students, 3 submitted gives "未提交 37
					// 人").
					this.m_NoSubmittedtextblock.Text = "未提交 " + (SysInfoData.m_staticsysinfodata.m_allstulist.Count - this.m_SubmissionTotal) + " 人";
					//刷新进度条
					this.m_personprogress.Value++;
				}
				//学生学号等于点提交的mac地址
				if (this.m_stupanel.Children.OfType<StuPictrueItem>().Count(item => item.m_MAC == sMac) > 0)
				{
					if (this.m_stupanel.Children.OfType<StuPictrueItem>().Where(item => item.m_MAC == sMac).Count() > 0)
					{
						this.m_stupanel.Children.OfType<StuPictrueItem>().Where(item => item.m_MAC == sMac).First().m_checkBox.Visibility = Visibility.Visible;
					}
				}
			}));//注册事件
		}

		/// <summary>
		/// 随机抢答学生提交消息响应
		/// </summary>
		/// <param name="sMac"></param>
		/// <param name="keyValue"></param>
		/// <param name="isautomatic"></param>
		public void SubjectiveSubmissionReceived(string sMac, int keyValue, bool isautomatic)
		{
			// The try only covers queuing the work; exceptions thrown later inside the dispatched
			// lambda aren't caught by this block.
			try
			{
				// Any keyValue other than 21 is ignored without changing state.
				if (keyValue == 21)
				{// 参数21、点击随机单选、多选答题都是课堂测试（不是抢答）
					this.m_stupanel.Dispatcher.BeginInvoke((Action)(() =>
					{
						//如果当前的mac地址不包含发送该消息的设备mac地址
						if (this.m_stuPictureItemsList.Where((item) => item.Mac == sMac && item.submit == true).Count() == 0)
						{//向学生列表中添加数据
							// The entry is stored with submit true so later calls for the same MAC
							// fail the check above.
							this.m_stuPictureItemsList.Add(new stuPictureItemsList()
							{
								Mac = sMac,
								submit = true,
							});
							m_SubmissionTotal++;//该位学生成功添加到学生提交问题队列
							//设置已经提交的和未提交人数的提示信息
							this.m_Submittedtextblock.Text = "已提交 " + this.m_SubmissionTotal + " 人";
							this.m_NoSubmittedtextblock.Text = "未提交 " + (SysInfoData.m_staticsysinfodata.m_allstulist.Count - this.m_SubmissionTotal) + " 人";
							this.m_personprogress.Value++;//设置进度条加1
						}
						// Only the first m_stuPictrueList entry with this MAC is marked, because
						// the loop breaks after it.
						foreach (var item in this.m_stuPictrueList)
						{//遍历学生提交的类的集合
							if (item.Mac == sMac)
							{//如果值学生提交的结果中由该位学生提交
								foreach (StuPictrueItem item1 in this.m_stuPictureItems)
								{
									if (item1.m_MAC == sMac)
									{//在学生提交随机抢答的UserControl中遍历学生提交结果
										// Every tile with this MAC has its label cleared, not only
										// the first.
										item1.CheckItem.Content = "";
									}
								}
								item.Submit = true;//每遍历到一个学生提交随机抢答的UserControl让对应的布尔值为true
								break;
							}
						}
						// The automatic stop applies only when m_israndomanswer is false, that is
						// outside the compete setup, which sets it to true.
						if (!m_israndomanswer)
						{
							// Once the submitted total equals the MQTT student count (for example
							// 25 of 25), the stop-answering message goes to question/21; if the
							// counts differ it is never sent.
							if ((MQTTTool.m_staticmqtttool.m_AllStuInfo.Count == m_SubmissionTotal))
							{//如果全班学生都提交了，停止答题
								MQTTTool.m_staticmqtttool.SendMsgToTopic("question/21", JsonTool.m_staticjsontool.StartRandomAnswer(false));
							}
						}
					}));//添加任务
				}
			}
			catch (Exception ex)
			{
				// Logs the error message only; the message is not shown to the user.
				InfoLog.write("学生进行签到的时候，出现了问题：" + ex.Message, true);
			}
		}

		/// <summary>
		/// 添加所有的UserControl项目到窗口中
		/// </summary>
		public void AddAllItem()
		{
			try
			{
				// The progress reset is queued at Background priority, so it runs after the text
				// updates below, which happen immediately.
				m_stupanel.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate ()
				{
					//刷新进度条
					m_personprogress.Value = 0;
				}
				);
				//判断快照路径是否为空
				if (!string.IsNullOrEmpty(strPNGPath))
				{
					System.Windows.Controls.Image imge = new System.Windows.Controls.Image();
					Uri uri = new Uri(strPNGPath, UriKind.Relative);
					imge.Source = new BitmapImage(uri);
				}
				//已提交人数为零
				m_Submittedtextblock.Text = "已提交 0 人";
				//未提交人数设置为班上在线的
				m_NoSubmittedtextblock.Text = "未提交 " + SysInfoData.m_staticsysinfodata.m_allstulist.Count + " 人";
			}
			catch (Exception ex)
			{
				// A failure here leaves the submitted texts as they were before the call.
				InfoLog.write("设置显示答题信息的时候，出现了问题：" + ex.Message, true);
			}
		}

		/// <summary>
		/// 作用是加载URL
		/// </summary>
		public void LoadURL(string url)
		{
			// If the browser control is null the link is ignored without error.
			if (cef_lesson != null)
			{
				//刷新浏览器
				cef_lesson.LoadURL(url);
			}
		}

		/// <summary>
		/// 机器人课堂在添加所有项目的方法
		/// </summary>
		public void RoBotClassAddItem()
		{
			// Neither the panel nor the tracking lists are cleared first, so a second call adds a
			// second set of tiles; on success the call ends by starting m_HandWBPointtimer at once
			// with a 50 ms period.
			try
			{
				//刷新进度条的显示
				m_personprogress.Value = 0;
				//刷新进度条显示的总值
				m_personprogress.Maximum = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
				//刷新文本框的显示文本
				m_personblock.Text = "应完成 " + HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
				//遍历班上机器人Num的的数量
				for (int i = 0; i < HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count; i++)
				{
					// FindNameByMac is called twice per board; a board whose name comes back empty
					// gets no tile but still counts in the maximum (30 boards with 2 unnamed gives
					// 28 tiles against a maximum of 30).
					if (ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC) != "")
					{
						// Each tile's right margin is set to m_rowlength, and its submit mark
						// starts hidden until a submission handler shows it.
						StuPictrueItem stuPictrueItem = new StuPictrueItem();
						//设置显示名称的Margin值
						stuPictrueItem.Margin = new Thickness(stuPictrueItem.Margin.Left, stuPictrueItem.Margin.Top, m_rowlength, stuPictrueItem.Margin.Bottom);
						//设置展示的姓名的内容
						stuPictrueItem.CheckItem.Content = "";
						//获取机器人的mac地址
						stuPictrueItem.m_MAC = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC;
						//获取机器人的名称
						stuPictrueItem.StuName = ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC);
						//查看是否有问题
						stuPictrueItem.CheckItem.Click += OnClick_CheckItem;
						//隐藏提交标志
						stuPictrueItem.m_checkBox.Visibility = Visibility.Hidden;
						//添加到学生的显示集合
						m_stuPictureItemsList.Add(new stuPictureItemsList()
						{
							Mac = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC,
							submit = false,
						});
						// The tile goes into the visible panel and into m_stuPictureItems, and its
						// MAC is tracked with submit false so the submission handlers can find it.
						m_stupanel.Children.Add(stuPictrueItem);
						//添加问题的项目到学生显示的集合
						m_stuPictureItems.Add(stuPictrueItem);
						//未选项标志
						m_checkbox.IsChecked = false;
						// Pumping the dispatcher after each tile lets the panel draw tiles while
						// the loop is still running.
						DispatcherHelper.DoEvents();
					}
				}
				//已提交文本框显示人数
				m_Submittedtextblock.Text = "已提交 " + m_SubmissionTotal + " 人";
				//未提交文本框显示人数
				m_NoSubmittedtextblock.Text = "未提交 " + (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count - m_SubmissionTotal) + " 人";
				//计数器的发送事件
				m_HandWBPointtimer.Change(0, 50);
			}
			catch (Exception ex)
			{
				// An exception stops the loop, so tiles added before it stay and the timer isn't
				// started.
				InfoLog.write("答题的时候，出现了问题：" + ex.Message, true);
			}
		}

		/// <summary>
		/// 点阅笔课堂在添加所有项目的方法
		/// </summary>
		public void PenDoClassAddItem()
		{
			// Same steps as RoBotClassAddItem over the same board collection, used for pen-reader
			// classrooms; it also adds tiles without clearing and ends by starting
			// m_HandWBPointtimer at a 50 ms period.
			try
			{
				//刷新进度条的显示
				m_personprogress.Value = 0;
				//刷新进度条显示的总值
				m_personprogress.Maximum = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
				//刷新文本框的显示文本
				m_personblock.Text = "应完成 " + HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count;
				//遍历班上机器人Num的的数量
				for (int i = 0; i < HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count; i++)
				{
					// Boards whose MAC has no name are skipped here too, while the expected total
					// still counts them.
					if (ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC) != "")
					{
						StuPictrueItem stuPictrueItem = new StuPictrueItem();
						//设置显示名称的Margin值
						stuPictrueItem.Margin = new Thickness(stuPictrueItem.Margin.Left, stuPictrueItem.Margin.Top, m_rowlength, stuPictrueItem.Margin.Bottom);
						//设置展示的姓名的内容
						stuPictrueItem.CheckItem.Content = "";
						//获取机器人的mac地址
						stuPictrueItem.m_MAC = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC;
						//获取机器人的名称
						stuPictrueItem.StuName = ManageWindows.m_staticmanagewindows.FindNameByMac(HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC);
						//查看是否有问题
						stuPictrueItem.CheckItem.Click += OnClick_CheckItem;
						//隐藏提交标志
						stuPictrueItem.m_checkBox.Visibility = Visibility.Hidden;
						//添加到学生的显示集合
						m_stuPictureItemsList.Add(new stuPictureItemsList()
						{
							Mac = HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection[i].MAC,
							submit = false,
						});
						// Tiles and tracking entries are added in the same order as the boards,
						// one pair per named board.
						m_stupanel.Children.Add(stuPictrueItem);
						//添加问题的项目到学生显示的集合
						m_stuPictureItems.Add(stuPictrueItem);
						//未选项标志
						m_checkbox.IsChecked = false;
						// Dispatcher pumping after each tile, as in the robot version.
						DispatcherHelper.DoEvents();
					}
				}
				//已提交文本框显示人数
				m_Submittedtextblock.Text = "已提交 " + m_SubmissionTotal + " 人";
				//未提交文本框显示人数
				m_NoSubmittedtextblock.Text = "未提交 " + (HandWriteBoardTool.m_HandWriteBoardTool.m_BoardCollection.Count - m_SubmissionTotal) + " 人";
				//计数器的发送事件
				m_HandWBPointtimer.Change(0, 50);
			}
			catch (Exception ex)
			{
				// On failure the counters and texts keep their earlier values and the point timer
				// stays as it was.
				InfoLog.write("答题的时候，出现了问题：" + ex.Message, true);
			}
		}
	}
}
