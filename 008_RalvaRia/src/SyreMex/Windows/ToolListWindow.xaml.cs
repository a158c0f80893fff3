/*
 * Hosts an embedded browser control that shows the subject-tool page, in a window placed at the
 * bottom centre of the screen's working area. When the window loads, it is positioned and the
 * browser is created or reloaded. Each time a frame finishes loading, a script bridge object is
 * registered whose events are forwarded to handlers on the main window. Close requests are
 * cancelled and the window is only hidden, so one instance and its browser are reused.
 * WindowWrapper presents a raw window handle as a WinForms IWin32Window.
 */
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Tool.CommonTools;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;


namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// ToolListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ToolListWindow : Window
    {

        /// <summary>
        /// Created lazily by ResetCEF and added to m_SubjectToolGrig, then reused until it is null
        /// or reports itself disposed.
        /// </summary>
        DSCEFControl m_subjectcefcontrol;
        public double ileft { get; private set; }
        public double itop { get; private set; }


        public ToolListWindow()
        {
            InitializeComponent();
            Loaded += ToolListWindow_Loaded;
        }
        public void SetLocation()
        {
            //调屏之后，位置变换
            double iScreenWidth = SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
            double iScreenHeight = SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;

            // The working area is divided by StaticVariableEnum.s_scale so it can be compared with
            // Width and Height. For example, a 1920x1040 area at scale 1.0 and an 800x200 window
            // give Left 560 and Top 810 (1040 - 200 - 30).
            double left = (iScreenWidth - Width) / 2;
            double top = iScreenHeight - Height - 30;
            this.Left = left;
            this.Top = top;
        }
        void ToolListWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Positioning runs before the browser is set up, and ResetCEF is called with an empty
            // tag.
            SetLocation();
            ResetCEF("");
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close and hiding instead keeps the window and its browser alive so
            // the same instance can be shown again.
            e.Cancel = true;
            Hide();
        }
        public void ResetCEF(string tag = "")
        {
            try
            {
                // A live control only reloads the URL. A new control gets the URL, the load-end
                // handler and a size of the window's width by its height minus 40.
                if (m_subjectcefcontrol == null || m_subjectcefcontrol.IsDispose())
                {
                    m_subjectcefcontrol = new DSCEFControl();
                    m_subjectcefcontrol.URL = StaticURL.strSubjectToolURL;
                    // The handler is attached only when the control is created, so reloads through
                    // LoadURL reuse this subscription.
                    m_subjectcefcontrol.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;

                    m_subjectcefcontrol.Width = Width;
                    m_subjectcefcontrol.Height = Height - 40;
                    m_subjectcefcontrol.Visibility = Visibility.Visible;

                    m_SubjectToolGrig.Children.Add(m_subjectcefcontrol);
                }
                else
                {
                    m_subjectcefcontrol.LoadURL(StaticURL.strSubjectToolURL);
                }
            }
            catch (Exception ex)
            {
                // Log
                InfoLog.write("学科工具页面加载异常" + ex.Message, true);
            }
        }
        void Cef_lesson_UCFrameLoadEnd()
        {
            try
            {
                try
                {
                    // A fresh bridge object is built on every load end and registered as
                    // "szJSEvent" for page script. If
                    // ManageWindows.m_staticmanagewindows.m_mainwindow is not yet set, the
                    // exception is caught and logged.
                    SZJSEvent jsEventSZ = new SZJSEvent();
                    jsEventSZ.ViewFileEvent += ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_ViewFileEvent;
                    jsEventSZ.ExitLoginEvent += ManageWindows.m_staticmanagewindows.m_mainwindow.SzJS_ExitLoginEvent;
                    m_subjectcefcontrol?.RegJavascript("szJSEvent", jsEventSZ);
                }
                catch (Exception ex)
                {
                    InfoLog.write("学科工具页面 JS调用C# 异常" + ex.Message, true);
                }
            }
            catch (Exception ex)
            {
                // Log
                InfoLog.write("学科工具页面异常" + ex.Message, true);
            }

        }
        public void HideWindow()
        {
            try
            {
                // Dispatcher.Invoke runs Hide synchronously on the window's UI thread, so
                // HideWindow can be called from other threads.
                this.Dispatcher.Invoke(() =>
                {
                    Hide();
                });
            }
            catch (Exception ex)
            {
                // Log
                InfoLog.write("学科工具3页面加载异常" + ex.Message, true);
            }

        }
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            HideWindow();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            HideWindow();
        }
    }

    /// <summary>
    /// Wraps a native handle so it can be passed where WinForms expects an IWin32Window owner.
    /// </summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }

        private IntPtr _hwnd;
    }
}
