namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>Messages of the in-class test tool (each constant holds its own name).</summary>
    public static partial class DSTeachingToolMsgDefine
    {
        public const string DSTeachingTool_Question_ClassTest_CloseAllQuestion = "DSTeachingTool_Question_ClassTest_CloseAllQuestion";
        public const string DSTeachingTool_Head_EduInteraction = "DSTeachingTool_Head_EduInteraction";
        public const string DSTeachingTool_Question_Examminassess_CloseAllQuestion = "DSTeachingTool_Question_Examminassess_CloseAllQuestion";
        public const string DSTeachingTool_Response_EduInteraction = "DSTeachingTool_Response_EduInteraction";
    }
}
