/*
 * Queues batches of pictures for upload and turns each finished picture into a statistics entry.
 * StartUpload builds a SmartThreadPool with one worker thread and a work-items group of
 * concurrency 1 on its first call, so UploadResource handles batches strictly one at a time.
 * UploadResource adds each batch to the shared m_UploadList. Online, it hashes each file, asks the
 * server whether the file already exists, and then either uploads it, with ChangeProgress as the
 * progress callback, or records the existing file id. Offline, it records the file name directly.
 * UpdateStatisticData finds the picture in the pending batches, reports it to
 * DataStatisticsController according to the main window's current function, and removes it, so the
 * batches drain as files complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RalvaRia.ObvoTor;
using System.Windows;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.UpLoadAndDownLoad;
using VelvaRix.Interfaces;
using Newtonsoft.Json.Linq;
using Amib.Threading;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    public class UploadPicClass
    {
        /// <summary>
        /// Shared instance that holds the single upload queue and the pending-batch list.
        /// </summary>
        public static UploadPicClass m_UploadPicClass = new UploadPicClass();
        /// <summary>
        /// Pending batches: UploadResource adds a batch when its work item starts, and
        /// UpdateStatisticData drops it on a later scan once its m_picList is empty.
        /// </summary>
        public List<UploadStruct> m_UploadList;

        //线程池部分
        private object m_lockobj;
        /// <summary>
        /// The pool, the group and the callback are created together on the first StartUpload and
        /// reused afterwards; a null pool means the queue has not started.
        /// </summary>
        SmartThreadPool m_smartThreadPool;
        STPStartInfo m_stp;
        IWorkItemsGroup iWorkItemsGroup;
        WorkItemCallback m_DWorkItemCallback;

        /// <summary>
        /// Guards UpdateStatisticData, which is called both from UploadResource while it holds
        /// m_lockobj and from the upload progress callback; it is a separate lock from m_lockobj.
        /// </summary>
        private Object lock_obj;

        public UploadPicClass()
        {
            m_UploadList = new List<UploadStruct>();
            m_lockobj = new object();
            lock_obj = new object();
        }
        /// <summary>
        /// 清空主界面的图片列表
        /// </summary>
        public void ResetAllList()
        {
            try
            {
                // Empties the list in place, keeping the same list object; an empty list is a
                // no-op.
                m_UploadList.RemoveRange(0, m_UploadList.Count);
            }
            catch (Exception ex)
            {
                InfoLog.write("清空主界面的图片列表异常 : " + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 开始上传
        /// </summary>
        /// <param name="us"></param>
        public void StartUpload(UploadStruct us)
        {
            try
            {
                // First call only: the pool is created suspended with exactly one worker, then
                // started together with a group of concurrency 1, so queued batches never overlap.
                if (m_smartThreadPool == null)
                {
                    m_stp = new STPStartInfo
                    {
                        StartSuspended = true,
                        MaxWorkerThreads = 1,
                        MinWorkerThreads = 1
                    };
                    m_smartThreadPool = new SmartThreadPool(m_stp);

                    WIGStartInfo wIGStartInfo = new WIGStartInfo
                    {
                        FillStateWithArgs = true
                    };
                    iWorkItemsGroup = m_smartThreadPool.CreateWorkItemsGroup(1, wIGStartInfo);

                    m_smartThreadPool.Start();
                    iWorkItemsGroup.Start();
                    // Nothing has been queued at this point, so the group is already idle when
                    // this wait runs.
                    iWorkItemsGroup.WaitForIdle();

                    m_DWorkItemCallback = UploadResource;
                }
                // Each batch becomes one work item, and UploadResource receives it as its state
                // object.
                iWorkItemsGroup.QueueWorkItem(m_DWorkItemCallback, us);
            }
            catch (Exception ex)
            {
                InfoLog.write("StartUpload---" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// Runs on the single pool worker with one UploadStruct batch. The batch is registered in
        /// m_UploadList before any file is handled, so UpdateStatisticData and ChangeProgress can
        /// find its pictures. It returns an empty string in every case; an exception is logged and
        /// ends processing of the rest of the batch.
        /// </summary>
        private object UploadResource(object u)
        {
            try
            {
                lock (m_lockobj)
                {
                    UploadStruct tuInfo = (UploadStruct)u;
                    m_UploadList.Add(tuInfo);

                    if (SystemConfigInfo.s_IsOffline)
                    {
                        // Offline there are no network calls, and each picture is reported with
                        // its own file name as the id. Walking from the end means the removals
                        // that UpdateStatisticData makes in m_picList don't shift the indexes
                        // still to be visited.
                        for (int i = tuInfo.m_picList.Count - 1; i > -1; i--)
                        {
                            string filename = tuInfo.m_picList[i].ToString();
                            //上传统计数据
                            UpdateStatisticData(filename, filename);
                        }
                    }
                    else
                    {
                        for (int i = tuInfo.m_picList.Count - 1; i > -1; i--)
                        {
                            string filename = tuInfo.m_picList[i].ToString();
                            string md5 = "";
                            // Files are read from the configured upload folder by their bare
                            // names.
                            string path = SysInfoData.m_staticsysinfodata.m_sysuploadpath + filename;
                            // FileShare.ReadWrite lets the hash be taken even while another handle
                            // has the file open for writing.
                            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read,
                                FileShare.ReadWrite))
                            {
                                md5 = StaticFunctionHelper.Base64Md5(fs);
                                fs.Close();
                            }
                            // The server lookup uses the hash and the split name; on any request
                            // or parse failure CheckFileExist reports isexist false, so the file
                            // is uploaded.
                            ExistInfo existinfo = CheckFileExist(md5, filename);
                            if (!existinfo.isexist)
                            {
                                DSFileUp dsfileUp = new DSFileUp();
                                ChangeProgressBar1 func = new ChangeProgressBar1(ChangeProgress);
                                // Uploads the file together with its hash; the result arrives in
                                // ChangeProgress, which maps the returned file name back to this
                                // picture.
                                dsfileUp.StartUpSZ(func, SystemConfigInfo.s_prococol, SystemConfigInfo.s_server,
                                    UserInfo.s_token, path, true, 3, md5,
                                    5242880, false);
                            }
                            else
                            {
                                string _Filename = "";
                                string _Fileinfoid = "";
                                // CheckFileExist leaves filename null when FLAG is 1 but
                                // FILEINFO_ID is the string "null"; in that case a second request,
                                // GetFileInfo, fetches the name and id.
                                if (existinfo.filename == null)
                                {
                                    ExistInfo temp = GetFileInfo(md5, filename);
                                    _Filename = temp.filename;
                                    _Fileinfoid = temp.fileinfoid;
                                }
                                else
                                {
                                    _Filename = existinfo.filename;
                                    _Fileinfoid = existinfo.fileinfoid;
                                }
                                //上传统计数据
                                UpdateStatisticData(filename, _Fileinfoid);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("上传图片异常：" + ex.Message + "\n" + ex.StackTrace, true);
            }
            return "";
        }
        /// <summary>
        /// 上传进度
        /// </summary>
        /// <param name="total"></param>
        /// <param name="value"></param>
        /// <param name="json"></param>
        private void ChangeProgress(string total, double value, string json)
        {
            try
            {
                // Only the final callback, with value at or above 100, is acted on; RESULT in the
                // json is itself a JSON string, so it is parsed a second time.
                if (value >= 100)
                {
                    JObject data = JObject.Parse(JObject.Parse(json)["RESULT"].ToString());//返回结果
                    string fileinfoid = data["FILEINFO_ID"].ToString();//返回生成的id
                    string filename = data["FILE_NAME"].ToString();//返回的文件名称加后缀

                    // Every batch is checked, and within each batch the first match found from the
                    // end is reported, so one returned file can be reported for pictures in
                    // several batches.
                    for (int i = m_UploadList.Count - 1; i > -1; i--)
                    {
                        UploadStruct us = m_UploadList[i];
                        for (int j = us.m_picList.Count - 1; j > -1; j--)
                        {
                            string fln = us.m_picList[j].ToString();
                            // Matching uses the local name up to its first dot as a substring: for
                            // local "a1.png", "a1" is looked for inside the returned FILE_NAME,
                            // such as "a1.png".
                            string sbpath = fln.Split('.')[0];
                            //判断是否包含此文件
                            if (filename.IndexOf(sbpath) != -1)
                            {
                                UpdateStatisticData(fln, fileinfoid);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("图片上传进度回调异常：" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 上传统计数据
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="fileinfoid"></param>
        private void UpdateStatisticData(string filename, string fileinfoid)
        {
            try
            {
                lock (lock_obj)
                {
                    // Scans all batches from the end, so removing a batch at index i doesn't
                    // disturb the batches still to be scanned.
                    for (int i = m_UploadList.Count - 1; i > -1; i--)
                    {
                        UploadStruct us = m_UploadList[i];
                        // A batch whose pictures were all reported by earlier calls is dropped
                        // here, not at the moment its last picture was removed.
                        if (us.m_picList.Count == 0)
                        {
                            m_UploadList.RemoveAt(i);
                        }
                        else
                        {
                            for (int j = us.m_picList.Count - 1; j > -1; j--)
                            {
                                if (us.m_picList[j].ToString() == filename)
                                {
                                    // What is recorded depends on the main window's current
                                    // function when the file completes, not when it was queued.
                                    // Answer records a student picture. SharePic and QuestionStem
                                    // record a question stem when the uploader is the logged-in
                                    // user and a student picture otherwise. Any other function
                                    // records nothing but still removes the entry.
                                    if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun ==
                                        UploadUrlFunctionEnum.Answer)//学生作答
                                    {
                                        DataStatisticsController.m_DataStatisticsController.AddStuPic(fileinfoid,
                                            us.upload_person);
                                    }
                                    else if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun ==
                                             UploadUrlFunctionEnum.SharePic)//分享图片
                                    {
                                        if (us.upload_person == UserInfo.s_login_name)
                                        {
                                            DataStatisticsController.m_DataStatisticsController.AddQuestionStem(
                                                fileinfoid);
                                        }
                                        else
                                        {
                                            DataStatisticsController.m_DataStatisticsController.AddStuPic_SharePic(
                                                fileinfoid, us.upload_person);
                                        }
                                    }
                                    else if (ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun ==
                                                UploadUrlFunctionEnum.QuestionStem)//发布题干
                                    {
                                        if (us.upload_person == UserInfo.s_login_name)
                                        {
                                            DataStatisticsController.m_DataStatisticsController.AddCutPictureQuestionStem(
                                                fileinfoid);
                                        }
                                        else
                                        {
                                            DataStatisticsController.m_DataStatisticsController.AddStuPic_CutPic(
                                                fileinfoid, us.upload_person, us.upload_time, null);
                                        }
                                    }
                                    // Removing the entry and breaking means one call consumes at
                                    // most one matching entry per batch; if this leaves the batch
                                    // empty, a later scan removes the batch.
                                    us.m_picList.RemoveAt(j);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("图片上传进度回调异常：" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 检测文件是否已存在
        /// </summary>
        /// <param name="md5"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        private ExistInfo CheckFileExist(string md5, string filename)
        {
            // The default ExistInfo has isexist false and null strings, and callers receive
            // exactly that after an exception or an unexpected FLAG value.
            ExistInfo info = new ExistInfo();
            try
            {
                string url = SystemConfigInfo.s_server + "/interface/uploadfile/getshareinfo";
                HttpParamsModel shareInfoModel = new HttpParamsModel
                {
                    Outtimer = 15000,
                    Url = url,
                    Method = "POST"
                };
                // The name is split on '.': "photo.jpg" sends filename "photo" and fileextend
                // "jpg". Only the first two parts are used, and a name without a dot makes s[1]
                // throw, which the catch below logs before the default info is returned.
                string[] s = filename.Split('.');
                JObject content = new JObject();
                content["md5code"] = md5;
                content["fileextend"] = s[1];
                content["filename"] = s[0];
                shareInfoModel.Content = content.ToString();
                string result = WebUtil.HttpWebRequestAPI(shareInfoModel);
                // An empty Errormsg after the call is the sign that the HTTP request itself
                // succeeded.
                if (shareInfoModel.Errormsg.Trim().Equals(""))
                {
                    JObject recvobj = JObject.Parse(result);
                    // "0000" is the only RESULT_CODE treated as success; any other code is logged
                    // and reported as not existing.
                    if (recvobj["RESULT_CODE"].ToString() != "0000")       //返回错误
                    {
                        InfoLog.write("检测文件是否存在返回不成功： " + result, true);
                        info.isexist = false;
                    }
                    else
                    {
                        JObject content1 = JObject.Parse(recvobj["RESULT"].ToString());
                        // FLAG "0" means not found. FLAG "1" with FILEINFO_ID equal to the string
                        // "null" counts as existing but carries no name or id, which sends
                        // UploadResource on to GetFileInfo. Otherwise the name and id are read
                        // from FILE_NAME, itself a JSON string holding FILE_NAME, EXT_NAME and
                        // FILEINFO_ID.
                        if (content1["FLAG"].ToString() == "0")
                        {
                            info.isexist = false;
                        }
                        else if (content1["FLAG"].ToString() == "1")
                        {
                            if (content1.Property("FILEINFO_ID") != null)
                            {
                                if (content1["FILEINFO_ID"].ToString() == "null")//此文件存在
                                {
                                    info.isexist = true;
                                }
                                else if (content1.Property("FILE_NAME") != null)
                                {
                                    JObject file = JObject.Parse(content1["FILE_NAME"].ToString());
                                    info.isexist = true;
                                    // Rebuilds "name.ext" from the separate name and extension
                                    // fields.
                                    info.filename = file["FILE_NAME"].ToString() + '.' + file["EXT_NAME"].ToString(); ;
                                    info.fileinfoid = file["FILEINFO_ID"].ToString();
                                }
                                else
                                {
                                    info.isexist = false;
                                }
                            }
                            else
                            {
                                info.isexist = false;
                            }

                        }
                    }
                }
                else
                {
                    InfoLog.write("检测文件是否存在请求异常： " + shareInfoModel.Errormsg, true);
                    info.isexist = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("检测文件是否存在异常：" + ex.Message + "\n" + ex.StackTrace, true);
            }
            return info;
        }
        /// <summary>
        /// 获取文件信息 
        /// </summary>
        /// <param name="md5"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        private ExistInfo GetFileInfo(string md5, string filename)
        {
            // Sends the same request body as CheckFileExist to a different endpoint; on success,
            // RESULT is parsed as a JSON string carrying the file's name, extension and id.
            ExistInfo info = new ExistInfo();
            try
            {
                string url = SystemConfigInfo.s_server + "/interface/uploadfile/getfileinfomation";
                HttpParamsModel shareInfoModel = new HttpParamsModel
                {
                    Outtimer = 15000,
                    Url = url,
                    Method = "POST"
                };
                string[] s = filename.Split('.');
                JObject content = new JObject();
                content["md5code"] = md5;
                content["fileextend"] = s[1];
                content["filename"] = s[0];
                shareInfoModel.Content = content.ToString();
                string result = WebUtil.HttpWebRequestAPI(shareInfoModel);
                if (shareInfoModel.Errormsg.Trim().Equals(""))
                {
                    JObject recvobj = JObject.Parse(result);
                    if (recvobj["RESULT_CODE"].ToString() != "0000")       //返回错误
                    {
                        InfoLog.write("获取文件信息返回不成功： " + result, true);
                        info.isexist = false;
                    }
                    else
                    {
                        if (recvobj.Property("RESULT") != null)
                        {
                            JObject file = JObject.Parse(recvobj["RESULT"].ToString());//文件返回结果
                            info.isexist = true;
                            info.filename = file["FILE_NAME"].ToString() + '.' + file["EXT_NAME"].ToString();
                            info.fileinfoid = file["FILEINFO_ID"].ToString();
                        }
                        else
                        {
                            info.isexist = false;
                        }
                    }
                }
                else
                {
                    InfoLog.write("获取文件信息请求异常： " + shareInfoModel.Errormsg, true);
                    info.isexist = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("获取文件信息异常：" + ex.Message + "\n" + ex.StackTrace, true);
            }
            return info;
        }

        /// <summary>
        /// Result of both lookups; as a struct, its default is isexist false with null strings,
        /// which is what UploadResource sees whenever a lookup fails.
        /// </summary>
        public struct ExistInfo
        {
            public bool isexist;
            public string filename;
            public string fileinfoid;
        }
    }
}
