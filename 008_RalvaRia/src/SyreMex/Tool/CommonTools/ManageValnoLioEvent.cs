/*
 * Acts as a hub for classroom-interaction actions: each public method first raises a matching
 * event so subscribers learn the new state byte, then for some states opens, restores or hides the
 * related window held by ManageWindows.m_staticmanagewindows, publishes MQTT reports, or records
 * statistics. The share-picture path parses a JSON reply, filters its preview file names with
 * IsRelativeFileName, copies the accepted files into a per-person, per-class folder and queues
 * them for upload. Constructing an instance also subscribes it to the student-login check on
 * DsUseParam, which asks the server whether the class can start interaction and alerts the user
 * once when it cannot. Most methods catch and log their own exceptions, so a failure in one step
 * skips the rest of that call without reaching the caller.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ObteRix;
using ObviBex;
using System;
using System.Collections.Generic;
using System.Windows;

namespace RalvaRia.SyreMex.Tool.CommonTools
{
    /// <summary>
    /// Holds no per-call state of its own; every method reads and writes shared static objects such
    /// as SysInfoData, ManageWindows and the MQTT and statistics tools, so it must only be used
    /// after those are created.
    /// </summary>
    public class ManageValnoLioEvent
    {


        #region 定义委托
        /// <summary>
        /// Every Click delegate carries a single state byte; the methods below act only on the
        /// values 0, 1, 2 or 3, depending on the method, and pass any value to subscribers
        /// unchanged.
        /// </summary>
        public delegate void MQTTAddressDelegate(string address);
        public delegate void MQTTStateDelegate(byte state);
        public delegate void ClickElecWhiteboardDelegate(byte state);
        public delegate void ClickScreenCaptureDelegate(byte state);
        public delegate void ClickListenCarefullyDelegate(byte state);
        public delegate void ClickLockDelegate(byte state);
        public delegate void ClickVoteDelegate(byte state);
        public delegate void ClickHandupListDelegate(byte state);
        public delegate void ClickFileTranferDelegate(byte state);
        public delegate void ClickFileManageDelegate(byte state);
        public delegate void ClickQuestionDelegate(byte state);
        public delegate void ClickCollectPicDelegate(byte state);
        public delegate void ClickSharePicDelegate(byte state);
        #endregion

        /// <summary>
        /// Static slot for a shared instance; nothing in this class writes it, so it holds only
        /// what the caller stores there.
        /// </summary>
        public static ManageValnoLioEvent m_staticmanagevalnolioevent;

        /// <summary>
        /// Needs DsUseParam.m_staticuseparam to exist already, otherwise the subscription throws a
        /// NullReferenceException; each new instance adds one more handler to that login event.
        /// </summary>
        public ManageValnoLioEvent()
        {
            DsUseParam.m_staticuseparam.UseParamStuLoginEvent += new DsUseParam.UseParamStuLoginDelegate(OnUseParamStuLoginEvent);
        }

        #region 申明委托
        //申明委托
        public event MQTTAddressDelegate MQTTAddressEvent;
        /// <summary>
        /// Events are raised synchronously on the caller's thread, so any handler that must touch
        /// UI has to be called on, or marshal to, the dispatcher thread itself.
        /// </summary>
        public event MQTTStateDelegate MQTTStateEvent;
        public event ClickElecWhiteboardDelegate ClickElecWhiteboardEvent;
        public event ClickScreenCaptureDelegate ClickScreenCaptureEvent;
        public event ClickListenCarefullyDelegate ClickListenCarefullyEvent;
        public event ClickLockDelegate ClickLockEvent;
        public event ClickVoteDelegate ClickVoteEvent;
        public event ClickHandupListDelegate ClickHandupListEvent;
        public event ClickFileTranferDelegate ClickFileTranferEvent;
        public event ClickFileManageDelegate ClickFileManageEvent;
        /// <summary>
        /// These three events are declared with ClickFileManageDelegate, which has the same byte
        /// signature, so their handlers subscribe with that delegate type.
        /// </summary>
        public event ClickFileManageDelegate ClickQuestionEvent;
        public event ClickFileManageDelegate ClickCollectPicEvent;
        public event ClickFileManageDelegate ClickSharePicEvent;
        /// <summary>
        /// 广播mqtt地址
        /// </summary>
        /// <param name="address"></param>
        public void SendMQTTAddress(string address)
        {
            // With no subscribers the event is null and nothing happens; there is no try block
            // here, so a throwing handler reaches the caller.
            if (MQTTAddressEvent != null)
            {
                MQTTAddressEvent(address);
            }
        }


        /// <summary>
        /// 广播mqtt连接状态
        /// </summary>
        public void SendMQTTState(byte state)
        {
            if (MQTTStateEvent != null)
            {
                MQTTStateEvent(state);
            }
        }


        /// <summary>
        /// 收到电子白板消息
        /// </summary>
        /// <param name="state"></param>
        public void ClickElecWhiteboard(byte state)
        {
            // Only forwards the state; no window is opened for the whiteboard here.
            if (ClickElecWhiteboardEvent != null)
            {
                ClickElecWhiteboardEvent(state);
            }
        }



        /// <summary>
        /// 收到屏幕截图消息
        /// </summary>
        /// <param name="state"></param>
        public void ClickScreenCapture(byte state)
        {
            try
            {
                // The event is raised before any window work, so an exception thrown by a handler
                // jumps to the catch and the capture window is not shown.
                if (ClickScreenCaptureEvent != null)
                {
                    ClickScreenCaptureEvent(state);
                }
                // Only state 1 acts; the bitmap is taken by GetCurrentScreenBitmap before Show is
                // called, then handed to the capture window.
                if (state == 1)
                {
                    ManageWindows.m_staticmanagewindows.m_shotcutscreenwindow.SetData(ManageWindows.GetCurrentScreenBitmap());
                    ManageWindows.m_staticmanagewindows.m_shotcutscreenwindow.Show();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ManageValnoLioEvent::ClickScreenCapture::异常:" + ex.Message + "->" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 收到专心听课消息 
        /// </summary>
        /// <param name="state"></param>
        public void ClickListenCarefully(byte state)
        {
            try
            {
                if (ClickListenCarefullyEvent != null)
                {
                    ClickListenCarefullyEvent(state);
                }
                // State 1 stores "1" and state 0 stores "2" in m_listencarefully; any other value
                // only raises the event. Nothing is stored or sent unless m_connectinteractser is
                // true.
                if (state == (byte)1)
                {
                    if (SysInfoData.m_staticsysinfodata.m_connectinteractser)
                    {
                        // The flag is assigned before the three messages are built and sent.
                        SysInfoData.m_staticsysinfodata.m_listencarefully = "1";
                        // The two management topics receive the teacher-side payload and the
                        // teacher topic receives the class-side payload; each JsonTool call builds
                        // a fresh string for its send.
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("dsinfo/management/interactionReport", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("dsinfo/management/csdc/report", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("dsinfo/teacher/csdc/report", JsonTool.m_staticjsontool.SendListencarefullyToClass());
                    }

                }
                else if (state == (byte)0)
                {
                    if (SysInfoData.m_staticsysinfodata.m_connectinteractser)
                    {
                        SysInfoData.m_staticsysinfodata.m_listencarefully = "2";
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("dsinfo/management/interactionReport", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("dsinfo/management/csdc/report", JsonTool.m_staticjsontool.SendListencarefullyToTea());
                        MQTTTool.m_staticmqtttool.SendMsgToTopic("dsinfo/teacher/csdc/report", JsonTool.m_staticjsontool.SendListencarefullyToClass());
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ManageValnoLioEvent::ClickListenCarefully::异常:" + ex.Message + "->" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 收到投票消息
        /// </summary>
        /// <param name="state"></param>
        public void ClickVote(byte state)
        {
            try
            {
                if (ClickVoteEvent != null)
                {
                    ClickVoteEvent(state);
                }
                // Only state 1 with an interaction-server connection opens the vote window; every
                // other case just raises the event.
                if (state == (byte)1)
                {
                    if (SysInfoData.m_staticsysinfodata.m_connectinteractser)
                    {
                        // ElementHost.EnableModelessKeyboardInterop lets a modeless WPF window
                        // receive keyboard input when Windows Forms is in use, and it is called
                        // before Show; AddStulist runs after Show, on the window that is now
                        // visible.
                        System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(ManageWindows.m_staticmanagewindows.m_votewindow);
                        ManageWindows.m_staticmanagewindows.m_votewindow.Show();
                        ManageWindows.m_staticmanagewindows.m_votewindow.AddStulist();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ManageValnoLioEvent::ClickVote::异常:" + ex.Message + "->" + ex.StackTrace, true);
            }

        }

        /// <summary>
        /// 收到举手列表消息
        /// </summary>
        /// <param name="state"></param>
        public void ClickHandupList(byte state)
        {
            // No try block here, so an exception from a handler propagates to the caller.
            if (ClickHandupListEvent != null)
            {
                ClickHandupListEvent(state);
            }
        }

        /// <summary>
        /// 收到文件传输消息
        /// </summary>
        /// <param name="state"></param>
        public void ClickFileTranfer(byte state)
        {
            if (ClickFileTranferEvent != null)
            {
                ClickFileTranferEvent(state);
            }
        }

        /// <summary>
        /// 收到文件管理消息
        /// </summary>
        /// <param name="state"></param>
        public void ClickFileManage(byte state)
        {
            if (ClickFileManageEvent != null)
            {
                ClickFileManageEvent(state);
            }
        }


        /// <summary>
        /// 收到习题消息
        /// </summary>
        /// <param name="state"></param>
        public void ClickQuestion(byte state)
        {
            try
            {

                if (ClickQuestionEvent != null)
                {
                    ClickQuestionEvent(state);
                }
                // State 1 loads a screenshot into the question window, shows it and restores it
                // from minimized; state 0 hides it; state 3 closes a sub-question window.
                if (state == (byte)1)
                {
                    ManageWindows.m_staticmanagewindows.m_questionmainwindow.SetData(ManageWindows.GetCurrentScreenBitmap());
                    ManageWindows.m_staticmanagewindows.m_questionmainwindow.Show();
                    if (ManageWindows.m_staticmanagewindows.m_questionmainwindow.Visibility == Visibility.Visible && ManageWindows.m_staticmanagewindows.m_questionmainwindow.WindowState == WindowState.Minimized)
                    {
                        ManageWindows.m_staticmanagewindows.m_questionmainwindow.WindowState = WindowState.Normal;
                    }
                }
                else if (state == (byte)0)
                {
                    if (ManageWindows.m_staticmanagewindows.m_questionmainwindow != null && ManageWindows.m_staticmanagewindows.m_questionmainwindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_questionmainwindow.Hide();
                        // A full collection is forced right after hiding, which only runs when the
                        // window was visible.
                        GC.Collect();
                    }
                }
                else if (state == (byte)3)
                {
                    // Only one window is hidden per call: the plain sub-question window wins if
                    // visible, and the paper-and-pen one is checked only otherwise.
                    if (ManageWindows.m_staticmanagewindows.m_subquestionWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_subquestionWindow.Hide();
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.Hide();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ManageValnoLioEvent::ClickQuestion::异常:" + ex.Message + "->" + ex.StackTrace, true);
            }
        }


        /// <summary>
        /// 收到下发文件图片状态
        /// </summary>
        /// <param name="state"></param>
        public void ClickCollectPic(byte state, List<StudentInfo> list = null,List<string> groupids=null)
        {
            try
            {


                if (ClickCollectPicEvent != null)
                {
                    ClickCollectPicEvent(state);
                }
                // State 1 fills the collection window from list and groupids; 0 hides it together
                // with its unsubmitted-students subwindow; 2 updates grouping and submissions and
                // brings the window back to normal size.
                if (state == 1)
                {
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.SetData(list, groupids);
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.WindowState = WindowState.Normal;
                }
                else if (state == 0)
                {
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Hide();

                    if (ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.m_UnSubmitWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.m_UnSubmitWindow.Hide();
                    }
                }

                else if (state == 2)
                {
                    // CheckIsGroup runs before SetStudentSubmit, so the grouping is updated from
                    // groupids before submissions are applied from list.
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.CheckIsGroup(list, groupids);
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.SetStudentSubmit(list);

                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_collectpicmainwindow.WindowState = WindowState.Normal;
                }
  
                // States 1 and 2 each record a new collection in the statistics, after the window
                // steps; an exception from a window step skips this record.
                if (state == 1 || state == 2)
                {
                    int isGroup = 0;
                    List<GroupInfo> groups = null;
                    // groupids being null means a non-group collection: isGroup stays 0 and groups
                    // stays null. A non-null but empty list still gives isGroup 1 with an empty
                    // groups list.
                    if (groupids != null)
                    {
                        isGroup = 1;
                        groups = new List<GroupInfo>();
                        // Each id takes the first matching GroupInfo and ids with no match are
                        // dropped. Example: groupids ["g1","g9"] with only g1 in m_grouplist gives
                        // groups [g1] and isGroup 1.
                        foreach (string groupid in groupids)
                        {
                            foreach (GroupInfo groupInfo in SysInfoData.m_staticsysinfodata.m_grouplist)
                            {
                                if (groupInfo.GroupID == groupid)
                                {
                                    groups.Add(groupInfo);
                                    break;
                                }
                            }
                        }
                    }
                    DataStatisticsController.m_DataStatisticsController.AddNewCollectPic(isGroup, groups);
                    
                }





            }
            catch (Exception ex)
            {
                InfoLog.write("ManageValnoLioEvent::ClickCollectPic::异常:" + ex.Message + "->" + ex.StackTrace, true);
            }
        }



        /// <summary>
        /// 收到课家分享的图片状态
        /// </summary>
        /// <param name="json"></param>
        public void ClickSharePic(byte state, string json = "")
        {
            try
            {
                if (ClickSharePicEvent != null)
                {
                    ClickSharePicEvent(state);
                }
                // State 1 shows the share window and restores it if minimized; 0 hides it; 2
                // parses json and fills the separate collect window.
                if (state == 1)
                {

                    ManageWindows.m_staticmanagewindows.m_sharepicmainwindow.Show();
                    if (ManageWindows.m_staticmanagewindows.m_sharepicmainwindow.Visibility == Visibility.Visible && ManageWindows.m_staticmanagewindows.m_sharepicmainwindow.WindowState == WindowState.Minimized)
                    {
                        ManageWindows.m_staticmanagewindows.m_sharepicmainwindow.WindowState = WindowState.Normal;
                    }
                }
                else if (state == 0)
                {
                    ManageWindows.m_staticmanagewindows.m_sharepicmainwindow.Hide();

                    // The unsubmitted subwindow checked here belongs to m_sharepiccollectwindow,
                    // not to the share main window hidden above.
                    if (ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.m_UnSubmitWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.m_UnSubmitWindow.Hide();
                    }
                }
                else if (state == 2)
                {
                    // With the default empty json, Parse throws and the error is logged, so state
                    // 2 needs a JSON object; a missing "state" key makes the ToString call throw a
                    // NullReferenceException, which is also logged.
                    Newtonsoft.Json.Linq.JObject jobj = Newtonsoft.Json.Linq.JObject.Parse(json);
                    if (jobj["state"].ToString() == "success")
                    {
                        List<StudentInfo> studentinfos = new List<StudentInfo>();
                        List<string> devids = new List<string>();
                        // Every "data" entry is kept in devids, while studentinfos only gains the
                        // students of entries that match a GroupID. Example: data ["g1","x"] with
                        // g1 holding 3 students gives devids of 2 ids and 3 students.
                        foreach (Newtonsoft.Json.Linq.JToken jt in (Newtonsoft.Json.Linq.JArray)jobj["data"])
                        {
                            string devid = (string)jt;
                            devids.Add(devid);
                            foreach (GroupInfo groupInfo in SysInfoData.m_staticsysinfodata.m_grouplist)
                            {
                                if (groupInfo.GroupID == devid)
                                {
                                    studentinfos.AddRange(groupInfo.StuList);
                                    break;
                                }
                            }
                        }
                        ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.SetData(studentinfos, devids);
                    }
                    else
                    {
                        // Any state other than "success" clears the collect window with nulls but
                        // still shows it below.
                        ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.SetData(null, null);
                    }


                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.Show();
                    ManageWindows.m_staticmanagewindows.m_sharepiccollectwindow.WindowState = WindowState.Normal;
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("ManageValnoLioEvent::ClickSharePic::异常:" + ex.Message + "->" + ex.StackTrace, true);
            }
        }


        /// <summary>
        /// 图片分享上传成功
        /// </summary>
        /// <param name="json"></param>
        public void SharePicUploadSuccess(string json)
        {
            try
            {
                Newtonsoft.Json.Linq.JObject jobj = Newtonsoft.Json.Linq.JObject.Parse(json);
                string state = jobj["state"].ToString();
                int isgroup = 0;
                List<GroupInfo> grouplist = null;
                // Only "success" marks the share as a group share and collects the GroupInfo
                // entries whose GroupID appears in "data"; unmatched ids are skipped.
                if (state == "success")
                {
                    isgroup = 1;
                    Newtonsoft.Json.Linq.JArray jatrr = (Newtonsoft.Json.Linq.JArray)jobj["data"];
                    grouplist = new List<GroupInfo>();
                    foreach (Newtonsoft.Json.Linq.JToken jt in jatrr)
                    {
                        string devid = (string)jt;

                        foreach (GroupInfo groupInfo in SysInfoData.m_staticsysinfodata.m_grouplist)
                        {
                            if (groupInfo.GroupID == devid)
                            {
                                grouplist.Add(groupInfo);
                                break;
                            }
                        }

                    }
                }
                // Statistics are recorded before the preview list is read, so if "previewfile" is
                // missing or malformed the record is kept but nothing is copied or uploaded.
                DataStatisticsController.m_DataStatisticsController.AddNewSharePic(isgroup, grouplist);
                Windows.InteractionWindow.CommonWindow.UploadStruct upload_data = new Windows.InteractionWindow.CommonWindow.UploadStruct();
                upload_data.upload_person = ObvoTor.UserInfo.s_login_name;
                upload_data.m_picList = new Newtonsoft.Json.Linq.JArray();
                // Each previewimgurl is checked as a relative file name; rejected names are logged
                // and left out, so only accepted names are copied and uploaded.
                foreach (Newtonsoft.Json.Linq.JToken jt in (Newtonsoft.Json.Linq.JArray)jobj["previewfile"])
                {
                    string item = jt["previewimgurl"].ToString();
                    if (!IsRelativeFileName(item))
                    {
                        InfoLog.write("ManageValnoLioEvent::SharePicUploadSuccess::无效文件名:" + item, true);
                        continue;
                    }
                    upload_data.m_picList.Add(item);
                }

                foreach (Newtonsoft.Json.Linq.JToken jt in upload_data.m_picList)
                {
                    string relativefilename = (string)jt;
                    // Paths are joined by plain concatenation, so m_sysuploadpath and
                    // m_sysfilepath must already end with a separator.
                    string srcfile = SysInfoData.m_staticsysinfodata.m_sysuploadpath + relativefilename;
                    string name = ObvoTor.UserInfo.s_person_name;

                    string classname = SysInfoData.m_staticsysinfodata.m_currentclassname;
                    string classify = "与老师共享上传";
                    // The target folder is built from the person name, class name, the stored
                    // start time and a fixed classify segment, so every shared picture of one
                    // class session lands in the same folder.
                    string paper_path = SysInfoData.m_staticsysinfodata.m_sysfilepath + name + "/" + classname + "/" + SysInfoData.m_staticsysinfodata.m_DTStartTime + "/" + classify;
                    if (!System.IO.Directory.Exists(paper_path))
                    {
                        // CreateDirectory also creates any missing parent folders; the check runs
                        // once per file, but only the first pass creates anything.
                        System.IO.Directory.CreateDirectory(paper_path);
                    }
                    // The person name is prefixed to each file name. Example: person "Li" and file
                    // "a.png" give ".../Li_a.png".
                    string destfull = paper_path + "/" + ObvoTor.UserInfo.s_person_name + "_" + relativefilename;

                    FileCopyTool.m_FileCopyTool.StartCopy(srcfile, destfull, true);
                }


                // The upload is started only after every accepted file has been passed to the copy
                // tool.
                Windows.InteractionWindow.CommonWindow.UploadPicClass.m_UploadPicClass.StartUpload(upload_data);
            }
            catch (Exception ex)
            {
                InfoLog.write("ManageValnoLioEvent::SharePicUploadSuccess::异常:" + ex.Message + "->" + ex.StackTrace, true);
            }
        }


        #endregion

        /// <summary>
        /// Accepts a name only if it is non-empty, has no invalid path characters, is not rooted
        /// and has no ".." segment. Example: "img/1.png" passes, while "../x.png", "a\\..\\b" and
        /// "C:\\x.png" fail; "..." passes, since only an exact ".." segment is rejected.
        /// </summary>
        private static bool IsRelativeFileName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0 || System.IO.Path.IsPathRooted(name))
            {
                return false;
            }
            // Both slash kinds are split, so a ".." written with either separator is caught.
            foreach (string part in name.Split('/', '\\'))
            {
                if (part == "..")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 学生登录时检查班级互动状态
        /// </summary>
        /// <returns></returns>
        private bool OnUseParamStuLoginEvent()
        {
            try
            {
                // Asks the server to add the current class as a smart classroom; success lets the
                // login go on by returning true.
                IcomNetTool.SmarterClassRoomObject smarterClassRoom = IcomNetTool.AddSmarterClassRoom(SysInfoData.m_staticsysinfodata.m_currentclassid.ToString());
                if (smarterClassRoom.isSuccess)
                {
                    return true;
                }
                // m_isshow is set before the alert is shown, so while it stays true later failed
                // calls skip the alert and just return false.
                if (!SysInfoData.m_staticsysinfodata.m_isshow)
                {
                    SysInfoData.m_staticsysinfodata.m_isshow = true;
                    string namestr = "";
                    // With no in-class list the server message becomes the tip text and the alert;
                    // otherwise the tip is cleared and the alert lists the people already in
                    // class.
                    if (smarterClassRoom.inclassList == null)
                    {
                        DsUseParam.m_staticuseparam.m_tipstr = smarterClassRoom.messageInfo;
                        // Dispatcher.Invoke runs the dialog on the main window's UI thread and
                        // blocks this call until the user closes it, so the false result comes
                        // only after the dialog closes.
                        ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.Invoke(new Action(() =>
                        {
                            DsAlertWindow alertwindow = new DsAlertWindow("", smarterClassRoom.messageInfo, "");
                            alertwindow.ShowDialog();
                        }));
                    }
                    else
                    {
                        foreach (IcomNetTool.InClass_List_Object inclass in smarterClassRoom.inclassList)
                        {
                            // Names are joined with an empty separator, so they run together in
                            // the alert text.
                            namestr = namestr + inclass.person_name + "";
                        }
                        DsUseParam.m_staticuseparam.m_tipstr = "";
                        ManageWindows.m_staticmanagewindows.m_mainwindow.Dispatcher.Invoke(new Action(() =>
                        {
                            DsAlertWindow alertwindow = new DsAlertWindow("", "" + namestr, "");
                            alertwindow.ShowDialog();
                        }));
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                InfoLog.write("ManageValnoLioEvent::OnUseParamStuLoginEvent::异常:" + ex.Message + "->" + ex.StackTrace, true);
                // Any exception is treated as a failed check, so the login event handler gets
                // false.
                return false;
            }
        }
    }
}
