/*
 * Copies files on a background thread pool and, when asked, rewrites the copied file in place as a
 * JPEG decoded from WebP; it also copies files into the upload folder when offline. The shared
 * instance m_FileCopyTool lazily builds the pool on the first StartCopy call. Each call then
 * queues a CopyFileInfo that CopyFileToDes unpacks on a pool thread. Errors are logged, not thrown
 * to callers.
 */
using System;
using System.IO;
using Amib.Threading;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System.Drawing;
using System.Drawing.Imaging;
using RalvaRia.SyreMex.Data;
using HCWebP;

namespace RalvaRia.SyreMex.Tool.CommonTools
{
    class FileCopyTool
    {
        public static FileCopyTool m_FileCopyTool = new FileCopyTool();


        SmartThreadPool m_smartThreadPool = null;
        STPStartInfo m_stp = null;
        IWorkItemsGroup iWorkItemsGroup = null;
        Amib.Threading.WorkItemCallback m_DWorkItemCallback = null;
        public FileCopyTool()
        {

        }

        public void StartCopy(string sourcePath,string desPath,bool iswebp)
        {
            try
            {
                if(null == m_smartThreadPool)
                {
                    m_stp = new STPStartInfo();
                    // The pool is created suspended and runs no work until Start is called below.
                    m_stp.StartSuspended = true;
                    m_stp.MaxWorkerThreads = 3; // 线程池创建线程数 
                    m_stp.MinWorkerThreads = 1;
                    m_smartThreadPool = new SmartThreadPool(m_stp);
                    var wigInfo = new WIGStartInfo();
                    wigInfo.FillStateWithArgs = true;
                    // The group's concurrency of 1 makes queued copies run one at a time in queue
                    // order, even though the pool allows three threads.
                    iWorkItemsGroup = m_smartThreadPool.CreateWorkItemsGroup(1, wigInfo);
                    m_smartThreadPool.Start();
                    iWorkItemsGroup.Start();
                    iWorkItemsGroup.WaitForIdle();//等待请求Group全部处理完成
                    // The callback is assigned on first use only, so every later call reuses this
                    // delegate and the same group.
                    m_DWorkItemCallback = CopyFileToDes;
                }
                iWorkItemsGroup.QueueWorkItem(m_DWorkItemCallback,new CopyFileInfo { m_sourcePath= sourcePath, m_desPath=desPath,m_iswebp= iswebp});
            }
            catch (Exception ex)
            {
                InfoLog.write("启动拷贝文件到目标路径出错：" + ex.Message + "Error Stack" + ex.StackTrace,true);
            }
        }

        object CopyFileToDes(object copyfileinfo)
        {
            CopyFileInfo _copyFileInfo = (CopyFileInfo)copyfileinfo;
            try
            {
                FileInfo fileInfo = new FileInfo(_copyFileInfo.m_sourcePath);
                if (fileInfo.Exists)
                {
                    // Overwrite is true, so an existing destination is replaced. If the source is
                    // missing, nothing is copied, but the WebP step below still runs on whatever
                    // file is at the destination.
                    fileInfo.CopyTo(_copyFileInfo.m_desPath, true);
                }
                if (_copyFileInfo.m_iswebp)
                {
                    HCWebPTool webPTool = new HCWebPTool();
                    // The destination is read fully into memory and closed first, because the
                    // decoded image is saved back to this same path.
                    FileStream fs = new FileStream(_copyFileInfo.m_desPath, FileMode.Open, FileAccess.Read);
                    MemoryStream ms = new MemoryStream();
                    fs.CopyTo(ms);
                    fs.Close();

                    Bitmap decodeImage = webPTool.Decode(ms.ToArray());
                    // The JPEG overwrites the destination under its original name, so the file's
                    // extension no longer matches its content.
                    decodeImage.Save(_copyFileInfo.m_desPath, ImageFormat.Jpeg);//原图
                    webPTool.Dispose();
                    ms.Dispose();
                    decodeImage.Dispose();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("拷贝文件到目标路径出错：" + ex.Message + "Error Stack" + ex.StackTrace,true);
            }
            // The empty string is the work-item result. Failures show up only in the log.
            return "";
        }

        public void CopyFileToUploads(string filePath, string fileName,string entityType)
        {
            try
            {
                // Nothing happens unless the system is offline.
                if (SystemConfigInfo.s_IsOffline)
                {
                    if (System.IO.File.Exists(filePath))
                    {
                        // The target path is built by plain concatenation, so the upload path must
                        // end with a separator. Without overwrite, an existing file of the same
                        // name throws; that is caught and logged, and the statistics are skipped.
                        System.IO.File.Copy(filePath, SysInfoData.m_staticsysinfodata.m_sysuploadpath + fileName);

                        // The file is counted in the statistics only after the copy succeeds.
                        DataStatisticsController.m_DataStatisticsController.AddNewClassFile(entityType, fileName);

                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("拷贝文件出现异常：" + ex.Message, true);
            }
        }
    }


    class CopyFileInfo
    {
        public string m_sourcePath;
        public string m_desPath;
        public bool m_iswebp;
        public CopyFileInfo()
        {
            m_sourcePath = "";
            m_desPath = "";

        }
    }
}
