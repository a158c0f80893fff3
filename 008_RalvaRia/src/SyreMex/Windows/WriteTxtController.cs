using System;
using System.IO;
using Newtonsoft.Json.Linq;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// The class record files written when a lesson ends, in the teacher's folder under
    /// SysInfoData.m_sysfilepath (one JSON text per file).
    /// </summary>
    public partial class WriteTxtController
    {
        /// <summary>The record of a lesson in the "0-0" (idealbox) class.</summary>
        public void WriteTxtContent1()
        {
            WriteClassRecord("idealboxclass.txt", ClassRecord());
        }

        /// <summary>The record of an electronic-classroom lesson, with every student who came online.</summary>
        public void WriteTxtContent2()
        {
            JObject record = ClassRecord();
            record["online"] = JArray.FromObject(SysInfoData.m_staticsysinfodata.m_BeenOnlineList.ToArray());
            WriteClassRecord("classinfo.txt", record);
        }

        /// <summary>The result of the students' login check made during the lesson.</summary>
        public void WriteTxtContent3()
        {
            JObject record = ClassRecord();
            record["checksuccess"] = ObviBex.DsUseParam.m_staticuseparam.m_ischecksuccess;
            WriteClassRecord("logincheck.txt", record);
        }

        private JObject ClassRecord()
        {
            return new JObject
            {
                ["class_id"] = SysInfoData.m_staticsysinfodata.m_currentclassid,
                ["class_name"] = SysInfoData.m_staticsysinfodata.m_currentclassname,
                ["teacher_id"] = UserInfo.s_person_id,
                ["teacher_name"] = UserInfo.s_person_name,
                ["start"] = SysInfoData.m_staticsysinfodata.m_DTStartTime,
                ["end"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
        }

        private void WriteClassRecord(string filename, JObject record)
        {
            try
            {
                string dir = Path.Combine(SysInfoData.m_staticsysinfodata.m_sysfilepath, UserInfo.s_person_name);
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, filename), record.ToString());
            }
            catch (Exception ex)
            {
                InfoLog.write("写上课文件失败:" + filename + " " + ex.Message, true);
            }
        }
    }
}
