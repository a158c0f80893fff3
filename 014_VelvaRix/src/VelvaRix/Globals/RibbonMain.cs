/*
 * Holds the shared protocol string, which the queued StartUp overwrites, and a certificate check
 * that passes only when there are no SSL policy errors.
 */
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace VelvaRix.Globals
{
    class RibbonMain
    {
        public static string protocol = "http://";
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
