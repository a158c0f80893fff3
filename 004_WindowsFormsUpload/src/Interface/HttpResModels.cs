/*
 * Defines data-contract classes that mirror JSON payloads: paged lists of papers, questions and
 * tool resources, bag and single-resource lookups, workroom and teacher listings, and the
 * FileMessage records that describe an upload with its questions. Each *_List class is an envelope
 * that holds a success flag and either a page of items or a single item, and the item classes hold
 * the fields of one record. Serialized keys come from the exact names of the members marked
 * [DataMember], so renaming one changes the wire format. Most scalar values are strings, even
 * counts and ids, so callers parse numbers themselves. A key absent from the payload leaves a
 * member null, or 0 for the few int and long fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using WindowsFormsUpload;

namespace WindowsFormsUpload.Interface
{
    #region 素材文件资源
    /// <summary>
    /// One paper file record held as a flat set of string members. Each property name is its JSON
    /// key, so renaming a property stops it from matching the payload even if the code still
    /// compiles.
    /// </summary>
    [DataContract]
    public class MyCloudPaper
    {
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
        /// The key is matched exactly as spelled here, so changing the spelling of this property
        /// would leave it null on every read.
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
        public string table_pk { get; set; }

        [DataMember]
        public string group_id { get; set; }

        [DataMember]
        public string person_id { get; set; }

        [DataMember]
        public string identity_id { get; set; }

        [DataMember]
        public string owner_id { get; set; }

        [DataMember]
        public string type_id { get; set; }

        /// <summary>
        /// for_urlencoder_url and for_iso_url also appear on Prepare, Bag and Toolres, each time as
        /// an independent string key. Nothing here derives one from the other.
        /// </summary>
        [DataMember]
        public string for_urlencoder_url { get; set; }

        [DataMember]
        public string for_iso_url { get; set; }
    }
    #endregion

    #region 素材试题资源
    /// <summary>
    /// Paged envelope for question records. The paging values arrive as text, so a caller must
    /// parse them before doing arithmetic; for example, totalPage "3" and pageNumber "1" must
    /// become 3 and 1 before testing whether more pages remain. A missing list key leaves list null
    /// rather than empty.
    /// </summary>
    [DataContract]
    public class MyQstn_List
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

        [DataMember]
        public List<MyQstnInfo> list { get; set; }
    }

    /// <summary>
    /// One question entry. json_question is read as a nested object of type MyJsonQuestion, so the
    /// payload must carry an object under that key for its fields to be filled.
    /// </summary>
    [DataContract]
    public class MyQstnInfo
    {
        [DataMember]
        public string id { get; set; }

        [DataMember]
        public string type_id { get; set; }

        [DataMember]
        public string table_pk { get; set; }

        [DataMember]
        public string group_id { get; set; }

        [DataMember]
        public MyJsonQuestion json_question { get; set; }

    }

    /// <summary>
    /// Question detail. Numeric-looking values such as height, nd_star, option_count and use_count
    /// stay strings, so sorting by them as-is compares text, which puts "10" before "9".
    /// </summary>
    [DataContract]
    public class MyJsonQuestion
    {
        [DataMember]
        public string create_time { get; set; }

        [DataMember]
        public string height { get; set; }

        [DataMember]
        public string nd_id { get; set; }

        [DataMember]
        public string nd_star { get; set; }

        [DataMember]
        public string option_count { get; set; }

        [DataMember]
        public string qt_id { get; set; }

        [DataMember]
        public string qt_name { get; set; }

        [DataMember]
        public string qt_type { get; set; }

        [DataMember]
        public string question_id_char { get; set; }

        [DataMember]
        public string structure_id_int { get; set; }

        [DataMember]
        public string structure_path { get; set; }

        /// <summary>
        /// Stays null when the key is absent. Each element becomes a MyChildQuestion, which
        /// declares no data members.
        /// </summary>
        [DataMember]
        public List<MyChildQuestion> t_child { get; set; }

        [DataMember]
        public string t_id { get; set; }

        [DataMember]
        public string t_range { get; set; }

        [DataMember]
        public string t_title { get; set; }

        [DataMember]
        public string use_count { get; set; }

        [DataMember]
        public string zsd { get; set; }

    }

    

    /// <summary>
    /// Declares no data members, so every key inside a child entry is ignored on read and each
    /// element becomes an empty instance. Only the number of children is kept.
    /// </summary>
    [DataContract]
    public class MyChildQuestion
    {
    }
    #endregion

    #region 工具资源
    /// <summary>
    /// Has the same envelope shape as MyQstn_List, but its items are Prepare records. Each list
    /// class fixes its own item type, so the two envelopes cannot be swapped without losing fields.
    /// </summary>
    [DataContract]
    public class Prepare_List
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

        [DataMember]
        public List<Prepare> list { get; set; }
    }

    /// <summary>
    /// One tool resource record. resource_size and resource_size_int are separate keys that both
    /// arrive as text, and neither is computed from the other here.
    /// </summary>
    [DataContract]
    public class Prepare
    {
        [DataMember]
        public string iid { get; set; }

        [DataMember]
        public string resource_id_int { get; set; }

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

        [DataMember]
        public string resource_size_int { get; set; }

        [DataMember]
        public string for_urlencoder_url { get; set; }

        [DataMember]
        public string for_iso_url { get; set; }

        /// <summary>
        /// url_code appears on Prepare and Bag but not on Toolres, so code that moves values
        /// between these types has no source for it on a Toolres.
        /// </summary>
        [DataMember]
        public string url_code { get; set; }
    }


    /// <summary>
    /// The item collection sits under the key res_list rather than list, and there are no paging
    /// members, so any paging keys in the response are dropped on read.
    /// </summary>
    [DataContract]
    public class Bag_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public List<Bag> res_list { get; set; }
    }

    /// <summary>
    /// One bag item. Its id is carried as res_id_char, not the resource_id_int or iid used by
    /// Prepare and Toolres.
    /// </summary>
    [DataContract]
    public class Bag
    {
        [DataMember]
        public string res_id_char { get; set; }

        [DataMember]
        public string thumb_id { get; set; }

        [DataMember]
        public string file_id { get; set; }

        [DataMember]
        public string title { get; set; }

        [DataMember]
        public string res_format { get; set; }
    
        [DataMember]
        public string type_id { get; set; }

        [DataMember]
        public string paper_type { get; set; }

        [DataMember]
        public string paper_id { get; set; }
    
        [DataMember]
        public string create_time { get; set; }
    
        [DataMember]
        public string type_name { get; set; }

        [DataMember]
        public string page { get; set; }

        [DataMember]
        public string preview_status { get; set; }

        [DataMember]
        public string for_urlencoder_url { get; set; }

        [DataMember]
        public string for_iso_url { get; set; }

        [DataMember]
        public string url_code { get; set; }

        [DataMember]
        public string height { get; set; }

        [DataMember]
        public string width { get; set; }
       
    }

    /// <summary>
    /// Carries a single record under res_info rather than a list. When res_info is absent the
    /// member stays null, so callers must check it before use.
    /// </summary>
    [DataContract]
    public class Toolres_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public Toolres res_info { get; set; }
    }

    /// <summary>
    /// Shares most keys with Prepare, but adds resource_type, resource_id_char and release_status
    /// and has no url_code. Values must be copied field by field, because one type cannot stand in
    /// for the other.
    /// </summary>
    [DataContract]
    public class Toolres
    {
        [DataMember]
        public string iid { get; set; }

        [DataMember]
        public string for_urlencoder_url { get; set; }

        [DataMember]
        public string resource_id_char { get; set; }

        [DataMember]
        public string preview_status { get; set; }

        [DataMember]
        public string resource_size { get; set; }

        [DataMember]
        public string height { get; set; }

        [DataMember]
        public string resource_title { get; set; }

        [DataMember]
        public string resource_page { get; set; }

        [DataMember]
        public string resource_size_int { get; set; }

        [DataMember]
        public string scheme_id_int { get; set; }

        [DataMember]
        public string file_id { get; set; }

        [DataMember]
        public string resource_type { get; set; }

        [DataMember]
        public string resource_format { get; set; }

        [DataMember]   
        public string resource_type_name { get; set; }

        [DataMember]
        public string for_iso_url { get; set; }

        [DataMember]
        public string resource_id_int { get; set; }

        [DataMember]
        public string parent_structure_name { get; set; }

        [DataMember]
        public string person_name { get; set; }

        [DataMember]
        public string bk_type_name { get; set; }

        [DataMember]
        public string width { get; set; }

        [DataMember]
        public string create_time { get; set; }

        [DataMember]
        public string down_count { get; set; }

        [DataMember]
        public string beike_type { get; set; }

        [DataMember]
        public string release_status { get; set; }

        [DataMember]
        public string thumb_id { get; set; }

        [DataMember]
        public string structure_id { get; set; }

    }

    /// <summary>
    /// A two-key reply that holds only the success flag and generation_type, both as text.
    /// </summary>
    [DataContract]
    public class Tool_Ttpe
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public string generation_type { get; set; }
    }
    #endregion

    #region 配置文件
    /// <summary>
    /// Here [DataMember] sits on private fields, so the serialized keys are the field names, such
    /// as paperAppTypeName, p_title and file_size, while the public properties are plain accessors
    /// that are not serialized. For example, setting QuestionSize = 2048 writes "file_size":2048.
    /// </summary>
    [DataContract]
    public class FileMessage
    {
        /// <summary>文件文件结构
        /// 本文件配置信息
        /// 试题信息
        /// </summary>
        #region 文件头信息
        [DataMember]private string paperAppTypeName;
        /// <summary>
        /// Declared as int, so the value is written as a JSON number, and a missing key reads back
        /// as 0.
        /// </summary>
        [DataMember]private int paperAppType;

        /// <summary>
        /// These properties expose the two header fields under different names, but the keys stay
        /// paperAppTypeName and paperAppType.
        /// </summary>
        public string AppTypeName { get { return paperAppTypeName; } set { paperAppTypeName = value; } }
        public int AppTypeId { get { return paperAppType; } set { paperAppType = value; } }
        #endregion
        #region 上传信息
        /// <summary>
        /// Each upload value below follows the same pattern: a private serialized field paired with
        /// a pass-through property whose setter stores the value unchanged.
        /// </summary>
        [DataMember]private string p_title;
        public string P_title { set { p_title = value; } get { return p_title; } }

        [DataMember]private string person_id;    //个人Id
        public string Person_id { set { person_id = value; } get { return person_id; } }

        [DataMember]private string identity_id;
        public string Identity_id { set { identity_id = value; } get { return identity_id; } }

        [DataMember]private string create_time;
        public string Create_time { set { create_time = value; } get { return create_time; } }

        [DataMember]private string stage_id;      //学段
        public string Stage_id { set { stage_id = value; } get { return stage_id; } }   //"stage_id":22
        [DataMember]private string subject_id;   //学科
        public string Subject_id { set { subject_id = value; } get { return subject_id; } }  //"subject_id":70 ,   

        [DataMember]private string scheme_id;     //版本
        public string Scheme_id { set { scheme_id = value; } get { return scheme_id; } } //"scheme_id":71,

        [DataMember]private string structure_id;
        public string Structure_id { set { structure_id = value; } get { return structure_id; } }
        #endregion
        #region 分享信息
        /// <summary>
        /// Both sharing values are strings, so their codes must be written as text such as "1" to
        /// round-trip unchanged.
        /// </summary>
        [DataMember]private string is_share;      //共享与否
        public string Is_share { set { is_share = value; } get { return is_share; } }  //"is_share":1 0 no,1 yes,共享与否

        [DataMember]private string share_range;   //共享范围
        public string Share_range { set { share_range = value; } get { return share_range; } } //"share_range":1, 1school,2city,3province

        /// <summary>
        /// zy_cs, zy_title, zy_range and cs_zt exist only on FileMessage. FileMessageEx has no keys
        /// for them.
        /// </summary>
        [DataMember]private string zy_cs;
        public string Zy_cs { set { zy_cs = value; } get { return zy_cs; } }

        [DataMember]private string zy_title;
        public string Zy_title { set { zy_title = value; } get { return zy_title; } }

        [DataMember]private string zy_range;
        public string Zy_range { set { zy_range = value; } get { return zy_range; } }

        [DataMember]private string cs_zt;
        public string Cs_zt { set { cs_zt = value; } get { return cs_zt; } }
        #endregion
        #region 是否组卷
        /// <summary>
        /// A string flag, so it is compared as text. No default is applied here, so it stays null
        /// unless it is set.
        /// </summary>
        [DataMember]private string is_paper;
        public string Is_Paper
        {
            set { is_paper = value; }
            get { return is_paper; }
        }
        #endregion

        #region 组卷
        /// <summary>
        /// The setter stores the value as given, with no trimming or checks, so whatever is
        /// assigned is what gets serialized.
        /// </summary>
        [DataMember] private string paper_name;
        public string Paper_Name
        {
            set
            {
                paper_name = value;
            }
            get { return paper_name; }
        }
        #endregion

        /// <summary>
        /// Serialized as a JSON array of QuestionList objects, each keyed by its own private field
        /// names. It stays null if never assigned or if the key is absent.
        /// </summary>
        [DataMember]private QuestionList[] question_list;
        public QuestionList[] Question_list { set { question_list = value; } get { return question_list; } }
        /// <summary>
        /// A long is held under the key file_size and exposed as QuestionSize. Renaming the
        /// property keeps the key, but renaming the field changes it.
        /// </summary>
        [DataMember]private long file_size;
        public long QuestionSize{set { file_size = value; } get { return file_size; }}
    }
    /// <summary>
    /// Uses the same keys as FileMessage for the upload and sharing values, but has no app-type,
    /// zy_*, cs_zt, paper or file_size members and adds is_pack and pack_title. Keys in a payload
    /// that this class does not declare are ignored on read.
    /// </summary>
    [DataContract]
    public class FileMessageEx
    {
        [DataMember] private string p_title;
        public string P_title { set { p_title = value; } get { return p_title; } }

        [DataMember] private string person_id;    //个人Id
        public string Person_id { set { person_id = value; } get { return person_id; } }

        [DataMember] private string identity_id;
        public string Identity_id { set { identity_id = value; } get { return identity_id; } }

        [DataMember] private string create_time;
        public string Create_time { set { create_time = value; } get { return create_time; } }

        [DataMember] private string stage_id;      //学段
        public string Stage_id { set { stage_id = value; } get { return stage_id; } }   //"stage_id":22

        [DataMember] private string subject_id;   //学科
        public string Subject_id { set { subject_id = value; } get { return subject_id; } }  //"subject_id":70 ,   

        [DataMember] private string scheme_id;     //版本
        public string Scheme_id { set { scheme_id = value; } get { return scheme_id; } } //"scheme_id":71,

        [DataMember] private string structure_id;
        public string Structure_id { set { structure_id = value; } get { return structure_id; } }

        [DataMember] private string is_share;      //共享与否
        public string Is_share { set { is_share = value; } get { return is_share; } }  //"is_share":1 0 no,1 yes,共享与否

        [DataMember] private string share_range;   //共享范围
        public string Share_range { set { share_range = value; } get { return share_range; } } //"share_range":1, 1school,2city,3province

        /// <summary>
        /// Another string flag, compared as text. It is null unless set.
        /// </summary>
        [DataMember] private string is_pack;
        public string Is_Pack { set { is_pack = value; } get { return is_pack; } }

        //挂接组包
        [DataMember]
        private string pack_title;
        /// <summary>
        /// The [DataMember] two lines above belongs to the pack_title field, so the key is
        /// pack_title, not Pack_Title.
        /// </summary>
        public string Pack_Title { set { pack_title = value; } get { return pack_title; } }

        [DataMember] private QuestionList[] question_list;
        public QuestionList[] Question_list { set { question_list = value; } get { return question_list; } }
    }

    /// <summary>
    /// One question entry in an upload record. Its three int flags default to 0 when their keys are
    /// missing, so an absent file_exist reads the same as an explicit 0. A caller cannot tell "not
    /// sent" from "does not exist".
    /// </summary>
    [DataContract]
    public class QuestionList
    {
        [DataMember]
        private string question_id_char;
        public string Question_id_char { get { return question_id_char; } set { question_id_char = value; } }

        [DataMember]private string question_title;
        public string Question_title {set { question_title = value; }get { return question_title; }  }
        
        [DataMember]private string content_md5;
        public string ContentMd5 { set { content_md5 = value; } get { return content_md5; } }

        /// <summary>
        /// A separate key from content_md5. Both are plain strings, and nothing here computes or
        /// compares them.
        /// </summary>
        [DataMember] private string content_md5_new_unique;
        public string ContentMd5NewUnique { set { content_md5_new_unique = value; } get { return content_md5_new_unique; } }

        [DataMember]private int file_exist; //文件是否存在，0-不存在，1-存在
        public int FileExist { set { file_exist = value; } get { return file_exist; } }

        [DataMember]private int is_struc_repeat; //试题+版本是否重复，0-不重复，1-重复
        public int IsStrucRepeat { set { is_struc_repeat = value; } get { return is_struc_repeat; } }

        [DataMember]private int is_ques_exist;   //试题+版本是否能匹配到未重名的最新一版试题，0-没有，1-有
        public int IsQuesExist { set { is_ques_exist = value; } get { return is_ques_exist; } }
    }
    #endregion

    #region Workroom相关
    /// <summary>
    /// The items sit under table_List with a capital L, and keys are matched with exact case, so a
    /// payload using table_list would leave this member null.
    /// </summary>
    [DataContract]
    public class Keyword_Knowledge_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public List<Keyword_Knowledge> table_List { get; set; }
    }

    /// <summary>
    /// Its upper-case member names are the keys and must match the payload exactly. IS_ROOT and
    /// PARENT_ID arrive as text, so any root or parent test compares strings.
    /// </summary>
    [DataContract]
    public class Keyword_Knowledge
    {
        [DataMember]
        public string IS_ROOT { get; set; }

        [DataMember]
        public string PARENT_ID { get; set; }

        [DataMember]
        public string STRUCTURE_ID { get; set; }

        [DataMember]
        public string STRUCTURE_NAME { get; set; }
    }

    /// <summary>
    /// workroom_ids is a single string carried alongside workroom_list. The two are filled
    /// independently, and nothing here keeps them consistent.
    /// </summary>
    [DataContract]
    public class CurrentWorkroom_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public string workroom_ids { get; set; }

        [DataMember]
        public List<CurrentWorkroom> workroom_list { get; set; }
    }

    /// <summary>
    /// One workroom as an id and name pair, both kept as text.
    /// </summary>
    [DataContract]
    public class CurrentWorkroom
    {
        [DataMember]
        public string workroom_id { get; set; }

        [DataMember]
        public string name { get; set; }
    }

    /// <summary>
    /// Despite the _List suffix, this describes one workroom. Its collections nest two levels deep:
    /// stage holds Stages, and each Stages holds a subject list of Subjects. isteacher is text, so
    /// the check against "0" is a string comparison.
    /// </summary>
    [DataContract]
    public class WorkroomDetail_List
    {
        /// <summary>
        /// 工作室logo链接
        /// </summary>
        [DataMember]
        public string logo_url { get; set; }
        /// <summary>
        /// 是否是教研员0-不是
        /// </summary>
        [DataMember]
        public string isteacher { get; set; }
        /// <summary>
        /// 地区id
        /// </summary>
        [DataMember]
        public string region_id { get; set; }
        /// <summary>
        /// 学段id
        /// </summary>
        [DataMember]
        public string default_stage_id { get; set; }
        /// <summary>
        /// 是否是当前
        /// </summary>
        [DataMember]
        public string iscur { get; set; }
        /// <summary>
        /// 学科id
        /// </summary>
        [DataMember]
        public string default_subject_id { get; set; }
        /// <summary>
        /// 是否调用成功
        /// </summary>
        [DataMember]
        public string success { get; set; }
        /// <summary>
        /// 教研员Id
        /// </summary>
        [DataMember]
        public string teacher_id { get; set; }
        /// <summary>
        /// 工作室id
        /// </summary>
        [DataMember]
        public string workroom_id { get; set; }
        /// <summary>
        /// 工作室名称
        /// </summary>
        [DataMember]
        public string name { get; set; }
        /// <summary>
        /// 工作室描述
        /// </summary>
        [DataMember]
        public string description { get; set; }
        /// <summary>
        /// 学段集合
        /// </summary>
        [DataMember]
        public List<Stages> stage { get; set; }
    }

    /// <summary>
    /// teacher_num is a string on both this level and Subjects. Nothing here sums the subject
    /// counts into the stage count, so the two can disagree.
    /// </summary>
    [DataContract]
    public class Stages
    {
        /// <summary>
        /// 学科集合
        /// </summary>
        [DataMember]
        public List<Subjects> subject { get; set; }
        /// <summary>
        /// 学段名称
        /// </summary>
        [DataMember]
        public string stage_name { get; set; }
        /// <summary>
        /// 学段id
        /// </summary>
        [DataMember]
        public string stage_id { get; set; }
        /// <summary>
        /// 教研员数量
        /// </summary>
        [DataMember]
        public string teacher_num { get; set; }
    }

    /// <summary>
    /// Innermost level of the workroom detail tree. It is reached only through Stages.subject,
    /// which is null when that key is absent.
    /// </summary>
    [DataContract]
    public class Subjects
    {
        /// <summary>
        /// 学科名称
        /// </summary>
        [DataMember]
        public string subject_name { get; set; }
        /// <summary>
        /// 学科Id
        /// </summary>
        [DataMember]
        public string subject_id { get; set; }
        /// <summary>
        /// 教研员数量
        /// </summary>
        [DataMember]
        public string teacher_num { get; set; }
    }

    /// <summary>
    /// A paged envelope with the same paging keys as the other list classes. The values are text,
    /// so they must be parsed before computing offsets; for example, pageNumber "2" with pageSize
    /// "20" gives a starting row of 20.
    /// </summary>
    [DataContract]
    public class TeachersByWSS_List
    {
        /// <summary>
        /// 总行数
        /// </summary>
        [DataMember]
        public string totalRow { get; set; }
        /// <summary>
        /// 是否调取成功
        /// </summary>
        [DataMember]
        public string success { get; set; }
        /// <summary>
        /// 页码
        /// </summary>
        [DataMember]
        public string pageNumber { get; set; }
        /// <summary>
        /// 每页大小
        /// </summary>
        [DataMember]
        public string pageSize { get; set; }
        /// <summary>
        /// 总页数
        /// </summary>
        [DataMember]
        public string totalPage { get; set; }
        /// <summary>
        /// 总数据集
        /// </summary>
        [DataMember]
        public List<TeachersByWSS> list { get; set; }
    }

    /// <summary>
    /// One teacher entry. Both the ids and the display names for stage, subject, school and
    /// workroom are carried here, so a caller can show a row without a second lookup.
    /// </summary>
    [DataContract]
    public class TeachersByWSS
    {
        /// <summary>
        /// 等级
        /// </summary>
        [DataMember]
        public string level { get; set; }
        /// <summary>
        /// 教研员名称
        /// </summary>
        [DataMember]
        public string person_name { get; set; }
        /// <summary>
        /// 头像链接
        /// </summary>
        [DataMember]
        public string avatar_url { get; set; }
        /// <summary>
        /// 学段名称
        /// </summary>
        [DataMember]
        public string stage_name { get; set; }
        /// <summary>
        /// 学科id
        /// </summary>
        [DataMember]
        public string subject_id { get; set; }
        /// <summary>
        /// 学科名称
        /// </summary>
        [DataMember]
        public string subject_name { get; set; }
        /// <summary>
        /// 学段id
        /// </summary>
        [DataMember]
        public string stage_id { get; set; }
        /// <summary>
        /// 学校名称
        /// </summary>
        [DataMember]
        public string school_name { get; set; }
        /// <summary>
        /// 学校id
        /// </summary>
        [DataMember]
        public string school_id { get; set; }
        /// <summary>
        /// 个人id
        /// </summary>
        [DataMember]
        public string person_id { get; set; }
        /// <summary>
        /// 工作室id
        /// </summary>
        [DataMember]
        public string workroom_id { get; set; }
        /// <summary>
        /// 教研员id
        /// </summary>
        [DataMember]
        public string teacher_id { get; set; }
        /// <summary>
        /// 件工作室描述
        /// </summary>
        [DataMember]
        public string description { get; set; }
    }
    #endregion
}
