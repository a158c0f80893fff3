// Stand-in for the platform web API and the object storage that the programs call. It is not the
// real server: it does the work the programs' calls expect
// (cookie check, HMAC-SHA1 signatures with its own key, object bytes stored under a folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace PlatformServer
{
    /// <summary>Marks a static method void M(Exchange ex) as the handler of METHOD PATH.
    /// A path ending in "*" is a prefix; the longest matching prefix wins, "/*" catches the rest.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public string Method { get; }
        public string Path { get; }
        public RouteAttribute(string method, string path) { Method = method; Path = path; }
    }

    public class Server
    {
        public int Port { get; }
        public string StorageDir { get; }
        /// <summary>Bucket named by getOssInfo. "127" makes http://{bucket}.{host}/ with host
        /// "0.0.1:PORT" (the ossServer argument "127.0.0.1:PORT" minus its first label) land here.</summary>
        public string Bucket { get; } = "127";
        public string AccessKeyId { get; } = "stub-access-key";
        /// <summary>The answers of the settings routes, given as name=value after port and storageDir:
        /// third_login (the add-in's third-login check, "0" = on), isCloud (whether the add-in's files go to
        /// cloud storage), isOpenThirdLogin (008's; "true" = 008 signs in through Routes008Sso) and
        /// loginWidth, loginHeight (the size of 008's sign-in window that queryLoginPage names).</summary>
        public Dictionary<string, string> Settings { get; } = new Dictionary<string, string>
        {
            { "third_login", "1" }, { "isCloud", "false" }, { "isOpenThirdLogin", "false" },
            { "loginWidth", "800" }, { "loginHeight", "600" },
        };
        public TextWriter Log { get; set; }
        readonly byte[] secret = Guid.NewGuid().ToByteArray();
        readonly HttpListener listener = new HttpListener();
        readonly List<KeyValuePair<RouteAttribute, MethodInfo>> routes;

        public Server(int port, string storageDir, params string[] settings)
        {
            foreach (string setting in settings)
            {
                int i = setting.IndexOf('=');
                if (i < 0 || !Settings.ContainsKey(setting.Substring(0, i))) throw new ArgumentException("unknown setting " + setting);
                Settings[setting.Substring(0, i)] = setting.Substring(i + 1);
            }
            Port = port;
            StorageDir = Path.GetFullPath(storageDir);
            Directory.CreateDirectory(StorageDir);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            routes = typeof(Server).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .SelectMany(m => m.GetCustomAttributes<RouteAttribute>().Select(a => new KeyValuePair<RouteAttribute, MethodInfo>(a, m)))
                .ToList();
        }

        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
        }

        /// <summary>Base64 HMAC-SHA1 of text with this server's own key.</summary>
        public string Sign(string text)
        {
            using (var h = new HMACSHA1(secret))
                return Convert.ToBase64String(h.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        MethodInfo Find(string method, string path)
        {
            MethodInfo best = null;
            int bestLen = -1;
            foreach (var r in routes)
            {
                if (!string.Equals(r.Key.Method, method, StringComparison.OrdinalIgnoreCase)) continue;
                string p = r.Key.Path;
                if (string.Equals(p, path, StringComparison.OrdinalIgnoreCase)) return r.Value;
                if (p.EndsWith("*") && path.StartsWith(p.Substring(0, p.Length - 1), StringComparison.OrdinalIgnoreCase) && p.Length > bestLen)
                {
                    best = r.Value;
                    bestLen = p.Length;
                }
            }
            return best;
        }

        void Handle(HttpListenerContext ctx)
        {
            var ex = new Exchange(this, ctx);
            try
            {
                MethodInfo m = Find(ctx.Request.HttpMethod, Regex.Replace(ctx.Request.Url.AbsolutePath, "/{2,}", "/"));
                if (m == null) ex.Reply(404, "no route");
                else m.Invoke(null, new object[] { ex });
            }
            catch (Exception e)
            {
                e = e.InnerException ?? e;
                try { ex.Reply(e is ProtocolViolationException ? 400 : 500, e.Message); } catch { }
            }
            Log?.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " -> " + ctx.Response.StatusCode);
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: PlatformServer.exe port storageDir [third_login=1] [isCloud=false] [isOpenThirdLogin=false]"
                    + " [loginWidth=800] [loginHeight=600]");
                Environment.Exit(2);
            }
            var s = new Server(int.Parse(args[0]), args[1], args.Skip(2).ToArray()) { Log = Console.Out };
            s.Start();
            Console.WriteLine("PlatformServer listening on " + s.BaseUrl + ", storage " + s.StorageDir);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>One request and its response, handed to a route.</summary>
    public class Exchange
    {
        public Server Server { get; }
        public HttpListenerRequest Request { get; }
        public HttpListenerResponse Response { get; }
        byte[] body;

        public Exchange(Server server, HttpListenerContext ctx)
        {
            Server = server;
            Request = ctx.Request;
            Response = ctx.Response;
        }

        /// <summary>The request body, as far as HttpListener's stream gives it (it stops at Content-Length). One
        /// that ends before Content-Length (a cancelled upload) is refused with 400 before the route uses it.</summary>
        public byte[] Body
        {
            get
            {
                if (body == null)
                {
                    var ms = new MemoryStream();
                    Request.InputStream.CopyTo(ms);
                    if (ms.Length < Request.ContentLength64)
                        throw new ProtocolViolationException("body of " + ms.Length + " bytes, Content-Length " + Request.ContentLength64);
                    body = ms.ToArray();
                }
                return body;
            }
        }

        public string BodyText { get { return Encoding.UTF8.GetString(Body); } }

        /// <summary>True when the Cookie header carries non-empty person_id (007: personId) and identity_id
        /// (007: identityId) and a token this server issued at a login and that is still its account's token.</summary>
        public bool CookieOk()
        {
            var c = Cookie();
            return new[] { "person_id personId", "identity_id identityId", "token" }
                .All(k => k.Split(' ').Any(n => c.ContainsKey(n) && c[n] != ""))
                && Routes008Login.AccountOf(c["token"]) != null;
        }

        /// <summary>The Cookie header in either form the programs send: name=value;… (004, 006:
        /// person_id=…;identity_id=…;token=…; 007, and 010 with the cookie 007 hands it:
        /// personId=…;identityId=…;token=…;personName=) or
        /// 008's JSON object {"person_id":"…","identity_id":"…","token":"…",…}.</summary>
        public Dictionary<string, string> Cookie()
        {
            var d = new Dictionary<string, string>();
            string header = Request.Headers["Cookie"] ?? "";
            if (header.TrimStart().StartsWith("{"))
            {
                foreach (Match m in Regex.Matches(header, "\"([^\"]*)\"\\s*:\\s*\"([^\"]*)\""))
                    d[m.Groups[1].Value] = m.Groups[2].Value;
                return d;
            }
            foreach (string part in header.Split(';'))
            {
                int i = part.IndexOf('=');
                if (i > 0) d[part.Substring(0, i).Trim()] = part.Substring(i + 1).Trim();
            }
            return d;
        }

        public void Reply(int status, string text, string contentType = "text/plain; charset=utf-8")
        {
            Reply(status, Encoding.UTF8.GetBytes(text ?? ""), contentType);
        }

        public void Reply(int status, byte[] data, string contentType)
        {
            Response.StatusCode = status;
            Response.ContentType = contentType;
            Response.ContentLength64 = data.Length;
            Response.OutputStream.Write(data, 0, data.Length);
            Response.OutputStream.Close();
        }
    }
}
