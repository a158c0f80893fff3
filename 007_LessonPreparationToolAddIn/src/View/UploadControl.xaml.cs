/*
 * Saves the open PowerPoint presentation to the server under a chosen scheme, volume and chapter
 * or section. On load, a worker thread fetches the teaching-process defaults and the scheme list
 * into the combo box. Choosing a scheme rebuilds the volume tree, and expanding a volume fetches
 * its chapters and sections and checks a default save target in _lstcb. The confirm button copies
 * the presentation into a temp folder named by an upper-case GUID and runs StartUp on another
 * thread; that resolves term, package and resource type when needed, then DoUpload hands the file
 * to DSFileUp. ChangeProgressBar's first call at 100 registers the file, raises
 * NotifyUploadSucEvent on success and closes the form, with strIssue, strPackageID, strResTypeID,
 * _cur_select_volume_id, bCheck and bFinsh carrying state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using LessonPreparationToolAddIn.View.WpfView;
using LessonPreparationToolAddIn.View.WpfView.Model;
using WindowsFormsUpload.Interfaces;
using System.Threading;
using LessonPreparationToolAddIn.ObteRix;
using System.Windows.Input;
using System.Windows;
using Newtonsoft.Json;
using System.Windows.Media.Animation;
using System.Runtime.Serialization.Json;
using System.IO;
using Newtonsoft.Json.Linq;
using RalvaRia.UpLoadAndDownLoad;
using LessonPreparationToolAddIn.ServerInterface;
using Microsoft.Office.Interop.PowerPoint;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using LessonPreparationToolAddIn.Model.UdpModel;
using LessonPreparationToolAddIn.Enumeration;

namespace LessonPreparationToolAddIn.View
{
    /// <summary>
    /// UploadControl.xaml 的交互逻辑
    /// </summary>
    public partial class UploadControl : UserControl, IDisposable
    {
        /// <summary>
        /// Term id from GetCurrentTerm. StartUp fills it only for a new resource or when bCheck is
        /// set, and ChangeProgressBar sends it as termname in the mapping request in exactly those
        /// cases.
        /// </summary>
        string strIssue = "";
        /// <summary>
        /// Resource-type id picked by GetResTypeID. It is the first type whose name contains the
        /// literal 文本, and it is sent as resurcetypeid when the mapping request does not take its
        /// values from CurrentJsUploadModel.
        /// </summary>
        string strResTypeID = "";
        /// <summary>
        /// Course-package id stored by GetResTypeID. It comes from an existing package or one just
        /// created by SaveCurrse_Package, and it is sent as coursepackageid in the mapping request
        /// for new resources.
        /// </summary>
        string strPackageID = "";

        /// <summary>
        /// Success notification, raised on the UI thread from ChangeProgressBar. It fires only
        /// after every server request succeeded, just before the success message box and the
        /// closing of ParentForm.
        /// </summary>
        public delegate void DNotifyUploadSuc();
        public event DNotifyUploadSuc NotifyUploadSucEvent;
        public HttpUploadFile httpUploadClient = new HttpUploadFile();
        /// <summary>
        /// Makes the completion work in ChangeProgressBar run once per upload. DoUpload clears it
        /// right before DSFileUp starts, and the first progress callback with value 100 sets it, so
        /// repeated 100 reports do not register the resource twice.
        /// </summary>
        private bool bFinsh = false;
        private string basicServer;
        public string BasicServer
        {
            get { return basicServer; }
            set { basicServer = value; }
        }
        /// <summary>
        /// Hosting form. Both cancel handlers close it, and ChangeProgressBar closes it after
        /// success or failure. ChangeProgressBar, Close_Btn_Click and CancelButtonClick dereference
        /// it without a null check, so it must be set before the dialog is used.
        /// </summary>
        private Upload_form parentForm;
        public Upload_form ParentForm
        {
            get { return parentForm; }
            internal set { parentForm = value; }
        }

        /// <summary>
        /// Null when the dialog creates a new resource. When set, it supplies subject, scheme,
        /// volume, structure, grade, package and resource-type ids and the resource name. Its Edit
        /// mode, with BFromOpenOrEdit and bCheck false, makes ChangeProgressBar overwrite the
        /// existing resource instead of creating one.
        /// </summary>
        public TeachModel CurrentJsUploadModel;
        public Scheme _currentScheme;
        public List<Scheme> lstSchemes;
        /// <summary>
        /// Teaching-process defaults from GetTeachProgressFunction, possibly null. Stage_id serves
        /// as the grade id when present, otherwise the user's stage id is used. Subject_id picks
        /// the subject, and Volume_id picks the volume LoadVolumeTree expands first.
        /// </summary>
        public DsSchemeProcessModel lstSchemeProcess;
        /// <summary>
        /// Subject whose schemes are listed. InitializeData fills it from CurrentJsUploadModel,
        /// from lstSchemeProcess, or from the user's own subject, and its SubjectId is sent in the
        /// package and resource requests.
        /// </summary>
        public Subject _currentSubject = new Subject();
        /// <summary>
        /// Volume node most recently marked as the default. It starts as an empty TreeModel, so
        /// clearing its IsChecked before the first real assignment in LoadVolumeTree or
        /// ExpandFirstNode touches only that placeholder.
        /// </summary>
        public TreeModel _lastCheckNode = new TreeModel();
        /// <summary>
        /// Teaching progress for the preselected volume, fetched in LoadVolumeTree.
        /// DSTreeViewItemExpanded checks the chapter or section whose id equals its Structure_id.
        /// It only has a value when the dialog was opened without CurrentJsUploadModel.
        /// </summary>
        public DsTeachProcessModel lstTeachProcess;
        public bool IsDisposed = false;
        /// <summary>
        /// Volume-level nodes of the current scheme. The combo handler clears the list and
        /// LoadVolumeTree replaces it with the result of GetStructuresBK, which may be null.
        /// </summary>
        private List<DsTreeNodeBK> dsTreeNode = new List<DsTreeNodeBK>();
        public TreeViewItem _lstItem;
        public TreeModel _lstctv;
        /// <summary>
        /// Id of the volume that contains the checked node. The package lookup sends it as the
        /// term, and the mapping request sends it as termid. It is derived the same way everywhere:
        /// a chapter gives its own Parent_id, a section gives its parent chapter's Parent_id.
        /// </summary>
        private string _cur_select_volume_id;
        /// <summary>
        /// Currently checked tree node, which is the save target. SureButtonClick refuses to start
        /// while it is null, and GetPackageID, SaveCurrse_Package and ChangeProgressBar read its
        /// DsTreeNodeBK.
        /// </summary>
        public TreeModel _lstcb;
        /// <summary>
        /// Set when CurrentJsUploadModel exists but the user picked another scheme, volume or
        /// chapter than the edited resource. StartUp then resolves term, package and type again,
        /// and ChangeProgressBar takes the create-and-map path with the freshly resolved values.
        /// </summary>
        private bool bCheck = false;

        public UploadControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Worker-thread body started by SureButtonClick with object[] { local file path, upload
        /// id, extension }. Every failure path posts a UI reset through the Dispatcher that zeroes
        /// the bar and re-enables the confirm button, so the user can try again.
        /// </summary>
        public void StartUp(Object obj)
        {
            #region
            try
            {
                string tempPath = "", localUploadFileId = "", extention = "", err = "", errMsg = string.Empty;
                Object new_obj = obj;
                object[] m_Attr = new_obj as object[];
                // With fewer than three arguments the three strings stay empty, and DoUpload then
                // fails on the two-character prefix of the id. A null array throws here and lands
                // in the catch.
                if (m_Attr.Length != 0)
                {
                    if (m_Attr.Length >= 3)
                    {
                        tempPath = m_Attr[0].ToString();
                        localUploadFileId = m_Attr[1].ToString();
                        extention = m_Attr[2].ToString();
                    }
                }

                // Term, package and resource type are needed only to create a new resource. An
                // edit of the same chapter skips these requests, and ChangeProgressBar later reads
                // those values from CurrentJsUploadModel instead.
                if (CurrentJsUploadModel == null || bCheck)
                {
                    // 获取学期
                    if (this.GetCurrentTerm() == -1)
                    {
                        errMsg = "学期信息为空！无法进行保存操作！请检查后再试!";
                        // BeginInvoke only queues the message and the reset on the UI thread. The
                        // return below runs at once and ends this worker thread without uploading.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                                {
                                                    StaticFunctionHelper.MyMessageBox(errMsg, null);
                                                    this.progressBarUpload.Value = 0;
                                                    this.sure_btn.IsEnabled = true;
                                                }));

                        return;
                    }


                    // Also resolves or creates the course package through GetPackageID. err
                    // receives whichever message the failing step set, which may still be empty
                    // when no resource type matched.
                    if (this.GetResTypeID(ref err) == -1)
                    {
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                                {
                                                    StaticFunctionHelper.MyMessageBox(err, null);
                                                    this.progressBarUpload.Value = 0;
                                                    this.sure_btn.IsEnabled = true;
                                                }));

                        return;
                    }
                }
                #region 服务器操作

                // True here only means DSFileUp accepted and finished the transfer without an
                // error string. Registering the resource on the server happens afterwards in
                // ChangeProgressBar, when progress reaches 100.
                if (!this.DoUpload(tempPath, localUploadFileId, extention, ref errMsg))
                {
                    InfoLog.write("DoUpload上传失败：" + errMsg, true);
                    errMsg = "保存失败";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                                {
                                                    this.progressBarUpload.Value = 0;
                                                    this.sure_btn.IsEnabled = true;
                                                }));
                }
                #endregion
            }
            catch (Exception e)
            {
                // Reached for any exception, including a null argument array. Only the UI is
                // reset; the message box is skipped and the error goes to the log.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    this.progressBarUpload.Value = 0;
                    this.sure_btn.IsEnabled = true;
                }));
                InfoLog.write("StartUp Exception：" + e.Message + "\n" + e.StackTrace, true);
            }
            #endregion
        }
        private int GetCurrentTerm()
        {
            // Returns 0 after storing a non-empty term id in strIssue, and -1 otherwise. A
            // response without term_id makes the indexer return null, so ToString throws and the
            // catch yields -1.
            int bret = -1;
            string WebMsg = string.Empty;
            string urlstr = string.Empty;
            string errMsg = string.Empty;
            string url = "";
            // GET request to the server root joined with the notice path constant. No query
            // parameters are added, so the answer depends only on the server and the session
            // behind ServerInterfaceHelper.
            url = ObvoTor.SystemConfigInfo.s_server + SystemConfig.C_Notice_All_WMH;
            try
            {
                HttpParamsModel model = new HttpParamsModel();
                model.Method = "GET";
                model.Url = url;
                WebMsg = ServerInterfaceHelper.HttpWebRequestAPI(model);
                JObject js = (JObject)JsonConvert.DeserializeObject(WebMsg);
                string xq = js["term_id"].ToString();//学期
                if (!string.IsNullOrEmpty(xq))
                {
                    strIssue = xq;
                    bret = 0;
                }
                else
                {
                    InfoLog.write(url + "\n" + WebMsg, true);
                    bret = -1;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message + "str=" + url + "\r\n" + ex.StackTrace, true);
                bret = -1;
            }
            return bret;
        }
        /// <summary>
        /// 获取所有ResType
        /// </summary>
        /// <returns></returns>
        private int GetResTypeID(ref string err)
        {
            // Returns 0 only when a resource type whose name contains 文本 is found. A successful
            // answer with a non-empty list but no such type leaves -1 and leaves err as
            // GetPackageID set it.
            int bret = -1;
            string errMsg = string.Empty;
            string WebMsg = string.Empty;
            object objSave = null;
            // Called first because the resource-type query is keyed by package id. Storing the id
            // here lets ChangeProgressBar send it later as coursepackageid.
            string package_id = GetPackageID(ref err);
            strPackageID = package_id;
            if (string.IsNullOrEmpty(package_id))
            {
                bret = -1;
                return bret;
            }
            SaveResType rType = null;
            // The package id fills the first placeholder of the path format, and a fresh random
            // number from CreateRandomNum fills the second, so each call requests a different
            // address.
            string urlstr = ObvoTor.SystemConfigInfo.s_server + string.Format(SystemConfig.S_COURSE_PACKAGE_RESTYPE, package_id, StaticFunctionHelper.CreateRandomNum());
            try
            {
                WebMsg = ServerInterfaceHelper.HttpWebRequestAPI(new HttpParamsModel()
                {
                    Method = "GET",
                    Url = urlstr
                });
                // Deserializes into SaveResType through the shared helper. Only objSave is checked
                // afterwards; a null result takes the else branch and shows the storage-space
                // message.
                WindowsFormsUpload.Utils.SerializeUtils.Serialize(WebMsg, typeof(SaveResType), ref objSave, ref errMsg);
                if (objSave != null)
                {
                    rType = objSave as SaveResType;
                    // An answer with Success false, or with an empty LResType1, is treated as
                    // having no usable storage. It sets the user-facing err text and logs the
                    // address for the administrator.
                    if (rType.Success && rType.LResType1.Count > 0)
                    {
                        foreach (ResType resType in rType.LResType1)
                        {
                            if (resType.Name.Contains("文本"))
                            {
                                strResTypeID = resType.Id;
                                bret = 0;
                                break;
                            }
                        }
                    }
                    else
                    {
                        err = "无可用奥太网盘空间，请购买网盘空间！！";
                        InfoLog.write("查询资源类型失败，请联系平台管理员查看空间是否充值！\r\nurl=" + urlstr, true);
                        bret = -1;
                    }

                }
                else
                {
                    err = "无可用奥太网盘空间，请购买网盘空间！！";
                    InfoLog.write("转换对象失败" + "\r\nurl=" + urlstr + " WebMsg=" + WebMsg, true);
                    bret = -1;
                }

            }
            catch (Exception ex)
            {
                err = "无可用奥太网盘空间，请购买网盘空间！！";
                InfoLog.write("查询资源类型失败，请联系平台管理员查看空间是否充值！\r\n错误信息：" + ex.Message + "url=" + urlstr + "\r\n" + ex.StackTrace, true);
                bret = -1;
            }
            return bret;
        }
        /// <summary>
        /// 获取PackageID
        /// </summary>
        /// <returns></returns>
        private string GetPackageID(ref string err)
        {
            // Finds the course package for the current person, scheme, grade, checked node and
            // volume, and creates one through SaveCurrse_Package when the server lists none.
            // Returns the id, or an empty string with err set. A null _lstcb or _currentScheme
            // throws inside the try and also ends in an empty result.
            string bret = "";
            string WebMsg = string.Empty;
            string urlstr = string.Empty;
            string errMsg = string.Empty;
            string urlParam = "";
            try
            {
                //先给学段和班级各赋一个默认值
                string gradeId = (lstSchemeProcess == null || string.IsNullOrEmpty(lstSchemeProcess.Stage_id)) ? ObvoTor.UserInfo.s_stage_id : lstSchemeProcess.Stage_id;
                // The checked node's Structure_id is sent as the chapter condition. For a section
                // this is the section id, so the package is looked up per checked node, not per
                // chapter.
                DsTreeNodeBK m_dtn = _lstcb.TagObject as DsTreeNodeBK;


                urlParam = ObvoTor.SystemConfigInfo.s_server + string.Format(SystemConfig.C_COURSE_PACKAGE_CONDITION,
                    ObvoTor.UserInfo.s_person_id,
                    _currentScheme.SchemeId,
                    gradeId,
                    m_dtn.Structure_id,
                    _cur_select_volume_id);


                WebMsg = ServerInterfaceHelper.HttpWebRequestAPI(new HttpParamsModel()
                {
                    Method = "GET",
                    Url = urlParam
                });

                JObject js = (JObject)JsonConvert.DeserializeObject(WebMsg);
                if (js != null)
                {
                    // success is compared as lower-cased text containing "true", so both a JSON
                    // boolean true and a string such as "True" pass.
                    if (js["success"].ToString().ToLower().Contains("true"))
                    {
                        // An empty d_course_package array means no package exists yet. In that
                        // case the package is created and its id returned; otherwise the id of the
                        // first listed package is used, and any others are ignored.
                        JArray jsonarray = js["d_course_package"] as JArray;
                        if (jsonarray.Count == 0)
                        {
                            return SaveCurrse_Package(ref err);
                        }
                        JObject subject = jsonarray.First.ToObject<JObject>();
                        bret = subject["id"].ToString();
                        return bret;
                    }
                    else
                    {
                        InfoLog.write("GetPackageID:" + urlParam, true);
                        err = "获取ID失败！";
                        bret = "";
                    }
                }
                else
                {
                    InfoLog.write("转换对象失败" + "\r\nurl=" + urlParam + " WebMsg=" + WebMsg, true);
                    err = "获取ID失败！";
                    bret = "";
                }

            }
            catch (Exception ex)
            {
                err = "获取ID失败！";
                InfoLog.write("GetPackage " + ex.Message + " url=" + urlParam + "\r\n" + ex.StackTrace + "\r\nWebMsg:" + WebMsg, true);
                bret = "";
            }
            return bret;
        }

        private string SaveCurrse_Package(ref string errMsg)
        {
            // Creates a course package for the checked node and returns the new id, or an empty
            // string with errMsg set. The JSON body is built by string concatenation, so values go
            // in as raw text between quotes.
            StringBuilder sb = new StringBuilder();
            string bret = "";
            string WebMsg = string.Empty;
            string urlstr = string.Empty;
            string postData = string.Empty;
            string gradeId = (lstSchemeProcess == null || string.IsNullOrEmpty(lstSchemeProcess.Stage_id)) ? ObvoTor.UserInfo.s_stage_id : lstSchemeProcess.Stage_id;

            DsTreeNodeBK m_dtn = _lstcb.TagObject as DsTreeNodeBK;

            sb.Append("{ ");
            // The node's Structure_name fills both chaptername and bookname, termname is left
            // empty, and lookright is fixed to "0".
            sb.Append("\"chaptername\": \"" + m_dtn.Structure_name + "\",");
            sb.Append("\"personid\": \"" + ObvoTor.UserInfo.s_person_id + "\",");
            sb.Append("\"identityid\": \"" + ObvoTor.UserInfo.s_identity_id + "\",");
            sb.Append("\"terminalsourceid\": \"" + _currentScheme.SchemeId + "\",");
            sb.Append("\"terminalsourcename\": \"" + _currentScheme.SchemeName + "\",");
            sb.Append("\"termname\": \"\",");
            sb.Append("\"termid\": \"" + _cur_select_volume_id + "\",");
            sb.Append("\"chapterid\": \"" + m_dtn.Structure_id + "\",");
            sb.Append("\"bookname\": \"" + m_dtn.Structure_name + "\",");
            sb.Append("\"nickname\": \"" + ObvoTor.UserInfo.s_person_name + "\",");
            sb.Append("\"lookright\": \"0\",");
            sb.Append("\"subjectid\": \"" + _currentSubject.SubjectId + "\",");
            sb.Append("\"gradeid\": \"" + gradeId + "\"}");
            postData = sb.ToString();
            urlstr = ObvoTor.SystemConfigInfo.s_server + SystemConfig.C_COURSE_PACKAGE_SAVE;
            // POST with the user's session cookie. The response body lands in WebMsg and any
            // transport error in errMsg; the integer result of this call is not checked.
            WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(urlstr, ObvoTor.UserInfo.s_cookie_message, ref WebMsg, ref errMsg, "POST", postData, false, 10000, SystemConfig.C_DEFUALT_RequestEncoding, string.Empty);

            // An empty body counts as failure even if errMsg is empty, so the caller always gets a
            // message.
            if (string.IsNullOrEmpty(WebMsg))
            {
                bret = "";
                errMsg = string.Format("保存包信息失败！");
                InfoLog.write("saveCurrse_Package:" + errMsg + "\r\nurl=" + urlstr + " postdata=" + postData + " WebMsg=" + WebMsg, true);
                return bret;
            }
            JObject js = (JObject)JsonConvert.DeserializeObject(WebMsg);
            // Casts success to bool directly. A missing or non-boolean success field throws, and
            // SaveCurrse_Package has no catch, so the exception reaches GetPackageID's catch.
            if ((bool)js["success"])
            {
                bret = js["id"].ToString();

            }
            else
            {
                bret = "";
                errMsg = "创办课程包返回失败！";
                InfoLog.write("saveCurrse_Package:" + errMsg + "\r\nurl=" + urlstr + " postdata=" + postData + " WebMsg=" + WebMsg, true);
            }
            return bret;
        }

        private OssSignatureInfo GetSingnatrue(string filename, string fileGUID)
        {
            // Builds the OSS key for filename under the resource path, in a folder named by its
            // first two characters, and asks the server for an upload signature. filename must be
            // at least two characters, or Substring throws and the returned info keeps only
            // FileName.
            string bakname = filename;
            OssSignatureInfo ossInfo = new OssSignatureInfo();
            ossInfo.FileName = bakname;
            string resourcepath = ObvoTor.SystemConfigInfo.s_resource_path;
            try
            {
                resourcepath = resourcepath + "/" + bakname.Substring(0, 2) + "/" + bakname;
                // The key is a slash, then the bucket name, then the resource path without its
                // leading slash placed directly after the bucket name. A resource path with or
                // without a leading slash therefore gives the same key.
                ossInfo.OssKey = string.Format("/{0}{1}", ObvoTor.SystemConfigInfo.s_bucket_name, resourcepath.StartsWith("/") ? resourcepath.Substring(1) : resourcepath);
                ossInfo.FileId = fileGUID;
                ossInfo.OssSignature = string.Empty;
                string WebMsg = string.Empty;
                WindowsFormsUpload.Interfaces.SignatureReturn signatureReturn = null;
                string paramString = "";
                string getOssSignature = SystemConfig.COMMON_GET_CONTENT;
                // Body layout: the COMMON_GET_CONTENT prefix, an opening brace, the filename and
                // osskey pair, then the C_GET_OSS_SIGNATURE_CONTENT text. The last character of
                // that text is then cut off and replaced by the closing brace.
                getOssSignature += "{";
                getOssSignature += string.Format("\"filename\": \"{0}\",\"osskey\": \"{1}\"", ossInfo.FileName, ossInfo.OssKey);
                getOssSignature += SystemConfig.C_GET_OSS_SIGNATURE_CONTENT;
                getOssSignature = getOssSignature.Substring(0, getOssSignature.Length - 1);
                getOssSignature += "}";
                // A non-zero result is only logged and the code continues. Whatever WebMsg holds
                // is still passed to GetSignatureInfos below.
                if (WebUtil.get_assign(getOssSignature, ref WebMsg, ref paramString, true, false) != 0)
                {
                    InfoLog.write("获取OssSignature失败", true);
                }
                if (WindowsFormsUpload.Interface.GetWebMessage.GetSignatureInfos(WebMsg, ref signatureReturn) != 0)
                {
                    InfoLog.write("获取OssSignature失败", true);
                }
                // Takes the first signature entry. If parsing left signatureReturn null or the
                // list empty, this line throws, and the catch returns the info with OssSignature
                // empty and SignatureTime unset.
                ossInfo.OssSignature = signatureReturn.SignatureList[0].SignatureDetail;
                ossInfo.SignatureTime = signatureReturn.SignatureList[0].Date_Time;
            }
            catch (Exception ex)
            {
                InfoLog.write("获取加密文件异常" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return ossInfo;
        }

        private bool DoUpload(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            string res = "";
            try
            {
                // The remote object name is the key GetSingnatrue signs: the resource path, then a
                // folder named by the first two characters of the id. For s_resource_path "/res",
                // id "ABCD-12" and extension "pptx" it becomes "/res/AB/ABCD-12.pptx". The id must
                // therefore be at least two characters long.
                string bakname = ObvoTor.SystemConfigInfo.s_resource_path + "/" + localUploadFileId.Substring(0, 2) + "/" + localUploadFileId + "." + extention;

                // Same file name that the bakname above ends with. GetSingnatrue adds the same
                // resource path and two-character folder, so the signed key and the upload target
                // name the same object.
                string path = localUploadFileId + "." + extention;
                OssSignatureInfo reurnInfo = GetSingnatrue(path, localUploadFileId);
                // DSFileUp calls this delegate with the remote path and a percentage.
                // ChangeProgressBar uses the path to derive the file id and extension it records
                // on the server.
                WindowsFormsUpload.Interfaces.ChangeProgressBar _send_progress_handle = new WindowsFormsUpload.Interfaces.ChangeProgressBar(this.ChangeProgressBar);
                string url = ObvoTor.SystemConfigInfo.s_oss_url;
                if (url.Contains("//"))
                {
                    url = url.Substring(url.IndexOf("//") + 2);
                }
                string uploadServerUrl = ObvoTor.SystemConfigInfo.s_server;
                if (uploadServerUrl.Contains("//"))
                {
                    uploadServerUrl = uploadServerUrl.Substring(uploadServerUrl.IndexOf("//") + 2);
                }
                // Must be cleared before DSFileUp starts, or a repeated upload from the same
                // dialog would skip the registration work at 100 percent.
                bFinsh = false;
                // Blocks this worker thread for the whole transfer. The returned string is empty
                // on success and holds the error text otherwise; the progress callback runs while
                // the call is still in progress.
                res = DSFileUp.StartUp(_send_progress_handle,
                    ObvoTor.SystemConfigInfo.s_prococol,
                    url, uploadServerUrl, reurnInfo.OssSignature, reurnInfo.SignatureTime, ObvoTor.SystemConfigInfo.s_bucket_name,
                    ObvoTor.SystemConfigInfo.s_accesskey_id, ObvoTor.UserInfo.s_cookie_message, tempPath, bakname, ObvoTor.SystemConfigInfo.s_isCloud, false, 3);

                // An error string resets the UI and shows the text returned by DSFileUp, then logs
                // it. The false return makes StartUp log a second, generic failure.
                if (!string.IsNullOrEmpty(res))
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        this.progressBarUpload.Value = 0;
                        this.sure_btn.IsEnabled = true;
                        StaticFunctionHelper.MyMessageBox("上传失败！返回:" + res, null);
                    }));
                    InfoLog.write("上传失败:" + res, true);
                }

            }
            catch (Exception ex)
            {
                progressBarUpload.Value = 0;
                this.sure_btn.IsEnabled = true;
                InfoLog.write("DoUpload为:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            // The result depends only on res: empty means the upload call reported no error.
            return string.IsNullOrEmpty(res);
        }
        /// <summary>
        /// Progress callback from DSFileUp, which arrives off the UI thread. All work is queued
        /// with BeginInvoke at Background priority. total is the remote path and value the
        /// percentage. The first call with exactly 100 while bFinsh is false does the server
        /// registration, sets errMsg on any failure, and closes the dialog either way.
        /// </summary>
        public void ChangeProgressBar(string total, double value)
        {
            string errMsg = string.Empty;
            string res = string.Empty;
            string postData = string.Empty;
            string errstr = string.Empty;
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
            {
                try
                {
                    this.progressBarUpload.Value = value;
                    if (value == 100 && !this.bFinsh)
                    {
                        this.bFinsh = true;
                        // Overwrites the shared m_dtn field with the current target. A click in
                        // the tree during the upload therefore decides which chapter the resource
                        // is recorded under.
                        m_dtn = _lstcb.TagObject as DsTreeNodeBK;
                        string resName = tb1.Text.Trim();
                        //去除后缀
                        if (resName.EndsWith(".ppt", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // The suffix is located in a lower-cased copy, whose indices match the
                            // original. For a name like "a.ppt.pptx" the .ppt test fails, and the
                            // .pptx test below strips only the last suffix, leaving "a.ppt".
                            resName = resName.Substring(0, resName.ToLower().LastIndexOf(".ppt"));
                        }

                        if (resName.EndsWith(".pptx", StringComparison.CurrentCultureIgnoreCase))
                        {
                            resName = resName.Substring(0, resName.ToLower().LastIndexOf(".pptx"));
                        }
                        StringBuilder sb = new StringBuilder();

                        // The total argument is the remote path of the uploaded file. For
                        // "/res/AB/ABCD-12.pptx", pTempPath is "ABCD-12.pptx" and prefix is "pptx", so
                        // resfath becomes "ABCD-12". These are the file id and extension the
                        // server records.
                        int lastIndex = total.LastIndexOf("/");
                        // The last dot marks the extension. With total of the form
                        // "/res/AB/ABCD-12.pptx" the cut below removes the extension length plus
                        // one for the dot from "ABCD-12.pptx".
                        int mp4Index = total.LastIndexOf(".");
                        string pTempPath = total.Substring(lastIndex + 1);
                        string prefix = total.Substring(mp4Index + 1);
                        string resPath = string.Empty;

                        // Re-enabled before the registration requests, which run synchronously on
                        // the UI thread inside this callback.
                        sure_btn.IsEnabled = true;

                        // Overwrite path. It applies only when editing an existing resource that
                        // was opened for editing, and only while the user kept the original
                        // chapter (bCheck false). It posts the existing resource id with the new
                        // file id and extension instead of creating a new resource.
                        if (CurrentJsUploadModel != null && CurrentJsUploadModel.BFromOpenOrEdit && CurrentJsUploadModel.Open_or_creat == PPTOpenOREdit.Edit && !bCheck)
                        {
                            sb.Append("{ ");
                            sb.Append("\"resourceid\": \"" + CurrentJsUploadModel.resource_id_int + "\",");
                            // The file id is upper-cased only in this branch. SureButtonClick
                            // already produces an upper-case GUID, so both branches normally send
                            // the same id.
                            sb.Append("\"resfath\": \"" + pTempPath.Substring(0, pTempPath.Length - prefix.Length - 1).ToUpper() + "\",");
                            sb.Append("\"prefix\": \"" + prefix + "\",");
                            sb.Append("\"resourcename\": \"" + CurrentJsUploadModel.Resourcename + "\"");
                            sb.Append("}");
                            postData = sb.ToString();

                            resPath = ObvoTor.SystemConfigInfo.s_server + SystemConfig.C_RESOURCE_UPLOAD;
                            WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(resPath, ObvoTor.UserInfo.s_cookie_message, ref errstr, ref errMsg, "POST", postData, false, 10000, SystemConfig.C_DEFUALT_RequestEncoding, string.Empty);

                            // errstr holds the response body here. An empty body is a failure;
                            // otherwise the success flag is read, and a missing flag throws into
                            // the inner catch with errMsg still empty.
                            if (string.IsNullOrEmpty(errstr))
                            {
                                errMsg = string.Format("保存资源信息失败！");
                                InfoLog.write("saveResource：" + errMsg + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + errstr, true);
                            }
                            else
                            {
                                if (!(bool)((JObject)JsonConvert.DeserializeObject(errstr))["success"])
                                {
                                    errMsg = "保存资源返回失败";
                                    InfoLog.write("saveResource:" + errMsg + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + errstr, true);
                                }
                            }
                        }
                        else
                        {
                            sb.Append("{ ");
                            // Name and nickname are sent as UTF-8 Base64 with every "+" replaced
                            // by "{{|}}". For example, a byte 0xFB alone encodes to "+w==" and is
                            // sent as "{{|}}w==".
                            sb.Append("\"resource_name\": \"" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(resName)).Replace("+", "{{|}}") + "\",");
                            sb.Append("\"prefix\": \"" + prefix + "\",");
                            sb.Append("\"resfath\": \"" + pTempPath.Substring(0, pTempPath.Length - prefix.Length - 1) + "\",");
                            sb.Append("\"person_nickname\": \"" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ObvoTor.UserInfo.s_person_name)).Replace("+", "{{|}}") + "\",");
                            sb.Append("\"chapterid\": \"" + m_dtn.Structure_id + "\",");
                            // bookname is left empty. The next append begins with the closing
                            // quote and comma that finish this value.
                            sb.Append("\"bookname\": \"" + "");
                            sb.Append("\",\"personid\": \"" + ObvoTor.UserInfo.s_person_id + "\",");
                            sb.Append("\"identityid\": \"" + ObvoTor.UserInfo.s_identity_id + "\",");
                            sb.Append("\"resourcemapid\": \"\",");
                            sb.Append("\"subjectid\": \"" + _currentSubject.SubjectId + "\",");
                            // Grade fallback used here and in the mapping request. This request
                            // sends it only without CurrentJsUploadModel, while the mapping
                            // request sends it whenever the model is absent or bCheck is set.
                            string gradeId = (lstSchemeProcess == null || string.IsNullOrEmpty(lstSchemeProcess.Stage_id)) ? ObvoTor.UserInfo.s_stage_id : lstSchemeProcess.Stage_id;
                            if (CurrentJsUploadModel == null)
                            {
                                sb.Append("\"xueduanid\": \"" + gradeId + "\"}");
                            }
                            else
                            {
                                sb.Append("\"xueduanid\": \"" + CurrentJsUploadModel.Gradeid + "\"}");
                            }
                            postData = sb.ToString();
                            sb.Clear();

                            errMsg = string.Empty;
                            resPath = ObvoTor.SystemConfigInfo.s_server + SystemConfig.C_RESOURCE_UPLOAD_NEW;
                            // Creates the resource record. A return value of 0 means the request
                            // went through; the body in res is then parsed for the new record.
                            int iret = WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(resPath, ObvoTor.UserInfo.s_cookie_message, ref res, ref errMsg, "POST", postData, false, 10000, SystemConfig.C_DEFUALT_RequestEncoding, string.Empty);

                            if (iret != 0)
                            {
                                InfoLog.write("UploadControl:" + errMsg + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + res, true);
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(res))
                                {
                                    errMsg = string.Format("保存资源信息失败！");
                                    InfoLog.write("saveResource1:" + errMsg + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + res, true);
                                }
                                else
                                {
                                    object saveObj = null;
                                    // Deserializes the body into InsertResourceResult. A non-zero
                                    // result leaves errMsg as the helper set it, so it may be
                                    // empty and the dialog may then report success.
                                    if (WindowsFormsUpload.Utils.SerializeUtils.Serialize(res.Trim(), typeof(InsertResourceResult), ref saveObj, ref errMsg) != 0)
                                    {
                                        InfoLog.write("saveResource1:" + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + res, true);
                                    }
                                    else
                                    {
                                        InsertResourceResult saveResouce = saveObj as InsertResourceResult;
                                        if (saveResouce == null)
                                        {
                                            errMsg = string.Format("保存资源信息失败！");
                                            InfoLog.write("saveResource_save_nullError", true);
                                        }
                                        else
                                        {
                                            if (!saveResouce.Success)
                                            {
                                                InfoLog.write("保存资源结果异常。返回资源saveResouce.Success=" + saveResouce.Success.ToString() + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + res, true);
                                                errMsg = string.Format("保存资源信息失败！");
                                            }
                                            else
                                            {
                                                // Second request: maps the new resource id to the
                                                // person, scheme, chapter, volume and course
                                                // package.
                                                sb.Append("{ ");
                                                sb.Append("\"personid\": \"" + ObvoTor.UserInfo.s_person_id + "\",");
                                                sb.Append("\"identityid\": \"" + ObvoTor.UserInfo.s_identity_id + "\",");
                                                sb.Append("\"terminalsourceid\": \"" + _currentScheme.SchemeId + "\",");
                                                // The id is wrapped as a JSON array text inside a
                                                // string. For ResourceMyinfoId 42 the body carries
                                                // [{\"42\":0}] as the value of resourcesid.
                                                sb.Append("\"resourcesid\": \"" + string.Format("[{{\\\"{0}\\\":{1}}}]", saveResouce.ResourceMyinfoId, "0") + "\",");
                                                // chaptername carries the node's Structure_id, not
                                                // its name.
                                                sb.Append("\"chaptername\": \"" + m_dtn.Structure_id + "\",");
                                                sb.Append("\"subjectid\": \"" + _currentSubject.SubjectId + "\",");

                                                // Recomputes the volume in the same way as
                                                // CheckBox_Checked, so termid matches the node
                                                // actually stored in _lstcb.
                                                if (this._lstcb.Parent == null)
                                                {
                                                    _cur_select_volume_id = m_dtn.Parent_id;
                                                }
                                                else
                                                {
                                                    _cur_select_volume_id = this._lstcb.Parent.TagObject.Parent_id;
                                                }
                                                sb.Append("\"termid\": \"" + _cur_select_volume_id + "\",");
                                                // New resource, or edit moved to another chapter:
                                                // the values resolved in StartUp are used. Otherwise
                                                // the edited resource's own term, package, type and
                                                // grade from CurrentJsUploadModel are sent.
                                                if (CurrentJsUploadModel == null || bCheck)
                                                {
                                                    sb.Append("\"termname\": \"" + strIssue + "\",");
                                                    sb.Append("\"coursepackageid\": \"" + strPackageID + "\",");
                                                    sb.Append("\"resurcetypeid\": \"" + strResTypeID + "\",");
                                                    sb.Append("\"xueduanid\": \"" + gradeId + "\",");
                                                }
                                                else
                                                {
                                                    sb.Append("\"termname\": \"" + CurrentJsUploadModel.Termid + "\",");
                                                    sb.Append("\"coursepackageid\": \"" + CurrentJsUploadModel.Coursepackageid + "\",");
                                                    sb.Append("\"resurcetypeid\":\"" + CurrentJsUploadModel.Resourcetypeid + "\",");
                                                    sb.Append("\"xueduanid\": \"" + CurrentJsUploadModel.Gradeid + "\",");
                                                }
                                                sb.Append("\"fullname\":\"\"");
                                                sb.Append("}");
                                                postData = sb.ToString();
                                                sb.Clear();

                                                res = string.Empty;
                                                resPath = ObvoTor.SystemConfigInfo.s_server + SystemConfig.S_RESOURCE_UPLOAD_MAP;
                                                iret = WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(resPath, ObvoTor.UserInfo.s_cookie_message, ref res, ref errMsg, "POST", postData, false, 10000, SystemConfig.C_DEFUALT_RequestEncoding, string.Empty);

                                                if (iret != 0)
                                                {
                                                    errMsg = string.Format("保存资源信息失败！");
                                                    InfoLog.write("saveResource2:" + errMsg + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + res, true);
                                                }
                                                else
                                                {
                                                    InfoLog.write("上传返回：" + res, true);
                                                    if (string.IsNullOrEmpty(res))
                                                    {
                                                        errMsg = string.Format("保存资源信息失败！");
                                                        InfoLog.write("saveResource2:" + errMsg + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + res + " errMsg=" + errMsg, true);
                                                    }
                                                    else
                                                    {
                                                        object saveObj1 = null;
                                                        if (WindowsFormsUpload.Utils.SerializeUtils.Serialize(res.Trim(), typeof(SaveResourceResult), ref saveObj1, ref errMsg) != 0)
                                                        {
                                                            errMsg = string.Format("保存资源信息失败！");
                                                            InfoLog.write("saveResource2:" + errMsg + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + res, true);
                                                        }
                                                        else
                                                        {
                                                            SaveResourceResult sResult = saveObj1 as SaveResourceResult;
                                                            if (sResult == null)
                                                            {
                                                                errMsg = string.Format("保存资源信息失败！");
                                                                InfoLog.write("saveResource2:" + errMsg + "object转换为NULL" + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + res, true);
                                                            }
                                                            else
                                                            {
                                                                if (!sResult.Success)
                                                                {
                                                                    errMsg = string.Format("保存资源信息失败！");
                                                                    InfoLog.write("saveResource2:" + errMsg + "返回成功为true" + "\r\nurl=" + resPath + " postdata=" + postData + " WebMsg=" + res + " errMsg=" + errMsg, true);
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

                        // Bar reaches 100 before the result dialog. An error then resets it to 0.
                        this.progressBarUpload.Value = 100;
                        // Both outcomes close ParentForm, and only one of the two blocks runs,
                        // because errMsg is non-empty after a failure and is set to the success
                        // text on success.
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            StaticFunctionHelper.MyMessageBox(errMsg, null);
                            this.progressBarUpload.Value = 0;
                            this.ParentForm.Close();
                        }
                        if (string.IsNullOrEmpty(errMsg))
                        {
                            errMsg = "上传成功！";
                            // Subscribers run before the success message box is shown.
                            if (NotifyUploadSucEvent != null)
                            {
                                NotifyUploadSucEvent();
                            }
                            StaticFunctionHelper.MyMessageBox(errMsg, null);
                            this.ParentForm.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("changeProgressBar:" + ex.Message + "\r\n" + ex.StackTrace, true);
                }
            }));
            }
            catch (Exception ex)
            {
                InfoLog.write("changeProgressBar:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        //按取消按钮关闭窗口
        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            //先停止上传
            DSFileUp.ExitUpload();
            // DSFileUp.ExitUpload runs first so the transfer is stopped before the form goes away.
            // Unlike CancelButtonClick, exceptions here are not caught.
            this.ParentForm.Close();
        }
        /// <summary>
        /// Validates the target node and the resource name, disables the button, copies the active
        /// presentation into a new temp folder, and starts StartUp on a new thread with the copy's
        /// path, the folder's GUID and the extension constant.
        /// </summary>
        private void SureButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._lstcb == null)
                {
                    StaticFunctionHelper.MyMessageBox("请先选择资源保存路径", null);
                    return;
                }
                else
                {
                    if (this._lstcb.TagObject == null)
                    {
                        InfoLog.write("发生错误：不能保存到学科节点下面！", true);
                        return;
                    }
                }
                // Read here but not used further. The upload reads the target node again from
                // _lstcb.
                DsTreeNodeBK vDsTreeNodeBK = this._lstcb.TagObject as DsTreeNodeBK;
                string err = string.Empty;
                StringBuilder sb = new StringBuilder();
                // Trailing .ppt or .pptx is removed before validation. A name typed as "x.pptx" is
                // checked as "x".
                string resName = tb1.Text.Trim();
                //去除后缀
                if (resName.EndsWith(".ppt", StringComparison.CurrentCultureIgnoreCase))
                {
                    resName = resName.Substring(0, resName.ToLower().LastIndexOf(".ppt"));
                }
                if (resName.EndsWith(".pptx", StringComparison.CurrentCultureIgnoreCase))
                {
                    resName = resName.Substring(0, resName.ToLower().LastIndexOf(".pptx"));
                }
                //判断资源名称是否为null
                if (string.IsNullOrEmpty(resName))
                {
                    // Empty names and names over 50 characters are rejected before anything is
                    // saved. A 51-character name gets the too-long message, and an empty one only
                    // the missing-name message.
                    err = string.Format("请输入您要保存的资源名称！");
                }
                if (resName.Length > 50)
                {
                    err = string.Format("资源名称过长！超过了：{0}个字符串！", 50);
                }
                if (!string.IsNullOrEmpty(err))
                {
                    StaticFunctionHelper.MyMessageBox(err, null);
                    return;

                }
                // Disabled for the whole upload. Every failure path in StartUp, DoUpload and
                // ChangeProgressBar turns it back on.
                sure_btn.IsEnabled = false;
                progressBarUpload.Maximum = 100;

                #region 文件上传开始
                //这段是确定文件名是什么格式的
                string pptName = Globals.ThisAddIn.Application.ActivePresentation.Name;
                //另存为后的PPT名
                string newpptName = SystemConfig.C_PPT4_NAME;
                // Extension passed to the upload. It starts as the pptx constant, becomes the ppt4
                // constant for .ppt files, and stays at pptx for names with neither suffix.
                string newpptNameFlyPPT = SystemConfig.C_PPTX_NAME;
                //比如未上传之前的PPT名字是：课件.ppt 或者是 课件.ppt4 或者课件.pptx 或者课件.flppt 来区分的
                if (pptName.ToLower().EndsWith(".ppt"))
                {
                    // For a name already ending in .ppt or .pptx, nothing is appended, so
                    // "Deck.pptx" is copied to the temp folder as "Deck.pptx". A name without
                    // those suffixes, such as an unsaved "Presentation1", becomes
                    // "Presentation1.pptx".
                    newpptName = "";
                    newpptNameFlyPPT = SystemConfig.C_PPT4_NAME;
                }
                else if (pptName.ToLower().EndsWith(".pptx"))
                {
                    newpptName = "";
                    newpptNameFlyPPT = SystemConfig.C_PPTX_NAME;
                }
                else
                {
                    newpptName = ".pptx";
                }

                //构建新的存储文件夹
                string wotemppath = System.Environment.GetEnvironmentVariable("temp");
                // One upper-case GUID names both the local temp folder and the remote object. Its
                // first two characters give the remote folder in DoUpload and GetSingnatrue, which
                // need at least two characters.
                string pwd = System.Guid.NewGuid().ToString().ToUpper();
                string strlocaldir = wotemppath + "\\" + pwd;
                if (!Directory.Exists(strlocaldir))
                {
                    Directory.CreateDirectory(strlocaldir);
                }

                //构建生成临时文件的方式，如果Powerpoint文件没有保存过直接调用SaveAs方式来拷贝文件，反正直接调用一次另存为方法
                string filePath = "";
                // The temp folder lies under the directory named by the temp environment variable.
                filePath = strlocaldir + "\\" + pptName + newpptName;
                try
                {
                    // A presentation whose FullName is not an existing file has never been saved,
                    // so a single SaveAs writes the copy. Otherwise SaveAs to the temp path is
                    // followed by SaveAs back to the remembered full name, so the open
                    // presentation is again tied to its own file afterwards.
                    if (!File.Exists(Globals.ThisAddIn.Application.ActivePresentation.FullName))
                    {
                        //文件还没有保存过
                        try
                        {
                            // A failed SaveAs is only logged, so the upload still starts, with a
                            // path that may not exist.
                            Globals.ThisAddIn.Application.ActivePresentation.SaveAs(filePath, PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("操作PPT时出现异常" + ex.Message + "\r\n" + ex.StackTrace, true);
                        }
                    }
                    else
                    {
                        string activePPTFullName = Globals.ThisAddIn.Application.ActivePresentation.FullName;
                        Globals.ThisAddIn.Application.ActivePresentation.SaveAs(filePath, PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                        Globals.ThisAddIn.Application.ActivePresentation.SaveAs(activePPTFullName, PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                    }

                }
                catch (Exception ex)
                {
                    InfoLog.write("操作PPT时出现异常" + ex.Message + "\r\n" + ex.StackTrace, true);
                }
                #endregion

                // Order must match the indexes StartUp reads: path, upload id, extension.
                object[] param = new object[] { filePath, pwd, newpptNameFlyPPT };
                // The upload and its HTTP requests run off the UI thread so the dialog keeps
                // repainting and can receive progress updates.
                Thread AsyncThread = new Thread(new ParameterizedThreadStart(StartUp));
                AsyncThread.Start(param);
            }
            catch (Exception ex)
            {
                sure_btn.IsEnabled = true;
                InfoLog.write("按确定出错" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        //关闭的时候调用Dispose方法
        private void Window_Closed(object sender, EventArgs e)
        {
            // Dispose only sets IsDisposed and forces a collection; it does not stop a running
            // upload.
            this.Dispose();
        }
        /// <summary>
        /// In edit mode the name box is locked to the existing resource name. The tree events are
        /// then attached and data loading starts on a worker thread.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CurrentJsUploadModel != null && CurrentJsUploadModel.Open_or_creat == PPTOpenOREdit.Edit)
                {
                    tb1.IsEnabled = false;
                    tb1.Text = CurrentJsUploadModel.Resourcename;
                }
                else
                {
                    tb1.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("window_loaded加载资源名字异常" + ex.Message, true);
            }
            // These handlers are added on every call, so the tree's expanded, checked and click
            // events reach this control's methods.
            this.dstvusercontrl.ExpandedEvent += new DSTreeViewUserControl.ExpandedEventDelegate(Dstvusercontrl_ExpandedEvent);
            this.dstvusercontrl.CheckedEvent += new DSTreeViewUserControl.CheckedEventDelegate(Dstvusercontrl_CheckedEvent);
            this.dstvusercontrl.ClickEvent += new DSTreeViewUserControl.ClickEventDelegate(Dstvusercontrl_ClickEvent);
            InitializeData();
        }

        /// <summary>
        /// Forwards the tree's checkbox event, with its sender, to CheckBox_Checked.
        /// </summary>
        void Dstvusercontrl_CheckedEvent(object sender, RoutedEventArgs e)
        {
            this.CheckBox_Checked(sender, e);
        }

        #region  获取服务器数据信息
        /// <summary>
        /// 获取教学进程接口
        /// </summary>
        /// <returns></returns>
        public static DsSchemeProcessModel GetTeachProgressFunction(string personid, string identityid, ref string errstr)
        {
            // Fetches the default teaching process for a person and identity. Returns null with
            // errstr set when Success contains "false", or with errstr from the serializer on an
            // exception. A deserialization that yields null without throwing returns null with
            // errstr empty.
            errstr = "";
            string WebMsg = string.Empty;
            string errMsg = string.Empty;
            string urlstr = string.Empty;
            DsSchemeProcessModel dssmUserInfoModel = null;
            object objSave = null;
            HttpParamsModel model = new HttpParamsModel();
            try
            {
                model.Method = "GET";
                model.Url = ObvoTor.SystemConfigInfo.s_server + "/webapi/schemeprocess/def"
                + "?personid=" + personid
                + "&identityid=" + identityid;
                WebMsg = ServerInterfaceHelper.HttpWebRequestAPI(model);
                // Deserialization goes through the shared helper, and only its object result is
                // checked; the helper's return code is ignored.
                WindowsFormsUpload.Utils.SerializeUtils.Serialize(WebMsg, typeof(DsSchemeProcessModel), ref objSave, ref errMsg);
                if (objSave != null)
                {
                    dssmUserInfoModel = objSave as DsSchemeProcessModel;
                    if (dssmUserInfoModel.Success.ToLower().Contains("false"))
                    {
                        dssmUserInfoModel = null;
                        errstr = "查询教学进程出错，请联系平台管理员处理！";
                        InfoLog.write("查询教学进程出错，请联系平台管理员处理！" + "\r\nurl=" + model.Url + " WebMsg=" + WebMsg, true);
                    }
                }
            }
            catch (Exception e)
            {
                InfoLog.write(e.Message + "\r\nerrMsg=" + errMsg + "\r\n" + e.StackTrace + "\r\nurl=" + model.Url, true);
                errstr = errMsg;
            }
            return dssmUserInfoModel;

        }
        /// <summary>
        /// Two modes. Without id it lists the volumes of a scheme and returns a
        /// DsVolumeSchemeModel. With id it lists the sections under that parent and returns a
        /// SectionListModel. Callers cast the result with as, so a wrong mode shows up as null.
        /// </summary>
        public static object TreeMsgBK(string scheme_id, string id = null)
        {
            SectionListModel msg1 = null;
            string WebMsg = string.Empty;
            HttpParamsModel model = new HttpParamsModel();
            model.Method = "GET";
            model.Outtimer = 30000;
            try
            {
                // A 30000 timeout is set on the model, and the only difference between the modes
                // is the endpoint and its query parameter.
                if (string.IsNullOrEmpty(id))
                {
                    model.Url = ObvoTor.SystemConfigInfo.s_server + "/webapi/terminalStructure/list?schemeId=" + scheme_id;
                    WebMsg = ServerInterfaceHelper.HttpWebRequestAPI(model);
                }
                else
                {
                    model.Url = ObvoTor.SystemConfigInfo.s_server + "/webapi/terminalStructure/lists?parentId=" + id;
                    WebMsg = ServerInterfaceHelper.HttpWebRequestAPI(model);
                }
                if (string.IsNullOrEmpty(id))
                {
                    if (WebMsg != null)
                    {
                        return ManageTreeBK(WebMsg);
                    }
                    else
                    {
                        InfoLog.write("str=" + scheme_id + "方案获得Tree失败\r\nurl=" + model.Url, true);
                        return null;
                    }

                }
                else
                {
                    if (WebMsg != null)
                    {
                        // A section answer is parsed only if its text contains "SectionList". Any
                        // other body is logged and gives null, even when the request succeeded.
                        if (WebMsg.Contains("SectionList"))
                        {//全部刷新
                            msg1 = ManageTreeSection(WebMsg);
                        }
                        else
                        {//教学进程
                            InfoLog.write(WebMsg, true);
                            msg1 = null;
                        }
                        return msg1;
                    }
                    else
                    {
                        InfoLog.write("str=" + scheme_id + "方案获得Tree失败\r\nurl=" + model.Url, true);
                        return null;
                    }
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("str=" + "访问地址错误" + ex.Message + "\r\n" + ex.StackTrace, true);
                return null;
            }
        }
        /// <summary>
        /// 解析SectionListModel对象数据
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static SectionListModel ManageTreeSection(string json)
        {
            // DataContractJsonSerializer reads from a stream, so the JSON text is written into a
            // MemoryStream first. A parse failure is logged and returns null.
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            System.IO.MemoryStream mStream = new System.IO.MemoryStream();
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SectionListModel));
            System.IO.StreamWriter writer = new StreamWriter(mStream);
            SectionListModel msg = null;
            try
            {
                InfoLog.write("SectionListModel解析字符串开始.....", true);
                writer.Write(json);
                writer.Flush();
                // The writer leaves the stream at its end, so without rewinding ReadObject would
                // find no data.
                mStream.Position = 0;
                msg = (SectionListModel)serializer.ReadObject(mStream);
                InfoLog.write("SectionListModel解析字符串结束.....", true);
            }
            catch (Exception e)
            {
                InfoLog.write("serializer.ReadObject(mStream) SectionListModel 出现异常：" + e.Message + "\r\n" + e.StackTrace, true);
            }
            return msg;
        }

        /// <summary>
        /// 解析DsVolumeSchemeModel对象数据
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static DsVolumeSchemeModel ManageTreeBK(string json)
        {
            // Same stream-based parsing as ManageTreeSection, but for the volume list returned
            // when no parent id is given.
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            System.IO.MemoryStream mStream = new System.IO.MemoryStream();
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(DsVolumeSchemeModel));
            System.IO.StreamWriter writer = new StreamWriter(mStream);
            DsVolumeSchemeModel msg = null;
            try
            {
                InfoLog.write("序列化上课内容树DsVolumeSchemeModel开始.....", true);
                writer.Write(json);
                writer.Flush();
                mStream.Position = 0;
                msg = (DsVolumeSchemeModel)serializer.ReadObject(mStream);
                InfoLog.write("序列化上课内容树DsVolumeSchemeModel结束.....", true);
            }
            catch (Exception e)
            {
                InfoLog.write("serializer.ReadObject(mStream)  DsVolumeSchemeModel 出现异常：" + e.Message + "\r\n" + e.StackTrace, true);
            }
            return msg;
        }

        #endregion

        /// <summary>
        /// Loads the dialog's starting data on a worker thread. It fetches the teaching-process
        /// defaults, picks the subject, lists that subject's schemes into the combo box, and
        /// selects the starting scheme. Exceptions are only logged, so a failure leaves the combo
        /// box empty.
        /// </summary>
        private void InitializeData()
        {
            Thread m_worker = new Thread(new System.Threading.ThreadStart(delegate
            {
                string errstr = "";
                try
                {
                    lstSchemeProcess = GetTeachProgressFunction(
                    ObvoTor.UserInfo.s_person_id,
                    ObvoTor.UserInfo.s_identity_id,
                    ref errstr);
                    // Without CurrentJsUploadModel, the subject comes from the teaching process,
                    // or from the user's profile when the process is missing or has an empty
                    // subject. A null Subject_id throws into the catch.
                    if (CurrentJsUploadModel == null)//从备课工具打开；
                    {
                        if (lstSchemeProcess == null || lstSchemeProcess.Subject_id.Equals(""))
                        {
                            _currentSubject.SubjectId = ObvoTor.UserInfo.s_subject_id;
                            _currentSubject.SubjectName = ObvoTor.UserInfo.s_subject_name;
                        }
                        else
                        {
                            _currentSubject.SubjectId = lstSchemeProcess.Subject_id;
                            _currentSubject.SubjectName = lstSchemeProcess.Subject_name;
                        }
                    }
                    else//从包梦工具带出信息；
                    {
                        _currentSubject.SubjectId = CurrentJsUploadModel.Subject_id;
                        _currentSubject.SubjectName = CurrentJsUploadModel.Subject_name;
                    }



                    // Never null, because GetSchemesFromBK returns an empty list on failure, so
                    // the Count checks below are enough.
                    lstSchemes = this.GetSchemesFromBK(_currentSubject);

                    if (lstSchemes != null && lstSchemes.Count > 0)
                    {
                        dsComboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                        {
                            dsComboBox1.Items.Clear();
                        }));

                        // Invoke is synchronous, so the closure reads lstSchemes[i] before the
                        // loop advances i. Each scheme name is added in list order, which keeps
                        // combo indexes equal to list indexes.
                        for (int i = 0; i < lstSchemes.Count; i++)
                        {

                            dsComboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                            {
                                dsComboBox1.Items.Add(lstSchemes[i].SchemeName);
                            }));

                        }


                    }
                    if (CurrentJsUploadModel == null)//从备课工具打开；
                    {
                        // The user's stored scheme id is preferred. When it is empty or matches
                        // nothing, the first scheme is chosen. Setting SelectedIndex on the UI
                        // thread is what feeds the combo's selection handler, which loads the
                        // volume tree.
                        bool bfind = false;
                        //设置课程、版本、学科 
                        if (!string.IsNullOrEmpty(ObvoTor.UserInfo.s_scheme_id) && lstSchemes.Count > 0)
                        {
                            foreach (Scheme _scheme in lstSchemes)
                            {
                                if (_scheme.SchemeId.Equals(ObvoTor.UserInfo.s_scheme_id.Trim()))
                                {
                                    _currentScheme = lstSchemes[lstSchemes.IndexOf(_scheme)];

                                    dsComboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                                    {
                                        dsComboBox1.SelectedIndex = lstSchemes.IndexOf(_scheme);
                                    }));

                                    bfind = true;
                                    break;
                                }
                            }
                        }
                        //没有设置就默认设置成第一个
                        if (!bfind && lstSchemes.Count > 0)
                        {
                            // Falls back to the first scheme and selects index 0 in the combo box.
                            _currentScheme = lstSchemes[0];
                            dsComboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                            {
                                dsComboBox1.SelectedIndex = 0;
                            }));
                            Scheme s_tmp = lstSchemes[0];
                        }
                    }
                    else//从包梦工具打开；
                    {
                        // In edit mode only an exact match of the passed scheme id selects a
                        // scheme. An empty or unmatched id leaves the combo box without a
                        // selection and the tree unloaded.
                        if (!string.IsNullOrEmpty(CurrentJsUploadModel.SchemeId))
                        {
                            InfoLog.write("传进来的版本:" + CurrentJsUploadModel.SchemeId, true);
                            if (lstSchemes.Count > 0)
                            {
                                foreach (Scheme _scheme in lstSchemes)
                                {
                                    if (_scheme.SchemeId.Equals(CurrentJsUploadModel.SchemeId.Trim()))
                                    {
                                        _currentScheme = lstSchemes[lstSchemes.IndexOf(_scheme)];
                                        dsComboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                                        {
                                            dsComboBox1.SelectedIndex = lstSchemes.IndexOf(_scheme);
                                        }));


                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            InfoLog.write("传进来的版本为空！", true);

                        }
                    }


                }
                catch (Exception err)
                {
                    InfoLog.write("UploadControl InitializeData出现异常：" + err.Message + "\r\n" + err.StackTrace, true);
                }

            }));
            m_worker.Start();
        }

        #region 获取我的备课 方案

        /// <summary>
        /// 获取方案
        /// </summary>
        /// <param name="subject">科目</param>
        /// <returns>方案列表</returns>
        public List<Scheme> GetSchemesFromBK(Subject subject)
        {
            // Converts the server's version list into Scheme objects, skipping null entries.
            // Returns an empty list when the request fails or success is false, and then also
            // shows the error and hides the loading panel on the UI thread.
            List<Scheme> lstSchemes = new List<Scheme>();
            Scheme scheme = null;
            string errMsg = "";
            try
            {
                BB_List bbList = KMBK(subject.SubjectId);
                // A null result or success false shows the message that no version is available or
                // the subject is not assigned.
                if (bbList != null && bbList.success)
                {
                    if (bbList != null && bbList.version_list != null)
                    {
                        foreach (BB bb in bbList.version_list)
                        {
                            if (bb != null)
                            {
                                scheme = new Scheme();
                                scheme.SchemeId = bb.version_id;
                                scheme.SchemeName = bb.version_name;
                                lstSchemes.Add(scheme);
                            }
                        }
                    }
                }
                else
                {
                    errMsg = "获取版本为空！或者你还没有被分配到该科目，请和教师端管理员联系处理看";
                    InfoLog.write("获取KM出错:" + errMsg, true);
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        StaticFunctionHelper.MyMessageBox(errMsg, null);
                        sp_load.Visibility = Visibility.Hidden;
                    }));
                }
            }
            catch (Exception err)
            {
                InfoLog.write("获取方案" + err.Message + "\r\n" + err.StackTrace, true);
                sp_load.Visibility = Visibility.Hidden;
            }
            return lstSchemes;
        }
        /// <summary>
        /// Sets IsDisposed after forcing a garbage collection and suppressing finalization of this
        /// control. No fields or handlers are released here.
        /// </summary>
        public void Dispose()
        {
            GC.Collect();
            GC.SuppressFinalize(this);
            this.IsDisposed = true;
        }
        /// <summary>
        /// Has the shape of a certificate-validation callback. It accepts a certificate only when
        /// there are no SSL policy errors.
        /// </summary>
        public static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Stops the running upload, then closes the form. Unlike Close_Btn_Click, any exception is
        /// logged instead of propagating.
        /// </summary>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                DSFileUp.ExitUpload();
                this.ParentForm.Close();
            }
            catch (Exception ex)
            {
                string error = "关闭窗口发生错误:" + ex.Message;
                InfoLog.write("按关闭," + error, true);

            }

        }

        private void ButtonMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Fetches the versions for one subject id. An empty response returns null, and otherwise
        /// the text is parsed by ManageBB, which also returns null on bad JSON.
        /// </summary>
        public static BB_List KMBK(string subject_id)
        {
            InfoLog.write("当前subject_id:" + subject_id + "开始获取版本", true);
            string str = string.Empty;
            HttpParamsModel model = new HttpParamsModel();
            model.Method = "GET";
            // The subject id is placed in the path, not the query.
            model.Url = ObvoTor.SystemConfigInfo.s_server + "/webapi/schemeprocess/"
                + subject_id + "/terminalsource";
            str = ServerInterfaceHelper.HttpWebRequestAPI(model);
            BB_List kpmm = null;
            if (!string.IsNullOrEmpty(str))
            {
                InfoLog.write("当前subject_id:" + subject_id + "获取版本成功", true);
                return ManageBB(str);
            }
            else
            {
                InfoLog.write("当前subject_id:" + subject_id + "获取版本失败" + "\r\nurl=" + model.Url, true);
                return kpmm;
            }

        }
        /// <summary>
        /// Parses BB_List through a rewound MemoryStream, like the tree parsers. Failures are
        /// logged without the stack trace and return null.
        /// </summary>
        private static BB_List ManageBB(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            System.IO.MemoryStream mStream = new System.IO.MemoryStream();
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(BB_List));
            System.IO.StreamWriter writer = new StreamWriter(mStream);
            BB_List msg = null;
            try
            {
                InfoLog.write("序列化KM开始.....", true);
                writer.Write(json);
                writer.Flush();
                mStream.Position = 0;
                msg = (BB_List)serializer.ReadObject(mStream);
                InfoLog.write("序列化KM结束.....", true);
            }
            catch (Exception e)
            {
                InfoLog.write("序列化KM:异常" + e.Message, true);
            }
            return msg;
        }
        #endregion //获取方案

        #region 获取目录树

        /// <summary>
        /// Turns the volume list of a scheme into DsTreeNodeBK nodes typed as CHAPTER. Returns null
        /// when the request, parse or Volume_list is missing. Returns an empty list when the server
        /// lists no volumes.
        /// </summary>
        public List<DsTreeNodeBK> GetStructuresBK(Scheme scheme, string id = null)
        {
            List<DsTreeNodeBK> lstLoadTreeModel = new List<DsTreeNodeBK>();
            try
            {
                // With id null this asks for the scheme's volume list. A non-null id would make
                // TreeMsgBK return a SectionListModel, and this cast would give null.
                DsVolumeSchemeModel localSectionList = TreeMsgBK(scheme.SchemeId, id) as DsVolumeSchemeModel;
                if (localSectionList != null && localSectionList.Volume_list != null)
                {
                    DsTreeNodeBK tempTreeModel;
                    foreach (VolumeList vlist in localSectionList.Volume_list)
                    {
                        if (vlist != null)
                        {
                            tempTreeModel = new DsTreeNodeBK();
                            tempTreeModel.Structure_id = vlist.Structure_id;
                            tempTreeModel.Structure_name = vlist.Structure_name;
                            tempTreeModel.Parent_id = vlist.Parent_id;
                            tempTreeModel.Has_children = vlist.Has_children;
                            tempTreeModel.Level = vlist.Level;
                            tempTreeModel.Node_type = IdealPlatFormDefine.CHAPTER;
                            lstLoadTreeModel.Add(tempTreeModel);
                        }
                    }
                    return lstLoadTreeModel;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("获取方案异步" + err.Message + "\r\n" + err.StackTrace, true);
            }
            return null;
        }

        /// <summary>
        /// Finds the scheme whose name equals the selected text, keeping the first match if names
        /// repeat. It then clears the cached volume nodes and reloads the tree on a new thread.
        /// When nothing is selected the lookup throws and is logged, and the tree still reloads for
        /// whatever _currentScheme holds.
        /// </summary>
        private void DsComboBox1SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InfoLog.write("切换版本", true);
            try
            {
                sp_load.Visibility = Visibility.Visible;
                string schemeName = dsComboBox1.SelectedItem.ToString();
                foreach (Scheme scheme in lstSchemes)
                {
                    if (scheme.SchemeName == schemeName)
                    {
                        _currentScheme = scheme;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("切换版本异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            if (dsTreeNode != null)
            {
                dsTreeNode.Clear();
            }
            // The volume tree is fetched over HTTP, so it is loaded off the UI thread.
            // LoadVolumeTree reaches the view through Dispatcher calls.
            Thread m_worker = new Thread(new System.Threading.ThreadStart(LoadVolumeTree));
            m_worker.Start();
        }

        /// <summary>
        /// 加载当前版本的册目录，并展开默认的册
        /// </summary>
        private void LoadVolumeTree()
        {
            // Loads the volumes of the current scheme into the tree and picks the volume to open
            // first. The lesson-prep flow uses the teaching process's Volume_id and also fetches
            // teaching progress for it. The edit flow uses CurrentJsUploadModel.VolumeID. Either
            // flow falls back to the first volume when the id matches nothing.
            try
            {
                int inum = 0;
                IList<TreeModel> treeList = new List<TreeModel>();
                // May be null. InitTreeView then does nothing, and the loops below see an empty
                // treeList.
                dsTreeNode = GetStructuresBK(_currentScheme, null);
                InitTreeView(dstvusercontrl, dsTreeNode, ref treeList, true);
                dstvusercontrl.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(delegate
                {
                    dstvusercontrl.UpdateLayout();
                }));
                if (CurrentJsUploadModel == null)//从备课工具打开；
                {
                    if (lstSchemeProcess != null)
                    {
                        string volumeId = lstSchemeProcess.Volume_id;
                        if (!string.IsNullOrEmpty(volumeId))
                        {
                            foreach (TreeModel node in treeList)
                            {
                                // Matching trims both ids. The volume found becomes _lastCheckNode
                                // and sets _cur_select_volume_id, and its placeholder child is
                                // reset before IsExpanded opens it, which leads
                                // DSTreeViewItemExpanded to load its chapters.
                                if (node.TagObject.Structure_id.Trim().Equals(volumeId.Trim()))
                                {
                                    _lastCheckNode.IsChecked = false;
                                    _cur_select_volume_id = volumeId.Trim();
                                    _lastCheckNode = node;
                                    string errstr = "";
                                    // Teaching progress is fetched only on a match. Its
                                    // Structure_id later picks the chapter or section to check
                                    // when this volume expands.
                                    lstTeachProcess = GetTeachingProgressFunction(_currentSubject.SubjectId, ObvoTor.UserInfo.s_person_id, _currentScheme.SchemeId, lstSchemeProcess.Stage_id, lstSchemeProcess.Volume_id, ref errstr);
                                    AddPlaceholderChild(node);
                                    node.IsExpanded = true;
                                    break;
                                }
                                // Counts the volumes passed before a match. It equals
                                // treeList.Count only when the loop ends without break: for three
                                // volumes matching at index 1 it stops at 1, and with no match it
                                // reaches 3 and the first volume opens.
                                inum++;
                            }
                            // With an empty Volume_id in the teaching process, no volume is opened
                            // at all. Only a missing teaching process or an unmatched id falls
                            // back to the first volume.
                            if (inum == treeList.Count)
                            {
                                ExpandFirstNode(treeList);
                            }
                        }
                    }
                    else
                    {
                        ExpandFirstNode(treeList);
                    }
                }
                else
                {
                    // Edit flow: the passed volume id is matched against the volume nodes. An
                    // empty id leaves every volume closed.
                    string volumeId = CurrentJsUploadModel.VolumeID;
                    inum = 0;
                    if (!string.IsNullOrEmpty(volumeId))
                    {
                        foreach (TreeModel node in treeList)
                        {
                            if (node.TagObject.Structure_id.Trim().Equals(volumeId.Trim()))
                            {
                                _lastCheckNode.IsChecked = false;
                                _cur_select_volume_id = volumeId.Trim();
                                _lastCheckNode = node;
                                AddPlaceholderChild(node);
                                node.IsExpanded = true;
                                break;
                            }
                            inum++;
                        }
                        if (inum == treeList.Count)
                        {
                            ExpandFirstNode(treeList);
                        }
                    }
                }
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(delegate
                {
                    this.UpdateLayout();
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("加载版本目录异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Resets every volume to one placeholder child, but opens and marks only the first one. An
        /// empty list does nothing.
        /// </summary>
        private void ExpandFirstNode(IList<TreeModel> treeList)
        {
            int inum = 0;
            foreach (TreeModel node in treeList)
            {
                inum++;
                AddPlaceholderChild(node);
                if (inum == 1)
                {
                    node.IsExpanded = true;
                    _lastCheckNode.IsChecked = false;
                    _lastCheckNode = node;
                }
            }
        }

        /// <summary>
        /// Replaces all children with one "DR" entry whose Parent is set. A node with one child
        /// shows as expandable before its real sections are fetched.
        /// </summary>
        private void AddPlaceholderChild(TreeModel node)
        {
            node.Children.Clear();
            TreeModel view = new TreeModel();
            view.Name = "DR";
            view.Parent = node;
            node.Children.Add(view);
        }

        /// <summary>
        /// 获取教学进度
        /// </summary>
        public static DsTeachProcessModel GetTeachingProgressFunction(string subjectid, string personid, string schemeid, string stageid, string volumeid, ref string errstr)
        {
            // Fetches teaching progress for subject, person, scheme, grade and volume. Returns
            // null unless success contains "true" and the body deserializes. errstr is set only
            // when an exception occurs.
            errstr = "";
            string WebMsg = string.Empty;
            string errMsg = string.Empty;
            DsTeachProcessModel teachProcess = null;
            object objSave = null;
            HttpParamsModel model = new HttpParamsModel();
            try
            {
                model.Method = "GET";
                model.Url = ObvoTor.SystemConfigInfo.s_server + "/webapi/teachprocess?subjectid=" + subjectid
                    + "&personid=" + personid
                    + "&terminalsourceid=" + schemeid
                    + "&gradeid=" + stageid
                    + "&termid=" + volumeid;
                WebMsg = ServerInterfaceHelper.HttpWebRequestAPI(model);
                JObject js = (JObject)JsonConvert.DeserializeObject(WebMsg);
                // A body that is not a JSON object throws at the cast and is logged with the
                // address and response.
                if (js != null && js["success"].ToString().ToLower().Contains("true"))
                {
                    WindowsFormsUpload.Utils.SerializeUtils.Serialize(WebMsg, typeof(DsTeachProcessModel), ref objSave, ref errMsg);
                    if (objSave != null)
                    {
                        teachProcess = objSave as DsTeachProcessModel;
                    }
                }
            }
            catch (Exception ex)
            {
                errstr = errMsg;
                InfoLog.write("获取教学进度出错:" + ex.Message + "\r\n" + ex.StackTrace + "\r\nurl=" + model.Url + " WebMsg=" + WebMsg, true);
            }
            return teachProcess;
        }

        /// <summary>
        /// Lists the chapters under parent id as SECTION nodes, keeping each chapter's own
        /// Structure_List of sections. Has_children is stored as text.
        /// </summary>
        public List<DsTreeNodeBK> GetStructuresSection(Scheme scheme, string id = null)
        {
            List<DsTreeNodeBK> lstLoadTreeModel = new List<DsTreeNodeBK>();
            try
            {
                //循环加载Section
                SectionListModel localSectionList = TreeMsgBK(scheme.SchemeId, id) as SectionListModel;
                // A response with the list present but Success false yields an empty list, while a
                // missing response or list yields null.
                if (localSectionList != null && localSectionList.SectionList != null)
                {
                    if (localSectionList.Success)
                    {
                        //序列化DSCourseStructureModel类型列表
                        DsTreeNodeBK tempTreeModel;
                        foreach (DSSection tempSection in localSectionList.SectionList)
                        {
                            if (tempSection != null)
                            {
                                tempTreeModel = new DsTreeNodeBK();
                                tempTreeModel.Structure_id = tempSection.StructureId;
                                tempTreeModel.Structure_name = tempSection.StructureName;
                                tempTreeModel.Parent_id = tempSection.ParentId;
                                tempTreeModel.Has_children = tempSection.HasChildren.ToString();
                                tempTreeModel.Level = tempSection.Level;
                                tempTreeModel.Node_type = "SECTION";
                                tempTreeModel.Structure_List = tempSection.StructureList;
                                lstLoadTreeModel.Add(tempTreeModel);
                            }
                        }
                    }
                    return lstLoadTreeModel;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("获取方案异步" + err.Message + "\r\n" + err.StackTrace, true);
            }
            return null;
        }
        /// <summary>
        /// Wraps each node in a collapsed TreeModel with one "DR" placeholder child and appends it
        /// to the caller's treeList. The list is then bound to the tree on the UI thread. The
        /// synchronous Invoke means the binding is in place before the caller reads treeList. The
        /// method returns false in every case.
        /// </summary>
        private bool InitTreeView(DSTreeViewUserControl tv, List<DsTreeNodeBK> nodes, ref IList<TreeModel> treeList, bool update = true)
        {
            bool bret = false;
            if (nodes == null || tv == null || nodes.Count == 0)
            {
                return bret;
            }
            foreach (DsTreeNodeBK node in nodes)
            {
                // IsChecked is not set, so volumes start unchecked. Only chapters and sections
                // become save targets through CheckBox_Checked.
                var s = new TreeModel
                {
                    IsVisible = Visibility.Collapsed,
                    Name = node.Structure_name,
                    IsExpanded = false,
                    TagObject = node
                };
                TreeModel view = new TreeModel();
                view.Name = "DR";
                s.Children.Add(view);
                treeList.Add(s);
            }
            //加载树节点
            var treeModels = treeList;
            tv.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
                tv.ItemsSourceData = treeModels;
            }));
            return bret;
        }
        /// <summary>
        /// Forwards the tree's expanded event to DSTreeViewItemExpanded, which loads the sections.
        /// </summary>
        void Dstvusercontrl_ExpandedEvent(object sender, RoutedEventArgs e)
        {
            DSTreeViewItemExpanded(sender, e);
        }

        /// <summary>
        /// 树节点展开前事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DSTreeViewItemExpanded(object sender, RoutedEventArgs e)
        {
            // Fires for each expanded TreeViewItem. Only Level "2" nodes with a Structure_id under
            // a chosen scheme load their chapters, which happens on a worker thread; the loading
            // panel is hidden as soon as that thread starts.
            var tv = (TreeView)sender;
            var item = e.OriginalSource as TreeViewItem;
            TreeModel ctv = (TreeModel)item.DataContext;
            try
            {
                DsTreeNodeBK dtn = ctv.TagObject;
                List<TreeModel> s_views1 = new List<TreeModel>();
                if (this._currentScheme != null && dtn != null
                    && !String.IsNullOrEmpty(dtn.Structure_id))
                {
                    // Nodes at other levels, including chapters with their section children
                    // already built, fetch nothing when expanded.
                    if (dtn.Level.Equals("2"))
                    {
                        Thread m_worker = new Thread(new System.Threading.ThreadStart(delegate
                        {
                            try
                            {
                                // Returns null on failure. The foreach below then throws into the
                                // catch, which logs the scheme and structure id.
                                List<DsTreeNodeBK> node = this.GetStructuresSection(this._currentScheme, dtn.Structure_id);
                                if (this.CurrentJsUploadModel == null)//从备课工具打开；
                                {
                                    if (this.lstTeachProcess != null)
                                    {
                                        // Each chapter becomes a TreeModel holding its sections
                                        // from Structure_List as children in the same order. The
                                        // matching code below relies on that order when it indexes
                                        // Children by position.
                                        ctv.Children.Clear();
                                        foreach (var _node in node)
                                        {
                                            TreeModel view = new TreeModel();
                                            view.Name = _node.Structure_name;
                                            view.IsChecked = false;
                                            view.TagObject = _node;
                                            //加载树章节下节
                                            DsTreeNodeBK tobj = null;
                                            foreach (var struct_k in _node.Structure_List)
                                            {
                                                tobj = new DsTreeNodeBK();
                                                tobj.Structure_id = struct_k.StructureId;
                                                tobj.Structure_name = struct_k.StructureName;
                                                tobj.Parent_id = struct_k.ParentId;
                                                tobj.Has_children = struct_k.HasChildren.ToString();
                                                tobj.Level = struct_k.Level;
                                                tobj.Node_type = "SECTION";

                                                TreeModel view1 = new TreeModel();
                                                view1.Name = tobj.Structure_name;
                                                view1.IsChecked = false;
                                                view1.TagObject = tobj;
                                                view.Children.Add(view1);
                                                view1.Parent = view;
                                            }

                                            ctv.Children.Add(view);
                                            s_views1.Add(view);
                                        }
                                        // Invoke waits for the binding, so item.Items already
                                        // holds the new chapters when the worker thread walks them
                                        // below.
                                        item.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                                        {
                                            //根据章节信息显示树节点
                                            item.ItemsSource = s_views1;
                                        }));

                                        if (this.lstTeachProcess != null)
                                        {
                                            int inum = 0;
                                            // Checks the chapter whose id equals the
                                            // teaching-progress structure id. Failing that, it
                                            // checks the section at the same index in the
                                            // chapter's Structure_List, opens its chapter and
                                            // makes that node _lstcb. The search stops at the
                                            // first hit.
                                            foreach (TreeModel view in item.Items)
                                            {
                                                DsTreeNodeBK dtn_1 = view.TagObject as DsTreeNodeBK;
                                                inum++;
                                                if (dtn_1 != null)
                                                {
                                                    if (dtn_1.Structure_id.Equals(this.lstTeachProcess.Structure_id))
                                                    {
                                                        view.IsChecked = true;
                                                        view.IsExpanded = true;
                                                        this._lstcb = view;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        int iview = 0;
                                                        bool bret = false;
                                                        foreach (Structure struct_k in dtn_1.Structure_List)
                                                        {
                                                            if (struct_k.StructureId.Equals(this.lstTeachProcess.Structure_id))
                                                            {
                                                                // iview counts positions in Structure_List, which
                                                                // match positions in Children because both were
                                                                // built in the same loop.
                                                                TreeModel view1 = view.Children[iview];
                                                                view1.IsChecked = true;
                                                                view.IsExpanded = true;
                                                                this._lstcb = view1;
                                                                this.dstvusercontrl.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                                                                {
                                                                    this.dstvusercontrl.UpdateLayout();
                                                                }));
                                                                bret = true;
                                                                break;
                                                            }
                                                            iview++;
                                                        }
                                                        if (bret)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    else//没有教学进程；章节展开时加载第一个；但是选中的默认还是第一章；
                                    {
                                        // Without teaching progress the chapters are built in the
                                        // same way, and the first chapter is checked as the
                                        // default target.
                                        ctv.Children.Clear();
                                        foreach (var _node in node)
                                        {
                                            TreeModel view = new TreeModel();
                                            view.Name = _node.Structure_name;
                                            view.IsChecked = false;
                                            view.TagObject = _node;
                                            //加载树章节下节
                                            DsTreeNodeBK tobj = null;
                                            foreach (var struct_k in _node.Structure_List)
                                            {
                                                tobj = new DsTreeNodeBK();
                                                tobj.Structure_id = struct_k.StructureId;
                                                tobj.Structure_name = struct_k.StructureName;
                                                tobj.Parent_id = struct_k.ParentId;
                                                tobj.Has_children = struct_k.HasChildren.ToString();
                                                tobj.Level = struct_k.Level;
                                                tobj.Node_type = "SECTION";

                                                TreeModel view1 = new TreeModel();
                                                view1.Name = tobj.Structure_name;
                                                view1.IsChecked = false;
                                                view1.TagObject = tobj;
                                                view.Children.Add(view1);
                                                view1.Parent = view;
                                            }

                                            ctv.Children.Add(view);
                                            s_views1.Add(view);
                                        }
                                        item.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                                        {
                                            item.ItemsSource = s_views1;
                                        }));

                                        if (this.lstTeachProcess == null)//没有教学进程，默认加载第一个节
                                        {
                                            int inum = 0;
                                            foreach (TreeModel view in item.Items)
                                            {
                                                // An existing target is kept. The first chapter
                                                // becomes _lstcb only when nothing was chosen yet,
                                                // for example on the first volume expanded.
                                                if (this._lstcb != null)
                                                {
                                                    break;
                                                }
                                                DsTreeNodeBK dtn_1 = view.TagObject as DsTreeNodeBK;
                                                inum++;
                                                if (dtn_1 != null)
                                                {
                                                    if (inum == 1)
                                                    {
                                                        view.IsChecked = true;
                                                        view.IsExpanded = true;
                                                        this._lstcb = view;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else //打开学科大纲；//需要加载当前学科选中的树节点；
                                {
                                    // Edit flow: the chapters are built in the same way, and then
                                    // the node matching the edited resource's Structureid is
                                    // checked, as a chapter or as one of its sections.
                                    ctv.Children.Clear();
                                    foreach (var _node in node)
                                    {
                                        TreeModel view = new TreeModel();
                                        view.Name = _node.Structure_name;
                                        view.IsChecked = false;
                                        view.TagObject = _node;
                                        //加载树章节下节
                                        DsTreeNodeBK tobj = null;
                                        foreach (var struct_k in _node.Structure_List)
                                        {
                                            tobj = new DsTreeNodeBK();
                                            tobj.Structure_id = struct_k.StructureId;
                                            tobj.Structure_name = struct_k.StructureName;
                                            tobj.Parent_id = struct_k.ParentId;
                                            tobj.Has_children = struct_k.HasChildren.ToString();
                                            tobj.Level = struct_k.Level;
                                            tobj.Node_type = "SECTION";

                                            TreeModel view1 = new TreeModel();
                                            view1.Name = tobj.Structure_name;
                                            view1.IsChecked = false;
                                            view1.TagObject = tobj;
                                            view.Children.Add(view1);
                                            view1.Parent = view;
                                        }

                                        ctv.Children.Add(view);
                                        s_views1.Add(view);
                                    }
                                    item.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                                    {
                                        item.ItemsSource = s_views1;
                                    }));


                                    int inum = 0;
                                    foreach (TreeModel view in item.Items)
                                    {
                                        DsTreeNodeBK dtn_1 = view.TagObject as DsTreeNodeBK;
                                        inum++;
                                        if (dtn_1 != null)
                                        {
                                            // If Structureid matches no chapter or section in this
                                            // volume, no node is checked and _lstcb keeps its
                                            // previous value.
                                            if (dtn_1.Structure_id.Equals(this.CurrentJsUploadModel.Structureid))
                                            {
                                                view.IsChecked = true;
                                                view.IsExpanded = true;
                                                this._lstcb = view;
                                                break;
                                            }
                                            else
                                            {
                                                int iview = 0;
                                                bool bret = false;
                                                foreach (Structure struct_k in dtn_1.Structure_List)
                                                {
                                                    if (struct_k.StructureId.Equals(this.CurrentJsUploadModel.Structureid))
                                                    {
                                                        TreeModel view1 = view.Children[iview];
                                                        view1.IsChecked = true;
                                                        view.IsExpanded = true;
                                                        this._lstcb = view1;
                                                        this.dstvusercontrl.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                                                        {
                                                            this.dstvusercontrl.UpdateLayout();
                                                        }));
                                                        bret = true;
                                                        break;
                                                    }
                                                    iview++;
                                                }
                                                if (bret)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Runs after any of the three flows so the newly bound children
                                // and check marks are laid out.
                                item.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                                {
                                    item.UpdateLayout();
                                }));
                            }
                            catch (Exception)
                            {
                                InfoLog.write("DSTreeViewItemExpanded出错: _currentScheme=" + this._currentScheme + "\r\nstructId=" + dtn.Structure_id, true);
                            }

                        }));
                        m_worker.Start();
                    }
                    // Hidden as soon as the worker thread is started, not when the chapters have
                    // finished loading.
                    sp_load.Visibility = Visibility.Hidden;
                }
                else
                {
                    InfoLog.write("DSTreeViewItemExpanded请求结构为空.\r\nCurrentScheme=" + this._currentScheme + "\r\nstructId=" + dtn.Structure_id, true);
                    sp_load.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                sp_load.Visibility = Visibility.Hidden;
                InfoLog.write("DSTreeViewItemExpanded出错: " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Any click in the tree puts the check mark back on the current target node, so the
        /// visible selection follows _lstcb.
        /// </summary>
        private void Dstvusercontrl_ClickEvent(object sender, RoutedEventArgs e)
        {
            if (this._lstcb != null)
            {
                this._lstcb.IsChecked = true;
                this.UpdateLayout();
            }
        }
        #endregion //获取目录

        #region 勾选事件
        /// <summary>
        /// Data of the node checked last. CheckBox_Checked writes it, and ChangeProgressBar
        /// overwrites it from _lstcb before reading it.
        /// </summary>
        DsTreeNodeBK m_dtn = null;
        /// <summary>
        /// Single-selection handler for the tree checkboxes. It records the checked node as _lstcb
        /// and its volume, and unchecks the previous node. In edit mode it sets bCheck to say
        /// whether the target still equals the edited resource's scheme, volume and chapter.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender must be a CheckBox whose DataContext is a TreeModel. Any other sender
                // throws and is logged.
                TreeModel item = ((CheckBox)sender).DataContext as TreeModel;
                m_dtn = item.TagObject as DsTreeNodeBK;
                // A node without TagObject belongs to the subject level. The click is logged and
                // ignored, so _lstcb and the volume id are left unchanged.
                if (item.TagObject == null)
                {
                    InfoLog.write("发生错误：请不要往学科节点下保存文件！", true);
                    return;
                }
                // A chapter has no Parent, so its own Parent_id is the volume. A section's Parent
                // is its chapter, whose Parent_id is the volume.
                if (item.Parent == null)
                {
                    _cur_select_volume_id = this.m_dtn.Parent_id;
                }
                else
                {
                    _cur_select_volume_id = item.Parent.TagObject.Parent_id;
                }
                // Unchecks the old node only when a different node was checked. Re-checking the
                // same node keeps it checked.
                if (_lstcb == null)
                {
                    _lstcb = item;
                }
                else
                {
                    if (_lstcb != item)
                    {
                        _lstcb.IsChecked = false;
                    }
                    else
                    {
                        _lstcb.IsChecked = true;
                    }
                    _lstcb = item;
                }

                // Compared in order: scheme name in the combo, volume id, then chapter id. Only a
                // full match with an Edit model keeps bCheck false and locks the name box to the
                // original name. Any mismatch sets bCheck so the upload creates a new resource.
                if (CurrentJsUploadModel != null)//判断是否是从备课工具打开包梦工具，如果是的话处理一些编辑操作；
                {
                    // A different scheme also clears the name box, while a different volume or
                    // chapter leaves the typed name in place.
                    if (dsComboBox1.SelectedItem.ToString().Equals(CurrentJsUploadModel.SchemeName))
                    {
                        if ((_cur_select_volume_id).Equals(CurrentJsUploadModel.VolumeID))
                        {
                            //如果选择的是编辑；那选择章节的时候；如果当前章节是编辑的那个；课件名字不能修改；如果不是那就不影响；
                            if (m_dtn.Structure_id.Equals(CurrentJsUploadModel.Structureid))
                            {
                                // A full match in a mode other than Edit leaves bCheck and the
                                // name box as they were.
                                if (CurrentJsUploadModel.Open_or_creat == PPTOpenOREdit.Edit)
                                {
                                    bCheck = false;
                                    this.tb1.IsEnabled = false;
                                    this.tb1.Text = CurrentJsUploadModel.Resourcename;
                                }
                            }
                            else
                            {
                                // Same volume, other chapter: treated as a new resource and the
                                // name becomes editable.
                                bCheck = true;
                                tb1.IsEnabled = true;
                            }
                        }
                        else
                        {
                            bCheck = true;
                            tb1.IsEnabled = true;
                        }
                    }
                    else
                    {
                        // Other scheme: treated as a new resource, and the edited resource's name
                        // is removed from the box.
                        bCheck = true;
                        tb1.IsEnabled = true;
                        tb1.Text = "";
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("上传框CheckBox_Checked异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion //勾选事件


        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

    }
}
