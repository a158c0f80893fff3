using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using LessonPreparationToolAddIn.Model.UdpModel;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.View.Login.CustomUserControl;
using LessonPreparationToolAddIn.View.WpfView;

namespace LessonPreparationToolAddIn.View.Login
{
    /// <summary>Message box of the add-in: a borderless form hosting DsAlertWindowUserControl.</summary>
    public class DsAlertWindow : Form
    {
        public DsAlertWindow(string title, string text)
        {
            DsAlertWindowUserControl uc = new DsAlertWindowUserControl();
            uc.ParentForm = this;
            uc.m_title.Content = title;
            uc.m_textblock.Text = text;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(360, 200);
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = uc });
        }
    }

    /// <summary>Server settings window: a borderless form hosting SettingUserControl.</summary>
    public class SettingWin : Form
    {
        public SettingWin()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            ClientSize = new Size(600, 450);
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = new SettingUserControl { ParentForm = this } });
        }
    }

    /// <summary>Third-party (SSO) login: the login page the server named, in a browser window of its size.</summary>
    public class SSODemo : Form
    {
        public SSODemo()
        {
            Text = "登录";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(SystemConfigInfo.m_loginwidth, SystemConfigInfo.m_loginheight);
            WebBrowser browser = new WebBrowser { Dock = DockStyle.Fill };
            Controls.Add(browser);
            Load += (s, e) => browser.Navigate(SystemConfigInfo.m_callefenLoginUrl);
        }
    }

    /// <summary>Asks before logging out; flag is true when the teacher confirmed.</summary>
    public class LoginMessageBoxButtons : Form
    {
        public bool flag;

        public LoginMessageBoxButtons()
        {
            Text = "友情提示";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(300, 120);
            Label text = new Label { Text = "确定要退出登录吗？", AutoSize = true, Location = new Point(20, 25) };
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(60, 70) };
            Button cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(160, 70) };
            ok.Click += (s, e) => flag = true;
            Controls.AddRange(new System.Windows.Forms.Control[] { text, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}

namespace LessonPreparationToolAddIn.View
{
    /// <summary>
    /// First upload of the courseware: a form hosting UploadControl. The control is made when the
    /// form loads (no field of this form is of a WPF type, so the form's callers load without WPF).
    /// </summary>
    public class Upload_form : Form
    {
        public TeachModel CurrentJsUploadModel { get; set; }

        public Upload_form()
        {
            Text = "上传课件";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(800, 600);
            Load += (s, e) => Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = new UploadControl { ParentForm = this, CurrentJsUploadModel = CurrentJsUploadModel } });
        }
    }

    /// <summary>Update of uploaded courseware: a form hosting PPTUploadAndUpdataContro, made when the form loads.</summary>
    public class UploadAndUpdataForm : Form
    {
        public TeachModel CurrentJsUploadModel { get; set; }

        public UploadAndUpdataForm()
        {
            Text = "更新课件";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(800, 600);
            Load += (s, e) => Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = new PPTUploadAndUpdataContro { ParentForm = this, CurrentJsUploadModel = CurrentJsUploadModel } });
        }
    }
}

namespace LessonPreparationToolAddIn.LoginDownLoad
{
    /// <summary>
    /// Downloads the resource a "SZ" insert names (Data: base64 JSON of SZReSourceDataModel) into
    /// the temp folder while showing its progress; flag, file_path and extension tell the caller
    /// what to insert. The exname_* lists sort the extension into file / picture / media / swf.
    /// </summary>
    public class ResourceDownForm : Form
    {
        public string Data;
        public bool flag;
        public string file_path = "";
        public string extension = "";
        public string exname_file = ".ppt.pptx.pps.ppsx";
        public string exname_picture = ".jpg.jpeg.png.bmp.gif";
        public string exname_media = ".mp3.mp4.wav.wmv.avi.flv";
        public string exname_swf = ".swf";

        private readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Fill };
        private readonly WebClient client = new WebClient();

        public ResourceDownForm()
        {
            Text = "资源下载";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 40);
            Controls.Add(bar);
            Load += StartDownload;
            client.DownloadProgressChanged += (s, e) => bar.Value = e.ProgressPercentage;
            client.DownloadFileCompleted += (s, e) =>
            {
                flag = e.Error == null && !e.Cancelled;
                if (e.Error != null) InfoLog.write("资源下载失败：" + e.Error.Message, true);
                Close();
            };
            FormClosing += (s, e) => client.CancelAsync();
        }

        private void StartDownload(object sender, EventArgs e)
        {
            try
            {
                SZReSourceDataModel res = (SZReSourceDataModel)StaticFunctionHelper.Serializerjson(StaticFunctionHelper.Base64ToStr(Data), typeof(SZReSourceDataModel));
                extension = (res.Extension ?? "").ToLower();
                if (!extension.StartsWith(".")) extension = "." + extension;
                file_path = Path.Combine(Path.GetTempPath(), res.FileInfoId + extension);
                client.DownloadFileAsync(new Uri(res.FileUrl), file_path);
            }
            catch (Exception ex)
            {
                InfoLog.write("资源下载失败：" + ex.Message, true);
                Close();
            }
        }
    }
}
