/*
 * Records what happens during one class session so it can be reported later. A single shared
 * instance keeps the student and group rosters and one list per interaction type: votes, attention
 * checks, screen pushes, random picks, photo collection, picture sharing, annotated questions,
 * whiteboards, tools, files and operation codes. Each `AddNew…` call opens a new numbered entry,
 * and later calls such as `RefreshVoteDate`, `AddStuPic…` or `AddQuestionStem` write into the last
 * entry of that list, so an interaction must be opened before its data arrives. Roster lookups go
 * through `SysInfoData.m_staticsysinfodata.m_allstulist`. `ResetAllData` empties the per-session
 * state between classes.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;

namespace RalvaRia.SyreMex.Data
{

    /// <summary>
    /// Holds per-session interaction data behind one static instance; almost every method catches
    /// its own exceptions and writes them to `InfoLog` instead of throwing to the caller.
    /// </summary>
    public class DataStatisticsController
	{
		/// <summary>
		/// The shared instance is built when the type is first used, so the constructor and
		/// `InitDictionary` run exactly once for it.
		/// </summary>
		public static DataStatisticsController m_DataStatisticsController = new DataStatisticsController();
		/// <summary>
		/// The methods that take this lock run one at a time against each other; methods that do
		/// not take it can still run alongside them.
		/// </summary>
		private object m_lockobj = null;
		/// <summary>
		/// Flat roster copied from `StudentInfo` by `InitStus`; it is rebuilt there and not touched
		/// by `ResetAllData`.
		/// </summary>
		public List<DataStatisticsItem> m_StuList = null;
        /// <summary>
        /// Group roster with its own copies of each member, rebuilt by `InitStus` or
        /// `ResetGroupList`.
        /// </summary>
        public List<DataStatisticsGroupItem> m_GroupList = null;

		/// <summary>
		/// Maps a medal index from 0 to 5 to an image file name; filled once by `InitDictionary`.
		/// </summary>
		public Dictionary<int, string> m_MedalDictionary = null;
		/// <summary>
		/// Maps a comment index from 0 to 12 to an image file name; filled once by
		/// `InitDictionary`.
		/// </summary>
		public Dictionary<int, string> m_CommentsDictionary = null;

		/// <summary>
		/// Each interaction list below is in creation order, and the last element is the one that
		/// is currently open.
		/// </summary>
		public List<VoteInfo> m_VoteInfoList = null;
		public List<ListenCarefullyInfo> m_ListenCarefullyList = null;
		public List<PushScreenInfo> m_PushScreenInfoList = null;
		public List<RandomSelectInfo> m_RandomSelectList = null;


		public List<CollectPicInfo> m_CollectPicList = null;
		public List<SharePicInfo> m_SharePicList = null;
		public List<CutPicQuestionInfo> m_CutPicQuestionList = null;

		public List<WhiteboardInfo> m_WhiteboardList = null;

		public List<SubjectToolInfo> m_SubjectToolList = null;

        public List<ClassFileInfo> m_ClassFileList = null;

        /// <summary>
        /// Operation codes accepted by `AddOperCode`, in arrival order, including repeats that come
        /// more than a minute after the first one.
        /// </summary>
        public List<string> m_OperCodeList = null;

        /// <summary>
        /// Time each operation code was first seen, used by `AddOperCode` for its one-minute repeat
        /// filter.
        /// </summary>
        public Dictionary<string,DateTime> operCode2timeDic = null; 




		/// <summary>
		/// Builds every collection empty before `InitDictionary` runs, so no field is null after
		/// construction.
		/// </summary>
		public DataStatisticsController()
		{
			m_lockobj = new object();

            m_StuList = new List<DataStatisticsItem>();
            m_GroupList = new List<DataStatisticsGroupItem>();
            m_MedalDictionary = new Dictionary<int, string>();
            m_CommentsDictionary = new Dictionary<int, string>();

            m_VoteInfoList = new List<VoteInfo>();
            m_ListenCarefullyList = new List<ListenCarefullyInfo>();
            m_PushScreenInfoList = new List<PushScreenInfo>();
            m_RandomSelectList = new List<RandomSelectInfo>();
            m_CollectPicList = new List<CollectPicInfo>();
            m_SharePicList = new List<SharePicInfo>();
            m_CutPicQuestionList = new List<CutPicQuestionInfo>();
            m_WhiteboardList = new List<WhiteboardInfo>();
            m_SubjectToolList = new List<SubjectToolInfo>();
            m_ClassFileList = new List<ClassFileInfo>();
            m_OperCodeList = new List<string>();
            operCode2timeDic = new Dictionary<string, DateTime>();
            // Needs the two dictionaries created above; calling it a second time would throw on a
            // duplicate key.
            InitDictionary();
		}

        /// <summary>
        /// Clears per-class state in `SysInfoData` and every interaction list so a new class starts
        /// at "01" numbering again. The rosters, the icon dictionaries and `operCode2timeDic` are
        /// left as they are.
        /// </summary>
        public void ResetAllData()
        {
            // The picture, movie, class-test and select-question counters restart at 1, while the
            // vote, share, collect, screenshot and group-score counters restart at 0.
            SysInfoData.m_staticsysinfodata.m_Pic_Count = 1;
            SysInfoData.m_staticsysinfodata.m_Movie_Count = 1;
            SysInfoData.m_staticsysinfodata.m_ClassTest_Count = 1;
            SysInfoData.m_staticsysinfodata.m_SelectQuestion_Count = 1;
            SysInfoData.m_staticsysinfodata.m_voteNum = 0;
            SysInfoData.m_staticsysinfodata.m_sharePicNum = 0;
            SysInfoData.m_staticsysinfodata.m_collectPicNum = 0;
            SysInfoData.m_staticsysinfodata.m_screenshotQuestionNum = 0;
            SysInfoData.m_staticsysinfodata.m_groupScoreNum = 0;

            SysInfoData.m_staticsysinfodata.m_lessionpackage_attributes.Clear();
            SysInfoData.m_staticsysinfodata.m_classTest_json.Clear();
            SysInfoData.m_staticsysinfodata.m_selectQuestion_json.Clear();
            SysInfoData.m_staticsysinfodata.m_StartClassID = "";
            SysInfoData.m_staticsysinfodata.m_DTStartTime = "";
            SysInfoData.m_staticsysinfodata.m_BeenOnlineList.Clear();

            // `RemoveRange(0, Count)` empties each list in place, so any other code holding a
            // reference to the same list sees it empty.
            m_VoteInfoList.RemoveRange(0,m_VoteInfoList.Count);
            m_ListenCarefullyList.RemoveRange(0,m_ListenCarefullyList.Count);
            m_PushScreenInfoList.RemoveRange(0,m_PushScreenInfoList.Count);
            m_RandomSelectList.RemoveRange(0,m_RandomSelectList.Count);
            m_CollectPicList.RemoveRange(0,m_CollectPicList.Count);
            m_SharePicList.RemoveRange(0,m_SharePicList.Count);
            m_CutPicQuestionList.RemoveRange(0,m_CutPicQuestionList.Count);
            m_WhiteboardList.RemoveRange(0,m_WhiteboardList.Count);
            m_SubjectToolList.RemoveRange(0, m_SubjectToolList.Count);
            m_ClassFileList.RemoveRange(0, m_ClassFileList.Count);
            m_OperCodeList.RemoveRange(0,m_OperCodeList.Count);

            // Upload state is cleared last, after every list that refers to uploaded pictures has
            // been emptied.
            UploadPicClass.m_UploadPicClass.ResetAllList();
        }

        #region 函数

        /// <summary>
        /// Adds an operation code to `m_OperCodeList` unless the same code repeats within one
        /// minute. Nothing is recorded while offline.
        /// </summary>
        public void AddOperCode(string operCode)
        {
            try
            {

                if ( SystemConfigInfo.s_IsOffline ) //离线时记录不上
                {
                    return;
                }

                // The stored time is set only the first time a code is seen and is never moved
                // forward. Example: first call at t0 is stored; a call at t0+30s is dropped; calls
                // at t0+90s and t0+100s are both accepted because each is compared with t0.
                if ( !operCode2timeDic.Keys.Contains(operCode) )
                {
                    operCode2timeDic.Add(operCode, DateTime.Now);
                }
                else
                {
                    if ( ( DateTime.Now - operCode2timeDic[operCode] ).TotalMinutes < 1d )
                    {
                        InfoLog.write( "批改编号在1分钟内重复提交，过滤掉_" + operCode + "_" ,true);
                        return;
                    }
                }

                InfoLog.write("开始添加批改编号_" + operCode + "_" , true);
                // The code is appended only after it passes both checks above.
                m_OperCodeList.Add(operCode);
            }
            catch (Exception ex)
            {
                InfoLog.write("开始添加批改编号时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        }

        /// <summary>
        /// Rebuilds both rosters from the given lists. Group members get separate
        /// `DataStatisticsItem` copies that carry no avatar path, so the flat list and the group
        /// lists never share objects.
        /// </summary>
        public void InitStus(List<StudentInfo> stulist, List<GroupInfo> grouplist)
        {
            
            m_StuList.Clear();
            foreach (StudentInfo Item in stulist)
            {
                DataStatisticsItem p = new DataStatisticsItem();
                p.Stu_Name = Item.Student_Name;
                p.Stu_User = Item.Login_Name;
                p.Stu_Person_Id = Item.Person_ID;
                p.isOnline = Item.Online;
                p.AvatarFileLocalPath = Item.AvatarFileLocalPath;
                m_StuList.Add(p);
            }

            m_GroupList.Clear();
            foreach (GroupInfo Item in grouplist)
            {
                // The group whose ID is "0000" is left out of the statistics groups, here and in
                // `ResetGroupList`.
                if (Item.GroupID != "0000")
                {
                    DataStatisticsGroupItem p = new DataStatisticsGroupItem();
                    p.Group_Name = Item.GroupName;
                    p.Group_ID = Item.GroupID;
                    foreach (StudentInfo stu in Item.StuList)
                    {
                        DataStatisticsItem q = new DataStatisticsItem();
                        q.Stu_Name = stu.Student_Name;
                        q.Stu_User = stu.Login_Name;
                        q.Stu_Person_Id = stu.Person_ID;
                        q.isOnline = stu.Online;
                        p.GroupStu_List.Add(q);
                    }
                    m_GroupList.Add(p);
                }
            }
        }

        /// <summary>
        /// Repeats the group half of `InitStus` and leaves `m_StuList` untouched, for when only the
        /// grouping changes.
        /// </summary>
        public void ResetGroupList(List<GroupInfo> grouplist)
        {
            m_GroupList.Clear();
            foreach (GroupInfo Item in grouplist)
            {
                if (Item.GroupID != "0000")
                {
                    DataStatisticsGroupItem p = new DataStatisticsGroupItem();
                    p.Group_Name = Item.GroupName;
                    p.Group_ID = Item.GroupID;
                    foreach (StudentInfo stu in Item.StuList)
                    {
                        DataStatisticsItem q = new DataStatisticsItem();
                        q.Stu_Name = stu.Student_Name;
                        q.Stu_User = stu.Login_Name;
                        q.Stu_Person_Id = stu.Person_ID;
                        q.isOnline = stu.Online;
                        p.GroupStu_List.Add(q);
                    }
                    m_GroupList.Add(p);
                }
            }
        }

		/// <summary>
		/// Fills the fixed index-to-image tables. The integer keys are the indexes stored elsewhere
		/// for medals and comments.
		/// </summary>
		private void InitDictionary()
		{
			m_MedalDictionary.Add(0, "奖杯.png");
			m_MedalDictionary.Add(1, "铜牌.png");
			m_MedalDictionary.Add(2, "十字勋章.png");
			m_MedalDictionary.Add(3, "徽章.png");
			m_MedalDictionary.Add(4, "银牌.png");
			m_MedalDictionary.Add(5, "金牌.png");

			m_CommentsDictionary.Add(0, "critic_bb.png");
			m_CommentsDictionary.Add(1, "excellent_bb.png");
			m_CommentsDictionary.Add(2, "good_job_bb.png");
			m_CommentsDictionary.Add(3, "perfect_bb.png");
			m_CommentsDictionary.Add(4, "super_bb.png");
			m_CommentsDictionary.Add(5, "try_bb.png");
			m_CommentsDictionary.Add(6, "well never seen_bb.png");
		    m_CommentsDictionary.Add(7, "well_bb.png");
			m_CommentsDictionary.Add(8, "you_are_genius_bb.png");
			m_CommentsDictionary.Add(9, "wonderful!_bb.png");
			m_CommentsDictionary.Add(10, "unstoppable_bb.png");
			m_CommentsDictionary.Add(11, "there_goes_bb.png");
			m_CommentsDictionary.Add(12, "smile_bb.png");
		}

        /// <summary>
        /// Opens a new vote with one empty voter list per option, in the order given. Its name ends
        /// in a sequence number padded to two digits: with 0 earlier votes it gets "01", with 9 it
        /// gets "10", and with 99 it gets "100", because `PadLeft` never truncates.
        /// </summary>
        public void AddNewVote(int voteeveryperson,int votelimit,int voteitemnum,List<string> voteitems)
        {
            try
            {
                VoteInfo vi = new VoteInfo();
                vi.InteractionName = "投票" + ( m_VoteInfoList.Count + 1).ToString().PadLeft(2,'0');
                vi.VoteEveryPerson = voteeveryperson;
                vi.VoteLimit = votelimit;
                vi.VoteItemNum = voteitemnum;
                foreach ( string Item in voteitems )
                {
                    // Options are matched later by their exact text in `RefreshVoteDate`, so two
                    // options with the same text would only ever receive votes on the first one.
                    VoteInfo.VoteItem p = new VoteInfo.VoteItem();
                    p.VoteOptions = Item;
                    p.StuList = new List<StudentInfo>();
                    vi.VoteItems.Add(p);
                }
                m_VoteInfoList.Add(vi);
            }
            catch (Exception ex)
            {
                InfoLog.write("添加投票时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        }

        /// <summary>
        /// Applies one student's ballot JSON to the most recent vote. The JSON must have a
        /// `login_name` and a `vote_options` array of option strings. Parse errors and missing keys
        /// are logged, and the ballot is dropped.
        /// </summary>
        public void RefreshVoteDate(string json)
        {
            lock (m_lockobj)
            {
                try
                {
                    // A ballot that arrives before any vote is opened is ignored.
                    if ( m_VoteInfoList.Count > 0 )
                    {
                        VoteInfo vi = m_VoteInfoList[m_VoteInfoList.Count - 1];

                        JObject jo = JObject.Parse(json);
                        string user = jo["login_name"].ToString();
                        JArray ja = (JArray)jo["vote_options"];
                        StudentInfo si = null;
                        // Finds the voter by login name; if no student matches, `si` stays null
                        // and that null is what gets added to the chosen options.
                        foreach (StudentInfo Item in SysInfoData.m_staticsysinfodata.m_allstulist)
                        {
                            if (Item.Login_Name == user)
                            {
                                si = Item;
                                break;
                            }
                        }
                        // Each selected string adds the voter to the first option whose text
                        // matches exactly. Strings that match no option are skipped, and a string
                        // sent twice adds the voter twice.
                        foreach ( var Item in ja )
                        {
                            string val = (string)Item;
                            for ( int i = 0 ; i < vi.VoteItems.Count;i++ )
                            {
                                VoteInfo.VoteItem p = vi.VoteItems[i];
                                if ( p.VoteOptions == val )
                                {
                                    p.StuList.Add(si);
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("刷新投票信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }

        /// <summary>
        /// Opens a new attention-check entry named with the next two-digit number; its end time is
        /// set later by `StopListenCarefully`.
        /// </summary>
        public void AddNewListenCarefully()
        {
            try
            {
                ListenCarefullyInfo li = new ListenCarefullyInfo();
                li.InteractionName = "认真听讲" + ( m_ListenCarefullyList.Count + 1).ToString().PadLeft(2,'0');
                m_ListenCarefullyList.Add(li);
            }
            catch (Exception ex)
            {
                InfoLog.write("添加认真听讲交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        }
        /// <summary>
        /// Stamps the end time on the most recent attention check only; with no entries it does
        /// nothing, and calling it again overwrites the time.
        /// </summary>
        public void StopListenCarefully()
        {
            try
            {
                if ( m_ListenCarefullyList.Count > 0 )
                {
                    m_ListenCarefullyList[m_ListenCarefullyList.Count - 1].InteractionEndTime = StaticFunctionHelper.GetCurrentTime();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("停止认真听讲交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        }
        /// <summary>
        /// Records one screen push as a new entry, naming it after either the teacher or the
        /// student found by login.
        /// </summary>
        public void AddNewPushScreenInfo(string user,bool isteacher)
        {
            lock (m_lockobj)
            {
                try
                {
                    PushScreenInfo psi = new PushScreenInfo();
                    psi.InteractionName = "学习交流" + ( m_PushScreenInfoList.Count + 1).ToString().PadLeft(2,'0');
                    psi.isTeacher = isteacher ? 1 : 0;
                    // For the teacher, the `user` argument is ignored and identity comes from the
                    // static `UserInfo` fields.
                    if ( isteacher )
                    {
                        psi.PersonId = UserInfo.s_person_id;
                        psi.PersonName = UserInfo.s_person_name;
                    }
                    else
                    {
                        // If no student has this login name, the entry is still added with its
                        // person fields left at their defaults.
                        foreach (StudentInfo Item in SysInfoData.m_staticsysinfodata.m_allstulist)
                        {
                            if (Item.Login_Name == user )
                            {
                                psi.PersonId = Item.Person_ID;
                                psi.PersonName = Item.Student_Name;
                                break;
                            }
                        }
                    }
                    m_PushScreenInfoList.Add(psi);
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加学习交流交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }
        /// <summary>
        /// Records one random pick made on this side. The type decides the shape: 2 stores a single
        /// entry for group `GI` and ignores `stulist`. Any other type stores one entry per student,
        /// and type 3 also fills in each student's group. Example: type 1 with three students gives
        /// three items with no group data.
        /// </summary>
        public void AddNewRandomSelect(List<StudentInfo> stulist,GroupInfo GI,int type)
        {
            try
            {
                RandomSelectInfo rsi = new RandomSelectInfo();
                rsi.InteractionName = "随机选择" + ( m_RandomSelectList.Count + 1).ToString().PadLeft(2, '0');
                rsi.m_Type = type;

                if ( type == 2 )
                {
                    StuPicInfo p = new StuPicInfo();
                    p.PersonId = GI.GroupID;
                    p.PersonName = GI.GroupName;
                    rsi.SelectItems.Add(p);
                }
                else
                {
                    foreach (StudentInfo Item in stulist)
                    {
                        StuPicInfo p = new StuPicInfo();
                        p.PersonId = Item.Person_ID;
                        p.PersonName = Item.Student_Name;
                        if ( type == 3 )
                        {
                            // Unlike the pad version, this result is used without a null check. An
                            // exception here is logged, and the whole pick is left out.
                            GroupInfo q = StaticFunctionHelper.GetGroupInfoByPersonId(Item.Person_ID);
                            p.GroupId = q.GroupID;
                            p.GroupName = q.GroupName;
                        }
                        rsi.SelectItems.Add(p);
                    }
                }

                

                m_RandomSelectList.Add(rsi);
            }
            catch (Exception ex)
            {
                InfoLog.write("添加随机选人交互信息时发生错误：" + ex.Message + "\r\n堆栈："+ex.StackTrace , true);
            }
        }

        /// <summary>
        /// Records a random pick reported by a pad as a JSON array of objects keyed by
        /// `query_user`. Every element must be a JSON object, or the cast throws and the whole pick
        /// is dropped after logging.
        /// </summary>
        public void AddNewRandomSelectFromPad(JArray selectItems, int type)
        {
            try
            {
                RandomSelectInfo rsi = new RandomSelectInfo();
                rsi.InteractionName = "随机选择" + (m_RandomSelectList.Count + 1).ToString().PadLeft(2, '0');
                rsi.m_Type = type;

                foreach (JObject Item in selectItems)
                {
                    StuPicInfo p = new StuPicInfo();
                    string val = Item["query_user"].ToString();
                    // For types 1 and 3, `query_user` is a student login. The student is resolved,
                    // and group fields are filled only when a group is found.
                    if (type == 1 || type == 3)
                    {
                        StudentInfo si = StaticFunctionHelper.GetStuInfoByUser(val);
                        p.PersonId = si.Person_ID;
                        p.PersonName = si.Student_Name;
                        GroupInfo q = StaticFunctionHelper.GetGroupInfoByPersonId(p.PersonId);
                        if (q != null)
                        {
                            p.GroupId = q.GroupID;
                            p.GroupName = q.GroupName;
                        }
                    }
                    else if (type == 2)
                    {
                        p.PersonId = Item["query_user"].ToString();
                        p.PersonName = Item["name"].ToString();
                    }

                    // Items of any other type are still added, with their fields left empty.
                    rsi.SelectItems.Add(p);
                }

                m_RandomSelectList.Add(rsi);
            }
            catch (Exception ex)
            {
                InfoLog.write("添加随机选人交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        } 

        /// <summary>
        /// Opens a photo collection round after clearing the upload lists, so pictures from an
        /// earlier round are not carried over.
        /// </summary>
        public void AddNewCollectPic(int sendtype,List<GroupInfo> grouplist)
        {
            try
            {
                UploadPicClass.m_UploadPicClass.ResetAllList();
                CollectPicInfo cpi = new CollectPicInfo();
                cpi.InteractionName = "拍照上传" + ( m_CollectPicList.Count + 1).ToString().PadLeft(2, '0');
                cpi.SendType = sendtype;
                // Target groups are kept only when `sendtype` is 1; otherwise `SendGroupList`
                // keeps its default.
                if ( sendtype == 1 )
                {
                    cpi.SendGroupList = grouplist;
                }
                m_CollectPicList.Add(cpi);
            }
            catch (Exception ex)
            {
                InfoLog.write("添加拍照上传交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        }

        /// <summary>
        /// Attaches an uploaded picture ID to the student with this login in the most recent
        /// collection round. Pictures are grouped per student: two uploads from one student give
        /// one entry holding two IDs.
        /// </summary>
        public void AddStuPic(string picId,string user)
        {
            lock (m_lockobj)
            {
                try
                {
                    // Uploads before any round is opened, or from a login not in `m_allstulist`,
                    // leave the data unchanged.
                    if ( m_CollectPicList.Count > 0 )
                    {
                        CollectPicInfo cpi = m_CollectPicList[m_CollectPicList.Count - 1];

                        foreach (StudentInfo Item in SysInfoData.m_staticsysinfodata.m_allstulist)
                        {
                            if (Item.Login_Name == user)
                            {
                                bool isfind = false;
                                foreach ( StuPicInfo spi in cpi.StuPicList )
                                {
                                    if ( spi.PersonId == Item.Person_ID )
                                    {
                                        isfind = true;
                                        spi.PicFileInfoList.Add(picId);
                                        break;
                                    }
                                }
                                // An existing entry was updated, so leave the roster loop without
                                // creating a second entry for the same student.
                                if ( isfind )
                                {
                                    break;
                                }

                                StuPicInfo p = new StuPicInfo();
                                p.PersonId = Item.Person_ID;
                                p.PersonName = Item.Student_Name;
                                p.PicFileInfoList.Add(picId);
                                cpi.StuPicList.Add(p);
                                break;
                            }
                        }
                    }                    
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加学生图片时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }

        /// <summary>
        /// Opens a picture-sharing round; like `AddNewCollectPic`, it clears the upload lists first
        /// and keeps the groups only for `sendtype` 1.
        /// </summary>
        public void AddNewSharePic(int sendtype, List<GroupInfo> grouplist)
        {
            try
            {
                UploadPicClass.m_UploadPicClass.ResetAllList();
                SharePicInfo cpi = new SharePicInfo();
                cpi.InteractionName = "图片展示" + (m_SharePicList.Count + 1).ToString().PadLeft(2, '0');
                cpi.SendType = sendtype;
                if (sendtype == 1)
                {
                    cpi.SendGroupList = grouplist;
                }
                m_SharePicList.Add(cpi);
            }
            catch (Exception ex)
            {
                InfoLog.write("添加图片展示交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        }
        /// <summary>
        /// Appends a question stem to the most recent sharing round; with no round open, the stem
        /// is dropped.
        /// </summary>
        public void AddQuestionStem(string questionstem)
        {
            lock (m_lockobj)
            {
                try
                {
                    if (m_SharePicList.Count > 0)
                    {
                        SharePicInfo cpi = m_SharePicList[m_SharePicList.Count - 1];
                        cpi.QuestionStem.Add(questionstem);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加题干信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }
        /// <summary>
        /// Same per-student grouping as `AddStuPic`, but it writes into the most recent sharing
        /// round instead of the collection round.
        /// </summary>
        public void AddStuPic_SharePic(string picId, string user)
        {
            lock (m_lockobj)
            {
                try
                {
                    if (m_SharePicList.Count > 0)
                    {
                        SharePicInfo cpi = m_SharePicList[m_SharePicList.Count - 1];

                        foreach (StudentInfo Item in SysInfoData.m_staticsysinfodata.m_allstulist)
                        {
                            if (Item.Login_Name == user)
                            {
                                bool isfind = false;
                                foreach (StuPicInfo spi in cpi.StuPicList)
                                {
                                    if (spi.PersonId == Item.Person_ID)
                                    {
                                        isfind = true;
                                        spi.PicFileInfoList.Add(picId);
                                        break;
                                    }
                                }
                                if (isfind)
                                {
                                    break;
                                }

                                StuPicInfo p = new StuPicInfo();
                                p.PersonId = Item.Person_ID;
                                p.PersonName = Item.Student_Name;
                                p.PicFileInfoList.Add(picId);
                                cpi.StuPicList.Add(p);
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加学生图片到图片展示交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }

        /// <summary>
        /// Opens an annotated-question round after clearing the upload lists, storing the answer
        /// type, subject and answer method for later copies by `CopyLastInfo`.
        /// </summary>
        public void AddNewCutPictureQuestion(int sendtype, List<GroupInfo> grouplist, int answertype, int subject, int answerway)
        {
            try
            {
                UploadPicClass.m_UploadPicClass.ResetAllList();
                CutPicQuestionInfo cpqi = new CutPicQuestionInfo();
                cpqi.InteractionName = "批注讨论" + (m_CutPicQuestionList.Count + 1).ToString().PadLeft(2, '0');
                cpqi.SendType = sendtype;
                if (sendtype == 1)
                {
                    cpqi.SendGroupList = grouplist;
                }
                cpqi.AnswerType = answertype;
                cpqi.Subject = subject;
                cpqi.AnswerWay = answerway;
                m_CutPicQuestionList.Add(cpqi);
            }
            catch (Exception ex)
            {
                InfoLog.write("添加批注讨论交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        }
        /// <summary>
        /// Appends a stem to the most recent annotated-question round; with none open, it does
        /// nothing.
        /// </summary>
        public void AddCutPictureQuestionStem(string questionstem)
        {
            lock (m_lockobj)
            {
                try
                {
                    if (m_CutPicQuestionList.Count > 0)
                    {
                        CutPicQuestionInfo cpqi = m_CutPicQuestionList[m_CutPicQuestionList.Count - 1];
                        cpqi.QuestionStem.Add(questionstem);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加题干信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }
        /// <summary>
        /// Records one student's reply in the most recent annotated-question round. A null `picId`
        /// means the reply is a chosen answer rather than a picture. Each student keeps one entry:
        /// chosen answers overwrite, picture IDs accumulate, and `AnswerTime` always becomes the
        /// latest `time`.
        /// </summary>
        public void AddStuPic_CutPic(string picId, string user,string time,string answer)
        {
            lock (m_lockobj)
            {
                try
                {
                    if (m_CutPicQuestionList.Count > 0)
                    {
                        CutPicQuestionInfo cpqi = m_CutPicQuestionList[m_CutPicQuestionList.Count - 1];

                        foreach (StudentInfo Item in SysInfoData.m_staticsysinfodata.m_allstulist)
                        {
                            if (Item.Login_Name == user)
                            {
                                // The group is looked up on every reply, so an existing entry's
                                // group is refreshed when one is found and left as it was when
                                // none is found.
                                GroupInfo temp_GI = StaticFunctionHelper.GetGroupInfoByUser(user);

                                bool isfind = false;
                                foreach (StuPicInfo spi in cpqi.StuPicList)
                                {
                                    if (spi.PersonId == Item.Person_ID)
                                    {
                                        isfind = true;
                                        // A new `answer` replaces any earlier selection, while a
                                        // new picture is added alongside earlier ones.
                                        if ( picId == null )
                                        {
                                            spi.SelectAnswer = answer;
                                        }
                                        else
                                        {
                                            spi.PicFileInfoList.Add(picId);
                                        }
                                        spi.AnswerTime = time;
                                        if (temp_GI == null)
                                        {
                                            break;
                                        }
                                        spi.GroupId = temp_GI.GroupID;
                                        spi.GroupName = temp_GI.GroupName;
                                        break;
                                    }
                                }
                                if (isfind)
                                {
                                    break;
                                }

                                StuPicInfo p = new StuPicInfo();
                                p.PersonId = Item.Person_ID;
                                p.PersonName = Item.Student_Name;
                                // A first reply fills either the answer or the picture list, never
                                // both, depending on whether `picId` is null.
                                if (picId == null)
                                {
                                    p.SelectAnswer = answer;
                                }
                                else
                                {
                                    p.PicFileInfoList.Add(picId);
                                }
                                p.AnswerTime = time;
                                if (temp_GI != null)
                                {
                                    p.GroupId = temp_GI.GroupID;
                                    p.GroupName = temp_GI.GroupName;
                                }
                                cpqi.StuPicList.Add(p);
                                break;
                            }
                        }
                    }                    
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加学生图片到批注讨论交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }

        //设置批改阅卷数据
        public void SetCutPicQuestionRightAnswer(string rightanswer)
        {
            // Only the most recent annotated-question round gets the right answer; with none open,
            // the value is discarded.
            lock (m_lockobj)
            {
                try
                {
                    if (m_CutPicQuestionList.Count > 0)
                    {
                        m_CutPicQuestionList[m_CutPicQuestionList.Count - 1].RightAnswer = rightanswer;
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置批改阅卷数据交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }
       
        /// <summary>
        /// Starts a repeat of the most recent annotated-question round: a new numbered entry copies
        /// its settings, stems, right answer and target groups, but not any student replies. With
        /// no rounds, nothing is added.
        /// </summary>
        public void CopyLastInfo()
        {
            lock (m_lockobj)
            {
                try
                {
                    if (m_CutPicQuestionList.Count > 0)
                    {
                        CutPicQuestionInfo cpqi_ys = m_CutPicQuestionList[m_CutPicQuestionList.Count - 1];

                        CutPicQuestionInfo cpqi_dy = new CutPicQuestionInfo();
                        cpqi_dy.InteractionName = "批注讨论" + (m_CutPicQuestionList.Count + 1).ToString().PadLeft(2, '0');
                        cpqi_dy.AnswerType = cpqi_ys.AnswerType;
                        cpqi_dy.AnswerWay = cpqi_ys.AnswerWay;
                        foreach ( string Item in cpqi_ys.QuestionStem )
                        {
                            cpqi_dy.QuestionStem.Add(Item);
                        }
                        cpqi_dy.RightAnswer = cpqi_ys.RightAnswer;
                        if ( cpqi_ys.SendGroupList != null )
                        {
                            // The group list is copied into a new list, but it still holds the
                            // same `GroupInfo` objects as the source round.
                            cpqi_dy.SendGroupList = new List<GroupInfo>();
                            foreach ( GroupInfo Item in cpqi_ys.SendGroupList )
                            {
                                cpqi_dy.SendGroupList.Add(Item);
                            }
                        }
                        cpqi_dy.SendType = cpqi_ys.SendType;
                        cpqi_dy.Subject = cpqi_ys.Subject;
                        m_CutPicQuestionList.Add(cpqi_dy);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("再次发起批注讨论时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }

        /// <summary>
        /// Opens an online-answer whiteboard keyed by `guid`; a second call with a guid already
        /// present is ignored. `type` "1" sends to everyone, "2" to the groups in `sendgrouplist`,
        /// and "3" to the students whose logins are in `stulist`.
        /// </summary>
        public void AddNewWhiteboard(string type, string guid, JArray stulist,JArray sendgrouplist)
        {
            lock (m_lockobj)
            {
                try
                {
                    foreach (WhiteboardInfo Item in m_WhiteboardList)
                    {
                        if (Item.WhiteboardId == guid)
                        {
                            return;
                        }
                    }
                    WhiteboardInfo wi = new WhiteboardInfo();
                    wi.InteractionName = "在线答题" + (m_WhiteboardList.Count + 1).ToString().PadLeft(2, '0');
                    wi.WhiteboardId = guid;
                    // The numeric type minus one is stored: "1" gives 0, "2" gives 1, "3" gives 2.
                    // A non-numeric type makes `int.Parse` throw, which is logged, and no
                    // whiteboard is added.
                    wi.isGroupSend = int.Parse(type) - 1;
                    if ( type != "1" )
                    {
                        if (type == "2" )
                        {
                            // The JSON array itself is stored, not a copy of its contents.
                            wi.SendGroupList = sendgrouplist;
                        }
                        else if (type == "3" )
                        {
                            foreach ( JToken item in stulist )
                            {
                                // Each login in `stulist` is turned into a person ID through the
                                // roster helper before being stored.
                                StudentInfo si = StaticFunctionHelper.GetStuInfoByUser((string)item);
                                wi.SendStuList.Add(si.Person_ID);
                            }
                        }
                    }
                    m_WhiteboardList.Add(wi);
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加白板信息交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }

        /// <summary>
        /// Routes one whiteboard upload by its `guid`; an unknown guid is ignored. Uploads from the
        /// teacher's own login, or from the literal user "images", replace the question stem. Any
        /// other user is treated as a student answer.
        /// </summary>
        public void AddWhiteboardData(string guid, string user, string fileinfoid)
        {
            lock (m_lockobj)
            {
                try
                {
                    WhiteboardInfo wi = null;
                    foreach (WhiteboardInfo whiteboard in m_WhiteboardList)
                    {
                        if (whiteboard.WhiteboardId == guid)
                        {
                            wi = whiteboard;
                            break;
                        }
                    }
                    if (wi == null)
                        return;
                    // The question stem holds one value, so a later teacher upload replaces the
                    // earlier one.
                    if (user == UserInfo.s_login_name || user == "images")
                    {
                        //答题的题干
                        wi.QuestionStem = fileinfoid;

                    }
                    else
                    {
                        // Each student keeps one entry, and a later upload replaces `SelectAnswer`
                        // instead of adding to it.
                        StudentInfo stu = StaticFunctionHelper.GetStuInfoByUser(user);
                        bool isfind = false;
                        foreach (StuPicInfo spi in wi.StuPicList)
                        {
                            if (spi.PersonId == stu.Person_ID)
                            {
                                spi.SelectAnswer = fileinfoid;
                                isfind = true;
                                break;
                            }
                        }
                        if (!isfind)
                        {
                            StuPicInfo p = new StuPicInfo();
                            p.PersonId = stu.Person_ID;
                            p.PersonName = stu.Student_Name;
                            p.SelectAnswer = fileinfoid;
                            wi.StuPicList.Add(p);
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加白板数据信息交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
                }
            }
        }


        /// <summary>
        /// Appends a tool record with no sequence name and no check for duplicates; the same tool
        /// opened twice appears twice.
        /// </summary>
        public void AddNewSubjectTool(string subjecturl, string subjectname, string extension)
        {
            try
            {
                SubjectToolInfo sti = new SubjectToolInfo();
                sti.SubjectURL = subjecturl;
                sti.SubjectName = subjectname;
                sti.SubjectExtension = extension;
                m_SubjectToolList.Add(sti);
            }
            catch (Exception ex)
            {
                InfoLog.write("添加工具交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        }


        /// <summary>
        /// Appends a class-file record; like `AddNewSubjectTool`, it does not number entries or
        /// skip repeats.
        /// </summary>
        public void AddNewClassFile(string entityType, string entityName)
        {
            try
            {
                ClassFileInfo cfi = new ClassFileInfo();
                cfi.EntityType = entityType;
                cfi.EntityName = entityName;
                m_ClassFileList.Add(cfi);
            }
            catch (Exception ex)
            {
                InfoLog.write("添加课程文件交互信息时发生错误：" + ex.Message + "\r\n堆栈：" + ex.StackTrace , true);
            }
        }

        #endregion
    }
}
