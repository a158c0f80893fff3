/*
 * Holds process-wide static settings for storage endpoints, bucket, access id and signature
 * options; any code can change them at run time.
 */
namespace VelvaRix.Globals
{
    class Globals
    {
        public static bool UseGroupSignature = true;
        public static string ossPath = "oss-cn-qingdao.aliyuncs.com";
        public static string GlobalIP = "www.portal.example";
        public static bool UseSignatureTimeSpan = false;
        public static bool UseGzipSignature = true;
        public static bool UseBase64Signature = false;
        public static bool UseHtmlToRepresentHtml = true;
        public static string PatchSignatureCount = string.Empty;
        public static string BucketName = string.Empty;
        public static string FilePath = string.Empty;
        public static string OssAccessId = string.Empty;
        /// <summary>
        /// GetTagetPath puts this in front of the two-character folder and the GUID file name.
        /// </summary>
        public static string ResourcePath = string.Empty; //用于保存资源的目录名
        public static string Policy = string.Empty;
        public static string obsPath = "obs.cn-north-1.myhuaweicloud.com";
    }
}
