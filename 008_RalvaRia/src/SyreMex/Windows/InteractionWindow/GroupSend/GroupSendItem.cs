using System.Collections.Generic;
using System.Windows.Controls;
using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend
{
    /// <summary>A group tile of the group-send window: its id, name, students and whether it is chosen.</summary>
    public class GroupSendItem : UserControl
    {
        public string GroupId;
        public string GroupName;
        public bool Selected;
        public List<StudentInfo> m_StuList = new List<StudentInfo>();
    }
}
