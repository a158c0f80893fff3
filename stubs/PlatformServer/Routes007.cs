// Stand-in for the platform endpoints the PowerPoint add-in (007) calls at its start and in its
// server settings (not the real server), written from ThisAddIn.CheckThirdLogin and
// SettingUserControl.CheckIsCloud.
namespace PlatformServer
{
    static class Routes007
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>The server's third_login setting ("0": the add-in looks up its third-party login).</summary>
        [Route("GET", "/327/third-login.htm")]
        static void ThirdLogin(Exchange ex)
        {
            ex.Reply(200, "{\"third_login\":" + Routes004.Quote(ex.Server.Settings["third_login"]) + "}", Json);
        }

        /// <summary>Whether files go to cloud storage: the server's isCloud setting.</summary>
        [Route("GET", "/file/primary/isCloud")]
        static void IsCloud(Exchange ex)
        {
            ex.Reply(200, "{\"data\":" + Routes004.Quote(ex.Server.Settings["isCloud"]) + "}", Json);
        }
    }
}
