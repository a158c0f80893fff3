/*
 * Percent-encodes every UTF-8 byte, letters and digits included, as two lowercase hex digits: "A"
 * becomes "%41" and "é" becomes "%c3%a9".
 */
using System;
using System.Text;

namespace TaldeVia.Utils
{
    public class UrlEncode
    {
        public static  string  ToUrlEncode(string str)
        {
            StringBuilder sb = new StringBuilder();
            byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < byStr.Length; i++)
            {
                // PadLeft keeps single-digit bytes two characters wide, so 10 becomes "%0a".
                sb.Append(@"%" + Convert.ToString(byStr[i], 16).PadLeft(2, '0'));
            }

            return (sb.ToString());
        }
    }
}
