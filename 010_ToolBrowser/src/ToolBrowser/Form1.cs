using System;
using System.Windows.Forms;
using Microsoft.Win32;
using ToolBrowser.CommanForm;
using ToolBrowser.Modle;
using ToolBrowser.ObteRix;
using ToolBrowser.ObvoTor;
using ToolBrowser.UDPHandler.UDPProtocol;

namespace ToolBrowser
{
    /// <summary>
    /// The hidden main window Program.Main runs. It takes the add-in's UDP commands (port 38322,
    /// CUSTOM = the encoded ParameterModel) and opens the matching browser form on the UI thread.
    /// </summary>
    public class Form1 : Form
    {
        // Command names the add-in sends (its EvreDorCustom members, which carry the same text).
        public const string SK_INFOID = "SK_INFOID";       //授课
        public const string SC_INFOID = "SC_INFOID";       //实操
        public const string NT_INFOID = "NT_INFOID";       //脑图
        public const string DZBB_INFOID = "DZBB_INFOID";   //电子白板
        public const string XKHD_INFO = "XKHD_INFO";       //学科活动
        public const string ToolID = "ToolID";             //幻灯片链接的工具
        public const string ToolURL = "ToolURL";
        public const string EXIT_FULLSCREEN = "解除全屏";
        public const string UPData_information = "UPData_information";

        public string strFormType = "";

        public Form1()
        {
            ShowInTaskbar = false;
            Text = "CefDSWeb";
            DsUdpData.MessagePoster.MessageHandler += MessagePoster_MessageHandler;
        }

        /// <summary>Stays hidden; the handle is made so commands can be marshalled to this thread.</summary>
        protected override void SetVisibleCore(bool value)
        {
            if (!IsHandleCreated)
            {
                CreateHandle();
                InfoLog.write("Form1(" + strFormType + ")已启动，等待UDP命令", true);
            }
            base.SetVisibleCore(false);
        }

        private void MessagePoster_MessageHandler(DsUdpData.DSMSG msg)
        {
            InfoLog.write("收到UDP命令：" + msg.COMMAND, true);
            ParameterModel p = null;
            if (!string.IsNullOrEmpty(msg.CUSTOM))
            {
                p = (ParameterModel)StaticFunctionHelper.Serializerjson(StaticFunctionHelper.Base64ToStr(StaticFunctionHelper.GZipDecompressString(msg.CUSTOM)), typeof(ParameterModel));
            }
            BeginInvoke(new Action(() => OpenForm(msg.COMMAND, p)));
        }

        /// <summary>Opens the form for one command; BaseForm.AddForm closes the one open before.</summary>
        public void OpenForm(string command, ParameterModel p)
        {
            try
            {
                string url = p == null ? "" : p.url;
                BaseForm form = null;
                switch (command)
                {
                    case SK_INFOID:       //课堂测试页（StaticURL.strClassroomTestURL）
                        form = new TestForm { url = url };
                        break;
                    case SC_INFOID:       //素材库（StaticURL.strSCURL）
                    case XKHD_INFO:
                        form = new SourceMaterialForm { url = url };
                        break;
                    case NT_INFOID:       //学科工具（StaticURL.strSubjectToolURL）
                        form = new SubjectToolForm { url = url };
                        break;
                    case DZBB_INFOID:
                        form = new HtmlToolForm { url = url };
                        break;
                    case ToolID:
                    case ToolURL:
                        if (p != null && p.tool_Model != null && !string.IsNullOrEmpty(p.tool_Model.url))
                        {
                            url = p.tool_Model.url;
                        }
                        else if (p != null && p.jszs_model != null && !string.IsNullOrEmpty(p.jszs_model.url_address))
                        {
                            url = p.jszs_model.url_address;    //放映时幻灯片上链接的工具
                        }
                        form = new TeachPerViewForm { strURL = url, strType = command };
                        break;
                    case EXIT_FULLSCREEN:
                        foreach (BaseForm f in StaticParam.baseForms.ToArray())
                        {
                            f.WindowState = FormWindowState.Normal;
                        }
                        break;
                    case UPData_information:    //退出登录、关闭PPT：关闭窗体并退出程序
                        for (int i = StaticParam.baseForms.Count - 1; i >= 0; i--)
                        {
                            StaticParam.baseForms[i].Close();
                        }
                        InfoLog.write("退出程序", true);
                        Application.Exit();
                        break;
                }
                if (form != null)
                {
                    if (p != null && p.Width > 0 && p.Height > 0)
                    {
                        StaticParam.SlideWidth = p.Width;
                        StaticParam.SlideHeight = p.Height;
                    }
                    form.Show();
                    InfoLog.write("打开窗体：" + form.GetType().Name + " " + url, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OpenForm异常：" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Reads the add-in's install settings (HKLM\SOFTWARE\WinReg\备课工具插件, or its Wow6432Node
        /// view): tempPath is s_Path, ProjectPath is s_MaterialPath, ToolUrl, Flag. Paths not found
        /// fall back to the program folder.
        /// </summary>
        public static void GetRegedit()
        {
            string str = @"WinReg\备课工具插件";
            RegistryKey regeditdir = null;
            try
            {
                regeditdir = RegeditUtilities.GetRegistryKey(DrasaNix.Utils.WRegisterRootKeyType.HkeyLocalMachine, @"SOFTWARE\" + str)
                    ?? RegeditUtilities.GetRegistryKey(DrasaNix.Utils.WRegisterRootKeyType.HkeyLocalMachine, @"SOFTWARE\Wow6432Node\" + str);
                if (regeditdir != null)
                {
                    SystemConfigInfo.s_AppDataPath = Convert.ToString(regeditdir.GetValue("BasePath", ""));
                    SystemConfigInfo.s_Flag = Convert.ToString(regeditdir.GetValue("Flag", "0"));
                    SystemConfigInfo.s_Path = Convert.ToString(regeditdir.GetValue("tempPath", ""));
                    SystemConfigInfo.s_MaterialPath = Convert.ToString(regeditdir.GetValue("ProjectPath", ""));
                    SystemConfigInfo.s_SubjectToolUrl = Convert.ToString(regeditdir.GetValue("ToolUrl", ""));
                    regeditdir.Close();
                }
                else
                {
                    InfoLog.write("没有读到注册表：" + str, true);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("未取得注册表内容：" + e.Message, true);
            }
            if (SystemConfigInfo.s_Path == "") SystemConfigInfo.s_Path = AppDomain.CurrentDomain.BaseDirectory;
            if (SystemConfigInfo.s_MaterialPath == "") SystemConfigInfo.s_MaterialPath = AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
