/*
 * Downloads one resource described by a FromWebModel into the material folder and shows its
 * progress as a percentage. When the download reaches 100 percent, it copies the finished file
 * into a new per-download folder and records that copy's path. Loading the window calls DownFile,
 * which starts a background thread. That thread builds the target path, fills the shared upload
 * model, and passes the URL to DSDownLoad.StartDown with NotifyProce as the progress callback.
 * NotifyProce moves each update onto the UI thread and, at 100, copies the file and closes the
 * window. The public succes flag starts true and is cleared by any failure or by the close button,
 * so after closing it tells a completed download from a failed or cancelled one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using RalvaRia.Entities;
using RalvaRia.ObvoTor;
using LorreLix;
using System.Windows.Media;
using RalvaRia.UpLoadAndDownLoad;
using RalvaRia.Enumeration;
using RalvaRia.ObteRix;

namespace RalvaRia.CalteLor
{
    /// <summary>
    /// 用于提示视频获取视频时间的进度条
    /// </summary>
    public partial class DownLoadWindow : Window
    {

        /// <summary>
        /// Backing field for T_model; it must be set before the window is shown, because
        /// Window_Loaded passes it straight to DownFile.
        /// </summary>
        private FromWebModel t_model;
        /// <summary>
        /// Full target path of the download, written by the background thread in DownFile.
        /// </summary>
        private string savefile ="";

        /// <summary>
        /// 下载成功标志
        /// </summary>
        public bool succes = true;

        /// <summary>
        /// 模型
        /// </summary>
        public FromWebModel T_model
        {
            get { return t_model; }
            set { t_model = value; }
        }
        public DownLoadWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 下载视频
        /// </summary>
        /// <param name="model"></param>
        private void DownFile(FromWebModel model)
        {
            // This outer catch only covers creating and starting the thread; errors inside the
            // thread are handled by the thread's own catch blocks.
            try
            {
                Thread starthtppost = new Thread(delegate ()
                {
                    try
                    {
                        // The first two characters of File_id name a subfolder, so an id shorter
                        // than two characters throws here and ends in the catch below. Example:
                        // File_id "ab12" with Res_format "mp4" gives <material>\ab\ab12\ab12.mp4.
                        string randomtmp = model.File_id.Substring(0, 2);
                        string LocalDictoryName = SystemConfigInfo.s_MaterialPath + "\\" + randomtmp + "\\" + model.File_id;
                        savefile = LocalDictoryName + "\\" + t_model.File_id + "." + t_model.Res_format;
                        // Both the folder and the file are checked, so a File_id or Res_format
                        // containing ".." segments that leads outside the material folder is
                        // refused before anything is written.
                        if (!IsInsideFolder(SystemConfigInfo.s_MaterialPath, LocalDictoryName) || !IsInsideFolder(SystemConfigInfo.s_MaterialPath, savefile))
                            throw new InvalidOperationException("资源路径不在素材目录内----" + savefile);
                        try
                        {
                            // The shared upload model is replaced by this model's Json and tagged
                            // with the resource id and title before the download starts.
                            ObvoTor.StaticVariableEnum.jsUploadModel = model.Json;
                            ObvoTor.StaticVariableEnum.jsUploadModel.Resourceid= model.File_id;
                            ObvoTor.StaticVariableEnum.jsUploadModel.Resourcename = model.Title;
                            ObvoTor.StaticVariableEnum.jsUploadModel.BFromOpenOrEdit = true;
                            if (!Directory.Exists(LocalDictoryName))
                                Directory.CreateDirectory(LocalDictoryName);

                            // An existing presentation-type file is deleted only when no matching
                            // ".bak" file exists beside it; otherwise it is left in place. A
                            // failed delete is logged and the download still goes ahead.
                            if (File.Exists(savefile))
                            {
                                if (savefile.LastIndexOf(".ppt") != -1 || savefile.LastIndexOf(".pptx") != -1 || savefile.LastIndexOf(".wps") != -1)
                                {
                                    if (!File.Exists(savefile + ".bak"))
                                    {
                                        try
                                        {
                                            File.Delete(savefile);
                                        }
                                        catch (Exception ee)
                                        {
                                            InfoLog.write("删除文件失败===" + ee.Message + "----" + savefile, true);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ee)
                        {
                            // A failure while preparing the folder or the shared model marks the
                            // download as failed and ends the thread before StartDown is called.
                            succes = false;
                            InfoLog.write("如果下载目录下有同名文件，则删除文件===" + ee.Message + "----" + ee.StackTrace, true);
                            return;
                        }
                        ObvoTor.StaticVariableEnum.jsUploadModel.Open_or_creat = PPTOpenOREdit.Edit;
                        Guid mguid = Guid.NewGuid();
                        DateTime curtime = DateTime.Now;
                        string downurl = model.Url;
                        InfoLog.write("获取视频=url=" + downurl, true);
                        // The listener forwards progress messages to NotifyProce, which runs on
                        // the download's thread and therefore switches to the UI thread itself.
                        LorreLix.MutThreadDownLoadFile.DownloadProgressListener pTaskbust = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
                        pTaskbust.doSendMsg = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener.dlgSendMsg(NotifyProce);
                        string errmsg = DSDownLoad.StartDown(downurl, savefile, 4
                                    , "", mguid.ToString(), curtime, pTaskbust, model.Title, "", "");
                        // A non-empty errmsg is the only failure signal from StartDown. The window
                        // is closed here on the UI thread.
                        if (!string.IsNullOrEmpty(errmsg))
                        {
                            InfoLog.write("获取视频=errmsg=" + errmsg, true);
                            succes = false;
                            if (ObvoTor.StaticVariableEnum.jsUploadModel != null)
                                ObvoTor.StaticVariableEnum.jsUploadModel.ClearALL();
                            // Dispatcher.Invoke is used because Close must run on the UI thread;
                            // Invoke blocks this thread until the close has run.
                            this.Dispatcher.Invoke(
                           System.Windows.Threading.DispatcherPriority.Normal,
                           new ThreadStart(delegate ()
                           {
                               Close();
                           }));
                        }
                    }
                    catch (Exception mee)
                    {
                        // Catches anything thrown before or during StartDown, including a
                        // too-short File_id or a path outside the material folder, and closes the
                        // window as a failure.
                        InfoLog.write("获取视频1=mee.Message=" + mee.Message , true);
                        succes = false;
                        this.Dispatcher.Invoke(
                       System.Windows.Threading.DispatcherPriority.Normal,
                       new ThreadStart(delegate ()
                       {
                           Close();
                       }));
                    }
                });
                // DownFile returns at once; the result arrives later through NotifyProce or the
                // error branches above.
                starthtppost.Start();
            }
            catch (Exception ee)
            {
                succes = false;
                InfoLog.write("获取视频3=ee.Message=" + ee.Message, true);
            }
        }

        /// <summary>
        /// 下载进度回调
        /// </summary>
        /// <param name="msg"></param>
        private void NotifyProce(LorreLix.MutThreadDownLoadFile.DownMsg msg)
        {
            try
            {
                // msg.size is read as a percentage. Exactly 100 triggers the copy-and-close step,
                // lower values only update the label, and values above 100 are ignored. A value
                // that does not convert to Int16 throws and is logged by the outer catch.
                if (System.Convert.ToInt16(msg.size) == 100)
                {
                    this.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new ThreadStart(delegate ()
                        {
                            try
                            {
                                m_DownLoadProlab.Content = "正在处理视频...";

                                // Lets the label repaint before the file copy runs on this same UI
                                // thread.
                                DispatcherHelper.DoEvents();
                            }
                            catch (Exception) { }
                            try
                            {
                                // Splits msg.tag, the downloaded file's path, into its extension
                                // and its bare file name. Example: tag "C:\m\ab\ab12\ab12.mp4"
                                // gives filename ".mp4" and d_date "ab12".
                                string filename = msg.tag.Substring(msg.tag.LastIndexOf("."));
                                string d_date = msg.tag.Remove(msg.tag.LastIndexOf(".")).Substring(msg.tag.LastIndexOf("\\") + 1);
                                Guid Myguid = Guid.NewGuid();
                                // A new Guid folder per completion keeps repeated downloads of the
                                // same resource from colliding. The result is
                                // <material>\material\<d_date>\<guid>.
                                string LocalDictoryName = SystemConfigInfo.s_MaterialPath + "\\material\\" + d_date + "\\" + Myguid.ToString();
                                // This local savefile hides the field of the same name, so the
                                // field keeps the original download path.
                                string savefile = LocalDictoryName + "\\" + msg.strfilename + filename;
                                // Refuses an strfilename that would lead outside the new Guid
                                // folder, for example one containing "..\".
                                if (!IsInsideFolder(LocalDictoryName, savefile))
                                    throw new InvalidOperationException("转存路径不在素材目录内----" + savefile);
                                if (!Directory.Exists(LocalDictoryName))
                                    Directory.CreateDirectory(LocalDictoryName);
                                try
                                {
                                    File.Copy(msg.tag, savefile);
                                    // The copied path, not the original download path, is what
                                    // gets stored in QuareLiaWindow.s_webmodel.savepath.
                                    QuareLiaWindow.s_webmodel.savepath = savefile;
                                }
                                catch (Exception ee)
                                {
                                    succes = false;
                                    InfoLog.write("转存视频失败=" + ee.Message, true);
                                }
                            }
                            catch (Exception ee)
                            {
                                succes = false;
                                InfoLog.write("获取视频=ee.Message=" + ee.Message, true);
                            }
                            // The window closes whether or not the copy succeeded; a failed copy
                            // sets succes to false, so callers can tell it from a good one.
                            Close();
                        }));

                }
                else if (System.Convert.ToInt16(msg.size) <= 100)
                {
                    this.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new ThreadStart(delegate ()
                        {
                            m_DownLoadProlab.Content = msg.size + "%";

                            DispatcherHelper.DoEvents();
                        }));

                }
            }
            catch (Exception ee)
            {
                InfoLog.write("获取视频=ee.Message=" + ee.Message, true);
            }
        }
        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            // Appending a backslash before resolving makes the check match whole folder names.
            // Example: folder "C:\mat" does not accept "C:\material\x", because "C:\material\x"
            // does not start with "C:\mat\".
            string root = Path.GetFullPath(folder + "\\");
            // GetFullPath resolves "." and ".." segments, so the prefix test compares the real
            // target location rather than the raw text. The comparison ignores case, as Windows
            // paths do.
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 加载时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts the background download and then turns on the busy indicator; both calls
            // return immediately.
            DownFile(T_model);
            m_progress.IsActive = true;
        }

        /// <summary>
        /// 关闭时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops the busy indicator on every close, whether the download finished, failed or
            // was cancelled.
            m_progress.IsActive = false;
        }

        /// <summary>
        /// 关闭后触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// WINDOWS鼠标左键按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is no longer pressed; that case is caught
                // and logged rather than crashing the window.
                this.DragMove();
            }
            catch(Exception ee)
            {
                InfoLog.write("Window_MouseLeftButtonDown=" + ee.Message, true);
            }
        }

        /// <summary>
        /// 关闭按钮被单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    // Asks the downloader to stop before closing. If stopping fails, the error is
                    // logged and the window still closes as a failure.
                    DSDownLoad.ExitDownLoad();
                }
                catch (Exception ee)
                {
                    InfoLog.write("退出下载线程=ee.Message=" + ee.Message, true);
                }
                succes = false;
                Close();
            }
            catch (Exception ee)
            {
                InfoLog.write("OnMouseClickCloseBtn=" + ee.Message, true);
            }
        }

        /// <summary>
        /// 关闭按钮进入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_closebtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Hover colour; mouse-up sets the same colour so the button returns to its hover
                // look after a press.
                m_pathclosebtn.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 145, 164));
            }
            catch (Exception ee)
            {
                InfoLog.write("m_closebtn_MouseEnter=" + ee.Message, true);
            }
        }

        /// <summary>
        /// 关闭按钮离开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_closebtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Base colour of the close button, restored when the pointer leaves.
                m_pathclosebtn.Fill = new SolidColorBrush(Color.FromArgb(255, 239, 117, 138));
            }
            catch (Exception ee)
            {
                InfoLog.write("m_closebtn_MouseLeave=" + ee.Message, true);
            }
        }

        /// <summary>
        /// 关闭按钮鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_closebtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Darkest of the three colours, shown only while the button is pressed.
                m_pathclosebtn.Fill = new SolidColorBrush(Color.FromArgb(255, 225, 77, 102));
            }
            catch (Exception ee)
            {
                InfoLog.write("M_closebtn_PreviewMouseDown=" + ee.Message, true);
            }
        }
        /// <summary>
        /// 关闭按钮鼠标松开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_closebtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Matches the MouseEnter colour because the pointer is still over the button when
                // it is released.
                m_pathclosebtn.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 145, 164));
            }
            catch (Exception ee)
            {
                InfoLog.write("M_closebtn_PreviewMouseUp=" + ee.Message, true);
            }
        }
    }
}
