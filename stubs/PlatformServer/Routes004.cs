// Stand-in for the platform web API (not the real server): the routes 004 WindowsFormsUpload calls
// besides getSignature and the object storage, written from 004's callers: the batch signature
// (CalvaLin/DsAliyunSDK.get_assign, GetWebMessage.WebMessageEx) and the school server's own
// upload (HttpUploadFile.Upload_Request2). Signatures are this server's HMAC of what is posted.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

namespace PlatformServer
{
    static class Routes004
    {
        const string Str = "\"((?:[^\"\\\\]|\\\\.)*)\"";

        /// <summary>Body "sign_json=BASE64(json)" (gzip'd when Content-Encoding says so) or the bare json
        /// {method:"PUT\n\n…\n",signature_list:[{file_name:..,key:"\n/bucket/key"}]} (keys may be unquoted).
        /// Each entry is signed as method + date + key; the answer is the JSON GetSignatureInfos reads.</summary>
        [Route("POST", "/evredor_yy/ypt/uploadres/batchGetSignature")]
        static void BatchGetSignature(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string text = PostedText(ex, "sign_json");
            Match method = Regex.Match(text, "\"?method\"?\\s*:\\s*" + Str);
            MatchCollection items = Regex.Matches(text, "\"?file_name\"?\\s*:\\s*" + Str + "\\s*,\\s*\"?key\"?\\s*:\\s*" + Str);
            if (!method.Success || items.Count == 0) { ex.Reply(400, "bad sign_json"); return; }
            var files = new List<KeyValuePair<string, string>>();
            foreach (Match it in items)
                files.Add(new KeyValuePair<string, string>(Unescape(it.Groups[1].Value), Unescape(it.Groups[2].Value)));
            ReplySignatures(ex, Unescape(method.Groups[1].Value), files);
        }

        /// <summary>The posted text: the body, un-gzipped when Content-Encoding says gzip; a body
        /// "FIELD=BASE64" gives the text of the BASE64.</summary>
        internal static string PostedText(Exchange ex, string field)
        {
            byte[] body = ex.Body;
            if ((ex.Request.Headers["Content-Encoding"] ?? "").Contains("gzip"))
                body = Gunzip(body);
            string text = Encoding.UTF8.GetString(body);
            if (text.StartsWith(field + "="))
                text = Encoding.UTF8.GetString(Convert.FromBase64String(text.Substring(field.Length + 1)));
            return text;
        }

        /// <summary>Answers the JSON GetSignatureInfos reads: each (file name, key) signed as method + date + key.</summary>
        internal static void ReplySignatures(Exchange ex, string method, List<KeyValuePair<string, string>> files)
        {
            string date = DateTime.UtcNow.ToString("R");
            var list = new List<string>();
            foreach (var f in files)
                list.Add("{\"file_name\":" + Quote(f.Key) + ",\"signature\":"
                         + Quote(ex.Server.Sign(method + date + f.Value)) + ",\"date_time\":" + Quote(date) + "}");
            ex.Reply(200, "{\"signature_count\":" + list.Count + ",\"method\":" + Quote(method) + ",\"signature_list\":["
                          + string.Join(",", list) + "],\"info\":\"ok\"}", "application/json; charset=utf-8");
        }

        /// <summary>multipart/form-data with fields "address" (the target path) and "file"; the file is
        /// stored at STORAGE/cfg/{address}.</summary>
        [Route("POST", "/cfg/upload")]
        static void SchoolUpload(Exchange ex)
        {
            if (!ex.CookieOk()) { ex.Reply(401, "not logged in"); return; }
            string ct = ex.Request.ContentType ?? "";
            int b = ct.IndexOf("boundary=", StringComparison.Ordinal);
            if (b < 0) { ex.Reply(400, "not multipart"); return; }
            var parts = Multipart(ex.Body, ct.Substring(b + "boundary=".Length).Trim('"'));
            if (!parts.ContainsKey("address") || !parts.ContainsKey("file")) { ex.Reply(400, "address and file expected"); return; }
            string address = Encoding.UTF8.GetString(parts["address"]).TrimStart('/');
            string root = Path.Combine(ex.Server.StorageDir, "cfg");
            string file = Path.GetFullPath(Path.Combine(root, address));
            if (!file.StartsWith(root + Path.DirectorySeparatorChar)) { ex.Reply(400, "bad address"); return; }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, parts["file"]);
            ex.Reply(200, "{\"success\":\"true\",\"address\":" + Quote(address) + ",\"size\":" + parts["file"].Length + "}", "application/json; charset=utf-8");
        }

        static Dictionary<string, byte[]> Multipart(byte[] body, string boundary)
        {
            var result = new Dictionary<string, byte[]>();
            byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = IndexOf(body, Encoding.ASCII.GetBytes("\r\n--" + boundary), headEnd);
                if (headEnd < 0 || next < 0) break;
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                Match name = Regex.Match(head, "name=\"([^\"]*)\"");
                byte[] data = new byte[next - headEnd - 4];
                Buffer.BlockCopy(body, headEnd + 4, data, 0, data.Length);
                if (name.Success) result[name.Groups[1].Value] = data;
                pos = next + 2;
            }
            return result;
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            if (from < 0) return -1;
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        static byte[] Gunzip(byte[] data)
        {
            using (var gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var ms = new MemoryStream())
            {
                gz.CopyTo(ms);
                return ms.ToArray();
            }
        }

        static string Unescape(string s)
        {
            return Regex.Replace(s, "\\\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
        }

        internal static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }
}
