namespace RalvaRia.Login
{
    using RalvaRia.ObvoTor;
    using RalvaRia.ServerInterface;
    using RalvaRia.SyreMex.Windows;

    /// <summary>
    /// The tips of the older account login (DoLogin) and of the third-party login; each runs on
    /// the window's dispatcher and shows nothing in silent mode.
    /// </summary>
    public partial class LoginWin
    {
        private sealed partial class InfoTipClosure
        {
            public WindowClosure parent;

            public string info;
        }

        private sealed class WindowClosure
        {
            public LoginWin owner;
        }

        private void SetTitleTipInfo(string info)
        {
            if (!this.m_bSilentLogin)
            {
                DsAlertWindow window = new DsAlertWindow("提示", info, "确定");
                window.ShowDialog();
            }
        }

        private void RunGetServerBroadCast()
        {
            SetTitleTipInfo("服务器正在发布公告，请稍后登录");
        }

        private void RunIsTeachering()
        {
            SetTitleTipInfo("此帐号不是教师身份，请用教师身份登录！");
        }

        private void IsNOConfigFile()
        {
            SetTitleTipInfo("获取资源配置失败");
        }

        private void IsNotCanRun()
        {
            SetTitleTipInfo("没有使用当前应用的权限");
        }

        private void runErrorPublish_type(string error)
        {
            SetTitleTipInfo(error);
        }

        private void RunNeedReturnDefault()
        {
            SetTitleTipInfo("地址列表已更新，请重新安装软件");
        }

        private void RunURLNoReqeust()
        {
            SetTitleTipInfo("获取地址列表失败");
        }

        private void RunDSToolError()
        {
            SetTitleTipInfo("本地资源密钥为空");
        }

        private void RunIsPrivateUse()
        {
            SetTitleTipInfo("获取本地资源密钥失败");
        }

        private void RunGetMacError()
        {
            SetTitleTipInfo("获取设备授权失败");
        }

        private void notJsonInfo()
        {
            SetTitleTipInfo("返回信息异常，无法从json中获取message");
        }

        private void notLogin()
        {
            SetTitleTipInfo("连接服务器失败，请检查网络");
        }

        /// <summary>
        /// The last step of a successful account login: the window closes as logged in.
        /// </summary>
        private void RunAboutWindow()
        {
            CompleteLogin();
        }

        /// <summary>
        /// The request for the key of the local resources (res_key).
        /// </summary>
        private HttpParamsModel getKeyData()
        {
            HttpParamsModel hpm = new HttpParamsModel();
            hpm.Outtimer = 15000;
            hpm.Url = SystemConfigInfo.s_server + "/public/user/reskey?person_id=" + UserInfo.s_person_id;
            return hpm;
        }
    }
}
