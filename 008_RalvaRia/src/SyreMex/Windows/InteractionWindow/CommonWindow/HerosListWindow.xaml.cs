/*
 * Shows a leaderboard window for one question, ranking either single students or groups by their
 * answers. The constructor stores the correct answer and the answer records, and Window_Loaded
 * then calls ReFreshData. In group mode, ReFreshData first calls ManageGroupInfo to build
 * per-group accuracy and average time. Each ReFreshData call puts up to ten entries into three
 * podium text fields and seven herostack labels, storing the user or group ID in each Tag. The
 * like, warn and comment handlers map the clicked control's Tag rank back through GetUserOrGroupId
 * and GetUseName to that ID and name. They then pass these to the shared appraisal window.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>
    /// HerosListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HerosListWindow : Window
    {
        /// <summary>
        /// Correct answer after the constructor's True/False mapping; Window_Loaded passes it to
        /// ReFreshData.
        /// </summary>
        string m_rightans;
        /// <summary>
        /// Selects group ranking over per-student ranking, and picks m_type 2 (group) or 1
        /// (student) on the appraisal window in every click handler.
        /// </summary>
        bool m_isGroupSend;
        /// <summary>
        /// Answer records from the caller; the list reference is stored as given, so later changes
        /// by the caller are seen on the next ReFreshData.
        /// </summary>
        List<HeroInfo> m_allstuinfo;
        /// <summary>
        /// HerosListWindow 构造函数
        /// <param name="rightans">正确答案</param>
        /// <param name="allstuinfo">学生答题信息</param>        
        /// <param name="isgroupSend">是否按组排行</param>        
        /// </summary>
        public HerosListWindow(string rightans, List<HeroInfo> allstuinfo,bool isgroupSend=false)
        {
            m_rightans = "";
            m_allstuinfo = new List<HeroInfo>();
            InitializeComponent();
            try
            {
                // A failure to load the icon is swallowed so the window still opens, just without
                // the custom icon.
                this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception ex)
            {                
            }
            // Maps the literal "True"/"False" to 对/错, because that is the form StuAns is compared
            // against in ReFreshData and ManageGroupInfo; any other answer string is kept
            // unchanged.
            if (rightans == "True")
            {
                rightans = "对";
            }
            else if (rightans == "False")
            {
                rightans = "错";
            }
            m_rightans = rightans;
            m_allstuinfo = allstuinfo;
            m_isGroupSend = isgroupSend;
        }

        /// <summary>
        /// HerosListWindow 视图界面加载调用
        /// <param name="sender">HerosListWindow对象</param>
        /// <param name="e"></param>        
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Fills the board once the window's controls exist.
            ReFreshData(m_rightans);
        }
        /// <summary>
        /// Rebuilds the board for the given answer, which is compared as given: the constructor's
        /// True/False mapping is not applied here.
        /// </summary>
        public void ReFreshData(string rightans)
        {
            // Clearing first keeps entries and visible panels from an earlier call from surviving
            // when the new ranking is shorter.
            ClearSlots();
            if (m_isGroupSend)
            {
                // One GroupScoreInfo per group, with Accuracy and AverageTime already computed.
                var rightAns = this.ManageGroupInfo(rightans);
                IEnumerable<GroupScoreInfo>   rightAns1 = null;
                // Groups with no correct answer (Accuracy 0) are dropped. The rest sort by
                // accuracy, highest first, then by average time, fastest first: 1.0 at 9s, then
                // 0.75 at 8s, then 0.75 at 10.2s.
                rightAns1 = from items in rightAns
                           where items.Accuracy > 0
                           orderby items.Accuracy descending,
                           items.AverageTime
                           select items;
                // On an empty ranking the text fields are cleared, and the loop below then runs
                // zero times. Appraisal panels from an earlier call were already hidden by
                // ClearSlots.
                if (rightAns1 == null|| rightAns1.Count()==0)
                {
                    m_champion.Text = m_second.Text = m_third.Text = "";
                    foreach (System.Windows.Controls.Label label in herostack.Children)
                    {
                        label.Content = "";
                        label.Tag = "";
                    }
                }
                // i is the 1-based rank: ranks 1 to 3 go to the podium text fields and ranks 4 to
                // 10 to the herostack labels.
                int i = 1;
                // Take(10) matches the ten slots: three podium fields plus seven herostack labels.
                foreach (GroupScoreInfo composite in rightAns1.Take(10))
                {
                    switch (i)
                    {
                        case 1:
                            // "#0.#" keeps at most one decimal and drops a trailing zero, so 12.34
                            // shows as "12.3", 7.0 as "7" and 0.04 as "0".
                            m_champion.Text = composite.m_groupInfo.GroupName + Environment.NewLine + composite.AverageTime.ToString("#0.#") + "秒";
                            // The Tag holds the ID that GetUserOrGroupId later returns when rank
                            // tag "0" is clicked.
                            m_champion.Tag = composite.m_groupInfo.GroupID;
                            // Appraisal panels are shown only when the system is not offline;
                            // otherwise they stay as ClearSlots left them.
                            if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                            {
                                Panel_Appraise_first.Visibility = Visibility.Visible;
                            }                           
                            break;
                        case 2:
                            m_second.Text = composite.m_groupInfo.GroupName + Environment.NewLine + composite.AverageTime.ToString("#0.#") + "秒";
                            m_second.Tag = composite.m_groupInfo.GroupID;
                            if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                            {
                                Panel_Appraise_second.Visibility = Visibility.Visible;
                            }                            
                            break;
                        case 3:
                            m_third.Text = composite.m_groupInfo.GroupName + Environment.NewLine + composite.AverageTime.ToString("#0.#") + "秒";
                            m_third.Tag = composite.m_groupInfo.GroupID;
                            if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                            {
                                Panel_Appraise_third.Visibility = Visibility.Visible;
                            }                            
                            break;
                        // Rank i goes to herostack.Children[i - 4], so rank 4 fills label 0 and
                        // rank 10 fills label 6. The two-space separator is what GetUseName splits
                        // on.
                        default:
                            ((Label)herostack.Children[i - 4]).Content = composite.m_groupInfo.GroupName + "  " + composite.AverageTime.ToString("#0.#") + "秒";
                            ((Label)herostack.Children[i - 4]).Tag = composite.m_groupInfo.GroupID;
                            if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                            {
                                // Each list rank from 4 to 10 has its own appraisal panel, and
                                // only the panel for the current rank is made visible.
                                if (i == 4)
                                {
                                    Panel_Appraise_fourth.Visibility = Visibility.Visible;
                                }
                                if (i == 5)
                                {
                                    Panel_Appraise_fifth.Visibility = Visibility.Visible;
                                }
                                if (i == 6)
                                {
                                    Panel_Appraise_sixth.Visibility = Visibility.Visible;
                                }
                                if (i == 7)
                                {
                                    Panel_Appraise_seventh.Visibility = Visibility.Visible;
                                }
                                if (i == 8)
                                {
                                    Panel_Appraise_eighth.Visibility = Visibility.Visible;
                                }
                                if (i == 9)
                                {
                                    Panel_Appraise_ninth.Visibility = Visibility.Visible;
                                }
                                if (i == 10)
                                {
                                    Panel_Appraise_tenth.Visibility = Visibility.Visible;
                                }                                
                            }                            
                            break;
                    }
                    i++;
                }
            }
            else
            {
                // Per-student ranking: only records whose answer equals rightans are kept, sorted
                // by answer time from fastest to slowest.
                IEnumerable<HeroInfo> rightAns = null;
                rightAns = from items in m_allstuinfo
                           where items.StuAns == rightans
                           orderby items.StuAnsTime
                           select items;
                // Same empty-ranking handling as the group branch: the fields end up blank and the
                // loop below does nothing.
                if (rightAns == null || rightAns.Count() == 0)
                {
                    m_champion.Text = m_second.Text = m_third.Text = "";
                    foreach (System.Windows.Controls.Label label in herostack.Children)
                    {
                        label.Content = "";
                        label.Tag = "";
                    }
                }
                int i = 1;
                // Up to ten fastest correct students, in the same slot layout as the group branch.
                foreach (var composite in rightAns.Take(10))
                {
                    switch (i)
                    {
                        case 1:
                            // Same text layout as the group podium (name, line break, seconds),
                            // which GetUseName relies on to cut out the name.
                            m_champion.Text = composite.StuName + Environment.NewLine + composite.StuAnsTime.ToString("#0.#") + "秒";
                            // The student's user value, not the display name, is the ID used by
                            // the like, warn and comment handlers.
                            m_champion.Tag = composite.StuUser;
                            if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                            {
                                Panel_Appraise_first.Visibility = Visibility.Visible;
                            }                            
                            break;
                        case 2:
                            m_second.Text = composite.StuName + Environment.NewLine + composite.StuAnsTime.ToString("#0.#") + "秒";
                            m_second.Tag = composite.StuUser;
                            if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                            {
                                Panel_Appraise_second.Visibility = Visibility.Visible;
                            }                            
                            break;
                        case 3:
                            m_third.Text = composite.StuName + Environment.NewLine + composite.StuAnsTime.ToString("#0.#") + "秒";
                            m_third.Tag = composite.StuUser;
                            if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                            {
                                Panel_Appraise_third.Visibility = Visibility.Visible;
                            }                            
                            break;
                        // Uses the same i - 4 label mapping and two-space separator as the group
                        // branch, with the student user as the Tag.
                        default:
                            ((Label)herostack.Children[i - 4]).Content = composite.StuName + "  " + composite.StuAnsTime.ToString("#0.#") + "秒";
                            ((Label)herostack.Children[i - 4]).Tag = composite.StuUser;
                            if (!ObvoTor.SystemConfigInfo.s_IsOffline)
                            {
                                if (i == 4)
                                {
                                    Panel_Appraise_fourth.Visibility = Visibility.Visible;
                                }
                                if (i == 5)
                                {
                                    Panel_Appraise_fifth.Visibility = Visibility.Visible;
                                }
                                if (i == 6)
                                {
                                    Panel_Appraise_sixth.Visibility = Visibility.Visible;
                                }
                                if (i == 7)
                                {
                                    Panel_Appraise_seventh.Visibility = Visibility.Visible;
                                }
                                if (i == 8)
                                {
                                    Panel_Appraise_eighth.Visibility = Visibility.Visible;
                                }
                                if (i == 9)
                                {
                                    Panel_Appraise_ninth.Visibility = Visibility.Visible;
                                }
                                if (i == 10)
                                {
                                    Panel_Appraise_tenth.Visibility = Visibility.Visible;
                                }                                
                            }                            
                            break;
                    }
                    i++;
                }
            }
        }
        /// <summary>
        /// Empties every podium and herostack slot and hides the appraisal panels as the window
        /// first shows them: podium panels collapsed, list panels hidden.
        /// </summary>
        private void ClearSlots()
        {
            m_champion.Text = m_second.Text = m_third.Text = "";
            // Resetting the Tags to "" means a later lookup on an empty slot yields "" rather than
            // an ID left over from an earlier ranking.
            m_champion.Tag = m_second.Tag = m_third.Tag = "";
            foreach (System.Windows.Controls.Label label in herostack.Children)
            {
                label.Content = "";
                label.Tag = "";
            }
            // Collapsed podium panels take no layout space, while Hidden list panels keep their
            // space so the herostack rows stay aligned.
            Panel_Appraise_first.Visibility = Panel_Appraise_second.Visibility = Panel_Appraise_third.Visibility = Visibility.Collapsed;
            Panel_Appraise_fourth.Visibility = Panel_Appraise_fifth.Visibility = Panel_Appraise_sixth.Visibility = Visibility.Hidden;
            Panel_Appraise_seventh.Visibility = Panel_Appraise_eighth.Visibility = Visibility.Hidden;
            Panel_Appraise_ninth.Visibility = Panel_Appraise_tenth.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// 管理组内成员答题情况
        /// <param name="rightAns">正确答案</param>                
        /// </summary>
        private List<GroupScoreInfo> ManageGroupInfo(string rightans)
        {
            List<GroupScoreInfo> groupList = new List<GroupScoreInfo>();
            try
            {
                foreach (var item in m_allstuinfo)
                {
                    //获取组信息
                    GroupInfo groupInfo = StaticFunctionHelper.GetGroupInfoByUser(item.StuUser);
                    //查找组是否已经存在
                    bool isHaveGroup = false;
                    // Linear search by GroupID; each student either adds to an existing group
                    // entry or, if none matches, creates one below.
                    for (int i = 0; i < groupList.Count; i++)
                    {
                        GroupScoreInfo groupitem = groupList[i];
                        if (groupitem.m_groupInfo.GroupID == groupInfo.GroupID)
                        {
                            isHaveGroup = true;
                            //更新组员答题数

                            groupitem.AnswerStuNum++;
                            // Only correct answers add to the right count and the time total, so
                            // AverageTime covers correct answers only.
                            if (item.StuAns == rightans)
                            {

                                groupitem.RightAnswerStuNum++;
                                groupitem.RightAnswerTimeTotal += item.StuAnsTime;
                            }
                            break;
                        }
                    }
                    if (!isHaveGroup)
                    {
                        // The first member seen creates the group entry, starting its counts from
                        // that member's own answer.
                        GroupScoreInfo newgroup = new GroupScoreInfo();
                        newgroup.AnswerStuNum = 1;
                        newgroup.m_groupInfo = groupInfo;

                        if (item.StuAns == rightans)
                        {
                            newgroup.RightAnswerStuNum = 1;
                            newgroup.RightAnswerTimeTotal = item.StuAnsTime;
                        }
                        else
                        {
                            newgroup.RightAnswerStuNum = 0;
                            newgroup.RightAnswerTimeTotal = 0;
                        }
                        groupList.Add(newgroup);
                    }                    
                }
                // Accuracy and AverageTime are computed only after every record is counted, since
                // both depend on the final totals.
                for (int i = 0; i < groupList.Count; i++)
                {
                    GroupScoreInfo groupitem = groupList[i];
                    // The cast makes this a floating-point division, so 3 right out of 4 gives
                    // 0.75.
                    groupitem.Accuracy = (double)groupitem.RightAnswerStuNum / groupitem.AnswerStuNum;
                    // Groups with no correct answer have Accuracy 0 and are filtered out in
                    // ReFreshData before this value is shown.
                    groupitem.AverageTime = groupitem.RightAnswerTimeTotal / groupitem.RightAnswerStuNum;
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop early, and the list built so far is still returned,
                // possibly without Accuracy and AverageTime filled in.
                InfoLog.write("管理组内成员答题情况：" + ex.Message + "\n" + ex.StackTrace, true);
            }
            return groupList;
        }
        private void OnMouseClickCloseBtn_Close(object sender, RoutedEventArgs e)
        {
            base.Close();
            // Forces a garbage collection right after the window closes.
            GC.Collect();
        }
        // 左键拖动窗体
        private void OnMouseLeftButtonDown_TitleLable(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so it is called only while the button is
            // pressed.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 给赞
        /// </summary>
        private void OnGiveALike(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The sender's type picks the control; only Image and Viewbox senders are mapped, and
            // their Tag carries the rank tag that GetUserOrGroupId reads.
            try
            {
                //获取鼠标点击的控件类型
                Type type = sender.GetType();
                //声明鼠标操作的控件
                FrameworkElement control = null;
                if (type == typeof(Image))
                {
                    control = (Image)sender;
                }
                else if (type == typeof(Viewbox))
                {
                    control = (Viewbox)sender;
                }
                // Plays the like animation from the clicked control on Grid_Animation before the
                // like is sent.
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("like", Grid_Animation, control, "Bottom");
                string rankTag = control.Tag.ToString();
                string id = GetUserOrGroupId(rankTag);
                if (m_isGroupSend)
                {
                    // m_type tells the shared appraisal window whether the ID that follows is a
                    // group (2) or a student (1).
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 2;                    
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                }
                if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    // GiveALike takes a list of IDs, so the single ranked ID is wrapped in a
                    // one-element list.
                    List<string> ids = new List<string>();
                    ids.Add(id);
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveALike(ids);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("排行榜点击赞操作失败" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 给警告
        /// </summary>
        private void OnWarn(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                //获取鼠标点击的控件类型
                Type type = sender.GetType();
                //声明鼠标操作的控件
                FrameworkElement control = null;
                if (type == typeof(Image))
                {
                    control = (Image)sender;
                }
                else if (type == typeof(Viewbox))
                {
                    control = (Viewbox)sender;
                }
                // Same flow as OnGiveALike, but with the warn animation anchored at the top and
                // GiveAlert as the call.
                ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.SetAnimation("warn", Grid_Animation, control, "Top");
                string rankTag = control.Tag.ToString();
                string id = GetUserOrGroupId(rankTag);
                if (m_isGroupSend)
                {
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 2;
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                }
                if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    List<string> ids = new List<string>();
                    ids.Add(id);
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.GiveAlert(ids);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("排行榜点击警告操作失败" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 给评价
        /// </summary>
        private void OnComment(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //获取鼠标点击的控件类型
                Type type = sender.GetType();
                //声明鼠标操作的控件
                FrameworkElement control = null;
                if (type == typeof(Image))
                {
                    control = (Image)sender;
                }
                else if (type == typeof(Viewbox))
                {
                    control = (Viewbox)sender;
                }
                string rankTag = control.Tag.ToString();

                string id = GetUserOrGroupId(rankTag);
                // The display name is read back from the slot's text, while the ID comes from its
                // Tag.
                string name = GetUseName(rankTag);
                if (m_isGroupSend)
                {
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 2;
                }
                else
                {
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.m_type = 1;
                }
                if (ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow != null)
                {
                    // Opens the appraisal comment window for this name and ID, with "heros" as the
                    // source marker.
                    ManageWindows.m_staticmanagewindows.m_AppraiseMainWindow.onShowAppraiseCommentsWindowFormOutside(name, id, "heros");
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("排行榜点击评论操作失败" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 根据点击按键获取学生或组id
        /// </summary>
        private string GetUserOrGroupId(string rankTag)
        {
            try
            {
                string id = "";
                // Rank tags "0", "1" and "2" are the podium slots, whose Tags ReFreshData filled
                // with the ID.
                if (rankTag == "0")
                {
                    id = m_champion.Tag.ToString();
                }
                else if (rankTag == "1")
                {
                    id = m_second.Tag.ToString();
                }
                else if (rankTag == "2")
                {
                    id = m_third.Tag.ToString();
                }
                else
                {
                    // Any other tag is a number n mapped to herostack.Children[n - 4], the same
                    // mapping ReFreshData uses, so tag "5" reads label 1. A non-numeric tag throws
                    // and ends in the catch below.
                    int containernum = Convert.ToInt32(rankTag);
                    id = ((Label)herostack.Children[containernum - 4]).Tag.ToString();
                }
                return id;
            }
            catch(Exception ex)
            {
                // On any failure the method logs the error and returns "".
                InfoLog.write("排行榜获取组id操作失败" + ex.Message + "\n" + ex.StackTrace, true);
            }
            return "";
        }
        private string GetUseName(string rankTag)
        {
            try
            {
                string id = "";
                int t = 0;
                // Podium text is "name", a line break, then the time, so the name is everything
                // before the line break: "Team A\r\n12.3秒" gives "Team A".
                if (rankTag == "0")
                {
                    string txt=m_champion.Text;
                    // In an empty slot IndexOf returns -1, Substring throws, and the catch makes
                    // the method return "".
                    t=txt.IndexOf(Environment.NewLine);
                    id = txt.Substring(0, t);
                }
                else if (rankTag == "1")
                {
                    string txt = m_second.Text;
                    t = txt.IndexOf(Environment.NewLine);
                    id = txt.Substring(0, t);
                }
                else if (rankTag == "2")
                {
                    string txt = m_third.Text;
                    t = txt.IndexOf(Environment.NewLine);
                    id = txt.Substring(0, t);
                }
                else
                {
                    int containernum = Convert.ToInt32(rankTag);
                    var txt= ((Label)herostack.Children[containernum - 4]).Content.ToString();
                    // List labels use "name  time", so the name is the text before the first
                    // two-space run: "Lee  8.5秒" gives "Lee".
                    t=txt.IndexOf("  ");
                    id = txt.Substring(0, t);
                }
                return id;
            }
            catch (Exception ex)
            {
                // Failures are logged and an empty name is returned.
                InfoLog.write("成绩条评价组操作失败" + ex.Message + "\n" + ex.StackTrace, true);
            }
            return "";
        }

    }
}
