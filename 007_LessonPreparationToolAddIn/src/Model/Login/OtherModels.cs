/*
 * Defines the data-contract shapes for a login exchange, to be turned into JSON and back: a
 * top-level LoginModel holds a LoginInfoModel, an OssInfoModel and several other info models, and
 * these in turn hold Subject, TeacherSubject and Data objects. Every member marked DataMember is a
 * private field, so the JSON key is the field name, not the property name. The properties only
 * wrap those fields. Each constructor sets strings to "" and nested objects to fresh instances,
 * but that holds only for objects built in code.
 */
using System.Collections.Generic;
using System.Runtime.Serialization; 
using System.Runtime.Serialization.Json;
namespace LessonPreparationToolAddIn.Model.Login
{
    /// <summary>
    /// Holds four paired id/name strings. The JSON keys are xk_id, xd_id, xd_name and xk_name,
    /// exactly as the fields are spelled.
    /// </summary>
    [DataContract]
    public class SsvtList
    {
        /// <summary>
        /// DataMember on a private field makes the serializer read and write the field directly, so
        /// renaming a field changes the JSON key while renaming its property changes nothing on the
        /// wire.
        /// </summary>
        [DataMember]
        private string xk_id;
        [DataMember]
        private string xd_id;
        [DataMember]
        private string xd_name;
        [DataMember]
        private string xk_name;

        public string Xk_id
        {
            get { return xk_id; }
            set { xk_id = value; }
        }

        public string Xd_id
        {
            get { return xd_id; }
            set { xd_id = value; }
        }

        public string Xd_name
        {
            get { return xd_name; }
            set { xd_name = value; }
        }

        public string Xk_name
        {
            get { return xk_name; }
            set { xk_name = value; }
        }

        /// <summary>
        /// DataContract deserialization does not run this constructor, so a key missing from
        /// incoming JSON leaves its field null rather than "". Only instances created with new get
        /// the empty defaults.
        /// </summary>
        public SsvtList()
        {
            xk_id = "";
            xd_id = "";
            xd_name = "";
            xk_name = "";
        }
    }

    /// <summary>
    /// Holds three strings (username, password, code) as one contract object, all starting empty.
    /// </summary>
    [DataContract]
    public class FromWebUPModel
    {
        [DataMember]
        private string username;
        [DataMember]
        private string password;
        [DataMember]
        private string code;

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public FromWebUPModel()
        {
            username = "";
            password = "";
            code = "";
        }
    }

    /// <summary>
    /// Holds a user's login details: one nested TeacherSubject, a list of Subject objects and a
    /// flat set of string fields, all keyed by the field names below.
    /// </summary>
    [DataContract]
    public class LoginInfoModel
    {
        /// <summary>
        /// Serialized as a nested JSON object using the TeacherSubject contract.
        /// </summary>
        [DataMember]
        private TeacherSubject teacher_subject;
        [DataMember]
        private string xq_id;
        [DataMember]
        private string login_name;
        [DataMember]
        private string base_message;
        [DataMember]
        private string sys_date;
        [DataMember]
        private string token;
        [DataMember]
        private string mac_sum;
        [DataMember]
        private string q_access_token;
        [DataMember]
        private string tel;
        [DataMember]
        private string bureau_id;
        [DataMember]
        private string plat_name;
        /// <summary>
        /// Maps to a JSON array whose items use the Subject contract; an absent key leaves this
        /// null after deserialization.
        /// </summary>
        [DataMember]
        private List<Subject> subject_list;
        [DataMember]
        private string person_id;
        [DataMember]
        private string person_name;
        [DataMember]
        private string bureau_name;
        [DataMember]
        private string background_token;
        [DataMember]
        private string identity;
        [DataMember]
        private string success;
        [DataMember]
        private string notice_status;
        /// <summary>
        /// identify_id and identity_id are separate members with separate keys, so setting one
        /// through its property never changes the other.
        /// </summary>
        [DataMember]
        private string identify_id;
        [DataMember]
        private string identity_id;
        [DataMember]
        private string avatar_url;
        [DataMember]
        private string class_id;

        public string Xq_id
        {
            get { return xq_id; }
            set { xq_id = value; }
        }

        public string Login_name
        {
            get { return login_name; }
            set { login_name = value; }
        }

        public string Base_message
        {
            get { return base_message; }
            set { base_message = value; }
        }

        public string Sys_date
        {
            get { return sys_date; }
            set { sys_date = value; }
        }

        public string Token
        {
            get { return token; }
            set { token = value; }
        }

        public string Mac_sum
        {
            get { return mac_sum; }
            set { mac_sum = value; }
        }

        public string Q_access_token
        {
            get { return q_access_token; }
            set { q_access_token = value; }
        }

        public string Tel
        {
            get { return tel; }
            set { tel = value; }
        }

        public string Bureau_id
        {
            get { return bureau_id; }
            set { bureau_id = value; }
        }

        public string Plat_name
        {
            get { return plat_name; }
            set { plat_name = value; }

        }

        public List<Subject> Subject_list
        {
            get { return subject_list; }
            set { subject_list = value; }
        }

        public string Person_id
        {
            get { return person_id; }
            set { person_id = value; }
        }

        public string Person_name
        {
            get { return person_name; }
            set { person_name = value; }
        }

        public string Bureau_name
        {
            get { return bureau_name; }
            set { bureau_name = value; }
        }

        public string Background_token
        {
            get { return background_token; }
            set { background_token = value; }
        }

        public string Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        public string Success
        {
            get { return success; }
            set { success = value; }
        }

        public string Notice_status
        {
            get { return notice_status; }
            set { notice_status = value; }
        }

        public string Identify_id
        {
            get { return identify_id; }
            set { identify_id = value; }
        }

        public string Identity_id
        {
            get { return identity_id; }
            set { identity_id = value; }
        }

        public string Avatar_url
        {
            get { return avatar_url; }
            set { avatar_url = value; }
        }

        public string Class_id
        {
            get { return class_id; }
            set { class_id = value; }
        }

        public TeacherSubject Teacher_subject
        {
            get { return teacher_subject; }
            set { teacher_subject = value; }
        }
        /// <summary>
        /// Creates non-null nested objects and an empty list so that code building a LoginInfoModel
        /// by hand can read Teacher_subject and Subject_list without null checks.
        /// </summary>
        public LoginInfoModel()
        {
            teacher_subject = new TeacherSubject();
            xq_id = "";
            login_name = "";
            base_message = "";
            sys_date = "";
            token = "";
            mac_sum = "";
            q_access_token = "";
            tel = "";
            bureau_id = "";
            plat_name = "";
            subject_list = new List<Subject>();
            person_id = "";
            person_name = "";
            bureau_name = "";
            background_token = "";
            identity = "";
            success = "";
            notice_status = "";
            identify_id = "";
            identity_id = "";
            avatar_url = "";
            class_id = "";
        }
    }

    /// <summary>
    /// Holds one stage/subject pair as three strings; this is the item type of
    /// LoginInfoModel.subject_list.
    /// </summary>
    [DataContract]
    public class Subject
    {
        [DataMember]
        private string stage_name;
        [DataMember]
        private string subject_id;
        [DataMember]
        private string subject_name;

        public string Stage_name
        {
            get { return stage_name; }
            set { stage_name = value; }
        }

        public string Subject_id
        {
            get { return subject_id; }
            set { subject_id = value; }
        }

        public string Subject_name
        {
            get { return subject_name; }
            set { subject_name = value; }
        }

        public Subject()
        {
            stage_name = "";
            subject_id = "";
            subject_name = "";
        }
    }

    /// <summary>
    /// Has the same three members as Subject plus stage_id, so the two serialize to different JSON
    /// shapes and are not interchangeable.
    /// </summary>
    [DataContract]
    public class TeacherSubject
    {
        [DataMember]
        private string subject_name;
        [DataMember]
        private string subject_id;
        [DataMember]
        private string stage_name;
        [DataMember]
        private string stage_id;

        public string Subject_name
        {
            get { return subject_name; }
            set { subject_name = value; }
        }

        public string Subject_id
        {
            get { return subject_id; }
            set { subject_id = value; }
        }

        public string Stage_name
        {
            get { return stage_name; }
            set { stage_name = value; }
        }

        public string Stage_id
        {
            get { return stage_id; }
            set { stage_id = value; }
        }

        public TeacherSubject()
        {
            subject_name = "";
            subject_id = "";
            stage_name = "";
            stage_id = "";
        }
    }

    /// <summary>
    /// Top-level contract grouping the success string with six nested info objects, each serialized
    /// under its field name as a JSON object.
    /// </summary>
    [DataContract]
    public class LoginModel
    {
        [DataMember]
        private TeachingProgessInfoModel teaching_progress_info;
        [DataMember]
        private CrmInfoModel crm_info;
        [DataMember]
        private string success;
        /// <summary>
        /// The JSON key here is "OssInfo_info", taken from the field. The property OssInfo_info1
        /// that wraps it has no effect on serialization.
        /// </summary>
        [DataMember]
        private OssInfoModel OssInfo_info;
        [DataMember]
        private SchemeInfoModel scheme_info;
        [DataMember]
        private StrucInfoModel struc_info;
        [DataMember]
        private LoginInfoModel login_info;

        public TeachingProgessInfoModel Teaching_progress_info
        {
            get { return teaching_progress_info; }
            set { teaching_progress_info = value; }
        }

        public CrmInfoModel Crm_info
        {
            get { return crm_info; }
            set { crm_info = value; }
        }

        public string Success
        {
            get { return success; }
            set { success = value; }
        }

        public OssInfoModel OssInfo_info1
        {
            get { return OssInfo_info; }
            set { OssInfo_info = value; }
        }

        public SchemeInfoModel Scheme_info
        {
            get { return scheme_info; }
            set { scheme_info = value; }
        }

        public StrucInfoModel Struc_info
        {
            get { return struc_info; }
            set { struc_info = value; }
        }

        public LoginInfoModel Login_info
        {
            get { return login_info; }
            set { login_info = value; }
        }

        /// <summary>
        /// Fills every nested member with a new instance, which calls each nested type's own
        /// constructor in turn. Deserialized objects skip all of this, so nested members absent
        /// from the JSON stay null.
        /// </summary>
        public LoginModel()
        {
            teaching_progress_info = new TeachingProgessInfoModel();
            crm_info = new CrmInfoModel();
            success = "";
            OssInfo_info = new OssInfoModel();
            scheme_info = new SchemeInfoModel();
            struc_info = new StrucInfoModel();
            login_info = new LoginInfoModel();
        }
    }

    /// <summary>
    /// Unlike the other contracts, this one exposes public fields directly, and those fields are
    /// its JSON keys.
    /// </summary>
    [DataContract]
    public class LoginModelWithID
    {
        /// <summary>
        /// A plain string, so any structured content inside it stays as text to the serializer and
        /// is not bound to a contract type here.
        /// </summary>
        [DataMember]
        public string login_data;
        [DataMember]
        public string guid;
        [DataMember]
        public string msg_type;
        /// <summary>
        /// A bool that the constructor leaves at its default of false; a missing key in incoming
        /// JSON also leaves it false.
        /// </summary>
        [DataMember]
        public bool isShowSwf;

        public LoginModelWithID()
        {
            login_data = "";
            guid = "";
            msg_type = "";
        }
    }

    #region oss 
    /// <summary>
    /// Wraps a reply as success, extra and msg strings plus a nested Data object holding the
    /// storage settings.
    /// </summary>
    [DataContract]
    public class OssInfoModel
    {
        [DataMember]
        private string success;
        [DataMember]
        private string extra;
        [DataMember]
        private Data data;
        [DataMember]
        private string msg;

        public string Success
        {
            get { return success; }
            set { success = value; }
        }

        public string Extra
        {
            get { return extra; }
            set { extra = value; }
        }

        /// <summary>
        /// The property is named the same as its type Data, which C# allows; inside this class,
        /// Data refers to the property.
        /// </summary>
        public Data Data
        {
            get { return data; }
            set { data = value; }
        }

        public string Msg
        {
            get { return msg; }
            set { msg = value; }
        }

        public OssInfoModel()
        {
            success = "";
            extra = "";
            data = new Data();
            msg = "";
        }
    }

    /// <summary>
    /// Holds seven storage-related strings (URLs, path, bucket name, store type and an access key
    /// id) serialized under the field names.
    /// </summary>
    [DataContract]
    public class Data
    {
        [DataMember]
        private string oss_down_url;
        [DataMember]
        private string bucket_domain_url;
        [DataMember]
        private string resource_path;
        [DataMember]
        private string bucket_name;
        [DataMember]
        private string store_type;
        [DataMember]
        private string accesskey_id;
        [DataMember]
        private string oss_url;

        public string Oss_down_url
        {
            get { return oss_down_url; }
            set { oss_down_url = value; }
        }

        public string Bucket_domain_url
        {
            get { return bucket_domain_url; }
            set { bucket_domain_url = value; }
        }

        public string Resource_path
        {
            get { return resource_path; }
            set { resource_path = value; }
        }

        public string Bucket_name
        {
            get { return bucket_name; }
            set { bucket_name = value; }
        }

        public string Store_type
        {
            get { return store_type; }
            set { store_type = value; }
        }

        public string Accesskey_id
        {
            get { return accesskey_id; }
            set { accesskey_id = value; }
        }

        public string Oss_url
        {
            get { return oss_url; }
            set { oss_url = value; }
        }

        /// <summary>
        /// Starts every string empty so that a hand-built OssInfoModel carries a fully non-null
        /// Data object.
        /// </summary>
        public Data()
        {
            oss_down_url = "";
            bucket_domain_url = "";
            resource_path = "";
            bucket_name = "";
            store_type = "";
            accesskey_id = "";
            oss_url = "";
        }
    }
    #endregion
}
