/*
 * Callback contract for reporting downloaded byte counts, optionally with target file, name,
 * resource type and an extra parameter.
 */
namespace LorreLix.MutThreadDownLoadFile
{
    //DownLoadFile回调接口
    public interface IDownloadProgressListener
    {
        void OnDownloadSize(long size);

        void OnDownloadSize2(long size, string saveFile = "", string filename = "", string resType = "", string appendparam = "");

    }
}
