using System;
using System.Windows;
using Newtonsoft.Json.Linq;
using RalvaRia.CalteLor;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.PelleMex.DSPreLessonAssistant;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;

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

        /// <summary>A test started from the teacher pad: the pad drives it, so the page is not loaded here.</summary>
        public static void ShowManageTestQuestionWindow(string testId, string showPageWithoutAns, string statisticalPage, string type, TeachingMainWindows owner, bool isStartFromPad)
        {
            ShowTest(testId, showPageWithoutAns, statisticalPage, type, owner, isStartFromPad);
        }

        public static void ShowTestQuestionWindow(string testId, string showPageWithoutAns, string statisticalPage, TeachingMainWindows owner, string type)
        {
            ShowTest(testId, showPageWithoutAns, statisticalPage, type, owner ?? ManageWindows.m_staticmanagewindows.m_mainwindow, false);
        }

        /// <summary>
        /// Opens the targeted test ("目标测验") the way the teaching window's own launcher does: the
        /// WinForms form when s_bUseForm is set, else the WPF window, both kept on the teaching window.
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
                if (SystemConfigInfo.s_bUseForm)
                {
                    if (owner.dsseltestForm != null && !owner.dsseltestForm.IsDisposed && owner.dsseltestForm.Visible)
                    {
                        owner.dsseltestForm.CloseWindow();
                    }
                    ClassSelectTestMainForm form = new ClassSelectTestMainForm();
                    owner.dsseltestForm = form;
                    ManageWindows.m_staticmanagewindows.m_classSelectTestMainForm = form;
                    form.m_classtestinfo_json = classtestinfo;
                    form.m_statisticalPageURL = SystemConfigInfo.s_server + statisticalPage;
                    form.m_showPage = SystemConfigInfo.s_server + showPageWithoutAns;
                    form.m_classTestId = testId;
                    if (!isStartFromPad)
                    {
                        form.strURL = form.m_showPage;
                        form.ResetCEF(form.m_showPage);
                    }
                    form.m_type = type;
                    form.m_title = "目标测验";
                    form.m_function_type = "目标测验";
                    form.m_titleblock.Text = "目标测验";
                    form.m_startbtn.Text = "开始考试";
                    form.m_startbtn.Visible = true;
                    form.m_groupsendbtn.Visible = true;
                    form.m_SingleSendBtn.Visible = true;
                    form.Show(ManageWindows.SetFormOwer(owner));
                    form.BringToFront();
                    form.Activate();
                    PreLessonAssistantHandler.SendMessageToOffice("最前", form.Handle.ToString());
                    return;
                }
                if (owner.dstest == null)
                {
                    owner.dstest = new ClassTestMainWindow();
                }
                ClassTestMainWindow window = owner.dstest;
                ManageWindows.m_staticmanagewindows.m_classTestMainWindow = window;
                window.m_classtestinfo_json = classtestinfo;
                window.m_statisticalPageURL = SystemConfigInfo.s_server + statisticalPage;
                window.m_showPage = SystemConfigInfo.s_server + showPageWithoutAns;
                window.m_classTestId = testId;
                if (!isStartFromPad)
                {
                    window.strURL = window.m_showPage;
                    window.ResetCEF(window.m_showPage);
                }
                window.m_type = type;
                window.strPNGPath = "";
                window.Title = "目标测验";
                window.m_function_type = "目标测验";
                window.m_titleblock.Text = "目标测验";
                window.m_startbtn.Content = "开始考试";
                window.m_groupsendbtn.Visibility = Visibility.Visible;
                window.Owner = owner;
                window.BottomIsEnable(true);
                window.Show();
                window.Activate();
                window.ShowWaitWindow();
                PreLessonAssistantHandler.SendMessageToOffice("最前", window.handle.ToString());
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
