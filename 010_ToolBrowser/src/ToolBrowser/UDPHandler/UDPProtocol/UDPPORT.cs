namespace ToolBrowser.UDPHandler.UDPProtocol
{
    /// <summary>
    /// Address of the add-in and the platform: all UDP traffic stays on this machine.
    /// </summary>
    public class UDPPORT
    {
        public const string IP_REMOTE = "127.0.0.1";
    }
}
