/*
 * Runs a small quick-answer ("抢答") window for paper-pen handwriting boards and defines a plain
 * record for one student's submission. SetDate starts a one-second DispatcherTimer countdown. Its
 * last tick tells HandWriteBoardTool to open answering and sets the status label to 答题开始. That
 * label text is shared state: ReceviedPaperPenClassInfo accepts a response only while the label
 * holds it, so the first response ends the round and shows the responder's details.
 * m_isfirstanswer decides whether the toggle button restarts or ends a round, and closing paths
 * reset the window and hide it instead of destroying it.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObteRix;
using Pri.LongPath;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass
{
    /// <summary>
    /// Field-only record of one student's submission: name, login name, submitted flag, a Mac value
    /// and a time value, each labelled through a Description attribute.
    /// </summary>
    public class StudentSubInfo
    {
        [Description("学生姓名")]
        public string Student_Name;
        [Description("学生登录名")]
        public string Login_Name;
        [Description("学生是否提交")]
        public bool Submit;
        [Description("手写板Mac地址")]
        public string Mac;
        [Description("手写板Mac地址")]
        public double time;
    }
    public partial class PaperPenFirstAnswerWindow
    {
        /// <summary>
        /// Close-button fills swapped by the hover handlers: white at rest, a pink-red (ARGB 255,
        /// 239, 117, 138) while the pointer is over it.
        /// </summary>
        private SolidColorBrush m_write = new SolidColorBrush(Colors.White);
        private SolidColorBrush m_red = new SolidColorBrush(Color.FromArgb(255, 239, 117, 138));
        /// <summary>
        /// True while an Alt key is held; Window_PreviewKeyDown uses it to recognise Alt+F4 and
        /// Window_PreviewKeyUp clears it.
        /// </summary>
        private bool AltDown;
        private bool m_answersed=false;
        /// <summary>
        /// True while a round counts as running, with the button reading 结束抢答; OnClick_Robbtn flips
        /// it to choose between restarting and ending.
        /// </summary>
        private bool m_isfirstanswer = true;
        /// <summary>
        /// Countdown value shown by DetectionDisk; SetDate resets it to 2 before every start, so
        /// this initial value is replaced on first use.
        /// </summary>
        private byte m_num = 3;
        private PaperPenAnswerTypeEnum m_paperPenAnswerTypeEnum;
        private System.Windows.Threading.DispatcherTimer m_dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    AltDown = true;
                    return;
                }
                // With Alt still held, F4 is marked handled so the default Alt+F4 close does not
                // reach the window.
                if (e.SystemKey == Key.F4 && AltDown)
                {
                    e.Handled = true;
                    return;
                }
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->Window_PreviewKeyDown:" + msg.Message, true);
            }
        }
        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    AltDown = false;
                    return;
                }
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->Window_PreviewKeyUp:" + msg.Message, true);
            }
        }
        public PaperPenFirstAnswerWindow()
        {
            InitializeComponent();
            try
            {
                this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon)); ;
            }
            catch (Exception)
            {

            }
            // The timer is only wired and given a one-second interval here; nothing starts it
            // until SetDate.
            m_dispatcherTimer.Tick += new EventHandler(DetectionDisk);
            m_dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
        }
        /// <summary>
        /// Each tick shows m_num and then decrements it, so after SetDate the label reads 2, then
        /// 1, and on the third tick 0 is immediately replaced by 答题开始 as answering starts and the
        /// timer stops.
        /// </summary>
        private void DetectionDisk(object sender, EventArgs e)
        {
            try
            {
                m_FirstAdsLab.Text = m_num.ToString();
                if (m_num == 0)
                {
                    HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer(m_paperPenAnswerTypeEnum, "", false);
                    m_dispatcherTimer.Stop();
                    m_namegrid.Visibility = Visibility.Hidden;
                    m_timegrid.Visibility = Visibility.Hidden;
                    m_answergrid.Visibility = Visibility.Hidden;
                    m_FirstAdsLab.Visibility = Visibility.Visible;
                    m_FirstAdsLab.Text = "答题开始";
                }
                // On the final tick this byte wraps from 0 to 255, but the timer is already
                // stopped and SetDate writes 2 before the next start.
                m_num--;
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->DetectionDisk:" + msg.Message, true);
            }
        }
        private void m_closebtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                m_pathclosebtn.Fill = m_red;
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->m_closebtn_MouseEnter:" + msg.Message, true);
            }
        }
        private void m_closebtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                m_pathclosebtn.Fill = m_write;
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->m_closebtn_MouseLeave:" + msg.Message, true);
            }
        }
        private void OnClick_Robbtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stopping first keeps a pending countdown tick from opening answering after the
                // round has been toggled.
                m_dispatcherTimer.Stop();
                m_isfirstanswer = !m_isfirstanswer;
                // Restart branch: SetDate restarts the countdown, whose first tick then overwrites
                // the 开始抢答 text with the number.
                if (m_isfirstanswer)
                {
                    this.SetDate(m_paperPenAnswerTypeEnum);
                    m_answersed = false;
                    m_namegrid.Visibility = Visibility.Hidden;
                    m_timegrid.Visibility = Visibility.Hidden;
                    m_answergrid.Visibility = Visibility.Hidden;
                    m_FirstAdsLab.Visibility = Visibility.Visible;
                    m_FirstAdsLab.Text = "开始抢答";
                    m_robbtn.Content = "结束抢答";
                    return;
                }
                // End branch: shows 无人作答, relabels the button to start a new round and tells the
                // board tool to stop collecting answers.
                m_answersed = true;
                if (m_FirstAdsLab.Text.ToString() == "答题开始"|| m_FirstAdsLab.Text != "未提交"|| m_FirstAdsLab.Text != "未答题"|| m_FirstAdsLab.Text != "开始抢答")
                {
                    m_namegrid.Visibility = Visibility.Hidden;
                    m_timegrid.Visibility = Visibility.Hidden;
                    m_answergrid.Visibility = Visibility.Hidden;
                    m_FirstAdsLab.Visibility = Visibility.Visible;
                    m_FirstAdsLab.Text = "无人作答";
                }
                m_robbtn.Content = "开始抢答";
                HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->OnClick_Robbtn:" + msg.Message, true);
            }
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not down, for example on a right click;
                // the catch logs that case.
                this.DragMove();
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->Window_MouseDown:" + msg.Message, true);
            }
        }
        public void HideWindow()
        {
            try
            {
                this.Hide();
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->HideWindow:" + msg.Message, true);
            }
        }
        /// <summary>
        /// Stores the answer type for DetectionDisk to pass to StartAnswer, and restarts the
        /// countdown from 2.
        /// </summary>
        public void SetDate(PaperPenAnswerTypeEnum paperPenAnswerTypeEnum)
        {
            try
            {
                this.m_paperPenAnswerTypeEnum = paperPenAnswerTypeEnum;
                m_num = 2;
                m_answersed = false;
                m_dispatcherTimer.Start();
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->SetDate:" + msg.Message, true);
            }
        }
        /// <summary>
        /// 接收回调数据
        /// </summary>
        /// <param name="resoponsTime"></param>
        /// <param name="vs"></param>
        public void ReceviedPaperPenClassInfo(double resoponsTime,List<string> vs)
        {
            try
            {
                // Callbacks can arrive off the UI thread, so the work is queued to the dispatcher;
                // exceptions inside the lambda surface there, not in this catch, and vs must hold
                // at least two entries.
                Dispatcher.BeginInvoke(new Action(() => {
                    // Only a response that arrives while answering is open is taken; once this
                    // lambda rewrites the label, later responses return here.
                    if (m_FirstAdsLab.Text.ToString() != "答题开始") return;
                    // Setting this to true makes OnClick_Robbtn flip it to false and run its end
                    // branch; that branch's 无人作答 text is then overwritten below.
                    m_isfirstanswer = true;
                    HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                    OnClick_Robbtn(null, null);
                    m_namegrid.Visibility = Visibility.Visible;
                    m_timegrid.Visibility = Visibility.Visible;
                    m_answergrid.Visibility = Visibility.Visible;
                    m_FirstAdsLab.Visibility = Visibility.Hidden;
                    // Example: vs = ["A", "B"] and resoponsTime 3.46 give the lines "A", "耗时：B"
                    // and "答题时长：3.5s".
                    m_FirstAdsLab.Text = vs[0] + Environment.NewLine + "耗时：" + vs[1] + Environment.NewLine + "答题时长：" + Math.Round(resoponsTime,1) + "s";
                    m_nametextblock.Text = vs[0];
                    m_timetextblock.Text = Math.Round(resoponsTime,1)+ "s";
                    m_answertextblock.Text = vs[1];
                }));
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->ReceviedPaperPenClassInfo:" + msg.Message, true);
            }
        }
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is recorded as the manager's current alert window before it is shown
                // modally; only a confirmed answer hides the quick-answer window.
                DsConfirmWindow dsConfirmWindow = new DsConfirmWindow("是否关闭抢答小窗口", "抢答", "否");
                ManageWindows.m_staticmanagewindows.m_alertwindow = dsConfirmWindow;
                dsConfirmWindow.ShowDialog();
                if (dsConfirmWindow.Sure)
                {
                    CloseFirstAnswerWindows();
                }
                dsConfirmWindow.Close();
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->OnMouseClickCloseBtn:" + msg.Message, true);
                return;
            }
        }
        /// <summary>
        /// Resets timer, board tool, the main window's CurrntFun and all labels to the start state,
        /// then hides; the window object is kept for reuse.
        /// </summary>
        public void CloseFirstAnswerWindows()
        {
            m_dispatcherTimer.Stop();
            ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
            HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
            m_namegrid.Visibility = Visibility.Hidden;
            m_timegrid.Visibility = Visibility.Hidden;
            m_answergrid.Visibility = Visibility.Hidden;
            m_FirstAdsLab.Visibility = Visibility.Visible;
            m_FirstAdsLab.Text = "开始抢答";
            m_robbtn.Content = "结束抢答";
            m_isfirstanswer = true;
            this.InvalidateMeasure();
            this.UpdateLayout();
 
            // Pumps pending dispatcher work so the reset layout is processed before the window is
            // hidden.
            DispatcherHelper.DoEvents();
            this.Hide();
        }
        /// <summary>
        /// Runs queued dispatcher work in a nested frame: ExitFrames is posted at Background
        /// priority, so higher-priority items such as layout and rendering run first and then the
        /// frame ends; an InvalidOperationException from PushFrame is ignored.
        /// </summary>
        public void DoEvents()
        {
            try
            {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                try
                {
                    Dispatcher.PushFrame(frame);
                }
                catch (InvalidOperationException)
                {

                }
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->DoEvents:" + msg.Message, true);
            }
        }
        /// <summary>
        /// Setting Continue to false makes Dispatcher.PushFrame in DoEvents return.
        /// </summary>
        private object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Every close request is cancelled, so the window can only be hidden and shown
                // again.
                e.Cancel = true;
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->Window_Closing:" + msg.Message, true);
            }
        }
        private void Grid_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Whenever this runs while the window itself is hidden, it performs the same reset
                // as CloseFirstAnswerWindows, but without hiding again.
                if (this.Visibility == System.Windows.Visibility.Hidden)
                {
                    m_dispatcherTimer.Stop();
                    ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                    HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
                    m_namegrid.Visibility = Visibility.Hidden;
                    m_timegrid.Visibility = Visibility.Hidden;
                    m_answergrid.Visibility = Visibility.Hidden;
                    m_FirstAdsLab.Visibility = Visibility.Visible;
                    m_FirstAdsLab.Text = "开始抢答";
                    m_robbtn.Content = "结束抢答";
                    m_isfirstanswer = true;
                    this.InvalidateMeasure();
                    this.UpdateLayout();

                    DispatcherHelper.DoEvents();
                }
            }
            catch (Exception msg)
            {
                InfoLog.write("PaperPenFirstAnswerWindow->Grid_IsVisibleChanged:" + msg.Message, true);
            }
        }
    }
}
