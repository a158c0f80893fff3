/*
 * Wraps a log4net logger named after InfoLog. write logs at Info level unless flag is false; in
 * that case it logs only when debugflag is "1".
 */
using System;
using System.Reflection;
using log4net;

namespace VelvaRix.Utils
{
    class InfoLog
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public static string debugflag = "0";
        public static void write(string info, bool flag = true)
        {
            if (debugflag.Equals("1") || flag)
            {
                log.Info(info);
            }
        }
    }
}
