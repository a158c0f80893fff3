/*
 * Describes one subject-tool file (view URL, name, extension, thumbnail data) for data-contract
 * serialization, with the private fields as the serialized members and the properties as plain
 * wrappers.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model.UdpModel
{
    [DataContract]
    public class SubjectToolFileInfoModel
    {
        [DataMember]
        private string viewURL;
        [DataMember]
        private string fileName;
        [DataMember]
        private string extension;
        [DataMember]
        private string thumbData;

        public string ViewURL
        {
            get { return viewURL; }
            set { viewURL = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        public string ThumbData
        {
            get { return thumbData; }
            set { thumbData = value; }
        }

        /// <summary>
        /// Blanks all four fields for objects built with new; deserialized ones skip this and keep
        /// null for absent keys.
        /// </summary>
        public SubjectToolFileInfoModel()
        {
            viewURL = "";
            fileName = "";
            extension = "";
            thumbData = "";
        }

    }
}
