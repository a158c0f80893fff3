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
    public class GroupScoreUserControl : UserControl
    {
    }

    /// <summary>The resource-library page's view bridge (loads and downloads resources).</summary>
    public class PLWComView
    {
    }

    /// <summary>Reads the chapter (section) list from the resource-library JSON.</summary>
    public class PLWSection
    {
    }

    /// <summary>The screen grabber of the screenshot tool.</summary>
    public static class SiteToolsNew
    {
    }

    /// <summary>Small checks of the teaching window.</summary>
    public static class CommonFunction
    {
    }

    /// <summary>The dialog panels the teaching window shows over itself.</summary>
    public static class ShowDialogWindow
    {
        public static Grid VoteDialogWindow = new Grid();
        public static Grid TestDialogWindow = new Grid();
        public static Grid PullStudentWindows = new Grid();
    }

    /// <summary>Writes the class telemetry text files.</summary>
    public class WriteTxtController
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
        public const string ShowSimpleCloudClassroom = "ShowSimpleCloudClassroom";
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

        public static Icon GetJumboIcon(int index)
        {
            lock (s_paths)
            {
                return Icon.ExtractAssociatedIcon(s_paths[index]);
            }
        }
    }

    /// <summary>The signed-in teacher's data.</summary>
    public class UserData
    {
        public static UserData m_staticuserdata = new UserData();
    }
}
