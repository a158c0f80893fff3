namespace CalteLio.Tools.OtherTools
{
    /// <summary>Mouse hooks of the projection window; ShowMainWindow creates it and uses no member.</summary>
    public class MouseEventTool
    {
    }
}
