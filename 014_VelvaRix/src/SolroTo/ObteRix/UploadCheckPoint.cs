/*
 * Stores upload progress as XML. Record writes this object and its part list to a file. Load reads
 * such a file back and copies every property into the current instance through Assign.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolroTo.ObteRix
{
    [XmlRoot("UploadCheckPoint")]
    public class UploadCheckPoint
    {
        [XmlElement("serveradress")] public string serveradress { get; set; }
        [XmlElement("extension")] public string extension { get; set; }
        [XmlElement("fileName")] public string fileName { get; set; }
        [XmlElement("fileInfoId")] public string fileInfoId { get; set; }
        [XmlElement("fileMd5")] public string fileMd5 { get; set; }
        [XmlElement("totalSize")] public long totalSize { get; set; }


        [XmlArray("UploadParts")] public List<UploadPart> UploadParts { get; set; }


        /// <summary>
        /// 从filepath读取检查点checkpoint文件到UploadCheckpoint对象。
        /// </summary>
        /// <param name="checkPointFile">检查文件路径</param>
        public void Load(string checkPointFile)
        {
            UploadCheckPoint deSerializedOjbect=null;
            var x = new XmlSerializer(GetType());
            using (var reader = new System.Xml.XmlTextReader(checkPointFile))
            {
                // DTDs are refused and no resolver is set, so the file cannot pull in external
                // entities or documents.
                reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                reader.XmlResolver = null;
                // Throws if the file is missing or if its root element is not UploadCheckPoint.
                deSerializedOjbect = (UploadCheckPoint)x.Deserialize(reader);
            }
            Assign(deSerializedOjbect);
        }

        /// <summary>
        /// Copies one property at a time; afterwards UploadParts is the same list object, so
        /// changes made through either object appear in both. A null temp throws
        /// NullReferenceException.
        /// </summary>
        public void Assign(UploadCheckPoint temp)
        {
            serveradress = temp.serveradress;
            extension = temp.extension;
            fileName = temp.fileName;
            fileInfoId = temp.fileInfoId;
            fileMd5 = temp.fileMd5;
            totalSize = temp.totalSize;
            UploadParts = temp.UploadParts;
        }
        /// <summary>
        /// 将UploadCheckpoint对象，也就是数据上传点信息记录在filepath指向的文件里。
        /// </summary>
        /// <param name="checkPointFile">检查文件路径</param>
        public void Record(string checkPointFile)
        {
            var x = new XmlSerializer(GetType());
            // Creating the writer replaces any existing file at that path.
            using (var writer = new System.Xml.XmlTextWriter(checkPointFile, System.Text.Encoding.UTF8))
            {
                writer.Formatting = System.Xml.Formatting.Indented;
                x.Serialize(writer, this);
            }
        }
    }
}
