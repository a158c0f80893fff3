/*
 * These are the helper types behind the teaching main window and its teaching-plan window. The
 * nested test launcher opens the in-class test view in one of two ways, a WinForms form or a WPF
 * window, chosen by a config flag, and fills it from the shared test scope before showing it on
 * top. The other nested types carry a window reference plus arguments into one deferred call: one
 * applies a chosen quality to the settings window, and one writes and zips statistics. Pen
 * settings, a recording-timer enum and a bool-to-parameter binding converter sit alongside.
 * TeachingPlanWindow hosts a browser control that shows the course-plan page.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using CefSharp;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;


namespace RalvaRia.SyreMex.Windows
{
    public partial class TeachingMainWindows : System.Windows.Window, IDisposable
    {
        private sealed partial class ClassTestLauncher
        {
            /// <summary>
            /// 开始考试
            /// </summary>
            internal void OpenTest()
            {
                // SystemConfigInfo.s_bUseForm picks the host: dstestForm or dsseltestForm when
                // true, dstest when false. Every host is filled from classTestScope and from this
                // launcher's testId, statisticalPage and showPageWithoutAns.
                if (SystemConfigInfo.s_bUseForm)
                {
                    try
                    {
                        // The course form is hidden before either test form is shown, and nothing
                        // in this method shows it again.
                        if (ManageWindows.m_staticmanagewindows.m_CourseForm != null)
                        {
                            ManageWindows.m_staticmanagewindows.m_CourseForm.Visible = false;
                        }
                        // A type other than "自测" or "开始考试" does nothing on this path beyond hiding
                        // the course form.
                        if (type == "自测")
                        {

                            // The self-test form is created once and then reused, so each call
                            // overwrites whatever values an earlier launch left in these fields.
                            if (classTestScope.owner.dstestForm == null)
                            {
                                classTestScope.owner.dstestForm = new RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.ClassTestMainForm();
                            }
                            classTestScope.owner.dstestForm.m_classtestinfo_json = classTestScope.classtestinfo;//给赋值
                            // Both page URLs are plain concatenations with no separator inserted,
                            // so any slash between server and page has to come from one of the two
                            // strings.
                            classTestScope.owner.dstestForm.m_statisticalPageURL = SystemConfigInfo.s_server + statisticalPage;
                            classTestScope.owner.dstestForm.m_showPage = SystemConfigInfo.s_server + showPageWithoutAns;
                            classTestScope.owner.dstestForm.m_classTestId = testId;
                            // strURL and the browser reset both point at the page without answers,
                            // not at the statistics page.
                            classTestScope.owner.dstestForm.strURL = classTestScope.owner.dstestForm.m_showPage;
                            classTestScope.owner.dstestForm.ResetCEF(classTestScope.owner.dstestForm.m_showPage);
                            classTestScope.owner.dstestForm.m_type = type;//给type赋值
                            classTestScope.owner.dstestForm.m_title = "自测";//给标题赋值
                            classTestScope.owner.dstestForm.m_function_type = "自测";
                            classTestScope.owner.dstestForm.m_titleblock.Text = "自测";
                            // The button label is fixed here and does not depend on the status
                            // inside classtestinfo.
                            classTestScope.owner.dstestForm.m_startbtn.Text = "恢复自测";//这里可以根据info的status规定
                            classTestScope.owner.dstestForm.m_startbtn.Visible = true;
                            classTestScope.owner.dstestForm.m_groupsendbtn.Visible = false;
                            // The wait window goes over the main window before the form is shown,
                            // so it is already up while the form loads.
                            StaticFunctionHelper.ShowWaitWindow(ManageWindows.m_staticmanagewindows.m_mainwindow);
                            classTestScope.owner.dstestForm.Show();
                            classTestScope.owner.dstestForm.Activate();
                            classTestScope.owner.dstestForm.ResumeLayout();//恢复布局
                            // Handle is read after Show, and its numeric value is sent as text
                            // with the "最前" message through PreLessonAssistantHandler.
                            PreLessonAssistantHandler.SendMessageToOffice("最前", classTestScope.owner.dstestForm.Handle.ToString());

                        }
                        else if (type == "开始考试")
                        {
                            //先关闭之前的考试

                            if (classTestScope.owner.dsseltestForm != null && !classTestScope.owner.dsseltestForm.IsDisposed && classTestScope.owner.dsseltestForm.Visible == true)
                            {
                                // An earlier exam form is closed only if it exists, is not
                                // disposed and is visible; a hidden earlier form is not closed,
                                // but it is still replaced below.
                                classTestScope.owner.dsseltestForm.CloseWindow();
                            }
                            // Unlike the self-test form, a new exam form is built on every call.
                            classTestScope.owner.dsseltestForm = new RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.ClassSelectTestMainForm();
                            classTestScope.owner.dsseltestForm.m_classtestinfo_json = classTestScope.classtestinfo;//给赋值
                            classTestScope.owner.dsseltestForm.m_statisticalPageURL = SystemConfigInfo.s_server + statisticalPage;
                            classTestScope.owner.dsseltestForm.m_showPage = SystemConfigInfo.s_server + showPageWithoutAns;
                            classTestScope.owner.dsseltestForm.m_classTestId = testId;
                            // When the test starts from the pad, strURL and the browser are not
                            // set here and keep whatever the new form starts with.
                            if (!classTestScope.isStartFromPad)
                            {
                                classTestScope.owner.dsseltestForm.strURL = classTestScope.owner.dsseltestForm.m_showPage;
                                classTestScope.owner.dsseltestForm.ResetCEF(classTestScope.owner.dsseltestForm.m_showPage);
                            }
                            classTestScope.owner.dsseltestForm.m_type = type;//给type赋值
                            classTestScope.owner.dsseltestForm.m_title = "目标测验";//给标题赋值
                            classTestScope.owner.dsseltestForm.m_function_type = "目标测验";
                            classTestScope.owner.dsseltestForm.m_titleblock.Text = "目标测验";
                            classTestScope.owner.dsseltestForm.m_startbtn.Text = "开始考试";//这里可以根据info的status规定
                            classTestScope.owner.dsseltestForm.m_startbtn.Visible = true;
                            classTestScope.owner.dsseltestForm.m_groupsendbtn.Visible = true;
                            classTestScope.owner.dsseltestForm.m_SingleSendBtn.Visible = true;
                            // Both branches show a wait window and then the form. Only under the
                            // Normal teaching condition is the form shown with the main window as
                            // its owner; otherwise it is shown without an owner.
                            if (classTestScope.owner.TeachCondition == StaticData.TeachingCondition.Normal)
                            {
                                StaticFunctionHelper.ShowWaitWindow(ManageWindows.m_staticmanagewindows.m_mainwindow);
                                DispatcherHelper.DoEvents();
                                classTestScope.owner.dsseltestForm.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
                                classTestScope.owner.dsseltestForm.BringToFront();
                                classTestScope.owner.dsseltestForm.Refresh();
                                classTestScope.owner.dsseltestForm.Activate();
                                PreLessonAssistantHandler.SendMessageToOffice("最前", classTestScope.owner.dsseltestForm.Handle.ToString());
                            }
                            else
                            {
                                StaticFunctionHelper.ShowWaitWindow(ManageWindows.m_staticmanagewindows.m_mainwindow);
                                DispatcherHelper.DoEvents();
                                classTestScope.owner.dsseltestForm.Show();
                                classTestScope.owner.dsseltestForm.BringToFront();
                                classTestScope.owner.dsseltestForm.Refresh();
                                classTestScope.owner.dsseltestForm.Activate();
                                PreLessonAssistantHandler.SendMessageToOffice("最前", classTestScope.owner.dsseltestForm.Handle.ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions on the form path are logged and swallowed. The WPF path below
                        // has no try, so its exceptions reach the caller.
                        InfoLog.write("StartTest(windows)Error" + e.Message + "Trace " + e.StackTrace, true);
                    }
                }
                else
                {
                    // The WPF test window is created lazily and reused, like the self-test form.
                    if (classTestScope.owner.dstest == null)
                    {
                        classTestScope.owner.dstest = new RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.ClassTestMainWindow();
                    }
                    classTestScope.owner.dstest.m_classtestinfo_json = classTestScope.classtestinfo;//给赋值
                    classTestScope.owner.dstest.m_statisticalPageURL = SystemConfigInfo.s_server + statisticalPage;
                    classTestScope.owner.dstest.m_showPage = SystemConfigInfo.s_server + showPageWithoutAns;
                    classTestScope.owner.dstest.m_classTestId = testId;
                    classTestScope.owner.dstest.strURL = classTestScope.owner.dstest.m_showPage;
                    classTestScope.owner.dstest.ResetCEF(classTestScope.owner.dstest.m_showPage);
                    classTestScope.owner.dstest.m_type = type;//给type赋值
                    // strPNGPath is cleared on every launch, so a path from a previous test does
                    // not carry over.
                    classTestScope.owner.dstest.strPNGPath = "";
                    // For any other type the window is still shown below, with whatever title and
                    // button text an earlier launch set.
                    if (type == "自测")
                    {
                        classTestScope.owner.dstest.Title = "自测";//给标题赋值
                        classTestScope.owner.dstest.m_function_type = "自测";
                        classTestScope.owner.dstest.m_titleblock.Text = "自测";
                        classTestScope.owner.dstest.m_startbtn.Content = "恢复自测";//这里可以根据info的status规定
                        classTestScope.owner.dstest.m_groupsendbtn.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else if (type == "开始考试")
                    {
                        classTestScope.owner.dstest.Title = "目标测验";//给标题赋值
                        classTestScope.owner.dstest.m_function_type = "目标测验";
                        classTestScope.owner.dstest.m_titleblock.Text = "目标测验";
                        classTestScope.owner.dstest.m_startbtn.Content = "开始考试";//这里可以根据info的status规定
                        classTestScope.owner.dstest.m_groupsendbtn.Visibility = System.Windows.Visibility.Visible;
                        // Owner is set only for the exam under the Normal condition. For a
                        // self-test it is not set here, so a reused window keeps any owner an
                        // earlier launch gave it.
                        if (classTestScope.owner.TeachCondition == StaticData.TeachingCondition.Normal)
                        {
                            classTestScope.owner.dstest.Owner = classTestScope.owner;
                        }
                    }
                    classTestScope.owner.dstest.BottomIsEnable(true);
                    classTestScope.owner.dstest.Show();
                    classTestScope.owner.dstest.Activate();
                    // On this path the wait window comes after Show and Activate, the reverse of
                    // the form path.
                    classTestScope.owner.dstest.ShowWaitWindow();
                    // The WPF window exposes its handle through the lowercase handle member, not
                    // through Handle.
                    PreLessonAssistantHandler.SendMessageToOffice("最前", classTestScope.owner.dstest.handle.ToString());
                }
            }
        }

        /// <summary>
        /// Holds the window and a quality value so that ApplyQuality can run later as a
        /// parameterless call.
        /// </summary>
        private sealed class QualityChoice
        {
            public TeachingMainWindows owner;
            public string quality;

            internal void ApplyQuality()
            {
                // The current state of the remember-choice checkbox is read when ApplyQuality
                // runs, not when the object is built.
                owner.m_settingwin.SetData(owner.m_settingwin.m_rememberChoice.IsChecked, quality);
            }
        }

        /// <summary>
        /// Carries the window, target folder and sender into ExportStatistics: copy files to the
        /// temp path, write m_StatictisData there, zip the temp path into exportFilePath, then
        /// alert.
        /// </summary>
        private sealed class StatisticsExport
        {
            public TeachingMainWindows owner;
            public string exportFilePath;
            public object sender;

            internal void ExportStatistics()
            {
                try
                {
                    owner.CopyFileToTempDir();
                    string fileName;
                    // append is false, so an existing file at this path is overwritten rather than
                    // extended.
                    using (StreamWriter writer = new StreamWriter(SysInfoData.m_staticsysinfodata.m_temppath + "", false, Encoding.GetEncoding("")))
                    {
                        writer.Write(owner.m_StatictisData);
                        writer.Close();
                    }
                    // The archive name is the user name plus the current time, formatted with the
                    // invariant culture so the local culture settings do not change it.
                    fileName = UserInfo.s_person_name + "" + DateTime.Now.ToString("", DateTimeFormatInfo.InvariantInfo);
                    // The alert runs only when ZipDirectory returns true and sender is non-null; a
                    // null sender gives a silent export. Dispatcher.Invoke runs the alert on the
                    // window's thread whichever thread calls this method.
                    if (ZipHelper.ZipDirectory(SysInfoData.m_staticsysinfodata.m_temppath, exportFilePath + "" + fileName + "") && sender != null)
                    {
                        owner.Dispatcher.Invoke(new Action(TeachingMainWindows.LambdaCache.Instance.ShowAlert));
                    }
                }
                catch (Exception e)
                {
                    // Any failure is logged and not rethrown, so the caller gets no signal that
                    // the export failed.
                    InfoLog.write("" + e.Message + "" + e.StackTrace, true);
                }
            }
        }

        // CopyDataStruct (the Win32 COPYDATASTRUCT of WM_COPYDATA; lpData is marshalled as an ANSI
        // string) is declared once, with its sequential layout, in TeachingMainWindows.TrayAndDocking.cs.

        public enum RecordingScreenTimerState
        {
            /// <summary>
            /// Explicit values 0, 1 and 2; casts to or from int rely on them.
            /// </summary>
            Start = 0,
            Pause = 1,
            End = 2,
        }
    }
}

namespace RalvaRia.SyreMex.Windows
{


    /// <summary>
    /// 笔信息数据
    /// </summary>
    public class PenInfoData
    {
        /// <summary>
        /// Each state carries a Description attribute for display. NORMAL is 0, the default, so a
        /// new PenInfoData starts as NORMAL because the constructor leaves m_statestyle unset.
        /// </summary>
        public enum StateTypeEnum
        {
            /// <summary>
            /// 初始值，默认状态
            /// </summary>
            [Description("默认状态")]
            NORMAL = 0x00,

            [Description("圆珠笔")]
            BALLPEN = 0x01,//画笔

            [Description("荧光笔")]
            HIGHLIGHTER = 0x02,//荧光笔

            [Description("橡皮擦")]
            ERASER = 0x03,//橡皮

            [Description("区域橡皮擦")]
            REGIONERASER = 0x04,//区域橡皮

            [Description("轨迹笔")]
            SCREENPEN = 0x05,//轨迹

        };

        public StateTypeEnum m_statestyle;//状态风格

        public int m_penwidth;//画笔的宽度

        public System.Drawing.Color m_color;//画笔的颜色

        /// <summary>
        /// Kept apart from m_color's own alpha channel; on a 0–255 scale, 255 is fully opaque.
        /// </summary>
        public int m_alpha;//画笔的透明度

        /// <summary>
        /// Defaults are width 5, black and alpha 255, so a new pen is opaque black until changed.
        /// </summary>
        public PenInfoData()//构造函数
        {
            m_penwidth = 5;
            m_color = System.Drawing.Color.Black;
            m_alpha = 255;
        }
    }
}

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// Maps a bool to the binding's ConverterParameter and back. With parameter P, true gives P and
    /// false gives UnsetValue, so the binding falls back to its fallback or default value.
    /// ConvertBack(P, P) gives true.
    /// </summary>
    public class BoolToValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value is unboxed straight to bool, so a null or non-bool value throws instead of
            // converting.
            if ((bool)value)
            {
                return parameter;
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // object.Equals compares by value, so for a boxed enum or string parameter an equal
            // value gives true.
            return object.Equals(value, parameter);
        }
    }
}

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// TeachingPlanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingPlanWindow : System.Windows.Window
    {
        /// <summary>
        /// Icon, URL and load handler are set in order inside one try. A failure is logged, and the
        /// window is still built without the later steps.
        /// </summary>
        public TeachingPlanWindow()
        {
            InitializeComponent();
            try
            {
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
                cef_lesson.URL = StaticURL.strCoursePlanURL;
                cef_lesson.OnLoadEnd += Cef_lesson_OnLoadEnd;
            }
            catch (Exception e)
            {
                InfoLog.write("in tea main windows error:" + e.Message, true);
            }
        }

        private void Cef_lesson_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            // The script string runs each time the control raises OnLoadEnd, which can happen more
            // than once per page if frames load separately.
            cef_lesson.ExecuteJavascript("");
        }




        private void M_titlelab_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Dragging needs the button still pressed and a window that is not maximized. WPF
                // DragMove throws when the left button is not down, and the catch logs that.
                if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                {
                    if (this.WindowState != WindowState.Maximized)
                    {
                        this.DragMove();
                    } 
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("界面拖动异常:" + ex.Message, true);
            }

        }

        /// <summary>
        /// 加载URL
        /// </summary>
        public void LoadURL(string URL)
        {
            try
            {
                // Dispatcher.Invoke runs the load on the window's thread and blocks the caller
                // until it returns, so LoadURL can be called from background threads; exceptions
                // from the delegate come back through Invoke and are logged.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    cef_lesson.LoadURL(URL);
                }));
            }
            catch(Exception ex)
            {
                InfoLog.write("教学过程-加载教案页出错:" + ex.Message, true);
            }
        }

        private void OnClick_Close(object sender, RoutedEventArgs e)
        {
            // Close raises the usual Closing and Closed events; this handler adds no cleanup of
            // its own.
            this.Close();
        }
    }
}
