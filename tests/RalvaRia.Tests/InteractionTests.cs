using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using log4net;
using log4net.Appender;
using log4net.Config;
using Newtonsoft.Json.Linq;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The non-WPF pieces the classroom interactions rest on: the explain-together TCP relay
    /// client (CustomTCPClient) and photo turn, the picture upload to the school server
    /// (UploadPicClass) and the class test's answer-picture upload (ClassTestMainWindow), against
    /// stubs/PlatformServer on 127.0.0.1.
    /// </summary>
    public class InteractionTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "ralvaria-inter-" + Guid.NewGuid().ToString("N"));

        public InteractionTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        static byte[] ReadExactly(NetworkStream s, int n)
        {
            var buf = new byte[n];
            int got = 0;
            while (got < n)
            {
                int r = s.Read(buf, got, n - got);
                if (r == 0) throw new EndOfStreamException();
                got += r;
            }
            return buf;
        }

        /// <summary>One relay frame: 0x04, the byte count of the length text, the length text, the UTF-8 body.</summary>
        static string ReadFrame(NetworkStream s)
        {
            byte[] head = ReadExactly(s, 2);
            Assert.Equal(0x04, head[0]);
            int bodylen = int.Parse(Encoding.UTF8.GetString(ReadExactly(s, head[1])));
            return Encoding.UTF8.GetString(ReadExactly(s, bodylen));
        }

        // The teacher side wraps each accepted connection of the relay listener in a CustomTCPClient
        // and queues messages on it; the connected peer receives them framed, non-ASCII text included.
        [Fact]
        public void CustomTcpClientSendsFramedMessagesToTheConnectedPeer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            using (var peer = new TcpClient())
            {
                peer.Connect(IPAddress.Loopback, port);
                TcpClient accepted = listener.AcceptTcpClient();
                listener.Stop();
                Type t = typeof(UploadPicClass).Assembly.GetType("RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow.CustomTCPClient", true);
                object client = Activator.CreateInstance(t, accepted);
                MethodInfo add = t.GetMethod("AddData");
                peer.ReceiveTimeout = 10000;
                NetworkStream stream = peer.GetStream();

                string first = "{\"pen_color\":\"#FF0000\",\"courseware_what\":\"draw\",\"from\":\"teacher\"}";
                string second = "{\"courseware_what\":\"text\",\"from\":\"1\",\"text\":\"讲解图片\"}";
                add.Invoke(client, new object[] { first });
                add.Invoke(client, new object[] { second });
                Assert.Equal(first, ReadFrame(stream));
                Assert.Equal(second, ReadFrame(stream));

                // Ends the sender thread (a foreground thread): once Flag is false it leaves its
                // loop, after at most the one message queued to wake it.
                t.GetField("Flag").SetValue(client, false);
                add.Invoke(client, new object[] { "-1" });
                var sender = (Thread)t.GetField("m_sendThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
                Assert.True(sender.Join(10000));
            }
        }

        // A class-test picture answer (subject 2) after the login: UploadInfo builds the answer, the
        // window signs the picture's key through the platform (/middle_school), puts the picture to the
        // object storage with that signature, registers it, and on the registration's success sends the
        // answer naming it, which the platform takes; an answer naming no registered picture it refuses.
        [Fact]
        public void ClassTestPictureIsSignedByThePlatformAndStoredByteEqual()
        {
            var standIn = new StandInServer();
            var log = new MemoryAppender();
            BasicConfigurator.Configure(LogManager.GetRepository(), log);
            try
            {
                standIn.LogIn();
                string name = Guid.NewGuid().ToString("N");
                byte[] bytes = Enumerable.Range(0, 70000).Select(i => (byte)(i * 13)).ToArray();
                File.WriteAllBytes(Path.Combine(dir, name + ".webp"), bytes);
                SysInfoData.m_staticsysinfodata.m_sysuploadpath = dir + Path.DirectorySeparatorChar;

                object window = FormatterServices.GetUninitializedObject(typeof(ClassTestMainWindow));
                typeof(ClassTestMainWindow).GetMethod("UploadInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { new List<TopUploadInfo> { new TopUploadInfo { question_id_char = "q1" } }, 2, "s1", null, name + ".webp", "" });
                foreach (string line in new[] { "POST /+middle_school -> 200", "PUT \\S+ -> 200", "POST /+DS_InteractiveTeaching/UploadStudentAnswer -> 200", "POST /+DS_CustomCorrect/ReceiveStudentAnswer -> 200" })
                {
                    WaitFor(() => System.Text.RegularExpressions.Regex.IsMatch(standIn.Log.ToString(), line), 5000);
                    Assert.Matches(line, standIn.Log.ToString());
                }
                Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(standIn.Storage, SystemConfigInfo.s_bucket_name, SystemConfigInfo.s_resource_path, name.Substring(0, 2), name, Default.GetString("emptyString"))));

                // The program logs each answer the platform refuses: only this one.
                typeof(ClassTestMainWindow).GetMethod("UpLoadKeGuanAnws", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { new[] { "1001", "9", "[]", "{\"content\":[[{\"content\":{\"filename\":\"" + Guid.NewGuid().ToString("N") + "\"}}]]}" } });
                Assert.Single(log.GetEvents(), e => e.RenderedMessage.Contains("UploadKeGuan服务端返回数据失败"));
            }
            finally
            {
                LogManager.GetRepository().ResetConfiguration();
                standIn.Dispose();
            }
        }

        // A photo taken upside down (EXIF orientation 3) or turned left (8) is turned back when
        // explained together: the orientation MetadataExtractor describes maps to its rotation.
        [Fact]
        public void ExplainTogetherTurnsAPhotoByItsExifOrientation()
        {
            object window = FormatterServices.GetUninitializedObject(typeof(ExplainTogether));
            MethodInfo turn = typeof(ExplainTogether).GetMethod("GetTurn", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var want in new[] { Tuple.Create((byte)3, "Rotate180"), Tuple.Create((byte)8, "Rotate270") })
            {
                // A JPEG holding only an Exif IFD0 (little-endian TIFF) with the orientation tag 0x0112.
                string path = Path.Combine(dir, want.Item1 + ".jpg");
                File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
                    (byte)'I', (byte)'I', 0x2A, 0, 8, 0, 0, 0, 1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, want.Item1, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xD9 });
                string description = MetadataExtractor.ImageMetadataReader.ReadMetadata(path).Where(d => d.Name == "Exif IFD0")
                    .SelectMany(d => d.Tags).Single(t => t.Name == "Orientation").Description;
                Assert.Equal(want.Item2, turn.Invoke(window, new object[] { description }).ToString());
            }
        }

        // The class test's report gives each answering student a row, also when a student listed
        // before them has not answered.
        [Fact]
        public void ClassTestReportHasARowForEachStudentWhoAnswered()
        {
            SysInfoData.m_staticsysinfodata.m_allstulist = new List<StudentInfo> { new StudentInfo { Student_Name = "张三" }, new StudentInfo { Student_Name = "李四" } };
            var answers = new ClassAnswerInfo { CorrectAns = { { 0, "A" } }, QuestionDataList = { "q1" } };
            answers.Stu_List.Add(new StuAnswerInfos { Student_Name = "李四", Question_ID = 0, Stu_Ans = "A", Dtys = 2, Stu_End_Time = "10:00:01" });
            object window = FormatterServices.GetUninitializedObject(typeof(ClassTestMainWindow));
            string report = (string)typeof(ClassTestMainWindow).GetMethod("SendJsonDataAcdQue", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { answers });
            Assert.Equal(new[] { "李四" }, JObject.Parse(report)["stu_statistics"]["statistics"].Select(r => (string)r["student_name"]));
        }

        // The class test's uploader gives up on an answer area it cannot send: a subjective area
        // narrower than 6 pixels, and an objective one whose points the recognition server keeps
        // rejecting ("desc"), are tried a few times, and then the queue is free again for the
        // answers to be submitted. A submission the server cannot take is tried a few times and
        // then reported as failed.
        [Fact]
        public void ClassTestUploaderFreesTheQueueAfterAnAreaKeepsFailing()
        {
            string oldServer = SystemConfigInfo.s_server;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            byte[] reply = Encoding.UTF8.GetBytes("{\"status\":true,\"data\":{\"desc\":{\"desc\":\"too few points\"}}}");
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = server.GetContext();
                        c.Response.OutputStream.Write(reply, 0, reply.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            SystemConfigInfo.s_server = "http://127.0.0.1:" + port;
            try
            {
                ClassroomTestHWBRecTool tool = ClassroomTestHWBRecTool.m_CTHWBRTool;
                var narrow = new AnswerCardArea(0, 0, 1, 1, "q1", 0, 2) { m_w = 5 };
                var written = new AnswerCardArea(0, 0, 1, 1, "q2", 0, 1);
                written.m_data.Add(new HandWritePointData { x = 10, y = 20, p = 1 });
                foreach (AnswerCardArea area in new[] { narrow, written })
                {
                    tool.m_upload_data_collection.Add(area);
                    WaitFor(() => !tool.m_canuploadresult, 5000);
                    WaitFor(() => tool.m_canuploadresult, 15000);
                    Assert.True(tool.m_canuploadresult);
                }
                Assert.True(tool.SendAnsToServer(new List<TopUploadInfo>()));
                server.Close();
                Assert.False(tool.SendAnsToServer(new List<TopUploadInfo>()));
            }
            finally
            {
                SystemConfigInfo.s_server = oldServer;
                server.Close();
            }
        }

        // A handwritten answer picture of the class test in the public cloud is signed through the
        // platform (/middle_school) for its object key before it is put to the object storage.
        [Fact]
        public void ClassTestHandwritingPictureIsSignedForItsKey()
        {
            var standIn = new StandInServer();
            try
            {
                standIn.LogIn();
                string name = Guid.NewGuid().ToString("B").ToUpper();
                var info = (WindowsFormsUpload.Interfaces.OssSignatureInfo)typeof(ClassroomTestHWBRecTool).GetMethod("GetSingnatrue", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(ClassroomTestHWBRecTool.m_CTHWBRTool, new object[] { name + ".jpg", name });
                Assert.Matches("POST /+middle_school -> 200", standIn.Log.ToString());
                Assert.NotEqual("", info.OssSignature);
            }
            finally
            {
                standIn.Dispose();
            }
        }

        static void WaitFor(Func<bool> done, int ms)
        {
            var until = DateTime.UtcNow.AddMilliseconds(ms);
            while (!done() && DateTime.UtcNow < until) Thread.Sleep(100);
        }

        static UploadStruct Batch(params string[] names)
        {
            return new UploadStruct { upload_person = "stu01", m_picList = new JArray(names.Cast<object>().ToArray()) };
        }

        // A new picture is uploaded in chunks to the school server; the same picture again is
        // found by its MD5 (getshareinfo) and not uploaded a second time.
        [Fact]
        public void UploadPicClassUploadsANewPictureOnceAndFindsItByMd5()
        {
            var standIn = new StandInServer();
            try
            {
                string uploads = Path.Combine(dir, "upload") + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(uploads);
                string name = Guid.NewGuid().ToString("N") + ".webp";
                byte[] bytes = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(uploads + name, bytes);
                SysInfoData.m_staticsysinfodata.m_sysuploadpath = uploads;
                SystemConfigInfo.s_IsOffline = false;
                SystemConfigInfo.s_prococol = "http://";
                UserInfo.s_token = StandInToken.Login(standIn.Port);

                var up = new UploadPicClass();
                up.StartUpload(Batch(name));
                string appfile = Path.Combine(standIn.Storage, "appfile");
                WaitFor(() => Directory.Exists(appfile) && Directory.GetFiles(appfile).Length == 1, 30000);
                string[] stored = Directory.GetFiles(appfile);
                Assert.Single(stored);
                Assert.Equal(bytes, File.ReadAllBytes(stored[0]));

                // The existence check the second batch goes through answers with the stored id.
                MethodInfo check = typeof(UploadPicClass).GetMethod("CheckFileExist", BindingFlags.NonPublic | BindingFlags.Instance);
                string md5;
                using (var h = System.Security.Cryptography.MD5.Create()) md5 = Convert.ToBase64String(h.ComputeHash(bytes));
                var info = (UploadPicClass.ExistInfo)check.Invoke(up, new object[] { md5, name });
                Assert.True(info.isexist);
                Assert.Equal(name, info.filename);
                Assert.Equal(Path.GetFileNameWithoutExtension(stored[0]), info.fileinfoid);

                up.StartUpload(Batch(name));
                Thread.Sleep(3000);
                Assert.Single(Directory.GetFiles(appfile));
            }
            finally
            {
                standIn.Dispose();
            }
        }
    }
}
