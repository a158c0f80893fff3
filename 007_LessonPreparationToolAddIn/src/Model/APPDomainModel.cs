/*
 * Application settings kept as a data contract. Only the six string fields marked DataMember are
 * serialized; SlideWidth and SlideHeight are left out and exist in memory only.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model
{
    [DataContract]
    public sealed class APPDomainModel
    {
        [DataMember] public string s_oss_down_url = "";
        [DataMember] public string s_resource_path = "";
        [DataMember] public string s_server = "";
        [DataMember] public string s_cookie_message = "";
        [DataMember] public string s_MaterialPath = "";
        [DataMember] public string s_Path = "";
        public int SlideWidth;
        public int SlideHeight;
    }
}
