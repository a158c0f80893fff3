/*
 * Holds the state shared by sender and receiver: the DSMSG record, the queue of messages waiting
 * to be sent, the sent messages awaiting replies matched by GUID, and one shared poster for
 * unmatched messages.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace LessonPreparationToolAddIn.UDPHandler.UDPProtocol
{
    public class DsUdpData
    {
        public struct DSMSG
        {
            public string GUID;
            public string COMMAND;
            public string CUSTOM;

            public int TARGETPORT;
            public DsUdpCustomObject EVENTSENDER;
        }

        public static ConcurrentQueue<DSMSG> m_wait_send_msgs = new ConcurrentQueue<DSMSG>();
        public static List<DSMSG> m_already_send_msgs = new List<DSMSG>();

        public static DsUdpCustomObject MessagePoster = new DsUdpCustomObject();
    }
}
