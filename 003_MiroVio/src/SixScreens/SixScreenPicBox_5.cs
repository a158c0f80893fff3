/*
 * Hosts one remote-screen view that a native VNC client library fills with frames. PrepareToStart
 * registers three native callbacks, and StartPushScreen resets state, sends the IP to the library,
 * starts its client and starts a 300 ms timer. The native frame callback only stores the latest
 * pixel pointer and geometry under m_framelock. Each timer tick copies those pixels into
 * m_mainimg, rotates a clone by m_angle, letterboxes it onto a black bitmap and swaps that bitmap
 * into OSPictureBox on the UI thread. Library status strings are relayed asynchronously through
 * ScreenState, and CloseScreen stops the timer, closes the client and blanks the view.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using MiroVio.Tools;

namespace MiroVio.SixScreens
{
    /// <summary>
    /// 单屏投射组件
    /// </summary>
    public class SixScreenPicBox_5 : UserControl
    {

        /// <summary>
        /// Every native entry point of this class binds to RalraTecSIX_5.dll, so this control's
        /// client keeps its native state apart from SixScreenPicBox_4, which loads a different
        /// file.
        /// </summary>
        [DllImport("RalraTecSIX_5.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetIP([MarshalAs(UnmanagedType.LPWStr)] string ip);

        [DllImport("RalraTecSIX_5.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StartVNCClient();

        [DllImport("RalraTecSIX_5.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseVNCClient();

        /// <summary>
        /// Cdecl matches the library's calling convention, so the stack stays balanced when native
        /// code invokes these delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback_DEBUG(string tick);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback(string tick);

        [DllImport("RalraTecSIX_5.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback_DEBUG(CSCallback_DEBUG callback);

        [DllImport("RalraTecSIX_5.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback(CSCallback callback);

        /// <summary>
        /// In the frame callback the library passes a pixel pointer and eight integers; Update
        /// reads x as the byte length of the buffer and w and h as the frame size in pixels.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallUpdateback(IntPtr date, int x, int y, int w, int h, int left, int top, int right, int bottom);

        [DllImport("RalraTecSIX_5.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetUpdateCallback(CSCallUpdateback callback);

        /// <summary>
        /// Static fields keep these delegates reachable while the library holds function pointers
        /// to them, because a collected delegate would leave the library calling freed thunks. They
        /// are overwritten whenever any instance runs SetCallBack.
        /// </summary>
        private static CSCallback_DEBUG callback_DEBUG;
        private static CSCallback callback;

        private static CSCallUpdateback callupdateback;


        internal delegate void ScreenStateHandle(string code);

        /// <summary>
        /// Receives each library status string, or "closeerror". Handlers start through
        /// BeginInvoke, so they run on a thread-pool thread rather than the UI thread.
        /// </summary>
        internal event ScreenStateHandle ScreenState;

        /// <summary>
        /// True while a tick is rendering, so that an overlapping Elapsed callback returns
        /// immediately instead of drawing at the same time.
        /// </summary>
        private bool timerlock;

        /// <summary>
        /// 主图片
        /// </summary>
        private Bitmap m_mainimg = null;

        /// <summary>
        /// 屏幕信息
        /// </summary>
        private FrameBufferData m_framebufferdata = null;
        /// <summary>
        /// Guards the writes to m_framebufferdata made by the native frame callback and by the
        /// reset in StartPushScreen.
        /// </summary>
        private readonly object m_framelock = new object();

        #region 定时器变量（刷新画面相关）
        /// <summary>
        /// 刷新定时器
        /// </summary>
        private System.Timers.Timer m_updatetimer = null;

        public string m_IP = "";

        /// <summary>
        /// Checked against 2 in CSCallbackFunction; every "close" status sets it back to 0.
        /// </summary>
        private int m_errorcount = 0;

        /// <summary>
        /// Rotation in quarter turns, between -3 and 3 as the menu handlers keep it. Positive
        /// values turn clockwise and negative values counterclockwise, so -2 and 2 are both a half
        /// turn.
        /// </summary>
        private int m_angle = 0;

        /// <summary>
        /// 真正的展示区域
        /// </summary>
        private Rectangle m_truedrawrect = new Rectangle(0, 0, 0, 0);

        #endregion

        #region 初始化
        /// <summary>
        /// Only the controls are built here; the native callbacks are registered later by
        /// PrepareToStart.
        /// </summary>
        public SixScreenPicBox_5()
        {
            this.InitializeComponent();

        }

        /// <summary>
        /// Call this before StartPushScreen so GetUpdateDate is registered with the library. Until
        /// a frame arrives, m_framebufferdata stays null and every tick draws nothing.
        /// </summary>
        internal void PrepareToStart()
        {
            //初始化回调函数
            this.SetCallBack();
        }

        #endregion

        #region VNC库的回调函数

        /// <summary>
        /// 设置回调函数
        /// </summary>
        private void SetCallBack()
        {
            callback_DEBUG = new CSCallback_DEBUG(CSCallbackFunction_DEBUG);
            callback = new CSCallback(CSCallbackFunction);
            callupdateback = new CSCallUpdateback(GetUpdateDate);

            SetCallback_DEBUG(callback_DEBUG);
            SetCallback(callback);
            SetUpdateCallback(callupdateback);

        }

        /// <summary>
        /// 回调函数
        /// </summary>
        /// <param name="tick">c++回传的信息</param>
        private void CSCallbackFunction_DEBUG(string tick)
        {
            Trace.WriteLine("接收到c++的回调指令:" + tick);
            // Only "onDisconnect" repaints the view. IsHandleCreated is checked first because
            // Control.BeginInvoke throws without a window handle.
            if (tick.Equals("onDisconnect") && this.IsHandleCreated)
            {
                // The callback may come from a non-UI thread, so the black bitmap is created and
                // assigned on the UI thread.
                this.BeginInvoke((MethodInvoker)delegate
                {
                    Bitmap bmp = new Bitmap(this.OSPictureBox.Width, this.OSPictureBox.Height);
                    Graphics graphics = Graphics.FromImage(bmp);
                    graphics.Clear(Color.Black);
                    OSPictureBox.Image = bmp;
                });
            }
        }

        /// <summary>
        /// 回调函数
        /// </summary>
        /// <param name="tick">c++回传的信息</param>
        private void CSCallbackFunction(string tick)
        {
            // A "close" status resets m_errorcount, and subscribers see "closeerror" in place of
            // "close" when the count was 2. Other strings are passed through as they are.
            if (tick.Equals("close"))
            {

                if (m_errorcount == 2)
                {
                    m_errorcount = 0;
                    // Delegate BeginInvoke runs the handlers on the thread pool, so the native
                    // callback does not wait for them.
                    ScreenState?.BeginInvoke("closeerror", new AsyncCallback(ResultReturns), ScreenState);
                    return;
                }
                m_errorcount = 0;
                ScreenState?.BeginInvoke(tick, new AsyncCallback(ResultReturns), ScreenState);

            }
            else
            {
                ScreenState?.BeginInvoke(tick, new AsyncCallback(ResultReturns), ScreenState);
            }
        }

        /// <summary>
        /// Completion callback for the asynchronous ScreenState calls; the result is ignored.
        /// </summary>
        private void ResultReturns(IAsyncResult ar)
        {
        }

        /// <summary>
        /// Called by the library for each frame update. Only the pointer and the numbers are saved,
        /// and the pixels stay in native memory until the next tick copies them. The same
        /// FrameBufferData instance is overwritten on every call.
        /// </summary>
        private void GetUpdateDate(IntPtr date, int x, int y, int w, int h, int left, int top, int right, int bottom)
        {
            lock (this.m_framelock)
            {
                if (m_framebufferdata == null)
                    m_framebufferdata = new FrameBufferData();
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

        #endregion

        #region 启用投射

        /// <summary>
        /// 启用投屏
        /// </summary>
        internal void StartPushScreen(string IP)
        {
            this.m_angle = 0;
            
            //添加定时器
            if (m_updatetimer != null)
            {
                this.m_updatetimer.Stop();
                this.m_updatetimer.Dispose();
                this.m_updatetimer = null;
            }
            // Cleared so that the first tick of the new session is not skipped.
            timerlock = false;

            // Clearing both forces Update to create m_mainimg at the new frame's size, and
            // prevents a pointer from the previous session from being drawn.
            this.m_mainimg = null;
            lock (this.m_framelock) this.m_framebufferdata = null;
            this.m_truedrawrect = new Rectangle(0, 0, 0, 0);

            m_IP = IP;

            // The library receives the IP before its client starts.
            SetIP(m_IP);
            StartVNCClient();
           
            if (m_updatetimer == null)
            {
                // At a 300 ms interval the view refreshes about three times a second. Elapsed
                // fires on a thread-pool thread, which is why the image swap in Update goes
                // through Invoke.
                m_updatetimer = new System.Timers.Timer(300);
                m_updatetimer.Elapsed += new ElapsedEventHandler(UpdateImage);
                m_updatetimer.AutoReset = true;
                m_updatetimer.Enabled = true;
            }
        }

        private void UpdateImage(object sender, ElapsedEventArgs e)
        {
            // Returns early while the previous tick is still drawing.
            if (timerlock == true)
                return;

            timerlock = true;

            // No drawing happens until the first frame callback arrives.
            if (m_framebufferdata != null)
            {
                Update(m_framebufferdata);
            }

            timerlock = false;
        }

        /// <summary>
        /// 更新画面
        /// </summary>
        /// <param name="fb">屏幕信息</param>
        [HandleProcessCorruptedStateExceptions]
        private void Update(FrameBufferData fb)
        {
            // The outer catch swallows any other exception, for example an ObjectDisposedException
            // from Invoke once the control is disposed, so a failed tick keeps the previous image.
            try
            {
                IntPtr data = fb.data;
                // fb.x gives the byte count to copy from data, while fb.w and fb.h give the
                // frame's pixel size.
                int datalength = fb.x;
                int x = fb.y;
                int truewidth = fb.w;
                int trueheight = fb.h;
                // A quarter turn either way swaps width and height for the fit and the source
                // rectangle; for example, 1280x720 becomes 720x1280.
                if (m_angle == 1 || m_angle == 3 || m_angle == -1 || m_angle == -3)
                {
                    truewidth = fb.h;
                    trueheight = fb.w;
                }

                int left = fb.left;
                int top = fb.top;
                int right = fb.right;
                int bottom = fb.bottom;

                // Created once per session at the first frame's unrotated size, with 32 bits per
                // pixel.
                if (m_mainimg == null)
                    m_mainimg = new Bitmap(fb.w, fb.h, PixelFormat.Format32bppRgb);

                //将原图像等比例放大成宽度相同，或高度相同（保证宽度必须要比目标小，否则取消掉）
                if (truewidth * this.OSPictureBox.Height >= this.OSPictureBox.Width * trueheight)
                {
                    // When the frame is relatively wider than the box, it fills the width and is
                    // centred vertically. For a 792x466 box and a 1280x720 frame, 1280*466=596480
                    // >= 792*720=570240, so the height is 792*720/1280=445 and Y=(466-445)/2=10.
                    m_truedrawrect.Width = this.OSPictureBox.Width;
                    m_truedrawrect.Height = this.OSPictureBox.Width * trueheight / truewidth;
                    m_truedrawrect.X = 0;
                    m_truedrawrect.Y = (this.OSPictureBox.Height - m_truedrawrect.Height) / 2;
                }
                else
                {
                    // When the frame is relatively taller, it fills the height and is centred
                    // horizontally. For 720x1280 in the same box, 720*466 < 792*1280, so the width
                    // is 466*720/1280=262 and X=(792-262)/2=265.
                    m_truedrawrect.Height = this.OSPictureBox.Height;
                    m_truedrawrect.Width = this.OSPictureBox.Height * truewidth / trueheight;
                    m_truedrawrect.X = (this.OSPictureBox.Width - m_truedrawrect.Width) / 2;
                    m_truedrawrect.Y = 0;

                }

                // The pixels are staged in a managed array first. An invalid pointer raises
                // AccessViolationException, which the method can catch because of
                // HandleProcessCorruptedStateExceptions.
                byte[] array = new byte[datalength];
                try
                {
                    Marshal.Copy(data, array, 0, datalength);
                    BitmapData bmData = m_mainimg.LockBits(new Rectangle(0, 0, m_mainimg.Width, m_mainimg.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                    // The bytes written into the bitmap are limited to stride times height, so any
                    // extra bytes are dropped. For 1280x720 at 4 bytes per pixel, that limit is
                    // 5120*720 = 3686400 bytes.
                    int bitmapbytes = Math.Abs(bmData.Stride) * bmData.Height;
                    Marshal.Copy(array, 0, bmData.Scan0, Math.Min(array.Length, bitmapbytes));
                    m_mainimg.UnlockBits(bmData);

                    // The output bitmap is the size of the picture box and is cleared to black, so
                    // the area outside the letterboxed frame stays black.
                    Bitmap bmp = new Bitmap(this.OSPictureBox.Width, this.OSPictureBox.Height);
                    Graphics graphics = Graphics.FromImage(bmp);
                    graphics.Clear(Color.Black);
                    // The clone is the one rotated, so m_mainimg keeps the unrotated size that
                    // LockBits uses on the next tick.
                    Bitmap m_mainimgninety = (Bitmap)m_mainimg.Clone();
                    // RotateFlip rotates clockwise, so -1 maps to 270 degrees and -3 to 90. With
                    // angle 0 the clone is drawn unchanged.
                    switch (m_angle)
                    {
                        case 1:
                            m_mainimgninety.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 2:
                            m_mainimgninety.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 3:
                            m_mainimgninety.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case -1:
                            m_mainimgninety.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case -2:
                            m_mainimgninety.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case -3:
                            m_mainimgninety.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                    }
                    // Because the source rectangle has the rotated size, the full turned frame is
                    // scaled into m_truedrawrect.
                    graphics.DrawImage(m_mainimgninety, m_truedrawrect, new Rectangle(0, 0, truewidth, trueheight), GraphicsUnit.Pixel);
                    graphics.Dispose();
                    m_mainimgninety.Dispose();
                    // Invoke waits until the UI thread has replaced the image. The previous image
                    // is disposed only after the new one is set, so the PictureBox does not keep a
                    // disposed bitmap.
                    this.OSPictureBox.Invoke(new Action(() =>
                    {
                        Image oldimage = OSPictureBox.Image;
                        OSPictureBox.Image = bmp;
                        if (oldimage != null)
                            oldimage.Dispose();
                    }));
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
        /// Acts only if a timer exists, that is, after StartPushScreen. Stopping the timer before
        /// CloseVNCClient keeps new ticks from starting during the close, and the view is then
        /// painted black.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        internal void CloseScreen()
        {
            try {
                if (this.m_updatetimer != null) {
                    this.m_updatetimer.Stop();
                    this.m_updatetimer.Dispose();
                    this.m_updatetimer = null;
                    CloseVNCClient();

                    Bitmap bmp = new Bitmap(this.OSPictureBox.Width, this.OSPictureBox.Height);
                    Graphics graphics = Graphics.FromImage(bmp);
                    graphics.Clear(Color.Black);
                    OSPictureBox.Image = bmp;
                }
            } catch (AccessViolationException){ 
                Trace.WriteLine("内存托管错误");
            }
        }
        #endregion

        /// <summary>
        /// On resize, the letterbox rectangle is recomputed from the unrotated frame size. The next
        /// Update tick recomputes it again from the rotated size.
        /// </summary>
        private void ResizeSelf(object sender, EventArgs e)
        {
            if (this.OSPictureBox != null && this.m_framebufferdata != null)
            {
                //将原图像等比例放大成宽度相同，或高度相同（保证宽度必须要比目标小，否则取消掉）
                if (this.m_framebufferdata.w * this.OSPictureBox.Height >= this.OSPictureBox.Width * this.m_framebufferdata.h)
                {
                    this.m_truedrawrect.Width = this.OSPictureBox.Width;
                    this.m_truedrawrect.Height = this.OSPictureBox.Width * this.m_framebufferdata.h / this.m_framebufferdata.w;
                    this.m_truedrawrect.X = 0;
                    this.m_truedrawrect.Y = (this.OSPictureBox.Height - this.m_truedrawrect.Height) / 2;

                }
                else
                {
                    this.m_truedrawrect.Height = this.OSPictureBox.Height;
                    this.m_truedrawrect.Width = this.OSPictureBox.Height * this.m_framebufferdata.w / this.m_framebufferdata.h;
                    this.m_truedrawrect.X = (this.OSPictureBox.Width - this.m_truedrawrect.Width) / 2;
                    this.m_truedrawrect.Y = 0;
                }
            }
        }

        /// <summary>
        /// 右旋转
        /// </summary>
        private void OnMouseClick_Rightbtn(object sender, EventArgs e)
        {

            // Turns a quarter turn clockwise, and 4 wraps back to 0; for example, a right turn
            // from -2 gives -1.
            m_angle += 1;

            if (m_angle == 4)
                m_angle = 0;
        }

        /// <summary>
        /// 左旋转
        /// </summary>
        private void OnMouseClick_Leftbtn(object sender, EventArgs e)
        {
            // Turns a quarter turn counterclockwise, and -4 wraps back to 0; for example, a left
            // turn from 1 gives 0.
            m_angle -= 1;

            if (m_angle == -4)
                m_angle = 0;
        }

        private System.ComponentModel.IContainer components = null;


        public System.Windows.Forms.PictureBox OSPictureBox;

        /// <summary>
        /// 右键菜单栏控件
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip m_contextmenu;

        /// <summary>
        /// 菜单中的控件
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem m_turnrightbtn;
        private System.Windows.Forms.ToolStripMenuItem m_turnleftbtn;

        /// <summary>
        /// Disposes the designer container, which owns the context menu, and then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region 窗体布局
        /// <summary>
        /// In the designer layout, the picture box is anchored on all sides so it grows and shrinks
        /// with the control, whose Resize event runs ResizeSelf. The context menu carries the two
        /// rotation items.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OSPictureBox = new System.Windows.Forms.PictureBox();
            this.m_contextmenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_turnrightbtn = new System.Windows.Forms.ToolStripMenuItem();
            this.m_turnleftbtn = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.OSPictureBox)).BeginInit();
            this.m_contextmenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // OSPictureBox
            // 
            this.OSPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OSPictureBox.BackColor = System.Drawing.Color.Black;
            this.OSPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.OSPictureBox.ContextMenuStrip = this.m_contextmenu;
            this.OSPictureBox.Location = new System.Drawing.Point(0, 0);
            this.OSPictureBox.Name = "OSPictureBox";
            this.OSPictureBox.Size = new System.Drawing.Size(792, 466);
            this.OSPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.OSPictureBox.TabIndex = 0;
            this.OSPictureBox.TabStop = false;
            // 
            // m_contextmenu
            // 
            this.m_contextmenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_turnrightbtn,
            this.m_turnleftbtn});
            this.m_contextmenu.Name = "m_contextmenu";
            this.m_contextmenu.Size = new System.Drawing.Size(153, 70);
            // 
            // m_turnrightbtn
            // 
            this.m_turnrightbtn.Name = "m_turnrightbtn";
            this.m_turnrightbtn.Size = new System.Drawing.Size(152, 22);
            this.m_turnrightbtn.Text = "右旋转";
            this.m_turnrightbtn.Click += new System.EventHandler(this.OnMouseClick_Rightbtn);
            // 
            // m_turnleftbtn
            // 
            this.m_turnleftbtn.Name = "m_turnleftbtn";
            this.m_turnleftbtn.Size = new System.Drawing.Size(152, 22);
            this.m_turnleftbtn.Text = "左旋转";
            this.m_turnleftbtn.Click += new System.EventHandler(this.OnMouseClick_Leftbtn);
            // 
            // OneScreenPicBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.OSPictureBox);
            this.Name = "OneScreenPicBox";
            this.Size = new System.Drawing.Size(792, 466);
            this.Resize += new System.EventHandler(this.ResizeSelf);
            ((System.ComponentModel.ISupportInitialize)(this.OSPictureBox)).EndInit();
            this.m_contextmenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
