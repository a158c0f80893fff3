/*
 * Runs FileDownloader jobs on a SmartThreadPool work-item group and answers progress polls by task
 * GUID. StartDown builds a downloader, adds it to _LTask, queues TaskCallback (which runs
 * download2), and blocks until that job returns. GetDownInfo, under the same lock, finds the task
 * by GUID and returns a status string: finished (removing the task and its progress files), ready,
 * or downloading with percent and speed. ExitDown sets the static stop flag shared by every
 * downloader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amib.Threading;
using LorreLix.MutThreadDownLoadFile;
using ToolBrowser.ObteRix;
namespace LorreLixDll
{
    public class LorreLix
    {

        /// <summary>
        /// Guards _LTask and iuii between StartDown and GetDownInfo.
        /// </summary>
        private object _oLock = new object();

        /// <summary>
        /// Counts StartDown calls; it only appears in a log line.
        /// </summary>
        int iuii = 0;
        //临时使用的SmartThreadPool
        SmartThreadPool TaskThreadPool;


        //WorkItemsGroup
        IWorkItemsGroup iWorkItemsGroup;
        //WorkItemCallback
        WorkItemCallback _DWorkItemCallback;

        //之前任务列表
        private List<FileDownloader> _LTask = new List<FileDownloader>();


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="maxThreadCount"></param>
        public LorreLix(int maxThreadCount = 1)
        {
            try
            {
                // The pool is created suspended with 1 to 10 workers and started only after the
                // group exists.
                STPStartInfo stp = new STPStartInfo
                {
                    StartSuspended = true,
                    MaxWorkerThreads = 10,
                    MinWorkerThreads = 1
                };
                this.TaskThreadPool = new SmartThreadPool(stp);
                WIGStartInfo wigStartInfo = new WIGStartInfo { FillStateWithArgs = true };
                // The number of files downloading at once is capped at 3 (5 becomes 3, 2 stays 2).
                // The parts within each file are set separately by threadNum.
                int maxTaskCount = maxThreadCount>3?3:maxThreadCount;//文件数和文件线程数单独控制
                //实例化任务组
                this.iWorkItemsGroup = this.TaskThreadPool.CreateWorkItemsGroup(maxTaskCount, wigStartInfo);
                this.TaskThreadPool.Start();
                this.iWorkItemsGroup.Start();
                this.iWorkItemsGroup.WaitForIdle();//等待任务队列处理完
                //实例化任务的回调函数
                this._DWorkItemCallback = new WorkItemCallback(this.TaskCallback);
            }
            catch (Exception) { }
        }


        /// <summary>
        ///任务下载主函数
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public object TaskCallback(object state)
        {
            //任务包
            FileDownloader fileDownload = state as FileDownloader;
            // state is the FileDownloader queued by StartDown. The result is download2's error
            // text, an exception message, or "" when download2 leaves err untouched.
            string res = "";
            //开始执行任务下载
            try
            {
                if (fileDownload.download2(fileDownload.listener,ref res) != -1)
                {
                    InfoLog.write("完成文件下载任务：URL" + fileDownload.downloadUrl, true);
                }
                else
                {
                    InfoLog.write("文件下载错误：错误信息[" + res + "];下载URL：" + fileDownload.downloadUrl, true);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("文件下载发生异常：异常信息" + e.Message, true);
                res = e.Message;
            }
           return res;
        }

         /// <summary>
        /// 开始下载处理函数
        /// </summary>
        /// <param name="downloadUrl"></param>
        /// <param name="fileSaveDir"></param>
        /// <param name="threadNum"></param>
        /// <returns></returns>
        public String StartDown(string downloadUrl, string fileSaveDir, int threadNum, string cookie, string GUID,
                                    DateTime startTime,
                                    IDownloadProgressListener listener, string fileName, string resType,string appendparam)
        {
            string rs = "";
            FileDownloader fileDownload = null;
            IWorkItemResult wir = null;

            try
            {
                lock (_oLock)
                {
                    iuii++;
                    // fileDownload is a fresh local set to null, so this branch runs on every
                    // call.
                    if (fileDownload == null)
                    {
                        FileDownloader.LoopFlag = true;//初始化终止线程标志

                        //执行文件下载任务
                        string err = "";
                        fileDownload = new FileDownloader(downloadUrl, fileSaveDir, threadNum, cookie,GUID,
                                                            startTime, listener, fileName, resType,ref err,appendparam);
                        // err is non-empty only when the length lookup failed; that text is
                        // returned without queuing anything.
                        if (!String.IsNullOrEmpty(err))
                        {
                            return err;
                        }
                        //加入任务队列前先清除配置
                        InfoLog.write("加入任务队列前先清除配置:" + iuii, true);
                        // Emptying data makes download2 either load the progress file or seed
                        // fresh zero offsets.
                        fileDownload.data.Clear();
                    }
                    _LTask.Add(fileDownload);
                    // Reading Result blocks until the queued download finishes, and this happens
                    // outside the lock. StartDown returns the error text, or "" on success.
                    wir = this.iWorkItemsGroup.QueueWorkItem(this._DWorkItemCallback, fileDownload);
                }
                rs = wir.Result.ToString();
            }
            catch (Exception e)
            {
                InfoLog.write("下载入队列异常：" + e.Message, true);
                rs = e.Message;
            }
            return rs;
        }

        /// <summary>
        /// Kept as a field, so a poll whose GUID matches no task returns the previous poll's
        /// answer.
        /// </summary>
        string jsFunctionName = "";

        //调用OMS接口，汇报下载进度
        public String GetDownInfo(string GUID)
        {
            lock (_oLock)//.20111114绝对需要加锁-OMS可能被冻结！！
            {
                int i = 0;
                foreach (var ii in _LTask)
                {
                    InfoLog.write("进度开始比较:_GUID" + ii.downGUID + "GUIDAsk:" + GUID + "index:" + i + "Count:" + _LTask.Count, true);
                    // GUIDs are compared without regard to case.
                    if (string.Compare(ii.downGUID, GUID, true) == 0)
                    {
                        //判断，如果任务已经完结则直接返回下载完结
                        if (ii.downloadSize >= ii.getFileSize())
                        {
                            // RemoveAt is followed at once by break, so the foreach does not
                            // continue over the changed list.
                            InfoLog.write("根据URL查找任务调用OMS下载完结接口" + ii.downloadSize + "文件大小：" + ii.getFileSize(), true);
                            jsFunctionName = "DownloadFile_Finish";
                            //前清空已经下载的文件
                            ii.DeleteFiles();
                            //当前任务已经完结，移除任务
                            _LTask.RemoveAt(i);
                            break;
                        }
                        else
                        {
                            jsFunctionName = CheckTaskPrecnce(ii);
                            break;
                        }
                    }
                    ++i;
                }
            }
            return jsFunctionName;
        }

        //检查当任务是否还在较长的开始之间内还没有开始，如果超时则放置下一个任务进行下载
        private string CheckTaskPrecnce(FileDownloader ii)
        {
            // Returns the ready name until the downloader has written a snapshot. After that it
            // returns text of the form DownloadFile_File_Downloading('',percent,KB/s,'0.0.0')
            // followed by "+_DELIM_+".
            string res = "";
            if (!ii.CheckStart())
            {
                //重新开始下载
                res = "DownloadFile_File_Ready";
            }
            else
            {
                TimeSpan ts = System.DateTime.Now - ii.startTime;
                // Keeps the speed formula below from dividing by a zero elapsed time.
                if (ts.TotalSeconds == 0) res = "DownloadFile_File_Ready";
                else
                {
                    // Integer percent is truncated: 5,000 of 20,000 bytes gives 25. Speed excludes
                    // resumed bytes: 3,145,728 new bytes over 10 s is 3072 KB / 10 = 307. The
                    // logged speed below does not subtract PreSize.
                    int p = (int)(ii.downloadSize * 1.0 / ii.getFileSize() * 1.0 * 100.0);
                    res = "DownloadFile_File_Downloading" + String.Format("('{0}',{1},{2},'{3}')", "", p, (int)(((ii.downloadSize * 1.0 - ii.PreSize) / (1.0 * 1024.0)) * 1.0 / ts.TotalSeconds), "0.0.0") + "+_DELIM_+";
                    InfoLog.write(String.Format("计算文件信息:文件大小{0},已经下载{1},时差时间{2},文件下载速度：{3},预载文件{4}", ii.getFileSize(), ii.downloadSize, ts.TotalSeconds, (int)(((ii.downloadSize * 1.0) / (1.0 * 1024.0)) * 1.0 / ts.TotalSeconds), ii.PreSize), true);
                }
            }
            return res;
        }


        /// <summary>
        /// 退出程序函数
        /// </summary>
        public void ExitDown()
        {
            // Sets the shared LoopFlag to false; each running download2 loop then exits and saves
            // its offsets for a later resume.
            FileDownloader.StopThread();
        }
    }
}
