namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// The platform paths the teaching window reports the class to (after SystemConfigInfo.s_server):
    /// the class statistics, the teacher's operation codes and the class state heartbeat.
    /// </summary>
    public static partial class UrlConfig
    {
        public static partial class UrlDate
        {
            public const string c_UrlDateStr = "/classroom/statistics/save";
            public const string c_UrlBehavior = "/classroom/statistics/behavior";
            public const string c_UrlClassState = "/classroom/state";
        }
    }
}
