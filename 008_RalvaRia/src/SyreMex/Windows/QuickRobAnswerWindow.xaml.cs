/*
 * Runs a teacher-side buzz-in round, and the start/stop label is the only record of whether a
 * round is open. Starting publishes code 1 on two MQTT topics. Stopping calls ClearCode73(1) and
 * then publishes code 4. HandleRobMessage accepts only the first reply that arrives while a round
 * is open and broadcasts that student with code 3. The close button and HideWindow both send code
 * 5 and ClearCode73(0), and Window_Closing cancels every real close, so the instance stays alive
 * and is only hidden.
 */
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows {
    public partial class QuickRobAnswerWindow : Window {
        /// <summary>
        /// Close-button hover colours: the pink brush is set on mouse enter, and white restores it
        /// on leave.
        /// </summary>
        private SolidColorBrush m_red = new SolidColorBrush(Color.FromArgb(255, 0xef, 0x75, 0x8a));
        private SolidColorBrush m_white = new SolidColorBrush(Colors.White);

        /// <summary>
        /// Set while either Alt key is held, so PreviewKeyDown can swallow F4 only as part of
        /// Alt+F4. WPF reports Alt in SystemKey rather than Key.
        /// </summary>
        private bool AltDown = false;

        private double m_windowtop = 0;
        private double m_windowleft = 0;

        private System.Drawing.Point m_tOldPoint;
        private System.Drawing.Point m_tNewPoint;

        public QuickRobAnswerWindow() {
            InitializeComponent();

            try {
                // A bad icon path is swallowed, so the window still opens with its default icon.
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            } catch (Exception) { }
        }

        public void OnMouseClickCloseBtn(object sender, RoutedEventArgs e) {
            try {

                ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";

                // Putting the label back to its idle text also closes any open round, because
                // StartORStopRandomSelection and HandleRobMessage both read this text as state.
                m_StartORStopTextBlock.Text = "开始";
                m_startORStopImage.Source = new BitmapImage(new Uri("/Images/QuickROB/1.png", UriKind.Relative));

                m_PersonNameBlock.Text = "待命中...";

                // Code 5 goes only to QYMessage; the 73 topic gets ClearCode73(0) instead.
                MQTTTool.m_staticmqtttool.SendMsgToTopic("QYMessage", JsonTool.m_staticjsontool.QuickRobJson(5, "", ""));

                //清掉学生端7.3的课堂小工具消息
                MQTTTool.m_staticmqtttool.ClearCode73(0);

                // Pending layout and render work is pumped here so the reset label, image and name
                // are applied before the window hides.
                DispatcherHelper.DoEvents(); this.InvalidateMeasure(); this.UpdateLayout();

                this.Dispatcher.Invoke(() => {
                    this.Hide();
                });

                System.GC.Collect();
            } catch (Exception ex) {
                InfoLog.write("保存关闭QuickRobAnswerWindow发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }

        private void m_closebtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            try {
                m_pathclosebtn.Fill = m_red;
            } catch (Exception ex) {
                InfoLog.write("学生公告浏览窗口鼠标进入关闭按钮发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }

        private void m_closebtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            try {
                m_pathclosebtn.Fill = m_white;
            } catch (Exception ex) {
                InfoLog.write("学生公告浏览窗口鼠标离开关闭按钮发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            try {
                if (e.SystemKey == System.Windows.Input.Key.LeftAlt || e.SystemKey == System.Windows.Input.Key.RightAlt) {
                    this.AltDown = true;
                }
                else if (e.SystemKey == System.Windows.Input.Key.F4 && this.AltDown) {
                    // Marking Alt+F4 handled keeps it from reaching the system close command;
                    // Window_Closing still cancels any close that gets through.
                    e.Handled = true;
                }
            } catch (Exception ex) {
                InfoLog.write("学生公告浏览窗口预处理键盘按下事件发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }

        private void Window_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
            try {
                if (e.SystemKey == System.Windows.Input.Key.LeftAlt || e.SystemKey == System.Windows.Input.Key.RightAlt) {
                    // Releasing either Alt key clears the flag, even if the other Alt key is still
                    // held.
                    this.AltDown = false;
                }
            } catch (Exception ex) {
                InfoLog.write("学生公告浏览窗口预处理键盘松开事件发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }

        private void m_StartORStopBtn_Click(object sender, RoutedEventArgs e) {
            try {
                StartORStopRandomSelection();
            } catch (Exception ex) {
                InfoLog.write("学生公告浏览窗口开始或结束帮助老师按钮发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }

        private void StartORStopRandomSelection() {
            try {
                // Any text other than the idle label counts as running, including the running text
                // set below, so a second click stops the round.
                if (m_StartORStopTextBlock.Text == "开始") {

                    m_PersonNameBlock.Text = "待命中...";

                    m_StartORStopTextBlock.Text = "开始中...";
                    m_startORStopImage.Source = new BitmapImage(new Uri("/Images/QuickROB/2.png", UriKind.Relative));

                    // Code 1 is sent with an empty uid and name, first to QYMessage and then to
                    // the 73 topic.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("QYMessage", JsonTool.m_staticjsontool.QuickRobJson(1, "", ""));

                    //通知7.3的抢答功能开始
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DSToolFromTeacherMessage73", JsonTool.m_staticjsontool.QuickRobJson(1, "", ""));

                }
                else {

                    m_StartORStopTextBlock.Text = "开始";
                    m_startORStopImage.Source = new BitmapImage(new Uri("/Images/QuickROB/1.png", UriKind.Relative));

                    //清掉学生端7.3的课堂小工具消息
                    MQTTTool.m_staticmqtttool.ClearCode73(1);

                    // This runs after ClearCode73(1), so the clear goes out before the stop code 4
                    // on both topics.
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("QYMessage", JsonTool.m_staticjsontool.QuickRobJson(4, "", ""));

                    //通知7.3的抢答功能结束
                    MQTTTool.m_staticmqtttool.SendMsgToTopic("DSToolFromTeacherMessage73", JsonTool.m_staticjsontool.QuickRobJson(4, "", ""));
                }
            } catch (Exception ex) {
                InfoLog.write("学生公告浏览窗口开始或结束帮助老师函数发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }

        public void HandleRobMessage(string json) {
            // Invoke blocks the caller until the UI thread runs the delegate, so MQTT callbacks
            // can call this directly. The label check and reset then happen on one thread, so only
            // the first reply is accepted and later ones find the idle label and return.
            this.Dispatcher.Invoke(() => {
                if (m_StartORStopTextBlock.Text == "开始") {
                    //老师当前已经停止抢答，则不理睬
                    return;
                }

                // The round is closed before parsing. A reply without a uid or name key therefore
                // still ends the round, but it throws out of Invoke to the caller and no winner is
                // sent.
                m_StartORStopTextBlock.Text = "开始";

                // The JSON is parsed once per key. For {"uid":"7","name":"Ann"}, the label shows
                // Ann and code 3 goes out with 7 and Ann on both topics.
                string uid = JObject.Parse(json)["uid"].ToString();
                string name = JObject.Parse(json)["name"].ToString();

                m_PersonNameBlock.Text = name;

                //清掉其他端7.3的课堂小工具消息
                MQTTTool.m_staticmqtttool.ClearCode73(1);

                //抢到消息的同学
                MQTTTool.m_staticmqtttool.SendMsgToTopic("QYMessage", JsonTool.m_staticjsontool.QuickRobJson(3, uid, name));
                //通知7.3的所有同学
                MQTTTool.m_staticmqtttool.SendMsgToTopic("DSToolFromTeacherMessage73", JsonTool.m_staticjsontool.QuickRobJson(3, uid, name));
            });
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e) {
            try {
                // DragMove throws InvalidOperationException unless the left button is down, for
                // example on a right-click; that exception is caught and logged.
                DragMove();
            } catch (Exception ex) {
                InfoLog.write("学生公告浏览窗体拖动窗口发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Hides first and resets afterwards, and it leaves m_PersonNameBlock showing the last
        /// winner, unlike the close-button handler.
        /// </summary>
        public void HideWindow() {
            try {
                ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";

                Hide();

                m_StartORStopTextBlock.Text = "开始";
                m_startORStopImage.Source = new BitmapImage(new Uri("/Images/QuickROB/1.png", UriKind.Relative));

                MQTTTool.m_staticmqtttool.SendMsgToTopic("QYMessage", JsonTool.m_staticjsontool.QuickRobJson(5, "", ""));

                //清掉学生端7.3的课堂小工具消息
                MQTTTool.m_staticmqtttool.ClearCode73(0);
            } catch (Exception ex) {
                InfoLog.write("隐藏学生公告浏览窗体发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }

        public void DoEvents() {
            try {
                // The Background-priority callback queued here runs only after the nested loop
                // started by PushFrame has processed all higher-priority work such as input and
                // rendering. It then ends that loop, and the call returns.
                // Dispatcher.CurrentDispatcher ties this to the calling thread, so it must run on
                // the UI thread.
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                try {
                    Dispatcher.PushFrame(frame);
                } catch (Exception ex) {
                    InfoLog.write("中途加载过程中收到指令发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
                }
            } catch (Exception ex) {
                InfoLog.write("中途加载过程中收到指令发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Ends the nested loop started in DoEvents by clearing Continue; it always returns null.
        /// </summary>
        private object ExitFrames(object frame) {
            try {
                (frame as DispatcherFrame).Continue = false;
            } catch (Exception ex) {
                InfoLog.write("中途加载过程中收到指令发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
            return null;
        }
        #region 以下为屏蔽窗口关闭之后 再通过alt+f4 的按键触发关闭程序bug
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                // Every close is cancelled, including Alt+F4 and any programmatic Close, so the
                // window can only be hidden.
                e.Cancel = true;
            } catch (Exception ex) {
                InfoLog.write("窗口关闭发生异常:" + ex.Message + " 调用栈:" + ex.StackTrace, true);
            }
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // This runs after load, so the window first takes its XAML position and then moves 80
            // units down.
            Top = Top + 80;//老师机器抢答底部被截断的问题
        }
    }
}
