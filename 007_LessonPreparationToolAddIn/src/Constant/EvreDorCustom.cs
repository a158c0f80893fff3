namespace LessonPreparationToolAddIn.Constant
{
    /// <summary>
    /// Ribbon button ids, shape-name prefixes and the UDP commands the add-in sends. The ids and
    /// prefixes only have to differ
    /// from each other, and the UDP command texts are this add-in's side of the loopback protocol
    /// (the tool browser on 38322 and the platform on 38320 dispatch on the same texts).
    /// </summary>
    public static class EvreDorCustom
    {
        // ribbon button ids (ButtonModel.Id / Name)
        public const string DSHQ = "DSHQ";
        public const string DSSHOW = "DSSHOW";
        public const string DSBD = "DSBD";
        public const string DSBAN = "DSBAN";
        public const string XKHD = "XKHD";
        public const string UPLOADOW = "UPLOADOW";
        public const string KAISHI = "KAISHI";
        public const string DSLi = "DSLi";
        public const string CUSTOMAPPLE = "CUSTOMAPPLE";

        // ribbon texts
        public const string LOGIN_DATA = "登录";
        public const string LOGIN_NAME1 = "";
        public const string UPDATELOGIN = "退出登录";

        // shape name/title prefixes and their separators
        public const string EXIT_URL = "EXIT_URL";
        public const string DSRE = "DSRE";
        public const string DSRENOCOLOR = "DSRENOCOLOR";
        public const string DSRENOCOLOR2 = "DSRENOCOLOR2";
        public const string DSIMAGEHIDE = "DSIMAGEHIDE";
        public const string SASOFTFS = "SASOFTFS";
        public const string SASOF = "SASOF";
        public const string QT_FILE = "QT_FILE";
        public const string SASOF_INFO_SPLIT = "|||";
        public const string SEPARATOR = "$$$";
        public const string FILESID = "";
        public const string QT_URL_TYPE = "QT_URL";
        public const string EXIT_URL_TYPE = "EXIT_URL";
        public const string PPTLAB_CMD = "\\";
        public const string PPTLAB_CMD_SEP2 = "/";

        // UDP commands to the tool browser (38322)
        public const string START_TOOLBROWSER = "START_TOOLBROWSER";
        public const string SK_INFOID = "SK_INFOID";
        public const string SC_INFOID = "SC_INFOID";
        public const string NT_INFOID = "NT_INFOID";
        public const string DZBB_INFOID = "DZBB_INFOID";
        public const string XKHD_INFO = "XKHD_INFO";
        public const string ToolID = "ToolID";
        public const string ToolURL = "ToolURL";
        public const string UPData_information = "UPData_information";
        public const string 解除全屏 = "解除全屏";

        // UDP commands to the platform (38320)
        public const string DSPLAYPPT = "DSPLAYPPT";
        public const string 动态PPT跳转 = "动态PPT跳转";
        public const string 解除锁屏 = "解除锁屏";
        public const string 开始上课 = "开始上课";
        public const string PUSH_CC = "PUSH_CC";
        public const string PUSH_CC1 = "PUSH_CC1";
    }

    public static class CONSTANT
    {
        /// <summary>CRM product id of the teaching service (授课助手).</summary>
        public const string Ds_Teachservice = "Ds_Teachservice";
        /// <summary>CRM module id of the buttons shown only for type 1 (new textbook).</summary>
        public const string Mode_Init = "Mode_Init";
    }
}
