/*
 * Collects comment choices from buttons on the page. Each click appends the button's Tag text to a
 * comma-separated string and asks the appraise main window to play a scale animation on that
 * button within Grid_Comments. Reset empties the string, so callers read m_CommentsString before
 * resetting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RalvaRia.SyreMex.Tool.CommonTools;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages.SingleStudentComments
{
    /// <summary>
    /// CommentsPage.xaml 的交互逻辑
    /// </summary>
    public partial class CommentsPage : Page
    {
        /// <summary>
        /// Accumulated comment tags, each followed by a comma; it starts empty and is public so the
        /// owning window can read it.
        /// </summary>
        public string m_CommentsString;
        public CommentsPage()
        {
            m_CommentsString = "";
            InitializeComponent();
        }

        public void Reset()
        {
            m_CommentsString = "";
        }
        private void onClickComments(object sender, RoutedEventArgs e)
        {
            try
            {
                Button send = (Button)sender;
                // A button without a Tag throws here, and the catch below logs it and leaves the
                // string unchanged.
                string commentstring = send.Tag.ToString();
                // Tags are appended rather than replaced, so clicking "A" then "B" gives "A,B,",
                // and clicking the same button twice adds its tag twice.
                m_CommentsString += commentstring + ",";
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("ForStudentComments", Grid_Comments, send, "scale");
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("展示评论界面异常：" + ex.Message + "|" + ex.StackTrace, true);
            }
        }
    }
}
