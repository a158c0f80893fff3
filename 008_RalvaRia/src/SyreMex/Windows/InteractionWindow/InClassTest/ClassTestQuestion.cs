/*
 * Data contracts for a question-list payload: QueList holds QueListInfo entries, each with an id
 * and a QueData list. The private fields carry DataMember, so serializers use the field names
 * que_list, tques and id, and the properties only wrap them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    [DataContract]
    public class QueList
    {

        [DataMember]
        private List<QueListInfo> que_list;

        public List<QueListInfo> Que_list
        {
            get { return que_list; }
            set { que_list = value; }
        }
    }

    [DataContract]
    public class QueListInfo
    {
        [DataMember]
        private List<QueData> tques;
        [DataMember]
        private string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public List<QueData> Tques
        {
            get { return tques; }
            set { tques = value; }
        }


    }
}
