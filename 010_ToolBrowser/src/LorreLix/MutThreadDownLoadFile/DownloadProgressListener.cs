/*
 * Turns raw size reports into DownMsg objects and pushes them to whatever handler the main program
 * stores in doSendMsg. OnDownloadSize fills only the size, while OnDownloadSize2 also carries the
 * thread tag, file name, resource type and extra parameter.
 */
namespace LorreLix.MutThreadDownLoadFile
{
    public class DownloadProgressListener : IDownloadProgressListener
    {
        public void OnDownloadSize(long size)
        {
            DownMsg msg = new DownMsg();
            msg.size = size;

            // With no subscriber attached, the message is built and then dropped.
            if (doSendMsg != null)
            {
                doSendMsg(msg);
            }
        }

        /// <summary>
        /// 下载资源用当前线程标识资源资源
        /// </summary>
        /// <param name="size"></param>
        /// <param name="savefile">当前下载线程标识</param>
        public void OnDownloadSize2(long size, string savefile = "", string fileName = "", string resType = "",string appendParam = "")
        {
            DownMsg msg = new DownMsg();
            msg.size = size;
            msg.tag = savefile;
            msg.strfilename = fileName;
            msg.strResType = resType;
            msg.AppendParam = appendParam;

            if (doSendMsg != null)
            {
                doSendMsg(msg);
            }
        }

        public delegate void dlgSendMsg(DownMsg msg);

        //主程序订阅此委托变量
        public dlgSendMsg doSendMsg;
    }
}
