// Stand-in for the platform's login, user, authority and version endpoints the teacher client
// (008) calls at its start and login (not the real server), written from 008's WelcomeWindow
// (getResourceUrl, isOpenThirdLogin, queryLoginPage, queryLastVersion), LoginWin (oauth2.0/access_token,
// oauth2.0/doLoginWithToken, service/appinfo, /public/versionchecking) and the main window's
// single-device polling (DSInterface.POLLING_POLLINGSERVER). Its accounts are the table below;
// each login issues a new token (HMAC of the account and a counter) and only the newest token of
// an account stays valid, so an older device's polling is told it was logged out; the other routes
// take only such a token (AccountOf). The licence / device check /public/versionchecking always
// refuses.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PlatformServer
{
    static class Routes008Login
    {
        /// <summary>account -> password, person id, name, identity ("3" is a teacher).</summary>
        static readonly Dictionary<string, string[]> Accounts = new Dictionary<string, string[]>
        {
            { "teacher1", new[] { "pwd1", "1001", "Teacher One", "3" } },
            { "student1", new[] { "pwd2", "2001", "Student One", "2" } },
        };

        /// <summary>account -> the token of its newest login.</summary>
        static readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();
        static int issued;

        /// <summary>The keys of the address table the client builds its pages from (StaticURL.InitURL).</summary>
        static readonly string[] UrlKeys =
        {
            "web_subject_url", "web_kcapp_url", "web_handboard_url", "web_work_url", "web_stage_url",
            "web_statistics_url", "web_statistics_url_future", "web_selectquestion_url", "web_groupstudent_url",
            "preview_courseware_url", "preview_video_url", "web_ebook_url", "web_feedbackadvice_url",
            "web_helpcenter_url", "web_operationservice_url", "web_courseplan_url", "web_classrooomtest_url",
            "web_fenlei_url", "web_xnfz_url", "web_lxsyt_url", "web_znpg_url", "web_swdt_url", "web_yerbud_url",
            "preview_courseware_all_url", "question_statistics_url",
        };

        const string Json = "application/json; charset=utf-8";

        /// <summary>Body {Account, Password, …}: a known account with its password gets a new token.</summary>
        [Route("POST", "/oauth2.0/access_token")]
        static void AccessToken(Exchange ex)
        {
            string body = ex.BodyText;
            string account = Field(body, "Account"), password = Field(body, "Password");
            if (!PasswordOk(account, password))
            {
                ex.Reply(200, "{\"result\":\"fail\",\"info\":\"用户名或密码错误\"}", Json);
                return;
            }
            ex.Reply(200, "{\"result\":\"success\",\"data\":{\"access_token\":" + Routes004.Quote(Issue(ex, account)) + ",\"expires_in\":7200}}", Json);
        }

        /// <summary>A new token for the account, which from now on is its only valid one.</summary>
        internal static string Issue(Exchange ex, string account)
        {
            lock (Tokens)
            {
                string token = ex.Server.Sign(account + ":" + (++issued));
                Tokens[account] = token;
                return token;
            }
        }

        internal static bool PasswordOk(string account, string password)
        {
            string[] user;
            return account != null && Accounts.TryGetValue(account, out user) && user[0] == password;
        }

        /// <summary>Body ["url_relation"]: the address table, for a valid X-TOKEN.</summary>
        [Route("POST", "/oauth2.0/doLoginWithToken")]
        static void DoLoginWithToken(Exchange ex)
        {
            if (Account(ex) == null) { ex.Reply(200, "{\"result\":\"fail\",\"code\":\"401\"}", Json); return; }
            var items = new List<string>();
            if (ex.BodyText.Contains("url_relation"))
            {
                foreach (string key in UrlKeys)
                    items.Add("{\"ref_code\":" + Routes004.Quote(key) + ",\"url\":" + Routes004.Quote("/web/" + key) + "}");
                foreach (var api in Routes008Classes.Interfaces)
                    items.Add("{\"ref_code\":" + Routes004.Quote(api.Key) + ",\"url\":" + Routes004.Quote(api.Value) + "}");
                // The object storage is this server: the uploaders put "{bucket}." before the storage
                // host, so the host of this request less its first label (127.0.0.1 -> 0.0.1, bucket 127).
                string host = ex.Request.Url.Authority;
                items.Add("{\"ref_code\":\"oss_url\",\"url\":" + Routes004.Quote("http://" + host.Substring(host.IndexOf('.') + 1)) + "}");
                items.Add("{\"ref_code\":\"oss_down_url\",\"url\":" + Routes004.Quote(ex.Server.BaseUrl.TrimEnd('/')) + "}");
            }
            ex.Reply(200, "{\"result\":\"success\",\"data\":{\"url_relation\":[" + string.Join(",", items) + "]}}", Json);
        }

        /// <summary>The signed-in user of X-TOKEN.</summary>
        [Route("POST", "/service/appinfo")]
        static void AppInfo(Exchange ex)
        {
            string account = Account(ex);
            if (account == null) { ex.Reply(200, "{\"islogin\":\"false\",\"code\":\"401\"}", Json); return; }
            string[] user = Accounts[account];
            ex.Reply(200, "{\"islogin\":\"true\",\"userinfo\":{\"person_id\":" + Routes004.Quote(user[1]) + ",\"person_name\":" + Routes004.Quote(user[2])
                + ",\"login_name\":" + Routes004.Quote(account) + ",\"identity_id\":" + Routes004.Quote(user[3])
                + ",\"bureau_id\":\"1\",\"school_name\":\"Stand-in School\"}}", Json);
        }

        /// <summary>Single-device polling: SUCCESS while X-TOKEN is its account's newest token.</summary>
        [Route("GET", "/service/polling")]
        static void Polling(Exchange ex)
        {
            ex.Reply(200, Account(ex) != null ? "{\"result\":\"SUCCESS\"}" : "{\"result\":\"OFFLINE\",\"msg\":\"logged in on another device\"}", Json);
        }

        /// <summary>The licence / device check (person_id, mac): the stand-in never licenses a device.</summary>
        [Route("GET", "/public/versionchecking")]
        static void VersionChecking(Exchange ex)
        {
            ex.Reply(200, "{\"success\":true,\"data\":false,\"msg\":\"device not licensed\"}", Json);
        }

        /// <summary>The resource server the client downloads from: this server.</summary>
        [Route("GET", "/learningh5_web/login/getResourceUrl")]
        static void ResourceUrl(Exchange ex)
        {
            ex.Reply(200, "{\"status\":\"1\",\"data\":" + Routes004.Quote(ex.Server.BaseUrl.TrimEnd('/')) + "}", Json);
        }

        /// <summary>The server's isOpenThirdLogin setting ("true": 008 asks for the sign-in page below).</summary>
        [Route("GET", "/learningh5_web/login/isOpenThirdLogin")]
        static void ThirdLogin(Exchange ex)
        {
            ex.Reply(200, "{\"status\":\"1\",\"data\":" + Routes004.Quote(ex.Server.Settings["isOpenThirdLogin"]) + "}", Json);
        }

        /// <summary>The third-party sign-in 008 shows once isOpenThirdLogin is "true": Routes008Sso's page and
        /// ticket check on this server, in a window of the server's loginWidth x loginHeight settings.</summary>
        [Route("GET", "/learningh5_web/login/queryLoginPage")]
        static void LoginPage(Exchange ex)
        {
            ex.Reply(200, "{\"status\":\"1\",\"data\":{\"width\":" + Routes004.Quote(ex.Server.Settings["loginWidth"])
                + ",\"height\":" + Routes004.Quote(ex.Server.Settings["loginHeight"]) + ",\"loginUrl\":" + Routes004.Quote(ex.Server.BaseUrl + "sso/login")
                + ",\"checkLoginUrl\":" + Routes004.Quote(ex.Server.BaseUrl + "sso/rest/getUserByTicket") + "}}", Json);
        }

        /// <summary>Body {buildCode, sysType, testType}: no "data" (nothing newer) unless buildCode is below LatestBuild.</summary>
        [Route("POST", "/updateApi/utils/queryLastVersion")]
        static void LastVersion(Exchange ex)
        {
            const int LatestBuild = 100;
            int build;
            if (!int.TryParse(Field(ex.BodyText, "buildCode"), out build) || build >= LatestBuild)
            {
                ex.Reply(200, "{\"status\":\"1\"}", Json);
                return;
            }
            string data = "{\"buildCode\":\"" + LatestBuild + "\",\"isForceUpdate\":\"false\",\"flag\":\"{\\\"success\\\":[]}\"}";
            ex.Reply(200, "{\"status\":\"1\",\"data\":" + Routes004.Quote(data) + "}", Json);
        }

        /// <summary>The account whose newest token is the request's X-TOKEN, or null.</summary>
        static string Account(Exchange ex)
        {
            return AccountOf(ex.Request.Headers["X-TOKEN"]);
        }

        /// <summary>The account whose newest token this is, or null (a token never issued, or replaced by a newer login).</summary>
        internal static string AccountOf(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            lock (Tokens)
            {
                foreach (var t in Tokens)
                    if (t.Value == token) return t.Key;
            }
            return null;
        }

        /// <summary>A string or number field of a flat JSON object.</summary>
        internal static string Field(string json, string key)
        {
            Match m = Regex.Match(json ?? "", "\"" + Regex.Escape(key) + "\"\\s*:\\s*(?:\"((?:[^\"\\\\]|\\\\.)*)\"|(-?\\d+))");
            if (!m.Success) return null;
            return m.Groups[1].Success ? Regex.Unescape(m.Groups[1].Value) : m.Groups[2].Value;
        }
    }
}
