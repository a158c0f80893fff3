using System.Runtime.Serialization;
namespace LessonPreparationToolAddIn.Model.UdpModel
{
    /// <summary>
    /// 数据模型
    /// </summary>
    [DataContract]
    public class ReciveData
    {
        /// <summary>
        /// 显示地址
        /// </summary>
        [DataMember]
        private string showurl;
        /// <summary>
        /// 图片名
        /// </summary>
        [DataMember]
        private string pngName;
        /// <summary>
        /// 资源名
        /// </summary>
        [DataMember]
        private string resName;
        /// <summary>
        /// 用户数据
        /// </summary>
        [DataMember]
        private string user_data;

        /// <summary>
        /// 图片高度
        /// </summary>
        [DataMember]
        public string pngHeight;
        /// <summary>
        /// 图片宽度
        /// </summary>
        [DataMember]
        public string pngWidth;
        /// <summary>
        /// 图片类型
        /// </summary>
        [DataMember]
        private string pngType;
        /// <summary>
        /// 显示地址
        /// </summary>
        public string Showurl
        {
            // ReciveData describes one resource sent back by a page. Its serialized member names
            // are the private field names, such as "showurl" and "pngName", not the property
            // names, so renaming a field changes the wire format.
            get { return showurl; }
            set { showurl = value; }
        }
        /// <summary>
        /// 图片名
        /// </summary>
        public string PngName
        {
            get { return pngName; }
            set { pngName = value; }
        }
        /// <summary>
        /// 资源名
        /// </summary>
        public string ResName
        {
            get { return resName; }
            set { resName = value; }
        }
        /// <summary>
        /// 用户数据
        /// </summary>
        public string User_data
        {
            get { return user_data; }
            set { user_data = value; }
        }
        /// <summary>
        /// 图片类型
        /// </summary>
        public string PngType
        {
            get { return pngType; }
            set { pngType = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReciveData()
        {
            // These empty defaults apply only to objects built in code, because deserialization
            // skips the constructor.
            showurl = "";
            pngName = "";
            resName = "";
            user_data = "";
            // pngHeight and pngWidth are public fields kept as strings, so any numeric use needs
            // parsing, and an empty or non-numeric value has to be handled.
            pngHeight = "";
            pngWidth = "";
            pngType = "";
        }
    }
}
