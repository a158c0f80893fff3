/*
 * Declares an empty internal UDPCommands class in the UDP protocol namespace.
 */
namespace LessonPreparationToolAddIn.UDPHandler.UDPProtocol
{
    class UDPCommands
    {
    }
}
