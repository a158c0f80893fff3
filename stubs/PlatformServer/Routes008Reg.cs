// Stand-in for the platform web API (not the real server): the registrations after 008 RalvaRia's
// uploads (the deck update window's resource insert or update, its placement and use type; the class
// test's answer picture and answer) and the term and time its login asks, written from their callers.
// The deck and login requests send X-TOKEN, the class test its cookie.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace PlatformServer
{
    static class Routes008Reg
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>The resources and answer pictures registered, by id: the fields their requests named.</summary>
        static readonly Dictionary<int, Dictionary<string, string>> Registered = new Dictionary<int, Dictionary<string, string>>();
        static int lastId;

        /// <summary>The text value of "key":"… in a body the caller builds by hand; its last value may
        /// lack the closing quote and brace.</summary>
        static string Field(string body, string key)
        {
            Match m = Regex.Match(body, "\"" + Regex.Escape(key) + "\"\\s*:\\s*\"([^\"]*)");
            return m.Success ? m.Groups[1].Value : "";
        }

        static int Register(Dictionary<string, string> fields)
        {
            lock (Registered)
            {
                Registered[++lastId] = fields;
                return lastId;
            }
        }

        /// <summary>The registered entry of id (a number) made for owner, or null.</summary>
        static Dictionary<string, string> Find(string id, string owner)
        {
            int n;
            Dictionary<string, string> fields;
            lock (Registered)
                return int.TryParse(id, out n) && Registered.TryGetValue(n, out fields) && fields["myusername"] == owner ? fields : null;
        }

        /// <summary>The deck update's edit: {resourceid, filekey, extendname, name}. ["Result"] is true
        /// when resourceid is a registered resource and filekey.extendname a stored file, which it then names.</summary>
        [Route("POST", "/datooss/api/UploadResource/UpdateResumeuploadResource")]
        static void UpdateResource(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            string body = ex.BodyText;
            int id;
            bool known;
            lock (Registered)
            {
                known = int.TryParse(Field(body, "resourceid"), out id) && Registered.ContainsKey(id)
                    && Routes007Res.Stored(ex.Server.StorageDir, Field(body, "filekey") + "." + Field(body, "extendname"));
                if (known) foreach (string key in new[] { "filekey", "extendname", "name" }) Registered[id][key] = Field(body, key);
            }
            ex.Reply(200, "{\"Result\":" + (known ? "true" : "false,\"Message\":\"no such resource or stored file\"") + "}", Json);
        }

        /// <summary>The deck update's new resource: {resourcename (Base64, "+" as "add"), extendname, filekey,
        /// author, structureid, myusername, identityid, subject_id, stageid, …}. Registers it when filekey.extendname
        /// is a stored file and answers its resource_myinfo_id.</summary>
        [Route("POST", "/datooss/api/UploadResource/insertUploadResource")]
        static void InsertResource(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            string body = ex.BodyText;
            var fields = new Dictionary<string, string>();
            foreach (string key in new[] { "resourcename", "extendname", "filekey", "myusername", "identityid", "structureid", "subject_id", "stageid" })
                fields[key] = Field(body, key);
            if (fields["resourcename"] == "" || fields["myusername"] == "" || !Routes007Res.Stored(ex.Server.StorageDir, fields["filekey"] + "." + fields["extendname"]))
            {
                ex.Reply(200, "{\"success\":false,\"info\":\"resourcename, myusername and a stored filekey expected\"}", Json);
                return;
            }
            string id = Register(fields).ToString();
            ex.Reply(200, "{\"success\":true,\"resource_myinfo_id\":" + Routes004.Quote(id) + ",\"resource_info_id\":" + Routes004.Quote(id) + "}", Json);
        }

        /// <summary>The new resource's place: {myusername, identityid, schemeid, myresourceinfo (the id above),
        /// …, resourcereategory_info [{volumeid, termid, coursepackageid, typeid, stageid}]}. Answers
        /// success and the resource's id (a number).</summary>
        [Route("POST", "/api/AddNewResource/UploadResource")]
        static void PlaceResource(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            string body = ex.BodyText, id = Field(body, "myresourceinfo");
            Dictionary<string, string> fields = Find(id, Field(body, "myusername"));
            if (fields == null) { ex.Reply(200, "{\"success\":false,\"id\":0}", Json); return; }
            lock (Registered)
                foreach (string key in new[] { "schemeid", "volumeid", "termid", "coursepackageid", "typeid" }) fields[key] = Field(body, key);
            ex.Reply(200, "{\"success\":true,\"id\":" + id + "}", Json);
        }

        /// <summary>The new resource's use: {myusername, identityid, typeid, suiteid, resource_minfoid}.
        /// ["Result"] is "200" for a registered resource of myusername.</summary>
        [Route("POST", "/api/dubside/insertresourceusetype")]
        static void ResourceUseType(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            string body = ex.BodyText;
            Dictionary<string, string> fields = Find(Field(body, "resource_minfoid"), Field(body, "myusername"));
            if (fields == null) { ex.Reply(200, "{\"Result\":\"404\",\"Message\":\"no such resource\"}", Json); return; }
            lock (Registered) fields["suiteid"] = Field(body, "suiteid");
            ex.Reply(200, "{\"Result\":\"200\"}", Json);
        }

        /// <summary>The class test's answer picture: {StudentResourse (Base64 of its name), FileName, BindGuid,
        /// NoBindGuid, Sign, IdentityId, RoleName, ResourceNum, ResourceType}. A picture stored under the
        /// resource path (name's first two characters/name/NoBindGuid) is registered: success,
        /// resource_info_id, resource_id_int.</summary>
        [Route("POST", "/DS_InteractiveTeaching/UploadStudentAnswer")]
        static void UploadStudentAnswer(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            string body = ex.BodyText, name = Routes008Save.FromBase64(Field(body, "StudentResourse")), nobound = Field(body, "NoBindGuid");
            if (name.Length < 2 || nobound == "" || !File.Exists(Path.Combine(ex.Server.StorageDir, ex.Server.Bucket, RoutesUpload.ResourcePath, name.Substring(0, 2), name, nobound)))
            {
                ex.Reply(200, "{\"success\":false,\"info\":\"no stored picture\"}", Json);
                return;
            }
            string id = Register(new Dictionary<string, string> { { "myusername", Field(body, "IdentityId") }, { "name", name }, { "nobound", nobound } }).ToString();
            ex.Reply(200, "{\"success\":true,\"resource_info_id\":" + Routes004.Quote(id) + ",\"resource_id_int\":" + Routes004.Quote(id) + "}", Json);
        }

        /// <summary>The class test's answer: {StudentResource, StudentAnswer, ClassId, SubjectId, SelectType,
        /// OnlyOneSubmit} (the last two hold JSON unescaped): ["success"] when the "filename" in OnlyOneSubmit
        /// names an answer picture UploadStudentAnswer registered.</summary>
        [Route("POST", "/DS_CustomCorrect/ReceiveStudentAnswer")]
        static void ReceiveStudentAnswer(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            string name = Field(ex.BodyText, "filename");
            bool ok = false;
            lock (Registered)
                foreach (Dictionary<string, string> fields in Registered.Values) ok |= name != "" && fields.ContainsKey("nobound") && fields["name"] == name;
            ex.Reply(200, ok ? "{\"success\":true}" : "{\"success\":false,\"info\":\"no registered answer picture named\"}", Json);
        }

        /// <summary>The current school term of a login: detail {id}, the term /cfg/date names.</summary>
        [Route("GET", "/currentTermUrl")]
        static void CurrentTerm(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            ex.Reply(200, "{\"result_code\":\"200\",\"detail\":{\"id\":" + Routes004.Quote(Routes008Prep.TermId) + "}}", Json);
        }

        /// <summary>The server's time for a login's clock check: detail "yyyy-MM-dd HH:mm:ss".</summary>
        [Route("GET", "/currentDateTimeUrl")]
        static void CurrentDateTime(Exchange ex)
        {
            if (!Routes008Prep.TokenOk(ex)) return;
            ex.Reply(200, "{\"result_code\":\"200\",\"detail\":" + Routes004.Quote(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "}", Json);
        }
    }
}
