/*
 * Holds one scheme record as strings: ids and names for scheme, subject, volume and stage, a
 * struc_path and a success value. Each private [DataMember] field supplies the serialized name, so
 * renaming a field changes the wire format while renaming its property does not.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model.Login
{
    [DataContract]
    public class SchemeInfoModel
    {
        [DataMember]
        private string scheme_id;
        public string Scheme_id
        {
            get { return scheme_id; }
            set { scheme_id = value; }
        }
        [DataMember]
        private string subject_name;

        public string Subject_name
        {
            get { return subject_name; }
            set { subject_name = value; }
        }

        [DataMember]
        private string scheme_name;

        public string Scheme_name
        {
            get { return scheme_name; }
            set { scheme_name = value; }
        }

        [DataMember]
        private string subject_id;

        public string Subject_id
        {
            get { return subject_id; }
            set { subject_id = value; }
        }

        /// <summary>
        /// Success is a string rather than a bool, so callers compare text; after new it is "", not
        /// false or null.
        /// </summary>
        [DataMember]
        private string success;

        public string Success
        {
            get { return success; }
            set { success = value; }
        }

        [DataMember]
        private string volume_id;

        public string Volume_id
        {
            get { return volume_id; }
            set { volume_id = value; }
        }

        [DataMember]
        private string volume_name;

        public string Volume_name
        {
            get { return volume_name; }
            set { volume_name = value; }
        }

        [DataMember]
        private string stage_name;

        public string Stage_name
        {
            get { return stage_name; }
            set { stage_name = value; }
        }

        /// <summary>
        /// Kept as plain text; nothing here checks it or combines it as a path.
        /// </summary>
        [DataMember]
        private string struc_path;

        public string Struc_path
        {
            get { return struc_path; }
            set { struc_path = value; }
        }

        [DataMember]
        private string stage_id;

        public string Stage_id
        {
            get { return stage_id; }
            set { stage_id = value; }
        }

        /// <summary>
        /// Sets all ten fields to "" so an instance built with new has no null strings;
        /// deserialization does not run this constructor.
        /// </summary>
        public SchemeInfoModel()
        {
            scheme_id = "";
            subject_name = "";
            scheme_name = "";
            subject_id = "";
            success = "";
            volume_id = "";
            volume_name = "";
            stage_name = "";
            struc_path = "";
            stage_id = "";
        }
    }
}
