/*
 * Declares an empty UDPCommands class for the UDP protocol.
 */
namespace ToolBrowser.UDPHandler.UDPProtocol
{
    class UDPCommands
    {
    }
}
