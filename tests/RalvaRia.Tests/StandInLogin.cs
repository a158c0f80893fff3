using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using RalvaRia.ObvoTor;

namespace RalvaRia.Tests
{
    /// <summary>Signs the stand-in's teacher account in through its login route, as LoginWin's
    /// access_token request does, and keeps the token it issued as the session's UserInfo.s_token;
    /// a free port for a stand-in server.</summary>
    static class StandInLogin
    {
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        internal static void Teacher()
        {
            UserInfo.s_token = "";
            var p = new RalvaRia.ServerInterface.HttpParamsModel
            {
                Method = "POST",
                Url = SystemConfigInfo.s_server + "/oauth2.0/access_token",
                Content = "{\"Account\":\"teacher1\",\"Password\":\"pwd1\"}"
            };
            UserInfo.s_token = (string)JObject.Parse(RalvaRia.ObteRix.WebUtil.HttpWebRequestAPI(p))["data"]["access_token"];
        }
    }

    /// <summary>The stand-in platform server on a free port with its log; s_server names it until
    /// it is disposed.</summary>
    sealed class StandInServer : IDisposable
    {
        internal readonly string Storage = Path.Combine(Path.GetTempPath(), "ralvaria-" + Guid.NewGuid().ToString("N"));
        internal readonly StringWriter Log = new StringWriter();
        readonly PlatformServer.Server server;
        readonly string oldServer = SystemConfigInfo.s_server;

        internal StandInServer()
        {
            int port = StandInLogin.FreePort();
            server = new PlatformServer.Server(port, Storage);
            server.Log = TextWriter.Synchronized(Log);
            server.Start();
            SystemConfigInfo.s_server = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            SystemConfigInfo.s_server = oldServer;
            server.Stop();
            try { Directory.Delete(Storage, true); } catch (IOException) { }
        }
    }
}
