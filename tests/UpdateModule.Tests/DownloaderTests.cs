using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using LorreLix.MutThreadDownLoadFile;
using Xunit;

namespace UpdateModule.Tests
{
    public class DownloaderTests : IDisposable
    {
        private readonly byte[] _content = new byte[3 * 1024 * 1024 + 123];
        private readonly HttpListener _server = new HttpListener();
        private readonly List<string> _ranges = new List<string>();
        private readonly List<string> _cookies = new List<string>();
        // Set by a test: the first request for each segment (its range end) gets half its bytes, then the connection drops.
        private HashSet<long> _dropped;
        // Set by a test: segment requests for update.zip wait (at most 2 s, below the segment timeout) until another file is asked for.
        private ManualResetEvent _otherFileAsked;
        private bool _heldUntilOtherFile;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "UpdateModuleTests-" + Guid.NewGuid().ToString("N"));
        private readonly string _url;

        public DownloaderTests()
        {
            new Random(15).NextBytes(_content);
            Directory.CreateDirectory(_dir);
            int port = StandInToken.FreePort();
            _url = "http://127.0.0.1:" + port + "/SysUpdate/update.zip";
            _server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _server.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        // A file server answering GET with the whole body, or with "Range: bytes=a-b" with that slice.
        private void Serve()
        {
            while (_server.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _server.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        string range = ctx.Request.Headers["Range"];
                        long from = 0, to = _content.Length - 1;
                        bool drop = false;
                        if (range != null)
                        {
                            string[] ends = range.Substring("bytes=".Length).Split('-');
                            from = long.Parse(ends[0]);
                            to = Math.Min(long.Parse(ends[1]), to);
                            lock (_ranges)
                            {
                                _ranges.Add(range);
                                _cookies.Add(ctx.Request.Headers["Cookie"]);
                                drop = _dropped != null && _dropped.Add(to);
                            }
                            ctx.Response.StatusCode = 206;
                        }
                        if (_otherFileAsked != null && !ctx.Request.Url.AbsolutePath.EndsWith("/update.zip"))
                            _otherFileAsked.Set();
                        else if (_otherFileAsked != null && range != null)
                            _heldUntilOtherFile = _otherFileAsked.WaitOne(2000);
                        ctx.Response.ContentLength64 = to - from + 1;
                        if (drop)
                        {
                            ctx.Response.OutputStream.Write(_content, (int)from, (int)(to - from + 1) / 2);
                            ctx.Response.OutputStream.Flush();
                            ctx.Response.Abort();
                            return;
                        }
                        ctx.Response.OutputStream.Write(_content, (int)from, (int)(to - from + 1));
                        ctx.Response.Close();
                    }
                    catch { ctx.Response.Abort(); }
                });
            }
        }

        private string StartDown(string savePath, List<long> progress, string cookie = "")
        {
            var listener = new DownloadProgressListener();
            listener.doSendMsg = msg => { lock (progress) progress.Add(msg.size); };
            // As MainWindow.StartDownload does through DSDownLoad: 4 threads, returns after the download.
            return new LorreLixDll.LorreLix(1).StartDown(_url, savePath, 4, cookie, Guid.NewGuid().ToString(), DateTime.Now, listener, "", "", "");
        }

        [Fact]
        public void DownloadsWithSeveralThreadsAndReportsProgress()
        {
            // The downloader makes the folder before the last backslash, as on Windows.
            string savePath = _dir + "\\update.zip";
            var progress = new List<long>();

            string err = StartDown(savePath, progress);

            Assert.Equal("", err);
            Assert.Equal(_content, File.ReadAllBytes(savePath));
            Assert.Equal(4, _ranges.Distinct().Count());
            Assert.Equal(100, progress.Last());
            Assert.False(File.Exists(savePath + ".cfg"));
        }

        [Fact]
        public void ResumesFromCfgFile()
        {
            string savePath = _dir + "\\update.zip";
            long block = (_content.Length + 3) / 4;
            long done = 3 * block + 1000;
            // An earlier run stopped with segments 1-3 complete and 1000 bytes of segment 4.
            using (var fs = new FileStream(savePath, FileMode.Create))
                fs.Write(_content, 0, (int)done);
            File.WriteAllText(savePath + ".cfg", "1:" + block + ";2:" + block + ";3:" + block + ";4:1000");
            var progress = new List<long>();

            string err = StartDown(savePath, progress);

            Assert.Equal("", err);
            Assert.Equal(_content, File.ReadAllBytes(savePath));
            Assert.Equal(new[] { "bytes=" + done + "-" + (_content.Length - 1) }, _ranges.ToArray());
            Assert.Equal(100, progress.Last());
        }

        [Fact]
        public void SecondResumeAfterTheShorterLastSegmentWasDoneFetchesTheRest()
        {
            string savePath = _dir + "\\update.zip";
            long block = (_content.Length + 3) / 4;
            long last = _content.Length - 3 * block;
            // An earlier run stopped with segments 2-4 complete; the last one is shorter than a block.
            using (var fs = new FileStream(savePath, FileMode.Create))
            {
                fs.SetLength(_content.Length);
                fs.Seek(block, SeekOrigin.Begin);
                fs.Write(_content, (int)block, (int)(_content.Length - block));
            }
            File.WriteAllText(savePath + ".cfg", "1:0;2:" + block + ";3:" + block + ";4:" + last);
            // The first resume is stopped at its first progress report, as when the updater is closed.
            string err = "";
            var stopping = new DownloadProgressListener { doSendMsg = msg => FileDownloader.StopThread() };
            var first = new FileDownloader(_url, savePath, 4, "", Guid.NewGuid().ToString(), DateTime.Now, stopping, "", "", ref err);
            Assert.Equal(0, first.download2(stopping, ref err));
            first.threads[0].thread.Join();
            var progress = new List<long>();

            err = StartDown(savePath, progress);

            Assert.Equal("", err);
            Assert.Equal(_content, File.ReadAllBytes(savePath));
            Assert.Equal(100, progress.Last());
            Assert.False(File.Exists(savePath + ".cfg"));
        }

        [Fact]
        public void SegmentDroppedOnceResumesFromItsCountWithTheCookie()
        {
            _dropped = new HashSet<long>();
            string savePath = _dir + "\\update.zip";
            var progress = new List<long>();

            string err = StartDown(savePath, progress, "token=t1");

            Assert.Equal("", err);
            Assert.Equal(4, _dropped.Count);
            Assert.Equal(_content, File.ReadAllBytes(savePath));
            // Each dropped segment goes on from the bytes it has: nothing is counted twice.
            Assert.Equal(100, progress.Last());
            Assert.False(File.Exists(savePath + ".cfg"));
            Assert.All(_cookies, c => Assert.Equal("token=t1", c));
        }

        [Fact]
        public void SecondDownloadRunsWhileTheFirstIsUnderWay()
        {
            _otherFileAsked = new ManualResetEvent(false);
            var loader = new LorreLixDll.LorreLix(2);
            var first = new Thread(() => loader.StartDown(_url, _dir + "\\update.zip", 4, "", Guid.NewGuid().ToString(), DateTime.Now, null, "", "", ""));
            first.Start();
            Assert.True(SpinWait.SpinUntil(() => { lock (_ranges) return _ranges.Count > 0; }, 10000));

            string err = loader.StartDown(_url.Replace("update.zip", "patch.zip"), _dir + "\\patch.zip", 4, "", Guid.NewGuid().ToString(), DateTime.Now, null, "", "", "");
            first.Join();

            Assert.Equal("", err);
            Assert.True(_heldUntilOtherFile);
            Assert.Equal(_content, File.ReadAllBytes(_dir + "\\update.zip"));
        }

        public void Dispose()
        {
            _server.Close();
            try { Directory.Delete(_dir, true); } catch { }
        }
    }
}
