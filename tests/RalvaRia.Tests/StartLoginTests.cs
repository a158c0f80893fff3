using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using RalvaRia.Enumeration;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;
using Xunit;

// The tests of this assembly share 008's static session state (SystemConfigInfo.s_server,
// UserInfo.s_token, …), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalvaRia.Tests
{
    /// <summary>
    /// The start and the login of the teacher client as a new user runs them from the README: the
    /// registry key and the README's LocalConfig.xml read by WelcomeWindow, LoginWin's login against
    /// stubs/PlatformServer, and what the session it leaves is used for (an upload, the class list).
    /// The windows run on the WPF look-alikes (tests/MonoLayout): their controls keep their text and
    /// their Dispatcher runs a delegate at once.
    /// </summary>
    public class StartLoginTests : IDisposable
    {
        static readonly Assembly App = typeof(SysInfoData).Assembly;
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        readonly int port = StandInToken.FreePort();
        readonly string dir = Path.Combine(Path.GetTempPath(), "ralvaria-start-" + Guid.NewGuid().ToString("N"));
        readonly PlatformServer.Server server;
        readonly object oldManageWindows = ManageWindowsField.GetValue(null);
        readonly ObviBex.DsUseParam oldUseParam = ObviBex.DsUseParam.m_staticuseparam;

        static FieldInfo ManageWindowsField
        {
            get { return App.GetType("RalvaRia.SyreMex.Tool.CommonTools.ManageWindows", true).GetField("m_staticmanagewindows"); }
        }

        /// <summary>Mono keeps HKLM under MONO_REGISTRY_PATH, read once per process: a folder of the tests' own.</summary>
        [ModuleInitializer]
        internal static void OwnRegistry()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "ralvaria-tests-registry-" + Guid.NewGuid().ToString("N")));
        }

        public StartLoginTests()
        {
            server = new PlatformServer.Server(port, Path.Combine(dir, "storage"));
            server.Start();
            // Mono sends a POST without a body with no Content-Length (Windows sends 0), which
            // HttpListener refuses (411): LoginWin.GetUserInfo's request starts at length 0 as on Windows.
            WebRequest.RegisterPrefix(server.BaseUrl + "service/appinfo", new EmptyBodyLength());
        }

        public void Dispose()
        {
            ManageWindowsField.SetValue(null, oldManageWindows);
            ObviBex.DsUseParam.m_staticuseparam = oldUseParam;
            SystemConfigInfo.s_server = "";
            UserInfo.s_token = "";
            UserInfo.s_cookie_message = "";
            server.Stop();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        class EmptyBodyLength : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                var request = (HttpWebRequest)WebRequest.CreateDefault(uri);
                request.ContentLength = 0;
                return request;
            }
        }

        static object New(string type)
        {
            Type t = Type.GetType(type, false) ?? App.GetType(type, true);
            return FormatterServices.GetUninitializedObject(t);
        }

        static void Set(object o, string field, object value)
        {
            o.GetType().GetField(field, Any).SetValue(o, value);
        }

        static object Call(object o, string method, params object[] args)
        {
            try
            {
                return o.GetType().GetMethod(method, Any).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>The LocalConfig.xml the README gives a new user, with its port made this server's.</summary>
        string ReadmeLocalConfig()
        {
            string readme = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(StartLoginTests).Assembly.Location), "..", "..", "..", "..", "README.md"));
            Match m = Regex.Match(readme, @"<\?xml[^\n]*\n(\s*<config[\s\S]*?/>)");
            Assert.True(m.Success, "README holds no LocalConfig.xml");
            return m.Value.Replace("8090", port.ToString());
        }

        /// <summary>
        /// The start with no argument, as App.Main leaves the product for it (DSTEACHING): the registry
        /// key the README names, then WelcomeWindow.GetRegedit and GetLocalConfig on the README's
        /// LocalConfig.xml in the data folder.
        /// </summary>
        void Start(string attributes = "")
        {
            string data = Path.Combine(dir, "data") + "/";
            Directory.CreateDirectory(data + "EvreDorClassPlatForm");
            File.WriteAllText(data + "EvreDorClassPlatForm/LocalConfig.xml", ReadmeLocalConfig().Replace("/>", attributes + " />"));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Evredor\DSTEACHING"))
            {
                key.SetValue("ShortPath", data);
                key.SetValue("LogLevel", "1");
                key.SetValue("ProgramAddress", data);
                key.SetValue("PPTAddress", data);
                key.SetValue("SubjectToolPath", "");
            }
            SystemConfigInfo.s_server = "";
            SystemConfigInfo.s_ConfigXmlPath = "";
            StaticVariableEnum.app_product_enum = ProductName.DSTEACHING;
            object welcome = New("RalvaRia.WelcomeWindow");
            Call(welcome, "GetRegedit");
            Call(welcome, "GetLocalConfig");
        }

        [Fact]
        public void AStartWithNoArgumentReadsTheServerFromTheReadmesLocalConfig()
        {
            Start();
            Assert.Equal("http://127.0.0.1:" + port + "/", SystemConfigInfo.s_server);
        }

        /// <summary>
        /// LoginWin as the login dialog stands when the teacher clicks the login button: the account
        /// and password typed into its boxes, then OnLoginEvent, which runs DoLoginSZ on its own
        /// thread (access_token, doLoginWithToken, appinfo, FinishLogin). Returns the window once the
        /// login and its follow-up thread are done.
        /// </summary>
        object Login(string account, string password, bool wait = true)
        {
            Start();
            object login = LoginWindow();
            object user = login.GetType().GetField("m_UserLabel", Any).GetValue(login);
            object pwd = login.GetType().GetField("m_PwdLabel", Any).GetValue(login);
            user.GetType().GetProperty("Text").SetValue(user, account);
            pwd.GetType().GetProperty("Password").SetValue(pwd, password);
            Call(login, "OnLoginEvent", null, null);
            if (wait) WaitForLogin(login);
            return login;
        }

        /// <summary>The login dialog with its controls, once WelcomeWindow.InitServer has run.</summary>
        object LoginWindow()
        {
            // The window registry and the hub parameters, as WelcomeWindow.InitServer makes them
            // before the login; the login's follow-up thread starts the registry's countdown timer.
            object windows = New("RalvaRia.SyreMex.Tool.CommonTools.ManageWindows");
            Set(windows, "m_countTimer", new System.Timers.Timer(1000));
            ManageWindowsField.SetValue(null, windows);
            ObviBex.DsUseParam.m_staticuseparam = new ObviBex.DsUseParam(dir);

            object login = New("RalvaRia.Login.LoginWin");
            object user = New("RalvaRia.Login.CustomUserControl.UserNameUserControl");
            Set(user, "m_contentBox", New("System.Windows.Controls.TextBox, PresentationFramework"));
            object pwd = New("LessonPreparationToolAddIn.View.Login.CustomUserControl.PasswordUserControl");
            Set(pwd, "m_contentBox", New("System.Windows.Controls.PasswordBox, PresentationFramework"));
            Set(login, "m_UserLabel", user);
            Set(login, "m_PwdLabel", pwd);
            Set(login, "m_loginBtnContent", New("System.Windows.Controls.TextBlock, PresentationFramework"));
            Set(login, "LoadingControl", New("RalvaRia.Login.CustomUserControl.LoginLoadingControl"));
            Set(login, "m_YzmLabel", New("LessonPreparationToolAddIn.View.Login.CustomUserControl.CaptchaUserControl"));
            Set(login, "m_rememberPwd", New("LessonPreparationToolAddIn.View.Login.CustomUserControl.CheckBoxUserControl"));
            Set(login, "m_lastPersonList", New("System.Windows.Controls.Grid, PresentationFramework"));
            Set(login, "m_setbtn", New("System.Windows.Controls.Button, PresentationFramework"));
            Set(login, "m_LastPersons", new System.Collections.ArrayList());
            Set(login, "m_bSilentLogin", true);
            return login;
        }

        /// <summary>Waits until the login has closed the dialog and its follow-up thread has started the countdown.</summary>
        static void WaitForLogin(object login)
        {
            FieldInfo success = login.GetType().GetField("m_bLoginSuccess");
            var countdown = (System.Timers.Timer)ManageWindowsField.FieldType.GetField("m_countTimer", Any).GetValue(ManageWindowsField.GetValue(null));
            for (int i = 0; i < 300 && !(countdown.Enabled && (bool)success.GetValue(login)); i++)
                Thread.Sleep(50);
            countdown.Dispose();
        }

        /// <summary>
        /// Third-party sign-in as EvreDorSchoolWindow.CalleFenLogin runs it with the README's sign-in
        /// attributes: SSOLoginForm shows the sign-in page; the teacher signs in there and the service
        /// sends the browser back with a ticket; the form takes the user the ticket check answers, and
        /// LoginWin.ThirdLogin logs that user in.
        /// </summary>
        [Fact]
        public void ThirdPartySignInLogsInTheUserTheTicketCheckAnswers()
        {
            Start(" s_bIsCalleFen=\"1\" xiningloginurl=\"{0}sso/login\" xiningcheckloginurl=\"{0}sso/rest/getUserByTicket\"");
            var form = new RalvaRia.Login.SSO.SSOLoginForm();
            var ui = new Thread(() => System.Windows.Forms.Application.Run(form));
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            var request = (HttpWebRequest)WebRequest.Create(SystemConfigInfo.m_callefenLoginUrl);
            request.Method = "POST";
            request.AllowAutoRedirect = false;
            request.ContentType = "application/x-www-form-urlencoded";
            using (var body = new StreamWriter(request.GetRequestStream()))
                body.Write("login_name=teacher1&password=pwd1");
            string back;
            using (var response = request.GetResponse())
                back = new Uri(new Uri(SystemConfigInfo.m_callefenLoginUrl), response.Headers["Location"]).ToString();
            var page = (RalvaRia.CalteLor.UCCEFControl)form.Controls[0];
            FieldInfo browser = typeof(RalvaRia.CalteLor.UCCEFControl).GetField("web_browser", Any);
            for (int i = 0; i < 100 && !((browser.GetValue(page) as CefSharp.WinForms.ChromiumWebBrowser)?.IsBrowserInitialized ?? false); i++)
                Thread.Sleep(50);
            page.LoadURL(back);
            Assert.True(ui.Join(10000));
            Assert.Equal("teacher1", form.ParamterString);

            object login = LoginWindow();
            object signIn = Activator.CreateInstance(login.GetType().GetNestedType("LoginStruct"));
            signIn.GetType().GetField("login_user").SetValue(signIn, form.ParamterString);
            signIn.GetType().GetField("login_pwd").SetValue(signIn, "");
            Call(login, "ThirdLogin", signIn);
            WaitForLogin(login);

            Assert.True((bool)login.GetType().GetField("m_bLoginSuccess").GetValue(login));
            Assert.Equal("1001", UserInfo.s_person_id);
        }

        [Fact]
        public void TheLoginWindowSignsInAndSetsTheSessionAndStorageTheUploadsRead()
        {
            SysInfoData.m_staticsysinfodata.m_xqID = "";
            object login = Login("teacher1", "pwd1");

            Assert.True((bool)login.GetType().GetField("m_bLoginSuccess").GetValue(login));
            Assert.Equal("1001", UserInfo.s_person_id);
            JObject cookie = JObject.Parse(UserInfo.s_cookie_message);
            Assert.Equal(UserInfo.s_token, (string)cookie["token"]);
            Assert.Equal("3", (string)cookie["identity_id"]);
            Assert.Equal(server.Bucket, SystemConfigInfo.s_bucket_name);
            Assert.Equal(server.AccessKeyId, SystemConfigInfo.s_accesskey_id);
            Assert.Equal("http://0.0.1:" + port, SystemConfigInfo.s_oss_url);
            Assert.Equal("/tapi/class/teacher", SysInfoData.m_staticsysinfodata.m_teaclassinterface);
            Assert.Equal(DateTime.Now.Year + "-1", SysInfoData.m_staticsysinfodata.m_xqID);
        }

        // An account that is not a teacher's is refused, and the dialog leaves its logging-in state
        // (the button's text, the loading ring), so another account can be tried.
        [Fact]
        public void ANonTeacherLoginIsRefusedAndTheDialogLeavesItsLoggingInState()
        {
            object login = Login("student1", "pwd2", false);
            object button = login.GetType().GetField("m_loginBtnContent", Any).GetValue(login);
            PropertyInfo text = button.GetType().GetProperty("Text");
            for (int i = 0; i < 200 && (string)text.GetValue(button) != "登录"; i++)
                Thread.Sleep(50);

            Assert.Equal("登录", text.GetValue(button));
            Assert.Equal("2", UserInfo.s_identity_id);
            Assert.False((bool)login.GetType().GetField("m_bLoginSuccess").GetValue(login));
        }

        /// <summary>PPTUploadWindow.DoUpload (the lesson-package upload) after the login: through
        /// DSFileUp.StartUp to the object storage named by the login's storage settings.</summary>
        bool UploadAsThePackageWindow(string file, string fileId, ref string error)
        {
            object window = New("RalvaRia.PelleMex.DSPLWindow.PPTUploadWindow");
            Set(window, "progressBarUpload", New("System.Windows.Controls.ProgressBar, PresentationFramework"));
            Set(window, "sure_btn", New("System.Windows.Controls.Button, PresentationFramework"));
            object[] args = { file, fileId, "deck.pptx", error };
            bool stored = (bool)Call(window, "DoUpload", args);
            error = (string)args[3];
            return stored;
        }

        [Fact]
        public void AfterTheLoginTheLessonPackageUploadStoresTheFileByteEqual()
        {
            Login("teacher1", "pwd1");
            string file = Path.Combine(dir, "deck.pptx");
            var bytes = new byte[300 * 1024 + 17];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(file, bytes);
            string fileId = Guid.NewGuid().ToString().ToUpper(), error = "";

            Assert.True(UploadAsThePackageWindow(file, fileId, ref error), error);

            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(dir, "storage", server.Bucket, fileId.Substring(0, 2), fileId, "deck.pptx")));
        }

        [Fact]
        public void ASessionWithATokenThePlatformNeverIssuedIsRefused()
        {
            Login("teacher1", "pwd1");
            UserInfo.s_cookie_message = UserInfo.s_cookie_message.Replace(UserInfo.s_token, "never-issued");
            string file = Path.Combine(dir, "deck.pptx");
            File.WriteAllBytes(file, new byte[1000]);
            string fileId = Guid.NewGuid().ToString().ToUpper(), error = "";

            Assert.False(UploadAsThePackageWindow(file, fileId, ref error));

            Assert.False(Directory.Exists(Path.Combine(dir, "storage", server.Bucket, fileId.Substring(0, 2))));
        }

        [Fact]
        public void TheClassPickerGetsAClassRosterFromThePlatform()
        {
            Login("teacher1", "pwd1");
            object picker = New("RalvaRia.SyreMex.Windows.SelectClassWindow");
            object item = New("RalvaRia.SyreMex.Tool.CommonTools.NewListBoxItem");
            item.GetType().GetProperty("ClassID").SetValue(item, "301");

            var students = ((System.Collections.IEnumerable)Call(picker, "GetStuList", item)).Cast<StudentInfo>().ToList();

            Assert.Equal(new[] { "Student One", "Student Two" }, students.Select(s => s.Student_Name));
        }

        // A second start forwards its argument to the running copy over UDP, to the local host name
        // as App.Main sends it. A lock-guarded command that comes while the lock is held is refused,
        // and the running copy's listener goes on reading the forwards that follow.
        [Fact]
        public void TheRunningCopyReadsForwardsAfterOneRefusedWhileLocked()
        {
            object window = New("RalvaRia.EvreDorSchoolWindow");
            FieldInfo locked = window.GetType().GetField("s_lock");
            var listener = new System.Net.Sockets.UdpClient(0);
            Set(window, "uc", listener);
            var thread = new Thread(() => Call(window, "listen")) { IsBackground = true };
            var secondStart = new System.Net.Sockets.UdpClient();
            Action<string> forward = text =>
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
                secondStart.Send(bytes, bytes.Length, Dns.GetHostName(), ((IPEndPoint)listener.Client.LocalEndPoint).Port);
            };
            try
            {
                locked.SetValue(null, false);
                thread.Start();
                forward("BT_UPLOADLOG");
                for (int i = 0; i < 100 && !(bool)locked.GetValue(null); i++) Thread.Sleep(50);
                forward("BT_CLEARCACHE");
                for (int i = 0; i < 100 && listener.Available > 0; i++) Thread.Sleep(50);
                Thread.Sleep(300);
                locked.SetValue(null, false);
                forward("BT_UPLOADLOG");
                for (int i = 0; i < 100 && !(bool)locked.GetValue(null); i++) Thread.Sleep(50);

                Assert.True((bool)locked.GetValue(null), "the forward after the refused one was not read");
            }
            finally
            {
                listener.Close();
                secondStart.Close();
                locked.SetValue(null, false);
            }
        }
        // The update package cannot be fetched because its folder cannot be made (a file stands at
        // the folder's path): the welcome window goes on to the start's countdown all the same.
        [Fact]
        public void AnUpdatePackageThatCannotBeFetchedStillLeadsIntoTheProgram()
        {
            string oldUpdatePath = SystemConfigInfo.m_sysupdatepath;
            bool oldThirdLogin = SystemConfigInfo.s_bUseThirdLogin;
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "sysupdate"), "");
            object welcome = New("RalvaRia.WelcomeWindow");
            var countdown = new System.Timers.Timer(60000);
            Set(welcome, "m_timer", countdown);
            try
            {
                SystemConfigInfo.m_sysupdatepath = Path.Combine(dir, "sysupdate", "update") + "/";
                SystemConfigInfo.s_bUseThirdLogin = false;
                Call(welcome, "DownloadUpdateModule", server.BaseUrl + "resources.zip");

                Assert.True(countdown.Enabled, "the welcome window stays on its screen");
            }
            finally
            {
                countdown.Dispose();
                SystemConfigInfo.m_sysupdatepath = oldUpdatePath;
                SystemConfigInfo.s_bUseThirdLogin = oldThirdLogin;
            }
        }

        // A resource folder of the local resource update cannot be copied into the cache (a file
        // stands at its path): the new resource version is not recorded, so the update runs again.
        [Fact]
        public void AResourceFolderThatCannotBeCopiedLeavesTheResourceVersionAsItWas()
        {
            string oldConfig = SystemConfigInfo.s_ConfigXmlPath, oldVersion = SystemConfigInfo.m_localResourceVersion;
            string temp = Path.Combine(dir, "temp") + "/", cache = Path.Combine(dir, "cache") + "/";
            Directory.CreateDirectory(Path.Combine(temp, "ab12"));
            File.WriteAllText(Path.Combine(temp, "ab12", "page.html"), "<p>1</p>");
            Directory.CreateDirectory(Path.Combine(cache, "ab"));
            File.WriteAllText(Path.Combine(cache, "ab", "ab12"), "");
            File.WriteAllText(Path.Combine(dir, "config.xml"), "<config resource_version=\"1.0.0\" />");
            object window = New("RalvaRia.Update.LocalResourceupdate.LocalResourceUpdateWindow");
            Set(window, "TEMP_PATH", temp);
            Set(window, "RESOURCE_PATH", cache);
            Set(window, "m_maxVersion", "1.0.1");
            Set(window, "m_memo", New("System.Windows.Controls.TextBox, PresentationFramework"));
            try
            {
                SystemConfigInfo.s_ConfigXmlPath = Path.Combine(dir, "config.xml");
                SystemConfigInfo.m_localResourceVersion = "1.0.0";
                Call(window, "HandleFile");

                Assert.Equal("1.0.0", SystemConfigInfo.m_localResourceVersion);
                Assert.Contains("resource_version=\"1.0.0\"", File.ReadAllText(SystemConfigInfo.s_ConfigXmlPath));
            }
            finally
            {
                SystemConfigInfo.s_ConfigXmlPath = oldConfig;
                SystemConfigInfo.m_localResourceVersion = oldVersion;
            }
        }
    }
}
