/*
 * Wraps one shared SolroTo.InitUpLoad instance, held in the static upfile field, through which
 * every upload call and the exit call pass. InitUp creates it with a chosen thread count. If an
 * upload method runs before that, the instance is created with 3 threads, and a later InitUp then
 * leaves that instance in place.
 */
using VelvaRix.Interfaces;

namespace RalvaRia.UpLoadAndDownLoad
{
    public class DSFileUp
    {
        /// <summary>
        /// Used by the static methods and by the instance method StartUpSZ alike, so all of them
        /// drive the same uploader.
        /// </summary>
        public static SolroTo.InitUpLoad upfile;//文件上传api
        public static void InitUp(int maxThread)
        {
            // Only the first call takes effect; a later InitUp with another thread count keeps the
            // existing instance.
            if (upfile == null)
            {
                upfile = new SolroTo.InitUpLoad(maxThread);
            }
        }

        /// <summary>
        /// 上传到对象存储
        /// </summary>
        /// <param name="changeProgress"></param>
        /// <param name="Protocol"></param>
        /// <param name="OssPath"></param>
        /// <param name="AddressIp"></param>
        /// <param name="perSingnatrue"></param>
        /// <param name="perSingnatruetime"></param>
        /// <param name="BucketName"></param>
        /// <param name="OssAccessId"></param>
        /// <param name="Cookiemsg"></param>
        /// <param name="sourcePath"></param>
        /// <returns></returns>
        public static string StartUp(ChangeProgressBar changeProgress=null,string Protocol = "http://", string OssPath = "", string AddressIp = "",
            string perSingnatrue = "", string perSingnatruetime = "", string BucketName = "", string OssAccessId = "",string
               Cookiemsg = "", string sourcePath = "", string tagetPath = "", bool useAliyunUpload = false, bool resumeUploadWhenFailed = false, int tryNum = 3)
        {
            if (upfile == null)
            {
                upfile = new SolroTo.InitUpLoad(3);
            }
            // Besides the caller's arguments, the global StaticVariableEnum.bUseObs flag is passed
            // as the last argument, so a caller cannot choose that setting per call.
            return upfile.StartUp(changeProgress,Protocol, OssPath,  AddressIp, perSingnatrue, perSingnatruetime,  BucketName,  OssAccessId,  Cookiemsg,  sourcePath,  tagetPath, useAliyunUpload,resumeUploadWhenFailed, tryNum,RalvaRia.ObvoTor.StaticVariableEnum.bUseObs);
        }

        /// <summary>
        /// 分片上传
        /// </summary>
        /// <returns></returns>
        public string StartUpSZ(ChangeProgressBar1 changeProgress = null, string Protocol = "http://", string AddressIp = "",
            string Authorization="", string sourcePath = "",  bool resumeUploadWhenFailed = false, int tryNum = 3, 
            string MD5 = "",long chunksize=1024*1024*5,bool checkpoint=false)
        {
            if (upfile == null)
            {
                upfile = new SolroTo.InitUpLoad(3);
            }
            // chunksize defaults to 1024*1024*5 = 5,242,880 bytes; the uploader's return value is
            // not kept, so this method returns an empty string in every case.
            upfile.StartUp(changeProgress, Protocol, AddressIp, Authorization, sourcePath,  resumeUploadWhenFailed,
                tryNum,  MD5,  chunksize, checkpoint);
            return "";
        }

        public static void ExitUpload()
        {
            // Does nothing when no uploader was ever created.
            if (upfile!=null)
            {
                upfile.ExitUpload();
            }
        }
    }
}
