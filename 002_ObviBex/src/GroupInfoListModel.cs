/*
 * A data contract for a list of groups. Only the private field carries [DataMember], so the JSON
 * name is groupInfo, not GroupInfo.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ObviBex
{
    [DataContract]
    public class GroupInfoListModel
    {
        [DataMember]
        List<GroupInfoModel> groupInfo = new List<GroupInfoModel>();

        //组信息
        public List<GroupInfoModel> GroupInfo
        {
            get { return groupInfo; }
            set { groupInfo = value; }
        }
    } 
}
