using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>The question message read from the student side.</summary>
    public class QuestionJson
    {
        public string questionData { get; set; }
    }

    /// <summary>A message that carries the question id.</summary>
    public class CommonJson
    {
        public string questionId { get; set; }
    }

    /// <summary>A student in the explain list: who, which picture, and the window that lists it.</summary>
    public class ExplainStudentItem : UserControl
    {
        public string user;
        public string name;
        public string picName;
        public string picture_id;
        public Window Owner;
    }

    public partial class SubQuestionWindow
    {
        /// <summary>Adds the student tiles on the window's thread.</summary>
        public delegate void AddItem();
    }

    /// <summary>A paper-pen student's drawing board in the sub-question window.</summary>
    public class PerperPenDrawingBoard : UserControl
    {
        public string m_mac;
        public TextBlock m_NameLab = new TextBlock();
        public List<object> m_LIST = new List<object>();
    }
}

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>The device-side broadcast topic of the sub-question window (its value is not in the repository: it holds its own name).</summary>
    public static class ClientInfoData
    {
        public const string m_broadcast = "m_broadcast";
    }

    /// <summary>Fetches the pictures students send (the client MQTT network manager).</summary>
    public class ClientMQTTManageNetWorkManageTool
    {
        public static ClientMQTTManageNetWorkManageTool m_staticclientmqttmanagenetworkmanagetool = new ClientMQTTManageNetWorkManageTool();
    }

    /// <summary>The question module state (which answer module is shown).</summary>
    public class QuestionManager
    {
        public static QuestionManager m_QuestionManager = new QuestionManager();
        public int ShowModuleValue;
    }

    /// <summary>The pen answers collected in the current round.</summary>
    public class PenStatus
    {
        public static PenStatus m_staticpenstatus = new PenStatus();
        public System.Collections.ArrayList m_alInfoAnswer = new System.Collections.ArrayList();
    }

    /// <summary>Gives a student's display text for the answer list (the student's name, or the user when unknown).</summary>
    public class CoreAngleClientS
    {
        public string GetClientSillString(string user)
        {
            foreach (RalvaRia.SyreMex.Data.StudentInfo stu in RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_allstulist)
            {
                if (stu.Login_Name == user) return stu.Student_Name;
            }
            return user;
        }
    }
}
