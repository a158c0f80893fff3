/*
 * Shows a media resource in a window, sends a descriptor of it for upload, and, once a completion
 * call arrives, registers the resource with the server and puts a clickable picture linking to it
 * on a PowerPoint slide. Window_Loaded builds the hosted ShockWaveUserControl from resource_type
 * and resource_path, so the caller must set both before the window loads. AddinButton_Click reads
 * the control's XML, writes a ResTree descriptor to a temporary file and passes it to DoUpload,
 * which asks GetSingnatrue for a storage signature. ChangeProgressBar is the completion path: at
 * 100 percent it calls InsertRes, edits the presentation held by PelleMexWindow.tab and closes the
 * window. Most methods catch every exception and only log it through InfoLog.
 */
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.VSTOEditer;
using Microsoft.Office.Core;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml;
using WindowsFormsUpload.Interface;
using WindowsFormsUpload.Interfaces;
using WindowsFormsUpload.Utils;

namespace RalvaRia.CalteLor
{
    public partial class ShockWaveWindow : Window, IDisposable
    {
        public bool IsDisposed;
        /// <summary>
        /// Created in Window_Loaded and stays null if loading fails, in which case
        /// AddinButton_Click's call on it throws and only a log entry results.
        /// </summary>
        public ShockWaveUserControl control;
        /// <summary>
        /// Read once by Window_Loaded to load the movie, so assigning it after the window has
        /// loaded has no effect on what is shown.
        /// </summary>
        public SourceType resource_type;
        public string resource_path;
        /// <summary>
        /// Defaults to "Demo"; shown in swftxtname, used for the .html file name in the ResTree
        /// descriptor, and drawn as the label of the picture placed on the slide.
        /// </summary>
        public string resource_name;
        /// <summary>
        /// Both default to empty; ChangeProgressBar joins them with the new resource id into the
        /// picture's hyperlink, and InsertRes sends strResID as ResourceNodeId.
        /// </summary>
        public string strLinkURL;
        public string strResID;
        private IntPtr m_handle;
        private bool bFinsh = false;
        /// <summary>
        /// Standard dispose pattern: the work runs with disposing set to true, then the GC is told
        /// not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (control != null)
                    {
                        // Drops every runtime-callable-wrapper reference to control at once; an
                        // exception here, such as the one raised for an object that is not a COM
                        // wrapper, is logged and swallowed, so Dispose does not throw from this
                        // step.
                        Marshal.FinalReleaseComObject(control);
                    }
                }
                catch (Exception exception_)
                {
                    InfoLog.write(@"ShokeWindow::杩愮淮鐐逛汉鍛樺~鍐欎俊鎭?VarName:" + exception_.Message, true);
                }
            }
        }

        /// <summary>
        /// Native handle of this window, taken from its HwndSource in Window_Loaded; it reads
        /// IntPtr.Zero until then.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return m_handle;
            }
            internal set
            {
                m_handle = value;
            }
        }

        /// <summary>
        /// Places subWindow over parentWindow, 150 units below true centre; screen bounds come in
        /// device pixels, so they are divided by the parent's DPI over 96 to get WPF
        /// device-independent units.
        /// </summary>
        public static void SetWindowInCenterOwner(Window subWindow, Window parentWindow)
        {
            try
            {
                if (subWindow.WindowState == WindowState.Maximized)
                {
                    var scr_rect1 = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(parentWindow).Handle);
                    System.Drawing.Graphics graphics1 = System.Drawing.Graphics.FromHwnd(new WindowInteropHelper(parentWindow).Handle);
                    // Example: at 144 DPI the scale is 1.5, so a screen edge at pixel 2880 becomes
                    // 1920 units.
                    double hscaling1 = graphics1.DpiX / 96;
                    double vscaling1 = graphics1.DpiY / 96;
                    subWindow.Left = scr_rect1.Bounds.Left / hscaling1;
                    subWindow.Top = scr_rect1.Bounds.Top / vscaling1;
                }

                if (parentWindow.WindowState == WindowState.Maximized)
                {
                    var scr_rect = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(parentWindow).Handle);
                    System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(new WindowInteropHelper(parentWindow).Handle);
                    double hscaling = graphics.DpiX / 96;
                    double vscaling = graphics.DpiY / 96;
                    // Example with scale 1.5: bounds Left 0, Width 2880 and child ActualWidth 600
                    // give Left 0 + (1920 - 600) / 2 = 660; bounds Height 1620 and child
                    // ActualHeight 400 give Top (1080 - 400) / 2 + 150 = 490.
                    subWindow.Left = scr_rect.Bounds.Left / hscaling + (scr_rect.Bounds.Width / hscaling - subWindow.ActualWidth) / 2;
                    subWindow.Top = scr_rect.Bounds.Top / vscaling + (scr_rect.Bounds.Height / vscaling - subWindow.ActualHeight) / 2 + 150;
                }
                else
                {
                    // A non-maximized parent's Left, Top and ActualWidth are already in
                    // device-independent units, so no scaling is needed; parent at 100,100 sized
                    // 1000x800 with a 400x300 child gives Left 400 and Top 100 + 250 + 150 = 500.
                    subWindow.Left = parentWindow.Left + (parentWindow.ActualWidth - subWindow.ActualWidth) / 2;
                    subWindow.Top = parentWindow.Top + (parentWindow.ActualHeight - subWindow.ActualHeight) / 2 + 150;
                }
            }
            catch (Exception e)
            {
                InfoLog.write(@"ShokeWindow::2017-3-10:" + e.Message, true);
            }
        }

        /// <summary>
        /// Only resource_name gets a default here; resource_type and resource_path are left for the
        /// caller to set before the window loads.
        /// </summary>
        public ShockWaveWindow()
        {
            resource_name = "Demo";
            strLinkURL = "";
            strResID = "";
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The HwndSource exists only once the window is shown, which is why the handle is
                // captured here and not in the constructor.
                Handle = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
                this.swftxtname.Text = resource_name;
                control = new ShockWaveUserControl();
                control.OwnerWindow = this;
                control.OwnerBorder = border1;
                // The control's owners are assigned before SetMovie runs, and the control is
                // placed into hostform only after its movie is set.
                control.SetMovie(resource_type, resource_path, "");
                hostform.Child = control;
                // Forces a layout pass so the hosted control is sized within this handler.
                this.UpdateLayout();
            }
            catch (Exception error)
            {
                InfoLog.write(@"ShokeWindow::2017-3-10:" + error.Message, true);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void AddinButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reads the movie description from the control as XML whose root element is Obj;
                // if control is null this throws and the outer catch logs it.
                string xml = control.GetXmlData("Obj");
                string ext = ".swf";
                XmlDocument xdoc = new XmlDocument();
                XmlDocument xdocVideoData = new XmlDocument();
                xdoc.LoadXml(xml);
                XmlNode xnode = xdoc.SelectSingleNode("Obj");
                // Type is required: a missing attribute throws here, while a missing Path falls
                // back to an empty string.
                string type_code = xnode.Attributes["Type"].Value;
                string resource_path = xnode.Attributes["Path"] != null ? xnode.Attributes["Path"].Value : "";
                type_code = type_code.ToLower();
                // The Data, Move and Size nodes are looked up as children of the Obj root. If one
                // is missing, the access that follows throws, and the outer catch logs it.
                xnode = xdoc.SelectSingleNode("Obj/Data");
                string data_str = xnode.InnerText;
                xdocVideoData.LoadXml(data_str);
                xnode = xdoc.SelectSingleNode("Obj/Move");
                string move = xnode.InnerText;
                xnode = xdoc.SelectSingleNode("Obj/Size");
                int width = Convert.ToInt32(xnode.Attributes["Width"].Value);
                int height = Convert.ToInt32(xnode.Attributes["Height"].Value);
                xnode = xdocVideoData.SelectSingleNode("Movie");
                string strPlayValue = "auto";
                // Maps the lower-cased type to the descriptor's extension: "swf" gives .swf,
                // "video" gives .mp4, and any other type keeps the .swf default.
                if (type_code.Equals("swf"))
                {
                    ext = ".swf";
                }
                else if (type_code.Equals("video"))
                {
                    ext = ".mp4";
                }
                // The Data XML is encoded to bytes in the system's default ANSI code page, not
                // UTF-8, before Base64, so the id depends on the machine's code page.
                string strfiledata = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(data_str));
                // Builds one ResTree element by string concatenation: the Base64 data as id, the
                // chosen ext, a fixed "auto" play type and resource_name as the file names.
                string resdata = "<ResTree id=\"" + strfiledata + "\" resize=\"true\" ext=\"" + ext + "\" playtype=\"" + strPlayValue + "\" filename=\"" + resource_name + ".html\" historyfilename=\"" + resource_name + "\" />";
                // Each click gets a fresh folder %TEMP%\{guid}; the file inside is named by a
                // second GUID, which is also passed on as the upload id.
                string tmppathshock = Environment.GetEnvironmentVariable("TEMP") + "\\" + System.Guid.NewGuid().ToString();
                System.IO.DirectoryInfo source = new System.IO.DirectoryInfo(tmppathshock);
                source.Create();
                string localUploadFileId = System.Guid.NewGuid().ToString();
                string tempPath = tmppathshock + "\\" + localUploadFileId + ".xml";
                System.IO.FileStream fs = null;
                System.IO.StreamWriter sw = null;
                try
                {
                    // The folder was just created, so the file normally does not exist; the check
                    // only guards against a leftover with the same GUID.
                    if (File.Exists(tempPath))
                        File.Delete(tempPath);

                    fs = new FileStream(tempPath, FileMode.Create);
                    sw = new StreamWriter(fs, Encoding.UTF8);
                    sw.WriteLine(resdata);
                    sw.Flush();
                    sw.Close();
                    fs.Close();
                }
                catch
                {
                    // A failed write is swallowed after closing whatever streams were opened, so
                    // DoUpload still runs for a file that may be missing or partial.
                    if (sw != null)
                        sw.Close();
                    if (fs != null)
                        fs.Close();
                }

                string errorMsg = "";
                // The upload file name is built from localUploadFileId with the "DSPL" category as
                // extension; a false result shows errorMsg in a message box owned by this window.
                if (!DoUpload(tempPath, localUploadFileId, "DSPL", ref errorMsg))
                {
                    StaticFunctionHelper.MyMessageBox(errorMsg, this);
                }
            }
            catch (Exception error)
            {
                InfoLog.write(@"ShokeWindow::2017-3-10:" + error.Message, true);
            }
        }

        /// <summary>
        /// Builds the storage key for filename and asks the web service for its signature; on any
        /// failure the exception is logged and the object is returned with whatever fields were set
        /// so far.
        /// </summary>
        private OssSignatureInfo GetSingnatrue(string filename, string fileGUID)
        {
            string fileName = filename;
            var OssSignatureInfoTmp = new OssSignatureInfo();
            OssSignatureInfoTmp.FileName = fileName;
            string ossBasePath = ObvoTor.SystemConfigInfo.s_resource_path;
            try
            {
                // The first two characters of the file name form a subfolder: base "/res" and
                // "ab12.DSPL" give "/res/ab/ab12.DSPL"; a name shorter than two characters throws
                // and leaves only FileName set.
                string ossFilePath = ossBasePath + "/" + fileName.Substring(0, 2) + "/" + fileName;
                // The leading slash is dropped and the result is appended straight after the
                // bucket name with no separator, giving "CON/{bucket}res/ab/ab12.DSPL" for the
                // example above.
                OssSignatureInfoTmp.OssKey = string.Format("CON/{0}{1}", ObvoTor.SystemConfigInfo.s_bucket_name, (ossFilePath.StartsWith("/")) ? ossFilePath.Substring(1) : ossFilePath);
                OssSignatureInfoTmp.FileId = fileGUID;
                OssSignatureInfoTmp.OssSignature = string.Empty;
                string getSignParam = string.Empty;
                SignatureReturn signatureReturn = null;

                string mesage = string.Empty;

                // The trailing comma added after the single field is cut off again before the
                // closing brace, giving {"FileName":"name&key"}.
                string strPostContent = "{";
                strPostContent = strPostContent + "\"FileName\":" + string.Format("\"{0}&{1}\"", OssSignatureInfoTmp.FileName, OssSignatureInfoTmp.OssKey) + ",";
                strPostContent = strPostContent.Substring(0, strPostContent.Length - 1);
                strPostContent += ("}");
                // A status other than 3 from either call is only logged and the method carries on.
                if (WebUtil.get_assign(strPostContent, ref getSignParam, ref mesage, true, false
                ) != 3)
                {
                    InfoLog.write(@"Shock::End_Waiting request_signature_data NORMAL is Error", true);
                }
                if (WindowsFormsUpload.Interface.GetWebMessage.GetSignatureInfos(getSignParam, ref signatureReturn) != 3)
                {
                    InfoLog.write(@"Shock::End_Waiting request_signature_data NORMAL is Error", true);
                }
                // Takes the first signature in the reply; a null reply or empty list throws here
                // and is handled by the catch below.
                OssSignatureInfoTmp.OssSignature = signatureReturn.SignatureList[0].SignatureDetail;
                OssSignatureInfoTmp.SignatureTime = signatureReturn.SignatureList[0].Date_Time;
            }
            catch (Exception error)
            {
                InfoLog.write(@"ShokeWindow::GetSingnatrue method error.The detail is:" + @error.Message + "," + error.StackTrace, true);
            }
            return OssSignatureInfoTmp;
        }

        /// <summary>
        /// Resolves the signature for "{localUploadFileId}.{extention}" and reads the storage and
        /// resource server URLs from the shared configuration.
        /// </summary>
        private bool DoUpload(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            string resID = "";
            try
            {
                string fileName = localUploadFileId + "." + extention;
                OssSignatureInfo ossSigInfo = GetSingnatrue(fileName, localUploadFileId);

                string oss_server_url = ObvoTor.SystemConfigInfo.s_oss_url;
                if (oss_server_url.Contains(@"//ac"))
                {
                    oss_server_url = oss_server_url.Substring(oss_server_url.IndexOf("//") + 2);
                }
                string swf_server_url = ObvoTor.SystemConfigInfo.s_server;
                if (swf_server_url.Contains(@"//ac"))
                {
                    swf_server_url = swf_server_url.Substring(swf_server_url.IndexOf("//") + 2);
                }
            }
            catch (Exception error)
            {
                // Re-enables the add button so the user can try again after a failure.
                this.add_btn.IsEnabled = true;
                InfoLog.write(@"ShokeWindow杩愮淮涓婁紶鑼冪暣鏂囦欢鍒版喅涔捐祫婧愬簱鏃跺彂鐢熼敊璇? VarName = " + error.Message + "," + error.StackTrace, true);
            }
            return string.IsNullOrEmpty(resID);
        }

        /// <summary>
        /// Completion handler for an upload: total is passed to InsertRes as the uploaded file's
        /// path, and value is a percentage that must equal exactly 100 for anything to happen.
        /// </summary>
        public void ChangeProgressBar(string total, double value)
        {
            // The work is queued on this window's dispatcher at Background priority, so callers on
            // other threads do not touch WPF or PowerPoint directly and the call returns before
            // the work runs.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(() =>
            {
                try
                {
                    if (value == 100 && !bFinsh)
                    {
                        string errMsg = string.Empty;
                        // An empty return means the server did not register the resource; errMsg
                        // then holds the reason and nothing is inserted into PowerPoint.
                        string strResult = InsertRes(total, ref errMsg);
                        if (string.IsNullOrEmpty(strResult))
                        {
                            StaticFunctionHelper.MyMessageBox(errMsg, this);
                        }
                        else
                        {
                            Microsoft.Office.Interop.PowerPoint.Shapes shapes = null;
                            #region 鎻掑叆鍥剧墖
                            //插入一张图片
                            try
                            {
                                bool boolIsExistPPT = false;
                                // Checks whether any open tab hosts a PowerPoint control; if none
                                // does, or PowerPoint has no presentation, a new visible
                                // presentation is added before choosing the target.
                                foreach (UserControl uc in PelleMexWindow.tab.list_Control)
                                {
                                    if (uc is PPTUserControl)
                                    {
                                        boolIsExistPPT = true;
                                    }
                                }
                                if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !boolIsExistPPT)
                                {
                                    PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                                }
                                Microsoft.Office.Interop.PowerPoint.Presentation presentation = null;
                                // Prefers the presentation of the current PowerPoint tab and
                                // otherwise falls back to PowerPoint's active presentation.
                                if (PelleMexWindow.tab.cur_control is PPTUserControl)
                                {
                                    presentation = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                                }
                                else
                                {
                                    presentation = PelleMexWindow.tab.pptApp.ActivePresentation;
                                }
                                if (presentation.Slides.Count == 0)
                                {
                                    // An empty presentation gets a title-layout slide at position
                                    // 1, which becomes the insertion target.
                                    Microsoft.Office.Interop.PowerPoint.Slide slide = presentation.Slides.Add(1, Microsoft.Office.Interop.PowerPoint.PpSlideLayout.ppLayoutTitle);
                                    slide.Select();
                                    shapes = slide.Shapes;
                                    // PowerPoint collections are 1-based, so Shapes[1] is always
                                    // the first remaining shape; leading shapes of type
                                    // msoShapeNotPrimitive are deleted one by one until the slide
                                    // is empty or the first shape has another type.
                                    while (shapes.Count > 0)
                                    {
                                        Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes[1];
                                        if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                                        {

                                            break;
                                        }
                                        shape.Delete();
                                    }
                                    slide.Select();
                                }
                                else
                                {
                                    Microsoft.Office.Interop.PowerPoint.Slide slide = null;
                                    try
                                    {
                                        // Targets the slide selected in the first document window;
                                        // if reading the selection throws, slide 1 is selected and
                                        // used instead.
                                        int slideIndex = presentation.Windows[1].Selection.SlideRange.SlideIndex;
                                        slide = presentation.Slides[slideIndex];
                                        shapes = presentation.Windows[1].Selection.SlideRange.Shapes;
                                    }
                                    catch (Exception) { slide = presentation.Slides[1]; slide.Select(); }
                                    // Whichever slide was chosen, the shapes collection used for
                                    // the insertion is that slide's own.
                                    shapes = slide.Shapes;
                                    while (shapes.Count > 0)
                                    {
                                        Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes[1];
                                        if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                                        {
                                            break;
                                        }
                                        shape.Delete();
                                    }
                                }

                            }
                            catch
                            {
                            }
                            #endregion
                            // Starting size of the label image; GenerateImage receives width and
                            // height by reference and the picture is placed with the values it
                            // leaves in them.
                            int width = 100;
                            int height = 30;
                            string outpicFile = "";
                            // Each picture is written into a fresh %TEMP%\{guid} folder under
                            // another GUID name, so repeated insertions never collide.
                            outpicFile = Environment.GetEnvironmentVariable("TEMP") + "\\" + System.Guid.NewGuid().ToString();
                            DirectoryInfo direct1 = new DirectoryInfo(outpicFile);
                            direct1.Create();
                            outpicFile = outpicFile + "\\" + System.Guid.NewGuid().ToString() + ".PNG";
                            // Renders resource_name onto the dspl_subjecttools image and saves it
                            // as the PNG at outpicFile.
                            StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_subjecttools, resource_name, outpicFile, ref width, ref height);
                            Microsoft.Office.Interop.PowerPoint.Shape shape1 = OfficeEdit.AddPictureToPPT(shapes,
                                outpicFile, new Rect(new System.Windows.Size(width, height)));
                            Microsoft.Office.Interop.PowerPoint.ActionSetting actionSetting =
                            shape1.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick];
                            // A mouse click on the picture is set to a named-slide-show action
                            // whose hyperlink carries strResID and the new resource id as query
                            // values, for example "?resInfoId=7&filePath=" followed by the id.
                            actionSetting.Action = Microsoft.Office.Interop.PowerPoint.PpActionType.ppActionNamedSlideShow;
                            actionSetting.Hyperlink.Address = strLinkURL + "?resInfoId=" + strResID + "&filePath=" + strResult;
                            // The window closes only after a successful insertion; on the failure
                            // paths it stays open.
                            this.Close();
                        }
                    }
                }
                catch (Exception error)
                {
                    InfoLog.write("ShokeWindow::2017-3-13 鎻掑叆鍘熶欢  VarName = " + error.Message + "," + error.StackTrace, true);
                }
            }));
        }

        /// <summary>
        /// Registers the uploaded file with the resource server and returns the server's
        /// ResourceInfoId, or an empty string on any failure, with errMsg describing the outcome.
        /// </summary>
        private string InsertRes(string datafile, ref string errMsg)
        {
            string cloudFileID = "";
            string strcloudresourceid = this.resource_name;

            StringBuilder sbXml = new StringBuilder();
            // Only the part after the last "/" is used: "a/b/lesson.mp4" gives the file name
            // "lesson.mp4".
            int line1 = datafile.LastIndexOf(@"/");
            int line2 = datafile.LastIndexOf(@".");
            string filename = datafile.Substring(line1 + 1);

            #region 鍥剧墖
            string fileCategoryCode = "DSPL";
            string strResult = string.Empty;
            string uploadfilepath = string.Empty;
            string uploadfilename = string.Empty;
            object obj = null;

            // The file name and the creating user's name are sent as UTF-8 Base64 with "/" written
            // as "%2F", so they pass through the XML and the request unchanged.
            sbXml.Append(@"<InsertResourceIndex><FileName>" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(filename)).Replace(@"/", @"%2F")
                + "</FileName>");
            sbXml.Append(@"<ParentResId>0</ParentResId>");
            sbXml.Append(@"<TreeNode>");
            sbXml.Append(@"<ResourceNodeId>" + strResID);
            sbXml.Append(@"</ResourceNodeId>");
            // The resource name is the file name minus its last four characters, upper-cased:
            // "lesson.mp4" gives "LESSON"; a name shorter than four characters throws out of this
            // method into ChangeProgressBar's catch.
            sbXml.Append(@"<ResourceName>" + filename.Substring(0, filename.Length - 4).ToUpper());
            sbXml.Append(@"</ResourceName>");
            sbXml.Append(@"<Description>" + fileCategoryCode);
            sbXml.Append(@"</Description>");
            sbXml.Append(@"<CreateUser>" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ObvoTor.UserInfo.s_person_name)).Replace(@"/", @"%2F"));
            sbXml.Append(@"</CreateUser>");
            sbXml.Append(@"<CreateUserId>" + ObvoTor.UserInfo.s_person_id);
            sbXml.Append(@"</CreateUserId>");
            sbXml.Append(@"<CreateIdentityId>" + ObvoTor.UserInfo.s_identity_id);
            sbXml.Append(@"</CreateIdentityId>");
            sbXml.Append(@"<ParentNodeId/>");
            // Every resource sent here carries the fixed DSPL description and resource type 11,
            // with parent id 0.
            sbXml.Append(@"<ResourceType>11</ResourceType>");

            sbXml.Append(@"</TreeNode>");
            sbXml.Append(@"</InsertResourceIndex>");
            uploadfilepath = sbXml.ToString();
            sbXml.Clear();
            // Posts the XML to the insertResource.action endpoint of the configured server with
            // the session cookie and a 10000 timeout argument; a non-zero return is treated as
            // failure and only logged.
            uploadfilename = ObvoTor.SystemConfigInfo.s_server + "/insertResource.action";
            if (WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(uploadfilename, ObvoTor.UserInfo.s_cookie_message, ref strResult, ref errMsg, "InsertResourceIndex",
                uploadfilepath, false, 10000, string.Empty, string.Empty) != 0)
            {
                InfoLog.write("ShokeWindow posturl= " + errMsg + "  uploadfilepath= " + uploadfilename + ";datafile = " + uploadfilepath + ";returndata = " + strResult, true);
            }
            else if (string.IsNullOrEmpty(strResult))
            {
                errMsg = string.Format("鎻掑叆璧勬簮鏃讹紝杩斿洖璧勬簮淇℃伅涓虹┖");
                InfoLog.write("ShokeWindow InsertResourceIndex InfoLog = " + errMsg + "  uploadfilepath= " + uploadfilename + ";datafile = " + uploadfilepath + ";returndata = " + strResult, true);
            }
            else
            {
                // Turns the trimmed reply into an InsertResourceResult; a non-zero status, a null
                // object or Success false each leave cloudFileID empty.
                if (SerializeUtils.Serialize(strResult.Trim(), typeof(InsertResourceResult), ref obj, ref errMsg) != 0)
                {
                    InfoLog.write("ShokeWindow反序列化失败; posturl= " + uploadfilename + ";datafile = " + uploadfilepath + ";returndata = " + strResult, true);
                }
                else
                {
                    InsertResourceResult temp = obj as InsertResourceResult;
                    if (temp == null)
                    {
                        errMsg = string.Format("杞崲涓插寲璧勬簮涓虹┖");
                        InfoLog.write(@"ShokeWindow杞崲涓插寲璧勬簮wie:", true);
                    }
                    else
                    {
                        if (temp.Success == false)
                        {
                            InfoLog.write(@"ShokeWindow鎻掑叆璧勬簮澶辫触, windows.success =  " + temp.Success.ToString() + "  uploadfilepath= " + uploadfilename + ";datafile = " + uploadfilepath + ";returndata = " + strResult, true);
                            errMsg = string.Format("杞崲涓插寲璧勬簮涓虹┖");
                        }
                        else
                        {
                            cloudFileID = temp.ResourceInfoId;
                        }
                    }
                }
            }
            #endregion

            // When no error was recorded, errMsg is filled with a message, so callers always get a
            // non-empty errMsg on the success path.
            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = string.Format("涓婁紶鎴愬姛");
            }
            return cloudFileID;
        }

        /// <summary>
        /// Decodes a PNG given as Base64, with or without a data-URI prefix, into a new file under
        /// %TEMP% and returns its path.
        /// </summary>
        private string getPictureFile(string imgStr)
        {
            string strImgPath = "";
            try
            {
                // If decoding fails the path is never set, so an empty string is returned; a
                // failure while writing returns the path of a file that may be incomplete.
                byte[] buffer = Convert.FromBase64String(imgStr.Replace("data:image/png;base64,", ""));
                strImgPath = Environment.GetEnvironmentVariable("TEMP") + "\\" + System.Guid.NewGuid().ToString() + ".png";
                // CreateNew throws if the GUID-named file already exists instead of overwriting
                // it.
                FileStream fs = new FileStream(strImgPath, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(buffer);
                bw.Flush();
                bw.Close();
                fs.Close();
            }
            catch (Exception error)
            {
                InfoLog.write(@"ShokeWindow::2017-3-10:" + error.Message, true);
            }
            return strImgPath;
        }

        /// <summary>
        /// Swaps the close icon to its pressed image while the pointer is over a button whose Tag
        /// is the string "0"; a sender that is not a Button or has no Tag throws and is only
        /// logged.
        /// </summary>
        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if ((sender as Button).Tag.Equals("0"))
                {
                    this.app_cls.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/DsImage/dspl_dialog_close_pre.png"));
                }
            }
            catch (Exception error)
            {
                InfoLog.write("ShokeWindow::2016-9-8" + error.Message, true);
            }
        }

        /// <summary>
        /// Restores the normal close icon when the pointer leaves; same Tag rule as
        /// ButtonMouseEnter.
        /// </summary>
        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if ((sender as Button).Tag.Equals("0"))
                {
                    this.app_cls.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/DsImage/dspl_dialog_close_normal.png"));
                }
            }
            catch (Exception error)
            {
                InfoLog.write("ShokeWindow::2016-9-8" + error.Message, true);
            }
        }

        /// <summary>
        /// Lets the user drag the window by pressing on the grid.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Double clicks are skipped; DragMove throws when the left button is no longer
                // down, which the catch logs.
                if (e.ClickCount != 2)
                {
                    DragMove();
                }
            }
            catch (Exception error)
            {
                InfoLog.write("ShokeWindow::2016-11-23" + error.Message, true);
            }
        }
    }
}
