namespace RalvaRia
{
    /// <summary>Addresses and drawing defaults of the lesson tools (each constant holds its own name),
    /// except the show window's modes, which are the mobile hub's projection modes, and the default
    /// pen colour, one of the colours ShowItem.SetPenColor handles.</summary>
    public static partial class Constant
    {
        public const string conversionswf = "conversionswf";
        public const string videoswf = "videoswf";
        public const string GET_SIGNATURE_URL = "GET_SIGNATURE_URL";
        public const string GET_SIGNATURE_BODY = "GET_SIGNATURE_BODY";
        public const string GET_SIGNATURE_PARAM = "GET_SIGNATURE_PARAM";
        public const string GET_SIGNATURE_END = "GET_SIGNATURE_END";
        public const string INSERT_RESOURCEINFO_URL = "INSERT_RESOURCEINFO_URL";
        public const string DISPLAY_SCREEN = CalteLio.Tools.NetTools.DSTranslation.TYPE_IMATE;
        public const string BOARD_CONTROL = CalteLio.Tools.NetTools.DSTranslation.MAGNIFIER;
        public const string DEFAULT_LASER_PEN_COLOR = "DEFAULT_LASER_PEN_COLOR";
        public const string DEFAULT_PEN_COLOR = "red";
    }
}
