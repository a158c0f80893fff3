/*
 * Shows a web page inside an embedded Chromium browser and, when the user clicks insert, passes
 * the chosen tool to the host application as JSON in a window message. For the "subjecttool" type,
 * the flow runs like this: the page's callback supplies XML, an image path and a URL. The XML is
 * written to a temp file on a worker thread and uploaded. When the upload progress reaches 100,
 * the file is registered as a resource over HTTP and the message is sent. For
 * "subjectmutiabletool", the message is built at once from the form's own properties. The fields
 * pngData, urlData, bFinsh and wait carry state between these steps, and btn_insert stays disabled
 * while a step is in flight.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using ToolBrowser.ObvoTor;
using ToolBrowser.DSUserControl;
using ToolBrowser.ObteRix;
using ToolBrowser.Hander;
using ToolBrowser.Modle;
using WindowsFormsUpload;
using WindowsFormsUpload.Interface;
using WindowsFormsUpload.Interfaces;
using WindowsFormsUpload.Utils;

namespace ToolBrowser.CommanForm
{
    public class SubjectToolEditForm : BaseForm
    {
        #region variables

        /// <summary>
        /// Working-area size in pixels. It is used only to centre the form before it is maximized;
        /// dividing by 1 leaves the integer value unchanged.
        /// </summary>
        public double s_workareaw;
        public double s_workareah;

        DSCEFControl cef_browser;

        public string url;
        public string strDownIMG = "";
        string strTittle;
        string strType;
        string strimg_path;
        SourceMaterialForm ownerWindow = null;
        string tool_serialize = "";
        string strResID;
        /// <summary>
        /// Set together with urlData just before an upload starts, and read when that upload
        /// completes, to build the inserted item.
        /// </summary>
        string pngData;//修改图片提示后的截图
        string urlData;
        /// <summary>
        /// Guards ChangeProgressBar so that it acts on a single 100-percent report per upload.
        /// DoUpload resets it before each upload.
        /// </summary>
        bool bFinsh = false;

        /// <summary>
        /// Overlay shown over the form during the save and upload. It is closed on failure, and it
        /// is null until the first "subjecttool" insert.
        /// </summary>
        WaitForm wait;
        int iOffset = 16; //横向边框的宽度值

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel_broswer;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.Button btn_insert;

        #endregion

        #region Constructor

        public SubjectToolEditForm()
        {
            url = "http://203.0.113.10:8090/course/v3/GetExamples.ashx?gradeId=2272&subjectId=2128&courseCode=CNMBJ";
            strDownIMG = "";
            tool_serialize = "";
            InitializeComponent();
            Load += SubjectToolEditForm_Load;

            s_workareaw = SystemInformation.WorkingArea.Width / 1;
            s_workareah = SystemInformation.WorkingArea.Height / 1;
            // Centres the form on the working area, so the restored position is central once it is
            // un-maximized. For example, a 1920-wide area and a 1200-wide form give X = 960 - 600
            // = 360.
            this.Location = new Point(Convert.ToInt32(s_workareaw / 2 - this.Width / 2), Convert.ToInt32(s_workareah / 2 - this.Height / 2));

            this.WindowState = FormWindowState.Maximized;
        }

        #endregion

        #region property

        public string TittleStr
        {
            get { return strTittle; }
            internal set { strTittle = value; }
        }
        public string InsertType
        {
            get { return strType; }
            internal set { strType = value; }
        }
        public string strimgPath
        {
            get { return strimg_path; }
            internal set { strimg_path = value; }
        }
        public SourceMaterialForm OwnerWindow
        {
            get { return ownerWindow; }
            internal set { ownerWindow = value; }
        }

        #endregion

        #region ui

        private void SubjectToolEditForm_Load(object sender, EventArgs e)
        {
            this.btn_insert.Enabled = false;//页面加载完成之前可插入设置为不可点击
            // The browser is created only once, even if Load is raised again.
            if (cef_browser == null)
            {
                cef_browser = new DSCEFControl();
                cef_browser.Width = this.Width;
                cef_browser.Height = this.Height;
                cef_browser.URL = url;
                cef_browser.UCFrameLoadEnd += Web_browser_UCFrameLoadEnd;
                cef_browser.OnLoadEnd += Cef_browser_OnLoadEnd;
                cef_browser.Dock = DockStyle.Fill;
                this.panel_broswer.Controls.Add(cef_browser);
            }

            //发送消息确保下载工具在上层
            StaticFunctionHelper.SendMsg(MsgConst.MSG_RIASEGOTOP, this.Handle.ToString());
        }
        void Cef_browser_OnLoadEnd(object browserControl, CefSharp.FrameLoadEndEventArgs frameLoadEndArgs)
        {
            // Invoke moves the enable onto the form's thread, because the event handler may run on
            // another thread. Insert stays disabled until the page has finished loading.
            this.Invoke(new Action(() =>
            {
                this.btn_insert.Enabled = true;
            }));
        }
        void Web_browser_UCFrameLoadEnd()
        {
            // A new handler is created and registered under the name "SubjectToolControl" every
            // time this event fires. Its addhandler event is the point where the page's data
            // enters the save flow.
            SubjectToolHandler subjecttoolcall = new SubjectToolHandler();
            subjecttoolcall.OwnerWindow = this;
            subjecttoolcall.addhandler += Subjecttoolcall_addhandler;
            cef_browser.RegJavascript("SubjectToolControl", subjecttoolcall);
        }
        private void Subjecttoolcall_addhandler(string xmldata, string pngdata, string urldata)
        {
            //保存文件-》上传
            Thread add_in_html5_tool = new Thread(AddinHtml5ToolAPI);
            // The argument order xml, png, url must match the order in which AddinHtml5ToolAPI
            // unpacks param.
            add_in_html5_tool.Start(new object[] { xmldata, pngdata, urldata });
        }
        /// <summary>
        /// Runs on a worker thread. The upper-case GUID serves as both the temp file name and the
        /// upload id, and DoUpload also takes its first two characters as a folder prefix. A failed
        /// upload closes the wait overlay and shows the error message. A successful upload returns
        /// here with nothing more to do, because completion is handled in ChangeProgressBar.
        /// </summary>
        public void AddinHtml5ToolAPI(object obj)
        {
            object[] param = obj as object[];
            string xmldata = param[0].ToString();
            string pngdata = param[1].ToString();
            string urldata = param[2].ToString();
            string guid = Guid.NewGuid().ToString().ToUpper();
            string tempPath = System.Environment.GetEnvironmentVariable("Temp") + "\\" + guid + ".xml";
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

                fs = new FileStream(tempPath, FileMode.Create);
                sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
                sw.WriteLine(xmldata);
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

            try
            {
                pngData = pngdata;
                urlData = urldata;
                string errMsg2 = "";
                // The image path and URL are stored in fields before the upload starts, because
                // ChangeProgressBar reads them when the upload completes.
                if (!DoUpload(tempPath, guid, "xml", ref errMsg2))
                {
                    this.Invoke(new Action(() =>
                    {
                        wait.Close();
                    }));


                    StaticFunctionHelper.MyMessageBox(errMsg2, this);

                    return;
                }
            }
            catch (Exception ex1)
            {
                StaticFunctionHelper.MyMessageBox("资源保存出错！", this);
            }
        }
        /// <summary>
        /// Returns true when errMsg stays empty. The object key is str_global_folder + first two id
        /// characters + "/" + id + "." + extention; for example, id "3FA0…" gives
        /// "&lt;folder&gt;3F/3FA0….xml". Progress is reported through ChangeProgressBar, which
        /// completes the insert. On error, it re-enables btn_insert on the form's thread and
        /// prefixes a user-facing message.
        /// </summary>
        bool DoUpload(string tempPath, string localUploadFileId, string extention, ref string errMsg)
        {
            string host;
            string hostTemp;
            errMsg = "";
            try
            {
                string sObj;
                sObj = StaticParam.str_global_folder + localUploadFileId.Substring(0, 2) + "/" + localUploadFileId + "." + extention;
                OssSignatureInfo signatureInfo = StaticFunctionHelper.GetSingnatrue(localUploadFileId + "." + extention, localUploadFileId);

                ChangeProgressBar method = new ChangeProgressBar(ChangeProgressBar);

                host = SystemConfigInfo.s_oss_url;
                if (host.Contains("://"))
                {
                    host = host.Substring(host.IndexOf("//") + 2);
                }

                hostTemp = SystemConfigInfo.s_server;
                if (hostTemp.Contains("://"))
                {
                    hostTemp = hostTemp.Substring(hostTemp.IndexOf("//") + 2);
                }
                bFinsh = false;
                errMsg = RalvaRia.UpLoadAndDownLoad.DSFileUp.StartUp(method, SystemConfigInfo.s_prococol, host, hostTemp, signatureInfo.OssSignature, signatureInfo.SignatureTime, SystemConfigInfo.s_bucket_name, SystemConfigInfo.s_accesskey_id,
                    StaticParam.str_cookie, tempPath, sObj, SystemConfigInfo.s_isCloud, false, 3);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    this.Invoke(new Action(() =>
                    {
                        this.btn_insert.Enabled = true;
                    }));
                    errMsg = "文件服务器上传失败，请确认文件服务器是否可用！错误信息：" + errMsg;
                    InfoLog.write("切换工具上传出现问题：" + errMsg, true);
                }
            }
            catch (Exception e)
            {
                this.Invoke(new Action(() =>
                {
                    btn_insert.Enabled = true;
                }));
                InfoLog.write("资源保存出错！" + e.Message + "|" + e.StackTrace, true);
                errMsg = "资源保存出错！" + e.Message;
            }
            return String.IsNullOrEmpty(errMsg);
        }
        /// <summary>
        /// Acts once, the first time value reaches 100. Setting bFinsh first means repeated 100
        /// reports do nothing. InsertRes receives total; an empty resource id closes the overlay,
        /// re-enables insert and shows the error. Otherwise it sends the item message and closes
        /// the form. All exceptions are logged and not shown to the user.
        /// </summary>
        public void ChangeProgressBar(string total, double value)
        {
            try
            {
                if (value == 100 && !bFinsh)
                {
                    bFinsh = true;
                    string errMsg1 = String.Empty;
                    string resid = InsertRes(total, ref errMsg1);
                    if (String.IsNullOrEmpty(resid))
                    {
                        this.Invoke(new Action(() =>
                        {
                            if (wait != null && !wait.IsDisposed)
                            {
                                wait.Close();
                            }
                            btn_insert.Enabled = true;
                        }));
                        StaticFunctionHelper.MyMessageBox(errMsg1, this);
                        return;
                    }

                    try
                    {
                        // Builds a fragment that starts with the id and ends with the title,
                        // without an opening or closing quote or braces. The receiving side must
                        // wrap it to get complete JSON fields.
                        string strRes = resid + "\",\"resourcefilepath\":\"\",\"resourcetype\":\"互动资源\",\"imagepath\":\"\",\"resourcecontentname\":\"" + TittleStr;
                        JObject jdata = new JObject();
                        jdata.Add("proptype", "setting");
                        jdata.Add("bgid", "");
                        jdata.Add("shapetype", "");
                        JArray arr = new JArray();
                        JObject item = new JObject();
                        item.Add("htmlUrl", urlData);
                        item.Add("imgpath", pngData);
                        item.Add("type", "html5tool");
                        item.Add("imgbase64", "");
                        item.Add("resourcedata", strRes);
                        arr.Add(item);
                        jdata.Add("items", arr);
                        string strValue = jdata.ToString();
                        StaticFunctionHelper.SendMsg(MsgConst.MSG_ADD_SUBJECTMUTIABLE_TOOL, strValue);
                        this.Invoke(new Action(() =>
                        {
                            this.Close();
                        }));
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("切换工具保存数据报错!" + ex.Message, true);
                    }
                }
            }
            catch (Exception e)
            {
                InfoLog.write("资源保存出错！" + e.Message + "|" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Registers the uploaded file by sending a form-encoded POST to data_tran.ashx and returns
        /// ResourceInfoId, or "" on any failure. Whenever errMsg is empty at the end, it is set to
        /// a status text, so callers must judge success by the returned id, not by errMsg.
        /// </summary>
        string InsertRes(string datafile, ref string errMsg)
        {
            //节点返回ID
            string resInfoId = "";

            StringBuilder insertBuilder = new StringBuilder();


            int indexlast = datafile.LastIndexOf(@"/");
            int i1 = datafile.LastIndexOf(@".");
            // The file name is whatever follows the last "/"; a datafile with no "/" yields the
            // whole string.
            string fileNameS = datafile.Substring(indexlast + 1);

            //上传是否加密
            string iscrypyo = "";
            string htmlstr = string.Empty;
            string strUe = string.Empty;
            string strAuf = string.Empty;
            object obj = null;
            //文件服务器方式
            insertBuilder.Append("file_data@" + Convert.ToBase64String(Encoding.UTF8.GetBytes(fileNameS)).Replace("+", "@@"));
            insertBuilder.Append("&is_local=1");
            insertBuilder.Append("&method=post");
            insertBuilder.Append("&script=savecs");
            // Drops the last four characters, meaning the extension, and upper-cases the rest;
            // "ABCD.xml" becomes "ABCD". A name shorter than four characters makes Substring
            // throw, and ChangeProgressBar's outer catch then only logs it.
            insertBuilder.Append("&cscode=" + fileNameS.Substring(0, fileNameS.Length - 4).ToUpper());
            insertBuilder.Append("&guid=" + iscrypyo);
            insertBuilder.Append("&resource_type=10");
            insertBuilder.Append("&sequence_code=cs");
            insertBuilder.Append("&valid=1");
            insertBuilder.Append("&ShowStatisticForm=0");

            htmlstr = insertBuilder.ToString();

            insertBuilder.Clear();

            strUe = SystemConfigInfo.s_server + "/interfaces/data_tran.ashx";
            // A non-zero return only logs here. errMsg keeps whatever WebMessageEx put in it.
            int returnvalue = GetWebMessage.WebMessageEx(strUe, StaticParam.str_cookie, ref strAuf, ref errMsg, "POST", htmlstr );
            if (returnvalue != 0)
            {
                InfoLog.write("录入互动中心资源" + errMsg + "|" + strUe + "|" + htmlstr + "|" + strAuf, true);
            }
            else if (string.IsNullOrEmpty(strAuf))
            {
                errMsg = (string.Format("非常抱歉,{0}上传素材报告请联系管理员.", ""));
                InfoLog.write("从互动中心插入资源出错" + errMsg + "|" + strUe + "|" + htmlstr + "|" + strAuf, true);
            }
            else
            {
                if (SerializeUtils.Serialize(strAuf.Trim(), typeof(InsertResourceResult), ref obj, ref errMsg) != 0)
                {
                    InfoLog.write("解析插入资源反回值出错" + strUe + "|" + htmlstr + "|" + strAuf, true);
                }
                else
                {
                    InsertResourceResult result = obj as InsertResourceResult;
                    if (result == null)
                    {
                        errMsg = (string.Format("非常抱歉,{0}上传素材报告请联系管理员.", ""));
                        InfoLog.write("解析插入返回资源出错。", true);
                    }
                    else if (!result.Success)
                    {
                        InfoLog.write("解析插入返回资源出错1" + result.Success.ToString() + "|" + strUe + "|" + htmlstr + "|" + strAuf, true);
                        errMsg = (string.Format("非常抱歉,{0}上传素材报告请联系管理员.", ""));
                    }
                    else
                    {
                        resInfoId = result.ResourceInfoId;

                    }
                }

            }
            if (String.IsNullOrEmpty(errMsg))
            {
                errMsg = (string.Format("素材{0}加入素材库..", ""));
            }

            return resInfoId;
        }
        private void btn_insert_Click(object sender, EventArgs e)
        {
            // strType must be set through InsertType before a click; if it is null, Equals throws.
            // Any value other than the two handled ones does nothing.
            if (strType.Equals("subjecttool"))//切换工具
            {
                wait = new WaitForm();
                wait.Show();

                // The overlay is shifted right by iOffset / 2 and narrowed by iOffset. With 16,
                // that means X + 8, Width - 16 and Height - 8.
                wait.Location = new System.Drawing.Point(Location.X + iOffset / 2, Location.Y);//居中
                wait.Width = this.Width - iOffset;
                wait.Height = this.Height - iOffset / 2;
                wait.TopMost = true;


                // Disabled to block a second insert while the page data is saved and uploaded. The
                // failure paths in DoUpload and a missing resource id enable it again.
                this.btn_insert.Enabled = false;
                // Only tells the page the slide size. The upload starts later, when the page
                // raises addhandler through SubjectToolControl.
                InitialJS();
            }
            else if (strType.Equals("subjectmutiabletool"))//动态模态框
            {
                try
                {
                    JObject jdata = new JObject();
                    jdata.Add("proptype", "setting");
                    jdata.Add("bgid", "");
                    jdata.Add("shapetype", "");
                    JArray arr = new JArray();
                    JObject item = new JObject();
                    item.Add("htmlUrl", url);
                    item.Add("imgpath", strimg_path);
                    item.Add("type", "html5tool");
                    // The title goes in the imgbase64 field and resourcedata is left empty here,
                    // unlike the item built after an upload.
                    item.Add("imgbase64", TittleStr);
                    item.Add("resourcedata", "");
                    arr.Add(item);
                    jdata.Add("items", arr);
                    string strValue = jdata.ToString();
                    StaticFunctionHelper.SendMsg(MsgConst.MSG_ADD_SUBJECTMUTIABLE_TOOL, strValue);
                    Close();
                }
                catch (Exception ex)
                {
                    InfoLog.write("添加动态模态框工具报错!" + ex.Message, true);
                }

            }

        }
        /// <summary>
        /// Falls back to 720×576 when either slide dimension fails to convert; because the width is
        /// assigned first, a failed height can still leave a converted width. For example, 960 and
        /// 540 produce javascript:initc2cparamsbycs(960,540,""). The result callback ignores
        /// whatever the script returns.
        /// </summary>
        public void InitialJS()
        {
            int itempWidth = 720;
            int itempHeigth = 576;
            try
            {
                itempWidth = Convert.ToInt32(StaticParam.SlideWidth);
                itempHeigth = Convert.ToInt32(StaticParam.SlideHeight);
            }
            catch (Exception ex)
            {
            }
            string strInitialJS = "javascript:initc2cparamsbycs(" + itempWidth + "," + itempHeigth + ",\"\")";
            cef_browser.EvaluateJavaScript(strInitialJS,
               resstr =>
               {
               }
                );
        }

        #endregion

        #region protected function

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region private func

        /// <summary>
        /// The bottom panel is docked at 37 pixels with both buttons anchored right, while the
        /// browser panel is anchored on all sides so it resizes when the form is maximized.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_broswer = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.btn_insert = new System.Windows.Forms.Button();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_broswer
            // 
            this.panel_broswer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_broswer.Location = new System.Drawing.Point(0, 1);
            this.panel_broswer.Name = "panel_broswer";
            this.panel_broswer.Size = new System.Drawing.Size(1184, 643);
            this.panel_broswer.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btn_cancel);
            this.panel2.Controls.Add(this.btn_insert);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 644);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1184, 37);
            this.panel2.TabIndex = 2;
            // 
            // btn_cancel
            // 
            this.btn_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_cancel.Location = new System.Drawing.Point(1100, 7);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_cancel.TabIndex = 0;
            this.btn_cancel.Text = "取消";
            this.btn_cancel.UseVisualStyleBackColor = true;
            // 
            // btn_insert
            // 
            this.btn_insert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_insert.Location = new System.Drawing.Point(1017, 7);
            this.btn_insert.Name = "btn_insert";
            this.btn_insert.Size = new System.Drawing.Size(75, 23);
            this.btn_insert.TabIndex = 0;
            this.btn_insert.Text = "插入";
            this.btn_insert.UseVisualStyleBackColor = true;
            this.btn_insert.Click += new System.EventHandler(this.btn_insert_Click);
            // 
            // SubjectToolEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 681);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel_broswer);
            this.Name = "SubjectToolEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SubjectToolEditForm";
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
