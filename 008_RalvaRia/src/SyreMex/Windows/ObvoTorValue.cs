namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Values of the teaching window's tools (each constant holds its own name).</summary>
    public static partial class ObvoTorValue
    {
        public const string BroadCastExeProcessName = "BroadCastExeProcessName";
        public const string BroadCastMessage = "BroadCastMessage";
        public const string WakeupMessage = "WakeupMessage";
        public const string KillBroadCastMessage = "KillBroadCastMessage";
    }
}
