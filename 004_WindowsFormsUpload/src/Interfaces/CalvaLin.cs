using System;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Xml;
using System.Text;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;
using System.IO.Compression;

using WindowsFormsUpload.Globals;
using WindowsFormsUpload.Interface;

namespace WindowsFormsUpload.Interfaces
{
    class CalvaLin
    {
        public string BatchSignatureURL = "";

        /// 签名获取接口
        public string OBSSignatureURL
        {
            get
            {
                return _OBSSignatureURL;
            }
            set
            {
                _OBSSignatureURL = value;
            }
        }

        /// OBS系统信息获取接口
        public string ObsInfoURL
        {
            get
            {
                return _obsInfoURL;
            }
            set
            {
                _obsInfoURL = value;
            }
        }

        ///OBSAppKeyID
        public string OBSAccessKeyId
        {
            get
            {
                return _OBSAccessKeyId;
            }
            set
            {
                _OBSAccessKeyId = value;
            }
        }

        public string Host
        {
            get
            {
                return _host;
            }
            set
            {
                _host = value;
            }
        }

        public string OBSBucketName
        {
            get
            {
                return _OBSbucketName;
            }
            set
            {
                _OBSbucketName = value;
            }
        }

        /// <summary>
        /// 正在获取OBS系统信息的处理
        /// </summary>
        private bool _succGetInfo = false;
        public bool SuccGetInfo
        {
            get
            {
                return _succGetInfo;
            }
            set
            {
                _succGetInfo = value;
            }
        }

        public string CookieInfo { get; set; }
        /// <summary>
        /// 是否手工退出
        /// </summary>
        public bool bExitUpLoad = false;
        System.Timers.Timer timer1 = new System.Timers.Timer(1000);//实例化Timer类，设置间隔时间为1000毫秒；   
        private string contentType = "application/octet-stream";
        //签名获取接口
        private string _OBSSignatureURL = "";
        //获取OBS系统信息
        private string _obsInfoURL = "";
        //应用Key
        private string _OBSAccessKeyId = "";
        private string _host = "obs.cn-north-1.myhuaweicloud.com";
        //用户名(bucket名字,签名用，非互联网路径)
        private string _OBSbucketName = "";

        public CalvaLin(string host = "",string ossActionBaseURI = "")
        {
            // The storage host passed by the caller (the platform's storage address) comes first.
            if (host != "")
                Host = host;
            else if (Globals.Globals.obsPath != "")
                Host = Globals.Globals.obsPath;

            if (Globals.Globals.GlobalIP != "")
            {
                if (!Globals.Globals.UseSignatureTimeSpan)
                {
                    OBSSignatureURL = RibbonMain.protocol + Globals.Globals.GlobalIP + "/evredor_yy/ypt/uploadres/getSignature";
                }
                else
                {
                    OBSSignatureURL = RibbonMain.protocol + Globals.Globals.GlobalIP + "/evredor_yy/ypt/uploadres/batchGetSignature";
                }
                BatchSignatureURL = RibbonMain.protocol + Globals.Globals.GlobalIP + "/evredor_yy/ypt/uploadres/batchGetSignature";
                ObsInfoURL = RibbonMain.protocol + Globals.Globals.GlobalIP + "/evredor_yy/uploadres/getOssInfo";
            }
        }

        #region 上传文件，可传大的文件
        public bool uploadFile(string localFile, string targetObject, ChangeProgressBar changeProcess, ref string errMsg, string preSignature = "", string sigTime = "")
        {
            bExitUpLoad = false;
            FileStream fs = new FileStream(localFile, FileMode.Open, FileAccess.Read);

            if (fs.Length > 52428800)
            {
                fs.Close();
                //文件超过50M，分块进行上传
                if (uploadLargeFile(localFile, targetObject, changeProcess, ref errMsg))
                {
                    return true;

                }
                else
                    return false;
            }
            //正常上传
            string policy_header = string.Format("PUT\n{0}\n{1}\n", "", contentType);
            string policy_foot = string.Format("\n/{0}/{1}", _OBSbucketName, targetObject);

            // 数字签名
            string signatureTime = "";
            string signature = string.Empty;
            if (string.IsNullOrEmpty(preSignature))
            {
                signature = this.get_assign(policy_header, policy_foot, ref signatureTime);
                if (string.IsNullOrEmpty(signature))
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                    errMsg = "获取签名失败。";
                    InfoLog.write("获取签名失败: " + errMsg, true);
                    return false;
                }
            }
            else
            {
                signature = preSignature;
                if (!string.IsNullOrEmpty(sigTime))
                {
                    signatureTime = sigTime;
                }
                else { signatureTime = string.Format("{0:R}", System.DateTime.UtcNow); }
            }

            if (!string.IsNullOrEmpty(signature))
            {
                //补充资源目录
                string url = string.Empty;
                if (_host.StartsWith(RibbonMain.protocol))
                {
                    url = string.Format("{0}{1}{2}", _host, _host.EndsWith("/") ? "" : "/", targetObject);
                }
                else
                {
                    url = string.Format(RibbonMain.protocol + "{0}.{1}/{2}", OBSBucketName, _host, targetObject);
                }

                HttpWebRequest wc = (HttpWebRequest)WebRequest.Create(url);
                //判断是否https传输，如果是设置校验
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    wc.ProtocolVersion = HttpVersion.Version10;
                }

                // 创建一个目标文件的流
                Stream fileWriter = null;
                HttpWebResponse res;
                try
                {
                    wc.ContentLength = fs.Length;

                    wc.KeepAlive = false;
                    wc.Date = DateTime.Parse(signatureTime);
                    if (GetWebMessage.Cookiemsg != null)
                        wc.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                    wc.Method = "PUT";
                    wc.ContentType = contentType;
                    wc.Headers.Add("Authorization: OBS " + OBSAccessKeyId + ":" + signature);

                    // 创建一个目标文件的流
                    fileWriter = wc.GetRequestStream();

                    //定义一个缓冲区
                    int bufferSize = 1048576;
                    Byte[] buffer = new Byte[bufferSize];

                    // 记录已经读取的字节数，用于计算进度条百分比。
                    long bytesReadd = 0;
                    //传输过程中记录的进度百分比
                    double processLast = 0;

                    // 注意返回值“0”，表示“读取完毕”。
                    long bytesRead = 0;
                    long readBytesCountTotal = 0;
                    do
                    {
                        // 读取源文件
                        bytesRead = fs.Read(buffer, 0, bufferSize);
                        readBytesCountTotal = readBytesCountTotal + bytesRead;
                        processLast = (Math.Truncate(readBytesCountTotal * 1.0 / fs.Length * 1.0 * 10000) / 100);

                        // 写入目标文件，边读边写（同理也可以尝试边下载边写，不过很容易遇到Web异常）。
                        fileWriter.Write(buffer, 0, (int)bytesRead);

                        #region  刷新进度
                        if (changeProcess != null)
                        {
                            if (processLast >= 100)
                                processLast = 99.00;
                            changeProcess(targetObject, processLast);
                        }
                        #endregion

                    } while (bytesRead >= bufferSize && !UpLoadFile.bExitUpLoad);

                }
                catch (Exception ee)
                {
                    errMsg = ee.Message;
                    InfoLog.write("uploadFile失败001：" + ee.Message + "位置：" + ee.StackTrace, true);
                }
                finally
                {
                    try
                    {
                        if (fs != null)
                            fs.Close();

                        if (fileWriter != null)
                        {
                            try
                            {
                                fileWriter.Close();
                            }
                            catch
                            {

                            }
                        }

                    }
                    catch (Exception e1)
                    {
                        InfoLog.write("uploadFile失败004：" + e1.Message + "位置：" + e1.StackTrace, true);
                    }
                }
                HttpWebResponse OBSResp = null;
                try
                {
                    OBSResp = wc.GetResponse() as HttpWebResponse;

                    if (changeProcess != null && OBSResp != null)
                        changeProcess(targetObject, 100);
                }
                catch (WebException ex)
                {
                    if (ex.Response == null)
                    {
                        errMsg = ex.Message;
                    }
                    else
                    {
                        Stream _WebStream = ex.Response.GetResponseStream();
                        string result = get_httpResult(_WebStream);
                        errMsg += result;
                    }
                    InfoLog.write("OBSuploadFile失败002：" + ex.Message + "位置：" + ex.StackTrace, true);
                    return false;
                }
                catch (Exception ee)
                {
                    errMsg += ee.Message;
                    InfoLog.write("OBSuploadFile失败002：" + ee.Message + "位置：" + ee.StackTrace, true);
                    return false;
                }
                if (OBSResp != null)
                {
                    string eTag = OBSResp.Headers.Get("ETag");
                    OBSResp.Close();
                    if (eTag == "")
                    {
                        errMsg += "上传失败。";
                        InfoLog.write("OBSuploadFile失败003：获取ETag为空", true);
                        return false;
                    }
                }
                else
                    return false;

            }
            else
            {
                return false;
            }

            return true;
        }

        public static Boolean GMTStrParse(String gmtStr, out DateTime gmtTime)
        {
            CultureInfo provider = new CultureInfo("en-US");
            return DateTime.TryParseExact(gmtStr, "r", provider, DateTimeStyles.None, out gmtTime);
        }
        #endregion

        #region 分块上传大文件

        /// <summary>
        /// 上传大的文件
        /// </summary>
        /// <param name="localFile">待上传的大的文件</param>
        /// <param name="targetObject">assetPath</param>
        /// <param name="changeProcess">进度条</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public bool uploadLargeFile(string localFile, string targetObject, ChangeProgressBar changeProcess, ref string errMsg)
        {
            try
            {
                FileInfo fi = new FileInfo(localFile);
                long fSize = fi.Length;

                string errMsg_uploadID = "";
                // 获取上传ID
                string uploadID = this.get_uploadID(targetObject, ref errMsg_uploadID);
                if (uploadID == "")
                {
                    errMsg = errMsg_uploadID;
                    return false;
                }

                //设定每个分片为10M
                long curpartSize = 10 * 1024 * 1024;
                double fsD = Convert.ToDouble(fSize);
                double partSizeD = Convert.ToDouble(curpartSize);

                //计算分片个数
                int partNumInt = Convert.ToInt32(Math.Ceiling(fsD / partSizeD));
                string ETag = "";
                XmlDocument xmlDoc = new XmlDocument();//实例化XML文档对象；
                xmlDoc.LoadXml("<CompleteMultipartUpload/>");

                //获取根节点
                XmlNode uploadNode = xmlDoc.SelectSingleNode("CompleteMultipartUpload");

                int breakNum = 3;//每个分块的重试次数
                for (int i = 0; i < partNumInt; i++)
                {
                    if (!UpLoadFile.bExitUpLoad)
                    {
                        long startPos = i * curpartSize;//分片开始位置
                        long endPos = (i + 1) * curpartSize - 1;//分片结束位置
                        if (endPos > fSize - 1)
                            endPos = fSize - 1;

                        errMsg_uploadID = "";
                        if (!uploadPart(localFile, targetObject, uploadID, i, startPos, endPos, ref ETag, ref errMsg_uploadID))
                        {

                            i--;//分片重传
                            breakNum--;
                            if (breakNum == 0)
                            {
                                errMsg = errMsg_uploadID;
                                return false;
                            }

                            System.Threading.Thread.Sleep(3000);
                        }
                        else
                        {
                            XmlNode partNode = xmlDoc.CreateElement("Part");//添加子节点<Part>；
                            XmlNode PartNumber = xmlDoc.CreateElement("PartNumber");
                            PartNumber.InnerText = (i + 1).ToString(); //添加节点值；
                            XmlNode xml_ETag = xmlDoc.CreateElement("ETag");
                            xml_ETag.InnerText = ETag; //添加节点值；
                            partNode.AppendChild(PartNumber);
                            partNode.AppendChild(xml_ETag);
                            uploadNode.AppendChild(partNode);


                            //更新进度条
                            if (changeProcess != null)
                            {
                                double a = ((i + 1) * 100) / (partNumInt);
                                if (Math.Floor(a) < 100)
                                {
                                    changeProcess(targetObject, Math.Floor(a));
                                }
                                else
                                {
                                    changeProcess(targetObject, 99);
                                }
                            }
                        }
                    }
                    else
                        return false;

                }
                //合并分片
                if (!UpLoadFile.bExitUpLoad)
                {
                    //保存文件到内存流中
                    MemoryStream stream = new MemoryStream();
                    XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
                    writer.Formatting = Formatting.Indented;
                    xmlDoc.Save(writer);
                    //读取XML内容
                    StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                    stream.Position = 0;
                    string xmlString = sr.ReadToEnd();
                    sr.Close();
                    stream.Close();

                    errMsg_uploadID = "";
                    completeUpload(targetObject, uploadID, fSize, xmlString, ref errMsg_uploadID);
                    if (errMsg_uploadID != "")
                    {
                        errMsg = errMsg_uploadID;
                        return false;
                    }
                    else
                    {
                        // 进度条处理
                        if (changeProcess != null)
                        {
                            changeProcess(targetObject, 100);
                        }
                    }


                }
                else
                {
                    errMsg = "";
                    return false;
                }

            }
            catch (Exception e)
            {
                errMsg = e.Message + "|" + e.StackTrace;
                InfoLog.write("uploadLargeFile_error_001:" + e.Message + "|" + e.StackTrace, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取上传ID
        /// </summary>
        /// <param name="targetObject"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string get_uploadID(string targetObject, ref string errMsg)
        {
            try
            {
                string theType = "uploads";

                HttpWebRequest wc = (HttpWebRequest)WebRequest.Create(string.Format(RibbonMain.protocol + "{0}.{1}/{2}?{3}", OBSBucketName, _host, targetObject, theType));
                //判断是否https传输，如果是设置校验
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    wc.ProtocolVersion = HttpVersion.Version10;
                }
                string date = DateTime.Now.ToString();
                if (GetWebMessage.Cookiemsg != null)
                    wc.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                wc.KeepAlive = false;
                wc.Method = "POST";
                wc.ContentType = contentType;
                wc.ContentLength = 0; // the POST has no body: it is sent with Content-Length 0

                string policy_header = string.Format("POST\n{0}\n{1}\n", "", contentType);
                string policy_foot = string.Format("\n/{0}/{1}?uploads", OBSBucketName, targetObject);
                // 数字签名
                string signatureTime = "";
                string signature = get_assign(policy_header, policy_foot, ref signatureTime);
                wc.Date = DateTime.Parse(signatureTime);
                // 认证
                wc.Headers.Add("Authorization:OBS " + OBSAccessKeyId + ":" + signature);

                HttpWebResponse res = null;
                try
                {
                    res = wc.GetResponse() as HttpWebResponse;
                }
                catch (WebException ex)
                {
                    Stream _WebStream = ex.Response.GetResponseStream();
                    string result = get_httpResult(_WebStream);
                    errMsg = result;
                    return "";
                }
                Stream stream = res.GetResponseStream();
                string httpResult = this.get_httpResult(stream);
                res.Close();


                string uploadID = "";
                uploadID = getTextFromXml(httpResult, "//InitiateMultipartUploadResult/UploadId");

                return uploadID;

            }
            catch (Exception e)
            {
                errMsg = e.Message;
                InfoLog.write("get_uploadID_error_001:" + e.Message + "|" + e.StackTrace, true);
                return "";
            }
        }

        /// <summary>
        /// 分块上传
        /// </summary>
        /// <param name="localFile">待分块上传的文件</param>
        /// <param name="targetObject"></param>
        /// <param name="uploadID"></param>
        /// <param name="partNum"></param>
        /// <param name="startPos"></param>
        /// <param name="endPos"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool uploadPart(string localFile, string targetObject, string uploadID, int partNum, long startPos, long endPos, ref string ETag, ref string errMsg)
        {
            try
            {
                string range = string.Format("x-obs-copy-source-range:bytes={0}-{1}", startPos, endPos);

                string policy_header = string.Format("PUT\n{0}\n{1}\n", "", contentType);
                string policy_foot = string.Format("\n{0}\n/{1}/{2}?partNumber={3}&uploadId={4}", range, _OBSbucketName, targetObject, (partNum + 1), uploadID);
                string signatureTime = "";
                string signature = get_assign(policy_header, policy_foot,ref signatureTime);

                HttpWebRequest wc = (HttpWebRequest)WebRequest.Create(string.Format(RibbonMain.protocol + "{0}.{1}/{2}?partNumber={3}&uploadId={4}", _OBSbucketName, _host, targetObject, (partNum + 1), uploadID));
                //判断是否https传输，如果是设置校验
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    wc.ProtocolVersion = HttpVersion.Version10;
                }
                string date = DateTime.Now.ToString();
                wc.KeepAlive = false;
                if (GetWebMessage.Cookiemsg != null)
                    wc.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                wc.Method = "PUT";
                wc.ContentType = contentType;
                wc.Date = DateTime.Parse(signatureTime);
                wc.Headers.Add(range);
                // 认证
                wc.Headers.Add("Authorization:OBS " + OBSAccessKeyId + ":" + signature);



                Stream fileWriter = wc.GetRequestStream();
                FileStream fs = new FileStream(localFile, FileMode.Open, FileAccess.Read);

                int bufferSize = 1048576;
                Byte[] buffer = new Byte[bufferSize];

                fs.Position = startPos;
                // 注意返回值“0”，表示“读取完毕”。
                long bytesRead = 0;
                do
                {
                    // 读取源文件
                    bytesRead = fs.Read(buffer, 0, bufferSize);

                    if (fs.Position > endPos)
                        bytesRead = endPos - (fs.Position - bytesRead) + 1;

                    // 写入目标文件，边读边写（同理也可以尝试边下载边写，不过很容易遇到Web异常）。
                    fileWriter.Write(buffer, 0, (int)bytesRead);

                } while (bytesRead >= bufferSize && !UpLoadFile.bExitUpLoad);
                fs.Close();
                fileWriter.Close();

                // 文件上传
                if (!this.bExitUpLoad)
                {
                    HttpWebResponse res;
                    try
                    {
                        res = wc.GetResponse() as HttpWebResponse;
                    }
                    catch (WebException ex)
                    {
                        if (ex.Response == null)
                        {
                            errMsg = ex.Message;
                        }
                        else
                        {
                            Stream _WebStream = ex.Response.GetResponseStream();
                            string result = get_httpResult(_WebStream);
                            errMsg += result;
                        }
                        InfoLog.write("uploadPart_error_002：" + ex.Message + "位置：" + ex.StackTrace, true);
                        return false;
                    }

                    ETag = res.Headers.Get("ETag");
                    res.Close();
                    if (ETag == "")
                    {
                        return false;
                    }
                }
                else
                {
                    errMsg = "";
                    return false;
                }

            }
            catch (Exception e)
            {
                errMsg = e.Message;
                InfoLog.write("uploadPart_error_001:" + e.Message + "|" + e.StackTrace, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 合并分片
        /// </summary>
        /// <param name="targetObject"></param>
        /// <param name="uploadID"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>

        public string completeUpload(string targetObject, string uploadID, long fSize, string uploadXml, ref string errMsg)
        {
            try
            {
                string policy_header = string.Format("POST\n{0}\n{1}\n", "", contentType);
                string policy_foot = string.Format("\n/{0}/{1}?uploadId={2}", _OBSbucketName, targetObject, uploadID);
                string signatureTime = "";

                string signature = this.get_assign(policy_header, policy_foot, ref signatureTime);
                if (!string.IsNullOrEmpty(signature))
                {
                    HttpWebRequest wc = (HttpWebRequest)WebRequest.Create(string.Format(RibbonMain.protocol + "{0}.{1}/{2}?&uploadId={3}", _OBSbucketName, _host, targetObject, uploadID));
                    //判断是否https传输，如果是设置校验
                    if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                    {
                        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                        wc.ProtocolVersion = HttpVersion.Version10;
                    }
                    wc.Timeout = 30000;
                    wc.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                    wc.Accept = "*/*";
                    if (GetWebMessage.Cookiemsg != null)
                        wc.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                    string date = DateTime.Now.ToString();
                    wc.KeepAlive = false;
                    wc.Date = DateTime.Parse(signatureTime);
                    wc.Method = "POST";
                    wc.ContentType = contentType;
                    wc.Headers.Add("Authorization:OBS " + OBSAccessKeyId + ":" + signature);
                    wc.Proxy = null; // 省略代理检测时间 
                    ServicePointManager.DefaultConnectionLimit = 50;//连接池最大连接数目  
                    byte[] ts = System.Text.Encoding.Default.GetBytes(uploadXml);
                    wc.ContentLength = ts.Length;
                    Stream requestStream = wc.GetRequestStream();
                    requestStream.Write(ts, 0, ts.Length);
                    requestStream.Close();

                    HttpWebResponse res = null;
                    try
                    {
                        res = wc.GetResponse() as HttpWebResponse;
                    }
                    catch (WebException ex)
                    {
                        Stream _WebStream = ex.Response.GetResponseStream();
                        string result = get_httpResult(_WebStream);
                        errMsg = result;
                        return null;
                    }
                    Stream stream = res.GetResponseStream();
                    string httpResult = this.get_httpResult(stream);
                    res.Close();

                    string ETagStr = getTextFromXml(httpResult, "//CompleteMultipartUploadResult/ETag");

                    return ETagStr;
                }

                errMsg = "获取签名失败。";
                return "";
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                InfoLog.write("completeUpload_error_001:" + e.Message + "|" + e.StackTrace, true);
                return "";
            }
        }

        /// <summary>
        /// 从XML中获得指定字段值
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <param name="nodePath"></param>
        /// <returns></returns>

        private string getTextFromXml(string xmlStr, string nodePath)
        {
            string value = "";
            XmlDocument xmlDoc = new XmlDocument();//实例化XML文档对象；
            try
            {
                string[] nodePath_split = nodePath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                xmlDoc.LoadXml(xmlStr);
                foreach (XmlNode childNode in xmlDoc.ChildNodes)
                {
                    if (childNode.Name.Equals(nodePath_split[0]))
                    {
                        value = childNode.LastChild.InnerText;
                    }
                }
            }
            catch (Exception e)
            {
                InfoLog.write("getTextFromXml_err_001：解析分片上传ID出错-" + e.Message, true);
            }

            return value;
        }

        /// <summary>
        /// 读取流的内容
        /// </summary>
        /// <param name="receiveStream"></param>
        /// <returns></returns>
        private string get_httpResult(System.IO.Stream receiveStream)
        {
            Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
            StreamReader readStream = new StreamReader(receiveStream, encode);

            // 还可以采用 Encoding.ASCII 和 Encoding.Unicode
            Char[] read = new Char[256];
            int count = readStream.Read(read, 0, 256);

            string str = "";
            while (count > 0)
            {
                str += new String(read, 0, count);
                count = readStream.Read(read, 0, 256);
            }
            readStream.Close();
            return str;
        }

        #endregion

        #region Get, Post
        /// <summary>
        /// 获取OBS系统信息
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="nType">文件类型</param>
        /// <returns></returns>
        public int get_OBSInfo(ref string errMsg, int nType)
        {
            int resultOK = 0;

            Guid clientSign = Guid.NewGuid();
            string signCS = clientSign.ToString("N");

            HttpWebRequest get_info_http = null;
            HttpWebResponse response = null;
            Stream _str = null;
            string sResult = string.Empty;
            string bucket = string.Empty;
            string[] bStr = null;

            try
            {
                get_info_http = (HttpWebRequest)WebRequest.Create(_obsInfoURL);

                //判断是否https传输，如果是设置校验
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    get_info_http.ProtocolVersion = HttpVersion.Version10;
                }

                get_info_http.KeepAlive = false;

                get_info_http.Method = "GET";
                //去掉代理检测时间解决首次登陆慢的问题  
                get_info_http.Proxy = null;
                if (GetWebMessage.Cookiemsg != null)
                    get_info_http.Headers.Add("Cookie", GetWebMessage.Cookiemsg);

                response = get_info_http.GetResponse() as HttpWebResponse;

                _str = response.GetResponseStream();
                sResult = get_httpResult(_str);

                //获取当前bucket对应的标识,用于访问资源
                OBSAccessKeyId = response.Headers["ID"];
                //获取当前bucket
                bucket = response.Headers["bucket"];
                if (!string.IsNullOrEmpty(bucket))
                {
                    bStr = bucket.Split(',');
                    if (nType < 0 || nType > bStr.Length - 1)
                    {
                        resultOK = -1;
                    }
                    else
                    {
                        this._OBSbucketName = bStr[nType];
                    }
                }
                else
                {
                    resultOK = -1;
                }

            }
            catch (Exception e)
            {
                errMsg += e.Message;
                resultOK = -1;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }

            return resultOK;

        }

        private string get_assign(string policy_head, string policy_foot, ref string signatureTime, bool isUtf8 = false)
        {
            try
            {
                Guid clientSign = Guid.NewGuid();
                string signCS = clientSign.ToString("N");
                HttpWebRequest wc = null;
                HttpWebResponse response = null;
                Stream dataStream = null;
                Stream receiveStream = null;
                StreamReader readStream = null;
                GZipStream gZipStream = null;

                //要返回的签名
                string signatur = string.Empty;

                wc = (HttpWebRequest)WebRequest.Create(OBSSignatureURL);

                //判断是否https传输，如果是设置校验
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    wc.ProtocolVersion = HttpVersion.Version10;
                }
                wc.KeepAlive = false;
                if (GetWebMessage.Cookiemsg != null)
                    wc.Headers.Add("Cookie", GetWebMessage.Cookiemsg);

                wc.Method = "POST";
                wc.ContentType = "application/x-www-form-urlencoded";

                //1.PUT policy2 构造待发送字符串
                string scontent = string.Format("policy_pre={0}&policy_next={1}", policy_head, policy_foot);


                dataStream = wc.GetRequestStream();
                byte[] data = System.Text.Encoding.UTF8.GetBytes(scontent);

                dataStream.Write(data, 0, data.Length);
                dataStream.Close();
                response = wc.GetResponse() as HttpWebResponse;

                //3.请求返回签名
                receiveStream = response.GetResponseStream();
                string sResult = get_httpResult(receiveStream);
                //获取返回的签名
                string signature = response.Headers["Signature"];
                signatureTime = response.Headers["DateTime"];

                response.Close();
                return signature;

            }
            catch (Exception ee)
            {
                return "";
            }

        }

        /// <summary>
        /// 向应用服务器发送问询，解析远端数据内容
        /// </summary>
        /// <param name="signatureContent"></param>
        /// <param name="signatureReturn"></param>
        /// <param name="errMsg"></param>
        /// <param name="useGzip"></param>
        /// <returns></returns>
        public int get_assign(string signatureContent, ref string signatureReturn, ref string errMsg, bool useGzip = false, bool useBase64 = false)
        {
            if (string.IsNullOrEmpty(signatureContent))
            {
                errMsg = "get_assign 批量: ErrorNullParameters";
                return 1;
            }

            int resultOK = 0;

            HttpWebRequest wc = null;
            HttpWebResponse response = null;
            Stream dataStream = null;
            Stream receiveStream = null;
            GZipStream gZipStream = null;
            StreamReader readStream = null;

            string tableName = "";
            byte[] data = null;
            byte[] dataSend = null;

            try
            {
                InfoLog.write("本次要签名字符串为:" + signatureContent, true);
                wc = (HttpWebRequest)WebRequest.Create(this.BatchSignatureURL);
                //判断是否https传输，如果是设置校验
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    wc.ProtocolVersion = HttpVersion.Version10;
                }

                if (GetWebMessage.Cookiemsg != null)
                    wc.Headers.Add("Cookie", GetWebMessage.Cookiemsg);

                wc.Method = "POST";
                wc.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                wc.Accept = "*/*";
                wc.ContentType = "text/html";
                wc.Proxy = null;

                if (useGzip)
                {
                    wc.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }

                var byteArray = Encoding.UTF8.GetBytes(signatureContent);
                data = Encoding.UTF8.GetBytes(signatureContent);
                string sourceStr = "";
                if (useGzip)
                {
                    sourceStr = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(signatureContent));
                    dataSend = ZipUtils.GZipCompressString2(string.Format("sign_json={0}", sourceStr));
                    InfoLog.write(string.Format("<{0}>", string.Format("sign_json={0}", sourceStr)), true);
                }
                else if(useBase64)
                {
                    dataSend = Encoding.UTF8.GetBytes(string.Format("sign_json={0}", Convert.ToBase64String(byteArray)));
                }
                else
                {
                    dataSend = data;
                }
                wc.ContentLength = dataSend.Length;
                dataStream = wc.GetRequestStream();
                dataStream.Write(dataSend, 0, dataSend.Length);
                dataStream.Close();

                response = wc.GetResponse() as HttpWebResponse;

                receiveStream = response.GetResponseStream();

                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    gZipStream = new GZipStream(receiveStream, CompressionMode.Decompress);
                    readStream = new StreamReader(gZipStream, Encoding.GetEncoding("utf-8"));
                }
                else
                {
                    readStream = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8"));
                }

                signatureReturn = readStream.ReadToEnd();
                InfoLog.write("本次签名字符串长度为:" + signatureReturn.Length, true);

            }
            catch (WebException ee)
            {
                errMsg = ee.Message;
                resultOK = 4;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                resultOK = 4;
            }
            finally
            {
                if (dataStream != null)
                {
                    dataStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (readStream != null)
                {
                    readStream.Close();
                }
                if (gZipStream != null)
                {
                    gZipStream.Close();
                }
            }

            return resultOK;

        }
        #endregion
    }
}
