/*
 * Wraps one shared LorreLix downloader that is created lazily. InitLorreLix passes maxThread to
 * its constructor, and each StartDown overload creates it with 1 if it is still null, then
 * forwards the call. ExitDownLoad calls ExitDown and discards any exception.
 */
using LorreLix.MutThreadDownLoadFile;
using LorreLixDll;
using System;

namespace LessonPreparationToolAddIn.UpLoadAndDownLoad
{
    public class DSDownLoad
    {
        /// <summary>
        /// Shared by all callers; once created it is never replaced.
        /// </summary>
        static LorreLixDll.LorreLix downfile = null;

        public static void InitLorreLix(int maxThread)
        {
            // Only the first call has an effect, and later calls with another maxThread are
            // ignored.
            if (downfile == null)
            {
                downfile = new LorreLixDll.LorreLix(maxThread);
            }
        }

        /// <summary>
        /// If InitLorreLix was never called, the downloader is created here with a limit of 1,
        /// and that limit then stays.
        /// </summary>
        public static string StartDown(string strURL, string SaveFile, int ThreadNum, string cookie, string GUID, DateTime startTime, IDownloadProgressListener listener,string filename,string resType,string appendparam = "")
        {
            if (downfile == null)
            {
                downfile = new LorreLixDll.LorreLix(1);
            }
            return downfile.StartDown(strURL, SaveFile, ThreadNum, cookie, GUID, startTime, listener,filename,resType,appendparam);
        }


        public static string StartDown(MultiThreadDownLoadFile.DownParamModel parammodel)
        {
            // Same lazy creation as the other overload, so whichever method runs first fixes the
            // constructor argument.
            if (downfile == null)
            {
                downfile = new LorreLixDll.LorreLix(1);
            }
           return downfile.StartDown(parammodel);
        }

        public static void ExitDownLoad()
        {
            try
            {
                // Exceptions from ExitDown are swallowed, and downfile is not reset, so a later
                // StartDown reuses the same instance.
                if (downfile != null)
                {
                    downfile.ExitDown();
                }
            }catch
            {

            }
        }
    }
}
