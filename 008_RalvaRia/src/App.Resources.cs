using System.Windows;

namespace RalvaRia
{
    public partial class App
    {
        /// <summary>
        /// The message texts of the login window, by key (App.ResourceManager["STR_MSG_…"]).
        /// </summary>
        public static readonly ResourceDictionary ResourceManager = new ResourceDictionary
        {
            ["STR_MSG_TITLE_ALERT"] = "提示",
            ["STR_MSG_BTN_OK"] = "确定",
            ["STR_MSG_NET_DISCONNECTED"] = "网络已断开，请检查网络连接",
            ["STR_MSG_NET_CONNECTED_FAILED"] = "连接服务器失败，请检查服务器设置",
            ["STR_MSG_LOGINING_TIP"] = "正在登录，请稍候",
            ["STR_MSG_PHONE_REQUEST_FAILED"] = "手机验证请求失败",
            ["STR_MSG_USER_OR_PWD_ERR"] = "用户名或密码错误",
            ["STR_MSG_ILLEGAL_VERSION_UPDATE"] = "当前版本不可用，请更新",
            ["STR_MSG_ILLEGAL_SCHOOL"] = "该学校不可使用本软件",
            ["STR_MSG_VALIDATE_ERROR_CANNOT_LOGIN"] = "验证失败，无法登录",
            ["STR_MSG_VALIDATE_ERROR_KICK_OUT"] = "验证失败，已被强制下线",
            ["STR_MSG_KICK_OUT_SECOND"] = "账号已在其他设备登录",
            ["STR_MSG_LOGIN_FAIL"] = "登录失败",
            ["STR_MSG_PWD_SPECIAL"] = "密码含有非法字符",
            ["STR_MSG_PWD_NAME_NULL"] = "用户名或密码不能为空",
            ["STR_MSG_LAST_PHONE"] = "请使用上次登录的手机",
            ["STR_MSG_REPEAT_PHONE"] = "手机号重复",
        };
    }
}
