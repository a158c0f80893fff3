namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Keys of the view-window command sent to the browser tools (each constant holds its own name).</summary>
    public static partial class ViewWindowCommand
    {
        public const string url = "url";
        public const string InteractionType = "InteractionType";
        public static partial class InteractionTypeConfig
        {
            public const string allscreen = "allscreen";
            public const string javascript = "javascript";
        }
        public const string width = "width";
        public const string height = "height";
        public const string savelocal = "savelocal";
        public const string name = "name";
        public const string resourceId = "resourceId";
        public const string id = "id";
    }
}
