/*
 * Holds one signing response from the server: a success flag, access key id, content type, policy,
 * signature and time limit. Each value lives in a private [DataMember] field behind a plain public
 * property. DataContractJsonSerializer matches JSON keys against the field names, not the property
 * names.
 */
using System.Runtime.Serialization;

namespace TaldeVia.Signatures
{
    [DataContract]
    class SignatureInfo
    {
        #region 单个签名
        [DataMember]
        private bool success;

        public bool Success
        {
            get
            {
                return success;
            }

            set
            {
                success = value;
            }
        }

        [DataMember]
        private string OSSAccessKeyId;

        public string OssAccessKeyId
        {
            get
            {
                return OSSAccessKeyId;
            }

            set
            {
                OSSAccessKeyId = value;
            }
        }

        [DataMember]
        private string ContentType;

        public string TypeOfContent
        {
            get
            {
                return ContentType;
            }

            set
            {
                ContentType = value;
            }
        }

        [DataMember]
        private string policy;

        public string Policy
        {
            get
            {
                return policy;
            }

            set
            {
                policy = value;
            }
        }

        [DataMember]
        private string Signature;

        public string SignatureContent
        {
            get
            {
                return Signature;
            }

            set
            {
                Signature = value;
            }
        }
        [DataMember]
        private string timeLimit;

        public string TimeLimit
        {
            get
            {
                return timeLimit;
            }

            set
            {
                timeLimit = value;
            }
        }
        #endregion
    }
}
