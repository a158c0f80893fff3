// Stand-in for the platform web API (not the real server): the calls of 008 RalvaRia's teaching
// window, written from its callers. TeachingMainWindows.7 posts the class statistics (JSON) to
// /classroom/statistics/save, the toolbar operation codes ({"actionlist":"","classes":[…]}) to
// /classroom/statistics/behavior and the class-state heartbeat ({"client_id","status_flag",
// "sc_user_id"}) to /classroom/state, and reads "code" ("1" = accepted) and, for the state,
// "result" ("1" = the class was ended elsewhere). The callers send no cookie.
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;

namespace PlatformServer
{
    public static class Routes008Teach
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>The last body each path received (tests read them).</summary>
        public static readonly Dictionary<string, string> Received = new Dictionary<string, string>();

        /// <summary>The request's JSON object as XML (JsonReaderWriterFactory's view), or null after a 400.</summary>
        static XElement ReadJson(Exchange ex)
        {
            byte[] body = ex.Body;
            lock (Received) Received[ex.Request.Url.AbsolutePath] = ex.BodyText;
            try
            {
                using (XmlDictionaryReader r = JsonReaderWriterFactory.CreateJsonReader(body, XmlDictionaryReaderQuotas.Max))
                {
                    XElement root = XElement.Load(r);
                    if ((string)root.Attribute("type") == "object") return root;
                }
            }
            catch (XmlException) { }
            ex.Reply(400, "{\"code\":\"2\",\"msg\":\"JSON object expected\"}", Json);
            return null;
        }

        [Route("POST", "/classroom/statistics/save")]
        static void SaveStatistics(Exchange ex)
        {
            if (ReadJson(ex) == null) return;
            ex.Reply(200, "{\"code\":\"1\"}", Json);
        }

        [Route("POST", "/classroom/statistics/behavior")]
        static void SaveBehavior(Exchange ex)
        {
            XElement body = ReadJson(ex);
            if (body == null) return;
            XElement classes = body.Element("classes");
            if (classes == null || (string)classes.Attribute("type") != "array") { ex.Reply(200, "{\"code\":\"3\",\"msg\":\"classes expected\"}", Json); return; }
            ex.Reply(200, "{\"code\":\"1\"}", Json);
        }

        [Route("POST", "/classroom/state")]
        static void ClassState(Exchange ex)
        {
            XElement body = ReadJson(ex);
            if (body == null) return;
            if (string.IsNullOrEmpty((string)body.Element("client_id")) || string.IsNullOrEmpty((string)body.Element("status_flag")))
            {
                ex.Reply(200, "{\"code\":\"3\",\"msg\":\"client_id and status_flag expected\"}", Json);
                return;
            }
            ex.Reply(200, "{\"code\":\"1\",\"result\":\"0\"}", Json);
        }
    }
}
