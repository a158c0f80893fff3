namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>Response codes of the SWF preview window's requests.</summary>
    public static partial class ResponseStateCode
    {
        /// <summary>The code WebUtil.get_assign and GetWebMessage.GetSignatureInfos return on success.</summary>
        public const int Normal_Response = 3;
    }
}
