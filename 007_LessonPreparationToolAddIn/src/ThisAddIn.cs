/*
 * Relays PowerPoint slide-show events, selection-based link clicks and ribbon button clicks to two
 * external helper processes through PreLessonAssistantHandler: SendMessageToJSZS and
 * SendMessageToToolBrowser. Most payloads are built the same way: a JSZSModel or
 * SendParameterModel is serialized to JSON, trimmed, Base64-encoded and then GZip-compressed, so a
 * receiver has to undo those steps in reverse order. Shapes are recognized by EvreDorCustom name
 * prefixes, and their link data comes from the click hyperlink or from a custom XML part whose ID
 * is embedded in the shape name after SASOF_INFO_SPLIT. Login state in SystemConfigInfo decides
 * which ribbon groups and buttons on tab are visible, and a repeating timer retries menu setup
 * after a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Office.Interop.PowerPoint;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.View;
using LessonPreparationToolAddIn.View.Login;
using LessonPreparationToolAddIn.VSTOEditer;
using Microsoft.Office.Tools.Ribbon;
using System.Diagnostics;
using LessonPreparationToolAddIn.UDPHandler;
using LessonPreparationToolAddIn.Model.UdpModel;
using System.Windows.Forms;
using LessonPreparationToolAddIn.WindowsAPI;
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.Constant;
using System.Net;
using LessonPreparationToolAddIn.Enumeration;
using System.Timers;
using LessonPreparationToolAddIn.ServerInterface;
using LessonPreparationToolAddIn.Model.Login;
using LessonPreparationToolAddIn.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LessonPreparationToolAddIn
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Returns the object exposed to COM automation callers. The DSUtil.AddInUtilities instance
        /// is created on the first request and stored in utilities, so every later request returns
        /// that same instance.
        /// </summary>
        protected override object RequestComAddInAutomationService()
        {
            if (utilities == null)
                utilities = new DSUtil.AddInUtilities();
            return utilities;
        }

        /// <summary>
        /// Ribbon handler that runs the selection-based link dispatch at most once per lockout
        /// window. edit_flag is set here and cleared two seconds later by StartView on a separate
        /// thread, and any click that arrives while it is still set returns at once.
        /// </summary>
        private void Rb_btn_temp_Click(object sender, RibbonControlEventArgs e)
        {
            if (edit_flag) {
                return;
            }
            edit_flag = true;
            // SetWinClickHandler runs synchronously on this thread before the timer thread is
            // started, so the two-second lockout counts from the moment the dispatch has finished,
            // not from the click.
            SetWinClickHandler();
            Thread t1 = new Thread(new ThreadStart(StartView));
            t1.Start();
        }
        /// <summary>
        /// Body of the thread started by Rb_btn_temp_Click. It sleeps 2000 ms and then clears
        /// edit_flag, after which the next click on the ribbon button is accepted again.
        /// </summary>
        public void StartView()
        {
            Thread.Sleep(2000);
            edit_flag = false;
        }

        /// <summary>
        /// 当结束放映时候调用
        /// </summary>
        private void Application_SlideShowEnd(Presentation Pres)
        {
            string strInfo = "";
            // Only pptStartOREnd is set, to End. Every other JSZSModel field keeps its default
            // value in the JSON that is sent.
            JSZSModel jszs_model = new JSZSModel();
            jszs_model.pptStartOREnd = PPTStartOREnd.End;
            // The encoding order is JSON, trim, Base64, then GZip. The receiver of
            // SendMessageToJSZS must therefore decompress first and Base64-decode second.
            strInfo = StaticFunctionHelper.ObjectToJson(jszs_model).Trim();
            strInfo = StaticFunctionHelper.strTobase64(strInfo);
            strInfo = StaticFunctionHelper.GZipCompressString(strInfo);
            PreLessonAssistantHandler.SendMessageToJSZS(EvreDorCustom.解除锁屏, strInfo);
            // The tool browser is told to leave full screen only when IsCheckRalvaRia returns
            // false. When it returns true, the JSZS message above is the only one sent.
            if (!StaticFunctionHelper.IsCheckRalvaRia())
            {
                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.解除全屏, "");
            }
        }

        /// <summary>
        /// Runs when a slide show starts. It first scans the current slide for a linked shape and,
        /// when one is found and IsCheckRalvaRia is false, sends that link to the tool browser. It
        /// then always attempts to send JSZS the DSPLAYPPT command with the slide count, the
        /// position, the monitor flag and the version.
        /// </summary>
        private void Application_SlideShowBegin(SlideShowWindow Wn)
        {
            try
            {
                // bInBegin is cleared at the start of every show. NextSlide, PreviousSlide and
                // LocationSlide set it to true before they move the show.
                bInBegin = false;
                bool monitor_flag = false;
                // monitor_flag is true only when the show window's left edge is exactly 0. For
                // example, a window at Left 0 gives true, and one at Left 1920 gives false.
                if (Wn.Left == 0)
                    monitor_flag = true;
                else
                    monitor_flag = false;
                // These defaults of 1 and the empty strings are what gets sent if reading the
                // count, the position or the shapes throws. The JSZS start message is built after
                // all the nested try blocks have finished.
                int pptCount = 1;
                int postion = 1;
                string url_address = "";
                string sp_tittle = "";
                try
                {
                    try
                    {
                        pptCount = Wn.Presentation.Slides.Count;
                        // The position sent to JSZS is read through Presentation.SlideShowWindow.
                        // The slide that is scanned for shapes is located separately, through
                        // Wn.View.
                        postion = Wn.Presentation.SlideShowWindow.View.CurrentShowPosition;
                        try
                        {
                            int position = Wn.View.CurrentShowPosition;
                            Slide sd = Wn.Presentation.Slides[position];
                            bool have_Hyperlink = false;
                            // Shapes are checked in collection order. Every matching branch breaks
                            // out of the loop, so only the first shape that matches any prefix is
                            // used.
                            if (sd != null && sd.Shapes.Count > 0)
                            {
                                foreach (Shape sp in sd.Shapes)
                                {
                                    // EXIT_URL and DSRENOCOLOR shapes take their address from the
                                    // click action's hyperlink and use the shape name as the
                                    // title. Any exception raised while reading a shape lands in
                                    // the innermost catch, which logs it together with its stack
                                    // trace.
                                    if (sp.Name.StartsWith(EvreDorCustom.EXIT_URL) || sp.Name.StartsWith(EvreDorCustom.DSRENOCOLOR))
                                    {
                                        url_address = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                        sp_tittle = sp.Name;
                                        have_Hyperlink = true;
                                        break;
                                    }
                                    else if (sp.Name.StartsWith(EvreDorCustom.DSRE) || sp.Name.StartsWith(EvreDorCustom.SASOFTFS))
                                    {
                                        // DSRE and SASOFTFS shapes are handled exactly like the
                                        // branch above; only the prefix test differs.
                                        url_address = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                        sp_tittle = sp.Name;
                                        have_Hyperlink = true;
                                        break;
                                    }
                                    else if (sp.Name.StartsWith(EvreDorCustom.DSRENOCOLOR2))
                                    {
                                        // DSRENOCOLOR2 is tested after the EXIT_URL/DSRENOCOLOR
                                        // branch. A name that satisfies both tests is therefore
                                        // handled by the earlier branch.
                                        url_address = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                        sp_tittle = sp.Name;
                                        have_Hyperlink = true;
                                        break;
                                    }
                                    else if (sp.Name.StartsWith(EvreDorCustom.DSIMAGEHIDE))
                                    {
                                        // DSIMAGEHIDE is the last Name prefix tested before the
                                        // fallback to the Title.
                                        url_address = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                        sp_tittle = sp.Name;
                                        have_Hyperlink = true;
                                        break;
                                    }
                                    else if (Convert.ToDouble(StaticParam.s_Verion) > 12)//是wps
                                    {//兼容一下wps
                                        if (sp.Title.StartsWith(EvreDorCustom.EXIT_URL) || sp.Title.StartsWith(EvreDorCustom.DSRENOCOLOR))
                                        {
                                            url_address = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                            sp_tittle = sp.Title;
                                            // Copying Title into Name lets later Name-based
                                            // checks, such as those in SetWinClickHandler and in
                                            // the next-slide handler, recognize this shape
                                            // directly.
                                            sp.Name = sp.Title;
                                            have_Hyperlink = true;
                                            break;
                                        }
                                        else if (sp.Title.StartsWith(EvreDorCustom.DSRE) || sp.Title.StartsWith(EvreDorCustom.SASOFTFS))
                                        {
                                            url_address = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                            sp_tittle = sp.Title;
                                            sp.Name = sp.Title;
                                            have_Hyperlink = true;
                                            break;
                                        }
                                        else if (sp.Title.StartsWith(EvreDorCustom.DSRENOCOLOR2))
                                        {
                                            url_address = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                            sp_tittle = sp.Title;
                                            sp.Name = sp.Title;
                                            have_Hyperlink = true;
                                            break;
                                        }
                                        else if (sp.Title.StartsWith(EvreDorCustom.DSIMAGEHIDE))
                                        {
                                            url_address = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                            sp_tittle = sp.Title;
                                            sp.Name = sp.Title;
                                            have_Hyperlink = true;
                                            break;
                                        }
                                    }
                                }
                                // When have_Hyperlink is true, url_address and sp_tittle hold the
                                // values from the first matching shape.
                                if (have_Hyperlink)
                                {
                                    // The link goes to the tool browser only when IsCheckRalvaRia
                                    // is false. Otherwise nothing is sent for the shape.
                                    if (!StaticFunctionHelper.IsCheckRalvaRia())
                                    {
                                        SendParameterModel sendModel = new SendParameterModel();
                                        JSZSModel model = new JSZSModel();
                                        model.url_address = url_address;
                                        model.sp_tittle = sp_tittle;
                                        sendModel.jszs_model = model;
                                        // This uses the same JSON, Base64 and GZip chain, but the
                                        // JSZSModel is wrapped in SendParameterModel.jszs_model
                                        // and sent with the ToolURL command.
                                        string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(sendModel).Trim()));
                                        PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolURL, strInfo);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("Application_SlideShowBegin=" + ex.Message + "-->" + ex.StackTrace, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("Application_SlideShowBegin=" + ex.Message, true);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("Application_SlideShowBegin=" + ex.Message, true);
                }
                // This start notice is built after all the inner handlers, so it is sent whether
                // or not the shape scan succeeded. Only the outermost catch can stop it.
                JSZSModel jszs_model = new JSZSModel();
                jszs_model.monitor_flag = monitor_flag;
                jszs_model.pptStartOREnd = PPTStartOREnd.Start;
                jszs_model.all_count = pptCount;
                jszs_model.current_position = postion;
                jszs_model.office_version = StaticParam.s_Verion;
                string strInfo1 = StaticFunctionHelper.ObjectToJson(jszs_model).Trim();
                strInfo1 = StaticFunctionHelper.strTobase64(strInfo1);
                strInfo1 = StaticFunctionHelper.GZipCompressString(strInfo1);
                PreLessonAssistantHandler.SendMessageToJSZS(EvreDorCustom.DSPLAYPPT, strInfo1);
            }
            catch (Exception ex)
            {
                InfoLog.write("Application_SlideShowBegin=" + ex.Message, true);
            }
        }

        /// <summary>
        /// PPT切换到下一张播放的时候时候调用的
        /// </summary>
        private void Application_SlideShowNextSlide(SlideShowWindow Wn)
        {
            // The slide count and the current SlideIndex are sent to JSZS before any shape work
            // begins. A failure during the scan therefore does not hold back the position update.
            int pptCount = Wn.Presentation.Slides.Count;
            string strInfo = StaticFunctionHelper.ObjectToJson(new JSZSModel()
            {
                current_position = Wn.View.Slide.SlideIndex,
                all_count = pptCount
            }).Trim();
            strInfo = StaticFunctionHelper.strTobase64(strInfo);
            strInfo = StaticFunctionHelper.GZipCompressString(strInfo);
            PreLessonAssistantHandler.SendMessageToJSZS(EvreDorCustom.动态PPT跳转, strInfo);
            // The event thread pauses for 200 ms between the position notice and the shape scan.
            Thread.Sleep(200);
            try
            {
                // The scan follows the same pattern as in Application_SlideShowBegin, with one
                // addition: the QT_FILE prefix, which sends its own command and leaves
                // have_Hyperlink false.
                int position = Wn.View.CurrentShowPosition;
                Slide sd = Wn.Presentation.Slides[position];
                string push_url = "";
                string title = "";
                bool have_Hyperlink = false;
                if (sd != null && sd.Shapes.Count > 0)
                {
                    foreach (Shape sp in sd.Shapes)
                    {
                        if (sp.Name.StartsWith(EvreDorCustom.EXIT_URL) || sp.Name.StartsWith(EvreDorCustom.DSRENOCOLOR))
                        {
                            push_url = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                            title = sp.Name;
                            have_Hyperlink = true;
                            break;
                        }
                        else if (sp.Name.StartsWith(EvreDorCustom.QT_FILE))
                        {
                            // The shape name is split on SASOF_INFO_SPLIT, and element 1 is taken
                            // as the custom XML part ID. A name without the separator gives a
                            // one-element array, and indexing element 1 throws into the catch
                            // below.
                            string[] strSplitInfo = sp.Name.Trim().Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None);
                            string sp_info = strSplitInfo[1];
                            // The text of the /root/url node is sent to JSZS unchanged with
                            // PUSH_CC, with no JSON, Base64 or GZip step. It is sent only when
                            // IsCheckRalvaRia is true; otherwise the loop ends and nothing is
                            // sent.
                            string push = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts.SelectByID(sp_info).SelectSingleNode("/root/url").Text;
                            if (!StaticFunctionHelper.IsCheckRalvaRia())
                                break;
                            InfoLog.write("临时命令1", true);
                            PreLessonAssistantHandler.SendMessageToJSZS(EvreDorCustom.PUSH_CC, push);
                            InfoLog.write("临时命令2", true);
                            break;
                        }
                        else if (sp.Name.StartsWith(EvreDorCustom.DSRE) || sp.Name.StartsWith(EvreDorCustom.SASOFTFS))
                        {
                            // DSRE and SASOFTFS shapes are handled like EXIT_URL shapes and keep
                            // the shape name as the title.
                            push_url = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                            title = sp.Name;
                            have_Hyperlink = true;
                            break;
                        }
                        else if (sp.Name.StartsWith(EvreDorCustom.DSRENOCOLOR2))
                        {
                            push_url = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                            title = sp.Name;
                            have_Hyperlink = true;
                            break;
                        }
                        else if (sp.Name.StartsWith(EvreDorCustom.DSIMAGEHIDE))
                        {
                            // DSIMAGEHIDE is the last Name prefix tested before the Title
                            // fallback.
                            push_url = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                            title = sp.Name;
                            have_Hyperlink = true;
                            break;
                        }
                        else if (Convert.ToDouble(StaticParam.s_Verion) > 12)//是wps
                        {//兼容一下wps
                            // This Title fallback runs only for shapes whose Name matched no
                            // prefix, and only when the version value is above 12. Each match also
                            // copies the Title into the Name.
                            if (sp.Title.StartsWith(EvreDorCustom.EXIT_URL) || sp.Title.StartsWith(EvreDorCustom.DSRENOCOLOR))
                            {
                                push_url = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                title = sp.Title;
                                sp.Name = sp.Title;
                                have_Hyperlink = true;
                                break;
                            }
                            else if (sp.Title.StartsWith(EvreDorCustom.QT_FILE))
                            {
                                // This is the QT_FILE case read from the Title: the XML part ID
                                // comes from the Title, and the /root/url text is sent raw with
                                // PUSH_CC only when IsCheckRalvaRia is true.
                                string[] strSplitInfo = sp.Title.Trim().Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None);
                                string sp_info = strSplitInfo[1];
                                string push = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts.SelectByID(sp_info).SelectSingleNode("/root/url").Text;
                                if (!StaticFunctionHelper.IsCheckRalvaRia())
                                    break;
                                InfoLog.write("临时命令1", true);
                                PreLessonAssistantHandler.SendMessageToJSZS(EvreDorCustom.PUSH_CC, push);
                                InfoLog.write("临时命令2", true);
                                break;
                            }
                            else if (sp.Title.StartsWith(EvreDorCustom.DSRE) || sp.Title.StartsWith(EvreDorCustom.SASOFTFS))
                            {
                                push_url = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                title = sp.Title;
                                sp.Name = sp.Title;
                                have_Hyperlink = true;
                                break;
                            }
                            else if (sp.Title.StartsWith(EvreDorCustom.DSRENOCOLOR2))
                            {
                                push_url = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                title = sp.Title;
                                sp.Name = sp.Title;
                                have_Hyperlink = true;
                                break;
                            }
                            else if (sp.Title.StartsWith(EvreDorCustom.DSIMAGEHIDE))
                            {
                                push_url = sp.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                title = sp.Title;
                                sp.Name = sp.Title;
                                have_Hyperlink = true;
                                break;
                            }
                        }
                    }
                    // When a link was found, IsCheckRalvaRia chooses the receiver. True sends a
                    // bare JSZSModel to JSZS with PUSH_CC1; false wraps the model in
                    // SendParameterModel and sends it to the tool browser with ToolURL.
                    if (have_Hyperlink)
                    {
                        if (StaticFunctionHelper.IsCheckRalvaRia())
                        {
                            // strInfo is reused here and overwrites the position payload that was
                            // built at the top, which has already been sent.
                            strInfo = StaticFunctionHelper.ObjectToJson(new JSZSModel() { url_address = push_url, sp_tittle = title }).Trim();
                            strInfo = StaticFunctionHelper.strTobase64(strInfo);
                            strInfo = StaticFunctionHelper.GZipCompressString(strInfo);
                            InfoLog.write("推送网络资源", true);
                            PreLessonAssistantHandler.SendMessageToJSZS(EvreDorCustom.PUSH_CC1, strInfo);
                            InfoLog.write("临时命令2", true);
                        }
                        else//未来中心老工具
                        {
                            SendParameterModel sendModel = new SendParameterModel();
                            JSZSModel model = new JSZSModel();
                            model.url_address = push_url;
                            model.sp_tittle = title;
                            sendModel.jszs_model = model;
                            string strInfo1 = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(sendModel).Trim()));
                            InfoLog.write("向工具发送停止播放指令", true);
                            PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolURL, strInfo1);
                            InfoLog.write("向工具发送停止播放指令", true);
                        }
                    }
                    else
                    {
                        // No linked shape was found on the new slide, which includes the case of a
                        // QT_FILE match. The tool browser is told to leave full screen only when
                        // IsCheckRalvaRia is false.
                        if (!StaticFunctionHelper.IsCheckRalvaRia())
                        {
                            PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.解除全屏, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Application_SlideShowNextSlide=" + ex.Message + "-->" + ex.StackTrace, true);
            }
            try
            {
                // Reactivates the show window after the messages have gone out. Any failure here
                // is swallowed without being logged.
                Wn.Presentation.SlideShowWindow.Activate();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 网络资源-编辑窗口时候调用
        /// </summary>
        private void Application_WindowSelectionChange(Selection Sel)
        {
            // Only logs. It records whether the selection is shapes, whether a single shape is
            // selected and whether that shape is a picture, and it takes no other action.
            try
            {
                InfoLog.write("开始", true);
                //判断在哪个窗口选中图片
                if (Sel.Type == PpSelectionType.ppSelectionShapes)
                {
                    InfoLog.write("是在ppt页面选中的图片", true);
                    ShapeRange curShp = Sel.ShapeRange;
                    InfoLog.write("354行代码结束", true);
                    if (Sel.ShapeRange.Count == 1)
                    {
                        InfoLog.write("进入单选图片", true);
                        if (curShp.Type == Microsoft.Office.Core.MsoShapeType.msoPicture)
                        {
                            InfoLog.write("单选是一张图片", true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("error = " + ex.Message, true);
            }
        }
        /// <summary>
        /// 绑定事件函数
        /// </summary>
        private void SetWinClickHandler()
        {
            // hyperlink_flag records whether any prefix branch ran, and it decides whether the 'no
            // link' box is shown at the end. The Name branches and the Title branches are
            // evaluated independently, so one shape can trigger two sends.
            try
            {
                bool hyperlink_flag = false;
                Selection sel = Globals.ThisAddIn.Application.ActiveWindow.Selection;
                // Only a shape selection is dispatched. Any other selection type falls to the
                // final else, which shows the combined 'no link or nothing selected' message.
                if (sel != null && sel.Type == PpSelectionType.ppSelectionShapes)
                {
                    // app_ppt_wps decides how the selection is read. The WPS path uses only the
                    // first shape of the range (sp_dws); the other path reads Name, Title and
                    // ActionSettings from the whole ShapeRange (psp_dws).
                    if (app_ppt_wps == PPTORWPS.WPS)
                    {
                        sp_dws = sel.ShapeRange[1];
                        // A SASOFTFS shape carries an XML part ID after SASOF_INFO_SPLIT. The
                        // /root/url text of that part is Base64-decoded into a tool name and a
                        // tool id joined by SEPARATOR, with element 0 as the name and element 1 as
                        // the id.
                        if (!sp_dws.Name.Equals("") && sp_dws.Name.StartsWith(EvreDorCustom.SASOFTFS))
                        {
                            hyperlink_flag = true;
                            string info = sp_dws.Name.Trim().Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None)[1];
                            string message = "";
                            try
                            {
                                message = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts.SelectByID(info).SelectSingleNode("/root/url").Text;
                            }
                            catch (Exception ex) { InfoLog.write("点击的元素没有附加资源" + ex.Message, true); }                            
                            message = StaticFunctionHelper.Base64ToStr(message);
                            string toolname = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[0];
                            string toolid = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[1];
                            // The tool id is looked up on the server. A send happens only when
                            // success equals the string "true"; file_id is then suffixed with
                            // FILESID, and the shape's click hyperlink becomes the url.
                            WebUtil.ResourceByChar_List sub_flag = WebUtil.GetResourceByChar(toolid);
                            if (sub_flag.success.Equals("true"))//存在
                            {
                                string toolfileid = sub_flag.res_info.file_id;
                                ActionSetting actionSet = sp_dws.ActionSettings[PpMouseActivation.ppMouseClick];
                                SendParameterModel model = new SendParameterModel();
                                model.m_pro = EvreDorCustom.ToolID;
                                ToolModel tool_model = new ToolModel();
                                tool_model.editor_type = EvreDorCustom.SASOF;
                                tool_model.file_id = toolfileid + EvreDorCustom.FILESID;
                                tool_model.toolname = toolname;
                                tool_model.toolid = toolid;
                                tool_model.url = actionSet.Hyperlink.Address;
                                model.tool_Model = tool_model;
                                string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                            }
                            else
                            {
                                // When the tool is not found, a modal alert tells the user to add
                                // the tool in the resource manager first, and nothing is sent to
                                // the tool browser.
                                DsAlertWindow dw = new DsAlertWindow("友情提示", "工具还未添加，请于资源管理器中添加工具");
                                dw.ShowDialog();
                            }
                        }
                        else if (!sp_dws.Name.Equals("") && sp_dws.Name.StartsWith(EvreDorCustom.DSRE))
                        {
                            // DSRE shapes store a tool name and a URL instead of an id. No server
                            // lookup is made, and editor_type is QT_URL_TYPE. In this branch a
                            // failed part lookup is not caught locally but reaches the outer
                            // catch.
                            hyperlink_flag = true;
                            string info = "";
                            info = sp_dws.Name.Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None)[1];
                            string message = Application.ActivePresentation.CustomXMLParts.SelectByID(info).SelectSingleNode("/root/url").Text;
                            message = StaticFunctionHelper.Base64ToStr(message);
                            string toolname = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[0];
                            string toolurl = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[1];
                            SendParameterModel model = new SendParameterModel();
                            model.m_pro = EvreDorCustom.ToolID;
                            ToolModel tool_model = new ToolModel();
                            tool_model.editor_type = EvreDorCustom.QT_URL_TYPE;
                            tool_model.url = toolurl;
                            tool_model.toolname = toolname;
                            model.tool_Model = tool_model;
                            string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                            PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                        }
                        else if (!sp_dws.Name.Equals("") && sp_dws.Name.StartsWith(EvreDorCustom.EXIT_URL))
                        {
                            // EXIT_URL shapes use the click hyperlink directly. Every occurrence
                            // of PPTLAB_CMD in it is replaced by PPTLAB_CMD_SEP2 before it is sent
                            // as EXIT_URL_TYPE.
                            hyperlink_flag = true;
                            InfoLog.write("点击了退出按钮", true);
                            string open_url = sp_dws.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                            SendParameterModel model = new SendParameterModel();
                            model.m_pro = EvreDorCustom.ToolID;
                            ToolModel tool_model = new ToolModel();
                            tool_model.editor_type = EvreDorCustom.EXIT_URL_TYPE;
                            tool_model.url = open_url.Replace(EvreDorCustom.PPTLAB_CMD, EvreDorCustom.PPTLAB_CMD_SEP2);
                            model.tool_Model = tool_model;
                            string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                            PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                        }
                        // When the version value is above 12, the Title is checked against the
                        // same three prefixes, independently of the Name branches. A match copies
                        // the Title into the Name so that later Name checks recognize the shape.
                        if (Convert.ToDouble(StaticParam.s_Verion) > 12)//是wps
                        {//兼容一下wps
                            if (!sp_dws.Title.Equals("") && sp_dws.Title.StartsWith(EvreDorCustom.SASOFTFS))
                            {
                                hyperlink_flag = true;
                                sp_dws.Name = sp_dws.Title;
                                string wps_info = "";
                                wps_info = sp_dws.Title.Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None)[1];
                                string message = Application.ActivePresentation.CustomXMLParts.SelectByID(wps_info).SelectSingleNode("/root/url").Text;
                                message = StaticFunctionHelper.Base64ToStr(message);
                                string toolname = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[0];
                                string toolid = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[1];
                                WebUtil.ResourceByChar_List sub_flag = WebUtil.GetResourceByChar(toolid);
                                // Unlike the Name branch, a failed server lookup here shows no
                                // alert. hyperlink_flag is still true, so no 'no link' box appears
                                // either.
                                if (sub_flag.success.Equals("true"))//存在
                                {
                                    string toolfileid = sub_flag.res_info.file_id;
                                    ActionSetting actionSet = sp_dws.ActionSettings[PpMouseActivation.ppMouseClick];
                                    SendParameterModel model = new SendParameterModel();
                                    model.m_pro = EvreDorCustom.ToolID;
                                    ToolModel tool_model = new ToolModel();
                                    tool_model.editor_type = EvreDorCustom.SASOF;
                                    tool_model.file_id = toolfileid + EvreDorCustom.FILESID;
                                    tool_model.toolname = toolname;
                                    tool_model.toolid = toolid;
                                    tool_model.url = actionSet.Hyperlink.Address;
                                    model.tool_Model = tool_model;
                                    string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                                    PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                                }
                            }
                            else if (!sp_dws.Title.Equals("") && sp_dws.Title.StartsWith(EvreDorCustom.DSRE))
                            {
                                hyperlink_flag = true;
                                sp_dws.Name = sp_dws.Title;
                                string wps_info = "";
                                wps_info = sp_dws.Title.Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None)[1];
                                string message = Application.ActivePresentation.CustomXMLParts.SelectByID(wps_info).SelectSingleNode("/root/url").Text;
                                message = StaticFunctionHelper.Base64ToStr(message);
                                string toolname = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[0];
                                string toolurl = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[1];
                                SendParameterModel model = new SendParameterModel();
                                model.m_pro = EvreDorCustom.ToolID;
                                ToolModel tool_model = new ToolModel();
                                tool_model.editor_type = EvreDorCustom.QT_URL_TYPE;
                                tool_model.url = toolurl;
                                tool_model.toolname = toolname;
                                model.tool_Model = tool_model;
                                string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                            }else if (!sp_dws.Title.Equals("") && sp_dws.Title.StartsWith(EvreDorCustom.EXIT_URL))
                            {
                                hyperlink_flag = true;
                                sp_dws.Name = sp_dws.Title;
                                InfoLog.write("点击了退出按钮", true);
                                string open_url = sp_dws.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                SendParameterModel model = new SendParameterModel();
                                model.m_pro = EvreDorCustom.ToolID;
                                ToolModel tool_model = new ToolModel();
                                tool_model.editor_type = EvreDorCustom.EXIT_URL_TYPE;
                                tool_model.url = open_url.Replace(EvreDorCustom.PPTLAB_CMD, EvreDorCustom.PPTLAB_CMD_SEP2);
                                model.tool_Model = tool_model;
                                string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                            }
                        }
                        // The 'no link' message box appears only if neither the Name checks nor
                        // the Title checks matched.
                        if (!hyperlink_flag)
                        {
                            MessageBox.Show("选中的图片没有添加链接地址(10)", "友情提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        psp_dws = sel.ShapeRange;
                        // This is the non-WPS counterpart of the SASOFTFS branch above. The same
                        // decode-and-lookup steps run on the range's Name and hyperlink.
                        if (!psp_dws.Name.Equals("") && psp_dws.Name.StartsWith(EvreDorCustom.SASOFTFS))
                        {
                            hyperlink_flag = true;
                            string info = psp_dws.Name.Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None)[1];
                            string message = "";
                            try
                            {
                                message = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts.SelectByID(info).SelectSingleNode("/root/url").Text;
                            }
                            catch { }                            
                            message = StaticFunctionHelper.Base64ToStr(message);
                            string toolname = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[0];
                            string toolid = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[1];
                            WebUtil.ResourceByChar_List sub_flag = WebUtil.GetResourceByChar(toolid);
                            // When the server lookup fails on this path, nothing is sent and no
                            // alert is shown.
                            if (sub_flag.success.Equals("true"))//存在
                            {
                                string toolfileid = sub_flag.res_info.file_id;
                                ActionSetting actionSet = psp_dws.ActionSettings[PpMouseActivation.ppMouseClick];
                                SendParameterModel model = new SendParameterModel();
                                model.m_pro = EvreDorCustom.ToolID;
                                ToolModel tool_model = new ToolModel();
                                tool_model.editor_type = EvreDorCustom.SASOF;
                                tool_model.file_id = toolfileid + EvreDorCustom.FILESID;
                                tool_model.toolname = toolname;
                                tool_model.toolid = toolid;
                                tool_model.url = actionSet.Hyperlink.Address;
                                model.tool_Model = tool_model;
                                string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                            }
                        }
                        else if (!psp_dws.Name.Equals("") && psp_dws.Name.StartsWith(EvreDorCustom.DSRE))
                        {
                            hyperlink_flag = true;
                            string wps_info = "";
                            wps_info = psp_dws.Name.Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None)[1];
                            // This branch reads the XML through CustomerData, indexed by the ID,
                            // instead of CustomXMLParts.SelectByID. Both Title branches below do
                            // the same.
                            string message = Application.ActivePresentation.CustomerData[wps_info].SelectSingleNode("/root/url").Text;
                            message = StaticFunctionHelper.Base64ToStr(message);
                            string toolname = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[0];
                            string toolurl = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[1];
                            SendParameterModel model = new SendParameterModel();
                            model.m_pro = EvreDorCustom.ToolID;
                            ToolModel tool_model = new ToolModel();
                            tool_model.editor_type = EvreDorCustom.QT_URL_TYPE;
                            tool_model.url = toolurl;
                            tool_model.toolname = toolname;
                            model.tool_Model = tool_model;
                            string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                            PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                        }
                        else if (!psp_dws.Name.Equals("") && psp_dws.Name.StartsWith(EvreDorCustom.EXIT_URL))
                        {
                            hyperlink_flag = true;
                            InfoLog.write("点击了退出按钮", true);
                            string open_url = psp_dws.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                            SendParameterModel model = new SendParameterModel();
                            model.m_pro = EvreDorCustom.ToolID;
                            ToolModel tool_model = new ToolModel();
                            tool_model.editor_type = EvreDorCustom.EXIT_URL_TYPE;
                            // This applies the same PPTLAB_CMD to PPTLAB_CMD_SEP2 replacement as
                            // the WPS exit branch before sending EXIT_URL_TYPE.
                            tool_model.url = open_url.Replace(EvreDorCustom.PPTLAB_CMD, EvreDorCustom.PPTLAB_CMD_SEP2);
                            model.tool_Model = tool_model;
                            string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                            PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                        }
                        if (Convert.ToDouble(StaticParam.s_Verion) > 12)//是wps
                        {//兼容一下wps
                            // This Title fallback matches the WPS one, except that part data comes
                            // from CustomerData, and it also overwrites the range's Name with its
                            // Title.
                            if (!psp_dws.Title.Equals("") && psp_dws.Title.StartsWith(EvreDorCustom.SASOFTFS))
                            {
                                hyperlink_flag = true;
                                psp_dws.Name = psp_dws.Title;
                                string info = "";
                                info = psp_dws.Title.Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None)[1];
                                string message = Application.ActivePresentation.CustomerData[info].SelectSingleNode("/root/url").Text;
                                message = StaticFunctionHelper.Base64ToStr(message);
                                string toolname = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[0];
                                string toolid = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[1];
                                WebUtil.ResourceByChar_List sub_flag = WebUtil.GetResourceByChar(toolid);
                                if (sub_flag.success.Equals("true"))//存在
                                {
                                    string toolfileid = sub_flag.res_info.file_id;
                                    ActionSetting actionSet = psp_dws.ActionSettings[PpMouseActivation.ppMouseClick];
                                    SendParameterModel model = new SendParameterModel();
                                    model.m_pro = EvreDorCustom.ToolID;
                                    ToolModel tool_model = new ToolModel();
                                    tool_model.editor_type = EvreDorCustom.SASOF;
                                    tool_model.file_id = toolfileid + EvreDorCustom.FILESID;
                                    tool_model.toolname = toolname;
                                    tool_model.toolid = toolid;
                                    tool_model.url = actionSet.Hyperlink.Address;
                                    model.tool_Model = tool_model;
                                    string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                                    PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                                }
                            }
                            else if (!psp_dws.Title.Equals("") && psp_dws.Title.StartsWith(EvreDorCustom.DSRE))
                            {
                                hyperlink_flag = true;
                                psp_dws.Name = psp_dws.Title;
                                string info = "";
                                info = psp_dws.Title.Split(new string[] { EvreDorCustom.SASOF_INFO_SPLIT }, StringSplitOptions.None)[1];
                                string message = Application.ActivePresentation.CustomerData[info].SelectSingleNode("/root/url").Text;
                                message = StaticFunctionHelper.Base64ToStr(message);
                                string toolname = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[0];
                                string toolurl = message.Split(new string[] { EvreDorCustom.SEPARATOR }, StringSplitOptions.None)[1];
                                SendParameterModel model = new SendParameterModel();
                                model.m_pro = EvreDorCustom.ToolID;
                                ToolModel tool_model = new ToolModel();
                                tool_model.editor_type = EvreDorCustom.QT_URL_TYPE;
                                tool_model.url = toolurl;
                                tool_model.toolname = toolname;
                                model.tool_Model = tool_model;
                                string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                            }
                            else if (!psp_dws.Title.Equals("") && psp_dws.Title.StartsWith(EvreDorCustom.EXIT_URL))
                            {
                                hyperlink_flag = true;
                                psp_dws.Name = psp_dws.Title;
                                InfoLog.write("点击了退出按钮", true);
                                string open_url = psp_dws.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address;
                                SendParameterModel model = new SendParameterModel();
                                model.m_pro = EvreDorCustom.ToolID;
                                ToolModel tool_model = new ToolModel();
                                tool_model.editor_type = EvreDorCustom.EXIT_URL_TYPE;
                                tool_model.url = open_url.Replace(EvreDorCustom.PPTLAB_CMD, EvreDorCustom.PPTLAB_CMD_SEP2);
                                model.tool_Model = tool_model;
                                string strInfo = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(model).Trim()));
                                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.ToolID, strInfo);
                            }
                        }
                        // The message is shown only when no Name branch and no Title branch set
                        // hyperlink_flag.
                        if (!hyperlink_flag)
                        {
                            MessageBox.Show("选中的图片没有添加链接地址(10)", "友情提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
                else
                {
                    // Reached when the selection is not shapes, for example when slides or text
                    // are selected.
                    MessageBox.Show("选中的图片没有添加链接地址【 或 】你未选中任何内容", "友情提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                
            }
            catch (Exception ex)
            {
                InfoLog.write("SetWinClickHandler=" + ex.Message + "," + ex.StackTrace, true);
            }
        }
        
        /// <summary>
        /// Timer callback with an ElapsedEventArgs signature. It fetches the teaching progress and
        /// sets the tab label to the stage name followed by the subject name; stage "A" with
        /// subject "B" gives the label "AB". A null result or any exception is only logged.
        /// </summary>
        private void ChangeTabLabel(object source, ElapsedEventArgs e)
        {
            try {
                SchemeInfoModel info = WebUtil.GetTeachingProgress();
                if (info != null)
                {
                    tab.Label = info.Stage_name + info.Subject_name;
                }
                else
                {
                    InfoLog.write(@"未能获取到当前教材信息", true);
                }
            }
            catch (Exception ex) {
                InfoLog.write(ex.Message, true);
            }
            
        }
        /// <summary>
        /// 检测登陆
        /// </summary>
        private void CheckThirdLogin() {
            // Asks the server whether third-party login is enabled, with a 5000 ms timeout. A
            // third_login value of "0" fetches the login settings through GetThirdLoginUrl; any
            // other value turns off both third-party login flags in SystemConfigInfo.
            string url = SystemConfigInfo.s_server + "/327/third-login.htm";
            try
            {
                HttpParamsModel httpParam = new HttpParamsModel();
                httpParam.Outtimer = 5000;
                httpParam.Url = url;
                string resultMsg = WebUtil.HttpWebRequestAPI(httpParam);
                // An empty Errormsg on the model after the call is treated as success. Only in
                // that case is the body parsed; otherwise the error text is logged and the flags
                // stay as they were.
                if (httpParam.Errormsg.Trim().Equals(""))
                {
                    // If the response has no third_login field, url_item is null and the ToString
                    // call throws into the catch, which logs it.
                    JToken url_item = ((JObject)JsonConvert.DeserializeObject(resultMsg))["third_login"];
                    if (url_item.ToString().Equals("0"))
                    {
                        GetThirdLoginUrl();
                    }
                    else
                    {
                        SystemConfigInfo.m_bIsCalleFen = false;
                        SystemConfigInfo.m_bNewThirdLogin = false;
                    }
                }
                else {
                    InfoLog.write("请求图标="+httpParam.Errormsg,true);
                }

            }
            catch (Exception ex) {
                InfoLog.write(string.Concat("未能成功请求webser接口[", "uninstallExe" , "],请检查网络是否链接以及服务端是否开源提供服务,", "详情:", ex.Message, "\r\n", ex.StackTrace), true);
            }
        }
        private void GetThirdLoginUrl()
        {
            // Fetches the third-party login settings with a 5000 ms timeout. Only when flag reads
            // "true", compared case-insensitively, are both login flags turned on and the URLs,
            // the unique id and the window size stored in SystemConfigInfo.
            string url = SystemConfigInfo.s_server + "/327/third-login-url.htm";
            try {
                HttpParamsModel httpParam = new HttpParamsModel() {
                    Outtimer = 5000,
                    Url = url
                };
                string resultMsg = WebUtil.HttpWebRequestAPI(httpParam);
                if (httpParam.Errormsg.Trim().Equals(""))
                {
                    JObject jo = (JObject)JsonConvert.DeserializeObject(resultMsg);
                    // A missing flag, width, height or URL field makes its indexer return null and
                    // the ToString call throw, and the outer catch only logs that.
                    if (jo["flag"].ToString().ToLower() == "true")
                    {
                        //登陆窗体大小
                        string width_login = jo["width"].ToString();
                        string height_login = jo["height"].ToString();
                        //生成登陆地址的地址
                        string login_url = jo["login_url"].ToString();
                        //校验token地市的地址
                        string check_url = jo["check_url"].ToString();
                        //生成登陆的uniqueid
                        string person_Id = jo["uniqueid"].ToString();
                        SystemConfigInfo.m_bIsCalleFen = true;
                        SystemConfigInfo.m_bNewThirdLogin = true;
                        SystemConfigInfo.m_callefenLoginUrl = login_url;
                        SystemConfigInfo.m_callefenCheckUrl = check_url;
                        SystemConfigInfo.m_callefenPersonId = person_Id;
                        // int.Parse throws on a non-numeric width or height. By that point the
                        // flags and URLs above are already stored, so a bad size leaves login
                        // enabled with the previous window dimensions, and the exception is only
                        // logged.
                        SystemConfigInfo.m_loginwidth = int.Parse(width_login);
                        SystemConfigInfo.m_loginheight = int.Parse(height_login);
                    }
                    else {
                        InfoLog.write("未能获取成功="+resultMsg, true);
                    }
                }

            }
            catch (Exception ex)
            {
                InfoLog.write(string.Concat("未能成功请求webser接口[", "uninstallExe", "],请检查网络是否链接以及服务端是否开源提供服务,", "详情:", ex.Message, "\r\n", ex.StackTrace), true);
            }
        }
        /// <summary>
        /// 页面单个按钮主方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RibbonControlButton_Click(object sender, RibbonControlEventArgs e)
        {
            // Shared handler for most ribbon buttons. The ButtonModel in each control's Tag
            // selects the action by its Id.
            RibbonControl rb = sender as RibbonControl;
            // When iviewwindow is set, the panel is made visible and the method returns without
            // dispatching. A button other than lastBtn is unchecked first, and a click on lastBtn
            // itself returns without any change.
            if (iviewwindow != null)//说明面板现在是打开的
            {
                iviewwindow.ChangeVisible(true);
                if (lastBtn != null && rb != lastBtn)
                {
                    if (rb is RibbonToggleButton)
                    {
                        (rb as RibbonToggleButton).Checked = false;
                    }
                    else if (rb is RibbonSplitButton)
                    {
                        (rb as RibbonSplitButton).Checked = false;
                    }
                }
                else
                {
                    return;
                }
                return;
            }
            else//说明面板现在是关闭的
            {
                // With no panel open, the clicked toggle button or split button is unchecked
                // before its action runs.
                if (rb is RibbonToggleButton)
                {
                    (rb as RibbonToggleButton).Checked = false;
                }
                else if (rb is RibbonSplitButton)
                {
                    (rb as RibbonSplitButton).Checked = false;
                }
            }
            ButtonModel bm = rb.Tag as ButtonModel;
            if(bm.Id.Equals(EvreDorCustom.DSHQ))//授课
            {
                // Each tool action first checks whether the tool browser is running. If it is not,
                // the action asks del_event to start it and waits 500 ms before sending the
                // command.
                if (!StaticFunctionHelper.CheckToolBrowser())
                {
                    del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
                    Thread.Sleep(500);
                }
                // SetParameterModel builds the payload from m_pro and a StaticURL address, and the
                // same id is used both as the command and as m_pro. FocusProcess then brings the
                // browser window to the front asynchronously.
                string strInfo = StaticFunctionHelper.SetParameterModel(new SendParameterModel() { m_pro = EvreDorCustom.SK_INFOID, url = StaticURL.strClassroomTestURL });
                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.SK_INFOID,strInfo);
                FocusProcess(); 
            }
            else if (bm.Id.Equals(EvreDorCustom.DSSHOW))//实操
            {
                if (!StaticFunctionHelper.CheckToolBrowser())
                {
                    del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
                    Thread.Sleep(500);
                }
                // This is the same sequence as the button above, with SC_INFOID and strSCURL.
                string strInfo = StaticFunctionHelper.SetParameterModel(new SendParameterModel() { m_pro = EvreDorCustom.SC_INFOID, url = StaticURL.strSCURL });
                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.SC_INFOID, strInfo);
                FocusProcess();
            }
            else if (bm.Id.Equals(EvreDorCustom.DSBD))//脑图
            {
                if (!StaticFunctionHelper.CheckToolBrowser())
                {
                    del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
                    Thread.Sleep(500);
                }
                // This is the same sequence, with NT_INFOID and strSubjectToolURL.
                string strInfo = StaticFunctionHelper.SetParameterModel(new SendParameterModel() { m_pro = EvreDorCustom.NT_INFOID, url = StaticURL.strSubjectToolURL });
                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.NT_INFOID, strInfo);
                FocusProcess();
            }
            else if (bm.Id.Equals(EvreDorCustom.DSBAN))//电子白板
            {
                if (!StaticFunctionHelper.CheckToolBrowser())
                {
                    del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
                    Thread.Sleep(500);
                }
                // This is the same sequence, with DZBB_INFOID and strSWDTURL.
                string strInfo = StaticFunctionHelper.SetParameterModel(new SendParameterModel() { m_pro = EvreDorCustom.DZBB_INFOID, url = StaticURL.strSWDTURL });
                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.DZBB_INFOID, strInfo);
                FocusProcess();
            }
            else if (bm.Id.Equals(EvreDorCustom.XKHD))//学科活动
            {
                if (!StaticFunctionHelper.CheckToolBrowser())
                {
                    del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
                    Thread.Sleep(500);
                }
                // This is the same sequence, with XKHD_INFO and strYXMBURL.
                string strInfo = StaticFunctionHelper.SetParameterModel(new SendParameterModel() { m_pro = EvreDorCustom.XKHD_INFO, url = StaticURL.strYXMBURL });
                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.XKHD_INFO, strInfo);
                FocusProcess();
            }
            else if (bm.Id.Equals(EvreDorCustom.UPLOADOW))//更新资源
            {
                if (!StaticFunctionHelper.CheckToolBrowser())
                {
                    del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
                    Thread.Sleep(500);
                }
                // The upload action reads the presentation's XML part into js_path. When
                // ReadXMLPart returns true, the text is Base64-decoded and deserialized as a
                // TeachModel; when it returns false, no model is used.
                string js_path = "";
                bool bFlag = StaticFunctionHelper.ReadXMLPart(ref js_path);
                TeachModel jstmodel = null;
                if (bFlag)
                {
                    js_path = StaticFunctionHelper.Base64ToStr(js_path);
                    jstmodel = (TeachModel)StaticFunctionHelper.Serializerjson(js_path, typeof(TeachModel));
                }
                else
                {
                    jstmodel = null;
                }
                // A missing model or an empty Suiteid opens Upload_form. A model that has a
                // Suiteid opens UploadAndUpdataForm. Both forms are modal and receive the model
                // through CurrentJsUploadModel.
                if (jstmodel == null || string.IsNullOrEmpty(jstmodel.Suiteid))
                {
                    Upload_form uf1 = new Upload_form { CurrentJsUploadModel = jstmodel };
                    uf1.ShowDialog();
                }
                else
                {
                    UploadAndUpdataForm uf = new UploadAndUpdataForm { CurrentJsUploadModel = jstmodel };
                    uf.ShowDialog();
                }
            }
            else if (bm.Id.Equals(EvreDorCustom.KAISHI))//开始上课
            {
                try
                {
                    // When IsCheckRalvaRia is false, the user is told to log in, with the tab
                    // named in the text chosen by m_TeachingType, and the method returns. Any
                    // other teaching type shows an empty message, and exceptions in this block are
                    // swallowed, so execution falls through to the send.
                    string strJsonData = "";
                    if (!StaticFunctionHelper.IsCheckRalvaRia())
                    {
                        if (StaticVariableEnum.m_TeachingType == TeachingType.DsNormalRoom)
                        {
                            strJsonData = "当前老师还未登录授课平台，请在[课前教学助手]选项卡中点击老师[头像]进行登录";
                        }
                        else if (StaticVariableEnum.m_TeachingType == TeachingType.DsCloudRoom)
                        {
                            strJsonData = "当前老师还未登录授课平台，请在[课件制作上传]选项卡中点击老师[头像]进行登录";
                        }
                        else if (StaticVariableEnum.m_TeachingType == TeachingType.DsPenPaperRoom)
                        {
                            strJsonData = "当前老师还未登录授课平台，请在[课件制作上传]选项卡中点击老师[头像]进行登录";
                        }
                        else if (StaticVariableEnum.m_TeachingType == TeachingType.DsWisdomRoom)
                        {
                            strJsonData = "当前老师还未登录授课平台，请在[资源管理器]选项卡中点击老师[头像]进行登录";
                        }
                        DialogResult dr = MessageBox.Show(strJsonData, "友情提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                        
                        return;
                    }
                }
                catch (Exception) { }
                if (!StaticFunctionHelper.CheckToolBrowser())
                {
                    del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
                    Thread.Sleep(500);
                }
                // teachingType is the integer value of bm.B_starttype written as a string, and
                // full_name is the active presentation's full path. The model goes through the
                // usual JSON, Base64 and GZip chain.
                string toolModel = StaticFunctionHelper.GZipCompressString(StaticFunctionHelper.strTobase64(StaticFunctionHelper.ObjectToJson(new JSZSModel()
                {
                    pptStartOREnd = PPTStartOREnd.Start,
                    teachingType = ((int)bm.B_starttype).ToString(),
                    full_name = Globals.ThisAddIn.Application.ActivePresentation.FullName,
                }).Trim()));
                PreLessonAssistantHandler.SendMessageToJSZS(EvreDorCustom.开始上课, toolModel);
            }
            else if (bm.Id.Equals(EvreDorCustom.DSLi))
            {
                // The login control may be either the split button itself or its first item, and
                // each case finds the other control from it.
                RibbonSplitButton rsb_login = null;
                RibbonButton rbtn_login = null;
                if (rb is RibbonSplitButton)
                {
                    rsb_login = rb as RibbonSplitButton;
                    rbtn_login = rsb_login.Items[0] as RibbonButton;
                }
                else
                {
                    rbtn_login = rb as RibbonButton;
                    rsb_login = rbtn_login.Parent as RibbonSplitButton;
                }
                // B_login_flag false means the click logs in, and true means it logs out.
                if (!bm.B_login_flag)//登陆
                {
                    // m_bIsCalleFen, which GetThirdLoginUrl sets, selects the SSO dialog. That
                    // dialog is kept in sso_login_win and reused, whereas LoginWin is created anew
                    // on each click.
                    if (SystemConfigInfo.m_bIsCalleFen)
                    {
                        if (sso_login_win == null)
                        {
                            sso_login_win = new SSODemo();
                        }
                        sso_login_win.ShowDialog(Application.ActiveWindow as System.Windows.Forms.IWin32Window);
                    }
                    else
                    {
                        login_win = new LoginWin();
                        login_win.ShowDialog(Application.ActiveWindow as System.Windows.Forms.IWin32Window);
                    }
                    // Success is read from SystemConfigInfo.m_bLoginSuccess after the modal dialog
                    // has closed.
                    if (SystemConfigInfo.m_bLoginSuccess)
                    {
                        try
                        {
                            // On success, the tool browser is started and 500 ms pass. The split
                            // button then shows the teacher photo and the name, and
                            // StaticURL.InitURL runs before the menu is updated.
                            del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
                            Thread.Sleep(500);
                            rsb_login.Image = StaticFunctionHelper.InitialBitmap(UserInfo.s_teacher_photo);
                            rsb_login.Label = UserInfo.s_person_name +EvreDorCustom.LOGIN_NAME1;
                            bm.B_login_flag = true;
                            StaticURL.InitURL();
                            if (rbtn_login.Visible)
                            {
                                rbtn_login.Label = EvreDorCustom.UPDATELOGIN;
                                rbtn_login.Image = bm.B_image_signout;
                            }
                            // Five named tool buttons are made visible in every group. Each group
                            // is then shown only if at least one of its items is visible, and the
                            // CUSTOMAPPLE group is hidden regardless. Any exception in this block
                            // is swallowed silently.
                            foreach (RibbonGroup rg in tab.Groups)//注意控制组的显示与隐藏
                            {
                                foreach (RibbonControl rc in rg.Items)
                                {
                                    ButtonModel bm1 = rc.Tag as ButtonModel;
                                    if (bm1.Name.Equals(EvreDorCustom.DSSHOW))
                                    {
                                        rc.Visible = true;
                                    }
                                    else if (bm1.Name.Equals(EvreDorCustom.DSBD))
                                    {
                                        rc.Visible = true;
                                    }
                                    else if (bm1.Name.Equals(EvreDorCustom.DSBAN))
                                    {
                                        rc.Visible = true;
                                    }
                                    else if (bm1.Name.Equals(EvreDorCustom.UPLOADOW))
                                    {
                                        rc.Visible = true;
                                    }
                                    else if (bm1.Name.Equals(EvreDorCustom.XKHD))
                                    {
                                        rc.Visible = true;
                                    }
                                }
                                bool anyItemVisible = false;
                                foreach (RibbonControl rc in rg.Items)
                                {
                                    if (rc.Visible)
                                    {
                                        anyItemVisible = true;
                                        break;
                                    }
                                }
                                rg.Visible = anyItemVisible;
                                if (rg.Label.Equals(EvreDorCustom.CUSTOMAPPLE))
                                {
                                    rg.Visible = false;
                                }
                            }
                        }
                        catch (Exception) { }
                    }
                    // login_win is cleared whichever dialog was used and whatever the result.
                    login_win = null;
                }
                else//退出
                {
                    // Logout asks for confirmation first. Only when lmbb.flag is true are the
                    // login state, the labels and the images reset.
                    LoginMessageBoxButtons lmbb = new LoginMessageBoxButtons();
                    lmbb.ShowDialog();
                    if (lmbb.flag)
                    {
                        try
                        {
                            SystemConfigInfo.m_bLoginSuccess = false;
                            bm.B_login_flag = false;
                            rbtn_login.Label = EvreDorCustom.LOGIN_DATA;
                            rbtn_login.Image = bm.B_image_login;
                            rsb_login.Label = bm.Label + EvreDorCustom.LOGIN_NAME1;
                            rsb_login.Image = bm.B_image;
                            // Each group returns to GroupModel.Initial_visible. Items in hidden
                            // groups other than CUSTOMAPPLE are hidden too, and items in visible
                            // groups keep their current state.
                            foreach (RibbonGroup rg in tab.Groups)//注意控制组的显示与隐藏
                            {
                                GroupModel module_model = rg.Tag as GroupModel;
                                rg.Visible = module_model.Initial_visible;
                                if (!rg.Label.Equals(EvreDorCustom.CUSTOMAPPLE))
                                {
                                    foreach (RibbonControl rc in rg.Items)
                                    {
                                        if (!rg.Visible)
                                        {
                                            rc.Visible = false;
                                        }
                                    }
                                }
                            }

                            return;
                        }
                        catch
                        {
                            return;
                        }
                        finally
                        {
                            // The finally block sends UPData_information to the tool browser on
                            // both return paths, including after a swallowed exception.
                            PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.UPData_information, "");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 退出系统
        /// </summary>
        public static void LoginOut()
        {
            // Static form of the logout branch of RibbonControlButton_Click. It works from
            // login_sb_temp and tab instead of an event sender, and it asks for no confirmation.
            try
            {
                ButtonModel bm = login_sb_temp.Tag as ButtonModel;
                RibbonSplitButton rsb_login = null;
                RibbonButton rbtn_login = null;
                if (login_sb_temp != null)
                {
                    rsb_login = login_sb_temp;
                    rbtn_login = rsb_login.Items[0] as RibbonButton;
                }
                else
                {
                    rbtn_login = login_sb_temp as RibbonButton;
                    rsb_login = rbtn_login.Parent as RibbonSplitButton;
                }
                SystemConfigInfo.m_bLoginSuccess = false;
                bm.B_login_flag = false;
                rbtn_login.Label = EvreDorCustom.LOGIN_DATA;
                rbtn_login.Image = bm.B_image_login;
                rsb_login.Label = bm.Label + EvreDorCustom.LOGIN_NAME1;
                rsb_login.Image = bm.B_image;
                // Group visibility is restored exactly as in the logout branch of
                // RibbonControlButton_Click.
                foreach (RibbonGroup rg in tab.Groups)//注意控制组的显示与隐藏
                {
                    GroupModel module_model = rg.Tag as GroupModel;
                    rg.Visible = module_model.Initial_visible;
                    if (!rg.Label.Equals(EvreDorCustom.CUSTOMAPPLE))
                    {
                        foreach (RibbonControl rc in rg.Items)
                        {
                            if (!rg.Visible)
                            {
                                rc.Visible = false;
                            }
                        }
                    }
                }
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                // The finally block sends UPData_information to the tool browser even when the
                // reset above threw and the exception was swallowed.
                PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.UPData_information, "");
            }
        }
        /// <summary>
        /// 工具浏览器切换到前台
        /// </summary>
        public void FocusProcess()
        {
            //开启线程 切换窗口
            Task.Factory.StartNew(() =>
            {               
                // Runs on a thread-pool task, so the caller does not wait for the 500 ms pause.
                // The focus call, SendMessage with message 6 and wParam 1, and the foreground call
                // are issued twice, 500 ms apart, against cef_process's main window.
                try
                {
                    Win32APIS.SetFocus(cef_process.MainWindowHandle);
                    Win32APIS.SendMessage(cef_process.MainWindowHandle, 6, 1, 0);
                    Win32APIS.SetForegroundWindow(cef_process.MainWindowHandle);
                    Thread.Sleep(500);
                    Win32APIS.SetFocus(cef_process.MainWindowHandle);
                    Win32APIS.SendMessage(cef_process.MainWindowHandle, 6, 1, 0);
                    Win32APIS.SetForegroundWindow(cef_process.MainWindowHandle);
                }
                catch (Exception ex) {
                    InfoLog.write("切换工具栏发生错误" + ex.Message + "-->" + ex.StackTrace, true);
                }
            });
        }
        /// <summary>
        /// PPT放映
        /// </summary>
        /// <param name="showtype"></param>
        /// <param name="full_name"></param>
        public void ShowPptFromTeaching(int showtype, string full_name)
        {
            // showtype 1 plays the show from slide 1 to the last slide. showtype 0 starts from the
            // first selected slide and falls back to 1 when the selection has none. Any other
            // value does nothing.
            if (showtype == 1)
            {
                try
                {
                    ShowCurrentPPT(1, Globals.ThisAddIn.Application.ActivePresentation.Slides.Count, Globals.ThisAddIn.Application.ActivePresentation);
                    // The pointer switch is attempted separately, so a failure there is logged
                    // without affecting the show that has already started.
                    try
                    {
                        //使用箭头
                        Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.PointerType = PpSlideShowPointerType.ppSlideShowPointerArrow;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("出现问题切换箭头" + ex.Message, true);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("放映指定页错误" + ex.Message, true);
                }
            }
            else if (showtype == 0)
            {
                try
                {
                    int pageIndex = 1;
                    try
                    {
                        // If the selection has no slide range, for example because no slide is
                        // selected, the read throws and pageIndex stays at 1.
                        pageIndex = Globals.ThisAddIn.Application.ActiveWindow.Selection.SlideRange[1].SlideNumber;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("获取放映页失败" + ex.Message, true);
                    }
                    // ShowCurrentPPT receives the start slide, the slide count and the
                    // presentation. For a 10-slide deck with slide 4 selected, showtype 0 passes 4
                    // and 10.
                    ShowCurrentPPT(pageIndex, Globals.ThisAddIn.Application.ActivePresentation.Slides.Count, Globals.ThisAddIn.Application.ActivePresentation);
                    try
                    {
                        //使用箭头
                        Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.PointerType = PpSlideShowPointerType.ppSlideShowPointerArrow;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("出现问题切换箭头" + ex.Message, true);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("放映指定页错误" + ex.Message, true);
                }
            }
        }
        /// <summary>
        /// 初始化UI-对课前助手，课件处理，还有资源准备的菜单管理
        /// </summary>
        private void InitialUiFromCRMForSZ()
        {
            // Acts only when logged in. It fills the login split button from UserInfo, switches
            // its first item to the sign-out label and image, and makes only DSSHOW visible among
            // the tool buttons before recomputing group visibility. Exceptions are swallowed
            // without logging.
            if (SystemConfigInfo.m_bLoginSuccess)
            {
                try
                {
                    login_sb_temp.Image = StaticFunctionHelper.InitialBitmap(UserInfo.s_teacher_photo);
                    login_sb_temp.Label = UserInfo.s_person_name + EvreDorCustom.LOGIN_NAME1;
                    ButtonModel bm = login_sb_temp.Tag as ButtonModel;
                    bm.B_login_flag = true;
                    RibbonButton rbtn_login = login_sb_temp.Items[0] as RibbonButton;
                    StaticURL.InitURL();
                    if (rbtn_login.Visible)
                    {
                        rbtn_login.Label = EvreDorCustom.UPDATELOGIN;
                        rbtn_login.Image = bm.B_image_signout;
                    }
                    foreach (RibbonGroup rg in tab.Groups)
                    {
                        foreach (RibbonControl rc in rg.Items)
                        {
                            ButtonModel bm1 = rc.Tag as ButtonModel;
                            if (bm1.Name.Equals(EvreDorCustom.DSSHOW))
                            {
                                rc.Visible = true;
                            }
                        }
                        bool anyItemVisible = false;
                        foreach (RibbonControl rc in rg.Items)
                        {
                            if (rc.Visible)
                            {
                                anyItemVisible = true;
                                break;
                            }
                        }
                        rg.Visible = anyItemVisible;
                        // The CUSTOMAPPLE group is hidden even when it contains visible items.
                        if (rg.Label.Equals(EvreDorCustom.CUSTOMAPPLE))
                        {
                            rg.Visible = false;
                        }
                    }
                }
                catch (Exception) { }
            }
            else
            {
                InfoLog.write("当前还未登陆啊", true);
            }
        }
        /// <summary>
        /// Applies login-driven menu visibility. On failure it creates a 3000 ms auto-reset timer
        /// whose handler, TheOut, retries with the same arguments, which are saved in param_t.
        /// </summary>
        private void InitialUiFromCRM(List<ProductList> product_list, bool flag = false,  int type = 1)
        {
            // e_flag marks the current attempt as failed. Only an attempt that does not fail stops
            // and disposes the retry timer and shows the tab.
            bool e_flag = false;
            if (SystemConfigInfo.m_bLoginSuccess)
            {
                try
                {
                    // Setup of the login button has its own catch, so a failure there is logged
                    // and the menu work below still runs.
                    try
                    {
                        login_sb_temp.Image = StaticFunctionHelper.InitialBitmap(UserInfo.s_teacher_photo);
                        login_sb_temp.Label = UserInfo.s_person_name + EvreDorCustom.LOGIN_NAME1;
                        ButtonModel bm = login_sb_temp.Tag as ButtonModel;
                        bm.B_login_flag = true;
                        RibbonButton rbtn_login = login_sb_temp.Items[0] as RibbonButton;
                        StaticURL.InitURL();
                        if (rbtn_login.Visible)
                        {
                            rbtn_login.Label = EvreDorCustom.UPDATELOGIN;
                            rbtn_login.Image = bm.B_image_signout;
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("InitialUiFromCRM=" + ex.Message, true);
                    }
                    IntPtr hwid = (IntPtr)Application.HWND;
                    // When flag is false, the Ds_Teachservice product's modules decide visibility.
                    // A control whose ButtonModel.Module_id matches any module id is shown, and
                    // other controls keep their current visibility.
                    if (!flag)//老教材
                    {
                        foreach (ProductList product in product_list)
                        {
                            if (product.Product_id.Equals(CONSTANT.Ds_Teachservice))//授课助手
                            {
                                foreach (SsvtList s_list in product.Ssvt_list)
                                {
                                    string ceng_jie = s_list.Xd_name + s_list.Xk_name;
                                    string key_id = s_list.Xk_id;
                                }
                                //获取第一个RibbonGroup中的所有Items
                                foreach (RibbonGroup rg in tab.Groups)//注意控制组的显示与隐藏
                                {
                                    foreach (RibbonControl rc in rg.Items)
                                    {
                                        ButtonModel bm = rc.Tag as ButtonModel;
                                        foreach (ModuleList module in product.Module_list)//绑定新旧教材
                                        {
                                            if (module.Module_id.Equals(bm.Module_id))
                                            {
                                                rc.Visible = true;
                                                break;
                                            }
                                        }
                                    }
                                    // A group is shown only if at least one of its items ended up
                                    // visible.
                                    bool anyItemVisible = false;
                                    foreach (RibbonControl rc in rg.Items)
                                    {
                                        if (rc.Visible)
                                        {
                                            anyItemVisible = true;
                                            break;
                                        }
                                    }
                                    rg.Visible = anyItemVisible;
                                }
                                // Only the first Ds_Teachservice product in the list is applied.
                                break;
                            }
                        }
                    }
                    else//新教材
                    {
                        // When flag is true, every group is shown. Controls whose Module_id equals
                        // Mode_Init are shown only for type 1, and all other controls are shown,
                        // including controls without a ButtonModel.
                        try
                        {
                            foreach (RibbonGroup rg in tab.Groups)
                            {
                                rg.Visible = true;
                                foreach (RibbonControl rc in rg.Items)
                                {
                                    ButtonModel bm = rc.Tag as ButtonModel;
                                    if (bm != null)
                                    {
                                        if (bm.Module_id.Equals(CONSTANT.Mode_Init))
                                        {
                                            if (type == 1)
                                            {
                                                rc.Visible = true;
                                            }
                                            else
                                            {
                                                rc.Visible = false;
                                            }
                                        }
                                        else
                                        {
                                            rc.Visible = true;
                                        }
                                    }
                                    else
                                    {
                                        rc.Visible = true;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            e_flag = true;
                            InfoLog.write("新教材初始化菜单出错=" + ex.Message + "," + ex.StackTrace, true);
                            InfoLog.write("进入新教材的定时器设置", true);
                            try
                            {
                                // The timer is created only once. While initial_t exists, later
                                // failures reuse it, and param_t keeps the arguments from the
                                // first failure.
                                if (initial_t == null)
                                {
                                    initial_t = new System.Timers.Timer();
                                    param_t.ProductList = product_list;
                                    param_t.Flag = flag;
                                    param_t.Type = type;
                                    // The timer fires every 3000 ms while enabled. TheOut disables
                                    // it before each retry.
                                    initial_t.Interval = 3000;
                                    initial_t.Elapsed += new System.Timers.ElapsedEventHandler(TheOut);
                                    initial_t.AutoReset = true;
                                    initial_t.Enabled = true;
                                }
                            }
                            catch (Exception e2)
                            {
                                InfoLog.write("定时器出错" + e2.Message + "," + e2.StackTrace, true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    e_flag = true;
                    InfoLog.write("最外层菜单初始化出错=" + ex.Message + "," + ex.StackTrace, true);
                    InfoLog.write("进入最外层菜单设置", true);
                    try
                    {
                        if (initial_t == null)
                        {
                            initial_t = new System.Timers.Timer();
                            param_t.ProductList = product_list;
                            param_t.Flag = flag;
                            param_t.Type = type;
                            initial_t.Interval = 3000;
                            initial_t.Elapsed += new System.Timers.ElapsedEventHandler(TheOut);
                            initial_t.AutoReset = true;
                            initial_t.Enabled = true;
                        }
                    }
                    catch (Exception e2)
                    {
                        InfoLog.write("定时器出错" + e2.Message + "," + e2.StackTrace, true);
                    }
                }
                finally
                {
                    // The finally block asks del_event to start the tool browser after every
                    // attempt, whether it succeeded or failed.
                    del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
                    if (!e_flag)
                    {
                        InfoLog.write("登陆后菜单初始化完毕", true);
                        // After a successful retry, the timer is stopped, disposed and cleared,
                        // and the tab's layout is resumed and made visible. A first-try success,
                        // with no timer, leaves the tab as it was.
                        if (initial_t != null)
                        {
                            initial_t.Enabled = false;
                            initial_t.Dispose();
                            initial_t = null;
                            tab.ResumeLayout();
                            tab.Visible = true;
                        }
                    }
                }
            }
            else
            {
                InfoLog.write("当前还未登陆啊", true);
            }
        }
        /// <summary>
        ///  定时执行菜单初始化
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public void TheOut(object source, System.Timers.ElapsedEventArgs e)
        {
            // Timer callback that disables initial_t and then calls InitialUiFromCRM with the
            // saved arguments. On success, that call disposes and clears the timer.
            try
            {
                InfoLog.write("进入菜单初始化定时器->TheOut", true);
                IntPtr hwid = (IntPtr)Application.HWND;
                initial_t.Enabled = false;
                InitialUiFromCRM(param_t.ProductList, param_t.Flag, param_t.Type);
            }
            catch (Exception ex)
            {
                InfoLog.write("单级器出错" + ex.Message + "," + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 关闭工具浏览器
        /// </summary>
        private void KillToolBrowser()
        {
            // Asks the tool browser to close with UPData_information and then polls once a second.
            // From the seventh check onward (i greater than 5, roughly six seconds in), it resends
            // the request and kills cef_process on every pass. Once the browser is gone, a new one
            // is started.
            PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.UPData_information, "");
            int i = 0;
            while (StaticFunctionHelper.CheckToolBrowser())
            {
                if (i > 5)
                {
                    PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.UPData_information, "");
                    try
                    {
                        cef_process.Kill();
                    }
                    catch { }
                }
                Thread.Sleep(1000);
                i++;
            }
            del_event.impHandle(EvreDorCustom.START_TOOLBROWSER);
        }
        /// <summary>
        /// Starts the executable named by msg. Any failure is shown to the user in a message box
        /// together with its stack trace.
        /// </summary>
        private void InitialLoginDelegate(string msg)
        {
            try
            {
                StaticFunctionHelper.StartExe(msg.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "--->" + e.StackTrace);
            }
        }
        /// <summary>
        /// Clears iviewwindow, after which RibbonControlButton_Click treats the panel as closed and
        /// dispatches button actions again.
        /// </summary>
        private void IChangeObject(object sender, EventArgs e)
        {
            iviewwindow = null;
        }

        /// <summary>
        /// 下一张
        /// </summary>
        public void NextSlide()
        {
            try
            {
                // bInBegin is set before the move. Application_SlideShowBegin resets it to false
                // at the start of a show, and failures are only logged.
                bInBegin = true;
                Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Next();
            }
            catch (Exception ex)
            {
                InfoLog.write("NextSlide=" + ex.Message, true);
            }
        }

        /// <summary>
        /// 上一张
        /// </summary>
        public int PreviousSlide()
        {
            // Returns the slide count, or 1 if reading the count fails. A one-slide deck is not
            // moved. For a 5-slide deck the show steps back one slide and the method returns 5.
            int pageTotal = 1;
            try
            {
                try
                {
                    pageTotal = Globals.ThisAddIn.Application.ActivePresentation.Slides.Count;
                    if (pageTotal > 1)
                    {
                        bInBegin = true;
                        Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Previous();
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("PreviousSlide=" + ex.Message, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PreviousSlideEx=" + ex.Message, true);
            }
            return pageTotal;
        }
        /// <summary>
        /// Jumps to index with ResetSlide set to msoTrue, so the slide's animations restart. It
        /// returns the slide count in the same way as PreviousSlide, and a one-slide deck is not
        /// moved.
        /// </summary>
        public int LocationSlide(int index)
        {
            int pageTotal = 1;
            try
            {
                try
                {
                    pageTotal = Globals.ThisAddIn.Application.ActivePresentation.Slides.Count;
                    if (pageTotal > 1){
                        bInBegin = true;
                        Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.GotoSlide(index, Microsoft.Office.Core.MsoTriState.msoTrue);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("LocationSlide=" + ex.Message, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("LocationSlideEx=" + ex.Message, true);
            }
            return pageTotal;
        }
        /// <summary>
        /// PPT关闭 退出方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            // On shutdown, the tool browser receives UPData_information first, and then the UDP
            // side is removed through UnstallUdp.
            PreLessonAssistantHandler.SendMessageToToolBrowser(EvreDorCustom.UPData_information, "");
            PreLessonAssistantHandler.UnstallUdp();
        }
        #region VSTO 生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InternalStartup()
        {
            // FinishInitialization calls this before OnStartup, so both handlers are attached
            // before Startup is raised.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        #endregion
        /// <summary>
        /// 未来中心老工具功能
        /// </summary>
        private void listen()
        {
            // Blocking receive loop on uc. Each datagram is decoded as UTF-8 and logged, and a
            // payload equal to the fixed code adds a picture hyperlink resource of type QUESTION
            // with a fixed URL. The loop runs until an exception ends it, silently.
            try
            {
                // localUp starts as a loopback endpoint. Each call to Receive overwrites it with
                // the address of the datagram's sender.
                var localUp = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 36728);
                string result = string.Empty;
                while (true)
                {
                    string data = System.Text.Encoding.UTF8.GetString(uc.Receive(ref localUp));
                    InfoLog.write("字符串=" + data, true);
                    if (!string.IsNullOrEmpty(data))
                    {
                        if (data.Equals("1999"))//添加题库
                        {
                            AddResourceControl pa = new AddResourceControl();
                            string val = "https://item.m.jd.com/ware/view.action?wareId=100000991450";
                            pa.AddinPngHyperLinkAPI(val, SourceType.QUESTION, "");
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
