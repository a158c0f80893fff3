/*
 * Sends HTTP requests to a configured server and turns the JSON replies into the nested
 * DataContract types. get_assign posts signature content, optionally Base64-encoded or
 * gzip-compressed, and reports its outcome as a numeric code. HttpWebRequestAPI is the general
 * request helper: it returns the response body, or the exception message on failure, and records
 * failures on the model. Serialize parses JSON into a requested type. GetSerializationInfo chains
 * the two: it queries by serial id, checks the model's error text, then parses the reply into
 * SerializationInfo_List. Both request methods read the shared cookie, server and protocol
 * settings, and install the same process-wide certificate callback when HTTPS is configured.
 */
namespace ToolBrowser.ObteRix
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using ToolBrowser.ObvoTor;
    using ToolBrowser.Modle;
    using WindowsFormsUpload.Interfaces;

    /// <summary>
    /// Every method is static, so callers use the class without creating an instance.
    /// </summary>
    public class WebUtil
    {
        /// <summary>
        /// Payload nested under the "data" key of SerializationInfo_List. DataMember sets no Name,
        /// so each field matches the JSON key spelled exactly like it.
        /// </summary>
        [DataContract]
        public class DataInfo
        {
            [DataMember]
            public string file_id;
            [DataMember]
            public string resource_format;

            /// <summary>
            /// DataContractJsonSerializer does not run this constructor when it builds an instance.
            /// The empty defaults therefore hold only for objects created in code, and keys missing
            /// from the JSON leave these fields null.
            /// </summary>
            public DataInfo()
            {
                this.file_id = "";
                this.resource_format = "";
            }
        }

        /// <summary>
        /// Flat record for one resource. Every member is typed as string, including those named for
        /// sizes, counts, dimensions and times, so callers must convert them themselves.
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

        /// <summary>
        /// Envelope pairing a string success value with one ResourceByChar under res_info.
        /// SerializationInfo_List declares success as bool, so the two envelopes expect differently
        /// typed JSON values.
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
        /// Envelope parsed by GetSerializationInfo: data carries the file id and format, msg the
        /// server message, and success a JSON boolean.
        /// </summary>
        [DataContract]
        public class SerializationInfo_List
        {
            [DataMember]
            public WebUtil.DataInfo data;
            [DataMember]
            public string msg;
            [DataMember]
            public bool success;

            /// <summary>
            /// As with DataInfo, this default applies only to instances constructed in code, not
            /// during deserialization.
            /// </summary>
            public SerializationInfo_List()
            {
                this.msg = "";
            }
        }

        /// <summary>
        /// Accepts a server certificate only when the framework reported no policy error, so a
        /// chain, name or missing-certificate error still rejects the connection.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Return codes: 4 when the content is null or empty and nothing is sent, 3 when the
        /// response was read, and 5 for any exception, with errMsg set to its message.
        /// signatureReturn is assigned only on success. useGzip takes precedence over useBase64.
        /// </summary>
        public static int get_assign(string signatureContent, ref string signatureReturn, ref string errMsg, bool useGzip = false, bool useBase64 = false)
        {
            if (string.IsNullOrEmpty(signatureContent))
            {
                errMsg = "失效的申请码内容格式";
                return 4;
            }
            // 3 is the success code and is replaced only in the catch blocks.
            int result = 3;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream requestStream = null;
            Stream responseStream = null;
            GZipStream gzipStream = null;
            StreamReader reader = null;
            byte[] bytes = null;
            byte[] body = null;
            try
            {
                InfoLog.write("signatureContent=>" + signatureContent, true);
                request = (HttpWebRequest) WebRequest.Create(SystemConfigInfo.s_server + "/cngls/signature/signatureserial/apply");
                // The check uses the configured protocol setting, not the URL's scheme. Assigning
                // ServicePointManager.ServerCertificateValidationCallback affects every later
                // request in the process, not just this one.
                if (SystemConfigInfo.s_prococol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(WebUtil.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                if (StaticParam.str_cookie != null)
                {
                    request.Headers.Add("Cookie", StaticParam.str_cookie);
                }
                request.Method = "POST";
                request.UserAgent = "dslibrary3";
                request.Accept = "text/html, application/xhtml+xml, */*";
                request.ContentType = "application/x-www-form-urlencoded";
                // A null proxy sends the request directly and ignores system proxy settings.
                request.Proxy = null;
                if (useGzip)
                {
                    // Declares that the body itself is compressed, matching the gzip branch below.
                    request.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }
                bytes = Encoding.UTF8.GetBytes(signatureContent);
                bytes = Encoding.UTF8.GetBytes(signatureContent);
                // Example: content "ab" becomes the Base64 string "YWI=", giving the form text
                // "data=YWI=". The gzip branch passes that text to ZipUtils.GZipCompressString2,
                // and the Base64 branch sends it as UTF-8. The plain branch sends the raw UTF-8
                // bytes of "ab" with no "data=" key.
                if (useGzip)
                {
                    string s = Convert.ToBase64String(Encoding.UTF8.GetBytes(signatureContent));
                    body = ZipUtils.GZipCompressString2("data=" + s);
                    InfoLog.write(string.Format("buffor=>{0}", "data=" + s), true);
                }
                else if (useBase64)
                {
                    body = Encoding.UTF8.GetBytes(string.Format("data={0}", Convert.ToBase64String(bytes)));
                }
                else
                {
                    body = bytes;
                }
                // ContentLength must equal the number of bytes actually written, which after gzip
                // is the compressed size.
                request.ContentLength = body.Length;
                requestStream = request.GetRequestStream();
                requestStream.Write(body, 0, body.Length);
                requestStream.Close();
                response = request.GetResponse() as HttpWebResponse;
                responseStream = response.GetResponseStream();
                // The server chooses whether the reply is compressed. Its Content-Encoding header
                // selects a GZipStream wrapper or a plain reader, and both decode UTF-8.
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    gzipStream = new GZipStream(responseStream, CompressionMode.Decompress);
                    reader = new StreamReader(gzipStream, Encoding.GetEncoding("utf-8"));
                }
                else
                {
                    reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                }
                signatureReturn = reader.ReadToEnd();
                InfoLog.write("response=>" + signatureReturn, true);
            }
            catch (WebException exception)
            {
                InfoLog.write("WebException=>" + exception.Message, true);
                errMsg = exception.Message;
                result = 5;
            }
            catch (Exception exception2)
            {
                InfoLog.write("Exception=>" + exception2.Message, true);
                errMsg = exception2.Message;
                result = 5;
            }
            finally
            {
                // Cleanup runs on success and on failure. Each handle is null-checked because an
                // exception can occur before it is created.
                if (requestStream != null)
                {
                    requestStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (reader != null)
                {
                    reader.Close();
                }
                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
            }
            return result;
        }


        /**
         * @summary 发送Http请求
         */
        public static string HttpWebRequestAPI(HttpParamsModel model)
        {
            // Ends up as the response text on success or as the bare exception message on failure.
            // Callers must check model.Errormsg, not this value, to tell the two apart.
            string responseStr = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream responseStream = null;
            StreamReader reader = null;
            if (model != null)
            {
                try
                {
                    // The URL and body are logged unless the URL contains the log endpoint path. A
                    // logging error here is caught and does not stop the request.
                    if (!model.Url.Contains("resources/1/9/log"))
                    {
                        InfoLog.write("url=>" + model.Url, true);
                        InfoLog.write("url=>" + model.Content, true);
                    }
                }
                catch (Exception exception)
                {
                    InfoLog.write("HttpWebRequestAPIEXpcetion=>" + exception.Message, true);
                }
            }
            try
            {
                request = (HttpWebRequest) WebRequest.Create(model.Url);
                if (SystemConfigInfo.s_prococol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(WebUtil.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                request.Method = model.Method;
                request.Accept = @"text/javascript, application/javascript, application/ecmascript, application/x-ecmascript, */*; q=0.01";
                request.ContentType = "application/x-www-form-urlencoded";
                request.Proxy = null;
                // Requesting gzip means the reply may arrive compressed, which the
                // Content-Encoding check below handles.
                request.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip");
                // HttpWebRequest.Timeout is in milliseconds.
                request.Timeout = model.Outtimer;
                request.UserAgent = StaticParam.DefaultUserAgent;
                request.KeepAlive = true;
                request.Headers.Add("X-Requested-With", "XMLHttpRequest");
                if (StaticParam.str_cookie != null && !StaticParam.str_cookie.Equals(string.Empty))
                {
                    request.Headers.Add("Cookie", StaticParam.str_cookie);
                }
                else
                {
                    InfoLog.write("checkCookie=>", true);
                }
                byte[] bytes = null;
                // A body is written only when Content is non-empty. Otherwise no request stream is
                // opened, which suits a bodiless method such as GET. ContentLength is taken from
                // the final byte count, compressed or not.
                if (!string.IsNullOrEmpty(model.Content))
                {
                    if (model.Gzipcompress)
                    {
                        bytes = StaticFunctionHelper.GZipCompressString2(model.Content);
                    }
                    else
                    {
                        bytes = Encoding.UTF8.GetBytes(model.Content);
                    }
                    request.ContentLength = bytes.Length;
                    request.GetRequestStream().Write(bytes, 0, bytes.Length);
                }
                response = (HttpWebResponse) request.GetResponse();
                InfoLog.write("request9=>", true);
                responseStream = response.GetResponseStream();
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    // The decompressing stream replaces responseStream, so the reader and the
                    // Close call below both work on the decoded data.
                    responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
                }
                reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                responseStr = reader.ReadToEnd();
                InfoLog.write("接口调用成功=>", true);
                InfoLog.write("result=>" + responseStr, true);
                reader.Close();
                responseStream.Close();
            }
            catch (Exception exception2)
            {
                // The failure message is stored on the model with a prefix and returned without
                // it.
                InfoLog.write("接口调用失败=>" + model.Url + exception2.Message, true);
                model.Errormsg = "接口调用失败=>" + exception2.Message;
                responseStr = exception2.Message;
            }
            finally
            {
                // Runs on every path, so the request is aborted and the response closed even when
                // reading failed partway.
                if (request != null)
                {
                    request.Abort();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return responseStr;
        }

        /// <summary>
        /// Parses JSON into a new instance of typeserialize. Returns 0 for null or empty json with
        /// errmsg set, 1 on success with obj assigned, and 2 when parsing fails, with obj set to
        /// null and errmsg holding the message.
        /// </summary>
        public static int Serialize(string json, Type typeserialize, ref object obj, ref string errmsg)
        {
            int result = 1;
            try
            {
                if (string.IsNullOrEmpty(json))
                {
                    errmsg = "空JSON内容异常";
                    return 0;
                }
                // The text goes through a StreamWriter, which encodes UTF-8 by default, into
                // memory so that DataContractJsonSerializer can read it as a stream.
                MemoryStream stream = new MemoryStream();
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeserialize);
                StreamWriter writer = new StreamWriter(stream);
                try
                {
                    InfoLog.write("序列化JSON=>" + json, true);
                    writer.Write(json);
                    writer.Flush();
                    // Rewinding is required: after the write the position sits at the end, and
                    // ReadObject would find no data.
                    stream.Position = 0L;
                    obj = serializer.ReadObject(stream);
                    InfoLog.write("序列化数据成功", true);
                }
                catch (Exception exception)
                {
                    errmsg = exception.Message;
                    obj = null;
                    InfoLog.write("序列化数据失败" + exception.Message, true);
                    result = 2;
                }
            }
            catch (Exception exception2)
            {
                InfoLog.write("序列化数据失败=>" + exception2.Message, true);
            }
            return result;
        }


        /// <summary>
        /// Returns null when the request failed, parsing failed or the result was not a
        /// SerializationInfo_List; otherwise it returns the parsed envelope.
        /// </summary>
        public static WebUtil.SerializationInfo_List GetSerializationInfo(string serialid)
        {
            object parsed = null;
            string errmsg = "";
            WebUtil.SerializationInfo_List list = null;
            // The serial id is appended to the query string as given.
            string url = SystemConfigInfo.s_server + "/dslibrary3/signature/queryFileidBySerialId?serial_id=" + serialid;
            try
            {
                HttpParamsModel model = new HttpParamsModel
                {
                    Url = url
                };
                string json = HttpWebRequestAPI(model);
                InfoLog.write(json, true);
                // Parsing is attempted only when HttpWebRequestAPI recorded no error. On failure
                // the returned string is an exception message, not JSON.
                if (model.Errormsg.Trim().Equals(""))
                {
                    // The return code is ignored because parsed stays null on any failure, and the
                    // next check relies on that.
                    Serialize(json, typeof(WebUtil.SerializationInfo_List), ref parsed, ref errmsg);
                    if (parsed != null)
                    {
                        // The "as" cast yields null instead of throwing when the object is of
                        // another type.
                        list = parsed as WebUtil.SerializationInfo_List;
                    }
                }
            }
            catch (Exception exception)
            {
                InfoLog.write(url, true);
                InfoLog.write("返回结果异常=>" + exception.Message, true);
            }
            return list;
        }
    }
}
