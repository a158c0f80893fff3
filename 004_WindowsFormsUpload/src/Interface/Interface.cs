/*
 * Defines the data contracts that DataContractJsonSerializer fills from JSON replies; most *_List
 * classes wrap a success flag around a list or a nested object of item classes. No member sets a
 * Name, so each property name is the exact JSON key it reads, and renaming a property changes that
 * key. A key missing from a reply leaves its member null, and a key with no matching member is
 * ignored. Numeric and boolean values are declared as string, with their JSON type noted beside
 * each member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsFormsUpload.Interface
{
    //根据教师id列表
    [DataContract]
    public class TeacherById_List
    {
        /// <summary>
        /// Flat record with no nested list; every field, including the success flag, sits at the
        /// top level of the reply object.
        /// </summary>
        [DataMember]
        public string person_name { get; set; }  // "string",
        [DataMember]
        public string teacher_id { get; set; }  // "string",
        [DataMember]
        public string description { get; set; }  // "string",
        /// <summary>
        /// level and the 1/0 flags iscur and isteacher are held as text, so compare them as strings
        /// or parse them before any numeric use.
        /// </summary>
        [DataMember]
        public string level { get; set; }  // "number(int)",
        [DataMember]
        public string workroom_name { get; set; }  // "string",
        [DataMember]
        public string iscur { get; set; }  // "number(1/0)",
        [DataMember]
        public string isteacher { get; set; }  // "number(1/0)",
        [DataMember]
        public string avatar_url { get; set; }  // "string",
        [DataMember]
        public string person_id { get; set; }  // "string",
        [DataMember]
        public string workroom_logo_url { get; set; }  // "string",
        [DataMember]
        public string subject_name { get; set; }  // "string",
        [DataMember]
        public string stage_name { get; set; }  // "string",
        [DataMember]
        public string stage_id { get; set; }  // "string",
        /// <summary>
        /// success sits beside the teacher fields here instead of in a wrapper object.
        /// </summary>
        [DataMember]
        public string success { get; set; }  // "boolean",
        [DataMember]
        public string school_id { get; set; }  // "string",
        [DataMember]
        public string workroom_id { get; set; }  // "string",
        [DataMember]
        public string school_name { get; set; }  // "string",
        [DataMember]
        public string subject_id { get; set; }  // "string"
    }

    /// <summary>
    /// 我的备课列表
    /// </summary>
    [DataContract]
    public class GetWorkRoomRes_List
    {
       /// <summary>
       /// The paging values totalRow, pageNumber, pageSize and totalPage are strings, so arithmetic
       /// such as testing pageNumber against totalPage for a further page needs int.Parse first.
       /// </summary>
       [DataMember]
        public string  totalRow{ get; set; }  // "string number(int)",
       [DataMember]
       public string  success{ get; set; }  // "boolean",
       [DataMember]
       public string  pageNumber{ get; set; }  // "string number(int)",
       /// <summary>
       /// Null rather than an empty list when the reply has no list key, so check it before
       /// enumerating.
       /// </summary>
       [DataMember]
       public List<GetWorkRoomRes >  list{ get; set; }  // "Array["array"(GetWorkRoomRes)]",
       [DataMember]
       public string  pageSize{ get; set; }  // "string number(int)",
       [DataMember]
       public string  totalPage{ get; set; }  // "string number(int)"
    }

    /// <summary>
    /// 备课信息数据类
    /// </summary>
   [DataContract]
    public class GetWorkRoomRes
    {
        /// <summary>
        /// Shares most field names with ResourceByChar, which adds id, person, release and
        /// structure fields, while url_code exists only here.
        /// </summary>
        [DataMember]
        public string for_iso_url { get; set; }  // "string",
        [DataMember]
        public string width { get; set; }  // "number(int)",
        [DataMember]
        public string down_count { get; set; }  // "number(int)",
        [DataMember]
        public string thumb_id { get; set; }  // "string",
        [DataMember]
        public string resource_size_int { get; set; }  // "number(int)",
        [DataMember]
        public string for_urlencoder_url { get; set; }  // "string",
        [DataMember]
        public string resource_type_name { get; set; }  // "string",
        [DataMember]
        public string beike_type { get; set; }  // "number(int)",
        [DataMember]
        public string url_code { get; set; }  // "number(int)",
        /// <summary>
        /// Held as a string, so sorting these values as text gives numeric order only while they
        /// have the same digit count; for example, "99" sorts after "100".
        /// </summary>
        [DataMember]
        public string create_time { get; set; }  // "number(int) 格式化成精确到秒的时间戳",
        [DataMember]
        public string resource_format { get; set; }  // "string",
        [DataMember]
        public string file_id { get; set; }  // "string",
        [DataMember]
        public string height { get; set; }  // "number(int)",
        [DataMember]
        public string resource_title { get; set; }  // "string",
        [DataMember]
        public string resource_page { get; set; }  // "string",
        [DataMember]
        public string resource_size { get; set; }  // "number(int)",
        [DataMember]
        public string iid { get; set; }  // "string",
        [DataMember]
        public string preview_status { get; set; }  // "number(int)"
    }

    /// <summary>
    /// 资源类型列表数据类
    /// </summary>
    [DataContract]
    public class ResourceByChar_List
    {
       /// <summary>
       /// Wraps a single object rather than a list, and res_info is null when its key is absent, so
       /// check it before reading its fields.
       /// </summary>
       [DataMember]
        public string  success{ get; set; }  // "boolean",
       [DataMember]
       public ResourceByChar res_info { get; set; }
    }
    /// <summary>
    /// Carries both resource_id_char and resource_id_int as separate strings, and nothing here ties
    /// one to the other.
    /// </summary>
    [DataContract]
    public class ResourceByChar
    {
        [DataMember]
        public string iid { get; set; }  // "string",
        [DataMember]
        public string for_urlencoder_url { get; set; }  // "string",
        [DataMember]
        public string resource_id_char { get; set; }  // "string",
        [DataMember]
        public string preview_status { get; set; }  // "number(int)",
        [DataMember]
        public string resource_size { get; set; }  // "number(int)",
        [DataMember]
        public string height { get; set; }  // "number(int)",
        [DataMember]
        public string resource_title { get; set; }  // "string在线 白板 小黑板 粉笔 稿纸",
        [DataMember]
        public string resource_page { get; set; }  // "number(int) 页数",
        [DataMember]
        public string resource_size_int { get; set; }  // "number(int)",
        [DataMember]
        public string scheme_id_int { get; set; }  // "number(int)",
        [DataMember]
        public string file_id { get; set; }  // "string",
        [DataMember]
        public string resource_type { get; set; }  // "number(int)",
        /// <summary>
        /// resource_format is free text, so any value outside the listed formats still
        /// deserializes; compare it against a format name such as "pptx".
        /// </summary>
        [DataMember]
        public string resource_format { get; set; }  // "string 资源格式XML/zip/jpg/gif/png/flv/swf/mp3/mp4/doc/htm/html/ppt/pptx/txt/htm/xap/ucsc/docx/gqf/cpflash/jsw/jpw/jbw/exam",
        [DataMember]
        public string resource_type_name { get; set; }  // "string",
        [DataMember]
        public string for_iso_url { get; set; }  // "string",
        [DataMember]
        public string resource_id_int { get; set; }  // "number(int)",
        [DataMember]
        public string person_name { get; set; }  // "string",
        [DataMember]
        public string bk_type_name { get; set; }  // "string",
        [DataMember]
        public string width { get; set; }  // "number(int)",
        /// <summary>
        /// Same seconds timestamp as GetWorkRoomRes.create_time, also stored as text.
        /// </summary>
        [DataMember]
        public string create_time { get; set; }  // "number(int) 格式化成精确到秒的时间戳",
        [DataMember]
        public string down_count { get; set; }  // "number(int)",
        [DataMember]
        public string beike_type { get; set; }  // "number(int)",
        [DataMember]
        public string release_status { get; set; }  // "number(int)",
        [DataMember]
        public string thumb_id { get; set; }  // "string",
        /// <summary>
        /// structure_id exists only on this type among the resource classes here.
        /// </summary>
        [DataMember]
        public string structure_id { get; set; }  // "number(int)"
    }

    /// <summary>
    /// 备课类型数据类
    /// </summary>
    [DataContract]
    public class BeiKeMsg_List
    {
      /// <summary>
      /// success is text, so a check compares strings rather than reading a bool.
      /// </summary>
      [DataMember]
        public string success{ get; set; }  // "true:成功, false:失败 boolean",
       /// <summary>
       /// Items have the same type_name and id pair as ShiJuanType, yet the two classes are
       /// distinct and cannot stand in for each other in code.
       /// </summary>
       [DataMember]
       public List<BeiKeMsg > list{ get; set; }  // "Array["array"(BeiKeMsg)]"
    }
    /// <summary>
    /// 备课类型字段
    /// </summary>
    [DataContract]
    public class BeiKeMsg
    {
       [DataMember]
        public string type_name { get; set; }  // "string",
       [DataMember]
       public string id { get; set; }  // "string"
    }

    /// <summary>
    /// 试卷题型信息
    /// </summary>
    [DataContract]
    public class ShiJuanType_List
    {
       [DataMember]
        public string success { get; set; }  // "boolean",
       /// <summary>
       /// Same shape as BeiKeMsg_List: a success string plus a list that is null if its key is
       /// missing.
       /// </summary>
       [DataMember]
       public List<ShiJuanType> list{ get; set; }  // "Array["array"(ShiJuanType)]"
    }

    /// <summary>
    /// The attribute sits above the doc comment but still applies to ShiJuanType, so the class
    /// remains a data contract.
    /// </summary>
    [DataContract]
    /// <summary>
    /// 试卷题型数据类型
    /// </summary>
    public class ShiJuanType
    {
       [DataMember]
        public string type_name { get; set; }  // "string",
       [DataMember]
       public string id { get; set; }  // "string"
    }

    /// <summary>
    /// 排序配置内容数据类
    /// </summary>
    [DataContract]
    public class Sort_List
    {
       /// <summary>
       /// sort_config is a single nested object; when its key is missing it is null, and none of
       /// the lists inside it can be reached.
       /// </summary>
       [DataMember]
        public Sort_List_Msg sort_config{ get; set; }  //  object(Sort_List_Msg)
       [DataMember]
       public string success{ get; set; }  // "true:成功, false:失败 boolean"
    }
 
    /// <summary>
    /// Holds one Sort_Type and four Sort_Item lists named sj, zy, wk and bk; each list is null on
    /// its own when its key is absent.
    /// </summary>
    [DataContract]
    public class Sort_List_Msg
    {
       [DataMember]
        public Sort_Type sort_value{ get; set; }  // object(Sort_Type),
       [DataMember]
       public List<Sort_Item> sj{ get; set; }  // "Array["array"(Sort_Item ,没有id)]",
       [DataMember]
       public List<Sort_Item> zy{ get; set; }  // "Array["array"(Sort_Item ,没有id)]",
       [DataMember]
       public List<Sort_Item> wk{ get; set; }  // "Array["array"(Sort_Item ,没有id)]",
       [DataMember]
       public List<Sort_Item> bk{ get; set; }  // "Array["array"(Sort_Item ,没有id)]"
    }

    /// <summary>
    /// Used for all four lists in Sort_List_Msg, so entries in sj, zy, wk and bk share one shape.
    /// </summary>
    [DataContract]
    public class Sort_Item
    {
        [DataMember]
        public string sort_type { get; set; }  // "string 排序类型",
        [DataMember]
        public string field_name { get; set; }  // "string显示名"
    }

    /// <summary>
    /// Sort_Type
    /// </summary>
    [DataContract]
    public class Sort_Type
    {
       /// <summary>
       /// The keys are the literal lowercase words desc and asc, so the JSON object must use
       /// exactly those names.
       /// </summary>
       [DataMember]
        public string desc{ get; set; }  // "string 序",
       [DataMember]
       public string asc{ get; set; }  // "string 序"
    }

    /// <summary>
    /// 难度等级列表数据类
    /// </summary>
    [DataContract]
    public class Difficulity_List
    {
       /// <summary>
       /// The key is nd_list, not list as in most wrappers here, so the reply must use that name or
       /// this stays null.
       /// </summary>
       [DataMember]
        public List<Difficulity> nd_list{ get; set; }  // "Array["array"(Difficulity)]",
       [DataMember]
       public string success{ get; set; }  // "boolean",
    }

    /// <summary>
    /// 难度等级数据类
    /// </summary>
    [DataContract]
    public class Difficulity
    {
       [DataMember]
        public string nd_name{ get; set; }  // "string",
       /// <summary>
       /// nd_star is a string; parse it before any numeric use.
       /// </summary>
       [DataMember]
       public string nd_star{ get; set; }  // "string",
       [DataMember]
       public string nd_id { get; set; }  // "string"
    }

    /// <summary>
    /// 资源类型列表数据类型
    /// </summary>
    [DataContract]
    public class ResourceTypes_List
    {
       /// <summary>
       /// Uses type_list rather than list, which matches PaperTypes_List but not BeiKeMsg_List or
       /// ShiJuanType_List.
       /// </summary>
       [DataMember]
        public string  success{ get; set; }  // "boolean",
       [DataMember]
       public List<ResourceTypes >  type_list{ get; set; }  // "Array["array"(ResourceTypes)]"
    }

    /// <summary>
    /// 资源类型数据类型
    /// </summary>
    [DataContract]
    public class ResourceTypes
    {
       /// <summary>
       /// Same type_id and type_name shape as PaperTypes, though the two classes are kept separate.
       /// </summary>
       [DataMember]
        public string  type_id{ get; set; }  // "string",
       [DataMember]
       public string  type_name{ get; set; }  // "string"
    }

    /// <summary>
    /// 试卷类型列表数据类
    /// </summary>
    [DataContract]
    public class PaperTypes_List
    {
       [DataMember]
        public string success { get; set; }  // "boolean",
       /// <summary>
       /// type_list is null when its key is absent, as with the other wrappers.
       /// </summary>
       [DataMember]
       public List<PaperTypes> type_list  { get; set; }  // "Array["array"(PaperTypes)]"
    }

    /// <summary>
    /// 试卷类型数据类
    /// </summary>

    [DataContract]
    public class PaperTypes
    {
       [DataMember]
        public string  type_id{ get; set; }  // "string",
       [DataMember]
       public string  type_name{ get; set; }  // "string"
    }

    /// <summary>
    /// 共享范围列表
    /// </summary>
    [DataContract]
    public class ShareRange_List
    {
       /// <summary>
       /// Holds two independent lists, and either may be null without the other, so check each one
       /// before use.
       /// </summary>
       [DataMember]
        public string  success{ get; set; }  // "boolean true:返回成功  false:返回失败",
       /// <summary>
       /// The key is org_List with a capital L, and matching is case-sensitive, so a reply using
       /// org_list would leave this null.
       /// </summary>
       [DataMember]
       public List<ShareRange_ShareOrg>  org_List{ get; set; }  // "Array[array[Org_List]]",
       [DataMember]
       public List<ShareRange_ShareGroup> group_List { get; set; }  // "Array[array[group_List]]"
    }

    /// <summary>
    /// ShareRange_ShareOrg对象
    /// </summary>
    [DataContract]
    public class ShareRange_ShareOrg
    {
       /// <summary>
       /// display is text, so an enabled test compares strings rather than reading a bool.
       /// </summary>
       [DataMember]
        public string org_id{ get; set; }  // "string",
       [DataMember]
       public string display{ get; set; }  // "string 是否启用",
       [DataMember]
       public string org_name { get; set; }  // "string"
    }

    /// <summary>
    /// Group_List 对象
    /// </summary>
    [DataContract]
    public class ShareRange_ShareGroup
    {
       [DataMember]
        public string group_id{ get; set; }  // "string",
       [DataMember]
       public string group_name { get; set; }  // "string"
    }

    /// <summary>
    /// 选中学校列表对象
    /// </summary>
    [DataContract]
    public class QueryRange_List
    {
       [DataMember]
        public string  success{ get; set; }  // "boolean true:返回成功  false:返回失败",
       /// <summary>
       /// Same keys as ShareRange_List, but org_List holds QueryRange_ShareOrg items, which read
       /// query_key and org_name instead of org_id and display.
       /// </summary>
       [DataMember]
       public List<QueryRange_ShareOrg >  org_List{ get; set; }  // "Array[array[QueryRange_ShareOrg]]",
       [DataMember]
       public List<QueryRange_ShareGroup > group_List { get; set; }  // "Array[array[QueryRange_ShareGroup]]"
    }

    [DataContract]
    public class QueryRange_ShareOrg
    {
       /// <summary>
       /// query_key stands where ShareRange_ShareOrg has org_id, and nothing here converts between
       /// the two.
       /// </summary>
       [DataMember]
        public string query_key{ get; set; }  // "string",
       [DataMember]
       public string org_name { get; set; }  // "string 校名"
    }

    [DataContract]
    public class QueryRange_ShareGroup
    {
       /// <summary>
       /// Same group_id and group_name members as ShareRange_ShareGroup, so the same group JSON
       /// fills either class.
       /// </summary>
       [DataMember]
        public string  group_id{ get; set; }  // "string",
       [DataMember]
       public string  group_name{ get; set; }  // "string"
    }
}
