/*
 * Handles toolbar and link requests that open course previews, subject-tool windows and downloads,
 * plus slide-change updates for PPT handwriting. Preview requests arrive as JSON strings whose
 * fields are read through ViewWindowCommand keys. The size, the offline flag and the form/window
 * mode decide between the shell, a WinForms form or a WPF window. Opened windows are handed to
 * MiniMizeDelegate with a category. The shared lesson and subjectprewindow fields are reused
 * across calls rather than created every time. Both preview entry points first count open mini
 * windows and refuse to open more once the count passes four.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RalvaRia.SyreMex.Tool;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// TeachingMainWindows.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingMainWindows : Window, IDisposable
    {
        /**工具条调用课程展示**/
        private void ShowThePerviewModel(string jsonvalue)
        {
            DSUtil.InfoLog.write("工具栏调用课程详细信息：" + jsonvalue);
            // Parsing happens before the try block, so malformed JSON throws out of this method
            // instead of being logged here.
            JObject jsonobject = JObject.Parse(jsonvalue);
            // The count starts from the mini-toolbar items and grows by one for each visible
            // window titled DsExamQuestionSetWindow, the title given to the proxy windows created
            // further down.
            int cont = m_MinToolStackPanel.Children.Count;
            //验证迷你窗口数量
            foreach (Window window in System.Windows.Application.Current.Windows)
            {
                if (window.Title.Equals("DsExamQuestionSetWindow"))
                {
                    if (window.Visibility == Visibility.Visible)
                    {
                        cont = cont + 1;
                    }
                }
                // The limit is tested after each window is visited, so the method returns as soon
                // as the running total passes four. For example, three toolbar items and two
                // visible proxy windows give 5, which shows the alert and returns.
                if (cont > 4)
                {
                    DsAlertWindow exchangeNumWindow = new DsAlertWindow("提示", "已达最大窗口数量, 请先关闭窗口再操作", "确定");
                    exchangeNumWindow.ShowDialog();
                    return;
                }

            }
            //关闭工具栏
            CloseThreeToolGrid();
            try
            {
                //用户行为统计计数
                iViewCount++;
                // A missing url or InteractionType key makes the indexer yield null, and the
                // ToString call then throws into the outer catch, which only logs.
                string strurl = jsonobject[ViewWindowCommand.url].ToString();
                // The type is lower-cased before it is compared with the configured values and
                // before the offline extension test below.
                string strInterActonType = jsonobject[ViewWindowCommand.InteractionType].ToString().ToLower();
                if (strInterActonType == ViewWindowCommand.InteractionTypeConfig.allscreen)
                {
                    // Stays empty when the query has no guid parameter, in which case ResetCEF
                    // receives an empty string.
                    String strguid = "";
                    Uri uri = new Uri(strurl);
                    foreach (string strvalue in uri.Query.Replace("?", "").Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (strvalue.ToLower().Contains("guid="))
                        {
                            strguid = strurl.Substring(strurl.IndexOf("guid=") + 5);
                            break;
                        }
                    }
                    // s_bUseForm selects the WinForms BroadForm; otherwise the WPF BroadWindow is
                    // used. The form is recreated only when it is null or disposed, and otherwise
                    // the existing one is shown again.
                    if (SystemConfigInfo.s_bUseForm)
                    {
                        if (ManageWindows.m_staticmanagewindows.m_BroadForm == null || ManageWindows.m_staticmanagewindows.m_BroadForm.IsDisposed)
                        {
                            ManageWindows.m_staticmanagewindows.m_BroadForm = new BroadForm();
                            ManageWindows.m_staticmanagewindows.m_BroadForm.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_BroadForm.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                        }
                        //窗体方式启动
                        ManageWindows.m_staticmanagewindows.m_BroadForm.BringToFront();
                        ManageWindows.m_staticmanagewindows.m_BroadForm.Refresh();
                        // The form is raised, repainted and activated, and pending messages are
                        // then pumped so that it is on screen before ResetCEF loads the guid.
                        ManageWindows.m_staticmanagewindows.m_BroadForm.Activate();
                        //刷新窗体
                        DispatcherHelper.DoEvents();
                        //打开全部窗口
                        ManageWindows.m_staticmanagewindows.m_BroadForm.ResetCEF(strguid);
                    }
                    else
                    {
                        //显示全屏窗口
                        ManageWindows.m_staticmanagewindows.m_BroadWindow.Show();
                        // The WPF window is shown first and then told to load the guid.
                        ManageWindows.m_staticmanagewindows.m_BroadWindow.ResetCEF(strguid);
                    }
                }
                else
                {
                    // 1200 by 720 are the fallbacks kept when the width or height field is missing
                    // or not numeric, because the catch below only logs.
                    int iTaskBarWidth = 70;
                    int iwidth = 1200, iheight = 720;
                    try
                    {
                        iwidth = Convert.ToInt32(jsonobject[ViewWindowCommand.width].ToString());
                        // The parsed height already includes the 70-pixel allowance at this point.
                        iheight = Convert.ToInt32(jsonobject[ViewWindowCommand.height].ToString()) + iTaskBarWidth;
                    }
                    catch
                    {
                        DSUtil.InfoLog.write("工具条调起课程预览，高度信息获取异常");
                    }

                    // The working area is divided by s_scale so that it can be compared with the
                    // requested window size.
                    double WindowWidth = SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
                    double WindowHeigh = SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
                    string strlistXml = "swf mp3 mp4 pdf docx doc txt jpg ppt pptx xlsx xls avi mov";
                    bool IsResourceService = true;
                    if (SystemConfigInfo.s_IsOffline)
                    {
                        SysInfoData.m_staticsysinfodata.m_resourceUseNum++;
                        // This is a substring test on the space-separated list, so the type only
                        // has to appear somewhere inside the string, as "pdf" or "docx" do.
                        if (!string.IsNullOrEmpty(strInterActonType) && strlistXml.Contains(strInterActonType))
                        {
                            // The offline host path and the URL are joined by plain concatenation,
                            // so the URL is treated as a path relative to that folder.
                            String saveFile = SysInfoData.m_staticsysinfodata.m_OfflineLocalHostpath + strurl;
                            // Each call gets a fresh folder named with a new GUID, so repeated
                            // opens of the same file copy into separate folders and never
                            // overwrite one another.
                            string TempPath = SystemConfigInfo.s_MaterialPath + @"\DownLoad\TempWarm" + Guid.NewGuid().ToString();
                            string usaveFile = TempPath + @"\" + System.IO.Path.GetFileName(saveFile);
                            try
                            {
                                if (!Directory.Exists(TempPath))
                                {
                                    Directory.CreateDirectory(TempPath);
                                }
                                try
                                {
                                    // A failed copy is only logged, and the code still tries to
                                    // start the target path afterwards.
                                    File.Copy(saveFile, usaveFile);
                                }
                                catch (Exception ex)
                                {
                                    DSUtil.InfoLog.write("课程预览功能，打开临时文件异常：" + ex.Message);
                                }
                                Process process = new Process();
                                ProcessStartInfo startInfo = new ProcessStartInfo();
                                startInfo.Verb = "Open";
                                startInfo.FileName = usaveFile;
                                process.StartInfo = startInfo;
                                process.Start();
                            }
                            catch (Exception ex)
                            {
                                // If creating the folder or starting the copy throws, the same
                                // temporary path is handed to DSPDFOpen.exe instead.
                                DSUtil.InfoLog.write("课程预览功能，调起安装文件：" + ex.Message);
                                Process process = new Process();
                                process.StartInfo.FileName = "DSPDFOpen.exe";
                                process.StartInfo.Arguments = " \"" + usaveFile;
                                process.EnableRaisingEvents = false;
                                process.Start();
                            }
                            // Offline files of listed types return here and never create a preview
                            // window or reach the counters below.
                            return;
                        }
                    }
                    else
                    {
                        // For non-javascript types another 70 is added only when the result still
                        // fits the working area. For example, 1000 by 600 becomes a height of 670
                        // after parsing, and on a 1920 by 1080 area at scale 1 the check 670 + 70
                        // = 740 ≤ 1080 passes, so the height becomes 740.
                        if (!strInterActonType.StartsWith(ViewWindowCommand.InteractionTypeConfig.javascript))
                        {
                            if (!(iwidth > WindowWidth) && !(iheight + iTaskBarWidth > WindowHeigh))
                            {
                                iheight += iTaskBarWidth;
                            }
                        }
                        else
                        {
                            // javascript types ignore the requested size and always use 1200 by
                            // 750.
                            iwidth = 1200;
                            iheight = 750;
                        }

                        try
                        {
                            // A savelocal value of "true" counts as resource use. Any other value
                            // counts as subject-tool use and records the tool in statistics. A
                            // missing key throws into the catch, which leaves IsResourceService
                            // true and increments neither counter.
                            if (jsonobject[ViewWindowCommand.savelocal].ToString().ToLower() == "true")
                            {
                                IsResourceService = true;
                                SysInfoData.m_staticsysinfodata.m_resourceUseNum++;
                            }
                            else
                            {
                                IsResourceService = false;
                                SysInfoData.m_staticsysinfodata.m_SubjectToolUseNum++;
                                DataStatisticsController.m_DataStatisticsController.AddNewSubjectTool(strurl, jsonobject[ViewWindowCommand.name].ToString(), strInterActonType);
                            }
                        }
                        catch
                        {
                            DSUtil.InfoLog.write("工具条调起课程预览，SaveLocal 信息获取异常");
                        }
                    }

                    // Both branches pass resourceId only when the item is a resource and the JSON
                    // actually contains that property.
                    if (SystemConfigInfo.s_bUseForm)
                    {
                        TeachingPerviewForm lesson = new TeachingPerviewForm(strurl, strInterActonType);
                        lesson.strTitle = jsonobject[ViewWindowCommand.name].ToString();
                        lesson.Width = iwidth;
                        lesson.Height = iheight;
                        if (IsResourceService && jsonobject.Property(ViewWindowCommand.resourceId) != null)
                        {
                            lesson.m_resourceId = jsonobject[ViewWindowCommand.resourceId].ToString();
                        }
                        // The form is owned by the WPF main window through SetFormOwer, and is
                        // then raised, repainted and activated.
                        lesson.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                        lesson.BringToFront();
                        lesson.Refresh();
                        lesson.Activate();

                        // Pending messages are pumped so the form finishes appearing before its
                        // proxy window is made.
                        DispatcherHelper.DoEvents();

                        //关联form与window
                        Window lessonwindow = new Window();
                        // The form and the WPF proxy window point at each other through their Tag
                        // properties, which lets code holding either one find the other.
                        lessonwindow.Tag = lesson;
                        // This title is what the mini-window count at the top of this method and
                        // of OpenPreview looks for.
                        lessonwindow.Title = "DsExamQuestionSetWindow";
                        lessonwindow.Owner = ManageWindows.m_staticmanagewindows.m_mainwindow;
                        lesson.Tag = lessonwindow;
                        lessonwindow.WindowStyle = WindowStyle.None;
                        lessonwindow.ShowInTaskbar = false;
                        lessonwindow.ResizeMode = ResizeMode.NoResize;
                        lessonwindow.BorderThickness = new Thickness(1);
                        // The proxy is borderless, hidden from the taskbar, sized 0 by 1 and
                        // placed off screen, so it exists only to be counted and minimised on the
                        // form's behalf.
                        lessonwindow.Width = 0;
                        lessonwindow.Height = 1;
                        lessonwindow.Left = -1000;
                        lessonwindow.Top = -1000;
                        lessonwindow.Show();

                        // The proxy window, not the form, is registered for minimising because
                        // MiniMizeDelegate takes a WPF Window.
                        MiniMizeDelegate(lessonwindow, MiniMizeWindowType.SUBJECTTOOl);
                    }
                    else
                    {
                        // This assigns the shared lesson field, which OpenPreview later reuses for
                        // task and guidance links.
                        lesson = new TeachingPreviewWindow(strurl, strInterActonType);
                        lesson.strURL = strurl;
                        lesson.Width = iwidth;
                        lesson.Height = iheight;
                        if (IsResourceService && jsonobject.Property(ViewWindowCommand.resourceId) != null)
                        {
                            lesson.m_resourceId = jsonobject[ViewWindowCommand.resourceId].ToString();
                        }
                        lesson.strTitle = jsonobject[ViewWindowCommand.name].ToString();
                        lesson.Owner = ManageWindows.m_staticmanagewindows.m_mainwindow;
                        lesson.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        lesson.Show();
                        // The URL is loaded after Show.
                        lesson.loadURL(strurl);
                        MiniMizeDelegate(lesson, MiniMizeWindowType.SUBJECTTOOl);
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("工具条调起课程预览异常：" + ex.Message + "  " + ex.StackTrace);
            }
        }

        /**工具条调用教学预设获取数据信息**/
        private void ShowTheTeachingToolDowloadModel(string jsonvalue)
        {
            try
            {
                JObject jsonobject = JObject.Parse(jsonvalue);
                string strname = jsonobject[ViewWindowCommand.name].ToString();
                // A missing name, id, url or InteractionType key throws into the catch at the end,
                // which only logs.
                string strid = jsonobject[ViewWindowCommand.id].ToString();
                DSUtil.InfoLog.write("下载课程信息：" + jsonvalue);
                //道具窗体和下载并发处理
                if (ManageWindows.m_staticmanagewindows.m_DownloadListWindow.Visibility != Visibility.Visible)
                {
                    // The download list is shown before the item is built so that the list is
                    // visible whichever branch follows.
                    ManageWindows.m_staticmanagewindows.m_DownloadListWindow.Show();
                }
                UCDownItem item = new UCDownItem();
                item.BComplete = false;
                item.DownModel.DownUrl = jsonobject[ViewWindowCommand.url].ToString();
                item.DownModel.Name = strname;
                item.DownModel.ID = strid;
                item.DownModel.Extension = jsonobject[ViewWindowCommand.InteractionType].ToString();
                item.DownModel.strGUID = Guid.NewGuid().ToString();
                // The first two characters of the id become a subfolder. For example, id "ab1234"
                // with type "mp4" gives DownLoad\ab\ab1234\Content.mp4. An id shorter than two
                // characters throws and is logged by the catch.
                string strchild = strid.Substring(0, 2);
                string strpath = SystemConfigInfo.s_MaterialPath + @"\DownLoad\" + strchild;
                string savefile = strpath + @"\" + strid + @"\Content." + item.DownModel.Extension;
                // The id and the type are both joined into the path, so any combination that
                // resolves outside the DownLoad folder is logged and dropped before anything is
                // queued.
                if (!IsPathInsideFolder(SystemConfigInfo.s_MaterialPath + @"\DownLoad", savefile))
                {
                    DSUtil.InfoLog.write("下载准备课程保存路径无效：" + savefile);
                    return;
                }
                // The dialog is only shown when the target file already exists. Otherwise strFlag
                // keeps whatever value the dialog was constructed with, and that value decides the
                // branch below.
                DsAlertEsWindow exchangeNumWindow = new DsAlertEsWindow("提示", PreclassStaticMessage.GetDownloadContent(strname), "取消下载", PreclassStaticMessage.GetCoverDownload());
                if (File.Exists(savefile))
                {
                    exchangeNumWindow.ShowDialog();
                }
                if (exchangeNumWindow.strFlag == DownFlag.NODOWN)
                {
                    //未下载
                    SysInfoData.m_staticsysinfodata.m_resourceUseNum++;
                    // The NODOWN branch only adds the item to the shared bcDownTask collection.
                    DownloadListWindow.bcDownTask.Add(item);
                }
                else if (exchangeNumWindow.strFlag == DownFlag.DOWN)
                {
                    SysInfoData.m_staticsysinfodata.m_resourceUseNum++;
                    // The DOWN branch attaches a downloader aimed at the computed file and starts
                    // the item at once through the download list.
                    item.DownModel.Downloader = new FileDownloader();
                    item.DownModel.Downloader.saveFile = savefile;
                    ManageWindows.m_staticmanagewindows.m_DownloadListWindow.DownItem_OpenTaskEvent(item);
                }
                else
                {
                    //取消下载
                    DSUtil.InfoLog.write("用户取消资源放入下载服务");
                    // Any other flag counts as a cancel, so nothing is queued and no counter
                    // changes.
                    return;
                }
            }
            catch (Exception ex)
            {

                DSUtil.InfoLog.write("下载准备课程下载异常" + ex.Message + "  " + ex.StackTrace);
            }
        }

        private static bool IsPathInsideFolder(string baseFolder, string path)
        {
            // Both paths are made absolute and given exactly one trailing separator. Without that
            // separator, "C:\M\DownLoad" would also match "C:\M\DownLoadX\f". The comparison
            // ignores case. GetFullPath throws on malformed paths, which the caller's catch logs.
            string root = System.IO.Path.GetFullPath(baseFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /**工具条用打开资源管理器或是已经下载的文件*/
        private void OpenTearchingToolItemEvent(DownMsg msg, string savefile)
        {
            try
            {
                string strAppendparam = msg.AppendParam;
                string[] strappendvalue = null;
                if (!string.IsNullOrEmpty(strAppendparam))
                {
                    // AppendParam holds '&'-separated Base64 values: the first is the resource id
                    // and the second is the link URL. Missing parts become empty strings.
                    strappendvalue = strAppendparam.Split('&');
                }
                string strResIDValue = strappendvalue != null && strappendvalue.Length > 0 ? StaticFunctionHelper.Base64ToStr(strappendvalue[0]) : string.Empty;
                string strLinkURLValue = strappendvalue != null && strappendvalue.Length > 1 ? StaticFunctionHelper.Base64ToStr(strappendvalue[1]) : string.Empty;
                // One subjectprewindow is reused and rebuilt only when it is null or disposed. A
                // reused window gets its new resource through InintialMovie.
                if (subjectprewindow == null || subjectprewindow.IsDisposed)
                {
                    subjectprewindow = new SubjectToolPreviewWindow();
                    subjectprewindow.resource_type = SourceType.DWS;
                    subjectprewindow.resource_path = savefile;
                    subjectprewindow.resource_name = msg.strfilename;
                    subjectprewindow.strResID = strResIDValue;
                    subjectprewindow.strLinkURL = strLinkURLValue;
                    subjectprewindow.ShowActivated = true;
                    subjectprewindow.Owner = this;
                    subjectprewindow.Show();
                }
                else
                {
                    subjectprewindow.resource_type = SourceType.DWS;
                    subjectprewindow.resource_path = savefile;
                    subjectprewindow.resource_name = msg.strfilename;
                    subjectprewindow.strResID = strResIDValue;
                    subjectprewindow.strLinkURL = strLinkURLValue;
                    subjectprewindow.InintialMovie();
                    if (subjectprewindow.Visibility == Visibility.Hidden)
                    {
                        subjectprewindow.Visibility = Visibility.Visible;
                        // A hidden window is treated as minimised, so its first entry in the
                        // minimise list and its toolbar item are removed before it is registered
                        // again below. Each loop breaks right after removing, because continuing
                        // to enumerate a modified collection would throw.
                        foreach (MinMizeStruct mms in m_MinMizeStructList)
                        {
                            if (mms.WINDOW is SubjectToolPreviewWindow)
                            {
                                m_MinMizeStructList.Remove(mms);
                                break;
                            }
                        }
                        foreach (MinToolItem mti in m_MinToolStackPanel.Children)
                        {
                            if (mti.m_Window is SubjectToolPreviewWindow)
                            {
                                m_MinToolStackPanel.Children.Remove(mti);
                                break;
                            }
                        }
                    }
                    subjectprewindow.Activate();
                }
                CloseThreeToolGrid();
                // The window is registered again on every call, whether it is new or reused.
                MiniMizeDelegate(subjectprewindow, MiniMizeWindowType.SUBJECTTOOl);
                subjectprewindow.UpdateLayout();
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("工具条点击打开预览文件，异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 链接打开调动
        /// </summary>
        private void OpenPreview(string type, string info, String title)
        {
            // The same four-window limit as in ShowThePerviewModel is applied before any link is
            // opened.
            int cont = m_MinToolStackPanel.Children.Count;
            //验证迷你窗口数量
            foreach (Window window in System.Windows.Application.Current.Windows)
            {
                if (window.Title.Equals("DsExamQuestionSetWindow"))
                {
                    if (window.Visibility == Visibility.Visible)
                    {
                        cont = cont + 1;
                    }
                }
                if (cont > 4)
                {
                    DsAlertWindow exchangeNumWindow = new DsAlertWindow("提示", "已达最大窗口数量, 请先关闭窗口再操作", "确定");
                    exchangeNumWindow.ShowDialog();
                    return;
                }

            }
            CloseThreeToolGrid();

            try
            {
                // TASK and GUIDANCE reuse the existing lesson window and only change its URL,
                // while PLAY creates a new window for the link.
                if (type.Equals(WindowType.TASK) || type.Equals(WindowType.GUIDANCE))
                {
                    lesson.strURL = info;
                    lesson.loadURL(lesson.strURL); //打开摸底指导
                }
                else if (type.Equals(WindowType.PLAY))
                {
                    lesson = new TeachingPreviewWindow(info, "");
                    lesson.strURL = info;
                    lesson.loadURL(lesson.strURL);
                }
                else
                {
                    // The remaining types load a fixed preview page, and the resource is passed as
                    // strJS text that calls loadresource with the info value and 0.
                    lesson.strURL = StaticURL.strPreViewURL;//打开教学案例或个人课件或课件道具
                    lesson.strJS = "javascript:loadresource('" + info + "',0)";
                }
                lesson.strTitle = title;
                // This load runs for every type, and it is the only load for the branch that just
                // set fields.
                lesson.loadURL(lesson.strURL);
                lesson.Owner = this;
                lesson.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                lesson.Show();
                // Each WindowType maps to its minimise category. PLAY and any unlisted type fall
                // through to SUBJECTTOOl.
                switch (type)
                {
                    case WindowType.TASK:
                        MiniMizeDelegate(lesson, MiniMizeWindowType.TASK);
                        break;
                    case WindowType.GUIDANCE:
                        MiniMizeDelegate(lesson, MiniMizeWindowType.GUIDANCE);
                        break;
                    case WindowType.COURSE:
                        MiniMizeDelegate(lesson, MiniMizeWindowType.COURSEWARE);
                        break;
                    case WindowType.CASE:
                        MiniMizeDelegate(lesson, MiniMizeWindowType.TEACHINGCASE);
                        break;
                    default:
                        MiniMizeDelegate(lesson, MiniMizeWindowType.SUBJECTTOOl);
                        break;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("链接方式打开异常：" + ex.Message);
            }
        }

        private void SetQuillMessage(int slideIndex, int slidesCount)
        {


            try
            {
                // Ink is saved under the old page number before m_PageCurrent changes and the new
                // page's ink is loaded. Swapping these steps would store the old strokes under the
                // new slide.
                SavePPTHandWritingToList(m_PageCurrent);
                m_PageCurrent = slideIndex;
                OpenPPTHandWritingFromList(m_PageCurrent);
                // Both pairs of page counters are updated, so the two page displays show the same
                // numbers.
                m_currentpage.Text = slideIndex.ToString();
                m_currentpage1.Text = slideIndex.ToString();
                m_totalpage.Text = slidesCount.ToString();
                m_totalpage1.Text = slidesCount.ToString();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("SetQuillMessage异常" + ex.Message + " StackTrace:" + ex.StackTrace);
            }

        }

    }

}
