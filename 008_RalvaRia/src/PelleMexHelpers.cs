namespace RalvaRia
{
    /// <summary>The helpers lesson preparation keeps for the whole program.</summary>
    public static class BaseHelper
    {
        /// <summary>The lesson assistant, started once by the first teaching window.</summary>
        public static PreLessonAssistantHelper PreLessonAssistantHelper;
    }

    /// <summary>The forms the login window can be opened for (LoginWin's show type).</summary>
    public static class DSClassForm
    {
        /// <summary>Lesson preparation with teaching: LoginWin's default show type.</summary>
        public const string TeachingComposite = "dsp";
    }
}
