/*
 * Lets the user pick one or more groups and hands their students to a subscriber. SetData fills
 * the panel with one selectable item per group in the global group list, skipping group ID "0".
 * The confirm button collects the students and IDs of the chosen groups, raises
 * SelectGroupStudentHandler and hides the window. Close requests are cancelled, so the same window
 * is hidden and shown again instead of being rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend
{
    /// <summary>
    /// GroupSendWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GroupSendWindow : Window
    {
        /// <summary>
        /// The same list is cleared and refilled on each confirm and passed to the handler
        /// directly. A subscriber that keeps this reference will see its contents replaced at the
        /// next confirm.
        /// </summary>
        List<StudentInfo> m_SelectList;
        public delegate void SelectGroupStudent(List<StudentInfo> stulist,List<String> groupids);
        public event SelectGroupStudent SelectGroupStudentHandler;
        public delegate void SelectGroupWindowClose();
        public event SelectGroupWindowClose SelectGroupWindowCloseHandler;
        public GroupSendWindow()
        {
            m_SelectList = new List<StudentInfo>();
            InitializeComponent();           
        }

        /// <summary>
        /// 窗口将要关闭时触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Cancelling every close keeps the window alive for reuse; the close button hides it
            // through HideWindow instead.
            e.Cancel = true;
        }

        /// <summary>
        /// 窗口加载完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData()
        {
            try
            {
                //初始化班组
                m_grouppanel.Children.Clear();
                // The panel is cleared first, so calling SetData again rebuilds the items rather
                // than adding duplicates.
                for (int i = 0; i < SysInfoData.m_staticsysinfodata.m_grouplist.Count; i++)
                {
                    GroupInfo group = SysInfoData.m_staticsysinfodata.m_grouplist[i];
                    if (group.GroupID != "0")
                    {
                        GroupSendItem gpuc = new GroupSendItem();
                        gpuc.GroupName = group.GroupName;
                        gpuc.GroupId = group.GroupID;
                        // The item holds the group's own student list, not a copy.
                        gpuc.m_StuList = group.StuList;
                        gpuc.Margin = new System.Windows.Thickness(15,0,0,15);
                        m_grouppanel.Children.Add(gpuc);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("GroupSendWindow->SetData Exception:" + ex.Message,true);
            }
        }

        private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove needs the left button to be held down, and it is skipped when the
                // window is maximized.
                if (e.ButtonState == MouseButtonState.Pressed && WindowState != WindowState.Maximized)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("GroupSendWindow->OnMouseLeftButtonDown_Titlelab Exception:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            if (SelectGroupWindowCloseHandler != null)
            {
                SelectGroupWindowCloseHandler();
            }
            HideWindow();
        }
        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            try
            {
                // Invoke lets HideWindow be called from a non-UI thread.
                Dispatcher.Invoke(() =>
                {
                    Hide();
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("GroupSendWindow->HideWindow Exception:" + ex.Message, true);
            }
        }
        private void OnClick_Sure(object sender, RoutedEventArgs e)
        {
            try
            {
                m_SelectList.Clear();
                List<String> ids = new List<string>();
                bool issel = false;
                for (int i = 0; i < m_grouppanel.Children.Count; i++)
                {
                    // The cast relies on SetData adding only GroupSendItem children; any other
                    // child would throw, and the catch below would log it.
                    GroupSendItem gsi = (GroupSendItem)m_grouppanel.Children[i];
                    if (gsi.Selected)
                    {
                        issel = true;
                        // Students are appended without removing duplicates. A student in two
                        // selected groups appears twice, so groups of 3 and 4 sharing one student
                        // give 7 entries.
                        m_SelectList.AddRange(gsi.m_StuList);
                        ids.Add(gsi.GroupId);
                    }
                }
                // If no group is selected, a modal alert is shown and the window stays open.
                if (!issel)
                {
                    //提示没有选择班级
                    DsAlertWindow alertWindow = new DsAlertWindow(ResManager.GetString("Txt_Alert"), ResManager.GetString("Txt_NoSelectGroup"), ResManager.GetString("Txt_OK"));
                    alertWindow.ShowDialog();
                    return;
                }
                // If groups are selected but all of them are empty, nothing is raised and the
                // window stays open without an alert.
                if (m_SelectList.Count > 0)
                {
                    if (SelectGroupStudentHandler != null)
                    {
                        SelectGroupStudentHandler(m_SelectList,ids);
                    }
                    HideWindow();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("GroupSendWindow->OnClick_Sure Exception:" + ex.Message, true);
            }
        }
    }
}
