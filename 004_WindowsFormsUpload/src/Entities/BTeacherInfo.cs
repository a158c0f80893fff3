/*
 * Defines a data-contract type that carries a success flag and an integer teacher marker, plus a
 * settings holder with two URLs, the marker value that counts as teacher, an update delegate and a
 * base64 flag. The contract type maps its private fields, so the serialized member names are the
 * field names success and bteacher, not the property names. The settings holder gets defaults from
 * its constructor and is then changed through plain properties.
 */
using System.Runtime.Serialization;
using System.Windows;
using static WindowsFormsUpload.Utils.DeleUtils;

namespace WindowsFormsUpload.Entities
{
    /// <summary>
    /// 判断是教师还是学生
    /// </summary>
    [DataContract]
    public class BTeacher
    {
        /// <summary>
        /// DataMember sits on the private fields, so a data-contract serializer reads and writes
        /// them directly and the properties only wrap them.
        /// </summary>
        [DataMember]
        private bool success;

        /// <summary>
        /// Kept as an int, so values other than 0 and 1 survive serialization unchanged.
        /// </summary>
        [DataMember]
        private int bteacher;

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
        /// 判断是否是教师
        /// </summary>
        public int Bteacher
        {
            get
            {
                return bteacher;
            }
            set
            {
                bteacher = value;
            }
        }
    }

    public class BTeacherInfo
    {
        /// <summary>
        /// Defaults are no delegate, empty URLs, 1 as the marker value that means teacher, and
        /// base64 decoding switched on; callers override them through the setters.
        /// </summary>
        public BTeacherInfo()
        {
            DUpdateTeacher = null;
            GetWorkroomByPersonIdUrl = string.Empty;
            BTeacherTrueValue = 1;
            BTeacherUrl = string.Empty;
            _base64DecodeTeacher = true;
        }

        /// <summary>
        /// 获取老师信息的url
        /// </summary>
        private string _bteacherUrl;
        public string BTeacherUrl
        {
            get
            {
                return _bteacherUrl;
            }
            set
            {
                _bteacherUrl = value;
            }
        }

        /// <summary>
        /// 判断是否是老师的判断值
        /// </summary>
        private int _bteacherTrueValue;
        public int BTeacherTrueValue
        {
            get
            {
                return _bteacherTrueValue;
            }
            set
            {
                _bteacherTrueValue = value;
            }
        }

        private string _getWorkroomByPersonIdUrl;
        /// <summary>
        /// 获取教研员的url
        /// </summary>
        public string GetWorkroomByPersonIdUrl
        {
            get
            {
                return _getWorkroomByPersonIdUrl;
            }
            set
            {
                _getWorkroomByPersonIdUrl = value;
            }
        }

        private DeleUpdateTeacher _deleUpdateTeacher;
        /// <summary>
        /// 更新班级标记为老师的委托
        /// </summary>
        public DeleUpdateTeacher DUpdateTeacher
        {
            get
            {
                return _deleUpdateTeacher;
            }
            set
            {
                _deleUpdateTeacher = value;
            }
        }

        private bool _base64DecodeTeacher;
        /// <summary>
        /// 是否判断老师的时候进行base64decode
        /// </summary>
        public bool Base64DecodeTeacher
        {
            get
            {
                return _base64DecodeTeacher;
            }
            set
            {
                _base64DecodeTeacher = value;
            }
        }
    }
}
