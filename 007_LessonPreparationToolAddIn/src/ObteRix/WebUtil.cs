/*
 * Static helper for the add-in's HTTP calls and startup configuration. GetRegedit reads install
 * paths from the registry into SystemConfigInfo and, in its finally block, derives s_ConfigXmlPath
 * from them. GetLocalConfig then loads that XML file and has ReadAttribute build
 * SystemConfigInfo.s_server, so both must run before any request method that builds URLs from
 * s_server. The three Get* wrappers send a URL through HttpWebRequestAPI and turn the JSON reply
 * into the DataContract types declared here via Serialize. HttpWebRequestAPI also logs the user
 * out when the reply carries certain codes, while get_assign posts a signature string with its own
 * encoding options.
 */
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.Enumeration;
using LessonPreparationToolAddIn.Model.Login;
using LessonPreparationToolAddIn.ServerInterface;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using WindowsFormsUpload.Interfaces;

namespace LessonPreparationToolAddIn.ObteRix
{
    public class WebUtil
    {
        /// <summary>
        /// Sent as the User-Agent by HttpWebRequestAPI and GetFileLengthFromInternet; get_assign
        /// sends "Client" instead.
        /// </summary>
        public static readonly string DefaultUserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; zh-CN; rv:1.9.2.16) Gecko/20110319 Firefox/3.6.16";
     
        /// <summary>
        /// Define a class to describe data of SerializationInfo.
        /// </summary>
        [System.Runtime.Serialization.DataContract]
        public class SerializationInfo_List
        {
            /// <summary>
            /// Nested object holding the file id and format; it stays null when the reply has no
            /// data member.
            /// </summary>
            [DataMember]
            public DataInfo data;
            [DataMember]
            public string msg;
            [DataMember]
            public bool success;

            /// <summary>
            /// DataContractJsonSerializer creates instances without running constructors, so this
            /// default only affects objects built with new; a deserialized reply that lacks msg
            /// leaves it null.
            /// </summary>
            public SerializationInfo_List()
            {
                msg = "";
            }
        }
        /// <summary> 
        /// Define a class to describe data info. 
        /// </summary> 
        [System.Runtime.Serialization.DataContract]
        public class DataInfo
        {
            [DataMember]
            public string file_id;
            [DataMember]
            public string resource_format;

            /// <summary>
            /// As with SerializationInfo_List, these empty-string defaults are not applied to
            /// instances produced by Serialize.
            /// </summary>
            public DataInfo()
            {
                file_id = "";
                resource_format = "";
            }
        }

        //根据备课工具id拿到该备课工具插件的资源 client.api.project
        [System.Runtime.Serialization.DataContract]
        public class ResourceByChar_List
        {
            /// <summary>
            /// Declared as a string, unlike the bool success flag of SerializationInfo_List.
            /// </summary>
            [DataMember]
            public string success { get; set; }
            [DataMember]
            public ResourceByChar res_info { get; set; }
        }

        /// <summary>
        /// Every member is a string, including numeric-looking ones such as resource_size_int and
        /// scheme_id_int, so callers must parse them themselves.
        /// </summary>
        [System.Runtime.Serialization.DataContract]
        public class ResourceByChar
        {
            [DataMember]
            public string iid { get; set; }
            [DataMember]
            public string for_urlencoder_url { get; set; }
            [DataMember]
            public string resource_id_char { get; set; }
            [DataMember]
            public string preview_status { get; set; }  //预览转换状态
            [DataMember]
            public string resource_size { get; set; }  //资源原文大小
            [DataMember]
            public string height { get; set; }  //视频 音频资源的高度
            [DataMember]
            public string resource_title { get; set; }
            [DataMember]
            public string resource_page { get; set; }  //媒体资源的播放时长
            [DataMember]
            public string resource_size_int { get; set; } //资源原文件大小int
            [DataMember]
            public string scheme_id_int { get; set; }
            [DataMember]
            public string file_id { get; set; }   //上传的图片的文件id附件ID
            [DataMember]
            public string resource_type { get; set; }
            [DataMember]
            public string resource_format { get; set; }  //文件格式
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
            public string width { get; set; }  //视频 音频资源的宽度
            [DataMember]
            public string create_time { get; set; }
            [DataMember]
            public string down_count { get; set; }  //下载次数
            [DataMember]
            public string beike_type { get; set; }
            [DataMember]
            public string release_status { get; set; }  //资源的发布状态
            [DataMember]
            public string thumb_id { get; set; }  //取附件id
            [DataMember]
            public string structure_id { get; set; }  //结构ID
        }


        //根据备课工具id 拿到该工具插件的资源
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WebUtil.ResourceByChar_List GetResourceByChar(String toolid)
        {
            // result receives the deserialized object from Serialize; Errormsg receives its parse
            // error but is never read afterwards.
            Object result = null;
            String Errormsg = "";

            WebUtil.ResourceByChar_List resources = null;

            //【服务器IP】/client.api.resource?method=project&act=get_mydata_plugin&patch_id=14027(临时备课工具id)
            String url = SystemConfigInfo.s_server + "/client.api.project?method=project&act=get_mydata_plugin&patch_id=" + toolid;
            try
            {

                HttpParamsModel postData = new HttpParamsModel();
                postData.Url = url;

                string returncontent = WebUtil.HttpWebRequestAPI(postData);

                InfoLog.write(returncontent, true);

                // HttpWebRequestAPI fills Errormsg on a network failure and returns the exception
                // message as the body, so this check keeps that text away from the JSON parser.
                if (postData.Errormsg.Trim().Equals(""))
                {
                    // The return code of Serialize is ignored; a failed parse is detected only
                    // through result staying null.
                    WebUtil.Serialize(returncontent, typeof(WebUtil.ResourceByChar_List), ref result, ref Errormsg);

                    if (result != null)
                    {
                        // The as cast yields null if the object is not of the expected type, so
                        // resources stays null.
                        resources = result as WebUtil.ResourceByChar_List;
                    }
                }
            }
            catch (Exception e)
            {
                InfoLog.write(url, true);
                InfoLog.write("DownLoadPic报错 请检查网络连接是否可用：ERROR:" + e.Message, true);
            }
            // Null on a network error, a parse error or an exception; callers must test for it.
            return resources;
        }
        //获取 进度表
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SchemeInfoModel GetTeachingProgress()
        {
            Object result = null;
            String Errormsg = "";

            SchemeInfoModel resources = null;

            //【服务器IP】/client.api.project?method=project&act=get_mydata_list&identity_id=420&person_id=426
            String url = SystemConfigInfo.s_server + "/client.api.project?method=project&act=get_mydata_list&identity_id="
                         + UserInfo.s_identity_id + "&person_id=" + UserInfo.s_person_id;
            try
            {
                HttpParamsModel postData = new HttpParamsModel();
                postData.Url = url;


                string returncontent = WebUtil.HttpWebRequestAPI(postData);
                InfoLog.write(returncontent, true);

                // Same guard as in GetResourceByChar: only a reply that reached the server is
                // parsed.
                if (postData.Errormsg.Trim().Equals(""))
                {
                    WebUtil.Serialize(returncontent, typeof(SchemeInfoModel), ref result, ref Errormsg);

                    if (result != null)
                    {
                        resources = result as SchemeInfoModel;
                    }
                }
            }
            catch (Exception e)
            {
                InfoLog.write(url, true);
                InfoLog.write("DownLoadPic报错 请检查网络连接是否可用：ERROR:" + e.Message, true);
            }
            return resources;
        }

        //通过资源ID获取资源真实url（请求资源详情）
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SerializationInfo_List GetSerializationInfo(string serialid)
        {

            Object result = null;
            String Errormsg = "";

            SerializationInfo_List resources = null;

            // serialid is sent as the sign query value of the resource open call.
            String url = SystemConfigInfo.s_server + "/client.api.resource?method=resource&act=open&sign=" + serialid;
            try
            {
                HttpParamsModel postData = new HttpParamsModel();
                postData.Url = url;

                string returncontent = WebUtil.HttpWebRequestAPI(postData);

                InfoLog.write(returncontent, true);

                if (postData.Errormsg.Trim().Equals(""))
                {
                    // The reply is parsed into SerializationInfo_List, whose data member carries
                    // file_id and resource_format.
                    WebUtil.Serialize(returncontent, typeof(SerializationInfo_List), ref result, ref Errormsg);

                    if (result != null)
                    {
                        resources = result as SerializationInfo_List;
                    }
                }
            }
            catch (Exception e)
            {
                InfoLog.write(url, true);
                InfoLog.write("DownLoadPic报错 请检查网络连接是否可用：ERROR:" + e.Message, true);
            }
            return resources;
        }

        #region 获取IP
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetNetThough(String serverpath)
        {
            // Returns true for any input, so in GetLocalConfig the branch that calls it selects
            // the inner address whenever the first two cases do not apply.
            return true;
        }


        #endregion


        #region 获取文件大小 已抽离至LorviLinUtil
        [MethodImpl(MethodImplOptions.NoInlining)]
        long GetFileLengthFromInternet(string url, ref string errorMes)
        {
            HttpWebRequest request = null;
            WebResponse response = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(url);
                request.ServicePoint.ConnectionLimit = int.MaxValue;
                request.Proxy = null;
                request.UserAgent = DefaultUserAgent;
                // The https test reads s_server here, while HttpWebRequestAPI and get_assign test
                // s_prococol.
                if (SystemConfigInfo.s_server.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // Assigning ServicePointManager.ServerCertificateValidationCallback is
                    // process-wide, so it affects every later request in the AppDomain, not just
                    // this one.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    request.ProtocolVersion = System.Net.HttpVersion.Version10;
                }

                /////新加内容////
                if (UserInfo.s_cookie_message != null && !UserInfo.s_cookie_message.Equals(string.Empty))
                {
                    request.Headers.Add("Cookie", UserInfo.s_cookie_message);
                }

                response = request.GetResponse();
                // HttpWebResponse reports -1 here when the server sends no Content-Length, so
                // callers can see -1 as well as 0.
                return response.ContentLength;
            }
            catch (Exception e)
            {
                errorMes = e.Message;
                InfoLog.write("读取文件大小失败：" + e.Message + "------" + url, true);
                return 0;
            }
            finally
            {
                if (request != null)
                {
                    // Runs after the return value has already been computed, so aborting does not
                    // affect the length returned.
                    request.Abort();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
        }
        #endregion 数据上传

        /// <summary>
        /// 为HttpWebRequest上传使用
        /// </summary>
        /// <param name="model">请求参数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HttpWebRequestAPI(HttpParamsModel model)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            string resultstr = string.Empty;

            // Requests whose URL contains client.api.log are not written to the log; all others
            // log their URL and body first.
            if (model != null)
            {
                try
                {
                    if (!model.Url.Contains("client.api.log"))
                    {
                        InfoLog.write("HttpWebRequestAPI--URL:" + model.Url, true);
                        InfoLog.write("HttpWebRequestAPI--URL:" + model.Content, true);
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("HttpWebRequestAPI--写入request报错：" + e.Message, true);
                }
            }
            try
            {
                request = (HttpWebRequest)WebRequest.Create(model.Url);
                // s_prococol is the value ReadAttribute stored; in school mode it is "http", so
                // this branch is skipped.
                if (SystemConfigInfo.s_prococol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    request.ProtocolVersion = System.Net.HttpVersion.Version10;
                }
                // Method and Timeout come from the model, so a caller that only sets Url relies on
                // HttpParamsModel's defaults.
                request.Method = model.Method;
                request.Accept = "*/*";
                request.ContentType = "application/json;charset=UTF-8";
                request.Proxy = null;
                // Asks the server for gzip; the reply is decompressed below only if its
                // Content-Encoding actually says gzip.
                request.Headers.Add(HttpRequestHeader.AcceptEncoding, "GZIP");
                request.Timeout = model.Outtimer;
                request.UserAgent = DefaultUserAgent;
                request.KeepAlive = true;
                request.Headers.Add("X-Forwarded-For", "172.17.17.254");

                //登录时会收到token 头信息带上token
                if (UserInfo.s_token != String.Empty)
                {
                    request.Headers.Add("token", UserInfo.s_token);
                }
                request.Headers.Add("ua", UserInfo.s_ua);

                byte[] tempbuffer = null;
                // A body is written only for non-empty Content, so GET-style calls send no body
                // and no Content-Length.
                if (!string.IsNullOrEmpty(model.Content))
                {
                    if (model.Gzipcompress)
                    {
                        // GZipCompressString2 returns null only for empty input, which the check
                        // above already excludes, so tempbuffer is non-null here.
                        tempbuffer = GZipCompressString2(model.Content);
                    }
                    else
                    {
                        tempbuffer = Encoding.UTF8.GetBytes(model.Content);
                    }
                    request.ContentLength = tempbuffer.Length;

                    request.GetRequestStream().Write(tempbuffer, 0, tempbuffer.Length);
                }
                response = (HttpWebResponse)request.GetResponse();

                InfoLog.write("Response Header.", true);
                Stream receiveStrem = response.GetResponseStream();
                // The reader is wrapped in GZipStream only when the server says gzip.
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    // Wrapping the raw stream lets the StreamReader below read plain UTF-8 text
                    // whether or not the reply was compressed.
                    receiveStrem = new GZipStream(receiveStrem, CompressionMode.Decompress);
                }
                StreamReader sr = new StreamReader(receiveStrem, Encoding.GetEncoding("utf-8"));
                resultstr = sr.ReadToEnd();
                InfoLog.write("Response Result", true);

                InfoLog.write("HttpWebRequestAPI Content:" + resultstr, true);
                try
                {
                    // If the body is not a JSON object or has no code member, this throws and is
                    // caught below; the body is still returned to the caller.
                    JObject my = JObject.Parse(resultstr);
                    string errorflag = (my["code"]).ToString();
                    // Any of these four code values makes ThisAddIn.LoginOut run before the body
                    // is returned.
                    if (errorflag == "-1201" || errorflag == "-1101" || errorflag == "-1401" || errorflag == "-1806")
                    {
                        ThisAddIn.LoginOut();
                    }

                }
                catch (Exception ed)
                {
                    InfoLog.write("HttpWebRequestAPI Convert(" + ed.Message, true);
                }

                sr.Close();
                receiveStrem.Close();
            }
            catch (Exception e)
            {
                InfoLog.write("HttpWebRequestAPI:写入request报错" + model.Url + e.Message, true);
                // Callers must check Errormsg, because on failure the return value is the
                // exception message rather than server content.
                model.Errormsg = "网络异常！" + e.Message;
                resultstr = e.Message;
            }
            finally
            {
                if (request != null)
                {
                    // Aborting in finally releases the connection even when reading the response
                    // threw.
                    request.Abort();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return resultstr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts the server certificate only when the platform reported no SSL policy errors.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        #region Serialize


        /// <summary>
        /// Deserialize json string to object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Serialize(string json, Type typeserialize, ref Object obj, ref String errmsg)
        {
            // Return codes: 1 when parsing succeeded, 0 for empty input (errmsg set to the Chinese
            // empty-content message), 2 when ReadObject threw (obj set to null and errmsg holds
            // the exception message).
            int result = 1;

            try
            {
                if (String.IsNullOrEmpty(json))
                {
                    errmsg = "内容为空";
                    return 0;
                }

                // The JSON text is written into an in-memory stream because
                // DataContractJsonSerializer reads from a stream, not from a string.
                MemoryStream msJson = new MemoryStream();
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeserialize);
                StreamWriter writer = new StreamWriter(msJson);

                try
                {
                    InfoLog.write("解析JSON内容:" + json, true);
                    writer.Write(json);

                    writer.Flush();
                    // Rewinding is required; after Flush the position is at the end, and
                    // ReadObject would find no data to read.
                    msJson.Position = 0;

                    obj = serializer.ReadObject(msJson);
                    InfoLog.write("解析JSON内容完成", true);
                }
                catch (Exception ex)
                {
                    errmsg = ex.Message;
                    obj = null;
                    InfoLog.write("解析JSON失败：" + ex.Message, true);
                    result = 2;
                }


            }
            catch (Exception ex4)
            {

                InfoLog.write("解析JSON内容失败:" + ex4.Message, true);
            }
            return result;
        }

        #endregion

        #region 获取资源


        /// <summary>
        /// 请求资源
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int get_assign(string signatureContent, ref string signatureReturn, ref string errMsg, bool useGzip = false, bool useBase64 = false)
        {
            // Return codes: 4 for empty input, 3 on success (the initial value), 5 when the
            // request or read throws.
            if (string.IsNullOrEmpty(signatureContent))
            {
                errMsg = "资源验证串为空";
                return 4;
            }

            int result = 3;
            HttpWebRequest webrequest = null;
            HttpWebResponse webResponse = null;
            Stream resposeSteam = null;
            Stream requestStream = null;
            GZipStream gzstream = null;
            StreamReader stramreader = null;

            byte[] tempbuffer1 = null;
            byte[] tempbuffer = null;


            try
            {
                InfoLog.write("请求资源签名:" + signatureContent, true);//备课拖拽
                webrequest = (HttpWebRequest)WebRequest.Create(SystemConfigInfo.s_server + "/client.api.resource");


                if (SystemConfigInfo.s_prococol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    webrequest.ProtocolVersion = System.Net.HttpVersion.Version10;
                }
                // Cookie is added for any non-null value, including an empty string, unlike
                // GetFileLengthFromInternet, which also skips empty values.
                if (UserInfo.s_cookie_message != null)
                {
                    webrequest.Headers.Add("Cookie", UserInfo.s_cookie_message);
                }

                webrequest.Method = "POST";
                webrequest.UserAgent = "Client";
                webrequest.Accept = "text/html, application/xhtml+xml, */*";
                webrequest.ContentType = "application/x-www-form-urlencoded";
                webrequest.Proxy = null;

                if (useGzip)
                {
                    // The gzip Content-Encoding header is set only together with the gzip body
                    // built below, so the server knows to decompress it.
                    webrequest.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }

                tempbuffer1 = Encoding.UTF8.GetBytes(signatureContent);

                // useGzip takes precedence over useBase64. For signatureContent "ab", both encoded
                // modes build "message=YWI=". With useGzip that text is gzip-compressed; with
                // useBase64 it is sent as UTF-8. Otherwise the raw "ab" bytes are sent.
                if (useGzip)
                {
                    string message_Base64 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(signatureContent));

                    tempbuffer = ZipUtils.GZipCompressString2("message=" + message_Base64);
                    InfoLog.write(String.Format("合成后的信息：({0})", ("message=" + message_Base64)), true);
                }
                else if (useBase64)
                {
                    tempbuffer = System.Text.Encoding.UTF8.GetBytes(String.Format("message={0}", System.Convert.ToBase64String(tempbuffer1)));
                }
                else
                {
                    tempbuffer = tempbuffer1;
                }

                webrequest.ContentLength = tempbuffer.Length;

                requestStream = webrequest.GetRequestStream();
                requestStream.Write(tempbuffer, 0, tempbuffer.Length);
                // The request stream is closed before GetResponse so the body is complete before
                // the reply is requested.
                requestStream.Close();

                webResponse = webrequest.GetResponse() as HttpWebResponse;
                resposeSteam = webResponse.GetResponseStream();

                // Only the reader over the gzip stream decodes compressed replies; otherwise the
                // response stream is read directly.
                if (webResponse.ContentEncoding.ToLower().Contains("gzip"))
                {
                    //GZip解码
                    gzstream = new GZipStream(resposeSteam, CompressionMode.Decompress);
                    stramreader = new StreamReader(gzstream, Encoding.GetEncoding("utf-8"));
                }
                else
                {
                    stramreader = new StreamReader(resposeSteam, Encoding.GetEncoding("utf-8"));
                }
                // signatureReturn is assigned only here, so after a failure it keeps whatever
                // value the caller passed in.
                signatureReturn = stramreader.ReadToEnd();
                InfoLog.write("服务器返回验证结果" + signatureReturn, true);
            }
            catch (WebException e)
            {
                InfoLog.write("请求资源签名报错:" + e.Message, true);
                errMsg = e.Message;
                result = 5;
            }
            catch (Exception e1)
            {
                InfoLog.write("请求资源签名报错:" + e1.Message, true);
                errMsg = e1.Message;
                result = 5;
            }
            finally
            {
                // Each stream is closed only if it was created, so this cleanup works no matter
                // which step threw.
                if (requestStream != null)
                {
                    requestStream.Close();
                }

                if (webResponse != null)
                {
                    webResponse.Close();
                }

                if (stramreader != null)
                {
                    stramreader.Close();
                }

                if (gzstream != null)
                {
                    gzstream.Close();
                }
            }

            return result;
        }
        #endregion

        #region 通过GZip压缩字符串

        /// <summary>
        /// 通过GZip压缩字符串
        /// </summary>
        /// <param name="rawString">原始字符串</param>
        /// <returns>压缩后byte[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GZipCompressString2(string rawString)
        {
            // Null or empty input returns null rather than an empty gzip stream, so callers must
            // handle a null buffer.
            if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)
            {
                return null;
            }
            else
            {
                return Compress(Encoding.UTF8.GetBytes(rawString.ToString()));
            }
        }

        /// <summary>
        /// GZip压缩
        /// </summary>
        /// <param name="rawData">原始数据</param>
        /// <returns>压缩后byte[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Compress(byte[] rawData)
        {
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so the MemoryStream stays usable after the GZipStream is closed.
            GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Compress, true);
            compressedzipStream.Write(rawData, 0, rawData.Length);
            // Closing the GZipStream flushes the remaining compressed data and the gzip footer;
            // calling ToArray before this would return a truncated stream.
            compressedzipStream.Close();
            return ms.ToArray();
        }
        #endregion

        #region       获取注册表配置信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetRegedit()
        {
            RegistryKey regeditdir = null;
            string str = "";
            str = @"WinReg\备课工具插件";
            try
            {
                // 打开注册表项目
                regeditdir = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, @"SOFTWARE\" + str);
                // The Wow6432Node path is tried when the key is not found under the first path.
                if (regeditdir == null)
                {
                    regeditdir = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, @"SOFTWARE\Wow6432Node\" + str);
                }
                if (regeditdir != null)
                {
                    //读取注册表数据                   
                    SystemConfigInfo.s_AppDataPath = regeditdir.GetValue("BasePath").ToString();//是本地存储路径

                    SystemConfigInfo.s_Flag = regeditdir.GetValue("Flag").ToString();
                    // An empty Flag becomes "0" before it is passed to InfoLog.debugflag.
                    if (SystemConfigInfo.s_Flag == "")
                    {
                        SystemConfigInfo.s_Flag = "0";
                    }
                    InfoLog.debugflag = SystemConfigInfo.s_Flag;

                    SystemConfigInfo.s_Path = regeditdir.GetValue("tempPath").ToString();//是登录器所在路径
                    // An empty tempPath or ProjectPath falls back to the add-in's base directory.
                    if (SystemConfigInfo.s_Path == "") SystemConfigInfo.s_Path = AppDomain.CurrentDomain.BaseDirectory;

                    SystemConfigInfo.s_MaterialPath = regeditdir.GetValue("ProjectPath").ToString();//是用户素材存放路径
                    if (SystemConfigInfo.s_MaterialPath == "") SystemConfigInfo.s_MaterialPath = AppDomain.CurrentDomain.BaseDirectory;

                    SystemConfigInfo.s_SubjectToolUrl = regeditdir.GetValue("ToolUrl").ToString();
                }
                else
                {
                    InfoLog.write("没有读到注册表没有取到数据正在尝试使用本地地址： " + str, true);
                    // Without the key, data goes to a "client" folder under the user's roaming
                    // application data, and existing Path and MaterialPath values are kept if
                    // already set.
                    SystemConfigInfo.s_AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\client";
                    SystemConfigInfo.s_Flag = "0";
                    if (SystemConfigInfo.s_Path == "") SystemConfigInfo.s_Path = AppDomain.CurrentDomain.BaseDirectory;
                    if (SystemConfigInfo.s_MaterialPath == "") SystemConfigInfo.s_MaterialPath = AppDomain.CurrentDomain.BaseDirectory;
                }
                InfoLog.write("得到注册表数据结束", true);
                return;
            }
            catch (Exception e)
            {
                InfoLog.write("未取得注册表内容：" + e.Message + "|||" + e.StackTrace, true);

                SystemConfigInfo.s_AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\client";
                SystemConfigInfo.s_Flag = "0";
                if (SystemConfigInfo.s_Path == "") SystemConfigInfo.s_Path = AppDomain.CurrentDomain.BaseDirectory;
                if (SystemConfigInfo.s_MaterialPath == "") SystemConfigInfo.s_MaterialPath = AppDomain.CurrentDomain.BaseDirectory;
                return;
            }
            finally
            {
                try
                {
                    // The finally block runs after both returns, so these paths are always derived
                    // from whatever AppDataPath ended up as; for example, BasePath "D:\data" gives
                    // "D:\data\SysConfig\SynConfig\config.xml".
                    SystemConfigInfo.s_PhotoSavePath = SystemConfigInfo.s_AppDataPath + "\\SysConfig\\SynConfig\\";
                    SystemConfigInfo.s_ConfigXmlPath = SystemConfigInfo.s_AppDataPath + @"\SysConfig\SynConfig\config.xml";
                    // Repeated here so the catch path's "0" also reaches InfoLog.
                    InfoLog.debugflag = SystemConfigInfo.s_Flag;
                    if (regeditdir != null)
                    {
                        regeditdir.Close();
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("保存注册表读取的数据出现异常：" + e.Message + "|||" + e.StackTrace, true);
                }
            }
        }
        #endregion

        #region 获取config.xml 配置信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetLocalConfig()
        {
            try
            {
                // The MAC address is read before the file check, so it is set even when config.xml
                // is missing.
                SystemConfigInfo.m_mac = StaticFunctionHelper.GetMacAddressByNetworkInformation();



                bool update = false;

                // With no config.xml, nothing below runs and s_server keeps its earlier value.
                if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    var xmlDoc = new XmlDocument();
                    xmlDoc.Load(SystemConfigInfo.s_ConfigXmlPath);
                    XmlElement root = xmlDoc.DocumentElement;

                    //上次程序是否安全退出
                    if (root.HasAttribute("synType"))
                        SystemConfigInfo.m_bLastTimeIsSafeClosed = root.GetAttribute("synType") == "1";

                    //教学类型
                    if (root.HasAttribute("teachingType"))
                    {
                        if (root.GetAttribute("teachingType") == "")
                        {
                            StaticVariableEnum.m_TeachingType = TeachingType.QuareLia;
                        }
                        else
                        {
                            // int.Parse throws on non-numeric text, which skips the rest of this
                            // method through the outer catch. A number outside 0–3 leaves
                            // m_TeachingType unchanged.
                            int teachingType = int.Parse(root.GetAttribute("teachingType"));
                            if (teachingType == 0) StaticVariableEnum.m_TeachingType = TeachingType.QuareLia;
                            else if (teachingType == 1) StaticVariableEnum.m_TeachingType = TeachingType.QuateLin;
                            else if (teachingType == 2) StaticVariableEnum.m_TeachingType = TeachingType.RentaVia;
                            else if (teachingType == 3) StaticVariableEnum.m_TeachingType = TeachingType.SelsaNex;
                        }
                    }



                    //获取内部IP
                    var in_ip = root.GetAttribute("user_addresss_in_ip");
                    var in_port = root.GetAttribute("user_addresss_in_port");
                    var in_partentpath = root.GetAttribute("user_addresss_in_partentname");
                    // The ip and port are joined with no separator, and a colon goes before the
                    // parent path only when that path is non-empty.
                    var inner_server = in_ip + in_port + (in_partentpath == "" ? "" : (":" + in_partentpath));
                    SystemConfigInfo.s_innet_server = inner_server;

                    //获取外网IP
                    var out_ip = root.GetAttribute("user_addresss_out_ip");
                    var out_port = root.GetAttribute("user_addresss_out_port");
                    var out_partentpath = root.GetAttribute("user_addresss_out_partentname");
                    SystemConfigInfo.s_outnet_server = out_ip + out_port + (out_partentpath == "" ? "" : (":" + out_partentpath));

                    //三种情况读相应的内外网IP与PORT 1内2外3ping判断
                    if (in_port == "" && out_port != "")//第1种   外-0 -- 内为10  in_port空读外网IP,PORT放置外网处直接读.null
                    {
                        ReadAttribute(root, "24_3_0");
                    }
                    else if (in_port != "" && out_port == "")//第2种   内-0 -- 外为10   out_port空读内网IP,PORT放置到内网处直接取  0->内-空
                    {
                        SystemConfigInfo.s_bUseInner = true;
                        ReadAttribute(root, "53_3_0");
                    }
                    else if (WebUtil.GetNetThough(inner_server))//第3种  内+外-
                    {
                        //内外网PING
                        SystemConfigInfo.s_bUseInner = true;
                        ReadAttribute(root, "53_3_0");//53
                    }
                    else if (out_port != "")//第3种  内+外-
                    {
                        ReadAttribute(root, "24_3_0");
                    }
                    else if (out_port.Equals(""))//0->内-空
                    {
                        SystemConfigInfo.s_bUseInner = true;
                        ReadAttribute(root, "53_3_0");
                    }

                    if (root.HasAttribute("callefen"))
                    {
                        // This block depends on ReadAttribute having already run, because it fills
                        // the URL templates with s_server.
                        if (root.GetAttribute("callefen") == "1")
                        {
                            SystemConfigInfo.m_bIsCalleFen = true;
                            //登陆页
                            string callefen_tempLogin = HttpUtility.UrlDecode(root.GetAttribute("xininglogin"), Encoding.UTF8);
                            callefen_tempLogin = String.Format(callefen_tempLogin, SystemConfigInfo.s_server);
                            //查询人员页
                            string callefen_tempPerson = String.Format(HttpUtility.UrlDecode(root.GetAttribute("xiningperson"), Encoding.UTF8), SystemConfigInfo.s_server);
                            SystemConfigInfo.m_callefenLoginUrl = callefen_tempLogin;
                            SystemConfigInfo.m_callefenCheckUrl = callefen_tempPerson;

                            SystemConfigInfo.m_callefenPersonId = HttpUtility.UrlDecode(root.GetAttribute("xiningpersonid"), Encoding.UTF8);
                            if (root.HasAttribute("xininggwidth") && !root.GetAttribute("xininggwidth").Equals(""))
                            {
                                // Convert.ToInt32 throws on non-numeric text; an absent or empty
                                // attribute falls back to 800 wide and 600 high.
                                SystemConfigInfo.m_loginwidth = Convert.ToInt32(root.GetAttribute("xininggwidth"));
                            }
                            else
                            {
                                SystemConfigInfo.m_loginwidth = 800;
                            }

                            if (root.HasAttribute("xininggheight") && !root.GetAttribute("xininggheight").Equals(""))
                            {
                                SystemConfigInfo.m_loginheight = Convert.ToInt32(root.GetAttribute("xininggheight"));
                            }
                            else
                            {
                                SystemConfigInfo.m_loginheight = 600;
                            }

                        }
                        else
                        {
                            SystemConfigInfo.m_bIsCalleFen = false;
                        }
                    }

                    // 把结果写入到存储中
                    if (update)
                        xmlDoc.Save(SystemConfigInfo.s_ConfigXmlPath);
                }
                else
                {
                    InfoLog.write("-Second没有上次登陆信息：" + SystemConfigInfo.s_ConfigXmlPath + "读取默认信息OK", true);
                }
                InfoLog.write("-First定义常量参数OK", true);
            }
            catch (Exception e)
            {
                // Any exception above leaves the settings assigned before it in place and skips
                // the rest of the file.
                InfoLog.write("-Second定义常量参数失败：" + e.Message + "|||" + e.StackTrace, true);
            }


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ReadAttribute(XmlElement root, String flag)
        {
            try
            {
                // 附加web地址（内部因为选择了内部所以flag是53，外部是24
                SystemConfigInfo.s_prococol = root.GetAttribute("user_address_prococol_" + flag); //如果是判断过后在写进去的话 就比较麻烦了
                SystemConfigInfo.s_loginIp = root.GetAttribute("user_addresss_ip_" + flag);
                SystemConfigInfo.s_loginPort = root.GetAttribute("user_addresss_port_" + flag);
                // Only the exact lowercase text "true" turns these flags on.
                SystemConfigInfo.s_isCloud = root.GetAttribute("isCloud") == "true" ? true : false;
                SystemConfigInfo.s_isSchool = root.GetAttribute("isSchool") == "true" ? true : false;


                // In school mode, the configured address is kept in s_schoolServer. The main
                // server is the schoolCloudServer attribute (default http://203.0.113.10); the
                // protocol, ip and port are replaced with fixed values, and cloud mode is forced on.
                if (SystemConfigInfo.s_isSchool)
                {
                    SystemConfigInfo.s_schoolServer = SystemConfigInfo.s_prococol + SystemConfigInfo.s_loginIp +
                                                      (SystemConfigInfo.s_loginPort == "" ? "" : (":" + SystemConfigInfo.s_loginPort));

                    SystemConfigInfo.s_server = root.HasAttribute("schoolCloudServer") ? root.GetAttribute("schoolCloudServer") : "http://203.0.113.10";
                    // With s_prococol set to "http", HttpWebRequestAPI and get_assign skip their
                    // https branch in school mode.
                    SystemConfigInfo.s_prococol = "http";
                    SystemConfigInfo.s_loginIp = "203.0.113.10";
                    SystemConfigInfo.s_loginPort = "";
                    SystemConfigInfo.s_isCloud = true;

                }
                else
                {
                    SystemConfigInfo.s_server = SystemConfigInfo.s_prococol + SystemConfigInfo.s_loginIp +
                                                (SystemConfigInfo.s_loginPort == "" ? "" : (":" + SystemConfigInfo.s_loginPort));

                }


            }
            catch (Exception e)
            {
                InfoLog.write("取得配置信息异常：" + e.Message + "|||" + e.StackTrace, true);
            }
        }


        #endregion



        #region  修改注册表
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EditRegedit()
        {
            RegistryKey regeditdir = null;

            try
            {
                //  打开登录表
                regeditdir = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyCurrentUser, @"Software\Microsoft\Office\12.0\Word\Resiliency\StartupItems");
                // A missing key is only logged, and nothing is changed.
                if (regeditdir != null)
                {
                    // GetValue returns null when the value is absent, so ToString throws and the
                    // catch logs it. An empty value is logged, and any other value is replaced
                    // with the string "0".
                    if (regeditdir.GetValue("LessonPreparationToolAddIn.DLL").ToString() == "")
                    {
                        InfoLog.write("没有写入LessonPreparationToolAddIn注册表启动项", true);
                    }
                    else
                    {
                        // 修改注册表键值为0
                        regeditdir.SetValue("LessonPreparationToolAddIn.DLL", "0");
                    }
                }
                else
                {
                    InfoLog.write("没有读到注册表", true);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("在修改登录注册表发生异常：" + e.Message + "|||" + e.StackTrace, true);
            }

        }




        #endregion
    }
}
