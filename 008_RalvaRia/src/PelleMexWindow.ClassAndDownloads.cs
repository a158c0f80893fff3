/*
 * This partial window class moves the app into teaching mode and turns a course file into a
 * captured resource that it then uploads. Starting teaching, or confirming a class, creates a new
 * TeachingMainWindows, shows it and hides this window. Both download handlers pack a source file
 * into %TMP%\dstemp and run ImgTextBoard.exe on that folder, waiting for it to exit. They then
 * read a path from dstemp\1.txt, copy the capture into a new GUID-named .rescap file and upload it
 * on a background thread behind a wait window. The handlers share proc, imgFile, strLinkURL,
 * strResID, strResName and popup_source.
 */
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia
{
    /// <summary>
    /// PelleMex.xaml 的交互逻辑
    /// </summary>
    public partial class PelleMexWindow : Window, IDisposable
    {
        /// <summary>
        /// 开始授课
        /// </summary>
        private void gototeachmainwindow()
        {
            // A new teaching window is built on every call and SetMainWindow runs before Show.
            // This window is only hidden, not closed, so it stays alive behind the teaching
            // window.
            teach_mainwindow = new SyreMex.Windows.TeachingMainWindows();
            teach_mainwindow.SetMainWindow();
            teach_mainwindow.Show();
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// 班级选择界面
        /// </summary>
        private void ChangeClass()
        {
            try
            {
                // The SystemConfigInfo flag acts as a re-entry guard: a second call returns at
                // once while the dialog is already open. The flag is set just before the blocking
                // ShowDialog and cleared after it returns.
                if (ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow)
                    return;

                SyreMex.Windows.SelectClassWindow selectclasswd = new SyreMex.Windows.SelectClassWindow();
                ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow = true;
                selectclasswd.ShowDialog();
                ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow = false;
                // Both this window's and tab's current-PPT flags are cleared whatever the user
                // chose in the dialog.
                show_flag_currentppt = false;
                tab.show_flag_currentppt = false;
                // Sure is false when the dialog was not confirmed. The dialog is closed, any
                // pending upload model is cleared and teaching mode is not entered.
                if (!selectclasswd.Sure)
                {
                    selectclasswd.Close();
                    if (ObvoTor.StaticVariableEnum.jsUploadModel != null)
                        ObvoTor.StaticVariableEnum.jsUploadModel.ClearALL();
                    return;
                }
                else
                {
                    selectclasswd.Close();
                    // On confirm the class type is set to PLWClassType before the teaching window
                    // opens. The rest repeats the same steps as gototeachmainwindow.
                    ObvoTor.StaticVariableEnum.ctClassType = Enumeration.ClassType.PLWClassType;
                    teach_mainwindow = new SyreMex.Windows.TeachingMainWindows();
                    teach_mainwindow.SetMainWindow();
                    teach_mainwindow.Show();
                    this.Visibility = System.Windows.Visibility.Hidden;

                }
            }
            catch(Exception ex)
            {
                // Failures are logged with their message and not rethrown, so the caller carries
                // on.
                DSUtil.InfoLog.write("打开班级选择界面:"+ex.Message, true);
            }
            
        }


        /// <summary>
        /// 开机启动上次打开的号
        /// </summary>
        private void startjihao()
        {
            try
            {
                // Only a log line is written here; nothing is started.
                DSUtil.InfoLog.write("准备开机启动上次打开的号", true);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("开机启动上次打开的号" + ex.Message, true);

            }
        }

        /// <summary>
        /// 添加按钮异步线程调用的委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="btn"></param>
        private void asyn_add(object sender, Button btn)
        {
            try
            {
                ///处理 多次操作导致PPT组件失效
                if (tab.pptApp!=null)
                {
                    try
                    {
                        // Reading HWND probes the PPT COM object. If that call throws, the
                        // reference is set to null and the check below makes the method return
                        // without calling CourseWareAPI.
                        var ss = tab.pptApp.HWND;
                    }
                    catch (Exception ex)
                    {
                        DSUtil.InfoLog.write("PPT COM异常,有可能组件失效，重新初始化 PPT对象:" + ex.Message, true);
                        tab.pptApp = null;  
                    }
                    
                }
                if (tab.pptApp == null)
                    return;

                // The sender is kept in addbtn_temp, and all three type fields are set to PPT
                // before CourseWareAPI runs with PPT, false, an empty string and true.
                addbtn_temp = sender as Button;

                Enumeration.ControlType temp_cur_type = Enumeration.ControlType.PPT;
                cur_type = Enumeration.ControlType.PPT;
                type = Enumeration.ControlType.PPT;
                temp_cur_type = Enumeration.ControlType.PPT;
                CourseWareAPI(temp_cur_type, false, "", true);
            }
            catch
            {

            }
            finally
            {
                // The finally block re-enables btn on every path, including the early return and
                // any swallowed exception.
                btn.IsEnabled = true;
            }
        }

        /// <summary>
        /// 上课时下载文件
        /// </summary>
        /// <param name="savefile"></param>
        /// <param name="msg"></param>
        public void download_file(string savefile, LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {

            DSUtil.InfoLog.write("准备下载文件", true);
            //转贴文件到指定的目录
            try
            {
                // The source popup is closed up front and is reopened only in the missing-capture
                // branch further down.
                popup_source.IsOpen = false;

                string[] args = null;
                string appendParam = msg.AppendParam;
                // AppendParam is split on '&'. args[0] and args[1] are later Base64-decoded into
                // the resource ID and link. When AppendParam is null or empty, args stays null.
                if (!String.IsNullOrEmpty(appendParam))
                {
                    args = appendParam.Split('&');
                }

                //启动通知器
                DSUtil.InfoLog.write("启动通知器", true);
                String exepath = ObvoTor.SystemConfigInfo.s_Path + "\\ImgTextBoard.exe";
                ProcessStartInfo procStartInfo1 = new ProcessStartInfo(exepath);
                procStartInfo1.FileName = exepath;

                DSUtil.InfoLog.write("创建临时目录启动通知器时", true);
                // The working folder is %TMP%\dstemp. Its path is also the only argument passed to
                // ImgTextBoard.exe.
                string temppath = System.Environment.GetEnvironmentVariable("TMP") + "\\dstemp";
                string sourceFile = savefile + "\\" + msg.strfilename;

                //传递参数给它
                procStartInfo1.Arguments = temppath;
                //创建临时目录
                if (System.IO.Directory.Exists(temppath))
                {
                    // dstemp is removed with all of its contents before the new run.
                    System.IO.Directory.Delete(temppath, true);
                    DSUtil.InfoLog.write("清除临时文件：" + temppath, true);
                }
                // The source is the save folder joined with the message's file name, for example
                // savefile "D:\res" and "a.ppt" gives "D:\res\a.ppt". It is written into the
                // freshly cleared dstemp folder.
                DSUtil.StaticFunctionHelper.CompressString2File(sourceFile, temppath);
                DSUtil.InfoLog.write("生成文件", true);

                proc = new System.Diagnostics.Process();
                proc.StartInfo = procStartInfo1;
                // WaitForExit blocks the calling thread until the external tool exits. The steps
                // after it read the 1.txt the tool leaves inside dstemp.
                proc.Start();
                proc.WaitForExit();

                DSUtil.InfoLog.write("YES IdealStudents-main.exe Closed do something!", true);
                //取图片的文件夹 临时文件
                string txt_file = System.Environment.GetEnvironmentVariable("TMP") + "\\dstemp\\1.txt";
                string foldpath = string.Empty;


                ///解析缩略图路径 换成本地路径
                DSUtil.StaticFunctionHelper.ReadTxtFile(txt_file, ref foldpath);
                if (!foldpath.StartsWith("Error"))
                {

                    #region 处理图片地址

                    // imgFile is resolved from foldpath, then 1.txt is deleted with any failure
                    // ignored.
                    imgFile = DSUtil.StaticFunctionHelper.GetPictureFile(foldpath);
                    try
                    {
                        System.IO.File.Delete(txt_file);
                    }
                    catch
                    {
                    }

                    //下载完成，本地创建资源截图
                    string tempfilepath = System.Environment.GetEnvironmentVariable("TMP") + "\\dstemp";
                    // Each run makes its own folder %TMP%\<guid> and a file named with a second,
                    // uppercase GUID, giving %TMP%\<guid>\<GUID>.rescap. That uppercase GUID is
                    // also what DoUpload receives.
                    string path2 = System.Environment.GetEnvironmentVariable("TMP") + "\\" + System.Guid.NewGuid().ToString();
                    System.IO.DirectoryInfo TempDir2 = new System.IO.DirectoryInfo(path2);
                    TempDir2.Create();
                    String guid = System.Guid.NewGuid().ToString().ToUpper();
                    String new_filepath= path2 + "\\" + guid + ".rescap";
                
                    // If nothing exists as a file at the dstemp path, the source popup is reopened
                    // on the UI thread and the method returns before any upload.
                    if (!System.IO.File.Exists(tempfilepath))
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            popup_source.IsOpen = true;
                        }));
                        return;
                    }
                    // The capture is copied with overwrite into the .rescap path, and then the
                    // dstemp entry is removed.
                    System.IO.File.Copy(tempfilepath, new_filepath, true);
                    if (System.IO.File.Exists(tempfilepath))
                    {
                        System.IO.File.Delete(tempfilepath);
                    }
                    // args[1] is decoded into the link, args[0] into the resource ID, and the file
                    // name becomes the resource name. All three fields are set before the upload
                    // thread starts.
                    strLinkURL = DSUtil.StaticFunctionHelper.Base64ToStr(args[1]);
                    strResID = DSUtil.StaticFunctionHelper.Base64ToStr(args[0]);
                    strResName = msg.strfilename;
                    string err = "";
                    // Dispatcher.Invoke is synchronous, so the wait window is on screen before the
                    // upload thread is created.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        DSUtil.StaticFunctionHelper.ShowWaitWindow(this);
                        this.UpdateLayout();
                    }));
                    // The thread waits one second and then uploads. On failure it shows err in a
                    // message box and hides the wait window on the UI thread; the success path
                    // does not hide the wait window here.
                    Thread thTemp = new Thread(delegate()
                    {
                        System.Threading.Thread.Sleep(1000);
                        if (!this.DoUpload(new_filepath, guid, ObvoTor.StaticVariableEnum.PicUploadUrl, ref err))
                        {
                            this.Dispatcher.Invoke(new System.Action(delegate()
                            {
                                DSUtil.StaticFunctionHelper.MyMessageBox(err, this);
                                DSUtil.StaticFunctionHelper.HideWaitWindow();
                            }));
                        }
                    });
                    thTemp.Start();
                    #endregion
                }
                try
                {
                    // proc is closed and disposed right after the upload thread starts, without
                    // waiting for the upload to finish.
                    if (proc != null)
                    {
                        proc.Close();
                        proc.Dispose();
                    }
                }
                catch
                {
                }
                DSUtil.InfoLog.write("离开ProcessImage!", true);
                // A full collection is forced and layout refreshed before leaving; errors anywhere
                // above end in the log line in the catch.
                System.GC.Collect();
                this.UpdateLayout();

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("while downloading file,exception:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 从供应商下载视频
        /// </summary>
        /// <param name="savefile"></param>
        /// <param name="msg"></param>
        public void download_file_dws(string savefile, LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {

            DSUtil.InfoLog.write("准备下载文件", true);
            //转贴文件到指定的目录
            try
            {
                // del_flag is cleared at the start and set true only after the video download
                // succeeds.
                del_flag = false;
                popup_source.IsOpen = false;

                string[] args = null;
                string appendParam = msg.AppendParam;
                if (!String.IsNullOrEmpty(appendParam))
                {
                    args = appendParam.Split('&');
                }

                //启动通知器
                DSUtil.InfoLog.write("启动通知器", true);
                String exepath = ObvoTor.SystemConfigInfo.s_Path + "\\ImgTextBoard.exe";
                ProcessStartInfo procStartInfo1 = new ProcessStartInfo(exepath);
                procStartInfo1.FileName = exepath;

                DSUtil.InfoLog.write("创建临时目录启动通知器时", true);
                //传递素材链路给截图器
                string linkParam = DSUtil.StaticFunctionHelper.Base64ToStr(args[1]);
                string[] cx = linkParam.Split('&');
                var Link = "";
                foreach (var item in cx)
                {
                    if (item.StartsWith("ResourceLinkURL="))
                    {
                        Link = item.Substring("ResourceLinkURL=".Length);
                        break;
                    }
                }
                // The lookup result carries a success flag plus data with file_id and
                // resource_format, which drive both the local name and the download URL.
                var serilist = DSUtil.WebUtil.GetSerializationInfo(Link);
                string temppath = System.Environment.GetEnvironmentVariable("TMP") + "\\dstemp";
                string sourceFile = savefile + "\\" + msg.strfilename;

                // If the lookup fails, or the download returns -1, an alert is shown and the
                // pack-and-capture steps below are skipped.
                if (!serilist.success)
                {
                    new SyreMex.Windows.DsAlertWindow("提示", "您选择的课件不存在，请重新选择课件！", "确认").ShowDialog();
                    return;
                }
                else
                {
                    // The local target is %TMP%\<file_id>.<resource_format>, and any old copy is
                    // deleted first.
                    var s = System.Environment.GetEnvironmentVariable("TMP") + "\\" + serilist.data.file_id + "." + serilist.data.resource_format;


                    if (System.IO.File.Exists(s))
                    {
                        System.IO.File.Delete(s);
                    }
                    //设置GUID
                    String guid = System.Guid.NewGuid().ToString();
                    //获取时间
                    DateTime date = DateTime.Now;
                    //下载地址
                    string url = "";
                    // In cloud mode the OSS base and resource path are joined with "/". Otherwise
                    // s_server is joined to the resource path with no separator. Either way the
                    // first two characters of file_id form a subfolder, so "ab12cd" with "mp4"
                    // ends in "/ab/ab12cd.mp4".
                    if (ObvoTor.SystemConfigInfo.s_isCloud)
                    {
                        url = ObvoTor.SystemConfigInfo.s_oss_down_url + "/" + ObvoTor.SystemConfigInfo.s_resource_path + "/" + serilist.data.file_id.Substring(0, 2) + "/" + serilist.data.file_id + "." + serilist.data.resource_format;
                    }
                    else
                    {
                        url = ObvoTor.SystemConfigInfo.s_server + ObvoTor.SystemConfigInfo.s_resource_path + "/" + serilist.data.file_id.Substring(0, 2) + "/" + serilist.data.file_id + "." + serilist.data.resource_format;
                    }

                    string error = "";
                    LorreLix.MutThreadDownLoadFile.FileDownloader fd = new LorreLix.MutThreadDownLoadFile.FileDownloader(url, s, 4, "", guid, date, null, "", serilist.data.resource_format, ref error, "");
                    //下载视频
                    int result = fd.download2(null, ref error);
                    // download2 reports failure as -1. On any other result the downloaded file
                    // replaces sourceFile as the file to pack.
                    if (result != -1)
                    {
                       
                        del_flag = true;
                        // Here s is already a full %TMP% path to the downloaded video.
                        sourceFile = s;
                    }
                    else
                    {
                        new SyreMex.Windows.DsAlertWindow("提示", "课件获取错误,请重新获取！", "确认").ShowDialog();
                        return;
                    }
                }

                // From here the pack, run and read steps repeat download_file, but foldpath is not
                // checked for an "Error" prefix.
                procStartInfo1.Arguments = temppath;
                //创建临时目录
                if (System.IO.Directory.Exists(temppath))
                {
                    System.IO.Directory.Delete(temppath, true);
                    DSUtil.InfoLog.write("清除临时文件：" + temppath, true);
                }
                DSUtil.StaticFunctionHelper.CompressString2File(sourceFile, temppath);
                DSUtil.InfoLog.write("生成文件", true);

                proc = new System.Diagnostics.Process();
                proc.StartInfo = procStartInfo1;
                proc.Start();
                proc.WaitForExit();

                DSUtil.InfoLog.write("YES IdealStudents-main.exe Closed do something!", true);
                //取图片的文件夹 临时文件
                string txt_file = System.Environment.GetEnvironmentVariable("TMP") + "\\dstemp\\1.txt";
                string foldpath = string.Empty;
                DSUtil.StaticFunctionHelper.ReadTxtFile(txt_file, ref foldpath);

                imgFile = DSUtil.StaticFunctionHelper.GetPictureFile(foldpath);
                try
                {
                    System.IO.File.Delete(txt_file);
                }
                catch
                {
                }

                //下载完成，本地创建资源截图
                string tempfilepath = System.Environment.GetEnvironmentVariable("TMP") + "\\dstemp";
                string path2 = System.Environment.GetEnvironmentVariable("TMP") + "\\" + System.Guid.NewGuid().ToString();
                System.IO.DirectoryInfo TempDir2 = new System.IO.DirectoryInfo(path2);
                TempDir2.Create();
                String guid2 = System.Guid.NewGuid().ToString().ToUpper();
                String new_filepath = path2 + "\\" + guid2 + ".rescap";
             
                // When the capture is missing, this handler simply returns and does not reopen the
                // source popup.
                if (!System.IO.File.Exists(tempfilepath))
                    return;
                System.IO.File.Copy(tempfilepath, new_filepath, true);
                if (System.IO.File.Exists(tempfilepath))
                {
                    System.IO.File.Delete(tempfilepath);
                }

                // strLinkURL is the first '&' segment of the decoded link parameter, not the
                // extracted Link value.
                strLinkURL = cx[0];
                strResID = DSUtil.StaticFunctionHelper.Base64ToStr(args[0]);
                strResName = msg.strfilename;
                string err = "";
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    DSUtil.StaticFunctionHelper.ShowWaitWindow(this);
                    this.UpdateLayout();
                }));
                Thread thTemp = new Thread(delegate()
                {
                    System.Threading.Thread.Sleep(1000);
                    // The upload goes through DoUploadDWS and is keyed by guid2, which is separate
                    // from the GUID handed to the downloader.
                    if (!this.DoUploadDWS(new_filepath, guid2, ObvoTor.StaticVariableEnum.PicUploadUrl, ref err))
                    {
                        this.Dispatcher.Invoke(new System.Action(delegate()
                        {
                            DSUtil.StaticFunctionHelper.MyMessageBox(err, this);
                            DSUtil.StaticFunctionHelper.HideWaitWindow();
                        }));
                    }
                });
                thTemp.Start();
                try
                {
                    if (proc != null)
                    {
                        proc.Close();
                        proc.Dispose();
                    }
                }
                catch
                {
                }
                DSUtil.InfoLog.write("离开ProcessImage!", true);
                System.GC.Collect();
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("while downloading file,exception:" + ex.Message, true);
            }
        }
    }
}
