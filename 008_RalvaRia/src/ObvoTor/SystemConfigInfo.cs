#region
using RalvaRia.PelleMex.DSPLMain;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
#endregion

namespace RalvaRia.ObvoTor
{
    /// <summary>
    /// xml拿到的全局变量
    /// </summary>
    public class SystemConfigInfo
    {
        #region 数据
        #region 全局-KDWXXX.exe准确版本号
        /// <summary>
        /// 加载页面使用，应用版本号
        /// </summary>
        public static string s_ver = "2020.12.06.1720";
        /// <summary>
        /// 必须更新的版本号
        /// </summary>
        public static string s_update_ver = "1.0.0.0";
        /// <summary>
        /// 忽略更新的版本号
        /// </summary>
        public static string s_ignore_ver = "";
        /// <summary>
        /// 第三方登录
        /// </summary>
        public static bool s_bUseThirdLogin = true;
        #endregion
        //交互检测书写 保存服务器地址
        public static string s_server = "";
        /// <summary>
        /// Resource server address, kept apart from s_server.
        /// </summary>
        public static string s_resource_server = "";
        //传给主界面的权限
        public static string s_buildCode = "100";//权限
        public static string s_AppDataPath = "";//AppData里面存信息的路径
        public static string s_Flag = "";           //是否为手工登录
        public static string s_MaterialPath = "";   //根目录
        public static string s_Path = "";           //保存教材的绝对路径
        public static string s_SubjectToolUrl = ""; //务箱地址
        public static string s_CachePath = "";      //服务器返回的模型目录
        /// <summary>
        /// 服务器协议
        /// </summary>
        public static string s_prococol = "";       //http/https/邵院
        /// <summary>
        /// 服务器ip
        /// </summary>
        public static string s_loginIp = "";        //教资平台IP 地址
        /// <summary>
        /// 服务器port
        /// </summary>
        public static string s_loginPort = "";      //端口号
        /// <summary>
        /// School server address, used when s_isSchool is set instead of the cloud.
        /// </summary>
        public static string s_schoolServer = "";   //连接学校的服务器地址
        public static bool s_isCloud = true;       //连接云平台服务器
        /// <summary>
        /// 连接学校资源服务器
        /// </summary>
        public static bool s_isSchool = false;     //连接学校服务器
        public static bool s_rememberpassword = false;//是否记住密码 默认否
        public static bool s_autologin = false;       //是否自动登录 默认否
        public static bool s_bUseInner = true;       //是否连接内网服务器 默认是 2016-4-24
        public static string m_mac = string.Empty;
        public static string s_PhotoSavePath = "";
        public static string s_ConfigXmlPath = "";
        public static List<XD_Subject> s_CRM_XD_Subject = new List<XD_Subject>();
        public static bool s_bUseInteraction = false;  //默认不使用互动平台

        public static bool s_bCanUseRobotPen = false; //是否使用机器笔
        public static bool s_bCanUseYunketang = false;//是否使用云课堂
        public static bool s_bCanUseGongJuDongHua = false;   //是否可以使用工具动画
        public static bool s_bCanUseDaTiQi = false;   //是否可以使用互动平台中的答题器
        public static bool s_bCanUseMAC = false;
        public static bool s_LocalResources = false;

        public static bool s_bCanUseTeaching = true;
        public static string s_DSToolPrivateKey = "";
        /// <summary>
        /// One school stage and subject pair; ids and names are kept as strings.
        /// </summary>
        public struct XD_Subject
        {
            public string xd_name;
            public string xd_id;
            public string xk_id;
            public string xk_name;
        }
        public static string s_accesskey_id = "";                         //阿里-必须参数accesskey_id
        public static string s_bucket_name = "";                          //阿里-必须参数bucket
        public static string s_oss_down_url = "";                         //阿里-必须参数oss_down_url
        public static string s_oss_url = "";                              //阿里-必须参数oss_url
        public static string s_resource_path = "";                        //阿里-必须参数s_resource_path
        /// <summary>
        /// Storage type selector; the meaning of 3 is not defined in this file.
        /// </summary>
        public static int s_store_type = 3;

        //MQTT服务端ip地址
        public static string s_mqttserver_address = "http://172.16.41.69:8004/mmt/addr";
        /// <summary>
        /// Host of the local MQTT broker ("MQTT Server.exe", started by WelcomeWindow.StartServers).
        /// </summary>
        public static string mqtt_ip = "127.0.0.1";
        //文件分享窗口，指定下载文件夹
        public static string s_showwindowdownpath = Application.StartupPath + "//FileShare";
        //是否连接交互检测程序服务器端
        public static bool s_connectinteractser = false;
        //平台版本号
        public static string s_platShowVersion = string.Empty;
        //获取系统更新路径
        public static string m_sysupdatepath = Application.StartupPath + "/sysupdate_EvreDor2016";
        //互动检测服务器地址
        public static string s_innet_server = string.Empty;
        //互动检测服务器地址
        public static string s_outnet_server = string.Empty;
        //判断是否登陆成功-为了重连
        public static bool m_bLoginSuccess = false;
        //判断是否正常退出的
        public static bool m_bLastTimeIsSafeClosed = true;     //默认是正常退出

        /// <summary>
        /// Marks that the MQTT service has been started.
        /// </summary>
        public static bool m_bMQTTServerSetUp = false;     //是否启动mqtt服务
        //文件分享，相片的最大数量
        public static int m_SharePicMaxNum = 15;
        //收图器，相片的最大数量
        public static int m_CollectPicMaxNum = 10;
        /// <summary>
        /// Maximum number of subjective items, alongside the picture limits above.
        /// </summary>
        public static int m_SubjectiveMaxNum = 15;
        /// <summary>
        /// Update state code; its values are not defined in this file.
        /// </summary>
        public static int m_UpdateState = 2;
        public static bool m_bShowSelectClassWindow = false;
        /// <summary>
        /// 第三方登录的跳转地址
        /// </summary>
        public static string m_callefenLoginUrl = "http://login-portal.example:8092/jzpt/web/%7B0%7D/login";
        /// <summary>
        /// Relative path, appended to a server address when checking a login ticket.
        /// </summary>
        public static string m_callefenCheckUrl = "/sso/rest/getUserByTicket";
        public static string m_callefenPersonId = "user0001";
        //客户端主窗口高
        public static int m_loginwidth = 0;
        //客户端主窗口宽
        public static int m_loginheight = 0;
        /// <summary>
        /// Area id, stored as a string.
        /// </summary>
        public static string m_areaId = "41";

        public static string m_localResourceVersion = "1.0.0.0";
        #endregion
        #region 全局方法

        //更新完之后进行一次重新登录
        public static void ClearData()
        {
            // Resets the connection and feature settings so the next login starts from defaults,
            // as after an update.
            s_server = string.Empty;
            s_prococol = string.Empty;
            s_loginIp = string.Empty;
            s_loginPort = string.Empty;
            s_isCloud = true;
            s_isSchool = false;
            s_rememberpassword = false;
            s_autologin = false;
            s_bUseInner = true;
            // Empties the list in place, so code holding a reference to the same list sees it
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
        #endregion

        /// <summary>
        /// 授课类型
        /// </summary>
        public static Enumeration.CoursewareType m_courseware_type = Enumeration.CoursewareType.OFFICE;

        /// <summary>
        /// 第三方登录方式
        /// </summary>
        public static bool m_bIsCalleFen = false;
        /// <summary>
        /// Flag for the newer third-party login flow, kept alongside m_bIsCalleFen.
        /// </summary>
        public static bool m_bNewThirdLogin = false;

        /// <summary>
        /// 默认设备分享清晰度
        /// </summary>
        public static string m_ScreenBroadCastQuality = "低";
        /// <summary>
        /// 记住设备分享清晰度
        /// </summary>
        public static bool m_RemeberScreenBroadCastQuality = false;

        /// <summary>
        /// Switch between form-based and other windows; its use is outside this file.
        /// </summary>
        public static bool s_bUseForm = true;

        /// <summary>
        /// Offline mode flag.
        /// </summary>
        public static bool s_IsOffline = false;

        /// <summary>
        /// 是否随意更新
        /// </summary>
        public static bool s_bIgnoreVersion = false;
        
        /// <summary>
        /// Build log text, empty until written.
        /// </summary>
        public static string s_strBuildLog = "";

        /// <summary>
        /// Sub-folder of s_showwindowdownpath the exported slide pictures go to.
        /// </summary>
        public static string s_pptpicdownkey = "pptpic";
        /// <summary>
        /// File name of the running program, sent as the current application to the updater.
        /// </summary>
        public static string SoftWareName = Path.GetFileName(Application.ExecutablePath);
        /// <summary>
        /// Instruction file the updater reads from m_sysupdatepath (as WelcomeWindow.StartUpdate writes it).
        /// </summary>
        public static string m_mainFile = "Update.ini";
        /// <summary>
        /// The XiNing sign-on is the third-party (CalleFen) login read from LocalConfig.xml.
        /// </summary>
        public static bool m_bIsXiNing { get { return m_bIsCalleFen; } }
        /// <summary>
        /// Path prefix of the public resources on s_server.
        /// </summary>
        public static string s_Resource_public = "/public";
        /// <summary>
        /// Address of the offline course-package server (the local file server).
        /// </summary>
        public static string s_url_Packageip = "http://127.0.0.1:8080";
        /// <summary>
        /// OSS signature service address; empty until the platform supplies it.
        /// </summary>
        public static string s_oss_min_signature_url = "";
        /// <summary>
        /// Login pages: requests to them carry no token headers.
        /// </summary>
        public static string GetSystemConfigInfo_Login_indh5 { get { return "oauth2.0/access_token"; } }
        public static string GetSystemConfigInfo_Login_signIndh5 { get { return "/learningh5_web/login/"; } }

        /// <summary>
        /// The first open window of the given type, or null.
        /// </summary>
        public static System.Windows.Window findTargetWindow(Type type)
        {
            foreach (System.Windows.Window window in System.Windows.Application.Current.Windows)
            {
                if (window.GetType() == type)
                {
                    return window;
                }
            }
            return null;
        }
    }
}
