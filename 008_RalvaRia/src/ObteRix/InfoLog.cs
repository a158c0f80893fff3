/*
 * Writes info-level messages to a log4net logger named for this class. A message is logged when
 * its flag is true or when debugflag holds "debug_open".
 */
using log4net;
using System.Reflection;

namespace RalvaRia.ObteRix
{
    class InfoLog
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public static string debugflag = "debug_open";
        public static void write(string info, bool flag = true)
        {
            if (debugflag.Equals("debug_open") || flag)
                log.Info(info);
        }

    }
}
