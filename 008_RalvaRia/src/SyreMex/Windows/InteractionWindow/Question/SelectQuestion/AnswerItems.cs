using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>
    /// One answer card of the named-answer list: its title, number, the students called in it
    /// (one StuAnswerItem each, named by the student) and a fold of that list.
    /// </summary>
    public class NamedAnswerItem : UserControl
    {
        private readonly Button m_titlebtn = new Button { HorizontalContentAlignment = HorizontalAlignment.Left };
        private readonly StackPanel m_stupanel = new StackPanel();
        private string m_title = "";
        private int m_num;
        private JArray m_stunamelist = new JArray();

        public int AnsTime;

        public List<StuAnswerItem> StuAnswerItems = new List<StuAnswerItem>();

        public string title
        {
            get { return m_title; }
            set { m_title = value; ShowTitle(); }
        }

        public int Num
        {
            get { return m_num; }
            set { m_num = value; ShowTitle(); }
        }

        public JArray StuNameList
        {
            get { return m_stunamelist; }
            set
            {
                m_stunamelist = value ?? new JArray();
                StuAnswerItems.Clear();
                m_stupanel.Children.Clear();
                foreach (JToken name in m_stunamelist)
                {
                    StuAnswerItem item = new StuAnswerItem();
                    item.Name = name.ToString();
                    item.StuAnsLabText = name.ToString();
                    StuAnswerItems.Add(item);
                    m_stupanel.Children.Add(item);
                }
            }
        }

        public NamedAnswerItem()
        {
            m_titlebtn.Click += (s, e) => FoldControl(m_stupanel.Visibility == Visibility.Visible);
            StackPanel panel = new StackPanel();
            panel.Children.Add(m_titlebtn);
            panel.Children.Add(m_stupanel);
            Content = panel;
        }

        /// <summary>Folds (true) or unfolds (false) the card's student list.</summary>
        public void FoldControl(bool fold)
        {
            m_stupanel.Visibility = fold ? Visibility.Collapsed : Visibility.Visible;
        }

        private void ShowTitle()
        {
            m_titlebtn.Content = m_title + "  " + m_num + "人";
        }
    }

    /// <summary>One group's submitted and missing students in the question windows.</summary>
    public class GroupSubmitInfoUserControl : UserControl
    {
        public GroupInfo m_GroupInfo;

        private readonly Label m_grouplab = new Label();
        private readonly WrapPanel m_unsubmitpanel = new WrapPanel();
        private readonly WrapPanel m_submitpanel = new WrapPanel();

        public GroupSubmitInfoUserControl()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(m_grouplab);
            panel.Children.Add(m_unsubmitpanel);
            panel.Children.Add(m_submitpanel);
            Content = panel;
        }

        public void SetWidth(double width)
        {
            Width = width;
        }

        public void SetGroupInfo(GroupInfo groupinfo)
        {
            m_GroupInfo = groupinfo;
            ShowCount();
        }

        /// <summary>Every student of the group starts as not submitted.</summary>
        public void AddUnSubmitStus(List<StudentInfo> stulist)
        {
            foreach (StudentInfo stu in stulist)
            {
                m_unsubmitpanel.Children.Add(new StuNameAndTimeItem
                {
                    StuName = stu.Student_Name,
                    StuTime = "未提交",
                    Margin = new Thickness(0, 0, 14, 14),
                });
            }
            ShowCount();
        }

        /// <summary>Moves the student who answered to the submitted list with the answer time.</summary>
        public void RefreshSubmitInfo(StudentInfo stu, string time)
        {
            if (stu == null)
            {
                return;
            }
            foreach (StuNameAndTimeItem item in m_unsubmitpanel.Children)
            {
                if (item.StuName == stu.Student_Name)
                {
                    item.StuSubCondition = true;
                    item.StuTime = time;
                    m_unsubmitpanel.Children.Remove(item);
                    m_submitpanel.Children.Add(item);
                    break;
                }
            }
            ShowCount();
        }

        private void ShowCount()
        {
            string name = m_GroupInfo != null ? m_GroupInfo.GroupName : "";
            m_grouplab.Content = name + "  已提交(" + m_submitpanel.Children.Count + ")  未提交(" + m_unsubmitpanel.Children.Count + ")";
        }
    }
}
