/*
 * Carries one teaching-process record of twenty-two text fields, read and written by a
 * data-contract serializer such as DataContractJsonSerializer. Every field is marked DataMember
 * without a Name, so each wire key is the field's own snake_case name, for example
 * "p_download_num". The capitalised properties only wrap the fields and are ignored by the
 * serializer. Numbers, flags and times all stay strings here, so any typed use means parsing by
 * the caller.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace LessonPreparationToolAddIn.View
{
    [DataContract]
    public class DsTeachProcessModel
    {
        /// <summary>
        /// Because no Name is given, renaming this or any other private field silently changes its
        /// JSON key and stops it matching existing payloads.
        /// </summary>
        [DataMember]
        private string person_name;

        [DataMember]
        private string course_type;

        /// <summary>
        /// An instance made with new starts with an empty string here, but a deserialized one holds
        /// null when the key is missing, so checks should treat both as absent.
        /// </summary>
        [DataMember]
        private string id;

        /// <summary>
        /// Kept as text, so arithmetic needs parsing first; the empty default makes int.Parse
        /// throw, while int.TryParse returns false.
        /// </summary>
        [DataMember]
        private string course_hour;

        /// <summary>
        /// Uses the same key, structure_id, as BaseStructure, so both types pick up that value from
        /// payloads shaped alike.
        /// </summary>
        [DataMember]
        private string structure_id;

        [DataMember]
        private string evaluate_num;

        [DataMember]
        private string identity_id;

        [DataMember]
        private string structure_name;

        /// <summary>
        /// Raw timestamp text; no date parsing happens in this class, so format and time zone are
        /// whatever the payload supplied.
        /// </summary>
        [DataMember]
        private string create_time;

        /// <summary>
        /// A flag held as a string rather than bool, and the class attaches no meaning to any
        /// value, so tests must compare text.
        /// </summary>
        [DataMember]
        private string is_del;

        [DataMember]
        private string subject_id;

        [DataMember]
        private string subject_name;

        [DataMember]
        private string scheme_id;

        /// <summary>
        /// A count held as text; comparing two counts as strings orders "100" before "99", so parse
        /// before sorting.
        /// </summary>
        [DataMember]
        private string ref_num;

        /// <summary>
        /// Status text passed through without validation or any list of allowed values.
        /// </summary>
        [DataMember]
        private string check_status;

        [DataMember]
        private string structure_code;

        [DataMember]
        private string title;

        /// <summary>
        /// Like ref_num, a count kept as a string that needs parsing before numeric use.
        /// </summary>
        [DataMember]
        private string p_download_num;

        [DataMember]
        private string scheme_name;

        [DataMember]
        private string person_id;

        [DataMember]
        private string stage_id;

        [DataMember]
        private string volume_id;

        /// <summary>
        /// Properties carry no DataMember; marking one would emit its value a second time under the
        /// capitalised key, e.g. "Person_name" beside "person_name".
        /// </summary>
        public string Person_name
        {
            get
            {
                return person_name;
            }

            set
            {
                person_name = value;
            }
        }

        public string Course_type
        {
            get
            {
                return course_type;
            }

            set
            {
                course_type = value;
            }
        }

        public string Id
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

        public string Course_hour
        {
            get
            {
                return course_hour;
            }

            set
            {
                course_hour = value;
            }
        }

        public string Structure_id
        {
            get
            {
                return structure_id;
            }

            set
            {
                structure_id = value;
            }
        }

        public string Evaluate_num
        {
            get
            {
                return evaluate_num;
            }

            set
            {
                evaluate_num = value;
            }
        }

        public string Identity_id
        {
            get
            {
                return identity_id;
            }

            set
            {
                identity_id = value;
            }
        }

        public string Structure_name
        {
            get
            {
                return structure_name;
            }

            set
            {
                structure_name = value;
            }
        }

        public string Create_time
        {
            get
            {
                return create_time;
            }

            set
            {
                create_time = value;
            }
        }

        public string Is_del
        {
            get
            {
                return is_del;
            }

            set
            {
                is_del = value;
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

        public string Scheme_id
        {
            get
            {
                return scheme_id;
            }

            set
            {
                scheme_id = value;
            }
        }

        public string Ref_num
        {
            get
            {
                return ref_num;
            }

            set
            {
                ref_num = value;
            }
        }

        public string Check_status
        {
            get
            {
                return check_status;
            }

            set
            {
                check_status = value;
            }
        }

        public string Structure_code
        {
            get
            {
                return structure_code;
            }

            set
            {
                structure_code = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }

        public string P_download_num
        {
            get
            {
                return p_download_num;
            }

            set
            {
                p_download_num = value;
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

        public string Person_id
        {
            get
            {
                return person_id;
            }

            set
            {
                person_id = value;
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

        public string Volume_id
        {
            get
            {
                return volume_id;
            }

            set
            {
                volume_id = value;
            }
        }

        /// <summary>
        /// Sets all twenty-two fields to empty strings so objects built in code never expose null;
        /// the data-contract serializers create instances without calling this constructor, so
        /// these defaults do not apply to deserialized records.
        /// </summary>
        public DsTeachProcessModel()
        {
            person_name = "";
            course_type = "";
            id = "";
            course_hour = "";
            structure_id = "";
            evaluate_num = "";
            identity_id = "";
            structure_name = "";
            create_time = "";
            is_del = "";
            subject_id = "";
            subject_name = "";
            scheme_id = "";
            ref_num = "";
            check_status = "";
            structure_code = "";
            title = "";
            p_download_num = "";
            scheme_name = "";
            person_id = "";
            stage_id = "";
            volume_id = "";
            
        }
    }
}
