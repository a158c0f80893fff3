/*
 * Holds a static URL scheme prefix and a callback whose parameters match
 * RemoteCertificateValidationCallback, so it can be plugged into TLS certificate validation.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace TaldeVia.Utils
{
    class RibbonMain
    {
        #region CONTANTS

        public static string protocol = "http://";

        #endregion

        #region METHODS

        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        { 
            // 仅接受验证通过的证书
            return errors == SslPolicyErrors.None; 
        }
        #endregion
    }
}
