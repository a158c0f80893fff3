namespace ToolBrowser.ObteRix
{
    /// <summary>
    /// Commands SubjectToolEditForm sends to the add-in (StaticFunctionHelper.SendMsg).
    /// </summary>
    public class MsgConst
    {
        public const string MSG_RIASEGOTOP = "MSG_RIASEGOTOP";
        public const string MSG_ADD_SUBJECTMUTIABLE_TOOL = "MSG_ADD_SUBJECTMUTIABLE_TOOL";
    }
}
