/*
 * Encrypts and decrypts strings with DES in ECB mode and PKCS7 padding, passing ciphertext around
 * as Base64. Both methods build a fresh provider from the caller's key string and push bytes
 * through a CryptoStream into a MemoryStream. Callers can reach one shared instance through the
 * static field.
 */
namespace LessonPreparationToolAddIn.ObteRix
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public class DesCodec
    {
        public string DES_Key = "CHANGEME";
        /// <summary>
        /// Shared instance created once per process when the class is first used.
        /// </summary>
        public static DesCodec m_desCodec = new DesCodec();
        private byte[] Keys = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// The key string must encode to exactly 8 bytes, as DES requires; otherwise setting the
        /// Key throws.
        /// </summary>
        public string DESEnCode(string pToEncrypt, string sKey)
        {
            byte[] bytes = Encoding.GetEncoding(GlobalConst.GetOuterIdentityKeyByIndex(35406)).GetBytes(pToEncrypt);
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Padding = PaddingMode.PKCS7;
            provider.Mode = CipherMode.ECB;
            provider.Key = Encoding.UTF8.GetBytes(sKey);
            // ECB does not use the IV, so this zeroed vector does not change the output.
            provider.IV = new byte[8];
            MemoryStream stream = new MemoryStream();
            CryptoStream stream2 = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
            stream2.Write(bytes, 0, bytes.Length);
            // Writes the final padded block. For example, 5 input bytes become 8 cipher bytes,
            // which is 12 Base64 characters.
            stream2.FlushFinalBlock();
            return Convert.ToBase64String(stream.ToArray());
        }

        public string DESDeCode(string encryptedString, string sKey)
        {
            byte[] rgbKey = Encoding.Default.GetBytes(sKey);
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Padding = PaddingMode.PKCS7;
            provider.Mode = CipherMode.ECB;
            provider.Key = rgbKey;
            provider.IV = new byte[8];
            using (MemoryStream stream = new MemoryStream())
            {
                // Invalid Base64 throws FormatException here, before the try block.
                byte[] buffer = Convert.FromBase64String(encryptedString);
                try
                {
                    using (CryptoStream stream2 = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        stream2.Write(buffer, 0, buffer.Length);
                        // Checks and removes the padding. A wrong key or damaged data usually
                        // throws CryptographicException here.
                        stream2.FlushFinalBlock();
                    }

                    // ToArray still works after disposing the CryptoStream has closed the
                    // MemoryStream.
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
                catch (Exception)
                {
                    // Rethrows unchanged and keeps the original stack trace.
                    throw;
                }
            }
        }
    }
}
