// Stand-in for the school server's file checks before a picture upload (not the real server),
// written from 008's UploadPicClass.CheckFileExist/GetFileInfo: the body is JSON
// {md5code (base64 MD5), fileextend, filename}; the answer is RESULT_CODE "0000" and RESULT, a
// JSON string. A file is known when Routes014 stored one with the same MD5 under STORAGE/appfile/.
using System;
using System.IO;
using System.Security.Cryptography;

namespace PlatformServer
{
    static class Routes008Inter
    {
        /// <summary>RESULT {FLAG "0"} for an unknown file, else {FLAG "1", FILEINFO_ID, FILE_NAME} where FILE_NAME
        /// is itself a JSON string {FILE_NAME, EXT_NAME, FILEINFO_ID} (the name the caller asked about).</summary>
        [Route("POST", "/interface/uploadfile/getshareinfo")]
        static void GetShareInfo(Exchange ex)
        {
            string md5, name, ext;
            if (!ReadRequest(ex, out md5, out name, out ext)) return;
            string id = FindByMd5(ex.Server.StorageDir, md5);
            string result = id == null
                ? "{\"FLAG\":\"0\"}"
                : "{\"FLAG\":\"1\",\"FILEINFO_ID\":" + Routes004.Quote(id) + ",\"FILE_NAME\":" + Routes004.Quote(FileJson(id, name, ext)) + "}";
            ex.Reply(200, "{\"RESULT_CODE\":\"0000\",\"RESULT\":" + Routes004.Quote(result) + "}", "application/json; charset=utf-8");
        }

        /// <summary>RESULT {FILE_NAME, EXT_NAME, FILEINFO_ID} of a known file; RESULT_CODE "0001" when none has that MD5.</summary>
        [Route("POST", "/interface/uploadfile/getfileinfomation")]
        static void GetFileInformation(Exchange ex)
        {
            string md5, name, ext;
            if (!ReadRequest(ex, out md5, out name, out ext)) return;
            string id = FindByMd5(ex.Server.StorageDir, md5);
            if (id == null)
            {
                ex.Reply(200, "{\"RESULT_CODE\":\"0001\",\"RESULT_MSG\":\"no such file\"}", "application/json; charset=utf-8");
                return;
            }
            ex.Reply(200, "{\"RESULT_CODE\":\"0000\",\"RESULT\":" + Routes004.Quote(FileJson(id, name, ext)) + "}", "application/json; charset=utf-8");
        }

        static bool ReadRequest(Exchange ex, out string md5, out string name, out string ext)
        {
            string body = ex.BodyText;
            md5 = Routes008Login.Field(body, "md5code");
            name = Routes008Login.Field(body, "filename");
            ext = Routes008Login.Field(body, "fileextend");
            if (string.IsNullOrEmpty(md5))
            {
                ex.Reply(200, "{\"RESULT_CODE\":\"0002\",\"RESULT_MSG\":\"md5code missing\"}", "application/json; charset=utf-8");
                return false;
            }
            return true;
        }

        static string FileJson(string id, string name, string ext)
        {
            return "{\"FILE_NAME\":" + Routes004.Quote(name ?? "") + ",\"EXT_NAME\":" + Routes004.Quote(ext ?? "") + ",\"FILEINFO_ID\":" + Routes004.Quote(id) + "}";
        }

        /// <summary>The id (file name without extension) of the stored file with this base64 MD5, or null.</summary>
        static string FindByMd5(string storageDir, string md5)
        {
            string dir = Path.Combine(storageDir, "appfile");
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
            {
                string hash;
                using (var h = MD5.Create())
                using (var fs = File.OpenRead(file))
                    hash = Convert.ToBase64String(h.ComputeHash(fs));
                if (hash == md5) return Path.GetFileNameWithoutExtension(file);
            }
            return null;
        }
    }
}
