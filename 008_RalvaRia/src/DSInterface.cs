namespace RalvaRia
{
    /// <summary>Server interfaces polled by the main window (each constant holds its own name).</summary>
    public static partial class DSInterface
    {
        public const string POLLING_POLLINGSERVER = "POLLING_POLLINGSERVER";
    }
}
