/*
 * A data contract for one student: class id, person id, user name and display name. All are
 * serialized under their private field names. Each starts as an empty string, so it is written as
 * null only if a setter assigns null.
 */
using System.Runtime.Serialization;

namespace ObviBex
{
    [DataContract]
    public class StudentInfoModel
    {
        [DataMember]
        private string classId = ""; //班级ID

        [DataMember]
        private string personId = ""; //学生ID

        [DataMember]
        private string userName = ""; //用户名

        [DataMember]
        private string user = ""; //学生名字

        //班级id
        public string ClassId
        {
            get { return classId; }
            set { classId = value; }
        }

        //学生id
        public string PersonId
        {
            get { return personId; }
            set { personId = value; }
        }

        //用户名
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        //学生姓名
        public string User
        {
            get { return user; }
            set { user = value; }
        }
    }
}
