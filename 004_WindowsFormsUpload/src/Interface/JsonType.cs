/*
 * Defines the data-contract types a data-contract serializer maps payloads onto: subject lists,
 * question types, organization and group records, tree nodes, versions, media and usage types,
 * class and topic tables, paged question, resource and paper listings, and a URL/status message.
 * Most types come as a pair: a wrapper that holds a list or a single object, and the element type
 * that list holds. Only members marked DataMember are serialized, and each serialized name is the
 * field or property name exactly as written, so spelling and casing here must match the payload
 * keys. A key missing from the payload leaves its member at its default (null, or false for the
 * one bool), so callers must check lists and strings before use.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace WindowsFormsUpload.Interface
{
    /// <summary>
    /// Wrapper for one entry that carries its own id and name plus the nested subject list. The
    /// private fields are what gets serialized, under the keys xd_id, xd_name and subject_list.
    /// </summary>
    [DataContract]
    public class XK_list
    {
        /// <summary>
        /// The serializer writes this field directly and bypasses the Xd_id setter, so any logic
        /// added to a setter will not run during deserialization.
        /// </summary>
        [DataMember]
        private string xd_id;
        [DataMember]
        private string xd_name;
        /// <summary>
        /// Null, not empty, when the payload has no subject_list key; iterate only after a null
        /// check.
        /// </summary>
        [DataMember]
        private List<XK> subject_list;
        /// <summary>
        /// The public properties carry no DataMember, so they add no keys of their own; they only
        /// expose the serialized fields to the rest of the program.
        /// </summary>
        public string Xd_id
        {
            get { return this.xd_id; }
            set { this.xd_id = value; }
        }
        public string Xd_name
        {
            get { return this.xd_name; }
            set { this.xd_name = value; }
        }
        public List<XK> Subject_list
        {
            get { return this.subject_list; }
            set { this.subject_list = value; }
        }
    }

    /// <summary>
    /// Element of XK_list.subject_list, read from the keys subject_id and subject_name.
    /// </summary>
    [DataContract]
    public class XK
    {
        [DataMember]
        private string subject_id;
        [DataMember]
        private string subject_name;
        public string Subject_id
        {
            get { return this.subject_id; }
            set { this.subject_id = value; }
        }
        public string Subject_name
        {
            get { return this.subject_name; }
            set { this.subject_name = value; }
        }
    }

    /// <summary>
    /// Uses public auto-properties marked DataMember, so the keys are the property names
    /// themselves: success and xdkm_list.
    /// </summary>
    [DataContract]
    public class LastLogin_list
    {
        /// <summary>
        /// Kept as a string, so the caller compares text rather than a boolean; a payload that
        /// sends a JSON boolean here may not fit this member.
        /// </summary>
        [DataMember]
        public string success { get; set; }
        /// <summary>
        /// Plain string array with no element type, so each entry arrives as raw text for the
        /// caller to split or interpret.
        /// </summary>
        [DataMember]
        public string[] xdkm_list { get; set; }
    }

    /// <summary>
    /// Wrapper whose only key is qt_list; the Qt_list property just exposes that private field.
    /// </summary>
    [DataContract]
    public class QusetionType_list
    {
        [DataMember]
        private List<QusetionType> qt_list;

        public List<QusetionType> Qt_list
        {
            get
            {
                return qt_list;
            }

            set
            {
                qt_list = value;
            }
        }
    }

    /// <summary>
    /// Element of qt_list, with three string keys qt_id, qt_name and qt_type; qt_type stays a
    /// string even when the value is a code.
    /// </summary>
    [DataContract]
    public class QusetionType
    {
        [DataMember]
        private string qt_id;
        [DataMember]
        private string qt_name;
        [DataMember]
        private string qt_type;
        public string Qt_id
        {
            get
            {
                return qt_id;
            }

            set
            {
                qt_id = value;
            }
        }

        public string Qt_name
        {
            get
            {
                return qt_name;
            }

            set
            {
                qt_name = value;
            }
        }

        public string Qt_type
        {
            get
            {
                return qt_type;
            }

            set
            {
                qt_type = value;
            }
        }
    }


    /// <summary>
    /// Unlike most wrappers here, it holds a single object under the key groupInfo rather than a
    /// list.
    /// </summary>
    [DataContract]
    public class Share_list
    {
        [DataMember]
        private Share groupInfo;

        public Share GroupInfo
        {
            get { return groupInfo; }
            set { groupInfo = value; }
        }
    }

    /// <summary>
    /// The private fields use upper-case names, so the payload keys must be upper case too, for
    /// example B_REQUEST and ORG_NAME; lower-case keys would leave these fields null.
    /// </summary>
    [DataContract]
    public class Share
    {
        [DataMember]
        private string B_REQUEST;
        [DataMember]
        private string CREATE_TIME;
        [DataMember]
        private string ID;
        [DataMember]
        private string MEMBER_TYPE;
        [DataMember]
        private string ORG_ID;
        [DataMember]
        private string ORG_NAME;
        [DataMember]
        private string STATE_ID;

        /// <summary>
        /// Each public property repeats the field name with an m prefix; renaming these is
        /// harmless, but renaming the fields changes the serialized keys.
        /// </summary>
        public string mB_REQUEST
        {
            get { return B_REQUEST; }
            set { B_REQUEST = value; }
        }

        public string mCREATE_TIME
        {
            get { return CREATE_TIME; }
            set { CREATE_TIME = value; }
        }

        public string mID
        {
            get { return ID; }
            set { ID = value; }
        }

        public string mMEMBER_TYPE
        {
            get { return MEMBER_TYPE; }
            set { MEMBER_TYPE = value; }
        }

        public string mORG_ID
        {
            get { return ORG_ID; }
            set { ORG_ID = value; }
        }

        public string mORG_NAME
        {
            get { return ORG_NAME; }
            set { ORG_NAME = value; }
        }

        public string mSTATE_ID
        {
            get { return STATE_ID; }
            set { STATE_ID = value; }
        }
    }
    /// <summary>
    /// The list key is tree_list in lower case, because the serialized name comes from the
    /// auto-property name.
    /// </summary>
    [DataContract]
    public class Tree_List
    {
        [DataMember]
        public List<Tree> tree_list { get; set; }
    }
    /// <summary>
    /// Mixes both styles in one type: name is a private serialized field, while id, pId, isParent
    /// and structure_code are serialized auto-properties.
    /// </summary>
    [DataContract]
    public class Tree
    {
        /// <summary>
        /// Serialized as name; the Name property below has no DataMember and so adds no Name key.
        /// </summary>
        [DataMember]
        private string name;
        [DataMember]
        public string id { get; set; }
        /// <summary>
        /// The key is pId with a capital I; a payload that sends pid or PId leaves this null.
        /// </summary>
        [DataMember]
        public string pId { get; set; }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Held as a string, not a bool, so tests must compare text (for example "true") instead of
        /// using it as a condition directly.
        /// </summary>
        [DataMember]
        public string isParent { get; set; }
        [DataMember]
        public string structure_code { get; set; }
    }

    /// <summary>
    /// Here success is a bool, unlike the string success members in the other wrappers, so the
    /// payload value has to be a real boolean for this member to fill.
    /// </summary>
    [DataContract]
    public class BB_List
    {
        [DataMember]
        public bool success { get; set; }
        /// <summary>
        /// Holds BB elements under the key version_list; it is null when the key is absent.
        /// </summary>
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
    /// Status and list wrapper; the list key is mt_list and success stays a string.
    /// </summary>
    [DataContract]
    public class MTLX_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public List<MTLX> mt_list { get; set; }
    }
    [DataContract]
    public class MTLX
    {
        /// <summary>
        /// Element of mt_list with keys id and media_type.
        /// </summary>
        [DataMember]
        public string id { get; set; }
        [DataMember]
        public string media_type { get; set; }
    }
    /// <summary>
    /// The list key is the bare word list, so a payload using any other key leaves this wrapper's
    /// list null.
    /// </summary>
    [DataContract]
    public class UsingType_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public List<UsingType> list { get; set; }
    }
    [DataContract]
    public class UsingType
    {
        /// <summary>
        /// Element of the list above, read from app_type_id and app_type_name.
        /// </summary>
        [DataMember]
        public string app_type_id { get; set; }
        [DataMember]
        public string app_type_name { get; set; }
    }

    /// <summary>
    /// Wrapper for WebGroup records.
    /// </summary>
    [DataContract]
    public class Group_list
    {
        /// <summary>
        /// The serialized key is group_List with a capital L, taken from this field; the property
        /// of the same spelling is a separate, unserialized member.
        /// </summary>
        [DataMember]
        private List<WebGroup> group_List;

        public List<WebGroup> Group_List
        {
            get { return group_List; }
            set { group_List = value; }
        }
    }
    [DataContract]
    public class WebGroup
    {
        /// <summary>
        /// Element of group_List with keys group_id and group_name.
        /// </summary>
        [DataMember]
        private string group_id;
        [DataMember]
        private string group_name;

        public string Group_id
        {
            get { return group_id; }
            set { group_id = value; }
        }

        public string Group_name
        {
            get { return group_name; }
            set { group_name = value; }
        }
    }
    /// <summary>
    /// Wrapper whose key comes from the private field table_List; Topic_List uses the same key for
    /// a different element type.
    /// </summary>
    [DataContract]
    public class TestClass_List
    {
        [DataMember]
        private List<TestClass> table_List;

        public List<TestClass> Table_List
        {
            get { return table_List; }
            set { table_List = value; }
        }
    }
    [DataContract]
    public class TestClass
    {
        /// <summary>
        /// Upper-case fields give upper-case keys (BUREAU_ID, CLASS_NAME and so on); every value,
        /// including years and sort ids, arrives as a string.
        /// </summary>
        [DataMember]
        private string BUREAU_ID;
        [DataMember]
        private string B_USE;
        [DataMember]
        private string CLASS_ID;
        [DataMember]
        private string CLASS_NAME;
        [DataMember]
        private string CREATE_TIME;
        [DataMember]
        private string ENTRANCE_YEAR;
        [DataMember]
        private string ID;
        [DataMember]
        private string SORT_ID;
        [DataMember]
        private string STAGE_ID;
        [DataMember]
        private string SUBJECT_ID;
        [DataMember]
        private string TEACHER_ID;

        /// <summary>
        /// The public properties add a leading underscore to each field name; code elsewhere reads
        /// the record through these names, not the field names.
        /// </summary>
        public string _BUREAU_ID
        {
            get { return BUREAU_ID; }
            set { BUREAU_ID = value; }
        }

        public string _B_USE
        {
            get { return B_USE; }
            set { B_USE = value; }
        }

        public string _CLASS_ID
        {
            get { return CLASS_ID; }
            set { CLASS_ID = value; }
        }

        public string _CLASS_NAME
        {
            get { return CLASS_NAME; }
            set { CLASS_NAME = value; }
        }

        public string _CREATE_TIME
        {
            get { return CREATE_TIME; }
            set { CREATE_TIME = value; }
        }

        public string _ENTRANCE_YEAR
        {
            get { return ENTRANCE_YEAR; }
            set { ENTRANCE_YEAR = value; }
        }

        public string _ID
        {
            get { return ID; }
            set { ID = value; }
        }

        public string _SORT_ID
        {
            get { return SORT_ID; }
            set { SORT_ID = value; }
        }

        public string _STAGE_ID
        {
            get { return STAGE_ID; }
            set { STAGE_ID = value; }
        }

        public string _SUBJECT_ID
        {
            get { return SUBJECT_ID; }
            set { SUBJECT_ID = value; }
        }

        public string _TEACHER_ID
        {
            get { return TEACHER_ID; }
            set { TEACHER_ID = value; }
        }
    }
    /// <summary>
    /// Same shape and same table_List key as TestClass_List; the element type is picked by the
    /// wrapper type the caller deserializes into, not by the payload.
    /// </summary>
    [DataContract]
    public class Topic_List
    {
        [DataMember]
        private List<Topic> table_List;

        public List<Topic> Table_List
        {
            get { return table_List; }
            set { table_List = value; }
        }
    }
    [DataContract]
    public class Topic
    {
        /// <summary>
        /// Upper-case keys such as CREATERID, GLASSID and TOPCONTENT must match the payload exactly
        /// as spelled here.
        /// </summary>
        [DataMember]
        private string CREATERID;
        [DataMember]
        private string CREATETIME;
        [DataMember]
        private string GLASSID;
        [DataMember]
        private string ID;
        [DataMember]
        private string SUBJECTID;
        [DataMember]
        private string TOPCONTENT;
        [DataMember]
        private string TOPNAME;

        /// <summary>
        /// Underscore-prefixed accessors, built the same way as TestClass's.
        /// </summary>
        public string _CREATERID
        {
            get { return CREATERID; }
            set { CREATERID = value; }
        }

        public string _CREATETIME
        {
            get { return CREATETIME; }
            set { CREATETIME = value; }
        }

        public string _GLASSID
        {
            get { return GLASSID; }
            set { GLASSID = value; }
        }

        public string _ID
        {
            get { return ID; }
            set { ID = value; }
        }

        public string _SUBJECTID
        {
            get { return SUBJECTID; }
            set { SUBJECTID = value; }
        }

        public string _TOPCONTENT
        {
            get { return TOPCONTENT; }
            set { TOPCONTENT = value; }
        }

        public string _TOPNAME
        {
            get { return TOPNAME; }
            set { TOPNAME = value; }
        }
    }

    /// <summary>
    /// Paged wrapper whose paging values are all strings, so a caller must parse them, for example
    /// int.Parse(TotalPage), before doing arithmetic with them.
    /// </summary>
    [DataContract]
    public class Qstn_List
    {
        [DataMember]
        private string totalRow;
        [DataMember]
        private string totalPage;
        [DataMember]
        private string pageNumber;
        [DataMember]
        private string pageSize;
        /// <summary>
        /// Question entries under the key list; null if the payload has no list.
        /// </summary>
        [DataMember]
        private List<QstnInfo> list;
        public string TotalRow
        {
            get { return this.totalRow; }
            set { this.totalRow = value; }
        }

        public string TotalPage
        {
            get { return this.totalPage; }
            set { this.totalPage = value; }
        }

        public string PageNumber
        {
            get { return this.pageNumber; }
            set { this.pageNumber = value; }
        }

        public string PageSize
        {
            get { return this.pageSize; }
            set { this.pageSize = value; }
        }
        public List<QstnInfo> List
        {
            get { return this.list; }
            set { this.list = value; }
        }
    }
    /// <summary>
    /// Each entry pairs an id with a nested question object stored under the key json_question.
    /// </summary>
    [DataContract]
    public class QstnInfo
    {
        [DataMember]
        private string id;
        /// <summary>
        /// Nested contract: the question object is deserialized into JsonQuestion, not kept as raw
        /// text.
        /// </summary>
        [DataMember]
        private JsonQuestion json_question;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public JsonQuestion Json_Question
        {
            get { return json_question; }
            set { json_question = value; }
        }
    }
    /// <summary>
    /// Question detail with every value kept as a string; numeric-looking keys such as height,
    /// option_count and use_count must be converted by the reader.
    /// </summary>
    [DataContract]
    public class JsonQuestion
    {
        [DataMember]
        private string create_time;
        [DataMember]
        private string height;
        [DataMember]
        private string nd_id;
        [DataMember]
        private string nd_star;
        [DataMember]
        private string option_count;
        [DataMember]
        private string qt_id;
        [DataMember]
        private string qt_name;
        [DataMember]
        private string qt_type;
        [DataMember]
        private string question_id_char;
        [DataMember]
        private string structure_id_int;
        [DataMember]
        private string structure_path;
        /// <summary>
        /// Nested list of ChildQuestion; because that type declares no members, each child is read
        /// as an empty object.
        /// </summary>
        [DataMember]
        private List<ChildQuestion> t_child;
        [DataMember]
        private string t_id;
        [DataMember]
        private string t_range;
        [DataMember]
        private string t_title;
        [DataMember]
        private string use_count;
        [DataMember]
        private string zsd;

        public string Create_time
        {
            get { return create_time; }
            set { create_time = value; }
        }
        public string Height
        {
            get { return height; }
            set { height = value; }
        }
        public string Nd_Id
        {
            get { return nd_id; }
            set { nd_id = value; }
        }
        public string Nd_Star
        {
            get { return nd_star; }
            set { nd_star = value; }
        }
        public string Option_Count
        {
            get { return option_count; }
            set { option_count = value; }
        }
        public string Qt_Id
        {
            get { return qt_id; }
            set { qt_id = value; }
        }
        public string Qt_Name
        {
            get { return qt_name; }
            set { qt_name = value; }
        }
        public string Qt_Type
        {
            get { return qt_type; }
            set { qt_type = value; }
        }
        public string Question_Id_Char
        {
            get { return question_id_char; }
            set { question_id_char = value; }
        }
        public string Structure_Id_Int
        {
            get { return structure_id_int; }
            set { structure_id_int = value; }
        }
        public string Structure_Path
        {
            get { return structure_path; }
            set { structure_path = value; }
        }

        public List<ChildQuestion> T_Child
        {
            get { return t_child; }
            set { t_child = value; }
        }
        public string T_Id
        {
            get { return t_id; }
            set { t_id = value; }
        }
        public string T_Range
        {
            get { return t_range; }
            set { t_range = value; }
        }
        public string T_Title
        {
            get { return t_title; }
            set { t_title = value; }
        }
        public string Use_Count
        {
            get { return use_count; }
            set { use_count = value; }
        }
        public string Zsd
        {
            get { return zsd; }
            set { zsd = value; }
        }
    }
    /// <summary>
    /// Declares no DataMember, so any keys inside a child question are dropped on deserialization
    /// and lost on any later re-serialization.
    /// </summary>
    [DataContract]
    public class ChildQuestion
    {

    }

    /// <summary>
    /// Paged resource listing with a string success flag, four string paging values and the entries
    /// under list.
    /// </summary>
    [DataContract]
    public class ZY_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalRow { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public string pageNumber { get; set; }
        [DataMember]
        public string pageSize { get; set; }
        /// <summary>
        /// Null when the key is missing; an empty page shows up as an empty list only if the
        /// payload sends one.
        /// </summary>
        [DataMember]
        public List<ZY> list { get; set; }
    }

    /// <summary>
    /// Resource record whose keys are all snake case and all strings, including sizes, counts and
    /// dimensions.
    /// </summary>
    [DataContract]
    public class ZY
    {
        [DataMember]
        public string iid { get; set; }
        [DataMember]
        public string resource_id_int { get; set; }
        [DataMember]
        public string resource_id_char { get; set; }
        [DataMember]
        public string resource_title { get; set; }
        [DataMember]
        public string resource_type_name { get; set; }
        [DataMember]
        public string resource_format { get; set; }
        [DataMember]
        public string resource_page { get; set; }
        [DataMember]
        public string resource_size { get; set; }
        [DataMember]
        public string create_time { get; set; }
        [DataMember]
        public string down_count { get; set; }
        [DataMember]
        public string file_id { get; set; }
        [DataMember]
        public string thumb_id { get; set; }
        [DataMember]
        public string preview_status { get; set; }
        [DataMember]
        public string structure_id { get; set; }
        [DataMember]
        public string scheme_id_int { get; set; }
        [DataMember]
        public string person_name { get; set; }
        [DataMember]
        public string width { get; set; }
        [DataMember]
        public string height { get; set; }
        [DataMember]
        public string parent_structure_name { get; set; }
        [DataMember]
        public string bk_type_name { get; set; }
        [DataMember]
        public string beike_type { get; set; }
        /// <summary>
        /// Separate from resource_size; both are strings, and this one is the value to parse when a
        /// number is needed.
        /// </summary>
        [DataMember]
        public string resource_size_int { get; set; }
        [DataMember]
        public string resource_type { get; set; }
        [DataMember]
        public string person_id { get; set; }
        [DataMember]
        public string material_type { get; set; }
        /// <summary>
        /// The same for_urlencoder_url and for_iso_url keys appear in CloudPaper and MyZY, while
        /// FormatMsg uses camel-case names, so values have to be copied across by hand.
        /// </summary>
        [DataMember]
        public string for_urlencoder_url { get; set; }
        [DataMember]
        public string for_iso_url { get; set; }
        [DataMember]
        public string url_code { get; set; }
    }
    //云试卷
    [DataContract]
    public class CloudPapers_List
    {
        /// <summary>
        /// Same paged envelope as ZY_List; only the element type under list differs.
        /// </summary>
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalRow { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public string pageNumber { get; set; }
        [DataMember]
        public string pageSize { get; set; }
        [DataMember]
        public List<CloudPaper> list { get; set; }
    }

    [DataContract]
    public class CloudPaper
    {
        /// <summary>
        /// Paper record with every key a string, ti_num and page included.
        /// </summary>
        [DataMember]
        public string iid { get; set; }
        [DataMember]
        public string paper_id { get; set; }
        [DataMember]
        public string paper_name { get; set; }
        [DataMember]
        public string ti_num { get; set; }
        [DataMember]
        public string create_time { get; set; }
        [DataMember]
        public string paper_source { get; set; }
        [DataMember]
        public string preview_status { get; set; }
        /// <summary>
        /// The key is extenstion exactly as written; changing this spelling would stop the value
        /// from filling.
        /// </summary>
        [DataMember]
        public string extenstion { get; set; }
        [DataMember]
        public string file_id { get; set; }
        [DataMember]
        public string page { get; set; }
        [DataMember]
        public string parent_structure_name { get; set; }
        [DataMember]
        public string paper_id_char { get; set; }
        [DataMember]
        public string paper_id_int { get; set; }
        [DataMember]
        public string person_id { get; set; }
        [DataMember]
        public string for_urlencoder_url { get; set; }
        [DataMember]
        public string for_iso_url { get; set; }
    }

    /// <summary>
    /// Flat message with no list; its URL keys are forUrlencoderUrl and forIsoUrl in camel case,
    /// unlike the snake-case keys on the resource and paper records.
    /// </summary>
    [DataContract]
    public class FormatMsg
    {
        [DataMember]
        public string forUrlencoderUrl { get; set; }
        [DataMember]
        public string forIsoUrl { get; set; }
        /// <summary>
        /// Both success and status are strings, so a caller must decide which one to test and
        /// compare it as text.
        /// </summary>
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string status { get; set; }
    }

    [DataContract]
    public class MyZY_List
    {
        /// <summary>
        /// Same paged envelope as ZY_List, holding MyZY entries under list.
        /// </summary>
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalRow { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public string pageNumber { get; set; }
        [DataMember]
        public string pageSize { get; set; }
        [DataMember]
        public List<MyZY> list { get; set; }
    }

    [DataContract]
    public class MyZY
    {
        /// <summary>
        /// Compared with ZY, it adds type_id, group_id and table_pk, and drops person_name,
        /// bk_type_name, beike_type, resource_size_int, resource_type, person_id and material_type.
        /// A payload shaped for one loses the other type's extra keys when read into it.
        /// </summary>
        [DataMember]
        public string iid { get; set; }
        [DataMember]
        public string resource_id_int { get; set; }
        [DataMember]
        public string resource_id_char { get; set; }
        [DataMember]
        public string resource_title { get; set; }
        [DataMember]
        public string resource_type_name { get; set; }
        [DataMember]
        public string resource_format { get; set; }
        [DataMember]
        public string resource_page { get; set; }
        [DataMember]
        public string resource_size { get; set; }
        [DataMember]
        public string create_time { get; set; }
        [DataMember]
        public string down_count { get; set; }
        [DataMember]
        public string file_id { get; set; }
        [DataMember]
        public string thumb_id { get; set; }
        [DataMember]
        public string preview_status { get; set; }
        [DataMember]
        public string structure_id { get; set; }
        [DataMember]
        public string scheme_id_int { get; set; }
        [DataMember]
        public string type_id { get; set; }
        [DataMember]
        public string width { get; set; }
        [DataMember]
        public string height { get; set; }
        [DataMember]
        public string group_id { get; set; }
        [DataMember]
        public string table_pk { get; set; }
        [DataMember]
        public string parent_structure_name { get; set; }
        [DataMember]
        public string for_urlencoder_url { get; set; }
        [DataMember]
        public string for_iso_url { get; set; }
        [DataMember]
        public string url_code { get; set; }

    }

    //我的云试卷
    [DataContract]
    public class MyCloudPapers_List
    {
        /// <summary>
        /// Same paged envelope as CloudPapers_List, with MyCloudPaper entries under list.
        /// </summary>
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalRow { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public string pageNumber { get; set; }
        [DataMember]
        public string pageSize { get; set; }
        [DataMember]
        public List<MyCloudPaper> list { get; set; }
    }
}
