namespace TaldeVia.Entities
{
    /// <summary>
    /// One file's upload state. It holds local paths, the store key and name, and the signature and
    /// signature time filled in by SignatureDictUtils.Update. Id is matched case-insensitively
    /// against the first 36 characters of the store file name returned with each signature.
    /// </summary>
    public class UploadInfo
    { 
        /// <summary>  
        /// 文件路径  
        /// </summary>  
        public string FilePath { get; set; }

        /// <summary>  
        /// 文件名称  
        /// </summary>  
        public string FileName { get; set; }

        /// <summary>  
        /// OSS文件名称  
        /// </summary>  
        public string OssFileName { get; set; }

        /// <summary>  
        /// 上传是否成功  
        /// </summary>  
        public bool UploadSucceded { get; set; }

        /// <summary>  
        /// 上传失败返回信息  
        /// </summary>  
        public string UploadFailMessage { get; set; }

        /// <summary>  
        /// 试卷ID  
        /// </summary>  
        public string Id { get; set; }

        /// <summary>  
        /// OSS路径  
        /// </summary>  
        public string OssKey { get; set; }

        /// <summary>  
        /// 上传下载使用的KEY  
        /// </summary>  
        public string UploadKey { get; set; }

        /// <summary>  
        /// Oss签签名  
        /// </summary>  
        public string Signature { get; set; }

        /// <summary>  
        /// Oss签名时间  
        /// </summary>  
        public string SignatureTime { get; set; }

        /// <summary>  
        /// 资源所属引用类别  
        /// </summary>  
        public string ResourceExtendType { get; set; }

        /// <summary>  
        /// 复制OSS对象时的原对象  
        /// </summary>  
        public string SourceObject { get; set; }

        /// <summary>  
        /// 复制OSS对象时的目标对象  
        /// </summary>  
        public string TargetObject { get; set; }

        /// <summary>  
        /// 文件的MD5码  
        /// </summary>  
        public string fileMD5 { get; set; }  
    }
}
