/*
 * Holds a set of web address strings as one serializable object. Each address lives in a private
 * field marked for data-contract serialization, so the serializer reads and writes those fields
 * under their own names while the public properties pass values through unchanged. The constructor
 * sets every serialized field to an empty string, so an instance built in code returns no null
 * address. Deserialization does not run that constructor, so an address missing from stored data
 * comes back null.
 */
using System.Runtime.Serialization;

namespace RalvaRia.Entities
{
    /// <summary>
    /// Data-contract serialization is opt-in: only members marked as data members are written, and
    /// each is named after its field. Renaming a private field therefore changes the serialized
    /// element name, and existing data no longer fills it.
    /// </summary>
    [DataContract]
    public class WebURLModel
    {

        /// <summary>
        /// The attributes sit on the private fields rather than on the properties, so the
        /// serializer bypasses the property accessors entirely when reading or writing.
        /// </summary>
        [DataMember]
        private string strLoadURL;
        [DataMember]
        private string strMainURL;
        [DataMember]
        private string strSCURL;
        [DataMember]
        private string strSubjectToolURL;
        [DataMember]
        private string strKCBURL;
        [DataMember]
        private string strPreViewURL;
        [DataMember]
        private string strVideoURL;
        [DataMember]
        private string strUseBookURL;
        [DataMember]
        private string strAdviceURL;
        [DataMember]
        private string strCallURL;
        [DataMember]
        private string strAboutURL;
        [DataMember]
        private string strCoursePlanURL;

        [DataMember]
        private string strClassroomTestURL;
        [DataMember]
        private string strCDWLURL;
        [DataMember]
        private string strXNFZURL;
        [DataMember]
        private string strLXSYURL;
        [DataMember]
        private string strZNPGURL;
        [DataMember]
        private string strSWDTURL;
        [DataMember]
        private string strYXMBURL;
        [DataMember]
        private string strPreViewURLALL;
        [DataMember]
        private string strHandwritingBoardStatistics;
        [DataMember]
        private string strBoradURL;
        private string boradURL;

        /// <summary>
        /// No accessor validates or normalizes its value, so a caller can store null or any string
        /// in place of the empty default set by the constructor.
        /// </summary>
        public string StrLoadURL
        {
            get { return strLoadURL; }
            set { strLoadURL = value; }
        }

        public string StrMainURL
        {
            get { return strMainURL; }
            set { strMainURL = value; }
        }

        public string StrSCURL
        {
            get { return strSCURL; }
            set { strSCURL = value; }
        }

        public string StrSubjectToolURL
        {
            get { return strSubjectToolURL; }
            set { strSubjectToolURL = value; }
        }

        public string StrKCBURL
        {
            get { return strKCBURL; }
            set { strKCBURL = value; }
        }

        public string StrPreViewURL
        {
            get { return strPreViewURL; }
            set { strPreViewURL = value; }
        }

        public string StrVideoURL
        {
            get { return strVideoURL; }
            set { strVideoURL = value; }
        }

        public string StrUseBookURL
        {
            get { return strUseBookURL; }
            set { strUseBookURL = value; }
        }

        public string StrAdviceURL
        {
            get { return strAdviceURL; }
            set { strAdviceURL = value; }
        }

        public string StrCallURL
        {
            get { return strCallURL; }
            set { strCallURL = value; }
        }

        public string StrAboutURL
        {
            get { return strAboutURL; }
            set { strAboutURL = value; }
        }

        public string StrCoursePlanURL
        {
            get { return strCoursePlanURL; }
            set { strCoursePlanURL = value; }
        }

        /// <summary>
        /// 课堂测验
        /// </summary>
        public string StrClassroomTestURL
        {
            // Accessor order inside a property has no effect. Listing the setter first behaves the
            // same as the getter-first properties above.
            set { strClassroomTestURL = value; }
            get { return strClassroomTestURL; }
        }

        /// <summary>
        /// 触屏微课
        /// </summary>
        public string StrCDWLURL
        {
            set { strCDWLURL = value; }
            get { return strCDWLURL; }
        }

        /// <summary>
        /// 学情分析
        /// </summary>
        public string StrXNFZURL
        {
            set { strXNFZURL = value; }
            get { return strXNFZURL; }
        }
        /// <summary>
        /// 练习试卷
        /// </summary>
        public string StrLXSYURL
        {
            set { strLXSYURL = value; }
            get { return strLXSYURL; }
        }
        /// <summary>
        /// 智能评估
        /// </summary>
        public string StrZNPGURL
        {
            set { strZNPGURL = value; }
            get { return strZNPGURL; }
        }
        /// <summary>
        /// 授文档资源
        /// </summary>
        public string StrSWDTURL
        {
            set { strSWDTURL = value; }
            get { return strSWDTURL; }
        }
        /// <summary>
        /// 英语语音评分
        /// </summary>
        public string StrYXMBURL
        {
            set { strYXMBURL = value; }
            get { return strYXMBURL; }
        }
        /// <summary>
        /// 课程备
        /// </summary>
        public string StrPreViewURLALL
        {
            set { strPreViewURLALL = value; }
            get { return strPreViewURLALL; }
        }
        /// <summary>
        /// 数据统计为手写白板增加单独的数据统计URL
        /// </summary>
        public string StrHandwritingBoardStatistics
        {
            set { strHandwritingBoardStatistics = value; }
            get { return strHandwritingBoardStatistics; }
        }

        /// <summary>
        /// Backed by strBoradURL, the serialized field, not by the similarly named boradURL field
        /// declared above it.
        /// </summary>
        public string StrBoradURL
        {
            set { strBoradURL = value; }
            get { return strBoradURL; }
        }
        /// <summary>
        /// Runs only when code creates the object with new. A data-contract deserializer builds the
        /// instance without calling it, so these empty-string defaults hold only for instances
        /// constructed in code.
        /// </summary>
        public WebURLModel()
        {
            // Each serialized field gets an empty string, so callers of a fresh instance can use
            // string members on any address without a null check.
            strLoadURL = "";
            strMainURL = "";
            strSCURL = "";
            strSubjectToolURL = "";
            strKCBURL = "";
            strPreViewURL = "";
            strVideoURL = "";
            strUseBookURL = "";
            strAdviceURL = "";
            strCallURL = "";
            strAboutURL = "";
            strCoursePlanURL = "";

            strClassroomTestURL = "";   //课堂测验
            strCDWLURL = "";            //触屏微课
            strXNFZURL = "";            //学情分析
            strLXSYURL = "";            //练习试卷
            strZNPGURL = "";            //智能评估
            strSWDTURL = "";            //授文档资源
            strYXMBURL = "";            //英语语音评分
            strPreViewURLALL = "";      //课程备多个搜索地址存放
            strHandwritingBoardStatistics = "";     //手写白板数据统计工具到数据统计首页
            strBoradURL = "";          //五大资源到白板工具地址
        }
    }
}
