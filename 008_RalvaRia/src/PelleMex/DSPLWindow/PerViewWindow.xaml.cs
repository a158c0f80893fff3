/*
 * Shows a resource preview in an embedded browser window sized to the screen work area, and lets
 * the user add that resource. The caller sets strURL, strJS, strTitle, strType and strDowninfo
 * before the window loads; on load the page opens and strJS runs after each load end. The add
 * button either hands the resource to AddResourceControl at once and closes, or starts a
 * background download whose progress messages NotifyProce moves onto the UI thread. At 100 percent
 * the owner is told once and the window closes, which disposes the browser and stops downloads
 * through ExitDown.
 */
using System;
using log4net;
using System.IO;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Imaging;
using Newtonsoft.Json;

using System.Threading;
using System.Windows.Threading;

using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;

using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.Enumeration;
using RalvaRia.VSTOEditer;
using RalvaRia.PelleMex;

using RalvaRia.UpLoadAndDownLoad;
using RalvaRia.WindowsAPI;
using RalvaRia.CalteLor;
using System.Windows.Input;

namespace RalvaRia.PelleMex.DSPLWindow
{
    public partial class PerViewWindow : Window
    {
        /// <summary>
        /// Window_Loaded, Cef_lesson_OnLoadEnd and DownInfo read these strings, so they must be set
        /// before the window loads; the constructor starts them as empty strings, not null.
        /// </summary>
        public string strURL;
        public string strJS;
        public string strTitle;
        public string strDowninfo;
        /// <summary>
        /// The work-area size is divided by StaticVariableEnum.s_scale, while its top-left corner
        /// is kept unscaled; the constructor caps the window with the size and MaxInitial places
        /// it.
        /// </summary>
        public double s_workareaw;
        public double s_workareah;
        public double s_workareatop;
        public double s_workarealef;
        /// <summary>
        /// This is a plain field, not the Window.WindowState property. It starts at the enum
        /// default Normal, so the first MaxInitial call takes its sizing branch and then records
        /// Maximized without changing the real window state.
        /// </summary>
        public WindowState state;
        private Rect rcnormal;
        /// <summary>
        /// Being static, it holds the handle of whichever instance loaded last; Window_Closed
        /// reparents that handle and ExitDown resets it to zero.
        /// </summary>
        public static IntPtr hwnd = IntPtr.Zero;

        // 定义变量
        public string strType;
        /// <summary>
        /// Guards the notify-and-close at 100 percent so it happens once; DownFile clears it before
        /// each start so that a new completion can act.
        /// </summary>
        private bool bPPTOpen;
        public DDownFinsh DownFinsh;
        private Object obj = new Object();
        private bool bProce;
        public Window OwnerWindow;
        private string m_imgPath;
        public delegate void DDownFinsh(LorreLix.MutThreadDownLoadFile.DownMsg msg);
        public PerViewWindow()
        {
            strURL = "";
            strJS = "";
            strTitle = "";
            strDowninfo = "";
            strType = "";


            InitializeComponent();

            // Example: a 1920-pixel work area with s_scale 1.5 gives a width of 1280, which also
            // becomes MaxWidth.
            s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
            s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
            s_workareatop = System.Windows.Forms.SystemInformation.WorkingArea.Top;
            s_workarealef = System.Windows.Forms.SystemInformation.WorkingArea.Left;
            this.MaxWidth = s_workareaw;
            this.MaxHeight = s_workareah;

            MaxInitial(0, 0);
        }

        private void MaxInitial(double left, double top)
        {
            try
            {
                if (state == System.Windows.WindowState.Normal)
                {
                    this.state = WindowState.Maximized;
                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    this.Width = s_workareaw;
                    this.Height = s_workareah;
                    // Only the 77 is divided by s_scale, because division binds tighter than
                    // subtraction: Height 1000 with s_scale 1.25 gives 1000 - 61.6 = 938.4.
                    cef_lesson.Height = this.Height - 77 / RalvaRia.ObvoTor.StaticVariableEnum.s_scale;
                    cef_lesson.Width = this.Width;
                }
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write("ZiYuanView  MaxInitial Error:" + ex.Message, true);
            }
            // Runs again outside the try, so layout is refreshed even when sizing threw.
            this.UpdateLayout();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle goes into the shared static field that Window_Closed later passes
            // to SetParent.
            hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            cef_lesson.Height = this.Height - 77;
            cef_lesson.Width = this.Width;
            lab_title.Content = strTitle;
            cef_lesson.URL = strURL;
            cef_lesson.OnLoadEnd += Cef_lesson_OnLoadEnd;
            cef_lesson.LoadingStateChangedEvent += Web_browser_LoadingStateChangedEvent;
        }


        private bool browser_Loading = true;
        void Web_browser_LoadingStateChangedEvent(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            browser_Loading = e.IsLoading;
        }


        private void Cef_lesson_OnLoadEnd(object browserControl, CefSharp.FrameLoadEndEventArgs frameLoadEndArgs)
        {
            try
            {
                // Runs on every load-end notification, so strJS is injected again after each
                // navigation, including ones started by loadURL; script errors are logged and the
                // window stays open.
                cef_lesson.ExecuteJavascript(strJS);
            }
            catch (Exception ex)
            {
                InfoLog.write("Cef_lesson_OnLoadEnd error:" + ex.Message, true);
            }
        }

        public void loadURL(string URL)
        {
            cef_lesson.LoadURL(URL);
        }

        private void btn_view_Click(object sender, RoutedEventArgs e)
        {

        }

        private void zy_view_Click(object sender, RoutedEventArgs e)
        {

        }

        private void dt_view_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("btn_close_Click error:" + ex.Message, true);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            lab_title.Content = strTitle;
        }

        private void AddinButton_Click(object sender, RoutedEventArgs e)
        {
            // Disabling the button stops a second click from starting a parallel download. Only
            // the StartDown error path in DownFile turns it back on, since success closes the
            // window.
            add_btn.IsEnabled = false;
            DownInfo(strType);
        }
        public void ExitDown()
        {
            // Called from Window_Closed only after that method has used the shared handle.
            RalvaRia.UpLoadAndDownLoad.DSDownLoad.ExitDownLoad();
            PerViewWindow.hwnd = IntPtr.Zero;
        }
        public void DownInfo(string type)
        {
            try
            {
                DSUtil.InfoLog.write("开始下载" + type + "资源，下载信息是：" + strDowninfo + "，名称:" + strTitle, true);
                string Filename = strDowninfo;
                string resTitle = strTitle;
                // These three types need no file download. The resource goes to AddResourceControl
                // under the strDowninfo name, and the window closes right away, so NotifyProce
                // never runs.
                if (type.Equals("介绍") || type.Equals("案例") || type.Equals("PPT"))
                {
                    AddResourceControl add = new AddResourceControl();
                    if (!type.Equals("PPT"))
                        add.AddinPngHyperLinkAPI(Filename, SourceType.TEST, resTitle);
                    else
                    {
                        // When no image path is set, PPT falls back to WebPPTImage.png in the
                        // config folder under SystemConfigInfo.s_Path, and that default stays for
                        // later calls.
                        if (string.IsNullOrEmpty(this.strImgPath))
                            this.strImgPath = SystemConfigInfo.s_Path + @"\config\WebPPTImage.png";
                        add.AddinDWSImageHyperLinkAPI(Filename, strImgPath, SourceType.SWF, resTitle, "", "", new Point());
                    }
                    this.Close();
                }
                else
                    DownFile(Filename, resTitle, type);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("DownInfo Err:" + ex.Message, true);
            }
        }
        private void DownFile(string FileName, string strResTitel, string restype)
        {
            try
            {
                // The file work runs on a new thread so the UI keeps responding. The outer catch
                // covers only creating and starting the thread, not code inside the lambda.
                var t = new Thread(() =>
                {
                    // The first two characters of the name pick the subfolder. For "ab123.pptx"
                    // the file is saved as s_MaterialPath\ab\ab123.pptx and the URL ends in
                    // /ab/ab123.pptx. A name shorter than two characters makes Substring throw on
                    // the worker thread.
                    string relativePath = FileName.Substring(0, 2);

                    string strPath = SystemConfigInfo.s_MaterialPath + @"\" + relativePath;
                    string savePath = strPath + @"\" + FileName;
                    //判断文档是否已存在  
                    try
                    {
                        if (!Directory.Exists(strPath))
                            Directory.CreateDirectory(strPath);

                        // Paths containing "product" never take the reuse branch below, so they
                        // are always downloaded. When no .ds file sits beside the old copy, that
                        // copy is deleted first.
                        if (File.Exists(savePath) && savePath.Contains("product"))
                        {
                            if (!File.Exists(savePath + ".ds"))
                                File.Delete(savePath);
                        }

                        // Any other existing file without a .ds sibling counts as complete. A 100
                        // message goes straight to NotifyProce, which notifies the owner and
                        // closes the window with no network access. When a .ds sibling exists, the
                        // file is downloaded again.
                        if (File.Exists(savePath) && !File.Exists(savePath + ".ds") && !savePath.Contains("product"))
                        {
                            LorreLix.MutThreadDownLoadFile.DownMsg dmsg = new LorreLix.MutThreadDownLoadFile.DownMsg();
                            dmsg.size = 100;
                            dmsg.tag = savePath;
                            dmsg.strfilename = strResTitel;
                            dmsg.strResType = restype;
                            bPPTOpen = false;
                            NotifyProce(dmsg);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors in these checks are logged and the download still goes ahead.
                        InfoLog.write("文件判断错误，该错误不影响正常使用:" + ex.Message, true);
                        InfoLog.write("文件判断错误，该错误不影响正常使用:" + ex.Message, true);
                    }
                    //根据编号创建人参数    
                    String synPerCode = System.Guid.NewGuid().ToString();
                    // A fresh GUID and the current time are passed to StartDown on every attempt.
                    DateTime synPerDate = System.DateTime.Now;

                    string strInteractionUrl = "";
                    // The cloud setting chooses between the object-storage download base and the
                    // server plus public-resource path. Both URLs then continue with
                    // s_resource_path, the two-character folder and the file name.
                    if (SystemConfigInfo.s_isCloud)
                        strInteractionUrl = SystemConfigInfo.s_oss_down_url + "/" + SystemConfigInfo.s_resource_path + "/" + relativePath + "/" + FileName;
                    else
                        strInteractionUrl = SystemConfigInfo.s_server + SystemConfigInfo.s_Resource_public + "/" + SystemConfigInfo.s_resource_path + "/" + relativePath + "/" + FileName;
                    InfoLog.write("文件下载连接地址:" + strInteractionUrl, true);
                    LorreLix.MutThreadDownLoadFile.DownloadProgressListener listener = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
                    // The listener sends every progress message to NotifyProce, which moves the
                    // work to the UI thread itself.
                    listener.doSendMsg += new LorreLix.MutThreadDownLoadFile.DownloadProgressListener.dlgSendMsg(NotifyProce);

                    bProce = false;
                    // Reset before starting so that the coming 100 message can notify the owner
                    // and close this window.
                    bPPTOpen = false;
                    string err = DSDownLoad.StartDown(strInteractionUrl, savePath, 4, "", synPerCode, synPerDate, listener, strResTitel, restype,"");


                    // StartDown returns non-empty text on failure, and that text is shown to the
                    // user.
                    if (!string.IsNullOrEmpty(err))
                    {
                        // The UI controls belong to the dispatcher thread, so the message box and
                        // the button and progress-bar reset are queued there rather than run on
                        // the worker thread.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            DSUtil.StaticFunctionHelper.MyMessageBox(err, this);
                            add_btn.IsEnabled = true;
                            processbar.Value = 0;
                        }));
                    }
                });
                t.Start();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("启动文件下载失败:" + ex.Message, true);
            }
        }

        public string strImgPath
        {
            get { return m_imgPath; }
            // Only code in the same assembly can set this; DownInfo fills in a default when it is
            // empty.
            internal set { m_imgPath = value; }
        }

        private void NotifyProce(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            // Messages arrive on download threads, so each update is queued on the dispatcher at
            // Background priority, behind input and rendering.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(() =>
            {
                try
                {
                    processbar.Value = msg.size;
                    this.UpdateLayout();
                    // Convert.ToInt16 makes the size a whole number before the comparison; a value
                    // outside the Int16 range throws, and the catch below logs it.
                    if (Convert.ToInt16(msg.size) == 100)
                    {
                        lock (obj)
                        {
                            this.UpdateLayout();
                            DispatcherHelper.DoEvents();
                            // Several 100 messages can arrive. The flag together with the lock
                            // makes sure the owner is notified and the window closed only once.
                            // OwnerWindow must be a PelleMexWindow, or the cast yields
                            // null and the error is only logged.
                            if (!this.bPPTOpen)
                            {
                                this.bPPTOpen = true;
                                (this.OwnerWindow as PelleMexWindow).NotifyProce(msg);
                                this.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("NotifyProce Error:" + ex.Message, true);
                }
            }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try{
                this.Close();
            }catch(Exception ex)
            {
                InfoLog.write("Button_Click Error:" + ex.Message, true);
            }
        }

        private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Example: with ActualHeight 800 both panels get 723, using an unscaled 77. A
                // resulting negative height is rejected by WPF with an exception, which is logged.
                if (this.ActualHeight > 40)
                    root_lesson.Height = this.ActualHeight - 77;
                root_lesson.Width = this.ActualWidth;

                if (cef_lesson != null)
                {
                    cef_lesson.Height = this.ActualHeight - 77;
                    cef_lesson.Width = this.ActualWidth;

                }
            }
            catch (Exception ex)
            {
                InfoLog.write("RootGrid_SizeChanged error:" + ex.Message, true);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // The handle is used here before ExitDown sets the shared field back to zero, so
                // these two calls must stay in this order.
                RalvaRia.WindowsAPI.Win32APIS.SetParent(PerViewWindow.hwnd, RalvaRia.WindowsAPI.Win32APIS.GetDesktopWindow());
                ExitDown();
            }
            catch (Exception ex)
            {
                InfoLog.write("btn_close_Click error:" + ex.Message, true);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Every close path goes through here before Window_Closed, so the browser is
                // disposed before the handle is reparented and downloads stop.
                cef_lesson.Dispose();
            }
            catch (Exception ex)
            {
                InfoLog.write("Window_Closing error:" + ex.Message, true);
            }
        }
    }
}
