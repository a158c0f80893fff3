using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace TaldeVia.Tests
{
    public class ProgramTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "taldevia-" + Guid.NewGuid().ToString("N"));
        readonly int port = StandInToken.FreePort();
        readonly PlatformServer.Server server;

        public ProgramTests()
        {
            Directory.CreateDirectory(dir);
            server = new PlatformServer.Server(port, Path.Combine(dir, "storage"));
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
        }

        // Runs DsOBSUpload.exe (copied beside this assembly; CodeBase, as the runner shadow-copies)
        // under mono; its logs go to dir.
        (int code, string[] lines) Run(params string[] args)
        {
            string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ProgramTests).Assembly.CodeBase).LocalPath), "DsOBSUpload.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            string argLine = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var psi = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + argLine : argLine)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            psi.EnvironmentVariables["TMPDIR"] = dir;
            psi.EnvironmentVariables["TEMP"] = dir;
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                return (p.ExitCode, output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        [Fact]
        public void UploadsTheFilesOfTheConfigAndExits400()
        {
            File.WriteAllBytes(Path.Combine(dir, "a.bin"), Enumerable.Range(0, 1500000).Select(i => (byte)i).ToArray());
            File.WriteAllText(Path.Combine(dir, "b.txt"), "hello");
            string cfg = Path.Combine(dir, "upload.xml");
            File.WriteAllText(cfg, "<files><file filepath=\"" + Path.Combine(dir, "a.bin") + "\" fileguid=\"ab12\"/>"
                + "<file filepath=\"" + Path.Combine(dir, "b.txt") + "\" fileguid=\"cd34\"/></files>");

            var (code, lines) = Run("p1", "i1", StandInToken.Login(port), "http://127.0.0.1:" + port, "127.0.0.1:" + port, cfg, "0");

            Assert.Equal(400 & 0xFF, code);
            Assert.Equal("  0", lines.First());
            Assert.Equal("100", lines.Last());
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "a.bin")), File.ReadAllBytes(Path.Combine(dir, "storage", "127", "res", "ab", "ab12")));
            Assert.Equal("hello", File.ReadAllText(Path.Combine(dir, "storage", "127", "res", "cd", "cd34")));
        }

        [Fact]
        public void DirectoryFilesCountInTheTotalOfThePercentLines()
        {
            Directory.CreateDirectory(Path.Combine(dir, "pages"));
            File.WriteAllText(Path.Combine(dir, "pages", "p1.html"), "page one");
            File.WriteAllText(Path.Combine(dir, "pages", "p2.html"), "page two");
            File.WriteAllText(Path.Combine(dir, "b.txt"), "hello");
            string cfg = Path.Combine(dir, "upload.xml");
            File.WriteAllText(cfg, "<files><file filepath=\"" + Path.Combine(dir, "b.txt") + "\" fileguid=\"cd34\"/>"
                + "<file filepath=\"" + Path.Combine(dir, "pages") + "\" fileguid=\"ef56\"/></files>");

            var (code, lines) = Run("p1", "i1", StandInToken.Login(port), "http://127.0.0.1:" + port, "127.0.0.1:" + port, cfg, "0");

            Assert.Equal(400 & 0xFF, code);
            Assert.All(lines, line => Assert.InRange(int.Parse(line), 0, 100));
            Assert.Equal("100", lines.Last());
        }

        [Fact]
        public void StorageHostWithoutDomainPrints104()
        {
            string cfg = Path.Combine(dir, "upload.xml");
            File.WriteAllText(cfg, "<files/>");

            var (code, lines) = Run("p1", "i1", StandInToken.Login(port), "http://127.0.0.1:" + port, "bucket.", cfg, "0");

            Assert.Equal(new[] { "104" }, lines);
            Assert.Equal(9, code);
        }
    }
}
