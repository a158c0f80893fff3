/*
 * Shows a remote screen, streamed by a native client library, inside a WinForms user control.
 * PrepareToStart gives the library three callbacks. The library then sends status strings, which
 * go on to ScreenState listeners, and frame updates, which GetUpdateDate stores under m_framelock.
 * StartPushScreen sets the address, starts the native client and runs a 300 ms timer; each tick
 * copies the latest frame into a bitmap, rotates it by the angle chosen from the context menu,
 * letterboxes it into the picture box and swaps it in on the UI thread. CloseScreen stops the
 * timer and the client and blanks the view.
 */
using MiroVio.Tools;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;

namespace MiroVio.FourScreens
{
    public class FourScreenPicBox_1 : UserControl
    {
        /// <summary>
        /// Frame-update callback signature for the native library; Cdecl must match the library's
        /// calling convention, or the stack is unbalanced on return.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallUpdateback(IntPtr date, int x, int y, int w, int h, int left, int top, int right, int bottom);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback(string tick);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback_DEBUG(string tick);

        /// <summary>
        /// Signature of the ScreenState event, which receives the native status string or the
        /// substituted "closeerror".
        /// </summary>
        internal delegate void ScreenStateHandle(string code);

        /// <summary>
        /// The address is marshalled as a UTF-16 wide string; call it before StartVNCClient so the
        /// client knows where to connect.
        /// </summary>
        [DllImport("DsVncLibraryFOUR_1.dll", EntryPoint = "SetIP", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetIP([param: MarshalAs(UnmanagedType.LPWStr)] string ip);

        [DllImport("DsVncLibraryFOUR_1.dll", EntryPoint = "StartVNCClient", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StartVNCClient();

        [DllImport("DsVncLibraryFOUR_1.dll", EntryPoint = "CloseVNCClient", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseVNCClient();

        [DllImport("DsVncLibraryFOUR_1.dll", EntryPoint = "SetCallback_DEBUG", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback_DEBUG(CSCallback_DEBUG callback);

        [DllImport("DsVncLibraryFOUR_1.dll", EntryPoint = "SetCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback(CSCallback callback);

        [DllImport("DsVncLibraryFOUR_1.dll", EntryPoint = "SetUpdateCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetUpdateCallback(CSCallUpdateback callback);

        /// <summary>
        /// The delegates live in static fields so they stay reachable for as long as native code
        /// holds their function pointers. Because the fields are static, all instances share one
        /// set, and the last PrepareToStart call replaces the previous one.
        /// </summary>
        private static CSCallback_DEBUG callback_DEBUG;

        private static CSCallback callback;

        private static CSCallUpdateback callupdateback;

        public string m_IP = "";

        /// <summary>
        /// Set while a timer tick is drawing, so a tick that fires during a slow draw returns at
        /// once instead of queueing.
        /// </summary>
        private bool timerlock;

        private Bitmap m_mainimg;

        /// <summary>
        /// Target rectangle inside the picture box where the frame is drawn, kept at the frame's
        /// aspect ratio and centred.
        /// </summary>
        private Rectangle m_truedrawrect = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Latest frame description reported by the native library; it is null until the first
        /// update arrives after each StartPushScreen.
        /// </summary>
        private FrameBufferData m_framebufferdata;

        /// <summary>
        /// Guards m_framebufferdata between the native callback thread and the timer's thread-pool
        /// thread.
        /// </summary>
        private readonly object m_framelock = new object();

        private System.Timers.Timer m_updatetimer;

        private int m_errorcount;

        /// <summary>
        /// Rotation in quarter turns, kept in the range -3 to 3 by the menu handlers; positive
        /// values turn right and negative values turn left.
        /// </summary>
        private int m_angle = 0;

        private IContainer components = null;

        public PictureBox OSPictureBox;

        private ContextMenuStrip m_contextmenu;

        private ToolStripMenuItem m_turnrightbtn;

        private ToolStripMenuItem m_turnleftbtn;

        internal event ScreenStateHandle ScreenState;

        public FourScreenPicBox_1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before StartPushScreen. Otherwise no callbacks are registered and GetUpdateDate
        /// never fills a frame.
        /// </summary>
        internal void PrepareToStart()
        {
            SetCallBack();
        }

        private void SetCallBack()
        {
            // The delegates are stored in the static fields first, so the objects passed to native
            // code are the ones kept alive.
            callback_DEBUG = CSCallbackFunction_DEBUG;
            callback = CSCallbackFunction;
            callupdateback = GetUpdateDate;
            SetCallback_DEBUG(callback_DEBUG);
            SetCallback(callback);
            SetUpdateCallback(callupdateback);
        }

        private void CSCallbackFunction_DEBUG(string tick)
        {
            Trace.WriteLine("接收到c++的回调指令:" + tick);
            // A disconnect blanks the view; the work is posted with BeginInvoke because this runs
            // on a native thread and the picture box belongs to the UI thread.
            if (tick.Equals("onDisconnect") && IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)delegate
                {
                    Bitmap image = new Bitmap(OSPictureBox.Width, OSPictureBox.Height);
                    Graphics.FromImage(image).Clear(Color.Black);
                    OSPictureBox.Image = image;
                });
            }
        }

        private void CSCallbackFunction(string tick)
        {
            // A "close" is reported as "closeerror" when m_errorcount is exactly 2, otherwise as
            // "close"; both paths reset the count to 0.
            if (tick.Equals("close"))
            {
                if (m_errorcount == 2)
                {
                    m_errorcount = 0;
                    // BeginInvoke on the event delegate runs the handlers on a thread pool thread,
                    // so the native caller is not blocked by listeners.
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

        private void ResultReturns(IAsyncResult ar)
        {
        }

        /// <summary>
        /// Stores only the pointer and geometry; the pixels are read later by Update, on the timer
        /// thread, while this lock is held.
        /// </summary>
        private void GetUpdateDate(IntPtr date, int x, int y, int w, int h, int left, int top, int right, int bottom)
        {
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

        /// <summary>
        /// Resets rotation, the cached bitmap and the frame before connecting, so nothing from the
        /// previous session is drawn with the new one.
        /// </summary>
        internal void StartPushScreen(string IP)
        {
            m_angle = 0;
            if (m_updatetimer != null)
            {
                m_updatetimer.Stop();
                m_updatetimer.Dispose();
                m_updatetimer = null;
            }
            timerlock = false;
            m_mainimg = null;
            lock (m_framelock)
            {
                m_framebufferdata = null;
            }
            m_truedrawrect = new Rectangle(0, 0, 0, 0);
            m_IP = IP;
            SetIP(m_IP);
            StartVNCClient();
            if (m_updatetimer == null)
            {
                // System.Timers.Timer raises Elapsed on thread pool threads, not on the UI thread.
                m_updatetimer = new System.Timers.Timer(300.0);
                m_updatetimer.Elapsed += UpdateImage;
                m_updatetimer.AutoReset = true;
                m_updatetimer.Enabled = true;
            }
        }

        private void UpdateImage(object sender, ElapsedEventArgs e)
        {
            if (!timerlock)
            {
                timerlock = true;
                // Holding the lock while drawing makes GetUpdateDate wait, so the stored pointer
                // and sizes cannot change during a copy.
                lock (m_framelock)
                {
                    if (m_framebufferdata != null)
                    {
                        Update(m_framebufferdata);
                    }
                }
                timerlock = false;
            }
        }

        /// <summary>
        /// On .NET Framework this attribute lets the method catch AccessViolationException, which a
        /// bad native pointer can raise during Marshal.Copy.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void Update(FrameBufferData fb)
        {
            try
            {
                IntPtr data = fb.data;
                // The x field is used as the byte count of the frame data.
                int size = fb.x;
                int y = fb.y;
                int w = fb.w;
                int h = fb.h;
                // For odd quarter turns the output is taller than wide, so width and height are
                // swapped for the fit calculation and the source rectangle.
                if (m_angle == 1 || m_angle == 3 || m_angle == -1 || m_angle == -3)
                {
                    w = fb.h;
                    h = fb.w;
                }
                int left = fb.left;
                int top = fb.top;
                int right = fb.right;
                int bottom = fb.bottom;
                if (m_mainimg == null)
                {
                    // Created once from the first frame's unrotated size and reused on later
                    // ticks; only StartPushScreen clears it.
                    m_mainimg = new Bitmap(fb.w, fb.h, PixelFormat.Format32bppRgb);
                }
                // Comparing cross products avoids floating point. Example: a 1920x1080 frame in a
                // 792x466 box gives 894720 >= 855360, so the width fills: height 792*1080/1920 =
                // 445, Y = (466-445)/2 = 10.
                if (w * OSPictureBox.Height >= OSPictureBox.Width * h)
                {
                    m_truedrawrect.Width = OSPictureBox.Width;
                    m_truedrawrect.Height = OSPictureBox.Width * h / w;
                    m_truedrawrect.X = 0;
                    m_truedrawrect.Y = (OSPictureBox.Height - m_truedrawrect.Height) / 2;
                }
                else
                {
                    // Taller frames fill the height instead. Example: the same frame turned a
                    // quarter turn (1080x1920) gives height 466, width 466*1080/1920 = 262, X =
                    // (792-262)/2 = 265.
                    m_truedrawrect.Height = OSPictureBox.Height;
                    m_truedrawrect.Width = OSPictureBox.Height * w / h;
                    m_truedrawrect.X = (OSPictureBox.Width - m_truedrawrect.Width) / 2;
                    m_truedrawrect.Y = 0;
                }
                byte[] frameBytes = new byte[size];
                try
                {
                    Marshal.Copy(data, frameBytes, 0, size);
                    BitmapData bitmapData = m_mainimg.LockBits(new Rectangle(0, 0, m_mainimg.Width, m_mainimg.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                    // Caps the copy at the bitmap's buffer size, so a frame larger than the cached
                    // bitmap does not write past its pixels.
                    int length = Math.Min(frameBytes.Length, Math.Abs(bitmapData.Stride) * bitmapData.Height);
                    Marshal.Copy(frameBytes, 0, bitmapData.Scan0, length);
                    m_mainimg.UnlockBits(bitmapData);
                    Bitmap image = new Bitmap(OSPictureBox.Width, OSPictureBox.Height);
                    Graphics graphics;
                    (graphics = Graphics.FromImage(image)).Clear(Color.Black);
                    // A clone is rotated so m_mainimg keeps its unrotated layout for the next
                    // copy.
                    Bitmap bitmap = (Bitmap)m_mainimg.Clone();
                    switch (m_angle)
                    {
                        case 1:
                            bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 2:
                            bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 3:
                            bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case -1:
                            bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case -2:
                            bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case -3:
                            bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                    }
                    graphics.DrawImage(bitmap, m_truedrawrect, new Rectangle(0, 0, w, h), GraphicsUnit.Pixel);
                    graphics.Dispose();
                    bitmap.Dispose();
                    // The image swap is posted to the UI thread; the old image is disposed only
                    // after the picture box stops using it.
                    BeginInvoke((MethodInvoker)delegate
                    {
                        Image old = OSPictureBox.Image;
                        OSPictureBox.Image = image;
                        old?.Dispose();
                    });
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
        /// Does nothing unless a timer exists, so a second call, or a call before StartPushScreen,
        /// leaves the client and the view alone.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        internal void CloseScreen()
        {
            try
            {
                if (m_updatetimer != null)
                {
                    m_updatetimer.Stop();
                    m_updatetimer.Dispose();
                    m_updatetimer = null;
                    CloseVNCClient();
                    // Sets the picture box directly rather than through BeginInvoke, so call this
                    // from the UI thread.
                    Bitmap image = new Bitmap(OSPictureBox.Width, OSPictureBox.Height);
                    Graphics.FromImage(image).Clear(Color.Black);
                    OSPictureBox.Image = image;
                }
            }
            catch (AccessViolationException)
            {
                Trace.WriteLine("内存托管错误");
            }
        }

        /// <summary>
        /// Uses the stored unrotated size. The next timer tick recomputes the rectangle with the
        /// rotation applied.
        /// </summary>
        private void ResizeSelf(object sender, EventArgs e)
        {
            if (OSPictureBox != null && m_framebufferdata != null)
            {
                if (m_framebufferdata.w * OSPictureBox.Height >= OSPictureBox.Width * m_framebufferdata.h)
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

        private void OnMouseClick_Rightbtn(object sender, EventArgs e)
        {
            // Turning right from a left turn moves toward 0; four right turns wrap from 4 back to
            // 0.
            m_angle++;
            if (m_angle == 4)
            {
                m_angle = 0;
            }
        }

        private void OnMouseClick_Leftbtn(object sender, EventArgs e)
        {
            m_angle--;
            if (m_angle == -4)
            {
                m_angle = 0;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the picture box, which fills and anchors to the control and stretches its image,
        /// and the context menu whose two items change m_angle; the control's Resize event
        /// recomputes the draw rectangle.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            OSPictureBox = new System.Windows.Forms.PictureBox();
            m_contextmenu = new System.Windows.Forms.ContextMenuStrip(components);
            m_turnrightbtn = new System.Windows.Forms.ToolStripMenuItem();
            m_turnleftbtn = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)OSPictureBox).BeginInit();
            m_contextmenu.SuspendLayout();
            SuspendLayout();
            OSPictureBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            OSPictureBox.BackColor = System.Drawing.Color.Black;
            OSPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            OSPictureBox.ContextMenuStrip = m_contextmenu;
            OSPictureBox.Location = new System.Drawing.Point(0, 0);
            OSPictureBox.Name = "OSPictureBox";
            OSPictureBox.Size = new System.Drawing.Size(792, 466);
            OSPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            OSPictureBox.TabIndex = 0;
            OSPictureBox.TabStop = false;
            m_contextmenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[2]
            {
            m_turnrightbtn,
            m_turnleftbtn
            });
            m_contextmenu.Name = "m_contextmenu";
            m_contextmenu.Size = new System.Drawing.Size(153, 70);
            m_turnrightbtn.Name = "m_turnrightbtn";
            m_turnrightbtn.Size = new System.Drawing.Size(152, 22);
            m_turnrightbtn.Text = "右旋转";
            m_turnrightbtn.Click += new System.EventHandler(OnMouseClick_Rightbtn);
            m_turnleftbtn.Name = "m_turnleftbtn";
            m_turnleftbtn.Size = new System.Drawing.Size(152, 22);
            m_turnleftbtn.Text = "左旋转";
            m_turnleftbtn.Click += new System.EventHandler(OnMouseClick_Leftbtn);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(OSPictureBox);
            base.Name = "OneScreenPicBox";
            base.Size = new System.Drawing.Size(792, 466);
            base.Resize += new System.EventHandler(ResizeSelf);
            ((System.ComponentModel.ISupportInitialize)OSPictureBox).EndInit();
            m_contextmenu.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
