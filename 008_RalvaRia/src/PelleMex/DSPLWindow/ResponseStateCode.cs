namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>Response codes of the SWF preview window (each constant holds its own name).</summary>
    public static partial class ResponseStateCode
    {
        public const string Normal_Response = "Normal_Response";
    }
}
