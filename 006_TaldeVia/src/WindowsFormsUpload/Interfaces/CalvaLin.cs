/*
 * Uploads local files to an object store over HTTP with "OBS" Authorization headers, getting each
 * signature from a separate signing server instead of computing it locally. The constructor turns
 * a host and a base URI into the signing, batch-signing and info endpoints. get_OBSInfo then fills
 * the access key id and bucket name that later upload requests use. uploadFile sends files up to 1
 * GiB in one PUT and passes larger ones to uploadLargeFile, which chains get_uploadID, uploadPart
 * for each 50 MiB part, and completeUpload. Each step asks the private get_assign for a signature
 * and date, and every request adds CookieInfo when it is set.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using TaldeVia.Utils;
using System.IO.Compression;

namespace WindowsFormsUpload.Interfaces
{
    class CalvaLin
    {
        System.Timers.Timer timer1 = new System.Timers.Timer(1000);
        /// <summary>
        /// Sent as Content-Type on the upload requests and also written into each string-to-sign,
        /// so the header and the signed text carry the same value.
        /// </summary>
        private string contentType = "application/octet-stream";
        private string _OBSSignatureURL = ""; //签名URL
        private string _SignatureURL = "";
        private string _OssInfoURL = "";
        private string _OSSAccessKeyId = "";
        private string _host = "";
        private string _bucketName = "";

        #region 属性
        public string OBSSignatureURL
        {
            get { return _OBSSignatureURL; }
            set { _OBSSignatureURL = value; }
        }

        public string ObsInfoURL
        {
            get { return _obsInfoURL; }
            set { _obsInfoURL = value; }
        }

        /// <summary>
        /// The GET target of get_OBSInfo, built by the constructor from the base URI.
        /// </summary>
        private string _obsInfoURL = ""; //OSSinfoURL

        public string OBSAccessKeyId
        {
            get { return _OBSAccessKeyId; }
            set { _OBSAccessKeyId = value; }
        }
        /// <summary>
        /// Filled by get_OBSInfo from the ID response header; it goes into the Authorization header
        /// of each upload request as "OBS &lt;id&gt;:&lt;signature&gt;".
        /// </summary>
        private string _OBSAccessKeyId = "";

        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        public string OBSBucketName
        {
            get { return _OBSbucketName; }
            set { _OBSbucketName = value; }
        }
        /// <summary>
        /// Set by get_OBSInfo from the comma-separated bucket header. It is used both in request
        /// URLs (bucket.host) and in the /bucket/object resource of each string-to-sign.
        /// </summary>
        private string _OBSbucketName = "";
        public bool SuccGetInfo
        {
            get { return _succGetInfo; }
            set { _succGetInfo = value; }
        }
        private bool _succGetInfo;


        public string CookieInfo { get; set; }
        public long allsize = 0;
        public long cursize = 0;
        public long sumfilesize = 0;
        #endregion

        #region 用于批量签名改变
        public bool GetSignatureSpan = false;
        public System.DateTime TimeSignature;
        public long SignatureLastTime;
        public string BatchSignatureURL;
        public bool UseSignatureTimeSpan;
        #endregion

        public CalvaLin(string host = "", string ossActionBaseURI = "", bool useSignatureTimeSpan = false)
        {
            this.UseSignatureTimeSpan = useSignatureTimeSpan;
            this.CookieInfo = string.Empty;
            if (host != "")
            {
                this.Host = host;
                this.Host = this.Host.StartsWith("http://") ? this.Host.Substring("http://".Length) : this.Host;
                this.Host = this.Host.EndsWith("/") ? this.Host.Substring(0, this.Host.Length - 1) : this.Host;
            }

            if (ossActionBaseURI != "")
            {
                ossActionBaseURI = ossActionBaseURI.StartsWith("http://") ? ossActionBaseURI : "http://" + ossActionBaseURI;
                ossActionBaseURI = ossActionBaseURI + (ossActionBaseURI.EndsWith("/") ? "" : "/");
                // With useSignatureTimeSpan the single-signature URL also points at the batch
                // endpoint; BatchSignatureURL and ObsInfoURL are set the same way in both cases.
                if (!this.UseSignatureTimeSpan)
                {
                    this.OBSSignatureURL = ossActionBaseURI + "evredor_yy/ypt/uploadres/getSignature";
                }
                else
                {
                    this.OBSSignatureURL = ossActionBaseURI + "evredor_yy/ypt/uploadres/batchGetSignature";
                }
                this.BatchSignatureURL = ossActionBaseURI + "evredor_yy/ypt/uploadres/batchGetSignature";
                this.ObsInfoURL = ossActionBaseURI + "evredor_yy/ypt/uploadres/getOssInfo";
            }
        }


        public bool bExitUpLoad = false;
        /// <summary> 
        /// 返回值：true:上传完成，false：中断或异常
        /// 上传本地文件 
        /// </summary> 
        /// <param name="LocalFile">文件路径</param> 
        /// <param name="TargetObject">上传的Object路径（包括Object名）</param>         
        /// <returns></returns> 
        public bool uploadFile(string localFile, string targetObject, ref string errMsg, string preSignature = "", string sigTime = "")
        {
            // Returns true only when the PUT gets a response with an ETag that is not ""; the
            // failure paths return false, with errMsg set or appended to on the request and
            // response errors.
            this.bExitUpLoad = false;

            // The file is opened first to read its length. Files over 1,073,741,824 bytes are
            // closed and sent by multipart instead, and preSignature and sigTime are then not
            // used.
            FileStream myFileStream = new FileStream(localFile, System.IO.FileMode.Open, FileAccess.Read);
            if (myFileStream.Length > 1024 * 1024 * 1024)
            {
                myFileStream.Close();
                return uploadLargeFile(localFile, targetObject, ref errMsg);
            }

            // The string-to-sign is split into a head (verb, empty Content-MD5, content type) and
            // a foot (/bucket/object). For bucket "b" and object "x/y.txt" the foot is
            // "\n/b/x/y.txt". Both parts go separately to the signing server, which also returns
            // the date it used.
            string policy_head = string.Format("PUT\n{0}\n{1}\n", "", this.contentType);
            string policy_foot = string.Format("\n/{0}/{1}", this._OBSbucketName, targetObject);
            //第一步：要先对body和header部分签名
            //策略的头部+"\n"+请求资源的MIME类型   + "\n"+"\n"+该请求要访问的资源
            string TimeStr = "";
            string Signature = string.Empty;
            // Without a preSignature, the signature and its date come from get_assign. With one,
            // the caller's sigTime becomes the Date, or, if sigTime is empty, the current UTC time
            // in RFC 1123 ("R") form.
            if (string.IsNullOrEmpty(preSignature))
            {
                Signature = this.get_assign(policy_head, policy_foot, ref TimeStr,false);
                if (string.IsNullOrEmpty(Signature))
                {
                    if (myFileStream != null)
                    {
                        myFileStream.Close();
                    }
                    InfoLog.Write("获取签名失败: " + errMsg, false);
                    return false;
                }
            }
            else
            {
                Signature = preSignature;
                if (!string.IsNullOrEmpty(sigTime))
                {
                    TimeStr = sigTime;
                }
                else
                {
                    TimeStr = string.Format("{0:R}", DateTime.UtcNow);
                }                
            }

            if (!string.IsNullOrEmpty(Signature))
            {
                string httpUriStrBase = string.Empty;
                // If Host already starts with the protocol prefix, it is the whole base and the
                // object follows one slash. Otherwise the URL is protocol + bucket.host/object.
                if (this._host.StartsWith(RibbonMain.protocol))
                {
                    httpUriStrBase = string.Format("{0}{1}{2}", this._host, this._host.EndsWith("/") ? "" : "/", targetObject);
                }
                else
                {
                    httpUriStrBase = string.Format(RibbonMain.protocol + "{0}.{1}/{2}", this.OBSBucketName, this._host, targetObject);
                }          
               
         
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(httpUriStrBase);
                // For HTTPS the process-wide ServicePointManager certificate callback is replaced
                // with RibbonMain.CheckValidationResult, which also affects later HTTPS requests
                // in the process. This request is also set to HTTP/1.0.
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                Stream newStream = null;

                try
                {
                    // ContentLength must be set before GetRequestStream. Date is parsed from the
                    // signing time so the sent header carries the time that was signed.
                    request.ContentLength = myFileStream.Length;
                    request.KeepAlive = false;
                    request.Date = DateTime.Parse(TimeStr);
                    if(!string.IsNullOrEmpty(this.CookieInfo))
                    {
                        request.Headers.Add("Cookie", this.CookieInfo);
                    }
                    

                    request.Method = "PUT";
                    request.ContentType = contentType;
                    request.Headers.Add("Authorization: OBS " + this.OBSAccessKeyId  + ":" + Signature);
                     
                    newStream = request.GetRequestStream();
                    // Copies the file in 1,048,576-byte reads; the loop goes on while a read fills
                    // the buffer, so a short read ends it. j is the percent sent, e.g. 3 MiB of 10
                    // MiB gives 30, and is only written to the console.
                    int BufSize = 1048576;
                    byte[] buf = new byte[BufSize];
                    long cl = 0;
                    int j = 0;
                    long newSendFileSize = 0;
                    do
                    {
                        //每次读1MB
                        cl = myFileStream.Read(buf, 0, BufSize);
                        newSendFileSize += cl;
                        j = (int)((newSendFileSize * 100) / myFileStream.Length);
                        newStream.Write(buf, 0, (int)cl);
                        Console.WriteLine(string.Format("{0,3}", j));
                    } while (cl >= BufSize);

                }
                catch (Exception ex)
                {
                    // A failure while writing the body is recorded in errMsg but does not return
                    // here; the code still calls GetResponse below, and it is that call's failure
                    // that returns false.
                    errMsg = ex.Message;
                    InfoLog.Write("uploadFile失败001：" + ex.Message + "位置：" + ex.StackTrace, false);
                }
                finally
                {
                    // The file and the request stream are closed on every path. Closing the
                    // request stream ends the body before GetResponse is called.
                    try
                    {
                        if (myFileStream != null)
                        {
                            myFileStream.Close();
                        }
                        if (newStream != null)
                        {
                            try
                            {
                                newStream.Close();
                            }
                            catch
                            {

                            }
                        }
                    }
                    catch (Exception eee)
                    {
                        InfoLog.Write("uploadFile失败004：" + eee.Message + "位置：" + eee.StackTrace, false);
                    }
                }

                string ETag = "";
                HttpWebResponse myResponse = null;
                try
                {
                    // An error status from the server surfaces as a WebException. When it carries
                    // a response, the server's error body is read and appended to errMsg.
                    myResponse = request.GetResponse() as HttpWebResponse;
                }
                catch (WebException wex)
                {
                    if (wex.Response == null)
                    {
                        errMsg = wex.Message;
                    }
                    else
                    {
                        Stream SrcStream = wex.Response.GetResponseStream();
                        string ret = get_httpResult(SrcStream);
                        errMsg +=  ret;
                    }


                    InfoLog.Write("OBSuploadFile失败002：" + wex.Message + "位置：" + wex.StackTrace, false);
                    return false;
                }
                catch (Exception ex)
                {
                    errMsg += ex.Message;
                    InfoLog.Write("OBSuploadFile失败002：" + ex.Message + "位置：" + ex.StackTrace, false);
                    return false;
                }

                if (myResponse != null)
                {
                    // Reads the ETag response header as the success marker before closing the
                    // response.
                    ETag = myResponse.Headers.Get("ETag");
                    myResponse.Close();
                    if (ETag == "")
                    {
                        errMsg += "上传失败。";
                        InfoLog.Write("OBSuploadFile失败003：获取ETag为空"  , false);
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                return true;

            }
            else
                return false;
        }

        public static bool GMTStrParse(string gmtStr, out DateTime gmtTime)
        {
            CultureInfo thisCult = new CultureInfo("en-US");
            bool succ = DateTime.TryParseExact(gmtStr, "r", thisCult, DateTimeStyles.None, out gmtTime);
            return succ;
        }
        /// <summary> 
        /// 上传大文件，自动分片上传 
        /// </summary> 
        /// <param name="LocalFile">文件路径</param> 
        /// <param name="TargetObject">上传的Object路径（包括Object名）</param> 
        /// <returns></returns> 
        public bool uploadLargeFile(string localFile, string targetObject, ref string errMsg)
        {

            // Sends the file in three stages: get an upload id, send each part, then post the list
            // of part numbers with their ETags.
            FileInfo info = new FileInfo(localFile);
            long filelen = info.Length;
            string err = "";
            // An empty upload id means initiation failed, and err then holds the reason.
            string uploadID = this.get_uploadID(targetObject, ref err);
            if (uploadID == "")
            {
                errMsg = err;
                return false;
            }

            // The part count is the ceiling of the file length over 52,428,800 bytes. For example,
            // a 1,030 MiB file gives 20.6, which becomes 21 parts, the last one 30 MiB.
            long partLen = 50 * 1024 * 1024;
            double filelend = Convert.ToDouble(filelen);
            double partLend = Convert.ToDouble(partLen);
            int partCount = Convert.ToInt32(Math.Ceiling(filelend / partLend));

            string ETag = "";
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml("<CompleteMultipartUpload/>");
            XmlNode CompleteMultipartUpload = xdoc.SelectSingleNode("CompleteMultipartUpload");

            // iCount is a budget of three failed part attempts shared by the whole file, not one
            // per part. A failure decrements i so the same part is sent again, and the third
            // failure overall ends the upload with that part's error.
            int iCount = 3;
            for (int i = 0; i < partCount; i++)
            {
                // Ranges are inclusive: part 0 covers 0..52,428,799, part i starts at i × 50 MiB,
                // and the last end is clipped to filelen − 1.
                long startPos = i * partLen;
                long endPos = (i + 1) * partLen - 1;
                if (endPos > (filelen - 1)) endPos = filelen - 1;
                err = "";
                bool uploadState = uploadPart(localFile, targetObject, uploadID, i, startPos, endPos, ref ETag, ref err);
                if (!uploadState)
                {
                    i--;
                    iCount--;
                    if (iCount == 0)
                    {
                        errMsg = err;
                        return false;
                    }
                    continue;
                }

                // Only parts that succeed get an entry. Each is numbered i+1 to match the 1-based
                // partNumber that uploadPart sends, and carries the ETag it returned.
                XmlNode Part = xdoc.CreateElement("Part");
                XmlNode PartNumber = xdoc.CreateElement("PartNumber");
                PartNumber.InnerText = (i + 1).ToString();
                XmlNode ETagStr = xdoc.CreateElement("ETag");
                ETagStr.InnerText = ETag;

                Part.AppendChild(PartNumber);
                Part.AppendChild(ETagStr);
                CompleteMultipartUpload.AppendChild(Part);
            }

            // The XML is saved as indented UTF-8 into memory, then the stream is rewound and read
            // back as the request body string.
            MemoryStream stream = new MemoryStream();
            XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
            xmlWriter.Formatting = Formatting.Indented;
            xdoc.Save(xmlWriter);
            StreamReader xmlReader = new StreamReader(stream, Encoding.UTF8);
            stream.Position = 0;
            string completeXMLStr = xmlReader.ReadToEnd();
            xmlReader.Close();
            stream.Close();

            err = "";
            // The ETag that completeUpload returns is not used; only a non-empty err marks
            // failure.
            this.completeUpload(targetObject, uploadID, filelen, completeXMLStr, ref err);
            if (err != "")
            {
                errMsg = err;
                return false;
            }

            return true;
        }

        /// <summary>  
        /// 获取上传任务ID 
        /// </summary> 
        /// <param name="targetObject">上传的Object路径（包括Object名）</param> 
        /// <returns>uploadID</returns> 
        public string get_uploadID(string targetObject, ref string errMsg)
        {
            // Returns "" when initiation fails, with errMsg set to the signing failure, the
            // WebException message or the server's error body.
            string uploadID = "";

            // A POST to object?uploads starts the multipart upload. The signed resource carries
            // the same ?uploads suffix. Unlike uploadFile, the URL here always uses the
            // bucket.host form.
            string query_param = "uploads";
            string uri = string.Format(RibbonMain.protocol + "{0}.{1}/{2}?{3}", this.OBSBucketName, this._host, targetObject, query_param);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                request.ProtocolVersion = HttpVersion.Version10;
            }
            string dateValue = System.DateTime.Now.ToString();
            if(!string.IsNullOrEmpty(this.CookieInfo))
            {
                request.Headers.Add("Cookie", this.CookieInfo);
            }
            
            request.KeepAlive = false;
            request.Method = "POST";
            request.ContentType = contentType;
            //获取授权
            string policy_head = string.Format("POST\n{0}\n{1}\n", "", this.contentType);
            string policy_foot = string.Format("\n/{0}/{1}?uploads", this.OBSBucketName, targetObject);
            //要先对body和header部分签名
            //策略的头部+"\n"+请求的类型+"\n"  + "\n"    +从主机开始之后的整个URL
            string TimeStr = "";
            string Signature = this.get_assign(policy_head, policy_foot, ref TimeStr, false);
            if (string.IsNullOrEmpty(Signature))
            {
                errMsg = "获取签名失败";
                return uploadID;
            }
            request.Date = DateTime.Parse(TimeStr);
            request.Headers.Add("Authorization:OBS " + this.OBSAccessKeyId + ":" + Signature);
           
            HttpWebResponse response = null;
            try
            {
                response = request.GetResponse() as HttpWebResponse;
            }
            catch (WebException ewex)
            {
                if (ewex.Response == null)
                {
                    errMsg = ewex.Message;
                    return uploadID;
                }
                Stream SrcStream = ewex.Response.GetResponseStream();
                String ret = get_httpResult(SrcStream);
                errMsg = ret;
                return uploadID;
            }

            Stream receiveStream = response.GetResponseStream();
            String result = get_httpResult(receiveStream);

            response.Close();
            // The id is taken from the response XML; see getTextFromXml for how the node is
            // chosen.
            uploadID = this.getTextFromXml(result, "//InitiateMultipartUploadResult/UploadId");
            return uploadID;
        }

        /// <summary>  
        /// 分片上传  
        /// </summary> 
        /// <param name="LocalFile">文件路径</param> 
        /// <param name="TargetObject">上传的Object路径（包括Object名）</param> 
        /// <param name="UploadID">上传任务ID</param> 
        /// <param name="partNum">当前分片次序</param> 
        /// <param name="startPos">起始点</param> 
        /// <param name="endPos">结束点</param> 
        /// <param name="ETag">生成的ETag</param> 
        /// <returns>成功上传指定分片是否成功</returns> 
        public bool uploadPart(string localFile, string targetObject, string uploadID, int partNum, long startPos, long endPos, ref string ETag, ref string errMsg)
        {
            // This header is both sent with the request and placed in the foot of the
            // string-to-sign, before the resource. It holds the inclusive range, e.g.
            // "bytes=0-52428799" for part 0.
            string x_obs_header = string.Format("x-obs-copy-source-range:bytes={0}-{1}", startPos, endPos);//按照info排序要求

            string policy_head = string.Format("PUT\n{0}\n{1}\n", "", contentType);
            // partNumber in the signed resource and in the URL is partNum + 1, because the caller
            // counts parts from 0.
            string policy_foot = string.Format("\n{0}\n/{1}/{2}?partNumber={3}&uploadId={4}", x_obs_header, this._OBSbucketName, targetObject, partNum + 1, uploadID);


            //先签名
            string TimeStr = "";
            string Signature = this.get_assign(policy_head, policy_foot, ref TimeStr, false);
            if (string.IsNullOrEmpty(Signature))
            {
                errMsg = "获取签名失败";
                return false;
            }

            //再上传
            string uri = string.Format(RibbonMain.protocol + "{0}.{1}/{2}?partNumber={3}&uploadId={4}", this._OBSbucketName, this._host, targetObject, partNum + 1, uploadID);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                request.ProtocolVersion = HttpVersion.Version10;
            }
            string dateValue = System.DateTime.Now.ToString();
            request.KeepAlive = false;
            if (!string.IsNullOrEmpty(this.CookieInfo))
            {
                request.Headers.Add("Cookie", this.CookieInfo);
            }
            
            request.Method = "PUT";
            request.ContentType = contentType;
            request.Date = DateTime.Parse(TimeStr);
            request.Headers.Add(x_obs_header);
            request.Headers.Add("Authorization:OBS " + this.OBSAccessKeyId  + ":" + Signature);

            Stream RequestStream = request.GetRequestStream();
            FileStream fileStream = new System.IO.FileStream(localFile, FileMode.Open, FileAccess.Read);
            int BufSize = 1024 * 1024;
            byte[] buf = new byte[BufSize];
            // Reading starts at startPos. When a read passes endPos, the count is trimmed so the
            // write stops at endPos. For part 0, the read that reaches position 52,428,800 trims
            // 52,428,800 − 52,428,799 − 1 = 0 bytes and sends all 1,048,576. The next read is
            // trimmed to 0, which ends the loop.
            fileStream.Position = startPos;
            long cl = 0;

            do
            {
                cl = fileStream.Read(buf, 0, BufSize);
                if (fileStream.Position > endPos)
                {
                    cl -= fileStream.Position - endPos - 1;
                }
                RequestStream.Write(buf, 0, (int)cl);
            } while (cl >= BufSize);
            fileStream.Close();
            RequestStream.Close();

            HttpWebResponse response;
            try
            {
                response = request.GetResponse() as HttpWebResponse;
            }
            catch (WebException ewex)
            {
                if (ewex.Response == null)
                {
                    errMsg = ewex.Message;
                    return false;
                }
                Stream SrcStream = ewex.Response.GetResponseStream();
                String ret = get_httpResult(SrcStream);
                errMsg = ret;
                return false;
            }

            // The part's ETag is returned through the ref parameter for uploadLargeFile to put in
            // the completion XML.
            ETag = response.Headers.Get("ETag");//获取HTTP response头域ETag的值，该值是上传Part的MD5校验码值
            response.Close();
            if (ETag == "")
            {
                return false;
            }
            return true;
        }

        /// <summary> 
        /// 上传完成大文件 
        /// </summary> 
        /// <param name="TargetObject">上传的Object路径（包括Object名）</param> 
        /// <param name="UploadID">上传任务ID</param> 
        /// <param name="fSize">文件的大小</param> 
        /// <param name="uploadXml">具体分片记录的xml字符串</param> 
        /// <returns>整个文件(不包括分块)的ETAG值</returns> 
        public string completeUpload(string targetObject, string uploadID, long fSize, string uploadXml, ref string errMsg)
        {
            // The signed resource is /bucket/object?uploadId=<id>, and the request posts the part
            // list collected by uploadLargeFile.
            string policy_head = string.Format("POST\n{0}\n{1}\n", "", this.contentType);
            string policy_foot = string.Format("\n/{0}/{1}?uploadId={2}", this._OBSbucketName, targetObject, uploadID);

            string TimeStr = "";
            string Signature = this.get_assign(policy_head, policy_foot, ref TimeStr, false);
            if (!string.IsNullOrEmpty(Signature))
            {
                string uri = string.Format(RibbonMain.protocol + "{0}.{1}/{2}?&uploadId={3}", this._OBSbucketName, this._host, targetObject, uploadID);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                // The request waits at most 30,000 ms. Proxy null sends it directly, and
                // DefaultConnectionLimit is a process-wide setting raised to 50 here.
                request.Timeout = 30000;
                request.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                request.Accept = "*/*";
                if (!string.IsNullOrEmpty(this.CookieInfo))
                {
                    request.Headers.Add("Cookie", this.CookieInfo);
                }
                
                string dateValue = System.DateTime.Now.ToString();
                request.KeepAlive = false;
                request.Date = DateTime.Parse(TimeStr);
                request.Method = "POST";
                request.ContentType = contentType;
                request.Headers.Add("Authorization:OBS " + this.OBSAccessKeyId + ":" + Signature);
                request.Proxy = null;
                ServicePointManager.DefaultConnectionLimit = 50;
                // The body bytes come from Encoding.Default, and ContentLength is the count of
                // those bytes rather than the string length.
                byte[] xmlbytes = Encoding.Default.GetBytes(uploadXml);
                request.ContentLength = xmlbytes.Length;
                Stream RequestStream = request.GetRequestStream();
                RequestStream.Write(xmlbytes, 0, xmlbytes.Length);
                RequestStream.Close();

                HttpWebResponse response = null;
                try
                {
                    response = request.GetResponse() as HttpWebResponse;
                }
                catch (WebException ewex)
                {
                    if (ewex.Response == null)
                    {
                        errMsg = ewex.Message;
                        // Returns null after a WebException and "" after a signing failure, both
                        // with errMsg set; uploadLargeFile only looks at errMsg.
                        return null;
                    }
                    Stream SrcStream = ewex.Response.GetResponseStream();
                    String ret = get_httpResult(SrcStream);
                    errMsg = ret;
                    return null;
                }

                Stream receiveStream = response.GetResponseStream();
                String result = get_httpResult(receiveStream);

                response.Close();
                string fileETag = getTextFromXml(result, "//CompleteMultipartUploadResult/ETag");
                return fileETag;
            }
            else
            {
                errMsg = "获取签名失败";
                return "";
            }
        }

        /// <summary> 
        /// 通过节点路径，返回Xml中节点的值  
        /// </summary>  
        /// <param name="xmlStr">xml字符串</param> 
        /// <param name="nodePath">以"/"分割的节点路径字符串</param>        
        /// <returns></returns> 
        private string getTextFromXml(string xmlStr, string nodePath)
        {
            // Paths[0] is the root name, since RemoveEmptyEntries drops the leading slashes, and
            // it is compared with each top-level node. The text returned is the inner text of that
            // node's last child; later path segments are not consulted.
            string retStr = "";
            XmlDocument doc = new XmlDocument();
            try
            {
                string[] Paths = nodePath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                doc.LoadXml(xmlStr);
                XmlNodeList xns = doc.ChildNodes;
                foreach (XmlNode xnn in xns)
                {
                    if (xnn.Name.Equals(Paths[0]) == true)
                    {
                        retStr = xnn.LastChild.InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse errors are logged and "" is returned.
                InfoLog.Write("getTextFromXml_err_001：解析分片上传ID出错-" + ex.Message, true);
            }
            return retStr;
        }

        /// <summary>  
        /// 读取Http请求返回结果 
        /// </summary> 
        /// <param name="receiveStream"></param> 
        /// <returns></returns> 
        private string get_httpResult(Stream receiveStream)
        {
            // Reads the whole body as UTF-8 in 256-character chunks until Read returns 0. Closing
            // the reader also closes the response stream. Callers use it to read error bodies, or
            // only to drain a body before reading headers.
            Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
            StreamReader readStream = new StreamReader(receiveStream, encode);

            char[] read = new char[256];
            int count = readStream.Read(read, 0, 256);
            String res = "";

            while (count > 0)
            {
                res += new String(read, 0, count);
                count = readStream.Read(read, 0, 256);
            }

            readStream.Close();
            return res;
        }

        /// <summary>
        /// Returns 0 when the GET succeeds and the comma-separated bucket header has an entry at
        /// index nType; that entry becomes the bucket name. Otherwise returns -1, with any
        /// exception message appended to errMsg.
        /// </summary>
        public int get_OBSInfo(ref string errMsg, int nType)
        {
            int ret = 0;

            string TimeStr = Guid.NewGuid().ToString("N");

            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream SrcStream = null;
            string result = string.Empty;
            string bucket = string.Empty;
            string[] bucketArr = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(this._obsInfoURL);
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                request.KeepAlive = false;
                request.Method = "GET";
                request.Proxy = null;
                if(!string.IsNullOrEmpty(this.CookieInfo))
                {
                    request.Headers.Add("Cookie", this.CookieInfo);
                }
                

                response = request.GetResponse() as HttpWebResponse;
                SrcStream = response.GetResponseStream();
                // The body is read and discarded; the values come from the ID and bucket response
                // headers. The ID is stored before the bucket check, so it changes even when -1 is
                // returned.
                this.get_httpResult(SrcStream);
                this.OBSAccessKeyId = response.Headers["ID"];
                bucket = response.Headers["bucket"];
                if (!string.IsNullOrEmpty(bucket))
                {
                    // For example, a bucket header "a,b,c" with nType 1 selects "b". nType 3 or -1
                    // returns -1 and leaves the bucket name unchanged.
                    bucketArr = bucket.Split(',');
                    if (nType < 0 || nType > bucketArr.Length - 1)
                    {
                        ret = -1;
                    }

                    else
                    {
                        this._OBSbucketName = bucketArr[nType];
                    }
                }
                else
                {
                    ret = -1;
                }
            }
            catch (Exception ex)
            {
                errMsg += ex.Message;
                ret = -1;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }



            return ret;
        }


        /// <summary>
        /// Posts head and foot as the form fields policy_pre and policy_next to OBSSignatureURL.
        /// Returns the Signature response header and writes the DateTime header to signatureTime,
        /// which callers put in the Date header. Any exception returns "".
        /// </summary>
        private string get_assign(string policy_head, string policy_foot, ref string signatureTime, bool isUtf8 = false)
        {
            try
            {
                string TimeStr = Guid.NewGuid().ToString("N");

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this.OBSSignatureURL);
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                request.KeepAlive = false;
                if(!string.IsNullOrEmpty(this.CookieInfo))
                {
                    request.Headers.Add("Cookie", this.CookieInfo);
                }
                
                request.Method = "POST";//post
                request.ContentType = "application/x-www-form-urlencoded";
                // The values are joined without URL encoding, so the newlines and slashes of the
                // string-to-sign enter the UTF-8 body as they are.
                string parameter = "policy_pre=" + policy_head + "&policy_next=" + policy_foot; 

                Stream RequestStream = request.GetRequestStream();
                byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(parameter);
                RequestStream.Write(plainBytes, 0, plainBytes.Length);
                RequestStream.Close();

                HttpWebResponse response = response = request.GetResponse() as HttpWebResponse;
                Stream SrcStream = response.GetResponseStream();
                // The body is drained and ignored. If the Signature header is absent, the result
                // is null, which callers catch with IsNullOrEmpty just like "".
                get_httpResult(SrcStream);
                string Signature = response.Headers["Signature"];
                signatureTime = response.Headers["DateTime"];
                response.Close();
                return Signature;
            }
            catch (Exception ex)
            {
                return "";
            }
        }
        

        /// <summary>
        /// 身份验证
        /// </summary>
        /// <param name="SignatureContent"></param>
        /// <returns></returns>
        public int get_assign(string signatureContent, ref string signatureReturn, ref string errMsg, bool useGzip = false, bool useBase64 = false)
        {
             // Posts signatureContent to BatchSignatureURL and returns the raw reply text in
             // signatureReturn. Returns 0 on success, 1 for null or empty input, and 5 on any
             // exception with errMsg set.
             if (string.IsNullOrEmpty(signatureContent))
            {
                errMsg = "get_assign 批量: ErrorNullParameters";
                return 1;
            }
            int result = 0;
  
            string TimeStr = Guid.NewGuid().ToString("N");

            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream RequestStream = null;
            Stream SrcStream = null;
            GZipStream stream = null;
            StreamReader gZipReader = null;
            string jsonResult = string.Empty;
            byte[] byteArray = null;
            byte[] gZipBuffer = null;

            try
            {
                InfoLog.Write("本次要签名字符串为:" + signatureContent, false);

                request = (HttpWebRequest)WebRequest.Create(this.BatchSignatureURL);//请求的URL
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                if(!string.IsNullOrEmpty(this.CookieInfo))
                {
                    request.Headers.Add("Cookie", this.CookieInfo);
                }
                
                request.Method = "POST";//POST
                request.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                request.Accept = "*/*";
                if(!string.IsNullOrEmpty(this.CookieInfo))
                {
                    request.Headers.Add("Cookie", this.CookieInfo);
                }
                
                request.ContentType = "text/html";//格式为http/html
                request.Proxy = null;

                // Content-Encoding: gzip is declared only when useGzip is set, matching the body
                // built below.
                if (useGzip)
                {
                    request.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }


                byteArray = System.Text.Encoding.UTF8.GetBytes(signatureContent);

                byte[] byteArrayUtf8 = System.Text.Encoding.UTF8.GetBytes(signatureContent);
                // useGzip wins over useBase64. Both build "sign_json=" plus the Base64 of the
                // UTF-8 text: "ab" gives "sign_json=YWI=". With useGzip that string goes through
                // ZipUtils.GZipCompressString2; with only useBase64 it is sent as UTF-8 bytes.
                // Otherwise the raw UTF-8 text is sent.
                if (useGzip)
                {
                    string jsonUtf8xx =  Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(signatureContent));
                    gZipBuffer = ZipUtils.GZipCompressString2("sign_json=" +jsonUtf8xx);
                    InfoLog.Write(string.Format("<{0}>", "sign_json=" + jsonUtf8xx) , false);
                }
                else if (useBase64)
                {
                    gZipBuffer = System.Text.Encoding.UTF8.GetBytes(string.Format("sign_json={0}",Convert.ToBase64String(byteArray)));
                }
                else
                {
                    gZipBuffer = byteArray;
                }


                // ContentLength is the length of the final byte array, after compression when
                // useGzip is set.
                request.ContentLength = gZipBuffer.Length;
                RequestStream = request.GetRequestStream();
                RequestStream.Write(gZipBuffer, 0, gZipBuffer.Length);
                RequestStream.Close();
               
                response = request.GetResponse() as HttpWebResponse; //接收响应报文
                SrcStream = response.GetResponseStream();

                // 返回压缩过的数据
                if (response.ContentEncoding.ToLower().Contains("gzip"))  //解压
                {
                    stream = new GZipStream(SrcStream, CompressionMode.Decompress);
                    gZipReader = new StreamReader(stream, System.Text.Encoding.GetEncoding("utf-8"));
                }
                else
                {
                    gZipReader = new StreamReader(SrcStream, System.Text.Encoding.GetEncoding("utf-8"));
                }

                signatureReturn =  gZipReader.ReadToEnd();




                InfoLog.Write("本次签名字符串长度为:" + signatureReturn.Length, false);

            }
            catch (WebException wex)
            {
                errMsg = wex.Message;
                result = 5;
            }
            catch (Exception ex2)
            {
                errMsg = ex2.Message;
                result = 5;
            }
            finally
            {
                // Runs on every path. The request stream may already be closed, and closing the
                // response and the readers releases the connection and the decompression stream.
                if (RequestStream != null)
                {
                    RequestStream.Close();
                }
                if (response != null)
                {
                    response.Close(); ;
                }
                if (gZipReader != null)
                    gZipReader.Close();
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return result; ;
        }
    }
}
