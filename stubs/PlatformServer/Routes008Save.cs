// Stand-in for the platform web API (not the real server): the resource registration 008 RalvaRia's
// tool editor (SubjectToolEditWindow.InsertRes) posts once its file is stored, written from its
// caller. The body is the <fileSave>…<fileSaveEnd> text (left unclosed), its fileGUID the file name
// in Base64 with "+" written "_add_"; the answer is the JSON InsertResourceResult reads ("success",
// "resource_info_id"). The caller sends 008's JSON cookie. The resources registered are kept here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PlatformServer
{
    static class Routes008Save
    {
        const string Json = "application/json; charset=utf-8";

        /// <summary>File name -> the resource registered for it (id, title, type, creator).</summary>
        static readonly Dictionary<string, string[]> Resources = new Dictionary<string, string[]>();

        /// <summary>The text of an element of the posted body ("" when absent).</summary>
        static string Element(string body, string name)
        {
            Match m = Regex.Match(body, "<" + name + ">([^<]*)</" + name + ">");
            return m.Success ? m.Groups[1].Value : "";
        }

        /// <summary>The UTF-8 text of a Base64 value ("" when it is not Base64).</summary>
        internal static string FromBase64(string text)
        {
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(text)); }
            catch (FormatException) { return ""; }
        }

        /// <summary>Registers the file the body names when a file of that name is stored in this server's
        /// bucket; saving the same file again overwrites its record and keeps its resource_info_id.</summary>
        [Route("POST", "/Communication_DS/UploadFileEndSave.ashx")]
        static void UploadFileEndSave(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string body = ex.BodyText;
            string file = FromBase64(Element(body, "fileGUID").Replace("_add_", "+"));
            if (!Routes007Res.Stored(Path.Combine(ex.Server.StorageDir, ex.Server.Bucket), file))
            {
                ex.Reply(200, "{\"success\":false,\"info\":\"no stored file " + file.Replace("\"", "") + "\"}", Json);
                return;
            }
            string id;
            lock (Resources)
            {
                string[] old;
                id = Resources.TryGetValue(file, out old) ? old[0] : Guid.NewGuid().ToString("N");
                Resources[file] = new[] { id, Element(body, "resTitle"), Element(body, "resType"), Element(body, "createUserID") };
            }
            ex.Reply(200, "{\"success\":true,\"resource_info_id\":" + Routes004.Quote(id) + "}", Json);
        }
    }
}
