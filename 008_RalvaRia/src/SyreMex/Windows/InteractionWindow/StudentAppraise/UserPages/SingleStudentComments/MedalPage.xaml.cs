/*
 * Lets the user award medals by clicking images. Each click appends the image's Tag to a
 * comma-separated string, asks the appraise main window to play a scale animation within
 * Grid_Medal, and sends the medal tag to the recipients listed in m_users. Reset clears only the
 * medal string.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using RalvaRia.SyreMex.Tool.CommonTools;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages.SingleStudentComments
{
    /// <summary>
    /// MedalPage.xaml 的交互逻辑
    /// </summary>
    public partial class MedalPage : Page
    {
        public string m_MedalString;

        /// <summary>
        /// Comma-separated recipients, set from outside; it starts empty, and Reset leaves it as it
        /// is.
        /// </summary>
        public string m_users;
        public MedalPage()
        {
            m_MedalString = "";
            m_users = "";
            InitializeComponent();
        }
        public void Reset()
        {
            m_MedalString = "";
        }
        private void onClickMedal(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image send = (Image)sender;
                string medalString = send.Tag.ToString();
                m_MedalString += medalString + ",";

                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("ForStudentComments", Grid_Medal, send, "scale");

                List<string> selectedusers = new List<string>();
                // Split keeps empty entries, so an empty m_users gives a list holding one empty
                // string, and "a,b," gives "a", "b" and an empty entry.
                string[] users = m_users.Split(',');
                for (int i = 0; i < users.Length; i++)
                {
                    selectedusers.Add(users[i]);
                }
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SendMessageToStudent(selectedusers, 2, medalString);
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("展示星级完成：" + ex.Message + "|" + ex.StackTrace, true);
            }
        }
    }
}
