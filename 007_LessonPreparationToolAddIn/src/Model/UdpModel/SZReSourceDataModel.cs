/*
 * Carries one resource's id, extension, file URL, thumbnail URL and name for data-contract
 * serialization. The private camelCase fields are the [DataMember]s, so their names (fileInfoId,
 * fileUrl and so on) are the wire keys, and the properties only wrap them.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model.UdpModel
{
    /// <summary>
    /// 学科工具的html传给控件的资源id的
    /// </summary>
    [DataContract]
    public class SZReSourceDataModel
    {
        [DataMember]
        private string fileInfoId;
        [DataMember]
        private string extension;
        [DataMember]
        private string fileUrl;
        [DataMember]
        private string thumbUrl;
        [DataMember]
        private string fileName;

        public string FileInfoId
        {
            get { return fileInfoId; }
            set { fileInfoId = value; }
        }

        /// <summary>
        /// 扩展名
        /// </summary>
        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FileUrl
        {
            get { return fileUrl; }
            set { fileUrl = value; }
        }

        /// <summary>
        /// 缩略图路径
        /// </summary>
        public string ThumbUrl
        {
            get { return thumbUrl; }
            set { thumbUrl = value; }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Sets every field to "" so a new instance has no null strings; deserialization does not
        /// call this constructor, so a missing key still yields null.
        /// </summary>
        public SZReSourceDataModel()
        {
            fileInfoId = "";
            extension = "";
            fileUrl = "";
            thumbUrl = "";
            fileName = "";
        }
    }
}
