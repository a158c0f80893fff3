namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>What an uploaded picture belongs to.</summary>
    public enum UploadUrlFunctionEnum
    {
        Answer, SharePic, QuestionStem
    }
}
