/*
 * Drives a WPF ranking window that lists students (mode 1) or groups (mode 2) by evaluation score
 * and relays evaluations over MQTT. The scores live in the shared DataStatisticsController lists.
 * RefreshData adds increments to them, re-sorts, rebuilds the panel through SetData and pushes the
 * changed rows to the teacher topic, while ReceiveData overwrites rows from an incoming JSON
 * snapshot. Likes and alerts from row buttons pass through GiveALike or GiveAlert, which log an
 * operation code, call RefreshData and notify the students' side. A companion
 * AppraiseCommentsWindow is created on first need; its multi-select state blocks mode switching
 * and is cleared when both windows hide.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using Newtonsoft.Json.Linq;


namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise
{
    public partial class AppraiseMainWindow : Window
    {
        /// <summary>
        /// Created on first need by the comment handlers and then reused. Several methods check
        /// both null and visibility before touching its pages, so it can stay null for the life of
        /// this window.
        /// </summary>
        public AppraiseCommentsWindow m_AppraiseCommentsWindow = null;
        /// <summary>
        /// Highlight brush for the active mode tab, fully opaque (alpha 255).
        /// </summary>
        private SolidColorBrush m_SelectCor = new SolidColorBrush(Color.FromArgb(255, 24, 144, 255));
        /// <summary>
        /// Same RGB as the highlight but with alpha 0, so the inactive tab's border turns
        /// transparent rather than changing color.
        /// </summary>
        private SolidColorBrush m_UnSelectCor = new SolidColorBrush(Color.FromArgb(0, 24, 144, 255));
        // 班级1 小组2 默认班级
        private int type = 1;
        /// <summary>
        /// Current mode. Reading it is plain, but assigning it runs the whole switch: guard checks,
        /// tab recoloring, re-sort and panel rebuild. Assigning the value already set still
        /// recolors and rebuilds, so callers such as ResetGroupList can use it to redraw.
        /// </summary>
        public int m_type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return type; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Switching is refused while the comments window shows its all-student page in
                // multi-select, since the selection flags belong to the list of the current mode;
                // HideWindow clears them. Visibility is compared with this window's own, so the
                // block applies only while both windows share the same visibility state.
                if (m_AppraiseCommentsWindow != null && m_AppraiseCommentsWindow.Visibility == this.Visibility
                    && m_AppraiseCommentsWindow.Page_Content.Content == m_AppraiseCommentsWindow.m_AllStudentFrame
                    && m_AppraiseCommentsWindow.m_AllStudentPage.m_bIsMultiSelect)
                {
                    // Re-assigning the current mode during multi-select returns quietly; only a
                    // real change shows the notice.
                    if (type != value)
                    {
                        // The wording is picked from the mode in force before the change, because
                        // the backing field has not been updated yet.
                        string str = m_type == 1 ? "小组评价" : "班级评价";
                        DsAlertWindow alert = new DsAlertWindow("提示", "评价全员模式请" + str + "之后才能切换", "好的");
                        ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                        alert.ShowDialog();

                    }
                    return;
                }
                // A single group whose GroupID is "0" is treated as no grouping being set up, so
                // group mode is refused and type keeps its old value.
                if (value == 2 && Data.SysInfoData.m_staticsysinfodata.m_grouplist.Count == 1 && Data.SysInfoData.m_staticsysinfodata.m_grouplist[0].GroupID == "0")
                {
                    DsAlertWindow alert = new DsAlertWindow("提示", "系统未设置分组信息", "好的");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alert;
                    alert.ShowDialog();
                    return;
                }
                // The backing field changes before the UI work, so everything in the block below
                // that reads m_type already sees the new mode.
                type = value;
                // Dispatcher.Invoke runs the block on the window's UI thread and blocks the caller
                // until it finishes, so the setter can be used from MQTT callbacks or other
                // threads.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    if (value == 1)
                    {
                        Txt_Stu.Foreground = m_SelectCor;
                        Bor_Stu.Background = m_SelectCor;
                        Txt_Group.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                        Bor_Group.Background = m_UnSelectCor;
                    }
                    else if (value == 2)
                    {
                        Txt_Stu.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                        Bor_Stu.Background = m_UnSelectCor;
                        Txt_Group.Foreground = m_SelectCor;
                        Bor_Group.Background = m_SelectCor;
                    }

                    if (m_AppraiseCommentsWindow != null)
                    {
                        m_AppraiseCommentsWindow.ChangeType(value);
                    }
                    // Both lists are re-sorted on every switch because SetData reads them in order
                    // and derives ranks from neighbouring scores; an unsorted list would give
                    // wrong ranks.
                    DataStatisticsController.m_DataStatisticsController.m_StuList.Sort(SortCompareName);
                    DataStatisticsController.m_DataStatisticsController.m_GroupList.Sort(SortCompareName1);
                    SetData(DataStatisticsController.m_DataStatisticsController.m_StuList, DataStatisticsController.m_DataStatisticsController.m_GroupList);
                }));
            }
        }
        #region MainWindow上层的响应事件
        /// <summary>
        /// Loads the XAML, then sets the title bar icon from a fixed resource path. This runs
        /// outside any try, so a malformed path makes the Uri constructor throw from the
        /// constructor itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppraiseMainWindow()
        {
            InitializeComponent();
            ////定义Window标题左上角小Icon相关资源
            Uri iconUri = new Uri(DSUtil.StaticFunctionHelper.s_Teaching_ICon);
            this.Icon = new BitmapImage(iconUri);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is held, and a maximized window is not
            // dragged, hence both checks.
            if (e.ButtonState == MouseButtonState.Pressed && (this.WindowState != System.Windows.WindowState.Maximized))
            {
                DragMove();
            }
        }
        /// <summary>
        /// Rebuilds the whole ranking panel from the given lists, drawing students when m_type is 1
        /// and groups when it is 2; any other mode leaves the panel empty. The lists must already
        /// be in descending score order, because ranks come from comparing each row with the one
        /// before it. Runs on the panel's UI thread; an exception is logged and the panel keeps the
        /// rows added up to that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData(List<DataStatisticsItem> datastulist, List<DataStatisticsGroupItem> grouplist)
        {
            m_stupanel.Dispatcher.Invoke(new Action(delegate {
                try
                {
                    // Clearing first keeps the panel's children in step with the loop index, which
                    // the tie branch relies on when it reads the last added row.
                    m_stupanel.Children.Clear();
                    if (m_type == 1)
                    {
                        for (int i = 0; i < datastulist.Count; i++)
                        {
                            DataStatisticsItem item = datastulist[i];
                            StuAppraiseItem stuitem = new StuAppraiseItem();
                            stuitem.StuName = item.Stu_Name;
                            stuitem.Stu_User = item.Stu_User;
                            stuitem.LikeNum = item.GetLike_Num;
                            stuitem.AlertNum = item.GetAlert_Num;
                            // The score is shown as text, while the int total stays on the data
                            // item for sorting and ranking.
                            stuitem.Score = item.Score_Total.ToString();
                            stuitem.Star_Num = item.Star_Num;
                            stuitem.Mark_Num = item.Mark_Num;
                            stuitem.Medal_String = item.Medal_String;
                            stuitem.Comments_String = item.Comments_String;
                            stuitem.IsShowPhoto = true;
                            // Students show an avatar; GetLocalPhoto falls back to the default
                            // image when the cached file is missing or unusable.
                            stuitem.UserPhoto = GetLocalPhoto(item.AvatarFileLocalPath);
                            // Competition ranking: a row whose score equals the previous row's
                            // copies that row's rank, otherwise it takes its position plus one.
                            // Scores 10, 10, 8, 8, 5 give ranks 1, 1, 3, 3, 5.
                            if (i == 0)
                            {
                                stuitem.Order = 1;
                            }
                            else
                            {
                                if (datastulist[i - 1].Score_Total == item.Score_Total)
                                {
                                    stuitem.Order = ((StuAppraiseItem)m_stupanel.Children[m_stupanel.Children.Count - 1]).Order;
                                }
                                else
                                {
                                    stuitem.Order = i + 1;
                                }
                            }

                            // Each row raises CommentOneStudentHandler for like, alert or comment
                            // clicks. Rows are fresh controls on every rebuild, so the handler is
                            // attached to new objects each time.
                            stuitem.CommentOneStudentHandler += new StuAppraiseItem.CommentOneStudent(SI_CommentOneStudentHandler);
                            m_stupanel.Children.Add(stuitem);
                        }
                    }
                    else if (m_type == 2)
                    {
                        for (int i = 0; i < grouplist.Count; i++)
                        {
                            DataStatisticsGroupItem item = grouplist[i];
                            StuAppraiseItem stuitem = new StuAppraiseItem();
                            // Group rows reuse the student control: the group name fills StuName
                            // and Group_ID goes into Stu_User, so row handlers receive a group id
                            // in group mode.
                            stuitem.StuName = item.Group_Name;
                            stuitem.Stu_User = item.Group_ID;
                            stuitem.LikeNum = item.GetLike_Num;
                            stuitem.AlertNum = item.GetAlert_Num;
                            stuitem.Score = item.Score_Total.ToString();
                            stuitem.Star_Num = item.Star_Num;
                            stuitem.Mark_Num = item.Mark_Num;
                            stuitem.Medal_String = item.Medal_String;
                            stuitem.Comments_String = item.Comments_String;
                            // Groups have no avatar, so the photo area is hidden and no file
                            // lookup is made.
                            stuitem.IsShowPhoto = false;
                            if (i == 0)
                            {
                                stuitem.Order = 1;
                            }
                            else
                            {
                                // Same tie rule as for students, comparing adjacent group totals.
                                if (grouplist[i - 1].Score_Total == item.Score_Total)
                                {
                                    stuitem.Order = ((StuAppraiseItem)m_stupanel.Children[m_stupanel.Children.Count - 1]).Order;
                                }
                                else
                                {
                                    stuitem.Order = i + 1;
                                }
                            }

                            stuitem.CommentOneStudentHandler += new StuAppraiseItem.CommentOneStudent(SI_CommentOneStudentHandler);
                            m_stupanel.Children.Add(stuitem);
                        }
                    }
                }
                catch (Exception ecp)
                {
                    InfoLog.write("——zmdx—— SetData:" + ecp.Message + "\n" + ecp.StackTrace, true);
                }
            }));
        }
        /// <summary>
        /// Dispatches a row button: 0 likes and 1 alerts the single id on the row, 2 opens the
        /// comments window for that row, and other values do nothing. The id is a student user in
        /// mode 1 and a group id in mode 2, since SetData stores either in Stu_User.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SI_CommentOneStudentHandler(int type, StuAppraiseItem sender)
        {
            try
            {
                string stuname = sender.StuName;
                string stu_user = sender.Stu_User;
                switch (type)
                {
                    case 0:// 点赞
                        // GiveALike takes a list so one path serves single rows and multi-select;
                        // here it is a list of one.
                        List<string> stus = new List<string>();
                        stus.Add(stu_user);
                        GiveALike(stus);
                        break;
                    case 1:// 警示
                        List<string> stus1 = new List<string>();
                        stus1.Add(stu_user);
                        GiveAlert(stus1);
                        break;
                    case 2:// 评语                
                        // Window work is marshalled to the UI thread because the comments window
                        // is closed, reloaded and shown here.
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            // When the comments window is already shown and its Page_Content is
                            // not the all-student frame object, it is first closed through its own
                            // close handler, then reloaded below with the new row.
                            if (m_AppraiseCommentsWindow != null && m_AppraiseCommentsWindow.Visibility == this.Visibility
                                && m_AppraiseCommentsWindow.Page_Content != m_AppraiseCommentsWindow.m_AllStudentFrame)
                            {
                                m_AppraiseCommentsWindow.OnClick_Closebtn(null, null);
                            }

                            if (m_AppraiseCommentsWindow == null)
                            {
                                m_AppraiseCommentsWindow = new AppraiseCommentsWindow();
                            }
                            // SetData with "single" loads the row's name and id before Show, so a
                            // newly shown window opens on the right target; a window already
                            // visible is reloaded in place.
                            m_AppraiseCommentsWindow.SetData("single", stuname, sender.Stu_User);
                            if (m_AppraiseCommentsWindow.Visibility != Visibility.Visible)
                            {
                                m_AppraiseCommentsWindow.Show();
                            }
                        }));
                        break;

                }
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx—— SI_CommentOneStudentHandler:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            // The close button hides instead of closing, and Window_Closing cancels real closes,
            // so the window and its data survive until the next show.
            HideWindow();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Window_Init()
        {
            try
            {
                // 构建学生统计列表
                DataStatisticsController.m_DataStatisticsController.InitStus(SysInfoData.m_staticsysinfodata.m_allstulist, SysInfoData.m_staticsysinfodata.m_grouplist);
                // 排序
                DataStatisticsController.m_DataStatisticsController.m_StuList.Sort(SortCompareName);
                DataStatisticsController.m_DataStatisticsController.m_GroupList.Sort(SortCompareName1);
                // SetData draws only the list that belongs to the current mode.
                SetData(DataStatisticsController.m_DataStatisticsController.m_StuList, DataStatisticsController.m_DataStatisticsController.m_GroupList);
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——Window_Init:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetGroupList()
        {
            // Rebuilds the group entries from the latest group list in the shared controller; the
            // student entries stay as they are.
            DataStatisticsController.m_DataStatisticsController.ResetGroupList(SysInfoData.m_staticsysinfodata.m_grouplist);
            // With only the placeholder group, mode 1 is forced; the setter redraws, and the
            // method returns without sorting the groups.
            if (SysInfoData.m_staticsysinfodata.m_grouplist.Count == 1 && SysInfoData.m_staticsysinfodata.m_grouplist[0].GroupID == "0")
            {
                m_type = 1;
                return;
            }
            DataStatisticsController.m_DataStatisticsController.m_GroupList.Sort(SortCompareName1);
            // Group mode is entered whenever real groups exist, after the groups were sorted, and
            // the panel is drawn again.
            m_type = 2;
            SetData(DataStatisticsController.m_DataStatisticsController.m_StuList, DataStatisticsController.m_DataStatisticsController.m_GroupList);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideWindow()
        {
            try
            {
                // Selection cleanup happens only while the comments window is visible; otherwise
                // this window just hides.
                if (m_AppraiseCommentsWindow != null && m_AppraiseCommentsWindow.Visibility == Visibility.Visible)
                {
                    // Multi-select is turned off and the selection flags of every item in the
                    // current mode's list are cleared, so the m_type guard stops blocking and the
                    // next opening starts with nothing selected. The other mode's list is left
                    // untouched.
                    m_AppraiseCommentsWindow.m_AllStudentPage.m_bIsMultiSelect = false;
                    m_AppraiseCommentsWindow.m_AllStudentPage.SelectNum = 0;
                    if (m_type == 1)
                    {
                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                        {
                            DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];
                            item.isMultiSelect = false;
                            item.isSelected = false;
                        }
                    }
                    else if (m_type == 2)
                    {
                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                        {
                            DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                            item.isMultiSelect = false;
                            item.isSelected = false;
                        }
                    }
                    m_AppraiseCommentsWindow.Hide();

                }
                Hide();
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——HideWindow:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }

        }

        #endregion
        #region Interior Method

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Places the window near the right side of the work area. With a 1920x1040 work
                // area and a 400x600 window, Top = (1040-600)/2 = 220 and Left = 1920-480 = 1440,
                // leaving a gap of one fifth of the window width to the edge. ActualWidth and
                // ActualHeight are only known after layout, which is why this runs on Loaded.
                double limitedWidth = SystemParameters.WorkArea.Width;
                double limitedHeight = SystemParameters.WorkArea.Height;
                this.Top = (limitedHeight - (this.ActualHeight)) / 2;
                Left = limitedWidth - this.ActualWidth * 1.2;
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——Window_Loaded:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }
        }

        /// <summary>
        /// Opens the comments window in "all" mode for the current class, creating it on first use.
        /// SetData and Show run only when it is not visible, so a click while it is open leaves its
        /// current page alone. The request on the GetUserListFromCurClass topic is published on
        /// every click, whatever the window's state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void onClick_LeftShow(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_AppraiseCommentsWindow == null)
                {
                    m_AppraiseCommentsWindow = new AppraiseCommentsWindow();
                }
                if (m_AppraiseCommentsWindow.Visibility != Visibility.Visible)
                {
                    string classname = Data.SysInfoData.m_staticsysinfodata.m_currentclassname;
                    m_AppraiseCommentsWindow.SetData("all", classname, "");
                    m_AppraiseCommentsWindow.Show();
                }
                // 发送GetUserListFromCurClass topic指令
                MQTTTool.m_staticmqtttool.SendMsgToTopic("GetUserListFromCurClass", JsonTool.m_staticjsontool.SendStuListRequire());
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——onClick_LeftShow:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }

        }
        // 来自外部的AppraiseCommentsWindow窗口调用
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void onShowAppraiseCommentsWindowFormOutside(string username, string user, string gotoPage = "star")
        {
            // Entry point for other windows: loads the comments window with one target, shows it
            // if hidden, then navigates to gotoPage ("star" when omitted). Unlike
            // onClick_LeftShow, SetData runs even when the window is already visible, replacing
            // its current target.
            try
            {
                if (m_AppraiseCommentsWindow == null)
                {
                    m_AppraiseCommentsWindow = new AppraiseCommentsWindow();
                }
                m_AppraiseCommentsWindow.SetData("single", username, user);
                if (m_AppraiseCommentsWindow.Visibility != Visibility.Visible)
                {
                    m_AppraiseCommentsWindow.Show();

                }
                m_AppraiseCommentsWindow.SingleGoToPage(gotoPage);
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——onShowAppraiseCommentsWindowFormOutside:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }


        }
        /// <summary>
        /// Applies one evaluation as increments to the ids in the comma-separated user string, then
        /// re-sorts, redraws, pushes those rows to the teacher topic and refreshes the comments
        /// window's all-student page if it is showing. Counts are added to, not replaced;
        /// ReceiveData is the replacing path. medalstring and commentsstring are comma-separated
        /// names, with an empty string meaning none. Ids missing from the current mode's list are
        /// skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshData(string user, int starNum, int markNum, string medalstring, string commentsstring, int likenum, int alertnum)
        {
            try
            {
                // -------数据更新---------
                string[] users = user.Split(Convert.ToChar(","));
                // Counts matched ids so the outer loop can stop once each id was found; if any id
                // matches nothing, the whole list is scanned.
                int index = 0;
                // Split once up front; only the part counts are used below, while the raw strings
                // are appended whole.
                string[] medalstrs = medalstring.Split(Convert.ToChar(","));
                string[] commentstrs = commentsstring.Split(Convert.ToChar(","));
                if (m_type == 1) // 班级
                {
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                    {
                        DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];
                        for (int j = 0; j < users.Length; j++)
                        {
                            string stu_user = users[j];
                            if (item.Stu_User == stu_user)
                            {
                                index++;
                                item.Star_Num += starNum;
                                item.Mark_Num += markNum;
                                item.GetLike_Num += likenum;
                                item.GetAlert_Num += alertnum;
                                item.IsChanged = true;
                                // The medal count grows by the number of comma-separated names.
                                // For example, medalstring "A,B" adds 2 to Medal_Num and appends
                                // ",A,B" to Medal_String.
                                if (medalstring != "")
                                {
                                    item.Medal_Num += medalstrs.Length;
                                    item.Medal_String += "," + medalstring;
                                }
                                if (commentsstring != "")
                                {
                                    item.Comments_Num += commentstrs.Length;
                                    item.Comments_String += "," + commentsstring;
                                }
                                // The total is recomputed from its parts rather than incremented:
                                // stars + marks + medals + likes - alerts, and comments do not
                                // score. For example, 3 stars, 1 mark, 2 medals, 4 likes and 1
                                // alert give 3+1+2+4-1 = 9.
                                item.Score_Total = item.Star_Num + item.Mark_Num + item.Medal_Num + item.GetLike_Num - item.GetAlert_Num;
                                // Stops at the first id matching this item, so the item is updated
                                // once even if its id repeats later in users.
                                break;
                            }
                        }
                        if (index >= users.Length)
                        {
                            break;
                        }
                    }
                    // 重新排序
                    DataStatisticsController.m_DataStatisticsController.m_StuList.Sort(SortCompareName);
                    // 刷新 m_type = 1的数据
                    SetData(DataStatisticsController.m_DataStatisticsController.m_StuList, DataStatisticsController.m_DataStatisticsController.m_GroupList);
                    // The split ids are copied into a list for SendMessageToTeacher, which reports
                    // only these ids.
                    List<string> stus = new List<string>();
                    foreach (string stu in users)
                    {
                        stus.Add(stu);
                    }
                    // 立即发送结果给教师
                    SendMessageToTeacher(stus);

                    // The comments window's all-student page receives only the like and alert
                    // changes here; star, mark, medal and comment changes are not passed to it.
                    if (m_AppraiseCommentsWindow != null && m_AppraiseCommentsWindow.Visibility == this.Visibility
                        && m_AppraiseCommentsWindow.Page_Content.Content == m_AppraiseCommentsWindow.m_AllStudentFrame)
                    {
                        m_AppraiseCommentsWindow.RefreshAllStudentData(
                            user, likenum, alertnum
                           );
                    }
                }
                else if (m_type == 2)
                {
                    // In group mode each matched group is updated, and the same increments go to
                    // each of its member students found in m_StuList, so student totals follow
                    // group evaluations.
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                    {
                        DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                        for (int j = 0; j < users.Length; j++)
                        {
                            string stu_user = users[j];
                            if (item.Group_ID == stu_user)
                            {
                                index++;
                                item.Star_Num += starNum;
                                item.Mark_Num += markNum;
                                item.GetLike_Num += likenum;
                                item.GetAlert_Num += alertnum;
                                item.IsChanged = true;
                                if (medalstring != "")
                                {
                                    item.Medal_Num += medalstrs.Length;
                                    item.Medal_String += "," + medalstring;
                                }
                                if (commentsstring != "")
                                {
                                    item.Comments_Num += commentstrs.Length;
                                    item.Comments_String += "," + commentsstring;
                                }
                                item.Score_Total = item.Star_Num + item.Mark_Num + item.Medal_Num + item.GetLike_Num - item.GetAlert_Num;
                                // 更新班级数据
                                for (int k = 0; k < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; k++)
                                {
                                    // For each student, the group's member list is searched; a
                                    // student who belongs to the group gets the increments once,
                                    // then the inner loop breaks.
                                    DataStatisticsItem stu = DataStatisticsController.m_DataStatisticsController.m_StuList[k];
                                    for (int r = 0; r < item.GroupStu_List.Count; r++)
                                    {
                                        DataStatisticsItem stu1 = item.GroupStu_List[r];
                                        if (stu.Stu_User == stu1.Stu_User)
                                        {
                                            stu.Star_Num += starNum;
                                            stu.Mark_Num += markNum;
                                            stu.GetLike_Num += likenum;
                                            stu.GetAlert_Num += alertnum;
                                            if (medalstring != "")
                                            {
                                                stu.Medal_Num += medalstrs.Length;
                                                stu.Medal_String += "," + medalstring;
                                            }
                                            if (commentsstring != "")
                                            {
                                                stu.Comments_Num += commentstrs.Length;
                                                stu.Comments_String += "," + commentsstring;
                                            }
                                            stu.Score_Total = stu.Star_Num + stu.Mark_Num + stu.Medal_Num + stu.GetLike_Num - stu.GetAlert_Num;
                                            break;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        if (index >= users.Length)
                        {
                            break;
                        }
                    }
                    // 重新排序
                    DataStatisticsController.m_DataStatisticsController.m_StuList.Sort(SortCompareName);
                    // Both lists are re-sorted because both were changed.
                    DataStatisticsController.m_DataStatisticsController.m_GroupList.Sort(SortCompareName1);
                    // 刷新数据
                    SetData(DataStatisticsController.m_DataStatisticsController.m_StuList, DataStatisticsController.m_DataStatisticsController.m_GroupList);
                    List<string> stus = new List<string>();
                    foreach (string stu in users)
                    {
                        stus.Add(stu);
                    }
                    // 立即发送结果给教师
                    SendMessageToTeacher(stus);
                    if (m_AppraiseCommentsWindow != null && m_AppraiseCommentsWindow.Visibility == this.Visibility
                        && m_AppraiseCommentsWindow.Page_Content.Content == m_AppraiseCommentsWindow.m_AllStudentFrame)
                    {
                        m_AppraiseCommentsWindow.RefreshAllStudentData(
                            user, likenum, alertnum
                           );
                    }
                }
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——RefreshData:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }

        }
        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int SortFunction(DataStatisticsItem left, DataStatisticsItem right)
        {

            if (left.Score_Total > right.Score_Total)
            {
                return -1;
            }
            else if (left.Score_Total == right.Score_Total)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Adds a floating AnimationUserControl carrying str next to clickui inside container. Its
        /// margins are computed from clickui's position relative to container so that the control
        /// fills a slot about 34 wide and 25 high. "Bottom" puts the slot above the top-right of
        /// clickui, "Top" at its top-right, and "Left" just left of it; any other direction adds it
        /// with default margins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAnimation(string str, Panel container, FrameworkElement clickui, string direction)
        {
            try
            {


                AnimationUserControl ani = new AnimationUserControl();
                ani.SetText = str;
                ani.m_container = container;
                Point pt = clickui.TranslatePoint(new Point(0, 0), container);
                double XWidth = 34, YHeight = 25;
                if (direction == "Bottom") // 点赞
                {
                    // Example: with a 300x200 container and a 20-wide clickui at (100,50), the
                    // margins are left 120, top 25, right 300-100-20-34 = 146 and bottom 150,
                    // which leaves a 34x25 slot ending at the button's top edge.
                    ani.Margin = new Thickness(pt.X + clickui.ActualWidth, pt.Y - YHeight, container.ActualWidth - pt.X - clickui.ActualWidth - XWidth, container.ActualHeight - pt.Y);
                }
                else if (direction == "Top")// 警示
                {
                    ani.Margin = new Thickness(pt.X + clickui.ActualWidth, pt.Y, container.ActualWidth - pt.X - clickui.ActualWidth - XWidth, container.ActualHeight - pt.Y - YHeight);
                }
                else if (direction == "Left") // 勋章
                {
                    // The slot ends at the button's left edge: left = pt.X - 34 and right =
                    // container width - pt.X.
                    ani.Margin = new Thickness(pt.X - XWidth, pt.Y, container.ActualWidth - pt.X, container.ActualHeight - pt.Y - YHeight);
                }
                container.Children.Add(ani);
            }
            catch (Exception ecp)
            {
                InfoLog.write("—zmdx—— SetAnimation:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }
        }
        /// <summary>
        /// Records one like for each id in stus: it logs an operation code, adds 1 to GetLike_Num
        /// through RefreshData, then notifies the students' side. The ids are students or groups
        /// depending on m_type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GiveALike(List<string> stus)
        {
            try
            {
                string log;
                if (m_type == 1)
                {
                    // The operation code depends on the mode and on whether the main window's
                    // m_SecondMainGrid is visible.
                    log = ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible ? DsCodeConst.GiveAlike_Teacher_ClassFun_InMobile : DsCodeConst.GiveAlike_Teacher_ClassFun;
                }
                else
                {
                    log = ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible ? DsCodeConst.GiveAlike_Teacher_GroupFun_InMobile : DsCodeConst.GiveAlike_Teacher_GroupFun;
                }

                DataStatisticsController.m_DataStatisticsController.AddOperCode(log);// 教师点赞
                // The ids are joined with commas for RefreshData: ["a","b"] becomes "a,b," and
                // then "a,b". An empty list makes Substring get length -1 and throw, so nothing is
                // refreshed or sent and the error is logged.
                string users = "";
                for (int i = 0; i < stus.Count; i++)
                {
                    users += stus[i] + ",";
                }
                users = users.Substring(0, users.Length - 1);
                // RefreshData runs before the student message, so the local lists and the teacher
                // topic are updated first; the arguments give likenum 1 and alertnum 0.
                RefreshData(users, 0, 0, "", "", 1, 0);

                SendMessageToStudent(stus, 0, "");
            }
            catch (Exception ecp)
            {
                InfoLog.write("—zmdx——GiveALike_Click:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }


        }
        /// <summary>
        /// Mirror of GiveALike for alerts: alertnum 1 adds an alert, which takes one point off
        /// Score_Total for each id, and the student message uses type 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GiveAlert(List<string> stus)
        {
            try
            {

                string log;
                if (m_type == 1)
                {
                    log = ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible ? DsCodeConst.GiveAlert_Teacher_ClassFun_InMobile : DsCodeConst.GiveAlert_Teacher_ClassFun;
                }
                else
                {
                    log = ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible ? DsCodeConst.GiveAlert_Teacher_GroupFun_InMobile : DsCodeConst.GiveAlert_Teacher_GroupFun;
                }
                DataStatisticsController.m_DataStatisticsController.AddOperCode(log);// 教师警示
                string users = "";
                for (int i = 0; i < stus.Count; i++)
                {
                    users += stus[i] + ",";
                }
                // Same comma join as in GiveALike, with the same empty-list behaviour.
                users = users.Substring(0, users.Length - 1);
                RefreshData(users, 0, 0, "", "", 0, 1);

                SendMessageToStudent(stus, 1, "");

            }
            catch (Exception ecp)
            {
                InfoLog.write("—zmdx——Animation_OnClick:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }


        }

        // 发送消息到学生端
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendMessageToStudent(List<string> stus, int type, string comments)
        {
            // Publishes an appraisal notice on the publishMessageToSection topic. type is the
            // action code from the callers (0 like, 1 alert here). A non-empty comments value is
            // treated as a medal name and turned into its id by searching m_MedalDictionary
            // values; an unknown name yields the default key. The ids go into the first array in
            // mode 1 and the second in mode 2, and the other array stays empty.
            try
            {
                string medalid = "";
                if (comments != "")
                {
                    int id = DataStatisticsController.m_DataStatisticsController.m_MedalDictionary.FirstOrDefault(q => q.Value == comments).Key;
                    medalid = id.ToString();
                }

                JArray stustr = new JArray();
                foreach (string item in stus)
                {
                    stustr.Add(item);
                }
                string json = "";
                if (m_type == 1)
                {

                    json = JsonTool.m_staticjsontool.SendAppraiseMessage(type, m_type, stustr, new Newtonsoft.Json.Linq.JArray(), medalid);
                }
                else if (m_type == 2)
                {
                    json = JsonTool.m_staticjsontool.SendAppraiseMessage(type, m_type, new Newtonsoft.Json.Linq.JArray(), stustr, medalid);
                }
                MQTTTool.m_staticmqtttool.SendMsgToTopic("publishMessageToSection", json);
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——SendMessageToBigScreen:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }
        }

        // 把实时数据推送给教师端
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendMessageToTeacher(List<string> stus, bool isReturn = false)
        {

            // Builds an "Update" JSON message for the TeacherAppRaiseData topic. Its type is 3
            // when isReturn is set and m_type otherwise. Type 1 sends the listed students under
            // "Stus"; type 2 sends the listed groups under "Group" plus their member students
            // under "Stus"; type 3 sends every group and every student. Each entry carries the
            // current totals and its medals and comments as comma-separated ids.
            try
            {
                JObject json_all = new JObject();
                json_all["msgType"] = "Update";
                int ntype = 0;
                if (isReturn) // 返回全员模式
                {
                    ntype = 3;
                }
                else
                {
                    ntype = m_type;
                }
                json_all["type"] = ntype;
                // Counts reported ids so the scan stops once each requested id was found.
                int index = 0;
                if (ntype == 1)
                {
                    Newtonsoft.Json.Linq.JArray arr = new Newtonsoft.Json.Linq.JArray();

                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                    {
                        DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];
                        for (int j = 0; j < stus.Count; j++)
                        {
                            string stu = stus[j];
                            if (item.Stu_User == stu)
                            {
                                JObject json = new JObject();
                                json["userID"] = item.Stu_User;
                                json["score"] = item.Score_Total;
                                json["likenum"] = item.GetLike_Num;
                                json["alertnum"] = item.GetAlert_Num;
                                json["star"] = item.Star_Num;
                                json["mark"] = item.Mark_Num;
                                json["medal"] = item.Medal_Num;
                                json["comment"] = item.Comments_Num;
                                // Medal names are turned back into ids by searching the dictionary
                                // values. For example, names "A,B" with ids 5 and 7 become "5,7,"
                                // and then "5,7" once the trailing comma is cut.
                                string medalids = "";
                                if (item.Medal_String != "")
                                {
                                    string[] medalstrs = item.Medal_String.Split(Convert.ToChar(","));
                                    for (int k = 0; k < medalstrs.Length; k++)
                                    {
                                        int medalid = DataStatisticsController.m_DataStatisticsController.m_MedalDictionary.FirstOrDefault(q => q.Value == medalstrs[k]).Key;
                                        medalids += medalid.ToString() + ",";
                                    }
                                    medalids = medalids.Substring(0, medalids.Length - 1);
                                }
                                json["medalids"] = medalids;
                                string commentids = "";
                                // 传评语id
                                if (item.Comments_String != "")
                                {
                                    // Comment texts map to ids the same way through
                                    // m_CommentsDictionary, so the receiver gets ids instead of
                                    // free text.
                                    string[] commentstrs = item.Comments_String.Split(Convert.ToChar(","));
                                    for (int k = 0; k < commentstrs.Length; k++)
                                    {
                                        int eid = DataStatisticsController.m_DataStatisticsController.m_CommentsDictionary.FirstOrDefault(q => q.Value == commentstrs[k]).Key;
                                        commentids += eid.ToString() + ",";
                                    }
                                    commentids = commentids.Substring(0, commentids.Length - 1);
                                }
                                json["comments"] = commentids;
                                arr.Add(json);
                                index++;
                                break;
                            }
                        }
                        if (index >= stus.Count)
                        {
                            break;
                        }
                    }
                    json_all["Stus"] = arr;
                }
                else if (ntype == 2)
                {
                    Newtonsoft.Json.Linq.JArray arr = new Newtonsoft.Json.Linq.JArray();
                    Newtonsoft.Json.Linq.JArray arr1 = new Newtonsoft.Json.Linq.JArray();
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                    {
                        DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                        for (int j = 0; j < stus.Count; j++)
                        {
                            string stu = stus[j];
                            if (item.Group_ID == stu)
                            {
                                JObject json = new JObject();
                                json["userID"] = item.Group_ID;
                                json["score"] = item.Score_Total;
                                json["likenum"] = item.GetLike_Num;
                                json["alertnum"] = item.GetAlert_Num;
                                json["star"] = item.Star_Num;
                                json["mark"] = item.Mark_Num;
                                json["medal"] = item.Medal_Num;
                                json["comment"] = item.Comments_Num;
                                string medalids = "";
                                if (item.Medal_String != "")
                                {
                                    string[] medalstrs = item.Medal_String.Split(Convert.ToChar(","));
                                    for (int k = 0; k < medalstrs.Length; k++)
                                    {
                                        int medalid = DataStatisticsController.m_DataStatisticsController.m_MedalDictionary.FirstOrDefault(q => q.Value == medalstrs[k]).Key;
                                        medalids += medalid.ToString() + ",";
                                    }
                                    medalids = medalids.Substring(0, medalids.Length - 1);
                                }
                                json["medalids"] = medalids;
                                string commentids = "";
                                // 传评语id
                                if (item.Comments_String != "")
                                {
                                    string[] commentstrs = item.Comments_String.Split(Convert.ToChar(","));
                                    for (int k = 0; k < commentstrs.Length; k++)
                                    {
                                        int eid = DataStatisticsController.m_DataStatisticsController.m_CommentsDictionary.FirstOrDefault(q => q.Value == commentstrs[k]).Key;
                                        commentids += eid.ToString() + ",";
                                    }
                                    commentids = commentids.Substring(0, commentids.Length - 1);
                                }
                                json["comments"] = commentids;

                                arr.Add(json);

                                // Each member of the group is looked up in m_StuList so the
                                // message carries that member's own totals, which RefreshData has
                                // already raised.
                                for (int k = 0; k < item.GroupStu_List.Count; k++)
                                {
                                    DataStatisticsItem stu1 = item.GroupStu_List[k];
                                    for (int l = 0; l < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; l++)
                                    {
                                        DataStatisticsItem stuitem = DataStatisticsController.m_DataStatisticsController.m_StuList[l];
                                        if (stuitem.Stu_User == stu1.Stu_User)
                                        {
                                            JObject jsonTemp = new JObject();
                                            jsonTemp["userID"] = stuitem.Stu_User;
                                            jsonTemp["score"] = stuitem.Score_Total;
                                            jsonTemp["likenum"] = stuitem.GetLike_Num;
                                            jsonTemp["alertnum"] = stuitem.GetAlert_Num;
                                            jsonTemp["star"] = stuitem.Star_Num;
                                            jsonTemp["mark"] = stuitem.Mark_Num;
                                            jsonTemp["medal"] = stuitem.Medal_Num;
                                            jsonTemp["comment"] = stuitem.Comments_Num;
                                            string medalTempids = "";
                                            if (stuitem.Medal_String != "")
                                            {
                                                string[] medalstrs = stuitem.Medal_String.Split(Convert.ToChar(","));
                                                for (int m = 0; m < medalstrs.Length; m++)
                                                {
                                                    int medalid = DataStatisticsController.m_DataStatisticsController.m_MedalDictionary.FirstOrDefault(q => q.Value == medalstrs[m]).Key;
                                                    medalTempids += medalid.ToString() + ",";
                                                }
                                                medalTempids = medalTempids.Substring(0, medalTempids.Length - 1);
                                            }
                                            jsonTemp["medalids"] = medalTempids;
                                            string commentids1 = "";
                                            // 传评语id
                                            if (stuitem.Comments_String != "")
                                            {
                                                string[] commentstrs = stuitem.Comments_String.Split(Convert.ToChar(","));
                                                for (int m = 0; m < commentstrs.Length; m++)
                                                {
                                                    int eid = DataStatisticsController.m_DataStatisticsController.m_CommentsDictionary.FirstOrDefault(q => q.Value == commentstrs[m]).Key;
                                                    commentids1 += eid.ToString() + ",";
                                                }
                                                commentids1 = commentids1.Substring(0, commentids1.Length - 1);
                                            }
                                            jsonTemp["comments"] = commentids1;
                                            arr1.Add(jsonTemp);
                                            break;
                                        }
                                    }
                                }
                                // index counts groups, not students, so the early stop compares it
                                // against the number of requested group ids.
                                index++;
                                break;
                            }
                        }
                        if (index >= stus.Count)
                        {
                            break;
                        }
                    }
                    json_all["Group"] = arr;
                    json_all["Stus"] = arr1;
                }
                else if (ntype == 3) // 返回全员模式
                {
                    // The full snapshot ignores stus: every group and then every student is
                    // serialized in the current list order.
                    Newtonsoft.Json.Linq.JArray arr = new Newtonsoft.Json.Linq.JArray();
                    Newtonsoft.Json.Linq.JArray arr1 = new Newtonsoft.Json.Linq.JArray();
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                    {
                        DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];

                        JObject json = new JObject();
                        json["userID"] = item.Group_ID;
                        json["score"] = item.Score_Total;
                        json["likenum"] = item.GetLike_Num;
                        json["alertnum"] = item.GetAlert_Num;
                        json["star"] = item.Star_Num;
                        json["mark"] = item.Mark_Num;
                        json["medal"] = item.Medal_Num;
                        json["comment"] = item.Comments_Num;
                        string medalids = "";
                        if (item.Medal_String != "")
                        {
                            string[] medalstrs = item.Medal_String.Split(Convert.ToChar(","));
                            for (int k = 0; k < medalstrs.Length; k++)
                            {
                                int medalid = DataStatisticsController.m_DataStatisticsController.m_MedalDictionary.FirstOrDefault(q => q.Value == medalstrs[k]).Key;
                                medalids += medalid.ToString() + ",";
                            }
                            medalids = medalids.Substring(0, medalids.Length - 1);
                        }
                        json["medalids"] = medalids;
                        string commentids = "";
                        // 传评语id
                        if (item.Comments_String != "")
                        {
                            string[] commentstrs = item.Comments_String.Split(Convert.ToChar(","));
                            for (int k = 0; k < commentstrs.Length; k++)
                            {
                                int eid = DataStatisticsController.m_DataStatisticsController.m_CommentsDictionary.FirstOrDefault(q => q.Value == commentstrs[k]).Key;
                                commentids += eid.ToString() + ",";
                            }
                            commentids = commentids.Substring(0, commentids.Length - 1);
                        }
                        json["comments"] = commentids;
                        arr.Add(json);
                    }
                    for (int k = 0; k < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; k++)
                    {
                        DataStatisticsItem stuitem = DataStatisticsController.m_DataStatisticsController.m_StuList[k];

                        JObject jsonTemp = new JObject();
                        jsonTemp["userID"] = stuitem.Stu_User;
                        jsonTemp["score"] = stuitem.Score_Total;
                        jsonTemp["likenum"] = stuitem.GetLike_Num;
                        jsonTemp["alertnum"] = stuitem.GetAlert_Num;
                        jsonTemp["star"] = stuitem.Star_Num;
                        jsonTemp["mark"] = stuitem.Mark_Num;
                        jsonTemp["medal"] = stuitem.Medal_Num;
                        jsonTemp["comment"] = stuitem.Comments_Num;
                        string medalids = "";
                        if (stuitem.Medal_String != "")
                        {
                            string[] medalstrs = stuitem.Medal_String.Split(Convert.ToChar(","));
                            for (int m = 0; m < medalstrs.Length; m++)
                            {
                                int medalid = DataStatisticsController.m_DataStatisticsController.m_MedalDictionary.FirstOrDefault(q => q.Value == medalstrs[m]).Key;
                                medalids += medalid.ToString() + ",";
                            }
                            medalids = medalids.Substring(0, medalids.Length - 1);
                        }
                        jsonTemp["medalids"] = medalids;
                        string commentids1 = "";
                        // 传评语id
                        if (stuitem.Comments_String != "")
                        {
                            string[] commentstrs = stuitem.Comments_String.Split(Convert.ToChar(","));
                            for (int m = 0; m < commentstrs.Length; m++)
                            {
                                int eid = DataStatisticsController.m_DataStatisticsController.m_CommentsDictionary.FirstOrDefault(q => q.Value == commentstrs[m]).Key;
                                commentids1 += eid.ToString() + ",";
                            }
                            commentids1 = commentids1.Substring(0, commentids1.Length - 1);
                        }
                        jsonTemp["comments"] = commentids1;
                        arr1.Add(jsonTemp);
                    }
                    json_all["Group"] = arr;
                    json_all["Stus"] = arr1;

                }

                // JObject.ToString writes the whole object as indented JSON text before
                // publishing.
                MQTTTool.m_staticmqtttool.SendMsgToTopic("TeacherAppRaiseData", json_all.ToString());
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——SendMessageToTeacher:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }
        }
        /// <summary>
        /// Applies a snapshot in the format SendMessageToTeacher produces: values in "Stus", and in
        /// "Group" when type is "2", overwrite the matching items instead of adding to them. Medal
        /// and comment id lists are turned back into names through the dictionaries. Afterwards the
        /// lists are re-sorted, the panel is redrawn and, if the comments window shows its
        /// all-student page, its online state is refreshed. Errors are logged, and items updated
        /// before an error keep their new values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceiveData(string json)
        {
            try
            {
                JObject job = JObject.Parse(json);

                JArray ja = (JArray)job["Stus"];
                // type is read as text, and only "2" triggers the group pass below, so a type "3"
                // snapshot updates students only even though it also carries "Group".
                string type = job["type"].ToString();
                int index = 0;
                for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                {
                    DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];
                    for (int j = 0; j < ja.Count; j++)
                    {
                        JObject jo = (JObject)ja[j];
                        string stu_user = jo["userID"].ToString();
                        if (item.Stu_User == stu_user)
                        {
                            // Score_Total is taken as sent, not recomputed from the parts as
                            // RefreshData does.
                            item.Score_Total = Int32.Parse(jo["score"].ToString());
                            item.GetLike_Num = Int32.Parse(jo["likenum"].ToString());
                            item.GetAlert_Num = Int32.Parse(jo["alertnum"].ToString());
                            item.Star_Num = Int32.Parse(jo["star"].ToString());
                            item.Mark_Num = Int32.Parse(jo["mark"].ToString());
                            item.Medal_Num = Int32.Parse(jo["medal"].ToString());
                            item.Comments_Num = Int32.Parse(jo["comment"].ToString());
                            item.IsChanged = true;
                            string medalids = jo["medalids"].ToString();
                            // Names are rebuilt from scratch: the string is cleared, each id is
                            // parsed and looked up, names are joined with trailing commas and the
                            // last comma is trimmed. A non-numeric id makes Int32.Parse throw,
                            // which ends the whole update.
                            item.Medal_String = "";
                            if (medalids != "")
                            {
                                string[] medalids1 = medalids.Split(Convert.ToChar(","));
                                for (int k = 0; k < medalids1.Length; k++)
                                {
                                    string medalname = "";
                                    DataStatisticsController.m_DataStatisticsController.m_MedalDictionary.TryGetValue(Int32.Parse(medalids1[k]), out medalname);
                                    if (medalname != "")
                                    {
                                        item.Medal_String += medalname + ",";
                                    }
                                }
                                item.Medal_String = item.Medal_String.TrimEnd(Convert.ToChar(","));
                            }
                            string commentids = jo["comments"].ToString();
                            item.Comments_String = "";
                            // 传评语id
                            if (commentids != "")
                            {
                                string[] commentids1 = commentids.Split(Convert.ToChar(","));
                                for (int k = 0; k < commentids1.Length; k++)
                                {
                                    string comment = "";
                                    DataStatisticsController.m_DataStatisticsController.m_CommentsDictionary.TryGetValue(Int32.Parse(commentids1[k]), out comment);
                                    if (comment != "")
                                    {
                                        item.Comments_String += comment + ",";

                                    }
                                }
                                item.Comments_String = item.Comments_String.TrimEnd(Convert.ToChar(","));
                            }
                            // One match per snapshot entry ends the inner loop, and the outer loop
                            // stops once every entry has found its student.
                            index++;
                            break;
                        }
                    }
                    if (index >= ja.Count)
                    {
                        break;
                    }
                }
                // index is reset so the group pass counts only its own matches.
                index = 0;
                if (type == "2")// 小组模式进来的
                {
                    Newtonsoft.Json.Linq.JArray arr = (JArray)job["Group"];
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                    {
                        DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                        for (int j = 0; j < arr.Count; j++)
                        {
                            JObject jo = (JObject)arr[j];
                            string stu_user = jo["userID"].ToString();
                            if (item.Group_ID == stu_user)
                            {
                                item.Score_Total = Int32.Parse(jo["score"].ToString());
                                item.GetLike_Num = Int32.Parse(jo["likenum"].ToString());
                                item.GetAlert_Num = Int32.Parse(jo["alertnum"].ToString());
                                item.Star_Num = Int32.Parse(jo["star"].ToString());
                                item.Mark_Num = Int32.Parse(jo["mark"].ToString());
                                item.Medal_Num = Int32.Parse(jo["medal"].ToString());
                                item.Comments_Num = Int32.Parse(jo["comment"].ToString());
                                item.IsChanged = true;
                                string medalids = jo["medalids"].ToString();
                                item.Medal_String = "";
                                if (medalids != "")
                                {
                                    string[] medalids1 = medalids.Split(Convert.ToChar(","));
                                    for (int k = 0; k < medalids1.Length; k++)
                                    {
                                        string medalname = "";
                                        DataStatisticsController.m_DataStatisticsController.m_MedalDictionary.TryGetValue(Int32.Parse(medalids1[k]), out medalname);
                                        if (medalname != "")
                                        {
                                            item.Medal_String += medalname + ",";
                                        }
                                    }
                                    item.Medal_String = item.Medal_String.TrimEnd(Convert.ToChar(","));
                                }
                                string commentids = jo["comments"].ToString();
                                item.Comments_String = "";
                                // 传评语id
                                if (commentids != "")
                                {
                                    string[] commentids1 = commentids.Split(Convert.ToChar(","));
                                    for (int k = 0; k < commentids1.Length; k++)
                                    {
                                        string comment = "";
                                        DataStatisticsController.m_DataStatisticsController.m_CommentsDictionary.TryGetValue(Int32.Parse(commentids1[k]), out comment);
                                        if (comment != "")
                                        {
                                            item.Comments_String += comment + ",";
                                        }
                                    }
                                    item.Comments_String = item.Comments_String.TrimEnd(Convert.ToChar(","));
                                }
                                index++;
                                break;
                            }
                        }
                        if (index >= arr.Count)
                        {
                            break;
                        }
                    }
                }
                // Re-sorting is needed here because overwritten totals can change the order, and
                // SetData ranks rows by adjacent scores.
                DataStatisticsController.m_DataStatisticsController.m_StuList.Sort(SortCompareName);
                DataStatisticsController.m_DataStatisticsController.m_GroupList.Sort(SortCompareName1);
                SetData(DataStatisticsController.m_DataStatisticsController.m_StuList, DataStatisticsController.m_DataStatisticsController.m_GroupList);
                // The comments window check runs on the UI thread; SetData above has already
                // marshalled its own work.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    if (m_AppraiseCommentsWindow != null && m_AppraiseCommentsWindow.Visibility == this.Visibility
                        && m_AppraiseCommentsWindow.Page_Content.Content == m_AppraiseCommentsWindow.m_AllStudentFrame)
                    {
                        m_AppraiseCommentsWindow.m_AllStudentPage.RefreshOnlineState();
                    }
                }));
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——ReceiveData:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }
        }
        /// <summary>
        /// Comparison for List.Sort: higher score first, and for equal scores names in ascending
        /// order by the culture-sensitive string.Compare. For example, scores 5 and 8 put 8 first,
        /// and two 5s are ordered by name. A null item sorts before a non-null one. List.Sort is
        /// not stable, so only items with equal names can land in either order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int SortCompareName(DataStatisticsItem item1, DataStatisticsItem item2) // 降序
        {
            if (item1 == null && item2 == null)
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
            if (item1.Score_Total > item2.Score_Total)
            {
                return -1;
            }
            else if (item1.Score_Total < item2.Score_Total)
            {
                return 1;
            }
            else
            {
                return string.Compare(item1.Stu_Name, item2.Stu_Name);
            }
        }
        /// <summary>
        /// Same ordering for groups, with Group_Name breaking ties in score.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int SortCompareName1(DataStatisticsGroupItem item1, DataStatisticsGroupItem item2) // 降序
        {
            if (item1 == null && item2 == null)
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
            if (item1.Score_Total > item2.Score_Total)
            {
                return -1;
            }
            else if (item1.Score_Total < item2.Score_Total)
            {
                return 1;
            }
            else
            {
                return string.Compare(item1.Group_Name, item2.Group_Name);
            }
        }
        /// <summary>
        /// Handles clicks on the mode tabs; the Tag of the sender chooses the mode. The operation
        /// code is logged before m_type is assigned, so it is recorded even when the setter refuses
        /// the switch. A sender that is not a TextBlock throws on the cast, and the error is
        /// logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnMouseDown_SwitchType(object sender, MouseButtonEventArgs e) // 切换类型
        {
            try
            {
                string type = ((TextBlock)sender).Tag.ToString();
                if (type == "Stu")
                {
                    string log = ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible ? DsCodeConst.SwitchStuMethod_Mobile : DsCodeConst.SwitchStuMethod;
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(log);// 切换为按学生评价
                    m_type = 1;

                }
                else if (type == "Group")
                {
                    string log = ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == System.Windows.Visibility.Visible ? DsCodeConst.SwitchGroupMethod_Mobile : DsCodeConst.SwitchGroupMethod;
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(log);// 切换为按小组评价
                    m_type = 2;
                }
            }
            catch (Exception ecp)
            {
                InfoLog.write("——zmdx——OnMouseDown_SwitchType:" + ecp.Message + "\n" + ecp.StackTrace, true);
            }

        }
        /// <summary>
        /// Cancelling every close request keeps this instance alive for reuse; the title close
        /// button goes through HideWindow instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }
        #endregion

        /// <summary>
        /// Returns the avatar path only when it names an existing file with no file beside it of
        /// the same name plus ".gif" or ".swf". In every other case, including any exception, it
        /// returns the default avatar path. For example, "a.png" is used only if "a.png" exists and
        /// neither "a.png.gif" nor "a.png.swf" does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetLocalPhoto(string userphoto)
        {
            string defaulturl = StaticFunctionHelper.s_Teaching_AvatarDef;
            try
            {
                if (!string.IsNullOrEmpty(userphoto))
                {
                    if (File.Exists(userphoto))
                    {
                        if ((!File.Exists(userphoto + ".gif")) && (!File.Exists(userphoto + ".swf")))
                        {

                            return userphoto;
                        }
                        else
                        {
                            return defaulturl;
                        }
                    }
                    else
                    {
                        return defaulturl;
                    }
                }
                else
                {
                    return defaulturl;
                }
            }
            catch(Exception ecp)
            {
                InfoLog.write("GetLocalPhoto ec:" + ecp.Message + "\n" + ecp.StackTrace, true);
                return defaulturl;
            }
        }
    }

}
