/*
 * Shows a remote screen streamed by the native VNC client library DsVncLibraryOne.dll in a picture
 * box, fitting the frame to the box's aspect ratio and rotating it in quarter turns on request.
 * PrepareToStart registers the native callbacks, and StartPushScreen then sets the address, starts
 * the client and creates a 300 ms timer. The frame callback only stores the newest buffer pointer
 * and geometry in a shared FrameBufferData. Each tick copies those pixels into m_mainimg, draws a
 * rotated clone into a new bitmap and swaps it into the picture box on the UI thread. Connection
 * status goes out through ScreenState, and CloseScreen stops the timer, closes the client and
 * paints the box black.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Timers;
using System.Windows.Forms;
using MiroVio.Tools;
using Timer = System.Timers.Timer;

namespace MiroVio.OneScreen
{
    public partial class OneScreenPicBox : UserControl
    {
        public OneScreenPicBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Has to run before StartPushScreen so the library already has status and frame callbacks
        /// when the connection starts.
        /// </summary>
        internal void PrepareToStart()
        {
            SetCallBack();
        }

        /// <summary>
        /// The static fields hold the delegates for as long as the native side keeps their function
        /// pointers, so the garbage collector does not reclaim them.
        /// </summary>
        private void SetCallBack()
        {
            callback_DEBUG = CSCallbackFunction_DEBUG;
            callback = CSCallbackFunction;
            callupdateback = GetUpdateDate;
            SetCallback_DEBUG(callback_DEBUG);
            SetCallback(callback);
            SetUpdateCallback(callupdateback);
        }

        /// <summary>
        /// cdecl exports; SetIP passes the address as a UTF-16 string.
        /// </summary>
        [DllImport("DsVncLibraryOne.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetIP([MarshalAs(UnmanagedType.LPWStr)] string ip);

        [DllImport("DsVncLibraryOne.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StartVNCClient();//开始连接 成功后会回调push

        [DllImport("DsVncLibraryOne.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseVNCClient();//关闭连接

        [DllImport("DsVncLibraryOne.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback_DEBUG(CSCallback_DEBUG callback);

        [DllImport("DsVncLibraryOne.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback(CSCallback callback);

        [DllImport("DsVncLibraryOne.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetUpdateCallback(CSCallUpdateback callback);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback_DEBUG(string tick);//回调函数 debug

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback(string tick);//回调函数

        /// <summary>
        /// The native pointer is the frame's pixel buffer; Update treats x as its byte length and w
        /// and h as the frame size, and the remaining values are only stored.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallUpdateback(IntPtr date, int x, int y, int w, int h, int left, int top, int right, int bottom);//回调函数update



        private static CSCallback_DEBUG callback_DEBUG;
        private static CSCallback callback;
        private static CSCallUpdateback callupdateback;


        /**接收debug回调**/
        private void CSCallbackFunction_DEBUG(string tick)
        {
            // Called from the library's thread; the disconnect painting below is therefore posted
            // to the UI thread.
            Trace.WriteLine("接收到c++的回调指令:" + tick);

            /**画背景色**/
            if (tick.Equals("onDisconnect") && IsHandleCreated)
            {
                // Posting requires a window handle, which the condition checks first; the box is
                // cleared to black at its current size.
                BeginInvoke((MethodInvoker)delegate
                {
                    var img1 = new Bitmap(OSPictureBox.Width, OSPictureBox.Height);
                    var g1 = Graphics.FromImage(img1);
                    g1.Clear(Color.Black);
                    OSPictureBox.Image = img1;
                });
            }
        }

        private int m_errorcount = 0;

        private void CSCallbackFunction(string tick)//接收回调
        {
            // A "close" turns into "closeerror" only when m_errorcount is 2; either way the
            // counter goes back to zero.
            if (tick.Equals("close"))//被关闭
            {
                if (m_errorcount == 2)
                {
                    m_errorcount = 0;
                    // Asynchronous delegate invocation runs ScreenState handlers on a thread-pool
                    // thread, not the UI thread.
                    ScreenState?.BeginInvoke("closeerror", ResultReturns, ScreenState);
                }
                else
                {
                    m_errorcount = 0;
                    ScreenState?.BeginInvoke(tick, ResultReturns, ScreenState);
                }
            }
            else
            {
                ScreenState?.BeginInvoke(tick, ResultReturns, ScreenState);
            }
        }
        /**特殊状态处理**/
        internal delegate void ScreenStateHandle(string code);

        /**连接状态特殊处理**/
        internal event ScreenStateHandle ScreenState;

        /// <summary>
        /// Completion callback passed to BeginInvoke; it does nothing.
        /// </summary>
        private void ResultReturns(IAsyncResult ar)
        {
        }

        /**接收推屏数据;**/
        private void GetUpdateDate(IntPtr date, int x, int y, int w, int h, int left, int top, int right, int bottom)
        {
            // Only the pointer and geometry are kept; the pixels are copied later by Update. The
            // single FrameBufferData is created on the first frame and overwritten by each later
            // one.
            lock (m_framelock)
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



        private Bitmap m_mainimg = null;

        /// <summary>
        /// Stays null from StartPushScreen until the first frame, so ticks in that gap do nothing.
        /// </summary>
        private FrameBufferData m_framebufferdata = null;
        private readonly object m_framelock = new object();

        private Timer m_updatetimer = null;

        private Rectangle m_truedrawrect = new Rectangle(0, 0, 0, 0);



        public string m_IP = "";

        private bool timerlock = false;

        /// <summary>
        /// Range -3..3: 1 and -3 mean 90° clockwise, 2 and -2 mean 180°, 3 and -1 mean 270°.
        /// </summary>
        private int m_angle = 0;//现在画笔的角度


        private void ResizeSelf(object sender, EventArgs e)
        {
            // Uses the unrotated frame size; Update recomputes the rectangle each tick with the
            // rotated size.
            if (OSPictureBox != null && m_framebufferdata != null)
            {
                // Comparing w*H with W*h compares the aspect ratios in integers: if the frame is
                // relatively wider, it spans the full width with bands above and below.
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



        /**开始推送屏幕**/
        internal void StartPushScreen(string IP)
        {
            // Clears rotation, the old timer and frame state so the next session's first frame
            // sizes a new m_mainimg.
            m_angle = 0;
            if (m_updatetimer != null)
            {
                m_updatetimer.Stop();
                m_updatetimer.Dispose();
                m_updatetimer = null;
            }
            timerlock = false;
            m_mainimg = null;
            lock (m_framelock) m_framebufferdata = null;
            m_truedrawrect = new Rectangle(0, 0, 0, 0);//推送重开，需要重刷视频尺寸参数
            m_IP = IP;
            SetIP(IP);
            StartVNCClient();//开始连接,会在其他线程回调,得等待其他线程回调时再关联timer
            if (m_updatetimer == null)
            {
                // Without a SynchronizingObject, Elapsed is raised on thread-pool threads, so
                // Update hands only the image swap to the UI thread.
                m_updatetimer = new Timer(300);//绑定tickcount
                m_updatetimer.Elapsed += UpdateImage;
                m_updatetimer.AutoReset = true;
                m_updatetimer.Enabled = true;
            }
        }

        private void UpdateImage(object sender, ElapsedEventArgs e)
        {
            // Ticks can arrive on different pool threads; the flag skips a tick that starts while
            // an earlier Update is still running.
            if (timerlock)
                return;
            timerlock = true;

            if (m_framebufferdata != null)
                Update(m_framebufferdata);

            timerlock = false;
        }

        /// <summary>
        /// Lets the handlers below catch an AccessViolationException from the native buffer on .NET
        /// Framework instead of the process ending.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void Update(FrameBufferData fb)
        {
            try
            {
                IntPtr data = fb.data;

                int x = fb.x;
                int y = fb.y;
                int w = fb.w;
                int h = fb.h;

                // Odd quarter turns draw the frame sideways, so width and height trade places for
                // fitting and for the source rectangle.
                if (m_angle == 1 || m_angle == 3 || m_angle == -1 || m_angle == -3)
                {
                    w = fb.h;
                    h = fb.w;
                }
                int left = fb.left;
                int top = fb.top;
                int right = fb.right;
                int bottom = fb.bottom;
                // Allocated once at the unrotated frame size and kept until StartPushScreen resets
                // it.
                if (m_mainimg == null)
                {
                    //这里不要选择ARGB 内存对其会不工整导致show不出来
                    m_mainimg = new Bitmap(fb.w, fb.h, PixelFormat.Format32bppRgb);
                }
                /**计算绘画的比例关系**/
                if (w * OSPictureBox.Height >= OSPictureBox.Width * h)
                {
                    // Example: 1920×1080 into 792×466 gives 894,720 ≥ 855,360, so width 792,
                    // height 792*1080/1920 = 445, Y = (466-445)/2 = 10.
                    m_truedrawrect.Width = OSPictureBox.Width;
                    m_truedrawrect.Height = OSPictureBox.Width * h / w;
                    m_truedrawrect.X = 0;
                    m_truedrawrect.Y = (OSPictureBox.Height - m_truedrawrect.Height) / 2;
                }
                else
                {
                    // Example: rotated once, 1080×1920 gives height 466, width 466*1080/1920 =
                    // 262, X = (792-262)/2 = 265.
                    m_truedrawrect.Height = OSPictureBox.Height;
                    m_truedrawrect.Width = OSPictureBox.Height * w / h;
                    m_truedrawrect.X = (OSPictureBox.Width - m_truedrawrect.Width) / 2;
                    m_truedrawrect.Y = 0;
                }


                //这部分是将源数据转为mainimg
                byte[] temp = new byte[x];

                try
                {
                    // Reads x bytes from native memory; a stale pointer throws the
                    // AccessViolationException handled below.
                    Marshal.Copy(data, temp, 0, x);

                    Rectangle rect = new Rectangle(0, 0, m_mainimg.Width, m_mainimg.Height);
                    System.Drawing.Imaging.BitmapData bmpData = m_mainimg.LockBits(rect,
                        ImageLockMode.WriteOnly, m_mainimg.PixelFormat);
                    // Caps the copy at the bitmap's size, stride times height; a shorter source
                    // leaves the later rows unchanged.
                    int copyLength = Math.Min(temp.Length, Math.Abs(bmpData.Stride) * bmpData.Height);
                    Marshal.Copy(temp, 0, bmpData.Scan0, copyLength);
                    m_mainimg.UnlockBits(bmpData);

                    //绘图操作
                    Bitmap bmp = new Bitmap(OSPictureBox.Width, OSPictureBox.Height);
                    Graphics g = Graphics.FromImage(bmp);
                    g.Clear(Color.Black);
                    // Rotating a clone keeps m_mainimg in its original orientation for the next
                    // tick's LockBits.
                    Bitmap bmpRotation = (Bitmap)m_mainimg.Clone();//获得截图(运行截图指令之后,将新图像存储到bmp)
                    switch (m_angle)
                    {
                        case (1):
                            bmpRotation.RotateFlip(RotateFlipType.Rotate90FlipNone);

                            break;
                        case (2):
                            bmpRotation.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case (3):
                            bmpRotation.RotateFlip(RotateFlipType.Rotate270FlipNone);

                            break;
                        case (-1):
                            bmpRotation.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case (-2):
                            bmpRotation.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case (-3):
                            bmpRotation.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                    }
                    // Source rectangle in the rotated clone's own size, scaled into the
                    // letterboxed target.
                    g.DrawImage(bmpRotation, m_truedrawrect, new Rectangle(0, 0, w, h), GraphicsUnit.Pixel);
                    g.Dispose();
                    bmpRotation.Dispose();

                    // Invoke blocks this timer thread until the UI thread has swapped the image,
                    // and the old one is disposed only after it has been replaced.
                    OSPictureBox.Invoke((MethodInvoker)delegate
                    {
                        Image oldImage = OSPictureBox.Image;
                        OSPictureBox.Image = bmp;
                        if (oldImage != null)
                            oldImage.Dispose();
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
        /// Clockwise quarter turn; 4 wraps to 0.
        /// </summary>
        private void OnMouseClick_Rightbtn(object sender, EventArgs e)
        {
            m_angle++;//增加一个角度
            if (m_angle == 4)
            {
                m_angle = 0;
            }
        }

        /// <summary>
        /// Counter-clockwise quarter turn; -4 wraps to 0.
        /// </summary>
        private void OnMouseClick_Leftbtn(object sender, EventArgs e)
        {
            m_angle--;
            if (m_angle == -4)
            {
                m_angle = 0;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        internal void CloseScreen()
        {
            try
            {
                // Does nothing unless a timer is running, so repeated calls are harmless.
                if (m_updatetimer != null)
                {
                    m_updatetimer.Stop();
                    m_updatetimer.Dispose();
                    m_updatetimer = null;
                    // Ticks have been stopped above before the native client is closed.
                    CloseVNCClient();

                    //画背景色
                    var img1 = new Bitmap(OSPictureBox.Width, OSPictureBox.Height);
                    var g1 = Graphics.FromImage(img1);
                    g1.Clear(Color.Black);
                    OSPictureBox.Image = img1;
                }
            }
            catch (AccessViolationException)
            {
                Trace.WriteLine("内存托管错误");
            }
        }
    }
}
