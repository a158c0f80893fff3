/*
 * Provides a settings dialog, opened from a login window, where the user enters an inner and an
 * outer server address and picks one of three radio options (juxiaoban, aliyun, juyuyun). When
 * rendered, it shows one of five sub_buttons based on the owner's m_ShowType and the product or
 * teaching type, then pre-fills the fields from the root attributes of the XML config file. On
 * confirm, AnalysisIPServer splits each address into protocol, host and port. The parts are
 * written back to the XML file and to SystemConfigInfo static state, one address is chosen as the
 * active server, and StaticURL.InitURL runs. Both close paths set the owner's m_setting_win to
 * null before closing.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System.Xml;
using System.Windows.Controls;
using RalvaRia.SyreMex.Windows;
using RalvaRia.Enumeration;
using RalvaRia.Login.SSO;

namespace RalvaRia.Login
{
    /// <summary>
    /// SettingWin.xaml 的交互逻辑
    /// </summary>
    public partial class SettingWin : Window
    {
        //获取设置区域
        public double s_workareaw;
        /// <summary>
        /// Height of the work area, divided by s_scale like the width. For example, 1040 / 1.25 =
        /// 832.
        /// </summary>
        public double s_workareah;
        /// <summary>
        /// Top and left are copied without dividing by s_scale, unlike the width and height fields.
        /// </summary>
        public double s_workareatop;
        public double s_workarealef;
        /// <summary>
        /// Set to 590 by the constructor before InitializeComponent runs.
        /// </summary>
        public double _width;
        public double _height;

        public SettingWin()
        {
            this._width = 590;
            this._height = 500;
            InitializeComponent();

            // WorkingArea comes from WinForms. Dividing by s_scale changes its units, for example
            // 1920 / 1.25 = 1536.
            this.s_workareaw = System.Windows.Forms.SystemInformation.WorkingArea.Width / StaticVariableEnum.s_scale;
            this.s_workareah = System.Windows.Forms.SystemInformation.WorkingArea.Height / StaticVariableEnum.s_scale;
            this.s_workareatop = System.Windows.Forms.SystemInformation.WorkingArea.Top;
            this.s_workarealef = System.Windows.Forms.SystemInformation.WorkingArea.Left;
        }

        private void onClose_setting(object sender, RoutedEventArgs e)
        {
            // Marks the routed event handled so it does not bubble on to parent elements.
            e.Handled = true;

            // Only the two known owner types get their back-reference cleared. With any other
            // owner, or no owner, the window just closes.
            if (this.Owner is LoginWin)
            {
                (this.Owner as LoginWin).m_setting_win = null;
            }
            else if (this.Owner is SSOLoginWindow)
            {
                (this.Owner as SSOLoginWindow).m_setting_win = null;
            }
            this.Close();
        }

        private void OnSettingSure(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the click from bubbling further.
                e.Handled = true;
                // IsChecked is a nullable bool, so ToString gives "True", "False", or an empty
                // string when unset. Later code calls ToLower before writing or comparing it. The
                // variable names do not match the controls: innetIP holds the aliyun state and
                // outnetIP holds the juxiaoban state.
                string innetIP = this.aliyun.IsChecked.ToString();
                string outnetIP = this.juxiaoban.IsChecked.ToString();
                string innetServer_ip = this.InnetText.Text;
                string outnetServer_ip = this.OutnetText.Text;

                serverObj innet_serverObj = new serverObj();
                // Parses the text into protocol, host and port. Empty or blank input comes back
                // with isNull set and null strings.
                innet_serverObj = this.AnalysisIPServer(innetServer_ip);
                serverObj outnet_serverObj = new serverObj();
                outnet_serverObj = this.AnalysisIPServer(outnetServer_ip);

                // If both boxes are empty, an alert is shown and the method returns. Nothing is
                // saved and the window stays open.
                if (innet_serverObj.isNull &&
                    outnet_serverObj.isNull)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        DsAlertWindow tsWindow = new DsAlertWindow("设置IP失败!", "成功", "确定");
                        tsWindow.ShowDialog();
                    }));
                    return;
                }
                else
                {
                    // At most one side can be empty here. Its null strings are replaced with "" so
                    // the later string joins and XML attribute values never see null.
                    if (innet_serverObj.isNull)
                    {
                        innet_serverObj.protocol = "";
                        innet_serverObj.loginip = "";
                        innet_serverObj.loginport = "";
                    }
                    else if (outnet_serverObj.isNull)
                    {
                        outnet_serverObj.protocol = "";
                        outnet_serverObj.loginip = "";
                        outnet_serverObj.loginport = "";
                    }
                }
                ThreadObj obj = new ThreadObj();
                // The XML file and the SystemConfigInfo server fields are updated only when the
                // config file exists. If it is missing, the failure is only logged, and InitURL
                // and the close steps below still run.
                if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    SystemConfigInfo.s_innet_server = innet_serverObj.protocol +
                                                      innet_serverObj.loginip +
                                                      (innet_serverObj.loginport == "" ? "" : ":" + innet_serverObj.loginport);
                    SystemConfigInfo.s_outnet_server = outnet_serverObj.protocol +
                                                       outnet_serverObj.loginip +
                                                       (outnet_serverObj.loginport == "" ? "" : ":" + outnet_serverObj.loginport);

                    // The attribute names and values are paired by position, so the two arrays
                    // must stay in the same order. OnContentRendered reads back these same
                    // attribute names.
                    StaticFunctionHelper.UpdateXmlAttribute(SystemConfigInfo.s_ConfigXmlPath, "", new string[]
                                                                        {
                                                                            "inner_prococol",
                                                                            "inner_ip",
                                                                            "inner_port",
                                                                            "outer_prococol",
                                                                            "outer_ip",
                                                                            "outer_port",
                                                                            "ishbcloud",
                                                                            "iscloud"
                                                                        }
                                                          , new string[]
                                                                        {
                                                                            innet_serverObj.protocol,
                                                                            innet_serverObj.loginip,
                                                                            innet_serverObj.loginport,
                                                                            outnet_serverObj.protocol,
                                                                            outnet_serverObj.loginip,
                                                                            outnet_serverObj.loginport,
                                                                            outnetIP.ToLower(),
                                                                            innetIP.ToLower()
                                                                        });

                    // s_isCloud follows the aliyun radio button, which is stored as "iscloud".
                    SystemConfigInfo.s_isCloud = innetIP.ToLower() == "true" ? true : false;

                    SystemConfigInfo.s_isSchool = false;

                    // Picks the active server. If only the outer address is set, it is used. If
                    // only the inner address is set, it is used. If both are set, the inner one is
                    // tried first.
                    if (innet_serverObj.isNull &&
                        !outnet_serverObj.isNull)
                    {
                        // s_bUseInner records which of the two addresses became s_server.
                        SystemConfigInfo.s_bUseInner = false;

                        SystemConfigInfo.s_server = outnet_serverObj.protocol +
                                                     outnet_serverObj.loginip +
                                                     (outnet_serverObj.loginport == "" ? "" : ":" + outnet_serverObj.loginport);
                        SystemConfigInfo.s_prococol = outnet_serverObj.protocol;
                        SystemConfigInfo.s_loginIp = outnet_serverObj.loginip;
                        SystemConfigInfo.s_loginPort = outnet_serverObj.loginport;
                    }
                    else if (!innet_serverObj.isNull &&
                             outnet_serverObj.isNull)
                    {
                        SystemConfigInfo.s_bUseInner = true;
                        SystemConfigInfo.s_server = innet_serverObj.protocol +
                                                     innet_serverObj.loginip +
                                                     (innet_serverObj.loginport == "" ? "" : ":" + innet_serverObj.loginport);
                        SystemConfigInfo.s_prococol = innet_serverObj.protocol;
                        SystemConfigInfo.s_loginIp = innet_serverObj.loginip;
                        SystemConfigInfo.s_loginPort = innet_serverObj.loginport;
                    }
                    else
                    {
                        // Only reached when both addresses are non-empty. The inner address is
                        // probed with WebUtil.GetNetThough, and the code falls back to the outer
                        // one when the probe returns false.
                        bool isNetThough = innet_serverObj.isNull ? false : WebUtil.GetNetThough(innet_serverObj.protocol +
                                                                         innet_serverObj.loginip +
                                                                         (innet_serverObj.loginport == "" ? "" : ":" + innet_serverObj.loginport));

                        if (isNetThough)
                        {
                            // The inner address answered the probe, so it becomes the active
                            // server.
                            SystemConfigInfo.s_bUseInner = true;
                            SystemConfigInfo.s_server = innet_serverObj.protocol +
                                                         innet_serverObj.loginip +
                                                         (innet_serverObj.loginport == "" ? "" : ":" + innet_serverObj.loginport);
                            SystemConfigInfo.s_prococol = innet_serverObj.protocol;
                            SystemConfigInfo.s_loginIp = innet_serverObj.loginip;
                            SystemConfigInfo.s_loginPort = innet_serverObj.loginport;
                        }
                        else
                        {
                            if (outnet_serverObj.isNull)
                            {
                                SystemConfigInfo.s_bUseInner = true;
                                SystemConfigInfo.s_server = innet_serverObj.protocol +
                                                             innet_serverObj.loginip +
                                                             (innet_serverObj.loginport == "" ? "" : ":" + innet_serverObj.loginport);
                                SystemConfigInfo.s_prococol = innet_serverObj.protocol;
                                SystemConfigInfo.s_loginIp = innet_serverObj.loginip;
                                SystemConfigInfo.s_loginPort = innet_serverObj.loginport;
                            }
                            else
                            {
                                // The inner address did not answer the probe, so the outer address
                                // is used.
                                SystemConfigInfo.s_bUseInner = false;
                                SystemConfigInfo.s_server = outnet_serverObj.protocol +
                                                             outnet_serverObj.loginip +
                                                             (outnet_serverObj.loginport == "" ? "" : ":" + outnet_serverObj.loginport);
                                SystemConfigInfo.s_prococol = outnet_serverObj.protocol;
                                SystemConfigInfo.s_loginIp = outnet_serverObj.loginip;
                                SystemConfigInfo.s_loginPort = outnet_serverObj.loginport;
                            }
                        }
                    }
                    // s_isSchool is set to false a few lines above, so this branch depends only on
                    // that assignment.
                    if (SystemConfigInfo.s_isSchool)
                    {
                        SystemConfigInfo.s_schoolServer = SystemConfigInfo.s_server;
                        SystemConfigInfo.s_server = "http://localhost:8080";
                        SystemConfigInfo.s_prococol = "http://";
                        SystemConfigInfo.s_loginIp = "localhost";
                        SystemConfigInfo.s_loginPort = "";
                        SystemConfigInfo.s_isCloud = true;//校园版使用云端部署模式
                    }
                }
                else
                {
                    InfoLog.write("加载系统配置文件出现异常,文件路径:" + SystemConfigInfo.s_ConfigXmlPath + "不存在", true);
                }

                // Runs after all the SystemConfigInfo fields have been assigned, so it sees the
                // new server values.
                StaticURL.InitURL();
                // Copies the parsed structs into obj. These are value copies, and obj goes no
                // further within this method.
                obj.innet_serverObj = innet_serverObj;
                obj.outnet_serverObj = outnet_serverObj;

                if (this.Owner is LoginWin)
                {
                    LoginWin m_LoginWin = (this.Owner as LoginWin);
                    // A failure while refreshing the owner's captcha is swallowed so the
                    // back-reference is still cleared and the window still closes.
                    try
                    {
                        m_LoginWin.LoginWin_RefreshCaptchaHandler();
                    }
                    catch
                    {

                    }
                    m_LoginWin.m_setting_win = null;
                }
                else if (this.Owner is SSOLoginWindow)
                {
                    (this.Owner as SSOLoginWindow).m_setting_win = null;
                }
                this.Close();
            }
            catch (Exception ex)
            {
                // Any exception during saving is logged and the window stays open. XML writes and
                // static fields changed before the throw are left as they are.
                InfoLog.write("程序保存配置出现异常:" + ex.Message + ",异常出处:" + ex.StackTrace, true);
            }
        }

        private serverObj AnalysisIPServer(string ipserver)
        {
            serverObj obj = new serverObj();
            try
            {
                // Whitespace-only input counts as empty. The returned struct has isNull true and
                // null protocol, host and port.
                if (ipserver.Trim().Equals(""))
                {
                    obj.isNull = true;
                    return obj;
                }
                string _ipserver = "";
                ipserver = ipserver.Trim();
                if (ipserver.StartsWith("http://") ||
                    ipserver.StartsWith("https://"))
                {
                    int index = ipserver.IndexOf("//");
                    obj.protocol = ipserver.Substring(0, index + 2);
                    _ipserver = ipserver.Substring(index + 2);
                }
                else
                {
                    obj.protocol = "http://";
                    _ipserver = ipserver;
                }
                // Anything after the scheme is split on ':'. A path stays inside the host or port
                // text, for example "a/b:80" gives host "a/b".
                string[] arrServer = _ipserver.Split(new char[] { ':' });
                obj.isNull = false;
                // With three or more parts, such as "a:b:c", neither branch runs. isNull is false
                // but the host and port stay null.
                if (arrServer.Length == 1)
                {
                    obj.loginip = arrServer[0];
                    obj.loginport = "";
                }
                else if (arrServer.Length == 2)
                {
                    obj.loginip = arrServer[0];
                    obj.loginport = arrServer[1];
                }
            }
            catch (Exception ex)
            {
                // A null argument throws at Trim and ends up here. The returned struct then has
                // isNull false and null fields.
                InfoLog.write("程序保存主机IP配置出现异常:" + ex.Message + ",异常出处:" + ex.StackTrace, true);
                return obj;
            }
            return obj;

        }

        /// <summary>
        /// The first try block sets button visibility and swallows any error. This lets the second
        /// block, which loads the config into the fields, run regardless.
        /// </summary>
        private void OnContentRendered(object sender, EventArgs e)
        {
            try
            {
                // Defaults to "school" when the owner is neither login window type.
                string m_ShowType = "school";
                if (this.Owner != null && this.Owner is LoginWin)
                {
                    m_ShowType = (this.Owner as LoginWin).m_ShowType;
                }

                if (this.Owner != null && this.Owner is SSOLoginWindow)
                {
                    m_ShowType = (this.Owner as SSOLoginWindow).m_ShowType;
                }

                if (m_ShowType == "login")
                {
                    // In "login" mode the product decides which button shows. Products other than
                    // these three leave the visibility set in XAML.
                    if (StaticVariableEnum.app_product_enum == ProductName.DSTEACHING ||
                        StaticVariableEnum.app_product_enum == ProductName.DS)
                    {
                        sub_button.Visibility = System.Windows.Visibility.Visible;
                        sub_button1.Visibility = System.Windows.Visibility.Hidden;
                        sub_button2.Visibility = System.Windows.Visibility.Hidden;
                        sub_button3.Visibility = System.Windows.Visibility.Hidden;
                        sub_button4.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else if (StaticVariableEnum.app_product_enum == ProductName.DSCLASSROOM)
                    {
                        sub_button.Visibility = System.Windows.Visibility.Hidden;
                        sub_button1.Visibility = System.Windows.Visibility.Visible;
                        sub_button2.Visibility = System.Windows.Visibility.Hidden;
                        sub_button3.Visibility = System.Windows.Visibility.Hidden;
                        sub_button4.Visibility = System.Windows.Visibility.Hidden;

                    }

                }
                else if (m_ShowType == "school")
                {
                    // In "school" mode the teaching type decides which button shows. Other
                    // teaching types leave the visibility from XAML.
                    if (StaticVariableEnum.m_TeachingType == TeachingType.DsPenPaperRoom)
                    {

                        sub_button.Visibility = System.Windows.Visibility.Hidden;
                        sub_button1.Visibility = System.Windows.Visibility.Hidden;
                        sub_button2.Visibility = System.Windows.Visibility.Visible;
                        sub_button3.Visibility = System.Windows.Visibility.Hidden;
                        sub_button4.Visibility = System.Windows.Visibility.Hidden;
                    }

                    else if (StaticVariableEnum.m_TeachingType == TeachingType.DsWisdomRoom)
                    {
                        sub_button.Visibility = System.Windows.Visibility.Hidden;
                        sub_button1.Visibility = System.Windows.Visibility.Hidden;
                        sub_button2.Visibility = System.Windows.Visibility.Hidden;
                        sub_button3.Visibility = System.Windows.Visibility.Visible;
                        sub_button4.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else if (StaticVariableEnum.m_TeachingType == TeachingType.DsCloudRoom)
                    {
                        sub_button.Visibility = System.Windows.Visibility.Hidden;
                        sub_button1.Visibility = System.Windows.Visibility.Hidden;
                        sub_button2.Visibility = System.Windows.Visibility.Hidden;
                        sub_button3.Visibility = System.Windows.Visibility.Hidden;
                        sub_button4.Visibility = System.Windows.Visibility.Visible;
                    }
                    


                }
            }
            catch (Exception)
            {

            }
            try
            {
                // If the file is missing, the text boxes and radio buttons keep their XAML
                // defaults and the problem is logged.
                if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    XmlDocument m_xmldoc = new XmlDocument();
                    m_xmldoc.Load(SystemConfigInfo.s_ConfigXmlPath);
                    XmlElement xmlElement = m_xmldoc.DocumentElement;
                    // GetAttribute returns an empty string for a missing attribute, so the
                    // non-empty checks below treat a missing attribute like an empty one.
                    string inner_prococol = xmlElement.GetAttribute("inner_prococol");
                    string inner_ip = xmlElement.GetAttribute("inner_ip");
                    string inner_port = xmlElement.GetAttribute("inner_port");

                    string outer_prococol = xmlElement.GetAttribute("outer_prococol");
                    string outer_ip = xmlElement.GetAttribute("outer_ip");
                    string outer_port = xmlElement.GetAttribute("outer_port");

                    // Only the exact lowercase "true" counts. This matches the lowercased values
                    // that OnSettingSure writes.
                    bool isCloud = xmlElement.GetAttribute("iscloud") == "true" ? true : false;
                    int isHBCloud = xmlElement.GetAttribute("ishbcloud") == "true" ? 1 : 0;

                    string innetServer = "";
                    // The inner address is rebuilt only when both protocol and host are present.
                    // Port is optional, and the result has the same form OnSettingSure saved.
                    if (inner_prococol != "" && inner_ip != "")
                    {
                        innetServer = inner_prococol + inner_ip + (inner_port == "" ? "" : ":" + inner_port);
                    }

                    string outnetServer = "";
                    if (outer_prococol != "" && outer_ip != "")
                    {
                        outnetServer = outer_prococol + outer_ip + (outer_port == "" ? "" : ":" + outer_port);
                    }
                    this.InnetText.Text = innetServer;
                    this.OutnetText.Text = outnetServer;

                    // juxiaoban takes precedence when both flags are true. juyuyun is checked when
                    // neither flag is set.
                    if(isHBCloud != 0)
                    {
                        this.juxiaoban.IsChecked = true;
                    }
                    else if(isCloud)
                    {
                        this.aliyun.IsChecked = true;
                    }
                    else
                    {
                        this.juyuyun.IsChecked = true;
                    }    
                   
                }
                else
                {
                    InfoLog.write("加载系统配置文件出现异常,文件路径:" + SystemConfigInfo.s_ConfigXmlPath + "不存在", true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("显示配置出错:" + ex.Message + ",异常出处:" + ex.StackTrace, true);
            }
        }

        private void CheckIsCloud(object obj)
        {
        }

        /// <summary>
        /// Holds both parsed addresses together and is filled by OnSettingSure after the config
        /// update.
        /// </summary>
        private struct ThreadObj
        {
            public serverObj innet_serverObj;
            public serverObj outnet_serverObj;
        }

        /// <summary>
        /// A value type, so assigning it copies it. isNull marks blank input, and the string fields
        /// are null until they are set.
        /// </summary>
        private struct serverObj
        {
            public String protocol;
            public String loginip;
            public String loginport;
            public bool isNull;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window with the mouse while the left button stays pressed.
            this.DragMove();
        }


        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows a hand cursor while the pointer is over the image. Image_MouseLeave puts the
            // arrow back.
            this.Cursor = Cursors.Hand;
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
    }
}
