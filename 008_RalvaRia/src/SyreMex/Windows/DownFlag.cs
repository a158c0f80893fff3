namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Download states of the teaching window (each constant holds its own name).</summary>
    public static partial class DownFlag
    {
        public const string NODOWN = "NODOWN";
        public const string DOWN = "DOWN";
    }
}
