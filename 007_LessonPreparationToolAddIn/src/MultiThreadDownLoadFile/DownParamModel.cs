/*
 * Settings for one download: source URL, save path, file name, thread count, an authorization
 * value, a Ua value, and a progress listener typed by LorreLix's MutThreadDownLoadFile. Every
 * string starts empty and the thread count starts at 1, so a caller sets only what differs.
 */
using LorreLix;

namespace LessonPreparationToolAddIn.MultiThreadDownLoadFile
{
    public class DownParamModel
    {
        private string downurl = "";
        private string savepath = "";
        private int threadnum = 1;
        private MutThreadDownLoadFile.DownloadProgressListener listener;
        private string filename = "";
        private string ua = "";

        private string authorization = "";
        #region setter getter
        public string Downurl { get => downurl; set => downurl = value; }
        public string Savepath { get => savepath; set => savepath = value; }
        public int Threadnum { get => threadnum; set => threadnum = value; }
        public string Filename { get => filename; set => filename = value; }
        public string Authorization { get => authorization; set => authorization = value; }
        public MutThreadDownLoadFile.DownloadProgressListener Listener { get => listener; set => listener = value; }
        public string Ua { get => ua; set => ua = value; }
        #endregion setter getter
    }
}
