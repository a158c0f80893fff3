/*
 * Downloads a list of resource files, each described by a JSON string, into a temporary folder on
 * a background thread, then moves them into the resource cache and records the new resource
 * version. SetData stores the list and version and calls PrepareDownload, which empties the temp
 * folder and starts a thread running StartDownload. StartDownload takes one item per call by
 * m_index, downloads it, and calls itself until the list runs out; HandleFile then copies the
 * results into subfolders named by each file's first two characters. The downloader reports
 * progress through NotifyProceUpdateModule, which updates the bars through the Dispatcher. The
 * close button and the failure path both call ClearAll, which aborts the thread and resets the UI.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using log4net;
using Newtonsoft.Json.Linq;
using LorreLix;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.UpLoadAndDownLoad;
using System.Diagnostics;
using RalvaRia.SyreMex.Windows;
using System.Security.AccessControl;
using System.Security.Principal;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;


namespace RalvaRia.Update.LocalResourceupdate
{
    /// <summary>
    /// LocalResourceUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LocalResourceUpdateWindow : Window
    {
        /// <summary>
        /// Ends with a backslash because file names are appended to it directly, and IsInTempFolder
        /// checks download targets against this folder.
        /// </summary>
        string TEMP_PATH = System.Windows.Forms.Application.StartupPath + @"\temp\localFiles\";
        /// <summary>
        /// Joined directly with a two-character prefix in HandleFile, so the cache path needs a
        /// trailing separator for files to land inside it.
        /// </summary>
        string RESOURCE_PATH = SystemConfigInfo.s_CachePath;

        /// <summary>
        /// Each element's ToString() must be a JSON object with "file_path" and "file_type" keys.
        /// </summary>
        System.Array m_fileList;
        string m_maxVersion = "1.0.0";

        /// <summary>
        /// Index of the next item to fetch. StartDownload advances it before downloading and steps
        /// it back on failure, and the progress callback reads it as the count of finished files.
        /// </summary>
        int m_index = 0;
        /// <summary>
        /// Failures still allowed before the update is abandoned. It starts at 5 and is reset to 2
        /// after every successful file, so it counts consecutive failures.
        /// </summary>
        int m_retrynum = 5;

        /// <summary>
        /// Serializes progress callbacks so that bProce is read and set under one lock.
        /// </summary>
        private object obj = new object();
        /// <summary>
        /// Once a report of 100 arrives, later reports for the same file are ignored until
        /// StartDownload clears the flag for the next file.
        /// </summary>
        private bool bProce = false; //只允许初始化调用一次进度条

        Thread DownloadThread = null;

        /// <summary>
        /// While true, the current-file bar is not updated, so late progress reports don't redraw
        /// the bars while ClearAll resets them.
        /// </summary>
        private bool stop_updateprocess = false;

        public LocalResourceUpdateWindow()
        {
            InitializeComponent();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //允许移动
            this.DragMove();
        }

        /// <summary>
        /// Entry point for an update run. It resets the cursor and progress flag before starting,
        /// so the same window can be reused for a new list.
        /// </summary>
        public void SetData(Array filelist, String maxversion)
        {
            try
            {
                m_fileList = filelist;
                m_maxVersion = maxversion;

                // 更新下载初始化 
                m_index = 0;
                bProce = false;

                PrepareDownload();

            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->SetData:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Sets TextBlock text directly, so it must run on the UI thread; the download itself is
        /// moved to a worker thread.
        /// </summary>
        private void PrepareDownload()
        {
            try
            {
                m_localverson.Text = "本地资源版本:" + SystemConfigInfo.m_localResourceVersion;
                m_netverson.Text = "服务器资源资源版本:" + m_maxVersion;

                // 删除本地临时文件夹
                if (Directory.Exists(TEMP_PATH))
                {
                    // Clears out files left by an earlier run so that HandleFile copies only what
                    // this run downloads. Only the contents are removed; the folder itself
                    // remains.
                    DeleteFolder(TEMP_PATH);
                }

                UpdateTextProgress("正在准备  。。。");

                // 进入下载
                DownloadThread = new Thread(StartDownload);
                DownloadThread.Start();
            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->VersionUpdate:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }

        }

        /// <summary>
        /// Each call handles one item, then calls itself for the next. Recursion depth therefore
        /// grows with the number of files plus retries, and all UI work goes through the
        /// Dispatcher.
        /// </summary>
        private void StartDownload()
        {
            try
            {
                DownloadItem DI = GetNextDownloadItem();
                // A default item with a null name means the list is exhausted, or that the current
                // item could not be parsed, and leads to HandleFile.
                if (DI.file_name != null)
                {
                    if (!Directory.Exists(TEMP_PATH))
                    {
                        Directory.CreateDirectory(TEMP_PATH);
                    }
                    this.Dispatcher.Invoke(() =>
                    {
                        m_operation.Text = "正在下载 " + DI.file_name;
                        UpdateTextProgress("正在下载 " + DI.file_name);
                    });

                    // For "res/ab/ab12.png" the name is "ab12.png", saved as TEMP_PATH +
                    // "ab12.png".
                    string strlocPath = TEMP_PATH + DI.file_name;
                    // A name such as "..\x" resolves outside the temp folder; such items are
                    // skipped and the cursor moves past them.
                    if (!IsInTempFolder(strlocPath))
                    {
                        InfoLog.write("文件名无效,跳过:" + DI.file_path, true);
                        m_index++;
                        StartDownload();
                        return;
                    }
                    string strServicePath = "";
                    //进度条下载
                    m_index++;
                    strServicePath = DI.file_path;

                    string msg_id = System.Guid.NewGuid().ToString();
                    DateTime start_time = DateTime.Now;
                    MutThreadDownLoadFile.DownloadProgressListener prog = new MutThreadDownLoadFile.DownloadProgressListener();
                    prog.doSendMsg = new MutThreadDownLoadFile.DownloadProgressListener.dlgSendMsg(this.NotifyProceUpdateModule);  //声明下载回调函数
                    // Cleared so that the new file's progress reports reach the UI again.
                    bProce = false;
                    // A non-empty return string signals failure and carries the error text that is
                    // logged below.
                    string strtmp = DSDownLoad.StartDown(strServicePath, strlocPath, 4, "", msg_id, start_time, (MutThreadDownLoadFile.IDownloadProgressListener)prog, DI.file_name, "", "");  //下载

                    if (!string.IsNullOrEmpty(strtmp)) //  下载失败,文件会被清空
                    {
                        InfoLog.write("文件下载失败:" + strtmp + "错误的下载链接:" + strServicePath, true);
                        InfoLog.write("文件下载失败, 再重新下载:" + strServicePath, true);

                        //下载失败, 再重新下载
                        UpdateTextProgress("下载失败, 再重新下载  " + strServicePath);

                        // 删除残留文件,包括临时文件
                        if (File.Exists(strlocPath))
                        {
                            File.Delete(strlocPath);
                        }
                        if (File.Exists(strlocPath + ".dat"))
                        {
                            File.Delete(strlocPath + ".dat");
                        }
                        if (File.Exists(strlocPath + "_temp.dat"))
                        {
                            File.Delete(strlocPath + "_temp.dat");
                        }

                        // Example: starting at 5, a first file that fails six times in a row is
                        // decremented five times, and the sixth failure ends the run. After any
                        // success, three consecutive failures end it.
                        if (m_retrynum > 0)
                        {
                            m_retrynum--;
                        }
                        else
                        {
                            UpdateFailed();
                            return;
                        }

                        //再递归
                        if (m_index > 0)
                        {
                            // Undoes the advance made before the download, so the next call
                            // fetches the same item again.
                            m_index--;
                        }
                    }
                    else
                    {
                        //下载成功,重置重试次数
                        m_retrynum = 2;
                    }

                    StartDownload();  //递归下载，更新界面进度

                }
                else
                {
                    // 全部下载完成,这里需要停止一下，不然设置进度会异常
                    Thread.Sleep(1000);

                    UpdateTextProgress("全部下载完成");

                    // 处理临时文件夹内的文件
                    HandleFile();
                }
            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->StartDownload:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
        }

        /// <summary>
        /// 把临时文件夹里的文件复制到本地，并删除临时文件夹里的文件
        /// </summary>
        private void HandleFile()
        {

            try
            {
                // 复制文件
                string[] filelist = Directory.GetFiles(TEMP_PATH);
                foreach (string file in filelist)
                {
                    // "ab12.png" is copied to RESOURCE_PATH + "ab\ab12.png". A one-character name
                    // makes Substring throw, which ends HandleFile in the catch before the version
                    // is updated.
                    string dest_full_file = RESOURCE_PATH + Path.GetFileName(file).Substring(0, 2) + @"\" + Path.GetFileName(file);
                    if (!Directory.Exists((RESOURCE_PATH + Path.GetFileName(file).Substring(0, 2))))
                    {
                        Directory.CreateDirectory((RESOURCE_PATH + Path.GetFileName(file).Substring(0, 2)));
                    }

                    // Top-level files overwrite existing cache files, while CopyDirectory below
                    // keeps any destination file that already exists.
                    System.IO.File.Copy(file, dest_full_file, true);
                }

                // 复制文件夹
                string[] directorylist = Directory.GetDirectories(TEMP_PATH);

                foreach (string directory in directorylist)
                {
                    CopyDirectory(directory, RESOURCE_PATH + Path.GetFileName(directory).Substring(0, 2) + @"\" + Path.GetFileName(directory));
                }

                // 更新本地 config.xml 里的资源版本号
                if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    StaticFunctionHelper.UpdateXmlAttribute(SystemConfigInfo.s_ConfigXmlPath, "", new string[] { "resource_version" }, new string[] { m_maxVersion });
                }
                SystemConfigInfo.m_localResourceVersion = m_maxVersion;

                UpdateTextProgress("全部下载更新完成");
                // 删除本地临时文件夹
                DeleteFolder(TEMP_PATH);


                // The window is hidden, not closed, so it can be reused through SetData.
                this.Dispatcher.Invoke(() =>
                {
                    this.Hide();
                });
            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->HandleFile:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
        }

        /// <summary>
        /// Invoked by the download listener, possibly from worker threads, so the lock guards
        /// bProce and UI changes are marshalled through the Dispatcher.
        /// </summary>
        private void NotifyProceUpdateModule(MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                lock (obj)
                {
                    if (!bProce)
                    {
                        string process = msg.size.ToString();

                        if (process == "100")
                        {
                            bProce = true;
                            // 下载完成
                            this.Dispatcher.Invoke(() =>
                            {
                                this.m_operation.Text = "下载完成";
                                // Example: 3 of 8 files done gives 37.5, which Math.Round turns
                                // into 38 by rounding to even, so the bar shows 38%.
                                double num_index = Math.Round((double)m_index / (double)m_fileList.Length * 100);
                                m_totalprogressbar.Value = (int)num_index;
                                m_totalprogresstext.Text = num_index.ToString() + "%";
                                UpdateTextProgress(msg.strfilename + " 下载完成");
                            });
                            return;
                        }


                        this.Dispatcher.Invoke(() =>
                        {
                            // 更新当前下载进度条
                            if (!stop_updateprocess)
                            {
                                m_currentprogressbar.Value = (float)Convert.ToDouble(process);

                                // Floor drops the fraction, so "42.7" is shown as "42%".
                                m_currentprogresstext.Text = (Math.Floor(Convert.ToDecimal(process)) + "%");
                            }
                        });
                    }
                }

            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->NotifyProceUpdateModule:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
        }

        /// <summary>
        /// Both paths are normalized first. The appended separator stops a sibling such as
        /// "localFilesX" from matching, and the length check rejects the folder itself. Case is
        /// ignored.
        /// </summary>
        private bool IsInTempFolder(string path)
        {
            string baseFull = Path.GetFullPath(TEMP_PATH);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            return full.Length > baseFull.Length && full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Default value with a null file_name is the "nothing left" marker used by StartDownload.
        /// </summary>
        private struct DownloadItem
        {
            public string file_name { get; set; }
            public string file_path { get; set; }
            public string file_type { get; set; }
        }

        /// <summary>
        /// A missing key makes ToString throw on null. The catch logs it and returns the default
        /// item, which StartDownload treats as the end of the list.
        /// </summary>
        private DownloadItem GetNextDownloadItem()
        {
            try
            {
                if (m_index < m_fileList.Length)
                {
                    string temp_item = m_fileList.GetValue(m_index).ToString();
                    string file_path = JObject.Parse(temp_item)["file_path"].ToString();
                    string file_type = JObject.Parse(temp_item)["file_type"].ToString();
                    // With no '/', LastIndexOf returns -1, so the whole path becomes the name.
                    int index = file_path.LastIndexOf('/');
                    string file_name = file_path.Substring(index + 1);

                    DownloadItem DI = new DownloadItem
                    {
                        file_path = file_path,
                        file_type = file_type,
                        file_name = file_name
                    };

                    return DI;
                }
            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->GetNextDownloadItem:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
            return new DownloadItem();
        }

        /// <summary>
        /// The alert is modal and Invoke is synchronous, so the calling download thread waits until
        /// the user dismisses it and the reset finishes.
        /// </summary>
        private void UpdateFailed()
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {

                    DsAlertWindow window = new DsAlertWindow(DSUIStaticForm.warningBxTitle, "资源更新失败，请稍候再试!", DSUIStaticForm.Warning);
                    window.ShowDialog();
                    ClearAll();
                    this.Hide();

                });
            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->UpdateFailed:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
        }

        private void UpdateTextProgress(string txt)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {

                    m_memo.Text += txt + "\r\n";

                });
            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->UpdateTextProgress:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
        }

        /// <summary>
        /// Cancels only after confirmation. The finally block clears the flag whether or not the
        /// user confirmed.
        /// </summary>
        private void M_closebtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DsConfirmWindow window = new DsConfirmWindow("退出更新任务", DSUIStaticForm.warningBxTitle, "");
                window.ShowDialog();
                if (window.Sure)
                {
                    stop_updateprocess = true;
                    ClearAll();
                    this.Hide();
                }

            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->CancelDownLoadBtnClick:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
            finally
            {
                stop_updateprocess = false;
            }
        }

        /// <summary>
        /// Stops the worker thread and the downloader, then zeroes both bars and clears the log
        /// text; the sleeps and DoEvents calls give pending UI work time to run between steps.
        /// </summary>
        private void ClearAll()
        {
            try
            {
                if (DownloadThread != null && DownloadThread.IsAlive)
                {
                    DownloadThread.Abort();
                }
                DSDownLoad.ExitDownLoad();
                Thread.Sleep(50);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    //总进度条
                    m_totalprogressbar.Value = 0;
                    m_totalprogresstext.Text = "0%";
                    //当前进度条
                    m_currentprogressbar.Value = 0;
                    m_currentprogresstext.Text = "0%";
                    DispatcherHelper.DoEvents();
                });
                Thread.Sleep(50);
                DispatcherHelper.DoEvents();
                DispatcherHelper.DoEvents1();
                DispatcherHelper.DoEvents2();

                Thread.Sleep(500);

                //输出文本信息
                this.Dispatcher.Invoke(() =>
                {
                    m_memo.Text = "";
                });


            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->ClearAll:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
        }

        private void M_minimizebtn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Empties the folder but keeps it. Subfolder attributes are reset before the recursive
        /// delete. An exception is logged and stops the loop, so any entries not yet reached stay
        /// behind.
        /// </summary>
        private void DeleteFolder(string dir)
        {
            try
            {
                if (Directory.Exists(dir))
                {
                    foreach (string d in Directory.GetFileSystemEntries(dir))
                    {
                        if (Directory.Exists(d))
                        {
                            DirectoryInfo df = new DirectoryInfo(d);
                            df.Attributes = new FileAttributes();
                            Directory.Delete(d, true);
                        }
                        else if (File.Exists(d))
                        {
                            File.Delete(d);
                        }
                    }

                }
            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->DeleteFolder:" + e1.Message + "\r\n" + e1.StackTrace, true);
            }
        }

        /// <summary>
        /// Recursively mirrors a folder, creating destination folders as needed and never replacing
        /// existing files. It rethrows after logging, so a failure aborts HandleFile before the
        /// version is updated.
        /// </summary>
        public void CopyDirectory(string sourceDirPath, string saveDirPath)
        {
            try
            {
                if (!Directory.Exists(saveDirPath))
                {
                    Directory.CreateDirectory(saveDirPath);
                }
                string[] files = Directory.GetFiles(sourceDirPath);
                foreach (string file in files)
                {
                    string pFilePath = saveDirPath + "\\" + Path.GetFileName(file);
                    if (!File.Exists(pFilePath))
                    {
                        File.Copy(file, pFilePath, true);
                    }
                }
                string[] dirs = Directory.GetDirectories(sourceDirPath);
                foreach (string dir in dirs)
                {
                    CopyDirectory(dir, saveDirPath + "\\" + Path.GetFileName(dir));
                }
            }
            catch (Exception e1)
            {
                InfoLog.write("AutoUpdateWindow->CopyDirectory:" + e1.Message + "\r\n" + e1.StackTrace, true);
                throw;
            }
        }

    }
}
