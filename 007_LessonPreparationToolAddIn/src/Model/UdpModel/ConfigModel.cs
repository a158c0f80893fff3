using LessonPreparationToolAddIn.ObvoTor;
namespace LessonPreparationToolAddIn.Model.UdpModel
{
    /// <summary>
    /// Holds the connection, cloud-storage and user settings used when talking to the server and to
    /// embedded pages.
    /// </summary>
    public class ConfigModel
    {
        /// <summary>
        /// 发送的协议
        /// </summary>
        public string m_prococol;
        /// <summary>
        /// cookie
        /// </summary>
        public string m_cookie;
        /// <summary>
        /// 发送的URL
        /// </summary>
        public string m_url;
        /// <summary>
        /// 发送的地址
        /// </summary>
        public string m_address;
        /// <summary>
        /// OSS地址
        /// </summary>
        public string m_oss_url;
        /// <summary>
        /// 存储桶名称
        /// </summary>
        public string m_bucket_name;
        /// <summary>
        /// AccessKey ID
        /// </summary>
        public string m_accesskey_id;
        /// <summary>
        /// 是否云端
        /// </summary>
        public bool m_isCloud;
        /// <summary>
        /// 令牌
        /// </summary>
        public string m_token;
        /// <summary>
        /// 专题
        /// </summary>
        public string m_pro;
        /// <summary>
        /// 人员ID
        /// </summary>
        public string m_personid;
        /// <summary>
        /// 身份ID
        /// </summary>
        public string m_identityid;
        /// <summary>
        /// 人员姓名
        /// </summary>
        public string m_personname;
        /// <summary>
        /// OSS下载地址
        /// </summary>
        public string m_oss_down_url;
        /// <summary>
        /// 预览地址
        /// </summary>
        public string strPreViewURLALL;
        public ConfigModel()
        {
            // Every string starts empty, not null, except the cookie and the address. Those two
            // are copied from static state when the object is built, so later changes to that
            // state do not reach an existing instance.
            m_prococol = "";
            m_oss_url = "";
            m_bucket_name = "";
            m_accesskey_id = "";
            // The topic defaults to "备课" and differs from SendParameterModel, whose topic starts
            // empty.
            m_pro = "备课";
            m_cookie = UserInfo.s_cookie_message;
            m_url = "";
            m_address = SystemConfigInfo.s_server;
            m_token = "";
            m_personid = "";
            m_identityid = "";
            m_personname = "";
            m_oss_down_url = "";
            // m_isCloud is never set here, so it keeps the default false.
            strPreViewURLALL = "";
        }
    }
}
