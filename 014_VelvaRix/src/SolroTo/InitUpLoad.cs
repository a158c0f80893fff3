/*
 * Starts local file uploads in two ways. The first two StartUp overloads hand their settings to a
 * WindowsFormsUpload uploader built in the constructor and return its answer. The third overload
 * wraps the file in an UpLoadFile and queues it on a work-item group, then returns at once.
 * UploadCallback later runs that item on a pool thread and reports success or failure through
 * UpdateUIEvent. The constructor must complete first, because it creates the pool, the group and
 * the callback the queued overload depends on. ExitUpload passes the stop request to UpLoadFile
 * and to the uploader.
 */
using System;
using System.Collections.Generic;
using Amib.Threading;
using VelvaRix;
using VelvaRix.Utils;
using VelvaRix.Globals;
using VelvaRix.Interfaces;
using System.Net;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace SolroTo
{
    public class InitUpLoad
    {
        /// <summary>
        /// Pool of at most 10 workers; uploads reach it only through iWorkItemsGroup.
        /// </summary>
        private SmartThreadPool TaskThreadPool;
        /// <summary>
        /// Limits how many queued uploads run at once to the constructor's maxThreadCount, 3 by
        /// default.
        /// </summary>
        private IWorkItemsGroup iWorkItemsGroup;
        /// <summary>
        /// Assigned as the last step of the constructor's try block, so it stays null if any
        /// earlier step throws.
        /// </summary>
        private WorkItemCallback _DWorkItemCallback;
        private WorkItemCallback _DpPutCallback;
        string _soucePath = string.Empty;
        string _tagetPath = string.Empty;
        /// <summary>
        /// Handles the first two StartUp overloads and ExitUpload; it is created outside the try,
        /// so its exceptions leave the constructor.
        /// </summary>
        private WindowsFormsUpload.InitUpLoad _ObjectUpLoad;
        /// <summary>
        /// maxThreadCount sets both the uploader's thread count and the group's concurrency, but
        /// the pool never runs more than 10 workers, so larger values add nothing beyond 10.
        /// </summary>
        public InitUpLoad(int maxThreadCount = 3)
        {
            _ObjectUpLoad = new WindowsFormsUpload.InitUpLoad(maxThreadCount);
            try
            {
                STPStartInfo stpStartInfo = new STPStartInfo();
                // Created suspended and started explicitly below, once the group exists.
                stpStartInfo.StartSuspended = true;
                stpStartInfo.MaxWorkerThreads = 10;
                stpStartInfo.MinWorkerThreads = 1;
                TaskThreadPool = new SmartThreadPool(stpStartInfo);
                WIGStartInfo WIGStartInfo = new WIGStartInfo();
                WIGStartInfo.FillStateWithArgs = true;
                iWorkItemsGroup = TaskThreadPool.CreateWorkItemsGroup(maxThreadCount, WIGStartInfo);
                TaskThreadPool.Start();
                iWorkItemsGroup.Start();
                // Nothing has been queued yet, so this returns without blocking.
                iWorkItemsGroup.WaitForIdle();
                _DWorkItemCallback = new WorkItemCallback(UploadCallback);
            }
            catch (Exception ex)
            {
                // Failures are only logged and the object is still constructed; a later queued
                // StartUp may then fail and return its own failure text.
                InfoLog.write("InitUpLoad失败：" + ex.Message);
            }
        }
        /// <summary>
        /// succ is true after a successful upload; fileID receives the item's source file path.
        /// </summary>
        public delegate void DUpdateUI(Boolean succ, string text, string fileID);
        /// <summary>
        /// Raised on a pool thread, so handlers that touch controls need to marshal back to the UI
        /// thread.
        /// </summary>
        public event DUpdateUI UpdateUIEvent;

        /// <summary>
        /// Runs one queued upload, where state is the UpLoadFile passed to QueueWorkItem. The
        /// static stop flag is read before the upload and again after it, so an upload stopped
        /// midway raises no event. The return value is whatever text the upload wrote into
        /// perSingnatrue, which is used as the error text on failure.
        /// </summary>
        private object UploadCallback(object state)
        {
            UpLoadFile item = state as UpLoadFile;
            string perSingnatrue = "";
            if (UpLoadFile.bExitUpLoad == false)
            {
                // Only -1 counts as failure; every other return value takes the success branch.
                int nRet = item.UploadResouseToServer(ref perSingnatrue);
                if (nRet == -1)
                {
                    if (UpLoadFile.bExitUpLoad == false)
                    {
                        string message = item.sourceFilePath + "：文件上传失败，错误信息：" + perSingnatrue;
                        string tagetPath = item.sourceFilePath;
                        if (UpdateUIEvent != null)
                            UpdateUIEvent(false, message, tagetPath);
                    }
                }
                else
                {
                    if (UpLoadFile.bExitUpLoad == false)
                    {
                        string message = item.sourceFilePath + "：文件上传成功。";
                        string tagetPath = item.sourceFilePath;
                        if (UpdateUIEvent != null)
                            UpdateUIEvent(true, message, tagetPath);
                    }
                }
            }
            return perSingnatrue;
        }
        /// <summary>
        /// Logs the settings with the signature and cookie masked as ***, then forwards every
        /// argument unchanged and returns the uploader's string. changeProgress is wrapped in the
        /// uploader's own delegate type, which invokes it, and a null value stays null. Any
        /// exception, including one from the uploader, returns the fixed failure text instead.
        /// </summary>
        public string StartUp(ChangeProgressBar changeProgress = null, string Protocol = "http://", string OssPath = "", string AddressIp = "", string perSingnatrue = "", string perSingnatruetime = "", string BucketName = "", string OssAccessId = "", string Cookiemsg = "", string sourcePath = "", string tagetPath = "", bool useAliyunUpload = false, bool resumeUploadWhenFailed = false, int tryNum = 3, bool useOBSUpload = false)
        {
            try
            {
                InfoLog.write(string.Format("Protocol:{0},OssPath:{1},GobalIP:{2},perSingnatrue:{3},perSingnatruetime:{4},\r\n            BucketName:{5},OssAccessId:{6},Cookiemsg:{7},sourcePath:{8},tagetPath:{9},useAliyunUpload:{10},resumeUploadWhenFailed:{11}",
                                                    Protocol, OssPath, AddressIp, "***", perSingnatruetime, BucketName, OssAccessId, "***", sourcePath, tagetPath, useAliyunUpload, resumeUploadWhenFailed));

                List<IWorkItemResult> LstObjects = new List<IWorkItemResult>();
                // 004 does the object-storage upload and answers "" when the file is stored.
                return _ObjectUpLoad.StartUp(changeProgress == null ? null : new WindowsFormsUpload.Interfaces.ChangeProgressBar(changeProgress), Protocol, OssPath, AddressIp,
                    perSingnatrue, perSingnatruetime, BucketName, OssAccessId, Cookiemsg, sourcePath, tagetPath, useAliyunUpload, resumeUploadWhenFailed, tryNum, useOBSUpload);
            }
            catch (Exception ex)
            {
                InfoLog.write("InitUpLoad失败：" + ex.Message);
                return "StartUp失败！";
            }
        }
        /// <summary>
        /// Works like the overload above but passes empty strings for the signature and signature
        /// time, and logs them as empty.
        /// </summary>
        public string StartUp(ChangeProgressBar changeProgress = null, string Protocol = "http://", string OssPath = "", string AddressIp = "", string BucketName = "", string OssAccessId = "", string Cookiemsg = "", string sourcePath = "", string tagetPath = "", bool useAliyunUpload = false, bool resumeUploadWhenFailed = false, int tryNum = 3, bool useOBSUpload = false)
        {
            try
            {
                InfoLog.write(string.Format("Protocol:{0},OssPath:{1},GobalIP:{2},perSingnatrue:{3},perSingnatruetime:{4},\r\n            BucketName:{5},OssAccessId:{6},Cookiemsg:{7},sourcePath:{8},tagetPath:{9},useAliyunUpload:{10},resumeUploadWhenFailed:{11}",
                                                    Protocol, OssPath, AddressIp, "", "", BucketName, OssAccessId, "***", sourcePath, tagetPath, useAliyunUpload, resumeUploadWhenFailed));

                return _ObjectUpLoad.StartUp(changeProgress == null ? null : new WindowsFormsUpload.Interfaces.ChangeProgressBar(changeProgress), Protocol, OssPath, AddressIp,
                    "", "", BucketName, OssAccessId, Cookiemsg, sourcePath, tagetPath, useAliyunUpload, resumeUploadWhenFailed, tryNum, useOBSUpload);
            }
            catch (Exception ex)
            {
                InfoLog.write("InitUpLoad失败：" + ex.Message);
                return "StartUp失败！";
            }
        }
        /// <summary>
        /// Queues the upload and returns "" immediately. That "" means only that the item was
        /// queued; the result arrives later through UpdateUIEvent.
        /// </summary>
        public string StartUp(ChangeProgressBar1 changeProgress = null, string Protocol = "http://", string AddressIp = "", string Authorization = "", string sourcePath = "", bool resumeUploadWhenFailed = false, int tryNum = 3, string MD5 = "", long chunksize = 0, bool checkpoint = false)
        {
            try
            {
                InfoLog.write("准备开始上传：AddressIp：" + AddressIp + "-Authorization：" + "***" + "-sourcePath：" + sourcePath + "-MD5：" + MD5);
                // The protocol field is static and shared, so concurrent calls with different
                // protocols overwrite each other's value.
                RibbonMain.protocol = Protocol;
                UpLoadFile item = new UpLoadFile(Protocol, "", AddressIp, "", "", "", "", Authorization, sourcePath, "", false, resumeUploadWhenFailed, changeProgress, tryNum, false, MD5, chunksize, checkpoint);
                // Clears the static stop flag that UploadCallback checks; because the flag is
                // static, this affects every queued item, not only this one.
                UpLoadFile.bExitUpLoad = false;
                iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, item);
                return "";
            }
            catch (Exception ex)
            {
                InfoLog.write("InitUpLoad失败：" + ex.Message);
                return "StartUp失败！";
            }
        }
        /// <summary>
        /// A later call to the queued StartUp clears UpLoadFile's stop flag again.
        /// </summary>
        public void ExitUpload()
        {
            UpLoadFile.ExitUpload();
            _ObjectUpLoad.ExitUpload();
        }
        #region  私有方法
        /// <summary>
        /// 获取目标目录下路径
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <returns></returns>
        private string GetTagetPath(string sourcePath)
        {
            string tagetPath = "";
            if (string.IsNullOrEmpty(sourcePath))
                return tagetPath;
            // Only backslashes split the path; with none, the whole string is treated as the file
            // name.
            string ext = sourcePath.Substring(sourcePath.LastIndexOf('\\') + 1);//带扩展名的文件名字
            string tagetName = Guid.NewGuid().ToString().ToUpper();
            // Replaces the name stem with an uppercase GUID and keeps the extension, so
            // report.docx becomes 3F2504E0-4F89-11D3-9A0C-0305E82C3301.docx. A name without a dot
            // makes LastIndexOf return -1, and Substring then throws ArgumentOutOfRangeException.
            tagetPath = ext.Replace(ext.Substring(0, ext.LastIndexOf('.')), tagetName);

            // The first two GUID characters become a subfolder, e.g.
            // ResourcePath/3F/3F2504E0-….docx.
            tagetPath = VelvaRix.Globals.Globals.ResourcePath + "/" + tagetPath.Substring(0, 2) + "/" + tagetPath;
            return tagetPath;
        }
        //得到第一张网卡的mac地址
        private static string GetMacAddressByNetworkInformation()
        {
            // Each interface with a hardware address is stored as a category prefix joined to its
            // MAC. The first entry is then taken in the order physical, wireless, virtual. Entries
            // still marked unknown are never returned, and "" comes back when none of the other
            // three exist.
            NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
            List<string> MacArry = new List<string>();
            foreach (NetworkInterface ni in nis)
            {
                // Stays the category when the registry key is missing or matches none of the tests
                // below.
                string filterType = "未知网卡";

                // Opens, read-only, the registry Connection key for this interface, found by the
                // interface Id.
                string KeyName = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + ni.Id + @"\Connection";
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(KeyName, false);
                if (rk != null)
                {
                    string PnpInstanceID = rk.GetValue("PnpInstanceID", "").ToString();
                    int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));
                    // A device ID longer than three characters that starts with PCI counts as
                    // physical, before MediaSubType is read; subtype 1 counts as virtual and 2 as
                    // wireless.
                    if (PnpInstanceID.Length > 3 &&
                        PnpInstanceID.Substring(0, 3) == "PCI")
                        filterType = "物理网卡";
                    else if (mediaSubType == 1)
                        filterType = "虚拟网卡";
                    else if (mediaSubType == 2)
                        filterType = "无线网卡";
                }

                // A description containing Virtual overrides any registry result, including
                // physical.
                if (ni.Description.ToString().Contains("Virtual"))
                {
                    filterType = "虚拟网卡";
                }
                // Interfaces with an empty hardware address are skipped.
                if (ni.GetPhysicalAddress().ToString() != "")
                {
                    MacArry.Add(filterType + ni.GetPhysicalAddress().ToString());

                }
            }

            List<string> wuliwangka = new List<string>();
            List<string> wirelesswangka = new List<string>();
            List<string> virtualwangk = new List<string>();
            List<string> weizhiwangka = new List<string>();
            // Each entry carries exactly one prefix, so each lands in exactly one list.
            for (int i = 0; i < MacArry.Count; i++)
            {
                if (MacArry[i].ToString().Contains("物理网卡"))
                {
                    wuliwangka.Add(MacArry[i].ToString());
                }
                if (MacArry[i].ToString().Contains("无线网卡"))
                {
                    wirelesswangka.Add(MacArry[i].ToString());
                }
                if (MacArry[i].ToString().Contains("虚拟网卡"))
                {
                    virtualwangk.Add(MacArry[i].ToString());
                }
                if (MacArry[i].ToString().Contains("未知网卡"))
                {
                    weizhiwangka.Add(MacArry[i].ToString());
                }
            }

            List<string> macaddea = new List<string>();
            if (wuliwangka.Count > 0)
            {
                macaddea.Add(wuliwangka[0]);

                // TrimStart removes leading characters that appear in the prefix. Hex MAC digits
                // never match them, so exactly the prefix is removed: 物理网卡00155D0A1B2C gives
                // 00155D0A1B2C.
                return wuliwangka[0].TrimStart("物理网卡".ToCharArray());
            }

            else if (wirelesswangka.Count > 0)
            {
                macaddea.Add(wirelesswangka[0]);
                return wirelesswangka[0].TrimStart("无线网卡".ToCharArray());
            }
            else if (virtualwangk.Count > 0)
            {
                macaddea.Add(virtualwangk[0]);
                return virtualwangk[0].TrimStart("虚拟网卡".ToCharArray());
            }
            return "";
        }

        #endregion

    }
}
