/*
 * Hosts an embedded browser page that produces an HTML tool and passes the result back to the host
 * application through window messages. Once the page's frame has loaded, a script-callable handler
 * object is registered, and the page's calls come back as events on this form. An insert event
 * forwards its parameter and closes the form. An add event starts a worker thread that writes the
 * XML to a temp file and uploads it. The uploader's progress callback then registers the resource,
 * saves the preview PNG, sends the insert message and closes the form, with the fields pngData,
 * urlData and bFinsh carrying state between these steps.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DSCommon.DataModle;
using ToolBrowser.DSUserControl;
using CefSharp;
using RalvaRia;
using RalvaRia.UpLoadAndDownLoad;
using log4net;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json.Linq;
using ToolBrowser.ObvoTor;
using ToolBrowser.ObteRix;
using ToolBrowser.Hander;
using ToolBrowser.Modle;
using WindowsFormsUpload;
using WindowsFormsUpload.Interface;
using WindowsFormsUpload.Interfaces;
using WindowsFormsUpload.Utils;
using XmlHandler.IdealSchool;

namespace ToolBrowser.CommanForm
{
    /// <summary>
    /// Browser-hosting dialog; the host is told about it on load and released again in FormClosing.
    /// </summary>
    public class HtmlToolForm : BaseForm
    {
        /// <summary>
        /// Screen working-area size, read once in the constructor and used only to centre the form.
        /// </summary>
        public int s_workareaw;
        public int s_workareah;
        public int s_workareatop = 0;
        public int s_workarealef = 0;
        public int _width = 1200;
        public int _height = 720;
        private DSCEFControl cef_browser;
        /// <summary>
        /// Page loaded by the browser control when it is created in Load; since it is public, a
        /// caller must set it before the form is shown.
        /// </summary>
        public string url = @"http://tools.example:8000/tool/SpecialFigures/index.html";
        /// <summary>
        /// When this equals "StaticExtenal", the finished result goes out as ExternalInsertHtmlTool
        /// instead of InsertHtmlTool.
        /// </summary>
        public string strType = "";
        /// <summary>
        /// Set by the upload thread before the upload starts and read later by ChangeProgressBar,
        /// so both must be set before the upload reaches 100.
        /// </summary>
        private string pngData;
        private string urlData;
        /// <summary>
        /// Makes the completion branch of ChangeProgressBar run at most once per upload; DoUpload
        /// resets it to false before each upload.
        /// </summary>
        private bool bFinsh = false;
        private string m_tittlestr;
        /// <summary>
        /// Busy overlay shown by the insert button and closed on failure or when the form closes.
        /// </summary>
        private WaitForm wait;
        /// <summary>
        /// Margin used to inset the wait overlay: with 16, it sits 8 pixels right of the form and
        /// is 16 pixels narrower and 8 pixels shorter.
        /// </summary>
        private int iOffset = 16;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel_broswer;
        /// <summary>
        /// Centring uses Width and Height, so it must come after InitializeComponent has set the
        /// size.
        /// </summary>
        public HtmlToolForm()
        {
            InitializeComponent();
            s_workareaw = SystemInformation.WorkingArea.Width / 1;
            s_workareah = SystemInformation.WorkingArea.Height / 1;
            this.Location = new System.Drawing.Point(Convert.ToInt32(s_workareaw / 2 - Width / 2),
                Convert.ToInt32(s_workareah / 2 - Height / 2));
            this.Load += new System.EventHandler(this.TestForm_Load);
        }


        /// <summary>
        /// Creates the browser control only if none exists yet, so a repeated Load does not add a
        /// second control to the panel.
        /// </summary>
        private void TestForm_Load(object sender, EventArgs e)
        {
           
          
            if (cef_browser == null)
            {
                cef_browser = new DSCEFControl();
                cef_browser.Width = Width;
                cef_browser.Height = Height;
                cef_browser.URL = url;
                cef_browser.OnLoadEnd += new DSCEFControl.DOnLoadEnd(Cef_lesson_OnLoadEnd);
                cef_browser.UCFrameLoadEnd += new DSCEFControl.DUCFrameLoadEnd(Cef_browser_UCFrameLoadEnd);
                cef_browser.Dock = DockStyle.Fill;
                panel_broswer.Controls.Add(cef_browser);
            }
            // Sends this window's handle as text with ShowHtmlWindow; FormClosing later sends
            // ReleaseHtmlWindow as its counterpart.
            StaticFunctionHelper.SendMsg(MessageDefine.MapedFolderPath, "");
            StaticFunctionHelper.SendMsg(MessageDefine.ShowHtmlWindow, this.Handle.ToString());
        }
        /// <summary>
        /// Runs on every frame load end, so each load builds and registers a fresh handler object
        /// under the script name SubjectToolHandler, wired to this form's add and insert methods.
        /// </summary>
        void Cef_browser_UCFrameLoadEnd()
        {
            SubjectToolHandler subjecttoolcall = new SubjectToolHandler();
            subjecttoolcall.OwnerWindow = this;
            subjecttoolcall.addhandler += new SubjectToolHandler.AddToolEvent(Subjecttoolcall_addhandler);
            subjecttoolcall.inserttoolhandler += new SubjectToolHandler.PptInsertToolEvent(Subjecttoolcall_inserttoolhandler);
            cef_browser.RegJavascript("SubjectToolHandler", subjecttoolcall);
        }
        /// <summary>
        /// Insert path that needs no upload: the page's base64 parameter is wrapped as
        /// {"result":"ok","param":...} and sent to the host, and the form closes even if sending
        /// threw and was logged.
        /// </summary>
        void Subjecttoolcall_inserttoolhandler(string parambase64str)
        {
            try
            {
                JObject jOb = new JObject();
                jOb.Add("result", "ok");
                jOb.Add("param", parambase64str);
                string res = jOb.ToString();
                StaticFunctionHelper.SendMsg(MessageDefine.InsertHtmlTool, res);
            }
            catch (Exception e)
            {
                InfoLog.write("Subjecttoolcall_inserttoolhandler:" + e.Message, true);
            }
            Close();
        }
        void Cef_lesson_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            this.Invoke(new Action(() =>
            {

            }));
        }

        /// <summary>
        /// Moves the file work and upload off the calling thread; the array order xml, png, url
        /// must match the unpacking in AddinHtml5ToolAPI.
        /// </summary>
        void Subjecttoolcall_addhandler(string xmldata, string pngdata, string urldata)
        {
            Thread t1 = new Thread(AddinHtml5ToolAPI);
            t1.Start(new object[] { xmldata, pngdata, urldata });
        }

        public void AddinHtml5ToolAPI(object obj)
        {
            // Expects exactly three non-null entries; ToString on a null entry would throw before
            // any try block.
            object[] param = obj as object[];
            string xmldata = param[0].ToString();
            string pngdata = param[1].ToString();
            string urldata = param[2].ToString();
            // One upper-cased GUID names the local temp file, the uploaded object and, later, the
            // resource's checksum field.
            string localUploadFileId = System.Guid.NewGuid().ToString().ToUpper();

            // Temp folder comes from the environment variable whose name is ConfigXML.TempPath.
            string tempPath = Environment.GetEnvironmentVariable(ConfigXML.TempPath) + @"\" + localUploadFileId + @".xml";
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                // FileMode.Create truncates any existing file; the content is the XML text written
                // as UTF-8.
                fs = new FileStream(tempPath, System.IO.FileMode.Create);
                sw = new StreamWriter(fs, Encoding.UTF8);
                sw.WriteLine(xmldata);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch
            {
                // A failed write is not reported here; the upload below still runs with whatever
                // file exists.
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
                // Kept in fields because the upload's completion callback, not this method, builds
                // the final result from them.
                this.pngData = pngdata;
                this.urlData = urldata;
                string errMsg = "";
                // A false result means the upload failed to start or returned an error; the wait
                // overlay is closed through Invoke because this code runs on the worker thread.
                if (!DoUpload(tempPath, localUploadFileId, "zip", ref errMsg))
                {
                    this.Invoke(new Action(() =>
                    {
                        if (wait != null && !wait.IsDisposed)
                        {
                            wait.Close();
                        }
                    }));
                    StaticFunctionHelper.MyMessageBox(errMsg, this);
                }
            }
            catch (System.Exception)
            {
                StaticFunctionHelper.MyMessageBox("上传失败！", this);
            } 
        }
        //调用上传方法
        private bool DoUpload(string tempPath, string localUploadFileId,
            string extention, ref string errMsg)
        {
            // Target key is "datafile/" + first two id characters + "/" + id + "." + extension,
            // e.g. id "3FA2…" with "zip" gives "datafile/3F/3FA2….zip".
            errMsg = "";
            try
            {
                string m_targetpath = "datafile/" + localUploadFileId.Substring(0, 2) + "/" + localUploadFileId +
                                      "." +
                                      extention;
                OssSignatureInfo info = StaticFunctionHelper.GetSingnatrue(localUploadFileId + "." + extention, localUploadFileId);
                ChangeProgressBar changeprogressbar = new ChangeProgressBar(ChangeProgressBar);
                string m_corp_url = SystemConfigInfo.s_oss_url;
                if (m_corp_url.Contains("//"))
                {
                    m_corp_url = m_corp_url.Substring(m_corp_url.IndexOf("//") + 2);
                }
                string m_school_server = SystemConfigInfo.s_server;
                if (m_school_server.Contains("//"))
                {
                    m_school_server = m_school_server.Substring(m_school_server.IndexOf("//") + 2);
                }
                // Reset just before starting so the progress callback can run its completion
                // branch for this upload.
                bFinsh = false;
                // StartUp returns an error text, empty on success, and reports progress through
                // changeprogressbar, which is bound to ChangeProgressBar.
                errMsg = DSFileUp.StartUp(changeprogressbar, SystemConfigInfo.s_prococol, m_corp_url, m_school_server, info.OssSignature, info.SignatureTime,
                        SystemConfigInfo.s_bucket_name, SystemConfigInfo.s_accesskey_id, StaticParam.str_cookie, tempPath, m_targetpath,
                        SystemConfigInfo.s_isCloud, false, 3);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    this.Invoke(new Action(() =>
                    {
                    }));
                    // errMsg is given the failure prefix before logging, so the logged line
                    // carries the prefix twice.
                    errMsg = "文件上传失败：" + errMsg;
                    InfoLog.write("文件上传失败：" + errMsg, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("同目录下文件上传" + ex.Message + "\r\n" + ex.StackTrace, true);
                errMsg = "文件上传失败：" + ex.Message;
            }
            // An exception thrown inside the try is logged and sets errMsg, so in that case this
            // returns false.
            return string.IsNullOrEmpty(errMsg);
        }
        /// <summary>
        /// Appended after the resource id in the cusdata field sent to the host.
        /// </summary>
        public string TittleStr
        {
            get { return m_tittlestr; }
            internal set { m_tittlestr = value; }
        }
        //进度显示 
        public void ChangeProgressBar(string total, double value)
        {
            try
            {
                if (value == 100 && !bFinsh)
                {
                    bFinsh = true;
                    string errMsg = string.Empty;
                    //调用信息资源上传方法
                    string s_resourceId = InsertRes(total, ref errMsg);
                    // An empty id means registration failed; the overlay is closed, a failure box
                    // is shown and the form stays open.
                    if (string.IsNullOrEmpty(s_resourceId))
                    {
                        this.Invoke(new Action(() =>
                        {
                            if (wait != null && !wait.IsDisposed)
                            {
                                wait.Close();
                            }
                        }));
                        StaticFunctionHelper.MyMessageBox("上传失败！", this);
                        return;
                    }


                    try
                    {
                        string pngpath = "";
                        // A new GUID-named folder per completion keeps preview files from separate
                        // runs apart.
                        pngpath = Environment.GetEnvironmentVariable(ConfigXML.TempPath) + @"\" + System.Guid.NewGuid().ToString();
                        DirectoryInfo dir_logs = new DirectoryInfo(pngpath);
                        dir_logs.Create();
                        pngpath = pngpath + @"\" + System.Guid.NewGuid().ToString() + ".png";
                        // Decodes the page's base64 preview into a bitmap saved as PNG; bad base64
                        // or image data lands in the inner catch, which only logs, so the form
                        // stays open.
                        using (MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(this.pngData)))
                        {
                            Bitmap bmp = new Bitmap(ms);
                            //设置文件保存的格式
                            bmp.Save(pngpath, ImageFormat.Png);

                        }

                        // For example, id "R1" and title "Map" give cusdata "R1,Map".
                        string titlestr = s_resourceId + "," + this.TittleStr;
                        JObject o = new JObject();
                        o.Add("result", "ok");
                        o.Add("errMsg", "");
                        o.Add("isLocalProject", "");
                        JArray array = new JArray();
                        JObject vb = new JObject();
                        vb.Add("url", urlData);
                        // The datachecksum field of the result carries the local PNG path.
                        vb.Add("datachecksum", pngpath);
                        vb.Add("title", this.Text);
                        vb.Add("cusdata", titlestr);
                        array.Add(vb);
                        o.Add("param", array);

                        string resultData=o.ToString();
                        if ("StaticExtenal".Equals(strType))
                        {
                            StaticFunctionHelper.SendMsg(MessageDefine.ExternalInsertHtmlTool, resultData);
                        }
                        else
                        {
                            StaticFunctionHelper.SendMsg(MessageDefine.InsertHtmlTool, resultData);
                        }
                        // Close goes through Invoke because this callback may run off the UI
                        // thread.
                        this.Invoke(new Action(() =>
                        {
                            Close();
                        }));

                    }
                    catch (Exception e)
                    {
                        InfoLog.write("ChangeProgressBar:" + e.Message, true);
                    }
                }
            }
            catch (Exception e1)
            {
                InfoLog.write("ChangeProgressBar:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
        }

        //插入资源
        private string InsertRes(string datafile, ref string errMsg)
        {
            string s_resourceId = "";
            StringBuilder sbXmlStr = new StringBuilder();
            int index = datafile.LastIndexOf("/");
            int index_pt = datafile.LastIndexOf(".");
            // Takes the text after the last "/", so "datafile/3F/3FA2.zip" gives "3FA2.zip".
            string filename = datafile.Substring(index + 1);
            string m_resourceType_wf = "zip";
            string responseStr = string.Empty;
            string strPostData = string.Empty;
            #region
            sbXmlStr.Append(@"<resourceInfo xsi:schemaLocation=""http://www.garbevio.com/ISS/XMLSchema   http://www.garbevio.com/ISS/XMLSchema/ResourceInfo.xsd""  xmlns=""http://www.garbevio.com/ISS/XMLSchema""  xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">");
            // Text fields are base64-encoded UTF-8 with "+" written as "%2B" so the value survives
            // as URL-style text.
            sbXmlStr.Append(@"<path>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(filename)).Replace("+", "%2B") + "</path>");
            sbXmlStr.Append(@"<fileName>test.ppt</fileName>");
            // Drops the last four characters (".zip"), so "3FA2.zip" gives checksum "3FA2"; a name
            // shorter than four characters would throw.
            sbXmlStr.Append(@"<datachecksum>" + filename.Substring(0, filename.Length - 4).ToUpper() + "</datachecksum>");
            sbXmlStr.Append(@"<resourceTypeId>" + m_resourceType_wf + "</resourceTypeId>"); //部件
            sbXmlStr.Append(@"<creatorName>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(StaticParam.baseInfo.m_personname)).Replace("+", "%2B") + "</creatorName> ");//操作员名字
            sbXmlStr.Append(@"<creatorId>" + StaticParam.baseInfo.m_personid + "</creatorId>");//操作员Id
            sbXmlStr.Append(@"<creatorTypeId>61001</creatorTypeId>");
            sbXmlStr.Append(@"<vendorName>" + StaticParam.baseInfo.m_identityid + "</vendorName>");//身份Id
            sbXmlStr.Append(@"<ownerTypeId>82401</ownerTypeId>");
            sbXmlStr.Append(@"<description></description>");
            sbXmlStr.Append(@"<associateId></associateId>");
            sbXmlStr.Append(@"</resourceInfo>");

            //构建信息资源入库数据结构
            strPostData = sbXmlStr.ToString();
            sbXmlStr.Clear();

            //信息资源入库方法调用
            string sUrl = SystemConfigInfo.s_server + "/durcsm/rest/v1/resources";
            int iret = GetWebMessage.WebMessageEx(sUrl, StaticParam.str_cookie, ref responseStr, ref errMsg, WebAction.webActionPost, strPostData, false, 10000, null, string.Empty);
            // Each failure branch below logs the request and the response, leaving s_resourceId
            // empty.
            if (iret != 0)
            {
                InfoLog.write("ChangeProgressBar.InsertRes.\r\n" + errMsg + "\r\n" + sUrl + "\r\n" + strPostData + "\r\n" + responseStr, true);
            }
            else if (string.IsNullOrEmpty(responseStr))
            {
                errMsg = string.Format("ChangeProgressBar.InsertRes.");
                InfoLog.write("ChangeProgressBar.InsertRes.\r\n" + errMsg + "\r\n" + sUrl + "\r\n" + strPostData + "\r\n" + responseStr, true);
            }
            else
            {
                object obj = null;
                //信息资源入库方法数据结构解析
                iret = SerializeUtils.Serialize(responseStr.Trim(), typeof(InsertResourceResult)
                  , ref obj, ref errMsg);
                if (iret != 0)
                {
                    InfoLog.write("ChangeProgressBar.InsertRes.\r\n" + sUrl + "\r\n" + strPostData + "\r\n" + responseStr, true);
                }
                else
                {

                    InsertResourceResult insertResourceResult = obj as InsertResourceResult;
                    if (insertResourceResult == null)
                    {
                        errMsg = string.Format("ChangeProgressBar.InsertRes");

                        InfoLog.write("ChangeProgressBar.InsertRes ", true);
                    }
                    else if (!insertResourceResult.Success)
                    {
                        InfoLog.write("ChangeProgressBar.InsertRes.404 " +
                                        insertResourceResult.Success.ToString() + "\r\n" + sUrl +
                                        "\r\n" + strPostData + "\r\n" + responseStr, true);
                        errMsg = string.Format("ChangeProgressBar.InsertRes");
                    }
                    else
                    {
                        // The only path that yields a non-empty id: the response parsed into
                        // InsertResourceResult and Success was true.
                        s_resourceId = insertResourceResult.ResourceInfoId;

                    }
                }
            }

            // errMsg is non-empty on every return, so callers must judge success by the returned
            // id.
            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = string.Format("ChangeProgressBar.InsertRes");

            }
            #endregion
            return s_resourceId;
        }
        #region 按钮事件
        /// <summary>
        /// Shows the overlay first and queues InitialJS with BeginInvoke, so the script call runs
        /// after this click handler has returned.
        /// </summary>
        private void btn_insert_Click(object sender, EventArgs e)
        {
            wait = new WaitForm();
            wait.Show();
            wait.Location = new System.Drawing.Point(this.Location.X + iOffset / 2, this.Location.Y);
            wait.Width = this.Width - iOffset;
            wait.Height = this.Height - iOffset / 2;
            wait.TopMost = true;
            this.BeginInvoke(new Action(() =>
            {
                InitialJS();
            }));
        }

        /// <summary>
        /// Uses 720×576 when the stored slide size cannot be converted, then calls the page
        /// function queryExportData(width, height); the script's return value is discarded.
        /// </summary>
        public void InitialJS()
        {
            int slideWidth = 720, slideHeight = 576;
            try
            {
                slideWidth = Convert.ToInt32(StaticParam.SlideWidth);
                slideHeight = Convert.ToInt32(StaticParam.SlideHeight);
              
            }
            catch (Exception)
            {
            }
            cef_browser.EvaluateJavaScript("queryExportData(" + slideWidth + "," + slideHeight + ")", (string resstr) => { });
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// Plain close; the cleanup in FormClosing runs on this path as well.
        /// </summary>
        private void btn_cancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// Runs on every close path, including Close from the insert handler and from upload
        /// completion: it closes the overlay, releases the host window and stops uploading through
        /// DSFileUp.ExitUpload.
        /// </summary>
        private void HtmlToolForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (wait != null && !wait.IsDisposed)
            {
                wait.Close();
            }
            StaticFunctionHelper.SendMsg(MessageDefine.ReleaseHtmlWindow, "");
            DSFileUp.ExitUpload();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HtmlToolForm));
            this.panel_broswer = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel_broswer
            // 
            this.panel_broswer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_broswer.Location = new System.Drawing.Point(0, 0);
            this.panel_broswer.Name = "panel_broswer";
            this.panel_broswer.Size = new System.Drawing.Size(1184, 681);
            this.panel_broswer.TabIndex = 1;
            // 
            // HtmlToolForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 681);
            this.Controls.Add(this.panel_broswer);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "HtmlToolForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择目录";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HtmlToolForm_FormClosing);
            this.ResumeLayout(false);

        }
        #endregion


    }
}
