using RalvaRia.ServerInterface;

namespace RalvaRia.Interface
{
    /// <summary>The platform requests of the upload window; the HTTP helper is ObteRix.WebUtil.</summary>
    public static class ServerInterfaceHelper
    {
        public static string HttpWebRequestAPI(HttpParamsModel model)
        {
            return ObteRix.WebUtil.HttpWebRequestAPI(model);
        }
    }
}
