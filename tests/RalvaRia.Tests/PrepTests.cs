using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LorreLix.MutThreadDownLoadFile;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Windows;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The non-WPF logic the lesson-preparation bridges call: the download step of the
    /// resource-library bridge (PLWJsEvent, "dsWins") and the course page's file bridge
    /// (PLWComView, behind SZJSEvent) fetch a resource through the shared downloader from
    /// stubs/PlatformServer on 127.0.0.1
    /// (its GET /resource/* serves STORAGE/resource); and the course-package requests the PPT
    /// upload window sends before it uploads the deck (the window itself is WPF, so the test sends
    /// its requests through the same HTTP helper and reads the replies into the same models).
    /// </summary>
    public class PrepTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "ralvaria-prep-" + Guid.NewGuid().ToString("N"));
        readonly PlatformServer.Server server;
        readonly int port;

        public PrepTests()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            server = new PlatformServer.Server(port, Path.Combine(dir, "storage"));
            server.Start();
            SystemConfigInfo.s_server = "http://127.0.0.1:" + port;
            SystemConfigInfo.s_isCloud = false;
            SystemConfigInfo.s_resource_path = "resource";
            SystemConfigInfo.s_MaterialPath = Path.Combine(dir, "material");
            SystemConfigInfo.s_prococol = "http://";
            UserInfo.s_token = StartLoginTests.LoginToken(port);
        }

        static string Get(string url)
        {
            return RalvaRia.Interface.ServerInterfaceHelper.HttpWebRequestAPI(new RalvaRia.ServerInterface.HttpParamsModel { Method = "GET", Url = url });
        }

        // PPTUploadWindow.StartUp: the term (/cfg/date), the structure's package (none yet), the
        // package created by the form POST, then the package's resource types, read into
        // SaveResType, where the courseware-package type gives the resource type id.
        [Fact]
        public void PptUploadRequestsCreateThePackageAndFindItsResourceType()
        {
            string s = SystemConfigInfo.s_server;
            Assert.False(string.IsNullOrEmpty((string)Newtonsoft.Json.Linq.JObject.Parse(Get(s + "/cfg/date"))["data"]));

            string find = s + "/preparation/structure/package?teacher_id=7&scheme_id=s1&stage_id=3&structure_id=n1&volume_id=v1";
            Assert.Empty((Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.Linq.JObject.Parse(Get(find))["data"]);

            string created = RalvaRia.Interface.ServerInterfaceHelper.HttpWebRequestAPI(new RalvaRia.ServerInterface.HttpParamsModel
            {
                Method = "POST",
                Url = s + "/preparation/package",
                Content = "structure_name=Unit 1&teacher_id=7&identity_id=2&scheme_id=s1&scheme_name=S&start_term_id=&volume_id=v1&structure_id=n1&structure_name=Unit 1&begin_time=T&description=&subject_id=9&stage_id=3",
                ContentType = "application/x-www-form-urlencoded"
            });
            var reply = Newtonsoft.Json.Linq.JObject.Parse(created);
            Assert.True((bool)reply["success"]);
            string packageId = (string)reply["package_id"];
            Assert.Equal(packageId, (string)Newtonsoft.Json.Linq.JObject.Parse(Get(find))["data"][0]["package_id"]);

            // SaveResType/ResType are 007's internal models, built into RalvaRia.
            Type saveResType = typeof(SystemConfigInfo).Assembly.GetType("LessonPreparationToolAddIn.View.SaveResType", true);
            object obj = null;
            string err = "";
            WindowsFormsUpload.Utils.SerializeUtils.Serialize(Get(s + "/preparation/package/" + packageId + "/slide_lesson_plan/ceiling/init?r=1"), saveResType, ref obj, ref err);
            Assert.NotNull(obj);
            Assert.True((bool)saveResType.GetProperty("Success").GetValue(obj));
            object type = ((System.Collections.IList)saveResType.GetProperty("LResType1").GetValue(obj))[0];
            Assert.Contains("课件资源包", (string)type.GetType().GetProperty("Name").GetValue(type));
            Assert.Equal("1", (string)type.GetType().GetProperty("Id").GetValue(type));
        }

        public void Dispose()
        {
            server.Stop();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        byte[] Serve(string sub, string name)
        {
            byte[] data = new byte[200000];
            new Random(sub.GetHashCode()).NextBytes(data);
            Directory.CreateDirectory(Path.Combine(dir, "storage", "resource", sub));
            File.WriteAllBytes(Path.Combine(dir, "storage", "resource", sub, name), data);
            return data;
        }

        // The page calls dsWins.DownInfo(type, Base64(file), Base64(title)); PLWJsEvent.DownFile
        // fetches {s_server}/{s_resource_path}/{first two chars}/{file} into
        // s_MaterialPath\{first two chars}\{file} through DSDownLoad.StartDown (4 threads) with a
        // DownloadProgressListener, and hands the message of size 100 to DownFinsh. (PLWJsEvent
        // itself cannot be loaded under Mono: its field plw is the WPF TeachingMainWindows.) This
        // runs that download step with the bridge's URL, path and arguments.
        [Fact]
        public void ResourceLibraryDownloadGoesThroughTheSharedDownloader()
        {
            byte[] data = Serve("ab", "ab12cd.png");
            string file = "ab12cd.png", flag = file.Substring(0, 2);
            string downUrl = SystemConfigInfo.s_server + "/" + SystemConfigInfo.s_resource_path + "/" + flag + "/" + file;
            string downLoadPath = SystemConfigInfo.s_MaterialPath + @"\" + flag + @"\" + file;
            Directory.CreateDirectory(SystemConfigInfo.s_MaterialPath + @"\" + flag);
            var done = new ManualResetEventSlim(false);
            DownMsg finished = null;
            var dpl = new DownloadProgressListener();
            dpl.doSendMsg += msg => { if (msg.size == 100) { finished = msg; done.Set(); } };

            string err = RalvaRia.UpLoadAndDownLoad.DSDownLoad.StartDown(downUrl, downLoadPath, 4, "", Guid.NewGuid().ToString(), DateTime.Now, dpl, "Picture", "png");

            Assert.True(string.IsNullOrEmpty(err), err);
            Assert.True(done.Wait(30000), "no finished download");
            Assert.Equal("Picture", finished.strfilename);
            Assert.Equal("png", finished.strResType);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(SystemConfigInfo.s_MaterialPath, flag, file)));
        }
    }
}
