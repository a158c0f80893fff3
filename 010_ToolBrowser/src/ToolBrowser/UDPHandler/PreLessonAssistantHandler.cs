/*
 * Starts the UDP sender and receiver once and sends commands that expect a reply. InitUdp creates
 * both on a background thread, so Main does not wait for socket setup. SendMsgWithCallBack wraps a
 * command in a DSMSG with a fresh GUID and an event object. The send loop records that message,
 * and a reply with the same GUID is routed back to Obj_UDPRequestHandler.
 */
using System;

using System.Runtime.CompilerServices;

using System.Threading;

using ToolBrowser.UDPHandler.UDPProtocol;
using ToolBrowser.ObteRix;

namespace ToolBrowser.UDPHandler
{
    public class PreLessonAssistantHandler
    {
        //是否开启udp服务
        private static bool isInit = false;

        public static void InitUdp()
        {
            if (!isInit)
            {
                // The sockets are created off the calling thread, so InitUdp returns before
                // m_DsUdpSend and m_DsUdpReceive exist.
                Thread thread = new Thread(InitUdpServer);
                thread.IsBackground = true;
                thread.Start();
                // The flag is set once the thread starts, so later calls do nothing even if socket
                // creation fails; that failure is only logged in InitUdpServer.
                isInit = true;
            }
        }

        //页面关闭时卸载模块
        public static void UnstallUdp()
        {
            // Stops the receive loop and closes its socket. The static reference is left in place,
            // so InitUdpServer would not create a new receiver.
            if (DsUdpReceive.m_DsUdpReceive != null)
            {
                DsUdpReceive.m_DsUdpReceive.Dispose();
            }
        }


        private static void InitUdpServer()
        {
            try
            {
                //实例化
                if (DsUdpSend.m_DsUdpSend == null)
                {
                    DsUdpSend.m_DsUdpSend = new DsUdpSend();
                }
                if (DsUdpReceive.m_DsUdpReceive == null)
                {
                    DsUdpReceive.m_DsUdpReceive = new DsUdpReceive();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("InitUdpServer异常：" + ex.Message, true);
            }
        }

        //带请求回复的请求
        public static void SendMsgWithCallBack(string msgstr, string customstr = "")
        {
            // The new GUID is what the receiver matches against the second '$'-separated field of
            // a reply.
            DsUdpData.DSMSG msg = new DsUdpData.DSMSG
            {
                COMMAND = msgstr,
                GUID = Guid.NewGuid().ToString(),
                CUSTOM = customstr
            };

            DsUdpCustomObject eventSender = new DsUdpCustomObject();
            msg.EVENTSENDER = eventSender;
            // A non-null EVENTSENDER is what makes the send loop keep this message in
            // m_already_send_msgs until a reply arrives.
            eventSender.UDPRequestHandler += new DsUdpCustomObject.UDPRequest(Obj_UDPRequestHandler);

            // If no send loop is running, this call runs the loop itself and returns only once the
            // shared queue is empty.
            DsUdpSend.m_DsUdpSend.SendMessage(msg);
        }

        //响应请求
        private static void Obj_UDPRequestHandler(DsUdpData.DSMSG msg)
        {
        }



    }
}
