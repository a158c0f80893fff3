/*
 * Data contract for a server signature reply: a count, a method, a list of Signature entries and
 * an info string. The DataMember attributes sit on the private fields, so their names
 * (signature_count, method, signature_list, info) are the serialized names. The public properties
 * only wrap these fields for code.
 */
using System.Collections.Generic;

namespace TaldeVia.Signatures
{
    /// <summary>
    /// 阿里云的签名 返回值
    /// 这里只定义了服务器端签名需要用到的 字段
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class SignatureReturn
    {

        [System.Runtime.Serialization.DataMember()]
        private int signature_count;

        public int SignatureCount
        {
            get { return signature_count; }
            set { signature_count = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        private string method;

        public string Method
        {
            get { return method; }
            set { method = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        private List<Signature> signature_list;

        /// <summary>
        /// SignatureList is null until it is assigned or filled by deserialization.
        /// </summary>
        public List<Signature> SignatureList
        {
            get
            {
                return signature_list;
            }
            set
            {
                signature_list = value;
            }
        }


        [System.Runtime.Serialization.DataMember()]
        private string info;

        public string Info
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
            }
        }
    }
}
