/*
 * Holds one objective question's results for a class: a base record with question image, link,
 * accuracy and student counts kept as strings, plus a list of per-student answer entries.
 */
using System.Collections.Generic;

namespace RalvaRia.SyreMex.Tool.DataAcquisition.Data.PaperPenClass.ClassTest
{
    public class CTObjectiveQuestionAnsModel : DADataBaseModel
    {
        public List<CTObjectiveQuestionAnsStuModel> StusAns;
        public string Accuracy;
        public string QusPic;
        public string QusURL;
        public string AllStuCount;
        public string SendStuCount;
        public string NoSendStuCount;
        public CTObjectiveQuestionAnsModel()
        {
            // The list and these strings start empty rather than null; inherited fields such as
            // StartTime stay null until set.
            StusAns = new List<CTObjectiveQuestionAnsStuModel>();
            Accuracy = "";
            QusPic = "";
            QusURL = "";
            AllStuCount = "";
            SendStuCount = "";
            NoSendStuCount = "";
        }
    }
    /// <summary>
    /// One student's entry in StusAns; its four strings also start empty.
    /// </summary>
    public class CTObjectiveQuestionAnsStuModel
    {
        public string StudentID;
        public string StudentName;
        public string Answer;
        public string AnsTime;
        public CTObjectiveQuestionAnsStuModel()
        {
            StudentID = "";
            StudentName = "";
            Answer = "";
            AnsTime = "";
        }
    }
}
