/*
 * Supplies values to web page script: GetCookie joins ObvoTor.UserInfo.s_token and
 * StaticVariableEnum.strUA with "$$$", GetLoginType returns a fixed role string, and GetCourseware
 * returns the configured courseware type as text, each logging first.
 */
namespace RalvaRia.CalteLor.Hander
{
    /// <summary>
    /// Js脚本中相应的操作
    /// </summary>
    public class JSEvent
    {

        public string strCookie = string.Empty;
        public string strLoginType = string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        public JSEvent()
        {
            strCookie = ObvoTor.UserInfo.s_cookie_message;
            strLoginType = "student";
        }

        /// <summary>
        /// 获取cookie的方法，在web页面调用
        /// </summary>
        /// <returns></returns>
        public string GetCookie()
        {
            // This overwrites the constructor's s_cookie_message value, so after any call
            // strCookie holds the token form instead.
            strCookie = ObvoTor.UserInfo.s_token + "$$$" + ObvoTor.StaticVariableEnum.strUA;
            DSUtil.InfoLog.write("js: GetCookie 获取cookie的方法调用", true);
            return strCookie;
        }

        public string GetLoginType()
        {
            DSUtil.InfoLog.write("js: GetLoginType 获取cookie的方法调用， strCookie: " + strLoginType, true);
            return strLoginType;
        }

        /// <summary>
        /// 获取课件资源类型
        /// </summary>
        /// <returns></returns>
        public string GetCourseware()
        {
            DSUtil.InfoLog.write("js: GetCourseware strCookie:" + ObvoTor.SystemConfigInfo.m_courseware_type, true);
            // Read fresh on each call, so configuration changes show up without rebuilding this
            // object.
            return ObvoTor.SystemConfigInfo.m_courseware_type.ToString();
        }
    }
}
