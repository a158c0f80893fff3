namespace RalvaRia
{
    /// <summary>Server interfaces polled by the main window.</summary>
    public static partial class DSInterface
    {
        /// <summary>The single-device polling, relative to SystemConfigInfo.s_server (as the login paths are).</summary>
        public const string POLLING_POLLINGSERVER = "service/polling";
    }
}
