/*
 * Plain data models for class-test answer results, filled and read as whole objects. The
 * subjective model keeps a typed per-student list and its counts as strings. The general models
 * keep student answers as raw JSON arrays, and their student types derive from JObject.
 * ObjectiveResAndRanAnsModel carries one student's answer directly rather than a list.
 */
namespace RalvaRia.SyreMex.Tool.DataAcquisition.Data.PaperPenClass.ClassTest
{
    class CTSubjectiveQuestionAnsModel : DADataBaseModel
    {
        /// <summary>
        /// Holds one entry per received student answer and starts as an empty list, never null.
        /// </summary>
        public System.Collections.Generic.List<CTSubjectiveQuestionAnsStuModel> StusAns;

        /// <summary>
        /// 1:53.846%
        /// </summary>
        public string Accuracy;

        public string QusPic;

        public string QusURL;


        /// <summary>
        /// Counts are stored as text, not numbers, so callers must parse them before doing any
        /// arithmetic.
        /// </summary>
        public string AllStuCount;
        /// <summary>
        /// 已收到作答的学生个数
        /// </summary>
        public string SendStuCount;

        public string NoSendStuCount;


        /// <summary>
        /// Every string starts as "" rather than null, so a serializer writes empty values instead
        /// of nulls for unfilled fields.
        /// </summary>
        public CTSubjectiveQuestionAnsModel()
        {
            StusAns = new System.Collections.Generic.List<CTSubjectiveQuestionAnsStuModel>();
            Accuracy = "";
            QusPic = "";
            QusURL = "";

            AllStuCount = "";
            SendStuCount = "";
            NoSendStuCount = "";
        }
    }



    public class CTSubjectiveQuestionAnsStuModel
    {

        public string StudentID;

        public string StudentName;

        public string Answer;
        /// <summary>
        /// yyyyMMddHHmmssSSS
        /// </summary>
        public string AnsTime;

        public CTSubjectiveQuestionAnsStuModel()
        {
            StudentID = "";
            StudentName = "";
            Answer = "";
            AnsTime = "";
        }

    }


    /// <summary>
    /// 自然课堂的,class:sub_g/SubjG_
    /// 简答题
    /// </summary>
    public class SubjectiveGenAnsModel : DADataBaseModel
    {
        /// <summary>
        /// Kept as an untyped JSON array, so element shape is not checked when it is read.
        /// </summary>
        public Newtonsoft.Json.Linq.JArray StusAns;//CTSubjectiveQuestionAnsStuModel

        public string LimitedTime;
    }

    /// <summary>
    /// Because this derives from JObject, these C# fields are separate from the object's JSON
    /// properties, and Newtonsoft reads and writes only the properties.
    /// </summary>
    public class SubjectiveGenAnsStuModel : Newtonsoft.Json.Linq.JObject
    {

        public string StudentID;

        public string StudentName;

        public string Answer;
        /// <summary>
        /// yyyyMMddHHmmssSSS
        /// </summary>
        public string AnsTime;
    }

    /// <summary>
    ///自然课堂的,class:ohei/ObjA_
    ///文本选择题（若为判断，转换）
    /// 
    /// </summary>
    public class ObjectiveGenAnsModel : DADataBaseModel
    {
        /// <summary>
        /// Like the subjective general model, student answers stay as a raw JSON array.
        /// </summary>
        public Newtonsoft.Json.Linq.JArray StusAns;
        /// <summary>
        /// 正确率
        /// </summary>
        public string Accuracy;

        public string LimitedTime;
    }

    public class ObjectiveGenAnsStuModel : Newtonsoft.Json.Linq.JObject
    {

        public string StudentID;

        public string StudentName;

        public string Answer;
        /// <summary>
        /// yyyyMMddHHmmssSSS
        /// </summary>
        public string AnsTime;

    }

    /// <summary>
    /// Describes a single student's answer, with a Type field that tells this kind of record apart.
    /// </summary>
    public class ObjectiveResAndRanAnsModel : DADataBaseModel
    {
        public string Type;
        public string StudentID;

        public string StudentName;

        public string Answer;
        /// <summary>
        /// yyyyMMddHHmmssSSS
        /// </summary>
        public string AnsTime;
    }

}
