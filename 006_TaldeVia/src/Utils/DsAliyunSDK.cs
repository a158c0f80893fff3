/*
 * Uploads local files to an object storage bucket, getting the signature for each request from a
 * remote signing service instead of computing it locally. The constructor builds the storage host
 * and the signing and info endpoints. get_OSSInfo then fills the access key id and bucket name,
 * and CookieInfo is sent to the info and signing endpoints, so these must be set before any
 * upload. uploadFile sends files of up to 5 MB in one signed PUT and passes larger ones to
 * uploadLargeFile. uploadLargeFile starts a multipart upload through get_uploadID, sends 5 MB
 * parts with uploadPart and joins them with completeUpload. Its progress is saved in XML files in
 * the temp directory, so a later call for the same target and an unchanged file resumes after the
 * last finished part. The public counters allsize and cursize carry the byte progress across all
 * these calls.
 */
using TaldeVia.Signatures;
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Xml;
using System.Windows.Forms;
using System.Web;
using System.IO.Compression;

namespace TaldeVia.Utils
{
    /// <summary>
    /// One instance holds the endpoints, credentials, cookie and progress counters, and every
    /// request method reads them. Configure an instance fully before uploading.
    /// </summary>
    public class DsAliyunSDK
    {
        /// <summary>
        /// 获取批量签名的网络地址
        /// </summary>
        public string BatchSignatureURL;

        /// <summary>
        /// 单个签名的网络地址
        /// </summary>
        public string SignatureURL
        {
            get { return _SignatureURL; }
            set
            {
                _SignatureURL = value;
            }
        }

        /// <summary>
        /// Stays empty unless the constructor gets a base URI. With an empty value,
        /// WebRequest.Create throws, and the signature-fetching get_assign overloads report that as
        /// a failure.
        /// </summary>
        private string _SignatureURL = "";

        /// <summary>
        /// OssInfo的网络地址
        /// </summary>
        public string OssInfoURL
        {
            get { return _OssInfoURL; }
            set
            {
                _OssInfoURL = value;
            }
        }

        /// <summary>
        /// Stays empty unless the constructor gets a base URI. With an empty value, get_OSSInfo
        /// catches the exception from WebRequest.Create and returns -1.
        /// </summary>
        private string _OssInfoURL = "";

        /// <summary>
        /// OSS 的帐户访问ID
        /// </summary>
        public string OSSAccessKeyId
        {
            get { return _OSSAccessKeyId; }
            set
            {
                _OSSAccessKeyId = value;
            }
        }

        /// <summary>
        /// Filled by get_OSSInfo from the "ID" response header. It is placed before the signature
        /// in the "Authorization:OSS id:signature" header of every storage request.
        /// </summary>
        private string _OSSAccessKeyId = "";

        /// <summary>
        /// OSS的 访问机器IP
        /// </summary>
        public string Host
        {
            get { return _host; }
            set
            {
                _host = value;
            }
        }

        private string _host = "";

        /// <summary>
        /// OSS的目标桶
        /// </summary>
        public string BucketName
        {
            get { return _bucketName; }
            set
            {
                _bucketName = value;
            }
        }

        /// <summary>
        /// Chosen by get_OSSInfo from a comma-separated list. It is the first label of every
        /// request host name and the first segment of every signed resource string.
        /// </summary>
        private string _bucketName = "";

        /// <summary>
        /// 是否已经读取到Bucket 信息。
        /// </summary>
        public bool SuccGetInfo
        {
            get { return _succGetInfo; }
            set
            {
                _succGetInfo = value;
            }
        }

        private bool _succGetInfo = false;

        // Content type should have value .
        private string contentType = "application/octet-stream";

        /// <summary>
        /// 总文件大小
        /// </summary>
        public long allsize = 0, cursize = 0, sumfilesize = 0;

        /// <summary>
        /// Cookie信息
        /// </summary>
        public string CookieInfo
        {
                 // Sent as the Cookie header to the info and signing endpoints. The constructor
                 // sets it to empty, so the caller must assign it after login.
                 set;
                 get;
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="host">OSS的服务器地址</param>
        /// <param name="ossActionBaseURI">Action URL的网络地址前缀</param>
        /// <param name="useSignatureTimeSpan">使用批量签名方式</param>
        public DsAliyunSDK(string host = "", string ossActionBaseURI = "", bool useSignatureTimeSpan = false)
        {
            // Chooses both the signing endpoint below and the way the private get_assign reads the
            // signing reply: from headers, or from a serialized SignatureInfo body.
            UseSignatureTimeSpan=useSignatureTimeSpan;

            CookieInfo = string.Empty;

            if (host != "")
            {
                this.Host = host;
                this.Host = this.Host.StartsWith("http://") ? this.Host.Substring("http://".Length) : this.Host;
                this.Host = this.Host.EndsWith("/") ? this.Host.Substring(0 , this.Host.Length - 1) : this.Host;
            }

            if (ossActionBaseURI != "")
            {
                string baseUri = (ossActionBaseURI.StartsWith("http://") ? ossActionBaseURI :
                                    "http://" + ossActionBaseURI) + (ossActionBaseURI.EndsWith("/") ? "" : "/");

                if (UseSignatureTimeSpan == false)
                {
                    SignatureURL = baseUri + "evredor_yy/ypt/uploadres/getSignature";
                }
                else
                {
                    SignatureURL = baseUri + "evredor_yy/ypt/uploadres/batchGetSignature";
                }

                // The batch endpoint is set whichever mode is chosen, because the public
                // get_assign overload always posts there.
                BatchSignatureURL = baseUri + "evredor_yy/ypt/uploadres/batchGetSignature";
                OssInfoURL = baseUri + "evredor_yy/ypt/uploadres/getOssInfo";
            }
           

        }

        /// <summary>
        /// 获取签名的时间
        /// </summary>
        public bool GetSignatureSpan=false;

        /// <summary>
        /// 签名的时间
        /// </summary>
        public DateTime TimeSignature;

        /// <summary>
        /// 签名的有效时间（单位:秒）
        /// </summary>
        public long SignatureLastTime=0;

        /// <summary>
        /// 使用批量得到
        /// </summary>
        public bool UseSignatureTimeSpan = false;

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="localFile">本地文件路径，不能为空</param>
        /// <param name="targetObject">目标文件名，不能为空</param>
        public bool uploadFile(string localFile, string targetObject, ref string errMsg, string preSignature = "" , string sigTime = "")
        {
            // The file is opened before the size check. Anything over 5,242,880 bytes closes the
            // stream and goes to the multipart path.
            FileStream fStream = new FileStream(localFile, FileMode.Open, FileAccess.Read );
            if (fStream.Length > 5 * 1024 * 1024)
            {
                fStream.Close();
                return uploadLargeFile(localFile, targetObject, 5, ref errMsg);
            }

            // 待签名重点验证参数
            string content_md5 = "";
            // The signing service receives this head (verb, empty Content-MD5, content type) and
            // the foot separately. It returns the date it placed between them, and that date must
            // be sent as the request Date. For bucket "b" and target "d/f", the foot is
            // "\n/b/d/f".
            string policy_head = String.Format("PUT\n{0}\n{1}\n",
                        content_md5, contentType);
            string policy_foot = String.Format("\n/{0}/{1}",
                            this._bucketName, targetObject);

            // get date
            string signatureTime = "";
            string signature = string.Empty;
            int res = 0;
            // A caller-supplied signature, for example one from the batch get_assign, skips the
            // signing round trip. Its time comes from sigTime, or else from the current UTC time
            // in RFC 1123 ("R") form.
            if (string.IsNullOrEmpty(preSignature))
            {
                res = get_assign(policy_head, policy_foot, ref signature, ref signatureTime, ref errMsg, false);

                // get_assign has already put the reason into errMsg. The stream is closed here
                // because the method returns before the finally block below exists.
                if (0 != res)
                {
                    if (fStream != null)
                    {
                        fStream.Close();
                    }

                    InfoLog.Write("获取签名失败: " + errMsg);
                    return false;
                }
            } else {
                signature = preSignature;

                if (!string.IsNullOrEmpty(sigTime))
                {
                    signatureTime = sigTime;
                }
                else
                {
                    signatureTime = string.Format("{0:R}", DateTime.UtcNow);
                }
            }


            // 创建http请求
            string r_url = string.Format("http://{0}.{1}/{2}", _bucketName, _host, targetObject);
            ServicePointManager.DefaultConnectionLimit = 50;
            GC.Collect();
            HttpWebRequest oriReq = (HttpWebRequest)WebRequest.Create(r_url);

            InfoLog.Write("当前正在上传的url: " + r_url);

            Stream send = null;
            try
            {
                // Setting ContentLength lets the body stream straight to the socket. The Date
                // header must carry the time the signature was made for, or the storage service
                // rejects the request.
                oriReq.ContentLength = fStream.Length;
                oriReq.KeepAlive = false;
                oriReq.Date = DateTime.Parse(signatureTime);
                oriReq.Method = "PUT";
                oriReq.ContentType = contentType;
                oriReq.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);

                // writer post data
                send = oriReq.GetRequestStream();
                // Copies in 1 MiB blocks until Read returns 0. The last pass writes zero bytes.
                int bufferlen = 1048576;
                Byte[] bytes = new Byte[(int)bufferlen];
                Int64 totalbytes = 0;
                Int32 nbytes;
                do
                {
                    nbytes = (Int32)fStream.Read(bytes, 0, bufferlen);
                    send.Write(bytes, 0, (Int32)nbytes);
                    totalbytes += nbytes;
                } while (nbytes != 0);
                // cursize adds up across calls, and the caller must set allsize to the total
                // first. For example, 3,000,000 of 12,000,000 prints " 25". If allsize is zero,
                // the division throws, and the catch below logs the exception.
                cursize += totalbytes;
                Console.WriteLine(String.Format("{0,3}", cursize * 100 / allsize));
                
            }
            catch (Exception e)
            {
                // A failure while writing is only logged. The method still asks for the response,
                // and that response decides the result.
                InfoLog.Write("上传文件到阿里云出错: " + e.Message);
            }
            finally
            {
                if (fStream != null)
                {
                    fStream.Close();
                }
                
                if (send != null)
                {
                    send.Close();
                }
            }


            HttpWebResponse webResponse = null ;
            try
            {
                // HttpWebRequest raises WebException for non-success status codes, so any rejected
                // upload ends here with false.
                webResponse = oriReq.GetResponse() as HttpWebResponse;
            }
            catch (WebException e)
            {
                string result = "小文件 web.GetResponse失败";
                InfoLog.Write(result);
                InfoLog.Write("获取Etag异常: " + e.Message + "_info: " + result  );
                return false;
            }
            // Success is judged by the ETag header that the storage service returns for a stored
            // object.
            string ret_s = webResponse.Headers.Get("ETag");
            webResponse.Close();

            return (ret_s == "") ? false : true;
        }


        /// <summary>
        ///  上传大文件（自动技术分块并上传,大于5M）
        /// </summary>
        /// <param name="localFile">本地文件路径，不能为空</param>
        /// <param name="targetObject">目标文件名，不能为空</param>
        public bool uploadLargeFile(string localFile, string targetObject, int size, ref string errMsg)
        {
            // 获取文件大小
            try
            {
                // The whole multipart flow is inside this try. Any exception is logged and false
                // is returned, and errMsg is left unchanged in that case.
                FileInfo fInfo = new FileInfo(localFile);
                long fSize = fInfo.Length;
                string temMsg = "";

                // 记录错误信息
                XmlDocument doc = new XmlDocument();
                // 记录对象"唯一"guid
                string guid = System.Guid.NewGuid().ToString();

                XmlDocument DSyunXml = new XmlDocument();
                string uploadID;
                string partID;
                XmlNode root;

                if (File.Exists(Path.GetTempPath() + "\\DSuploading.xml"))
                {
                    DSyunXml.Load(Path.GetTempPath() + "\\DSuploading.xml");  //获取xml

                    //DSyun
                    XmlNode blob_node1 = DSyunXml.SelectSingleNode("DSyun");
                }
                else
                {
                    //在xml尾部附加xml头
                    XmlDeclaration xmldecl1 = DSyunXml.CreateXmlDeclaration("1.0", "utf-8", "");
                    DSyunXml.AppendChild(xmldecl1);

                    XmlNode blob_node1 = DSyunXml.CreateElement("DSyun");
                    DSyunXml.AppendChild(blob_node1);
                    DSyunXml.Save(Path.GetTempPath() + "\\DSuploading.xml");
                }

                // Looks up an earlier attempt for the same target object. When several records
                // match, the first in document order is used.
                XmlNode file_node = DSyunXml.SelectSingleNode("//file[@targetObject=\"" + targetObject + "\"]");
                // New upload: a new uploadID is started, and an empty <CompleteMultipartUpload/>
                // part list is saved as {uploadID}.xml. The new record exists only in memory until
                // the first part succeeds and the registry is saved. It is selected again by its
                // guid so later updates change this exact node.
                if (file_node == null)
                {
                    uploadID = get_uploadID(targetObject, ref temMsg);
                    partID = "0";

                    XmlElement blob_node = DSyunXml.CreateElement("file");
                    blob_node.SetAttribute("targetObject", targetObject);
                    blob_node.SetAttribute("localFile", localFile);
                    blob_node.SetAttribute("fileMD5", MD5Util.GetMD5(localFile, 1));
                    blob_node.SetAttribute("uploadID", uploadID);
                    blob_node.SetAttribute("partID", "0");
                    blob_node.SetAttribute("xmlguid", guid);
                    DSyunXml.SelectSingleNode("DSyun").AppendChild(blob_node);
                    file_node = DSyunXml.SelectSingleNode("//file[@xmlguid=\"" + guid + "\"]");

                    doc.LoadXml("<CompleteMultipartUpload/>");
                    root = doc.SelectSingleNode("CompleteMultipartUpload");
                    doc.Save(Path.GetTempPath() + "\\" + uploadID + ".xml");
                }
                else
                {
                    // Resuming needs the same file content. If the MD5 matches, the saved
                    // uploadID, partID and part list are reused. Otherwise a fresh upload is
                    // started and another record is appended, and the older record stays in the
                    // registry.
                    string fileMD5 = file_node.Attributes["fileMD5"].Value;

                    if (MD5Util.GetMD5(localFile, 1) == fileMD5)
                    {
                        uploadID = file_node.Attributes["uploadID"].Value;
                        partID = file_node.Attributes["partID"].Value;

                        doc.Load(Path.GetTempPath() + "\\" + uploadID + ".xml");
                        root = doc.SelectSingleNode("CompleteMultipartUpload");
                    }
                    else
                    {
                        uploadID = get_uploadID(targetObject, ref temMsg);
                        partID = "0";

                        XmlElement blob_node = DSyunXml.CreateElement("file");
                        blob_node.SetAttribute("targetObject", targetObject);
                        blob_node.SetAttribute("localFile", localFile);
                        blob_node.SetAttribute("fileMD5", MD5Util.GetMD5(localFile, 1));
                        blob_node.SetAttribute("uploadID", uploadID);
                        blob_node.SetAttribute("partID", "0");
                        blob_node.SetAttribute("xmlguid", guid);
                        DSyunXml.SelectSingleNode("DSyun").AppendChild(blob_node);
                        file_node = DSyunXml.SelectSingleNode("//file[@xmlguid=\"" + guid + "\"]");
                        doc.LoadXml("<CompleteMultipartUpload/>");
                        root = doc.SelectSingleNode("CompleteMultipartUpload");
                        doc.Save(Path.GetTempPath() + "\\" + uploadID + ".xml");
                    }
                }

                // get_uploadID returns "" when the start of the upload or its signing fails, and
                // the reason it set in temMsg is passed to the caller.
                if (uploadID == "")
                {
                    errMsg = temMsg;
                    return false;
                }

                // 分块大小为5M
                long pireSize = 5 * 1024 * 1024L; // 5MB;
                // Number of parts = ceiling of file size / 5 MiB. For example, a 12 MiB file gives
                // 2.4, so 3 parts, and the last part covers bytes 10,485,760 to 12,582,911.
                double dfSize = Convert.ToDouble(fSize);
                double dpSize = Convert.ToDouble(pireSize);
                // 向上取整算出要分块数量。
                int pireCount = Convert.ToInt32(Math.Ceiling(dfSize / dpSize));
                //保存每块传输成功后的返回值
                string ETag = "";
                InfoLog.Write(System.DateTime.Now.ToString() + " uploadId = \"" + uploadID + "\" fileSize = \"" + fSize + "\"");
                InfoLog.Write(System.DateTime.Now.ToString() + " 文件被分解为 " + pireCount + " 块，每块5M。");
                // The retry budget is shared. Three failures in a row, on the same part or not,
                // abort the upload, and any success resets the budget to three.
                int flag_Max = 3;//当出现传输失败时，有三次重传的机会

                // Starts at the saved partID, so finished parts are skipped on resume. i is
                // zero-based, while the service receives part numbers i+1.
                for (int i = Convert.ToInt32(partID); i < pireCount; i++)
                {
                    // Inclusive byte range of part i. For example, i=1 gives 5,242,880 to
                    // 10,485,759. The last part is clipped to the final byte.
                    long startPos = i * pireSize;
                    long endPos = (i + 1) * pireSize - 1;

                    if (endPos > fSize - 1)
                    {
                        endPos = fSize - 1;
                    }

                    temMsg = "";
                    ETag = "";
                    InfoLog.Write("开始传输第" + (i + 1) + "块");
                    if (!uploadPart(localFile, targetObject, uploadID, i, startPos, endPos, ref ETag, ref temMsg))
                    {
                        // Decrementing i before continue makes the loop's i++ retry the same part.
                        i--;//索引减1,让未成功的块重传
                        flag_Max--;
                        if (flag_Max == 0)
                        {
                            errMsg = temMsg;
                            return false;
                        }
                        continue;
                    }
                    else
                    {
                        flag_Max = 3;//传输成功时便初始化重发次数为三次
                        InfoLog.Write("第" + (i + 1) + "块传输完成！");
                        // Each successful part adds
                        // <Part><PartNumber>n</PartNumber><ETag>…</ETag></Part>. The part list is
                        // saved before partID is advanced in the registry, so the registry never
                        // counts a part that the saved list lacks.
                        XmlNode sub_node = doc.CreateElement("Part");
                        XmlNode partNumberNode = doc.CreateElement("PartNumber");
                        partNumberNode.InnerText = (i + 1).ToString();
                        XmlNode eTagNode = doc.CreateElement("ETag");
                        eTagNode.InnerText = ETag;
                        sub_node.AppendChild(partNumberNode);
                        sub_node.AppendChild(eTagNode);
                        root.AppendChild(sub_node);
                        doc.Save(Path.GetTempPath() + "\\" + uploadID + ".xml");
                        file_node.Attributes["partID"].Value=(i+1).ToString();
                        DSyunXml.Save(Path.GetTempPath() + "\\DSuploading.xml");

                    }
                }

                // The part list is written as indented UTF-8 into memory. Position is reset to 0
                // so the reader starts from the beginning of what doc.Save wrote.
                MemoryStream ms = new MemoryStream();
                XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);
                xtw.Formatting = System.Xml.Formatting.Indented;
                doc.Save(xtw);

                StreamReader sr = new StreamReader(ms, Encoding.UTF8);
                ms.Position = 0;

                string xmlstring = sr.ReadToEnd();

                sr.Close();
                ms.Close();

                temMsg = "";

                // Completion is judged only by temMsg. On success, the part list file and the
                // registry record are removed. On failure, both are kept with partID equal to the
                // part count, so the next call skips the loop and only retries completion.
                completeUpload(targetObject, uploadID, fSize, xmlstring, ref temMsg);
                
                if (temMsg == "")
                {
                    //删除xml
                    File.Delete(Path.GetTempPath() + "\\" + uploadID + ".xml");
                    file_node.ParentNode.RemoveChild(file_node);
                    DSyunXml.Save(Path.GetTempPath() + "\\DSuploading.xml");
                }

                if (temMsg != "")
                {
                    errMsg = temMsg;
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                InfoLog.Write("uploadLargeFile:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// 获取uploadID
        /// </summary>
        /// <returns></returns>
        public string get_uploadID(string targetObject, ref string errMsg)
        {
            // The "?uploads" subresource starts a multipart upload. It appears in both the URL and
            // the signed resource "/bucket/object?uploads".
            string res_remark = "uploads";
            string r_url = string.Format("http://{0}.{1}/{2}?{3}", _bucketName, _host, targetObject, res_remark);

            ServicePointManager.DefaultConnectionLimit = 50;
            GC.Collect();
            HttpWebRequest orireq = (HttpWebRequest)WebRequest.Create(r_url);
            string timeString = System.DateTime.Now.ToString();
            orireq.KeepAlive = false;
            orireq.Method = "POST";
            orireq.ContentType = contentType;
            string content_md5 = "";
            string policy_head = "POST\n" + content_md5 + "\napplication/octet-stream\n";
            string policy_foot = String.Format("\n/{0}/{1}?uploads", this._bucketName,
                targetObject);
            // get date
            string signatureTime = "";


            string signature = string.Empty;
            int res = get_assign(policy_head, policy_foot, ref signature, ref signatureTime, ref errMsg, false);

            // get_assign has set errMsg. The empty return tells uploadLargeFile that the upload
            // could not be started.
            if (0 != res)
            {
                return string.Empty;
            }

            orireq.Date = DateTime.Parse(signatureTime);
            orireq.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);
            HttpWebResponse webresponse = null;
            try
            {
                webresponse = orireq.GetResponse() as HttpWebResponse;
            }
            catch (WebException e)
            {
                // The service's error body, read as text, becomes errMsg so the caller can report
                // why the start was refused.
                Stream receiveStream1 = e.Response.GetResponseStream();
                string result = get_httpResult(receiveStream1);
                errMsg = result;
                InfoLog.Write("get_uploadID:" + result);
                return "";

            }
            Stream recevestream = webresponse.GetResponseStream();
            string httpresult = get_httpResult(recevestream);
            webresponse.Close();
            // Takes the UploadId from the InitiateMultipartUploadResult reply. If that element is
            // missing, the result is "".
            return getTextFromXml(httpresult, "//InitiateMultipartUploadResult/UploadId");

        }
        /// <summary>
        /// Sends bytes startPos..endPos of the file as part partNum+1. The x-oss-copy-source-range
        /// header is both sent and listed in the signed string, because the signed string must
        /// contain the x-oss- headers of the request. For example, 0 and 5,242,879 give
        /// "x-oss-copy-source-range:bytes=0-5242879".
        /// </summary>
        public bool uploadPart(string localFile, string targetObject, string uploadID, int partNum, long startPos, long endPos, ref string ETag, ref string errMsg)
        {
            errMsg = "";
            string res_ = string.Format("x-oss-copy-source-range:bytes={0}-{1}", startPos, endPos);
            string content_md5 = "";
            string policy_head = string.Format("PUT\n{0}\n{1}\n",
                        content_md5, contentType);
            string policy_foot = String.Format("\n{0}\n/{1}/{2}?partNumber={3}&uploadId={4}",
                            res_, this._bucketName, targetObject, partNum + 1, uploadID);


            // 计算signature
            string signatureTime="" ;
            string signature = string.Empty;
            int res = get_assign(policy_head, policy_foot, ref signature, ref signatureTime, ref errMsg, false);

            if (0 != res)
            {
                return false;
            }

            // 上传数据
            string r_url = string.Format("http://{0}.{1}/{2}?partNumber={3}&uploadId={4}", _bucketName, _host,
                            targetObject, partNum + 1, uploadID);
            ServicePointManager.DefaultConnectionLimit = 50;
            GC.Collect();
            HttpWebRequest orireq = (HttpWebRequest)WebRequest.Create(r_url);
            string timeString = System.DateTime.Now.ToString();

            orireq.KeepAlive = false;
            orireq.Method = "PUT";
            orireq.ContentType = contentType;
            orireq.Date = DateTime.Parse(signatureTime);
            orireq.Headers.Add(res_);
            orireq.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);

            // Reads 1 MiB blocks from startPos and writes each block in full while the read
            // position stays at or below endPos. The loop breaks on the first read that passes
            // endPos, and that block is written after the loop. Example for a 5 MiB part at 0: the
            // fifth read ends at 5,242,880 = endPos+1, so it leaves the loop and is written whole.
            Stream ostream = orireq.GetRequestStream();
            //Upload the file in small peices.  
            FileStream fStream = new FileStream(localFile, FileMode.Open, FileAccess.Read);
            int bufferLen = 1048576;
            Byte[] bytes = new Byte[(int)bufferLen];
            fStream.Position = startPos;
            long totalBytes = 0;
            long nbytes;
            while (true)
            {
                nbytes = fStream.Read(bytes, 0, bufferLen);
                if (fStream.Position > endPos)
                {
                    break;
                }
                ostream.Write(bytes, 0, (Int32)nbytes);

                totalBytes += nbytes;
                // Progress uses bytes sent in this part on top of cursize. cursize itself grows
                // only after the response succeeds, so a failed part adds nothing to it.
                Console.WriteLine(String.Format("{0,3}", ((cursize + totalBytes) * 100 / allsize)));
            }
            // When the last read goes beyond endPos+1, nbytes is recomputed from endPos and the
            // start of that block (position − bufferLen). At the end of the file, the read stops
            // at endPos+1 and the read count is kept.
            if (fStream.Position > endPos + 1)
            {
                nbytes = endPos - (fStream.Position - bufferLen);
            }
            ostream.Write(bytes, 0, (Int32)nbytes);

            totalBytes += nbytes;
            fStream.Close();
            ostream.Close();
            HttpWebResponse webresponse=null ;
            try
            {
                webresponse = orireq.GetResponse() as HttpWebResponse;
                cursize += totalBytes;
                Console.WriteLine(String.Format("{0,3}", (cursize * 100 / allsize)));

                InfoLog.Write("上传文件总进度---已上传:" + cursize + " 总大小:" + allsize);
            }
            catch (WebException)
            {
                string result = "web.GetResponse失败";                
                InfoLog.Write("uploadPart:" + result);
                errMsg = result;
                return false;
            }

            // The part's ETag is returned through ref. uploadLargeFile records it next to the part
            // number for the completion request.
            ETag = webresponse.Headers.Get("ETag");
            webresponse.Close();
            return ETag == "" ? false : true;
        }

        /// <summary>
        /// 组合分块
        /// </summary>
        /// <param name="targetObject"></param>
        /// <param name="uploadID"></param>
        /// <param name="fSize"></param>
        /// <param name="uploadXml"></param>
        /// <param name="errMsg"></param>
        public string completeUpload(string targetObject, string uploadID, long fSize, string uploadXml, ref string errMsg)
        {
            // The signed resource for completion is "/bucket/object?uploadId=ID", and the body is
            // the collected part list.
            string foot = String.Format("\n/{0}/{1}?uploadId={2}",
                            this._bucketName, targetObject, uploadID);
            string content_md5 = string.Empty;
            string signature = string.Empty;
            string signatureTime = string.Empty;
            int res_ = get_assign("POST\n" + content_md5 + "\n" + contentType + "\n", foot, ref signature, ref signatureTime, ref errMsg, false);

            if (0 != res_)
            {
                return string.Empty;
            }


            string r_url = string.Format("http://{0}.{1}/{2}?&uploadId={3}", _bucketName, _host, targetObject, uploadID);
            ServicePointManager.DefaultConnectionLimit = 50;
            GC.Collect();
        	HttpWebRequest orireq = (HttpWebRequest)WebRequest.Create(r_url);
        	orireq.Timeout = 30000;
        	orireq.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
        	orireq.Accept = "*/*";
	        System.DateTime.Now.ToString();
        	orireq.KeepAlive = false;
        	orireq.Date = DateTime.Parse(signatureTime);

        	orireq.Method = "POST";
        	orireq.ContentType = contentType;
        	orireq.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);
        	orireq.Proxy = null;
        	ServicePointManager.DefaultConnectionLimit = 50;

        	// ContentLength is set from the encoded bytes, so the body size must match exactly
        	// what is written next.
        	byte[] SynchBytes = System.Text.Encoding.Default.GetBytes(uploadXml);
        	orireq.ContentLength = (long)SynchBytes.Length;
        	Stream ostream = orireq.GetRequestStream();
        	ostream.Write(SynchBytes, 0, SynchBytes.Length);

        	ostream.Close();
        	HttpWebResponse webresponse=null;
        	try
        	{
        	    webresponse = orireq.GetResponse() as HttpWebResponse;
        	}
        	catch (WebException e)
        	{
        	    // On a refused completion, the error body goes into errMsg. That is the signal
        	    // uploadLargeFile checks, not this method's return value.
        	    Stream receiveStream1 = e.Response.GetResponseStream();
        	    string result = get_httpResult(receiveStream1);
        	    errMsg = result;
        	    return null;

        	}
        	Stream receiveStream = webresponse.GetResponseStream();
        	string httpresult = get_httpResult(receiveStream);
	        webresponse.Close();
        	// Looks for a CopyPartResult/ETag in the reply and returns its text, or "" if there is
        	// none. The response must be XML, or LoadXml throws.
        	XmlDocument doc = new XmlDocument();
        	doc.LoadXml(httpresult);
        	XmlNodeList nodeList = doc.SelectNodes("//CopyPartResult");
        	if (nodeList.Count > 0)
        	{
        	    XmlNode node = nodeList[0];
        	    XmlNode textNode = node.SelectSingleNode("ETag");
        	    return (textNode.InnerText);
        	}
        	return "";
        }

        /// <summary>
        /// 通过已有文件操作
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <param name="nodePath"></param>
        /// <returns></returns>
        private string getTextFromXml(string xmlStr, string nodePath)
        {
            // Returns the inner text of the first node on nodePath, or "" if nothing matches.
            // Input that is not XML makes LoadXml throw to the caller.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlStr);
            //根据路径获取节点
            XmlNodeList nodeList = doc.SelectNodes(nodePath);
            if (nodeList.Count > 0)
            {
                XmlNode node = nodeList[0];
                return node.InnerText;
            }
            else
                return "";
        }

        /// <summary>
        /// Reads the whole stream as UTF-8 text in 256-character pieces. An empty stream gives "".
        /// Closing the reader also closes the stream passed in.
        /// </summary>
        private string get_httpResult(Stream receiveStream)
        {
            Encoding encode = Encoding.GetEncoding("utf-8");
            StreamReader readStream = new StreamReader(receiveStream, encode);
            Char[] read = new Char[256];

            int count = readStream.Read(read, 0, 256);

            string ret = "";
            while (count > 0)
            {
                String str = new String(read, 0, count);
                ret += str;
                count = readStream.Read(read, 0, 256);
            }
            readStream.Close();
            return ret;
        }

        /// <summary>
        /// 获取OSS的关键信息
        /// </summary>
        /// <param name="errMsg">错误消息</param>
        /// <param name="nType">bucket 列表中的序号</param>
        /// <returns>
        /// 0：代表正常；
        /// -1：失败，错误信息存入errMsg
        /// </returns>
        public int get_OSSInfo(ref string errMsg, int nType)
        {
            // The body of this GET is read and discarded. Only the headers are used: "ID" becomes
            // OSSAccessKeyId, and "bucket" holds a comma-separated bucket list.
            int nRet = 0;

            string te_str = Guid.NewGuid().ToString("N");
            HttpWebResponse response = null;

            string bucketJson = string.Empty;
            string bucket = string.Empty;
            try
            {
                ServicePointManager.DefaultConnectionLimit = 50;
                GC.Collect();
                HttpWebRequest reqget = (HttpWebRequest)WebRequest.Create(OssInfoURL);
                reqget.KeepAlive = false;
                reqget.Method = "GET";
                reqget.Proxy = null;
                reqget.Headers.Add("Cookie", CookieInfo);

                response = reqget.GetResponse() as HttpWebResponse;
                Stream receivestream = response.GetResponseStream();

                get_httpResult(receivestream);

                // OSSAccessKeyId is replaced even when the bucket step below fails. It is null if
                // the header is missing.
                OSSAccessKeyId = response.Headers["ID"];
                bucket = response.Headers["bucket"];

                if (!string.IsNullOrEmpty(bucket))
                {
                    // nType selects one entry. For "a,b,c", nType 1 picks "b", and nType 3 or -1
                    // returns -1 with BucketName unchanged.
                    string[] arrBucket = bucket.Split(',');

                    if (nType < 0 || nType >(arrBucket.Length - 1))
                    {
                        nRet = -1;
                    }
                    else
                    {
                        BucketName = arrBucket[nType];
                    }
                }
                else
                {
                    nRet = -1;
                }
            }
            catch (Exception exp)
            {
                // Exception text is appended to errMsg, not assigned, so errMsg may already hold
                // earlier messages.
                errMsg += (exp.Message);
                nRet = -1;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }

            return nRet;
        }

        /// <summary>
        /// 获得sign 签名   
        /// </summary>
        /// <param name="policy_head">待签名内容的头部</param>
        /// <param name="policy_foot">待签名内容的尾部</param>
        /// <param name="signatureTime">签名时间</param>
        /// <param name="isUtf8"> 默认码类型 </param> 
        /// <returns>signature 签名</returns>
        private string get_assign(string policy_head, string policy_foot, ref string signatureTime, bool isUtf8 = false)
        {
            string te_str = Guid.NewGuid().ToString("N");
            HttpWebResponse response = null;
            Stream stream = null;
            // policy_pre goes unencoded while policy_next is URL-encoded. The head holds only the
            // verb, newlines and the content type, with no '&' or '=' to break the form fields.
            string post_String = "policy_pre=" + policy_head + "&policy_next=" + System.Web.HttpUtility.UrlEncode(policy_foot);
            string signature = string.Empty;

            try
            {
                ServicePointManager.DefaultConnectionLimit = 50;
                GC.Collect();
                HttpWebRequest reqget = (HttpWebRequest)WebRequest.Create(SignatureURL);
                reqget.KeepAlive = false;
                reqget.ContentType = "application/x-www-form-urlencoded";
                reqget.Method = "POST";
                stream = reqget.GetRequestStream();
                byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(post_String);
                stream.Write(requestBytes, 0, requestBytes.Length);
                response = reqget.GetResponse() as HttpWebResponse;
                Stream receivestream = response.GetResponseStream();
                get_httpResult(receivestream);
                // Any exception is swallowed. The caller then sees an empty signature, and
                // signatureTime is left as it was.
                signature = response.Headers["Signature"];
                signatureTime = response.Headers["DateTime"];
            }
            catch (WebException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
            }

            return signature;
        }

        /// <summary>
        /// 获取带签名的信息（单个），用于上传小于5M的文件
        /// </summary>
        /// <param name="policy_head"></param>
        /// <param name="policy_foot"></param>
        /// <param name="signature"></param>
        /// <param name="signatureTime"></param>
        /// <param name="errMsg"></param>
        /// <param name="isUtf8"></param>
        /// <returns></returns>
        private int get_assign(string policy_head, string policy_foot, ref string signature, ref string signatureTime, ref string errMsg, bool isUtf8 = false)
        {
            string te_str = Guid.NewGuid().ToString("N");
            HttpWebResponse response = null;
            Stream stream = null;
            GZipStream gzipStream = null;
            StreamReader streamReader = null;

            // Same form body as the other overload. This one also sends the cookie and reports
            // failure as 5 in errMsg instead of an empty result.
            string post_String = "policy_pre=" + policy_head + "&policy_next=" + System.Web.HttpUtility.UrlEncode(policy_foot);
            string signatureReturn = string.Empty;
            signature = string.Empty;

            int nRet = 0;

            string strSignatureContent = "" ;
            try
            {
                ServicePointManager.DefaultConnectionLimit = 50;
                GC.Collect();
                HttpWebRequest reqget = (HttpWebRequest)WebRequest.Create(SignatureURL);
                reqget.KeepAlive = false;
                reqget.Method = "POST";
                reqget.ContentType = "application/x-www-form-urlencoded";
                reqget.Headers.Add("Cookie", CookieInfo);

                stream = reqget.GetRequestStream();
                byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(post_String);
                stream.Write(requestBytes, 0, requestBytes.Length);


                response = reqget.GetResponse() as HttpWebResponse;
                // Header mode: the signature and its time come from the "Signature" and "DateTime"
                // response headers, and the body is kept only as text.
                if (UseSignatureTimeSpan == false)
                {
                    Stream receivestream = response.GetResponseStream();
                    strSignatureContent = get_httpResult(receivestream);
                    signature = response.Headers["Signature"];
                    signatureTime = response.Headers["DateTime"];
                }
                else
                {
                    Stream receivestream = response.GetResponseStream();
                    // The reply is decompressed here only when the server marks it gzip, because
                    // the request does not enable automatic decompression.
                    if (response.ContentEncoding.ToLower().Contains("gzip"))
                    {
                        gzipStream = new GZipStream(receivestream, CompressionMode.Decompress);
                        streamReader = new System.IO.StreamReader(gzipStream, System.Text.Encoding.GetEncoding("utf-8"));
                    }
                    else
                    {
                        streamReader = new System.IO.StreamReader(receivestream, System.Text.Encoding.GetEncoding("utf-8"));
                    }
                    signatureReturn = streamReader.ReadToEnd();


                    InfoLog.Write("本次签名字符串为:" + signatureReturn);

                    TaldeVia.Signatures.SignatureInfo signature_info = null;


                    object SigInfoTemp=null;
                    // 验证字符串   
                    if (0 != SerializeUtils.Serialize(signatureReturn, typeof(TaldeVia.Signatures.SignatureInfo) ,ref SigInfoTemp ,ref errMsg ))
                    {
                        //反序列化失败
                        errMsg = "将签名信息序列时出错！";
                        nRet = 5;
                    }
                    else
                    {
                        InfoLog.Write("签名信息序列成功！");
                        signature_info = (TaldeVia.Signatures.SignatureInfo )SigInfoTemp;

                        if (signature_info.Success == false)
                        {
                            errMsg = "签名信息序列对象的成功标签为false！";
                            nRet = 5;
                        }
                        else
                        {
                            try
                            {
                                // TimeLimit is stored as the signature's lifetime in seconds, or 0
                                // when it is not a whole number.
                                if (!long.TryParse(signature_info.TimeLimit, out SignatureLastTime))
                                {
                                    SignatureLastTime = 0;
                                }
                            }
                            catch (Exception)
                            {
                            }

                            signature = signature_info.SignatureContent;
                            // The request date comes from the TimeSignature field, which is not
                            // assigned in this method. The caller must set it to the moment the
                            // signature was made for.
                            signatureTime = TimeSignature.ToString("R");
                        }
                    }
                }
            }
            catch (WebException e1)
            {
                errMsg = e1.Message;
                nRet = 5;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                nRet = 5;
            }
            finally
            {
                // All readers and streams are closed whatever the outcome. The return code alone
                // tells the caller whether signature and signatureTime are valid.
                if (stream != null)
                {
                    stream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (streamReader != null)
                {
                    streamReader.Close();
                }

                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
            }

            string stringSignature = get_assignlocal("YOUR_ACCESS_KEY_SECRET", strSignatureContent, false) ;

            return nRet;
        }

        /// <summary>
        /// 获得sign 签名
        /// </summary>
        /// <param name="secret_access_key">AccessKeySecret</param>
        /// <param name="policy">"PUT\n" + content_md5 + "\np " + contentType + "u"</param>
        /// <param name="isUtf8"> 默认码类型  </param> 
        /// <returns>signature 签名</returns>
        public string get_assignlocal(string secret_access_key, string policy, bool isUtf8 = false)
        {
            // Signs the policy with HMAC-SHA1, keyed by the secret's bytes in the system default
            // code page, and returns the 20-byte hash as 28 Base64 characters. That is shorter
            // than 76, so InsertLineBreaks adds no break.
            HMACSHA1 myhmacsha1 = new HMACSHA1();


            byte[] byte1;
            // Default mode: the default-code-page bytes are read as ASCII and re-encoded as UTF-8,
            // so characters outside ASCII become '?'. Pass isUtf8 to hash the UTF-8 text directly.
            if (isUtf8 == false)
            {
                Encoding ascii = Encoding.GetEncoding("ASCII");
                Encoding utf8 = Encoding.GetEncoding("UTF-8");

                byte1 = Encoding.Convert(ascii, utf8, Encoding.Default.GetBytes(policy));
                Encoding.Default.GetString(byte1);
            }
            else
            {
                // 验证码转换
                byte1 = Encoding.UTF8.GetBytes(policy);
            }

            myhmacsha1.Key = Encoding.Default.GetBytes(secret_access_key);

            MemoryStream stream = new MemoryStream(byte1);

            byte[] ret_byte = myhmacsha1.ComputeHash(stream);

            return Convert.ToBase64String(ret_byte, Base64FormattingOptions.InsertLineBreaks);
        }

        /// <summary>
        /// Sends a whole signing request to BatchSignatureURL and returns the raw reply text in
        /// signatureReturn for the caller to parse. It returns 1 for empty input, 5 for any request
        /// failure and 0 on success.
        /// </summary>
        public int get_assign(string signatureContent, ref string signatureReturn, ref string errMsg, bool useGzip = false, bool useBase64 = false)
        {
            if (string.IsNullOrEmpty(signatureContent))
            {
                errMsg = "get_assign 批量: ErrorNullParameters";
                return 1;
            }

            int nRet = 0;

            HttpWebResponse response = null;
            Stream stream = null;

            GZipStream gzipStream = null;
            StreamReader streamReader = null;

            string post_String = string.Empty;
            try
            {
                InfoLog.Write("本次要签名字符串为:" + signatureContent);
                ServicePointManager.DefaultConnectionLimit = 50;
                GC.Collect(); 
                HttpWebRequest reqget = (HttpWebRequest)WebRequest.Create(BatchSignatureURL);

                reqget.Method = "POST";

                reqget.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                reqget.Accept = "*/*";
                reqget.ContentType = "text/html";
                reqget.Proxy = null;
                // useGzip takes precedence over useBase64. For content "ab", the Base64 form body
                // is "sign_json=YWI=". The gzip form sends that same text after
                // ZipUtils.GZipCompressString2, with a Content-Encoding: gzip header.
                if (useGzip)
                {
                    reqget.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }
                reqget.Headers.Add("Cookie", CookieInfo);

                //以原始字符串为准进行加密、解密操作
                byte[] byteStrContent = System.Text.Encoding.UTF8.GetBytes(signatureContent);

                byteStrContent = System.Text.Encoding.UTF8.GetBytes(signatureContent);

                byte[] zipStrContent;
                if (useGzip)
                {
                    string te = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(signatureContent));
                    zipStrContent = ZipUtils.GZipCompressString2("sign_json=" + te);
                    InfoLog.Write(string.Format("<{0}>" , "sign_json=" + te)) ;
                }
                else if (useBase64)
                {                        
                    zipStrContent = System.Text.Encoding.UTF8.GetBytes(string.Format("sign_json={0}" , System.Convert.ToBase64String(byteStrContent) ) );
                }
                else
                {
                    zipStrContent = byteStrContent;
                }

                // ContentLength is set from the final payload, whichever of the three forms was
                // chosen.
                reqget.ContentLength = zipStrContent.Length;                    
                stream = reqget.GetRequestStream();                    
                stream.Write(zipStrContent, 0, zipStrContent.Length);                    


                // Closing the request stream ends the body before the response is requested.
                // Closing it again in finally is harmless.
                stream.Close();

                response = reqget.GetResponse() as HttpWebResponse;
                Stream receivestream = response.GetResponseStream(); 
                // A gzip-marked reply is decompressed by hand. Otherwise it is read as plain
                // UTF-8.
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    gzipStream = new GZipStream(receivestream, CompressionMode.Decompress);
                    streamReader = new System.IO.StreamReader(gzipStream, System.Text.Encoding.GetEncoding("utf-8"));
                }
                else
                {
                    streamReader = new System.IO.StreamReader(receivestream, System.Text.Encoding.GetEncoding("utf-8"));
                }
                signatureReturn = streamReader.ReadToEnd();
                InfoLog.Write ("本次签名字符串为:" + signatureReturn);
            }
            catch (WebException e)
            {
                errMsg = e.Message;
                nRet = 5;
            }
            catch (Exception e1)
            {
                errMsg = e1.Message;
                nRet = 5;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (streamReader != null)
                {
                    streamReader.Close();
                }

                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
            }
            return nRet;
        }
    }
}
