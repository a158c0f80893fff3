using LorreLix.MutThreadDownLoadFile;
using RalvaRia.UpLoadAndDownLoad;
using System;

namespace RalvaRia.UpLoadAndDownLoad
{
    /// <summary>
    /// 对多线程文件下载进行封装
    /// </summary>
    public class DSDownLoad
    {
        /// <summary>
        /// One shared downloader for the whole process; whichever method runs first fixes its
        /// thread count, later calls reuse it.
        /// </summary>
        private static LorreLixDll.LorreLix downfile;

        /// <summary>
        /// 初始化下载资源
        /// </summary>
        /// <param name="maxThread">下载线程数</param>
        public static void InitLorreLix(int maxThread)
        {
            // Only the first call takes effect; a later call with a different maxThread leaves the
            // existing downloader's thread count unchanged.
            if (downfile == null)
            {
                downfile = new LorreLixDll.LorreLix(maxThread);
            }
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="strURL">下载地址</param>
        /// <param name="SaveFile">存储路径</param>
        /// <param name="ThreadNum">线程数</param>
        /// <param name="cookie"></param>
        /// <param name="GUID">下载id</param>
        /// <param name="listener">下载进度监听器，自定义</param>
        /// <param name="filename">下载的文件名</param>
        /// <param name="appendparam">签名参数</param>
        /// <returns></returns>
        public static string StartDown(string strURL, string SaveFile, int ThreadNum, string cookie, string GUID, DateTime startTime, LorreLix.MutThreadDownLoadFile.IDownloadProgressListener listener, string filename,string resType, string appendparam = "")
        {
            if (downfile == null)
            {
                // Without a prior InitLorreLix the shared downloader is created with a thread
                // count of 1, not ThreadNum.
                downfile = new LorreLixDll.LorreLix(1);
            }
            // The static loop flag is set to true before every start, so a start always runs with
            // it on, whatever a previous stop left.
            LorreLix.MutThreadDownLoadFile.FileDownloader.LoopFlag = true;
            return downfile.StartDown(strURL, SaveFile, ThreadNum, cookie, GUID,startTime,listener,filename,resType,appendparam);//启动文件下载
        }

        /// <summary>
        /// 开始下载老伙计
        /// </summary>
        /// <param name="loader"></param>
        /// <returns></returns>
        public static string StartDown1(LorreLix.MutThreadDownLoadFile.FileDownloader loader)
        {
            if (downfile == null)
            {
                // Lazy fallback creates the downloader with 3 threads if nothing initialised it
                // earlier.
                downfile = new LorreLixDll.LorreLix(3);
            }
            return downfile.StartDown(loader);
        }

        /// <summary>
        /// 开始下载新机灵
        /// </summary>
        /// <param name="parammodel"></param>
        /// <returns></returns>
        public static string StartDown(DownParamModel parammodel)
        {
            if (downfile == null)
            {
                // Lazy fallback creates the downloader with 5 threads if nothing initialised it
                // earlier.
                downfile = new LorreLixDll.LorreLix(5);
            }
            return downfile.StartDown(parammodel);
        }

        /// <summary>
        /// 程序退出存储下载数据
        /// </summary>
        public static void ExitDownLoad()
        {
            // Exceptions while saving download state are swallowed so that shutdown carries on.
            try
            {
                if (downfile != null)
                {
                    downfile.ExitDown();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
