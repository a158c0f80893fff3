/*
 * Runs a single-client TCP server on port 8130. StartTcpServer starts a background accept loop,
 * and each newly accepted connection closes and replaces the previous one. Every connection gets
 * its own background thread, which waits until m_type names a known mode. It then hands the
 * TcpClient to the event for that mode, and the subscriber does all the reading. SendMessage
 * writes bytes only to the current client, while setting m_type also toggles the loop flag on the
 * shared MQTTTool instance.
 */
using RalvaRia.CalteLio.Tools.NetTools;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RalvaRia.CalteLio.Tools
{
    public class TcpServerTool
    {
        #region 委托
        /// <summary>
        /// ppt输出委托
        /// </summary>
        /// <param name="data"></param>
        public delegate void SendDataToShowWindow(Object data);

        /// <summary>
        /// 白板输出委托
        /// </summary>
        /// <param name="data"></param>
        public delegate void SendDataToWindowBroadcast(Object data);

        /// <summary>
        /// 手写板输入,mouse委托
        /// </summary>
        /// <param name="data"></param>
        public delegate void SendDataToMouse(Object data);

        /// <summary>
        /// 课堂直播委托
        /// </summary>
        /// <param name="data"></param>
        public delegate void SendDataToInClassLive(Object data);
        #endregion

        #region 事件
        /// <summary>
        /// ppt输出事件
        /// </summary>
        public event SendDataToShowWindow SendDataToShowWindowEvent;
        /// <summary>
        /// 白板输出事件
        /// </summary>
        public event SendDataToWindowBroadcast SendDataToWindowBroadcastEvent;
        /// <summary>
        /// 手写板输入,事件
        /// </summary>
        public event SendDataToMouse SendDataToShowMouseEvent;
        /// <summary>
        /// 课堂直播事件
        /// </summary>
        public event SendDataToShowWindow SendDataToInClassLiveEvent;
        #endregion

        /// <summary>
        /// TCP服务器对象
        /// </summary>
        public static TcpServerTool m_tcpservertool = new TcpServerTool();

        /// <summary>
        /// 判断需要注册的事件
        /// dw表示ppt输出事件
        /// sbinput 表示 手写板输入事件
        /// dsk表示 白板输出
        /// </summary>
        private string type;

        /// <summary>
        /// TCP监听对象
        /// </summary>
        private TcpListener m_tcplistener;

        /// <summary>
        /// 当前连接的TCP客户端
        /// </summary>
        private TcpClient m_tcpclient;

        /// <summary>
        /// 构造函数
        /// </summary>
        public TcpServerTool()
        {
            type = "";
        }

        /// <summary>
        /// 判断进入的事件
        /// dw表示ppt输出事件
        /// sbinput 表示 手写板输入事件
        /// dsk表示 白板输出
        /// </summary>
        public string m_type
        {
            set
            {
                type = value;

                // An empty string clears the flag; any other string sets it, even one that no
                // branch in GetMegFromTCPClient recognises.
                if (type.Equals(""))
                {
                    MQTTTool.m_staticmqtttool.m_whileFlag = false; //退出radioMQTT线程
                }
                else
                {
                    MQTTTool.m_staticmqtttool.m_whileFlag = true;
                }
            } 
            get => type;
        }

        /// <summary>
        /// 开启Tcp服务器
        /// </summary>
        public void StartTcpServer()
        {
            IPAddress ip = IPAddress.Any;
            // Binds every local interface at a fixed port; Start must run before the accept thread
            // calls AcceptTcpClient.
            m_tcplistener = new TcpListener(ip, 8130);
            m_tcplistener.Start();
            // The accept loop runs on a background thread so it neither blocks the caller nor
            // keeps the process alive.
            new Thread(ListenClientConnect)
            {
                IsBackground = true
            }.Start();
        }

        private void ListenClientConnect()
        {
            while (true)
            {
                // Blocks until a client connects; the loop has no exit, so the listener is not
                // stopped here.
                TcpClient newClient = m_tcplistener.AcceptTcpClient();

                // 关闭上一个连接
                if (m_tcpclient != null)
                {
                    // Only one client is kept. The old one is closed before the new one is stored,
                    // and its waiting thread sees the swap through the ReferenceEquals check and
                    // returns.
                    m_tcpclient.Close();
                    m_tcpclient = null;
                }
                // 1024 * 1000 = 1,024,000 bytes for each socket buffer.
                newClient.SendBufferSize = 1024 * 1000;
                newClient.ReceiveBufferSize = 1024 * 1000;
                m_tcpclient = newClient;

                // 为每一个连接创建一个新线程来负责通信和管理
                new Thread(GetMegFromTCPClient)
                {
                    // The client is passed as the thread argument so the thread can later compare
                    // it with whatever m_tcpclient currently holds.
                    IsBackground = true
                }.Start(m_tcpclient);
                Console.WriteLine("*******************监听到一个连接***********************");
            }
        }

        /// <summary>
        /// 在TCPClient 中获取数据
        /// 同一时间，只允许存在一个事件对应多个Tcp;
        /// </summary>
        /// <param name="data">TcpClient</param>
        public void GetMegFromTCPClient(Object data)
        {
        // Dispatch happens at most once per connection. After the matching handler returns, or
        // when that event has no subscriber, the method ends; the handler receives the raw
        // TcpClient and runs on this connection's thread.
        waitType:
            if (m_type.Equals("dwppt") ||
                m_type.Equals("dwword") ||
                m_type.Equals("dwslideshow")) //事件到达，没有数据时，持续阻塞该Tcp。
            {
                Console.WriteLine("开启TCP监听：dw");
                if (SendDataToShowWindowEvent != null)
                {
                    SendDataToShowWindowEvent(data);
                }
            }
            else if (m_type.Equals("dsk"))
            {
                Console.WriteLine("开启TCP监听：dsk");
                if (SendDataToWindowBroadcastEvent != null)
                {
                    SendDataToWindowBroadcastEvent(data);
                }
            }
            else if (m_type.Equals("covershare"))
            {
                // The "covershare" mode is routed to the mouse event, although the log text reads
                // sbinput.
                Console.WriteLine("开启TCP监听：sbinput");
                if (SendDataToShowMouseEvent != null)
                {
                    SendDataToShowMouseEvent(data);
                }
            }
            else if (m_type.Equals("inclasslive") || m_type.Equals("inclassrecording"))
            {
                // Live and recording modes both feed the same in-class live handler.
                Console.WriteLine("开启TCP监听：inclasslive");
                if (SendDataToInClassLiveEvent != null)
                {
                    SendDataToInClassLiveEvent(data);
                }
            }
            else
            {
                // No known mode is set yet, so this polls every 100 ms until m_type matches one of
                // the branches above.
                Thread.Sleep(100);
                Console.WriteLine("开启TCP监听：外围线程，监听Tcp开始。");
                // If a newer connection has replaced this client, polling stops instead of ever
                // dispatching the socket that was closed.
                if (!ReferenceEquals(data, m_tcpclient))
                {
                    return; //连接已被新连接替换
                }
                goto waitType;
            }
        }

        /// <summary>
        /// 向TCPClient发送数据
        /// </summary>
        /// <param name="data">消息</param>
        public void SendMessage(Object data)
        {
            try
            {
                // A non-byte[] argument throws InvalidCastException, which the catch swallows like
                // any write failure. Nothing is sent when no client is connected, and the caller
                // gets no signal either way.
                byte[] data1 = (byte[])data;
                if (m_tcpclient != null && m_tcpclient.Connected)
                {
                    NetworkStream stream = m_tcpclient.GetStream();
                    stream.Write(data1, 0, data1.Length);
                    stream.Flush();
                }
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
