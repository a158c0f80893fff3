/*
 * Listens on loopback port 38321 on a background thread and decodes each datagram as UTF-8 text of
 * the form COMMAND$GUID$CUSTOM, parsing it on a task. A GUID found in
 * DsUdpData.m_already_send_msgs goes to that entry's EVENTSENDER, and the entry is removed. Any
 * other GUID goes to DsUdpData.MessagePoster. Dispose ends the loop.
 */
using LessonPreparationToolAddIn.ObteRix;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LessonPreparationToolAddIn.UDPHandler.UDPProtocol
{
    public class DsUdpReceive
    {
        /// <summary>
        /// 与本机其他进程通讯的实例
        /// </summary>
        public static DsUdpReceive m_DsUdpReceive;
        /// <summary>
        /// 接受线程
        /// </summary>
        private bool m_flag;
        /// <summary>
        /// udpClient对象
        /// </summary>
        private UdpClient m_udpClient;

        /// <summary>
        ///构造方法
        /// </summary>
        public DsUdpReceive()
        {
            m_flag = true;
            // Binding throws if another socket already holds this port.
            m_udpClient = new UdpClient(new IPEndPoint(IPAddress.Loopback, 38321));

            Thread thread = new Thread(new ThreadStart(StartService));
            thread.IsBackground = true;
            thread.Start();
        }

        IPEndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
        private void StartService()
        {
            try
            {
                while (m_flag)
                {
                    if (m_udpClient.Available > 0)
                    {
                        string receive = Encoding.UTF8.GetString(m_udpClient.Receive(ref endpoint));

                        // Parsing runs on the thread pool, so datagrams may be handled
                        // concurrently and out of order.
                        Task.Factory.StartNew(AnalysisData, receive);

                        Thread.Sleep(1);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("DsUdpReceive.StartService    Message:" + ex.Message + "  堆栈:" + ex.StackTrace, true);
            }
            
        }

        private void AnalysisData(object msgobject)
        {
            try
            {
                string msg = msgobject as string;
                InfoLog.write("UDP接收数据——" + msg, true);
                // Exactly two '$' separators are required. "OPEN$abc$x" gives three parts, but a
                // CUSTOM containing '$' gives more, and the datagram is dropped.
                string[] info_array = msg.Split('$');
                if (info_array.Length != 3)
                {
                    return;
                }

                string str_command = info_array[0];
                string str_guid = info_array[1];
                string str_custom = info_array[2];

                bool bAlreadyinSend = false;
                lock (DsUdpData.m_already_send_msgs)
                {
                    // The list is scanned newest first under the lock the sender takes when
                    // adding, so a duplicate GUID resolves to the latest sent entry.
                    for (int i = DsUdpData.m_already_send_msgs.Count - 1; i > -1; i--)
                    {
                        DsUdpData.DSMSG dsmsg = DsUdpData.m_already_send_msgs[i];
                        if (str_guid == dsmsg.GUID)
                        {
                            bAlreadyinSend = true;
                            // The handler runs while the list lock is held, so other adds and
                            // matches wait for it to return.
                            dsmsg.EVENTSENDER.RequestSender(new DsUdpData.DSMSG
                            {
                                COMMAND = str_command,
                                GUID = str_guid,
                                CUSTOM = str_custom,
                                EVENTSENDER = dsmsg.EVENTSENDER
                            });
                            // Each sent entry answers one reply. A later reply with the same GUID
                            // goes to MessagePoster.
                            DsUdpData.m_already_send_msgs.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (!bAlreadyinSend)
                {
                    DsUdpData.DSMSG dsmsg = new DsUdpData.DSMSG();
                    dsmsg.COMMAND = str_command;
                    dsmsg.GUID = str_guid;
                    dsmsg.CUSTOM = str_custom;
                    DsUdpData.MessagePoster.RequestMessage(dsmsg);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("DsUdpReceive.AnalysisData    " + ex.Message, true);

            }
        }

        /// <summary>
        /// 降资源释放
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Closing can make Available or Receive throw in the loop, which StartService logs
                // before it exits.
                m_flag = false;
                m_udpClient.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
