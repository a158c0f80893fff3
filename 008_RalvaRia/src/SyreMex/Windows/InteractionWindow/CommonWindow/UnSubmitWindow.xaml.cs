/*
 * Lists groups with their student names, one GroupPanelUserControl per group, in a draggable
 * window that the close button hides rather than closes. SetData rebuilds the whole panel on the
 * UI thread, so it may be called from other threads.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;
using RalvaRia.ObteRix;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using static RalvaRia.SyreMex.Tool.CommonTools.ManageWindows;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    /// <summary>
    /// UnSubmitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UnSubmitWindow : Window
    {
        public UnSubmitWindow()
        {
            InitializeComponent();
        }

        public void SetData(List<GroupInfo> list)
        {
            try
            {
                // Invoke is synchronous, so exceptions thrown in the lambda surface here and are
                // logged by the catch below.
                this.Dispatcher.Invoke(() =>
                {
                    // Clearing first means each call replaces the previous groups.
                    m_stupanel.Children.Clear();
                    foreach (GroupInfo info in list)
                    {
                        // The width comes from the window before the group info and names are
                        // added; each student in StuList becomes one text entry.
                        GroupPanelUserControl item = new GroupPanelUserControl
                        {
                            Margin = new Thickness(10, 0, 0, 10)
                        };
                        item.SetWidth(this.Width);
                        item.SetGroupInfo(info);
                        foreach (StudentInfo sinfo
                            in info.StuList)
                        {
                            item.AddTxt(sinfo.Student_Name);
                        }
                        this.m_stupanel.Children.Add(item);
                    }
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("UnSubmitWindow[SetData]:" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 窗口移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown_TitleName(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hidden, not closed, so the same instance and its panel can be reused by a later
                // SetData.
                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("UnSubmitWindow[OnClick_Closebtn]:" + ex.Message + "\n" + ex.StackTrace, true);
            }

        }
    }
}
