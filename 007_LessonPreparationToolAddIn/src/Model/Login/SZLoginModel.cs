/*
 * Carries a login reply: status, message and url_info strings plus a nested LoginData with expire
 * and token. [DataMember] sits on the private fields, so a data contract serializer reads and
 * writes those fields directly and uses their names as the wire names.
 */
using System.Runtime.Serialization;

namespace LessonPreparationToolAddIn.Model.Login
{
    [DataContract]
    public class SZLoginModel
    {
        [DataMember]
        private string url_info;
        [DataMember]
        private string status;
        [DataMember]
        private string message;
        /// <summary>
        /// Not set by the constructor, so Data stays null until it is assigned or filled from
        /// input.
        /// </summary>
        [DataMember]
        private LoginData data;

        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public LoginData Data
        {
            get { return data; }
            set { data = value; }
        }

        public string Url_info
        {
            get { return url_info; }
            set { url_info = value; }
        }

        /// <summary>
        /// A data contract serializer skips constructors, so these "" defaults hold only for
        /// objects built with new; a member missing from input stays null.
        /// </summary>
        public SZLoginModel()
        {
            status = "";
            message = "";
        }
    }

    [DataContract]
    public class LoginData
    {
        [DataMember]
        private string expire;

        public string Expire
        {
            get { return expire; }
            set { expire = value; }
        }

        [DataMember]
        private string token;

        public string Token
        {
            get { return token; }
            set { token = value; }
        }

        public LoginData()
        {
            expire = "";
            token = "";
        }
    }

}
