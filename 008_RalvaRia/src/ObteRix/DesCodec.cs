/*
 * Converts strings to and from Base64 DES ciphertext in ECB mode with PKCS7 padding, taking the
 * key as a string argument on each call. The static instance gives callers one shared object to
 * call both methods on, and neither method keeps state between calls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RalvaRia.ObteRix
{

    public class DesCodec
    {
        public static DesCodec m_desCodec = new DesCodec();

        public string DES_Key = "<DES_KEY>";

        //DES加密串Key值。 
        private byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        //DES 加密方法 
        public string DESEnCode(string pToEncrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Encoding.GetEncoding(936).GetBytes(pToEncrypt);
            des.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            des.Mode = System.Security.Cryptography.CipherMode.ECB;
            // DES needs exactly 8 key bytes, so this assignment throws unless the key string
            // encodes to 8 bytes. For example, an 8-character ASCII key gives 8 bytes.
            des.Key = System.Text.Encoding.UTF8.GetBytes(sKey);
            // ECB mode does not use an IV, so this assignment does not change the output.
            des.IV = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);

            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock writes the last padded block. Without it, the Base64 output would
            // lack the final 8 bytes.
            cs.FlushFinalBlock();
            return Convert.ToBase64String(ms.ToArray());
        }

        //DES 解密方藿
        public string DESDeCode(string encryptedString, string sKey)
        {
            byte[] iv = Encoding.Default.GetBytes(sKey);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            des.Padding = PaddingMode.PKCS7;
            des.Mode = CipherMode.ECB;
            des.Key = iv;
            des.IV = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] inData = Convert.FromBase64String(encryptedString);

                try
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(inData, 0, inData.Length);
                        // A wrong key or corrupted input usually shows up here as a padding error,
                        // which the catch rethrows unchanged.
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
