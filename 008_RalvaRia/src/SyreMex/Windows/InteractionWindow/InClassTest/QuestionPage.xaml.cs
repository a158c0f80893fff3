/*
 * Shows a web page inside main_grid through one browser control that is created only after the
 * page has loaded. If LoadUrl runs before that, it only stores the address, and Page_Loaded builds
 * the control from it. Once the control exists, LoadUrl navigates it and Page_SizeChanged keeps it
 * the grid's size. ClearCEF disposes the control, and the next load or LoadUrl builds a new one.
 */
using CefSharp;
using RalvaRia.CalteLor;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// QuestionPage.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionPage : Page
    {
        /// <summary>
        /// 弹出的网页内容的连接
        /// </summary>
        public string m_strURL;
        /// <summary>
        /// Never set back to null after ClearCEF, so every use checks IsDispose to detect a control
        /// that must be rebuilt.
        /// </summary>
        private DSCEFControl cef_lesson;
        /// <summary>
        /// Set by Page_Loaded and never cleared, so LoadUrl can create the control only once
        /// main_grid has a real ActualWidth and ActualHeight.
        /// </summary>
        private bool bLoaded;
        /// <summary>
        /// Starts true and only ever changes to false, so ClearCEF does nothing until some page has
        /// finished loading at least once.
        /// </summary>
        private bool browser_Loading;


        public QuestionPage()
        {
            m_strURL = "";
            browser_Loading = true;
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (cef_lesson == null || cef_lesson.IsDispose())
            {
                cef_lesson = new DSCEFControl();
                cef_lesson.URL = m_strURL;
                cef_lesson.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;
                // The control gets a fixed size taken from the grid, so Page_SizeChanged must copy
                // later sizes across by hand.
                cef_lesson.Width = main_grid.ActualWidth;
                cef_lesson.Height = main_grid.ActualHeight;
                main_grid.Children.Add(cef_lesson);
            }


            bLoaded = true;
        }

        private void Cef_lesson_LoadingStateChangedEvent(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                browser_Loading = e.IsLoading;
            }
        }

        /// <summary>
        /// 加载网页
        /// </summary>
        /// <param name="url">网页地址</param>
        internal void LoadUrl(string url)
        {
            m_strURL = url;
            // A live control is simply navigated to the new address; before Page_Loaded there is
            // none, so only m_strURL changes.
            if (cef_lesson != null && !cef_lesson.IsDispose())
            {
                cef_lesson.LoadURL(m_strURL);
            }

            if (bLoaded)
            {
                if (cef_lesson == null || cef_lesson.IsDispose())
                {
                    cef_lesson = new DSCEFControl();
                    cef_lesson.URL = m_strURL;
                    cef_lesson.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;
                    cef_lesson.Width = main_grid.ActualWidth;
                    cef_lesson.Height = main_grid.ActualHeight;
                    main_grid.Children.Add(cef_lesson);
                }
            }
        }

        /// <summary>
        /// 清除CEF
        /// </summary>
        public void ClearCEF()
        {
            // Clears every child of main_grid, not only the browser, before disposing the control.
            if (cef_lesson != null && !browser_Loading)
            {
                main_grid.Children.Clear();
                cef_lesson.Dispose();
            }
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (cef_lesson != null)
            {
                cef_lesson.Width = main_grid.ActualWidth;
                cef_lesson.Height = main_grid.ActualHeight;
            }
        }


    }
}
