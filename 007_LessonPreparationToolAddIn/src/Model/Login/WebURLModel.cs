/*
 * Holds 21 strings as a data contract, twenty of them named as URLs and one for handwriting-board
 * statistics. Each value is a private [DataMember] field exposed through a plain get/set property
 * with no checks, and the serialized member name is the field name, such as strLoadURL. The
 * constructor sets every field to "", so code that builds the model with new can test for empty
 * strings instead of null.
 */
using System.Runtime.Serialization;
using System;

namespace LessonPreparationToolAddIn.Model.Login
{
    [DataContract]
    public class WebURLModel
    {
        /// <summary>
        /// Wire names follow these field names exactly and case-sensitively, so renaming the field
        /// breaks reading existing input while renaming StrLoadURL does not.
        /// </summary>
        [DataMember]
        private string strLoadURL;

        public string StrLoadURL
        {
            get { return strLoadURL; }
            set { strLoadURL = value; }
        }

        [DataMember]
        private string strMainURL;

        public string StrMainURL
        {
            get { return strMainURL; }
            set { strMainURL = value; }
        }

        /// <summary>
        /// String and string are the same System.String type, so these members behave like the
        /// others; the System import exists for this spelling.
        /// </summary>
        [DataMember]
        private String strSCURL;

        public String StrSCURL
        {
            get { return strSCURL; }
            set { strSCURL = value; }
        }

        [DataMember]
        private String strSubjectToolURL;

        public String StrSubjectToolURL
        {
            get { return strSubjectToolURL; }
            set { strSubjectToolURL = value; }
        }

        [DataMember]
        private string strKCBURL;

        public string StrKCBURL
        {
            get { return strKCBURL; }
            set { strKCBURL = value; }
        }

        [DataMember]
        private string strPreViewURL;

        public string StrPreViewURL
        {
            get { return strPreViewURL; }
            set { strPreViewURL = value; }
        }

        [DataMember]
        private string strVideoURL;

        public string StrVideoURL
        {
            get { return strVideoURL; }
            set { strVideoURL = value; }
        }

        [DataMember]
        private string strUseBookURL;

        public string StrUseBookURL
        {
            get { return strUseBookURL; }
            set { strUseBookURL = value; }
        }

        [DataMember]
        private string strAdviceURL;

        public string StrAdviceURL
        {
            get { return strAdviceURL; }
            set { strAdviceURL = value; }
        }

        [DataMember]
        private string strCallURL;

        public string StrCallURL
        {
            get { return strCallURL; }
            set { strCallURL = value; }
        }

        [DataMember]
        private string strAboutURL;

        public string StrAboutURL
        {
            get { return strAboutURL; }
            set { strAboutURL = value; }
        }

        [DataMember]
        private string strCoursePlanURL;

        public string StrCoursePlanURL
        {
            get { return strCoursePlanURL; }
            set { strCoursePlanURL = value; }
        }

        [DataMember]
        private string strClassroomTestURL;

        public string StrClassroomTestURL
        {
            get { return strClassroomTestURL; }
            set { strClassroomTestURL = value; }
        }

        [DataMember]
        private string strCDWLURL;

        public string StrCDWLURL
        {
            get { return strCDWLURL; }
            set { strCDWLURL = value; }
        }

        [DataMember]
        private string strXNFZURL;

        public string StrXNFZURL
        {
            get { return strXNFZURL; }
            set { strXNFZURL = value; }
        }

        [DataMember]
        private string strLXSYURL;

        public string StrLXSYURL
        {
            get { return strLXSYURL; }
            set { strLXSYURL = value; }
        }

        [DataMember]
        private string strZNPGURL;

        public string StrZNPGURL
        {
            get { return strZNPGURL; }
            set { strZNPGURL = value; }
        }

        [DataMember]
        private string strSWDTURL;

        public string StrSWDTURL
        {
            get { return strSWDTURL; }
            set { strSWDTURL = value; }
        }

        [DataMember]
        private string strYXMBURL;

        public string StrYXMBURL
        {
            get { return strYXMBURL; }
            set { strYXMBURL = value; }
        }

        /// <summary>
        /// A separate member from strPreViewURL; the two names differ only by the ALL suffix and
        /// are stored and serialized independently.
        /// </summary>
        [DataMember]
        private string strPreViewURLALL;

        public string StrPreViewURLALL
        {
            get { return strPreViewURLALL; }
            set { strPreViewURLALL = value; }
        }

        /// <summary>
        /// Unlike the rest, its name carries no URL suffix; it is still just a string with no
        /// format check.
        /// </summary>
        [DataMember]
        private string strHandwritingBoardStatistics;

        public string StrHandwritingBoardStatistics
        {
            get { return strHandwritingBoardStatistics; }
            set { strHandwritingBoardStatistics = value; }
        }


        /// <summary>
        /// Lists all 21 fields, one per line; a field added to the class but not here would start
        /// as null, and a data contract serializer skips this constructor, so members absent from
        /// input also stay null.
        /// </summary>
        public WebURLModel()
        {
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
            strClassroomTestURL = "";
            strCDWLURL = "";
            strXNFZURL = "";
            strLXSYURL = "";
            strZNPGURL = "";
            strSWDTURL = "";
            strYXMBURL = "";
            strPreViewURLALL = "";
            strHandwritingBoardStatistics = "";
        }

    }
}
