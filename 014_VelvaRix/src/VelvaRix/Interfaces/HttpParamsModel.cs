/*
 * Carries the settings for one HTTP request. Only code in the same assembly can set them, except
 * ContentType, a public field that defaults to JSON.
 */
namespace VelvaRix.Interfaces
{
    public class HttpParamsModel
    {
        public int Outtimer { get; internal set; }
        public string Url { get; internal set; }
        public string Method { get; internal set; }
        public string Content { get; internal set; }
        public string Errormsg { get; internal set; }
        public string ContentType = "application/json;charset=utf-8";
        public string Authorization { get; internal set; }
    }
}
