namespace RalvaRia.SyreMex.Windows
{
    /// <summary>URL keys of the teaching window (each constant holds its own name).</summary>
    public static partial class UrlConfig
    {
        public static partial class UrlDate
        {
            public const string c_UrlDateStr = "c_UrlDateStr";
            public const string c_UrlBehavior = "c_UrlBehavior";
            public const string c_UrlClassState = "c_UrlClassState";
        }
    }
}
