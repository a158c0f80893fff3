/*
 * Declares serializable data shapes and nothing else: there is no logic, shared state or required
 * call order, only fields and accessors. The nesting runs DsVolumeSchemeModel to VolumeList rows,
 * SectionListModel to DSSection to Structure, BB_List to BB, SaveResType to ResType, and Subject
 * to Scheme. Under a DataContract, only members marked DataMember are written or read, and with no
 * Name given, each marked member's own name (mostly snake_case fields) is its key. The unmarked
 * PascalCase properties are plain accessors over those fields. Scheme and Subject carry no
 * contract attributes at all.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.View
{
    /// <summary>
    /// Only structure_list is marked here, so the key is "structure_list". The StructureList
    /// property just reads and writes that same field and is never serialized itself.
    /// </summary>
    [DataContract]
    class DSSection : BaseStructure
    {
        [DataMember]
        List<Structure> structure_list;

        public List<Structure> StructureList
        {
            get
            {
                return structure_list;
            }

            set
            {
                structure_list = value;
            }
        }
    }

    /// <summary>
    /// Pairs a list of sections with a boolean status flag. Both are private fields, which
    /// DataMember still includes, because the contract is opt-in by attribute, not by access level.
    /// </summary>
    [DataContract]
    class SectionListModel
    {
        [DataMember]
        private List<DSSection> section_list;
        /// <summary>
        /// Unlike DsVolumeSchemeModel, this flag is a real bool. A new instance therefore starts at
        /// false rather than an empty string.
        /// </summary>
        [DataMember]
        private bool success;
        public List<DSSection> SectionList
        {
            get
            {
                return section_list;
            }
            set
            {
                section_list = value;
            }
        }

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
    }

    /// <summary>
    /// Each value exists twice in code, as a public marked field and a public unmarked property
    /// over it. Only the field is serialized, so each value appears once, under the snake_case
    /// name. Writing through either the field or the property changes the same storage.
    /// </summary>
    [DataContract]
    public class VolumeList
    {
        /// <summary>
        /// All six values are plain strings that start as "" on construction. Flags and numbers
        /// such as has_children or level are compared as text, so "1" and "01" count as different
        /// values.
        /// </summary>
        [DataMember]
        public string sort_id = "";
        [DataMember]
        public string parent_id = "";
        [DataMember]
        public string has_children = "";
        [DataMember]
        public string structure_name = "";
        [DataMember]
        public string structure_id = "";
        [DataMember]
        public string level = "";

        public string Sort_id
        {
            get
            {
                return sort_id;
            }
            set
            {
                sort_id = value;
            }
        }

        public string Parent_id
        {
            get
            {
                return parent_id;
            }
            set
            {
                parent_id = value;
            }
        }

        public string Has_children
        {
            get
            {
                return has_children;
            }
            set
            {
                has_children = value;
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

        public string Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }
    }

    /// <summary>
    /// Collects the subject, stage and scheme names and ids together with their VolumeList rows.
    /// Here success is a string, so a check against it is a string comparison, not a bool test as
    /// in SectionListModel or BB_List.
    /// </summary>
    [DataContract]
    public class DsVolumeSchemeModel
    {
        [DataMember]
        public string success = "";
        [DataMember]
        public SchemeInfo scheme_info;
        [DataMember]
        public string subject_name = "";
        [DataMember]
        public string stage_name = "";
        [DataMember]
        public string scheme_name = "";
        [DataMember]
        public string stage_id = "";
        [DataMember]
        public string subject_id = "";
        [DataMember]
        public List<VolumeList> volume_list = new List<VolumeList>();

        public string Success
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

        public SchemeInfo Scheme_info
        {
            get
            {
                return scheme_info;
            }

            set
            {
                scheme_info = value;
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
        /// The setter replaces the list reference outright and accepts null. Code that holds the
        /// old list keeps a reference that is no longer attached to this model.
        /// </summary>
        public List<VolumeList> Volume_list
        {
            get
            {
                return volume_list;
            }

            set
            {
                volume_list = value;
            }
        }
    }

    /// <summary>
    /// Here the auto-properties themselves carry DataMember, so the keys are "success" and
    /// "version_list" and there are no separate backing fields to mirror.
    /// </summary>
    [DataContract]
    public class BB_List
    {
        [DataMember]
        public bool success { get; set; }

        [DataMember]
        public List<BB> version_list { get; set; }
    }

    [DataContract]
    public class BB
    {
        [DataMember]
        public string version_id { get; set; }

        [DataMember]
        public string version_name { get; set; }
    }

    /// <summary>
    /// The public property is named LResType1, but the marked field is list, so the serialized key
    /// is "list", not the property name.
    /// </summary>
    [DataContract]
    class SaveResType
    {
        [DataMember]
        private bool success;
        /// <summary>
        /// Null until assigned, since no initializer is given.
        /// </summary>
        [DataMember]
        private List<ResType> list;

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

        public List<ResType> LResType1
        {
            get
            {
                return list;
            }
            set
            {
                list = value;
            }
        }
    }

    /// <summary>
    /// Nine private fields, all marked and all strings, are exposed through matching properties.
    /// Values such as create_time, ts and is_del are kept as raw text and are never parsed or
    /// validated here, so any date or flag handling happens in the code that reads them.
    /// </summary>
    [DataContract]
    class ResType
    {
        [DataMember]
        private string res_num;
        [DataMember]
        private string res_type;
        [DataMember]
        private string id;
        [DataMember]
        private string is_del;
        [DataMember]
        private string package_id;
        [DataMember]
        private string create_time;
        [DataMember]
        private string custom_flag;
        [DataMember]
        private string ts;
        [DataMember]
        private string name;

        public string Res_num {
            get {
                return res_num;
            }

            set {
                res_num = value;
            }
        }

        public string Res_type {
            get {
                return res_type;
            }

            set {
                res_type = value;
            }
        }

        public string Id {
            get {
                return id;
            }

            set {
                id = value;
            }
        }

        public string Is_del {
            get {
                return is_del;
            }

            set {
                is_del = value;
            }
        }

        public string Package_id {
            get {
                return package_id;
            }

            set {
                package_id = value;
            }
        }

        public string Create_time {
            get {
                return create_time;
            }

            set {
                create_time = value;
            }
        }

        public string Custom_flag {
            get {
                return custom_flag;
            }

            set {
                custom_flag = value;
            }
        }

        public string Ts {
            get {
                return ts;
            }

            set {
                ts = value;
            }
        }

        public string Name {
            get {
                return name;
            }

            set {
                name = value;
            }
        }
    }

    /// <summary>
    /// A plain name and id pair with no contract attributes. Both fields default to null, not "",
    /// unlike the contract classes above.
    /// </summary>
    public class Scheme
    {
        private string schemeName;
        private string schemeId;
        public string SchemeName
        {
            get
            {
                return schemeName;
            }
            set
            {
                schemeName = value;
            }
        }
        public string SchemeId
        {
            get
            {
                return schemeId;
            }
            set
            {
                schemeId = value;
            }
        }
    }

    /// <summary>
    /// Groups Scheme entries under one subject id and name. The lstSchemes property exposes the
    /// private schemes field, which stays null until a list is assigned.
    /// </summary>
    public class Subject
    {
        private string subjectId;
        private string subjectName;
        private List<Scheme> schemes;
        public string SubjectId
        {
            get
            {
                return subjectId;
            }
            set
            {
                subjectId = value;
            }
        }
        public string SubjectName
        {
            get
            {
                return subjectName;
            }
            set
            {
                subjectName = value;
            }
        }
        public List<Scheme> lstSchemes {
            get
            {
                return schemes;
            }
            set
            {
                schemes = value;
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as VolumeList but with private fields: the marked fields carry the
    /// keys and the public properties are unmarked accessors over them. All eleven values are
    /// strings that start as "" on construction.
    /// </summary>
    [DataContract]
    public class DsSchemeProcessModel
    {
        [DataMember]
        private string current_ts = "";
        [DataMember]
        private string stage_name = "";
        [DataMember]
        private string volume_name = "";
        [DataMember]
        private string scheme_id = "";
        /// <summary>
        /// The structure path is held as a single opaque string, with no splitting or checks in
        /// this class.
        /// </summary>
        [DataMember]
        private string struc_path = "";
        [DataMember]
        private string subject_name = "";
        /// <summary>
        /// As in DsVolumeSchemeModel, success is text here, not a bool.
        /// </summary>
        [DataMember]
        private string success = "";
        [DataMember]
        private string volume_id = "";
        [DataMember]
        private string scheme_name = "";
        [DataMember]
        private string stage_id = "";
        [DataMember]
        private string subject_id = "";

        public string Current_ts {
            get {
                return current_ts;
            }

            set {
                current_ts = value;
            }
        }

        public string Stage_name {
            get {
                return stage_name;
            }

            set {
                stage_name = value;
            }
        }

        public string Volume_name {
            get {
                return volume_name;
            }

            set {
                volume_name = value;
            }
        }

        public string Scheme_id {
            get {
                return scheme_id;
            }

            set {
                scheme_id = value;
            }
        }

        public string Struc_path {
            get {
                return struc_path;
            }

            set {
                struc_path = value;
            }
        }

        public string Subject_name {
            get {
                return subject_name;
            }

            set {
                subject_name = value;
            }
        }

        public string Success {
            get {
                return success;
            }

            set {
                success = value;
            }
        }

        public string Volume_id {
            get {
                return volume_id;
            }

            set {
                volume_id = value;
            }
        }

        public string Scheme_name {
            get {
                return scheme_name;
            }

            set {
                scheme_name = value;
            }
        }

        public string Stage_id {
            get {
                return stage_id;
            }

            set {
                stage_id = value;
            }
        }

        public string Subject_id {
            get {
                return subject_id;
            }

            set {
                subject_id = value;
            }
        }
    }
}
