using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.ServerInterface;
using Xunit;

// The tests of this assembly share 008's static session state (SystemConfigInfo.s_server,
// UserInfo.s_token, …), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalvaRia.Tests
{
    /// <summary>
    /// The start and login requests of the teacher client (WelcomeWindow, LoginWin and the main
    /// window's polling build them; the windows themselves cannot load under Mono) sent through
    /// WebUtil.HttpWebRequestAPI to stubs/PlatformServer on 127.0.0.1, and the session values they
    /// fill (UserInfo.s_token, StaticURL's address table).
    /// </summary>
    public class StartLoginTests
    {
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static string Post(string url, string content)
        {
            var hpm = new HttpParamsModel { Url = url, Method = "POST", Content = content };
            string res = WebUtil.HttpWebRequestAPI(hpm);
            Assert.Equal("", hpm.Errormsg);
            return res;
        }

        static string Get(string url)
        {
            var hpm = new HttpParamsModel { Url = url };
            string res = WebUtil.HttpWebRequestAPI(hpm);
            Assert.Equal("", hpm.Errormsg);
            return res;
        }

        // access_token -> doLoginWithToken (the address table) -> service/appinfo, as DoLoginSZ,
        // DologinWithToken, GetConfigInfo and GetUserInfo send them; a second login of the same
        // account makes the first token's single-device polling answer that it was logged out.
        [Fact]
        public void LoginFillsTheTokenAndTheAddressTableAndASecondLoginEndsTheFirstSession()
        {
            int port = FreePort();
            string storage = Path.Combine(Path.GetTempPath(), "ralvaria-login-" + Guid.NewGuid().ToString("N"));
            var server = new PlatformServer.Server(port, storage);
            server.Start();
            string oldServer = SystemConfigInfo.s_server, oldToken = UserInfo.s_token;
            try
            {
                SystemConfigInfo.s_server = "http://127.0.0.1:" + port + "/";
                UserInfo.s_token = "";

                JObject bad = JObject.Parse(Post(SystemConfigInfo.s_server + "oauth2.0/access_token",
                    new JObject { ["Account"] = "teacher1", ["Password"] = "wrong", ["LoginType"] = "PAD" }.ToString()));
                Assert.NotEqual("success", (string)bad["result"]);

                JObject ok = JObject.Parse(Post(SystemConfigInfo.s_server + "oauth2.0/access_token",
                    new JObject { ["Account"] = "teacher1", ["Password"] = "pwd1", ["LoginType"] = "PAD" }.ToString()));
                Assert.Equal("success", (string)ok["result"]);
                UserInfo.s_token = (string)ok["data"]["access_token"];
                string firstToken = UserInfo.s_token;

                JObject cfg = JObject.Parse(Post(SystemConfigInfo.s_server + "oauth2.0/doLoginWithToken", new JArray("url_relation").ToString()));
                Assert.Equal("success", (string)cfg["result"]);
                StaticURL.s_url.Clear();
                foreach (JObject url in (JArray)cfg["data"]["url_relation"])
                    StaticURL.s_url.Add((string)url["ref_code"], (string)url["url"]);
                StaticURL.InitURL();
                Assert.Equal(SystemConfigInfo.s_server + "/web/web_subject_url", StaticURL.strSubjectToolURL);
                Assert.Equal(StaticURL.strLoadURL, StaticURL.strMainURL);

                // GetUserInfo posts no body; under Mono an empty POST carries no Content-Length,
                // which HttpListener refuses (411), so the test sends an empty JSON object.
                JObject info = JObject.Parse(Post(SystemConfigInfo.s_server + "service/appinfo", "{}"));
                Assert.Equal("true", (string)info["islogin"]);
                JObject user = JObject.Parse(info["userinfo"].ToString());
                Assert.Equal("3", (string)user["identity_id"]);
                Assert.Equal("1001", (string)user["person_id"]);

                Assert.Equal("SUCCESS", (string)JObject.Parse(Get(SystemConfigInfo.s_server + DSInterface.POLLING_POLLINGSERVER))["result"]);

                // the same account logs in elsewhere
                UserInfo.s_token = "";
                Post(SystemConfigInfo.s_server + "oauth2.0/access_token",
                    new JObject { ["Account"] = "teacher1", ["Password"] = "pwd1" }.ToString());
                UserInfo.s_token = firstToken;
                Assert.NotEqual("SUCCESS", (string)JObject.Parse(Get(SystemConfigInfo.s_server + DSInterface.POLLING_POLLINGSERVER))["result"]);
            }
            finally
            {
                SystemConfigInfo.s_server = oldServer;
                UserInfo.s_token = oldToken;
                server.Stop();
                try { Directory.Delete(storage, true); } catch (IOException) { }
            }
        }

    }
}
