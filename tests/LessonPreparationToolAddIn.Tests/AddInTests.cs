using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.UDPHandler.UDPProtocol;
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

        /// <summary>The platform's hand-over shows the buttons of the product (实操 for its DSSHOW module), and 实操
        /// then sends the material library's address: the server + the table's WebSiteJson2.</summary>
        [Fact]
        public void PlatformLoginHandedOverShowsTheButtonsOfTheProduct()
        {
            string photos = Path.Combine(Path.GetTempPath(), "addin007-" + Guid.NewGuid().ToString("N"));
            string oldServer = SystemConfigInfo.s_server;
            bool oldLogin = SystemConfigInfo.m_bLoginSuccess;
            RibbonControl practice = ThisAddIn.tab.Groups[1].Items[0];
            using (UdpClient browser = new UdpClient(new IPEndPoint(IPAddress.Loopback, 38322)))
            {
                try
                {
                    // Nothing listens there: the login's photo request fails and the default photo is kept.
                    SystemConfigInfo.s_server = "http://127.0.0.1:" + StandInToken.FreePort();
                    practice.Visible = false;
                    HandOverLogin("t1", photos);
                    Assert.True(AddInHostFixture.Wait(() => practice.Visible));
                    Assert.Equal("实操", practice.Label);
                    Assert.False(ThisAddIn.tab.Groups[1].Items[1].Visible);
                    ((RibbonControlItem)practice).PerformClick();
                    Assert.Equal(SystemConfigInfo.s_server + "/page/2", (string)JObject.Parse(Receive(browser, "SC_INFOID"))["url"]);
                }
                finally
                {
                    SystemConfigInfo.s_server = oldServer;
                    SystemConfigInfo.m_bLoginSuccess = oldLogin;
                    if (Directory.Exists(photos)) Directory.Delete(photos, true);
                }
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

        /// <summary>The receiver matches a reply with its request under the list's lock: while the
        /// lock is held, a request that has gone out is already pending, so a quick reply finds it.</summary>
        [Fact]
        public void AQuickReplyReachesItsRequest()
        {
            DsUdpCustomObject request = new DsUdpCustomObject();
            ManualResetEventSlim replied = new ManualResetEventSlim();
            request.UDPRequestHandler += m => replied.Set();
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                DsUdpData.DSMSG msg = new DsUdpData.DSMSG { COMMAND = "ping", GUID = Guid.NewGuid().ToString(), CUSTOM = "", TARGETPORT = ((IPEndPoint)peer.Client.LocalEndPoint).Port, EVENTSENDER = request };
                Thread send = new Thread(() => new DsUdpSend().SendMessage(msg));
                lock (DsUdpData.m_already_send_msgs)
                {
                    send.Start();
                    if (peer.Client.Poll(500000, SelectMode.SelectRead))
                        Assert.Contains(DsUdpData.m_already_send_msgs, m => m.GUID == msg.GUID);
                }
                send.Join();
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                peer.Client.ReceiveTimeout = 5000;
                Assert.StartsWith("ping$" + msg.GUID, Encoding.UTF8.GetString(peer.Receive(ref from)));
                byte[] reply = Encoding.UTF8.GetBytes("pong$" + msg.GUID + "$");
                peer.Send(reply, reply.Length, new IPEndPoint(IPAddress.Loopback, 38321));
                Assert.True(replied.Wait(5000));
            }
        }
    }
}
