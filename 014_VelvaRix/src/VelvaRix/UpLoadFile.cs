/*
 * Uploads one local file to a server over HTTP with retries, and also carries a private helper
 * that posts form-encoded text and reads back the reply. The constructor stores the connection
 * settings and builds an HttpUploadFile pointed at GlobalIP. UploadResouseToServer then passes the
 * source path, cookie, MD5, chunk size and checkpoint flag to uploadLargeFileSZ, retrying once a
 * second up to tryNum attempts when resumeUploadWhenFailed is set. A static flag set by ExitUpload
 * is shared by every instance and stops the retry loop. Results come back as 0 for success and -1
 * for failure, with errMsg filled in.
 */
using VelvaRix.Interfaces;
using VelvaRix.Utils;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace VelvaRix
{
    internal class UpLoadFile
    {
        /// <summary>
        /// Static, so one ExitUpload call stops the retry loop of every instance; nothing in this
        /// class sets it back to false, so later UploadResouseToServer calls make no attempt and
        /// return 0.
        /// </summary>
        public static bool bExitUpLoad = false;
        private string ossPath = string.Empty;
        private string GlobalIP = string.Empty;
        private string protocol = string.Empty;
        private string preSignature = string.Empty;
        private string preSignatureTime = string.Empty;
        private string BucketName = string.Empty;
        private string strCookie = string.Empty;
        private string OSSAccessKeyId = string.Empty;
        public string sourceFilePath = string.Empty;
        public string targetFilePath = string.Empty;
        /// <summary>
        /// Does the actual transfer; created in the constructor with BasicServer set to GlobalIP,
        /// which is also passed again on each upload call.
        /// </summary>
        private HttpUploadFile httpUpload;
        public bool useAliyunUpload;
        private bool resumeUploadWhenFailed;
        private bool UseOBSUpload = false;
        private string MD5 = string.Empty;
        public long ChunkSize { get; }
        public bool CheckPoint { get; }
        private ChangeProgressBar changeProgress;
        /// <summary>
        /// Upper bound on attempts when resuming is enabled; a value of 0 or 1 still allows one
        /// attempt because the count is checked only after a failure.
        /// </summary>
        private int tryNum;
        public ChangeProgressBar1 changeProgress1;

        public UpLoadFile(string protocol, string ossPath, string GlobalIP, string preSignature, string preSignatureTime, string BucketName, string OSSAccessKeyId, string cookie, string sourcePath, string tagetPath, bool useAliyunUpload, bool resumeUploadWhenFailed, ChangeProgressBar1 changeProgress, int tryNum, bool UseOBSUpLoad, string MD5 = "", long ChunkSize = 0, bool CheckPoint = false)
        {
            // The protocol is also written to the shared Globals.RibbonMain object, so
            // constructing an uploader changes it for all code reading it from there.
            Globals.RibbonMain.protocol = protocol;
            this.ossPath = ossPath;
            this.GlobalIP = GlobalIP;
            this.protocol = protocol;
            this.preSignature = preSignature;
            this.preSignatureTime = preSignatureTime;
            this.BucketName = BucketName;
            this.OSSAccessKeyId = OSSAccessKeyId;
            this.strCookie = cookie;
            this.sourceFilePath = sourcePath;
            this.targetFilePath = tagetPath;
            this.useAliyunUpload = useAliyunUpload;
            this.resumeUploadWhenFailed = resumeUploadWhenFailed;
            this.changeProgress1 = changeProgress;
            this.tryNum = tryNum;
            this.UseOBSUpload = UseOBSUpLoad;
            this.MD5 = MD5;
            this.ChunkSize = ChunkSize;
            this.CheckPoint = CheckPoint;
            // httpUpload is always null at this point in a new instance, so a fresh helper is
            // created every time.
            if (httpUpload == null)
            {
                httpUpload = new HttpUploadFile();
                httpUpload.BasicServer = GlobalIP;
            }
        }

        /// <summary>
        /// 上传服务器
        /// </summary>
        /// <returns></returns>
        public int UploadResouseToServer(ref string errMsg)
        {
            int result = 0;
            var tryCount = 0;
            try
            {
                if (!bExitUpLoad)
                {
                    if (useAliyunUpload)//阿里云取消使用
                    {
                        while (!bExitUpLoad)
                        {
                        }
                    }
                    else
                    {
                        while (!bExitUpLoad)
                        {
                            // With resumeUploadWhenFailed true and tryNum 3, attempts 1 and 2 fail
                            // and each waits a second, then attempt 3 fails and 3 >= 3 ends the
                            // loop with -1; a success on attempt 2 ends it with 0.
                            tryCount++;
                            if (httpUpload.uploadLargeFileSZ(this.sourceFilePath, strCookie, GlobalIP, MD5, ChunkSize, CheckPoint, changeProgress1, ref errMsg))
                            {
                                result = 0; // a retry that succeeds clears the failure of the earlier try
                                break;
                            }
                            else
                            {
                                InfoLog.write("上传文件到服务器出错,filenam: " + sourceFilePath + "-MD5:" + MD5 + "_errMsg: " + errMsg);
                                result = -1;
                                // Without resumeUploadWhenFailed the first failure is final,
                                // whatever tryNum is.
                                if (!resumeUploadWhenFailed || tryCount >= tryNum)
                                    break;
                                else
                                {
                                    // The flag is rechecked so that a cancel skips the wait; the
                                    // while condition then ends the loop with result still -1.
                                    if (!bExitUpLoad)
                                        System.Threading.Thread.Sleep(1000);
                                }
                            }
                        }
                    }
                    // Result stays 0 unless the last attempt failed or a cancel cut the retries
                    // short, so success is logged in every other case.
                    if (result != -1)
                    {
                        InfoLog.write("上传成功");
                    }
                }
            }
            catch (Exception e)
            {
                // An exception replaces whatever errMsg the upload helper had already set.
                errMsg = e.Message;
                InfoLog.write("UpLoadFile_err_001上传DLL中UploadResouseToServer出问题了：" + errMsg + "-位置：" + e.StackTrace);
                result = -1;
            }

            return result;

        }

        /// <summary>
        /// 上传服务器
        /// </summary>
        /// <returns></returns>
        public int UploadResouseToOBS(ref string errMsg)
        {
            int result = 0;
            try
            {
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                InfoLog.write("UpLoadFile_err_001上传DLL中UploadResouseToServer出问题了：" + errMsg + "-位置：" + e.StackTrace);
                result = -1;
            }

            return result;
        }
        /// <summary>
        /// 退出上传
        /// </summary>
        public static void ExitUpload()
        {
            // The retry loop reads this before each attempt and before each sleep, so a cancel
            // takes effect only after the current attempt or a sleep already in progress finishes.
            bExitUpLoad = true;
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <param name="errorMessage"></param>
        /// <param name="result"></param>
        /// <param name="extraInfos"></param>
        /// <param name="useCookie"></param>
        /// <param name="cookie"></param>
        /// <returns></returns>
        private static int Upload(string url, string filePath, ref string errorMessage, ref string result, string extraInfos = "", bool useCookie = false, string cookie = "")
        {
            // extraInfos is the whole request body, so an empty or null body is rejected up front
            // with the same code 4 used for request failures.
            if (string.IsNullOrEmpty(extraInfos))
            {
                return 4;
            }


            int httpResult = 0;
            FileStream stream = null;
            HttpWebResponse response = null;
            Stream requestStream = null;
            Stream responseStream = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // This handler is set on ServicePointManager and therefore applies to every
                    // later HTTPS request in the process, not only this one.
                    ServicePointManager.ServerCertificateValidationCallback =
                        new System.Net.Security.RemoteCertificateValidationCallback(Globals.RibbonMain.CheckValidationResult);
                    //设置协议版本
                    request.ProtocolVersion = System.Net.HttpVersion.Version10;
                }
                // A null proxy sends the request directly and bypasses any system proxy.
                request.Proxy = null;
                request.Method = "POST";
                request.ContentType = string.Format("application/x-www-form-urlencoded; charset=UTF-8", new object[0]);
                if (useCookie && !string.IsNullOrEmpty(cookie))
                {
                    request.Headers.Add("Cookie", cookie);
                }


                requestStream = request.GetRequestStream();

                // The body is the UTF-8 bytes of extraInfos as given, so callers must already
                // form-encode it to match the content type.
                byte[] extraData = Encoding.UTF8.GetBytes(extraInfos);
                requestStream.Write(extraData, 0, extraData.Length);

                // GetResponse throws WebException for HTTP error statuses; result is assigned only
                // when a reply is read successfully.
                response = (HttpWebResponse)request.GetResponse();
                responseStream = response.GetResponseStream();
                StreamReader strm = new StreamReader(responseStream);
                result = strm.ReadToEnd();
            }
            catch (WebException e)
            {
                // The 304 case is detected from the Chinese exception message text. It keeps the
                // return value at 0 and leaves result as passed in, while every other web failure
                // returns 4.
                if (e.Message.IndexOf("远程服务器返回错误: (304) 未修改", StringComparison.Ordinal) != -1)
                {
                }
                else
                {
                    httpResult = 4;
                }
            }
            catch (Exception)
            {
                httpResult = 4;
            }
            finally
            {
                // Runs on both success and failure; each stream is closed only if it was opened
                // before any exception.
                if (stream != null)
                {
                    stream.Close();
                }
                if (requestStream != null)
                {
                    requestStream.Flush();
                    requestStream.Close();
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
            }

            return httpResult;
        }


    }
}
