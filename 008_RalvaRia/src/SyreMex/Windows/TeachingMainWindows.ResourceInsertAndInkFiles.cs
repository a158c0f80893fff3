/*
 * Handles resource files that arrive from download callbacks in the main teaching window. Each
 * file is copied into its own folder under the material path and passed to AddResourceControl, or
 * to other handlers, according to its resource type string. The same window also reacts to state
 * codes from the vote, in-class test, picture collection and picture sharing buttons, which it
 * receives through the static ManageValnoLioEvent instance once SetEvents has run. Those handlers
 * share CurrntFun and the per-feature state fields. The last methods save and load m_inkcanvas
 * strokes, either from files named by a page index or from the in-memory m_strokesarray.
 */
using CefSharp;
using LorreLix;
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.DsCommModel;
using RalvaRia.CalteLor.Hander;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.VSTOEditer;
using RalvaRia.Enumeration;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Interop;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows
{
    public partial class TeachingMainWindows : Window
    {
        /// <summary>
        /// Creates the two script-event objects and connects their events to handlers in this
        /// window. plwjs is given this window and the view type "subject", and its DownFinsh
        /// callback is set to SubjectNotifyProce, so finished subject downloads go there. Any
        /// exception is only logged.
        /// </summary>
        private void Subject_broswer_EndLoad()
        {
            try
            {
                SZJSEvent szJS = new SZJSEvent();
                szJS.ViewFileEvent += new SZJSEvent.dViewFile(SzJS_ViewFileEvent);
                szJS.ExitLoginEvent += new SZJSEvent.dExitLogin(SzJS_ExitLoginEvent);

                PLWJsEvent plwjs = new PLWJsEvent();
                plwjs.plw = this;
                plwjs.strViewType = "subject";
                plwjs.PreViewEvent += new PLWJsEvent.DPreView(PLWJsEvent_PreViewEvent);
                plwjs.DownFinsh = new PLWJsEvent.DDownFinsh(SubjectNotifyProce);

            }
            catch (Exception ex)
            {
                InfoLog.write("专题库：subject_broswer_EndLoad()，错误:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Treats msg.tag as the source file path. For example, tag "C:/res/abc.docx" gives suffix
        /// ".docx" and resid "abc", so the file is copied to
        /// &lt;MaterialPath&gt;\abc/&lt;guid&gt;/&lt;strfilename&gt;.docx. A tag with no "." makes
        /// LastIndexOf return -1, Substring then throws, and the outer catch logs the error.
        /// </summary>
        private void SubjectNotifyProce(MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                // A fresh GUID folder per download means the copy target does not yet exist, so
                // File.Copy, which does not overwrite, can succeed even when the same resource is
                // inserted again.
                string downid = Guid.NewGuid().ToString();

                string suffix = msg.tag.Substring(msg.tag.LastIndexOf("."));

                // The Remove cuts at the last ".", and the Substring starts after the last "/" of
                // the full tag, which is the same position as long as that "/" comes before the
                // extension dot.
                string resid = msg.tag.Remove(msg.tag.LastIndexOf(".")).Substring(msg.tag.LastIndexOf("/") + 1);

                // Windows accepts the mix of "\" and "/" separators in this path.
                string dfgName = SystemConfigInfo.s_MaterialPath + @"\" + resid + "/" + downid;

                string savefile = dfgName + "/" + msg.strfilename + suffix;

                if (!Directory.Exists(dfgName))
                {
                    Directory.CreateDirectory(dfgName);
                }
                
                AddResourceControl dsinter;

                try
                {

                    // Tags that carry the course-type flag keep the source's own file name instead
                    // of strfilename plus suffix.
                    if (msg.tag.Contains(ConstantVariable.m_Coursetypefileflag))
                    {
                        savefile = dfgName + @"/" + msg.tag.Substring(msg.tag.LastIndexOf("/") + 1);
                        File.Copy(msg.tag, savefile);
                    }
                    else
                    {
                        File.Copy(msg.tag, savefile);
                    }
                }
                catch (Exception ex)
                {
                    // A failed copy is only logged. Execution continues, and the type dispatch
                    // below still receives savefile.
                    InfoLog.write("资源插入：" + ex.Message, true);
                }
                                    
                // Stores the local path in the shared StaticVariableEnum.jsUploadModel so other
                // code can read where the last subject resource was placed.
                StaticVariableEnum.jsUploadModel.Localfilepath = savefile;

                dsinter = new AddResourceControl();
                // Matching here uses exact Equals. A type that matches no branch, or "ppt",
                // inserts nothing in this method. Document-like types (word, excel, text, zip,
                // exe, other) are inserted as a PNG hyperlink, while media types use their own
                // insert calls.
                if (msg.strResType.Equals("word"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.WORD, msg.strfilename);
                }
                else if (msg.strResType.Equals("excel"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.EXCEL, msg.strfilename);
                }
                else if (msg.strResType.Equals("text"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.TXT, msg.strfilename);
                }
                else if (msg.strResType.Equals("zip"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.ZIP, msg.strfilename);
                }
                else if (msg.strResType.Equals("exe"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.EXE, msg.strfilename);
                }
                else if (msg.strResType.Equals("other"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.QT, msg.strfilename);
                }
                else if (msg.strResType.Equals("ppt"))
                {
                }
                else if (msg.strResType.Equals(CoursTypeEnum.CT_IMAGE))
                {
                    //图片
                    dsinter.InsertImageAPI(savefile, SourceType.IMG, new Rect(0, 0, 580, 380));
                }
                else if (msg.strResType.Equals(CoursTypeEnum.CT_MP3))
                {
                    dsinter.InsertAudioAPI(savefile, SourceType.MP3, msg.strfilename);
                }
                else if (msg.strResType.Equals(CoursTypeEnum.CT_MP4))
                {
                    dsinter.InsertMedieAPI(savefile, SourceType.MP4, msg.strfilename);
                }
                else if (msg.strResType.Equals(CoursTypeEnum.CT_SWF))
                {
                    dsinter.InsertDwsOrSwfAPI(savefile, SourceType.SWF, msg.strfilename);
                }
                else if (msg.strResType.Equals(CoursTypeEnum.CT_SUBJECTTOOLS))

                {
                    dsinter.InsertSujectToolAPI(savefile, msg.strfilename);
                }
                else if (msg.strResType.Equals("web"))//网页类资源
                {

                    // Posted with BeginInvoke, so this method returns before the file is opened.
                    // Process.Start on a file path opens it with its associated program.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        System.Diagnostics.Process.Start(savefile);//打开网页
                    }));

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("专题库-插入资源：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Decodes the URL, image URL and title from Base64. A malformed Base64 string throws, and
        /// the error is logged under the lesson preview name.
        /// </summary>
        private void TlwSubjectPreView(string url, string imgurl, string ResTitel)
        {
            try
            {
                string nurl = StaticFunctionHelper.Base64ToStr(url);
                string ntitle = ResTitel;
                string nimgurl = StaticFunctionHelper.Base64ToStr(imgurl);
                string ndesc = StaticFunctionHelper.Base64ToStr(ntitle);

                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {

                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("教师资源：lesson_PreViewEvent()，错误" + ex.Message, true);
            }
        }

        private void PLWJsEvent_PreViewEvent(string info, string type, string title,string resID)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (type == "web"&&CommonFunction.IsDownLoadWebData(title))
                {
                    Uri weburi;
                    if (Uri.TryCreate(info, UriKind.Absolute, out weburi)
                        && (weburi.Scheme == Uri.UriSchemeHttp || weburi.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(weburi.AbsoluteUri);//打开网页
                    }
                    else
                    {
                        InfoLog.write("网页资源地址无效:" + info, true);
                    }
                }
            }));
        }

        /// <summary>
        /// 关闭wps启动ppt
        /// </summary>
        private bool StartExeToPPT(string filePath, string guid)
        {
            // Builds a JszsModel holding guid, the file path and an empty xml_data, then
            // serialises it to JSON and Base64. The result is passed to ExeToPPT.exe under an
            // argument name chosen by the courseware type. For any other courseware type the tool
            // starts with no arguments. WaitForExit blocks the calling thread until the tool ends.
            // The method returns false only when starting or waiting throws.
            try
            {
                string xml_data = "";
                JszsModel js = new JszsModel();
                js .guid = guid;
                js.file_path = filePath;
                js.xml_data = xml_data;
                
                Process videoLoader = new Process();
                // s_Path is concatenated directly, so it must already end with a path separator.
                videoLoader.StartInfo.FileName = SystemConfigInfo.s_Path + @"plugins\ExeToPPT\ExeToPPT.exe";
                if (SystemConfigInfo.m_courseware_type==CoursewareType.MicrosoftOffice)
                {
                    videoLoader.StartInfo.Arguments = "--office_data_base64=" + StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(js));
                }
                else if (SystemConfigInfo.m_courseware_type==CoursewareType.WPS)
                {
                    videoLoader.StartInfo.Arguments ="--data_base64="+StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(js));
                }
                videoLoader.Start();
                videoLoader.WaitForExit();
            }
            catch (Exception ex)
            {
                InfoLog.write("启动ExeToPPT错误:" + ex.Message + "错误信息:" + ex.StackTrace, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same copy-then-insert flow as SubjectNotifyProce, but the folder is
        /// &lt;MaterialPath&gt;\&lt;guid&gt; with no resource-id level. Types are matched with
        /// Contains, so the first branch whose word appears in strResType wins. For example,
        /// "excel_word" takes the word branch.
        /// </summary>
        private void LessionNotifyProce(MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                string downid = Guid.NewGuid().ToString();

                string suffix = msg.tag.Substring(msg.tag.LastIndexOf("."));

                string dfgName = SystemConfigInfo.s_MaterialPath + @"\" + downid;

                string savefile = dfgName + "/" + msg.strfilename + suffix;

                if (!Directory.Exists(dfgName))
                {
                    Directory.CreateDirectory(dfgName);
                }
                
                AddResourceControl dsinter;

                try
                {

                    if (msg.tag.Contains(ConstantVariable.m_Coursetypefileflag))
                    {
                        savefile = dfgName + @"/" + msg.tag.Substring(msg.tag.LastIndexOf("/") + 1);
                        File.Copy(msg.tag, savefile);
                    }
                    else
                    {
                        File.Copy(msg.tag, savefile);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("资源插入：" + ex.Message, true);
                }
                
                dsinter = new AddResourceControl();
                if (msg.strResType.Contains("word"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.WORD, msg.strfilename);
                }
                else if (msg.strResType.Contains("excel"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.EXCEL, msg.strfilename);
                }
                else if (msg.strResType.Contains("text"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.TXT, msg.strfilename);
                }
                else if (msg.strResType.Contains("zip"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.ZIP, msg.strfilename);
                }
                else if (msg.strResType.Contains("exe"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.EXE, msg.strfilename);
                }
                else if (msg.strResType.Contains("other"))
                {
                    dsinter.AddinPngHyperLinkAPI(savefile, SourceType.QT, msg.strfilename);
                }
                else if (msg.strResType.Contains("ppt"))
                {
                    // For PowerPoint the order matters. Office is first told to create a new
                    // document, then ExeToPPT runs to completion because StartExeToPPT waits for
                    // it, and only then is Init_Leave_PPT sent with the saved path.
                    PreLessonAssistantHandler.SendMessageToOffice("CreateNew", "");
                    StartExeToPPT(savefile, "");
                    PreLessonAssistantHandler.SendMessageToOffice("Init_Leave_PPT", savefile);
                    
                }
                else if (msg.strResType.Contains(CoursTypeEnum.CT_IMAGE))
                {
                    
                    //图片
                    dsinter.InsertImageAPI(savefile, SourceType.IMG, new Rect(0, 0, 580, 380));
                }
                else if (msg.strResType.Contains(CoursTypeEnum.CT_MP3))
                {
                    dsinter.InsertAudioAPI(savefile, SourceType.MP3, msg.strfilename);
                }
                else if (msg.strResType.Contains(CoursTypeEnum.CT_MP4))
                {
                    dsinter.InsertMedieAPI(savefile, SourceType.MP4, msg.strfilename);
                }
                else if (msg.strResType.Contains(CoursTypeEnum.CT_SWF))
                {
                    dsinter.InsertDwsOrSwfAPI(savefile, SourceType.SWF, msg.strfilename);
                }
                else if (msg.strResType.Contains(CoursTypeEnum.CT_SUBJECTTOOLS))

                {
                    dsinter.InsertSujectToolAPI(savefile, msg.strfilename);
                }
                else if (msg.strResType.Equals(CoursTypeEnum.CT_DSEK))
                {
                    // AppendParam is deserialised as a JsUploadModel. A null result is replaced
                    // with an empty model, so the fields set below always have a target.
                    JsUploadModel jsinfo = (JsUploadModel)StaticFunctionHelper.Serializerjson(msg.AppendParam, typeof(JsUploadModel));
                    if (jsinfo == null)
                        jsinfo = new JsUploadModel();
                    jsinfo.Resourceid = downid + "." + suffix;//资源Id
                    jsinfo.Resourcename = msg.strfilename;
                    jsinfo.Localfilepath = savefile;

                    // The filled model is passed to the owner window as Base64-encoded JSON.
                    String base64url = StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(jsinfo));

                    OwnerWindow.ShowDsekFromEvreDor("", base64url);
                    
                }

                // Runs after every branch, including types that matched nothing. Invoke waits for
                // the UI thread to clear the panels of every m_allpklist entry before this method
                // returns.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    m_allpklist.ForEach(p => { p.Panel.Clear(); });
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("课堂版资源插入：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Each call adds another subscription to the static instance, so calling it twice would
        /// make each click handler run twice per event.
        /// </summary>
        private void SetEvents()
        {
            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickVoteEvent += new ManageValnoLioEvent.ClickVoteDelegate(ClickVoteEvent);
            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestionEvent += new ManageValnoLioEvent.ClickFileManageDelegate(ClickQuestionEvent);
            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPicEvent += new ManageValnoLioEvent.ClickFileManageDelegate(ClickCollectPicEvent);
            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePicEvent += new ManageValnoLioEvent.ClickFileManageDelegate(ClickSharePicEvent);
        }

        /// <summary>
        /// 得到当前终端的交互软件监听状态
        /// </summary>
        public void RefreshListencareState()
        {

            try
            {

                // Reads the shared connection flag of the interactive software from the static
                // SysInfoData instance.
                if (SysInfoData.m_staticsysinfodata.m_connectinteractser) //在交互软件在线
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        
                    }));
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("获取交互软件监听状态：" + ex.Message, true);
            }

        }
        /// <summary>
        /// 投票定义
        /// </summary>
        private void ClickVoteEvent(byte state)
        {
            // State codes: 0 resets m_votestate and CurrntFun. 1 only sets m_votestate. 2 shows
            // the vote dialog and sets CurrntFun to "vote". 3 hides the dialog and leaves
            // CurrntFun as it is. Any other value is ignored. Invoke is used so the visibility
            // change runs on the UI thread whichever thread raised the event.
            try
            {
                if (state == 0)
                {
                    Trace.WriteLine("关闭为投票");
                    m_votestate = 0;
                    CurrntFun = "";
                }
                else if (state == 1)
                {
                    m_votestate = 1;
                }
                else if (state == 3)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        ShowDialogWindow.VoteDialogWindow.Visibility = Visibility.Collapsed;
                    }));

                }
                else if (state == 2)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        ShowDialogWindow.VoteDialogWindow.Visibility = Visibility.Visible;
                    }));

                    CurrntFun = "vote";
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("点击投票错误:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 定制点击随堂检测Button的处理事件
        /// </summary>
        private void ClickQuestionEvent(byte state)
        {
            // Follows the same state codes as ClickVoteEvent, using m_questionstate, the test
            // dialog and the CurrntFun value "test".
            try
            {
                if (state == 0)
                {
                    Trace.WriteLine("关闭为随堂检测");
                    m_questionstate = 0;
                    CurrntFun = "";
                }
                else if (state == 1)
                {
                    m_questionstate = 1;

                }
                else if (state == 3)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        ShowDialogWindow.TestDialogWindow.Visibility = Visibility.Collapsed;
                    }));

                }
                else if (state == 2)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        ShowDialogWindow.TestDialogWindow.Visibility = Visibility.Visible;
                    }));

                    CurrntFun = "test";
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("点击随堂检测错误:" + ex.Message, true);
            }
        }
        /// <summary>
        /// 定制点击采集图片Button的处理事件
        /// </summary>
        private void ClickCollectPicEvent(byte state)
        {
            // Follows the same state codes as ClickVoteEvent, using m_collectpicstate,
            // PullStudentWindows and the CurrntFun value "collection".
            try
            {
                if (state == 0)
                {
                    Trace.WriteLine("关闭为采集图片");
                    m_collectpicstate = 0;
                    CurrntFun = "";
                }
                else if (state == 1)
                {
                    m_collectpicstate = 1;
                }
                else if (state == 3)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        ShowDialogWindow.PullStudentWindows.Visibility = Visibility.Collapsed;

                    }));
                }
                else if (state == 2)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        ShowDialogWindow.PullStudentWindows.Visibility = Visibility.Visible;

                    }));
                    CurrntFun = "collection";
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("点击采集图片错误:" + ex.Message, true);
            }
        }

        private void ClickSharePicEvent(byte state)
        {
            // 0 and 1 behave as in the other click handlers, using m_sharepicstate. Both 2 and 3
            // clear m_mywordsub's panel on the UI thread, and only 2 sets CurrntFun to "share".
            try
            {
                if (state == 0)
                {
                    Trace.WriteLine("关闭为图片共享");
                    m_sharepicstate = 0;
                    CurrntFun = "";

                }
                else if (state == 1)
                {
                    m_sharepicstate = 1;
                }
                else if (state == 3)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        m_mywordsub.Panel.Clear();
                    }));
                }
                else if (state == 2)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        m_mywordsub.Panel.Clear();
                    }));
                    CurrntFun = "share";
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("点击共享图片错误:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 新保存笔迹文件
        /// </summary>
        private void SaveCurrentHandWriting(int index)
        {
            try
            {
                // No separator is inserted, so m_SaveHandWritingPath must end with one. For
                // example, index 3 gives <path>3<ink file suffix>. OpenCurrentHandWriting builds
                // the same name, so the two stay paired by index.
                string filepath = m_SaveHandWritingPath + index.ToString() + ConstantVariable.m_CourseInkFile;
                if (!System.IO.Directory.Exists(m_SaveHandWritingPath))
                {
                    System.IO.Directory.CreateDirectory(m_SaveHandWritingPath);
                }

                // 写入                    
                try
                {
                    // FileMode.Create overwrites any earlier ink file for this index.
                    // StrokeCollection.Save writes the strokes in Ink Serialized Format.
                    using (FileStream fs = new FileStream(filepath, FileMode.Create, FileAccess.Write))
                    {
                        m_inkcanvas.Strokes.Save(fs);
                        fs.Close();
                    }

                }
                catch (Exception ex)
                {
                    // Write errors are shown to the user with the window title. Only errors
                    // outside this block, such as a failed directory creation, go to the log.
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("新保存笔迹文件：" + ex.Message, true);
            }
        }
        /// <summary>
        /// 打开笔迹文件
        /// </summary>
        private void OpenCurrentHandWriting(int index)
        {
            try
            {
                // Builds the same path as SaveCurrentHandWriting for the given index.
                string filepath = m_SaveHandWritingPath + index.ToString() + ConstantVariable.m_CourseInkFile;
                // A missing file is reported to the user in a modal alert.
                if (!File.Exists(filepath))
                {

                    DsAlertWindow d = new DsAlertWindow("提示", "对应的交互文件不存在!", "账号退出");
                    d.ShowDialog();

                }
                try
                {
                    // The strokes are cleared before reading, so a failed read leaves the canvas
                    // empty. The loaded strokes then replace the Strokes collection object rather
                    // than being added to it, so handlers attached to the old collection do not
                    // carry over.
                    m_inkcanvas.Strokes.Clear();
                    using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                    {
                        m_inkcanvas.Strokes = new StrokeCollection(fs);
                        fs.Close();
                    }
                }

                catch (Exception ex)
                {
                    DsAlertWindow d = new DsAlertWindow("提示", ex.Message, "账号退出");
                    d.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("打开笔迹文件：" + ex.Message, true);
            }
        }
        /// <summary>
        /// PPT中使用
        /// </summary>
        private void OpenPPTHandWritingFromList(int PageIndex)
        {
            try
            {
                // PageIndex is 1-based. With 5 stored entries, page 5 reads entry 4. A page above
                // the array length leaves the canvas unchanged, and a null entry leaves it empty.
                // Page 0 passes the length check but indexes -1, which throws after the clear; the
                // catch below logs that error.
                if (m_strokesarray == null)
                    return;
                if (m_strokesarray.Length >= PageIndex)
                {
                    m_inkcanvas.Strokes.Clear();

                    if (m_strokesarray[PageIndex - 1] != null)
                    {
                        // A new StrokeCollection is built from the stored entry and replaces the
                        // canvas's collection object.
                        m_inkcanvas.Strokes = new StrokeCollection(m_strokesarray[PageIndex - 1]);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PPT中使用：" + ex.Message, true);
            }
        }
    }
}
