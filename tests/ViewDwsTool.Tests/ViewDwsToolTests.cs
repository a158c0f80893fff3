using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Xml;
using AxShockwaveFlashObjects;
using Xunit;

namespace ViewDwsTool.Tests
{
    public class ViewDwsToolTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "viewdws-" + Guid.NewGuid().ToString("N"));

        public ViewDwsToolTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // SWF body after the 8-byte header: RECT (Nbits = 16: 0..w*20, 0..h*20 twips), frame rate, frame count.
        private static byte[] Body(int w, int h)
        {
            long[] values = { 0, w * 20, 0, h * 20 };
            var bits = new StringBuilder(Convert.ToString(16, 2).PadLeft(5, '0'));
            foreach (long v in values)
                bits.Append(Convert.ToString(v, 2).PadLeft(16, '0'));
            while (bits.Length % 8 != 0)
                bits.Append('0');
            var body = new MemoryStream();
            for (int i = 0; i < bits.Length; i += 8)
                body.WriteByte(Convert.ToByte(bits.ToString(i, 8), 2));
            body.Write(new byte[] { 0, 24, 1, 0 }, 0, 4);
            return body.ToArray();
        }

        private string WriteSwf(string name, byte[] body)
        {
            var file = new MemoryStream();
            file.Write(Encoding.ASCII.GetBytes("FWS"), 0, 3);
            file.WriteByte(10);
            file.Write(BitConverter.GetBytes(8 + body.Length), 0, 4);
            file.Write(body, 0, body.Length);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }

        [Fact]
        public void GetRealRes_UnpacksViewDFileIntoTempCopy()
        {
            byte[] first = Encoding.ASCII.GetBytes("AAAA"), second = Encoding.ASCII.GetBytes("BBBB");
            byte[] rest = Encoding.ASCII.GetBytes("rest of movie"), trailer = Encoding.ASCII.GetBytes("trailer!");
            var packed = new MemoryStream();
            packed.Write(Encoding.ASCII.GetBytes("ViewD"), 0, 5);
            packed.Write(BitConverter.GetBytes(first.Length), 0, 4);
            packed.Write(BitConverter.GetBytes(trailer.Length), 0, 4);
            foreach (byte[] part in new[] { first, second, rest, trailer })
                packed.Write(part, 0, part.Length);
            File.WriteAllBytes(Path.Combine(dir, "lesson.dws"), packed.ToArray());
            string temp = Environment.GetEnvironmentVariable("TEMP"), cwd = Environment.CurrentDirectory;
            Environment.SetEnvironmentVariable("TEMP", Path.Combine(dir, "temp"));
            Environment.CurrentDirectory = dir; // a bare name: the code splits the path on '\\'
            try
            {
                string realPath = "";
                Assert.True(ShockWaveUserControl.getRealRes("lesson.dws", ref realPath));
                Assert.EndsWith("lesson.dws", realPath);
                Assert.Equal("BBBBAAAArest of movie", File.ReadAllText(realPath));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                Environment.SetEnvironmentVariable("TEMP", temp);
            }
        }

        // Answers as the Flash player does: the returned value as one element.
        private class AnsweringFlash : AxShockwaveFlash
        {
            public override string CallFunction(string request)
            {
                if (request.Contains("\"getDuration\""))
                    return "<number>95</number>";
                if (request.Contains("\"getCaptureImg\""))
                    return "<string>iVBORw0KGgo=</string>";
                return request.Contains("\"getClassName\"") ? "<string>Lessons &amp; notes</string>" : "<number>7</number>";
            }
        }

        [Fact]
        public void FlashCalls_ReturnTextAndNumberReplies()
        {
            using (var control = new ShockWaveUserControl { OwnerWindow = new System.Windows.Window() })
            {
                control.axShockwaveFlash1 = new AnsweringFlash();

                Assert.Equal("iVBORw0KGgo=", control.GetImageData());
                var doc = new XmlDocument();
                doc.LoadXml(control.GetXmlData("c"));
                XmlNode head = doc.SelectSingleNode("adoby_discussion_manifest/head");
                Assert.Equal("7", head.SelectSingleNode("id").InnerText);
                Assert.Equal("Lessons & notes", head.SelectSingleNode("name").InnerText);
                Assert.Equal("95", head.SelectSingleNode("duration").InnerText);
                Assert.Equal("iVBORw0KGgo=", head.SelectSingleNode("cover").InnerText);
            }
        }

        [Fact]
        public void Main_BadLaunchFile_ReturnsWithoutWindow()
        {
            string plain = Path.Combine(dir, "plain.dsp"), oneField = Path.Combine(dir, "one.dsp");
            File.WriteAllText(plain, "movie.swf");
            using (var gz = new GZipStream(File.Create(oneField), CompressionMode.Compress))
                gz.Write(Encoding.UTF8.GetBytes("movie.swf"), 0, 9);
            // Mono has no PresentationFramework or WindowsFormsIntegration: App and ShockWaveWindow
            // load with the look-alikes in WpfLookAlikes.cs.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("PresentationFramework,")
                || e.Name.StartsWith("WindowsFormsIntegration,") ? typeof(ViewDwsToolTests).Assembly : null;
            MethodInfo main = typeof(SourceType).Assembly.GetType("ViewDwsTool.App").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            foreach (string launch in new[] { Path.Combine(dir, "missing.dsp"), plain, oneField })
                main.Invoke(null, new object[] { new[] { launch } });
        }

        [Fact]
        public void SetMovie_SizesWindowFromSwfHeader()
        {
            string swf = WriteSwf("stage.swf", Body(800, 600));
            var window = new System.Windows.Window();
            using (var control = new ShockWaveUserControl { OwnerWindow = window })
            {
                control.SetMovie(SourceType.SWF, swf, "");

                Assert.Equal(swf, control.axShockwaveFlash1.Movie);
                Assert.Equal(800, window.Width);
                Assert.Equal(600 + (int)(26 / ShockWaveUserControl.s_scale), window.Height);
            }
        }
    }
}
