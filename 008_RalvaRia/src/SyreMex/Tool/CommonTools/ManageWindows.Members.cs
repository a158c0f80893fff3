using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Tool.CommonTools
{
    internal partial class ManageWindows
    {
        /// <summary>Title and button text of the lesson windows' alert boxes.</summary>
        public static string ms_DialogTitle = "提示";
        public static string ms_IKnow = "我知道了";

        /// <summary>Texts of the subjective-question window's view toggle and title.</summary>
        public string m_FourScreen = "四分屏";
        public string m_GroupList1 = "显示题目";
        public string m_Subjectiveanswer = "主观题作答";

        /// <summary>The drawing boards showing students' pages; blanked together for a batch review.</summary>
        public List<IEasel> m_alleasels = new List<IEasel>();

        /// <summary>The class test's top layer, whose submission-details toggle is reset when a question closes.</summary>
        public ClassTestTopLayer m_classtesttoplayerclasstestwindow = new ClassTestTopLayer();

        /// <summary>The tip asking whether the students' answers are kept; Sure is reset when the question is not shown.</summary>
        public StudentAnswerTestTip m_studentanswertesttip = new StudentAnswerTestTip();

        /// <summary>The open paper-pen info window, if any.</summary>
        public Window m_penpaperinfowindow = null;

        /// <summary>The full-screen media (broadcast) window, if one is open.</summary>
        public Window m_fullscreenmediawindow = null;

        /// <summary>The question last given to the pen pages.</summary>
        public QuestionJson QuestionParameterCXC = null;

        /// <summary>The teaching window (same as m_mainwindow).</summary>
        public TeachingMainWindows m_teachingmainwindows
        {
            get { return m_mainwindow; }
        }

        /// <summary>The class statistics window (same as m_ClassStatisticalWindow).</summary>
        public ClassStatisticalWindow m_ClasstatisticalWindow
        {
            get { return m_ClassStatisticalWindow; }
        }

        /// <summary>Shows the class statistics report for the lesson just uploaded.</summary>
        public void AddPPTStatisticWindow()
        {
            m_ClassStatisticalWindow.ResetCEF();
            m_ClassStatisticalWindow.Show();
            m_ClassStatisticalWindow.Activate();
        }

        /// <summary>Ends the current round on the pen (or answer) devices.</summary>
        public void ClearPen()
        {
            HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
        }

        /// <summary>Ends the current round on the robot pens.</summary>
        public void ClearRobotPen()
        {
            if (HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool != null)
            {
                HandWriteBoardTool.m_HandWriteBoardTool.m_robotPenTool.EndAnswer();
            }
        }

        /// <summary>Starts a new round on the pen devices; type is the PaperPenAnswerTypeEnum number.</summary>
        public void NewPenIssue(string type)
        {
            HandWriteBoardTool.m_HandWriteBoardTool.EndAnswer();
            HandWriteBoardTool.m_HandWriteBoardTool.StartAnswer((PaperPenAnswerTypeEnum)int.Parse(type));
        }
    }

    /// <summary>A drawing board that can show a blank page.</summary>
    public interface IEasel
    {
        void DisplayBlankPage();
    }

    /// <summary>The class test's top layer: the submission-details toggle.</summary>
    public class ClassTestTopLayer
    {
        public CheckBox m_SubmissionDetails = new CheckBox();
    }

    /// <summary>The tip on the students' test answers; Sure holds the teacher's choice.</summary>
    public class StudentAnswerTestTip
    {
        public bool Sure { get; set; }
    }

    public static class WindowToTop
    {
        /// <summary>Brings the window above the others; it keeps its own Topmost setting.</summary>
        public static void ToTop(this Window window)
        {
            bool topmost = window.Topmost;
            window.Topmost = false;
            window.Topmost = true;
            window.Activate();
            window.Topmost = topmost;
        }
    }
}
