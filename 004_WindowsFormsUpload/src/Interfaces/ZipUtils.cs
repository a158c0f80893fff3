using System.IO;
using System.IO.Compression;
using System.Text;

namespace WindowsFormsUpload.Interfaces
{
    public class ZipUtils
    {
        /// <summary>
        /// gzip 压缩字符串（UTF-8）
        /// </summary>
        public static byte[] GZipCompressString2(string rawString)
        {
            byte[] raw = Encoding.UTF8.GetBytes(rawString ?? "");
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    zip.Write(raw, 0, raw.Length);
                }
                return ms.ToArray();
            }
        }
    }
}
