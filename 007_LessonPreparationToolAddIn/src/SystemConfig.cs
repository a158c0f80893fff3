namespace LessonPreparationToolAddIn
{
    /// <summary>
    /// Server paths and names the upload view uses (appended to SystemConfigInfo.s_server). The
    /// course-package paths are the ones the main program's upload window calls.
    /// </summary>
    public static class SystemConfig
    {
        public const string C_Notice_All_WMH = "/cfg/date";
        public const string S_COURSE_PACKAGE_RESTYPE = "/preparation/package/{0}/slide_lesson_plan/ceiling/init?r={1}";
        public const string C_COURSE_PACKAGE_CONDITION = "/preparation/structure/package?teacher_id={0}&scheme_id={1}&stage_id={2}&structure_id={3}&volume_id={4}";
        public const string C_COURSE_PACKAGE_SAVE = "/preparation/package";
        public const string C_RESOURCE_UPLOAD = "/resource/upload";
        public const string C_RESOURCE_UPLOAD_NEW = "/resource/upload/new";
        public const string S_RESOURCE_UPLOAD_MAP = "/resource/upload/map";
        public const string C_DEFUALT_RequestEncoding = "utf-8";
        /// <summary>Start of the signature request sent to /client.api.resource; the JSON follows.</summary>
        public const string COMMON_GET_CONTENT = "method=resource&act=get_assign&content=";
        /// <summary>Appended after the file fields; its last character is dropped by the caller.</summary>
        public const string C_GET_OSS_SIGNATURE_CONTENT = ",\"type\": \"PUT\",";
        public const string C_PPT4_NAME = ".ppt4";
        public const string C_PPTX_NAME = ".flppt";
    }

    public static class IdealPlatFormDefine
    {
        /// <summary>Tree node type of a chapter.</summary>
        public const string CHAPTER = "chapter";
    }
}
