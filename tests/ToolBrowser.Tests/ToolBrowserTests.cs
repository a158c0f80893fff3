using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CefSharp.WinForms;
using DSCommon.DataModle;
using Newtonsoft.Json.Linq;
using ToolBrowser.CommanForm;
using ToolBrowser.Hander;
using ToolBrowser.Modle;
using ToolBrowser.ObteRix;
using ToolBrowser.ObvoTor;
using ToolBrowser.UDPHandler.UDPProtocol;
using Xunit;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace ToolBrowser.Tests
{
    /// <summary>The stub platform server, a temp folder, and the session Program.Main would hand over.</summary>
    public class Session : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "toolbrowser-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        public readonly PlatformServer.Server Server;
        public readonly Form1 Main;
        public readonly string Token;
        public string Cookie { get { return "person_id=1;identity_id=2;token=" + Token; } }

        public Session()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "material"));
            Port = StandInToken.FreePort();
            Server = new PlatformServer.Server(Port, Path.Combine(Dir, "storage"));
            Server.Start();
            Token = StandInToken.Login(Port);
            Environment.SetEnvironmentVariable("TEMP", Dir);
            Environment.SetEnvironmentVariable("Temp", Dir);

            var info = Info();
            StaticParam.baseInfo = info;
            StaticParam.str_cookie = info.m_cookie;
            SystemConfigInfo.s_server = info.m_address;
            SystemConfigInfo.s_prococol = info.m_prococol;
            SystemConfigInfo.s_oss_url = info.m_oss_url;
            SystemConfigInfo.s_bucket_name = info.m_bucket_name;
            SystemConfigInfo.s_isCloud = info.m_isCloud;
            SystemConfigInfo.s_MaterialPath = Path.Combine(Dir, "material");
            DsUdpSend.m_DsUdpSend = new DsUdpSend();

            Form1 main = null;
            var ready = new ManualResetEvent(false);
            // HandleCreated is raised before the handle's thread is recorded; the posted call runs once it is.
            var ui = new Thread(() => { main = new Form1(); main.HandleCreated += (s, e) => main.BeginInvoke(new Action(() => ready.Set())); Application.Run(main); });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(ready.WaitOne(20000));
            Main = main;
        }

        public BaseInfo Info()
        {
            string server = "http://127.0.0.1:" + Port;
            return new BaseInfo
            {
                m_address = server, m_cookie = Cookie, m_token = Token, m_personid = "1", m_identityid = "2", m_personname = "teacher",
                m_prococol = "http://", m_oss_url = server, m_bucket_name = "127", m_isCloud = false, m_oss_down_url = server,
                m_accesskey_id = "stub-access-key", strPreViewURLALL = server + "/preview.html"
            };
        }

        /// <summary>Opens a form as the add-in's command does; answers the browser whose page sees NAME.</summary>
        public ChromiumWebBrowser Open(string command, string name, ParameterModel p = null)
        {
            p = p ?? new ParameterModel { url = "http://127.0.0.1:" + Port + "/page.html" };
            if (command != null)
                Main.Invoke(new Action(() => Main.OpenForm(command, p)));
            for (int i = 0; i < 200; i++)
            {
                ChromiumWebBrowser found = null;
                Main.Invoke(new Action(() =>
                {
                    foreach (BaseForm f in StaticParam.baseForms)
                        foreach (var b in Browsers(f))
                            if (Bridges(b).ContainsKey(name)) found = b;
                }));
                if (found != null) return found;
                Thread.Sleep(100);
            }
            throw new TimeoutException(name);
        }

        public object OpenAndGetBridge(string command, string name, ParameterModel p = null)
        {
            return Bridges(Open(command, name, p))[name];
        }

        /// <summary>The objects the form registered on the browser by name, as its page reaches them (window.NAME).</summary>
        static System.Collections.Generic.IDictionary<string, object> Bridges(ChromiumWebBrowser b)
        {
            return (System.Collections.Generic.IDictionary<string, object>)typeof(ChromiumWebBrowser)
                .GetField("jsObjects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b);
        }

        static System.Collections.Generic.IEnumerable<ChromiumWebBrowser> Browsers(Control c)
        {
            if (c is ChromiumWebBrowser b) yield return b;
            foreach (Control child in c.Controls)
                foreach (var x in Browsers(child)) yield return x;
        }

        public static string Png()
        {
            using (var bmp = new Bitmap(4, 4))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public void Dispose()
        {
            Main.BeginInvoke(new Action(() => Application.ExitThread()));
            Server.Stop();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
            foreach (string f in Directory.GetFiles(Path.GetTempPath()).Where(f => f.StartsWith(Dir + "\\")))
                Process.Start("rm", "-f -- \"" + f + "\"").WaitForExit(5000);
        }
    }

    public class ToolBrowserTests : IClassFixture<Session>
    {
        readonly Session session;
        public ToolBrowserTests(Session session) { this.session = session; }

        static string Encode(string text)
        {
            return StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(text));
        }

        /// <summary>Waits for the report COMMAND on the add-in's port 38321; answers its decoded text.</summary>
        internal static string Receive(UdpClient udp, string command, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (udp.Client.Poll((int)Math.Max(0, (end - DateTime.Now).TotalMilliseconds) * 1000, SelectMode.SelectRead))
            {
                var ep = new IPEndPoint(IPAddress.Any, 0);
                string[] parts = Encoding.UTF8.GetString(udp.Receive(ref ep)).Split('$');
                if (parts[0] == command)
                    return StaticFunctionHelper.Base64ToStr(StaticFunctionHelper.GZipDecompressString(parts[2]));
            }
            throw new TimeoutException(command);
        }

        static UdpClient AddIn()
        {
            return new UdpClient(new IPEndPoint(IPAddress.Loopback, 38321));
        }

        /// <summary>
        /// The HTML5 tool's report, as far as the add-in's port: its preview PNG is saved by GDI+,
        /// which under Mono writes a file under its backslash name that MONO_IOMAP's file access
        /// cannot open, so the add-in's insert of it is not run here.
        /// </summary>
        [Fact]
        public void HtmlToolInsertUploadsTheToolAndReportsItToTheAddIn()
        {
            using (var udp = AddIn())
            {
                var handler = (SubjectToolHandler)session.OpenAndGetBridge(Form1.DZBB_INFOID, "SubjectToolHandler");
                handler.InsertToolFromJS("<tool>circle</tool>", Session.Png(), "http://127.0.0.1/tool.html#1");

                JToken item = JObject.Parse(Receive(udp, MessageDefine.InsertHtmlTool))["param"][0];
                Assert.Equal("http://127.0.0.1/tool.html#1", (string)item["url"]);
                Assert.StartsWith(session.Dir + "\\", (string)item["datachecksum"]);
                Assert.EndsWith(".png", (string)item["datachecksum"]);
            }
            string stored = Directory.GetFiles(Path.Combine(session.Dir, "storage", "cfg", "datafile"), "*.zip", SearchOption.AllDirectories).Single();
            Assert.Equal("<tool>circle</tool>", File.ReadAllText(stored).Trim());
        }

        [Fact]
        public void TeachToolSendsTheChosenExerciseToTheAddIn()
        {
            using (var udp = AddIn())
            {
                var p = new ParameterModel { url = "http://127.0.0.1:" + session.Port + "/page.html", Width = 960, Height = 540 };
                var teach = (TestHandle)session.OpenAndGetBridge(Form1.SK_INFOID, "TeachTool", p);
                Assert.Equal("960*540", teach.GetWidthAndHight());
                teach.InsertTestFromJS("http://127.0.0.1/question/1");

                JObject msg = JObject.Parse(Receive(udp, "-6"));
                Assert.Equal("questionInsert", (string)msg["opCode"]);
                Assert.Equal("http://127.0.0.1/question/1", (string)msg["list"][0]["showUrl"]);
            }
        }

        [Fact]
        public void SlideToolLinkOpensTheTeacherDocumentViewerOnTheToolUrl()
        {
            var p = new ParameterModel { m_pro = Form1.ToolID, url = "http://127.0.0.1:" + session.Port + "/other.html" };
            p.tool_Model.url = "http://127.0.0.1:" + session.Port + "/tool/7.html";
            var browser = session.Open(Form1.ToolID, "GYCJSEvent", p);
            Assert.Equal("教师文档浏览器", browser.FindForm().Text);
            Assert.Equal(p.tool_Model.url, browser.Address);
        }

        /// <summary>Runs CefDSWeb.exe (copied beside this assembly) under mono; its log lines go to output.</summary>
        Process Start(string arg, StringBuilder output)
        {
            string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Form1).Assembly.CodeBase).LocalPath), "CefDSWeb.exe");
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + arg + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            psi.EnvironmentVariables["TEMP"] = session.Dir;
            var p = Process.Start(psi);
            p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            return p;
        }

        /// <summary>The add-in starts the program, asks for a form, and its logout (UPData_information) ends the program.</summary>
        [Fact]
        public void StartsWithTheSessionOpensTheFormTheAddInAsksForAndEndsOnLogout()
        {
            using (var udp = AddIn())
            using (var p = Start(Encode(StaticFunctionHelper.ObjectToJson(session.Info())), new StringBuilder()))
            {
                try
                {
                    string custom = Encode(StaticFunctionHelper.ObjectToJson(new ParameterModel { m_pro = Form1.SK_INFOID, url = "http://127.0.0.1:" + session.Port + "/test.html" }));
                    byte[] cmd = Encoding.UTF8.GetBytes(Form1.SK_INFOID + "$" + Guid.NewGuid() + "$" + custom);
                    string handle = null;
                    using (var add = new UdpClient())
                        for (int i = 0; i < 60 && handle == null; i++)
                        {
                            // Sent again until the program, still starting, listens on 38322.
                            add.Send(cmd, cmd.Length, new IPEndPoint(IPAddress.Loopback, 38322));
                            try { handle = Receive(udp, "-4", 1); } catch (TimeoutException) { }
                        }
                    Assert.True(long.Parse(handle) != 0);
                    Assert.False(p.HasExited);
                    byte[] logout = Encoding.UTF8.GetBytes(Form1.UPData_information + "$" + Guid.NewGuid() + "$");
                    using (var add = new UdpClient())
                        add.Send(logout, logout.Length, new IPEndPoint(IPAddress.Loopback, 38322));
                    Assert.True(p.WaitForExit(20000));
                }
                finally
                {
                    if (!p.HasExited) p.Kill();
                    p.WaitForExit(10000);
                }
            }
        }

        [Fact]
        public void MalformedArgumentEndsTheProgramWithoutAWindow()
        {
            var output = new StringBuilder();
            using (var p = Start("not-an-encoded-session", output))
            {
                bool exited = p.WaitForExit(30000);
                if (!exited) p.Kill();
                Assert.True(exited);
                p.WaitForExit();
                Assert.Contains("Main异常", output.ToString());
                Assert.DoesNotContain("Form1", output.ToString());
            }
        }
    }

    /// <summary>
    /// The tool browser's forms in-process, their pages' bridges driven as the page would, with the
    /// add-in started on a deck in the stand-in PowerPoint: what a page chooses reaches a slide.
    /// </summary>
    public class InsertTests : IClassFixture<Session>, IClassFixture<LessonPreparationToolAddIn.Tests.AddInHostFixture>
    {
        readonly Session session;
        readonly LessonPreparationToolAddIn.Tests.AddInHostFixture host;

        public InsertTests(Session session, LessonPreparationToolAddIn.Tests.AddInHostFixture host)
        {
            this.session = session;
            this.host = host;
        }

        static string Base64(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); }

        static PPT.Hyperlink Link(PPT.Shape shape) { return shape.ActionSettings[PPT.PpMouseActivation.ppMouseClick].Hyperlink; }

        /// <summary>Waits for the shape whose click link fits on any slide of the deck.</summary>
        PPT.Shape Inserted(Func<string, bool> link, int seconds = 30)
        {
            for (int i = 0; i < seconds * 10; i++)
            {
                try
                {
                    foreach (PPT.Slide slide in host.Deck.Slides)
                        foreach (PPT.Shape shape in slide.Shapes)
                            if (link(Link(shape).Address)) return shape;
                }
                catch (InvalidOperationException) { }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no such shape");
        }

        string Stored(string pattern)
        {
            return Directory.GetFiles(Path.Combine(session.Dir, "storage", "cfg", "datafile"), pattern, SearchOption.AllDirectories).Single();
        }

        byte[] Serve(string name)
        {
            byte[] data = new byte[300000];
            new Random(name.Length).NextBytes(data);
            Directory.CreateDirectory(Path.Combine(session.Dir, "storage", "resource", name.Substring(0, 2)));
            File.WriteAllBytes(Path.Combine(session.Dir, "storage", "resource", name.Substring(0, 2), name), data);
            return data;
        }

        /// <summary>The show starts on a slide whose shape links a tool: the add-in's ToolURL (the link in jszs_model) opens TeachPerViewForm on it.</summary>
        [Fact]
        public void SlideShowOnALinkedToolOpensTeachPerViewFormOnTheLink()
        {
            PPT.Shape tool = host.Deck.Slides[1].Shapes.AddTextbox(Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal, 0, 0, 96, 54);
            tool.Name = "DSRE_tool";
            Link(tool).Address = "http://127.0.0.1:" + session.Port + "/tool/9.html";
            using (var browser = new UdpClient(new IPEndPoint(IPAddress.Loopback, 38322)))
            {
                try { host.Deck.BeginSlideShow(); }
                finally { tool.Delete(); }
                try
                {
                    var p = (ParameterModel)StaticFunctionHelper.Serializerjson(ToolBrowserTests.Receive(browser, Form1.ToolURL), typeof(ParameterModel));
                    Assert.Equal(Link(tool).Address, session.Open(Form1.ToolURL, "GYCJSEvent", p).Address);
                }
                finally { host.Deck.SlideShowWindow.View.Exit(); }
            }
        }

        [Fact]
        public void SubjectToolCommandOpensSubjectToolFormWhoseEditorPutsTheToolOnTheSlide()
        {
            const string url = "http://127.0.0.1/lever.html?id=";
            var pinfo = (PLWJsEvent)session.OpenAndGetBridge(Form1.NT_INFOID, "pinfo");
            Assert.IsType<SubjectToolForm>(pinfo.plw);
            pinfo.Evredor3DShow("2D", "Lever", "http://127.0.0.1:" + session.Port + "/edit.html", "");
            var control = (SubjectToolHandler)session.OpenAndGetBridge(null, "SubjectToolControl");
            control.InsertToolFromJS("<tool>lever</tool>", Session.Png(), Base64(url));

            PPT.Shape tool = Inserted(link => link.StartsWith(url));
            // The add-in names the picture after it has linked it.
            for (int i = 0; i < 100 && !tool.Name.StartsWith("__PHCDSTK__HTML5_"); i++) Thread.Sleep(100);
            string stored = Stored("*.xml");
            Assert.Equal("<tool>lever</tool>", File.ReadAllText(stored).Trim());
            // The id data_tran.ashx registered the file under: its name without ".xml".
            Assert.Equal(url + Path.GetFileNameWithoutExtension(stored), Link(tool).Address);
            Assert.Equal("Lever", Link(tool).ScreenTip);
            Assert.StartsWith("__PHCDSTK__HTML5_", tool.Name);
            Assert.Equal(new[] { 960f, 540f }, new[] { tool.Width, tool.Height });
        }

        [Fact]
        public void MaterialLibraryDownloadIsCopiedAndLinkedOnTheSlide()
        {
            byte[] data = Serve("ab12cd.png");
            var pinfo = (PLWJsEvent)session.OpenAndGetBridge(Form1.SC_INFOID, "pinfo");
            pinfo.DownInfo("png", StaticFunctionHelper.strTobase64("ab12cd.png"), StaticFunctionHelper.strTobase64("Picture"));

            PPT.Shape material = Inserted(link => link.EndsWith("\\Picture.png"));
            Assert.Equal("Picture", Link(material).ScreenTip);
            Assert.Equal(data, File.ReadAllBytes(Link(material).Address));
        }

        /// <summary>A pick whose file name decodes to one character is passed over; the next pick still downloads.</summary>
        [Fact]
        public void MaterialPickWithAOneCharacterNameLeavesTheNextPickWorking()
        {
            byte[] data = Serve("ef56ab.png");
            var pinfo = (PLWJsEvent)session.OpenAndGetBridge(Form1.SC_INFOID, "pinfo");
            pinfo.DownInfo("png", StaticFunctionHelper.strTobase64("e"), StaticFunctionHelper.strTobase64("Short"));
            // Asked again until the library is free for the next pick.
            PPT.Shape material = null;
            for (int i = 0; i < 50 && material == null; i++)
            {
                pinfo.DownInfo("png", StaticFunctionHelper.strTobase64("ef56ab.png"), StaticFunctionHelper.strTobase64("Later"));
                try { material = Inserted(link => link.EndsWith("\\Later.png"), 2); } catch (TimeoutException) { }
            }
            Assert.NotNull(material);
            Assert.Equal(data, File.ReadAllBytes(Link(material).Address));
        }

        [Fact]
        public void SubjectToolPicksReachTheSlideAsLinkAndAsDownload()
        {
            byte[] data = Serve("cd34ef.swf");
            var pinfo = (PLWJsEvent)session.OpenAndGetBridge(Form1.NT_INFOID, "pinfo");
            pinfo.DownInfo("imgset", StaticFunctionHelper.strTobase64("http://127.0.0.1/imgset/9"), StaticFunctionHelper.strTobase64("Set"));
            Inserted(link => link == "http://127.0.0.1/imgset/9");
            pinfo.DownInfo("swf", StaticFunctionHelper.strTobase64("cd34ef.swf"), StaticFunctionHelper.strTobase64("Lever"));
            PPT.Shape file = Inserted(link => link.EndsWith("cd34ef.swf"));

            Assert.Equal("Lever", Link(file).ScreenTip);
            Assert.Equal(data, File.ReadAllBytes(Link(file).Address));
            // The earlier pick stays beside the later one.
            Assert.Equal("Set", Link(Inserted(link => link == "http://127.0.0.1/imgset/9")).ScreenTip);
        }
    }
}
