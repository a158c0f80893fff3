/*
 * Runs each upload on a SmartThreadPool work-item group while the caller waits for the result. The
 * constructor must run first: it creates and starts the pool and the group, and it binds
 * UploadCallback as the delegate that StartUp queues. StartUp copies its server parameters into
 * process-wide statics, builds an UpLoadFile and queues it as the work item's state. The callback
 * then calls UploadResouseToServer and hands back the error text as the result. Private helpers
 * build a GUID-named target path, request an OSS signature through Globals.ossClient, and pick a
 * MAC address from the registry's adapter data for a login call. TokenInfo is a small JSON
 * contract.
 */
using Amib.Threading;
using System;
using System.Collections.Generic;
using Ionic.Zip;
using Newtonsoft.Json;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using WindowsFormsUpload.Interface;
using WindowsFormsUpload.Interfaces;
using WindowsFormsUpload.Globals;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace WindowsFormsUpload
{
    /// <summary>
    /// Instances share the same static globals through StartUp, so the settings left behind are
    /// those of the last StartUp call in the process, whichever instance made it.
    /// </summary>
    public class InitUpLoad
    {
        /// <summary>
        /// Owns the worker threads, with at least 1 and at most 10. Uploads are not queued on it
        /// directly but through iWorkItemsGroup.
        /// </summary>
        SmartThreadPool TaskThreadPool;
        /// <summary>
        /// Group that limits how many uploads run at once to the constructor's maxThreadCount.
        /// StartUp queues every upload here.
        /// </summary>
        IWorkItemsGroup iWorkItemsGroup;
        /// <summary>
        /// Bound once to UploadCallback in the constructor and reused by each StartUp call.
        /// </summary>
        WorkItemCallback _DWorkItemCallback;

        private string _soucePath = string.Empty;
        private string _tagetPath = string.Empty;
        /// <summary>
        /// 初始化上传构造函数（设置最大线程数）
        /// </summary>
        /// <param name="maxThreadCount"> tp最大线程数，需求上最大数是3，非特殊情况请传3</param>
        public InitUpLoad(int maxThreadCount=3)
        {
            try
            {
                InfoLog.write("11111", true);
                // The pool is created suspended, so nothing runs until Start is called below. Its
                // 10-thread ceiling also bounds the group, so a maxThreadCount above 10 gives no
                // more than 10 concurrent uploads.
                STPStartInfo startInfo = new STPStartInfo { StartSuspended = true, MaxWorkerThreads = 10, MinWorkerThreads = 1 };
                TaskThreadPool = new SmartThreadPool(startInfo);
                WIGStartInfo wigStartInfo = new WIGStartInfo { FillStateWithArgs = true };
                iWorkItemsGroup = TaskThreadPool.CreateWorkItemsGroup((int)maxThreadCount, wigStartInfo);//多线程组池，也可以理解为线程池
                ((SmartThreadPool)TaskThreadPool).Start();
                iWorkItemsGroup.Start();
                iWorkItemsGroup.WaitForIdle();

                _DWorkItemCallback = new WorkItemCallback(UploadCallback);
                InfoLog.write("22222", true);
            }
            catch (Exception ex)
            {
                // A failure is only logged. The fields stay null, so a later StartUp throws inside
                // its own try and returns its fixed failure text instead of uploading.
                InfoLog.write("InitUpLoad失败：" + ex.Message, true);
                
            }
           
        }
        

        #region FtTest方法1


        /// <summary>
        /// Runs on a pool thread with the UpLoadFile queued by StartUp as its state; any other
        /// state type leaves loadfile null and throws. Only a return of -1 counts as failure.
        /// Details come back through s_error, which becomes the work item's result and so StartUp's
        /// return value.
        /// </summary>
        object UploadCallback(object state)
        {
            UpLoadFile loadfile = state as UpLoadFile;
            string s_error = "";

            if (loadfile.UploadResouseToServer(ref s_error) != -1 )
            {
                InfoLog.write("上传成功---源文件"+_soucePath+"--目标文件--"+_tagetPath, true);
            }
            else
            {
                InfoLog.write("上传失败--"+ s_error+"/r/n---源文件" + _soucePath + "--目标文件--" + _tagetPath, true);
            }
          
            // StartUp returns this text unchanged, so an empty string means the upload reported no
            // message.
            return s_error;
        }

        /// <summary>
        ///  开机 上传方法
        /// </summary>
        /// <param name="changeProgress">上传进度条，可不传</param>
        /// <param name="Protocol">协议跟http提前拼接好</param>
        /// <param name="OssPath">存储上传文件路径，测试在ossfile</param>
        /// <param name="AddressIp">上传文件文件地址</param>
        /// <param name="perSingnatrue">上传文件签名</param>
        /// <param name="perSingnatruetime">上传文件签名时间</param>
        /// <param name="BucketName">桶名</param>
        /// <param name="OssAccessId">ossId</param>
        /// <param name="Cookiemsg">登录获得得json字符串BS端</param>
        /// <param name="sourcePath">本地资源文件夹文件的物理路径</param>
        /// <param name="tagetPath">上传到存储服务器的地址</param>
        /// <param name="useAliyunUpload">是否使用阿里云上传，传false使用自有的上传方法</param>
        /// <param name="resumeUploadWhenFailed">true</param>
        /// <param name="tryNum">试错次数默认3，不传就好</param>
        /// <param name="useOBSUpload">是否使用OBS上传，传false使用自有的上传方法</param>
        public string StartUp(ChangeProgressBar changeProgress = null, string Protocol = "http://", string OssPath = "", 
            string AddressIp = "", string perSingnatrue = "", string perSingnatruetime = "", string BucketName = "",
            string OssAccessId = "", string Cookiemsg = "", string sourcePath = "", string tagetPath = "", bool useAliyunUpload = false,
            bool resumeUploadWhenFailed = false, int tryNum = 3, bool useOBSUpload = false)
        {
            string retJson = "";
            try
            {
                // The signature and the cookie are written as *** when present and as empty when
                // not, so this log line never contains their values.
                InfoLog.write(string.Format("Protocol:{0},OssPath:{1},GobalIP:{2},perSingnatrue:{3},perSingnatruetime:{4},\r\n            BucketName:{5},OssAccessId:{6},Cookiemsg:{7},sourcePath:{8},tagetPath:{9},useAliyunUpload:{10},resumeUploadWhenFailed:{11}", Protocol, OssPath, AddressIp, string.IsNullOrEmpty(perSingnatrue) ? "" : "***", perSingnatruetime, BucketName, OssAccessId, string.IsNullOrEmpty(Cookiemsg) ? "" : "***", sourcePath, tagetPath, useAliyunUpload, resumeUploadWhenFailed), true);
                /**************************设置bs端传来的全局基本参数开始**************************/
                RibbonMain.protocol = Protocol;
                // These are static fields read by other code, for example RibbonMain.protocol in
                // every GetWebMessage request. They are set before UpLoadFile is built, and
                // concurrent callers overwrite each other's values.
                Globals.Globals.ossPath = OssPath;
                Globals.Globals.GlobalIP = AddressIp;
                Globals.Globals.BucketName = BucketName;
                Globals.Globals.OssAccessId = OssAccessId;
                // Stores the cookie text as given. GetWebMessage.ManageCookieMsg writes the same
                // static after a login reply that has a person name.
                GetWebMessage.Cookiemsg = Cookiemsg;
                UpLoadFile loadfile = new UpLoadFile(Protocol, Globals.Globals.ossPath, Globals.Globals.GlobalIP, perSingnatrue,
                   perSingnatruetime, Globals.Globals.BucketName, Globals.Globals.OssAccessId, Cookiemsg, sourcePath, tagetPath, useAliyunUpload,
                   resumeUploadWhenFailed, changeProgress,tryNum,useOBSUpload);
                InfoLog.write("进入多线程。", true);
                // Result blocks this thread until the callback finishes, so StartUp is
                // synchronous. The group's thread limit only matters when several threads call
                // StartUp at the same time. The object returned is UploadCallback's s_error.
                retJson = iWorkItemsGroup.QueueWorkItem(_DWorkItemCallback, loadfile).Result.ToString();
            }
            catch (Exception ex)
            {
                // Any exception ends here, including the null group left by a failed constructor,
                // and the caller gets the fixed failure text rather than the exception message.
                InfoLog.write("InitUpLoad失败：" + ex.Message, true);
                return "StartUp失败！";
            }
            
            return retJson;
            
        }
        #endregion
        public void Start(string path)
        {
            path = @"C:\Users\Administrator\Desktop\base64_Gzip.rar";
        }

        /// <summary>
        /// Forwards to the static UpLoadFile.ExitUpload, so the call is not tied to this instance's
        /// pool or group.
        /// </summary>
        public void ExitUpload()
        {
            Interfaces.UpLoadFile.ExitUpload();
        }





        /// <summary>
        /// Example: C:\a\tttf.rar gives the name tttf.rar, then 9F3A…E1.rar, then
        /// ResourcePath/9F/9F3A…E1.rar. An empty or null path returns an empty string.
        /// </summary>
        string GetTagetPath(string sourcePath)
        {
            string taget = "";
            if (string.IsNullOrEmpty(sourcePath))
            {
                return taget;

            }
            // Takes the text after the last backslash. A path with no backslash is used whole,
            // because LastIndexOf returns -1 and -1 + 1 is 0.
            string fullName = sourcePath.Substring(sourcePath.LastIndexOf('\\') + 1);//tttf.rar
            string fileGuid = Guid.NewGuid().ToString().ToUpper();
            // Replaces the name's stem with the upper-case GUID and keeps the extension. A name
            // with no dot makes LastIndexOf return -1, and Substring then throws.
            taget = fullName.Replace(fullName.Substring(0, fullName.LastIndexOf('.')), fileGuid);

            // The first two GUID characters, two hex digits, name a sub-folder, so targets are
            // spread over at most 256 folders.
            taget = Globals.Globals.ResourcePath + "/" + taget.Substring(0, 2) + "/" + taget;

            return taget;
        }

        /// <summary>
        /// Builds a fresh GUID-named .rar key under ResourcePath and asks the signature service for
        /// a PUT signature for that key. It returns the signature, its time and both paths in an
        /// info. Globals.ResourcePath, BucketName and ossClient must already be set. A missing or
        /// unreadable reply leaves webReturn null, and the indexing below then throws.
        /// </summary>
        info GetSingnatrue()
        {
            info  minfo = new info();
            string sourcePath = @"C:\Users\Administrator\Desktop\base64_Gzip.rar";

            string taget = GetTagetPath(sourcePath);

            string fileGuid = Guid.NewGuid().ToString().ToUpper();
            string repWordsTagetPath;
            sourcePath.Replace("新建文件夹", fileGuid);
            repWordsTagetPath = @"新建文件夹.rar";
            // The fixed placeholder name becomes <GUID>.rar, for example 9F3A…E1.rar.
            repWordsTagetPath = repWordsTagetPath.Replace("新建文件夹", fileGuid);
            OssSignatureInfo waitSubmitFileInfo = new OssSignatureInfo();
            waitSubmitFileInfo.FileName = repWordsTagetPath;
            minfo.tagetPath = Globals.Globals.ResourcePath;
            // Same layout as GetTagetPath: ResourcePath, then the first two GUID characters as a
            // folder, then the file name.
            minfo.tagetPath += "/" + repWordsTagetPath.Substring(0, 2) + "/" + repWordsTagetPath;
            // Leading newline, then /bucket/path with any leading slash of the path dropped.
            // Example: bucket b and path /res/9F/x.rar give \n/b/res/9F/x.rar.
            waitSubmitFileInfo.OssKey = string.Format("\n/{0}/{1}", Globals.Globals.BucketName, minfo.tagetPath.StartsWith("/") ? minfo.tagetPath.Substring(1) : minfo.tagetPath);
            waitSubmitFileInfo.FileId = fileGuid;
            waitSubmitFileInfo.OssSignature = string.Empty;

            //去阿里获取签名Signature
            string response = string.Empty;
            SignatureReturn webReturn=null;
            string re = "";
            // The request text holds the method lines to sign and a list of file_name/key pairs.
            // The comma after the last pair is cut before the array is closed, which keeps the
            // same build valid for any number of entries.
            string content = "{method:\"PUT\n\napplication/octet-stream\n\",signature_list:[";
            content += "{" + string.Format(@"file_name:""{0}"",key:""{1}"",", waitSubmitFileInfo.FileName, waitSubmitFileInfo.OssKey);
            content += "},";
            content = content.Substring(0, content.Length - 1);
            content += "]}";

            Globals.Globals.ossClient.get_assign(content, ref response, ref re, Globals.Globals.UseGzipSignature, Globals.Globals.UseBase64Signature);

            // The return code is not checked. Only the first signature entry is used, since a
            // single key was requested.
            GetWebMessage.GetSignatureInfos(response, ref webReturn);
            waitSubmitFileInfo.OssSignature = webReturn.SignatureList[0].SignatureDetail;
            waitSubmitFileInfo.SignatureTime = webReturn.SignatureList[0].Date_Time;

            minfo.perSingnatrue = waitSubmitFileInfo.OssSignature;
            minfo.perSingnatruetime = waitSubmitFileInfo.SignatureTime;

            minfo.sourcePath = sourcePath;
            return minfo;
        }


        #region 命令行关闭


        /// <summary>
        /// Logs in with this machine's MAC through GetCookieMessage. The error text lands in
        /// err_str, which is not returned, so callers see only a null or rejected CookieMsg.
        /// </summary>
        private CookieMsg getCookie()
        {
            //直接获取机器码
            string mac = GetMacAddressByNetworkInformation();
            string username = "demo_user";
            string password = "<PASSWORD>";
            string err_str = "";
           CookieMsg cookMsg= GetWebMessage.GetCookieMessage(username, password, mac, ref err_str);
           return cookMsg;
        }

        /// <summary>
        /// Labels each adapter from the registry and its description, keeps those that have a
        /// hardware address, and returns the MAC of the preferred adapter, or an empty string.
        /// </summary>
        private static string GetMacAddressByNetworkInformation()
        {

            //获取每一个网卡的Mac地址


            NetworkInterface[] nets = NetworkInterface.GetAllNetworkInterfaces();
            List<string> macList = new List<string>();
            foreach (NetworkInterface net in nets)
            {
                //获取网卡类型
                string netType = "未知网卡";
                // Reads the adapter's Connection key under the fixed network class path, located
                // by the adapter's Id. A missing key leaves the type unknown.
                string keyName = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + net.Id + @"\Connection";
                //读取每一个网卡的 网卡类型

                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName, false);
                if (rk != null)
                {

                    string pnpInstanceID = rk.GetValue("PnpInstanceID", "").ToString();
                    int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));

                    // A PnpInstanceID starting with PCI marks a physical card. Otherwise
                    // MediaSubType 1 marks a virtual card and 2 a wireless one, and any other
                    // value stays unknown.
                    if (pnpInstanceID.Length > 3 &&
                        pnpInstanceID.Substring(0, 3) == "PCI")
                    {
                        netType = "物理网卡";
                    }
                    else if (mediaSubType == 1)
                    {
                        netType = "虚拟网卡";
                    }
                    else if (mediaSubType == 2)
                    {
                        netType = "无线网卡";
                    }
                }
                // A description containing Virtual overrides the registry result, even for a card
                // that was marked physical.
                if (net.Description.ToString().Contains("Virtual"))
                {
                    netType = "虚拟网卡";
                }

                // Adapters whose address string is empty are skipped. Each kept entry is its type
                // label followed by the MAC as hex digits with no separators.
                if (net.GetPhysicalAddress().ToString() != "")
                {

                    macList.Add(netType + net.GetPhysicalAddress().ToString());
                }
            }
            List<string> PCILists = new List<string>();
            List<string> MACAddress = new List<string>();
            List<string> VirtualNetList = new List<string>();
            List<string> XNList = new List<string>();
            // Each entry starts with exactly one label, so it lands in exactly one list.
            for (int i = 0; i < macList.Count; i++)
            {
                if (macList[i].Contains("物理网卡"))
                {
                    PCILists.Add(macList[i]);

                }
                if (macList[i].Contains("无线网卡"))
                {
                    MACAddress.Add(macList[i]);

                }
                if (macList[i].Contains("虚拟网卡"))
                {
                    VirtualNetList.Add(macList[i]);

                }
                if (macList[i].Contains("未知网卡"))
                {
                    XNList.Add(macList[i]);
                }
            }
            List<string> allMac = new List<string>();
            // Priority is physical, then wireless, then virtual, taking the first adapter of the
            // winning type. Unknown-type adapters are never chosen, so a machine with only those
            // gets an empty string.
            if (PCILists.Count > 0)
            {
                allMac.Add(PCILists[0]);
                // TrimStart removes leading characters belonging to the label's character set. The
                // MAC digits are 0-9 and A-F, so only the label goes: 物理网卡00155D0A1B2C yields
                // 00155D0A1B2C.
                return PCILists[0].TrimStart("物理网卡".ToCharArray());
            }

                if (MACAddress.Count > 0)
            {

                allMac.Add(MACAddress[0]);
                return MACAddress[0].TrimStart("无线网卡".ToCharArray());
            }
            else if (VirtualNetList.Count > 0)
            {
                allMac.Add(VirtualNetList[0]);
                return VirtualNetList[0].TrimStart("虚拟网卡".ToCharArray());
            }
            else
            {
                //无法获取Mac地址
                return "";
            }
        }
        #endregion

    }

    /// <summary>
    /// DataMember sits on the private fields, so the JSON keys are success and token. The
    /// properties only expose them.
    /// </summary>
    [DataContract]
    public class TokenInfo
    {
        [DataMember] private bool success;
        [DataMember] private string token;

        public bool Succeded
        {
            get { return success; }
            set { success = value; }
        }

        public string Token
        {
            get { return token; }
            set { token = value; }
        }
    }
}
