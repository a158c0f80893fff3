using System.Runtime.Serialization;
namespace LessonPreparationToolAddIn.Model.UdpModel
{
    /// <summary>
    /// 接收的数据模型
    /// </summary>
    [DataContract]
    public class SZReciveParameterModel
    {
        /// <summary>
        /// 消息类型名
        /// </summary>
        [DataMember]
        private string msgType;
        /// <summary>
        /// 数据
        /// </summary>
        [DataMember]
        private string data;
       
        /// <summary>
        /// 消息类型名
        /// </summary>
        public string MsgType
        {
            // SZReciveParameterModel is a message with a type name and one string payload. It
            // carries no structure, so any nested data inside Data must be parsed separately.
            get { return msgType; }
            set { msgType = value; }
        }
        /// <summary>
        /// 数据
        /// </summary>
        public string Data
        {
            get { return data; }
            set { data = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public SZReciveParameterModel()
        {
            // The empty defaults apply only to objects created in code; missing members in
            // received data stay null.
            msgType = "";
            data = "";
        }
    }
}
