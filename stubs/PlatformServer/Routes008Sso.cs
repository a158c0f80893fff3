// Plain stand-in for the third-party sign-in service of 008's SSO login window (not the real service),
// written from its callers: the sign-in page (SystemConfigInfo.m_callefenLoginUrl), the ticket check
// (m_callefenCheckUrl) that answers the signed-in user, and the platform's third-party login
// (LoginWin.ThirdLogin) that gives that user a token. Its users are the platform's accounts.
using System;
using System.Collections.Generic;
using System.Net;

namespace PlatformServer
{
    static class Routes008Sso
    {
        /// <summary>ticket -> account, until the ticket is checked.</summary>
        static readonly Dictionary<string, string> Tickets = new Dictionary<string, string>();
        /// <summary>Accounts whose ticket was checked and that have not taken their token yet.</summary>
        static readonly HashSet<string> SignedIn = new HashSet<string>();

        /// <summary>The sign-in page: a form with the account and password, posted back here.</summary>
        [Route("GET", "/sso/login")]
        static void Page(Exchange ex)
        {
            string ticket = ex.Request.QueryString["ticket"];
            ex.Reply(200, ticket != null ? "<html><body>signed in</body></html>"
                : "<html><body><form method=\"post\" action=\"/sso/login\"><input name=\"login_name\"/>"
                  + "<input name=\"password\" type=\"password\"/><input type=\"submit\"/></form></body></html>", "text/html; charset=utf-8");
        }

        /// <summary>Form login_name=&amp;password=: a known account with its password is sent back to the page
        /// with a new ticket (?ticket=), which the login window hands to the check.</summary>
        [Route("POST", "/sso/login")]
        static void SignIn(Exchange ex)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in ex.BodyText.Split('&'))
            {
                int i = pair.IndexOf('=');
                if (i > 0) form[WebUtility.UrlDecode(pair.Substring(0, i))] = WebUtility.UrlDecode(pair.Substring(i + 1));
            }
            string account, password;
            form.TryGetValue("login_name", out account);
            form.TryGetValue("password", out password);
            if (!Routes008Login.PasswordOk(account, password)) { ex.Reply(401, "wrong account or password"); return; }
            string ticket = "ST-" + Guid.NewGuid().ToString("N");
            lock (Tickets) Tickets[ticket] = account;
            ex.Response.Headers["Location"] = "/sso/login?ticket=" + ticket;
            ex.Reply(302, "");
        }

        /// <summary>?ticket=: the account it was issued to, as plain text; a ticket is checked once.</summary>
        [Route("GET", "/sso/rest/getUserByTicket")]
        static void Check(Exchange ex)
        {
            string ticket = ex.Request.QueryString["ticket"] ?? "", account;
            lock (Tickets)
            {
                if (!Tickets.TryGetValue(ticket, out account)) { ex.Reply(404, ""); return; }
                Tickets.Remove(ticket);
                SignedIn.Add(account);
            }
            ex.Reply(200, account);
        }

        /// <summary>?login_user=&amp;password=&amp;login_type=third: a token for a user the check has just
        /// answered, in the form ThirdLogin reads.</summary>
        [Route("GET", "/S900FBF63_v1_3/login/login.do")]
        static void ThirdLogin(Exchange ex)
        {
            string account = ex.Request.QueryString["login_user"] ?? "";
            bool ok;
            lock (Tickets) ok = ex.Request.QueryString["login_type"] == "third" && SignedIn.Remove(account);
            if (!ok) { ex.Reply(200, "{\"status\":\"fail\",\"error_desc\":\"not signed in\"}", "application/json; charset=utf-8"); return; }
            ex.Reply(200, "{\"status\":\"success\",\"data\":{\"unique_token\":" + Routes004.Quote(Routes008Login.Issue(ex, account))
                          + ",\"access_token_expires\":7200}}", "application/json; charset=utf-8");
        }
    }
}
