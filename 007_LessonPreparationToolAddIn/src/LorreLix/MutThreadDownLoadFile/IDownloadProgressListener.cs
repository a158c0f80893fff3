/*
 * Contract for receiving counts of downloaded bytes, either alone or with file path, name, type
 * and extra data.
 */
namespace LorreLix.MutThreadDownLoadFile
{
    public interface IDownloadProgressListener
    {
        void OnDownloadSize(long size);
        void OnDownloadSize2(long size, string savefile = "", string fileName = "", string resType = "", string appendParam = "");
    }
}
