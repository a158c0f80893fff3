using RalvaRia.CalteLor.DsCommModel;
using RalvaRia.PelleMex.DSPLMain;
using RalvaRia.Entities;
using RalvaRia.Enumeration;
using System.Collections.Generic;
using System.IO;

namespace RalvaRia.ObvoTor
{
    /// <summary>
    /// Global state for the product, teaching mode, windows and start arguments.
    /// </summary>
    public class StaticVariableEnum
    {
        /// <summary>
        /// 是否启动螺丝护眼
        /// </summary>
        public static bool s_protectview = false;//是否启动螺丝护眼

        /// <summary>
        /// 产品属性
        /// </summary>
        public static ProductName app_product_enum = ProductName.EVREDORSCHOOL;

        /// <summary>
        /// 记录授课状态
        /// </summary>
        public static Enumeration.TeachingType m_TeachingType = Enumeration.TeachingType.EvreDorSchool;

        /// <summary>
        /// Pen type in use, the robot pen by default.
        /// </summary>
        public static PenType m_PenType = PenType.RobotPen;

        /// <summary>
        /// 应用当前界面
        /// </summary>
        public static Enumeration.AppState s_appstate_enum = Enumeration.AppState.IDEALSCHOOL;
        /// <summary>
        /// 从那个窗口启动
        /// </summary>
        public static AppWindowType s_appwindowtype_enum = AppWindowType.IDEALSCHOOL;
        /// <summary>
        /// 应用窗口类型  用于判断是否打开备课界面
        /// </summary>
        public static PrepareType s_preparetype_enum = PrepareType.NULLWINDOW;

        /// <summary>
        /// 传入参数
        /// </summary>
        public static string s_start_args = "";
        /// <summary>
        /// Second start argument string, kept apart from s_start_args.
        /// </summary>
        public static string s_startdsek_args = "";
        /// <summary>
        /// 设置缩放比例
        /// </summary>
        public static double s_scale = 1.0;
        /// <summary>
        /// 课节类型 课前，课中，课后
        /// </summary>
        public static ClassType ctClassType = ClassType.ClassEND;

        /// <summary>
        /// Tracks whether the PPT presentation is started or ended.
        /// </summary>
        public static PPTStartOREnd pptStartOREnd = PPTStartOREnd.End;

        public static JsUploadModel jsUploadModel = new JsUploadModel();

        /// <summary>
        /// 记录打开备课的类型
        /// </summary>
        public static OpenType s_opentype = new OpenType();
        /// <summary>
        /// 判读是否使用obs
        /// </summary>
        public static bool bUseObs = true;
        
        /// <summary>
        /// Open streams by key; entries stay until code removes them, so each stream should be
        /// disposed when it is removed.
        /// </summary>
        public static Dictionary<string, Stream> dicStream = new Dictionary<string, Stream>();

        //新平台本地资源URL
        public static string LocalResourcesURL = "0.0.0.0:8008";

        /// <summary>
        /// User agent string for embedded web requests.
        /// </summary>
        public static string strUA = "Mozilla/5.0 (Linux; Android 9; JD-18-IMT130) AppleWebKit/535.19 (KHTML, like Gecko) Version/5.1 Safari/535.19 jledu/2.0";

        public static AvatarFileModel s_avatarfile_model = null;

        /// <summary>
        /// The enum values the code names through this class (StaticVariableEnum.AppState.App_ModeA,
        /// …TeachingType.Ubooked, …PPTStartOrEnd.START): the same values as RalvaRia.Enumeration's,
        /// so they compare with s_appstate_enum, m_TeachingType and pptStartOREnd.
        /// </summary>
        public static class AppState
        {
            public const Enumeration.AppState App_ModeA = Enumeration.AppState.App_ModeA;
        }

        public static class TeachingType
        {
            public const Enumeration.TeachingType Ubooked = Enumeration.TeachingType.Ubooked;
        }

        public static class PPTStartOrEnd
        {
            public const PPTStartOREnd START = PPTStartOREnd.Start;
        }

        #region 启动参数
        /// <summary>
        /// Head of a web-link argument (a custom URL scheme); the rest of the argument is the Base64
        /// of the FromWebModel JSON.
        /// </summary>
        public static string s_WebValue_HEAD = "dsteach://";
        /// <summary>Start arguments of the desktop entries (理想课堂, 微课制作, 一师九案) and of the DSTrack start.</summary>
        public static string s_WeChatValue_Ideal = "DSTeach_Ideal";
        public static string s_WeChatValue_Star = "DSTeach_Star";
        public static string s_WeChatValue_Course = "DSTeach_Course";
        public static string s_DSTackArgs = "dstrack";
        /// <summary>
        /// What a second copy started with one of the entries above sends to the running copy (UDP
        /// 36728), in the "real_…" form of its other commands.
        /// </summary>
        public static string s_DSTeach_EvreDor = "real_dsteach_evredor";
        public static string s_DSTeach_DSTeach_DSTeach = "real_dsteach_dsteach";
        public static string s_DSTeach_Course = "real_dsteach_course";
        /// <summary>FromWebModel.Type values of a web request, and the Format of a preview request.</summary>
        public static string s_WEB_Type_1 = "1";
        public static string s_WEB_Type_2 = "2";
        public static string s_WEB_Type_3 = "3";
        public static string s_WEB_Type_4 = "4";
        public static string s_WEB_Type_PREVIEW_FORMAT = "preview";
        /// <summary>
        /// The command that shows the main window again (UDP 36728): its listener takes BT_SHOW
        /// when it matches exactly.
        /// </summary>
        public static string s_SHOW_IDEALSCHOOL = BaseParamModel.BT_SHOW;
        #endregion

        #region 登录
        /// <summary>
        /// The login window's show types (LoginWin.m_ShowType): the values its settings window
        /// compares the same field with ("login" by product, "school" by teaching type).
        /// </summary>
        public static string classroom = "login";
        public static string offlineclassroom = "school";

        /// <summary>The state of an MQTT server the login window asks about.</summary>
        public class MQTTServerState
        {
            public Login.Network.CurrentNetSet currentNetState = Login.Network.CurrentNetSet.NoLogin;
        }

        /// <summary>The classroom and offline-teaching MQTT servers; null while none is known.</summary>
        public static MQTTServerState m_MQTTClassServer = null;
        public static MQTTServerState m_MQTTOfflineTeachServer = null;

        /// <summary>The captcha picture of the login window (asked with ?show=&amp;m=).</summary>
        public static string m_serverVerifyCode
        {
            get { return SystemConfigInfo.s_server + "S900FBF63_v1_3/login/verifycode.do"; }
        }
        #endregion

        #region 备课
        /// <summary>
        /// The add-in's command for a lesson opened from the platform (its LoginModelWithID with
        /// msg_type and guid): 007's AddInCommand.TeachToolModel.
        /// </summary>
        public static string c_msg_typr = "TeachToolModel";
        /// <summary>The extension a resource capture is uploaded under (DoUpload's extention).</summary>
        public static string PicUploadUrl = "rescap";

        /// <summary>The version file beside the program (Version.json), as PelleMexWindow reads it.</summary>
        public class CheckVersion
        {
            public string version = "";
            public string file = "";
            public string note = "";
            public string type = "";
            public string url = "";
        }

        public static CheckVersion check_version = new CheckVersion();

        /// <summary>The loading control's hints.</summary>
        public class SystemVariables
        {
            public class Hint
            {
                public string no_json = "正在读取配置信息…";
                public string init_pen = "正在初始化智能笔…";
                public string discover_equipment = "正在搜索设备…";
            }

            public Hint hint = new Hint();
        }

        public static SystemVariables systemVariables = new SystemVariables();

        /// <summary>The tab window's open commands (DSTabControl.ParsingMessage) and its log texts.</summary>
        public static string s_Resource_strOpenPptFile = "Message_Type_Open_PPT";
        public static string s_Resource_strOpenCef_PPTY_HTML = "Message_Type_Open_CEF";
        public static string s_Resource_strOpenNewTabError = "打开新标签页失败:";
        public static string s_Resource_strCloseTabError = "关闭标签页失败:";
        public static string s_Resource_strClosePPtError = "关闭PPT失败:";
        public static string s_Resource_strCloseApp = "关闭备课窗口";
        public static string s_Resource_strIdealexamhideubdatetaskbarerror = "隐藏任务栏图标失败:";
        public static string s_Resource_strSendScreenOrderErrorOne = "发送显示主界面命令失败(1):";
        public static string s_Resource_strSendScreenOrderErrorTwo = "发送显示主界面命令失败(2):";
        public static string s_Resource_strSendScreenOrderErrorThree = "发送显示主界面命令失败(3):";
        #endregion
    }
    /// <summary>
    /// 静态变量-window
    /// </summary>
    public class StaticVariableWindow
    {
        /// <summary>
        /// 整个应用的窗口   
        /// </summary>
        public static System.Windows.Application app_platform;
        /// <summary>
        /// 授课主界面
        /// </summary>
        public static SyreMexWindow stw;
    }
}
