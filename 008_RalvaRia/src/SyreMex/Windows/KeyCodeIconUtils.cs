namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Key codes of the teaching window's shortcut icons (each constant holds its own name).</summary>
    public static partial class KeyCodeIconUtils
    {
        public const string KeyIndex_BeginClass_PushScreen = "KeyIndex_BeginClass_PushScreen";
        public const string KeyIndex_InClass_PushScreen = "KeyIndex_InClass_PushScreen";
        public const string KeyIndex_BeginClass_Appraise = "KeyIndex_BeginClass_Appraise";
        public const string KeyIndex_InClass_Appraise = "KeyIndex_InClass_Appraise";
        public const string KeyIndex_InClass_ChangeBackGround = "KeyIndex_InClass_ChangeBackGround";
        public const string KeyIndex_InClass_ClassInfo = "KeyIndex_InClass_ClassInfo";
        public const string KeyIndex_InClass_Tools_QRCONNECT = "KeyIndex_InClass_Tools_QRCONNECT";
        public const string KeyIndex_InClass_DownloadList = "KeyIndex_InClass_DownloadList";
        public const string KeyIndex_InClass_Tools_LocalSource = "KeyIndex_InClass_Tools_LocalSource";
        public const string KeyIndex_InClass_Tools_ClassStatisticData = "KeyIndex_InClass_Tools_ClassStatisticData";
        public const string KeyIndex_BeginClass_GroupScore = "KeyIndex_BeginClass_GroupScore";
        public const string KeyIndex_InClass_GroupScore = "KeyIndex_InClass_GroupScore";
    }
}
