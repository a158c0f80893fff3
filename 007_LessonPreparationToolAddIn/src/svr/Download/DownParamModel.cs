/*
 * Settings for one download in the svr.Download namespace: URL, save path, file name, thread count
 * (1 by default), an authorization value, and a LorreLix progress listener. All strings start
 * empty.
 */
namespace LessonPreparationToolAddIn.svr.Download
{
    public class DownParamModel
    {
        private string downurl = "";
        private string savepath = "";
        private int threadnum = 1;
        private LorreLix.MutThreadDownLoadFile.DownloadProgressListener listener;
        private string filename = "";
        private string authorization = "";

        public string Downurl { get => downurl; set => downurl = value; }
        public string Savepath { get => savepath; set => savepath = value; }
        public int Threadnum { get => threadnum; set => threadnum = value; }
        public string Filename { get => filename; set => filename = value; }
        public string Authorization { get => authorization; set => authorization = value; }
        /// <summary>
        /// Unlike the other properties, Listener is internal, so only code in the same assembly can
        /// read or set it.
        /// </summary>
        internal LorreLix.MutThreadDownLoadFile.DownloadProgressListener Listener { get => listener; set => listener = value; }
    }
}
