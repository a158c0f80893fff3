namespace RalvaRia.SyreMex.Windows
{
    /// <summary>The course panels of the teaching window.</summary>
    public enum WindowType
    {
        TASK, GUIDANCE, PLAY, COURSE, CASE
    }
}
