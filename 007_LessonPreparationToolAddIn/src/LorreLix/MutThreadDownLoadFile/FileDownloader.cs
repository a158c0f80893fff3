/*
 * Splits a remote file into equal byte ranges, downloads them in parallel with DownloadThread
 * workers, and records progress in a ".cfg" file so a later run can resume. A constructor asks the
 * server for the content length with a HEAD request and derives the per-range block size.
 * download2 or download then preallocates the local file and reloads per-range offsets from the
 * progress file if it exists. It starts a worker for each range not yet complete, then polls the
 * workers, restarting failed ones and rewriting the progress file on each pass. The static
 * LoopFlag is shared by every instance, and a constructor must have obtained a positive fileSize
 * before a download call can do any work.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace LorreLix.MutThreadDownLoadFile
{
    /// <summary>
    /// 多线程断点续传文件下载工具类
    /// </summary>
    public class FileDownloader
    {
        //出错次数
        int errorcount = 0;
        /// <summary>
        /// 已下载文件长度
        /// </summary>
        public long downloadSize = 0;

        /// <summary>
        /// 原始文件长度
        /// </summary>
        private long fileSize = 0;

        /// <summary>
        /// 线程数
        /// </summary>
        public DownloadThread[] threads;

        /// <summary>
        /// 保存本地文件
        /// </summary>
        private string saveFile;

        /// <summary>
        /// 缓存各线程下载的长度(断点路线信息列表)
        /// </summary>
        public Dictionary<int, long> data = new Dictionary<int, long>();

        /// <summary>
        /// 每条线程下载的长度
        /// </summary>
        private long block;

        /// <summary>
        /// 下载路径
        /// </summary>
        public string downloadUrl;

        /// <summary>
        /// cookiemsg
        /// </summary>
        public string Cookiemsg;

        /// <summary>
        /// 下载任务GUID
        /// </summary>
        public string downGUID;

        /// <summary>
        /// 文件开始下载时间
        /// </summary>
        public DateTime startTime;

        /// <summary>
        /// 获取线程数
        /// </summary>
        /// <returns></returns>
        public int getThreadSize()
        {
            // Counts every slot, including slots that download2 or download set to null because
            // their range was already complete.
            return threads.Length;
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <returns></returns>
        public long getFileSize()
        {
            // This is 0 when the HEAD request failed, and download2 refuses to start in that case.
            return fileSize;
        }

        /// <summary>
        /// 累计已下载大小
        /// </summary>
        /// <param name="size"></param>
        public void append(long size)
        {
            // Locks on the instance, so adds made by several threads at once are not lost.
            lock (this)
            {
                downloadSize += size;
            }
        }

        /// <summary>
        /// 下载识别
        /// </summary>
        public static bool LoopFlag = true;

        /// <summary>
        /// 停止下载
        /// </summary>
        public static void StopThread()
        {
            // LoopFlag is static, so clearing it ends the polling loop of every FileDownloader in
            // the process, not just one. download2 and LorreLix.StartDown set it back to true.
            LoopFlag = false;
        }

        /// <summary>
        /// 写入断点配置信息
        /// </summary>
        /// <param name="path"></param>
        /// <param name="str"></param>
        /// <param name="th_id"></param>
        public void CFGWrite(string path, string str, int th_id)
        {
            // The text is first written to a side file named path + th_id and then copied over
            // path, so the stream writes never touch path itself. Callers pass th_id 1, giving
            // "<save>.cfg1". Any exception is swallowed, and the previous progress file stays as
            // it was.
            try
            {
                // _oLock belongs to this instance, so it serialises progress writes of one
                // download only.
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
                    //文件复制
                    File.Copy(path + th_id, path, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 更新指定下载线程在指定线程中的位置
        /// </summary>
        /// <param name="threadId"></param>
        /// <param name="pos"></param>
        public void update(int threadId, long pos)
        {
            // A zero offset is ignored, so it never overwrites an existing entry. Keys are the
            // 1-based ids used in download2; for example update(2, 4096) sets data[2] = 4096, and
            // a restarted worker for range 2 resumes from there.
            if (pos != 0)
            {
                if (data.ContainsKey(threadId))
                {
                    data[threadId] = pos;
                }
                else
                {
                    data.Add(threadId, pos);
                }
            }
        }
        /// <summary>
        /// Installed as ServicePointManager's certificate callback, it accepts a server certificate
        /// only when the policy check reported no error.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
        /// <summary>
        /// Sends a HEAD request and returns the response's ContentLength, which is -1 when the
        /// server sends no length. On any exception it stores the message in errorMes, logs it and
        /// returns 0. The constructors treat both 0 and -1 as failure.
        /// </summary>
        public static long getDownLength(string url, ref string errorMes)
        {
            // Raises the process-wide per-host connection limit, so the parallel range requests to
            // one host are not queued behind each other.
            System.Net.ServicePointManager.DefaultConnectionLimit = 512;
            System.GC.Collect();

            HttpWebRequest request = null;
            WebResponse response = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(url);

                // For https URLs the certificate callback is installed for the whole process, and
                // the request is forced to HTTP/1.0.
                if (url.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                request.Method = "HEAD";
                request.UserAgent = DefaultUserAgent;
                response = request.GetResponse();
                return response.ContentLength;
            }
            catch (Exception ex)
            {
                errorMes = ex.Message;
                LessonPreparationToolAddIn.ObteRix.InfoLog.write("下载失败1" + ex.Message + ",请尝试其它方式或重新下载！url:" + url, true);
                return 0;
            }
            finally
            {
                // The request is aborted and the response closed even after a successful return,
                // so the HEAD connection is released before the range downloads start.
                if (request != null)
                {
                    request.Abort();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Sent as the User-Agent header of the HEAD request.
        /// </summary>
        public static readonly string DefaultUserAgent =
            "Mozilla/5.0 (Windows; U; Windows NT 6.1; zh-CN) AppleWebKit/534.50 (KHTML, like Gecko) Version/5.1 Safari/534.50";

        /// <summary>
        /// Guards only CFGWrite.
        /// </summary>
        private object _oLock = new object();

        /// <summary>
        /// Becomes true after download2 first writes the progress file; CheckStart reads it to
        /// decide whether the download has begun.
        /// </summary>
        public bool _bStart = false;

        /// <summary>
        /// Backing field of the cfgFile property.
        /// </summary>
        private string bd;

        /// <summary>
        /// TaskCallback passes this back into download2 as its listener argument.
        /// </summary>
        public IDownloadProgressListener listener = null;

        /// <summary>
        /// 重命名后的文件
        /// </summary>
        public string fileName = "";

        /// <summary>
        /// 附件类型
        /// </summary>
        private string strResType = "";

        /// <summary>
        /// Handed unchanged to the listener's OnDownloadSize2 together with the progress value.
        /// </summary>
        public string strAppendParam = "";

        /// <summary>
        /// Holds the bytes already recorded in the progress file when download2 resumed, so
        /// LorreLix can compute speed from this session's bytes only.
        /// </summary>
        public long PreSize = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="downloadUrl"></param>
        /// <param name="fileSaveDir"></param>
        /// <param name="threadNum"></param>
        /// <param name="cookie"></param>
        /// <param name="GUID"></param>
        /// <param name="startTime"></param>
        public FileDownloader(string downloadUrl, string fileSaveDir, int threadNum, string cookie, string GUID, System.DateTime startTime, IDownloadProgressListener listener, string fileName, string resType, ref string err, string AppendParam = "")
        {
            // If the HEAD request fails, err receives the message and the constructor returns
            // early, leaving saveFile, cfgFile and block unset. Other exceptions are only logged
            // and leave err untouched.
            try
            {
                this.downloadUrl = downloadUrl;
                // fileSaveDir is a full file path, and its directory is the text before the last
                // backslash. A path with no backslash makes LastIndexOf return -1, so Substring
                // throws and the catch below logs it.
                var dir = new DirectoryInfo(fileSaveDir.Substring(0, fileSaveDir.LastIndexOf('\\')));
                if (!dir.Exists) //判断目标文件夹是否存在
                {
                    dir.Create(); //没有就创建一个
                }

                this.threads = new DownloadThread[threadNum];
                this.Cookiemsg = cookie;
                this.downGUID = GUID;
                this.listener = listener;
                this.fileName = fileName;
                this.strResType = resType;
                this.strAppendParam = AppendParam;
                string errorMes = "";
                
                //获取文件大小
                fileSize = getDownLength(downloadUrl, ref errorMes);
                // Using <= 0 covers both the 0 of a failed request and the -1 of a response
                // without a length.
                if (fileSize <= 0)
                {
                    //失败
                    err = errorMes;
                    return;
                }

                // Rejects URLs whose last path segment is empty after unescaping, such as one
                // ending in "/".
                if (System.Uri.UnescapeDataString(Path.GetFileName(downloadUrl)).Length == 0)
                {
                    throw new Exception("不正确的文件名称！");
                }
                this.saveFile = fileSaveDir;
                this.cfgFile = fileSaveDir + ".cfg";
                // block is fileSize divided by the thread count, rounded up. For example, fileSize
                // 10 with 3 threads gives 10 % 3 = 1, so block = 10 / 3 + 1 = 4. A thread count of
                // 0 divides by zero, and the exception is caught and logged.
                block = (fileSize % this.threads.Length) == 0 ? fileSize / this.threads.Length : fileSize / this.threads.Length + 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                LessonPreparationToolAddIn.ObteRix.InfoLog.write("下载失败2:" + ex.Message, true);
            }
        }
        /// <summary>
        /// Follows the same steps from a DownParamModel but sets no cookie, GUID, resource type or
        /// append parameter. Cookiemsg and downGUID therefore stay null, and the other two stay "".
        /// </summary>
        public FileDownloader(LessonPreparationToolAddIn.MultiThreadDownLoadFile.DownParamModel paramModel, ref string err)
        {
            try
            {
                this.downloadUrl = paramModel.Downurl;
                var dir = new DirectoryInfo(paramModel.Savepath.Substring(0, paramModel.Savepath.LastIndexOf('\\')));
                if (!dir.Exists) //判断目标文件夹是否存在
                {
                    dir.Create(); //没有就创建一个
                }

                this.threads = new DownloadThread[paramModel.Threadnum];
                this.listener = paramModel.Listener;
                this.fileName = paramModel.Filename;
                string errorMes = "";

                //获取文件大小
                fileSize = getDownLength(downloadUrl, ref errorMes);
                if (fileSize <= 0)
                {
                    //失败
                    err = errorMes;
                    return;
                }

                if (System.Uri.UnescapeDataString(Path.GetFileName(downloadUrl)).Length == 0)
                {
                    throw new Exception("不正确的文件名称！");
                }
                this.saveFile = paramModel.Savepath;
                this.cfgFile = paramModel.Savepath + ".cfg";
                block = (fileSize % this.threads.Length) == 0 ? fileSize / this.threads.Length : fileSize / this.threads.Length + 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                LessonPreparationToolAddIn.ObteRix.InfoLog.write("下载失败2:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 开始下载文件
        /// </summary>
        /// <param name="listener">监听下载数量的变化,如果不需要了解实时下载的数量,可以设置为null</param>
        /// <returns>0 成功，-1 失败</returns>
        public int download2(IDownloadProgressListener listener, ref string err)
        {
            // Returns 0 when the polling loop ends, whether by completion or by a stop through
            // LoopFlag. Returns -1 when no file size is known, when the restart limit is exceeded,
            // or on any exception, with err set in the last two cases.
            int result = -1;
            // Reset so that the restart limit applies to each call separately.
            errorcount = 0;
            LoopFlag = true;
            try
            {
                if (fileSize <= 0)
                {
                    return -1;
                }
                //预分配文件所需要的空间
                using (FileStream fs = new FileStream(saveFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    if (fileSize > 0)
                    {
                        fs.SetLength(fileSize);
                    }
                    fs.Close();
                }
                //获取各线程下载的数据长度
                if (File.Exists(cfgFile))
                {
                    // The progress file holds "id:offset" pairs separated by ';', such as
                    // "1:4;2:4;3:2", and each offset is added to downloadSize. An empty or
                    // malformed file makes Parse throw, so download2 returns -1.
                    data.Clear();
                    using (System.IO.Stream raf = new FileStream(cfgFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(raf))
                        {
                            string ss = sr.ReadToEnd();
                            // Cleared before summing, so the resumed total replaces any earlier
                            // count.
                            downloadSize = 0;
                            string[] ps = ss.Split(';');
                            foreach (string s in ps)
                            {
                                data.Add(int.Parse(s.Split(':')[0]), long.Parse(s.Split(':')[1]));
                                downloadSize += long.Parse(s.Split(':')[1]);
                                LessonPreparationToolAddIn.ObteRix.InfoLog.write("初始化：已下载数据大小：" + downloadSize, true);
                            }
                            PreSize = downloadSize;

                            LessonPreparationToolAddIn.ObteRix.InfoLog.write("初始化：已下载数据大小PreSize：" + PreSize, true);
                            sr.Close();
                        }
                        raf.Close();
                    }
                }
                else if (data.Count() != threads.Length)
                {
                    data.Clear();
                    for (int i = 0; i < threads.Length; ++i)
                    {
                        data.Add(i + 1, 0);
                    }
                }
                //创建若干线程来负责各个文件块的下载
                for (int i = 0; i < threads.Length; ++i)
                {
                    // A worker starts only for a range whose saved offset is below block and only
                    // while the total is short of fileSize; other slots become null. For example,
                    // with block 4 and data {1:4, 2:1, 3:0}, slot 1 stays null and ranges 2 and 3
                    // resume at 1 and 0.
                    if (data[i + 1] < block && downloadSize < fileSize)
                    {
                        threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[i + 1], i + 1, Cookiemsg);
                        threads[i].cfgFile = cfgFile.Trim();
                        threads[i].ThreadRun();
                        LessonPreparationToolAddIn.ObteRix.InfoLog.write("开始下载-GUID：" + downGUID + " 文件：" + downloadUrl, true);
                    }
                    else
                    {
                        threads[i] = null;
                    }
                }
                bool flag = true;
                string pk = "";
                // Each pass sets flag again only if some non-null worker is unfinished and
                // LoopFlag is still set, so the loop ends when all ranges finish or a stop is
                // requested.
                while (flag)
                {
                    string path = "";
                    flag = false;
                    for (int i = 0; i < threads.Length; ++i)
                    {
                        if (threads[i] != null && !threads[i].isFinish() && LoopFlag)
                        {
                            flag = true;
                            // A length of -1 marks a failed worker, which is replaced by a new one
                            // resuming from data[i + 1]. At most threads.Length * 6 restarts are
                            // allowed across all slots; with 3 threads, 18 are allowed and the
                            // 19th failure returns -1.
                            if (threads[i].getDownLength() == -1)
                            {
                                errorcount++;
                                if (errorcount > threads.Length * 6)
                                {
                                    err = "连接超时！";
                                    return -1;
                                }
                                threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[i + 1], i + 1, Cookiemsg);
                                threads[i].cfgFile = cfgFile.Trim();
                                threads[i].ThreadRun();
                            }
                        }
                        // Running slots record their current downLength. Null slots are recorded
                        // as a full block, so a resume skips them.
                        if (threads[i] != null)
                        {
                            path += threads[i].threadId + ":" + threads[i].downLength + ";";
                        }
                        else
                            path += (i + 1) + ":" + block + ";";
                    }
                    // pk keeps the untrimmed line of the latest pass for the write after the loop.
                    pk = path;
                    if (!path.Equals(""))
                    {
                        // Drops the trailing ';' so that splitting on resume yields no empty
                        // entry.
                        path = path.Substring(0, path.Length - 1);
                        //更新配置文件
                        CFGWrite(cfgFile, path, 1);
                        _bStart = true;
                    }
                    // The percentage is truncated to two decimals: 1234 of 5000 bytes gives 0.2468
                    // * 10000 = 2468, then 2468 / 100 = 24.68, and the listener receives
                    // (long)24.68 = 24.
                    double num = Math.Truncate(downloadSize * 1.0 / fileSize * 1.0 * 10000) / 100;
                    try
                    {
                        // Completion needs downloadSize to equal fileSize exactly. The progress
                        // files are then deleted and the listener gets 100 before the loop breaks.
                        if (downloadSize == fileSize)
                        {
                            num = 100;
                            DeleteFiles();
                            if (listener != null)
                            {
                                listener.OnDownloadSize2((long)num, saveFile, fileName, strResType, strAppendParam);
                            }
                            break;
                        }
                        else
                        {
                            if (listener != null)
                            {
                                listener.OnDownloadSize2((long)num, saveFile, fileName, strResType, strAppendParam);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A listener exception is logged, and polling continues.
                        LessonPreparationToolAddIn.ObteRix.InfoLog.write("监听异常退出：" + ex.Message, true);
                    }
                }
                // After a stop through LoopFlag, the last progress line is written once more so
                // the next download2 can resume from it.
                if (!LoopFlag && !pk.Equals(""))
                {
                    pk = pk.Substring(0, pk.Length - 1);
                    CFGWrite(cfgFile, pk, 1);
                    _bStart = true;
                }
                result = 0;
            }
            catch (Exception ex)
            {
                result = -1;
                err = ex.Message;
                LessonPreparationToolAddIn.ObteRix.InfoLog.write("下载失败: " + ex.Message + ex.TargetSite, true);
            }
            return result;
        }
        /// <summary>
        /// Sets up and polls the workers like download2, with these differences: no cookie, no
        /// fileSize check, no reset of errorcount, and a loop that ignores LoopFlag. The listener
        /// gets the raw byte total. Returns true once no worker is running, and false on the
        /// restart limit or any exception.
        /// </summary>
        public bool download(IDownloadProgressListener listener)
        {
            bool result = false;
            try
            {
                //预分配文件所需要的空间
                using (FileStream fs = new FileStream(saveFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    if (fileSize > 0)
                    {
                        fs.SetLength(fileSize);
                    }
                    fs.Close();
                }
                //获取各线程下载的数据长度
                if (File.Exists(cfgFile))
                {
                    data.Clear();
                    using (System.IO.Stream raf = new FileStream(cfgFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(raf))
                        {
                            string ss = sr.ReadToEnd();
                            string[] ps = ss.Split(';');
                            foreach (string s in ps)
                            {
                                data.Add(int.Parse(s.Split(':')[0]), long.Parse(s.Split(':')[1]));
                                // Offsets are added to the current downloadSize, which is not
                                // cleared here first.
                                downloadSize += long.Parse(s.Split(':')[1]);
                            }
                            sr.Close();
                        }
                        raf.Close();
                    }
                }
                else if (data.Count() != threads.Length)
                {
                    data.Clear();
                    for (int i = 0; i < threads.Length; ++i)
                    {
                        data.Add(i + 1, 0);
                    }
                }
                //创建若干线程来负责各个文件块的下载
                for (int i = 0; i < threads.Length; ++i)
                {
                    if (data[i + 1] < block && downloadSize < fileSize)
                    {
                        threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[i + 1], i + 1, "");
                        threads[i].cfgFile = cfgFile.Trim();
                        threads[i].ThreadRun();
                    }
                    else
                    {
                        threads[i] = null;
                    }
                }
                bool flag = true;
                while (flag)
                {
                    // Waits 10 ms between polling passes.
                    System.Threading.Thread.Sleep(10);
                    flag = false;
                    string path = "";
                    for (int i = 0; i < threads.Length; ++i)
                    {
                        if (threads[i] != null && !threads[i].isFinish())
                        {
                            flag = true;
                            if (threads[i].getDownLength() == -1)
                            {
                                errorcount++;
                                if (errorcount > threads.Length * 6)
                                {
                                    // Same restart limit as download2; here it is reported only as
                                    // false.
                                    return false;
                                }
                                threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[i + 1], i + 1, "");
                                threads[i].cfgFile = cfgFile.Trim();
                                threads[i].ThreadRun();
                            }
                        }
                        if (threads[i] != null)
                        {
                            path += threads[i].threadId + ":" + threads[i].downLength + ";";
                        }
                        else
                            path += (i + 1) + ":" + block + ";";
                    }
                    if (!path.Equals(""))
                    {
                        path = path.Substring(0, path.Length - 1);
                        //更新配置文件
                        CFGWrite(cfgFile, path, 1);
                    }
                    if (listener != null)
                    {
                        // Reports cumulative bytes, not a percentage.
                        listener.OnDownloadSize(downloadSize);
                    }
                }
                result = true;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// The constructors set this to the save path plus ".cfg", and a trimmed copy is given to
        /// each worker.
        /// </summary>
        public string cfgFile
        {
            get
            {
                return this.bd;
            }
            set
            {
                this.bd = value;
            }
        }

        /// <summary>
        /// Returns true once download2 has written progress. The constructors leave startTime at
        /// its default, so the first true call sets it, and elapsed time counts from that query.
        /// </summary>
        public bool CheckStart()
        {
            LessonPreparationToolAddIn.ObteRix.InfoLog.write("检查开始：" + _bStart.ToString() + "，下载文件：" + downloadUrl + ",ＧＵＩＤ" + downGUID, true);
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
        /// Deletes the progress file and its "_2" sibling. File.Delete does not throw for a missing
        /// file, so repeated calls do no harm.
        /// </summary>
        public void DeleteFiles()
        {
            try
            {
                File.Delete(cfgFile);
                File.Delete(cfgFile + "_2");
            }
            catch (Exception ex)
            {
                LessonPreparationToolAddIn.ObteRix.InfoLog.write("停止删除残留文件失败" + ex.Message, true);
            }
        }
    }
}
