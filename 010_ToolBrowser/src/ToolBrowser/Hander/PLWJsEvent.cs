/*
 * Handles requests from a CefSharp page to download, preview and open course resources, most text
 * arguments arriving Base64-encoded and decoded with StaticFunctionHelper.Base64ToStr. Downloads
 * run from DownInfo or DwsView into DownFile and then DSDownLoad.StartDown, whose listener calls
 * NotifyProce. NotifyProce updates the shared progress string strdownProce, which GetDownProce and
 * FindComputerInfo read, and raises DownFinsh when progress reaches 100. The bPPTOpen flag admits
 * one DownInfo request at a time until the download finishes, fails or ExitDown runs. strViewType
 * chooses between opening a PerViewForm on plw's thread ("1") and raising events for the host
 * ("2").
 */
using CefSharp;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ToolBrowser.CommanForm;
using ToolBrowser.ObvoTor;
using ToolBrowser.ObteRix;
using ToolBrowser.UpLoadAndDownLoad;
namespace ToolBrowser.Hander
{
	public class PLWJsEvent
	{
		public delegate void DDownFinsh(LorreLix.MutThreadDownLoadFile.DownMsg msg);

		public delegate void DPreView(string info, string type, string title, string resID);

		public delegate void PptInsertReasourceDelete(string parambase64);

		public delegate void TlwSubjectPreViewDelete(string url, string imgurl, string ResTitel);

		public delegate void dViewFile(string jsonvalue);

		/// <summary>
		/// Owning form: StartView and Evredor3DShow marshal window work onto its thread, and
		/// download errors are shown with it as the message box owner.
		/// </summary>
		public BaseForm plw;

		/// <summary>
		/// Selects the preview route: "1" opens windows in-process, "2" hands requests to
		/// PreViewEvent or TlwSubjectPreViewEvent; DownThumb and SWFAnd3DOption set it back to "1".
		/// </summary>
		public string strViewType = "1";

		/// <summary>
		/// Download progress as text: "-1" when a server download starts, the reported size up to
		/// "100" while it runs, "-2" after StartDown returns an error.
		/// </summary>
		public string strdownProce = "-1";

		public const long WS_CHILD = 1073741824L;

		public const int GWL_STYLE = -16;

		private dViewFile viewFileHandler;

		/// <summary>
		/// True while a DownInfo request is being handled; DownInfo ignores new requests until
		/// NotifyProce, an error path or ExitDown clears it.
		/// </summary>
		private bool bPPTOpen;

		private readonly object downInfoLock = new object();

		/// <summary>
		/// Called by NotifyProce for each progress message of size 100 without a null check, so it
		/// must be assigned before any download runs.
		/// </summary>
		public DDownFinsh DownFinsh;

		/// <summary>
		/// Guards strdownProce and bProce, which download threads and script callbacks touch
		/// concurrently.
		/// </summary>
		private object obj = new object();

		/// <summary>
		/// Latched true once progress reaches 100 so later messages cannot overwrite "100";
		/// DownFile clears it before each server download.
		/// </summary>
		private bool bProce;

		public string GetViewType()
		{
			return strViewType;
		}

		public string GetDownProce()
		{
			lock (obj)
			{
				return strdownProce;
			}
		}

		/// <summary>
		/// Clears the single-request flag and stops the downloader so a following DownInfo is
		/// accepted.
		/// </summary>
		public void ExitDown()
		{
			bPPTOpen = false;
			DSDownLoad.ExitDownLoad();
		}

		/// <summary>
		/// Lock-free accessors: each reads the current handler list, builds the combined or reduced
		/// list, and retries the compare-exchange if another thread replaced the field in between,
		/// so concurrent subscriptions are not lost.
		/// </summary>
		public event dViewFile ViewFileEvent
		{
			add
			{
				dViewFile dViewFile = viewFileHandler;
				dViewFile dViewFile2;
				do
				{
					dViewFile2 = dViewFile;
					dViewFile value2 = (dViewFile)Delegate.Combine(dViewFile2, value);
					dViewFile = Interlocked.CompareExchange(ref viewFileHandler, value2, dViewFile2);
				}
				while (dViewFile != dViewFile2);
			}
			remove
			{
				dViewFile dViewFile = viewFileHandler;
				dViewFile dViewFile2;
				do
				{
					dViewFile2 = dViewFile;
					dViewFile value2 = (dViewFile)Delegate.Remove(dViewFile2, value);
					dViewFile = Interlocked.CompareExchange(ref viewFileHandler, value2, dViewFile2);
				}
				while (dViewFile != dViewFile2);
			}
		}

		/// <summary>
		/// Invokes subscribers through BeginInvoke and returns without waiting for them to finish.
		/// </summary>
		public void ViewFile(string jsonvalue)
		{
		    viewFileHandler?.BeginInvoke(jsonvalue, null, null);
		}

		public void DownInfo(string type, string Base64Info, string Base64ResTitel)
		{
			try
			{
				// The lock and flag together drop a request that arrives while another is still
				// running instead of queuing it.
				lock (downInfoLock)
				{
					if (!bPPTOpen)
					{
						bPPTOpen = true;
						InfoLog.write("DownInfo 下载文件资源：" + type + "  " + Base64Info + "  " + Base64ResTitel, useLog: true);
						string fileName = StaticFunctionHelper.Base64ToStr(Base64Info);
						string title = StaticFunctionHelper.Base64ToStr(Base64ResTitel);
						// Image sets and PPT need no download: their decoded path and title go
						// straight back to the page as a dsapp.downresult message and the flag
						// clears at once. Other types keep the flag set until the download
						// finishes.
						if (type.Equals("imgset") || type.Equals("ppt"))
						{
							JObject message = new JObject();
							message.Add("method", "dsapp.downresult");
							message.Add("url", "");
							message.Add("appendparam", "");
							JArray resultList = new JArray();
							JObject resultItem = new JObject();
							resultItem.Add("path", fileName);
							resultItem.Add("title", title);
							resultItem.Add("folderpath", "");
							resultItem.Add("appendparam", "");
							resultList.Add(resultItem);
							message.Add("result", resultList);
							StaticFunctionHelper.SendMsg("dsapp.downresult", message.ToString());
							bPPTOpen = false;
						}
						else
						{
							DownFile(fileName, title, type);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Releases the single-request flag when decoding or the message send throws.
				bPPTOpen = false;
				InfoLog.write("download error" + ex.Message, useLog: true);
			}
		}

		public void DownFile(string FileName, string strResTitel, string restype, string appendparam = "")
		{
			try
			{
				// The work runs on a new thread so the caller returns at once; failures inside it
				// are logged there, while the outer catch only covers thread creation.
				Thread thread = new Thread((ThreadStart)delegate
				{
					// The first two characters name the subfolder, so names shorter than two
					// characters are rejected.
					if (FileName == null || FileName.Length < 2)
					{
						InfoLog.write("DowonFileError invalid file name:" + FileName, useLog: true);
						bPPTOpen = false;
						return;
					}
					// Example: FileName "ab12.mp4" gives folder s_MaterialPath\ab and file
					// s_MaterialPath\ab\ab12.mp4.
					string subFolder = FileName.Substring(0, 2);
					string path = SystemConfigInfo.s_MaterialPath + "\\" + subFolder;
					string filePath = path + "\\" + FileName;
					try
					{
						// Refuses names whose .. segments or rooted form would resolve outside the
						// material folder.
						if (!IsUnderFolder(SystemConfigInfo.s_MaterialPath + "\\", filePath))
						{
							InfoLog.write("DowonFileError invalid file name:" + FileName, useLog: true);
							bPPTOpen = false;
							return;
						}
						if (!Directory.Exists(path))
						{
							Directory.CreateDirectory(path);
						}
						// A local .ppt, .psd or .3ds file without a companion .dst file is deleted
						// so it is fetched again; if deletion fails the error is logged and the
						// method continues.
						if (File.Exists(filePath) && (filePath.LastIndexOf(".ppt") != -1 || filePath.LastIndexOf(".psd") != -1 || filePath.LastIndexOf(".3ds") != -1) && !File.Exists(filePath + ".dst"))
						{
							try
							{
								File.Delete(filePath);
							}
							catch (Exception ex)
							{
								InfoLog.write("Down File readOldfileError" + ex.Message + "FilePath:" + filePath, useLog: true);
								bPPTOpen = false;
							}
						}
                        
						// An existing file without a .dst companion whose name lacks ".ppt" (or
						// contains ".3ds") counts as complete: progress is set to 100 and
						// NotifyProce finishes the request without contacting the server.
						if (File.Exists(filePath) && !File.Exists(filePath + ".dst") && (!filePath.Contains(".ppt") || filePath.LastIndexOf(".3ds") != -1))
						{
							lock (obj)
							{
								strdownProce = "100";
							}
							LorreLix.MutThreadDownLoadFile.DownMsg downMsg = new LorreLix.MutThreadDownLoadFile.DownMsg();
							downMsg.size = 100L;
							downMsg.tag = filePath;
							downMsg.strfilename = strResTitel;
							downMsg.strResType = restype;
							downMsg.AppendParam = appendparam;
							NotifyProce(downMsg);
							return;
						}
					}
					catch (Exception ex2)
					{
						InfoLog.write("DowonFileError" + ex2.Message, useLog: true);
						InfoLog.write("DowonFileError" + ex2.Message, useLog: true);
						bPPTOpen = false;
						return;
					}
					string guid = Guid.NewGuid().ToString();
					DateTime st = DateTime.Now;
					string strServerPath = "";
					// Cloud mode builds the URL from s_oss_down_url and s_resource_path, otherwise
					// from s_server, s_mzresource_path and s_resource_path; both end in
					// /ab/ab12.mp4 for the example name.
					strServerPath = ((!SystemConfigInfo.s_isCloud) ? (SystemConfigInfo.s_server + SystemConfigInfo.s_mzresource_path + SystemConfigInfo.s_resource_path + "/" + subFolder + "/" + FileName) : (SystemConfigInfo.s_oss_down_url + "/" + SystemConfigInfo.s_resource_path + "/" + subFolder + "/" + FileName));
					InfoLog.write("Down File 下载  " + strServerPath, useLog: true);
					LorreLix.MutThreadDownLoadFile.DownloadProgressListener downloadProgressListener = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
					downloadProgressListener.doSendMsg = NotifyProce;
					// Progress and latch are reset before starting so the listener can report the
					// new download from scratch.
					lock (obj)
					{
						strdownProce = "-1";
					}
					bProce = false;
					string error = DSDownLoad.StartDown(strServerPath, filePath, 4, "", guid, st, downloadProgressListener, strResTitel, restype, appendparam);
					// A non-empty returned string is treated as an error: it is shown to the user,
					// progress becomes "-2" and the flag clears.
					if (!string.IsNullOrEmpty(error))
					{
						StaticFunctionHelper.MyMessageBox(error, plw);
						strdownProce = "-2";
						bPPTOpen = false;
					}
				});
				thread.Start();
			}
			catch (Exception ex)
			{
				InfoLog.write("download   InitializeError" + ex.Message, useLog: true);
			}
		}

		/// <summary>
		/// Resolves both paths to full form and compares them case-insensitively; the folder gets
		/// exactly one trailing separator, so C:\m\ does not match C:\m2\x, and C:\m\..\x resolves
		/// to C:\x and fails.
		/// </summary>
		private static bool IsUnderFolder(string folder, string path)
		{
			string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Example: messages of size 37 then 100 set progress to "37" then "100" and latch it.
		/// DownFinsh runs and the request flag clears for every size-100 message, even after the
		/// latch. A size outside Int16 range throws in Convert.ToInt16 and is only logged.
		/// </summary>
		private void NotifyProce(LorreLix.MutThreadDownLoadFile.DownMsg msg)
		{
			try
			{
				lock (obj)
				{
					if (!bProce)
					{
						strdownProce = msg.size.ToString();
						if (strdownProce == "100")
						{
							bProce = true;
						}
					}
				}
				if (Convert.ToInt16(msg.size) == 100)
				{
					DownFinsh(msg);
					bPPTOpen = false;
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("notifyProce error" + ex.Message, useLog: true);
			}
		}

		public void FindComputerInfo(IJavascriptCallback javascriptCallback)
		{
			// Starts an async delegate and returns at once; the script callback receives the
			// current progress string and is disposed after it has run.
			Task.Factory.StartNew(async delegate
			{
				using (javascriptCallback)
				{
					await javascriptCallback.ExecuteAsync(strdownProce);
				}
			});
		}

		/// <summary>
		/// Only imgset and ppt info is decoded before use; other types forward the Base64 string
		/// unchanged. View type "1" opens a window; any other value goes to PreViewEvent if the
		/// host subscribed.
		/// </summary>
		public void FunView(string type, string Base64Info, string Base64ResTitel, string resID)
		{
			try
			{
				string title = StaticFunctionHelper.Base64ToStr(Base64ResTitel);
				string decodedResID = StaticFunctionHelper.Base64ToStr(resID);
				InfoLog.write("FunView 资源浏览：" + type + "  标题 " + title + "  " + decodedResID, useLog: true);
				if (strViewType == "1")
				{
					if (type.Equals("imgset") || type.Equals("ppt"))
					{
						string info = StaticFunctionHelper.Base64ToStr(Base64Info);
						StartView(info, type, title, decodedResID);
					}
					else
					{
						StartView(Base64Info, type, title, decodedResID);
					}
				}
				else if (PreViewEvent != null)
				{
					if (type.Equals("imgset") || type.Equals("ppt"))
					{
						string info = StaticFunctionHelper.Base64ToStr(Base64Info);
						PreViewEvent(info, type, title, decodedResID);
					}
					else
					{
						PreViewEvent(Base64Info, type, title, decodedResID);
					}
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("FunView errorLog" + ex.Message, useLog: true);
			}
		}

		private void StartView(string info, string type, string title, string resID, string imgPath = "")
		{
			try
			{
				// Invoke blocks until the form has been created and shown on plw's thread.
				plw.Invoke((Action)delegate
				{
					PerViewForm lesson;
					// Image sets and PPT load info directly as the page address; other types load
					// the shared preview page and pass info to its ds.preview script.
					if (type.Equals("imgset") || type.Equals("ppt"))
					{
						lesson = new PerViewForm();
						lesson.strURL = info;
					}
					else
					{
						lesson = new PerViewForm();
						lesson.strURL = StaticParam.strPreViewURL;
						lesson.strJS = "ds.preview('" + info + "');";
					}
					lesson.strTitle = title;
					lesson.strDowninfo = resID;
					lesson.strType = type;
					lesson.OwnerWindow = plw;
					lesson.strImgPath = imgPath;
					lesson.Show();
				});
			}
			catch (Exception ex)
			{
				InfoLog.write("StartView errorLog" + ex.Message, useLog: true);
			}
		}

		public void Evredor3DShow(string type, string titleEncode, string linkUrlEncode, string imgpath)
		{
			// 2D opens the tool editor on plw's thread, which requires plw to be a
			// SubjectToolForm; 3D reports the tool back to the page; any other type is ignored.
			if (type.Equals("2D"))
			{
				if (strViewType == "1")
				{
					plw.BeginInvoke((Action)delegate
					{
						((SubjectToolForm)plw).OpenEditSubjectToolAPI(linkUrlEncode, "", titleEncode, "3dxml", imgpath);
					});
				}
				return;
			}
			if (!type.Equals("3D"))
			{
				return;
			}
			try
			{
				// The body carries method dsapp.aftercreatetools, while SendMsg is given
				// dsapp.downresult as its name.
				JObject message = new JObject();
				message.Add("method", "dsapp.aftercreatetools");
				message.Add("url", "");
				message.Add("appendparam", "");
				JArray resultList = new JArray();
				JObject resultItem = new JObject();
				resultItem.Add("path", linkUrlEncode);
				resultItem.Add("folderpath", imgpath);
				resultItem.Add("restype", "3dxml");
				resultItem.Add("title", titleEncode);
				resultItem.Add("appendparam", "");
				resultList.Add(resultItem);
				message.Add("result", resultList);
				StaticFunctionHelper.SendMsg("dsapp.downresult", message.ToString());
			}
			catch (Exception ex)
			{
				InfoLog.write("3d webbrower error" + ex.Message, useLog: true);
			}
		}

		public void Html5View(string type, string titleEncode, string linkUrlEncode)
		{
		}

		public void DwsView(string type, string Base64Info, string Base64ResTitel, string guid, string URL)
		{
			try
			{
				string info = StaticFunctionHelper.Base64ToStr(Base64Info);
				string title = StaticFunctionHelper.Base64ToStr(Base64ResTitel);
				// guid and URL are joined still encoded, separated by a newline, and travel with
				// the download as its append parameter.
				string appendParam = guid + "\n" + URL;
				// CSS and jsoncourse resources go to DownFile directly, without the single-request
				// flag that DownInfo uses.
				if (type.Equals("css"))
				{
					InfoLog.write("DwsView 下载MicDwonCss：" + type + "  " + info + "  " + title + "  " + appendParam, useLog: true);
					DownFile(info, title, type, appendParam);
				}
				else if (type.Equals("jsoncourse"))
				{
					InfoLog.write("DwsView 下载MicDwonCss：" + type + "  " + info + "  " + title + "  " + appendParam, useLog: true);
					DownFile(info, title, type, appendParam);
				}
				else
				{
					string resourceGuid = StaticFunctionHelper.Base64ToStr(guid);
					// Example: if URL decodes to S and guid to G, the address is
					// S/#/normal/resources/G/preview?match=yes, passed in the viewer's resource-ID
					// slot. View types other than "1" and "2" do nothing.
					string previewUrl = StaticFunctionHelper.Base64ToStr(URL) + "/#/normal/resources/" + resourceGuid + "/preview?match=yes";
					if (strViewType == "1")
					{
						StartView(Base64Info, type, title, previewUrl);
					}
					else if (strViewType == "2")
					{
						PreViewEvent(Base64Info, type, title, previewUrl);
					}
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("DwsView erorLog" + ex.Message, useLog: true);
			}
		}

		/// <summary>
		/// Decodes its three arguments only to log them; nothing else is done with them.
		/// </summary>
		public void SubjectTools(string url, string imgurl, string ResTitel)
		{
			try
			{
				InfoLog.write("SubjectTools URL：" + url + "  标题 " + ResTitel + "  缩略图：" + imgurl, useLog: true);
				string strJS = StaticFunctionHelper.Base64ToStr(url);
				string thumbnail = StaticFunctionHelper.Base64ToStr(imgurl);
				string title = StaticFunctionHelper.Base64ToStr(ResTitel);
				InfoLog.write("SubjectTools解码URL URL：" + strJS + "  标题 " + title + "  缩略图：" + thumbnail, useLog: true);
			}
			catch (Exception ex)
			{
				InfoLog.write("SubjectTools errorLog" + ex.Message, useLog: true);
			}
		}
		
		public event DPreView PreViewEvent;

		public event TlwSubjectPreViewDelete TlwSubjectPreViewEvent;

		public void SubjectToolsPreview(string url, string imgurl, string ResTitel)
		{
			try
			{
				InfoLog.write("SubjectToos特惠Preview URL：" + url + "  标题 " + ResTitel, useLog: true);
				string strJS = StaticFunctionHelper.Base64ToStr(url);
				StaticFunctionHelper.Base64ToStr(imgurl);
				string title = StaticFunctionHelper.Base64ToStr(ResTitel);
				InfoLog.write("解码URL SubjectToos特惠Preview：" + strJS + "  标题 " + title, useLog: true);
				// The host receives the original encoded arguments; the decodes above only feed
				// the log.
				if (strViewType.Equals("2"))
				{
					TlwSubjectPreViewEvent(url, imgurl, ResTitel);
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("SubjectTools errorLog" + ex.Message, useLog: true);
			}
		}

		public void SubjectToolsPreviewWindow(string web_json)
		{
		}

		/// <summary>
		/// Thumbnail, tool URL and title arrive Base64-encoded. View type "1" fetches the thumbnail
		/// and opens the tool; otherwise SWF tools pass info and other types the decoded tool URL
		/// to PreViewEvent, both with the still-encoded toolUrl as ID.
		/// </summary>
		public void SubToolsOption(string thumbUrl, string toolUrl, string restype, string title, string info, string optionType)
		{
			string strImgfile = StaticFunctionHelper.Base64ToStr(thumbUrl);
			string strJS = StaticFunctionHelper.Base64ToStr(toolUrl);
			string decodedTitle = StaticFunctionHelper.Base64ToStr(title);
			if (strViewType.Equals("1"))
			{
				DownThumb(strImgfile, strJS, restype, decodedTitle, info, optionType);
			}
			else
			{
				if (PreViewEvent == null)
				{
					return;
				}
				if (restype.Equals("swf", StringComparison.OrdinalIgnoreCase))
				{
					PreViewEvent(info, restype, decodedTitle, toolUrl);
				}
				else
				{
					PreViewEvent(strJS, restype, decodedTitle, toolUrl);
				}
			}
		}

		/// <summary>
		/// Runs on the caller's thread. The thumbnail name is the text after the last slash, stored
		/// under s_MaterialPath\tools; an existing file is reused without downloading.
		/// </summary>
		private void DownThumb(string thumbUrl, string toolUrl, string type, string title, string info, string optionType)
		{
			try
			{
				string thumbName = thumbUrl.Substring(thumbUrl.LastIndexOf("/") + 1);
				string toolsFolder = SystemConfigInfo.s_MaterialPath + "\\tools\\";
				string thumbPath = toolsFolder + thumbName;
				if (!IsUnderFolder(toolsFolder, thumbPath))
				{
					InfoLog.write("SubjectToosFileError invalid thumb name:" + thumbName, useLog: true);
					return;
				}
				try
				{
					if (!Directory.Exists(toolsFolder))
					{
						Directory.CreateDirectory(toolsFolder);
					}
					if (File.Exists(thumbPath))
					{
						strViewType = "1";
						SWFAnd3DOption(info, type, title, toolUrl, thumbPath, optionType);
						return;
					}
				}
				catch (Exception ex)
				{
					InfoLog.write("SubjectToosDownoladThumb Folder error:" + ex.Message, useLog: true);
					InfoLog.write("SubjectToosFileError" + ex.Message, useLog: true);
				}

				string guid = Guid.NewGuid().ToString();
				DateTime st = DateTime.Now;

				InfoLog.write("Down File 下载  " + thumbUrl, useLog: true);
				LorreLix.MutThreadDownLoadFile.DownloadProgressListener downloadProgressListener = new LorreLix.MutThreadDownLoadFile.DownloadProgressListener();
				// The listener reports through NotifyProce, so thumbnail progress shares
				// strdownProce, the latch and DownFinsh with resource downloads.
				downloadProgressListener.doSendMsg = NotifyProce;
				string error = DSDownLoad.StartDown(thumbUrl, thumbPath, 4, "", guid, st, downloadProgressListener, title, type, "");
				if (!string.IsNullOrEmpty(error))
				{
					StaticFunctionHelper.MyMessageBox(error, plw);
					return;
				}
				// Reached only when StartDown returned no error.
				SWFAnd3DOption(info, type, title, toolUrl, thumbPath, optionType);
			}
			catch (Exception ex2)
			{
				InfoLog.write("Subjcet Tools DowonError" + ex2.Message, useLog: true);
			}
		}

		/// <summary>
		/// SWF tools open in a viewer window for 2D or are reported to the page as a
		/// dsapp.downresult item for 3D; 3dxml tools go to Evredor3DShow with the option type as
		/// its 2D/3D selector. Other combinations do nothing.
		/// </summary>
		private void SWFAnd3DOption(string info, string restype, string title, string toolUrl, string imgfile, string optionType)
		{
			if (restype.Equals("swf"))
			{
				if (optionType.Equals("2D"))
				{
					StartView(info, restype, title, toolUrl, imgfile);
				}
				else if (optionType.Equals("3D"))
				{
					JObject message = new JObject();
					message.Add("method", "dsapp.downresult");
					message.Add("url", "");
					message.Add("appendparam", "");
					JArray resultList = new JArray();
					JObject resultItem = new JObject();
					resultItem.Add("path", toolUrl);
					resultItem.Add("folderpath", imgfile);
					resultItem.Add("restype", restype);
					resultItem.Add("title", "");
					resultItem.Add("appendparam", "");
					resultList.Add(resultItem);
					message.Add("result", resultList);
					StaticFunctionHelper.SendMsg("dsapp.downresult", message.ToString());
				}
			}
			else if (restype.Equals("3dxml"))
			{
				strViewType = "1";
				Evredor3DShow(optionType, title, toolUrl, imgfile);
			}
		}

		/// <summary>
		/// Returns "0" only for a resource other than ppt, psd and 3ds whose local file exists
		/// without a .dst companion; every other case returns "1". filiGUID needs at least two
		/// characters for the subfolder, or Substring throws.
		/// </summary>
		public string IsShowPrece(string filiGUID, string resType)
		{
			string result = "1";
			if (resType.Equals("ppt") || resType.Equals("psd") || resType.Equals("3ds"))
			{
				result = "1";
			}
			else
			{
				string subFolder = filiGUID.Substring(0, 2);
				string filePath = SystemConfigInfo.s_MaterialPath + "\\" + subFolder + "\\" + filiGUID;
				string path = filePath + ".dst";
				if (File.Exists(filePath) && File.Exists(path))
				{
					result = "1";
				}
				else if (!File.Exists(filePath))
				{
					result = "1";
				}
				else if (File.Exists(filePath) && !File.Exists(path))
				{
					result = "0";
				}
			}
			return result;
		}

		public event PptInsertReasourceDelete pptInsertReasourceEvent;

		/// <summary>
		/// Raises the event without a null check, so a subscriber must be attached before this is
		/// called.
		/// </summary>
		public void PptInsertReasource(string parambase64)
		{
			pptInsertReasourceEvent(parambase64);
		}
	}
}
