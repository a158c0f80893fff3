/*
 * Hosts a borderless, topmost, maximized window holding one OneScreenPicBox and drives it from two
 * event sources: shared start/stop requests from Screen_Event_Tool and state callbacks from the
 * picture box. Start and stop requests are moved onto the UI thread, and a start always closes the
 * current session first. Picture box states are passed on through ScreenStateReturnBack.
 * m_IsSuccess decides whether a "close" is reported or answered by reconnecting to the same IP.
 */
using MiroVio.OneScreen;
using static MiroVio.Tools.ScreenEventTool;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace MiroVio.EltaNix
{
    public partial class OneScreenForm : Form
    {
        /// <summary>
        /// True after "success"; cleared when a close or error is reported, so a later close before
        /// success triggers a retry.
        /// </summary>
        bool m_IsSuccess;
        public OneScreenForm()
        {
            InitializeComponent();
            // Must follow InitializeComponent because Prepare uses RemoteScreen, which is created
            // there.
            Prepare();
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Runs in OnShown so the recorded size is the window's size after it is shown
            // maximized.
            DynamicSize();
        }
        /// <summary>
        /// 自适应实现
        /// </summary>
        private void DynamicSize()
        { 
            // Zero means no size is recorded yet, so only the first form shown stores its size;
            // later forms leave it unchanged.
            if (Screen_Event_Tool.MainTrueWidth == 0)
            {
                Screen_Event_Tool.MainTrueWidth = this.Width;
                Screen_Event_Tool.MainTrueHeight = this.Height;
            }
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData.Equals(Keys.Escape))
            {
                // Escape minimizes instead of closing, and the key is still passed on to base
                // handling.
                this.WindowState = FormWindowState.Minimized;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// 窗体基础设计
        /// </summary>
        private void Prepare()
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);//双缓冲
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);//双缓冲
            this.RemoteScreen.PrepareToStart();
            this.RemoteScreen.ScreenState += RemoteScreen_ScreenState;
            Screen_Event_Tool.OneScreenState += Screen_Event_Tool_OneScreenState;
        }
        /// <summary>
        /// 推屏触发事件
        /// </summary>
        /// <param name="state"></param>
        /// <param name="IP"></param>
        /// <param name="name"></param>
        private void Screen_Event_Tool_OneScreenState(string state,string IP,string name)
        {
            Trace.WriteLine("接收到了触发推屏事件的消息");
            // Any exception from starting or stopping is only traced, so it never reaches whoever
            // raised the event.
            try
            {
                // States other than "start" and "stop" are ignored.
                switch (state)
                {
                    case "start":
                        {
                            StartPushScreen(IP);
                            break;
                        }
                    case "stop":
                        {
                            CloseScreen();
                            break;
                        }
                }
            }
            catch (Exception)
            {
                Trace.WriteLine("异常");
            }
        }
        /// <summary>
        /// 推屏状态回传
        /// </summary>
        /// <param name="code"></param>
        private void RemoteScreen_ScreenState(string code)
        {
            switch (code)
            {
                case "success":
                    {
                        m_IsSuccess = true;
                        Screen_Event_Tool.ScreenStateReturnBack("1", "1", "success", RemoteScreen.m_IP, "");
                        break;
                    }
                case "close":
                    {
                        // A close with no prior success means the link never came up, so it
                        // reconnects to the same m_IP without reporting; each such close starts
                        // another attempt.
                        if (m_IsSuccess == false)
                        {
                            StartPushScreen(this.RemoteScreen.m_IP);
                        }
                        else
                        {
                            m_IsSuccess = false;
                            Screen_Event_Tool.ScreenStateReturnBack("1", "1", "close", RemoteScreen.m_IP, "");
                        }
                        break;
                    }
                // Both error codes clear the success flag and are reported as "error".
                case "closeerror":
                case "error":
                    {
                        m_IsSuccess = false;
                        Screen_Event_Tool.ScreenStateReturnBack("1", "1", "error", RemoteScreen.m_IP, "");
                        break;
                    }
            }
        }
        private void StartPushScreen(string IP)
        {
            // Events can arrive off the UI thread; BeginInvoke queues the work there without
            // waiting. Closing first ends any earlier session before the new one starts.
            if (RemoteScreen.InvokeRequired)
            {
                RemoteScreen.BeginInvoke(new MethodInvoker(() =>
                {
                    RemoteScreen.CloseScreen();
                    RemoteScreen.StartPushScreen(IP);
                }));
            }
            else
            {
                RemoteScreen.CloseScreen();
                RemoteScreen.StartPushScreen(IP);
            }
        }
        private void CloseScreen()
        {
            if (RemoteScreen.InvokeRequired)
            {
                RemoteScreen.BeginInvoke(new MethodInvoker(() =>
                {
                    RemoteScreen.CloseScreen();
                }));
            }
            else
            {
                RemoteScreen.CloseScreen();
            }
        }
        private void ClosingSelf(object sender, FormClosingEventArgs e)
        {
            // Closing is refused while minimized, so the form stays alive after Escape.
            if (WindowState == FormWindowState.Minimized)
            {
                e.Cancel = true;
            }
        }
    }
}
