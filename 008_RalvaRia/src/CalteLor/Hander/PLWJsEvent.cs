/*
 * Connects a browser page to the desktop app. The page calls these public methods, mostly with
 * Base64 arguments, and they decode them and then download a resource file, open a preview or
 * insert a resource through AddResourceControl. strViewType chooses how previews are shown: "WnD"
 * opens a modal PerViewWindow on plw's dispatcher, and other modes such as "CWV" raise
 * PreViewEvent or TlwSubjectPreViewEvent for a host to handle. Downloads start on a worker thread
 * through DSDownLoad. Their progress comes back through NotifyProce, which writes the shared
 * progress string that the page polls and raises DownFinsh at 100. DownInfo will not start a
 * second download while bPPTOpen is set; the flag clears when a download finishes or fails, or
 * when ExitDown is called.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Diagnostics;
using System.IO;
using System.Threading;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.VSTOEditer;
using RalvaRia.Enumeration;
using RalvaRia.SyreMex.Windows;
using RalvaRia.UpLoadAndDownLoad;
using LorreLix.MutThreadDownLoadFile;
using Microsoft.Win32;
using System.Management;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using CefSharp;
using System.Runtime.InteropServices;



namespace RalvaRia.CalteLor.Hander
{
    public class PLWJsEvent
    {
        /// <summary>
        /// Window whose Dispatcher runs the message boxes and preview dialogs, and which owns those
        /// dialogs; the constructor leaves it null, so it must be assigned before any download
        /// error or "WnD" preview.
        /// </summary>
        public TeachingMainWindows plw;
        /// <summary>
        /// Preview mode: "WnD", the default, opens PerViewWindow dialogs here, while "CWV" and any
        /// other value hand previews to PreViewEvent subscribers. DownThumb and SWFAnd3DOption can
        /// set it back to "WnD", which changes the route for every later call.
        /// </summary>
        public string strViewType;

        /// <summary>
        /// Progress as text, "0" to "100" from download messages, or the error text "Network
        /// anomaly!" after a failed start; most writes take obj, and GetDownProce and
        /// FindComputerInfo read it.
        /// </summary>
        public string strdownProce;

        /// <summary>
        /// 秒表
        /// </summary>
        Stopwatch stopwatch;
        /// <summary>
        /// 记录重复下载
        /// </summary>
        bool bPPTOpen;

        /// <summary>
        /// Serializes the check-and-set of bPPTOpen in DownInfo. The lock is released once the
        /// worker thread starts, so bPPTOpen itself keeps downloads exclusive: DownInfo sets it
        /// true, and it is cleared when NotifyProce sees 100, on each failure path and by ExitDown.
        /// </summary>
        private readonly object pptOpenLock = new object();

        public delegate void DDownFinsh(DownMsg msg);

        /// <summary>
        /// Raised by NotifyProce with the message whose size reaches 100; the message carries the
        /// local file path in tag plus the caller's title, type and extra parameter.
        /// </summary>
        public DDownFinsh DownFinsh;

        /// <summary>
        /// 同步锁
        /// </summary>
        private Object obj;
        /// <summary>
        /// 下载进度是否已完成
        /// </summary>
        private Boolean bProce;

        /// <summary>
        /// Standard Win32 values: the GetWindowLong index of the window style and the child-window
        /// style bit.
        /// </summary>
        public const long WS_CHILD = 0x40000000L;
        public const int GWL_STYLE = -16;

        #region MyRegion
        /// <summary>
        /// 预览事件
        /// </summary>
        public event DPreView PreViewEvent;
        /// <summary>
        /// Raised only by SubjectToolsPreview in "CWV" mode, with the arguments still
        /// Base64-encoded.
        /// </summary>
        public event TlwSubjectPreViewDelete TlwSubjectPreViewEvent;

        public delegate void TlwSubjectPreViewDelete(string url, string imgurl, string ResTitel);
        /// <summary>
        /// What the resID slot holds depends on the caller: a decoded resource ID from FunView, a
        /// "URL#host#" site string from DwsView, the still-encoded tool URL from SubToolsOption, or
        /// an empty string from Evredor3DShow.
        /// </summary>
        public delegate void DPreView(string info, string type, string title, string resID);
        #endregion

        public PLWJsEvent()
        {
            // Starts in "WnD" mode with progress "0"; obj must exist before anything locks on it.
            strViewType = "WnD";
            strdownProce = "0";
            obj = new Object();
        }
        /// <summary>
        /// 获取预览类型
        /// </summary>
        /// <returns></returns>
        public string GetViewType()
        {
            return this.strViewType;
        }
        /// <summary>
        /// 获取下载进度
        /// </summary>
        /// <returns></returns>
        public string GetDownProce()
        {
            // Takes obj, the same lock that NotifyProce and DownFile take when they write the
            // progress.
            lock (obj)
            {
                return strdownProce;
            }
        }
        /// <summary>
        /// 终止下载
        /// </summary>
        public void ExitDown()
        {
            // Clearing the busy flag lets the next DownInfo start a download even while DSDownLoad
            // is still stopping the current one.
            bPPTOpen = false;
            DSDownLoad.ExitDownLoad();
        }
        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="type"></param>
        /// <param name="Base64Info"></param>
        /// <param name="Base64ResTitel"></param>
        public void DownInfo(string type, string Base64Info, string Base64ResTitel)
        {
            try
            {
                // Only the flag check and the start of the work run under the lock. DownFile
                // returns as soon as its thread starts, so a call made while that download runs
                // finds bPPTOpen true and is dropped without any message.
                lock (pptOpenLock)
                {
                    if (!bPPTOpen)
                    {
                        bPPTOpen = true;
                        InfoLog.write("日志路径" + type + "资源的Base64Info信息：" + Base64Info + "Base64ResTitel" + Base64ResTitel, true);
                        // Both arguments arrive Base64-encoded. For the Ipoa types the decoded
                        // Info goes to AddinPngHyperLinkAPI; for other types it is the file name
                        // to fetch.
                        string Info = StaticFunctionHelper.Base64ToStr(Base64Info);
                        string strResTitel = StaticFunctionHelper.Base64ToStr(Base64ResTitel);
                        if (type.Equals("Ipoa1") || type.Equals("IpoaAIO"))
                        {

                            AddResourceControl arc = new AddResourceControl();
                            arc.AddinPngHyperLinkAPI(Info, SourceType.TEST, strResTitel);
                            // The insert runs synchronously, so the flag is released straight
                            // away.
                            bPPTOpen = false;
                        }
                        else
                        {
                            // The flag stays set here; NotifyProce or a failure path in DownFile
                            // clears it.
                            this.DownFile(Info, strResTitel, type);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception releases the flag so that later calls are not blocked.
                bPPTOpen = false;
                InfoLog.write("JS下载" + ex.Message, true);
            }
        }

        /// <summary>
        /// 资源文件下载
        /// </summary>
        /// <param name="FileName"></param>
        public void DownFile(string FileName, string strResTitel, string restype, string appendparam = "")
        {
            try
            {
                // All checks and the download start run on a new thread so the JS call returns at
                // once, and each early exit below clears bPPTOpen. DwsView calls this method
                // directly, without the bPPTOpen check that DownInfo makes.
                Thread downThread = new Thread(() =>
                {
                    // Substring(0, 2) below needs at least two characters.
                    if (string.IsNullOrEmpty(FileName) || FileName.Length < 2)
                    {
                        InfoLog.write("资源文件名不合法:" + FileName, true);
                        bPPTOpen = false;
                        return;
                    }
                    // The first two characters name the subfolder: "ab12.ppt" is stored as
                    // <MaterialPath>\ab\ab12.ppt and fetched from .../ab/ab12.ppt.
                    string subFolder = FileName.Substring(0, 2);//文件的区分确定

                    string strDownPath = SystemConfigInfo.s_MaterialPath + @"\" + subFolder;//下载路径
                    //创建文件名
                    string downLoadPath = strDownPath + @"\" + FileName;//真实的文件路径
                    try
                    {
                        // Both checks resolve ".." segments. A name such as "..\x" gives the
                        // subfolder "..", which resolves outside the material folder and is
                        // rejected before anything is created or deleted.
                        if (!IsInsideFolder(SystemConfigInfo.s_MaterialPath + @"\", strDownPath) || !IsInsideFolder(strDownPath, downLoadPath))
                        {
                            InfoLog.write("资源文件路径不在资源目录内:" + downLoadPath, true);
                            bPPTOpen = false;
                            return;
                        }
                        if (!Directory.Exists(strDownPath))
                        {
                            Directory.CreateDirectory(strDownPath);
                        }
                        if (File.Exists(downLoadPath))
                        {
                            // A .ppt, .jpg or .swf file that is already present without its ".3d"
                            // companion is deleted so that it is fetched again; a file that has
                            // the companion is left in place. The extension test matches anywhere
                            // in the path, not only at the end.
                            if (downLoadPath.LastIndexOf(".ppt") != -1 || downLoadPath.LastIndexOf(".jpg") != -1 || downLoadPath.LastIndexOf(".swf") != -1)
                            {
                                if (!File.Exists(downLoadPath + ".3d"))
                                {
                                    try
                                    {
                                        File.Delete(downLoadPath);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除文件报错:" + ex.Message + " 文件路径" + downLoadPath, true);

                                        // A failed delete clears the flag but does not stop the
                                        // method; it carries on with the file still present.
                                        bPPTOpen = false;
                                    }

                                }
                            }
                        }
                        // A file still present without a ".3d" companion is reported complete
                        // without a download, unless its path contains ".ppt" and not ".swf". A
                        // file that has the companion always falls through to a fresh download.
                        if (File.Exists(downLoadPath) && !File.Exists(downLoadPath + ".3d"))
                        {
                            if (!downLoadPath.Contains(".ppt") || downLoadPath.LastIndexOf(".swf") != -1)
                            {
                                lock (obj)
                                {
                                    strdownProce = "100";
                                }

                                DownMsg msg = new DownMsg();
                                msg.size = 100;
                                msg.tag = downLoadPath;
                                msg.strfilename = strResTitel;
                                msg.strResType = restype;
                                msg.AppendParam = appendparam;
                                // NotifyProce with size 100 raises DownFinsh and clears bPPTOpen,
                                // just as a finished download would.
                                NotifyProce(msg);
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("下载文件检查报错:" + ex.Message, true);
                        InfoLog.write("资源文件路径处理失败:" + ex.Message, true);
                        bPPTOpen = false;
                        return;
                    }

                    string guid = Guid.NewGuid().ToString();//任务ID
                    DateTime date = System.DateTime.Now;
                    string downUrl = "";
                    if (SystemConfigInfo.s_isCloud)
                    {
                        downUrl = SystemConfigInfo.s_oss_down_url + "/" + SystemConfigInfo.s_resource_path + "/" + subFolder + "/" + FileName;
                    }
                    else
                    {
                        downUrl = SystemConfigInfo.s_server + "/" + SystemConfigInfo.s_resource_path + "/" + subFolder + "/" + FileName;
                    }

                    InfoLog.write("SourceUpLoadError部分downUrl信息：" + downUrl, true);

                    DownloadProgressListener dpl = new DownloadProgressListener();
                    // Each progress message from this download is routed to NotifyProce.
                    dpl.doSendMsg += new DownloadProgressListener.dlgSendMsg(NotifyProce);


                    // Reset before the start: progress goes back to "0" and the bProce latch
                    // reopens, so the new download's messages replace the 100 left by the previous
                    // one.
                    lock (obj)
                    {
                        strdownProce = "0";
                    }
                    bProce = false;

                    // A non-empty return is an error text. On success the thread ends here and
                    // NotifyProce handles completion.
                    string err = DSDownLoad.StartDown(downUrl, downLoadPath, 4, "", guid, date, dpl, strResTitel, restype, appendparam);
                    if (!string.IsNullOrEmpty(err))
                    {
                        // This code runs on the worker thread, so the message box is marshalled to
                        // plw's UI thread.
                        plw.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                        {
                            StaticFunctionHelper.MyMessageBox(err, plw);
                        }));
                        // Replacing the number with an error text lets the polling page see the
                        // failure.
                        this.strdownProce = "Network anomaly!";
                        bPPTOpen = false;
                        return;
                    }
                });
                downThread.Start();
            }
            catch (Exception ex)
            {

                InfoLog.write("DownFile方法" + ex.Message, true);

            }

        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            // Both sides are expanded to full paths, which resolves ".." and relative parts. The
            // root gets a trailing separator so that a sibling such as C:\Mat2\a does not count as
            // inside C:\Mat. Example: folder C:\Mat\ and path C:\Mat\ab\..\..\x give C:\x, which
            // does not start with C:\Mat\, so the result is false. The comparison ignores case.
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 通知下载进度
        /// </summary>
        /// <param name="msg"></param>
        private void NotifyProce(DownMsg msg)
        {
            try
            {
                lock (obj)
                {
                    // bProce latches once "100" is written, so later messages from the same run
                    // cannot lower the shown progress; DownFile reopens the latch before each new
                    // download.
                    if (!bProce)
                    {
                        this.strdownProce = msg.size.ToString();
                        if (this.strdownProce == "100")
                        {
                            bProce = true;
                        }
                    }

                }
                // Completion is judged from msg.size outside the latch, so every message of size
                // 100 raises DownFinsh. A size outside the short range throws and is only logged.
                if (Convert.ToInt16(msg.size) == 100)
                {
                    DownFinsh(msg);
                    bPPTOpen = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("资源下载通知进度失败" + ex.Message, true);
            }
        }
        /// <summary>
        /// 查询客户端信息
        /// </summary>
        public void FindComputerInfo(IJavascriptCallback javascriptCallback)
        {
            // Sends the current progress string to the page callback from a pool task. The method
            // returns before the callback runs, and the using block disposes the callback once the
            // call has finished.
            Task.Factory.StartNew(async () =>
            {
                using (javascriptCallback)
                {
                    await javascriptCallback.ExecuteAsync(this.strdownProce);
                }
            });
        }

        /// <summary>
        /// 资源预览
        /// </summary>
        /// <param name="type">资源类型</param>
        /// <param name="Base64Info">资源文件</param>
        /// <param name="Base64ResTitel">资源标题</param>
        /// <param name="resID">资源ID</param>
        public void FunView(string type, string Base64Info, string Base64ResTitel, string resID)
        {
            try
            {
                // Info stays Base64 for every type except Ipoa1 and IpoaAIO, and StartView embeds
                // that encoded text in the preview page's RunData call.
                string Info = Base64Info;
                string title = StaticFunctionHelper.Base64ToStr(Base64ResTitel);
                string strDowninfo = StaticFunctionHelper.Base64ToStr(resID);
                InfoLog.write("预览的资源类型" + type + "标题" + title + "资源ID信息" + strDowninfo, true);
                // In "WnD" mode the preview opens as a dialog here. In any other mode it goes to
                // PreViewEvent, and nothing happens when no handler is attached.
                if (this.strViewType == "WnD")
                {
                    if (type.Equals("Ipoa1") || type.Equals("IpoaAIO"))
                    {
                        string strInfo = StaticFunctionHelper.Base64ToStr(Info);
                        StartView(strInfo, type, title, strDowninfo);
                    }
                    else
                    {
                        StartView(Info, type, title, strDowninfo, "");
                    }
                }
                else
                {
                    if (PreViewEvent != null)
                    {
                        if (type.Equals("Ipoa1") || type.Equals("IpoaAIO"))
                        {
                            string strInfo = StaticFunctionHelper.Base64ToStr(Info);
                            PreViewEvent(strInfo, type, title, strDowninfo);
                        }
                        else
                        {
                            PreViewEvent(Info, type, title, strDowninfo);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                InfoLog.write("PLWJsEvent中预览方法" + ex.Message, true);

            }
        }

        private void StartView(string info, string type, string title, string resID,string imgPath="")
        {
            // Background priority queues the dialog behind pending UI work; ShowDialog then blocks
            // inside this callback until the user closes the window.
            plw.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (ThreadStart)(() =>
            {
                try
                {
                    PerViewWindow pw = null;
                    // For Ipoa types the given text is the page address. Other types load the
                    // shared preview page and pass info to its RunData function, inserted as-is
                    // between double quotes.
                    if (type.Equals("Ipoa1") || type.Equals("IpoaAIO"))
                    {
                        pw = new PerViewWindow()
                        {
                            strURL = info
                        };
                    }
                    else
                    {
                        pw = new PerViewWindow()
                        {
                            strURL = StaticURL.strPreViewURL,
                            strJS = "RunData(\"" + info + "\")"
                        };
                    }
                    pw.strTitle = title;
                    pw.strDowninfo = resID;
                    pw.strType = type;
                    pw.OwnerWindow = plw;
                    // imgPath is empty except when SWFAnd3DOption passes the local thumbnail file.
                    pw.strImgPath= imgPath;
                    pw.ShowDialog();
                    pw.UpdateLayout();
                }
                catch (Exception ex)
                {

                    InfoLog.write("开始预览方法" + ex.Message, true);

                }
            }));
        }

        /// <summary>
        /// 3d预览方法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="titleEncode"></param>
        /// <param name="linkUrlEncode"></param>
        /// <param name="imgpath">缩略图路径</param>
        public void Evredor3DShow(string type, string titleEncode, string linkUrlEncode, string imgpath)
        {
            string strlinkUrl = linkUrlEncode;
            // Ipoa3 shows a preview only in "CWV" mode and does nothing in any other mode. Ipoa3i
            // inserts a 3D resource with its thumbnail. Every other type is ignored.
            if (type.Equals("Ipoa3"))  //一个是预览
            {
                if (this.strViewType == "CWV")
                {
                    // PreViewEvent is raised on the UI thread.
                    plw.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                    {
                        PreViewEvent(strlinkUrl, type, titleEncode, "");
                    }));
                }
            }
            else if (type.Equals("Ipoa3i")) //一个是插入
            {
                try
                {
                    //弹出插入
                    AddResourceControl pai = new AddResourceControl();

                    InfoLog.write("插入前的数据" + titleEncode + "strTitel=" + titleEncode, true);
                    pai.AddinDWSImageHyperLinkAPI(strlinkUrl,imgpath, SourceType.HTML3D,titleEncode);

                }
                catch (Exception ex)
                {
                    InfoLog.write("3D插入HandleWindow" + ex.Message, true);
                }
            }
        }

        /// <summary>
        /// 打开html预览
        /// </summary>
        /// <param name="type"></param>
        /// <param name="titleEncode"></param>
        /// <param name="linkUrlEncode"></param>
        public void Html5View(string type, string titleEncode, string linkUrlEncode)
        {
        }



        /// <summary>
        /// DWS资源打开
        /// </summary>
        /// <param name="type"></param>
        /// <param name="Base64Info"></param>
        /// <param name="Base64ResTitel"></param>
        /// <param name="guid"></param>
        /// <param name="URL"></param>

        public void DwsView(string type, string Base64Info, string Base64ResTitel, string guid, string URL)
        {
            try
            {
                string strtype = type;
                string Info = Base64Info;
                // Base64Info and Base64ResTitel are decoded here, and guid and URL only in the
                // last branch. strUrl joins the raw guid and URL with "#" and travels with the
                // download as its extra parameter.
                string Data = StaticFunctionHelper.Base64ToStr(Info);  //swf或者dws的路径
                string title = StaticFunctionHelper.Base64ToStr(Base64ResTitel);
                string strUrl = guid + "#" + URL;
                
                

                // DWS and SWF resources are recognized by comparing type with the configured IDs
                // and are fetched through DownFile. The decoded Data is the file name, and strUrl
                // reaches DownFinsh handlers through DownMsg.AppendParam.
                if (strtype.Equals(SettingConfig.GetResoueceID(ResourceType.DWS)))
                {
                    InfoLog.write("DWS预览的数据" + strtype + "info= " + Data + " 标题=" + title + "URL=" + strUrl, true);
                    //如果是线上资源  但是本地没有，反向加载
                    DownFile(Data, title, type, strUrl);
                }
                else if (strtype.Equals(SettingConfig.GetResoueceID(ResourceType.SWF)))
                {
                    InfoLog.write("SWF预览的数据" + strtype + "info= " + Data + " 标题=" + title + "URL=" + strUrl, true);
                    DownFile(Data, title, type, strUrl);
                }
                else
                {
                    // Other types build a site string from the decoded URL and host, so URL "U"
                    // and host "H" give "U#H#"; Info stays encoded.
                    string strHostName = StaticFunctionHelper.Base64ToStr(guid);
                    string strSiteurl = StaticFunctionHelper.Base64ToStr(URL)  +"#" + strHostName + "#" ?? "";
                    // Modes other than "WnD" and "CWV" show no preview here.
                    if (this.strViewType == "WnD")
                    {
                        StartView(Info, type, title, strSiteurl, "");
                    }
                    else if (this.strViewType == "CWV")
                    {
                        PreViewEvent(Info, type, title, strSiteurl);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Dws预览失败:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 插入DWS
        /// </summary>
        /// <param name="type"></param>
        /// <param name="Base64Info"></param>
        /// <param name="Base64ResTitel"></param>
        /// <param name="guid"></param>
        /// <param name="URL"></param>
        public void DwsInsert(string type, string Base64Info, string Base64ResTitel, string guid, string URL)
        {
            try
            {
                AddResourceControl arc = new AddResourceControl();
                string OSSURL = StaticFunctionHelper.Base64ToStr(URL);
                string strHostName = StaticFunctionHelper.Base64ToStr(guid);

                string title = StaticFunctionHelper.Base64ToStr(Base64ResTitel);
                // Same "URL#host#" layout as in DwsView. The type only chooses the source type of
                // the inserted link, and every non-DWS type is inserted as SWF.
                string strSiteurl = OSSURL +"#" + strHostName + "#";
                InfoLog.write("插入数据" + strHostName + "标题" + title + "网址" + strSiteurl, true);
                //做个判断判断是DWS还是SWF

                if (type.Equals(SettingConfig.GetResoueceID(ResourceType.DWS)))
                {
                    arc.AddinPngHyperLinkAPI(strSiteurl, SourceType.DWS, title);
                }else
                {
                    arc.AddinPngHyperLinkAPI(strSiteurl, SourceType.SWF, title);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("插入DWS错误:" + ex.Message, true);
            }
        }

        #region 公共工具
        /// <summary>
        /// 选课工具
        /// </summary>
        /// <param name="url">选课超链接</param>
        public void SubjectTools(string url,string imgurl, string ResTitel)
        {
            try
            {
                // Only decodes and logs the three arguments; it does nothing else.
                InfoLog.write("获取的选课的url=" + url + "标题=" + ResTitel +"缩略图"+imgurl, true);
                string StrUrl = StaticFunctionHelper.Base64ToStr(url);
                string StrImgurl= StaticFunctionHelper.Base64ToStr(imgurl);
                string StrTitle = StaticFunctionHelper.Base64ToStr(ResTitel);
                InfoLog.write("抓取后的Base64转换的url=" + StrUrl + "标题=" + StrTitle+"缩略图"+ StrImgurl, true);

            }
            catch (Exception ex)
            {
                InfoLog.write("选课工具打开:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 选课预览和插入工具
        /// </summary>
        /// <param name="url">选课超链接</param>
        public void SubjectToolsPreview(string url, string imgurl, string ResTitel)
        {
            try
            {

                InfoLog.write("预览工具获取的url=" + url + "标题=" + ResTitel, true);
                string StrUrl = StaticFunctionHelper.Base64ToStr(url);
                string StrTitle = ResTitel;
                string tmpimgurl = StaticFunctionHelper.Base64ToStr(imgurl);
                string StrImgurl = StaticFunctionHelper.Base64ToStr(StrTitle);
                InfoLog.write("预览工具抓取后的Base64转换的url=" + StrUrl + "标题=" + StrImgurl, true);
                // In "CWV" mode the event receives the original, still-encoded arguments; the
                // decoded values above are only logged.
                if (this.strViewType == "CWV")
                {
                    TlwSubjectPreViewEvent(url, imgurl, ResTitel);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("选课工具打开:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 下载文件选项操作
        /// </summary>
        public void SubToolsOption(string thumbUrl, string toolUrl, string restype, string title, string info, string optionType)
        {
            // thumbUrl, toolUrl and title are decoded; info and optionType are used as given.
            string StrThumbUrl = StaticFunctionHelper.Base64ToStr(thumbUrl);
            string StrToolUrl = StaticFunctionHelper.Base64ToStr(toolUrl);
            string StrTitle = StaticFunctionHelper.Base64ToStr(title);
            //下载的是缩略图
            if (this.strViewType.Equals("WnD"))
            {
                // In "WnD" mode the thumbnail is fetched first, and DownThumb then previews or
                // inserts.
                DownThumb(StrThumbUrl, StrToolUrl, restype,StrTitle, info, optionType);
            }
            else if (PreViewEvent != null)
            {
                //预览和插入操作
                if (restype.Equals(SettingConfig.GetResoueceID(ResourceType.PIC), StringComparison.OrdinalIgnoreCase))
                {
                    // With subscribers attached, picture resources preview info itself. Both
                    // branches pass the still-encoded toolUrl in the resID slot.
                    PreViewEvent(info, restype, StrTitle, toolUrl);
                }
                else
                {
                    // Every other type previews the decoded tool URL.
                    PreViewEvent(StrToolUrl, restype, StrTitle, toolUrl);
                }
            }
        }

        /// <summary>
        /// 小工具下载缩略图-直接弹出
        /// </summary>
        /// <param name="thumbUrl"></param>
        private void DownThumb(string thumbUrl, string toolUrl, string type, string title, string info, string optionType)
        {
            try
            {
                // The local name is the text after the last "/": ".../t/abc.png" gives "abc.png",
                // and a URL with no "/" keeps the whole string.
                string imageGuid = thumbUrl.Substring(thumbUrl.LastIndexOf("/") + 1);//获取下载需要的名称
                //获取路径地址
                string strFolderPath = SystemConfigInfo.s_MaterialPath + @"\" + @"09";
                // No separator is added, so "abc.png" becomes <MaterialPath>\09abc.png, a file
                // directly in the material folder; the containment check below tests that path.
                string filePath = strFolderPath + imageGuid;
                if (!IsInsideFolder(SystemConfigInfo.s_MaterialPath + @"\", filePath))
                {
                    InfoLog.write("缩略图路径不在资源目录内:" + filePath, true);
                    return;
                }

                try
                {
                    if (!Directory.Exists(strFolderPath)) Directory.CreateDirectory(strFolderPath);
                    //判断文件是否存在
                    if (File.Exists(filePath))
                    {
                        // An existing thumbnail is used without a download, and the view type is
                        // forced to "WnD" for this call and every later one.
                        this.strViewType = "WnD";
                        SWFAnd3DOption(info, type, title, toolUrl, filePath, optionType);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("下载缩略图路径创建文件判断报错" + ex.Message, true);
                    InfoLog.write("下载缩略图路径创建文件报错" + ex.Message, true);
                }

                string guid = Guid.NewGuid().ToString();//任务ID
                DateTime date = System.DateTime.Now;
                string downUrl = "";
                downUrl = thumbUrl;
                InfoLog.write("下载缩略图Base64:" + downUrl, true);
                DownloadProgressListener dpl = new DownloadProgressListener();
                dpl.doSendMsg += new DownloadProgressListener.dlgSendMsg(NotifyProce);
                // Progress messages go to NotifyProce as for resource downloads, so reaching 100
                // also raises DownFinsh and clears bPPTOpen.
                string err = DSDownLoad.StartDown(downUrl, filePath, 4, "", guid, date, dpl,title,type);
                if (!string.IsNullOrEmpty(err))
                {
                    plw.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                    {
                        StaticFunctionHelper.MyMessageBox(err, plw);
                    }));
                    return;
                }
                else
                {
                    // Runs as soon as StartDown returns without an error text.
                    SWFAnd3DOption(info, type, title, toolUrl, filePath, optionType);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("下载缩略图失败:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 判断swf和3D中做操作
        /// </summary>
        /// <param name="info"></param>
        /// <param name="restype"></param>
        /// <param name="title"></param>
        /// <param name="toolUrl"></param>
        /// <param name="imgfile"></param>
        /// <param name="optionType"></param>
        private void SWFAnd3DOption(string info, string restype, string title, string toolUrl, string imgfile, string optionType)
        {
            AddResourceControl pai = new AddResourceControl();
            // Ipos resources preview or insert according to optionType. Ipoht switches to "WnD"
            // and hands over to Evredor3DShow with the local thumbnail. Other types do nothing.
            if (restype.Equals("Ipos"))
            {
                if (optionType.Equals("Ipoa3"))
                {
                    StartView(info, restype, title, toolUrl, imgfile);
                }
                else if (optionType.Equals("Ipoa3i"))
                {
                    pai.AddinDWSImageHyperLinkAPI(toolUrl,imgfile, SourceType.SWF, title);
                }
            }else if (restype.Equals("Ipoht"))
            {
                // The mode has just been set to "WnD", so Evredor3DShow's Ipoa3 branch does
                // nothing and only an Ipoa3i insert has an effect on this path.
                this.strViewType = "WnD";
                Evredor3DShow(optionType, title, toolUrl, imgfile);
            }
        }
        #endregion

        /// <summary>
        /// 判断资源是否已下载完成
        /// </summary>
        /// <param name="filiGUID">资源文件名</param>
        /// <param name="resType">资源类型</param>
        /// <returns></returns>
        public string IsShowPrece(string filiGUID, string resType)
        {
            string strShow = "false";
            // Returns "true" only when the file exists under its two-character subfolder and has
            // no ".3d" companion; Ipoh5, Ipol and Ipom always give "false".
            if (resType.Equals("Ipoh5") || resType.Equals("Ipol") || resType.Equals("Ipom"))
            {
                strShow = "false";
            }
            else
            {
                // A name shorter than two characters throws here, and nothing in this method
                // catches it.
                string subFolder = filiGUID.Substring(0, 2);
                string filePath = SystemConfigInfo.s_MaterialPath + @"\" + subFolder + @"\" + filiGUID;
                string tagPath = filePath + ".3d";
                if (File.Exists(filePath) && File.Exists(tagPath))
                {
                    strShow = "false";
                }
                else if (!File.Exists(filePath))
                {
                    strShow = "false";
                }
                else if (File.Exists(filePath) && !File.Exists(tagPath))
                {
                    strShow = "true";
                }
            }
            return strShow;
        }

    }
}
