/*
 * Account, login session and current textbook-selection state, kept in public static fields with
 * no methods. The whole process shares one copy that any code may read or overwrite, and most
 * fields start empty.
 */
#region
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
#endregion

namespace RalvaRia.ObvoTor
{
    /// <summary>
    /// 保存账户信息
    /// </summary>
    public class UserInfo
    {

        public static string s_ip_port = "http://www.platform.example";

        public static string s_login_name = string.Empty;
        public static string s_login_pwd = string.Empty;

        public static string s_identity_id = string.Empty;
        public static string s_bureau_id = string.Empty;
        /// <summary>
        /// Being const, these values are copied into callers at compile time, so changing them
        /// means rebuilding the callers too.
        /// </summary>
        public const string const_Teacher = "5";
        public const string const_Student = "6";

        public static string s_person_id = string.Empty;
        public static string s_token = string.Empty;
        public static int s_expire = 0;
        public static string s_person_name = string.Empty;
        /// <summary>
        /// An untyped ArrayList, so elements come back as object and readers must cast them.
        /// </summary>
        public static ArrayList s_xd_subject_list = new ArrayList();

        public static string s_stage_id = string.Empty;
        public static string s_stage_name = string.Empty;
        /// <summary>
        /// Unlike the other ids, this one starts non-empty, so code that tests for an empty subject
        /// id sees a value before any selection.
        /// </summary>
        public static string s_subject_id = "3";
        public static string s_subject_name = string.Empty;
        public static string s_scheme_id = string.Empty;
        public static string s_scheme_name = string.Empty;
        public static string s_volume_id = string.Empty;
        public static string s_volume_name = string.Empty;
        public static string s_structure_id = string.Empty;
        public static string s_classbag_id = string.Empty;
        public static string s_chapter_name = string.Empty;
        public static string s_chapter_id = string.Empty;
        public static string s_section_name = string.Empty;
        public static string s_section_id = string.Empty;


        public static string s_editionName = string.Empty;
        public static string s_editionId = string.Empty;

        public static string s_nodeId = string.Empty;

        //获取老师头像
        public static string s_teacher_photo = Application.StartupPath + "/TeacherPhoto.jpg";
        //相应redis任务数据
        public static string s_cookie_message = string.Empty; 
        //保存班级信息用于一些界面显示
        public static Dictionary<int, string> m_ClassIDNameDic = new Dictionary<int, string>();
        /// <summary>
        /// Starts false. m_ClassIDNameDic above is keyed by int, so Add with an existing key throws
        /// ArgumentException, while the indexer overwrites it.
        /// </summary>
        public static bool s_bGetClassInfo = false;
        public static string s_login_json = "";

        public static string s_school_name = "示例实验小学";

        public static string s_avatar_fileid="";//头像id
    }
}
