// Stand-in for the platform endpoints the PowerPoint add-in (007) calls at its start, in its
// server settings and for the textbook tree of its upload (not the real server), written from
// ThisAddIn.CheckThirdLogin, SettingUserControl.CheckIsCloud and UploadControl (the teacher's
// teaching process, the versions of a subject, a version's volumes, a volume's chapters and
// sections, the teacher's progress), which sends its token header.
using System.Collections.Generic;
using System.Linq;

namespace PlatformServer
{
    static class Routes007
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>id, parent id, name: the versions of subject 9, their volumes, the volumes' chapters
        /// and the chapters' sections.</summary>
        static readonly string[][] Catalogue =
        {
            new[] { "s1", "9", "Edition One" }, new[] { "s2", "9", "Edition Two" },
            new[] { "v1", "s1", "Volume One" }, new[] { "v2", "s1", "Volume Two" }, new[] { "v3", "s2", "Volume One" },
            new[] { "c1", "v1", "Chapter One" }, new[] { "c2", "v1", "Chapter Two" }, new[] { "c3", "v2", "Chapter One" },
            new[] { "c11", "c1", "Section One" }, new[] { "c12", "c1", "Section Two" },
        };

        /// <summary>person id -> subject, subject name, stage, version, volume, chapter the teacher is at.</summary>
        static readonly Dictionary<string, string[]> Progress = new Dictionary<string, string[]>
        {
            { "1001", new[] { "9", "Mathematics", "3", "s1", "v1", "c1" } },
        };

        static IEnumerable<string[]> Children(string id)
        {
            return Catalogue.Where(n => n[1] == id);
        }

        /// <summary>A node as the tree reads it; its level is its depth under the subject (a volume is 2).</summary>
        static string Node(string[] n, string hasChildren)
        {
            int level = 1;
            for (string p = n[1]; Catalogue.Any(c => c[0] == p); p = Catalogue.First(c => c[0] == p)[1]) level++;
            return "\"structure_id\":" + Routes004.Quote(n[0]) + ",\"structure_name\":" + Routes004.Quote(n[2]) + ",\"parent_id\":" + Routes004.Quote(n[1])
                + ",\"has_children\":" + hasChildren + ",\"level\":" + Routes004.Quote(level.ToString());
        }

        /// <summary>The server's third_login setting ("0": the add-in looks up its third-party login).</summary>
        [Route("GET", "/327/third-login.htm")]
        static void ThirdLogin(Exchange ex)
        {
            ex.Reply(200, "{\"third_login\":" + Routes004.Quote(ex.Server.Settings["third_login"]) + "}", Json);
        }

        /// <summary>Whether files go to cloud storage: the server's isCloud setting.</summary>
        [Route("GET", "/file/primary/isCloud")]
        static void IsCloud(Exchange ex)
        {
            ex.Reply(200, "{\"data\":" + Routes004.Quote(ex.Server.Settings["isCloud"]) + "}", Json);
        }

        /// <summary>?personid: the teacher's teaching process (subject, stage, volume); "success" "false" for a
        /// teacher without one.</summary>
        [Route("GET", "/webapi/schemeprocess/def")]
        static void SchemeProcess(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            string[] p;
            if (!Progress.TryGetValue(ex.Request.QueryString["personid"] ?? "", out p)) { ex.Reply(200, "{\"success\":\"false\"}", Json); return; }
            ex.Reply(200, "{\"success\":\"true\",\"subject_id\":" + Routes004.Quote(p[0]) + ",\"subject_name\":" + Routes004.Quote(p[1])
                + ",\"stage_id\":" + Routes004.Quote(p[2]) + ",\"volume_id\":" + Routes004.Quote(p[4]) + "}", Json);
        }

        /// <summary>/webapi/schemeprocess/{subject}/terminalsource: the subject's versions.</summary>
        [Route("GET", "/webapi/schemeprocess/*")]
        static void Versions(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            string[] parts = ex.Request.Url.AbsolutePath.Split('/');
            var versions = parts.Length == 5 && parts[4] == "terminalsource" ? Children(parts[3]).ToList() : new List<string[]>();
            ex.Reply(200, "{\"success\":" + (versions.Count > 0 ? "true" : "false") + ",\"version_list\":["
                + string.Join(",", versions.Select(v => "{\"version_id\":" + Routes004.Quote(v[0]) + ",\"version_name\":" + Routes004.Quote(v[2]) + "}")) + "]}", Json);
        }

        /// <summary>?schemeId: the version's volumes.</summary>
        [Route("GET", "/webapi/terminalStructure/list")]
        static void Volumes(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            ex.Reply(200, "{\"volume_list\":[" + string.Join(",", Children(ex.Request.QueryString["schemeId"] ?? "")
                .Select(v => "{" + Node(v, Children(v[0]).Any() ? "\"true\"" : "\"false\"") + "}")) + "]}", Json);
        }

        /// <summary>?parentId: the volume's chapters, each with its sections. The caller reads an answer only when
        /// it names SectionList (a section list, not a teaching process), so its "type" says so.</summary>
        [Route("GET", "/webapi/terminalStructure/lists")]
        static void Chapters(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            ex.Reply(200, "{\"success\":true,\"type\":\"SectionList\",\"section_list\":[" + string.Join(",", Children(ex.Request.QueryString["parentId"] ?? "")
                .Select(c => "{" + Node(c, Children(c[0]).Any() ? "true" : "false") + ",\"structure_list\":["
                    + string.Join(",", Children(c[0]).Select(s => "{" + Node(s, "false") + "}")) + "]}")) + "]}", Json);
        }

        /// <summary>?subjectid&amp;personid&amp;terminalsourceid&amp;termid: the chapter the teacher is at in that
        /// volume ("structure_id"); "success" false elsewhere.</summary>
        [Route("GET", "/webapi/teachprocess")]
        static void TeachProcess(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            var q = ex.Request.QueryString;
            string[] p;
            bool at = Progress.TryGetValue(q["personid"] ?? "", out p) && p[0] == q["subjectid"] && p[3] == q["terminalsourceid"] && p[4] == q["termid"];
            ex.Reply(200, at ? "{\"success\":true,\"structure_id\":" + Routes004.Quote(p[5]) + "}" : "{\"success\":false}", Json);
        }
    }
}
