/*
 * Holds the teaching context of one presentation resource: subject, scheme, volume, chapter, term,
 * grade and resource ids and names, its local file path and whether it is opened or edited. It
 * serializes as a data contract that mixes private fields and auto-properties, with Order values
 * fixing the output order. ClearALL resets the state and CopyAll overwrites it from another
 * instance; both touch the same twenty members, so a member added later is neither cleared nor
 * copied unless listed in both.
 */
using LessonPreparationToolAddIn.Enumeration;
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model.UdpModel
{
    [DataContract]
    public class TeachModel
    {
        /// <summary>
        /// Members with an Order are written after those without one, ascending by Order, so
        /// bFromOpenOrEdit, localfilepath, open_or_creat, resourceid and resourcename come first,
        /// alphabetically, then Subject_id at 0 through gradename at 11.
        /// </summary>
        [DataMember(Order = 10)]
        private string gradeid;
        [DataMember(Order = 11)]
        private string gradename;

        [DataMember]
        private string resourceid;

        [DataMember(Order = 8)]
        private string resourcetypeid;

        [DataMember(Order = 7)]
        private string termid;

        [DataMember(Order = 9)]
        private string coursepackageid;

        /// <summary>
        /// Shares Order 12 with resource_id_int; ties are sorted by name, so resource_id_int is
        /// written before suiteid.
        /// </summary>
        [DataMember(Order = 12)]
        private string suiteid;



        /// <summary>
        /// 科目id.int
        /// </summary>
        [DataMember(Order = 0)]
        public string Subject_id
        {
            // An auto-property with [DataMember] serializes under its own name, here Subject_id;
            // the constructor leaves it null until it is set or ClearALL runs.
            get;
            set;
        }
        /// <summary>
        /// 科目名称
        /// </summary>
        [DataMember(Order = 1)]
        public string Subject_name
        {
            get;
            set;
        }
        /// <summary>
        /// 学段id
        /// </summary>
        [DataMember(Order = 2)]
        public string SchemeId
        {
            get;
            set;
        }
        /// <summary>
        /// 学段名称
        /// </summary>
        [DataMember(Order = 3)]
        public string SchemeName
        {
            get;
            set;
        }
        /// <summary>
        /// 册id
        /// </summary>
        [DataMember(Order = 4)]
        public string VolumeID
        {
            get;
            set;
        }
        /// <summary>
        /// 册名称
        /// </summary>
        [DataMember(Order = 5)]
        public string VolumeName
        {
            get;
            set;
        }
        /// <summary>
        /// 章节id
        /// </summary>
        [DataMember(Order = 6)]
        public string Structureid
        {
            get;
            set;
        }

        [DataMember]
        private string localfilepath;

        /// <summary>
        /// 本地文件路径
        /// </summary>
        public string Localfilepath
        {
            get { return localfilepath; }
            set { localfilepath = value; }
        }

        /// <summary>
        /// The constructor does not set this, so a new instance holds the enum's default value,
        /// while ClearALL sets Open explicitly.
        /// </summary>
        [DataMember]
        private PPTOpenOREdit open_or_creat;

        /// <summary>
        /// 打开或者编辑ppt
        /// </summary>
        public PPTOpenOREdit Open_or_creat
        {
            get { return open_or_creat; }
            set { open_or_creat = value; }
        }
        /// <summary>
        /// 判断是否打开已有的资源ppt
        /// </summary>
        private bool bOpen;//判断是否打开已有的资源ppt

        /// <summary>
        /// bOpen has no [DataMember], so it is not serialized and reads false on a deserialized
        /// instance, though CopyAll still copies it.
        /// </summary>
        public bool BOpen
        {
            get { return bOpen; }
            set { bOpen = value; }
        }

        [DataMember]
        private string resourcename; //演示文稿名称
        public string Resourcename
        {
            get { return resourcename; }
            set { resourcename = value; }
        }
        [DataMember]
        private bool bFromOpenOrEdit;//标记该资源是从打开来的还是从编辑来的

        public bool BFromOpenOrEdit
        {
            get { return bFromOpenOrEdit; }
            set { bFromOpenOrEdit = value; }
        }

        /// <summary>
        /// 数据库的自增id
        /// </summary>
        [DataMember(Order = 12)]
        public string resource_id_int
        {
            get;
            set;
        }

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


        public string Suiteid
        {
            get { return suiteid; }
            set { suiteid = value; }
        }

        /// <summary>
        /// Blanks only the private string fields; the auto-properties stay null and the bools
        /// false, whereas ClearALL sets the auto-properties to "". Deserialization does not call
        /// this constructor.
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

        /// <summary>
        /// 清除
        /// </summary>
        public void ClearALL()
        {

            // Resets all twenty members: strings to "", both bools to false and Open_or_creat to
            // Open, so a cleared instance differs from a new one in holding "" instead of null in
            // the auto-properties and an explicit Open.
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
            Open_or_creat = PPTOpenOREdit.Open;
        }


        /// <summary>
        /// 复制
        /// </summary>
        internal void CopyAll(TeachModel jsUploadModel)
        {
            // Overwrites this instance member by member from jsUploadModel instead of returning a
            // copy; a null argument throws NullReferenceException on the first read. The source's
            // private fields resourcename and suiteid are read directly, which the same class
            // permits.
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
            Open_or_creat = jsUploadModel.Open_or_creat;
            bFromOpenOrEdit = jsUploadModel.BFromOpenOrEdit;
            resource_id_int = jsUploadModel.resource_id_int;
            suiteid = jsUploadModel.suiteid;

        }
    }
}
