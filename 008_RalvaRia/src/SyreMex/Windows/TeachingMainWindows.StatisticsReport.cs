using RalvaRia.SyreMex.Data;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using Application = System.Windows.Application;
using Screen = System.Windows.Forms.Screen;

namespace RalvaRia.SyreMex.Windows
{
    public partial class TeachingMainWindows : Window, IDisposable
    {
        /// <summary>
        /// Timer handler that rebuilds the whole lesson report from the shared statistics state on
        /// every tick. Nothing is accumulated between ticks, so each report is a full snapshot
        /// rather than a delta. Online, it hands the JSON to background uploads; offline, it keeps
        /// only the latest JSON in m_StatictisData. NoInlining keeps this method as its own stack
        /// frame, so the stack trace logged in the catch names it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendStatisticalInfo(object sender, ElapsedEventArgs e)
        {
            try
            {
                // With a token error the tick does nothing at all: no report is built, stored or
                // uploaded, and nothing is logged. The next tick checks again.
                if (SysInfoData.m_staticsysinfodata.m_bIsTokenError)
                {
                    return;
                }
                JObject jObject = new JObject();
                jObject["class_id"] = SysInfoData.m_staticsysinfodata.m_StartClassID;
                // Invariant culture keeps the date separators and digits fixed whatever the
                // machine's regional settings are. The same format is used for every timestamp in
                // this report.
                jObject["start_class"] = SysInfoData.m_staticsysinfodata.m_DateTimeStartClass.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                jObject["start_time"] = SysInfoData.m_staticsysinfodata.m_DTStartTime;
                // Server time is read once here and reused for both time_offset and the report
                // timestamp, so those two values agree with each other. The later duration
                // calculation reads the clock again and can differ from this value by the time
                // spent in between.
                DateTime currentServerTime = StaticFunctionHelper.GetCurrentServerTime();
                DateTime epoch = DateTime.Parse("1970-01-01 00:00:00");
                // Both instants are measured from the same 1970 base, so the base cancels out in
                // the subtraction. If the class started at 09:00:00 and server time is 09:12:30,
                // startClassSeconds is s, serverSeconds is s + 750, and time_offset is 750 seconds.
                int startClassSeconds = (int)(SysInfoData.m_staticsysinfodata.m_DateTimeStartClass - epoch).TotalSeconds;
                int serverSeconds = (int)(currentServerTime - epoch).TotalSeconds;
                jObject["time_offset"] = serverSeconds - startClassSeconds;
                jObject[EncodedStrings.Get(106746)] = SysInfoData.m_staticsysinfodata.m_BeenOnlineList.Count;
                jObject[EncodedStrings.Get(106772)] = SysInfoData.m_staticsysinfodata.m_allstulist.Count;
                jObject[EncodedStrings.Get(101438)] = SysInfoData.m_staticsysinfodata.m_currentclassid;
                // The school name is added to the class name only when it differs from the user's
                // own school and is not empty. The own-school and empty cases both send the bare
                // class name.
                if (SysInfoData.m_staticsysinfodata.m_currentSchoolName == UserInfo.s_school_name)
                {
                    jObject[EncodedStrings.Get(100598)] = SysInfoData.m_staticsysinfodata.m_currentclassname;
                }
                else if (SysInfoData.m_staticsysinfodata.m_currentSchoolName != "")
                {
                    jObject[EncodedStrings.Get(100598)] = SysInfoData.m_staticsysinfodata.m_currentclassname + EncodedStrings.Get(88242) + SysInfoData.m_staticsysinfodata.m_currentSchoolName + EncodedStrings.Get(106796);
                }
                else
                {
                    jObject[EncodedStrings.Get(100598)] = SysInfoData.m_staticsysinfodata.m_currentclassname;
                }
                jObject[EncodedStrings.Get(49762)] = SysInfoData.m_staticsysinfodata.m_xqID;
                jObject[EncodedStrings.Get(106802)] = currentServerTime.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                jObject[EncodedStrings.Get(100638)] = UserInfo.s_person_id;
                int validDuration;
                // Offline only: each stored resource-use entry is Base64 text holding one JSON
                // object. One entry that fails to decode or parse throws, and the whole tick's
                // report is dropped in the catch below.
                if (SystemConfigInfo.s_IsOffline)
                {
                    JArray jArray = new JArray();
                    foreach (string item in this.LResourseUseInfo)
                    {
                        JObject jObject2 = JObject.Parse(StaticFunctionHelper.Base64ToStr(item));
                        jArray.Add(jObject2);
                    }
                    jObject[EncodedStrings.Get(106830)] = jArray;
                }
                // DateTime.MinValue means the valid-time start was never set. In that case the
                // start timestamp key is left out and the duration is sent as 0. Otherwise the
                // duration is whole seconds from that start to the current server time; for
                // example, a start 300.9 s ago gives 300.
                if (SysInfoData.m_staticsysinfodata.m_validTimeStart != DateTime.MinValue)
                {
                    jObject[EncodedStrings.Get(106864)] = SysInfoData.m_staticsysinfodata.m_validTimeStart.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                    validDuration = (int)(StaticFunctionHelper.GetCurrentServerTime() - SysInfoData.m_staticsysinfodata.m_validTimeStart).TotalSeconds;
                    jObject[EncodedStrings.Get(106896)] = validDuration;
                }
                else
                {
                    jObject[EncodedStrings.Get(106896)] = 0;
                }
                jObject[EncodedStrings.Get(106936)] = SysInfoData.m_staticsysinfodata.m_resourceUseNum;
                jObject[EncodedStrings.Get(106960)] = DataStatisticsController.m_DataStatisticsController.m_VoteInfoList.Count;
                jObject[EncodedStrings.Get(106972)] = DataStatisticsController.m_DataStatisticsController.m_SharePicList.Count;
                jObject[EncodedStrings.Get(106992)] = DataStatisticsController.m_DataStatisticsController.m_CollectPicList.Count;
                jObject[EncodedStrings.Get(107016)] = DataStatisticsController.m_DataStatisticsController.m_CutPicQuestionList.Count;
                jObject[EncodedStrings.Get(107056)] = SysInfoData.m_staticsysinfodata.m_groupScoreNum;
                jObject[EncodedStrings.Get(107080)] = SysInfoData.m_staticsysinfodata.m_MagnifierNum;
                jObject[EncodedStrings.Get(107108)] = SysInfoData.m_staticsysinfodata.m_SpotlightNum;
                jObject[EncodedStrings.Get(107136)] = SysInfoData.m_staticsysinfodata.m_TimerWinNum;
                jObject[EncodedStrings.Get(107162)] = DataStatisticsController.m_DataStatisticsController.m_WhiteboardList.Count;
                jObject[EncodedStrings.Get(107192)] = SysInfoData.m_staticsysinfodata.m_ClassroomStatisticNum;
                jObject[EncodedStrings.Get(107242)] = SysInfoData.m_staticsysinfodata.m_SubjectToolUseNum;
                jObject[EncodedStrings.Get(107274)] = SysInfoData.m_staticsysinfodata.m_CutPicNum;
                jObject[EncodedStrings.Get(107304)] = SysInfoData.m_staticsysinfodata.m_RecordScreenNum;
                // The class type maps to 0 or 1. Any type that matches neither string also falls
                // through to the default of 0.
                int classTypeCode = 0;
                if (SysInfoData.m_staticsysinfodata.m_currentclasstype == EncodedStrings.Get(908))
                {
                    classTypeCode = 0;
                }
                else if (SysInfoData.m_staticsysinfodata.m_currentclasstype == EncodedStrings.Get(10948))
                {
                    classTypeCode = 1;
                }
                jObject[EncodedStrings.Get(107338)] = classTypeCode;
                JArray jArray2 = new JArray();
                // Online IDs are copied one by one so the report holds its own JArray and not a
                // reference to the live list.
                foreach (string beenOnline in SysInfoData.m_staticsysinfodata.m_BeenOnlineList)
                {
                    jArray2.Add(beenOnline);
                }
                jObject[EncodedStrings.Get(107384)] = jArray2;
                JArray jArray3 = new JArray();
                foreach (SubjectToolInfo subjectTool in DataStatisticsController.m_DataStatisticsController.m_SubjectToolList)
                {
                    JObject jObject3 = new JObject();
                    jObject3[EncodedStrings.Get(107408)] = subjectTool.SubjectURL;
                    jObject3["subject_name"] = subjectTool.SubjectName;
                    jObject3["extension"] = subjectTool.SubjectExtension;
                    jObject3["interaction_time"] = subjectTool.InteractionTime;
                    jArray3.Add(jObject3);
                }
                jObject[EncodedStrings.Get(107512)] = jArray3;
                JArray jArray4 = new JArray();
                // Each lesson-package attribute is a JSON string that is parsed again on every
                // tick. The optional key becomes an empty string when it is absent, so the
                // composed name still has the prefix directly followed by the key value.
                foreach (string lessionpackage_attribute in SysInfoData.m_staticsysinfodata.m_lessionpackage_attributes)
                {
                    JObject jObject4 = JObject.Parse(lessionpackage_attribute);
                    JObject jObject5 = new JObject();
                    jObject5["md5"] = jObject4[EncodedStrings.Get(107546)];
                    string text = "";
                    // Property() is checked first so a missing key yields "" rather than the text
                    // of a null token.
                    if (jObject4.Property(EncodedStrings.Get(49338)) != null)
                    {
                        text = jObject4[EncodedStrings.Get(49338)].ToString();
                    }
                    jObject5[EncodedStrings.Get(55974)] = EncodedStrings.Get(107566) + text + jObject4[EncodedStrings.Get(49382)] + EncodedStrings.Get(107572) + jObject4[EncodedStrings.Get(55974)];
                    jObject5["create_time"] = jObject4[EncodedStrings.Get(49408)];
                    jArray4.Add(jObject5);
                }
                jObject[EncodedStrings.Get(107578)] = jArray4;
                if (SystemConfigInfo.s_IsOffline)
                {
                    string courseFileText = "";
                    // Offline only, and only when the selected-course file exists. A missing file
                    // leaves that key out of the report entirely; it does not write an empty
                    // value.
                    if (File.Exists(SysInfoData.m_staticsysinfodata.m_SelectCoursePath + EncodedStrings.Get(55932)))
                    {
                        StaticFunctionHelper.ReadTxtFile(SysInfoData.m_staticsysinfodata.m_SelectCoursePath + EncodedStrings.Get(55932), ref courseFileText);
                        JObject jObject6 = JObject.Parse(courseFileText);
                        string text3 = "";
                        if (jObject6.Property(EncodedStrings.Get(49338)) != null)
                        {
                            text3 = jObject6[EncodedStrings.Get(49338)].ToString();
                        }
                        if (jObject6.Property(EncodedStrings.Get(49382)) != null)
                        {
                            string text4 = jObject6[EncodedStrings.Get(49382)].ToString();
                            // When the name already begins with the prefix, this item's key and
                            // the separator, the name is not composed a second time. Only its
                            // first character is dropped, and the prefix and text3 are put in
                            // front. Otherwise the full prefix + text3 + key + separator + name
                            // string is built, matching the format used for the package attributes
                            // above.
                            if (jObject6[EncodedStrings.Get(55974)].ToString().StartsWith(EncodedStrings.Get(107566) + text4 + EncodedStrings.Get(107572)))
                            {
                                jObject6[EncodedStrings.Get(55974)] = EncodedStrings.Get(107566) + text3 + jObject6[EncodedStrings.Get(55974)].ToString().Substring(1);
                            }
                            else
                            {
                                jObject6[EncodedStrings.Get(55974)] = EncodedStrings.Get(107566) + text3 + jObject6[EncodedStrings.Get(49382)] + EncodedStrings.Get(107572) + jObject6[EncodedStrings.Get(55974)];
                            }
                        }
                        else
                        {
                            jObject6[EncodedStrings.Get(55974)] = jObject6[EncodedStrings.Get(55974)];
                        }
                        jObject[EncodedStrings.Get(107636)] = jObject6;
                    }
                }
                JArray jArray5 = new JArray();
                // Quiz entries are stored as JSON strings. Only state, operation type, test type
                // and interaction time are copied, and each source key is renamed to a fixed
                // output key.
                foreach (string classTest_json in SysInfoData.m_staticsysinfodata.m_classTest_json)
                {
                    JObject jObject7 = JObject.Parse(classTest_json);
                    JObject jObject8 = new JObject();
                    jObject8["state"] = jObject7[EncodedStrings.Get(89102)];
                    jObject8["opt_type"] = jObject7[EncodedStrings.Get(89126)];
                    jObject8["test_type"] = jObject7[EncodedStrings.Get(89146)];
                    jObject8["interaction_time"] = jObject7[EncodedStrings.Get(107468)];
                    jArray5.Add(jObject8);
                }
                jObject[EncodedStrings.Get(107700)] = jArray5;
                JArray jArray6 = new JArray();
                foreach (GroupInfo grouplist in SysInfoData.m_staticsysinfodata.m_grouplist)
                {
                    jArray6.Add(grouplist.GroupID);
                }
                jObject[EncodedStrings.Get(107730)] = jArray6;
                JArray jArray7 = new JArray();
                // Same copy as for the class tests, plus three fields carried under the same key
                // they had in the source, with the source result renamed to "result".
                foreach (string selectQuestion_json in SysInfoData.m_staticsysinfodata.m_selectQuestion_json)
                {
                    JObject jObject9 = JObject.Parse(selectQuestion_json);
                    JObject jObject10 = new JObject();
                    jObject10["state"] = jObject9[EncodedStrings.Get(89102)];
                    jObject10["opt_type"] = jObject9[EncodedStrings.Get(89126)];
                    jObject10["test_type"] = jObject9[EncodedStrings.Get(89146)];
                    jObject10[EncodedStrings.Get(107752)] = jObject9[EncodedStrings.Get(107752)];
                    jObject10[EncodedStrings.Get(107770)] = jObject9[EncodedStrings.Get(107770)];
                    jObject10[EncodedStrings.Get(107798)] = jObject9[EncodedStrings.Get(107798)];
                    jObject10["result"] = jObject9[EncodedStrings.Get(107826)];
                    jObject10["interaction_time"] = jObject9[EncodedStrings.Get(107468)];
                    jArray7.Add(jObject10);
                }
                jObject[EncodedStrings.Get(107856)] = jArray7;
                JArray jArray8 = new JArray();
                // Votes nest three levels: vote, then each option, then the students who picked
                // it. An option with no voters still appears, with an empty vote_item_list.
                foreach (VoteInfo voteInfoList in DataStatisticsController.m_DataStatisticsController.m_VoteInfoList)
                {
                    JObject jObject11 = new JObject();
                    jObject11["vote_id"] = voteInfoList.VoteId;
                    jObject11["interaction_name"] = voteInfoList.InteractionName;
                    jObject11["interaction_time"] = voteInfoList.InteractionStartTime;
                    jObject11["vote_every_person"] = voteInfoList.VoteEveryPerson;
                    jObject11["vote_limit"] = voteInfoList.VoteLimit;
                    jObject11["vote_item_num"] = voteInfoList.VoteItemNum;
                    JArray jArray9 = new JArray();
                    foreach (VoteInfo.VoteItem voteItem in voteInfoList.VoteItems)
                    {
                        JObject jObject12 = new JObject();
                        jObject12["vote_options"] = voteItem.VoteOptions;
                        JArray jArray10 = new JArray();
                        foreach (StudentInfo stu in voteItem.StuList)
                        {
                            JObject jObject13 = new JObject();
                            jObject13["person_id"] = stu.Person_ID;
                            jObject13["student_name"] = stu.Student_Name;
                            jObject13["login_name"] = stu.Login_Name;
                            jArray10.Add(jObject13);
                        }
                        jObject12["vote_item_list"] = jArray10;
                        jArray9.Add(jObject12);
                    }
                    jObject11["vote_item"] = jArray9;
                    jArray8.Add(jObject11);
                }
                jObject[EncodedStrings.Get(108100)] = jArray8;
                JArray jArray11 = new JArray();
                foreach (DataStatisticsItem stu2 in DataStatisticsController.m_DataStatisticsController.m_StuList)
                {
                    // Only students flagged as changed are sent, so an unchanged student is left
                    // out rather than sent with zero counts. The flag is read here and never reset
                    // here.
                    if (stu2.IsChanged)
                    {
                        JObject jObject14 = new JObject();
                        jObject14["student_name"] = stu2.Stu_Name;
                        jObject14["person_id"] = stu2.Stu_Person_Id;
                        jObject14["login_name"] = stu2.Stu_User;
                        jObject14["num_praise"] = stu2.GetLike_Num;
                        jObject14["num_remind"] = stu2.GetAlert_Num;
                        jObject14["num_star"] = stu2.Star_Num;
                        jObject14["num_mark"] = stu2.Mark_Num;
                        jObject14["num_medal"] = stu2.Medal_Num;
                        jObject14["s_medal"] = stu2.Medal_String;
                        jObject14["num_evaluation"] = stu2.Comments_Num;
                        jObject14["s_evaluation"] = stu2.Comments_String;
                        jObject14["total_score"] = stu2.Score_Total;
                        jArray11.Add(jObject14);
                    }
                }
                jObject[EncodedStrings.Get(108334)] = jArray11;
                JArray jArray12 = new JArray();
                foreach (DataStatisticsGroupItem group in DataStatisticsController.m_DataStatisticsController.m_GroupList)
                {
                    // Groups follow the same changed-only rule as students. The member list of a
                    // group that is sent is always included in full.
                    if (group.IsChanged)
                    {
                        JObject jObject15 = new JObject();
                        jObject15["group_name"] = group.Group_Name;
                        jObject15["group_id"] = group.Group_ID;
                        jObject15["num_praise"] = group.GetLike_Num;
                        jObject15["num_remind"] = group.GetAlert_Num;
                        jObject15["num_star"] = group.Star_Num;
                        jObject15["num_mark"] = group.Mark_Num;
                        jObject15["num_medal"] = group.Medal_Num;
                        jObject15["s_medal"] = group.Medal_String;
                        jObject15["num_evaluation"] = group.Comments_Num;
                        jObject15["s_evaluation"] = group.Comments_String;
                        jObject15["total_score"] = group.Score_Total;
                        JArray jArray13 = new JArray();
                        foreach (DataStatisticsItem grouStu in group.GroupStu_List)
                        {
                            JObject jObject16 = new JObject();
                            jObject16["person_id"] = grouStu.Stu_Person_Id;
                            jObject16["student_name"] = grouStu.Stu_Name;
                            jObject16["login_name"] = grouStu.Stu_User;
                            jArray13.Add(jObject16);
                        }
                        jObject15["group_stu_list"] = jArray13;
                        jArray12.Add(jObject15);
                    }
                }
                jObject[EncodedStrings.Get(108414)] = jArray12;
                JArray jArray14 = new JArray();
                foreach (ListenCarefullyInfo listenCarefullyList in DataStatisticsController.m_DataStatisticsController.m_ListenCarefullyList)
                {
                    JObject jObject17 = new JObject();
                    jObject17["listen_carefully_id"] = listenCarefullyList.ListenCarefullyId;
                    jObject17["interaction_name"] = listenCarefullyList.InteractionName;
                    jObject17["interaction_time"] = listenCarefullyList.InteractionStartTime;
                    jObject17["s_time_end"] = listenCarefullyList.InteractionEndTime;
                    jArray14.Add(jObject17);
                }
                jObject[EncodedStrings.Get(108540)] = jArray14;
                JArray jArray15 = new JArray();
                foreach (PushScreenInfo interactionP in DataStatisticsController.m_DataStatisticsController.m_PushScreenInfoList)
                {
                    JObject jObject18 = new JObject();
                    jObject18["interaction_name"] = interactionP.InteractionName;
                    jObject18["interaction_time"] = interactionP.InteractionTime;
                    jObject18["person_id"] = interactionP.PersonId;
                    jObject18["person_name"] = interactionP.PersonName;
                    jObject18["isTeacher"] = interactionP.isTeacher;
                    jArray15.Add(jObject18);
                }
                jObject[EncodedStrings.Get(108628)] = jArray15;
                JArray jArray16 = new JArray();
                foreach (RandomSelectInfo randomSelectList in DataStatisticsController.m_DataStatisticsController.m_RandomSelectList)
                {
                    JObject jObject19 = new JObject();
                    jObject19["random_select_id"] = randomSelectList.RandomSelectId;
                    jObject19["interaction_name"] = randomSelectList.InteractionName;
                    jObject19["interaction_time"] = randomSelectList.InteractionTime;
                    JArray jArray17 = new JArray();
                    foreach (StuPicInfo selectItem in randomSelectList.SelectItems)
                    {
                        JObject jObject20 = new JObject();
                        jObject20[EncodedStrings.Get(108692)] = selectItem.PersonId;
                        jObject20[EncodedStrings.Get(108708)] = selectItem.PersonName;
                        // Group id and name are attached to each selected person only when the
                        // random selection is of type 3. The type itself is written on every
                        // selection entry.
                        if (randomSelectList.m_Type == 3)
                        {
                            jObject20["group_id"] = selectItem.GroupId;
                            jObject20["group_name"] = selectItem.GroupName;
                        }
                        jArray17.Add(jObject20);
                    }
                    jObject19["select_item"] = jArray17;
                    jObject19[EncodedStrings.Get(2608)] = randomSelectList.m_Type;
                    jArray16.Add(jObject19);
                }
                jObject[EncodedStrings.Get(108754)] = jArray16;
                JArray jArray18 = new JArray();
                foreach (CollectPicInfo collectPicList in DataStatisticsController.m_DataStatisticsController.m_CollectPicList)
                {
                    JObject jObject21 = new JObject();
                    jObject21["interaction_name"] = collectPicList.InteractionName;
                    jObject21["collect_pic_id"] = collectPicList.CollectPicId;
                    jObject21["interaction_time"] = collectPicList.InteractionTime;
                    jObject21["send_type"] = collectPicList.SendType;
                    JArray jArray19 = new JArray();
                    // The group list is filled only when SendType is 1. For every other send type
                    // an empty array is still written, so the key is always present.
                    if (collectPicList.SendType == 1)
                    {
                        foreach (GroupInfo sendGroup in collectPicList.SendGroupList)
                        {
                            jArray19.Add(sendGroup.GroupID);
                        }
                    }
                    jObject21["group_list"] = jArray19;
                    JArray jArray20 = new JArray();
                    foreach (StuPicInfo collectPicStu in collectPicList.StuPicList)
                    {
                        JObject jObject22 = new JObject();
                        jObject22["person_id"] = collectPicStu.PersonId;
                        jObject22["person_name"] = collectPicStu.PersonName;
                        JArray jArray21 = new JArray();
                        foreach (string picFileInfo in collectPicStu.PicFileInfoList)
                        {
                            jArray21.Add(picFileInfo);
                        }
                        jObject22["pic_list"] = jArray21;
                        jArray20.Add(jObject22);
                    }
                    jObject21["stu_pic_list"] = jArray20;
                    jArray18.Add(jObject21);
                }
                jObject[EncodedStrings.Get(108876)] = jArray18;
                JArray jArray22 = new JArray();
                foreach (SharePicInfo sharePicList in DataStatisticsController.m_DataStatisticsController.m_SharePicList)
                {
                    JObject jObject23 = new JObject();
                    jObject23["share_pic_id"] = sharePicList.SharePicId;
                    jObject23["interaction_name"] = sharePicList.InteractionName;
                    jObject23["send_type"] = sharePicList.SendType;
                    jObject23["interaction_time"] = sharePicList.InteractionTime;
                    JArray jArray23 = new JArray();
                    // Same SendType rule as for collected pictures: group IDs only for type 1, and
                    // an empty array otherwise.
                    if (sharePicList.SendType == 1)
                    {
                        foreach (GroupInfo sendGroup2 in sharePicList.SendGroupList)
                        {
                            jArray23.Add(sendGroup2.GroupID);
                        }
                    }
                    jObject23["group_list"] = jArray23;
                    JArray jArray24 = new JArray();
                    foreach (StuPicInfo stuPic in sharePicList.StuPicList)
                    {
                        JObject jObject24 = new JObject();
                        jObject24["person_id"] = stuPic.PersonId;
                        jObject24["person_name"] = stuPic.PersonName;
                        JArray jArray25 = new JArray();
                        foreach (string picFileInfo2 in stuPic.PicFileInfoList)
                        {
                            jArray25.Add(picFileInfo2);
                        }
                        jObject24["pic_list"] = jArray25;
                        jArray24.Add(jObject24);
                    }
                    jObject23["stu_pic_list"] = jArray24;
                    JArray jArray26 = new JArray();
                    foreach (string questionStem in sharePicList.QuestionStem)
                    {
                        jArray26.Add(questionStem);
                    }
                    jObject23["question_stem"] = jArray26;
                    jArray22.Add(jObject23);
                }
                jObject[EncodedStrings.Get(108960)] = jArray22;
                JArray jArray27 = new JArray();
                foreach (CutPicQuestionInfo cutPicQuestionList in DataStatisticsController.m_DataStatisticsController.m_CutPicQuestionList)
                {
                    JObject jObject25 = new JObject();
                    jObject25["cut_pic_question_id"] = cutPicQuestionList.CutPicQuestionId;
                    jObject25["interaction_name"] = cutPicQuestionList.InteractionName;
                    jObject25["interaction_time"] = cutPicQuestionList.InteractionTime;
                    jObject25["send_type"] = cutPicQuestionList.SendType;
                    JArray jArray28 = new JArray();
                    // Same SendType rule. Question stems are gathered here but written after the
                    // student list; key order does not change the JSON meaning.
                    if (cutPicQuestionList.SendType == 1)
                    {
                        foreach (GroupInfo sendGroup3 in cutPicQuestionList.SendGroupList)
                        {
                            jArray28.Add(sendGroup3.GroupID);
                        }
                    }
                    jObject25["group_list"] = jArray28;
                    JArray jArray29 = new JArray();
                    foreach (string questionStem2 in cutPicQuestionList.QuestionStem)
                    {
                        jArray29.Add(questionStem2);
                    }
                    JArray jArray30 = new JArray();
                    foreach (StuPicInfo stuPic2 in cutPicQuestionList.StuPicList)
                    {
                        JObject jObject26 = new JObject();
                        jObject26["person_id"] = stuPic2.PersonId;
                        jObject26["person_name"] = stuPic2.PersonName;
                        jObject26["select_option"] = stuPic2.SelectAnswer;
                        jObject26[EncodedStrings.Get(109052)] = stuPic2.AnswerTime;
                        jObject26["group_id"] = stuPic2.GroupId;
                        JArray jArray31 = new JArray();
                        foreach (string picFileInfo3 in stuPic2.PicFileInfoList)
                        {
                            jArray31.Add(picFileInfo3);
                        }
                        jObject26["pic_list"] = jArray31;
                        jArray30.Add(jObject26);
                    }
                    jObject25["stu_pic_list"] = jArray30;
                    jObject25["question_stem"] = jArray29;
                    jObject25["answer_type"] = cutPicQuestionList.AnswerType;
                    jObject25["subject"] = cutPicQuestionList.Subject;
                    jObject25["right_answer"] = cutPicQuestionList.RightAnswer;
                    jObject25["answer_way"] = cutPicQuestionList.AnswerWay;
                    jArray27.Add(jObject25);
                }
                jObject[EncodedStrings.Get(109166)] = jArray27;
                JArray jArray32 = new JArray();
                foreach (WhiteboardInfo whiteboardList in DataStatisticsController.m_DataStatisticsController.m_WhiteboardList)
                {
                    JObject jObject27 = new JObject();
                    jObject27["whiteboard_id"] = whiteboardList.WhiteboardId;
                    jObject27["interaction_name"] = whiteboardList.InteractionName;
                    jObject27["interaction_time"] = whiteboardList.InteractionTime;
                    jObject27["question_stem"] = whiteboardList.QuestionStem;
                    // The group-send flag and the send lists are assigned as they are, with no
                    // per-item copy loop. Their JSON shape is whatever Newtonsoft produces from
                    // those values.
                    jObject27[EncodedStrings.Get(107752)] = whiteboardList.isGroupSend;
                    jObject27[EncodedStrings.Get(107770)] = whiteboardList.SendGroupList;
                    jObject27["send_stu_list"] = whiteboardList.SendStuList;
                    JArray jArray33 = new JArray();
                    foreach (StuPicInfo stuPic3 in whiteboardList.StuPicList)
                    {
                        JObject jObject28 = new JObject();
                        jObject28["person_id"] = stuPic3.PersonId;
                        jObject28["person_name"] = stuPic3.PersonName;
                        jObject28["select_option"] = stuPic3.SelectAnswer;
                        jArray33.Add(jObject28);
                    }
                    jObject27["stu_pic_list"] = jArray33;
                    jArray32.Add(jObject27);
                }
                jObject[EncodedStrings.Get(109258)] = jArray32;
                // The class file list goes into the report only offline, like the resource-use and
                // course entries above.
                if (SystemConfigInfo.s_IsOffline)
                {
                    JArray jArray34 = new JArray();
                    foreach (ClassFileInfo classFileList in DataStatisticsController.m_DataStatisticsController.m_ClassFileList)
                    {
                        JObject jObject29 = new JObject();
                        jObject29["state"] = classFileList.EntityType;
                        jObject29["test_type"] = classFileList.EntityName;
                        jArray34.Add(jObject29);
                    }
                    jObject[EncodedStrings.Get(109290)] = jArray34;
                }
                // The report is serialized once, and that one string is used for both the upload
                // path and the offline path.
                string reportJson = jObject.ToString();
                if (!SystemConfigInfo.s_IsOffline)
                {
                    // The upload runs on a background thread, so it does not keep the process
                    // alive on exit and does not block the timer. Neither the thread nor the task
                    // is awaited, so this method returns before either finishes, and a failure in
                    // them is not caught here.
                    new Thread(UploadClassInfo)
                    {
                        IsBackground = true
                    }.Start(reportJson);
                    // This second upload is queued on the thread pool separately and does not take
                    // the report string.
                    Task.Run(delegate
                    {
                        UploadOperCodeClassInfo();
                    });
                }
                else
                {
                    // Offline keeps only the most recent report. Each tick overwrites the previous
                    // one.
                    m_StatictisData = reportJson;
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the report, such as a bad stored JSON string, is only
                // logged with its message and stack trace. That tick sends and stores nothing, and
                // the next tick starts from scratch.
                InfoLog.write(EncodedStrings.Get(109320) + ex.Message + EncodedStrings.Get(4116) + ex.StackTrace, true);
            }
        }
    }

}
