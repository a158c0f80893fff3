/*
 * Hosts the appraisal comment screens by swapping Page_Content between two frames that wrap page
 * instances created once in the constructor. SetData("1") shows the all-student page.
 * SetData("2"), also reached when the all-student page raises CommentSomeStudentHandler, logs an
 * operation code and shows the single-student page. The close button sends the single-student
 * results to the appraise main window, clears selection flags in the shared
 * DataStatisticsController lists and hides the window, while Window_Closing cancels any real
 * close, so the same instance and pages are reused.
 */
namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise
{
    using RalvaRia.SyreMex.Data;
    using RalvaRia.SyreMex.Tool.CommonTools;
    using RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages;
    using RalvaRia.ObteRix;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public partial class AppraiseCommentsWindow : Window
    {
        /// <summary>
        /// These frames are the only values put into Page_Content.Content, and the other methods
        /// compare against them by reference to tell which view is showing.
        /// </summary>
        public Frame m_AllStudentFrame;
        public AllStudentCommentPage m_AllStudentPage = new AllStudentCommentPage();
        public Frame m_SingleStudentFrame;
        public SingleStudentCommentsPage m_SingleStudentPage = new SingleStudentCommentsPage();

        public AppraiseCommentsWindow()
        {
            this.InitializeComponent();
            base.Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            this.m_AllStudentFrame = new Frame { Content = this.m_AllStudentPage };
            this.m_SingleStudentFrame = new Frame { Content = this.m_SingleStudentPage };
            this.m_AllStudentPage.CommentSomeStudentHandler += new AllStudentCommentPage.CommentSomeStudent(this.M_AllStudentPage_CommentSomeStudentHandler);
            // The appraise main window is read here, so it must already be assigned; reading it
            // happens before the try in ChangeType, so a failure here is not logged.
            this.ChangeType(ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type);
        }

        public void ChangeType(int type)
        {
            try
            {
                this.m_AllStudentPage.ChangeType(type);
            }
            catch (Exception exception)
            {
                InfoLog.write("【Error】output fail!" + exception.Message + "\n" + exception.StackTrace, true);
            }
        }

        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, and dragging is skipped while maximized.
            if ((e.ButtonState == MouseButtonState.Pressed) && (base.WindowState != WindowState.Maximized))
            {
                base.DragMove();
            }
        }

        private void M_AllStudentPage_CommentSomeStudentHandler(string userlist, string namelist)
        {
            // The joined name list becomes the title and the user list becomes the single-student
            // target.
            this.SetData("2", namelist, userlist);
        }

        public void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Results are sent back only when the single-student view is showing; closing from
                // the all-student view just clears the selections and hides the window.
                if (this.Page_Content.Content == this.m_SingleStudentFrame)
                {
                    // m_type is copied back first, so the branch below clears the list matching
                    // the type the single-student page was opened with.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = this.m_SingleStudentPage.m_type;
                    string user = this.m_SingleStudentPage.m_StuUser;
                    string comments = "";
                    string stars = "";
                    if (this.m_SingleStudentPage.m_CommentsPage.m_CommentsString != "")
                    {
                        // Drops the final character of the collected string; for example, a string
                        // of length 6 keeps its first 5 characters. The empty check is needed
                        // because Substring with length -1 would throw.
                        comments = this.m_SingleStudentPage.m_CommentsPage.m_CommentsString.Substring(0, this.m_SingleStudentPage.m_CommentsPage.m_CommentsString.Length - 1);
                    }
                    if (this.m_SingleStudentPage.m_MedalPage.m_MedalString != "")
                    {
                        stars = this.m_SingleStudentPage.m_MedalPage.m_MedalString.Substring(0, this.m_SingleStudentPage.m_MedalPage.m_MedalString.Length - 1);
                    }
                    // Arguments are the user, the star and mark page counts, the medal string, the
                    // comments, and two zeros.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.RefreshData(user, this.m_SingleStudentPage.m_StarPage.m_Num, this.m_SingleStudentPage.m_MarkPage.m_Num, stars, comments, 0, 0);
                }
                // Type 1 clears the flags on student items and type 2 on group items; any other
                // value leaves both lists unchanged.
                if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                {
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                    {
                        DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];
                        item.isMultiSelect = false;
                        item.isSelected = false;
                    }
                }
                else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                {
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                    {
                        DataStatisticsGroupItem item2 = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                        item2.isMultiSelect = false;
                        item2.isSelected = false;
                    }
                }
                // The selection count is reset to match the cleared flags, and the window is
                // hidden rather than closed so it can be shown again.
                this.m_AllStudentPage.SelectNum = 0;
                base.Hide();
            }
            catch (Exception exception)
            {
                InfoLog.write("【Error】output fail!" + exception.Message + "\n" + exception.StackTrace, true);
            }
        }

        private void OnMouseClickMaxBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                if (base.WindowState != WindowState.Maximized)
                {
                    base.WindowState = WindowState.Maximized;
                    // The button icon switches between two named resources, and the extra toolbar
                    // is shown only while maximized. A missing resource throws and is logged
                    // below.
                    this.m_maxpath.Data = (Geometry)base.FindResource("PenWindowMinPath");
                    this.m_waistToolbar.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    base.WindowState = WindowState.Normal;
                    this.m_maxpath.Data = (Geometry)base.FindResource("PenWindowMaxPath");
                    this.m_waistToolbar.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("【AppraiseCommentsWindow.OnMouseClickMaxBtn】【Error】output fail!" + exception.Message, true);
            }
        }

        private void OnMouseClickMinBtn(object sender, RoutedEventArgs e)
        {
            base.WindowState = WindowState.Minimized;
        }

        public void RefreshOnlineState()
        {
            // Invoke lets this be called from any thread, and the updates run on the UI thread.
            base.Dispatcher.Invoke(delegate {
                try
                {
                    // Online state is updated only while the all-student view is showing.
                    if (this.Page_Content.Content != this.m_AllStudentFrame)
                    {
                        return;
                    }
                    // For each student, only the first item with the same login name takes the
                    // student's Online value; items with no matching student keep their old state.
                    for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_allstulist.Count; i++)
                    {
                        StudentInfo student = SysInfoData.m_staticsysinfodata.m_allstulist[i];
                        for (int j = 0; j < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; j++)
                        {
                            DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[j];
                            if (student.Login_Name == item.Stu_User)
                            {
                                item.isOnline = student.Online;
                                break;
                            }
                        }
                    }
                    this.m_AllStudentPage.RefreshOnlineState();
                }
                catch (Exception exception)
                {
                    InfoLog.write(string.Concat(new object[] { "【AppraiseCommentsWindow.RefreshOnlineState】【Error】output fail!", exception.Message, "\n", exception.StackTrace }), true);
                }
            });
        }

        public void RefreshAllStudentData(string user, int likenum, int alertnum)
        {
            this.m_AllStudentPage.RefreshData(user, likenum, alertnum);
        }

        public void SetData(string type, string title, string user)
        {
            try
            {
                // Only "1" and "2" are handled; any other type string changes nothing.
                if (type == "1")
                {
                    this.Page_Content.Content = this.m_AllStudentFrame;
                    this.Lab_Title.Text = title;
                    this.m_AllStudentPage.SetData();
                }
                else if (type == "2")
                {
                    string s;
                    // The operation code depends on the type and the second main grid. Type 1
                    // gives "100" when the grid is visible, otherwise "99". Any other type gives
                    // "3010" when visible, otherwise "3009".
                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                    {
                        if (ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible)
                        {
                            s = "100";
                        }
                        else
                        {
                            s = "99";
                        }
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible)
                    {
                        s = "3010";
                    }
                    else
                    {
                        s = "3009";
                    }
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(s);
                    this.Page_Content.Content = this.m_SingleStudentFrame;
                    if (title.Contains<char>(','))
                    {
                        // Commas become '、', so "A,B" is shown as "A、B".
                        title = title.Replace(',', '、');
                    }
                    this.Lab_Title.Text = "“" + title;
                    // The page is reset and loaded before the user and type are assigned, and
                    // OnClick_Closebtn reads both back later.
                    this.m_SingleStudentPage.ResetAllPages();
                    this.m_SingleStudentPage.SetData("1");
                    this.m_SingleStudentPage.m_StuUser = user;
                    this.m_SingleStudentPage.m_type = ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("【AppraiseCommentsWindow.SetData】【Error】output fail!" + exception.Message + "\n" + exception.StackTrace, true);
            }
        }

        public void SingleGoToPage(string gotopage)
        {
            try
            {
                // Navigation requests are ignored unless the single-student view is showing.
                if (this.Page_Content.Content == this.m_SingleStudentFrame)
                {
                    this.m_SingleStudentPage.SetData(gotopage);
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("【AppraiseCommentsWindow.SingleGoToPage】【Error】output fail!" + exception.Message, true);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling every close keeps this instance alive, so the window is only ever hidden.
            e.Cancel = true;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Both pages are sized to the window, leaving 50 units of its height out. For
                // example, an 800×600 window gives 800×550 pages.
                this.m_AllStudentPage.Width = base.ActualWidth;
                this.m_AllStudentPage.Height = base.ActualHeight - 50.0;
                this.m_SingleStudentPage.Width = base.ActualWidth;
                this.m_SingleStudentPage.Height = base.ActualHeight - 50.0;
            }
            catch (Exception exception)
            {
                InfoLog.write("【AppraiseCommentsWindow.WindowSizeChange】【Error】output fail!" + exception.Message, true);
            }
        }
    }
}
