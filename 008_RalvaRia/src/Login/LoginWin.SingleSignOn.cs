/*
 * Single sign-on helpers for the login window. GetUserInfo asks the server's appinfo service
 * whether the session is logged in and copies the returned user fields into the static UserInfo.
 * It reports the outcome as a bool and logs failures instead of throwing. GetOssInfo builds a JSON
 * cookie from the person id, identity id and token already held in UserInfo, so those must be set
 * before it runs; it then copies storage settings from the response headers into SystemConfigInfo.
 * DologinFromWeb stores a token and hands off to DologinWithToken.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;

using Lierda.WPFHelper;

using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;

using System.Windows.Controls.Primitives;

namespace RalvaRia.Login {
    /// <summary>
    /// LoginWin.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWin : Window {

        //获取用户信息
        private bool GetUserInfo() {
            // Network errors, JSON parse errors and a missing islogin or userinfo key all end in
            // the catch. A missing key makes the indexer return null, and ToString on it throws.
            // In each case the method returns false.
            try {
                string url = SystemConfigInfo.s_server + "service/appinfo";
                HttpParamsModel model = new HttpParamsModel();
                model.Outtimer = 15000;
                model.Url = url;
                model.Method = "POST";
                string webResult = WebUtil.HttpWebRequestAPI(model);
                // The code treats an empty Errormsg (after trimming) as meaning webResult holds a
                // usable body.
                if (model.Errormsg.Trim().Equals("")) {
                    var jo = Newtonsoft.Json.Linq.JObject.Parse(webResult);
                    // Only a value whose text is exactly "true" counts as logged in. Any other
                    // value takes the failure branch, which logs the whole response.
                    if (jo["islogin"].ToString() == "true") {
                        // Userinfo is parsed again from its string form, so it can arrive either
                        // as a nested object or as a string that contains JSON.
                        var joAppInfo = Newtonsoft.Json.Linq.JObject.Parse(jo["userinfo"].ToString());

                        // Each field is copied only when it is present. An absent field keeps
                        // whatever value UserInfo already held, so values from an earlier login
                        // can survive.
                        if (joAppInfo.Property("person_id") != null) {
                            UserInfo.s_person_id = joAppInfo["person_id"].ToString();
                        }
                        if (joAppInfo.Property("person_name") != null) {
                            UserInfo.s_person_name = joAppInfo["person_name"].ToString();
                        }
                        if (joAppInfo.Property("login_name") != null) {
                            UserInfo.s_login_name = joAppInfo["login_name"].ToString();
                        } else {
                            // If person_id was also absent, this copies whatever s_person_id held
                            // before.
                            UserInfo.s_login_name = UserInfo.s_person_id;
                        }
                        if (joAppInfo.Property("identity_id") != null) {
                            UserInfo.s_identity_id = joAppInfo["identity_id"].ToString();
                        }
                        if (joAppInfo.Property("bureau_id") != null) {
                            UserInfo.s_bureau_id = joAppInfo["bureau_id"].ToString();
                        }
                        if (joAppInfo.Property("school_name") != null) {
                            UserInfo.s_school_name = joAppInfo["school_name"].ToString();
                        }
                        if (joAppInfo.Property("avatar_fileid") != null) {
                            UserInfo.s_avatar_fileid = joAppInfo["avatar_fileid"].ToString();
                        }

                        return true;
                    } else {
                        InfoLog.write("单点登录-登陆失败" + jo, true);
                        return false;
                    }
                } else {
                    InfoLog.write("单点登录-登陆失败" + model.Errormsg, true);
                    return false;
                }
            } catch (Exception exp) {
                InfoLog.write("单点登录-genUserInfo异常" + exp.Message, true);
                return false;
            }

        }   //获取用户信息


        //会话cookie和存储设置
        private void GetOssInfo() {
            // The cookie in the form DoLogin writes it; the storage settings as the platform answers
            // getOssInfo for that cookie (headers ID, bucket, resourcePath) and as the address table
            // loaded by GetConfigInfo names the storage (oss_url, oss_down_url). A failure is logged;
            // the values read before it stay set.
            UserInfo.s_cookie_message = string.Format(@"{{""person_id"":""{0}"",""identity_id"":""{1}"",""token"":""{2}"",""product_sign"":""{3}"",""publish_type"":""{4}"" }}", UserInfo.s_person_id, UserInfo.s_identity_id, UserInfo.s_token, StaticFunctionHelper.s_ProductSign, (int)StaticVariableEnum.m_TeachingType);
            // The store type is set before the request, so it stays at 3 even when the request
            // fails.
            SystemConfigInfo.s_store_type = 3;
            HttpWebResponse response = null;
            try {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SystemConfigInfo.s_server + "evredor_yy/ypt/uploadres/getOssInfo");
                request.Method = "GET";
                request.Timeout = 15000;
                // With Proxy set to null, no proxy is used for this request.
                request.Proxy = null;
                request.Headers.Add("Cookie", UserInfo.s_cookie_message);
                response = (HttpWebResponse)request.GetResponse();
                // Headers that are missing from the response read as null and overwrite the
                // earlier values.
                SystemConfigInfo.s_accesskey_id = response.Headers["ID"];
                SystemConfigInfo.s_bucket_name = response.Headers["bucket"];
                SystemConfigInfo.s_resource_path = response.Headers["resourcePath"];
                SystemConfigInfo.s_oss_url = StaticURL.s_url["oss_url"];
                SystemConfigInfo.s_oss_down_url = StaticURL.s_url["oss_down_url"];
            } catch (Exception exp) {
                InfoLog.write("获取存储信息异常" + exp.Message, true);
            } finally {
                // Response stays null when GetResponse threw, which HttpWebRequest also does for
                // error status codes. Otherwise Close releases the connection.
                if (response != null) {
                    response.Close();
                }
            }
        }   //会话cookie和存储设置


        //从WEB的第3方按钮启动登录
        public void DologinFromWeb(string signature) {
            // The web link's token stands for the login: the token login runs with it directly.
            UserInfo.s_token = signature;
            DologinWithToken();
        }   //从WEB的第3方按钮启动登录

    }
}
