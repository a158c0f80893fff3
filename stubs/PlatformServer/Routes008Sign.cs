// Stand-in for the platform web API (not the real server): the upload signature requests of 008's
// and 007's WebUtil.get_assign, written from their callers. 008 posts "verifyStr=" + BASE64(text) to
// /middle_school, 007 "message=" + BASE64(text) to /client.api.resource (gzip'd when
// Content-Encoding says so); each caller names its file and object key in its own form of the text.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PlatformServer
{
    static class Routes008Sign
    {
        /// <summary>The callers' forms of a file name and its key, tried in turn.</summary>
        static readonly Regex[] Forms =
        {
            // {"FileName":"N","OssKey":"K",…}: 008's class test, tool editor and lesson window; 007's upload ("filename", "osskey").
            new Regex("\"filename\"\\s*:\\s*\"([^\"]*)\"\\s*,\\s*\"osskey\"\\s*:\\s*\"([^\"]*)\"", RegexOptions.IgnoreCase),
            // …?fileName=N&fileKey=K&…: 007's courseware update.
            new Regex("[?&]fileName=([^&]*)&fileKey=([^&]*)"),
            // ["N|K"]: 008's tool preview.
            new Regex("\"([^\"|]+)\\|([^\"]+)\""),
        };

        [Route("POST", "/middle_school")]
        static void MiddleSchool(Exchange ex)
        {
            Sign(ex, "verifyStr");
        }

        [Route("POST", "/client.api.resource")]
        static void ClientResource(Exchange ex)
        {
            Sign(ex, "message");
        }

        /// <summary>Each key names this server's bucket, then "/" and the object ("/bucket/path", "bucket/path";
        /// "\" as "/") or, with no "/" between (008's class test, 007's upload), the object under the resource
        /// path ("/bucketres/…"), and is signed as 004's batch signature signs a PUT of
        /// application/octet-stream of /bucket/path. A text with no key, or a key that does not start with this server's bucket, is refused.</summary>
        static void Sign(Exchange ex, string field)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string text = Routes004.PostedText(ex, field);
            string bucket = ex.Server.Bucket;
            var files = new List<KeyValuePair<string, string>>();
            foreach (Regex form in Forms)
            {
                foreach (Match m in form.Matches(text))
                {
                    string key = m.Groups[2].Value.Replace('\\', '/').TrimStart('/');
                    string path = key.StartsWith(bucket + "/") ? key.Substring(bucket.Length).TrimStart('/')
                        : key.StartsWith(bucket + RoutesUpload.ResourcePath + "/") ? key.Substring(bucket.Length) : "";
                    if (path == "") { ex.Reply(400, "no key of bucket " + bucket); return; }
                    files.Add(new KeyValuePair<string, string>(m.Groups[1].Value, "\n/" + bucket + "/" + path));
                }
                if (files.Count > 0) break;
            }
            if (files.Count == 0) { ex.Reply(400, "no file key"); return; }
            Routes004.ReplySignatures(ex, "PUT\n\napplication/octet-stream\n", files);
        }
    }
}
