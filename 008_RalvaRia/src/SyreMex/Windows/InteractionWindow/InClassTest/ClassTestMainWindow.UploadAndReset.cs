/*
 * Uploads students' in-class test answers and returns the test window to its idle state. For a
 * subjective answer, UpLoadZhuGuanAnws gets an OSS PUT signature from GetSingnatrue and uploads
 * the picture. It then registers the file as a resource and, only if that succeeds, puts the
 * returned ids into the objective payload and hands it to UpLoadKeGuanAnws for the final POST.
 * ResetData, ResetProgress and HideWindow rebuild the per-student panels from SysInfoData's
 * student list, and TimerUp publishes statistics over MQTT when the countdown ends. Failures are
 * written to InfoLog, and none reaches the caller as a return value.
 */
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using WindowsFormsUpload.Interfaces;
using SignatureReturn = WindowsFormsUpload.Interfaces.SignatureReturn;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
	/// <summary>
	/// ClassTestMainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class ClassTestMainWindow : Window
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpLoadKeGuanAnws(object obj)
		{
			string[] eobj = obj as string[];
			string url = "";
			StringBuilder inputParm = new StringBuilder();
			string res = "";
			string res_msg = "";
			string outputParm = "";
			try
			{
				string picArray = eobj[0];
				string hebingAnws = eobj[1];
				string select_type = eobj[2];
				string onlyone_submit = eobj[3];
				inputParm.Append("{\"StudentResource\":\"" + picArray + "\",");
				inputParm.Append("\"StudentAnswer\":\"" + hebingAnws + "\",");
				inputParm.Append("\"ClassId\":\"\",");
				inputParm.Append("\"SubjectId\":\"\",");
				inputParm.Append("\"SelectType\":\"" + select_type + "\",");
				inputParm.Append("\"OnlyOneSubmit\":\"" + onlyone_submit + "\"}");
				outputParm = inputParm.ToString();
				url = ObvoTor.SystemConfigInfo.s_server + "/DS_CustomCorrect/ReceiveStudentAnswer";
				// POST with a 10 second timeout; a nonzero return is logged, but res is still
				// examined below.
				int iret = WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(url, ObvoTor.UserInfo.s_cookie_message, ref res, ref res_msg, "POST", outputParm, false, 10 * 1000, "utf-8", "");
				if (iret != 0)
				{
					InfoLog.write("UploadKeGuanAnws:" + res_msg + "::" + url + "::" + outputParm + "::" + res, true);
				}
				if (string.IsNullOrEmpty(res))
				{
					res_msg = string.Format("没有获取到数据!");
					InfoLog.write("UploadKeGuanAnws:" + res_msg + "::" + url + "::" + outputParm + "::" + res, true);
				}
				else
				{
					// A reply without a boolean "success" field throws here and ends in the catch;
					// the outcome is only logged, never returned.
					bool iSuccess = (bool)((JObject)JsonConvert.DeserializeObject(res))["success"];
					if (iSuccess == false)
					{
						res_msg = "UploadKeGuan服务端返回数据失败";
						InfoLog.write("UploadKeGuanAnws:" + res_msg + "::" + url + "::" + outputParm + "::" + res, true);
					}
				}
			}
			catch (Exception er)
			{
				InfoLog.write("UploadKeGuanAnws:" + er.Message + "\r\n" + er.StackTrace, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpLoadZhuGuanAnws(object obj)
		{
			string[] eobj = obj as string[];
			if (eobj.Length == 0)
			{
				InfoLog.write("UpLoadZhuGuanAnws:没有上传数据", true);
				return;
			}
			try
			{
				string picpath = eobj[0];
				string filename = eobj[1];
				string nobound = eobj[2];
				string res = "";
				// The storage path is the key GetSingnatrue signs: the resource path, then a folder
				// named by the first two characters of filename, so filename must be at least two
				// characters or Substring throws and the catch only logs.
				string filepath = ObvoTor.SystemConfigInfo.s_resource_path + @"\" + filename.Substring(0, 2) + @"\" + filename + @"\" + nobound;
				string bodystr = filename + @"\" + nobound;
				// bodystr starts with filename, so GetSingnatrue takes the same two-character
				// folder and builds an OssKey matching filepath; e.g. filename "ab12", nobound
				// "x.png" gives "...\ab\ab12\x.png" in both.
				OssSignatureInfo info = GetSingnatrue(bodystr, filename);
				string ossUrl = ObvoTor.SystemConfigInfo.s_oss_url;
				if (ossUrl.Contains("//"))
				{
					ossUrl = ossUrl.Substring(ossUrl.IndexOf("//") + 2);
				}
				string dev_server = ObvoTor.SystemConfigInfo.s_server;
				if (dev_server.Contains("//"))
				{
					dev_server = dev_server.Substring(dev_server.IndexOf("//") + 2);
				}
				// Any non-empty return is treated as error text and logged; only an empty string
				// leads on to registering the resource.
				res = UpLoadAndDownLoad.DSFileUp.StartUp(null, ObvoTor.SystemConfigInfo.s_prococol, ossUrl, dev_server, info.OssSignature, info.SignatureTime, ObvoTor.SystemConfigInfo.s_bucket_name, ObvoTor.SystemConfigInfo.s_accesskey_id, ObvoTor.UserInfo.s_cookie_message, picpath, filepath, ObvoTor.SystemConfigInfo.s_isCloud, false, 3);
				if (!string.IsNullOrEmpty(res))
				{
					this.Dispatcher.BeginInvoke(
						 DispatcherPriority.Normal,
							new ThreadStart(delegate
							{
							}
						 ));
					InfoLog.write("UpLoadZhuGuanAnws:" + res, true);
				}
				else
				{
					string provider_server = ObvoTor.SystemConfigInfo.s_server + "/DS_InteractiveTeaching/UploadStudentAnswer";

					StringBuilder inputParm = new StringBuilder();
					string res_msg = "";
					// The file GUID and the person name are sent as Base64 of their UTF-8 bytes,
					// and BindGuid is the GUID upper-cased.
					inputParm.Append("{\"StudentResourse\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(filename)).Replace("\r\n", "") + "\",");
					inputParm.Append("\"FileName\":\"" + "1.png" + "\",");
					inputParm.Append("\"BindGuid\":\"" + filename.ToUpper() + "\",");
					inputParm.Append("\"NoBindGuid\":\"" + nobound + "\",");
					inputParm.Append("\"Sign\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(ObvoTor.UserInfo.s_person_name)).Replace("\r\n", "") + "\",");
					inputParm.Append("\"IdentityId\":\"" + ObvoTor.UserInfo.s_person_id + "\",");
					inputParm.Append("\"RoleName\":\"" + ObvoTor.UserInfo.s_identity_id + "\",");
					inputParm.Append("\"ResourceNum\":\"1\",");
					inputParm.Append("\"ResourceType\":\"4\"}");
					string outputParm = inputParm.ToString();
					inputParm.Clear();
					int iret = WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(provider_server, ObvoTor.UserInfo.s_cookie_message, ref res, ref res_msg, "POST", outputParm, false, 10 * 1000, "utf-8", "");
					if (iret != 0)
					{
						InfoLog.write("UpLoadZhuGuanAnws:" + res_msg + "::" + provider_server + "::" + outputParm + "::" + res, true);
					}
					else
					{
						if (string.IsNullOrEmpty(res))
						{
							res_msg = string.Format("没有获取到数据!");
							InfoLog.write("UpLoadZhuGuanAnws:" + res_msg + "::" + provider_server + "::" + outputParm + "::" + res, true);
						}
						else
						{
							// The parsed result is written into the parameter obj; eobj still
							// holds the original array, so items 3–6 read below are unaffected.
							int nRes = WindowsFormsUpload.Utils.SerializeUtils.Serialize(res.Trim(), typeof(InsertResourceResult), ref obj, ref res_msg);
							if (nRes != 0)
							{
								InfoLog.write("UpLoadZhuGuanAnws:" + provider_server + "::" + outputParm + "::" + res, true);
							}
							else
							{
								InsertResourceResult returnInfo = obj as InsertResourceResult;
								if (returnInfo == null)
								{
									res_msg = string.Format("没有获取到数据!");
									InfoLog.write("UpLoadZhuGuanAnws:" + "返回的结果为null", true);
								}
								else
								{
									if (returnInfo.Success != true)
									{
										InfoLog.write("UpLoadZhuGuanAnws:" + returnInfo.Success.ToString() + "::" + provider_server + "::" + outputParm + "::" + res, true);
										res_msg = string.Format("没有获取到数据!");
									}
									else
									{
										// Needs at least seven items; a shorter array throws here
										// after the file was already uploaded and registered, and
										// is only logged.
										string addinfo = eobj[3];
										string hebingAnws = eobj[4];
										string select_type = eobj[5];
										string onlyone_submit = eobj[6];

										string infoKey = "StudentResourse\":\"";
										string idKey = "\"ResourceInfoId\":\"";

										// Prefixes every StudentResourse and ResourceInfoId value
										// in the payload with the returned id and "_"; e.g.
										// "StudentResourse":"p1" with ResourceIdInt 57 becomes
										// "StudentResourse":"57_p1". If a key is absent, the text
										// stays unchanged.
										onlyone_submit = onlyone_submit.Replace(infoKey, "StudentResourse\":\"" + returnInfo.ResourceIdInt + "_");
										onlyone_submit = onlyone_submit.Replace(idKey, "\"ResourceInfoId\":\"" + returnInfo.ResourceInfoId + "_");

										string[] eobj2 = new string[] { addinfo, hebingAnws, select_type, onlyone_submit };
										UpLoadKeGuanAnws(eobj2);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception er)
			{
				InfoLog.write("UpLoadZhuGuanAnws:" + er.Message + "\r\n" + er.StackTrace, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private OssSignatureInfo GetSingnatrue(string filename, string fileGUID)
		{
			string noboundname = filename;
			OssSignatureInfo res = new OssSignatureInfo();
			res.FileName = noboundname;
			string server_path = ObvoTor.SystemConfigInfo.s_resource_path;
			try
			{
				server_path = server_path + @"\" + noboundname.Substring(0, 2) + @"\" + noboundname;
				// The leading backslash is stripped so the key is "/bucket" directly followed by
				// the path.
				res.OssKey = string.Format("/{0}{1}", ObvoTor.SystemConfigInfo.s_bucket_name, server_path.StartsWith(@"\") ? server_path.Substring(1) : server_path);
				res.FileId = fileGUID;
				res.OssSignature = string.Empty;
				string result = string.Empty;
				SignatureReturn sRes = null;
				string res_msg = "";
				string url = "/AcquireOssInfo.ashx?CompanyId=";
				// The trailing comma is appended and then cut off by the Substring, so the array
				// ends up with exactly one signature request.
				url = url + "&Body={\"SignatureArr\":[" + string.Format("{{\"FileName\":\"{0}\",\"OssKey\":\"{1}\",\"type\":\"PUT\",\"ContentType\":\"\"}}", res.FileName, res.OssKey) + ",";
				url = url.Substring(0, url.Length - 1);
				url += "]}";
				int res2 = WebUtil.get_assign(url, ref result, ref res_msg, true, false);
				if (res2 != 0)
				{
					// Failure is only logged; the next step still runs, and a null sRes makes the
					// indexing below throw into the catch.
					InfoLog.write("获取oss签名失败[1]", true);
				}
				res2 = WindowsFormsUpload.Interface.GetWebMessage.GetSignatureInfos(result, ref sRes);
				if (res2 != 0)
				{
					InfoLog.write("获取oss签名失败[2]", true);
				}
				res.OssSignature = sRes.SignatureList[0].SignatureDetail;
				res.SignatureTime = sRes.SignatureList[0].Date_Time;
			}
			catch (Exception er)
			{
				InfoLog.write("get_SignatureServer:" + er.Message + "\r\n" + er.StackTrace, true);
			}
			return res;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetData()
		{
			try
			{
				m_delayTimer.Stop();
				m_NeedSendOnceMsg = false;
				m_titleblock.Text = Title;
				m_startbtn.IsEnabled = true;
				m_count = 0;
				m_listbox.SelectedIndex = 0;
				m_selected_type = 0;
				m_progressgird.Visibility = Visibility.Collapsed;
				m_listbox.Visibility = Visibility.Collapsed;
				m_startbtn.Visibility = Visibility.Visible;
				m_closeansbtn.Visibility = Visibility.Collapsed;
				popAbout.IsOpen = false;
				m_classAnswerInfo.DisPose();
				m_pagepanel.Visibility = Visibility.Collapsed;
				m_resetbtn.Visibility = Visibility.Collapsed;
				m_closeansbtn.Visibility = Visibility.Collapsed;
				m_staticbtn.Visibility = Visibility.Collapsed;
				TopUploadsList.Clear();
				m_classAnswerInfo.CorrectAns.Clear();
				m_classAnswerInfo.QuestionDataList.Clear();
				m_subpiclist.Clear();
				m_scr.ScrollToTop();
				ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";

				if (ManageWindows.m_staticmanagewindows.m_timerWindow.Visibility == Visibility.Visible)
				{
					// Closes the timer window through its own close-button handler, passing null
					// sender and arguments.
					ManageWindows.m_staticmanagewindows.m_timerWindow.OnMouseClickCloseBtn(null, null);
				}
				// Resets the subject that ReceviedPicDone passes to UploadInfo.
				m_subject = 3;
				m_sraf = null;
				m_stupanel1.Children.Clear();
				m_stupanel2.Children.Clear();
				// m_stupanel1 holds the not-submitted students and m_stupanel2 the submitted ones,
				// as the labels in ResetProgress show.
				foreach (var node in SysInfoData.m_staticsysinfodata.m_allstulist)
				{
					StuNameAndTimeItem nameitem = new StuNameAndTimeItem()
					{
						StuName = node.Student_Name,
						StuTime = "--",
						Margin = new Thickness(0, 0, 14, 14)
					};
					m_stupanel1.Children.Add(nameitem);
				}
				ClassroomTestHWBRecTool.m_CTHWBRTool.CleanAllWriteData();
			}
			catch (Exception er)
			{
				InfoLog.write("ClassTestMainWindow_重置数据_ResetData" + er.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetData()
		{
			try
			{
				this.Dispatcher.Invoke((Action)(() =>
				{
				}));
			}
			catch (Exception er)
			{
				m_startbtn.IsEnabled = true;
				InfoLog.write("堂堂测打开报错_SetData:" + er.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetProgress()
		{
			try
			{
				m_personprogress.Value = 0;
				m_personprogress.Maximum = SysInfoData.m_staticsysinfodata.m_allstulist.Count;
				m_personblock.Text = "0/" + SysInfoData.m_staticsysinfodata.m_allstulist.Count;
				m_count = 0;
				m_stupanel1.Children.Clear();
				m_stupanel2.Children.Clear();
				foreach (var node in SysInfoData.m_staticsysinfodata.m_allstulist)
				{
					StuNameAndTimeItem nameitem = new StuNameAndTimeItem()
					{
						StuName = node.Student_Name,
						StuTime = "--",
						Margin = new Thickness(0, 0, 14, 14)
					};
					m_stupanel1.Children.Add(nameitem);
				}
				text1.Text = "未提交（" + m_stupanel1.Children.Count + "人）";
				text2.Text = "已提交（" + m_stupanel2.Children.Count + "人）";
			}
			catch (Exception)
			{

			}
		}

		//计时结束时触发事件
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TimerWindow_CountdownOverBtnEvent()
		{
			// Runs synchronously on the UI thread; the question number is 1-based, so
			// SelectedIndex 0 shows question 1.
			this.Dispatcher.Invoke((Action)(() =>
			{
				m_titleblock.Text = "以下为第" + (m_listbox.SelectedIndex + 1) + "题批量点评";
				m_closeansbtn.Visibility = manyQuestionStatic.Visibility = Visibility.Visible;
				// Hidden, unlike Collapsed, keeps the controls' layout space.
				m_startbtn.Visibility = handwritemanyQuestionStatic.Visibility = Visibility.Hidden;
				foreach (var node in ManageWindows.m_staticmanagewindows.m_alleasels)
				{
					// Each easel is switched to a blank page once the countdown ends.
					node.DisplayBlankPage();
				}
			}));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitTimer()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TimerUp(object value)
		{
			m_CoverGrid.Visibility = Visibility.Collapsed;
			string resDataJson = SendJsonDataAcdQue(m_classAnswerInfo);
			manyQuestionStatic.LoadJsonData(resDataJson);
			if (manyQuestionStatic != null)
			{
				manyQuestionStatic.ResetlessonCEF();
			}
			#region MQTT推送
			// The code is cleared before the statistics, Base64-encoded, are sent to both topics.
			MQTTTool.m_staticmqtttool.ClearCode_64();
			MQTTTool.m_staticmqtttool.SendMsgToTopic(JsonTool.m_staticjsontool.SendStatisticsURL(null), JsonTool.m_staticjsontool.SendStatisticsInfos(StaticFunctionHelper.strTobase64(resDataJson)));
			MQTTTool.m_staticmqtttool.SendMsgToTopic(JsonTool.m_staticjsontool.SendErAssembleURL(), JsonTool.m_staticjsontool.SendStatisticsInfos(StaticFunctionHelper.strTobase64(resDataJson)));
			#endregion
			// Setting Owner before Show keeps the statistics window tied to this window.
			manyQuestionStatic.Owner = this;
			manyQuestionStatic.Show();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ReceviedPicDone(string json)
		{
			try
			{
				// A message without CourseId throws here and is only logged.
				string mess_send_student_info = JObject.Parse(json)["CourseId"].ToString();
				Thread.Sleep(1 * 1000);
				foreach (var node1 in m_subpiclist)
				{
					JToken node = node1;
					string operation = JObject.Parse(node.ToString())["Operation"].ToString();
					string student_info_key = JObject.Parse(node.ToString())["CourseId"].ToString();
					string student_info_newstr = JObject.Parse(node.ToString())["Img"].ToString();
					if (student_info_key == mess_send_student_info)
					{
						//上传服务器
						UploadInfo(TopUploadsList, m_subject, student_info_key, null, "", "");
					}
				}
			}
			catch (Exception er)
			{
				InfoLog.write("CloseEasel:" + er.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideWindow()
		{
			try
			{
				ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
				manyQuestionStatic.Visibility = Visibility.Hidden;
				handwritemanyQuestionStatic.Visibility = Visibility.Hidden;
				ResetData();
				this.Visibility = Visibility.Hidden;
			}
			catch (Exception er)
			{
				InfoLog.write("CloseEasel:" + er.Message, true);
			}
		}
	}
}
