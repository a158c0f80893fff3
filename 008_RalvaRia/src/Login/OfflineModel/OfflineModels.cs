using System.Collections.Generic;

namespace RalvaRia.Login.OfflineModel
{
    /// <summary>The classes of the offline package (class.txt), as read by the offline class pickers.</summary>
    public class ListClsssInfor
    {
        public List<ClassInfor> classList { get; set; }
    }

    public class ClassInfor
    {
        public string baseClassId { get; set; }
        public string className { get; set; }
        public List<student> studentList { get; set; }
    }

    public class student
    {
        public string baseUserId { get; set; }
        public string baseClassId { get; set; }
        public string loginName { get; set; }
        public string userName { get; set; }
        public string sex { get; set; }
        public string bureauId { get; set; }
        public string bureauName { get; set; }
    }

    /// <summary>The teacher of the offline package (teacher.txt).</summary>
    public class TeacherModel
    {
        public string baseUserId { get; set; }
        public string loginName { get; set; }
        public string userName { get; set; }
        public string identityCode { get; set; }
        public string bureauId { get; set; }
        public string bureauName { get; set; }
    }
}
