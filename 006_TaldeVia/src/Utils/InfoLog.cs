/*
 * Static logging gate: Write forwards to one shared LogWriter when Debugflag is "1", its default,
 * or when flag is true.
 */
using System;

namespace TaldeVia.Utils
{
    class InfoLog
    {
        public static string Debugflag = "1";
        public static LogWriter Log = new LogWriter();

        public static void Write(string info, bool flag = false)
        {
            if (InfoLog.Debugflag.Equals("1") || flag)
                InfoLog.Log.Write(info);
        }
    }
}
