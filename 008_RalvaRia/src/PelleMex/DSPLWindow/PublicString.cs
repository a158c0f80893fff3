namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>Texts of the SWF preview window (each constant holds its own name).</summary>
    public static partial class PublicString
    {
        public const string CONNECT_SERVER_FAIL = "CONNECT_SERVER_FAIL";
    }
}
