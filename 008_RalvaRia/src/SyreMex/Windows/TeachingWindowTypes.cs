using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using ICSharpCode.SharpZipLib.Zip;
using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>The WinForms twin of the course preview window (TeachingPreviewWindow), opened on a URL.</summary>
    public class TeachingPerviewForm : System.Windows.Forms.Form
    {
        public string m_url;
        public string m_type;
        /// <summary>The resource shown, when the preview comes from the resource service.</summary>
        public string m_resourceId;

        /// <summary>The caption of the preview.</summary>
        public string strTitle
        {
            get { return Text; }
            set { Text = value; }
        }

        public TeachingPerviewForm(string url, string type)
        {
            m_url = url;
            m_type = type;
            Text = "SyreMex_CourseForm";
        }
    }

    /// <summary>The WinForms twin of the class statistics window (ClassStatisticalWindow).</summary>
    public class ClassStatisticalForm : System.Windows.Forms.Form
    {
    }

    /// <summary>A group's score tile of the group-score window.</summary>
    public partial class GroupScoreUserControl : UserControl
    {
    }

    /// <summary>
    /// The resource-library page's view bridge (loads and downloads resources). strViewFileDownUrl
    /// is what the page passed: JSON with the file's "url" and "name", or the address itself.
    /// </summary>
    public class PLWComView
    {
        public string strViewFileDownUrl;
        /// <summary>The window that owns the preview.</summary>
        public System.Windows.Window mWindow;

        private string Url { get { return Value(ViewWindowCommand.url) ?? strViewFileDownUrl; } }

        private string Name
        {
            get
            {
                string name = Value(ViewWindowCommand.name);
                return string.IsNullOrEmpty(name) ? System.IO.Path.GetFileName(new Uri(Url).LocalPath) : name;
            }
        }

        private string Value(string key)
        {
            try
            {
                return Newtonsoft.Json.Linq.JObject.Parse(strViewFileDownUrl)[key]?.ToString();
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }

        /// <summary>Shows the file in the preview window.</summary>
        public void EduViewLoad()
        {
            try
            {
                PelleMex.DSPLWindow.PerViewWindow pw = new PelleMex.DSPLWindow.PerViewWindow
                {
                    strURL = Url,
                    strTitle = Value(ViewWindowCommand.name) ?? string.Empty,
                    OwnerWindow = mWindow
                };
                pw.ShowDialog();
            }
            catch (Exception ex)
            {
                InfoLog.write("PLWComView.EduViewLoad: " + ex.Message, true);
            }
        }

        /// <summary>Downloads the file into the material folder through the shared downloader.</summary>
        public string EduDownload()
        {
            try
            {
                // Windows paths, as the downloader expects (like PLWJsEvent's material paths).
                string dir = ObvoTor.SystemConfigInfo.s_MaterialPath + @"\download";
                System.IO.Directory.CreateDirectory(dir);
                string save = dir + @"\" + Name;
                string err = UpLoadAndDownLoad.DSDownLoad.StartDown(Url, save, 1, "", Guid.NewGuid().ToString(), DateTime.Now,
                    new LorreLix.MutThreadDownLoadFile.DownloadProgressListener(), Name, System.IO.Path.GetExtension(save).TrimStart('.'));
                if (!string.IsNullOrEmpty(err))
                {
                    InfoLog.write("PLWComView.EduDownload: " + err, true);
                }
                return err;
            }
            catch (Exception ex)
            {
                InfoLog.write("PLWComView.EduDownload: " + ex.Message, true);
                return ex.Message;
            }
        }
    }

    /// <summary>Reads the chapter (section) list from the resource-library JSON.</summary>
    public class PLWSection
    {
        /// <summary>The latest section JSON the page sent, per level (2 = the chapter the course page is on).</summary>
        public static readonly Dictionary<int, string> s_sections = new Dictionary<int, string>();

        public void GetSection(string json, int level)
        {
            lock (s_sections)
            {
                s_sections[level] = json;
            }
            InfoLog.write("PLWSection.GetSection(" + level + "): " + json, true);
        }
    }

    /// <summary>The screen grabber of the screenshot tool.</summary>
    public static class SiteToolsNew
    {
        /// <summary>
        /// Grabs the whole screen; the grab goes to the clipboard when toClipboard is set, and
        /// into the crop-and-save window (ShotCutScreen) when showCropWindow is set.
        /// </summary>
        public static void fullscreengrab(bool toClipboard, bool showCropWindow)
        {
            try
            {
                Bitmap grab = RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.GetCurrentScreenBitmap();
                if (toClipboard)
                {
                    System.Windows.Forms.Clipboard.SetImage(grab);
                }
                if (showCropWindow)
                {
                    RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_shotcutscreenwindow.SetData(grab);
                    RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_shotcutscreenwindow.Show();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SiteToolsNew.fullscreengrab: " + ex.Message, true);
            }
        }
    }

    /// <summary>Small checks of the teaching window.</summary>
    public static class CommonFunction
    {
        /// <summary>A web resource opens in the browser only when the page gave it a title.</summary>
        public static bool IsDownLoadWebData(string title)
        {
            return !string.IsNullOrWhiteSpace(title);
        }
    }

    /// <summary>The dialog panels the teaching window shows over itself.</summary>
    public static class ShowDialogWindow
    {
        public static Grid VoteDialogWindow = new Grid();
        public static Grid TestDialogWindow = new Grid();
        public static Grid PullStudentWindows = new Grid();
    }

    /// <summary>Writes the class telemetry text files.</summary>
    public partial class WriteTxtController
    {
        public static WriteTxtController m_writeTxtController = new WriteTxtController();
    }

    /// <summary>The web media player; the process names it watches.</summary>
    public static class WebMediaPlayerWindow
    {
        public const string m_strWMProcessName = "wmplayer";
        public const string m_strVLCProcessName = "vlc";
    }

    /// <summary>Packs a folder into a zip file (the class export).</summary>
    public static class ZipHelper
    {
        public static bool ZipDirectory(string folder, string zipFile)
        {
            try
            {
                new FastZip().CreateZip(zipFile, folder, true, null);
                return true;
            }
            catch (Exception ex)
            {
                InfoLog.write("ZipHelper.ZipDirectory: " + ex.Message, true);
                return false;
            }
        }
    }

    /// <summary>The student-side restful entry points the teaching window names.</summary>
    public static class MainStudentRestfulApi
    {
        /// <summary>The simple cloud classroom: the list of the class's students and who is online.</summary>
        public static void ShowSimpleCloudClassroom()
        {
            RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_classmembershowwindow.Show();
        }
    }

    /// <summary>The upload list's file kinds.</summary>
    public static class UploadControl
    {
        public static readonly List<string> VideoFormat = new List<string> { ".mp4", ".avi", ".wmv", ".mov", ".flv", ".mkv", ".mpg", ".mpeg", ".rmvb" };
    }

    /// <summary>The large icons of the personal files: the icon Windows associates with each file.</summary>
    public static class StaticIconTool
    {
        private static readonly List<string> s_paths = new List<string>();

        public static int GetIconIndex(string path)
        {
            lock (s_paths)
            {
                int i = s_paths.IndexOf(path);
                if (i < 0) { s_paths.Add(path); i = s_paths.Count - 1; }
                return i;
            }
        }

        /// <summary>The icon's handle (callers wrap it with Icon.FromHandle).</summary>
        public static IntPtr GetJumboIcon(int index)
        {
            lock (s_paths)
            {
                return Icon.ExtractAssociatedIcon(s_paths[index]).Handle;
            }
        }
    }

    /// <summary>The signed-in teacher's data.</summary>
    public class UserData
    {
        public static UserData m_staticuserdata = new UserData();

        public string GetTeacherID()
        {
            return RalvaRia.ObvoTor.UserInfo.s_person_id;
        }
    }
}
