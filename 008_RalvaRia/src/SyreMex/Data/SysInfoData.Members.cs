using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace RalvaRia.SyreMex.Data
{
    public partial class SysInfoData
    {
        // The session values the program reads and writes.
        public string m_lastclassid = "";
        public bool m_bMustShowBroadCast;
        public string m_syscachepath = "";
        public string m_sysuploadpath = "";
        public List<string> m_MTK = new List<string>();
        public List<string> m_avc = new List<string>();
        public List<string> m_bit = new List<string>();
        public bool m_bIsTokenError;
        public int m_Quality;
        public string m_OfflineBuildpath = "";
        public string m_SelectCoursePath = "";
        public string m_xqID = "";
        public DateTime m_ServerTime;
        public int m_countNum;
        public bool m_LastRobotPen;
        public int m_SelectBackgroud;
        public int m_SelectPenColor;
        public int m_DeleteClassFileSetting;
        public string m_teaclassinterface = "";
        public string m_StartClassID = "";
        public string m_currentclassid = "";
        public string m_currentclassname = "";
        public string m_currentSchoolId = "";
        public string m_currentSchoolName = "";
        public string m_currentclasstype = "";
        public List<GroupInfo> m_grouplist = new List<GroupInfo>();
        public List<StudentInfo> m_allstulist = new List<StudentInfo>();
        public List<StudentInfo> m_onlinestulist = new List<StudentInfo>();
        public bool m_bIsRobotPenClassRoom;
        public bool m_bIsCloudClassRoom;
        public int m_ClassType;
        public string m_sysfilepath = "";
        public string m_DTStartTime = "";
        public string m_listencarefully = "";
        public int m_WhiteboradNum;
        public string m_temppath = "";
        public bool m_connectinteractser;
        public int m_MagnifierNum;
        public int m_TimerWinNum;
        public int m_Pic_Count;
        public int m_CutPicNum;
        public string m_syshandwritepath = "";
        public string m_OfflineLocalHostpath = "";
        public string m_TeacherID = "";
        public DateTime m_validTimeStart;
        public List<string> m_lessionpackage_attributes = new List<string>();
        public int m_Movie_Count;
        public int m_RecordScreenNum;
        public int m_resourceUseNum;
        public int m_SubjectToolUseNum;
        public int m_ClassTest_Count;
        public int m_SelectQuestion_Count;
        public int m_voteNum;
        public int m_sharePicNum;
        public int m_collectPicNum;
        public int m_screenshotQuestionNum;
        public List<string> m_classTest_json = new List<string>();
        public List<string> m_selectQuestion_json = new List<string>();
        public List<string> m_BeenOnlineList = new List<string>();
        public int m_SpotlightNum;
        public int m_ClassroomStatisticNum;
        public int m_CalteLio_PicNum;
        public int m_CalteLio_MovieNum;
        public bool m_bShowBroadcastBtn;
        public bool m_isshow;
        public DateTime m_InterActionSendTime;
        public string m_allstuclasslist = "";
        public string m_CloudAllstuclasslist = "";
        public string m_teainfointerface = "";
        public string m_allclassinterface = "";
        public DateTime m_DateTimeStartClass;
        public int m_groupScoreNum;
        public double m_MaxWidth;
        public double m_MaxHeight;
        public double m_ScreenWidth;
        public JArray m_voteitems = new JArray();
        public int m_votecdt;
        public int m_votelmt;
        public string m_mqttadminprefix = "";
        public string m_classroom_id = "";
        public string m_jsanswerhandwb = "";
        public int m_groupsetingnum;
        public string[] m_fastquestionarray = new string[0];
        public int m_bIsStudentAnswer;
        public bool m_bIsUHFClassRoom;
        public bool m_bIsSmartPenClassRoom;
        public bool m_bIsTeacherPenYiTaLBBClassRoom;
        public bool m_bIsCmpApplicationClassRoom;
        public bool m_bIsNewPenPage;
        public string m_RightAnswerStr = "";
        public string m_WrongAnswerStr = "";
        public string m_StudentAnswerStr = "";
        public string bhybaseurl = "";

        /// <summary>The teacher of the class under way (the logged-in person); topics append it.</summary>
        public static string m_currenttearchid
        {
            get { return RalvaRia.ObvoTor.UserInfo.s_person_id; }
        }
        public string m_severaddress = "";

        // Message kinds, functions and topics shared by the interaction windows. Each holds its
        // own name, so sender and receiver agree.
        public const string TPCLASSDEVICED = "TPCLASSDEVICED";
        public const string TPCLASSDEVICEW = "TPCLASSDEVICEW";
        public const string TPDSDESKTOPANDWIDGET = "TPDSDESKTOPANDWIDGET";
        public const string ms_SendDataTopic = "ms_SendDataTopic";
        public const string ms_TTopic = "ms_TTopic";
        public const string ms_GroupTopic = "ms_GroupTopic";
        public const string function_ClassTest = "function_ClassTest";
        public const string t_information = "t_information";
        public const string t_ContralControlRedrect = "t_ContralControlRedrect";
        public const string function_SelectQuestion = "function_SelectQuestion";
        public const string Start = "Start";
        public const string t_studentHands = "t_studentHands";
        public const string s_create_ClassTest = "s_create_ClassTest";
        public const string s_unpublished_ClassTest = "s_unpublished_ClassTest";
        public const string s_publish_ClassTest = "s_publish_ClassTest";
        public const string Type_CollectPic = "Type_CollectPic";
        public const string Type_SharePic = "Type_SharePic";
        public const string Mqtt_topic_requestcomm = "Mqtt_topic_requestcomm";
        public const string Mqtt_topic_requestraise = "Mqtt_topic_requestraise";
        public const string Mqtt_topic_requestanswer = "Mqtt_topic_requestanswer";
        // The like act of a student's like message, as ExplainWindow reads the same message: "0" cancels, "like" likes.
        public const string CancelLike = "0";
        public const string Like = "like";
        public const string Can_like = "Can_like";
        public const string Question_Subjective = "Question_Subjective";
    }
}
