// Pane 6 of the six-pane layout: the same as SixScreenPicBox_2, bound to its own native VNC
// library DsVncLibrarySIX_6.dll like its siblings.
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Timers;
using System.Windows.Forms;
using MiroVio.Tools;

namespace MiroVio.SixScreens
{
    public partial class SixScreenPicBox_6 : UserControl
    {
        /// <summary>
        /// Handlers receive the library's status text, or "closeerror" in place of "close" when
        /// m_errorcount is 2.
        /// </summary>
        internal delegate void ScreenStateHandle(string code);

        internal event ScreenStateHandle ScreenState;

        public string m_IP = "";
        private System.Timers.Timer m_updatetimer = null;
        private Bitmap m_mainimg = null;
        private FrameBufferData m_framebufferdata = null;
        private readonly object m_framelock = new object();
        private Rectangle m_truedrawrect = new Rectangle(0, 0, 0, 0);
        private bool timerlock = false;
        private int  m_errorcount = 0;
        /// <summary>
        /// Stays within -3..3. 1 and -3 both mean a quarter turn clockwise, -1 and 3 a quarter turn
        /// counterclockwise, and 2 and -2 a half turn.
        /// </summary>
        private int  m_angle = 0; //0 为正常不旋转 +1 右 -1 左


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallUpdateback(IntPtr date, int x, int y, int w, int h,
          int left, int top, int right, int bottom);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback(string tick);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CSCallback_DEBUG(string tick);

        /// <summary>
        /// The static fields keep the delegates reachable while DsVncLibrarySIX_6 holds their
        /// function pointers; otherwise the collector could free a delegate the library later
        /// calls. Because they are static, only one instance of this class receives callbacks, and
        /// the latest PrepareToStart wins.
        /// </summary>
        private static CSCallback_DEBUG callback_DEBUG;
        private static CSCallback callback;
        private static CSCallUpdateback callupdateback;

        [DllImport("DsVncLibrarySIX_6.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetIP([MarshalAs(UnmanagedType.LPWStr)] string ip);

        [DllImport("DsVncLibrarySIX_6.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StartVNCClient();

        [DllImport("DsVncLibrarySIX_6.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseVNCClient();

        [DllImport("DsVncLibrarySIX_6.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback_DEBUG(CSCallback_DEBUG callback);

        [DllImport("DsVncLibrarySIX_6.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback(CSCallback callback);

        [DllImport("DsVncLibrarySIX_6.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetUpdateCallback(CSCallUpdateback callback);


        public SixScreenPicBox_6()
        {
           this.InitializeComponent();
        }

        /// <summary>
        /// Must run before StartPushScreen so the library has its callbacks when the client starts.
        /// </summary>
        internal void PrepareToStart()
        {
            this.SetCallBack();
        }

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
        /// Called from native code. On "onDisconnect" the view is replaced with black at the box's
        /// current size.
        /// </summary>
        private void CSCallbackFunction_DEBUG(string tick)
        {
            System.Diagnostics.Trace.WriteLine("接收到c++的回调指令:" + tick);
            if (tick.Equals("onDisconnect") && this.IsHandleCreated)
            {
                this.BeginInvoke((MethodInvoker)delegate
                {
                    Bitmap bitm = new Bitmap(this.OSPictureBox.Width, this.OSPictureBox.Height);
                    Graphics graph = Graphics.FromImage(bitm);
                    graph.Clear(Color.Black);
                    this.OSPictureBox.Image = bitm;
                });
            }
        }

        /// <summary>
        /// BeginInvoke runs ScreenState handlers on a thread-pool thread, so they must marshal to
        /// the UI themselves. BeginInvoke also needs exactly one subscriber and throws with more.
        /// </summary>
        private void CSCallbackFunction(string tick)
        {

            if (tick.Equals("close"))
            {
                // Every "close" resets m_errorcount to 0, whichever message is sent.
                if (this.m_errorcount == 2)
                {
                    this.m_errorcount = 0;
                    if (ScreenState != null)
                    {
                        IAsyncResult RES = ScreenState.BeginInvoke("closeerror", new AsyncCallback(this.ResultReturns), this.ScreenState);
                    }
                }
                else
                {
                    this.m_errorcount = 0;
                    if (ScreenState != null)
                    {
                        IAsyncResult RES = ScreenState.BeginInvoke(tick, new AsyncCallback(this.ResultReturns), this.ScreenState);
                    }
                }
            }
            else
            {
                if (ScreenState != null)
                {
                    IAsyncResult RES = ScreenState.BeginInvoke(tick, new AsyncCallback(this.ResultReturns), this.ScreenState);
                }
            }
        }
        
        /// <summary>
        /// Completion target for BeginInvoke; no result is read.
        /// </summary>
        private void ResultReturns(IAsyncResult ar)
        {
           
        }

        /// <summary>
        /// Keeps only the pointer and geometry, overwriting one reused FrameBufferData. The pixels
        /// are read later by Update, with x taken as the byte count.
        /// </summary>
        private void GetUpdateDate(IntPtr date, int x, int y, int w, int h, int left, int top, int right, int bottom)
        {
            lock (this.m_framelock)
            {
                if (this.m_framebufferdata == null)
                {
                    this.m_framebufferdata = new FrameBufferData();
                }
                this.m_framebufferdata.data = date;
                this.m_framebufferdata.x    = x;
                this.m_framebufferdata.y    = y;
                this.m_framebufferdata.w    = w;
                this.m_framebufferdata.h    = h;
                this.m_framebufferdata.left  = left;
                this.m_framebufferdata.top   = top;
                this.m_framebufferdata.right = right;
                this.m_framebufferdata.bottom = bottom;
            }
        }


        /// <summary>
        /// The rotation goes back to 0 degrees for every new session.
        /// </summary>
        internal void StartPushScreen(string IP)
        {
            //首先需要把旋转状态指定为0度
            this.m_angle = 0;
            // The old timer is stopped before state is cleared so no new tick starts against a
            // half-reset control.
            if (null != this.m_updatetimer)
            { 
                this.m_updatetimer.Stop();
                this.m_updatetimer.Dispose();
                this.m_updatetimer = null;
            }
            this.timerlock = false;
            // Clearing m_mainimg makes the first frame of this session size it again.
            this.m_mainimg = null;
            lock (this.m_framelock) this.m_framebufferdata = null;
            this.m_truedrawrect = new Rectangle(0, 0, 0, 0);
            this.m_IP = IP;
            SetIP(this.m_IP);
            StartVNCClient();
            if (null == this.m_updatetimer)
            {
                 // 300 ms gives about three redraws a second. Elapsed runs on a thread-pool
                 // thread, not the UI thread.
                 this.m_updatetimer = new System.Timers.Timer(300);
                 this.m_updatetimer.Elapsed += new ElapsedEventHandler(this.UpdateImage);
                 this.m_updatetimer.AutoReset = true;
                 this.m_updatetimer.Enabled = true;
            }
        }

        private void UpdateImage(Object sender, ElapsedEventArgs e)
        {
           // Skips a tick while the previous redraw is still running, so slow redraws drop frames
           // instead of piling up.
           if (this.timerlock)
           {
               return;
           }
           this.timerlock = true;
           if (null != this.m_framebufferdata)
           {
                this.Update(this.m_framebufferdata);
           }
           
           this.timerlock = false;
        }

        private void SetImage(Bitmap bit)
        {
            if (this.OSPictureBox.InvokeRequired)
            {
                this.OSPictureBox.Invoke(new Action<Bitmap>(this.SetImage), bit);
                return;
            }
            Image old = this.OSPictureBox.Image;
            this.OSPictureBox.Image = bit;
            if (old != null)
            {
                old.Dispose();
            }
        }


        /// <summary>
        /// Under .NET 4 an AccessViolationException from reading native memory can only be caught
        /// with this attribute.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        private void Update(FrameBufferData fb)
        {
            try
            {

                IntPtr bufferptr = fb.data;
                int rsize = fb.x;
                //位图源 区域大小
                int w = fb.w;
                int h = fb.h;
                // Quarter turns swap width and height, so the fit below uses the rotated shape.
                if (this.m_angle == 1 || this.m_angle == 3 || this.m_angle == -1 || this.m_angle == -3)
                {
                    //需要对调
                    w = fb.h;
                    h = fb.w;
                }

                if (null == this.m_mainimg)
                {
                    this.m_mainimg = new Bitmap(fb.w, fb.h, PixelFormat.Format32bppRgb);
                }
                // Compares aspect ratios without division. A 1920x1080 frame in a 792x466 box
                // gives 894720 >= 855360, so width 792, height 792*1080/1920 = 445, Y =
                // (466-445)/2 = 10.
                if (w * this.OSPictureBox.Height >= this.OSPictureBox.Width * h)
                {
                    this.m_truedrawrect.Width  = this.OSPictureBox.Width;
                    this.m_truedrawrect.Height = (this.OSPictureBox.Width * h) / w;
                    this.m_truedrawrect.X      = 0;
                    this.m_truedrawrect.Y      = (this.OSPictureBox.Height - this.m_truedrawrect.Height) / 2;
                }
                else
                { 
                    // Taller source: 1080x1920 after rotation gives height 466, width
                    // 466*1080/1920 = 262, X = (792-262)/2 = 265.
                    this.m_truedrawrect.Height = this.OSPictureBox.Height;
                    this.m_truedrawrect.Width  = (this.OSPictureBox.Height * w) / h;
                    this.m_truedrawrect.X      = (this.OSPictureBox.Width - this.m_truedrawrect.Width) / 2;
                    this.m_truedrawrect.Y      = 0;
                }

                //创1出一个存放图像数据的数组
                byte[] buffer = new byte[rsize];
                try
                {
                    //把第一个8位无符号整数类型数据拷贝到buffer中
                    System.Runtime.InteropServices.Marshal.Copy(bufferptr, buffer, 0, rsize);
                    // 指定要更新位图的区域
                    Rectangle recBit = new Rectangle(0, 0, m_mainimg.Width, m_mainimg.Height);
                    //获得此位图的图像数据,指定位图颜色格式
                    BitmapData bitmapData = this.m_mainimg.LockBits(recBit, ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                    //把数组的图像数据copy到位图中的整个区域
                    int copylen = Math.Min(buffer.Length, bitmapData.Stride * bitmapData.Height);
                    // copylen caps the copy at the locked area, so a byte count above
                    // Stride*Height never writes past the bitmap.
                    System.Runtime.InteropServices.Marshal.Copy(buffer, 0, bitmapData.Scan0, copylen);
                    //从系统内存解锁的位图
                    m_mainimg.UnlockBits(bitmapData);
                    Bitmap bit = new Bitmap(this.OSPictureBox.Width, this.OSPictureBox.Height);
                    Graphics graph = Graphics.FromImage(bit);
                    graph.Clear(Color.Black);
                    // Rotating a clone keeps m_mainimg in the unrotated layout that the next
                    // frame's bytes are copied into.
                    Bitmap newbit = (Bitmap)m_mainimg.Clone();
                    switch(this.m_angle)
                    {
                        case 1:
                            newbit.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 2:
                            newbit.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 3:
                            newbit.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case -1:
                            newbit.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case -2:
                            newbit.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case -3:
                            newbit.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                    }
                    // The source rectangle uses the swapped w and h, matching the clone after
                    // rotation.
                    graph.DrawImage(newbit, m_truedrawrect, new Rectangle(0,0,w,h),GraphicsUnit.Pixel);
                    graph.Dispose();
                    newbit.Dispose();
                    this.SetImage(bit);
                }
                catch (AccessViolationException)
                {
                    System.Diagnostics.Trace.WriteLine("内存托管错误");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing unless a session is running, so a repeated call does not close the client
        /// again. Stopping the timer first keeps new ticks from starting once the client is closed.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        internal void CloseScreen()
        {
            try
            {
                if (null != this.m_updatetimer)
                {
                    this.m_updatetimer.Stop();
                    this.m_updatetimer.Dispose();
                    this.m_updatetimer = null;
                    CloseVNCClient();
                    Bitmap bitm = new Bitmap(this.OSPictureBox.Width, this.OSPictureBox.Height);
                    Graphics graph = Graphics.FromImage(bitm);
                    graph.Clear(Color.Black);
                    this.OSPictureBox.Image = bitm;
                }
            }
            catch (AccessViolationException)
            {
                System.Diagnostics.Trace.WriteLine("内存托管错误");  
            }
        }

        /// <summary>
        /// Uses the frame's stored w and h; Update recomputes the rectangle on every tick as well.
        /// </summary>
        private void ResizeSelf(object sender, EventArgs e)
        {
            if (this.OSPictureBox != null && this.m_framebufferdata != null)
            {
                if (this.m_framebufferdata.w * this.OSPictureBox.Height >= this.OSPictureBox.Width * this.m_framebufferdata.h)
                {
                    this.m_truedrawrect.Width = this.OSPictureBox.Width;
                    this.m_truedrawrect.Height = (this.OSPictureBox.Width * this.m_framebufferdata.h) / this.m_framebufferdata.w;
                    this.m_truedrawrect.X = 0;
                    this.m_truedrawrect.Y = (this.OSPictureBox.Height - this.m_truedrawrect.Height) / 2;
                }
                else
                {
                    this.m_truedrawrect.Height = this.OSPictureBox.Height;
                    this.m_truedrawrect.Width = (this.OSPictureBox.Height * this.m_framebufferdata.w) / this.m_framebufferdata.h;
                    this.m_truedrawrect.X = (this.OSPictureBox.Width - this.m_truedrawrect.Width) / 2;
                    this.m_truedrawrect.Y = 0;
                }
            }
        }

        /// <summary>
        /// Wraps 3 to 0; from a negative angle it steps up toward 0.
        /// </summary>
        private void OnMouseClick_Rightbtn(object sender, EventArgs e)
        {
            //右旋转
            this.m_angle++;
            if (this.m_angle == 4)
            {
                this.m_angle = 0;
            }
        }

        /// <summary>
        /// Wraps -3 to 0; from a positive angle it steps down toward 0.
        /// </summary>
        private void OnMouseClick_Leftbtn(object sender, EventArgs e)
        {
            //左旋转
            this.m_angle--;
            if (this.m_angle == -4)
            {
                this.m_angle = 0;
            }
        }
    }
}
