// Stand-in for the OBS/OSS-style object storage (not the real service): every PUT/POST that no
// platform route takes is an object request. The bucket is the first label of the Host
// (127.0.0.1 -> "127"), the key the path; bytes go to StorageDir/bucket/key. Each request must
// carry "Authorization: OBS id:signature" (or "OSS id:signature") that matches what the platform issued for it.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace PlatformServer
{
    static class RoutesStorage
    {
        static readonly string[] SubResources = { "partNumber", "uploadId", "uploads" };

        [Route("PUT", "/*")]
        static void Put(Exchange ex)
        {
            if (!Authorized(ex)) return;
            string uploadId = ex.Request.QueryString["uploadId"];
            string file = uploadId == null
                ? ObjectPath(ex)
                : Path.Combine(PartsDir(ex, uploadId), int.Parse(ex.Request.QueryString["partNumber"]).ToString());
            if (uploadId != null && !Directory.Exists(Path.GetDirectoryName(file))) { ex.Reply(404, "NoSuchUpload"); return; }
            byte[] body = ex.Body;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, body);
            ex.Response.Headers["ETag"] = ETag(body);
            ex.Reply(200, "");
        }

        /// <summary>?uploads starts a multipart upload; ?uploadId= completes it from the posted part list.</summary>
        [Route("POST", "/*")]
        static void Post(Exchange ex)
        {
            if (!Authorized(ex)) return;
            string key = Key(ex);
            string uploadId = ex.Request.QueryString["uploadId"];
            if (ex.Request.Url.Query.TrimStart('?').Split('&').Contains("uploads"))
            {
                uploadId = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(PartsDir(ex, uploadId));
                ex.Reply(200, new XElement("InitiateMultipartUploadResult", new XElement("Bucket", Bucket(ex)),
                    new XElement("Key", key), new XElement("UploadId", uploadId)).ToString(), "application/xml");
                return;
            }
            if (uploadId == null || !Directory.Exists(PartsDir(ex, uploadId))) { ex.Reply(404, "NoSuchUpload"); return; }
            var parts = XElement.Parse(ex.BodyText).Elements("Part").Select(p => (string)p.Element("PartNumber"));
            var all = new MemoryStream();
            foreach (string n in parts)
            {
                byte[] b = File.ReadAllBytes(Path.Combine(PartsDir(ex, uploadId), n));
                all.Write(b, 0, b.Length);
            }
            string file = ObjectPath(ex);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, all.ToArray());
            Directory.Delete(PartsDir(ex, uploadId), true);
            ex.Reply(200, new XElement("CompleteMultipartUploadResult", new XElement("Bucket", Bucket(ex)),
                new XElement("Key", key), new XElement("ETag", ETag(all.ToArray()))).ToString(), "application/xml");
        }

        static string Bucket(Exchange ex) { return ex.Request.Url.Host.Split('.')[0]; }

        static string Key(Exchange ex) { return Uri.UnescapeDataString(ex.Request.Url.AbsolutePath.Substring(1)); }

        /// <summary>Where the object's bytes go. A key may start with "/" (PUT //key), as an object store takes
        /// it: it is signed whole (Authorized) and stored below the bucket like any other key.</summary>
        static string ObjectPath(Exchange ex)
        {
            string path = Path.GetFullPath(Path.Combine(ex.Server.StorageDir, Bucket(ex), Key(ex).TrimStart('/')));
            if (!path.StartsWith(ex.Server.StorageDir + Path.DirectorySeparatorChar)) throw new ArgumentException("bad key");
            return path;
        }

        static string PartsDir(Exchange ex, string uploadId)
        {
            return Path.Combine(ex.Server.StorageDir, ".multipart", Path.GetFileName(uploadId));
        }

        static string ETag(byte[] data)
        {
            using (var md5 = MD5.Create())
                return "\"" + BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant() + "\"";
        }

        /// <summary>Rebuilds the OBS string to sign from the request (method, Content-MD5, Content-Type,
        /// Date, x-obs-* headers, /bucket/key?subresources) and checks the signature against it.</summary>
        static bool Authorized(Exchange ex)
        {
            var r = ex.Request;
            string scheme = (r.Headers["Authorization"] ?? "").Trim().StartsWith("OSS ") ? "OSS" : "OBS";
            var sb = new StringBuilder();
            sb.Append(r.HttpMethod).Append('\n').Append(r.Headers["Content-MD5"] ?? "").Append('\n')
              .Append(r.ContentType ?? "").Append('\n').Append(r.Headers["Date"] ?? "").Append('\n');
            foreach (string h in r.Headers.AllKeys.Where(k => k.StartsWith("x-" + scheme.ToLowerInvariant() + "-", StringComparison.OrdinalIgnoreCase))
                         .OrderBy(k => k.ToLowerInvariant(), StringComparer.Ordinal))
                sb.Append(h.ToLowerInvariant()).Append(':').Append(r.Headers[h].Trim()).Append('\n');
            sb.Append('/').Append(Bucket(ex)).Append('/').Append(Key(ex));
            var sub = r.Url.Query.TrimStart('?').Split('&')
                .Where(p => SubResources.Contains(p.Split('=')[0])).OrderBy(p => p, StringComparer.Ordinal).ToList();
            if (sub.Count > 0) sb.Append('?').Append(string.Join("&", sub));
            string expected = scheme + " " + ex.Server.AccessKeyId + ":" + ex.Server.Sign(sb.ToString());
            if ((r.Headers["Authorization"] ?? "").Trim() == expected) return true;
            ex.Reply(403, "SignatureDoesNotMatch");
            return false;
        }
    }
}
