// Stand-in for the platform endpoints the PowerPoint add-in (007) calls at its start and in its
// server settings (not the real server), written from ThisAddIn.CheckThirdLogin and
// SettingUserControl.CheckIsCloud.
namespace PlatformServer
{
    static class Routes007
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>"1": no third-party (SSO) login page on this server.</summary>
        [Route("GET", "/327/third-login.htm")]
        static void ThirdLogin(Exchange ex)
        {
            ex.Reply(200, "{\"third_login\":\"1\"}", Json);
        }

        /// <summary>Whether files go to cloud storage: this server keeps them itself ("false").</summary>
        [Route("GET", "/file/primary/isCloud")]
        static void IsCloud(Exchange ex)
        {
            ex.Reply(200, "{\"data\":\"false\"}", Json);
        }
    }
}
