using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Ink;
using Newtonsoft.Json.Linq;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// Members of the teaching window that its other pieces call: backing fields and lambdas
    /// (m_ownerWindow, m_handle, FocusWindowHandle, BringWindowToFrontOnTimer,
    /// ClearBackgroundOnPrepare, OpenQuestionAfterClosePop, AddInMessage, SlideShowStart), the
    /// other names of the whiteboard/desktop handlers, and the entry points the slide host
    /// (PelleMexWindow) uses.
    /// </summary>
    public partial class TeachingMainWindows
    {
        // Backing fields of OwnerWindow and Handle (TeachingMainWindows.Ink).
        private EvreDorSchoolWindow m_ownerWindow;
        private IntPtr m_handle;

        /// <summary>The add-in's slide-show commands (007 EvreDorCustom) sent to port 38320.</summary>
        private const string c_DisplayPPTCommand = "DSPLAYPPT";
        private const string c_PPTPageCommand = "动态PPT跳转";

        /// <summary>Ink layers of the picture-share and resource panels; cleared when a share or insert ends.</summary>
        private sealed class InkLayer
        {
            public StrokeCollection Panel = new StrokeCollection();
        }

        private readonly InkLayer m_mywordsub = new InkLayer();
        private readonly List<InkLayer> m_allpklist = new List<InkLayer>();

        /// <summary>
        /// True once the statistics window is on screen (offline no window opens, so there is
        /// nothing to wait for); ExportClassStatisticData waits for it before reading the data.
        /// </summary>
        private bool m_bIsShowStatisticWindow
        {
            get
            {
                if (SystemConfigInfo.s_IsOffline)
                {
                    return true;
                }
                ClassStatisticalWindow window = ManageWindows.m_staticmanagewindows.m_ClassStatisticalWindow;
                return window != null && window.Dispatcher.Invoke(() => window.IsVisible);
            }
        }

        /// <summary>The class report last built (the statistics window's export reads it).</summary>
        internal string StatictisData
        {
            get { return m_StatictisData ?? ""; }
        }

        // Setting the same mode again brings the window back in front with the focus.
        private void FocusWindowHandle()
        {
            RalvaRia.WindowsAPI.Win32APIS.SetFocus(Handle);
        }

        // The delayed-topmost timer's tick (DelaySetTopmost).
        private void BringWindowToFrontOnTimer()
        {
            BringWindowToFront();
        }

        // Lesson-prep mode starts on a see-through background, as slide mode does.
        private void ClearBackgroundOnPrepare()
        {
            ClearBackground();
        }

        // After the tool grids have closed (m_QuestionBtn_Click), the question window opens on a
        // fresh screenshot.
        private void OpenQuestionAfterClosePop()
        {
            QuestionClick();
        }

        /// <summary>The record button (TeachingMainWindows.ToolsAndAnswering): starts or stops the screen recording.</summary>
        private void RecordingScreen()
        {
            RecordingScreenStartEndBtn_Click();
        }

        /// <summary>Back to the slide ink board (the same as m_ReturnPPTBtn_Click).</summary>
        private void OnClick_WhiteBoardOpenbtn(object sender, RoutedEventArgs e)
        {
            m_ReturnPPTBtn_Click(sender, e);
        }

        /// <summary>Desktop ink mode (the same as OnClick_m_ReturnDesktopBtn).</summary>
        private void OnClick_DeskOpenbtn(object sender, RoutedEventArgs e)
        {
            OnClick_m_ReturnDesktopBtn(sender, e);
        }

        /// <summary>
        /// Online start: when this teacher reopens the same class before the time stamped in
        /// teacherLoginRecord.xml, the counters saved for it (recordinfo.json) are restored.
        /// </summary>
        private void SynServerClassInfo()
        {
            try
            {
                if (CompareTeacher())
                {
                    RevertDataStatistical();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SynServerClassInfo:" + ex.Message, true);
            }
        }

        /// <summary>The menu button carries the signed-in teacher's name.</summary>
        private void UserNameAdorner()
        {
            Btn_Menu.ToolTip = UserInfo.s_person_name;
        }

        /// <summary>The centre bar stays in the middle whatever the side bars hold.</summary>
        private void CenterBtnSetValue()
        {
            m_center_bottomBar.HorizontalAlignment = HorizontalAlignment.Center;
        }

        /// <summary>
        /// A test of type "2" during drill modes is not opened here: it goes to the student
        /// devices (all three client topics).
        /// </summary>
        private void SendTestToDevice(string classtestinfo)
        {
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.AllClient, classtestinfo);
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.PadClient, classtestinfo);
            MQTTTool.m_staticmqtttool.SendMsgToTopic(MqitClientType.SETopBoxClient, classtestinfo);
        }

        /// <summary>The add-in's upload progress (Flag_UpLoadProcess): shown in the title until done.</summary>
        public void upLoadProcess(string allcount, string current)
        {
            if (!int.TryParse(allcount, out int all) || !int.TryParse(current, out int cur))
            {
                return;
            }
            Title = cur < all ? "上传中 " + cur + "/" + all : "";
        }

        #region The slide host (PelleMexWindow) drives this window as its toolbar

        /// <summary>Set when the host shows this window as the toolbar over the slide show.</summary>
        public bool IsToolbarButtonInvoke;

        private string m_appid = "";

        public IntPtr windHandle
        {
            get { return Handle; }
        }

        /// <summary>The presentation control the page buttons act on.</summary>
        public class NavigationWidget
        {
            public RalvaRia.PelleMex.DSPLMain.DSTabControl PptControl;
        }

        public NavigationWidget navigationWidget = new NavigationWidget();

        /// <summary>The surface the slide show window is parented into: this window.</summary>
        public class SlideHost
        {
            private readonly TeachingMainWindows m_owner;

            public SlideHost(TeachingMainWindows owner)
            {
                m_owner = owner;
            }

            public IntPtr windHandle
            {
                get { return m_owner.Handle; }
            }
        }

        private SlideHost m_slideHost;

        public SlideHost preparteLessonBtn
        {
            get { return m_slideHost ?? (m_slideHost = new SlideHost(this)); }
        }

        public void Restore(bool activate = false)
        {
            WindowState = WindowState.Normal;
            Show();
            if (activate)
            {
                Activate();
            }
        }

        public void Minimize()
        {
            WindowState = WindowState.Minimized;
        }

        public void SetSlideViewButtonsEnabled(bool enabled)
        {
            HideOrShowPPTBtn(enabled);
            m_BottomPagingBtn.IsEnabled = enabled;
        }

        public void SetCurrentSlideNum(int slideIndex)
        {
            m_PageCurrent = slideIndex;
            m_currentpage.Text = slideIndex.ToString();
            m_currentpage1.Text = slideIndex.ToString();
        }

        public void GlobalInit(string appid)
        {
            m_appid = appid ?? "";
        }

        /// <summary>Opens the class on this window (the host's "begin class").</summary>
        public void DSMainBeginTeachClass(bool show)
        {
            SetMainWindow();
            if (show)
            {
                Show();
                Activate();
            }
        }

        /// <summary>Ends what runs on this window when the host closes the class.</summary>
        public void CloseTeachingWindow(string reason)
        {
            InfoLog.write("CloseTeachingWindow:" + reason, true);
            CloseAllInteraction();
            EndPPT();
        }

        /// <summary>Stops the class reports and hides the window.</summary>
        public void closeSchoolTeach()
        {
            m_statisticalTimer?.Stop();
            m_classstateTimer?.Stop();
            Hide();
        }

        #endregion

        /// <summary>Closure of MessagePoster_MessageHandler: handles one add-in message on the UI thread.</summary>
        private sealed class AddInMessage
        {
            public RalvaRia.PelleMex.DSPreLessonAssistant.DsUdpData.DSMSG msg;

            public TeachingMainWindows owner;

            internal void HandleMessage()
            {
                try
                {
                    if (msg.COMMAND != c_DisplayPPTCommand && msg.COMMAND != c_PPTPageCommand)
                    {
                        return;
                    }
                    // The add-in sends its JSZSModel as JSON, base64-encoded and then gzipped.
                    JObject info = JObject.Parse(StaticFunctionHelper.Base64ToStr(EvreDorSchoolWindow.GZipDecompress(msg.CUSTOM)));
                    int count = int.Parse(info["all_count"].ToString());
                    int current = int.Parse(info["current_position"].ToString());
                    if (msg.COMMAND == c_PPTPageCommand)
                    {
                        owner.SlideShowNextClick(current, count);
                        owner.m_currentpage.Text = current.ToString();
                        owner.m_currentpage1.Text = current.ToString();
                        return;
                    }
                    // The add-in's pptStartOREnd (ISNULL 0, Start 1, End 2): End when the show closes.
                    string state = info["pptStartOREnd"]?.ToString() ?? "";
                    if (state == "2" || state == "End")
                    {
                        owner.EndPPT();
                        return;
                    }
                    owner.m_PageCurrent = current;
                    new SlideShowStart { owner = owner, count = count, currentpage = current }.ShowPptPageInfo();
                }
                catch (Exception ex)
                {
                    InfoLog.write("TeachingMainWindows.MessagePoster_MessageHandler:" + ex.Message, true);
                }
            }
        }

        /// <summary>
        /// Opens a class test through the launcher ClassTestLauncher.OpenTest; type is "自测" (self-test) or
        /// "开始考试" (targeted test), the two kinds it opens.
        /// </summary>
        internal void StartTest(string type, string testId, string showPageWithoutAns, string statisticalPage, string classtestinfo, bool isStartFromPad)
        {
            new ClassTestLauncher
            {
                type = type,
                testId = testId,
                showPageWithoutAns = showPageWithoutAns,
                statisticalPage = statisticalPage,
                classTestScope = new ClassTestAlertScope { owner = this, classtestinfo = classtestinfo, isStartFromPad = isStartFromPad }
            }.OpenTest();
        }

        /// <summary>Closure of the slide-show start: the window and the show's page count and page.</summary>
        private sealed partial class SlideShowStart
        {
            public TeachingMainWindows owner;

            public int count;

            public int currentpage;

            public ThreadStart clearBackgroundStart;
        }
    }
}
