/*
 * Sends messages at Info level to a log4net logger named after this class.
 */
using log4net;
using System.Reflection;

namespace UpdateModule
{
    class InfoLog
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static string debugflag = "0";

        public static void write(string info, bool flag = true)
        {
            // When flag is false, the message is logged only if debugflag is "1".
            if (debugflag.Equals("1") || flag)
            {
                log.Info(info);
            }
               
        }
    }
}
