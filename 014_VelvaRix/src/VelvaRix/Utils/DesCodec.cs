/*
 * Encrypts and decrypts strings with single DES in ECB mode with PKCS7 padding, and carries the
 * ciphertext as Base64. The caller supplies the key on each call. The two methods reverse each
 * other when given the same ASCII key.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace VelvaRix.Utils
{
    public class DesCodec
    {
        /// <summary>
        /// Shared instance; neither method reads instance fields, so every instance gives the same
        /// results.
        /// </summary>
        public static DesCodec m_desCodec = new DesCodec();
        public string DES_Key = "changeme";
        private byte[] Keys = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        public string DESEnCode(string pToEncrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Encoding.GetEncoding("UTF-8").GetBytes(pToEncrypt);

            des.Padding = PaddingMode.PKCS7; //解决JS加解密的失败，C#默认的是 PKCS7
            des.Mode = CipherMode.ECB;  //解决JS加解密的失败，C#默认的是 CBC

            // DES needs exactly 8 key bytes; a 6-character ASCII key gives 6 bytes, and this
            // setter then throws.
            des.Key = Encoding.UTF8.GetBytes(sKey); //加密秘钥
            // ECB mode does not use the IV.
            des.IV = new byte[8];//加密向量

            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();

            // Example: 5 input bytes pad to one 8-byte block, giving 12 Base64 characters; 8 input
            // bytes gain a whole padding block, giving 16 bytes and 24 characters.
            return Convert.ToBase64String(ms.ToArray());
        }
        public string DESDeCode(string encryptedString, string sKey)
        {
            // Encoding.Default is the system code page, which produces the same bytes as UTF-8
            // only for ASCII keys.
            byte[] bKey = Encoding.Default.GetBytes(sKey);//加密秘钥
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Padding = PaddingMode.PKCS7;
            des.Mode = CipherMode.ECB;
            des.Key = bKey;
            des.IV = new byte[8];

            using (var ms = new MemoryStream())
            {
                // This runs outside the try, so text that is not Base64 throws FormatException
                // here.
                byte[] inData = Convert.FromBase64String(encryptedString);
                try
                {
                    using (var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(inData, 0, inData.Length);
                        // A wrong key or damaged data usually fails here with a
                        // CryptographicException over invalid padding, which is rethrown
                        // unchanged.
                        cs.FlushFinalBlock();
                    }
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
