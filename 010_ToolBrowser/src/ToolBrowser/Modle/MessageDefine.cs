namespace DSCommon.DataModle
{
    /// <summary>
    /// Commands HtmlToolForm sends to the add-in (StaticFunctionHelper.SendMsg).
    /// </summary>
    public class MessageDefine
    {
        public const string MapedFolderPath = "MapedFolderPath";
        public const string ShowHtmlWindow = "ShowHtmlWindow";
        public const string InsertHtmlTool = "InsertHtmlTool";
        public const string ExternalInsertHtmlTool = "ExternalInsertHtmlTool";
        public const string ReleaseHtmlWindow = "ReleaseHtmlWindow";
    }
}
