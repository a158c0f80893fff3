/*
 * Shows one of four student-appraisal sub-pages (star, mark, medal, comments) inside the
 * Page_Content host, switching between them when the user clicks the matching control. Each
 * sub-page is created once in the constructor and wrapped in its own Frame, so switching back and
 * forth keeps each page's state. Clicks route through SetData, which also hands the current
 * student user to the medal page, and ResetAllPages clears all four pages at once.
 */
using RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages.SingleStudentComments;
using RalvaRia.ObteRix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages
{
    /// <summary>
    /// SingleStudentCommentsPage.xaml 的交互逻辑
    /// </summary>
    public partial class SingleStudentCommentsPage : Page
    {
        /// <summary>
        /// Built once and reused on every switch, so a sub-page keeps whatever was entered in it
        /// until ResetAllPages is called.
        /// </summary>
        private Frame StarFrame;
        private Frame MarkFrame;
        private Frame MedalFrame;
        private Frame CommentsFrame;

        public StarPage m_StarPage;
        public MarkPage m_MarkPage;
        public MedalPage m_MedalPage;
        public CommentsPage m_CommentsPage;

        /// <summary>
        /// Starts empty and is read only when the medal tab is shown, so set it before calling
        /// SetData("medal").
        /// </summary>
        public string m_StuUser;

        public int m_type;

        public SingleStudentCommentsPage()
        {
            m_StuUser = "";
            m_type = 1;

            InitializeComponent();

            m_StarPage = new StarPage();
            m_MarkPage = new MarkPage();
            m_MedalPage = new MedalPage();
            m_CommentsPage = new CommentsPage();

            StarFrame = new Frame()
            {
                Content = this.m_StarPage
            };

            MarkFrame = new Frame()
            {
                Content = this.m_MarkPage
            };

            MedalFrame = new Frame()
            {
                Content = this.m_MedalPage
            };

            CommentsFrame = new Frame()
            {
                Content = this.m_CommentsPage
            };

        }

        /// <summary>
        /// Matches the exact lowercase strings "star", "mark", "medal" and "comments"; any other
        /// string, or null, leaves the current content unchanged. Errors are logged, not rethrown.
        /// </summary>
        public void SetData(string type)
        {
            try
            {
                if (type == "star")
                {
                    Page_Content.Content = StarFrame;
                }
                else if (type == "mark")
                {
                    Page_Content.Content = MarkFrame;
                }
                else if (type == "medal")
                {
                    Page_Content.Content = MedalFrame;
                    // Copied each time the medal tab is chosen, so a changed m_StuUser reaches the
                    // medal page on its next selection. None of the other pages receives the user
                    // here.
                    this.m_MedalPage.m_users = m_StuUser;
                }
                else if (type == "comments")
                {
                    Page_Content.Content = CommentsFrame;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SingleStudentComments SetData Exception " + ex.Message + " " + ex.StackTrace, true);
            }
        }

        private void OnGiveComments(object sender, MouseButtonEventArgs e)
        {
            SetData("comments");
        }

        private void OnGiveMedal(object sender, MouseButtonEventArgs e)
        {
            SetData("medal");
        }

        private void OnGiveMark(object sender, MouseButtonEventArgs e)
        {
            SetData("mark");
        }

        private void OnGiveStar(object sender, MouseButtonEventArgs e)
        {
            SetData("star");
        }

        public void ResetAllPages()
        {
            // The star and mark pages are reset with the argument true, while the medal and
            // comments pages take no argument.
            m_StarPage.Reset(true);
            m_MarkPage.Reset(true);
            m_MedalPage.Reset();
            m_CommentsPage.Reset();
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Keeps bor_fill as wide as the page whenever the page is resized.
                bor_fill.Width = this.ActualWidth;
            }
            catch (Exception ex)
            {
                InfoLog.write("Page_SizeChanged Exception " + ex.Message + " " + ex.StackTrace, true);
            }
        }
    }
}
