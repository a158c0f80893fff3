using ToolBrowser.ObteRix;

namespace ToolBrowser.Hander
{
    /// <summary>
    /// The page's "GYCJSEvent" object on every browser form: hands the session to the page.
    /// </summary>
    public class JSEvent
    {
        /// <summary>The token the add-in passed (BaseInfo.m_token) and the user agent, joined by "$$$".</summary>
        public string GetCookie()
        {
            InfoLog.write("js: GetCookie", true);
            return (StaticParam.baseInfo == null ? "" : StaticParam.baseInfo.m_token) + "$$$" + StaticParam.DefaultUserAgent;
        }
    }
}
