/*
 * Utility helpers that write text to a file and split a URL into its path and query parameters.
 * Both methods are stateless. WriteAndSaveTxt reports failure by returning false instead of
 * throwing. ParseUrl returns its results through two out parameters.
 */
using log4net;
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace ObviBex
{
    /// <summary>
    /// 工具类
    /// </summary>
    public static class StaticTool
    {
        private static string m_key = "CHANGE_ME";//加密密钥

        /// <summary>
        /// 写入文件并保存
        /// </summary>
        public static bool WriteAndSaveTxt(string path, string txt)
        {
            try
            {
                // FileMode.Create creates the file or overwrites an existing one. A locked file
                // or a bad path throws, and the catch returns false.
                System.IO.FileStream aFile = new System.IO.FileStream(path, System.IO.FileMode.Create);
                // Encoding.Default is the platform default encoding, so the bytes written for
                // non-ASCII text depend on the machine's settings.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(aFile, System.Text.Encoding.Default);//解决乱码问题
                sw.Write(txt);
                sw.Close();
                aFile.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 解析映射路径
        /// </summary>
        public static void ParseUrl(string url, out string baseurl, out NameValueCollection nvc)
        {
            // A null url throws. An empty url returns an empty baseurl and an empty collection.
            if (url == null)
                throw new ArgumentNullException("url");
            //实例化一个新的NameValueCollection类,该类可以存放一个键可多个值的集合  
            nvc = new NameValueCollection();
            baseurl = "";
            if (url == "")
                return;

            // Only the first '?' splits path from query, so any later '?' stays inside a parameter
            // value.
            int questionmarkindex = url.IndexOf('?');
            //如果不存在问号 说明url传递的没有参数     
            if (questionmarkindex == -1)
            {
                baseurl = url;
                return;
            }

            baseurl = url.Substring(0, questionmarkindex);
            //问号在最后 说明url没有参数  
            if (questionmarkindex == url.Length - 1)
                return;
            //保存?后面参数
            string ps = url.Substring(questionmarkindex + 1);

            //通过正则表达式分组模式匹配  
            Regex reg = new Regex(@"(^|&)?(\w+)=([^&]+)(&|$)?", RegexOptions.Compiled);
            // Each match needs a word-character key, '=' and a non-empty value without '&'. For
            // "page?x=1&y=2", baseurl is "page" and nvc holds x=1 and y=2. Pairs such as "flag" or
            // "z=" produce nothing. A repeated key is added again, so the collection keeps both
            // values under that key.
            foreach (Match m in reg.Matches(ps))
            {
                nvc.Add(m.Result("$2"), m.Result("$3"));
            }
        }
    }
}
