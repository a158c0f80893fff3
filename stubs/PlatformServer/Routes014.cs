// Stand-in for the school server's chunked upload (not the real server), written from 014's
// HttpUploadFile.uploadLargeFileSZ and 008's readers of its last answer (PersonalFilesWindow reads
// result/data.fileinfo_id/filename/fileExt, UploadPicClass reads RESULT.FILEINFO_ID/FILE_NAME).
// Chunks are kept on disk under STORAGE/.appfile/{id}/, so an upload resumes after a restart.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace PlatformServer
{
    static class Routes014
    {
        /// <summary>POST ?fileinfo_id=&amp;filename=&amp;fileExt=&amp;md5=&amp;chunk=N&amp;chunks=M&amp;size= with the chunk's bytes,
        /// header Authorization (the user's token). The first chunk without an id opens the upload; when all
        /// M chunks are there the file is joined, checked against md5 (base64) and stored at
        /// STORAGE/appfile/{id}.{fileExt}.</summary>
        [Route("POST", "/appfile/open/new/uploadChunk")]
        static void UploadChunk(Exchange ex)
        {
            if (Routes008Login.AccountOf(ex.Request.Headers["Authorization"]) == null) { ex.Reply(401, "{\"result\":\"F\",\"msg\":\"no token\"}"); return; }
            var q = ex.Request.QueryString;
            int chunk, chunks;
            if (!int.TryParse(q["chunk"], out chunk) || !int.TryParse(q["chunks"], out chunks) || chunk < 1 || chunk > chunks)
            {
                ex.Reply(400, "{\"result\":\"F\",\"msg\":\"bad chunk\"}");
                return;
            }
            string id = string.IsNullOrEmpty(q["fileinfo_id"]) ? Guid.NewGuid().ToString("N") : Path.GetFileName(q["fileinfo_id"]);
            string dir = Path.Combine(ex.Server.StorageDir, ".appfile", id);
            if (!string.IsNullOrEmpty(q["fileinfo_id"]) && !Directory.Exists(dir)) { ex.Reply(404, "{\"result\":\"F\",\"msg\":\"no such upload\"}"); return; }
            byte[] body = ex.Body;
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, chunk.ToString()), body);
            string name = q["filename"] ?? "", ext = q["fileExt"] ?? "";
            string data = "{\"fileinfo_id\":" + Routes004.Quote(id) + ",\"filename\":" + Routes004.Quote(name) + ",\"fileExt\":" + Routes004.Quote(ext);
            if (Enumerable.Range(1, chunks).Any(n => !File.Exists(Path.Combine(dir, n.ToString()))))
            {
                ex.Reply(200, "{\"result\":\"T\",\"data\":" + data + ",\"chunk\":" + chunk + "}}", "application/json; charset=utf-8");
                return;
            }
            var all = new MemoryStream();
            for (int n = 1; n <= chunks; n++)
            {
                byte[] b = File.ReadAllBytes(Path.Combine(dir, n.ToString()));
                all.Write(b, 0, b.Length);
            }
            string md5;
            using (var h = MD5.Create()) md5 = Convert.ToBase64String(h.ComputeHash(all.ToArray()));
            if (!string.IsNullOrEmpty(q["md5"]) && q["md5"] != md5)
            {
                Directory.Delete(dir, true);
                ex.Reply(200, "{\"result\":\"F\",\"msg\":\"md5 mismatch\"}", "application/json; charset=utf-8");
                return;
            }
            string file = Path.Combine(ex.Server.StorageDir, "appfile", id + (ext == "" ? "" : "." + Path.GetFileName(ext)));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, all.ToArray());
            Directory.Delete(dir, true);
            string result = "{\"FILEINFO_ID\":" + Routes004.Quote(id) + ",\"FILE_NAME\":" + Routes004.Quote(name + (ext == "" ? "" : "." + ext)) + "}";
            ex.Reply(200, "{\"result\":\"T\",\"data\":" + data + ",\"size\":" + all.Length + "},\"RESULT\":" + Routes004.Quote(result) + "}",
                "application/json; charset=utf-8");
        }
    }
}
