/*
 * Saves the active PowerPoint presentation as a temporary copy under a name the user types,
 * uploads that copy to object storage with a server-issued signature, and then registers it with
 * the lesson server. The confirm click checks the name, saves the copy into a GUID-named folder
 * under TMP, and starts a worker thread running StartUp, which calls DoUpload. DoUpload gets a
 * signature from GetSingnatrue and hands the file to DSFileUp, with ChangeProgressBar as the
 * progress callback. ChangeProgressBar moves onto the UI thread and, the first time progress
 * reaches the maximum, posts either an edit request or a three-step create chain. It then reports
 * the outcome, raises NotifyUploadSucEvent on success and closes ParentForm. ParentForm must be
 * set before any of these close paths runs.
 */
namespace LessonPreparationToolAddIn.View.WpfView
{
    using RalvaRia.UpLoadAndDownLoad;
    using LessonPreparationToolAddIn.ObvoTor;
    using LessonPreparationToolAddIn.ObteRix;
    using LessonPreparationToolAddIn.Enumeration;
    using LessonPreparationToolAddIn.Model;
    using LessonPreparationToolAddIn.Model.UdpModel;
    using Model;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using WindowsFormsUpload.Interface;
    using WindowsFormsUpload.Interfaces;
    using WindowsFormsUpload.Utils;
    using System.Windows.Input;

    /// <summary>
    /// PPTUploadAndUpdataContro.xaml 的交互逻辑
    /// </summary>
    public partial class PPTUploadAndUpdataContro : UserControl
    {
        #region 字段：定义当前JS上传资源模型

        /// <summary>
        /// Set by the caller before the control is shown. Window_Loaded copies its Resourcename
        /// into the name box. ChangeProgressBar uses it to pick the edit request or the create
        /// chain, and the create chain reads its structure, subject, scheme, grade and other ids.
        /// </summary>
        public TeachModel CurrentJsUploadModel;

        #endregion

        /// <summary>
        /// Guard so that registration with the server runs once per upload. DoUpload clears it
        /// before each transfer, and ChangeProgressBar sets it when progress first hits the
        /// maximum. For example, with callbacks of 40, 100 and 100, only the first 100 starts the
        /// requests.
        /// </summary>
        private bool bFinsh = false;

        /// <summary>
        /// 主键
        /// </summary>
        public int resource_id_int;

        public string resourceName = "";

        #region PPT资源上传

        /// <summary>
        /// Parameterless callback signature for listeners that want to know when the whole upload
        /// and registration chain has succeeded.
        /// </summary>
        public delegate void DNotifyUploadSuc();

        /// <summary>
        /// Backing field for ParentForm. Success, failure, cancel and the close button all close
        /// this form, so it has to be assigned through the internal setter first.
        /// </summary>
        private UploadAndUpdataForm eu;

        /// <summary>
        /// Backing delegate for NotifyUploadSucEvent. ChangeProgressBar invokes it on the UI thread
        /// only after every server step reports success, and before the success message box is
        /// shown.
        /// </summary>
        private DNotifyUploadSuc ev;

        /// <summary>
        /// The custom add and remove just combine and remove handlers on ev. Subscribers are called
        /// with no arguments once per successful upload.
        /// </summary>
        public event DNotifyUploadSuc NotifyUploadSucEvent
        {
            add { this.ev += value; }
            remove { this.ev -= value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PPTUploadAndUpdataContro()
        {
            InitializeComponent();
        }

        #region [属性]上级窗体

        /// <summary>
        /// The hosting form that this control closes when it finishes. The setter is internal, so
        /// only code in the same assembly can attach the host.
        /// </summary>
        public UploadAndUpdataForm ParentForm
        {
            get { return this.eu; }
            internal set { this.eu = value; }
        }

        #endregion

        /// <summary>
        /// 点击确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SureButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string strErrorMsgInfo = string.Empty;
                StringBuilder tmpstrd = new StringBuilder();
                // Strips a trailing ".pptx" first and then a trailing ".ppt", both ignoring case,
                // so "Lesson.PPTX" becomes "Lesson". The same stripping is repeated in
                // ChangeProgressBar when the name is sent to the server.
                string newFilName = this.tb1.Text.Trim();
                if (newFilName.EndsWith(".pptx", StringComparison.CurrentCultureIgnoreCase))
                {
                    newFilName = newFilName.Substring(0, newFilName.ToLower().LastIndexOf(".pptx"));
                }
                if (newFilName.EndsWith(".ppt", StringComparison.CurrentCultureIgnoreCase))
                {
                    newFilName = newFilName.Substring(0, newFilName.ToLower().LastIndexOf(".ppt"));
                }
                // Both checks run in turn, and the length check overwrites the message if both
                // match. Any failure shows a message box and returns before the button is
                // disabled, so the user can correct the name and try again.
                if (string.IsNullOrEmpty(newFilName))
                {
                    strErrorMsgInfo = string.Format("资源名不能为空！");
                }
                if (newFilName.Length > 50)
                {
                    strErrorMsgInfo = string.Format("资源名不能超过{0}个字符", 50);
                }
                if (!string.IsNullOrEmpty(strErrorMsgInfo))
                {
                    StaticFunctionHelper.MyMessageBox(strErrorMsgInfo);
                    return;
                }
                // The button stays disabled while the upload runs. It is enabled again by
                // StartUp's failure paths, by ChangeProgressBar at completion, or by the catch
                // below. The maximum of 100 is the value ChangeProgressBar compares against to
                // detect completion.
                this.sure_btn.IsEnabled = false;
                this.progressBarUpload.Maximum = 100;


                string name = newFilName;
                string houzhui = ".pptx";
                string houzhuitmp = ".ppt";
                // Picks the file suffix and the extension handed to the thread. A plain name such
                // as "Lesson" falls into the else branch and gets suffix ".ppt" with extension
                // ".ppt". The first two branches are reached only when a suffix survives the
                // stripping above, as in "a.pptx.pptx", which becomes "a.pptx".
                if (name.ToLower().EndsWith(".pptx"))
                {
                    houzhui = "";
                    houzhuitmp = ".pptx";
                }
                else if (name.ToLower().EndsWith(".ppt"))
                {
                    houzhui = "";
                    houzhuitmp = ".ppt";
                }
                else
                {
                    houzhui = ".ppt";
                }

                // Each upload gets its own folder, named by an upper-cased GUID, under the TMP
                // directory. The same GUID later becomes the storage file name and the id sent to
                // the server.
                string temppath = Environment.GetEnvironmentVariable("TMP");
                string strGuid = Guid.NewGuid().ToString().ToUpper();
                string path = temppath + "\\" + strGuid;
                if (!System.IO.Directory.Exists(path))
                    System.IO.Directory.CreateDirectory(path);
                string strPptxPath = "";
                strPptxPath = path + "\\" + name + houzhui;
                try
                {
                    // A presentation that has never been saved has no file at its FullName, so it
                    // is simply saved as the temp copy. A saved presentation is saved to the temp
                    // path and then back to its original path, because SaveAs moves the open
                    // presentation to the new path and the second call points it back at the
                    // user's file.
                    if (!System.IO.File.Exists(Globals.ThisAddIn.Application.ActivePresentation.FullName))
                    {
                        try
                        {
                            Globals.ThisAddIn.Application.ActivePresentation.SaveAs(strPptxPath,
                                        Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                        }
                        catch (Exception oe)
                        {
                            InfoLog.write("获取当前编辑文件路径失败.原因为:" + oe.Message + " 详细信息：" + oe.StackTrace, true);
                        }
                    }
                    else
                    {
                        string strCommonReource = Globals.ThisAddIn.Application.ActivePresentation.FullName;
                        Globals.ThisAddIn.Application.ActivePresentation.SaveAs(strPptxPath,
                                    Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                        Globals.ThisAddIn.Application.ActivePresentation.SaveAs(strCommonReource,
                                   Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                    }
                }
                catch (Exception oe1)
                {
                    InfoLog.write("另存为文件失败.原因为:" + oe1.Message + " 详细信息：" + oe1.StackTrace, true);
                }
                // StartUp reads this array by position: the full path of the temp copy, the GUID,
                // then the extension with its leading dot. Running StartUp on a separate thread
                // keeps the UI free while the transfer is in progress.
                var obj = new object[] { strPptxPath, strGuid, houzhuitmp };
                Thread thrd = new Thread(StartUp);
                thrd.Start(obj);
            }
            catch (Exception ee)
            {
                this.sure_btn.IsEnabled = true;
                InfoLog.write("点击确定按钮事件失败.原因为:" + ee.Message + " 详细信息：" + ee.StackTrace, true);
            }
        }
        /// <summary>
        /// 线程处理
        /// </summary>
        /// <param name="obj"></param>
        public void StartUp(object obj)
        {
            try
            {
                var arrr = obj as object[];
                string temppath = "";
                string localUploadFileId = "";
                string extention = "";
                // If the array holds fewer than three items, all three values stay empty and
                // DoUpload is called with empty strings. If obj is not an object array, the catch
                // below resets the UI.
                if (arrr.Length != 0 && arrr.Length >= 3)
                {
                    temppath = arrr[0].ToString();
                    localUploadFileId = arrr[1].ToString();
                    extention = arrr[2].ToString();
                }

                string errMsg = string.Empty;
                if (!this.DoUpload(temppath, localUploadFileId, extention, ref errMsg))
                {
                    InfoLog.write("DoUpload失败：原因为" + errMsg, true);
                    errMsg = "资源上传失败!";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                       new System.Threading.ThreadStart(delegate()
                       {
                           this.progressBarUpload.Value = 0;
                           this.sure_btn.IsEnabled = true;
                       }));
                }
            }
            catch (Exception ee)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                       new System.Threading.ThreadStart(delegate()
                       {
                           this.progressBarUpload.Value = 0;
                           this.sure_btn.IsEnabled = true;
                       }));
                InfoLog.write("上传资源失败.原因为:" + ee.Message + " 详细信息：" + ee.StackTrace, true);
            }
        }

        /// <summary>
        /// 获取签名信息
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <returns></returns>
        private OssSignatureInfo GetSingnatrue(string filename, string fileGUID)
        {
            string tempFilename = filename;
            OssSignatureInfo info = new OssSignatureInfo();
            info.FileName = tempFilename;
            string tempOssKey = SystemConfigInfo.s_resource_path;//对应的文件路径
            try
            {
                // For a GUID-based name the folder is the name's first two characters. With
                // s_resource_path "/res" and filename "3F2A-....ppt", tempOssKey becomes
                // "/res/3F/3F2A-....ppt". The leading slash is removed only in OssKey, which
                // becomes "bkt/res/3F/3F2A-....ppt" for bucket "bkt".
                tempOssKey = tempOssKey + "/" + tempFilename.Substring(0, 2) + "/" + tempFilename;
                info.OssKey = string.Format("{0}/{1}", SystemConfigInfo.s_bucket_name, tempOssKey.StartsWith("/") ? tempOssKey.Substring(1) : tempOssKey);
                info.FileId = fileGUID;
                info.OssSignature = string.Empty;
                string outParam = string.Empty;
                SignatureReturn message = null;
                string errorMsg = "";
                //签名请求url
                string url = "http://signature.example/api/Oss/signature";
                // The trailing comma is added and then cut off by the Substring, so the query ends
                // up as "?fileName=N&fileKey=K&type=PUT". The values are inserted as they are,
                // without URL encoding.
                url = url + "?fileName=" + string.Format("{0}&fileKey={1}", info.FileName, info.OssKey) + ",";
                url = url.Substring(0, url.Length - 1);
                url += "&type=PUT";
                //向目标服务器发送文件签名请求
                if (WebUtil.get_assign(url, ref outParam, ref errorMsg, true, false) != 3)
                {
                    InfoLog.write("签名请求不到服务器返回正确数据", true);
                }
                //返回结果转换
                if (GetWebMessage.GetSignatureInfos(outParam, ref message) != 3)
                {
                    InfoLog.write("签名请求返回的信息错误", true);
                }
                // Only the first signature in the list is used. If parsing left message null or
                // the list empty, this line throws, the catch logs the error, and the info keeps
                // the empty signature set above.
                info.OssSignature = message.SignatureList[0].SignatureDetail;
                info.SignatureTime = message.SignatureList[0].Date_Time;
            }
            catch (Exception ee)
            {
                InfoLog.write("获取签名信息失败.原因为" + ee.Message + " 详细信息：" + ee.StackTrace, true);
            }
            return info;
        }

        /// <summary>
        /// 具体上传操作
        /// </summary>
        /// <param name="tempPath">文件夹路径</param>
        /// <param name="localUploadFileId">文件夹名称</param>
        /// <param name="extention">文件类型</param>
        /// <param name="errMsg">具体错误信息</param>
        /// <returns></returns>
        private bool DoUpload(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            int iret = -1;
            try
            {

                // The object key is the key GetSingnatrue signs: the resource path, then a folder
                // named by the first two characters of the GUID, then the GUID, "." and extention.
                string objName = SystemConfigInfo.s_resource_path + "/" + localUploadFileId.Substring(0, 2) + "/" + localUploadFileId + "." + extention;
                // The extension passed in keeps its dot, so fileName has two dots before "ppt". It
                // is the same string that ends objName, so the signed key and the uploaded key
                // agree.
                string fileName = localUploadFileId + "." + extention;
                OssSignatureInfo signature = this.GetSingnatrue(fileName, localUploadFileId);

                ChangeProgressBar ch = new ChangeProgressBar(this.ChangeProgressBar);  //创建一个进度条控制委托
                string s_oss_url = LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_oss_url;
                if (s_oss_url.Contains("://"))
                {
                    s_oss_url = s_oss_url.Substring(s_oss_url.IndexOf("://") + 3);
                }
                string strProvidedCodeUrl = LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_server;
                if (strProvidedCodeUrl.Contains("://"))
                {
                    strProvidedCodeUrl = strProvidedCodeUrl.Substring(strProvidedCodeUrl.IndexOf("://") + 3);
                }

                // Clearing the flag before the transfer starts lets this upload's first progress
                // value of 100 trigger registration in ChangeProgressBar.
                this.bFinsh = false;
                // The ch delegate is handed over so that transfer progress reaches
                // ChangeProgressBar. The return value is error text, and an empty string means the
                // transfer succeeded.
                string strErrMsg = DSFileUp.StartUp(
                    ch,
                    LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_prococol,
                    s_oss_url,
                    strProvidedCodeUrl,
                    signature.OssSignature,
                    signature.SignatureTime,
                    LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_bucket_name,
                    LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_accesskey_id,
                    LessonPreparationToolAddIn.ObvoTor.UserInfo.s_cookie_message,
                    tempPath,
                    objName,
                    LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_isCloud,
                    false,
                    3
                    );
                // On failure this path already shows a message and closes the parent form.
                // Returning false then also makes StartUp reset the progress bar and the button.
                if (!string.IsNullOrEmpty(strErrMsg))
                {
                    InfoLog.write("上传更新PPT具体操作失败：原因为:" + strErrMsg, true);
                    StaticFunctionHelper.MyMessageBox("上传资源失败,请重试" + strErrMsg);
                    this.ParentForm.Close();
                }
                // The result code is 0 on success, 1 when DSFileUp returned an error, and -1 when
                // an exception was caught. Only 0 gives true.
                iret = string.IsNullOrEmpty(strErrMsg) ? 0 : 1;
            }
            catch (Exception ex1)
            {
                InfoLog.write("上传更新PPT具体操作失败.原因为:" + ex1.Message + " 详细信息：" + ex1.StackTrace, true);
            }
            return iret == 0 ? true : false;
        }
        #region 函数:ChangeProgressBar(double value)  滚动栏改变函数;

        /// <summary>
        /// Progress callback for DSFileUp. It queues all its work onto the UI thread with
        /// BeginInvoke, so it can be called from the upload thread. When the bar first reaches its
        /// maximum, it registers the uploaded file with the server, shows the result and closes
        /// ParentForm.
        /// </summary>
        public void ChangeProgressBar(string total, double value)
        {
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                   new System.Threading.ThreadStart(delegate()
                   {
                       try
                       {
                           this.progressBarUpload.Value = value;
                           // Exact equality with Maximum (100) is the only completion test.
                           // Progress that stops below 100 never starts registration and never
                           // closes the form from here.
                           if (this.progressBarUpload.Value == this.progressBarUpload.Maximum && !this.bFinsh)
                           {
                               this.bFinsh = true;
                               // The name is read again from the text box at completion time, with
                               // the same suffix stripping as in SureButtonClick, so the sent name
                               // is whatever the box holds at that moment.
                               string resource_name = this.tb1.Text.Trim();
                               if (resource_name.EndsWith(".pptx", StringComparison.CurrentCultureIgnoreCase))
                               {
                                   resource_name = resource_name.Substring(0, resource_name.ToLower().LastIndexOf(".pptx"));
                               }
                               if (resource_name.EndsWith(".ppt", StringComparison.CurrentCultureIgnoreCase))
                               {
                                   resource_name = resource_name.Substring(0, resource_name.ToLower().LastIndexOf(".ppt"));
                               }
                               string strErrMessage = string.Empty;
                               StringBuilder strdForQuest = new StringBuilder();
                               // total is the object key. For ".../3F/3F2A..ppt" (the extension
                               // passed keeps its "."), filenameNoExtension is "3F2A..ppt",
                               // preList is "ppt", and the id used below is "3F2A." (dot kept).
                               int indexOfXieGang1 = total.LastIndexOf('/');
                               int indexOfXieGang2 = total.LastIndexOf('.');
                               string filenameNoExtension = total.Substring(indexOfXieGang1 + 1);
                               string preList = total.Substring(indexOfXieGang2 + 1);
                               string jsonResult = string.Empty;
                               string webStrQuest = string.Empty;
                               string strUrl = string.Empty;
                               object m = null;
                               // The button is enabled before any request is made. If any step
                               // below throws, the inner catch only logs the error, so the form
                               // stays open with the button usable again.
                               this.sure_btn.IsEnabled = true;
                               // Edit mode needs a model that was opened for editing. Any other
                               // case, including a null model, takes the create chain.
                               if (CurrentJsUploadModel != null && CurrentJsUploadModel.BFromOpenOrEdit && CurrentJsUploadModel.Open_or_creat == LessonPreparationToolAddIn.Enumeration.PPTOpenOREdit.Edit)
                               {
                                   strdForQuest.Append("type=edit&resourceId=" + this.CurrentJsUploadModel.resource_id_int);
                                   // The id is cut from the key as described above and then
                                   // upper-cased. Because the GUID was upper-cased when it was
                                   // created, this sends the same text as the create path.
                                   strdForQuest.Append("&resourceMyinfoId=" + filenameNoExtension.Substring(0, filenameNoExtension.Length - preList.Length - 1).ToUpper());
                                   strdForQuest.Append("&resourceExt=" + preList);
                                   strdForQuest.Append("&resourceName=" + resource_name);
                                   webStrQuest = strdForQuest.ToString();
                                   strUrl = LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_server + "/api/ssi/json/saveResource";
                                   if (GetWebMessage.WebMessageEx(strUrl,
                                       LessonPreparationToolAddIn.ObvoTor.UserInfo.s_cookie_message,
                            ref jsonResult, ref strErrMessage, "POST", webStrQuest, false, 10000, "utf-8", string.Empty) != 0)
                                   {
                                       InfoLog.write("更新资源失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                   }
                                   // An empty response counts as a failure even if the request
                                   // reported success. Otherwise the response's "success" field is
                                   // cast to bool, and a missing or non-boolean field throws into
                                   // the inner catch.
                                   if (string.IsNullOrEmpty(jsonResult))
                                   {
                                       //获取资源失败
                                       strErrMessage = string.Format("获取资源信息失败");
                                       InfoLog.write("更新资源失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                   }
                                   else
                                   {
                                       bool updated = (bool)((JObject)(JsonConvert.DeserializeObject(jsonResult)))["success"];
                                       if (!updated)
                                       {
                                           strErrMessage = "更新资源失败！";
                                           InfoLog.write("更新资源失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                       }
                                   }
                               }
                               else
                               {
                                   // The name and the creator's name are sent as Base64 of their
                                   // UTF-8 bytes, with each "+" replaced by "#**". A Base64 result
                                   // of "+w==" is sent as "#**w==", while "/" and "=" are left as
                                   // they are.
                                   strdForQuest.Append("title=" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(resource_name)).Replace("+", "#**"));//名称
                                   strdForQuest.Append("&resourceExt=" + preList);
                                   strdForQuest.Append("&resourceMyinfoId=" + filenameNoExtension.Substring(0, filenameNoExtension.Length - preList.Length - 1));
                                   strdForQuest.Append("&creatorTrueName=" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(LessonPreparationToolAddIn.ObvoTor.UserInfo.s_person_name)).Replace("+", "#**"));
                                   strdForQuest.Append("&structureid=" + this.CurrentJsUploadModel.Structureid);
                                   strdForQuest.Append("&visibility=0");
                                   strdForQuest.Append("&type=0");
                                   strdForQuest.Append("&creatorId=" + LessonPreparationToolAddIn.ObvoTor.UserInfo.s_person_id);
                                   strdForQuest.Append("&userType=-1");//默认值即可
                                   strdForQuest.Append("&identity=" + LessonPreparationToolAddIn.ObvoTor.UserInfo.s_identity_id);
                                   strdForQuest.Append("&isPublished=0");//默认值即可
                                   strdForQuest.Append("&isShoped=0");//默认值即可
                                   strdForQuest.Append("&potentailStudentCount=-1&actualStudentCount=-1&effectiveTime=2017-11-11");//默认值即可
                                   strdForQuest.Append("&settingId=" + this.CurrentJsUploadModel.Subject_id);
                                   if (CurrentJsUploadModel == null)
                                   {
                                       strdForQuest.Append("&stepId=&stageId=" + LessonPreparationToolAddIn.ObvoTor.UserInfo.s_stage_id);
                                   }
                                   else
                                   {
                                       strdForQuest.Append("&stepId=&stageId=" + this.CurrentJsUploadModel.Gradeid);
                                   }

                                   webStrQuest = strdForQuest.ToString();
                                   strdForQuest.Clear();
                                   jsonResult = string.Empty;
                                   strUrl = LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_server + "/api/ssi/json/uploadResourceByTeacher";
                                   // First of up to three create steps, each a POST that carries
                                   // the user's cookie and uses a 10000 timeout argument. Each
                                   // step runs only if the one before it succeeded, and a failure
                                   // leaves its message in strErrMessage for the report at the
                                   // end.
                                   if (GetWebMessage.WebMessageEx(strUrl,
                                       LessonPreparationToolAddIn.ObvoTor.UserInfo.s_cookie_message,
                            ref jsonResult, ref strErrMessage, "POST", webStrQuest, false, 10000, "utf-8", string.Empty) != 0)
                                   {
                                       InfoLog.write("插入资源失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                   }
                                   else if (string.IsNullOrEmpty(jsonResult))
                                   {
                                       strErrMessage = string.Format("获取资源信息失败");
                                       InfoLog.write("插入资源失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                   }
                                   else
                                   {
                                       // A return value of 0 means the response was parsed into an
                                       // InsertResourceResult. A null result and a result whose
                                       // Success is false both end with the same message.
                                       if (SerializeUtils.Serialize(jsonResult.Trim(), typeof(InsertResourceResult), ref m, ref strErrMessage) != 0)
                                       {
                                           InfoLog.write("插入资源失败.原因为:地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                       }
                                       else
                                       {
                                           InsertResourceResult resultM = m as InsertResourceResult;
                                           if (resultM == null)
                                           {
                                               strErrMessage = string.Format("插入资源超时");
                                               InfoLog.write("插入资源信息超时too", true);
                                           }
                                           else
                                           {
                                               if (!resultM.Success)
                                               {
                                                   InfoLog.write("插入资源失败，原因值为" + resultM.Success + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                                   strErrMessage = string.Format("插入资源超时");
                                               }
                                               else
                                               {
                                                   // Second step: attaches the new resource to the
                                                   // model's scheme. It uses the ResourceMyinfoId that
                                                   // the server returned in the first step, not the
                                                   // local GUID.
                                                   strdForQuest.Append("type=save&creatorId=" + LessonPreparationToolAddIn.ObvoTor.UserInfo.s_person_id);
                                                   strdForQuest.Append("&identity=" + LessonPreparationToolAddIn.ObvoTor.UserInfo.s_identity_id);
                                                   strdForQuest.Append("&schemeId=" + this.CurrentJsUploadModel.SchemeId);
                                                   // For a returned id "R1" this sends
                                                   // "resources=R1_0,0", while delResources is sent
                                                   // empty.
                                                   strdForQuest.Append("&resources=" + string.Format("{0}_{1}", resultM.ResourceMyinfoId, 0) + ",0");
                                                   strdForQuest.Append("&structureid=" + this.CurrentJsUploadModel.Structureid);
                                                   strdForQuest.Append("&settingId=" + this.CurrentJsUploadModel.Subject_id);
                                                   strdForQuest.Append("&visibility=0");
                                                   strdForQuest.Append("&volume=" + this.CurrentJsUploadModel.VolumeID);
                                                   strdForQuest.Append("&term=" + this.CurrentJsUploadModel.Termid);
                                                   strdForQuest.Append("&coursepackage=" + this.CurrentJsUploadModel.Coursepackageid);
                                                   strdForQuest.Append("&resourcetypeid=" + this.CurrentJsUploadModel.Resourcetypeid);
                                                   strdForQuest.Append("&stepId=&stageId=" + this.CurrentJsUploadModel.Gradeid);
                                                   strdForQuest.Append("&delResources=");
                                                   webStrQuest = strdForQuest.ToString();
                                                   strdForQuest.Clear();

                                                   jsonResult = string.Empty;
                                                   strUrl = LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_server + "/api/ssi/json/saveSchemeAndResourcesForIns";
                                                   if (GetWebMessage.WebMessageEx(strUrl,
                                                       LessonPreparationToolAddIn.ObvoTor.UserInfo.s_cookie_message,
                                            ref jsonResult, ref strErrMessage, "POST", webStrQuest, false, 10000, "utf-8", string.Empty) != 0)
                                                   {
                                                       strErrMessage = string.Format("上传资源失败，请重新点击重试！");
                                                       InfoLog.write("与云端交互失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                                   }
                                                   else
                                                   {
                                                       // The raw response of the second step is logged
                                                       // before it is checked.
                                                       InfoLog.write("唐们测" + jsonResult, true);
                                                       if (string.IsNullOrEmpty(jsonResult))
                                                       {
                                                           strErrMessage = string.Format("上传资源超时");
                                                           InfoLog.write("与云端交互失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                                       }
                                                       else
                                                       {
                                                           if (SerializeUtils.Serialize(jsonResult.Trim(), typeof(SaveResourceResult), ref m, ref strErrMessage) != 0)//错误
                                                           {
                                                               strErrMessage = string.Format("上传资源失败，请重新点击重试！");
                                                               InfoLog.write("与云端交互失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                                           }
                                                           else
                                                           {
                                                               SaveResourceResult saveResourceResultM = m as SaveResourceResult;
                                                               if (saveResourceResultM == null)
                                                               {
                                                                   strErrMessage = string.Format("上传资源失败，请重新点击重试！");
                                                                   InfoLog.write("与云端交互失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                                               }
                                                               else
                                                               {
                                                                   if (!saveResourceResultM.Success)
                                                                   {
                                                                       strErrMessage = string.Format("上传资源失败，请重新点击重试！");
                                                                       InfoLog.write("与云端交互失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                                                   }
                                                                   else
                                                                   {
                                                                       // Third step: sends the same returned resource id,
                                                                       // together with the model's suite and resource type,
                                                                       // to the exitResourceForExam endpoint.
                                                                       strdForQuest.Clear();
                                                                       jsonResult = string.Empty;
                                                                       strdForQuest.Append("type=save&creatorId=" + LessonPreparationToolAddIn.ObvoTor.UserInfo.s_person_id);
                                                                       strdForQuest.Append("&identity=" + LessonPreparationToolAddIn.ObvoTor.UserInfo.s_identity_id);
                                                                       strdForQuest.Append("&resourcetypeid=" + this.CurrentJsUploadModel.Resourcetypeid);
                                                                       strdForQuest.Append("&suiteid=" + this.CurrentJsUploadModel.Suiteid);
                                                                       strdForQuest.Append("&resourceIds=" + resultM.ResourceMyinfoId);
                                                                       webStrQuest = strdForQuest.ToString();
                                                                       strdForQuest.Clear();
                                                                       jsonResult = string.Empty;
                                                                       strUrl = LessonPreparationToolAddIn.ObvoTor.SystemConfigInfo.s_server + "/api/ssi/json/exitResourceForExam";
                                                                       if (GetWebMessage.WebMessageEx(strUrl,
                                                                           LessonPreparationToolAddIn.ObvoTor.UserInfo.s_cookie_message,
                ref jsonResult, ref strErrMessage, "POST", webStrQuest, false, 10000, "utf-8", string.Empty) != 0)
                                                                       {
                                                                           strErrMessage = string.Format("上传资源失败，请重新点击重试！");
                                                                           InfoLog.write("加入资源超时，原因值为" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                                                       }
                                                                       else
                                                                       {
                                                                           InfoLog.write("唐们测" + jsonResult, true);
                                                                           if (string.IsNullOrEmpty(jsonResult))
                                                                           {
                                                                               strErrMessage = string.Format("上传资源失败，请重新点击重试！");
                                                                               InfoLog.write("与云端交互失败.原因为:" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                                                           }
                                                                           else
                                                                           {
                                                                               JObject jsonResultm = (JObject)JsonConvert.DeserializeObject(jsonResult);
                                                                               if (jsonResultm != null)
                                                                               {
                                                                                   // Success is tested by text. A value of True or
                                                                                   // "true" both pass, because the text is lower-cased
                                                                                   // and searched for "true". A response that parses to
                                                                                   // null leaves strErrMessage as it already was.
                                                                                   if (jsonResultm["success"].ToString().ToLower().Contains("true"))
                                                                                   {
                                                                                       strErrMessage = "";
                                                                                   }
                                                                                   else
                                                                                   {
                                                                                       strErrMessage = "上传资源失败，请重新点击重试！";
                                                                                       InfoLog.write("加入资源超时" + strErrMessage + "，地址为" + strUrl + "|提交信息为" + webStrQuest + "|" + "返回信息为" + jsonResult, true);
                                                                                   }
                                                                               }
                                                                           }
                                                                       }
                                                                   }
                                                               }
                                                           }
                                                       }
                                                   }
                                               }
                                           }
                                       }
                                   }
                               }

                               // The bar is forced to 100 before the outcome is reported. Any
                               // remaining text in strErrMessage decides between the two branches
                               // below.
                               this.progressBarUpload.Value = 100;

                               // On failure the bar is reset to 0 and the form is closed. The
                               // message stays non-empty, so the success block below is skipped.
                               if (!string.IsNullOrEmpty(strErrMessage))
                               {
                                   StaticFunctionHelper.MyMessageBox(strErrMessage);
                                   this.progressBarUpload.Value = 0;
                                   this.ParentForm.Close();
                               }

                               if (string.IsNullOrEmpty(strErrMessage))
                               {
                                   strErrMessage = "资源上传成功！";
                                   // Listeners run before the success message box and before the
                                   // form closes.
                                   if (ev != null)
                                   {
                                       ev();
                                   }
                                   StaticFunctionHelper.MyMessageBox(strErrMessage);
                                   this.ParentForm.Close();
                               }
                           }
                       }
                       catch (Exception ee)
                       {
                           InfoLog.write("修改把，出错了搞成异步的，出错原因为：" + ee.Message + " 详细信息：" + ee.StackTrace, true);
                       }
                   }));
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the name box from the model unless its Resourcename, lower-cased, equals the
            // literal shown. A model must have a non-null Resourcename, or ToLower throws.
            if ((CurrentJsUploadModel != null) && !CurrentJsUploadModel.Resourcename.ToLower().Equals("powerpoint 演示文稿"))
            {
                this.tb1.Text = CurrentJsUploadModel.Resourcename;
            }

        }

        /// <summary>
        /// 取消上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops any transfer that DSFileUp has running and then closes the host form.
                // Errors are only logged.
                DSFileUp.ExitUpload();
                this.ParentForm.Close();
            }
            catch (Exception ee)
            {
                string error = "出错了啊啊啊啊啊啊" + ee.Message;
                InfoLog.write("出错原因，点了取消：" + error, true);
            }
        }
        #endregion

        /// <summary>
        /// These mouse handlers have empty bodies, so mouse input on the grid and the buttons has
        /// no code-behind effect.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void ButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        #region 关闭事件
        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Same as cancel, but without a try, so an exception from ExitUpload or Close goes to
            // the caller of the event.
            RalvaRia.UpLoadAndDownLoad.DSFileUp.ExitUpload();
            this.ParentForm.Close();
        }
        #endregion
    }
}
