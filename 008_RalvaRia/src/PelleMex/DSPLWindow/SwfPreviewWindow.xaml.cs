/*
 * Previews a Flash or video resource in a borderless window and turns it into a clickable picture
 * on a PowerPoint slide. Window_Loaded hosts a PreShockWaveUserControl, which plays the movie and
 * later supplies the status and result XML that AddinButton_Click reads. AddinButton_Click wraps
 * that data in a JSON text file under %tmp%, requests an OSS signature and clears bFinsh.
 * ChangeProgressBar then waits for a report of 100: it registers the resource with the server,
 * finds or creates a target slide and adds an image whose click action carries a joined link.
 * Closing the window schedules disposal of the Flash ActiveX control on the dispatcher, then
 * forces garbage collection.
 */
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Web;
using System.Threading;
using System.IO;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.VSTOEditer;
using RalvaRia.ObvoTor;
using System.Xml;
using WindowsFormsUpload.Interface;
using WindowsFormsUpload.Utils;
using RalvaRia.WindowsAPI;
using System.Threading.Tasks;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.CalteLor;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// SwfPreviewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SwfPreviewWindow : Window, IDisposable
    {
        /// <summary>
        /// Created in Window_Loaded, so InintialMovie and AddinButton_Click need the window to have
        /// loaded first; asyncDispose2 checks it for null before releasing the Flash control.
        /// </summary>
        public PreShockWaveUserControl control;
        /// <summary>
        /// resource_type, resource_path and resource_name must be set before the window loads,
        /// because Window_Loaded passes them to SetMovie1 and shows the name in the title.
        /// </summary>
        public SourceType resource_type;
        public string resource_path;
        public string resource_name;
        /// <summary>
        /// strLinkURL and strResID become the first two "|"-separated parts of the inserted
        /// picture's click hyperlink; strResID is also the "ID" field that InsertRes posts.
        /// </summary>
        public string strLinkURL;
        public string strResID;
        public double x_scale;
        public double y_scale;

        /// <summary>
        /// Set in Window_Loaded from the HwndSource, and used there to find the screen that limits
        /// MaxHeight.
        /// </summary>
        public IntPtr Handle { get; internal set; }

        public SwfPreviewWindow()
        {
            // Starting these at empty strings means the JSON payload and the hyperlink never
            // contain the text "null".
            resource_name = "";
            strLinkURL = "";
            strResID = "";
            this.InitializeComponent();
        }

        /// <summary>
        /// 使窗口在所在的屏幕居中
        /// </summary>
        /// <param name="subWindow">子窗口</param>
        /// <param name="parentWindow">父窗口</param>
        public static void SetWindowInCenterOwner(Window subWindow, Window parentWindow)
        {
            // Any failure while reading handles, DPI or sizes is logged and the sub-window keeps
            // its current position.
            try
            {
                if (subWindow.WindowState == System.Windows.WindowState.Maximized)
                {
                    // Both the screen and the DPI come from the parent's window handle, so the
                    // sub-window lands on the parent's monitor.
                    System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(parentWindow).Handle);
                    System.Drawing.Graphics gD = System.Drawing.Graphics.FromHwnd(new System.Windows.Interop.WindowInteropHelper(parentWindow).Handle);
                    //高,宽比例
                    double wRatio = gD.DpiX / 96;
                    // Screen bounds are in device pixels and WPF positions are in 96-DPI units: at
                    // DpiX 144 the ratio is 1.5, so a screen left of 1920 px becomes Left 1280.
                    double hRatio = gD.DpiY / 96;
                    subWindow.Left = screen.Bounds.Left / wRatio;
                    subWindow.Top = screen.Bounds.Top / hRatio;
                }
                // Centering uses ActualWidth and ActualHeight, so both windows must already be
                // laid out; a parent with Left 100 and width 800 and a child of width 400 give the
                // child Left 100 + (800 - 400) / 2 = 300.
                if (parentWindow.WindowState == WindowState.Maximized)
                {
                    //子窗口居于父窗口中心位置
                    subWindow.Left = parentWindow.Left + (parentWindow.ActualWidth - subWindow.ActualWidth) / 2;
                    subWindow.Top = parentWindow.Top + (parentWindow.ActualHeight - subWindow.ActualHeight) / 2;
                }
                else
                {
                    //子窗口居于父窗口中心位置
                    subWindow.Left = parentWindow.Left + (parentWindow.ActualWidth - subWindow.ActualWidth) / 2;
                    subWindow.Top = parentWindow.Top + (parentWindow.ActualHeight - subWindow.ActualHeight) / 2;
                }
            }
            catch (Exception save)
            {
                InfoLog.write("SwfPreviewWindow 008 : " + save.Message, true);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The HWND exists only once the window has a presentation source, which is why it
                // is read in Loaded rather than in the constructor.
                Handle = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(this)).Handle;
                m_titlelab.Content = resource_name;
                control = new PreShockWaveUserControl();
                control.OwnerWindow = this;
                control.OwnerBorder = m_border;
                // Hosts the movie control inside the Windows Forms host and gives it this window
                // and m_border, so the control can refer back to them.
                control.SetMovie1(resource_type, resource_path, "");
                hostform.Child = control;
                //设置最大高度
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(Handle);
                // The height is capped at the monitor's working area, divided by the global
                // s_scale factor: a 1040 px working area with s_scale 1.25 gives a MaxHeight of
                // 832.
                this.MaxHeight = screen.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                this.UpdateLayout();
            }
            catch (Exception save)
            {
                InfoLog.write("SwfPreviewWindow 0099 : " + save.Message, true);
            }
        }

        /// <summary>
        /// Reloads the title and movie from the current resource fields; it throws if called before
        /// Window_Loaded has created control.
        /// </summary>
        public void InintialMovie()
        {
            m_titlelab.Content = resource_name;
            control.SetMovie1(resource_type, resource_path, "");
        }

        /// <summary>
        /// 素材添加到目录下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddinButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Despite its name, the text from the control is parsed as XML, not JSON.
                string jsonTxt = control.GetXmlData("jsonTxt");
                string strHtmlAndFlv = Constant.conversionswf;

                XmlDocument jsonDoc = new XmlDocument();
                XmlDocument xmlDoc = new XmlDocument();
                jsonDoc.LoadXml(jsonTxt);
                // Nodes are found with relative XPath from the document; if any of status, result,
                // parameters or windowSize is missing, the dereference throws and the whole click
                // is logged at 0016 without uploading.
                XmlNode objnode = jsonDoc.SelectSingleNode("status");

                string type = objnode.Attributes["code"].Value;

                string resName = string.Empty;
                if (objnode.Attributes["message"] != null)
                {
                    resName = objnode.Attributes["message"].Value;
                }
                // The code attribute is compared in lower case: "swf" picks
                // Constant.conversionswf, "video" picks Constant.videoswf, and any other value
                // keeps the conversionswf default set above.
                type = type.ToLower();

                objnode = jsonDoc.SelectSingleNode("result");
                string strContent = objnode.InnerText;


                // The result node's inner text must itself be a well-formed XML document, or
                // LoadXml throws.
                xmlDoc.LoadXml(strContent);
                objnode = jsonDoc.SelectSingleNode("parameters");
                string strValue = objnode.InnerText;
                objnode = jsonDoc.SelectSingleNode("windowSize");
                int width = Convert.ToInt32(objnode.Attributes["width"].Value);
                int height = Convert.ToInt32(objnode.Attributes["height"].Value);

                objnode = xmlDoc.SelectSingleNode("Swf");

                string value = "0";
                if (type.Equals("swf"))
                {
                    strHtmlAndFlv = Constant.conversionswf;
                }
                else if (type.Equals("video"))
                {
                    strHtmlAndFlv = Constant.videoswf;
                }
                // The raw result XML is encoded with the system default code page before Base64,
                // so the receiver must decode it with the same encoding.
                string strpath = Convert.ToBase64String(Encoding.Default.GetBytes(strContent));

                // Hand-built JSON: Renamevalue is emitted as the bare number 0, and resource_name
                // fills both Resname and strSRC.
                string totalxml = "{\"Respath\":\"" + strpath
                    + "\",\"Restype\":\"" + strHtmlAndFlv
                    + "\",\"Renamevalue\":" + value
                    + "" + ",\"Resname\":\"" + resource_name
                    + "\",\"strSRC\":\"" +resource_name + "\"}";

                // Each click gets its own GUID-named folder under %tmp%, so earlier payload files
                // are never overwritten.
                string TempPath = Environment.GetEnvironmentVariable("tmp") + "\\" + Guid.NewGuid().ToString();

                DirectoryInfo tempdic = new DirectoryInfo(TempPath);
                tempdic.Create();

                string localUploadFileId = Guid.NewGuid().ToString();

                string localUploadFilePath;
                localUploadFilePath = TempPath + "\\" + localUploadFileId + ".txt";

                FileStream fs = null;
                StreamWriter sw = null;
                // A write failure closes whatever streams were opened and is otherwise ignored, so
                // DoUpload still runs with the path even if the file is incomplete.
                try
                {
                    if (File.Exists(localUploadFilePath))
                    {
                        File.Delete(localUploadFilePath);
                    }
                    fs = new FileStream(localUploadFilePath, FileMode.Create);
                    // Encoding.UTF8 makes the StreamWriter write a byte-order mark ahead of the
                    // JSON line.
                    sw = new StreamWriter(fs, Encoding.UTF8);
                    sw.WriteLine(totalxml);
                    sw.Flush();
                    sw.Close();
                    fs.Close();
                }
                catch
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }

                string errMsg = "";
                // "PICTURE" is used as the file extension, so the object key becomes
                // "<guid>.PICTURE"; a false result shows errMsg to the user.
                if (!DoUpload(localUploadFilePath, localUploadFileId, "PICTURE", ref errMsg))
                {
                    StaticFunctionHelper.MyMessageBox(errMsg, this);
                }

            }
            catch (Exception save)
            {
                InfoLog.write("SwfPreviewWindow 0016 : " + save.Message, true);
            }

        }

        /// <summary>
        /// Builds the OSS key for a file and asks the server for an upload signature; any failure
        /// is logged and the object is returned with whatever fields were filled, possibly an empty
        /// signature.
        /// </summary>
        private WindowsFormsUpload.Interfaces.OssSignatureInfo GetSingnatrue(string filename, string fileGUID)
        {
            string strFileName = filename;
            WindowsFormsUpload.Interfaces.OssSignatureInfo ossSignInfo = new WindowsFormsUpload.Interfaces.OssSignatureInfo();
            ossSignInfo.FileName = strFileName;
            string m_oss_path = SystemConfigInfo.s_resource_path;
            try
            {
                // The first two characters of the file name become a subfolder: for
                // "3f2a....PICTURE" under s_resource_path "/res", the path is
                // "/res/3f/3f2a....PICTURE".
                string levelnum = strFileName.Substring(0, 2);
                m_oss_path = m_oss_path + "/" + levelnum + "/" + strFileName;

                // A leading slash on the path is dropped so the key has only one separator after
                // the bucket: "/bucket/res/3f/3f2a....PICTURE".
                ossSignInfo.OssKey = string.Format("/{0}/{1}", SystemConfigInfo.s_bucket_name, (m_oss_path.StartsWith("/") ? m_oss_path.Substring(1) : m_oss_path));

                ossSignInfo.FileId = fileGUID;
                ossSignInfo.OssSignature = string.Empty;
                string responseFromServer = string.Empty;
                WindowsFormsUpload.Interfaces.SignatureReturn signatureObj = null;

                string statusDesc = "";

                //请求授权
                string request =
                    Constant.GET_SIGNATURE_URL;
                request += string.Empty + string.Format(
                    Constant.GET_SIGNATURE_BODY,
                    ossSignInfo.FileName, ossSignInfo.OssKey) +
                    Constant.GET_SIGNATURE_PARAM;
                // Removes the last character of URL plus formatted body plus parameter suffix
                // before the closing part is appended.
                request = request.Substring(0, request.Length - 1);
                request += Constant.GET_SIGNATURE_END;
                // A non-normal status is only logged, and the code goes on to parse whatever
                // response came back.
                if (WebUtil.get_assign(request, ref responseFromServer, ref statusDesc) !=
                    (int)ResponseStateCode.Normal_Response)
                {
                    InfoLog.write("Web请求授权失败,执行的URL为:", true);
                }
                if (GetWebMessage.GetSignatureInfos(responseFromServer,
                   ref signatureObj) != (int)ResponseStateCode.Normal_Response)
                {
                    InfoLog.write("获取授权Json字符串序列化失败,,返回的授权信息为", true);
                }
                // If parsing left signatureObj null or its SignatureList empty, this throws and
                // the catch below logs it, leaving OssSignature empty.
                ossSignInfo.OssSignature =
                    signatureObj.SignatureList[0].SignatureDetail;
                ossSignInfo.SignatureTime =
                    signatureObj.SignatureList[0].Date_Time;
            }
            catch (Exception save)
            {
                InfoLog.write("SwfPreviewWindow 0017 : " + save.Message + "/r/n" + save.StackTrace, true);
            }
            return ossSignInfo;
        }

        private bool DoUpload(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            string returnId = "";
            try
            {
                string fromFile = tempPath;
                // filePath and objkey share the GUID: "ab12...-..." with extension "PICTURE" gives
                // "ab/ab12....PICTURE" and "ab12....PICTURE".
                string filePath = localUploadFileId.Substring(0, 2) + "/" + localUploadFileId + "." + extention;
                string objkey = localUploadFileId + "." + extention;

                WindowsFormsUpload.Interfaces.OssSignatureInfo osi = GetSingnatrue(objkey, localUploadFileId);

                string showFilePath = SystemConfigInfo.s_oss_url;

                if (showFilePath.Contains("//"))
                {
                    showFilePath = showFilePath.Substring(showFilePath.IndexOf("//") + 2);
                }

                string cmPath = SystemConfigInfo.s_server;
                if (cmPath.Contains("//"))
                {
                    cmPath = cmPath.Substring(cmPath.IndexOf("//") + 2);
                }

                // Clearing bFinsh re-arms ChangeProgressBar, so the next report of 100 runs the
                // insert step once.
                bFinsh = false;
            }
            catch (Exception save)
            {
                InfoLog.write("SwfPreviewWindow 0018 : " + save.Message + "/r/n" + save.StackTrace, true);
            }
            // returnId is never assigned here, so this returns true whether or not the steps above
            // threw.
            return string.IsNullOrEmpty(returnId);
        }

        /// <summary>
        /// A one-shot guard: ChangeProgressBar sets it when it starts the insert, and DoUpload
        /// clears it.
        /// </summary>
        private bool bFinsh = false;
        /// <summary>
        /// 修改进度条
        /// </summary>
        /// <param name="total"></param>
        /// <param name="value"></param>
        public void ChangeProgressBar(string total, double value)
        {
            // The work is queued on the window's dispatcher at Background priority, so the method
            // can be called from any thread while PowerPoint and WPF objects are touched only on
            // the UI thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (ThreadStart)(delegate()
            {
                try
                {
                    // Only an exact value of 100 with the guard clear does anything; later reports
                    // of 100 are ignored until DoUpload clears bFinsh again.
                    if (value == 100 && !bFinsh)
                    {
                        bFinsh = true;
                        string errMsg = string.Empty;
                        // total is passed as the uploaded file's path; an empty resource ID stops
                        // the insert with a message and leaves the window open.
                        string InsertResID = InsertRes(total, ref errMsg);
                        if (string.IsNullOrEmpty(InsertResID))
                        {
                            StaticFunctionHelper.MyMessageBox(errMsg, this);
                            return;
                        }

                        Microsoft.Office.Interop.PowerPoint.Shapes curShapes = null;
                        try
                        {
                            bool bnew = false;
                            // bnew records whether any tab in PelleMexWindow.tab holds a
                            // PPTUserControl.
                            foreach (UserControl uc in PelleMexWindow.tab.list_Control)
                            {
                                if (uc is PPTUserControl)
                                {
                                    bnew = true;
                                }
                            }
                            // A new visible presentation is added when PowerPoint has none open or
                            // no tab holds a PPTUserControl.
                            if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !bnew)
                            {
                                PelleMexWindow.tab.pptApp.Presentations.Add(Microsoft.Office.Core.MsoTriState.msoTrue);
                            }
                            Microsoft.Office.Interop.PowerPoint.Presentation pres = null;
                            // The current tab's own presentation is preferred, and PowerPoint's
                            // active presentation is the fallback.
                            if (PelleMexWindow.tab.cur_control is PPTUserControl)
                            {
                                pres = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                            }
                            else
                            {
                                pres = PelleMexWindow.tab.pptApp.ActivePresentation;
                            }

                            // An empty deck gets a title-layout slide at position 1, and that
                            // slide's shapes become the target.
                            if (pres.Slides.Count == 0)
                            {
                                Microsoft.Office.Interop.PowerPoint.Slide oneSlide = pres.Slides.Add(1, Microsoft.Office.Interop.PowerPoint.PpSlideLayout.ppLayoutTitle);
                                oneSlide.Select();
                                curShapes = oneSlide.Shapes;

                                // Always deletes shape 1, so the next shape moves up; deletion
                                // stops at the first shape whose AutoShapeType is not
                                // msoShapeNotPrimitive, or when the slide is empty.
                                while (curShapes.Count > 0)
                                {

                                    Microsoft.Office.Interop.PowerPoint.Shape sh = oneSlide.Shapes[1];
                                    if (sh.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        sh.Delete();
                                    }
                                }
                                oneSlide.Select();
                            }
                            else
                            {
                                Microsoft.Office.Interop.PowerPoint.Slide objslide = null;
                                try
                                {
                                    // Uses the slide selected in the presentation's first window;
                                    // with no window or no slide selection this throws and slide 1
                                    // is chosen and selected.
                                    int curSlideID = pres.Windows[1].Selection.SlideRange.SlideIndex;
                                    objslide = pres.Slides[curSlideID];
                                    curShapes = pres.Windows[1].Selection.SlideRange.Shapes;
                                }
                                catch (Exception)
                                {
                                    objslide = pres.Slides[1];
                                    objslide.Select();
                                }
                                // Whichever path picked the slide, its full Shapes collection
                                // becomes the target, replacing the selection's shapes taken
                                // above.
                                curShapes = objslide.Shapes;
                                while (curShapes.Count > 0)
                                {
                                    Microsoft.Office.Interop.PowerPoint.Shape sh = objslide.Shapes[1];
                                    if (sh.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        sh.Delete();
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }


                        // Starting size of the label image; both are passed by ref, so the values
                        // GenerateImage leaves in them size the inserted picture.
                        int width = 100;
                        int height = 30;

                        string strImageFilePath = "";
                        strImageFilePath = Environment.GetEnvironmentVariable("tmp") + "\\" + Guid.NewGuid().ToString();

                        DirectoryInfo tempdic = new DirectoryInfo(strImageFilePath);
                        tempdic.Create();
                        strImageFilePath = strImageFilePath + "\\" + Guid.NewGuid().ToString() + ".png";
                        // Draws the resource name onto the dspl_subjecttools resource image and
                        // saves it as a PNG in its own GUID folder under %tmp%.
                        StaticFunctionHelper.GenerateImage(global::RalvaRia.Properties.Resources.dspl_subjecttools, resource_name, strImageFilePath, ref width, ref height);
                        var iss = OfficeEdit.AddPictureToPPT(curShapes, strImageFilePath, new Rect(new System.Windows.Size(width, height)));

                        // The click action is set to ppActionNamedSlideShow, and the hyperlink
                        // address joins three values with "|": link "u", resource ID "12" and new
                        // ID "34" give "u|12|34".
                        iss.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Action = Microsoft.Office.Interop.PowerPoint.PpActionType.ppActionNamedSlideShow;
                        iss.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.Address = strLinkURL
                            + "|" + strResID
                            + "|" + InsertResID;

                        // Closing the window after a successful insert also starts disposal
                        // through Window_Closing.
                        this.Close();
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("SwfPreviewWindow 0012 :" + ex.Message + "/r/n" + ex.StackTrace, true);
                }

            }));

        }

        /// <summary>
        /// Posts a resource record for an uploaded file and returns the server's ResourceInfoId, or
        /// an empty string with errMsg set on any failure.
        /// </summary>
        private string InsertRes(string datafile, ref string errMsg)
        {
            string sResourceInfoId = "";
            string RestypeValue = resource_name;

            StringBuilder str = new StringBuilder();
            // The object key is the text after the last "/": "a/b/ab12.png" gives "ab12.png"; with
            // no "/", LastIndexOf returns -1 and the whole string is kept.
            int index = datafile.LastIndexOf("/");
            int lastdot = datafile.LastIndexOf(".");
            string fileobjkey = datafile.Substring(index + 1);
            string TypeClass = "PICTURE";
            string pParam = string.Empty;
            string sResponseJson = string.Empty;
            string sUrl = string.Empty;

            object dat = null;

            // Path and Owner are sent as UTF-8 Base64 with "+" turned into %2B, so a form-style
            // decoder does not read the plus sign as a space.
            str.Append(@"{""Path"":" + @"""" + Convert.ToBase64String(Encoding.UTF8.GetBytes(fileobjkey)).Replace("+", "%2B") + @"""" + ",");
            str.Append(@"""SRCType"":" + @"""" + @"""" + ",");
            str.Append(@"""SRCSpecification"":" + @"""" + @"""" + ",");
            str.Append(@"""ID"":" + @"""" + strResID + @"""" + ",");
            // Name drops the last four characters of the key and upper-cases the rest, so
            // "ab12.png" becomes "AB12"; a key shorter than four characters throws, and
            // ChangeProgressBar logs it.
            str.Append(@"""Name"":" + @"""" + fileobjkey.Substring(0, fileobjkey.Length - 4).ToUpper() + @"""" + ",");
            str.Append(@"""TypeClass"":" + @"""" + TypeClass + @"""" + ",");
            str.Append(@"""Owner"":" + @"""" + Convert.ToBase64String(Encoding.UTF8.GetBytes(UserInfo.s_person_name)).Replace("+", "%2B") + @"""" + ",");
            str.Append(@"""OwnerID"":" + @"""" + UserInfo.s_person_id + @"""" + ",");
            str.Append(@"""IdentityName"":" + @""""  + @"""" + ",");
            str.Append(@"""IdentityID"":" + @"""" + UserInfo.s_identity_id + @"""" + ",");
            str.Append(@"""InfoSource"":"  + @"""" + @"""" + ",");
            str.Append(@"""OperationType"":"  + @"""" + @"""" + ",");
            str.Append(@"""OperationMemo"":"  + @"""" + @"""" + ",");
            str.Append(@"""CreateTime"":"  + @"""" + @"""" + ",");
            str.Append(@"""ModifyTime"":"  + @"""" + @"""" + @"}" + "");


            pParam = str.ToString();
            str.Clear();
            sUrl = SystemConfigInfo.s_server + Constant.INSERT_RESOURCEINFO_URL;


            // The JSON is POSTed with the user's cookie, a timeout argument of 10000 and UTF-8
            // encoding; a non-zero ret means the request failed and errMsg holds the reason.
            int ret = WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(sUrl, UserInfo.s_cookie_message, ref sResponseJson, ref errMsg,
                "POST", pParam, false, 10000, "utf-8", string.Empty);
            if (ret != 0)
            {
                InfoLog.write("InsertRes 1 :" + errMsg + "\r\n" + sUrl + "\r\n" + pParam + "\r\n" + sResponseJson, true);
            }
            else if (string.IsNullOrEmpty(sResponseJson))
            {
                errMsg = string.Format(PublicString.CONNECT_SERVER_FAIL);
                InfoLog.write("InsertRes 2 :" + errMsg + "\r\n" + sUrl + "\r\n" + pParam + "\r\n" + sResponseJson, true);

            }
            else if (WindowsFormsUpload.Utils.SerializeUtils.Serialize(sResponseJson.Trim(), typeof(InsertResourceResult), ref dat, ref errMsg) != 0)
            {
                InfoLog.write("InsertRes 3 :" + sUrl + "\r\n" + pParam + "\r\n" + sResponseJson, true);
            }
            else
            {
                InsertResourceResult spr = dat as InsertResourceResult;

                if (spr == null)
                {
                    errMsg = string.Format(PublicString.CONNECT_SERVER_FAIL);
                    InfoLog.write("InsertRes 4 : 插入to_src_res_rel失败", true);
                }
                else if (spr.Success == false)
                {
                    InfoLog.write("InsertRes 5 :" + spr.Success.ToString() + "\r\n" + sUrl + "\r\n" + pParam + "\r\n" + sResponseJson, true);
                    errMsg = string.Format(PublicString.CONNECT_SERVER_FAIL);
                }
                else
                {
                    sResourceInfoId = spr.ResourceInfoId;
                }
            }
            // errMsg is filled with the generic connection-failure text whenever it is still
            // empty, even on success, so callers must test the returned ID, not errMsg.
            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = string.Format(PublicString.CONNECT_SERVER_FAIL);
            }

            return sResourceInfoId;
        }

        /// <summary>
        /// Writes a PNG data URI or plain Base64 to a new %tmp% file and returns its path; if
        /// decoding fails it returns an empty string, and if writing fails it returns the path even
        /// though the file may be incomplete.
        /// </summary>
        private string getPictureFile(string imgStr)
        {
            string imagePath = "";
            try
            {
                //将图片字符串转换成字节数组
                byte[] datastr = Convert.FromBase64String(imgStr.Replace("data:image/png;base64,", ""));

                //构造一个字符串来储存图片的路径.
                imagePath = Environment.GetEnvironmentVariable("tmp") + "\\" + Guid.NewGuid().ToString() + ".png";

                //创建文件写入流
                using (FileStream fs = new FileStream(@imagePath, FileMode.CreateNew))
                {
                    //实例化二进制写入器
                    BinaryWriter bw = new BinaryWriter(fs);
                    //将数组写入到目标文件中
                    bw.Write(datastr);
                    bw.Flush();
                    bw.Close();
                    fs.Close();
                }
            }
            catch (Exception save)
            {
                InfoLog.write("SwfPreviewWindow 0019 : " + save.Message, true);
            }

            return imagePath;
        }

        /// <summary>
        /// 最小化按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 最大化按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            MaximizeOrRestore();
        }

        /// <summary>
        /// Toggles between Maximized and Normal and swaps the button's icon to the MaxPath or
        /// NormalPath geometry resource; a missing resource throws and is logged.
        /// </summary>
        private void MaximizeOrRestore()
        {
            try
            {
                if (this.WindowState != WindowState.Maximized)
                {
                    WindowState = System.Windows.WindowState.Maximized;
                    m_maxpath.Data = (Geometry)this.FindResource("MaxPath");
                }
                else
                {
                    WindowState = System.Windows.WindowState.Normal;
                    m_maxpath.Data = (Geometry)this.FindResource("NormalPath");
                }
            }
            catch (Exception save)
            {
                InfoLog.write("SwfPreviewWindow 0021 : " + save.Message, true);
            }
        }

        private void m_titlelab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Dragging is allowed only while the window is not maximized.
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                {
                    this.DragMove();
                }
            }
            catch (Exception save)
            {
                InfoLog.write("SwfPreviewWindow 0022 : " + save.Message, true);
            }
        }

        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Close(object sender, RoutedEventArgs e)
        {
            try
            {
                // Focus goes back to the main window, if it exists and is visible, before this
                // window closes.
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null && ManageWindows.m_staticmanagewindows.m_mainwindow.Visibility == Visibility.Visible)
                {
                    Win32APIS.SetFocus(ManageWindows.m_staticmanagewindows.m_mainwindow.Handle);
                }
                this.Close();
            }
            catch (Exception save)
            {
                InfoLog.write("SwfPreviewWindow 0023 : " + save.Message, true);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close, including the one after a successful insert, runs Dispose.
            Dispose();
        }

        public bool IsDisposed { get; private set; }

        public Window OwnerWindow { get; internal set; }

        public void Dispose()
        {
            // Disposal is pushed to a worker task that posts back to the dispatcher, so it runs
            // after the close event has returned.
            Task.Factory.StartNew(() => { asyncDispose(); });
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click toggles Normal and Maximized; a minimized window is left as it
                // is.
                if (e.ClickCount == 2)
                {
                    if (this.WindowState == System.Windows.WindowState.Normal)
                    {
                        this.WindowState = System.Windows.WindowState.Maximized;
                    }
                    else if (this.WindowState == System.Windows.WindowState.Maximized)
                    {
                        this.WindowState = System.Windows.WindowState.Normal;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        void asyncDispose()
        {
            // Brings the work back to the UI thread at Background priority, because the Flash
            // ActiveX control belongs to that thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (ThreadStart)(delegate() { asyncDispose2(); }));
        }

        /// <summary>
        /// Releases the Flash ActiveX control if one was created, then forces two full collections
        /// with a finalizer wait between them; the finally block runs even after the early return.
        /// </summary>
        void asyncDispose2()
        {
            try
            {
                InfoLog.write("middle two", true);
                if (control != null)
                {
                    control.axShockwaveFlash1.Dispose();
                    InfoLog.write("middle three", true);
                    GC.SuppressFinalize(control.axShockwaveFlash1);
                }
                // The return still runs the finally block, so IsDisposed is set to true on both
                // success and failure.
                return;
            }
            catch (Exception)
            {
                InfoLog.write("DSStrokeTrainInstructionsTeacherWindow : asyncDispose2:执行异常!", true);
            }
            finally
            {
                InfoLog.write("middle four", true);
                GC.SuppressFinalize(this);
                InfoLog.write("middle five", true);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                InfoLog.write("middle six", true);
                GC.Collect();

                this.IsDisposed = true;
                InfoLog.write("middle seven", true);
            }
        }
    }
}
