namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>How a question is answered; the window compares its answer-type text with these.</summary>
    public static class InteractionAnswerType
    {
        public const string QUESTION_ANSWER_TYPE_CHOICE = "QUESTION_ANSWER_TYPE_CHOICE";
        public const string QUESTION_ANSWER_TYPE_RANDOM = "QUESTION_ANSWER_TYPE_RANDOM";
        public const string QUESTION_ANSWER_TYPE_PHOTO = "QUESTION_ANSWER_TYPE_PHOTO";
        public const string QUESTION_ANSWER_TYPE_TEXT = "QUESTION_ANSWER_TYPE_TEXT";
    }
}
