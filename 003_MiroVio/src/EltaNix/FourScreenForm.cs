/*
 * Shows up to four pushed remote screens in a two-by-two grid on a borderless, maximized form,
 * each slot being a picture-box control with a caption label beneath it. Commands arrive through
 * the global Screen_Event_Tool.FourScreenState event as a window number "1" to "4" plus a state,
 * and are dispatched to start, stop, enlarge or shrink one slot. Each box reports back through its
 * own ScreenState event; the matching handler updates a per-window success flag, the caption and
 * the z-order, then relays the outcome through Screen_Event_Tool.ScreenStateReturnBack. A slot is
 * shown by raising its box in front of the full-form BackImageBox and hidden by sending it behind.
 * Grid geometry comes from Screen_Event_Tool.MainTrueWidth and MainTrueHeight, and most control
 * changes in the command and callback paths are queued with BeginInvoke when InvokeRequired is
 * true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiroVio.FourScreens;
using MiroVio.Properties;
using static MiroVio.Tools.ScreenEventTool;

namespace MiroVio.EltaNix
{
    public partial class FourScreenForm : Form
    {
        /// <summary>
        /// True from RemoteScreen_1's "success" callback until its next "close", "closeerror" or
        /// "error". RemoteScreen_ScreenState_1 reads it to tell the normal end of a running push,
        /// which is reported and reset, from a close that came before any success, which is
        /// retried. It is written on whatever thread raised the callback.
        /// </summary>
        private bool m_IsSuccess_1;
        /// <summary>
        /// Same role for window 2; only RemoteScreen_ScreenState_2 sets or clears it.
        /// </summary>
        private bool m_IsSuccess_2;
        /// <summary>
        /// Same role for window 3; only RemoteScreen_ScreenState_3 sets or clears it.
        /// </summary>
        private bool m_IsSuccess_3;
        /// <summary>
        /// Same role for window 4; only RemoteScreen_ScreenState_4 sets or clears it.
        /// </summary>
        private bool m_IsSuccess_4;

        public FourScreenForm()
        {
            // InitializeComponent has to come first. Prepare dereferences the RemoteScreen fields
            // it creates, and those fields are null until it has run.
            InitializeComponent();
            Prepare();
        }

        /// <summary>
        /// The grid is sized here and not in the constructor. On the first call, DynamicSize
        /// records the form's current size, and that should be the size of the shown window, which
        /// the designer sets to Maximized.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // DynamicSize runs after base.OnShown, so any Shown handlers run before the grid is
            // laid out.
            DynamicSize();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape only minimizes the form, and the key is still passed on to the base.
            // ClosingSelf refuses to close a minimized form, so after Escape the window stays
            // alive in the minimized state.
            if (keyData.Equals(Keys.Escape))
            {
                WindowState = FormWindowState.Minimized;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// 初始化各推屏对象
        /// </summary>
        private void Prepare()
        {
            // These styles, together with the designer's DoubleBuffered, make the form paint into
            // an off-screen buffer during WM_PAINT. This reduces flicker while the boxes are
            // resized and reordered.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            //初始化推屏对象
            RemoteScreen_1.PrepareToStart();
            // Each box gets PrepareToStart before its ScreenState handler is attached. Box n is
            // wired to the handler with the same numeric suffix, so the handler, flag and label
            // numbers must stay in step.
            RemoteScreen_1.ScreenState += RemoteScreen_ScreenState_1;
            RemoteScreen_2.PrepareToStart();
            RemoteScreen_2.ScreenState += RemoteScreen_ScreenState_2;
            RemoteScreen_3.PrepareToStart();
            RemoteScreen_3.ScreenState += RemoteScreen_ScreenState_3;
            RemoteScreen_4.PrepareToStart();
            // The global FourScreenState subscription follows, after all four boxes are prepared.
            // Commands from that event therefore cannot reach a box that has not yet had
            // PrepareToStart.
            RemoteScreen_4.ScreenState += RemoteScreen_ScreenState_4;
            //初始化全局事件
            Screen_Event_Tool.FourScreenState += Screen_Event_Tool_FourScreenState;
        }

        /// <summary>
        /// 设置到初始状态
        /// </summary>
        public void SetToPrepare()
        {
            // SendToBack puts each box behind BackImageBox, which the designer anchors to cover
            // the whole form, so all four remote screens are hidden. The success flags, the slot
            // sizes and any running push on a box are left unchanged.
            RemoteScreen_1.SendToBack();
            RemoteScreen_2.SendToBack();
            RemoteScreen_3.SendToBack();
            RemoteScreen_4.SendToBack();
            // Each caption goes back to the same placeholder text that the designer assigns.
            RemoteLabel_1.Text = "\u007F等待推屏……";
            RemoteLabel_2.Text = "\u007F等待推屏……";
            RemoteLabel_3.Text = "\u007F等待推屏……";
            RemoteLabel_4.Text = "\u007F等待推屏……";
            // The labels are raised so the placeholder captions stay in front of BackImageBox and
            // of every box.
            RemoteLabel_1.BringToFront();
            RemoteLabel_2.BringToFront();
            RemoteLabel_3.BringToFront();
            RemoteLabel_4.BringToFront();
        }

        /// <summary>
        /// 动态调整窗体大小设置
        /// </summary>
        public void DynamicSize()
        {
            //若为初始值则根据自身
            if (Screen_Event_Tool.MainTrueWidth == 0)
            {
                // Only a call made while no size is stored records the form's size. Later calls,
                // and Zoom_Big and Zoom_Small, reuse the stored values even if the form has been
                // resized since, so all three lay out the same grid.
                Screen_Event_Tool.MainTrueWidth = Width;
                Screen_Event_Tool.MainTrueHeight = Height;
            }
            // Example with a stored size of 1920x1080: littleHLine = 1080/144 = 7, littleVLine =
            // 1920/256 = 7, labelHeight = 1080/24 = 45, trueWidth = 1913/2 = 956, trueHeight =
            // 1073/2 − 45 = 491, trueLittleHLine = 1073/288 = 3. All of these are integer
            // divisions that round down.
            int littleHLine = Screen_Event_Tool.MainTrueHeight / (12 * 12);
            // littleVLine is the horizontal gap between the left and right columns, and
            // littleHLine is the vertical gap between the top and bottom rows.
            int littleVLine = Screen_Event_Tool.MainTrueWidth / 256;
            int labelHeight = Screen_Event_Tool.MainTrueHeight / 24;
            int trueWidth = (Screen_Event_Tool.MainTrueWidth - littleVLine) / 2;
            // trueHeight takes one label strip out of each half-height, so every box has room for
            // its caption directly beneath it.
            int trueHeight = (Screen_Event_Tool.MainTrueHeight - littleHLine) / 2 - labelHeight;
            // trueLittleHLine is taken off the lower boxes' heights and added to the lower labels'
            // y position, so the bottom row is laid out slightly differently from the top row.
            int trueLittleHLine = (Screen_Event_Tool.MainTrueHeight - littleHLine) / 288;
            //动态调整
            //1
            RemoteScreen_1.Size = new Size(trueWidth, trueHeight);
            // Slot 1 is top-left. With the example sizes, the box is 956x491 at (0,0) and its
            // label is 956x45 at (0,491).
            RemoteScreen_1.Location = new Point(0, 0);
            RemoteLabel_1.Size = new Size(trueWidth, labelHeight);
            RemoteLabel_1.Location = new Point(0, trueHeight);
            // The caption font is reassigned at 11pt. Zoom_Big switches a label to 18pt, and
            // Zoom_Small restores 11pt with these same arguments.
            RemoteLabel_1.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                ((byte)(134)));
            //2
            RemoteScreen_2.Size = new Size(trueWidth, trueHeight);
            // The right column starts after trueWidth plus the column gap: x = 956 + 7 = 963 in
            // the example.
            RemoteScreen_2.Location = new Point(trueWidth + littleVLine, 0);
            RemoteLabel_2.Size = new Size(trueWidth, labelHeight);
            RemoteLabel_2.Location = new Point(trueWidth + littleVLine, trueHeight);
            RemoteLabel_2.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                ((byte)(134)));
            //3
            RemoteScreen_3.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
            // The lower row starts below the top box, its label and the row gap: y = 491 + 45 + 7
            // = 543, with a box height of 491 − 3 = 488 in the example.
            RemoteScreen_3.Location = new Point(0, trueHeight + labelHeight + littleHLine);
            RemoteLabel_3.Size = new Size(trueWidth, labelHeight);
            // Lower label y = 2 × 491 + 45 + 3 = 1030 in the example.
            RemoteLabel_3.Location = new Point(0, 2 * trueHeight + labelHeight + trueLittleHLine);
            RemoteLabel_3.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                ((byte)(134)));
            //4
            RemoteScreen_4.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
            // Slot 4 combines the right column's x with the lower row's height and y.
            RemoteScreen_4.Location = new Point(trueWidth + littleVLine, trueHeight + labelHeight + littleHLine);
            RemoteLabel_4.Size = new Size(trueWidth, labelHeight);
            // Lower-right label: x = 963 and y = 1030 in the example.
            RemoteLabel_4.Location = new Point(trueWidth + littleVLine, 2 * trueHeight + labelHeight + trueLittleHLine);
            RemoteLabel_4.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                ((byte)(134)));
            //抬起label
            RemoteLabel_1.BringToFront();
            // The four labels are raised last, so after resizing every caption sits above the
            // boxes and BackImageBox.
            RemoteLabel_2.BringToFront();
            RemoteLabel_3.BringToFront();
            RemoteLabel_4.BringToFront();
        }

        /// <summary>
        /// 超级工具事件处理
        /// </summary>
        /// <param name="local">哪个窗，1,2,3,4</param>
        /// <param name="state">start,stop,zoom_big,zoom_small</param>
        /// <param name="IP">推屏IP</param>
        /// <param name="name">applet名</param>
        private void Screen_Event_Tool_FourScreenState(string local, string state, string IP, string name)
        {
            // Any exception thrown by the dispatched methods is caught and discarded here. The
            // event source never sees it, and nothing is reported back through
            // ScreenStateReturnBack.
            try
            {
                // States are compared as exact, case-sensitive strings, and an unknown state is
                // ignored. IP is used only by "start", and an unknown window number is ignored by
                // every called method's own switch.
                switch (state)
                {
                    case "start": StartPushScreen(local, IP, name); break;
                    // "stop" goes through CloseScreen, which first shrinks the window back to its
                    // grid slot and then closes and hides the box.
                    case "stop": CloseScreen(local); break;
                    case "zoom_big": Zoom_Big(local, name); break;
                    case "zoom_small": Zoom_Small(local, name); break;
                    default: break;
                }
            }
            catch(Exception ) { }
        }

        /// <summary>
        /// 推屏1事件回调函数
        /// </summary>
        /// <param name="code">回调码</param>
        private void RemoteScreen_ScreenState_1(string code)
        {
            // code is one of "success", "close", "closeerror" or "error" as raised by
            // RemoteScreen_1; any other value is ignored. Every report from this handler passes
            // the constant "4" first and window "1" second, then the box's m_IP.
            switch (code)
            {
                case "success":
                    // The flag is set at once on the raising thread, while BringToFront may be
                    // queued. The "success" report can therefore go out before the box is actually
                    // raised in front of BackImageBox.
                    m_IsSuccess_1 = true;
                    if (RemoteScreen_1.InvokeRequired)
                        RemoteScreen_1.BeginInvoke((MethodInvoker)(() => { RemoteScreen_1.BringToFront(); }));
                    else RemoteScreen_1.BringToFront();
                    Screen_Event_Tool.ScreenStateReturnBack("4", "1", "success", RemoteScreen_1.m_IP, "");
                    break;
                case "close":
                    // A close after success is the normal end: the flag is cleared, "close" is
                    // reported with an empty name, the placeholder is restored and the slot is
                    // hidden. If the flag is clear, the push closed before it ever succeeded, so
                    // the same IP is pushed again with the current caption as the name.
                    if (m_IsSuccess_1)
                    {
                        m_IsSuccess_1 = false;
                        Screen_Event_Tool.ScreenStateReturnBack("4", "1", "close", RemoteScreen_1.m_IP, "");
                        // CloseScreenWithoutAction shrinks and hides the slot without calling
                        // CloseScreen on the box, unlike the CloseScreen path used for a "stop"
                        // command.
                        if (RemoteLabel_1.InvokeRequired)
                            RemoteLabel_1.BeginInvoke((MethodInvoker)(() =>
                            {
                                RemoteLabel_1.Text = "\u007F等待推屏……";
                                CloseScreenWithoutAction("1");
                            }));
                        else
                        {
                            RemoteLabel_1.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("1");
                        }
                    }
                    else StartPushScreen("1", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                    break;
                case "closeerror":
                    // "closeerror" and "error" are handled the same way. The flag is cleared
                    // whatever its value, and both report the state "error".
                    m_IsSuccess_1 = false;
                    if (RemoteLabel_1.InvokeRequired)
                        RemoteLabel_1.BeginInvoke((MethodInvoker)(() =>
                        {
                            // The report reads the caption before it is overwritten, so it carries
                            // the name shown for the failed push. Swapping these two steps would
                            // report the placeholder text instead.
                            Screen_Event_Tool.ScreenStateReturnBack("4", "1", "error", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                            RemoteLabel_1.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("1");
                        }));
                    else
                    {
                        // Same order as the queued branch: report with the current caption first,
                        // then reset it and hide the slot.
                        Screen_Event_Tool.ScreenStateReturnBack("4", "1", "error", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                        RemoteLabel_1.Text = "\u007F等待推屏……";
                        CloseScreenWithoutAction("1");
                    }
                    break;
                case "error":
                    // Identical to the "closeerror" case.
                    m_IsSuccess_1 = false;
                    if (RemoteLabel_1.InvokeRequired)
                        RemoteLabel_1.BeginInvoke((MethodInvoker)(() =>
                        {
                            Screen_Event_Tool.ScreenStateReturnBack("4", "1", "error", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                            RemoteLabel_1.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("1");
                        }));
                    else
                    {
                        Screen_Event_Tool.ScreenStateReturnBack("4", "1", "error", RemoteScreen_1.m_IP, RemoteLabel_1.Text);
                        RemoteLabel_1.Text = "\u007F等待推屏……";
                        CloseScreenWithoutAction("1");
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 推屏2事件回调函数
        /// </summary>
        /// <param name="code">回调码</param>
        private void RemoteScreen_ScreenState_2(string code)
        {
            // Handles RemoteScreen_2's callbacks with the same four cases as window 1, reporting
            // window "2" and updating m_IsSuccess_2 and RemoteLabel_2.
            switch (code)
            {
                case "success":
                    // Set immediately, while raising the box may be queued, as for window 1.
                    m_IsSuccess_2 = true;
                    if (RemoteScreen_2.InvokeRequired)
                        RemoteScreen_2.BeginInvoke((MethodInvoker)(() => { RemoteScreen_2.BringToFront(); }));
                    else RemoteScreen_2.BringToFront();
                    Screen_Event_Tool.ScreenStateReturnBack("4", "2", "success", RemoteScreen_2.m_IP, "");
                    break;
                case "close":
                    // m_IsSuccess_2 decides between reporting "close" and retrying the push with
                    // RemoteScreen_2's IP and RemoteLabel_2's caption.
                    if (m_IsSuccess_2)
                    {
                        m_IsSuccess_2 = false;
                        Screen_Event_Tool.ScreenStateReturnBack("4", "2", "close", RemoteScreen_2.m_IP, "");
                        if (RemoteLabel_2.InvokeRequired)
                            RemoteLabel_2.BeginInvoke((MethodInvoker)(() =>
                            {
                                RemoteLabel_2.Text = "\u007F等待推屏……";
                                CloseScreenWithoutAction("2");
                            }));
                        else
                        {
                            RemoteLabel_2.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("2");
                        }
                    }
                    else StartPushScreen("2", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                    break;
                case "closeerror":
                    m_IsSuccess_2 = false;
                    if (RemoteLabel_2.InvokeRequired)
                        RemoteLabel_2.BeginInvoke((MethodInvoker)(() =>
                        {
                            // The caption is read for the report before it is reset to the
                            // placeholder.
                            Screen_Event_Tool.ScreenStateReturnBack("4", "2", "error", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                            RemoteLabel_2.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("2");
                        }));
                    else
                    {
                        Screen_Event_Tool.ScreenStateReturnBack("4", "2", "error", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                        RemoteLabel_2.Text = "\u007F等待推屏……";
                        CloseScreenWithoutAction("2");
                    }
                    break;
                case "error":
                    // Same handling as "closeerror".
                    m_IsSuccess_2 = false;
                    if (RemoteLabel_2.InvokeRequired)
                        RemoteLabel_2.BeginInvoke((MethodInvoker)(() =>
                        {
                            Screen_Event_Tool.ScreenStateReturnBack("4", "2", "error", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                            RemoteLabel_2.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("2");
                        }));
                    else
                    {
                        Screen_Event_Tool.ScreenStateReturnBack("4", "2", "error", RemoteScreen_2.m_IP, RemoteLabel_2.Text);
                        RemoteLabel_2.Text = "\u007F等待推屏……";
                        CloseScreenWithoutAction("2");
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 推屏3事件回调函数
        /// </summary>
        /// <param name="code">回调码</param>
        private void RemoteScreen_ScreenState_3(string code)
        {
            // Handles RemoteScreen_3's callbacks with the same four cases, reporting window "3"
            // and updating m_IsSuccess_3 and RemoteLabel_3.
            switch (code)
            {
                case "success":
                    m_IsSuccess_3 = true;
                    if (RemoteScreen_3.InvokeRequired)
                        RemoteScreen_3.BeginInvoke((MethodInvoker)(() => { RemoteScreen_3.BringToFront(); }));
                    else RemoteScreen_3.BringToFront();
                    Screen_Event_Tool.ScreenStateReturnBack("4", "3", "success", RemoteScreen_3.m_IP, "");
                    break;
                case "close":
                    // A close with m_IsSuccess_3 clear restarts the push rather than reporting it.
                    if (m_IsSuccess_3)
                    {
                        m_IsSuccess_3 = false;
                        Screen_Event_Tool.ScreenStateReturnBack("4", "3", "close", RemoteScreen_3.m_IP, "");
                        if (RemoteLabel_3.InvokeRequired)
                            RemoteLabel_3.BeginInvoke((MethodInvoker)(() =>
                            {
                                RemoteLabel_3.Text = "\u007F等待推屏……";
                                CloseScreenWithoutAction("3");
                            }));
                        else
                        {
                            RemoteLabel_3.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("3");
                        }
                    }
                    else StartPushScreen("3", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                    break;
                case "closeerror":
                    m_IsSuccess_3 = false;
                    if (RemoteLabel_3.InvokeRequired)
                        RemoteLabel_3.BeginInvoke((MethodInvoker)(() =>
                        {
                            // The report carries RemoteLabel_3's text before the reset overwrites
                            // it.
                            Screen_Event_Tool.ScreenStateReturnBack("4", "3", "error", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                            RemoteLabel_3.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("3");
                        }));
                    else
                    {
                        Screen_Event_Tool.ScreenStateReturnBack("4", "3", "error", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                        RemoteLabel_3.Text = "\u007F等待推屏……";
                        CloseScreenWithoutAction("3");
                    }
                    break;
                case "error":
                    m_IsSuccess_3 = false;
                    if (RemoteLabel_3.InvokeRequired)
                        RemoteLabel_3.BeginInvoke((MethodInvoker)(() =>
                        {
                            Screen_Event_Tool.ScreenStateReturnBack("4", "3", "error", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                            RemoteLabel_3.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("3");
                        }));
                    else
                    {
                        Screen_Event_Tool.ScreenStateReturnBack("4", "3", "error", RemoteScreen_3.m_IP, RemoteLabel_3.Text);
                        RemoteLabel_3.Text = "\u007F等待推屏……";
                        CloseScreenWithoutAction("3");
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 推屏4事件回调函数
        /// </summary>
        /// <param name="code">回调码</param>
        private void RemoteScreen_ScreenState_4(string code)
        {
            // Handles RemoteScreen_4's callbacks with the same four cases, reporting window "4"
            // and updating m_IsSuccess_4 and RemoteLabel_4.
            switch (code)
            {
                case "success":
                    m_IsSuccess_4 = true;
                    if (RemoteScreen_4.InvokeRequired)
                        RemoteScreen_4.BeginInvoke((MethodInvoker)(() => { RemoteScreen_4.BringToFront(); }));
                    else RemoteScreen_4.BringToFront();
                    Screen_Event_Tool.ScreenStateReturnBack("4", "4", "success", RemoteScreen_4.m_IP, "");
                    break;
                case "close":
                    // A close with m_IsSuccess_4 clear restarts the push rather than reporting it.
                    if (m_IsSuccess_4)
                    {
                        m_IsSuccess_4 = false;
                        Screen_Event_Tool.ScreenStateReturnBack("4", "4", "close", RemoteScreen_4.m_IP, "");
                        if (RemoteLabel_4.InvokeRequired)
                            RemoteLabel_4.BeginInvoke((MethodInvoker)(() =>
                            {
                                RemoteLabel_4.Text = "\u007F等待推屏……";
                                CloseScreenWithoutAction("4");
                            }));
                        else
                        {
                            RemoteLabel_4.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("4");
                        }
                    }
                    else StartPushScreen("4", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                    break;
                case "closeerror":
                    m_IsSuccess_4 = false;
                    if (RemoteLabel_4.InvokeRequired)
                        RemoteLabel_4.BeginInvoke((MethodInvoker)(() =>
                        {
                            // The report carries RemoteLabel_4's text before the reset overwrites
                            // it.
                            Screen_Event_Tool.ScreenStateReturnBack("4", "4", "error", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                            RemoteLabel_4.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("4");
                        }));
                    else
                    {
                        Screen_Event_Tool.ScreenStateReturnBack("4", "4", "error", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                        RemoteLabel_4.Text = "\u007F等待推屏……";
                        CloseScreenWithoutAction("4");
                    }
                    break;
                case "error":
                    m_IsSuccess_4 = false;
                    if (RemoteLabel_4.InvokeRequired)
                        RemoteLabel_4.BeginInvoke((MethodInvoker)(() =>
                        {
                            Screen_Event_Tool.ScreenStateReturnBack("4", "4", "error", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                            RemoteLabel_4.Text = "\u007F等待推屏……";
                            CloseScreenWithoutAction("4");
                        }));
                    else
                    {
                        Screen_Event_Tool.ScreenStateReturnBack("4", "4", "error", RemoteScreen_4.m_IP, RemoteLabel_4.Text);
                        RemoteLabel_4.Text = "\u007F等待推屏……";
                        CloseScreenWithoutAction("4");
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 命令某个推屏开始推屏
        /// </summary>
        /// <param name="local">哪个窗，1,2,3,4</param>
        /// <param name="IP">推屏IP</param>
        /// <param name="name">applet名</param>
        private void StartPushScreen(string local, string IP, string name)
        {
            // Restarts one slot: any earlier push on the box is closed, the box is raised, the
            // push to IP is started, the box is raised again, and then the caption shows name. The
            // success flag is not touched here; only the "success" callback sets it.
            switch (local)
            {
                case "1":
                    // The box and label updates are posted as two separate BeginInvoke calls, box
                    // first, to the same UI thread.
                    if (RemoteScreen_1.InvokeRequired)
                        RemoteScreen_1.BeginInvoke((MethodInvoker)(() =>
                        {
                            // CloseScreen comes before StartPushScreen, so a box that is already
                            // pushing stops before the new IP starts.
                            RemoteScreen_1.CloseScreen();
                            RemoteScreen_1.BringToFront();
                            RemoteScreen_1.StartPushScreen(IP);
                            RemoteScreen_1.BringToFront();
                        }));
                    else
                    {
                        RemoteScreen_1.CloseScreen();
                        RemoteScreen_1.BringToFront();
                        RemoteScreen_1.StartPushScreen(IP);
                        RemoteScreen_1.BringToFront();
                    }
                    // The caption set here is the text that the error paths later pass back as the
                    // name, and that a close-before-success retry reuses.
                    if (RemoteLabel_1.InvokeRequired)
                        RemoteLabel_1.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteLabel_1.Text = name;
                        }));
                    else RemoteLabel_1.Text = name;
                    break;
                // Window 2 follows the same sequence on RemoteScreen_2 and RemoteLabel_2.
                case "2":
                    if (RemoteScreen_2.InvokeRequired)
                        RemoteScreen_2.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteScreen_2.CloseScreen();
                            RemoteScreen_2.BringToFront();
                            RemoteScreen_2.StartPushScreen(IP);
                            RemoteScreen_2.BringToFront();
                        }));
                    else
                    {
                        RemoteScreen_2.CloseScreen();
                        RemoteScreen_2.BringToFront();
                        RemoteScreen_2.StartPushScreen(IP);
                        RemoteScreen_2.BringToFront();
                    }
                    if (RemoteLabel_2.InvokeRequired)
                        RemoteLabel_2.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteLabel_2.Text = name;
                        }));
                    else RemoteLabel_2.Text = name;
                    break;
                // Window 3 follows the same sequence on RemoteScreen_3 and RemoteLabel_3.
                case "3":
                    if (RemoteScreen_3.InvokeRequired)
                        RemoteScreen_3.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteScreen_3.CloseScreen();
                            RemoteScreen_3.BringToFront();
                            RemoteScreen_3.StartPushScreen(IP);
                            RemoteScreen_3.BringToFront();
                        }));
                    else
                    {
                        RemoteScreen_3.CloseScreen();
                        RemoteScreen_3.BringToFront();
                        RemoteScreen_3.StartPushScreen(IP);
                        RemoteScreen_3.BringToFront();
                    }
                    if (RemoteLabel_3.InvokeRequired)
                        RemoteLabel_3.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteLabel_3.Text = name;
                        }));
                    else RemoteLabel_3.Text = name;
                    break;
                // Window 4 follows the same sequence on RemoteScreen_4 and RemoteLabel_4.
                case "4":
                    if (RemoteScreen_4.InvokeRequired)
                        RemoteScreen_4.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteScreen_4.CloseScreen();
                            RemoteScreen_4.BringToFront();
                            RemoteScreen_4.StartPushScreen(IP);
                            RemoteScreen_4.BringToFront();
                        }));
                    else
                    {
                        RemoteScreen_4.CloseScreen();
                        RemoteScreen_4.BringToFront();
                        RemoteScreen_4.StartPushScreen(IP);
                        RemoteScreen_4.BringToFront();
                    }
                    if (RemoteLabel_4.InvokeRequired)
                        RemoteLabel_4.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteLabel_4.Text = name;
                        }));
                    else RemoteLabel_4.Text = name;
                    break;
                // Any other window number starts nothing and leaves every caption unchanged.
                default: break;
            }
        }

        /// <summary>
        /// 停止窗口推屏——不操作
        /// </summary>
        /// <param name="local">哪个窗，1,2,3,4</param>
        private void CloseScreenWithoutAction(string local)
        {
            // Zoom_Small first restores the grid background and the slot's grid size and position,
            // so a window that was enlarged is not left full-size when it is shown again. The box
            // is then sent behind BackImageBox.
            Zoom_Small(local, "\u007F等待推屏……");
            // Hides only the box; the caller has already reset the caption.
            switch (local)
            {
                case "1":
                    if (RemoteScreen_1.InvokeRequired)
                        RemoteScreen_1.BeginInvoke((MethodInvoker)(() => { RemoteScreen_1.SendToBack(); }));
                    else RemoteScreen_1.SendToBack();
                    break;
                case "2":
                    if (RemoteScreen_2.InvokeRequired)
                        RemoteScreen_2.BeginInvoke((MethodInvoker)(() => { RemoteScreen_2.SendToBack(); }));
                    else RemoteScreen_2.SendToBack();
                    break;
                case "3":
                    if (RemoteScreen_3.InvokeRequired)
                        RemoteScreen_3.BeginInvoke((MethodInvoker)(() => { RemoteScreen_3.SendToBack(); }));
                    else RemoteScreen_3.SendToBack();
                    break;
                case "4":
                    if (RemoteScreen_4.InvokeRequired)
                        RemoteScreen_4.BeginInvoke((MethodInvoker)(() => { RemoteScreen_4.SendToBack(); }));
                    else RemoteScreen_4.SendToBack();
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 停止某个推屏
        /// </summary>
        /// <param name="local">哪个窗，1,2,3,4</param>
        private void CloseScreen(string local)
        {
            // Does the same restore as CloseScreenWithoutAction, but also calls the box's own
            // CloseScreen before hiding it. The caption and the success flag are not changed here.
            Zoom_Small(local, "\u007F等待推屏……");
            switch (local)
            {
                case "1":
                    if (RemoteScreen_1.InvokeRequired)
                        RemoteScreen_1.BeginInvoke((MethodInvoker)(() =>
                        {
                            // CloseScreen and SendToBack run inside one queued call, so the box is
                            // stopped before it is hidden.
                            RemoteScreen_1.CloseScreen();
                            RemoteScreen_1.SendToBack();
                        }));
                    else
                    {
                        RemoteScreen_1.CloseScreen();
                        RemoteScreen_1.SendToBack();
                    }
                    break;
                case "2":
                    if (RemoteScreen_2.InvokeRequired)
                        RemoteScreen_2.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteScreen_2.CloseScreen();
                            RemoteScreen_2.SendToBack();
                        }));
                    else
                    {
                        RemoteScreen_2.CloseScreen();
                        RemoteScreen_2.SendToBack();
                    }
                    break;
                case "3":
                    if (RemoteScreen_3.InvokeRequired)
                        RemoteScreen_3.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteScreen_3.CloseScreen();
                            RemoteScreen_3.SendToBack();
                        }));
                    else
                    {
                        RemoteScreen_3.CloseScreen();
                        RemoteScreen_3.SendToBack();
                    }
                    break;
                case "4":
                    if (RemoteScreen_4.InvokeRequired)
                        RemoteScreen_4.BeginInvoke((MethodInvoker)(() =>
                        {
                            RemoteScreen_4.CloseScreen();
                            RemoteScreen_4.SendToBack();
                        }));
                    else
                    {
                        RemoteScreen_4.CloseScreen();
                        RemoteScreen_4.SendToBack();
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 放大某个屏幕
        /// </summary>
        /// <param name="local">哪个窗，1,2,3,4</param>
        /// <param name="name">要显示名字</param>
        private void Zoom_Big(string local, string name)
        {
            // Uses the size DynamicSize stored on Screen_Event_Tool, as Zoom_Small does.
            int fullWidth = Screen_Event_Tool.MainTrueWidth == 0 ? Width : Screen_Event_Tool.MainTrueWidth;
            int fullHeight = Screen_Event_Tool.MainTrueHeight == 0 ? Height : Screen_Event_Tool.MainTrueHeight;
            // The 144 divisor equals DynamicSize's 12 * 12, so the row gap here matches the grid.
            int littleHLine = fullHeight / 144;
            int littleVLine = fullWidth / 256;
            int labelHeight = fullHeight / 24;
            int trueWidth = (fullWidth - littleVLine) / 2;
            int trueHeight = (fullHeight - littleHLine) / 2 - labelHeight;
            int trueLittleHLine = (fullHeight - littleHLine) / 288;
            // labelHeight2 is twice the grid label height: 1080/12 = 90 for a stored height of
            // 1080.
            int labelHeight2 = fullHeight / 12;
            // The form background switches to the single-screen image, and Zoom_Small switches it
            // back.
            BackgroundImage = Resources.PushScreen;
            // Only the chosen window is moved. The other three keep their grid places, but once
            // the chosen box and label are raised they are behind it.
            switch (local)
            {
                case "1":
                    if (RemoteScreen_1.InvokeRequired)
                        RemoteScreen_1.BeginInvoke((MethodInvoker)(() =>
                        {
                            //z轴抬起
                            RemoteScreen_1.BringToFront();
                            // With 1920x1080 stored, the box becomes 1920 wide and 1080 − 7 − 90 =
                            // 983 high at (0,0).
                            RemoteScreen_1.Location = new Point(0, 0);
                            RemoteScreen_1.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    else
                    {
                        //z轴抬起
                        RemoteScreen_1.BringToFront();
                        RemoteScreen_1.Location = new Point(0, 0);
                        RemoteScreen_1.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_1.InvokeRequired)
                        RemoteLabel_1.BeginInvoke((MethodInvoker)(() =>
                        {
                            //z轴抬起
                            RemoteLabel_1.BringToFront();
                            // The label fills the 90-pixel strip under the enlarged box, at y =
                            // 983 in the example, with an 18pt font.
                            RemoteLabel_1.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_1.Size = new Size(fullWidth, labelHeight2);
                            RemoteLabel_1.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point,
                                ((byte)(134)));
                        }));
                    else
                    {
                        //z轴抬起
                        RemoteLabel_1.BringToFront();
                        RemoteLabel_1.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_1.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_1.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point,
                            ((byte)(134)));
                    }
                    break;
                case "2":
                    if (RemoteScreen_2.InvokeRequired)
                        RemoteScreen_2.BeginInvoke((MethodInvoker)(() =>
                        {
                            //z轴抬起
                            RemoteScreen_2.BringToFront();
                            // Window 2 is moved to the form's top-left corner as well, so an
                            // enlarged window always starts at (0,0) whichever slot it came from.
                            RemoteScreen_2.Location = new Point(0, 0);
                            RemoteScreen_2.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    else
                    {
                        //z轴抬起
                        RemoteScreen_2.BringToFront();
                        RemoteScreen_2.Location = new Point(0, 0);
                        RemoteScreen_2.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_2.InvokeRequired)
                        RemoteLabel_2.BeginInvoke((MethodInvoker)(() =>
                        {
                            //z轴抬起
                            RemoteLabel_2.BringToFront();
                            RemoteLabel_2.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_2.Size = new Size(fullWidth, labelHeight2);
                            RemoteLabel_2.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point,
                                ((byte)(134)));
                        }));
                    else
                    {
                        //z轴抬起
                        RemoteLabel_2.BringToFront();
                        RemoteLabel_2.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_2.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_2.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point,
                            ((byte)(134)));
                    }
                    break;
                case "3":
                    if (RemoteScreen_3.InvokeRequired)
                        RemoteScreen_3.BeginInvoke((MethodInvoker)(() =>
                        {
                            //z轴抬起
                            RemoteScreen_3.BringToFront();
                            // Same full-width geometry for window 3.
                            RemoteScreen_3.Location = new Point(0, 0);
                            RemoteScreen_3.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    else
                    {
                        //z轴抬起
                        RemoteScreen_3.BringToFront();
                        RemoteScreen_3.Location = new Point(0, 0);
                        RemoteScreen_3.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_3.InvokeRequired)
                        RemoteLabel_3.BeginInvoke((MethodInvoker)(() =>
                        {
                            //z轴抬起
                            RemoteLabel_3.BringToFront();
                            RemoteLabel_3.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_3.Size = new Size(fullWidth, labelHeight2);
                            RemoteLabel_3.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point,
                                ((byte)(134)));
                        }));
                    else
                    {
                        //z轴抬起
                        RemoteLabel_3.BringToFront();
                        RemoteLabel_3.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_3.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_3.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point,
                            ((byte)(134)));
                    }
                    break;
                case "4":
                    if (RemoteScreen_4.InvokeRequired)
                        RemoteScreen_4.BeginInvoke((MethodInvoker)(() =>
                        {
                            //z轴抬起
                            RemoteScreen_4.BringToFront();
                            // Same full-width geometry for window 4.
                            RemoteScreen_4.Location = new Point(0, 0);
                            RemoteScreen_4.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                        }));
                    else
                    {
                        //z轴抬起
                        RemoteScreen_4.BringToFront();
                        RemoteScreen_4.Location = new Point(0, 0);
                        RemoteScreen_4.Size = new Size(fullWidth, fullHeight - littleHLine - labelHeight2);
                    }
                    if (RemoteLabel_4.InvokeRequired)
                        RemoteLabel_4.BeginInvoke((MethodInvoker)(() =>
                        {
                            //z轴抬起
                            RemoteLabel_4.BringToFront();
                            RemoteLabel_4.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                            RemoteLabel_4.Size = new Size(fullWidth, labelHeight2);
                            RemoteLabel_4.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point,
                                ((byte)(134)));
                        }));
                    else
                    {
                        //z轴抬起
                        RemoteLabel_4.BringToFront();
                        RemoteLabel_4.Location = new Point(0, fullHeight - littleHLine - labelHeight2);
                        RemoteLabel_4.Size = new Size(fullWidth, labelHeight2);
                        RemoteLabel_4.Font = new Font("微软雅黑", 18f, FontStyle.Bold, GraphicsUnit.Point,
                            ((byte)(134)));
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 缩小某个屏幕
        /// </summary>
        /// <param name="local">哪个窗，1,2,3,4</param>
        /// <param name="name">要显示名字</param>
        private void Zoom_Small(string local, string name)
        {
            // Uses the size DynamicSize stored on Screen_Event_Tool, so the grid matches
            // DynamicSize. The form's current size is used only while none is stored yet.
            int fullWidth = Screen_Event_Tool.MainTrueWidth == 0 ? Width : Screen_Event_Tool.MainTrueWidth;
            int fullHeight = Screen_Event_Tool.MainTrueHeight == 0 ? Height : Screen_Event_Tool.MainTrueHeight;
            // Same 144 divisor as in Zoom_Big, equal to DynamicSize's 12 * 12, so the restored
            // slot lines up with the grid.
            int littleHLine = fullHeight / 144;
            int littleVLine = fullWidth / 256;
            int labelHeight = fullHeight / 24;
            int trueWidth = (fullWidth - littleVLine) / 2;
            int trueHeight = (fullHeight - littleHLine) / 2 - labelHeight;
            int trueLittleHLine = (fullHeight - littleHLine) / 288;
            // The grid background is restored for any value of local, including one that matches
            // no case.
            BackgroundImage = Resources.FourScreenWait;
            // Each case writes the size and position that DynamicSize gives the slot and restores
            // the 11pt caption font. The z-order is not changed here.
            switch (local)
            {
                case "1":
                    if (RemoteScreen_1.InvokeRequired)
                        RemoteScreen_1.BeginInvoke((MethodInvoker)(() =>
                        {
                            //站位
                            RemoteScreen_1.Size = new Size(trueWidth, trueHeight);
                            // Slot 1 returns to the top-left, at (0,0), sized trueWidth x
                            // trueHeight.
                            RemoteScreen_1.Location = new Point(0, 0);
                        }));
                    else
                    {
                        //站位
                        RemoteScreen_1.Size = new Size(trueWidth, trueHeight);
                        RemoteScreen_1.Location = new Point(0, 0);
                    }
                    if (RemoteLabel_1.InvokeRequired)
                        RemoteLabel_1.BeginInvoke((MethodInvoker)(() =>
                        {
                            //站位
                            RemoteLabel_1.Size = new Size(trueWidth, labelHeight);
                            RemoteLabel_1.Location = new Point(0, trueHeight);
                            RemoteLabel_1.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                                ((byte)(134)));
                        }));
                    else
                    {
                        //站位
                        RemoteLabel_1.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_1.Location = new Point(0, trueHeight);
                        RemoteLabel_1.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                            ((byte)(134)));
                    }
                    break;
                case "2":
                    if (RemoteScreen_2.InvokeRequired)
                        RemoteScreen_2.BeginInvoke((MethodInvoker)(() =>
                        {
                            //站位
                            RemoteScreen_2.Size = new Size(trueWidth, trueHeight);
                            // Slot 2 returns to the right column, at x = trueWidth + littleVLine.
                            RemoteScreen_2.Location = new Point(trueWidth + littleVLine, 0);
                        }));
                    else
                    {
                        //站位
                        RemoteScreen_2.Size = new Size(trueWidth, trueHeight);
                        RemoteScreen_2.Location = new Point(trueWidth + littleVLine, 0);
                    }
                    if (RemoteLabel_2.InvokeRequired)
                        RemoteLabel_2.BeginInvoke((MethodInvoker)(() =>
                        {
                            //站位
                            RemoteLabel_2.Size = new Size(trueWidth, labelHeight);
                            RemoteLabel_2.Location = new Point(trueWidth + littleVLine, trueHeight);
                            RemoteLabel_2.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                                ((byte)(134)));
                        }));
                    else
                    {
                        //站位
                        RemoteLabel_2.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_2.Location = new Point(trueWidth + littleVLine, trueHeight);
                        RemoteLabel_2.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                            ((byte)(134)));
                    }
                    break;
                case "3":
                    if (RemoteScreen_3.InvokeRequired)
                        RemoteScreen_3.BeginInvoke((MethodInvoker)(() =>
                        {
                            //站位
                            RemoteScreen_3.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                            // Lower-row slot: its height is reduced by trueLittleHLine, and its y
                            // lies below the top row's box, label and gap, as in DynamicSize.
                            RemoteScreen_3.Location = new Point(0, trueHeight + labelHeight + littleHLine);
                        }));
                    else
                    {
                        //站位
                        RemoteScreen_3.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                        RemoteScreen_3.Location = new Point(0, trueHeight + labelHeight + littleHLine);
                    }
                    if (RemoteLabel_3.InvokeRequired)
                        RemoteLabel_3.BeginInvoke((MethodInvoker)(() =>
                        {
                            //站位
                            RemoteLabel_3.Size = new Size(trueWidth, labelHeight);
                            // Lower label y = 2 × trueHeight + labelHeight + trueLittleHLine,
                            // which is 1030 in the 1920x1080 example.
                            RemoteLabel_3.Location = new Point(0, 2 * trueHeight + labelHeight + trueLittleHLine);
                            RemoteLabel_3.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                                ((byte)(134)));
                        }));
                    else
                    {
                        //站位
                        RemoteLabel_3.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_3.Location = new Point(0, 2 * trueHeight + labelHeight + trueLittleHLine);
                        RemoteLabel_3.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                            ((byte)(134)));
                    }
                    break;
                case "4":
                    if (RemoteScreen_4.InvokeRequired)
                        RemoteScreen_4.BeginInvoke((MethodInvoker)(() =>
                        {
                            //站位
                            RemoteScreen_4.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                            // Lower-right slot: the right column's x combined with the lower row's
                            // y.
                            RemoteScreen_4.Location = new Point(trueWidth + littleVLine,
                                trueHeight + labelHeight + littleHLine);
                        }));
                    else
                    {
                        //站位
                        RemoteScreen_4.Size = new Size(trueWidth, trueHeight - trueLittleHLine);
                        RemoteScreen_4.Location = new Point(trueWidth + littleVLine,
                            trueHeight + labelHeight + littleHLine);
                    }
                    if (RemoteLabel_4.InvokeRequired)
                        RemoteLabel_4.BeginInvoke((MethodInvoker)(() =>
                        {
                            //站位
                            RemoteLabel_4.Size = new Size(trueWidth, labelHeight);
                            RemoteLabel_4.Location =
                                new Point(trueWidth + littleVLine, 2 * trueHeight + labelHeight + trueLittleHLine);
                            RemoteLabel_4.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                                ((byte)(134)));
                        }));
                    else
                    {
                        //站位
                        RemoteLabel_4.Size = new Size(trueWidth, labelHeight);
                        RemoteLabel_4.Location =
                            new Point(trueWidth + littleVLine, 2 * trueHeight + labelHeight + trueLittleHLine);
                        RemoteLabel_4.Font = new Font("微软雅黑", 11f, FontStyle.Bold, GraphicsUnit.Point,
                            ((byte)(134)));
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 主窗体关闭逻辑，最小化状态下不关闭
        /// </summary>
        private void ClosingSelf(object sender, FormClosingEventArgs e)
        {
            // Any close request that raises FormClosing is cancelled while the form is minimized.
            // Because Escape minimizes, the form has to be restored before it can close.
            if (WindowState == FormWindowState.Minimized)
                e.Cancel = true;
        }
    }
}
