/*
 * Shows the students in a panel of tiles, lets the user pick online ones, and hands the picked set
 * to a subscriber of SelectStudentHandler. AddStudents rebuilds the tiles from a private copy of
 * the shared all-students list. SetData refreshes online flags and rewrites the existing tiles in
 * place by index, so both rely on m_AllStudentList and the panel children staying in the same
 * sorted order. Tile clicks and the select-all box keep each tile's check state and the matching
 * IsChecked flag in m_AllStudentList in step. Closing is cancelled, so the window is only hidden
 * and shown again.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend
{
    /// <summary>
    /// SingleSendWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SingleSendWindow : Window
    {
        /// <summary>
        /// Lock object taken only by SetData around its tile loop; no other method in this class
        /// locks on it.
        /// </summary>
        private object obj = new object();
        /// <summary>
        /// 选择指定学生
        /// </summary>
        /// <param name="stulist"></param>
        public delegate void SelectStudent(List<StudentInfo> stulist);
        /// <summary>
        /// Raised by OnClick_Send with m_SelectList itself, and that same list instance is cleared
        /// and refilled on the next send, so a subscriber that keeps the reference will see it
        /// change.
        /// </summary>
        public event SelectStudent SelectStudentHandler;

        /// <summary>
        /// 关闭对话框事件
        /// </summary>
        public delegate void SingleSendWindowClose();
        /// <summary>
        /// Raised only by the close button, just before the window hides; a successful send hides
        /// the window without raising it.
        /// </summary>
        public event SingleSendWindowClose SingleSendWindowCloseHandler;

        /// <summary>
        /// 被选中的学生
        /// </summary>
        private List<StudentInfo> m_SelectList = new List<StudentInfo>();
        /// <summary>
        /// 所有学生列表
        /// </summary>
        private List<StudentInfo> m_AllStudentList = new List<StudentInfo>();

        #region 构造函数和属性
        public SingleSendWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backing value for SelectNum, which nothing in this class sets.
        /// </summary>
        private int _selectNum;
        public int SelectNum
        {
            get
            {
                return _selectNum;
            }
            // Clamps negatives to zero and ticks select-all once the count reaches the number of
            // online students in the shared data. With 3 online, a value of 5 ticks it and 2
            // clears it. With nobody online it always clears it.
            set
            {
                try
                {
                    _selectNum = value;
                    if (_selectNum < 0)
                    {
                        _selectNum = 0;
                    }
                    if (_selectNum >= SysInfoData.m_staticsysinfodata.m_onlinestulist.Count && SysInfoData.m_staticsysinfodata.m_onlinestulist.Count != 0)
                    {
                        CheckBox_SelectAll.IsChecked = true;
                    }
                    else
                    {
                        CheckBox_SelectAll.IsChecked = false;
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("SingleSendWindow::SelectNum::" + ex.Message, true);
                }
            }
        }

        #endregion

        #region 重写窗体基本属性

        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove requires the left button to be down, and a maximized window is not
                // dragged.
                if (e.ButtonState == MouseButtonState.Pressed && WindowState != WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SingleSendWindow::OnMouseLeftButtonDown_Titlelab::" + ex.Message, true);
            }
        }
        /// <summary>
        /// 重写窗体 Closing 事件
        /// </summary>
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled, so the instance survives and HideWindow is the
            // only way this class takes it off screen.
            e.Cancel = true;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 设置学生
        /// <summary>
        /// 添加学生到列表
        /// </summary>
        public void AddStudents()
        {
            // Queued at Background priority, so this call returns before the panel is rebuilt.
            m_stupanel.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(delegate ()
                {
                    try
                    {
                        m_stupanel.Children.Clear();
                        // Emptying the local list makes UpdateLocalStudentList take its copy
                        // branch, so students added to or removed from the shared list appear
                        // here, and all stored check flags are lost.
                        m_AllStudentList.Clear();
                        UpdateLocalStudentList();
                        foreach (StudentInfo item in m_AllStudentList)
                        {
                            StuShowItem antt = new StuShowItem
                            {
                                Margin = new Thickness(0, 0, 18, 15),
                                StuID = item.Person_ID,
                                StuName = item.Student_Name,
                                OnLine = item.Online,
                                User = item.Login_Name,
                                m_BtnType = 1,
                                AvatarFileLocalPath = item.AvatarFileLocalPath,
                            };
                            // Removing before adding leaves exactly one click subscription per
                            // tile.
                            antt.StudentClickEventHandler -= new StuShowItem.StudentClickEvent(SI_StudentClickEventHandler);
                            antt.StudentClickEventHandler += new StuShowItem.StudentClickEvent(SI_StudentClickEventHandler);
                            // Tiles are added in the sorted order of m_AllStudentList, and AddItem
                            // later depends on that position.
                            m_stupanel.Children.Add(antt);
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("SingleSendWindow::AddStudents::" + ex.Message, true);
                    }

                }
             ));
        }
        /// <summary>
        /// 学生被点击的事件
        /// </summary>
        private void SI_StudentClickEventHandler(string stuname, string stuid, string user, bool ischecked, StuShowItem sender, bool needsendmsg = true, bool isforce = false)
        {
            try
            {
                // Clicks on offline tiles are ignored, so an offline student can never be checked
                // by clicking.
                if (!sender.OnLine)
                {
                    return;
                }

                // ischecked is the state before the click, so this toggles it. Unchecking any tile
                // clears select-all, but checking the last unchecked tile does not tick it.
                if (ischecked)
                {
                    sender.IsChecked = false;
                    ChangeCheckedState(sender.StuID, false);
                    if (CheckBox_SelectAll.IsChecked.Value)
                    {
                        CheckBox_SelectAll.IsChecked = false;
                    }
                }
                else
                {
                    sender.IsChecked = true;
                    ChangeCheckedState(sender.StuID, true);
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("SingleSendWindow::SI_StudentClickEventHandler::" + ex.Message, true);
            }
        }
        /// <summary>
        /// 学生被点击之后，更改被选中学生的状态 2018年4月28日
        /// </summary>
        /// <param name="id"></param>
        private void ChangeCheckedState(string id, bool ischecked)
        {
            try
            {
                // Linear search by Person_ID that updates only the first match.
                for (int i = 0; i < m_AllStudentList.Count; i++)
                {
                    StudentInfo info = m_AllStudentList[i];
                    if (info.Person_ID == id)
                    {
                        info.IsChecked = ischecked;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SingleSendWindow::ChangeCheckedState::" + ex.Message, true);
            }
        }
        /// <summary>
        /// 设置学生（显示界面）调用
        /// </summary>
        public void SetData()
        {
            // Runs on the calling thread. It updates online flags and re-sorts, so a student whose
            // status changed can move to a new position; the tiles are then rewritten by index to
            // follow that order. This branch never adds or removes students, so new ones show up
            // only after AddStudents.
            UpdateLocalStudentList();
            m_stupanel.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
            new Action(delegate ()
            {
                try
                {
                    lock (obj)
                    {
                        foreach (StudentInfo si in m_AllStudentList)
                        {
                            // IndexOf gives each student's position, which must exist among the
                            // panel's children. The tile at that position receives that student's
                            // data, including the stored check flag.
                            AddItem(si.Person_ID, si.Student_Name, si.Online, si.Login_Name, si.IsChecked, m_AllStudentList.IndexOf(si), si.AvatarFileLocalPath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("SingleSendWindow::SetData::" + ex.Message, true);
                }
            })
            );
        }

        /// <summary>
        /// 添加成员显示单元到UI CONTROL
        /// </summary>
        private void AddItem(string stuid, string stuname, bool online, string user, bool isChecked, int index, string avatarfilelocalpath = "")
        {
            // Any failure, such as an index past the last tile, is logged for this item only, and
            // SetData's loop goes on to the next student.
            try
            {
                ((StuShowItem)m_stupanel.Children[index]).Margin = new Thickness(0, 0, 18, 15);
                ((StuShowItem)m_stupanel.Children[index]).StuID = stuid;
                ((StuShowItem)m_stupanel.Children[index]).StuName = stuname;
                ((StuShowItem)m_stupanel.Children[index]).OnLine = online;
                ((StuShowItem)m_stupanel.Children[index]).User = user;
                ((StuShowItem)m_stupanel.Children[index]).IsChecked = isChecked;
                ((StuShowItem)m_stupanel.Children[index]).AvatarFileLocalPath = avatarfilelocalpath;
            }
            catch (Exception ex)
            {
                InfoLog.write("SingleSendWindow::AddItem::" + ex.Message, true);
            }
        }
        #endregion
        #region 交互事件
        /// <summary>
        /// 关闭按钮被点击
        /// </summary>
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Subscribers are told before the window hides and before the stored check flags
                // are reset.
                SingleSendWindowCloseHandler?.Invoke();
                HideWindow();
            }
            catch (Exception ex)
            {
                InfoLog.write("SingleSendWindow::OnClick_Closebtn::" + ex.Message, true);
            }
        }
        /// <summary>
        /// 全选
        /// </summary>
        private void OnClick_CheckBox(object sender, RoutedEventArgs e)
        {
            try
            {
                // Offline tiles are skipped, so select-all checks only the online students and
                // unchecking clears only them.
                bool all = CheckBox_SelectAll.IsChecked.Value;
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    StuShowItem uc = (StuShowItem)m_stupanel.Children[i];
                    if (uc.OnLine)
                    {
                        uc.IsChecked = all;
                        ChangeCheckedState(uc.StuID, all);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SingleSendWindow::OnClick_CheckBox::" + ex.Message, true);
            }
        }
        /// <summary>
        /// 发送被点击
        /// </summary>
        private void OnClick_Send(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is rebuilt from the tiles on every send, not from m_AllStudentList.
                m_SelectList.Clear();
                bool isselected = false;
                for (int i = 0; i < m_stupanel.Children.Count; i++)
                {
                    StuShowItem uc = (StuShowItem)m_stupanel.Children[i];
                    if (uc.IsChecked)
                    {
                        isselected = true;
                        // New objects are built from the tile values, so Class_ID and the stored
                        // check flag are not carried into the result.
                        StudentInfo si = new StudentInfo
                        {
                            Person_ID = uc.StuID,
                            Student_Name = uc.StuName,
                            Online = uc.OnLine,
                            Login_Name = uc.User,
                            AvatarFileLocalPath = uc.AvatarFileLocalPath,
                        };
                        m_SelectList.Add(si);
                    }
                }

                // When nothing is checked, a modal alert is shown, the count check below fails,
                // and the window stays open with no event raised.
                if (!isselected)
                {
                    this.Dispatcher.Invoke(new Action(delegate ()
                   {
                       DsAlertWindow alert = new DsAlertWindow("提示", "请先选择您要操作的学生！");
                       alert.ShowDialog();
                   }));
                }
                if (m_SelectList.Count > 0)
                {
                    SelectStudentHandler?.Invoke(m_SelectList);
                    HideWindow();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SingleSendWindow::OnClick_Send::" + ex.Message, true);
            }
        }
        #endregion

        #region 更新在线学生列表
        public void HideWindow()
        {
            try
            {
                // The checkbox and Hide run on the UI thread, and the stored flags are cleared
                // afterwards on the calling thread.
                this.Dispatcher.Invoke(new Action(delegate ()
                {
                    CheckBox_SelectAll.IsChecked = false;
                    Hide();
                }));
                //清除存储的学生的选择结果，避免下次打开时，自动选择上次选择的结果。
                foreach (StudentInfo item in m_AllStudentList)
                {
                    item.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SingleSendWindow::HideWindow::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 更新本地学生列表数据
        /// </summary>
        private void UpdateLocalStudentList()
        {
            try
            {
                // On the first call after the list is emptied, each shared student is copied into
                // a new object, so checking here never touches the shared list's entries.
                if (m_AllStudentList.Count == 0)
                {
                    foreach (StudentInfo item in SysInfoData.m_staticsysinfodata.m_allstulist)
                    {
                        StudentInfo info = new StudentInfo
                        {
                            Class_ID = item.Class_ID,
                            AvatarFileLocalPath = item.AvatarFileLocalPath,
                            Login_Name = item.Login_Name,
                            Online = item.Online,
                            Person_ID = item.Person_ID,
                            Student_Name = item.Student_Name
                        };
                        m_AllStudentList.Add(info);
                    }
                }
                else
                {
                    // Only the online flag of students already held locally is refreshed. Shared
                    // students with no local match are ignored, and local ones missing from the
                    // shared list stay.
                    foreach (StudentInfo allstu in SysInfoData.m_staticsysinfodata.m_allstulist)
                    {
                        foreach (StudentInfo localstu in m_AllStudentList)
                        {
                            if (allstu.Person_ID == localstu.Person_ID)
                            {
                                localstu.Online = allstu.Online;
                                break;
                            }
                        }
                    }
                }

                // Re-sorted on every call because online changes can reorder students.
                m_AllStudentList.Sort(SortCompareName);
            }
            catch (Exception ex)
            {
                InfoLog.write("SingleSendWindow::UpdateLocalStudentList::" + ex.Message, true);
            }
        }

        /// <summary>
        /// 学生排序。
        /// 排序规则：先排序在线状态，然后再是姓名排序。
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int SortCompareName(StudentInfo item1, StudentInfo item2)
        {
            // Null entries sort first. Online students come before offline ones, then names are
            // ordered with culture-sensitive string.Compare. For example, online "Li" sorts before
            // offline "An", while two online students "An" and "Li" keep that order.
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
            else
            {
                if (item1.Online && !item2.Online)
                {
                    return -1;
                }
                else if (!item1.Online && item2.Online)
                {
                    return 1;
                }
                else
                {
                    return string.Compare(item1.Student_Name, item2.Student_Name);
                }
            }
        }
        #endregion
    }
}
