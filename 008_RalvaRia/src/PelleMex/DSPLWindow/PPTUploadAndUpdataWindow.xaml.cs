/*
 * Uploads the presentation open in the current PPT tab as a resource and then registers it on the
 * server. The confirm handler validates the name, saves a copy of the presentation into a fresh
 * folder under TEMP, and hands its path, a GUID and an extension to StartUp on a background
 * thread. DoUpload sends that file through DSFileUp. DSFileUp reports progress to
 * ChangeProgressBar, which runs the registration calls on the UI thread when the bar reaches its
 * maximum. It either edits an existing resource or chains three insert calls, then shows the
 * outcome and closes the window on success.
 */
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.UpLoadAndDownLoad;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// PPTUploadAndUpdataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PPTUploadAndUpdataWindow : Window
    {
        /// <summary>
        /// Guards ChangeProgressBar so the registration calls run once per upload even if several
        /// progress reports reach the maximum. DoUpload resets it to false before each new
        /// transfer.
        /// </summary>
        private bool bFinsh = false;
        public int resource_id_int = 0;//资源id
        public string resourceName = "";
        /// <summary>
        /// Captured in Window_Loaded and read later by ChangeProgressBar to choose between edit and
        /// insert and to fill the request bodies.
        /// </summary>
        PPTUserControl pptUserControl;
        public PPTUploadAndUpdataWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Assumes the active tab holds a PPTUserControl. The name box is prefilled from the
            // upload model unless Resourcename is the text "true" in any letter case.
            pptUserControl = PelleMexWindow.tab.cur_control as PPTUserControl;
            if (pptUserControl.CurrentJsUploadModel != null && !pptUserControl.CurrentJsUploadModel.Resourcename.ToLower().Equals("true"))
            {
                tb1.Text = pptUserControl.CurrentJsUploadModel.Resourcename;
            }
        }

        private void SureButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string title = string.Empty;
                StringBuilder sb = new StringBuilder();

                // Validation happens before anything is saved or uploaded, so an invalid name
                // leaves the button enabled and nothing on disk.
                string resultName = this.tb1.Text.Trim();//上传资源名
                // At most one ".pptx" and then one ".ppt" suffix are removed, case-insensitively.
                // For example, "Unit1.PPTX" becomes "Unit1", and "a.ppt.pptx" becomes "a".
                if (resultName.EndsWith(".pptx", StringComparison.CurrentCultureIgnoreCase))//已.pptx结尾
                {
                    resultName = resultName.Substring(0, resultName.ToLower().LastIndexOf(".pptx"));
                }
                if (resultName.EndsWith(".ppt", StringComparison.CurrentCultureIgnoreCase))//已.ppt结尾
                {
                    resultName = resultName.Substring(0, resultName.ToLower().LastIndexOf(".ppt"));
                }
                if (string.IsNullOrEmpty(resultName))
                {
                    title = string.Format("资源名称不能为空~");
                }
                // The length check runs after the empty check, so a name over 50 characters gets
                // only the length message. An empty name, at length zero, can never reach it.
                if (resultName.Length > 50)
                {
                    title = string.Format("资源名称不能超过{0}个字符~", 50);
                }
                if (!string.IsNullOrEmpty(title))
                {
                    StaticFunctionHelper.MyMessageBox(title, this);
                    return;
                }
                // The button stays disabled while the upload runs. StartUp's failure paths and
                // ChangeProgressBar turn it back on.
                sure_btn.IsEnabled = false;
                // ChangeProgressBar compares the bar with this maximum to detect a finished
                // transfer, so the upload component's progress values are expected to reach 100.
                progressBarUpload.Maximum = 100;
                PPTUserControl con = PelleMexWindow.tab.cur_control as PPTUserControl;

                string tempName = resultName;
                string pptType = ".ppt";
                string ex = ".pptx";
                // Every branch overwrites the initial values. For "lesson", pptType becomes
                // ".pptx" and ex stays ".pptx", so the temp file is "lesson.pptx". A name left
                // ending in ".pptx" after stripping, such as from "a.pptx.ppt", gets no extra
                // suffix.
                if (tempName.ToLower().EndsWith(".ppt"))
                {
                    pptType = "";
                    ex = ".ppt";
                }
                else if (tempName.ToLower().EndsWith(".pptx"))
                {
                    pptType = "";
                    ex = ".pptx";
                }
                else
                {
                    pptType = ".pptx";
                }
                // Each upload gets its own uppercase GUID folder under the TEMP directory, so
                // names typed by the user never collide between uploads. The same GUID is later
                // used as the remote key.
                string localUploadFileId = Environment.GetEnvironmentVariable("TEMP");
                string fileguid = Guid.NewGuid().ToString().ToUpper();
                string tempPath = localUploadFileId + "\\" + fileguid;
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
                string tempit = "";
                tempit = tempPath + "\\" + tempName + pptType;
                try
                {
                    // A presentation whose FullName is not an existing file, such as one never
                    // saved, is only saved to the temp path.
                    if (!File.Exists(con.Pres.FullName))
                    {
                        try
                        {
                            con.Pres.SaveAs(tempit, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);
                        }
                        catch (Exception ex2)
                        {
                            InfoLog.write("临时保存Ppt 异常  PPTUploadAndUpdataWindow" + ex2.Message + "\n" + ex2.StackTrace, true);
                        }
                        ;
                    }
                    else
                    {
                        // PowerPoint's SaveAs makes the presentation refer to the new path. The
                        // second SaveAs back to the source file points the open presentation at
                        // its original file again after the temp copy is written.
                        string sourceFile = con.Pres.FullName;
                        con.Pres.SaveAs(tempit, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);//保存另存为 临时文件 要不原文件格式改变
                        con.Pres.SaveAs(sourceFile, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);//保存不变的文件
                    }
                }
                catch (Exception ex1)
                {
                    // Save failures are only logged. The upload thread is still started with the
                    // temp path, whether or not the file was written.
                    InfoLog.write("临时保存Ppt 异常  PPTUploadAndUpdataWindow" + ex1.Message + "\n" + ex1.StackTrace, true);
                }
                // The element order is path, GUID, extension, which StartUp reads by index. The
                // extension string keeps its leading dot.
                object[] o = { tempit, fileguid, ex };
                // The upload runs off the UI thread so the window stays responsive. All control
                // updates from it go through the Dispatcher.
                Thread t = new Thread(StartUp);
                t.Start(o);
            }
            catch (Exception ex)
            {
                sure_btn.IsEnabled = true;
                InfoLog.write("上传资源 异常 SureButtonClick" + ex.Message + "\n" + ex.StackTrace, true);
            }

        }
        public delegate void DNotifyUploadSuc();
        public event DNotifyUploadSuc NotifyUploadSucEvent;
        /// <summary>
        /// Runs on the worker thread started by SureButtonClick. It unpacks the arguments, runs
        /// DoUpload, and on failure resets the bar and re-enables the button through the
        /// Dispatcher, because WPF controls may only be touched on their own thread.
        /// </summary>
        public void StartUp(object obj)
        {
            try
            {
                //object 封装 tempPath 临时文件路径 ,localUploadFileId 本地临时Guid，extention 扩展名
                object[] o = obj as object[];
                string tempPath = "";
                string localUploadFileId = "";
                string extention = "";
                // With fewer than three elements, all three values stay empty and DoUpload
                // receives empty strings.
                if (o.Length != 0 && o.Length >= 3)
                {
                    tempPath = o[0].ToString();
                    localUploadFileId = o[1].ToString();
                    extention = o[2].ToString();
                }
                string errMsg = string.Empty;
                // A false result here also follows the upload-error path inside DoUpload. That
                // path queues a message box and Close, and the reset queued below runs after those
                // on the UI thread.
                if (!DoUpload(tempPath, localUploadFileId, extention, ref errMsg))
                {
                    InfoLog.write("PPT上传失败：" + errMsg, true);
                    errMsg = "PPT上传失败";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() => 
                    {
                        this.progressBarUpload.Value = 0;
                        this.sure_btn.IsEnabled = true;
                    }));
                }
            }
            catch (Exception ex)
            {
                //上传另存出Pptx 文件失败 写入日志
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() => {
                    this.progressBarUpload.Value = 0;
                    this.sure_btn.IsEnabled = true;
                }));
                InfoLog.write("上传资源 异常 StartUp" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="tempPath"></param>
        /// <param name="localUploadFileId"></param>
        /// <param name="extention"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool DoUpload(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            // Stays at -1 unless DSFileUp returns an empty error string, so both thrown exceptions
            // and reported errors give false.
            int flage = -1;
            try
            {
                // The remote key groups files by the first two GUID characters and always ends in
                // ".pptx", whatever extension was chosen. For a GUID starting "3F2A", the key is
                // "/resource/3F/3F2A….pptx". A GUID shorter than two characters would throw and be
                // logged as a failure.
                string key = "/resource/" + localUploadFileId.Substring(0, 2) + "/" + localUploadFileId + ".pptx";
                string fileName = localUploadFileId + "." + extention;

                string s_oss_url = SystemConfigInfo.s_oss_url;
                if (s_oss_url.Contains("//"))
                {
                    s_oss_url = s_oss_url.Substring(s_oss_url.IndexOf("//") + 2);
                }
                string s_server = SystemConfigInfo.s_server;
                if (s_server.Contains("//"))
                {
                    s_server = s_server.Substring(s_server.IndexOf("//") + 2);
                }
                // Reset before the transfer so the completion work in ChangeProgressBar can run
                // again for this upload.
                bFinsh = false;

                // ChangeProgressBar is passed as the progress callback, which is how the
                // registration step gets triggered. The last argument is 3, and the call returns
                // an error text that is empty on success.
                string errorMessage = DSFileUp.StartUp(
                    new VelvaRix.Interfaces.ChangeProgressBar(this.ChangeProgressBar),
                    SystemConfigInfo.s_prococol,
                    s_oss_url,
                    s_server,
                    "",
                    "",
                    SystemConfigInfo.s_bucket_name,
                    SystemConfigInfo.s_accesskey_id,
                    UserInfo.s_cookie_message,
                    tempPath,
                    key,
                    SystemConfigInfo.s_isCloud,
                    false,
                    3);

                // On a reported error, the window shows the message and closes on the UI thread.
                // No registration happens because the bar is not driven to its maximum by this
                // path.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    InfoLog.write("PPT上传失败Ppt : " + errorMessage, true);
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                    {
                        StaticFunctionHelper.MyMessageBox("PPT上传失败Ppt: " + errorMessage, this);
                        //说明上传失败
                        this.Close();
                    }));
                }
                else
                {
                    flage = 0;
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("上传Ppt 异常 DoUpload" + ex.Message + "  " + ex.StackTrace, true);
            }
            return flage == 0;
        }


        /// <summary>
        /// 改变进度条
        /// </summary>
        /// <param name="total">当前上传ppt文件名</param>
        /// <param name="value">进度条值</param>
        public void ChangeProgressBar(string total, double value)
        {
            try
            {

                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    try
                    {
                        this.progressBarUpload.Value = value;
                        if (this.progressBarUpload.Value == this.progressBarUpload.Maximum && !bFinsh)
                        {
                            bFinsh = true;
                            // The name is read again from the text box and stripped of ".pptx" and
                            // then ".ppt", so the server receives a bare name without a PowerPoint
                            // suffix.
                            string resultName = this.tb1.Text.Trim();
                            // 给方法加上将上面的.ppt和.pptx给去掉，不然上传资源那边过滤不了.ppt和.pptx结尾的格式会导致类型判断有问题
                            if (resultName.EndsWith(".pptx", StringComparison.CurrentCultureIgnoreCase))//已.pptx结尾
                            {
                                resultName = resultName.Substring(0, resultName.ToLower().LastIndexOf(".pptx"));
                            }
                            if (resultName.EndsWith(".ppt", StringComparison.CurrentCultureIgnoreCase))//已.ppt结尾
                            {
                                resultName = resultName.Substring(0, resultName.ToLower().LastIndexOf(".ppt"));
                            }
                            string title = "";
                            StringBuilder sb = new StringBuilder();

                            // For total "/resource/3F/3F2A….pptx", keyS becomes "3F2A….pptx" and
                            // ex becomes "pptx". The filekey below is keyS minus the dot and
                            // extension, "3F2A…". If total has no "/", keyS is the whole string.
                            int index1 = total.LastIndexOf("/");

                            int index2 = total.LastIndexOf(".");

                            string keyS = total.Substring(index1 + 1);
                            string ex = total.Substring(index2 + 1);
                            string errMsg = "";
                            string ex_name = "";
                            object json_dsr = null;
                            // The button is re-enabled before any server call, so after a failed
                            // registration the user can press it to retry.
                            this.sure_btn.IsEnabled = true;
                            // Edit mode means the model was opened for editing an existing
                            // resource. It sends a single update with the resource id, the
                            // uppercased file key, the extension and the name. Otherwise, a new
                            // resource is created through three chained calls.
                            if (pptUserControl.CurrentJsUploadModel != null && pptUserControl.CurrentJsUploadModel.BFromOpenOrEdit == true && pptUserControl.CurrentJsUploadModel.Open_or_creat == Enumeration.PPTOpenOREdit.Edit)
                            {
                                sb.Append("{\"resourceid\":\"" + pptUserControl.CurrentJsUploadModel.resource_id_int);//资源ID
                                sb.Append("\",\"filekey\":\"" + keyS.Substring(0, keyS.Length - ex.Length - 1).ToUpper());//资源路径
                                sb.Append("\",\"extendname\":\"" + ex);//扩展名
                                sb.Append("\",\"name\":\"" + resultName);//资源路径
                                ex_name = sb.ToString();
                                string url = SystemConfigInfo.s_server + "datooss/api/UploadResource/UpdateResumeuploadResource";
                                errMsg = Interface.ServerInterfaceHelper.HttpWebRequestAPI(new ServerInterface.HttpParamsModel() { Method = "POST", Url = url, Content = ex_name });
                                // An empty response sets the success text as title. Because title
                                // is then non-empty, it is shown by the message-box branch at the
                                // end, which resets the bar and leaves the window open. A response
                                // whose Result is true leaves title empty and goes through the
                                // success-and-close branch.
                                if (string.IsNullOrEmpty(errMsg))
                                {
                                    title = string.Format("修改资源成功！");
                                    InfoLog.write("修改资源 异常 " + title + "接口地址：" + url + ",接口参数：" + ex_name + ",返回结果:" + errMsg, true);
                                }
                                else if (!(bool)((JObject)JsonConvert.DeserializeObject(errMsg))["Result"])
                                {
                                    title = "修改资源失败！";
                                    InfoLog.write("修改资源 异常 " + title + "接口地址：" + url + ",接口参数：" + ex_name + ",返回结果:" + errMsg, true);
                                    this.progressBarUpload.Value = 100;
                                }
                            }
                            else
                            {
                                // The name and the author are sent as Base64 of their UTF-8 bytes.
                                // Each "+" in the Base64 text is replaced by the three letters
                                // "add" before being placed in the JSON text.
                                sb.Append("{\"resourcename\":\"" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(resultName)).Replace("+", "add"));//资源名称
                                sb.Append("\",\"extendname\":\"" + ex);//扩展名
                                sb.Append("\",\"filekey\":\"" + keyS.Substring(0, keyS.Length - ex.Length - 1));//资源路径
                                sb.Append("\",\"author\":\"" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(UserInfo.s_person_name)).Replace("+", "add"));//作者
                                sb.Append("\",\"structureid\":\"" + pptUserControl.CurrentJsUploadModel.Structureid);//授课环节
                                sb.Append("\",\"knowledge_ids\":\"");//知识点
                                sb.Append("\",\"category\":\"");
                                sb.Append("\",\"myusername\":\"" + UserInfo.s_person_id);
                                sb.Append("\",\"myuserrole\":\"");//用户角色类型
                                sb.Append("\",\"identityid\":\"" + UserInfo.s_identity_id);//身份标识
                                sb.Append("\",\"copyproperty\":\"");//学段
                                sb.Append("\",\"isshare\":\"");//是否分享
                                sb.Append("\",\"author_dir\":\"");//文件夹id
                                sb.Append("\",\"subject_id\":\"" + pptUserControl.CurrentJsUploadModel.Subject_id);//科目

                                // When no upload model is present, the stage falls back to the
                                // user's stage id instead of the model's Gradeid.
                                if (pptUserControl.CurrentJsUploadModel == null)
                                {
                                    sb.Append("\",\"stageid\":\"" + UserInfo.s_stage_id);//学段
                                }
                                else
                                {
                                    sb.Append("\",\"stageid\":\"" + pptUserControl.CurrentJsUploadModel.Gradeid);//学段
                                }

                                ex_name = sb.ToString();
                                sb.Clear();
                                errMsg = "";
                                string url = (SystemConfigInfo.s_server + "datooss/api/UploadResource/insertUploadResource");
                                errMsg = Interface.ServerInterfaceHelper.HttpWebRequestAPI(new ServerInterface.HttpParamsModel() { Method = "POST", Url = url, Content = ex_name });
                                // The raw response is deserialized into InsertResourceResult
                                // through json_dsr. A null result or Success set to false ends the
                                // chain with a failure title. Otherwise, its ResourceMyinfoId
                                // feeds both later calls.
                                WindowsFormsUpload.Utils.SerializeUtils.Serialize(errMsg, typeof(InsertResourceResult), ref json_dsr, ref errMsg);
                                InsertResourceResult json = json_dsr as InsertResourceResult;
                                if (json == null)
                                {
                                    title = string.Format("上传资源失败！");
                                    InfoLog.write("上传资源 异常 insertUploadResource送老师接口InsertResourceResult==null", true);
                                }
                                else if (!json.Success)
                                {
                                    InfoLog.write("上传资源 异常 insertUploadResource送老师接口 Success =" + json.Success + "接口地址：" + url + ",接口参数：" + ex_name + ",返回结果:" + errMsg, true);
                                    title = string.Format("上传资源失败！");
                                }
                                else
                                {
                                    // sb was cleared after the first request, so this builds the
                                    // body of the second call from scratch. It links the new
                                    // ResourceMyinfoId to the scheme, structure, subject and
                                    // category fields of the upload model.
                                    ex_name = sb.Append("{\"myusername\":\"" + UserInfo.s_person_id)
                                      .Append("\",\"identityid\":\"" + UserInfo.s_identity_id)
                                      .Append("\",\"schemeid\":\"" + pptUserControl.CurrentJsUploadModel.SchemeId)
                                      .Append("\",\"myresourceinfo\":" + string.Format("\"{0}\",\"sign_gradeid\":{1}", json.ResourceMyinfoId, 0) + ",\"shareuserid\":{}}")
                                    .Append("\",\"structureid\":\"" + pptUserControl.CurrentJsUploadModel.Structureid)
                                    .Append("\",\"subject_id\":\"" + pptUserControl.CurrentJsUploadModel.Subject_id)
                                    .Append("\",\"resourcereategory_info\":[{\"volumeid\":\"" + pptUserControl.CurrentJsUploadModel.VolumeID)
                                    .Append("\",\"termid\":\"" + pptUserControl.CurrentJsUploadModel.Termid)
                                    .Append("\",\"coursepackageid\":\"" + pptUserControl.CurrentJsUploadModel.Coursepackageid)
                                    .Append("\",\"typeid\":\"" + pptUserControl.CurrentJsUploadModel.Resourcetypeid)
                                    .Append("\",\"stageid\":\"" + pptUserControl.CurrentJsUploadModel.Gradeid)
                                    .Append("\"}]}").ToString(); ;
                                    ex_name = sb.ToString();
                                    sb.Clear();
                                    errMsg = "";
                                    url = SystemConfigInfo.s_server + "api/AddNewResource/UploadResource";
                                    errMsg = Interface.ServerInterfaceHelper.HttpWebRequestAPI(new ServerInterface.HttpParamsModel() { Method = "POST", Url = url, Content = ex_name });
                                    WindowsFormsUpload.Utils.SerializeUtils.Serialize(errMsg, typeof(SaveResourceResult), ref json_dsr, ref errMsg);

                                    // The response is logged before any check. An empty response,
                                    // a null SaveResourceResult, or Success set to false each ends
                                    // the chain with a failure title.
                                    InfoLog.write("本次资源入库接口为：" + errMsg, true);
                                    if (string.IsNullOrEmpty(errMsg))
                                    {
                                        title = string.Format("上传资源失败！");
                                        InfoLog.write("上传资源 异常 送资源库接口返回为 空" + title + "接口地址：" + url + ",接口参数：" + ex_name + ",返回结果:" + errMsg, true);
                                    }
                                    else
                                    {
                                        SaveResourceResult json1 = json_dsr as SaveResourceResult;
                                        if (json1 == null)
                                        {
                                            title = string.Format("上传资源失败！");
                                            InfoLog.write("上传资源 异常 送资源库接口SaveResourceResult==null" + title + "接口地址：" + url + ",接口参数：" + ex_name + ",返回结果:" + errMsg, true);
                                        }
                                        else if (!json1.Success)
                                        {
                                            title = string.Format("上传资源失败！");
                                            InfoLog.write("上传资源 异常 送资源库接口SaveResourceResult Success=false" + title + "接口地址：" + url + ",接口参数：" + ex_name + ",返回结果:" + errMsg, true);
                                        }
                                        else
                                        {
                                            // The third call registers a use type for the same
                                            // ResourceMyinfoId, with the resource type and suite
                                            // ids from the model.
                                            ex_name = new StringBuilder()
                                          .Append("{\"myusername\":\"" + UserInfo.s_person_id)
                                          .Append("\",\"identityid\":\"" + UserInfo.s_identity_id)
                                          .Append("\",\"typeid\":\"" + pptUserControl.CurrentJsUploadModel.Resourcetypeid)
                                          .Append("\",\"suiteid\":\"" + pptUserControl.CurrentJsUploadModel.Suiteid)
                                          .Append("\",\"resource_minfoid\":\"" + json.ResourceMyinfoId)
                                          .ToString();
                                            errMsg = "";

                                            url = SystemConfigInfo.s_server + "api/dubside/insertresourceusetype";
                                            errMsg = Interface.ServerInterfaceHelper.HttpWebRequestAPI(new ServerInterface.HttpParamsModel() { Method = "POST", Url = url, Content = ex_name });
                                            InfoLog.write("剑鱼接口insertresourceusetype:" + errMsg, true);
                                            if (string.IsNullOrEmpty(errMsg))
                                            {
                                                title = string.Format("上传资源失败！");
                                                InfoLog.write("上传资源 异常 insertresourceusetype信息为空" + title + "接口地址：" + url + ",接口参数：" + ex_name + ",返回结果:" + errMsg, true);
                                            }
                                            else
                                            {
                                                // Success is decided only by whether the Result
                                                // value, as lowercase text, contains "200". In that
                                                // case, title is cleared and the success branch
                                                // below runs.
                                                JObject jsonString = (JObject)JsonConvert.DeserializeObject(errMsg);
                                                if (jsonString != null)
                                                {
                                                    string status = (jsonString["Result"]).ToString().ToLower();
                                                    if (status.Contains("200"))
                                                    {
                                                        title = "";
                                                    }
                                                    else
                                                    {
                                                        title = string.Format("上传资源失败！");
                                                        InfoLog.write("上传资源 异常 insertresourceusetype非200代表错误" + title + "接口地址：" + url + ",接口参数：" + ex_name + "，返回结果：" + errMsg, true);
                                                    }
                                                }
                                                else
                                                {
                                                    // A response that deserializes to null leaves title
                                                    // empty, so it also counts as success below.
                                                    this.progressBarUpload.Value = 100;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Any failure text is shown, and the bar drops back to 0 so a later
                            // upload can reach the maximum again. The window stays open.
                            if (!string.IsNullOrEmpty(title))
                            {
                                StaticFunctionHelper.MyMessageBox(title, this);
                                this.progressBarUpload.Value = 0;
                            }
                            // An empty title means every call in the chosen path succeeded.
                            // Listeners are notified before the success message, and the window
                            // then closes.
                            if (string.IsNullOrEmpty(title))
                            {
                                title = "资源上传成功，请在我的资源中查看！";
                                if (null != NotifyUploadSucEvent)
                                {
                                    // Raised on the UI thread, and only when at least one handler
                                    // is attached.
                                    NotifyUploadSucEvent();//提供给外部的方法，使用新的上传，不使用旧有的悄悄同步的方式。
                                }
                                StaticFunctionHelper.MyMessageBox(title, this);
                                this.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the registration calls or JSON parsing are logged here
                        // and never reach the upload component. The bar and bFinsh keep their
                        // values.
                        InfoLog.write("change进度 异常 " + ex.Message + "  " + ex.StackTrace, true);
                    }
                }));

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 取消上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Stops any transfer in progress through DSFileUp before closing. A failure in either
            // step is only logged and leaves the window open.
            try
            {
                DSFileUp.ExitUpload();
                this.Close();
            }
            catch (Exception exc)
            {
                string errMsg = "取消上传异常" + exc.Message;
                InfoLog.write("取消上传异常！错误信息：" + errMsg, true);
            }
        }
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by pressing the left button on the grid.
            this.DragMove();
        }

        /// <summary>
        /// These four handlers swap the close button image between its out, hover and pressed
        /// states.
        /// </summary>
        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
            this.app_cls10.Source = new BitmapImage(new Uri("/DataResource;Component/Images/system/titlebar_close_hover.png", UriKind.Relative));
        }

        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
            this.app_cls10.Source = new BitmapImage(new Uri("/DataResource;Component/Images/system/titlebar_close_out.png", UriKind.Relative));
        }

        private void ButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.app_cls10.Source = new BitmapImage(new Uri("/DataResource;Component/Images/system/titlebar_close_out.png", UriKind.Relative));
        }

        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.app_cls10.Source = new BitmapImage(new Uri("/DataResource;Component/Images/system/titlebar_close_down.png", UriKind.Relative));
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Same as Cancel, but without exception handling. The upload is stopped first so no
            // progress callback touches the window after it closes.
            DSFileUp.ExitUpload();//取消上传
            this.Close();
        }
    }
}
