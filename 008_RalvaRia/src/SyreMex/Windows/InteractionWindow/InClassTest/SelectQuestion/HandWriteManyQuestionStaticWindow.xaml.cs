/*
 * Hosts an embedded browser control (DSCEFControl) that shows a server page for the current test
 * paper, person and class, and hands that page a stored JSON string through a JavaScript bridge.
 * LoadURLData stores the JSON and builds the URL, but loads nothing. ResetlessonCEF then either
 * creates the browser inside root_lesson or reloads the existing one behind the root_Load layer.
 * When a frame finishes loading, the page gets a "jsbridge" object that returns the stored JSON;
 * when loading stops, the browser is resized and brought back in front of root_Load. Closing only
 * hides the window so it can be reused, and ClearCEF disposes the browser only after a load has
 * finished.
 */
using CefSharp;
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using RalvaRia.SyreMex.Tool;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using MahApps.Metro.Controls;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion
{
    /// <summary>
    /// HandWriteManyQuestionStaticWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandWriteManyQuestionStaticWindow : Window
    {
        /// <summary>
        /// The single browser instance. It is null until ResetlessonCEF first runs and may be
        /// disposed by ClearCEF, so callers test both null and IsDispose() before using it.
        /// </summary>
        private DSCEFControl cef_lesson=null;
        /// <summary>
        /// Built by LoadURLData; ResetlessonCEF loads whatever is here, so LoadURLData must run
        /// before it.
        /// </summary>
        private string strURL="";
        /// <summary>
        /// Returned to the page on request through the jsbridge handler; replaced on every
        /// LoadURLData call.
        /// </summary>
        private string m_json="";
        private bool bLoaded = false;
        /// <summary>
        /// Starts true and is cleared only when a load finishes. ClearCEF will not dispose while it
        /// is still true, so the browser is kept until its first load completes.
        /// </summary>
        private Boolean browser_Loading = true;

        private int flashNum=0;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandWriteManyQuestionStaticWindow()
        {
            InitializeComponent();
            try
            {
                // Icon load failures are swallowed, so a bad icon path never stops the window from
                // opening.
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception e)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_Close(object sender, RoutedEventArgs e)
        {
            // Focus goes back to the owner only when the owner is on screen; the window is hidden
            // rather than closed, so it can be shown again.
            if (Owner != null && Owner.Visibility == Visibility.Visible)
            {
                Owner.Activate();
            }
            this.Hide();
        }

        /// <summary>
        /// 显示该WINDOW的时候，自动刷新页面
        /// </summary>
        /// <param name="json"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadURLData(string json)
        {
            m_json = json;
            // The test paper, person and class IDs are read from static state at call time, so
            // calling this again after they change builds a new URL.
            strURL = SystemConfigInfo.s_server + "/client/template/show?tid="
                    + ClassroomTestHWBRecTool.m_CTHWBRTool.m_CurrentTestPaperID
                    + "&personId=" + UserInfo.s_person_id + "&classId="
                    + SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadUrl()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Cef_lesson_LoadingStateChangedEvent(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                browser_Loading = e.IsLoading;
                // CefSharp raises this event off the UI thread, so the size and z-order changes
                // are marshalled onto the window's dispatcher.
                this.Dispatcher.Invoke(() =>
                {
                    cef_lesson.Width = this.ActualWidth;
                    // If the rd1 row has not been laid out yet, its ActualHeight is 0 and the
                    // window height less 80 is used instead; for example, a Height of 700 gives
                    // 620.
                    cef_lesson.Height = rd1.ActualHeight == 0 ? this.Height - 80 : rd1.ActualHeight;
                    // Undoes the swap made in ResetlessonCEF: the loading layer goes behind and
                    // the browser layer returns to the front.
                    Panel.SetZIndex(root_Load, -1);
                    Panel.SetZIndex(root_lesson, 0);
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Cef_lesson_UCFrameLoadEnd()
        {
            try
            {
                // A new handler is registered on every frame load end, and it reads m_json when
                // the page calls it, so each reload sees the current value.
                TestHandle handler = new TestHandle();
                handler.GetManageAnwsInfoHandle += TestHandle_GetManageAnwsInfoHandle;
                cef_lesson.RegJavascript("jsbridge", handler);
            }
            catch (Exception e)
            {
                InfoLog.write("主观题--注册方法失败--原因：" + e.Message + "-" + e.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string TestHandle_GetManageAnwsInfoHandle()
        {
            return m_json;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cef_lesson_OnLoadEnd(object browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteJavascript(string answerInfo)
        {
            try
            {
                if (cef_lesson != null)
                {
                    cef_lesson.IsDispose();
                }
            }
            catch (Exception e)
            {
                InfoLog.write("主观题--ExecuteJavascript--失败--原因：" + e.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void resetPageShow()
        {
            try
            {
                if (cef_lesson != null)
                {
                    cef_lesson.IsDispose();
                }
            }
            catch (Exception e)
            {
                InfoLog.write("resetPageShow失败--原因：" + e.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshPage()
        {
            try
            {
                // Calls the page's own refreshPage() function. It is skipped when no live browser
                // exists, and script failures are only logged.
                if (cef_lesson != null && !cef_lesson.IsDispose())
                {
                    cef_lesson.ExecuteJavascript("refreshPage()");
                }
            }
            catch (Exception e)
            {
                InfoLog.write("RefreshPage失败--原因：" + e.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void HideWindow()
        {
            this.Hide();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (cef_lesson != null)
                {
                    cef_lesson.Width = this.ActualWidth;
                    // Unlike the creation path, there is no fallback here, so a zero row height
                    // leaves the browser zero pixels high until the next resize.
                    cef_lesson.Height = rd1.ActualHeight;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SizeChanged函数失败--原因：" + ex.Message + "-" + ex.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ResetlessonCEF()
        {
            try
            {
                flashNum++;
                InfoLog.write("lessonCEF--reset--start--" + strURL, true);
                // A missing or disposed control is rebuilt with its three event handlers and added
                // to root_lesson; otherwise the existing control reloads strURL.
                if (cef_lesson == null || cef_lesson.IsDispose())
                {
                    cef_lesson = new DSCEFControl();
                    cef_lesson.URL = strURL;
                    cef_lesson.OnLoadEnd += Cef_lesson_OnLoadEnd;
                    cef_lesson.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
                    cef_lesson.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;
                    cef_lesson.Width = this.ActualWidth;
                    cef_lesson.Height = rd1.ActualHeight == 0 ? this.Height - 80 : rd1.ActualHeight;
                    cef_lesson.Visibility = Visibility.Visible;
                    root_lesson.Children.Add(cef_lesson);
                }
                else
                {
                    // While the page reloads, the loading layer is raised above the browser and
                    // the browser is shrunk to 1x1 so the old page stays hidden;
                    // Cef_lesson_LoadingStateChangedEvent restores both when loading ends.
                    Panel.SetZIndex(root_Load, 0);
                    Panel.SetZIndex(root_lesson, -1);
                    cef_lesson.Width = 1;
                    cef_lesson.Height = 1;
                    cef_lesson.LoadURL(strURL);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("lessonCEF--reset --exception--" + e.Message + "-" + e.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCEF()
        {
            if (cef_lesson != null && !browser_Loading)
            {
                // The control is removed from the visual tree before it is disposed. The field
                // still holds the instance, so ResetlessonCEF's IsDispose() check decides whether
                // to build a new one.
                root_lesson.Children.Clear();
                cef_lesson.Dispose();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling turns the close into a hide, so the same window and browser survive for
            // the next display.
            e.Cancel = true;
            if (Owner != null && Owner.Visibility == Visibility.Visible)
            {
                Owner.Activate();
            }
            this.Hide();
        }
    }
}
