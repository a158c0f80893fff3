/*
 * Defines the paper-and-pen interaction records: Choose and Judge general results whose
 * per-student answers sit in a JArray, single-student responder and handwriting records, and a
 * subjective summary with a typed student list. Each record except the JObject-derived *StuModel
 * classes extends DADataBaseModel, so DataAcquisition.AddData can stamp it with class and teacher
 * details before queuing. Of these types, only ChooseResponderAnsModel is named by the worker's
 * switch.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace RalvaRia.SyreMex.Tool.DataAcquisition.Data.PaperPenClass.InteractionTool
{
    public class ChooseGenAnsModel : DADataBaseModel
    {
        /// <summary>
        /// Typed as JArray rather than a list, so entries are JTokens; a ChooseGenAnsStuModel,
        /// being a JObject, can be added as one.
        /// </summary>
        public JArray StusAns;
        public string Accuracy;
    }
    /// <summary>
    /// Derives from JObject; its C# fields are separate from the JSON properties the JObject itself
    /// holds.
    /// </summary>
    public class ChooseGenAnsStuModel:JObject
    {
        public string StudentID;
        public string StudentName;
        public string Answer;
        public string AnsTime;
    }
    public class ChooseResponderAnsModel:DADataBaseModel
    {
        public string StudentID;
        public string StudentName;
        public string Answer;
        public string AnsTime;
    }
    public class HandWriteDataModel:DADataBaseModel
    {
        public string StudentID;
        public string StudentName;
        public string Answer;
        public string AnsTime;
    }
    /// <summary>
    /// Declared internal, unlike its neighbours, so code outside this assembly cannot build it;
    /// unlike the Gen models, its student entries use a typed list and every string starts empty.
    /// </summary>
    internal class ITSubjectiveQuestionAnsModel:DADataBaseModel
    {
        public List<ITSubjectiveQuestionAnsStuModel> StusAns;
        public string Accuracy;
        public string QusPic;
        public string QusURL;
        public string AllStuCount;
        public string SendStuCount;
        public string NoSendStuCount;
        public ITSubjectiveQuestionAnsModel()
        {
            StusAns = new List<ITSubjectiveQuestionAnsStuModel>();
            Accuracy = "";
            QusPic = "";
            QusURL = "";
            AllStuCount = "";
            SendStuCount = "";
            NoSendStuCount = "";
        }
    }
    public class ITSubjectiveQuestionAnsStuModel
    {
        public string StudentID;
        public string StudentName;
        public string Answer;
        public string AnsTime;
        public ITSubjectiveQuestionAnsStuModel()
        {
            StudentID = "";
            StudentName = "";
            Answer = "";
            AnsTime = "";
        }
    }
    public class JudgeGenAnsModel : DADataBaseModel
    {
        public JArray StusAns;
        public string Accuracy;
    }
    public class JudgeGenAnsStuModel:JObject
    {
        public string StudentID;
        public string StudentName;
        public string Answer;
        public string AnsTime;
    }
    public class JudgeResponderAnsModel:DADataBaseModel
    {
        public string StudentID;
        public string StudentName;
        public string Answer;
        public string AnsTime;
    }
}
