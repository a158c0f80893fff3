/*
 * Result of a save call: a success flag and an integer id, serialized under the keys "success" and
 * "id". Declared without an access modifier, so it is internal to this assembly.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.View
{
    [DataContract]
    class SaveResourceResult
    {
        [DataMember]
        private bool success;  //返回成功标示

        [DataMember]
        private int id;        //保存成功后的资源ID

        public bool Success
        {
            get
            {
                return success;
            }

            set
            {
                success = value;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }
    }
}
