using log4net;

namespace WindowsFormsUpload
{
    /// <summary>
    /// The library's log, written through log4net as the sibling upload library (014) does.
    /// </summary>
    class InfoLog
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
