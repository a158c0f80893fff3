using System.Windows;
using RalvaRia.CalteLor;

namespace RalvaRia
{
    /// <summary>The marking (annotation) tool window the main window opens over the screen.</summary>
    public class MarkToolWindow : Window
    {
        public EvreDorSchoolWindow OwnerWindow;

        public System.IntPtr Handle
        {
            get { return new System.Windows.Interop.WindowInteropHelper(this).Handle; }
        }
    }

    /// <summary>The floating menu of lesson preparation.</summary>
    public class DSFloatingMenu : Window
    {
    }

    /// <summary>Downloads what the lesson-preparation browser asks for.</summary>
    public class DSPprep_ppt_broswer_Download
    {
        public DSCEFControl m_broswer;

        public DSPprep_ppt_broswer_Download(DSCEFControl broswer)
        {
            m_broswer = broswer;
        }
    }

    /// <summary>The class state and window size lesson preparation reports to the teaching side.</summary>
    public class ObvoTorBaseInfo
    {
        public string g_strClassState;
        public string g_strMainWindowSize;
    }

    /// <summary>Runs the lesson assistant that lesson preparation starts.</summary>
    public class PreLessonAssistantHelper
    {
        /// <summary>Told whether the assistant started (PreLessonAssistantHandler.StartUpEventHandler).</summary>
        public PelleMex.DSPreLessonAssistant.PreLessonAssistantHandler.StartUpEvent StartUpEventHandler;

        /// <summary>Opens the assistant's UDP channel; its start-up answer goes to StartUpEventHandler.</summary>
        public void Start()
        {
            if (StartUpEventHandler != null)
            {
                PelleMex.DSPreLessonAssistant.PreLessonAssistantHandler.StartUpEventHandler += StartUpEventHandler;
            }
            PelleMex.DSPreLessonAssistant.PreLessonAssistantHandler.InitUdp();
        }
    }

    /// <summary>The HTTP actions of the main window's school data.</summary>
    public class HttpActions
    {
        /// <summary>
        /// Body detection (OPEN_OPEN_BODY_DETECTION): its module is not part of this program.
        /// </summary>
        public void PrimaryYearBodyDataAddAsync()
        {
            ObteRix.InfoLog.write("模块未安装:体态检测", true);
        }
    }

    /// <summary>The school-language manager of the main window.</summary>
    public class DSLManager
    {
    }

    /// <summary>The marking tool's background worker.</summary>
    public static class DSMarkTool
    {
        public static MarkToolWorker m_worker = new MarkToolWorker();
    }

    /// <summary>The marking tool's worker (url18 plays the video view).</summary>
    public class MarkToolWorker : System.ComponentModel.BackgroundWorker
    {
        /// <summary>
        /// The video view belongs to the marking tool's module, which is not part of this program.
        /// </summary>
        public void PlayVideoView(object sender, System.EventArgs e)
        {
            ObteRix.InfoLog.write("模块未安装:视频播放", true);
        }
    }

    /// <summary>Window placement helpers of the main window.</summary>
    public static class UIHelper
    {
        public static void ShowWindowInCenter(Window window)
        {
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Show();
        }
    }

    /// <summary>The language texts of the main window, by key (the key itself).</summary>
    public static class DSResource
    {
        public static class DSLanguage
        {
            public static string GetValue(string key) { return key; }
        }
    }

    /// <summary>The MQTT interfaces of the teaching-research (JiaoYan) service (each constant holds its own name).</summary>
    public static class JiaoYan
    {
        public const string MQTT_User_ClassOver_API = "MQTT_User_ClassOver_API";
        public const string X08_MQTT_LOGOUT = "X08_MQTT_LOGOUT";
    }
}

namespace RalvaRia.Enumeration
{
    /// <summary>Who a mobile-platform message is for.</summary>
    public enum MLPTBTypeCode { MLPTB_TEACHER, MLPTB_STUDENT }
}

namespace RalvaRia.ObvoTor
{
    /// <summary>The file kinds the portal bridge hands to the downloader (each constant holds its own name).</summary>
    public static class DSFileType
    {
        public const string AppFile = "AppFile";
        public const string dstFile = "dstFile";
        public const string ebkFile = "ebkFile";
    }
}

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>The pen colours of the pen picker.</summary>
    public enum PenColor { 黑笔, 灰笔, 红笔, 橙笔, 粉笔, 黄笔, 绿笔, 青笔, 蓝笔, 白笔 }
}

namespace RalvaRia.SyreMex.Tool.CommonTools
{
    /// <summary>The PowerPoint application the teaching window drives.</summary>
    public class PPTManager
    {
        public static PPTManager m_staticpptmanager = new PPTManager();
        public Microsoft.Office.Interop.PowerPoint.Application m_pptapp;
    }

    /// <summary>Language texts of the list items, by key (the key itself).</summary>
    public class DsLanguage
    {
        private static readonly DsLanguage s_ins = new DsLanguage();

        public static DsLanguage getIns() { return s_ins; }

        public string getLanguageText(string key) { return key; }
    }
}

namespace RalvaRia.CalteLor.Hander
{
    /// <summary>The resource-type ids the resource library uses.</summary>
    public static class SettingConfig
    {
        public static string GetResoueceID(Enumeration.ResourceType type)
        {
            return type.ToString();
        }
    }
}

namespace RalvaRia
{
    /// <summary>The program-wide single instances.</summary>
    public static class SingleCase
    {
        public static class GlobalCase
        {
            public static DSLManager dslManager = new DSLManager();
        }
    }
}

namespace RalvaRia.DSControl
{
    /// <summary>A picture window of lesson preparation: its native window handle.</summary>
    public class Image
    {
        public int HWND;
    }
}

namespace RalvaRia.WebCefApplication.Enumeration
{
    /// <summary>Prefixes of the script commands the lesson-preparation tabs parse (each constant holds its own name).</summary>
    public static class ScriptAnalysisManagement
    {
        public const string function_id_01 = "function_id_01";
    }
}

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>The insert-resource answer, under the name this program's windows give it (007's model).</summary>
    public class InsertResourceResult : LessonPreparationToolAddIn.View.InsertResourceResult
    {
    }
}
