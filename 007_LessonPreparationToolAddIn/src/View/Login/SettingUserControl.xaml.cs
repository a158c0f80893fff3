/*
 * Lets the user enter an inner-network and an outer-network server address, saves both into the
 * XML config at SystemConfigInfo.s_ConfigXmlPath and picks the active server in SystemConfigInfo.
 * OnContentRendered fills the two text boxes from that file. OnSettingSure parses each box with
 * AnalysisIPServer, writes the attributes, probes the inner address, sets s_server and then starts
 * CheckIsCloud on a background thread. That thread asks s_server whether it is a cloud platform
 * and writes the answer into the config and into two server_info.xml files. Both close paths cast
 * the form's Owner to LoginWin and clear its m_setting_win before closing, so the settings form
 * must be owned by a LoginWin.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Threading;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LessonPreparationToolAddIn.ServerInterface;
using LessonPreparationToolAddIn.WindowsAPI;
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.ObteRix;

namespace LessonPreparationToolAddIn.View.Login
{
    /// <summary>
    /// 设置用户控件
    /// </summary>
    public partial class SettingUserControl : UserControl
    {
        /// <summary>
        /// Host form, assigned through ParentForm by whoever creates this control; both close
        /// handlers and the window drag need it.
        /// </summary>
        private SettingWin m_parentForm;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SettingUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 父窗体
        /// </summary>
        public SettingWin ParentForm
        {
            get
            {
                return this.m_parentForm;
            }
            internal set
            {
                this.m_parentForm = value;
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="object_none"></param>
        /// <param name="route_none"></param>
        private void OnClose_Setting(Object object_none, RoutedEventArgs route_none)
        {
            // Marks the routed event handled so it does not bubble further; the Owner cast on the
            // next line requires the settings form to have a LoginWin owner, since a null result
            // is dereferenced at once.
            route_none.Handled = true;
            (this.ParentForm.Owner as LoginWin).LoginUserControl.m_setting_win = null;
            this.ParentForm.Close();
        }

        /// <summary>
        /// 保存登陆配置信息
        /// </summary>
        /// <param name="object_none"></param>
        /// <param name="route_none"></param>
        private void OnSettingSure(Object object_none, RoutedEventArgs route_none)
        {
            try
            {
                route_none.Handled = true;
                string innerIp = this.InnetText.Text;
                string outerIp = this.OutnetText.Text;
                serverObj innet_serverObj = this.AnalysisIPServer(innerIp);
                serverObj outnet_serverObj = this.AnalysisIPServer(outerIp);
                // Each box is parsed before any check, and a box that is empty or whitespace comes
                // back with isNull true; saving is refused only when both are blank.
                if (innet_serverObj.isNull && outnet_serverObj.isNull)
                {
                    this.Dispatcher.Invoke(delegate
                    {
                        MessageBox.Show("内外网至少必须配置一个", "提示");
                    });
                    return;
                }
                else if (innet_serverObj.isNull)
                {
                    // A blank side comes back with null strings; setting them to empty strings
                    // makes the attributes below store empty values and the address concatenations
                    // yield empty text. Because the both-blank case already returned, at most one
                    // of these two branches runs.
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
                // Without the config file nothing is saved and the server fields in
                // SystemConfigInfo keep their previous values, yet the background check below
                // still starts.
                if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.Load(SystemConfigInfo.s_ConfigXmlPath);
                    XmlElement root = xmlDocument.DocumentElement;
                    // The inner address goes to the _53_3_0 attributes and the outer one to
                    // _24_3_0; OnContentRendered reads the same names back.
                    root.SetAttribute("user_address_prococol_53_3_0", innet_serverObj.protocol);
                    root.SetAttribute("user_addresss_ip_53_3_0", innet_serverObj.loginip);
                    root.SetAttribute("user_addresss_port_53_3_0", innet_serverObj.loginport);
                    root.SetAttribute("user_address_prococol_24_3_0", outnet_serverObj.protocol);
                    root.SetAttribute("user_addresss_ip_24_3_0", outnet_serverObj.loginip);
                    root.SetAttribute("user_addresss_port_24_3_0", outnet_serverObj.loginport);
                    root.SetAttribute("isSchool", "false");
                    SystemConfigInfo.s_innet_server = innet_serverObj.protocol + innet_serverObj.loginip + (innet_serverObj.loginport == "" ? "" : ":" + innet_serverObj.loginport);
                    SystemConfigInfo.s_outnet_server = outnet_serverObj.protocol + outnet_serverObj.loginip + (outnet_serverObj.loginport == "" ? "" : ":" + outnet_serverObj.loginport);
                    // The file is saved before the reachability probe, so the entered addresses
                    // persist even if the probe is slow or throws.
                    xmlDocument.Save(SystemConfigInfo.s_ConfigXmlPath);
                    // Keeps the in-memory flag in step with the "false" isSchool attribute written
                    // above.
                    SystemConfigInfo.s_isSchool = false;
                    bool innerConnect;
                    if (innet_serverObj.isNull)
                    {
                        innerConnect = false;
                    }
                    else
                    {
                        // Only the inner address is probed, using the same full address string
                        // built for s_innet_server; the outer address is not tested in this
                        // method.
                        innerConnect = WebUtil.GetNetThough(innet_serverObj.protocol + innet_serverObj.loginip + (innet_serverObj.loginport == "" ? "" : ":" + innet_serverObj.loginport));
                    }
                    // A reachable inner server wins; an unreachable inner server is still used
                    // when no outer server is configured; otherwise the outer server is used.
                    // s_bUseInner records the chosen side, and s_server, s_prococol, s_loginIp and
                    // s_loginPort are always set together from that side.
                    if (innerConnect)
                    {
                        SystemConfigInfo.s_bUseInner = true;
                        SystemConfigInfo.s_server = innet_serverObj.protocol + innet_serverObj.loginip + (innet_serverObj.loginport == "" ? "" : ":" + innet_serverObj.loginport);
                        SystemConfigInfo.s_prococol = innet_serverObj.protocol;
                        SystemConfigInfo.s_loginIp = innet_serverObj.loginip;
                        SystemConfigInfo.s_loginPort = innet_serverObj.loginport;
                    }
                    else if (outnet_serverObj.isNull)
                    {
                        SystemConfigInfo.s_bUseInner = true;
                        SystemConfigInfo.s_server = innet_serverObj.protocol + innet_serverObj.loginip + (innet_serverObj.loginport == "" ? "" : ":" + innet_serverObj.loginport);
                        SystemConfigInfo.s_prococol = innet_serverObj.protocol;
                        SystemConfigInfo.s_loginIp = innet_serverObj.loginip;
                        SystemConfigInfo.s_loginPort = innet_serverObj.loginport;
                    }
                    else
                    {
                        SystemConfigInfo.s_bUseInner = false;
                        SystemConfigInfo.s_server = outnet_serverObj.protocol + outnet_serverObj.loginip + (outnet_serverObj.loginport == "" ? "" : ":" + outnet_serverObj.loginport);
                        SystemConfigInfo.s_prococol = outnet_serverObj.protocol;
                        SystemConfigInfo.s_loginIp = outnet_serverObj.loginip;
                        SystemConfigInfo.s_loginPort = outnet_serverObj.loginport;
                    }
                    if (SystemConfigInfo.s_isSchool)
                    {
                        SystemConfigInfo.s_schoolServer = SystemConfigInfo.s_server;
                        SystemConfigInfo.s_server = "http://cloud.example";
                        SystemConfigInfo.s_prococol = "http://";
                        SystemConfigInfo.s_loginIp = "cloud.example";
                        SystemConfigInfo.s_loginPort = "";
                        SystemConfigInfo.s_isCloud = true;
                    }
                }
                else
                {
                    InfoLog.write("document.xml不存在 路径：" + SystemConfigInfo.s_ConfigXmlPath + ",请重新安装插件重试一次!", true);
                }
                // ThreadObj is a struct, so passing it as the thread argument boxes a copy of both
                // parsed addresses. The thread is a background thread, so it does not keep the
                // process alive. It starts after s_server is assigned because CheckIsCloud builds
                // its request URL from s_server.
                ThreadObj threadObj = default(ThreadObj);
                threadObj.innet_serverObj = innet_serverObj;
                threadObj.outnet_serverObj = outnet_serverObj;
                Thread thread = new Thread(new ParameterizedThreadStart(this.CheckIsCloud));
                thread.IsBackground = true;
                thread.Start(threadObj);
                LoginWin loginWin = this.ParentForm.Owner as LoginWin;
                try
                {
                    // Errors while refreshing the login control's captcha are ignored so the
                    // settings window still closes.
                    loginWin.LoginUserControl.LoginWin_RefreshCaptchaHandler();
                }
                catch (Exception e)
                {

                }
                // Clears the login control's settings-window reference before closing, as
                // OnClose_Setting also does.
                loginWin.LoginUserControl.m_setting_win = null;
                this.ParentForm.Close();
            }
            catch (Exception ex)
            {
                // Any failure is logged; when it happens before the Close call, the settings form
                // stays open.
                InfoLog.write("保存设置错误, 原因：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 解析内外网
        /// </summary>
        /// <param name="ipserver"></param>
        /// <returns></returns>
        private serverObj AnalysisIPServer(string ipserver)
        {
            // Starts from the default value: null strings and isNull false. Blank input returns
            // with isNull true and all three strings still null.
            serverObj result = default(serverObj);
            try
            {
                if (ipserver.Trim().Equals(""))
                {
                    result.isNull = true;
                    return result;
                }
                ipserver = ipserver.Trim();
                string value;
                if (ipserver.StartsWith("http://") || ipserver.StartsWith("https://"))
                {
                    int separatorIndex = ipserver.IndexOf("://");
                    result.protocol = ipserver.Substring(0, separatorIndex + 3);
                    value = ipserver.Substring(separatorIndex + 3);
                }
                else
                {
                    result.protocol = "http://";
                    value = ipserver;
                }
                // Splitting on ':' separates host from port. One part means no port (loginport
                // ""), and two parts give host and port. Any other count leaves loginip and
                // loginport null while isNull is false.
                string[] parts = value.Split(new char[]
                {
                    ':'
                });
                result.isNull = false;
                if (parts.Length == 1)
                {
                    result.loginip = parts[0];
                    result.loginport = "";
                }
                else
                {
                    if (parts.Length == 2)
                    {
                        result.loginip = parts[0];
                        result.loginport = parts[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and the partly filled result is still returned.
                InfoLog.write("解析内外网错误, 原因：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return result;
        }

        /// <summary>
        /// 处理程序加载事件
        /// </summary>
        public void OnContentRendered()
        {
            try
            {
                // Fills the two text boxes from the config file; a missing file is only logged and
                // leaves the boxes unchanged.
                if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.Load(SystemConfigInfo.s_ConfigXmlPath);
                    XmlElement documentElement = xmlDocument.DocumentElement;
                    string innerProtocol = documentElement.GetAttribute("user_address_prococol_53_3_0");
                    string innerIp = documentElement.GetAttribute("user_addresss_ip_53_3_0");
                    string innerPort = documentElement.GetAttribute("user_addresss_port_53_3_0");
                    string outerProtocol = documentElement.GetAttribute("user_address_prococol_24_3_0");
                    string outerIp = documentElement.GetAttribute("user_addresss_ip_24_3_0");
                    string outerPort = documentElement.GetAttribute("user_addresss_port_24_3_0");
                    string isCloud = documentElement.GetAttribute("isCloud");
                    string isSchool = documentElement.GetAttribute("isSchool");
                    string innerAddress = "";
                    // A side is shown only when both its protocol and ip attributes are non-empty,
                    // with ':' and the port added only if a port is stored. A side that
                    // OnSettingSure saved as empty strings therefore shows as an empty box.
                    if (innerProtocol != "" && innerIp != "")
                    {
                        innerAddress = innerProtocol + innerIp + ((innerPort == "") ? "" : (":" + innerPort));
                    }
                    string outerAddress = "";
                    if (outerProtocol != "" && outerIp != "")
                    {
                        outerAddress = outerProtocol + outerIp + ((outerPort == "") ? "" : (":" + outerPort));
                    }
                    this.InnetText.Text = innerAddress;
                    this.OutnetText.Text = outerAddress;
                }
                else
                {
                    InfoLog.write("document.xml不存在 路径：" + SystemConfigInfo.s_ConfigXmlPath + ",请重新安装插件重试一次!", true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("处理加载窗体 错误,原因：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// 检查是否为云平台
        /// </summary>
        /// <param name="obj"></param>
        private void CheckIsCloud(object obj)
        {
            try
            {
                // Runs on the background thread started by OnSettingSure; the argument is the
                // boxed ThreadObj copy.
                ThreadObj threadObj = (ThreadObj)obj;
                // The request goes to whichever server OnSettingSure selected, with an Outtimer
                // value of 10000.
                string isCloudUrl = SystemConfigInfo.s_server + "/file/primary/isCloud";
                HttpParamsModel httpParamsModel = new HttpParamsModel
                {
                    Url = isCloudUrl,
                    Outtimer = 10000
                };
                string document = WebUtil.HttpWebRequestAPI(httpParamsModel);
                // Only an empty Errormsg counts as success. The response's "data" value must be
                // exactly "true" or "false" to change s_isCloud; any other value leaves it as it
                // was, and the isCloud attribute is rewritten from it either way.
                if (httpParamsModel.Errormsg.Trim().Equals(""))
                {
                    string isCloudData = ((JObject)JsonConvert.DeserializeObject(document))["data"].ToString();
                    if (isCloudData.Equals("true"))
                    {
                        SystemConfigInfo.s_isCloud = true;
                    }
                    else
                    {
                        if (isCloudData.Equals("false"))
                        {
                            SystemConfigInfo.s_isCloud = false;
                        }
                    }
                    if (File.Exists(SystemConfigInfo.s_ConfigXmlPath))
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(SystemConfigInfo.s_ConfigXmlPath);
                        // bool.ToString gives "True" or "False", so it is lowercased to match the
                        // "false" literal written for isSchool.
                        xmlDocument.DocumentElement.SetAttribute("isCloud", SystemConfigInfo.s_isCloud.ToString().ToLower());
                        xmlDocument.Save(SystemConfigInfo.s_ConfigXmlPath);
                    }
                    else
                    {
                        InfoLog.write("document.xml不存在 路径：" + SystemConfigInfo.s_ConfigXmlPath + ",请重新安装插件重试一次!", true);
                    }
                }
                string netSide = "";
                netSide = "innet";
                // server_info.xml in the innet and outnet folders under
                // s_AppDataPath\EDU_KT\PT\Data is updated whether or not the cloud request
                // succeeded, using the current s_isCloud. Each file gets its side's address as
                // ServerUrl, the lowercased cloud flag and that side's protocol.
                string innetInfoPath = SystemConfigInfo.s_AppDataPath + "\\EDU_KT\\PT\\Data\\" + netSide + "\\server_info.xml";
                if (File.Exists(innetInfoPath))
                {
                    XmlDocument xmlDocument2 = new XmlDocument();
                    xmlDocument2.Load(innetInfoPath);
                    XmlElement documentElement = xmlDocument2.DocumentElement;
                    documentElement.SetAttribute("ServerUrl", SystemConfigInfo.s_innet_server);
                    documentElement.SetAttribute("IsCloud", SystemConfigInfo.s_isCloud.ToString().ToLower());
                    // The protocol comes from the copy passed in; for a side left blank it is the
                    // empty string set in OnSettingSure.
                    documentElement.SetAttribute("Protocol", threadObj.innet_serverObj.protocol);
                    // EntryServer is the fixed cloud address when s_isCloud is true; otherwise it
                    // equals ServerUrl.
                    if (SystemConfigInfo.s_isCloud)
                    {
                        documentElement.SetAttribute("EntryServer", "http://cloud.example");
                    }
                    else
                    {
                        documentElement.SetAttribute("EntryServer", SystemConfigInfo.s_innet_server);
                    }
                    xmlDocument2.Save(innetInfoPath);
                }
                else
                {
                    InfoLog.write("document.xml不存在 路径：" + innetInfoPath, true);
                }
                // The same update is applied to the outer-network file, using s_outnet_server and
                // the outer protocol.
                netSide = "outnet";
                string outnetInfoPath = SystemConfigInfo.s_AppDataPath + "\\EDU_KT\\PT\\Data\\" + netSide + "\\server_info.xml";
                if (File.Exists(outnetInfoPath))
                {
                    XmlDocument xmlDocument3 = new XmlDocument();
                    xmlDocument3.Load(outnetInfoPath);
                    XmlElement documentElement2 = xmlDocument3.DocumentElement;
                    documentElement2.SetAttribute("ServerUrl", SystemConfigInfo.s_outnet_server);
                    documentElement2.SetAttribute("IsCloud", SystemConfigInfo.s_isCloud.ToString().ToLower());
                    documentElement2.SetAttribute("Protocol", threadObj.outnet_serverObj.protocol);
                    if (SystemConfigInfo.s_isCloud)
                    {
                        documentElement2.SetAttribute("EntryServer", "http://cloud.example");
                    }
                    else
                    {
                        documentElement2.SetAttribute("EntryServer", SystemConfigInfo.s_outnet_server);
                    }
                    xmlDocument3.Save(outnetInfoPath);
                }
                else
                {
                    InfoLog.write("document.xml不存在 路径：" + outnetInfoPath, true);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Shows a hand cursor while the pointer is over an image; Image_MouseLeave restores the
        /// arrow.
        /// </summary>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the borderless host form be dragged. Mouse capture is released, then
            // WM_SYSCOMMAND with SC_MOVE + HTCAPTION is sent to the parent form's handle, which
            // starts the system move as if the title bar were dragged.
            Win32APIS.ReleaseCapture();
            Win32APIS.SendMessage(this.ParentForm.Handle, Win32APIS.WM_SYSCOMMAND, Win32APIS.SC_MOVE + Win32APIS.HTCAPTION, 0);
        }


        /// <summary>
        /// 内部类-服务器
        /// </summary>
        private struct serverObj
        {
            public string protocol;

            public string loginip;

            public string loginport;

            /// <summary>
            /// True only when the input was empty or whitespace; the three strings then stay null
            /// until OnSettingSure blanks them.
            /// </summary>
            public bool isNull;
        }

        /// <summary>
        /// 线程参数
        /// </summary>
        private struct ThreadObj
        {
            /// <summary>
            /// Both parsed sides handed to CheckIsCloud, which reads only their protocol fields.
            /// </summary>
            public serverObj innet_serverObj;
            public serverObj outnet_serverObj;
        }
    }
}
