/*
 * Describes a scheme by subject, stage and their ids, mapped by a data-contract serializer under
 * the snake_case keys in each attribute. The fields are public as well as wrapped by properties,
 * so code can write them directly and bypass the accessors.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace LessonPreparationToolAddIn.View
{
    [DataContract]
    public class SchemeInfo
    {
        /// <summary>
        /// Public and marked DataMember; a DataMember on the property as well would emit
        /// "Subject_name" as a second key.
        /// </summary>
        [DataMember(Name = "subject_name")]
        public string subject_name;

        [DataMember(Name = "stage_name")]
        public string stage_name;

        [DataMember(Name = "scheme_name")]
        public string scheme_name;

        [DataMember(Name = "stage_id")]
        public string stage_id;

        [DataMember(Name = "subject_id")]
        public string subject_id;

        public string Subject_name
        {
            get
            {
                return subject_name;
            }

            set
            {
                subject_name = value;
            }
        }

        public string Stage_name
        {
            get
            {
                return stage_name;
            }

            set
            {
                stage_name = value;
            }
        }

        public string Scheme_name
        {
            get
            {
                return scheme_name;
            }

            set
            {
                scheme_name = value;
            }
        }

        public string Stage_id
        {
            get
            {
                return stage_id;
            }

            set
            {
                stage_id = value;
            }
        }

        public string Subject_id
        {
            get
            {
                return subject_id;
            }

            set
            {
                subject_id = value;
            }
        }

        /// <summary>
        /// Empty-string defaults reach only instances made with new; deserialization skips this
        /// constructor, so a key missing from the payload leaves its field null.
        /// </summary>
        public SchemeInfo()
        {
            subject_name = "";
            stage_name = "";
            scheme_name = "";
            stage_id = "";
            subject_id = "";
        }
    }
}
