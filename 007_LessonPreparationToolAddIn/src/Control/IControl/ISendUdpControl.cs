namespace LessonPreparationToolAddIn.Control.IControl
{
    /// <summary>Marker of the UDP send control (ImpSendUdpControl); it declares no members.</summary>
    public interface ISendUdpControl
    {
    }
}
