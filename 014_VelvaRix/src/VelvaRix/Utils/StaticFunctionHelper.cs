/*
 * Computes MD5 digests of byte arrays or streams, either as raw bytes or as Base64 text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace VelvaRix.Utils
{
    public class StaticFunctionHelper
    {
        #region MD5

        public static byte[] Md5(byte[] data)
        {
            return new MD5CryptoServiceProvider().ComputeHash(data);
        }

        /// <summary>
        /// Hashes from the stream's current position to its end.
        /// </summary>
        public static byte[] Md5(Stream stream)
        {
            return new MD5CryptoServiceProvider().ComputeHash(stream);
        }


        /// <summary>
        /// A 16-byte digest becomes 24 Base64 characters ending in ==.
        /// </summary>
        public static string Base64Md5(byte[] data)
        {
            return Convert.ToBase64String(Md5(data));
        }

        public static string Base64Md5(Stream stream)
        {
            // A null stream is hashed as zero bytes, so it returns the digest of empty input
            // instead of throwing.
            if(stream == null)
            {
                return Base64Md5(Encoding.UTF8.GetBytes(""));
            }
            else
            {
                return Convert.ToBase64String(Md5(stream));
            }

        }
        #endregion
    }
}
