/*
 * Shows an about window with the version label and three actions: viewing the stored build log,
 * asking the server whether a newer client exists, and starting a download or updater program
 * before the process ends. The check runs on its own thread in CheckUpdateModule. It fills or
 * clears the shared static SYS.s_strBuildLog, which OnShowUpdateLog later reads, and it keeps the
 * server's entry in UpdateJson. UI work from that thread goes through the Dispatcher. When the
 * user accepts the ask window, AskUpdate_UpdateEventHandler hands UpdateJson to StartUpdate, which
 * writes a hand-off file, starts the updater and exits.
 */
using CefSharp;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using SYS = RalvaRia.ObvoTor.SystemConfigInfo;

namespace RalvaRia.Login
{
    /// <summary>
    /// AboutUs.xaml 的交互逻辑
    /// </summary>
    public partial class AboutUs : Window
    {
        /// <summary>
        /// Holds the "data" text from the last check that found a newer build. It is written on the
        /// worker thread and read by StartUpdate, so it is still empty if no such check has run.
        /// </summary>
        string UpdateJson;

        /// <summary>
        /// Set true at the start of CheckUpdateModule and false at its end. The catch there handles
        /// every exception, so the reset is reached after failures too.
        /// </summary>
        bool m_bCheckingUpdate;

        /// <summary>
        /// The owner is taken from the platform's main window when one exists. Any exception while
        /// doing so is swallowed, so the window still opens, only without an owner.
        /// </summary>
        public AboutUs()
        {
            UpdateJson = "";
            InitializeComponent();
            try
            {
                if (StaticVariableWindow.app_platform.MainWindow != null)
                {
                    Owner = StaticVariableWindow.app_platform.MainWindow;//自动设置登录窗口为logwindows的主窗口，这样logwindows可以作为模态
                }
            }
            catch (Exception) { }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // typeStr is empty, so a name "X" and version "1.2" give the label "X版本:1.2".
                string typeStr = "";
                m_version.Text = SYS.SoftWareName + typeStr + "版本:" + SYS.s_ver;

            }
            catch (Exception err)
            {
                InfoLog.write("关于界面出错_loaded:" + err.Message + "/r" + err.StackTrace, true);
            }
        }

        /// <summary>
        /// Lets the user drag the window with the left button from any element that raises this
        /// event.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #region 按钮事件
        /// <summary>
        /// Shows a hand cursor while the pointer is over the grids wired to this handler;
        /// Grid_MouseLeave restores the arrow.
        /// </summary>
        private void Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void Grid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception err)
            {
                InfoLog.write("关于界面出错_close:" + err.Message + "/r" + err.StackTrace, true);
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
        }

        //用户点击更新
        private void OnClickUpdate(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Closes this window before the confirm dialog opens. The null arguments are
                // harmless because btn_close_Click never reads them.
                btn_close_Click(null, null);
                DsConfirmWindow dc = new DsConfirmWindow("您确定要跳转和下载升级客户端吗？", "关闭窗口 (3s)", "好 的");
                dc.Height = 300;
                dc.Width = 400;
                dc.m_text.Height = 202;
                dc.m_textblock.LineHeight = 20;
                dc.UpdateLayout();
                dc.ShowDialog();
                // On a refusal the method returns with the about window already closed and nothing
                // started.
                if (dc.Sure == false)
                {
                    return;
                }

                // The file is looked up in the startup folder. A missing file or a failed start is
                // only logged, and the shutdown below still runs.
                string browserPath = System.Windows.Forms.Application.StartupPath + "\\app_download.prototype";
                try
                {
                    if (File.Exists(browserPath))
                    {
                        ProcessStartInfo browserStartInfo = new ProcessStartInfo(browserPath);
                        Process.Start(browserStartInfo);
                    }
                    else
                    {
                        InfoLog.write("启动配置文件不存在:" + browserPath, true);
                    }
                }
                catch (Exception err2)
                {
                    InfoLog.write("启动配置文件出现异常:" + err2.Message + "\r\n" + err2.StackTrace, true);
                }

                // The process is shut down only when a main window exists: the welcome window is
                // closed, CefSharp is shut down and the process exits with code 0. Without a main
                // window the application keeps running.
                if (StaticVariableWindow.app_platform.MainWindow != null)
                {
                    (StaticVariableWindow.app_platform.MainWindow as GuidWindow).dsw.m_welcome.Close();
                    Cef.Shutdown();
                    System.Environment.Exit(0);
                }
            }
            catch (Exception err)
            {
                InfoLog.write("关于界面出错_showupdate:" + err.Message + "/r" + err.StackTrace, true);
            }
        }

        private void OnShowUpdateLog(object sender, RoutedEventArgs e)
        {
            try
            {
                // The log is empty when no check has run yet, or when the last check found no
                // update or failed, because CheckUpdateModule clears it in those cases.
                if (string.IsNullOrEmpty(SYS.s_strBuildLog))
                {
                    Dispatcher.Invoke(() =>
                    {
                        DsAlertWindow dsa = new DsAlertWindow("温馨提示", "已经是最新版本了", "知道啦");
                        dsa.ShowDialog();
                    });
                    return;
                }

                // This accepts an object whose "data" is an array of objects, or a single such
                // object; each has "content" and "date". Any other shape throws and is only logged.
                JObject root = (JObject)JsonConvert.DeserializeObject(SYS.s_strBuildLog);
                // CheckUpdateModule stores a single object, which has no "data" array. The "as"
                // cast then gives null and the object is wrapped as the only entry. For example,
                // {"content":"v2","date":"d"} yields "v2\t\r\nd\t\r\n\t\r\n".
                JArray jsons = root["data"] as JArray ?? new JArray(root);
                string log = "";
                foreach (JObject js in jsons)
                {
                    log += js["content"].ToString() + "\t\r\n";
                    log += js["date"].ToString() + "\t\r\n";
                    log += "\t\r\n";
                }

                UpdateLogWindow win = new UpdateLogWindow();
                win.Memo = log;
                win.ShowDialog();
            }
            catch (Exception err)
            {
                InfoLog.write("关于界面出错_showUpdateLog:" + err.Message + "/r" + err.StackTrace, true);
            }
        }

        /// <summary>
        /// Starts no thread while m_bCheckingUpdate is set. Otherwise the check runs on a new
        /// foreground thread, so the HTTP call does not block the window.
        /// </summary>
        private void OnCheckUpdate(object sender, RoutedEventArgs e)
        {
            if (m_bCheckingUpdate == false)
            {
                Thread thread = new Thread(CheckUpdateModule);
                thread.Start();
            }
        }
        #endregion
        //检查更新
        private void CheckUpdateModule()
        {
            m_bCheckingUpdate = true;
            string wd = "GUID";


            string productName = SYS.SoftWareName;
            string url = SYS.s_server + "/ds/clientversion/clientVersionFB";
            try
            {
                HttpParamsModel hpm = new HttpParamsModel();
                // The request is a POST whose body is a JSON object with buildCode, the fixed wd
                // value and the current update state.
                hpm.Outtimer = 15000;
                hpm.Url = url;
                hpm.Method = "POST";
                JObject js = new JObject();
                js["buildCode"] = SYS.s_buildCode;
                js["wd"] = wd;
                js["state"] = SYS.m_UpdateState;
                hpm.Content = js.ToString();
                string retstr = WebUtil.HttpWebRequestAPI(hpm);

                // An empty Errormsg counts as a transport success. The reply is then parsed, and a
                // missing "state" key throws into the catch below.
                if (hpm.Errormsg.Trim().Equals(""))
                {
                    JObject jo = (JObject)JsonConvert.DeserializeObject(retstr);
                    // State "1" with a "data" property means a newer build exists. State "1"
                    // without it means the client is up to date. Any other state is only logged.
                    if (jo["state"].ToString() == "1")
                    {
                        if (jo.Property("data") != null)
                        {
                            UpdateJson = jo["data"].ToString();
                            SYS.s_strBuildLog = UpdateJson;
                            JObject log = (JObject)JsonConvert.DeserializeObject(jo["data"].ToString());
                            string lastversion = log["content"].ToString();
                            // Dispatcher.Invoke blocks this thread until the ask dialog closes, so
                            // m_bCheckingUpdate stays true while the dialog is open.
                            this.Dispatcher.Invoke(new Action(delegate
                            {
                                AskUpdateWindow auw = new AskUpdateWindow();
                                auw.m_title.Text = productName + "更新";
                                auw.m_localversion.Text = "当前版本:" + SYS.s_ver;
                                auw.m_netversion.Text = "最新版本:" + lastversion;

                                auw.UpdateEventHandler += new AskUpdateWindow.UpdateEvent(AskUpdate_UpdateEventHandler);
                                auw.m_closebtn.Visibility = Visibility.Visible;
                                // Only the close button stays visible, so the ask window offers
                                // update or close.
                                auw.m_igoreBtn.Visibility = Visibility.Collapsed;
                                auw.m_cancelBtn.Visibility = Visibility.Collapsed;
                                auw.ShowDialog();
                            }));
                        }
                        else
                        {
                            SYS.s_strBuildLog = "";
                            this.Dispatcher.Invoke(() =>
                            {
                                DsAlertWindow dsa = new DsAlertWindow("温馨提示", "已经是最新版本了", "知道啦");
                                dsa.ShowDialog();
                            });
                        }
                    }
                    else
                    {
                        // Each path that finds no update clears s_strBuildLog, so OnShowUpdateLog
                        // then reports the client as up to date.
                        SYS.s_strBuildLog = "";
                        InfoLog.write("检查更新异常:" + retstr, true);
                    }
                }
                else
                {
                    SYS.s_strBuildLog = "";
                    InfoLog.write("检查更新异常:" + hpm.Errormsg, true);
                }
            }
            catch (Exception err)
            {
                SYS.s_strBuildLog = "";
                InfoLog.write("检查更新异常:" + err.Message + "\r\n" + err.StackTrace, true);
            }
            m_bCheckingUpdate = false;
        }

        private void AskUpdate_UpdateEventHandler(string type)
        {
            try
            {
                // Only "update" acts. Any other value leaves the application running.
                if (type == "update")
                {
                    StartUpdate(UpdateJson);
                }
            }
            catch (Exception err) { InfoLog.write("关于界面出错_askUpdate:" + err.Message + " : " + err.StackTrace, true); }
        }

        //开始进行软件升级
        private void StartUpdate(string json)
        {
            try
            {
                // The update folder is deleted and recreated so it starts empty. The hand-off file
                // is then removed as well if it still exists.
                StaticFunctionHelper.DeleteFolder(SYS.m_sysupdatepath);
                if (!Directory.Exists(SYS.m_sysupdatepath))
                {
                    Directory.CreateDirectory(SYS.m_sysupdatepath);
                }

                string UpdateFilePath = SYS.m_sysupdatepath + "\\" + SYS.m_mainFile;
                if (File.Exists(UpdateFilePath))
                {
                    File.Delete(UpdateFilePath);
                }

                string curMainFileName = "", updaterStartFileName = "", updateFilename = "";
                string messageStr = "";
                curMainFileName = SYS.SoftWareName;
                updaterStartFileName = "app_update.prototype";
                updateFilename = "app_platform.ds";

                // The hand-off object carries the current app name, config path, target file path,
                // version, resource server and cloud flag. The server entry from the check goes in
                // "deterministicMsg".
                string updateInfo = (new JObject
                {
                    ["currentAppName"] = curMainFileName
                    ,
                    ["configPath"] = SYS.s_ConfigXmlPath
                    ,
                    ["currentPath"] = SYS.s_Path + updateFilename
                    ,
                    ["version"] = SYS.s_ver
                    ,
                    ["theNewestVersion"] = SYS.s_resource_server
                    ,
                    ["isCloud"] = SYS.s_isCloud
                    ,
                    ["appBaseUrl"] = "https://res.vendor.example/app1"
                    ,
                    ["message"] = messageStr
                    ,
                    ["deterministicMsg"] = json
                }).ToString();

                updateInfo = StaticFunctionHelper.strTobase64(updateInfo);

                // FileMode.Create makes a new file or truncates an existing one, so only this
                // encoded text ends up in the file.
                FileStream fs = new FileStream(UpdateFilePath, FileMode.Create);
                Byte[] buf = System.Text.Encoding.Default.GetBytes(updateInfo);
                fs.Write(buf, 0, buf.Length);
                fs.Flush();
                fs.Close();

                try
                {
                    // If the updater cannot be started, the error is logged and the method
                    // returns, so the application stays open and does not exit.
                    Process.Start(SYS.s_Path + updaterStartFileName);
                }
                catch (Exception err)
                {
                    InfoLog.write("关于界面出错_startUpdate_start:" + err.Message + "/r" + err.StackTrace, true);
                    return;
                }
                try
                {
                    // Close is marshalled to the window's thread because this method may be
                    // reached from a thread that is not the UI thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        this.Close();
                    });
                }
                catch (Exception err)
                {
                    InfoLog.write("关于界面出错_startUpdate_close:" + err.Message + "/r" + err.StackTrace, true);
                }

                // Ends the process right after the updater starts. Unlike OnClickUpdate,
                // Cef.Shutdown is not called on this path.
                System.Environment.Exit(0);
            }
            catch (Exception err)
            {
                InfoLog.write("关于界面出错_startUpdate:" + err.Message + "/r" + err.StackTrace, true);
            }
        }
    }
}
