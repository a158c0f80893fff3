namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>How a question is answered.</summary>
    public enum InteractionAnswerType
    {
        QUESTION_ANSWER_TYPE_CHOICE, QUESTION_ANSWER_TYPE_RANDOM, QUESTION_ANSWER_TYPE_PHOTO, QUESTION_ANSWER_TYPE_TEXT
    }
}
