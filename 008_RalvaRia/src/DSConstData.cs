namespace RalvaRia
{
    /// <summary>Flags and keys exchanged with the PowerPoint helper (each constant holds its own name).</summary>
    public static partial class DSConstData
    {
        public const string Flag_Gotoeek2003 = "Flag_Gotoeek2003";
        public const string Flag_StartToolApp = "Flag_StartToolApp";
        public const string Flag_FenPingControl = "Flag_FenPingControl";
        public const string Flag_IsFenping = "Flag_IsFenping";
        /// <summary>The add-in's start-class command (its EvreDorCustom.开始上课 on 38320).</summary>
        public const string Flag_ALIVE_2003 = "开始上课";
        public const string Flag_NotifyAlive = "Flag_NotifyAlive";
        public const string Flag_WordConfig = "Flag_WordConfig";
        public const string DS_WORD_HEIGHT = "DS_WORD_HEIGHT";
        public const string DS_WORD_WIDTH = "DS_WORD_WIDTH";
        public const string DS_WORD_TOP = "DS_WORD_TOP";
        public const string Flag_UpLoadProcess = "Flag_UpLoadProcess";
        public const string DS_UPLOADPROCESS_ALLCOUNT = "DS_UPLOADPROCESS_ALLCOUNT";
        public const string DS_UPLOADPROCESS_CURRENT = "DS_UPLOADPROCESS_CURRENT";
        public const string Flag_StopDownload_2003 = "Flag_StopDownload_2003";
        public const string Flag_ChangeClassType = "Flag_ChangeClassType";
        public const string Flag_StartState_2003 = "Flag_StartState_2003";
        public const string Flag_sync3_2003 = "Flag_sync3_2003";
        public const string OpenOperateWord = "OpenOperateWord";
        public const string Flag_ScreenShot_2003 = "Flag_ScreenShot_2003";
    }
}
