/*
 * Shows one device's live screen inside a WinForms control through a native VNC client loaded from
 * its own DLL. PrepareToStart registers the log, status and frame callbacks. StartPushScreen
 * resets state, starts the client and a 300 ms timer, and CloseScreen stops both and blanks the
 * view. The native callback stores each frame under m_framelock, and timer ticks render it into a
 * letterboxed, optionally rotated bitmap. This timer has no synchronizing object, so ticks run on
 * thread-pool threads. Each new image goes through ShowImage, which moves the swap onto the
 * picture box's thread and disposes the replaced image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Timers;
using MiroVio.Tools;

namespace MiroVio.FourScreens
{
    /// <summary>
    /// 第四个屏幕对应的画面框
    /// </summary>
    public class FourScreenPicBox_3 : UserControl
    {
        #region 自定义对外部件
        /// <summary>
        /// 数据刷新回调委托
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallUpdateback(IntPtr date, int x, int y, int w, int h, int left, int top, int right, int bottom);
        /// <summary>
        /// 状态回调委托
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback(string tick);
        /// <summary>
        /// 二次开发库委托
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback_DEBUG(string tick);
        /// <summary>
        /// Kept in static fields so the native library's function pointers stay backed by live
        /// delegates. Any instance's SetCallBack overwrites them.
        /// </summary>
        private static CSCallback_DEBUG callback_DEBUG;
        private static CSCallback callback;
        private static CSCallUpdateback callupdateback;
        /// <summary>
        /// 屏幕状态改变委托
        /// </summary>
        /// <param name="code"></param>
        internal delegate void ScreenStateHandle(string code);
        /// <summary>
        /// 屏幕事件方法
        /// </summary>
        internal event ScreenStateHandle ScreenState;

        /// <summary>
        /// 设置设备IP地址
        /// </summary>
        /// <param name="ip"> 设备IP地址</param>
        /// 
        [DllImport("DsVncLibraryFOUR_3.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetIP([MarshalAs(UnmanagedType.LPWStr)] string ip);
        /// <summary>
        /// 开启VNC客户端线程
        /// </summary>
        [DllImport("DsVncLibraryFOUR_3.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StartVNCClient();
        /// <summary>
        /// 关闭VNC客户端线程
        /// </summary>
        [DllImport("DsVncLibraryFOUR_3.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseVNCClient();
        /// <summary>
        /// 设置日志回调
        /// </summary>
        /// <param name="callback"></param>
        [DllImport("DsVncLibraryFOUR_3.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback_DEBUG(CSCallback_DEBUG callback);
        /// <summary>
        /// 设置回调函数
        /// </summary>
        /// <param name="callback"></param>
        [DllImport("DsVncLibraryFOUR_3.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback(CSCallback callback);
        /// <summary>
        /// Registers the frame callback, which delivers a pixel pointer and eight integers to
        /// GetUpdateDate.
        /// </summary>
        [DllImport("DsVncLibraryFOUR_3.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetUpdateCallback(CSCallUpdateback callback);
        #endregion
        /// <summary>
        /// 设备IP地址
        /// </summary>
        public string m_IP = "";
        /// <summary>
        /// Set while UpdateImage is drawing, so a tick that finds it set skips that round instead
        /// of drawing.
        /// </summary>
        private Boolean timerlock = false;//进行刷新的时候是否上锁
        /// <summary>
        /// Sized from the first frame after each start; StartPushScreen sets it to null so the next
        /// frame rebuilds it.
        /// </summary>
        private Bitmap m_mainimg = null;//图像数据处理变量
        /// <summary>
        /// One reused holder that each native frame callback overwrites; only the latest frame is
        /// ever drawn.
        /// </summary>
        private FrameBufferData m_framebufferdata = null;//客户端刷新数据
        /// <summary>
        /// Guards the holder between the native callback's writes and StartPushScreen's reset.
        /// </summary>
        private readonly object m_framelock = new object();
        private System.Timers.Timer m_updatetimer = null;//定时刷新计时器
        /// <summary>
        /// Checked for 2 in CSCallbackFunction and reset to 0 by every "close" status.
        /// </summary>
        private int m_errorcount = 0;//记录断开的异常次数
        /// <summary>
        /// 旋转角度
        /// </summary>
        private int m_angle = 0;
        /// <summary>
        /// 刷新区域
        /// </summary>
        private Rectangle m_truedrawrect = new Rectangle(0, 0, 0, 0);
        private IContainer components;
        /// <summary>
        /// Receives each rendered frame through ShowImage; StretchImage rescales it only after the
        /// box changes size.
        /// </summary>
        public PictureBox OSPictureBox;
        private ContextMenuStrip m_contextmenu;
        private ToolStripMenuItem m_turnrightbtn;
        private ToolStripMenuItem m_turnleftbtn;
        /// <summary>
        /// Only builds child controls; native setup waits for PrepareToStart.
        /// </summary>
        public FourScreenPicBox_3()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Call before StartPushScreen so callbacks are registered before the client starts.
        /// </summary>
        internal void PrepareToStart()
        {
            SetCallBack();
        }
        /// <summary>
        /// Stores the three delegates in static fields before passing them to the native setters,
        /// so they outlive this call.
        /// </summary>
        private void SetCallBack()
        {
            callback_DEBUG = new CSCallback_DEBUG(CSCallbackFunction_DEBUG);//日志回调
            callback = new CSCallback(CSCallbackFunction);//状态回调
            callupdateback = new CSCallUpdateback(GetUpdateDate);//数据刷新回调
            SetCallback_DEBUG(callback_DEBUG);
            SetCallback(callback);
            SetUpdateCallback(callupdateback);//传入回调
        }
        /// <summary>
        /// Every native log message is traced. "onDisconnect" builds a black bitmap on the calling
        /// thread and hands it to ShowImage, which does the swap on the UI thread.
        /// </summary>
        private void CSCallbackFunction_DEBUG(string tick)
        {
            Trace.WriteLine("接收到c++的回调指令:" + tick);

            if (tick.Equals("onDisconnect"))
            {
                Bitmap b = new Bitmap(OSPictureBox.Width, OSPictureBox.Height);
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(System.Drawing.Color.Black);
                }
                ShowImage(b);

            }
        }
        /// <summary>
        /// From another thread, it re-queues itself with BeginInvoke and returns at once. On the UI
        /// thread, it assigns the new bitmap and then disposes the old one, so the box never shows
        /// a disposed image. If the box has no handle yet, InvokeRequired is false and the swap
        /// runs on the calling thread.
        /// </summary>
        private void ShowImage(Bitmap b)
        {
            if (OSPictureBox.InvokeRequired)
            {
                OSPictureBox.BeginInvoke(new Action<Bitmap>(ShowImage), b);
                return;
            }
            Image old = OSPictureBox.Image;
            OSPictureBox.Image = b;
            if (old != null)
            {
                old.Dispose();
            }
        }
        /// <summary>
        /// 异步的，客户端反馈信息
        /// 结果返回后执行异步回调函数ResultReturns
        /// </summary>
        /// <param name="tick">信号</param>
        private void CSCallbackFunction(string tick)
        {
            // Each status goes out through the delegate's own BeginInvoke on a thread-pool thread,
            // which needs ScreenState to have exactly one subscriber. A "close" that arrives while
            // m_errorcount is 2 becomes "closeerror", and both close branches reset the counter.
            if (tick.Equals("close"))
            {
                if (m_errorcount == 2)
                {
                    m_errorcount = 0;
                    ScreenState?.BeginInvoke("closeerror", new AsyncCallback(ResultReturns), ScreenState);
                }
                else
                {
                    m_errorcount = 0;
                    ScreenState?.BeginInvoke(tick, new AsyncCallback(ResultReturns), ScreenState);
                }
            }
            else
            {
                ScreenState?.BeginInvoke(tick, new AsyncCallback(ResultReturns), ScreenState);
            }

        }
        /// <summary>
        /// Completion callback for the BeginInvoke calls above; it ignores the result.
        /// </summary>
        private void ResultReturns(IAsyncResult ar)
        {
        }
        /// <summary>
        /// 开启从设备端刷新回来的数据
        /// </summary>
        /// <param name="date">图像数据</param>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <param name="w">宽</param>
        /// <param name="h">高</param>
        /// <param name="left">left</param>
        /// <param name="top">top</param>
        /// <param name="right">right</param>
        /// <param name="bottom">bottom</param>
        private void GetUpdateDate(IntPtr date, int x, int y, int w, int h, int left, int top, int right, int bottom)
        {
            // Runs on the native thread and copies only the pointer and sizes. The pixel memory
            // must stay valid until a timer tick reads it.
            lock (m_framelock)
            {
                if (m_framebufferdata == null)
                {
                    m_framebufferdata = new FrameBufferData();
                }
                m_framebufferdata.data = date;
                m_framebufferdata.x = x;
                m_framebufferdata.y = y;
                m_framebufferdata.w = w;
                m_framebufferdata.h = h;
                m_framebufferdata.left = left;
                m_framebufferdata.top = top;
                m_framebufferdata.right = right;
                m_framebufferdata.bottom = bottom;
            }
        }
        //开启传屏逻辑
        internal void StartPushScreen(string IP)
        {
            m_angle = 0;//每次启动都默认初始化旋转角度
            // An earlier timer is stopped and disposed so a restart never leaves two timers
            // drawing.
            if (m_updatetimer != null)
            {
                m_updatetimer.Stop();
                m_updatetimer.Dispose();
                m_updatetimer = null;

            }
            // Resetting the bitmap, the holder and the draw rectangle lets the new session size
            // everything from its first frame.
            timerlock = false;//锁打开
            m_mainimg = null;
            lock (m_framelock) m_framebufferdata = null;
            m_truedrawrect = new Rectangle(0, 0, 0, 0);
            m_IP = IP;
            //开启客户端线程
            SetIP(m_IP);
            // The IP must be set before the client thread starts; until a frame arrives, ticks
            // find the holder null and draw nothing.
            StartVNCClient();
            //开启推送计时器
            if (m_updatetimer == null)
            {
                // With a 300 ms interval, at most about three frames a second are shown; frames
                // between ticks are overwritten.
                m_updatetimer = new System.Timers.Timer(300);
                m_updatetimer.Elapsed += new ElapsedEventHandler(UpdateImage);
                // With no SynchronizingObject set, Elapsed is raised on thread-pool threads.
                m_updatetimer.AutoReset = true;
                m_updatetimer.Enabled = true;
            }
        }
        /// <summary>
        /// Skips the tick while timerlock is set. A null holder means no frame has arrived since
        /// the last start.
        /// </summary>
        private void UpdateImage(object sender, ElapsedEventArgs e)
        {
            if (timerlock)
            {
                return;
            }
            else
            {
                timerlock = true;
                if (m_framebufferdata != null)
                {
                    Update(m_framebufferdata);
                }
                timerlock = false;
            }
        }
        /// <summary>
        /// Copies fb.x bytes from the native pointer into m_mainimg, rotates a clone and draws it
        /// letterboxed onto black. The attribute lets an AccessViolationException from a bad native
        /// pointer reach the inner catch on the .NET Framework. The outer catch swallows anything
        /// else, so a failed tick just leaves the previous image.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void Update(FrameBufferData fb)
        {
            try
            {
                IntPtr data = fb.data;
                int size = fb.x;//长度
                int x = fb.y;
                int w = fb.w;
                int h = fb.h;
                // Quarter turns swap the layout sizes; a 1280x720 frame at angle -1 is laid out as
                // w=720, h=1280.
                if (m_angle == 1 || m_angle == 3 || m_angle == -1 || m_angle == -3)
                {
                    w = fb.h;
                    h = fb.w;
                }
                int left = fb.left;//left
                int top = fb.top;
                int right = fb.right;
                int bottom = fb.bottom;
                if (m_mainimg == null)
                {
                    // Uses the unrotated fb.w and fb.h, the layout the raw bytes arrive in.
                    m_mainimg = new Bitmap(fb.w, fb.h, PixelFormat.Format32bppRgb);
                }
                // If w*H >= W*h the width fills, otherwise the height fills, and the leftover is
                // split on both sides. In a 792x466 box, 1280x720 gives 596480 >= 570240, so it
                // draws at 792x445 with Y=10. Turned to 720x1280 it gives 335520 < 1013760, so it
                // draws at 262x466 with X=265.
                if (w * (OSPictureBox.Height) >= (OSPictureBox.Width) * h)
                {
                    m_truedrawrect.Width = OSPictureBox.Width;
                    m_truedrawrect.Height = OSPictureBox.Width * h / w;
                    m_truedrawrect.X = 0;
                    m_truedrawrect.Y = (OSPictureBox.Height - m_truedrawrect.Height) / 2;
                }
                else
                {
                    m_truedrawrect.Height = OSPictureBox.Height;
                    m_truedrawrect.Width = OSPictureBox.Height * w / h;
                    m_truedrawrect.X = (OSPictureBox.Width - m_truedrawrect.Width) / 2;
                    m_truedrawrect.Y = 0;
                }
                // The whole native buffer is copied into managed memory once before the bitmap is
                // locked.
                byte[] v_data = new byte[size];
                try
                {
                    Marshal.Copy(data, v_data, 0, size);

                    BitmapData m_data = m_mainimg.LockBits(new Rectangle(0, 0, m_mainimg.Width, m_mainimg.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                    try
                    {
                        // Caps the write at stride times height of the locked bitmap. For 1280x720
                        // at 32bpp that is 5120*720 = 3686400 bytes, however large fb.x is.
                        long capacity = (long)Math.Abs(m_data.Stride) * m_data.Height;
                        int copylength = (int)Math.Min((long)v_data.Length, capacity);
                        Marshal.Copy(v_data, 0, m_data.Scan0, copylength);
                    }
                    finally
                    {
                        // Unlocking in finally keeps m_mainimg usable for later ticks if the copy
                        // throws.
                        m_mainimg.UnlockBits(m_data);
                    }
                    Bitmap resultpic = new Bitmap(OSPictureBox.Width, OSPictureBox.Height);
                    Graphics g = Graphics.FromImage(resultpic);
                    g.Clear(System.Drawing.Color.Black);

                    // Only the clone is rotated, so m_mainimg keeps the unrotated layout the next
                    // frame's bytes expect.
                    Bitmap mainimg_temp = (Bitmap)m_mainimg.Clone();
                    // Left turns give negative angles: -1 matches 3 (270°), -3 matches 1 (90°),
                    // and ±2 is 180°.
                    switch (m_angle)
                    {
                        case 0:
                            break;
                        case 1:
                            mainimg_temp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 2:
                            mainimg_temp.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 3:
                            mainimg_temp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case -1:
                            mainimg_temp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case -2:
                            mainimg_temp.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case -3:
                            mainimg_temp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                    }
                    // The source rectangle is the swapped w and h, which equal the clone's size
                    // after a quarter turn.
                    g.DrawImage(mainimg_temp, m_truedrawrect, new Rectangle(0, 0, w, h), GraphicsUnit.Pixel);
                    g.Dispose();
                    mainimg_temp.Dispose();
                    // Hands the new bitmap to ShowImage, which disposes the previous one after the
                    // swap.
                    ShowImage(resultpic);
                }
                catch (AccessViolationException)
                {
                    Trace.WriteLine("内存托管错误");
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Does nothing unless a timer exists. The timer stops before CloseVNCClient so no tick
        /// draws during shutdown, and the view is then painted black.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        internal void CloseScreen()
        {
            try
            {
                //结束定时刷新
                if (m_updatetimer != null)
                {
                    m_updatetimer.Stop();
                    m_updatetimer.Dispose();
                    m_updatetimer = null;
                    //关闭客户端
                    CloseVNCClient();
                    Bitmap b = new Bitmap(OSPictureBox.Width, OSPictureBox.Height);
                    Graphics g = Graphics.FromImage(b);
                    g.Clear(System.Drawing.Color.Black);
                    OSPictureBox.Image = b;
                }
            }
            catch (AccessViolationException)
            {
                Trace.WriteLine("内存托管错误");
            }
        }
        /// <summary>
        /// Same fit rule as Update, applied on resize with the unrotated fb.w and fb.h; the next
        /// tick recomputes the rectangle from the rotated sizes.
        /// </summary>
        private void ResizeSelf(object sender, EventArgs e)
        {
            if (OSPictureBox != null && m_framebufferdata != null)
            {
                if (m_framebufferdata.w * (OSPictureBox.Height) >= (OSPictureBox.Width) * m_framebufferdata.h)
                {
                    m_truedrawrect.Width = OSPictureBox.Width;
                    m_truedrawrect.Height = OSPictureBox.Width * m_framebufferdata.h / m_framebufferdata.w;
                    m_truedrawrect.X = 0;
                    m_truedrawrect.Y = (OSPictureBox.Height - m_truedrawrect.Height) / 2;
                }
                else
                {
                    m_truedrawrect.Height = OSPictureBox.Height;
                    m_truedrawrect.Width = OSPictureBox.Height * m_framebufferdata.w / m_framebufferdata.h;
                    m_truedrawrect.X = (OSPictureBox.Width - m_truedrawrect.Width) / 2;
                    m_truedrawrect.Y = 0;
                }
            }
        }
        /// <summary>
        /// Right turn: 0, 1, 2, 3, then 4 wraps to 0. Negative angles step up toward 0, for example
        /// -2 to -1.
        /// </summary>
        private void OnMouseClick_Rightbtn(object sender, EventArgs e)
        {
            m_angle++;
            if (m_angle == 4)
            {
                m_angle = 0;
            }
        }
        /// <summary>
        /// Left turn: 0, -1, -2, -3, then -4 wraps to 0. Positive angles step down, for example 3
        /// to 2.
        /// </summary>
        private void OnMouseClick_Leftbtn(object sender, EventArgs e)
        {
            m_angle--;
            if (m_angle == -4)
            {
                m_angle = 0;
            }
        }
        /// <summary>
        /// Disposes the designer container, which owns the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Anchors the picture box to fill and follow the control. Gives it a context menu with
        /// right and left turn items, and wires Resize to ResizeSelf.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            OSPictureBox = new PictureBox();
            m_contextmenu = new ContextMenuStrip(components);
            m_turnrightbtn = new ToolStripMenuItem();
            m_turnleftbtn = new ToolStripMenuItem();
            ((ISupportInitialize)OSPictureBox).BeginInit();
            m_contextmenu.SuspendLayout();
            SuspendLayout();
            //画面框
            OSPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            OSPictureBox.BackColor = System.Drawing.Color.Black;
            OSPictureBox.BackgroundImageLayout = ImageLayout.Stretch;
            OSPictureBox.ContextMenuStrip = m_contextmenu;
            OSPictureBox.Location = new Point(0, 0);
            OSPictureBox.Name = "OSPictureBox";
            OSPictureBox.Size = new Size(792, 466);
            OSPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            OSPictureBox.TabIndex = 0;
            OSPictureBox.TabStop = false;
            //右键菜单
            m_contextmenu.Items.AddRange(new ToolStripItem[] { m_turnrightbtn, m_turnleftbtn });
            m_contextmenu.Name = "m_contextmenu";
            m_contextmenu.Size = new Size(153, 70);
            m_turnrightbtn.Name = "m_turnrightbtn";
            m_turnrightbtn.Size = new Size(152, 22);
            m_turnrightbtn.Text = "右旋转";
            m_turnrightbtn.Click += new EventHandler(OnMouseClick_Rightbtn);
            m_turnleftbtn.Name = "m_turnleftbtn";
            m_turnleftbtn.Size = new Size(152, 22);
            m_turnleftbtn.Text = "左旋转";
            m_turnleftbtn.Click += new EventHandler(OnMouseClick_Leftbtn);
            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(OSPictureBox);
            Name = "OneScreenPicBox";
            Size = new Size(792, 466);
            Resize += new EventHandler(ResizeSelf);
            ((ISupportInitialize)OSPictureBox).EndInit();
            m_contextmenu.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
