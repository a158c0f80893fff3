namespace RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool
{
    /// <summary>Result codes of the signature request and its parsing (GetWebMessage.GetSignatureInfos: 0 = parsed, 1 = empty, 4 = bad reply).</summary>
    public static partial class ReHttpMark
    {
        public const int http_com_success = 0;
    }
}
