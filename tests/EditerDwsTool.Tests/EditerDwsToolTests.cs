using System;
using System.IO;
using System.Text;
using System.Xml;
using AxShockwaveFlashObjects;
using Xunit;

namespace EditerDwsTool.Tests
{
    public class EditerDwsToolTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "editdws-" + Guid.NewGuid().ToString("N"));

        public EditerDwsToolTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // Answers as the Flash player does: the returned value as one element.
        private class AnsweringFlash : AxShockwaveFlash
        {
            public override string CallFunction(string request)
            {
                if (request.Contains("\"getCoursewareInfo\""))
                    return "<string>&lt;Images&gt;&lt;ID&gt;50740920&lt;/ID&gt;&lt;/Images&gt;</string>";
                return request.Contains("\"getUdwsImage\"") ? "<string>iVBORw0KGgo=</string>" : "<string></string>";
            }
        }

        [Fact]
        public void GetXmlData_CarriesCoursewareInfoAndImage()
        {
            using (var control = new ShockWaveUserControl { OwnerWindow = new System.Windows.Window() })
            {
                control.axShockwaveFlash1 = new AnsweringFlash();

                Assert.Equal("iVBORw0KGgo=", control.GetImageData());
                var doc = new XmlDocument();
                doc.LoadXml(control.GetXmlData("all"));
                Assert.Equal("all", doc.SelectSingleNode("/xml/type").InnerText);
                Assert.Equal("<Images><ID>50740920</ID></Images>", doc.SelectSingleNode("/xml/widget/adddata").InnerText);
                Assert.Equal("iVBORw0KGgo=", doc.SelectSingleNode("/xml/widget/image").InnerText);
            }
        }

        [Fact]
        public void SetMovie_PlaysUnpackedSwdCopyWithSerialAsFlashVars()
        {
            var packed = new MemoryStream();
            packed.Write(Encoding.ASCII.GetBytes("swd:\0"), 0, 5);
            packed.Write(BitConverter.GetBytes(3), 0, 4);
            packed.Write(BitConverter.GetBytes(6), 0, 4);
            byte[] content = Encoding.ASCII.GetBytes("123456courseware" + "-tail-");
            packed.Write(content, 0, content.Length);
            File.WriteAllBytes(Path.Combine(dir, "lesson.dws"), packed.ToArray());
            string temp = Environment.GetEnvironmentVariable("TEMP"), cwd = Environment.CurrentDirectory;
            Environment.SetEnvironmentVariable("TEMP", Path.Combine(dir, "temp"));
            Environment.CurrentDirectory = dir; // a bare name: the code splits the path on '\\'
            try
            {
                using (var control = new ShockWaveUserControl { OwnerWindow = new System.Windows.Window() })
                {
                    control.SetMovie(SourceType.DWS, "lesson.dws", "serial=42");

                    string movie = control.axShockwaveFlash1.Movie;
                    Assert.NotEqual("lesson.dws", movie);
                    Assert.Equal("456123courseware", File.ReadAllText(movie));
                    Assert.Equal("serial=42", control.axShockwaveFlash1.FlashVars);
                }
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                Environment.SetEnvironmentVariable("TEMP", temp);
            }
        }
    }
}
