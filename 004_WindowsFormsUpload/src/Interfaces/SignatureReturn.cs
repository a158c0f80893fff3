using System.Collections.Generic;
using WindowsFormsUpload.ReBeiKe.entities;

namespace WindowsFormsUpload.Interfaces
{
    /// <summary>
    /// 签名服务的返回值（批量签名），由 GetWebMessage.GetSignatureInfos 解析。
    /// The same reply as 006's TaldeVia.Signatures.SignatureReturn, with 004's own Signature entries.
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

        public List<Signature> SignatureList
        {
            get { return signature_list; }
            set { signature_list = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        private string info;

        public string Info
        {
            get { return info; }
            set { info = value; }
        }
    }

    /// <summary>
    /// 保存 文件名 和 OSS_KEY 和 签名
    /// </summary>
    public class OssSignatureInfo
    {
        public string FileName;
        public string OssKey;
        public string FileId;
        public string OssSignature;
        public string SignatureTime;
    }
}
