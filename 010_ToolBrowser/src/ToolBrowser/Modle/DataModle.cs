/*
 * Defines the result the server returns after saving a resource: a success flag and, on success,
 * an id. The private fields carry the DataMember attributes, so a data-contract serializer reads
 * and writes the fields themselves.
 */
using System.Runtime.CompilerServices;

using System.Runtime.Serialization;


namespace ToolBrowser.Modle
{
    class DataModle
    {

    }

    /// <summary>
    /// 服务端保存资源返回结果
    /// </summary>
    [DataContract]
    class SaveResourceResult
    {

        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember]
        private bool success;
        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        /// <summary>
        /// 如果成功返回ID
        /// </summary>
        [DataMember]
        private int id;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }


    }
}
