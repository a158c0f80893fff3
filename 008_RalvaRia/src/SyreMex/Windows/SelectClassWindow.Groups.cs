using RalvaRia.SyreMex.Data;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using ObviBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// The class's groups, for the class-member window after the teacher has set them on the
    /// group page (ClassMemberShowWindow builds this picker with "CommonHandle" only for these).
    /// </summary>
    public partial class SelectClassWindow
    {
        /// <summary>The class-group list, on the platform server beside the class lists.</summary>
        public const string c_GroupListPath = "/tapi/class/group/list";

        /// <summary>A picker used only for its helpers: not shown, so its view is not loaded.</summary>
        public SelectClassWindow(string handle)
        {
            m_stageidlist = new List<string>();
            m_current_selectclass = handle;
        }

        /// <summary>
        /// The groups of a class with their students. A student the class list already holds is
        /// taken from it (keeping their online state); an empty list on any failure.
        /// </summary>
        public List<GroupInfo> GetGroupList(string classid)
        {
            List<GroupInfo> grouplist = new List<GroupInfo>();
            try
            {
                HttpParamsModel hparam = new HttpParamsModel();
                hparam.Url = SystemConfigInfo.s_server + c_GroupListPath + "?class_id=" + Uri.EscapeDataString(classid ?? "");
                string strres = WebUtil.HttpWebRequestAPI(hparam);
                if (!hparam.Errormsg.Trim().Equals(""))
                {
                    InfoLog.write("获取班级分组出错,原因" + hparam.Errormsg, true);
                    return grouplist;
                }
                JToken res = (JToken)JsonConvert.DeserializeObject(strres);
                if (res["status_code"].ToString().ToLower() != "success")
                {
                    InfoLog.write("获取班级分组错误，原因" + res["status_code"], true);
                    return grouplist;
                }
                foreach (JToken group in (JArray)JObject.Parse(res["content"].ToString())["group_list"])
                {
                    GroupInfo groupinfo = new GroupInfo { GroupID = group["group_id"].ToString(), GroupName = group["group_name"].ToString() };
                    foreach (JToken stu in (JArray)group["stu_list"])
                    {
                        string personid = stu["person_id"].ToString();
                        StudentInfo known = SysInfoData.m_staticsysinfodata.m_allstulist.Find(s => s.Person_ID == personid);
                        groupinfo.StuList.Add(known ?? new StudentInfo
                        {
                            Class_ID = classid,
                            Person_ID = personid,
                            Student_Name = stu["name"].ToString(),
                            Login_Name = stu["login_name"].ToString(),
                            Online = false
                        });
                    }
                    grouplist.Add(groupinfo);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("GetGroupList error" + e.Message, true);
            }
            return grouplist;
        }

        /// <summary>
        /// Puts the current groups into the shared parameters the MQTT replies carry
        /// (DsUseParam.m_groupInfoListModel: groupInfoForTea, a student's group).
        /// </summary>
        public void SetGroupInfoToMQTTServer()
        {
            GroupInfoListModel model = new GroupInfoListModel();
            foreach (GroupInfo group in SysInfoData.m_staticsysinfodata.m_grouplist)
            {
                GroupInfoModel groupmodel = new GroupInfoModel { GroupId = group.GroupID, GroupName = group.GroupName };
                foreach (StudentInfo stu in group.StuList)
                {
                    groupmodel.StuList.Add(new StudentInfoModel { ClassId = stu.Class_ID, PersonId = stu.Person_ID, UserName = stu.Student_Name, User = stu.Login_Name });
                }
                model.GroupInfo.Add(groupmodel);
            }
            DsUseParam.m_staticuseparam.m_groupInfoListModel = model;
        }
    }
}
