/*
 * Holds one class's answer data, with correct answers keyed by question ID and a list of
 * per-student answer rows, and computes statistics from them. Static helpers take the rows and
 * answer key as arguments and give per-question and per-student percentages, lists of right, wrong
 * and blank rows, an overall right rate, and extreme scores and times. Many helpers leave out rows
 * whose Dtys is 0. Max_Score and Min_Score also walk the global student roster in SysInfoData, and
 * the three aggregate score methods log exceptions instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RalvaRia.SyreMex.Data
{
    public class ClassAnswerInfo
    {
        [Description("班级名称")]
        public string Class_Name;

        /// <summary>
        /// Maps a question ID to its correct answer string; an empty string means no answer counts
        /// as right.
        /// </summary>
        [Description("正确答案列表")]
        public Dictionary<int, string> CorrectAns;

        [Description("试题信息")]
        public List<string> QuestionDataList;

        [Description("学生作答列表")]
        public List<StuAnswerInfos> Stu_List;

        /// <summary>
        /// Creates the collections so the helpers and DisPose never find them null; Class_Name
        /// stays null.
        /// </summary>
        public ClassAnswerInfo()
        {
            CorrectAns = new Dictionary<int, string>();
            Stu_List = new List<StuAnswerInfos>();
            QuestionDataList = new List<string>();
        }

        /// <summary>
        /// Right answers across all questions divided by the number of rows whose Stu_End_Time is
        /// not "0": 6 right rows over 8 such rows gives 75.0. On an exception the counts reached so
        /// far are used.
        /// </summary>
        public static double Score_Rights(List<StuAnswerInfos> Stu_List, Dictionary<int, string> CorrectAns)
        {
            int ok = 0;
            int mark = 0;
            try
            {
                foreach (var da in CorrectAns)
                {
                    // CountRight_AcodQues does not filter on Dtys, so rows with a Dtys of 0 can
                    // still count as right here.
                    ok += CountRight_AcodQues(Stu_List, CorrectAns[da.Key], da.Key).Count();
                }
                foreach (var dto in Stu_List)
                {
                    if (!dto.Stu_End_Time.Equals("0"))
                    {
                        mark++;
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("班牌在线批阅答题系统：" + ex.Message, true);
            }
            return mark == 0 ? 0 : Math.Round(ok * 100.0 / mark, 3);
        }

        /// <summary>
        /// Scores every roster student, including those with no rows, who score 0.
        /// </summary>
        internal static double Max_Score(List<StuAnswerInfos> Stu_List, Dictionary<int, string> correctAns)
        {
            List<double> datalist = new List<double>();
            try
            {
                foreach (var da in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    double value = ScoreRight_AcodPerson(Stu_List, correctAns, da.Student_Name, SysInfoData.m_staticsysinfodata.m_allstulist.Count);
                    datalist.Add(value);
                }
            }
            catch(Exception ex)
            {
                DSUtil.InfoLog.write("班牌在线批阅最高分：" + ex.Message, true);
            }
            return datalist.Count == 0 ? 0 : Math.Round(datalist.Max(), 3);
        }

        /// <summary>
        /// Only roster students with at least one row whose Dtys is not 0 are scored, so absent
        /// students do not pull the minimum to 0.
        /// </summary>
        internal static double Min_Score(List<StuAnswerInfos> Stu_List, Dictionary<int, string> correctAns)
        {
            List<double> datalist = new List<double>();
            try
            {
                foreach (var da in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    foreach (var ss in Stu_List)
                    {
                        if (da.Student_Name.Equals(ss.Student_Name) && ss.Dtys != 0)
                        {
                            double value = ScoreRight_AcodPerson(Stu_List, correctAns, da.Student_Name, SysInfoData.m_staticsysinfodata.m_allstulist.Count);
                            datalist.Add(value);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("班牌在线批阅最高分：" + ex.Message, true);
            }
            if (datalist.Count == 0)
            {
                return 0;
            }
            return Math.Round(datalist.Min(), 3);
        }

        /// <summary>
        /// Percent of the question's rows with a nonzero Dtys that match the answer: 3 of 4 gives
        /// 75.0.
        /// </summary>
        public static double ScoreRight_AcodQues(List<StuAnswerInfos> Stu_List, string Correctans, int ID)
        {
            var chosen = Stu_List.Where(t => t.Stu_Ans.Equals(Correctans) && t.Question_ID.Equals(ID) && !String.IsNullOrEmpty(Correctans) && !t.Dtys.Equals(0)).Count();
            // Rows with Dtys of 0 are left out of both the count of right answers and the divisor.
            var chosenall = Stu_List.Where(t => t.Question_ID.Equals(ID) && !t.Dtys.Equals(0)).Count();
            return chosenall == 0 ? 0 : Math.Round(((chosen) * 100.0) / (chosenall), 3);
        }

        /// <summary>
        /// The student's right rows divided by the total question count: 4 right of 5 questions
        /// gives 80.0. Any row whose question ID is missing from CorrectAns throws
        /// KeyNotFoundException.
        /// </summary>
        public static double ScoreRight_AcodPerson(List<StuAnswerInfos> Stu_List, Dictionary<int, string> CorrectAns, string Name, int PersonCount)
        {
            var chosen_perseon = Stu_List.Where(t => t.Student_Name.Equals(Name) && t.Stu_Ans.Equals(CorrectAns[t.Question_ID]) && !String.IsNullOrEmpty(CorrectAns[t.Question_ID]) && !t.Dtys.Equals(0)).Count();
            var chosenall_person = CorrectAns.Count();
            return Math.Round(((chosen_perseon) * 100.0) / chosenall_person, 3);
        }

        public static List<StuAnswerInfos> CountRight_AcodQues(List<StuAnswerInfos> Stu_List, string Correctans, int QuesID)
        {
            return Stu_List.Where(t => t.Question_ID == QuesID && t.Stu_Ans.Equals(Correctans) && !String.IsNullOrEmpty(Correctans)).ToList();
        }

        /// <summary>
        /// A row counts as wrong only when its Dtys is not 0.
        /// </summary>
        public static List<StuAnswerInfos> CountWrong_AcodQues(List<StuAnswerInfos> Stu_List, string Correctans, int QuesID)
        {
            return Stu_List.Where(t => t.Question_ID == QuesID && !t.Stu_Ans.Equals(Correctans) && !t.Dtys.Equals(0)).ToList();
        }

        /// <summary>
        /// Blank rows need both an empty answer and a Dtys of 0.
        /// </summary>
        public static List<StuAnswerInfos> CountNull_AcodQues(List<StuAnswerInfos> Stu_List, int QuesID)
        {
            return Stu_List.Where(t => t.Question_ID == QuesID && t.Stu_Ans.Equals("") && t.Dtys.Equals(0)).ToList();
        }

        /// <summary>
        /// Clears the answer key and rows; QuestionDataList is left as it is.
        /// </summary>
        public void DisPose()
        {
            if (CorrectAns != null)
                CorrectAns.Clear();

            if (Stu_List != null)
                Stu_List.Clear();
        }

        internal static double Min_Time(List<StuAnswerInfos> stu_List)
        {
            // Zero Dtys values are dropped so they cannot become the minimum; 0 is returned when
            // none remain.
            var value = stu_List.Select(t => t.Dtys).ToList().Where(x => x != 0);
            if (value.Count() == 0)
            {
                return 0;
            }
            return Math.Round(value.Min(), 3);
        }

        internal static double Max_Time(List<StuAnswerInfos> stu_List)
        {
            // Unlike Min_Time, zeros are kept, and only an empty list returns 0.
            return stu_List.Count == 0 ? 0 : Math.Round(stu_List.Select(t => t.Dtys).Max(), 3);
        }
    }
}
