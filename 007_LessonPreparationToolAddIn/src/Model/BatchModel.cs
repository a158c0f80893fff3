/*
 * Data contracts for a batch reply. BatchModel carries a status string and a BatchData.
 * BatchData's single member is a list of BatchDataContent, serialized under the field name
 * SYS_PPT_TEACH.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model
{
    [DataContract]
    public class BatchModel
    {
        [DataMember]
        private string status="";
        [DataMember]
        private BatchData data = new BatchData();

        public string Status { get => status; set => status = value; }
        public BatchData Data { get => data; set => data = value; }
    }
    [DataContract]
    public class BatchData
    {
        /// <summary>
        /// With no Name on DataMember, the serialized key is this private field's name, so renaming
        /// the field changes the expected key. Sys_ppt_teach only exposes the field.
        /// </summary>
        [DataMember]
        private List<BatchDataContent> SYS_PPT_TEACH = new List<BatchDataContent>();

        public List<BatchDataContent> Sys_ppt_teach { get => SYS_PPT_TEACH; set => SYS_PPT_TEACH = value; }
    }
}
