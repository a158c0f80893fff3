/*
 * Implements ISendUdpControl with only a parameterless constructor that does nothing.
 */
using LessonPreparationToolAddIn.Control.IControl;

namespace LessonPreparationToolAddIn.Control.ImpControl
{
    public class ImpSendUdpControl : ISendUdpControl
    {
        public ImpSendUdpControl()
        {
        }
    }
}
