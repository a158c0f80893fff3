// Stand-in for the platform web API (not the real server): the course-package calls of 008
// RalvaRia's lesson-preparation upload (PPTUploadWindow: term, package lookup and creation, the
// package's resource types) and of 007's upload (UploadControl), written from its callers. 008
// sends its X-TOKEN header, 007 its token header (and its cookie when it creates a package); each
// answer holds the fields both read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PlatformServer
{
    static class Routes008Prep
    {
        /// <summary>The packages created, keyed by teacher/scheme/structure/volume.</summary>
        static readonly Dictionary<string, string> Packages = new Dictionary<string, string>();

        /// <summary>A token of a login in X-TOKEN (008) or token (007), or the cookie; otherwise the 401 answer.</summary>
        internal static bool TokenOk(Exchange ex)
        {
            if (Routes008Login.AccountOf(ex.Request.Headers["X-TOKEN"]) != null || Routes008Login.AccountOf(ex.Request.Headers["token"]) != null
                || ex.CookieOk()) return true;
            ex.Reply(401, "{\"success\":false,\"info\":\"not logged in\"}", "application/json; charset=utf-8");
            return false;
        }

        /// <summary>The current school term: this year's first.</summary>
        internal static string TermId => DateTime.Now.Year + "-1";

        /// <summary>name=value&amp;… (the caller does not encode the values).</summary>
        internal static Dictionary<string, string> Form(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                int i = pair.IndexOf('=');
                if (i > 0) form[Uri.UnescapeDataString(pair.Substring(0, i))] = Uri.UnescapeDataString(pair.Substring(i + 1));
            }
            return form;
        }

        static string Key(string teacher, string scheme, string structure, string volume)
        {
            return teacher + "/" + scheme + "/" + structure + "/" + volume;
        }

        /// <summary>The current school term: ["data"] (008), ["term_id"] (007).</summary>
        [Route("GET", "/cfg/date")]
        static void Term(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            string term = Routes004.Quote(TermId);
            ex.Reply(200, "{\"success\":true,\"data\":" + term + ",\"term_id\":" + term + "}", "application/json; charset=utf-8");
        }

        /// <summary>?teacher_id&amp;scheme_id&amp;stage_id&amp;structure_id&amp;volume_id: ["data"] (008: package_id) and
        /// ["d_course_package"] (007: id) list the structure's package, empty when none was created.</summary>
        [Route("GET", "/preparation/structure/package")]
        static void FindPackage(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            var q = ex.Request.QueryString;
            string id;
            lock (Packages) Packages.TryGetValue(Key(q["teacher_id"], q["scheme_id"], q["structure_id"], q["volume_id"]), out id);
            ex.Reply(200, "{\"success\":true,\"data\":[" + (id == null ? "" : "{\"package_id\":" + Routes004.Quote(id) + "}")
                + "],\"d_course_package\":[" + (id == null ? "" : "{\"id\":" + Routes004.Quote(id) + "}") + "]}", "application/json; charset=utf-8");
        }

        /// <summary>Form teacher_id, scheme_id, structure_id, volume_id (required) and the names (008), or
        /// JSON personid, terminalsourceid, chapterid, termid and the names (007): creates the package
        /// and answers its package_id (008) and id (007).</summary>
        [Route("POST", "/preparation/package")]
        static void CreatePackage(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            bool json = ex.BodyText.TrimStart().StartsWith("{");
            var form = json ? new[] { "personid", "terminalsourceid", "chapterid", "termid" }.ToDictionary(k => k, k => Routes008Login.Field(ex.BodyText, k)) : Form(ex.BodyText);
            string teacher, scheme, structure, volume;
            form.TryGetValue(json ? "personid" : "teacher_id", out teacher);
            form.TryGetValue(json ? "terminalsourceid" : "scheme_id", out scheme);
            form.TryGetValue(json ? "chapterid" : "structure_id", out structure);
            form.TryGetValue(json ? "termid" : "volume_id", out volume);
            if (string.IsNullOrEmpty(teacher) || string.IsNullOrEmpty(scheme) || string.IsNullOrEmpty(structure))
            {
                ex.Reply(200, "{\"success\":false,\"info\":\"teacher_id, scheme_id and structure_id expected\"}", "application/json; charset=utf-8");
                return;
            }
            string id = Guid.NewGuid().ToString("N");
            lock (Packages) Packages[Key(teacher, scheme, structure, volume)] = id;
            ex.Reply(200, "{\"success\":true,\"package_id\":" + Routes004.Quote(id) + ",\"id\":" + Routes004.Quote(id) + "}", "application/json; charset=utf-8");
        }

        /// <summary>Whether a package of this id was created here.</summary>
        internal static bool PackageKnown(string id)
        {
            lock (Packages) return Packages.ContainsValue(id);
        }

        /// <summary>/preparation/package/{id}/slide_lesson_plan/ceiling/init: the resource types a
        /// package takes ("list" of id/name), for a package created here.</summary>
        [Route("GET", "/preparation/package/*")]
        static void PackageTypes(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            string[] parts = ex.Request.Url.AbsolutePath.Split('/');
            if (!(parts.Length == 7 && parts[4] == "slide_lesson_plan" && PackageKnown(parts[3]))) { ex.Reply(200, "{\"success\":false,\"list\":[]}", "application/json; charset=utf-8"); return; }
            ex.Reply(200, "{\"success\":true,\"list\":[{\"id\":\"2\",\"name\":\"文本\",\"package_id\":" + Routes004.Quote(parts[3]) + "},{\"id\":\"1\",\"name\":\"课件资源包\",\"package_id\":" + Routes004.Quote(parts[3]) + "}]}", "application/json; charset=utf-8");
        }
    }
}
