using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using WindowsFormsUpload.Globals;
using WindowsFormsUpload.Interface;

namespace WindowsFormsUpload.Interfaces
{
    /// <summary>
    /// 上传到学校自有服务器（非对象存储）：multipart/form-data POST 到 {BasicServer}/cfg/upload，
    /// 字段 address（目标路径）和 file（文件）。008's PPTUploadWindow.Upload_Request2 sends the
    /// same request.
    /// </summary>
    public class HttpUploadFile
    {
        /// <summary>
        /// 上传服务器地址（可不带协议）
        /// </summary>
        public string BasicServer = string.Empty;

        /// <summary>
        /// 文件http上传核心；返回1表示上传成功，0表示失败
        /// </summary>
        public int Upload_Request2(string fileNamePath, string address, ChangeProgressBar changeProgress, ref string errMsg)
        {
            if (string.IsNullOrEmpty(BasicServer) || string.IsNullOrEmpty(address) || !File.Exists(fileNamePath))
            {
                errMsg = "上传参数为空或文件不存在。";
                return 0;
            }
            int res = 0;
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            string fileName = fileNamePath.Substring(fileNamePath.Replace('/', '\\').LastIndexOf('\\') + 1);
            StringBuilder sbParam = new StringBuilder();
            sbParam.Append("--" + boundary + "\r\n");
            sbParam.Append("Content-Disposition: form-data; name=\"address\"\r\n\r\n");
            sbParam.Append(address + "\r\n");
            sbParam.Append("--" + boundary + "\r\n");
            sbParam.Append("Content-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\n");
            sbParam.Append("Content-Type: application/octet-stream\r\n\r\n");
            byte[] postHeaderBytes = Encoding.UTF8.GetBytes(sbParam.ToString());

            string strUrl = string.Format("{0}{1}cfg/upload?osskey={2}", BasicServer.StartsWith(RibbonMain.protocol) ? BasicServer : RibbonMain.protocol + BasicServer, BasicServer.EndsWith("/") ? "" : "/", "");
            FileStream fs = null;
            try
            {
                fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(strUrl));
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                }
                httpWebRequest.ContentLength = fs.Length + postHeaderBytes.Length + boundaryBytes.Length;
                httpWebRequest.Method = "POST";
                httpWebRequest.AllowWriteStreamBuffering = false;
                httpWebRequest.Timeout = 300 * 1000;
                httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                httpWebRequest.Proxy = null;
                if (GetWebMessage.Cookiemsg != null)
                    httpWebRequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);

                Stream postStream = httpWebRequest.GetRequestStream();
                postStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                byte[] bArr = new byte[4096];
                long total = 0;
                int size;
                while ((size = fs.Read(bArr, 0, bArr.Length)) > 0 && !UpLoadFile.bExitUpLoad)
                {
                    postStream.Write(bArr, 0, size);
                    total += size;
                    if (changeProgress != null)
                        changeProgress(address, Math.Min(99, (int)((double)total / fs.Length * 100)));
                }
                // 取消上传：中止请求，GetResponse 以取消的异常返回
                if (UpLoadFile.bExitUpLoad)
                    httpWebRequest.Abort();
                else
                {
                    postStream.Write(boundaryBytes, 0, boundaryBytes.Length);
                    postStream.Close();
                }

                string strRet;
                using (StreamReader sr = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                    strRet = (sr.ReadLine() ?? "").ToLower();
                if (strRet.IndexOf("too large", StringComparison.Ordinal) != -1)
                    errMsg = "上传受限！文件过大.";
                else if (strRet.IndexOf("overdue", StringComparison.Ordinal) != -1 || strRet.IndexOf("false", StringComparison.Ordinal) != -1)
                    errMsg = "上传受限！用户超期,用户权限不允许进行上传,用户secret_key过期.";
                else
                {
                    res = 1;
                    if (changeProgress != null)
                        changeProgress(address, 100);
                }
                if (res != 1)
                    InfoLog.write(errMsg, true);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                InfoLog.write("Upload_Request2 is Exception!err:" + ex.Message, true);
                res = 0;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            return res;
        }
    }
}
