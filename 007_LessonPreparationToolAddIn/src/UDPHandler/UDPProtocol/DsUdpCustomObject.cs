/*
 * Passes a received DSMSG to subscribers through one of two events. RequestSender raises
 * UDPRequestHandler, which DsUdpReceive uses for replies matched to a sent message, and
 * RequestMessage raises MessageHandler for unmatched messages.
 */
using System;

using LessonPreparationToolAddIn.ObteRix;

namespace LessonPreparationToolAddIn.UDPHandler.UDPProtocol
{
    public class DsUdpCustomObject
    {
        public delegate void UDPRequest(DsUdpData.DSMSG msg);
        public event UDPRequest UDPRequestHandler;

        public delegate void MessageFromFlex(DsUdpData.DSMSG msg);
        public event MessageFromFlex MessageHandler;

        public void RequestSender(DsUdpData.DSMSG msg)
        {
            try
            {
                // Handlers run synchronously on the caller's thread. If one throws, the later
                // subscribers are skipped and the exception is only logged.
                if (UDPRequestHandler != null) UDPRequestHandler(msg);
            }
            catch (System.Exception ex)
            {
                InfoLog.write("DsUdpCustomObject.RequestSender    " + ex.Message, true);
            }
        }
        public void RequestMessage(DsUdpData.DSMSG msg)
        {
            try
            {
                if (MessageHandler != null) MessageHandler(msg);
            }
            catch (System.Exception ex)
            {
                InfoLog.write("DsUdpCustomObject.RequestMessage    " + ex.Message, true);
            }
        }
    }
}
