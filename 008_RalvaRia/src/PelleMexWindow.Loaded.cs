/*
 * Handles the custom title bar, startup wiring and window-message hook of the window that hosts
 * PowerPoint inside a tab control. Window_Loaded sizes and centres the window in the screen
 * working area and derives the DPI scale. It then builds the DSTabControl with the frame and grid
 * handles, queues a read of Version.json and installs WpfHandleWinowMsg as a message hook. The
 * maximize/restore and minimize handlers track their own state field and detach
 * Window_StateChanged around each WindowState change, then reposition the window behind set_handle
 * using the scale. SetWinClickHandler and Btn1_Click1 act on the tab's PowerPoint selection and on
 * the add-courseware button.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RalvaRia.CalteLor.Hander;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.PelleMex.DSTest;
using RalvaRia.SyreMex;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;
using MahApps.Metro.Controls;
using Microsoft.Office.Interop.PowerPoint;
using Point = System.Windows.Point;

namespace RalvaRia
{   
    /// <summary>
    /// PelleMexWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PelleMexWindow : System.Windows.Window
    {
        /// <summary>
        /// Toggles between the window's own maximized and normal layouts, choosing by the state
        /// field rather than WindowState. If state is neither value (for example Minimized), both
        /// branches are skipped and only the repositioning after them runs.
        /// </summary>
        private void Max_Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (state == WindowState.Normal)
                {
                    //最大化
                    state = WindowState.Maximized;
                    //记录非最大化时window位置记录
                    rcnormal = new Rect(this.Left, this.Top, this._width, this._height);
                    // Maximizing fills the working area: Left and Top take the raw working-area
                    // origin, while Width and Height take the scale-divided sizes from
                    // Window_Loaded. The rectangle saved just above uses _width and _height, not
                    // the current size, so restore returns to those stored dimensions.
                    this.Left = s_workarealef;
                    this.Top = s_workareatop;
                    this.Width = s_workareaw;
                    this.Height = s_workareah;
                    // Swaps the title-bar glyphs so the button shows the restore icon while
                    // maximized; the restore branch swaps them back.
                    m_maxpath.Visibility = System.Windows.Visibility.Collapsed;
                    m_restorepath.Visibility = System.Windows.Visibility.Visible;
                    this.MaxHeight = s_workareah;
                    //StateChanged事件在切换window.state同步执行，为了避免切换window.state时进入状态判断的死循环，需要将state切换操作从状态判断逻辑里取消挂载
                    StateChanged -= Window_StateChanged;
                    this.WindowState = WindowState.Maximized;
                    StateChanged += Window_StateChanged;

                    // Places the window behind set_handle at x = (1035 − 110) × s_scale and y =
                    // 210 × s_scale, with an 80 × 40 size also scaled. With s_scale 1.5 this gives
                    // (1387, 315) at 120 × 60. It is moved again below once layout is updated,
                    // using the frame's actual width.
                    PelleMexWindow.MoveWindow(set_handle, (int)(1035 * StaticVariableEnum.s_scale - 110 * StaticVariableEnum.s_scale), (int)(210 * StaticVariableEnum.s_scale), (int)(80 * StaticVariableEnum.s_scale), (int)(40 * StaticVariableEnum.s_scale), true);
                    // The show and bring-to-top calls run only when that window is already
                    // visible, so a hidden one is left hidden.
                    if (WindowsAPI.Win32APIS.IsWindowVisible(set_handle))
                    {
                        ShowWindow(set_handle, 1);
                        BringWindowToTop(set_handle);
                    }
                }
                else if (state == WindowState.Maximized)
                {
                    //还原-逻辑处理
                    state = WindowState.Normal;
                    // Restore puts back the rectangle saved when maximizing, or the centred
                    // rectangle built in Window_Loaded if no maximize has happened since loading.
                    this.Left = rcnormal.Left;
                    this.Top = rcnormal.Top;
                    this.Width = this.rcnormal.Width;
                    this.Height = this.rcnormal.Height;
                    m_maxpath.Visibility = System.Windows.Visibility.Visible;
                    m_restorepath.Visibility = System.Windows.Visibility.Collapsed;
                    //此处对WindowState状态的还原需重复上述连续赋值语句中的切换处理逻辑
                    StateChanged -= Window_StateChanged;
                    this.WindowState = WindowState.Normal;
                    StateChanged += Window_StateChanged;
                }
                // A layout pass is forced before set_win.M_Frame.ActualWidth is read. Example: a
                // frame width of 1200 at s_scale 1.5 gives x = (1200 − 110) × 1.5 = 1635, keeping
                // the child window 110 units in from the frame's right edge.
                this.UpdateLayout();
                PelleMexWindow.MoveWindow(set_handle, (int)(set_win.M_Frame.ActualWidth * StaticVariableEnum.s_scale - 110 * StaticVariableEnum.s_scale), (int)(210 * StaticVariableEnum.s_scale), (int)(80 * StaticVariableEnum.s_scale), (int)(40 * StaticVariableEnum.s_scale), true);
                if (WindowsAPI.Win32APIS.IsWindowVisible(set_handle))
                {
                    ShowWindow(set_handle, 1);
                    BringWindowToTop(set_handle);
                }
            }
            catch(Exception vvv)
            {
                // A failure in either branch is logged with the exception message, and the final
                // layout pass below still runs.
                InfoLog.write("PelleMexWindow状态按钮" + vvv.Message, true);
            }
            
            this.UpdateLayout();


        }

        /// <summary>
        /// Activates the PowerPoint application, then minimizes this window with
        /// Window_StateChanged detached, as in Max_Btn_Click. The state field is left unchanged, so
        /// it still holds the pre-minimize layout.
        /// </summary>
        private void Min_Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                tab.pptApp.Activate();
                StateChanged -= Window_StateChanged;
                this.WindowState = System.Windows.WindowState.Minimized;
                StateChanged += Window_StateChanged;
            }
            catch(Exception vvv)
            {
                InfoLog.write("PelleMexWindow最小化按钮" + vvv.Message, true);
            }
     
        }

        /// <summary>
        /// 大小改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frame1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
        }
        /// <summary>
        /// DS窗口句柄
        /// </summary>
        public IntPtr Handle
        {
            // Set in Window_Loaded from the window's HwndSource and used there for the DPI lookup
            // and the screen lookup, and in WpfHandleWinowMsg for SetFocus.
            get { return m_handle; }
            internal set { m_handle = value; }
        }
        /// <summary>
        /// 打开备课加载PPT路径
        /// </summary>
        public string StartLoadPPT
        {
            // Window_Loaded copies this value into the tab control, so it must be assigned before
            // the window loads to reach the tab.
            get { return m_startLoadPPT; }
            internal set { m_startLoadPPT = value; }
        }
        public DSIdealSchoolWindow OwnerWindow
        {
            get { return m_ownerWindow; }
            internal set { m_ownerWindow = value; }
        }
        public int resource_id_int
        {
            // The setter is private, so only this class can change the resource id.
            get { return m_resourceId; }
            private set { m_resourceId = value; }
        }

        /// <summary>
        /// 窗口加载完成后触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The default size is 1200 × 720, shrunk below to fit the working area. Example: a
                // 1920 × 1040 working area at s_scale 1.5 gives 1280 × 693.3. The width stays
                // 1200, the height becomes 693.3, and the window is centred at x = 40, y = 0.
                _width = 1200;
                _height= 720;
                 // These divide by whatever s_scale holds at this moment; the DPI-based value is
                 // computed later in this method, once the handle is available. Top and Left are
                 // taken unscaled.
                 s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
                s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
                 s_workareatop = System.Windows.Forms.SystemInformation.WorkingArea.Top;
                 s_workarealef = System.Windows.Forms.SystemInformation.WorkingArea.Left;

                if (s_workareaw < _width)
                {
                    _width = s_workareaw;
                }
                if (s_workareah < _height)
                {
                    _height = s_workareah;
                }
                this.MaxWidth = s_workareaw;
                this.MaxHeight = s_workareah;
                double x = (s_workareaw - _width) / 2;
                double y = (s_workareah - _height) / 2;
                // rcnormal starts as this centred rectangle, which is what restore uses until a
                // maximize overwrites it; MaxInitial receives the same offsets.
                rcnormal = new Rect(x, y, _width, _height);
                MaxInitial(x, y);
            }
            catch
            {

            }
            // The HWND read here is needed by the DPI lookup, the hook and the screen lookup
            // further down.
            Handle = ((System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(this)).Handle;

            try
            {
                this.LocationChanged += MainWindow_LocationChanged;//ppt位置变化
                newCourseWare = new New_CourseWareWin(New_CourseWare);
                this.Closed += MainWindow_Closed;
                try
                {
                    // The scale is horizontal DPI divided by 96, so 144 DPI gives 1.5 and 96 gives
                    // 1. Values below 1, and any failure, fall back to 1, so later scaled sizes
                    // are never smaller than the unscaled ones.
                    StaticVariableEnum.s_scale = System.Drawing.Graphics.FromHwnd(this.Handle).DpiX / 96;
                    if (StaticVariableEnum.s_scale < 1)
                    {
                        StaticVariableEnum.s_scale = 1;
                    }
                }
                catch (Exception vvv)
                {
                    InfoLog.write("修改界面根据分辨率倍数出错" + vvv.Message, true);
                    StaticVariableEnum.s_scale = 1;
                }
                c_daListAnimation = new DoubleAnimation();

                Guid tab_Guid = Guid.NewGuid();
                // The tab control is created, placed into frame_main and given this window, the
                // grids, the frame and their HWNDs. Each HWND is looked up from the HwndSource
                // hosting that element.
                tab = new PelleMex.DSPLMain.DSTabControl();
                tab.MenuBarPtr = ((System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(this._menu)).Handle;//菜单窗口句柄
                tab.Frist_guid = tab_Guid.ToString();
                tab.Main_Grid = _grid;
                frame_main.Content = tab;
                tab.Main_Window = this;
                tab.StartLoadPPT = StartLoadPPT;

                tab._startindex_currentppt = _startindex_currentppt;
                tab.show_flag_currentppt = show_flag_currentppt;     //控制新建ppt文件打开状态
                tab.Frame_Control = frame_main;
                tab.Frame_HWND = ((System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(this.frame_main)).Handle;
                tab.MainGrid_HWND = ((System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(this.gird_main)).Handle;
                tab.MainGrid = gird_main;

                tab.visibleteachingwindow = new PelleMex.DSPLMain.DSTabControl.VisibelTeachingMainWindows(VisibleTeachingWindowAPI);       //用于测验点击退出按钮时的事件
                // The Version.json read is queued at Background priority, so it runs after the
                // pending load work. It only fills fields of an existing check_version object and
                // is skipped when that object is null or the file is absent.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(() =>
                {
                    if (StaticVariableEnum.check_version!= null && System.IO.File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "Version.json"))
                    {
                        string s_s = System.IO.File.ReadAllText(System.AppDomain.CurrentDomain.BaseDirectory + "Version.json");
                        WebUtil.check_version_json.GetUpdateClass getUpdateClass = Newtonsoft.Json.JsonConvert.DeserializeObject<WebUtil.check_version_json.GetUpdateClass>(s_s);
                        StaticVariableEnum.check_version.version = getUpdateClass.Version;
                        StaticVariableEnum.check_version.file = getUpdateClass.File;
                        StaticVariableEnum.check_version.note = getUpdateClass.Note;
                        StaticVariableEnum.check_version.type = getUpdateClass.Type;
                        StaticVariableEnum.check_version.url = getUpdateClass.Url;
                    }
                }));
                // The user photo and name are shown only after a successful login; the stored
                // photo string is used directly as the image URI.
                if(ObvoTor.SystemConfigInfo.m_bLoginSuccess)
                {
                    user_img.ImageSource=new BitmapImage(new Uri(ObvoTor.UserInfo.s_teacher_photo));
                    user_name.Content=ObvoTor.UserInfo.s_person_name;
                }
                // The add button is appended after any existing children, and its click starts
                // Btn1_Click1. Every DSButtonItem in the panel is then set to width 200.
                PelleMex.DSPLMain.DSAddButton d_add = new PelleMex.DSPLMain.DSAddButton();
                d_add.btn_add.Click += new System.Windows.RoutedEventHandler(Btn1_Click1);
                _spanel.Children.Add(d_add);
                foreach (UserControl ctr in _spanel.Children)
                {
                    if (ctr is PelleMex.DSPLMain.DSButtonItem)
                    {
                        ctr.Width = 200;
                    }
                }
            }
            catch(Exception vvv)
            {
                InfoLog.write("备课窗口加载异常" + vvv.Message, true);
            }
            this.UpdateLayout();
            // Registers WpfHandleWinowMsg so it sees each message sent to this window's HWND.
            System.Windows.Interop.HwndSource hwndSource = System.Windows.Interop.HwndSource.FromHwnd(((System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(this)).Handle);
            hwndSource.AddHook(new System.Windows.Interop.HwndSourceHook(WpfHandleWinowMsg));

            // screen1 records the monitor that holds the window at load time.
            screen1 = System.Windows.Forms.Screen.FromHandle(Handle);
            this.UpdateLayout();
        }
        /// <summary>
        /// Acts on the shape currently selected in the first window of the active presentation,
        /// choosing a path by the prefix of its Title. For the two picture prefixes, the Title part
        /// after the first "---" is a key into the presentation's customer data. The stored node
        /// text is Base64-decoded and split on "ds6.0" into a title (part 0) and a URL (part 1). An
        /// exception at any step ends the method through the catch.
        /// </summary>
        private void SetWinClickHandler()
        {
            try
            {
                if (tab.pptApp != null)
                {//启动热区
                    if (tab.pptApp.ActivePresentation.Windows[1].Selection != null)
                    {
                        psp_dws = tab.pptApp.ActivePresentation.Windows[1].Selection.ShapeRange;
                        // Titles starting with "pic_tp_click" open a view page for the resource
                        // after WebUtil.GetResourceByChar confirms it; otherwise an alert dialog
                        // is shown.
                        if (!psp_dws.Title.Equals("") && psp_dws.Title.StartsWith("pic_tp_click"))
                        {
                            string s1 = "";
                            s1 = psp_dws.Title.Split(new string[] { "---" }, System.StringSplitOptions.None)[1];
                            string s2 = tab.pptApp.ActivePresentation.CustomerData[s1].SelectSingleNode("a12415496c6949218fac2e09b504571f").Text;
                            s2 = StaticFunctionHelper.Base64ToStr(s2);
                            string s_title = s2.Split(new string[] { "ds6.0" }, System.StringSplitOptions.None)[0];
                            string s_url = s2.Split(new string[] { "ds6.0" }, System.StringSplitOptions.None)[1];
                            WebUtil.ResourceByChar_List rbc = WebUtil.GetResourceByChar(s_url);
                            if (rbc.success.Equals("true"))
                            {//正常访问
                                // success is compared as the string "true". The file id plus
                                // ".jpg", the title, the URL and the shape's click hyperlink
                                // address are each Base64-encoded and passed to DwsView with
                                // TupianView.html.
                                string s_file_id = rbc.res_info.file_id;
                                pLWJsEvent.strViewType = "LW";
                                Microsoft.Office.Interop.PowerPoint.ActionSetting a_setting = psp_dws.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick];
                                // The completion delegate is created once and reused on later
                                // clicks.
                                if (pLWJsEvent.DownFinsh == null)
                                {
                                    pLWJsEvent.DownFinsh = new PLWJsEvent.DDownFinsh(NotifyProce);
                                }
                                pLWJsEvent.DwsView("TupianView.html", StaticFunctionHelper.strTobase64(s_file_id + ".jpg"), StaticFunctionHelper.strTobase64(s_title), StaticFunctionHelper.strTobase64(s_url),
                                    StaticFunctionHelper.strTobase64(a_setting.Hyperlink.Address));
                            }
                            else
                            {//提示
                                DsAlertWindow ds = new DsAlertWindow("错误", "资源被删！", "");
                                ds.ShowDialog();
                            }
                        }
                        else if (!psp_dws.Title.Equals("") && psp_dws.Title.StartsWith("pic_tb_click"))
                        {
                            // Titles starting with "pic_tb_click" are decoded the same way but
                            // hand the title and URL straight to OpenEditSubjectToolAPI with the
                            // selected shapes, without the existence check.
                            string s1 = "";
                            s1 = psp_dws.Title.Split(new string[] { "---" }, System.StringSplitOptions.None)[1];
                            string s2 = tab.pptApp.ActivePresentation.CustomerData[s1].SelectSingleNode("a12415496c6949218fac2e09b504571f").Text;
                            s2 = StaticFunctionHelper.Base64ToStr(s2);
                            string s_title = s2.Split(new string[] { "ds6.0" }, System.StringSplitOptions.None)[0];
                            string s_url = s2.Split(new string[] { "ds6.0" }, System.StringSplitOptions.None)[1];
                            OpenEditSubjectToolAPI(s_url, "", s_title, "LW", psp_dws, "");
                        }
                        else if (!psp_dws.Title.Equals("") && psp_dws.Title.StartsWith("exam_tp_click"))
                        {
                            // Titles starting with "exam_tp_click" take the click hyperlink
                            // address instead of customer data, rewrite its prefix, and open the
                            // exam selection dialog modally over this window.
                            InfoLog.write("进入考试", true);
                            string s2 = psp_dws.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink.Address;
                            DSTestSelectExaminationWindow dSTestSelectExamination = new DSTestSelectExaminationWindow();
                            dSTestSelectExamination.Url = s2.Replace("http://<telsvr>", "telsvr");
                            dSTestSelectExamination.Owner = this;
                            dSTestSelectExamination.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
        }
/// <summary>
/// 窗口消息钩子
/// </summary>
/// <param name="hwnd"></param>
/// <param name="msg"></param>
/// <param name="wParam"></param>
/// <param name="lParam"></param>
/// <param name="handled"></param>
/// <returns></returns>
        public IntPtr WpfHandleWinowMsg(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Always returns IntPtr.Zero and never sets handled, so every message still goes on to
            // normal processing after these checks.
            switch (msg)
            {
                case 32:
                    // For message 32 the low and high words of lParam are compared. Only the pair
                    // 9 and 513 toggles maximize/restore, passing null sender and args, which
                    // Max_Btn_Click does not read.
                    int mouseint = (int)lParam;
                    int hit = mouseint & 0xffff; //低字
                    // The unsigned shift keeps the high word free of sign extension. Example:
                    // lParam 0x02010009 gives low word 9 and high word 0x201 = 513.
                    int move = (int)((uint)mouseint >> 16);   //高字
                    if (hit == 9 && move == 513)
                    {
                        try
                        {
                            this.Max_Btn_Click(null, null);
                        }
                        catch
                        {

                        }
                    }
                    break;
                case 528:
                    // For message 528 only the low word of wParam is checked. When it is 2 and the
                    // tab holds at least one control, focus is moved and messages are sent to the
                    // current PowerPoint control's windows before tab.ParsingMessage runs.
                    int wparam = (int)(wParam);
                    int uir = wparam & 0xffff;
                    try
                    {
                        if (uir== 2)
                        {
                            try
                            {
                                if (tab.list_Control.Count>0)
                                {
                                    // cur_control is cast with as. If it is not a PPTUserControl,
                                    // the member accesses below raise an exception that the inner
                                    // catch absorbs.
                                    PelleMex.DSPLPPT.PPTUserControl PPTCtr = tab.cur_control as PelleMex.DSPLPPT.PPTUserControl;
                                    // Focus moves to this window, then to Pres_HWND, then to
                                    // Window_Hwnd; the last SetFocus decides where focus ends up.
                                    Win32APIS.SetFocus(this.Handle);
                                    Win32APIS.SetFocus(PPTCtr.Pres_HWND);
                                    Win32APIS.SetFocus((IntPtr)PPTCtr.Window_Hwnd);
                                    SendMessage( (int)PPTCtr.Pres_HWND, 0x0006, 0, 0);//激活当前窗口
                                    SendMessage((int)PPTCtr.Pres_HWND, 0x0006, 1, 0);//激活当前窗口
                                    tab.ParsingMessage(PPTCtr);
                                }
                            }
                            catch
                            {

                            }

                        }
                    }
                    catch
                    {
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 新建课件按钮点击触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn1_Click1(object sender, RoutedEventArgs e)
        {
            // The guards run in order: no live PowerPoint, or a creation already pending in
            // open_flag_sync, returns without touching the button.
            if (!CheckPptAppIsLive())
                return;
            if (open_flag_sync == true)
                return;
            // The flag is set and the button disabled before any work, so repeat clicks return at
            // once; neither is reset in this method.
            open_flag_sync = true;
            Button btn = sender as Button;
            btn.IsEnabled = false;     //防止连续点击操作
            // DoEvents lets the disabled state be processed first. New_CourseWare is queued at
            // Normal priority so this click handler returns before it runs.
            DispatcherHelper.DoEvents();
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //先校验系统是否已经有已经打开的课件，如果有则给出提示，如果没有就创建新的课件
                New_CourseWare();
            }));
        }
    }
}
