/*
 * Holds process-wide static settings and builds two storage clients on first use of the class,
 * each given a storage endpoint plus protocol and GlobalIP with one trailing slash removed.
 */
using System;

using WindowsFormsUpload.Interfaces;
using WindowsFormsUpload.ReBeiKe.entities;

using System.Security.Cryptography.X509Certificates;
using System.Net.Security;


namespace WindowsFormsUpload.Globals
{
    class Globals
    {
        public static bool UseGroupSignature = true;

        /// <summary>
        /// Endpoint of the Aliyun storage service; it is passed to the OSS client below.
        /// </summary>
        public static string ossPath = "oss-cn-qingdao.aliyuncs.com";
        public static string GlobalIP = "www.portal.example";

        public static bool UseSignatureTimeSpan = false;
        public static bool UseGzipSignature = true;  // 启用GZIP压缩后的signautre
        public static bool UseBase64Signature = false;  // Signature编码为Base64

        public static bool UseHtmlToRepresentHtml = true;  // 使用HTML来表示HTML

        public static string PatchSignatureCount = string.Empty;

        public static string BucketName = string.Empty;

        public static string QuesParsedPath = string.Empty;
        public static string QuestPngPath = string.Empty;
        public static string QuesPrimitivePath = string.Empty;

        public static string FilePath = string.Empty;
        public static string OssAccessId = string.Empty;
        public static string ResourcePath = string.Empty;
        public static string Policy = string.Empty;

        public static SecondaryConfig config = new SecondaryConfig();

        /// <summary>
        /// 华为云OSS 地址
        /// </summary>
        public static string obsPath = "obs.cn-north-1.myhuaweicloud.com";

        public static Interfaces.DsAliyunSDK ossClient = new Interfaces.DsAliyunSDK(ossPath,
            RibbonMain.protocol+(GlobalIP.EndsWith("/") ? GlobalIP.Substring(0, GlobalIP.Length - 1) : GlobalIP));
        public static Interfaces.CalvaLin obsClient = new Interfaces.CalvaLin(obsPath,
            RibbonMain.protocol + (GlobalIP.EndsWith("/") ? GlobalIP.Substring(0, GlobalIP.Length - 1) : GlobalIP));
    }

    class RibbonMain
    {
        public static string protocol = "http://";
        /// <summary>
        /// Has the shape of a certificate-validation callback and accepts a certificate only when
        /// no SSL policy error was reported.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
    }
}
