/*
 * Shows a video stream received over TCP in a full-screen window. A TcpServerTool event hands the
 * window an accepted TcpClient, and GetMegFromTCPClient then loops on that caller's thread: it
 * splits the stream into headers and payloads, acts on control types (rotation, close) and adds
 * each payload to m_h264Data. Each add raises M_h264Data_CollectionChanged on that same thread.
 * The handler decodes the oldest frame with H264Decoder, builds a rotated GDI+ bitmap from the RGB
 * output and makes it the image source on the UI thread. Closing is cancelled, so the window is
 * only cleared and hidden and is reused for the next connection.
 */
using RalvaRia.CalteLio.Tools;
using System;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalvaRia.CalteLio.Tools.NetTools;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using CalteLio.Tools.CommonTools;
using System.Windows.Input;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Data;
using RalvaRia.ObteRix;
using System.Windows.Interop;

namespace RalvaRia.CalteLio.ShowWindows
{
    /// <summary>
    /// InClassLiveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InClassLiveWindow : Window
    {
        public delegate void CloseSelfDegate();		//定义一个委托

        /// <summary>
        /// Raised by the close button before the window clears and hides itself; invoking it with
        /// no subscriber throws.
        /// </summary>
        public event CloseSelfDegate CloseSelfEvent;

        /// <summary>
        /// The connection currently being read; a new connection closes and replaces it.
        /// </summary>
        private TcpClient m_tcpclient;
        private H264Decoder.H264Decoder decoder;

        /// <summary>
        /// Queue of received payloads, added by the reader loop and consumed oldest-first by the
        /// change handler, both under a lock on this collection.
        /// </summary>
        private ObservableCollection<byte[]> m_h264Data;
        /// <summary>
        /// Applied to every decoded bitmap; header types 50 to 53 replace it, and it starts as
        /// Rotate180FlipX.
        /// </summary>
        RotateFlipType m_RotateAngle;
        /// <summary>
        /// Last header type seen; the type switch runs only when an incoming type differs from it.
        /// </summary>
        byte m_pictype;

        SolidColorBrush m_transparent;
        /// <summary>
        /// Brushes are compared by reference in the hover handlers, so these instances must be the
        /// ones assigned to the buttons.
        /// </summary>
        SolidColorBrush m_BtnDownBlue;
        SolidColorBrush m_BtnEnterBlue;

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        public InClassLiveWindow()
        {
            decoder = new H264Decoder.H264Decoder();
            m_h264Data = new ObservableCollection<byte[]>();
            m_RotateAngle = RotateFlipType.Rotate180FlipX;

            m_transparent = new SolidColorBrush(Colors.Transparent);
            m_BtnDownBlue = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 1, 120, 224));
            m_BtnEnterBlue = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 126, 206, 244));

            InitializeComponent();

            // The decoder is initialised once per window and kept for every later connection.
            decoder.Initialize();

            //主窗口默认铺满全屏
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;

            //窗口图标
            try
            {
                // A missing or bad icon URI is ignored so the window still opens.
                this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception ex)
            {
            }

            //tcp通讯
            TcpServerTool.m_tcpservertool.SendDataToInClassLiveEvent += GetMegFromTCPClient;

            //解码线程
            var _decodeThread = new Thread(DecodeThread);
            // The thread only subscribes the change handler and then ends; decoding itself runs
            // wherever Add is called.
            _decodeThread.Start();
        }

        /// <summary>
        /// ObservableCollection raises this synchronously inside Add, so it runs on the reader
        /// thread, which already holds the lock; Monitor locks are re-entrant, so the inner lock
        /// does not block.
        /// </summary>
        private void M_h264Data_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                try
                {
                    lock (m_h264Data)
                    {
                        if (m_h264Data.Count < 1)
                            return;

                        // Takes the oldest frame, so frames are decoded in arrival order.
                        var frame = m_h264Data[0];
                        m_h264Data.RemoveAt(0);

                        var rgbdata = decoder.DecodeFrame(frame, frame.Length);
                        // The decoder may return nothing for a frame that yields no picture yet;
                        // such frames are dropped silently.
                        if (rgbdata == null || rgbdata.Length < 2)
                            return;

                        // Size is read after DecodeFrame so it matches the picture just decoded.
                        int width = decoder.GetWidth();
                        int height = decoder.GetHeight();

                        using (var bitmap = RGBToBitmap(rgbdata, width, height))
                        {
                            bitmap.RotateFlip(m_RotateAngle);
                            // Invoke is synchronous, so the bitmap is converted before the using
                            // block disposes it; the reader thread waits for the UI thread each
                            // frame.
                            m_Image.Dispatcher.Invoke(delegate
                            {
                                BitmapSource _bitmapsourc = (ChangeBitmapToBitmapSource(bitmap));
                                m_Image.Source = _bitmapsourc;
                            });
                        }
                    }
                }
                catch (Exception oE)
                {
                    // Any decode or drawing error only drops this frame; the reader loop keeps
                    // going.
                    InfoLog.write("ClassLiveView spec = " + oE.Message, true);
                }
            }
        }

        private void DecodeThread()
        {
            m_h264Data.CollectionChanged += M_h264Data_CollectionChanged;
        }

        //通过Delegate
        public void GetMegFromTCPClient(object data)
        {
            try
            {
                if (m_tcpclient != null)
                {
                    m_tcpclient.Close();
                    m_tcpclient = null;
                }
                // The event argument must be a TcpClient; anything else throws
                // InvalidCastException, which the outer catch logs.
                TcpClient client = (TcpClient)data;
                m_tcpclient = client;

                //通过工具类接收对象之后，开始拆分粘黏包，

                //协议：1字节类型+1字节长度+nKB数据

                //数据类型有传图片 现在就先只传图片
                NetworkStream m_Stream = m_tcpclient.GetStream();

                // Parser state kept across loop passes: nSize nonzero means a header has been
                // read, and picLength nonzero means the length text has been read too.
                byte type = 0;
                byte nSize = 0;
                int picLength = 0;

                byte[] bType_op = new byte[1];
                byte[] bSize_op = new byte[1];

                while (MQTTTool.m_staticmqtttool.m_whileFlag)   //这种判断方式不行，服务端已经处于阻塞状态了，接收不到广播，也就无法改变whileflag状态，所以线程没办法关闭，如果不使用mqtt，这里应该做成服务端使用广播监听进行判断
                {
                    try
                    {
                        if (m_tcpclient.Available > 0)
                        {
                            // Header: one type byte and one byte giving how many bytes of decimal
                            // length text follow, then that many bytes of payload. For example,
                            // type 1, size 4, text "1500", then 1500 bytes.
                            if (nSize == 0)
                            {
                                System.Diagnostics.Trace.WriteLine("查找截取头");
                                if (m_Stream.Read(bType_op, 0, bType_op.Length) == 0)
                                {
                                    continue;
                                }
                                m_Stream.Read(bSize_op, 0, bSize_op.Length);
                                type = bType_op[0];
                                nSize = bSize_op[0];
                                System.Diagnostics.Trace.WriteLine("type：" + type);
                                System.Diagnostics.Trace.WriteLine("nSize : " + nSize);

                                // When the type differs, the switch runs. After any continue,
                                // nSize stays set, so the next pass still reads the length and
                                // payload; types 50 to 53 therefore change the rotation and then
                                // have their payload read as well.
                                if (type == m_pictype)
                                    continue;
                                else
                                    m_pictype = type;

                                switch (type)
                                {
                                    // Type 9 closes the stream and the socket and ends the loop
                                    // without touching the window.
                                    case 9:
                                        System.Diagnostics.Trace.WriteLine("9=退出类型");
                                        //退出线程
                                        m_Stream.Close();
                                        m_tcpclient.Close();
                                        return;
                                    case 50:
                                        m_RotateAngle = RotateFlipType.Rotate180FlipX;
                                        continue;
                                    case 51:
                                        m_RotateAngle = RotateFlipType.Rotate270FlipX;
                                        continue;
                                    case 52:
                                        m_RotateAngle = RotateFlipType.RotateNoneFlipX;
                                        continue;
                                    case 53:
                                        m_RotateAngle = RotateFlipType.Rotate90FlipX;
                                        continue;
                                    case 100:
                                        m_Stream.Close();
                                        m_tcpclient.Close();
                                        // Type 100 also resets the UI: the image is cleared, the
                                        // window is hidden, the server's m_type is emptied, and
                                        // the main window's minimised entry for this window is
                                        // removed.
                                        ManageUITool.m_inclassliveWindow.Dispatcher.Invoke(() =>
                                        {
                                            ManageUITool.m_inclassliveWindow.ClearImage();
                                            ManageUITool.m_inclassliveWindow.Hide();
                                            TcpServerTool.m_tcpservertool.m_type = "";

                                            if (ManageWindows.m_staticmanagewindows != null && ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                                            {
                                                //强行隐藏主窗口上的最小化此窗口按钮
                                                ManageWindows.m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.CLASSLIVE);
                                            }
                                        });
                                        return;
                                    default:
                                        continue;
                                }
                            }

                            if (nSize != 0)
                            {
                                //长度+数据的长度都没取完
                                if (picLength == 0)
                                {

                                    // The length text is read only once all of it has arrived;
                                    // until then the loop keeps polling without sleeping.
                                    if (nSize <= m_tcpclient.Available)
                                    {
                                        byte[] _filelength = new byte[(int)nSize];
                                        int RealRead = m_Stream.Read(_filelength, 0, _filelength.Length);
                                        // The length is parsed as decimal text; non-numeric bytes
                                        // throw FormatException, which the general catch below
                                        // turns into closing the connection.
                                        picLength = int.Parse(System.Text.Encoding.UTF8.GetString(_filelength, 0, RealRead));
                                        System.Diagnostics.Trace.WriteLine("数据长度 ： " + picLength);
                                    }
                                }
                                else //finish 长度读出来了，读data，无论data长度够不够
                                {
                                    // The payload is read only when it is fully buffered;
                                    // otherwise the loop sleeps 100 ms and checks again.
                                    if (picLength <= m_tcpclient.Available)
                                    {
                                        System.Diagnostics.Trace.WriteLine("正常读了一帧");
                                        byte[] _bData = new byte[picLength];
                                        m_Stream.Read(_bData, 0, _bData.Length);
                                        //绘制成图片发送给窗口显示
                                        if (type != 0)
                                        {
                                            // Payloads with header type 0 are read and discarded;
                                            // all others are queued, which triggers decoding right
                                            // away.
                                            lock (m_h264Data)
                                            {
                                                m_h264Data.Add(_bData);
                                            }
                                        }
                                        System.Diagnostics.Trace.WriteLine("读完之后数据验证收尾");
                                        // Resetting all three fields makes the next pass read a
                                        // fresh header.
                                        type = 0;
                                        nSize = 0;
                                        picLength = 0;
                                    }
                                    else
                                    {//数据没读完,cpu减速，等待新的数据过来
                                        Thread.Sleep(100);
                                    }
                                }
                            }
                        }
                        else if (client.Client.Poll(0, SelectMode.SelectRead) && client.Available == 0)
                        {
                            System.Diagnostics.Trace.WriteLine("Socket 连接已断开 读取线程结束");
                            m_Stream.Close();
                            client.Close();
                            return;
                        }
                    }
                    catch (SocketException oE)
                    {
                        System.Diagnostics.Trace.WriteLine("Socket端 主动退出 读取线程结束");
                        m_Stream.Close();
                        client.Close();
                        return;
                    }
                    catch (Exception oE)
                    {
                        System.Diagnostics.Trace.WriteLine("Socket 被动退出 读取线程结束 ");
                        System.Diagnostics.Trace.WriteLine(oE.Message);
                        m_Stream.Close();
                        client.Close();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("GetMegFromTCPClient = " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        //关闭窗口
        public void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            // The window is only hidden, never closed, so the same instance is shown again for the
            // next stream.
            CloseSelfEvent();
            this.ClearImage();
            this.Hide();
        }

        public void ClearImage()
        {
            // Goes through the dispatcher so it can be called from the reader thread as well as
            // the UI thread.
            m_Image.Dispatcher.Invoke(delegate ()
            {
                m_Image.Source = null;
            });
        }

        /// <summary>
        /// Packs each three-byte group into one 0xRRGGBB int; for example R=1, G=2, B=3 gives
        /// 0x010203, which is 66051. Trailing bytes beyond a multiple of three are ignored.
        /// </summary>
        private int[] convertRGBtoColor(byte[] data)
        {
            int[] result = new int[data.Length / 3];
            for (int i = 0; i < result.Length; i++)
            {
                byte R = data[i * 3];
                byte G = data[i * 3 + 1];
                byte B = data[i * 3 + 2];
                var a = ((R << 16) | (G << 8) | B) | 0;
                // Formatting and parsing back gives the same value as a.
                result[i] = int.Parse(a.ToString());
            }
            return result;
        }

        /// <summary>
        /// Bitmap转BitmapSource
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public BitmapSource ChangeBitmapToBitmapSource(System.Drawing.Bitmap bmp)
        {
            BitmapSource result;
            try
            {
                //BitmapSource返回值
                IntPtr ip = bmp.GetHbitmap();
                result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

                DeleteObject(ip);
            }
            catch
            {
                // Any conversion failure yields a null source, which leaves the image blank for
                // that frame.
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Linear search of GDI+'s built-in encoders by exact MIME string; returns null when none
        /// matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            //获取GDI+所有可用的图像编码/解码器
            ///为文件中的文件格式（如 GIF 和 JPEG）提供编码程序和解码程序。
            ///ImageCodecInfo对象，该对象包含有关  GDI+ 中内置的图像编码器和解码器的信息。
            ///ImageCodecInfo对象不能由用户代码实例化，可以用来检索有关 GDI+ 中内置的编码器和解码器的信息。
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        private Bitmap RGBToBitmap(byte[] rgb, int width, int height)
        {
            // Assumes tightly packed 3-byte pixels with no row padding. For example, width 640
            // gives a stride of 1920.
            int stride = width * 3;

            //将现有的的内存块锁定到Bitmap相同指针大小的地方
            GCHandle handle = GCHandle.Alloc(rgb, GCHandleType.Pinned);
            IntPtr scan = handle.AddrOfPinnedObject();
            // Starting at the last row and using a negative stride builds the bitmap bottom-up,
            // flipping the image vertically. For example, 640x480 starts at byte 479*1920 =
            // 919680.
            scan += (height - 1) * stride;
            //类型转化为Bitmap
            Bitmap result;
            using (var b = new Bitmap(width, height, -stride, System.Drawing.Imaging.PixelFormat.Format24bppRgb,
                (IntPtr)scan))
            {
                // Copying into a new Bitmap detaches the result from the pinned array, so the
                // handle can be freed before returning.
                result = new Bitmap(b);
            }
            handle.Free();
            return result;
        }

        /// <summary>
        /// Expects planar I420: a full Y plane of width*height bytes, then a quarter-size U plane,
        /// then a quarter-size V plane. Each 2x2 pixel block shares one U and one V sample.
        /// </summary>
        public static byte[] I420ToRGB(byte[] src, int width, int height)
        {
            int wh = width * height;
            int uvOffset = wh;
            int offsetUV = wh / 4 + wh;
            int stride = width * 3;

            byte[] rgb = new byte[wh * 3];
            for (int line = 0; line < height; line++)
            {
                int offsetY = line * width;
                // Chroma rows are half as many and half as wide. For width 4 and height 2, U
                // starts at 8 and V at 10, so pixel (row 1, column 3) uses Y[7], U[9] and V[11].
                int offsetU = line / 2 * (width / 2);
                int positionU = uvOffset + offsetU;
                int positionV = offsetUV + offsetU;

                for (int column = 0; column < width; column++)
                {
                    int positionY = offsetY + column;
                    int bgrP = positionY * 3;

                    int upos = positionU + column / 2;
                    int vpos = positionV + column / 2;

                    var rgb2 = yuvTorgb(src[positionY], src[upos], src[vpos]);

                    // Writes B, G, R per pixel, the byte order GDI+ uses for Format24bppRgb.
                    rgb[bgrP + 2] = rgb2.r;
                    rgb[bgrP + 1] = rgb2.g;
                    rgb[bgrP + 0] = rgb2.b;
                }
            }
            return rgb;
        }
        //YUV转换rgb格式
        private struct RGB
        {
            public byte r;
            public byte g;
            public byte b;
        }
        /// <summary>
        /// Converts one sample to RGB with fixed coefficients, truncating and then clamping each
        /// channel to 0..255. For example, Y=U=V=128 gives grey 128,128,128, while Y=255 with V=255
        /// gives r=433, which is clamped to 255.
        /// </summary>
        private static RGB yuvTorgb(byte Y, byte U, byte V)
        {
            RGB _rgb;
            _rgb = new RGB();
            int r = (int)((Y & 0xff) + 1.4075 * ((V & 0xff) - 128));
            int g = (int)((Y & 0xff) - 0.3455 * ((U & 0xff) - 128) - 0.7169 * ((V & 0xff) - 128));
            int b = (int)((Y & 0xff) + 1.779 * ((U & 0xff) - 128));
            _rgb.r = (byte)((r < 0) ? 0 : ((r > 255) ? 255 : r));
            _rgb.g = (byte)((g < 0) ? 0 : ((g > 255) ? 255 : g));
            _rgb.b = (byte)((b < 0) ? 0 : ((b > 255) ? 255 : b));
            return _rgb;
        }

        private void OnMouseClickSmallBtn(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Hands this window to the main window so it appears in the bottom minimised list; nothing
        /// happens if the main window is not set up yet.
        /// </summary>
        public void MiniMizeDelegate()
        {
            if (ManageWindows.m_staticmanagewindows != null && ManageWindows.m_staticmanagewindows.m_mainwindow != null)
            {
                //最小化并将此窗口的标题显示到主窗口的最下面
                ManageWindows.m_staticmanagewindows.m_mainwindow.MiniMizeDelegate(this, MiniMizeWindowType.CLASSLIVE);
            }
        }

        //按钮变色方法
        private void MainGridBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // A button already showing the pressed blue keeps it on hover.
                if ((sender as Button).Background != m_BtnDownBlue)
                {
                    (sender as Button).Background = m_BtnEnterBlue;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("InClassLiveWindow MainGridBtn_MouseEnter = " + ex.Message, true);
            }
        }
        private void MainGridBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the hover colour is reset on leave, so a pressed button stays blue.
                if ((sender as Button).Background == m_BtnEnterBlue)
                {
                    (sender as Button).Background = m_transparent;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("InClassLiveWindow MainGridBtn_MouseLeave = " + ex.Message, true);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window object alive, so it is hidden rather than destroyed and
            // can be shown again.
            e.Cancel = true;    //取消右上角关闭按钮的关闭事件
        }
    }
}
