// Stand-in for the platform web API (not the real server): the resource registrations of the
// PowerPoint add-in (007) after it stored a deck, written from their callers: UploadControl
// (/resource/upload/new, then /resource/upload/map into its course package; /resource/upload for
// an edit; JSON) and PPTUploadAndUpdataContro (/api/ssi/json/uploadResourceByTeacher, then
// saveSchemeAndResourcesForIns and exitResourceForExam; saveResource for an edit; forms). Each
// sends the add-in's cookie. A stored file is registered under a new id; the requests that follow
// name that id.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PlatformServer
{
    static class Routes007Res
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>resource id -> its stored file's name.</summary>
        static readonly Dictionary<string, string> Resources = new Dictionary<string, string>();
        /// <summary>The ids of the resources a package, scheme or suite was given.</summary>
        static readonly List<string> Placed = new List<string>();

        static string Get(Dictionary<string, string> d, string key)
        {
            string v;
            return d.TryGetValue(key, out v) ? v : "";
        }

        /// <summary>A field of a flat JSON object, "" when it has none.</summary>
        static string Get(string json, string key)
        {
            return Routes008Login.Field(json, key) ?? "";
        }

        /// <summary>Whether dir or a folder below it holds a file of this name.</summary>
        internal static bool Stored(string dir, string name)
        {
            return Regex.IsMatch(name, "^[\\w.-]+\\.\\w+$") && Directory.Exists(dir) && Directory.EnumerateFiles(dir, name, SearchOption.AllDirectories).Any();
        }

        /// <summary>Registers the stored file under a new id ("success" false and no id when it is not stored).</summary>
        static void Register(Exchange ex, string file)
        {
            if (!Stored(ex.Server.StorageDir, file)) { ex.Reply(200, "{\"success\":false}", Json); return; }
            string id;
            lock (Resources)
            {
                id = (Resources.Count + 1).ToString();
                Resources[id] = file;
            }
            ex.Reply(200, "{\"success\":true,\"resource_myinfo_id\":" + Routes004.Quote(id) + "}", Json);
        }

        /// <summary>Gives the resources to a package, scheme or suite when each is registered; answers "success"
        /// and, for a map, its number ("id").</summary>
        static void Place(Exchange ex, IEnumerable<string> ids, bool withId)
        {
            var list = ids.ToList();
            bool ok;
            int number;
            lock (Resources)
            {
                ok = list.Count > 0 && list.All(Resources.ContainsKey);
                if (ok) Placed.AddRange(list);
                number = Placed.Count;
            }
            ex.Reply(200, "{\"success\":" + (ok ? "true" : "false") + (ok && withId ? ",\"id\":" + number : "") + "}", Json);
        }

        /// <summary>Replaces a registered resource's file ("success" false for an unknown id or a file not stored).</summary>
        static void Replace(Exchange ex, string id, string file)
        {
            bool ok = Stored(ex.Server.StorageDir, file);
            lock (Resources)
            {
                ok = ok && Resources.ContainsKey(id);
                if (ok) Resources[id] = file;
            }
            ex.Reply(200, "{\"success\":" + (ok ? "true" : "false") + "}", Json);
        }

        /// <summary>JSON resfath, prefix (the stored file is resfath.prefix), resource_name, chapterid, …</summary>
        [Route("POST", "/resource/upload/new")]
        static void UploadNew(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string f = ex.BodyText;
            Register(ex, Get(f, "resfath") + "." + Get(f, "prefix"));
        }

        /// <summary>JSON resourcesid ("[{\"ID\":0}]"), coursepackageid (a package created here), chaptername, termid, …</summary>
        [Route("POST", "/resource/upload/map")]
        static void UploadMap(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string f = ex.BodyText;
            var ids = Regex.Matches(Get(f, "resourcesid"), "\"([^\"]+)\"\\s*:").Cast<Match>().Select(m => m.Groups[1].Value);
            if (!Routes008Prep.PackageKnown(Get(f, "coursepackageid"))) ids = new string[0];
            Place(ex, ids, true);
        }

        /// <summary>JSON resourceid, resfath, prefix: an edit of a registered resource.</summary>
        [Route("POST", "/resource/upload")]
        static void UploadEdit(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string f = ex.BodyText;
            Replace(ex, Get(f, "resourceid"), Get(f, "resfath") + "." + Get(f, "prefix"));
        }

        /// <summary>Form resourceMyinfoId, resourceExt (the stored file is resourceMyinfoId.resourceExt), title, …</summary>
        [Route("POST", "/api/ssi/json/uploadResourceByTeacher")]
        static void UploadByTeacher(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            var f = Routes008Prep.Form(ex.BodyText);
            Register(ex, Get(f, "resourceMyinfoId") + "." + Get(f, "resourceExt"));
        }

        /// <summary>Form resources ("ID_0,0"), schemeId, structureid, coursepackage, …</summary>
        [Route("POST", "/api/ssi/json/saveSchemeAndResourcesForIns")]
        static void SaveScheme(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string resources = Get(Routes008Prep.Form(ex.BodyText), "resources");
            Place(ex, resources.Split(',').Where(r => r.Contains("_")).Select(r => r.Substring(0, r.IndexOf('_'))), true);
        }

        /// <summary>Form resourceIds (comma-separated), suiteid, …</summary>
        [Route("POST", "/api/ssi/json/exitResourceForExam")]
        static void ToSuite(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            Place(ex, Get(Routes008Prep.Form(ex.BodyText), "resourceIds").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries), false);
        }

        /// <summary>Form resourceId, resourceMyinfoId, resourceExt: an edit of a registered resource.</summary>
        [Route("POST", "/api/ssi/json/saveResource")]
        static void SaveResource(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            var f = Routes008Prep.Form(ex.BodyText);
            Replace(ex, Get(f, "resourceId"), Get(f, "resourceMyinfoId") + "." + Get(f, "resourceExt"));
        }
    }
}
