using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Tool.NetTools
{
    partial class MQTTTool
    {
        /// <summary>The school and teacher the class topics are addressed to.</summary>
        public MQTTHttpInfo m_hhtptool = new MQTTHttpInfo();

        /// <summary>The last message received on the console topic.</summary>
        public JObject detail;

        /// <summary>All students of the current class.</summary>
        public List<StudentInfo> m_AllStuInfo
        {
            get { return SysInfoData.m_staticsysinfodata.m_allstulist; }
        }

        /// <summary>Sends a message to the teacher's pad (topic teacher_pad). isShow tells whether the
        /// console shows the same content; the pad gets the message either way.</summary>
        public void SendMsgToTeacherPad(string msg, bool isShow)
        {
            SendMsgToTopic(@"teacher_pad", msg);
        }

        /// <summary>The logged-in school (bureau) and teacher ids.</summary>
        public class MQTTHttpInfo
        {
            public string m_school_id
            {
                get { return UserInfo.s_bureau_id; }
            }

            public string m_teacher_id
            {
                get { return UserInfo.s_person_id; }
            }
        }
    }
}
