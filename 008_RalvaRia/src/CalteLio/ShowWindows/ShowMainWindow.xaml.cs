/*
 * Runs a full-screen WPF window that shows up to six ShowItem panes, either as a one, two, four or
 * six pane grid or with one pane enlarged to fill the screen. Callers load pictures or videos by
 * index through SetPicData, SetPicDataBig and SetVideo, which call SetShowItemSize to lay out the
 * grid and record the pane count in m_num. A TCP client passed in by TcpServerTool feeds
 * GetMegFromTCPClient, which parses framed JSON commands and applies strokes, laser pen,
 * spotlight, zoom, move, rotate, undo and clear to the pane indexed by m_bignum. Pen settings and
 * stroke points from the panes are framed the same way and sent on background threads.
 */
namespace RalvaRia.CalteLio.ShowWindows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Net.Sockets;
    using System.Windows.Media.Imaging;
    using System.ComponentModel;
    using Newtonsoft.Json.Linq;
    using RalvaRia.WindowsAPI;
    using RalvaRia.SyreMex.Windows;
    using RalvaRia.SyreMex.Tool.CommonTools;
    using RalvaRia.SyreMex.Data;
    using RalvaRia.ObteRix;
    using RalvaRia.CalteLio.Tools.NetTools;
using RalvaRia.CalteLio.Tools;
    using global::CalteLio.Tools.NetTools;
    using global::CalteLio.Tools.OtherTools;

    public partial class ShowMainWindow : Window
    {
        /// <summary>
        /// Raised by ShowItemScale with the pane index and whether it is being enlarged, before
        /// this window changes its own layout; ShowItemScaleForMain changes the layout without
        /// raising it.
        /// </summary>
        public delegate void ShowItemDegate(int no, bool scale);
        public event ShowItemDegate ShowItemEvent;

        /// <summary>
        /// Raised when the close button is clicked or the window is asked to close, just before
        /// ClearAndHideSelf empties and hides the window.
        /// </summary>
        public delegate void CloseSelfDegate();
        public event CloseSelfDegate CloseSelfEvent;

        /// <summary>
        /// Connection read by GetMegFromTCPClient; a newly passed-in client closes the one stored
        /// here and takes its place.
        /// </summary>
        private TcpClient m_tcpclient;
        public MouseEventTool m_staticmouseevent;
        /// <summary>
        /// Set by SetShowItemSize to 1, 2, 4 or 6, the grid the panes are laid out in, and reset to
        /// 0 by ClearAndHideSelf; ShowItemScaleForMain reads it to size a pane going back to the
        /// grid, and every pane receives it as m_mainnum.
        /// </summary>
        public int m_num = 0;//投屏Item的数量
        /// <summary>
        /// Assigned from outside this class and only reset to 0 here; it caps forward page turns at
        /// m_totalPicNum - 1 and is shown as the page total when a pane is enlarged.
        /// </summary>
        public int m_totalPicNum = 0;//图片文件的数量

        /// <summary>
        /// Index of the pane that remote commands, page turns and local medals act on; remote pane
        /// commands and local medals do nothing for values outside 0 to 5, since each of their
        /// switches or if-chains skips them.
        /// </summary>
        private int m_bignum = 0;//当前大的窗口序号
        /// <summary>
        /// One shared slot: ShowItemScaleForMain saves the enlarged pane's grid margin here and
        /// puts it back when a pane shrinks, so enlarging pane A must be followed by shrinking pane
        /// A before another pane is enlarged, or pane A's margin is lost.
        /// </summary>
        private Thickness m_smallthickness;//Item原来的缩略图参数
        /// <summary>
        /// True only after SetPicDataBig; while set, SmallShowItem closes the whole window instead
        /// of returning the enlarged pane to the grid.
        /// </summary>
        private bool m_bigshow = false;//是否有一个Item为大图，true表示有Item为大图
        /// <summary>
        /// Cleared when a remote doodle starts and set again on stop_doodle or ClearAndHideSelf;
        /// SendPenInfo copies it into the active pane with every forwarded point.
        /// </summary>
        private bool m_candraw = true;//是否可以在白板、文档、照片上进行书写
        /// <summary>
        /// Six panes created once with their indexes and reused for every session; ClearAndHideSelf
        /// empties them instead of replacing them, and methods pick one by index through switch
        /// statements over 0 to 5.
        /// </summary>
        private ShowItem m_showitem0 = new ShowItem(0), m_showitem1 = new ShowItem(1), m_showitem2 = new ShowItem(2),
            m_showitem3 = new ShowItem(3), m_showitem4 = new ShowItem(4), m_showitem5 = new ShowItem(5);
        /// <summary>
        /// Created on demand by newLaserPen when a doodle arrives in laser mode, and set to null on
        /// stop_doodle, stoplaserpen or a non-laser pen colour, so the next doodle builds a new
        /// one.
        /// </summary>
        public LaserPen m_laserPen;//激光笔
        /// <summary>
        /// Set on the UI thread by a pentype command whose colour equals
        /// Constant.DEFAULT_LASER_PEN_COLOR, and read by the receive loop to route doodle points to
        /// the laser pen instead of the pane.
        /// </summary>
        private bool m_bShowLaserPen = false;//是否显示激光笔
        /// <summary>
        /// Assigned from outside this class; the receive loop uses it only when TcpServerTool's
        /// m_type is BOARD_CONTROL, and checks it for null before moving or stretching it.
        /// </summary>
        public SpotlightWindow m_spotlightWindow;//聚光灯

        /// <summary>
        /// Setting this copies the value into every pane's m_canMouseDown; while false,
        /// SendPenInfoToServer drops outgoing strokes and ShowItemScale ignores pane clicks.
        /// </summary>
        public bool m_canClick
        {
            get { return _canClick; }
            set
            {
                _canClick = value;
                m_showitem0.m_canMouseDown = value;
                m_showitem1.m_canMouseDown = value;
                m_showitem2.m_canMouseDown = value;
                m_showitem3.m_canMouseDown = value;
                m_showitem4.m_canMouseDown = value;
                m_showitem5.m_canMouseDown = value;
            }
        }
        private bool _canClick = true;

        /// <summary>
        /// Gap in device-independent units between neighbouring panes; with 30, two columns on a
        /// 1920 wide screen are each 1920 * 0.5 - 15 = 945 wide.
        /// </summary>
        private double interval = 30;//每个分屏时的间隙

        /// <summary>
        /// Checked at the start of each pass of the receive loop; ClearAndHideSelf sets it false,
        /// which ends a running loop on its next pass.
        /// </summary>
        public bool m_whileFlag = true;//用来控制此窗口的消息接收

        /// <summary>
        /// The hover handlers compare Background against these exact brush instances, so a button
        /// counts as hovered or pressed only when its brush is one of these objects, not merely the
        /// same colour.
        /// </summary>
        private SolidColorBrush m_transparent = new SolidColorBrush(Colors.Transparent);//透明画刷
        private SolidColorBrush m_BtnDownBlue = new SolidColorBrush(Color.FromArgb(255, 1, 120, 224));//按下的蓝色画刷
        private SolidColorBrush m_BtnEnterBlue = new SolidColorBrush(Color.FromArgb(255, 126, 206, 244));//鼠标进入时蓝色画刷

        /// <summary>
        /// Sizes the window to the primary screen, adds six hidden panes, routes all their events
        /// to this window and starts the TCP server whose clients feed the receive loop.
        /// </summary>
        public ShowMainWindow()
        {
            InitializeComponent();

            //设置窗口大小为屏幕大小
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.Height = System.Windows.SystemParameters.PrimaryScreenHeight;

            // A missing or unreadable icon is ignored so the window still opens with the default
            // icon.
            try
            {
                this.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {
            }

            // Panes start hidden; SetShowItemSize makes them visible one index at a time as
            // content is assigned.
            m_showitem0.Visibility = Visibility.Hidden;
            m_showitem1.Visibility = Visibility.Hidden;
            m_showitem2.Visibility = Visibility.Hidden;
            m_showitem3.Visibility = Visibility.Hidden;
            m_showitem4.Visibility = Visibility.Hidden;
            m_showitem5.Visibility = Visibility.Hidden;

            // All six share m_maingrid; where each appears comes only from the Width, Height and
            // Margin set later by the layout methods.
            m_maingrid.Children.Add(m_showitem0);
            m_maingrid.Children.Add(m_showitem1);
            m_maingrid.Children.Add(m_showitem2);
            m_maingrid.Children.Add(m_showitem3);
            m_maingrid.Children.Add(m_showitem4);
            m_maingrid.Children.Add(m_showitem5);

            // Every pane reports clicks, pen settings, stroke points, page turns and close or
            // minimise requests to the same handlers, which act on the index the pane passes or on
            // m_bignum.
            m_showitem0.ShowItemEvent += new ShowItem.ShowItemDegate(ShowItemScale);
            m_showitem1.ShowItemEvent += new ShowItem.ShowItemDegate(ShowItemScale);
            m_showitem2.ShowItemEvent += new ShowItem.ShowItemDegate(ShowItemScale);
            m_showitem3.ShowItemEvent += new ShowItem.ShowItemDegate(ShowItemScale);
            m_showitem4.ShowItemEvent += new ShowItem.ShowItemDegate(ShowItemScale);
            m_showitem5.ShowItemEvent += new ShowItem.ShowItemDegate(ShowItemScale);

            m_showitem0.SendPenInfoEvent += new ShowItem.SendPenInfo(this.SendPenInfoToServer);
            m_showitem1.SendPenInfoEvent += new ShowItem.SendPenInfo(this.SendPenInfoToServer);
            m_showitem2.SendPenInfoEvent += new ShowItem.SendPenInfo(this.SendPenInfoToServer);
            m_showitem3.SendPenInfoEvent += new ShowItem.SendPenInfo(this.SendPenInfoToServer);
            m_showitem4.SendPenInfoEvent += new ShowItem.SendPenInfo(this.SendPenInfoToServer);
            m_showitem5.SendPenInfoEvent += new ShowItem.SendPenInfo(this.SendPenInfoToServer);

            m_showitem0.SendPenTypeEvent += new ShowItem.SendPenType(this.SendPenTypeToServer);
            m_showitem1.SendPenTypeEvent += new ShowItem.SendPenType(this.SendPenTypeToServer);
            m_showitem2.SendPenTypeEvent += new ShowItem.SendPenType(this.SendPenTypeToServer);
            m_showitem3.SendPenTypeEvent += new ShowItem.SendPenType(this.SendPenTypeToServer);
            m_showitem4.SendPenTypeEvent += new ShowItem.SendPenType(this.SendPenTypeToServer);
            m_showitem5.SendPenTypeEvent += new ShowItem.SendPenType(this.SendPenTypeToServer);

            m_showitem0.TurnPageEvent += new ShowItem.TurnPage(this.TurnToPageEvent);
            m_showitem1.TurnPageEvent += new ShowItem.TurnPage(this.TurnToPageEvent);
            m_showitem2.TurnPageEvent += new ShowItem.TurnPage(this.TurnToPageEvent);
            m_showitem3.TurnPageEvent += new ShowItem.TurnPage(this.TurnToPageEvent);
            m_showitem4.TurnPageEvent += new ShowItem.TurnPage(this.TurnToPageEvent);
            m_showitem5.TurnPageEvent += new ShowItem.TurnPage(this.TurnToPageEvent);

            m_showitem0.CloseAndMinEvent += new ShowItem.CloseAndMin(this.CloseAndMinEvent);
            m_showitem1.CloseAndMinEvent += new ShowItem.CloseAndMin(this.CloseAndMinEvent);
            m_showitem2.CloseAndMinEvent += new ShowItem.CloseAndMin(this.CloseAndMinEvent);
            m_showitem3.CloseAndMinEvent += new ShowItem.CloseAndMin(this.CloseAndMinEvent);
            m_showitem4.CloseAndMinEvent += new ShowItem.CloseAndMin(this.CloseAndMinEvent);
            m_showitem5.CloseAndMinEvent += new ShowItem.CloseAndMin(this.CloseAndMinEvent);

            // Starts the shared TCP server and subscribes GetMegFromTCPClient, which receives the
            // TcpClient carried by that event.
            TcpServerTool.m_tcpservertool.StartTcpServer();
            TcpServerTool.m_tcpservertool.SendDataToShowWindowEvent += new TcpServerTool.SendDataToShowWindow(this.GetMegFromTCPClient);
            m_staticmouseevent = new MouseEventTool();
        }

        //mini输出窗口
        public void MiniMizeDelegate()
        {
            // Hands minimising over to the ManageWindows main window with the BOOTH type; nothing
            // happens if the manager or its main window is null.
            if ((ManageWindows.m_staticmanagewindows != null) && (ManageWindows.m_staticmanagewindows.m_mainwindow != null))
            {
                ManageWindows.m_staticmanagewindows.m_mainwindow.MiniMizeDelegate(this, MiniMizeWindowType.BOOTH);
            }
        }

        /// <summary>
        /// 发送书写设置，包括颜色和透明度
        /// </summary>
        private void SendPenTypeToServer(String type, String penColor, String penAlpha)
        {
            // Frames the pen colour and alpha as {control: type, parameter: {color, alpha}} and
            // sends it without waiting; errors raised while building the frame or starting the
            // thread are logged and not rethrown.
            try
            {
                JObject data = new JObject();
                data["color"] = penColor;
                data["alpha"] = penAlpha;

                JArray dataarr = new JArray();
                dataarr.Add(data);

                JObject valueJson = new JObject { { "control", type }, { "parameter", data } };
                string context = valueJson.ToString();
                // The length field is the decimal character count of the JSON text, written as
                // UTF-8 digits; a 123-character payload gives the three bytes '1', '2', '3'.
                string sendcount = context.Length.ToString();

                byte[] TCHeader = System.Text.Encoding.UTF8.GetBytes(sendcount);

                // Frame layout: byte 0 is message code 4, byte 1 the number of length digits, then
                // those digits, then the JSON; for 123 characters of JSON that is 4, 3, '1', '2',
                // '3' and the JSON bytes.
                byte[] sendHeader = new byte[2];
                sendHeader[0] = (byte)4;//消息码
                sendHeader[1] = (byte)TCHeader.Length;//消息头长度

                List<byte> SendMegList = new List<byte>();
                SendMegList.AddRange(sendHeader);
                SendMegList.AddRange(TCHeader);
                SendMegList.AddRange(System.Text.Encoding.UTF8.GetBytes(context));
                // Sent on a new background thread so the caller does not block on the socket; each
                // frame gets its own thread, and nothing here orders one frame after another.
                Thread thre = new Thread(new ParameterizedThreadStart(this.SendMessage));
                thre.IsBackground = true;
                thre.Start(SendMegList.ToArray());
            }
            catch (Exception exception)
            {
                DSUtil.InfoLog.write("出错原因：" + exception.Message + exception.StackTrace, true);
            }
        }

        /// <summary>
        /// 发送书写轨迹信息
        /// </summary>
        private void SendPenInfoToServer(String type, Point pt, double scale, Size picSize)
        {
            try
            {
                // Strokes are dropped while clicks are disabled, before any JSON is built.
                if (!m_canClick) return;

                // Unlike the pen type message, this payload is flat: control, pointx and pointy as
                // strings, count carrying the scale as a string, and the picture width and height
                // as numbers.
                JObject data = new JObject();
                data["control"] = type;
                data["pointx"] = pt.X.ToString();
                data["pointy"] = pt.Y.ToString();
                data["count"] = scale.ToString();
                data["width"] = picSize.Width;
                data["height"] = picSize.Height;

                // Framed exactly like SendPenTypeToServer: code 4, digit count, decimal character
                // count, then the JSON.
                string context = data.ToString();
                string sendcount = context.Length.ToString();

                byte[] TCHeader = System.Text.Encoding.UTF8.GetBytes(sendcount);

                byte[] sendHeader = new byte[2];
                sendHeader[0] = (byte)4;//消息码
                sendHeader[1] = (byte)TCHeader.Length;//消息头长度

                List<byte> SendMegList = new List<byte>();
                SendMegList.AddRange(sendHeader);
                SendMegList.AddRange(TCHeader);
                SendMegList.AddRange(System.Text.Encoding.UTF8.GetBytes(context));
                Thread thre = new Thread(new ParameterizedThreadStart(this.SendMessage));
                thre.IsBackground = true;
                thre.Start(SendMegList.ToArray());
            }
            catch (Exception exception)
            {
                DSUtil.InfoLog.write("出错原因:" + exception.Message + exception.StackTrace, true);
            }
        }

        /// <summary>
        /// 消息发送函数
        /// </summary>
        private void SendMessage(object data)
        {
            // Runs on the thread started by the two senders; the byte array arrives as object and
            // is passed on unchanged to TcpServerTool.
            TcpServerTool.m_tcpservertool.SendMessage(data);
        }

        /// <summary>
        /// 从TCP客户端接收消息
        /// </summary>
        public void GetMegFromTCPClient(object data)
        {
            try
            {
                // A new connection closes and forgets the previous one before reading from the new
                // client.
                if (m_tcpclient != null)
                {
                    m_tcpclient.Close();
                    m_tcpclient = null;
                }
                TcpClient client = (TcpClient)data;
                m_tcpclient = client;
                NetworkStream ns = client.GetStream();

                // Receive state machine: num 0 means the next two bytes are the message code
                // (source) and digit count (num); then datanumber 0 means the next num bytes are
                // the decimal payload length; otherwise the payload is awaited. Example: bytes 8,
                // 2, '5', '7' followed by 57 bytes of JSON form one command.
                byte source = 0;
                byte num = 0;
                Int32 datanumber = 0;

                byte[] s = new byte[1];
                byte[] n = new byte[1];

                DSUtil.InfoLog.write("ShowmainWindow 消息接收循环标识符：" + m_whileFlag, true);
                // Each pass handles at most one step of a frame and re-checks m_whileFlag; a step
                // that needs more bytes than Available leaves the state as it is and waits for a
                // later pass.
                while (m_whileFlag)
                {
                    try
                    {
                        // Work happens only when bytes are waiting; with nothing waiting, the else
                        // branch below checks whether the peer has closed.
                        if (m_tcpclient.Available > 0)
                        {
                            if (num == 0)
                            {
                                Console.WriteLine("接收结束符");
                                // A read of 0 bytes leaves the state unchanged; otherwise the
                                // second prefix byte is read at once, and NetworkStream.Read
                                // blocks until it arrives.
                                if (ns.Read(s, 0, s.Length) != 0)
                                {
                                    ns.Read(n, 0, n.Length);
                                    source = s[0];
                                    num = n[0];

                                    Console.WriteLine("发送设备消息为：" + source);
                                    Console.WriteLine("长度长度为：" + num);
                                    // Code 9 is a disconnect request: the stream and client are
                                    // closed and the handler returns, ending the loop for this
                                    // connection.
                                    if (source == 9)
                                    {
                                        Console.WriteLine("收到断开连接信号");
                                        ns.Close();
                                        m_tcpclient.Close();
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                if (num != 0)
                                {
                                    // The length digits are read only once all num of them are
                                    // buffered, so Int32.Parse sees the whole number; num 2 with
                                    // bytes '5', '7' gives datanumber 57, while non-numeric text
                                    // throws and reaches the catch below, which closes the
                                    // connection.
                                    if (datanumber == 0)
                                    {
                                        if (num <= m_tcpclient.Available)
                                        {
                                            byte[] n1 = new byte[(Int32)num];
                                            Int32 l1 = ns.Read(n1, 0, n1.Length);
                                            datanumber = Int32.Parse(Encoding.UTF8.GetString(n1, 0, l1));

                                            Console.WriteLine("接收数字长度：" + datanumber);
                                        }
                                    }
                                    else
                                    {
                                        // The payload is read only when all datanumber bytes are
                                        // buffered, so a single Read is expected to return the
                                        // whole command.
                                        if (datanumber <= m_tcpclient.Available)
                                        {
                                            Console.WriteLine("开始接收数据");
                                            byte[] data2 = new byte[datanumber];
                                            int len = ns.Read(data2, 0, data2.Length);

                                            // Only code 8 payloads are parsed as JSON commands; a
                                            // payload with any other code is read and discarded,
                                            // and the state resets either way.
                                            if (source == 8)
                                            {
                                                String receive_msg = System.Text.Encoding.UTF8.GetString(data2, 0, len);
                                                Console.WriteLine("接收数据：" + receive_msg);

                                                // Each command is named by the top-level control
                                                // field; its arguments sit under value, parameter or
                                                // count depending on the command.
                                                String control = JObject.Parse(receive_msg)["control"].ToString();

                                                if (control.Equals("doodle"))
                                                {
                                                    // Remote drawing starts: m_candraw goes false and
                                                    // SendPenInfo pushes it into the active pane until
                                                    // stop_doodle sets it true again.
                                                    m_candraw = false;
                                                    JToken value = JObject.Parse(receive_msg)["value"];
                                                    String valuepointx = value.SelectToken("pointx").ToString();
                                                    String valuepointy = value.SelectToken("pointy").ToString();

                                                    // Laser mode or a DISPLAY_SCREEN server type sends
                                                    // the point to the laser pen, creating or reshowing
                                                    // its window first; BOARD_CONTROL only leaves laser
                                                    // mode; any other type becomes a pen-down on the
                                                    // active pane.
                                                    if (m_bShowLaserPen || TcpServerTool.m_tcpservertool.m_type == Constant.DISPLAY_SCREEN)//如果是显示，直接激光笔
                                                    {
                                                        newLaserPen();
                                                        m_laserPen.SetPoint("down", new System.Windows.Point(double.Parse(valuepointx), double.Parse(valuepointy)));
                                                    }
                                                    else if (TcpServerTool.m_tcpservertool.m_type == Constant.BOARD_CONTROL)//白板中控
                                                    {
                                                        m_bShowLaserPen = false;
                                                    }
                                                    else
                                                    {
                                                        SendPenInfo("down", new System.Windows.Point(double.Parse(valuepointx), double.Parse(valuepointy)));
                                                    }
                                                }
                                                else if (control.Equals("doodling"))
                                                {
                                                    // Same three-way routing as doodle, but nothing is
                                                    // created: move points reach the laser pen only if
                                                    // one exists, and under BOARD_CONTROL they move the
                                                    // spotlight window when one is set.
                                                    JToken value = JObject.Parse(receive_msg)["value"];
                                                    String valuepointx = value.SelectToken("pointx").ToString();
                                                    String valuepointy = value.SelectToken("pointy").ToString();

                                                    if (m_bShowLaserPen || TcpServerTool.m_tcpservertool.m_type == Constant.DISPLAY_SCREEN)//如果是显示，直接激光笔
                                                    {
                                                        if (m_laserPen != null)
                                                        {
                                                            m_laserPen.SetPoint("move", new System.Windows.Point(double.Parse(valuepointx), double.Parse(valuepointy)));
                                                        }
                                                    }
                                                    else if (TcpServerTool.m_tcpservertool.m_type == Constant.BOARD_CONTROL)//白板中控
                                                    {
                                                        if (m_spotlightWindow != null)
                                                        {
                                                            m_spotlightWindow.Caltelio_Move(double.Parse(valuepointx), double.Parse(valuepointy));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SendPenInfo("move", new System.Windows.Point(double.Parse(valuepointx), double.Parse(valuepointy)));
                                                    }
                                                }
                                                else if (control.Equals("stop_doodle"))
                                                {
                                                    // Pen-up restores drawing permission before routing,
                                                    // so SendPenInfo pushes true into the active pane
                                                    // together with the up point.
                                                    m_candraw = true;
                                                    JToken value = JObject.Parse(receive_msg)["value"];
                                                    String valuepointx = value.SelectToken("pointx").ToString();
                                                    String valuepointy = value.SelectToken("pointy").ToString();

                                                    if (m_bShowLaserPen || TcpServerTool.m_tcpservertool.m_type == Constant.DISPLAY_SCREEN)//如果是显示，直接激光笔
                                                    {
                                                        if (m_laserPen != null)
                                                        {
                                                            m_laserPen.SetPoint("up", new System.Windows.Point(double.Parse(valuepointx), double.Parse(valuepointy)));
                                                        }
                                                        // The laser pen reference is dropped after every
                                                        // stroke, so the next doodle goes through
                                                        // newLaserPen again and builds a new window.
                                                        m_laserPen = null;
                                                        System.GC.Collect();
                                                    }
                                                    else if (TcpServerTool.m_tcpservertool.m_type == Constant.BOARD_CONTROL)//白板中控
                                                    {
                                                    }
                                                    else
                                                    {
                                                        SendPenInfo("up", new System.Windows.Point(double.Parse(valuepointx), double.Parse(valuepointy)));
                                                    }
                                                }
                                                else if (control.Equals("ispatiostretching"))
                                                {
                                                    // Stretching reads count from the top level of the
                                                    // message, not from value, and acts only under
                                                    // BOARD_CONTROL with a spotlight window set; other
                                                    // server types ignore it.
                                                    String valuescale = JObject.Parse(receive_msg)["count"].ToString();
                                                    if (TcpServerTool.m_tcpservertool.m_type == Constant.BOARD_CONTROL)//白板中控
                                                    {
                                                        if (m_spotlightWindow != null)
                                                        {
                                                            m_spotlightWindow.Caltelio_Stretching(double.Parse(valuescale));
                                                        }
                                                    }
                                                }
                                                else if (control.Equals("pentype"))
                                                {
                                                    String packet = receive_msg;
                                                    // The whole pentype handling runs on the UI thread,
                                                    // and Dispatcher.Invoke blocks this loop until it
                                                    // finishes, so the next frame is not read before the
                                                    // colour and laser flag are updated.
                                                    this.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        String color;

                                                        JToken value = JObject.Parse(packet)["parameter"];
                                                        color = value.SelectToken("color").ToString();
                                                        // The laser colour switches routing to the laser
                                                        // pen; any other colour leaves laser mode and drops
                                                        // an existing laser pen. Either way the colour is
                                                        // still applied to the active pane below.
                                                        if (color == Constant.DEFAULT_LASER_PEN_COLOR)//激光笔
                                                        {
                                                            m_bShowLaserPen = true;
                                                        }
                                                        else
                                                        {
                                                            m_bShowLaserPen = false;
                                                            if (m_laserPen != null)
                                                            {
                                                                m_laserPen = null;
                                                                System.GC.Collect();
                                                            }
                                                        }

                                                        // Only the pane at m_bignum gets the colour; the
                                                        // other panes keep theirs until ClearAndHideSelf
                                                        // resets all six to the default.
                                                        switch (m_bignum)
                                                        {
                                                            case 0:
                                                                m_showitem0.SetPenColor(color);
                                                                break;
                                                            case 1:
                                                                m_showitem1.SetPenColor(color);
                                                                break;
                                                            case 2:
                                                                m_showitem2.SetPenColor(color);
                                                                break;
                                                            case 3:
                                                                m_showitem3.SetPenColor(color);
                                                                break;
                                                            case 4:
                                                                m_showitem4.SetPenColor(color);
                                                                break;
                                                            case 5:
                                                                m_showitem5.SetPenColor(color);
                                                                break;
                                                            default:

                                                                break;
                                                        }
                                                    }));

                                                }
                                                else if (control.Equals("stoplaserpen"))
                                                {
                                                    // Ignored unless laser mode is on; otherwise it
                                                    // leaves laser mode and drops the laser pen without
                                                    // sending it an up point.
                                                    if (m_bShowLaserPen)
                                                    {
                                                        m_bShowLaserPen = false;
                                                        m_laserPen = null;
                                                        System.GC.Collect();
                                                    }
                                                }
                                                else if (control.Equals("undo"))
                                                {
                                                    // undo, clearstroke and rotateimage take no
                                                    // arguments and each runs on the UI thread against
                                                    // the pane at m_bignum only.
                                                    this.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        if (m_bignum == 0)
                                                        {
                                                            m_showitem0.Undo();
                                                        }
                                                        else if (m_bignum == 1)
                                                        {
                                                            m_showitem1.Undo();
                                                        }
                                                        else if (m_bignum == 2)
                                                        {
                                                            m_showitem2.Undo();
                                                        }
                                                        else if (m_bignum == 3)
                                                        {
                                                            m_showitem3.Undo();
                                                        }
                                                        else if (m_bignum == 4)
                                                        {
                                                            m_showitem4.Undo();
                                                        }
                                                        else if (m_bignum == 5)
                                                        {
                                                            m_showitem5.Undo();
                                                        }
                                                    }));
                                                }
                                                else if (control.Equals("clearstroke"))
                                                {
                                                    this.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        if (m_bignum == 0)
                                                        {
                                                            m_showitem0.ClearAllStrokes();
                                                        }
                                                        else if (m_bignum == 1)
                                                        {
                                                            m_showitem1.ClearAllStrokes();
                                                        }
                                                        else if (m_bignum == 2)
                                                        {
                                                            m_showitem2.ClearAllStrokes();
                                                        }
                                                        else if (m_bignum == 3)
                                                        {
                                                            m_showitem3.ClearAllStrokes();
                                                        }
                                                        else if (m_bignum == 4)
                                                        {
                                                            m_showitem4.ClearAllStrokes();
                                                        }
                                                        else if (m_bignum == 5)
                                                        {
                                                            m_showitem5.ClearAllStrokes();
                                                        }
                                                    }));
                                                }
                                                else if (control.Equals("rotateimage"))
                                                {
                                                    this.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        if (m_bignum == 0)
                                                        {
                                                            m_showitem0.RotatePicture();
                                                        }
                                                        else if (m_bignum == 1)
                                                        {
                                                            m_showitem1.RotatePicture();
                                                        }
                                                        else if (m_bignum == 2)
                                                        {
                                                            m_showitem2.RotatePicture();
                                                        }
                                                        else if (m_bignum == 3)
                                                        {
                                                            m_showitem3.RotatePicture();
                                                        }
                                                        else if (m_bignum == 4)
                                                        {
                                                            m_showitem4.RotatePicture();
                                                        }
                                                        else if (m_bignum == 5)
                                                        {
                                                            m_showitem5.RotatePicture();
                                                        }
                                                    }));
                                                }
                                                else if (control.Equals("scale"))
                                                {
                                                    String packet = receive_msg;

                                                    this.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        // count is the zoom factor and value.centerpointx /
                                                        // centerpointy the point to zoom about; all three
                                                        // are parsed with double.Parse before reaching
                                                        // SetScale.
                                                        String s_s = JObject.Parse(packet)["count"].ToString();

                                                        JToken value1 = JObject.Parse(packet)["value"];
                                                        String direction_x = value1.SelectToken("centerpointx").ToString();
                                                        String direction_y = value1.SelectToken("centerpointy").ToString();

                                                        if (m_bignum == 0)
                                                        {
                                                            m_showitem0.SetScale(double.Parse(s_s), double.Parse(direction_x), double.Parse(direction_y));
                                                        }
                                                        else if (m_bignum == 1)
                                                        {
                                                            m_showitem1.SetScale(double.Parse(s_s), double.Parse(direction_x), double.Parse(direction_y));
                                                        }
                                                        else if (m_bignum == 2)
                                                        {
                                                            m_showitem2.SetScale(double.Parse(s_s), double.Parse(direction_x), double.Parse(direction_y));
                                                        }
                                                        else if (m_bignum == 3)
                                                        {
                                                            m_showitem3.SetScale(double.Parse(s_s), double.Parse(direction_x), double.Parse(direction_y));
                                                        }
                                                        else if (m_bignum == 4)
                                                        {
                                                            m_showitem4.SetScale(double.Parse(s_s), double.Parse(direction_x), double.Parse(direction_y));
                                                        }
                                                        else if (m_bignum == 5)
                                                        {
                                                            m_showitem5.SetScale(double.Parse(s_s), double.Parse(direction_x), double.Parse(direction_y));
                                                        }
                                                    }));
                                                }
                                                else if (control.Equals("picturemove"))
                                                {
                                                    this.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        JToken value = JObject.Parse(receive_msg)["value"];
                                                        String x = (value.SelectToken("pointx")).ToString();
                                                        String y = (value.SelectToken("pointy")).ToString();

                                                        // Offsets are negated before use: pointx 12 and
                                                        // pointy -5 become PictureMove(-12, 5).
                                                        double dx = -double.Parse(x);
                                                        double dy = -double.Parse(y);

                                                        if (m_bignum == 0)
                                                        {
                                                            m_showitem0.PictureMove(dx, dy);
                                                        }
                                                        else if (m_bignum == 1)
                                                        {
                                                            m_showitem1.PictureMove(dx, dy);
                                                        }
                                                        else if (m_bignum == 2)
                                                        {
                                                            m_showitem2.PictureMove(dx, dy);
                                                        }
                                                        else if (m_bignum == 3)
                                                        {
                                                            m_showitem3.PictureMove(dx, dy);
                                                        }
                                                        else if (m_bignum == 4)
                                                        {
                                                            m_showitem4.PictureMove(dx, dy);
                                                        }
                                                        else if (m_bignum == 5)
                                                        {
                                                            m_showitem5.PictureMove(dx, dy);
                                                        }
                                                    }));
                                                }
                                            }
                                            // The frame is finished whatever its code: all three
                                            // counters return to 0 so the next pass reads a new
                                            // two-byte prefix.
                                            Console.WriteLine("接收结束！");
                                            source = 0;
                                            num = 0;
                                            datanumber = 0;
                                        }
                                    }

                                }
                            }
                        }
                        else if (client.Client.Poll(0, SelectMode.SelectRead) && client.Available == 0)
                        {
                            // With no bytes waiting, Poll reporting the socket readable means the
                            // peer has closed, so the stream and client are closed and the handler
                            // returns.
                            Console.WriteLine("连接已断开");
                            ns.Close();
                            client.Close();
                            return;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any error in a pass, including malformed JSON, a missing field or an
                        // unparsable number, is logged and closes this connection, ending the
                        // loop.
                        ns.Close();
                        client.Close();
                        DSUtil.InfoLog.write("出错原因：" + exception.Message + exception.StackTrace, true);
                        break;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 发送书写轨迹坐标
        /// </summary>
        private void SendPenInfo(String control, System.Windows.Point pt)
        {
            // Marshals to the UI thread and blocks the receive loop until the active pane has
            // taken the point; an exception inside the pane is logged here and does not reach the
            // loop.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    switch (m_bignum)
                    {
                        case 0:
                            m_showitem0.SetPenInfo(control, pt);
                            // The pane's m_candraw is refreshed after each point so it follows the
                            // doodle and stop_doodle state held by this window.
                            m_showitem0.m_candraw = m_candraw;
                            break;
                        case 1:
                            m_showitem1.SetPenInfo(control, pt);
                            m_showitem1.m_candraw = m_candraw;
                            break;
                        case 2:
                            m_showitem2.SetPenInfo(control, pt);
                            m_showitem2.m_candraw = m_candraw;
                            break;
                        case 3:
                            m_showitem3.SetPenInfo(control, pt);
                            m_showitem3.m_candraw = m_candraw;
                            break;
                        case 4:
                            m_showitem4.SetPenInfo(control, pt);
                            m_showitem4.m_candraw = m_candraw;
                            break;
                        case 5:
                            m_showitem5.SetPenInfo(control, pt);
                            m_showitem5.m_candraw = m_candraw;
                            break;
                        default:

                            break;
                    }
                }
                catch (Exception ex)
                {
                    DSUtil.InfoLog.write("出错原因：" + ex.Message + ex.StackTrace, true);
                }
            }));
        }

        /// <summary>
        /// 设置视频
        /// </summary>
        public void SetVideo(int no, String url)
        {
            try
            {
                // Lays out the grid for index no first, then loads the video into that pane.
                SetShowItemSize(no);

                // Every pane from 0 up to no is marked not enlarged, matching the multi-pane
                // layout just set; an index outside 0 to 5 only gets the layout step, which
                // ignores it apart from resending m_num.
                switch (no)
                {
                    case 0:
                        m_showitem0.SetVideo(url);
                        m_showitem0.BigState = false;
                        break;
                    case 1:
                        m_showitem1.SetVideo(url);
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        break;
                    case 2:
                        m_showitem2.SetVideo(url);
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        break;
                    case 3:
                        m_showitem3.SetVideo(url);
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        m_showitem3.BigState = false;
                        break;
                    case 4:
                        m_showitem4.SetVideo(url);
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        m_showitem3.BigState = false;
                        m_showitem4.BigState = false;
                        break;
                    case 5:
                        m_showitem5.SetVideo(url);
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        m_showitem3.BigState = false;
                        m_showitem4.BigState = false;
                        m_showitem5.BigState = false;
                        break;
                    default:

                        break;
                }
            }
            catch (Exception exception)
            {
                DSUtil.InfoLog.write("出错原因:" + exception.Message + exception.StackTrace, true);
            }
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        public void PlayVideo(int no)
        {
            try
            {
                // Plays the video of pane no; indexes outside 0 to 5 are ignored, and errors
                // thrown by a pane are logged.
                switch (no)
                {
                    case 0:
                        m_showitem0.PlayVideo();
                        break;
                    case 1:
                        m_showitem1.PlayVideo();
                        break;
                    case 2:
                        m_showitem2.PlayVideo();
                        break;
                    case 3:
                        m_showitem3.PlayVideo();
                        break;
                    case 4:
                        m_showitem4.PlayVideo();
                        break;
                    case 5:
                        m_showitem5.PlayVideo();
                        break;
                    default:

                        break;
                }
            }
            catch (Exception exception)
            {
                DSUtil.InfoLog.write("出错原因：" + exception.Message + exception.StackTrace, true);
            }
        }


        #region 功能函数
        /// <summary>
        /// 控制中的切图标签
        /// </summary>
        public void SmallShowItem()
        {
            // When the window was opened with a single enlarged picture, going small closes the
            // whole session; otherwise the current pane goes back to its grid slot.
            if (m_bigshow)
            {
                ClearAndHideSelf();
            }
            else
            {
                ShowItemScaleForMain(m_bignum, false);
            }
        }

        //不往控制发消息的切图，用于通过控制来切图，原因在控制的代码中
        public void ShowItemScaleForMain(int no, bool scale)
        {
            try
            {
                // scale true enlarges pane no to full screen and makes it the target of remote
                // commands; false puts pane no back into the grid size given by m_num.
                if (scale)
                {
                    // m_bignum is updated before the switch, so the page shown below is no + 1.
                    m_bignum = no;
                    m_BtnGroup.Visibility = Visibility.Hidden;
                    switch (no)
                    {
                        case 0:
                            m_showitem1.Visibility = Visibility.Hidden;
                            m_showitem2.Visibility = Visibility.Hidden;
                            m_showitem3.Visibility = Visibility.Hidden;
                            m_showitem4.Visibility = Visibility.Hidden;
                            m_showitem5.Visibility = Visibility.Hidden;

                            m_showitem0.Width = System.Windows.SystemParameters.PrimaryScreenWidth; ;
                            m_showitem0.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
                            // The grid margin is saved before it is changed, for the shrink branch
                            // to put back; only left and top are zeroed, so right and bottom keep
                            // their grid values.
                            m_smallthickness = m_showitem0.Margin;
                            {
                                Thickness tem = new Thickness();
                                tem = m_showitem0.Margin;
                                tem.Left = 0;
                                tem.Top = 0;
                                m_showitem0.Margin = tem;
                            }
                            m_showitem0.BigState = true;
                            // Shows the page as no + 1 of m_totalPicNum; for pane 2 with 5
                            // pictures that is 3 of 5.
                            m_showitem0.SetPageIndex(m_bignum + 1, m_totalPicNum);//设置页码
                            break;
                        // Cases 1 to 5 repeat case 0 for their own pane, hiding the other five.
                        case 1:
                            m_showitem0.Visibility = Visibility.Hidden;
                            m_showitem2.Visibility = Visibility.Hidden;
                            m_showitem3.Visibility = Visibility.Hidden;
                            m_showitem4.Visibility = Visibility.Hidden;
                            m_showitem5.Visibility = Visibility.Hidden;

                            m_showitem1.Width = System.Windows.SystemParameters.PrimaryScreenWidth; ;
                            m_showitem1.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
                            m_smallthickness = m_showitem1.Margin;
                            {
                                Thickness tem = new Thickness();
                                tem = m_showitem1.Margin;
                                tem.Left = 0;
                                tem.Top = 0;
                                m_showitem1.Margin = tem;
                            }
                            m_showitem1.BigState = true;
                            m_showitem1.SetPageIndex(m_bignum + 1, m_totalPicNum);//设置页码
                            break;
                        case 2:
                            m_showitem0.Visibility = Visibility.Hidden;
                            m_showitem1.Visibility = Visibility.Hidden;
                            m_showitem3.Visibility = Visibility.Hidden;
                            m_showitem4.Visibility = Visibility.Hidden;
                            m_showitem5.Visibility = Visibility.Hidden;

                            m_showitem2.Width = System.Windows.SystemParameters.PrimaryScreenWidth; ;
                            m_showitem2.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
                            m_smallthickness = m_showitem2.Margin;
                            {
                                Thickness tem = new Thickness();
                                tem = m_showitem2.Margin;
                                tem.Left = 0;
                                tem.Top = 0;
                                m_showitem2.Margin = tem;
                            }
                            m_showitem2.BigState = true;
                            m_showitem2.SetPageIndex(m_bignum + 1, m_totalPicNum);//设置页码
                            break;
                        case 3:
                            m_showitem0.Visibility = Visibility.Hidden;
                            m_showitem1.Visibility = Visibility.Hidden;
                            m_showitem2.Visibility = Visibility.Hidden;
                            m_showitem4.Visibility = Visibility.Hidden;
                            m_showitem5.Visibility = Visibility.Hidden;

                            m_showitem3.Width = System.Windows.SystemParameters.PrimaryScreenWidth; ;
                            m_showitem3.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
                            m_smallthickness = m_showitem3.Margin;
                            {
                                Thickness tem = new Thickness();
                                tem = m_showitem3.Margin;
                                tem.Left = 0;
                                tem.Top = 0;
                                m_showitem3.Margin = tem;
                            }
                            m_showitem3.BigState = true;
                            m_showitem3.SetPageIndex(m_bignum + 1, m_totalPicNum);//设置页码
                            break;
                        case 4:
                            m_showitem0.Visibility = Visibility.Hidden;
                            m_showitem1.Visibility = Visibility.Hidden;
                            m_showitem2.Visibility = Visibility.Hidden;
                            m_showitem3.Visibility = Visibility.Hidden;
                            m_showitem5.Visibility = Visibility.Hidden;

                            m_showitem4.Width = System.Windows.SystemParameters.PrimaryScreenWidth; ;
                            m_showitem4.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
                            m_smallthickness = m_showitem4.Margin;
                            {
                                Thickness tem = new Thickness();
                                tem = m_showitem4.Margin;
                                tem.Left = 0;
                                tem.Top = 0;
                                m_showitem4.Margin = tem;
                            }
                            m_showitem4.BigState = true;
                            m_showitem4.SetPageIndex(m_bignum + 1, m_totalPicNum);//设置页码
                            break;
                        case 5:
                            m_showitem0.Visibility = Visibility.Hidden;
                            m_showitem1.Visibility = Visibility.Hidden;
                            m_showitem2.Visibility = Visibility.Hidden;
                            m_showitem3.Visibility = Visibility.Hidden;
                            m_showitem4.Visibility = Visibility.Hidden;

                            m_showitem5.Width = System.Windows.SystemParameters.PrimaryScreenWidth; ;
                            m_showitem5.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
                            m_smallthickness = m_showitem5.Margin;
                            {
                                Thickness tem = new Thickness();
                                tem = m_showitem5.Margin;
                                tem.Left = 0;
                                tem.Top = 0;
                                m_showitem5.Margin = tem;
                            }
                            m_showitem5.BigState = true;
                            m_showitem5.SetPageIndex(m_bignum + 1, m_totalPicNum);//设置页码
                            break;
                        default:
                            // An index outside 0 to 5 still changes m_bignum and hides the
                            // buttons, but resizes nothing.
                            break;
                    }
                }
                else
                {
                    // Shrinking shows the button group again and takes the pane size from m_num,
                    // the layout last set by SetShowItemSize.
                    double width;
                    double height = System.Windows.SystemParameters.PrimaryScreenHeight * 0.5;
                    m_BtnGroup.Visibility = Visibility.Visible;
                    // Four panes form a 2 by 2 grid, each half the screen less half the gap: 945
                    // by 525 on a 1920 by 1080 screen.
                    if (m_num == 4)
                    {
                        m_showitem0.Visibility = Visibility.Visible;
                        m_showitem1.Visibility = Visibility.Visible;
                        m_showitem2.Visibility = Visibility.Visible;
                        m_showitem3.Visibility = Visibility.Visible;
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        m_showitem3.BigState = false;
                        width = System.Windows.SystemParameters.PrimaryScreenWidth * 0.5 - interval * 0.5;
                        height = System.Windows.SystemParameters.PrimaryScreenHeight * 0.5 - interval * 0.5;
                    }
                    else if (m_num == 1)
                    {
                        // One pane fills the screen, so shrinking it changes only its margin and
                        // the button group.
                        m_showitem0.Visibility = Visibility.Visible;

                        m_showitem0.BigState = false;
                        width = System.Windows.SystemParameters.PrimaryScreenWidth;
                        height = System.Windows.SystemParameters.PrimaryScreenHeight;
                    }
                    else if (m_num == 2)
                    {
                        // Two panes side by side at full height: 945 by 1080 on a 1920 by 1080
                        // screen.
                        m_showitem0.Visibility = Visibility.Visible;
                        m_showitem1.Visibility = Visibility.Visible;

                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        width = System.Windows.SystemParameters.PrimaryScreenWidth * 0.5 - interval * 0.5;
                        height = System.Windows.SystemParameters.PrimaryScreenHeight;
                    }
                    else
                    {
                        // Any other count, 6 as well as 0, shows all six panes in a 3 by 2 grid:
                        // (1920 - 60) / 3 = 620 wide and 525 high on a 1920 by 1080 screen.
                        m_showitem0.Visibility = Visibility.Visible;
                        m_showitem1.Visibility = Visibility.Visible;
                        m_showitem2.Visibility = Visibility.Visible;
                        m_showitem3.Visibility = Visibility.Visible;
                        m_showitem4.Visibility = Visibility.Visible;
                        m_showitem5.Visibility = Visibility.Visible;

                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        m_showitem3.BigState = false;
                        m_showitem4.BigState = false;
                        m_showitem5.BigState = false;
                        width = (System.Windows.SystemParameters.PrimaryScreenWidth - interval * 2.0) / 3.0;
                        height = System.Windows.SystemParameters.PrimaryScreenHeight * 0.5 - interval * 0.5;
                    }
                    // Only pane no is resized and given back m_smallthickness; the others were
                    // only hidden while it was enlarged and still hold their grid size and margin.
                    switch (no)
                    {
                        case 0:
                            m_showitem0.Width = width;
                            m_showitem0.Height = height;
                            m_showitem0.Margin = m_smallthickness;
                            m_showitem0.BigState = false;
                            break;
                        case 1:
                            m_showitem1.Width = width;
                            m_showitem1.Height = height;
                            m_showitem1.Margin = m_smallthickness;
                            m_showitem1.BigState = false;
                            break;
                        case 2:
                            m_showitem2.Width = width;
                            m_showitem2.Height = height;
                            m_showitem2.Margin = m_smallthickness;
                            m_showitem2.BigState = false;
                            break;
                        case 3:
                            m_showitem3.Width = width;
                            m_showitem3.Height = height;
                            m_showitem3.Margin = m_smallthickness;
                            m_showitem3.BigState = false;
                            break;
                        case 4:
                            m_showitem4.Width = width;
                            m_showitem4.Height = height;
                            m_showitem4.Margin = m_smallthickness;
                            m_showitem4.BigState = false;
                            break;
                        case 5:
                            m_showitem5.Width = width;
                            m_showitem5.Height = height;
                            m_showitem5.Margin = m_smallthickness;
                            m_showitem5.BigState = false;
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                DSUtil.InfoLog.write("出错原因：" + exception.Message + exception.StackTrace, true);
            }
        }

        /// <summary>
        /// 切换布局
        /// </summary>
        public void ShowItemScale(int no, bool scale)
        {
            // Pane clicks are ignored while clicks are disabled; otherwise ShowItemEvent listeners
            // are told first and the layout changes after.
            if (!m_canClick) return;

            if (this != null)
            {
                // ShowItemEvent is invoked directly, so it must have a subscriber: with none
                // attached the call throws before the layout changes.
                ShowItemEvent(no, scale);
            }

            // Applies the layout through the same method used by callers that must not raise
            // ShowItemEvent.
            ShowItemScaleForMain(no, scale);
        }

        /// <summary>
        /// 清空内容并隐藏窗口
        /// </summary>
        public void ClearAndHideSelf()
        {
            // Resets the session state so the next SetPicData or SetVideo sequence starts from an
            // empty grid.
            m_num = 0;
            m_totalPicNum = 0;
            m_bigshow = false;
            // A running receive loop sees this on its next pass and exits.
            m_whileFlag = false;

            m_showitem0.Visibility = Visibility.Hidden;
            m_showitem1.Visibility = Visibility.Hidden;
            m_showitem2.Visibility = Visibility.Hidden;
            m_showitem3.Visibility = Visibility.Hidden;
            m_showitem4.Visibility = Visibility.Hidden;
            m_showitem5.Visibility = Visibility.Hidden;

            // Panes are emptied rather than replaced, because the same six objects stay in the
            // grid for the next session.
            m_showitem0.ClearALl();
            m_showitem1.ClearALl();
            m_showitem2.ClearALl();
            m_showitem3.ClearALl();
            m_showitem4.ClearALl();
            m_showitem5.ClearALl();

            // Drawing permission goes back to true on all six panes, not only the active one.
            m_candraw = true;
            m_showitem0.m_candraw = m_candraw;
            m_showitem1.m_candraw = m_candraw;
            m_showitem2.m_candraw = m_candraw;
            m_showitem3.m_candraw = m_candraw;
            m_showitem4.m_candraw = m_candraw;
            m_showitem5.m_candraw = m_candraw;

            // Pen colour returns to Constant.DEFAULT_PEN_COLOR and the medal score to "0" on every
            // pane.
            m_showitem0.SetPenColor(Constant.DEFAULT_PEN_COLOR);
            m_showitem1.SetPenColor(Constant.DEFAULT_PEN_COLOR);
            m_showitem2.SetPenColor(Constant.DEFAULT_PEN_COLOR);
            m_showitem3.SetPenColor(Constant.DEFAULT_PEN_COLOR);
            m_showitem4.SetPenColor(Constant.DEFAULT_PEN_COLOR);
            m_showitem5.SetPenColor(Constant.DEFAULT_PEN_COLOR);

            m_showitem0.onSetMedal("0");
            m_showitem1.onSetMedal("0");
            m_showitem2.onSetMedal("0");
            m_showitem3.onSetMedal("0");
            m_showitem4.onSetMedal("0");
            m_showitem5.onSetMedal("0");

            // Buttons are visible again so the next session starts in grid mode.
            m_BtnGroup.Visibility = Visibility.Visible;

            try
            {
                // Gives focus back to the visible main window through Win32 SetFocus; a missing
                // manager or a failing call is ignored so hiding still happens.
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.Visibility == Visibility.Visible)
                {
                    Win32APIS.SetFocus(ManageWindows.m_staticmanagewindows.m_mainwindow.Handle);
                }
            }
            catch (Exception)
            {
            }

            // The window is hidden, not closed, and drops Topmost so it no longer covers other
            // windows.
            this.Topmost = false;
            this.Hide();
        }

        /// <summary>
        /// 给控制发消息，设置窗口某个图片，大图
        /// </summary>
        public void SetPicDataBig(String picURL)
        {
            try
            {
                // Opens a single enlarged picture: pane 0 becomes the only, full-screen pane and
                // the target of remote commands, shown as page 1 of m_totalPicNum.
                m_bignum = 0;
                SetShowItemSize(0);

                m_showitem0.SetImage(picURL);
                m_showitem0.BigState = true;
                m_showitem0.SetShowBig(true);
                m_showitem0.SetPageIndex((m_bignum + 1), m_totalPicNum);//设置页码

                // The button group is hidden through its Dispatcher with Invoke, which waits until
                // the change is done.
                m_BtnGroup.Dispatcher.Invoke(new Action(() =>
                {
                    m_BtnGroup.Visibility = Visibility.Hidden;
                }));

                // Marks the single-picture mode in which SmallShowItem closes the window instead
                // of shrinking the pane.
                m_bigshow = true;
            }
            catch (Exception exception)
            {
                DSUtil.InfoLog.write("出错原因:" + exception.Message + exception.StackTrace, true);
            }
        }

        /// <summary>
        /// 设置窗口某个图片
        /// </summary>
        public void SetPicData(int no, String picURL)
        {
            try
            {
                // Lays out the grid for no, then loads the picture into pane no and marks the
                // panes up to no as not enlarged.
                SetShowItemSize(no);

                switch (no)
                {
                    case 0:
                        // Pane 0 alone is shown enlarged, since with one picture it fills the
                        // screen.
                        m_showitem0.SetImage(picURL);
                        m_showitem0.BigState = true;
                        m_showitem0.SetShowBig(true);
                        break;
                    case 1:
                        m_showitem1.SetImage(picURL);
                        // A second picture turns pane 0 back into a grid pane, undoing the
                        // enlarged state case 0 gave it.
                        m_showitem0.BigState = false;
                        m_showitem0.SetShowBig(false);
                        m_showitem1.BigState = false;
                        break;
                    case 2:
                        m_showitem2.SetImage(picURL);
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        break;
                    case 3:
                        m_showitem3.SetImage(picURL);
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        m_showitem3.BigState = false;
                        break;
                    case 4:
                        m_showitem4.SetImage(picURL);
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        m_showitem3.BigState = false;
                        m_showitem4.BigState = false;
                        break;
                    case 5:
                        m_showitem5.SetImage(picURL);
                        m_showitem0.BigState = false;
                        m_showitem1.BigState = false;
                        m_showitem2.BigState = false;
                        m_showitem3.BigState = false;
                        m_showitem4.BigState = false;
                        m_showitem5.BigState = false;
                        break;
                    default:

                        break;
                }
            }
            catch (Exception exception)
            {
                DSUtil.InfoLog.write("出错原因:" + exception.Message + exception.StackTrace, true);
            }
        }

        /// <summary>
        /// 设置大小
        /// </summary>
        private void SetShowItemSize(int no)
        {
            try
            {
                // Grows the layout by index: 0 gives one full pane, 1 two columns, 2 a 2 by 2
                // grid, 4 a 3 by 2 grid. Cases 3 and 5 only reveal their pane and rely on the
                // sizes set by cases 2 and 4, so indexes are expected in ascending order from 0.
                switch (no)
                {
                    case 0:
                        // For one pane the left and top margins are 0 while right and bottom keep
                        // their previous values.
                        m_num = 1;

                        m_showitem0.Visibility = Visibility.Visible;

                        m_showitem0.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                        m_showitem0.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem0.Margin;
                            tem.Left = 0;
                            tem.Top = 0;
                            m_showitem0.Margin = tem;
                        }
                        break;
                    case 1:
                        m_num = 2;

                        m_showitem1.Visibility = Visibility.Visible;

                        // Two columns: on a 1920 wide screen with a 30 gap, w1 = 945, pane 0 gets
                        // left margin -960 and pane 1 gets +960, mirror images about the middle.
                        Double w1 = System.Windows.SystemParameters.PrimaryScreenWidth * 0.5 - interval * 0.5, h1 = System.Windows.SystemParameters.PrimaryScreenHeight;
                        m_showitem0.Width = m_showitem1.Width = w1;
                        m_showitem0.Height = m_showitem1.Height = h1;
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem0.Margin;
                            tem.Left = 0 - w1 - interval * 0.5;
                            tem.Top = 0;
                            m_showitem0.Margin = tem;
                        }
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem1.Margin;
                            tem.Left = w1 + interval * 0.5;
                            tem.Top = 0;
                            m_showitem1.Margin = tem;
                        }

                        break;
                    case 2:
                        // m_num becomes 4 although only pane 2 is revealed here; pane 3 is sized
                        // now and revealed by case 3.
                        m_num = 4;

                        m_showitem2.Visibility = Visibility.Visible;

                        // 2 by 2 on 1920 by 1080: w2 = 945 and h2 = 525; left margins are -960 or
                        // 960 and top margins -540 or 540, panes 0 and 1 on top, 2 and 3 below.
                        Double w2 = System.Windows.SystemParameters.PrimaryScreenWidth * 0.5 - interval * 0.5, h2 = System.Windows.SystemParameters.PrimaryScreenHeight * 0.5 - interval * 0.5;
                        m_showitem0.Width = m_showitem1.Width = m_showitem2.Width = m_showitem3.Width = w2;
                        m_showitem0.Height = m_showitem1.Height = m_showitem2.Height = m_showitem3.Height = h2;
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem0.Margin;
                            tem.Left = 0 - w2 - interval * 0.5;
                            tem.Top = 0 - h2 - interval * 0.5;
                            m_showitem0.Margin = tem;
                        }
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem1.Margin;
                            tem.Left = w2 + interval * 0.5;
                            tem.Top = 0 - h2 - interval * 0.5;
                            m_showitem1.Margin = tem;
                        }
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem2.Margin;
                            tem.Left = 0 - w2 - interval * 0.5;
                            tem.Top = h2 + interval * 0.5;
                            m_showitem2.Margin = tem;
                        }
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem3.Margin;
                            tem.Left = w2 + interval * 0.5;
                            tem.Top = h2 + interval * 0.5;
                            m_showitem3.Margin = tem;
                        }
                        break;
                    case 3:
                        // Only reveals pane 3; m_num keeps what the previous call left, which is 4
                        // when indexes arrive in order.
                        m_showitem3.Visibility = Visibility.Visible;
                        break;
                    case 4:
                        // m_num becomes 6 when pane 4 arrives; pane 5 is sized now and revealed by
                        // case 5.
                        m_num = 6;

                        m_showitem4.Visibility = Visibility.Visible;

                        // 3 by 2 on 1920 by 1080: w3 = (1920 - 60) / 3 = 620 and h3 = 525. Left
                        // margins are -1270, 0 and 1270 for the three columns, top margins -540
                        // above and 540 below; panes 1 and 4 form the middle column.
                        Double w3 = (System.Windows.SystemParameters.PrimaryScreenWidth - interval * 2.0) / 3.0, h3 = System.Windows.SystemParameters.PrimaryScreenHeight * 0.5 - interval * 0.5;
                        m_showitem0.Width = m_showitem1.Width = m_showitem2.Width
                            = m_showitem3.Width = m_showitem4.Width = m_showitem5.Width = w3;
                        m_showitem0.Height = m_showitem1.Height = m_showitem2.Height
                            = m_showitem3.Height = m_showitem4.Height = m_showitem5.Height = h3;
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem0.Margin;
                            tem.Left = 0 - w3 - w3 - interval;
                            tem.Top = 0 - h3 - interval * 0.5;
                            m_showitem0.Margin = tem;
                        }
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem1.Margin;
                            tem.Left = 0;
                            tem.Top = 0 - h3 - interval * 0.5;
                            m_showitem1.Margin = tem;
                        }
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem2.Margin;
                            tem.Left = w3 + w3 + interval;
                            tem.Top = 0 - h3 - interval * 0.5;
                            m_showitem2.Margin = tem;
                        }
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem3.Margin;
                            tem.Left = 0 - w3 - w3 - interval;
                            tem.Top = h3 + interval * 0.5;
                            m_showitem3.Margin = tem;
                        }
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem4.Margin;
                            tem.Left = 0;
                            tem.Top = h3 + interval * 0.5;
                            m_showitem4.Margin = tem;
                        }
                        {
                            Thickness tem = new Thickness();
                            tem = m_showitem5.Margin;
                            tem.Left = w3 + w3 + interval;
                            tem.Top = h3 + interval * 0.5;
                            m_showitem5.Margin = tem;
                        }
                        break;
                    case 5:
                        m_showitem5.Visibility = Visibility.Visible;
                        break;
                }

                // Every call, including one with an index outside 0 to 5, ends by telling all
                // panes the current m_num.
                SetShowItemSplitNum(m_num);
            }
            catch (Exception exception)
            {
                DSUtil.InfoLog.write("出错原因:" + exception.Message + exception.StackTrace, true);
            }
        }

        /// <summary>
        /// 通知各Item当前是几个分屏展示
        /// </summary>
        private void SetShowItemSplitNum(int num)
        {
            // All six panes get the count, visible or not.
            m_showitem0.m_mainnum = num;
            m_showitem1.m_mainnum = num;
            m_showitem2.m_mainnum = num;
            m_showitem3.m_mainnum = num;
            m_showitem4.m_mainnum = num;
            m_showitem5.m_mainnum = num;
        }

        /// <summary>
        /// 关闭窗口事件
        /// </summary>
        public void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            // CloseSelfEvent is raised first and must have a subscriber, since it is invoked
            // directly; then the session is cleared and the window hidden.
            if (this != null)
            {
                CloseSelfEvent();
            }

            ClearAndHideSelf();
        }

        /// <summary>
        /// 点赞
        /// </summary>
        public void onSetShowItemMedal(String location, String score)
        {
            // location "local" means the pane at m_bignum; otherwise location must itself be the
            // index text "0" to "5". Example: "local" with m_bignum 3 sets the medal on pane 3,
            // while "7" changes nothing.
            String num = "";
            if (location.Equals("local"))
            {
                num = m_bignum.ToString();
            }
            else
            {
                num = location;
            }

            switch (num)
            {
                case "0":
                    m_showitem0.onSetMedal(score);
                    break;
                case "1":
                    m_showitem1.onSetMedal(score);
                    break;
                case "2":
                    m_showitem2.onSetMedal(score);
                    break;
                case "3":
                    m_showitem3.onSetMedal(score);
                    break;
                case "4":
                    m_showitem4.onSetMedal(score);
                    break;
                case "5":
                    m_showitem5.onSetMedal(score);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the laser pen window on the UI thread, creating it first when none exists; Invoke
        /// blocks the receive loop until the window is shown.
        /// </summary>
        private void newLaserPen()
        {
            if (m_laserPen == null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    m_laserPen = new LaserPen();
                    m_laserPen.Show();
                }));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    m_laserPen.Show();
                }));
            }
        }

        /// <summary>
        /// Closing becomes hiding: listeners get CloseSelfEvent, the session is cleared, and the
        /// close is cancelled so this window object stays usable for the next session.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (this != null)
            {
                CloseSelfEvent();
            }

            ClearAndHideSelf();
            e.Cancel = true;
        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void OnMouseClickSmallBtn(object sender, RoutedEventArgs e)
        {
            // Minimises only this window; MiniMizeDelegate is the separate path that hands
            // minimising to the main window.
            this.WindowState = WindowState.Minimized;
        }
        #endregion

        #region 翻页
        /// <summary>
        /// 手机翻页消息过来，对应翻页
        /// </summary>
        public void TurnToPage(int type)
        {
            // The current pane goes back to the grid before m_bignum moves, because
            // m_smallthickness holds only the margin of the pane being shrunk.
            ShowItemScaleForMain(m_bignum, false);
            // A negative type goes back; anything else, 0 included, goes forward. With 3 pictures,
            // forward from index 2 stays at 2 and back from 0 stays at 0, and that pane is
            // enlarged again.
            if (type < 0)//上页
            {
                m_bignum--;
                if (m_bignum < 0) m_bignum = 0;
            }
            else//下页
            {
                m_bignum++;
                if (m_bignum > (m_totalPicNum - 1)) m_bignum = m_totalPicNum - 1;
            }
            // The new current pane is enlarged and shows its page number.
            ShowItemScaleForMain(m_bignum, true);
        }

        /// <summary>
        /// 电脑后台翻页，对应翻页
        /// </summary>
        private void TurnToPageEvent(int type)
        {
            // Turns asked for by a pane stop at the ends without publishing anything; with 5
            // pictures, forward from index 4 returns here.
            if ((m_bignum == 0) && (type < 0)) return;
            if ((m_bignum == (m_totalPicNum - 1)) && (type > 0)) return;

            // The target index is published through MQTTTool's SendMsgToTopic with its m_clientID
            // before the local turn, so the other side learns the new page.
            int num = 0;
            if (type < 0)//上页
            {
                num = m_bignum - 1;
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTool.m_staticmqtttool.m_clientID, JSONTool.m_staticjsontool.TurnToPage(num));
            }
            else//下页
            {
                num = m_bignum + 1;
                MQTTTool.m_staticmqtttool.SendMsgToTopic(MQTTTool.m_staticmqtttool.m_clientID, JSONTool.m_staticjsontool.TurnToPage(num));
            }
            // TurnToPage applies its own clamping, which agrees with the published index once the
            // early returns above have passed.
            TurnToPage(type);
        }

        private void CloseAndMinEvent(String type)
        {
            // Panes ask for "min" or "close"; other strings are ignored. Both paths pass a null
            // sender and arguments, which the called handlers do not read.
            if (type == "min")
            {
                OnMouseClickSmallBtn(null, null);
            }
            else if (type == "close")
            {
                OnMouseClickCloseBtn(null, null);
            }
        }

        /// <summary>
        /// 鼠标进入按钮        
        /// </summary>    
        /// <param name="sender">传入参数</param>     
        /// <param name="e">鼠标状态</param>      
        private void MainGridBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The hover colour is applied only when the button is not showing the pressed
                // blue, so a pressed button keeps its colour; a sender that is not a Button throws
                // InvalidCastException, which is logged.
                if (((Button)sender).Background != m_BtnDownBlue)
                {
                    ((Button)sender).Background = m_BtnEnterBlue;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("封装控件异常：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 鼠标离开按钮        
        /// </summary>    
        /// <param name="sender">传入参数</param>     
        /// <param name="e">鼠标状态</param>      
        private void MainGridBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the hover brush is cleared on leave, so a pressed blue background stays
                // after the pointer moves away.
                if (((Button)sender).Background == m_BtnEnterBlue)
                {
                    ((Button)sender).Background = m_transparent;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("封装控件异常：" + ex.Message, true);
            }
        }
        #endregion
    }
}
