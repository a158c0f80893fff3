using System;
using System.IO;
using RalvaRia.ObvoTor;

namespace RalvaRia.Tests
{
    /// <summary>The stand-in platform server on a free port with its log; s_server names it until
    /// it is disposed.</summary>
    sealed class StandInServer : IDisposable
    {
        internal readonly int Port = StandInToken.FreePort();
        internal readonly string Storage = Path.Combine(Path.GetTempPath(), "ralvaria-" + Guid.NewGuid().ToString("N"));
        internal readonly StringWriter Log = new StringWriter();
        readonly PlatformServer.Server server;
        readonly string oldServer = SystemConfigInfo.s_server;

        internal StandInServer()
        {
            server = new PlatformServer.Server(Port, Storage);
            server.Log = TextWriter.Synchronized(Log);
            server.Start();
            SystemConfigInfo.s_server = "http://127.0.0.1:" + Port;
        }

        public void Dispose()
        {
            SystemConfigInfo.s_server = oldServer;
            server.Stop();
            try { Directory.Delete(Storage, true); } catch (IOException) { }
        }
    }
}
