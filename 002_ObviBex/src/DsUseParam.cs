/*
 * Holds process-wide settings and session state for the client as public fields: server addresses,
 * relative file paths, version strings, teacher, class and student details, and status flags.
 * Other code reaches it through the static m_staticuseparam. The constructor does not set that
 * field, so an instance must be assigned to it before code such as BigDataTool reads
 * m_serveraddress. Construction creates an MQTTThread and a logger. It also subscribes to
 * StaticThreadMsgTool.StuLoginEvent and relays it to this instance's own UseParamStuLoginEvent.
 * ObjectToJson turns data-contract objects, such as the group and student models, into JSON text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using log4net;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.IO;
using log4net.Repository;

namespace ObviBex
{
    public class DsUseParam
    {
        /// <summary>
        /// Null until an instance is assigned.
        /// </summary>
        public static DsUseParam m_staticuseparam;
        public ILog m_log;
        /// <summary>
        /// Read once for each instance, when that instance is constructed.
        /// </summary>
        public bool m_is64system = Environment.Is64BitOperatingSystem;
        /// <summary>
        /// Paths below begin with a backslash. Path.Combine would treat them as rooted and drop the
        /// base, so they suit string concatenation.
        /// </summary>
        public string m_localupdatepath = @"\UpdatePath";
        public string m_juxiaoserveraddress = "";
        public string m_serveraddress = "";
        public string m_path = @"\ServerAddress.txt";
        public string m_appversionpath = @"\AppVersion.txt";
        public string m_broadcastpath = @"\AppBroadcast.txt";
        public string m_mainappversionpath = @"\Version.txt";
        public string m_filepath = @"\DsFileServer\webapps\FileServer\uploadFile";
        /// <summary>
        /// A port and URL path, to be appended after a host name.
        /// </summary>
        public string m_downloadfilepath = ":8080/FileServer/uploadFile/";
        public string m_ver = "4.2.0";
        public string m_core = "1.0.3";
        public string m_startupdate = "0"; // 开机更新标志位
        public string m_listencarefully = "0";         //  正在认真听讲的状态位
        public string m_TeachingType = "易加学院";
        public bool m_isjuxiao = false;
        public bool m_bMustShowBroadCast = false;
        public bool m_isstandalone = false;
        public bool m_ischecked = false;
        public int m_isCheckUseEvreDorBox = 0;
        private string _broadcastmark = "0";
        public string m_broadcastmark
        {
            get { return _broadcastmark; }
            set { _broadcastmark = value; }
        }
        public string m_broadcastname = "";
        public string m_monitoruser = "";
        public string m_lock = "0"; // 课堂锁定状态
        public Dictionary<string, string> m_screenapkver = new Dictionary<string, string>();
        public string m_teacherusername = "";
        public string m_teachername = "";
        public string m_teacherip = "";
        public string m_teacherclientid = "";
        public string m_teacherstatus = "1";
        public string m_teachercore = "";
        public string m_classid = "-1";
        public string m_classname = "";
        public MQTTThread m_mqttthread;
        public string m_userid = "-1";
        public string m_teacheruser = "";
        public string m_teacherName_Offline = "";
        public JArray m_stuarr = new JArray();
        public JArray m_allstulistname = new JArray();
        public Dictionary<string, string> m_errorlogininfo = new Dictionary<string, string>();
        public Dictionary<string, string> m_teaconinfo = new Dictionary<string, string>();
        public List<string> m_restoremsglist = new List<string>();
        public List<string> m_restoremsglistfile = new List<string>();
        public Dictionary<string, string> m_offlineuserinfo = new Dictionary<string, string>();
        public string m_broadcast = "1";
        public int m_stunum = 60;
        public bool m_bIsRobberScreen = false;    // 是否抢屏的状态位
        public bool m_ischecksuccess = true;
        public string m_tipstr = "";
        public object m_lockobj = new object();
        public string m_explainingStu = "";
        public string m_quality = "2";
        public GroupInfoListModel m_groupInfoListModel;
        public bool m_isOffLine = false;// 离线课堂标志位
        public List<StudentInfoModel> m_StudentInfoList = new List<StudentInfoModel>();
        public int m_classType = 0;// 课堂类型
        /// <summary>
        /// Every construction adds one more subscription to the static event. That event then holds
        /// a reference to the new instance for as long as the subscription lasts.
        /// </summary>
        public DsUseParam(string baseURL)
        {
            m_mqttthread = new MQTTThread();
            m_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            m_log.Info("ObviBex服务器日志结构构建成功");
            StaticThreadMsgTool.StuLoginEvent += new StaticThreadMsgTool.StuLoginDelegate(DsUseParam_StuLoginEvent);
        }

        /// <summary>
        /// Forwards the static login event. It returns false when nothing subscribes to
        /// UseParamStuLoginEvent; with several subscribers, only the last handler's return value
        /// comes back.
        /// </summary>
        bool DsUseParam_StuLoginEvent()
        {
            if (UseParamStuLoginEvent != null)
                return UseParamStuLoginEvent();
            return false;
        }

        public delegate bool UseParamStuLoginDelegate();
        public event UseParamStuLoginDelegate UseParamStuLoginEvent;


        /// <summary>
        /// Serializes with DataContractJsonSerializer and returns the UTF-8 text. Any exception
        /// gives an empty string, including a null obj, which throws at GetType.
        /// </summary>
        public static string ObjectToJson(object obj)
        {
            try
            {
                DataContractJsonSerializer serializ = new DataContractJsonSerializer(obj.GetType());
                MemoryStream ms = new MemoryStream();
                serializ.WriteObject(ms, obj);
                // Rewinds the stream and copies its whole length into the buffer before decoding.
                byte[] json = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(json, 0, (int)ms.Length);
                return Encoding.UTF8.GetString(json);
            }
            catch (Exception ex)
            {
            }
            return "";
        }
    }
}
