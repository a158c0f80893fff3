/*
 * A data contract for one group: its id, name and member students. [DataMember] sits on the
 * private fields, so the JSON names are groupId, groupName and stuList.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ObviBex
{
    [DataContract]
    public class GroupInfoModel
    {
        [DataMember]
        private string groupId = ""; //小组ID

        public string GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        [DataMember]
        private string groupName = ""; //小组名字

        //小组名字
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        /// <summary>
        /// Starts empty. The setter accepts null, which replaces the list and is then serialized as
        /// null.
        /// </summary>
        [DataMember]
        private List<StudentInfoModel> stuList = new List<StudentInfoModel>();

        //小组学生列表
        public List<StudentInfoModel> StuList
        {
            get { return stuList; }
            set { stuList = value; }
        }

    }
}
