/*
 * Manages a window's strip of coursework tabs, handles downloaded resources, and uploads files to
 * object storage. CourseWareAPI builds a tab button for a PPT or CEF page, resizes the strip, and
 * hands the tab's new Guid to tab.ParsingMessage. NotifyProce copies a downloaded file into a
 * fresh folder under the material path, then inserts it into the presentation, opens it, or queues
 * an upload, depending on its resource type string. Uploads first ask the web service for a
 * signature through GetSingnatrue, then pass it to DSFileUp.StartUp. The methods share _spanel,
 * list_btn and _cur_btn for the tab strip, and jsUploadModel for the state of a resource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Net.Http;
using System.Security.Cryptography;

using RalvaRia.CalteLor;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.VSTOEditer;
using RalvaRia.PelleMex.DSPLMain;

using static RalvaRia.ObvoTor.StaticVariableEnum;
using WindowsFormsUpload.Interfaces;
using RalvaRia.Enumeration;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Windows.Interop;
using WindowsFormsUpload.Interface;
using CefSharp;
using Pri.LongPath;



namespace RalvaRia
{
    public partial class PelleMexWindow : Window
    {
        /// <summary>
        /// Adds a tab button of the given kind, makes it current, and tells the tab host to open
        /// content under a new Guid. For CEF, isVisible decides several things at once: whether the
        /// tab gets a close button, whether it goes first or last, and whether the trailing add
        /// button is rebuilt. Any exception is only logged, and open_flag_sync is cleared
        /// afterwards either way.
        /// </summary>
        public void CourseWareAPI(ControlType type, bool isVisible = false, string url = "",bool close_flag = true)
        {
            try
            {
                if (type == ControlType.PPT)
                {
                    // Drops the strip's last child so the new tab can take that place, with a
                    // fresh add button appended after it below. With an empty strip, RemoveAt(-1)
                    // throws and the outer catch logs it.
                    _spanel.Children.RemoveAt(_spanel.Children.Count - 1);
                    // The same Guid string tags the close button and ParsingMessage, and the Guid
                    // itself tags the button, which ties the tab button to its content.
                    Guid g_tmp0 = Guid.NewGuid();
                    DSButtonItem ubtn = new DSButtonItem();
                    ubtn.close_btn.Tag = g_tmp0.ToString();
                    // Shows the previous tab as not selected, using the normal colour and the
                    // plain image brush, before the new tab takes the selected style.
                    if (_cur_btn != null)
                    {
                        _cur_btn.lab1.Foreground = new SolidColorBrush(n_btn_color);
                        _cur_btn.gd1.Background = imageBrush;
                    }

                    ubtn.lab1.Foreground = new SolidColorBrush(c_btn_color);
                    ubtn.gd1.Background = imageBrush_select;

                    ubtn.close_btn.Click += Close_btn_Click;
                    ubtn.MyButtonClick += Btn1_Click;
                    // Tabs made in this branch get no close button.
                    ubtn.CloseBtnVisible= false;
                    ubtn.Tag = g_tmp0;
                    _spanel.Children.Add(ubtn);
                    list_btn.Add(ubtn);
                    _cur_btn = ubtn;

                    DSAddButton addbtn = new DSAddButton();
                    addbtn.btn_add.Click += Btn1_Click1;
                    _spanel.Children.Add(addbtn);

                    // Every tab shares the strip width minus 35, and the count minus 1 leaves out
                    // the add button. For example, a width of 835 with 5 tabs plus the add button
                    // gives 200*5+33=1033, which is more than 835, so each tab is set to
                    // (835-35)/5=160.
                    double width1 = (_grid_item.ActualWidth - 35) / (_spanel.Children.Count - 1);
                    // While the tabs fit at 200 each (plus 33 for the add button), they keep that
                    // fixed width. Otherwise they shrink to the shared width.
                    if (200 * (_spanel.Children.Count - 1) + 33 > _grid_item.ActualWidth)
                    {
                        foreach (UserControl uc in _spanel.Children)
                        {
                            if (uc is DSButtonItem)
                                uc.Width = width1;
                        }
                    }
                    else
                    {
                        foreach (UserControl uc in _spanel.Children)
                        {
                            if (uc is DSButtonItem)
                                uc.Width = 200;
                        }
                    }

                    // Forces the layout to run at once, so that ActualWidth values read later
                    // reflect the new tabs.
                    _grid_item.UpdateLayout();
                    _spanel.UpdateLayout();
                    this.UpdateLayout();
                    tab.cur_buttonitem = ubtn;
                    ubtn.ControlType = ControlType.PPT;
                    // Opens a new PPT page for this Guid with an empty url and close_flag true,
                    // and without the CEF visibility flag.
                    tab.ParsingMessage("PPT", g_tmp0.ToString(), "", true, false);
                }
                else if (type == ControlType.CEF)
                {
                    // A tab with a close button is put first and keeps the existing trailing
                    // child. Any other tab replaces the trailing child and gets a new add button
                    // after it.
                    if (!isVisible)
                    {
                        _spanel.Children.RemoveAt(_spanel.Children.Count - 1);
                    }
                    Guid g_tmp = Guid.NewGuid();
                    DSButtonItem udbtn = new DSButtonItem();
                    udbtn.CloseBtnVisible = isVisible;
                    udbtn.close_btn.Tag = g_tmp.ToString();
                    // Unlike the PPT branch, this marks selection by the button background colour
                    // rather than the label colour and image brush.
                    if (_cur_btn != null)
                    {
                        _cur_btn.Background = new SolidColorBrush(n_btn_color);
                    }

                    udbtn.Background = new SolidColorBrush(c_btn_color);

                    udbtn.close_btn.Click += Close_btn_Click;
                    udbtn.MyButtonClick += Btn1_Click;
                    udbtn.Tag = g_tmp;
                    if (isVisible)
                    {
                        _spanel.Children.Insert(0, udbtn);
                        list_btn.Insert(0, udbtn);
                    }
                    else
                    {
                        _spanel.Children.Add(udbtn);
                        list_btn.Add(udbtn);
                    }

                    _cur_btn = udbtn;
                    if (!isVisible)
                    {
                        DSAddButton addbtn = new DSAddButton();
                        addbtn.btn_add.Click += Btn1_Click1;
                        _spanel.Children.Add(addbtn);
                    }


                    // Same width rule as the PPT branch, computed after the insert or append. With
                    // isVisible true, no child was removed, so the count minus 1 can also include
                    // the old trailing child.
                    double width = (_grid_item.ActualWidth - 35) / (_spanel.Children.Count - 1);
                    if (200 * (_spanel.Children.Count - 1) + 33 > _grid_item.ActualWidth)
                    {
                        foreach (UserControl uc in _spanel.Children)
                        {
                            if (uc is DSButtonItem)
                                uc.Width = width;
                        }
                    }
                    else
                    {
                        foreach (UserControl uc in _spanel.Children)
                        {
                            if (uc is DSButtonItem)
                                uc.Width = 200;
                        }
                    }

                    _grid_item.UpdateLayout();
                    _spanel.UpdateLayout();
                    this.UpdateLayout();
                    tab.cur_buttonitem = udbtn;
                    // A tab without a close button gets a fixed label instead of one from the url.
                    if (!udbtn.CloseBtnVisible)
                    {
                        udbtn.lab1.Content = "陈晓主任.pptx";
                    }

                    udbtn.ControlType = ControlType.CEF;

                    // Passes through the caller's url, close_flag and isVisible unchanged, under
                    // the new tab's Guid.
                    tab.ParsingMessage("CEF", g_tmp.ToString(), url, close_flag, isVisible);
                }




            }
            catch (Exception ex)
            {
                InfoLog.write("error:CourseWareAPI" + ex.Message, true);
            }
            // Cleared on both success and failure, so a failed open does not leave the flag set.
            open_flag_sync = false;
            this.UpdateLayout();
        }


        /// <summary>
        /// 新建一个课件档
        /// </summary>
        private void New_CourseWare()
        {
            // Queues the tab creation on the window's dispatcher rather than running it inline, so
            // the caller returns before the strip changes.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                CourseWareAPI(ControlType.PPT);
            }));

        }

        private void ItemBtnFirst_MouseEnter(object sender, MouseEventArgs e)
        {
            // The chapter popup opens on hover and closes on any press, release or click of the
            // button.
            popup_chapter.IsOpen = true;
        }

        private void ItemBtnFirst_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void ItemBtnFirst_MouseDown(object sender, MouseButtonEventArgs e)
        {
            popup_chapter.IsOpen = false;
        }

        private void popup_chapter_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void ItemBtnFirst_MouseUp(object sender, MouseButtonEventArgs e)
        {
            popup_chapter.IsOpen = false;
            // A release over the button also opens the modality view, as Click does.
            this.OpenModalityAPI();
        }

        private void ItemBtnFirst_Click(object sender, RoutedEventArgs e)
        {
            popup_chapter.IsOpen = false;
            this.OpenModalityAPI();
        }

        #region 资源

        /// <summary>
        /// Handles a finished download. msg.tag is the source path of the file, strfilename is the
        /// display name, and strResType chooses the action; the match is exact and case-sensitive.
        /// A type that matches nothing is only copied.
        /// </summary>
        public void NotifyProce(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                if(lession_broswer!=null)
                {
                    // Notifies both embedded browsers, if they exist, before the slower file work
                    // starts.
                    lession_broswer.NotiyMoveOrResizeStarted();
                }
                if(Res_broswer!=null)
                {
                    Res_broswer.NotiyMoveOrResizeStarted();
                }
                InfoLog.write("开始处理下载的资源", true);
                // A new Guid folder for each call means the copy below never collides with an
                // earlier copy of the same source.
                string dirGuid = Guid.NewGuid().ToString();
                string extension = msg.tag.Substring(msg.tag.LastIndexOf("."));
                // Removes the extension, then keeps the text after the last slash. The slash index
                // comes from the full tag, which works because the slash comes before the dot. For
                // example, "C:/res/lesson.mp4" gives baseName "lesson" and extension ".mp4", and a
                // strfilename of "intro" gives savefile <material>/lesson/<guid>/intro.mp4. A tag
                // with no dot makes LastIndexOf return -1, which throws.
                string baseName = msg.tag.Remove(msg.tag.LastIndexOf(".")).Substring(msg.tag.LastIndexOf(@"/") + 1);
                string tmpdir = ObvoTor.SystemConfigInfo.s_MaterialPath + @"/" + baseName + @"/" + dirGuid;
                string savefile = tmpdir + @"/" + msg.strfilename + extension;
                if (!System.IO.Directory.Exists(tmpdir))
                {
                    System.IO.Directory.CreateDirectory(tmpdir);
                }
                try
                {
                    // Tags containing '#' keep the source file's own name instead of strfilename
                    // plus the extension.
                    if (msg.tag.Contains("#"))
                    {
                        savefile = tmpdir + @"/" + msg.tag.Substring(msg.tag.LastIndexOf(@"/") + 1);
                        System.IO.File.Copy(msg.tag, savefile);
                    }
                    else
                    {
                        System.IO.File.Copy(msg.tag, savefile);
                    }
                }
                catch (Exception ex)
                {
                    // A failed copy is only logged. Processing goes on with the same savefile
                    // path.
                    InfoLog.write("复制资源文件失败:" + ex.Message, true);
                }
                // Records the local copy's path on the shared upload model before dispatching on
                // the type.
                ObvoTor.StaticVariableEnum.jsUploadModel.Localfilepath = savefile;
                AddResourceControl asr = new AddResourceControl();
                if (msg.strResType.Equals("WORD"))
                {
                    asr.AddinPngHyperLinkAPI(savefile, SourceType.WORD, msg.strfilename);
                }
                else if (msg.strResType.Equals("EXCEL"))
                {
                    asr.AddinPngHyperLinkAPI(savefile, SourceType.EXCEL, msg.strfilename);

                }
                else if (msg.strResType.Equals("TXT"))
                {
                    asr.AddinPngHyperLinkAPI(savefile, SourceType.TXT, msg.strfilename);

                }
                else if (msg.strResType.Equals("ZIP"))
                {
                    asr.AddinPngHyperLinkAPI(savefile, SourceType.ZIP, msg.strfilename);

                }
                else if (msg.strResType.Equals("EXE"))
                {
                    asr.AddinPngHyperLinkAPI(savefile, SourceType.EXE, msg.strfilename);
                }
                else if (msg.strResType.Equals("QT"))
                {
                    asr.AddinPngHyperLinkAPI(savefile, SourceType.QT, msg.strfilename);
                }
                else if (msg.strResType.Equals("PPT"))
                {
                    if (tab != null)
                    {
                        tab.RecordSaved();
                    }
                    // The Office Open arguments are ReadOnly false, Untitled false and WithWindow
                    // true, so the copy opens as an editable file in its own window. RecordSaved
                    // runs first.
                    tab.pptApp.Presentations.Open(savefile, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue);
                }
                else if (msg.strResType.Equals("PPTX"))
                {
                    if (tab != null)
                    {
                        tab.RecordSaved();
                    }
                    tab.pptApp.Presentations.Open(savefile, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue);
                }
                else if (msg.strResType.Equals("PNG"))
                {
                    // An empty Rect is passed for the image's placement.
                    asr.InsertImageAPI(savefile, SourceType.IMG, new System.Windows.Rect());
                }
                else if (msg.strResType.Equals("MP3"))
                {
                    asr.InsertAudioAPI(savefile, SourceType.MP3, msg.strfilename);

                }
                else if (msg.strResType.Equals("MP4"))
                {
                    asr.InsertMedieAPI(savefile, SourceType.MP4, msg.strfilename);
                }
                else if (msg.strResType.Equals("SWF"))
                {
                    asr.InsertDwsOrSwfAPI(savefile, SourceType.SWF, msg.strfilename);
                }
                else if (msg.strResType.Equals("DWS"))
                {
                    asr.InsertSujectToolAPI(savefile, msg.strfilename);
                }
                else if (msg.strResType.Equals("DSEK"))
                {
                    // The DSEK type ignores the copied file and calls ShowDsekFromEvreDor with
                    // empty arguments.
                    this.ShowDsekFromEvreDor("", "");
                }
                else if (msg.strResType.Equals("上传rmvb"))
                {
                    InfoLog.write("开始上传资源", true);
                    // The upload is queued on the dispatcher. Its result sets SourceState to "3"
                    // on success or "-3" on failure, and in either case the courseware control is
                    // then closed.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        string temp_str = "";
                        if (update(savefile, ref temp_str))
                        {
                            jsUploadModel.SourceState = "3";
                            ubtn_courseware_ppt.Close();
                        }
                        else
                        {
                            jsUploadModel.SourceState = "-3";
                            ubtn_courseware_ppt.Close();
                        }
                    }));
                }
                else if (msg.strResType.Equals("上传dws"))
                {
                    InfoLog.write("开始上传资源", true);
                    // Same flow as the rmvb branch, but through updatedws.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        string temp_str = "";
                        if (updatedws(savefile, ref temp_str))
                        {
                            jsUploadModel.SourceState = "3";
                            ubtn_courseware_ppt.Close();
                        }
                        else
                        {
                            jsUploadModel.SourceState = "-3";
                            ubtn_courseware_ppt.Close();
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("error:NotifyProce" + ex.Message, true);
            }

        }



        /// <summary>
        /// 获取上传签名
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private WindowsFormsUpload.Interfaces.OssSignatureInfo GetSingnatrue(string filename, string fileGUID)
        {
            string _intFileId = filename;
            WindowsFormsUpload.Interfaces.OssSignatureInfo osign = new WindowsFormsUpload.Interfaces.OssSignatureInfo();
            osign.FileName = _intFileId;
            string ossKey = ObvoTor.SystemConfigInfo.s_resource_path;
            try
            {
                // The key is the resource path, then a folder named by the first two characters of
                // the file name, then the name. For example, "res" and "ab12.mp4" give
                // "res/ab/ab12.mp4". A name shorter than 2 characters throws here.
                ossKey += "/" + _intFileId.Substring(0, 2) + "/" + _intFileId;
                // Puts the bucket name in front and drops a single leading slash, so "/res/ab/x"
                // under bucket "b" becomes "b/res/ab/x".
                osign.OssKey = string.Format("{0}/{1}", ObvoTor.SystemConfigInfo.s_bucket_name, ossKey.StartsWith("/") ? ossKey.Substring(1) : ossKey);
                osign.FileId = fileGUID;
                osign.OssSignature = string.Empty;
                string _webstr = string.Empty;
                WindowsFormsUpload.Interfaces.SignatureReturn jreturn = null;
                string str_temp = "";
                string str = "webpath=common/oss_AccessKeySign";
                // The trailing comma is added and then cut off, and a brace closes the object. The
                // query ends up as signature={"FileName":"...","OssKey":"..."}.
                str += "&signature=" + string.Format("{{\"FileName\":\"{0}\",\"OssKey\":\"{1}\"", osign.FileName, osign.OssKey) + ",";
                str = str.Substring(0, str.Length - 1);
                str += "}";
                // A return code of 3 means success. Any other code is only logged, and parsing
                // below still runs on whatever came back.
                if (WebUtil.get_assign(str, ref _webstr, ref str_temp, true, false) != 3)
                {
                    InfoLog.write("web_HttpPostJsonRequest4 server返回的json为空", true);
                }
                // json转换
                if (WindowsFormsUpload.Interface.GetWebMessage.GetSignatureInfos(_webstr, ref jreturn) != 3)
                {
                    InfoLog.write("get sign url json 转换错误", true);
                }
                // Only the first signature entry is used. If parsing left jreturn null or the list
                // empty, this throws and the catch logs it.
                osign.OssSignature = jreturn.SignatureList[0].SignatureDetail;
                osign.SignatureTime = jreturn.SignatureList[0].Date_Time;
            }
            catch (Exception ex)
            {
                InfoLog.write("get sign 异常:" + ex.Message + "--" + ex.StackTrace, true);
            }
            return osign;
        }

        private bool DoUpload(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            InfoLog.write("资源上传开始", true);
            errMsg = "";
            try
            {
                // The object path is the key GetSingnatrue signs: the resource path, then a folder
                // named by the first two characters of the id, so the id must be at least 2
                // characters long.
                string postUrl = ObvoTor.SystemConfigInfo.s_resource_path + "/" + localUploadFileId.Substring(0, 2) + "/" + localUploadFileId + "." + extention;
                InfoLog.write("文件Id：", true);
                string filename = localUploadFileId + "." + extention;
                InfoLog.write("准备获取签名：", true);
                WindowsFormsUpload.Interfaces.OssSignatureInfo sign = GetSingnatrue(filename, localUploadFileId);
                InfoLog.write("获取签名成功", true);
                string _url = ObvoTor.SystemConfigInfo.s_oss_url;
                InfoLog.write("1", true);
                if (_url.Contains("//"))
                {
                    _url = _url.Substring(_url.IndexOf("//") + 2);
                }
                InfoLog.write("2", true);
                string _server = ObvoTor.SystemConfigInfo.s_server;
                if (_server.Contains("//"))
                {
                    _server = _server.Substring(_server.IndexOf("//") + 2);
                }
                InfoLog.write("3", true);
                // StartUp returns an error message, and an empty or null message counts as success
                // in the return statement. Progress goes to ChangeProgressBar.
                errMsg = UpLoadAndDownLoad.DSFileUp.StartUp(new VelvaRix.Interfaces.ChangeProgressBar(this.ChangeProgressBar), ObvoTor.SystemConfigInfo.s_prococol, _url, _server, sign.OssSignature, sign.SignatureTime,
                    ObvoTor.SystemConfigInfo.s_bucket_name, ObvoTor.SystemConfigInfo.s_accesskey_id, ObvoTor.UserInfo.s_cookie_message, tempPath, postUrl, ObvoTor.SystemConfigInfo.s_isCloud, false, 3);

            }
            catch (Exception ex)
            {
                InfoLog.write("get sign 异常:" + ex.Message + "--" + ex.StackTrace,true);
            }
            return errMsg == null || errMsg.Length == 0;
        }

        public void ChangeProgressBar(string total, double value)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new ThreadStart(delegate ()
                {
                }));

        }
        /// <summary>
        /// Matches DoUpload step for step, except that progress goes to ChangeProgressBarDWS, which
        /// updates the courseware control.
        /// </summary>
        private bool DoUploadDWS(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            InfoLog.write("资源上传开始", true);
            errMsg = "";
            try
            {
                // Same key layout as GetSingnatrue, so the file is posted to the path that was
                // signed. The id needs at least 2 characters.
                string postUrl = ObvoTor.SystemConfigInfo.s_resource_path + "/" + localUploadFileId.Substring(0, 2) + "/" + localUploadFileId + "." + extention;
                InfoLog.write("文件Id：", true);
                string filename = localUploadFileId + "." + extention;
                InfoLog.write("准备获取签名：", true);
                WindowsFormsUpload.Interfaces.OssSignatureInfo sign = GetSingnatrue(filename, localUploadFileId);
                InfoLog.write("获取签名成功", true);
                string _url = ObvoTor.SystemConfigInfo.s_oss_url;
                InfoLog.write("1", true);
                if (_url.Contains("//"))
                {
                    _url = _url.Substring(_url.IndexOf("//") + 2);
                }
                InfoLog.write("2", true);
                string _server = ObvoTor.SystemConfigInfo.s_server;
                if (_server.Contains("//"))
                {
                    _server = _server.Substring(_server.IndexOf("//") + 2);
                }
                InfoLog.write("3", true);
                // Uses the same storage, bucket, access key and cookie settings as DoUpload.
                errMsg = UpLoadAndDownLoad.DSFileUp.StartUp(new VelvaRix.Interfaces.ChangeProgressBar(this.ChangeProgressBarDWS), ObvoTor.SystemConfigInfo.s_prococol, _url, _server, sign.OssSignature, sign.SignatureTime,
                    ObvoTor.SystemConfigInfo.s_bucket_name, ObvoTor.SystemConfigInfo.s_accesskey_id, ObvoTor.UserInfo.s_cookie_message, tempPath, postUrl, ObvoTor.SystemConfigInfo.s_isCloud, false, 3);

            }
            catch (Exception ex)
            {
                InfoLog.write("get sign 异常:" + ex.Message + "--" + ex.StackTrace, true);
            }
            return errMsg == null || errMsg.Length == 0;
        }

        public void ChangeProgressBarDWS(string total, double value)
        {
            // Progress is marshalled onto the window's dispatcher at Background priority, so the
            // control is updated on its own thread without delaying more urgent UI work.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(() =>
            {
                // The cast truncates the percentage, so 57.9 shows as "57%". The speed is always
                // shown as 0.
                ubtn_courseware_ppt.SetProgressMsg("已上传:" + ((int)value) + "%     速度:" + 0 + "KB/S");
            }));
        }
        #endregion
    }

}
