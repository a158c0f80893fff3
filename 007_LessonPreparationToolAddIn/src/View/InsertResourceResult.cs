/*
 * Holds the reply to an insert-resource request: a success flag and four resource identifiers,
 * mapped by a data-contract serializer. Each private field has an explicit Name equal to its own
 * name, so renaming the field keeps the wire key unchanged.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.View
{
    [DataContract]
    public class InsertResourceResult
    {
        /// <summary>
        /// Reads as false when the key is missing, since a bool member keeps its default.
        /// </summary>
        [DataMember(Name = "success")]
        private bool success;

        [DataMember(Name = "resource_info_id")]
        private string resource_info_id;


        [DataMember(Name = "resource_myinfo_id")]
        private string resource_myinfo_id;

        /// <summary>
        /// A string despite its name; code needing an integer must parse it.
        /// </summary>
        [DataMember(Name = "resource_id_int")]
        private string resource_id_int;

        /// <summary>
        /// Kept beside resource_id_int; this class neither derives one from the other nor checks
        /// that they agree.
        /// </summary>
        [DataMember(Name = "resource_id_char")]
        private string resource_id_char;



        /// <summary>
        /// 属性访问器
        /// </summary>
        public bool Success
        {
            get
            {
                return this.success;
            }
            set
            {
                success = value;
            }
        }

        public string ResourceInfoId
        {
            get
            {
                return this.resource_info_id;
            }
            set
            {
                resource_info_id = value;
            }
        }

        public string ResourceMyinfoId
        {
            get
            {
                return resource_myinfo_id;
            }

            set
            {
                resource_myinfo_id = value;
            }
        }

        public string ResourceIdInt
        {
            get
            {
                return resource_id_int;
            }

            set
            {
                resource_id_int = value;
            }
        }

        public string ResourceIdChar
        {
            get
            {
                return resource_id_char;
            }

            set
            {
                resource_id_char = value;
            }
        }
    }
}
