// Stand-in for the platform endpoints the PowerPoint add-in (007) calls at its start, login and in
// its server settings (not the real server), written from ThisAddIn.CheckThirdLogin,
// LoginUserControl.DoLogin (StaticWebAPIParam's login, current-user and authority URLs) and
// SettingUserControl.CheckIsCloud. The accounts and tokens are those of the 008 login
// (Routes008Login): a login answers a new token, and the token routes accept only an account's newest.
// The answers use the key names the add-in reads, including its "<... key>" placeholders.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace PlatformServer
{
    static class Routes007
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>The login body (LoginParamsModel).</summary>
        [DataContract]
        class LoginParams
        {
            [DataMember] public string username = "";
            [DataMember] public string password = "";
        }

        /// <summary>"1": no third-party (SSO) login page on this server.</summary>
        [Route("GET", "/327/third-login.htm")]
        static void ThirdLogin(Exchange ex)
        {
            ex.Reply(200, "{\"third_login\":\"1\"}", Json);
        }

        /// <summary>A known account with its password gets its token (SZLoginModel); anything else status 1.</summary>
        [Route("POST", "/vfs/rest/json/get/format")]
        static void Login(Exchange ex)
        {
            LoginParams p;
            try { p = (LoginParams)new DataContractJsonSerializer(typeof(LoginParams)).ReadObject(new MemoryStream(ex.Body)); }
            catch (SerializationException) { p = new LoginParams(); }
            if (!Routes008Login.PasswordOk(p.username, p.password))
            {
                ex.Reply(200, "{\"status\":\"1\",\"message\":\"用户名或密码错误\"}", Json);
                return;
            }
            ex.Reply(200, "{\"status\":\"0\",\"message\":\"\",\"data\":{\"token\":" + Routes004.Quote(Routes008Login.Issue(ex, p.username)) + ",\"expire\":\"7200\"}}", Json);
        }

        /// <summary>The user of the request's token; a token it did not issue gets a code the add-in treats as logged out.</summary>
        [Route("GET", "/vfs/res/current")]
        static void Current(Exchange ex)
        {
            string account = Account(ex);
            if (account == null) { Refuse(ex); return; }
            string[] user = Routes008Login.Accounts[account];
            ex.Reply(200, "{\"<status key>\":\"0\",\"<data key>\":{\"<person id key>\":" + Routes004.Quote(user[1]) + ",\"<person name key>\":" + Routes004.Quote(user[2])
                + ",\"<login name key>\":" + Routes004.Quote(account) + ",\"<identity id key>\":" + Routes004.Quote(user[3])
                + ",\"<bureau id key>\":\"1\",\"<school name key>\":\"Stand-in School\",\"<avatar file id key>\":\"\"}}", Json);
        }

        /// <summary>The add-in's page addresses (BatchModel's SYS_PPT_TEACH, one per code it reads) for a token it issued.</summary>
        [Route("POST", "/authority/batch/url")]
        static void BatchUrl(Exchange ex)
        {
            if (Account(ex) == null) { Refuse(ex); return; }
            var items = new List<string>();
            foreach (string code in new[] { "<classroom test code>", "<subject tool code>", "<sc code>", "<yxmb code>", "<swdt code>" })
                items.Add("{\"code\":" + Routes004.Quote(code) + ",\"detail\":" + Routes004.Quote("/web/" + code.Trim('<', '>').Replace(' ', '_') + ".html") + "}");
            ex.Reply(200, "{\"status\":\"0\",\"data\":{\"SYS_PPT_TEACH\":[" + string.Join(",", items) + "]}}", Json);
        }

        /// <summary>Whether files go to cloud storage: this server keeps them itself ("false").</summary>
        [Route("GET", "/file/primary/isCloud")]
        static void IsCloud(Exchange ex)
        {
            ex.Reply(200, "{\"data\":\"false\"}", Json);
        }

        /// <summary>The account whose newest token the request's "token" header carries, or null.</summary>
        static string Account(Exchange ex)
        {
            return Routes008Login.AccountOf(ex.Request.Headers["token"]);
        }

        static void Refuse(Exchange ex)
        {
            ex.Reply(200, "{\"<status key>\":\"1\",\"status\":\"1\",\"code\":\"-1401\",\"<message key>\":\"not logged in\"}", Json);
        }
    }
}
