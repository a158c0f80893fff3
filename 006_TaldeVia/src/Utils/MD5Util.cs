// Its callers (Program, DsAliyunSDK) pass a file path with mode 1 and compare the results as text.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TaldeVia.Utils
{
    class MD5Util
    {
        /// <summary>
        /// Lower-case hex MD5: mode 1 hashes the contents of the file at input, any other mode the
        /// UTF-8 text of input itself.
        /// </summary>
        public static string GetMD5(string input, int mode)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash;
                if (mode == 1)
                {
                    using (FileStream fs = new FileStream(input, FileMode.Open, FileAccess.Read))
                        hash = md5.ComputeHash(fs);
                }
                else
                {
                    hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                }
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }
    }
}
