/*
 * Holds one shared downloader for the process and forwards download requests to it. The instance
 * is created on first need, by InitLorreLix with a chosen thread count or by StartDown with 1, and
 * is never replaced afterwards. InitLorreLix must therefore run before the first StartDown for its
 * count to apply. ExitDownLoad shuts the instance down and discards any exception.
 */
using System;
using Newtonsoft.Json;

namespace LorreLix
{
    public class DSDownLoad
    {
        private static LorreLixDll.LorreLix downfile = null; ////处理下载文件的类
        public static void InitLorreLix(int maxThread)
        {
            if (downfile == null)
            {
                downfile = new LorreLixDll.LorreLix(maxThread);
            }
        }
        public static string StartDown(string strURL, string SaveFile, int ThreadNum, string cookie, string GUID, DateTime startTime, LorreLix.MutThreadDownLoadFile.IDownloadProgressListener listener, string filename, string resType, string appendparam = "")
        {
            if (downfile == null)
            {
                downfile = new LorreLixDll.LorreLix(1);
            }
            return downfile.StartDown(strURL, SaveFile, ThreadNum, cookie, GUID, startTime, listener, filename, resType, appendparam);
        }
        public static void ExitDownLoad()
        {
            try
            {
                if(downfile!=null)
                {
                    downfile.ExitDown();
                }
            }
            catch { }
        }
    }
}
