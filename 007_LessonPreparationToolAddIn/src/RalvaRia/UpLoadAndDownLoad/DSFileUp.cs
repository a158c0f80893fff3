/*
 * Static front for one shared InitUpLoad instance, created lazily, through which uploads are
 * started and stopped. InitUp sets the thread count only if it runs before the first StartUp;
 * otherwise StartUp creates the instance with 3 threads.
 */
using System.Windows.Forms;
using WindowsFormsUpload.Interfaces;
using WindowsFormsUpload;

namespace RalvaRia.UpLoadAndDownLoad
{
    public class DSFileUp
    {
        private static InitUpLoad upfile;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="maxThread"></param>
        public static void InitUp(int maxThread)
        {
            // Once the instance exists, later calls change nothing, so the first maxThread value
            // is the one kept.
            if (upfile == null)
                upfile = new InitUpLoad(maxThread);

        }

        /// <summary>
        /// 启动上传
        /// </summary>
        public static string StartUp(ChangeProgressBar changeProgress = null, string Protocol = "http://", string OssPath = "", string AddressIp = "", string perSingnatrue = "", string perSingnatruetime = "", string BucketName = "", string OssAccessId = "", string Cookiemsg = "", string sourcePath = "", string tagetPath = "", bool useAliyunUpload = false, bool resumeUploadWhenFailed = false, int tryNum = 3)
        {

            if (upfile == null)
                upfile = new InitUpLoad(3);

            // Every argument is passed on unchanged, with true appended as a final argument, and
            // the string returned by InitUpLoad.StartUp is passed back.
            return upfile.StartUp(changeProgress, Protocol, OssPath, AddressIp, perSingnatrue, perSingnatruetime, BucketName, OssAccessId, Cookiemsg, sourcePath, tagetPath, useAliyunUpload, resumeUploadWhenFailed, tryNum, true);
        }

        public static void ExitUpload()
        {
            // If nothing has been initialized yet, exiting does nothing.
            if (upfile != null)
            {
                upfile.ExitUpload();
            }
        }

    }
}
