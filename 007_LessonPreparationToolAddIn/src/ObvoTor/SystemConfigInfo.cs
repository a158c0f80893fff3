using log4net.Layout;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace LessonPreparationToolAddIn.ObvoTor
{
    /// <summary>
    /// Process-wide settings and server addresses; ClearData puts back the login and server related
    /// values.
    /// </summary>
    public class SystemConfigInfo
    {
        /// <summary>
        /// Holds a stage and subject pair as id and name fields.
        /// </summary>
        public struct XD_Subject
        {
            public string xd_name;
            public string xd_id;
            public string xk_id;
            public string xk_name;
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public static string s_ver = "5.0.00.00.009";

        /// <summary>
        /// 显示的版本号
        /// </summary>
        public static string s_showVer = "V5.0.00.00";

        /// <summary>
        /// 教学服务器地址
        /// </summary>
        public static string s_server = "";

        /// <summary>
        /// 缓存路径 :文档/神笔高清授课系统/用户名/目录名
        /// </summary>
        public static string s_AppDataPath = "";

        /// <summary>
        /// 版本属性标识
        /// </summary>
        public static string s_Flag = "";

        /// <summary>  
        /// 资源库基路径  
        /// </summary>  
        public static string s_MaterialPath = "";

        /// <summary>
        /// 应用客户端安装路径
        /// </summary>
        public static string s_Path = "";

        /// <summary>
        /// 语音通知工具路径
        /// </summary>
        public static string s_SubjectToolUrl = "";

        /// <summary>
        /// 访问协议
        /// </summary>
        public static string s_prococol = "";
        /// <summary>
        /// 登录服务IP
        /// </summary>
        public static string s_loginIp = "";

        /// <summary>
        /// 登录窗口端口
        /// </summary>
        public static string s_loginPort = "";


        /// <summary>
        /// 学校服务器
        /// </summary>
        public static string s_schoolServer = "";

        /// <summary>
        /// true :使用云服务器 false :使用局域网服务器
        /// </summary>
        public static bool s_isCloud = true;

        /// <summary>
        /// 私有服务
        /// </summary>
        public static bool s_isSchool = false;

        /// <summary>
        /// 登录时是否记住密码
        /// </summary>
        public static bool s_rememberpassword = false;

        /// <summary>
        /// 是否自动登录
        /// </summary>
        public static bool s_autologin = false;

        /// <summary>
        /// 是否卸载
        /// </summary>
        public static bool s_bUseInner = true;

        /// <summary>
        /// 本机MAC
        /// </summary>
        public static string m_mac = string.Empty;

        /// <summary>
        /// 截图保存路径
        /// </summary>
        public static string s_PhotoSavePath = "";

        /// <summary>
        /// 配置文件路径
        /// </summary>
        public static string s_ConfigXmlPath = "";

        /// <summary>
        /// 学段学科列表
        /// </summary>
        public static List<XD_Subject> s_CRM_XD_Subject = new List<XD_Subject>();

        /// <summary>
        /// 是否开通交互授课
        /// </summary>
        public static bool s_bUseInteraction = false;

        /// <summary>
        /// 当前是否可以使用机器人的笔
        /// </summary>
        public static bool s_bCanUseRobotPen = false;

        /// <summary>
        /// AccessKeyID
        /// </summary>
        public static string s_accesskey_id = "";

        /// <summary>
        /// 存储空间名
        /// </summary>
        public static string s_bucket_name = "";

        /// <summary>
        /// 外网下载url
        /// </summary>
        public static string s_oss_down_url = "";

        /// <summary>
        /// 外网显示URL
        /// </summary>
        public static string s_oss_url = "";

        /// <summary>
        /// 内网URL
        /// </summary>
        public static string s_resource_path = "";

        /// <summary>
        /// MQTT服务器地址
        /// </summary>
        public static string s_mqttserver_address = "https://mqtt.example/mqtt";

        /// <summary>
        /// 交互工具showwindow路径
        /// </summary>
        public static string s_showwindowdownpath = Application.StartupPath + "\\tools\\showwindow.zip";

        /// <summary>
        /// 是否连接交互数据中心
        /// </summary>
        public static bool s_connectinteractser = false;

        /// <summary>
        /// 电子教材平台显示的安装包版本
        /// </summary>
        public static string s_platShowVersion = string.Empty;

        /// <summary>
        /// 系统更新安装包存放路径
        /// </summary>
        public static string m_sysupdatepath = Application.StartupPath + "/UpdateTools";

        /// <summary>
        /// 内网服务器
        /// </summary>
        public static string s_innet_server = string.Empty;

        /// <summary>
        /// 外网服务器
        /// </summary>
        public static string s_outnet_server = string.Empty;

        /// <summary>
        /// 是否登录成功
        /// </summary>
        public static bool m_bLoginSuccess = false;

        /// <summary>
        /// 上次是否安全退出
        /// </summary>
        public static bool m_bLastTimeIsSafeClosed = true;

        /// <summary>
        /// 笔迹连接MQTT服务器情况
        /// </summary>
        public static bool m_bMQTTServerSetUp = false;

        /// <summary>
        /// 上传分享图片最大数
        /// </summary>
        public static int m_SharePicMaxNum = 5;

        /// <summary>
        /// 上传采图最大数
        /// </summary>
        public static int m_CollectPicMaxNum = 5;

        /// <summary>
        /// 主观题最大数
        /// </summary>
        public static int m_SubjectiveMaxNum = 5;

        /// <summary>
        /// 共享类型
        /// </summary>
        public static int s_store_type = 3;

        /// <summary>
        /// 是否为西宁版
        /// </summary>
        public static bool m_bIsCalleFen = false;

        /// <summary>
        /// 西宁单点登录地址
        /// </summary>
        public static string m_callefenLoginUrl = "http://203.0.113.10:8099/open-platform-web/api/v1/xinghuo_1s/getPerson?id={0}&ua={1}&token={2}";

        /// <summary>
        /// 西宁检查更新地址
        /// </summary>
        public static string m_callefenCheckUrl = "http://203.0.113.10:8099/open-platform-web/api/v1/xinghuo/checkVersion?useScene=tablet_xinghuo&osType=windows&schoolId={0}&personId={1}";

        /// <summary>
        /// 西宁sso接口需要的personId
        /// </summary>
        public static string m_callefenPersonId = "YOUR_PERSON_ID";

        /// <summary>
        /// 当前登录窗口的宽度
        /// </summary>
        public static int m_loginwidth = 0;

        /// <summary>
        /// 当前登录窗口的高度
        /// </summary>
        public static int m_loginheight = 0;

        /// <summary>
        /// 是否是新版三方登录接口
        /// </summary>
        internal static bool m_bNewThirdLogin;

        /// <summary>
        /// Resets server, login and cloud storage values to their start values; paths, version
        /// strings, MQTT state and picture limits stay unchanged.
        /// </summary>
        public static void ClearData()
        {
            s_server = string.Empty;
            s_prococol = string.Empty;
            s_loginIp = string.Empty;
            s_loginPort = string.Empty;
            // Put back to true, the same start value as the field, not false.
            s_isCloud = true;
            s_isSchool = false;
            s_rememberpassword = false;
            s_autologin = false;
            s_bUseInner = true;
            // Empties the existing list in place, so code holding a reference to it also sees it
            // empty.
            s_CRM_XD_Subject.RemoveRange(0, s_CRM_XD_Subject.Count);
            s_bUseInteraction = false;
            s_accesskey_id = string.Empty;
            s_bucket_name = string.Empty;
            s_oss_down_url = string.Empty;
            s_oss_url = string.Empty;
            s_resource_path = string.Empty;
            s_connectinteractser = false;
        }
    }
}
