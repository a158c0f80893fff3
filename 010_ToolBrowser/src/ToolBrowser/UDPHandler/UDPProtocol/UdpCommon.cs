/*
 * Implements a UDP request/reply channel with one remote address. SendMessage enqueues a DSMSG
 * into DsUdpData's shared queue, and one loop sends each message as UTF-8 "COMMAND$GUID$CUSTOM" to
 * UDPPORT.IP_REMOTE. Messages that carry an EVENTSENDER are kept in a shared list. DsUdpReceive
 * polls local port 38322, keeps only datagrams from that same address, and parses each one on a
 * task. A reply whose GUID matches a kept message goes to that message's EVENTSENDER and is
 * removed; any other message goes to the shared MessagePoster.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Runtime.CompilerServices;

using System.Threading;
using System.Threading.Tasks;

using System.Net;
using System.Net.Sockets;


using System.Collections.Concurrent;

using ToolBrowser.ObteRix;

namespace ToolBrowser.UDPHandler.UDPProtocol
{
    /// <summary>
    /// RequestSender raises the reply event and RequestMessage raises the unsolicited-message
    /// event. Each catches and logs handler exceptions, so one failing handler does not break the
    /// parsing task.
    /// </summary>
    public class DsUdpCustomObject
    {
        public delegate void UDPRequest(DsUdpData.DSMSG msg);
        public event UDPRequest UDPRequestHandler;

        public void RequestSender(DsUdpData.DSMSG msg)
        {
            try
            {
                // With no subscriber, the message is dropped silently.
                if (UDPRequestHandler != null)
                {
                    UDPRequestHandler(msg);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("RequestSender异常：" + ex.Message, true);
            }
        }

        public delegate void MessageFromFlex(DsUdpData.DSMSG msg);
        public event MessageFromFlex MessageHandler;

        public void RequestMessage(DsUdpData.DSMSG msg)
        {
            try
            {
                if (MessageHandler != null)
                {
                    MessageHandler(msg);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("RequestMessage异常：" + ex.Message, true);
            }
        }
    }

    public class DsUdpData
    {
        /// <summary>
        /// SendMessage fills this queue, and only StartSendMessage takes from it.
        /// </summary>
        public static ConcurrentQueue<DsUdpData.DSMSG> m_wait_send_msgs = new ConcurrentQueue<DSMSG>(); //等待发出去的讯息

        /// <summary>
        /// Holds only messages that have an EVENTSENDER. An entry stays until a reply with its GUID
        /// arrives, and both sides lock on the list itself.
        /// </summary>
        public static List<DsUdpData.DSMSG> m_already_send_msgs = new List<DSMSG>();  //已经发出去的讯息

        /// <summary>
        /// Subscribers attach to MessageHandler here to receive every message whose GUID matches no
        /// pending request.
        /// </summary>
        public static DsUdpCustomObject MessagePoster = new DsUdpCustomObject();

        /// <summary>
        /// DSMSG is a struct, so each queue or list entry is a copy. The EVENTSENDER reference is
        /// shared between copies, so handlers attached before sending are still reached from the
        /// stored copy.
        /// </summary>
        public struct DSMSG
        {
            public String GUID;
            public String COMMAND;
            public string CUSTOM;
            /// <summary>
            /// The send loop uses this as the destination port; parsed incoming messages leave it
            /// at 0.
            /// </summary>
            public int TARGETPORT;
            public DsUdpCustomObject EVENTSENDER; //回调事件
        }


    }




    /// <summary>
    /// 接收UDP信息
    /// </summary>
    public class DsUdpReceive
    {
        public static DsUdpReceive m_DsUdpReceive;

        private bool m_flag;

        UdpClient m_udpClient;

        IPEndPoint endpoint;

        public DsUdpReceive()
        {
            m_flag = true;

            // If port 38322 is already bound, this constructor throws. InitUdpServer logs that,
            // and m_DsUdpReceive stays null.
            m_udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 38322));

            // Each Receive overwrites this with the sender's address and port.
            endpoint = new IPEndPoint(IPAddress.Any, 0);

            Thread thread = new Thread(StartService);
            thread.IsBackground = true;
            thread.Start();
        }

        private void StartService()
        {
            try
            {
                while (m_flag)
                {
                    // The loop polls Available with 1 ms sleeps instead of blocking in Receive, so
                    // it checks m_flag between polls. If Dispose closes the socket during a call,
                    // the exception is logged and the thread ends.
                    if (m_udpClient.Available > 0)
                    {
                        byte[] received_data = m_udpClient.Receive(ref endpoint);

                        //只处理来自助手所在地址的讯息
                        if (!endpoint.Address.Equals(IPAddress.Parse(UDPPORT.IP_REMOTE)))
                        {
                            // Datagrams from any other address are read, so they leave the buffer,
                            // and are then discarded.
                            Thread.Sleep(1);
                            continue;
                        }

                        string msg = System.Text.Encoding.UTF8.GetString(received_data);

                        // Parsing runs on the thread pool so slow handlers do not stall reception;
                        // datagrams may therefore be handled out of order.
                        Task.Factory.StartNew(AnalysisData, msg);

                        Thread.Sleep(1);
                    }
                    else
                    {
                        Thread.Sleep(1);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("StartService异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void AnalysisData(object msgobject)
        {
            try
            {
                string[] arr_msg = (msgobject as string).Split("$".ToCharArray());
                // For example, "OPEN$ab12$x" yields command OPEN, GUID ab12 and data x.
                // "OPEN$ab12$a$b" splits into four parts and is dropped, so the data field cannot
                // contain '$'.
                if (arr_msg.Length != 3)
                {
                    return;
                }
                string msg_command = arr_msg[0];
                string msg_guid = arr_msg[1];
                string msg_data = arr_msg[2];

                bool found = false;

                // Scans newest first, under the lock the send loop takes to add to the list.
                lock (DsUdpData.m_already_send_msgs)
                for (int i = DsUdpData.m_already_send_msgs.Count - 1; i > -1; i--)
                {
                    DsUdpData.DSMSG msg = (DsUdpData.DSMSG)DsUdpData.m_already_send_msgs[i];
                    if (msg_guid == msg.GUID)
                    {
                        found = true;
                        // The handler runs while the list lock is held, so the send loop's Add
                        // waits until it returns.
                        msg.EVENTSENDER.RequestSender(new DsUdpData.DSMSG
                        {
                            COMMAND = msg_command,
                            GUID = msg_guid,
                            CUSTOM = msg_data,
                            EVENTSENDER = msg.EVENTSENDER
                        });
                        // The entry is removed so that a second reply with the same GUID falls
                        // through to MessagePoster.
                        DsUdpData.m_already_send_msgs.RemoveAt(i);
                        break;
                    }
                }

                if (!found)
                {
                    // EVENTSENDER is left null here, because unsolicited messages have no request
                    // object.
                    DsUdpData.DSMSG msg = new DsUdpData.DSMSG
                    {
                        COMMAND = msg_command,
                        GUID = msg_guid,
                        CUSTOM = msg_data
                    };

                    DsUdpData.MessagePoster.RequestMessage(msg);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("AnalysisData异常：" + ex.Message, true);
            }
        }


        public void Dispose()
        {
            try
            {
                // The flag is cleared before the socket closes, so the loop usually ends at its
                // own check.
                m_flag = false;
                m_udpClient.Close();
            }
            catch (Exception ex)
            {

            }
        }

    }

    /// <summary>
    /// 发送UDP信息
    /// </summary>
    public class DsUdpSend
    {
        /// <summary>
        /// This single shared instance is created by InitUdpServer.
        /// </summary>
        public static DsUdpSend m_DsUdpSend;

        /// <summary>
        /// True while some caller's thread is running StartSendMessage.
        /// </summary>
        private bool m_bRunning;

        UdpClient m_udpClient;

        IPEndPoint m_target_IP;

        public DsUdpSend()
        {
            // Port 0 lets the OS pick the local sending port, so replies are not tied to it; they
            // are received on the receiver's fixed port.
            m_udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
        }

        public void SendMessage(DsUdpData.DSMSG msg)
        {
            try
            {
                // The send loop runs on the caller's thread until the queue empties, so
                // SendMessage blocks for that time. The enqueue and the flag are taken under the
                // same lock under which the loop clears the flag.
                bool bStart;
                lock (this)
                {
                    DsUdpData.m_wait_send_msgs.Enqueue(msg);
                    // Only the caller that finds no loop running starts one; every other caller
                    // just enqueues and returns.
                    bStart = m_bRunning == false;
                    m_bRunning = true;
                }
                if (bStart)
                {
                    StartSendMessage();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SendMessage异常：" + ex.Message, true);
            }
        }

        private void StartSendMessage()
        {
            try
            {
                while (this.m_bRunning)
                {
                    // Clearing m_bRunning ends the loop; the next SendMessage starts a fresh one.
                    // It is cleared under SendMessage's lock only while the queue is still
                    // empty, so a message enqueued meanwhile is sent by this loop.
                    if (DsUdpData.m_wait_send_msgs.Count <= 0)
                    {
                        lock (this)
                        {
                            // Example: the queue is empty, so this evaluates to false. If
                            // SendMessage had enqueued in the meantime, it evaluates to true and
                            // the loop keeps going.
                            this.m_bRunning = DsUdpData.m_wait_send_msgs.Count > 0;
                        }
                        Thread.Sleep(1);
                    }
                    else
                    {
                        lock (DsUdpData.m_wait_send_msgs)
                        {
                            DsUdpData.DSMSG msg;
                            DsUdpData.m_wait_send_msgs.TryDequeue(out msg);

                            // The remote address is fixed, and the port comes from each message.
                            m_target_IP = new IPEndPoint(IPAddress.Parse(UDPPORT.IP_REMOTE),
                                                           msg.TARGETPORT);
                            // Example: COMMAND "A", GUID "g" and empty CUSTOM are sent as "A$g$",
                            // which the receiver splits into three parts.
                            byte[] sendbytes = System.Text.Encoding.UTF8.GetBytes(
                                               msg.COMMAND + "$" + msg.GUID + "$" + msg.CUSTOM);

                            //带回传的需要记录下来
                            if (msg.EVENTSENDER != null)
                            {
                                // Recorded before sending, so even a very fast reply finds the
                                // message.
                                lock (DsUdpData.m_already_send_msgs)
                                {
                                    DsUdpData.m_already_send_msgs.Add(msg);
                                }
                            }
                            m_udpClient.Send(sendbytes, sendbytes.Length, m_target_IP);
                        }
                        Thread.Sleep(1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing the flag lets the next SendMessage start a new loop; messages still
                // queued wait until then.
                this.m_bRunning = false;
                InfoLog.write("StartSendMessage异常：" + ex.Message+"\r\n"+ex.StackTrace, true);
            }

        }
    }
}
