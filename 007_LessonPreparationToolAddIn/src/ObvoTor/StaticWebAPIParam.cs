namespace LessonPreparationToolAddIn.ObvoTor
{
    /// <summary>
    /// Each URL is built from SystemConfigInfo.s_server when this class is first used; a later
    /// change to s_server does not change these strings.
    /// </summary>
    public class StaticWebAPIParam
    {
        /// <summary>
        /// 对应权限的API的json 内容
        /// </summary>
        public static string s_batch_content = "";

        /// <summary>
        /// 权限URL
        /// </summary>
        public static string s_batch_url = SystemConfigInfo.s_server + "/authority/batch/url";

        /// <summary>
        /// 返回格式是json VFS 接口url
        /// </summary>
        public static string s_restful_url = SystemConfigInfo.s_server + "/vfs/rest/json/get/format";

        /// <summary>
        /// 教材目录url
        /// </summary>
        public static string s_current_url = SystemConfigInfo.s_server + "/vfs/res/current";
    }
}
