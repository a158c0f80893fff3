/*
 * Wraps a single success string, serialized from its private field and set to "" by the
 * constructor.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model.Login
{
    [DataContract]
    public class TeachingProgessInfoModel
    {
        [DataMember]
        private string success;

        public string Success
        {
            get { return success; }
            set { success = value; }
        }

        public TeachingProgessInfoModel()
        {
            success = "";
        }
    }
}
