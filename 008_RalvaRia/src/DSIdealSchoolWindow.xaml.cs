/*
 * Handles the actions raised by the page in the window's embedded browser and by the window's
 * help, minimize and account controls. Broswer_EndLoad registers a script object whose callbacks
 * feed this class. Preparing a lesson copies the chosen file into a new GUID folder under the
 * material cache, runs an external form-control process and then sends it a login message.
 * Starting a class copies the file and passes a base64 JSON upload model to BeginSchoolAPI, and
 * viewing a file copies it and records its path. Every copy target is checked with IsPathInside
 * before its folder is created, and StaticVariableEnum.jsUploadModel and ctClassType are state
 * shared across these handlers.
 */
#pragma warning disable 1591

namespace RalvaRia
{
    using System;
    using System.Diagnostics;
    using System.Text;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.IO;
    using System.Linq;
    using log4net;
    using System.Threading;
    using System.IO.Compression;
    using RalvaRia.CalteLor;
    using System.Threading.Tasks;
    using RalvaRia.CalteLor.DsCommModel;
    using RalvaRia.ServerInterface;
    using RalvaRia.CalteLor.Hander;
    using System.Windows.Threading;
    using RalvaRia.ObteRix;
    using RalvaRia.ObvoTor;
    using RalvaRia.Enumeration;

    using RalvaRia.SyreMex.Tool.NetTools;

    public partial class EvreDorSchoolWindow : RalvaRia.CalteLor.IUdpParamAnalysis
    {
        /// <summary>
        /// 让外边窗体切换账户
        /// </summary>
        /// <param name="bmuli">是否运用多重账户</param>
        public void ChangeUserFromOutSide(bool bmuli, bool needshowloginwin)
        {
            // The heartbeat stops first so no tick fires while the login state is reset; the
            // null-conditional call covers the case where SinglePolling never created the timer.
            m_pollingTimer?.Stop();

            bMuliLogin = bmuli;
            SystemConfigInfo.m_bLoginSuccess = false;
            // Both topics receive the same class-over payload, followed by the tool's own
            // class-over message.
            MQTTTool.m_staticmqtttool.SendMsgToTopic(JiaoYan.MQTT_User_ClassOver_API, JsonTool.m_staticjsontool.SendClassOverMessage());
            MQTTTool.m_staticmqtttool.SendMsgToTopic(JiaoYan.X08_MQTT_LOGOUT, JsonTool.m_staticjsontool.SendClassOverMessage());
            CalteLio.Tools.NetTools.MQTTTool.m_staticmqtttool.SendClassOver();
            // ChangeUser uses Dispatcher.Invoke, so this call does not return until the
            // switch-login work has run on the UI thread.
            this.ChangeUser(needshowloginwin);
        }
        /// <summary>
        /// 心跳打卡
        /// </summary>
        private void SinglePolling()
        {
            try
            {
                // The timer is created once and then reused, so the Elapsed handler is attached
                // only once however often this method runs.
                if (m_pollingTimer == null)
                {
                    m_pollingTimer = new System.Timers.Timer();
                    // 30000 ms means one heartbeat every 30 seconds; AutoReset keeps it firing
                    // until Stop is called, and Elapsed runs on a thread-pool thread, not the UI
                    // thread.
                    m_pollingTimer.Interval = 30000d;
                    m_pollingTimer.AutoReset = true;
                    m_pollingTimer.Elapsed += M_pollingTimer_Elapsed;
                }
                // In offline mode the timer is created but never started.
                if (!SystemConfigInfo.s_IsOffline)
                {
                    m_pollingTimer.Start();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SinglePolling出错信息" + ex.Message, true);
            }
        }

        private void Broswer_EndLoad()
        {
            try
            {

                // The page script reaches this object under the name "jseventcompont", and plw
                // gives it a reference back to this window.
                DSWJsEvent jsevent = new DSWJsEvent();
                jsevent.plw = this;
                broswer.RegJavascript("jseventcompont", jsevent);
                // DownFinsh leads to lesson preparation, BeginClassEvent starts a class and
                // ViewEvent opens a file for viewing.
                jsevent.DownFinsh = FileDownFinsh;
                jsevent.SetButton = VisibleSetButton;
                jsevent.BeginClassEvent += Jsevent_BeginClassEvent;
                jsevent.ExitLoginEvent += Jsevent_ExitLoginEvent;


                //浏览文档、图片、ppt等各类主要格式文件
                jsevent.ViewEvent += Jsevent_ViewEvent;
                jsevent.View3DEvent += Jsevent_View3DEvent;

            }
            catch (Exception ex)
            {
                InfoLog.write("ESVIDEOPLAY注册事件失败原因" + ex.Message, true);
            }
        }

        private void Jsevent_View3DEvent(string type, string titleEncode, string linkUrlEncode, string fileID)
        {
            // Only the PK3D type is handled; fileID must be at least two characters long, because
            // its first two characters form a subfolder, so "ab123" gives s_CachePath +
            // "ab\ab123".
            if (type.Equals("PK3D"))
            {
                //消息处理
                string localFileDir = SystemConfigInfo.s_CachePath + fileID.Substring(0, 2) + @"\"
                                    + fileID;
                string localFilePath = localFileDir + "/图片浏览.html";
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                }));
            }
        }

        private void Jsevent_ViewEvent(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                broswer.NotiyMoveOrResizeStarted();//正常浏览文档不可以缩放全屏

                InfoLog.write("点击浏览", true);
                string gu = System.Guid.NewGuid().ToString();
                // Example: tag "D:\res\abc.pptx" gives houzhui ".pptx" and id2 "abc"; the
                // backslash index is taken on the full tag, which matches the trimmed string
                // because the last backslash comes before the last dot, and a tag with no dot
                // makes Substring throw into the outer catch.
                string houzhui = msg.tag.Substring(msg.tag.LastIndexOf("."));
                string id2 = msg.tag.Remove(msg.tag.LastIndexOf(".")).Substring(msg.tag.LastIndexOf(@"\") + 1);
                // The layout is cache\<id2>\<new GUID>, so each view gets its own folder and
                // repeated views of one file never share a target.
                string guFile = SystemConfigInfo.s_MaterialPath + "/cache/" + id2 + @"\" + gu;
                string savefile = guFile + @"\" + msg.strfilename + houzhui;
                // The GUID folder must resolve under the cache root and the target file under the
                // GUID folder; a name with ".." segments that resolves elsewhere returns before
                // any folder is created.
                if (!IsPathInside(guFile, SystemConfigInfo.s_MaterialPath + "/cache/") || !IsPathInside(savefile, guFile))
                {
                    InfoLog.write("文件路径不在缓存目录内:" + savefile, true);
                    return;
                }
                if (!Directory.Exists(guFile))
                {
                    Directory.CreateDirectory(guFile);
                }

                try
                {
                    // For sources whose path contains ":\Program", the copy keeps the source's own
                    // file name instead of strfilename plus extension, so the check is made again.
                    if (msg.tag.Contains(@":\Program"))
                    {
                        savefile = guFile + @"\" + msg.tag.Substring((msg.tag.LastIndexOf(@"\") + 1));
                        if (!IsPathInside(savefile, guFile))
                        {
                            InfoLog.write("文件路径不在缓存目录内:" + savefile, true);
                            return;
                        }

                        // File.Copy does not overwrite; any copy failure is only logged and the
                        // flow goes on with savefile as if the copy had worked.
                        File.Copy(msg.tag, savefile);
                    }
                    else
                    {
                        File.Copy(msg.tag, savefile);
                    }
                }
                catch (Exception he)
                {
                    InfoLog.write("拷贝文件失败原因:" + he.Message, true);
                    //略过拷贝步骤
                }

                // The shared upload model takes the new path even when the copy failed.
                StaticVariableEnum.jsUploadModel.Localfilepath = savefile;
                // strResType is compared as a string, and a null value throws into the outer
                // catch.
                if (msg.strResType.Equals("1") || msg.strResType.Equals("2"))
                {
                    InfoLog.write("点击问答浏览", true);
                    Task.Factory.StartNew(() =>
                    {
                    });
                }
            }
            catch (Exception hee)
            {

            };
        }

        /// <summary>
        /// 显示隐藏设置按钮
        /// </summary>
        public void VisibleSetButton(bool flag)
        {
            // BeginInvoke queues the work on the UI thread and returns at once, so a caller on the
            // browser's thread is not held up.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
            {

            });
        }
        /// <summary>
        /// 退出登录回调
        /// </summary>
        private void Jsevent_ExitLoginEvent(string type)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
                // The static instance is cleared before HandleLoginTypeCommand runs, so any code
                // that reads DSIdealSchoolWindow.s_Instance during the exit or switch sees null.
                DSIdealSchoolWindow.s_Instance = null;
                // The page's exit or switch-user request.
                HandleLoginTypeCommand(type);
            });
        }
        //此方法目前应该只用于账号在其他组件登录时回到登录窗体使用，理论上打开各种教学窗体时也应传false
        /// <summary>
        /// 强制换账户，替换登录账户 
        /// </summary>
        public void ChangeUser(bool needshowloginwin)
        {
            // The closure holds the owner and the flag so that SwitchLogin can run as a
            // parameterless ThreadStart.
            SwitchLoginClosure switchLogin = new SwitchLoginClosure { owner = this, needshowloginwin = needshowloginwin };
            // Invoke is synchronous: from a worker thread it blocks until the switch finishes, and
            // on the UI thread it runs inline.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(switchLogin.SwitchLogin));
        }

        /// <summary>
        /// 心跳事件
        /// </summary>
        private void DispatcherTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

            // Elapsed arrives on a thread-pool thread, so any work that touches the window goes
            // through the Dispatcher.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
            {
            });
        }
        /// <summary>
        /// 备课开课
        /// </summary>
        private void Jsevent_BeginClassEvent(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {

            try
            {
                broswer.NotiyMoveOrResizeStarted();//正常开课不可以缩放全屏


                // r_flag is the early-exit signal; because Invoke is synchronous, any change made
                // inside the delegate is seen by the check below.
                bool r_flag = false;
                if (StaticVariableEnum.ctClassType != ClassType.ClassEND)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                    {
                    });
                }
                if (r_flag)
                {
                    return;
                }
                // A click with no file starts the class with an empty path and empty model data.
                if (string.IsNullOrEmpty(msg.tag))
                {
                    BeginSchoolAPI("", "");
                    return;
                }

                string gu = System.Guid.NewGuid().ToString();
                string houzhui = msg.tag.Substring(msg.tag.LastIndexOf("."));
                // Unlike the view and preparation paths there is no id2 level, giving
                // cache\<GUID>, so only the file-in-folder check is needed; a strfilename such as
                // "..\..\x" resolves outside and returns.
                string guFile = SystemConfigInfo.s_MaterialPath + "/cache/" + gu;
                string savefile = guFile + @"\" + msg.strfilename + houzhui;
                if (!IsPathInside(savefile, guFile))
                {
                    InfoLog.write("文件路径不在缓存目录内:" + savefile, true);
                    return;
                }
                if (!Directory.Exists(guFile))
                {
                    Directory.CreateDirectory(guFile);
                }
                try
                {
                    // A failed copy is logged and the class still starts with this path.
                    File.Copy(msg.tag, savefile);
                }
                catch (Exception he)
                {
                    InfoLog.write("拷贝文件失败原因:" + he.Message, true);
                    //略过拷贝步骤
                }


                // AppendParam is the page's JSON model; when it deserializes to null a fresh model
                // is used, so the assignments below always have a target.
                JsUploadModel jm = (JsUploadModel)StaticFunctionHelper.Serializerjson(msg.AppendParam, typeof
                   (JsUploadModel));
                if (jm == null)
                {
                    jm = new JsUploadModel();

                }


                // Resourceid joins the GUID and the source extension, for example "<guid>.pptx".
                jm.Resourceid = gu + houzhui;
                jm.Resourcename = msg.strfilename;
                jm.Localfilepath = savefile;
                // The model is turned into JSON, then base64, and handed to BeginSchoolAPI
                // together with the copied path.
                string jsonStr = StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(jm));

                BeginSchoolAPI(savefile, jsonStr);
            }
            catch (Exception he)
            {
                InfoLog.write("开课失败原因:" + he.Message, true);
            }
        }
        /// <summary>
        /// 转化json 并开启exe
        /// </summary>
        /// <param name="filePath">文件路径</param>
        private bool StartExeToPPT(string filePath, string guid)
        {
            try
            {
                // With no shared upload model, xmlstr stays empty and xml_data encodes the empty
                // string.
                string xmlstr = "";
                if (StaticVariableEnum.jsUploadModel != null)
                {
                    // This writes the path into the shared model that FileDownFinsh clears
                    // afterwards.
                    StaticVariableEnum.jsUploadModel.Localfilepath = filePath;
                    xmlstr = StaticFunctionHelper.ObjectToJson(StaticVariableEnum.jsUploadModel);
                }
                JszsModel js = new JszsModel();
                js.guid = guid;
                js.file_path = filePath;
                js.xml_data = StaticFunctionHelper.strTobase64(xmlstr);

                Process p = new Process();
                p.StartInfo.FileName = SystemConfigInfo.s_Path + @"\DSFormControl.exe";
                // The Office type passes "<guid>-<base64 JSON>", and the other listed type adds
                // its own prefix in front; any other type leaves Arguments unset, and the process
                // still starts.
                if (SystemConfigInfo.m_courseware_type == CoursewareType.OFFice)
                {
                    p.StartInfo.Arguments = guid + "-" + StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(js));
                }
                else if (SystemConfigInfo.m_courseware_type == CoursewareType.WPS)
                {
                    p.StartInfo.Arguments = "WPS-" + guid + "-" + StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(js));
                }

                p.Start();
                // WaitForExit blocks the calling thread until the process ends; the method returns
                // true whatever the exit code, and false only when an exception is raised, such as
                // a missing executable.
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                InfoLog.write("启动exe失败原因" + ex.Message + ex.StackTrace, true);
                return false;
            }
            return true;
        }

        public void FileDownFinsh(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                broswer.NotiyMoveOrResizeStarted();//备课备课不可以缩放全屏


                // Preparation is refused while a class is still running, before any file work is
                // done.
                if (StaticVariableEnum.ctClassType != ClassType.ClassEND)
                {
                    StaticFunctionHelper.MyMessageBox("上一节课程未结束，请结束后再试", this);
                    return;
                }
                // The tag is parsed the same way as in Jsevent_ViewEvent, with the same
                // cache\<id2>\<GUID> layout and the same path checks.
                string houzhui = msg.tag.Substring(msg.tag.LastIndexOf("."));
                string id2 = msg.tag.Remove(msg.tag.LastIndexOf(".")).Substring(msg.tag.LastIndexOf(@"\") + 1);

                string gu = System.Guid.NewGuid().ToString();
                string guFile = SystemConfigInfo.s_MaterialPath + "/cache/" + id2 + @"\" + gu;
                string savefile = guFile + @"\" + msg.strfilename + houzhui;
                if (!IsPathInside(guFile, SystemConfigInfo.s_MaterialPath + "/cache/") || !IsPathInside(savefile, guFile))
                {
                    InfoLog.write("文件路径不在缓存目录内:" + savefile, true);
                    return;
                }
                if (!Directory.Exists(guFile))
                {
                    Directory.CreateDirectory(guFile);
                }

                try
                {
                    File.Copy(msg.tag, savefile);
                }
                catch (Exception he)
                {
                    InfoLog.write("拷贝文件失败原因:" + he.Message, true);
                    //略过拷贝步骤
                }
                // This second GUID is separate from the folder GUID; the same value goes into the
                // process arguments and the login message so the two can be matched.
                string guid = Guid.NewGuid().ToString();
                if (StartExeToPPT(savefile, guid))//转成json，打开ppt
                {
                    LoginModel lm = new LoginModel();
                    lm.guid = guid;
                    lm.login_data = UserInfo.s_login_json;
                    lm.msg_type = "login";
                    lm.isShowSwf = SystemConfigInfo.s_bCanUseGongJuDongHua;
                    // The login message is sent only after StartExeToPPT returns true, which means
                    // the external process has already exited.
                    PelleMex.DSPreLessonAssistant.PreLessonAssistantHandler.SendMessageToOffice("sendToOffice", StaticFunctionHelper.ObjectToJson(lm));
                }
                else
                {
                    InfoLog.write("启动exe失败", true);
                }
                // The shared upload model is reset after each attempt that gets this far, whether
                // or not the process started.
                StaticVariableEnum.jsUploadModel.ClearALL();


            }
            catch (Exception he)
            {
                InfoLog.write("拷贝文件失败原因:" + he.Message, true);

            }


        }
        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool IsPathInside(string path, string folder)
        {
            // GetFullPath resolves ".." segments and mixed separators before the comparison.
            string fullPath = Path.GetFullPath(path);
            // A trailing separator is added so a sibling folder does not match by prefix: with
            // folder "C:\m\cache", "C:\m\cache2\a" fails and "C:\m\cache\a" passes; the folder
            // path itself also fails, because it lacks the separator.
            string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The comparison ignores case, which fits Windows paths.
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 对gzip压缩的字符串进行解压
        /// </summary>
        public static string GZipDecompress(string sourceStr)
        {
            // The input must be base64 of gzip bytes; invalid base64 or bad gzip data throws to
            // the caller, because this method has no catch.
            byte[] dge = Convert.FromBase64String(sourceStr);
            // msOut holds the compressed input and msIn collects the output, read 2048 bytes at a
            // time until Read returns 0.
            byte[] writeData = new byte[2048];
            StringBuilder demo = new StringBuilder();
            using (MemoryStream msIn = new MemoryStream())
            {
                using (MemoryStream msOut = new MemoryStream(dge))
                {
                    using (GZipStream Decompress = new GZipStream(msOut, CompressionMode.Decompress))
                    {
                        int n;
                        while ((n = Decompress.Read(writeData, 0, writeData.Length)) > 0)
                        {
                            msIn.Write(writeData, 0, n);
                        }
                        // The whole output is decoded once as UTF-8 after the loop, so a
                        // multi-byte character split across two reads still decodes correctly.
                        demo.Append(System.Text.Encoding.UTF8.GetString(msIn.ToArray()));
                        return demo.ToString();
                    }
                }
            }
        }

        #region 点击帮助按钮
        /// <summary>
        /// 显示子项菜单
        /// </summary>
        private void Help_Btn_Click(object sender, RoutedEventArgs e)
        {
            popup_help.IsOpen = true;
        }
        /// <summary>
        /// 帮助子项菜单按钮事件
        /// </summary>
        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            // The popup closes before the choice is handled; a button whose Tag is null throws
            // into the catch below.
            popup_help.IsOpen = false;
            Button button = sender as Button;
            try
            {
                string url = "";
                if (button.Tag.Equals("Video"))
                {
                    url = StaticURL.strVideoURL;
                    // helpWindow is shared by Video and Advice: the first click creates it with
                    // strURL, and later clicks make it visible again and load the new URL.
                    if (helpWindow == null)
                    {
                        helpWindow = new HelpWindow();
                        helpWindow.strURL = url;
                    }
                    else
                    {
                        helpWindow.Visibility = Visibility.Visible;
                        helpWindow.LoadUrl(url);
                    }
                    helpWindow.Show();
                }
                else if (button.Tag.Equals("Tip"))
                {
                    url = StaticURL.strUseBookURL;
                    // The handbook uses its own window, created once and reused the same way.
                    if (handbookWin == null)
                    {
                        handbookWin = new PelleMex.DSPLWindow.HandBookWindow();
                        handbookWin.strURL = url;
                    }
                    else
                    {
                        handbookWin.Visibility = Visibility.Visible;
                        handbookWin.LoadUrl(url);
                    }
                    handbookWin.Show();
                }
                else if (button.Tag.Equals("Advice"))
                {
                    url = StaticURL.strAdviceURL;
                    if (helpWindow == null)
                    {
                        helpWindow = new HelpWindow();
                        helpWindow.strURL = url;
                    }
                    else
                    {
                        helpWindow.Visibility = Visibility.Visible;
                        helpWindow.LoadUrl(url);
                    }
                    helpWindow.Show();
                }
                else if (button.Tag.Equals("CallUs"))
                {
                    // ShowDialog is modal, so the handler waits here until the dialog closes.
                    Login.ContactUs cu = new Login.ContactUs();
                    cu.ShowInTaskbar = false;
                    cu.ShowDialog();
                    url = StaticURL.strCallURL;
                }
                else if (button.Tag.Equals("AboutUs"))
                {
                    Login.AboutUs au = new Login.AboutUs();
                    au.ShowInTaskbar = false;
                    au.ShowDialog();
                    url = StaticURL.strAboutURL;
                }
                //检查资源更新
                else if (button.Tag.Equals("Update"))
                {

                }
                //新增本地资源审核
                else if (button.Tag.Equals("LocalUpdate"))
                {
                    // CheckLocalResourceUpdate sets this flag itself when it starts and clears it
                    // when it ends.
                    if (!m_bIsCheckingLocalResouceUpdate)
                    {
                        // The HTTP check runs on its own thread so the UI thread is not blocked
                        // during the request.
                        Thread thrd_Check_LocalUpdate = new Thread(CheckLocalResourceUpdate);
                        thrd_Check_LocalUpdate.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("点击帮助按钮出错" + ex.Message, true);
            }
        }
        private void CheckLocalResourceUpdate()
        {
            m_bIsCheckingLocalResouceUpdate = true;
            // The request sends the area id and the local resource version and asks for page 1
            // with 10 items.
            string url = SystemConfigInfo.s_server + "/lookup/user/getJsMaterialChanged?area_id=" + SystemConfigInfo.m_areaId + "&version=" + SystemConfigInfo.m_localResourceVersion + "&num=10&page=1";
            try
            {

                HttpParamsModel hm = new HttpParamsModel();
                // The timeout is 5000 ms; an empty Errormsg after the call is taken as network
                // success.
                hm.Outtimer = 5000;
                hm.Url = url;
                string str = WebUtil.HttpWebRequestAPI(hm);
                if (string.IsNullOrEmpty(hm.Errormsg.Trim()))
                {
                    Newtonsoft.Json.Linq.JObject o = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str);
                    // The code field is compared to "success" without regard to case.
                    if (o["code"].ToString().ToLower() == "success")
                    {
                        // data is parsed again from its string form, and its version is stored
                        // before the list is checked.
                        Newtonsoft.Json.Linq.JObject o2 = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(o["data"].ToString());
                        m_MaxResourceVersion = o2["version"].ToString();
                        Array o3 = o2["list"].ToArray();
                        // Only a non-empty change list opens the update panel, which returns to
                        // the UI thread itself.
                        if (o3.Length > 0)
                        {
                            ShowResourceUpdatePanel(o3, m_MaxResourceVersion);
                        }
                        else
                        {
                            //提示已无资源待审核
                            this.Dispatcher.Invoke(() =>
                            {
                            });

                        }
                    }
                    else
                    {
                        InfoLog.write("请求教师资源更新返回结果失败:" + str, true);
                    }
                }
                else
                {
                    InfoLog.write("请求教师资源更新发生网络错误:" + hm.Errormsg, true);
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("请求教师资源更新发生异常:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            // The flag is cleared after the try/catch, so it resets even when the request throws.
            m_bIsCheckingLocalResouceUpdate = false;
        }
        private void ShowResourceUpdatePanel(Array filelist, string maxversion)
        {
            try
            {
                // This method is called from the worker thread, so the panel work goes through the
                // Dispatcher synchronously.
                this.Dispatcher.Invoke(() =>
                {
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("展示本地资源更新面板发生异常:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion
        #region 点击设置按钮
        private void Set_Btn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Lc_PreClickEvent(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        private void Min_Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                tb_test.Focus();
                this.WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception ex)
            {
                InfoLog.write("最小化窗体发生异常:" + ex.Message, true);
            }
        }
    }
}
