/*
 * Downloads one HTTP resource in fixed-size parts, writes them into a file pre-sized to the
 * server's reported length, and keeps per-part progress in a side file so a later run can resume.
 * The constructor asks the server for the content length and derives the part size. download2 (or
 * the older download) then loads or seeds the per-part offsets in data and starts a DownloadThread
 * for each unfinished part. It then polls those workers, restarts failed ones up to a limit, and
 * rewrites the progress file on every pass. The static LoopFlag is shared by all instances, so
 * StopThread ends every polling loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Threading;
using ToolBrowser.ObteRix;
namespace LorreLix.MutThreadDownLoadFile
{
    public class FileDownloader
    {
        /// <summary>
        /// Counts worker restarts during one run. download2 resets it to zero at its start and
        /// download does not; the count is checked against six restarts per part.
        /// </summary>
        int errorcount = 0;
        //已经下载的文件大小
        public long downloadSize = 0;
        //原始文件的大小
        private long fileSize = 0;
        //定义下载线程数组
        //经测试，线程数量需大于等于2
        public DownloadThread[] threads = null;
        //下载保存路径
        private string saveFile;

        //已经下载大小记录
        public Dictionary<int, long> data = new Dictionary<int, long>();
        //下载快大小
        private long block = 0;
        //下载路径
        public string downloadUrl;
        /// <summary>
        /// Passed to every DownloadThread that download2 creates; download passes an empty string
        /// instead.
        /// </summary>
        public string Cookiemsg;
        //任务GUID--2011.05.15
        public string downGUID;
        //开始下载时间2011.05.18
        public DateTime startTime;
        //事件--2011.05.18
        public IDownloadProgressListener listener = null;
        //2011.06.22.添加文件名称，用于传回JS的时候能显示提示信息
        public string fileName = "";

        /// <summary>
        ///2011.06.30：文件资源类型
        ///文件资源类型:0：输入的URL；  1：VOD列表导入；  2：增值业务列表导入；  3：频道列表；   4：广告列表；  5：回看；  
        /// </summary>
        private string strResType;

        /// <summary>
        ///2011.07.26:追加参数
        /// </summary>
        public String strAppendParam = "";

        //2011.08.03.文件传输前面已经下载的大小（用于统一上传的大小）
        public long PreSize = 0;

        //终止线程
        public static bool LoopFlag = true;
        //下载请求使用的UA头
        public static readonly string DefaultUserAgent = "Sample IPTV Terminal/Ver1.0";

        //获取下载线程总数
        public int getThreadSize() { return threads.Length; }
        //获取文件的大小
        public long getFileSize() { return fileSize; }

        //追加方法，用于累计任何线程的下载数据大小
        public void append(long size)
        {
            // The lock makes the read-add-write of the shared total one step when several callers
            // add bytes at once.
            lock (this)
            {
                downloadSize += size;
            }
        }

        //终止文件下载线程
        public static void StopThread()
        {
            // LoopFlag is static, so this ends the polling loop of every FileDownloader, not just
            // one. download2 and LorreLix.StartDown set it back to true before a new run.
            LoopFlag = false;
        }

        //添加线程锁
        private object _oLock = new object();
        /// <summary>
        /// 写入信息
        /// </summary>
        /// <param name="path"></param>
        /// <param name="str"></param>
        public bool _bStart = false;
        /// <summary>
        /// Writes str to a staging file named path plus th_id, then copies it over path with
        /// overwrite, so the progress file is replaced only after the staging copy is complete.
        /// _oLock serialises writers on this instance. Any exception is swallowed, which leaves the
        /// previous progress file in place. With th_id 1 and cfgFile "x.mp4.tmp", the staging file
        /// is "x.mp4.tmp1", which DeleteFiles also removes.
        /// </summary>
        public void CFGWrite(string path, string str, int th_id)
        {
            try
            {
                lock (_oLock)
                {
                    using (FileStream fs = new FileStream(path + th_id, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.Write(str);
                            sw.Flush();
                            sw.Close();
                        }
                        fs.Close();
                    }
                    System.IO.File.Copy(path + th_id, path, true);
                }
            }
            catch (Exception) { }
        }
        //更新指定线程最后下载的位置，不是真实意义上的文件指针，长度
        public void update(int threadId, long pos)
        {
            // A zero offset is ignored, so it never overwrites a stored value; keys are the
            // 1-based part ids used throughout.
            if (pos == 0)
            {
                return;
            }
            if (data.ContainsKey(threadId))
            {
                data[threadId] = pos;
            }
            else
            {
                data.Add(threadId, pos);
            }
        }

        /// <summary>
        /// Accepts the server certificate only when the SSL layer reports no policy errors.
        /// </summary>
        public static bool CheckValidationResult(object sender,
          System.Security.Cryptography.X509Certificates.X509Certificate certificate,
          System.Security.Cryptography.X509Certificates.X509Chain chain,
          System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// 获取下载文件的长度/2011.07.06.
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="errorMes">错误信息</param>
        /// <returns>文件长度</returns>
        public long getDownLength(string url, ref string errorMes)
        {
            // Sends a plain GET with no proxy and the fixed user agent, and returns the
            // Content-Length header. The finally block aborts the request, so the body is not
            // read. On any exception it fills errorMes and returns 0; a missing header yields -1,
            // which callers also treat as failure because they test for a length of at most 0.
            System.Net.ServicePointManager.DefaultConnectionLimit = 512;
            System.GC.Collect();
            HttpWebRequest httpReq = null;
            WebResponse myResp = null;
            try
            {
                httpReq = (HttpWebRequest)HttpWebRequest.Create(url);
                // The callback is assigned process-wide on ServicePointManager, and HTTPS requests
                // here are sent as HTTP/1.0.
                if (url.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    httpReq.ProtocolVersion = HttpVersion.Version10;
                }
                httpReq.Proxy = null;
                httpReq.Method = "GET";
                httpReq.UserAgent = DefaultUserAgent;
                myResp = httpReq.GetResponse();
                return myResp.ContentLength;
            }
            catch (Exception ex)
            {
                errorMes = ex.Message;
                InfoLog.write("获取文件长度异常：" + ex.Message + ";strURL:" + url, true);
                return 0;
            }
            finally
            {
                if (httpReq != null)
                    httpReq.Abort();
                if (myResp != null)
                    myResp.Close();
            }

        }

        /// <summary>
        /// fileSaveDir is the full target file path: the directory is taken as everything before
        /// its last backslash and is created if absent. Exceptions are logged and swallowed here,
        /// and err is set only when the length lookup fails.
        /// </summary>
        public FileDownloader(string downloadUrl, string fileSaveDir, int threadNum, string cookie, string GUID,
                            DateTime startTime,
                            IDownloadProgressListener listener, string fileName, string resType, ref string err, string AppendParam = "")
        {
            try
            {
                this.downloadUrl = downloadUrl;
                //判断文件是否存在
                DirectoryInfo info = new DirectoryInfo(fileSaveDir.Substring(0, fileSaveDir.LastIndexOf('\\')));
                if (!info.Exists)
                {
                    info.Create();
                }
                String errorMes = "";
                fileSize = getDownLength(downloadUrl, ref errorMes);
                threads = new DownloadThread[threadNum];
                Cookiemsg = cookie;
                downGUID = GUID;
                this.listener = listener;
                this.fileName = fileName;
                this.strResType = resType;
                this.strAppendParam = AppendParam;
                // On a failed length lookup, err carries the message and saveFile, cfgFile and
                // block stay unset; download2 then returns -1 through its own fileSize check.
                if (fileSize <= 0)
                {
                    err = errorMes;
                    return;
                }
                // Rejects URLs whose last path segment unescapes to nothing, for example one
                // ending in "/".
                if (System.Uri.UnescapeDataString(Path.GetFileName(downloadUrl)).Length == 0)
                {
                    throw new Exception("无效的路径(可能文件为空)");
                }
                this.saveFile = fileSaveDir;

                // The progress file sits beside the target with ".tmp" appended. The part size on
                // the next line is a ceiling division: fileSize 10 with 3 threads gives block 4,
                // so the parts are 4, 4 and 2 bytes.
                cfgFile = fileSaveDir + ".tmp";//被下载文件的大小，分段信息通过这个文件保存

                //计算每个线程下载的大小分块计算
                block = (fileSize % threads.Length) == 0 ? fileSize / threads.Length : fileSize / threads.Length + 1;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                InfoLog.write("FileDownLoader 初始化异常：" + e.Message, true);
            }
        }
        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="listener"></param>
        /// <returns></returns>
        public int download2(IDownloadProgressListener listener, ref string err)
        {
            // Returns 0 when the polling loop ends, whether the file finished or was stopped. It
            // returns -1 on a failed length lookup, on too many restarts, or on an exception, and
            // err carries the message in the last two cases.
            int iRes = -1;
            errorcount = 0;
            // Clears any earlier StopThread call, so the loop below runs again for this and every
            // other instance.
            LoopFlag = true;
            try
            {
                if (fileSize <= 0)
                {
                    return -1;
                }

                #region 开始下载
                //创建新的下载文件
                using (FileStream stream = new FileStream(this.saveFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    // Pre-sizes the target to the reported length so every part's byte range
                    // exists in the file.
                    if (this.fileSize > 0) stream.SetLength(this.fileSize);
                    stream.Close();
                }

                #region 配置文件检查
                //分段下载文件，检查是否已经完成下载或者已经下载完一部分，记录已经下载的文件片断信息
                if (File.Exists(cfgFile))
                {
                    // The progress file holds "id:offset" pairs joined by ';'. For example,
                    // "1:4;2:4;3:1" fills data with those offsets and sums them, giving
                    // downloadSize 9. PreSize keeps that resumed amount so the speed in LorreLix
                    // counts only bytes fetched in this run.
                    data.Clear();
                    using (FileStream fs = new FileStream(cfgFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            string[] array = sr.ReadToEnd().Split(';');
                            downloadSize = 0;
                            foreach (string c in array)
                            {
                                data.Add(int.Parse(c.Split(':')[0]), long.Parse(c.Split(':')[1]));
                                // downloadSize is rebuilt from the saved lengths on each call.
                                downloadSize += long.Parse(c.Split(':')[1]);
                                InfoLog.write("计算配置文件大小:" + downloadSize, true);
                            }
                            PreSize = downloadSize;//20110803._PUSH_NEED_RESUME_PART
                            InfoLog.write("全局下载变量：downloadSize:" + PreSize, true);
                            sr.Close();
                        }
                        fs.Close();
                    }
                }
                else
                {
                    // With no progress file, data is seeded with part ids 1 to threadNum at offset
                    // 0, unless it already has that many entries.
                    if (data.Count() != threads.Length)
                    {
                        data.Clear();
                        for (int i = 0; i < threads.Length; i++)
                        {
                            data.Add(i + 1, 0L);
                        }
                    }
                }
                #endregion
                long dltmp = 0;
                //启动分段多线程下载
                //如果线程数量大于1，最后一个线程下载剩余部分
                for (int i = 0; i < threads.Length; i++)
                {
                    // The last part takes the remainder: with fileSize 10, block 4 and 3 threads,
                    // part 3 is 10 - 8 = 2 bytes. With one thread, its part is simply block, which
                    // then equals fileSize.
                    if ((threads.Length == (i + 1)) && (threads.Length >= 2))
                    {
                        dltmp = fileSize - (block * i);
                    }
                    else
                    {
                        dltmp = block;
                    }
                    //判断线程是否已经完成下载,否则继续下载
                    if (data[i + 1] < dltmp && downloadSize < fileSize)
                    {
                        // A worker starts only when its saved offset is below its part length and
                        // the total is still short; otherwise the slot stays null and counts as
                        // finished.
                        threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[i + 1], (i + 1), Cookiemsg);
                        threads[i].cfgFile = cfgFile.Trim();
                        threads[i].ThreadRun();
                        InfoLog.write("下载线程开始:" + downGUID + "下载URL:" + downloadUrl, true);
                        // The worker is built with block as its size, and thread_block is then set
                        // to the real part length, which is smaller for the last part.
                        threads[i].thread_block = dltmp;//.20120203.修改文件缺失reportSize的问题
                    }//.20120131.修改om文件上载假死
                    else
                    {
                        threads[i] = null;
                    }
                }

                // isFinish here means "work remains". The loop runs until no non-null worker is
                // unfinished, or until LoopFlag turns false.
                bool isFinish = true;
                string res = "";
                while (isFinish)
                {
                    string temp = "";
                    isFinish = false;
                    for (int i = 0; i < threads.Length; i++)
                    {
                        // Once LoopFlag is false, no slot sets isFinish, so the loop exits after
                        // the current pass.
                        if (threads[i] != null && !threads[i].isFinish() && LoopFlag)
                        { //如果发现线程未完成下载
                            isFinish = true;
                            //重新设置线程下载状态.20112015
                            if (threads[i].getDownLength() == -1)
                            {
                                // A worker whose getDownLength returns -1 is treated as failed and
                                // replaced by a new one that starts from the offset stored in
                                // data. With 3 parts, the 19th failure in a run aborts with -1.
                                errorcount++;
                                if (errorcount > threads.Length * 6)
                                {
                                    err = "文件下载失败次数过多，请检查服务器端网络是否可用";
                                    return -1;
                                }
                                threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[i + 1], (i + 1), Cookiemsg);
                                threads[i].cfgFile = cfgFile.Trim();
                                threads[i].ThreadRun();
                            }
                        }
                        if (threads[i] != null)
                        {
                            // Each active slot contributes its own threadId and current downLength
                            // to the snapshot line.
                            temp += threads[i].threadId + ":" + threads[i].downLength + ";";
                        }
                        else
                        {
                            // A slot with no thread is written as its full part length. On the next
                            // resume the saved offset is then not below that length, so that part is
                            // skipped.
                            temp += (i + 1) + ":" + ((threads.Length == (i + 1) && threads.Length >= 2) ? fileSize - block * i : block) + ";";
                        }
                    }
                    // res keeps the latest snapshot, trailing ';' included, so it can be saved
                    // again after a stop.
                    res = temp;
                    if (!temp.Equals(""))
                    {
                        temp = temp.Substring(0, temp.Length - 1);
                        // Staging id 1 means the snapshot goes to cfgFile plus "1" and is then
                        // copied over cfgFile.
                        CFGWrite(cfgFile, temp, 1);
                        // Becomes true once the first snapshot is written; CheckStart reads it to
                        // decide whether the task has begun.
                        _bStart = true;
                    }

                    #region OMS接口下载进度汇报
                    // The percent keeps two decimals by truncation: 2 of 3 bytes gives 6666.67,
                    // which truncates to 6666 and divides to 66.66. fileSize is above 0 here
                    // because of the early return.
                    double percent = Math.Truncate((downloadSize * 1.0 / fileSize * 1.0 * 10000.0)) / 100.0;
                    try
                    {
                        // A reading of 100 is sent as 99, so 100 is reported only by the
                        // completion block after the loop.
                        percent = percent == 100 ? 99 : percent;
                        if (listener != null)
                        {
                            //2011.06.22.添加文件名称，用于传回JS的时候能显示提示信息
                            //2011.06.30.加入资源类型参数
                            listener.OnDownloadSize2((long)percent, saveFile, this.fileName, this.strResType, this.strAppendParam);
                        }
                    }
                    catch (Exception e)//.20111114.防止OMS接口被占用-OMS可能被冻结！
                    {
                        InfoLog.write("OMS进度汇报异常：" + e.Message, true);
                    }
                    #endregion
                }


                // On completion, the progress and staging files are removed before the listener
                // gets 100.
                if (downloadSize >= fileSize)
                {
                    #region OMS接口下载完成进度汇报
                    long percent = 100;
                    DeleteFiles();
                    if (listener != null)
                    {
                        //2011.06.22.添加文件名称，用于传回JS的时候能显示提示信息
                        //2011.06.30.加入资源类型参数
                        InfoLog.write("下载完成时间:" + DateTime.Now, true);
                        listener.OnDownloadSize2(percent, saveFile, this.fileName, this.strResType, this.strAppendParam);
                    }
                    #endregion
                }

                // After a stop, the last snapshot is written again so the next download2 call
                // resumes from these offsets.
                if (!LoopFlag)
                {
                    if (!res.Equals(""))
                    {
                        res = res.Substring(0, res.Length - 1);
                        CFGWrite(cfgFile, res, 1);
                        _bStart = true;
                    }
                }

                #endregion
                iRes = 0;
            }
            catch (Exception e2)
            {
                iRes = -1;
                err = e2.Message;
                InfoLog.write("文件下载异常：" + e2.Message + "堆栈：" + e2.TargetSite, true);
            }


            return iRes;
        }
        /// <summary>

        /// 开始下载文件
        /// </summary>

        /// <param name="listener">监听下载数量的变化,如果不需要了解实时下载的数量,可以设置为null</param>
        /// <returns>是否完成下载</returns>
        public bool download(IDownloadProgressListener listener)
        {
            // Older variant of the same flow. It reports raw byte counts through OnDownloadSize,
            // sleeps 10 ms per pass, does not read LoopFlag, does not reset errorcount, and does
            // not delete the progress files. Saved lengths are added to the current downloadSize
            // rather than to zero. It returns true when the loop ends, and false at the restart
            // limit or on an exception.
            bool rs = false;
            try
            {
                //创建新的下载文件
                using (FileStream stream = new FileStream(this.saveFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    if (this.fileSize > 0) stream.SetLength(this.fileSize);
                    stream.Close();
                }

                //分段下载文件，检查是否已经完成下载或者已经下载完一部分，记录已经下载的文件片断信息
                if (File.Exists(cfgFile))
                {
                    data.Clear();
                    using (FileStream fs = new FileStream(cfgFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            string[] array = sr.ReadToEnd().Split(';');
                            foreach (string c in array)
                            {
                                data.Add(int.Parse(c.Split(':')[0]), long.Parse(c.Split(':')[1]));
                                downloadSize += long.Parse(c.Split(':')[1]);
                            }
                            sr.Close();
                        }
                        fs.Close();
                    }
                }
                else
                {


                    //重新创建一个，用于文件下载的使用
                    if (data.Count() != threads.Length)
                    {
                        data.Clear();
                        for (int i = 0; i < threads.Length; i++)
                        {
                            data.Add(i + 1, 0L);
                        }
                    }
                }




                //启动分段多线程下载
                for (int i = 0; i < threads.Length; i++)
                {
                    // Every part, the last one included, is compared against block here rather
                    // than against its own length.
                    if (data[i + 1] < block && downloadSize < fileSize) //判断线程是否已经完成下载,否则继续下载
                    {
                        threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[i + 1], (i + 1), "");
                        threads[i].cfgFile = cfgFile.Trim();
                        threads[i].ThreadRun();
                    }
                    else
                    {
                        threads[i] = null;
                    }
                }
                bool IsFinish = true;
                while (IsFinish)
                {
                    Thread.Sleep(10);
                    IsFinish = false;
                    string temp = "";
                    //循环判断所有线程是否完成下载
                    for (int i = 0; i < threads.Length; i++)
                    {
                        if (threads[i] != null && !threads[i].isFinish())
                        {//如果发现线程未完成下载
                            IsFinish = true;
                            if (threads[i].getDownLength() == -1)
                            {//检测下载失败?
                                errorcount++;
                                if (errorcount > threads.Length * 6)//重试次数限制
                                {
                                    return false;
                                }
                                threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[i + 1], (i + 1), "");
                                threads[i].cfgFile = cfgFile.Trim();
                                threads[i].ThreadRun();
                            }
                        }
                        if (threads[i] != null)
                        {
                            temp += threads[i].threadId + ":" + threads[i].downLength + ";";
                        }
                        else
                        {
                            // An empty slot is recorded as a full block length.
                            temp += (i + 1) + ":" + block + ";";
                        }
                    }

                    if (!temp.Equals(""))
                    {
                        temp = temp.Substring(0, temp.Length - 1);
                        CFGWrite(cfgFile, temp, 1);
                    }
                    //通知目前已经下载完成的数据长度
                    if (listener != null)
                    {
                        listener.OnDownloadSize(downloadSize);
                    }
                }
                rs = true;
            }
            catch (Exception) { }
            return rs;
        }

        /// <summary>
        /// Set by the constructor to the save path plus ".tmp" and copied into every worker.
        /// </summary>
        public string cfgFile { get; set; }

        /// <summary>
        /// Returns true once a progress snapshot has been written. The first such call stamps
        /// startTime if it is still DateTime.MinValue, and LorreLix measures speed from that time.
        /// </summary>
        public bool CheckStart()
        {
            InfoLog.write("检查是否开得开始下载：" + this._bStart.ToString() + "初始下载URL：" + this.downloadUrl + "--触发时间--" + this.downGUID, true);
            if (_bStart)
            {
                if (startTime == DateTime.MinValue)
                {
                    startTime = DateTime.Now;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Removes the progress file and the staging copy that CFGWrite makes with id 1. Failures
        /// are logged and not rethrown.
        /// </summary>
        public void DeleteFiles()
        {
            try
            {
                File.Delete(cfgFile);
                File.Delete(cfgFile + "1");
            }
            catch (Exception e)
            {
                InfoLog.write("删除旧的文件出错" + e.Message, true);
            }
        }
    }
}
