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
        public static TeachingType m_TeachingType = TeachingType.EvreDorSchool;

        /// <summary>
        /// Pen type in use, the robot pen by default.
        /// </summary>
        public static PenType m_PenType = PenType.RobotPen;

        /// <summary>
        /// 应用当前界面
        /// </summary>
        public static AppState s_appstate_enum = AppState.IDEALSCHOOL;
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
