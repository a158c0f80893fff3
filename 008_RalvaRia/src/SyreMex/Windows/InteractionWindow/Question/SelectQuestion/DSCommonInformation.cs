namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>Shared topics of the question windows (each constant holds its own name).</summary>
    public static partial class DSCommonInformation
    {
        public static partial class SyreMex
        {
            public const string s_school_classsroom_teacher_topic = "s_school_classsroom_teacher_topic";
            public const string s_school_classroom_answer_topic = "s_school_classroom_answer_topic";
            public const string s_school_classroom_testpaper_answer_topic = "s_school_classroom_testpaper_answer_topic";
        }
    }
}
