using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System;
using System.Reflection;
using log4net;

namespace ToolBrowser.ObteRix
{
    public class InfoLog
    {
        /// <summary>
        /// Logger is named after the InfoLog type.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static string debugflag = "1";
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void write(string info, bool useLog = true)
        {
            // With debugflag at its default "1", every call logs. Passing useLog false suppresses
            // output only after debugflag is changed.
            if (debugflag.Equals("1") || useLog)
            {
                log.Info(info);
            }
        }

    }

    class Command
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Command()
        {
        }
    }
}
