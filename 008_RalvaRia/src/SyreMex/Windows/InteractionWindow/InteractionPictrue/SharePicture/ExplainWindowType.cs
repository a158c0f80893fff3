namespace RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.SharePicture
{
    /// <summary>How the picture explain window is opened.</summary>
    public enum ExplainWindowType
    {
        NORMAL
    }
}
