// Used by CalvaLin.get_assign and DsAliyunSDK's batch signing; the same method as
// GZipCompressString2 in 015's MainWindow.
using System.IO;
using System.IO.Compression;

namespace TaldeVia.Utils
{
    class ZipUtils
    {
        /// <summary>
        /// GZip of the UTF-8 bytes of rawString; null for an empty string.
        /// </summary>
        public static byte[] GZipCompressString2(string rawString)
        {
            if (string.IsNullOrEmpty(rawString))
            {
                return null;
            }
            byte[] rawData = System.Text.Encoding.UTF8.GetBytes(rawString);
            MemoryStream ms = new MemoryStream();
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                zip.Write(rawData, 0, rawData.Length);
            }
            return ms.ToArray();
        }
    }
}
