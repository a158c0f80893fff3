namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Screen broadcast parameters (each constant holds its own name).</summary>
    public static partial class ClientScreenBroadcastParam
    {
        public const string is_from_return = "is_from_return";
        public const string is_from_broad = "is_from_broad";
    }
}
