/*
 * Shows one card per student or per group, built from shared lists held by
 * DataStatisticsController, and lets the user act on one card or on several at once. The mode flag
 * m_type on the appraise main window chooses the list: 1 uses m_StuList, 2 uses m_GroupList, and
 * nearly every method branches on it. Single-card actions come back through
 * SCI_CommentStudentHandler and go to GiveALike, GiveAlert or the CommentSomeStudentHandler event.
 * Multi-select mode is entered by OnMultiStudentComment and left by OnCancel, and it gathers the
 * Selected cards for the same actions. Selection is stored twice, on the cards and in
 * isSelected/isMultiSelect of the shared items, so a rebuild by SetData or RefreshOnlineState
 * restores it; SelectNum counts the selected cards and keeps the count text and the select-all box
 * in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.StudentAppraise.UserPages
{
    /// <summary>
    /// AllStudentCommentPage.xaml 的交互逻辑
    /// </summary>
    public partial class AllStudentCommentPage : Page
    {
        /// <summary>
        /// stulist and namelist are comma-joined strings of ids and display names in the same
        /// order; for a single card each holds one entry with no comma.
        /// </summary>
        public delegate void CommentSomeStudent(string stulist, string namelist);

        /// <summary>
        /// Raised by a single card's comment action (type 2) and by OnComment with the selected
        /// cards; when nothing has subscribed, both of those requests are dropped.
        /// </summary>
        public event CommentSomeStudent CommentSomeStudentHandler;//弹出留言窗口

        //多选
        public Boolean m_bIsMultiSelect;
        //选择个数
        private int _selectNum;
        /// <summary>
        /// Opaque blue brush used for the active mode tab's text and underline border.
        /// </summary>
        private SolidColorBrush m_SelectCor;
        /// <summary>
        /// Same blue with alpha 0, so the inactive tab's border becomes transparent without a
        /// second colour to keep in sync.
        /// </summary>
        private SolidColorBrush m_UnSelectCor;

        /// <summary>
        /// Number of selected cards; the setter is the only code that refreshes the count text and
        /// the select-all box, so change the count through this property and not through
        /// _selectNum.
        /// </summary>
        public int SelectNum
        {
            get { return _selectNum; }
            set
            {
                _selectNum = value;
                // The text update is marshalled to the UI thread; when m_type is neither 1 nor 2
                // the text is left as it was.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                    {
                        Txt_SelectNum.Text = "已选择 " + _selectNum.ToString() + " 位学生";
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                    {
                        Txt_SelectNum.Text = "已选择 " + _selectNum.ToString() + " 组";
                    }
                }));
                // Keeps the select-all box matching "every card selected": with 5 cards, a count
                // of 5 checks it and a count of 4 unchecks it.
                if (_selectNum == m_stupanel.Children.Count)
                {
                    CheckBox_SelectAll.IsChecked = true;
                }
                else
                {
                    CheckBox_SelectAll.IsChecked = false;
                }
            }
        }

        public AllStudentCommentPage()
        {
            // Both brushes are built once here and reused by ChangeType on every mode switch.
            m_SelectCor = new SolidColorBrush(Color.FromArgb(255, 24, 144, 255));
            m_UnSelectCor = new SolidColorBrush(Color.FromArgb(0, 24, 144, 255));
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds every card from the shared list for the current m_type and puts the page back
        /// into single-select layout. It runs through the panel's dispatcher, so it can be called
        /// from a non-UI thread. It clears m_bIsMultiSelect but not SelectNum or the items'
        /// isSelected/isMultiSelect; the new cards take whatever flags the shared items still hold.
        /// </summary>
        public void SetData()
        {
            m_stupanel.Dispatcher.Invoke(new Action(delegate
            {
                try
                {
                    m_bIsMultiSelect = false;
                    // Clearing first drops the old cards together with their handler
                    // subscriptions, so each shared item ends up with exactly one card.
                    m_stupanel.Children.Clear();
                    //取消全选
                    Btn_MultiStudent.Visibility = Visibility.Visible;
                    Grid_Select.Visibility = Visibility.Collapsed;
                    Panel_Select.Visibility = Visibility.Collapsed;
                    Panel_SwitchType.Visibility = Visibility.Visible;
                    CheckBox_SelectAll.IsChecked = false;

                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                    {
                        // Sorts the shared list in place with SortCompareName, which puts online
                        // students first and then orders by name; every other reader of m_StuList
                        // sees this new order too.
                        DataStatisticsController.m_DataStatisticsController.m_StuList.Sort(SortCompareName);

                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                        {
                            DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];

                            StuCommentsItem stuitem = new StuCommentsItem();
                            stuitem.Stu_Name = item.Stu_Name;
                            stuitem.Stu_User = item.Stu_User;
                            stuitem.OnLine = item.isOnline;
                            stuitem.GetLike_Num = item.GetLike_Num;
                            stuitem.GetAlert_Num = item.GetAlert_Num;
                            stuitem.Total_Score = item.Score_Total;
                            stuitem.Comments = item.Comments_Num;
                            // The multi-select and selection flags are copied from the shared
                            // item, which is how a rebuild keeps the state that
                            // SCI_SelectStudentHandler and OnClick_CheckBox stored there.
                            stuitem.SetStartSelect = item.isMultiSelect;
                            stuitem.Selected = item.isSelected;
                            stuitem.AvatarFileLocalPath = item.AvatarFileLocalPath;
                            stuitem.Margin = new Thickness(5);
                            // These two subscriptions are the only route from a card back to this
                            // page; a card added without them would not update the count or run
                            // any action.
                            stuitem.SelectStudentHandler += new StuCommentsItem.SelectStudent(SCI_SelectStudentHandler);
                            stuitem.CommentStudentHandler += new StuCommentsItem.CommentStudent(SCI_CommentStudentHandler);
                            m_stupanel.Children.Add(stuitem);
                        }
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                    {
                        // Groups are ordered by name alone, because group items carry no online
                        // state.
                        DataStatisticsController.m_DataStatisticsController.m_GroupList.Sort(SortCompareName1);

                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                        {
                            DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];

                            StuCommentsItem stuitem = new StuCommentsItem();
                            // Group cards reuse the student fields. Stu_User holds Group_ID, which
                            // is the id that the selection lookup and the like, alert and comment
                            // calls use in group mode; no online state or avatar is set.
                            stuitem.Stu_Name = item.Group_Name;
                            stuitem.Stu_User = item.Group_ID;
                            stuitem.GetLike_Num = item.GetLike_Num;
                            stuitem.GetAlert_Num = item.GetAlert_Num;
                            stuitem.Total_Score = item.Score_Total;
                            stuitem.Comments = item.Comments_Num;
                            stuitem.SetStartSelect = item.isMultiSelect;
                            stuitem.Selected = item.isSelected;
                            stuitem.Margin = new Thickness(5);
                            stuitem.SelectStudentHandler += new StuCommentsItem.SelectStudent(SCI_SelectStudentHandler);
                            stuitem.CommentStudentHandler += new StuCommentsItem.CommentStudent(SCI_CommentStudentHandler);
                            m_stupanel.Children.Add(stuitem);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed, so a failure partway through leaves the
                    // panel partly filled.
                    DSUtil.InfoLog.write("调用SetData出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
                }
            }));
        }

        //刷新学生数据
        public void RefreshData(string user, int likeNum, int alertNum)
        {
            // Adds likeNum and alertNum to each card whose Stu_User is in the comma-separated user
            // list. It changes only the cards and not the shared items, and it reads m_stupanel
            // without a dispatcher, so it has to run on the UI thread.
            try
            {
                // For example, "a,b" gives ["a","b"]; the ids must not contain commas, because
                // OnComment joins them with the same separator.
                string[] arrUser = user.Split(',');
                int cnt = 0;
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    //获取界面上的Item数据
                    StuCommentsItem item = (StuCommentsItem)m_stupanel.Children[i];

                    // Each card is checked against every id and stops at its first match, so a
                    // card is increased at most once per call.
                    for (int j = 0; j < arrUser.Length; j++)
                    {
                        string userid = arrUser[j];
                        if (item.Stu_User == userid)
                        {
                            cnt++;
                            //更新Item点赞数和警告数
                            item.GetLike_Num += likeNum;
                            item.GetAlert_Num += alertNum;
                            break;
                        }
                    }

                    // Stops scanning once the match count reaches the id count. With "a,b", where
                    // a is card 0 and b is card 3, cards after index 3 are not visited; an id with
                    // no card keeps the loop going to the end.
                    if (cnt >= arrUser.Length)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用RefreshData出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        //刷新在线状态
        public void RefreshOnlineState()
        {
            // Rebuilds the cards with the same steps as SetData but leaves the layout,
            // m_bIsMultiSelect and the select-all box alone, so an open multi-select session keeps
            // its look. The re-sort moves students who are now online to the front.
            this.Dispatcher.Invoke(new Action(delegate
            {
                try
                {
                    // Every card is replaced, and a card's Selected comes back only from the
                    // shared isSelected, so the two have to stay in step before this runs.
                    m_stupanel.Children.Clear();

                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                    {
                        DataStatisticsController.m_DataStatisticsController.m_StuList.Sort(SortCompareName);

                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                        {
                            DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];

                            StuCommentsItem stuitem = new StuCommentsItem();
                            stuitem.Stu_Name = item.Stu_Name;
                            stuitem.Stu_User = item.Stu_User;
                            // The online flag is re-read here; it is what both the dot on the card
                            // and the sort order depend on.
                            stuitem.OnLine = item.isOnline;
                            stuitem.GetLike_Num = item.GetLike_Num;
                            stuitem.GetAlert_Num = item.GetAlert_Num;
                            stuitem.Total_Score = item.Score_Total;
                            stuitem.Comments = item.Comments_Num;
                            stuitem.SetStartSelect = item.isMultiSelect;
                            stuitem.Selected = item.isSelected;
                            stuitem.AvatarFileLocalPath = item.AvatarFileLocalPath;
                            stuitem.Margin = new Thickness(5);
                            stuitem.SelectStudentHandler += new StuCommentsItem.SelectStudent(SCI_SelectStudentHandler);
                            stuitem.CommentStudentHandler += new StuCommentsItem.CommentStudent(SCI_CommentStudentHandler);
                            m_stupanel.Children.Add(stuitem);
                        }
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                    {
                        DataStatisticsController.m_DataStatisticsController.m_GroupList.Sort(SortCompareName1);

                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                        {
                            DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];

                            StuCommentsItem stuitem = new StuCommentsItem();
                            stuitem.Stu_Name = item.Group_Name;
                            stuitem.Stu_User = item.Group_ID;
                            stuitem.GetLike_Num = item.GetLike_Num;
                            stuitem.GetAlert_Num = item.GetAlert_Num;
                            stuitem.Total_Score = item.Score_Total;
                            stuitem.Comments = item.Comments_Num;
                            stuitem.SetStartSelect = item.isMultiSelect;
                            stuitem.Selected = item.isSelected;
                            stuitem.Margin = new Thickness(5);
                            stuitem.SelectStudentHandler += new StuCommentsItem.SelectStudent(SCI_SelectStudentHandler);
                            stuitem.CommentStudentHandler += new StuCommentsItem.CommentStudent(SCI_CommentStudentHandler);
                            m_stupanel.Children.Add(stuitem);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DSUtil.InfoLog.write("调用RefreshOnlineState出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
                }
            }));
        }

        //学生评论点赞
        private void SCI_CommentStudentHandler(int type, string user, String stuname)
        {
            // Handles a card's own action buttons: type 0 gives a like, 1 gives an alert and 2
            // asks for a comment. It is ignored during multi-select, where actions go through
            // OnGiveALike, OnWarn and OnComment over the selected cards instead.
            try
            {
                if (m_bIsMultiSelect == true)
                {
                    return;
                }

                // Any other type value matches no case and does nothing.
                switch (type)
                {
                    case 0:
                        // Wrapping the single id in a list gives the same call shape that the
                        // multi-select path uses.
                        List<String> stulist = new List<String>();
                        stulist.Add(user);
                        ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveALike(stulist);
                        break;
                    case 1:
                        List<String> stulist1 = new List<String>();
                        stulist1.Add(user);
                        ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveAlert(stulist1);
                        break;
                    case 2:
                        // With no subscriber, the comment request is dropped without any message.
                        if (CommentSomeStudentHandler != null)
                        {
                            CommentSomeStudentHandler(user, stuname);
                            return;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                DSUtil.InfoLog.write("调用SCI_CommentStudentHandler出现异常：" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }

        //学生选择
        private void SCI_SelectStudentHandler(int type, String user)
        {
            // Type 1 selects and type 0 deselects; the count is stepped and the matching shared
            // item is updated so a rebuild keeps the choice. Any other type leaves the count
            // unchanged but still writes false to the matching item.
            try
            {
                Boolean selectstate = false;
                if (type == 1)
                {
                    SelectNum++;
                    selectstate = true;
                }
                else if (type == 0)
                {
                    // This guard stops the count going below zero, for example when a deselect
                    // arrives after OnCancel has already reset it to 0.
                    if (SelectNum > 0)
                    {
                        SelectNum--;
                    }
                    selectstate = false;
                }

                // The lookup uses Stu_User in student mode and Group_ID in group mode, the same id
                // each card was given when it was built; only the first match is updated.
                if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                {
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                    {
                        DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];
                        if (item.Stu_User == user)
                        {
                            item.isSelected = selectstate;
                            break;
                        }
                    }
                }
                else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                {
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                    {
                        DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                        if (item.Group_ID == user)
                        {
                            item.isSelected = selectstate;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DSUtil.InfoLog.write("调用SCI_SelectStudentHandler出现异常：" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }

        //多选点击
        private void OnMultiStudentComment(object sender, RoutedEventArgs e)
        {
            // Switches to multi-select: the selection controls appear and the mode switch panel is
            // hidden, so the mode cannot change while a selection is open. isMultiSelect is also
            // set on the shared items so a later rebuild keeps the cards in selection mode.
            try
            {
                m_bIsMultiSelect = true;
                Btn_MultiStudent.Visibility = Visibility.Collapsed;
                Grid_Select.Visibility = Visibility.Visible;
                Panel_Select.Visibility = Visibility.Visible;
                Panel_SwitchType.Visibility = Visibility.Collapsed;

                // The visible cards are switched first and the shared items after, so the page
                // shows selection mode even if the shared-list loop throws.
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    //获取界面上的Item数据
                    StuCommentsItem item = (StuCommentsItem)m_stupanel.Children[i];
                    item.SetStartSelect = true;
                }

                if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                {
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                    {
                        DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];
                        item.isMultiSelect = true;
                    }
                }
                else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                {
                    for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                    {
                        DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                        item.isMultiSelect = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用OnMultiStudentComment出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        //取消
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears every card and every shared item. SelectNum is reset to zero and its
                // checkbox is cleared.
                m_bIsMultiSelect = false;
                Btn_MultiStudent.Visibility = Visibility.Visible;
                Grid_Select.Visibility = Visibility.Collapsed;
                SelectNum = 0;
                // This comes after SelectNum = 0 because the setter checks the box when the panel
                // has no cards (0 equals 0); this line turns it off again.
                CheckBox_SelectAll.IsChecked = false;
                Panel_Select.Visibility = Visibility.Collapsed;
                Panel_SwitchType.Visibility = Visibility.Visible;

                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    //获取界面上的Item数据
                    StuCommentsItem item = (StuCommentsItem)m_stupanel.Children[i];
                    // Each card is cleared here and not rebuilt, so the panel order and card
                    // instances stay the same.
                    item.Selected = false;
                    item.SetStartSelect = false;
                }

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
                        DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                        item.isMultiSelect = false;
                        item.isSelected = false;
                    }
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用OnCancel出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        //点赞
        private void OnGiveALike(object sender, MouseButtonEventArgs e)
        {
            // Collects the Stu_User of every selected card in panel order, starts the animation
            // from the clicked Viewbox and sends the ids to GiveALike. If sender is not a Viewbox
            // the cast throws and the error is logged. If nothing is selected, a modal reminder is
            // shown instead.
            try
            {
                List<String> stulist = new List<String>();
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    //获取界面上的Item数据
                    StuCommentsItem item = (StuCommentsItem)m_stupanel.Children[i];

                    if (item.Selected == true)
                    {
                        stulist.Add(item.Stu_User);
                    }
                }

                // A non-empty list is the only condition; the count shown in SelectNum is not
                // consulted.
                if (stulist.Count > 0)
                {
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("53", Grid_AllStudent, (Viewbox)sender, "TVObjectCenter");
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveALike(stulist);
                }
                else
                {
                    String type = "";
                    // The reminder names students or groups according to m_type; with any other
                    // value the word is left empty.
                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                    {
                        type = "学生";
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                    {
                        type = "小组";
                    }
                    DsAlertWindow alertwindow = new DsAlertWindow("提醒", "您还未选择" + type + "，请先选择" + type + "，再点赞", "确定");
                    // The alert is stored in the shared ManageWindows slot before ShowDialog,
                    // which blocks this handler until the user closes it.
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                    alertwindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用OnGiveALike出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        //警告
        private void OnWarn(object sender, MouseButtonEventArgs e)
        {
            // Works the same way as OnGiveALike, but with its own animation code and with
            // GiveAlert as the target.
            try
            {
                List<String> stulist = new List<String>();
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    //获取界面上的Item数据
                    StuCommentsItem item = (StuCommentsItem)m_stupanel.Children[i];

                    if (item.Selected == true)
                    {
                        stulist.Add(item.Stu_User);
                    }
                }

                if (stulist.Count > 0)
                {
                    // The animation starts before the alert call, the same order used for likes.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("54", Grid_AllStudent, (Viewbox)sender, "TVObjectCenter");
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveAlert(stulist);
                }
                else
                {
                    String type = "";
                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                    {
                        type = "学生";
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                    {
                        type = "小组";
                    }

                    DsAlertWindow alertwindow = new DsAlertWindow("提醒", "您还未选择" + type + "，请先选择" + type + "，再点赞", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                    alertwindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用OnWarn出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        //评论
        private void OnComment(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Builds comma-joined id and name strings from the selected cards. For example,
                // selected cards a (Ann) and b (Bo) give "a,b," and "Ann,Bo," before trimming.
                String stulist = "";
                String namelist = "";
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    StuCommentsItem item = (StuCommentsItem)m_stupanel.Children[i];

                    if (item.Selected == true)
                    {
                        stulist += item.Stu_User + ",";
                        namelist += item.Stu_Name + ",";
                    }
                }

                // An empty id string means no card was selected.
                if (stulist != "")
                {
                    // Removes the single trailing comma; both strings gain one comma per selected
                    // card, so the same trim fits both and gives "a,b" and "Ann,Bo".
                    stulist = stulist.Substring(0, stulist.Length - 1);
                    namelist = namelist.Substring(0, namelist.Length - 1);
                    if (CommentSomeStudentHandler != null)
                        CommentSomeStudentHandler(stulist, namelist);
                }
                else
                {
                    String type = "";
                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                    {
                        type = "学生";
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                    {
                        type = "小组";
                    }

                    DsAlertWindow alertwindow = new DsAlertWindow("提醒", "您还未选择" + type + "，请先选择" + type + "，再点赞", "确定");
                    ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                    alertwindow.ShowDialog();
                }

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用OnComment出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        //全选按钮单击
        private void OnClick_CheckBox(object sender, RoutedEventArgs e)
        {
            // Applies the select-all box state to every card and to every shared item, and sets
            // the count in one step rather than per card. IsChecked.Value throws when the box is
            // in its indeterminate state, and that error is logged.
            try
            {
                Boolean res = CheckBox_SelectAll.IsChecked.Value;
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    ((StuCommentsItem)m_stupanel.Children[i]).Selected = res;
                }
                if (res == true)
                {
                    // Setting the count equal to the card count makes the setter leave the box
                    // checked.
                    SelectNum = m_stupanel.Children.Count;
                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                    {
                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                        {
                            DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];
                            item.isSelected = true;
                        }
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                    {
                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                        {
                            DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                            item.isSelected = true;
                        }
                    }
                }
                else
                {
                    // A count of zero unchecks the box through the setter, unless the panel is
                    // empty.
                    SelectNum = 0;
                    if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 1)
                    {
                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_StuList.Count; i++)
                        {
                            DataStatisticsItem item = DataStatisticsController.m_DataStatisticsController.m_StuList[i];
                            item.isSelected = false;
                        }
                    }
                    else if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type == 2)
                    {
                        for (int i = 0; i < DataStatisticsController.m_DataStatisticsController.m_GroupList.Count; i++)
                        {
                            DataStatisticsGroupItem item = DataStatisticsController.m_DataStatisticsController.m_GroupList[i];
                            item.isSelected = false;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用OnClick_CheckBox出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Orders online items before offline ones and null items before all others; two items with
        /// the same online state compare as equal, so their order is not defined by this comparer.
        /// </summary>
        private int SortCompareOnLine(DataStatisticsItem item1, DataStatisticsItem item2)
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
            if (item1.isOnline == true && item2.isOnline == false)
            {
                return -1;
            }
            else if (item1.isOnline == false && item2.isOnline == true)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Comparer used for students: nulls first, then online before offline, then string.Compare
        /// on Stu_Name, which compares culture-sensitively.
        /// </summary>
        private int SortCompareName(DataStatisticsItem item1, DataStatisticsItem item2)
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
            if (item1.isOnline == true && item2.isOnline == false)
            {
                return -1;
            }
            else if (item1.isOnline == false && item2.isOnline == true)
            {
                return 1;
            }
            return string.Compare(item1.Stu_Name, item2.Stu_Name);
        }

        /// <summary>
        /// Comparer used for groups: nulls first, then string.Compare on Group_Name.
        /// </summary>
        private int SortCompareName1(DataStatisticsGroupItem item1, DataStatisticsGroupItem item2)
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
            return string.Compare(item1.Group_Name, item2.Group_Name);
        }

        /// <summary>
        /// Restyles the two mode tabs and the button texts for the given type, writes a zero count
        /// to the count text, then rebuilds the cards with SetData. SetData builds from m_type on
        /// the main window and not from this argument, so the two have to agree.
        /// </summary>
        public void ChangeType(int type)
        {
            try
            {
                if (type == 1)
                {
                    Txt_Stu.Foreground = m_SelectCor;
                    Bor_Stu.Background = m_SelectCor;

                    // The inactive tab's text goes to opaque black, while its border uses the
                    // transparent brush.
                    Txt_Group.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    Bor_Group.Background = m_UnSelectCor;

                    sure_btn_text.Text = "评价学生";
                    cancel_btn_text.Text = "取消评价";
                    Txt_SelectNum.Text = "已选择 0 位学生";
                }
                else if (type == 2)
                {
                    Txt_Stu.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    Bor_Stu.Background = m_UnSelectCor;

                    Txt_Group.Foreground = m_SelectCor;
                    Bor_Group.Background = m_SelectCor;

                    sure_btn_text.Text = "评价小组";
                    cancel_btn_text.Text = "取消评价";
                    Txt_SelectNum.Text = "已选择 0 组";
                }

                // The rebuild runs last so the new cards appear under the already-restyled header.
                SetData();
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用ChangeType出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// The clicked TextBlock's Tag, "student" or "group", picks the mode. An operation code is
        /// recorded, and m_type on the main window is set. No restyle or rebuild happens here;
        /// ChangeType does that. Any other tag does nothing, and a null Tag throws and is logged.
        /// </summary>
        private void OnMouseDown_SwitchType(object sender, MouseButtonEventArgs e)
        {
            try
            {
                String tag = ((TextBlock)sender).Tag.ToString();

                if (tag == "student")
                {
                    // The sidebar variant of the operation code is used when the main window's
                    // m_SecondMainGrid is visible, and the plain one otherwise.
                    string opercode = ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == Visibility.Visible ? InterationWindow.ENTERINTERATION_STUDENT_SIDEBAR : InterationWindow.ENTERINTERATION_STUDENT;
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(opercode);
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                }
                else if (tag == "group")
                {
                    string opercode = ManageWindows.m_staticmanagewindows.m_mainwindow.m_SecondMainGrid.Visibility == Visibility.Visible ? InterationWindow.ENTERINTERATION_GROUP_SIDEBAR : InterationWindow.ENTERINTERATION_GROUP;
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(opercode);
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 2;
                }
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用OnMouseDown_SwitchType出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Keeps bor_fill exactly as wide as the page after every resize.
                bor_fill.Width = this.ActualWidth;
            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("调用Page_SizeChanged出现异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
    }
}
