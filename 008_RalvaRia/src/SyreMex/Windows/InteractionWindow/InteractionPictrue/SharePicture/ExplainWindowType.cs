namespace RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.SharePicture
{
    /// <summary>How the picture explain window is opened (its Type text, also the folder the explained pictures are saved in).</summary>
    public static class ExplainWindowType
    {
        public const string NORMAL = "NORMAL";
    }
}
