using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LessonPreparationToolAddIn;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.UDPHandler.UDPProtocol;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Xunit;

namespace LessonPreparationToolAddIn.Tests
{
    /// <summary>The stand-in PowerPoint with a five-slide deck open and the add-in started as the host starts it.</summary>
    public class AddInHostFixture : IServiceProvider
    {
        public readonly Application App = new Application();
        public readonly Presentation Deck;

        public AddInHostFixture()
        {
            string deck = Path.Combine(Path.GetTempPath(), "addin007-" + Guid.NewGuid().ToString("N") + ".pptx");
            using (ZipArchive zip = ZipFile.Open(deck, ZipArchiveMode.Create))
                for (int i = 1; i <= 5; i++) zip.CreateEntry("ppt/slides/slide" + i + ".xml");
            Deck = App.Presentations.Open(deck);
            IEntryPoint addin = new ThisAddIn(new Microsoft.Office.Tools.Factory(), this);
            addin.Initialize(this);
            addin.InitializeDataBindings();
            addin.FinishInitialization();
            Wait(() => DsUdpSend.m_DsUdpSend != null && DsUdpReceive.m_DsUdpReceive != null);
        }

        public object GetService(Type serviceType) { return serviceType == typeof(Application) ? App : null; }

        public static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
            return done();
        }
    }

    public class AddInTests : IClassFixture<AddInHostFixture>
    {
        private readonly AddInHostFixture host;

        public AddInTests(AddInHostFixture host) { this.host = host; }

        private static void SendToAddIn(string command, string custom)
        {
            string encoded = custom == "" ? "" : StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(custom));
            byte[] data = Encoding.UTF8.GetBytes(command + "$" + Guid.NewGuid() + "$" + encoded);
            using (UdpClient client = new UdpClient())
                client.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, 38321));
        }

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
