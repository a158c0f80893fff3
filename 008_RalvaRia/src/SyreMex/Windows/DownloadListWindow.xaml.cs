/*
 * Queues courseware downloads and lists them with progress. Callers add items to the static
 * bcDownTask queue. After the window loads, StartDown runs a background loop that takes each item,
 * hooks its events, adds it to blDownItem on the UI thread and starts a FileDownloader that saves
 * under the material folder. Progress messages reach NotifyProce and are matched to items by GUID.
 * Item events stop or restart a download, delete it with its files, or open a fresh copy of the
 * file. Target paths are checked with IsUnderFolder first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using LorreLix.MutThreadDownLoadFile;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.UpLoadAndDownLoad;
using System.Runtime.Serialization.Json;
using RalvaRia.CalteLor.DsCommModel;
using RalvaRia.Enumeration;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// DownloadListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadListWindow : Window
    {
        //新课件下载队列
        public static BlockingCollection<UCDownItem> bcDownTask = new BlockingCollection<UCDownItem>();
        /// <summary>
        /// Only blDownItem is bound to the list box; Add and Remove lock downItemsLock, and NotifyProce
        /// walks a copy taken under downItemsLock, so the UI thread is not waited on while downItemsLock is held.
        /// </summary>
        public List<UCDownItem> LDowns = new List<UCDownItem>();
        public BindingList<UCDownItem> blDownItem = new BindingList<UCDownItem>();//用于listbox绑定的collection
        /// <summary>
        /// Guards blDownItem across the download loop, the delete handler and the progress
        /// callback, which run on different threads.
        /// </summary>
        object downItemsLock;
        public DownloadListWindow()
        {
            downItemsLock = new object();
            InitializeComponent();
            Loaded += DownloadListWindow_Loaded;
        }

        private void DownloadListWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var window = this.Owner;
            // Owner must be set before the window is shown. The window is placed at the owner's
            // bottom-right, 70 units above its lower edge, using only the owner's size and not its
            // position.
            Left = window.Width - this.Width;
            Top = window.Height - this.Height - 70;

            m_listbox.ItemsSource = blDownItem;

            StartDown();
        }

        #region 课件下载到本地

        private void UCDown_StartOrStopTaskTaskEvent(UCDownItem item, bool start)
        {
            // A true flag means stop: bExitDown asks the downloader to quit. Restart clears
            // downloadSize and starts the same downloader object again.
            if (start)//停止下载
            {
                item.DownModel.Downloader.bExitDown = true;
            }
            else
            {
                //开始下载
                item.DownModel.Downloader.bExitDown = false;
                item.DownModel.Downloader.downloadSize = 0;
                DSDownLoad.StartDown1(item.DownModel.Downloader);
            }
        }

        private void NotifyProce(DownMsg msg)
        {
            try
            {
                List<UCDownItem> items;
                lock (downItemsLock)
                {
                    // Iterates a copy taken under the lock, so list changes on other threads
                    // cannot break the loop.
                    items = new List<UCDownItem>(blDownItem);
                }
                foreach (UCDownItem item in items)
                {
                    // AppendParam carries the strGUID that was passed as appendParam when the
                    // downloader was built, so each message reaches only its own item.
                    if (string.Equals(msg.AppendParam, item.DownModel.strGUID))
                    {
                        item.SetPercent((float)msg.size);
                        // size is a percentage, and exactly 100 marks the item complete.
                        if (msg.size == 100)
                        {
                            item.BComplete = true;
                        }
                    }
                }
                Convert.ToInt16(msg.size);
            }
            catch (Exception ex)
            {
                InfoLog.write("NotifyProce:" + ex.Message);
            }
        }

        private void UCDown_DeleteTaskEvent(UCDownItem item)
        {
            lock (downItemsLock)
            {
                // The item is removed first, so later progress messages for it find no match. It
                // is then stopped, unhooked, and its partial and final files are deleted.
                blDownItem.Remove(item);
            }
            item.DownModel.Downloader.bExitDown = true;
            item.DeleteTaskEvent -= UCDown_DeleteTaskEvent;
            item.StartOrStopTaskTaskEvent -= UCDown_StartOrStopTaskTaskEvent;
            item.OpenTaskEvent -= DownItem_OpenTaskEvent;

            //删除文件
            item.DownModel.Downloader.DeleteFiles();
            //删除磁盘上的文件
            if (File.Exists(item.DownModel.Downloader.fileName))
                File.Delete(item.DownModel.Downloader.fileName);
        }

        /// <summary>
        /// 启动下载
        /// </summary>
        private void StartDown()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // Take blocks until an item is queued. The loop never ends, so this background
                    // task runs for the life of the process.
                    UCDownItem DownItem = bcDownTask.Take();

                    DownItem.StartOrStopTaskTaskEvent += UCDown_StartOrStopTaskTaskEvent;
                    DownItem.DeleteTaskEvent += UCDown_DeleteTaskEvent;
                    DownItem.OpenTaskEvent += DownItem_OpenTaskEvent;

                    // Invoke waits until the item is in the list, so it is present before any
                    // progress for it arrives.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        lock (downItemsLock)
                        {
                            blDownItem.Add(DownItem);
                        }
                    }));

                    string fileId = DownItem.DownModel.ID + "." + DownItem.DownModel.Extension;
                    // Any existing file at the target is deleted first. An empty string comes back
                    // when the path is rejected or the folder cannot be made.
                    string filePath = CheckExistFile(fileId);
                    string url = DownItem.DownModel.DownUrl;
                    string savePath = filePath;
                    int iThread = 1;
                    string appendParam = DownItem.DownModel.strGUID;
                    DateTime updateTime = DateTime.Now;

                    DownloadProgressListener listen = new DownloadProgressListener();
                    listen.doSendMsg += new DownloadProgressListener.dlgSendMsg(NotifyProce);
                    string fileName = DownItem.DownModel.Name;
                    string fileEx = DownItem.DownModel.Extension;
                    string targetIP = "";
                    string strExtra = "";
                    string sToken = UserInfo.s_token;
                    FileDownloader fileDownload = new FileDownloader(url, savePath, iThread, sToken, appendParam, updateTime,
                        (IDownloadProgressListener)listen, fileName, fileEx, ref strExtra, targetIP);
                    // Stored on the model so the stop, restart, delete and open handlers can reach
                    // the running downloader.
                    DownItem.DownModel.Downloader = fileDownload;
                    DSDownLoad.StartDown1(DownItem.DownModel.Downloader);
                }
            });
        }

        /// <summary>
        /// 使用ppt，word打开课件
        /// </summary>
        /// <param name="item"></param>
        public void DownItem_OpenTaskEvent(UCDownItem item)
        {
            ManageWindows.m_staticmanagewindows.m_CourseForm?.HideWindow();//隐藏桌面课件平台

            //准备课件信息
            string guid = Guid.NewGuid().ToString();//课件唯一标识
            string strFileName = item.DownModel.Downloader?.saveFile;
            string extension = Path.GetExtension(strFileName);//课件文件后缀
            string coursewareId = item.DownModel.ID;

            // Each open gets a new GUID folder, so repeated opens never collide in File.Copy,
            // which does not overwrite; for example, MaterialPath\\id\\guid\\name.
            string copyPath = SystemConfigInfo.s_MaterialPath + "\\" + coursewareId + "\\" + guid;
            string copyFile = copyPath + "\\" + item.DownModel.Name;

            // An id or name containing ".." or a rooted path could resolve outside the material
            // folder; either check failing stops the open.
            if (!IsUnderFolder(SystemConfigInfo.s_MaterialPath + "\\", copyPath) || !IsUnderFolder(copyPath, copyFile))
            {
                InfoLog.write("DownItem_OpenTaskEvent:invalid courseware path\tcopyFile:" + copyFile);
                return;
            }

            //复制课件
            if (!Directory.Exists(copyPath))
                Directory.CreateDirectory(copyPath);
            try
            {
                //复制文件
                File.Copy(strFileName, copyFile);

                //打开课件
                if (extension.StartsWith(".ppt"))//PowerPoint课件
                {
                    PreLessonAssistantHandler.SendMessageToOffice("打开课件");

                    // StartExeToPPT waits for the helper to exit, so the whiteboard message is
                    // sent only afterwards.
                    StartExeToPPT(copyFile, "");

                    //加载白板
                    PreLessonAssistantHandler.SendMessageToOffice("加载白板课件", copyFile);
                }
                else//其他课件
                {
                    try
                    {
                        ProcessStartInfo procInfo = new ProcessStartInfo();
                        procInfo.Verb = "Open";
                        procInfo.FileName = copyFile;
                        Process.Start(procInfo);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("未安装相关的应用程序" + ex.Message);
                        //程序关联的默认打开方式，windows相关能打开的程序中由用户自己选择默认打开
                        Process proc = new System.Diagnostics.Process();
                        proc.EnableRaisingEvents = false;
                        // Fallback when no program is associated: this shows the system "Open
                        // with" dialog for the copy.
                        proc.StartInfo.FileName = "rundll32.exe";
                        proc.StartInfo.Arguments = "shell32.dll,OpenAs_RunDLL " + copyFile;
                        proc.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("DownItem_OpenTaskEvent:" + ex.Message);
            }
        }

        //调用exe打开课件到互动课堂
        private bool StartExeToPPT(string filePath, string guid)
        {
            try
            {
                string key = "";

                JszsModel jszsModel = new JszsModel();
                jszsModel.guid = guid;//课件唯一标识
                jszsModel.file_path = filePath;//本地文件路径
                jszsModel.xml_data = key;//生成的xml数据内容，key为唯一识别标志

                Process p = new Process();
                p.StartInfo.FileName = SystemConfigInfo.s_Path + "//DSPPTAssistant.exe";//加载ppt外部exe
                // The helper command depends on the configured courseware type. Other types start
                // the helper with no arguments.
                if (SystemConfigInfo.m_courseware_type == CoursewareType.PowerPoint2010)
                {
                    // The model is serialized to JSON and then base64, so it passes as one
                    // argument without spaces or quotes.
                    p.StartInfo.Arguments = "open_ppt_proto_by_id " + StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(jszsModel));
                }
                else if (SystemConfigInfo.m_courseware_type == CoursewareType.WPS)
                {
                    p.StartInfo.Arguments = "set_select_class_wps_by_id " + StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(jszsModel));
                }
                p.Start();
                // Blocks the calling thread until the helper exits.
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                InfoLog.write("StartExe:" + ex.Message + ex.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            this.Hide();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
                this.Hide();
        }
        #endregion

        #region 检测磁盘上是否存在文件
        /// <summary>
        /// 检测磁盘上是否存在文件
        /// 返回文件下载完成上传后的地址
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private string CheckExistFile(string filename)
        {
            // The first two characters of the file id choose the subfolder; for example,
            // "ab12.pptx" maps to MaterialPath\\ab\\ab12.pptx.
            string floderName = filename.Substring(0, 2);
            string copyPath = SystemConfigInfo.s_MaterialPath + @"\" + floderName;
            string copyFile = copyPath + @"\" + filename;

            if (!IsUnderFolder(SystemConfigInfo.s_MaterialPath + @"\", copyFile))
            {
                InfoLog.write("CheckExistFile:invalid file path\tcopyFile:" + copyFile);
                return "";
            }

            try
            {
                if (!Directory.Exists(copyPath))
                    Directory.CreateDirectory(copyPath);
                try
                {
                    // File.Delete does nothing when the file is missing. A failed delete is only
                    // logged, and the path is still returned.
                    File.Delete(copyFile);
                }
                catch (Exception ex)
                {
                    InfoLog.write("File.Delete：" + ex.Message + "\tcopyFile:" + copyFile);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("CheckExistFile:Create Directory ERROR!" + ex.Message);
                InfoLog.write("CheckExistFile:Create Directory ERROR!" + ex.Message);

                return "";
            }

            return copyFile;
        }

        /// <summary>
        /// 判断路径是否位于指定目录之下
        /// </summary>
        private static bool IsUnderFolder(string folder, string path)
        {
            try
            {
                // Separators are trimmed and one is re-added, so "C:\\Mat" cannot match
                // "C:\\Material\\x". GetFullPath resolves ".." first, and the comparison ignores
                // case, as Windows paths do.
                string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                InfoLog.write("IsUnderFolder:" + ex.Message);
                // Paths that GetFullPath rejects, such as those with invalid characters, count as
                // outside the folder.
                return false;
            }
        }
        #endregion
    }
}
