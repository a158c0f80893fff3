/*
 * Holds a file name, signature text and timestamp as strings for data-contract serialization; the
 * private fields carry the DataMember marks, and the public properties only wrap them.
 */
using System.Runtime.Serialization;

namespace TaldeVia.Signatures
{
    [DataContract]
    public class Signature
    {
        /// <summary>
        /// The serialized member names default to these field names, not to the property names.
        /// </summary>
        [DataMember]
        private string file_name;
        [DataMember]
        private string signature;
        [DataMember]
        private string date_time;

        
        public string FileName
        {
            get{ return this.file_name; }
            set { this.file_name = value;}
        }

        public string SignatureDetail
        {
            get { return this.signature; }
            set { this.signature = value; }
        }

        public string Date_Time
        {
            get { return this.date_time; }
            set { this.date_time = value;}
        }
    }
}
