/*
 * Uploads one local file to a remote target through one of three channels: the OBS client
 * (CalvaLin), the DsAliyunSDK client or HttpUploadFile. The constructor stores paths, signature
 * and credentials, builds all three clients from the same endpoint and bucket values, and writes
 * the protocol and cookie into static globals. UploadResouseToServer picks the channel from
 * useAliyunUpload and UseOBSUpload. It either tries once or, when resumeUploadWhenFailed is set,
 * retries up to tryNum times and asks the user after each failure whether to go on. Results are 0
 * for success and -1 for failure, with the reason left in errMsg.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Windows.Forms;
using WindowsFormsUpload.Globals;
using WindowsFormsUpload.Interface;

namespace WindowsFormsUpload.Interfaces
{
    internal class UpLoadFile
    {
        private DsAliyunSDK ossClient;
        private HttpUploadFile httpUpload;
        private bool useAliyunUpload;
        private bool resumeUploadWhenFailed;
        private ChangeProgressBar changeProgress;
        private int tryNum;
        /// <summary>
        /// Static, so one ExitUpload call sets it for every instance; each upload method clears it
        /// again when it starts.
        /// </summary>
        public static bool bExitUpLoad;
        private bool UseOBSUpload;
        private CalvaLin OBSClient;
        private string ossPath = string.Empty;
        private string GlobalIP = string.Empty;
        private string protocol = string.Empty;
        private string preSignature = string.Empty;
        private string preSignatureTime = string.Empty;
        private string BucketName = string.Empty;
        private string strCookie = string.Empty;
        private string OSSAccessKeyId = string.Empty;
        private string sourceFilePath = string.Empty;
        private string targetFilePath = string.Empty;
        /// <summary>
        /// tagetPath is the remote target name; tryNum only matters when resumeUploadWhenFailed is
        /// true, and UseOBSUpLoad only when useAliyunUpload is true.
        /// </summary>
        public UpLoadFile(string protocol, string ossPath, string GlobalIP, string preSignature, string preSignatureTime, string BucketName, string OSSAccessKeyId, string cookie, string sourcePath, string tagetPath, bool useAliyunUpload, bool resumeUploadWhenFailed, ChangeProgressBar changeProgress, int tryNum, bool UseOBSUpLoad)
        {
            // Writes the static RibbonMain.protocol and GetWebMessage.Cookiemsg, so the most
            // recently constructed uploader overwrites the values left by earlier ones.
            RibbonMain.protocol = protocol;
            this.ossPath = ossPath;
            this.GlobalIP = GlobalIP;
            this.protocol = protocol;
            this.preSignature = preSignature;
            this.preSignatureTime = preSignatureTime;         
            this.BucketName = BucketName;
            this.OSSAccessKeyId = OSSAccessKeyId;
            strCookie = cookie;
            sourceFilePath = sourcePath;
            targetFilePath = tagetPath;
            this.useAliyunUpload = useAliyunUpload;
            this.resumeUploadWhenFailed = resumeUploadWhenFailed;
            this.changeProgress = changeProgress;
            this.tryNum = tryNum;
            this.UseOBSUpload = UseOBSUpLoad;
            GetWebMessage.Cookiemsg = strCookie;
            if (ossClient == null)
            {
                ossClient = new DsAliyunSDK(ossPath, protocol + (GlobalIP.EndsWith("/") ? GlobalIP.Substring(0, GlobalIP.Length - 1) : GlobalIP));
                ossClient.BucketName = BucketName;
                ossClient.OSSAccessKeyId = OSSAccessKeyId;
            }
            if (httpUpload == null)
            {
                httpUpload = new HttpUploadFile();
                // The HTTP uploader gets GlobalIP as passed, trailing slash included.
                httpUpload.BasicServer = GlobalIP; 
            }

            if (OBSClient == null)
            {
                OBSClient = new CalvaLin(ossPath, protocol + (GlobalIP.EndsWith("/") ? GlobalIP.Substring(0, GlobalIP.Length - 1) : GlobalIP));
                OBSClient.OBSBucketName = BucketName;
                OBSClient.OBSAccessKeyId = OSSAccessKeyId;
            }
        }

        /// <summary>
        /// Returns 0 on success and -1 on failure or exception; errMsg holds the last error text
        /// from the chosen client or the exception message.
        /// </summary>
        public int UploadResouseToServer(ref string errMsg)
        {
            UpLoadFile.bExitUpLoad = false;
            int ret = 0;
            // keepTrying starts equal to resumeUploadWhenFailed and only turns false when the user
            // cancels in a retry loop, which then exits on its next pass.
            bool keepTrying = resumeUploadWhenFailed;
            try
            {
                // Single-attempt path: there is no dialog and no retry, and one failure is logged
                // and gives -1.
                if (!resumeUploadWhenFailed)
                {
                    // useAliyunUpload selects the cloud path, and UseOBSUpload then picks the OBS
                    // client over DsAliyunSDK; with useAliyunUpload false the HTTP uploader is
                    // used and UseOBSUpload is ignored.
                    if (useAliyunUpload )
                    {
                        if (UseOBSUpload)
                        {
                            if (!OBSClient.uploadFile(sourceFilePath, targetFilePath, changeProgress, ref errMsg, preSignature, preSignatureTime))
                            {
                                InfoLog.write("上传文件到华为云出错, sourceObject: " + sourceFilePath + "_targetObject: " + targetFilePath + "_errMsg: " + errMsg, true);
                                ret = -1;
                            }
                        }
                        else if (!ossClient.uploadFile(sourceFilePath, targetFilePath, changeProgress, ref errMsg, preSignature, preSignatureTime))
                        {
                            InfoLog.write("上传文件到阿里云出错, sourceObject: " + sourceFilePath + "_targetObject: " + targetFilePath + "_errMsg: " + errMsg, true);
                            ret = -1;
                        }
                    }
                    else if (httpUpload.Upload_Request2(sourceFilePath, targetFilePath, changeProgress, ref errMsg) != 1)
                    {
                        InfoLog.write("上传文件到服务器出错, sourceObject: " + sourceFilePath + "_targetObject: " + targetFilePath + "_errMsg: " + errMsg, true);
                        ret = -1;
                    }
                }
                else
                {
                    // With tryNum 0 or less, the first check of attempt against maxTries already
                    // fails, so no upload is tried and -1 is returned.
                    int maxTries = tryNum;
                    int attempt = 1;
                    // Nothing sets this event, so WaitOne(1000) is a plain one-second pause
                    // between a failed attempt and the next.
                    System.Threading.ManualResetEvent manualResetEvent = new System.Threading.ManualResetEvent(false);
                    if (useAliyunUpload )
                    {
                        if (UseOBSUpload)
                        {
                            // Trace for tryNum 3 with every attempt failing and OK clicked:
                            // attempts 1 to 3 each upload, log, ask and wait, then attempt becomes
                            // 4 and the else branch returns -1; the dialog therefore also shows
                            // after the final attempt.
                            while (true)
                            {
                                if (keepTrying)
                                {
                                    if (attempt <= maxTries)
                                    {
                                        // Success breaks out with ret still 0, skipping ++attempt.
                                        if (OBSClient.uploadFile(sourceFilePath, targetFilePath, changeProgress, ref errMsg, preSignature, preSignatureTime))
                                            break;
                                        InfoLog.write("本次上传文件到阿里云出错, sourceObject: " + sourceFilePath + "_targetObject: " + targetFilePath + "_errMsg: " + errMsg, true);
                                        // Blocks on a modal dialog; Cancel sets ret to -1 and
                                        // clears keepTrying, while OK waits one second before the
                                        // next attempt.
                                        if (DialogResult.Cancel == MessageBox.Show("本次文件上传失败，点击\"确定\"进行继续上传，点击\"取消\"结束上传？", "试题上传提示", MessageBoxButtons.OKCancel))
                                        {
                                            InfoLog.write("取消上传文件到华为云, sourceObject: " + sourceFilePath + "_targetObject: " + targetFilePath + "_errMsg: " + errMsg, true);
                                            keepTrying = false;
                                            ret = -1;
                                        }
                                        else
                                            manualResetEvent.WaitOne(1000);
                                    }
                                    else
                                    {
                                        ret = -1;
                                        break;
                                    }
                                    // Reached after a failure whether or not the user cancelled;
                                    // after a cancel the next pass sees keepTrying false and
                                    // breaks.
                                    ++attempt;
                                }
                                else
                                    break;
                            }
                        }
                        else
                        {
                            // Same retry logic as the OBS loop above, using the DsAliyunSDK
                            // client.
                            while (true)
                            {
                                if (keepTrying)
                                {
                                    if (attempt <= maxTries)
                                    {
                                        if (ossClient.uploadFile(sourceFilePath, targetFilePath, changeProgress, ref errMsg, preSignature, preSignatureTime))
                                            break;
                                        InfoLog.write("本次上传文件到阿里云出错, sourceObject: " + sourceFilePath + "_targetObject: " + targetFilePath + "_errMsg: " + errMsg, true);
                                        if (DialogResult.Cancel == MessageBox.Show("本次文件上传失败，点击\"确定\"进行继续上传，点击\"取消\"结束上传？", "试题上传提示", MessageBoxButtons.OKCancel))
                                        {
                                            InfoLog.write("取消上传文件到阿里云, sourceObject: " + sourceFilePath + "_targetObject: " + targetFilePath + "_errMsg: " + errMsg, true);
                                            keepTrying = false;
                                            ret = -1;
                                        }
                                        else
                                            manualResetEvent.WaitOne(1000);
                                    }
                                    else
                                    {
                                        ret = -1;
                                        break;
                                    }
                                    ++attempt;
                                }
                                else
                                    break;
                            }
                        }


                    }
                    else
                    {
                        // Same retry logic for the HTTP uploader, except that success is a return
                        // value of 1 and the failure branch is nested inside that test.
                        while (true)
                        {
                            if (keepTrying)
                            {
                                if (attempt <= maxTries)
                                {
                                    if (httpUpload.Upload_Request2(sourceFilePath, targetFilePath, changeProgress, ref errMsg) != 1)
                                    {
                                        InfoLog.write("本次上传文件到服务器出错, sourceObject: " + sourceFilePath + "_targetObject: " + targetFilePath + "_errMsg: " + errMsg, true);
                                        if (DialogResult.Cancel == MessageBox.Show("本次文件上传失败,点击\"确定\"进行继续上传,点击\"取消\"结束上传?", "试题上传警示框", MessageBoxButtons.OKCancel))
                                        {
                                            InfoLog.write("取消上传文件到服务器, sourceObject: " + sourceFilePath + "_targetObject: " + targetFilePath + "_errMsg: " + errMsg, true);
                                            keepTrying = false;
                                            ret = -1;
                                        }
                                        else
                                            manualResetEvent.WaitOne(1000);
                                    }
                                    else
                                        break;
                                }
                                else
                                {
                                    ret = -1;
                                    break;
                                }
                                ++attempt;
                            }
                            else
                                break;
                        }
                    }
                }
                // ret is -1 on every failure path, so only a completed upload is logged as
                // success.
                if (ret != -1)
                    InfoLog.write("上传成功", true);
            }
            catch (Exception ex)
            {
                // Any exception, including one from a client call or the dialog, ends the upload
                // with -1 and the exception message in errMsg.
                errMsg = ex.Message;
                InfoLog.write("UpLoadFile_err_001上传DLL中UploadResouseToServer出问题了：" + errMsg + "-位置：" + ex.StackTrace, true);
                ret = -1;
            }
            return ret;
        }


        /// <summary>
        /// 上传文件到华为云
        /// </summary>
        /// <param name="errMsg">error message</param>
        public int UploadResouseToOBS(ref string errMsg)
        {
            UpLoadFile.bExitUpLoad = false;
            int ret = 0;
            try
            {
                string strqs = "";
                // Makes a single attempt with no progress callback and an empty signature and
                // signature time; the client writes its error into the local strqs.
                if (!OBSClient.uploadFile(sourceFilePath, targetFilePath, null, ref strqs,  "",  ""))
                {
                    // errMsg is only overwritten on failure, so on success it keeps the caller's
                    // value.
                    errMsg = strqs;
                    ret = -1;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                InfoLog.write("UpLoadFile_err_001上传DLL中UploadResouseToServer出问题了：" + errMsg + "-位置：" + ex.StackTrace, true);
                ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Only sets the static flag; the upload methods clear it again when they start.
        /// </summary>
        public static void ExitUpload()
        {
            UpLoadFile.bExitUpLoad = true;
        }

        /// <summary>
        /// Posts extraInfos as a UTF-8 form body to url and stores the response text in result;
        /// returns 0 on success and 4 on failure, the value of EnumErrorCode.ErrorOther.
        /// </summary>
        private static int Upload(string url, string filePath, ref string errorMessage, ref string result, string extraInfos = "", bool useCookie = false, string cookie = "")
        {
            // A null or empty body is treated as failure before any request is made.
            if (string.IsNullOrEmpty(extraInfos))
                return 4;
            int errorCode = 0;
            System.IO.FileStream fileStream = (System.IO.FileStream)null;
            HttpWebResponse httpWebResponse = (HttpWebResponse)null;
            System.IO.Stream requestStream = (System.IO.Stream)null;
            System.IO.Stream responseStream = (System.IO.Stream)null;
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                // For https URLs the request is sent as HTTP 1.0.
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                }
                httpWebRequest.Proxy = (IWebProxy)null;
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = string.Format("application/x-www-form-urlencoded; charset=UTF-8");
                // The cookie header is added only when useCookie is true and cookie is non-empty.
                if (useCookie && !string.IsNullOrEmpty(cookie))
                {
                    httpWebRequest.Headers.Add("Cookie", cookie);
                }
                requestStream = httpWebRequest.GetRequestStream();
                byte[] bytes = Encoding.UTF8.GetBytes(extraInfos);
                requestStream.Write(bytes, 0, bytes.Length);
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                responseStream = httpWebResponse.GetResponseStream();
                result = new System.IO.StreamReader(responseStream).ReadToEnd();
            }
            catch (WebException ex)
            {
                // A WebException whose message contains the localized 304 Not Modified text is not
                // treated as an error, so the method returns 0 with result unchanged.
                if (ex.Message.IndexOf("远程服务器返回错误: (304) 未修改", StringComparison.Ordinal) == -1)
                    errorCode = 4;
            }
            catch (Exception)
            {
                errorCode = 4;
            }
            finally
            {
                // The finally block closes whatever was opened at any point of failure; the
                // null-conditional calls skip objects that were never created.
                fileStream?.Close();
                if (requestStream != null)
                {
                    requestStream.Flush();
                    requestStream.Close();
                }
                responseStream?.Close();
                httpWebResponse?.Close();
            }
            return errorCode;
        }
    }
}
