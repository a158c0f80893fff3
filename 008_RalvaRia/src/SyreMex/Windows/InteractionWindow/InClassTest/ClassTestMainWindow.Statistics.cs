/*
 * Builds a class-test statistics report as JSON and takes in students' answers as they arrive, for
 * this part of the window class. FlashAnswerInfo asks SendJsonDataAcdQue for the report and
 * encodes it. When several questions are shown, it publishes the report on two MQTT topics and
 * pushes it into the embedded browser views. ReceviedStuAnsCount parses each incoming answer
 * message and, by the value of m_subject, records and uploads a choice answer, a drawing thumbnail
 * or a handwriting object. Handwriting answers that arrive after the first upload replace their
 * stored entry and start a one-shot timer. Its handler, M_22timer_Elapsed, retries UploadAnswers
 * every 500 ms until it succeeds, then discards the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using RalvaRia.SyreMex.Data;
using MahApps.Metro.Controls;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion;
using Newtonsoft.Json.Linq;
using CefSharp.WinForms;
using System.Windows.Forms;
using RalvaRia.SyreMex.Tool;
using System.Runtime.CompilerServices;
using System.Timers;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// ClassTestMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClassTestMainWindow : System.Windows.Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FlashAnswerInfo(ClassAnswerInfo classAnswerInfo)
        {
            //发送学生测试的数据
            var senddata = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(this.SendJsonDataAcdQue(classAnswerInfo).Trim()));


            // The report is always built first, but nothing is published or refreshed unless the
            // multi-question view is active.
            if (this.bShowManyQues)
            {

                // ClearCode_64 is called on the shared MQTT tool before publishing, and the same
                // wrapped payload is then sent to both topics.
                MQTTTool.m_staticmqtttool.ClearCode_64();
                MQTTTool.m_staticmqtttool.SendMsgToTopic(CConstant.m_answerclass, JsonTool.m_staticjsontool.SendStatisticsInfos(senddata));
                MQTTTool.m_staticmqtttool.SendMsgToTopic(CConstant.m_kglsendcodeintopic, JsonTool.m_staticjsontool.SendStatisticsInfos(senddata));

                // Each browser view is refreshed only if it exists; both are reset first. The
                // first gets the payload through LoadJsonData, the second gets an empty URL load,
                // and both then receive it through ExecuteJavascript.
                if (this.manyQuestionStatic != null)
                {
                    this.manyQuestionStatic.ResetlessonCEF();
                    this.manyQuestionStatic.LoadJsonData(senddata);
                    this.manyQuestionStatic.ExecuteJavascript(senddata);
                }
                if (this.handwritemanyQuestionStatic != null)
                {
                    this.handwritemanyQuestionStatic.ResetlessonCEF();
                    this.handwritemanyQuestionStatic.LoadURLData("");
                    this.handwritemanyQuestionStatic.ExecuteJavascript(senddata);
                }

            }

        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendJson()
        {

        }



        //处理 学生试题完成情况
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string SendJsonDataAcdQue(ClassAnswerInfo classAnswerInfo)
        {
            // The four parts are filled in this order inside one try block: per-question rate
            // entries, per-question name lists, per-student rows, then class totals. A failure at
            // any point yields an empty string instead of a partial report.
            JArray ques_right_rate_array = new JArray();//各题正确率
            JArray ques_ststistics_array = new JArray();//各题统计
            JArray stu_statistics_array = new JArray();//学生统计信息
            JObject stu_complete_statistics_obj = new JObject(); //学生完成情况统计
            try
            {
                
                // CorrectAns is read as key/value pairs, the key being the question index and the
                // value the correct answer. Each pair yields one entry holding that index as
                // ques_num and the ScoreRight_AcodQues result as num.
                foreach (var item in classAnswerInfo.CorrectAns)
                {
                    JObject ques_right_rate = new JObject()
                    {
                        ["num"] = ClassAnswerInfo.ScoreRight_AcodQues(classAnswerInfo.Stu_List, item.Value, item.Key),
                        ["ques_num"] = item.Key
                    };
                    ques_right_rate_array.Add(ques_right_rate);
                }
                foreach (var item in classAnswerInfo.QuestionDataList)
                {
                    // The question's position comes from IndexOf, which returns the first equal
                    // entry; that position is the key into CorrectAns and the index for all three
                    // student lists. If CorrectAns lacks that key, the lookup throws and the catch
                    // returns an empty string.
                    List<StuAnswerInfos> rightpeoplelist = ClassAnswerInfo.CountRight_AcodQues(classAnswerInfo.Stu_List, classAnswerInfo.CorrectAns[classAnswerInfo.QuestionDataList.IndexOf(item)], classAnswerInfo.QuestionDataList.IndexOf(item));
                    List<StuAnswerInfos> Emptypeoplelist = ClassAnswerInfo.CountNull_AcodQues(classAnswerInfo.Stu_List, classAnswerInfo.QuestionDataList.IndexOf(item));
                    List<StuAnswerInfos> wrongpeoplelist = ClassAnswerInfo.CountWrong_AcodQues(classAnswerInfo.Stu_List, classAnswerInfo.CorrectAns[classAnswerInfo.QuestionDataList.IndexOf(item)], classAnswerInfo.QuestionDataList.IndexOf(item));




                    // Every name is followed by 、, so correct students S1 and S2 give "S1、S2、";
                    // the trailing mark stays in the right and empty lists.
                    string right_name = "";
                    foreach (var student in rightpeoplelist)
                    {
                        right_name = right_name + student.Student_Name + "、";


                    }
                    string empty_name = "";
                    foreach (var student in Emptypeoplelist)
                    {
                        empty_name = empty_name + student.Student_Name + "、";


                    }
                    string wrong_name = "";
                    string stu_ans_A = "";
                    string stu_ans_B = "";
                    string stu_ans_C = "";
                    string stu_ans_D = "";
                    string stu_ans_Null = "";
                    // Wrong answers are grouped by chosen option, compared case-insensitively
                    // through ToUpper. A non-empty answer other than A to D matches no group, so
                    // that student's name is left out of the wrong list.
                    foreach (var student in wrongpeoplelist)
                    {

                        #region old 学生选项选择情况
                        if (student.Stu_Ans.ToUpper().Equals("A"))
                        {
                            // Only the first name in a group gets the group's tag in front; later
                            // names are appended plainly.
                            if (stu_ans_A == "")
                            {
                                stu_ans_A = stu_ans_A + "{A姓名}" + student.Student_Name + "、";
                            }
                            else
                            {
                                stu_ans_A = stu_ans_A + student.Student_Name + "、";

                            }



                        }
                        else if (student.Stu_Ans.ToUpper().Equals("B"))
                        {


                            if (stu_ans_B == "")
                            {
                                stu_ans_B = stu_ans_B + "{B姓名}" + student.Student_Name + "、";
                            }
                            else
                            {
                                stu_ans_B = stu_ans_B + student.Student_Name + "、";

                            }

                        }
                        else if (student.Stu_Ans.ToUpper().Equals("C"))
                        {


                            if (stu_ans_C == "")
                            {
                                stu_ans_C = stu_ans_C + "{C姓名}" + student.Student_Name + "、";
                            }
                            else
                            {
                                stu_ans_C = stu_ans_C + student.Student_Name + "、";

                            }



                        }
                        else if (student.Stu_Ans.ToUpper().Equals("D"))
                        {


                            if (stu_ans_D == "")
                            {
                                stu_ans_D = stu_ans_D + "{D姓名}" + student.Student_Name + "、";
                            }
                            else
                            {
                                stu_ans_D = stu_ans_D + student.Student_Name + "、";

                            }



                        }
                        else if (student.Stu_Ans.Equals(""))
                        {


                            // This group matches only an exactly empty answer, not whitespace, and
                            // tags its first name the same way as the option groups.
                            if (stu_ans_Null == "")
                            {
                                stu_ans_Null = stu_ans_Null + "{未作答姓名}" + student.Student_Name + "、";
                            }
                            else
                            {
                                stu_ans_Null = stu_ans_Null + student.Student_Name + "、";

                            }
                        }
                        #endregion

                    }


                    #region temp
                    // Each non-empty option group loses its last 、 and gains a | separator, while
                    // the empty-answer group, placed last, gets none. With S1 and S2 on A and S3
                    // on C, the wrong list becomes "{A姓名}S1、S2|{C姓名}S3|".
                    if (stu_ans_A.Length > 0)
                    {
                        stu_ans_A = stu_ans_A.Substring(0, stu_ans_A.Length - 1);
                        stu_ans_A = stu_ans_A + "|";
                    }
                    if (stu_ans_B.Length > 0)
                    {
                        stu_ans_B = stu_ans_B.Substring(0, stu_ans_B.Length - 1);
                        stu_ans_B = stu_ans_B + "|";

                    }
                    if (stu_ans_C.Length > 0)
                    {
                        stu_ans_C = stu_ans_C.Substring(0, stu_ans_C.Length - 1);
                        stu_ans_C = stu_ans_C + "|";

                    }
                    if (stu_ans_D.Length > 0)
                    {
                        stu_ans_D = stu_ans_D.Substring(0, stu_ans_D.Length - 1);
                        stu_ans_D = stu_ans_D + "|";
                    }
                    if (stu_ans_Null.Length > 0)
                    {
                        stu_ans_Null = stu_ans_Null.Substring(0, stu_ans_Null.Length - 1);
                    }

                    
                    #endregion

                    wrong_name = stu_ans_A + stu_ans_B + stu_ans_C + stu_ans_D + stu_ans_Null;
                    // Each rate field holds a count, not a ratio. For right and wrong it is the
                    // size of m_allstulist minus the empty count, so 40 listed and 5 empty give
                    // 35. For empty it is the size of m_allstulist itself.
                    JObject test = new JObject()
                    {
                        ["question_objective"] = item,
                        ["questype"] = new JObject()
                        {
                            ["right"] = new JObject()
                            {
                                ["length"] = rightpeoplelist.Count,
                                ["person"] = right_name,
                                ["rate"] = SysInfoData.m_staticsysinfodata.m_allstulist.Count - Emptypeoplelist.Count,
                            },

                            ["empty"] = new JObject()
                            {
                                ["length"] = Emptypeoplelist.Count,
                                ["person"] = empty_name,
                                ["rate"] = SysInfoData.m_staticsysinfodata.m_allstulist.Count,
                            },
                            ["wrong"] = new JObject()
                            {
                                ["length"] = wrongpeoplelist.Count,
                                ["person"] = wrong_name,
                                ["rate"] = SysInfoData.m_staticsysinfodata.m_allstulist.Count - Emptypeoplelist.Count,
                            }


                        }

                    };
                    ques_ststistics_array.Add(test);
                }

                // One row is built per student in m_allstulist, matched to submitted answers by
                // Student_Name.
                foreach (var item in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    List<StuAnswerInfos> currentStudentList = classAnswerInfo.Stu_List.Where(c => c.Student_Name.Equals(item.Student_Name)).ToList();
                    // A listed student with no answers is skipped and gets no statistics row.
                    if (currentStudentList.Count == 0)
                        continue;
                    // Counts the non-empty answers; this count is reported as right_num, while the
                    // count checked against CorrectAns goes to common_answer_num.
                    int stuAns_Count = currentStudentList.Where(c => !c.Stu_Ans.Equals("")).Count();
                    int right_Count = 0;
                    int wrong_Count = 0;
                    string stu_ans_statistics = "";
                    string common_AnsInfo = "";
                    // Indexing by the CorrectAns key requires the student's entries to be in
                    // question order, one per question; a shorter list throws, and the outer catch
                    // turns that into an empty report. With correct answers A, B, C and student
                    // answers A, D, empty: right_Count is 1, wrong_Count is 1, common_AnsInfo is
                    // "、正确、错误、未作答".
                    foreach (var Cans_item in classAnswerInfo.CorrectAns)
                    {
                        // A question whose correct answer is empty never counts as right: a
                        // non-empty answer to it counts as wrong, an empty one as unanswered.
                        if (currentStudentList[Cans_item.Key].Stu_Ans == Cans_item.Value && !string.IsNullOrEmpty(Cans_item.Value))
                        {
                            right_Count++;
                            common_AnsInfo = common_AnsInfo + "、正确";
                        }
                        else if (currentStudentList[Cans_item.Key].Stu_Ans != Cans_item.Value
                            && currentStudentList[Cans_item.Key].Stu_Ans != "")
                        {
                            wrong_Count++;
                            common_AnsInfo = common_AnsInfo + "、错误";

                        }
                        else if (currentStudentList[Cans_item.Key].Stu_Ans == "")
                        {
                            common_AnsInfo = common_AnsInfo + "、未作答";
                        }


                    };
                    // Lists each entry's answer in list order, each followed by 、, so an empty
                    // answer leaves two marks side by side.
                    foreach (var sans_item in currentStudentList)
                    {

                        stu_ans_statistics = stu_ans_statistics + sans_item.Stu_Ans + "、";


                    }

                    // Name, score and finish time come from the student's first entry. The score
                    // gets a 分 suffix, state is always 1, and the per-person value comes from
                    // ScoreRight_AcodPerson.
                    JObject stu_statistics = new JObject()
                    {
                        ["student_name"] = currentStudentList[0].Student_Name,
                        ["score"] = currentStudentList[0].Dtys + "分",
                        ["right_num"] = stuAns_Count,
                        ["corret_answer_list"] = ClassAnswerInfo.ScoreRight_AcodPerson(classAnswerInfo.Stu_List, classAnswerInfo.CorrectAns, currentStudentList[0].Student_Name, SysInfoData.m_staticsysinfodata.m_allstulist.Count),

                        ["common_answer_num"] = right_Count,
                        ["wrong_anser_list"] = wrong_Count,

                        ["finishtime"] = currentStudentList[0].Stu_End_Time,
                        ["state"] = 1,
                        ["student_answer"] = stu_ans_statistics,
                        ["common_answer"] = common_AnsInfo,

                    };

                    stu_statistics_array.Add(stu_statistics);
                }

                // Class-wide figures come from ClassAnswerInfo helpers over all submitted answers.
                // time takes Min_Time and high_Time takes Max_Time, each suffixed with 分.
                JObject stu_complete_statistics = new JObject()
                {
                    ["score_rate"] = ClassAnswerInfo.Score_Rights(classAnswerInfo.Stu_List, classAnswerInfo.CorrectAns),
                    ["high_score"] = ClassAnswerInfo.Max_Score(classAnswerInfo.Stu_List, classAnswerInfo.CorrectAns),
                    ["low_Score"] = ClassAnswerInfo.Min_Score(classAnswerInfo.Stu_List, classAnswerInfo.CorrectAns),
                    ["time"] = ClassAnswerInfo.Min_Time(classAnswerInfo.Stu_List) + "分",
                    ["high_Time"] = ClassAnswerInfo.Max_Time(classAnswerInfo.Stu_List) + "分",
                    ["statistics"] = stu_statistics_array

                };
                stu_complete_statistics_obj = stu_complete_statistics;

                // Returns indented JSON text that bundles the class name, both per-question
                // arrays, the student statistics and m_quedata.
                return new JObject()
                {
                    ["classtype"] = classAnswerInfo.Class_Name,
                    ["correct_answer"] = ques_right_rate_array,
                    ["ques_statistics"] = ques_ststistics_array,
                    ["stu_statistics"] = stu_complete_statistics_obj,
                    ["test_data"] = m_quedata,
                }.ToString(Newtonsoft.Json.Formatting.Indented);




            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace, and the method then falls through
                // to return an empty string.
                InfoLog.write("统计各人 各题 正确率错误：" + ex.Message + ex.StackTrace, true);
            }
            return "";
        }

        //接收 成绩上传
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceviedStuAnsCount(string json, double ResoponsTime)
        {
            try
            {
                // The message is parsed again for each field. The emessage value is the key that
                // later matches stored handwriting answers, and a missing field throws into the
                // catch below.
                string uinquemark = JObject.Parse(json)["emessage"].ToString();
                string stu = JObject.Parse(json)["stuname"].ToString();
                string name = JObject.Parse(json)["name"].ToString();

                // m_subject selects the handling: 1 for single choice, 2 for drawing, 3 for
                // handwriting. Any other value skips straight to the dispatcher call at the end.
                if (m_subject == 1)//"单选题"
                {
                    string stuans = JObject.Parse(json)["stuans"].ToString();

                    HeroInfo stuAns = new HeroInfo()
                    {
                        StuName = name,
                        StuAns = stuans,
                        StuAnsTime = ResoponsTime
                    };
                    // Each choice answer is kept with its response time in m_heroInfolist and
                    // uploaded as a one-item list keyed by the emessage value.
                    m_heroInfolist.Add(stuAns);

                    UploadInfo(TopUploadsList, m_subject, uinquemark, new List<string>() { stuans });
                }
                else if (m_subject == 2)//"画图题"
                {
                    // The whole stusubjson token is kept in m_subpiclist. Only its thumbnail, read
                    // after reparsing the token's text, is uploaded, captioned with the name and
                    // response time.
                    JToken picstr = JObject.Parse(json)["stusubjson"];
                    string subpic = JObject.Parse(picstr.ToString())["thumbnail"].ToString();
                    m_subpiclist.Add(picstr);
                    UploadInfo(TopUploadsList, m_subject, uinquemark, null, subpic, name + " 答题时间:" + ResoponsTime.ToString());
                }
                else if (m_subject == 3)//"手写文本"
                {
                    // The stuans field holds JSON text, parsed here into an object. answer_time
                    // stores the response time cast to int, which truncates, so 12.9 becomes 12.
                    JObject username = JObject.Parse(JObject.Parse(json)["stuans"].ToString());
                    username["answer_time"] = (int)ResoponsTime;

                    // The lock on obj stops parallel messages from changing
                    // stu_answer_json_jarray, or from creating the timer, at the same moment.
                    lock (obj)
                    {
                        // Before the first upload, answers are simply appended. After it, a
                        // message replaces the first stored entry whose student_name equals the
                        // emessage value; a message that matches no entry is not added.
                        if (m_IsAfterFirstUpoladAnswers)
                        {
                            for (int i = 0; i < stu_answer_json_jarray.Count; i++)
                            {
                                if (((JObject)stu_answer_json_jarray[i])["student_name"].ToString() == uinquemark)
                                {
                                    stu_answer_json_jarray[i] = username;
                                    break;
                                }
                            }

                            // A timer is created only when none is pending, so answers arriving
                            // during one wait share a single upload.
                            if (m_22timer == null)
                            {
                                InfoLog.write("***---sharptimer重新启动---***",true);
                                m_22timer = new System.Timers.Timer();
                                // AutoReset is false, so Elapsed fires once, 4000 ms after start;
                                // any further attempts come from the handler starting the timer
                                // again after a failed upload.
                                m_22timer.AutoReset = false;
                                m_22timer.Enabled = true;
                                m_22timer.Interval = 4000;
                                m_22timer.Elapsed += M_22timer_Elapsed;
                                m_22timer.Start();
                            }
                        }
                        else
                        {
                            stu_answer_json_jarray.Add(username);
                        }
                    }
                }
                // For every subject value, SendJson is queued on the window's dispatcher without
                // waiting for it to run.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    SendJson();
                }
                ));
            }
            catch (Exception ex)
            {
                InfoLog.write("ReceviedStuAnsCount失败："+ ex.Message + ex.StackTrace,true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_22timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            InfoLog.write("***---sharptimer执行---***", true);
            // Runs on a thread-pool thread, since no SynchronizingObject is set; UploadAnswers
            // reports success by returning true.
            if (!UploadAnswers())
            {
               // Retries by starting the same timer again with a 500 ms interval, so no thread
               // is held and no stack frame is added between attempts.
               m_22timer.Interval = 500;
               m_22timer.Start();
            }
            else
            {
                // After a successful upload the timer is disposed and the field is set to null, so
                // the next late handwriting answer in ReceviedStuAnsCount creates a fresh timer.
                m_22timer.Stop();
                m_22timer.Dispose();
                m_22timer = null;
            }
        }
    }
}
