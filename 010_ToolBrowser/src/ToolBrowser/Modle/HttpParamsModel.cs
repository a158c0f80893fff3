/*
 * Holds the settings for one HTTP request as plain properties: the url, method, body, an outtimer
 * value, a gzip switch and an error message field.
 */
namespace ToolBrowser.Modle
{
    public class HttpParamsModel
    {
        private string url;

        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        private string errormsg;

        public string Errormsg
        {
            get { return errormsg; }
            set { errormsg = value; }
        }

        private  string method;

        public string Method
        {
            get { return method; }
            set { method = value; }
        }
        private string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        private int outtimer;

        public int Outtimer
        {
            get { return outtimer; }
            set { outtimer = value; }
        }
        private bool gzipcompress;

        public bool Gzipcompress
        {
            get { return gzipcompress; }
            set { gzipcompress = value; }
        }


        /// <summary>
        /// Defaults are method "post", empty url, content and errormsg, and outtimer 15000;
        /// Gzipcompress is not set here and so starts false.
        /// </summary>
        public HttpParamsModel()
        {
            url = "";
            errormsg = "";
            method = "post";
            content = "";
            outtimer =15000;
        }
    }
}
