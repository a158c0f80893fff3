/*
 * Writes messages to a log4net logger at Info level, only while the static Debugflag is "1" or the
 * caller passes flag as true.
 */
using System;


namespace DrasaNix.Utils
{
    class InfoLog
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        public static  string Debugflag = "1";//是否调试的标识
        public static void Write(string info,bool flag=false)
        {
            if (Debugflag.Equals("1")||flag)
            {
                Log.Info(info);
            }
        }
    }
}
