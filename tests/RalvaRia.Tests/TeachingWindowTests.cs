using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using RalvaRia.SyreMex.Windows;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The plain .NET parts the teaching window (SyreMex/Windows) calls: the class reports it posts
    /// (TeachingMainWindows.7) against stubs/PlatformServer on 127.0.0.1, the class-group reply the
    /// class picker reads, and the small helpers of its tool windows. No window is touched.
    /// </summary>
    public class TeachingWindowTests : IDisposable
    {
        readonly PlatformServer.Server server;
        // The window puts SystemConfigInfo.s_server before these paths; the tests use the stub's
        // address directly, so other test classes changing s_server meanwhile do not matter.
        readonly string baseUrl;

        public TeachingWindowTests()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            server = new PlatformServer.Server(port, Path.Combine(Path.GetTempPath(), "TeachingWindowTests-" + Guid.NewGuid().ToString("N")));
            server.Start();
            baseUrl = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            server.Stop();
        }

        // As UploadClassInfo sends it: POST, 15 s, the report JSON as the UTF-8 body. (WebUtil itself
        // cannot load under Mono: its static EvreDorSchoolWindow field needs WPF.)
        JObject Post(string path, string content)
        {
            var request = (HttpWebRequest)WebRequest.Create(baseUrl + path);
            request.Method = "POST";
            request.Timeout = 15000;
            request.ContentType = "application/json";
            byte[] body = Encoding.UTF8.GetBytes(content);
            using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            return JObject.Parse(Get(request));
        }

        static string Get(WebRequest request)
        {
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        // The class statistics report reaches the statistics path and is accepted (code "1"), which
        // is what opens the statistics window (AddPPTStatisticWindow).
        [Fact]
        public void ClassStatisticsUploadIsAcceptedAtTheStatisticsPath()
        {
            string report = new JObject { ["classId"] = "c1", ["online_num"] = 3 }.ToString();
            Assert.Equal("1", (string)Post(UrlConfig.UrlDate.c_UrlDateStr, report)["code"]);
            Assert.Equal(report, PlatformServer.Routes008Teach.Received[UrlConfig.UrlDate.c_UrlDateStr]);
        }

        // The toolbar operation codes go as {"actionlist":"","classes":[…]}; without the array the
        // stub refuses with code "3", the code the window does not resend on.
        [Fact]
        public void OperationCodesNeedTheirArray()
        {
            var ok = new JObject { { "actionlist", "" }, { "classes", new JArray("FHPPT", "FHZZMB") } };
            Assert.Equal("1", (string)Post(UrlConfig.UrlDate.c_UrlBehavior, ok.ToString())["code"]);
            Assert.Equal("3", (string)Post(UrlConfig.UrlDate.c_UrlBehavior, "{\"actionlist\":\"\"}")["code"]);
        }

        // The class-state heartbeat (status_flag "2") is accepted and the class is not ended elsewhere
        // (result "0"), so the window shows no "asked to leave" dialog.
        [Fact]
        public void ClassStateHeartbeatKeepsTheClassRunning()
        {
            JObject ret = Post(UrlConfig.UrlDate.c_UrlClassState, new JObject { ["client_id"] = "c1", ["status_flag"] = "2", ["sc_user_id"] = "t1" }.ToString());
            Assert.Equal("1", (string)ret["code"]);
            Assert.Equal("0", (string)ret["result"]);
        }

        // The group reply carries its list as a JSON string in "content" (SelectClassWindow.GetGroupList
        // parses content, then group_list, then each group's stu_list). c_GroupListPath is a const, so
        // the window type itself is not loaded.
        [Fact]
        public void GroupListReplyCarriesTheClassGroups()
        {
            PlatformServer.Routes008Teach.Groups["c7"] = "[{\"group_id\":\"g1\",\"group_name\":\"一组\",\"stu_list\":[{\"person_id\":\"p1\",\"name\":\"张三\",\"login_name\":\"s1\"}]}]";
            JObject res = JObject.Parse(Get(WebRequest.Create(baseUrl + SelectClassWindow.c_GroupListPath + "?class_id=c7")));
            Assert.Equal("success", (string)res["status_code"]);
            JArray groups = (JArray)JObject.Parse(res["content"].ToString())["group_list"];
            Assert.Equal("g1", (string)groups[0]["group_id"]);
            Assert.Equal("s1", (string)groups[0]["stu_list"][0]["login_name"]);
        }

        // The course page's section JSON is kept per level, the latest winning.
        [Fact]
        public void SectionsAreKeptPerLevel()
        {
            new PLWSection().GetSection("{\"id\":1}", 2);
            new PLWSection().GetSection("{\"id\":2}", 2);
            Assert.Equal("{\"id\":2}", PLWSection.s_sections[2]);
        }

        // A web resource opens in the browser only when the page gave it a title.
        [Fact]
        public void UntitledWebResourcesAreNotOpened()
        {
            Assert.True(CommonFunction.IsDownLoadWebData("课件"));
            Assert.False(CommonFunction.IsDownLoadWebData(" "));
        }
    }
}
