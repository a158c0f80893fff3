/*
 * Static helpers for HttpWebRequest calls to the server. Two login calls read a JSON reply into a
 * CookieMsg. ManageCookieMsg parses that reply and builds the cookie header text kept in the
 * static Cookiemsg. WebMessageEx makes general GET/POST calls with optional gzip both ways, and
 * GetSignatureInfos parses signature replies. Every request reads RibbonMain.protocol, so it must
 * be set first (InitUpLoad.StartUp does this). An https protocol installs
 * RibbonMain.CheckValidationResult as the process-wide certificate callback. Failures are logged
 * and reported through ref error text, numeric codes or a null result, not thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Microsoft.Win32;
using System.IO.Compression;
using WindowsFormsUpload.Interfaces;
using WindowsFormsUpload.Globals;
using System.Net.NetworkInformation;

namespace WindowsFormsUpload.Interface
{
    public class GetWebMessage
    {

        /// <summary>
        /// Cookie header text shared by all callers. ManageCookieMsg writes it after a login reply
        /// that has a person name, InitUpLoad.StartUp sets it directly, and CleanCookie resets it
        /// to null.
        /// </summary>
        public static string Cookiemsg;
        /// <summary>
        /// 清除Cookie
        /// </summary>
        public static bool CleanCookie()
        {
            // Always returns true. Readers of Cookiemsg get null until a login or StartUp sets it
            // again.
            Cookiemsg = null;
            InfoLog.write("获取服务器信息==>Cookie清空", true);
             return true;
            

        }
        /// <summary>
        /// 根据Url获取Cookie值
        /// </summary>
        public static CookieMsg GetCookieMessageForAddinUtil(string url, ref string error)
        {
            // Returns null when the request throws or the body is empty. error is set only on
            // exception, so callers must check the returned object as well.
            CookieMsg cookieMeg = null;
            string json = "";
            try
            {
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);

                // ServerCertificateValidationCallback is static on ServicePointManager, so setting
                // it here affects every later HTTPS request in the process. This request is also
                // switched to HTTP/1.0.
                if (RibbonMain.protocol.ToLower().StartsWith("https", System.StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback 
                        = new RemoteCertificateValidationCallback(
                        RibbonMain.CheckValidationResult);
                    httpRequest.ProtocolVersion = HttpVersion.Version10;
                }
                InfoLog.write("获取服务器信息==>创建Cookie的HttpWebRequest返回信息正确", true);
                httpRequest.Method = "GET";
                httpRequest.ContentType = "text/html;charset=UTF-8";
                HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                InfoLog.write("获取服务器信息==>Cookie成功获取Internet的返回结果", true);

                Stream stream = httpResponse.GetResponseStream();
                StreamReader sr = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                json = sr.ReadToEnd();
                // An empty body skips parsing, and null is returned.
                if (json != "")
                {
                    cookieMeg = ManageCookieMsg(json);
                    // Success is compared as the text false. On rejection the server's info text
                    // is shown in a modal error box, which blocks this thread until it is closed.
                    // The object is still returned, with Success false.
                    if (cookieMeg != null && cookieMeg.Success == "false")
                    {
                        if (MessageBox.Show(cookieMeg.info, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
                        {
                            cookieMeg.Success = "false";
                        }
                    }
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("获取服务器信息==>" + ex.Message, true);
                error = ex.Message;
            }
            return cookieMeg;

        }

        /// <summary>
        /// 根据用户名、密码和机器码获取Cookie对象
        /// </summary>
        public static CookieMsg GetCookieMessage(string name, string password, string mac, ref string error)
        {
            // Same flow as GetCookieMessageForAddinUtil, but the login URL is built from
            // RibbonMain.protocol and Globals.GlobalIP. A successful parse also refreshes the
            // static Cookiemsg through ManageCookieMsg.
            CookieMsg cookieMeg = null;
            string json = "";
            try
            {
                // The user name and password are escaped with EscapeDataString, while the MAC is
                // appended as is. random_num and sys_type are fixed values.
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(RibbonMain.protocol+
                    Globals.Globals.GlobalIP + "/evredor_yy/login/doLogin?random_num=292181&user=" + Uri.EscapeDataString(name) + "&pwd=" + Uri.EscapeDataString(password) + "&sys_type=2&user_mac="+mac);

                if (RibbonMain.protocol.ToLower().StartsWith("https", System.StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback
                        = new RemoteCertificateValidationCallback(
                        RibbonMain.CheckValidationResult);
                    httpRequest.ProtocolVersion = HttpVersion.Version10;
                }
                InfoLog.write("获取服务器信息==>创建Cookie的HttpWebRequest返回信息正确", true);
                httpRequest.Method = "GET";
                httpRequest.ContentType = "text/html;charset=UTF-8";
                HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                InfoLog.write("获取服务器信息==>Cookie成功获取Internet的返回结果", true);

                Stream stream = httpResponse.GetResponseStream();
                StreamReader sr = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                json = sr.ReadToEnd();
                if (json != "")
                {
                    cookieMeg = ManageCookieMsg(json);
                    if (cookieMeg != null && cookieMeg.Success == "false")
                    {
                        if (MessageBox.Show(cookieMeg.info, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
                        {
                            cookieMeg.Success = "false";
                        }
                    }
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                 InfoLog.write("获取服务器信息==>" + ex.Message, true);
                error = ex.Message;
            }
            return cookieMeg;

        }

        /// <summary>
        /// 处理返回的Cookie的Json字符串
        /// </summary>
        public static CookieMsg ManageCookieMsg(string json)
        {
            // Deserializes through a MemoryStream with DataContractJsonSerializer, so the JSON
            // keys must match CookieMsg's private field names. Unreadable JSON returns null. If a
            // later step throws, the partly processed object is returned, so a non-null result
            // does not mean Cookiemsg was updated.
            MemoryStream memStream = new MemoryStream();
            DataContractJsonSerializer formatter = new DataContractJsonSerializer(typeof(CookieMsg));
            StreamWriter writer = new StreamWriter(memStream);
            CookieMsg info = null;
            try
            {
                //将json字符串写入流
                writer.Write(json);
                // Flush pushes the text into memStream, and the position is then reset so
                // ReadObject starts at the first byte. Without either step the reader finds no
                // data and throws.
                writer.Flush();
                // Reset the stream position
                memStream.Position = 0;
                //将请求到的json信息封装未CookieMsg
                 info = (CookieMsg)formatter.ReadObject(memStream);
                InfoLog.write("获取服务器信息==>将Cookie信息封装成功", true);

                StringBuilder bufPersonName = new StringBuilder();

                // Cookiemsg is rebuilt only when a person name is present; otherwise its earlier
                // value stays.
                if (string.IsNullOrEmpty(info.Person_name) == false)
                {
                    //将person_name转换为16进制
                    byte[] bPersonName = System.Text.Encoding.UTF8.GetBytes(info.Person_name);
                    for (int i = 0; i < bPersonName.Length; i++)
                    {
                        // Each UTF-8 byte becomes % plus lowercase hex, so 张 (E5 BC A0) gives
                        // %e5%bc%a0. Convert.ToString drops leading zeros, so byte 0x0A gives %a.
                        bufPersonName.Append("%" + Convert.ToString(bPersonName[i], 16));
                    }
                    // A blank or missing plat_name falls back to PCH. The field initializer in
                    // CookieMsg does not apply to deserialized objects.
                    if (info.Plat_name == null || info.Plat_name.Trim().Equals(""))
                    {
                        info.Plat_name = "PCH";
                    }
                    // Semicolon-joined name=value pairs, for example
                    // person_id=1;identity_id=2;token=t;person_name=%e5%bc%a0;q_access_token=q;plat_name=PCH.
                    Cookiemsg = "person_id=" + info.Person_id +
                    ";identity_id=" + info.Identity +
                    ";token=" + info.Token +
                    ";person_name=" + bufPersonName.ToString() +
                    ";q_access_token=" + info.Q_access_token+
                    ";plat_name=" + info.Plat_name;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("获取服务器信息==>" + ex.Message, true);
                return info;
            }

            return info;
        }
        /// <summary>
        /// 接收服务器返回的信息 支持Gzip压缩格式请求
        /// </summary>
        /// <param name="url">请求URL地址</param>
        /// <param name="cookieInfo">Cookie信息</param>
        /// <param name="retJson">返回的Json字符串</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="method">请求方式</param>
        /// <param name="content">发送内容(post传送)</param>
        /// <param name="gzipCompress">传送内容是否进行gzip压缩</param>
        /// <param name="nTimeOut">超时时间</param>
        /// <param name="encoding">编码类型</param>
        /// <param name="paramName">上传参数名</param>
        public static int WebMessageEx(string url, string cookieInfo, ref string retJson, ref string errMsg, 
            string method = "GET", string content ="",bool gzipCompress =false, int nTimeOut = 10000, 
            string encoding = "utf-8", string paramName = "param_json")
        {
            // Returns 0 on success. Any exception returns 4, with retJson emptied and errMsg set
            // to the message; errMsg is left untouched on success.
            int result = 0;

            try
            {
                
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
                if (RibbonMain.protocol.ToLower().StartsWith("https", System.StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback
                        = new RemoteCertificateValidationCallback(
                        RibbonMain.CheckValidationResult);
                    httpRequest.ProtocolVersion = HttpVersion.Version10;
                }
                httpRequest.Method = method;
                httpRequest.Accept = "application/json, text/javascript, */*; q=0.01";
                // The content type ends with the upper-cased encoding name, for example
                // application/x-www-form-urlencoded; UTF-8.
                httpRequest.ContentType = "application/x-www-form-urlencoded; ";
                if (string.IsNullOrEmpty(encoding) == false)
                {
                    httpRequest.ContentType += encoding.ToUpper();
                }
                // A null proxy sends the request directly, bypassing the system proxy settings.
                httpRequest.Proxy = null;
                if (gzipCompress == true)
                {
                    // The header is added whenever gzipCompress is true. The body below is
                    // compressed to match, and with no content no body is sent.
                    httpRequest.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }

                // Timeout is in milliseconds, 10 seconds by default, and applies to
                // GetRequestStream and GetResponse.
                httpRequest.Timeout = nTimeOut;
                httpRequest.UserAgent = @"Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
                httpRequest.KeepAlive = true;
                httpRequest.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
                if (string.IsNullOrEmpty(cookieInfo) == false)
                {
                    // The cookie text is sent as a raw Cookie header, unchanged.
                    httpRequest.Headers.Add("Cookie", cookieInfo);
                }
                InfoLog.write("WebMessageEx=>获取服务器信息==>Http头拼装成功", true);

                //写入POST数据流
                byte[] data = null;
                // A body is written only when content is non-empty. HttpWebRequest rejects a body
                // on GET, so such calls end in the catch with code 4. Callers sending content pass
                // POST.
                if (string.IsNullOrEmpty(content) == false)
                {
                    //发送post数据
                    if (gzipCompress == true)
                    {
                        if (string.IsNullOrEmpty(paramName))
                        {
                            data = ZipUtils.GZipCompressString2(content);
                        }
                        else
                        {
                            // The body is paramName=content, with the default giving param_json=….
                            // content is not URL-escaped, and an empty paramName sends content
                            // alone.
                            data = ZipUtils.GZipCompressString2(paramName + "=" + content);
                        }
                        
                    }
                    else
                    {
                        // Uncompressed bodies are always UTF-8 whatever encoding says. That
                        // argument only affects the content-type header and the decoding of the
                        // response.
                        if (string.IsNullOrEmpty(paramName) == true)
                        {
                            data = System.Text.Encoding.UTF8.GetBytes(content);
                        }
                        else
                        {
                            data = System.Text.Encoding.UTF8.GetBytes(paramName + "=" + content);
                        }
                    }
                    // ContentLength must be set before the request stream is opened. For gzip it
                    // is the compressed size.
                    httpRequest.ContentLength = data.Length;
                    httpRequest.GetRequestStream().Write(data, 0, data.Length);
                }
                //获取内容

                HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                InfoLog.write("获取服务器信息==>成功获取Internet的返回结果", true);
                Stream stream = httpResponse.GetResponseStream();
                // The response is decompressed only when the server labels it gzip.
                if (httpResponse.ContentEncoding.ToLower().Contains("gzip"))
                {
                    InfoLog.write("获取服务器信息==>信息为gzip压缩格式", true);
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }
                if (stream == null)
                {
                    throw new Exception("读取流失败！"+url);
                }
                // Decodes with the caller's encoding, or UTF-8 when none is given.
                StreamReader sr = new StreamReader(stream, Encoding.GetEncoding(string.IsNullOrEmpty(encoding) ? "utf-8" : encoding));
                InfoLog.write("获取服务器信息==>设置StreamReader编码格式为utf-8", true);
                retJson = sr.ReadToEnd();
                InfoLog.write("获取服务器信息==>读取StreamReader信息结束", true);

                sr.Close();
                
                stream.Close();

            }
            catch (Exception ex)
            {
                result = 4;
                retJson = string.Empty;
                errMsg = ex.Message;

                InfoLog.write(url, true);
                InfoLog.write("获取服务器信息错误==>" + ex.Message, true);
            }
            return result;
        }

        /// <summary>
        /// 获取签名信息=>json 解析为对象
        /// </summary>
        public static int GetSignatureInfos(string json, ref SignatureReturn signReturn)
        {
            // Codes: 1 for empty input with signReturn left as passed, 4 for unreadable JSON with
            // signReturn set to null, 0 on success. The JSON keys must match SignatureReturn's
            // data members.
            if (string.IsNullOrEmpty(json) == true)
            {
                return 1;
            }
            int result = 0;
            MemoryStream memStream = new MemoryStream();
            DataContractJsonSerializer formatter = new DataContractJsonSerializer(typeof(SignatureReturn));
            StreamWriter writer = new StreamWriter(memStream);
            try
            {
                InfoLog.write("获取服务器信息==>获取签名信息开始", true);
                //将json字符串写入流
                writer.Write(json);
                writer.Flush();
                // Reset the stream position
                memStream.Position = 0;
                //将signaturedetail字符串封装为SignatureDetailInfo
                object info = formatter.ReadObject(memStream);
                signReturn = (SignatureReturn)info;
                InfoLog.write("获取服务器信息==>获取签名信息成功", true);
            }
            catch (Exception ex)
            {
                signReturn = null;
                InfoLog.write("获取服务器信息：签名信息==>" + ex.Message, true);
                result = 4;
            }
            return result;
        }
    }
    /// <summary>
    /// Cookie实体类
    /// </summary>
    [DataContract]
    public class CookieMsg
    {
        /// <summary>
        /// JSON keys in the login reply map to these private fields by their own names (identity,
        /// person_name, token, success and the rest), not by the property names.
        /// </summary>
        [DataMember]
        private string identity;
        [DataMember]
        private string person_name;
        [DataMember]
        private int allsum;
        [DataMember]
        private string avatar_url;
        [DataMember]
        private string token;
        [DataMember]
        private string class_id;
        [DataMember]
        private long bureau_id;
        /// <summary>
        /// Held as text, not bool. Code checks it against the string false.
        /// </summary>
        [DataMember]
        private string success;
        [DataMember]
        private string person_id;
        [DataMember]
        private string bureau_name;
        [DataMember]
        private string q_access_token;
        /// <summary>
        /// The server's message text. The login calls show it when Success is false; as a
        /// DataMember property its JSON key is info.
        /// </summary>
        [DataMember]
        public string info { get; set; }
        /// <summary>
        /// The PCH default holds only for objects built with new. DataContractJsonSerializer runs
        /// no initializers, so a reply without plat_name leaves this null, which ManageCookieMsg
        /// replaces.
        /// </summary>
        [DataMember]
        public string plat_name = "PCH";

        public string Plat_name
        {
            get { return plat_name; }
            set { plat_name = value; }
        }

        public string Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        public string Person_name
        {
            get { return person_name; }
            set { person_name = value; }
        }

        public int AllSum
        {
            get { return allsum; }
            set { allsum = value; }
        }

        public string AvataUrl
        {
            get { return avatar_url; }
            set { avatar_url = value; }
        }

        public string Token
        {
            get { return token; }
            set { token = value; }
        }

        public string ClassId
        {
            get { return class_id; }
            set { class_id = value; }
        }

        public long BureauId
        {
            get { return bureau_id; }
            set { bureau_id = value; }
        }

        public string Success
        {
            get { return success; }
            set { success = value; }
        }

        public string Person_id
        {
            get { return person_id; }
            set { person_id = value; }
        }

        public string BureauName
        {
            get { return bureau_name; }
            set { bureau_name = value; }
        }

        public string Q_access_token
        {
            get { return q_access_token; }
            set { q_access_token = value; }
        }
        
    }
    /// <summary>
    /// 学段科目实体类
    /// </summary>
    [DataContract]
    public class XDKM_list
    {
        /// <summary>
        /// Filled from the JSON key xd_subject_list, and stays null when the key is absent.
        /// </summary>
        [DataMember]
        private List<XK_list> xd_subject_list;

        public List<XK_list> Xd_subject_list
        {
            get { return xd_subject_list; }
            set { xd_subject_list = value; }
        }
    }
    
}
