namespace RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool
{
    /// <summary>Response marks of the handwriting recognition upload (each constant holds its own name).</summary>
    public static partial class ReHttpMark
    {
        public const string http_com_success = "http_com_success";
    }
}
