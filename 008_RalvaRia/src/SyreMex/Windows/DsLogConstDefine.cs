namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// Log texts and button ids of the teaching window (each constant holds its own name), and
    /// m_selectMethod, the broadcast mark's idle value "0" (no broadcast running).
    /// </summary>
    public static partial class DsLogConstDefine
    {
        public const string m_selectstuscores = "m_selectstuscores";
        public const string m_subuploadUCTool = "m_subuploadUCTool";
        public const string m_subvotepersonUCTool = "m_subvotepersonUCTool";
        public const string m_subadvideoUCTool = "m_subadvideoUCTool";
        public const string m_subbasicinfoUCTool = "m_subbasicinfoUCTool";
        public const string m_subeditvideoUCTool = "m_subeditvideoUCTool";
        public const string m_EndQuestionLog_ColseToolExp = "m_EndQuestionLog_ColseToolExp";
        public const string m_PageBtnIsCanUseExp = "m_PageBtnIsCanUseExp";
        public const string m_LeftBtnConditonExp = "m_LeftBtnConditonExp";
        public const string m_RightBtnConditonExp = "m_RightBtnConditonExp";
        public const string m_CloseThreeToolGridEventExp = "m_CloseThreeToolGridEventExp";
        public const string m_MouseInteractionBtnMouseEnterEventExp = "m_MouseInteractionBtnMouseEnterEventExp";
        public const string m_MouseInteractionBtnMouseLeaveEventExp = "m_MouseInteractionBtnMouseLeaveEventExp";
        public const string m_InClassMoreToolsEndBtnId = "m_InClassMoreToolsEndBtnId";
        public const string m_InClassToolsEndBtnId = "m_InClassToolsEndBtnId";
        public const string m_selectMethod = "0";
        public const string m_manyScreenBroadCastMark = "m_manyScreenBroadCastMark";
        public const string m_phoneTips = "m_phoneTips";
        public const string m_classScreenBroadCastMark = "m_classScreenBroadCastMark";
        public const string m_classTips = "m_classTips";
        public const string m_notice = "m_notice";
        public const string m_know = "m_know";
        public const string m_currentControlScreenProhibitsOperation = "m_currentControlScreenProhibitsOperation";
        public const string m_DownLoad = "m_DownLoad";
        public const string m_CurrentInClassTool = "m_CurrentInClassTool";
        public const string m_operationIsComplete = "m_operationIsComplete";
        public const string m_KnowAndEit = "m_KnowAndEit";
        public const string m_KeepAndExit = "m_KeepAndExit";
        public const string m_CloseThenStudy = "m_CloseThenStudy";
        public const string m_CloseAllLessonToolsExp = "m_CloseAllLessonToolsExp";
        public const string m_noClassOnlineStudents = "m_noClassOnlineStudents";
        public const string m_noSwitchingModes = "m_noSwitchingModes";
        public const string m_noPOBScreening = "m_noPOBScreening";
        public const string m_noSwitchingModes2 = "m_noSwitchingModes2";
        public const string m_ScreenProcessName = "m_ScreenProcessName";
        public const string m_ScreenStreamingRelExe = "m_ScreenStreamingRelExe";
        public const string m_ZWQualityParameter = "m_ZWQualityParameter";
        public const string m_OnClick_ScreenBroadcastBtnExp = "m_OnClick_ScreenBroadcastBtnExp";
    }
}
