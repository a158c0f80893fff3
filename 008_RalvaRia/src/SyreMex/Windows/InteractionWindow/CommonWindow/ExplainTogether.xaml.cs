/*
 * Shows one picture full screen and relays pen strokes, tool changes and view changes between
 * teacher-side and student-side TCP clients. Window_Loaded opens three listeners: clients on port
 * 38323 only receive, while the newest connection on 38324 or 38325 also gets a receive thread
 * that parses length-prefixed frames, applies type-8 JSON messages to the window and queues them.
 * Local mouse and button actions put the same kind of JSON on the teacher queue. SendMessageToAll,
 * started by SetData, drains both queues to every connected client, and each new client first gets
 * a replay of both history lists. OnClose stops the relay and clears the session state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Net.Sockets;
using System.Net;
using System.Collections;
using System.Windows.Ink;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows;
using RalvaRia.ObvoTor;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>
    /// ExplainTogether.xaml 的交互逻辑
    /// </summary>
    public partial class ExplainTogether
    {
        #region 变量定义
        /// <summary>
        /// 教师端tcp服务
        /// </summary>
        private TcpListener m_TeaTcpListener = null;
        /// <summary>
        /// 学生端tcp服务
        /// </summary>
        private TcpListener m_StuTcpListener = null;
        /// <summary>
        /// 企业端tcp服务
        /// </summary>
        private TcpListener m_AllTcpListener = null;
        /// <summary>
        /// 已连接客户端tcp集合
        /// </summary>
        private List<CustomTCPClient> m_AllTcpList = new List<CustomTCPClient>();
        /// <summary>
        /// Lock object for m_AllTcpList. Every add, remove, iteration and clear of that list takes
        /// it, because the list is touched from the async accept callback, both accept threads, the
        /// ClientClosed handler, the forwarding thread and the UI thread in OnClose.
        /// </summary>
        private Object m_alltcplistobj = new Object();
        /// <summary>
        /// 教师端发送的消息
        /// </summary>
        private BlockingCollection<string> m_TeaData = new BlockingCollection<string>();
        /// <summary>
        /// 学生端发送的消息
        /// </summary>
        private BlockingCollection<string> m_StuData = new BlockingCollection<string>();
        /// <summary>
        /// 教师端画笔历史数据
        /// </summary>
        private List<string> m_TeaHistoryData = new List<string>();
        /// <summary>
        /// Lock object for m_TeaHistoryData. The teacher receive thread, the local send helpers,
        /// Undo/DeleteLastLine, ClearAll, OnClose and the history replay in SendOffLineData all
        /// lock on it before touching the list.
        /// </summary>
        private Object m_teahistorydataobj = new Object();
        /// <summary>
        /// 学生端画笔历史数据
        /// </summary>
        private List<string> m_StuHistoryData = new List<string>();
        /// <summary>
        /// Lock object for m_StuHistoryData. It is used the same way as the teacher lock: by the
        /// student receive thread, DeleteLastLine, ClearAll, OnClose and SendOffLineData.
        /// </summary>
        private Object m_stuhistorydataobj = new Object();
        /// <summary>
        /// 旋转角度
        /// </summary>
        private int m_rotate_angle = 0;
        /// <summary>
        /// 旋转
        /// </summary>
        private RotateTransform m_rotateTransform = new RotateTransform();
        /// <summary>
        /// 选中时的背景色
        /// </summary>
        private SolidColorBrush SelectedBackgroundColor = new SolidColorBrush(Color.FromArgb(0xF0, 0xB5, 0xB5, 0xB5));
        /// <summary>
        /// 未选中时的背景色
        /// </summary>
        private SolidColorBrush UnSelectedBackgroundColor = new SolidColorBrush(Color.FromArgb(0xF0, 0xEE, 0xEE, 0xEE));
        /// <summary>
        /// 选中时的路径色
        /// </summary>
        private SolidColorBrush SelectedPathColor = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
        /// <summary>
        /// 未选中时的路径色
        /// </summary>
        private SolidColorBrush UnSelectedPathColor = new SolidColorBrush(Color.FromArgb(0xFF, 0x59, 0x57, 0x57));
        /// <summary>
        /// 选中时的文字颜色
        /// </summary>
        private SolidColorBrush SelectedTextColor = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
        /// <summary>
        /// 未选中的文字颜色
        /// </summary>
        private SolidColorBrush UnSelectedTextColor = new SolidColorBrush(Color.FromArgb(0xFF, 0xA0, 0xA0, 0xA0));
        /// <summary>
        /// 图片最大尺寸
        /// </summary>
        private System.Windows.Size m_maximgsize = new System.Windows.Size();
        /// <summary>
        /// 初始大小
        /// </summary>
        private System.Windows.Size m_InitSize = new System.Windows.Size();
        /// <summary>
        /// 是否能进行画画操作
        /// </summary>
        private bool _candraw = true;
        /// <summary>
        /// The setter stores the flag and then switches the teacher canvas between Ink and None.
        /// The stroke handlers use the flag to decide whether local mouse input produces
        /// start/draw/stop messages. It is written from receive threads as well as the UI thread,
        /// so the canvas change goes through the canvas dispatcher.
        /// </summary>
        public bool m_candraw
        {
            get { return this._candraw; }
            set
            {
                try
                {
                    this._candraw = value;
                    // Dispatcher.Invoke is synchronous. A receive thread that sets m_candraw waits
                    // here until the UI thread has changed EditingMode. On the UI thread the
                    // delegate runs inline.
                    this.m_teacanvas.Dispatcher.Invoke(new Action(() => {
                        if (this._candraw)
                        {
                            this.m_teacanvas.EditingMode = InkCanvasEditingMode.Ink;
                        }
                        else
                        {
                            this.m_teacanvas.EditingMode = InkCanvasEditingMode.None;
                        }
                    }));
                }
                catch(Exception ex)
                {
                    // The backing field is assigned before the Invoke. If the canvas update
                    // throws, the stored flag and the canvas mode can disagree until the next
                    // assignment.
                    InfoLog.write("写入_candraw属性时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
                }
            }
        }

        /// <summary>
        /// Zoom factor relative to the fitted size in m_maximgsize. A value of 1 means the picture
        /// exactly fits the screen. The zoom buttons keep it between 1 and 5 in steps of 0.5, while
        /// a remote scale_move writes whatever value arrives.
        /// </summary>
        private double scale = 1;
        /// <summary>
        /// Setting Scale only stores the value and refreshes the percentage label. Resizing the
        /// container is done separately by ScaleImage or RotatePicture, so callers set both.
        /// </summary>
        public double Scale
        {
            get { return this.scale; }
            set
            {
                try
                {
                    this.scale = value;
                    // The percentage string is built on the calling thread before marshalling. For
                    // example, 1.5 gives "150" and then "150%", and 2.5 gives "250%".
                    string percentText = Math.Round(this.scale * 100).ToString();
                    this.m_Txt_Scale.Dispatcher.Invoke(new Action(() => {
                        this.m_Txt_Scale.Text = percentText + "%";
                    }));
                }
                catch (Exception ex)
                {
                    InfoLog.write("写入scale属性时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
                }
            }
        }

        /// <summary>
        /// 教师端接收数据的线程
        /// </summary>
        private Thread TeaReceiveThread = null;
        /// <summary>
        /// 学生端接收数据的线程
        /// </summary>
        private Thread StuReceiveThread = null;
        /// <summary>
        /// 企业端接收数据的线程
        /// </summary>
        private Thread AllReceiveThread = null;
        /// <summary>
        /// 要显示的图片
        /// </summary>
        private BitmapImage m_pic = null;
        /// <summary>
        /// 教师端是否正在绘画
        /// </summary>
        private bool m_isTeaDrawing = false;
        /// <summary>
        /// 学生端是否正在绘画
        /// </summary>
        private bool m_isStuDrawing = false;
        /// <summary>
        /// 控制循环的变量
        /// </summary>
        private bool Flag = true;
        /// <summary>
        /// 窗口句柄
        /// </summary>
        private IntPtr m_windowHandle;
        /// <summary>
        /// 缓存的教师最后一个点的值
        /// </summary>
        private Point m_teacachept = new Point(0, 0);
        /// <summary>
        /// 缓存的学生最后一个点的值
        /// </summary>
        private Point m_stucachept = new Point(0, 0);
        /// <summary>
        /// 图片是否被鼠标拖动
        /// </summary>
        bool isMouseDown = false;
        /// <summary>
        /// 画笔是否按下
        /// </summary>
        bool m_penisdown = false;
        /// <summary>
        /// 鼠标x坐标
        /// </summary>
        private double m_mousePositionX;
        /// <summary>
        /// 鼠标y坐标
        /// </summary>
        private double m_mousePositionY;
        /// <summary>
        /// 左右偏移百分比
        /// </summary>
        private double hOffSetRate = 0;
        /// <summary>
        /// 上下偏移百分比
        /// </summary>
        private double vOffSetRate = 0;
        /// <summary>
        /// 移动计次器
        /// </summary>
        private int m_runningnum = 0;
        /// <summary>
        /// 比率
        /// </summary>
        private int m_ratio = 5;
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExplainTogether()
        {
            //初始化窗口
            InitializeComponent();
            //设置窗口的宽高占满屏幕
            this.Width = (double)System.Windows.SystemParameters.PrimaryScreenWidth;
            // The window takes the primary screen size. SetData and RotatePicture fit the picture
            // against the same screen dimensions, and GetCenterPt and SetScale compare the
            // container with this.Width and this.Height.
            this.Height = (double)System.Windows.SystemParameters.PrimaryScreenHeight;
            try
            {
                //设置窗口图标
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
                // A LayoutTransform, unlike a render transform, takes part in layout. After a 90
                // or 270 degree rotation the container's width runs vertically on screen, and that
                // is why the rotated branches of GetCenterPt and SetScale pair container Width
                // with window Height.
                this.m_picContainer.LayoutTransform = this.m_rotateTransform;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// 设置图片信息
        /// </summary>
        /// <param name="picname"></param>
        public void SetData(string picname)
        {
            // Prepares a new session. It resets the rotation to 0 and loads the picture from
            // s_showwindowdownpath concatenated directly with picname, so the path must end in a
            // separator. It applies any EXIF orientation and fits the picture to the screen, then
            // sizes both canvases and the container to that fit and resets Scale to 1. Finally it
            // sets Flag, aborts any running forwarding thread and starts a new SendMessageToAll
            // thread, then selects the arrow tool.
            try
            {
                //设置图片旋转的角度
                this.m_rotate_angle = 0;
                //恢复为初始角度
                this.m_rotateTransform.Angle = this.m_rotate_angle;
                //先设置图片位置
                string picpath = SystemConfigInfo.s_showwindowdownpath + picname;
                //加载图片
                this.m_pic = WebUtil.WebpToImage(picpath) as BitmapImage;
                //循环读取图片中的元数据，webp文件无法用imagereader来读取出旋转方向
                IEnumerable directories = MetadataExtractor.ImageMetadataReader.ReadMetadata(picpath);
                //循环遍历
                foreach (MetadataExtractor.Directory directory in directories)
                {
                    //如果未图片头信息
                    if (directory.Name.Equals("Exif IFD0"))
                    {
                        //遍历图片头信息里的所有变量
                        foreach (MetadataExtractor.Tag tag in directory.Tags)
                        {
                            //取出Orientation变量
                            if (tag.Name.Equals("Orientation"))
                            {
                                //调用函数获取图片的旋转角度
                                m_pic.Rotation = GetTurn(tag.Description);
                            }
                        }
                    }
                }
                //保存图片的大小
                this.m_image.Source = m_pic;
                // Local inking stays off until a pen colour is chosen. SetPenColor("red") at the
                // end also forces the arrow tool and m_candraw to false.
                this.m_teacanvas.EditingMode = InkCanvasEditingMode.None;
                //求出缩放后图片能够最大显示尺寸
                double pre_w = SystemParameters.PrimaryScreenWidth / this.m_pic.Width;
                double pre_h = SystemParameters.PrimaryScreenHeight / this.m_pic.Height;
                if (pre_w >= pre_h) //等于时，按照宽的比例缩放
                {
                    this.m_maximgsize.Width = (double)this.m_pic.Width * pre_h;
                    this.m_maximgsize.Height = SystemParameters.PrimaryScreenHeight;
                }
                else
                {
                    this.m_maximgsize.Width = SystemParameters.PrimaryScreenWidth;
                    this.m_maximgsize.Height = (double)this.m_pic.Height * pre_w;
                }
                //设置画布大小
                this.m_teacanvas.Width = this.m_maximgsize.Width;
                // Both canvases get the same fitted size, so teacher and student stroke
                // coordinates share one coordinate space: the scale-1 picture size.
                this.m_teacanvas.Height = this.m_maximgsize.Height;
                this.m_stucanvas.Width = this.m_maximgsize.Width;
                this.m_stucanvas.Height = this.m_maximgsize.Height;
                //设置网格的大小
                this.m_InitSize.Width = this.m_maximgsize.Width;
                // m_InitSize is the scale-1 reference used by ConvertToInitSize to turn zoomed
                // mouse positions into the coordinates that are sent. Only SetData writes it;
                // RotatePicture changes m_maximgsize but leaves this value as it is.
                this.m_InitSize.Height = this.m_maximgsize.Height;
                //保存图片初始比例
                this.Scale = 1;
                //缩放图片的父容器
                this.m_picContainer.Width = this.m_maximgsize.Width;
                // At Scale 1 the container equals the fitted size. ScaleImage later multiplies
                // m_maximgsize by the scale to resize it.
                this.m_picContainer.Height = this.m_maximgsize.Height;
                //设置画布的属性
                this.m_teacanvas.DefaultDrawingAttributes.FitToCurve = true;
                // FitToCurve is set on the default attributes. SetPenInfo clones these defaults
                // for every remote stroke, so remote strokes inherit the smoothing, while strokes
                // already on the canvas keep the attributes they were created with.
                this.m_stucanvas.DefaultDrawingAttributes.FitToCurve = true;
                //设置循环变量为true
                this.Flag = true;
                //如果线程存在，并且处于活动状态则停止
                if (this.AllReceiveThread != null && this.AllReceiveThread.IsAlive)
                {
                    //停止继续处理
                    this.AllReceiveThread.Interrupt();
                    //通知线程停止运行
                    this.AllReceiveThread.Abort();
                }
                //定义新的发送数据的线程
                this.AllReceiveThread = new Thread(SendMessageToAll);
                //启动线程
                this.AllReceiveThread.Start();
                //设置画笔颜色
                SetPenColor("red");
            }
            catch (Exception e)
            {
                // Any exception is only logged, and the steps after the failing one do not run.
                // For example, if the picture cannot be loaded, the canvas sizing, the forwarding
                // thread restart and the arrow selection are skipped.
                InfoLog.write("设置图片信息时出现异常：" + e.Message + "-" + e.StackTrace, true);
            }
        }
        /// <summary>
        /// 保存窗口句柄
        /// </summary>
        public IntPtr Handle
        {
            // Holds the HWND of this window. It is filled once in Window_Loaded from the window's
            // HwndSource.
            get { return this.m_windowHandle; }
            internal set { this.m_windowHandle = value; }
        }
        /// <summary>
        /// 窗口加载完成后的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs on the Loaded event. It stores the window handle, then starts the listeners in
            // a fixed order: the async broadcast-only listener on 38323, the teacher listener on
            // 38324 with its own accept thread, and the student listener on 38325 with its own
            // accept thread. After that it puts the toolbar into arrow mode with drawing disabled.
            // SetData does not reopen these listeners, and OnClose does not stop them.
            try
            {
                //获取窗口句柄
                Handle = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(this)).Handle;
                // IPAddress.Any binds on every local interface. If a port is already taken, Start
                // throws a SocketException and the catch below logs it. The listeners that come
                // after it in the sequence are then never started.
                IPAddress ipAddressAll = IPAddress.Any;
                //创建tcp服务
                this.m_AllTcpListener = new TcpListener(ipAddressAll, 38323);
                //开启tcp服务，开始监听
                this.m_AllTcpListener.Start();
                //开始tcp监听
                this.ContinueAcceptSession(this.m_AllTcpListener);
                //为任意IP
                IPAddress ipAddress = IPAddress.Any;
                //创建教师端tcp服务
                this.m_TeaTcpListener = new TcpListener(ipAddress, 38324);
                //开启tcp服务，开始监听
                this.m_TeaTcpListener.Start();
                //新建监听教师端连接线程
                Thread TeaAcceptThread = new Thread(TeaTcpAccept);
                //开启线程
                TeaAcceptThread.Start();
                IPAddress stuipAddress = IPAddress.Any;
                //创建学生tcp服务
                this.m_StuTcpListener = new TcpListener(stuipAddress, 38325);
                //开启tcp服务，开始监听
                this.m_StuTcpListener.Start();
                //学生端tcp连接线程
                Thread StuAcceptThread = new Thread(StuTcpAccept);
                //开启线程
                StuAcceptThread.Start();
                //选中箭头
                this.SetArrowSelected(true);
                //不选中笔
                this.SetPensSelected(false);
                //可绘画标识设为false
                this.m_candraw = false;
            }
            catch (Exception ex)
            {
                InfoLog.write("窗口加载完成时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// tcp监听连接
        /// </summary>
        /// <param name="listener"></param>
        private void ContinueAcceptSession(TcpListener listener)
        {
            // Arms exactly one pending asynchronous accept. HandleTcpClientAccepted calls this
            // again after each accepted client, forming a loop of one outstanding accept at a
            // time.
            try
            {
                //异步
                listener.BeginAcceptTcpClient(HandleTcpClientAccepted, listener);
            }
            catch (Exception ex)
            {
                // Nothing re-arms the loop after a failure here, so the listener on 38323 accepts
                // no further clients.
                InfoLog.write("tcp监听连接时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 处理tcp连接
        /// </summary>
        /// <param name="ar"></param>
        private void HandleTcpClientAccepted(IAsyncResult ar)
        {
            // Runs as the BeginAcceptTcpClient callback on a pool thread. Clients of port 38323
            // get no receive thread: they are added to m_AllTcpList and only receive broadcasts.
            // The history snapshot is written straight to the socket before the client joins the
            // list, so it reaches the client ahead of any broadcast queued after it joined.
            try
            {
                //获取传过来的参数(tcp服务对象)
                TcpListener listener = (TcpListener)ar.AsyncState;
                //结束tcp监听，保存客户端tcp对象
                TcpClient client = listener.EndAcceptTcpClient(ar);
                //设置客户端参数
                client.ReceiveBufferSize = 1024000;
                // The 5000 ms timeouts and 1024000-byte buffers apply to synchronous socket calls.
                // A SendOffLineData write that blocks for longer than the timeout throws, and that
                // method logs the error.
                client.ReceiveTimeout = 5000;
                client.SendBufferSize = 1024000;
                client.SendTimeout = 5000;
                //如果客户端连接成功
                if (client.Connected)
                {
                    // The wrapper object is what the forwarding loop calls AddData on. Subscribing
                    // ClientClosed lets Client_ClientClosed take it back out of m_AllTcpList when
                    // it reports a close.
                    CustomTCPClient m_client = new CustomTCPClient(client);
                    m_client.ClientClosed += Client_ClientClosed;
                    //断线重连
                    this.SendOffLineData(client);
                    //客户端连接锁
                    lock (m_alltcplistobj)
                    {
                        //将当前客户端加入连接客户端队列
                        m_AllTcpList.Add(m_client);
                        // The remote endpoint is logged while still inside the list lock, right
                        // after the client is added.
                        InfoLog.write("企业端接入:" + m_client.m_tcpClient.Client.RemoteEndPoint.ToString(), true);
                    }
                }
                //继续tcp监听
                ContinueAcceptSession(listener);
            }
            catch (Exception ex)
            {
                // An exception anywhere in the try, including EndAcceptTcpClient, skips the
                // ContinueAcceptSession call at its end. The accept chain for port 38323 then
                // stops.
                InfoLog.write("处理tcp连接时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// tcp连接关闭后触发的方法
        /// </summary>
        /// <param name="client"></param>
        private void Client_ClientClosed(CustomTCPClient client)
        {
            // Called through CustomTCPClient.ClientClosed. Under the list lock it clears the
            // client's Flag and hands it "-1", the same pair OnClose uses. Because Flag is checked
            // first, that pair is sent at most once per client. The socket is closed and disposed
            // only while it still reports Connected, and the wrapper is then removed. List.Remove
            // returns false without error if OnClose has already cleared the list.
            try
            {
                //tcp对象集合锁
                lock (m_alltcplistobj)
                {
                    //判断对象是否有效
                    if (client.Flag)
                    {
                        client.Flag = false;
                        client.AddData("-1");
                    }
                    if (client.m_tcpClient.Connected)
                    {
                        client.m_tcpClient.Close();
                        client.m_tcpClient.Dispose();
                    }
                    //将当前tcp对象从集合中移除
                    m_AllTcpList.Remove(client);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. If the exception happens before Remove, the wrapper
                // stays in m_AllTcpList and keeps receiving AddData calls.
                InfoLog.write("关闭客户端连接时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 向所有客户端发送消息
        /// </summary>
        private void SendMessageToAll()
        {
            //循环
            while (this.Flag)
            {
                // Runs on AllReceiveThread until OnClose clears Flag. TryTake without a timeout
                // returns at once, so the loop keeps polling even when both queues are empty. Each
                // pass takes at most one teacher and one student message. Under the list lock it
                // hands them to every client, teacher first. For example, with queues [A, B] and
                // [C], the first pass delivers A then C to each client, and the second pass
                // delivers B.
                try
                {
                    //定义发送数据
                    string teastr = "";
                    //学生端发送数据
                    string stustr = "";
                    //取教师端数据
                    bool isteastr = m_TeaData.TryTake(out teastr);
                    //取学生端数据
                    bool isstustr = m_StuData.TryTake(out stustr);
                    //如果教师端或学生端有数据
                    if (isteastr || isstustr)
                    {
                        //锁住tcp连接列表
                        lock (m_alltcplistobj)
                        {
                            //遍历列表
                            foreach (CustomTCPClient client in m_AllTcpList)
                            {
                                //如果教师端获取到数据
                                if (isteastr)
                                {
                                    //控制台输出
                                    Console.WriteLine("教师端消息发送：" + teastr);
                                    //发送教师端数据
                                    client.AddData(teastr);
                                }
                                //如果学生端获取到数据
                                if (isstustr)
                                {
                                    //控制台输出
                                    Console.WriteLine("学生端消息发送：" + stustr);
                                    //发送学生端数据
                                    client.AddData(stustr);
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A throw from one client's AddData ends the current pass. Clients later in
                    // the list miss the messages already taken from the queues, because those
                    // messages are not put back.
                    InfoLog.write("向客户端发送消息时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
                }
            }
        }
        /// <summary>
        /// 教师端tcp监听
        /// </summary>
        private void TeaTcpAccept()
        {
            //一直监听，有教师连接
            while (true)
            {
                // Blocks on AcceptTcpClient forever; the loop has no exit condition. Every teacher
                // connection gets the history replay and joins the broadcast list. Only the newest
                // one gets a TeaDataReceive thread, because the previous receive thread is
                // interrupted and aborted first. Older teacher sockets stay in m_AllTcpList and
                // keep receiving broadcasts until they close.
                try
                {
                    //接受数据并保存客户端对象
                    TcpClient client = this.m_TeaTcpListener.AcceptTcpClient();
                    //设置客户端参数
                    client.ReceiveBufferSize = 1024000;
                    // Same socket settings as the async accept path: 5000 ms send and receive
                    // timeouts and 1024000-byte buffers.
                    client.ReceiveTimeout = 5000;
                    client.SendBufferSize = 1024000;
                    client.SendTimeout = 5000;
                    //如果客户端连接成功
                    if (client.Connected)
                    {
                        // Wrapped and subscribed exactly as in HandleTcpClientAccepted, so teacher
                        // sockets are broadcast targets too. They receive their own echoed teacher
                        // messages through m_TeaData.
                        CustomTCPClient m_client = new CustomTCPClient(client);
                        m_client.ClientClosed += Client_ClientClosed;
                        //断线重连
                        this.SendOffLineData(client);
                        //客户端连接锁
                        lock (m_alltcplistobj)
                        {
                            //将当前客户端加入连接客户端队列
                            m_AllTcpList.Add(m_client);
                            // Logged inside the list lock, as in the other accept paths.
                            InfoLog.write("教师端接入:" + m_client.m_tcpClient.Client.RemoteEndPoint.ToString(), true);
                        }
                    }
                    //停止线程
                    if (this.TeaReceiveThread != null && this.TeaReceiveThread.IsAlive)
                    {
                        // Aborting raises ThreadAbortException inside TeaDataReceive, whose
                        // handlers close the previous teacher socket. That ends its reading before
                        // the new thread starts on the new client.
                        this.TeaReceiveThread.Interrupt();
                        this.TeaReceiveThread.Abort();
                    }
                    //新建线程接受教师端数据
                    this.TeaReceiveThread = new Thread(TeaDataReceive);
                    //启动教师端数据接收
                    this.TeaReceiveThread.Start(client);
                }
                catch(Exception ex)
                {
                    // Errors are logged and the loop goes straight back to AcceptTcpClient.
                    InfoLog.write("教师端TcpAccept时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
                }
            }
        }
        /// <summary>
        /// 学生端tcp监听
        /// </summary>
        private void StuTcpAccept()
        {
            //一直监听，有学生连接
            while (true)
            {
                // The same accept loop as TeaTcpAccept, on the student listener (38325). Each
                // accepted student gets the history replay and joins the broadcast list. Only the
                // newest one is read, by a fresh StuDataReceive thread that replaces the previous
                // one.
                try
                {
                    //接受数据并保存客户端对象
                    TcpClient client = this.m_StuTcpListener.AcceptTcpClient();
                    //设置客户端参数
                    client.ReceiveBufferSize = 1024000;
                    client.ReceiveTimeout = 5000;
                    client.SendBufferSize = 1024000;
                    client.SendTimeout = 5000;
                    //如果客户端连接成功
                    if (client.Connected)
                    {
                        // The student wrapper joins the same shared list as teacher and
                        // broadcast-only clients. Student messages echo back to the sending
                        // student through m_StuData.
                        CustomTCPClient m_client = new CustomTCPClient(client);
                        m_client.ClientClosed += Client_ClientClosed;
                        //断线重连
                        this.SendOffLineData(client);
                        //客户端连接锁
                        lock (m_alltcplistobj)
                        {
                            //将当前客户端加入连接客户端队列
                            m_AllTcpList.Add(m_client);
                            // Logged while the list lock is held.
                            InfoLog.write("学生端接入:" + m_client.m_tcpClient.Client.RemoteEndPoint.ToString(), true);
                        }
                    }
                    //如果学生端接收数据的线程存在，处于活动状态则停止
                    if (StuReceiveThread != null && StuReceiveThread.IsAlive)
                    {
                        // The previous student reader is aborted. Its ThreadAbortException
                        // handlers close the old student socket.
                        StuReceiveThread.Interrupt();
                        StuReceiveThread.Abort();
                    }
                    //新建学生端接受数据的线程
                    StuReceiveThread = new Thread(StuDataReceive);
                    //开启学生端数据接收
                    StuReceiveThread.Start(client);
                }
                catch(Exception ex)
                {
                    // Failures are logged and the loop keeps accepting.
                    InfoLog.write("学生端TcpAccept时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
                }
            }
        }
        /// <summary>
        /// 教师端数据接收
        /// </summary>
        /// <param name="client"></param>
        private void TeaDataReceive(Object client)
        {
            //获取客户端
            TcpClient tcpClient = (TcpClient)client;
            // Reads frames with a state machine spread over loop passes: a type byte, a byte n, n
            // UTF-8 decimal digits giving the body length, and then the body. msglen == 0 means
            // the header is awaited. msglen set with body_len == 0 means the digits are awaited.
            // Both set means the body is awaited. Each stage waits until Available covers it. For
            // example, the bytes 8, 3, '1', '2', '3' followed by 123 body bytes form one type-8
            // message. Bodies of other types are read and dropped.
            try
            {
                //获取客户端的网络流
                NetworkStream stream = tcpClient.GetStream();
                //定义报文类型变量
                byte msgtype = 0;
                //定义报文长变量
                byte msglen = 0;
                //定义报文文本域长度
                int body_len = 0;
                //变量类型的缓冲区
                byte[] type_buffer = new byte[1];
                //长度的缓冲区
                byte[] len_buffer = new byte[1];
                //变量一直获取数据
                while (tcpClient.Connected)
                {
                    // A per-pass try. A ThreadAbortException, raised when TeaTcpAccept replaces
                    // this reader, and any other error, such as a missing JSON key or an
                    // unparsable number, both close the socket and leave the loop. One malformed
                    // frame therefore ends the teacher session.
                    try
                    {
                        //如果有数据可读
                        if (tcpClient.Available > 0)
                        {
                            //如果报文头没有赋值
                            if (msglen == 0)
                            {
                                // This runs only when Available > 0, so the one-byte read returns
                                // data. The length byte is read right after it in a separate call.
                                if (stream.Read(type_buffer, 0, type_buffer.Length) != 0)
                                {
                                    //读报文的长度
                                    stream.Read(len_buffer, 0, len_buffer.Length);
                                    //获取报文数据
                                    msgtype = type_buffer[0];
                                    // msglen counts the digit characters of the body length, not
                                    // the body itself. A 123-byte body gives msglen 3, and since
                                    // it is a byte, at most 255 digits can be described.
                                    msglen = len_buffer[0];
                                    //如果报文类型为9
                                    if (msgtype == 9)
                                    {
                                        //关闭网络流
                                        stream.Close();
                                        //关闭tcpclient
                                        tcpClient.Close();
                                        //退出循环
                                        break;
                                    }
                                }
                            }
                            else if (msglen != 0)
                            {
                                //如果报文文本域长度没有被赋值
                                if (body_len == 0)
                                {
                                    //如果数据缓冲区的数据长度大于报文文本域的长度描述
                                    if (msglen <= tcpClient.Available)
                                    {
                                        //定义报文文本域长的度字符串
                                        byte[] body_len_buffer = new byte[msglen];
                                        //读取具体的报文体长度
                                        int body_len_buffer_real_lenth = stream.Read(body_len_buffer, 0, body_len_buffer.Length);
                                        //获取报文文本域长度
                                        body_len = int.Parse(Encoding.UTF8.GetString(body_len_buffer, 0, body_len_buffer_real_lenth));
                                    }
                                }
                                //如果报文文本域长度已经赋值
                                else if (body_len != 0)
                                {
                                    //如果缓冲区的数据长度大于报文文本域的长度描述
                                    if (body_len <= tcpClient.Available)
                                    {
                                        //定义文本域缓冲区
                                        byte[] body_buffer = new byte[body_len];
                                        //读取报文文本域到缓冲区
                                        int body_buffer_real_len = stream.Read(body_buffer, 0, body_buffer.Length);
                                        //如果报文类型为8
                                        if (msgtype == 8)
                                        {
                                            //获取报文文本域字符串
                                            string jsonstr = Encoding.UTF8.GetString(body_buffer, 0, body_buffer_real_len);
                                            // A type-8 body must be a JSON object with
                                            // courseware_what. With Newtonsoft, a missing key
                                            // yields null and ToString then throws, which the
                                            // per-pass catch turns into a closed connection.
                                            string courseware_what = JObject.Parse(jsonstr)["courseware_what"].ToString();
                                            //如果是disconnect
                                            if (courseware_what.Equals("disconnect"))
                                            {
                                                // The reset is needed here because continue skips
                                                // the shared reset at the end of the body branch.
                                                // The connection stays open, and the message is
                                                // neither queued nor stored.
                                                msgtype = 0;
                                                msglen = 0;
                                                body_len = 0;
                                                continue;
                                            }
                                            //如果是来源为-1的绘画消息则忽略
                                            else if (courseware_what == "draw" && JObject.Parse(jsonstr)["from"].ToString() == "-1")
                                            {
                                                // A draw whose "from" field is "-1" is dropped
                                                // before queueing, so it never reaches other clients
                                                // or the history. Only draw messages are filtered
                                                // this way; start and stop with the same value still
                                                // pass.
                                                msgtype = 0;
                                                msglen = 0;
                                                body_len = 0;
                                                continue;
                                            }
                                            //加入数据队列
                                            m_TeaData.Add(jsonstr);
                                            //判断客户消息类型
                                            //如果是落笔
                                            if (courseware_what.Equals("start"))
                                            {
                                                //保存到历史消息
                                                lock (m_teahistorydataobj)
                                                {
                                                    // Every type reaching this point has already been
                                                    // queued for broadcast. Start, draw, stop, pen_type,
                                                    // scale_move and rotate are also appended to history
                                                    // for replay, while undo and clear are not, since
                                                    // Undo and ClearAll rewrite the history themselves.
                                                    m_TeaHistoryData.Add(jsonstr);
                                                }
                                                //对方绘画时本端不能绘画
                                                m_candraw = false;
                                                // scale_x and scale_y carry a point in scale-1
                                                // picture coordinates, the form SendPenInfoToServer
                                                // writes after ConvertToInitSize. double.Parse uses
                                                // the current culture, like the sender's ToString.
                                                string s_x = JObject.Parse(jsonstr)["scale_x"].ToString();
                                                string s_y = JObject.Parse(jsonstr)["scale_y"].ToString();
                                                // While this flag is set, onScaleMinus, onScalePlus
                                                // and RotatePicture return without acting. The flag
                                                // stays set until the matching stop arrives.
                                                this.m_isTeaDrawing = true;
                                                //写入教师端的画笔数据
                                                this.SetPenInfo(StaticFunctionHelper.teacher, "start", new Point(double.Parse(s_x), double.Parse(s_y)));
                                            }
                                            else if (courseware_what.Equals("draw"))
                                            {
                                                //保存到历史消息
                                                lock (m_teahistorydataobj)
                                                {
                                                    m_TeaHistoryData.Add(jsonstr);
                                                }
                                                string s_x = JObject.Parse(jsonstr)["scale_x"].ToString();
                                                string s_y = JObject.Parse(jsonstr)["scale_y"].ToString();
                                                //写入画笔数据
                                                SetPenInfo(StaticFunctionHelper.teacher, "draw", new Point(double.Parse(s_x), double.Parse(s_y)));
                                            }
                                            else if (courseware_what.Equals("stop"))
                                            {
                                                //保存到历史消息
                                                lock (m_teahistorydataobj)
                                                {
                                                    m_TeaHistoryData.Add(jsonstr);
                                                }
                                                //笔划结束，按当前选中的工具恢复绘画状态
                                                m_candraw = this.m_Btn_Arrow.Dispatcher.Invoke(() => this.m_Btn_Arrow.Background != this.SelectedBackgroundColor);
                                                // m_candraw goes back to the local tool state by
                                                // comparing brush references. SetArrowSelected
                                                // assigns this exact SelectedBackgroundColor
                                                // instance, so arrow mode gives false and pen mode
                                                // gives true. Invoke with a Func returns the value
                                                // computed on the UI thread.
                                                string s_x = JObject.Parse(jsonstr)["scale_x"].ToString();
                                                string s_y = JObject.Parse(jsonstr)["scale_y"].ToString();
                                                // The flag is cleared before the last point is
                                                // added, so zoom and rotate are unlocked by the time
                                                // the stroke is finished.
                                                this.m_isTeaDrawing = false;
                                                //写入画笔数据
                                                SetPenInfo(StaticFunctionHelper.teacher, "stop", new Point(double.Parse(s_x), double.Parse(s_y)));
                                            }
                                            else if (courseware_what.Equals("pen_type"))
                                            {
                                                //保存到历史消息
                                                lock (m_teahistorydataobj)
                                                {
                                                    m_TeaHistoryData.Add(jsonstr);
                                                }
                                                // The teacher colour goes through SetPenColor, which
                                                // also switches the local arrow/pen buttons and
                                                // m_candraw. A remote "red" therefore puts this
                                                // window into arrow mode with local ink off.
                                                string color = JObject.Parse(jsonstr)["pen_color"].ToString();
                                                this.Dispatcher.Invoke(() => {
                                                    //设置画笔颜色
                                                    this.SetPenColor(color);
                                                });
                                            }
                                            else if (courseware_what.Equals("undo"))
                                            {
                                                // Undo and ClearAll touch canvas strokes, so they
                                                // run on the UI thread. Undo trims the teacher
                                                // history by one stroke, and ClearAll keeps only the
                                                // newest pen_type.
                                                this.Dispatcher.Invoke(() => {
                                                    //撤销最后一笔
                                                    this.Undo(StaticFunctionHelper.teacher);
                                                });
                                            }
                                            else if (courseware_what.Equals("clear"))
                                            {
                                                this.Dispatcher.Invoke(() => {
                                                    //清空
                                                    this.ClearAll(StaticFunctionHelper.teacher);
                                                });
                                            }
                                            else if (courseware_what.Equals("scale_move"))
                                            {
                                                //保存到历史消息
                                                lock (m_teahistorydataobj)
                                                {
                                                    m_TeaHistoryData.Add(jsonstr);
                                                }
                                                // scale_move carries the zoom factor and the
                                                // viewport centre as fractions of the container
                                                // size, as produced by SendScaleToServer. SetScale
                                                // resizes the container and converts those fractions
                                                // back into scroll offsets.
                                                string s_s = JObject.Parse(jsonstr)["scale"].ToString();
                                                string direction_x = JObject.Parse(jsonstr)["scale_x"].ToString();
                                                string direction_y = JObject.Parse(jsonstr)["scale_y"].ToString();
                                                //调用设置比例方法
                                                this.Dispatcher.Invoke(()=> {
                                                    // The three values are parsed before the Invoke, on
                                                    // the receive thread, so a parse failure closes the
                                                    // connection without touching the view.
                                                    this.SetScale(double.Parse(s_s), double.Parse(direction_x), double.Parse(direction_y));
                                                });
                                            }
                                            else if (courseware_what.Equals("rotate"))
                                            {
                                               
                                                // The rotate entry is stored even when RotatePicture
                                                // returns early because a stroke is in progress.
                                                // Passing false keeps this window from sending a
                                                // rotate message of its own.
                                                lock (m_teahistorydataobj)
                                                {
                                                    // 保存到历史消息
                                                    m_TeaHistoryData.Add(jsonstr);
                                                }
                                                //旋转90度
                                                this.RotatePicture(false);
                                            }
                                        }
                                        //将报文类型和文本域长度设为0
                                        msgtype = 0;
                                        // Returning to the header state after a complete body
                                        // makes the next pass read a new type byte.
                                        msglen = 0;
                                        body_len = 0;
                                    }
                                }
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // This handler runs when TeaTcpAccept aborts the thread. The runtime
                        // raises ThreadAbortException again at the end of the catch block, so the
                        // outer handler also runs and closes the client.
                        stream.Close();
                        tcpClient.Close();
                        tcpClient.Dispose();
                        break;
                    }
                    catch(Exception ex)
                    {
                        // Any other error, including JSON or number parsing failures and read
                        // errors, closes this socket and leaves the loop with a log entry.
                        stream.Close();
                        tcpClient.Close();
                        tcpClient.Dispose();
                        InfoLog.write("客户端异常关闭：" + ex.Message + " - " + ex.StackTrace, true);
                        break;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // The outer handlers cover GetStream failing on a socket that is no longer
                // connected, as well as the re-raised abort from the inner handler.
                tcpClient.Close();
                tcpClient.Dispose();
            }
            catch(Exception ex)
            {
                tcpClient.Close();
                tcpClient.Dispose();
                InfoLog.write("教师端接收线程异常：" + ex.Message + " - " + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 学生端数据接收
        /// </summary>
        /// <param name="client"></param>
        private void StuDataReceive(Object client)
        {
            //获取客户端
            TcpClient tcpClient = (TcpClient)client;
            // Parses the same frame format as TeaDataReceive and drops disconnect messages and
            // draws whose "from" is "-1" in the same way. The differences: it fills m_StuData and
            // m_StuHistoryData, draws on the student canvas, leaves m_candraw alone, and applies
            // pen_type through SetStuPenColor. scale_move and rotate from a student are queued for
            // broadcast but are neither stored nor applied here.
            try
            {
                //获取客户端的网络流
                NetworkStream stream = tcpClient.GetStream();
                //定义报文类型变量
                byte msgtype = 0;
                //定义报文长变量
                byte msglen = 0;
                //定义报文文本域长度
                int body_len = 0;
                //变量类型的缓冲区
                byte[] type_buffer = new byte[1];
                //长度的缓冲区
                byte[] len_buffer = new byte[1];
                //变量一直获取数据
                while (tcpClient.Connected)
                {
                    // Any exception in one pass closes the student socket and ends this reader.
                    try
                    {
                        //如果有数据可读
                        if (tcpClient.Available > 0)
                        {
                            //如果报文头没有赋值
                            if (msglen == 0)
                            {
                                // Entered only when Available > 0, so the type byte read returns
                                // data; the length byte follows in a separate read.
                                if (stream.Read(type_buffer, 0, type_buffer.Length) != 0)
                                {
                                    //读报文的长度
                                    stream.Read(len_buffer, 0, len_buffer.Length);
                                    //获取报文数据
                                    msgtype = type_buffer[0];
                                    // As with the teacher reader, msglen is the number of decimal
                                    // digits in the body length, from 1 to 255.
                                    msglen = len_buffer[0];
                                    //如果报文类型为9
                                    if (msgtype == 9)
                                    {
                                        //关闭网络流
                                        stream.Close();
                                        //关闭tcpclient
                                        tcpClient.Close();
                                        //退出循环
                                        break;
                                    }
                                }
                            }
                            else if (msglen != 0)
                            {
                                //如果报文文本域长度没有被赋值
                                if (body_len == 0)
                                {
                                    //如果数据缓冲区的数据长度大于报文文本域的长度描述
                                    if (msglen <= tcpClient.Available)
                                    {
                                        //定义报文文本域长的度字符串
                                        byte[] body_len_buffer = new byte[msglen];
                                        //读取具体的报文体长度
                                        int body_len_buffer_real_lenth = stream.Read(body_len_buffer, 0, body_len_buffer.Length);
                                        //获取报文文本域长度
                                        body_len = int.Parse(Encoding.UTF8.GetString(body_len_buffer, 0, body_len_buffer_real_lenth));
                                    }
                                }
                                //如果报文文本域长度已经赋值
                                else if (body_len != 0)
                                {
                                    //如果缓冲区的数据长度大于报文文本域的长度描述
                                    if (body_len <= tcpClient.Available)
                                    {
                                        //定义文本域缓冲区
                                        byte[] body_buffer = new byte[body_len];
                                        //读取报文文本域到缓冲区
                                        int body_buffer_real_len = stream.Read(body_buffer, 0, body_buffer.Length);
                                        //如果报文类型为8
                                        if (msgtype == 8)
                                        {
                                            //获取报文文本域字符串
                                            string jsonstr = Encoding.UTF8.GetString(body_buffer, 0, body_buffer_real_len);
                                            // A missing courseware_what key throws when ToString
                                            // is called on null, and the student connection is
                                            // then closed.
                                            string courseware_what = JObject.Parse(jsonstr)["courseware_what"].ToString();
                                            //如果是disconnect
                                            if (courseware_what.Equals("disconnect"))
                                            {
                                                // The shared reset at the end of the body branch is
                                                // skipped by continue, so it has to be done here.
                                                msgtype = 0;
                                                msglen = 0;
                                                body_len = 0;
                                                continue;
                                            }
                                            //如果是来源为-1的绘画消息则忽略
                                            else if (courseware_what == "draw" && JObject.Parse(jsonstr)["from"].ToString() == "-1")
                                            {
                                                // Draws marked "-1" are filtered before
                                                // m_StuData.Add, so no other client sees them.
                                                msgtype = 0;
                                                msglen = 0;
                                                body_len = 0;
                                                continue;
                                            }
                                            //加入数据队列
                                            m_StuData.Add(jsonstr);
                                            //判断客户消息类型
                                            //如果是落笔
                                            if (courseware_what.Equals("start"))
                                            {
                                                //保存到历史消息
                                                lock (m_stuhistorydataobj)
                                                {
                                                    // Only start, draw, stop and pen_type are recorded
                                                    // in the student history, so only these are replayed
                                                    // to new clients.
                                                    m_StuHistoryData.Add(jsonstr);
                                                }
                                                // Coordinates arrive in scale-1 picture space and
                                                // are parsed with the current culture.
                                                string s_x = JObject.Parse(jsonstr)["scale_x"].ToString();
                                                string s_y = JObject.Parse(jsonstr)["scale_y"].ToString();
                                                // A student stroke in progress blocks local zoom and
                                                // rotate in the same way a teacher stroke does.
                                                this.m_isStuDrawing = true;
                                                //写入学生端的画笔数据
                                                SetPenInfo(StaticFunctionHelper.student, "start", new Point(double.Parse(s_x), double.Parse(s_y)));
                                            }
                                            else if (courseware_what.Equals("draw"))
                                            {
                                                //保存到历史消息
                                                lock (m_stuhistorydataobj)
                                                {
                                                    // Every draw is stored, including points that
                                                    // SetPenInfo later skips as duplicates.
                                                    m_StuHistoryData.Add(jsonstr);
                                                }
                                                // Duplicate points are filtered in SetPenInfo
                                                // against m_stucachept, not here.
                                                string s_x = JObject.Parse(jsonstr)["scale_x"].ToString();
                                                string s_y = JObject.Parse(jsonstr)["scale_y"].ToString();
                                                //写入画笔数据
                                                SetPenInfo(StaticFunctionHelper.student, "draw", new Point(double.Parse(s_x), double.Parse(s_y)));
                                            }
                                            else if (courseware_what.Equals("stop"))
                                            {
                                                //保存到历史消息
                                                lock (m_stuhistorydataobj)
                                                {
                                                    // The stop entry closes the stroke that
                                                    // DeleteLastLine walks back from during an undo.
                                                    m_StuHistoryData.Add(jsonstr);
                                                }
                                                // The final point is appended without the duplicate
                                                // check that draw uses.
                                                string s_x = JObject.Parse(jsonstr)["scale_x"].ToString();
                                                string s_y = JObject.Parse(jsonstr)["scale_y"].ToString();
                                                // Cleared before SetPenInfo runs, which unlocks zoom
                                                // and rotate once the student stroke is finished.
                                                this.m_isStuDrawing = false;
                                                //写入画笔数据
                                                SetPenInfo(StaticFunctionHelper.student, "stop", new Point(double.Parse(s_x), double.Parse(s_y)));
                                            }
                                            else if (courseware_what.Equals("pen_type"))
                                            {
                                                //保存到历史消息
                                                lock (m_stuhistorydataobj)
                                                {
                                                    // The student colour is recorded so that ClearAll
                                                    // can keep the newest one and a replay can restore
                                                    // it.
                                                    m_StuHistoryData.Add(jsonstr);
                                                }
                                                // Only the student canvas default colour changes.
                                                // The local tool buttons and m_candraw are left
                                                // untouched.
                                                string color = JObject.Parse(jsonstr)["pen_color"].ToString();
                                                // SetStuPenColor writes to the student InkCanvas, so
                                                // it runs through the dispatcher.
                                                this.Dispatcher.Invoke(()=> {
                                                    //设置画笔颜色
                                                    this.SetStuPenColor(color);
                                                });
                                            }
                                            else if (courseware_what.Equals("undo"))
                                            {
                                                // Removes the newest student stroke and its history
                                                // entries on the UI thread.
                                                this.Dispatcher.Invoke(()=> {
                                                    //撤销最后一笔
                                                    this.Undo(StaticFunctionHelper.student);
                                                });
                                            }
                                            else if (courseware_what.Equals("clear"))
                                            {
                                                // Clears the student canvas and reduces the student
                                                // history to its newest pen_type.
                                                this.Dispatcher.Invoke(()=> {
                                                    //清空
                                                    this.ClearAll(StaticFunctionHelper.student);
                                                });
                                            }
                                        }
                                        //将报文类型和文本域长度设为0
                                        msgtype = 0;
                                        // Resetting all three state variables sends the next pass
                                        // back to reading a header.
                                        msglen = 0;
                                        body_len = 0;
                                    }
                                }
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // The runtime re-raises the abort after this block, so the outer handler
                        // closes the client again.
                        stream.Close();
                        tcpClient.Close();
                        tcpClient.Dispose();
                        break;
                    }
                    catch(Exception ex)
                    {
                        // A malformed frame or a read error closes this student socket and ends
                        // the reader.
                        stream.Close();
                        tcpClient.Close();
                        tcpClient.Dispose();
                        InfoLog.write("学生端接收终止异常：" + ex.Message + " - " + ex.StackTrace, true);
                        //退出循环
                        break;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Reached when the inner abort handler's exception propagates, or when the thread
                // is aborted before the loop starts.
                tcpClient.Close();
                tcpClient.Dispose();
            }
            catch(Exception ex)
            {
                // Covers failures outside the loop, such as GetStream on a socket that has already
                // closed.
                tcpClient.Close();
                tcpClient.Dispose();
                InfoLog.write("学生端接收线程异常：" + ex.Message + " - " + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 设置画笔颜色
        /// </summary>
        /// <param name="pen"></param>
        private void SetPenColor(string pen)
        {
            // Drives the local tool state and must run on the UI thread. "red" means the arrow
            // tool: no ink and m_candraw false. "pink", "green" and "blue" enable ink, select the
            // pen button and set a fixed ARGB default colour on the teacher canvas. Any other
            // string only closes the popup. Strokes already drawn keep their colour, because
            // InkCanvas and SetPenInfo give each stroke its own attributes.
            try
            {
                // The popup closes for every value, including unknown ones, before any branch
                // runs.
                this.m_Popup_Pens.IsOpen = false;
                //箭头
                if (pen == "red")
                {
                    //箭头
                    this.m_teacanvas.EditingMode = InkCanvasEditingMode.None;
                    //不能绘画
                    this.m_candraw = false;
                    //选中箭头
                    this.SetArrowSelected(true);
                    //取消画笔选中
                    this.SetPensSelected(false);
                }
                else if (pen == "pink")
                {
                    //画笔
                    this.m_teacanvas.EditingMode = InkCanvasEditingMode.Ink;
                    //能绘画
                    this.m_candraw = true;
                    //取消箭头选中
                    this.SetArrowSelected(false);
                    //选中画笔
                    this.SetPensSelected(true);
                    //设置画笔颜色
                    this.m_teacanvas.DefaultDrawingAttributes.Color = Color.FromArgb(0xFF, 0xFF, 0x74, 0x5F);
                }
                else if (pen == "green")
                {
                    //画笔
                    this.m_teacanvas.EditingMode = InkCanvasEditingMode.Ink;
                    //能绘画
                    this.m_candraw = true;
                    //取消箭头选中
                    this.SetArrowSelected(false);
                    //选中画笔
                    this.SetPensSelected(true);
                    this.m_teacanvas.DefaultDrawingAttributes.Color = Color.FromArgb(0xFF, 0x8C, 0xD0, 0x4B);
                }
                else if (pen == "blue")
                {
                    //画笔
                    this.m_teacanvas.EditingMode = InkCanvasEditingMode.Ink;
                    //能绘画
                    this.m_candraw = true;
                    //取消箭头选中
                    this.SetArrowSelected(false);
                    //选中画笔
                    this.SetPensSelected(true);
                    this.m_teacanvas.DefaultDrawingAttributes.Color = Color.FromArgb(0xFF, 0x63, 0x99, 0xEE);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("设置画笔颜色时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 设置箭头选中状态
        /// </summary>
        /// <param name="isSelected"></param>
        private void SetArrowSelected(bool isSelected)
        {
            // Assigns the shared brush instances, not new ones. The teacher stop handler detects
            // arrow mode by reference comparison with SelectedBackgroundColor, so a different
            // brush object would leave m_candraw false after remote strokes. Callers pair this
            // with SetPensSelected using the opposite value.
            try
            {
                //true则选中
                if (isSelected)
                {
                    this.m_Btn_Arrow.Background = this.SelectedBackgroundColor;
                    this.m_Btn_Arrow.Foreground = this.SelectedTextColor;
                    this.m_Path_Arrow.Fill = this.SelectedPathColor;
                }
                else
                {
                    this.m_Btn_Arrow.Background = this.UnSelectedBackgroundColor;
                    this.m_Btn_Arrow.Foreground = this.UnSelectedTextColor;
                    this.m_Path_Arrow.Fill = this.UnSelectedPathColor;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("设置箭头选中状态时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 设置画笔选中状态
        /// </summary>
        /// <param name="isSelected"></param>
        private void SetPensSelected(bool isSelected)
        {
            // The counterpart of SetArrowSelected for the pen button. Every caller passes the
            // opposite value to the two methods, so exactly one of the two buttons shows the
            // selected style.
            try
            {
                //true则选中
                if (isSelected)
                {
                    this.m_Btn_Pens.Background = this.SelectedBackgroundColor;
                    this.m_Btn_Pens.Foreground = this.SelectedTextColor;
                    this.m_Path_Pens.Fill = this.SelectedPathColor;
                }
                else
                {
                    this.m_Btn_Pens.Background = this.UnSelectedBackgroundColor;
                    this.m_Btn_Pens.Foreground = this.UnSelectedTextColor;
                    this.m_Path_Pens.Fill = this.UnSelectedPathColor;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("设置画笔选中状态时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }


        }
        /// <summary>
        /// 设置学生端画板颜色
        /// </summary>
        /// <param name="pen"></param>
        private void SetStuPenColor(string pen)
        {
            // Only the student canvas default colour is changed. There is no "red" branch, so a
            // student switching to arrow keeps the last colour. Unknown names change nothing.
            if (pen == "pink")
            {
                this.m_stucanvas.DefaultDrawingAttributes.Color = Color.FromArgb(0xFF, 0xFF, 0x74, 0x5F);
            }
            else if (pen == "green")
            {
                this.m_stucanvas.DefaultDrawingAttributes.Color = Color.FromArgb(0xFF, 0x8C, 0xD0, 0x4B);
            }
            else if (pen == "blue")
            {
                this.m_stucanvas.DefaultDrawingAttributes.Color = Color.FromArgb(0xFF, 0x63, 0x99, 0xEE);
            }

        }
        /// <summary>
        /// 箭头按钮鼠标左击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickChooseBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // Switches locally to arrow mode, then queues a pen_type "red" message on the teacher
            // queue. SendMessageToAll broadcasts it to every client, and it is also stored in the
            // teacher history for replay.
            try
            {
                //选择箭头
                this.SetPenColor("red");
                //向学生端发送教师端类型
                this.SendPenTypeToServer("pen_type", "red", "1");

            }
            catch(Exception ex)
            {
                InfoLog.write("柿子颜色按钮鼠标左击事件出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 画笔图片按钮鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onClickPenBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only toggles the colour popup. The colour itself is applied by the red/green/blue
            // handlers, which close the popup again through SetPenColor.
            try
            {
                //改变是否显示属性
                this.m_Popup_Pens.IsOpen = !this.m_Popup_Pens.IsOpen;
            }
            catch (Exception ex)
            {
                InfoLog.write("画笔图片按钮鼠标事件出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 撤销按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickUndoBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // The undo message is queued, and added to the teacher history, before the local Undo
            // runs. DeleteLastLine keeps non-stroke entries found above the last stop, so this
            // undo entry stays in the history while the last stroke's entries are removed.
            try
            {
                //隐藏画笔界面
                this.HidePopPen();
                //向学生端发送撤销消息
                this.SendPenInfoToServer("undo", new Point(0, 0), this.Scale, this.m_maximgsize);
                //撤销最后一笔
                this.Undo(StaticFunctionHelper.teacher);

            }
            catch (Exception ex){
                InfoLog.write("撤销按钮鼠标事件出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 清空按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickClearBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // The clear message is queued and stored first. ClearAll then wipes the teacher
            // history down to the newest pen_type, which also removes that clear entry.
            try
            {
                //隐藏画笔界面
                this.HidePopPen();
                //向学生端发送清空消息
                this.SendPenInfoToServer("clear", new Point(0, 0), this.Scale, this.m_maximgsize);
                //清空所有
                this.ClearAll(StaticFunctionHelper.teacher);

            }
            catch (Exception ex)
            {
                InfoLog.write("清空按钮鼠标事件出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 小图标按钮鼠标别动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickSmallBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only minimises the window; the session, the listeners and the forwarding thread keep
            // running.
            try
            {
                //设置窗口最小化
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                InfoLog.write("小图标按钮鼠标别动事件出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 关闭按钮鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // Builds the close message from the screen size and publishes it to three MQTT topics:
            // two cluster topics and the logged-in user's topic. It then calls MQTTTool's
            // CloseExplainTogether. This handler does not call OnClose itself.
            try
            {
                //发送关闭一起讲消息
                string m = JsonTool.m_staticjsontool.CloseExplainTogether(SystemParameters.PrimaryScreenWidth,
                    SystemParameters.PrimaryScreenHeight);
                //给已管理集群中的班级发送消息
                MQTTTool.m_staticmqtttool.
                    SendMsgToTopic(StaticFunctionHelper.cluster_room_manage_mqtt_id_topic_code_01, m);
                //给一起讲管理集群班级发送消息
                MQTTTool.m_staticmqtttool.
                    SendMsgToTopic(StaticFunctionHelper.cluster_room_manage_explaintogether_topic_12, m);
                //给用户主题发送消息
                MQTTTool.m_staticmqtttool.
                    SendMsgToTopic(UserInfo.s_login_name, m);
                //关闭一起讲
                MQTTTool.m_staticmqtttool.CloseExplainTogether();
            }
            catch (Exception ex)
            {
                InfoLog.write("关闭按钮鼠标事件出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 当窗口关闭时
        /// </summary>
        public void OnClose()
        {
            // Everything runs in one synchronous UI-thread Invoke. The window is hidden, Flag is
            // cleared to stop SendMessageToAll, the stroke flags, picture, scale, canvases and
            // both histories are reset, and every client is told to stop and closed. Both queues
            // are drained, and the toolbar returns to arrow mode. The listeners and accept threads
            // keep running, so a later SetData can start a new session in the same window.
            try
            {
                //强制界面相关在ui线程
                this.Dispatcher.Invoke(() => {
                    //隐藏窗口
                    this.Hide();
                    // m_candraw's setter invokes the canvas dispatcher again; on the UI thread
                    // that call runs inline.
                    this.m_candraw = false;
                    // The forwarding loop sees Flag as false on its next check and exits. SetData
                    // sets it back to true before starting a new thread.
                    this.Flag = false;
                    this.m_isTeaDrawing = false;
                    this.m_isStuDrawing = false;
                    this.m_image.Source = null;
                    //设置比例为初始化值
                    this.Scale = 1;
                    //清除画布
                    this.m_teacanvas.Strokes.Clear();
                    this.m_stucanvas.Strokes.Clear();
                    // The history locks are taken from the UI thread, the same locks the receive
                    // threads use when appending.
                    lock (m_teahistorydataobj)
                    {
                        //清空恢复数据
                        this.m_TeaHistoryData.Clear();
                    }
                    lock (m_stuhistorydataobj)
                    {
                        //清空恢复数据
                        this.m_StuHistoryData.Clear();
                    }
                    // The list lock is held while every wrapper is signalled and closed, so no
                    // accept path can add a client halfway through the cleanup.
                    lock (m_alltcplistobj)
                    {
                        //遍历列表,让每个tcp客户端线程终止
                        foreach (CustomTCPClient client in m_AllTcpList)
                        {
                            // Flag is cleared before "-1" is handed over, the same pair as in
                            // Client_ClientClosed. A later ClientClosed for this wrapper therefore
                            // skips sending the pair again.
                            client.Flag = false;
                            client.AddData("-1");
                            //关闭客户端连接
                            if (client.m_tcpClient.Connected)
                            {
                                //关闭当前客户端
                                client.m_tcpClient.Close();
                            }
                        }
                        // The list is cleared after the loop because removing items inside the
                        // foreach would break the enumerator.
                        m_AllTcpList.Clear();
                    }
                    //队列中还剩余数据
                    //移除教师端剩余元素
                    string removed;
                    // Messages left in the queues would otherwise be sent to the next session's
                    // clients as soon as SetData restarts forwarding.
                    while (m_TeaData.Count > 0)
                    {
                        //移除元素
                        m_TeaData.TryTake(out removed);
                    }
                    //移除学生端剩余元素
                    while (m_StuData.Count > 0)
                    {
                        //移除元素
                        m_StuData.TryTake(out removed);
                    }
                    //界面初始化数据
                    this.SetArrowSelected(true);
                    this.SetPensSelected(false);
                    // Repeats the m_candraw reset after the toolbar change, so the teacher canvas
                    // ends in None mode.
                    this.m_candraw = false;

                    //清理资源
                    System.GC.Collect();
                });
                //将tcp服务连接状态转换为none
                SyreMex.Tool.NetTools.MQTTTool.m_staticmqtttool.ClearCode_30();
            }
            catch (Exception ex)
            {
                // Reached if the Invoke itself or the MQTT call throws. Steps inside the Invoke
                // that came before the failure stay applied.
                InfoLog.write("窗口关闭时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 将坐标点保存信息
        /// </summary>
        /// <param name="usertype">用户类型</param>
        /// <param name="control">消息类型</param>
        /// <param name="pt">坐标</param>
        public void SetPenInfo(string usertype, string control, Point pt)
        {
            // Applies one remote stroke event on the UI thread. start begins a new stroke with one
            // point and a clone of the canvas default attributes, so later colour changes do not
            // recolour it. draw appends to the last stroke only when the point differs from the
            // cached previous point. stop appends unconditionally. A usertype equal to
            // StaticFunctionHelper.teacher targets the teacher canvas; anything else targets the
            // student canvas.
            try
            {
                //强制界面相关在ui线程
                this.Dispatcher.Invoke(() => {
                    //保存数量
                    int t_canvas_len = m_teacanvas.Strokes.Count;
                    // The counts are read before any change. Only the draw and stop branches use
                    // them, and those branches add points, not strokes.
                    int s_canvas_len = m_stucanvas.Strokes.Count;
                    //定义坐标点
                    StylusPoint sp = new StylusPoint(pt.X, pt.Y);
                    //客户端落笔，新建笔划
                    if (control.Equals("start"))
                    {
                        //声明点集合
                        StylusPointCollection stylusPoints = new StylusPointCollection();
                        //将样式添加到集合
                        stylusPoints.Add(sp);
                        // String equality with StaticFunctionHelper.teacher decides the canvas, so
                        // any other usertype value draws on the student canvas.
                        if (usertype == StaticFunctionHelper.teacher)
                        {
                            //保存为上次坐标
                            this.m_teacachept.X = pt.X;
                            // The cache is what draw compares against. For example, a start at
                            // (10,20) followed by a draw at (10,20) is skipped, and a draw at
                            // (11,20) is appended.
                            this.m_teacachept.Y = pt.Y;
                            //复制教师端画笔样式
                            DrawingAttributes teadraAttribute = this.m_teacanvas.DefaultDrawingAttributes.Clone();
                            //声明笔划
                            Stroke teastroke = new Stroke(stylusPoints, teadraAttribute);
                            //绘画
                            this.m_teacanvas.Strokes.Add(teastroke);
                        }
                        else
                        {
                            //保存为上次坐标
                            this.m_stucachept.X = pt.X;
                            this.m_stucachept.Y = pt.Y;
                            //复制学生端画笔样式
                            DrawingAttributes stuDraAttribute = this.m_stucanvas.DefaultDrawingAttributes.Clone();
                            //声明笔划
                            Stroke stustroke = new Stroke(stylusPoints, stuDraAttribute);
                            //绘画
                            this.m_stucanvas.Strokes.Add(stustroke);
                        }
                    }
                    //客户端点移动，添加点
                    else if (control.Equals("draw"))
                    {
                        if (usertype == StaticFunctionHelper.teacher)
                        {
                            //如果正确点被修改
                            if (this.m_teacachept.X != pt.X || this.m_teacachept.Y != pt.Y)
                            {
                                //保存为上次坐标
                                this.m_teacachept.X = pt.X;
                                this.m_teacachept.Y = pt.Y;
                                //给最后一笔添加点
                                if (t_canvas_len != 0)
                                {
                                    // The point goes onto whichever stroke is last in the teacher
                                    // collection, including one drawn locally with the mouse. With
                                    // an empty canvas the point is dropped.
                                    this.m_teacanvas.Strokes[t_canvas_len - 1].StylusPoints.Add(sp);
                                }
                            }
                        }
                        else
                        {
                            //如果正确点被修改
                            if (this.m_stucachept.X != pt.X || this.m_stucachept.Y != pt.Y)
                            {
                                //保存为上次坐标
                                this.m_stucachept.X = pt.X;
                                // The cached point is updated even when the student canvas has no
                                // stroke to append to.
                                this.m_stucachept.Y = pt.Y;
                                //如果有最后一笔
                                if (s_canvas_len != 0)
                                {
                                    this.m_stucanvas.Strokes[s_canvas_len - 1].StylusPoints.Add(sp);
                                }
                            }
                        }
                    }
                    //客户端点松开鼠标，添加点,笔划结束
                    else if (control.Equals("stop"))
                    {
                        if (usertype == StaticFunctionHelper.teacher)
                        {
                            //给最后一笔添加点
                            if (t_canvas_len != 0)
                            {
                                // stop does not consult or update the cache, so its point can
                                // repeat the last draw point.
                                this.m_teacanvas.Strokes[t_canvas_len - 1].StylusPoints.Add(sp);
                            }
                        }
                        else
                        {
                            //如果有最后一笔
                            if (s_canvas_len != 0)
                            {
                                this.m_stucanvas.Strokes[s_canvas_len - 1].StylusPoints.Add(sp);
                            }
                        }

                    }
                });
            }
            catch(Exception ex)
            {
                // Exceptions from the Invoke are logged; the receive loop carries on with the next
                // frame.
                InfoLog.write("将坐标点保存信息时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 柿子按钮被点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickRedBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // Selects the pink pen locally and queues the matching pen_type message. The message
            // is broadcast and stored in the teacher history.
            try
            {
                //设置画笔颜色
                this.SetPenColor("pink");
                //向学生端发送教师端类型
                this.SendPenTypeToServer("pen_type", "pink", "1");
            }
            catch(Exception ex)
            {
                InfoLog.write("柿子按钮被点击时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 绿色按钮被点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickGreenBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same sequence for green: the local tool change first, then the pen_type message to
            // the teacher queue and history.
            try
            {
                //设置画笔颜色
                this.SetPenColor("green");
                //向学生端发送教师端类型
                this.SendPenTypeToServer("pen_type", "green", "1");
            }
            catch (Exception ex)
            {
                InfoLog.write("绿色按钮被点击时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 蓝色按钮被点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickBlueBtn(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same sequence for blue.
            try
            {
                //设置画笔颜色
                this.SetPenColor("blue");
                //向学生端发送教师端类型
                this.SendPenTypeToServer("pen_type", "blue", "1");
            }
            catch(Exception ex)
            {
                InfoLog.write("蓝色按钮被点击时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        #region 鼠标相关处理
        /// <summary>
        /// 鼠标滚轮在图片缩放容器上滚动时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_scrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            //不向下传递处理
            try
            {
                // Marking the wheel event handled in the preview phase stops the scroll viewer
                // from scrolling. Zooming happens only through the plus/minus buttons, and panning
                // only through dragging.
                e.Handled = true;
            }
            catch(Exception ex)
            {
                InfoLog.write("鼠标左击图片缩放容器时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 当鼠标移到图片容器上按下鼠标时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_viewbox_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Records the press position in window coordinates and arms dragging. Resetting the
            // counter means the first processed move comes after m_ratio move events.
            try
            {
                //获取鼠标相对窗口的位置
                Point mousePt = e.GetPosition(this);
                //保存鼠标坐标
                this.m_mousePositionX = mousePt.X;
                this.m_mousePositionY = mousePt.Y;
                //指针改变
                this.Cursor = System.Windows.Input.Cursors.Hand;
                //设置按下标识
                this.isMouseDown = true;
                //计数器归零
                this.m_runningnum = 0;
            }
            catch(Exception ex)
            {
                InfoLog.write("当鼠标移到图片容器上按下鼠标时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 当鼠标在图片容器移动时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_viewbox_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only every m_ratio-th move event (5 by default) is acted on, which limits both
            // scrolling and the scale_move messages. The delta is measured from the last processed
            // position, so movement from skipped events is not lost. For example, with moves at x
            // = 101 to 105 after a press at 100, only the fifth is used, giving dx = 5.
            try
            {
                //如果不是左按下
                if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed) return;
                //如果按下了
                if (isMouseDown)
                {
                    //计数器
                    this.m_runningnum++;
                    //每移动m_ratio次处理一次
                    if (this.m_runningnum % this.m_ratio != 0) return;
                    //获取坐标
                    Point mousePt = e.GetPosition(this);
                    //生成位置偏移
                    double dx = mousePt.X - this.m_mousePositionX;
                    // A positive dy means the pointer moved down. PictureMove subtracts it from
                    // the offset, so the picture follows the pointer.
                    double dy = mousePt.Y - this.m_mousePositionY;
                    //分别保存当前的鼠标位置
                    this.m_mousePositionX = mousePt.X;
                    // Storing the processed position makes the next delta cover only the movement
                    // since this step.
                    this.m_mousePositionY = mousePt.Y;
                    //移动图片
                    this.PictureMove(dx, dy);
                    //发送缩放比例到服务端
                    this.SendScaleToServer(true);
                }

            }
            catch(Exception ex)
            {
                InfoLog.write("当鼠标在图片容器移动时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 发送缩放比例到服务端
        /// </summary>
        /// <param name="ischeck">是否检测数据比例的多少</param>
        private void SendScaleToServer(bool ischeck)
        {
            //获取中心屏幕坐标
            Point centerpt = this.GetCenterPt();
            //求偏移量
            Point screenpt = new Point();
            //如果有水平滚动条，并且当前位置是最左
            if (this.m_scrollViewer.ScrollableWidth > 0 && this.hOffSetRate == 0)
            {
                //偏移为10%
                screenpt.X = 0.1;
            }
            //如果有水平滚动条，并且当前位置是最右
            else if (this.m_scrollViewer.ScrollableWidth > 0 && this.hOffSetRate == 1)
            {
                //偏移为90%
                screenpt.X = 0.9;
            }
            else
            {
                // Sends the viewport centre as a fraction of the container on each axis. When the
                // view can scroll and sits exactly at an edge (rate 0 or 1), 0.1 or 0.9 is sent
                // instead. Otherwise the GetCenterPt coordinate is divided by the container size,
                // for example 1920 / 3840 = 0.5. The edge checks use exact equality with the
                // stored rates.
                screenpt.X = centerpt.X / this.m_picContainer.Width;
            }
            //如果有垂直滚动条，并且当前位置是顶部
            if (this.m_scrollViewer.ScrollableHeight > 0 && this.vOffSetRate == 0)
            {
                screenpt.Y = 0.1;
            }
            //如果有垂直滚动条，并且当前位置是底部
            else if (this.m_scrollViewer.ScrollableHeight > 0 && this.vOffSetRate == 1)
            {
                screenpt.Y = 0.9;
            }
            else
            {
                screenpt.Y = centerpt.Y / this.m_picContainer.Height;
            }
            // Drag moves pass true and are sent only while zoomed in. The zoom buttons pass false,
            // so returning to Scale 1 is still sent.
            if (ischeck)
            {
                if (this.Scale > 1)
                {
                    this.SendScaleInfoToServer("scale_move", screenpt, this.Scale, this.m_maximgsize);
                }
            }
            else
            {
                this.SendScaleInfoToServer("scale_move", screenpt, this.Scale, this.m_maximgsize);
            }
        }

        /// <summary>
        /// 缩放容器移动函数
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        public void PictureMove(double dx, double dy)
        {
            // ScrollViewer clamps offsets to its scrollable range, so large deltas stop at the
            // edges. The rates are recomputed from the clamped offsets afterwards.
            try
            {
                //左右移动
                if (dx != 0)
                {
                    this.m_scrollViewer.ScrollToHorizontalOffset(this.m_scrollViewer.HorizontalOffset - dx);
                }
                //上下移动
                if (dy != 0)
                {
                    this.m_scrollViewer.ScrollToVerticalOffset(this.m_scrollViewer.VerticalOffset - dy);
                }
                //保存偏移百分比
                this.GetOffSetRate();
            }
            catch(Exception ex)
            {
                InfoLog.write("缩放容器移动函数出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 求出当前屏幕的中心点(根据实际数据容器求得尺寸)，映射到缩放容器上的坐标
        /// </summary>
        /// <returns></returns>
        private Point GetCenterPt()
        {
            //定义返回数据
            Point returnpt = new Point();
            //变量
            double xxxx = 0;
            double yyyy = 0;
            double X = 0;
            double Y = 0;
            // Returns the centre of the visible part of the picture in container coordinates. On
            // each axis the visible extent is the smaller of container and window. The
            // scrolled-off part is (container − window) × rate, flipped to (1 − rate) on axes the
            // rotation reverses. For example, at 0° with a 1920x1080 window, a 3840x2160 container
            // and rates 0.5 and 0.25: xxxx = 960 and X = 960 + 960 = 1920; yyyy = 270 and Y = 540
            // + 270 = 810.
            try
            {
                //如果旋转为横向
                if (this.m_rotate_angle == 90 || this.m_rotate_angle == 270)
                {
                    // At 90° the container's own width runs down the screen, so it is measured
                    // against the window height and the vertical scroll rate. Its height runs
                    // right to left, hence 1 − hOffSetRate. At 270° the flip moves to the other
                    // axis.
                    if (this.m_rotate_angle == 90)
                    {
                        if (this.Height >= this.m_picContainer.Width)
                        {
                            xxxx = 0;
                        }
                        else
                        {
                            xxxx = (this.m_picContainer.Width - this.Height) * this.vOffSetRate;
                        }

                        if (this.Width >= this.m_picContainer.Height)
                        {
                            yyyy = 0;
                        }
                        else
                        {
                            yyyy = (this.m_picContainer.Height - this.Width) * (1 - this.hOffSetRate);
                        }
                    }
                    else
                    {
                        if (this.Height >= this.m_picContainer.Width)
                        {
                            xxxx = 0;
                        }
                        else
                        {
                            xxxx = (this.m_picContainer.Width - this.Height) * (1 - this.vOffSetRate);
                        }

                        if (this.Width >= this.m_picContainer.Height)
                        {
                            yyyy = 0;
                        }
                        else
                        {
                            yyyy = (this.m_picContainer.Height - this.Width) * this.hOffSetRate;
                        }
                    }
                    // At 90° and 270° the visible extent along the container's x axis is limited
                    // by the window height, and along its y axis by the window width.
                    X = (this.m_picContainer.Width > this.Height ? this.Height : this.m_picContainer.Width) / 2.0 + xxxx;
                    Y = (this.m_picContainer.Height > this.Width ? this.Width : this.m_picContainer.Height) / 2.0 + yyyy;
                }
                else
                {
                    //如果角度为0正常
                    if (this.m_rotate_angle == 0)
                    {
                        if (this.Width >= this.m_picContainer.Width)
                        {
                            xxxx = 0;
                        }
                        else
                        {
                            xxxx = (this.m_picContainer.Width - this.Width) * this.hOffSetRate;
                        }

                        if (this.Height >= this.m_picContainer.Height)
                        {
                            yyyy = 0;
                        }
                        else
                        {
                            yyyy = (this.m_picContainer.Height - this.Height) * this.vOffSetRate;
                        }
                    }
                    //如果角度为180
                    else
                    {
                        if (this.Width >= this.m_picContainer.Width)
                        {
                            xxxx = 0;
                        }
                        else
                        {
                            xxxx = (this.m_picContainer.Width - this.Width) * (1 - this.hOffSetRate);
                        }

                        if (this.Height >= this.m_picContainer.Height)
                        {
                            yyyy = 0;
                        }
                        else
                        {
                            yyyy = (this.m_picContainer.Height - this.Height) * (1 - this.vOffSetRate);
                        }
                    }
                    //得到X偏移量
                    X = (this.m_picContainer.Width > this.Width ? this.Width : this.m_picContainer.Width) / 2.0 + xxxx;
                    //得到y偏移量
                    Y = (this.m_picContainer.Height > this.Height ? this.Height : this.m_picContainer.Height) / 2.0 + yyyy;
                }
                // Any angle that is not 0, 90 or 270 takes the 180 branch. RotatePicture keeps the
                // angle within those four values.
                returnpt.X = X;
                returnpt.Y = Y;
            }
            catch (Exception ex)
            {
                InfoLog.write("求出当前屏幕的中心点出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
            // If an exception occurs, returnpt is still (0,0), and SendScaleToServer then sends 0
            // fractions on any axis without an edge override.
            return returnpt;

        }
        /// <summary>
        /// 求出缩放容器的偏移百分比
        /// </summary>
        private void GetOffSetRate()
        {
            // Each rate is offset / scrollable range, from 0 to 1; an offset of 480 out of 960
            // gives 0.5. On an axis that cannot scroll the previous rate is kept rather than
            // reset, and it is reapplied if that axis becomes scrollable again.
            try
            {
                //左右偏移百分比
                if (this.m_scrollViewer.ScrollableWidth > 0)
                {
                    this.hOffSetRate = this.m_scrollViewer.HorizontalOffset / this.m_scrollViewer.ScrollableWidth;
                }
                //上下偏移百分比
                if (this.m_scrollViewer.ScrollableHeight > 0)
                {
                    this.vOffSetRate = this.m_scrollViewer.VerticalOffset / this.m_scrollViewer.ScrollableHeight;
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("求出缩放容器的偏移百分比出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 根据当前偏移百分比设置滚动条位置
        /// </summary>
        private void SetOffSetByRate()
        {
            // UpdateLayout forces a measure and arrange pass, so ScrollableWidth and
            // ScrollableHeight already reflect a container just resized by ScaleImage or SetScale.
            // For example, with rate 0.5 and a new scrollable width of 3840, the offset becomes
            // 1920.
            try
            {
                //更新布局
                this.UpdateLayout();
                //左右偏移百分比
                if (this.m_scrollViewer.ScrollableWidth > 0)
                {
                    double x = this.hOffSetRate * this.m_scrollViewer.ScrollableWidth;
                    this.m_scrollViewer.ScrollToHorizontalOffset(x);
                }
                //上下偏移百分比
                if (this.m_scrollViewer.ScrollableHeight > 0)
                {
                    double y = this.vOffSetRate * this.m_scrollViewer.ScrollableHeight;
                    this.m_scrollViewer.ScrollToVerticalOffset(y);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("根据当前偏移百分比设置滚动条位置出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 当鼠标松开时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_viewbox_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Ends dragging whichever element gets the release, restores the cursor and zeroes the
            // move counter.
            try
            {
                //恢复未按下
                this.isMouseDown = false;
                //恢复光标
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                //计数器归零
                this.m_runningnum = 0;
            }
            catch (Exception ex)
            {
                InfoLog.write("当鼠标松开时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        #endregion
        #region 鼠标绘画相关
        /// <summary>
        /// 鼠标左按键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftBtnDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// 鼠标在画布上按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDownCanvas(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // m_penisdown is set on every press, but a start message is sent only in pen mode. The
            // position relative to the container is converted to scale-1 coordinates, so receivers
            // draw at the same picture spot at any zoom. The local stroke itself is drawn by the
            // InkCanvas; this message only goes to the queue and the history.
            try
            {
                this.m_penisdown = true;
                if (this.m_candraw)
                {
                    //转换为初始大小下的坐标
                    Point pt = this.ConvertToInitSize(e.GetPosition(this.m_picContainer));
                    //发送落笔消息
                    this.SendPenInfoToServer("start", new Point(pt.X, pt.Y), this.Scale, this.m_maximgsize);
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("鼠标在画布上按下时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 鼠标在画布移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMoveCanvas(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Every move event while pressed in pen mode sends a draw. Unlike panning there is
                // no throttling, and duplicate points are dropped only on the receiving side.
                if (this.m_penisdown && this.m_candraw)
                {
                    //转换为初始大小下的坐标
                    Point pt = this.ConvertToInitSize(e.GetPosition(this.m_picContainer));
                    //发送绘画消息
                    this.SendPenInfoToServer("draw", new Point(pt.X, pt.Y), this.Scale, this.m_maximgsize);
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("鼠标在画布移动时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 鼠标左按键松开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftBtnUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The pen state is cleared before sending, so no draw can follow this stop until
                // the next press.
                this.m_penisdown = false;
                if (this.m_candraw)
                {
                    //转换为初始大小下的坐标
                    Point pt = this.ConvertToInitSize(e.GetPosition(this.m_picContainer));
                    //发送抬笔消息
                    this.SendPenInfoToServer("stop", new Point(pt.X, pt.Y), this.Scale, this.m_maximgsize);
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("鼠标左按键松开时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        #endregion
        #region 屏幕缩小相关
        /// <summary>
        /// 缩小图片按钮鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onScaleMinus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Zooming out is refused while a remote stroke is open or when already at 100%. Each
            // click subtracts 0.5 with a floor of 1, for example 1.5 → 1.0. The container is then
            // resized, and the new scale is sent without the Scale > 1 check.
            try
            {
                //隐藏画笔界面
                this.HidePopPen();
                //如果正在绘画
                if (this.m_isStuDrawing || this.m_isTeaDrawing)
                {
                    return;
                }
                //如果比例不大于100%
                if (this.Scale <= 1)
                {
                    return;
                }
                //缩小图片
                this.Scale -= 0.5;
                //如果比例低于100%
                if (this.Scale < 1)
                {
                    this.Scale = 1;
                }
                //缩小
                this.ScaleImage(Scale);
                //发送缩放比例到服务端
                this.SendScaleToServer(false);
            }
            catch (Exception ex)
            {
                InfoLog.write("缩小图片按钮鼠标别动事件出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 放大图片按钮鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onScalePlus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Zooming in is refused during a remote stroke or at 500%. Each click adds 0.5, capped
            // at 5, for example 4.5 → 5.0. The container is resized and a scale_move is always
            // sent.
            try
            {
                //隐藏画笔界面
                this.HidePopPen();
                //如果正在绘画
                if (this.m_isStuDrawing || this.m_isTeaDrawing)
                {
                    return;
                }
                //最大变成500%
                if (this.Scale >= 5)
                {
                    return;
                }
                //放大图片
                this.Scale += 0.5;
                if (this.Scale > 5)
                {
                    this.Scale = 5;
                }
                //缩放到
                this.ScaleImage(Scale);
                //发送缩放比例
                this.SendScaleToServer(false);
            }
            catch (Exception ex) {

                InfoLog.write("放大图片按钮鼠标别动事件出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }
        /// <summary>
        /// 缩放图片函数
        /// </summary>
        private void ScaleImage(double scale)
        {
            // The order matters. Rates are read from the current scroll position before resizing,
            // the container becomes m_maximgsize × scale, and the same rates are then reapplied to
            // the new scroll range. For example, rate 0.5 with a scrollable width of 1920 at scale
            // 2 becomes an offset of 1920 out of 3840 at scale 3.
            try
            {
                //保存偏移百分比
                this.GetOffSetRate();
                //缩放图片根容器大小
                this.m_picContainer.Width = this.m_maximgsize.Width * scale;
                this.m_picContainer.Height = this.m_maximgsize.Height * scale;
                //根据当前偏移百分比设置滚动条位置
                this.SetOffSetByRate();
            }
            catch(Exception ex)
            {
                InfoLog.write("缩放图片函数出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        #endregion
        #region 发送数据相关 
        /// <summary>
        /// 向服务端发送数据
        /// </summary>
        /// <param name="type">命令类型</param>
        /// <param name="penColor">画笔颜色</param>
        /// <param name="penAlpha">画笔透明度</param>
        private void SendPenTypeToServer(string type, string penColor, string penAlpha)
        {
            // Nothing is written to a socket here. The JSON, with pen_color, courseware_what and
            // "from" 3, goes into the teacher queue, where SendMessageToAll broadcasts it to every
            // client, and into the teacher history for later replay. The penAlpha argument does
            // not appear in the JSON.
            try
            {
                //声明json对象
                JObject jsonObj = new JObject
                {
                    ["pen_color"] = penColor,
                    ["courseware_what"] = type,
                    ["from"] = 3
                };
                // Newtonsoft's JObject.ToString produces indented JSON. The receive loops parse it
                // back with JObject.Parse, so the formatting is not significant.
                string jsonstr = jsonObj.ToString();
                //将画笔数据存储到教师端数据中
                this.m_TeaData.Add(jsonstr);
                //记录历史数据
                lock (this.m_teahistorydataobj)
                {
                    this.m_TeaHistoryData.Add(jsonstr);
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("向服务端发送数据时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }

        }

        /// <summary>
        /// 向服务端发送缩放比例消息
        /// </summary>
        /// <param name="type">课件内容</param>
        /// <param name="pt">笔画坐标</param>
        /// <param name="scale">使用缩放比率</param>
        /// <param name="picSize">图片尺寸</param>
        private void SendScaleInfoToServer(string type, Point pt, double scale, System.Windows.Size picSize)
        {
            // Builds the scale_move or rotate message with the zoom factor as a number and the
            // centre fractions as current-culture strings. Like the other send helpers, it queues
            // the message on the teacher queue for broadcast and stores it in the teacher history.
            try
            {
                //声明json对象
                JObject jsonObj = new JObject
                {
                    ["courseware_what"] = type,
                    ["from"] = 3,
                    ["scale"] = scale,
                    ["scale_x"] = pt.X.ToString(),
                    ["scale_y"] = pt.Y.ToString()
                };
                //比例消息
                string jsonstr = jsonObj.ToString();
                //将比例数据存储到教师端数据中
                this.m_TeaData.Add(jsonstr);
                //记录历史数据
                lock (this.m_teahistorydataobj)
                {
                    this.m_TeaHistoryData.Add(jsonstr);
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("向服务端发送缩放比例消息时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 向服务端发送笔画消息
        /// </summary>
        /// <param name="type">课件内容</param>
        /// <param name="pt">笔画坐标</param>
        /// <param name="scale">使用缩放比率</param>
        /// <param name="picSize">图片尺寸</param>
        private void SendPenInfoToServer(string type, Point pt, double scale, System.Windows.Size picSize)
        {
            // Used for start, draw and stop with scale-1 coordinates, and for undo and clear with
            // (0,0). Every call is queued for broadcast and appended to the teacher history,
            // including the undo message.
            try
            {
                //声明json对象
                JObject jsonObj = new JObject
                {
                    ["courseware_what"] = type,
                    ["from"] = 3,
                    ["scale"] = scale,
                    ["scale_x"] = pt.X.ToString(),
                    ["scale_y"] = pt.Y.ToString()
                };
                //笔画消息
                string jsonstr = jsonObj.ToString();
                //将画笔数据存储到教师端数据中
                this.m_TeaData.Add(jsonstr);
                //记录历史数据
                lock (this.m_teahistorydataobj)
                {
                    this.m_TeaHistoryData.Add(jsonstr);
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("向服务端发送笔画消息时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        #endregion
        /// <summary>
        /// 把当前坐标根据当前图片大小转换为初始的大小的坐标
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private Point ConvertToInitSize(Point pt)
        {
            // Scales the point by the ratio of the scale-1 size to the current container size. For
            // example, with an initial width of 1920 and a container of 3840 at scale 2, x = 1000
            // becomes 500. A zero container size gives infinity or NaN through double division
            // rather than an exception.
            Point returnpt = new Point();
            try
            {
                //返回屏幕初始比例下的坐标
                returnpt.X = pt.X * this.m_InitSize.Width / this.m_picContainer.Width;
                returnpt.Y = pt.Y * this.m_InitSize.Height / this.m_picContainer.Height;
            }
            catch(Exception ex)
            {
                InfoLog.write("转换屏幕坐标时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
            return returnpt;
        }
        /// <summary>
        /// 获取图片角度
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private System.Windows.Media.Imaging.Rotation GetTurn(string type)
        {
            //声明旋转类型
            System.Windows.Media.Imaging.Rotation myRotation = System.Windows.Media.Imaging.Rotation.Rotate0;
            try
            {
                // Maps the EXIF Orientation description text that MetadataExtractor returns to a
                // WPF Rotation by exact string match. The first group of three descriptions yields
                // Rotate0, and any unmatched text also yields the default Rotate0.
                switch (type)
                {
                    //不旋转
                    case "Top, left side (Horizontal / normal)":
                    case "Bottom, left side (Rotate 180)":
                    case "Bottom, right side (Mirror horizontal and rotate 180 CW)":
                        myRotation = System.Windows.Media.Imaging.Rotation.Rotate0;
                        break;
                    //旋转90度
                    case "Right side, top (Rotate 90 CW)":
                        myRotation = System.Windows.Media.Imaging.Rotation.Rotate90;
                        break;
                    //旋转180度
                    case "Bottom, right side (Rotate 180)":
                        myRotation = System.Windows.Media.Imaging.Rotation.Rotate180;
                        break;
                    //旋转270度（反90度）
                    case "Left side, bottom (Rotate 270 CW)":
                        myRotation = System.Windows.Media.Imaging.Rotation.Rotate270;
                        break;
                    default:
                        break;
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("获取图片角度时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
            return myRotation;
        }
        /// <summary>
        /// 撤销一步
        /// </summary>
        /// <param name="usertype"></param>
        private void Undo(string usertype)
        {
            // Both branches remove history entries first, through DeleteLastLine under the right
            // lock, and then drop the last stroke on the canvas if there is one. Touching the
            // stroke collection requires the UI thread, which is why the receive threads call this
            // through the dispatcher.
            try
            {
                if (usertype == StaticFunctionHelper.teacher)
                {
                    //删除历史数据中的一部分
                    this.DeleteLastLine(this.m_TeaHistoryData, usertype);
                    //撤销最后一笔
                    if (this.m_teacanvas.Strokes.Count > 0)
                    {
                        this.m_teacanvas.Strokes.RemoveAt(this.m_teacanvas.Strokes.Count - 1);
                    }
                }
                else
                {
                    //删除历史数据中的一部分
                    this.DeleteLastLine(this.m_StuHistoryData, usertype);
                    //撤销最后一笔
                    if (this.m_stucanvas.Strokes.Count > 0)
                    {
                        this.m_stucanvas.Strokes.RemoveAt(this.m_stucanvas.Strokes.Count - 1);
                    }
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("教师端数据接收线程异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 从历史消息里删除最后一笔
        /// </summary>
        /// <param name="list">列表</param>
        /// <param name="usertype">用户类型</param>
        private void DeleteLastLine(List<string> list, string usertype)
        {
            // Walks the list backwards and removes one stroke's worth of entries. For example,
            // [pen_type, start, draw, stop, scale_move] becomes [pen_type, scale_move]: scale_move
            // is kept because no stop has been seen yet, then stop, draw and start are removed and
            // the loop stops. If the newest entry is an unfinished start, only that start is
            // removed.
            try
            {
                //定义锁的对象
                Object myobj;
                //根据不同的端将锁的对象进行赋值
                if (usertype == StaticFunctionHelper.teacher)
                {
                    myobj = this.m_teahistorydataobj;
                }
                else
                {
                    myobj = this.m_stuhistorydataobj;
                }
                //锁定记录链表
                lock (myobj)
                {
                    //是否有过笔画
                    bool hasStroke = false;
                    //循环
                    for (int i = list.Count - 1; i > -1; i--)
                    {
                        // Every visited entry is parsed. A malformed entry throws, and the catch
                        // leaves the list trimmed only up to that point.
                        string type = JObject.Parse(list[i])["courseware_what"].ToString();

                        if (type == "stop")
                        {
                            hasStroke = true;
                            //移除数据
                            list.RemoveAt(i);
                        }
                        else if (type != "start" && hasStroke)
                        {
                            //移除数据
                            list.RemoveAt(i);
                        }
                        else if (type == "start")
                        {
                            //移除数据
                            list.RemoveAt(i);
                            //标识设置为false
                            hasStroke = false;
                            break;
                        }
                    }
                }

            }
            catch(Exception ex)
            {
                InfoLog.write("从历史消息里删除最后一笔时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 清空当前端
        /// </summary>
        /// <param name="usertype"></param>
        private void ClearAll(string usertype)
        {
            // Empties one side's history except for its newest pen_type entry, so a client
            // connecting later still has the current colour replayed, and then removes every
            // stroke from that side's canvas. For example, [pen_type blue, start, stop, pen_type
            // green, start] becomes [pen_type green].
            try
            {
                if (usertype == StaticFunctionHelper.teacher)
                {
                    string line = "";
                    lock (m_teahistorydataobj)
                    {
                        //找出最后一条画笔类型消息
                        for (int i = this.m_TeaHistoryData.Count - 1; i > -1; i--)
                        {
                            //获取消息
                            string type = this.m_TeaHistoryData[i].ToString();
                            if (JObject.Parse(type)["courseware_what"].ToString() == "pen_type")
                            {
                                line = type;
                                break;
                            }
                        }
                        this.m_TeaHistoryData.Clear();
                        if (line != "")
                        {
                            //保留画笔类型
                            this.m_TeaHistoryData.Add(line);
                        }
                        
                    }
                    this.m_teacanvas.Strokes.Clear();
                }
                else
                {
                    lock (m_stuhistorydataobj)
                    {
                        string line = "";
                        //找出最后一条画笔类型消息
                        for (int i = this.m_StuHistoryData.Count - 1; i > -1; i--)
                        {
                            //获取消息
                            string type = this.m_StuHistoryData[i].ToString();
                            if (JObject.Parse(type)["courseware_what"].ToString() == "pen_type")
                            {
                                line = type;
                                break;
                            }
                        }
                        this.m_StuHistoryData.Clear();
                        if (line != "")
                        {
                            //保留画笔类型
                            this.m_StuHistoryData.Add(line);
                        }
                        
                    }
                    this.m_stucanvas.Strokes.Clear();
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("清空当前端时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 根据传过来的比率和xy百分比改变大小和偏移
        /// </summary>
        /// <param name="scale">比率</param>
        /// <param name="scale_x">x百分比偏移</param>
        /// <param name="scale_y">y百分比偏移</param>
        public void SetScale(double scale, double scale_x, double scale_y)
        {
            // The inverse of GetCenterPt. It resizes to the new scale, turns the centre fractions
            // into container pixels, subtracts half the visible extent to get the scrolled-off
            // amount, and divides by the scrollable range to recover the rates, flipping the axes
            // the rotation reverses. For example, at 0° with scale 2, a 3840-wide container and
            // scale_x 0.5: centerx 1920, xxxx 1920 − 960 = 960, and rate 960 / 1920 = 0.5.
            try
            {
                //直接修改比例
                this.Scale = scale;
                //缩放到
                this.ScaleImage(scale);
                //求出偏移的距离
                double centerx = scale_x * this.m_picContainer.Width;
                double centery = scale_y * this.m_picContainer.Height;
                double xxxx = 0;
                double yyyy = 0;
                // At 90° and 270° the container's x extent is compared with the window height, so
                // xxxx sets vOffSetRate and yyyy sets hOffSetRate, matching the axis swap in
                // GetCenterPt.
                if (this.m_rotate_angle == 90 || this.m_rotate_angle == 270)
                {
                    xxxx = centerx - (this.m_picContainer.Width > this.Height ? this.Height : this.m_picContainer.Width) /
                        2.0;
                    yyyy = centery - (this.m_picContainer.Height > this.Width ? this.Width : this.m_picContainer.Height) /
                        2.0;
                    //求出偏移的百分比
                    if (this.m_rotate_angle == 90)
                    {

                        if (this.Height >= this.m_picContainer.Width)
                        {
                            this.vOffSetRate = 0;
                        }
                        else
                        {
                            // The rate is not clamped. A fraction near an edge can give a value
                            // below 0 or above 1, and ScrollViewer clamps the resulting offset to
                            // the edge.
                            this.vOffSetRate = xxxx / (this.m_picContainer.Width - this.Height);
                        }
                        if (this.Width >= this.m_picContainer.Height)
                        {
                            this.hOffSetRate = 0;
                        }
                        else
                        {
                            //因为是方向相反，所以用1减去它
                            this.hOffSetRate = 1 - yyyy / (this.m_picContainer.Height - this.Width);
                        }
                    }
                    else
                    {
                        if (this.Height >= this.m_picContainer.Width)
                        {
                            this.vOffSetRate = 0;
                        }
                        else
                        {
                            //因为是方向相反，所以用1减去它
                            this.vOffSetRate = 1 - xxxx / (this.m_picContainer.Width - this.Height);
                        }
                        if (this.Width >= this.m_picContainer.Height)
                        {
                            this.hOffSetRate = 0;
                        }
                        else
                        {
                            
                            // At 270° the container's y axis runs the same way as the screen's x
                            // axis, so no 1 − flip is needed here.
                            this.hOffSetRate = yyyy / (this.m_picContainer.Height - this.Width);
                        }
                    }
                    
                }
                else
                {
                    // At 0° and 180° each container axis matches the window axis of the same name.
                    xxxx = centerx - (this.m_picContainer.Width > this.Width ? this.Width : this.m_picContainer.Width) / 2.0;
                    yyyy = centery - (this.m_picContainer.Height > this.Height ? this.Height : this.m_picContainer.Height) / 2.0;
                    //求出偏移的百分比
                    if (this.m_rotate_angle == 0)
                    {
                        //如果不可以移动
                        if (this.Width >= this.m_picContainer.Width)
                        {
                            
                            this.hOffSetRate = 0;
                        }
                        else
                        {
                            // For example, a scale_x of 0.1 on a 3840-wide container gives xxxx =
                            // 384 − 960 = −576 and a rate of −0.3, which SetOffSetByRate turns
                            // into a clamped scroll to the left edge.
                            this.hOffSetRate = xxxx / (this.m_picContainer.Width - this.Width);
                        }
                        if (this.Height >= this.m_picContainer.Height)
                        {
                            
                            this.vOffSetRate = 0;
                        }
                        else
                        {
                            this.vOffSetRate = yyyy / (this.m_picContainer.Height - this.Height);
                        }
                    }
                    else
                    {
                        if (this.Width >= this.m_picContainer.Width)
                        {
                            
                            this.hOffSetRate = 0;
                        }
                        else
                        {
                            //因为是方向相反，所以用1减去它
                            this.hOffSetRate = 1 - xxxx / (this.m_picContainer.Width - this.Width);
                        }
                        if (this.Height >= this.m_picContainer.Height)
                        {
                            this.vOffSetRate = 0;
                        }
                        else
                        {
                            //因为是方向相反，所以用1减去它
                            this.vOffSetRate = 1 - yyyy / (this.m_picContainer.Height - this.Height);
                        }
                    }
                }
                // Applies the new rates after a layout pass, so the scroll range already matches
                // the container size set by ScaleImage.
                this.SetOffSetByRate();
            }
            catch(Exception ex)
            {
                InfoLog.write("根据传过来的比率和xy百分比改变大小和偏移时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 将历史数据发送给客户端
        /// </summary>
        /// <param name="client"></param>
        private void SendOffLineData(TcpClient client)
        {
            // Sends one type-5 frame in the layout the receive loops parse: a type byte, the digit
            // count, the decimal length, then a body of the form {"courseware_data": [...]}, with
            // teacher entries before student entries. For example, a 2345-character body is framed
            // as 5, 4, '2', '3', '4', '5' followed by the body. If both histories are empty,
            // nothing is sent.
            try
            {
                //如果没有历史数据则跳出
                if (this.m_TeaHistoryData.Count == 0 && this.m_StuHistoryData.Count == 0)
                {
                    return;
                }
                //如果客户端处于链接状态
                if (client.Connected)
                {
                    //获取网络流
                    NetworkStream writeStream = client.GetStream();
                    // Each history is copied under its own lock, so the receive threads are held
                    // up only for the copy, not for the socket write.
                    List<string> datalist = new List<string>();
                    lock (this.m_teahistorydataobj)
                    {
                        datalist.AddRange(this.m_TeaHistoryData);
                    }
                    lock (this.m_stuhistorydataobj)
                    {
                        datalist.AddRange(this.m_StuHistoryData);
                    }
                    // Each stored string becomes a JSON string element, so clients receive every
                    // message as text to parse again rather than as a nested object.
                    JArray coursewareData = new JArray(datalist);
                    //文本域消息
                    string body = new JObject() { ["courseware_data"] = coursewareData }.ToString();
                    //报文头指定的值
                    string str_body_len = body.Length.ToString();
                    //获取报文体指定字节数的数组
                    byte[] buffer_body_len = Encoding.UTF8.GetBytes(str_body_len);
                    //报文头
                    byte[] buffer_msg = new byte[2];
                    //存储报文类型为5
                    buffer_msg[0] = 5;
                    //存储报文文本域长度的长度
                    buffer_msg[1] = (byte)buffer_body_len.Length;
                    //报文集合  
                    List<byte> msg = new List<byte>();
                    //添加头
                    for (int i = 0; i < buffer_msg.Length; i++)
                    {
                        msg.Add(buffer_msg[i]);
                    }
                    //添加报文体长度
                    for (int i = 0; i < buffer_body_len.Length; i++)
                    {
                        msg.Add(buffer_body_len[i]);
                    }
                    //添加报文体
                    byte[] buffer_body = Encoding.UTF8.GetBytes(body);
                    for (int i = 0; i < buffer_body.Length; i++)
                    {
                        msg.Add(buffer_body[i]);
                    }
                    //将报文集合转换为数组
                    byte[] buffer = msg.ToArray();
                    //发送消息
                    writeStream.Write(buffer, 0, buffer.Length);
                    // The write is synchronous on the accepting thread and subject to the 5000 ms
                    // SendTimeout. A slow client therefore delays the next accept on that
                    // listener.
                    writeStream.Flush();

                }
            }
            catch(Exception ex)
            {
                InfoLog.write("教师端数据接收线程异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 隐藏画笔界面
        /// </summary>
        private void HidePopPen()
        {

            // Goes through the dispatcher, so it can be called from any thread.
            try
            {
                //强制界面相关在ui线程
                this.Dispatcher.Invoke(() => {
                    this.m_Popup_Pens.IsOpen = false;
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("隐藏画笔界面时出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 当WINDOW 的关闭事件进来时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled, so the window is never destroyed. OnClose only
            // hides it, and SetData reuses the same instance for the next session.
            e.Cancel = true;
        }
        /// <summary>
        /// 旋转图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_rotateBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A local rotate asks RotatePicture to also queue a rotate message, while a remote
            // rotate passes false.
            this.HidePopPen();
            this.RotatePicture(true);
        }
        /// <summary>
        /// 旋转图片90度
        /// </summary>
        public void RotatePicture(bool needsendmsg)
        {
            // The stroke flags are checked on the calling thread. During an open remote stroke
            // nothing happens, and no message is sent. Otherwise each call adds 90°, wrapping from
            // 270 back to 0. Scale is reset to 1, and the picture is refitted to the screen with
            // the dimensions swapped for 90 and 270, because the LayoutTransform turns the
            // container.
            try
            {
                //如果正在绘画则不旋转
                if (this.m_isStuDrawing || this.m_isTeaDrawing)
                {
                    return;
                }
                //强制界面相关在ui线程
                this.Dispatcher.Invoke(() => {
                    //恢复初始比状态
                    this.Scale = 1;
                    //转换当前的角度
                    this.m_rotate_angle = this.m_rotate_angle + 90;
                    //如果大于等于360则变为0度
                    if (this.m_rotate_angle >= 360)
                    {
                        this.m_rotate_angle = 0;
                    }
                    //旋转图片
                    this.m_rotateTransform.Angle = this.m_rotate_angle;
                    //设置网格的大小
                    if (this.m_rotate_angle == 90 || this.m_rotate_angle == 270)
                    {
                        // For example, with a 1920x1080 screen, a 4000x3000 picture and a 90°
                        // rotation: pre_w = 1080 / 4000 = 0.27 and pre_h = 1920 / 3000 = 0.64. The
                        // else branch gives a container of 1080x810, which shows as 810 wide and
                        // 1080 tall after rotation.
                        double pre_w = SystemParameters.PrimaryScreenHeight / this.m_pic.Width;
                        double pre_h = SystemParameters.PrimaryScreenWidth / this.m_pic.Height;
                        if (pre_w >= pre_h) //等于时，按照宽的比例缩放
                        {
                            this.m_maximgsize.Width = (double)this.m_pic.Width * pre_h;
                            this.m_maximgsize.Height = SystemParameters.PrimaryScreenWidth;
                        }
                        else
                        {
                            this.m_maximgsize.Width = SystemParameters.PrimaryScreenHeight;
                            this.m_maximgsize.Height = (double)this.m_pic.Height * pre_w;
                        }
                    }
                    else
                    {
                        double pre_w = SystemParameters.PrimaryScreenWidth / this.m_pic.Width;
                        double pre_h = SystemParameters.PrimaryScreenHeight / this.m_pic.Height;
                        if (pre_w >= pre_h) //等于时，按照宽的比例缩放
                        {
                            this.m_maximgsize.Width = (double)this.m_pic.Width * pre_h;
                            this.m_maximgsize.Height = SystemParameters.PrimaryScreenHeight;
                        }
                        else
                        {
                            this.m_maximgsize.Width = SystemParameters.PrimaryScreenWidth;
                            this.m_maximgsize.Height = (double)this.m_pic.Height * pre_w;
                        }
                    }
                    //修改图片根容器大小
                    this.m_picContainer.Width = this.m_maximgsize.Width;
                    this.m_picContainer.Height = this.m_maximgsize.Height;
                    //如果需要发送旋转消息
                    if (needsendmsg)
                    {
                        // The rotate message carries no point, and receivers do not read one. A
                        // receiver simply adds another 90° to its own angle, so both sides stay
                        // aligned only while every rotate is applied in turn.
                        this.SendScaleInfoToServer("rotate", new Point(), this.Scale, this.m_maximgsize);
                    }
                });

            }
            catch (Exception ex)
            {
                // The log text does not name the rotation, but any failure inside the Invoke or
                // the guard ends up here.
                InfoLog.write("强制界面相关在ui线程出现异常：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }
    }
}
