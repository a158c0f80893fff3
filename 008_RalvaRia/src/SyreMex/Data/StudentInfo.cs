/*
 * Plain data records for a classroom program. They cover interactive activities (voting,
 * listening, screen pushing, random picking, photo collection and sharing, picture questions,
 * whiteboard and subject tools), statistics rows per student and per group, rosters of students
 * and groups, and answer records. Six of the activity records take a fresh id from
 * Guid.NewGuid().GetGuidString() when constructed. All nine stamp a time from
 * StaticFunctionHelper.GetCurrentTime(), so that time is the moment of construction unless a
 * caller overwrites it. Records nest: vote items, groups and picture records hold lists of
 * StudentInfo or StuPicInfo. Apart from constructor defaults, the only logic is in the two
 * statistics rows, whose IsChanged setters bump one shared static counter.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Data
{
    //互动小程序相关内容开始
    public class VoteInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VoteInfo()
        {
            // GetGuidString comes from RalvaRia.DSUtil; each new vote gets its own id at
            // construction.
            VoteId = Guid.NewGuid().GetGuidString();
            InteractionName = "";
            InteractionStartTime = StaticFunctionHelper.GetCurrentTime();
            // VoteLimit starts at 1, while VoteEveryPerson and VoteItemNum are not set here and
            // stay at 0 until a caller fills them in.
            VoteLimit = 1;
            VoteItems = new List<VoteItem>();
        }
        public string VoteId;
        public string InteractionName;//互动名称
        public string InteractionStartTime;//互动开始时间
        public int VoteEveryPerson;//投票人的投票数量
        public int VoteLimit;//单个选项投票限制人数
        /// <summary>
        /// VoteItemNum is a separate field, and nothing in this class keeps it equal to
        /// VoteItems.Count, so code that adds or removes items must update both.
        /// </summary>
        public int VoteItemNum;//选项个数
        public List<VoteItem> VoteItems;//选项个数、内容
        /// <summary>
        /// Because VoteItem is a struct, VoteItems[i] returns a copy, so changing VoteOptions means
        /// writing a whole item back into the list. StuList is a reference, so adding a student to
        /// VoteItems[i].StuList changes the list every copy shares. A freshly made VoteItem has
        /// StuList null until a list is assigned.
        /// </summary>
        public struct VoteItem
        {
            public string VoteOptions;//选项
            public List<StudentInfo> StuList;//投票学生名单
        }
    }

    public class ListenCarefullyInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListenCarefullyInfo()
        {
            ListenCarefullyId = Guid.NewGuid().GetGuidString(); 
            InteractionName = "";
            InteractionStartTime = StaticFunctionHelper.GetCurrentTime();
            // The start time is stamped at construction, but the end time starts empty and is set
            // by nothing in this class, so it stays "" until a caller records it.
            InteractionEndTime = "";
        }
        public string ListenCarefullyId;
        public string InteractionName;//互动名称
        public string InteractionStartTime;//互动开始时间
        public string InteractionEndTime;//互动结束时间
    }

    public class PushScreenInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PushScreenInfo()
        {
            InteractionTime = StaticFunctionHelper.GetCurrentTime();
            InteractionName = "";
            PersonId = "";
            PersonName = "";
        }
        public string InteractionTime;//互动时间
        public string InteractionName;//互动名称
        public string PersonId;//个人id或班级id
        public string PersonName;//个人姓名或班级名称
        /// <summary>
        /// isTeacher is an int, not a bool, and the constructor leaves it at 0.
        /// </summary>
        public int isTeacher;
    }

    public class RandomSelectInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RandomSelectInfo()
        {
            RandomSelectId = Guid.NewGuid().GetGuidString(); 
            InteractionTime = StaticFunctionHelper.GetCurrentTime();
            InteractionName = "";
            SelectItems = new List<StuPicInfo>();
            // A new random pick defaults to m_Type 1, which is student mode by the field's own
            // note, so group mode must be chosen explicitly.
            m_Type = 1;
        }
        public string RandomSelectId;
        public string InteractionTime;//互动时间
        public string InteractionName;//互动名称
        public List<StuPicInfo> SelectItems;
        public int m_Type;//0：组模式，1：学生模式
    }

    public class CollectPicInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CollectPicInfo()
        {
            CollectPicId = Guid.NewGuid().GetGuidString(); 
            InteractionTime = StaticFunctionHelper.GetCurrentTime();
            InteractionName = "";
            StuPicList = new List<StuPicInfo>();
        }
        public string CollectPicId;
        public string InteractionTime;//互动时间
        public string InteractionName;//互动名称
        public int SendType;//0：发送按组，1：发送按学生
        /// <summary>
        /// The constructor creates StuPicList but not SendGroupList, so SendGroupList is null until
        /// a caller assigns it, and readers must check for null before iterating.
        /// </summary>
        public List<GroupInfo> SendGroupList;
        public List<StuPicInfo> StuPicList;
    }

    public class SharePicInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SharePicInfo()
        {
            SharePicId = Guid.NewGuid().GetGuidString(); 
            InteractionTime = StaticFunctionHelper.GetCurrentTime();
            InteractionName = "";
            StuPicList = new List<StuPicInfo>();
            QuestionStem = new List<string>();
        }
        public string SharePicId;
        public string InteractionTime;//互动时间
        public string InteractionName;//互动名称
        public int SendType;//0：发送按组，1：发送按学生
        /// <summary>
        /// As in CollectPicInfo, SendGroupList is left null by the constructor while StuPicList and
        /// QuestionStem start as empty lists.
        /// </summary>
        public List<GroupInfo> SendGroupList;
        public List<StuPicInfo> StuPicList;
        public List<string> QuestionStem;
    }

    public class CutPicQuestionInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CutPicQuestionInfo()
        {
            CutPicQuestionId = Guid.NewGuid().GetGuidString(); 
            InteractionTime = StaticFunctionHelper.GetCurrentTime();
            InteractionName = "";
            QuestionStem = new List<string>();
            // AnswerType, Subject and AnswerWay all default to code 1, while SendType is not set
            // and stays at 0.
            AnswerType = 1;
            Subject = 1;
            AnswerWay = 1;
            RightAnswer = "";
            StuPicList = new List<StuPicInfo>();
        }
        public string CutPicQuestionId;
        public string InteractionTime;//互动时间
        public string InteractionName;//互动名称
        /// <summary>
        /// SendGroupList below is not created by the constructor, so it remains null unless a
        /// caller assigns it, even when SendType selects group sending.
        /// </summary>
        public int SendType;//0：发送按组，1：发送按学生，2:全班
        public List<GroupInfo> SendGroupList;
        public List<string> QuestionStem;
        public int AnswerType;//1:单选，2：多选，3：问答，4：投票，5：抢答
        public int Subject;//1:语文，2：数学，3:英语，4：综合
        public int AnswerWay;//1：拍照，2:条件截图（教师端截取）
        public string RightAnswer;
        public List<StuPicInfo> StuPicList;
    }

    public class StuPicInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StuPicInfo()
        {
            PersonId = "";
            PersonName = "";
            // GroupId defaults to "", not "0", so a new record counts as neither a group answer
            // nor an individual one until a caller sets it.
            GroupId = "";
            GroupName = "";
            PicFileInfoList = new List<string>();
            SelectAnswer = "";
            AnswerTime = "";
        }
        public string PersonId;//学生个人ID
        public string PersonName;//学生名字
        public string GroupId;//组ID，"0"为个人
        public string GroupName;//组名称
        public List<string> PicFileInfoList;//学生答案附件列表
        public string SelectAnswer;//学生快问快答的选项回答
        public string AnswerTime;//学生回答时间
    }

    public class WhiteboardInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WhiteboardInfo()
        {
            // Unlike the other activity records, the whiteboard does not generate its own id;
            // WhiteboardId stays "" until a caller assigns one.
            WhiteboardId = "";
            InteractionTime = StaticFunctionHelper.GetCurrentTime();
            InteractionName = "";
            QuestionStem = "";
            StuPicList = new List<StuPicInfo>();
            // The send lists are Newtonsoft JArray objects rather than typed lists, so their
            // entries are raw JSON tokens that callers must read by key.
            SendGroupList = new Newtonsoft.Json.Linq.JArray();
            SendStuList = new Newtonsoft.Json.Linq.JArray();
        }
        public string WhiteboardId;
        public string InteractionTime;//互动时间
        public string InteractionName;//互动名称       
        public string QuestionStem;//问题，文本（保留）
        public List<StuPicInfo> StuPicList;
        /// <summary>
        /// isGroupSend is not set by the constructor, so a new whiteboard starts at 0.
        /// </summary>
        public int isGroupSend;//1：发送按组，0：随机选取
        public Newtonsoft.Json.Linq.JArray SendGroupList;
        public Newtonsoft.Json.Linq.JArray SendStuList;

    }

    public class SubjectToolInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubjectToolInfo()
        {
            InteractionTime = StaticFunctionHelper.GetCurrentTime();
            SubjectURL = "";
            SubjectName = "";
            SubjectExtension = "";
        }
        public string InteractionTime;//互动时间
        public string SubjectURL;
        public string SubjectName;  
        public string SubjectExtension;
    }

    //互动小程序相关内容结束

    public class ClassFileInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ClassFileInfo()
        {
            EntityType = "";
            EntityName = "";
        }
        public string EntityType;
        public string EntityName;

    }
    public class DataStatisticsGroupItem
    {
        /// <summary>
        /// This backing field is written only through IsChanged, so that property can count the
        /// moments when the row first becomes dirty.
        /// </summary>
        private bool _isChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataStatisticsGroupItem()
        {
            Group_Name = "";
            Group_ID = "";
            GroupStu_List = new List<DataStatisticsItem>();
            Medal_String = "";
            Comments_String = "";
        }
        public bool IsChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isChanged;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The shared counter rises only when the flag goes from false to true. For
                // example, the writes true, true, false, true raise it by 2: the second true finds
                // the flag already set, and false never lowers it.
                if (_isChanged == false)
                {
                    if (value == true)
                    {
                        SysInfoData.m_staticsysinfodata.m_ClassroomStatisticNum++;
                    }
                }
                this._isChanged = value;
            }
        }
        public bool isMultiSelect;
        public bool isSelected;
        public string Group_Name;
        public string Group_ID;
        /// <summary>
        /// The group's totals below are plain fields; nothing here sums them from GroupStu_List, so
        /// a caller must keep them in step with the member rows.
        /// </summary>
        public List<DataStatisticsItem> GroupStu_List;
        public int GetLike_Num;
        public int GetAlert_Num;
        public int Star_Num;
        public int Mark_Num;
        public int Medal_Num;
        public string Medal_String;
        public int Comments_Num;
        public string Comments_String;
        public int Score_Total;
    }
    public class DataStatisticsItem
    {
        private bool _isChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataStatisticsItem()
        {
            AvatarFileLocalPath = "";
            Stu_Name = "";
            Stu_Person_Id = "";
            Stu_User = "";
            Group_Name = "";
            Group_ID = "";
            Group_Index = "";
            Medal_String = "";
            Comments_String = "";
        }
        public bool IsChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isChanged;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This uses the same rule and the same static counter as
                // DataStatisticsGroupItem.IsChanged, so a change to a student row and a change to
                // a group row each add 1 to one shared total.
                if (_isChanged == false)
                {
                    if (value == true)
                    {
                        SysInfoData.m_staticsysinfodata.m_ClassroomStatisticNum++;
                    }
                }
                this._isChanged = value;
            }
        }
        public bool isOnline;
        public bool isMultiSelect;
        public bool isSelected;
        public string AvatarFileLocalPath;
        public string Stu_Name;
        public string Stu_Person_Id;
        public string Stu_User;
        public string Group_Name;
        public string Group_ID;
        public string Group_Index;
        public int GetLike_Num;
        public int GetAlert_Num;
        public int Star_Num;
        public int Mark_Num;
        public int Medal_Num;
        public string Medal_String;
        public int Comments_Num;
        public string Comments_String;
        public int Score_Total;
    }
    public class StudentInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StudentInfo()
        {
            Mac = "";
            AvatarFileLocalPath = "";
            AppAvatarFileid = "";
        }
        /// <summary>
        /// The Description attributes carry display text that can be read through reflection or
        /// TypeDescriptor. The constructor sets only Mac and the two avatar fields to "", leaving
        /// Class_ID, Person_ID, Student_Name, Login_Name, Sex and AvatarFileid null.
        /// </summary>
        [Description("学生班级ID")]
        public string Class_ID;
        [Description("学生个人ID")]
        public string Person_ID;
        [Description("学生姓名")]
        public string Student_Name;
        [Description("学生登录名")]
        public string Login_Name;
        [Description("学生性别")]
        public string Sex;
        [Description("学生Mac码（纸笔课堂专用）")]
        public string Mac;
        [Description("学生是否在线")]
        public bool Online;
        [Description("是否被选中")]
        public bool IsChecked;
        [Description("学生头像")]
        public string AvatarFileid;
        [Description("学生头像本地路径")]
        public string AvatarFileLocalPath;
        [Description("提供给APP学生头像下载路径")]
        public string AppAvatarFileid;
    }
    public class GroupInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GroupInfo()
        {
            GroupID = "";
            GroupName = "";
            // StuList starts empty rather than null, so a group can be iterated and filled at
            // once.
            StuList = new List<StudentInfo>();
        }
        [Description("组ID")]
        public string GroupID;
        [Description("组名称")]
        public string GroupName;
        [Description("学生列表")]
        public List<StudentInfo> StuList;
    }
    public class StuAnswerInfos
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StuAnswerInfos()
        {
        }
        [Description("学生班级名称")]
        public string Class_Name;
        [Description("学生答题用时")]
        public double Dtys;
        [Description("学生姓名")]
        public string Student_Name;
        [Description("学生答案")]
        public string Stu_Ans;
        [Description("题目ID")]
        public int Question_ID;
        [Description("学生提交时间")]
        public string Stu_End_Time;
    }
}
