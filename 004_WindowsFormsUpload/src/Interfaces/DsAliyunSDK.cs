using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Xml;
using WindowsFormsUpload.Globals;
using WindowsFormsUpload.Interface;

namespace WindowsFormsUpload.Interfaces
{
    /// <summary>
    /// 阿里云 OSS 上传（Authorization: OSS）。
    /// The same client as 006's TaldeVia.Utils.DsAliyunSDK, except that here the progress
    /// goes to ChangeProgressBar and the cookie, protocol and stop flag are this
    /// library's, as in CalvaLin beside it.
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
        public string SignatureURL { get; set; }

        /// <summary>
        /// OSS 的帐户访问ID
        /// </summary>
        public string OSSAccessKeyId { get; set; }

        /// <summary>
        /// OSS的 访问机器IP
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// OSS的目标桶
        /// </summary>
        public string BucketName { get; set; }

        private string contentType = "application/octet-stream";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="host">OSS的服务器地址</param>
        /// <param name="ossActionBaseURI">Action URL的网络地址前缀</param>
        public DsAliyunSDK(string host = "", string ossActionBaseURI = "")
        {
            OSSAccessKeyId = "";
            BucketName = "";
            Host = host;
            if (host != "")
            {
                Host = Host.StartsWith(RibbonMain.protocol) ? Host.Substring(RibbonMain.protocol.Length) : Host;
                Host = Host.EndsWith("/") ? Host.Substring(0, Host.Length - 1) : Host;
            }

            if (ossActionBaseURI != "")
            {
                string baseUri = (ossActionBaseURI.StartsWith(RibbonMain.protocol) ? ossActionBaseURI :
                                    RibbonMain.protocol + ossActionBaseURI) + (ossActionBaseURI.EndsWith("/") ? "" : "/");
                SignatureURL = baseUri + "evredor_yy/ypt/uploadres/getSignature";
                BatchSignatureURL = baseUri + "evredor_yy/ypt/uploadres/batchGetSignature";
            }
        }

        private HttpWebRequest CreateRequest(string url, string method, string signatureTime, string signature)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                req.ProtocolVersion = HttpVersion.Version10;
            }
            req.KeepAlive = false;
            req.Proxy = null;
            req.Method = method;
            req.ContentType = contentType;
            req.Date = DateTime.Parse(signatureTime);
            if (GetWebMessage.Cookiemsg != null)
                req.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
            req.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);
            return req;
        }

        /// <summary>
        /// 上传文件（大于5M时分块上传）
        /// </summary>
        /// <param name="localFile">本地文件路径，不能为空</param>
        /// <param name="targetObject">目标文件名，不能为空</param>
        public bool uploadFile(string localFile, string targetObject, ChangeProgressBar changeProcess, ref string errMsg, string preSignature = "", string sigTime = "")
        {
            FileStream fStream = new FileStream(localFile, FileMode.Open, FileAccess.Read);
            if (fStream.Length > 5 * 1024 * 1024)
            {
                fStream.Close();
                return uploadLargeFile(localFile, targetObject, changeProcess, ref errMsg);
            }

            string policy_head = String.Format("PUT\n{0}\n{1}\n", "", contentType);
            string policy_foot = String.Format("\n/{0}/{1}", BucketName, targetObject);

            string signatureTime = "";
            string signature = string.Empty;
            if (string.IsNullOrEmpty(preSignature))
            {
                if (0 != get_assign(policy_head, policy_foot, ref signature, ref signatureTime, ref errMsg))
                {
                    fStream.Close();
                    InfoLog.write("获取签名失败: " + errMsg, true);
                    return false;
                }
            }
            else
            {
                signature = preSignature;
                signatureTime = !string.IsNullOrEmpty(sigTime) ? sigTime : string.Format("{0:R}", DateTime.UtcNow);
            }

            string r_url = string.Format(RibbonMain.protocol + "{0}.{1}/{2}", BucketName, Host, targetObject);
            InfoLog.write("当前正在上传的url: " + r_url, true);
            HttpWebRequest oriReq = CreateRequest(r_url, "PUT", signatureTime, signature);
            Stream send = null;
            try
            {
                oriReq.ContentLength = fStream.Length;
                send = oriReq.GetRequestStream();
                int bufferlen = 1048576;
                byte[] bytes = new byte[bufferlen];
                long totalbytes = 0;
                int nbytes;
                while (!UpLoadFile.bExitUpLoad && (nbytes = fStream.Read(bytes, 0, bufferlen)) > 0)
                {
                    send.Write(bytes, 0, nbytes);
                    totalbytes += nbytes;
                    if (changeProcess != null)
                        changeProcess(targetObject, Math.Min(99.00, Math.Truncate(totalbytes * 10000.0 / fStream.Length) / 100));
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                InfoLog.write("上传文件到阿里云出错: " + e.Message, true);
            }
            finally
            {
                fStream.Close();
                try
                {
                    if (send != null)
                        send.Close();
                }
                catch
                {
                }
            }

            HttpWebResponse webResponse = null;
            try
            {
                webResponse = oriReq.GetResponse() as HttpWebResponse;
            }
            catch (WebException e)
            {
                errMsg += e.Response == null ? e.Message : get_httpResult(e.Response.GetResponseStream());
                InfoLog.write("获取Etag异常: " + e.Message, true);
                return false;
            }
            string ret_s = webResponse.Headers.Get("ETag");
            webResponse.Close();
            if (string.IsNullOrEmpty(ret_s))
                return false;
            if (changeProcess != null)
                changeProcess(targetObject, 100);
            return true;
        }

        /// <summary>
        ///  上传大文件（分块并上传，每块5M）
        /// </summary>
        public bool uploadLargeFile(string localFile, string targetObject, ChangeProgressBar changeProcess, ref string errMsg)
        {
            try
            {
                long fSize = new FileInfo(localFile).Length;
                string temMsg = "";
                string uploadID = get_uploadID(targetObject, ref temMsg);
                if (uploadID == "")
                {
                    errMsg = temMsg;
                    return false;
                }

                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<CompleteMultipartUpload/>");
                XmlNode root = doc.SelectSingleNode("CompleteMultipartUpload");

                long pireSize = 5 * 1024 * 1024L;
                int pireCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(fSize) / pireSize));
                int flag_Max = 3;//当出现传输失败时，有三次重传的机会
                for (int i = 0; i < pireCount; i++)
                {
                    if (UpLoadFile.bExitUpLoad)
                    {
                        errMsg = "";
                        return false;
                    }
                    long startPos = i * pireSize;
                    long endPos = Math.Min((i + 1) * pireSize - 1, fSize - 1);
                    string ETag = "";
                    temMsg = "";
                    if (!uploadPart(localFile, targetObject, uploadID, i, startPos, endPos, ref ETag, ref temMsg))
                    {
                        i--;//索引减1,让未成功的块重传
                        if (--flag_Max == 0)
                        {
                            errMsg = temMsg;
                            return false;
                        }
                        continue;
                    }
                    flag_Max = 3;
                    XmlNode sub_node = doc.CreateElement("Part");
                    XmlNode partNumberNode = doc.CreateElement("PartNumber");
                    partNumberNode.InnerText = (i + 1).ToString();
                    XmlNode eTagNode = doc.CreateElement("ETag");
                    eTagNode.InnerText = ETag;
                    sub_node.AppendChild(partNumberNode);
                    sub_node.AppendChild(eTagNode);
                    root.AppendChild(sub_node);
                    if (changeProcess != null)
                        changeProcess(targetObject, Math.Min(99, Math.Floor((i + 1) * 100.0 / pireCount)));
                }

                temMsg = "";
                completeUpload(targetObject, uploadID, doc.OuterXml, ref temMsg);
                if (temMsg != "")
                {
                    errMsg = temMsg;
                    return false;
                }
                if (changeProcess != null)
                    changeProcess(targetObject, 100);
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                InfoLog.write("uploadLargeFile:" + e.Message, true);
                return false;
            }
        }

        /// <summary>
        /// 获取uploadID
        /// </summary>
        public string get_uploadID(string targetObject, ref string errMsg)
        {
            string policy_head = "POST\n\n" + contentType + "\n";
            string policy_foot = String.Format("\n/{0}/{1}?uploads", BucketName, targetObject);
            string signatureTime = "";
            string signature = string.Empty;
            if (0 != get_assign(policy_head, policy_foot, ref signature, ref signatureTime, ref errMsg))
                return string.Empty;

            HttpWebRequest orireq = CreateRequest(string.Format(RibbonMain.protocol + "{0}.{1}/{2}?uploads", BucketName, Host, targetObject), "POST", signatureTime, signature);
            orireq.ContentLength = 0;
            try
            {
                using (HttpWebResponse webresponse = orireq.GetResponse() as HttpWebResponse)
                    return getTextFromXml(get_httpResult(webresponse.GetResponseStream()), "//InitiateMultipartUploadResult/UploadId");
            }
            catch (WebException e)
            {
                errMsg = e.Response == null ? e.Message : get_httpResult(e.Response.GetResponseStream());
                InfoLog.write("get_uploadID:" + errMsg, true);
                return "";
            }
        }

        public bool uploadPart(string localFile, string targetObject, string uploadID, int partNum, long startPos, long endPos, ref string ETag, ref string errMsg)
        {
            errMsg = "";
            string res_ = string.Format("x-oss-copy-source-range:bytes={0}-{1}", startPos, endPos);
            string policy_head = string.Format("PUT\n{0}\n{1}\n", "", contentType);
            string policy_foot = String.Format("\n{0}\n/{1}/{2}?partNumber={3}&uploadId={4}", res_, BucketName, targetObject, partNum + 1, uploadID);
            string signatureTime = "";
            string signature = string.Empty;
            if (0 != get_assign(policy_head, policy_foot, ref signature, ref signatureTime, ref errMsg))
                return false;

            HttpWebRequest orireq = CreateRequest(string.Format(RibbonMain.protocol + "{0}.{1}/{2}?partNumber={3}&uploadId={4}", BucketName, Host,
                            targetObject, partNum + 1, uploadID), "PUT", signatureTime, signature);
            orireq.Headers.Add(res_);
            try
            {
                byte[] bytes = new byte[endPos - startPos + 1];
                using (FileStream fStream = new FileStream(localFile, FileMode.Open, FileAccess.Read))
                {
                    fStream.Position = startPos;
                    int read = 0, n;
                    while (read < bytes.Length && (n = fStream.Read(bytes, read, bytes.Length - read)) > 0)
                        read += n;
                }
                orireq.ContentLength = bytes.Length;
                using (Stream ostream = orireq.GetRequestStream())
                    ostream.Write(bytes, 0, bytes.Length);
                using (HttpWebResponse webresponse = orireq.GetResponse() as HttpWebResponse)
                    ETag = webresponse.Headers.Get("ETag");
            }
            catch (WebException e)
            {
                errMsg = e.Response == null ? e.Message : get_httpResult(e.Response.GetResponseStream());
                InfoLog.write("uploadPart:" + errMsg, true);
                return false;
            }
            return !string.IsNullOrEmpty(ETag);
        }

        /// <summary>
        /// 组合分块
        /// </summary>
        public string completeUpload(string targetObject, string uploadID, string uploadXml, ref string errMsg)
        {
            string foot = String.Format("\n/{0}/{1}?uploadId={2}", BucketName, targetObject, uploadID);
            string signature = string.Empty;
            string signatureTime = string.Empty;
            if (0 != get_assign("POST\n\n" + contentType + "\n", foot, ref signature, ref signatureTime, ref errMsg))
                return string.Empty;

            HttpWebRequest orireq = CreateRequest(string.Format(RibbonMain.protocol + "{0}.{1}/{2}?&uploadId={3}", BucketName, Host, targetObject, uploadID), "POST", signatureTime, signature);
            orireq.Timeout = 30000;
            byte[] SynchBytes = Encoding.UTF8.GetBytes(uploadXml);
            orireq.ContentLength = SynchBytes.Length;
            try
            {
                using (Stream ostream = orireq.GetRequestStream())
                    ostream.Write(SynchBytes, 0, SynchBytes.Length);
                using (HttpWebResponse webresponse = orireq.GetResponse() as HttpWebResponse)
                    return getTextFromXml(get_httpResult(webresponse.GetResponseStream()), "//CompleteMultipartUploadResult/ETag");
            }
            catch (WebException e)
            {
                errMsg = e.Response == null ? e.Message : get_httpResult(e.Response.GetResponseStream());
                return null;
            }
        }

        private string getTextFromXml(string xmlStr, string nodePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlStr);
            XmlNode node = doc.SelectSingleNode(nodePath);
            return node == null ? "" : node.InnerText;
        }

        private string get_httpResult(Stream receiveStream)
        {
            using (StreamReader readStream = new StreamReader(receiveStream, Encoding.UTF8))
                return readStream.ReadToEnd();
        }

        /// <summary>
        /// 获取单个签名：POST policy_pre/policy_next，签名和时间在返回头 Signature、DateTime 中
        /// </summary>
        private int get_assign(string policy_head, string policy_foot, ref string signature, ref string signatureTime, ref string errMsg)
        {
            signature = string.Empty;
            WebHeaderCollection headers = null;
            string text = "";
            if (0 != post_assign(SignatureURL, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes("policy_pre=" + policy_head + "&policy_next=" + policy_foot),
                    false, ref headers, ref text, ref errMsg))
                return 5;
            signature = headers["Signature"];
            signatureTime = headers["DateTime"];
            if (string.IsNullOrEmpty(signature))
            {
                errMsg = "获取签名失败。";
                return 5;
            }
            return 0;
        }

        /// <summary>
        /// 批量签名：POST sign_json（gzip / base64 / 原文），返回签名 json
        /// </summary>
        public int get_assign(string signatureContent, ref string signatureReturn, ref string errMsg, bool useGzip = false, bool useBase64 = false)
        {
            if (string.IsNullOrEmpty(signatureContent))
            {
                errMsg = "get_assign 批量: ErrorNullParameters";
                return 1;
            }

            InfoLog.write("本次要签名字符串为:" + signatureContent, true);
            byte[] byteStrContent = Encoding.UTF8.GetBytes(signatureContent);
            byte[] zipStrContent;
            if (useGzip)
                zipStrContent = ZipUtils.GZipCompressString2("sign_json=" + Convert.ToBase64String(byteStrContent));
            else if (useBase64)
                zipStrContent = Encoding.UTF8.GetBytes("sign_json=" + Convert.ToBase64String(byteStrContent));
            else
                zipStrContent = byteStrContent;

            WebHeaderCollection headers = null;
            int nRet = post_assign(BatchSignatureURL, "text/html", zipStrContent, useGzip, ref headers, ref signatureReturn, ref errMsg);
            if (nRet == 0)
                InfoLog.write("本次签名字符串为:" + signatureReturn, true);
            return nRet;
        }

        /// <summary>
        /// 签名请求：带 Cookie POST content，给出返回头和返回内容；返回 0 成功，5 失败
        /// </summary>
        private int post_assign(string url, string type, byte[] content, bool useGzip, ref WebHeaderCollection headers, ref string text, ref string errMsg)
        {
            HttpWebResponse response = null;
            try
            {
                HttpWebRequest reqget = (HttpWebRequest)WebRequest.Create(url);
                reqget.KeepAlive = false;
                reqget.Method = "POST";
                reqget.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                reqget.Accept = "*/*";
                reqget.ContentType = type;
                reqget.Proxy = null;
                if (useGzip)
                    reqget.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                if (GetWebMessage.Cookiemsg != null)
                    reqget.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                reqget.ContentLength = content.Length;
                using (Stream stream = reqget.GetRequestStream())
                    stream.Write(content, 0, content.Length);

                response = reqget.GetResponse() as HttpWebResponse;
                Stream receivestream = response.GetResponseStream();
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                    receivestream = new GZipStream(receivestream, CompressionMode.Decompress);
                text = get_httpResult(receivestream);
                headers = response.Headers;
                return 0;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                return 5;
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
        }
    }
}
