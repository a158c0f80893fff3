/*
 * Command-line uploader that checks seven arguments and reads an XML config listing files or
 * directories. It builds one UploadInfo per file, fetches storage credentials and path prefixes
 * from the server, then uploads each file with retries while printing progress percentages to
 * standard output. The steps run strictly in order: host parsing, CalvaLin setup with a cookie,
 * config expansion, GetWebMessageEx.GetOssInfo, target-key assignment, then the upload loop. The
 * CalvaLin instance carries state shared across these steps: allsize is summed before any upload
 * starts, and sumfilesize and cursize grow as files finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TaldeVia.Utils;
using System.Xml.Linq;
using TaldeVia.Entities;
using WindowsFormsUpload.Interfaces;

namespace TaldeVia
{
    class Program
    {
        /// <summary>
        /// Returns 1 for a wrong argument count, 3 for a missing config and 9 for an empty parsed
        /// host. After a caught exception it returns whatever method_ret was last set to, which
        /// stays 0 if the throw did not set it.
        /// </summary>
        static int Main(string[] args)
        {
            //args[0]：person_id
            //args[1]：identity
            //args[2]：token 
            //args[3]：cloud server
            //args[4]：oss server
            //args[5]：configPath
            //args[6]：0/1
            //USAGE: DsOBSUpload.exe person_id identity token cloudServer ossServer configPath 0


            #region 变量定义、初始化
            int method_ret = 0;

            string usePersonid = string.Empty;
            string useIdentity = string.Empty;
            string useToken = string.Empty;

            string cookieInfo = string.Empty;
            string webInfoURL = string.Empty;
            string uploadHost = string.Empty;
            string uploadAccessKeyID = string.Empty;
            string uploadAccessKeySecret = string.Empty;
            string uploadObject = string.Empty;
            string fileUrl = string.Empty;
            string pathSeparate = string.Empty;
            string hookUrl = string.Empty;
            string timeout = string.Empty;
            string errMsg = string.Empty;
            
            // Holds every file to upload in config order; a directory entry appends several items,
            // and the later loops assign keys and upload in this same order.
            List<UploadInfo> uploadInfoList = new List<UploadInfo>();
            int successUploadCount = 0;
            int FileCount = 0;
      
            string domain = string.Empty;
            #endregion


            // Exactly seven arguments are required; any other count prints 101 and returns 1
            // before any file is read.
            if (args.Length != 7)
            {
                InfoLog.Write("TaldeVia错误的参数个数!" + args.Length, true);
                Console.WriteLine("101");
                return 1;
            }
            string usePersonid_id = args[0];
            string useIdentity_id = args[1];
            string useToken_id = args[2];
            string webInfoURL_id = args[3];
            string uploadHost_id = args[4];
            string cfgPath = args[5];
            string fileType = args[6];

            // A missing config prints 103 and returns 3.
            if (!File.Exists(cfgPath))
            {
                InfoLog.Write("TaldeVia配置文件不存在: " + cfgPath, true);
                Console.WriteLine("103");
                return 3;
            }

            InfoLog.Write("person_id: " + usePersonid_id,false);
            InfoLog.Write("identity: " + useIdentity_id, false);
            // The token value is replaced with a mask in the log, unlike the other arguments.
            InfoLog.Write("token: ******", false);
            InfoLog.Write("cloudServer: " + webInfoURL_id, false);
            InfoLog.Write("ossServer: " + uploadHost_id, false);
            InfoLog.Write("configPath: " + cfgPath, false);
            InfoLog.Write("fileType: " + fileType, false);

            usePersonid = usePersonid_id;
            useIdentity = useIdentity_id;
            useToken = useToken_id;
            webInfoURL = webInfoURL_id;
            uploadHost = uploadHost_id;

            // CalvaLin
            CalvaLin dsObs = null;

            uploadHost = uploadHost_id.Substring(uploadHost_id.IndexOf(".") + 1);
            if (string.IsNullOrEmpty(uploadHost))
            {
                InfoLog.Write("您传递的云存储域名不正常: " + uploadHost_id, false);
                Console.WriteLine("104");
                return (int)EnumErrorCode.ErrorOssDomainNameWrong;
            }
            try
            {
                // The constructor receives the after-first-dot form, while uploadHost itself is
                // reassigned just below.
                dsObs = new CalvaLin(uploadHost, webInfoURL, false);

                if (uploadHost_id.StartsWith("http://"))
                {
                    uploadHost = uploadHost_id.Substring("http://".Length);
                }
                else
                {
                    uploadHost = uploadHost_id;
                }

                int t = uploadHost.IndexOf(".");
                // A missing dot here prints 104, then the catch also prints 105, and the method
                // returns 9.
                if (t == -1)
                {
                    Console.WriteLine("104");
                    method_ret = (int)EnumErrorCode.ErrorOssDomainNameWrong;
                    throw new Exception("您传递的云存储域名不正常: " + uploadHost_id);
                }

                uploadHost = uploadHost.Substring(0, t);


                // The cookie has the form "person_id=…;identity_id=…;token=…" and must be set
                // before GetOssInfo, which reads dsObs.CookieInfo.
                cookieInfo = "person_id=" + usePersonid + ";identity_id=" + useIdentity + ";token=" + useToken;
                dsObs.CookieInfo = cookieInfo;

                // Each direct "file" child of the config root needs filepath and fileguid
                // attributes; a missing attribute makes .Value throw, and the run ends in the
                // catch.
                XElement xe = XElement.Load(cfgPath);
                IEnumerable<XElement> FList =
                xe.Elements("file").Select(FInfo => FInfo);
                foreach (XElement oneInfo in FList)
                {
                    string filepath = oneInfo.Attribute("filepath").Value;
                    string fileguid = oneInfo.Attribute("fileguid").Value;
                    EnumUploadType uploadType;

                    // A path that is neither an existing file nor a directory stops the whole run
                    // with code 3 rather than skipping the entry.
                    if (File.Exists(filepath))
                    {
                        uploadType = EnumUploadType.UploadTypeFile;
                    }
                    else if (Directory.Exists(filepath))
                    {
                        uploadType = EnumUploadType.UploadTypeDirectory;
                    }
                    else
                    {
                        method_ret = (int)EnumErrorCode.ErrorFileNotExists;
                        throw new Exception("文件不存在" + filepath);
                    }

                    switch (uploadType)
                    {
                        case EnumUploadType.UploadTypeFile:
                            {
                                UploadInfo uploadInfo = new UploadInfo();
                                uploadInfo.FilePath = filepath;
                                uploadInfo.fileMD5 = MD5Util.GetMD5(uploadInfo.FilePath, 1);
                                uploadInfo.SourceObject = uploadInfo.FilePath;

                                System.IO.FileInfo fileinfo = new System.IO.FileInfo(filepath);
                                // allsize is summed for every file before any upload, so the
                                // progress percentage has a fixed denominator.
                                dsObs.allsize = dsObs.allsize + fileinfo.Length;

                                // The name is the text after the last backslash; with no
                                // backslash, LastIndexOf is -1 and the whole path is kept.
                                uploadInfo.FileName = filepath.Substring(filepath.LastIndexOf(@"\") + 1);

                                // fileType "0" records the extension, e.g. C:\a\b.docx gives
                                // "docx"; any other value labels the entry "thumb".
                                if (fileType == "0")
                                {
                                    uploadInfo.ResourceExtendType = filepath.Substring(filepath.LastIndexOf(".") + 1);
                                }
                                else
                                {
                                    uploadInfo.ResourceExtendType = "thumb";
                                }

                                // The key built from this guid needs at least two characters:
                                // "ab12cd" gives UploadKey "ab/ab12cd", and a shorter guid makes
                                // Substring throw into the catch.
                                uploadInfo.Id = fileguid;
                                uploadInfo.Signature = string.Empty;
                                uploadInfo.SignatureTime = string.Empty;
                                uploadInfo.UploadFailMessage = string.Empty;
                                //上传到oss的Key由Id前两位和Id组成
                                uploadInfo.UploadKey =uploadInfo.Id.Substring(0,2)+"/"+uploadInfo.Id;
                                uploadInfo.UploadSucceded = false;
                                uploadInfo.OssFileName = uploadInfo.Id;

                                uploadInfoList.Add(uploadInfo);

                                FileCount++;
                                InfoLog.Write("准备上传文件: " + filepath + ",完成!",false);
                            }
                            break;
                        case EnumUploadType.UploadTypeDirectory:
                            // The list count is recorded before expansion, so only this
                            // directory's newly appended entries are added to allsize.
                            int dirStart = uploadInfoList.Count;
                            // GetUploadInfos appends entries and raises FileCount through ref; any
                            // non-success result becomes code 5.
                            if (UploadInfoUtil.GetUploadInfos(filepath, ref uploadInfoList, ref FileCount, ref errMsg, fileguid, "") != (int)EnumErrorCode.ErrorSucc)
                            {
                                method_ret = (int)(EnumErrorCode.ErrorOther);
                                throw new Exception("GetUploadInfos: " + filepath + ", errMsg:" + errMsg);
                            }
                            foreach (UploadInfo dirInfo in uploadInfoList.Skip(dirStart))
                            {
                                dsObs.allsize = dsObs.allsize + new System.IO.FileInfo(dirInfo.FilePath).Length;
                            }

                            break;
                    }
                }

                // A config with no "file" elements leaves FileCount at 0 and ends with code 8.
                if (FileCount == 0)
                {
                    method_ret = (int)(EnumErrorCode.ErrorConfigFileContentIsNull);
                    throw new Exception("配置文件为空！");
                }

                // uploadHost is passed by ref, so the bucket name used below is whatever it holds
                // after this call.
                if (GetWebMessageEx.GetOssInfo(dsObs.ObsInfoURL, dsObs.CookieInfo, ref domain, ref uploadHost, ref uploadAccessKeyID, ref uploadAccessKeySecret, ref fileUrl, ref hookUrl, ref pathSeparate, ref uploadObject, ref timeout, ref errMsg) != (int)EnumErrorCode.ErrorSucc)
                {
                    method_ret = (int)(EnumErrorCode.ErrorGetOssInfoFail);
                    throw new Exception("获取服务器路径、阿里云存储信息出错,请确认!");
                }
                else if (string.IsNullOrEmpty(uploadAccessKeyID) || string.IsNullOrEmpty(uploadAccessKeySecret) || string.IsNullOrEmpty(fileUrl) || string.IsNullOrEmpty(hookUrl) || string.IsNullOrEmpty(pathSeparate) || string.IsNullOrEmpty(uploadObject))
                {
                    // A success result is not enough: six of the returned strings must be
                    // non-empty, or the run ends with code 11. domain and timeout are not checked.
                    method_ret = (int)(EnumErrorCode.ErrorGetOssInfoIsNull);
                    throw new Exception("获取服务器路径、阿里云存储信息出错信息为空,请确认!");
                }
                dsObs.OBSBucketName = uploadHost;
                dsObs.OBSAccessKeyId = uploadAccessKeyID;

                dsObs.SuccGetInfo = true;

                // The target is prefix + "/" + UploadKey, with a leading slash on the prefix
                // dropped and no doubled slash, e.g. "/docs" gives "docs/ab/ab12cd". fileType "0"
                // takes pathSeparate as the prefix and "1" takes uploadObject; only these two
                // values assign TargetObject.
                if (fileType == "0")
                {
                    foreach (UploadInfo uploadInfo in uploadInfoList)
                    {
                        uploadInfo.TargetObject = string.Format("{0}{1}{2}", pathSeparate.StartsWith("/") ? pathSeparate.Substring(1) : pathSeparate, pathSeparate.EndsWith("/") ? "" : "/", uploadInfo.UploadKey);
                        // With bucket "bucket" this gives "\n/bucket/docs/ab/ab12cd".
                        uploadInfo.OssKey = string.Format("\n/{0}/{1}", dsObs.OBSBucketName, uploadInfo.TargetObject);
                    }
                }

                if (fileType == "1")
                {
                    foreach (UploadInfo uploadInfo in uploadInfoList)
                    {
                        uploadInfo.TargetObject = string.Format("{0}{1}{2}", uploadObject.StartsWith("/") ? uploadObject.Substring(1) : uploadObject, uploadObject.EndsWith("/") ? "" : "/", uploadInfo.UploadKey);
                        uploadInfo.OssKey = string.Format("\n/{0}/{1}", dsObs.OBSBucketName, uploadInfo.TargetObject);
                    }
                }

                long tmplongtime = 0;
                // A timeout that is not a number, or is below 1, falls back to 100.
                if (!long.TryParse(timeout, out tmplongtime))
                {
                    tmplongtime = 100;
                }
                if(tmplongtime < 1)
                {
                    tmplongtime = 100;
                }


                Int32 progress = 0;

                // Progress lines are right-aligned to three characters, starting at "  0".
                Console.WriteLine(string.Format("{0,3}", progress));
                foreach (UploadInfo uploadInfo in uploadInfoList)
                {
                    InfoLog.Write("TargetObject:" + uploadInfo.TargetObject,false);
                    System.IO.FileInfo fileinfo = new System.IO.FileInfo(uploadInfo.FilePath);
                    dsObs.sumfilesize = dsObs.sumfilesize + fileinfo.Length;

                    InfoLog.Write("开始上传文件:" + uploadInfo.SourceObject + "  " + uploadInfo.TargetObject, false);

                    // Each file gets up to three attempts and the first success breaks out. A
                    // third failure sets code 16 and abandons the remaining files; errMsg then
                    // holds the last attempt's message.
                    int tryCount = 3;
                    for (int i = tryCount; i > 0; i--)
                    {
                        if (!dsObs.uploadFile(uploadInfo.SourceObject, uploadInfo.TargetObject, ref errMsg, "", ""))
                        {
                            if (i == 1)
                            {
                                method_ret = (int)(EnumErrorCode.ErrorUploadAliyunFailed);
                                throw new Exception("上传文件到阿里云出错, sourceObject: " + uploadInfo.SourceObject + "_targetObject: " + uploadInfo.TargetObject + "_errMsg: " + errMsg);
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    uploadInfo.UploadSucceded = true;
                    successUploadCount++;

                    InfoLog.Write("成功上传文件:" + uploadInfo.SourceObject, false);

                    dsObs.cursize = dsObs.sumfilesize;
                    
                    // The percentage uses integer division, e.g. 3000 of 10000 bytes prints " 30";
                    // a zero total prints 100.
                    Console.WriteLine(string.Format("{0,3}", dsObs.allsize > 0 ? dsObs.cursize * 100 / dsObs.allsize : 100));
                    InfoLog.Write("已上传:" + dsObs.cursize + " 总大小:" + dsObs.allsize,false);
                }
                InfoLog.Write("上传完成---正常", false);
                // Success ends the process here with exit code 400, so the return below is reached
                // only after the catch.
                Environment.Exit(400);
            }
            catch (Exception e)
            {
                InfoLog.Write(e.Message, false);
                // Any exception in the try lands here; it is logged, then 105 is printed.
                Console.WriteLine("105");
            }

            return method_ret;
        }
    }
}
