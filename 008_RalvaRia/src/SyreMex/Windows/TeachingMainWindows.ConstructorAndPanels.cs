/*
 * Builds and runs the teaching main window. The constructor sets default brushes, timers, paging
 * and selection state, sizes the window to the primary screen, and attaches handlers to the
 * course-package, subject-tool and interaction toolbar buttons. Those handlers show or hide a
 * course panel, a tool-list panel or an interaction popup. They use a WinForms form or a WPF
 * window depending on SystemConfigInfo.s_bUseForm, then reset the toolbar selection and pen state,
 * and mark the matching button selected only while its panel is showing. The handlers share
 * m_LastClickBtn to decide whether a click opens a panel or toggles it. The SzJS_* methods are
 * subscribed to a fresh SZJSEvent in Lession_broswer_EndLoad; the ones that touch UI objects run
 * their work through the window's Dispatcher.
 */
using ZalviRen;
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using Lierda.WPFHelper;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using NewScreenTool;
using Pri.LongPath;
using QRCoder;
using SolroTo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using System.Windows.Forms;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Color = System.Windows.Media.Color;
using Button = System.Windows.Controls.Button;

namespace RalvaRia.SyreMex.Windows
{
    public partial class TeachingMainWindows : Window, IDisposable, IComponentConnector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndWindowFromPrePare()
        {
            try
            {
                // When the current class id equals this fixed value, the method returns before
                // anything is queued on the dispatcher.
                if (SysInfoData.m_staticsysinfodata.m_currentclassid == "火花教育")
                {
                    return;
                }

                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                }));
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the method name as prefix and are not rethrown, so
                // callers never see a failure from here.
                InfoLog.write("EndWindowFromPrePare:" + ex.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("该方法已经停止使用")]
        private void SystemParameters_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the primary screen width triggers the reposition. Other static
            // property changes, including a height-only change, are ignored.
            if (e.PropertyName == "PrimaryScreenWidth")
            {
                var width = SystemParameters.PrimaryScreenWidth;
                var height = SystemParameters.PrimaryScreenHeight;
                var left = SystemParameters.VirtualScreenLeft;
                var top = SystemParameters.VirtualScreenTop;
                Trace.WriteLine("SWP_NOCOPYBITS-left:" + left);
                Trace.WriteLine("SWP_NOCOPYBITS-top:" + top);
                // Moves the window's top-left corner to the virtual screen origin and keeps its
                // current size. Flag 0x4 is SWP_NOZORDER in Win32, so the insert-after value 1
                // leaves the z-order unchanged.
                SetWindowPos(this.Handle, 1, (int) left, (int) top, (int) this.Width, (int) this.Height, 0x4);
                // Maximizing after the move lets the window fill the screen it now sits on.
                WindowState = WindowState.Maximized;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TeachingMainWindows()
        {
            // The path is read once, at construction. Later changes to the settings field are not
            // seen by this window.
            this.m_SaveHandWritingPath = SysInfoData.m_staticsysinfodata.m_syshandwritepath;
            this.m_transparent = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            // These are button-state brushes: a stronger blue for pressed and a paler blue for
            // hover. m_Spotlight below is black at alpha 200 of 255, about 78% opaque.
            this.m_BtnDownBlue = new SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 1, 120, 224));
            this.m_BtnEnterBlue = new SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 126, 206, 244));
            this.m_Spotlight = new SolidColorBrush(System.Windows.Media.Color.FromArgb(200, 0, 0, 0));
            this.m_InteractionBtnMouseEnterGray = new SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 228, 228, 228));
            this.m_InteractionBtnMouseDownGray = new SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 200, 200, 200));
            this.m_peninfo = new PenInfoData();
            this.m_curruntfun = "";
            this.m_OfficeVersion = 999;
            this.m_statisticalTimer = new System.Timers.Timer();
            this.m_classstateTimer = new System.Timers.Timer();
            this.m_StatictisData = "";
            this.temptimer = new System.Timers.Timer();
            // Page count and current page both start at 1, so a new window has one page and that
            // page is current.
            this.m_PageCount = 1;
            this.m_PageCurrent = 1;
            this.m_SCB = new SolidColorBrush(System.Windows.Media.Colors.White);
            this.m_MinMizeStructList = new List<MinMizeStruct>();
            LResourseUseInfo = new List<string>();
            // Screen recording starts in the End state with a zero elapsed span, so no recording
            // is treated as running.
            m_RecordingScreenstate = RecordingScreenTimerState.End;
            m_timeSpan = TimeSpan.Zero;
            Listobj = new List<object>();
            strMinDirectionFlag = "Pressed";
            // Toolbar selection palette. Selected items get a darker grey background (181) with
            // white icon and text. Unselected items get a light grey background (238), a dark icon
            // (51) and grey text (160). All backgrounds use alpha 240.
            SelectedBackgroundColor = new SolidColorBrush(Color.FromArgb(240, 181, 181, 181));
            UnSelectedBackgroundColor = new SolidColorBrush(Color.FromArgb(240, 238, 238, 238));
            SelectedPathColor = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            UnSelectedPathColor = new SolidColorBrush(Color.FromArgb(255, 51, 51, 51));
            SelectedTextColor = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            UnSelectedTextColor = new SolidColorBrush(Color.FromArgb(255, 160, 160, 160));
            // The arrow tool is the initial selection, matching the state the handlers return to
            // when their panel is hidden.
            _ArrowSelected = true;
            // InitializeComponent creates the named controls, so the AddHandler calls and control
            // lookups below must come after it.
            InitializeComponent();
            // A failure to load the icon is swallowed, so a missing or bad icon resource does not
            // stop construction.
            try
            {
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception)
            {
            }
            UpdateLayout();

            try
            {
                // Registers this window as the shared main window. SubjectToolBtn_MouseDown and
                // the form-owner calls in the handlers read it back through ManageWindows.
                ManageWindows.m_staticmanagewindows.m_mainwindow = this;
                // The size comes from the primary screen in WPF device-independent units, so it
                // matches the screen at any display scaling.
                Width = SystemParameters.PrimaryScreenWidth;
                Height = SystemParameters.PrimaryScreenHeight;
            }
            catch (Exception ss)
            {
                // A failure here is only logged. The window keeps whatever size it had and
                // construction continues.
                InfoLog.write("教师端设置屏幕大小出现异常" + ss.Message, true);
            }
            // The last argument is handledEventsToo=true, so these handlers still run after the
            // Button has marked the mouse event handled for its own click processing. All three
            // course buttons share one pair of handlers and are told apart by their Tag.
            m_CoursePackageBtn.AddHandler(Button.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(CoursePackageBtn_PreviewMouseDown), true);
            m_CoursePackageBtn.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(CoursePackageBtn_MouseDown), true);
            m_CoursePackageBtn1.AddHandler(Button.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(CoursePackageBtn_PreviewMouseDown), true);
            m_CoursePackageBtn1.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(CoursePackageBtn_MouseDown), true);
            m_CoursePackageBtn2.AddHandler(Button.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(CoursePackageBtn_PreviewMouseDown), true);
            m_CoursePackageBtn2.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(CoursePackageBtn_MouseDown), true);
            m_SubjectToolGridBtn.AddHandler(Button.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(SubjectToolBtn_PreviewMouseDown), true);
            m_SubjectToolGridBtn.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(SubjectToolBtn_MouseDown), true);
            // The full-size and the minimized interaction buttons share handlers.
            // InteractionBtn_MouseDown compares the sender with m_LastClickBtn to tell a repeat
            // click from a switch.
            m_InteractionBtn.AddHandler(Button.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(InteractionBtn_PreviewMouseDown), true);
            m_InteractionBtn.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(InteractionBtn_MouseDown), true);
            m_MinInteractionBtn.AddHandler(Button.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(InteractionBtn_PreviewMouseDown), true);
            m_MinInteractionBtn.AddHandler(Button.MouseLeftButtonUpEvent, new RoutedEventHandler(InteractionBtn_MouseDown), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CoursePackageBtn_PreviewMouseDown(object sender, RoutedEventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CoursePackageBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked button is stored first, and its Tag decides both the show/hide rule
                // below and which course page is loaded.
                m_LastClickBtn = (Button)sender;
                if (SystemConfigInfo.s_bUseForm)
                {
                    // A missing or disposed course form is replaced by a new one, shown with the
                    // main window as owner. A new form is therefore always visible after this
                    // click.
                    if (ManageWindows.m_staticmanagewindows.m_CourseForm == null || ManageWindows.m_staticmanagewindows.m_CourseForm.IsDisposed)
                    {
                        ManageWindows.m_staticmanagewindows.m_CourseForm = new CEFCourseForm();
                        ManageWindows.m_staticmanagewindows.m_CourseForm.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                    }
                    else
                    {
                        // The form is hidden only when the same button is clicked while the form
                        // is visible. For example, if the panel shows CoursePackage1 and
                        // CoursePackage2 is clicked, the panel stays visible and ResetCEF below
                        // switches it to the CoursePackage2 page.
                        if (ManageWindows.m_staticmanagewindows.m_CourseForm.strTag.Equals(m_LastClickBtn.Tag) && ManageWindows.m_staticmanagewindows.m_CourseForm.Visible == true)
                        {
                            ManageWindows.m_staticmanagewindows.m_CourseForm.Visible = false;
                        }
                        else
                        {
                            ManageWindows.m_staticmanagewindows.m_CourseForm.Visible = true;
                        }
                    }
                }
                else
                {
                    // The WPF path uses the same rule, with Hidden as the off state.
                    if (ManageWindows.m_staticmanagewindows.m_CourseWindow.strTag.Equals(m_LastClickBtn.Tag) && ManageWindows.m_staticmanagewindows.m_CourseWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_CourseWindow.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_CourseWindow.Visibility = Visibility.Visible;
                    }
                }
                // Tags are compared with Equals against these exact strings. Each match records
                // one statistics operation code and then resets the visible panel to that tag's
                // page.
                if (m_LastClickBtn.Tag.Equals("CoursePackage"))
                {
                    DataStatisticsController.m_DataStatisticsController.AddOperCode("lesson/backIndex");
                    if (SystemConfigInfo.s_bUseForm)
                        ManageWindows.m_staticmanagewindows.m_CourseForm.ResetCEF("CoursePackage");
                    else
                        ManageWindows.m_staticmanagewindows.m_CourseWindow.ResetCEF("CoursePackage");
                }

                else if (m_LastClickBtn.Tag.Equals("CoursePackage1"))
                {
                    DataStatisticsController.m_DataStatisticsController.AddOperCode("schoolClassify/backIndex");
                    if (SystemConfigInfo.s_bUseForm)
                        ManageWindows.m_staticmanagewindows.m_CourseForm.ResetCEF("CoursePackage1");
                    else
                        ManageWindows.m_staticmanagewindows.m_CourseWindow.ResetCEF("CoursePackage1");
                }
                else if (m_LastClickBtn.Tag.Equals("CoursePackage2"))
                {
                    DataStatisticsController.m_DataStatisticsController.AddOperCode("testPaper/paperHome");
                    if (SystemConfigInfo.s_bUseForm)
                        ManageWindows.m_staticmanagewindows.m_CourseForm.ResetCEF("CoursePackage2");
                    else
                        ManageWindows.m_staticmanagewindows.m_CourseWindow.ResetCEF("CoursePackage2");
                }
                // Selection is cleared and the pen closed on every click, before the selected
                // state is rebuilt from the panel's visibility.
                lastOneTemp = (Button)sender;
                this.SetAllUnSelected();
                this.ClosePen();
                flag = false;

                // The panel counts as open if either the WPF window or the WinForms form is
                // visible.
                if (ManageWindows.m_staticmanagewindows.m_CourseWindow.Visibility == Visibility.Visible || ManageWindows.m_staticmanagewindows.m_CourseForm.Visible == true)
                {
                    // While a course panel is showing, pen and eraser are closed, the arrow is
                    // deselected, and only the button whose Tag matched is marked selected.
                    this.ClosePenAndRubber();
                    SetArrowSelected = false;
                    if (m_LastClickBtn.Tag.Equals("CoursePackage"))
                    {
                        SetCoursePackageSelected = true;
                    }
                    else if (m_LastClickBtn.Tag.Equals("CoursePackage1"))
                    {
                        SetCoursePackageSelected1 = true;
                    }
                    else if (m_LastClickBtn.Tag.Equals("CoursePackage2"))
                    {
                        SetCoursePackageSelected2 = true;
                    }
                }
                else
                {
                    // When the panel ends up hidden, the arrow is selected again and all three
                    // course buttons are cleared.
                    SetArrowSelected = true;
                    SetCoursePackageSelected = false;
                    SetCoursePackageSelected1 = false;
                    SetCoursePackageSelected2 = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the handler is logged and the click is dropped.
                InfoLog.write("课程资源按钮打开UserControl错误:" + ex.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubjectToolBtn_PreviewMouseDown(object sender, RoutedEventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubjectToolBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // The statistics code differs depending on whether m_SecondMainGrid is visible, so
                // each of the two toolbar layouts is counted separately.
                var str = ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == Visibility.Visible ? "min/InstructionalTool" : "instructionaltools";
                DataStatisticsController.m_DataStatisticsController.AddOperCode(str);
                m_LastClickBtn = (Button)sender;
                if (SystemConfigInfo.s_bUseForm)
                {
                    if (ManageWindows.m_staticmanagewindows.m_ToolListForm == null || ManageWindows.m_staticmanagewindows.m_ToolListForm.IsDisposed)
                    {
                        // A new tool form is created when it is missing or disposed. This also
                        // resets the course form to its first page, if the course form exists.
                        ManageWindows.m_staticmanagewindows.m_ToolListForm = new ToolListForm();
                        // When a course form already exists, creating a new tool form also sends
                        // it back to its CoursePackage page.
                        if (ManageWindows.m_staticmanagewindows.m_CourseForm != null)
                            ManageWindows.m_staticmanagewindows.m_CourseForm.ResetCEF("CoursePackage");
                    }
                    // The tool form toggles on Visible. Showing it passes the main window as owner
                    // again before it is made visible.
                    if (ManageWindows.m_staticmanagewindows.m_ToolListForm.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_ToolListForm.Visible =false;

                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_ToolListForm.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                        ManageWindows.m_staticmanagewindows.m_ToolListForm.Visible = true;
                    }
                         
                       
                        
                }
                else
                {
                    // The WPF tool window toggles between Visible and Hidden, with no check of
                    // which button was clicked.
                    if (ManageWindows.m_staticmanagewindows.m_ToolListWindow.Visibility == Visibility.Visible)
                    {
                        ManageWindows.m_staticmanagewindows.m_ToolListWindow.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        ManageWindows.m_staticmanagewindows.m_ToolListWindow.Visibility = Visibility.Visible;
                    }
                }
                this.SetAllUnSelected();
                this.ClosePen();
                flag1 = false;
                // The subject-tool button is marked selected only while the tool panel is visible.
                // Otherwise only the arrow is set back.
                if (ManageWindows.m_staticmanagewindows.m_ToolListWindow.Visibility == Visibility.Visible || ManageWindows.m_staticmanagewindows.m_ToolListForm.Visible)
                {
                    this.ClosePenAndRubber();
                    SetArrowSelected = false;
                    SetSubjectToolSelected = true;
                }
                else
                {
                    SetArrowSelected = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the handler is logged and the click is dropped.
                InfoLog.write("学科工具按钮打开UserControl错误:" + ex.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InteractionBtn_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            // m_popupClosedAtPress records that the popup was closed at mouse-down. A click that
            // closes the popup by losing focus therefore does not immediately reopen it on mouse-up.
            if (!this.popup_interaction.IsOpen)
            {
                m_popupClosedAtPress = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InteractionBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // As for subject tools, the statistics code depends on whether m_SecondMainGrid is
                // visible.
                var str = m_SecondMainGrid.Visibility == Visibility.Visible ? "min/Interaction" : "interactiontool";
                DataStatisticsController.m_DataStatisticsController.AddOperCode(str);
                // A click from a different button than the last one always opens and focuses the
                // popup. A click from the same button flips it only if the press found it closed.
                // For example, if the last click was m_InteractionBtn and the popup is closed, the
                // press sets the flag and mouse-up opens it. If the popup is still open at the
                // press, mouse-up leaves IsOpen unchanged.
                if (m_LastClickBtn != sender)
                {
                    popup_interaction.IsOpen = true;
                    popup_interaction.Focus();
                }
                else
                {
                    if (m_popupClosedAtPress)
                    {
                        popup_interaction.IsOpen = !popup_interaction.IsOpen;
                    }
                }
                // The sender is stored after the comparison above, so the next click is compared
                // with this one.
                m_LastClickBtn = (Button)sender;
                this.SetAllUnSelected();
                this.ClosePen();
                // m_popupClosedAtPress is reset after every click, so each toggle needs a fresh
                // press.
                m_popupClosedAtPress = false;
                // Selection follows the popup's final state: interaction selected while it is
                // open, arrow selected once it is closed.
                if (popup_interaction.IsOpen)
                {
                    ClosePenAndRubber();
                    SetArrowSelected = false;
                    SetInteractionSelected = true;
                }
                else
                {
                    SetArrowSelected = true;
                }
                // The popup is anchored above the brush button of whichever layout is visible. The
                // minimized layout shifts it 20 units left and 5 up; the full layout uses no
                // offset.
                if (m_SecondMainGrid.Visibility == Visibility.Visible)
                {
                    popup_interaction.PlacementTarget = m_MinPaintBrushBtn;
                    popup_interaction.VerticalOffset = -5;
                    popup_interaction.HorizontalOffset = -20;
                    popup_interaction.Placement = PlacementMode.Top;
                }
                else
                {
                    popup_interaction.PlacementTarget = m_PaintBrushBtn;
                    popup_interaction.VerticalOffset = 0;
                    popup_interaction.HorizontalOffset = 0;
                    popup_interaction.Placement = PlacementMode.Top;
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the handler is logged and the click is dropped.
                InfoLog.write("互动按钮打开UserControl错误:" + ex.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Lession_broswer_EndLoad()
        {
            try
            {
                // The PLWJsEvent is given this window, the view type "Teaching" and
                // LessionNotifyProce as its download-finished callback. Preview requests are then
                // routed to PLWJsEvent_PreViewEvent.
                PLWJsEvent pLWJsEvent = new PLWJsEvent
                {
                    plw = this,
                    strViewType = "Teaching",
                    DownFinsh = new PLWJsEvent.DDownFinsh(LessionNotifyProce)
                };
                pLWJsEvent.PreViewEvent += new PLWJsEvent.DPreView(this.PLWJsEvent_PreViewEvent);
                // Each SzJS_* method in this class is subscribed to a new SZJSEvent. A failure
                // while wiring the handlers is logged, and any handlers attached before the
                // failure stay attached.
                SZJSEvent sZJSEvent = new SZJSEvent();
                sZJSEvent.DownFileEvent += new SZJSEvent.dDownFile(this.SzJS_DownFileEvent);
                sZJSEvent.ViewFileEvent += new SZJSEvent.dViewFile(this.SzJS_ViewFileEvent);
                sZJSEvent.ExitLoginEvent += new SZJSEvent.dExitLogin(this.SzJS_ExitLoginEvent);
                sZJSEvent.StartLessionFromIDEvent += new SZJSEvent.dStartLessionFromID(this.SzJS_StartLessionFromIDEvent);
                sZJSEvent.GetSectionEvent += new SZJSEvent.dGetSection(this.SzJS_GetSectionEvent);
                sZJSEvent.StartSectionTimeEvent += new SZJSEvent.dStartSectionTime(this.SzJS_StartSectionTimeEvent);
                sZJSEvent.GetOfflineDataPathEvent += new SZJSEvent.dGetOfflineDataPath(this.SzJS_GetOfflineDataPathEvent);
                sZJSEvent.SetResourseUseInfoEvent += new SZJSEvent.dSetResourseUseInfo(SzJS_SetResourseUseInfoEvent);
            }
            catch (Exception ex)
            {
                InfoLog.write("监听语言包 错误:" + ex.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SzJS_SetResourseUseInfoEvent(string data)
        {
            // objLock serialises appends to LResourseUseInfo. Entries are kept in arrival order,
            // and repeated data is added again.
            lock (objLock)
            {
                LResourseUseInfo.Add(data);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SzJS_GetOfflineDataPathEvent()
        {
            string strPublicPath = "DSEduPack";
            // Both Replace calls change every occurrence. For example, course path "X\T1\c", host
            // path "X", teacher id "T1" and account "a" give "DSEduPack\a\c". A teacher id
            // appearing elsewhere in the path would be replaced too.
            return SysInfoData.m_staticsysinfodata.m_SelectCoursePath.Replace(SysInfoData.m_staticsysinfodata.m_OfflineLocalHostpath, strPublicPath).Replace(SysInfoData.m_staticsysinfodata.m_TeacherID, StaticFunctionHelper.s_account);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SzJS_StartSectionTimeEvent()
        {
            InfoLog.write("eba js  call courseCenter/startClassTime", true);
            // The start time is taken from the server clock only while it still holds
            // DateTime.MinValue. Later calls keep the first value.
            if (SysInfoData.m_staticsysinfodata.m_validTimeStart == DateTime.MinValue)
            {
                SysInfoData.m_staticsysinfodata.m_validTimeStart = StaticFunctionHelper.GetCurrentServerTime();   
                this.Dispatcher.Invoke(delegate
                {
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SzJS_GetSectionEvent(string jsonvalue)
        {
            // Invoke blocks the calling thread until GetSection has run on the UI thread with the
            // received JSON.
            this.Dispatcher.Invoke(delegate
            {
                new PLWSection().GetSection(jsonvalue, 2); 
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SzJS_StartLessionFromIDEvent(string jsonvalue)
        {
           // Each call appends the JSON text unchanged to the shared attribute list, so repeated
           // calls add repeated entries.
           SysInfoData.m_staticsysinfodata.m_lessionpackage_attributes.Add(jsonvalue); 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SzJS_ExitLoginEvent()
        {
            InfoLog.write("exit js call", true);
            // Logging the call first means the log records the request before the owner window
            // changes user.
            this.OwnerWindow.ChangeUserFromOutSide(true, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SzJS_ViewFileEvent(string jsonvalue)
        {
            // The lock on the shared static viewFileLock serialises overlapping view requests. Each
            // waits until the previous viewer has been set up on the UI thread.
            lock (TeachingMainWindows.viewFileLock)
            {
                this.Dispatcher.Invoke(delegate
                {
                    // A new viewer is built for every request, with this window passed as mWindow.
                    new PLWComView
                    {
                        strViewFileDownUrl = jsonvalue,
                        mWindow = this
                    }.EduViewLoad();
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SzJS_DownFileEvent(string jsonvalue)
        {
            // The download uses a new PLWComView holding only the URL, created and started
            // synchronously on the UI thread. Unlike viewing, it does not take viewFileLock.
            this.Dispatcher.Invoke(delegate
            {
                new PLWComView
                {
                    strViewFileDownUrl = jsonvalue
                }.EduDownload();
            });
        }
    }
}
