namespace RalvaRia.SyreMex.Windows
{
    /// <summary>The kinds of course resource the teaching window opens.</summary>
    public enum CoursTypeEnum
    {
        CT_IMAGE, CT_MP3, CT_MP4, CT_SWF, CT_SUBJECTTOOLS, CT_DSEK
    }
}
