using System.Collections.Generic;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question.SelectQuestion
{
    /// <summary>One answer time of the named-answer list: its title, number, time and the students in it.</summary>
    public class NamedAnswerItem : UserControl
    {
        public string title;
        public int Num;
        public string AnsTime;
        public bool FoldControl;
        public List<string> StuNameList = new List<string>();
    }

    /// <summary>One group's submitted and missing students in the question windows.</summary>
    public class GroupSubmitInfoUserControl : UserControl
    {
        public object m_GroupInfo;
    }
}
