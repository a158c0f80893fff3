/*
 * Defines the shapes that the data contract serializers read and write: an insert result,
 * connection and storage settings, a tool launch bundle, a received message with its items, and a
 * teaching context record. Each type is marked [DataContract], so only members tagged [DataMember]
 * are serialized. Where the tag sits on a private field, the serialized name is the field name;
 * where it sits on a property, the property name is used. ParameterModel nests a ToolModel and a
 * JSZSModel. Apart from constructors that fill defaults, only TeachModel has behavior: ClearALL
 * and CopyAll reset or copy its whole state.
 */
using ToolBrowser.Enumeration;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System;
using System.Collections.Generic;

namespace ToolBrowser.Modle
{
    /// <summary>
    /// The attributes sit on the private fields, so the serialized names are success,
    /// resource_info_id and the other snake_case field names, while the public properties are plain
    /// accessors outside serialization.
    /// </summary>
    [DataContract]
    public class InsertResourceResult
    {
        [DataMember]
        private bool success;
        [DataMember]
        private string resource_info_id;
        [DataMember]
        private string resource_myinfo_id;
        [DataMember]
        private string resource_id_int;
        [DataMember]
        private string resource_id_char;


        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        public string ResourceInfoId
        {
            get { return resource_info_id; }
            set { resource_info_id = value; }
        }

        public string ResourceMyinfoId
        {
            get { return resource_myinfo_id; }
            set { resource_myinfo_id = value; }
        }

        public string ResourceIdInt
        {
            get { return resource_id_int; }
            set { resource_id_int = value; }
        }

        public string ResourceIdChar
        {
            get { return resource_id_char; }
            set { resource_id_char = value; }
        }
    }
    /// <summary>
    /// The public fields are serialized under their own names, m_ prefix included; with no
    /// constructor, the strings start null and m_isCloud false until they are set or read from
    /// input.
    /// </summary>
    [DataContract]
    public class BaseInfo
    {
        [DataMember]
        public string m_address;
        [DataMember]
        public string m_cookie;
        [DataMember]
        public string m_pro;
        [DataMember]
        public string m_url;
        [DataMember]
        public string m_token;
        [DataMember]
        public string m_personid;
        [DataMember]
        public string m_identityid;
        [DataMember]
        public string m_personname;
        [DataMember]
        public string m_prococol;


        //由于涉及阿里OSS图片所以添加以下内容
        [DataMember]
        public string m_oss_url;//在线预览花瓣图片对应的路径
        [DataMember]
        public string m_bucket_name;//OSS图片存储路径(有OSS的前提下不为空，没有则返回空)
        [DataMember]
        public bool m_isCloud;//是否启用亿方云
        [DataMember]
        public string m_accesskey_id;//OSS的accesskey_id
        [DataMember]
        public string m_oss_down_url;//服务端OSS的下载地址

        [DataMember]
        public string strPreViewURLALL;
    }
    /// <summary>
    /// Carries a tool description and its companion JSZSModel settings in one object, together with
    /// a size and a url.
    /// </summary>
    [DataContract]
    public class ParameterModel
    {
        [DataMember]
        public string m_pro;
        [DataMember]
        public string url;
        /// <summary>
        /// Not tagged itself; the value is serialized through the Width property, so the serialized
        /// name is Width, not width, and the same holds for height and Height.
        /// </summary>
        private int  width;
        private int  height;
        [DataMember]
        public ToolModel tool_Model;
        [DataMember]
        public JSZSModel jszs_model;
        [DataMember]
        public int Width
        {
            get { return width; }
            // The setter is internal, so code in other assemblies can read the size but not change
            // it.
            internal set { width = value; }
        }
        [DataMember]
        public int Height
        {
            get { return height; }
            internal set { height = value; }
        }
        /// <summary>
        /// Fills strings and nested objects so that code building a new instance never meets null;
        /// the data contract serializers create instances without running constructors, so a
        /// deserialized object whose input lacks a member still holds null there.
        /// </summary>
        public ParameterModel()
        {
            m_pro = "";
            url = "";
            tool_Model = new ToolModel();
            jszs_model = new JSZSModel();
        }
    }
    [DataContract]
    public class JSZSModel{
        [DataMember]
        public bool monitor_flag;
        [DataMember]
        public int all_count;
        [DataMember]
        public object current_position;
        [DataMember]
        public string url_address;
        [DataMember]
        public string sp_tittle;
    }
    [DataContract]
    public class ToolModel{
        [DataMember]
        public string toolname;
        [DataMember]
        public string toolid;
        [DataMember]
        public string file_id;
        [DataMember]
        public string editor_type;
        [DataMember]
        public string fullname;
        [DataMember]
        public string url;
        [DataMember]
        public string toolpath;
        /// <summary>
        /// toolpath is the only member not set here, so it stays null on a new instance while the
        /// other six start as empty strings.
        /// </summary>
        public ToolModel(){
            toolname = "";
            toolid = "";
            file_id = "";
            editor_type = "";
            fullname = "";
            url = "";
        }
    }
    /// <summary>
    /// Serialization goes through the private fields, so the names are msgType, type, filePath and
    /// data rather than the property names.
    /// </summary>
    [DataContract]
    public class ReciveParameterModel
    {

        [DataMember]
        private string msgType;

        public string MsgType
        {
            get { return msgType; }
            set { msgType = value; }
        }
        [DataMember]
        private string type;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        [DataMember]
        private string filePath;

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
        [DataMember]
        private List<ReciveData> data;

        public List<ReciveData> Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Starts Data as an empty list, so code working on instances built here can add or iterate
        /// without a null check.
        /// </summary>
        public ReciveParameterModel()
        {
            msgType = "";
            type = "";
            filePath = "";
            data = new List<ReciveData>();
        }
    }

    /// <summary>
    /// All four strings default to empty, and the serialized names are the private field names,
    /// such as pngName and user_data.
    /// </summary>
    [DataContract]
    public class ReciveData
    {
        [DataMember]
        private string showurl;

        public string Showurl
        {
            get { return showurl; }
            set { showurl = value; }
        }
        [DataMember]
        private string pngName;

        public string PngName
        {
            get { return pngName; }
            set { pngName = value; }
        }
        [DataMember]
        private string resName;

        public string ResName
        {
            get { return resName; }
            set { resName = value; }
        }

        [DataMember]
        private string user_data;
        public string User_data
        {
            get { return user_data; }
            set { user_data = value; }
        }


        public ReciveData()
        {
            showurl = "";
            pngName = "";
            resName = "";
            user_data = "";
        }
    }

    /// <summary>
    /// Members without an Order are written first, in alphabetical order (bFromOpenOrEdit,
    /// localfilepath, open_or_creat, resourceid, resourcename), then the rest by ascending Order,
    /// from Subject_id at 0 to gradename at 11; resource_id_int and suiteid share 12 and are then
    /// sorted by name, so resource_id_int comes first.
    /// </summary>
    [DataContract]
    public class TeachModel
    {
        /// <summary>
        /// Sets every one of the twenty fields: strings to empty, both flags to false and the mode
        /// to PPTOpenOREdit.Open. Afterwards no string is null, unlike a freshly constructed
        /// instance.
        /// </summary>
        public void ClearALL()
        {
            gradeid = "";
            gradename = "";
            Subject_id = "";
            Subject_name = "";
            SchemeId = "";
            SchemeName = "";
            VolumeID = "";
            VolumeName = "";
            Structureid = "";
            resource_id_int = "";
            resourceid = "";
            resourcetypeid = "";
            termid = "";
            coursepackageid = "";
            localfilepath = "";
            bOpen = false;
            resourcename = "";
            bFromOpenOrEdit = false;
            suiteid = "";
            open_or_creat = PPTOpenOREdit.Open;
        }

        [DataMember(Order = 10)]
        private string gradeid;
        [DataMember(Order = 11)]
        private string gradename;

        /// <summary>
        /// This and the backing fields down to structureId are untagged; they are serialized
        /// through the properties Subject_id to Structureid, which carry Order 0 to 6.
        /// </summary>
        private string subjectId;

        private string subjectName;

        private string schemeId;

        private string schemeName;


        private string volumeId;

        private string volumeName;

        private string structureId;  //课程结构Id七年级上语文语文-31(知识点纲要-31)

        [DataMember]
        private string resourceid;
        [DataMember(Order = 8)]
        private string resourcetypeid;
        [DataMember(Order = 7)]
        private string termid;
        [DataMember(Order = 9)]
        private string coursepackageid;
        [DataMember(Order = 12)]
        private string suiteid;
        [DataMember]
        private string localfilepath;
        /// <summary>
        /// bOpen has no [DataMember], so serialization never writes it, and it reads as false on a
        /// deserialized instance.
        /// </summary>
        private bool bOpen;
        [DataMember]
        private string resourcename;
        [DataMember]
        private bool bFromOpenOrEdit;
        [DataMember]
        private PPTOpenOREdit open_or_creat;

        /// <summary>
        /// Serialized through the resource_id_int property, so the key is resource_id_int.
        /// </summary>
        private string resourceIdInt;

        public string Gradeid
        {
            get { return gradeid; }
            set { gradeid = value; }
        }

        public string Gradename
        {
            get { return gradename; }
            set { gradename = value; }
        }

        [DataMember(Order = 0)]
        public string Subject_id
        {
            get { return subjectId; }
            set { subjectId = value; }
        }
        [DataMember(Order = 1)]
        public string Subject_name
        {
            get { return subjectName; }
            set { subjectName = value; }
        }
        [DataMember(Order = 2)]
        public string SchemeId
        {
            get { return schemeId; }
            set { schemeId = value; }
        }
        [DataMember(Order = 3)]
        public string SchemeName
        {
            get { return schemeName; }
            set { schemeName = value; }
        }
        [DataMember(Order = 4)]
        public string VolumeID
        {
            get { return volumeId; }
            set { volumeId = value; }
        }
        [DataMember(Order = 5)]
        public string VolumeName
        {
            get { return volumeName; }
            set { volumeName = value; }
        }
        [DataMember(Order = 6)]
        public string Structureid
        {
            get { return structureId; }
            set { structureId = value; }
        }

        [DataMember(Order = 12)]
        public string resource_id_int
        {
            get { return resourceIdInt; }
            set { resourceIdInt = value; }
        }
        public string Resourceid
        {
            get { return resourceid; }
            set { resourceid = value; }
        }

        public string Resourcetypeid
        {
            get { return resourcetypeid; }
            set { resourcetypeid = value; }
        }

        public string Termid
        {
            get { return termid; }
            set { termid = value; }
        }

        public string Coursepackageid
        {
            get { return coursepackageid; }
            set { coursepackageid = value; }
        }

        public string Localfilepath
        {
            get { return localfilepath; }
            set { localfilepath = value; }
        }
        public PPTOpenOREdit Open_or_creat
        {
            get { return open_or_creat; }
            set { open_or_creat = value; }
        }


        public bool BOpen
        {
            get { return bOpen; }
            set { bOpen = value; }
        }
        public string Resourcename
        {
            get { return resourcename; }
            set { resourcename = value; }
        }

        public bool BFromOpenOrEdit
        {
            get { return bFromOpenOrEdit; }
            set { bFromOpenOrEdit = value; }
        }

        public string Suiteid
        {
            get { return suiteid; }
            set { suiteid = value; }
        }
        /// <summary>
        /// Copies all twenty fields from the given instance. A field added to the class must be
        /// added both here and in ClearALL to keep the two in step, and a null argument throws
        /// NullReferenceException at the first read.
        /// </summary>
        internal void CopyAll(TeachModel jsUploadModel)
        {
            gradeid = jsUploadModel.Gradeid;
            gradename = jsUploadModel.Gradename;
            Subject_id = jsUploadModel.Subject_id;
            Subject_name = jsUploadModel.Subject_name;
            SchemeId = jsUploadModel.SchemeId;
            SchemeName = jsUploadModel.SchemeName;
            VolumeID = jsUploadModel.VolumeID;
            VolumeName = jsUploadModel.VolumeName;
            Structureid = jsUploadModel.Structureid;
            resourceid = jsUploadModel.Resourceid;
            resourcetypeid = jsUploadModel.Resourcetypeid;
            termid = jsUploadModel.Termid;
            coursepackageid = jsUploadModel.Coursepackageid;
            localfilepath = jsUploadModel.Localfilepath;
            bOpen = jsUploadModel.BOpen;
            resourcename = jsUploadModel.resourcename;
            open_or_creat = jsUploadModel.Open_or_creat;
            bFromOpenOrEdit = jsUploadModel.BFromOpenOrEdit;
            resource_id_int = jsUploadModel.resource_id_int;
            suiteid = jsUploadModel.suiteid;
        }

        /// <summary>
        /// Only nine strings get empty values here; the seven backing fields behind Subject_id
        /// through Structureid, and resourceIdInt, stay null until they are set or ClearALL runs.
        /// </summary>
        public TeachModel()
        {
            gradeid = "";
            gradename = "";
            resourceid = "";
            resourcetypeid = "";
            termid = "";
            coursepackageid = "";
            suiteid = "";
            localfilepath = "";
            resourcename = "";
        }
    }

}
