using System;
using System.Windows;
using Newtonsoft.Json.Linq;
using RalvaRia.CalteLor;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows;

namespace RalvaRia.SyreMex.Business.TestBusiness
{
    /// <summary>Opens the in-class test windows for the teaching window (ShowClassTest).</summary>
    public partial class TestHandler
    {
        /// <summary>The web test window ("internettest"); created once by InstanceTestWindow and reused.</summary>
        public static InternetTestWindow m_internettestwindow;

        public static void InstanceTestWindow(TeachingMainWindows owner)
        {
            m_internettestwindow = new InternetTestWindow();
            m_internettestwindow.Owner = owner;
        }

        /// <summary>A test started from the teacher pad: the pad drives it, so the WinForms form does not load the page here (the WPF window always does).</summary>
        public static void ShowManageTestQuestionWindow(string testId, string showPageWithoutAns, string statisticalPage, string type, TeachingMainWindows owner, bool isStartFromPad)
        {
            ShowTest(testId, showPageWithoutAns, statisticalPage, type, owner, isStartFromPad);
        }

        public static void ShowTestQuestionWindow(string testId, string showPageWithoutAns, string statisticalPage, TeachingMainWindows owner, string type)
        {
            ShowTest(testId, showPageWithoutAns, statisticalPage, type, owner ?? ManageWindows.m_staticmanagewindows.m_mainwindow, false);
        }

        /// <summary>
        /// Opens the test through the teaching window's launcher (ClassTestLauncher.OpenTest): type "自测" opens the
        /// self-test, any other type the targeted test ("目标测验"), each as a WinForms form when
        /// s_bUseForm is set, else in the WPF window.
        /// </summary>
        private static void ShowTest(string testId, string showPageWithoutAns, string statisticalPage, string type, TeachingMainWindows owner, bool isStartFromPad)
        {
            try
            {
                string classtestinfo = new JObject
                {
                    ["testId"] = testId,
                    ["showPageWithoutAns"] = showPageWithoutAns,
                    ["statisticalPage"] = statisticalPage,
                    ["type"] = type
                }.ToString();
                owner.StartTest(type == "自测" ? type : "开始考试", testId, showPageWithoutAns, statisticalPage, classtestinfo, isStartFromPad);
            }
            catch (Exception e)
            {
                InfoLog.write("StartTest Error" + e.Message + "Trace " + e.StackTrace, true);
            }
        }
    }

    /// <summary>The web test page ("internettest") in a browser window of its own.</summary>
    public class InternetTestWindow : Window
    {
        private readonly DSCEFControl m_cef = new DSCEFControl();

        /// <summary>Set while the test page is meant to be visible.</summary>
        public bool WebIsShow { get; set; }

        public InternetTestWindow()
        {
            Title = "网络测验";
            WindowState = WindowState.Maximized;
            Content = m_cef;
            // Closing only hides it (it is reused), except when the program shuts down.
            Closing += (s, e) =>
            {
                if (!Dispatcher.HasShutdownStarted)
                {
                    e.Cancel = true;
                    WebIsShow = false;
                    Hide();
                }
            };
        }

        public void ShowWindows(string url)
        {
            m_cef.LoadURL(url);
            Show();
            Activate();
        }
    }
}
