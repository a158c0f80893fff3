// Stand-in for the platform web API (not the real server): the calls of 008 RalvaRia's teaching
// window, written from its callers. TeachingMainWindows.ClassState posts the class statistics (JSON with
// "class_id") to /classroom/statistics/save, the toolbar operation codes ({"actionlist":"","classes":[…]})
// to /classroom/statistics/behavior and the class state ({"client_id","status_flag","sc_user_id"};
// status_flag 0 delete, 1 join, 2 heartbeat) to /classroom/state, and reads "code" ("1" = accepted)
// and, for the state, "result" ("1" = the class was ended elsewhere). The callers send no cookie.
// The reported class ids, the operation codes and the classes (going on or ended) are kept here.
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;

namespace PlatformServer
{
    static class Routes008Teach
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>The class_ids a statistics report was posted for.</summary>
        static readonly HashSet<string> Reports = new HashSet<string>();
        /// <summary>The operation codes posted, in order.</summary>
        static readonly List<string> Behaviors = new List<string>();
        /// <summary>Class id -> true once /subject/tool/over ended it, false while it is going on.</summary>
        internal static readonly Dictionary<string, bool> Classes = new Dictionary<string, bool>();

        /// <summary>The request's JSON object as XML (JsonReaderWriterFactory's view), or null after a 400.</summary>
        static XElement ReadJson(Exchange ex)
        {
            try
            {
                using (XmlDictionaryReader r = JsonReaderWriterFactory.CreateJsonReader(ex.Body, XmlDictionaryReaderQuotas.Max))
                {
                    XElement root = XElement.Load(r);
                    if ((string)root.Attribute("type") == "object") return root;
                }
            }
            catch (XmlException) { }
            ex.Reply(400, "{\"code\":\"2\",\"msg\":\"JSON object expected\"}", Json);
            return null;
        }

        /// <summary>Keeps the report's class_id; answers how many classes have a report.</summary>
        [Route("POST", "/classroom/statistics/save")]
        static void SaveStatistics(Exchange ex)
        {
            XElement body = ReadJson(ex);
            if (body == null) return;
            string id = (string)body.Element("class_id");
            if (string.IsNullOrEmpty(id)) { ex.Reply(200, "{\"code\":\"3\",\"msg\":\"class_id expected\"}", Json); return; }
            int count;
            lock (Reports)
            {
                Reports.Add(id);
                count = Reports.Count;
            }
            ex.Reply(200, "{\"code\":\"1\",\"count\":" + count + "}", Json);
        }

        /// <summary>Keeps the posted operation codes; answers how many are kept.</summary>
        [Route("POST", "/classroom/statistics/behavior")]
        static void SaveBehavior(Exchange ex)
        {
            XElement body = ReadJson(ex);
            if (body == null) return;
            XElement classes = body.Element("classes");
            if (classes == null || (string)classes.Attribute("type") != "array") { ex.Reply(200, "{\"code\":\"3\",\"msg\":\"classes expected\"}", Json); return; }
            int count;
            lock (Behaviors)
            {
                foreach (XElement code in classes.Elements()) Behaviors.Add((string)code);
                count = Behaviors.Count;
            }
            ex.Reply(200, "{\"code\":\"1\",\"count\":" + count + "}", Json);
        }

        /// <summary>A join, or a heartbeat of a class not yet known, records the class as going on; a
        /// delete forgets it. "result" is "1" when /subject/tool/over has ended the class.</summary>
        [Route("POST", "/classroom/state")]
        static void ClassState(Exchange ex)
        {
            XElement body = ReadJson(ex);
            if (body == null) return;
            string id = (string)body.Element("client_id"), flag = (string)body.Element("status_flag");
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(flag))
            {
                ex.Reply(200, "{\"code\":\"3\",\"msg\":\"client_id and status_flag expected\"}", Json);
                return;
            }
            bool ended;
            lock (Classes)
            {
                Classes.TryGetValue(id, out ended);
                if (flag == "0") Classes.Remove(id);
                else if (flag == "1") Classes[id] = ended = false;
                else if (!Classes.ContainsKey(id)) Classes[id] = false;
            }
            ex.Reply(200, "{\"code\":\"1\",\"result\":\"" + (ended ? "1" : "0") + "\"}", Json);
        }
    }
}
