namespace RalvaRia
{
    /// <summary>Paths of the telemetry methods (each constant holds its own name).</summary>
    public static partial class DSConstConfig
    {
        public const string COLLECTMETHODPATH = "COLLECTMETHODPATH";
        public const string NTELEMETHODPATH = "NTELEMETHODPATH";
    }
}
