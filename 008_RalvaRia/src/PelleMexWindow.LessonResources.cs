/*
 * Part of the lesson-preparation window: it registers an uploaded file as a resource on the server
 * and returns the new resource id, handles a shared set of menu buttons, and reacts to page loads
 * in two embedded CefSharp browser controls. The menu handler dispatches on each button's Tag
 * string. Depending on the tag it shows one of three web pages in a popup panel, opens an editor
 * or upload dialog, starts a classroom test, or shows a login dialog. The field strURLType records
 * which page is showing ("subject", "kcb" or "doublePicture"). The load handlers read it to choose
 * between lession_broswer, which is shared by the first two pages, and Res_broswer, which is used
 * for the third. cur_mainbtn tracks which menu button is highlighted, so the previous one can be
 * reset on the next click.
 */
using RalvaRia.CalteLor.Hander;
using RalvaRia.CalteLor;
using RalvaRia.PelleMex.DSPLMain;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.PelleMex.DSTest;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Login;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalvaRia
{
    /// <summary>
    /// PelleMexWindow.xaml 的交互逻辑
    /// 授课备课界面
    /// </summary>
    public partial class PelleMexWindow : Window
    {
     

        /// <summary>
        /// 插入资源返回
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string InsertRes(string datafile, ref string errMsg)
        {
            // Builds a query string of upload metadata and sends it with the login cookie to a
            // fixed endpoint on the configured server. It then parses the reply into
            // InsertResourceResult and returns its ResourceInfoId, or "" on any failure. errMsg is
            // both input and output: on return it holds either the failure text or the success
            // text set at the end.
            string strInsertResourceInfoId = "";
            StringBuilder buffer = new StringBuilder();
            // Example: "D:\res\lesson.ppt" has its last backslash at index 6, so datafilename is
            // "lesson.ppt". With no backslash, the index is -1 and the whole string is kept.
            int delimiter = datafile.LastIndexOf("\\");
            datafile.LastIndexOf("art\\Resource\\ResourceRepertoryManage");
            string datafilename = datafile.Substring(delimiter + 1);
            // The same value is appended below as the access_token field.
            string access_token = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(25590);
            string strRes = string.Empty;
            string strURL = string.Empty;
            string strTemp = string.Empty;

            // Stays null unless SerializeUtils fills it through its ref parameter.
            object newObject = null;

            buffer.Append(KwPwYa1M_u8.QQomoTMu3ONZN("oaj+a+6iajQ7IPY6E8XdRteU9mJWXYA7XfPGTlvNsehb"));
            // The file name goes out as Base64 of its UTF-8 bytes. Only '/' is swapped for '_', so
            // '+' and '=' padding pass through unchanged.
            buffer.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(datafilename)).Replace("/", "_"));
            buffer.Append("&md5=");
            buffer.Append(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(25684));
            buffer.Append(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(25716));
            // Drops the last four characters and upper-cases the rest. "lesson.ppt" becomes
            // "LESSON", while "lesson.pptx" becomes "LESSON.". A name shorter than four characters
            // makes Substring throw, and this method does not catch that.
            buffer.Append("&filename=" + datafilename.Substring(0, datafilename.Length - 4).ToUpper());
            buffer.Append("&access_token=" + access_token);
            // The uploader's display name gets the same Base64 treatment as the file name.
            buffer.Append("&name=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(UserInfo.s_person_name)).Replace("/", "_"));//上传人
            buffer.Append("&uploaderid=" + UserInfo.s_person_id);
            buffer.Append(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(25868));
            buffer.Append("&usertype=" + UserInfo.s_identity_id);
            buffer.Append(KwPwYa1M_u8.QQomoTMu3ONZN("oaj+a+6iajQ7IQ2/kGEwA9CIpUQ6KrMTyKHeG"));
            buffer.Append(KwPwYa1M_u8.QQomoTMu3ONZN("oaj+a+6iajQ7IaLL/2EL8NPa/bWDXbYSFDnA"));
            buffer.Append(KwPwYa1M_u8.QQomoTMu3ONZN("oaj+a+6iajQ7IZt+I4IyJc2cUQfSHqdSPhVI"));
            buffer.Append(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(26016));
            buffer.Append(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(26044));
            // The finished field string is passed to WebMessageEx next to the endpoint address
            // held in strTemp.
            strURL = buffer.ToString();
            buffer.Clear();

            // The endpoint is the configured server base followed by a fixed path.
            strTemp = SystemConfigInfo.s_server + KwPwYa1M_u8.QQomoTMu3ONZN("oaj+a+6iajQ7IdH3D1a0B1OJdeFRJcQfaAC5XZIxcCkTODTteKC+f9V0McN/tGKTqKosjeDf");

            // A nonzero return is treated as a transport failure, with the reason left in errMsg.
            // On zero, the response text is in strRes.
            int nResult = WindowsFormsUpload.Interface.GetWebMessage.WebMessageEx(strTemp,
                                                                                 UserInfo.s_cookie_message,
                                                                                 ref strRes,
                                                                                 ref errMsg,
                                                                                 vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(10632),
                                                                                 strURL,
                                                                                 false,
                                                                                 10000,
                                                                                 vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(26174),
                                                                                 string.Empty);
            // Each failure branch below logs the endpoint, the sent fields and the raw response,
            // and leaves the return value "".
            if (nResult != 0)
            {
                InfoLog.write("--InsertRes返回-errMsg--" + errMsg + "--->>" + strTemp +
                            "--->>" + strURL + "--->>" + strRes, true);
            }
            else if (string.IsNullOrEmpty(strRes))
            {
                // The request went through but the server returned no body.
                errMsg = string.Format("不能从服务器获取资料!");
                InfoLog.write("--InsertRes返回-errMsg--" + errMsg + "--->>" + strTemp +
                            "--->>" + strURL + "--->>" + strRes, true);
            }
            else
            {
                // The trimmed response is parsed into InsertResourceResult. A nonzero result means
                // parsing failed, and errMsg is filled by the call.
                nResult = WindowsFormsUpload.Utils.SerializeUtils.Serialize(strRes.Trim(), typeof(InsertResourceResult), ref newObject, ref errMsg);
                if (nResult != 0)
                {
                    InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(26366) + strTemp +
                               "--->>" + strURL + "--->>" + strRes, true);
                }
                else
                {
                    // "as" yields null if the parsed object is of another type, and that case is
                    // reported as a format error.
                    InsertResourceResult insertResourceResult = newObject as InsertResourceResult;
                    if (insertResourceResult == null)
                    {
                        errMsg = string.Format("从服务器获取数据格式错误!");
                        InfoLog.write("--插入资料到收藏-->>", true);
                    }
                    else
                    {
                        // A reply with Success false gets the same format-error text as an
                        // unparseable reply.
                        if (!insertResourceResult.Success)
                        {
                            InfoLog.write("--插入资料到收藏-新增返回参数---Success--《" + insertResourceResult.Success.ToString() +
                                    "--->>" + strTemp + "--->>" + strURL + "--->>" + strRes, true);
                            errMsg = string.Format("从服务器获取数据格式错误!");
                        }
                        else
                        {
                            // This is the only path where the returned id is non-empty.
                            strInsertResourceInfoId = insertResourceResult.ResourceInfoId;
                        }
                    }
                }
            }

            // If no step above set errMsg, it is replaced by the success text. If the caller
            // passes a non-empty errMsg, it is kept as is even on success.
            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = string.Format("保存成功!");
            }
            return strInsertResourceInfoId;
        }

        /**
       * 资源库网页加载完成调用
       */
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Lession_broswer_EndLoad()
        {
            // Attached to UCFrameLoadEnd of both browsers. It exposes pLWJsEvent to the page
            // script as "dsWins" on whichever browser strURLType names. Exceptions are only
            // logged, and in that case bJSFunHave is not set.
            try
            {
                // Set before registration so the page sees the "preparedLesson" view type.
                pLWJsEvent.strViewType = "preparedLesson";
                //调用网页方法
                if (!strURLType.Equals("doublePicture"))
                {
                    // "subject" and "kcb" both render in lession_broswer, so every type except
                    // "doublePicture" registers there.
                    lession_broswer.RegJavascript("dsWins", pLWJsEvent);
                }
                else
                {
                    Res_broswer.RegJavascript("dsWins", pLWJsEvent);
                }
                // Plain assignment replaces any earlier delegate on each load, so only one
                // NotifyProce target receives the page's download-finished calls.
                pLWJsEvent.DownFinsh = new PLWJsEvent.DDownFinsh(NotifyProce);
                // Marks that the script bridge has been registered at least once.
                bJSFunHave = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("资源库网页加载完成调用出错--" + ex.Message, true);
            }
        }

        /// <summary>
        /// 课件和课堂测试资料相关菜单点击
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ItemBtn_Click(object sender, RoutedEventArgs e)
        {
            //判断是否已登录
            if (!LoginCheck())
            {
                // Not logged in: returns before any highlight change or popup work.
                return;
            }

            // Everything below is in one try block, so a sender that is not a Button, or a null
            // Tag, ends in the logged catch at the bottom rather than escaping the handler.
            try
            {
                // Swaps the highlight: the previously pressed button goes back to transparent and
                // the new one turns blue.
                if (cur_mainbtn != null)
                {
                    cur_mainbtn.Background = m_transparent;
                }
                Button btn = sender as Button;
                cur_mainbtn = btn;
                btn.Background = m_BtnDownBlue;
                if (btn.Tag.Equals("dws"))
                {
                    // popup_source is set to the opposite of popup_classbegin's state, not to the
                    // opposite of its own.
                    popup_source.IsOpen = !popup_classbegin.IsOpen;
                    // Centers the 468-high panel in the window height minus 35. For example, a
                    // height of 835 gives 400 - 234 = 166.
                    popup_source.VerticalOffset = (this.Height - 35) / 2 - 234;
                    grid_broswer.Height = 468;
                    sp_broswer.Children.Clear();
                    // The browser is created lazily on the first click. Its URL is set only here,
                    // so later page switches go through LoadURL.
                    if (lession_broswer == null)
                    {
                        lession_broswer = new DSCEFControl();
                        lession_broswer.UCFrameLoadEnd += Lession_broswer_EndLoad;
                        lession_broswer.URL = StaticURL.strSubjectToolURL;
                        lession_broswer.OnLoadEnd += Lession_broswer_OnLoadEnd;
                    }
                    else
                    {
                        //先移除
                        lession_broswer.UCFrameLoadEnd -= Lession_broswer_EndLoad;
                        // Calling -= and then += leaves each handler attached exactly once,
                        // however many times this branch runs, so load events do not fire the
                        // handlers repeatedly.
                        lession_broswer.UCFrameLoadEnd += Lession_broswer_EndLoad;
                        lession_broswer.OnLoadEnd -= Lession_broswer_OnLoadEnd;
                        lession_broswer.OnLoadEnd += Lession_broswer_OnLoadEnd;
                        //改变背景
                        string style = "document.getElementsByClassName('reload')[0].getElementsByTagName('img')[0].src = 'art/subjectTool/Down/img/basic_refresh@2x.png'";
                        // Reapplies the refresh icon on the reused browser without waiting for a
                        // new load.
                        lession_broswer.ExecuteJavascript(style);
                    }
                    // Collapses the 30-pixel title row and hides sp_lb for this view. The kcb and
                    // ziguilu views restore both.
                    rd0.Height = new GridLength(0);
                    sp_lb.Visibility = Visibility.Hidden;
                    lession_broswer.Width = 462;
                    lession_broswer.Height = 468;
                    lb_title.Content = "配套资料库";
                    // Reloads only when another page was showing. Clicking this button again keeps
                    // the current page state, while coming from "kcb" loads the subject URL into
                    // the same control.
                    if (!strURLType.Equals("subject"))
                    {
                        lession_broswer.LoadURL(StaticURL.strSubjectToolURL);
                    }
                    lession_broswer.Visibility = Visibility.Visible;
                    // The load handlers read this value to decide which browser to style and
                    // register on.
                    strURLType = "subject";


                    // The panel was emptied above, so this puts the chosen browser back as its
                    // only child.
                    if (!sp_broswer.Children.Contains(lession_broswer))
                    {
                        sp_broswer.Children.Add(lession_broswer);
                    }

                    //记录选中状态
                    c_bState = true;
                }
                else if (btn.Tag.Equals("kcb"))
                {
                    popup_source.IsOpen = !popup_classbegin.IsOpen;
                    // Uses the window width rather than its height. For example, a width of 1400
                    // gives 700 - 590 = 110.
                    popup_source.VerticalOffset = (this.Width) / 2 - 590;
                    grid_broswer.Height = 590;
                    sp_broswer.Children.Clear();
                    if (lession_broswer == null)
                    {
                        lession_broswer = new DSCEFControl();
                        lession_broswer.UCFrameLoadEnd += Lession_broswer_EndLoad;
                        lession_broswer.OnLoadEnd += Lession_broswer_OnLoadEnd;
                        // Whichever of "dws" and "kcb" runs first creates the shared control and
                        // fixes its initial URL.
                        lession_broswer.URL = StaticURL.strKCBURL;
                    }
                    else
                    {
                        lession_broswer.UCFrameLoadEnd -= Lession_broswer_EndLoad;
                        lession_broswer.UCFrameLoadEnd += Lession_broswer_EndLoad;
                        lession_broswer.OnLoadEnd -= Lession_broswer_OnLoadEnd;
                        lession_broswer.OnLoadEnd += Lession_broswer_OnLoadEnd;
                    }
                    // A 30-pixel row makes the title strip sp_lb visible above the page.
                    rd0.Height = new GridLength(30);
                    sp_lb.Visibility = Visibility.Visible;
                    lession_broswer.Width = 640;
                    lession_broswer.Height = 560;
                    lb_title.Content = "课件";
                    if (!strURLType.Equals("kcb"))
                    {
                        lession_broswer.LoadURL(StaticURL.strKCBURL);
                    }
                    lession_broswer.Visibility = Visibility.Visible;
                    if (!sp_broswer.Children.Contains(lession_broswer))
                    {
                        sp_broswer.Children.Add(lession_broswer);
                    }
                    strURLType = "kcb";

                    //记录选中状态
                    c_bState = true;
                }
                else if (btn.Tag.Equals("login"))
                {
                    //判断是否有登录
                    //没有登录
                    try
                    {
                        // Already logged in: the highlight is cleared and the method returns,
                        // skipping the final UpdateLayout.
                        if (SystemConfigInfo.m_bLoginSuccess)
                        {
                            cur_mainbtn.Background = m_transparent;
                            return;
                        }
                        else
                        {
                            // The dialog is modal. Its own m_bLoginSuccess flag is read after it
                            // closes.
                            LoginWin login = new LoginWin("popLogin");
                            login.Owner = this;
                            login.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            login.ShowDialog();
                            //如果登陆成功，将登陆人变为当前用户
                            if (login.m_bLoginSuccess)
                            {
                                // If the photo string is not a valid URI, this throws and is
                                // logged below. The name label and the global login flag then stay
                                // unchanged.
                                user_img.ImageSource = new BitmapImage(new Uri(UserInfo.s_teacher_photo));
                                user_name.Content = UserInfo.s_person_name;
                                SystemConfigInfo.m_bLoginSuccess = true;
                            }
                            // The login button never stays highlighted, whatever the dialog's
                            // outcome.
                            cur_mainbtn.Background = m_transparent;
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("ItemBtn_Click" + ex.Message, true);
                    }
                }
                else if (btn.Tag.Equals("ziguilu"))
                {
                    try
                    {
                        // This view uses its own browser, Res_broswer, sized 952x525 in a 555-high
                        // panel.
                        popup_source.IsOpen = !popup_classbegin.IsOpen;
                        // 277 is half of the 555-high panel. For example, a height of 835 gives
                        // 400 - 277 = 123.
                        popup_source.VerticalOffset = (this.Height - 35) / 2 - 277;
                        grid_broswer.Height = 555;
                        sp_broswer.Children.Clear();
                        if (Res_broswer == null)
                        {
                            Res_broswer = new DSCEFControl();
                            Res_broswer.UCFrameLoadEnd += Lession_broswer_EndLoad;
                            Res_broswer.OnLoadEnd += Lession_broswer_OnLoadEnd;
                            Res_broswer.URL = StaticURL.strSCURL;
                        }
                        else
                        {
                            //先移除
                            Res_broswer.UCFrameLoadEnd -= Lession_broswer_EndLoad;
                            Res_broswer.UCFrameLoadEnd += Lession_broswer_EndLoad;
                            Res_broswer.OnLoadEnd -= Lession_broswer_OnLoadEnd;
                            Res_broswer.OnLoadEnd += Lession_broswer_OnLoadEnd;
                            //改变背景
                            string style = "document.getElementsByClassName('reload')[0].getElementsByTagName('img')[0].src = 'art/subjectTool/Down/img/basic_refresh@2x.png'";
                            Res_broswer.ExecuteJavascript(style);
                        }
                        rd0.Height = new GridLength(30);
                        sp_lb.Visibility = Visibility.Visible;
                        Res_broswer.Width = 952;
                        Res_broswer.Height = 525;
                        lb_title.Content = "智能推荐";
                        // "doublePicture" is this view's key. It also routes both load handlers to
                        // Res_broswer.
                        if (!strURLType.Equals("doublePicture"))
                        {
                            var url = StaticURL.strSCURL;
                            Res_broswer.LoadURL(url);
                        }
                        Res_broswer.Visibility = Visibility.Visible;
                        if (!sp_broswer.Children.Contains(Res_broswer))
                        {
                            sp_broswer.Children.Add(Res_broswer);
                        }
                        strURLType = "doublePicture";
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("ziguilu" + ex.Message, true);
                    }
                }
                else if (btn.Tag.Equals("ppt"))
                {
                    try
                    {
                        // Only toggles the popup. The button keeps its blue highlight.
                        popup_classbegin.IsOpen = !popup_classbegin.IsOpen;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("ppt" + ex.Message, true);
                    }
                }
                else if (btn.Tag.Equals("dg"))
                {
                    try
                    {
                        // Clears psp_dws, closes the popup and opens the writer.html editor with a
                        // JSON setup. The "dg" and "dt" branches differ only in the JSON's content
                        // url and height (405 versus 425).
                        psp_dws = null;
                        popup_classbegin.IsOpen = false;
                        OpenEditSubjectToolAPI(SystemConfigInfo.s_server + "/art/bit-app/writer.html", "", "{\"filename\":\"\",\"url\":\"/upload/gudy/3e7a765c-588b-417a-8c55-0d9dabb67b39.png\",\"width\":720,\"height\":405,\"thumbOptions\":{\"mode\":0,\"current\":{\"width\":123,\"height\":70,\"url\":\"/upload/gudy/24efe044-e491-452b-8f49-c6cdbce9c158.png\"},\"previous\":{\"width\":50,\"height\":50,\"url\":\"/upload/gudy/a282adfa-6cdd-4e34-8860-d8b449a57b4d.png\"}}}", vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(16872), null, "");
                        if (cur_mainbtn != null)
                        {
                            cur_mainbtn.Background = m_transparent;
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("dg" + ex.Message, true);
                    }
                }
                else if (btn.Tag.Equals("dt"))
                {
                    try
                    {
                        psp_dws = null;
                        popup_classbegin.IsOpen = false;
                        OpenEditSubjectToolAPI(SystemConfigInfo.s_server + "/art/bit-app/writer.html", "", "{\"filename\":\"\",\"url\":\"/zhjy/bit/toolexe/Math/index.html\",\"width\":720,\"height\":425,\"thumbOptions\":{\"mode\":0,\"current\":{\"width\":123,\"height\":70,\"url\":\"/upload/gudy/24efe044-e491-452b-8f49-c6cdbce9c158.png\"},\"previous\":{\"width\":50,\"height\":50,\"url\":\"/upload/gudy/a282adfa-6cdd-4e34-8860-d8b449a57b4d.png\"}}}", vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(16872), null, "");
                        if (cur_mainbtn != null)
                        {
                            cur_mainbtn.Background = m_transparent;
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("dt" + ex.Message, true);
                    }
                }
                else if (btn.Tag.Equals("sx"))
                {
                    try
                    {
                        // If the current tab control is not a PPTUserControl, ctrl is null. The
                        // next line then throws and is logged by the catch for this branch, and no
                        // window opens.
                        PPTUserControl ctrl = tab.cur_control as PPTUserControl;
                        // With no upload model or no Suiteid, the first-upload window is used.
                        // Otherwise the upload-and-update window is used.
                        if (ctrl.CurrentJsUploadModel == null || string.IsNullOrEmpty(ctrl.CurrentJsUploadModel.Suiteid))
                        {
                            PPTUploadWindow windows = new PPTUploadWindow();
                            // Each new window gets its own subscription, which points at the same
                            // success handler.
                            windows.NotifyUploadSucEvent += Puw_NotifyUploadSucEvent;
                            windows.Owner = this;
                            // ShowDialog blocks, so the lines after it run only once the window
                            // has closed.
                            windows.ShowDialog();
                        }
                        else
                        {
                            PPTUploadAndUpdataWindow windows = new PPTUploadAndUpdataWindow();
                            windows.NotifyUploadSucEvent += Puw_NotifyUploadSucEvent;
                            windows.Owner = this;
                            windows.ShowDialog();
                        }
                        if (cur_mainbtn != null)
                        {
                            cur_mainbtn.Background = m_transparent;
                        }
                        // Set whether or not an upload actually happened in the dialog.
                        bEdit = true;
                        try
                        {
                            // Reading HWND works as a check that the PowerPoint application object
                            // still responds. Any exception, including one from a null pptApp,
                            // clears it, and the return below then skips the click log and the
                            // final UpdateLayout.
                            IntPtr hwnd = (IntPtr)tab.pptApp.HWND;
                        }
                        catch (Exception)
                        {
                            tab.pptApp = null;
                        }
                        if (tab.pptApp == null)
                        {
                            return;
                        }
                        // Logs the click using the _cur_btn field, not the pressed button. Having
                        // its own try means a logging failure is only written to the log.
                        try
                        {
                            //日志：点击
                            tab.ParsingMessage(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(23638) + _cur_btn.ControlType,
                            _cur_btn.Tag.ToString(), "", true, false);
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("ParsingMessage" + ex.Message, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("sx" + ex.Message, true);
                    }
                }
                else if (btn.Tag.Equals("ctcl"))//课堂测验
                {
                    try
                    {
                        popup_classbegin.IsOpen = false;
                        // Opens the test selection dialog modally at the classroom-test URL. The
                        // code after it runs once the dialog closes.
                        DSTestSelectExaminationWindow exam = new DSTestSelectExaminationWindow() { Url = StaticURL.strClassroomTestURL };
                        exam.ShowDialog();                        
                        if (cur_mainbtn != null)
                        {
                            cur_mainbtn.Background = m_transparent;
                        }
                        try
                        {
                            // The same PowerPoint liveness check as in "sx": on failure the
                            // handler returns without logging the click.
                            IntPtr hwnd = (IntPtr)tab.pptApp.HWND;
                        }
                        catch (Exception)
                        {
                            tab.pptApp = null;
                        }
                        if (tab.pptApp == null)
                        {
                            return;
                        }
                        try
                        {
                            //日志：点击
                            tab.ParsingMessage(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(23638) + _cur_btn.ControlType,
                            _cur_btn.Tag.ToString(), "", true, false);
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("ParsingMessage" + ex.Message, true);
                        }
                                                
                        // Refreshes the layout here, and the shared UpdateLayout at the end runs
                        // again.
                        this.UpdateLayout();
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("dt" + ex.Message, true);
                    }
                }
                else
                {
                    // Unknown tag: the message is shown and the method returns. The new button
                    // keeps the blue highlight set above.
                    StaticFunctionHelper.MyMessageBox("模板不存在", this);
                    return;
                }
                // Reached only by branches that do not return early.
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write("课件和课堂测试资料相关菜单点击--" + ex.Message, true);
            }
        }

        /**
        * 资料库和收藏的网页加载完成调用
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Lession_broswer_OnLoadEnd(object browserControl, CefSharp.FrameLoadEndEventArgs frameLoadEndArgs)
        {
            //改变背景
            if (strURLType.Equals("doublePicture"))
            {
                // Runs on every load-end event of either browser and restyles whichever one
                // strURLType marks as current. The script changes the src of the first image
                // inside the first element with the "reload" class. On a page without such an
                // element, the script fails inside the page.
                string style = "document.getElementsByClassName('reload')[0].getElementsByTagName('img')[0].src = 'art/subjectTool/Down/img/basic_refresh@2x.png'";
                Res_broswer.ExecuteJavascript(style);
            }
            else
            {
                string style = "document.getElementsByClassName('reload')[0].getElementsByTagName('img')[0].src = 'art/subjectTool/Down/img/basic_refresh@2x.png'";
                lession_broswer.ExecuteJavascript(style);
            }
        }

        /// <summary>
        /// 查看资料
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReviewButtonClick(object sender, RoutedEventArgs e)
        {
            // Acts only when the pressed button's Tag is a DSPicItem. Other tags do nothing, and a
            // non-Button sender ends in the logged catch.
            try
            {
                Button btn = sender as Button;
                if (btn.Tag is DSPicItem)
                {
                    // Re-enables addbtn_temp if it has been set.
                    if (addbtn_temp != null)
                        addbtn_temp.IsEnabled = true;

                    // 获得当前工程路径
                    string tem = GetCurrentDirectory() + @"art\math\index_ad.html";

                    {
                        // Opens the local page through listview.add_control with a "#view"
                        // fragment. For example, a directory of "C:\App\" gives
                        // "C:\App\art\math\index_ad.html#view".
                        listview.add_control.OpenEditSubjectToolAPI(tem + "#view");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged under the "ppt" prefix.
                InfoLog.write("ppt" + ex.Message, true);
            }
        }

        /// <summary>
        /// 插入到演示界面
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InsertButtonClick(object sender, RoutedEventArgs e)
        {
        }
    }
}
