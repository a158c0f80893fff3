using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using SolroTo;
using VelvaRix.Utils;
using Xunit;

namespace VelvaRix.Tests
{
    public class ChunkedUploadTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "velvarix-" + Guid.NewGuid().ToString("N"));
        readonly int port = StandInToken.FreePort();

        public ChunkedUploadTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        PlatformServer.Server StartServer()
        {
            var s = new PlatformServer.Server(port, Path.Combine(dir, "storage"));
            s.Start();
            return s;
        }

        // The server goes away after the first chunk, so the first upload fails with a checkpoint of
        // one finished chunk; the second upload to a new server over the same storage sends the other three
        // (progress 50, 75, 100; a fresh start would report 25 again).
        [Fact]
        public void ChunkedUploadResumesFromItsCheckpoint()
        {
            string name = Guid.NewGuid().ToString("N") + ".bin";
            string src = Path.Combine(dir, name);
            File.WriteAllBytes(src, Enumerable.Range(0, 200000).Select(i => (byte)(i * 13)).ToArray());
            string md5;
            using (var fs = File.OpenRead(src)) md5 = StaticFunctionHelper.Base64Md5(fs);
            string checkpoint = Path.Combine(Path.GetTempPath(), name + ".ucp");
            var up = new InitUpLoad(1);
            var outcomes = new List<bool>();
            var ended = new AutoResetEvent(false);
            up.UpdateUIEvent += (succ, text, path) => { outcomes.Add(succ); ended.Set(); };
            var progress = new List<double>();
            string lastJson = null;
            var first = StartServer();
            string token = StandInToken.Login(port);

            up.StartUp((t, v, json) => { progress.Add(v); lastJson = json; first.Stop(); }, "http://", "127.0.0.1:" + port, token, src, false, 3, md5, 65536, true);
            Assert.True(ended.WaitOne(20000));
            Assert.True(File.Exists(checkpoint));

            var second = StartServer();
            try
            {
                up.StartUp((t, v, json) => { progress.Add(v); lastJson = json; }, "http://", "127.0.0.1:" + port, token, src, false, 3, md5, 65536, true);
                Assert.True(ended.WaitOne(20000));
            }
            finally
            {
                second.Stop();
            }

            Assert.Equal(new[] { false, true }, outcomes);
            Assert.Equal(new double[] { 25, 50, 75, 100 }, progress);
            string id = (string)JObject.Parse((string)JObject.Parse(lastJson)["RESULT"])["FILEINFO_ID"];
            Assert.Equal(File.ReadAllBytes(src), File.ReadAllBytes(Path.Combine(dir, "storage", "appfile", id + ".bin")));
            Assert.False(File.Exists(checkpoint));
        }
    }
}
