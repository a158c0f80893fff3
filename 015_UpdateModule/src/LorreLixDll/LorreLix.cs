/*
 * Queues FileDownloader tasks on a SmartThreadPool work-items group that runs at most three at
 * once, and answers progress queries for them by GUID. Each queued task runs download2 on a pool
 * thread through TaskCallback and stays in _LTask until GetDownInfo sees it complete. The
 * StartDown overload that takes URL arguments waits for its task to finish, while the other two
 * return as soon as the task is queued. ExitDown stops every running download through the shared
 * FileDownloader.LoopFlag.
 */
using LorreLix.MutThreadDownLoadFile;
using System;
using System.Collections.Generic;
using Amib.Threading;
using System.Linq;

namespace LorreLixDll
{
    public class LorreLix
    {
        /// <summary>
        /// Incremented by two of the StartDown overloads and written to the log.
        /// </summary>
        private int iuii = 0;

        private SmartThreadPool TaskThreadPool;
        private IWorkItemsGroup iWorkItemsGroup;

        private WorkItemCallback _DWorkItemCallback;
        private object _oLock = new object();

        /// <summary>
        /// Tasks queued so far, searched by GetDownInfo and guarded by _oLock.
        /// </summary>
        private List<FileDownloader> _LTask = new List<FileDownloader>();

        /// <summary>
        /// Last progress reply; GetDownInfo returns it unchanged when no task matches the GUID.
        /// </summary>
        string jsFunctionName = "";


        public LorreLix(int maxThreadCount = 1)
        {
            try
            {
                // The pool is created suspended and then started explicitly, with up to 10 worker
                // threads.
                STPStartInfo startInfo = new STPStartInfo()
                {
                    StartSuspended = true,
                    MaxWorkerThreads = 10,
                    MinWorkerThreads = 1,
                };

                TaskThreadPool = new SmartThreadPool(startInfo);

                WIGStartInfo wigStartInfo = new WIGStartInfo();
                wigStartInfo.FillStateWithArgs = true;

                // Concurrency of queued downloads is maxThreadCount capped at 3, so the default of
                // 1 runs tasks one after another.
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

    

        /// <summary>
        /// Runs one download on a pool thread. The returned error text becomes the work item's
        /// result, and it is an empty string on success.
        /// </summary>
        public object TaskCallback(object state)
        {
            FileDownloader fd = state as FileDownloader;

            string errDesc = "";

            try
            {
                // A null state throws here, and the catch logs it.
                if (fd.download2(fd.listener, ref errDesc) != -1)
                {

                    UpdateModule.InfoLog.write("下载成功：" + fd.downloadUrl, true);

                }
                else
                {
                    UpdateModule.InfoLog.write("下载失败：" + errDesc + "-下载地址：" + fd.downloadUrl, true);
                }
            }
            catch (Exception e)
            {
                UpdateModule.InfoLog.write("TaskCallback出现问题：" + e.Message, true);
            }

            return errDesc;
        }


        public string StartDown(string  downloadUrl,
            string fileSaveDir,
            int threadNum,            
            string cookie,
            string GUID,
            DateTime startTime,
            IDownloadProgressListener listener,
            string fileName,
            string resType,
            string appendparam)
        {

             // Returns the constructor's error text when the size probe fails, otherwise the
             // task's error text once the download ends, or an exception message.
             string returnStr= "";//放在锁外返回错误信息

            FileDownloader fd = null;
            IWorkItemResult wir = null;
            try
            {
                lock (_oLock)
                {
                    iuii++; 
                   
                        if (fd == null)
                        {


                            // Re-arms the shared flag in case ExitDown stopped earlier downloads.
                            FileDownloader.LoopFlag = true;
                            string delstr = "";
                            fd = new FileDownloader(downloadUrl, fileSaveDir, threadNum, cookie, GUID, startTime, listener, fileName, resType,ref delstr, appendparam);

                            if (!string.IsNullOrEmpty(delstr))
                            {
                                return delstr;
                            }
                        UpdateModule.InfoLog.write("添加任务第一步new FileDownloader:" + iuii,true);

                            // Clears any counts so that download2 starts from the progress file or
                            // from zero.
                            fd.data.Clear();
                            _LTask.Add(fd);
                        }
                    
                    wir = iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, fd);
                 
                }
                // Result waits for the work item to complete, outside _oLock. StartDown therefore
                // returns only after the download ends.
                returnStr = wir.Result.ToString();


            }
            catch (Exception e)
            {
                UpdateModule.InfoLog.write("StartDownThread异常：" + e.Message, true);
                returnStr = e.Message;
            }
            return returnStr;
        }



        /// <summary>
        /// Queues a downloader the caller built and returns at once.
        /// </summary>
        public string StartDown(FileDownloader loader)
        {
            string strResult = "";
            try
            {
                lock (_oLock)
                {
                    // The caller's downloader is queued as given, without clearing data or
                    // resetting LoopFlag.
                    _LTask.Add(loader);
                    iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, loader);
                }
            }
            catch (Exception ex)
            {
                UpdateModule.InfoLog.write("StartDown 异常 Exception:" + ex.Message, true);
                strResult = ex.Message;
            }
            return strResult;
        }

        /// <summary>
        /// Queues a download described by paramModel and returns at once.
        /// </summary>
        public string StartDown(LessonPreparationToolAddIn.MultiThreadDownLoadFile.DownParamModel paramModel)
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
                        myinfo = new FileDownloader(paramModel, ref errmsg);
                        if (!string.IsNullOrEmpty(errmsg))
                        {
                            return errmsg;
                        }
                        UpdateModule.InfoLog.write("其他线程:" + iuii, true);
                        myinfo.data.Clear();
                    }
                    _LTask.Add(myinfo);
                    iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, myinfo);
                }
            }
            catch (Exception ex)
            {
                UpdateModule.InfoLog.write("StartDown 异常 Exception:" + ex.Message, true);
                strResult = ex.Message;
            }
            return strResult;
        }

        /// <summary>
        /// 获取下载任务进度
        /// </summary>
        /// <param name="GUID"></param>
        /// <returns></returns>
        public string GetDownInfo(string GUID)
        {
            lock (_oLock)
            {
                for (int i = 0; i < _LTask.Count; i++)
                {

                    var ii = _LTask[i];
                   
                    UpdateModule.InfoLog.write("FileDownloader:" + ii.downGUID + " paras:" + GUID + "循环次数：" + i + "LTask长度"+ _LTask.Count, true);
                    // The GUID match ignores case.
                    if (string.Compare(ii.downGUID, GUID, true) == 0)
                    {

                       

                        // A task counts as done once its running total reaches the file size. It
                        // is then reported as succeeded, its progress files are deleted and it is
                        // dropped from _LTask, so a later query with the same GUID returns the
                        // previous reply.
                        if (ii.downloadSize >= ii.getFileSize())
                        {
                            UpdateModule.InfoLog.write("下载成功：" +  "downloadSize:::" + ii.downloadSize + " ii.getFileSize()::" + ii.getFileSize(), true);

                            jsFunctionName = "{\"success\":true,\"info\":\"download succeded\"}";


                         


                            ii.DeleteFiles();


                            _LTask.RemoveAt(i);

                            break;

                        }


                        else
                        {
                            // Only the first matching task is examined.
                            jsFunctionName = CheckTaskPrecnce(ii);

                                break;

                        }


                    }

                }

            }

            return jsFunctionName;
        }


        /// <summary>
        /// 检查任务进度
        /// </summary>
        /// <param name="ii"></param>
        /// <returns></returns>
        private string CheckTaskPrecnce(FileDownloader ii)
        {
            string retVal = "";
                // Reports task not Start until the downloader has written its progress file at
                // least once.
                if (!ii.CheckStart())
                {
                    retVal = "{\"success\":false,\"info\":\"task not Start\"}";
                   
                }
                else
                {
                    TimeSpan getSpan = DateTime.Now - ii.startTime;


                    // A zero elapsed time would divide by zero in the speed formula, so that check
                    // is answered without numbers.
                    if (getSpan.TotalSeconds==0)
                    {
                        retVal = "{\"success\":false,\"info\":\"too offen check pro\"}";
                       
                    }else
                    {

                        // Worked example: 3,145,728 of 4,194,304 bytes with PreSize 1,048,576
                        // after 4 seconds gives 75 percent and (3,145,728 - 1,048,576) / 1024 / 4
                        // = 512 KB/S, reported as downloading,75,512KB/S.
                        int num = (int)((ii.downloadSize * 1.0d / ii.getFileSize()) * 1.0d * 100.0d);
                       
                        retVal = "{\"success\":true,\"info\":\"" + string.Format("{0},{1},{2}{3}", "downloading", num, (int)(((ii.downloadSize * 1.0d) - ii.PreSize) / 1024.0d * 1.0d / getSpan.TotalSeconds), "KB/S") + "\"}";
                        // Unlike the reported rate, the logged rate leaves PreSize in.
                        UpdateModule.InfoLog.write(String.Format("all:{0},cur:{1},TotalSeconds:{2},ks:{3},presize{4}", ii.getFileSize(), ii.downloadSize, getSpan.TotalSeconds, (int)((ii.downloadSize * 1.0d / 1024.0d) * 1.0d / getSpan.TotalSeconds), ii.PreSize), true);
                    }

                    

                }

            return retVal;


        }

        /// <summary>
        /// 退出时，停止所有子线程
        /// </summary>
        public void ExitDown()
        {
            // Clears the static flag shared by all downloaders, which stops every download in the
            // process, not only those queued here.
            FileDownloader.StopThread();
        }

    }
}
