/*
 * Downloads one remote file in parallel blocks and keeps a small checkpoint file so an interrupted
 * transfer can resume. A constructor first sends a HEAD request to learn the length, creates the
 * target folder and sizes one block per thread. download2 (or the simpler download) then
 * preallocates the target file and reads or creates the per-thread progress map. It starts a
 * DownloadThread for each unfinished block and polls them, restarting failed ones up to a limit.
 * On each pass it rewrites the "id:bytes;id:bytes" checkpoint and reports progress to the listener
 * until the byte total equals the file size or bExitDown is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RalvaRia.ObteRix;
using System.Net;

namespace LorreLix.MutThreadDownLoadFile
{
  public  class FileDownloader
    {
        /// <summary>
        /// Number of thread restarts during one download pass; once it exceeds six times the thread
        /// count the download is abandoned.
        /// </summary>
        int errorcount = 0;
        /// <summary>
        /// Running byte total, raised by append and seeded from the checkpoint file when resuming.
        /// </summary>
        public long downloadSize = 0;
      private long fileSize;
        public DownloadThread[] threads;
        public string saveFile;
        /// <summary>
        /// Keys are 1-based thread ids and values are bytes already fetched by that thread; the
        /// start loops look up ids 1..threadCount, so a missing id throws and ends the download
        /// through the outer catch.
        /// </summary>
        public Dictionary<int, long> data = new Dictionary<int, long>();
        /// <summary>
        /// Bytes per thread, rounded up so the blocks together cover the whole file.
        /// </summary>
        private long block;

        public string downloadUrl;
        public string Cookiemsg;
        public string downGUID;
        /// <summary>
        /// Left at MinValue until CheckStart first sees the download running.
        /// </summary>
        public DateTime startTime = DateTime.MinValue;
        public IDownloadProgressListener listener;
        public string fileName = "";
        private string strResType;
        /// <summary>
        /// When set, the download2 polling loop stops treating unfinished threads as pending, so
        /// the loop ends and the latest checkpoint is saved.
        /// </summary>
        public bool bExitDown=false;
        public string strAppendParam = "";
        /// <summary>
        /// Bytes already on disk when download2 resumed from a checkpoint file.
        /// </summary>
        public long PreSize = 0;
        /// <summary>
        /// Static, so clearing it affects every downloader in the process, not just one instance.
        /// </summary>
        public static bool LoopFlag = true;
        public static readonly string DefaultUserAgent;
        /// <summary>
        /// Serialises checkpoint writes so two callers never write the temp file or copy it at the
        /// same time.
        /// </summary>
        object _oLock = new object();

        #region   自定义属性

        /// <summary>
        /// Becomes true after the first checkpoint write in download2; CheckStart reports it.
        /// </summary>
        public bool _bStart = false;
        /// <summary>
        /// Set by the constructors to the save path plus ".cfg"; it stays null if construction
        /// returned early.
        /// </summary>
        public string cfgFile
        {
            get { return cfgFilePath; }
            set { cfgFilePath = value; }
        }
        private string cfgFilePath;
        #endregion


        /// <summary>
        /// 获取线程数
        /// </summary>
        public int getThreadSize()
        {
            // Throws if threads was never created, which happens when the constructor failed
            // before allocating it.
            return threads.Length;
        }
        
        /// <summary>
        /// 获取文件大小
        /// </summary>
        public long getFileSize()
        {
            // Zero or negative when the HEAD request failed or the server sent no length.
            return fileSize;
        }
       
        
        /**
          * 累计已经下载好的文件大小
         */ 
        public void append(long size)
        {
            // Threads report their chunks concurrently, so the addition is done under a lock on
            // this instance.
            lock (this)
            {
                downloadSize += size;
            }
        }


        /// <summary>
        /// 停止一个线程
        /// </summary>
        public static void StopThread()
        {
            // Only clears the shared flag; it does not touch any running thread.
            LoopFlag = false;
        }
        /// <summary>
        /// 配置文件写
        /// </summary>
        public void CFGWrite(string path, string str,int th_id)
        {
            // Any I/O error is swallowed, so a failed write leaves the previous checkpoint in
            // place.
            try
            {
              
                    lock (_oLock)
                    {
                        // Writes to a sibling file named path plus th_id (e.g. "a.zip.cfg1"),
                        // truncating it, and then copies that file over the real checkpoint.
                        using (FileStream fs = new FileStream(path + th_id, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                        {
                            using (StreamWriter sw = new StreamWriter(fs))
                            {
                                sw.Write(str);//在文件中写入str  
                                sw.Flush();//清理缓存区  
                                sw.Close();//关闭流  
                            }
                            fs.Close();
                        }
                        // Overwrites the checkpoint in one copy, so a reader sees a fully written
                        // file rather than a half-written one.
                        File.Copy(path + th_id, path, true);
                    }
              


            }
            catch (Exception) { }
        }

        /// <summary>
        /// 更新指定线程最后下载的位置
        /// </summary>
        /// <param name="threadId">线程id</param>
        /// <param name="pos">最后下载的位置</param>
        public void update(int threadId, long pos)
        {
            // A zero position is ignored, so a thread's recorded progress is never reset to zero
            // through this call.
            if (pos == 0) return;
   
            // Adds the thread's entry the first time and replaces it afterwards, so each thread id
            // keeps one latest position.
            if (data.ContainsKey(threadId))
            {

                data[threadId] = pos;
               
            }
            else
            {
                data.Add(threadId, pos);
            }

        }
        //验证证书
        public static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors) {
            // Accepts a server certificate only when the chain had no policy errors.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
        /// <summary>
        /// 获取下载点的长度
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public long getDownLength(string url,ref string errorMes)
        {
            // Process-wide settings: the connection limit and the certificate callback apply to
            // every later request, not just this one.
            System.Net.ServicePointManager.DefaultConnectionLimit = 512;
            GC.Collect();
            HttpWebRequest request = null;
            WebResponse response = null;
            try
            {
                request = (System.Net.HttpWebRequest)HttpWebRequest.Create(url);
                if (url.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase)) {
                  //https
                  System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                  request.ProtocolVersion = HttpVersion.Version10;
                }
                request.Proxy = null;
                // HEAD returns headers only, so the length is known without transferring the body.
                request.Method = "HEAD";
                request.UserAgent = DefaultUserAgent;
                response = request.GetResponse();
                // ContentLength is -1 when the server sends no length header; callers treat that
                // like a failure because they check for fileSize <= 0.
                return response.ContentLength;
            }
            catch (Exception e)
            {
                // Any failure (DNS, HTTP error status, timeout) yields 0 and hands the message
                // back through errorMes.
                errorMes = e.Message;
                InfoLog.write("获取url资源异常：" + e.Message + "\r\nurl:" + url,true);
                return 0;
            }
            finally {
                // Both are released in finally, so the connection is freed on success and on
                // failure.
                if(request!=null)
                  request.Abort();
              if(response!=null)
                response.Close();
            }
        }

        public FileDownloader()
        {
        }

        /// <summary>
        /// 构建文件下载器
        /// </summary>
        /// <param name="downloadUrl">下载路径</param>
        /// <param name="fileSaveDir">文件保存目录</param>
        /// <param name="threadNum">下载线程数</param>
        /// <param name="cookie">cookie信息</param>
        /// <param name="GUID">标识</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="listener">监听信息</param>
        public FileDownloader(string downloadUrl, string fileSaveDir, int threadNum,string cookie,
          string GUID,DateTime startTime,IDownloadProgressListener listener,string fileName,string resType,ref string err,string AppendParam="")
        {
          try
          {
            // fileSaveDir is a full file path; the folder is the text before its last backslash. A
            // path with no backslash makes Substring throw, and the catch below logs it.
            this.downloadUrl = downloadUrl;
            //处理fileSaveDir路径不存在的情况
            DirectoryInfo theFolder = new DirectoryInfo(fileSaveDir.Substring(0, fileSaveDir.LastIndexOf(@"\"))); ;
            if (!theFolder.Exists) {
              theFolder.Create();
            }
            // Receives the request error message so it can be returned through err when the length
            // is unusable.
            string strInfo = "";
            //初始化文件长度
            fileSize = getDownLength(downloadUrl, ref strInfo);
            //初始化线程
            threads = new DownloadThread[threadNum];

            Cookiemsg = cookie;
            downGUID = GUID;
            this.listener = listener;
            this.fileName = fileName;
            strResType = resType;
            strAppendParam = AppendParam;
            //1、判断文件长度不正确
            if (fileSize <= 0) {
              //不正常，写日志记录
              err = strInfo;
              // Returns with saveFile, cfgFile and block unset; download2 detects this case
              // through fileSize and returns -1.
              return;
            }
            //2、判断下载路径中的文件名不正常
            if (Uri.UnescapeDataString(System.IO.Path.GetFileName(downloadUrl)).Length == 0) {
              // A URL ending in "/" gives an empty name here; the exception is caught and logged
              // below, leaving the object partly initialised.
              throw new Exception("下载路径中的文件名不正常。");
            }

            // The same path is both the download target and the base name of the checkpoint file.
            saveFile = fileSaveDir;
            cfgFile = fileSaveDir + ".cfg";
            //初始化每条线程需要下载的文件块大小
            block = (fileSize % threads.Length) == 0 ? fileSize / threads.Length : fileSize / threads.Length + 1;
          }
          catch (Exception e)
          {
            // Construction failures only reach the console and log; err is not set here.
            Console.WriteLine(e.Message);
            InfoLog.write("MultiDownloadthread初始化构造方法异常：" + e.Message,true);
          }
        }

        /// <summary>
        /// Returns 0 when the polling loop ends (finished or stopped) and -1 on invalid size, too
        /// many restarts or any exception, with err describing the last two.
        /// </summary>
        public int download2(IDownloadProgressListener listener,ref string err)
    {
     
      int CodeResult = -1;

            // The restart counter is reset per call, so each attempt gets a fresh allowance.
            errorcount = 0;
      //开启线程下载
      try
      {
                // Guards against an object whose constructor could not read a length.
                if (fileSize <= 0)
                {
          return -1;//写日志
                }

        //建立文件
        using (FileStream fs = new FileStream(saveFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
        {
          //设置文件长度
          if (fileSize > 0) fs.SetLength(fileSize);
          // Preallocating the full length lets every thread write its block at its own offset;
          // OpenOrCreate keeps existing bytes when resuming.
          fs.Close();
        }
        //计算每条线程需要下载的数据长度
        if (File.Exists(cfgFile))
        {
          // When resuming, the checkpoint fully replaces the map. Its byte counts are added to
          // downloadSize, which keeps any earlier value.
          data.Clear();
          using (System.IO.Stream inStream = new FileStream(cfgFile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
          {

            using (StreamReader sr = new StreamReader(inStream))
            {
              // Expects "id:bytes" pairs separated by ';' with no trailing separator. An empty or
              // malformed entry makes Parse throw and the whole call returns -1, and a repeated id
              // makes Add throw.
              string[] arr = sr.ReadToEnd().Split(';');

              foreach (string s in arr)
              {
                data.Add(int.Parse(s.Split(':')[0]),
                    long.Parse(s.Split(':')[1]));

                // Example: a checkpoint "1:400;2:150" adds 550 bytes and records 1→400 and 2→150.
                downloadSize += long.Parse(s.Split(':')[1]);
                InfoLog.write("统计已下载数据：" + downloadSize, true);
              }
              // Marks how much of the total was already present before this run.
              PreSize = downloadSize;
              InfoLog.write("断点文件已下载数据：" + PreSize, true);
              sr.Close();
            }
            inStream.Close();
          }
        }
        else
        {


          // Without a checkpoint, every thread starts from zero with ids 1..threadCount.
          if (data.Count() != threads.Length)
          {
                        //断点文件arr可能不存在
                        //指定线程从不同位置开始读，每个线程读一部分，这里为记录每个的起始位置
                        data.Clear();
                        for (int i = 0; i < threads.Length; i++)
                        {
                            data.Add(i + 1,0);

                        }

                     
                    }

                }
                // Each thread's own share: the last of two or more threads gets the remainder.
                // With 10 bytes and block 4 over 3 threads, threads 1 and 2 get 4 and thread 3
                // gets 10 - 8 = 2. A single thread gets block, which equals fileSize.
                long tempblock = 0;
        //开启线程下载数据
        for (int i = 0; i < threads.Length; i++)
        {
          if ((threads.Length == (i + 1)) && threads.Length>=2)//最后一个线程，锁需要下载的剩余数据长度
            tempblock = fileSize - (block * i);
          else
            tempblock = block;
          
          // A thread starts only when its saved length is below its own block and the file is not
          // yet complete; otherwise its slot stays null and is later recorded as its full block.
          if (data[i + 1] < tempblock && downloadSize < fileSize) {
                        // The thread is built with the uniform block and its saved offset, then
                        // started before thread_block is narrowed to its actual share.
                        threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[(i + 1)], (i + 1), Cookiemsg);
                        threads[i].cfgFile = cfgFile.Trim();
                        threads[i].ThreadRun();
                        InfoLog.write("开启分块下载："+downGUID + "  线程：" +  downloadUrl, true);
                        threads[i].thread_block = tempblock;//更改线程下载的块大小  2017.01.12
                    }
          else {
            threads[i] = null;
          }
        }
        // downSize and tempCfgData are kept outside the loop because the final checkpoint after
        // stopping reuses the last tempCfgData.
        bool flag = true;
                long downSize = 0;
                string tempCfgData = "";
        // There is no sleep between passes, so this loop polls continuously until it breaks or no
        // thread is pending.
        while (flag)   //当次按threads.Length块下载完成  重复循环
        {
          string msg = "";
                    flag = false;

          //隔0.5秒后得到下载结果
                    for (int i = 0; i < threads.Length; i++)
                    {
                        // A thread counts as pending only while it exists, is unfinished and the
                        // download has not been told to exit.
                        if ((threads[i] != null) && (!(threads[i].isFinish())) && !bExitDown)
                        {
                            flag = true;
                            // Any thread that reports a caught error is replaced, resuming from
                            // the position held in data for its id.
                            if (threads[i].CatchFlag)//线程下载异常，重新开启线程
                            {
                                errorcount++;
                                // Example: with 4 threads the 25th restart ends the download,
                                // after waiting one second and aborting every live thread.
                                if (errorcount > threads.Length*6)
                                {
                                    // Abort can fail on a thread in a locked state; the catch just
                                    // waits three seconds before returning -1.
                                    System.Threading.Thread.Sleep(1000);
                                    try
                                    {
                                        for (int j = 0; j < threads.Length; j++)
                                        {
                                            if (threads[j] != null && threads[j].td.IsAlive)
                                            {
                                                threads[j].td.Abort();
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {      //可能会有锁定错误
                                        System.Threading.Thread.Sleep(3000);
                                    }
                                    // Tells the caller that too many reconnects caused the stop.
                                    err = "下载线程：重新开启连接数超限，终止该次下载";
                                    return -1;
                                }
                                if ((threads.Length == (i + 1)) && threads.Length >= 2)//最后一个线程，锁需要下载的剩余数据长度
                                    tempblock = fileSize - (block * i);
                                else
                                    tempblock = block;

                                // The replacement reads its saved length from the checkpoint
                                // before starting and keeps the same id and block share as the
                                // failed thread.
                                threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[(i + 1)], (i + 1), Cookiemsg);
                                threads[i].cfgFile = cfgFile.Trim();
                                threads[i].SetDownLengthFromCFGFile();
                                threads[i].thread_block = tempblock;//更改线程下载的块大小 2017.01.12
                                threads[i].ThreadRun();
                            }
                        }

                        // A null slot was never started because its block was already complete, so
                        // its full share is written as done.
                        if (threads[i] != null)
                            msg += threads[i].threadId + ":" + threads[i].downLength + ";";
                        else
                            msg += (i + 1) + ":" + (((threads.Length == (i + 1)) && threads.Length >= 2) ? fileSize - (block * i) : block) + ";";
                      
                    }

                    // Saved with its trailing ';' still present; the exit path after the loop
                    // strips it.
                    tempCfgData = msg;
          if (!msg.Equals(""))
          {
            // Drops the final ';' so the checkpoint parses without an empty entry on resume.
            msg = msg.Substring(0, msg.Length - 1);
            // th_id 1 means the temp copy is the checkpoint name plus "1".
            CFGWrite(cfgFile, msg,1);
            _bStart = true;
          }
          // Recomputes progress from each thread's downLength rather than from downloadSize,
          // counting null slots as complete. The percentage keeps two truncated decimals: 1234 of
          // 5000 bytes gives Truncate(2468) / 100 = 24.68.
          downSize = 0;
          // Errors while summing are ignored, so that pass reports whatever partial sum was
          // reached.
          try
          {
            for (int i = 0; i < threads.Length; i++)
            {
              if (threads[i] != null)
                downSize += threads[i].downLength;
              else
                downSize += ((threads.Length == (i + 1)) && threads.Length >= 2) ? fileSize - (block * i) : block;

            }
          }
          catch
          {
            //bug：隔一段时间出现Collection was modified; enumeration operation may not execute.
          }
          //通知目前已经下载完成的数据长度

          double sss = (Math.Truncate(((downSize * 1.0) / fileSize * 1.0 * 10000.0)))/100.0;
          try
          {
            // Only an exact byte match counts as complete: the checkpoint files are removed, 100
            // is reported and the loop exits.
            if (downSize == fileSize)
            {
              sss = 100;
              DeleteFiles();

              if (listener != null)
                listener.OnDownloadSize2(sss,saveFile,fileName, strResType,downGUID);


              break;
            }
            else
            {
              if (listener != null)
                listener.OnDownloadSize2(sss, saveFile, fileName, strResType, downGUID);
            }
          }
          catch (Exception error)
          {
            InfoLog.write("下载出现问题:"+error.Message, true);
          }
        }

                // After a requested stop, the last pass's checkpoint is written again so a later
                // call can resume from it.
                if(bExitDown&&!tempCfgData.Equals(""))
                {
                    tempCfgData = tempCfgData.Substring(0, tempCfgData.Length - 1);
                    CFGWrite(cfgFile, tempCfgData, 1);
                    _bStart = true;
                }
        // Reached both on full completion and when the loop ended because no thread was pending.
        CodeResult = 0;

      }
      catch (Exception error)
      {
                // Parse errors, missing map ids and file errors all end up here.
                CodeResult = -1;
                err =error.Message;
                InfoLog.write("Fileloader方法报错:"+error.Message+"错误点:"+error.TargetSite, true);
      }
       
      return CodeResult;
        }

        /// <summary>
        /// Builds a downloader from a parameter model. It sets no cookie, GUID, resource type or
        /// extra parameter, so those fields keep their defaults.
        /// </summary>
        public FileDownloader(DownParamModel paramModel,ref string err)
        {
            try
            {
                this.downloadUrl = paramModel.Downurl;
                //处理fileSaveDir路径不存在的情况
                DirectoryInfo theFolder = new DirectoryInfo(paramModel.Savepath.Substring(0, paramModel.Savepath.LastIndexOf(@"\"))); ;
                if (!theFolder.Exists)
                {
                    theFolder.Create();
                }
                // Unlike the other constructor, the thread array is created before the length
                // check, so a later thread count of zero still fails at the block division.
                threads = new DownloadThread[paramModel.Threadnum];
                this.listener = paramModel.Listener;
                this.fileName = paramModel.Filename;
                string strInfo = "";
                //初始化文件长度
                fileSize = getDownLength(downloadUrl, ref strInfo);
                //1、判断文件长度不正确
                if (fileSize <= 0)
                {
                    //不正常，写日志记录
                    err = strInfo;
                    // Returns early with saveFile, cfgFile and block unset, as in the other
                    // constructor.
                    return;
                }
                //2、判断下载路径中的文件名不正常
                if (Uri.UnescapeDataString(System.IO.Path.GetFileName(downloadUrl)).Length == 0)
                {
                    throw new Exception("下载路径中的文件名不正常。");
                }
                // The checkpoint lives beside the target file with ".cfg" appended.
                saveFile = paramModel.Savepath;
                cfgFile = paramModel.Savepath + ".cfg";
                //初始化每条线程需要下载的文件块大小
                block = (fileSize % threads.Length) == 0 ? fileSize / threads.Length : fileSize / threads.Length + 1;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                InfoLog.write("MultiDownloadthread初始化构造方法异常：" + e.Message, true);
            }

        }

        /// <summary>
        /// Returns true once every started thread has finished and false on too many failed
        /// attempts or any exception. It does not check fileSize first.
        /// </summary>
        public bool download(IDownloadProgressListener listener)
        {
            // Unlike download2, this path never deletes the checkpoint on completion.
            bool CodeResult = false;
            try
            {
                //建立文件
                using (FileStream fs = new FileStream(saveFile,System.IO.FileMode.OpenOrCreate,System.IO.FileAccess.ReadWrite,System.IO.FileShare.ReadWrite))
                {
                    //设置文件长度
                    if (fileSize > 0) fs.SetLength(fileSize);
                    // The file is opened only to set its length; threads reopen it themselves.
                    fs.Close();
                }
                //计算每条线程需要下载的数据长度
                if (File.Exists(cfgFile))
                {
                    data.Clear();
                    using (System.IO.Stream inStream = new FileStream(cfgFile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                    {

                        using (StreamReader sr = new StreamReader(inStream))
                        {
                            // Same "id:bytes" format as download2, but PreSize is not recorded
                            // here.
                            string[] arr = sr.ReadToEnd().Split(';');

                            foreach (string s in arr)
                            {
                                data.Add(int.Parse(s.Split(':')[0]),
                                    long.Parse(s.Split(':')[1]));

                                // The resumed bytes seed downloadSize, which the listener receives
                                // as an absolute count.
                                downloadSize += long.Parse(s.Split(':')[1]);
                            }
                            sr.Close();
                        }
                        inStream.Close();
                    }
                }
                else
                {
                    // Fresh start: ids 1..threadCount, each at offset zero.
                    if (data.Count() != threads.Length)
                    {
                        //断点文件arr可能不存在
                        //指定线程从不同位置开始读，每个线程读一部分，这里为记录每个的起始位置
                        data.Clear();
                        for (int i = 0; i < threads.Length; i++)
                        {
                            data.Add(i + 1, 0);

                        }


                    }

                }



                //开启线程下载数据
                for (int i = 0; i < threads.Length; i++)
                {
                    
                    // Compares against the uniform block for every thread, including the last,
                    // whose real share may be smaller.
                    if (data[i + 1] < block && downloadSize < fileSize)
                    {
                        // The empty string is passed in place of a cookie.
                        threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[(i + 1)], (i + 1),"");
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
                    // A 10 ms pause keeps this loop from spinning at full speed.
                    System.Threading.Thread.Sleep(10);
                    flag = false;
                    //隔0.5秒后得到下载结果
                    string msg = "";
                    for (int i = 0; i < threads.Length; i++)
                    {
                        if ((threads[i] != null) && (!(threads[i].isFinish())))
                        {
                            flag = true;
                            // A length of -1 is treated as a failed thread and triggers a restart
                            // from the saved position.
                            if (threads[i].getDownLength() == -1)
                            {
                                errorcount++;
                                // Returns false immediately; threads still running are not aborted
                                // here.
                                if (errorcount > threads.Length*6)
                                {
                                    return false;
                                }
                             
                                    // The replacement is not given the checkpoint length or a
                                    // per-thread block size before it starts.
                                    threads[i] = new DownloadThread(this, downloadUrl, saveFile, block, data[(i + 1)], (i + 1),"");
                                    threads[i].cfgFile = cfgFile.Trim();
                                    threads[i].ThreadRun();
                              
                            }
                        }

                  
                        // Null slots are recorded as one full block each.
                        if (threads[i] != null)
                            msg += threads[i].threadId + ":" + threads[i].downLength + ";";
                        else
                            msg += (i + 1) + ":" + block + ";";

                    }


                    // th_id 1 again: the checkpoint goes through the "name plus 1" temp file.
                    if (!msg.Equals(""))
                    {
                        msg = msg.Substring(0, msg.Length - 1);
                        CFGWrite(cfgFile, msg, 1);
                    }
                    //通知目前已经下载完成的数据长度

                    if (listener != null)
                        listener.OnDownloadSize(downloadSize);
                }
                // Reached once no started thread remains unfinished.
                CodeResult = true;
            }
            catch (Exception)
            {
            }
            return CodeResult;

        }
        /// <summary>
        /// 检查是否开启下载线程
        /// </summary>
        /// <returns></returns>
        public bool CheckStart() {
            // Logs every call, including the flag, URL and GUID.
            InfoLog.write("启动标识：" + _bStart + "," + downloadUrl + "," + downGUID, true);
          if (_bStart) {
                // Only the first successful check records the time, so startTime keeps the moment
                // the download was first seen running.
                if (startTime == DateTime.MinValue)
                {
                    startTime = DateTime.Now;
                }  
            return true;
          }else
            return false;

        }

    /// <summary>
    /// 删除配置文件
    /// </summary>
    public void DeleteFiles()
    {
      // File.Delete does nothing for a missing file, so this only logs real failures such as
      // access errors.
      try
      {
        // The ".tmp" name is deleted along with the checkpoint itself.
        File.Delete(cfgFile);//将断点文件删掉
        File.Delete(cfgFile + ".tmp");//备份文件
      }
      catch (Exception es)
      {
        InfoLog.write("删除断点文件出错："+es.Message, true);
      }
    }
    }
}
