/*
 * Handles requests that arrive as Base64-encoded strings and turns them into checks against class
 * state and busy flags, file downloads, event raises, or launches of the pre-lesson assistant.
 * FunOpenPPt, FunOpenDSEK, BeginClass, DeskBeginClass and ViewSwfAndDws each pass into one of the
 * two DownFile overloads. Those overloads resolve a local path under the material folder, reuse or
 * delete an existing copy, and otherwise start a download on a new thread. Progress comes back
 * through NotifyProce, which stores the percent in strdownProce for GetDownProce. At 100 it routes
 * the finished file by its extension and by whichever marker, strEditPPT or strBeginClass, was set
 * before the download. Shared state is guarded by the obj lock and by the bPPTOpen and static
 * bToolOpen flags, which the entry methods set before starting and which have to be cleared on
 * each path that ends a request so the next one is accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaRia.CalteLor.Hander

{
    /// <summary>
    /// Each instance holds its own busy flag, markers and progress text, but bToolOpen is static
    /// and so is shared by every instance.
    /// </summary>
    public class DSWJsEvent
    {
        public delegate void DeleSetBttion(bool flag);
        /// <summary>
        /// Callback assigned by the owner; SetButtonVisible invokes it directly, so it has to be
        /// assigned before that method is called.
        /// </summary>
        public DSWJsEvent.DeleSetBttion SetButton;
        /// <summary>
        /// Window whose Dispatcher is used to show message boxes on its UI thread, both from the
        /// calling thread and from the download threads.
        /// </summary>
        public EvreDorSchoolWindow plw;

        /// <summary>
        /// Non-empty, either edit_ppt or edit_ebk, while an edit-mode open is pending; when a
        /// download finishes, NotifyProce checks it before strBeginClass to decide whether the file
        /// goes to DownFinsh or to the pre-lesson assistant, and clears it.
        /// </summary>
        private string strEditPPT = "";
        private string strFileType = "";

        
        /// <summary>
        /// 控制按钮显示隐藏
        /// </summary>
        /// <param name="str"></param>
        public void SetButtonVisible(string str)
        {
            // The comparison is exact and case-sensitive, so any other text, including an empty
            // one, passes false.
            bool flag = str.Equals("showFullScreenBtn");
            SetButton(flag);
        }


     
        /// <summary>
        /// 备课打开文件
        /// </summary>
        /// <param name="Base64Info"></param>
        /// <param name="Base64ResTitel"></param>
        public void FunOpenPPt(string Base64Info, string Base64ResTitel, string Base64SectionInfo) 
        {
            try
            {
                // Only one open may be in progress at a time: bPPTOpen is tested and set under
                // obj, so a call that arrives while another open is pending is dropped silently.
                // The flag stays set after DownFile returns, because the download thread or
                // NotifyProce clears it later.
                lock (obj)
                {
                    if (!bPPTOpen)
                    {
                        bPPTOpen = true;
                        // The title may be empty and is then left empty, while the file name and
                        // section info are always decoded.
                        string strfilename = DSUtil.StaticFunctionHelper.Base64ToStr(Base64Info);

                        string temptitel = Base64ResTitel;
                        string strResTitel = "";
                        if (!String.IsNullOrEmpty(temptitel))
                        {
                            strResTitel = DSUtil.StaticFunctionHelper.Base64ToStr(temptitel);
                        }
                        string SectionInfo = DSUtil.StaticFunctionHelper.Base64ToStr(Base64SectionInfo);
                        // Created on demand because BOpen is read just below and the download
                        // thread later updates this shared model.
                        if (ObvoTor.StaticVariableEnum.jsUploadModel == null)
                        {
                            ObvoTor.StaticVariableEnum.jsUploadModel = new CalteLor.DsCommModel.JsUploadModel();
                        }
                        // If the preview window has a handle, message 0x0010 is posted to it
                        // before the state checks, so this happens even when the request is then
                        // refused.
                        if (PelleMex.DSPLWindow.PerViewWindow.hwnd != IntPtr.Zero)
                        {
                            WindowsAPI.Win32APIS.PostMessage(PelleMex.DSPLWindow.PerViewWindow.hwnd, 0x0010, 0, 0);
                        }

                        // Refuses when the shared model says a file is already open or when the
                        // class state is anything other than ClassEND. The text shown depends on
                        // whether the name contains recv_img (ignoring case) and on the class
                        // state.
                        if (ObvoTor.StaticVariableEnum.jsUploadModel.BOpen || ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                        {//是否有文件打开 或者上课中
                            string str = "";
                            if (strfilename.ToLower().Contains("recv_img"))
                            {
                                if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                                {
                                    str = "请先结束课堂，方可编辑图片";
                                }
                                else
                                {
                                    str = "上课期间，不能编辑图片";
                                }
                                DSUtil.InfoLog.write("备课打开图片：BOpen" + ObvoTor.StaticVariableEnum.jsUploadModel.BOpen.ToString() + ";ctClassType:" + ObvoTor.StaticVariableEnum.ctClassType.ToString(), true);
                            }
                            else
                            {
                                if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                                {
                                    str = "上课期间，不能编辑ppt";
                                }
                                else
                                {
                                    str = "请先结束课堂，方可编辑ppt";
                                }

                                // Progress is reset to empty only in the PPT branch of the
                                // refusal.
                                strdownProce = "";
                                DSUtil.InfoLog.write("备课打开PPT：BOpen" + ObvoTor.StaticVariableEnum.jsUploadModel.BOpen.ToString() + ";ctClassType:" + ObvoTor.StaticVariableEnum.ctClassType.ToString(), true);
                            }

                            // BeginInvoke queues the box at Background priority and returns at
                            // once, so the obj lock is released without waiting for the user.
                            plw.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                                DSUtil.StaticFunctionHelper.MyMessageBox(str, null);
                            }));

                            // The busy flag has to be reset on refusal, otherwise every later open
                            // would be ignored.
                            bPPTOpen = false;
                            return;
                        }

                        // Marks this download as an edit open, so NotifyProce hands a finished
                        // .pptx to DownFinsh.
                        strEditPPT = "edit_ppt";
                        DSUtil.InfoLog.write("备课FunOpenPPt:strfilename" + strfilename + "strResTitel:" + strResTitel + ";SectionInfo:" + SectionInfo, true);
                        bBeginClass = false;
                        // Three arguments select the private overload, because C# prefers the
                        // candidate that needs no default value for appendparam; it returns as
                        // soon as its thread has started.
                        DownFile(strfilename, strResTitel, SectionInfo);

                    }
                }
            }
            catch (Exception ex)

            {
                // Exceptions are logged and swallowed, so the caller receives no error.
                DSUtil.InfoLog.write("资源打开异常:" + ex.Message, true);
            }
        }



        /// <summary>
        /// 备课打开文件
        /// </summary>
        /// <param name="Base64Info"></param>
        /// <param name="Base64ResTitel"></param>
        public void FunOpenDSEK(string Base64Info, string Base64ResTitel,string Base64SectionInfo)
        {
            try
            {
                lock (obj)
                {
                    // Same single-request guard on bPPTOpen as in FunOpenPPt.
                    if (!bPPTOpen)
                    {
                        bPPTOpen = true;
                        string strfilename = DSUtil.StaticFunctionHelper.Base64ToStr(Base64Info);

                        string temptitel = Base64ResTitel;
                        string strResTitel = "";
                        if (!String.IsNullOrEmpty(temptitel))
                        {
                            strResTitel = DSUtil.StaticFunctionHelper.Base64ToStr(temptitel);
                        }
                        string SectionInfo = DSUtil.StaticFunctionHelper.Base64ToStr(Base64SectionInfo);

                        if (PelleMex.DSPLWindow.PerViewWindow.hwnd != IntPtr.Zero)
                        {
                            WindowsAPI.Win32APIS.PostMessage(PelleMex.DSPLWindow.PerViewWindow.hwnd, 0x0010, 0, 0);
                        }

                        // Unlike FunOpenPPt, only the class state is checked here, so a file
                        // already open in the shared model does not block this path.
                        if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                        {//是否有文件打开 或者上课中
                            string str = "";
                            if (strfilename.ToLower().Contains("recv_img"))
                            {
                                if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                                {
                                    str = "请先结束课堂，方可编辑图片";
                                }
                                else
                                {
                                    str = "上课期间，不能编辑图片";
                                }
                                DSUtil.InfoLog.write("备课打开图片：" + ObvoTor.StaticVariableEnum.ctClassType.ToString(), true);
                            }
                            else
                            {
                                if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                                {
                                    str = "上课期间，不能编辑ppt";
                                }
                                else
                                {
                                    str = "请先结束课堂，方可编辑ppt";
                                }

                                DSUtil.InfoLog.write("备课打开互动：" + ObvoTor.StaticVariableEnum.ctClassType.ToString(), true);
                            }

                            plw.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                                DSUtil.StaticFunctionHelper.MyMessageBox(str, null);
                            }));

                            bPPTOpen = false;
                            return;
                        }
                        // Removing the handler and then adding it keeps exactly one subscription
                        // from this instance, however many times the method runs.
                        PelleMex.DSPreLessonAssistant.PreLessonAssistantHandler.StartUpEventHandler -= PreLessonAssistantHandler_StartUpEventHandler;
                        PelleMex.DSPreLessonAssistant.PreLessonAssistantHandler.StartUpEventHandler += PreLessonAssistantHandler_StartUpEventHandler;
                        DSUtil.InfoLog.write("备课FunOpenApp:strfilename" + strfilename + "strResTitel:" + strResTitel + ";SectionInfo:" + SectionInfo, true);
                        bBeginClass = false;
                        // The exact name /nativeResources needs no download; the section info is
                        // handed straight to the assistant instead.
                        if (strfilename.Equals("/nativeResources"))
                        {
                            try
                            {
                                DSUtil.InfoLog.write("准备打开图片", true);
                                // SectionInfo is JSON for a JsUploadModel; its resource id and
                                // name are overwritten, and the model is serialized back to JSON
                                // and then Base64 before being passed to StartPreLessonAssistant
                                // with type pic.
                                CalteLor.DsCommModel.JsUploadModel nev =
                                    (CalteLor.DsCommModel.JsUploadModel)DSUtil.StaticFunctionHelper.
                                    Serializerjson(SectionInfo, typeof(CalteLor.DsCommModel.JsUploadModel));

                                nev.Resourceid = strfilename;
                                nev.Resourcename = strResTitel;

                                string strinfo = DSUtil.StaticFunctionHelper.ObjectToJson(nev);
                                string userinfo = DSUtil.StaticFunctionHelper.strTobase64(strinfo);
                                DSUtil.InfoLog.write("学校备课上传资源信息：" + strinfo, true);
                                PelleMex.DSPreLessonAssistant.PreLessonAssistantHandler.StartPreLessonAssistant(userinfo, "pic");

                            }
                            catch (Exception ex)
                            {
                                DSUtil.InfoLog.write("资源打开异常:" + ex.Message, true);
                            }
                            finally
                            {
                                // This branch starts no thread, so the busy flag is released here
                                // whether the launch succeeded or threw.
                                bPPTOpen = false;
                            }
                        }
                        else
                        {
                            DSUtil.InfoLog.write("准备打开互动题", true);
                            // The edit_ebk marker makes NotifyProce copy a finished .dst file and
                            // open it in the assistant.
                            strEditPPT = "edit_ebk";
                            DownFile(strfilename, strResTitel, SectionInfo);
                        }

                    }
                }
            }
            catch (Exception ex)

            {
                DSUtil.InfoLog.write("资源打开异常:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Subscribed in FunOpenDSEK; the body ignores the success flag and does nothing.
        /// </summary>
        private void PreLessonAssistantHandler_StartUpEventHandler(bool success)
        {
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="FileName"></param>
        private void DownFile(string FileName, string strResTitel, string SectionInfo) 
        {

            try

            {
                // All work runs on a new thread, so the caller, which still holds obj, returns at
                // once and the fields set below change after it has returned.
                System.Threading.Thread th = new System.Threading.Thread(delegate()
                {
                    // The first two characters name the subfolder, so names shorter than two
                    // characters are rejected, and the markers, the progress text and the busy
                    // flag are all reset.
                    if (string.IsNullOrEmpty(FileName) || FileName.Length < 2)
                    {
                        DSUtil.InfoLog.write("资源文件名不合法:" + FileName, true);
                        strdownProce = "";
                        this.strBeginClass = "";
                        strEditPPT = "";
                        bPPTOpen = false;
                        return;
                    }
                    // Example: FileName ab12.pptx with material path C:\M gives subfolder ab and
                    // target C:\M\temp\resource\ab\ab12.pptx.
                    string subPath = FileName.Substring(0, 2);
                    string strBasePath = ObvoTor.SystemConfigInfo.s_MaterialPath + "\\temp\\resource\\" + subPath;
                    string targetresFile = strBasePath + @"\" + FileName;
                    try
                    {
                        // Both checks resolve the paths fully: the subfolder must lie under
                        // temp\resource and the target must lie under the subfolder. A name such
                        // as ..\x gives subfolder .., which resolves to C:\M\temp and is rejected
                        // with the same reset as above.
                        if (!IsInsideFolder(strBasePath, ObvoTor.SystemConfigInfo.s_MaterialPath + "\\temp\\resource") || !IsInsideFolder(targetresFile, strBasePath))
                        {
                            DSUtil.InfoLog.write("资源文件名不合法:" + FileName, true);
                            strdownProce = "";
                            this.strBeginClass = "";
                            strEditPPT = "";
                            bPPTOpen = false;
                            return;
                        }

                        // For anything but a .dst name, a non-empty SectionInfo replaces the
                        // shared model with a newly deserialized one that carries this resource's
                        // id and name; this step is skipped while the shared model is still null.
                        if (FileName.LastIndexOf(".dst") == -1 && ObvoTor.StaticVariableEnum.jsUploadModel != null && !string.IsNullOrEmpty(SectionInfo))
                        {
                            ObvoTor.StaticVariableEnum.jsUploadModel = (CalteLor.DsCommModel.JsUploadModel)DSUtil.StaticFunctionHelper.Serializerjson(SectionInfo, typeof(CalteLor.DsCommModel.JsUploadModel));
                            ObvoTor.StaticVariableEnum.jsUploadModel.Resourceid = FileName;
                            ObvoTor.StaticVariableEnum.jsUploadModel.Resourcename = strResTitel;
                            ObvoTor.StaticVariableEnum.jsUploadModel.BFromOpenOrEdit = true;
                        }



                        if (!System.IO.Directory.Exists(strBasePath))
                        {
                            System.IO.Directory.CreateDirectory(strBasePath);
                        }

                        // A local .ppt, .pptx or .dst file without a companion .txt file is
                        // deleted so that it is downloaded again; LastIndexOf(".ppt") also matches
                        // .pptx names. IsShowPrece tests the same kind of .txt companion.
                        if (System.IO.File.Exists(targetresFile))
                        {
                            if (targetresFile.LastIndexOf(".pptx") != -1 || targetresFile.LastIndexOf(".ppt") != -1 || targetresFile.LastIndexOf(".dst") != -1)
                            {
                                if (!System.IO.File.Exists(targetresFile + ".txt"))
                                {
                                    try
                                    {
                                        System.IO.File.Delete(targetresFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed delete is logged and the file stays in place,
                                        // so the check below finds it.
                                        bPPTOpen = false;
                                        DSUtil.InfoLog.write("资源打开按次数直接删除异常:" + ex.Message + "-" + targetresFile, true);
                                    }
                                }
                            }
                        }



                        // If a file is still present without its .txt, a name without .pptx, or
                        // any .dst, is used as it is: progress is set to 100 and the thread ends
                        // without calling NotifyProce. A .pptx that could not be deleted falls
                        // through and is downloaded again.
                        if (System.IO.File.Exists(targetresFile) && !System.IO.File.Exists(targetresFile + ".txt"))
                        {

                            if (!targetresFile.Contains(".pptx") || targetresFile.LastIndexOf(".dst") != -1)
                            {
                                bPPTOpen = false;
                                strdownProce = "100";
                                return;
                            }
                        }
                        // The names ims_ppt_path and ppt_path, in any case, are not downloaded. An
                        // empty file is created at the target and a 100 message is passed to
                        // NotifyProce directly; the target has no .ppt extension, so NotifyProce
                        // only records progress and clears bToolOpen.
                        if (FileName.ToLower().Equals("ims_ppt_path") || FileName.ToLower().Equals("ppt_path"))
                        {
                            //表示编辑ppt
                            if (ObvoTor.StaticVariableEnum.jsUploadModel != null && !string.IsNullOrEmpty(SectionInfo))
                            {
                                ObvoTor.StaticVariableEnum.jsUploadModel.BOpen = true;
                                ObvoTor.StaticVariableEnum.jsUploadModel.Open_or_creat = RalvaRia.Enumeration.PPTOpenOREdit.Open;
                            }
                            lock (obj)
                            {
                                strdownProce = "100";
                            }

                            // Close releases the stream returned by File.Create, so the empty file
                            // is not left open.
                            System.IO.File.Create(targetresFile).Close();
                            LorreLix.MutThreadDownLoadFile.DownMsg ms = new LorreLix.MutThreadDownLoadFile.DownMsg();
                            ms.size = 100;
                            ms.tag = targetresFile;
                            ms.strfilename = strResTitel;
                            NotifyProce(ms);





                            return;
                        }

                    }
                    catch (Exception ex)

                    {
                        // Any failure in the steps above, including GetFullPath rejecting the
                        // name, is logged and releases the busy flag; the markers keep their
                        // values.
                        DSUtil.InfoLog.write("调用unity exe然生成文件：" + ex.Message + ";" + ex.StackTrace, true);
                        bPPTOpen = false;
                        return;
                    }

                    // Reached only when a download is needed. A non-.dst download marks the shared
                    // model as open and switches it to Edit mode when section info was given.
                    if (FileName.LastIndexOf(".dst") == -1 && ObvoTor.StaticVariableEnum.jsUploadModel != null)
                    {
                        if (!string.IsNullOrEmpty(SectionInfo))
                        {
                            ObvoTor.StaticVariableEnum.jsUploadModel.Open_or_creat = RalvaRia.Enumeration.PPTOpenOREdit.Edit;
                        }
                        ObvoTor.StaticVariableEnum.jsUploadModel.BOpen = true;
                    }

                    string guid = Guid.NewGuid().ToString();
                    DateTime dtstar = System.DateTime.Now;
                    string url = "";
                    // Cloud mode builds the address from s_oss_down_url, otherwise from the
                    // server's download servlet; both end in resource_path/subfolder/name, for
                    // example .../ab/ab12.pptx.
                    if (ObvoTor.SystemConfigInfo.s_isCloud)
                    {

                        url = ObvoTor.SystemConfigInfo.s_oss_down_url + "/" + ObvoTor.SystemConfigInfo.s_resource_path + "/" + subPath + "/" + FileName;

                    }
                    else
                    {
                        url = ObvoTor.SystemConfigInfo.s_server + "/api/servlet/download" + "/" + ObvoTor.SystemConfigInfo.s_resource_path + "/" + subPath + "/" + FileName;
                    }
                    DSUtil.InfoLog.write("BeginClass 文件下载路径:" + url, true);
                    LorreLix.MutThreadDownLoadFile.DownloadProgressListener downloadProgress = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
                    // Each progress report from the downloader goes to NotifyProce, which updates
                    // strdownProce and routes the file once it reaches 100.
                    downloadProgress.doSendMsg += new LorreLix.MutThreadDownLoadFile.DownloadProgressListener.dlgSendMsg(NotifyProce);
                    strdownProce = "0";
                    // bProce is the latch that stops NotifyProce from recording reports after a
                    // 100; it is cleared here so this download's reports are recorded from 0
                    // again.
                    bProce = false;
                    string strsectionInfo = "";
                    // Section info is forwarded only for .dst names, in the same argument position
                    // where the public overload passes appendparam.
                    if (FileName.LastIndexOf(".dst") != -1)
                    {
                        strsectionInfo = SectionInfo;
                    }
                    // A non-empty return is treated as an error text to show; otherwise the thread
                    // just ends and completion is left to NotifyProce.
                    string err = UpLoadAndDownLoad.DSDownLoad.StartDown(url, targetresFile, 4, "", guid, dtstar, downloadProgress, strResTitel, "", strsectionInfo);
                    if (!string.IsNullOrEmpty(err))
                    {
                        // On error the text is shown asynchronously, the markers, progress and
                        // busy flag are reset, and the shared model is cleared, so the next
                        // request starts from empty state.
                        plw.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                        {
                            DSUtil.StaticFunctionHelper.MyMessageBox(err, null);
                        }));
                        strdownProce = "";
                        this.strBeginClass = "";
                        strEditPPT = "";

                        bPPTOpen = false;
                        if (ObvoTor.StaticVariableEnum.jsUploadModel != null)
                        {
                            ObvoTor.StaticVariableEnum.jsUploadModel.ClearALL();
                        }

                        return;
                    }
                });
                // This try covers only creating and starting the thread; exceptions raised inside
                // the thread body are not caught by it.
                th.Start();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("资源打开过程异常:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Public lock object for strdownProce, bProce and the open guards; the open methods,
        /// NotifyProce and GetDownProce all lock on it.
        /// </summary>
        public object obj = new object();

        /// <summary>
        /// Serializes the .pptx and .dst completion handling in NotifyProce, separately from obj.
        /// </summary>
        private readonly object pptOpenLock = new object();

        /// <summary>
        /// True when path resolves to a location strictly below folder. A trailing separator is
        /// forced onto the folder, so C:\M\temp\resourceX is not counted as inside
        /// C:\M\temp\resource. An empty folder means the current directory, the folder itself is
        /// not inside, and case is ignored. GetFullPath throws on malformed paths, and each
        /// caller's try block catches that.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            string fullFolder = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd('\\', '/') + "\\";
            string fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Last recorded progress as text: 0 to 100, or empty after a refusal or failure.
        /// </summary>
        public string strdownProce = "0";

        /// <summary>
        /// Set once a report of 100 is recorded; while it is true NotifyProce stops overwriting
        /// strdownProce.
        /// </summary>
        private bool bProce;

        /// <summary>
        /// 获取下载进程
        /// </summary>
        /// <returns></returns>
        public string GetDownProce()
        {
            // Read under obj so that it sees the value written by NotifyProce on the download
            // thread.
            lock (obj)
            {
                return strdownProce;
            }
        }

        public delegate void DDownFinsh(LorreLix.MutThreadDownLoadFile.DownMsg msg);
        /// <summary>
        /// Called by NotifyProce when a .pptx finishes while an edit marker is set.
        /// </summary>
        public DSWJsEvent.DDownFinsh DownFinsh;
        /// <summary>
        /// True while an open request is in progress; the entry methods test and set it under obj,
        /// and each path that ends the request clears it.
        /// </summary>
        public bool bPPTOpen = false;

        /// <summary>
        /// Cancels downloads through DSDownLoad.ExitDownLoad and resets both markers, both busy
        /// flags and the shared model, so any later request is accepted.
        /// </summary>
        public void ExitDown()
        {
            try
            {
                UpLoadAndDownLoad.DSDownLoad.ExitDownLoad();

                strEditPPT = "";

                strBeginClass = "";
                bToolOpen = false;
                bPPTOpen = false;

                if (ObvoTor.StaticVariableEnum.jsUploadModel != null)
                {
                    ObvoTor.StaticVariableEnum.jsUploadModel.ClearALL();
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("资源打开过程异常:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Handles each progress report, whether it comes from the downloader or from a direct call
        /// with size 100. The percent is stored under obj until the first 100 latches bProce. At
        /// 100 it clears bToolOpen and routes by the path in msg.tag: a .pptx goes to DownFinsh or
        /// the begin-class handler, a .dst to the pre-lesson assistant or the begin-class handler,
        /// and any .ppt or .pptx also goes to ViewEvent. Other extensions only update progress.
        /// </summary>
        private void NotifyProce(LorreLix.MutThreadDownLoadFile.DownMsg msg) 
        {
            try
            {
                lock (obj)
                {
                    if (!bProce)
                    {
                        strdownProce = msg.size.ToString();

                        if (strdownProce == "100")
                        {
                            bProce = true;
                        }
                    }
                }

                // Routing runs for every report of 100, including one that arrives after the latch
                // was set.
                if (msg.size.ToString() == "100")
                {
                    bToolOpen = false;
                    // Contains matches .pptx anywhere in the path, not only at its end.
                    if (msg.tag.Contains(".pptx"))//在备课加载过程中
                    {
                        lock (pptOpenLock)
                        {
                            // Posts message 0x0010 to the alert window if that window has a
                            // handle.
                            if (SyreMex.Windows.DsAlertWindow.hwnd != IntPtr.Zero)
                            {
                                WindowsAPI.Win32APIS.PostMessage(SyreMex.Windows.DsAlertWindow.hwnd, 0x0010, 0, 0);
                            }
                            // The edit marker takes precedence over the begin-class marker. Each
                            // marker is cleared before its handler runs, so a second report of 100
                            // finds neither set and does nothing in this block.
                            if (!string.IsNullOrEmpty(strEditPPT))
                            {
                                this.strEditPPT = "";

                                if (this.DownFinsh != null)
                                {
                                    this.DownFinsh(msg);
                                }
                                bPPTOpen = false;
                            }
                            else if (!String.IsNullOrEmpty(this.strBeginClass))
                            {
                                strBeginClass = "";
                                if (this.beginClassHandler != null)
                                {
                                    this.beginClassHandler(msg);
                                }

                                bPPTOpen = false;
                            }
                        }

                    }
                    // In edit mode a .dst is copied to a new folder and opened in the assistant;
                    // in begin-class mode it goes to the begin-class handler.
                    if (msg.tag.LastIndexOf(".dst") != -1)//在备课加载过程中
                    {
                        lock (pptOpenLock)
                        {
                            if (SyreMex.Windows.DsAlertWindow.hwnd != IntPtr.Zero)
                            {
                                WindowsAPI.Win32APIS.PostMessage(SyreMex.Windows.DsAlertWindow.hwnd, 0x0010, 0, 0);
                            }
                            if (!string.IsNullOrEmpty(strEditPPT))
                            {
                                try
                                {
                                    this.strEditPPT = "";
                                    DSUtil.InfoLog.write("准备新建一个互动编辑文件：", true);

                                    // Example: tag C:\M\temp\resource\ab\ab12.dst with title Quiz
                                    // gives extension .dst, base name ab12 and destination
                                    // C:\M\temp\resource\ab12\<new guid>\Quiz.dst. The backslash
                                    // index comes from the full tag and stays valid after the
                                    // extension is removed.
                                    string strFileExtension = msg.tag.Substring(msg.tag.LastIndexOf("."));
                                    string filename = msg.tag.Remove(msg.tag.LastIndexOf(".")).Substring(msg.tag.LastIndexOf(@"\") + 1);
                                    string FileGUID = Guid.NewGuid().ToString();
                                    string spath = ObvoTor.SystemConfigInfo.s_MaterialPath + @"\temp\resource\" + filename + @"\" + FileGUID;
                                    string destfile = spath + @"\" + msg.strfilename + strFileExtension;
                                    if (!System.IO.Directory.Exists(spath))
                                    {
                                        System.IO.Directory.CreateDirectory(spath);
                                    }
                                    try
                                    {
                                        // The copy is made only if the title keeps the destination
                                        // inside the new folder; whether or not the copy is made
                                        // or succeeds, the model is still built and the assistant
                                        // launched with this destination path.
                                        if (IsInsideFolder(destfile, spath))
                                        {
                                            System.IO.File.Copy(msg.tag, destfile);
                                        }
                                    }

                                    catch (Exception ex)
                                    {
                                        DSUtil.InfoLog.write("资源打开按次删除dst文件异常:" + ex.Message, true);
                                    }

                                    // AppendParam carries the JSON section info; the resource id
                                    // becomes the base name plus extension, for example ab12.dst,
                                    // and Localfilepath becomes the destination.
                                    CalteLor.DsCommModel.JsUploadModel nev =
                                    (CalteLor.DsCommModel.JsUploadModel)DSUtil.StaticFunctionHelper.
                                    Serializerjson(msg.AppendParam, typeof(CalteLor.DsCommModel.JsUploadModel));

                                    nev.Resourceid = filename + strFileExtension;
                                    nev.Resourcename = msg.strfilename;
                                    nev.Localfilepath = destfile;
                                    string strinfo = DSUtil.StaticFunctionHelper.ObjectToJson(nev);
                                    string userinfo = DSUtil.StaticFunctionHelper.strTobase64(strinfo);

                                    PelleMex.DSPreLessonAssistant.PreLessonAssistantHandler.StartPreLessonAssistant(userinfo, "pic");
                                 
                                    // bPPTOpen is cleared only after the launch call returns.
                                    bPPTOpen = false;

                                }
                                catch (Exception ex)
                                {
                                    DSUtil.InfoLog.write("准备新建一个互动编辑文件异常:" + ex.Message, true);
                                }
                            }
                            else if (!String.IsNullOrEmpty(this.strBeginClass))//上课
                            {

                                strBeginClass = "";
                                if (this.beginClassHandler != null)
                                {
                                    this.beginClassHandler(msg);
                                }

                                bPPTOpen = false;
                            }
                        }
                    }
                    // Any .ppt or .pptx, whatever marker is set, also goes to the view handler
                    // after the alert window has been sent its message.
                    if (msg.tag.LastIndexOf(".pptx") != -1 || msg.tag.LastIndexOf(".ppt") != -1)//文件加载完成
                    {
                        if (SyreMex.Windows.DsAlertWindow.hwnd != IntPtr.Zero)
                        {
                            WindowsAPI.Win32APIS.PostMessage(SyreMex.Windows.DsAlertWindow.hwnd, 0x0010, 0, 0);
                        }
                        if (this.viewHandler != null)
                        {
                            this.viewHandler(msg);
                        }

                    }
                }

            }
            catch (Exception e)
            {
                // All exceptions, including those thrown by the handlers, are logged and not
                // rethrown, so the caller of the report never sees them.
                DSUtil.InfoLog.write("NotifyProce异常:" + e.Message,true);
            }
        }

        public delegate void DBeginClass(LorreLix.MutThreadDownLoadFile.DownMsg msg);
        /// <summary>
        /// Explicit accessors store subscribers in beginClassHandler, which BeginClass and
        /// NotifyProce invoke directly.
        /// </summary>
        public event DBeginClass BeginClassEvent
        {
            add
            {
                beginClassHandler += value;
            }
            remove
            {
                beginClassHandler -= value;
            }
        }

        private DBeginClass beginClassHandler;

        private bool bBeginClass = false;
        /// <summary>
        /// Holds borrowbegin while a begin-class request is pending; NotifyProce clears it and
        /// calls beginClassHandler when the file completes.
        /// </summary>
        private string strBeginClass = "";
        /// <summary>
        /// 备课tab使用上课比较特殊
        /// </summary>
        /// <param name="Base64Info"></param>
        /// <param name="Base64ResTitel"></param>
        public void BeginClass(string Base64Info, string Base64ResTitel)
        {
            DSUtil.InfoLog.write("上课BeginClass：" + Base64Info + "Base64ResTitel:" + Base64ResTitel, true);
            try
            {
                lock (obj)
                {
                    // Same guard as the edit opens: only one request at a time under obj.
                    if (!bPPTOpen)
                    {
                        bPPTOpen = true;
                        bBeginClass = false;
                        string strfilename = DSUtil.StaticFunctionHelper.Base64ToStr(Base64Info);

                        string temptitel = Base64ResTitel;
                        string strResTitel = DSUtil.StaticFunctionHelper.Base64ToStr(temptitel);
                        if (PelleMex.DSPLWindow.PerViewWindow.hwnd != IntPtr.Zero)
                        {
                            WindowsAPI.Win32APIS.PostMessage(PelleMex.DSPLWindow.PerViewWindow.hwnd, 0x0010, 0, 0);
                        }
                        // Refused while a class is in session or while an earlier begin-class or
                        // edit request is still pending. The message names the first reason found
                        // in that order; the recv_img and PPT branches choose the same texts and
                        // differ only in the log line and in clearing progress.
                        if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND ||
                            !string.IsNullOrEmpty(strBeginClass) || !string.IsNullOrEmpty(strEditPPT))
                        {//是否有文件打开 或者上课中
                            string str = "";
                            if (strfilename.ToLower().Contains("recv_img"))
                            {
                                if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                                {
                                    str = "上课期间，不能打开ppt";
                                }
                                else if (!string.IsNullOrEmpty(strBeginClass))
                                {
                                    str = "上一个文件正在准备";
                                }
                                else if (!string.IsNullOrEmpty(strEditPPT))
                                {
                                    str = "上一个文件正在准备";
                                }
                                else
                                {
                                    str = "文件正在准备";
                                }

                                DSUtil.InfoLog.write("上课打开图片：BOpen" + ObvoTor.StaticVariableEnum.jsUploadModel?.BOpen.ToString() + ";ctClassType:" + ObvoTor.StaticVariableEnum.ctClassType.ToString()+";strBeginClass:"+strBeginClass+";strEditPPT:"+strEditPPT, true);
                            }
                            else
                            {
                                if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                                {
                                    str = "上课期间，不能打开ppt";
                                }
                                else if (!string.IsNullOrEmpty(strBeginClass))
                                {
                                    str = "上一个文件正在准备";
                                }
                                else if (!string.IsNullOrEmpty(strEditPPT))
                                {
                                    str = "上一个文件正在准备";
                                }
                                else
                                {
                                    str = "文件正在准备";
                                }
                                DSUtil.InfoLog.write("上课打开PPT：BOpen" + ObvoTor.StaticVariableEnum.jsUploadModel?.BOpen.ToString() + ";ctClassType:" + ObvoTor.StaticVariableEnum.ctClassType.ToString() + ";strBeginClass:" + strBeginClass + ";strEditPPT:" + strEditPPT, true); strdownProce = "";
                            }

                            // Invoke waits until the UI thread has run the message box call, and
                            // obj is still held during that wait.
                            plw.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                                DSUtil.StaticFunctionHelper.MyMessageBox(str, null);
                            }));
                            bPPTOpen = false;
                            return;
                        }

                        // From here the request counts as a begin-class open, which makes
                        // BeginClass and DeskBeginClass refuse new calls until strBeginClass is
                        // cleared.
                        bBeginClass = true;
                        strBeginClass = "borrowbegin";

                        {

                            // The exact name recv_img needs no download: the handler gets an empty
                            // message at once, and the marker and busy flag are released.
                            if (strfilename.Equals("recv_img"))
                            {
                                LorreLix.MutThreadDownLoadFile.DownMsg ms = new LorreLix.MutThreadDownLoadFile.DownMsg();
                                ms.strfilename = "";
                                ms.strResType = "";
                                this.beginClassHandler(ms);
                                strBeginClass = "";
                                bPPTOpen = false;
                            }
                            else
                            {
                                // Both a name and a title are required; with an empty SectionInfo,
                                // DownFile neither replaces the shared model nor forwards any
                                // section info.
                                if (!string.IsNullOrEmpty(strfilename)
                                   && !string.IsNullOrEmpty(strResTitel)
                                   )
                                {
                                    DownFile(strfilename, strResTitel, "");
                                }
                                else
                                {
                                    strBeginClass = "";
                                    bPPTOpen = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("资源上课过程异常:" + ex.Message, true);
            }
        }


        /// <summary>
        /// Desk variant of BeginClass with the same checks and the same begin-class marker, but
        /// without the obj lock, without testing or setting bPPTOpen, and without the recv_img
        /// shortcut. It still clears bPPTOpen when it refuses, and when the name or title is empty
        /// it clears only strBeginClass.
        /// </summary>
        public void DeskBeginClass(string Base64Info, string Base64ResTitel)
        {
            DSUtil.InfoLog.write("上课DeskBeginClass：" + Base64Info + "Base64ResTitel:" + Base64ResTitel, true);
            try
            {
                        bBeginClass = false;
                        string strfile = DSUtil.StaticFunctionHelper.Base64ToStr(Base64Info);

                        string strResTitel = DSUtil.StaticFunctionHelper.Base64ToStr(Base64ResTitel);
                        if (PelleMex.DSPLWindow.PerViewWindow.hwnd != IntPtr.Zero)
                        {
                            WindowsAPI.Win32APIS.PostMessage(PelleMex.DSPLWindow.PerViewWindow.hwnd, 0x0010, 0, 0);
                        }
                        if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND ||
                            !string.IsNullOrEmpty(strBeginClass) || !string.IsNullOrEmpty(strEditPPT))
                        {//是否有文件打开 或者上课中
                            string str = "";
                            if (ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                            {
                                str = "上课期间，不能打开ppt";
                            }
                            else if (!string.IsNullOrEmpty(strBeginClass))
                            {
                                str = "上一个文件正在准备";
                            }
                            else if (!string.IsNullOrEmpty(strEditPPT))
                            {
                                str = "上一个文件正在准备";
                            }
                            else
                            {
                                str = "文件正在准备";
                            }
                            DSUtil.InfoLog.write("上课打开PPT：BOpen" + ObvoTor.StaticVariableEnum.jsUploadModel.BOpen.ToString() + ";ctClassType:" + ObvoTor.StaticVariableEnum.ctClassType.ToString() + ";strBeginClass:" + strBeginClass + ";strEditPPT:" + strEditPPT, true); strdownProce = "";

                            plw.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                            {
                                DSUtil.StaticFunctionHelper.MyMessageBox(str, null);
                            }));
                            bPPTOpen = false;
                            return;
                        }

                        bBeginClass = true;
                        strBeginClass = "borrowbegin";

                        {
                         
                               if (!string.IsNullOrEmpty(strfile)
                                   && !string.IsNullOrEmpty(strResTitel))
                                {
                                    DownFile(strfile, strResTitel, "");
                                }
                                else
                                {
                                    strBeginClass = "";
                                }
                            } 
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("资源打开过程异常:" + ex.Message, true);
            }
        }




        /// <summary>
        ///退出登陆
        /// </summary>
        /// <param name="type"></param>
        public delegate void DExitLogin(string type);
        public event DExitLogin ExitLoginEvent
        {
            add
            {
                this.exitLoginHandler += value;
            }
            remove
            {
                this.exitLoginHandler -= value;
            }
        }
        private DExitLogin exitLoginHandler;
        /// <summary>
        /// Forwards type to the ExitLoginEvent subscribers; an exception from one subscriber is
        /// logged and stops the remaining ones from running.
        /// </summary>
        public void ExitLogin(string type)
        {
            try
            {
                if (this.exitLoginHandler != null)
                {
                    this.exitLoginHandler(type);
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("退出登陆异常" + ex.Message, true);
            }
        }

        /// <summary>
        /// Stores the subject as /SubjectContext/ followed by the id, so math01 becomes
        /// /SubjectContext/math01, or stores empty text when the id contains STUDENT_SUBJECT. A
        /// null id is stored as null first, then Contains throws and the exception is logged, so
        /// the null stays stored.
        /// </summary>
        public void FunLesson(string subject_id)
        {
            try
            {
                    ObvoTor.UserInfo.s_subject_id = subject_id;
                    if (subject_id.Contains("STUDENT_SUBJECT"))
                    {
                        ObvoTor.UserInfo.s_subject_id = "";
                    }
                    else
                    {
                        ObvoTor.UserInfo.s_subject_id = @"/SubjectContext/" + subject_id;
                    }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("FunLesson异常" + ex.Message, true);
            }
        }

        public delegate void ViewDWSANDSWF(LorreLix.MutThreadDownLoadFile.DownMsg msg);
        /// <summary>
        /// Raised from NotifyProce for finished .ppt and .pptx files.
        /// </summary>
        public event ViewDWSANDSWF ViewEvent
        {
            add
            {
                this.viewHandler += value;
            }
            remove
            {
                this.viewHandler -= value;
            }
        }
        private ViewDWSANDSWF viewHandler;
        /// <param name="type"></param>
        /// <param name="Base64Info"></param>
        /// <param name="Base64ResTitel"></param>
        public void ViewSwfAndDws(string type, string Base64Info, string Base64ResTitel,string guid ,string URL)
        {
            try
            {
                string strType = type;
                string strfilename = DSUtil.StaticFunctionHelper.Base64ToStr(Base64Info);
                string strResTitel = DSUtil.StaticFunctionHelper.Base64ToStr(Base64ResTitel);
                // guid and URL are joined with a semicolon and travel with the file as its append
                // parameter.
                string AppendParam = guid + ";" + URL;

                lock (this.obj)
                {
                    // Guarded by the static bToolOpen rather than bPPTOpen; it is cleared when
                    // NotifyProce sees 100, when the public DownFile fails or rejects a name, and
                    // by ExitDown.
                    if (!bToolOpen)
                    {
                        bToolOpen = true;
                        if (strType.Equals("swf") || strType.Equals("dws"))
                        {

                            DSUtil.InfoLog.write("Type:" + strType + ";Info:" + strfilename + ";Res:" + strResTitel + ";AppendParam:" + AppendParam, true);
                            // The cache path is s_CachePath followed directly by the first two
                            // characters, so ab12.swf gives s_CachePath + ab\ab12.swf; the
                            // configured cache path therefore needs to end in a separator.
                            string CompletePath = ObvoTor.SystemConfigInfo.s_CachePath + strfilename.Substring(0, 2) + "\\" + strfilename;
                            if (System.IO.File.Exists(CompletePath))
                            {

                                // A cached file skips the download: progress is set and a 100
                                // message goes straight to NotifyProce, which clears bToolOpen.
                                this.strdownProce = "100";

                                LorreLix.MutThreadDownLoadFile.DownMsg ms = new LorreLix.MutThreadDownLoadFile.DownMsg();
                                ms.size = 100;
                                ms.tag = CompletePath;
                                ms.strfilename = strResTitel;
                                ms.strResType = strType;
                                ms.AppendParam = AppendParam;
                                bPPTOpen = false;
                                NotifyProce(ms);
                                return;
                            }
                            else
                            {
                                // Four arguments select the public DownFile, which downloads into
                                // the material folder rather than the cache path checked above.
                                DownFile(strfilename, strResTitel, type, AppendParam);
                            }

                        }
                        else
                        {
                            DSUtil.InfoLog.write("ViewSwfAndDws type不符合标准:" + strType, true);
                        }
                    }
                }
                   
            }
         
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ViewSwfAndDws异常:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="FileName"></param>
        public void DownFile(string FileName, string strResTitel, string restype,  string appendparam = "")
        {

            try

            {
                // Runs on its own thread like the private overload but has no name-length check,
                // so FileName needs at least two characters.
                System.Threading.Thread th = new System.Threading.Thread(delegate()
                {
                    string subPath = FileName.Substring(0, 2);
                    string strBasePath = ObvoTor.SystemConfigInfo.s_MaterialPath + "\\temp\\resource\\" + subPath;
                    string targetresFile = strBasePath + @"\" + FileName;
                    try
                    {
                        // Same containment check as the private overload; a rejection clears
                        // progress and both busy flags.
                        if (!IsInsideFolder(strBasePath, ObvoTor.SystemConfigInfo.s_MaterialPath + "\\temp\\resource") || !IsInsideFolder(targetresFile, strBasePath))
                        {
                            DSUtil.InfoLog.write("资源文件名不合法:" + FileName, true);
                            this.strdownProce = "";
                            DSWJsEvent.bToolOpen = false;
                            bPPTOpen = false;
                            return;
                        }

                        if (!System.IO.Directory.Exists(strBasePath))
                        {
                            System.IO.Directory.CreateDirectory(strBasePath);
                        }

                        if (System.IO.File.Exists(targetresFile))
                        {
                            if (targetresFile.LastIndexOf(".pptx") != -1 || targetresFile.LastIndexOf(".ppt") != -1 || targetresFile.LastIndexOf(".dst") != -1)
                            {
                                if (!System.IO.File.Exists(targetresFile + ".txt"))
                                {
                                    try
                                    {
                                        System.IO.File.Delete(targetresFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        bPPTOpen = false;
                                        DSUtil.InfoLog.write("资源打开按次数直接删除异常:" + ex.Message + "-" + targetresFile, true);
                                    }
                                }
                            }
                        }

                        // Unlike the private overload, a reusable local copy is reported through
                        // NotifyProce with size 100, the resource type and the append parameter,
                        // so the completion handlers run.
                        if (System.IO.File.Exists(targetresFile) && !System.IO.File.Exists(targetresFile + ".txt"))
                        {

                            if (!targetresFile.Contains(".pptx") || targetresFile.LastIndexOf(".dst") != -1)
                            {
                                lock (obj)
                                {
                                    strdownProce = "100";
                                }
                                LorreLix.MutThreadDownLoadFile.DownMsg ms = new LorreLix.MutThreadDownLoadFile.DownMsg();
                                ms.size = 100;
                                ms.tag = targetresFile;
                                ms.strfilename = strResTitel;
                                ms.strResType = restype;
                                ms.AppendParam = appendparam;
                                bPPTOpen = false;
                                NotifyProce(ms);
                                return;

                            }
                        }
                    }
                    catch (Exception ex)

                    {
                        DSUtil.InfoLog.write("资源打开异常:" + ex.Message, true);
                        bPPTOpen = false;
                        return;
                    }

                    string guid = Guid.NewGuid().ToString();
                    DateTime dtstar = System.DateTime.Now;
                    string url = "";
                    if (ObvoTor.SystemConfigInfo.s_isCloud)
                    {
                        url = ObvoTor.SystemConfigInfo.s_oss_down_url + "/" + ObvoTor.SystemConfigInfo.s_resource_path + "/" + subPath + "/" + FileName;

                    }
                    else
                    {
                        url = ObvoTor.SystemConfigInfo.s_server + "/api/servlet/download" + "/" + ObvoTor.SystemConfigInfo.s_resource_path + "/" + subPath + "/" + FileName;
                    }
                    DSUtil.InfoLog.write("BeginClass 文件下载路径:" + url, true);

                    LorreLix.MutThreadDownLoadFile.DownloadProgressListener downloadProgress = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
                    downloadProgress.doSendMsg += new LorreLix.MutThreadDownLoadFile.DownloadProgressListener.dlgSendMsg(NotifyProce);
                    lock (obj)
                    {
                        strdownProce = "0";
                    }

                    bProce = false;
                    // restype and appendparam are passed through to the downloader along with the
                    // title.
                    string err = UpLoadAndDownLoad.DSDownLoad.StartDown(url, targetresFile, 4, "", guid, dtstar, downloadProgress, strResTitel, restype, appendparam);
                    if (!string.IsNullOrEmpty(err))
                    {
                        // Errors are shown with plw as owner; progress and bToolOpen are reset,
                        // while bPPTOpen and the markers keep their values.
                        plw.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                        {
                            DSUtil.StaticFunctionHelper.MyMessageBox(err, plw);
                        }));
                        this.strdownProce = "";
                        DSWJsEvent.bToolOpen = false;
                        return;
                    }
                });
                th.Start();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("资源打开过程异常:" + ex.Message, true);
            }
        }


        /// <summary>
        /// 课堂工具事件
        /// </summary>
        public delegate void View3D(string type, string titleEncode, string linkUrlEncode, string fileID);
        public event View3D View3DEvent;
        /// <summary>
        /// Static, so it allows one tool request at a time across every instance of this class.
        /// </summary>
        public static bool bToolOpen = false;
        /// <summary>
        /// Passes its four arguments unchanged to any View3DEvent subscribers; it neither checks
        /// nor sets bToolOpen.
        /// </summary>
        public void SubToolsOption(string type, string titleEncode, string linkUrlEncode, string fileID)
        {


            View3DEvent?.Invoke(type, titleEncode, linkUrlEncode, fileID);

        }

        /// <summary>
        /// 判断课堂工具本地文件是否存在
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public bool IslocaclHave(string type, string fileID)
        {
            bool result = false;
            if (type.ToLower() == "eps")
            {

                if (System.IO.File.Exists(ObvoTor.SystemConfigInfo.s_CachePath + fileID.Substring(0, 2) + "\\" + fileID + @".eps/preview/n3dscene.xml"))
                {
                    result = true;
                }
            }
            else if (type.ToLower() == "swf" || type.ToLower() == "dws")
            {
                if (System.IO.File.Exists(ObvoTor.SystemConfigInfo.s_CachePath + fileID.Substring(0, 2) + "\\" + fileID + "." + type.ToLower()))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }


        /// <summary>
        /// 上传文件前调校IsShowPrece flag提示是否显示区分大小写的情况
        /// </summary>
        /// <param name="filiGUID"></param>
        /// <returns></returns>

        public string IsShowPrece(string filiGUID, string resType)
        {
            // Returns the text true only when the local resource exists and its .txt companion is
            // missing; app, ebk and dst types always give false, and so does a missing file. This
            // is the same state in which DownFile deletes a .ppt, .pptx or .dst copy before
            // downloading it.
            string flag = "false";

            if (resType.Equals(ObvoTor.DSFileType.AppFile) || resType.Equals(ObvoTor.DSFileType.ebkFile) || resType.Equals(ObvoTor.DSFileType.dstFile))
            {
                flag = "false";
            }
            else
            {
                // The path follows DownFile's subfolder scheme, the first two characters and then
                // the full name, so filiGUID needs at least two characters.
                string strsubfolder = filiGUID.Substring(0, 2);

                string filepath = ObvoTor.SystemConfigInfo.s_MaterialPath + ".\\temp\\resource\\" + strsubfolder + @"\" + filiGUID;
                string precepath = filepath + ".txt";

                if (System.IO.File.Exists(filepath) && System.IO.File.Exists(precepath))
                {
                    flag = "false";
                }
                else if (!System.IO.File.Exists(filepath))
                {
                    flag = "false";
                }
                else if (System.IO.File.Exists(filepath) && !System.IO.File.Exists(precepath))
                {
                    flag = "true";
                }
            }

            return flag;
        }

        /// <summary>
        /// Accepts a URL and does nothing with it.
        /// </summary>
        public void ReloadUrl(string url)
        {

        }
    }
}
