/*
 * Splits one HTTP download into numbered byte segments fetched in parallel by DownloadThread,
 * keeping an id:count;id:count progress file beside the target so an interrupted download can
 * resume. A constructor must run first: it probes the size with a GET, creates the target folder
 * and computes the segment size. download2, or the older download, then preallocates the file,
 * loads or seeds per-segment counts, starts a thread for each unfinished segment and polls them.
 * On each pass it restarts failures, rewrites the progress file and notifies the listener. Segment
 * threads feed the shared downloadSize through append, and the static LoopFlag stops every
 * instance at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;





namespace LorreLix.MutThreadDownLoadFile
{
    public class FileDownloader
    {
        /// <summary>
        /// Shared by every downloader and segment thread in the process. StopThread clears it, and
        /// download2 and LorreLix set it back to true before a new download.
        /// </summary>
        public static bool LoopFlag = true;

        public static readonly string DefaultUserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
        /// <summary>
        /// Counts failed segment attempts across all segments of one run. download2 resets it at
        /// the start, and more than six failures per segment ends the run.
        /// </summary>
        private int errorcount = 0;//验证出错次数

        //线程
        public int getThreadSize()
        {
            // Number of segment slots, fixed by the thread count at construction.
            return threads.Length;
        }
        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <returns></returns>
        public long getFileSize()
        {
            return fileSize;
        }

        /// <summary>
        /// 累计已下载大小
        /// </summary>
        public long downloadSize = 0;

        /// <summary>
        /// Called by every segment thread after each chunk; the lock keeps concurrent additions
        /// from being lost.
        /// </summary>
        public  void append(long size)
        {
            lock (this)//让以下代码段同步锁定以防止俩线程抢夺同一资源
            {
                downloadSize += size;
            }
        }
        /// <summary>
        /// Clears the shared flag, which stops reading in every running segment thread and ends the
        /// polling loop of every download2.
        /// </summary>
        public static void StopThread()
        {
            LoopFlag = false;
        }
        /// <summary>
        /// Per-segment progress: the key is the one-based segment number, and the value is the
        /// bytes done within that segment.
        /// </summary>
        public Dictionary<int, long> data = new Dictionary<int, long>();

        /// <summary>
        /// Serialises CFGWrite calls on this instance.
        /// </summary>
        private object _oLock = new object();

        /// <summary>
        /// The text is written to path+th_id first and then moved over path, so cfgFile is always
        /// replaced by a complete file. Example: "a.zip.cfg" with th_id 1 uses "a.zip.cfg1", which
        /// DeleteFiles also removes. Errors are swallowed, so a failed write loses only that
        /// snapshot.
        /// </summary>
        public void CFGWrite(string path, string str, int th_id)
        {
            try
            {
                lock (_oLock)
                {
                    // FileMode.Create truncates any leftover staging file from an earlier write.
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

                    // Replace/Move rename the whole file into place, so a segment thread never
                    // reads it half written.
                    if (File.Exists(path)) File.Replace(path + th_id, path, null); else File.Move(path + th_id, path);

                }


            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 更新指定线程最后下载的位置
        /// </summary>
        /// <param name="threadId">线程id</param>
        /// <param name="pos">最后下载的位置</param>
        public void update(int threadId, long pos)
        {

            // A zero position is ignored, so this method never resets an existing count to zero.
            if (pos == 0) return;

            data[threadId] = pos;

        }

        /// <summary>
        /// Passed through unchanged to listener.OnDownloadSize2, like fileName and strAppendParam.
        /// </summary>
        private string strResType = "";
        public string fileName = "";
        public string strAppendParam = "";//附加参数



        /// <summary>
        /// Accepts the server certificate only when no SSL policy errors were reported.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// 获取指定文件的大小
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public long getDownLength(string url, ref string errorMes)
        {

            // Raises the process-wide per-host connection limit so that all segment requests to
            // one server can run at once.
            System.Net.ServicePointManager.DefaultConnectionLimit =  512;
            GC.Collect();

            HttpWebRequest wr = null;
            WebResponse ws = null;

            try
            {
                wr = WebRequest.Create(url) as HttpWebRequest;
                if (url.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    wr.ProtocolVersion = HttpVersion.Version10;
                }

                wr.Proxy = null; wr.Method = "GET"; wr.UserAgent = DefaultUserAgent;
                // ContentLength is -1 when the server sends no length. The caller treats that,
                // like the 0 returned on an exception, as a failed probe. The finally block aborts
                // the request, so the body is never read.
                ws = wr.GetResponse(); return ws.ContentLength;

            }
            catch (System.Exception e)
            {
                errorMes = e.Message;
                UpdateModule.InfoLog.write("获取文件长度异常：" + e.Message + " URL : " + url, true);
                return 0;
            }
            finally
            {
                if (wr != null)
                {
                    wr.Abort();
                }

                if (ws != null)
                {
                    ws.Close();
                }


            }
        }
    /// <summary>
    /// One slot per segment. A null slot means the segment needed no thread because its saved count
    /// was already complete.
    /// </summary>
    public DownloadThread[] threads;

        /// <summary>
        /// 存放文件下载记录的文件路径
        /// </summary>
        public string  cfgFile { get; set; }

        ///// <summary>
        ///// 文件保存的路径
        ///// </summary>
        public string saveFile;

        /// <summary>
        /// Set by a caller to stop this one download; its progress is kept in cfgFile for a later resume.
        /// </summary>
        public bool bExitDown = false;

        /// <summary>
        /// 整个文件的大小
        /// </summary>
        private long fileSize;

        /// <summary>
        /// 每个线程负责下载的数据块
        /// </summary>
        private long block;

        /// <summary>
        /// 文件的下载地址
        /// </summary>
        public string downloadUrl;


        /// <summary>
        /// Stored at construction; TaskCallback in LorreLix passes it back into download2.
        /// </summary>
        public IDownloadProgressListener listener;

        /// <summary>
        /// 下载ruid和文件相关信息的构造器
        /// </summary>
        public  FileDownloader(string downloadUrl, 
            string fileSaveDir,
            int threadNum,        
            string cookie,
            string GUID,
            DateTime startTime,
            IDownloadProgressListener listener, 
            string fileName,
            string resType,
            ref string err,
            string AppendParam = "")
        {
            // Every failure inside is caught and only logged, so a caller must check both err and
            // fileSize. err is set only when the size probe fails.
            try
            {
                this.downloadUrl = downloadUrl;


                // fileSaveDir is the full path of the file to save, and the text before its last
                // backslash is the folder. A path with no backslash makes Substring throw, which
                // the catch below logs.
                DirectoryInfo dirInfo = new DirectoryInfo(fileSaveDir.Substring(0, fileSaveDir.LastIndexOf("\\")));

                if (!dirInfo.Exists) dirInfo.Create();

                string sErr = "获取文件大小失败";
                // sErr keeps its default text unless the probe throws, so a missing Content-Length
                // still yields a non-empty err.
                fileSize = getDownLength(downloadUrl, ref sErr);

                threads = new DownloadThread[threadNum];
                this.Cookiemsg = cookie;
                downGUID = GUID;
                this.listener = listener;
                this.fileName = fileName;
                this.strResType = resType;
                this.strAppendParam = AppendParam;

                // A failed probe returns early, leaving saveFile, cfgFile and block at their
                // defaults.
                if (fileSize <= 0)
                {
                    err = sErr;
                    return;
                }
                // A URL whose last part decodes to an empty name, such as one ending in a slash,
                // is rejected. The exception is caught below, so err stays empty.
                if (Uri.UnescapeDataString(Path.GetFileName(downloadUrl)).Length==0)
                {
                    throw new Exception("获取文件名失败");
                }
                 saveFile = fileSaveDir;

                // The progress file sits next to the target, for example a.zip.cfg for a.zip.
                cfgFile = fileSaveDir + ".cfg";
                // Ceiling division: 10 bytes over 3 segments gives block 4, so the segments cover
                // 4, 4 and 2 bytes.
                block = fileSize % threads.Length == 0 ? fileSize / threads.Length : fileSize / threads.Length + 1;
            }
            catch(Exception x)
            {
                Console.WriteLine( x.Message);
                UpdateModule.InfoLog.write("无法连接下载地址:"+ x.Message, true);
            }
        }

        /// <summary>
        /// Leaves every field at its default; fileSize is then 0, so download2 returns -1 at once.
        /// </summary>
        public FileDownloader()
        {
        }

        /// <summary>
        /// Same setup as the main constructor, taking the URL, save path, thread count, listener
        /// and file name from paramModel. No cookie, GUID, resource type or extra parameter is set.
        /// </summary>
        public FileDownloader(LessonPreparationToolAddIn.MultiThreadDownLoadFile.DownParamModel paramModel, ref string err)
        {
            try
            {
                this.downloadUrl = paramModel.Downurl;
                DirectoryInfo theFolder = new DirectoryInfo(paramModel.Savepath.Substring(0, paramModel.Savepath.LastIndexOf(@"\")));
                if (!theFolder.Exists)
                {
                    theFolder.Create();
                }
                threads = new DownloadThread[paramModel.Threadnum];
                this.listener = paramModel.Listener;
                this.fileName = paramModel.Filename;
                string strInfo = "";
                fileSize = getDownLength(downloadUrl, ref strInfo);
                if (fileSize <= 0)
                {
                    err = strInfo;
                    return;
                }
                if (Uri.UnescapeDataString(Path.GetFileName(downloadUrl)).Length == 0)
                {
                    throw new Exception("下载路径中的文件名不正常。");
                }
                saveFile = paramModel.Savepath;
                cfgFile = paramModel.Savepath + ".cfg";
                block = (fileSize % threads.Length) == 0 ? fileSize / threads.Length : fileSize / threads.Length + 1;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                UpdateModule.InfoLog.write("MultiDownloadthread初始化构造方法异常：" + e.Message, true);
            }
        }

        /// <summary>
        /// Runs the whole download on the calling thread. It returns 0 when its polling loop ends
        /// without an error, which also happens after a stop through LoopFlag or bExitDown. It
        /// returns -1 with err set when the size is unknown, the failure limit is passed or an
        /// exception occurs.
        /// </summary>
        public int download2(IDownloadProgressListener listener,ref string err)
        {

            int iReturn = -1;
            errorcount = 0;
            // Resets the stop flag shared by every downloader in the process.
            LoopFlag = true;

            try
            {
                if (fileSize <= 0) return -1;

                //根据文件大小创建空文件，具体方法：创建一个FileStream实例，然后设置长度：
                using (FileStream fos = new FileStream(saveFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    // Preallocating the full length lets each segment thread seek to its own
                    // offset in a file that already exists.
                    if (fileSize > 0)
                        fos.SetLength(fileSize);
                    fos.Close();
                }

                //先读取配置文件
                if (File.Exists(cfgFile))
                {
                    data.Clear();
                    using (Stream src = new FileStream(cfgFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        using (StreamReader tmp = new StreamReader(src))
                        {
                            // downloadSize starts again from the saved counts, which are copied
                            // to PreSize. This lets the speed calculation leave out bytes from
                            // earlier runs.
                            string[] strTemp = tmp.ReadToEnd().Split(';');
                            downloadSize = 0;

                            foreach (string x in strTemp)
                            {
                                // Every entry must be id:count. A malformed entry makes Parse
                                // throw, and the catch below ends the run with -1.
                                data.Add(int.Parse(x.Split(':')[0]), long.Parse(x.Split(':')[1]));
                                downloadSize += long.Parse(x.Split(':')[1]);
                                UpdateModule.InfoLog.write("读取cfgFile中缓存的downloadSize::" + downloadSize, true);

                            }
                            PreSize = downloadSize;
                            UpdateModule.InfoLog.write("读取cfgFile中缓存的PreSize::" + PreSize, true);
                            tmp.Close();
                        }
                        
                        src.Close();
                    }

                }
                else
                {
                    // Without a progress file, counts start at zero for segment ids 1..n, unless
                    // data already holds one entry per slot.
                    if (data.Count() != threads.Length)
                    {
                        data.Clear();
                        //初始化data
                        for (int x = 0; x < threads.Length; x++)
                        {
                            data.Add(x + 1, 0);
                        }
                    }
                }
                //开始分配线程下载，每个线程负责下载自己的那一部分文件
                long s;
                for (int i = 0; i < threads.Length; i++)
                {
                    // Only the last of two or more segments gets the remainder: with fileSize 10
                    // and block 4, segment 3 gets 10 - 8 = 2.
                    if (threads.Length == (i + 1) && threads.Length >= 2)
                    {
                        //用文件总大小-已经下载了的大小
                        s = fileSize - block * i;//最后一个线程的大小
                    }
                    else
                    {
                        //如果只有一个线程时，不会进这个if
                        s = block;
                    }

                    //data[i + 1]为已经下载的文件的大小,如果不小于线程应该下载的大小，则线程不启动
                    if ((data[i + 1] < (s) && downloadSize < fileSize))
                    {

                         // A thread starts only for a segment whose saved count is below its
                         // length while the overall total is still short.
                         threads[i] = new DownloadThread(this, downloadUrl, saveFile, block,
                            data[i + 1], i + 1, Cookiemsg);
                        // Handing over the trimmed path lets the thread reread its own saved
                        // count.
                        threads[i].cfgFile = this.cfgFile.Trim();
                        threads[i].thread_block = s;
                         threads[i].ThreadRun(); UpdateModule.InfoLog.write("开始下载,GUID:"+ downGUID + ",URL:"+downloadUrl, true);
                    }
                    else
                    {
                        threads[i] = null;
                    }
                }
                bool notFinish = true;//下载未完成

                string lastProgress = "";

                while (notFinish)
                {

                    string str = "";

                    // Reset on each pass and set again by any running slot. The loop ends once no
                    // slot is active or a stop has been requested.
                    notFinish = false;

                    for (int i = 0; i < threads.Length; i++)
                    {

                        if (threads[i] != null && !threads[i].isFinish() && LoopFlag && !bExitDown)
                        {
                            notFinish = true;

                            // 如果发现下载失败,启动线程重新下载
                            if (threads[i].getDownLength() == -1)
                            {
                                errorcount++;
                                // With 3 segments, the 19th failed attempt ends the run with -1.
                                if (errorcount > threads.Length * 6)
                                {
                                    err = "文件下载失败";
                                    return -1;
                                }

                                 // The segment goes on from the count the failed attempt kept (not from
                                 // cfgFile, which may hold an older count), with the cookie.
                                 threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, threads[i].downLength, i + 1, Cookiemsg);
                                  // The new instance starts without a segment length, so
                                  // thread_block is set again with the same rule used at the first
                                  // start.
                                  threads[i].thread_block = (threads.Length == (i + 1) && threads.Length >= 2) ? fileSize - block * i : block;
                                  threads[i].ThreadRun();



                            }
                        }

                        // Each pass rebuilds the progress line from every slot. A null slot is
                        // saved as its full segment length, which means complete.
                        if (threads[i] != null)
                        {
                            str += threads[i].threadId + ":" + threads[i].downLength + ";";
                        }
                        else
                        {
                            //为了线程未完成或出问题时续传                             
                           str += (i+1) + ":" + ((threads.Length == (i + 1) && threads.Length >= 2) ? fileSize - block * i : block) + ";";
                        }

                       
                    }
                        // Kept so the last snapshot can be written again after a stop ends the
                        // loop.
                        lastProgress = str;


                    //更新cfg文件
                    if (!str.Equals(""))
                    {
                        // Drops the trailing semicolon so the file splits into id:count entries
                        // only.
                        str = str.Substring(0, str.Length - 1);
                        // th_id 1 makes CFGWrite stage the text in cfgFile+"1", the same name
                        // DeleteFiles removes.
                        CFGWrite(this.cfgFile, str, 1);
                        // Marks that progress has been saved at least once; from then on,
                        // CheckStart reports the task as started.
                        _bStart = true;

                    }


                    // Percentage truncated to two decimals: 512 of 1000 bytes gives
                    // truncate(5120)/100 = 51.2, and the listener receives 51 after the cast to
                    // long.
                    double d = Math.Truncate(downloadSize * 1.0d / fileSize * 1.0d * 10000.0d) / 100.0d;

                    //删除cfg文件
                    try
                    {
                        // Only an exact match with fileSize counts as complete. The progress files
                        // are then removed and 100 is reported before the loop is left.
                        if (downloadSize == fileSize)
                        {
                            d = 100;                       
                            DeleteFiles();
                            if (listener != null)
                            {
                                listener.OnDownloadSize2((long)d, saveFile, this.fileName, strResType,strAppendParam);
                            }
                            
                            break;
                        }
                        else
                        {
                            if (listener != null)
                            {
                                listener.OnDownloadSize2((long)d, saveFile, this.fileName,strResType, strAppendParam);
                            }
                            
                        }




                    }catch(Exception ex)
                    {
                        UpdateModule.InfoLog.write("删除cfg文件出错:"+ ex.Message, true);
                    }

                }//while notFinish end


                // After a stop, the last snapshot is written once more so that a later run resumes
                // from it.
                if ((!LoopFlag || bExitDown) && !lastProgress.Equals(""))
                {
                    lastProgress = lastProgress.Substring(0, lastProgress.Length - 1);
                    CFGWrite(this.cfgFile, lastProgress, 1);
                    _bStart = true;
                }

                iReturn = 0;
                
            }
            catch (Exception e)
            {
                iReturn = -1;
                err = e.Message;
                UpdateModule.InfoLog.write("下载文件失败:" + e.Message + "执行的步骤：" + e.TargetSite, true);
            }

            return iReturn;
        }

        /// <summary>
        /// 开始下载文件
        /// </summary>
        /// <param name="listener">
        /// 下载监听,如果不需要监听传null
        /// </param>
        /// <returns>是否下载完成</returns>
        public bool download( IDownloadProgressListener listener)
        {
            /**
       * 多线程下载
       */
            bool flag = false;

            // Older variant: counts from the progress file are added to downloadSize without
            // resetting it, and every segment is sized block. The listener receives raw byte
            // totals, and the progress file is left in place when done. Any exception is swallowed
            // and false is returned.
            try
            {

                //根据文件大小创建空文件
                using (FileStream fos = new FileStream(saveFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    if (fileSize > 0)
                        fos.SetLength(fileSize);
                    fos.Close();
                }

                //先读取配置文件
                if (File.Exists(cfgFile))
                {
                    //当初始化data对象时，如果文件部分代码被破坏，或根本没有被下载，data里的内容就会与threads不一致
                    data.Clear();

                    using (System.IO.Stream src = new System.IO.FileStream(cfgFile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                    {
                        using (StreamReader tmp = new StreamReader(src))
                        {
                            string[] strTemp = tmp.ReadToEnd().Split(';');

                            foreach (string x in strTemp)
                            {
                                data.Add(int.Parse(x.Split(':')[0]), long.Parse(x.Split(':')[1]));
                                downloadSize += long.Parse(x.Split(':')[1]);
                            }

                            tmp.Close();
                        }

                        src.Close();
                    }

                }
                else
                {

                    if (data.Count() != threads.Length)
                    {
                        data.Clear();
                        //初始化data
                        for (int x = 0; x < threads.Length; x++)
                        {
                            data.Add(x + 1, 0);
                        }
                    }
                }




                //开始分配线程下载，每个线程负责下载自己的那一部分文件                
                for (int i = 0; i < threads.Length; i++)
                {
                    //data[i + 1]为已经下载的文件的大小,如果不小于线程应该下载的大小，则线程不启动
                    if (data[i + 1] < block && downloadSize < fileSize)
                    {
                        threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[i + 1], i + 1);
                        threads[i].cfgFile = cfgFile.Trim();
                        threads[i].ThreadRun();
                    }
                    else
                    {
                        threads[i] = null;
                    }
                }
                bool notFinish = true;//下载未完成

                while (notFinish)
                {
                    // A 10 ms pause between passes keeps the polling loop from spinning.
                    Thread.Sleep(10);

                    notFinish = false;

                    string str = "";
                    for (int i = 0; i < threads.Length; i++)
                    {
                        if (threads[i] != null && !threads[i].isFinish())
                        {
                            notFinish = true;

                            // 如果发现下载失败,启动线程重新下载
                            if (threads[i].getDownLength() == -1)
                            {
                                errorcount++;
                                if (errorcount > threads.Length * 6)
                                {

                                    flag = false;
                                    return flag;
                                }

                                // Unlike in download2, the retry resumes from the count loaded at
                                // the start, not from the failed attempt's downLength.
                                threads[i] = new DownloadThread(this, downloadUrl, saveFile, block,data[i + 1], i + 1);

                                threads[i].cfgFile = cfgFile.Trim();
                                threads[i].ThreadRun();



                            }
                        }

                        if (threads[i] != null)
                        {
                            str += threads[i].threadId + ":" + threads[i].downLength + ";";
                        }
                        else
                        {
                            //为了线程未完成或出问题时续传                             
                            str += (i+1) + ":" + block + ";";
                        }
                    }

                    //更新cfg文件
                    if (!str.Equals(""))
                    {
                        str = str.Substring(0, str.Length - 1);
                        CFGWrite(cfgFile, str, 1);
                    }


                    //保存下载进度
                    if (listener != null)
                    {
                        // Reports the cumulative byte count, not a percentage.
                        listener.OnDownloadSize(downloadSize);
                    }
                }

                // True means only that the polling loop ended.
                flag = true;
            }
            catch (Exception e) { }
            return flag;
        }

        

        /// <summary>
        /// 检查任务是否开始
        /// </summary>
        /// <returns></returns>
        public bool CheckStart()
        {
            UpdateModule.InfoLog.write("检查是否已经开始_bStart  " + _bStart.ToString() + "  downurl " + this.downloadUrl + "GUID::" + downGUID, true);


            // _bStart is set the first time download2 writes the progress file. The first positive
            // check also fixes startTime, which the speed calculation in LorreLix measures from.
            if (_bStart)
            {
                if (startTime==DateTime.MinValue)
                {
                    startTime = DateTime.Now;
                }
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// 删除cfg文件
        /// </summary>
        public void DeleteFiles()
        {
            try
            {
                // File.Delete does not throw for a file that is already gone, so a second call
                // after completion still succeeds.
                File.Delete(cfgFile);
                // Removes the staging file that CFGWrite creates with th_id 1.
                File.Delete(cfgFile + "1");
            }catch(Exception e)
            {
                UpdateModule.InfoLog.write("删除文件出错：：" + e.Message, true);
            }
            
        }

        /// <summary>
        /// Sent as the Cookie header by every segment request started by download2.
        /// </summary>
        public string Cookiemsg;
        /// <summary>
        /// Key that LorreLix.GetDownInfo uses, ignoring case, to find this task.
        /// </summary>
        public string downGUID;
        /// <summary>
        /// Start of speed measurement, set by CheckStart.
        /// </summary>
        public DateTime startTime;

        public long PreSize;//上次进度

        public bool _bStart;
    }


}
