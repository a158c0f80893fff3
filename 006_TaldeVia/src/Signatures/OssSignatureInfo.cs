namespace TaldeVia.Signatures
{
    /// <summary>
    /// 保存 文件名 和 OSS_KEY 和 签名
    /// </summary>
    public class OssSignatureInfo
    {
        /// <summary>
        /// Holds a file name, its storage key, and that key's signature with its time.
        /// </summary>
        public string QuestionId;
        public string FileName;
        public string OssKey;
        public string OssSignature;
        public string SignatureTime;
    }

}
