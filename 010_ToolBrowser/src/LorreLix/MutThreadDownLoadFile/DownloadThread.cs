/*
 * Downloads one byte range of a remote file on a background thread and writes it in place into a
 * shared local file that must already exist. Thread n (numbered from 1) owns bytes block*(n-1)
 * through block*n-1, clipped to the file size. Progress saved in cfgFile, or passed in as
 * downLength, moves the start forward so the range can resume. Each chunk is reported to the
 * owning FileDownloader through append. The outcome is left in finish, downLength (-1 on failure)
 * and catchFlag for the caller to read. StopThead and the downloader's static LoopFlag both end
 * the copy loop early.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using ToolBrowser.ObteRix;

namespace LorreLix.MutThreadDownLoadFile
{
    public class DownloadThread
    {
        string saveFilePath;//文件保存路径
        string downUrl;
        /// <summary>
        /// Nominal range size per thread, and also the threshold in run: run does nothing once
        /// downLength reaches it.
        /// </summary>
        public long block; //每条线程下载量
        public int threadId = -1;//线程Id
        /// <summary>
        /// Bytes of this thread's range already on disk. It is set to -1 when a run fails or ends
        /// short.
        /// </summary>
        public long downLength;//该线程已下载量
        bool finish = false;
        FileDownloader downloader;//文件下载器
        bool catchFlag = false;
        string Cookiemsg;
        public long s_position;//开始位置
        public long e_position;//结束位置
        public Thread td;
        /// <summary>
        /// Cleared by StopThead. It is volatile so the download thread sees the change at its next
        /// chunk check.
        /// </summary>
        public volatile bool _bFlag = true;
        private object obj = new object();
        private object _oLock = new object();
        private Mutex mtx = new Mutex();
        private string _cfgFile;
        /// <summary>
        /// Expected byte count for a complete run. This class never assigns it, so completion in
        /// run depends on the value a caller stores here.
        /// </summary>
        public long thread_block;//线程实际下载总量

        public bool CatchFlag
        {
            get { return catchFlag; }
            set { catchFlag = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadThread"/> class.
        /// </summary>
        /// <param name="downloader">The downloader.</param>
        /// <param name="downUrl">The down URL.</param>
        /// <param name="saveFile">The save file.</param>
        /// <param name="block">The block.</param>
        /// <param name="downLength">Length of the down.</param>
        /// <param name="threadId">The thread identifier.</param>
        /// <param name="cookie">The cookie.</param>
        public DownloadThread(FileDownloader downloader, string downUrl, string saveFile, long block, long downLength, int threadId , string cookie = "")
        {
            this.downUrl = downUrl;
            this.saveFilePath = saveFile;
            this.block = block;
            this.downloader = downloader;
            this.threadId = threadId;
            this.downLength = downLength;

            Cookiemsg = cookie;
        }

        /// <summary>
        /// 验证Http Https
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a server certificate only when the platform reported no SSL policy errors.
            return errors == SslPolicyErrors.None;
        } 
        /// <summary>
        /// Threads the run.
        /// </summary>
        public void ThreadRun()
        {
            td = new Thread(run);
            // Runs as a background thread, so an unfinished download does not keep the process
            // alive.
            td.IsBackground = true;
            td.Start();
        }

        /// <summary>
        /// Determines whether this instance is finish.
        /// </summary>
        /// <returns><c>true</c> if this instance is finish; otherwise, <c>false</c>.</returns>
        public bool isFinish()
        {
            return finish;
        }

        /// <summary>
        /// Gets the length of the down.
        /// </summary>
        /// <returns>the downLength.longer</returns>
        public long getDownLength()
        {
            return downLength;
        }

        /// <summary>
        /// Stops the thead.
        /// </summary>
        public void StopThead()
        {

            try
            {
                // Before ThreadRun there is no thread to stop. Otherwise only the flag is cleared:
                // the call does not wait, and the loop exits after its current read returns.
                if (td == null)
                {
                    return;
                }

                _bFlag = false;
            }
            catch (Exception ex)
            {
                InfoLog.write("程序异常退出原因：" + ex.Message, true);
            } 
        }

        public string cfgFile
        {
            get
            {
                return _cfgFile;
            }

            set
            {
                _cfgFile = value;
            }
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        private void run()
        {
            // There is nothing to fetch when the resumed amount already covers the block.
            if (downLength < block)//未下载完成
            {
                HttpWebRequest request = null;
                HttpWebResponse response = null;

                try
                {
                    // Example: block 1000, threadId 2, downLength 300 and file size 1500 give
                    // startPos 1300 and endPos min(1999, 1499) = 1499.
                    long startPos = (long)block * (threadId - 1) + downLength;
                    long endPos = Math.Min((long)block * threadId - 1, downloader.getFileSize() - 1);
                    // The progress file is a ';'-separated list of entries. The first entry
                    // containing this thread's id followed by StaticParam.bigFile supplies, after
                    // its ':', the saved downLength, which replaces the constructor value.
                    if (File.Exists(cfgFile))
                    {
                        // Opened with shared read/write access so another writer can keep the file
                        // open at the same time.
                        using (StreamReader proReader = new StreamReader(
                            new FileStream(cfgFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite)))
                        {
                            var lines = proReader.ReadToEnd().Split(';');

                            // If no entry matches, the positions computed above stay in force.
                            foreach (string line in lines)
                            {
                                if (line.Contains(this.threadId + StaticParam.bigFile))
                                {
                                    this.downLength = long.Parse(
                                        line.Split(':')[1]);
                                    startPos = (long)block * (threadId - 1) + downLength;
                                    endPos = (long)block * threadId - 1;
                                    if (endPos > downloader.getFileSize() - 1)
                                    {
                                        endPos = downloader.getFileSize() - 1;
                                    }

                                    // A saved length that already covers the whole range marks
                                    // this thread complete without sending a request.
                                    if (startPos > endPos)
                                    {
                                        finish = true;//下载结束
                                        return;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        startPos = (long)block * (threadId - 1) + downLength;
                        endPos = (long)block * threadId - 1;
                        if (endPos > downloader.getFileSize() - 1)
                        {
                            endPos = downloader.getFileSize() - 1;
                        }
                    }
                    request = (HttpWebRequest)WebRequest.Create(downUrl);
                    if (downUrl.StartsWith(StaticParam.Https, StringComparison.OrdinalIgnoreCase))
                    {
                        // This callback is process-wide, so it applies to every later HTTPS
                        // request in the application, not just this one. The request is also
                        // forced to HTTP/1.0.
                        ServicePointManager.ServerCertificateValidationCallback =
                            new RemoteCertificateValidationCallback(CheckValidationResult);
                        request.ProtocolVersion = HttpVersion.Version10;
                    }
                    // Setting the proxy to null bypasses any system proxy setting.
                    request.Proxy = null;
                    if (Cookiemsg != null)
                    {
                        request.Headers.Add(StaticParam.Cookiename, Cookiemsg);
                    }
                    // Allows 5000 ms for obtaining the response.
                    request.Timeout = 5000;
                    request.Method = StaticParam.GET;
                    request.UserAgent = StaticParam.DefaultUserAgent;

                    // The Range header uses inclusive bounds, so the server returns endPos -
                    // startPos + 1 bytes, e.g. 200 bytes for 1300-1499.
                    request.AddRange(startPos, endPos);

                    InfoLog.write("线程：" + this.threadId + "  下载起始范围  " + startPos + "  结束范围" + endPos, true);

                    // If the shared LoopFlag is already off, the thread reports itself finished
                    // without downloading anything.
                    if (FileDownloader.LoopFlag)
                    {
                        //下载资源
                        response = request.GetResponse() as HttpWebResponse;
                        GC.Collect();
                        using (Stream inStream = response.GetResponseStream())
                        {

                            byte[] buffer = new byte[1024];
                            int offset = 0;
                            // FileMode.Open requires the target file to exist already. If it does
                            // not, the exception reaches the catch below and marks the run failed.
                            using (Stream outStream = new FileStream(saveFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                            {
                                // Writing starts at startPos so each thread fills its own region
                                // of the same file.
                                outStream.Seek(startPos, SeekOrigin.Begin);
                                // Copies in 1024-byte chunks until the stream ends, the shared
                                // LoopFlag is cleared, or StopThead clears _bFlag.
                                while (FileDownloader.LoopFlag && _bFlag && (offset = inStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    outStream.Write(buffer, 0, offset);
                                    // append receives the size of each new chunk, not a running
                                    // total.
                                    downloader.append(offset);//更新文件已下载大小
                                    downLength += offset;
                                }
                                outStream.Flush();
                                outStream.Close();
                                inStream.Flush();
                                inStream.Close();
                                // downLength here includes any resumed amount, so it equals
                                // thread_block only when the full range was written. A stop or a
                                // short stream sets downLength to -1 instead.
                                if (downLength == thread_block)
                                {
                                    finish = true;//标志下载完成
                                }
                                else
                                {
                                    InfoLog.write("线程下载字节：" + downLength + "块的大小" + block, true);
                                    downLength = -1;
                                    finish = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        finish = true;//下载结束
                        return;
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including a timeout or an unparsable saved entry, sets the flag
                    // and resets downLength to -1.
                    catchFlag = true;
                    downLength = -1;
                    InfoLog.write("线程" + threadId + "catch" + e.Message+e.StackTrace, true);
                }
                finally
                {
                    // Runs on every exit path, including the early returns inside the try, and
                    // releases whichever of the request and response were created.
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
        }

    }
}
