/*
 * Runs FileDownloader instances on a SmartThreadPool work-items group that allows at most three at
 * once, and answers progress queries by GUID. StartDown builds a downloader, records it in _LTask
 * and queues TaskCallback, which runs download2; StartDown then waits for that work item's result.
 * GetDownInfo finds the task under the same lock, builds a dash-separated status string and
 * removes finished tasks. ExitDown clears the stop flag shared by every downloader.
 */
using LorreLix.MutThreadDownLoadFile;
using System;
using System.Collections.Concurrent;
using LessonPreparationToolAddIn.ObteRix;
using Amib.Threading;

namespace LorreLixDll
{
    public class LorreLix
    {
        /// <summary>
        /// Guards _LTask and iuii between StartDown and GetDownInfo.
        /// </summary>
        object _oLock = new object();

        /// <summary>
        /// Counts StartDown calls for log messages, including calls whose downloader fails to
        /// build.
        /// </summary>
        int iuii = 0;

        Amib.Threading.SmartThreadPool TaskThreadPool;
        Amib.Threading.IWorkItemsGroup iWorkItemsGroup;
        WorkItemCallback _DWorkItemCallback;

        System.Collections.Generic.List<FileDownloader> _LTask = new System.Collections.Generic.List<FileDownloader>();

        string jsFunctionName = "";

        /// <summary>
        /// maxThreadCount sets the group's concurrency, capped at 3, while the pool allows up to 10
        /// workers. The pool is created suspended and started explicitly. Exceptions are swallowed,
        /// leaving fields null, so a later StartDown fails and returns the exception message.
        /// </summary>
        public LorreLix(int maxThreadCount = 1)
        {
            try
            {

                STPStartInfo stpStartInfo = new STPStartInfo() { StartSuspended = true, MaxWorkerThreads = 10, MinWorkerThreads = 1 };
                TaskThreadPool = new Amib.Threading.SmartThreadPool(stpStartInfo);


                WIGStartInfo wigStartInfo = new WIGStartInfo();
                wigStartInfo.FillStateWithArgs = true;

                iWorkItemsGroup = TaskThreadPool.CreateWorkItemsGroup(maxThreadCount > 3 ? 3 : maxThreadCount, wigStartInfo);

                TaskThreadPool.Start();
                iWorkItemsGroup.Start();
                iWorkItemsGroup.WaitForIdle();

                _DWorkItemCallback = new WorkItemCallback(TaskCallback);
            }
            catch (Exception)
            {
            }
        }

        public object TaskCallback(object state)
        {
            // state is the FileDownloader queued by StartDown. The returned err, "" on success or
            // download2's message on failure, becomes StartDown's result.
            FileDownloader ii = state as FileDownloader;
            string err = "";
            try
            {
                if (ii.download2(ii.listener, ref err) == -1)
                {
                    InfoLog.write("下载失败-GUID：" + err + ",文件：" + ii.downloadUrl, true);
                }
                else
                {
                    InfoLog.write("下载完成-GUID：" + ii.downloadUrl, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("下载异常" + ex.Message, true);
            }
            return err;
        }

        public string StartDown(string downloadUrl, string fileSaveDir, int threadNum, string cookie, string GUID, DateTime startTime, IDownloadProgressListener listener, string fileName, string resType, string appendparam)
        {
            // Returns the constructor's error at once if it has one; otherwise returns
            // TaskCallback's text after the download has ended.
            string strInfo = "";
            FileDownloader ii = null;
            try
            {

                // The lock covers only adding and queueing the task; the wait on Result below
                // runs outside it.
                IWorkItemResult wir = null;
                lock (_oLock)
                {
                    iuii++;

                    //添加下载任务到任务将
                    if (ii == null)
                    {
                        // Undoes an earlier ExitDown for all downloaders before the new one
                        // starts.
                        FileDownloader.LoopFlag = true;
                        string err = "";
                        ii = new FileDownloader(downloadUrl, fileSaveDir, threadNum, cookie, GUID, startTime, listener, fileName, resType, ref err, appendparam);
                        if (!string.IsNullOrEmpty(err))
                        {
                            return err;
                        }
                        InfoLog.write("添加第-" + iuii + "-下载任务！", true);
                        // Emptying data makes download2 create one zero entry per thread when no
                        // progress file exists.
                        ii.data.Clear();
                        _LTask.Add(ii);
                    }
                    wir = iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, ii);
                }
                // Result yields TaskCallback's err string.
                strInfo = wir.Result.ToString();
            }
            catch (Exception ex)
            {
                InfoLog.write("转换任务失败:" + ex.Message, true);
                strInfo = ex.Message;
            }

            return strInfo;
        }

        public string StartDown(LessonPreparationToolAddIn.MultiThreadDownLoadFile.DownParamModel paramModel)
        {
            // Same flow as the overload above, building the downloader from a DownParamModel.
            string strInfo = "";
            FileDownloader ii = null;
            IWorkItemResult wir = null;
            try
            {

                lock (_oLock)
                {
                    iuii++;

                    //添加下载任务到任务将
                    if (ii == null)
                    {
                        FileDownloader.LoopFlag = true;
                        string err = "";
                        ii = new FileDownloader(paramModel, ref err);
                        if (!string.IsNullOrEmpty(err))
                        {
                            return err;
                        }
                        InfoLog.write("添加第-" + iuii + "-下载任务！", true);
                        ii.data.Clear();
                        _LTask.Add(ii);
                    }
                    // The wait on Result below is for the queued download to finish, as in the overload above.
                    wir = iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, ii);
                }
                strInfo = wir.Result.ToString();
            }
            catch (Exception ex)
            {
                InfoLog.write("转换任务失败:" + ex.Message, true);
                strInfo = ex.Message;
            }

            return strInfo;
        }

        /// <summary>
        /// 查询下载任务信息
        /// </summary>
        /// <param name="GUID"></param>
        /// <returns></returns>
        public string GetDownInfo(string GUID)
        {
            // When no task matches, jsFunctionName is left unchanged, so the previous reply is
            // returned again.
            lock (_oLock)
            {
                //查找任务GUID

                for (int i = 0; i < _LTask.Count; i++)
                {
                    FileDownloader ii = _LTask[i];
                    InfoLog.write("展找GUid" + ii.downGUID + "--" + GUID + "-下标-" + i + "数量" + _LTask.Count, true);
                    // GUIDs are compared ignoring case.
                    if (string.Compare(ii.downGUID, GUID, true) == 0)
                    {

                        // For a finished task, the fixed completion reply is stored, the progress
                        // files are deleted and the task is removed, so later queries for this
                        // GUID find nothing. The break right after RemoveAt keeps the index loop
                        // valid.
                        if (ii.downloadSize >= ii.getFileSize())
                        {
                            InfoLog.write("查找到下载完成任务" + ii.downloadSize + "-" + ii.getFileSize(), true);

                            jsFunctionName = "2-100-0-下载完成";
                            ii.DeleteFiles();
                            _LTask.RemoveAt(i);
                        }
                        else
                        {

                            jsFunctionName = CheckTaskPrecnce(ii);
                        }
                        break;
                    }
                }
            }

            return jsFunctionName;
        }


        /// <summary>
        /// 检查任务进度
        /// </summary>
        /// <returns></returns>
        private string CheckTaskPrecnce(FileDownloader ii)
        {
            // Replies with "-2-..." until progress has been written, and otherwise with
            // "2-elapsed-percent-speed-name-". The percentage is truncated: 1234 of 5000 bytes
            // gives 24.
            string strDowninfo = "";

            {
                // CheckStart also sets startTime on its first true result.
                if (!ii.CheckStart())
                {
                    strDowninfo = "-2-申请资源中，请稍后查询！";
                    return strDowninfo;
                }

                TimeSpan time = DateTime.Now - ii.startTime;

                // Stops the speed calculation below from dividing by zero.
                if (time.TotalSeconds == 0)
                {
                    strDowninfo = "-1-0-0-下载速度过慢！";
                    return strDowninfo;
                }

                //获取文件大小
                int progress = (int)(ii.downloadSize * 1.0 / ii.getFileSize() * 1.0 * 100);

                // Elapsed time keeps characters 1 to 7 of the TimeSpan text, so "00:01:05.1234567"
                // becomes "0:01:05". Speed is (downloadSize - PreSize) / 1024 / seconds, so
                // 2,048,000 new bytes over 10 s gives 200.
                strDowninfo = "2-" + string.Format("{0}-{1}-{2}-{3}", "下载用时：" + time.ToString().Substring(1, 7), progress, (int)(((ii.downloadSize * 1.0) - ii.PreSize) / 1024 * 1.0 / time.TotalSeconds), "下载文件: " + ii.fileName) + "-";
                InfoLog.write(String.Format("需要的时间：总：{0}，当前：{1}，用时：{2},单位时间下载数{3}-，之前的文件锁{4}", ii.getFileSize(), ii.downloadSize, time.TotalSeconds, (int)(((ii.downloadSize * 1.0) / 1024 * 1.0 / time.TotalSeconds)), ii.PreSize), true);
            }

            return strDowninfo;
        }

        public void ExitDown()
        {
            // The flag is static, so this stops polling in every running FileDownloader, not just
            // one task.
            FileDownloader.StopThread();
        }
    }
}
