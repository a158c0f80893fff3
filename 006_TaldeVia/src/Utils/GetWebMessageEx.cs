/*
 * Fetches OSS upload settings from a web endpoint with a GET request that carries a cookie. The
 * response body becomes the policy, and named response headers fill the bucket, access key id,
 * path and signature count outputs. GetHttpResult reads the body as UTF-8 text. Failures return 5
 * and leave unassigned outputs unchanged.
 */
#region NameSpace

using System;
using System.Net;
using System.IO;
using System.Text;

#endregion

namespace TaldeVia.Utils
{
    public class GetWebMessageEx
    {
        public static int GetOssInfo(string ossInfoUrl, string cookieInfo, ref string policy, ref string bucketName,
            ref string ossAccessKeyId, ref string quesParsedPath, ref string quesPngPath, ref string quesPrimitivePath,
            ref string resourcePath, ref string thumbsPath, ref string signatureCount, ref string errMsg)
        {
            // An empty URL or cookie returns 1 before any request is made.
            if (string.IsNullOrEmpty(ossInfoUrl) || string.IsNullOrEmpty(cookieInfo))
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }

            var nRet = 0;
            HttpWebRequest request = null;
            HttpWebResponse responseStream = null;
            Stream newStream = null;
            try
            {
                // The loop body runs once. break leaves it early on a missing response or stream,
                // and on success nRet is 0, so the condition ends it.
                do
                {
                    /***************************************************  
                     * 调用后台获取内容  
                     * ************************************************/
                    request = (HttpWebRequest)WebRequest.Create(ossInfoUrl);
                    request.KeepAlive = false;
                    request.Method = "GET";
                    request.Proxy = null;
                    // The cookie string is sent unchanged in the Cookie header.
                    request.Headers.Add("Cookie", cookieInfo);
                    responseStream = request.GetResponse() as HttpWebResponse;
                    if (responseStream == null)
                    {
                        nRet = 5;
                        break;
                    }
                    newStream = responseStream.GetResponseStream();
                    if (newStream == null)
                    {
                        nRet = 5;
                        break;
                    }
                    policy = GetHttpResult(newStream);
                    //获取头信息  
                    ossAccessKeyId = responseStream.Headers["ID"];
                    bucketName = responseStream.Headers["bucket"];
                    quesParsedPath = responseStream.Headers["quesParsedPath"];
                    quesPngPath = responseStream.Headers["quesPngPath"];
                    quesPrimitivePath = responseStream.Headers["quesPrimitivePath"];
                    resourcePath = responseStream.Headers["resourcePath"];
                    // The thumbnails path is fixed rather than read from a header.
                    thumbsPath = "down/Thumbs";
                    signatureCount = responseStream.Headers["signatureCount"];
                } while (nRet != 0);
            }
            catch (Exception ex)
            {
                // The exception message is appended to errMsg, so text already in it is kept.
                errMsg += ex.Message;
                nRet = 5;
            }
            finally
            {
                // Releases the stream, request and response whether the call succeeded or threw.
                if (newStream != null) newStream.Close();
                if (request != null) request.Abort();
                if (responseStream != null) responseStream.Close();
            }
            return nRet;
        }

        /// <summary>
        /// Reads the whole stream as UTF-8 in 256-character chunks. On a read error it logs and
        /// returns an empty string, so GetOssInfo still returns 0 with an empty policy.
        /// </summary>
        private static string GetHttpResult(Stream receiveStream)
        {
            if (receiveStream == null)
                return string.Empty;
            StreamReader reader = null;
            var read = new Char[256];
            var returnResult = "";
            try
            {
                // 用流去接收返回的stream   
                Encoding encoding = Encoding.GetEncoding("utf-8");
                reader = new StreamReader(receiveStream, encoding);

                int count;
                while ((count = reader.Read(read, 0, 256)) > 0)
                {
                    returnResult += new String(read, 0, count);
                }
            }
            catch (Exception ex)
            {
                InfoLog.Write(ex.Message, false);
                returnResult = string.Empty;
            }
            finally
            {
                // Closing the reader also closes the response stream it wraps.
                if (reader != null)
                    reader.Close();
            }
            return returnResult;
        }
    }
}
