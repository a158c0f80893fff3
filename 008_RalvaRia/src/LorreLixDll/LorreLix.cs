/*
 * Queues file downloads onto a SmartThreadPool work-items group and reports their progress by
 * GUID. The constructor builds and starts the pool and group. Each StartDown overload adds a
 * FileDownloader to the shared list _LTask and queues TaskCallback with it, all under _oLock.
 * TaskCallback runs the download on a pool thread and logs the result. GetDownInfo finds a task by
 * GUID, drops it once complete or else builds a progress text through CheckTaskPrecnce. ExitDown
 * calls the static FileDownloader.StopThread.
 */
using System;
using System.Collections.Generic;
using RalvaRia;
using LorreLix.MutThreadDownLoadFile;
using Amib.Threading;
using RalvaRia.ObteRix;


namespace LorreLixDll
{
    public class LorreLix
    {
        /// <summary>
        /// Guards _LTask, iuii and jsFunctionName across the StartDown overloads and GetDownInfo.
        /// </summary>
        private object _oLock = new object();
        /// <summary>
        /// Only the DownParamModel overload increments this; the long-parameter overload logs it
        /// unchanged.
        /// </summary>
        private int iuii;
        private SmartThreadPool TaskThreadPool = null;
        private IWorkItemsGroup iWorkItemsGroup = null;
        WorkItemCallback _DWorkItemCallback = null;
        List<FileDownloader> _LTask = new List<FileDownloader>();
        /// <summary>
        /// Holds the last status text; GetDownInfo returns it even when no task matches, so an
        /// unknown GUID yields the previous answer.
        /// </summary>
        string jsFunctionName = "";

        public LorreLix(int maxThreadCount =1)
        {
            try
            {
                STPStartInfo stpInfo = new STPStartInfo
                {
                    StartSuspended = true,
                    MaxWorkerThreads = 10,
                    MinWorkerThreads = 1//最小线程数
                };

                this.TaskThreadPool = new SmartThreadPool(stpInfo);
                WIGStartInfo wigStartInfo = new WIGStartInfo();
                wigStartInfo.FillStateWithArgs = true;
                // Concurrency is clamped to three: an argument of 5 gives 3, while 2 stays 2. The
                // pool beneath allows up to ten workers.
                this.iWorkItemsGroup = TaskThreadPool.CreateWorkItemsGroup((maxThreadCount > 3 ? 3 : maxThreadCount), wigStartInfo);//线程池大小，这里限制最多三个
                TaskThreadPool.Start();
                iWorkItemsGroup.Start();
                iWorkItemsGroup.WaitForIdle();
                // If anything above throws, the exception is swallowed and fields may stay null,
                // so a later StartDown fails inside its own catch and returns the message.
                _DWorkItemCallback = new WorkItemCallback(this.TaskCallback);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The state is the FileDownloader given to QueueWorkItem; a download2 result of -1 counts
        /// as failure, and strOut becomes the work item's result.
        /// </summary>
        public object TaskCallback(object state)
        {
            FileDownloader myinfo = state as FileDownloader;
            string strOut = "";
            try
            {
                if (myinfo.download2(myinfo.listener, out strOut) != -1)
                {
                    RalvaRia.ObteRix.InfoLog.write("下载成功 url:" + myinfo.downloadUrl, true);
                }
                else
                {
                    RalvaRia.ObteRix.InfoLog.write("下载失败 errmsg:" + strOut + " url:" + myinfo.downloadUrl, true);
                }
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("TaskCallback 异常 Exception:" + ex.Message, true);
            }
            return strOut;
        }

        /// <summary>
        /// Returns the downloader's construction error without queuing, an exception message on
        /// failure, or an empty string once queued.
        /// </summary>
        public string StartDown(string downloadUrl, string fileSaveDir, int threadNum,
                    string cookie,
                    string GUID,
                    DateTime startTime,
                IDownloadProgressListener listener, string fileName, string resType,string appendparam)
        {
            string strResult = "";
            FileDownloader myinfo = null;
            string errmsg = "";
            try
            {
                lock (_oLock)
                {
                    // myinfo is declared null just above, so a new downloader is built on every
                    // call.
                    if (myinfo == null)
                    {
                        // LoopFlag is static, so setting it here applies to all downloaders, not
                        // just this one.
                        FileDownloader.LoopFlag = true;
                        myinfo = new FileDownloader(downloadUrl, fileSaveDir, threadNum,
                            cookie, GUID, startTime, listener, fileName, resType, out errmsg,appendparam);
                        if (!string.IsNullOrEmpty(errmsg))
                        {
                            return errmsg;
                        }
                        RalvaRia.ObteRix.InfoLog.write("其他线程:" + iuii, true);
                        myinfo.data.Clear();
                    }
                    _LTask.Add(myinfo);
                    iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, myinfo);
                }
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("StartDown 异常 Exception:" + ex.Message, true);
                strResult = ex.Message;
            }
            return strResult;
        }
        /// <summary>
        /// Queues an already built loader as it is, without setting LoopFlag or clearing its data.
        /// </summary>
        public string StartDown(FileDownloader loader )
        {
            string strResult = "";
            try
            {
                lock (_oLock)
                {
                    _LTask.Add(loader);
                    iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, loader);
                }
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("StartDown 异常 Exception:" + ex.Message, true);
                strResult = ex.Message;
            }
            return strResult;
        }

        public string StartDown(DownParamModel paramModel)
        {
            string strResult = "";
            FileDownloader myinfo = null;
            string errmsg = "";
            try
            {
                lock (_oLock)
                {
                    iuii++;
                    if (myinfo == null)
                    {
                        FileDownloader.LoopFlag = true;
                        myinfo = new FileDownloader(paramModel, out errmsg);
                        if (!string.IsNullOrEmpty(errmsg))
                        {
                            return errmsg;
                        }
                        RalvaRia.ObteRix.InfoLog.write("其他线程:" + iuii, true);
                        myinfo.data.Clear();
                    }
                    _LTask.Add(myinfo);
                    iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, myinfo);
                }
            }
            catch (Exception ex)
            {
                RalvaRia.ObteRix.InfoLog.write("StartDown 异常 Exception:" + ex.Message, true);
                strResult = ex.Message;
            }
            return strResult;
        }

        public string GetDownInfo(string GUID)
        {

            lock (_oLock)
            {
                // The GUID comparison ignores case, and the loop stops at the first match.
                for (int i = 0; i < _LTask.Count; i++)
                {
                    FileDownloader ff = _LTask[i];
                    RalvaRia.ObteRix.InfoLog.write("下载guid:" + ff.downGUID + " 传入guid：" + GUID + 
                        " 原始下载次数:" + i  + " 总下载数" + _LTask.Count, true)  ;
                    if (string.Compare(ff.downGUID ,GUID,true) ==0)
                    {
                        // Once downloadSize reaches the file size (e.g. 1000 of 1000 bytes), the
                        // task's files are deleted and the entry is removed; breaking right after
                        // RemoveAt keeps the index loop valid.
                        if (ff.downloadSize >= ff.getFileSize())
                        {
                            RalvaRia.ObteRix.InfoLog.write("超时  ff.downloadSize   " + ff.downloadSize + 
                                " ff.getFileSize " + ff.getFileSize(), true);
                            jsFunctionName = "下载完成";
                            ff.DeleteFiles();
                            _LTask.RemoveAt(i);
                            break;
                        }

                        jsFunctionName=CheckTaskPrecnce(ff);
                        break;
                    }
                }
            }
            return jsFunctionName;
        }

        /// <summary>
        /// Returns a failed-precheck text when CheckStart is false; otherwise returns percentage
        /// and speed since startTime.
        /// </summary>
        private string CheckTaskPrecnce(FileDownloader ii)
        {
            string resultstr = "";
            if (ii.CheckStart() == false)
            {
                resultstr = "预检时间不合格";
            }
            else
            {
                TimeSpan ts3 = DateTime.Now - ii.startTime;
                // A zero elapsed time would make the speed division meaningless, so a plain
                // "downloading" text is returned instead.
                if (ts3.TotalSeconds == 0)
                {
                    resultstr = "下载中";
                }
                else
                {
                    // For a 2,000,000-byte file with 500,000 downloaded, this gives 25; with
                    // PreSize 100,000 over 10 seconds, the speed is 400,000/1024/10 = 39 KB/s.
                    int speade = (int)((ii.downloadSize * 1.0 / ii.getFileSize() * 1.0) * 100);
                    resultstr = "已下载" + string.Format("{0}%，下载速度{1}KB/S，{2}", speade, (int)((ii.downloadSize * 1.0 - ii.PreSize) / 1024 * 1.0 / ts3.TotalSeconds), "");
                    // An HTML line-break tag is appended because the text is meant for display in
                    // markup.
                    resultstr = resultstr + "</br>";
                    // The logged speed does not subtract PreSize, unlike the returned text.
                    RalvaRia.ObteRix.InfoLog.write(
                        string.Format("文件大小:{0} 已下载大小:{1} 已下载时间:{2} 下载速度:{3} 之前下载的大小:{4}"
                        , ii.getFileSize(), ii.downloadSize, ts3.TotalSeconds, (int)((ii.downloadSize * 1.0 / 1024) * 1.0 / ts3.TotalSeconds), ii.PreSize)
                        , true);

                }
            }
            return resultstr;
        }

        /// <summary>
        /// StopThread is static, so it is not tied to one task; _LTask and the pool are left as
        /// they are.
        /// </summary>
        public void ExitDown()
        {
            FileDownloader.StopThread();
        }
    }
}
