/*
 * Defines the WisdomClass interaction records. StartClassModel, FinishClassModel and
 * ListenCareFullModel add nothing to the base record; the Question and SubjectiveThough models add
 * answer text, question image and answer type, with multi-student results kept in JArray fields
 * whose entries the JObject-derived *StuModel classes are shaped for. DataAcquisition's worker
 * names StartClass, FinishClass, QuestionFirst and QuestionRandom in its switch but writes no
 * files for them.
 */
using Newtonsoft.Json.Linq;

namespace RalvaRia.SyreMex.Tool.DataAcquisition.Data.WisdomClass.InteractionTool
{
    /// <summary>
    /// Derives from JObject, not DADataBaseModel, so it has no GUID or class details and cannot be
    /// passed to AddData.
    /// </summary>
    public class ExplainModel: JObject
    {
        public JArray ExplainPics;
        public JArray TogetherExplainStus;
    }
    public class FinishClassModel : DADataBaseModel
    {
        
    }
    public class ListenCareFullModel:DADataBaseModel
    {
        
    }
    public class QuestionFirstModel : DADataBaseModel
    {
        public string Answer;
        public string AnsTime;
        public string StudentID;
        public string StudentName;
        public string QuestionImg;
        public string AnswerType;
        /// <summary>
        /// AnswerType is the one added string left null here; the other four start empty.
        /// </summary>
        public QuestionFirstModel()
        {
            Answer = "";
            AnsTime = "";
            StudentID = "";
            StudentName = "";
            QuestionImg = "";
        }
    }
    public class QuestionRandomModel : DADataBaseModel
    {
        public string Answer;
        public string AnsTime;
        public string StudentID;
        public string StudentName;
        public string QuestionImg;
        public string AnswerType;
        public QuestionRandomModel()
        {
            Answer = "";
            AnsTime = "";
            StudentID = "";
            StudentName = "";
            QuestionImg = "";
        }
    }
    public class QuestionThroughModel : DADataBaseModel
    {
        public JArray StusAns;
        public string Accuracy;
        public string RightAns;
        public string QuestionImg;
        public string AnswerType;
        /// <summary>
        /// Only QuestionImg is set; StusAns, Accuracy, RightAns and AnswerType stay null until the
        /// caller fills them.
        /// </summary>
        public QuestionThroughModel()
        {
            QuestionImg = "";
        }
    }
    public class QuestionThroughStuModel:JObject
    {
        public string StudentID;
        public string StudentName;
        public string Answer;
        public string AnsTime;
    }
    public class StartClassModel : DADataBaseModel
    {

    }
    public class SubjectiveThoughModel : DADataBaseModel
    {
        public JArray StusAns;
        public string QuestionImg;
        public JArray ExplainAry;
        public SubjectiveThoughModel()
        {
            QuestionImg = "";
        }
    }
    public class SubjectiveThoughStuModel : JObject
    {
        public string StudentID;
        public string StudentName;
        public string Answer_Thumb;
        public string Answer;
        public string AnsTime;
    }
}
