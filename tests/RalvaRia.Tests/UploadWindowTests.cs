using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using RalvaRia.ObvoTor;
using RalvaRia.PelleMex.DSPLWindow;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The uploads of the lesson-preparation windows after a login to stubs/PlatformServer: each
    /// window's own DoUpload signs its key through the platform (/middle_school) and puts the file to
    /// the object storage under that key. The windows are WPF: they are made without their
    /// constructors, and their progress runs on the look-alikes' Dispatcher at once.
    /// </summary>
    public class UploadWindowTests : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        readonly string dir = Path.Combine(Path.GetTempPath(), "ralvaria-upload-" + Guid.NewGuid().ToString("N"));
        readonly StandInServer standIn = new StandInServer();

        /// <summary>The token login and the session and storage settings LoginWin takes from it.</summary>
        public UploadWindowTests()
        {
            try
            {
                Directory.CreateDirectory(dir);
                standIn.LogIn();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            standIn.Dispose();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>A file of an odd size (not whole MiB) with its bytes.</summary>
        byte[] Write(string name, out string path)
        {
            path = Path.Combine(dir, name);
            var bytes = new byte[150 * 1024 + 31];
            new Random(name.Length).NextBytes(bytes);
            File.WriteAllBytes(path, bytes);
            return bytes;
        }

        static bool Upload(object window, string method, string file, string id, string ext, out string error)
        {
            object[] args = { file, id, ext, "" };
            try
            {
                bool ok = (bool)window.GetType().GetMethod(method, Any).Invoke(window, args);
                error = (string)args[3];
                return ok;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Where the storage keeps the key the windows sign: the resource path, the id's first two characters, the file.</summary>
        string Stored(string id, string ext)
        {
            return Path.Combine(standIn.Storage, SystemConfigInfo.s_bucket_name, SystemConfigInfo.s_resource_path, id.Substring(0, 2), id + "." + ext);
        }

        /// <summary>After the login's token is replaced by one the platform never issued, the signature
        /// is refused: DoUpload reports an error and nothing is stored.</summary>
        void RefusedSignatureIsAnError(object window, string method, string file, string ext)
        {
            UserInfo.s_cookie_message = UserInfo.s_cookie_message.Replace(UserInfo.s_token, "never-issued");
            string id = Guid.NewGuid().ToString().ToUpper(), error;
            Assert.False(Upload(window, method, file, id, ext, out error));
            Assert.NotEqual("", error);
            Assert.False(File.Exists(Stored(id, ext)));
        }

        // The tool editor's insert (图片工具/数学工具): the tool file is stored, then at 100% its
        // ChangeProgressBar has InsertRes register the key the upload reports (UploadFileEndSave).
        [Fact]
        public void ToolEditorDoUploadStoresTheToolUnderTheSignedKeyAndRegistersIt()
        {
            string file;
            byte[] bytes = Write("tool.placeholder", out file);
            string id = Guid.NewGuid().ToString().ToUpper(), error;
            object window = FormatterServices.GetUninitializedObject(typeof(SubjectToolEditWindow));

            Assert.True(Upload(window, "DoUpload", file, id, "1", out error), error);

            Assert.Equal(bytes, File.ReadAllBytes(Stored(id, "1")));
            var saved = typeof(PlatformServer.Server).Assembly.GetType("PlatformServer.Routes008Save").GetField("Resources", BindingFlags.Static | BindingFlags.NonPublic);
            Assert.True(((System.Collections.IDictionary)saved.GetValue(null)).Contains(id + ".1"));
            RefusedSignatureIsAnError(window, "DoUpload", file, "1");
        }

        // The resource page's re-upload of a downloaded resource ("上传rmvb" → DoUpload, "上传dws" →
        // DoUploadDWS, whose progress shows in the upload window).
        [Fact]
        public void ResourcePageDoUploadAndDoUploadDwsStoreTheResourceUnderTheSignedKey()
        {
            string video, dws;
            byte[] videoBytes = Write("lesson.mp4", out video), dwsBytes = Write("tool.dws", out dws);
            object window = FormatterServices.GetUninitializedObject(typeof(PelleMexWindow));
            object progress = FormatterServices.GetUninitializedObject(typeof(PelleMexWindow.UploadProgressWindow));
            FieldInfo text = progress.GetType().GetField("m_text", Any);
            text.SetValue(progress, Activator.CreateInstance(text.FieldType));
            window.GetType().GetField("ubtn_courseware_ppt", Any).SetValue(window, progress);
            string videoId = Guid.NewGuid().ToString(), dwsId = Guid.NewGuid().ToString(), error;

            Assert.True(Upload(window, "DoUpload", video, videoId, "mp4", out error), error);
            Assert.True(Upload(window, "DoUploadDWS", dws, dwsId, "dws", out error), error);

            Assert.Equal(videoBytes, File.ReadAllBytes(Stored(videoId, "mp4")));
            Assert.Equal(dwsBytes, File.ReadAllBytes(Stored(dwsId, "dws")));
            object shown = text.GetValue(progress);
            Assert.StartsWith("已上传:100%", (string)shown.GetType().GetProperty("Text").GetValue(shown));
            RefusedSignatureIsAnError(window, "DoUpload", video, "mp4");
        }

        // The cloud upload of the personal files folder while one of its files is open in another
        // program (opened for reading, others may read it too): the folder's other files are
        // uploaded all the same.
        [Fact]
        public void AFileOpenInAnotherProgramDoesNotStopTheFolderUpload()
        {
            string open, other;
            Write("open.txt", out open);
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            byte[] bytes = Write(Path.Combine("sub", "other.txt"), out other);
            object window = FormatterServices.GetUninitializedObject(typeof(RalvaRia.SyreMex.Windows.PersonalFilesWindow));
            window.GetType().GetField("m_filepath", Any).SetValue(window, dir);
            using (new FileStream(open, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                window.GetType().GetMethod("OnMouseClickFileBtn", Any).Invoke(window, new object[] { null, null });
            }
            string appfile = Path.Combine(standIn.Storage, "appfile");
            Func<bool> stored = () => Directory.Exists(appfile) && Directory.GetFiles(appfile, "*.txt").Any(f => File.ReadAllBytes(f).SequenceEqual(bytes));
            for (int waited = 0; waited < 30000 && !stored(); waited += 100)
                System.Threading.Thread.Sleep(100);

            Assert.True(stored(), "the folder's other file was not uploaded");
        }
    }
}
