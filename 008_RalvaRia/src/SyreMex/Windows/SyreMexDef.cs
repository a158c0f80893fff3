namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Definitions of the teaching window (each constant holds its own name).</summary>
    public static partial class SyreMexDef
    {
        public const string TEACHINGMAINWINDIWOS_LXCYZMB = "TEACHINGMAINWINDIWOS_LXCYZMB";
    }
}
