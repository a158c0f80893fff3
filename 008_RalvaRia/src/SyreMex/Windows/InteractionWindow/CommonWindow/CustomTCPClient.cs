/*
 * Manages one accepted TCP connection and sends queued strings over it as framed messages. The
 * constructor takes the client's stream and starts a thread running SendData, which waits on a
 * shared queue for each string, frames it and writes it to the socket. Callers add strings with
 * AddData from any thread. If the socket reports it has disconnected when a message is ready, the
 * send thread releases the stream and client, raises ClientClosed and stops. CloseClient performs
 * the same teardown from outside the send thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RalvaRia.ObteRix;
namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    class CustomTCPClient//学生端每接入一个客户端管理的对象类
    {
        #region 字段
        /// <summary>
        /// 是否发送数据的标志
        /// </summary>
        public bool Flag = true;
        /// <summary>
        /// The queue is unbounded and shared between AddData callers and the send thread, so adding
        /// never waits and messages leave in the order they were added.
        /// </summary>
        private readonly BlockingCollection<string> data_collection = new BlockingCollection<string>();
        /// <summary>
        /// 发送数据线程
        /// </summary>
        Thread m_sendThread;
        /// <summary>
        /// 客户端对象
        /// </summary>
        public TcpClient m_tcpClient;
        /// <summary>
        /// 客户端数据
        /// </summary>
        private NetworkStream m_netStream;
        #endregion
        #region 事件
        /// <summary>
        /// 客户端关闭事件
        /// </summary>
        public event ClientClosedDelegate ClientClosed;

        public CustomTCPClient(TcpClient client)
        {
            // If GetStream throws, the error is only logged and the send thread is never started,
            // so strings passed to AddData afterwards stay queued.
            try
            {
                this.m_tcpClient = client;
                //获得tcp的流
                this.m_netStream = this.m_tcpClient.GetStream();
                //开始发送数据的线程
                this.m_sendThread = new Thread(SendData);
                this.m_sendThread.Start();
            }
            catch (Exception ex)
            {
                InfoLog.write("starttcp(CustomTCPClient 方法)：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void SendData()
        {
            // Flag is read only before each Take, so clearing it does not wake a thread already
            // waiting for data.
            while (Flag)
            {
                try
                {
                    // Blocks until AddData supplies a string, so the loop does not spin while
                    // idle.
                    string strJson = data_collection.Take();
                    // The header length is the body's UTF-8 byte count, which is what the readers
                    // (ExplainTogether) take from the stream after the header.
                    string len = Encoding.UTF8.GetByteCount(strJson).ToString();
                    byte[] bytelen = Encoding.UTF8.GetBytes(len);
                    // Frame layout is 0x04, then the byte count of the decimal length text, then
                    // that text, then the UTF-8 body. For a 250-byte body this gives 04 03
                    // '2' '5' '0' followed by the body.
                    var b = new byte[2];
                    b[0] = 0x04;
                    // The length prefix is a single byte, holding the count of ASCII digits in the
                    // decimal length.
                    b[1] = (byte)bytelen.Length;
                    List<byte> d = new List<byte>();
                    d.AddRange(b);
                    d.AddRange(bytelen);
                    d.AddRange(Encoding.UTF8.GetBytes(strJson));
                    byte[] data = d.ToArray();
                    if (null != m_tcpClient)
                    {
                        // Connected reflects the last socket operation, so a dropped peer may only
                        // show up after a write fails. That message is logged and then dropped.
                        if (m_tcpClient.Connected)
                        {
                            try
                            {
                                m_netStream.Write(data, 0, data.Length);
                                m_netStream.Flush();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("tcpclient write:" + ex.Message);
                            }
                        }
                        else
                        {
                            try
                            {
                                // RemoteEndPoint can throw on a socket that is already closing.
                                // The empty catch lets the teardown below continue.
                                InfoLog.write("客户端：" + m_tcpClient.Client.RemoteEndPoint.ToString() + ";已经断开连接！", true);
                            }
                            catch (Exception)
                            {
                            }
                            m_netStream.Dispose();
                            m_tcpClient.Close();
                            m_tcpClient.Dispose();
                            // Raised on the send thread, so handlers run there rather than on the
                            // caller's thread.
                            ClientClosed(this);
                            break;
                        }
                    }
                    else
                    {
                        // A null client ends the loop without raising ClientClosed.
                        break;
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and the loop moves on to the next queued string, so
                    // one bad message does not stop sending.
                    InfoLog.write("starttcp(SendData 方法)：" + e.Message + "\r\n" + e.StackTrace, true);
                }
            }
        }

        public void AddData(string data)
        {
            try
            {
                data_collection.Add(data);

            }
            catch (Exception e)
            {
                InfoLog.write("starttcp(AddData 方法)：" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// 关闭客户端
        /// </summary>
        public void CloseClient()
        {
            try
            {
                // Runs on the caller's thread while the send thread may still be waiting in Take.
                // Any exception during teardown is only logged.
                this.m_netStream.Dispose();
                m_tcpClient.Close();
                m_tcpClient.Dispose();
                ClientClosed(this);
            }
            catch (Exception e)
            {
                InfoLog.write("starttcp(CloseClient 方法)：" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #region CustomTCPClient 关闭客户端事件、代理声明
        /// <summary>
        /// Handlers receive the wrapper that closed, not the underlying TcpClient.
        /// </summary>
        public delegate void ClientClosedDelegate(CustomTCPClient client);
        #endregion
        #endregion
    }
}
