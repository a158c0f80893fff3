/*
 * Maps each MessageCollectEnum value to one fixed status text and returns it by lookup. The static
 * constructor fills the table once, and the runtime runs it before the first call to
 * ShowMessageInfo, so callers need no setup step. Each of the 24 enum members has exactly one
 * entry, so a new member needs a matching Add.
 */
using System.Collections.Generic;

namespace ObviBex
{
    public static class DsMessageInfoStatic
    {
        /// <summary>
        /// Dictionary.Add throws on a duplicate key. A repeated entry here would make the type
        /// initializer fail, and every later use of the class would then throw
        /// TypeInitializationException.
        /// </summary>
        static DsMessageInfoStatic()
        {
            m_staticinfodic = new Dictionary<MessageCollectEnum, string>();
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_SERVER_STARTSUCCESS, "互动精灵网络助手启动成功");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_SERVER_CLIENTCLOSE, "互动精灵网络助手意外断开连接，开始重连……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_SERVER_MESSAGESUBSUCCESS, "互动精灵网络助手消息订阅成功，祝您使用愉快！");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_SERVER_LOGINURLERROR, "登录参数出现问题，请检查登录用户名");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_SERVER_ADDRESSINUSE, "地址以及端口被占用，请关闭占用程序");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_SERVER_STARTFAILED, "互动精灵网络助手启动失败，请重启电脑重新启动……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_STARTINFO, "互动精灵网络助手启动，开始进行更新检测……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_MAINAPPNEEDUPDATE, "检测到主程序新版本，开始进行更新……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_APPNEEDUPDATE, "检测到新版本平板应用，开始下载更新包……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_CONNECTSERERROR, "与资源服务器连接出现异常，请检查网络……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_UPDATESCREENAPK, "检测到推屏APK有更新，开始更新，请稍后……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_READSCREENAPKERROR, "核对推屏APK版本信息出现错误……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_UPDATEERROR, "更新失败，准备启动服务……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_UPDATESUCCESS, "更新成功，准备启动服务……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_CONNECTFAILED, "无法连接资源服务器，更新失败");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_NSTDATAERROR, "网络数据异常，请检查网络");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_APPVERSION, "平板应用为最新版本");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_APPDOWNLOADSUCCESS, "平板应用更新包下载成功！");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_MAINAPPVERSION, "主程序为最新版本");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_MAINAPPDOWNLOADSUCCESS, "主程序更新包下载成功，开始更新");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_UPDATE_MAINAPPSTARTUNZIP, "开始进行解压缩……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_FILESERVER_STARTED, "文件传输模块加载完毕……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_FILESERVER_STARTFAILED, "文件传输模块加载失败，请联系技术人员进行解决……");
            m_staticinfodic.Add(MessageCollectEnum.MESSAGE_SCREEN_PINGERROR, "推屏平板与互动精灵不在同一网段，请检查网络设置……");
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so this null is
        /// replaced by the filled dictionary before any read.
        /// </summary>
        private static Dictionary<MessageCollectEnum, string> m_staticinfodic = null;

        /// <summary>
        /// Returns the text for msg by direct indexing. A value with no entry throws
        /// KeyNotFoundException rather than returning null; this covers a member added to the enum
        /// but not to the table, and an out-of-range integer cast to the enum.
        /// </summary>
        public static string ShowMessageInfo(MessageCollectEnum msg)
        {
            return m_staticinfodic[msg];
        }

        /// <summary>
        /// Member order sets the underlying integers from 0 upward. Lookups go by value, so
        /// reordering changes any stored or cast integers but not which text each member gets.
        /// </summary>
        public enum MessageCollectEnum
        { 
            MESSAGE_SERVER_STARTSUCCESS,
            MESSAGE_SERVER_CLIENTCLOSE,
            MESSAGE_SERVER_MESSAGESUBSUCCESS,
            MESSAGE_SERVER_LOGINURLERROR,
            MESSAGE_SERVER_ADDRESSINUSE,
            MESSAGE_SERVER_STARTFAILED,
            MESSAGE_UPDATE_STARTINFO,
            MESSAGE_UPDATE_MAINAPPNEEDUPDATE,
            MESSAGE_UPDATE_APPNEEDUPDATE,
            MESSAGE_UPDATE_CONNECTSERERROR,
            MESSAGE_UPDATE_UPDATESCREENAPK,
            MESSAGE_UPDATE_READSCREENAPKERROR,
            MESSAGE_UPDATE_UPDATEERROR,
            MESSAGE_UPDATE_UPDATESUCCESS,
            MESSAGE_UPDATE_CONNECTFAILED,
            MESSAGE_UPDATE_NSTDATAERROR,
            MESSAGE_UPDATE_APPVERSION,
            MESSAGE_UPDATE_APPDOWNLOADSUCCESS,
            MESSAGE_UPDATE_MAINAPPVERSION,
            MESSAGE_UPDATE_MAINAPPDOWNLOADSUCCESS,
            MESSAGE_UPDATE_MAINAPPSTARTUNZIP,
            MESSAGE_FILESERVER_STARTED,
            MESSAGE_FILESERVER_STARTFAILED,
            MESSAGE_SCREEN_PINGERROR,
        }

    }
}
