using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RalvaRia.ObteRix;

namespace RalvaRia.PelleMex.DSPreLessonAssistant
{
    class UDPCommands
    {
    }
    /// <summary>
    /// Holds two separate subscriber lists. UDPRequestHandler gets replies matched to a message
    /// that named this object as EVENTSENDER, and MessageHandler gets whatever RequestMessage is
    /// called with, which the receiver does on the shared MessagePoster instance.
    /// </summary>
    public class DsUdpCustomObject
    {
        public delegate void UDPRequest(DsUdpData.DSMSG msg);
        private UDPRequest mdeleUdpRequest;
        public event UDPRequest UDPRequestHandler
        {
            // Subscribes without a lock. It combines against a snapshot and publishes with
            // CompareExchange; if another thread changed the field in between, CompareExchange
            // returns that newer list and the loop retries from it, so no concurrent add or remove
            // is lost.
            add
            {
                UDPRequest handler = mdeleUdpRequest;
                UDPRequest HandlerAssumed;
                do
                {
                    HandlerAssumed = handler;
                    UDPRequest HandlerNew = (UDPRequest)Delegate.Combine(HandlerAssumed, value);
                    UDPRequest HandlerResult = System.Threading.Interlocked.CompareExchange(ref mdeleUdpRequest, HandlerNew, HandlerAssumed);
                    handler = HandlerResult;
                } while (handler != HandlerAssumed);
            }
            // Uses the same retry loop as add. Removing a handler that is not subscribed leaves
            // the list unchanged, and removing the last one leaves the field null.
            remove
            {
                UDPRequest handler = mdeleUdpRequest;
                UDPRequest HandlerAssumed;
                do
                {
                    HandlerAssumed = handler;
                    UDPRequest HandlerNew = (UDPRequest)Delegate.Remove(HandlerAssumed, value);
                    UDPRequest HandlerResult = System.Threading.Interlocked.CompareExchange(ref mdeleUdpRequest, HandlerNew, HandlerAssumed);
                    handler = HandlerResult;
                } while (handler != HandlerAssumed);
            }
        }
        public delegate void MessageFromFlex(DsUdpData.DSMSG msg);
        private MessageFromFlex mdeleMessageFromFlex;
        /// <summary>
        /// Uses the same compare-and-swap subscription pattern as UDPRequestHandler, but on its own
        /// field.
        /// </summary>
        public event MessageFromFlex MessageHandler
        {
            add
            {
                MessageFromFlex handler = mdeleMessageFromFlex;
                MessageFromFlex HandlerAssumed;
                do
                {
                    HandlerAssumed = handler;
                    MessageFromFlex HandlerNew = (MessageFromFlex)Delegate.Combine(HandlerAssumed, value);
                    MessageFromFlex HandlerResult = System.Threading.Interlocked.CompareExchange(ref mdeleMessageFromFlex, HandlerNew, HandlerAssumed);
                    handler = HandlerResult;
                } while (handler != HandlerAssumed);
            }
            remove
            {
                MessageFromFlex handler = mdeleMessageFromFlex;
                MessageFromFlex HandlerAssumed;
                do
                {
                    HandlerAssumed = handler;
                    MessageFromFlex HandlerNew = (MessageFromFlex)Delegate.Remove(HandlerAssumed, value);
                    MessageFromFlex HandlerResult = System.Threading.Interlocked.CompareExchange(ref mdeleMessageFromFlex, HandlerNew, HandlerAssumed);
                    handler = HandlerResult;
                } while (handler != HandlerAssumed);
            }
        }
        /// <summary>
        /// Runs every UDPRequestHandler subscriber on the calling thread, which for matched replies
        /// is the receive thread. An exception from one subscriber skips the rest of the invocation
        /// list and is logged, not rethrown.
        /// </summary>
        public void RequestSender(DsUdpData.DSMSG msg)
        {
            try
            {
                if (mdeleUdpRequest != null)
                {
                    mdeleUdpRequest(msg);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[DsUdp][RequestSender]Invoke error" + ex.Message, true);
            }
        }
        /// <summary>
        /// Works like RequestSender, but for MessageHandler subscribers.
        /// </summary>
        public void RequestMessage(DsUdpData.DSMSG msg)
        {
            try
            {
                if (mdeleMessageFromFlex != null)
                {
                    mdeleMessageFromFlex(msg);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[DsUdp][RequestMessage]Invoke error" + ex.Message, true);
            }
        }
    }
    /// <summary>
    /// Holds static state shared by sender and receiver. The queue feeds DsUdpSend, the list holds
    /// sent messages waiting for a reply with the same GUID, and MessagePoster receives incoming
    /// messages that match none of them.
    /// </summary>
    public class DsUdpData
    {
        /// <summary>
        /// 发送队列
        /// </summary>
        public static ConcurrentQueue<DSMSG> m_wait_send_msgs = new ConcurrentQueue<DSMSG>();

        /// <summary>
        /// 发送后处理的队列
        /// </summary>
        public static List<DSMSG> m_already_send_msgs = new List<DSMSG>();

        /// <summary>
        /// 数据
        /// </summary>
        public struct DSMSG
        {
            /// <summary>
            /// 标识
            /// </summary>
            public string GUID;
            /// <summary>
            /// 具体指令
            /// </summary>
            public string COMMAND;
            /// <summary>
            /// 自定义的数据
            /// </summary>
            public string CUSTOM;
            /// <summary>
            /// 目的地端口
            /// </summary>
            public int TARGETPORT;
            /// <summary>
            /// 发送者地址
            /// </summary>
            public DsUdpCustomObject EVENTSENDER;
        }
        /// <summary>
        /// 消息解发器
        /// </summary>
        public static DsUdpCustomObject MessagePoster = new DsUdpCustomObject();
    }
    /// <summary>
    /// 收到信就直接转发到对应程序
    /// </summary>
    public class DsUdpReceive
    {
        public static DsUdpReceive m_DsUdpReceive;
        /// <summary>
        /// Dispose clears this to end the polling loop in StartService.
        /// </summary>
        private bool m_flag = true;
        private UdpClient m_udpClient;
        private IPEndPoint endpoint;
        public DsUdpReceive()
        {
            // 创建接收socket并开线程监听
            m_udpClient = new UdpClient(new IPEndPoint(IPAddress.Loopback, 38320));
            // Receive fills this with each datagram's source address. AnalysisData never uses it.
            endpoint = new IPEndPoint(IPAddress.Any, 0);
            Thread thread = new Thread(StartService)
            {
                IsBackground = true
            };
            thread.Start();
        }

        private void StartService()
        {
            try
            {
                while (m_flag)
                {
                    // Polls Available instead of blocking in Receive, sleeping about a millisecond
                    // when nothing is waiting, so m_flag is checked again between datagrams.
                    if (this.m_udpClient.Available <= 0)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    else
                    {
                        // Each datagram is one message. The catch sits outside the while, so an
                        // exception here ends the loop for good after logging.
                        byte[] data = m_udpClient.Receive(ref endpoint);
                        string rs = System.Text.Encoding.UTF8.GetString(data);
                        this.AnalysisData(rs);
                        Thread.Sleep(1);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[DsUdpReceive][StartService] Exception" + ex.Message + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 数据处理
        /// </summary>
        /// <param name="msg"></param>
        private void AnalysisData(string msg)
        {
            try
            {
                InfoLog.write("[DsUdpReceive][AnalysisData]" + msg, true);
                // The wire format is COMMAND$GUID$CUSTOM. A datagram that splits into any other
                // number of parts is dropped; for example, a CUSTOM containing one '$' yields four
                // parts.
                string[] msgs = msg.Split('$');
                if (msgs.Length == 3)
                {
                    DsUdpData.DSMSG m;
                    string command = msgs[0];
                    string guid = msgs[1];
                    string custom_content = msgs[2];

                    bool find = false;
                    // The lock covers only the for loop, and a matched reply handler runs inside
                    // it, so sender threads adding to the list wait until that handler returns.
                    // Scanning from the end finds the most recent send with this GUID.
                    lock (DsUdpData.m_already_send_msgs)
                    for (int i = DsUdpData.m_already_send_msgs.Count - 1; i > -1; i--)
                    {
                        DsUdpData.DSMSG send_msg = DsUdpData.m_already_send_msgs[i];
                        if (guid == send_msg.GUID)
                        {
                            find = true;
                            // The reply carries the original EVENTSENDER, so a handler can tell
                            // which sender it belongs to. TARGETPORT stays 0.
                            send_msg.EVENTSENDER.RequestSender(new DsUdpData.DSMSG()
                            {
                                COMMAND = command,
                                GUID = guid,
                                CUSTOM = custom_content,
                                EVENTSENDER = send_msg.EVENTSENDER
                            });
                            // The record is removed at the first reply, so a second reply with the
                            // same GUID falls through to MessagePoster.
                            DsUdpData.m_already_send_msgs.RemoveAt(i);
                            break;
                        }
                    }
                    // Unsolicited messages, and replies whose GUID is no longer recorded, go to
                    // every MessageHandler subscriber on the shared MessagePoster.
                    if (!find)
                    {
                        m = new DsUdpData.DSMSG();
                        m.COMMAND = command;
                        m.GUID = guid;
                        m.CUSTOM = custom_content;
                        DsUdpData.MessagePoster.RequestMessage(m);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[DsUdpReceive][AnalysisData]Exception" + ex.Message, true);
            }
        }
        /// <summary>
        /// Stops the loop and closes the socket. The running loop's next socket call may then
        /// throw, which StartService logs; errors inside Dispose itself are ignored.
        /// </summary>
        public void Dispose()
        {
            try
            {
                m_flag = false;
                m_udpClient.Close();
            }
            catch (Exception)
            {
            }
        }
    }
    /// <summary>
    /// 将收到信息转发出去
    /// </summary>
    public class DsUdpSend
    {
        public static DsUdpSend m_DsUdpSend;
        /// <summary>
        /// True while some caller's thread is draining the queue in StartSendMessage. SendMessage
        /// and the empty-queue branch change it under lock(this).
        /// </summary>
        private bool m_bRunning = false;
        private UdpClient m_udpClient;
        private IPEndPoint m_target_IP;
        public DsUdpSend()
        {
            // Bound to a free local port on all interfaces, and used here only for sending.
            m_udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
        }
        /// <summary>
        /// A call that starts the drain returns only once the queue is empty, so its caller may
        /// also block while messages queued by other threads are sent.
        /// </summary>
        public void SendMessage(DsUdpData.DSMSG msg)
        {
            try
            {
                // The first caller drains the queue synchronously on its own thread. Callers
                // arriving while it runs only enqueue. The enqueue and the flag are taken under
                // the same lock under which the drain clears the flag.
                bool bStart;
                lock (this)
                {
                    DsUdpData.m_wait_send_msgs.Enqueue(msg);
                    bStart = !m_bRunning;
                    m_bRunning = true;
                }
                if (bStart)
                {
                    StartSendMessage();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[DsUdpSend][SendMessage]Exception" + ex.Message, true);
            }
        }

        private void StartSendMessage()
        {
            try
            {
                while (m_bRunning)
                {
                    // An empty queue ends the run, and the next SendMessage starts a new one.
                    // The flag is cleared under SendMessage's lock only while the queue is still
                    // empty, so a message enqueued meanwhile is sent by this run.
                    if (DsUdpData.m_wait_send_msgs.Count <= 0)
                    {
                        //任务完毕
                        lock (this)
                        {
                            m_bRunning = DsUdpData.m_wait_send_msgs.Count > 0;
                        }
                        Thread.Sleep(1);
                        continue;
                    }
                    // Only the thread that set m_bRunning in SendMessage reaches this dequeue.
                    // Count was positive just above, so TryDequeue is expected to yield the oldest
                    // queued message.
                    lock (DsUdpData.m_wait_send_msgs)
                    {
                        DsUdpData.DSMSG dequeue;
                        DsUdpData.m_wait_send_msgs.TryDequeue(out dequeue);
                        // Every destination is the loopback address. TARGETPORT selects the
                        // receiving program, and it is 0 when a caller never set it.
                        m_target_IP = new IPEndPoint(IPAddress.Parse("127.0.0.1"), dequeue.TARGETPORT);
                        // For example, COMMAND "open", GUID "g1" and CUSTOM "x" give the bytes of
                        // "open$g1$x". A null field becomes an empty string in the concatenation.
                        byte[] b1 = Encoding.UTF8.GetBytes(dequeue.COMMAND + "$" + dequeue.GUID + "$" + dequeue.CUSTOM);
                        // Only messages with an EVENTSENDER are kept for reply matching. They are
                        // added before the send, so even a very fast reply finds them, and stay
                        // in the list until a reply with their GUID arrives.
                        if (dequeue.EVENTSENDER != null)
                        {
                            lock (DsUdpData.m_already_send_msgs)
                            {
                                DsUdpData.m_already_send_msgs.Add(dequeue);
                            }
                        }
                        this.m_udpClient.Send(b1, b1.Length, m_target_IP);
                        InfoLog.write("[DsUdpSend][StartSendMessage]UDP send " + dequeue.COMMAND + "$" + dequeue.GUID + "$" + dequeue.CUSTOM + "$" + dequeue.TARGETPORT, true);
                    }
                    Thread.Sleep(1);
                }
            }
            catch (Exception ex)
            {
                // Clearing the flag lets the next SendMessage start a new drain, and any messages
                // still queued wait until then.
                m_bRunning = false;
                InfoLog.write("[DsUdpSend][StartSendMessage]Exception" + ex.Message + ex.StackTrace, true);
            }
        }
    }
}
