/*
 * Shows the local client page at the answerClassMark route in an embedded browser and pushes
 * stored answer JSON into it. The browser is created when the window's Loaded event fires. After
 * that, ResetlessonCEF recreates it only if it is missing or disposed. Each time a frame finishes
 * loading, the JSON is sent to the page's Controller.AnswerShow, and a "jsbridge" object that also
 * returns it is registered. This means LoadJsonData should run before the page loads if the first
 * push is to carry data. ClearCEF disposes the browser only after a load has finished.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;
using RalvaRia.CalteLor;
using MahApps.Metro.Controls;
using CefSharp;
using RalvaRia.CalteLor.Hander;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion
{
    /// <summary>
    /// ManyQuestionStaticWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ManyQuestionStaticWindow : Window
    {
        private DSCEFControl cef_lesson = null;
        /// <summary>
        /// Set in the constructor to the answerClassMark route under SystemConfigInfo.s_Path. It is
        /// public, so a caller can change it before the browser is created.
        /// </summary>
        public string strURL;
        private string m_json = "";
        /// <summary>
        /// Set once OnWindow_Loaded has run; ResetlessonCEF does nothing until then.
        /// </summary>
        private bool bLoaded = false;
        private Boolean browser_Loading = true;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ManyQuestionStaticWindow()
        {
            strURL = SystemConfigInfo.s_Path + "/client/index.html#/answerClassMark";
            m_json = "";
            browser_Loading = true;
            InitializeComponent();
            try
            {
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception e)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_Close(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// 显示该WINDOW的时候，自动刷新页面
        /// </summary>
        /// <param name="json"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadJsonData(string json)
        {
            m_json = json;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadUrl()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Creation waits for Loaded so that ActualWidth and the rd1 row have real values; a
            // live control that already exists is kept as it is.
            if (cef_lesson == null || cef_lesson.IsDispose())
            {
                cef_lesson = new DSCEFControl();
                cef_lesson.URL = strURL;
                cef_lesson.OnLoadEnd += Cef_lesson_OnLoadEnd;
                cef_lesson.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
                cef_lesson.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;
                cef_lesson.Width = this.ActualWidth;
                // Falls back to the window height less 80 when rd1 has not been measured; for
                // example, a Height of 600 gives 520.
                cef_lesson.Height = rd1.ActualHeight == 0 ? this.Height - 80 : rd1.ActualHeight;
                cef_lesson.Visibility = Visibility.Visible;
                root_lesson.Children.Add(cef_lesson);
            }
            bLoaded = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Cef_lesson_LoadingStateChangedEvent(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                // Only the end of a load is recorded, and the flag is never set back to true.
                // ClearCEF depends on this flag.
                browser_Loading = e.IsLoading;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Cef_lesson_UCFrameLoadEnd()
        {
            try
            {
                TestHandle handler = new TestHandle();
                handler.GetManageAnwsInfoHandle += TestHandle_GetManageAnwsInfoHandle;
                // The page can call jsbridge to fetch m_json, and a fresh handler is registered on
                // every frame load end.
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
            // Pushes the stored JSON on every load end, so a reload shows the latest data passed
            // to LoadJsonData.
            ExecuteJavascript(m_json);
        }

        /// <summary>
        /// 还原后刷新网页
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteJavascript(string answerInfo)
        {
            try
            {
                if (cef_lesson != null && !cef_lesson.IsDispose())
                {
                    // answerInfo is inserted verbatim as the right-hand side of a JavaScript
                    // assignment, so it must be valid JavaScript expression text, such as a JSON
                    // object.
                    cef_lesson.ExecuteJavascript("var answer=" + answerInfo + ";Controller.AnswerShow(answer);");
                }
            }
            catch (Exception e)
            {
                InfoLog.write("主观题--ExecuteJavascript--失败--原因：" + e.Message, true);
            }
        }

        /// <summary>
        /// 还原后刷新网页
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void resetPageShow()
        {
            try
            {
                if (cef_lesson != null && !cef_lesson.IsDispose())
                {
                    // Asks the page's Controller to reset its display; this is skipped when no
                    // live browser exists.
                    cef_lesson.ExecuteJavascript("Controller.resetPageShow();");
                }
            }
            catch (Exception e)
            {
                InfoLog.write("resetPageShow失败--原因：" + e.Message, true);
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
                    // Unlike the creation path, there is no zero-height fallback here.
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
                // Nothing is created before the window's Loaded event. After it, only a missing or
                // disposed control is rebuilt, and a live one is never reloaded.
                if (bLoaded)
                {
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
                // The control is detached before it is disposed. The field keeps the disposed
                // instance, so the IsDispose() checks in ResetlessonCEF and the script methods
                // govern what happens next.
                root_lesson.Children.Clear();
                cef_lesson.Dispose();
            }
        }
    }
}
