using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LessonPreparationToolAddIn.Model.Login;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.UDPHandler;
using LessonPreparationToolAddIn.UDPHandler.UDPProtocol;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LessonPreparationToolAddIn.Tests
{
    /// <summary>The add-in's tests share one host: the add-in's UDP receiver is started once a process.</summary>
    [CollectionDefinition("AddIn")]
    public class AddInCollection : ICollectionFixture<AddInHostFixture> { }

    /// <summary>
    /// The stand-in PowerPoint with a five-slide 16:9 deck open and the add-in started as the host
    /// starts it; disposing closes the add-in's UDP port (38321).
    /// </summary>
    public class AddInHostFixture : IServiceProvider, IDisposable
    {
        public readonly Application App = new Application();
        public readonly Presentation Deck;
        readonly string deck = Path.Combine(Path.GetTempPath(), "addin007-" + Guid.NewGuid().ToString("N") + ".pptx");

        public AddInHostFixture()
        {
            using (ZipArchive zip = ZipFile.Open(deck, ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("ppt/presentation.xml").Open()))
                    w.Write("<p:presentation xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"><p:sldSz cx=\"12192000\" cy=\"6858000\"/></p:presentation>");
                for (int i = 1; i <= 5; i++) zip.CreateEntry("ppt/slides/slide" + i + ".xml");
            }
            Deck = App.Presentations.Open(deck);
            IEntryPoint addin = new ThisAddIn(new Microsoft.Office.Tools.Factory(), this);
            addin.Initialize(this);
            addin.InitializeDataBindings();
            addin.FinishInitialization();
            Wait(() => DsUdpSend.m_DsUdpSend != null && DsUdpReceive.m_DsUdpReceive != null);
        }

        public object GetService(Type serviceType) { return serviceType == typeof(Application) ? App : null; }

        public static bool Wait(Func<bool> done, int timeoutMs = 5000)
        {
            for (int i = 0; i < timeoutMs / 50 && !done(); i++) Thread.Sleep(50);
            return done();
        }

        public static void SendToAddIn(string command, string custom)
        {
            string encoded = custom == "" ? "" : StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(custom));
            byte[] data = Encoding.UTF8.GetBytes(command + "$" + Guid.NewGuid() + "$" + encoded);
            using (UdpClient client = new UdpClient())
                client.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, 38321));
        }

        /// <summary>The platform's hand-over as 008 sends it: teacher1's login JSON (with the sections given)
        /// in LoginModel's login_data. The login keeps the teacher's photo (here the default one) in photoDir.</summary>
        public static void HandOverLogin(string token, string photoDir, params JProperty[] sections)
        {
            JObject login = JObject.Parse("{status:'ok',userinfo:{status:'ok',identityId:'2',personId:'1001',personName:'Teacher One',bureauId:'1'},"
                + "crm_info:{result_info:{product_list:[{product_id:'Ds_Teachservice',ssvt_list:[],module_list:[{module_id:'DSSHOW'}]}]}}}");
            login.Add(sections);
            login["userinfo"]["token"] = token;
            login["SYS_URL"] = new JObject(Enumerable.Range(1, 20).Select(i => new JProperty("WebSiteJson" + i, "/page/" + i)));
            SystemConfigInfo.s_PhotoSavePath = photoDir;
            SendToAddIn("sendToOffice", StaticFunctionHelper.ObjectToJson(new LoginModelWithID { login_data = login.ToString(), guid = Guid.NewGuid().ToString(), msg_type = "login" }));
        }

        public void Dispose()
        {
            PreLessonAssistantHandler.UnstallUdp();
            File.Delete(deck);
        }
    }
}
