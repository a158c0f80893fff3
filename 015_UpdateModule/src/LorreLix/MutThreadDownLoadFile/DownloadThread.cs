/*
 * Downloads one contiguous byte range of a remote file into a preallocated local file, on its own
 * background thread. The owning FileDownloader builds one instance per segment, sets cfgFile and
 * thread_block, then calls ThreadRun. Segment n covers bytes block*(n-1) through block*n-1,
 * clipped to the end of the file. Each chunk read is added both to the owner's shared total,
 * through append, and to downLength here. The owner polls isFinish and getDownLength, and a -1
 * from getDownLength makes it build a fresh instance to retry the segment.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace LorreLix.MutThreadDownLoadFile
{
    /// <summary>
    /// 下载线程类，每个线程只下载文件的一部分
    /// </summary>
    public class DownloadThread
    {
        /// <summary>
        /// 下载文件保存路径
        /// </summary>
        private string saveFilePath;
        /// <summary>
        /// 下载路径
        /// </summary>
        private string downUrl;
        /// <summary>
        /// Nominal size shared by all segments. It is used with threadId to find where this segment
        /// starts, while thread_block holds this segment's real length.
        /// </summary>
        public long block;//: 每个线程读取的数量
        public bool CatchFlag
        {
            get { return catchFlag; }
            set { catchFlag = value; }
        }

        /// <summary>
        /// Counted from the start of this segment and includes bytes resumed from cfgFile. A failed
        /// attempt keeps it; getDownLength then answers -1, which FileDownloader treats as a request
        /// to restart the segment from this count.
        /// </summary>
        public long downLength;//：已经下载了的数量                             

        /// <summary>
        /// Set by a read that ends short or by any exception. It is never cleared, so a retry needs
        /// a new instance.
        /// </summary>
        private bool failed;

        /// <summary>
        /// Path of the progress file written by the owner, holding entries of the form id:count
        /// separated by semicolons.
        /// </summary>
        public string cfgFile { get; set; }//：上次的进度

        /// <summary>
        /// 是否已经下载完
        /// </summary>
        private bool finish;

        /// <summary>
        /// 进行实际读文件写文件工作的类
        /// </summary>
        private FileDownloader downloader;
        private bool catchFlag;
        private string Cookiemsg;

        public long s_position;
        public long e_position;

        /// <summary>
        /// Background thread created by ThreadRun. It is null until then, which StopThead checks.
        /// </summary>
        public Thread thread;
        /// <summary>
        /// Real length of this segment, smaller than block only for the last segment. A completed
        /// read must bring downLength to exactly this value.
        /// </summary>
        public long thread_block;
        private object obj = new object();
        //线程终止标志位
        public volatile bool _bFlag = true;
        public static readonly string DefaultUserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
        private object _oLock=new object();
        //互斥对象
        private Mutex mtx = new Mutex();
        /// <summary>
        /// One-based segment number; threadId 1 starts at byte 0.
        /// </summary>
        public int threadId = -1;//线程编号

        /// <summary>
        /// 构建下载线程类
        /// </summary>
        /// <param name="downloader"></param>
        /// <param name="downUrl">下载路径</param>
        /// <param name="saveFile">保存的文件</param>
        /// <param name="block">每个线程需要下载的块大小</param>
        /// <param name="downLength">已经下载的数据长度</param>
        /// <param name="threadId">线程id</param>
        public DownloadThread(FileDownloader downloader, string downUrl, string saveFile, long block, long downLength, int threadId,string cookie="")
        {



            this.downUrl = downUrl;
            this.saveFilePath = saveFile;

            this.block = block;
            this.downloader = downloader;

            this.threadId = threadId;
            this.downLength = downLength;
            this.Cookiemsg = cookie;
        }

        /// <summary>
        /// Accepts a server certificate only when the TLS handshake reported no policy errors.
        /// </summary>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
        public void ThreadRun()
        {
            // The transfer runs inside this lambda, and the owner learns its outcome only through
            // finish and failed.
            thread = new Thread(() =>
            {

                    // A segment whose count already reaches block is not fetched at all.
                    if (downLength < this.block) 
                    {
                        HttpWebRequest httpReq = null;
                        HttpWebResponse httpRes = null;


                        try
                        {


                            //读取CFG文件数据，获取下载长度，根据下载长度设置curPos开始下载。。。。。

                            long curPos = (this.block * (threadId - 1)) + this.downLength;
                            // Worked example: a 10-byte file over 3 segments gives block 4.
                            // Segment 2 with 1 byte done starts at curPos 5 and ends at 7, and
                            // segment 3 ends at min(11, 9) = 9.
                            long endPos = Math.Min((this.block * threadId) - 1, downloader.getFileSize() - 1);

                            // When a progress file exists, its saved count for this segment
                            // replaces the downLength passed to the constructor.
                            if (File.Exists(cfgFile))
                            {

                                using (StreamReader sr = new StreamReader(new FileStream(cfgFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite)))
                                {
                                    string[] tem = sr.ReadToEnd().Split(';');
                                    foreach (string x in tem)
                                    {
                                        // Entries look like 2:1024; the number after the colon is
                                        // the count for this segment.
                                        if (x.Contains(threadId + ":"))
                                        {
                                            this.downLength = long.Parse(x.Split(':')[1]);  
                                

                                            curPos = (this.block * (threadId - 1)) + this.downLength ;
                                            endPos = (this.block * threadId) - 1;

                                            if (endPos > (downloader.getFileSize() - 1))
                                            {
                                                endPos = downloader.getFileSize() - 1;
                                            }
                                            // If the saved count already covers the whole range,
                                            // the segment is marked finished and the thread
                                            // returns without sending any request.
                                            if (curPos <= endPos)
                                            {
                                                break;//如果进度小于这次应该完成的结束点，继续下载这个线程，否则放弃，不需要下载了。
                                            }

                                            finish = true;

                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                curPos = (this.block * (threadId - 1)) + this.downLength;
                                endPos = (this.block * threadId) - 1;

                                if (endPos > (downloader.getFileSize() - 1))
                                {
                                    endPos = downloader.getFileSize() - 1;
                                }
                            }

                            httpReq = WebRequest.Create(this.downUrl) as HttpWebRequest;
                        if (downUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                        {
                            // This assigns the process-wide validation callback, so it applies to
                            // every HTTPS request in the process, not only this one.
                            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                            httpReq.ProtocolVersion = HttpVersion.Version10;
                        }

                        // With Proxy null, the request goes straight to the server.
                        httpReq.Proxy = null;
                            // The cookie is forwarded as a raw Cookie header when one is supplied.
                            if (Cookiemsg != null)
                            {
                                httpReq.Headers.Add("Cookie", Cookiemsg);
                            }

                            httpReq.Timeout = 5000;//请求资源超时时间
                            httpReq.Method = "GET";
                            httpReq.UserAgent = DefaultUserAgent;
                            // Requests the inclusive byte range curPos..endPos, for example
                            // bytes=5-7, so the response body should be exactly the remaining part
                            // of the segment.
                            httpReq.AddRange(curPos, endPos);
                            UpdateModule.InfoLog.write("线程 " + threadId + " . 开始下载位置" + curPos + " -- 结束位置" + endPos, true);
                        // When LoopFlag has already been cleared, the segment is marked finished
                        // without a request, which lets the owner's polling loop end.
                        if (FileDownloader.LoopFlag)
                        {
                            httpRes = httpReq.GetResponse() as HttpWebResponse;

                            GC.Collect();

                            using (Stream resStream = httpRes.GetResponseStream())
                            {
                                byte[] buff = new byte[1024];
                                long size = -1;

                                // The file must already exist at full length, since FileDownloader
                                // sets its length before any thread starts. FileShare.ReadWrite
                                // lets every segment thread hold the file open at once.
                                using (Stream fs = new FileStream(saveFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))//Open为读写方式，打开一个已经存在的文件
                                {
                                    //seek 方法用于在流中设置当前位置。 设置当前位置为 curPos
                                    fs.Seek(curPos, SeekOrigin.Begin);
                                    // Reading stops when the server closes the body, or when
                                    // FileDownloader.StopThread clears the shared LoopFlag between
                                    // chunks.
                                    while (FileDownloader.LoopFlag && (size = resStream.Read(buff, 0, buff.Length)) > 0)
                                    {
                                        //将buff中的byte写入
                                        fs.Write(buff, 0, (int)size);
                                        // Flushed before counting: FileDownloader ends the download once the count
                                        // reaches the file size, which must mean the bytes are in the file.
                                        fs.Flush();

                                        // Adds to the owner's running total under its lock,
                                        // because all segment threads call this concurrently.
                                        downloader.append(size);
                                        downLength += size;


                                    }
                                    //刷新缓冲区，将当前缓冲的所有数据写入基础设备，并刷新基础设备本身的任何缓冲区。

                                    fs.Flush();
                                    fs.Close();
                                    resStream.Flush();
                                    resStream.Close();

                                    // A byte count that differs from thread_block is reported as a
                                    // failure (getDownLength -1). This includes a segment cut short
                                    // because LoopFlag was cleared.
                                    if (downLength == thread_block)
                                    {
                                        finish = true;
                                    }
                                    else
                                    {
                                        UpdateModule.InfoLog.write("读取流未报异常，但出现问题： 下载了" + downLength + " 原文件段大小：" + block, true);

                                        failed = true;
                                        finish = false;
                                    }
                                }

                            }
                        }
                        else
                        {
                            finish = true;
                        }
                        
                        return;
                    }
                    catch (Exception ex)
                        {
                            // Any exception marks the attempt failed, including a request timeout
                            // or an HTTP error status thrown by GetResponse. downLength keeps the
                            // bytes already written.
                            catchFlag = true;
                            failed = true;

                            UpdateModule.InfoLog.write("Thread " + threadId + ":" + ex.Message + "-位置：" + ex.StackTrace, true);

                        return;
                        }
                        finally
                        {
                            // Runs on every return from the try block, even the early one before
                            // any request exists, which is why both objects are null-checked.
                            if (httpReq != null)
                            {
                                httpReq.Abort();
                            }

                            if (httpRes != null)
                            {
                                httpRes.Close();
                            }
                        }


                    }

            });

            //是否将该线程设置为后台线程。只有所有线程都到期，程序才结束
            thread.IsBackground = true;


            //启动线程
            thread.Start();
        }

        /// <summary>
        /// 判断线程是否已经完成下载
        /// </summary>
        /// <returns></returns>
        public bool isFinish()
        {
            // Set only by the worker thread; the owner reads it without locking while polling.
            return finish;
        }

        /// <summary>
        /// 已经下载的内容大小
        /// </summary>
        /// <returns>如果返回值为-1,代表下载失败</returns>
        public long getDownLength()
        {
            // The real count stays readable through the public downLength field, which the owner
            // uses when it restarts the segment.
            return failed ? -1 : downLength;
        }

        //停止线程
        public void StopThead()
        {

            try
            {
                // Does nothing before ThreadRun has created the thread.
                if (thread == null)
                {
                    return;
                }
                _bFlag = false;
            }
            catch (Exception e)
            {
                UpdateModule.InfoLog.write("StopThead异常：" + e.Message, true);
            }


        }
    }


}
