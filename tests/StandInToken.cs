using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

/// <summary>
/// A free port on 127.0.0.1 for a server a test starts, and the token of a login to
/// stubs/PlatformServer (teacher1) for the tests that hand a program its session: the stand-in's
/// routes take no token it did not issue.
/// </summary>
static class StandInToken
{
    internal static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    internal static string Login(int port)
    {
        using (var web = new WebClient())
            return Regex.Match(web.UploadString("http://127.0.0.1:" + port + "/oauth2.0/access_token",
                "{\"Account\":\"teacher1\",\"Password\":\"pwd1\"}"), "\"access_token\":\"([^\"]+)\"").Groups[1].Value;
    }
}
