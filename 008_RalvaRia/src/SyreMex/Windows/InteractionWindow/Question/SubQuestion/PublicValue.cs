namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SubQuestion
{
    /// <summary>Shared values of the subjective-question window (each constant holds its own name).</summary>
    public static partial class PublicValue
    {
        public const string Question_Quicker = "Question_Quicker";
        public const string Opt_OpenQuestion = "Opt_OpenQuestion";
        public const string OPT_ClosedFirstAnswer = "OPT_ClosedFirstAnswer";
        public const string Question_RandomOne = "Question_RandomOne";
        public const string OPT_StartRandomStu = "OPT_StartRandomStu";
        public const string OPT_RandomCallDone = "OPT_RandomCallDone";
        public const string Question_StuAns = "Question_StuAns";
        public const string QUESTION_STUSUBMIT = "QUESTION_STUSUBMIT";
        public const string LOCALPATH_SPECITY_FILE = "LOCALPATH_SPECITY_FILE";
    }
}
