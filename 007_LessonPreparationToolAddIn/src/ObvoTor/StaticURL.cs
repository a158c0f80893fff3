/*
 * Keeps the addresses of the add-in's web pages as static strings and fills them from a JSON
 * object. InitDictionary reads the keys WebSiteJson1 to WebSiteJson20 from that JSON into a new
 * s_url table, logs each value, then calls InitURL to build the addresses. Each address is a plain
 * concatenation made when InitURL runs, so SystemConfigInfo.s_server must already hold the server
 * prefix. A later change to s_server has no effect until InitURL runs again. strLoadURL is fixed
 * from s_Path when the class is first initialised. ObjectToJson is a separate helper that turns a
 * data-contract object into JSON text.
 */
using System.Collections.Generic;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.Model.Login;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace LessonPreparationToolAddIn.ObvoTor
{
    public class StaticURL
    {
        /// <summary>
        /// 网页链接模型
        /// </summary>
        public static WebURLModel s_urlmodel = null;

        /// <summary>
        /// 网页链接字典
        /// </summary>
        public static Dictionary<string, string> s_url = new Dictionary<string, string>();

        /// <summary>
        /// 加载网页地址
        /// </summary>
        public static string strLoadURL = SystemConfigInfo.s_Path + "Html/preloading.html";

        /// <summary>
        /// 主页
        /// </summary>
        public static string strMainURL = "";

        /// <summary>
        /// 素材库
        /// </summary>
        public static string strSCURL = "";

        /// <summary>
        /// 学科工具
        /// </summary>
        public static string strSubjectToolURL = "";

        /// <summary>
        /// 课程包
        /// </summary>
        public static string strKCBURL = "";

        /// <summary>
        /// 预览
        /// </summary>
        public static string strPreViewURL = "";

        /// <summary>
        /// 视频互动
        /// </summary>
        public static string strVideoURL = "";

        /// <summary>
        /// 看讲义
        /// </summary>
        public static string strUseBookURL = "";

        /// <summary>
        /// 体检报告
        /// </summary>
        public static string strAdviceURL = "";

        /// <summary>
        /// 语音通知
        /// </summary>
        public static string strCallURL = "";

        /// <summary>
        /// 神笔客服介绍
        /// </summary>
        public static string strAboutURL = "";

        /// <summary>
        /// 推荐课件
        /// </summary>
        public static string strCoursePlanURL = "";
        /// <summary>
        /// 课堂测试
        /// </summary>
        public static string strClassroomTestURL = "";

        /// <summary>
        /// 精准训练
        /// </summary>
        public static string strCDWLURL = "";

        /// <summary>
        /// 学能发展
        /// </summary>
        public static string strXNFZURL = "";

        /// <summary>
        /// 学情诊断
        /// </summary>
        public static string strLXSYURL = "";

        /// <summary>
        /// 智能评估
        /// </summary>
        public static string strZNPGURL = "";

        /// <summary>
        /// 实物对接
        /// </summary>
        public static string strSWDTURL = "";

        /// <summary>
        /// 技法包
        /// </summary>
        public static string strYXMBURL = "";

        /// <summary>
        /// 预览URL全拼
        /// </summary>
        public static string strPreViewURLALL = "";

        /// <summary>
        /// 板书数据统计
        /// </summary>
        public static string strHandwritingBoardStatistics = "";

        /// <summary>
        /// Called at the end of InitDictionary and after each login: the twenty addresses after
        /// strLoadURL, in their order, are s_server + WebSiteJson1 to WebSiteJson20. With an empty
        /// table every address keeps its value.
        /// </summary>
        public static void InitURL()
        {
            // A null table also skips the block. Once inside, all twenty keys must exist, or the
            // indexer throws KeyNotFoundException partway through, leaving earlier addresses
            // updated and later ones unchanged.
            if (s_url != null && s_url.Count > 0)
            {
                // No separator is inserted: with s_server "S" and a WebSiteJson1 value "/main",
                // strMainURL becomes "S/main". The slashes in the stored values decide how the
                // parts join.
                strMainURL = SystemConfigInfo.s_server + s_url["WebSiteJson1"];
                strSCURL = SystemConfigInfo.s_server + s_url["WebSiteJson2"];
                strSubjectToolURL = SystemConfigInfo.s_server + s_url["WebSiteJson3"];
                strKCBURL = SystemConfigInfo.s_server + s_url["WebSiteJson4"];
                strPreViewURL = SystemConfigInfo.s_server + s_url["WebSiteJson5"];
                strVideoURL = SystemConfigInfo.s_server + s_url["WebSiteJson6"];
                strUseBookURL = SystemConfigInfo.s_server + s_url["WebSiteJson7"];
                strAdviceURL = SystemConfigInfo.s_server + s_url["WebSiteJson8"];
                strCallURL = SystemConfigInfo.s_server + s_url["WebSiteJson9"];
                strAboutURL = SystemConfigInfo.s_server + s_url["WebSiteJson10"];
                strCoursePlanURL = SystemConfigInfo.s_server + s_url["WebSiteJson11"];
                strClassroomTestURL = SystemConfigInfo.s_server + s_url["WebSiteJson12"];
                strCDWLURL = SystemConfigInfo.s_server + s_url["WebSiteJson13"];
                strXNFZURL = SystemConfigInfo.s_server + s_url["WebSiteJson14"];
                strLXSYURL = SystemConfigInfo.s_server + s_url["WebSiteJson15"];
                strZNPGURL = SystemConfigInfo.s_server + s_url["WebSiteJson16"];
                strSWDTURL = SystemConfigInfo.s_server + s_url["WebSiteJson17"];
                strYXMBURL = SystemConfigInfo.s_server + s_url["WebSiteJson18"];
                strPreViewURLALL = SystemConfigInfo.s_server + s_url["WebSiteJson19"];
                strHandwritingBoardStatistics = SystemConfigInfo.s_server + s_url["WebSiteJson20"];
            }
        }

        /// <summary>
        /// 类转输出Json格式
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToJson(object obj)
        {
            // The serializer is built for the runtime type of obj, so a null argument throws
            // NullReferenceException here before anything is written.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream mstream1 = new MemoryStream();
            //把序列化的对象写入内存流中
            serializer.WriteObject(mstream1, obj);
            //因为内存流一直在增长 所以需要提前预留空间
            byte[] dataBytes = new byte[mstream1.Length];
            //设置内存流内部读取指针的起始位置
            mstream1.Position = 0;
            //把内存流中的内容读取到字节数组data中
            mstream1.Read(dataBytes, 0, (int)mstream1.Length);
            // The whole buffer is decoded as UTF-8, the encoding DataContractJsonSerializer writes
            // by default, so the string matches the serialized bytes.
            return Encoding.UTF8.GetString(dataBytes);
        }

        /// <summary>
        /// The input must be a JSON object that contains every key from WebSiteJson1 to
        /// WebSiteJson20. Any other shape throws before InitURL is reached.
        /// </summary>
        public static void InitDictionary(string json)
        {
            List<string> keylist = new List<string>();

            // i runs from 1 to 20 inclusive, which produces the same twenty key names that InitURL
            // reads.
            for (int i = 1; i <= 20; i++)
            {
                keylist.Add("WebSiteJson" + i);

            }
            // The non-generic DeserializeObject returns a JObject for an object root. An array or
            // scalar root makes this cast throw InvalidCastException. Null input returns null, so
            // the first lookup then throws.
            var rst = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(json);
            string url = "";

            // The new table replaces the old one before any key is read. If a lookup then throws,
            // s_url keeps only the entries added so far and the previous table is lost.
            s_url = new Dictionary<string, string>();
            for (int i = 0; i < keylist.Count; i++)
            {
                // A missing key makes the JObject indexer return null, and ToString then throws.
                // For a string value, ToString gives the raw text without quotes.
                url = rst[keylist[i]].ToString();
                s_url.Add(keylist[i], url);
                // Each value is logged as stored, before the server prefix is added.
                InfoLog.write("url[" + keylist[i] + "] = " + url, true);
            }

            // This runs only after all twenty entries are in place, so the Count check in InitURL
            // passes and every address is rebuilt.
            InitURL();
        }


    }
}
