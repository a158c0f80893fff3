/*
 * Holds a result flag and a message as a data contract whose private fields success and info, not
 * the properties, are the serialized members.
 */
using System.Runtime.Serialization;
using System.Windows;

namespace WindowsFormsUpload.Entities
{
    /// <summary>
    /// 结果返回
    /// </summary>
    [DataContract]
    internal class SuccessInfo
    {
        [DataMember]
        private bool success;

        /// <summary>
        /// Info is a reference type and stays null unless it is set or present in the input.
        /// </summary>
        [DataMember]
        private string info;

        /// <summary>
        /// 返回信息
        /// </summary>
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Info
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
            }
        }
    }
}
