/*
 * Turns reports of downloaded size into DownMsg objects and hands them to whatever handler is
 * assigned to doSendMsg. OnDownloadSize fills only the size, while OnDownloadSize2 also carries
 * the save path, file name, resource type and an extra parameter. When no handler is attached,
 * each message is built and then dropped.
 */
namespace LorreLix.MutThreadDownLoadFile
{
    public class DownloadProgressListener : IDownloadProgressListener
    {
        public delegate void dlgSendMsg(DownMsg msg);
        /// <summary>
        /// This is a public field, so callers assign or combine handlers on it directly; it stays
        /// null until one is set.
        /// </summary>
        public dlgSendMsg doSendMsg;
        
        /// <summary>
        /// 实现告诉下载了多少数据
        /// </summary>
        /// <param name="size"></param>
        public void OnDownloadSize(long size)
        {
            DownMsg ds = new DownMsg();
            ds.size = size;
            // Without this check, reporting progress with no subscriber would throw a
            // NullReferenceException.
            if (doSendMsg != null)
            {
                doSendMsg((DownMsg)ds);
            }
        }
        public void OnDownloadSize2(long size,string savefile="",string fileName="",string resType="", string appendParam="")
        {
            DownMsg ds = new DownMsg();
            ds.size = size;
            // The tag property carries the save path here, not a label.
            ds.tag = savefile;//保存路径
            ds.strfilename = fileName;//文件名称
            ds.strResType = resType;//资源类型
            ds.AppendParam = appendParam;//附加参数
            if (doSendMsg != null)
            {
                doSendMsg((DownMsg)ds);
            }
        }
    }

    public class DownMsg
    {
        private string m_tag;
        private long m_size;
        private float m_speed;//下载速度
        private string _strfilename;
        private string _strResType;//资源类型
        private string _AppendParam;//附加参数

        public string tag { get { return m_tag; } set { m_tag = value; } }
        public long size { get { return m_size; } set { m_size = value; } }
        public float speed { get { return m_speed; } set { m_speed = value; } }
        public string strfilename { get { return _strfilename; } set { _strfilename = value; } }
        public string strResType { get { return _strResType; } set { _strResType = value; } }
        public string AppendParam { get { return _AppendParam; } set { _AppendParam = value; } }

    }

}
