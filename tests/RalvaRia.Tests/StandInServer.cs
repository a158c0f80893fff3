using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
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
        Action restoreLogin;

        internal StandInServer()
        {
            server = new PlatformServer.Server(Port, Storage);
            server.Log = TextWriter.Synchronized(Log);
            server.Start();
            SystemConfigInfo.s_server = "http://127.0.0.1:" + Port;
        }

        /// <summary>The token login of teacher1 and the session and storage settings LoginWin takes
        /// from it (GetConfigInfo, GetOssInfo), with s_server ending in "/"; Dispose puts back what
        /// it sets.</summary>
        internal void LogIn()
        {
            string token = UserInfo.s_token, cookie = UserInfo.s_cookie_message, prococol = SystemConfigInfo.s_prococol,
                personId = UserInfo.s_person_id, identityId = UserInfo.s_identity_id, personName = UserInfo.s_person_name,
                accesskeyId = SystemConfigInfo.s_accesskey_id, bucket = SystemConfigInfo.s_bucket_name, resourcePath = SystemConfigInfo.s_resource_path,
                ossUrl = SystemConfigInfo.s_oss_url, ossDownUrl = SystemConfigInfo.s_oss_down_url;
            int storeType = SystemConfigInfo.s_store_type;
            var urls = new Dictionary<string, string>(StaticURL.s_url);
            restoreLogin = () =>
            {
                UserInfo.s_token = token;
                UserInfo.s_cookie_message = cookie;
                SystemConfigInfo.s_prococol = prococol;
                UserInfo.s_person_id = personId;
                UserInfo.s_identity_id = identityId;
                UserInfo.s_person_name = personName;
                SystemConfigInfo.s_accesskey_id = accesskeyId;
                SystemConfigInfo.s_bucket_name = bucket;
                SystemConfigInfo.s_resource_path = resourcePath;
                SystemConfigInfo.s_oss_url = ossUrl;
                SystemConfigInfo.s_oss_down_url = ossDownUrl;
                SystemConfigInfo.s_store_type = storeType;
                StaticURL.s_url = urls;
            };
            UserInfo.s_token = StandInToken.Login(Port);
            SystemConfigInfo.s_server += "/";
            SystemConfigInfo.s_prococol = "http://";
            UserInfo.s_person_id = "1001";
            UserInfo.s_identity_id = "3";
            UserInfo.s_person_name = "Teacher One";
            object login = FormatterServices.GetUninitializedObject(typeof(RalvaRia.Login.LoginWin));
            foreach (string step in new[] { "GetConfigInfo", "GetOssInfo" })
                typeof(RalvaRia.Login.LoginWin).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(login, null);
        }

        public void Dispose()
        {
            restoreLogin?.Invoke();
            SystemConfigInfo.s_server = oldServer;
            server.Stop();
            try { Directory.Delete(Storage, true); } catch (IOException) { }
        }
    }
}
