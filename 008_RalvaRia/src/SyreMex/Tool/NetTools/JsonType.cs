namespace RalvaRia.SyreMex.Tool.NetTools
{
    /// <summary>
    /// The kinds of JSON message the teacher console sends (the "type" field).
    /// Where the classroom hub (ObviBex MQTTThread, its "code" field) and the
    /// console's own restore-list clean-up name the same message, its number is used: login 0, listen
    /// state 12, file 23, lesson over 33 (clears the restore list), screen broadcast 50, screen push 53,
    /// quick rob 64, student list 103. The others take free numbers from 200 on.
    /// </summary>
    public enum JsonType
    {
        ReqLogin = 0,
        StudentOnlineTotal = 200,
        NorJsonType_ListenStatus = 12,
        LessonOver = 33,
        File = 23,
        RemoveExplainWindow = 201,
        StuListRequire = 103,
        SendStuVoteRequire = 202,
        CloseStuVoteRequire = 203,
        SendStuQuestionRequire = 204,
        ResSubStu_RespType = 205,
        ResCollStu_RespType = 206,
        HeroListInfo = 207,
        ClassStatistics = 208,
        HighLightDatas = 209,
        CloseStuQuestionRequire = 210,
        SendStuFirstAnswer = 211,
        StuFirtAnsDone_RespType = 212,
        SendStuRandomRequire = 213,
        StuRandom_RespType = 214,
        CallName = 215,
        CloseCollPic = 216,
        ClassTestExplainPic = 217,
        SubPv_RespType = 218,
        ClosePicExplainDoneList = 219,
        VoteTimesPracticedNum = 220,
        VoteTimesAreaNum = 221,
        CloseReTimesNum = 222,
        NorJsonType_MultiScreen = 53,
        VoteMoreTimesNum = 223,
        DecodeType = 224,
        CanLikeOrNot = 225,
        NorJsonType_BroadCast = 50,
        CloudFileUrl = 226,
        ConnetionCheck = 227,
        ReqBreak = 228,
        QuickRob = 64,
        ChangeTeacherScreenQuality = 229,
        AppraiseMessageBoard = 230,
        ClassEndMsg = 231,
        ClassInfo = 232,
        ClassInfoToTeacher = 233,
        StudentBook = 234,
        CloseStudentBook = 235
    }
}
