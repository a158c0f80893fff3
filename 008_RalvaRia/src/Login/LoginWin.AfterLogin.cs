/*
 * Runs the work that follows a successful login and fills the login form from saved history. The
 * HTTP helpers share one pattern: they build an HttpParamsModel, call WebUtil.HttpWebRequestAPI,
 * and treat an empty Errormsg as success. They then parse the JSON, accept only a result_code of
 * "200", and read the "detail" field into the static ObvoTor.UserInfo, ObvoTor.SystemConfigInfo or
 * SysInfoData.m_staticsysinfodata state. AsnyMethods chains the avatar, term and server-time
 * fetches on a worker thread, and SetLoginingState locks and unlocks the form through each
 * control's Dispatcher. Failures are logged through InfoLog and mostly replaced with defaults
 * instead of being rethrown.
 */
using ZalviRen;
using RalvaRia.ServerInterface;
using RalvaRia.Login.CustomUserControl;
using RalvaRia.ObteRix;
using RalvaRia.Properties;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using log4net.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml;

namespace RalvaRia.Login
{
    /// <summary>
    /// LoginWin.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWin : Window
    {
        /// <summary>
        /// One recent-login entry built by GetLocalConfig from a PersonInfo element; photo holds
        /// the full path made from the photo save path and photo_guid, while photo_guid keeps the
        /// bare file name.
        /// </summary>
        private struct LastPersonInfo
        {
            public String login_name, person_name, person_id, photo_guid, photo;
        }

        /// <summary>
        /// Takes an object so it can serve as a thread callback; obj must be a boxed bool, or the
        /// cast throws InvalidCastException before any fetch starts.
        /// </summary>
        private void AsnyMethods(object obj)
        {
            //成功后获取服务器时间、获取用户照片
            bool isQRlogin = (bool)obj;


            // Order matters: GetSeverTime goes last because its finally block resets m_countNum
            // and starts the ManageWindows timer whether or not the time request succeeded.
            UserImage(isQRlogin);
            GetCurrentTerm();
            GetSeverTime();
        }

        /// <summary>
        /// Callable from a worker thread because each control is updated through its own
        /// Dispatcher.Invoke, which is synchronous, so the form is already locked or unlocked when
        /// this returns.
        /// </summary>
        private void SetLoginingState(bool state)
        {
            if (state)
            {
                // true switches the button text to the logging-in caption and turns on the loading
                // indicator; false restores the plain login caption and hides the indicator.
                m_loginBtnContent.Dispatcher.Invoke(new System.Action(
                    delegate
                    {
                        m_loginBtnContent.Text = "正在登录...";
                        LoadingControl.IsLoading = true;
                    }));

            }
            else
            {
                m_loginBtnContent.Dispatcher.Invoke(new System.Action(
                    delegate
                    {
                        m_loginBtnContent.Text = "登录";
                        LoadingControl.IsLoading = false;
                    }));
            }
            // Every input below gets IsEnabled = !state, so the captcha, user, password, remember
            // box, history list and settings button are locked exactly while a login is in
            // progress.
            m_YzmLabel.Dispatcher.Invoke(new System.Action(
                delegate
                {
                    m_YzmLabel.IsEnabled = !state;
                }));
            m_UserLabel.Dispatcher.Invoke(new System.Action(
                delegate
                {
                    m_UserLabel.IsEnabled = !state;
                }));
            m_PwdLabel.Dispatcher.Invoke(new System.Action(
                delegate
                {
                    m_PwdLabel.IsEnabled = !state;
                }));
            m_rememberPwd.Dispatcher.Invoke(new System.Action(
                delegate
                {
                    m_rememberPwd.IsEnabled = !state;
                }));

            m_lastPersonList.Dispatcher.Invoke(new System.Action(
                delegate
                {
                    m_lastPersonList.IsEnabled = !state;
                }));
            m_setbtn.Dispatcher.Invoke(new System.Action(
                delegate
                {
                    m_setbtn.IsEnabled = !state;
                }));

        }

        /// <summary>
        /// Stops and disposes the current timer, interrupts the QR thread if one exists, and then
        /// calls CreateQR; any exception, such as a null timer, is logged and swallowed.
        /// </summary>
        public void UpdateQR()
        {
            try
            {
                m_icomnetTimer.Stop();
                m_icomnetTimer.Dispose();
                // Thread.Interrupt only takes effect when the target thread blocks in Sleep, Wait
                // or Join, where it raises ThreadInterruptedException.
                if (QRThread!=null)
                    QRThread.Interrupt();
                CreateQR();
            }
            catch (Exception error)
            {
                InfoLog.write("登录窗口Timer： " + error.Message + " " + error.StackTrace, true);
            }

        }
        private void CreateQR()
        {
        }
         //资源服务器地址
        private void GetResourceIP()
        {
            try
            {
                // The endpoint name is appended straight to s_server, so s_server has to end with
                // its own path separator.
                string url = ObvoTor.SystemConfigInfo.s_server + "getResourceServer";

                HttpParamsModel model = new HttpParamsModel();
                model.Url = url;
                string respon = WebUtil.HttpWebRequestAPI(model);
                // An Errormsg that is empty or only whitespace counts as a successful transport;
                // anything else is logged as a request error.
                if (model.Errormsg.Trim().Equals(""))
                {
                    JObject jb = (JObject)JsonConvert.DeserializeObject(respon);
                    if (jb["result_code"].ToString() == "200")
                    {
                        // UserImage uses this value as the prefix of the avatar URL, so the avatar
                        // download depends on this having been stored first.
                        ObvoTor.SystemConfigInfo.s_resource_server = jb["detail"].ToString();
                    }
                    else
                    {
                        InfoLog.write("获取资源服务器地址 失败： " + respon, true);
                    }
                }
                else
                {
                    InfoLog.write("获取资源服务器地址 请求异常： " + model.Errormsg, true);
                }
            }
            catch (Exception error)
            {
                InfoLog.write("获取资源服务器地址 失败： " + error.Message, true);
            }
        }


        /// <summary>
        /// 获用户头像方法（使用新接口） 
        /// </summary>
        /// <param name="isQRlogin"></param>
        public void UserImage(bool isQRlogin = false)
        {

            // Stays false unless a cached photo is found or the download succeeds; only then is
            // the per-user file recorded as the teacher photo.
            bool hasPhoto = false;
            try
            {
                // The directory has to exist before the File.Exists check and before DownloadPic
                // opens a FileStream inside it.
                if (!Directory.Exists(ObvoTor.SystemConfigInfo.s_PhotoSavePath))
                {
                    Directory.CreateDirectory(ObvoTor.SystemConfigInfo.s_PhotoSavePath);
                }

                string imgurl = "";
                // A user with no avatar file id skips the network entirely and gets the bundled
                // default photo.
                if (ObvoTor.UserInfo.s_avatar_fileid=="")
                {
                     
                    UseDefaultPhoto(isQRlogin);
                    return;
                }
                imgurl = ObvoTor.SystemConfigInfo.s_resource_server + ObvoTor.UserInfo.s_avatar_fileid;

                // The cache key is the person id, stored as "<person_id>.png"; an existing file is
                // reused as is and no download happens.
                if (File.Exists(ObvoTor.SystemConfigInfo.s_PhotoSavePath + "\\" + ObvoTor.UserInfo.s_person_id + ".png"))//照片存在
                {
                    hasPhoto = true;
                }

                else
                {
                    // DownloadPic returns 0 on success and -1 after any exception, so only 0
                    // counts as having a photo.
                    if (DownloadPic(ObvoTor.SystemConfigInfo.s_PhotoSavePath + "\\" + ObvoTor.UserInfo.s_person_id + ".png", imgurl) == 0)
                    {
                        hasPhoto = true;
                    }
                    else
                    {
                        hasPhoto = false;
                        UseDefaultPhoto();

                    }
                }

               
                if (hasPhoto)
                {
                    // s_teacher_photo receives the full path, while SaveConfig receives only the
                    // file name together with the person name.
                    ObvoTor.UserInfo.s_teacher_photo = ObvoTor.SystemConfigInfo.s_PhotoSavePath + "\\" + ObvoTor.UserInfo.s_person_id + ".png";
                    SaveConfig(ObvoTor.UserInfo.s_person_id + ".png", ObvoTor.UserInfo.s_person_name, isQRlogin);
                }

                InfoLog.write("登录窗体 获取当前用户照片完成", true);

            }
            catch (Exception err)
            {
                // Any failure, including the directory creation, falls back to the default photo
                // with the same isQRlogin flag.
                InfoLog.write("登录窗体 获取当前用户照片 出错: " + err.Message + " " + err.StackTrace, true);
                UseDefaultPhoto(isQRlogin);
            }
        }

        /// <summary>
        /// //照片没拿到使用默认照片
        /// </summary>
        /// <param name="isQRlogin"></param>
        private void UseDefaultPhoto(bool isQRlogin = false)
        {
            try
            {
                // The embedded default image is written to disk once; later calls reuse the
                // existing studentdefaultImg.png.
                if (!File.Exists(ObvoTor.SystemConfigInfo.s_PhotoSavePath + "\\studentdefaultImg.png"))
                {
                    Properties.Resources.defaultPhoto.Save(ObvoTor.SystemConfigInfo.s_PhotoSavePath + "\\studentdefaultImg.png");
                }
                ObvoTor.UserInfo.s_teacher_photo = ObvoTor.SystemConfigInfo.s_PhotoSavePath + "\\studentdefaultImg.png";

                // SaveConfig gets only the file name, in the same form as the "<person_id>.png"
                // name that UserImage passes.
                SaveConfig("studentdefaultImg.png", ObvoTor.UserInfo.s_person_name, isQRlogin);
            }
            catch (Exception err)
            {
                InfoLog.write("使用默认照片 失败: " + err.Message + " " + err.StackTrace, true);
            }
        }
        /// <summary>
        /// 获取照片二进制流
        /// </summary>
        /// <param name="localFile"></param>
        /// <param name="picurl"></param>
        /// <returns></returns>
        private int DownloadPic(string localFile, string picurl)
        {
            // Starts at 0 for success and switches to -1 only in the catch, so the caller never
            // sees an exception.
            int result = 0;

            try
            {
                // WebRequest.Create picks the handler from the URL scheme; a malformed URL throws
                // here and yields -1.
                WebRequest wreq = WebRequest.Create(picurl);
                Stream s = wreq.GetResponse().GetResponseStream();
                FileStream fs = new FileStream(localFile, FileMode.OpenOrCreate,
                 FileAccess.Write);
                // Copies the response in 512-byte chunks until Read returns 0, which marks the end
                // of the response stream.
                byte[] buffer = new byte[512];

                int size;
                while ((size = s.Read(buffer, 0, buffer.Length)) > 0)
                    fs.Write(buffer, 0, size);
                fs.Close();
            }
            catch (Exception e)
            {
                result = -1;
                // Both the request URL and the local path are logged so a failed download can be
                // matched to its file.
                InfoLog.write("获取教师照片出错: " + e.Message + " " + e.StackTrace + " 请求地址： " + picurl + " 本地地址：" + localFile, true);
            }
            return result;
        }

        /// <summary>
        /// 获取课程信息
        /// </summary>
        private void GetTeachProgress()
        {
            string url = "";
            // The endpoint name is appended directly to s_server, following the same convention as
            // the other requests.
            url = ObvoTor.SystemConfigInfo.s_server + "currentInfoUrl";

            try
            {
                HttpParamsModel model = new HttpParamsModel();
                model.Url = url;
                string respon = WebUtil.HttpWebRequestAPI(model);
                if (model.Errormsg.Trim().Equals(""))
                {
                    JObject jb = (JObject)JsonConvert.DeserializeObject(respon);
                    if (jb["result_code"].ToString() == "200")
                    {
                        // detail is turned back into text and parsed again; a detail value that is
                        // not a JSON object makes the cast throw, which lands in the outer catch.
                        JObject jbjj = (JObject)JsonConvert.DeserializeObject(jb["detail"].ToString());
                        // Each name and id pair is copied only when its name key is present;
                        // fields missing from detail keep whatever values they held before.
                        if (jbjj.Property("stage_name") != null)//学段
                        {
                            ObvoTor.UserInfo.s_stage_name = jbjj["stage_name"].ToString();
                            ObvoTor.UserInfo.s_stage_id = jbjj["stage_id"].ToString();
                        }
                        if (jbjj.Property("subject_name") != null)//学科
                        {
                            ObvoTor.UserInfo.s_subject_name = jbjj["subject_name"].ToString();
                            ObvoTor.UserInfo.s_subject_id = jbjj["subject_id"].ToString();
                        }
                        if (jbjj.Property("edition_name") != null)//版本
                        {
                            ObvoTor.UserInfo.s_editionName = jbjj["edition_name"].ToString();
                            ObvoTor.UserInfo.s_editionId = jbjj["edition_id"].ToString();
                        }
                        if (jbjj.Property("volume_name") != null)//册别
                        {
                            ObvoTor.UserInfo.s_volume_name = jbjj["volume_name"].ToString();
                            ObvoTor.UserInfo.s_volume_id = jbjj["volume_id"].ToString();
                        }
                        if (jbjj.Property("node_id") != null)//章
                        {
                            // The node id is copied without a name, unlike the pairs above.
                            ObvoTor.UserInfo.s_nodeId = jbjj["node_id"].ToString();
                        }

                    }
                    else
                    {

                        InfoLog.write("获取课程信息 请求失败： " + respon, true);
                    }

                }
                else
                {
                    InfoLog.write("获取课程信息 请求异常： " + model.Errormsg, true);

                }
            }
            catch (Exception error)
            {
                InfoLog.write("获取课程信息 请求异常1： " + error.Message, true);
            }
        }

        private void GetCurrentTerm()
        {
            // Requests the current school term; only its id is kept.
            string url = ObvoTor.SystemConfigInfo.s_server + "currentTermUrl";

            try
            {
                HttpParamsModel model = new HttpParamsModel();
                model.Url = url;
                string respon = WebUtil.HttpWebRequestAPI(model);
                if (model.Errormsg.Trim().Equals(""))
                {
                    JObject jb = (JObject)JsonConvert.DeserializeObject(respon);
                    if (jb["result_code"].ToString() == "200")
                    {
                        JObject jbjj = (JObject)JsonConvert.DeserializeObject(jb["detail"].ToString());
                        // Without an id property, m_xqID keeps its previous value and no error is
                        // logged.
                        if (jbjj.Property("id") != null)
                        {
                            SysInfoData.m_staticsysinfodata.m_xqID = jbjj["id"].ToString();
                        }


                    }
                    else
                    {
                        // A non-200 result_code logs the whole response body for diagnosis.
                        InfoLog.write("获取学年(学期)信息 请求失败： " + respon, true);
                    }

                }
                else
                {
                    InfoLog.write("获取学年(学期)信息 请求异常： " + model.Errormsg, true);
                }
            }
            catch (Exception error)
            {
                InfoLog.write("获取学年(学期)信息 请求异常1： " + error.Message, true);
            }
        }
        /// <summary>
        /// Tries the hosts in timeHosts in order on one TCP socket with a 10-second receive
        /// timeout, and stops at the first successful connection.
        /// </summary>
        private static bool TryConnectToTimeServer(out Socket socket, out DateTime startTime, out string errorMsg)
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.ReceiveTimeout = 10 * 1000;
            errorMsg = string.Empty;
            // startTime is reset before each attempt, so on success it marks when the connecting
            // attempt began.
            startTime = DateTime.Now;

            foreach (var host in timeHosts)
            {
                try
                {
                    startTime = DateTime.Now;

                    // Only the first DNS address is tried; if it is not IPv4, Connect on this
                    // InterNetwork socket fails and the loop moves to the next host.
                    IPAddress ip = Dns.GetHostEntry(host).AddressList[0];
                    int port = 13;

                    // 创建一个网络断点 
                    IPEndPoint host1 = new IPEndPoint(ip, port);

                    socket.Connect(host1);
                    if (socket.Connected) { break; }
                }

                catch (Exception ex)
                {
                    // errorMsg keeps only the latest failure and is not cleared when a later host
                    // connects, so it can be non-empty even when true is returned.
                    errorMsg = "连接网络时间服务器出错:  " + ex.Message + " ，将持续连接。。。";
                }


            }

            // The socket is returned open on success and unclosed on failure; closing it is left
            // to the caller.
            return socket.Connected;
        }
        /// <summary>
        /// Reads until Receive returns 0, meaning the peer has closed the connection; a server that
        /// stays open makes Receive throw SocketException after the 10-second receive timeout.
        /// </summary>
        private static StringBuilder ReceiveMessageFromServer(Socket socket)
        {
            //接收返回数据
            byte[] infoBuffer = new byte[1024];
            int count;
            int length = 0;

            StringBuilder sb = new StringBuilder();
            Encoding encoding = Encoding.UTF8;

            while ((count = socket.Receive(infoBuffer, 0, 1024, SocketFlags.None)) > 0)
            {
                length += count;
                // Each received chunk is decoded as UTF-8 and appended in arrival order.
                sb.Append(encoding.GetString(infoBuffer, 0, count));
            }
            return sb;
        }
        private void GetSeverTime()
        {
            string url = ObvoTor.SystemConfigInfo.s_server + "currentDateTimeUrl";

            try
            {
                HttpParamsModel model = new HttpParamsModel();
                model.Url = url;
                // Allows 15 seconds here, which is longer than the request default.
                model.Outtimer = 15000;
                string respon = WebUtil.HttpWebRequestAPI(model);
                if (model.Errormsg.Trim().Equals(""))
                {
                    JObject jb = (JObject)JsonConvert.DeserializeObject(respon);
                    if (jb["result_code"].ToString() == "200")
                    {
                        // detail is parsed with DateTime.Parse under the current culture; a string
                        // it cannot read throws and falls through to the catch, which uses local
                        // time.
                        string dtstr = jb["detail"].ToString();

                        //服务器时间
                        SysInfoData.m_staticsysinfodata.m_ServerTime = DateTime.Parse(dtstr);

                    }
                    else
                    {
                        InfoLog.write("获取服务器当前时间 请求失败： " + respon, true);
                        // Falling back to local time makes the skew check in finally see almost no
                        // difference, so no warning is shown.
                        SysInfoData.m_staticsysinfodata.m_ServerTime = System.DateTime.Now;
                    }

                }
                else
                {
                    InfoLog.write("获取服务器当前时间 请求异常： " + model.Errormsg, true);

                    SysInfoData.m_staticsysinfodata.m_ServerTime = System.DateTime.Now;
                }
                // These returns still run the finally block, so the skew check and the timer start
                // happen on every path.
                return;
            }
            catch (Exception error)
            {
                InfoLog.write("获取服务器当前时间 请求异常1： " + error.Message, true);

                SysInfoData.m_staticsysinfodata.m_ServerTime = System.DateTime.Now;
                return;
            }
            finally
            {



                try
                {
                    // Compares the stored server time with local time; for example, a server time
                    // of 10:00:00 and a local time of 10:02:30 give v = 150 seconds, and 150 / 60
                    // = 2.5 ≥ 2, so the warning appears.
                    DateTime dt1 = SysInfoData.m_staticsysinfodata.m_ServerTime;
                    DateTime dt2 = DateTime.Now;
                    TimeSpan ts = dt1.Subtract(dt2);
                    double v = Math.Abs(ts.TotalSeconds);
                    if (v != 0 && (v / 60) >= 2)
                    {
                        // The dialog is raised on the window's UI thread; Invoke blocks this
                        // worker until that delegate finishes.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ModernDialog.ShowMessage("系统时间与服务器时间相差2分钟及以上，请检查系统时间设置是否正确", "提示信息", MessageBoxButton.OK);
                        }));
                    }

                }
                catch (Exception err)
                {

                }



                // The countdown counter is reset before the ManageWindows timer starts, on success
                // and failure alike.
                SysInfoData.m_staticsysinfodata.m_countNum = 0;
                ManageWindows.m_staticmanagewindows.StartTimer();//服务器登录倒计时
            }

        }



        //获取本地登录信息
        private void GetLocalConfig()
        {
            string path = m_appdata_path;
            try
            {
                // If no config file exists, nothing is prefilled and only a log entry is written.
                if (File.Exists(ObvoTor.SystemConfigInfo.s_ConfigXmlPath))
                {
                    // Sets WPF controls directly, without a Dispatcher, so this has to run on the
                    // window's UI thread.
                    XmlDocument document = new XmlDocument();
                    document.Load(ObvoTor.SystemConfigInfo.s_ConfigXmlPath);
                    XmlElement rootNode = document.DocumentElement;
                    try
                    {
                        // Empties the history first so that repeated calls do not duplicate
                        // entries.
                        while (m_LastPersons.Count > 0)
                        {
                            m_LastPersons.RemoveAt(0);
                        }
                        // The root element's id names the person whose login type, class, pen flag
                        // and credentials are restored.
                        String keepPerson = rootNode.GetAttribute("id");
                        XmlNodeList PersonNodeList = rootNode.GetElementsByTagName("PersonInfo");
                        // Walks the elements backwards, so the last PersonInfo in the file becomes
                        // the first entry; for example, A, B, C in the file produce C, B, A in
                        // m_LastPersons.
                        for (int i = PersonNodeList.Count - 1; i > -1; i--)
                        {
                            XmlElement personTestNode = (XmlElement)PersonNodeList[i];
                            {
                                if (personTestNode.GetAttribute("id") == keepPerson)
                                {
                                    // GetAttribute returns an empty string for a missing
                                    // attribute, so any value other than "0", including no
                                    // attribute at all, counts as remembered.
                                    bool bremember = personTestNode.GetAttribute("rememberPwd") == "0" ? false : true;
                                    if (personTestNode.HasAttribute("login_type"))
                                    {
                                        // A missing login_type falls back to "0".
                                        SetLoginType(personTestNode.GetAttribute("login_type"));
                                    }
                                    else
                                    {
                                        SetLoginType("0");
                                    }
                                    if (personTestNode.HasAttribute("lastclassid"))
                                    {
                                        // A missing lastclassid or robot attribute resets the
                                        // stored value to an empty string or false, so no value
                                        // lingers from an earlier user.
                                        SysInfoData.m_staticsysinfodata.m_lastclassid = personTestNode.GetAttribute("lastclassid");
                                    }
                                    else
                                    {
                                        SysInfoData.m_staticsysinfodata.m_lastclassid = "";
                                    }

                                    if (personTestNode.HasAttribute("robot"))
                                    {
                                        SysInfoData.m_staticsysinfodata.m_LastRobotPen = personTestNode.GetAttribute("robot") == "1" ? true : false;
                                    }
                                    else
                                    {
                                        SysInfoData.m_staticsysinfodata.m_LastRobotPen = false;
                                    }

                                    int nremember = (personTestNode.GetAttribute("rememberPwd") == "0") ? 0 : 1;
                                    // The chained assignment fills both the user name box and the
                                    // static login name.
                                    m_UserLabel.Text = ObvoTor.UserInfo.s_login_name = personTestNode.GetAttribute("login_name");
                                    if (nremember != 0)
                                    {
                                        m_rememberPwd.IsChecked = ObvoTor.SystemConfigInfo.s_rememberpassword = (personTestNode.GetAttribute("rememberPwd") == "0") ? false : true;
                                        // The stored pwd attribute is decrypted with DesCodec and
                                        // written to both the password box and s_login_pwd.
                                        m_PwdLabel.Password = ObvoTor.UserInfo.s_login_pwd = DesCodec.m_desCodec.DESDeCode(personTestNode.GetAttribute("pwd"), DesCodec.m_desCodec.DES_Key);
                                    }
                                }
                            }
                            // Every PersonInfo element, matching or not, is added to the
                            // recent-person list.
                            LastPersonInfo lastperson;
                            lastperson.person_name = personTestNode.GetAttribute("person_name");
                            lastperson.login_name = personTestNode.GetAttribute("login_name");
                            lastperson.person_id = personTestNode.GetAttribute("id");
                            lastperson.photo_guid = personTestNode.GetAttribute("photo_guid");
                            // A missing photo_guid leaves this as the photo directory followed by
                            // a trailing backslash.
                            lastperson.photo = ObvoTor.SystemConfigInfo.s_PhotoSavePath + "\\" + personTestNode.GetAttribute("photo_guid");
                            m_LastPersons.Add(lastperson);
                        }
                        // Index is reset to 0 before AddLastPersonList(0) is called with the
                        // rebuilt list.
                        Index = 0;
                        AddLastPersonList(0);
                    }
                    catch (Exception error)
                    {
                        // An error here leaves any entries already added in m_LastPersons.
                        InfoLog.write("读取登录历史记录错误： " + error.Message + " " + error.StackTrace, true);
                    }

                }
                else
                {
                    InfoLog.write("登录配置文件不存在,请手动创建 " + ObvoTor.SystemConfigInfo.s_ConfigXmlPath + "文件", true);
                }
            }
            catch (Exception error)
            {
                InfoLog.write("读取登录配置文件错误： " + error.Message + " " + error.StackTrace, true);
            }

        }

    }
}
