using System.Collections;

namespace LessonPreparationToolAddIn.ObvoTor
{
    /// <summary>
    /// Signed-in user and current textbook position, shared as static fields; nothing in this class
    /// resets them.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 登录名
        /// </summary>
        public static string s_login_name = string.Empty;

        /// <summary>
        /// 登录密码
        /// </summary>
        public static string s_login_pwd = string.Empty;

        /// <summary>
        /// 教育局ID
        /// </summary>
        public static string s_identity_id = string.Empty;

        /// <summary>
        /// 用户页面返回的单位ID
        /// </summary>
        public static string s_bureau_id = string.Empty;
        /// <summary>
        /// 学校名称
        /// </summary>
        public static string s_school_name = "jalbelia";
        /// <summary>
        /// 头像ID
        /// </summary>
        public static string s_avatar_fileid = "";

        /// <summary>
        /// 教师=5
        /// </summary>
        public const string const_Teacher = "5";

        /// <summary>
        /// 学生=6
        /// </summary>
        public const string const_Student = "6";
        /// <summary>
        /// 用户的 person_id
        /// </summary>
        public static string s_person_id = string.Empty;
        /// <summary>
        /// ua
        /// </summary>
        public static string s_ua = "YOUR_UA_KEY";

        /// <summary>
        /// so token
        /// </summary>
        public static string s_token = string.Empty;
        /// <summary>
        /// 昵称
        /// </summary>
        public static string s_person_name = string.Empty;
        /// <summary>
        /// 教师授课学段学科列表
        /// </summary>
        public static ArrayList s_xd_subject_list = new ArrayList();
        /// <summary>
        /// 当前学段id
        /// </summary>
        public static string s_stage_id = string.Empty;
        /// <summary>
        /// 当前学段名称
        /// </summary>
        public static string s_stage_name = string.Empty;
        /// <summary>
        /// 当前学科id
        /// </summary>
        public static string s_subject_id = "111";
        /// <summary>
        /// 当前学科名称
        /// </summary>
        public static string s_subject_name = string.Empty;
        /// <summary>
        /// 当前版本ID（人教版等）
        /// </summary>
        public static string s_scheme_id = string.Empty;
        /// <summary>
        /// 当前版本名称
        /// </summary>
        public static string s_scheme_name = string.Empty;
        /// <summary>
        /// 当前册的ID（例：一年级下册）
        /// </summary>
        public static string s_volume_id = string.Empty;
        /// <summary>
        /// 当前册的名称（例：一年级下册）
        /// </summary>
        public static string s_volume_name = string.Empty;
        /// <summary>
        /// 当前课本目录ID
        /// </summary>
        public static string s_structure_id = string.Empty;
        /// <summary>
        /// 当前课包ID
        /// </summary>
        public static string s_classbag_id = string.Empty;
        /// <summary>
        /// 当前章名称
        /// </summary>
        public static string s_chapter_name = string.Empty;
        /// <summary>
        /// 当前章 ID
        /// </summary>
        public static string s_chapter_id = string.Empty;
        /// <summary>
        /// 当前节名称
        /// </summary>
        public static string s_section_name = string.Empty;
        /// <summary>
        /// 当前节Id
        /// </summary>
        public static string s_section_id = string.Empty;
        /// <summary>
        /// 教师头像
        /// </summary>
        public static string s_teacher_photo = SystemConfigInfo.s_Path + "Resource/users/add/bigsize/zzys.png";
        /// <summary>
        /// 用于学生登录时的cookie解密秘钥
        /// </summary>
        public static string s_cookie_message = string.Empty;

        /// <summary>
        /// s_login_json
        /// </summary>
        public static object s_login_json;
    }
}
