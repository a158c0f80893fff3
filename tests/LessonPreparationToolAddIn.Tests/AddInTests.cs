using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.View;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools.Ribbon;
using Newtonsoft.Json.Linq;
using Xunit;
using static LessonPreparationToolAddIn.Tests.AddInHostFixture;

namespace LessonPreparationToolAddIn.Tests
{
    [Collection("AddIn")]
    public class AddInTests
    {
        private readonly AddInHostFixture host;

        public AddInTests(AddInHostFixture host) { this.host = host; }

        /// <summary>Receives until a datagram with the command comes; returns its decoded CUSTOM.</summary>
        private static string Receive(UdpClient listener, string command)
        {
            listener.Client.ReceiveTimeout = 5000;
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                string[] parts = Encoding.UTF8.GetString(listener.Receive(ref from)).Split('$');
                if (parts[0] == command)
                    return parts[2] == "" ? "" : StaticFunctionHelper.Base64ToStr(StaticFunctionHelper.GZipDecompressString(parts[2]));
            }
        }

        [Fact]
        public void UdpCommandsMoveTheSlideShow()
        {
            SlideShowView view = host.Deck.BeginSlideShow().View;
            SendToAddIn("1005", "");
            Assert.True(AddInHostFixture.Wait(() => view.CurrentShowPosition == 2));
            SendToAddIn("LocationSlide", "4");
            Assert.True(AddInHostFixture.Wait(() => view.CurrentShowPosition == 4));
            SendToAddIn("1004", "");
            Assert.True(AddInHostFixture.Wait(() => view.CurrentShowPosition == 3));
        }

        [Fact]
        public void SlideShowBeginIsSentToThePlatform()
        {
            using (UdpClient platform = new UdpClient(new IPEndPoint(IPAddress.Loopback, 38320)))
            {
                host.Deck.BeginSlideShow();
                string json = Receive(platform, "DSPLAYPPT");
                Assert.Contains("\"all_count\":5", json);
                Assert.Contains("\"current_position\":1", json);
            }
        }

        [Fact]
        public void SchoolModeCallsTheCloudServerConfigXmlNames()
        {
            string config = Path.Combine(Path.GetTempPath(), "addin007-" + Guid.NewGuid().ToString("N") + ".xml");
            const string school = "<config isSchool=\"true\" user_addresss_out_port=\"8090\" user_address_prococol_24_3_0=\"http://\" user_addresss_ip_24_3_0=\"127.0.0.1\" user_addresss_port_24_3_0=\"8090\"";
            string oldPath = SystemConfigInfo.s_ConfigXmlPath, oldServer = SystemConfigInfo.s_server, oldSchool = SystemConfigInfo.s_schoolServer;
            SystemConfigInfo.s_ConfigXmlPath = config;
            try
            {
                File.WriteAllText(config, school + " schoolCloudServer=\"http://127.0.0.1:8091\" />");
                WebUtil.GetLocalConfig();
                Assert.Equal("http://127.0.0.1:8091", SystemConfigInfo.s_server);
                Assert.Equal("http://127.0.0.1:8090", SystemConfigInfo.s_schoolServer);
                File.WriteAllText(config, school + " />");
                WebUtil.GetLocalConfig();
                Assert.Equal("http://203.0.113.10", SystemConfigInfo.s_server);
            }
            finally
            {
                SystemConfigInfo.s_ConfigXmlPath = oldPath;
                SystemConfigInfo.s_server = oldServer;
                SystemConfigInfo.s_schoolServer = oldSchool;
                File.Delete(config);
            }
        }

        [Fact]
        public void PlatformLoginHandedOverShowsTheButtonsOfTheProduct()
        {
            string photos = Path.Combine(Path.GetTempPath(), "addin007-" + Guid.NewGuid().ToString("N"));
            try
            {
                HandOverLogin("t1", photos);
                RibbonControl practice = ThisAddIn.tab.Groups[1].Items[0];
                Assert.True(AddInHostFixture.Wait(() => practice.Visible));
                Assert.Equal("实操", practice.Label);
                Assert.False(ThisAddIn.tab.Groups[1].Items[1].Visible);
            }
            finally
            {
                if (Directory.Exists(photos)) Directory.Delete(photos, true);
            }
        }

        /// <summary>After the hand-over 实操 sends the material library's address: the server + the table's WebSiteJson2.</summary>
        [Fact]
        public void PracticeButtonSendsTheHandedOverAddress()
        {
            using (UdpClient browser = new UdpClient(new IPEndPoint(IPAddress.Loopback, 38322)))
            {
                SystemConfigInfo.m_bLoginSuccess = false;
                HandOverLogin("t1", Path.Combine(Path.GetTempPath(), "addin007-" + Guid.NewGuid().ToString("N")));
                try
                {
                    Assert.True(AddInHostFixture.Wait(() => SystemConfigInfo.m_bLoginSuccess));
                    ((RibbonControlItem)ThisAddIn.tab.Groups[1].Items[0]).PerformClick();
                    Assert.Equal(SystemConfigInfo.s_server + "/page/2", (string)JObject.Parse(Receive(browser, "SC_INFOID"))["url"]);
                }
                finally { Directory.Delete(SystemConfigInfo.s_PhotoSavePath, true); }
            }
        }

        /// <summary>UploadControl's cloud upload after the hand-over: its signature is asked with the add-in's
        /// own cookie, and the file is put under the key that is signed.</summary>
        [Fact]
        public void UploadedCoursewareIsSignedWithTheHandedOverLoginAndStoredByteEqual()
        {
            int port = StandInToken.FreePort();
            string dir = Path.Combine(Path.GetTempPath(), "addin007-" + Guid.NewGuid().ToString("N"));
            PlatformServer.Server server = new PlatformServer.Server(port, dir);
            server.Start();
            string oldServer = SystemConfigInfo.s_server, oldProtocol = SystemConfigInfo.s_prococol;
            bool oldCloud = SystemConfigInfo.s_isCloud, oldLogin = SystemConfigInfo.m_bLoginSuccess;
            try
            {
                SystemConfigInfo.s_server = "http://127.0.0.1:" + port;
                SystemConfigInfo.s_prococol = "http://";
                SystemConfigInfo.s_isCloud = true;
                SystemConfigInfo.m_bLoginSuccess = false;
                HandOverLogin(StandInToken.Login(port), dir, new JProperty("OSSResource", new JObject { ["status"] = "ok", ["ossResource"] = new JObject
                    { ["resource_path"] = "res", ["bucket_name"] = "127", ["oss_down_url"] = "", ["oss_url"] = "0.0.1:" + port, ["accesskey_id"] = "stub-access-key" } }));
                Assert.True(AddInHostFixture.Wait(() => SystemConfigInfo.m_bLoginSuccess));
                string file = Path.Combine(dir, "lesson.pptx"), id = Guid.NewGuid().ToString("N");
                byte[] bytes = Enumerable.Range(0, 70000).Select(i => (byte)(i * 13)).ToArray();
                File.WriteAllBytes(file, bytes);
                object[] args = { file, id, "pptx", "" };
                typeof(UploadControl).GetMethod("DoUpload", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FormatterServices.GetUninitializedObject(typeof(UploadControl)), args);
                Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(dir, "127", "res", id.Substring(0, 2), id + ".pptx")));
            }
            finally
            {
                SystemConfigInfo.s_server = oldServer;
                SystemConfigInfo.s_prococol = oldProtocol;
                SystemConfigInfo.s_isCloud = oldCloud;
                SystemConfigInfo.m_bLoginSuccess = oldLogin;
                server.Stop();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>The tool editor's picture file (MSG_ADD_SUBJECTMUTIABLE_TOOL) is the tool browser's: the insert leaves it.</summary>
        [Fact]
        public void SubjectToolInsertLeavesTheToolBrowsersPicture()
        {
            string png = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
            JObject item = new JObject { ["htmlUrl"] = StaticFunctionHelper.strTobase64("http://127.0.0.1/scale.html"), ["imgpath"] = png, ["imgbase64"] = "Scale", ["resourcedata"] = "" };
            SendToAddIn("MSG_ADD_SUBJECTMUTIABLE_TOOL", new JObject { ["items"] = new JArray(item) }.ToString());
            Assert.True(AddInHostFixture.Wait(() => host.Deck.Slides.Cast<Slide>().SelectMany(s => s.Shapes.Cast<Shape>())
                .Any(s => s.Name.StartsWith("__PHCDSTK__HTML5_") && s.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.ScreenTip == "Scale")));
            Assert.True(File.Exists(png));
            File.Delete(png);
        }

        [Fact]
        public void TeachingButtonSendsItsCommandToTheToolBrowser()
        {
            using (UdpClient browser = new UdpClient(new IPEndPoint(IPAddress.Loopback, 38322)))
            {
                RibbonControlItem teaching = (RibbonControlItem)ThisAddIn.tab.Groups[0].Items[1];
                teaching.PerformClick();
                string json = Receive(browser, "SK_INFOID");
                Assert.Contains("SK_INFOID", json);
            }
        }
    }
}
