/*
 * Hosts an embedded Chromium page for picking material and turns the page's callbacks into
 * messages for the host program. On load the form builds the browser control. Each time a frame
 * finishes loading, it registers a script object named "pinfo" whose insert event sends a
 * completion message and closes the form, and whose download callback runs NotifyProce.
 * NotifyProce copies the downloaded file into a new GUID folder and, depending on its type, either
 * sends an image-result message or a UDP cloud request. A second path runs ShowDWS, then an
 * external extract tool, then DoUpload and InsertRes: it uploads a package to object storage,
 * registers it with the server and reports a link. On that path the linkURL and imgFile fields are
 * filled early and read by DoUpload on a background thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ToolBrowser.DSUserControl;
using ToolBrowser.ObteRix;
using ToolBrowser.Hander;
using CefSharp;
using WindowsFormsUpload.Utils;
using ToolBrowser.Modle;
using WindowsFormsUpload.Interface;
using Newtonsoft.Json.Linq;
using ToolBrowser.ObvoTor;
using WindowsFormsUpload.Interfaces;
using ToolBrowser.UDPHandler.UDPProtocol;
using LorreLix;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Threading;

namespace ToolBrowser.CommanForm
{
    public class SourceMaterialForm : BaseForm
    {
        /// <summary>
        /// Created lazily in TestForm_Load; null means it does not exist yet, so a second Load does
        /// not add a second browser.
        /// </summary>
        private DSCEFControl cef_browser = null;
        /// <summary>
        /// Public so a caller can point the page elsewhere before the form loads; it is read only
        /// once, when the browser is created.
        /// </summary>
        public string url = "http://192.168.33.33:8088/html_res/hcyres/html/HCY_16_38_44_l.html";
        /// <summary>
        /// Cleared before every upload and read by ChangeProgressBarDWS, which runs as that
        /// upload's progress callback.
        /// </summary>
        private bool bFinsh = false;

        private bool del_flag = false;
        /// <summary>
        /// Picture file name taken from the extract tool's output in ShowDWS and sent as "fileid"
        /// by DoUpload.
        /// </summary>
        private string imgFile = String.Empty;
        /// <summary>
        /// Built in ShowDWS's upload thread from the decoded AppendParam parts; DoUpload and
        /// DoUploadDWS then append the server resource id, so it must be set before either runs.
        /// </summary>
        private string linkURL = String.Empty;

        /// <summary>
        /// Window state recorded when the form loads, after the designer has set it to Maximized.
        /// </summary>
        internal FormWindowState state;

        private System.ComponentModel.IContainer components = null;

        public SourceMaterialForm()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent so the designer settings are in place when the
            // browser is sized and docked.
            this.Load += TestForm_Load;
        }

        private void TestForm_Load(object sender, EventArgs e)
        {
            if (this.cef_browser == null)
            {
                cef_browser = new DSCEFControl();
                cef_browser.Width = this.Width;
                cef_browser.Height = this.Height;
                cef_browser.URL = url;
                cef_browser.UCFrameLoadEnd += Web_browser_UCFrameLoadEnd;
                cef_browser.OnLoadEnd += Cef_browser_OnLoadEnd;
                // Dock Fill replaces the explicit width and height once the control is added, so
                // the browser follows later resizes of the form.
                cef_browser.Dock = DockStyle.Fill;
                this.Controls.Add(cef_browser);
            }
            state = this.WindowState;
            // Tells the host program this form's window handle, as a decimal string, under the
            // "IS_FULLSCREEN" message.
            StaticFunctionHelper.SendMsg("IS_FULLSCREEN", this.Handle.ToString());
        }

        private void Cef_browser_OnLoadEnd(object browserControl, CefSharp.FrameLoadEndEventArgs frameLoadEndArgs)
        {
            // Runs after every load end, so each navigated page also loses its vertical scrollbar.
            cef_browser.ExecuteJavascript("document.body.style.overflowY='hidden'");
        }

        private void Web_browser_UCFrameLoadEnd()
        {
            try
            {
                // A new script object is created on every frame load, so each reload registers
                // "pinfo" again with fresh handlers.
                PLWJsEvent evtPLWCefJs = new PLWJsEvent();
                evtPLWCefJs.plw = this;
                evtPLWCefJs.strViewType = "sourcematerial-word";
                evtPLWCefJs.pptInsertReasourceEvent += PLWJsEvent_pptInsertReasourceEvent;
                cef_browser.RegJavascript("pinfo", evtPLWCefJs);
                // Downloads that the page reports through this object are handled by NotifyProce,
                // which copies the file and notifies the host.
                evtPLWCefJs.DownFinsh = NotifyProce;
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the page keeps running without a usable "pinfo"
                // object.
                InfoLog.write("Web_browser_UCFrameLoadEnd， 执行ie事件出现错误:" + ex.Message, true);
            }
        }

        private void PLWJsEvent_pptInsertReasourceEvent(string parambase64)
        {
            try
            {
                // Sends {"type":"complete","allfiles":<string from the page>}; the page's string
                // is passed on unchanged.
                JObject jsonRes = new JObject();
                jsonRes.Add("type", "complete");
                jsonRes.Add("allfiles", parambase64);
                var _jsonstring = jsonRes.ToString();
                StaticFunctionHelper.SendMsg("SOURCEMATERIALCOMPLETIONRESULTSPPT", _jsonstring);
            }
            catch (Exception ex)
            {
                InfoLog.write("InsertResourceForm，插入原创素材（ppt分页插图）：" + ex.Message, true);
            }
            // Sits outside the try block, so the form closes even when building or sending the
            // message failed.
            this.Close();
        }

        public void NotifyProce(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                #region 大图不压缩
                InfoLog.write("取消压缩发送云端（白板云课件，插图）-1：" + DateTime.Now.ToString(), true);
                String uuid = Guid.NewGuid().ToString();
                // Worked example: tag "C:\d\x\a.png" gives the extension ".png". The local
                // strResType below becomes "a", because the last backslash index is taken from the
                // full tag. A tag with no "." makes LastIndexOf return -1, and Substring throws
                // into the outer catch.
                string extention = msg.tag.Substring(msg.tag.LastIndexOf("."));
                string strResType = msg.tag.Remove(msg.tag.LastIndexOf(".")).Substring(msg.tag.LastIndexOf(@"\") + 1);
                // Every call makes a fresh GUID folder under the material path, so two downloads
                // of the same name never meet in File.Copy, which does not overwrite.
                string filePath = SystemConfigInfo.s_MaterialPath + @"\" + strResType + @"\" + uuid;
                string path = filePath + @"\" + msg.strfilename + extention;
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                try
                {
                    // Paths containing "Solvelix" keep their source file name instead of being
                    // renamed to strfilename plus the extension.
                    if (msg.tag.Contains("Solvelix"))
                    {
                        path = filePath + @"\" + msg.tag.Substring(msg.tag.LastIndexOf(@"\") + 1);
                        File.Copy(msg.tag, path);
                    }
                    else
                    {
                        File.Copy(msg.tag, path);
                    }
                }
                catch (Exception x)
                {
                    // A failed copy ends the notification here; the GUID folder stays created and
                    // nothing is sent to the host.
                    InfoLog.write("NotifyProce文件还没写入,copy出错:" + x.Message, true);
                    return;
                }
                // Switches on msg.strResType, not on the local strResType derived from the path.
                // Types that are not listed are copied but not reported.
                switch (msg.strResType)
                {
                    case "zhu":
                    case "zip":
                    case "xap":
                    case "Component":
                    case "swf":
                    case "model":
                    case "fla":
                    case "VR":
                    case "HTML":
                    case "jpg":
                    case "jpeg":
                    case "png":
                        // Image result with one entry in allfiles: the copied local path, the type
                        // and the display name. The base64, url, id and size fields are sent
                        // empty.
                        JObject jsonImgRes = new JObject();
                        jsonImgRes.Add("type", "image");
                        jsonImgRes.Add("imagebase64", "");
                        jsonImgRes.Add("imageurl", "");
                        JArray jsonallfilesImg = new JArray();
                        JObject jsonChildImg = new JObject();
                        jsonChildImg.Add("file", path);
                        jsonChildImg.Add("fileid", "");
                        jsonChildImg.Add("filetype", msg.strResType);
                        jsonChildImg.Add("filename", msg.strfilename);
                        jsonChildImg.Add("filesize", "");
                        jsonallfilesImg.Add(jsonChildImg);
                        jsonImgRes.Add("allfiles", jsonallfilesImg);
                        var _jsonstringImg = jsonImgRes.ToString();
                        StaticFunctionHelper.SendMsg("SOURCEMATERIALCOMPLETIONRESULTSIMAGE", _jsonstringImg);
                        break;
                    case "gif":
                        #region 白板云课件
                        // The payload is a TeachModel with the copied path and name, turned into
                        // JSON, then base64, then passed through GZipCompressString, and carried
                        // in CUSTOM.
                        string _base64 = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(new TeachModel() { Localfilepath = path, Resourcename = msg.strfilename })));
                        DsUdpData.DSMSG outmsgs = new DsUdpData.DSMSG();
                        outmsgs.COMMAND = "ASC_SEND_CLOUD_REQ";
                        // Each request gets its own GUID.
                        outmsgs.GUID = Guid.NewGuid().ToString();
                        outmsgs.CUSTOM = _base64;
                        outmsgs.TARGETPORT = 38320;
                        UDPHandler.UDPProtocol.DsUdpSend.m_DsUdpSend.SendMessage(outmsgs);
                        break;
                        #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                InfoLog.write("InsertRemoteResourceForm NotifyProce：" + ex.Message, true);
            }
        }


        /// <summary>
        /// Handles a downloaded package by running an external extract tool and then uploading the
        /// resulting .dws file on a background thread. AppendParam must hold at least two
        /// '&amp;'-separated base64 parts for the link to be built.
        /// </summary>
        private void ShowDWS(string filePath, LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                #region zip文件
                //解析打开类型
                String[] paramArr = null;
                String param = msg.AppendParam;
                if (!String.IsNullOrEmpty(param))
                {
                    // Split parts: index 0 and index 1 are decoded later into the two halves of
                    // linkURL.
                    paramArr = param.Split('&');
                }
                //如果是zip类型数字动画素材先打开
                InfoLog.write("处理数字动画文件-1", true);

                #region 打开
                string path = SystemConfigInfo.s_Path + @"\DSPackageExtractTools.exe";
                ProcessStartInfo ps = new ProcessStartInfo(path);
                ps.FileName = path; //声明需要启动的进程名
                InfoLog.write("处理数字动画文件-2", true);
                //获取temp文件夹
                string temp = Environment.GetEnvironmentVariable("temp") + "\\";
                //动画文件路径
                string sourcePath = filePath + "\\" + msg.strfilename;
                // The tool's only argument is the user temp folder, where it is expected to leave
                // solvelix_output.txt and docid.txt.
                ps.Arguments = temp;//传入参数
                //删除上次使用的文件
                if (Directory.Exists(temp))
                {
                    try
                    {
                        // Directory.Delete without the recursive flag throws when the folder has
                        // contents; the catch logs this and processing goes on.
                        Directory.Delete(temp);
                        InfoLog.write("清空temp文件夹" + temp, true);
                    }
                    catch (Exception dx)
                    {
                        InfoLog.write("清空temp文件夹失败" + temp + "：" + dx.Message, true);
                    }
                }
                StaticFunctionHelper.CompressString2File(sourcePath, temp);
                InfoLog.write("处理数字动画文件-3", true);
                //创建进程封装动画插入工具
                Process p = new Process();
                p.StartInfo = ps;
                p.Start();
                // Blocks until the tool exits, so its output files exist before they are read
                // below.
                p.WaitForExit();
                InfoLog.write("处理数字动画文件-4", true);
                #endregion End

                #region 读取输出文件

                // The tool writes the picture file name to solvelix_output.txt. It is read into
                // imgFile and then deleted, and a failed delete is ignored.
                String txtFile = Environment.GetEnvironmentVariable("temp") + "\\solvelix_output.txt";
                String fileName = "";

                StaticFunctionHelper.ReadTxtFile(txtFile, ref fileName);
                // The first text read from the output file is mapped to a picture file name and
                // kept in imgFile for the later upload message.
                imgFile = StaticFunctionHelper.GetPictureFile(fileName);
                try
                {
                    File.Delete(txtFile);
                }
                catch
                {
                }
                #endregion

                #region ZIP文件复制到新的UUID地址
                //获取docid.txt 获取dws路径
                String sourceFile = Environment.GetEnvironmentVariable("temp") + "\\docid.txt";
                // A new GUID folder under temp holds the copy. The file is named with a second,
                // upper-case GUID, which also becomes the upload id.
                String newFilePath = Environment.GetEnvironmentVariable("temp") + "\\" + Guid.NewGuid().ToString();
                DirectoryInfo newFilePathDir = new DirectoryInfo(newFilePath);
                newFilePathDir.Create();//创建目录
                string strguid;
                string txt_newfile;
                // Example: strguid "3F2A…" makes txt_newfile "<temp>\<guid>\3F2A….dws", and later
                // the server key "uploads/resource/3F/3F2A….dws".
                txt_newfile = newFilePath = newFilePath + "\\" + (strguid = Guid.NewGuid().ToString().ToUpper()) + ".dws";
                if (!File.Exists(sourceFile))
                {
                    // Without docid.txt nothing is uploaded, and the empty GUID folder remains.
                    return;
                }
                // Overwrite is allowed; the source is then removed, so a later run cannot pick up
                // a stale docid.txt.
                File.Copy(sourceFile, txt_newfile, true);
                if (File.Exists(sourceFile))
                {
                    File.Delete(sourceFile);
                }
                // The file has already been copied at this point; without AppendParam there is no
                // link to build, so the upload is skipped.
                if (paramArr == null)
                {
                    InfoLog.write("SourceMaterialForm: AppendParam为空", true);
                    return;
                }
                string err = "";
                // The upload runs off the calling thread. Its failure is shown in a message box
                // from that thread, and the wait window is hidden there.
                Thread th = new Thread(() =>
                {
                    linkURL = "";
                    // Example: parts "YQ" and "Yg" decode to "a" and "b", giving "b.a?locked=0";
                    // DoUpload later appends the resource id.
                    linkURL = StaticFunctionHelper.Base64ToStr(paramArr[1]) + "." + StaticFunctionHelper.Base64ToStr(paramArr[0]) + "?locked=0";

                    if (!DoUpload(txt_newfile, strguid, "dws", ref err))
                    {
                        StaticFunctionHelper.MyMessageBox(err, this);
                        StaticFunctionHelper.HideWaitWindow();
                        return;
                    }
                });
                th.Start();
                try
                {
                    if (p != null)
                    {
                        // Releases the tool's process object; any error while closing it is
                        // ignored.
                        p.Close();
                        p.Dispose();
                    }
                }
                catch
                {

                }
                InfoLog.write("处理数字动画文件-5", true);
                GC.Collect();
                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                InfoLog.write("SourceMaterialForm:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 上传文件到OSS
        /// </summary>
        /// <returns></returns>
        bool DoUpload(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            errMsg = "";
            try
            {
                // The server key groups files by the first two characters of the id, e.g. id
                // "AB12" with "dws" gives "uploads/resource/AB/AB12.dws"; an id shorter than 2
                // characters throws into the catch.
                string _uploadFileId = @"uploads/resource/" + localUploadFileId.Substring(0, 2) + @"/" + localUploadFileId + @"." + extention; //服务器路径
                WindowsFormsUpload.Interfaces.OssSignatureInfo _oosSignInfo = StaticFunctionHelper.GetSingnatrue(localUploadFileId + "." + extention, localUploadFileId);
                WindowsFormsUpload.Interfaces.ChangeProgressBar changeProgressBarCallback = new WindowsFormsUpload.Interfaces.ChangeProgressBar(this.ChangeProgressBar);

                string newUrl = SystemConfigInfo.s_oss_url;
                if (newUrl.Contains("https://"))
                {
                    newUrl = newUrl.Substring(newUrl.IndexOf("://") + 2);
                }
                string newserver = SystemConfigInfo.s_server;
                if (newserver.Contains("https://"))
                {
                    newserver = newserver.Substring(newserver.IndexOf("://") + 2);
                }
                this.bFinsh = false;
                // StartUp returns error text; an empty string means the upload succeeded.
                errMsg = RalvaRia.UpLoadAndDownLoad.DSFileUp.StartUp(changeProgressBarCallback, SystemConfigInfo.s_prococol, newUrl, newserver, _oosSignInfo.OssSignature,
                    _oosSignInfo.SignatureTime, SystemConfigInfo.s_bucket_name, SystemConfigInfo.s_accesskey_id, StaticParam.str_cookie, tempPath, _uploadFileId, SystemConfigInfo.s_isCloud, false);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    errMsg = "文件转码出错" + errMsg;
                    InfoLog.write("InsertResourceForm ，上传文件到OSS,(转tpt)：" + errMsg, true);
                    return false;
                }
                InfoLog.write("触发更新，插入素材", true);
                string insertResourceResponseData = string.Empty;
                // InsertRes reports failure by returning an empty id; its message comes back
                // through insertResourceResponseData.
                string uploadFileIds = this.InsertRes(_uploadFileId, ref insertResourceResponseData);
                if (string.IsNullOrEmpty(uploadFileIds))
                {
                    errMsg = insertResourceResponseData;
                    return false;
                }
                // Completes the link that ShowDWS's thread started, so the message below carries
                // the full link.
                this.linkURL += uploadFileIds;
                JObject jsonImgRes = new JObject();
                jsonImgRes.Add("type", "image");
                jsonImgRes.Add("imagebase64", "");
                jsonImgRes.Add("imageurl", "");
                JArray jsonallfilesImg = new JArray();
                JObject jsonChildImg = new JObject();
                jsonChildImg.Add("file", this.linkURL);
                jsonChildImg.Add("fileid", this.imgFile);
                jsonChildImg.Add("filename", "");
                jsonChildImg.Add("filesize", "");
                jsonallfilesImg.Add(jsonChildImg);
                jsonImgRes.Add("allfiles", jsonallfilesImg);
                var _jsonstringImg = jsonImgRes.ToString();
                StaticFunctionHelper.SendMsg("SOURCEMATERIALCOMPLETIONRESULTSIMAGE", _jsonstringImg);
            }
            catch (Exception ex)
            {
                InfoLog.write("InsertResourceForm , 上传文件到OSS描述：" + ex.Message + ";开始异常" + ex.StackTrace, true);
                // Copying the exception text into errMsg makes the final return false.
                errMsg = ex.Message;
            }
            return string.IsNullOrEmpty(errMsg);
        }

        //进度条
        public void ChangeProgressBar(string total, double value)
        {
        }

        /// <summary>
        /// 插入白板素材，返回资源ID
        /// </summary>
        /// <param name="datafile">文件路径</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns>返回资源ID</returns>
        string InsertRes(string datafile, ref string errMsg)
        {
            string resinfoid = "";
            StringBuilder upImageInfo = new StringBuilder();
            int loc = datafile.LastIndexOf(@"/");
            int loc1 = datafile.LastIndexOf(@".");
            // Example: "uploads/resource/AB/AB12.dws" gives upImageName "AB12.dws". Name then
            // drops the last four characters and is upper-cased to "AB12", which assumes a
            // three-letter extension.
            string upImageName = datafile.Substring(loc + 1);
            string resClassify = "dws";
            string responseData = string.Empty;
            object obj = null;

            // The posted string starts with header-style lines separated by CRLF, followed by the
            // JSON text; it is all sent together as the request body.
            upImageInfo.Append("Referer:http://");
            upImageInfo.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(upImageName)).Replace("=", ""));
            upImageInfo.Append(".upload-host.example\r\n");
            upImageInfo.Append("Accept-Language: en-AS\r\n");
            upImageInfo.Append("User-Agent: Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; .NET CLR 1.1.4322)\r\n");

            upImageInfo.Append(@"{""Name"":""" + upImageName.Substring(0, upImageName.Length - 4).ToUpper() + @""",""Resclassify"":""" + resClassify + @""",""Originalname"":""");
            // The person name goes in as UTF-8 base64 with the '=' padding removed.
            upImageInfo.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(StaticParam.baseInfo.m_personname)).Replace("=", ""));
            upImageInfo.Append(@""",""Authorid"":""" + StaticParam.baseInfo.m_personid);
            upImageInfo.Append(@""",""Authorcode"":""");
            upImageInfo.Append(@""",""Identityid"":""" + StaticParam.baseInfo.m_identityid);
            upImageInfo.Append(@""",""Courseid"":""");
            upImageInfo.Append(@""",""Relationinfo"":""");
            upImageInfo.Append(@""",""Uploadfilename"":""");
            upImageInfo.Append(@"""}");

            var str = upImageInfo.ToString();
            upImageInfo.Clear();
            var url = SystemConfigInfo.s_server + "/UploadResNewApi/UploadDSP2Resource";

            // A nonzero return means the request failed; errMsg is then whatever WebMessageEx set.
            if (GetWebMessage.WebMessageEx(url, StaticParam.str_cookie, ref responseData, ref errMsg, "POST", str, false, 10000, "", string.Empty) != 0)
            {
                InfoLog.write("InsertResourceForm ，插入素材，GetWebMessage:" + errMsg + "；url：" + url + "，postData" + str + "； responseData：" + responseData, true);
            }
            else
            {
                if (string.IsNullOrEmpty(responseData))
                {
                    errMsg = string.Format("返回插入信息为空");
                    InfoLog.write("InsertResourceForm ，插入素材返回为空，GetWebMessage:" + errMsg + "；url：" + url + "，postData" + str + "； responseData：" + responseData, true);
                }
                else if (SerializeUtils.Serialize(responseData.Trim(), typeof(ToolBrowser.Modle.InsertResourceResult), ref obj, ref errMsg) != 0)
                {
                    InfoLog.write("InsertResourceForm ，插入素材Serialize 插入资源返回（InsertResourceResult）" + url + "，postData" + str + "； responseData：" + responseData, true);
                }
                else
                {
                    ToolBrowser.Modle.InsertResourceResult iresult = obj as ToolBrowser.Modle.InsertResourceResult;
                    if (iresult == null)
                    {
                        errMsg = string.Format("插入资源报错");
                        InfoLog.write("插入素材：返回iresult为空", true);
                    }
                    else if (iresult.Success != true)
                    {
                        InfoLog.write("插入素材：" + "result.Success=" + iresult.Success.ToString() + "；url：" + url + "，postData" + str + "； responseData：" + responseData, true);
                        errMsg = string.Format("插入资源报错");
                    }
                    else
                    {
                        // Success path: the id comes from the parsed result and errMsg is still
                        // empty here.
                        resinfoid = iresult.ResourceInfoId;
                    }
                }
            }

            // This also runs on success, so errMsg always ends non-empty; only the returned id
            // tells success from failure.
            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = string.Format("提交返回失败");
            }
            return resinfoid;
        }

        /// <summary>
        /// Same upload and registration as DoUpload, but progress goes to ChangeProgressBarDWS and
        /// the wait window is hidden on success. No result message is sent; the id is only appended
        /// to linkURL.
        /// </summary>
        bool DoUploadDWS(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            InfoLog.write("处理数字动画文件-DoUploadDWS-1", true);
            errMsg = "";
            try
            {
                string _uploadFileId = @"uploads/resource/" + localUploadFileId.Substring(0, 2) + @"/" + localUploadFileId + @"." + extention; //服务器路径
                WindowsFormsUpload.Interfaces.OssSignatureInfo _oosSignInfo = StaticFunctionHelper.GetSingnatrue(localUploadFileId + "." + extention, localUploadFileId);
                WindowsFormsUpload.Interfaces.ChangeProgressBar changeProgressBarCallback = new WindowsFormsUpload.Interfaces.ChangeProgressBar(this.ChangeProgressBarDWS);

                string newUrl = SystemConfigInfo.s_oss_url;
                if (newUrl.Contains("https://"))
                {
                    newUrl = newUrl.Substring(newUrl.IndexOf("://") + 2);
                }
                string newserver = SystemConfigInfo.s_server;
                if (newserver.Contains("https://"))
                {
                    newserver = newserver.Substring(newserver.IndexOf("://") + 2);
                }
                errMsg = RalvaRia.UpLoadAndDownLoad.DSFileUp.StartUp(changeProgressBarCallback, SystemConfigInfo.s_prococol, newUrl, newserver, _oosSignInfo.OssSignature,
                    _oosSignInfo.SignatureTime, SystemConfigInfo.s_bucket_name, SystemConfigInfo.s_accesskey_id, StaticParam.str_cookie, tempPath, _uploadFileId, SystemConfigInfo.s_isCloud, false);
                // Here the flag is cleared after StartUp returns, not before as in DoUpload.
                this.bFinsh = false;
                if (!string.IsNullOrEmpty(errMsg))
                {
                    errMsg = "文件转码出错" + errMsg;
                    InfoLog.write("InsertRemoteResourceForm ，上传文件到OSS,(转tpt)：" + errMsg, true);
                    return false;
                }
                else
                {
                    string insertResourceResponseData = string.Empty;
                    string uploadFileIds = this.InsertRes(_uploadFileId, ref insertResourceResponseData);
                    if (string.IsNullOrEmpty(uploadFileIds))
                    {
                        errMsg = "文件转码出错" + errMsg;
                        InfoLog.write("InsertRemoteResourceForm ，文件上传oss成功，插入资源失败：" + errMsg, true);
                        return false;
                    }
                    else
                    {
                        this.linkURL += uploadFileIds;
                        StaticFunctionHelper.HideWaitWindow();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("InsertRemoteResourceForm 上传文件到Oss描述：" + ex.Message + ";开始异常" + ex.StackTrace, true);
            }
            return string.IsNullOrEmpty(errMsg);
        }

        /// <summary>
        /// Progress callback for DoUploadDWS; any exception inside it is logged, not passed back to
        /// the uploader.
        /// </summary>
        public void ChangeProgressBarDWS(string total, double value)
        {
            try
            {
                if (value == 100)
                {
                    if (bFinsh == false)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SourceMaterialForm:" + ex.Message + ";开始异常：" + ex.StackTrace, true);
            }
        }

        private void SourceMaterialForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from the
            // finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 代码生成的

        /// <summary>
        /// Designer layout: fixed border, centred, starting maximized, with the FormClosing handler
        /// attached.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SourceMaterialForm));
            this.SuspendLayout();
            // 
            // SourceMaterialForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(950, 528);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$Icon")));
            this.Name = "SourceMaterialForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "原创素材";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SourceMaterialForm_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
