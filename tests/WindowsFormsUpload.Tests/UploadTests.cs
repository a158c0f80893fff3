using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using WindowsFormsUpload.Interface;
using WindowsFormsUpload.Interfaces;
using Xunit;

// The library keeps its settings in statics (Globals, the cookie, the stop flag): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsFormsUpload.Tests
{
    public class UploadTests : IDisposable
    {
        readonly string Cookie;
        readonly string dir = Path.Combine(Path.GetTempPath(), "wfu-" + Guid.NewGuid().ToString("N"));
        readonly PlatformServer.Server server;
        readonly string ip;
        readonly List<double> progress = new List<double>();
        readonly InitUpLoad up = new InitUpLoad(3);

        public UploadTests()
        {
            Directory.CreateDirectory(dir);
            int port = StandInToken.FreePort();
            server = new PlatformServer.Server(port, Path.Combine(dir, "storage"));
            server.Start();
            ip = "127.0.0.1:" + port;
            Cookie = "person_id=p1;identity_id=i1;token=" + StandInToken.Login(port);
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
        }

        string NewFile(int size)
        {
            string path = Path.Combine(dir, "src.bin");
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 7)).ToArray());
            return path;
        }

        void Progress(string total, double value)
        {
            lock (progress) progress.Add(value);
        }

        // Bucket "127" on the storage host "0.0.1:PORT" is http://127.0.0.1:PORT/{key}.
        string Upload(string src, bool aliyun, bool obs, string signature = "", string time = "", ChangeProgressBar cb = null)
        {
            return up.StartUp(cb ?? Progress, "http://", "0.0.1:" + ip.Split(':')[1], ip, signature, time, "127", server.AccessKeyId,
                Cookie, src, "res/ab/ab12.bin", aliyun, false, 3, obs);
        }

        string Stored(params string[] path)
        {
            return Path.Combine(new[] { dir, "storage" }.Concat(path).ToArray());
        }

        [Fact]
        public void ObsUploadPutsTheFileWithProgress()
        {
            string src = NewFile(2500000);

            Assert.Equal("", Upload(src, true, true));

            Assert.Equal(File.ReadAllBytes(src), File.ReadAllBytes(Stored("127", "res", "ab", "ab12.bin")));
            Assert.Equal(new double[] { 41.94, 83.88, 99, 100 }, progress);
        }

        [Fact]
        public void ObsUploadOver50MBGoesInParts()
        {
            string src = Path.Combine(dir, "big.bin");
            using (var fs = new FileStream(src, FileMode.Create))
            {
                fs.SetLength(50 * 1024 * 1024 + 3);
                fs.Write(Encoding.ASCII.GetBytes("head"), 0, 4);
                fs.Seek(-3, SeekOrigin.End);
                fs.Write(Encoding.ASCII.GetBytes("end"), 0, 3);
            }

            Assert.Equal("", Upload(src, true, true));

            using (var md5 = MD5.Create())
                Assert.Equal(md5.ComputeHash(File.ReadAllBytes(src)), md5.ComputeHash(File.ReadAllBytes(Stored("127", "res", "ab", "ab12.bin"))));
            Assert.Equal(new double[] { 16, 33, 50, 66, 83, 99, 100 }, progress);
        }

        [Fact]
        public void AliyunUploadWithABatchSignatureFetchedByWebMessageEx()
        {
            string src = NewFile(300000);
            string json = "{method:\"PUT\n\napplication/octet-stream\n\",signature_list:[{file_name:\"ab12.bin\",key:\"\n/127/res/ab/ab12.bin\"}]}";
            string reply = "", err = "";
            SignatureReturn signatures = null;

            Assert.Equal(0, GetWebMessage.WebMessageEx("http://" + ip + "/evredor_yy/ypt/uploadres/batchGetSignature", Cookie, ref reply, ref err,
                "POST", Convert.ToBase64String(Encoding.UTF8.GetBytes(json)), true, 10000, "utf-8", "sign_json"));
            Assert.Equal(0, GetWebMessage.GetSignatureInfos(reply, ref signatures));
            var s = signatures.SignatureList.Single();
            Assert.Equal("", Upload(src, true, false, s.SignatureDetail, s.Date_Time));

            Assert.Equal(File.ReadAllBytes(src), File.ReadAllBytes(Stored("127", "res", "ab", "ab12.bin")));
            Assert.Equal(100, progress.Last());
        }

        [Fact]
        public void SchoolServerUploadPostsTheFile()
        {
            string src = NewFile(10000);

            Assert.Equal("", Upload(src, false, false));

            Assert.Equal(File.ReadAllBytes(src), File.ReadAllBytes(Stored("cfg", "res", "ab", "ab12.bin")));
            Assert.Equal(100, progress.Last());
        }

        // OBS, OSS (signature fetched by 004 itself) and the school server: a cancelled upload of a
        // file up to 50 MB (OBS sends a larger one in parts) returns a message, never reaches 100 %
        // and leaves nothing stored.
        [Theory]
        [InlineData(true, true, "127")]
        [InlineData(true, false, "127")]
        [InlineData(false, false, "cfg")]
        public void ExitUploadStopsAnUploadMidway(bool aliyun, bool obs, string root)
        {
            string src = NewFile(4000000);

            var run = Task.Run(() => Upload(src, aliyun, obs, cb: (t, v) => { Progress(t, v); up.ExitUpload(); }));

            Assert.True(run.Wait(30000), "the cancelled upload did not return");
            Assert.NotEqual("", run.Result);
            Assert.Single(progress);
            Assert.False(File.Exists(Stored(root, "res", "ab", "ab12.bin")));
        }

        [Fact]
        public void StorageRefusesAForgedSignature()
        {
            string src = NewFile(1000);

            string result = Upload(src, true, true, "Zm9yZ2Vk", DateTime.UtcNow.ToString("R"));

            Assert.NotEqual("", result);
            Assert.DoesNotContain(100.0, progress);
        }
    }
}
