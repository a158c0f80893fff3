/*
 * Turns progress callbacks from a downloader into DownMsg objects and hands them to whatever
 * handler is assigned to doSendMsg. FileDownloader.download calls OnDownloadSize with a byte
 * count, while download2 calls OnDownloadSize2 with a whole percentage plus the file details.
 */
namespace LorreLix.MutThreadDownLoadFile
{
    public interface IDownloadProgressListener
    {
        void OnDownloadSize(long size);
        void OnDownloadSize2(long size,string savefile="",string fileName="",string resType="",string appendParam="");
    }

    public class DownloadProgressListener : IDownloadProgressListener
    {
        public delegate void dlgSendMsg(DownMsg msg);

        /// <summary>
        /// Handler for every message built here; while it is null, each call builds a DownMsg and
        /// drops it.
        /// </summary>
        public dlgSendMsg doSendMsg;
        public void OnDownloadSize(long size)
        {
            DownMsg Msg = new DownMsg();
            Msg.size = size;
            if (doSendMsg!=null)
            {
                doSendMsg(Msg); 
            }
           
        }
        public void OnDownloadSize2(long size, string savefile="", string fileName="",string resType="", string appendParam="")
        {
            DownMsg Msg = new DownMsg();
            Msg.size = size;
            // The save path travels in tag, not in a field of its own.
            Msg.tag = savefile;
            Msg.strfilename = fileName;
            Msg.strResType = resType;
            Msg.AppendParam = appendParam;
            if (doSendMsg != null)
            {
                doSendMsg(Msg);
            }
        
        }


    }
    public class DownMsg
    {
        public string tag { get; set; }
        public long size { get; set; }
        public float speed { get; set; }
        public string strfilename { get; set; }
        public string strResType { get; set; }

        public string AppendParam { get; set; }
}
}
