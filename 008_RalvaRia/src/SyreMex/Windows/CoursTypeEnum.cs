namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// The kinds of course resource the teaching window opens: the words a download's resource
    /// type (DownMsg.strResType) holds, beside "word", "excel", "text", "zip", "exe", "other", "ppt".
    /// </summary>
    public static class CoursTypeEnum
    {
        public const string CT_IMAGE = "image";
        public const string CT_MP3 = "audio";
        public const string CT_MP4 = "video";
        public const string CT_SWF = "swf";
        public const string CT_SUBJECTTOOLS = "subjecttool";
        public const string CT_DSEK = "dsek";
    }
}
