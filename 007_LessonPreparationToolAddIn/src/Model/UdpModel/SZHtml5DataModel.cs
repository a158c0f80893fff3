/*
 * Holds one item's entity ID, type, file URL, title, ctoolType, thumbnail and extension as a data
 * contract, with each private field exposed through a plain get/set property.
 */
using System;
using System.Runtime.Serialization;
namespace LessonPreparationToolAddIn.Model.UdpModel
{
    /// <summary>
    /// 数据模型
    /// </summary>
    [DataContract]
    public class SZHtml5DataModel
    {
        /// <summary>
        /// Serialization works on these private fields, so their names, not the property names, are
        /// the member names in the serialized data.
        /// </summary>
        [DataMember]
        private string entityId;
        [DataMember]
        private string type;
        [DataMember]
        private string fileUrl;
        [DataMember]
        private string title;
        [DataMember]
        private string ctoolType;
        [DataMember]
        private string thumb;
        [DataMember]
        private string extension;

       
        /// <summary>
        /// The properties carry no DataMember attribute, so renaming one does not change the
        /// serialized form.
        /// </summary>
        public string EntityId
        {
            get { return entityId; }
            set { entityId = value; }
        }

       
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

     
        public string FileUrl
        {
            get { return fileUrl; }
            set { fileUrl = value; }
        }

      
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

     
        public string CtoolType
        {
            get { return ctoolType; }
            set { ctoolType = value; }
        }

       
        public string Thumb
        {
            get { return thumb; }
            set { thumb = value; }
        }

        
        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public SZHtml5DataModel()
        {
            // Every field starts as an empty string, but a deserialized instance skips this
            // constructor, so fields missing from the payload stay null.
            entityId = "";
            type = "";
            fileUrl = "";
            title = "";
            ctoolType = "";
            thumb = "";
            extension = "";
        }
    }
}
