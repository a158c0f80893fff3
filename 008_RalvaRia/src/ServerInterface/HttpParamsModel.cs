/*
 * Carries the settings for one HTTP request as a mutable bag of properties; the constructor
 * supplies defaults and callers overwrite only what they need.
 */
namespace RalvaRia.ServerInterface
{
    public class HttpParamsModel
    {
        private string url;
        private string errormsg;
        private string method;
        private string content;
        private int outtimer;
        private bool gzipcompress;
        private string contentType;
        private bool dismisstokenerror;

        public string Url { get => url; set => url = value; }
        public string Errormsg { get => errormsg; set => errormsg = value; }
        public string Method { get => method; set => method = value; }
        public string Content { get => content; set => content = value; }
        public int Outtimer { get => outtimer; set => outtimer = value; }
        public bool Gzipcompress { get => gzipcompress; set => gzipcompress = value; }
        public string ContentType { get => contentType; set => contentType = value; }
        public bool DismissTokenError { get => dismisstokenerror; set => dismisstokenerror = value; }

        /// <summary>
        /// Strings start empty rather than null, so callers can read them without null checks. The
        /// verb starts as GET with a JSON content type, and both flags keep the bool default of
        /// false.
        /// </summary>
        public HttpParamsModel()
        {
            this.url = "";
            this.errormsg = "";
            this.method = "GET";
            this.content = "";
            // Used until a caller assigns Outtimer.
            this.outtimer = 15000;
            this.contentType = "application/json";
        }
    }
}
