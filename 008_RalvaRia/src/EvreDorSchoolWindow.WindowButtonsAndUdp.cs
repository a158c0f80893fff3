/*
 * Handles this window's custom title bar (maximize, restore, double-click toggling and dragging)
 * and dispatches command messages received over UDP. The maximize and restore paths share several
 * values: the state field, the saved normal bounds in rcnormal and the s_workarea bounds. The
 * state-driven paths also resize broswer and swap the visibility of m_maxpath and m_restorepath so
 * that the caption glyph matches state. Dragging is set by a single left press on the menu bar,
 * read by DockPanel_MouseMove, and cleared on button release or by a double-click maximize.
 * Window_Loaded captures the native handle that btnMaximize_Click later needs and then runs
 * one-time startup work. MessagePoster_MessageHandler switches on the message command, decodes
 * CUSTOM in the way each command needs, and forwards unmatched commands to teach_mainwindow.
 */
using CefSharp;
using log4net;
using System.Linq;
using System;
using System.Data;
using System.Diagnostics;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using System.Threading;
using System.Xml.Serialization;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.CalteLor;
using MahApps.Metro.Controls;
using System.Windows.Interop;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using static RalvaRia.PelleMex.DSPreLessonAssistant.DsUdpData;
using RalvaRia.CalteLor.DsCommModel;
using RalvaRia.SyreMex.Windows;
using RalvaRia.UpLoadAndDownLoad;
using System.Windows.Media.Effects;
using Newtonsoft.Json.Linq;

namespace RalvaRia
{
    /// <summary>
    /// EvreDorSchoolWindow
    /// </summary>
    public partial class EvreDorSchoolWindow : Window, IUdpParamAnalysis
    {
        /// <summary>
        /// 最大化窗体初始化
        /// </summary>
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                strStyle = DSResource.DSLanguage.GetValue("top_max_style");
                // Saves the current bounds before they are replaced, so btnNormal_Click can put
                // the window back where it was before maximizing.
                rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
                this.UpdateLayout();
                // Screen.FromHandle picks the monitor that holds this window, so the window fills
                // that monitor's work area rather than the primary one; it uses the Handle
                // captured in Window_Loaded.
                System.Windows.Forms.Screen srcnormal = System.Windows.Forms.Screen.FromHandle(this.Handle);
                // Each Screen work-area value is divided by s_scale before it is applied; for a
                // 1920-wide work area and an s_scale of 1.5, Width becomes 1280. MaxHeight caps
                // the maximized height at the work-area height so the window stops at the edge of
                // that area.
                this.MaxHeight = srcnormal.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                this.Left = srcnormal.WorkingArea.Left / ObvoTor.StaticVariableEnum.s_scale;
                this.Top = srcnormal.WorkingArea.Top / ObvoTor.StaticVariableEnum.s_scale;
                this.Width = srcnormal.WorkingArea.Width / ObvoTor.StaticVariableEnum.s_scale;
                this.Height = srcnormal.WorkingArea.Height / ObvoTor.StaticVariableEnum.s_scale;
                this.WindowState = System.Windows.WindowState.Maximized;
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                // Exceptions are logged with a localized prefix and are not rethrown, so a failure
                // partway through leaves the window at whatever bounds were already applied.
                InfoLog.write(DSLanguage.GetValue("top_max_exception") + ex.Message, true);
            }
        }

        /// <summary>
        /// 还原窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving the maximized state comes first so that the saved Left, Top, Width and
                // Height then apply to the visible normal window; unlike Max_Btn_Click, this path
                // does not change the state field or the caption glyphs.
                this.WindowState = System.Windows.WindowState.Normal;
                this.strStyle = DSResource.DSLanguage.GetValue("top_normal_style");
                this.Left = this.rcnormal.Left;
                this.Top = this.rcnormal.Top;
                this.Width = this.rcnormal.Width;
                this.Height = this.rcnormal.Height;
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write(DSLanguage.GetValue("top_normal_exception") + ex.Message, true);
            }
        }

        /// <summary>
        /// 直接调用最大化
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        private void MaxInitial(double left, double top)
        {
            try
            {
                // Acts only while the tracked state is Normal, so a repeated call while maximized
                // keeps rcnormal instead of overwriting it with work-area bounds.
                if (state == WindowState.Normal)
                {
                    state = WindowState.Maximized;
                    // The restore rectangle takes the caller's left and top but the stored _width
                    // and _height, not the window's current size.
                    rcnormal = new Rect(left, top, _width, _height);

                    // The window and the embedded browser both take the precomputed work-area
                    // bounds, so the browser fills the maximized window.
                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    this.Width = s_workareaw;
                    this.Height = s_workareah;
                    broswer.Width = this.Width;
                    broswer.Height = this.Height;

                    // Hides the maximize glyph and shows the restore glyph, matching the new
                    // state.
                    m_maxpath.Visibility = Visibility.Hidden;
                    m_restorepath.Visibility = Visibility.Visible;
                    MaxHeight = s_workareah;

                    this.WindowState = WindowState.Maximized;
                }
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write(DSLanguage.GetValue("top_maxinit_exception") + ex.Message, true);
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// Toggles between maximized and normal based on the tracked state field rather than on
        /// WindowState, and saves the restore position from the live Left and Top but the size from
        /// _width and _height.
        /// </summary>
        private void Max_Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (state == WindowState.Normal)
                {
                    state = WindowState.Maximized;
                    rcnormal = new Rect(this.Left, this.Top, _width, _height);

                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    this.Width = s_workareaw;
                    this.Height = s_workareah;
                    broswer.Width = this.Width;
                    broswer.Height = this.Height;

                    m_maxpath.Visibility = Visibility.Hidden;
                    m_restorepath.Visibility = Visibility.Visible;
                    this.MaxHeight = s_workareah;
                    bBrowserNotify = false;
                    this.WindowState = WindowState.Maximized;
                }
                else if (state == WindowState.Maximized)
                {
                    // Restoring reapplies every bound saved in rcnormal and resizes the browser to
                    // match before switching WindowState back to Normal.
                    state = WindowState.Normal;
                    this.Left = rcnormal.Left;
                    this.Top = rcnormal.Top;
                    this.Width = rcnormal.Width;
                    this.Height = rcnormal.Height;
                    broswer.Width = this.Width;
                    broswer.Height = this.Height;

                    m_maxpath.Visibility = Visibility.Visible;
                    m_restorepath.Visibility = Visibility.Hidden;
                    bBrowserNotify = false;

                    this.WindowState = WindowState.Normal;
                }
                this.UpdateLayout();
                // Keyboard focus moves to tb_test once the toggle has finished.
                tb_test.Focus();
            }
            catch (Exception ex)
            {
                InfoLog.write(DSLanguage.GetValue("top_maxbtn_exception") + ex.Message, true);
            }
            this.UpdateLayout();
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void _menu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click performs the same toggle as Max_Btn_Click but saves the live
                // Width and Height. It returns before Dragging is set, so the second press of a
                // double-click never starts a drag.
                if (e.ClickCount == 2)
                {
                    if (state == WindowState.Normal)
                    {
                        state = WindowState.Maximized;
                        rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);

                        this.Left = s_workarealef;
                        this.Top = s_workareatop;
                        this.Width = s_workareaw;
                        this.Height = s_workareah;
                        broswer.Width = this.Width;
                        broswer.Height = this.Height;

                        m_maxpath.Visibility = Visibility.Hidden;
                        m_restorepath.Visibility = Visibility.Visible;
                        this.MaxHeight = s_workareah;
                        bBrowserNotify = false;
                        this.WindowState = WindowState.Maximized;
                        // Clearing Dragging after maximizing keeps a mouse move right after the
                        // double-click from restoring the window and dragging it.
                        Dragging = false;
                        this.UpdateLayout();
                    }
                    else if (state == WindowState.Maximized)
                    {
                        state = WindowState.Normal;
                        this.Left = rcnormal.Left;
                        this.Top = rcnormal.Top;
                        this.Width = rcnormal.Width;
                        this.Height = rcnormal.Height;
                        broswer.Width = this.Width;
                        broswer.Height = this.Height;

                        m_maxpath.Visibility = Visibility.Visible;
                        m_restorepath.Visibility = Visibility.Hidden;
                        bBrowserNotify = false;

                        this.WindowState = WindowState.Normal;
                    }
                    this.UpdateLayout();
                    return;
                }
                 
                // A single press arms drag mode, which DockPanel_MouseMove consumes while the left
                // button stays down.
                Dragging = true; 
            }
            catch (Exception ex)
            {
                InfoLog.write(DSLanguage.GetValue("top_menulbd_exception") + ex.Message, true);
            }
        }

        /// <summary>
        /// 拖拽菜单栏,如果窗口是最大化的还原窗口
        /// </summary>
        private void DockPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Works only while the left button is held after a single press on the menu bar,
            // because Dragging is set only on that path.
            if (e.LeftButton == MouseButtonState.Pressed && Dragging)
            {
                try
                {
                    // Dragging a maximized window first restores it to its saved size and places
                    // it so that the cursor keeps its relative position along the restored width.
                    if (state == WindowState.Maximized)
                    {
                        Point _position = Mouse.GetPosition(e.Source as FrameworkElement);
                        // fPerscale scales the cursor's fraction across the work area to the
                        // restored width. With the cursor at X 960 on a 1920-wide work area and a
                        // restored width of 800, fPerscale is 400, and since 960 > 400, Left
                        // becomes 560.
                        double fPerscale = (_position.X / s_workareaw) * rcnormal.Width;

                        // Taking whichever difference is positive keeps the computed Left at or
                        // above zero.
                        if (_position.X > fPerscale)
                            this.Left = _position.X - fPerscale;
                        else
                            this.Left = fPerscale - _position.X;

                        state = WindowState.Normal;
                        this.Width = rcnormal.Width;
                        this.Height = rcnormal.Height;
                        broswer.Width = this.Width;
                        broswer.Height = this.Height;

                        m_maxpath.Visibility = Visibility.Visible;
                        m_restorepath.Visibility = Visibility.Hidden;
                        bBrowserNotify = false;

                        this.WindowState = WindowState.Normal;
                        this.UpdateLayout();
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write(DSLanguage.GetValue("top_leftview_exception") + ex.Message, true);
                }
                // DragMove sits in its own try block, so a failure while restoring still lets the
                // drag proceed, and a DragMove failure is logged on its own.
                try
                {
                    this.DragMove();
                }
                catch (Exception ex)
                {
                    InfoLog.write(DSLanguage.GetValue("top_lbdmove_exception") + ex.Message, true);
                }
            }
        }

        private void DockPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends drag mode, so later moves without a new press on the menu bar do nothing.
            Dragging = false;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Keeps the loading overlay the same size as the window, updating only the
                // dimension that actually changed.
                if (e.HeightChanged)
                {
                    loading.Height = this.ActualHeight;
                }
                if (e.WidthChanged)
                {
                    loading.Width = this.ActualWidth;
                }
                this.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write(DSLanguage.GetValue("top_windowchanged_exception") + ex.Message, true);
            }
        }

        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_min_name")))
            {
            }
            else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_max_name")))
            {
                if (strStyle == DSResource.DSLanguage.GetValue("top_normal_style"))
                {
                }
                else if (strStyle == DSResource.DSLanguage.GetValue("top_max_style"))
                {
                }
            }
            else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_close_name")))
            {
            }
            else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_set_name")))
            {
            }
            else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_skin_name")))
            {
            }
        }

        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_min_name")))
            {
            }
            else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_max_name")) )
            {
                if (strStyle == DSResource.DSLanguage.GetValue("top_normal_style"))
                {
                }
                else if (strStyle == DSResource.DSLanguage.GetValue("top_max_style"))
                {
                }
            }
            else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_close_name")))
            {
            }
            else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_set_name")))
            {
            }
            else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_skin_name")))
            {
            }
        }

        private void ButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_min_name")))
                {
                }
                else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_max_name")))
                {
                    if (strStyle == DSResource.DSLanguage.GetValue("top_normal_style"))
                    {
                    }
                    else if (strStyle == DSResource.DSLanguage.GetValue("top_max_style"))
                    {

                    }
                }
                else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_close_name")))
                {
                }
                else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_set_name")))
                {
                }
                else if (btn.Tag.Equals(DSResource.DSLanguage.GetValue("top_skin_name")))
                {
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(DSLanguage.GetValue("top_btmup_exception") + ex.Message, true);
            }
        }

        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Shows the pressed-state image for whichever caption image received the press,
            // matching its Tag against localized button names.
            Image uiObj = sender as Image;

            if (uiObj.Tag.Equals(DSResource.DSLanguage.GetValue("top_min_name")))
            {
                uiObj.Source = new BitmapImage(new Uri(@"/RalvaRia;component/Images/Res/Main/min_btn_click.png", UriKind.Relative));
            }
            else if (uiObj.Tag.Equals(DSResource.DSLanguage.GetValue("top_max_name")))
            {
                // The maximize image has two pressed variants, chosen by strStyle, which
                // btnMaximize_Click and btnNormal_Click set.
                if (strStyle == DSResource.DSLanguage.GetValue("top_normal_style"))
                {
                    uiObj.Source = new BitmapImage(new Uri(@"/RalvaRia;component/Images/Res/Main/max_btn_click.png", UriKind.Relative));
                }
                else if (strStyle == DSResource.DSLanguage.GetValue("top_max_style"))
                {
                    uiObj.Source = new BitmapImage(new Uri(@"/RalvaRia;component/Images/Res/Main/recovery_btn_click.png", UriKind.Relative));
                }
            }
            else if (uiObj.Tag.Equals(DSResource.DSLanguage.GetValue("top_close_name")))
            {
                uiObj.Source = new BitmapImage(new Uri(@"/RalvaRia;component/Images/Res/Main/close_btn_click.png", UriKind.Relative));
            }
            else
            {
                if (uiObj.Tag.Equals(DSResource.DSLanguage.GetValue("top_set_name")))
                {
                    uiObj.Source = new BitmapImage(new Uri(@"/RalvaRia;component/Images/Res/Main/setting_btn_click.png", UriKind.Relative));
                }
                else if (uiObj.Tag.Equals(DSResource.DSLanguage.GetValue("top_skin_name")))
                {
                    uiObj.Source = new BitmapImage(new Uri(@"/RalvaRia;component/Images/Res/Main/skin_btn_click.png", UriKind.Relative));
                }
            }
        }

        //窗体首次加载
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle is available only once the window has a presentation source, which
            // is why it is taken here; btnMaximize_Click uses it to find the current monitor.
            this.Handle = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
            DispatcherHelper.DoEvents();
            try
            {
                // The helper executable is started from s_Path, and a failure to start it is
                // logged without stopping the rest of the load sequence.
                Process.Start(RalvaRia.ObvoTor.SystemConfigInfo.s_Path + "ChangeSkinClient.exe");
            }
            catch (System.Exception ex)
            {
                InfoLog.write("DsChangeSkinClient 启动异常!" + ex.Message, true);
            }
            // Dispatcher.Invoke waits until InitBroswer has run at Background priority, so the
            // cookie and upload setup below comes after browser setup.
            Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(InitBroswer));

            try
            {
                // Removes the named session cookie for s_server from the global CEF cookie store;
                // if this throws, InitUp is skipped too, because both calls share one try block.
                Cef.GetGlobalCookieManager().DeleteCookies(SystemConfigInfo.s_server, "DWRSESSIONID", null);
                DSFileUp.InitUp(3);
            }
            catch (System.Exception ex)
            {
                InfoLog.write("删除cookie时异常：" + ex.Message, true);
            }
            try
            {
                InfoLog.write("向iframe发送关闭", true);
                // The pending startup arguments are copied and the static field is cleared before
                // use, so they are handled at most once even if Window_Loaded runs again.
                if (StaticVariableEnum.s_startdsek_args != null)
                {
                    InfoLog.write("向iframe发送关闭,s_startdsek_args 非空", true);
                    string strArg = StaticVariableEnum.s_startdsek_args;
                    StaticVariableEnum.s_startdsek_args = null;
                    PreLessonAssistantHandler.StartPreLessonAssistant1(strArg);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        ///  发送该模式PPM,快捷 VGA,投影仪....
        /// </summary>
        /// <param name="classType"></param>
        private void SendClassTypeCallBack(ClassType classType, DSMSG msg)
        {
            // Builds the reply to a class-type query. It echoes the request's GUID so the reply
            // can be matched to it, and puts the class type name, encoded by strTobase64, in
            // CUSTOM.
            DSMSG _msg = new DSMSG
            {
                COMMAND = DSConstData.Flag_Gotoeek2003,
                GUID = msg.GUID,
                CUSTOM = classType.ToString().strTobase64(),
                TARGETPORT = 38319
            };
            DsUdpSend.m_DsUdpSend.SendMessage(_msg);
        }
       
        /// <summary>
        ///  处理Udp(U监控)广播过来的指令
        /// </summary>
        /// <param name="msg">解析广播的实体</param>
        private void MessagePoster_MessageHandler(DSMSG msg)
        {
            // The CUSTOM payload is read per command: some commands use DecodeStr followed by JSON
            // parsing, others use GZip decompression, Base64 decoding or both.
            switch (msg.COMMAND)
            {
                case DSConstData.Flag_StartToolApp:
                    PreLessonAssistantHandler.SendTokenToFlex();
                    break;
                //分屏控制
                case DSConstData.Flag_FenPingControl:
                //分屏
                case DSConstData.Flag_IsFenping:
                    // Both split-screen commands fall through to ActivateMode, which is marshalled
                    // onto the window's dispatcher thread.
                    Dispatcher.Invoke(new Action(ActivateMode));
                    break;
                case DSConstData.Flag_ALIVE_2003:
                    // Alive messages are handled only after a successful login and while no class
                    // is running. The node address goes to the office side only when
                    // StartTeachingClass returns true.
                    if (!SystemConfigInfo.m_bLoginSuccess) return;
                    if (StaticVariableEnum.ctClassType != ClassType.ClassEND) return;
                    if (StartTeachingClass())
                    {
                        // Only nodeip and port are copied into a fresh JSON object, so any other
                        // fields in the incoming payload are not forwarded.
                        JObject jAliveObj = (JObject)JsonConvert.DeserializeObject(DecodeStr(msg.CUSTOM));
                        string IpValue = jAliveObj["nodeip"].ToString();
                        string PortValue = jAliveObj["port"].ToString();
                        JObject jOfficeObj = new JObject();
                        jOfficeObj["nodeip"] = IpValue;
                        jOfficeObj["port"] = PortValue;
                        PreLessonAssistantHandler.SendMessageToOffice(DSConstData.Flag_NotifyAlive, jOfficeObj.ToString());
                    }
                    break;
                case DSConstData.Flag_WordConfig:

                    // Word configuration is ignored until login succeeds. Height and width are
                    // read from the decoded JSON as strings and parsed with int.Parse when the
                    // window starts.
                    if (!SystemConfigInfo.m_bLoginSuccess) return;
                    //取值后反序列化	
                    string parseJson = DecodeStr(msg.CUSTOM);
                    JObject wordconfig = (JObject)JsonConvert.DeserializeObject(parseJson);
                    string height = wordconfig[DSConstData.DS_WORD_HEIGHT].ToString();
                    string width = wordconfig[DSConstData.DS_WORD_WIDTH].ToString();
                    try
                    {
                        //判断有木有该字段
                        if (parseJson.IndexOf(DSConstData.DS_WORD_TOP) != -1 && wordconfig[DSConstData.DS_WORD_TOP].ToString().Contains("17"))
                        {
                            teach_mainwindow.m_OfficeVersion = 12;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // StartWindow takes height first and width second.
                    teach_mainwindow.StartWindow(int.Parse(height), int.Parse(width));
                    break;
                 
                case DSConstData.Flag_UpLoadProcess:
                    // Progress values are parsed before the null check. The UI update runs through
                    // the dispatcher and is skipped when teach_mainwindow is null.
                    JObject jUploadObj = (JObject)JsonConvert.DeserializeObject(DecodeStr(msg.CUSTOM));
                    string allcount2 = jUploadObj[DSConstData.DS_UPLOADPROCESS_ALLCOUNT].ToString();
                    string current2 = jUploadObj[DSConstData.DS_UPLOADPROCESS_CURRENT].ToString();
                    if (teach_mainwindow != null)
                    {
                        Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                        teach_mainwindow.upLoadProcess(allcount2, current2)
                        ));
                    }
                    break;
                //终止下载  3.20更新为 退出客户端
                case DSConstData.Flag_StopDownload_2003:
                    // The presentation is ended only while a class is in progress and the teaching
                    // window exists.
                    if (StaticVariableEnum.ctClassType != ClassType.ClassEND && teach_mainwindow != null)
                    {
                        this.teach_mainwindow.EndPPT();
                    }
                    break;
                //例句模式通知
                case DSConstData.Flag_ChangeClassType:
                    // Always replies with the current class type first. When no class is running,
                    // it also opens the portal page on s_server through ShowDsekFromEvreDor,
                    // passing the URL encoded by strTobase64.
                    SendClassTypeCallBack(StaticVariableEnum.ctClassType, msg);
                    if (StaticVariableEnum.ctClassType == ClassType.ClassEND)
                    {
                        string url = "http://" + SystemConfigInfo.s_server + ":8087/ec/subColumnList/portalIndex0.jspa";
                        ShowDsekFromEvreDor("", url.strTobase64());
                    }
                    break;
                //全屏互动,显示测试
                case DSConstData.Flag_StartState_2003:
                    // Test display applies only during a class. The payload is GZip-decompressed,
                    // then Base64-decoded, then deserialized as JSZSModel; an empty CUSTOM leaves
                    // test null, so nothing is shown.
                    if (StaticVariableEnum.ctClassType != ClassType.ClassEND)
                    {
                        JSZSModel test = null;
                        if (!string.IsNullOrEmpty(msg.CUSTOM))
                        {
                            test = (JSZSModel)DSUtil.StaticFunctionHelper.Serializerjson(DSUtil.StaticFunctionHelper.Base64ToStr(DSUtil.StaticFunctionHelper.GZipDecompressString(msg.CUSTOM)), typeof(JSZSModel));
                        }
                        if (test != null)
                        {
                            teach_mainwindow.ShowTestOrTools(test.sp_tittle, test.url_address);
                        }
                    }
                    break;

                case DSConstData.Flag_sync3_2003:
                    // An empty CUSTOM passes an empty string as the file URL; otherwise the URL is
                    // the GZip-decompressed payload.
                    string strFileUrl = "";
                    if (!string.IsNullOrEmpty(msg.CUSTOM))
                    {
                        strFileUrl = DSUtil.StaticFunctionHelper.GZipDecompressString(msg.CUSTOM);
                    }
                    PreLessonAssistantHandler.StartPreLessonAssistant(strFileUrl, DSConstData.OpenOperateWord);
                    break;
                //截屏随堂测
                case DSConstData.Flag_ScreenShot_2003:
                    // The GUID is decoded whether or not a class is running, but ShowClassTest is
                    // called only during a class, with false as its second argument.
                    string strGuid = DSUtil.StaticFunctionHelper.Base64ToStr(msg.CUSTOM);
                    if (StaticVariableEnum.ctClassType != ClassType.ClassEND)
                    {
                        teach_mainwindow.ShowClassTest(strGuid, false);
                    }
                    break;
                default:
                    // Commands not matched above are forwarded to teach_mainwindow and dropped
                    // when it is null.
                    if (teach_mainwindow != null)
                    {
                        teach_mainwindow.MessagePoster_MessageHandler(msg);
                    }

                    break;
            }
        }
    }

}
