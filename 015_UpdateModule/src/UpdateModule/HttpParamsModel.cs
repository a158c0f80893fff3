/*
 * Carries the settings of one HTTP request, plus a slot for an error message, as plain fields
 * behind get/set properties that do no checking.
 */
namespace UpdateModule
{
    public class HttpParamsModel
    {
        private string url = "";         //地址
        private string errormsg = "";
        private string method = "GET";   //请求方式
        private string content = "";   //查询条件
        private bool gzipcompress = false; //是否gzip 压缩数据
        /// <summary>
        /// 15*1000 gives 15000 milliseconds, a 15-second timeout; the setter accepts any int
        /// without a range check.
        /// </summary>
        private int outtimer = 15*1000;   //访问超时时间 单位 毫秒

        /// <summary>
        /// Leaves every field at its initializer, so a fresh instance has an empty URL, uses GET
        /// and has gzip off.
        /// </summary>
        public HttpParamsModel()
        {

        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public string Errormsg
        {
            get { return errormsg; }
            set { errormsg = value; }
        }

        public string Method
        {
            get { return method; }
            set { method = value; }
        }


        public string Content
        {
            get { return content; }
            set { content = value; }
        }


        public int Outtimer
        {
            get { return outtimer; }
            set { outtimer = value; }
        }

        public bool Gzipcompress
        {
            get { return gzipcompress; }
            set { gzipcompress = value; }
        }
       
    }
}
