/*
 * Writes info messages through log4net, filtered by a debug setting read once at startup.
 */
namespace LessonPreparationToolAddIn.ObteRix
{
    using log4net;
    using System;
    using System.Reflection;

    internal class InfoLog
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static string debugflag = GlobalConst.GetOuterIdentityKeyByIndex(27976);

        public static void write(string info, bool flag = true)
        {
            // Messages with flag false are logged only when debugflag matches the looked-up value.
            if (debugflag.Equals(GlobalConst.GetOuterIdentityKeyByIndex(648)) || flag)
            {
                log.Info(info);
            }
        }
    }
}
