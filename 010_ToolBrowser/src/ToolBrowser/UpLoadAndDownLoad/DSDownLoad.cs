using System;

using System.Runtime.CompilerServices;

using ToolBrowser.ObteRix;

using LorreLixDll;

namespace ToolBrowser.UpLoadAndDownLoad
{
    /// <summary>
    /// Static wrapper around a single shared LorreLix instance used by every download.
    /// </summary>
    public class DSDownLoad
    {
        static LorreLixDll.LorreLix downfile;

        /// <summary>
        /// 初始化下载模块
        /// </summary>
        /// <param name="maxThread"></param>
        public static void InitLorreLix(int maxThread)
        {
            // Only the first call sets the thread limit; later calls with another maxThread are
            // ignored.
            if (downfile == null)
            {
                downfile = new LorreLixDll.LorreLix(maxThread);
            }
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="strURL"></param>
        /// <param name="SaveFile"></param>
        /// <param name="ThreadNum"></param>
        /// <param name="cookie"></param>
        /// <param name="GUID"></param>
        /// <param name="startTime"></param>
        /// <param name="listener"></param>
        /// <param name="filename"></param>
        public static String StartDown(string strURL, string SaveFile, int ThreadNum, string cookie,
            string GUID, DateTime startTime, LorreLix.MutThreadDownLoadFile.IDownloadProgressListener listener, string filename, string resType, string appendparam = "")
        {
            if (downfile == null)
            {
                // A download started before InitLorreLix falls back to an instance with a limit
                // of one.
                downfile = new LorreLixDll.LorreLix(1);
            }
            return downfile.StartDown(strURL, SaveFile, ThreadNum, cookie,
                 GUID, startTime, listener, filename, resType, appendparam);
        }

        /// <summary>
        /// Exceptions during shutdown are swallowed so exit is never blocked by the downloader.
        /// </summary>
        public static void ExitDownLoad()
        {
            try
            {
                if (downfile != null)
                {
                    downfile.ExitDown();
                }
            }
            catch
            { }

        }






    }
}
