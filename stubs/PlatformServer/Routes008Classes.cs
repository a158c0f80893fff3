// Stand-in for the platform's class, student and group lists (not the real server), written from 008's
// class picker SelectClassWindow: the teacher's classes and stages, the school's classes of a stage, a
// class's students (tablet and cloud form) and its groups. It answers from the classes below; the
// addresses reach the client through the login's address table (Interfaces).
using System.Collections.Generic;
using System.Linq;

namespace PlatformServer
{
    static class Routes008Classes
    {
        /// <summary>Address-table key -> path, served by doLoginWithToken beside the page addresses.</summary>
        internal static readonly Dictionary<string, string> Interfaces = new Dictionary<string, string>
        {
            { "teaclassinterface", "/tapi/class/teacher" },
            { "teainfointerface", "/tapi/teacher/info" },
            { "allclassinterface", "/tapi/class/school" },
            { "allstuclasslist", "/tapi/class/student" },
            { "CloudAllstuclasslist", "/tapi/class/cloud/student" },
        };

        class Klass
        {
            public string Id, Name, Stage, Bureau, Teacher;
            /// <summary>person id, name, login name, sex, mac</summary>
            public string[][] Students;
            /// <summary>group id, group name, person ids</summary>
            public string[][] Groups;
        }

        static readonly Klass[] Classes =
        {
            new Klass { Id = "301", Name = "Class One", Stage = "2", Bureau = "1", Teacher = "1001",
                Students = new[] { new[] { "2001", "Student One", "student1", "1", "" }, new[] { "2002", "Student Two", "student2", "2", "" } },
                Groups = new[] { new[] { "1", "Group A", "2001" }, new[] { "2", "Group B", "2002" } } },
            new Klass { Id = "302", Name = "Class Two", Stage = "2", Bureau = "1", Teacher = "1001",
                Students = new[] { new[] { "2003", "Student Three", "student3", "1", "" } }, Groups = new string[0][] },
            new Klass { Id = "303", Name = "Class Three", Stage = "3", Bureau = "1", Teacher = "1002",
                Students = new string[0][], Groups = new string[0][] },
        };

        const string Json = "application/json; charset=utf-8";

        /// <summary>The request carries a token of a login (X-TOKEN); otherwise the 401 answer.</summary>
        static bool TokenOk(Exchange ex)
        {
            if (Routes008Login.AccountOf(ex.Request.Headers["X-TOKEN"]) != null) return true;
            ex.Reply(200, "{\"status_code\":\"FAIL\",\"code\":\"401\"}", Json);
            return false;
        }

        static string ClassList(IEnumerable<Klass> classes)
        {
            return "{\"status_code\":\"SUCCESS\",\"classlist\":["
                + string.Join(",", classes.Select(c => "{\"classid\":" + Routes004.Quote(c.Id) + ",\"name\":" + Routes004.Quote(c.Name) + "}")) + "]}";
        }

        /// <summary>The students of ?class_id= with the fields the picker reads.</summary>
        static string Students(Exchange ex)
        {
            Klass c = Classes.FirstOrDefault(k => k.Id == ex.Request.QueryString["class_id"]);
            return string.Join(",", (c == null ? new string[0][] : c.Students).Select(s =>
                "{\"person_id\":" + Routes004.Quote(s[0]) + ",\"name\":" + Routes004.Quote(s[1]) + ",\"login_name\":" + Routes004.Quote(s[2])
                + ",\"sex\":" + Routes004.Quote(s[3]) + ",\"mac\":" + Routes004.Quote(s[4]) + ",\"class_id\":" + Routes004.Quote(c.Id) + "}"));
        }

        /// <summary>?person_id=: the classes the teacher teaches.</summary>
        [Route("GET", "/tapi/class/teacher")]
        static void TeacherClasses(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            ex.Reply(200, ClassList(Classes.Where(c => c.Teacher == ex.Request.QueryString["person_id"])), Json);
        }

        /// <summary>?person_id=&amp;user_identity=: the stages of the teacher's classes.</summary>
        [Route("GET", "/tapi/teacher/info")]
        static void TeacherInfo(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            var stages = Classes.Where(c => c.Teacher == ex.Request.QueryString["person_id"]).Select(c => c.Stage).Distinct();
            ex.Reply(200, "{\"subjectstages\":[" + string.Join(",", stages.Select(s => "{\"stage_id\":" + Routes004.Quote(s) + "}")) + "]}", Json);
        }

        /// <summary>?aid=&amp;stage_id=&amp;pagesize=…: the school's (aid) classes of a stage, at most pagesize.</summary>
        [Route("GET", "/tapi/class/school")]
        static void SchoolClasses(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            var q = ex.Request.QueryString;
            int size;
            if (!int.TryParse(q["pagesize"], out size)) size = 100;
            ex.Reply(200, ClassList(Classes.Where(c => c.Bureau == q["aid"] && c.Stage == q["stage_id"]).Take(size)), Json);
        }

        /// <summary>?class_id=&amp;useframetype=1: the class's students under content.users.</summary>
        [Route("GET", "/tapi/class/student")]
        static void ClassStudents(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            ex.Reply(200, "{\"status_code\":\"success\",\"content\":{\"users\":[" + Students(ex) + "]}}", Json);
        }

        /// <summary>?class_id=: the cloud classroom's students under content.stu_list.</summary>
        [Route("GET", "/tapi/class/cloud/student")]
        static void CloudClassStudents(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            ex.Reply(200, "{\"status_code\":\"success\",\"message\":\"ok\",\"content\":{\"stu_list\":[" + Students(ex) + "]}}", Json);
        }

        /// <summary>?class_id=: the class's groups with their students (SelectClassWindow.GetGroupList).</summary>
        [Route("GET", "/tapi/class/group/list")]
        static void GroupList(Exchange ex)
        {
            if (!TokenOk(ex)) return;
            Klass c = Classes.FirstOrDefault(k => k.Id == ex.Request.QueryString["class_id"]);
            var groups = (c == null ? new string[0][] : c.Groups).Select(g =>
                "{\"group_id\":" + Routes004.Quote(g[0]) + ",\"group_name\":" + Routes004.Quote(g[1]) + ",\"stu_list\":["
                + string.Join(",", c.Students.Where(s => g.Skip(2).Contains(s[0])).Select(s =>
                    "{\"person_id\":" + Routes004.Quote(s[0]) + ",\"name\":" + Routes004.Quote(s[1]) + ",\"login_name\":" + Routes004.Quote(s[2]) + "}")) + "]}");
            ex.Reply(200, "{\"status_code\":\"success\",\"content\":{\"group_list\":[" + string.Join(",", groups) + "]}}", Json);
        }
    }
}
