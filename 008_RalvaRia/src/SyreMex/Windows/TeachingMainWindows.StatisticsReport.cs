/*
 * Builds one class-statistics report as a JSON object on each elapsed timer tick, then either
 * uploads it or keeps it for later. SendStatisticalInfo reads class, user and counter state from
 * the shared SysInfoData.m_staticsysinfodata and
 * DataStatisticsController.m_DataStatisticsController objects, and it reads offline resource-use
 * entries from this window's LResourseUseInfo. It copies that state into a nested JObject: scalar
 * counters first, then one array per kind of interaction. When SystemConfigInfo.s_IsOffline is
 * false, the serialized text goes to UploadClassInfo on a background thread and
 * UploadOperCodeClassInfo runs on the thread pool. When offline, the text is stored in
 * m_StatictisData instead, and some extra offline-only sections are added to the report. Any
 * exception during building is logged and does not leave the handler, so a bad entry drops only
 * that tick's report.
 */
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
        /// NoInlining keeps this handler as its own method and its own stack frame, so the stack
        /// trace written by the catch block names it directly. The (object, ElapsedEventArgs)
        /// signature lets it be attached to a System.Timers.Timer Elapsed event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendStatisticalInfo(object sender, ElapsedEventArgs e)
        {
            // The whole build sits in one try block. Any parse error in a stored JSON string or a
            // failed file read therefore abandons the entire report for this tick; nothing partial
            // is uploaded or stored.
            try
            {
                // When the shared token-error flag is set, nothing is built, uploaded or stored,
                // and m_StatictisData keeps whatever it last held.
                if (SysInfoData.m_staticsysinfodata.m_bIsTokenError)
                {
                    return;
                }
                // The root object that every following section is added to. Its keys are written
                // in this order, and that order is kept in the serialized text.
                JObject jObject = new JObject();
                jObject["class_id"] = SysInfoData.m_staticsysinfodata.m_StartClassID;
                // start_class is written as invariant-culture text in year-month-day
                // hour:minute:second form, so the format does not change with the machine's
                // regional settings. start_time is copied from a separate field as it is.
                jObject["start_class"] = SysInfoData.m_staticsysinfodata.m_DateTimeStartClass.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                jObject["start_time"] = SysInfoData.m_staticsysinfodata.m_DTStartTime;
                // Server time is read once here and reused for time_offset and for the timestamp
                // under the key from EncodedStrings.Get(106802). The valid-duration calculation
                // further down reads the server time again.
                DateTime currentServerTime = StaticFunctionHelper.GetCurrentServerTime();
                DateTime epoch = DateTime.Parse("1970-01-01 00:00:00");
                // Both instants are measured from the same 1970 base, so the base cancels out in
                // the subtraction. If the class started at 09:00:00 and server time is 09:12:30,
                // startClassSeconds is s, serverSeconds is s + 750, and time_offset is 750 seconds.
                int startClassSeconds = (int)(SysInfoData.m_staticsysinfodata.m_DateTimeStartClass - epoch).TotalSeconds;
                // Casting TotalSeconds to int drops the fractional part, so time_offset is a whole
                // number of seconds.
                int serverSeconds = (int)(currentServerTime - epoch).TotalSeconds;
                jObject["time_offset"] = serverSeconds - startClassSeconds;
                // This count and the array built later from the same m_BeenOnlineList come from
                // one list. Their sizes match unless the list changes while this method is
                // running.
                jObject[EncodedStrings.Get(106746)] = SysInfoData.m_staticsysinfodata.m_BeenOnlineList.Count;
                jObject[EncodedStrings.Get(106772)] = SysInfoData.m_staticsysinfodata.m_allstulist.Count;
                jObject[EncodedStrings.Get(101438)] = SysInfoData.m_staticsysinfodata.m_currentclassid;
                // The class name is sent alone when the current school matches the logged-in
                // user's school, or when the current school name is empty. Only a different,
                // non-empty school name is joined into the text between the two EncodedStrings
                // pieces.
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
                // validDuration is assigned only when a valid start time is set. Otherwise the
                // report carries 0 under the same key.
                int validDuration;
                // In offline mode, each stored resource-use entry is Base64 text. It is decoded to
                // a string and then parsed as a JSON object. An entry that is not valid JSON after
                // decoding throws, which ends the whole report.
                if (SystemConfigInfo.s_IsOffline)
                {
                    JArray resourceUses = new JArray();
                    foreach (string item in this.LResourseUseInfo)
                    {
                        JObject resourceUse = JObject.Parse(StaticFunctionHelper.Base64ToStr(item));
                        resourceUses.Add(resourceUse);
                    }
                    jObject[EncodedStrings.Get(106830)] = resourceUses;
                }
                // DateTime.MinValue marks "no valid start recorded". For example, a start of
                // 10:00:00 with a server time of 10:05:00 gives 300 seconds. An unset start gives
                // 0.
                if (SysInfoData.m_staticsysinfodata.m_validTimeStart != DateTime.MinValue)
                {
                    jObject[EncodedStrings.Get(106864)] = SysInfoData.m_staticsysinfodata.m_validTimeStart.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                    // GetCurrentServerTime is called again here instead of reusing
                    // currentServerTime, so this duration can be measured from a slightly later
                    // instant than time_offset.
                    validDuration = (int)(StaticFunctionHelper.GetCurrentServerTime() - SysInfoData.m_staticsysinfodata.m_validTimeStart).TotalSeconds;
                    jObject[EncodedStrings.Get(106896)] = validDuration;
                }
                else
                {
                    jObject[EncodedStrings.Get(106896)] = 0;
                }
                // The counters from here to the class-type code are copied as plain numbers. Some
                // are stored counters; others are the Count of DataStatisticsController lists that
                // are also written out in detail further down.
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
                // The code starts at 0. It becomes 1 only when the class type equals the second
                // encoded value, so both the first encoded value and any unrecognized type are
                // reported as 0.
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
                // The been-online entries are copied one by one into a new JArray, so the report
                // holds its own array rather than a reference to the shared list.
                JArray beenOnlineIds = new JArray();
                foreach (string beenOnline in SysInfoData.m_staticsysinfodata.m_BeenOnlineList)
                {
                    beenOnlineIds.Add(beenOnline);
                }
                jObject[EncodedStrings.Get(107384)] = beenOnlineIds;
                JArray subjectTools = new JArray();
                // Each subject tool becomes a small object with its URL, name, extension and
                // interaction time. Other fields of SubjectToolInfo are not sent.
                foreach (SubjectToolInfo subjectTool in DataStatisticsController.m_DataStatisticsController.m_SubjectToolList)
                {
                    JObject subjectToolEntry = new JObject();
                    subjectToolEntry[EncodedStrings.Get(107408)] = subjectTool.SubjectURL;
                    subjectToolEntry["subject_name"] = subjectTool.SubjectName;
                    subjectToolEntry["extension"] = subjectTool.SubjectExtension;
                    subjectToolEntry["interaction_time"] = subjectTool.InteractionTime;
                    subjectTools.Add(subjectToolEntry);
                }
                jObject[EncodedStrings.Get(107512)] = subjectTools;
                JArray lessonPackages = new JArray();
                // Each lesson-package attribute is stored as a JSON string and parsed again here.
                // Only md5, a composed name value and create_time are copied into the new object.
                foreach (string lessionpackage_attribute in SysInfoData.m_staticsysinfodata.m_lessionpackage_attributes)
                {
                    JObject packageAttribute = JObject.Parse(lessionpackage_attribute);
                    JObject lessonPackage = new JObject();
                    lessonPackage["md5"] = packageAttribute[EncodedStrings.Get(107546)];
                    string text = "";
                    // The property under key 49338 may be absent. In that case text stays empty
                    // and contributes nothing to the composed value.
                    if (packageAttribute.Property(EncodedStrings.Get(49338)) != null)
                    {
                        text = packageAttribute[EncodedStrings.Get(49338)].ToString();
                    }
                    // The composed value is the prefix from 107566, then the optional text, then
                    // the value under 49382, then the separator from 107572, then the original
                    // value under 55974. For example, with text empty, the result is prefix, 49382
                    // value, separator, 55974 value. A missing 49382 property contributes empty
                    // text to the concatenation.
                    lessonPackage[EncodedStrings.Get(55974)] = EncodedStrings.Get(107566) + text + packageAttribute[EncodedStrings.Get(49382)] + EncodedStrings.Get(107572) + packageAttribute[EncodedStrings.Get(55974)];
                    lessonPackage["create_time"] = packageAttribute[EncodedStrings.Get(49408)];
                    lessonPackages.Add(lessonPackage);
                }
                jObject[EncodedStrings.Get(107578)] = lessonPackages;
                // The selected-course section is added only offline, and only when the course file
                // exists. Online reports, or a missing file, leave the key out entirely.
                if (SystemConfigInfo.s_IsOffline)
                {
                    string courseFileText = "";
                    if (File.Exists(SysInfoData.m_staticsysinfodata.m_SelectCoursePath + EncodedStrings.Get(55932)))
                    {
                        // ReadTxtFile fills courseFileText through the ref parameter. The text
                        // must parse as a JSON object, or the report is abandoned.
                        StaticFunctionHelper.ReadTxtFile(SysInfoData.m_staticsysinfodata.m_SelectCoursePath + EncodedStrings.Get(55932), ref courseFileText);
                        JObject selectCourse = JObject.Parse(courseFileText);
                        string text3 = "";
                        if (selectCourse.Property(EncodedStrings.Get(49338)) != null)
                        {
                            text3 = selectCourse[EncodedStrings.Get(49338)].ToString();
                        }
                        // When the 49382 property exists, the value under 55974 is rewritten so
                        // that it carries the prefix and the text3 value. When the property is
                        // absent, the value is kept as it was.
                        if (selectCourse.Property(EncodedStrings.Get(49382)) != null)
                        {
                            string text4 = selectCourse[EncodedStrings.Get(49382)].ToString();
                            // This branch applies when the value already starts with prefix +
                            // 49382 value + separator. It keeps everything after the first
                            // character and puts the prefix and text3 in front. For example, with
                            // text3 empty, the existing value is kept except for its first
                            // character, which is replaced by the prefix.
                            if (selectCourse[EncodedStrings.Get(55974)].ToString().StartsWith(EncodedStrings.Get(107566) + text4 + EncodedStrings.Get(107572)))
                            {
                                selectCourse[EncodedStrings.Get(55974)] = EncodedStrings.Get(107566) + text3 + selectCourse[EncodedStrings.Get(55974)].ToString().Substring(1);
                            }
                            else
                            {
                                // Otherwise the full composed form is built from the prefix,
                                // text3, the 49382 value, the separator and the original 55974
                                // value, the same as the lesson-package name above.
                                selectCourse[EncodedStrings.Get(55974)] = EncodedStrings.Get(107566) + text3 + selectCourse[EncodedStrings.Get(49382)] + EncodedStrings.Get(107572) + selectCourse[EncodedStrings.Get(55974)];
                            }
                        }
                        else
                        {
                            selectCourse[EncodedStrings.Get(55974)] = selectCourse[EncodedStrings.Get(55974)];
                        }
                        // The whole selected-course object is sent, including every property it
                        // read from the file, not only the rewritten one.
                        jObject[EncodedStrings.Get(107636)] = selectCourse;
                    }
                }
                JArray classTests = new JArray();
                // Each class test is stored as a JSON string and parsed again here. Four source
                // fields are renamed to state, opt_type, test_type and interaction_time.
                foreach (string classTest_json in SysInfoData.m_staticsysinfodata.m_classTest_json)
                {
                    JObject classTestSource = JObject.Parse(classTest_json);
                    JObject classTest = new JObject();
                    classTest["state"] = classTestSource[EncodedStrings.Get(89102)];
                    classTest["opt_type"] = classTestSource[EncodedStrings.Get(89126)];
                    classTest["test_type"] = classTestSource[EncodedStrings.Get(89146)];
                    classTest["interaction_time"] = classTestSource[EncodedStrings.Get(107468)];
                    classTests.Add(classTest);
                }
                jObject[EncodedStrings.Get(107700)] = classTests;
                JArray groupIds = new JArray();
                // Only the group IDs are sent here. Group details appear later only for groups
                // marked as changed.
                foreach (GroupInfo grouplist in SysInfoData.m_staticsysinfodata.m_grouplist)
                {
                    groupIds.Add(grouplist.GroupID);
                }
                jObject[EncodedStrings.Get(107730)] = groupIds;
                JArray selectQuestions = new JArray();
                // Select-question entries copy the same three fields as class tests, plus three
                // fields kept under their source keys. The source value under key 107826 is
                // renamed to result.
                foreach (string selectQuestion_json in SysInfoData.m_staticsysinfodata.m_selectQuestion_json)
                {
                    JObject selectQuestionSource = JObject.Parse(selectQuestion_json);
                    JObject selectQuestion = new JObject();
                    selectQuestion["state"] = selectQuestionSource[EncodedStrings.Get(89102)];
                    selectQuestion["opt_type"] = selectQuestionSource[EncodedStrings.Get(89126)];
                    selectQuestion["test_type"] = selectQuestionSource[EncodedStrings.Get(89146)];
                    selectQuestion[EncodedStrings.Get(107752)] = selectQuestionSource[EncodedStrings.Get(107752)];
                    selectQuestion[EncodedStrings.Get(107770)] = selectQuestionSource[EncodedStrings.Get(107770)];
                    selectQuestion[EncodedStrings.Get(107798)] = selectQuestionSource[EncodedStrings.Get(107798)];
                    selectQuestion["result"] = selectQuestionSource[EncodedStrings.Get(107826)];
                    selectQuestion["interaction_time"] = selectQuestionSource[EncodedStrings.Get(107468)];
                    selectQuestions.Add(selectQuestion);
                }
                jObject[EncodedStrings.Get(107856)] = selectQuestions;
                JArray votes = new JArray();
                // Votes are written three levels deep: each vote holds its options, and each
                // option holds the students who chose it, with their person ID, name and login
                // name.
                foreach (VoteInfo voteInfoList in DataStatisticsController.m_DataStatisticsController.m_VoteInfoList)
                {
                    JObject vote = new JObject();
                    vote["vote_id"] = voteInfoList.VoteId;
                    vote["interaction_name"] = voteInfoList.InteractionName;
                    vote["interaction_time"] = voteInfoList.InteractionStartTime;
                    vote["vote_every_person"] = voteInfoList.VoteEveryPerson;
                    vote["vote_limit"] = voteInfoList.VoteLimit;
                    vote["vote_item_num"] = voteInfoList.VoteItemNum;
                    JArray voteOptions = new JArray();
                    foreach (VoteInfo.VoteItem voteItem in voteInfoList.VoteItems)
                    {
                        JObject voteOption = new JObject();
                        voteOption["vote_options"] = voteItem.VoteOptions;
                        JArray voters = new JArray();
                        foreach (StudentInfo stu in voteItem.StuList)
                        {
                            JObject voter = new JObject();
                            voter["person_id"] = stu.Person_ID;
                            voter["student_name"] = stu.Student_Name;
                            voter["login_name"] = stu.Login_Name;
                            voters.Add(voter);
                        }
                        voteOption["vote_item_list"] = voters;
                        voteOptions.Add(voteOption);
                    }
                    vote["vote_item"] = voteOptions;
                    votes.Add(vote);
                }
                jObject[EncodedStrings.Get(108100)] = votes;
                JArray students = new JArray();
                // Only students whose IsChanged flag is set are included. The array can therefore
                // be empty even when m_StuList has entries, and unchanged students are left out of
                // this report.
                foreach (DataStatisticsItem stu2 in DataStatisticsController.m_DataStatisticsController.m_StuList)
                {
                    if (stu2.IsChanged)
                    {
                        JObject student = new JObject();
                        student["student_name"] = stu2.Stu_Name;
                        student["person_id"] = stu2.Stu_Person_Id;
                        student["login_name"] = stu2.Stu_User;
                        student["num_praise"] = stu2.GetLike_Num;
                        student["num_remind"] = stu2.GetAlert_Num;
                        student["num_star"] = stu2.Star_Num;
                        student["num_mark"] = stu2.Mark_Num;
                        student["num_medal"] = stu2.Medal_Num;
                        student["s_medal"] = stu2.Medal_String;
                        student["num_evaluation"] = stu2.Comments_Num;
                        student["s_evaluation"] = stu2.Comments_String;
                        student["total_score"] = stu2.Score_Total;
                        students.Add(student);
                    }
                }
                jObject[EncodedStrings.Get(108334)] = students;
                JArray groups = new JArray();
                // Groups follow the same IsChanged rule as students. Each changed group also
                // carries the ID, name and login of every student in its member list, whether or
                // not that student changed.
                foreach (DataStatisticsGroupItem group in DataStatisticsController.m_DataStatisticsController.m_GroupList)
                {
                    if (group.IsChanged)
                    {
                        JObject groupEntry = new JObject();
                        groupEntry["group_name"] = group.Group_Name;
                        groupEntry["group_id"] = group.Group_ID;
                        groupEntry["num_praise"] = group.GetLike_Num;
                        groupEntry["num_remind"] = group.GetAlert_Num;
                        groupEntry["num_star"] = group.Star_Num;
                        groupEntry["num_mark"] = group.Mark_Num;
                        groupEntry["num_medal"] = group.Medal_Num;
                        groupEntry["s_medal"] = group.Medal_String;
                        groupEntry["num_evaluation"] = group.Comments_Num;
                        groupEntry["s_evaluation"] = group.Comments_String;
                        groupEntry["total_score"] = group.Score_Total;
                        JArray groupMembers = new JArray();
                        foreach (DataStatisticsItem grouStu in group.GroupStu_List)
                        {
                            JObject groupMember = new JObject();
                            groupMember["person_id"] = grouStu.Stu_Person_Id;
                            groupMember["student_name"] = grouStu.Stu_Name;
                            groupMember["login_name"] = grouStu.Stu_User;
                            groupMembers.Add(groupMember);
                        }
                        groupEntry["group_stu_list"] = groupMembers;
                        groups.Add(groupEntry);
                    }
                }
                jObject[EncodedStrings.Get(108414)] = groups;
                JArray listenCarefullyEntries = new JArray();
                // Each listen-carefully entry reports both its start time, as interaction_time,
                // and its end time, as s_time_end.
                foreach (ListenCarefullyInfo listenCarefullyList in DataStatisticsController.m_DataStatisticsController.m_ListenCarefullyList)
                {
                    JObject listenCarefullyEntry = new JObject();
                    listenCarefullyEntry["listen_carefully_id"] = listenCarefullyList.ListenCarefullyId;
                    listenCarefullyEntry["interaction_name"] = listenCarefullyList.InteractionName;
                    listenCarefullyEntry["interaction_time"] = listenCarefullyList.InteractionStartTime;
                    listenCarefullyEntry["s_time_end"] = listenCarefullyList.InteractionEndTime;
                    listenCarefullyEntries.Add(listenCarefullyEntry);
                }
                jObject[EncodedStrings.Get(108540)] = listenCarefullyEntries;
                JArray pushScreens = new JArray();
                // Push-screen entries record who pushed and whether that person was the teacher,
                // along with the interaction name and time.
                foreach (PushScreenInfo interactionP in DataStatisticsController.m_DataStatisticsController.m_PushScreenInfoList)
                {
                    JObject pushScreen = new JObject();
                    pushScreen["interaction_name"] = interactionP.InteractionName;
                    pushScreen["interaction_time"] = interactionP.InteractionTime;
                    pushScreen["person_id"] = interactionP.PersonId;
                    pushScreen["person_name"] = interactionP.PersonName;
                    pushScreen["isTeacher"] = interactionP.isTeacher;
                    pushScreens.Add(pushScreen);
                }
                jObject[EncodedStrings.Get(108628)] = pushScreens;
                JArray randomSelects = new JArray();
                // Each random-select entry lists the selected people under keys 108692 and 108708,
                // and its m_Type is written under key 2608 after the list.
                foreach (RandomSelectInfo randomSelectList in DataStatisticsController.m_DataStatisticsController.m_RandomSelectList)
                {
                    JObject randomSelect = new JObject();
                    randomSelect["random_select_id"] = randomSelectList.RandomSelectId;
                    randomSelect["interaction_name"] = randomSelectList.InteractionName;
                    randomSelect["interaction_time"] = randomSelectList.InteractionTime;
                    JArray selectedPeople = new JArray();
                    foreach (StuPicInfo selectItem in randomSelectList.SelectItems)
                    {
                        JObject selectedPerson = new JObject();
                        selectedPerson[EncodedStrings.Get(108692)] = selectItem.PersonId;
                        selectedPerson[EncodedStrings.Get(108708)] = selectItem.PersonName;
                        // Group ID and group name are added to each selected person only when
                        // m_Type is 3. For any other type, those keys are absent.
                        if (randomSelectList.m_Type == 3)
                        {
                            selectedPerson["group_id"] = selectItem.GroupId;
                            selectedPerson["group_name"] = selectItem.GroupName;
                        }
                        selectedPeople.Add(selectedPerson);
                    }
                    randomSelect["select_item"] = selectedPeople;
                    randomSelect[EncodedStrings.Get(2608)] = randomSelectList.m_Type;
                    randomSelects.Add(randomSelect);
                }
                jObject[EncodedStrings.Get(108754)] = randomSelects;
                JArray collectPics = new JArray();
                // Collected pictures are grouped per student. Each student entry holds the picture
                // file entries as plain strings.
                foreach (CollectPicInfo collectPicList in DataStatisticsController.m_DataStatisticsController.m_CollectPicList)
                {
                    JObject collectPic = new JObject();
                    collectPic["interaction_name"] = collectPicList.InteractionName;
                    collectPic["collect_pic_id"] = collectPicList.CollectPicId;
                    collectPic["interaction_time"] = collectPicList.InteractionTime;
                    collectPic["send_type"] = collectPicList.SendType;
                    JArray collectGroupIds = new JArray();
                    // Group IDs are filled in only when SendType is 1. For other send types,
                    // group_list is still written, but as an empty array, so the key is always
                    // present.
                    if (collectPicList.SendType == 1)
                    {
                        foreach (GroupInfo sendGroup in collectPicList.SendGroupList)
                        {
                            collectGroupIds.Add(sendGroup.GroupID);
                        }
                    }
                    collectPic["group_list"] = collectGroupIds;
                    JArray collectStudents = new JArray();
                    foreach (StuPicInfo collectPicStu in collectPicList.StuPicList)
                    {
                        JObject collectStudent = new JObject();
                        collectStudent["person_id"] = collectPicStu.PersonId;
                        collectStudent["person_name"] = collectPicStu.PersonName;
                        JArray collectPicFiles = new JArray();
                        foreach (string picFileInfo in collectPicStu.PicFileInfoList)
                        {
                            collectPicFiles.Add(picFileInfo);
                        }
                        collectStudent["pic_list"] = collectPicFiles;
                        collectStudents.Add(collectStudent);
                    }
                    collectPic["stu_pic_list"] = collectStudents;
                    collectPics.Add(collectPic);
                }
                jObject[EncodedStrings.Get(108876)] = collectPics;
                JArray sharePics = new JArray();
                // Shared pictures use the same send-type and group-list rule as collected
                // pictures, and they also carry the question stems as an array of strings.
                foreach (SharePicInfo sharePicList in DataStatisticsController.m_DataStatisticsController.m_SharePicList)
                {
                    JObject sharePic = new JObject();
                    sharePic["share_pic_id"] = sharePicList.SharePicId;
                    sharePic["interaction_name"] = sharePicList.InteractionName;
                    sharePic["send_type"] = sharePicList.SendType;
                    sharePic["interaction_time"] = sharePicList.InteractionTime;
                    JArray shareGroupIds = new JArray();
                    if (sharePicList.SendType == 1)
                    {
                        foreach (GroupInfo sendGroup2 in sharePicList.SendGroupList)
                        {
                            shareGroupIds.Add(sendGroup2.GroupID);
                        }
                    }
                    sharePic["group_list"] = shareGroupIds;
                    JArray shareStudents = new JArray();
                    foreach (StuPicInfo stuPic in sharePicList.StuPicList)
                    {
                        JObject shareStudent = new JObject();
                        shareStudent["person_id"] = stuPic.PersonId;
                        shareStudent["person_name"] = stuPic.PersonName;
                        JArray sharePicFiles = new JArray();
                        foreach (string picFileInfo2 in stuPic.PicFileInfoList)
                        {
                            sharePicFiles.Add(picFileInfo2);
                        }
                        shareStudent["pic_list"] = sharePicFiles;
                        shareStudents.Add(shareStudent);
                    }
                    sharePic["stu_pic_list"] = shareStudents;
                    JArray shareQuestionStems = new JArray();
                    foreach (string questionStem in sharePicList.QuestionStem)
                    {
                        shareQuestionStems.Add(questionStem);
                    }
                    sharePic["question_stem"] = shareQuestionStems;
                    sharePics.Add(sharePic);
                }
                jObject[EncodedStrings.Get(108960)] = sharePics;
                JArray cutPicQuestions = new JArray();
                // Cut-picture questions combine the same group-list rule with per-student answers:
                // the selected option, an answer time under key 109052, the group ID, and the
                // picture files.
                foreach (CutPicQuestionInfo cutPicQuestionList in DataStatisticsController.m_DataStatisticsController.m_CutPicQuestionList)
                {
                    JObject cutPicQuestion = new JObject();
                    cutPicQuestion["cut_pic_question_id"] = cutPicQuestionList.CutPicQuestionId;
                    cutPicQuestion["interaction_name"] = cutPicQuestionList.InteractionName;
                    cutPicQuestion["interaction_time"] = cutPicQuestionList.InteractionTime;
                    cutPicQuestion["send_type"] = cutPicQuestionList.SendType;
                    JArray cutPicGroupIds = new JArray();
                    if (cutPicQuestionList.SendType == 1)
                    {
                        foreach (GroupInfo sendGroup3 in cutPicQuestionList.SendGroupList)
                        {
                            cutPicGroupIds.Add(sendGroup3.GroupID);
                        }
                    }
                    cutPicQuestion["group_list"] = cutPicGroupIds;
                    JArray cutPicQuestionStems = new JArray();
                    foreach (string questionStem2 in cutPicQuestionList.QuestionStem)
                    {
                        cutPicQuestionStems.Add(questionStem2);
                    }
                    JArray cutPicStudents = new JArray();
                    foreach (StuPicInfo stuPic2 in cutPicQuestionList.StuPicList)
                    {
                        JObject cutPicStudent = new JObject();
                        cutPicStudent["person_id"] = stuPic2.PersonId;
                        cutPicStudent["person_name"] = stuPic2.PersonName;
                        cutPicStudent["select_option"] = stuPic2.SelectAnswer;
                        cutPicStudent[EncodedStrings.Get(109052)] = stuPic2.AnswerTime;
                        cutPicStudent["group_id"] = stuPic2.GroupId;
                        JArray cutPicFiles = new JArray();
                        foreach (string picFileInfo3 in stuPic2.PicFileInfoList)
                        {
                            cutPicFiles.Add(picFileInfo3);
                        }
                        cutPicStudent["pic_list"] = cutPicFiles;
                        cutPicStudents.Add(cutPicStudent);
                    }
                    cutPicQuestion["stu_pic_list"] = cutPicStudents;
                    // The question stems are collected before the student loop but attached after
                    // stu_pic_list, so in the output question_stem follows the student list.
                    cutPicQuestion["question_stem"] = cutPicQuestionStems;
                    cutPicQuestion["answer_type"] = cutPicQuestionList.AnswerType;
                    cutPicQuestion["subject"] = cutPicQuestionList.Subject;
                    cutPicQuestion["right_answer"] = cutPicQuestionList.RightAnswer;
                    cutPicQuestion["answer_way"] = cutPicQuestionList.AnswerWay;
                    cutPicQuestions.Add(cutPicQuestion);
                }
                jObject[EncodedStrings.Get(109166)] = cutPicQuestions;
                JArray whiteboards = new JArray();
                // Whiteboard entries pass isGroupSend, SendGroupList and SendStuList to the JSON
                // indexer directly instead of building arrays element by element. Students here
                // carry only their ID, name and selected option.
                foreach (WhiteboardInfo whiteboardList in DataStatisticsController.m_DataStatisticsController.m_WhiteboardList)
                {
                    JObject whiteboard = new JObject();
                    whiteboard["whiteboard_id"] = whiteboardList.WhiteboardId;
                    whiteboard["interaction_name"] = whiteboardList.InteractionName;
                    whiteboard["interaction_time"] = whiteboardList.InteractionTime;
                    whiteboard["question_stem"] = whiteboardList.QuestionStem;
                    whiteboard[EncodedStrings.Get(107752)] = whiteboardList.isGroupSend;
                    whiteboard[EncodedStrings.Get(107770)] = whiteboardList.SendGroupList;
                    whiteboard["send_stu_list"] = whiteboardList.SendStuList;
                    JArray whiteboardStudents = new JArray();
                    foreach (StuPicInfo stuPic3 in whiteboardList.StuPicList)
                    {
                        JObject whiteboardStudent = new JObject();
                        whiteboardStudent["person_id"] = stuPic3.PersonId;
                        whiteboardStudent["person_name"] = stuPic3.PersonName;
                        whiteboardStudent["select_option"] = stuPic3.SelectAnswer;
                        whiteboardStudents.Add(whiteboardStudent);
                    }
                    whiteboard["stu_pic_list"] = whiteboardStudents;
                    whiteboards.Add(whiteboard);
                }
                jObject[EncodedStrings.Get(109258)] = whiteboards;
                // The class-file list is added only offline. EntityType is sent under state and
                // EntityName under test_type.
                if (SystemConfigInfo.s_IsOffline)
                {
                    JArray classFiles = new JArray();
                    foreach (ClassFileInfo classFileList in DataStatisticsController.m_DataStatisticsController.m_ClassFileList)
                    {
                        JObject classFile = new JObject();
                        classFile["state"] = classFileList.EntityType;
                        classFile["test_type"] = classFileList.EntityName;
                        classFiles.Add(classFile);
                    }
                    jObject[EncodedStrings.Get(109290)] = classFiles;
                }
                // JToken.ToString() without arguments produces indented JSON, and this text is
                // what is uploaded or stored.
                string reportJson = jObject.ToString();
                if (!SystemConfigInfo.s_IsOffline)
                {
                    // The upload runs on a new background thread with the JSON passed as the
                    // thread start argument. Being a background thread, it does not keep the
                    // process alive at exit, and this handler does not wait for it to finish.
                    new Thread(UploadClassInfo)
                    {
                        IsBackground = true
                    }.Start(reportJson);
                    // UploadOperCodeClassInfo runs on the thread pool at the same time as the
                    // class-info upload. Neither call is awaited, so the two may finish in either
                    // order.
                    Task.Run(delegate
                    {
                        UploadOperCodeClassInfo();
                    });
                }
                else
                {
                    // Offline, each tick replaces the previously stored report with the newest
                    // one, so only the latest snapshot is kept.
                    m_StatictisData = reportJson;
                }
            }
            catch (Exception ex)
            {
                // The log entry combines a prefix, the exception message, a separator and the
                // stack trace. The exception is not rethrown, so the handler returns normally and
                // the next tick builds a fresh report.
                InfoLog.write(EncodedStrings.Get(109320) + ex.Message + EncodedStrings.Get(4116) + ex.StackTrace, true);
            }
        }
    }

}
