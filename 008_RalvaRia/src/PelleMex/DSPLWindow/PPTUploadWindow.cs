/*
 * Uploads the presentation open in the main window's current PPT tab to the server, filed under a
 * scheme, a volume and a lesson node that the user picks in a tree. When the window loads, a
 * worker thread fetches the teaching progress and the scheme list and fills the combo box.
 * Choosing a scheme builds the volume roots, and expanding a volume fetches its sections and their
 * child structures. Checking a node stores it in _lstcb and records the volume id. The confirm
 * button saves a copy of the presentation to a new temp folder. A worker thread then resolves the
 * term, package and resource type over HTTP and sends the file through DSFileUp, updating controls
 * through the Dispatcher and sharing fields such as _currentScheme, _lstcb and bCheck with the UI
 * thread.
 */
using RalvaRia.PelleMex.DSPLUserControl;
using RalvaRia.PelleMex.DSPLUserControl.Model;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.Enumeration;
using RalvaRia.UpLoadAndDownLoad;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using VelvaRix.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// PPTUploadWindow.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class PPTUploadWindow : Window, IDisposable
    {

        /// <summary>
        /// Filled by GetCurrentTerm with the string under the "data" key of the /cfg/date reply. It
        /// starts empty and keeps its last value between uploads made from the same window.
        /// </summary>
        private string strIssue;
        /// <summary>
        /// Set by GetResTypeID to the Id of the first resource type whose Name contains the fixed
        /// fragment it searches for. It is left unchanged when no type matches.
        /// </summary>
        private string strResTypeID;
        /// <summary>
        /// Overwritten by GetResTypeID with whatever GetPackageID returned, so after a failed
        /// lookup it holds an empty string.
        /// </summary>
        private string strPackageID;

        public HttpUploadFile httpUploadClient = new HttpUploadFile();
        bool bFinsh = false;

        public delegate void DNotifyUploadSuc();

        public event DNotifyUploadSuc NotifyUploadSucEvent;

        /// <summary>
        /// Server base read only by Upload_Request2. It may be given with or without the protocol
        /// prefix, because Upload_Request2 prepends SystemConfigInfo.s_prococol when the value does
        /// not already start with it.
        /// </summary>
        private string basicServer;
        private PelleMexWindow ownerWindow;

        public string BasicServer
        {
            get
            {
                return this.basicServer;
            }
            set
            {
                this.basicServer = value;
            }
        }

        public PelleMexWindow OwnerWindow
        {
            get
            {
                return this.ownerWindow;
            }
            // Internal setter: only code in the same assembly can attach the owning main window,
            // while any caller can read it.
            internal set
            {
                this.ownerWindow = value;
            }
        }

        /// <summary>
        /// The fields are initialised before InitializeComponent so they already exist when XAML
        /// events fire. _currentSubject must exist because InitializeData assigns its properties
        /// without creating it. _lastCheckNode must exist because the tree code sets
        /// _lastCheckNode.IsChecked before it first replaces the node.
        /// </summary>
        public PPTUploadWindow()
        {
            this.strIssue = "";
            this.strResTypeID = "";
            this.strPackageID = "";

            this._currentSubject = new Subject();
            this._lastCheckNode = new TreeModel();
            this.dsTreeNode = new List<DsTreeNodeBK>();
            InitializeComponent();
        }
        #region 【 UI 方法 】


        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            // ExitUpload is called before Close, so the upload module is told to stop while the
            // window still exists. CancelButtonClick repeats the same pair of calls inside a try
            // block.
            DSFileUp.ExitUpload();
            this.Close();
        }

        /// <summary>
        /// Validates the selection and the name box, then saves a copy of the presentation into a
        /// per-upload temp folder. It then starts StartUp on a new thread, passing the saved path,
        /// the folder's GUID and an extension. The confirm button is disabled before the thread
        /// starts, so it cannot be clicked again while this upload is in flight. The failure paths
        /// re-enable it.
        /// </summary>
        private void SureButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // _lstcb is assigned only by tree selection, either by CheckBox_Checked or by the
                // automatic selection in DSTreeViewItemExpanded. Null therefore means the user has
                // not chosen any node yet.
                if (this._lstcb == null)
                {
                    StaticFunctionHelper.MyMessageBox("请选择一个节点进行上传！", this);
                    return;
                }

                // A chosen item without a node object is only logged, and no message box is shown
                // to the user.
                if (this._lstcb.TagObject == null)
                {
                    InfoLog.write("选择目录结构上传资源,当前未选中任何节点！", true);
                    return;
                }
                else
                {
                    DsTreeNodeBK node = this._lstcb.TagObject;
                }
                string err_msg = string.Empty;
                StringBuilder xmlstrMessage = new StringBuilder();

                // Strips one trailing ".ppt" or ".pptx", ignoring case. Example: "Unit 3.PPTX"
                // fails the ".ppt" test, passes the ".pptx" test, and becomes "Unit 3". The name
                // "a.ppt.pptx" loses only the last suffix and becomes "a.ppt".
                string ppt_rename = this.tb1.Text.Trim();
                if (ppt_rename.EndsWith(".ppt", StringComparison.CurrentCultureIgnoreCase))
                {
                    ppt_rename = ppt_rename.Substring(0, ppt_rename.ToLower().LastIndexOf(".ppt"));
                }
                if (ppt_rename.EndsWith(".pptx", StringComparison.CurrentCultureIgnoreCase))
                {
                    ppt_rename = ppt_rename.Substring(0, ppt_rename.ToLower().LastIndexOf(".pptx"));
                }
                // The two checks cannot both fire, because an empty name cannot exceed 50
                // characters, so at most one message is set. Example: a 51-character name left
                // after stripping the suffix is rejected with the length message.
                if (string.IsNullOrEmpty(ppt_rename))
                {
                    err_msg = string.Format("文件名不能为空！");
                }
                if (ppt_rename.Length > 50)
                {
                    err_msg = string.Format("文件名超过{0}个字符，请用户重新编辑资源名称！", 50);
                }

                if (!string.IsNullOrEmpty(err_msg))
                {
                    StaticFunctionHelper.MyMessageBox(err_msg, this);
                    return;
                }
                                
                // Disabled before any file or network work starts. Every failure path later in
                // this method, in StartUp and in DoUpload sets IsEnabled back to true.
                this.sure_btn.IsEnabled = false;

                // Progress is shown on a 0 to 100 scale. Upload_Request2 also computes whole
                // percentages against a maximum of 100.
                this.progressBarUpload.Maximum = 100f;


                // The as-cast yields null when the active tab is not a PPTUserControl. The Pres
                // access below then throws into the outer catch, which re-enables the button.
                PPTUserControl pptC = PelleMexWindow.tab.cur_control as PPTUserControl;
                string ppt_name = pptC.Pres.Name;
                // Picks two suffixes from the presentation's name. fixName is appended to the
                // saved file name only when the name has no PowerPoint extension. fix_ext is the
                // extension passed on to the upload. Example: "Lesson.pptx" gives fixName "" and
                // fix_ext ".ppt". "Lesson.ppt" gives "" and ".pptx". "Lesson" gives ".pptx" and
                // ".ppt".
                string fixName = ".pptx";
                string fix_ext = ".ppt";
                if (ppt_name.ToLower().EndsWith(".ppt"))
                {
                    fixName = "";
                    fix_ext = ".pptx";
                }
                else if (ppt_name.ToLower().EndsWith(".pptx"))
                {
                    fixName = "";
                    fix_ext = ".ppt";
                }
                else
                {
                    fixName = ".pptx";
                }
                // Each upload gets a new folder under %TEMP%, named by an upper-case GUID. The
                // same GUID string is passed to StartUp as the upload file id, so the local folder
                // name and the remote key built in DoUpload share one value.
                string tempvalue = System.Environment.GetEnvironmentVariable("TEMP");
                string directoryId = Guid.NewGuid().ToString().ToUpper();
                string path = tempvalue + @"\" + directoryId;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string local_file_path = "";

                // Example: a presentation named "Lesson" is saved as %TEMP%\<GUID>\Lesson.pptx. A
                // presentation named "Lesson.ppt" keeps its own name and becomes
                // %TEMP%\<GUID>\Lesson.ppt.
                local_file_path = path + @"\" + ppt_name + fixName;
                try
                {
                    // A presentation with no file on disk is saved straight to the temp path.
                    // After that, the open presentation stays tied to the temp copy. A save
                    // failure here is only logged, and the thread is still started with the temp
                    // path.
                    if (!File.Exists(pptC.Pres.FullName))
                    {
                        try
                        {
                            pptC.Pres.SaveAs(local_file_path, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("【PelleMex_Resource_UploadWindow.xaml.cs】 line:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
                        }
                    }
                    else
                    {
                        // The first SaveAs writes the temp copy. The second SaveAs writes the
                        // presentation to its original path again, because PowerPoint's SaveAs
                        // ties the open presentation to the file it last wrote. Without the second
                        // call, later edits would go to the temp copy.
                        string backupName = pptC.Pres.FullName;
                        pptC.Pres.SaveAs(local_file_path, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                        pptC.Pres.SaveAs(backupName, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("【PelleMex_Resource_UploadWindow.xaml.cs】 line:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
                }

                // StartUp unpacks the array by position: index 0 is the file path, 1 is the folder
                // GUID, and 2 is the extension. The order here must match.
                object[] args = new object[] { local_file_path, directoryId, fix_ext };
                Thread t = new Thread(new ParameterizedThreadStart(this.StartUp));
                t.Start(args);
            }
            catch (Exception ex)
            {
                this.sure_btn.IsEnabled = true;
                InfoLog.write("Sureupload_Button_Click() is exception!error:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Runs on the worker thread started by SureButtonClick. When server metadata is needed, it
        /// resolves the term and the resource type first, and then calls DoUpload. Every change to
        /// progressBarUpload or sure_btn is posted through Dispatcher.BeginInvoke, because these
        /// WPF controls belong to the UI thread.
        /// </summary>
        public void StartUp(object obj)
        {
            try
            {
                object[] args = obj as object[];
                string temp_file_path = "";
                string local_upload_fileid = "";
                string str_extention = "";
                string strResponse = "";
                // With fewer than three arguments, the three strings stay empty and DoUpload is
                // called with an empty path.
                if (args.Length != 0 && args.Length >= 3)
                {
                    temp_file_path = args[0].ToString();
                    local_upload_fileid = args[1].ToString();
                    str_extention = args[2].ToString();
                }
                string err_msg = string.Empty;
                // Metadata is resolved for a new presentation (no upload model) or when
                // CheckBox_Checked set bCheck because the user moved away from the stored scheme,
                // volume or node. Re-uploading to the same node skips both requests.
                if (this.pptUserControl.CurrentJsUploadModel == null || bCheck)
                {
                    // GetCurrentTerm fills strIssue. On -1 the user sees the message, the bar
                    // returns to zero, the button is re-enabled, and no upload is attempted.
                    if (this.GetCurrentTerm() == -1)
                    {
                        err_msg = "没有获取到课整体教学方案！";
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            StaticFunctionHelper.MyMessageBox(err_msg, this);
                            this.progressBarUpload.Value = 0;
                            this.sure_btn.IsEnabled = true;
                        }));
                        return;
                    }
                    else
                    {
                        // GetResTypeID also resolves, or creates, the package first. strResponse
                        // receives the error text that is shown in the message box.
                        if (GetResTypeID(ref strResponse) == -1)
                        {
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                StaticFunctionHelper.MyMessageBox(strResponse, this);
                                this.progressBarUpload.Value = 0;
                                this.sure_btn.IsEnabled = true;
                            }));
                            return;
                        }
                    }
                }

                // On failure, DoUpload has already shown its own message when DSFileUp returned
                // error text, so this block only logs and resets the bar and the button.
                bool _succ = DoUpload(temp_file_path, local_upload_fileid, str_extention, ref err_msg);
                if (!_succ)
                {
                    InfoLog.write("DoUpload error! errMsg:" + err_msg, true);
                    err_msg = "源依数据上传失败！请修改后再次进行上传。";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        this.progressBarUpload.Value = 0;
                        this.sure_btn.IsEnabled = true;
                    }));
                }

            }
            catch (Exception ex)
            {
                // Any exception in the sequence resets the UI the same way as the explicit
                // failures, and is logged with its stack trace.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    this.progressBarUpload.Value = 0;
                    this.sure_btn.IsEnabled = true;
                }));
                InfoLog.write("StartUp() is Exception! Error:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Returns 0 after storing the non-empty "data" string of the /cfg/date reply in strIssue,
        /// and -1 otherwise.
        /// </summary>
        private int GetCurrentTerm()
        {
            int state = -1;
            string dataContent = string.Empty;
            string dataResult = string.Empty;
            string tempstr1 = string.Empty;
            #region 【 获取学年学期信息接口 】
            string u = SystemConfigInfo.s_server + "/cfg/date";
            try
            {
                #region 【 HTTP GET 请求 】

                dataContent = Interface.ServerInterfaceHelper.HttpWebRequestAPI(
                    new ServerInterface.HttpParamsModel()
                    {
                        Method = "GET",
                        Url = u
                    });
                #endregion

                #region 【 Parse JSON String 】
                // A reply that is not a JSON object, or one without a "data" key, throws here and
                // lands in the catch, which gives -1 like an empty value does.
                string strData = ((JObject)JsonConvert.DeserializeObject(dataContent))["data"].ToString();
                if (!string.IsNullOrEmpty(strData))
                {
                    strIssue = strData;
                    state = 0;
                }
                else
                {
                    InfoLog.write("【 HTTP GET 请求 】【GetCurrentTerm()】 failed! URL:" + u + "结果:" + dataContent, true);
                    state = -1;
                }
                #endregion
            }
            catch (Exception ex)
            {
                InfoLog.write("【 GetCurrentTerm()】  is exception!message:" + ex.Message + "url:" + u + "\r\n\t" + ex.StackTrace, true);
                state = -1;
            }
            #endregion
            return state;
        }

        /// <summary>
        /// Returns 0 once both strPackageID and strResTypeID are known, and -1 otherwise, with err
        /// describing the step that failed. The package lookup must succeed first, because its id
        /// is part of the resource type URL.
        /// </summary>
        private int GetResTypeID(ref string err)
        {
            int state = -1;
            string dataContent = string.Empty;
            string dataResult = string.Empty;
            string tempstr1 = string.Empty;
            object obj = null;

            // Stored before the empty check, so a failed lookup also clears any package id left
            // from an earlier upload.
            string packageID = GetPackageID(ref err);
            this.strPackageID = packageID;

            if (string.IsNullOrEmpty(packageID))
            {
                state = -1;
                return state;
            }

            SaveResType ret = null;

            #region 【 获取资源类型 】
            // The URL carries the package id and an r query value from
            // StaticFunctionHelper.CreateRandomNum.
            string u = SystemConfigInfo.s_server + string.Format("/preparation/package/{0}/slide_lesson_plan/ceiling/init?r={1}",
                               packageID, StaticFunctionHelper.CreateRandomNum());
            try
            {
                #region 【 HTTP GET 请求 】

                dataContent = Interface.ServerInterfaceHelper.HttpWebRequestAPI(
                    new ServerInterface.HttpParamsModel()
                    {
                        Method = "GET",
                        Url = u,
                    });
                #endregion

                // The reply is read into obj here; the check below depends on it.
                WindowsFormsUpload.Utils.SerializeUtils.Serialize(dataContent, typeof(SaveResType), ref obj, ref err);
                #region 【 Parse JSON String 】
                // SerializeUtils.Serialize leaves obj null when the reply cannot be turned into
                // SaveResType, which takes the else branch below.
                if (obj != null)
                {
                    ret = obj as SaveResType;

                    // A reply with Success false or an empty LResType1 fails with err set. A
                    // non-empty list with no matching name also leaves state at -1.
                    if (ret.Success && ret.LResType1.Count > 0)
                    {
                        foreach (ResType type in ret.LResType1)
                        {
                            // The scan stops at the first type whose Name contains the fragment,
                            // so among duplicate matches the earliest one in the reply wins.
                            if (type.Name.Contains("课件资源包"))
                            {
                                strResTypeID = type.Id;
                                state = 0;
                                break;
                            }
                        }
                    }
                    else
                    {
                        err = "GetResourceType() failed！";
                        InfoLog.write("【 HTTP GET 请求 】【GetResTypeID()】 failed! URL:" + u, true);
                        state = -1;
                    }
                }
                else
                {
                    err = "GetResourceType() failed！";
                    InfoLog.write("【 HTTP GET 请求 】【GetResTypeID()】 failed! URL:" + u + "结果:" + dataContent, true);
                    state = -1;
                }
                #endregion
            }
            catch (Exception ex)
            {
                err = "GetResourceType() failed！";
                InfoLog.write("【 GetResTypeID()】  is exception!message:" + ex.Message + "url:" + u + "\r\n\t" + ex.StackTrace, true);
                state = -1;
            }
            #endregion
            return state;
        }
        /// <summary>
        /// Looks up the package for the chosen node. It returns the first package_id in the reply's
        /// data array, or the id created by SaveCurrse_Package when the array is empty, or an empty
        /// string with err set on any failure.
        /// </summary>
        private string GetPackageID(ref string err)
        {
            string package_id = "";
            string dataContent = string.Empty;
            string dataResult = string.Empty;
            string tempstr1 = string.Empty;
            string u = "";

            try
            {
                // The stage id comes from the teaching progress when it has one, and otherwise
                // from the signed-in user's default stage.
                string _stage_id = (this.lstSchemeProcess == null || string.IsNullOrEmpty(this.lstSchemeProcess.Stage_id)) ? UserInfo.s_stage_id : this.lstSchemeProcess.Stage_id;
                // Relies on _lstcb being set. SureButtonClick checks this before the worker thread
                // runs.
                DsTreeNodeBK node = this._lstcb.TagObject;

                u = SystemConfigInfo.s_server +
                    string.Format("/preparation/structure/package?teacher_id={0}&scheme_id={1}&stage_id={2}&structure_id={3}&volume_id={4}",
                    UserInfo.s_person_id,
                    this._currentScheme.SchemeId, _stage_id,
                    node.Structure_id, this._cur_select_volume_id);

                dataContent = Interface.ServerInterfaceHelper.HttpWebRequestAPI(
                    new ServerInterface.HttpParamsModel()
                    {
                        Method = "GET",
                        Url = u,
                    });

                JObject jobjReturn = (JObject)JsonConvert.DeserializeObject(dataContent);
                if (jobjReturn != null)
                {
                    // The success value is compared as text containing "true", so both a JSON
                    // boolean true and the string "true" are accepted.
                    if (((JValue)jobjReturn["success"]).ToString().ToLower().Contains("true"))
                    {
                        JArray jarrReturn = jobjReturn["data"] as JArray;
                        // An empty data array means no package exists yet for this teacher,
                        // scheme, stage, structure and volume, so one is created and its id is
                        // returned directly.
                        if (jarrReturn.Count == 0)
                        {
                            return SaveCurrse_Package(ref err);
                        }
                        // Only the first element is used when the server returns several packages.
                        package_id = ((JObject)(jarrReturn.First.ToObject<JObject>()))["package_id"].ToString();
                        return package_id;
                    }
                    else
                    {
                        InfoLog.write("【 HTTP GET 请求 】【GetPackageID()】 failed! URL:" + u, true);
                        err = "GetPackageID() failed！";
                        package_id = "";
                    }
                }
                else
                {
                    InfoLog.write("【 HTTP GET 请求 】【GetPackageID()】 failed! URL:" + u + "结果:" + dataContent, true);
                    err = "GetPackageID() failed！";
                    package_id = "";
                }
            }
            catch (Exception ex)
            {
                err = "GetPackageID() failed！";
                InfoLog.write("【 GetPackageID()】  is exception!message:" + ex.Message + "url:" + u + "\r\n\t" + ex.StackTrace + "\r\n\t" + dataContent, true);
                package_id = "";
            }

            return package_id;
        }
        /// <summary>
        /// Creates a package for the chosen node by POSTing a form, and returns the package_id from
        /// the reply, or "" with errMsg set when success is false.
        /// </summary>
        private string SaveCurrse_Package(ref string errMsg)
        {
            StringBuilder strProperty = new StringBuilder();
            string packageID = "";
            string dataContent = string.Empty;
            string dataResult = string.Empty;
            string err_msg = "";
            string url = "";
            //******************** 【 Prepare POST Data 】 **********************
            string _stage_id = (this.lstSchemeProcess == null || string.IsNullOrEmpty(this.lstSchemeProcess.Stage_id)) ? UserInfo.s_stage_id : this.lstSchemeProcess.Stage_id;
            // The node, scheme, subject and volume fields read below are the same ones
            // GetPackageID used for its lookup, so the created package matches the lookup that
            // found none.
            DsTreeNodeBK node = this._lstcb.TagObject;

            // 编辑该资源所属课时数据
            strProperty.Append("structure_name=" + node.Structure_name);
            // Fields are joined as name=value pairs separated by "&", the layout the
            // x-www-form-urlencoded content type below declares.
            strProperty.Append("&teacher_id=" + UserInfo.s_person_id);
            strProperty.Append("&identity_id=" + UserInfo.s_identity_id);
            strProperty.Append("&scheme_id=" + this._currentScheme.SchemeId);
            strProperty.Append("&scheme_name=" + this._currentScheme.SchemeName);
            strProperty.Append("&start_term_id=");
            strProperty.Append("&volume_id=" + this._cur_select_volume_id);
            strProperty.Append("&structure_id=" + node.Structure_id);
            strProperty.Append("&structure_name=" + node.Structure_name);
            strProperty.Append("&begin_time=" + UserInfo.s_person_name);
            strProperty.Append("&description=");
            strProperty.Append("&subject_id=" + this._currentSubject.SubjectId);
            strProperty.Append("&stage_id=" + _stage_id);
            string u = SystemConfigInfo.s_server + "/preparation/package";
            // The package is created by a form POST; its reply is checked below.
            dataContent = Interface.ServerInterfaceHelper.HttpWebRequestAPI(new ServerInterface.HttpParamsModel()
            {
                Method = "POST",
                Url = u,
                Content = strProperty.ToString(),
                ContentType = "application/x-www-form-urlencoded"
            });
            if (string.IsNullOrEmpty(dataContent))
            {
                packageID = "";
                errMsg = string.Format("请求失败！未能获取到创建课包资源的返回信息！");
                InfoLog.write("【 HTTP POST BK 请求 】【SaveCurrse_Package()】 failed,result:" + errMsg + " URL:" + u + " POST DATA:" + strProperty + " result:" + dataContent, true);
            }
            // Unlike GetPackageID, the id is read from a top-level package_id key, not from inside
            // a data array. The success key is cast straight to bool.
            JObject j1 = (JObject)JsonConvert.DeserializeObject(dataContent);
            if ((bool)j1["success"])
            {
                packageID = j1["package_id"].ToString();
            }
            else
            {
                packageID = "";
                errMsg = "保存课程课包资源失败！";
                InfoLog.write("【 HTTP POST BK 请求 】【SaveCurrse_Package()】 return:" + errMsg + " URL:" + u + " POST DATA:" + strProperty + " result:" + dataContent, true);
            }

            return packageID;
        }

        /// <summary>
        /// Builds the remote key from the upload id and extension, strips the scheme from the
        /// configured URLs, and hands everything to DSFileUp.StartUp with ChangeProgressBar as the
        /// progress callback. DSFileUp signals failure by returning non-empty text.
        /// </summary>
        private bool DoUpload(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            string res = "";
            try
            {
                string ftpUrl = "";
                // The key is "/" + first two characters of the id + "/" + id + "/" + extension.
                // Example: id "3F2504E0-4F89-11D3-9A0C-0305E82C3301" and extension ".ppt" give
                // "/3F/3F2504E0-4F89-11D3-9A0C-0305E82C3301/.ppt".
                string cloudUrl = "/" + localUploadFileId.Substring(0, 2) + "/" +
                                localUploadFileId + "/" + extention;
                var upgradeDelegate = new VelvaRix.Interfaces.ChangeProgressBar(this.ChangeProgressBar);
                string ossUrl = SystemConfigInfo.s_oss_url;
                if (ossUrl.Contains("://"))
                {
                    ossUrl = ossUrl.Substring(ossUrl.IndexOf("://") + 3);
                }
                string serverUrl = SystemConfigInfo.s_server;
                if (serverUrl.Contains("://"))
                {
                    serverUrl = serverUrl.Substring(serverUrl.IndexOf("://") + 3);
                }
                bFinsh = false;
                // The protocol is passed separately as s_prococol, which is why both URLs above
                // were stripped of their scheme. The session cookie is passed so the module can
                // authenticate.
                res = DSFileUp.StartUp(upgradeDelegate,
                                SystemConfigInfo.s_prococol,
                               ossUrl,
                              serverUrl,
                              ftpUrl, "", SystemConfigInfo.s_bucket_name,
                              SystemConfigInfo.s_accesskey_id, UserInfo.s_cookie_message,
                              tempPath,
                              cloudUrl,
                              SystemConfigInfo.s_isCloud, false, 3);

                // The failure message box is posted to the UI thread together with the bar and
                // button reset, and the error text is logged as well.
                if (!string.IsNullOrEmpty(res))
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        this.progressBarUpload.Value = 0;
                        this.sure_btn.IsEnabled = true;
                        RalvaRia.ObteRix.StaticFunctionHelper.MyMessageBox("课件上传失败！\r\n" + res, this);
                    }));
                    InfoLog.write("Upload file failed!Error:" + res, true);
                }
            }
            catch (Exception ex)
            {
                this.progressBarUpload.Value = 0;
                this.sure_btn.IsEnabled = true;
                InfoLog.write("DoUpload() is exception!Error:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }

            return string.IsNullOrEmpty(res);
        }

        /// <summary>
        /// Progress callback handed to DSFileUp through the ChangeProgressBar delegate. It may run
        /// on any thread, so the value is posted to the dispatcher at Background priority instead
        /// of touching the bar directly.
        /// </summary>
        public void ChangeProgressBar(string total, double value)
        {
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                {
                    try
                    {
                       this.progressBarUpload.Value = value;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("【function】：ChangeProgressBar is exception!exptionstack:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
                    }
                }));
            }
            catch (Exception ex)
            {
                InfoLog.write("【function】：ChangeProgressBar is exception!exptionstack:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
            }
        }

        //文件http上传核心
        public int Upload_Request2(PPTUploadWindow form, string fileNamePath, string address)
        {
            // Uploads a local file as a multipart/form-data POST to the cfg/upload endpoint under
            // BasicServer. The body is the address field, then the file part, then the closing
            // boundary, and progress is reported when form is given. The method returns 0 without
            // sending anything when BasicServer, address or the path is empty, or when the file
            // does not exist.
            if (string.IsNullOrEmpty(this.BasicServer) || string.IsNullOrEmpty(address) || string.IsNullOrEmpty(fileNamePath))
            {
                return 0;
            }
            if (!System.IO.File.Exists(fileNamePath))
            {
                return 0;
            }
            int res = 0;


            InfoLog.write(address + "  | " + fileNamePath + "   | " + fileNamePath.Substring(fileNamePath.LastIndexOf('\\') + 1), true);

            // The boundary is ten dashes followed by the current tick count in hexadecimal, which
            // gives a marker unlikely to appear inside the file bytes.
            string boundary = "----------" + System.DateTime.Now.Ticks.ToString("x");

            string paramData = string.Empty;
            string paraHeader = string.Empty;

            StringBuilder sbParam = new StringBuilder();

            // The closing delimiter is CRLF, "--", the boundary, "--", CRLF. The trailing "--"
            // marks the end of the multipart body, and its byte count is included in the length
            // computed below.
            byte[] boundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            HttpWebRequest httpWebRequest = null;
            FileStream fs = null;
            BinaryReader br = null;
            string fileName = string.Empty;
            try
            {
                fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
                // Takes the text after the last backslash as the file name sent in the part
                // header. Example: "C:\tmp\A1\deck.pptx" yields "deck.pptx".
                fileName = fileNamePath.Substring(fileNamePath.LastIndexOf('\\') + 1);

                //文件上传遵从HTTP协议https://www.ietf.org/rfc/rfc1867.txt
                sbParam.Append("--");
                // First part: a plain form field named address that holds the address argument. It
                // is framed by the "--" boundary line, a Content-Disposition header, a blank line,
                // the value and a CRLF.
                sbParam.Append(boundary);
                sbParam.Append("\r\n");
                sbParam.Append("Content-Disposition: form-data; name=\"");
                sbParam.Append("address\"");
                sbParam.Append("\r\n");
                sbParam.Append("\r\n");
                sbParam.Append(address);
                sbParam.Append("\r\n");

                // Second part header: the field named file with the local file name, declared as
                // application/octet-stream. The blank line that ends it means the raw file bytes
                // can follow immediately.
                sbParam.Append("--");
                sbParam.Append(boundary);
                sbParam.Append("\r\n");
                sbParam.Append("Content-Disposition: form-data; name=\"");
                sbParam.Append("file\"");
                sbParam.Append("; filename=\"");
                sbParam.Append(fileName);
                sbParam.Append("\"");
                sbParam.Append("\r\n");
                sbParam.Append("Content-Type: ");
                sbParam.Append("application/octet-stream");
                sbParam.Append("\r\n");
                sbParam.Append("\r\n");

                paramData = sbParam.ToString();

                // The header text is encoded as UTF-8, so a non-ASCII file name takes more bytes
                // than characters. The byte array's length, not the string's, goes into the
                // content length.
                byte[] postHeaderBytes = System.Text.Encoding.UTF8.GetBytes(paramData);

                // Prefixes s_prococol when BasicServer does not already start with it, then
                // appends the cfg/upload path with an empty osskey query value.
                string strUrl = string.Format("{0}{1}/cfg/upload?osskey={2}", this.BasicServer.StartsWith(SystemConfigInfo.s_prococol) ? this.BasicServer : SystemConfigInfo.s_prococol + this.BasicServer, this.BasicServer.EndsWith("/") ? "" : "/", "");

                // With write buffering off, ContentLength must equal the exact number of bytes
                // written: header bytes, then the whole file, then the closing delimiter. Example:
                // a 1,000,000-byte file with a 210-byte header and a 40-byte trailer gives
                // 1,000,250.
                long length = fs.Length + postHeaderBytes.Length + boundaryBytes.Length;
                #region【拼接URL;发送字符串】
                httpWebRequest = WebRequest.Create(new Uri(strUrl)) as HttpWebRequest;
                #endregion

                if (SystemConfigInfo.s_prococol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // ServicePointManager.ServerCertificateValidationCallback is process-wide, so
                    // after the first HTTPS upload this callback judges certificates for every
                    // later request in the process, not only this one.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                }
                //*** Header
                httpWebRequest.ContentLength = length;
                httpWebRequest.Method = "POST";

                // Buffering is disabled so the file streams to the connection instead of being
                // held in memory first. The 300 × 1000 ms timeout allows five minutes.
                httpWebRequest.AllowWriteStreamBuffering = false;
                httpWebRequest.Timeout = 300 * 1000;
                httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                httpWebRequest.Proxy = null;
                // The session cookie from sign-in is sent as a raw Cookie header.
                httpWebRequest.Headers.Add("Cookie", UserInfo.s_cookie_message);

                //传文件
                byte[] bArr = new Byte[4096];
                // The first 4096-byte chunk is read before the request stream opens. The loops
                // below write a chunk and then read the next one, stopping when Read returns 0.
                int size = br.Read(bArr, 0, 4096);
                long total = 0;

                // The part header must be written before any file bytes so that the body follows
                // the layout counted in ContentLength.
                System.IO.Stream postStream = httpWebRequest.GetRequestStream();
                postStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                InfoLog.write("【POST字符串发送完毕】 size: EncodeBase64(md5):" + "", true);

                // Progress is reported only when a window is passed in. Without one, the else
                // branch just copies the file.
                if (form != null)
                {
                    DateTime dtStart = DateTime.Now;

                    double total_1 = 100;
                    double value_1 = 0;

                    while (size > 0)
                    {
                        postStream.Write(bArr, 0, size);
                        total += size;
                        TimeSpan ts = DateTime.Now - dtStart;
                        // Reports at most once every two seconds, as a whole percentage of bytes
                        // sent. Example: 512,000 of 2,048,000 bytes gives (int)(0.25 × 100) = 25.
                        if (ts.TotalSeconds > 2)
                        {
                            total_1 = 100;
                            value_1 = (int)((double)total / (double)fs.Length * 100);
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                if (this.progressBarUpload.Maximum != total_1)
                                {
                                    this.progressBarUpload.Maximum = total_1;
                                    this.progressBarUpload.Value = 0;
                                }
                                if (this.progressBarUpload.Maximum >= total_1)
                                {
                                    this.progressBarUpload.Value = value_1;
                                }
                                this.progressBarUpload.Value = value_1;
                            }));
                            // The timer restarts only after a report, so the next report comes at
                            // least two seconds after this one.
                            dtStart = DateTime.Now;
                        }
                        size = br.Read(bArr, 0, 4096);
                    }
                    {
                        // After the loop a final report is always posted, so the bar reaches the
                        // true end value even when the last interval was shorter than two seconds.
                        double total_2 = 100;
                        double value_2 = (int)((double)total / (double)fs.Length * 100);
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            if (this.progressBarUpload.Maximum != total_2)
                            {
                                this.progressBarUpload.Maximum = total_2;
                                this.progressBarUpload.Value = 0;
                            }
                            if (this.progressBarUpload.Maximum >= total_2)
                            {
                                this.progressBarUpload.Value = value_2;
                            }
                            this.progressBarUpload.Value = value_2;
                        }));
                    }
                }
                else
                {
                    // Same chunked copy as above, without progress reporting.
                    while (size > 0)
                    {
                        postStream.Write(bArr, 0, size);
                        size = br.Read(bArr, 0, 4096);
                    }
                }
                // The closing delimiter completes the body. Only after this does the written total
                // equal ContentLength, and the request stream can then be closed.
                postStream.Write(boundaryBytes, 0, boundaryBytes.Length);

                //*** 读取socket数据
                postStream.Close();
                // Only the first response line is read, lower-cased, and searched for the markers
                // below.
                System.IO.Stream instream = httpWebRequest.GetResponse().GetResponseStream();
                StreamReader sr = new StreamReader(instream);
                string strRet = sr.ReadLine().ToLower();
                instream.Close();
                sr.Close();

                // The return value is 1 when the line contains "too large". When it contains
                // "overdue" or "false" a restriction is logged and the value is 0, as it is for
                // every other reply.
                if (strRet.IndexOf("too large", StringComparison.Ordinal) != -1)
                {
                    InfoLog.write("上传受限！文件过大.", true);
                    res = 1;
                }
                else if (strRet.IndexOf("overdue", StringComparison.Ordinal) != -1)
                {
                    InfoLog.write("上传受限！用户超期,用户权限不允许进行上传,用户secret_key过期.", true);
                    res = 0;
                }
                else if (strRet.IndexOf("false", StringComparison.Ordinal) != -1)
                {
                    InfoLog.write("上传受限！用户超期,用户权限不允许进行上传,用户secret_key过期.", true);
                    res = 0;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Upload_Request2 is Exception!err:" + ex.Message, true);
                res = 0;

            }
            finally
            {
                // The reader and the file stream are closed on every path, including exceptions.
                // The request and response streams were closed inside the try block.
                if (br != null)
                {
                    br.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return res;
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reported no SSL policy errors at
        /// all.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same order as the title-bar close button: ExitUpload runs before Close. Here a
                // failure in either call is logged instead of being thrown.
                DSFileUp.ExitUpload();
                this.Close();
            }
            catch (Exception ex)
            {
                string err = "CancelUpload_Button_Click err:" + ex.Message;
                InfoLog.write("【function】：CancelDownload_Button_Click is exception!exptionstack:" + err, true);
            }
        }

        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
            // Hover and leave swap the close icon between two relative pack images. The mouse-up
            // and mouse-down handlers below use the same pattern.
            app_cls10.Source = new BitmapImage(new Uri("/Image/ScreenCaptureImage/app_cls6.png", UriKind.Relative));
        }

        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
            app_cls10.Source = new BitmapImage(new Uri("/Image/ScreenCaptureImage/app_cls3.png", UriKind.Relative));
        }

        #endregion

        #region 【 自定义变量 】

        /// <summary>
        /// The scheme selected in dsComboBox1. It is read when building package requests and when
        /// loading tree nodes.
        /// </summary>
        public Scheme _currentScheme;

        /// <summary>
        /// Filled by InitializeData from GetSchemesFromBK. Its order matches the combo box items,
        /// which is what makes SelectedIndex values refer to the same schemes.
        /// </summary>
        public List<Scheme> lstSchemes;

        /// <summary>
        /// Teaching progress for the signed-in teacher. When set, it supplies the stage id, subject
        /// and default volume.
        /// </summary>
        public DsSchemeProcessModel lstSchemeProcess;

        /// <summary>
        /// The subject whose schemes are listed. InitializeData fills it from the upload model, the
        /// teaching progress or the user's defaults.
        /// </summary>
        public Subject _currentSubject;

        /// <summary>
        /// The tree root that was last auto-expanded. Its check box is cleared before another root
        /// takes its place.
        /// </summary>
        public TreeModel _lastCheckNode;

        /// <summary>
        /// Teaching progress for the chosen volume. When it is set, DSTreeViewItemExpanded
        /// pre-selects the node named by its Structure_id.
        /// </summary>
        public DsTeachProcessModel lstTeachProcess;

        /// <summary>
        /// Set to true by Dispose. Nothing in this class reads it.
        /// </summary>
        public bool IsDisposed = false;

        #endregion

        #region 【 Window Load & closed 】
        /// <summary>
        /// 窗口关闭时释放资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Closing the window always runs Dispose, so IsDisposed turns true once the window has
            // closed.
            this.Dispose();
        }
        /// <summary>
        /// The tab control captured at load. Its CurrentJsUploadModel tells whether an
        /// already-uploaded presentation is being re-sent, which changes selection and naming
        /// throughout this class.
        /// </summary>
        PPTUserControl pptUserControl;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The as-cast gives null for a tab that is not a PPTUserControl. The property access
            // then throws into the catch, but event wiring and data loading below still run.
            pptUserControl = PelleMexWindow.tab.cur_control as PPTUserControl;
            try
            {
                // When an uploaded presentation is opened for editing, the stored resource name is
                // shown and locked, so a re-upload keeps that name.
                if (this.pptUserControl.CurrentJsUploadModel != null && this.pptUserControl.CurrentJsUploadModel.Open_or_creat == PPTOpenOREdit.Edit)
                {
                    tb1.IsEnabled = false;// disabled to edit the content
                    tb1.Text = this.pptUserControl.CurrentJsUploadModel.Resourcename;
                }
                else
                {
                    tb1.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【function】：PPTUploadFileInit is exception!exptionstack:" + ex.Message, true);
            }
            // The tree handlers are attached before InitializeData starts its worker thread, so
            // they are in place before any nodes are built.
            this.dstvusercontrl.ExpandedEvent += Dstvusercontrl_ExpandedEvent;
            this.dstvusercontrl.CheckedEvent += Dstvusercontrl_CheckedEvent;
            this.dstvusercontrl.ClickEvent += Dstvusercontrl_ClickEvent;
            this.InitializeData();//set schemecombobox's list
        }

        /// <summary>
        /// Forwards the tree control's CheckedEvent to CheckBox_Checked, which expects the checked
        /// CheckBox as sender.
        /// </summary>
        private void Dstvusercontrl_CheckedEvent(object sender, RoutedEventArgs e)
        {
            CheckBox_Checked(sender, e);
        }

        /// <summary>
        /// Volume id of the current selection. The tree code sets it and CheckBox_Checked updates
        /// it, and GetPackageID and SaveCurrse_Package send it to the server.
        /// </summary>
        private string _cur_select_volume_id;
        #endregion

        #region 【 获取教材信息【BK】 】
        /// <summary>
        /// 获取教学方案列表
        /// </summary>
        /// <param name="personid"></param>
        /// <param name="identityid"></param>
        /// <returns></returns>
        public static DsSchemeProcessModel GetTeachProgressFunction(string personid, string identityid, ref string errstr)
        {
            // Requests the teacher's teaching progress with the person and identity ids. errstr is
            // cleared first, so callers see an empty string unless a failure writes to it.
            errstr = "";
            string strResult = string.Empty;
            string strErr = string.Empty;
            string tempstr = string.Empty;
            DsSchemeProcessModel ret = null;
            object obj = null;

            ServerInterface.HttpParamsModel para = new ServerInterface.HttpParamsModel();
            try
            {
                #region【声明】
                para.Method = "GET";
                para.Url = SystemConfigInfo.s_server + "/teachProgress/process?teacher_id=" + personid + "&identity_id=" + identityid;
                #endregion
                #region【请求数据】
                strResult = Interface.ServerInterfaceHelper.HttpWebRequestAPI(para);

                #endregion
                if (obj != null)
                {
                    ret = obj as DsSchemeProcessModel;
                    if (ret.Success.ToLower().Contains("false"))
                    {
                        ret = null;
                        errstr = "GetTeachProgressList() failed！";
                        InfoLog.write("【http get请求】【GetTeachProgressFunction()】 failed " + errstr + " URL:" + para.Url + " result:" + strResult, true);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【function】：GetTeachProgressFunction is exception！\r\n\t" + ex.Message + "\r\n\t" + strErr + "\r\n\t" + ex.StackTrace + " URL:" + para.Url, true);
                errstr = strErr;
            }
            return ret;
        }


        /// <summary>
        /// 获取教学具体方案中的所有卷列表
        /// </summary>
        /// <param name="scheme_id">scheme id</param>
        /// <param name="id">structure id</param>
        /// <returns></returns>
        public static object TreeMsgBK(string scheme_id, string id = null)
        {
            // Returns a DsVolumeSchemeModel for the whole scheme tree when id is empty, and a
            // SectionListModel for one structure's sections otherwise, typed as object. Callers
            // use as-casts, so the wrong shape becomes null. Requests time out after 30000 ms.
            SectionListModel ret = null;
            string strResult = string.Empty;
            ServerInterface.HttpParamsModel para = new ServerInterface.HttpParamsModel();
            #region【声明】
            para.Method = "GET";
            para.Outtimer = 30000;
            #endregion
            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    para.Url = SystemConfigInfo.s_server + "/scheme/structure/tree?scheme_id=" + scheme_id;
                    strResult = Interface.ServerInterfaceHelper.HttpWebRequestAPI(para);
                }
                else
                {
                    para.Url = SystemConfigInfo.s_server + "/scheme/structure/section/list?structure_id=" + id;
                    strResult = Interface.ServerInterfaceHelper.HttpWebRequestAPI(para);
                }
                #region 【 结果解析 】
                if (string.IsNullOrEmpty(id))
                {
                    if (strResult != null)
                    {
                        return ManageTreeBK(strResult);
                    }
                    else
                    {
                        InfoLog.write("【function】：TreeMsg is failed! scheme_id:" + scheme_id + " URL:" + para.Url, true);
                        return null;
                    }
                }
                else
                {
                    if (strResult != null)
                    {
                        // A section reply is parsed only when its text contains "data". Any other
                        // reply is logged and gives null.
                        if (strResult.Contains("data"))
                        {
                            ret = ManageTreeSection(strResult);
                        }
                        else
                        {
                            InfoLog.write(strResult, true);
                            ret = null;
                        }
                        return ret;
                    }
                    else
                    {
                        InfoLog.write("【function】：TreeMsg is failed! scheme_id:" + scheme_id + " URL:" + para.Url, true);
                        return null;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                InfoLog.write("【function】：TreeMsg is exception！\r\n\t" + ex.Message + "\r\n\t" + ex.StackTrace, true);
                return null;
            }
        }

        /// <summary>
        /// Parses a section-list reply with DataContractJsonSerializer. It returns null for empty
        /// input or when parsing throws, and the exception is logged.
        /// </summary>
        private static SectionListModel ManageTreeSection(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // The serializer reads from a stream, so the JSON is written into a MemoryStream
            // through a StreamWriter before reading.
            MemoryStream stream1 = new MemoryStream();
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(SectionListModel));
            StreamWriter sw = new StreamWriter(stream1);
            SectionListModel result = null;
            try
            {
                InfoLog.write("【function】:ManageTree data is start!", true);
                sw.Write(json);
                sw.Flush();
                // Flush pushes the writer's buffered text into the stream, and rewinding to
                // position 0 lets ReadObject start at the first byte. Without either step the
                // serializer would see no data.
                stream1.Position = 0;
                result = (SectionListModel)ds.ReadObject(stream1);
                InfoLog.write("【function】:ManageTree data is end!", true);

            }
            catch (Exception ex)
            {
                InfoLog.write("【function】:ManageTree is exception!errmsg:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
            }
            return result;
        }

        /// <summary>
        /// Same stream-based parse as ManageTreeSection, but producing the scheme tree model.
        /// </summary>
        private static DsVolumeSchemeModel ManageTreeBK(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream1 = new MemoryStream();
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(DsVolumeSchemeModel));
            StreamWriter sw = new StreamWriter(stream1);
            DsVolumeSchemeModel result = null;
            try
            {
                InfoLog.write("【function】:ManageTree data is start!", true);
                sw.Write(json);
                sw.Flush();
                stream1.Position = 0;
                result = (DsVolumeSchemeModel)ds.ReadObject(stream1);
                InfoLog.write("【function】:ManageTree data is end!", true);

            }
            catch (Exception ex)
            {
                InfoLog.write("【function】:ManageTree is exception!errmsg:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
            }
            return result;
        }
        #endregion

        #region 【 初始化项目中加载数据的方法 】
        /// <summary>
        /// Initialize this page's datecontext
        /// </summary>
        private void InitializeData()
        {
            // Loads data on a worker thread so the window stays responsive. Combo box changes go
            // through Dispatcher.Invoke, and the subject and scheme fields are written directly
            // from this thread.
            Thread t = new Thread(delegate()
            {
                string error = "";
                try
                {
                    #region【获取教学方案】
                    this.lstSchemeProcess = GetTeachProgressFunction(UserInfo.s_person_id, UserInfo.s_identity_id, ref error);

                    // Subject choice: a re-upload uses the subject stored in the upload model. A
                    // new upload uses the teaching progress subject, or the user's default when
                    // there is no progress or its Subject_id is empty.
                    if (this.pptUserControl.CurrentJsUploadModel == null)
                    {
                        if (this.lstSchemeProcess == null || this.lstSchemeProcess.Subject_id.Equals(""))
                        {
                            this._currentSubject.SubjectId = UserInfo.s_subject_id;
                            this._currentSubject.SubjectName = UserInfo.s_subject_name;
                        }
                        else
                        {
                            this._currentSubject.SubjectId = this.lstSchemeProcess.Subject_id;
                            this._currentSubject.SubjectName = this.lstSchemeProcess.Subject_name;
                        }
                    }
                    else
                    {
                        this._currentSubject.SubjectId = this.pptUserControl.CurrentJsUploadModel.Subject_id;
                        this._currentSubject.SubjectName = this.pptUserControl.CurrentJsUploadModel.Subject_name;
                    }


                    #endregion
                    #region【获取教学方案】
                    // GetSchemesFromBK returns a list in every case, so the null test here only
                    // guards the type. An empty list leaves the combo box as it was.
                    this.lstSchemes = GetSchemesFromBK(this._currentSubject);
                    if (lstSchemes != null && lstSchemes.Count > 0)
                    {
                        dsComboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                        {
                            dsComboBox1.Items.Clear();
                        }));
                        // Invoke is synchronous, so each delegate reads lstSchemes[i] before the
                        // loop increments i. Posting without waiting could let the delegate see a
                        // later or out-of-range index.
                        for (int i = 0; i < lstSchemes.Count; i++)
                        {
                            dsComboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                            {
                                dsComboBox1.Items.Add(lstSchemes[i].SchemeName);
                            }));
                        }
                    }

                    #region【本地创建】
                    // For a new upload, the scheme matching UserInfo.s_scheme_id is selected
                    // first. Setting SelectedIndex raises the combo box's SelectionChanged event.
                    if (this.pptUserControl.CurrentJsUploadModel == null)
                    {
                        bool isScheme = false;
                        if (!string.IsNullOrEmpty(UserInfo.s_scheme_id))//存在默认选中的教学方案
                        {
                            if (lstSchemes.Count > 0)
                            {
                                foreach (Scheme _scheme in lstSchemes)
                                {
                                    if (_scheme.SchemeId.Equals(UserInfo.s_scheme_id.Trim()))
                                    {
                                        // IndexOf returns the position of this same element, so
                                        // the assignment stores _scheme itself.
                                        this._currentScheme = lstSchemes[lstSchemes.IndexOf(_scheme)];
                                        dsComboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                                        {
                                            dsComboBox1.SelectedIndex = lstSchemes.IndexOf(_scheme);
                                        }));
                                        isScheme = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // With no default scheme id, or no match for it, the first scheme is
                        // selected.
                        if (!isScheme && lstSchemes.Count > 0)
                        {
                            this._currentScheme = lstSchemes[0];
                            dsComboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                            {
                                dsComboBox1.SelectedIndex = 0;
                            }));
                            Scheme _scheme = lstSchemes[0];
                        }
                    }
                    else //已上传
                    {
                        // For a re-upload, the scheme stored in the upload model is selected. When
                        // no scheme matches, or the stored id is empty, nothing is selected.
                        if (!string.IsNullOrEmpty(this.pptUserControl.CurrentJsUploadModel.SchemeId))
                        {
                            DSUtil.InfoLog.write("InitializeData schemeid:" + this.pptUserControl.CurrentJsUploadModel.SchemeId, true);

                            if (lstSchemes.Count > 0)
                            {
                                foreach (Scheme _scheme in lstSchemes)
                                {
                                    if (_scheme.SchemeId.Equals(this.pptUserControl.CurrentJsUploadModel.SchemeId.Trim()))
                                    {
                                        this._currentScheme = lstSchemes[lstSchemes.IndexOf(_scheme)];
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
                            DSUtil.InfoLog.write("InitializeData schemeid is null", true);

                        }
                    }
                    #endregion

                    #endregion
                }
                catch (Exception ex)
                {
                    InfoLog.write("【function】：InitializeData is exception!errmsg:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
                }
            });
            t.Start();
        }

        /// <summary>
        /// 获取当前教学方案的列表
        /// </summary>
        /// <returns></returns>
        public List<Scheme> GetSchemesFromBK(Subject subject)
        {
            // Maps the version list for the subject into Scheme objects. The returned list is
            // never null: it is empty after a failed or empty reply.
            List<Scheme> res = new List<Scheme>();
            Scheme _scheme = null;

            string tip = "";
            try
            {
                BB_List ret = KMBK(subject.SubjectId);

                if (ret != null && ret.success)
                {
                    if (ret != null && ret.version_list != null)
                    {
                        foreach (BB _bb in ret.version_list)
                        {
                            // Null entries are skipped. Each version's version_id and version_name
                            // become SchemeId and SchemeName.
                            if (_bb != null)
                            {
                                _scheme = new Scheme();
                                _scheme.SchemeId = _bb.version_id;
                                _scheme.SchemeName = _bb.version_name;
                                res.Add(_scheme);
                            }
                        }
                    }
                }
                else
                {
                    // A failed reply shows a message and hides the loading panel on the UI thread.
                    tip = "获取教学版本方案信息失败！";
                    InfoLog.write("获取教学方案下的教材版本列表失败 reason：" + tip, true);
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        StaticFunctionHelper.MyMessageBox(tip, this);
                        this.sp_load.Visibility = Visibility.Collapsed;
                    }));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【function】：GetSchemesFromBK is exception!errmsg:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
                this.sp_load.Visibility = Visibility.Collapsed;
            }
            return res;
        }
        #endregion

        #region 【 IDispose释放资源 】

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Marks the window disposed after forcing a collection and suppressing finalization.
            // No fields are released.
            System.GC.Collect();
            System.GC.SuppressFinalize(this);
            IsDisposed = true;
        }
        /// <summary>
        /// The node of the most recently checked tree item. CheckBox_Checked sets it and compares
        /// its Structure_id against the upload model.
        /// </summary>
        DsTreeNodeBK m_dtn;
        #endregion
        private void ButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            app_cls10.Source = new BitmapImage(new Uri("/Image/ScreenCaptureImage/app_cls3.png", UriKind.Relative));
        }

        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the close icon shows a third image, and mouse-up restores the normal one.
            app_cls10.Source = new BitmapImage(new Uri("/Image/ScreenCaptureImage/jk02a.png", UriKind.Relative));
        }

        /// <summary>
        /// Fetches the version list for a subject. It returns null when the reply is empty, and
        /// otherwise whatever ManageBB parses, which is also null when parsing fails.
        /// </summary>
        public static BB_List KMBK(string subject_id)
        {
            DSUtil.InfoLog.write("获取：" + subject_id + "的教学版本列表 data is Start!!", true);
            string strResult = string.Empty;
            ServerInterface.HttpParamsModel para = new ServerInterface.HttpParamsModel();
            #region【声明】
            para.Method = "GET";
            para.Url = SystemConfigInfo.s_server + "/scheme/version/list?subject_id=" + subject_id;
            #endregion
            #region【请求数据】
            strResult = Interface.ServerInterfaceHelper.HttpWebRequestAPI(para);
            #endregion
            if (!string.IsNullOrEmpty(strResult))
            {
                DSUtil.InfoLog.write("获取：" + subject_id + "的教学版本列表 data is 操作成功!!", true);
                return ManageBB(strResult);
            }
            else
            {
                DSUtil.InfoLog.write("获取：" + subject_id + "的教学版本列表 data is 操作失败!!url：" + para.Url, true);
                return null;
            }
        }

        /// <summary>
        /// Same MemoryStream and DataContractJsonSerializer parse as ManageTreeSection, producing a
        /// BB_List.
        /// </summary>
        private static BB_List ManageBB(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream1 = new MemoryStream();
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(BB_List));
            StreamWriter sw = new StreamWriter(stream1);
            BB_List result = null;
            try
            {
                DSUtil.InfoLog.write("BB data is start!", true);
                sw.Write(json);
                sw.Flush();
                stream1.Position = 0;
                result = (BB_List)ds.ReadObject(stream1);
                DSUtil.InfoLog.write("BB data is end!", true);

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ManageTree is exception!errmsg:" + ex.Message, true);
            }
            return result;
        }

        /// <summary>
        /// 获取当前教学方案下的文件目录结构
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<DsTreeNodeBK> GetStructuresBK(Scheme scheme, string id = null)
        {
            // Turns the scheme's volume list into DsTreeNodeBK roots with an empty Node_type. It
            // returns null when the reply is missing, not a DsVolumeSchemeModel, or has no
            // Volume_list.
            List<DsTreeNodeBK> structureList = new List<DsTreeNodeBK>();
            try
            {
                DsVolumeSchemeModel ret = TreeMsgBK(scheme.SchemeId, id) as DsVolumeSchemeModel;

                if (ret != null && ret.Volume_list != null)
                {
                    DsTreeNodeBK _dtn = null;
                    foreach (VolumeList _s in ret.Volume_list)
                    {
                        if (_s != null)
                        {
                            _dtn = new DsTreeNodeBK();
                            _dtn.Structure_id = _s.Structure_id;
                            _dtn.Structure_name = _s.Structure_name;
                            _dtn.Parent_id = _s.Parent_id;
                            _dtn.Has_children = _s.Has_children;
                            _dtn.Level = _s.Level;
                            _dtn.Node_type = "";
                            structureList.Add(_dtn);
                        }
                    }
                    return structureList;
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("【function】：GetStructuresBK is exception！\r\n\t" + ex.Message + "\r\n\t" + ex.StackTrace, true);
            }
            return null;
        }

        /// <summary>
        /// 切换方案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DsComboBox1SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switches the current scheme to the selected combo box item, then rebuilds the tree
            // on a worker thread and auto-expands one volume.
            DSUtil.InfoLog.write("切换开始", true);
            try
            {
                sp_load.Visibility = Visibility.Visible;
                // Schemes are matched by display name, so with duplicate names the first one in
                // lstSchemes is chosen.
                string str_current_scheme_name = dsComboBox1.SelectedItem.ToString();
                foreach (var scheme in this.lstSchemes)
                {
                    if (scheme.SchemeName == str_current_scheme_name)
                    {
                        this._currentScheme = scheme;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【function】：Scheme_change is exception!errmsg:" + ex.Message + "\r\n\t" + ex.StackTrace, true);
            }

            // The old node list is cleared before the worker replaces it with the new scheme's
            // roots.
            if (dsTreeNode != null)
            {
                dsTreeNode.Clear();
            }
            Thread t = new Thread(new ThreadStart(() =>
            {
                try
                {
                    int indexNum = 0;//BK树控件节点index
                    IList<TreeModel> treeModels = new List<TreeModel>();

                    // GetStructuresBK may return null. InitTreeView then returns without touching
                    // the tree, and treeModels stays empty.
                    this.dsTreeNode = GetStructuresBK(this._currentScheme, null);
                    InitTreeView(dstvusercontrl, dsTreeNode, ref treeModels, true);

                    dstvusercontrl.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                    {
                        dstvusercontrl.UpdateLayout();
                    }));
                    #region 展开选择的树节点
                    // New upload: the volume named by the teaching progress is expanded. When no
                    // root matches that id, the first root is expanded instead.
                    if (pptUserControl.CurrentJsUploadModel == null)
                    {
                        indexNum = 0;
                        if (this.lstSchemeProcess != null)
                        {
                            string volumeid = this.lstSchemeProcess.Volume_id;
                            if (!string.IsNullOrEmpty(volumeid))
                            {
                                foreach (TreeModel ctv in treeModels)
                                {
                                    // On a match the volume id is remembered for package requests,
                                    // and the teaching progress for that volume is loaded. The
                                    // children are reset to one placeholder so the node shows an
                                    // expander before its sections are fetched.
                                    if (ctv.TagObject.Structure_id.Trim().Equals(volumeid.Trim()))
                                    {
                                        _lastCheckNode.IsChecked = false;
                                        _cur_select_volume_id = volumeid.Trim();
                                        _lastCheckNode = ctv;
                                        string errstr = "";
                                        this.lstTeachProcess = GetTeachingProgressFunction(this._currentSubject.SubjectId, UserInfo.s_person_id, this._currentScheme.SchemeId, this.lstSchemeProcess.Stage_id, this.lstSchemeProcess.Volume_id, ref errstr);
                                        ctv.Children.Clear();
                                        TreeModel fake = new TreeModel();
                                        fake.Name = "";
                                        ctv.Children.Add(fake);
                                        fake.Parent = ctv;
                                        ctv.IsExpanded = true;

                                        break;
                                    }
                                    indexNum++;
                                }
                                // indexNum counts the roots passed before a match, so it equals
                                // the root count only when the loop ended without break. Example:
                                // three roots and no match give 3 == 3, and the first root is
                                // expanded.
                                if (indexNum == treeModels.Count)
                                {
                                    indexNum = 0;
                                    foreach (TreeModel ctv in treeModels)
                                    {
                                        indexNum++;
                                        DsTreeNodeBK node = ctv.TagObject;
                                        ctv.Children.Clear();
                                        TreeModel fake = new TreeModel();
                                        fake.Name = "";
                                        fake.Parent = ctv;
                                        ctv.Children.Add(fake);
                                        if (indexNum == 1)
                                        {
                                            ctv.IsExpanded = true;
                                            _lastCheckNode.IsChecked = false;
                                            _lastCheckNode = ctv;
                                        }
                                    }
                                }

                            }

                        }
                        else
                        {
                            // Without teaching progress, every root gets a fresh placeholder child
                            // and only the first root is expanded.
                            int indexNum2 = 0;
                            foreach (TreeModel ctv in treeModels)
                            {
                                indexNum2++;
                                DsTreeNodeBK node = ctv.TagObject;
                                ctv.Children.Clear();
                                TreeModel fake = new TreeModel();
                                fake.Name = "";
                                fake.Parent = ctv;
                                ctv.Children.Add(fake);
                                if (indexNum2 == 1)
                                {
                                    ctv.IsExpanded = true;
                                    _lastCheckNode.IsChecked = false;
                                    _lastCheckNode = ctv;
                                }
                            }
                        }

                    }
                    else
                    {
                        // Re-upload: the volume stored in the upload model is expanded, with the
                        // same fallback to the first root. An empty stored volume id leaves the
                        // tree collapsed.
                        string volumeid = this.pptUserControl.CurrentJsUploadModel.VolumeID;

                        indexNum = 0;
                        if (!string.IsNullOrEmpty(volumeid))
                        {
                            foreach (TreeModel ctv in treeModels)
                            {
                                if (ctv.TagObject.Structure_id.Trim().Equals(volumeid.Trim()))
                                {
                                    _lastCheckNode.IsChecked = false;
                                    _cur_select_volume_id = volumeid.Trim();
                                    _lastCheckNode = ctv;

                                    ctv.Children.Clear();
                                    TreeModel fake = new TreeModel();
                                    fake.Name = "";
                                    ctv.Children.Add(fake);
                                    fake.Parent = ctv;
                                    ctv.IsExpanded = true;

                                    break;
                                }
                                indexNum++;
                            }
                            if (indexNum == treeModels.Count)
                            {
                                indexNum = 0;
                                foreach (TreeModel ctv in treeModels)
                                {
                                    indexNum++;
                                    DsTreeNodeBK node = ctv.TagObject;
                                    ctv.Children.Clear();
                                    TreeModel fake = new TreeModel();
                                    fake.Name = "";
                                    fake.Parent = ctv;
                                    ctv.Children.Add(fake);
                                    if (indexNum == 1)
                                    {
                                        ctv.IsExpanded = true;
                                        _lastCheckNode.IsChecked = false;
                                        _lastCheckNode = ctv;
                                    }
                                }
                            }

                        }
                    }
                    #endregion
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                    {
                        this.UpdateLayout();
                    }));
                }
                catch (Exception ex)
                {
                    // A failure hides the loading panel through its dispatcher and is logged.
                    sp_load.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                    {
                        this.sp_load.Visibility = Visibility.Collapsed;
                    }));
                    InfoLog.write("【function】：tv_Change is exception！\r\n\t" + ex.Message + "\r\n\t" + ex.StackTrace, true);
                }
            }));
            t.Start();
        }

        private void Dstvusercontrl_ExpandedEvent(object sender, RoutedEventArgs e)
        {
            DSTreeViewItemExpanded(sender, e);
        }

        /// <summary>
        /// 获取教学进度
        /// </summary>
        public static DsTeachProcessModel GetTeachingProgressFunction(string subjectid, string personid, string schemeid, string stageid, string volumeid, ref string errstr)
        {
            // Requests the teaching progress for a subject, teacher, scheme, stage and volume.
            // errstr starts empty and receives strErr if an exception occurs.
            errstr = "";
            string strResult = string.Empty;
            string strErr = string.Empty;
            DsTeachProcessModel ret = null;
            object obj = null;

            ServerInterface.HttpParamsModel para = new ServerInterface.HttpParamsModel();
            try
            {
                #region【声明】
                para.Method = "GET";
                para.Url = SystemConfigInfo.s_server + "/teachProgress/structure?subject_id=" + subjectid + "&teacher_id=" + personid + "&scheme_id=" + schemeid + "&stage_id=" + stageid + "&volume_id=" + volumeid;
                #endregion
                #region【请求数据】
                strResult = Interface.ServerInterfaceHelper.HttpWebRequestAPI(para);
                #endregion
                if (obj != null)
                {
                    ret = obj as DsTeachProcessModel;
                }
            }
            catch (Exception ex)
            {
                errstr = strErr;
                InfoLog.write("【function】：GetTeachingProgressFunction is exception！\r\n\t" + ex.Message + "\r\n\t" + ex.StackTrace + " URL:" + para.Url + " result:" + strResult, true);
            }
            return ret;
        }

        /// <summary>
        /// 绑定节点信息
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private bool InitTreeView(DSTreeViewUserControl tv, List<DsTreeNodeBK> nodes, ref IList<TreeModel> treeList, bool update = true)
        {
            // Wraps each DsTreeNodeBK in a TreeModel, collapsed and hidden, and appends it to the
            // caller's treeList. The caller then searches that list. It returns without changes
            // when the tree or the node list is null or empty.
            bool ret = false;

            if (nodes == null || tv == null || nodes.Count == 0)
            {
                return ret;
            }

            foreach (var node in nodes)
            {
                TreeModel item = new TreeModel();

                item.IsVisible = false;
                item.Name = node.Structure_name;
                item.IsExpanded = false;
                item.TagObject = node;

                // The placeholder child with an empty name lets the tree draw an expander before
                // any real children are loaded.
                TreeModel fake = new TreeModel();
                fake.Name = "";
                item.Children.Add(fake);
                treeList.Add(item);
            }

            IList<TreeModel> treeModels = treeList;
            // ItemsSourceData is set through a synchronous Invoke, so the tree shows the new roots
            // before the caller goes on to expand them.
            tv.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
            {
                tv.ItemsSourceData = treeModels;
            }));
            return ret;
        }

        private void DSTreeViewItemExpanded(object sender, RoutedEventArgs e)
        {
            // Runs when a tree item expands. Only level "1" nodes load their sections, on a worker
            // thread, and replace the placeholder with sections and their child structures. One
            // node is then pre-selected according to the teaching progress, the first section, or
            // the upload model.
            TreeView treeView = (TreeView)sender;
            TreeViewItem item = (e.OriginalSource as TreeViewItem);
            TreeModel ctv = (TreeModel)item.DataContext;
            try
            {
                DsTreeNodeBK dtn = ctv.TagObject;

                List<TreeModel> s_views1 = new List<TreeModel>();
                if (_currentScheme != null && dtn != null && !string.IsNullOrEmpty(dtn.Structure_id))
                {
                    // Expanding nodes at any other level loads nothing, but still hides the
                    // loading panel.
                    if (dtn.Level.Equals("1"))
                    {
                        #region【BK版】
                        Thread t = new Thread(new ThreadStart(delegate
                        {
                            try
                            {

                                // Sections of the expanded volume come from the section-list
                                // request, keyed by the volume's Structure_id.
                                List<DsTreeNodeBK> s_views = GetStructuresSection(_currentScheme, dtn.Structure_id);

                                // Three branches: a new upload with teaching progress, a new
                                // upload without it, and a re-upload. They build the same nodes
                                // and differ only in which node is selected.
                                if (this.pptUserControl.CurrentJsUploadModel == null)
                                {
                                    if (lstTeachProcess != null)
                                    {
                                        // 组装界面            
                                        ctv.Children.Clear();

                                        foreach (DsTreeNodeBK node in s_views)
                                        {
                                            TreeModel ctvTreeItem = new TreeModel();
                                            ctvTreeItem.Name = node.Structure_name;
                                            ctvTreeItem.IsChecked = false;
                                            ctvTreeItem.TagObject = node;

                                            DsTreeNodeBK childNode = null;
                                            // Each section's Structure_List entries become child
                                            // nodes of type "3" with Parent set to the section
                                            // item. CheckBox_Checked uses that Parent link to find
                                            // the volume id.
                                            foreach (Structure structure in node.Structure_List)
                                            {
                                                childNode = new DsTreeNodeBK();
                                                childNode.Structure_id = structure.StructureId;
                                                childNode.Structure_name = structure.StructureName;
                                                childNode.Parent_id = structure.ParentId;
                                                childNode.Has_children = structure.HasChildren.ToString();
                                                childNode.Level = structure.Level;
                                                childNode.Node_type = "3";

                                                TreeModel ctvTreeItemChid = new TreeModel();
                                                ctvTreeItemChid.Name = childNode.Structure_name;
                                                ctvTreeItemChid.IsChecked = false;
                                                ctvTreeItemChid.TagObject = childNode;

                                                ctvTreeItem.Children.Add(ctvTreeItemChid);
                                                ctvTreeItemChid.Parent = ctvTreeItem;
                                            }
                                            ctv.Children.Add(ctvTreeItem);
                                            s_views1.Add(ctvTreeItem);
                                        }

                                        // The realised TreeViewItem gets the new items directly,
                                        // so they appear without rebuilding the whole tree.
                                        item.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            item.ItemsSource = s_views1;
                                        }));


                                        // 设置选中教学方案·   
                                        if (lstTeachProcess != null)
                                        {
                                            // The section whose id matches the teaching progress
                                            // is checked and expanded. Otherwise the section's
                                            // child structures are searched for the id.
                                            int num = 0;
                                            foreach (TreeModel nd in item.Items)
                                            {

                                                DsTreeNodeBK node = nd.TagObject;
                                                num++;
                                                if (node != null)
                                                {
                                                    if (node.Structure_id.Equals(lstTeachProcess.Structure_id))
                                                    {
                                                        nd.IsChecked = true;
                                                        nd.IsExpanded = true;
                                                        this._lstcb = nd;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        int structureIndex = 0;
                                                        bool isbreak = false;
                                                        foreach (Structure dCourseStructure in node.Structure_List)
                                                        {
                                                            if (dCourseStructure.StructureId.Equals(lstTeachProcess.Structure_id))
                                                            {
                                                                // structureIndex counts Structure_List entries. It indexes the
                                                                // children because both were built in the same
                                                                // order.
                                                                TreeModel ctvt = nd.Children[structureIndex];
                                                                ctvt.IsChecked = true;
                                                                nd.IsExpanded = true;
                                                                this._lstcb = ctvt;
                                                                this.dstvusercontrl.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                                                {
                                                                    this.dstvusercontrl.UpdateLayout();
                                                                }));
                                                                isbreak = true;
                                                                break;
                                                            }
                                                            structureIndex++;
                                                        }
                                                        if (isbreak)
                                                        {
                                                            break;
                                                        }

                                                    }



                                                }
                                            }
                                        }


                                    }
                                    else //没班级的形式
                                    {
                                        // 组装界面    
                                        ctv.Children.Clear();

                                        // Without teaching progress, the same nodes are built and
                                        // the first section is checked and expanded.
                                        foreach (DsTreeNodeBK node in s_views)
                                        {
                                            TreeModel ctvTreeItem = new TreeModel();
                                            ctvTreeItem.Name = node.Structure_name;
                                            ctvTreeItem.IsChecked = false;
                                            ctvTreeItem.TagObject = node;
                                            DsTreeNodeBK childNode = null;
                                            foreach (Structure structure in node.Structure_List)
                                            {
                                                childNode = new DsTreeNodeBK();
                                                childNode.Structure_id = structure.StructureId;
                                                childNode.Structure_name = structure.StructureName;
                                                childNode.Parent_id = structure.ParentId;
                                                childNode.Has_children = structure.HasChildren.ToString();
                                                childNode.Level = structure.Level;
                                                childNode.Node_type = "3";

                                                TreeModel ctvTreeItemChid = new TreeModel();
                                                ctvTreeItemChid.Name = childNode.Structure_name;
                                                ctvTreeItemChid.IsChecked = false;
                                                ctvTreeItemChid.TagObject = childNode;

                                                ctvTreeItem.Children.Add(ctvTreeItemChid);
                                                ctvTreeItemChid.Parent = ctvTreeItem;
                                            }
                                            ctv.Children.Add(ctvTreeItem);
                                            s_views1.Add(ctvTreeItem);
                                        }
                                        item.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                        {
                                            item.ItemsSource = s_views1;
                                        }));
                                        {
                                            int itemNumber = 0;
                                            foreach (TreeModel nd in item.Items)
                                            {
                                                DsTreeNodeBK node = nd.TagObject;
                                                itemNumber++;
                                                if (node != null && itemNumber == 1)
                                                {
                                                    nd.IsChecked = true;
                                                    nd.IsExpanded = true;
                                                    this._lstcb = nd;
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    // Re-upload: the node whose id equals the upload model's
                                    // Structureid is checked, either as a section or as one of its
                                    // child structures.
                                    ctv.Children.Clear();

                                    foreach (DsTreeNodeBK node in s_views)
                                    {
                                        TreeModel ctvTreeItem = new TreeModel();
                                        ctvTreeItem.Name = node.Structure_name;
                                        ctvTreeItem.IsChecked = false;
                                        ctvTreeItem.TagObject = node;
                                        DsTreeNodeBK childNode = null;
                                        foreach (Structure structure in node.Structure_List)
                                        {
                                            childNode = new DsTreeNodeBK();
                                            childNode.Structure_id = structure.StructureId;
                                            childNode.Structure_name = structure.StructureName;
                                            childNode.Parent_id = structure.ParentId;
                                            childNode.Has_children = structure.HasChildren.ToString();
                                            childNode.Level = structure.Level;
                                            childNode.Node_type = "3";

                                            TreeModel ctvTreeItemChid = new TreeModel();
                                            ctvTreeItemChid.Name = childNode.Structure_name;
                                            ctvTreeItemChid.IsChecked = false;
                                            ctvTreeItemChid.TagObject = childNode;

                                            ctvTreeItem.Children.Add(ctvTreeItemChid);
                                            ctvTreeItemChid.Parent = ctvTreeItem;
                                        }
                                        ctv.Children.Add(ctvTreeItem);
                                        s_views1.Add(ctvTreeItem);
                                    }
                                    item.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                    {
                                        item.ItemsSource = s_views1;
                                    }));
                                    {
                                        int num = 0;
                                        foreach (TreeModel nd in item.Items)
                                        {
                                            DsTreeNodeBK node = nd.TagObject;
                                            num++;
                                            if (node != null)
                                            {
                                                if (node.Structure_id.Equals(this.pptUserControl.CurrentJsUploadModel.Structureid))
                                                {
                                                    nd.IsChecked = true;
                                                    nd.IsExpanded = true;
                                                    this._lstcb = nd;
                                                    break;
                                                }
                                                else
                                                {
                                                    int structureIndex = 0;
                                                    bool isbreak = false;
                                                    foreach (var dCourseStructure in node.Structure_List)
                                                    {
                                                        if (dCourseStructure.StructureId.Equals(this.pptUserControl.CurrentJsUploadModel.Structureid))
                                                        {
                                                            // Same position mapping as the teaching-progress
                                                            // branch: the n-th Structure_List entry is the n-th
                                                            // child item.
                                                            TreeModel ctvt = nd.Children[structureIndex];
                                                            ctvt.IsChecked = true;
                                                            nd.IsExpanded = true;
                                                            this._lstcb = ctvt;
                                                            this.dstvusercontrl.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                                            {
                                                                this.dstvusercontrl.UpdateLayout();
                                                            }));
                                                            isbreak = true;
                                                            break;
                                                        }
                                                        structureIndex++;
                                                    }
                                                    if (isbreak)
                                                    {
                                                        break;
                                                    }

                                                }



                                            }
                                        }
                                    }

                                }
                                // A layout pass on the expanded item shows the new items and check
                                // states.
                                item.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    item.UpdateLayout();
                                }));
                            }
                            catch (Exception)
                            {
                                InfoLog.write("【function】：DsTreeViewUserControl_ExpandedEvent is exception！\r\n\t" + "【输出】：" + this._currentScheme + " " + dtn.Structure_id, true);
                            }
                        }));
                        t.Start();
                        #endregion
                    }
                    // Runs right after the worker thread starts, so the loading panel is hidden
                    // while the sections may still be loading.
                    sp_load.Visibility = Visibility.Collapsed;
                }
                else
                {
                    InfoLog.write("【function】：Method exception！\r\n\t" + "【输出错误节点】：" + this._currentScheme + " " + dtn.Structure_id, true);
                    sp_load.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                sp_load.Visibility = Visibility.Collapsed;
                InfoLog.write("【function】：DsTreeViewUserControl_ExpandedEvent is exception！\r\n\t" + ex.Message + "\r\n\t" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 获取课时信息BK树（loco班级下的课时信息）
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<DsTreeNodeBK> GetStructuresSection(Scheme scheme, string id = null)
        {
            // Turns a section-list reply into DsTreeNodeBK nodes of type "0" that carry their
            // Structure_List. It returns an empty list when Success is false, and null when the
            // reply is missing or not a SectionListModel.
            List<DsTreeNodeBK> structureList = new List<DsTreeNodeBK>();
            try
            {
                SectionListModel ret = TreeMsgBK(scheme.SchemeId, id) as SectionListModel;

                if (ret != null && ret.SectionList != null)
                {
                    if (ret.Success)
                    {
                        DsTreeNodeBK _dtn = null;
                        foreach (DSSection _s in ret.SectionList)
                        {
                            if (_s != null)
                            {
                                _dtn = new DsTreeNodeBK();
                                _dtn.Structure_id = _s.StructureId;
                                _dtn.Structure_name = _s.StructureName;
                                _dtn.Parent_id = _s.ParentId;
                                _dtn.Has_children = _s.HasChildren.ToString();
                                _dtn.Level = _s.Level;
                                _dtn.Node_type = "0";
                                _dtn.Structure_List = _s.StructureList;
                                structureList.Add(_dtn);
                            }
                        }
                    }
                    return structureList;
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("【function】：GetStructuresSectionBK is exception！\r\n\t" + ex.Message + "\r\n\t" + ex.StackTrace, true);
            }
            return null;
        }

        /// <summary>
        /// 切换树节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dstvusercontrl_ClickEvent(object sender, RoutedEventArgs e)
        {
            // A click re-checks the current selection, so clicking the tree does not leave the
            // chosen node unchecked.
            if (this._lstcb != null)
            {
                this._lstcb.IsChecked = true;
                this.UpdateLayout();
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Keeps a single selection in _lstcb and records the volume id of the checked
                // node. For a re-upload, it sets bCheck when the node differs from the stored one.
                System.Windows.Controls.CheckBox cb = (sender as System.Windows.Controls.CheckBox);
                TreeModel ctv = cb.DataContext as TreeModel;
                this.m_dtn = ctv.TagObject;
                if (ctv.TagObject == null)
                {
                    InfoLog.write("选择目录结构上传资源,当前未选中任何节点！", true);
                    return;
                }
                // Section items have no Parent, so their own Parent_id is used. Child structures
                // use their section's Parent_id. Example: for a child under a section whose
                // Parent_id is "V1", the volume id is "V1" either way.
                if (ctv.Parent == null)
                {
                    _cur_select_volume_id = m_dtn.Parent_id;
                }
                else
                {
                    _cur_select_volume_id = ctv.Parent.TagObject.Parent_id;
                }
                // Checking a different node unchecks the previous one. Re-checking the same node
                // keeps it checked.
                if (this._lstcb == null)
                {
                    this._lstcb = ctv;
                }
                else
                {
                    if (!object.ReferenceEquals(this._lstcb, ctv))
                    {
                        this._lstcb.IsChecked = false;
                    }
                    else
                    {
                        this._lstcb.IsChecked = true;
                    }
                    this._lstcb = ctv;
                }

                // bCheck becomes false only when scheme name, volume and node all match the stored
                // upload in Edit mode, so StartUp skips metadata lookups. Any mismatch sets it
                // true and unlocks the name box.
                if (this.pptUserControl.CurrentJsUploadModel != null)
                {
                    if (dsComboBox1.SelectedItem.ToString().Equals(this.pptUserControl.CurrentJsUploadModel.SchemeName))//正常打开已上传的资源
                    {
                        if (this._cur_select_volume_id.Equals(this.pptUserControl.CurrentJsUploadModel.VolumeID))
                        {
                            if (this.m_dtn.Structure_id.Equals(this.pptUserControl.CurrentJsUploadModel.Structureid))
                            {
                                if (this.pptUserControl.CurrentJsUploadModel.Open_or_creat == PPTOpenOREdit.Edit)
                                {
                                    this.bCheck = false;
                                    tb1.IsEnabled = false;// disabled to edit the content
                                    tb1.Text = this.pptUserControl.CurrentJsUploadModel.Resourcename;
                                }
                            }
                            else
                            {
                                this.bCheck = true;
                                tb1.IsEnabled = true;
                            }
                        }
                        else
                        {
                            this.bCheck = true;
                            tb1.IsEnabled = true;
                        }
                    }
                    else
                    {
                        this.bCheck = true;
                        tb1.IsEnabled = true;
                        // A different scheme also clears the name box, so the stored name is not
                        // reused under another scheme.
                        tb1.Text="";
                    }

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("【function】：Checkbox_reg is exception！\r\n\t" + ex.Message + " " + ex.StackTrace, true);

            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging on the grid moves the window.
            this.DragMove();
        }

        public TreeViewItem _lstItem;
        public TreeModel _lstctv;

        /// <summary>
        /// Root nodes of the current scheme. It is cleared when the scheme changes and replaced by
        /// GetStructuresBK.
        /// </summary>
        List<DsTreeNodeBK> dsTreeNode;
        /// <summary>
        /// The currently chosen tree item. GetPackageID and SaveCurrse_Package read its node when
        /// building requests.
        /// </summary>
        public TreeModel _lstcb;
        /// <summary>
        /// When true, StartUp resolves term, package and resource type again before uploading.
        /// CheckBox_Checked sets it.
        /// </summary>
        private bool bCheck = false;
    }
}
