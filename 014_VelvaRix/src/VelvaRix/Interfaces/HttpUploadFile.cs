using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using Newtonsoft.Json.Linq;
using SolroTo.ObteRix;
using VelvaRix.Globals;
using VelvaRix.Utils;

namespace VelvaRix.Interfaces
{
    /// <summary>
    /// 分片上传到服务器 {server}/appfile/open/new/uploadChunk（Authorization 为用户 token），
    /// 每片一个 POST，断点信息（UploadCheckPoint）记录在临时目录的 文件名.ucp 中。
    /// </summary>
    public class HttpUploadFile
    {
        /// <summary>
        /// 上传服务器地址
        /// </summary>
        public string BasicServer = string.Empty;

        /// <summary>
        /// 分片上传；每片完成后回调进度（最后一片为100，并带服务器返回的json）
        /// </summary>
        public bool uploadLargeFileSZ(string filePath, string Authorization, string server, string md5, long chunkSize, bool checkPoint, ChangeProgressBar1 changeProgress, ref string errMsg)
        {
            try
            {
                FileInfo fi = new FileInfo(filePath);
                if (chunkSize <= 0)
                    chunkSize = 5 * 1024 * 1024;
                string baseUrl = (server.StartsWith(RibbonMain.protocol) ? server : RibbonMain.protocol + server).TrimEnd('/');
                string cpFile = Path.Combine(Path.GetTempPath(), fi.Name + ".ucp");
                UploadCheckPoint cp = new UploadCheckPoint();
                if (checkPoint && File.Exists(cpFile))
                    cp.Load(cpFile);
                if (cp.UploadParts == null || cp.fileMd5 != md5 || cp.totalSize != fi.Length || cp.serveradress != server)
                {
                    cp.serveradress = server;
                    cp.extension = fi.Extension.TrimStart('.');
                    cp.fileName = Path.GetFileNameWithoutExtension(fi.Name);
                    cp.fileInfoId = "";
                    cp.fileMd5 = md5;
                    cp.totalSize = fi.Length;
                    cp.UploadParts = new List<UploadPart>();
                    for (long offset = 0; offset < fi.Length || cp.UploadParts.Count == 0; offset += chunkSize)
                        cp.UploadParts.Add(new UploadPart { PartNumber = cp.UploadParts.Count + 1, Offset = offset, Size = Math.Min(chunkSize, fi.Length - offset) });
                }

                string reply = "";
                int done = cp.UploadParts.FindAll(p => p.IsCompleted).Count;
                foreach (UploadPart part in cp.UploadParts)
                {
                    if (part.IsCompleted)
                        continue;
                    if (UpLoadFile.bExitUpLoad)
                    {
                        errMsg = "上传已取消";
                        return false;
                    }
                    byte[] data = new byte[part.Size];
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        fs.Position = part.Offset;
                        int read = 0, n;
                        while (read < data.Length && (n = fs.Read(data, read, data.Length - read)) > 0)
                            read += n;
                    }
                    string url = string.Format("{0}/appfile/open/new/uploadChunk?fileinfo_id={1}&filename={2}&fileExt={3}&md5={4}&chunk={5}&chunks={6}&size={7}",
                        baseUrl, cp.fileInfoId, Uri.EscapeDataString(cp.fileName), Uri.EscapeDataString(cp.extension), Uri.EscapeDataString(md5 ?? ""),
                        part.PartNumber, cp.UploadParts.Count, cp.totalSize);
                    reply = PostChunk(url, Authorization, data);
                    JObject ret = JObject.Parse(reply);
                    if (ret["result"] == null || ret["result"].ToString() != "T")
                    {
                        errMsg = reply;
                        InfoLog.write("分片上传失败：" + reply);
                        return false;
                    }
                    cp.fileInfoId = ret["data"]["fileinfo_id"].ToString();
                    part.IsCompleted = true;
                    if (checkPoint)
                        cp.Record(cpFile);
                    if (++done < cp.UploadParts.Count && changeProgress != null)
                        changeProgress(filePath, Math.Floor(done * 100.0 / cp.UploadParts.Count), reply);
                }
                if (File.Exists(cpFile))
                    File.Delete(cpFile);
                if (changeProgress != null)
                    changeProgress(filePath, 100, reply);
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                InfoLog.write("uploadLargeFileSZ异常：" + ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
        }

        private static string PostChunk(string url, string Authorization, byte[] data)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                request.ProtocolVersion = HttpVersion.Version10;
            }
            request.Method = "POST";
            request.Proxy = null;
            request.KeepAlive = false;
            request.Timeout = 60000;
            request.ContentType = "application/octet-stream";
            request.Headers.Add("Authorization", Authorization ?? "");
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            using (WebResponse response = request.GetResponse())
            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                return sr.ReadToEnd();
        }
    }
}
