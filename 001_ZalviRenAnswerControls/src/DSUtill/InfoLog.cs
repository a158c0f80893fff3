using log4net;

namespace ZalviRen.DSUtill
{
    /// <summary>
    /// Log of the answer library, written through log4net like the program's other InfoLog classes.
    /// </summary>
    public class InfoLog
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(InfoLog));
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
