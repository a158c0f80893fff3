using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using RalvaRia.CalteLio.Tools;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.NetTools;
using uPLibrary.Networking.M2Mqtt;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The session back end of the teaching console: the console's MQTT client against mosquitto on
    /// 127.0.0.1:1883, the class start and end calls against stubs/PlatformServer on 127.0.0.1, the
    /// phone projection TCP server (port 8130) and the class statistics and scoring.
    /// </summary>
    public class SessionTests
    {
        static void WaitFor(Func<bool> done, int ms)
        {
            var until = DateTime.UtcNow.AddMilliseconds(ms);
            while (!done() && DateTime.UtcNow < until) Thread.Sleep(100);
        }

        // The console client connects as teachassist_client to the broker named by
        // SystemConfigInfo.mqtt_ip; once its subscription to "teachassist" stands it marks the
        // session connected in SysInfoData and says hello on "server" (JsonType.ReqLogin, 0). A
        // student's "voiceset" message published on "teachassist" then reaches the client's
        // dispatch on opercommand, run on the application's dispatcher, which stores the listening
        // group in SysInfoData (no main window is open, so none is told). Mono compiles that dispatch
        // whole, and it names the lesson windows held by ManageWindows and WPF members
        // (Application.Current, Dispatcher.Invoke(Action), UIElement.Visibility…):
        // they resolve to the test-only look-alikes of tests/MonoLayout copied beside the tests.
        // (WindowsBase: see MonoLayoutBinding.)
        [Fact]
        public void StudentMessageOnTeachassistReachesTheConsoleDispatch()
        {
            Type dispatcher = Type.GetType("System.Windows.Threading.Dispatcher, WindowsBase, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true);
            Assert.True(Path.GetDirectoryName(dispatcher.Assembly.Location) == Path.GetDirectoryName(typeof(SessionTests).Assembly.Location),
                "WindowsBase is bound to " + dispatcher.Assembly.Location + ", not to the look-alike");

            Assembly app = typeof(SysInfoData).Assembly;
            Type mw = app.GetType("RalvaRia.SyreMex.Tool.CommonTools.ManageWindows", true);
            FieldInfo shared = mw.GetField("m_staticmanagewindows");
            object oldWindows = shared.GetValue(null);
            // A holder without windows (its constructor would create them all): m_mainwindow is null.
            shared.SetValue(null, System.Runtime.Serialization.FormatterServices.GetUninitializedObject(mw));
            Type t = app.GetType("RalvaRia.SyreMex.Tool.NetTools.MQTTTool", true);
            object tool = t.GetField("m_staticmqtttool").GetValue(null);
            FieldInfo reconnect = t.GetField("m_timer", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo keepUp = t.GetField("flag", BindingFlags.NonPublic | BindingFlags.Instance);
            // A reconnection left pending by an earlier client of the tool would take the client id over.
            ((System.Timers.Timer)reconnect.GetValue(tool))?.Stop();
            keepUp.SetValue(tool, true);

            SystemConfigInfo.mqtt_ip = "127.0.0.1";
            SysInfoData.m_staticsysinfodata.m_connectinteractser = false;
            SysInfoData.m_staticsysinfodata.m_listencarefully = "";
            var logins = new System.Collections.Concurrent.BlockingCollection<JObject>();
            var student = new MqttClient("127.0.0.1");
            student.MqttMsgPublishReceived += (s, e) => { if (e.Topic == "server") logins.Add(JObject.Parse(Encoding.UTF8.GetString(e.Message))); };
            student.Connect("SessionTests-" + Guid.NewGuid().ToString("N"));
            student.Subscribe(new[] { "server" }, new byte[] { 2 });
            Thread.Sleep(300);
            t.GetMethod("StartMQTTClient").Invoke(tool, null);
            try
            {
                JObject login;
                Assert.True(logins.TryTake(out login, 10000), "no login message on topic server");
                Assert.Equal(((int)JsonType.ReqLogin).ToString(), (string)login["type"]);
                WaitFor(() => SysInfoData.m_staticsysinfodata.m_connectinteractser, 10000);
                Assert.True(SysInfoData.m_staticsysinfodata.m_connectinteractser, "the console client did not subscribe to teachassist");
                string msg = new JObject { ["opercommand"] = "voiceset", ["studentgroup"] = "第3组" }.ToString();
                student.Publish("teachassist", Encoding.UTF8.GetBytes(msg), 2, false);
                WaitFor(() => SysInfoData.m_staticsysinfodata.m_listencarefully == "第3组", 10000);
                Assert.Equal("第3组", SysInfoData.m_staticsysinfodata.m_listencarefully);
            }
            finally
            {
                // The console is shut down: its closed connection is not reconnected.
                keepUp.SetValue(tool, false);
                ((MqttClient)t.GetField("m_mqttclient").GetValue(tool)).Disconnect();
                student.Disconnect();
                shared.SetValue(null, oldWindows);
            }
        }

        // The teaching window's class-state post (TeachingMainWindows.ClassState UpdateClassState, "1" = join)
        // makes the class known to the platform; ending it calls /subject/tool/over for that class,
        // which the platform refuses for a class it does not know.
        [Fact]
        public void ClassStartsAndItsEndIsReportedToThePlatform()
        {
            using (var standIn = new StandInServer())
            {
                var log = standIn.Log;
                UserInfo.s_person_id = "9001";
                SysInfoData.m_staticsysinfodata.m_currentclassid = "301";
                IcomNetTool.InitData("301", "0");
                IcomNetTool.StartClass("301");
                var window = (RalvaRia.SyreMex.Windows.TeachingMainWindows)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(RalvaRia.SyreMex.Windows.TeachingMainWindows));
                typeof(RalvaRia.SyreMex.Windows.TeachingMainWindows).GetMethod("UpdateClassState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { "1" });
                IcomNetTool.FinishClass("301");
                WaitFor(() => log.ToString().Contains("/subject/tool/over"), 5000);
                Assert.Contains("GET /subject/tool/over?sid=301&pid=9001&from=9001&cid=301 -> 200", log.ToString());
            }
        }

        // In show-window mode ("dwppt") the projection server hands the phone's connection to the
        // show window, which answers on the same connection.
        [Fact]
        public void ProjectionTcpServerHandsTheConnectionOverAndAnswers()
        {
            TcpServerTool server = TcpServerTool.m_tcpservertool;
            TcpServerTool.SendDataToShowWindow handler = data =>
            {
                var c = (TcpClient)data;
                var buf = new byte[64];
                int n = c.GetStream().Read(buf, 0, buf.Length);
                server.SendMessage(Encoding.UTF8.GetBytes("ok:" + Encoding.UTF8.GetString(buf, 0, n)));
            };
            server.SendDataToShowWindowEvent += handler;
            try
            {
                // The mode is stored directly: the m_type setter also flags the mobile-hub client,
                // whose windows (WPF) Mono cannot load.
                typeof(TcpServerTool).GetField("type", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(server, RalvaRia.CalteLio.Tools.NetTools.DSTranslation.SHOWWINDOW);
                server.StartTcpServer();
                using (var phone = new TcpClient())
                {
                    phone.Connect(IPAddress.Loopback, 8130);
                    phone.ReceiveTimeout = 10000;
                    NetworkStream s = phone.GetStream();
                    byte[] hi = Encoding.UTF8.GetBytes("hello");
                    s.Write(hi, 0, hi.Length);
                    var buf = new byte[64];
                    int n = s.Read(buf, 0, buf.Length);
                    Assert.Equal("ok:hello", Encoding.UTF8.GetString(buf, 0, n));
                }
            }
            finally
            {
                server.SendDataToShowWindowEvent -= handler;
            }
        }

        // A student's picture is copied to the class folder; a WebP one is re-encoded as JPEG
        // (through the WebP decoder) under the same name.
        [Fact]
        public void FileCopyToolCopiesAPictureAndReencodesWebPAsJpeg()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ralvaria-copy-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string src = Path.Combine(dir, "stu01.webp");
                using (var bmp = new System.Drawing.Bitmap(8, 8))
                {
                    bmp.SetPixel(1, 1, System.Drawing.Color.Red);
                    bmp.Save(src, System.Drawing.Imaging.ImageFormat.Png);
                }
                string dst = Path.Combine(dir, "copy.webp");
                string plain = Path.Combine(dir, "copy.png");
                Type t = typeof(SysInfoData).Assembly.GetType("RalvaRia.SyreMex.Tool.CommonTools.FileCopyTool", true);
                object tool = t.GetField("m_FileCopyTool").GetValue(null);
                MethodInfo start = t.GetMethod("StartCopy");
                start.Invoke(tool, new object[] { src, dst, true });
                start.Invoke(tool, new object[] { src, plain, false });
                Func<string, byte[]> head = f => { try { using (var fs = new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) { var b = new byte[2]; fs.Read(b, 0, 2); return b; } } catch (IOException) { return new byte[2]; } };
                WaitFor(() => File.Exists(plain) && head(dst)[0] == 0xFF, 10000);
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, head(dst));
                Assert.Equal(File.ReadAllBytes(src), File.ReadAllBytes(plain));
            }
            finally
            {
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        static StuAnswerInfos Answer(string name, int question, string ans)
        {
            return new StuAnswerInfos { Student_Name = name, Question_ID = question, Stu_Ans = ans, Dtys = 3.5, Stu_End_Time = "10:00:01" };
        }

        // Two students answer two questions with keys A and C: three of four answers are right.
        [Fact]
        public void ScoresAreComputedFromTheAnswers()
        {
            var key = new Dictionary<int, string> { { 1, "A" }, { 2, "C" } };
            var answers = new List<StuAnswerInfos>
            {
                Answer("张三", 1, "A"), Answer("张三", 2, "C"),
                Answer("李四", 1, "A"), Answer("李四", 2, "B")
            };
            Assert.Equal(75.0, ClassAnswerInfo.Score_Rights(answers, key));
            Assert.Equal(100.0, ClassAnswerInfo.ScoreRight_AcodQues(answers, "A", 1));
            Assert.Equal(50.0, ClassAnswerInfo.ScoreRight_AcodQues(answers, "C", 2));
            Assert.Equal(50.0, ClassAnswerInfo.ScoreRight_AcodPerson(answers, key, "李四", 2));
            Assert.Single(ClassAnswerInfo.CountWrong_AcodQues(answers, "C", 2));
            // A right answer with Dtys 0 counts in neither the right answers nor the divisor.
            answers.Add(new StuAnswerInfos { Student_Name = "王五", Question_ID = 2, Stu_Ans = "C", Dtys = 0 });
            Assert.Equal(50.0, ClassAnswerInfo.ScoreRight_AcodQues(answers, "C", 2));
        }

        // A teacher-app sync sets a student's medals to the ones it names, in place of the earlier ones.
        [Fact]
        public void AppraiseSyncSetsTheMedalsItNames()
        {
            DataStatisticsController shared = DataStatisticsController.m_DataStatisticsController;
            var stats = DataStatisticsController.m_DataStatisticsController = new DataStatisticsController();
            try
            {
                var stu = new DataStatisticsItem { Stu_User = "s1", Medal_Num = 1, Medal_String = "金牌" };
                stats.m_StuList.Add(stu);
                stats.m_MedalDictionary[1] = "金牌";
                stats.m_MedalDictionary[2] = "银牌";
                var sync = new JObject { ["userID"] = "s1", ["score"] = 2, ["likenum"] = 0, ["alertnum"] = 0, ["star"] = 0, ["mark"] = 0, ["medal"] = 2, ["comment"] = 0, ["medalids"] = "1,2", ["comments"] = "" };
                object window = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.AppraiseMainWindow));
                window.GetType().GetMethod("ReceiveData").Invoke(window, new object[] { new JObject { ["type"] = "1", ["Stus"] = new JArray(sync) }.ToString() });
                Assert.Equal("金牌,银牌", stu.Medal_String);
            }
            finally
            {
                DataStatisticsController.m_DataStatisticsController = shared;
            }
        }

        // A class test that no student has finished, in a class with no roster: the rate, the highest
        // score and the longest time of its report are 0.
        [Fact]
        public void AClassTestWithoutAnswersReportsZero()
        {
            var none = new List<StuAnswerInfos>();
            var key = new Dictionary<int, string> { { 1, "A" } };
            SysInfoData.m_staticsysinfodata.m_allstulist = new List<StudentInfo>();
            Func<string, object[], double> stat = (name, args) => (double)typeof(ClassAnswerInfo).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            Assert.Equal(0.0, ClassAnswerInfo.Score_Rights(none, key));
            Assert.Equal(0.0, stat("Max_Score", new object[] { none, key }));
            Assert.Equal(0.0, stat("Max_Time", new object[] { none }));
        }

        // A vote's options collect the students who chose them.
        [Fact]
        public void VoteStatisticsCollectTheVoters()
        {
            var s1 = new StudentInfo { Login_Name = "s1", Student_Name = "张三", Person_ID = "1" };
            var s2 = new StudentInfo { Login_Name = "s2", Student_Name = "李四", Person_ID = "2" };
            SysInfoData.m_staticsysinfodata.m_allstulist = new List<StudentInfo> { s1, s2 };
            var stats = new DataStatisticsController();
            stats.InitStus(SysInfoData.m_staticsysinfodata.m_allstulist, new List<GroupInfo>());
            stats.AddNewVote(1, 1, 3, new List<string> { "A", "B", "C" });
            stats.RefreshVoteDate(new JObject { ["login_name"] = "s1", ["vote_options"] = new JArray("A") }.ToString());
            stats.RefreshVoteDate(new JObject { ["login_name"] = "s2", ["vote_options"] = new JArray("A") }.ToString());
            VoteInfo vote = stats.m_VoteInfoList[0];
            Assert.Equal("投票01", vote.InteractionName);
            Assert.Equal(new[] { s1, s2 }, vote.VoteItems[0].StuList);
            Assert.Empty(vote.VoteItems[1].StuList);
            Assert.Equal(2, stats.m_StuList.Count);
        }

        static readonly Type Windows = typeof(SysInfoData).Assembly.GetType("RalvaRia.SyreMex.Tool.CommonTools.ManageWindows", true);

        // A status message without its device_status reaches the window registry's GetStuList, which
        // logs it; a pen that comes online afterwards is still marked online.
        [Fact]
        public void AFaultyStatusMessageDoesNotHoldUpTheNextPenStatus()
        {
            object windows = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(Windows);
            var stu = new StudentInfo { Student_Name = "张三", Person_ID = "1", Mac = "AA:BB:CC:DD:EE:01" };
            SysInfoData.m_staticsysinfodata.m_allstulist = new List<StudentInfo> { stu };
            Windows.GetMethod("GetStuList").Invoke(windows, new object[] { new JObject { ["online"] = true }.ToString() });
            Windows.GetMethod("RobotPenStuChange").Invoke(windows, new object[] { new StudentData { MAC = stu.Mac }, "1" });
            WaitFor(() => stu.Online, 5000);
            Assert.True(stu.Online, "the pen status handler is still waiting");
        }

        // A student's WebP picture (a RIFF file) is taken for WebP, so it goes to the WebP decoder.
        [Fact]
        public void AWebPPictureIsTakenForWebP()
        {
            string file = Path.Combine(Path.GetTempPath(), "ralvaria-" + Guid.NewGuid().ToString("N") + ".webp");
            File.WriteAllBytes(file, Encoding.ASCII.GetBytes("RIFF\x1a\0\0\0WEBPVP8 "));
            try
            {
                object windows = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(Windows);
                Assert.True((bool)Windows.GetMethod("IsWebP").Invoke(windows, new object[] { file }));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
