/*
 * Plain data-contract types that carry tool, upload, base-data and login details as serializable
 * records. ParameterModel nests a ToolModel and a JSZSModel, and builds both in its constructor so
 * callers can set their fields without null checks. JsUploadModel holds the metadata of one
 * resource. ClearALL resets it, and CopyAll overwrites one instance from another field by field.
 * Only members marked DataMember take part in serialization. DataContractSerializer does not run
 * constructors or field initializers on the objects it creates, so members missing from the input
 * stay null rather than "".
 */
using RalvaRia.Enumeration;
using System;
using System.Runtime.Serialization;

namespace RalvaRia.CalteLor.DsCommModel
{
    [DataContract]
    public class ParameterModel
    {
        [DataMember]
        public string m_pro;
        [DataMember]
        public string url;
        /// <summary>
        /// The setter is internal, so code outside this assembly can read Width and Height but not
        /// set them. DataContractSerializer can still fill them during deserialization because the
        /// property carries DataMember.
        /// </summary>
        [DataMember]
        public int Width { get; internal set; }
        [DataMember]
        public int Height { get; internal set; }
        [DataMember]
        public ToolModel tool_Model;
        [DataMember]
        public JSZSModel jszs_model;

        /// <summary>
        /// The two strings start as "" and both nested models are created here, so a ParameterModel
        /// built with new never has a null tool_Model or jszs_model. The new ToolModel's toolpath
        /// is still null.
        /// </summary>
        public ParameterModel()
        {
            m_pro = "";
            url = "";
            this.tool_Model = new ToolModel();
            this.jszs_model = new JSZSModel();
        }
    }

    /// <summary>
    /// There is no constructor, so every field starts at its CLR default: false, 0 and null.
    /// </summary>
    [DataContract]
    public class JSZSModel
    {
        [DataMember]
        public Boolean monitor_flag;
        [DataMember]
        public int all_count;
        [DataMember]
        public object current_position;
        [DataMember]
        public string url_address;
        [DataMember]
        public string sp_tittle;
        
    }

    /// <summary>
    /// 工具模型
    /// </summary>
    [DataContract]
    public class ToolModel
    {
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
        public string toolpath;//工具地址
        /// <summary>
        /// Six strings are set to "" here; toolpath is not set and stays null until assigned.
        /// </summary>
        public ToolModel()
        {
            toolname = "";
            toolid = "";
            file_id = "";
            editor_type = "";
            fullname = "";
            url = "";
        }
    }


    [DataContract]
    public class JsUploadModel
    {
        /// <summary>
        /// Members without an Order value are written first, in alphabetical order. The rest follow
        /// by ascending Order, and ties are broken by name. For example, suiteid and
        /// resource_id_int both use 12, so they come after gradename (11) and are sorted between
        /// themselves by name.
        /// </summary>
        [DataMember(Order = 10)]
        string gradeid = "";
        [DataMember(Order = 11)]
        string gradename = "";
        [DataMember(Order = 0)]
        public string Subject_id { get; set; }
        [DataMember(Order = 1)]
        public string Subject_name { get; set; }
        [DataMember(Order = 2)]
        public string SchemeId { get; set; }
        [DataMember(Order = 3)]
        public string SchemeName { get; set; }
        [DataMember(Order = 4)]
        public string VolumeID { get; set; }
        [DataMember(Order = 5)]
        public string VolumeName { get; set; }
        [DataMember(Order = 6)]
        public string Structureid { get; set; }
        /// <summary>
        /// Private fields marked DataMember are serialized like public ones. The public properties
        /// below only wrap these fields, which is why the properties themselves carry no attribute.
        /// </summary>
        [DataMember]
        private string resourceid = "";
        [DataMember(Order = 8)]
        private string resourcetypeid = "";
        [DataMember(Order = 7)]
        private string termid = "";
        [DataMember(Order = 9)]
        private string coursepackageid = "";
        [DataMember(Order = 12)]
        private string suiteid = "";
        [DataMember]
        private string localfilepath = "";
        [DataMember]
        private bool bOpen = false;
        [DataMember]
        private string resourcename = "";
        [DataMember]
        private bool bFromOpenOrEdit = false;
        /// <summary>
        /// The constructor does not set this field, so it holds the enum's zero value until
        /// ClearALL, CopyAll or the Open_or_creat setter assigns it.
        /// </summary>
        [DataMember]
        private PPTOpenOREdit open_or_creat;
        /// <summary>
        /// This property shares Order 12 with suiteid. It is not set by the constructor, so it
        /// stays null until assigned.
        /// </summary>
        [DataMember(Order = 12)]
        public string resource_id_int { get; set; }
        /// <summary>The upload state of the resource ("3" uploaded, "-3" failed).</summary>
        public string SourceState { get; set; }
        public string Gradeid
        {
            get
            {
                return gradeid;
            }

            set
            {
                gradeid = value;
            }
        }

        public string Gradename
        {
            get
            {
                return gradename;
            }

            set
            {
                gradename = value;
            }
        }

        public string Resourceid
        {
            get
            {
                return resourceid;
            }

            set
            {
                resourceid = value;
            }
        }

        public string Resourcetypeid
        {
            get
            {
                return resourcetypeid;
            }

            set
            {
                resourcetypeid = value;
            }
        }

        public string Termid
        {
            get
            {
                return termid;
            }

            set
            {
                termid = value;
            }
        }

        public string Coursepackageid
        {
            get
            {
                return coursepackageid;
            }

            set
            {
                coursepackageid = value;
            }
        }

        public string Localfilepath
        {
            get
            {
                return localfilepath;
            }

            set
            {
                localfilepath = value;
            }
        }

        public PPTOpenOREdit Open_or_creat
        {
            get
            {
                return open_or_creat;
            }

            set
            {
                open_or_creat = value;
            }
        }

        public bool BOpen
        {
            get
            {
                return bOpen;
            }

            set
            {
                bOpen = value;
            }
        }

        public string Resourcename
        {
            get
            {
                return resourcename;
            }

            set
            {
                resourcename = value;
            }
        }
        /// <summary>
        /// 是否是从打开文件
        /// </summary>
        public bool BFromOpenOrEdit
        {
            get
            {
                return bFromOpenOrEdit;
            }

            set
            {
                bFromOpenOrEdit = value;
            }
        }
        /// <summary>
        /// 套件id
        /// </summary>
        public string Suiteid
        {
            get
            {
                return suiteid;
            }

            set
            {
                suiteid = value;
            }
        }

        /// <summary>
        /// This resets every serialized member to "", false or PPTOpenOREdit.Open, including the
        /// auto-properties the constructor leaves null. SourceState is left untouched.
        /// </summary>
        public void ClearALL()
        {
            try
            {
                this.gradeid = "";
                this.gradename = "";
                this.Subject_id = "";
                this.Subject_name = "";
                this.SchemeId = "";
                this.SchemeName = "";
                this.VolumeID = "";
                this.VolumeName = "";
                this.Structureid = "";
                this.resource_id_int = "";
                this.resourceid = "";
                this.resourcetypeid = "";
                this.termid = "";
                this.coursepackageid = "";
                this.localfilepath = "";
                this.bOpen = false;
                this.resourcename = "";
                // Unlike the constructor, this sets an explicit enum value instead of leaving the
                // field's default.
                this.open_or_creat = PPTOpenOREdit.Open;
                this.bFromOpenOrEdit = false;
                this.suiteid = "";
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// This copies each serialized member from jsUploadModel, mostly through its public
        /// properties. The result is a shallow copy: both instances end up pointing at the same
        /// string objects, which is harmless because strings cannot be changed. SourceState is not
        /// copied. A null argument throws NullReferenceException on the first read.
        /// </summary>
        internal void CopyAll(JsUploadModel jsUploadModel)
        {
             //copy本模块的信息 
               this.gradeid = jsUploadModel.Gradeid;
               this.gradename = jsUploadModel.Gradename;
               this.Subject_id = jsUploadModel.Subject_id;
               this.Subject_name = jsUploadModel.Subject_name;
               this.SchemeId = jsUploadModel.SchemeId;
               this.SchemeName = jsUploadModel.SchemeName;
               this.VolumeID = jsUploadModel.VolumeID;
               this.VolumeName = jsUploadModel.VolumeName;
               this.Structureid = jsUploadModel.Structureid;
               this.resourceid = jsUploadModel.Resourceid;
               this.resourcetypeid = jsUploadModel.Resourcetypeid;
               this.termid = jsUploadModel.Termid;
               this.coursepackageid = jsUploadModel.Coursepackageid;
               this.localfilepath = jsUploadModel.Localfilepath;
               this.bOpen = jsUploadModel.BOpen;
               // The source object's private fields can be read directly here because access rules
               // apply per class, not per instance.
               this.resourcename = jsUploadModel.resourcename;
               this.open_or_creat = jsUploadModel.Open_or_creat;
               this.bFromOpenOrEdit =  jsUploadModel.BFromOpenOrEdit;
               this.resource_id_int = jsUploadModel.resource_id_int;
            this.suiteid = jsUploadModel.suiteid;
        }

        /// <summary>
        /// Only the backing fields are set to "". The auto-properties (Subject_id through
        /// Structureid, resource_id_int, SourceState) stay null until assigned or cleared by
        /// ClearALL.
        /// </summary>
        public JsUploadModel()
        {
            this.gradeid = "";
            this.gradename = "";
            this.resourceid = "";
            this.resourcetypeid = "";
            this.termid = "";
            this.coursepackageid = "";
            this.suiteid = "";
            this.localfilepath = "";
            this.resourcename = "";
        }
    }



    /// <summary>
    /// 基础数据模型
    /// </summary>
    [DataContract]
    public class JszsModel
    {
        /// <summary>
        /// All three strings are set to "" by the constructor. Under DataContractSerializer that
        /// constructor does not run, so a value missing from the input comes back as null.
        /// </summary>
        [DataMember]
        public string file_path;
        [DataMember]
        public string xml_data;
        [DataMember]
        public string guid;
        public JszsModel()
        {
            this.file_path = "";
            this.xml_data = "";
            this.guid = "";
        }
    }

    [DataContract]
    public class LoginModel
    {
        [DataMember]
        public string login_data;
        [DataMember]
        public string guid;
        [DataMember]
        public string msg_type;
        /// <summary>
        /// The constructor does not set this flag, so it defaults to false.
        /// </summary>
        [DataMember]
        public bool isShowSwf;
        public LoginModel()
        {
            this.login_data = "";
            this.guid = "";
            this.msg_type = "";
        }

    }
}
