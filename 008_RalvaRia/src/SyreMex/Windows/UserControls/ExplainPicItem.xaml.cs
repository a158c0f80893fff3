/*
 * Shows one student's homework picture as a list item with the student name, item name and like
 * count, plus download, like-list and explain-together actions. Downloading decodes the WebP file
 * from the upload folder, saves it under a per-teacher, class and session folder, and copies it on
 * to uploads; after that the button is greyed and m_downloaded blocks further clicks. Clicking the
 * picture loads this item's fields into the shared full-screen window. Explain-together checks the
 * open explain windows and the synced file, then publishes one JSON message to three MQTT topics.
 * Shared state lives in the static ManageWindows, SysInfoData and MQTTTool instances.
 */
using System.Diagnostics;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using HCWebP;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
	/// ExplainPicItem.xaml 的交互逻辑
	/// </summary>
	public partial class ExplainPicItem : UserControl
	{
        #region 公共变量
        /// <summary>
        /// Becomes true only after a successful download. It stops repeat downloads, and the
        /// full-screen window gets its inverse as the state of its download button.
        /// </summary>
        public bool m_downloaded = false;
        #endregion

        #region 私有属性
        //学生ID
        private string m_stuuser;
        //点赞人列表
        private List<string> m_likepersonlist;
        //点赞人数
        private int m_likecount;
        //作业图片 id
        private string m_picid;
        //作业图片名称
        private string m_picname;        
        //点赞人窗口
        private LikePersonsWindow m_likewindow = null;
        #endregion

        #region 外部可桇
        public LikePersonsWindow LikeWindow
        {
            get { return this.m_likewindow; }
            set { this.m_likewindow = value; }
        }
        /// <summary>
        /// Reads and writes the label text directly, so the image click handler parses this text
        /// back into an integer.
        /// </summary>
        public string LikeNum
        {
            get
            {
                return this.likepersonlab.Content.ToString();
            }
            set
            {
                this.likepersonlab.Content= value;
            }
        }
        public string PicName
        {
            get { return this.m_picname; }
            set { this.m_picname = value; }
        }
        //点赞列表
        public List<string> LikePersonList
        {
            get { return this.m_likepersonlist; }
            set { this.m_likepersonlist = value; }
        }
        //图片资源
        public BitmapSource Picture
        {
            set
            {
                this.image.Source = value;
            }
            get
            {
                return (BitmapSource)this.image.Source;
            }
        }
        //学生ID
        public string StuUser
        {
            get
            {
                return this.m_stuuser;
            }
            set
            {
                this.m_stuuser = value;
            }
        }
        //学生姓名
        public string StuName
        {
            get
            {
                return this.m_stunamelab.Content.ToString();
            }
            set
            {
                this.m_stunamelab.Content = value;
            }
        }
        //作业图片ID
        public string PicID
        {
            get
            {
                return this.m_picid;
            }
            set
            {
                this.m_picid = value;
            }
        }
        //作业名称
        public string ItemName
        {
            get
            {
                return this.m_itemname.Content.ToString();
            }
            set
            {
                this.m_itemname.Content = value;
            }
        }
        //点赞数量
        public int LikeCount
        {
            get { return m_likecount; }
            set { m_likecount = value; }
        }
        #endregion
        
		public ExplainPicItem()
		{
            // The list is created before the UI loads, so it starts empty rather than null.
            this.m_likepersonlist = new List<string>();
			this.InitializeComponent();
		}
        #region 下载按钮
        /// <summary>
        /// 下载作业
        /// </summary>
        public void OnMouseLeftButtonDown_DownloadBtn(object sender, MouseButtonEventArgs e)
        {
            // A second click after a successful download does nothing and shows no alert.
            if (m_downloaded)
            {
                return;
            }
            string name = UserInfo.s_person_name;
            string classname = SysInfoData.m_staticsysinfodata.m_currentclassname;
            string func = "讲解系统";
            // Example: with file path "D:/f/", teacher "A", class "C1" and start time "T", the
            // folder is D:/f/A/C1/T/讲解系统.
            string Directory = SysInfoData.m_staticsysinfodata.m_sysfilepath + name + "/" + classname + "/" + SysInfoData.m_staticsysinfodata.m_DTStartTime + "/" + func;
            try
            {
                this.DownloadAnswer(Directory);
            }
            catch (Exception)
            {
                DsAlertWindow failAlertWindow = new DsAlertWindow("下载", "下载失败", "OK");
                ManageWindows.m_staticmanagewindows.m_alertwindow = failAlertWindow;
                failAlertWindow.ShowDialog();
                return;
            }
            // The button is greyed and the alert shown only when DownloadAnswer succeeded, because
            // that method logs and then rethrows its errors.
            this.downloadback.Fill = new SolidColorBrush(Colors.Gray);
            DsAlertWindow dsAlertWindow = new DsAlertWindow("下载", "下载完成", "OK");
            ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlertWindow;
            dsAlertWindow.ShowDialog();
            m_downloaded = true;
        }

        private void DownloadAnswer(string directory)
        {
            try
            {
                // CreateDirectory also creates any missing parent folders, so the nested path
                // needs no earlier setup.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                // The file name joins the main window's current function with a time stamp to the
                // second. Two downloads in the same second therefore get the same name.
                string currenttime = System.DateTime.Now.ToString("yy_MM_dd_HH_mm_ss");
                string name = ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun.ToString() + "_" + currenttime + ".png";
                // m_picname is appended to the upload path with no separator added.
                System.Drawing.Image saveimg = this.WebpToImage(SysInfoData.m_staticsysinfodata.m_sysuploadpath + this.m_picname);
                // If decoding returned null, this line throws. The catch below logs the error and
                // rethrows it, so the caller shows the failure alert.
                saveimg.Save(directory + "/" + name);
                saveimg.Dispose();
                FileCopyTool.m_FileCopyTool.CopyFileToUploads(directory + "/" + name, name, "10948");
            }
            catch (Exception e)
            {
                InfoLog.write("块t下载图片失败：" + e.Message, true);
                // Rethrowing is what lets the click handler show the failure alert and leave
                // m_downloaded false.
                throw;
            }
        }
        private System.Drawing.Image WebpToImage(string filePath)
        {
            try
            {
                HCWebPTool webp = new HCWebPTool();
                // The whole file is read into memory because the decoder takes a byte array.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    MemoryStream ms = new MemoryStream();
                    fs.CopyTo(ms);
                    return webp.Decode(ms.ToArray());
                }
            }
            catch (System.Exception e)
            {
                // Any read or decode error is logged and swallowed, and the method returns null.
                InfoLog.write("webp格式出错：" + e.Message + ":" + e.StackTrace, true);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// 弹出全屏图片
        /// </summary>
        private void OnMouseLeftButtonDown_Image(object sender, MouseButtonEventArgs e)
        {
            // The click is marked handled before any check, so it stops bubbling even when the
            // file is missing.
            e.Handled = true;

            //学生作业本地资源路径
            string stupath = SysInfoData.m_staticsysinfodata.m_sysuploadpath;
            //判断本地文件是否存在
            if (!File.Exists(stupath + "/" + this.m_picname))
            {
                return;
            }
            // The full-screen window is one shared instance, so it is reset before this item's
            // data is loaded into it.
            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.ResetData(false);
            //设置全屏窗口数据
            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.BackImg = WebUtil.WebpToImage(stupath + "/" + this.m_picname);
            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Title = this.m_stunamelab.Content.ToString() + "-" + this.m_itemname.Content.ToString();
            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_Panel_Type = FullScreenPicWindow.Panel_Type.TYPE_EXPLAIN;
            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.m_picname = this.m_picname;
            // The full-screen download button is offered only while this item has not been
            // downloaded.
            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.DownloadBtnState = !m_downloaded;
            // The like label must hold integer text. Otherwise int.Parse throws, and nothing in
            // this handler catches it.
            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.LikeNum = int.Parse(LikeNum);
            ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.Show();
            // Show does not restore a minimized window, so the window is maximized explicitly.
            if (ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState == WindowState.Minimized)
            {
                ManageWindows.m_staticmanagewindows.m_fullscreenpicwindow.WindowState = WindowState.Maximized;
            }
        }
        /// <summary>
        /// 点赞
        /// </summary>
        public void OnMouseLeftButtonDown_LikeBtn(object sender, MouseButtonEventArgs e)
        {
            try
            {
                LikePersonsWindow personlistwindow = new LikePersonsWindow();
                personlistwindow.LikeTitle = "点赞讱c";
                personlistwindow.LikePersonList = this.m_likepersonlist;
                // The dialog is stored before SetData and the modal show, so other code can reach
                // it while it is open.
                this.m_likewindow = personlistwindow;
                personlistwindow.SetData();
                personlistwindow.ShowDialog();
            }
            catch (Exception ex)
            {
                // Errors are written to trace output and the log only. The user sees no alert.
                Trace.WriteLine(ex.Message);
                InfoLog.write("显示点赞人列表出错：" + ex.Message, true);
            }
        }
        /// <summary>
        /// 一起讲解
        /// </summary>
        public void onExplainTogether(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A null e is allowed, so this method can also be called from code.
                if (e != null)
                {
                    e.Handled = true;
                }
                // Only one explain-together session can run at a time. If one is visible, an alert
                // is shown and the method stops.
                if (ManageWindows.m_staticmanagewindows.m_explaintogether != null && ManageWindows.m_staticmanagewindows.m_explaintogether.Visibility == Visibility.Visible)
                {
                    DsAlertWindow dsAlertWindow = new DsAlertWindow("永 遒t", "一起讲解已开启", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlertWindow;
                    dsAlertWindow.ShowDialog();
                    return;
                }

                // The path stays empty when neither explain window is visible. The existence check
                // then tests s_showwindowdownpath on its own.
                string path = "";
                if (ManageWindows.m_staticmanagewindows.m_explainwindow != null && ManageWindows.m_staticmanagewindows.m_explainwindow.Visibility == Visibility.Visible)
                {
                    path = ManageWindows.m_staticmanagewindows.m_explainwindow.GetPicPathWithPictureId(this.StuUser, this.PicID);
                }
                else if (ManageWindows.m_staticmanagewindows.m_Subexplainwindow != null && ManageWindows.m_staticmanagewindows.m_Subexplainwindow.Visibility == Visibility.Visible)
                {
                    path = ManageWindows.m_staticmanagewindows.m_Subexplainwindow.GetPicPathWithPictureId(this.StuUser, this.PicID);
                }
                if (!File.Exists(SystemConfigInfo.s_showwindowdownpath + path))
                {
                    DsAlertWindow dsAlertWindow = new DsAlertWindow("錤 遒t", "请确保同步数据包已同步", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = dsAlertWindow;
                    dsAlertWindow.ShowDialog();
                    return;
                }
                JObject dataOBJ = new JObject() {
                    {"f", "ic"},
                    {"type", "1"},
                    {"userName", StuUser}
                };
                string name = this.StuName;
                // The name is cut at the first hyphen only when the hyphen is not at index 0. For
                // example, "Stu-3" becomes "Stu".
                if (name.IndexOf("-") > 0)
                {
                    name = name.Substring(0, name.IndexOf("-"));
                }
                dataOBJ["name"] = name;
                dataOBJ["picId"] = this.PicID;
                dataOBJ["TerminalCode"] = "DZYZB";
                dataOBJ["TerminalName"] = "电子样板";
                // PrimaryScreenWidth and PrimaryScreenHeight are in device-independent units, not
                // physical pixels.
                dataOBJ["screenWidth"] = SystemParameters.PrimaryScreenWidth;
                dataOBJ["screenHeight"] = SystemParameters.PrimaryScreenHeight;
                string dataString = dataOBJ.ToString();
                // The same payload goes to two fixed topics and to the topic named after the login
                // name. The local explain-together view is then opened.
                MQTTTool.m_staticmqtttool.SendMsgToTopic("ToTAllTeach", dataString);
                MQTTTool.m_staticmqtttool.SendMsgToTopic("TmqCGFBXZ", dataString);
                MQTTTool.m_staticmqtttool.SendMsgToTopic(UserInfo.s_login_name, dataString);
                MQTTTool.m_staticmqtttool.ShowExplainTogether(this.StuUser, this.PicID);
            }
            catch (Exception ee)
            {
                // Any failure in this path is only logged.
                InfoLog.write("一起讲解出遒t" + ee.Message + ":" + ee.StackTrace, true);
            }
        }
    }
}
