namespace RalvaRia.SyreMex.Tool.NetTools
{
    /// <summary>The kinds of JSON message the teacher console sends and receives (the original wire codes are not in the repository; the values are the declaration order).</summary>
    public enum JsonType
    {
        ReqLogin, StudentOnlineTotal, NorJsonType_ListenStatus, LessonOver, File, RemoveExplainWindow, StuListRequire, SendStuVoteRequire, CloseStuVoteRequire, SendStuQuestionRequire, ResSubStu_RespType, ResCollStu_RespType, HeroListInfo, ClassStatistics, HighLightDatas, CloseStuQuestionRequire, SendStuFirstAnswer, StuFirtAnsDone_RespType, SendStuRandomRequire, StuRandom_RespType, CallName, CloseCollPic, ClassTestExplainPic, SubPv_RespType, ClosePicExplainDoneList, VoteTimesPracticedNum, VoteTimesAreaNum, CloseReTimesNum, NorJsonType_MultiScreen, VoteMoreTimesNum, DecodeType, CanLikeOrNot, NorJsonType_BroadCast, CloudFileUrl, ConnetionCheck, ReqBreak, QuickRob, ChangeTeacherScreenQuality, AppraiseMessageBoard, ClassEndMsg, ClassInfo, ClassInfoToTeacher, StudentBook, CloseStudentBook
    }
}
