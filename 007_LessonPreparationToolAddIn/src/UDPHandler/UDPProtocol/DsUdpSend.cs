using LessonPreparationToolAddIn.ObteRix;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LessonPreparationToolAddIn.UDPHandler.UDPProtocol
{
    public class DsUdpSend
    {
        /// <summary>
        /// DsUdpSend实例
        /// </summary>
        public static DsUdpSend m_DsUdpSend;
        /// <summary>
        /// 用户交互线程控制状态
        /// </summary>
        private bool m_bRunning;
        /// <summary>
        /// udpClient对象
        /// </summary>
        private UdpClient m_udpClient;
        /// <summary>
        /// 接受端IPEndPoint对象
        /// </summary>
        private IPEndPoint m_target_IP;

        /// <summary>
        /// 构造方法
        /// </summary>
        public DsUdpSend()
        {
            // An ephemeral local port is used, so replies come back to the receiver's fixed port
            // rather than to this socket.
            m_udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
        }

        /// <summary>
        /// 向本机指定端口发送UDP信息的方法，用户可以任意调用
        /// </summary>
        /// <param name="msg">需要发送的信息</param>
        public void SendMessage(DsUdpData.DSMSG msg)
        {
            try
            {
                // The first caller drains the queue on its own thread. Callers that arrive while
                // draining is in progress only enqueue and return. The enqueue and the flag are
                // taken under the same lock under which the drain clears the flag.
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
                InfoLog.write("DsUdpSend.SendMessage    " + ex.Message, true);
            }
        }


        private void StartSendMessage()
        {
            try
            {
                while (m_bRunning)
                {
                    // An empty queue ends the drain loop. The flag is cleared under the lock
                    // SendMessage takes only while the queue is still empty, so a message
                    // enqueued meanwhile is sent by this drain.
                    if (DsUdpData.m_wait_send_msgs.Count <= 0)
                    {
                        lock (this)
                        {
                            m_bRunning = DsUdpData.m_wait_send_msgs.Count > 0;
                        }

                        Thread.Sleep(1);
                    }
                    else
                    {
                        lock (DsUdpData.m_wait_send_msgs)
                        {
                            DsUdpData.DSMSG dsmsg;
                            DsUdpData.m_wait_send_msgs.TryDequeue(out dsmsg);
                            
                            // The destination is always this machine. Only the port varies per
                            // message.
                            m_target_IP = new IPEndPoint(IPAddress.Parse("127.0.0.1"), dsmsg.TARGETPORT);
                            byte[] bytes = Encoding.UTF8.GetBytes(dsmsg.COMMAND + "$" + dsmsg.GUID + "$" + dsmsg.CUSTOM);

                            // Only messages that carry an EVENTSENDER are kept for reply matching.
                            // They are added before the send, so even a very fast reply finds
                            // its entry.
                            if (dsmsg.EVENTSENDER != null)
                            {
                                lock (DsUdpData.m_already_send_msgs)
                                {
                                    DsUdpData.m_already_send_msgs.Add(dsmsg);
                                }
                            }
                            m_udpClient.Send(bytes, bytes.Length, m_target_IP);
                            InfoLog.write("UDP发送数据   " + dsmsg.COMMAND + "$" + dsmsg.GUID + "$" + dsmsg.CUSTOM + "$" + dsmsg.TARGETPORT,true);
                        }

                        Thread.Sleep(1);
                    }
                }
            }
            catch (Exception ex)
            {
                m_bRunning = false;
                InfoLog.write("DsUdpSend.StartSendMessage    Message:" + ex.Message + "  堆栈:" + ex.StackTrace, true);
            }
        }
    }
}
