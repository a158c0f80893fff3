namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>
    /// What an uploaded picture belongs to, compared with the teaching window's current function
    /// (CurrntFun). Sharing pictures sets CurrntFun to "share"; the other two values hold their
    /// own names.
    /// </summary>
    public static class UploadUrlFunctionEnum
    {
        public const string Answer = "Answer";
        public const string SharePic = "share";
        public const string QuestionStem = "QuestionStem";
    }
}
