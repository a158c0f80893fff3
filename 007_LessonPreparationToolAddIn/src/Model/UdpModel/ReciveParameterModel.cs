/*
 * Holds one received message as a data contract: a message type, a type, a file path and a list of
 * ReciveData entries, each one exposed through a plain get/set property.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace LessonPreparationToolAddIn.Model.UdpModel
{
    /// <summary>
    /// 接收的数据模型
    /// </summary>
    [DataContract]
    public class ReciveParameterModel
    {
        /// <summary>
        /// 消息类型名
        /// </summary>
        [DataMember]
        private string msgType;
        /// <summary>
        /// 类型
        /// </summary>
        [DataMember]
        private string type;
        /// <summary>
        /// 文件地址
        /// </summary>
        [DataMember]
        private string filePath;
        /// <summary>
        /// 数据
        /// </summary>
        [DataMember]
        private List<ReciveData> data;

        /// <summary>
        /// 消息类型名
        /// </summary>
        public string MsgType
        {
            get { return msgType; }
            set { msgType = value; }
        }
        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// 文件地址
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
        /// <summary>
        /// 数据
        /// </summary>
        public List<ReciveData> Data
        {
            // The list is handed out by reference, so a caller that adds to it changes this model.
            get { return data; }
            set { data = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReciveParameterModel()
        {
            // These defaults apply only to instances created with new; data contract
            // deserialization does not run the constructor, so a payload without data leaves Data
            // null rather than an empty list.
            msgType = "";
            type = "";
            filePath = "";
            data = new List<ReciveData>();
        }
    }
}
