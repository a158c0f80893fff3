/*
 * Handles the main window's tab strip, docks a settings window inside it as a Win32 child, and
 * cleans up after a PowerPoint slide show ends. AddNewTab swaps the trailing add button for a new
 * tab button plus a fresh add button, resizes every tab, then asks tab to open the content keyed
 * by a new Guid. HandleSlideShowEnd exits the show when pptStartOREnd is 0, then uses the static
 * s_appwindowtype_enum to decide visibility and cleanup, and may send a UDP notice. Both methods
 * share _spanel, list_btn, _cur_btn and the static flags in StaticVariableEnum, and
 * HandleSlideShowEnd always clears tab.bInBegin.
 */
using RalvaRia.CalteLor;
using RalvaRia.ObvoTor;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalvaRia.PelleMex.DSPLMain;
using System.Threading;
using RalvaRia.ObteRix;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.WindowsAPI;
using RalvaRia.Enumeration;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using RalvaRia.VSTOEditer;
using ICSharpCode.SharpZipLib.Zip;
using Lierda.WPFHelper;
using System.Runtime.CompilerServices;
using System.Windows.Media.Effects;
using log4net;
using NewScreenTool;
using System.Net;
using System.Net.Sockets;
using System.Web.Configuration;
using System.Windows.Media.Media3D;
using System.Windows.Shell;
using System.Xml.Serialization;
using System.Net.Http;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Core;
using AxShockwaveFlashObjects;
namespace RalvaRia
{
    /// <summary>
    /// PelleMexWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PelleMexWindow : Window
    {
        /// <summary>
        /// Static members here are shared by every PelleMexWindow instance, not held per window.
        /// </summary>
        public static bool topic_flag;
        public static ReaderXML xml_education_config;

        #region  变量



        private static ControlType prev_type;





        //工具栏




        public System.Windows.Input.ICommand bCommand { get; set; }

        public System.Windows.Input.ICommand sCommand { get; set; }

        public System.Windows.Input.ICommand mCommand { get; set; }

        public System.Windows.Input.ICommand cCommand { get; set; }

        public static bool show_flag { get; set; }

        public static bool popup_flag;

        private static ScreenHelper wd;





        #endregion

        private void CreateSetWindow()
        {

            // The window must be shown once, placed off screen at Top -200, so that
            // PresentationSource can return its HwndSource; before Show there is no handle to
            // reparent.
            set_win = new SetWindow();
            VstoParamsClass _vpc = new VstoParamsClass();
            _vpc.ParentG = this.gird_main;
            _vpc.Dspl = this;
            _vpc.DsplWidth = this.ActualWidth;
            _vpc.DsplHeight = this.ActualHeight;
            set_win.ClickHandler += new SetWindow.ButtonClickEvent(SetWinClickHandler);
            set_win.VstoParam = _vpc;
            set_win.M_Frame = this.frame_main;
            // PresentationSource.FromVisual on a child element returns the hosting window's
            // HwndSource, so this is the main window's handle, not a handle for the grid alone.
            set_win.Ppt_Handle = ((HwndSource)PresentationSource.FromVisual(gird_main)).Handle;
            set_win.Parent_Control = this.gird_main;
            set_win.ShowActivated = true;
            set_win.Top = -200;
            set_win.Show();

            set_handle = ((HwndSource)PresentationSource.FromVisual(set_win)).Handle;
            // ShowWindow with 0 hides the window before its style changes; WS_CHILD is then added
            // so SetParent makes it a child window that moves and clips with the main window.
            ShowWindow(set_handle, 0);
            int _style = (int)(GetWindowLong(set_handle, GWL_STYLE));
            SetWindowLong(set_handle, GWL_STYLE, (IntPtr)(_style | WS_CHILD));
            SetParent(set_handle, ((HwndSource)PresentationSource.FromVisual(this.gird_main)).Handle);
            // WPF sizes are device-independent while MoveWindow takes pixels, so every value is
            // multiplied by s_scale. With scale 1.5 and a frame 1200 wide: x = 1800 - 165 = 1635,
            // y = 315, size 120 x 60.
            MoveWindow(set_handle, (int)((set_win.M_Frame.ActualWidth) * StaticVariableEnum.s_scale - 110 * StaticVariableEnum.s_scale), (int)(210 * StaticVariableEnum.s_scale), (int)(80 * StaticVariableEnum.s_scale), (int)(40 * StaticVariableEnum.s_scale), true);
            this.UpdateLayout();

        }

        private void AddNewTab()
        {
            try
            {
                // Only PPT and CEF types add a tab; any other type skips to the final layout
                // update.
                if (type == ControlType.PPT)
                {
                    // The add button is expected to be the last child; it is removed here and
                    // re-added after the new tab so it stays at the end. On an empty panel
                    // RemoveAt(-1) throws, and the catch logs it.
                    _spanel.Children.RemoveAt(_spanel.Children.Count - 1);
                    // The Guid ties the tab to its content: it goes on the close button as a
                    // string, on the tab as a Guid, and into ParsingMessage.
                    Guid gui = Guid.NewGuid();
                    DSButtonItem btn1 = new DSButtonItem();
                    btn1.close_btn.Tag = gui.ToString();
                    if (_cur_btn != null)
                    {
                        // Only the previously current tab is dimmed; the new tab gets the current
                        // color and becomes _cur_btn.
                        _cur_btn.Background = new SolidColorBrush(this.n_btn_color);
                    }
                    btn1.Background = new SolidColorBrush(this.c_btn_color);
                    btn1.close_btn.Click += new RoutedEventHandler(Close_btn_Click);
                    btn1.MyButtonClick += new RoutedPropertyChangedEventHandler<object>(Btn1_Click);
                    btn1.Tag = gui;
                    _spanel.Children.Add(btn1);
                    list_btn.Add(btn1);
                    _cur_btn = btn1;
                    DSAddButton addbtn = new DSAddButton();
                    addbtn.btn_add.Click += new RoutedEventHandler(Btn1_Click1);
                    _spanel.Children.Add(addbtn);
                    // Count - 1 is the number of tab buttons, leaving out the add button. With a
                    // 1000 wide grid and 6 tabs, 200*6+33 = 1233 exceeds 1000, so each tab gets
                    // (1000-35)/6 ≈ 160.8; with 4 tabs, 833 fits and each stays 200.
                    double width = (_grid_item.ActualWidth - 35) / (_spanel.Children.Count - 1);
                    if (200 * (_spanel.Children.Count - 1) + 33 > _grid_item.ActualWidth)
                    {
                        foreach (var item in _spanel.Children)
                        {
                            if (item is DSButtonItem)
                            {
                                (item as UserControl).Width = width;
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in _spanel.Children)
                        {
                            if (item is DSButtonItem)
                            {
                                (item as UserControl).Width = 200;
                            }
                        }
                    }
                    _grid_item.UpdateLayout();
                    _spanel.UpdateLayout();
                    this.UpdateLayout();
                    // The tab must be set as current before ParsingMessage so the opened content
                    // attaches to this button.
                    tab.cur_buttonitem = btn1;
                    btn1.ControlType = ControlType.PPT;
                    tab.ParsingMessage(StaticVariableEnum.s_Resource_strOpenPptFile, gui.ToString(), "", true);
                }
                else if (type == ControlType.CEF)
                {

                    // Same sequence as the PPT branch; only the ControlType and the message sent
                    // to ParsingMessage differ.
                    _spanel.Children.RemoveAt(_spanel.Children.Count - 1);
                    Guid gui = Guid.NewGuid();
                    DSButtonItem btn1 = new DSButtonItem();
                    btn1.close_btn.Tag = gui.ToString();
                    if (_cur_btn != null)
                    {
                        _cur_btn.Background = new SolidColorBrush(this.n_btn_color);
                    }
                    btn1.Background = new SolidColorBrush(this.c_btn_color);
                    btn1.close_btn.Click += new RoutedEventHandler(Close_btn_Click);
                    btn1.MyButtonClick += new RoutedPropertyChangedEventHandler<object>(Btn1_Click);
                    btn1.Tag = gui;
                    _spanel.Children.Add(btn1);
                    list_btn.Add(btn1);
                    _cur_btn = btn1;
                    DSAddButton addbtn = new DSAddButton();
                    addbtn.btn_add.Click += new RoutedEventHandler(Btn1_Click1);
                    _spanel.Children.Add(addbtn);
                    double width = (_grid_item.ActualWidth - 35) / (_spanel.Children.Count - 1);
                    if (200 * (_spanel.Children.Count - 1) + 33 > _grid_item.ActualWidth)
                    {
                        foreach (var item in _spanel.Children)
                        {
                            if (item is DSButtonItem)
                            {
                                (item as UserControl).Width = width;
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in _spanel.Children)
                        {
                            if (item is DSButtonItem)
                            {
                                (item as UserControl).Width = 200;
                            }
                        }
                    }
                    _grid_item.UpdateLayout();
                    _spanel.UpdateLayout();
                    this.UpdateLayout();
                    tab.cur_buttonitem = btn1;
                    btn1.ControlType = ControlType.CEF;
                    tab.ParsingMessage(StaticVariableEnum.s_Resource_strOpenCef_PPTY_HTML, gui.ToString(), "", true);
                }

            }
            catch (Exception ex)
            {
                // Any failure while building the tab is logged, and the layout update below still
                // runs.
                InfoLog.write(StaticVariableEnum.s_Resource_strOpenNewTabError + ex.Message, true);
            }
            this.UpdateLayout();
        }

        private void DisposeLessonBrowser()
        {
            this.lession_broswer.Dispose();
        }

        private void DisposeResourceBrowser()
        {
            this.Res_broswer.Dispose();
        }

        private void ExitSlideShowAndRestore()
        {
            try
            {
                // With no current control nothing is exited and only the outer catch can apply.
                if (tab.cur_control != null)
                {
                    var _tab_control = tab.cur_control as PPTUserControl;
                    try
                    {

                        // The show is exited only when pptStartOREnd is 0; each interop call has
                        // its own empty catch, so a failed exit does not stop the tool-window
                        // reset or the layout refresh.
                        if (ObvoTor.StaticVariableEnum.pptStartOREnd == 0)
                        {
                            _tab_control.Pres.SlideShowWindow.View.Exit();
                        }
                    }
                    catch { }
                    try
                    {
                        tab.SetHWNDToolWindow((IntPtr)tab.pptApp.HWND);
                    }
                    catch { }
                    // Collect, wait for finalizers, then collect again, so objects freed by the
                    // finalizers that just ran are also reclaimed, which lets released COM
                    // wrappers go away.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    _grid_item.UpdateLayout();
                    _spanel.UpdateLayout();
                    this.UpdateLayout();

                }

            }
            catch (Exception ex)
            {
                InfoLog.write(StaticVariableEnum.s_Resource_strCloseTabError + ex.Message, true);
            }
        }

        private void RestoreFromPrepareType()
        {
            try
            {
                

                // Both known prepare types show the window; any other value leaves visibility as
                // it is.
                if (StaticVariableEnum.s_preparetype_enum == PrepareType.PPT_AND_TEACH)
                {

                    this.Visibility = Visibility.Visible;
                }
                else if (ObvoTor.StaticVariableEnum.s_preparetype_enum == PrepareType.NULLWINDOW)
                {

                    this.Visibility = Visibility.Visible;
                }

                // Reset in every case, so a repeat call with no change in between takes the
                // NULLWINDOW branch.
                ObvoTor.StaticVariableEnum.s_preparetype_enum = PrepareType.NULLWINDOW;

            }
            catch (Exception ex)
            {
            }
        }

        private void HandleSlideShowEnd()
        {
            try
            {
                // The show window is exited between the two VisiblePptInTaskWindow calls. Exit is
                // not in its own try, so if it throws, control jumps to the outer catch and skips
                // the branches below, while finally still runs.
                var _tab_control = tab.cur_control as PPTUserControl;
                if (ObvoTor.StaticVariableEnum.pptStartOREnd == 0)
                {
                    try
                    {
                        VisiblePptInTaskWindow(true);
                    }
                    catch
                    {
                    }
                    _tab_control.Pres.SlideShowWindow.View.Exit();
                    VisiblePptInTaskWindow(false);
                }



                // Each combined mode returns to the mode without the teaching part:
                // PREPARE_AND_SCHOOLTEACHING becomes PREPARE, and the IDEALSCHOOL teaching
                // variants become IDEALSCHOOL_AND_PREPARE or IDEALSCHOOL.
                if (ObvoTor.StaticVariableEnum.s_appwindowtype_enum == AppWindowType.PREPARE_AND_SCHOOLTEACHING)
                {

                    this.Visibility = Visibility.Visible;
                    CloseALLControlFromOpenType();
                    ObvoTor.StaticVariableEnum.s_appwindowtype_enum = AppWindowType.PREPARE;
                }
                else if (ObvoTor.StaticVariableEnum.s_appwindowtype_enum == AppWindowType.IDEALSCHOOL_AND_PREPARE_TO_SCHOOLTEACHING)
                {

                    this.Visibility = Visibility.Visible;
                    CloseALLControlFromOpenType();
                    ObvoTor.StaticVariableEnum.s_appwindowtype_enum = AppWindowType.IDEALSCHOOL_AND_PREPARE;


                    try
                    {
                        // Dns.GetHostName targets the local machine, so the UTF-8 bytes of
                        // s_SHOW_IDEALSCHOOL go to a listener on this host; a send failure is only
                        // logged.
                        System.Net.Sockets.UdpClient _updclient = new System.Net.Sockets.UdpClient();
                        byte[] bytes = Encoding.UTF8.GetBytes(StaticVariableEnum.s_SHOW_IDEALSCHOOL);
                        _updclient.Send(bytes, bytes.Length, System.Net.Dns.GetHostName(), 36728);//36728聚合平台接收端口
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write(StaticVariableEnum.s_Resource_strSendScreenOrderErrorOne + ex.Message, true);
                    }

                }
                else if (ObvoTor.StaticVariableEnum.s_appwindowtype_enum == AppWindowType.IDEALSCHOOL_AND_SCHOOLTEACHING)
                {

                    // In this mode the window is not kept: all controls are closed, the window is
                    // collapsed and taken off the taskbar, and only then is the UDP notice sent.
                    ObvoTor.StaticVariableEnum.s_appwindowtype_enum = AppWindowType.IDEALSCHOOL;
                    CloseALLControl();
                    this.Visibility = Visibility.Collapsed;
                    try
                    {

                        this.ShowInTaskbar = false;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write(StaticVariableEnum.s_Resource_strIdealexamhideubdatetaskbarerror + ex.Message, true);
                    }
                    try
                    {
                        System.Net.Sockets.UdpClient _updclient = new System.Net.Sockets.UdpClient();
                        byte[] bytes = Encoding.UTF8.GetBytes(StaticVariableEnum.s_SHOW_IDEALSCHOOL);
                        _updclient.Send(bytes, bytes.Length, System.Net.Dns.GetHostName(), 36728);//36728聚合平台接收端口
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write(StaticVariableEnum.s_Resource_strSendScreenOrderErrorTwo + ex.Message, true);
                    }

                }
                else if (ObvoTor.StaticVariableEnum.s_appwindowtype_enum == AppWindowType.IDEALSCHOOL_AND_PREPARE_TO_SCHOOLTEACHING_PARAMISNULL)
                {

                    this.Visibility = Visibility.Visible;
                    CloseALLControlFromOpenType();
                    ObvoTor.StaticVariableEnum.s_appwindowtype_enum = AppWindowType.IDEALSCHOOL_AND_PREPARE;


                    try
                    {
                        System.Net.Sockets.UdpClient _updclient = new System.Net.Sockets.UdpClient();
                        byte[] bytes = Encoding.UTF8.GetBytes(StaticVariableEnum.s_SHOW_IDEALSCHOOL);
                        _updclient.Send(bytes, bytes.Length, System.Net.Dns.GetHostName(), 36728);//36728聚合平台接收端口
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write(StaticVariableEnum.s_Resource_strSendScreenOrderErrorThree + ex.Message, true);
                    }

                }
                else
                {
                    try
                    {
                        // When the owner window exists but is hidden, Office is released instead
                        // of showing this window; with a null owner nothing happens in this
                        // branch.
                        if (this.OwnerWindow != null)
                        {
                            if (!WindowsAPI.Win32APIS.IsWindowVisible(this.OwnerWindow.Handle))
                            {
                                this.ReleaseOffice();
                            }
                            else
                            {
                                this.Visibility = Visibility.Visible;
                                CloseALLControlFromOpenType();
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }

                // Runs for every mode once the branch above finishes, making the PowerPoint
                // application window a tool window again before memory is reclaimed.
                try
                {
                    tab.SetHWNDToolWindow((IntPtr)tab.pptApp.HWND);
                }
                catch { }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                _grid_item.UpdateLayout();
                _spanel.UpdateLayout();
                this.UpdateLayout();

            }
            catch (Exception ex)
            {
                InfoLog.write(StaticVariableEnum.s_Resource_strClosePPtError + ex.Message, true);
            }
            finally
            {
                // Cleared in finally so a failure anywhere above still leaves tab out of its
                // in-begin state.
                tab.bInBegin = false;
                this._menu.UpdateLayout();
                this.UpdateLayout();
            }
        }

        private void LogCloseApp()
        {
            try
            {
                // The close is logged first; exceptions are swallowed so closing the app is never
                // blocked here.
                InfoLog.write(StaticVariableEnum.s_Resource_strCloseApp, true);
                if (this.teach_mainwindow != null)
                {
                    if (!this.teach_mainwindow.IsDisposed)
                    {


                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

    }
}
