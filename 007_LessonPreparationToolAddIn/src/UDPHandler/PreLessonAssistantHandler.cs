/*
 * Creates the UDP sender and receiver singletons on a background thread and sends command messages
 * to two local targets that differ only by port. InitUdp has to run before any Send method,
 * because every Send method calls straight into DsUdpSend.m_DsUdpSend, and that instance is
 * created only by InitUdpServer. Each message carries a command, a GUID and a custom string.
 */
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.UDPHandler.UDPProtocol;
using System;
using System.Threading;

namespace LessonPreparationToolAddIn.UDPHandler
{
    public class PreLessonAssistantHandler
    {        
        /// <summary>
        /// Guards InitUdp so that only the first call starts the init thread.
        /// </summary>
        private static bool isInit = false;

        #region UDP初始化
        /// <summary>
        /// udp初始化操作
        /// </summary>
        public static void InitUdp()
        {
            if (!isInit)
            {
                Thread initthread = new Thread(new ThreadStart(InitUdpServer));
                // A background thread does not keep the process alive at exit.
                initthread.IsBackground = true;
                initthread.Start();
                // The flag is set as soon as the thread starts, not when it finishes, so a later
                // call returns even if InitUdpServer failed.
                isInit = true;
            }
        }

        /// <summary>
        /// udp卸载
        /// </summary>
        public static void UnstallUdp()
        {
            // Only the receiver is disposed; the sender instance is left as it is.
            if (DsUdpReceive.m_DsUdpReceive != null)
            {
                DsUdpReceive.m_DsUdpReceive.Dispose();
            }
        }

        private static void InitUdpServer()
        {
            try
            {
                // The null checks keep existing instances, so a second run reuses them instead of
                // creating new ones.
                if (DsUdpSend.m_DsUdpSend == null)
                {
                    DsUdpSend.m_DsUdpSend = new DsUdpSend();
                }
                if (DsUdpReceive.m_DsUdpReceive == null)
                {
                    DsUdpReceive.m_DsUdpReceive = new DsUdpReceive();
                };
            }
            catch (Exception error)
            {
                // The error is logged and not rethrown, so the background thread simply ends.
                InfoLog.write("INITUDPSERVER ERROR=" + error.Message, true);
            }
        }
        #endregion

        #region 用于互动教学工具中通过UDP通信
        /// <summary>
        /// 互动教学工具发送消息
        /// </summary>
        /// <param name="command">发送数据中的大Command</param>
        /// <param name="customstr">发送数据中的自定义字符串</param>
        public static void SendMessageToToolBrowser(string command, string customstr = "")
        {
            //发送消息到互动教学工具
            UDPProtocol.DsUdpData.DSMSG m_dsmsg = new UDPProtocol.DsUdpData.DSMSG();
            m_dsmsg.COMMAND = command;
            // Each message gets a fresh GUID.
            m_dsmsg.GUID = Guid.NewGuid().ToString();
            m_dsmsg.CUSTOM = customstr;
            // Tool browser messages go to port 38322, while SendMessageToJSZS uses 38320.
            m_dsmsg.TARGETPORT = 38322;
            DsUdpSend.m_DsUdpSend.SendMessage(m_dsmsg);
        }

        public static void SendMessageToToolBrowserFromGUID(string command, string guid = "",string _custom = "")
        {
            //发送消息到互动教学工具
            UDPProtocol.DsUdpData.DSMSG m_dsmsg = new UDPProtocol.DsUdpData.DSMSG();
            m_dsmsg.COMMAND = command;
            // An empty guid is replaced by a new one. guid must not be null, since Equals is
            // called on it.
            if (guid.Equals(""))
            {
                guid = Guid.NewGuid().ToString();
            }
            m_dsmsg.GUID = guid;
            m_dsmsg.CUSTOM = _custom ;
            m_dsmsg.TARGETPORT = 38322;
            DsUdpSend.m_DsUdpSend.SendMessage(m_dsmsg);
        }

        public static void SendMessageToJSZS(string command, string customstr = "")
        {
            UDPProtocol.DsUdpData.DSMSG m_dsmsg = new UDPProtocol.DsUdpData.DSMSG();
            m_dsmsg.COMMAND = command;
            m_dsmsg.GUID = Guid.NewGuid().ToString();
            m_dsmsg.CUSTOM = customstr;
            // This is the same message as SendMessageToToolBrowser, but it targets port 38320.
            m_dsmsg.TARGETPORT = 38320;
            DsUdpSend.m_DsUdpSend.SendMessage(m_dsmsg);
        }
        #endregion
    }
}
