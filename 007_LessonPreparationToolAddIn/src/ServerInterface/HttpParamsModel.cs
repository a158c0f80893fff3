using LessonPreparationToolAddIn.ObteRix;

namespace LessonPreparationToolAddIn.ServerInterface
{
    /// <summary>
    /// One request's settings for WebUtil.HttpWebRequestAPI (the same members as the main
    /// program's RalvaRia.ServerInterface.HttpParamsModel).
    /// </summary>
    public class HttpParamsModel
    {
        public string Url { get; set; } = "";
        public string Errormsg { get; set; } = "";
        public string Method { get; set; } = "GET";
        public string Content { get; set; } = "";
        public int Outtimer { get; set; } = 15000;
        public bool Gzipcompress { get; set; }
    }

    /// <summary>The upload views call the request helper under this name; it is WebUtil's.</summary>
    public static class ServerInterfaceHelper
    {
        public static string HttpWebRequestAPI(HttpParamsModel model)
        {
            return WebUtil.HttpWebRequestAPI(model);
        }
    }
}
