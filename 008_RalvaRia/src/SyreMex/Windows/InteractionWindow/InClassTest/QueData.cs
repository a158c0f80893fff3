/*
 * Defines serializable shapes for question data. QueData carries a question's metadata and, in
 * html_json, a nested QueInfo, which can in turn nest a QueOption, so deserializing one QueData
 * fills a three-level tree. These three are data contracts whose [DataMember] attributes sit on
 * private fields, so serialization reads and writes the field names as keys, and the public
 * properties are plain accessors outside that process. TopUploadInfo stands apart: it has no
 * contract attributes, and several values QueData keeps as strings are ints there.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// Only members marked [DataMember] are serialized, and because the marks are on fields, each
    /// key is the field name as written: a payload key "que_scores" fills que_scores, while the
    /// property name Que_scores is never used as a key. Key matching is case-sensitive.
    /// </summary>
    [DataContract]
    public class QueData
    {
        [DataMember]
        private string que_scores;
        public string Que_scores
        {
            get { return que_scores; }
            set { que_scores = value; }
        }

        /// <summary>
        /// Holds the nested question body as a QueInfo object rather than a string, and its
        /// accessor Html_json is declared at the end of the class. If the key is missing from the
        /// input, the field stays null, because the data contract serializer runs no constructors
        /// or field initializers.
        /// </summary>
        [DataMember]
        private QueInfo html_json;

        [DataMember]
        private string que_source;
        public string Que_source
        {
            get { return que_source; }
            set { que_source = value; }
        }

        [DataMember]
        private string selectType;
        public string SelectType
        {
            get { return selectType; }
            set { selectType = value; }
        }

        [DataMember]
        private string question_id_char;
        public string Question_id_char
        {
            get { return question_id_char; }
            set { question_id_char = value; }
        }

        [DataMember]
        private string que_nd;
        public string Que_nd
        {
            get { return que_nd; }
            set { que_nd = value; }
        }

        [DataMember]
        private string sort;
        public string Sort
        {
            get { return sort; }
            set { sort = value; }
        }

        [DataMember]
        private string qt_type;
        public string Qt_type
        {
            get { return qt_type; }
            set { qt_type = value; }
        }

        [DataMember]
        private string qt_name;
        public string Qt_name
        {
            get { return qt_name; }
            set { qt_name = value; }
        }

        [DataMember]
        private string wkds_list;
        public string Wkds_list
        {
            get { return wkds_list; }
            set { wkds_list = value; }
        }

        [DataMember]
        private string imgUrl;
        public string ImgUrl
        {
            get { return imgUrl; }
            set { imgUrl = value; }
        }

        [DataMember]
        private string jy_subject_en_name;
        public string Jy_subject_en_name
        {
            get { return jy_subject_en_name; }
            set { jy_subject_en_name = value; }
        }

        public QueInfo Html_json
        {
            get { return html_json; }
            set { html_json = value; }
        }
    }

    /// <summary>
    /// Keys here are the PascalCase field names such as "Content" and "Analyse". The public
    /// properties carry a "1" suffix because a property cannot share its name with a field of the
    /// same class, and renaming a field changes the key it maps to.
    /// </summary>
    [DataContract]
    public class QueInfo
    {
        [DataMember]
        private string Content;
        public string Content1
        {
            get { return Content; }
            set { Content = value; }
        }

        [DataMember]
        private string CateName;
        public string CateName1
        {
            get { return CateName; }
            set { CateName = value; }
        }

        [DataMember]
        private string PaperCount;
        public string PaperCount1
        {
            get { return PaperCount; }
            set { PaperCount = value; }
        }

        [DataMember]
        private string Degree;
        public string Degree1
        {
            get { return Degree; }
            set { Degree = value; }
        }

        [DataMember]
        private string LabelReportID;
        public string LabelReportID1
        {
            get { return LabelReportID; }
            set { LabelReportID = value; }
        }

        [DataMember]
        private string Analyse;//解析
        public string Analyse1
        {
            get { return Analyse; }
            set { Analyse = value; }
        }

        [DataMember]
        private string Subject;
        public string Subject1
        {
            get { return Subject; }
            set { Subject = value; }
        }

        /// <summary>
        /// With no initializer and no constructor run during deserialization, Answers is null
        /// rather than empty when the key is absent, so code reading Answers1 must check for null.
        /// </summary>
        [DataMember]
        private List<string> Answers;
        public List<string> Answers1
        {
            get { return Answers; }
            set { Answers = value; }
        }

        [DataMember]
        private string ID;
        public string ID1
        {
            get { return ID; }
            set { ID = value; }
        }

        [DataMember]
        private string Method;
        public string Method1
        {
            get { return Method; }
            set { Method = value; }
        }

        /// <summary>
        /// The same null rule applies as for Answers: an absent key leaves Options null, while a
        /// present empty array gives an empty list.
        /// </summary>
        [DataMember]
        private List<string> Options;//选项
        public List<string> Options1
        {
            get { return Options; }
            set { Options = value; }
        }

        [DataMember]
        private string question_analysis;
        public string Question_analysis
        {
            get { return question_analysis; }
            set { question_analysis = value; }
        }

        /// <summary>
        /// This is the third level of the tree, a QueOption object read from the key
        /// "quetionOption".
        /// </summary>
        [DataMember]
        private QueOption quetionOption;
        public QueOption QuetionOption
        {
            get { return quetionOption; }
            set { quetionOption = value; }
        }

        [DataMember]
        private string question_title;
        public string Question_title
        {
            get { return question_title; }
            set { question_title = value; }
        }

        [DataMember]
        private string question_answer;
        public string Question_answer
        {
            get { return question_answer; }
            set { question_answer = value; }
        }
    }

    /// <summary>
    /// Holds four string values serialized under the keys "A", "B", "C" and "D". The properties A1
    /// to D1 only wrap them, and any value left unset stays null.
    /// </summary>
    [DataContract]
    public class QueOption
    {
        [DataMember]
        private string A;
        public string A1
        {
            get { return A; }
            set { A = value; }
        }

        [DataMember]
        private string B;
        public string B1
        {
            get { return B; }
            set { B = value; }
        }

        [DataMember]
        private string C;
        public string C1
        {
            get { return C; }
            set { C = value; }
        }

        [DataMember]
        private string D;
        public string D1
        {
            get { return D; }
            set { D = value; }
        }
    }

    /// <summary>新框选上传用的参数
    /// 
    /// </summary>
    public class TopUploadInfo
    {
        /// <summary>
        /// Unlike the classes above, this class has no [DataContract]. Values that QueData holds as
        /// strings, such as que_scores and que_nd, are ints here and default to 0, so values moved
        /// across from QueData need parsing.
        /// </summary>
        private string topContentText;
        private int queSource;
        private int queScores;
        private string queIDChar;
        private int kgZg;
        private string qtName;
        private int qtID;
        private int qtType;
        private int queND;
        private List<string> pointList;
        private string imgUrlText;
        private string jyName;
        private string questionTitle;
        private int optionType;
        private List<string> questionOptions;
        private int aType;
        private List<string> questionAnswer;
        private string questionAnalysis;
        private int newAType;
        private string queNew_ans;
        private int queSort;

        /// <summary>
        /// Each public property exposes one private field under a lower-case, underscore-separated
        /// name that differs from the field's own name. A serializer working from public properties
        /// would write these names, for example topContent rather than topContentText.
        /// </summary>
        public string topContent { get => topContentText; set => topContentText = value; }
        public int que_source { get => queSource; set => queSource = value; }
        public int que_scores { get => queScores; set => queScores = value; }
        public string question_id_char { get => queIDChar; set => queIDChar = value; }
        public int kg_zg { get => kgZg; set => kgZg = value; }
        public string qt_name { get => qtName; set => qtName = value; }
        public int qt_id { get => qtID; set => qtID = value; }
        public int qt_type { get => qtType; set => qtType = value; }
        public int que_nd { get => queND; set => queND = value; }
        /// <summary>
        /// The list properties point_list, question_options and question_answer start as null
        /// because their fields have no initializer, so a list must be assigned before calling Add
        /// on them.
        /// </summary>
        public List<string> point_list { get => pointList; set => pointList = value; }
        public string imgUrl { get => imgUrlText; set => imgUrlText = value; }
        public string jy_subject_en_name { get => jyName; set => jyName = value; }
        public string question_title { get => questionTitle; set => questionTitle = value; }
        public int question_options_type { get => optionType; set => optionType = value; }
        public List<string> question_options { get => questionOptions; set => questionOptions = value; }
        public int question_answer_type { get => aType; set => aType = value; }
        public List<string> question_answer { get => questionAnswer; set => questionAnswer = value; }
        public string question_analysis { get => questionAnalysis; set => questionAnalysis = value; }
        public int getAnalysisType { get => newAType; set => newAType = value; }
        public string new_ans { get => queNew_ans; set => queNew_ans = value; }
        public int que_sort { get => queSort; set => queSort = value; }
    }
}
