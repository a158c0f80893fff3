/*
 * Holds one record of six text fields for data-contract serialization. The DataMember attributes
 * sit on the private fields, so the serializer reads and writes those fields, and the public
 * properties simply wrap them.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model
{
    [DataContract]
    public class BatchDataContent {
        [DataMember]
        private string baseDicItemId;
        [DataMember]
        private string kind;
        [DataMember]
        private string code;
        [DataMember]
        private string detail;
        [DataMember]
        private string enableFlag;
        [DataMember]
        private string sortId;

        public string BaseDicItemId { get => baseDicItemId; set => baseDicItemId = value; }
        public string Kind { get => kind; set => kind = value; }
        public string Code { get => code; set => code = value; }
        public string Detail { get => detail; set => detail = value; }
        public string EnableFlag { get => enableFlag; set => enableFlag = value; }
        public string SortId { get => sortId; set => sortId = value; }
        
        /// <summary>
        /// Starts every field as an empty string instead of null for instances built in code.
        /// </summary>
        public BatchDataContent() {
            this.BaseDicItemId = "";
            this.Kind = "";
            this.Code = "";
            this.Detail = "";
            this.EnableFlag = "";
            this.SortId = "";
        }
    }
}
