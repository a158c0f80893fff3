/*
 * Hosts a web page in a CEF browser control inside a WPF window and turns what the page hands over
 * into content on a PowerPoint slide. After a frame finishes loading, a script object named
 * SubjectToolUsed is registered; when the page raises it with XML, PNG and URL data, a worker
 * thread writes the XML to a file, requests an upload signature and starts the upload. Upload
 * progress returns through ChangeProgressBar, which at completion registers the resource with the
 * server, places the decoded PNG on the current slide with a click hyperlink, and closes the
 * window through CloseWindowFromTag. A second route, DownThumb and NotifyProce, downloads a file,
 * copies it into a fresh folder and embeds it as a garrirex_browser OLE control through
 * AddinToolAPI. The pngData, urlData and bFinsh fields carry state from the upload call to its
 * progress callback, and the window tracks its own maximized or normal layout in state and
 * rcnormal.
 */
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.VSTOEditer;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using MahApps.Metro.Controls;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia.PelleMex.DSPLWindow
{
    public partial class SubjectToolEditWindow : Window
    {
        #region API
        /// <summary>
        /// Win32 call that raises the given top-level window to the top of the Z order.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool BringWindowToTop(IntPtr hWnd);
        /// <summary>
        /// Gives the desktop window handle; CloseWindowFromTag reparents the window to it before
        /// closing it.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll")]
        private static extern int SetParent(IntPtr hWndChild, IntPtr hWndParent);
        /// <summary>
        /// nCmdShow takes the Win32 values: this file passes 0 to hide a window and 1 to show it in
        /// its normal state.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int ShowWindow(IntPtr hWnd, uint nCmdShow);
        #endregion

        #region Window resize, and move
        /// <summary>
        /// Work-area width and height in WPF units: the constructor divides the pixel size by
        /// StaticVariableEnum.s_scale, while the top and left fields below keep the undivided
        /// values.
        /// </summary>
        public double s_workareaw;
        public double s_workareah;
        public double s_workareatop;
        public double s_workarealef;
        /// <summary>
        /// Preferred normal size, 1200 by 720, reduced in the constructor to the work area when
        /// that is smaller.
        /// </summary>
        public double _width;
        public double _height;
        /// <summary>
        /// Bounds to return to when leaving the maximized layout; recorded each time the window is
        /// maximized by MaxInitial, the maximize button or a title-bar double-click.
        /// </summary>
        private Rect rcnormal;
        /// <summary>
        /// The window's own normal or maximized flag, tested by the maximize, restore and drag code
        /// instead of WindowState. It starts as Normal, the enum's default value, so MaxInitial
        /// maximizes during construction.
        /// </summary>
        public WindowState state;
        public bool wd_Flag;
        private Grid parentG;
        private string url;
        private string thumb_url;
        private string param;
        /// <summary>
        /// Checked by NotifyProce: only in Editer mode are the shapes selected in PowerPoint
        /// deleted before the new control is added.
        /// </summary>
        private EditerEnumSates editerEnum;
        private PelleMexWindow owner;
        /// <summary>
        /// web Browser 
        /// </summary>
        public DSCEFControl web_browser;
        /// <summary>
        /// Mirrors the browser's IsLoading flag from LoadingStateChangedEvent; it reads true until
        /// the first report arrives.
        /// </summary>
        private bool browser_Loading;
        public string strDownIMG;
        /// <summary>
        /// Guard that lets ChangeProgressBar register the resource and insert the picture once per
        /// upload; DoUpload clears it right before starting the transfer.
        /// </summary>
        private bool bFinsh;
        private string strResID;
        /// <summary>
        /// Base64 PNG and URL from the page. AddinHtml5ToolAPI stores them on its worker thread
        /// before uploading, and ChangeProgressBar decodes them when the upload reaches 100.
        /// </summary>
        private string pngData;
        private string urlData;
        /// <summary>
        /// Serializes NotifyProce's test-and-set of bPPTOpen, so only one completion report copies
        /// and inserts the downloaded file.
        /// </summary>
        private readonly object pptOpenLock = new object();
        /// <summary>
        /// Sizes the window in WPF units from the work area and centers the normal rectangle.
        /// Example: a 1920 by 1040 work area at s_scale 1.25 gives 1536 by 832, so 1200 by 720 fits
        /// and the normal rectangle starts at (168, 56); MaxInitial then stretches the window over
        /// the work area while keeping that rectangle for a later restore.
        /// </summary>
        public SubjectToolEditWindow()
        {
            _width = 1200;
            _height = 720;
            url = "";
            browser_Loading = true;
            strDownIMG = "";
            tool_serialize = "";
            InitializeComponent();
            _width = 1200;
            _height = 720;
            s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
            s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
            s_workareatop = System.Windows.Forms.SystemInformation.WorkingArea.Top;
            s_workarealef = System.Windows.Forms.SystemInformation.WorkingArea.Left;
            m_maxpath.Visibility = System.Windows.Visibility.Collapsed;
            m_restorepath.Visibility = System.Windows.Visibility.Visible;
            if (s_workareaw < _width)
            {
                _width = s_workareaw;
            }
            if (s_workareah < _height)
            {
                _height = s_workareah;
            }
            // Caps the window size at the work area computed above.
            MaxWidth = s_workareaw;
            MaxHeight = s_workareah;
            double l = (s_workareaw - _width) / 2;
            double t = (s_workareah - _height) / 2;
            rcnormal = new Rect(l, t, _width, _height);
            MaxInitial(l, t);
        }
        /// <summary>
        /// Moves the window into this class's maximized layout by position and size only;
        /// WindowState itself is left unchanged, so state reads Maximized while WPF still reports
        /// Normal. When state is already Maximized, only the layout is refreshed. Errors are
        /// logged, and the layout is updated in either case.
        /// </summary>
        private void MaxInitial(double left, double top)
        {
            try
            {
                if (state == WindowState.Normal)
                {
                    state = WindowState.Maximized;
                    rcnormal = new Rect(left, top, _width, _height);
                    this.Left = this.s_workarealef;
                    this.Top = this.s_workareatop;
                    this.Width = this.s_workareaw;
                    this.Height = this.s_workareah;
                    this.m_maxpath.Visibility = System.Windows.Visibility.Collapsed;
                    this.m_restorepath.Visibility = System.Windows.Visibility.Visible;
                    MaxHeight = s_workareah;
                }
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write("主窗体最大化发生错误" + ex.Message);
            }
            this.UpdateLayout();
        }
        #endregion
        #region Property
        /// <summary>
        /// Native handle of the window that CloseWindowFromTag hides, reparents and closes; it is
        /// read from the window stored in Tag and set by code outside this class.
        /// </summary>
        public IntPtr Handle_Ptr
        {
            internal set;
            get;
        }
        /// <summary>
        /// Grid whose layout CloseWindowFromTag refreshes after closing; it must be set before
        /// closing by that route.
        /// </summary>
        public Grid ParentG
        {
            get { return parentG; }
            internal set { parentG = value; }
        }
        private string tool_serialize;
        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        public string ParamEditer
        {
            get { return param; }
            internal set { param = value; }
        }
        public EditerEnumSates EditerEnum
        {
            get { return editerEnum; }
            internal set { editerEnum = value; }
        }
        public string Thumb_Url
        {
            get { return thumb_url; }
            set { thumb_url = value; }
        }
        /// <summary>
        /// True while a downloaded file is being placed. NotifyProce sets it under pptOpenLock, and
        /// DownThumb clears it after StartDown returns.
        /// </summary>
        public bool bPPTOpen
        {
            get;
            private set;
        }
        public PelleMexWindow OwnerWindow
        {
            get { return owner; }
            internal set { owner = value; }
        }
        #endregion
        /// <summary>
        /// Creates the browser once the window has a native handle, points it at Url, and sizes it
        /// to the window minus 58 units of height, the same reserve Window_SizeChanged keeps. The
        /// script object is registered later, on frame load end, not here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // PresentationSource is only available once the window has been sourced, so the
                // handle is read here rather than in the constructor.
                this.Handle = ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(this)).Handle;
                lab_title.Content = TittleStr;
                this.Title = TittleStr;
                web_browser = new DSCEFControl();
                web_browser.URL = Url;
                web_browser.Margin = new Thickness(0, 0, 0, 0);
                web_browser.LoadingStateChangedEvent += new DSCEFControl.DLoadingStateChanged(Web_browser_LoadingStateChangedEvent);
                web_browser.Width = this.Width;
                web_browser.Height = this.Height - 58;
                web_browser.UCFrameLoadEnd += new DSCEFControl.DUCFrameLoadEnd(Web_browser_UCFrameLoadEnd);
                this.sp_broswer.Children.Add(web_browser);
            }
            catch (Exception ex)
            {
                InfoLog.write("Window_Loaded : " + ex.Message);
            }
        }
        /// <summary>
        /// Records whether the browser is currently loading.
        /// </summary>
        private void Web_browser_LoadingStateChangedEvent(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            this.browser_Loading = e.IsLoading;
        }

        /// <summary>
        /// Runs on each frame load end. It creates a fresh handler and registers it under the
        /// script name SubjectToolUsed, through which the page passes its XML, PNG and URL data.
        /// </summary>
        private void Web_browser_UCFrameLoadEnd()
        {
            SubjectToolHandler SubjectToolcall = new SubjectToolHandler();
            // SubjectToolHandler (shared with 010) keeps a WinForms owner, which this WPF window is
            // not; the handler never reads it, so no owner is set.
            SubjectToolcall.addhandler += new SubjectToolHandler.AddToolEvent(Subjecttoolcall_addhandler);
            this.web_browser.RegJavascript("SubjectToolUsed", SubjectToolcall);
        }
        /// <summary>
        /// Moves the upload work off the calling thread. The three strings are packed into an
        /// object array that AddinHtml5ToolAPI unpacks in the same order: XML, PNG, URL.
        /// </summary>
        private void Subjecttoolcall_addhandler(string xmldata, string pngdata, string urldata)
        {
            Thread initialAddinThread = new Thread(new ParameterizedThreadStart(AddinHtml5ToolAPI));
            initialAddinThread.Start(new object[] { xmldata, pngdata, urldata });
        }
        /// <summary>
        /// Keeps the browser host and the browser at the window's actual width and 58 units shorter
        /// than its height; the host's height is changed only once the window is taller than 40.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (this.ActualHeight > 40)
                {
                    this.sp_broswer.Height = this.ActualHeight - 58;
                }
                this.sp_broswer.Width = this.ActualWidth;
                if (web_browser != null)
                {
                    web_browser.Height = this.ActualHeight - 58;
                    web_browser.Width = this.ActualWidth;
                    web_browser?.UpdataBroswer();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Window_SizeChanged : " + ex.Message);
            }
        }
        /// <summary>
        /// Disposes the browser. If Window_Loaded never created it, the resulting exception is only
        /// logged and the close goes on.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                web_browser.Dispose();
            }
            catch (Exception ex)
            {
                InfoLog.write("Window_Closing : " + ex.Message);
            }
        }
        /// <summary>
        /// The title-bar button closes through CloseWindowFromTag, which also hides the tagged
        /// window and stops the upload module, unlike Close_Btn_Click.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CloseWindowFromTag();
        }
        /// <summary>
        /// Queued on the dispatcher so worker and callback threads can call it. Tag must hold the
        /// window to close: that window is hidden, reparented to the desktop, the upload module is
        /// told to exit, and the window is closed before ParentG is laid out again. A null Tag or
        /// ParentG throws at the step that needs it; the exception is logged and the rest is
        /// skipped.
        /// </summary>
        public void CloseWindowFromTag()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
            {
                try
                {
                    SubjectToolEditWindow parentWindow = this.Tag as SubjectToolEditWindow;
                    SubjectToolEditWindow.ShowWindow(parentWindow.Handle_Ptr, 0);
                    SetParent(parentWindow.Handle_Ptr, GetDesktopWindow());
                    UpLoadAndDownLoad.DSFileUp.ExitUpload();
                    parentWindow.Close();
                    this.ParentG.UpdateLayout();
                }
                catch (Exception ex)
                {
                    InfoLog.write("CloseWindowFromTag : " + ex.Message);
                    InfoLog.write("CloseWindowFromTag Exception : Message" + ex.Message);
                }
            }));
        }

        /// <summary>
        /// Downloads FileURL into the userfile folder under the material path, naming the file
        /// after the part that follows the last backslash and replacing any old copy. Progress goes
        /// to NotifyProce, which inserts the file when the download completes. An error text from
        /// StartDown is shown in a message box; a failure to prepare the folder is only logged and
        /// the download still starts.
        /// </summary>
        private void DownThumb(string FileURL, string strResTitel, string restype)
        {
            try
            {
                string strFileName = FileURL.Substring(FileURL.LastIndexOf(@"\") + 1);
                string tempFilePath = SystemConfigInfo.s_MaterialPath + @"\userfile" + @"\";
                string tempFile = tempFilePath + strFileName;
                try
                {
                    if (!Directory.Exists(tempFilePath))
                    {
                        Directory.CreateDirectory(tempFilePath);
                    }
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("DownThumb : " + ex.Message);
                    InfoLog.write("DownThumb Exception : clear file message" + ex.Message);
                }
                string taskid = Guid.NewGuid().ToString();
                DateTime starttime = DateTime.Now;
                string url = FileURL;
                LorreLix.MutThreadDownLoadFile.DownloadProgressListener listener = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
                listener.doSendMsg = NotifyProce;
                string errMsg = UpLoadAndDownLoad.DSDownLoad.StartDown(url, tempFile, 4, "", taskid, starttime, listener, strResTitel, restype, "0");
                if (!string.IsNullOrEmpty(errMsg))
                {
                    DSUtil.StaticFunctionHelper.MyMessageBox(errMsg, this);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("DownThumb : " + ex.Message);
            }
            // Cleared after StartDown returns, whatever its outcome, which re-arms NotifyProce for
            // the next completed download.
            bPPTOpen = false;
        }
        /// <summary>
        /// Acts only on a report whose size converts to 100, and only while bPPTOpen is false. It
        /// copies the file named in msg.tag into a new GUID folder under the material path, using
        /// the window's Url as the link. A failed copy is ignored and insertion still goes ahead.
        /// </summary>
        private void NotifyProce(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                if (Convert.ToInt16(msg.size) == 100)
                {
                    lock (pptOpenLock)
                    {
                        if (!bPPTOpen)
                        {
                            bPPTOpen = true;
                            string guid = Guid.NewGuid().ToString();
                            // The extension is taken from the last dot in msg.tag, dot included; a
                            // tag with no dot makes Substring throw, which the outer catch logs.
                            string strExtension = msg.tag.Substring(msg.tag.LastIndexOf("."));
                            string tempFilePath = SystemConfigInfo.s_MaterialPath + @"\" + guid;
                            string tempFile = tempFilePath + @"\" + msg.strfilename + strExtension;
                            if (!Directory.Exists(tempFilePath))
                            {
                                Directory.CreateDirectory(tempFilePath);
                            }
                            try
                            {
                                // A tag containing exe keeps its own file name instead of
                                // msg.strfilename plus the extension.
                                if (msg.tag.Contains("exe"))
                                {
                                    tempFile = tempFilePath + @"\" + msg.tag.Substring(msg.tag.LastIndexOf(@"\") + 1);
                                    File.Copy(msg.tag, tempFile);
                                }
                                else
                                {
                                    File.Copy(msg.tag, tempFile);
                                }
                            }
                            catch (Exception)
                            {
                            }
                            if (editerEnum == EditerEnumSates.Editer)
                            {
                                // Deletes whatever shapes are selected in PowerPoint's active
                                // window, so in edit mode the new control takes their place.
                                Selection mySelection = PelleMexWindow.tab.pptApp.ActiveWindow.Selection;
                                if (mySelection.Type == PpSelectionType.ppSelectionShapes)
                                {
                                    mySelection.ShapeRange.Delete();
                                }
                            }
                            // The copied file becomes the control's thumbnail path, and the
                            // window's Url becomes its landing URL.
                            AddinToolAPI(tempFile, url);
                            CloseWindowFromTag();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("NotifyProce : " + ex.Message);
            }
        }
        #region Add
        /// <summary>
        /// Shown as the window title, and reused as the hyperlink tip and inside the tag stored
        /// with an inserted picture.
        /// </summary>
        public string TittleStr
        {
            get;
            internal set;
        }
        public string InsertType
        {
            get;
            internal set;
        }
        /// <summary>
        /// Existing shape that a successful picture insertion deletes; it may be null.
        /// </summary>
        public ShapeRange Shape
        {
            get;
            internal set;
        }
        /// <summary>
        /// Picture path used by the 插入网页 route of AddinButton_Click.
        /// </summary>
        public string strimgPath
        {
            get;
            internal set;
        }
        /// <summary>
        /// Set in Window_Loaded from the window's HwndSource.
        /// </summary>
        public IntPtr Handle
        {
            get;
            private set;
        }
        /// <summary>
        /// InsertType selects the action and must be set, since a null value throws here. 发送 locks
        /// the browser and button behind the progress ring and sends the slide size to the page
        /// through InitialJS. 插入网页 inserts an image hyperlink to Url using strimgPath as the
        /// picture, then closes the window whether or not that worked.
        /// </summary>
        public void AddinButton_Click(object sender, RoutedEventArgs e)
        {
            if (InsertType.Equals("发送"))
            {
                processring.IsActive = true;
                sp_broswer.IsEnabled = false;
                add_btn.IsEnabled = false;
                processring.Visibility = Visibility.Visible;
                InitialJS();
            }
            if (InsertType.Equals("插入网页"))
            {
                try
                {
                    RalvaRia.VSTOEditer.AddResourceControl OfficeE = new AddResourceControl();
                    OfficeE.AddinDWSImageHyperLinkAPI(Url, this.strimgPath, SourceType.HTML3D, this.TittleStr, "", "", new System.Windows.Point());
                }
                catch (Exception ex)
                {
                    InfoLog.write("AddinButton_Click : " + ex.Message);
                }
                finally
                {
                    CloseWindowFromTag();
                }
                return;
            }
        }
        /// <summary>
        /// Calls initial_params in the page with the active presentation's slide width and height,
        /// converted to integers and passed as two quoted strings. If PowerPoint cannot be reached,
        /// the defaults give initial_params('720','576'). The script's return value is ignored.
        /// </summary>
        public void InitialJS()
        {
            float currSWidth = 576;
            int positionX = 720;
            int positionY = 576;
            try
            {
                currSWidth = PelleMexWindow.tab.pptApp.ActivePresentation.PageSetup.SlideWidth;
                float height = PelleMexWindow.tab.pptApp.ActivePresentation.PageSetup.SlideHeight;
                positionX =Convert.ToInt32(currSWidth);
                positionY =Convert.ToInt32(height);
            }
            catch (Exception)
            {
            }
            this.web_browser.EvaluateJavaScript("initial_params('" +positionX+ "','" +positionY  + "')", (resstr) => { });
        }
        /// <summary>
        /// Runs on the worker thread started by Subjecttoolcall_addhandler. The insertion itself
        /// does not happen here; it follows from the upload's progress callback once the transfer
        /// reaches 100.
        /// </summary>
        public void AddinHtml5ToolAPI(object obj)
        {
            object[] toolParams = obj as object[];
            string xmldata = toolParams[0].ToString();
            string pngdata = toolParams[1].ToString();
            string urldata = toolParams[2].ToString();
            string fileGuid = Guid.NewGuid().ToString().ToUpper();
            // The same uppercase GUID names this file and becomes the upload's file ID, so both
            // the storage folder and the key derive from it.
            string toolFile = Environment.GetEnvironmentVariable("userprofile") + @"\" + fileGuid + ".placeholder";
            if (File.Exists(toolFile))
            {
                File.Delete(toolFile);
            }
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                if (File.Exists(toolFile))
                {
                    File.Delete(toolFile);
                }
                fs = new FileStream(toolFile, FileMode.Create);
                sw = new StreamWriter(fs, Encoding.UTF8);
                sw.WriteLine(xmldata);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch
            {
                // A failed write only closes the streams; the upload below still runs on whatever
                // the file holds.
                if (sw != null)
                {
                    sw.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            try
            {
                // Stored before DoUpload so they are already set when ChangeProgressBar reaches
                // 100.
                pngData = pngdata;
                urlData = urldata;
                string errMsg = "";
                // On failure the progress ring is stopped through the dispatcher and the error
                // text is shown; on success nothing further happens here.
                if (!DoUpload(toolFile, fileGuid, "1", ref errMsg))
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate()
                    {
                        try
                        {
                            if (processring != null)
                            {
                                processring.IsActive = false;
                            }
                        }
                        catch { }
                    }));
                    DSUtil.StaticFunctionHelper.MyMessageBox(errMsg, this);
                }
            }
            catch (Exception)
            {
                // Any exception at this stage shows a DsAlertWindow instead of the error text.
                DsAlertWindow alertWindow = new DsAlertWindow("ALERT_TITLE", "ALERT_MESSAGE", "ALERT_BUTTON");
                alertWindow.ShowDialog();
            }
        }
        /// <summary>
        /// Builds the storage key for filename and asks the server to sign it. The returned object
        /// always carries FileName, and the key and file ID are filled before any network call.
        /// </summary>
        private WindowsFormsUpload.Interfaces.OssSignatureInfo GetSingnatrue(string filename,string fileGUID)
        {
            string fileName = filename;
            WindowsFormsUpload.Interfaces.OssSignatureInfo tempResult = new WindowsFormsUpload.Interfaces.OssSignatureInfo();
            tempResult.FileName = fileName;
            string tempPath = SystemConfigInfo.s_resource_path;
            try
            {
                tempPath += @"\" + fileName.Substring(0, 2) + @"\" + fileName;
                // Example: with resource path \res and file name 3F2A.1, tempPath is
                // \res\3F\3F2A.1, and the key becomes the bucket name followed by /res\3F\3F2A.1,
                // with one leading backslash dropped.
                tempResult.OssKey = string.Format("{0}/{1}", SystemConfigInfo.s_bucket_name, tempPath.StartsWith(@"\") ? tempPath.Substring(1) : tempPath);
                tempResult.FileId = fileGUID;
                tempResult.OssSignature = string.Empty;
                var responseMessage = string.Empty;
                WindowsFormsUpload.Interfaces.SignatureReturn returnResult = null;
                string Cookie = "";
                string url = SystemConfigInfo.s_server + "/Communication_DS/GetSignatureInfo.ashx";
                // The server address is taken from the configured server. The JSON array is built
                // inline, and LastRequestTime is appended after it.
                url = url + "?signatureDetailInfos=[{\"FileName\":\"" + string.Format("{0}\",\"OssKey\":\"{1}", tempResult.FileName, tempResult.OssKey) + "\"}]";
                url = url + "&LastRequestTime=0";
                // Both calls treat 3 as success; any other result is only logged and processing
                // continues to the indexing below.
                if (WebUtil.get_assign(url, ref responseMessage, ref Cookie, true, false) != 3)
                {
                    InfoLog.write("GetSignatureInfo : Failed -----> ", true);
                }
                if (WindowsFormsUpload.Interface.GetWebMessage.GetSignatureInfos(responseMessage, ref returnResult) != 3)
                {
                    InfoLog.write("GetSignatureInfo : ", true);
                }
                // When no signature list came back, this access throws; the catch logs it and the
                // result returns with OssSignature still empty.
                tempResult.OssSignature = returnResult.SignatureList[0].SignatureDetail;
                tempResult.SignatureTime = returnResult.SignatureList[0].Date_Time;
            }
            catch (Exception ex)
            {
                InfoLog.write("示例服务器返回签名失败：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return tempResult;
        }
        #endregion
        #region 文件上传
        /// <summary>
        /// Signs and starts the upload of tempPath, sending progress to ChangeProgressBar. It
        /// returns true when StartUp gives an empty error text. An exception is only logged, and
        /// because errMsg is still empty at that point, the method also returns true.
        /// </summary>
        private bool DoUpload( string tempPath,  string localUploadFileId,  string extention,  ref string errMsg)
        {
            errMsg = "";
            try
            {
                // The key GetSingnatrue signs: the resource path, then a folder named by the first
                // two characters of the file ID.
                string source = SystemConfigInfo.s_resource_path + @"\" + localUploadFileId.Substring(0, 2) + @"\" + localUploadFileId + "." + extention;


                string filename = localUploadFileId + "." + extention;
                WindowsFormsUpload.Interfaces.OssSignatureInfo signature = GetSingnatrue(filename, localUploadFileId);

                string OssUrl = SystemConfigInfo.s_oss_url;
                if (OssUrl.Contains("http://") )
                {
                    OssUrl =OssUrl.Substring( OssUrl.IndexOf("//") + 2);
                }
                string rest_server_ip = SystemConfigInfo.s_server;
                if (rest_server_ip.Contains("http://"))
                {
                    rest_server_ip = rest_server_ip.Substring(rest_server_ip.IndexOf("//") + 2);
                }
                // Cleared right before starting, so the first progress report that reaches 100
                // performs the insertion.
                bFinsh = false;
                errMsg = UpLoadAndDownLoad.DSFileUp.StartUp(new VelvaRix.Interfaces.ChangeProgressBar(this.ChangeProgressBar), SystemConfigInfo.s_prococol, OssUrl, rest_server_ip, signature.OssSignature, signature.SignatureTime,
                    SystemConfigInfo.s_bucket_name, SystemConfigInfo.s_accesskey_id, UserInfo.s_cookie_message, tempPath, source, SystemConfigInfo.s_isCloud, false, 3);
            }
            catch (Exception ex)
            {
                InfoLog.write("上传时发生错误：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return string.IsNullOrEmpty(errMsg) ? true : false;
        }
        /// <summary>
        /// 显示进度条
        /// </summary>
        /// <param name="total">fileguid</param>        
        /// <param name="value">进度</param>
        public void ChangeProgressBar(string total, double value)
        {
            // Upload progress callback, moved onto the UI thread at Background priority. value is
            // rounded by Convert.ToInt16, so 99.5 and above count as done, and the bFinsh guard
            // lets only the first such report act. That report registers the upload through
            // InsertRes with total, picks a presentation and slide, and places the picture and its
            // hyperlink.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(delegate()
           {
               try
               {
                   if (Convert.ToInt16(value) == 100)
                   {
                       if (this.bFinsh == false)
                       {
                           this.bFinsh = true;
                           string errMsg=string.Empty;
                           string strResID = InsertRes(total, ref errMsg);
                           // An empty ID means registration failed. InsertRes always leaves an
                           // error text, so the message box has something to show; the window
                           // stays open and, with bFinsh still set, nothing is retried.
                           if (string.IsNullOrEmpty(strResID))
                           {
                               if (processring != null)
                               {
                                   processring.IsActive = false;
                               }
                               DSUtil.StaticFunctionHelper.MyMessageBox(errMsg, this);
                               return;
                           }
                           Microsoft.Office.Interop.PowerPoint.Shapes sps = null;
                           Microsoft.Office.Interop.PowerPoint.Presentation slidespptssssss = null;
                           try
                           {
                               bool bppfound = false;
                               foreach (System.Windows.Controls.UserControl ctrl in PelleMexWindow.tab.list_Control)
                               {
                                   if (ctrl is PelleMex.DSPLPPT.PPTUserControl)
                                   {
                                       bppfound = true;
                                   }
                               }
                               // A new presentation is added when PowerPoint has none open or when
                               // list_Control holds no PPT tab control, so there is always one to
                               // insert into.
                               if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !bppfound)
                               {
                                   PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                               }
                               slidespptssssss = null;
                               // Uses the presentation of the current PPT tab when that tab is
                               // active, and otherwise the application's active presentation.
                               if (PelleMexWindow.tab.cur_control is PelleMex.DSPLPPT.PPTUserControl)
                               {
                                   slidespptssssss = (PelleMexWindow.tab.cur_control as PelleMex.DSPLPPT.PPTUserControl).Pres;
                               }
                               else
                               {
                                   slidespptssssss = PelleMexWindow.tab.pptApp.ActivePresentation;
                               }
                               // An empty presentation gets a title-layout slide. Shapes at index
                               // 1 are deleted for as long as they report msoShapeNotPrimitive,
                               // which clears the layout's placeholders; the loop stops at the
                               // first other shape or when none remain.
                               if (slidespptssssss.Slides.Count == 0)
                               {
                                   Microsoft.Office.Interop.PowerPoint.Slide newslide00001 = slidespptssssss.Slides.Add(1, PpSlideLayout.ppLayoutTitle);
                                   newslide00001.Select();
                                   sps = newslide00001.Shapes;
                                   while (sps.Count > 0)
                                   {
                                       Shape shape = newslide00001.Shapes[1];
                                       if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                                       {
                                           break;
                                       }
                                       shape.Delete();
                                   }
                                   newslide00001.Select();
                               }
                               else
                               {
                                   Microsoft.Office.Interop.PowerPoint.Slide slidespptss = null;
                                   try
                                   {
                                       // Uses the slide selected in the presentation's first
                                       // window; if there is no slide selection the access throws
                                       // and the first slide is selected instead.
                                       int currIndex = slidespptssssss.Windows[1].Selection.SlideRange.SlideIndex;
                                       slidespptss = slidespptssssss.Slides[currIndex];
                                       sps = slidespptssssss.Windows[1].Selection.SlideRange.Shapes;
                                   }
                                   catch (Exception)
                                   {
                                       slidespptss = slidespptssssss.Slides[1];
                                       slidespptss.Select();
                                   }
                                   sps = slidespptss.Shapes;
                                   // On the current slide only empty text placeholders are
                                   // removed, walking down from the highest index as AddinToolAPI
                                   // does.
                                   for (int i = slidespptss.Shapes.Count; i > 0; i--)
                                   {
                                       Shape shape = slidespptss.Shapes[i];
                                       if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                                       {
                                           break;
                                       }
                                       if (shape.HasTextFrame == MsoTriState.msoTrue)
                                       {
                                           if (shape.TextFrame.HasText == MsoTriState.msoFalse)
                                               shape.Delete();
                                       }
                                   }

                               }
                           }
                           catch (Exception ex)
                           {
                               InfoLog.write("NotifyProce : " + ex.Message);
                           }
                           try
                           {
                               Bitmap image1 = new Bitmap(RalvaRia.Properties.Resources.dspl_insert_HTML);
                               string thumbnail_path = StaticFunctionHelper.Base64ToStr(pngData);
                               // The link is the Base64-decoded URL from the page followed
                               // directly by the resource ID from InsertRes, with no separator
                               // added.
                               string URL = StaticFunctionHelper.Base64ToStr(urlData) + strResID;
                               float currSWidth = 576;
                               int positionX = 720;
                               int positionY = 576;
                               try
                               {
                                   currSWidth = PelleMexWindow.tab.pptApp.ActivePresentation.PageSetup.SlideWidth;
                                   float height = PelleMexWindow.tab.pptApp.ActivePresentation.PageSetup.SlideHeight;
                                   positionX = Convert.ToInt32(currSWidth);
                                   positionY = Convert.ToInt32(height);
                               }
                               catch (Exception)
                               {
                               }
                               string pngfilearr = "";
                               pngfilearr = Environment.GetEnvironmentVariable("userprofile") + @"\" + Guid.NewGuid().ToString()+@".png";
                               // The PNG is decoded from pngData and saved under a new GUID name
                               // in the user profile, which AddPictureToPPT then reads.
                               using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(pngData)))
                               {
                                   Bitmap bitmap = new Bitmap(stream);
                                   bitmap.Save(pngfilearr, ImageFormat.Png);
                               }
                               // The picture gets a rectangle at the origin sized to the slide, or
                               // 720 by 576 when the slide size could not be read.
                               Microsoft.Office.Interop.PowerPoint.Shape end = RalvaRia.VSTOEditer.OfficeEdit.AddPictureToPPT(sps, pngfilearr, new Rect(new System.Windows.Size(positionX, positionY)));
                               // Clicking the picture in a slide show follows the hyperlink to
                               // URL, with the title shown as its tip.
                               ActionSetting actiondom = end.ActionSettings[PpMouseActivation.ppMouseClick];
                               actiondom.Action = PpActionType.ppActionNamedSlideShow;
                               actiondom.Hyperlink.Address = URL;
                               actiondom.Hyperlink.ScreenTip = TittleStr;
                               // The title, the marker (标记) and the URL are joined, UTF-8
                               // Base64-encoded and stored as a custom XML part of the
                               // presentation. The shape's Title holds that part's ID in braces,
                               // which links the picture to this data.
                               string hyperlinkwithtag = TittleStr + "(标记)" + URL;
                               string tagg = Convert.ToBase64String(Encoding.UTF8.GetBytes(hyperlinkwithtag));
                               Microsoft.Office.Core.CustomXMLPart de = slidespptssssss.CustomerData.Add();
                               de.LoadXML("<Cache xmlns=\"http://schemas.apache.org/cocoon/actiondefinition/1.0\">" + tagg + "</Cache>");
                               end.Title = "{" + de.Id + "}";
                               end.Select(MsoTriState.msoTrue);
                               try
                               {
                                   // A shape passed in through Shape is deleted so the new picture
                                   // replaces it; a failed delete is ignored.
                                   if (this.Shape != null)
                                   {
                                       this.Shape.Delete();
                                   }
                               }
                               catch (Exception)
                               {
                               }
                               // Shows the main window in its normal state (1) and raises it,
                               // using the handle PelleMexWindow keeps.
                               SubjectToolEditWindow.ShowWindow(PelleMexWindow.set_handle, 1);
                               PelleMexWindow.BringWindowToTop(PelleMexWindow.set_handle);
                           }
                           catch (Exception ex)
                           {
                               InfoLog.write("NotifyProce : " + ex.Message);
                           }
                           finally
                           {
                               // The progress ring stops and the window closes whether the picture
                               // insertion succeeded or not.
                               this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
                               {
                                   try
                                   {
                                       if (processring != null)
                                       {
                                           processring.IsActive = false;
                                       }
                                   }
                                   catch { }
                               }));
                               this.CloseWindowFromTag();
                           }
                        }
                   }
               }
               catch (Exception ex)
               {
                   InfoLog.write("往PPT插入导学图发生错误：" + ex.Message + "\r\n" + ex.StackTrace);
               }
           }));
        }
        /// <summary>
        /// Registers the uploaded file by POSTing a fileSave XML document to
        /// UploadFileEndSave.ashx, and returns the ResourceInfoId from the reply, or an empty
        /// string on any failure. errMsg gets the failure text whenever it is still empty at the
        /// end, success included, so callers must test the returned ID rather than errMsg.
        /// </summary>
        private string InsertRes(string datafile,ref string errMsg)
        {
            string ret = "";

            StringBuilder sbBuilder = new StringBuilder();

            int tempIndex = datafile.LastIndexOf(@"\");//图片路径
            int tempIndexSplit = datafile.LastIndexOf(".");
            // The file name is everything after the last backslash; a path with none yields the
            // whole string.
            string fileName = datafile.Substring(tempIndex + 1);//获取文件名
            string resTypeID = "1";//非整页资源类型
            string strShareRange = "";
            string strOwnerTitle = string.Empty;
            string sms = string.Empty;
            string strOwnerID = string.Empty;
            #region   组织插重拼xml
            sbBuilder.Append("<fileSave>");
            // Text values are sent as UTF-8 Base64 with every + replaced by _add_.
            sbBuilder.Append("<fileGUID>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(fileName)).Replace("+", "_add_") + "</fileGUID>");
            sbBuilder.Append("<userID>" + string.Empty + "</userID>");

            #region 【8】追加元素已使用
            sbBuilder.Append("<forceOverrideFile />");
            #endregion
            sbBuilder.Append("<shareRange>" + string.Empty + "</shareRange>");
            // The title drops the last four characters and is uppercased, so report.xml gives
            // REPORT; a name shorter than four characters throws.
            sbBuilder.Append("<resTitle>" + fileName.Substring(0, fileName.Length - 4).ToUpper() + "</resTitle>");
            sbBuilder.Append("<resType>" + resTypeID + "</resType>");
            sbBuilder.Append("<linkresname>" + string.Empty + "</linkresname>");
            sbBuilder.Append("<subject></subject>");
            sbBuilder.Append("<gradeline>" + string.Empty + "</gradeline>");
            sbBuilder.Append("<grade>" + string.Empty + "</grade>");
            sbBuilder.Append("<chapter>" + string.Empty + "</chapter>");
            sbBuilder.Append("<crname>" + string.Empty + "</crname>");
            sbBuilder.Append("<linkcrname>" + string.Empty + "</linkcrname>");
            sbBuilder.Append("<feature>" + string.Empty + "</feature>");
            sbBuilder.Append("<description>" + string.Empty + "</description>");
            sbBuilder.Append("<createUser>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(UserInfo.s_person_name)).Replace("+", "_add_") + "</createUser>");
            sbBuilder.Append("<createUserID>" + UserInfo.s_person_id + "</createUserID>");
            sbBuilder.Append("<createUserType>" + "1" + "</createUserType>");
            sbBuilder.Append("<createUserIdentity>" + UserInfo.s_identity_id + "</createUserIdentity>");
            sbBuilder.Append("<createUserGradelineID>" + "" + "</createUserGradelineID>");
            sbBuilder.Append("<createUserSubjectID>" + "" + "</createUserSubjectID>");
            sbBuilder.Append("<editorFlag>" + string.Empty + "</editorFlag>");
            sbBuilder.Append("</fileSave>");
            string xmlStr = sbBuilder.ToString();
            #endregion
            sbBuilder.Clear();
            #region 转资源库拼接URL及返回结果
            String strUrl = SystemConfigInfo.s_server + "/Communication_DS/UploadFileEndSave.ashx";
            string strReturn = null;
            // WebMessageEx returns 0 on success. Any other value is logged together with the URL,
            // the request body and the reply.
            if (WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(strUrl,
                UserInfo.s_cookie_message,
                ref strReturn, ref errMsg,
                "POST",
                xmlStr,
                false,
                10000,
                "utf-8",
                String.Empty) != 0)
            {
                InfoLog.write("上传文件" + errMsg + "_URL:" + strUrl + "-pData:" + xmlStr + "-" + strReturn, true);
            }
            else if (string.IsNullOrEmpty(strReturn))
            {
                errMsg = string.Format(UploadSuccess.local_ossising_upload_over_save_faile_ResourceInfoId_null, new object[0]);
                InfoLog.write(errMsg + "_URL:" + strUrl + "-pData:" + xmlStr + "-" + strReturn, true);
            }
            else
            {
                object reItem = null;
                // The trimmed reply is deserialized into InsertResourceResult. A reply that does
                // not parse, a null result, or Success set to false all leave ret empty.
                if (WindowsFormsUpload.Utils.SerializeUtils.Serialize(strReturn.Trim(), typeof(InsertResourceResult), ref reItem, ref errMsg) != 0)
                {
                    InfoLog.write("上传序列化返回结果出正常_URL:" + strUrl + "-pData:" + xmlStr + "-" + strReturn, true);
                }
                else
                {
                    InsertResourceResult res_ret = reItem as InsertResourceResult;
                    if (res_ret == null)
                    {
                        errMsg = string.Format(UploadSuccess.local_ossising_upload_over_save_faile_ResourceInfoId_null, new object[0]);
                        InfoLog.write(UploadSuccess.local_ossising_upload_over_save_faile_ResourceInfoId_null);
                    }
                    else if (res_ret.Success == false)
                    {
                        InfoLog.write("上传返回结果成功标识：" + res_ret.Success.ToString() + "_URL:" + strUrl + "-pData:" + xmlStr + "-" + strReturn, true);
                        errMsg = string.Format(UploadSuccess.local_ossising_upload_over_save_faile_ResourceInfoId_null, new object[0]);
                    }
                    else
                    {
                        ret = res_ret.ResourceInfoId;
                    }
                }
            }
            #endregion
            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = string.Format(UploadSuccess.local_ossising_upload_over_save_faile_ResourceInfoId_null, new object[0]);
            }
            return ret;
        }
        #endregion
        /// <summary>
        /// 增加互动调研工具
        /// </summary>
        /// <param name="thumbnail_path"></param>
        /// <param name="URL"></param>
        private Microsoft.Office.Interop.PowerPoint.Shape AddinToolAPI(string thumbnail_path, string URL)
        {
            // Embeds a garrirex_browser OLE control with thumbnail_path and URL. A presentation is
            // ensured and chosen as in ChangeProgressBar, the selected slide is used (or a new one
            // if the presentation is empty), and the control moves to a later slide when that
            // slide already holds one. The control gets a new GUID as tool_serialize and is sized
            // 640 by 360 and centered. Returns the shape, or null if an error was logged before it
            // was created.
            Microsoft.Office.Interop.PowerPoint.Shape oleObjShape = null;
            try
            {
                bool bppfound = false;
                bool hasEmbed = false;
                foreach (System.Windows.Controls.UserControl ctrl in PelleMexWindow.tab.list_Control)
                {
                    if (ctrl is PelleMex.DSPLPPT.PPTUserControl)
                    {
                        bppfound = true;
                    }
                }
                if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !bppfound)
                {
                    PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                }
                Presentation slidespptssssss = null;
                if (PelleMexWindow.tab.cur_control is PelleMex.DSPLPPT.PPTUserControl)
                {
                    slidespptssssss = (PelleMexWindow.tab.cur_control as PelleMex.DSPLPPT.PPTUserControl).Pres;
                }
                else
                {
                    slidespptssssss = PelleMexWindow.tab.pptApp.ActivePresentation;
                }
                // This is the slide count, so Slides[currIndex] below is the last slide. It stays
                // 0 when the presentation was empty, even after a slide is added below.
                int currIndex = slidespptssssss.Slides.Count;
                Shapes sps = null;
                if (currIndex == 0)
                {
                    Microsoft.Office.Interop.PowerPoint.Slide newslide00001 = slidespptssssss.Slides.Add(1, PpSlideLayout.ppLayoutTitle);
                    newslide00001.Select();
                    sps = newslide00001.Shapes;
                    // Walks from the last shape downward and stops at the first shape that is not
                    // msoShapeNotPrimitive. Among the shapes passed, only those with an empty text
                    // frame are deleted, and walking downward keeps the indexes of unvisited
                    // shapes valid after each delete.
                    for (int i = newslide00001.Shapes.Count; i > 0; i--)
                    {
                        Shape shape = newslide00001.Shapes[i];
                        if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                        {
                            break;
                        }
                        if (shape.HasTextFrame == MsoTriState.msoTrue)
                        {
                            if (shape.TextFrame.HasText == MsoTriState.msoFalse)
                                shape.Delete();
                        }
                    }
                    newslide00001.Select();
                }
                else
                {
                    Microsoft.Office.Interop.PowerPoint.Slide slidespptss = null;
                    try
                    {
                        int currSlide = slidespptssssss.Windows[1].Selection.SlideRange.SlideIndex;
                        slidespptss = slidespptssssss.Slides[currSlide];
                        sps = slidespptssssss.Windows[1].Selection.SlideRange.Shapes;
                    }
                    catch (Exception)
                    {
                        slidespptss = slidespptssssss.Slides[1];
                        slidespptss.Select();
                    }
                    sps = slidespptss.Shapes;
                    for (int i = slidespptss.Shapes.Count; i > 0; i--)
                    {
                        Shape shape = slidespptss.Shapes[i];
                        if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                        {
                            break;
                        }
                        if (shape.HasTextFrame == MsoTriState.msoTrue)
                        {
                            if (shape.TextFrame.HasText == MsoTriState.msoFalse)
                                shape.Delete();
                        }
                    }
                }
                // Only the first shape that is an OLE control named garrirex_browser (compared
                // ignoring case) counts. If one is found, the new control goes on another slide so
                // that a slide never holds two of them.
                foreach (Microsoft.Office.Interop.PowerPoint.Shape sp in sps)
                {
                    if (sp.Type == MsoShapeType.msoOLEControlObject)
                    {
                        // OLEFormat.Object is late-bound (the control behind the shape), hence dynamic.
                        if (((string)((dynamic)sp.OLEFormat.Object).Name).ToLower().Equals("garrirex_browser"))
                        {
                            hasEmbed = true;
                            break;
                        }
                    }
                }
                // The chosen slide already has a control. With more than one slide, the last slide
                // is used unless it holds one too, in which case a title slide is appended. With a
                // single slide, a slide is appended after it. Appended slides are cleared the same
                // way as above.
                if (hasEmbed)
                {
                    Microsoft.Office.Interop.PowerPoint.Slide slidessss = null;
                    if (currIndex > 1)
                    {
                        bool existEmbed = false;
                        slidessss = slidespptssssss.Slides[(int)currIndex];
                        sps = slidessss.Shapes;
                        foreach (Microsoft.Office.Interop.PowerPoint.Shape sp in sps)
                        {
                            if (sp.Type == MsoShapeType.msoOLEControlObject)
                            {
                                if (((string)((dynamic)sp.OLEFormat.Object).Name).ToLower().Equals("garrirex_browser"))
                                {
                                    existEmbed = true;
                                    break;
                                }
                            }
                        }
                        if (existEmbed)
                        {
                            slidessss = slidespptssssss.Slides.Add(currIndex + 1, PpSlideLayout.ppLayoutTitle);
                            slidessss.Select();
                            for (int i = slidessss.Shapes.Count; i > 0; i--)
                            {
                                Shape shape = slidessss.Shapes[i];
                                if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                                {
                                    break;
                                }
                                if (shape.HasTextFrame == MsoTriState.msoTrue)
                                {
                                    if (shape.TextFrame.HasText == MsoTriState.msoFalse)
                                        shape.Delete();
                                }
                            }
                        }
                    }
                    else
                    {
                        slidessss = slidespptssssss.Slides.Add(currIndex + 1, PpSlideLayout.ppLayoutTitle);
                        slidessss.Select();
                        for (int i = slidessss.Shapes.Count; i > 0; i--)
                        {
                            Shape shape = slidessss.Shapes[i];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            if (shape.HasTextFrame == MsoTriState.msoTrue)
                            {
                                if (shape.TextFrame.HasText == MsoTriState.msoFalse)
                                    shape.Delete();
                            }
                        }
                    }
                    // The control is created from the class name garrirex_browser at 0,0 with size
                    // 50 by 50; its size and position are set below.
                    oleObjShape = slidessss.Shapes.AddOLEObject(0, 0, 50, 50, "garrirex_browser", "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse);
                }
                else
                {
                    // No control was found on the chosen slide, so the new one goes straight into
                    // that slide's shapes.
                    oleObjShape = sps.AddOLEObject(0, 0, 50, 50, "garrirex_browser", "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse);
                }
                // Defaults of 595 by 841 are used when the page setup cannot be read.
                float SlHeight = 841;
                float currSWidth = 595;
                try
                {
                    SlHeight = slidespptssssss.PageSetup.SlideHeight;
                    currSWidth = slidespptssssss.PageSetup.SlideWidth;
                }
                catch (Exception ex)
                {
                    InfoLog.write("AddinToolAPI : " + ex.Message);
                }
                int ctlwdth = Convert.ToInt32(currSWidth);
                int ctlheight = Convert.ToInt32(SlHeight);
                int widthcurrentctl = 640;
                int heightcurrent = 360;
                // The embedded control's properties are set through late-bound reflection on
                // OLEFormat.Object, so the names thumbnail_path, landing_url and tool_serialize
                // must match that control.
                object[] initialparams = new object[1] { thumbnail_path };
                oleObjShape.OLEFormat.Object.GetType().InvokeMember("thumbnail_path",
                System.Reflection.BindingFlags.SetProperty, null, oleObjShape.OLEFormat.Object, initialparams);
                initialparams = new object[1] { URL };
                oleObjShape.OLEFormat.Object.GetType().InvokeMember("landing_url",
                System.Reflection.BindingFlags.SetProperty, null, oleObjShape.OLEFormat.Object, initialparams);
                //set tool_serialize
                string tool_str = Guid.NewGuid().ToString();
                initialparams = new object[1] { tool_str };
                oleObjShape.OLEFormat.Object.GetType().InvokeMember("tool_serialize",
                System.Reflection.BindingFlags.SetProperty, null, oleObjShape.OLEFormat.Object, initialparams);
                oleObjShape.Width = 640;
                oleObjShape.Height = 360;
                // Centering uses integer division: on a 960 by 540 slide the control lands at left
                // 160, top 90. A slide narrower than 640 gives a negative left offset.
                oleObjShape.Left = (ctlwdth - widthcurrentctl) / 2;
                oleObjShape.Top = (ctlheight - heightcurrent) / 2;
            }
            catch (Exception ex)
            {
                InfoLog.write("往PPT插入图表发生错误：" + ex.Message);
            }
            return oleObjShape;
        }


        #region
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// A double-click toggles between this class's maximized and normal layouts, as
        /// Max_Btn_Click does. A single press drags the window only while state is Normal and the
        /// button is down.
        /// </summary>
        private void _menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (this.state == WindowState.Normal)
                {
                    this.state = WindowState.Maximized;
                    // The current bounds are saved so that a later restore returns to them.
                    this.rcnormal = new Rect(Left, Top, Width, Height);
                    this.Left = this.s_workarealef;
                    this.Top = this.s_workareatop;
                    Width = this.s_workareaw;
                    Height = this.s_workareah;
                    // ActualHeight and ActualWidth keep the old size until layout runs, so the
                    // host first takes the previous size; Window_SizeChanged resizes it once the
                    // new size applies.
                    this.sp_broswer.Height = this.ActualHeight - 58;
                    this.sp_broswer.Width = this.ActualWidth;
                    this.m_maxpath.Visibility = System.Windows.Visibility.Collapsed;
                    this.m_restorepath.Visibility = System.Windows.Visibility.Visible;
                    this.WindowState = System.Windows.WindowState.Maximized;
                }
                else if (this.state == WindowState.Maximized)
                {
                    this.state = WindowState.Normal;
                    this.Left = rcnormal.Left;
                    this.Top = rcnormal.Top;
                    Width = this.rcnormal.Width;
                    Height = this.rcnormal.Height;
                    this.sp_broswer.Height = this.ActualHeight - 58;
                    this.sp_broswer.Width = this.ActualWidth;
                    this.m_maxpath.Visibility = System.Windows.Visibility.Visible;
                    this.m_restorepath.Visibility = System.Windows.Visibility.Collapsed;
                    this.WindowState = System.Windows.WindowState.Normal;
                }
                this.UpdateLayout();
                return;
            }
            if (e.ButtonState == MouseButtonState.Pressed && this.state == WindowState.Normal)
            {
                this.DragMove();
            }
        }
        private void DockPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Same toggle as the title-bar double-click: it swaps the maximize and restore icons and
        /// sets WindowState together with state.
        /// </summary>
        private void Max_Btn_Click(object sender, RoutedEventArgs e)
        {
            if (this.state == WindowState.Normal)
            {
                this.state = WindowState.Maximized;
                //记录未最大化前窗口信息
                this.rcnormal = new Rect(Left, Top, Width, Height);
                this.Left = this.s_workarealef;
                this.Top = this.s_workareatop;
                Width = this.s_workareaw;
                Height = this.s_workareah;
                this.sp_broswer.Height = this.ActualHeight - 58;
                this.sp_broswer.Width = this.ActualWidth;

                this.m_maxpath.Visibility = System.Windows.Visibility.Collapsed;
                this.m_restorepath.Visibility = System.Windows.Visibility.Visible;

                this.WindowState = System.Windows.WindowState.Maximized;
            }
            else if (this.state == WindowState.Maximized)
            {
                this.state = WindowState.Normal;
                //还原窗口信息
                this.Left = rcnormal.Left;
                this.Top = rcnormal.Top;
                Width = this.rcnormal.Width;
                Height = this.rcnormal.Height;
                this.sp_broswer.Height = this.ActualHeight - 58;
                this.sp_broswer.Width = this.ActualWidth;
                this.m_maxpath.Visibility = System.Windows.Visibility.Visible;
                this.m_restorepath.Visibility = System.Windows.Visibility.Collapsed;
                this.WindowState = System.Windows.WindowState.Normal;
            }

            this.UpdateLayout();


        }

        /// <summary>
        /// Closes directly, without the hiding, reparenting and upload exit that CloseWindowFromTag
        /// performs.
        /// </summary>
        private void Close_Btn_Click(object sender,RoutedEventArgs e)
        {
            this.Close();
        }

        private void Min_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing leaves state and rcnormal unchanged, so the maximize toggle keeps its
            // previous mode.
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        #endregion

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }
    }
}
