using Newtonsoft.Json.Linq;

namespace RalvaRia.CalteLor.Hander
{
    /// <summary>
    /// 缩水嘤语JS事件
    /// </summary>
    public class SZJSEvent
    {

        /// <summary>
        /// 创建DownFile 新的委托
        /// </summary>
        /// <param name="jsonvalue"></param>
        public delegate void dDownFile(string jsonvalue);

        /// <summary>
        /// 下载文件的事件
        /// </summary>
        public event dDownFile DownFileEvent;

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="jsonvalue"></param>
        public void DownFile(string jsonvalue)
        {
            // BeginInvoke returns at once, so the page call does not wait for the download;
            // handlers run on a thread-pool thread and must marshal to the UI thread themselves.
            // With no subscriber the call is ignored.
            if (DownFileEvent !=null)
            {
                // Delegate BeginInvoke needs exactly one target, so a second subscriber to this
                // event makes this throw; any handler exception is lost because EndInvoke is never
                // called.
                DownFileEvent.BeginInvoke(jsonvalue, null, null);
            }
        }


        /// <summary>
        /// 创建ViewFile 新的委托（预览文件）
        /// </summary>
        /// <param name="jsonvalue"></param>
        public delegate void dViewFile(string jsonvalue);

        /// <summary>
        /// 预览文件的事件
        /// </summary>
        public event dViewFile ViewFileEvent;

        /// <summary>
        /// 预览文件
        /// </summary>
        /// <param name="jsonvalue"></param>
        public void ViewFile(string jsonvalue)
        {
            // Like DownFile, the preview is started without waiting and without a result reaching
            // the page.
            if (ViewFileEvent != null)
            {
                // Needs a single subscriber for the same reason as the download event.
                ViewFileEvent.BeginInvoke(jsonvalue, null, null);
            }
        }


        /// <summary>
        /// 创建退出登陆的新的委托
        /// </summary>
        public delegate void dExitLogin();
        /// <summary>
        /// 退出登陆的事件
        /// </summary>
        public event dExitLogin ExitLoginEvent;

        /// <summary>
        /// 退出登陆
        /// </summary>
        public void ExitLogin()
        {
            // Runs synchronously on the calling thread, unlike the file and lesson events, so the
            // page call returns only after logout handling finishes.
            ExitLoginEvent?.Invoke();
        }

        /// <summary>
        /// 创建StartLessionFromID 新的委托
        /// </summary>
        /// <param name="jsonvalue"></param>
        public delegate void dStartLessionFromID(string jsonvalue);

        /// <summary>
        /// 上课的事件
        /// </summary>
        public event dStartLessionFromID StartLessionFromIDEvent;

        /// <summary>
        /// 上课
        /// </summary>
        /// <param name="jsonvalue"></param>
        public void StartLessionFromID(string jsonvalue)
        {
            // Starting a lesson is fire-and-forget; the page gets no success or failure back.
            if (StartLessionFromIDEvent != null)
            {
                StartLessionFromIDEvent.BeginInvoke(jsonvalue, null, null);
            }
        }


        /// <summary>
        /// 创建GetSection 新的委托
        /// </summary>
        /// <param name="jsonvalue"></param>
        public delegate void dGetSection(string jsonvalue);

        /// <summary>
        /// 启用课程环节的事件
        /// </summary>
        public event dGetSection GetSectionEvent;

        /// <summary>
        /// 启用课程环节
        /// </summary>
        /// <param name="jsonvalue"></param>
        public void GetSection(string jsonvalue)
        {
            // Synchronous, so the handler finishes before the page call returns.
            GetSectionEvent?.Invoke(jsonvalue);
        }


        /// <summary>
        /// 创建StartSectionTime 新的委托
        /// </summary>
        public delegate void dStartSectionTime();

        /// <summary>
        /// 开启课程环节时间的事件
        /// </summary>
        public event dStartSectionTime StartSectionTimeEvent;

        /// <summary>
        /// 开启课程环节时间
        /// </summary>
        public void StartSectionTime()
        {
            StartSectionTimeEvent?.Invoke();
        }


        /// <summary>
        /// 创建GetOfflineDataPath 新的委托
        /// </summary>
        public delegate string dGetOfflineDataPath();

        /// <summary>
        /// 获取离线数据路径的事件
        /// </summary>
        public event dGetOfflineDataPath GetOfflineDataPathEvent;

        /// <summary>
        /// 获取离线数据路径
        /// </summary>
        public string GetOfflineDataPath()
        {
            // Returns null when nothing subscribes; with several subscribers only the last one's
            // return value comes back.
            return GetOfflineDataPathEvent?.Invoke();
        }

        /// <summary>
        /// 创建设置资源使用量 新的委托
        /// </summary>
        /// <param name="data"></param>
        public delegate void dSetResourseUseInfo(string data);
        /// <summary>
        /// 设置资源使用量的事件
        /// </summary>
        public event dSetResourseUseInfo SetResourseUseInfoEvent;

        /// <summary>
        /// 设置资源使用量
        /// </summary>
        /// <param name="data"></param>
        public void SetResourseUseInfo(string data)
        {
            // Synchronous; with no subscriber the data is dropped.
            SetResourseUseInfoEvent?.Invoke(data);
        }


        /// <summary>
        /// 获取授课班级信息
        /// </summary>
        public string GetClassTeachingId()
        {
            string teachingClass = "";
            // Reads the shared static system info at call time, so the page always sees the
            // current class and school, never a cached copy.
            JObject jobject = new JObject() {
                {"classid",RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_StartClassID },
                {"currentclassid",RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid },
                {"currentclassname",RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassname },
                {"currentSchoolId",RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentSchoolId },
                {"currentSchoolName",RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentSchoolName }
            };
            // Returns indented JSON text, so the page has to parse it before use.
            teachingClass = jobject.ToString();
            return teachingClass;
        }
    }
}
