using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass;
using RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass.UserControls;
using RalvaRia.SyreMex.Windows.UserControls;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>The question message read from the student side.</summary>
    public class QuestionJson
    {
        public QuestionData questionData { get; set; }
    }

    /// <summary>The items of a question message; each item's question carries its media type.</summary>
    public class QuestionData
    {
        public List<QuestionDatum> datum { get; set; } = new List<QuestionDatum>();
    }

    public class QuestionDatum
    {
        public QuestionItem question { get; set; } = new QuestionItem();
    }

    public class QuestionItem
    {
        public int mediaType { get; set; }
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

        /// <summary>Puts this student on the student panel of the window that lists it.</summary>
        public void UpdatestupanelEvent()
        {
            Content = name;
            SubQuestionWindow window = Owner as SubQuestionWindow;
            if (window != null)
            {
                window.m_stupanel.Children.Add(this);
            }
        }
    }

    public partial class SubQuestionWindow
    {
        /// <summary>Adds the student tiles on the window's thread.</summary>
        public delegate void AddItem();

        /// <summary>The sub-question window the operations act on (the one ManageWindows holds).</summary>
        public static SubQuestionWindow m_subquestionoperate
        {
            get { return ManageWindows.m_staticmanagewindows.m_subquestionWindow; }
        }

        private readonly Random m_randomgenerator = new Random();

        /// <summary>The MQTT detail of the question now shown.</summary>
        private object m_ltDetil;

        /// <summary>The question message now shown, and whether it is shown.</summary>
        private string m_questioninfo;
        private bool m_isshowquestion;

        /// <summary>The student named by the last random pick.</summary>
        private string m_naduser;

        /// <summary>Answers counted in this round that were right.</summary>
        private int m_rightanswertotal;

        public QuestionManager QuestionManager
        {
            get { return QuestionManager.m_QuestionManager; }
        }

        /// <summary>Marks the picked student's tile as taking part in the pick.</summary>
        private void OnPenPenPaperInfo(string user)
        {
            foreach (object child in m_stupanel.Children)
            {
                StuPictrueItem item = child as StuPictrueItem;
                if (item != null && item.StuUser == user)
                {
                    item.m_num = true;
                    item.m_link.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>Clears the last question before a new one is shown.</summary>
        private void QuestionReset()
        {
            m_questioninfo = null;
            m_isshowquestion = false;
            m_rightanswertotal = 0;
            ResetFormData(false);
        }

        /// <summary>Keeps the question message and shows the window with it.</summary>
        private void QuestionInfo(string json)
        {
            m_questioninfo = json;
            m_isshowquestion = true;
            if (Visibility != Visibility.Visible)
            {
                Show();
            }
        }

        /// <summary>Starts the next queued upload (a question whose pictures must be uploaded first).</summary>
        private void StartUploadPic()
        {
            lock (lockobj)
            {
                if (m_index < m_WaitingList.Count)
                {
                    StartSend(m_WaitingList[m_index]);
                }
            }
        }

        /// <summary>The panel position of the student with this name; 0 when the name is not on the panel.</summary>
        private int SearchStuByName(string name)
        {
            for (int i = 0; i < m_stupanel.Children.Count; i++)
            {
                StuPictrueItem item = m_stupanel.Children[i] as StuPictrueItem;
                if (item != null && item.StuName == name)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>Shows the answer state: its title, and the state name on the show-question button.</summary>
        private void ChangeState(string title, string state)
        {
            m_titlelab.Content = title;
            m_showquestionbtn.Tag = state;
        }

        /// <summary>Counts one more answer (and one more right answer) and shows the count.</summary>
        private void CountRespondAnwserNumber(bool right = false)
        {
            m_SubmissionTotal++;
            if (right)
            {
                m_rightanswertotal++;
            }
            int total = m_SubmissionTotal;
            int righttotal = m_rightanswertotal;
            m_countlab.Dispatcher.BeginInvoke(new Action(() =>
            {
                m_countlab.Content = righttotal + "/" + total;
            }));
        }
    }

    /// <summary>
    /// A paper-pen student's drawing board in the sub-question window: the paper-pen class
    /// drawing control, fed with this window's points.
    /// </summary>
    public class PerperPenDrawingBoard : PaPerPenClassDrawingUserControl
    {
        public new List<SubQuestionWindow.PointInfo> m_LIST = new List<SubQuestionWindow.PointInfo>();

        public void Restore(List<SubQuestionWindow.PointInfo> list)
        {
            List<PaperPenClassSubQuestionWindow.PointInfo> points = new List<PaperPenClassSubQuestionWindow.PointInfo>();
            foreach (SubQuestionWindow.PointInfo p in list)
            {
                points.Add(new PaperPenClassSubQuestionWindow.PointInfo { us = p.us, pt = p.pt, TimeGranules = p.TimeGranules });
            }
            base.Restore(points);
        }
    }
}

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>The device-side broadcast topic of the sub-question window (it holds its own name).</summary>
    public static class ClientInfoData
    {
        public const string m_broadcast = "m_broadcast";
    }

    /// <summary>Fetches the pictures students send (the client MQTT network manager).</summary>
    public class ClientMQTTManageNetWorkManageTool
    {
        public static ClientMQTTManageNetWorkManageTool m_staticclientmqttmanagenetworkmanagetool = new ClientMQTTManageNetWorkManageTool();

        /// <summary>
        /// Downloads the pictures of the students listed for explaining into the upload folder
        /// (those not there yet); key names the list in the log.
        /// </summary>
        public void ReadPicMsgWebClient(string key)
        {
            try
            {
                string folder = RalvaRia.SyreMex.Data.SysInfoData.m_staticsysinfodata.m_sysuploadpath;
                using (WebClient client = new WebClient())
                {
                    foreach (object child in ManageWindows.m_staticmanagewindows.m_subquestionWindow.m_stupanel.Children)
                    {
                        ExplainStudentItem item = child as ExplainStudentItem;
                        if (item == null || string.IsNullOrEmpty(item.picName) || !Uri.IsWellFormedUriString(item.picName, UriKind.Absolute))
                        {
                            continue;
                        }
                        string local = Path.Combine(folder, Path.GetFileName(new Uri(item.picName).LocalPath));
                        if (!File.Exists(local))
                        {
                            client.DownloadFile(item.picName, local);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("ReadPicMsgWebClient " + key + ": " + ex.Message, true);
            }
        }
    }

    /// <summary>The question module state (which answer module is shown, and the last answer step).</summary>
    public class QuestionManager
    {
        public static QuestionManager m_QuestionManager = new QuestionManager();
        public int ShowModuleValue;
        public string m_answerstate;

        public void AnswerQuestion(string state)
        {
            m_answerstate = state;
        }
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
