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
    /// The plain .NET part the teaching window (SyreMex/Windows) calls: the class report it posts
    /// (TeachingMainWindows.7) against stubs/PlatformServer on 127.0.0.1. No window is touched.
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

        // The class statistics report as TeachingMainWindows.7 (UploadClassInfo) sends it: an
        // HttpParamsModel posted through the program's own WebUtil.HttpWebRequestAPI to
        // s_server + the statistics path; code "1" is what opens the statistics window.
        [Fact]
        public void ClassStatisticsUploadReachesTheStatisticsPath()
        {
            string report = new JObject { ["class_id"] = "c1", ["online_num"] = 3 }.ToString();
            var p = new RalvaRia.ServerInterface.HttpParamsModel
            {
                Outtimer = 15000,
                Url = baseUrl + UrlConfig.UrlDate.c_UrlDateStr,
                Method = "POST",
                Content = report
            };
            string ret = RalvaRia.ObteRix.WebUtil.HttpWebRequestAPI(p);
            Assert.Equal("", p.Errormsg.Trim());
            Assert.Equal("1", (string)JObject.Parse(ret)["code"]);
        }
    }
}
