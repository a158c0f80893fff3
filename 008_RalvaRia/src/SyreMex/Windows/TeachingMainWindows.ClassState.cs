/*
 * Sends classroom activity data to the server and keeps a local login record per teacher and
 * class. Each upload builds an HttpParamsModel POST to s_server plus a UrlDate path. An empty
 * Errormsg counts as a response, whose "code" field is parsed, and every other outcome is logged;
 * exceptions are logged and swallowed. SendClassStateInfo runs UpdateClassState on a background
 * thread for joins and heartbeats. WriteXmlAndJson, CompareTeacher and DeleteThisPersonInXml share
 * teacherLoginRecord.xml, keyed on user id plus class id, and RevertDataStatistical reads back the
 * recordinfo.json that WriteXmlAndJson writes.
 */
#pragma warning disable 1591

using System;
using System.Threading;

namespace RalvaRia.SyreMex.Windows
{
    public partial class TeachingMainWindows 
    {
        /// <summary>
        ///********班级相关数据统计信息********
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UploadClassInfo(Object obj)
        {
            // Set only when the server answers code "1". Every path that leaves it false,
            // including exceptions, reaches the fallback below.
            bool bIsCreateReport = false;
            // Set only for codes 3, 4, 6 or 7. It is the one case in which the fallback below
            // skips the statistics window.
            bool bIsnotCreateReport = false;

            try
            {
                // The payload comes in as object so the method can serve as a thread start; a
                // non-string argument becomes null content.
                string strClassInfo = obj as string;
                String url = ObvoTor.SystemConfigInfo.s_server + UrlConfig.UrlDate.c_UrlDateStr;

                ServerInterface.HttpParamsModel p = new ServerInterface.HttpParamsModel();
                // All three requests in this file use the same Outtimer value.
                p.Outtimer = 15000;
                p.Url = url;
                // DismissTokenError is set only while m_isbOverClass is true; otherwise it keeps
                // the model's default.
                if (m_isbOverClass)
                {
                    p.DismissTokenError = true;
                }
                p.Method = "POST";
                p.Content = strClassInfo;
                string ret = DSUtil.WebUtil.HttpWebRequestAPI(p);

                // A blank Errormsg is the only sign of a reply, so ret is parsed only here. A
                // reply without a "code" field throws and goes to the catch.
                if (p.Errormsg.Trim().Equals(""))
                {
                    // The code is compared as text, so a JSON number 1 and a string "1" both
                    // match.
                    string code = Newtonsoft.Json.Linq.JObject.Parse(ret)["code"].ToString();
                    if (code.Equals("1"))
                    {
                        bIsCreateReport = true;
                        //弹出统计报告
                        if (m_bNeedShowStatisticWindow == true)
                        {
                            // The flag is cleared before the window is shown, so at most one
                            // window appears for each time the flag is set.
                            m_bNeedShowStatisticWindow = false;
                            // Invoke blocks this worker until the UI thread has run the call at
                            // Background priority.
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(() =>
                            {
                                SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.AddPPTStatisticWindow();
                            }));
                        }
                    }
                    else
                    {
                        DSUtil.InfoLog.write("UploadClassInfo: 调用更新数据的接口调用, 返回值不为1，错误信息. 返回的数据:" + ret, true);
                        // Example: code "2" leaves both flags false, so the fallback still shows
                        // the window. Code "3" sets bIsnotCreateReport, and the fallback returns
                        // without showing it.
                        if (code == "3" || code == "4" || code == "6" || code == "7")
                        {
                            bIsnotCreateReport = true;
                        }
                    }
                }
                else
                {
                    DSUtil.InfoLog.write("UploadClassInfo: 调用更新数据的接口, 接口无返回. 错误信息:" + p.Errormsg, true);
                }
            }
            catch (Exception e)
            {
                DSUtil.InfoLog.write("UploadClassInfo:更新数据的接口调用中的构造数据出玖恩了异常，异常信息:" + e.Message + "\r\n" + e.StackTrace, true);
            }

            // Fallback for a failed request, an exception or an unmatched code. If the flag is
            // still set, it is cleared either way, and the window opens unless one of codes 3, 4,
            // 6 or 7 was returned.
            if (!bIsCreateReport && m_bNeedShowStatisticWindow == true)
            {
                m_bNeedShowStatisticWindow = false;
                if (bIsnotCreateReport)
                {
                    return;
                }

                this.Dispatcher.Invoke(new Action(() =>
                {
                    SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.AddPPTStatisticWindow();
                }));
            }
        }

        /// <summary>
        /// ********班级操作统计代码********
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UploadOperCodeClassInfo()
        {
            try
            {
                // An empty list sends nothing, so no request is made.
                if (SyreMex.Data.DataStatisticsController.m_DataStatisticsController.m_OperCodeList.Count.Equals(0))
                {
                    return;
                }

                // The body has the form {"actionlist":"","classes":[...]}. The list is enumerated,
                // so each entry becomes one element of the "classes" array.
                Newtonsoft.Json.Linq.JObject jsonObj = new Newtonsoft.Json.Linq.JObject()
                {
                    { "actionlist", "" }
                };
                Newtonsoft.Json.Linq.JArray jsonObj1 = new Newtonsoft.Json.Linq.JArray(SyreMex.Data.DataStatisticsController.m_DataStatisticsController.m_OperCodeList);
                jsonObj.Add("classes", jsonObj1);

                string strClassInfo = jsonObj.ToString();
                String url = ObvoTor.SystemConfigInfo.s_server + UrlConfig.UrlDate.c_UrlBehavior;

                ServerInterface.HttpParamsModel p = new ServerInterface.HttpParamsModel();
                p.Outtimer = 15000;
                p.Url = url;
                if (m_isbOverClass)
                {
                    p.DismissTokenError = true;
                }
                p.Method = "POST";
                p.Content = strClassInfo;
                string ret = DSUtil.WebUtil.HttpWebRequestAPI(p);

                if (p.Errormsg.Trim().Equals(""))
                {
                    string code = Newtonsoft.Json.Linq.JObject.Parse(ret)["code"].ToString();
                    // In every case other than "1", including codes 3, 4, 6 and 7, the list is
                    // kept. A later call therefore sends the same entries again together with any
                    // new ones.
                    if (code != "1")
                    {
                        DSUtil.InfoLog.write("UploadOperCodeClassInfo 调用更新数据的接口调用, 返回值不为1，错误信息. 返回的数据:" + ret, true);
                        if (code == "3" || code == "4" || code == "6" || code == "7")
                        {
                            DSUtil.InfoLog.write("UploadOperCodeClassInfo 收到的状态码为3或4 或6或7，不重发", true);
                        }
                    }
                    else
                    {
                        DSUtil.InfoLog.write("工具栏统计上传成功上传的JSON为:" + strClassInfo, true);
                        // Clearing the list only after success means the next upload carries only
                        // codes recorded after this one. Example: three entries and code "1" leave
                        // an empty list; code "5" leaves all three.
                        SyreMex.Data.DataStatisticsController.m_DataStatisticsController.m_OperCodeList.RemoveRange(0, SyreMex.Data.DataStatisticsController.m_DataStatisticsController.m_OperCodeList.Count);
                    }
                }
                else
                {
                    DSUtil.InfoLog.write("UploadOperCodeClassInfo: 调用更新数据的接口, 接口无返回. 错误信息:" + p.Errormsg, true);
                }
            }
            catch (Exception e)
            {
                DSUtil.InfoLog.write("UploadOperCodeClassInfo:更新数据的接口调用中的构造数据出玖恩了异常，异常信息:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// 发送互动课堂状态
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SendClassStateInfo(object sender, System.Timers.ElapsedEventArgs e)
        {
            // While the shared token-error flag is set, neither joins nor heartbeats are sent.
            if(SyreMex.Data.SysInfoData.m_staticsysinfodata.m_bIsTokenError)
            {
                return;
            }

            string paramValue = "2";        // 0删除 1加入 2心跳
            // A direct call with both arguments null sends a join ("1"); each timer tick sends a
            // heartbeat ("2").
            if (sender == null && e == null)
            {
                paramValue = "1";
            }

            // The request runs on its own thread so the timer callback returns at once.
            // IsBackground keeps that thread from holding the process open on exit.
            System.Threading.Thread updateClassState = new System.Threading.Thread(UpdateClassState);
            updateClassState.IsBackground = true;
            updateClassState.Start(paramValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateClassState(Object obj)
        {
            try
            {
                // A null or non-string argument leaves status_flag null in the request body.
                string strParamValue = obj as string;
                String url = ObvoTor.SystemConfigInfo.s_server + UrlConfig.UrlDate.c_UrlClassState;

                ServerInterface.HttpParamsModel p = new ServerInterface.HttpParamsModel();
                p.Outtimer = 15000;
                p.Url = url;
                if (m_isbOverClass)
                {
                    p.DismissTokenError = true;
                }
                p.Method = "POST";
                // The body carries the current class id, the status flag and the signed-in person
                // id.
                Newtonsoft.Json.Linq.JObject contentJsonObj = new Newtonsoft.Json.Linq.JObject();
                contentJsonObj["client_id"] = SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid;
                contentJsonObj["status_flag"] = strParamValue;
                contentJsonObj["sc_user_id"] = ObvoTor.UserInfo.s_person_id;
                p.Content = contentJsonObj.ToString();

                string ret = DSUtil.WebUtil.HttpWebRequestAPI(p);
                if (p.Errormsg.Trim().Equals(""))
                {
                    // An unparsable reply throws and is logged by the catch below.
                    Newtonsoft.Json.Linq.JObject retjson = Newtonsoft.Json.Linq.JObject.Parse(ret);

                    // 解析返回结果
                    if (retjson["code"].ToString() != "1")
                    {
                        DSUtil.InfoLog.write("UploadClassInfo: 调用班级状态的接口, 返回值不为1，错误信息. 返回的数据:" + ret, true);
                    }
                    else
                    {
                        // The "result" check runs only on code "1", and only if the reply has that
                        // property; any other value changes nothing.
                        if (retjson.Property("result") != null)
                        {
                            if (retjson["result"].ToString() == "1")  // 课堂是否已被结束
                            {
                                // The heartbeat stops, so no later heartbeat shows this dialog
                                // again, and the dialog is shown modally on the Dispatcher.
                                // Declining exits, and confirming calls the class-over handler.
                                m_classstateTimer.Stop();
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    DsConfirmWindow windowAlert = new DsConfirmWindow("您已被老师请出本次课堂，若需重新连接请选择‘确定’", "提示", "");
                                    SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_alertwindow = windowAlert;
                                    windowAlert.ShowDialog();
                                    if (!windowAlert.Sure)
                                    {
                                        OnClick_Exit(null, null);
                                    }
                                    else
                                    {
                                        OnClick_m_ClessOverBtn(null, null);
                                    }
                                }));
                            }
                        }
                    }
                }
                else
                {
                    DSUtil.InfoLog.write("UploadClassInfo: 调用班级状态的接口, 接口无返回. 错误信息:" + p.Errormsg, true);
                }
            }
            catch (Exception e)
            {
                DSUtil.InfoLog.write("UploadClassInfo: 调用班级状态的接口中的构造数据出玖恩了异常，异常信息:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// 比较上此操作的人
        /// </summary>
        #region 比较上此操作的人

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CompareTeacher()
        {
            // False is returned when there is no file, no matching record, a record time not later
            // than the current server time, or any exception.
            bool bResult = false;
            try
            {
                string strPath = ObvoTor.SystemConfigInfo.s_Path + "teacherLoginRecord.xml";
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                DateTime dtm;
                DateTime dtnew;
                DateTime td;
                TimeSpan ts21, ts31;
                DateTime dtpnew;

                // Only the first record that matches both user id and class id is checked, because
                // both branches break.
                if (System.IO.File.Exists(strPath))
                {
                    xmlDoc.Load(strPath);

                    System.Xml.XmlElement xmlEle = xmlDoc.DocumentElement;

                    foreach (System.Xml.XmlElement el in xmlEle.GetElementsByTagName("teacher"))
                    {
                        if (el.GetAttribute("userid") == ObvoTor.UserInfo.s_person_id
                            && el.GetAttribute("classid") == SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid)
                        {
                            dtm = System.DateTime.Parse(el.GetAttribute("time"));

                            dtpnew = DSUtil.StaticFunctionHelper.GetCurrentServerTime();

                            // The server time is turned into invariant text and parsed again,
                            // which drops fractional seconds before the comparison.
                            string ptm = dtpnew.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);

                            dtnew = System.DateTime.Parse(ptm);

                            // The same 9:00 value is subtracted from both times, so the test gives
                            // the same answer as checking that now is earlier than the stored
                            // time. Example: stored 10:02:00 and now 10:01:00 give 3720 s and 3660
                            // s, so the result is true.
                            td = System.DateTime.Parse("09:00:00");
                            ts21 = dtm - td;
                            ts31 = dtnew - td;
                            if (ts31.TotalSeconds < ts21.TotalSeconds)
                            {
                                bResult = true;
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With no file, a new one holds a single record stamped with the current
                    // server time, and the method returns false.
                    xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));

                    System.Xml.XmlElement xmlRoot = xmlDoc.CreateElement("all");
                    xmlDoc.AppendChild(xmlRoot);

                    System.Xml.XmlElement xmlChild = xmlDoc.CreateElement("teacher");
                    xmlChild.SetAttribute("userid", ObvoTor.UserInfo.s_person_id);
                    xmlChild.SetAttribute("username", ObvoTor.UserInfo.s_person_name);
                    xmlChild.SetAttribute("classid", SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid);
                    xmlChild.SetAttribute("classname", SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassname);

                    dtpnew = DSUtil.StaticFunctionHelper.GetCurrentServerTime();

                    string stm = dtpnew.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);

                    xmlChild.SetAttribute("time", stm);
                    xmlRoot.AppendChild(xmlChild);
                    xmlDoc.Save(strPath);
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ERROR:CompareTeacher:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }

            return bResult;
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeleteThisPersonInXml()
        {
            try
            {
                string strPath = ObvoTor.SystemConfigInfo.s_Path + "teacherLoginRecord.xml";
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

                if (System.IO.File.Exists(strPath))
                {
                    xmlDoc.Load(strPath);
                    System.Xml.XmlElement xmlEle = xmlDoc.DocumentElement;

                    // The loop ends right after the removal, so at most one matching record is
                    // removed.
                    foreach (System.Xml.XmlElement el in xmlEle.GetElementsByTagName("teacher"))
                    {
                        if (el.GetAttribute("userid") == ObvoTor.UserInfo.s_person_id && el.GetAttribute("classid") == SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid)
                        {
                            xmlEle.RemoveChild(el);
                            break;
                        }
                    }
                }

                // Save runs whether or not the file existed or a record was found.
                xmlDoc.Save(strPath);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ERROR:DeleteThisPersonInXml:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        #region 写xml和json


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WriteXmlAndJson(string json)
        {
            try
            {
                string strPath = ObvoTor.SystemConfigInfo.s_Path + "teacherLoginRecord.xml";
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

                // The XML is updated only when the file already exists; a missing file is not
                // created here, but the JSON below is still written.
                if (System.IO.File.Exists(strPath))
                {
                    xmlDoc.Load(strPath);
                    System.Xml.XmlElement xmlEle = xmlDoc.DocumentElement;

                    bool recordFound = false;
                    foreach (System.Xml.XmlElement el in xmlEle.GetElementsByTagName("teacher"))
                    {
                        if (el.GetAttribute("userid") == ObvoTor.UserInfo.s_person_id && el.GetAttribute("classid") == SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid)
                        {
                            recordFound = true;

                            DateTime dt = DSUtil.StaticFunctionHelper.GetCurrentServerTime();

                            // The stored time is server time plus two minutes. Example: server
                            // time 10:00:00 is saved as 10:02:00, so CompareTeacher returns true
                            // for this record until 10:02:00.
                            string stm = dt.AddMinutes(2).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                            el.SetAttribute("time", stm);
                            break;
                        }
                    }

                    // When no record matches, a new one with the same fields and the same
                    // plus-two-minutes time is appended to the root.
                    if (!recordFound)
                    {
                        System.Xml.XmlElement xmlChild = xmlDoc.CreateElement("teacher");
                        xmlChild.SetAttribute("userid", ObvoTor.UserInfo.s_person_id);
                        xmlChild.SetAttribute("username", ObvoTor.UserInfo.s_person_name);
                        xmlChild.SetAttribute("classid", SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid);
                        xmlChild.SetAttribute("classname", SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassname);
                        System.DateTime dt = DSUtil.StaticFunctionHelper.GetCurrentServerTime();
                        string stm = dt.AddMinutes(2).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        xmlChild.SetAttribute("time", stm);
                        xmlEle.AppendChild(xmlChild);
                    }

                    xmlDoc.Save(strPath);

                }

                // recordinfo.json is the file RevertDataStatistical reads; its whole content is
                // replaced by the json argument.
                string jsonpath = ObvoTor.SystemConfigInfo.s_Path + "recordinfo.json";
                if (!System.IO.File.Exists(jsonpath))
                {
                    //使用新创建的同名文件覆盖旧的文件,Create()方法 
                    // 如果目录存在但文件或流不存在，
                    //将创建该文件；如果文件或流存在，
                    //则截断该文件或流以便写入一个新文件。      
                    new System.IO.FileStream(jsonpath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite).Close();
                }
                else
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(jsonpath);
                    //删除文件 
                    file.Delete();
                    //重新创建文件，使用新创建的同名文件覆盖旧的文件,与创建新的文件没什么区别。 
                    new System.IO.FileStream(jsonpath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite).Close();
                }
                // WriteAllText would create or overwrite the file by itself, so the steps above
                // only ensure an empty file exists first.
                System.IO.File.WriteAllText(jsonpath, json);

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("ERROR:WriteXmlAndJson:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
        #endregion


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RevertDataStatistical()
        {
            try
            {
                // A missing file or invalid JSON throws here and is logged by the catch, and no
                // field changes.
                string strFile = System.IO.File.ReadAllText(ObvoTor.SystemConfigInfo.s_Path + "recordinfo.json");
                Newtonsoft.Json.Linq.JObject jsonObj = Newtonsoft.Json.Linq.JObject.Parse(strFile);

                // A missing required key gives a null token, and ToString on it throws. Fields
                // assigned before that point keep their new values.
                SyreMex.Data.SysInfoData.m_staticsysinfodata.m_StartClassID = jsonObj["startClassid"].ToString();
                SyreMex.Data.SysInfoData.m_staticsysinfodata.m_DateTimeStartClass = DateTime.Parse(jsonObj["startClassTime"].ToString());
                SyreMex.Data.SysInfoData.m_staticsysinfodata.m_DTStartTime = jsonObj["DTStartTime"].ToString();
                // validTimeStart is the only optional scalar; if it is absent, the current value
                // is kept.
                if (jsonObj.Property("validTimeStart") != null)
                {
                    SyreMex.Data.SysInfoData.m_staticsysinfodata.m_validTimeStart = DateTime.Parse(jsonObj["validTimeStart"].ToString());
                }
                SyreMex.Data.SysInfoData.m_staticsysinfodata.m_resourceUseNum = int.Parse(jsonObj["useLessionResource_num"].ToString());
                SyreMex.Data.SysInfoData.m_staticsysinfodata.m_voteNum = int.Parse(jsonObj["sendvote_num"].ToString());
                SyreMex.Data.SysInfoData.m_staticsysinfodata.m_sharePicNum = int.Parse(jsonObj["sendPicture_num"].ToString());
                SyreMex.Data.SysInfoData.m_staticsysinfodata.m_collectPicNum = int.Parse(jsonObj["collectPic_num"].ToString());
                SyreMex.Data.SysInfoData.m_staticsysinfodata.m_screenshotQuestionNum = int.Parse(jsonObj["screenshot_num"].ToString());

                // Entries are added to the existing lists without clearing them, so calling this
                // twice doubles the restored entries.
                foreach (Newtonsoft.Json.Linq.JToken jtoken in (Newtonsoft.Json.Linq.JArray)jsonObj["lessionpackage_attribute"])
                {
                    SyreMex.Data.SysInfoData.m_staticsysinfodata.m_lessionpackage_attributes.Add(jtoken.ToString());
                }

                foreach (Newtonsoft.Json.Linq.JToken jtoken in (Newtonsoft.Json.Linq.JArray)jsonObj["classTest_json"])
                {
                    SyreMex.Data.SysInfoData.m_staticsysinfodata.m_classTest_json.Add(jtoken.ToString());
                }
                foreach (Newtonsoft.Json.Linq.JToken jtoken in (Newtonsoft.Json.Linq.JArray)jsonObj["selectQuestion_json"])
                {
                    SyreMex.Data.SysInfoData.m_staticsysinfodata.m_selectQuestion_json.Add(jtoken.ToString());
                }
            }
            catch (Exception e)
            {
                DSUtil.InfoLog.write("ERROR:RevertDataStatistical:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CloseThreeToolGrid()
        {
            try
            {
                // s_bUseForm decides whether the tool list is a WinForms form, hidden through
                // Visible, or a WPF window, collapsed through Visibility.
                if (ObvoTor.SystemConfigInfo.s_bUseForm)
                {
                    if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_ToolListForm != null)
                    {
                        if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_ToolListForm.Visible)
                        {
                            SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_ToolListForm.Visible = false;
                        }
                    }
                }
                else
                {
                    if (SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_ToolListWindow.Visibility == System.Windows.Visibility.Visible)
                    {
                        SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.m_ToolListWindow.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }

                if (popup_interaction.IsOpen)
                {
                    popup_interaction.IsOpen = false;
                }

                // The pen panel is collapsed when visible or while SetPaintBrushSelected is true;
                // collapsing an already collapsed panel has no effect.
                if (m_penchildrenUI.Visibility == System.Windows.Visibility.Visible || this.SetPaintBrushSelected)
                {
                    m_penchildrenUI.Visibility = System.Windows.Visibility.Collapsed;
                }

                // The eraser panel follows the same rule, driven by SetRubberSelected.
                if (m_eraserchildrenUI.Visibility == System.Windows.Visibility.Visible || this.SetRubberSelected)
                {
                    m_eraserchildrenUI.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged here, without the stack trace the other
                // methods include.
                DSUtil.InfoLog.write("CloseThreeToolGrid 工具栏显示处理出问题 e.Message:" + e.Message, true);
            }
        }

    }
}
#pragma warning restore 1591
