/*
 * Holds one long-lived instance of each classroom tool window and coordinates them as a group. The
 * constructor creates every window and starts nothing; after that the main teaching window is
 * attached as owner through SetOwner, windows are hidden in bulk by the HideAll methods, and
 * owners are cleared again by ResetOwner and ResetOwner1. Student online and offline changes, from
 * pen devices or from JSON messages, update the shared student lists in SysInfoData while holding
 * the static locker, re-sort the roster and then refresh whichever windows are visible. Those
 * handlers reach the windows through the static m_staticmanagewindows, so that field must point at
 * the working instance first. The rest of the class covers screen-broadcast flags, GDI screen
 * capture, image loading and saving the class ID to the XML config.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows;
using RalvaRia.SyreMex.Windows.InteractionWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow;
using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SelectQuestion;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion;
using RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.CollectPicture;
using RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.SharePicture;
using RalvaRia.SyreMex.Windows.InteractionWindow.OnlineStudents;
using RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass;
using RalvaRia.SyreMex.Windows.InteractionWindow.PushScreen;
using RalvaRia.SyreMex.Windows.InteractionWindow.Question;
using RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion;
using RalvaRia.SyreMex.Windows.InteractionWindow.Question.SubQuestion;
using RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise;
using RalvaRia.SyreMex.Windows.InteractionWindow.Vote;
using RalvaRia.ObteRix;
using RalvaRia.WindowsAPI;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace RalvaRia.SyreMex.Tool.CommonTools
{
    internal partial class ManageWindows
    {
        /// <summary>
        /// Blittable pair of ints laid out as X then Y, which is the shape GetCursorPos expects for
        /// its out parameter.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;
            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        public static extern IntPtr DeleteDC(IntPtr hDc);
        /// <summary>
        /// Frees a GDI object handle; LocalPath2BitmapSource uses it to release the HBITMAP that
        /// Bitmap.GetHbitmap creates, because that handle is not released by the garbage collector.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern IntPtr DeleteObject(IntPtr hDc);
        /// <summary>
        /// Copies a rectangle of pixels from a source device context into a destination one;
        /// GetCurrentScreenBitmap uses it to copy the whole screen into a memory bitmap.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        public static extern int BitBlt(IntPtr hDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, int dwRop);
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);

        /// <summary>
        /// Fills pt with the cursor position in screen coordinates and returns false if the call
        /// fails, in which case pt should not be relied on.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetCursorPos", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(out POINT pt);

        /// <summary>
        /// Shared instance that the pen, MQTT and broadcast handlers dereference without a null
        /// check. It is never assigned in this class, so it has to be set before any of those
        /// handlers run.
        /// </summary>
        public static ManageWindows m_staticmanagewindows;

        /// <summary>
        /// Each window field below holds one instance created in InitWindows and reused for the
        /// whole session. The windows are shown and hidden, not recreated, so their state persists
        /// between uses.
        /// </summary>
        public VoteWindow m_votewindow = null;
        public VoteResultWindow m_voteresultwindow = null;
        public VoteStatisticalWindow m_votestatisticalwindow = null;
        /// <summary>
        /// InitWindows does not create this. MinMizeMonitor, the CancelListen methods,
        /// HideInteractionWindow and RemovePCBroadCast dereference it directly, so it must be
        /// assigned before they are called; ReceviedScreen_BroadCast is the only shown method that
        /// null-checks it.
        /// </summary>
        public TeachingMainWindows m_mainwindow = null;
        public ClassMemberShowWindow m_classmembershowwindow = null;
        public SelectStudentsWindow m_selectstudentswindow = null;
        public ShotCutScreen m_shotcutscreenwindow = null;
        public VotePersonsWindow m_votepersonswindow = null;
        public CollectPicMainWindow m_collectpicmainwindow = null;
        public SharePicMainWindow m_sharepicmainwindow = null;
        public SharePicCollectWindow m_sharepiccollectwindow = null;
        public ExplainWindow m_explainwindow = null;
        public ExplainTogether m_explaintogether = null;
        public SubExplainWindow m_Subexplainwindow = null;
        public HandWriteBoard m_handwriteboardwindow = null;
        public SubQuestionWindow m_subquestionWindow = null;

        public bool m_isRobScreen = false;

        public FullScreenPicWindow m_fullscreenpicwindow = null;
        public SubjectiveQuestionWindow m_subjectivequestionwindow = null;
        public QuestionMainWindow m_questionmainwindow = null;
        public QuestionAllAnsWindow m_questionallanswindow = null;
        public QuestionFirstAnsWindow m_questionfirstanswindow = null;
        public QuestionRandomAnsWindow m_questionrandomanswindow = null;
        public QuestionNamedAnsWindow m_questionnamedanswindow = null;
        public RandomSelectionWindow m_randomSelectionWindow = null;
        public QuickRobAnswerWindow m_quickRobAnswerWindow = null;
        public TimerWindow m_timerWindow = null;
        public PersonalFilesWindow m_personalFilesWindow = null;
        public RecordingScreenWindow m_RecordingScreenWindow = null;
        public QuestionStatisticalWindow m_questionstatisticalwindow = null;

        public MultiChoiceTest m_multiChoiceTestWindow = null;
        /// <summary>
        /// InitWindows does not create this field, m_classTestMainForm, m_classSelectTestMainForm
        /// or m_classPreSubjectToolWindow. They stay null until assigned elsewhere, which is why
        /// HideAllWindow and ClearAllCef null-check them.
        /// </summary>
        public ClassTestMainWindow m_classTestMainWindow = null;
        public ClassTestMainForm m_classTestMainForm = null;
        public ClassSelectTestMainForm m_classSelectTestMainForm = null;
        public PreSubjectToolWindow m_classPreSubjectToolWindow = null;
        public ManyQuestionStaticWindow m_manyQuestionStaticWindow = null;
        public PaperPenFirstAnswerWindow m_paperPenFirstAnswerWindow = null;
        public PaperPenClassExpWindow m_PaperPenClassExpWindow = null;
        public InClassTestPaperPenExpWindow m_inClassTestPaperPenExpWindow = null;
        public PaperPenClassAllAnsWindow m_PaperPenClassAllAnsWindow = null;
        public PaperPenClassSubQuestionWindow m_PaperPenClassSubQuestionWindow = null;
        public PushScreenWindow m_PushScreenWindow = null;
        public AppraiseMainWindow m_AppraiseMainWindow = null;
        public ChangeBackGround m_ChangeBackground = null;
        public ClassInfoWindow m_ClassInfoWindow = null;
        public DownloadListWindow m_DownloadListWindow = null;
        /// <summary>
        /// Broadcast, course, tool list and question selection each come as a WPF window and a Form
        /// pair. GetStuList picks one of the broadcast pair based on
        /// ObvoTor.SystemConfigInfo.s_bUseForm.
        /// </summary>
        public BroadWindow m_BroadWindow = null;
        public BroadForm m_BroadForm = null;
        public CEFCourseWindow m_CourseWindow = null;
        public CEFCourseForm m_CourseForm = null;
        public ToolListWindow m_ToolListWindow = null;
        public ToolListForm m_ToolListForm = null;
        public RalvaRia.SyreMex.Windows.ClassStatisticalWindow m_ClassStatisticalWindow = null;
        public RalvaRia.SyreMex.Windows.GroupScoreWindow m_GroupScoreWindow = null;
        public GroupSendWindow m_GroupSendWindow = null;
        public SingleSendWindow m_SingleSendWindow = null;
        public SelectQuestionWindow m_SelectQuestionWindow = null;
        public SelectQuestionForm m_SelectQuestionForm = null;
        public CollectPicSelectWindow m_CollectPicWindow = null;
        public PenModeWindow m_PenModeWindow = null;

        /// <summary>
        /// This is the one window the HideAll methods close instead of hiding. It is never assigned
        /// in this class.
        /// </summary>
        public Window m_alertwindow = null;

        public delegate void SchoolTeachingStateChanged(string targetMode);
        /// <summary>
        /// Raised by SendStageChangedEvent with the mode string it is given, synchronously on the
        /// caller's thread.
        /// </summary>
        public event SchoolTeachingStateChanged SchoolTeachingStateChangedHandler;

        /// <summary>
        /// A System.Timers.Timer, so its Elapsed handler runs on a thread-pool thread rather than
        /// the UI thread.
        /// </summary>
        private System.Timers.Timer m_countTimer;
        public QRWindow m_QRwindow = null;

        /// <summary>
        /// The timer is created outside the try, so it exists even when window creation throws;
        /// StartTimer and StopTimer then still work. Any exception is only logged, which means a
        /// constructed instance can have some window fields still null.
        /// </summary>
        public ManageWindows()
        {
            m_countTimer = new System.Timers.Timer();

            try
            {
                // SystemParameters.PrimaryScreenWidth is in WPF device-independent units, not
                // physical pixels, so on a 150% display this value is two thirds of the pixel
                // width.
                SysInfoData.m_staticsysinfodata.m_ScreenWidth = SystemParameters.PrimaryScreenWidth;

                InitWindows();
                InitTimer();
            }
            catch (Exception ex)
            {
                InfoLog.write("实例化异常:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Windows are created in a fixed sequence. If one constructor throws, every field after it
        /// stays null and the event wiring at the end is skipped; the caller's catch only logs
        /// this.
        /// </summary>
        private void InitWindows()
        {
            m_votewindow = new VoteWindow();
            m_voteresultwindow = new VoteResultWindow();
            m_votestatisticalwindow = new VoteStatisticalWindow();
            m_classmembershowwindow = new ClassMemberShowWindow();
            m_selectstudentswindow = new SelectStudentsWindow();
            m_shotcutscreenwindow = new ShotCutScreen();
            m_fullscreenpicwindow = new FullScreenPicWindow();
            m_subjectivequestionwindow = new SubjectiveQuestionWindow();
            m_explainwindow = new ExplainWindow();
            m_explaintogether = new ExplainTogether();
            m_Subexplainwindow = new SubExplainWindow();
            m_votepersonswindow = new VotePersonsWindow();
            m_collectpicmainwindow = new CollectPicMainWindow();
            m_sharepicmainwindow = new SharePicMainWindow();
            m_sharepiccollectwindow = new SharePicCollectWindow();
            m_questionmainwindow = new QuestionMainWindow();
            m_questionallanswindow = new QuestionAllAnsWindow();
            m_questionfirstanswindow = new QuestionFirstAnsWindow();
            m_questionrandomanswindow = new QuestionRandomAnsWindow();
            m_questionnamedanswindow = new QuestionNamedAnsWindow();

            m_handwriteboardwindow = new HandWriteBoard();

            m_randomSelectionWindow = new RandomSelectionWindow();
            m_quickRobAnswerWindow = new QuickRobAnswerWindow();
            m_timerWindow = new TimerWindow();
            m_personalFilesWindow = new PersonalFilesWindow();
            m_RecordingScreenWindow = new RecordingScreenWindow();
            m_questionstatisticalwindow = new QuestionStatisticalWindow();
            m_multiChoiceTestWindow = new MultiChoiceTest();
            m_subquestionWindow = new SubQuestionWindow();
            m_paperPenFirstAnswerWindow = new PaperPenFirstAnswerWindow();
            m_PaperPenClassExpWindow = new PaperPenClassExpWindow();
            m_PaperPenClassAllAnsWindow = new PaperPenClassAllAnsWindow();
            m_PaperPenClassSubQuestionWindow = new PaperPenClassSubQuestionWindow();
            m_inClassTestPaperPenExpWindow = new InClassTestPaperPenExpWindow();
            m_PushScreenWindow = new PushScreenWindow();
            m_AppraiseMainWindow = new AppraiseMainWindow();
            m_ChangeBackground = new ChangeBackGround();
            m_ClassInfoWindow = new ClassInfoWindow();
            m_DownloadListWindow = new DownloadListWindow();
            m_BroadWindow = new BroadWindow();
            m_BroadForm = new BroadForm();
            m_CourseWindow = new CEFCourseWindow();
            m_CourseForm = new CEFCourseForm();
            m_ToolListForm = new ToolListForm();
            m_ToolListWindow = new ToolListWindow();
            m_ClassStatisticalWindow = new RalvaRia.SyreMex.Windows.ClassStatisticalWindow();
            m_GroupScoreWindow = new RalvaRia.SyreMex.Windows.GroupScoreWindow();
            m_GroupSendWindow = new GroupSendWindow();
            m_SingleSendWindow = new SingleSendWindow();
            m_SelectQuestionWindow = new SelectQuestionWindow();
            m_SelectQuestionForm = new SelectQuestionForm();
            m_CollectPicWindow = new CollectPicSelectWindow();
            m_PenModeWindow = new PenModeWindow();
            m_QRwindow = new QRWindow();
            // The full-screen window the pad's broadcast shows; raised on "screen_brocast_start".
            m_fullscreenmediawindow = global::CalteLio.Tools.CommonTools.ManageUITool.m_staticbroadcasewindow;

            // The six full-screen picture window events are routed to the handlers at the end of
            // this class. Each handler forwards the event to whichever interested window is
            // currently visible.
            m_fullscreenpicwindow.FullWin_TurnPage_EVENT_Handler += new FullScreenPicWindow.FullWin_TurnPage_EVENT(M_fullscreenpicwindow_FullWin_TurnPage_EVENT_Handler);
            m_fullscreenpicwindow.FullWin_Checked_EVENT_Handler += new FullScreenPicWindow.FullWin_Checked_EVENT(M_fullscreenpicwindow_FullWin_Checked_EVENT_Handler);
            m_fullscreenpicwindow.FullWin_Delete_EVENT_Handler += new FullScreenPicWindow.FullWin_Delete_EVENT(M_fullscreenpicwindow_FullWin_Delete_EVENT_Handler);
            m_fullscreenpicwindow.FullWin_Download_EVENT_Handler += new FullScreenPicWindow.FullWin_Download_EVENT(M_fullscreenpicwindow_FullWin_Download_EVENT_Handler);
            m_fullscreenpicwindow.FullWin_Like_EVENT_Handler += new FullScreenPicWindow.FullWin_Like_EVENT(M_fullscreenpicwindow_FullWin_Like_EVENT_Handler);
            m_fullscreenpicwindow.FullWin_Explain_EVENT_Handler += new FullScreenPicWindow.FullWin_Explain_EVENT(M_fullscreenpicwindow_FullWin_Explain_EVENT_Handler);
        }

        /// <summary>
        /// With AutoReset set, the timer fires every 1000 ms until StopTimer. The handler is
        /// attached only once, here, so calling StartTimer twice does not double the count.
        /// </summary>
        private void InitTimer()
        {
            m_countTimer.Interval = 1000;
            m_countTimer.AutoReset = true;
            m_countTimer.Elapsed += new ElapsedEventHandler(TimerCount);
        }

        public void StartTimer()
        {
            m_countTimer.Start();
        }

        public void StopTimer()
        {
            m_countTimer.Stop();
        }

        /// <summary>
        /// Adds one per elapsed second while the timer runs. For example, 90 seconds between
        /// StartTimer and StopTimer raise m_countNum by about 90. StopTimer does not reset the
        /// count.
        /// </summary>
        private void TimerCount(object sender, ElapsedEventArgs e)
        {
            ++SysInfoData.m_staticsysinfodata.m_countNum;
        }

        /// <summary>
        /// Registers windows with the main window's minimize handling, grouped by
        /// MiniMizeWindowType. VOTE covers five windows, including m_explaintogether. QUESTION
        /// covers six windows, and SHAREPICTURE covers two. This requires m_mainwindow to be set.
        /// </summary>
        public void MinMizeMonitor()
        {
            m_mainwindow.MiniMizeDelegate(m_votewindow, MiniMizeWindowType.VOTE);
            m_mainwindow.MiniMizeDelegate(m_voteresultwindow, MiniMizeWindowType.VOTE);
            m_mainwindow.MiniMizeDelegate(m_votestatisticalwindow, MiniMizeWindowType.VOTE);
            m_mainwindow.MiniMizeDelegate(m_votepersonswindow, MiniMizeWindowType.VOTE);
            m_mainwindow.MiniMizeDelegate(m_classmembershowwindow, MiniMizeWindowType.ClASSMEMBER);
            m_mainwindow.MiniMizeDelegate(m_subjectivequestionwindow, MiniMizeWindowType.QUESTION);
            m_mainwindow.MiniMizeDelegate(m_questionmainwindow, MiniMizeWindowType.QUESTION);
            m_mainwindow.MiniMizeDelegate(m_questionallanswindow, MiniMizeWindowType.QUESTION);
            m_mainwindow.MiniMizeDelegate(m_questionfirstanswindow, MiniMizeWindowType.QUESTION);
            m_mainwindow.MiniMizeDelegate(m_questionrandomanswindow, MiniMizeWindowType.QUESTION);
            m_mainwindow.MiniMizeDelegate(m_questionnamedanswindow, MiniMizeWindowType.QUESTION);
            m_mainwindow.MiniMizeDelegate(m_GroupScoreWindow, MiniMizeWindowType.GROUPSCORE);
            m_mainwindow.MiniMizeDelegate(m_collectpicmainwindow, MiniMizeWindowType.COLLECTPICTURE);
            m_mainwindow.MiniMizeDelegate(m_explaintogether, MiniMizeWindowType.VOTE);
            m_mainwindow.MiniMizeDelegate(m_sharepicmainwindow, MiniMizeWindowType.SHAREPICTURE);
            m_mainwindow.MiniMizeDelegate(m_sharepiccollectwindow, MiniMizeWindowType.SHAREPICTURE);
        }

        /// <summary>
        /// A null argument changes nothing. Otherwise each listed window gets the main window as
        /// its WPF owner, so it stays above it and minimizes with it. Windows not listed here, such
        /// as m_shotcutscreenwindow, m_PushScreenWindow and m_PenModeWindow, keep whatever owner
        /// they had.
        /// </summary>
        public void SetOwner(TeachingMainWindows teaching)
        {
            if (null == teaching)
            {
                return;
            }

            m_votewindow.Owner = teaching;
            m_voteresultwindow.Owner = teaching;
            m_votestatisticalwindow.Owner = teaching;
            m_classmembershowwindow.Owner = teaching;
            m_selectstudentswindow.Owner = teaching;
            m_fullscreenpicwindow.Owner = teaching;
            m_subjectivequestionwindow.Owner = teaching;
            m_explainwindow.Owner = teaching;
            m_votepersonswindow.Owner = teaching;
            m_collectpicmainwindow.Owner = teaching;
            m_sharepicmainwindow.Owner = teaching;
            m_sharepiccollectwindow.Owner = teaching;
            m_questionmainwindow.Owner = teaching;
            m_questionallanswindow.Owner = teaching;
            m_questionfirstanswindow.Owner = teaching;
            m_questionrandomanswindow.Owner = teaching;
            m_questionnamedanswindow.Owner = teaching;
            m_handwriteboardwindow.Owner = teaching;
            m_randomSelectionWindow.Owner = teaching;
            m_quickRobAnswerWindow.Owner = teaching;
            m_timerWindow.Owner = teaching;
            m_personalFilesWindow.Owner = teaching;
            m_RecordingScreenWindow.Owner = teaching;
            m_questionstatisticalwindow.Owner = teaching;
            m_paperPenFirstAnswerWindow.Owner = teaching;
            m_PaperPenClassExpWindow.Owner = teaching;
            m_PaperPenClassAllAnsWindow.Owner = teaching;
            m_PaperPenClassSubQuestionWindow.Owner = teaching;
            m_AppraiseMainWindow.Owner = teaching;
            m_ChangeBackground.Owner = teaching;
            m_ClassInfoWindow.Owner = teaching;
            m_DownloadListWindow.Owner = teaching;
            m_BroadWindow.Owner = teaching;
            m_CourseWindow.Owner = teaching;
            m_ToolListWindow.Owner = teaching;
            m_ClassStatisticalWindow.Owner = teaching;
            m_GroupScoreWindow.Owner = teaching;
            m_GroupSendWindow.Owner = teaching;
            m_SingleSendWindow.Owner = teaching;
            m_SelectQuestionWindow.Owner = teaching;
            m_CollectPicWindow.Owner = teaching;
            m_QRwindow.Owner = teaching;
        }

        /// <summary>
        /// Clears the owner of the tool-style windows. Together with ResetOwner1 this clears every
        /// owner that SetOwner assigns. The two paper-pen answer windows appear in both methods.
        /// There are no null checks, so InitWindows must have succeeded.
        /// </summary>
        public void ResetOwner()
        {
            m_selectstudentswindow.Owner = null;
            m_handwriteboardwindow.Owner = null;
            m_randomSelectionWindow.Owner = null;
            m_quickRobAnswerWindow.Owner = null;
            m_timerWindow.Owner = null;
            m_personalFilesWindow.Owner = null;
            m_questionstatisticalwindow.Owner = null;
            m_paperPenFirstAnswerWindow.Owner = null;
            m_RecordingScreenWindow.Owner = null;
            m_PaperPenClassExpWindow.Owner = null;
            m_PaperPenClassAllAnsWindow.Owner = null;
            m_PaperPenClassSubQuestionWindow.Owner = null;
            m_AppraiseMainWindow.Owner = null;
            m_ChangeBackground.Owner = null;
            m_ClassInfoWindow.Owner = null;
            m_DownloadListWindow.Owner = null;
            m_BroadWindow.Owner = null;
            m_CourseWindow.Owner = null;
            m_ToolListWindow.Owner = null;
            m_ClassStatisticalWindow.Owner = null;
            m_GroupScoreWindow.Owner = null;
            m_GroupSendWindow.Owner = null;
            m_SingleSendWindow.Owner = null;
            m_SelectQuestionWindow.Owner = null;
            m_CollectPicWindow.Owner = null;
            m_QRwindow.Owner = null;
        }

        /// <summary>
        /// Clears the owner of the vote, question, picture and explain windows, which ResetOwner
        /// leaves alone. It can be called independently of ResetOwner.
        /// </summary>
        public void ResetOwner1()
        {
            m_fullscreenpicwindow.Owner = null;
            m_subjectivequestionwindow.Owner = null;
            m_explainwindow.Owner = null;
            m_votepersonswindow.Owner = null;
            m_collectpicmainwindow.Owner = null;
            m_sharepicmainwindow.Owner = null;
            m_sharepiccollectwindow.Owner = null;
            m_votewindow.Owner = null;
            m_voteresultwindow.Owner = null;
            m_votestatisticalwindow.Owner = null;
            m_classmembershowwindow.Owner = null;
            m_questionmainwindow.Owner = null;
            m_questionallanswindow.Owner = null;
            m_questionfirstanswindow.Owner = null;
            m_questionrandomanswindow.Owner = null;
            m_questionnamedanswindow.Owner = null;
            m_PaperPenClassAllAnsWindow.Owner = null;
            m_PaperPenClassSubQuestionWindow.Owner = null;
        }

        /// <summary>
        /// Hides every managed window. The first block only hides windows that are currently
        /// Visible. From the class-test windows onward, fields are only null-checked, so their
        /// HideWindow runs even when they are already hidden.
        /// </summary>
        public void HideAllWindow()
        {
            if (null != m_alertwindow)
            {
                // Closed rather than hidden. The field keeps its reference after closing.
                m_alertwindow.Close();
            }

            if (Visibility.Visible == m_shotcutscreenwindow.Visibility)
            {
                m_shotcutscreenwindow.HideWindow();
            }

            if (Visibility.Visible == m_votewindow.Visibility)
            {
                m_votewindow.HideWindow();
            }

            if (Visibility.Visible == m_voteresultwindow.Visibility)
            {
                m_voteresultwindow.HideWindow();
            }

            if (Visibility.Visible == m_sharepicmainwindow.Visibility)
            {
                m_sharepicmainwindow.HideWindow();
            }

            if (Visibility.Visible == m_sharepiccollectwindow.Visibility)
            {
                m_sharepiccollectwindow.HideWindow();
            }

            if (Visibility.Visible == m_collectpicmainwindow.Visibility)
            {
                m_collectpicmainwindow.HideWindow();
            }

            if (Visibility.Visible == m_explainwindow.Visibility)
            {
                m_explainwindow.HideWindow();
            }
            // m_explaintogether is shut through OnClose rather than HideWindow, here and in
            // HideAllWindowExceptInClassTest.
            if (Visibility.Visible == m_explaintogether.Visibility)
            {
                m_explaintogether.OnClose();
            }
            if (Visibility.Visible == m_Subexplainwindow.Visibility)
            {
                m_Subexplainwindow.HideWindow();
            }
            if (Visibility.Visible == m_questionmainwindow.Visibility)
            {
                m_questionmainwindow.HideWindow();
            }

            if (Visibility.Visible == m_questionallanswindow.Visibility)
            {
                m_questionallanswindow.HideWindow();
            }

            if (Visibility.Visible == m_questionfirstanswindow.Visibility)
            {
                m_questionfirstanswindow.HideWindow();
            }

            if (Visibility.Visible == m_questionrandomanswindow.Visibility)
            {
                m_questionrandomanswindow.HideWindow();
            }

            if (Visibility.Visible == m_questionnamedanswindow.Visibility)
            {
                m_questionnamedanswindow.HideWindow();
            }

            if (Visibility.Visible == m_subjectivequestionwindow.Visibility)
            {
                m_subjectivequestionwindow.HideWindow();
            }

            if (Visibility.Visible == m_fullscreenpicwindow.Visibility)
            {
                m_fullscreenpicwindow.HideWindow();
            }

            if (Visibility.Visible == m_selectstudentswindow.Visibility)
            {
                m_selectstudentswindow.HideWindow();
            }

            if (Visibility.Visible == m_randomSelectionWindow.Visibility)
            {
                m_randomSelectionWindow.HideWindow();
            }

            if (Visibility.Visible == m_quickRobAnswerWindow.Visibility)
            {
                m_quickRobAnswerWindow.HideWindow();
            }

            if (Visibility.Visible == m_timerWindow.Visibility)
            {
                m_timerWindow.HideWindow();
            }

            if (Visibility.Visible == m_personalFilesWindow.Visibility)
            {
                m_personalFilesWindow.HideWindow();
            }
            if (Visibility.Visible == m_questionstatisticalwindow.Visibility)
            {
                m_questionstatisticalwindow.HideWindow();
            }

            if (Visibility.Visible == m_RecordingScreenWindow.Visibility)
            {
                m_RecordingScreenWindow.HideWindow();
            }

            // These four fields may legitimately be null because InitWindows does not create them.
            if (null != m_classTestMainWindow)
            {
                m_classTestMainWindow.HideWindow();
            }

            if (null != m_classTestMainForm)
            {
                m_classTestMainForm.HideWindow();
            }

            if (null != m_classSelectTestMainForm)
            {
                m_classSelectTestMainForm.HideWindow();
            }

            if (null != m_multiChoiceTestWindow)
            {
                m_multiChoiceTestWindow.HideWindow();
            }

            if (null != m_classPreSubjectToolWindow)
            {
                m_classPreSubjectToolWindow.HideWindow();
            }
            if (null != m_subquestionWindow)
            {
                m_subquestionWindow.HideWindow();
            }
            if (null != m_paperPenFirstAnswerWindow)
            {
                m_paperPenFirstAnswerWindow.HideWindow();
            }
            if (null != m_PaperPenClassExpWindow)
            {
                m_PaperPenClassExpWindow.HideWindow();
            }

            if (null != m_PaperPenClassAllAnsWindow)
            {
                m_PaperPenClassAllAnsWindow.HideWindow();
            }

            if (null != m_PaperPenClassSubQuestionWindow)
            {
                m_PaperPenClassSubQuestionWindow.HideWindow();
            }

            if (null != m_inClassTestPaperPenExpWindow)
            {
                m_inClassTestPaperPenExpWindow.HideWindow();
            }

            if (null != m_PushScreenWindow)
            {
                m_PushScreenWindow.HideWindow();
            }

            if (null != m_AppraiseMainWindow)
            {
                m_AppraiseMainWindow.HideWindow();
            }

            if (null != m_ChangeBackground)
            {
                m_ChangeBackground.HideWindow();
            }

            if (null != m_ClassInfoWindow)
            {
                m_ClassInfoWindow.HideWindow();
            }

            if (null != m_DownloadListWindow)
            {
                m_DownloadListWindow.HideWindow();
            }

            if (null != m_BroadWindow)
            {
                m_BroadWindow.HideWindow();
            }
            if (m_BroadForm != null)
            {
                m_BroadForm.HideWindow();
            }


            if (null != m_CourseWindow)
            {
                m_CourseWindow.HideWindow();
            }
            // The course and tool list forms are also skipped once disposed. m_BroadForm and
            // m_SelectQuestionForm are only null-checked.
            if (m_CourseForm != null && !m_CourseForm.IsDisposed)
            {
                m_CourseForm.HideWindow();
            }
            if (m_ToolListForm != null && !m_ToolListForm.IsDisposed)
            {
                m_ToolListForm.HideWindow();
            }

            if (null != m_ToolListWindow)
            {
                m_ToolListWindow.HideWindow();
            }

            if (null != m_ClassStatisticalWindow)
            {
                m_ClassStatisticalWindow.HideWindow();
            }

            if (null != m_GroupScoreWindow)
            {
                m_GroupScoreWindow.HideWindow();
            }

            if (null != m_GroupSendWindow)
            {
                m_GroupSendWindow.HideWindow();
            }

            if (null != m_SingleSendWindow)
            {
                m_SingleSendWindow.HideWindow();
            }

            if (null != m_SelectQuestionWindow)
            {
                m_SelectQuestionWindow.HideWindow();
            }
            if (m_SelectQuestionForm != null)
            {
                m_SelectQuestionForm.HideWindow();
            }

            if (null != m_CollectPicWindow)
            {
                m_CollectPicWindow.HideWindow();
            }

            if (null != m_QRwindow)
            {
                m_QRwindow.HideWindow();
            }

            if (null != m_PenModeWindow)
            {
                m_PenModeWindow.HideWindow();
            }

            // The vote persons window is checked for both null and visibility, and it is handled
            // last.
            if (null != m_votepersonswindow && Visibility.Visible == m_votepersonswindow.Visibility)
            {
                m_votepersonswindow.HideWindow();
            }
        }

        /// <summary>
        /// Hides the same vote, question, picture and explain windows as HideAllWindow, plus the
        /// selection, send, QR and pen mode windows. It leaves the class-test, paper-pen, timer,
        /// random selection and other tool windows open. Every window here except the alert is
        /// hidden only if it is Visible.
        /// </summary>
        public void HideAllWindowExceptInClassTest()
        {
            if (null != m_alertwindow)
            {
                m_alertwindow.Close();
            }

            if (Visibility.Visible == m_shotcutscreenwindow.Visibility)
            {
                m_shotcutscreenwindow.HideWindow();
            }

            if (Visibility.Visible == m_votewindow.Visibility)
            {
                m_votewindow.HideWindow();
            }

            if (Visibility.Visible == m_voteresultwindow.Visibility)
            {
                m_voteresultwindow.HideWindow();
            }

            if (Visibility.Visible == m_sharepicmainwindow.Visibility)
            {
                m_sharepicmainwindow.HideWindow();
            }

            if (Visibility.Visible == m_sharepiccollectwindow.Visibility)
            {
                m_sharepiccollectwindow.HideWindow();
            }

            if (Visibility.Visible == m_collectpicmainwindow.Visibility)
            {
                m_collectpicmainwindow.HideWindow();
            }

            if (Visibility.Visible == m_explainwindow.Visibility)
            {
                m_explainwindow.HideWindow();
            }
            if (Visibility.Visible == m_Subexplainwindow.Visibility)
            {
                m_Subexplainwindow.HideWindow();
            }
            if (Visibility.Visible == m_questionmainwindow.Visibility)
            {
                m_questionmainwindow.HideWindow();
            }

            if (Visibility.Visible == m_questionallanswindow.Visibility)
            {
                m_questionallanswindow.HideWindow();
            }

            if (Visibility.Visible == m_questionfirstanswindow.Visibility)
            {
                m_questionfirstanswindow.HideWindow();
            }

            if (Visibility.Visible == m_questionrandomanswindow.Visibility)
            {
                m_questionrandomanswindow.HideWindow();
            }

            if (Visibility.Visible == m_questionnamedanswindow.Visibility)
            {
                m_questionnamedanswindow.HideWindow();
            }

            if (Visibility.Visible == m_subjectivequestionwindow.Visibility)
            {
                m_subjectivequestionwindow.HideWindow();
            }

            if (Visibility.Visible == m_fullscreenpicwindow.Visibility)
            {
                m_fullscreenpicwindow.HideWindow();
            }

            if (Visibility.Visible == m_questionstatisticalwindow.Visibility)
            {
                m_questionstatisticalwindow.HideWindow();
            }

            if (Visibility.Visible == m_explaintogether.Visibility)
            {
                m_explaintogether.OnClose();
            }

            if (null != m_votepersonswindow && Visibility.Visible == m_votepersonswindow.Visibility)
            {
                m_votepersonswindow.HideWindow();
            }

            if (null != m_CollectPicWindow && Visibility.Visible == m_CollectPicWindow.Visibility)
            {
                m_CollectPicWindow.HideWindow();
            }

            if (null != m_QRwindow && Visibility.Visible == m_QRwindow.Visibility)
            {
                m_QRwindow.HideWindow();
            }

            if (null != m_PenModeWindow && Visibility.Visible == m_PenModeWindow.Visibility)
            {
                m_PenModeWindow.HideWindow();
            }

            if (null != m_GroupSendWindow && Visibility.Visible == m_GroupSendWindow.Visibility)
            {
                m_GroupSendWindow.HideWindow();
            }

            if (null != m_SingleSendWindow && Visibility.Visible == m_SingleSendWindow.Visibility)
            {
                m_SingleSendWindow.HideWindow();
            }
        }

        /// <summary>
        /// Only type "2" is acted on: for example ("0","2") stores "0" in m_listencarefully, while
        /// ("0","1") changes nothing. A null type throws, because Equals is called on it.
        /// </summary>
        public void RefreshCondition(string condi, string type)
        {
            if (type.Equals("2"))
            {
                SysInfoData.m_staticsysinfodata.m_listencarefully = condi;
            }
        }

        /// <summary>
        /// Comparison delegate for List.Sort. A null item sorts before a non-null one, and online
        /// students sort before offline ones. For example, online A against offline B returns -1,
        /// so A comes first. Two students with the same status compare equal.
        /// </summary>
        private static int SortCompareOnLine(StudentInfo item1, StudentInfo item2)
        {
            if (null == item1 && null == item2)
            {
                return 0;
            }
            else if (item1 != null && item2 == null)
            {
                return 1;
            }
            else if (item1 == null && item2 != null)
            {
                return -1;
            }
            else
            {
                if (item1.Online && !item2.Online)
                {
                    return -1;
                }

                if (!item1.Online && item2.Online)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Uses the same null and online ordering as SortCompareOnLine, then breaks ties by
        /// Student_Name with a culture-sensitive string.Compare. For example, two online students
        /// named "B" and "A" end up as "A" then "B". This is the comparer that every roster update
        /// here uses.
        /// </summary>
        private static int SortCompareName(StudentInfo item1, StudentInfo item2)
        {
            if (null == item1 && null == item2)
            {
                return 0;
            }
            else if (item1 != null && item2 == null)
            {
                return 1;
            }
            else if (item1 == null && item2 != null)
            {
                return -1;
            }
            else
            {
                if (item1.Online && !item2.Online)
                {
                    return -1;
                }

                if (!item1.Online && item2.Online)
                {
                    return 1;
                }

                return string.Compare(item1.Student_Name, item2.Student_Name);
            }
        }

        /// <summary>
        /// A pen status change for one student, matched by MAC address. A stype of "1" means online
        /// and any other value means offline. The work runs on a pool task, so the method returns
        /// before the lists change. The outer catch only sees a failure to start the task; errors
        /// inside it are logged by the inner catch.
        /// </summary>
        public void RobotPenStuChange(StudentData stu, string stype)
        {
            try
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Serialises this update with the other roster handlers that use the same
                        // static locker.
                        Monitor.Enter(locker);

                        bool online = true;
                        if (stype != "1")
                        {
                            online = false;
                        }

                        // Only the first student whose Mac equals the device MAC is updated; the
                        // break ends the search. If no one matches, no status changes but the list
                        // is still re-sorted.
                        for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
                        {
                            if (SysInfoData.m_staticsysinfodata.m_allstulist[i].Mac == stu.MAC)
                            {
                                SysInfoData.m_staticsysinfodata.m_allstulist[i].Online = online;

                                if (online == true)
                                {
                                    // Keeps a repeated online message from adding the same student
                                    // to m_onlinestulist twice. The break still leads to the sort
                                    // below.
                                    if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Contains(SysInfoData.m_staticsysinfodata.m_allstulist[i]))
                                    {
                                        break;
                                    }
                                    SysInfoData.m_staticsysinfodata.m_onlinestulist.Add(SysInfoData.m_staticsysinfodata.m_allstulist[i]);
                                }
                                else
                                {
                                    if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Contains(SysInfoData.m_staticsysinfodata.m_allstulist[i]))
                                    {
                                        SysInfoData.m_staticsysinfodata.m_onlinestulist.Remove(SysInfoData.m_staticsysinfodata.m_allstulist[i]);
                                    }
                                }
                                break;
                            }
                        }

                        // Re-sorted while the lock is still held, so the status change and the new
                        // order take effect together.
                        SysInfoData.m_staticsysinfodata.m_allstulist.Sort(SortCompareName);

                        // Released before the refreshes are queued. BeginInvoke returns
                        // immediately, so the UI work runs later on the dispatcher thread, outside
                        // the lock.
                        Monitor.Exit(locker);

                        // Visibility is read inside the refresh, which is queued onto the
                        // window's dispatcher with BeginInvoke and runs later on the UI thread.
                        m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (Visibility.Visible == m_staticmanagewindows.m_classmembershowwindow.Visibility)
                            {
                                m_classmembershowwindow.SetData(true);
                            }
                        }));

                        // Queued through the class-member window's dispatcher, not the vote
                        // window's own. Visibility is checked when the queued action runs, not
                        // when it is queued.
                        m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (Visibility.Visible == m_staticmanagewindows.m_votewindow.Visibility)
                            {
                                m_staticmanagewindows.m_votewindow.AddStulist();
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        // IsEntered is true only when this thread still holds the lock. This
                        // avoids exiting a lock that was never taken, or one that was already
                        // released before the failure.
                        if (Monitor.IsEntered(locker)) Monitor.Exit(locker);
                        InfoLog.write("机器人笔状态转换出错：" + ex.Message + "，堆栈：" + ex.StackTrace, true);
                    }
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("机器人笔状态转换出错：" + ex.Message, true);
            }

        }

        /// <summary>
        /// Applies the same steps as RobotPenStuChange: match by MAC, change the status, re-sort,
        /// then queue the refreshes. The difference is that there is no outer try, so a failure to
        /// start the task reaches the caller. Errors inside the task write the same log text as the
        /// robot pen path.
        /// </summary>
        public void PenDoPenStuChange(StudentData stu, string stype)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Monitor.Enter(locker);

                    bool online = true;
                    if (stype != "1")
                    {
                        online = false;
                    }

                    for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
                    {
                        if (SysInfoData.m_staticsysinfodata.m_allstulist[i].Mac == stu.MAC)
                        {
                            SysInfoData.m_staticsysinfodata.m_allstulist[i].Online = online;

                            if (online == true)
                            {
                                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Contains(SysInfoData.m_staticsysinfodata.m_allstulist[i]))
                                {
                                    break;
                                }
                                SysInfoData.m_staticsysinfodata.m_onlinestulist.Add(SysInfoData.m_staticsysinfodata.m_allstulist[i]);
                            }
                            else
                            {
                                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Contains(SysInfoData.m_staticsysinfodata.m_allstulist[i]))
                                {
                                    SysInfoData.m_staticsysinfodata.m_onlinestulist.Remove(SysInfoData.m_staticsysinfodata.m_allstulist[i]);
                                }
                            }

                            break;
                        }
                    }

                    SysInfoData.m_staticsysinfodata.m_allstulist.Sort(SortCompareName);

                    Monitor.Exit(locker);

                    m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (Visibility.Visible == m_staticmanagewindows.m_classmembershowwindow.Visibility)
                        {
                            m_classmembershowwindow.SetData(true);
                        }
                    }));

                    m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (Visibility.Visible == m_staticmanagewindows.m_votewindow.Visibility)
                        {
                            m_staticmanagewindows.m_votewindow.AddStulist();
                        }
                    }));

                }
                catch (Exception ex)
                {
                    if (Monitor.IsEntered(locker)) Monitor.Exit(locker);
                    InfoLog.write("机器人笔状态转换出错：" + ex.Message + "，堆栈：" + ex.StackTrace, true);
                }
            });
        }

        /// <summary>
        /// The same update again for another device source: MAC match, the "1" status rule, sort
        /// under the lock and queued refreshes. Errors are logged with the same message as the two
        /// methods above.
        /// </summary>
        public void ZZXYStuChange(StudentData stu, string stype)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Monitor.Enter(locker);

                    bool online = true;
                    if (stype != "1")
                    {
                        online = false;
                    }

                    for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
                    {
                        if (SysInfoData.m_staticsysinfodata.m_allstulist[i].Mac == stu.MAC)
                        {
                            SysInfoData.m_staticsysinfodata.m_allstulist[i].Online = online;

                            if (online == true)
                            {
                                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Contains(SysInfoData.m_staticsysinfodata.m_allstulist[i]))
                                {
                                    break;
                                }
                                SysInfoData.m_staticsysinfodata.m_onlinestulist.Add(SysInfoData.m_staticsysinfodata.m_allstulist[i]);
                            }
                            else
                            {
                                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Contains(SysInfoData.m_staticsysinfodata.m_allstulist[i]))
                                {
                                    SysInfoData.m_staticsysinfodata.m_onlinestulist.Remove(SysInfoData.m_staticsysinfodata.m_allstulist[i]);
                                }
                            }

                            break;
                        }
                    }

                    SysInfoData.m_staticsysinfodata.m_allstulist.Sort(SortCompareName);

                    Monitor.Exit(locker);

                    m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (Visibility.Visible == m_staticmanagewindows.m_classmembershowwindow.Visibility)
                        {
                            m_classmembershowwindow.SetData(true);
                        }
                    }));

                    m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (Visibility.Visible == m_staticmanagewindows.m_votewindow.Visibility)
                        {
                            m_staticmanagewindows.m_votewindow.AddStulist();
                        }
                    }));

                }
                catch (Exception ex)
                {
                    if (Monitor.IsEntered(locker)) Monitor.Exit(locker);
                    InfoLog.write("机器人笔状态转换出错：" + ex.Message + "，堆栈：" + ex.StackTrace, true);
                }
            });
        }

        /// <summary>
        /// Returns the name of the first student in the current roster whose Mac matches. It
        /// returns "" for an empty argument or when no student matches. A null mac is not caught by
        /// the empty check and is compared as it is.
        /// </summary>
        public string FindNameByMac(string mac)
        {
            if (mac == "")
            {
                return "";
            }
            // The list is read without taking locker.
            StudentInfo s = SysInfoData.m_staticsysinfodata.m_allstulist.Find(item => { return item.Mac == mac; });

            if (s != null)
            {
                return s.Student_Name;
            }

            return "";
        }

        /// <summary>
        /// Reverse lookup by exact Student_Name. When two students share a name, the first one in
        /// the current sort order wins, and that order changes after every roster update.
        /// </summary>
        public string FindMacByName(string name)
        {
            if (name == "")
            {
                return "";
            }
            StudentInfo s = SysInfoData.m_staticsysinfodata.m_allstulist.Find(item => { return item.Student_Name == name; });

            if (s != null)
            {
                return s.Mac;
            }

            return "";
        }

        public void UpdateStuListByPaperPen()
        {
        }

        /// <summary>
        /// Static, so every instance and all five roster handlers share one lock over m_allstulist,
        /// m_onlinestulist and the group lists.
        /// </summary>
        static readonly object locker = new object();

        /// <summary>
        /// Mqtt收到服务端的更新班级学生
        /// </summary>
        /// <param name="json"></param>
        public void GetStuList(string json)
        {
            try
            {
                // Taken before parsing, so a message that fails to parse reaches the catch, which
                // releases it.
                Monitor.Enter(locker);

                // Expects a message such as {"online":true,"device_status":{"person_id":"7"}}. A
                // missing key or a non-bool "online" throws here, before any list changes, and the
                // catch logs it.
                JToken dev = JObject.Parse(json)["device_status"];
                bool onlinestatus = (bool)JObject.Parse(json)["online"];
                string id = JObject.Parse(dev.ToString())["person_id"].ToString();

                // The matching student's Online flag is set first. A student already in the online
                // list breaks out early, which skips both the m_BeenOnlineList entry and the log
                // line, so those only happen on the first transition to online.
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
                {
                    if (SysInfoData.m_staticsysinfodata.m_allstulist[i].Person_ID == id)
                    {
                        SysInfoData.m_staticsysinfodata.m_allstulist[i].Online = onlinestatus;

                        if (onlinestatus)
                        {
                            if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Contains(SysInfoData.m_staticsysinfodata.m_allstulist[i]))
                            {
                                break;
                            }
                            SysInfoData.m_staticsysinfodata.m_onlinestulist.Add(SysInfoData.m_staticsysinfodata.m_allstulist[i]);
                            // m_BeenOnlineList keeps each Person_ID once and is never trimmed by
                            // the offline branch. It therefore records everyone who came online at
                            // some point.
                            if (!SysInfoData.m_staticsysinfodata.m_BeenOnlineList.Contains(SysInfoData.m_staticsysinfodata.m_allstulist[i].Person_ID))
                            {
                                SysInfoData.m_staticsysinfodata.m_BeenOnlineList.Add(SysInfoData.m_staticsysinfodata.m_allstulist[i].Person_ID);
                            }
                            InfoLog.write("已重新上线：" + SysInfoData.m_staticsysinfodata.m_allstulist[i].Login_Name, true);
                        }
                        else
                        {
                            // Going offline logs only when the student was actually listed, so a
                            // repeated offline message is silent.
                            if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Contains(SysInfoData.m_staticsysinfodata.m_allstulist[i]))
                            {
                                SysInfoData.m_staticsysinfodata.m_onlinestulist.Remove(SysInfoData.m_staticsysinfodata.m_allstulist[i]);
                                InfoLog.write("已离线：" + SysInfoData.m_staticsysinfodata.m_allstulist[i].Login_Name, true);
                            }
                        }

                        break;
                    }
                }

                // Group rosters hold their own entries. Only the first group that contains the ID
                // gets its flag set and is re-sorted, because isend stops the outer loop after
                // that match.
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_grouplist.Count; i++)
                {
                    bool isend = false;
                    GroupInfo gi = SysInfoData.m_staticsysinfodata.m_grouplist[i];
                    for (int j = 0; j < gi.StuList.Count; j++)
                    {
                        if (gi.StuList[j].Person_ID == id)
                        {
                            gi.StuList[j].Online = onlinestatus;
                            isend = true;
                            gi.StuList.Sort(SortCompareName);
                            break;
                        }
                    }
                    if (isend)
                    {
                        break;
                    }
                }

                SysInfoData.m_staticsysinfodata.m_allstulist.Sort(SortCompareName);

                // Visibility is read here on the calling thread before anything is queued, unlike
                // the pen handlers. This method therefore has to run on the windows' UI thread; on
                // another thread, WPF throws and the catch logs the error.
                if (Visibility.Visible == m_staticmanagewindows.m_classmembershowwindow.Visibility)
                {
                    m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_classmembershowwindow.SetData(true);
                    }));
                }

                if (Visibility.Visible == m_staticmanagewindows.m_PushScreenWindow.Visibility)
                {
                    m_staticmanagewindows.m_PushScreenWindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_PushScreenWindow.SetData(true);
                    }));
                }

                if (Visibility.Visible == m_staticmanagewindows.m_SingleSendWindow.Visibility)
                {
                    m_staticmanagewindows.m_SingleSendWindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_SingleSendWindow.SetData();
                    }));
                }

                // The comments sub-window is created elsewhere and may be null. RefreshOnlineState
                // is called directly, not through a dispatcher.
                if (null != m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow && Visibility.Visible == m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.Visibility)
                {
                    m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.RefreshOnlineState();
                }



                if (Visibility.Visible == m_staticmanagewindows.m_votewindow.Visibility)
                {
                    m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_staticmanagewindows.m_votewindow.AddStulist();
                    }));
                }

                // The configuration flag decides which broadcast view is in use: the Form is
                // tested with Visible, and the WPF window with Visibility. postStudentList is
                // called directly on the current thread.
                if (ObvoTor.SystemConfigInfo.s_bUseForm)
                {
                    if (true == m_staticmanagewindows.m_BroadForm.Visible)
                    {
                        m_staticmanagewindows.m_BroadForm.postStudentList();
                    }
                }
                else
                {
                    if (Visibility.Visible == m_staticmanagewindows.m_BroadWindow.Visibility)
                    {
                        m_staticmanagewindows.m_BroadWindow.postStudentList();
                    }
                }



                // The lock is held through all window notifications above and released here, or
                // in the catch when a step above throws.
                Monitor.Exit(locker);
            }
            catch (Exception ex)
            {
                if (Monitor.IsEntered(locker)) Monitor.Exit(locker);
                InfoLog.write("机器人笔状态转换出错：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Mqtt收到服务端的完整在线列表
        /// </summary>
        /// <param name="json"></param>
        public void UpdateOnLineStuList(string json)
        {
            // Handles a full snapshot in "online_student_list"; each entry must carry "person_id".
            // The lock is held while the student lists change.
            try
            {
                // Without the robot pen or cloud classroom flag, the message replaces the whole
                // online state. For example, with three students on the roster and two IDs in the
                // list, the online list ends with those two and the third is offline. In those two
                // classroom modes, nothing is cleared and listed students are added on top of the
                // current state.
                Monitor.Enter(locker);

                List<JToken> list = JObject.Parse(json)["online_student_list"].ToList();
                if (SysInfoData.m_staticsysinfodata.m_bIsRobotPenClassRoom == false && SysInfoData.m_staticsysinfodata.m_bIsCloudClassRoom == false)
                {
                    InfoLog.write("清空在线列表", true);
                    SysInfoData.m_staticsysinfodata.m_onlinestulist.Clear();
                    foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_allstulist)
                    {
                        stu.Online = false;
                    }
                }

                foreach (JToken j in list)
                {
                    for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
                    {
                        // Each entry is re-parsed from its text. An entry without "person_id"
                        // throws here: students handled before it stay updated, but the sort and
                        // window refreshes are skipped and the catch releases the lock.
                        if (JObject.Parse(j.ToString())["person_id"].ToString().Equals(SysInfoData.m_staticsysinfodata.m_allstulist[i].Person_ID))
                        {
                            // Listed students are set online; when the online list was cleared
                            // above, all other students were set offline there.
                            SysInfoData.m_staticsysinfodata.m_allstulist[i].Online = true;
                            SysInfoData.m_staticsysinfodata.m_onlinestulist.Add(SysInfoData.m_staticsysinfodata.m_allstulist[i]);
                            break;
                        }
                    }
                }

                SysInfoData.m_staticsysinfodata.m_allstulist.Sort(SortCompareName);

                // Unlike GetStuList, the lock is released before the window refreshes.
                Monitor.Exit(locker);

                // Visibility is read on the calling thread, as in GetStuList, so the same
                // UI-thread requirement applies.
                if (Visibility.Visible == m_staticmanagewindows.m_classmembershowwindow.Visibility)
                {
                    m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_classmembershowwindow.SetData(true);
                    }));
                }

                if (Visibility.Visible == m_staticmanagewindows.m_SingleSendWindow.Visibility)
                {
                    m_staticmanagewindows.m_SingleSendWindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_SingleSendWindow.SetData();
                    }));
                }

                if (Visibility.Visible == m_staticmanagewindows.m_PushScreenWindow.Visibility)
                {
                    m_staticmanagewindows.m_PushScreenWindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_PushScreenWindow.SetData(true);
                    }));
                }

                if (null != m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow && Visibility.Visible == m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.Visibility)
                {
                    m_staticmanagewindows.m_AppraiseMainWindow.m_AppraiseCommentsWindow.RefreshOnlineState();
                }

                if (Visibility.Visible == m_staticmanagewindows.m_votewindow.Visibility)
                {
                    m_staticmanagewindows.m_classmembershowwindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_staticmanagewindows.m_votewindow.AddStulist();
                    }));
                }
            }
            catch (Exception ex)
            {
                if (Monitor.IsEntered(locker)) Monitor.Exit(locker);
                InfoLog.write($"Error：{ex.Message}", true);
            }
        }

        /// <summary>
        /// Expects {"switch": "0" or "1"}. Before the flag is read, the push-screen window
        /// re-applies its current screen count with the false option. "0" clears the shared
        /// m_bIsRobberScreen, "1" sets it, and any other value leaves it unchanged. A missing key
        /// is logged.
        /// </summary>
        public void ReceviedScreen_Rob(string json)
        {
            try
            {
                string screen = JObject.Parse(json)["switch"].ToString();
                int screenNum = m_PushScreenWindow.GetScreenType();
                m_PushScreenWindow.ChangeScreenNum(screenNum, false);

                if (screen.Equals("0"))
                {
                    ObviBex.DsUseParam.m_staticuseparam.m_bIsRobberScreen = false;
                }
                else if (screen.Equals("1"))
                {
                    ObviBex.DsUseParam.m_staticuseparam.m_bIsRobberScreen = true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("收到抢投屏消息处理失败：" + ex.Message, true);
            }
        }

        /// <summary>
        /// The value under the key "1" is stored as is as the broadcast mark, which
        /// RemovePCBroadCast later compares with "0". A value of "1" also removes the main window's
        /// BROADCAST entry, but only when a main window exists.
        /// </summary>
        public void ReceviedScreen_BroadCast(string json)
        {
            try
            {
                string screen = JObject.Parse(json)["1"].ToString();
                ObviBex.DsUseParam.m_staticuseparam.m_broadcastmark = screen;

                if (screen.Equals("1") && null != m_staticmanagewindows.m_mainwindow)
                {
                    m_staticmanagewindows.m_mainwindow.ForceRemoveEvent(MiniMizeWindowType.BROADCAST);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                InfoLog.write("收到某端广播关闭消息处理失败：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Hides everything, clears the main window's current function and sets m_listencarefully
        /// back to "1". This requires m_mainwindow to be set.
        /// </summary>
        public void HideAllWindow_CancelListen()
        {
            HideAllWindow();
            m_staticmanagewindows.m_mainwindow.CurrntFun = "";
            SysInfoData.m_staticsysinfodata.m_listencarefully = "1";
        }

        /// <summary>
        /// Same reset as HideAllWindow_CancelListen, but in-class test and tool windows stay open.
        /// </summary>
        public void HideAllWindow_CancelListen1()
        {
            HideAllWindowExceptInClassTest();
            m_staticmanagewindows.m_mainwindow.CurrntFun = "";
            SysInfoData.m_staticsysinfodata.m_listencarefully = "1";
        }

        /// <summary>
        /// Only these four windows are cleared, and each only if it exists. The first three are not
        /// created in InitWindows.
        /// </summary>
        public void ClearAllCef()
        {
            //清除选择题、自定义题cef
            if (null != m_multiChoiceTestWindow)
            {
                m_multiChoiceTestWindow.ClearCEF();
            }
            if (null != m_subquestionWindow)
            {
                m_subquestionWindow.ClearCEF();
            }
            if (null != m_classTestMainWindow)
            {
                m_classTestMainWindow.ClearCEF();
            }
            if (null != m_classPreSubjectToolWindow)
            {
                m_classPreSubjectToolWindow.ClearCEF();
            }
        }

        /// <summary>
        /// Returns a new 24-bit bitmap of the screen that the caller must dispose. It returns null
        /// if a step fails before the bitmap exists. If the copy fails after that, the bitmap is
        /// still returned, possibly blank. For example, a 1920×1080 screen gives rows of 5760 bytes
        /// and 6,220,800 bytes of pixels.
        /// </summary>
        public static System.Drawing.Bitmap GetCurrentScreenBitmap()
        {
            System.Drawing.Bitmap currentScreenBmp = null;

            try
            {
                IntPtr desktophwnd = Win32APIS.GetDC(IntPtr.Zero);//获取DC

                int width = Win32APIS.GetDeviceCaps(desktophwnd, 118);//获取宽度
                int height = Win32APIS.GetDeviceCaps(desktophwnd, 117);//高度

                // The screen DC is only needed for the size query, so it is released before the
                // bitmap is allocated.
                Win32APIS.ReleaseDC(IntPtr.Zero, desktophwnd);
                currentScreenBmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                using (System.Drawing.Graphics memoryImage = System.Drawing.Graphics.FromImage(currentScreenBmp))
                {
                    //拷贝当前屏幕到这个currentScreenBmp里

                    System.Drawing.Graphics s = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
                    // Both HDCs are taken just for BitBlt and released right after it. GDI+
                    // Graphics cannot be used while its HDC is held, and releasing memoryImage
                    // first lets the using block dispose it normally.
                    IntPtr hdcSrc = s.GetHdc();
                    IntPtr hDCDest = memoryImage.GetHdc();
                    BitBlt(hDCDest, 0, 0, width, height, hdcSrc, 0, 0, 0x40CC0020);
                    memoryImage.ReleaseHdc();
                    s.ReleaseHdc();
                    s.Dispose();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("获取全屏失败:" + ex.Message, true);
            }
            return currentScreenBmp;
        }

        /// <summary>
        /// 使用gdi共享图片到BitmapSource
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            // The input bitmap is copied and never disposed, so the caller keeps ownership of it.
            // The copy is encoded as BMP into memory, and OnLoad decodes it fully during EndInit,
            // so disposing the stream afterwards is fine. Freeze makes the result usable from any
            // thread.
            BitmapImage bitmapimage = new BitmapImage();

            using (System.Drawing.Bitmap tempbitmap = new System.Drawing.Bitmap(bitmap))
            {
                using (System.IO.MemoryStream stream = new MemoryStream())
                {
                    tempbitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);

                    bitmapimage.BeginInit();
                    bitmapimage.StreamSource = stream;
                    bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapimage.EndInit();
                    bitmapimage.Freeze();
                }

                return bitmapimage;

            }
        }

        /// <summary>
        /// 保存关联班级到配置文件。
        /// </summary>
        /// <param name="classid"></param>
        /// <param name="isRobotPen"></param>
        public static void SaveTeachingClassID(string classid, bool isRobotPen)
        {
            // Updates the first users element whose person_id matches the current user. It writes
            // classid and a lower-case robotpen value, "true" or "false". The file is saved even
            // when no element matched. A missing file and any load or save error are logged, not
            // thrown.
            try
            {
                string strFolderpath;
                strFolderpath = ObvoTor.SystemConfigInfo.s_AppDataPath;
                if (File.Exists(ObvoTor.SystemConfigInfo.s_ConfigXmlPath))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(ObvoTor.SystemConfigInfo.s_ConfigXmlPath);
                    XmlNodeList nodelist = xmldoc.DocumentElement.GetElementsByTagName("users");
                    foreach (XmlElement element in nodelist)
                    {
                        if (element.GetAttribute("person_id") == ObvoTor.UserInfo.s_person_id)
                        {
                            element.SetAttribute("classid", classid);
                            element.SetAttribute("robotpen", isRobotPen.ToString().ToLower());
                            break;
                        }
                    }
                    xmldoc.Save(ObvoTor.SystemConfigInfo.s_ConfigXmlPath);
                }
                else
                {
                    InfoLog.write("教师端上完课，保存班级ID到配置文件失败，文件不存在，路径：" + ObvoTor.SystemConfigInfo.s_ConfigXmlPath + "。", true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("教师端上完课，保存班级ID到配置文件失败：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 发送课堂阶段变化事件
        /// </summary>
        /// <param name="type"></param>
        public void SendStageChangedEvent(string type)
        {
            // Raises the event synchronously, only when at least one handler is attached. The
            // argument is passed through unchanged.
            if (null != SchoolTeachingStateChangedHandler)
            {
                SchoolTeachingStateChangedHandler(type);
            }
        }

        /// <summary>
        /// A broadcast mark other than "0" (a broadcast is running) triggers the main window's
        /// broadcast button handler on the UI thread, which stops it, and waits for it; the idle
        /// mark "0" is only logged.
        /// </summary>
        public void RemovePCBroadCast()
        {
            // Any mark other than "0", including null, counts as an active broadcast.
            // Dispatcher.Invoke blocks the caller until the button handler has run on the main
            // window's thread.
            if (ObviBex.DsUseParam.m_staticuseparam.m_broadcastmark != "0")
            {
                m_mainwindow.Dispatcher.Invoke(new Action(() =>
                {
                    m_mainwindow.OnClick_ScreenBroadcastBtn(null, null);
                }));
            }
            else
            {
                Trace.WriteLine("在预处理时收到他端关闭广播压屏消息时，当前不是广播状态");
                InfoLog.write("在预处理时收到他端关闭广播压屏消息时，当前不是广播状态", true);
            }
        }
        /// <summary>
        /// 该方法用于点名的时候关闭非自由穿梭状态的窗口。
        /// </summary>
        public void HideInteractionWindow()
        {
            // No null checks here, so InitWindows must have succeeded. Each window is hidden only
            // if visible, and the Form is tested with Visible. The class member window stays open;
            // only its group-setting panel is hidden.
            if (Visibility.Visible == m_votewindow.Visibility)
            {
                m_votewindow.HideWindow();
            }
            if (Visibility.Visible == m_sharepicmainwindow.Visibility)
            {
                m_sharepicmainwindow.HideWindow();
            }
            if (Visibility.Visible == m_questionmainwindow.Visibility)
            {
                m_questionmainwindow.HideWindow();
            }

            if (Visibility.Visible == m_quickRobAnswerWindow.Visibility)
            {
                m_quickRobAnswerWindow.HideWindow();
            }

            if (Visibility.Visible == m_GroupSendWindow.Visibility)
            {
                m_GroupSendWindow.HideWindow();
            }
            if (Visibility.Visible == m_SingleSendWindow.Visibility)
            {
                m_SingleSendWindow.HideWindow();
            }
            if (Visibility.Visible == m_SelectQuestionWindow.Visibility)
            {
                m_SelectQuestionWindow.HideWindow();
            }
            if (m_SelectQuestionForm.Visible == true)
            {
                m_SelectQuestionForm.HideWindow();
            }

            if (Visibility.Visible == m_CollectPicWindow.Visibility)
            {
                m_CollectPicWindow.HideWindow();
            }

            if (Visibility.Visible == m_PenModeWindow.Visibility)
            {
                m_PenModeWindow.HideWindow();
            }

            if (Visibility.Visible == m_classmembershowwindow.Visibility)
            {
                m_classmembershowwindow.HideSetGroupWindow();
            }

            // Ends with the same state reset as the CancelListen methods.
            m_staticmanagewindows.m_mainwindow.CurrntFun = "";
            SysInfoData.m_staticsysinfodata.m_listencarefully = "1";
        }


        /// <summary>
        /// 使窗口显示在屏幕中央
        /// </summary>
        /// <param name="window"></param>
        public void SetWindowShowScreen(Window window)
        {
            try
            {
                // Switching to Normal first lets Left and Top take effect. Setting Maximized
                // afterwards maximizes the window on the monitor it was moved to, the primary
                // screen here. Errors are only logged.
                window.WindowState = WindowState.Normal;
                System.Windows.Forms.Screen sc = System.Windows.Forms.Screen.PrimaryScreen;
                double screen_width = SystemParameters.PrimaryScreenWidth;
                double screen_height = SystemParameters.PrimaryScreenHeight;
                double workarea_width = SystemParameters.VirtualScreenLeft;
                double workarea_height = SystemParameters.VirtualScreenTop;
                window.Left = sc.Bounds.Left;
                window.Top = sc.Bounds.Top;
                window.WindowState = WindowState.Maximized;
            }
            catch (Exception ex)
            {
                InfoLog.write("SetWindowShowScreen方法出错：" + ex.Message, true);
            }

        }


        /// <summary>
        /// Returns null when the file is missing or loading fails. WebP files go through
        /// DSUtil.WebUtil.WebpToImage. Other files are loaded through GDI+, converted from an
        /// HBITMAP, and the HBITMAP is freed with DeleteObject once the BitmapSource has been
        /// created from it.
        /// </summary>
        public BitmapSource LocalPath2BitmapSource(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    BitmapSource bitmapsource;
                    if (IsWebP(path))
                    {
                        bitmapsource = (BitmapSource)DSUtil.WebUtil.WebpToImage(path);
                        return bitmapsource;
                    }
                    else
                    {
                        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(System.Drawing.Image.FromFile(path));
                        IntPtr ip = bitmap.GetHbitmap();

                        bitmapsource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip
                                                                          , IntPtr.Zero
                                                                          , Int32Rect.Empty
                                                                          , BitmapSizeOptions.FromEmptyOptions());

                        DeleteObject(ip);
                        bitmap.Dispose();
                        return bitmapsource;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("LocalPath2BitmapSource方法出错：" + ex.Message + "，堆栈：" + ex.StackTrace, true);
            }
            return null;
        }


        /// <summary>
        /// Reads only the first two bytes and concatenates their decimal values; bytes 82 and 73
        /// give "8273". A file shorter than two bytes throws inside the try and gives false.
        /// </summary>
        public bool IsWebP(string fileName)
        {
            bool isWebp = false;
            if (File.Exists(fileName))
            {
                // Opening the file is outside the try, so a file that exists but cannot be opened
                // throws to the caller. LocalPath2BitmapSource catches that and returns null.
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                try
                {
                    string temp = string.Empty + br.ReadByte().ToString() + br.ReadByte().ToString();
                    if (temp == "8273")
                    {
                        isWebp = true;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (fs != null) fs.Close();
                    if (br != null) br.Close();
                }
            }
            return isWebp;
        }



        /// <summary>
        /// Sent to only one window: the first visible one in this order. For example, if the
        /// collect window and the subjective question window are both visible, only the collect
        /// window hears the check change.
        /// </summary>
        void M_fullscreenpicwindow_FullWin_Checked_EVENT_Handler(bool ischecked, string picname)
        {
            if (Visibility.Visible == m_collectpicmainwindow.Visibility)
            {
                m_collectpicmainwindow.CheckBoxChanged(ischecked, picname);
            }
            else if (Visibility.Visible == m_subjectivequestionwindow.Visibility)
            {
                m_subjectivequestionwindow.CheckBoxChanged(ischecked, picname);
            }
            else if (Visibility.Visible == m_sharepiccollectwindow.Visibility)
            {
                m_sharepiccollectwindow.CheckBoxChanged(ischecked, picname);
            }
            else if (Visibility.Visible == m_subquestionWindow.Visibility)
            {
                m_subquestionWindow.CheckBoxChanged(ischecked, picname);
            }
            else if (Visibility.Visible == m_PaperPenClassSubQuestionWindow.Visibility)
            {
                m_PaperPenClassSubQuestionWindow.CheckBoxChanged(ischecked, picname);
            }
        }

        /// <summary>
        /// Same first-visible routing as the check handler, over a wider set that also includes the
        /// share, explain and sub-explain windows. The direction value is passed through unchanged.
        /// </summary>
        void M_fullscreenpicwindow_FullWin_TurnPage_EVENT_Handler(int dicrect, string picname)
        {
            if (Visibility.Visible == m_collectpicmainwindow.Visibility)
            {
                m_collectpicmainwindow.TurnPage(dicrect, picname);
            }
            else if (Visibility.Visible == m_sharepicmainwindow.Visibility)
            {
                m_sharepicmainwindow.TurnPage(dicrect, picname);
            }
            else if (Visibility.Visible == m_sharepiccollectwindow.Visibility)
            {
                m_sharepiccollectwindow.TurnPage(dicrect, picname);
            }
            else if (Visibility.Visible == m_explainwindow.Visibility)
            {
                m_explainwindow.TurnPage(dicrect, picname);
            }
            else if (Visibility.Visible == m_Subexplainwindow.Visibility)
            {
                m_Subexplainwindow.TurnPage(dicrect, picname);
            }
            else if (Visibility.Visible == m_subjectivequestionwindow.Visibility)
            {
                m_subjectivequestionwindow.TurnPage(dicrect, picname);
            }
            else if (Visibility.Visible == m_subquestionWindow.Visibility)
            {
                m_subquestionWindow.TurnPage(dicrect, picname);
            }
            else if (Visibility.Visible == m_PaperPenClassSubQuestionWindow.Visibility)
            {
                m_PaperPenClassSubQuestionWindow.TurnPage(dicrect, picname);
            }
        }

        /// <summary>
        /// Only the share-picture main window handles deletions; if it is hidden, the request does
        /// nothing.
        /// </summary>
        void M_fullscreenpicwindow_FullWin_Delete_EVENT_Handler(string picname)
        {
            if (Visibility.Visible == m_sharepicmainwindow.Visibility)
            {
                m_sharepicmainwindow.DeletePic(picname);
            }
        }
        /// <summary>
        /// The explain window takes precedence over the sub-explain window; with neither visible,
        /// nothing happens. The like and explain handlers below follow the same order.
        /// </summary>
        void M_fullscreenpicwindow_FullWin_Download_EVENT_Handler(string picname)
        {
            if (Visibility.Visible == m_explainwindow.Visibility)
            {

                m_explainwindow.DownloadPic(picname);
            }
            else if (Visibility.Visible == m_Subexplainwindow.Visibility)
            {
                m_Subexplainwindow.DownloadPic(picname);
            }
        }

        void M_fullscreenpicwindow_FullWin_Like_EVENT_Handler(string picname)
        {
            if (Visibility.Visible == m_explainwindow.Visibility)
            {
                m_explainwindow.ShowLikePerson(picname);
            }
            else if (Visibility.Visible == m_Subexplainwindow.Visibility)
            {
                m_Subexplainwindow.ShowLikePerson(picname);
            }
        }
        /// <summary>
        /// Forwards the explain request for picname to the visible explain window, otherwise to the
        /// sub-explain window.
        /// </summary>
        void M_fullscreenpicwindow_FullWin_Explain_EVENT_Handler(string picname)
        {
            if (Visibility.Visible == m_explainwindow.Visibility)
            {
                m_explainwindow.ExplainPic(picname);
            }
            else if (Visibility.Visible == m_Subexplainwindow.Visibility)
            {
                m_Subexplainwindow.ExplainPic(picname);
            }
        }

        /// <summary>
        /// hwnd值转换窗体对象
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static WindowWrapper SetFormOwer(Window window)
        {
            // Wraps the WPF window's HWND in a WindowWrapper, which can act as the owner of a
            // Form. If the window's handle has not been created yet, Handle is IntPtr.Zero and the
            // wrapper holds that. It returns null only when an exception is logged.
            try
            {
                WindowInteropHelper curhandle = new WindowInteropHelper(window);
                WindowWrapper window1 = new WindowWrapper(curhandle.Handle);
                return window1;
            }
            catch (Exception ex)
            {
                InfoLog.write("SetFormOwer方法异常：" + ex.Message, true);
            }

            return null;
        }
    }
}
