/*
 * Runs a self-updater window: it reads an encoded update description from SysUpdate/update.txt,
 * downloads every listed file into a temp folder, and then installs them. Window_Loaded fills the
 * shared DsParam values and four download lists, stops a set of running processes, and starts a
 * background thread on StartDownload. StartDownload walks all four lists through the shared index
 * m_index, calling itself once per file, and hands over to HandleFile when nothing is left.
 * HandleFile unzips the base packages, copies the common files, runs the XML script operations,
 * unpacks and runs each customized setup, writes the new version into the config XML, relaunches
 * the main program and exits. Worker-thread code reaches the UI only through Dispatcher.Invoke,
 * and UpdateFailed ends the whole process on any fatal step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using log4net;
using log4net.Config;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Interop;
using System.Xml;
using System.Net;
using System.Threading;
using System.Diagnostics;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using LorreLix;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;
using Application = System.Windows.Forms.Application;

namespace UpdateModule
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sent as the User-Agent header on every request that HttpWebRequestAPI builds.
        /// </summary>
        public static readonly string DefaultUserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";

        /// <summary>
        /// One file to fetch: file_name is both the name saved under TEMP_PATH and the name used
        /// when installing, file_path is appended to the cloud or server base URL, and file_type is
        /// the updateFile key ("2" to "5") the entry was read from.
        /// </summary>
        private struct DownloadItem {
            public string file_name;
            public string file_path;
            public string file_type;
        }

        /// <summary>
        /// One step parsed from a script XML "operation" element: operation holds the type
        /// attribute, while source and dest are paths relative to the application startup folder.
        /// </summary>
        private struct ScriptOperation
        {
            public string operation;
            public string source;
            public string dest;
        }

        /// <summary>
        /// The four lists are downloaded in this order (base, common, script, customized), and
        /// GetNextDownloadItem treats them as one joined sequence indexed by m_index.
        /// </summary>
        private List<DownloadItem> m_BasePackageList = new List<DownloadItem>();        //基础资源包
        private List<DownloadItem> m_CommonFileList = new List<DownloadItem>();         //常规文件
        private List<DownloadItem> m_ScriptList = new List<DownloadItem>();             //脚本文件
        private List<DownloadItem> m_CustomizedList = new List<DownloadItem>();         //定制化文件

        /// <summary>
        /// Collects the operations from every script file, in file order, so that ExecuteOperation
        /// can run them all in one pass after the common files have been copied.
        /// </summary>
        private List<ScriptOperation> m_OperationList = new List<ScriptOperation>();    //脚步操作列表

        /// <summary>
        /// Position in the joined download sequence. It is raised before each download and lowered
        /// again when a download fails, and it is also the numerator of the overall progress
        /// percentage.
        /// </summary>
        private int m_index = 0;
        /// <summary>
        /// Retries left for the current file. With a start value of 2, one file gets at most three
        /// attempts before UpdateFailed; each success resets it to 2.
        /// </summary>
        private int m_retrynum = 2;     //下载重试次数
        /// <summary>
        /// True while files are only being downloaded, so the user may still quit. HandleFile sets
        /// it to false before it changes any installed file.
        /// </summary>
        private bool m_bCanClose = true;

        /// <summary>
        /// Download target folder. It is emptied when the window loads, and every downloaded name
        /// is appended directly to it, so it must keep its trailing slash.
        /// </summary>
        private string TEMP_PATH = Application.StartupPath + "/SysUpdate/temp/";
        /// <summary>
        /// Lock object that serializes the download-progress callbacks in NotifyProceUpdateModule.
        /// </summary>
        private object obj = new object();
        /// <summary>
        /// Set once a callback reports 100 for the current file, so that later callbacks for that
        /// file are ignored; StartDownload clears it before each new download.
        /// </summary>
        private bool bProce = false;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            
         
        }

        /// <summary>
        /// Widnow Loaded 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Errors in this first block are only logged, so the window still opens; the later
            // steps then depend on whatever DsParam values were set before the failure.
            try
            {
                string infopath = Application.StartupPath + "/SysUpdate/update.txt";
                string enjsonstr = "";
                // Lines are joined without separators, so Base64 text that was wrapped over
                // several lines decodes the same as a single line.
                using (FileStream reader = new FileStream(infopath, FileMode.Open))
                {
                    StreamReader sr = new StreamReader(reader);
                    string fileread = "";
                    while ((fileread = sr.ReadLine()) != null)
                    {
                        enjsonstr = enjsonstr + fileread;
                    }
                    reader.Close();
                }

                // The file content is Base64 over UTF-8 JSON. Every key read below must be
                // present, because indexing a missing key yields null and the ToString call then
                // throws into the catch.
                byte[] jsonbyte = Convert.FromBase64String(enjsonstr);
                JObject jsonmodel = (JObject)JsonConvert.DeserializeObject(System.Text.Encoding.UTF8.GetString(jsonbyte));
                DsParam.s_myExeName = jsonmodel["exename"].ToString();
                DsParam.s_config_path = jsonmodel["configpath"].ToString();
                DsParam.s_myExePath = jsonmodel["exepath"].ToString();
                DsParam.s_local_version = jsonmodel["localversion"].ToString();
                DsParam.s_server = jsonmodel["serverip"].ToString();
                DsParam.s_isCloud = (bool)jsonmodel["iscloud"];
                DsParam.s_oss_down_url = jsonmodel["clouddownpath"].ToString();
                DsParam.s_product_id = jsonmodel["productid"].ToString();
                DsParam.s_update_info = jsonmodel["updateinfo"].ToString();

                // updateinfo is itself a JSON string inside the outer JSON and is parsed a second
                // time here to get the target version, build code and changelog entries.
                JObject updatejson = (JObject)JsonConvert.DeserializeObject(DsParam.s_update_info);
                DsParam.s_net_version = updatejson["version"].ToString();           //最新版本
                DsParam.s_net_buildcode = updatejson["buildCode"].ToString();       //最新构建号

                JToken[] updateloglist = updatejson["updateInfo"].ToArray();
                string updatememo = "";

                // Builds the changelog text shown in m_memo, one block per updateInfo entry: a
                // version header line, the log text, then a blank line.
                foreach (JObject item in updateloglist)
                {
                    updatememo = updatememo + item["version"].ToString() + "版本更新日志：\r\n";
                    updatememo = updatememo + item["log"].ToString() + "\r\n";
                    updatememo = updatememo + "\r\n";
                }

                m_memo.Text = updatememo;
                m_title.Text = DsParam.s_myExeName + "-正在更新";
                m_localverson.Text = "当前版本：" + DsParam.s_local_version;
                m_netverson.Text = "最新版本：" + DsParam.s_net_version;
            }
            catch (Exception ed)
            {
                InfoLog.write("MainWindow_ERROR_001:" + ed.Message + ",位置：" + ed.StackTrace,true);
            }

            try
            {
                // updateFile maps the category keys "2", "3", "4" and "5" to arrays of {fileName,
                // filePath}. A missing key just leaves its list empty, and keys outside that set
                // are ignored.
                JObject updateinfo = JObject.Parse(((JObject)JsonConvert.DeserializeObject(DsParam.s_update_info))["updateFile"].ToString());
                if (updateinfo.Property("2") != null)
                {
                    foreach (JObject item in updateinfo["2"].ToArray())
                    {
                        DownloadItem updateitem = new DownloadItem();
                        updateitem.file_name = item["fileName"].ToString();
                        updateitem.file_path = item["filePath"].ToString();
                        updateitem.file_type = "2";
                        m_BasePackageList.Add(updateitem);
                    }
                }

                if (updateinfo.Property("3") != null)
                {
                    foreach (JObject item in updateinfo["3"].ToArray())
                    {
                        DownloadItem updateitem = new DownloadItem();
                        updateitem.file_name = item["fileName"].ToString();
                        updateitem.file_path = item["filePath"].ToString();
                        updateitem.file_type = "3";
                        m_CommonFileList.Add(updateitem);
                    }
                }

                if (updateinfo.Property("4") != null)
                {
                    foreach (JObject item in updateinfo["4"].ToArray())
                    {
                        DownloadItem updateitem = new DownloadItem();
                        updateitem.file_name = item["fileName"].ToString();
                        updateitem.file_path = item["filePath"].ToString();
                        updateitem.file_type = "4";
                        m_ScriptList.Add(updateitem);
                    }
                }

                if (updateinfo.Property("5") != null)
                {
                    foreach (JObject item in updateinfo["5"].ToArray())
                    {
                        DownloadItem updateitem = new DownloadItem();
                        updateitem.file_name = item["fileName"].ToString();
                        updateitem.file_path = item["filePath"].ToString();
                        updateitem.file_type = "5";
                        m_CustomizedList.Add(updateitem);
                    }
                }

                // Clears the files left by an earlier run so that stale or partial downloads are
                // never installed. DeleteFolder empties the folder but leaves the folder itself in
                // place.
                if (Directory.Exists(TEMP_PATH))
                {
                    DeleteFolder(TEMP_PATH);
                }

                try
                {
                    // Stops the listed processes so that their files can be overwritten later. A
                    // failure here is logged and does not prevent the download from starting.
                    Process[] plist = Process.GetProcesses();
                    foreach (Process p in plist)
                    {
                        // After killing this process the loop waits two seconds before checking
                        // the remaining processes.
                        if (p.ProcessName == "RalvaRia")
                        {
                            p.Kill();
                            Thread.Sleep(2000);//等待2秒，为了让主程序把自己结束干净
                        }
                        else if (p.ProcessName == "DSScreen" || p.ProcessName == "DSWrapper" ||
                                 p.ProcessName == "mosquitto" || p.ProcessName == "DsFileServer" ||
                            p.ProcessName == "BroadcastServer" || p.ProcessName == "NewBroadcastServer" ||
                            p.ProcessName == "PCBroadcastServer" || p.ProcessName == "DsComBroadcastServer" || p.ProcessName == "cmd" 
                            || p.ProcessName == "dsmpeg")
                        {
                            p.Kill();
                        }
                    }
                }
                catch (Exception ece)
                {
                    InfoLog.write("MainWindow_ERROR_032：" + ece.Message, true);
                }

                // Downloads run on a separate thread so the window stays responsive. Each UI
                // change from that thread goes through Dispatcher.Invoke.
                Thread downThread = new Thread(StartDownload);
                downThread.Start();
            }
            catch (Exception ebd)
            {
                InfoLog.write("MainWindow_ERROR_007：" + ebd.Message, true);
            }
        }

        /// <summary>
        /// Downloads one file per call and then calls itself, so the number of nested calls grows
        /// with the file count plus retries. Once GetNextDownloadItem returns an item with a null
        /// name, it switches to HandleFile.
        /// </summary>
        private void StartDownload()
        {
            try
            {
                //删除Cache文件
                try
                {
                    // The Cache folder under the startup path is removed on every call. A failure
                    // here is logged and the download still goes ahead.
                    string cachepath = Application.StartupPath + "/Cache";
                    if (Directory.Exists(cachepath))
                    {
                        Directory.Delete(cachepath, true);
                    }
                }
                catch (Exception ecd)
                {
                    InfoLog.write("MainWindow_ERROR_033：" + ecd.Message, true);
                }

                // A default DownloadItem, whose file_name is null, marks the end of all four
                // lists.
                DownloadItem DI = GetNextDownloadItem();
                if (DI.file_name != null)
                {
                    if (!Directory.Exists(TEMP_PATH))
                    {
                        Directory.CreateDirectory(TEMP_PATH);
                    }

                    //更新文字
                    this.Dispatcher.Invoke(
                          new Action(
                            delegate
                            {
                                // The captured DI is a struct copy, so the text reflects this
                                // iteration's file even though the delegate runs on the UI thread.
                                m_operation.Text = "正在下载 " + DI.file_name;
                            }
                    ));

                    // The file is saved under its bare name in TEMP_PATH, and HandleFile later
                    // looks it up under the same name.
                    string localpath = TEMP_PATH + DI.file_name;

                    string urltemp = "";
                    // m_index is raised before the download, so the item that the next call picks
                    // is the next one unless the failure branch lowers it again.
                    m_index = m_index + 1;                  

                    if (DsParam.s_isCloud)
                    {
                        urltemp = DsParam.s_oss_down_url + DI.file_path;     //云端下载
                    }
                    else
                    {
                        urltemp = DsParam.s_server + DI.file_path;           //内网下载
                    }

                    string loadid = System.Guid.NewGuid().ToString();
                    DateTime date = DateTime.Now;

                    // Progress from the download library reaches NotifyProceUpdateModule through
                    // doSendMsg, possibly from other threads, which is why that method takes a
                    // lock.
                    LorreLix.MutThreadDownLoadFile.DownloadProgressListener progress_listener = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
                    progress_listener.doSendMsg = NotifyProceUpdateModule;
                    // Re-enables progress reporting for this file after the previous file set
                    // bProce when it reached 100.
                    bProce = false;

                    // Blocks until the download finishes. A null or empty return means success,
                    // and any other string is the error text.
                    string errMessages = LorreLix.DSDownLoad.StartDown(urltemp, localpath, 4, "", loadid, date, progress_listener, "", "", "");

                    if (!string.IsNullOrEmpty(errMessages))
                    {
                        InfoLog.write("MainWindow_ERROR_002下载文件出现异常：" + errMessages + "--URL:" + urltemp, true);
                        InfoLog.write("重新下载URL:" + urltemp, true);
                        // Deletes the partial file and its .cfg and .cfg1 companions so that the
                        // retry starts from nothing.
                        if (File.Exists(localpath))
                            File.Delete(localpath);

                        if (File.Exists(localpath + ".cfg"))
                            File.Delete(localpath + ".cfg");

                        if (File.Exists(localpath + ".cfg1"))
                            File.Delete(localpath + ".cfg1");

                        // Trace: the first failure takes 2 to 1, the second takes 1 to 0, and the
                        // third finds 0 and calls UpdateFailed, which closes the application.
                        if (m_retrynum > 0)  //开始重试
                        {
                            m_retrynum--;
                        }
                        else
                        {
                            UpdateFailed();
                            return;
                        }

                        // Undoes the increment from before the download, so the recursive call
                        // below fetches the same item again.
                        if (m_index > 0)
                        {
                            m_index = m_index - 1;
                        }
                    }
                    else
                    {
                        // Success resets the retry budget, so each file gets its own three
                        // attempts.
                        m_retrynum = 2;
                    }
     
                  

                    // Recursion drives the loop. It moves to the next file after a success or
                    // repeats the same file after a retryable failure.
                    StartDownload();
                }
                else
                {
                    // Runs on the download thread once all lists are exhausted, which includes the
                    // case where every list was empty.
                    HandleFile();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("MainWindow_ERROR_008：" + ex.Message + "，位置：" + ex.StackTrace,true);
            }
        }

        /// <summary>
        /// Handles progress callbacks. Values below 100 move the per-file bar, and the first value
        /// of 100 moves the overall bar and then silences this file's remaining callbacks.
        /// </summary>
        private void NotifyProceUpdateModule(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                lock (obj)
                {
                    if (!bProce)
                    {
                        string process = msg.size.ToString();
                        // The size field is compared as text, so only an exact "100" counts as
                        // completion.
                        if (process == "100")
                        {
                            bProce = true;
                            this.Dispatcher.Invoke(
                                    new Action(
                                      delegate
                                      {
                                          m_operation.Text = "准备下载中...";
                                          // Overall percentage is finished items over all items.
                                          // For example, m_index 3 of 8 gives 37.5, and Math.Round
                                          // (round half to even) turns that into 38.
                                          double bili1 = (double)m_index / (double)(m_BasePackageList.Count + m_CommonFileList.Count + m_ScriptList.Count + m_CustomizedList.Count) * 100;
                                          bili1 = Math.Round(bili1);
                                          m_totalprogressbar.Value = (int)(bili1);
                                          m_totalprogresstext.Text = bili1.ToString() + "%";
                                      }
                              ));
                        }
                        else
                        {
                            this.Dispatcher.Invoke(
                                    new Action(
                                      delegate
                                      {
                                          // int.Parse expects size to be a whole number, and any
                                          // other format throws into the catch and is logged.
                                          m_currentprogressbar.Value = int.Parse(process);
                                          m_currentprogresstext.Text = process + "%";
                                      }
                              ));
                        }
                    }
                }
            }
            catch (Exception ef)
            {
                InfoLog.write("MainWindow_ERROR_003：" + ef.Message, true);
            }
        }

        /// <summary>
        /// 获取下一个需要下载的对象
        /// </summary>
        /// <returns></returns>
        private DownloadItem GetNextDownloadItem() {
            // Maps m_index onto the four lists joined in order. With counts 2, 3, 1, 0, index 4
            // gives m_CommonFileList[2] and index 6 falls past the end.
            try
            {
                if (m_index < m_BasePackageList.Count)
                {
                    return m_BasePackageList[m_index];
                }
                else if (m_index < m_BasePackageList.Count + m_CommonFileList.Count)
                {
                    return m_CommonFileList[m_index - m_BasePackageList.Count];
                }
                else if (m_index < m_BasePackageList.Count + m_CommonFileList.Count + m_ScriptList.Count)
                {
                    return m_ScriptList[m_index - m_BasePackageList.Count - m_CommonFileList.Count];
                }
                else if (m_index < m_BasePackageList.Count + m_CommonFileList.Count + m_ScriptList.Count + m_CustomizedList.Count)
                {
                    return m_CustomizedList[m_index - m_BasePackageList.Count - m_CommonFileList.Count - m_ScriptList.Count];
                }
            }
            catch (Exception gbd)
            {
                InfoLog.write("MainWindow_ERROR_009：" + gbd.Message + "，位置：" + gbd.StackTrace,true);
            }          
            // Returned past the end or after an exception. Its null file_name is what
            // StartDownload treats as "no more files".
            return new DownloadItem();
        }

        /// <summary>
        /// 处理文件
        /// </summary>
        private void HandleFile() {
            // Install phase, run on the download thread. The steps are ordered: base packages,
            // common files, scripts, customized packages and their setups, then the config update
            // and relaunch.
            try
            {
                // updateflag is set to "1" in the config XML before any files change and set back
                // to "0" only at the very end, so an interrupted install leaves it at "1".
                WriteUpdateFlag("1");   //设置更新标识

                // From here on the close button refuses to quit, because stopping now could leave
                // installed files half replaced.
                m_bCanClose = false;

                //先判断基础资源是否下载并解压成功
                foreach (DownloadItem item in m_BasePackageList)
                {
                    string filepath = TEMP_PATH + item.file_name;
                    // Base packages are extracted straight over the application folder, and a
                    // single failed archive aborts the whole update.
                    if (!UnZip(filepath, Application.StartupPath, null, item.file_name))
                    {
                        UpdateFailed();
                        return;
                    }
                    Thread.Sleep(1);
                }

                try
                {
                    foreach (DownloadItem item in m_CommonFileList)
                    {
                        string filepath = TEMP_PATH + item.file_name;

                        // Any extension containing "exe" causes the process of the same base name
                        // to be killed first, so the copy can overwrite a running executable.
                        if (System.IO.Path.GetExtension(filepath).ToLower().IndexOf("exe") > -1)
                        {
                            string exename = System.IO.Path.GetFileNameWithoutExtension(filepath);
                            KillExe(exename);
                        }

                        this.Dispatcher.Invoke(
                                new Action(
                                  delegate
                                  {
                                      m_operation.Text = "正在拷贝常规文件：" + item.file_name;
                                  }
                          ));
                        // Copies into the startup folder, overwriting files with the same name.
                        // Any failure ends the update through the catch below.
                        File.Copy(filepath, Application.StartupPath + "/" + item.file_name, true);
                        System.Threading.Thread.Sleep(1);
                    }
                }
                catch (Exception ehd)
                {
                    InfoLog.write("MainWindow_ERROR_010：" + ehd.Message + "，位置：" + ehd.StackTrace, true);
                    UpdateFailed();
                    return;
                }

                try
                {
                    // A script that fails to parse contributes no operations, and errors here are
                    // only logged, so the install carries on.
                    foreach (DownloadItem item in m_ScriptList)
                    {
                        List<ScriptOperation> operationlist = GetScriptOperation(TEMP_PATH + item.file_name);
                        if (operationlist.Count > 0)
                        {
                            m_OperationList.AddRange(operationlist);
                        }
                    }
                }
                catch (Exception eid)
                {
                    InfoLog.write("MainWindow_ERROR_011：" + eid.Message + "，位置：" + eid.StackTrace, true);
                }

                // Runs after the common files are copied and before the customized packages, so
                // script moves and deletes see the newly copied files.
                ExecuteOperation();     //处理脚本

                try
                {
                    // Each customized archive is extracted into a TEMP_PATH subfolder named after
                    // the archive minus its extension. For example, "tool.zip" goes to TEMP_PATH +
                    // "tool".
                    foreach (DownloadItem item in m_CustomizedList)
                    {
                        // A name without exactly one dot, such as "a.b.zip", comes back as "",
                        // which counts as a bad name and stops the update.
                        string filename = GetFileName(item.file_name);
                        if (filename != "")
                        {
                            string filepath = TEMP_PATH + item.file_name;
                            if (!UnZip(filepath, TEMP_PATH + filename, null, item.file_name))
                            {
                                UpdateFailed();
                                return;
                            }
                            Thread.Sleep(1);
                        }
                        else
                        {
                            InfoLog.write("MainWindow_ERROR_005：获取的文件名为空，名称格式不正确：" + item.file_name,true);
                            UpdateFailed();
                            return;
                        }
                    }
                }
                catch(Exception exx)
                {
                    InfoLog.write("MainWindow_ERROR_012：" + exx.Message + "，位置：" + exx.StackTrace, true);
                }
                

                try
                {
                    foreach (DownloadItem item in m_CustomizedList)
                    {
                        string filename = GetFileName(item.file_name);
                        if (filename != "")
                        {
                            this.Dispatcher.Invoke(
                                    new Action(
                                      delegate
                                      {
                                          m_operation.Text = "正在执行定制化exe:" + filename + ".exe";
                                      }
                              ));

                            // Each extracted package must contain setup.exe at its top level. The
                            // setups run one at a time, each waited on before the next starts.
                            string setupexepath = TEMP_PATH + filename + "/setup.exe";
                            Process process = new Process();
                            ProcessStartInfo info = new ProcessStartInfo();
                            info.FileName = setupexepath;
                            process.StartInfo = info;
                            process.Start();
                            //等待安装程序结束
                            process.WaitForExit();
                        }
                        else
                        {
                            InfoLog.write("MainWindow_ERROR_006：获取的文件名为空，名称格式不正确：" + item.file_name, true);
                            UpdateFailed();
                            return;
                        }
                    }
                }
                catch (Exception efg)
                {
                    InfoLog.write("MainWindow_ERROR_013：" + efg.Message + "，位置：" + efg.StackTrace, true);
                    UpdateFailed();
                    return;
                }

                //更新本地版本号和构建号
                string netversion = ((JObject)JsonConvert.DeserializeObject(DsParam.s_update_info))["version"].ToString();
                // Records the new version and build code, clears ignoreversion and resets
                // updateflag to "0". This is skipped when the config file does not exist.
                if (File.Exists(DsParam.s_config_path))
                {
                    UpdateXmlAttribute(DsParam.s_config_path, "", new string[] { "localversion", "ignoreversion", "updateflag", "buildcode" }, new string[] { netversion, "", "0", DsParam.s_net_buildcode });
                }


                // Starts the main program from the path given in update.txt before the update
                // folder is cleaned up.
                Process p = new Process();
                ProcessStartInfo info2 = new ProcessStartInfo();
                info2.FileName = DsParam.s_myExePath;
                p.StartInfo = info2;
                p.Start();

                // Empties SysUpdate, including temp and update.txt, so the update files are not
                // picked up on the next run.
                DeleteFolder(Application.StartupPath + "/SysUpdate");
                this.Dispatcher.Invoke(
                                    new Action(
                                      delegate
                                      {
                                          // Environment.Exit ends the process right away, which
                                          // also stops the download thread this was invoked from.
                                          Close();
                                          Environment.Exit(0);
                                      }
                              ));                
            }
            catch (Exception eh)
            {
                InfoLog.write("MainWindow_ERROR_004：" + eh.Message,true);
            }
        }

        /// <summary>
        /// 保存更新统计
        /// </summary>
        private void AddUpdateCount()
        {
            // Reports the version change (local version, new version, product id) to the server as
            // a form-encoded POST body. Errors are only logged.
            string utlstr = DsParam.s_server + "/evredor_yy/updatemanager/saveUpdateCount";
            string contentstr = "start_version=" + DsParam.s_local_version + "&end_version=" + DsParam.s_net_version + "&product_code=" + DsParam.s_product_id;

            HttpParamsModel httpparams = new HttpParamsModel();
            // A 3000 ms timeout keeps a slow server from holding up the caller for long.
            httpparams.Outtimer = 3*1000;             //超时时间3秒
            httpparams.Content = contentstr;
            httpparams.Method = "POST";
            httpparams.Url = utlstr;
            try
            {
                HttpWebRequestAPI(httpparams);
                // HttpWebRequestAPI reports failure through Errormsg, not through an exception.
                if (!httpparams.Errormsg.Trim().Equals(""))
                {
                    InfoLog.write("MainWindow_ERROR_030：" + httpparams.Errormsg, true);
                }
            }
            catch (Exception ef)
            {
                InfoLog.write("MainWindow_ERROR_031：" + ef.Message+"，位置："+ef.StackTrace,true);
            }
        }

        /// <summary>
        /// Extracts every entry of a zip into zipedfolder, overwriting files, and updates the
        /// per-file progress UI as it goes. It returns false on any exception and true otherwise.
        /// </summary>
        private bool UnZip(string filetounzip, string zipedfolder, string password, string zipfilename)
        {
            bool result = true;
            FileStream fs = null;
            ZipInputStream zipStream = null;
            ZipEntry ent = null;
            FileStream zfstream = null;
            ICSharpCode.SharpZipLib.Zip.ZipFile zf = null;
            try
            {
                // The ZipFile instance is only used to count entries for the progress percentage.
                // The entries themselves are read through ZipInputStream.
                zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(filetounzip.Trim());
                int fileCount = (int)zf.Count;
                int zipindex = 0;

                // A missing archive returns false without creating the target folder.
                if (!File.Exists(filetounzip))
                {
                    return false;
                }
                if (!Directory.Exists(zipedfolder))
                    Directory.CreateDirectory(zipedfolder);
                zfstream = File.OpenRead(filetounzip.Trim());
                zipStream = new ZipInputStream(zfstream);
                if (!string.IsNullOrEmpty(password))
                    zipStream.Password = password;

                // GetNextEntry moves to the next entry, and the Read calls below then return only
                // that entry's data until they reach 0.
                while ((ent = zipStream.GetNextEntry()) != null)
                {
                    if (!string.IsNullOrEmpty(ent.Name))
                    {
                        // Any entry whose name contains ".exe" has its running process killed
                        // before the file is written.
                        if (ent.Name.IndexOf(".exe") > -1)
                        {
                            HandleExe(ent.Name);
                        }

                        zipindex++;
                        // Progress over the total entry count. For example, the 3rd of 12 entries
                        // gives 25 percent.
                        float percent = (float)zipindex / (float)fileCount * 100;
                        this.Dispatcher.Invoke(
                              new Action(
                                delegate
                                {
                                      m_operation.Text = "正在解压文件：" + zipfilename;
                                      m_currentprogresstext.Text = (int)percent + "%";
                                      m_currentprogressbar.Value =(int) percent;
                                }
                        ));
                        // Zip names use '/', so they are rewritten with backslashes before the
                        // directory checks, which split on '\'.
                        string rootpath = System.IO.Path.Combine(zipedfolder, ent.Name);
                        rootpath = rootpath.Replace('/', '\\');
                        // A name ending in a separator is a directory entry: only the folder is
                        // created and no data is read.
                        if (rootpath.EndsWith("\\"))
                        {
                            if (!Directory.Exists(rootpath))
                            {
                                Directory.CreateDirectory(rootpath);
                            }
                        }
                        else
                        {
                            // Creates the parent folder first, because zips do not always include
                            // separate directory entries.
                            if (!Directory.Exists(rootpath.Substring(0, rootpath.LastIndexOf("\\"))))
                            {
                                Directory.CreateDirectory(rootpath.Substring(0, rootpath.LastIndexOf("\\")));
                            }
                            // Copies the entry data in 2048-byte chunks until Read returns 0,
                            // which marks the end of the current entry.
                            using (fs = File.Create(rootpath))
                            {
                                int sizeRead = 2048;
                                byte[] buffer = new byte[sizeRead];
                                while (true)
                                {
                                    sizeRead = zipStream.Read(buffer, 0, buffer.Length);
                                    if (sizeRead > 0)
                                        fs.Write(buffer, 0, sizeRead);
                                    else
                                        break;
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Whatever was extracted before the exception stays on disk, and the caller treats
                // false as a failed update.
                result = false;
                InfoLog.write("MainWindow_ERROR_014：" + ex.Message + "，位置：" + ex.StackTrace,true);
            }
            finally
            {
                // Closes every stream and the ZipFile whether or not extraction succeeded, so the
                // archive is released for later deletion.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (zipStream != null)
                {
                    zipStream.Close();
                    zipStream.Dispose();
                }
                if (zfstream != null)
                {
                    zfstream.Close();
                    zfstream.Dispose();
                }
                if (zf != null)
                {
                    zf.Close();
                }
                if (ent != null)
                {
                    ent = null;
                }
                GC.Collect();
                GC.Collect(1);
            }
            return result;
        }

        /// <summary>
        /// 获取脚本操作列表
        /// </summary>
        /// <param name="path">脚本路径</param>
        private List<ScriptOperation> GetScriptOperation(string path)
        {
            // Returns one ScriptOperation per "operation" element. A missing file or an XML error
            // yields an empty or partial list instead of an exception.
            List<ScriptOperation> list = new List<ScriptOperation>();
            try
            {
                if (File.Exists(path))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(path);

                    XmlElement root = xmldoc.DocumentElement;
                    // GetElementsByTagName matches "operation" elements at any depth, and a
                    // missing attribute reads as an empty string.
                    foreach (XmlElement item in root.GetElementsByTagName("operation"))
                    {
                        ScriptOperation operation = new ScriptOperation();
                        operation.operation = item.GetAttribute("type");
                        operation.source = item.GetAttribute("source");
                        operation.dest = item.GetAttribute("dest");

                        list.Add(operation);
                    }
                }
            }
            catch (Exception ece)
            {
                InfoLog.write("MainWindow_ERROR_015：" + ece.Message + "，位置：" + ece.StackTrace, true);
            }
            return list;
        }

        /// <summary>
        /// 执行脚本操作
        /// </summary>
        private void ExecuteOperation()
        {
            // Runs the collected operations in order, each with paths relative to the startup
            // folder. Each operation has its own try, so one failure is logged and the rest still
            // run, and unknown types are skipped.
            foreach(var item in m_OperationList)
            {
                switch (item.operation)
                {
                    case "addfolder":
                        {
                            try
                            {
                                if (!Directory.Exists(Application.StartupPath + "/" + item.dest))
                                {
                                    this.Dispatcher.Invoke(
                                          new Action(
                                            delegate
                                            {
                                                m_operation.Text = "正在创建文件夹：" + item.dest;
                                            }
                                    ));

                                    Directory.CreateDirectory(Application.StartupPath + "/" + item.dest);
                                }

                            }
                            catch(Exception eaf)
                            {
                                InfoLog.write("MainWindow_ERROR_016：" + eaf.Message + "，位置：" + eaf.StackTrace, true);
                            }

                        }
                        break;

                    case "deletefolder":
                        {
                            try
                            {
                                if (Directory.Exists(Application.StartupPath + "/" + item.dest))
                                {
                                    this.Dispatcher.Invoke(
                                         new Action(
                                           delegate
                                           {
                                               m_operation.Text = "正在删除文件夹：" + item.dest;
                                           }
                                   ));
                                    Directory.Delete(Application.StartupPath + "/" + item.dest, true);
                                }
                            }
                            catch(Exception eae)
                            {
                                InfoLog.write("MainWindow_ERROR_017：" + eae.Message + "，位置：" + eae.StackTrace, true);
                            }

                        }
                        break;

                    // Renames the folder only when the source exists and the destination does not,
                    // so an existing destination is never merged or overwritten.
                    case "changefolder":
                        {
                            try
                            {
                                if (Directory.Exists(Application.StartupPath + "/" + item.source) && !Directory.Exists(Application.StartupPath + "/" + item.dest))
                                {
                                    this.Dispatcher.Invoke(
                                        new Action(
                                          delegate
                                          {
                                              m_operation.Text = "正在修改文件夹名：" + item.dest;
                                          }
                                  ));
                                    Directory.Move(Application.StartupPath + "/" + item.source, Application.StartupPath + "/" + item.dest);
                                }
                            }
                            catch(Exception eag)
                            {
                                 InfoLog.write("MainWindow_ERROR_018：" + eag.Message + "，位置：" + eag.StackTrace, true);
                            }

                        }
                        break;

                    // Same Directory.Move with the same guards as changefolder. Only the status
                    // text differs.
                    case "movefolder":
                        {
                            try
                            {
                                if (Directory.Exists(Application.StartupPath + "/" + item.source) && !Directory.Exists(Application.StartupPath + "/" + item.dest))
                                {
                                    this.Dispatcher.Invoke(
                                         new Action(
                                           delegate
                                           {
                                               m_operation.Text = "正在移动文件夹：" + item.source;
                                           }
                                   ));
                                    Directory.Move(Application.StartupPath + "/" + item.source, Application.StartupPath + "/" + item.dest);
                                }
                            }
                            catch(Exception eah)
                            {
                                InfoLog.write("MainWindow_ERROR_019：" + eah.Message + "，位置：" + eah.StackTrace, true);
                            }

                        }
                        break;

                    // Moves source to dest. A file that already exists at dest is replaced.
                    case "movefile":
                        {
                            try
                            {
                                if (File.Exists(Application.StartupPath + "/" + item.source))
                                {
                                    this.Dispatcher.Invoke(
                                        new Action(
                                          delegate
                                          {
                                              m_operation.Text = "正在移动文件：" + item.source;
                                          }
                                  ));
                                    // When dest exists, copy with overwrite followed by delete
                                    // replaces the file, since File.Move would not overwrite it.
                                    if (File.Exists(Application.StartupPath + "/" + item.dest))
                                    {
                                        File.Copy(Application.StartupPath + "/" + item.source, Application.StartupPath + "/" + item.dest, true);
                                        File.Delete(Application.StartupPath + "/" + item.source);
                                    }
                                    else
                                    {
                                        File.Move(Application.StartupPath + "/" + item.source, Application.StartupPath + "/" + item.dest);
                                    }
                                }
                            }
                            catch(Exception eai)
                            {
                                InfoLog.write("MainWindow_ERROR_020：" + eai.Message + "，位置：" + eai.StackTrace, true);
                            }

                        }
                        break;

                    case "deletefile":
                        {
                            try
                            {
                                if (File.Exists(Application.StartupPath + "/" + item.dest))
                                {
                                    this.Dispatcher.Invoke(
                                       new Action(
                                         delegate
                                         {
                                             m_operation.Text = "正在删除文件：" + item.dest;
                                         }
                                 ));
                                    File.Delete(Application.StartupPath + "/" + item.dest);
                                }
                            }
                            catch(Exception eaj)
                            {
                                InfoLog.write("MainWindow_ERROR_021：" + eaj.Message + "，位置：" + eaj.StackTrace, true);
                            }

                        }
                        break;

                    // Same replace-or-move handling as movefile, checked in the opposite order.
                    case "changefile":
                        {
                            try
                            {
                                if (File.Exists(Application.StartupPath + "/" + item.source))
                                {
                                    this.Dispatcher.Invoke(
                                        new Action(
                                          delegate
                                          {
                                              m_operation.Text = "正在修改文件名：" + item.source;
                                          }
                                  ));
                                    if (!File.Exists(Application.StartupPath + "/" + item.dest))
                                    {
                                        File.Move(Application.StartupPath + "/" + item.source, Application.StartupPath + "/" + item.dest);
                                    }
                                    else
                                    {
                                        File.Copy(Application.StartupPath + "/" + item.source, Application.StartupPath + "/" + item.dest, true);
                                        File.Delete(Application.StartupPath + "/" + item.source);
                                    }
                                }
                            }
                            catch(Exception eak)
                            {
                                InfoLog.write("MainWindow_ERROR_022：" + eak.Message + "，位置：" + eak.StackTrace, true);
                            }

                        }
                        break;
                }
                // Short pause between operations.
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Shows the failure dialog on the UI thread and then exits the process, so callers never
        /// go on past this call. The user is told to restart the program and try again.
        /// </summary>
        private void UpdateFailed()
        {          
            try
            {
                this.Dispatcher.Invoke(
                       new Action(
                         delegate
                         {
                             DsAlertWindow dsaw = new DsAlertWindow("提示", "更新中发生下载或解压异常，请重启" + DsParam.s_myExeName + "后再次尝试", "确定");
                             dsaw.ShowDialog();
                             Close();
                             Environment.Exit(0);
                         }
                 ));
            }
            catch(Exception fa)
            {
                InfoLog.write("MainWindow_ERROR_023：" + fa.Message+"，位置："+fa.StackTrace,true);
            }
        }

        private void M_minimizebtn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void M_closebtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // While m_bCanClose is true (download phase) the user may confirm and quit; after
                // that the install phase only shows a notice.
                if (m_bCanClose)
                {
                    DsConfirmWindow dscfg = new DsConfirmWindow("正在更新中，是否退出更新？", "提示", "");
                    dscfg.ShowDialog();
                    if(!dscfg.Sure)
                        return;
                    Close();
                    Environment.Exit(0);
                }
                else
                {
                    DsAlertWindow dsaw = new DsAlertWindow("提示", "正在操作更新文件，此过程不可退出", "确定");
                    dsaw.ShowDialog();
                }
            }
            catch(Exception fb)
            {
                InfoLog.write("MainWindow_ERROR_024：" + fb.Message + "，位置：" + fb.StackTrace, true);
            }
        }

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// 删除文件夹以及文件夹下的所有文件
        /// </summary>
        /// <param name="dir">文件夹路径</param>
        private void DeleteFolder(string dir)
        {
            // Deletes everything inside dir but keeps dir itself. A missing dir does nothing, and
            // the first error is logged and stops the loop.
            try
            {
                if (Directory.Exists(dir)) //如果存在这个文件夹删除之 
                {
                    foreach (string d in Directory.GetFileSystemEntries(dir))
                    {
                        if (Directory.Exists(d))
                        {
                            DirectoryInfo dinfo = new DirectoryInfo(d);
                            // Clears attributes on each subfolder before the recursive delete.
                            dinfo.Attributes = 0; //清除属性
                            Directory.Delete(d, true);
                        }
                        else
                        {
                            if (File.Exists(d)) //如果存在则删除 
                                File.Delete(d); //直接删除其中的文件                       
                        }
                    }
                }
            }
            catch (Exception ed)
            {
                InfoLog.write("MainWindow_ERROR_025：" + ed.Message + "，位置：" + ed.StackTrace, true);
            }
        }

        /// <summary>
        /// Returns the part before the dot when the name has exactly one dot, so "setup.zip" gives
        /// "setup". Any other name gives "".
        /// </summary>
        private string GetFileName(string filename)
        {
            try
            {
                if (filename.IndexOf(".")>-1)
                {
                    string[] strarray = filename.Split('.');
                    if (strarray.Length == 2)
                    {
                        return strarray[0];
                    }
                }
            }
            catch (Exception ec)
            {
                InfoLog.write("MainWindow_ERROR_026：" + ec.Message + "，位置：" + ec.StackTrace, true);
            }
            return "";
        }

        //更新XML属性值
        public void UpdateXmlAttribute(string xmlpath, string node, string[] attributes, string[] values)
        {
            // Edits attributes on the root element of an XML file through a .bak copy, so a
            // half-written save never lands on the real file. The values array is read in parallel
            // with attributes, one value per name.
            string xmlbackpath = xmlpath + ".bak";
            // A leftover .bak means an earlier edit stopped partway. If it still parses it is
            // restored over the real file, and it is deleted in either case.
            if (File.Exists(xmlbackpath))
            {
                try
                {
                    bool edit = false;
                    XmlDocument updocument = new XmlDocument();
                    try
                    {
                        updocument.Load(xmlbackpath);
                    }
                    catch
                    {
                        edit = true;
                    }

                    if (!edit)
                    {
                        File.Copy(xmlbackpath, xmlpath, true);
                    }
                    File.Delete(xmlbackpath);
                }
                catch (Exception exe)
                {
                    InfoLog.write("MainWindow_ERROR_026：" + exe.Message + "，位置：" + exe.StackTrace, true);
                }
            }

            try
            {
                // The edit works on the .bak copy, and only a successful Save is copied back over
                // the real file.
                File.Copy(xmlpath, xmlbackpath, true);
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlbackpath);            
                XmlElement root = doc.DocumentElement;

                for (int index = 0; index < attributes.Length; index++)
                {
                    string attribute = attributes[index];
                    string strvalue = values[index];

                    // Attributes are only looked up on the document root. Missing ones are created
                    // and existing ones are overwritten with the new value.
                    XmlAttribute xmlattribute = root.Attributes[attribute];
                    if (xmlattribute == null)
                    {
                        XmlAttribute xmlatt = doc.CreateAttribute(attribute);
                        xmlatt.Value = strvalue;
                        root.Attributes.Append(xmlatt);
                    }
                    else
                    {
                        xmlattribute.Value = strvalue;
                        root.Attributes.Append(xmlattribute);
                    }
                }
                
                doc.Save(xmlbackpath);

                File.Copy(xmlbackpath, xmlpath, true);
                File.Delete(xmlbackpath);
            }
            catch (Exception exy)
            {
                InfoLog.write("MainWindow_ERROR_027：" + exy.Message + "，位置：" + exy.StackTrace, true);
            }
        }

        /// <summary>
        /// Sets only the updateflag attribute in the config XML, and does nothing when the config
        /// file is missing.
        /// </summary>
        private void WriteUpdateFlag(string flag) {
            try
            {
                if (File.Exists(DsParam.s_config_path))
                {
                    UpdateXmlAttribute(DsParam.s_config_path, "", new string[] {"updateflag"}, new string[] {flag });
                }
            }
            catch (Exception ee)
            {
                InfoLog.write("MainWindow_ERROR_028：" + ee.Message + "，位置：" + ee.StackTrace, true);
            }
        }

        /// <summary>
        /// ProcessName has no ".exe" suffix, so callers pass the bare name. Only the first matching
        /// process is killed, because the loop stops after it.
        /// </summary>
        private void KillExe(string exename)
        {
            try
            {
                Process[] P = Process.GetProcesses();
                foreach (Process subT in P)
                {
                    if (subT.ProcessName == exename)
                    {
                        subT.Kill();
                        break;
                    }
                }
            }
            catch(Exception ed)
            {
                InfoLog.write("MainWindow_ERROR_029：" + ed.Message + "，位置：" + ed.StackTrace, true);
            }
        }

        /// <summary>
        /// Sends one request described by model and returns the response text, read as UTF-8 and
        /// gunzipped when the server says so. On failure it returns the exception message and also
        /// sets model.Errormsg.
        /// </summary>
        public string HttpWebRequestAPI(HttpParamsModel model)
        {
            string content = "";
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            if (model != null)
            {
                try
                {
                    // Logs the URL and body of every request, except the one whose URL contains
                    // that path, which is logged with a fixed line only.
                    if (!model.Url.Contains("evredor_yy/new_base/channelClassBegin"))
                    {
                        InfoLog.write("RUL:  " + model.Url, true);
                        InfoLog.write("RUL:  " + model.Content, true);
                    }
                    else
                    {
                        InfoLog.write("LOG_调用了上课接口", true);
                    }
                }
                catch (Exception aaa)
                {
                    InfoLog.write("HTTP_ERROR_001" + aaa.Message, true);
                }
            }
            try
            {
                //创建Web访问对象
                httpWebRequest = (HttpWebRequest)WebRequest.Create(model.Url);

                #region 设置HttpWebRequest对象相关属性
                // When the server address contains "https", this sets a process-wide certificate
                // callback that passes only certificates without policy errors, and switches this
                // request to HTTP/1.0.
                if (DsParam.s_server.IndexOf("https") > -1)
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                }
                httpWebRequest.Method = model.Method;
                httpWebRequest.Accept = "application/json, text/javascript, */*; q=0.01";
                httpWebRequest.ContentType = "application/json;charset=utf-8";
                httpWebRequest.Proxy = null;
                httpWebRequest.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip");
                httpWebRequest.Timeout = model.Outtimer;
                httpWebRequest.UserAgent = DefaultUserAgent;
                httpWebRequest.KeepAlive = true;
                httpWebRequest.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
                #endregion

                byte[] b = null;
                // A body is written only for non-empty content, optionally gzip-compressed.
                // ContentLength has to be set before the request stream is opened.
                if (!string.IsNullOrEmpty(model.Content))
                {
                    if (model.Gzipcompress)
                    {
                        b = GZipCompressString2(model.Content);
                    }
                    else
                    {
                        b = System.Text.Encoding.UTF8.GetBytes(model.Content);
                    }
                    httpWebRequest.ContentLength = b.Length;
                    httpWebRequest.GetRequestStream().Write(b, 0, b.Length);
                }

                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                #region 读取服务器返回信息
                InfoLog.write("获取服务器信息==>成功获取Response对象", true);
                Stream stream = httpWebResponse.GetResponseStream();
                // if the response is from server is encoded in GZip
                if (httpWebResponse.ContentEncoding.ToLower().Contains("gzip"))
                {
                    // Decompresses only when Content-Encoding says gzip, since the request
                    // advertises gzip support but the server may still send plain text.
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }
                StreamReader streamReader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                content = streamReader.ReadToEnd();
                InfoLog.write("获取服务器信息==>读取服务器返回信息成功", true);
                InfoLog.write("MESSAGE:  " + content, true);
                streamReader.Close();
                stream.Close();
                #endregion
            }
            catch (Exception ex)
            {
                InfoLog.write("获取服务器信息错误==>" + model.Url + ex.Message, true);
                // Errormsg is the field callers check, because the returned string is the
                // exception message here and cannot be told apart from a normal response by type.
                model.Errormsg = "获取服务器信息错误：" + ex.Message;
                content = ex.Message;
            }
            finally
            {
                #region 释放资源
                // Aborts the request and closes the response on both paths, which releases the
                // pooled connection.
                if (httpWebRequest != null)
                {
                    httpWebRequest.Abort();
                }
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
                #endregion
            }
            return content;
        }

        /// <summary>
        /// Certificate callback: accepts the server certificate only when SslPolicyErrors is None.
        /// </summary>
        public bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
        SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Returns null for an empty string; otherwise returns the UTF-8 bytes of the string,
        /// gzip-compressed.
        /// </summary>
        public byte[] GZipCompressString2(string rawString)
        {
            if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)
            {
                return null;
            }
            else
            {
                byte[] rawData = System.Text.Encoding.UTF8.GetBytes(rawString.ToString());
                return Compress(rawData);
            }
        }

        public byte[] Compress(byte[] rawData)
        {
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so that closing the gzip stream, which writes its final block,
            // leaves the MemoryStream readable for ToArray.
            GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Compress, true);
            compressedzipStream.Write(rawData, 0, rawData.Length);
            compressedzipStream.Close();
            return ms.ToArray();
        }

        /// <summary>
        /// Strips every ".exe" from the zip entry name and kills the process with the name that
        /// remains.
        /// </summary>
        private void HandleExe(string filename)
        {
            string exename = filename.Replace(".exe", "");
            KillExe(exename);
        }
    }
}
