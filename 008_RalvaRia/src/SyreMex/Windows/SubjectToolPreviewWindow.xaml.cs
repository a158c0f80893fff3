/*
 * Previews a Flash movie in a WPF window and, on request, packs the movie's data into a temporary
 * .dwzy file, uploads it, registers it with a web service and links it from a PowerPoint slide.
 * Window_Loaded builds the ShockWaveUserControl inside the WindowsFormsHost from resource_type,
 * resource_path and resource_name, so callers set those before the window loads. AddinButton_Click
 * writes the file and calls DoUpload, which gets a signature from GetSingnatrue and starts the
 * uploader with ChangeProgressBar as its progress callback. When progress reaches 100,
 * ChangeProgressBar calls InsertRes on the UI thread, adds a picture whose click hyperlink carries
 * the returned resource id, and closes the window. Closing queues a Dispose that releases the
 * Flash control.
 */
using RalvaRia.CalteLor;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using Application = System.Windows.Forms.Application;
using System.Reflection;
using System.Runtime.Remoting.Messaging;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// SubjectToolPreviewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SubjectToolPreviewWindow : Window, System.IDisposable
    {
        /// <summary>
        /// Created in Window_Loaded, so it is null until the window has loaded; InintialMovie and
        /// AddinButton_Click use it without a null check.
        /// </summary>
        public ShockWaveUserControl control;

        /// <summary>
        /// Passed to SetMovie together with resource_path in Window_Loaded and InintialMovie.
        /// </summary>
        public Enumeration.SourceType resource_type;
        public string resource_path;
        /// <summary>
        /// Shown in the title label, drawn onto the inserted slide picture and used as title and
        /// description of the uploaded resource; the default stays only if the caller never sets
        /// it.
        /// </summary>
        public string resource_name = "资源名称";
        /// <summary>
        /// Base of the hyperlink put on the inserted picture; strResID goes both into that
        /// hyperlink and into the InsertRes request.
        /// </summary>
        public string strLinkURL = "";
        public string strResID = "";

        /// <summary>
        /// Guard for the upload-complete step: DoUpload clears it and ChangeProgressBar sets it at
        /// the first 100% report, so later 100% reports for the same upload do nothing.
        /// </summary>
        private bool bFinsh;

        /// <summary>
        /// Native window handle taken from the HwndSource in Window_Loaded; it is IntPtr.Zero
        /// before the window has loaded.
        /// </summary>
        private IntPtr m_windowshandle;
        public IntPtr Handle
        {
            get
            {
                return m_windowshandle;
            }
            internal set
            {
                m_windowshandle = value;
            }
        }

        public SubjectToolPreviewWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pixel bounds from System.Windows.Forms.Screen are turned into WPF device-independent
        /// units by dividing by DPI/96; at 144 DPI the factor is 1.5, so a 1920-pixel-wide screen
        /// is 1280 units wide and a 400-unit window gets Left = (1280 - 400) / 2 = 440.
        /// </summary>
        public static void SetWindowInCenterOwner(Window subWindow, Window parentWindow)   //将子窗口居中的方法
        {
            try
            {
                // Puts a maximized child at the top-left of the parent's screen; the if/else below
                // always assigns Left and Top again afterwards.
                if (subWindow.WindowState == WindowState.Maximized)
                {
                    System.Windows.Forms.Screen s1_Window =
                        System.Windows.Forms.Screen.FromHandle(
                            new System.Windows.Interop.WindowInteropHelper(parentWindow).Handle);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(new
                        System.Windows.Interop.WindowInteropHelper(parentWindow).Handle);
                    double dpiX = (double)g.DpiX / 96;
                    double dpiY = (double)g.DpiY / 96;
                    subWindow.Left = s1_Window.Bounds.Left / dpiX;
                    subWindow.Top = s1_Window.Bounds.Top / dpiY;
                }
                // A maximized parent has no useful Left/Top, so the child is centred on the screen
                // that holds the parent instead of on the parent's own rectangle.
                if (parentWindow.WindowState == WindowState.Maximized)
                {
                    System.Windows.Forms.Screen s1_Window =
                        System.Windows.Forms.Screen.FromHandle(
                            new System.Windows.Interop.WindowInteropHelper(parentWindow).Handle);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(new
                        System.Windows.Interop.WindowInteropHelper(parentWindow).Handle);
                    double dpiX = (double)g.DpiX / 96;
                    double dpiY = (double)g.DpiY / 96;
                    subWindow.Left = s1_Window.Bounds.Left / dpiX + (s1_Window.Bounds.Width / dpiX - subWindow.ActualWidth) / 2;
                    subWindow.Top = s1_Window.Bounds.Top / dpiY + (s1_Window.Bounds.Height / dpiY - subWindow.ActualHeight) / 2;
                }
                else
                {
                    // Centres on the parent window's rectangle, using the ActualWidth/ActualHeight
                    // of both windows.
                    subWindow.Left = parentWindow.Left + (parentWindow.ActualWidth - subWindow.ActualWidth) / 2;
                    subWindow.Top = parentWindow.Top + (parentWindow.ActualHeight - subWindow.ActualHeight) / 2;
                }
            }
            catch (Exception error)
            {
                // Any failure, such as a missing handle or screen, is only logged and the child
                // keeps its position.
                RalvaRia.ObteRix.InfoLog.write("窗体\"" + subWindow.Title + "\"居中方法异常：" + error.Message);
            }
        }

        /// <summary>
        /// Setup order matters: the owner window and border are given to the control, the movie is
        /// loaded, and only then is the control placed in the WindowsFormsHost; failures are logged
        /// and leave control possibly null.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // PresentationSource is available once the window is loaded, which is why the
                // handle is read here and not in the constructor.
                this.Handle = ((System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(this)).Handle;
                m_titlelab.Content = resource_name;
                control = new ShockWaveUserControl();
                control.OwnerWindow = this;
                control.OwnerBorder = m_border;
                control.SetMovie(resource_type, resource_path, "");
                hostform.Child = control;
                this.UpdateLayout();
            }
            catch (Exception error)
            {
                RalvaRia.ObteRix.InfoLog.write("窗体\"资源预览\"加载方法异常：" + error.Message);
            }
        }

        /// <summary>
        /// Reloads the movie with the current resource fields; it throws if called before
        /// Window_Loaded has created control, and nothing here catches that.
        /// </summary>
        public void InintialMovie()   //授课工具的初始化函数
        {
            m_titlelab.Content = resource_name;
            control.SetMovie(resource_type, resource_path, "");
        }

        /// <summary>
        /// Builds the upload payload from the XML the movie returns for "Data". Any missing node or
        /// attribute, or malformed inner XML, throws a NullReferenceException or XmlException that
        /// the outer catch logs, and no upload starts.
        /// </summary>
        private void AddinButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string xmldata = control.GetXmlData("Data");
                // Default role; it stays as student when the Result value is neither "true" nor
                // "false" after lowercasing.
                string login_type = Enumeration.MLPTBTypeCode.MLPTB_STUDENT.ToString();
                XmlDocument xdoc = new XmlDocument();
                XmlDocument innerxdoc = new XmlDocument();
                xdoc.LoadXml(xmldata);
                XmlNode xnode = xdoc.SelectSingleNode("Result");
                string result = xnode.Attributes["value"].Value;
                if (xnode.Attributes["reason"] != null)
                {
                    string reason = xnode.Attributes["reason"].Value;
                }
                // Lowercasing lets "True", "TRUE" and "true" all match the comparison against
                // true.ToString().ToLower() below.
                result = result.ToLower();
                xnode = xdoc.SelectSingleNode("data");
                string innerxml = xnode.InnerText;
                // Parsing the inner text checks that it is well-formed XML before it is embedded;
                // the parsed document itself is only queried once below.
                innerxdoc.LoadXml(innerxml);
                xnode = xdoc.SelectSingleNode("ResultValue");
                string resultvalue = xnode.InnerText;
                xnode = xdoc.SelectSingleNode("ImageSize");
                int width = Convert.ToInt32(xnode.Attributes["width"].Value);
                int height = Convert.ToInt32(xnode.Attributes["height"].Value);

                xnode = innerxdoc.SelectSingleNode("CONTENT");
                string str_content_name = "";
                // "true" selects the student role and "false" the teacher role.
                if (result.Equals(true.ToString().ToLower()))
                {
                    login_type = Enumeration.MLPTBTypeCode.MLPTB_STUDENT.ToString();
                }
                else if (result.Equals(false.ToString().ToLower()))
                {
                    login_type = Enumeration.MLPTBTypeCode.MLPTB_TEACHER.ToString();
                }
                // The inner XML is encoded with the system default ANSI code page and then Base64
                // encoded, so the Data element holds only Base64 characters no matter what the
                // content contains.
                byte[] byte_content = System.Text.Encoding.Default.GetBytes(innerxml);
                string insert_res_content = System.Convert.ToBase64String(byte_content);
                // resource_name is escaped before it is inserted into the markup.
                string xml_str = "<xml><Data>" + insert_res_content + "</Data><user login_type=\"" + login_type + "\" login_fullname=\"" + str_content_name +
                   "\"><resource operation=\"add\" title=\"" + System.Security.SecurityElement.Escape(resource_name) + "\" description=\"" + System.Security.SecurityElement.Escape(resource_name) + "\"/></user></xml>";
                // Each click gets a fresh folder under the TEMP environment variable and a fresh
                // GUID file name; the GUID without extension later becomes the upload id and the
                // storage key.
                string path = Environment.GetEnvironmentVariable("temp") + "\\" + Guid.NewGuid().ToString();
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                directoryInfo.Create();
                string guid_str = Guid.NewGuid().ToString();
                string tempPath = path + "\\" + guid_str + ".dwzy";
                FileStream fileStream = null;
                StreamWriter sw = null;
                // The stream is closed on both paths; a write failure is swallowed, so DoUpload
                // still runs with whatever was written.
                try
                {
                    if (File.Exists(tempPath))
                    {
                        File.Delete(tempPath);
                    }
                    fileStream = new FileStream(tempPath, FileMode.Create);
                    sw = new StreamWriter(fileStream, UTF8Encoding.UTF8);
                    sw.WriteLine(xml_str);
                    sw.Flush();
                    sw.Close();
                    fileStream.Close();
                }
                catch
                {
                    if (sw != null)
                        sw.Close();
                    if (fileStream != null)
                        fileStream.Close();
                }
                string errMsg = string.Empty;
                // DoUpload returns false when the uploader gave back text, and that text is shown
                // to the user.
                if (!DoUpload(tempPath, guid_str, ".dwzy", ref errMsg))
                {
                    RalvaRia.ObteRix.StaticFunctionHelper.MyMessageBox(errMsg, this);
                }
            }
            catch (Exception exception)
            {
                RalvaRia.ObteRix.InfoLog.write("插入资源绘制异常：" + exception.Message);
            }
        }
        /// <summary>
        /// Builds the storage key as s_resource_path/first two chars/filename; for resource path
        /// "res", bucket "b" and "ab12.dwzy" the key is "res/ab/ab12.dwzy" and OssKey is
        /// "/b/res/ab/ab12.dwzy". The filename must have at least two characters or Substring
        /// throws, and the catch returns the info with an empty signature.
        /// </summary>
        private WindowsFormsUpload.Interfaces.OssSignatureInfo GetSingnatrue(string filename, string fileGUID)
        {
            string orignalFileName = filename;
            WindowsFormsUpload.Interfaces.OssSignatureInfo ossSigninfo = new WindowsFormsUpload.Interfaces.OssSignatureInfo();
            ossSigninfo.FileName = orignalFileName;
            string ossKey = ObvoTor.SystemConfigInfo.s_resource_path;
            try
            {
                ossKey = ossKey + "/" + orignalFileName.Substring(0, 2) + "/" + orignalFileName;
                // A leading slash on the key is removed so the bucket name and key are joined by
                // exactly one slash.
                ossSigninfo.OssKey = string.Format("/{0}/{1}", ObvoTor.SystemConfigInfo.s_bucket_name, (ossKey.StartsWith("/") ? ossKey.Substring(1) : ossKey));
                ossSigninfo.FileId = fileGUID;
                ossSigninfo.OssSignature = string.Empty;
                string signatureUrl = string.Empty;
                WindowsFormsUpload.Interfaces.SignatureReturn signature = null;
                string retCode = "";
                string url = ObvoTor.SystemConfigInfo.s_oss_min_signature_url;
                url += "?FileInfos=";
                // FileInfos is a bracketed list of quoted "name|key" entries; only one entry is
                // built here.
                url += "[" +
                       string.Format("\"{0}|{1}\"", ossSigninfo.FileName, ossSigninfo.OssKey) + ",";
                // This drops the trailing comma and then appends "]" and the remaining parameters.
                url = url.Substring(0, url.Length - 1);
                url += "],MEDIATYPE=1&LOGINNAME=";
                // A return code other than 3 is only logged; the code goes on and parses whatever
                // signatureUrl holds.
                if (RalvaRia.ObteRix.WebUtil.get_assign(url, ref signatureUrl, ref retCode, true, false) != 3)
                {
                    RalvaRia.ObteRix.InfoLog.write("上传视音频 - 获取签名串返回值失败。");
                }
                if (WindowsFormsUpload.Interface.GetWebMessage.GetSignatureInfos(signatureUrl, ref signature) != 3)
                {
                    RalvaRia.ObteRix.InfoLog.write("播放视音频 - 解析签名串返回值失败。");
                }
                // Only the first signature entry is used; if parsing failed and signature is null,
                // this throws and the catch keeps OssSignature empty.
                ossSigninfo.OssSignature = signature.SignatureList[0].SignatureDetail;
                ossSigninfo.SignatureTime = signature.SignatureList[0].Date_Time;
            }
            catch (Exception error)
            {
                RalvaRia.ObteRix.InfoLog.write("获取图片签名串异常：" + error.Message + "\r\n" + error.StackTrace);
            }
            return ossSigninfo;
        }
        /// <summary>
        /// Prepares the destination path, signature and host names and uploads tempPath; the
        /// uploader's text is errMsg, empty on success. It resets bFinsh so the next 100% progress
        /// report can trigger insertion.
        /// </summary>
        private bool DoUpload(string tempPath, string localUploadFileId,
            string extention, ref string errMsg)
        {
            string uploadResourceId = string.Empty;
            try
            {
                // destPath follows the same "first two chars/name" layout as the key from
                // GetSingnatrue, and TrimStart lets the extension be passed with or without its
                // dot, so ".dwzy" and "dwzy" both give "id.dwzy".
                string destPath = (ObvoTor.SystemConfigInfo.s_resource_path) + "/" + localUploadFileId.Substring(0, 2) + "/" + localUploadFileId + "." + extention.TrimStart('.');
                string resourceFileName = localUploadFileId + "." + extention.TrimStart('.');
                var ossSigninfo = GetSingnatrue(resourceFileName, localUploadFileId);

                string networkPath = ObvoTor.SystemConfigInfo.s_oss_url;
                // Keeps only what follows the first "//", dropping a scheme prefix, because the
                // uploader takes host names separately from s_prococol.
                if (networkPath.Contains(@"//"))
                {
                    networkPath = networkPath.Substring(networkPath.IndexOf(@"//") + 2);
                }
                string ipPath = ObvoTor.SystemConfigInfo.s_server;
                if (ipPath.Contains(@"//"))
                {
                    ipPath = ipPath.Substring(ipPath.IndexOf(@"//") + 2);
                }
                // Cleared before the upload starts so the 100% report of this upload can run the
                // insertion in ChangeProgressBar.
                this.bFinsh = false;
                uploadResourceId = UpLoadAndDownLoad.DSFileUp.StartUp(new VelvaRix.Interfaces.ChangeProgressBar(this.ChangeProgressBar), ObvoTor.SystemConfigInfo.s_prococol, networkPath, ipPath,
                    ossSigninfo.OssSignature, ossSigninfo.SignatureTime, ObvoTor.SystemConfigInfo.s_bucket_name, ObvoTor.SystemConfigInfo.s_accesskey_id,
                    ObvoTor.UserInfo.s_cookie_message, tempPath, destPath, ObvoTor.SystemConfigInfo.s_isCloud, false, 3);
                errMsg = uploadResourceId;
            }
            catch(Exception e)
            {
                RalvaRia.ObteRix.InfoLog.write("上传文件方法异常：" + e.Message + "\r\n" + e.StackTrace);
            }
            // An exception leaves uploadResourceId empty, so the method then returns true with
            // errMsg unchanged.
            return string.IsNullOrEmpty(uploadResourceId);
        }
        //显示进度条方法
        public void ChangeProgressBar(string total, double value)
        {
            // All work is posted to the window's Dispatcher at Background priority, so the UI,
            // bFinsh and PowerPoint are touched from the UI thread whatever thread reports
            // progress.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Threading.ThreadStart(delegate ()
            {
                try
                {
                    if (value == 100 && !this.bFinsh)
                    {
                        this.bFinsh = true;
                        string errMsg = string.Empty;
                        string strResourceId = InsertRes(total, ref errMsg);
                        // An empty id means registration failed and errMsg holds the reason; the
                        // window stays open.
                        if (string.IsNullOrEmpty(strResourceId))
                        {

                            RalvaRia.ObteRix.StaticFunctionHelper.MyMessageBox(errMsg, this);
                        }
                        else
                        {
                            Microsoft.Office.Interop.PowerPoint.Shapes shapes = null;
                            try
                            {
                                bool b = false;
                                // A new presentation is added when PowerPoint has none or when no
                                // PPTUserControl is among the tab's controls.
                                foreach (var items in PelleMexWindow.tab.list_Control)
                                {
                                    if (items is PelleMex.DSPLPPT.PPTUserControl)
                                    {
                                        b = true;
                                    }
                                }
                                if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !b)
                                {
                                    PelleMexWindow.tab.pptApp.Presentations.Add(Microsoft.Office.Core.MsoTriState.msoTrue);
                                }
                                Microsoft.Office.Interop.PowerPoint.Presentation pres = null;
                                // The presentation of the current PPT tab is preferred, with the
                                // application's active presentation as the fallback.
                                if (PelleMexWindow.tab.cur_control is PelleMex.DSPLPPT.PPTUserControl)
                                {
                                    pres = (PelleMexWindow.tab.cur_control as PelleMex.DSPLPPT.PPTUserControl).Pres;
                                }
                                else
                                {
                                    pres = PelleMexWindow.tab.pptApp.ActivePresentation;
                                }
                                // An empty presentation gets a title-layout slide at position 1
                                // and the shapes it starts with are cleared from the front.
                                if (pres.Slides.Count == 0)
                                {
                                    Microsoft.Office.Interop.PowerPoint.Slide firstslide = pres.Slides.Add(1, Microsoft.Office.Interop.PowerPoint.PpSlideLayout.ppLayoutTitle);
                                    firstslide.Select();
                                    shapes = firstslide.Shapes;
                                    // Deletes the first shape again and again while it reports
                                    // msoShapeNotPrimitive, stopping at the first one that does
                                    // not or when the slide is empty.
                                    while (shapes.Count > 0)
                                    {
                                        Microsoft.Office.Interop.PowerPoint.Shape shape1 = firstslide.Shapes[1];
                                        if (shape1.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                                        {
                                            break;
                                        }
                                        shape1.Delete();
                                    }
                                    firstslide.Select();
                                }
                                else
                                {
                                    Microsoft.Office.Interop.PowerPoint.Slide slide = null;
                                    try
                                    {
                                        // Uses the slide selected in the first document window; if
                                        // there is no usable selection the exception sends it to
                                        // slide 1.
                                        int slide_id = pres.Windows[1].Selection.SlideRange.SlideIndex;
                                        slide = pres.Slides[slide_id];
                                        shapes = pres.Windows[1].Selection.SlideRange.Shapes;
                                    }
                                    catch (Exception)
                                    {
                                        slide = pres.Slides[1];
                                        slide.Select();
                                    }
                                    // shapes is always reset to the whole slide's shapes here,
                                    // replacing the selection's shapes read above.
                                    shapes = slide.Shapes;
                                    while (shapes.Count > 0)
                                    {
                                        Microsoft.Office.Interop.PowerPoint.Shape shape1 = slide.Shapes[1];
                                        if (shape1.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                                        {
                                            break;
                                        }
                                        shape1.Delete();
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Starting size of the picture; both are passed by ref, so
                            // GenerateImage may replace them before they size the inserted
                            // picture.
                            int width = 100;
                            int height = 30;
                            string imagepath = Environment.GetEnvironmentVariable("temp") + "\\" + Guid.NewGuid().ToString();
                            DirectoryInfo directoryInfo = new DirectoryInfo(imagepath);
                            directoryInfo.Create();
                            imagepath = imagepath + "\\" + Guid.NewGuid().ToString() + ".gif";
                            RalvaRia.ObteRix.StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_subjecttools, this.resource_name, imagepath, ref width, ref height);

                            // The picture is placed at the slide origin with the size that
                            // GenerateImage returned.
                            Microsoft.Office.Interop.PowerPoint.Shape shape = VSTOEditer.OfficeEdit.AddPictureToPPT(shapes, imagepath, new Rect(new System.Windows.Size(width, height)));
                            // Clicking the picture opens the hyperlink; for strResID "R1" and
                            // resource id "X9" the address ends in "?resid=R1&resname=X9".
                            Microsoft.Office.Interop.PowerPoint.ActionSetting action = shape.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick];
                            action.Action = Microsoft.Office.Interop.PowerPoint.PpActionType.ppActionNamedSlideShow;
                            action.Hyperlink.Address =
                                this.strLinkURL + "?resid=" + this.strResID + "&resname=" + strResourceId;
                            // The window closes only after a successful insertion.
                            this.Close();
                        }
                    }
                }
                catch (Exception error)
                {
                    RalvaRia.ObteRix.InfoLog.write("授课工具插入课件异常：" + error.Message + "\r\n" + error.StackTrace);
                }
            }));
        }
        /// <summary>
        /// Registers the uploaded file with the lesson service and returns its resource id, or ""
        /// on any failure. errMsg is never left empty: if no step set it, the final check fills in
        /// a generic message even on success, so callers must test the returned id, not errMsg.
        /// </summary>
        private string InsertRes(string datafile, ref string errMsg)
        {
            string strReourceIdResult = "";
            string strResourceName = resource_name;
            StringBuilder send = new StringBuilder();
            // LastIndexOf returns -1 when datafile has no "/", so the Substring below then keeps
            // the whole string.
            int datafile_begin = datafile.LastIndexOf("/");
            int datafile_begin2 = datafile.LastIndexOf(".");
            string insert_res_name = datafile.Substring(datafile_begin + 1);
            string insert_res_type = ".swf";
            string postParam = string.Empty;
            string url = string.Empty;
            string retMessge = string.Empty;
            object message = null;
            // The request body is these pieces concatenated in this exact order with no separator
            // added between appends, so reordering or dropping an append changes the body the
            // service receives.
            send.Append("insertRes");
            // Text fields are UTF-8 bytes in Base64 with every "/" replaced by "|".
            send.Append(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(insert_res_name)).Replace("/", "|"));
            send.Append("！2");
            send.Append("20#31#因为素材库体验版中没有旧平台课件数据，所以是学生端代替了更新");
            send.Append("365");
            send.Append(strResID);
            // Drops the last four characters of the file name and uppercases the rest; a name
            // shorter than four characters throws, and ChangeProgressBar's catch logs it.
            send.Append("02" + insert_res_name.Substring(0, insert_res_name.Length - 4).ToUpper());
            send.Append("02" + insert_res_type);
            send.Append("14" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ObvoTor.UserInfo.s_person_name)).Replace("/", "|"));
            send.Append("10" + ObvoTor.UserInfo.s_person_id);
            send.Append("14");
            send.Append("True11" + ObvoTor.UserInfo.s_identity_id);
            send.Append("111");
            send.Append("101");
            send.Append("1");
            send.Append("4");
            send.Append("1");
            postParam = send.ToString();
            send.Clear();
            url = ObvoTor.SystemConfigInfo.s_server + "KS_APPSVR/Services/DSMobileLessonPrepareService.asmx";
            // A non-zero return from WebMessageEx means the request failed; errMsg then comes from
            // WebMessageEx and is only logged here.
            if (WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(url,
                ObvoTor.UserInfo.s_cookie_message, ref retMessge,
                ref errMsg, "/DSMobileLessonPrepareService.asmx/InsertRes",
                postParam, false, 10000, "utf-8", string.Empty) != 0)
            {
                RalvaRia.ObteRix.InfoLog.write("上传存储资源方法-InsertRes请求失败：" + errMsg + "\r\n URL:" + url + "\r\n 请求参数：" + postParam + "\r\n 返回信息：" + retMessge);
            }
            else if (string.IsNullOrEmpty(retMessge))
            {
                errMsg = string.Format("存储资源返回空数据。");
                RalvaRia.ObteRix.InfoLog.write("上传存储资源方法-InsertRes返回空数据：" + errMsg + "\r\n URL:" + url + "\r\n 请求参数：" + postParam + "\r\n 返回信息：" + retMessge);
            }
            else if (WindowsFormsUpload.Utils.SerializeUtils.Serialize(retMessge.Trim(), typeof(PelleMex.DSPLWindow.InsertResourceResult), ref message, ref errMsg) != 0)
            {
                RalvaRia.ObteRix.InfoLog.write("上传存储资源方法-InsertRes序列化结果失败。" + "\r\n URL:" + url + "\r\n 请求参数：" + postParam + "\r\n 返回信息：" + retMessge);
            }
            else
            {
                PelleMex.DSPLWindow.InsertResourceResult info = message as PelleMex.DSPLWindow.InsertResourceResult;
                if (info == null)
                {
                    errMsg = string.Format("存储资源返回空结果。");
                    RalvaRia.ObteRix.InfoLog.write("上传存储资源方法-InsertRes返回空结果。");
                }
                else
                {
                    // A result that reports no success gives an error message instead of a
                    // resource id.
                    if (!info.Success)
                    {
                        RalvaRia.ObteRix.InfoLog.write("上传存储资源方法-InsertRes返回失败。" + info.Success.ToString() + "\r\n URL:" + url + "\r\n 请求参数：" + postParam + "\r\n 返回信息：" + retMessge);
                        errMsg = string.Format("存储资源返回空结果。");
                    }
                    else
                    {
                        strReourceIdResult = info.ResourceInfoId;
                    }
                }
            }
            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = string.Format("上传存储资源-InsertRes未知错误。");
            }
            return strReourceIdResult;
        }

        //生成图片方法
        private string getPictureFile(string imgStr)
        {
            string imgFilePath = "";
            try
            {
                byte[] arr = Convert.FromBase64String(imgStr.Replace("data:image/png;base64,", ""));
                imgFilePath = Environment.GetEnvironmentVariable("temp") + "\\" + Guid.NewGuid().ToString() + ".png";
                // FileMode.CreateNew throws if the file exists; the fresh GUID name makes that
                // unlikely.
                FileStream fs = new FileStream(imgFilePath, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(arr);
                bw.Flush();
                bw.Close();
                fs.Close();
            }
            catch (Exception exception)
            {
                RalvaRia.ObteRix.InfoLog.write("图片文件方法异常：" + exception.Message);
            }
            return imgFilePath;
        }

        /// <summary>
        /// Hides the window rather than minimizing it, so it leaves the screen but stays alive.
        /// </summary>
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)  //最小化点击事件
        {
            this.Hide();
        }

        #region 最大化点击事件
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }
        // 最大化或回复窗口
        private void MaximizeOrRestore()
        {
            try
            {
                if (WindowState != WindowState.Maximized)
                {
                    WindowState = WindowState.Maximized;
                    m_maxpath.Data = (Geometry)FindResource("restore_normal");
                    m_maxpath1.Data = (Geometry)FindResource("restore_normal");
                    m_maxpath2.Data = (Geometry)FindResource("restore_normal");
                    popup_qhyhtable.IsOpen = true;
                    popup_qhyhtable1.IsOpen = true;
                }
                else
                {
                    WindowState = WindowState.Normal;
                    m_maxpath.Data = (Geometry)FindResource("maximize_normal");
                    m_maxpath1.Data = (Geometry)FindResource("maximize_normal");
                    m_maxpath2.Data = (Geometry)FindResource("maximize_normal");
                    popup_qhyhtable.IsOpen = false;
                    popup_qhyhtable1.IsOpen = false;
                }
            }
            catch (Exception error)
            {
                RalvaRia.ObteRix.InfoLog.write("窗体最大化事件异常：" + error.Message);
            }
        }
        #endregion

        /// <summary>
        /// DragMove throws unless the left button is down, hence the state check; it is skipped
        /// while maximized.
        /// </summary>
        private void m_titlelab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)   //窗口拖动事件
        {
            try
            {
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    if (WindowState != WindowState.Maximized)
                    {
                        DragMove();
                    }
                }
            }
            catch (Exception error)
            {
                RalvaRia.ObteRix.InfoLog.write("资源预览窗体左键事件异常：" + error.Message);
            }
        }

        private void OnClick_Close(object sender, RoutedEventArgs e)
        {
            try
            {
                // Before closing, keyboard focus is handed to the main window through its native
                // handle, but only when it exists and is visible.
                if (RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow != null && RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Visibility == System.Windows.Visibility.Visible)
                {
                    RalvaRia.WindowsAPI.Win32APIS.SetFocus(RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_mainwindow.Handle);
                }
                this.Close();
            }
            catch (Exception error)
            {
                RalvaRia.ObteRix.InfoLog.write("资源预览窗体关闭事件异常：" + error.Message);
            }
        }

        /// <summary>
        /// Every close, from the button or elsewhere, goes through Dispose.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.Dispose();
        }

        #region IDisposable
        bool m_isdisposed = false;
        public bool IsDisposed
        {
            get
            {
                return m_isdisposed;
            }
            private set
            {
                m_isdisposed = value;
            }
        }
        /// <summary>
        /// The cleanup is queued from a task onto the Dispatcher at Background priority, so it runs
        /// after the current Closing handler has returned. IsDisposed becomes true only when that
        /// queued work runs, even if releasing the Flash control failed.
        /// </summary>
        public void Dispose()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate ()
                {
                    try
                    {
                        if (control != null)
                        {
                            // Releases the hosted Flash control before the forced collections in
                            // the finally block.
                            this.control.axShockwaveFlash1.Dispose();
                            GC.SuppressFinalize(this.control.axShockwaveFlash1);
                        }
                    }
                    catch (Exception error)
                    {
                        RalvaRia.ObteRix.InfoLog.write("课件资源窗体 - 销毁事件异常 - Dispose - error：" + error.Message);
                    }
                    finally
                    {
                        GC.SuppressFinalize(this);
                        GC.Collect();
                        // Collect, wait for pending finalizers, then collect again, so objects
                        // freed by finalizers are reclaimed in the second pass.
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                        IsDisposed = true;
                    }
                }));
            });
        }
        #endregion

        /// <summary>
        /// 弹出输入框跟随窗体的大小和位置移动
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                // A Popup does not follow its window on its own, so the non-public
                // Popup.UpdatePosition is called by reflection on each open popup; if the method
                // is missing, the exception is swallowed and the popup stays where it was.
                if (popup_qhyhtable.IsOpen)
                {
                    typeof(Popup).GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup_qhyhtable, null);
                }
                if (popup_qhyhtable1.IsOpen)
                {
                    typeof(Popup).GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup_qhyhtable1, null);
                }
            }
            catch { }
        }

        /// <summary>
        /// 弹出输入框跟随窗体的大小和位置移动
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Same repositioning as in Window_LocationChanged, run when the window is resized.
                if (popup_qhyhtable.IsOpen)
                {
                    typeof(Popup).GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup_qhyhtable, null);
                }
                if (popup_qhyhtable1.IsOpen)
                {
                    typeof(Popup).GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup_qhyhtable1, null);
                }
            }
            catch { }
        }
    }
}
