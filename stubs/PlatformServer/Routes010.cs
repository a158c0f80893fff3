// Stand-in for the platform web API (not the real server): the routes 010 ToolBrowser (CefDSWeb)
// calls, written from its callers: the OSS signature request (WebUtil.get_assign), the resource
// registrations after an upload (HtmlToolForm / SubjectToolEditForm .InsertRes) and the resource
// download (LorreLix FileDownloader / DownloadThread, ranged GETs).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

namespace PlatformServer
{
    static class Routes010
    {
        /// <summary>Body gzip("data=" + BASE64(text)); the text is signed as sent, one signature answered
        /// in the shape GetWebMessage.GetSignatureInfos reads.</summary>
        [Route("POST", "/cngls/signature/signatureserial/apply")]
        static void ApplySignature(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            byte[] body = ex.Body;
            if ((ex.Request.Headers["Content-Encoding"] ?? "").Contains("gzip"))
            {
                using (var gz = new GZipStream(new MemoryStream(body), CompressionMode.Decompress))
                using (var ms = new MemoryStream()) { gz.CopyTo(ms); body = ms.ToArray(); }
            }
            string form = Encoding.UTF8.GetString(body);
            if (!form.StartsWith("data=")) { ex.Reply(400, "data expected"); return; }
            string text = Encoding.UTF8.GetString(Convert.FromBase64String(form.Substring(5)));
            string date = DateTime.UtcNow.ToString("R");
            ex.Reply(200, "{\"signature_count\":1,\"method\":\"apply\",\"signature_list\":[{\"file_name\":\"\",\"signature\":"
                          + Routes004.Quote(ex.Server.Sign(text + date)) + ",\"date_time\":" + Routes004.Quote(date) + "}],\"info\":\"ok\"}",
                     "application/json; charset=utf-8");
        }

        /// <summary>A &lt;resourceInfo&gt; XML naming an uploaded file (path = BASE64 of its name, datachecksum);
        /// registered when the school-server upload (STORAGE/cfg/datafile/XX/name) holds it.</summary>
        [Route("POST", "/durcsm/rest/v1/resources")]
        static void Resources(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string xml = ex.BodyText;
            Match path = Regex.Match(xml, "<path>([^<]*)</path>");
            Match sum = Regex.Match(xml, "<datachecksum>([^<]*)</datachecksum>");
            if (!path.Success || !sum.Success) { ex.Reply(400, "resourceInfo expected"); return; }
            string name = Encoding.UTF8.GetString(Convert.FromBase64String(path.Groups[1].Value.Replace("%2B", "+")));
            bool stored = name.Length > 2 && File.Exists(Path.Combine(ex.Server.StorageDir, "cfg", "datafile", name.Substring(0, 2), name));
            Answer(ex, stored, sum.Groups[1].Value);
        }

        /// <summary>Form "[param_json=]file_data@BASE64(name)&amp;…&amp;cscode=CODE&amp;resource_type=10…"
        /// (the "+" of the BASE64 sent as "@@"); registered under its cscode.</summary>
        [Route("POST", "/interfaces/data_tran.ashx")]
        static void DataTran(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string form = ex.BodyText;
            Match file = Regex.Match(form, "file_data@([^&]*)");
            Match code = Regex.Match(form, "[&?]cscode=([^&]*)");
            if (!file.Success || !code.Success) { ex.Reply(400, "file_data and cscode expected"); return; }
            string name = Encoding.UTF8.GetString(Convert.FromBase64String(file.Groups[1].Value.Replace("@@", "+")));
            Answer(ex, name.StartsWith(code.Groups[1].Value, StringComparison.OrdinalIgnoreCase), code.Groups[1].Value);
        }

        static void Answer(Exchange ex, bool success, string id)
        {
            ex.Reply(200, "{\"success\":" + (success ? "true" : "false") + ",\"resource_info_id\":" + Routes004.Quote(success ? id : "")
                          + ",\"resource_myinfo_id\":\"\",\"resource_id_int\":\"\",\"resource_id_char\":" + Routes004.Quote(success ? id : "") + "}",
                     "application/json; charset=utf-8");
        }

        /// <summary>The resource files (STORAGE/resource/…); a "Range: bytes=a-b" answers that slice (206).</summary>
        [Route("GET", "/resource/*")]
        static void Resource(Exchange ex)
        {
            string root = Path.Combine(ex.Server.StorageDir, "resource");
            string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(ex.Request.Url.AbsolutePath.Substring("/resource/".Length))));
            if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file)) { ex.Reply(404, "no such resource"); return; }
            byte[] data = File.ReadAllBytes(file);
            Match range = Regex.Match(ex.Request.Headers["Range"] ?? "", @"bytes=(\d+)-(\d*)");
            if (!range.Success) { ex.Reply(200, data, "application/octet-stream"); return; }
            long from = long.Parse(range.Groups[1].Value);
            long to = range.Groups[2].Value == "" ? data.Length - 1 : Math.Min(long.Parse(range.Groups[2].Value), data.Length - 1);
            if (from > to) { ex.Reply(416, "bad range"); return; }
            byte[] part = new byte[to - from + 1];
            Array.Copy(data, from, part, 0, part.Length);
            ex.Response.Headers["Content-Range"] = "bytes " + from + "-" + to + "/" + data.Length;
            ex.Reply(206, part, "application/octet-stream");
        }
    }
}
