/*
 * Shows a page in an embedded browser and lets the user insert the previewed resource into the
 * owning window. Once a page finishes loading, Insert is enabled and the configured script runs on
 * the page. Insert either sends a JSON resource message at once (types "0", "1", "64") or
 * downloads the file on a worker thread. Completion reaches NotifyProce, which passes the message
 * to OwnerWindow once, guarded by a lock and bPPTOpen, and then closes the form. Closing the form
 * always calls ExitDown to stop downloading.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ToolBrowser.ObvoTor;
using ToolBrowser.DSUserControl;
using ToolBrowser.ObteRix;
using ToolBrowser.UpLoadAndDownLoad;

namespace ToolBrowser.CommanForm
{
    public partial class PerViewForm : BaseForm
    {
        /// <summary>
        /// Working-area size captured in the constructor and used only to centre the form.
        /// </summary>
        public double s_workareaw;
        public double s_workareah;
        /// <summary>
        /// Created in the Load handler, so loadURL works only after the form has loaded.
        /// </summary>
        DSCEFControl cef_browser = null;
        /// <summary>
        /// Read once in the Load handler, so it must be set before the form is shown.
        /// </summary>
        public string strURL = "http://www.sogou.com/";
        public string strType = "";
        /// <summary>
        /// Run after every completed page load, not just the first one.
        /// </summary>
        public string strJS = "";
        public string strTitle = "";
        /// <summary>
        /// File name used by DownInfo, both in the insert message and as the download target.
        /// </summary>
        public string strDowninfo = "";
        /// <summary>
        /// Makes NotifyProce pass a completion to the owner only once; reset before each download
        /// or cached-file hit.
        /// </summary>
        private bool bPPTOpen = false;

        public delegate void DDownFinsh(LorreLix.MutThreadDownLoadFile.DownMsg msg);
        public DDownFinsh DownFinsh;
        /// <summary>
        /// Lock object that makes the check-and-set of bPPTOpen atomic across download threads.
        /// </summary>
        private object obj = new object();
        private bool bProce = false;
        /// <summary>
        /// NotifyProce casts this to SubjectToolForm or else to SourceMaterialForm, so it must be
        /// one of those.
        /// </summary>
        public Form OwnerWindow = null;

        public PerViewForm()
        {
            InitializeComponent();
            this.Load += new System.EventHandler(TestForm_Load);


            s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width;
            s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height;

            // Centres the form, e.g. a 1920x1040 working area and an 800x450 form give (560, 295);
            // Width/2 is integer division before the double subtraction.
            Location = new System.Drawing.Point(Convert.ToInt32((double)(this.s_workareaw / 2 - this.Width / 2)),
                Convert.ToInt32((double)(this.s_workareah / 2 - this.Height / 2)));

            // The form opens maximized; the centred Location is its normal-state position.
            this.WindowState = FormWindowState.Maximized;
        }

        private void TestForm_Load(object sender, EventArgs e)
        {
            // Insert stays disabled until a page load finishes, so nothing is inserted before the
            // preview exists.
            btn_insert.Enabled = false;

            if (null == this.cef_browser)
            {
                this.cef_browser = new DSCEFControl();
                this.cef_browser.Width = this.Width;
                this.cef_browser.Height = this.Height;
                this.cef_browser.URL = strURL;

                cef_browser.OnLoadEnd += new DSCEFControl.DOnLoadEnd(cef_lesson_OnLoadEnd);
                // Dock Fill overrides the Width and Height set above, so the browser follows the
                // panel's size.
                this.cef_browser.Dock = DockStyle.Fill;
                this.panel_broswer.Controls.Add(this.cef_browser);
            }
        }

        //CEF加载完页面
        void cef_lesson_OnLoadEnd(object browserControl, CefSharp.FrameLoadEndEventArgs frameLoadEndArgs)
        {
            // The load-end event can arrive off the UI thread, so the button is changed through
            // Invoke.
            try
            {
                this.Invoke(new MethodInvoker(delegate ()
                {
                    btn_insert.Enabled = true;
                }));
                //执行插入的JS
                cef_browser.ExecuteJavascript(strJS);
            }
            catch (Exception ex)
            {
                // A failure here is only logged; the page stays shown.
                InfoLog.write("加载完页面=====" + ex.Message, true);
            }
        }
     
        ///CEF加载Url
        public void loadURL(string URL)
        {
            cef_browser.LoadURL(URL);
        }

        //退出下载
        public void ExitDown()
        {
            DSDownLoad.ExitDownLoad();
        }

        //下载文件
        public void DownInfo(string type)
        {
            try
            {
                InfoLog.write("DownInfo     type      " + type + "    strDowninfo     " + strDowninfo + "    strTitle    " + strTitle, true);
                string strfilename = strDowninfo;
                string strResTitel = strTitle;
                //插入资源
                if (type.Equals("0") || type.Equals("1") || type.Equals("64"))
                {
                    // Type "64" sends strImgPath as the path; types "0" and "1" send an empty
                    // path.
                    string strpath = "";
                    if (!type.Equals("64"))
                    {
                        strpath = "";
                    }
                    else
                    {
                        strpath = strImgPath;
                    }
                    // Builds
                    // {"TypeID":"2","Oper":"","Addr":"","Resource":[{"File":name,"Path":path,"Title":"","ResType":"64","Param":""}]};
                    // ResType is "64" for all three types.
                    Newtonsoft.Json.Linq.JObject o = new Newtonsoft.Json.Linq.JObject();
                    o.Add("TypeID", "2");
                    o.Add("Oper", "");
                    o.Add("Addr", "");
                    Newtonsoft.Json.Linq.JArray array = new Newtonsoft.Json.Linq.JArray();
                    Newtonsoft.Json.Linq.JObject o1 = new Newtonsoft.Json.Linq.JObject();
                    o1.Add("File", strfilename);
                    o1.Add("Path", strpath);
                    o1.Add("Title", "");
                    o1.Add("ResType", "64");
                    o1.Add("Param", "");
                    array.Add(o1);
                    o.Add("Resource", array);
                    string m = o.ToString();
                    // The message is sent and the form closes without downloading anything.
                    StaticFunctionHelper.SendMsg("InsertResource", m);
                    this.Close();
                }
                else
                {
                    // Other types download; Insert stays disabled unless the name is invalid or
                    // the download reports an error.
                    DownFile(strfilename, strResTitel, type);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("下载错误====" + ex.Message, true);
            }
        }

        //下载
        private void DownFile(string FileName, string strResTitel,string restype)
        {
            try
            {
                // A name shorter than two characters has no subfolder; Insert is enabled again.
                if (FileName == null || FileName.Length < 2)
                {
                    InfoLog.write("下载文件名无效====" + FileName, true);
                    btn_insert.Enabled = true;
                    return;
                }
                // The download runs on its own thread, so DownFile returns at once and the UI
                // stays responsive.
                System.Threading.Thread t = new System.Threading.Thread(delegate ()
               {
                   // The first two characters of the file name pick the subfolder, both locally
                   // and on the server, e.g. "ab1234.ppt" goes to "<material>/ab" and
                   // "<server>/<resource path>/ab/ab1234.ppt".
                   string strpath1 = FileName.Substring(0, 2);
                   string strpath = ObvoTor.SystemConfigInfo.s_MaterialPath + "/" + strpath1;
                   string strReslutpath = strpath + "/" + FileName;
                   try
                   {
                       if (!System.IO.Directory.Exists(strpath))
                       {
                           System.IO.Directory.CreateDirectory(strpath);
                       }
                       // An existing .mp4 with no matching ".back" file is deleted so that it is
                       // fetched again; ".mp4" is matched anywhere in the path.
                       if (System.IO.File.Exists(strReslutpath) && strReslutpath.Contains(".mp4") && !System.IO.File.Exists(strReslutpath + ".back"))
                       {
                           System.IO.File.Delete(strReslutpath);
                       }

                       // Any other file already present with no ".back" file counts as finished,
                       // so a size-100 message goes straight to NotifyProce and the form closes.
                       if (System.IO.File.Exists(strReslutpath) && !System.IO.File.Exists(strReslutpath + ".back") && !strReslutpath.Contains(".mp4"))
                       {
                           LorreLix.MutThreadDownLoadFile.DownMsg msg = new LorreLix.MutThreadDownLoadFile.DownMsg();
                           msg.size = 100;
                           msg.tag = strReslutpath;
                           msg.strfilename = strResTitel;
                           msg.strResType = restype;
                           bPPTOpen = false;
                           NotifyProce(msg);
                           return;
                       }
                   }
                   catch (Exception ex)
                   {
                       // A failure while checking the local file is logged and the download still
                       // goes ahead.
                       InfoLog.write("判断文件是否已经下载====" + ex.Message, true);
                   }
                   string strHID = Guid.NewGuid().ToString();
                   DateTime s = DateTime.Now;
                   string remoteAddress = "";
                   // For example "ab1234.ppt" is fetched from "<server>/<resource
                   // path>/ab/ab1234.ppt".
                   remoteAddress = ObvoTor.SystemConfigInfo.s_server + "/" + ObvoTor.SystemConfigInfo.s_resource_path + "/" + strpath1 + "/" + FileName;
                   InfoLog.write("下载文件地址     " + remoteAddress, true);
                   LorreLix.MutThreadDownLoadFile.DownloadProgressListener downListener = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
                   // Progress reports from the download go to NotifyProce, which acts only on size
                   // 100.
                   downListener.doSendMsg = NotifyProce;
                   bProce = false;
                   bPPTOpen = false;
                   string strDownResult = DSDownLoad.StartDown(remoteAddress, strReslutpath, 4, "", strHID, s, downListener, strResTitel, restype, "");
                   // A non-empty result is an error text: it is shown to the user and Insert is
                   // enabled again so they can retry.
                   if (!string.IsNullOrEmpty(strDownResult))
                   {
                       StaticFunctionHelper.MyMessageBox(strDownResult, this);

                       this.Invoke(new MethodInvoker(delegate ()
                       {
                           btn_insert.Enabled = true;
                       }));
                       return;
                   }
               });
                t.Start();
            }
            catch (Exception ex)
            {
                InfoLog.write("开启线程下载文件错误====" + ex.Message, true);
            }

        }

        /// <summary>
        /// Path sent for type "64" inserts; only code in this assembly can set it.
        /// </summary>
        public string strImgPath
        {
            get;
            internal set;
        }


        private void NotifyProce(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                // Only a completed download (size 100) is handled; lower progress values are
                // ignored.
                if (Convert.ToInt16(msg.size) == 100)
                {
                    // Two completion calls racing on separate threads cannot both pass the
                    // bPPTOpen check.
                    lock (obj)
                    {
                        if (!bPPTOpen)
                        {
                            bPPTOpen = true;
                            // The owner is notified on the UI thread before this form closes.
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                SubjectToolForm sform = OwnerWindow as SubjectToolForm;
                                if (null != sform)
                                    sform.NotifyProce(msg);
                                else
                                    (OwnerWindow as SourceMaterialForm).NotifyProce(msg);

                                this.Close();
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("下载完成打开文件错误" + ex.Message, true);
            }
        }

        private void btn_insert_Click(object sender, EventArgs e)
        {
            // Disabled first so repeated clicks cannot start several inserts or downloads.
            btn_insert.Enabled = false;
            DownInfo(this.strType);
        }

        private void PerViewForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, including the close after a successful insert, so any download
            // still running is stopped.
            this.ExitDown();
        }

        private void PerViewForm_SizeChanged(object sender, EventArgs e)
        {
            if (this.cef_browser != null)
            {
                // Called on every size change, including the one caused by maximizing at startup.
                this.cef_browser.IsDispose();
            }
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Close raises FormClosed, which stops any running download.
                this.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("取消=====" + ex.Message, true);
            }
        }

        private void PerViewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
    }
}
