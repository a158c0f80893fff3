/*
 * Sends HTTP requests to the configured server, deserialises JSON replies, and resizes or decodes
 * images for display. GetResourceByChar and GetSerializationInfo build URLs from
 * SystemConfigInfo.s_server, pass them to HttpWebRequestAPI, and hand the reply text to Serialize,
 * which fills the data-contract classes declared at the bottom. Each request reads shared static
 * state: the session token and cookie in UserInfo and the protocol in SystemConfigInfo. When https
 * is configured, each request also replaces the process-wide certificate callback.
 * HttpWebRequestAPI reports authentication failures through m_EvredorSchoolWindow. On the image
 * side, CreateCompressPic works out a target size and GetPicThumbnail draws and saves a JPEG,
 * while WebpToImage turns a file into a WPF ImageSource through BitmapToBitmapImage.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.ObvoTor;
using RalvaRia.ServerInterface;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using static RalvaRia.ObteRix.StaticFunctionHelper;
using MSXML2;

namespace RalvaRia.ObteRix
{
    /// <summary>
    /// Every member here is static except the private GetFileLengthFromInternet, so callers never
    /// create a WebUtil; the nested classes are the shapes that replies are deserialised into.
    /// </summary>
    public class WebUtil
    {
        /// <summary>
        /// The version file beside the program (Version.json).
        /// </summary>
        public class check_version_json
        {
            /// <summary>
            /// A plain property bag with no behaviour; each property holds one field of a version
            /// entry and is set only by whatever deserialises into it.
            /// </summary>
            public class GetUpdateClass
            {
                public string Version { get; set; }
                public string File { get; set; }
                public string Note { get; set; }
                public string Type { get; set; }
                public string Url { get; set; }
            }
        }

        /// <summary>
        /// Timeout in milliseconds that GetWSStatus passes as all four MSXML timeouts (resolve,
        /// connect, send, receive). It is a mutable static, so changing it affects every later
        /// status check.
        /// </summary>
        public static int ltimeout = 10000;
        public static readonly string DefaultUserAgent = "User-Agent:Mozilla/4.0 (compatible; MSIE 11.0; Windows XP)";
        /// <summary>
        /// Window told about authentication failures. While it stays null, HttpWebRequestAPI
        /// neither sets the token-error flag nor asks for a user change.
        /// </summary>
        public static EvreDorSchoolWindow m_EvredorSchoolWindow = null;
        /// <summary>
        /// A synchronous reachability probe that returns true only for HTTP 200. Any other status
        /// is false, and so is any exception, so an unreachable host and a timeout look the same to
        /// the caller.
        /// </summary>
        public static bool GetWSStatus(string url)
        {
            // The COM object is created outside the try block, so a failure to create it reaches
            // the caller instead of turning into false.
            ServerXMLHTTP60 xhttp = (ServerXMLHTTP60)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("afba6b42-5692-48ea-8141-dc517dcf0ef1")));
            try
            {
                // Passing false as the async argument makes send block until the reply arrives or
                // a timeout expires.
                xhttp.open("GET", url, false, null, null);
                xhttp.setTimeouts(ltimeout, ltimeout, ltimeout, ltimeout);
                xhttp.send(null);
                if (xhttp.status == 200)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool GetNetThough(string serverpath)
        {
            return true;
        }

        /// <summary>
        /// Reports the Content-Length header of a GET reply and sends the session cookie if one is
        /// held. On any failure it returns 0 and sets errorMes. .NET reports -1 when the header is
        /// absent, so -1 means an unknown length, not a failure.
        /// </summary>
        private long GetFileLengthFromInternet(string url, ref string errorMes)
        {
            HttpWebRequest webRequest = null;
            WebResponse webResponse = null;
            try
            {
                webRequest = (HttpWebRequest)WebRequest.Create(url);
                // Lifts the per-host connection cap on the ServicePoint shared by every request to
                // this host, not only this one.
                webRequest.ServicePoint.ConnectionLimit = int.MaxValue;
                webRequest.Proxy = null;
                webRequest.UserAgent = DefaultUserAgent;
                if (("").ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    webRequest.ProtocolVersion = HttpVersion.Version10;
                }
                // The cookie header is added only when a non-empty session cookie exists.
                if (RalvaRia.ObvoTor.UserInfo.s_cookie_message != null && !RalvaRia.ObvoTor.UserInfo.s_cookie_message.Equals(string.Empty))
                {
                    webRequest.Headers.Add("Cookie", RalvaRia.ObvoTor.UserInfo.s_cookie_message);
                }
                // Only the headers are used. The finally block aborts the request and closes the
                // response, so the body is never downloaded.
                webResponse = webRequest.GetResponse();
                return webResponse.ContentLength;

            }
            catch (Exception ex)
            {
                errorMes = ex.Message;
                InfoLog.write("网络异常" + ex.Message + ";请求" + url, true);
                return 0;
            }
            finally
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }
        }

        /// <summary>
        /// Sends model.Content to model.Url and returns the reply text, decompressed if needed.
        /// Results are reported through model as well: Errormsg is set on failure, and the reply's
        /// JSON code can mark the session token as invalid. On failure the return value is the
        /// exception message instead of data.
        /// </summary>
        public static string HttpWebRequestAPI(HttpParamsModel model)
        {
            string rel = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            if (model != null)
            {
                try
                {
                    // hub.jsp requests are logged without their URL and body; every other request
                    // logs both.
                    if (!model.Url.Contains("hub.jsp"))
                    {
                        InfoLog.write("HttpWebRequest: " + model.Url, true);
                        InfoLog.write("HttpWebRequest: " + model.Content, true);
                    }
                    else
                    {
                        InfoLog.write("hub.jsp 请求...", true);
                    }
                }
                catch (Exception exurl)
                {
                    InfoLog.write("HttpWebRequest请求解析URL异常:" + exurl.Message, true);
                }
            }
             
            try
            {   
                //创建一个请求
                request = (HttpWebRequest)WebRequest.Create(model.Url);
                // With an https protocol in the config, a certificate callback is installed on
                // ServicePointManager, which affects every later request in the process, and the
                // request is downgraded to HTTP/1.0.
                if (RalvaRia.ObvoTor.SystemConfigInfo.s_prococol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }

                //设置请求方式
                request.Method = model.Method;

                request.Accept = "*/*";
                request.ContentType = model.ContentType;

                request.Proxy = null;

                // Asking for gzip is paired with the decompression step after the reply arrives; a
                // server that ignores the header is read as plain text.
                request.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip");

                //设置请求的超时时间
                request.Timeout = model.Outtimer;
                //浏览器模拟请求标记
                request.UserAgent = DefaultUserAgent;

                //设置请求出否断开，默认为true.keep-alive 提高工作效率
                request.KeepAlive = true;

                request.Headers.Add("x-base-meta", "U;YZ;V2;");

                //首页请求不加token
                if (!model.Url.Contains(RalvaRia.ObvoTor.SystemConfigInfo.GetSystemConfigInfo_Login_indh5) && !model.Url.Contains(RalvaRia.ObvoTor.SystemConfigInfo.GetSystemConfigInfo_Login_signIndh5))
                {
                    // Reached only for URLs that contain neither login page path. The token header
                    // is sent only when a token is held, while x-price-paid goes on every such
                    // request.
                    if (RalvaRia.ObvoTor.UserInfo.s_token != string.Empty)
                    {
                        request.Headers.Add("X-TOKEN", RalvaRia.ObvoTor.UserInfo.s_token);
                    }
                    request.Headers.Add("x-price-paid", "<PRICE_PAID_TOKEN>");
                }
                byte[] buffer = null;
                // A body is written only when Content is non-empty. ContentLength is taken from
                // the bytes actually sent, so with Gzipcompress it is the compressed size; an
                // uncompressed 1,000-character ASCII body gives 1000.
                if (!string.IsNullOrEmpty(model.Content))
                {
                    if (model.Gzipcompress)
                    {
                        buffer = GZipCompressString2(model.Content);
                    }
                    else
                    {
                        buffer = Encoding.UTF8.GetBytes(model.Content);
                    }
                    request.ContentLength = buffer.Length;
                    request.GetRequestStream().Write(buffer, 0, buffer.Length);
                }

                //接收返回信息
                response = request.GetResponse() as HttpWebResponse;
                InfoLog.write("Response Success", true);
                Stream resstream = response.GetResponseStream();

                // The Content-Encoding header decides whether the reply stream is wrapped for
                // decompression; the text is then always decoded as UTF-8.
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    resstream = new GZipStream(resstream, CompressionMode.Decompress);
                }
                System.IO.StreamReader sr = new System.IO.StreamReader(resstream, System.Text.Encoding.GetEncoding("utf-8"));
                rel = sr.ReadToEnd();
                InfoLog.write("Stream Reader Success", true);
                InfoLog.write("数据: " + rel, true);
                try
                {
                    // The reply must be a JSON object with a code field. A non-JSON reply, an
                    // array or a missing code throws here and is only logged, so that text is
                    // returned without any token handling.
                    string responsecode = JObject.Parse(rel)["code"].ToString();
                    // These four codes count as token failures. The flag is set only when a window
                    // is registered, and DismissTokenError lets a caller keep the flag without
                    // forcing the user change.
                    if (responsecode == "401" || responsecode == "400" || responsecode == "403" || responsecode=="501")
                    {
                        if (m_EvredorSchoolWindow != null)
                        {
                            SysInfoData.m_staticsysinfodata.m_bIsTokenError = true;
                            if (!model.DismissTokenError)
                                m_EvredorSchoolWindow.ChangeUserFromOutSide(true,true);
                        }
                    }
                }
                catch(Exception ex)
                {
                    InfoLog.write("TOKEN错误解析异常: " + ex.Message, true);
                }
                sr.Close();
                resstream.Close();
            }
            catch (Exception exweb)
            {
                // Because the return value becomes the exception message, callers must test
                // model.Errormsg to tell an error from data. The 500 case is matched on exact
                // message text, which depends on the framework's UI language; any other text gets
                // the generic prefix.
                InfoLog.write("WebRequest error : " + model.Url + exweb.Message, true);
                if (exweb.Message.Equals("远程服务器返回错误: (500) 内部服务器错误。"))
                {
                    model.Errormsg = exweb.Message + "请修改config文件";
                }
                else
                {
                    model.Errormsg = "请求异常：" + exweb.Message;
                }
                rel = exweb.Message;
            }
            finally
            {
                if (request != null)
                {
                    request.Abort();
                }
                if (response != null)
                {
                    response.Close();
                }
            }

            return rel;
        }

        /***
       * 服务端证书验证
       ***/
        public static bool CheckValidationResult(object sender, X509Certificate certificate
            , X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a server certificate only when there are no SSL policy errors, so installing
            // it keeps the standard chain and name checks in force.
            return errors == SslPolicyErrors.None;
        }



        /***
      * 序列化
      ***/
        public static int Serialize(string json, Type typeserialize, ref object obj, ref string errmsg)
        {
            // Return codes: 0 for empty input (errmsg set, obj unchanged), 1 for success (obj
            // filled), 2 when parsing fails (obj null, errmsg set). For example, an empty string
            // returns 0 without creating a serializer.
            int rel = 1;      //序列化成功
            try
            {
                if (string.IsNullOrEmpty(json))
                {
                    errmsg = "服务端返回结果为空";
                    return 0;
                }
                // The JSON is written through a StreamWriter into memory and the stream is rewound
                // to 0 before reading. Without the rewind, ReadObject would start at the end and
                // fail.
                MemoryStream stream = new MemoryStream();
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeserialize);
                StreamWriter writer = new StreamWriter(stream);
                try
                {
                    InfoLog.write("序列化 json: " + json, true);
                    writer.Write(json);
                    writer.Flush();
                    stream.Position = 0;
                    obj = serializer.ReadObject(stream);
                    InfoLog.write("序列化返回结果成功", true);
                }
                catch (Exception exwb)
                {
                    errmsg = exwb.Message;
                    obj = null;
                    InfoLog.write("序列化调用字典表失败：" + exwb.Message, true);
                    rel = 2;       //表示序列化第一场发生
                }
            }
            catch(Exception exserl)
            {
                InfoLog.write("序列化返回结果失败：" + exserl.Message, true);
            }
            return rel;
        }

        /// <summary>
        /// Posts signature data to the server's /middle_school path and puts the reply text in
        /// signatureReturn. Return codes: 4 for empty input, 5 when any exception occurs (errMsg
        /// set), and otherwise the initial value 3 with signatureReturn filled.
        /// </summary>
        public static int get_assign(string signatureContent, ref string signatureReturn, ref string errMsg, bool useGzip = false, bool useBase64 = false)
        {
            if (string.IsNullOrEmpty(signatureContent))
            {
                errMsg = "验证信息为空";
                return 4;               //验证信息为空
            }
            int returnval = 3;//服务器无响应
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream reqstream = null;
            Stream resstream = null;
            GZipStream gzipstream = null;
            StreamReader sr = null;
            string url = string.Empty;
            byte[] buffer = null;
            byte[] senddata = null;
            try
            {
                InfoLog.write("验证信息： " + signatureContent, true);
                //创建一个请求
                request = (HttpWebRequest)WebRequest.Create(RalvaRia.ObvoTor.SystemConfigInfo.s_server + @"/middle_school");
                if (RalvaRia.ObvoTor.SystemConfigInfo.s_prococol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }

                // The cookie is sent whenever it is non-null, even if empty, unlike the non-empty
                // check in GetFileLengthFromInternet.
                if (RalvaRia.ObvoTor.UserInfo.s_cookie_message != null)
                    request.Headers.Add("Cookie", RalvaRia.ObvoTor.UserInfo.s_cookie_message);
                //设置请求方式
                request.Method = "POST";
                request.UserAgent = "centos";
                request.Accept = "*/*";

                request.ContentType = "application/x-www-form-urlencoded";

                request.Proxy = null;
                // The Content-Encoding header tells the server the body is gzip-compressed, and it
                // is set only in gzip mode, matching the compression step below.
                if (useGzip)
                {
                    request.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");//gzip压缩encoding值
                }

                buffer = Encoding.UTF8.GetBytes(signatureContent);
                buffer = Encoding.UTF8.GetBytes(signatureContent);

                // useGzip wins over useBase64. In both modes the content is Base64-encoded and
                // prefixed with verifyStr=, so content "ab" becomes verifyStr=YWI=; only gzip mode
                // then compresses it. With neither flag, the raw UTF-8 bytes are sent.
                if (useGzip)
                {
                    string b64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(signatureContent));

                    senddata = WindowsFormsUpload.Interfaces.ZipUtils.GZipCompressString2(@"verifyStr=" + b64);

                    InfoLog.write(string.Format("gzip compress string verifyStr={0} ", @"verifyStr=" + b64), true);
                }
                else if (useBase64)
                {
                    senddata = Encoding.UTF8.GetBytes(string.Format("verifyStr={0}", System.Convert.ToBase64String(buffer)));
                }
                else
                {
                    senddata = buffer;
                }
                // The length comes from the final payload, so in gzip mode it is the compressed
                // byte count.
                request.ContentLength = senddata.Length;
                reqstream = request.GetRequestStream();
                reqstream.Write(senddata, 0, senddata.Length);


                reqstream.Close();
                //接收返回信息
                response = request.GetResponse() as HttpWebResponse;
                resstream = response.GetResponseStream();
                // The reader wraps a decompression stream only when the reply says gzip; both
                // paths decode as UTF-8.
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    gzipstream = new GZipStream(resstream, CompressionMode.Decompress);
                    sr = new StreamReader(gzipstream, Encoding.GetEncoding("utf-8"));
                }
                else
                {
                    sr = new StreamReader(resstream, Encoding.GetEncoding("utf-8"));
                }
                signatureReturn = sr.ReadToEnd();
                InfoLog.write(@"服务器返回: " + signatureReturn, true);
            }
            catch (WebException webExc)
            {
                InfoLog.write("请求失败：" + webExc.Message, true);
                errMsg = webExc.Message;
                returnval = 5;      //请求失败：
            }
            catch (Exception ex)
            {
                InfoLog.write("请求失败：" + ex.Message, true);
                errMsg = ex.Message;
                returnval = 5;    //请求失败：
            }
            finally
            {
                // Streams are closed here whatever happened. Closing reqstream a second time after
                // the early close on success has no further effect.
                if (reqstream != null)
                {
                    reqstream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (sr != null)
                {
                    sr.Close();
                }
                if (gzipstream != null)
                {
                    gzipstream.Close();
                }
            }
            return returnval;
        }


        /***
        * 根据资源类型获取资源的id和format
        ***/
        public static ResourceByChar_List GetResourceByChar(string toolid)
        {
            // Asks the server for one tool's resource details and deserialises them. It returns
            // null if the request fails, the reply does not parse, or any exception is thrown.
            object obj = null;
            string errmsg = "";
            ResourceByChar_List returnval = null;
            string url = RalvaRia.ObvoTor.SystemConfigInfo.s_server + "/cstool/queryTempalteToolInfo?iid=" + toolid;
            try
            {
                HttpParamsModel httpparam = new HttpParamsModel() { Url = url };
                string data = HttpWebRequestAPI(httpparam);
                InfoLog.write(data, true);
                // The reply is deserialised only when HttpWebRequestAPI recorded no error message.
                // Serialize's return code is ignored, and only a non-null obj is used.
                if (httpparam.Errormsg.Trim().Equals(""))
                {
                    Serialize(data, typeof(ResourceByChar_List), ref obj, ref errmsg);
                    if (obj != null)
                    {
                        returnval = obj as ResourceByChar_List;
                    }
                }
            }
            catch (Exception exs)
            {
                InfoLog.write(url, true);
                InfoLog.write("获取资源信息异常：" + exs.Message, true);
            }
            return returnval;
        }

        /***
        * 获取乐学包序列化的对象信息
        ***/
        public static SerializationInfo_List GetSerializationInfo(string serialid)
        {
            // Asks the server for a file's id and format and deserialises the reply into
            // SerializationInfo_List. Like GetResourceByChar, it returns null for any failure.
            object obj = null;
            string errmsg = "";
            SerializationInfo_List returnval = null;
            string url = RalvaRia.ObvoTor.SystemConfigInfo.s_server + "/jyfilter/fileServerAction.act?action=downloadbyid&fileid=" + serialid;
            try
            {
                HttpParamsModel httpparam = new HttpParamsModel() { Url = url };
                string data = HttpWebRequestAPI(httpparam);
                InfoLog.write(data, true);
                // An empty Errormsg is the only success signal, because the returned string holds
                // the exception text on failure.
                if (httpparam.Errormsg.Trim().Equals(""))
                {
                    Serialize(data, typeof(SerializationInfo_List), ref obj, ref errmsg);
                    if (obj != null)
                    {
                        returnval = obj as SerializationInfo_List;
                    }
                }
            }
            catch(Exception exs)
            {
                InfoLog.write(url, true);
                InfoLog.write("获取资源信息异常：" + exs.Message, true);
            }
            return returnval;
        }

        #region "图片压缩"
        /// <summary>
        /// 压缩图片到指定大小
        /// </summary>
        /// <param name="picPath">图片绝对路径</param>
        /// <param name="newfile">压缩后的文件名</param>
        /// <param name="maxW">最大宽度限制</param>
        /// <param name="maxH">最大高度限制</param>
        public static void CreateCompressPic(string picPath, string newfile, double maxW, double maxH)
        {
            try
            {
                // Works out a size that fits within maxW by maxH while keeping the image's
                // proportions, then hands the image to GetPicThumbnail. Images already within both
                // limits keep their original size.
                double newWidth = 0;                 //新的宽度
                double newHeight = 0;                  //新的高度

                System.Drawing.Image img = System.Drawing.Image.FromFile(picPath);
                double imgW = img.Width;              //宽度,此为只读，需要转换
                double imgH = img.Height;           //高度，此为只读，需要转换
                // Width divided by height; a 4000 by 3000 image gives about 1.333.
                double percentage = (double)imgW / imgH;//百分比

                //设置宽度
                bool isMaxW = imgW > maxW ? true : false;
                //设置高度
                bool isMaxH = imgH > maxH ? true : false;

                // When both sides are too large, the side with the bigger overflow ratio is pinned
                // to its limit. For 4000 by 3000 within 1600 by 1600, pw is 2.5 and ph is 1.875,
                // so the width becomes 1600 and the height 1600 / 1.333, which is 1200.
                if (isMaxW && isMaxH)       //宽高都大于设置的最大值
                {
                    double pw = (double)imgW / maxW;
                    double ph = (double)imgH / maxH;
                    if (pw > ph)
                    {
                        newWidth = maxW;
                        newHeight = newWidth / percentage;
                    }
                    else
                    {
                        newHeight = maxH;
                        newWidth = newHeight * percentage;
                    }
                }
                else if (isMaxW)            //宽大于最大宽度，但高度小于设置的最大值
                {
                    newWidth = maxW;
                    newHeight = newWidth / percentage;
                }
                else if (isMaxH)        //高大于最大高度，但宽度小于设置的最大值
                {
                    newHeight = maxH;
                    newWidth = newHeight * percentage;
                }
                else
                {
                    newWidth = imgW;
                    newHeight = imgH;
                }


                // Sizes are cut to whole pixels, and height is passed before width. The JPEG
                // quality comes from the shared settings in SysInfoData.
                GetPicThumbnail(img, (int)newHeight, (int)newWidth, SysInfoData.m_staticsysinfodata.m_Quality, newfile);
            }
            catch (Exception exp)
            {
                InfoLog.write("压缩图片出错：" + exp.Message + "  StaceTrace:" + exp.StackTrace, true);
            }
        }


        /// <summary>
        /// 生成缩略图源图片
        /// </summary>
        /// <param name="iSource">原图片</param>
        /// <param name="dHeight">生成图片的高度</param>
        /// <param name="dWidth">生成图片的宽度</param>
        /// <param name="flag">画质</param>
        public static void GetPicThumbnail(System.Drawing.Image iSource, int dHeight, int dWidth, int flag, string LocalFilePath)
        {
            // Draws iSource, scaled to fit, centred on a dWidth by dHeight canvas filled with
            // WhiteSmoke, and saves the canvas as a JPEG at the given quality. On the save path it
            // disposes iSource, so the caller's image cannot be used afterwards.
            try
            {
                System.Drawing.Imaging.ImageFormat tFormat = iSource.RawFormat;

                int sW = 0, sH = 0;
                //按比例缩放
                System.Drawing.Size tem_size = new System.Drawing.Size(iSource.Width, iSource.Height);

                // The cross-multiplication compares aspect ratios in integers. For 4000 by 3000
                // into 1600 by 1200, both products are 4,800,000, so the else branch gives sH 1200
                // and sW 4000*1200/3000, which is 1600, filling the canvas with no border.
                if (tem_size.Height > dHeight || tem_size.Width > dWidth)
                {
                    if ((tem_size.Width * dHeight) > (tem_size.Height * dWidth))
                    {
                        sW = dWidth;
                        sH = (dWidth * tem_size.Height) / tem_size.Width;
                    }
                    else
                    {
                        sH = dHeight;
                        sW = (tem_size.Width * dHeight) / tem_size.Height;
                    }
                }
                else
                {
                    sW = tem_size.Width;
                    sH = tem_size.Height;
                }
                // The canvas always has the requested size. A smaller scaled image leaves
                // WhiteSmoke margins, centred through the halved offsets in DrawImage.
                System.Drawing.Bitmap ob = new System.Drawing.Bitmap(dWidth, dHeight);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(ob);

                g.Clear(System.Drawing.Color.WhiteSmoke);

                g.DrawImage(iSource, new System.Drawing.Rectangle((dWidth - sW) / 2, (dHeight - sH) / 2, sW, sH), 0, 0, iSource.Width, iSource.Height, System.Drawing.GraphicsUnit.Pixel);

                g.Dispose();

                //以下代码为保存图片时，设置压缩质量
                System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
                long[] qy = new long[1];
                qy[0] = flag;//设置压缩的比例1-100
                System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
                ep.Param[0] = eParam;

                try
                {
                    // The encoder is found by its description text "JPEG", so the output is JPEG
                    // whatever format the source had.
                    System.Drawing.Imaging.ImageCodecInfo[] arrayICI = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                    System.Drawing.Imaging.ImageCodecInfo jpegICIinfo = null;
                    for (int x = 0; x < arrayICI.Length; x++)
                    {
                        if (arrayICI[x].FormatDescription.Equals("JPEG"))
                        {
                            jpegICIinfo = arrayICI[x];
                            break;
                        }
                    }
                    // With an empty path nothing is written, and none of the images or encoder
                    // parameters are disposed.
                    if (!LocalFilePath.Equals(""))
                    {
                        ob.Save(LocalFilePath, jpegICIinfo, ep);//dFile是压缩后的新路径
                        ep.Dispose();
                        ob.Dispose();
                        iSource.Dispose();
                    }
                }
                catch (Exception exsave)
                {
                    iSource.Dispose();
                    ob.Dispose();
                    ep.Dispose();
                    InfoLog.write("压缩图片保存出错：" + exsave.Message + "  StaceTrace:" + exsave.StackTrace, true);
                }
            }
            catch (Exception exp)
            {
                InfoLog.write("压缩图片出错：" + exp.Message + "  StaceTrace:" + exp.StackTrace, true);
            }
        }


        #endregion

        #region webp 图片转换

        /// <summary>
        /// Decodes a WebP file into a frozen WPF image. If that fails, it loads the file directly
        /// through WPF decoders, which covers ordinary formats, and returns null only when both
        /// attempts fail.
        /// </summary>
        public static ImageSource WebpToImage(string filePath)
        {
            try
            {
                HCWebP.HCWebPTool imageProcessor = new HCWebP.HCWebPTool();
                // The whole file is copied into memory because the decoder takes a byte array.
                FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MemoryStream memoryStream = new MemoryStream();
                fileStream.CopyTo(memoryStream);
               
                //将Bitmap图片转换成BitmapImage图片
                BitmapImage imageSource = BitmapToBitmapImage(imageProcessor.Decode(memoryStream.ToArray()));
                fileStream.Close();
                //关闭内存流
                memoryStream.Close();
                return imageSource;
            }
            catch(Exception exwp)
            {
                InfoLog.write("WebP转换错误：" + exwp.Message + "  StaceTrace:" + exwp.StackTrace, true);
                // The fallback goes through a Uri, so a relative filePath is resolved as a
                // relative URI and not against the current directory.
                try
                {
                    return new BitmapImage(new Uri(filePath, UriKind.RelativeOrAbsolute));
                }
                catch (Exception exwbp)
                {
                    InfoLog.write("WebP转换错误：" + exwbp.Message + "  StaceTrace:" + exwbp.StackTrace, true);
                }
            }
            return null;
        }

        #region Bitmap 转 BitmapImage
        /// <summary>
        /// Bitmap转化为BitmapImage
        /// </summary>
        private static BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            // Copies the bitmap, encodes it as PNG in memory and loads that into a BitmapImage.
            // CacheOption OnLoad makes EndInit read the whole stream, so disposing the
            // MemoryStream afterwards is fine. Freeze makes the result usable from threads other
            // than the one that created it.
            BitmapImage bitmapImage = new BitmapImage();
            //using关键词可以自动处理掉生成的流，清理掉不再需要的内存
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(bitmap))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = ms;
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                }
                return bitmapImage;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// No DataMember sets a Name, so the JSON keys must match these field names exactly.
        /// DataContractJsonSerializer does not run field initialisers, so a key missing from the
        /// reply leaves a null instead of the "" default.
        /// </summary>
        [DataContract]
        public class SerializationInfo_List
        {
            [DataMember]
            public DataInfo data;
            [DataMember]
            public string msg = "";
            [DataMember]
            public bool success;
        }

        /// <summary>
        /// Nested under data in the file-info reply; the same rule applies, so the "" defaults hold
        /// only for objects created in code.
        /// </summary>
        [DataContract]
        public class DataInfo
        {
            [DataMember]
            public string file_id = "";
            [DataMember]
            public string resource_format = "";
        }

        /// <summary>
        /// Reply shape for the tool query. success is a string, so a JSON boolean here is not
        /// converted into the string "true".
        /// </summary>
        [DataContract]
        public class ResourceByChar_List
        {
            [DataMember]
            public string success { get; set; }
            [DataMember]
            public ResourceByChar res_info { get; set; }
        }

        /// <summary>
        /// Every field is a string, including sizes, counts, dimensions and time, so callers parse
        /// numbers themselves.
        /// </summary>
        [DataContract]
        public class ResourceByChar
        {
            [DataMember]
            public string iid { get; set; }
            [DataMember]
            public string for_urlencoder_url { get; set; }
            [DataMember]
            public string resource_id_char { get; set; }
            [DataMember]
            public string preview_status { get; set; }
            [DataMember]
            public string resource_size { get; set; }
            [DataMember]
            public string height { get; set; }
            [DataMember]
            public string resource_title { get; set; }
            [DataMember]
            public string resource_page { get; set; }
            [DataMember]
            public string resource_size_int { get; set; }
            [DataMember]
            public string scheme_id_int { get; set; }
            [DataMember]
            public string file_id { get; set; }
            [DataMember]
            public string resource_type { get; set; }
            [DataMember]
            public string resource_format { get; set; }
            [DataMember]
            public string resource_type_name { get; set; }
            [DataMember]
            public string for_iso_url { get; set; }
            [DataMember]
            public string resource_id_int { get; set; }
            [DataMember]
            public string person_name { get; set; }
            [DataMember]
            public string bk_type_name { get; set; }
            [DataMember]
            public string width { get; set; }
            [DataMember]
            public string create_time { get; set; }
            [DataMember]
            public string down_count { get; set; }
            [DataMember]
            public string beike_type { get; set; }
            [DataMember]
            public string release_status { get; set; }
            [DataMember]
            public string thumb_id { get; set; }
            [DataMember]
            public string structure_id { get; set; }
        }

    }
}
