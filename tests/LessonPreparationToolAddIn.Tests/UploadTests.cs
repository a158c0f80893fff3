using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using LessonPreparationToolAddIn.Enumeration;
using LessonPreparationToolAddIn.Model.UdpModel;
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.View;
using LessonPreparationToolAddIn.View.WpfView;
using LessonPreparationToolAddIn.View.WpfView.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LessonPreparationToolAddIn.Tests
{
    /// <summary>
    /// The add-in's two courseware jobs after README's hand-over, against stubs/PlatformServer:
    /// UploadControl stores a new deck with isCloud off (config.xml without it, as README's) and
    /// registers it in the teacher's course package, PPTUploadAndUpdataContro in cloud mode
    /// (isCloud="true") a deck opened from the platform in its scheme and suite. The controls are
    /// WPF: each is made without its constructor, its elements are the look-alikes, and its OK
    /// (SureButtonClick) saves a copy of the host's open deck under %temp% and uploads it; the
    /// message box the job ends with is answered as OK. With isCloud set, the upload puts the deck
    /// in the stand-in's cloud storage under the key signed.
    /// </summary>
    [Collection("AddIn")]
    public class UploadTests : IDisposable
    {
        private readonly AddInHostFixture host;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "addin007-" + Guid.NewGuid().ToString("N"));
        private readonly PlatformServer.Server server;
        private readonly string oldServer = SystemConfigInfo.s_server, oldProtocol = SystemConfigInfo.s_prococol;
        private readonly string oldTemp = Environment.GetEnvironmentVariable("temp"), oldTmp = Environment.GetEnvironmentVariable("TMP");
        private readonly bool oldCloud = SystemConfigInfo.s_isCloud, oldLogin = SystemConfigInfo.m_bLoginSuccess;

        public UploadTests(AddInHostFixture host)
        {
            this.host = host;
            server = new PlatformServer.Server(StandInToken.FreePort(), Path.Combine(dir, "storage"));
            SystemConfigInfo.s_server = server.BaseUrl.TrimEnd('/');
            SystemConfigInfo.s_prococol = "http://";
            SystemConfigInfo.s_isCloud = false;
            Environment.SetEnvironmentVariable("temp", dir);
            Environment.SetEnvironmentVariable("TMP", dir);
            try
            {
                server.Start();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            SystemConfigInfo.s_server = oldServer;
            SystemConfigInfo.s_prococol = oldProtocol;
            SystemConfigInfo.s_isCloud = oldCloud;
            SystemConfigInfo.m_bLoginSuccess = oldLogin;
            Environment.SetEnvironmentVariable("temp", oldTemp);
            Environment.SetEnvironmentVariable("TMP", oldTmp);
            Directory.Delete(dir, true);
            server.Stop();
        }

        /// <summary>README's hand-over of teacher1 with this token and the storage section (in cloud mode
        /// the storage host is the bucket "127" + "." + ossUrl).</summary>
        private void HandOver(string token, string ossUrl = "")
        {
            SystemConfigInfo.m_bLoginSuccess = false;
            AddInHostFixture.HandOverLogin(token, dir, new JProperty("OSSResource", JObject.Parse("{status:'ok',ossResource:{resource_path:'res',"
                + "bucket_name:'127',oss_down_url:'',oss_url:'" + ossUrl + "',accesskey_id:'stub-access-key'}}")));
            Assert.True(AddInHostFixture.Wait(() => SystemConfigInfo.m_bLoginSuccess));
        }

        private static void Set(object control, string field, object value)
        {
            control.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(control, value);
        }

        /// <summary>The control without its constructor, with the elements the jobs read: the name box
        /// (holding the name), the OK button and the progress bar (0 to 100), and its host form.</summary>
        private static T Control<T>(string name, Form form)
        {
            object control = FormatterServices.GetUninitializedObject(typeof(T));
            Func<string, object> lookAlike = type => Activator.CreateInstance(Type.GetType("System.Windows.Controls." + type + ", PresentationFramework", true));
            object box = lookAlike("TextBox"), bar = lookAlike("ProgressBar");
            box.GetType().GetProperty("Text").SetValue(box, name);
            bar.GetType().GetProperty("Maximum").SetValue(bar, 100.0);
            Set(control, "tb1", box);
            Set(control, "progressBarUpload", bar);
            Set(control, "sure_btn", lookAlike("Button"));
            typeof(T).GetProperty("ParentForm").SetValue(control, form);
            return (T)control;
        }

        /// <summary>Presses the control's OK and answers the message box the job ends with; returns the box's text.</summary>
        private static string Confirm(object control)
        {
            control.GetType().GetMethod("SureButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { null, null });
            Form box = null;
            Assert.True(AddInHostFixture.Wait(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) != null, 20000));
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            box.Invoke(new Action(box.Close));
            return text;
        }

        /// <summary>The one file the stand-in stored and the teacher's open deck are both the deck the job began with.</summary>
        private void AssertStoredAndKept(byte[] deck)
        {
            Assert.Equal(deck, File.ReadAllBytes(Directory.GetFiles(Path.Combine(dir, "storage"), "*", SearchOption.AllDirectories).Single()));
            Assert.Equal(deck, File.ReadAllBytes(host.Deck.FullName));
        }

        /// <summary>UploadControl: the textbook tree gives the chapter of the teacher's progress; a token the
        /// platform never issued is then refused at the term lookup, which the add-in reports; with the
        /// teacher's token the package is created for the chapter, the deck is stored byte-equal (the open
        /// deck kept), and the new resource is registered and mapped into that package.</summary>
        [Fact]
        public void NewDeckIsStoredAndRegisteredInThePackageOfTheTeachersChapter()
        {
            HandOver(StandInToken.Login(server.Port));
            UploadControl control = Control<UploadControl>("Lesson One", new Upload_form());
            string err = "";
            control.lstSchemeProcess = UploadControl.GetTeachProgressFunction(UserInfo.s_person_id, UserInfo.s_identity_id, ref err);
            control._currentSubject = new Subject { SubjectId = control.lstSchemeProcess.Subject_id, SubjectName = control.lstSchemeProcess.Subject_name };
            control._currentScheme = control.GetSchemesFromBK(control._currentSubject)[0];
            string volume = control.GetStructuresBK(control._currentScheme).Single(v => v.Structure_id == control.lstSchemeProcess.Volume_id).Structure_id;
            string at = UploadControl.GetTeachingProgressFunction(control._currentSubject.SubjectId, UserInfo.s_person_id, control._currentScheme.SchemeId,
                control.lstSchemeProcess.Stage_id, volume, ref err).Structure_id;
            control._lstcb = new TreeModel();
            typeof(TreeModel).GetProperty("TagObject").SetValue(control._lstcb, control.GetStructuresSection(control._currentScheme, volume).Single(c => c.Structure_id == at));
            Set(control, "_cur_select_volume_id", volume);
            bool notified = false;
            control.NotifyUploadSucEvent += () => notified = true;
            byte[] deck = File.ReadAllBytes(host.Deck.FullName);

            HandOver("never-issued");
            Assert.Equal("学期信息为空！无法进行保存操作！请检查后再试!", Confirm(control));
            Assert.False(Directory.Exists(Path.Combine(dir, "storage", "cfg")));
            HandOver(StandInToken.Login(server.Port));
            Assert.Equal("上传成功！", Confirm(control));
            Assert.True(notified);
            AssertStoredAndKept(deck);
        }

        /// <summary>PPTUploadAndUpdataContro on a deck the platform opened (its model names scheme, chapter,
        /// package and suite), in cloud mode: the deck is stored byte-equal under the key signed (the open deck
        /// kept), registered as the teacher's resource, and that resource is saved into the scheme and added to
        /// the suite.</summary>
        [Fact]
        public void DeckFromThePlatformIsStoredAndRegisteredInItsSchemeAndSuite()
        {
            SystemConfigInfo.s_isCloud = true;
            HandOver(StandInToken.Login(server.Port), "0.0.1:" + server.Port);
            PPTUploadAndUpdataContro control = Control<PPTUploadAndUpdataContro>("Lesson Two", new UploadAndUpdataForm());
            control.CurrentJsUploadModel = new TeachModel
            {
                Subject_id = "9", SchemeId = "s1", VolumeID = "v1", Structureid = "c1", Gradeid = "3", Termid = DateTime.Now.Year + "-1", Coursepackageid = "p1",
                Resourcetypeid = "2", Suiteid = "suite1", Resourcename = "Lesson Two", BFromOpenOrEdit = true, Open_or_creat = PPTOpenOREdit.Open,
            };
            bool notified = false;
            control.NotifyUploadSucEvent += () => notified = true;
            byte[] deck = File.ReadAllBytes(host.Deck.FullName);

            Assert.Equal("资源上传成功！", Confirm(control));
            Assert.True(notified);
            AssertStoredAndKept(deck);
        }

        /// <summary>UploadControl's cloud upload after the hand-over: its signature is asked with the add-in's
        /// own cookie, and the file is put under the key that is signed.</summary>
        [Fact]
        public void UploadedCoursewareIsSignedWithTheHandedOverLoginAndStoredByteEqual()
        {
            SystemConfigInfo.s_isCloud = true;
            HandOver(StandInToken.Login(server.Port), "0.0.1:" + server.Port);
            string file = Path.Combine(dir, "lesson.pptx"), id = Guid.NewGuid().ToString("N");
            byte[] bytes = Enumerable.Range(0, 70000).Select(i => (byte)(i * 13)).ToArray();
            File.WriteAllBytes(file, bytes);
            typeof(UploadControl).GetMethod("DoUpload", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(FormatterServices.GetUninitializedObject(typeof(UploadControl)), new object[] { file, id, "pptx", "" });
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(dir, "storage", "127", "res", id.Substring(0, 2), id + ".pptx")));
        }
    }
}
