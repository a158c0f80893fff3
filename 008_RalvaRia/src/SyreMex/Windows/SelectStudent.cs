using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// The student picker of the teaching window: DrowPickerControl draws the picker for an
    /// interaction and calls back with the chosen students' names.
    /// </summary>
    public class SelectStudent : Window
    {
        public SelectStudentBeInterActionUserControl.SelectStudentBeInterActionEventHandler m_callback;

        /// <summary>
        /// Shows the class's students (selectType 1: those online, else all) with a tick box each;
        /// "确定" hands the ticked students' login names to the callback and closes the picker.
        /// </summary>
        public void DrowPickerControl(int selectType, SelectStudentBeInterActionUserControl.SelectStudentBeInterActionEventHandler callback)
        {
            m_callback = callback;
            List<StudentInfo> students = selectType == 1 ? SysInfoData.m_staticsysinfodata.m_onlinestulist : SysInfoData.m_staticsysinfodata.m_allstulist;
            StackPanel list = new StackPanel();
            foreach (StudentInfo student in students)
            {
                list.Children.Add(new CheckBox { Content = student.Student_Name, Tag = student.Login_Name, Margin = new Thickness(4) });
            }
            Button sure = new Button { Content = "确定", Margin = new Thickness(4) };
            sure.Click += (s, e) =>
            {
                List<string> chosen = new List<string>();
                foreach (CheckBox box in list.Children)
                {
                    if (box.IsChecked == true)
                    {
                        chosen.Add((string)box.Tag);
                    }
                }
                Close();
                m_callback?.Invoke(chosen);
            };
            DockPanel root = new DockPanel();
            DockPanel.SetDock(sure, Dock.Bottom);
            root.Children.Add(sure);
            root.Children.Add(new ScrollViewer { Content = list });
            Content = root;
            Title = "选择学生";
            Width = 300;
            Height = 400;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = true;
            Show();
        }
    }
}
