/*
 * Walks a directory tree depth first and appends one UploadInfo per file to the caller's list,
 * increasing the shared count. A directory's own files are added before recursing into its
 * subdirectories. Each level of recursion extends a forward-slash relative path that becomes part
 * of the upload key. Returns 0 on success, 1 for bad arguments and 5 when an exception occurs,
 * with errMsg set to the cause.
 */
using System.IO;
using System.Collections.Generic;

using TaldeVia.Entities;

namespace TaldeVia.Utils
{
    public class UploadInfoUtil
    {
        #region uploadinfo

        public static int GetUploadInfos(string currentDir, ref List<UploadInfo> lstUploadInfos, ref int nUploadCount, ref string errMsg, string fileId = "", string path = "")
        {
            if(string.IsNullOrEmpty(currentDir))
            {
                errMsg = "GetUploadInfos: 目录为空";
                return 1;
            }
            if(!Directory.Exists(currentDir))
            {
                errMsg = "GetUploadInfos: 目录不存在";
                return 1;
            }
            if(nUploadCount < 0)
            {
                errMsg = "GetUploadInfos: 上传信息计数不能<0" + nUploadCount;
                return 1;
            }

            int nRet = 0;
            try
            {
                // 目录
                string[] lstDirs = Directory.GetDirectories(currentDir);
                // 文件
                string[] lstFiles = Directory.GetFiles(currentDir);

                // 当前目录的文件
                UploadInfo currentInfo;
                foreach(var item in lstFiles)
                {
                    currentInfo = new UploadInfo();
                    currentInfo.FilePath = item;
                    currentInfo.SourceObject = currentInfo.FilePath;

                    currentInfo.FileName = item.Substring(item.LastIndexOf("\\") + 1);
                    // The extension is the text after the last dot anywhere in the full path; if
                    // the path has no dot, this is the whole path.
                    currentInfo.ResourceExtendType = item.Substring(item.LastIndexOf(".") + 1);
                    currentInfo.Id = fileId;
                    currentInfo.Signature = string.Empty;
                    currentInfo.SignatureTime = string.Empty;
                    currentInfo.UploadFailMessage = string.Empty;                 

                    // The key is built from the first two id characters, the id, the relative path
                    // and the file name: for id "ab12", path "img/" and file "a.png" this gives
                    // "ab/ab12/img/a.png". An id shorter than two characters throws here and ends
                    // the call with code 5.
                    currentInfo.UploadKey = currentInfo.Id.Substring(0, 2) + "/" + currentInfo.Id + "/" + path + currentInfo.FileName;
                    currentInfo.UploadSucceded = false;
                    currentInfo.OssFileName = System.Guid.NewGuid().ToString() + "." + currentInfo.ResourceExtendType;

                    lstUploadInfos.Add(currentInfo);
                    nUploadCount++;
                }

                // 下级目录的文件
                string currentPath;
                foreach(var item in lstDirs)
                {
                    // Child path example: path "img" with subdirectory "C:\d\sub" gives
                    // "img/sub/". Backslashes become slashes and a trailing slash is guaranteed,
                    // so file names append directly.
                    currentPath = path;
                    if(!string.IsNullOrEmpty(currentPath))
                    {
                        currentPath += (path.EndsWith("/") ? "" : "/");
                    }
                    currentPath += item.Substring(item.LastIndexOf("\\") + 1);
                    currentPath = currentPath.Replace("\\", "/");
                    if(!currentPath.EndsWith("/"))
                    {
                        currentPath += "/";
                    }
                    
                    nRet = GetUploadInfos(item, ref lstUploadInfos, ref nUploadCount, ref errMsg, fileId, currentPath);
                    // A child failure is rethrown, so the catch wraps errMsg again and the call
                    // returns 5 even if the child returned 1. Entries added before the failure
                    // stay in the list.
                    if(nRet != 0)
                    {
                        throw new System.Exception("GetUploadInfos: " + item + ", currentPath: " + currentPath + ", errMsg:" + errMsg);
                    }

                }
            }
            catch(System.Exception ex)
            {
                errMsg = "GetUploadInfos: " + ex.Message;
                nRet = 5;
            }

            return nRet;
        }

        #endregion
    }
}
