/*
 * Handles startup requests whose parameter string carries a path or URL after a "filename:"
 * marker, and sends each to a different way of opening the material. StartupWithPPT opens or
 * resumes a presentation in the PelleMexWindow held in plw. If a loaded PPTUserControl has a
 * matching full name, it reuses that control instead of reopening the file, and afterwards it
 * records the application state. The StartupWithWord variants read s_webmodel.model and start an
 * external process, the pre-lesson assistant, or BeginSchoolAPI. Their finally blocks always clear
 * s_webmodel.model and s_lock, so each call uses up the pending web model.
 */
using CefSharp;
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.DsCommModel;
using RalvaRia.PelleMex;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Pri.LongPath;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace RalvaRia
{
    public partial class EvreDorSchoolWindow : Window, IUdpParamAnalysis
    {
        /// <summary>
        /// Opens the presentation named in str_param. Splitting on "filename:" and taking element
        /// [1] turns "type:x filename:C:\a.pptx" into "C:\a.pptx". A parameter without the marker
        /// throws IndexOutOfRangeException, which the outer catch logs. When plw exists and a
        /// loaded control matches, that control is surfaced; otherwise the file is opened through
        /// the shared pptApp or by a new PelleMexWindow.
        /// </summary>
        private void StartupWithPPT(string str_param)
        {
            try
            {
                InfoLog.write("lock clear", true);
                string _filename = str_param.Split(new string[] { "filename:" }, StringSplitOptions.None)[1];
                InfoLog.write("filename:" + _filename, true);
                if (PelleMexWindow.tab != null)
                {
                    PelleMexWindow.tab.RecordSaved();
                }
                if (plw != null)
                {
                    // isnew stays true unless some loaded control's Pres.FullName equals the path
                    // exactly. string.Equals is ordinal and case-sensitive, so "C:\A.pptx" and
                    // "c:\a.pptx" count as different files.
                    bool isnew = true;
                    if (PelleMexWindow.tab != null)
                    {
                        foreach (UserControl item in PelleMexWindow.tab.list_Control)
                        {
                            if (item is DSPLPPT.PPTUserControl)
                            {
                                DSPLPPT.PPTUserControl puc = item as DSPLPPT.PPTUserControl;
                                if (puc.Pres.FullName.Equals(_filename))
                                {
                                    isnew = false;
                                    // The exit targets tab.cur_control, the currently selected
                                    // control, not necessarily the matched puc.
                                    if (StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
                                    {
                                        if (StaticVariableEnum.pptStartOREnd == Enumeration.PPTStartOREnd.Start)
                                        {
                                            //在播放状态时就退出播放，防止出现卡住的情况
                                            (PelleMexWindow.tab.cur_control as DSPLPPT.PPTUserControl).Pres.SlideShowWindow.View.Exit();
                                        }
                                    }
                                    // Both messages carry the matched control's Guid; the tab gets
                                    // the control type appended to "exse", while plw gets the type
                                    // as a separate argument.
                                    PelleMexWindow.tab.ParsingMessage("exse" + RalvaRia.Enumeration.ControlType.PPT, puc.Guid.ToString(), "", true, false);
                                    plw.ParsingMessage("exse", puc.Guid, Enumeration.ControlType.PPT);

                                    // Once the class has ended, no slide show is restarted; the
                                    // loop stops with isnew already false.
                                    if (StaticVariableEnum.ctClassType == Enumeration.ClassType.ClassEND)
                                    {
                                        break;
                                    }

                                    // cur_control is read again after the "exse" messages. A show
                                    // is then run over slide 1 through Slides.Count, using slide
                                    // timings and looping until stopped. If cur_control is not a
                                    // PPTUserControl, curpuc is null, and the resulting exception
                                    // is caught and logged below.
                                    DSPLPPT.PPTUserControl curpuc = PelleMexWindow.tab.cur_control as DSPLPPT.PPTUserControl;
                                    try
                                    {
                                        Microsoft.Office.Interop.PowerPoint.SlideShowSettings sss = curpuc.Pres.SlideShowSettings;
                                        sss.StartingSlide = 1;//设置起始位置
                                        sss.EndingSlide = curpuc.Pres.Slides.Count;//设置结束位置
                                        sss.RangeType = Microsoft.Office.Interop.PowerPoint.PpSlideShowRangeType.ppShowSlideRange;
                                        sss.AdvanceMode = Microsoft.Office.Interop.PowerPoint.PpSlideShowAdvanceMode.ppSlideShowUseSlideTimings;
                                        sss.LoopUntilStopped = MsoTriState.msoTrue;
                                        sss.Run();
                                        curpuc.Pres.SlideShowWindow.View.PointerType = Microsoft.Office.Interop.PowerPoint.PpSlideShowPointerType.ppSlideShowPointerArrow;
                                        // plw is hidden while the show runs. Setting Saved to
                                        // msoTrue marks the presentation as unmodified after the
                                        // settings changes above.
                                        plw.Visibility = Visibility.Hidden;
                                        curpuc.Pres.Saved = MsoTriState.msoTrue;
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("StartupWithPPT 右上角开始教课:" + ex.Message, true);
                                    }

                                    // Only the first matching control is handled; any later
                                    // duplicates are not visited.
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no tab there is nothing to compare against, so the file is treated
                        // as new.
                        isnew = true;
                    }
                    // Visibility is read through the Win32 window handle rather than the WPF
                    // Visibility property.
                    bool isvisble = WindowsAPI.Win32APIS.IsWindowVisible(plw.Handle);
                    // For a file already loaded, plw is reshown only when it is hidden and
                    // pptStartOREnd is End; during a running show nothing is shown. The return
                    // also skips the app-state update at the end of the method.
                    if (!isnew)//备课软件已经打开该课件
                    {
                        if (!isvisble)
                        {
                            //是否是播放的情况下以备课软件打开课件之后备课软件再打开该课件，如果是进入课中，如果是在课后状态，就直接显示备课软件
                            if (StaticVariableEnum.pptStartOREnd == Enumeration.PPTStartOREnd.End)
                            {
                                plw.OwnerWindow = this;
                                plw.Visibility = Visibility.Visible;
                                plw.ShowInTaskbar = true;
                                plw.Show();
                            }
                        }
                        return;
                    }
                    InfoLog.write("StartupWithPPT isnew true", true);

                    // The Open arguments are FileName, ReadOnly=false, Untitled=false and
                    // WithWindow=true, so the file opens editable in its own PowerPoint window.
                    if (isvisble)//备课软件是否可见，若可见则直接用备课软件打开课件即可
                    {
                        InfoLog.write("StartupWithPPT isvisble true", true);
                        PelleMexWindow.tab.pptApp.Presentations.Open(_filename
                                    , MsoTriState.msoFalse
                                    , MsoTriState.msoFalse
                                    , MsoTriState.msoTrue);
                        InfoLog.write("StartupWithPPT Presentations.Open end", true);
                    }
                    else
                    {
                        //备课软件不可见，但是在备课窗口关闭时打开课件时plw指针已赋值，需要做判定处理
                        InfoLog.write("StartupWithPPT not visble", true);
                        // plw was already non-null at the outer check, so this branch is taken
                        // only when plw is disposed. The replacement window receives the path
                        // through StartLoadPPT instead of opening it here.
                        if (plw == null || plw.IsDisposed)
                        {
                            InfoLog.write("StartupWithPPT is null", true);
                            plw = new PelleMexWindow();
                            plw.OwnerWindow = this;
                            plw.Visibility = Visibility.Visible;
                            plw.StartLoadPPT = _filename;
                            plw.Show();
                            InfoLog.write("StartupWithPPT plw == null", true);
                        }
                        else
                        {
                            InfoLog.write("StartupWithPPT plw != null", true);
                            PelleMexWindow.tab.pptApp.Presentations.Open(_filename
                                        , MsoTriState.msoFalse
                                        , MsoTriState.msoFalse
                                        , MsoTriState.msoTrue);
                            plw.OwnerWindow = this;
                            plw.Visibility = Visibility.Visible;
                            plw.Show();
                            InfoLog.write("StartupWithPPT plw not null ", true);
                        }
                        InfoLog.write("StartupWithPPT end", true);
                    }
                }
                else
                {
                    InfoLog.write("StartupWithPPT plw == null:", true);
                    // A new window is created and given the path through StartLoadPPT to load
                    // after it is shown.
                    if (plw == null || plw.IsDisposed)
                    {
                        InfoLog.write("StartupWithPPT is null", true);
                        plw = new PelleMexWindow();
                        plw.OwnerWindow = this;
                        plw.Visibility = Visibility.Visible;
                        plw.StartLoadPPT = _filename;
                        plw.Show();
                        InfoLog.write("StartupWithPPT plw == null finish", true);
                    }
                    else
                    {
                        InfoLog.write("StartupWithPPT plw != null", true);
                        // This branch assumes PelleMexWindow.tab is set whenever plw
                        // exists and is not disposed.
                        PelleMexWindow.tab.pptApp.Presentations.Open(_filename
                                    , MsoTriState.msoFalse
                                    , MsoTriState.msoFalse
                                    , MsoTriState.msoTrue);

                        plw.OwnerWindow = this;
                        plw.Visibility = Visibility.Visible;
                        plw.Show();
                        InfoLog.write("StartupWithPPT plw == null visble", true);
                    }
                    InfoLog.write("StartupWithPPT end", true);
                }

                // The state depends on whether this main window is visible: IDEALSCHOOL when it
                // is, PREPARE otherwise.
                if (Win32APIS.IsWindowVisible(this.Handle))
                {
                    StaticVariableEnum.s_appstate_enum = RalvaRia.Enumeration.AppState.IDEALSCHOOL;
                }
                else
                {
                    StaticVariableEnum.s_appstate_enum = RalvaRia.Enumeration.AppState.PREPARE;
                }
                InfoLog.write("StartupWithPPT appstate end", true);

            }
            catch (System.Exception error)
            {
                InfoLog.write("StartupWithPPT 异常:" + error.Message, true);
            }
        }
        /// <summary>
        /// Extracts the path and passes it to StartPreLessonAssistant1. There is no try block here,
        /// so a parameter without "filename:" throws to the caller.
        /// </summary>
        private void StartupWithPPT1(string str_param)
        {
            InfoLog.write("prepare PPTAssistant 0:", true);
            string _filename = str_param.Split(new string[] { "filename:" }, StringSplitOptions.None)[1];
            InfoLog.write("prepare PPTAssistant 1:" + _filename, true);

            DSPreLessonAssistant.PreLessonAssistantHandler.StartPreLessonAssistant1(_filename);
        }

        private bool TestDataIsEnd = false;
        private static readonly object obj = new object();

        /// <summary>
        /// 网络教室打开
        /// </summary>
        /// <param name="str_param"></param>
        public void StartupWithWord(string str_param)
        {
            // jsUploadModel is created on first use, filled from s_webmodel.model.Json with
            // CopyAll, and then given Resourceid and Resourcename explicitly and flagged
            // BFromOpenOrEdit. A null s_webmodel.model throws inside the try; the exception is
            // logged and the finally still runs.
            try
            {
                string url = str_param.Split(new string[] { "filename:" }, StringSplitOptions.None)[1];
                if (StaticVariableEnum.jsUploadModel == null)
                {
                    StaticVariableEnum.jsUploadModel = new JsUploadModel();
                }
                StaticVariableEnum.jsUploadModel.CopyAll(s_webmodel.model.Json);
                StaticVariableEnum.jsUploadModel.Resourceid = s_webmodel.model.Json.Resourceid;
                StaticVariableEnum.jsUploadModel.Resourcename = s_webmodel.model.Json.Resourcename;
                StaticVariableEnum.jsUploadModel.BFromOpenOrEdit = true;
                // The same fresh GUID goes to StartExeToPPT and into the Start_Lesson_Loading
                // LoginModel, so the message sent to Office carries the task's identifier. That
                // message, with the login JSON and the animation flag, is sent only when
                // StartExeToPPT returns true.
                string str_taskGuid = Guid.NewGuid().ToString();
                bool b_ret = StartExeToPPT(url, str_taskGuid);
                if (b_ret)
                {
                    LoginModel sm = new LoginModel();
                    sm.guid = str_taskGuid;
                    sm.login_data = UserInfo.s_login_json;
                    sm.msg_type = "Start_Lesson_Loading";
                    sm.isShowSwf = SystemConfigInfo.s_bCanUseGongJuDongHua;
                    DSPreLessonAssistant.PreLessonAssistantHandler.SendMessageToOffice(StaticVariableEnum.c_msg_typr, StaticFunctionHelper.ObjectToJson(sm));
                }
                else
                {
                    InfoLog.write("LessonAssistant is Not Exist", true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("StartupWithWord:" + ex.Message + "\r\nStart_Type:" + ex.Message, true);
            }
            finally
            {
                // The finally runs on both success and failure, so the model and lock are cleared
                // even after an exception. A later request must set s_webmodel.model again before
                // calling any of these methods.
                s_webmodel.model = null;
                s_lock = false;
            }
        }

        /// <summary>
        /// "资源搜索框打开"
        /// </summary>
        /// <param name="str_param"></param>
        private void StartupWithWord1(string str_param)
        {
            try
            {
                string url = str_param.Split(new string[] { "filename:" }, StringSplitOptions.None)[1];
                string folder = Guid.NewGuid().ToString();
                string uy = folder.Substring(0, 2);

                string urlud = SystemConfigInfo.s_MaterialPath + @"\" + uy;
                string fileud = urlud + @"\ud";
                if (!System.IO.Directory.Exists(SystemConfigInfo.s_MaterialPath + @"\" + uy))
                {
                    System.IO.Directory.CreateDirectory(SystemConfigInfo.s_MaterialPath + @"\" + uy);
                }
                // File.Create makes the file or truncates an existing one to zero bytes. Close
                // releases the handle so the Copy below can read it.
                System.IO.File.Create(fileud).Close();
                string newfolder = Guid.NewGuid().ToString();
                string fileurl = SystemConfigInfo.s_MaterialPath + @"\" + newfolder + @"\" + folder;
                string current = fileurl + @"\ud";
                if (!System.IO.Directory.Exists(fileurl))
                {
                    System.IO.Directory.CreateDirectory(fileurl);
                }

                //判定备课目录是否已经同步了如果没有的情况下去主界面拷贝
                try
                {
                    // File.Copy without overwrite throws if the target already exists. The failure
                    // is only logged, and the launch still proceeds with current.
                    System.IO.File.Copy(fileud, current);
                }
                catch (Exception ex)
                {
                    InfoLog.write("c# " + ex.Message, true);
                }
                string str_taskGuid = Guid.NewGuid().ToString();
                // As in StartupWithWord, a new GUID ties StartExeToPPT to the Start_Lesson_Loading
                // message, which is sent only when the launch reports success.
                bool b_ret = StartExeToPPT(current, str_taskGuid);
                if (b_ret)
                {
                    LoginModel sm = new LoginModel();
                    sm.guid = str_taskGuid;
                    sm.login_data = UserInfo.s_login_json;
                    sm.msg_type = "Start_Lesson_Loading";
                    sm.isShowSwf = SystemConfigInfo.s_bCanUseGongJuDongHua;
                    DSPreLessonAssistant.PreLessonAssistantHandler.SendMessageToOffice(StaticVariableEnum.c_msg_typr, StaticFunctionHelper.ObjectToJson(sm));
                }
                else
                {
                    InfoLog.write("LessonAssistant is Not Exist", true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("StartupWithWord:" + ex.Message + "\r\nStart_Type:" + ex.Message, true);
            }
            finally
            {
                // The web model and lock are released here too, even though this method reads
                // nothing from s_webmodel.model.
                s_webmodel.model = null;
                s_lock = false;
            }
        }

        /// <summary>
        /// “开课本地资料打开”
        /// </summary>
        /// <param name="str_param"></param>
        public void StartupWithWord2(string str_param)
        {
            try
            {
                // Writes the path into Json.Localfilepath and appends "substart" to Resourceid, so
                // "abc" becomes "abcsubstart". The Json is then serialized, base64-encoded with
                // strTobase64 and passed to the pre-lesson assistant with type "PPT". These edits
                // change the shared model just before the finally clears the reference.
                string url = str_param.Split(new string[] { "filename:" }, StringSplitOptions.None)[1];
                s_webmodel.model.Json.Localfilepath = url;
                s_webmodel.model.Json.Resourceid += "substart";
                DSPreLessonAssistant.PreLessonAssistantHandler.StartPreLessonAssistant(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(s_webmodel.model.Json)), "PPT");
            }
            catch (Exception ex)
            {
                InfoLog.write("StartupWithWord:" + ex.Message + "\r\nStart_Type:" + ex.Message, true);
            }
            finally
            {
                s_webmodel.model = null;
                s_lock = false;
            }
        }

        /// <summary>
        /// "公共资源，同步研讨优课打开"
        /// </summary>
        /// <param name="str_param"></param>
        public void StartupWithWord3(string str_param)
        {
            try
            {
                // Same preparation as StartupWithWord2, but the raw path and the encoded JSON go
                // to BeginSchoolAPI instead of the assistant.
                string url = str_param.Split(new string[] { "filename:" }, StringSplitOptions.None)[1];
                s_webmodel.model.Json.Localfilepath = url;
                s_webmodel.model.Json.Resourceid += "substart";
                string para = StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(s_webmodel.model.Json));
                BeginSchoolAPI(url, para);
            }
            catch (Exception ex)
            {
                InfoLog.write("StartupWithWord:" + ex.Message + "\r\nStart_Type:" + ex.Message, true);
            }
            finally
            {
                s_webmodel.model = null;
                s_lock = false;
            }
        }

        /// <summary>
        /// "公共资源，同步研讨打开"
        /// </summary>
        /// <param name="str_param"></param>
        public void StartupWithWord4(string str_param)
        {
            try
            {
                // The Resourceid suffix comes from Res_format. With Resourceid "abc" and
                // Res_format "pptx", the result is "abcconverted.pptx". The path and the base64
                // JSON then go to BeginSchoolAPI.
                string url = str_param.Split(new string[] { "filename:" }, StringSplitOptions.None)[1];
                s_webmodel.model.Json.Localfilepath = url;
                s_webmodel.model.Json.Resourceid += ("converted." + s_webmodel.model.Res_format);
                string para = StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(s_webmodel.model.Json));
                BeginSchoolAPI(url, para);
            }
            catch (Exception ex)
            {
                InfoLog.write("StartupWithWord:" + ex.Message + "\r\nStart_Type:" + ex.Message, true);
            }
            finally
            {
                // Clearing here follows the same rule as the other StartupWithWord methods: one
                // call uses up the pending model whether BeginSchoolAPI succeeds or throws.
                s_webmodel.model = null;
                s_lock = false;
            }
        }

    }
}
