namespace ToolBrowser.ObteRix
{
    /// <summary>
    /// HTTP methods passed to GetWebMessage.WebMessageEx.
    /// </summary>
    public class WebAction
    {
        public const string webActionPost = "POST";
        public const string webActionGet = "GET";
    }
}
