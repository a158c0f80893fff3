/*
 * Static entry point for uploads that keeps one shared InitUpLoad instance and forwards each call
 * to it. InitUp creates that instance with the given thread count only if none exists yet, so a
 * later call with a different count has no effect. StartUp creates one with 3 threads when InitUp
 * was never called. It then passes all its arguments straight through, adds StaticParam.bUseObs,
 * and returns the instance's result string. ExitUpload does nothing when no instance has been
 * created.
 */
using WindowsFormsUpload;
using WindowsFormsUpload.Interfaces;
using ToolBrowser.ObteRix;

namespace RalvaRia.UpLoadAndDownLoad
{
    public class DSFileUp
    {
        /// <summary>
        /// Shared by all three methods and null until InitUp or StartUp first runs.
        /// </summary>
        private static InitUpLoad upfile;//方式一上传文件实例化对象。
        /// <summary>
        /// 初始化上传文件API方式一
        /// </summary>
        /// <param name="maxThread">最大支持的线程数量 beigin with 0</param>
        public static void InitUp(int maxThread)
        {
            if (upfile == null)
                upfile = new InitUpLoad(maxThread);
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="changeProgress">委托ESC操作进度</param>
        /// <param name="Protocol">Http或Https</param>
        /// <param name="OssPath">阿里云路径，即在bucket下的目录,以/开头，结尾</param>
        /// <param name="AddressIp">上传服务器请求地址</param>
        /// <param name="perSingnatrue">临时签名</param>
        /// <param name="perSingnatruetime">临时签名时间</param>
        /// <param name="BucketName">阿里云BucketName</param>
        /// <param name="OssAccessId">调取资源使用accessID</param>
        /// <param name="Cookiemsg">cookie信息</param>
        /// <param name="sourcePath">源路径，即将上传文件的目录</param>
        /// <param name="tagetPath">目标路径，即远端的基础目录</param>
        /// <param name="useAliyunUpload">是否使用阿里云上传</param>
        /// <returns>返回上传文件信息</returns>
        public static string StartUp(ChangeProgressBar changeProgress = null, string Protocol = "http://", string OssPath = "", string AddressIp = "", string perSingnatrue = "", string perSingnatruetime = "", string BucketName = "", string OssAccessId = "", string Cookiemsg = "", string sourcePath = "", string tagetPath = "", bool useAliyunUpload = false, bool resumeUploadWhenFailed = false, int tryNum = 3)
        {
            if (upfile == null)
                upfile = new InitUpLoad(3);
            return upfile.StartUp(changeProgress, Protocol, OssPath, AddressIp, perSingnatrue, perSingnatruetime, BucketName, OssAccessId, Cookiemsg, sourcePath, tagetPath, useAliyunUpload,
                resumeUploadWhenFailed, tryNum, StaticParam.bUseObs);
        }

        /// <summary>
        /// 强制退出文件上传
        /// </summary>
        public static void ExitUpload()
        {
            if (upfile != null)
            {
                upfile.ExitUpload();
            }
        }
    }
}
