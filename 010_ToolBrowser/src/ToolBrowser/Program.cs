/*
 * Starts the browser host. Main unpacks the first command-line argument into a BaseInfo object and
 * copies its fields into static settings, then calls Form1.GetRegedit, sets up CEF, starts the UDP
 * handler and runs the main form. These steps run in a fixed order: CEF is initialised before the
 * form is constructed, and the WinForms rendering defaults are set before the first window exists.
 * InitCEF only configures and initialises CEF once per process and does not read the unpacked
 * settings; its cache path comes from SystemConfigInfo.s_Path.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using CefSharp;
using CefSharp.WinForms;

using ToolBrowser.ObvoTor;
using ToolBrowser.ObteRix;
using ToolBrowser.Modle;
using ToolBrowser.UDPHandler;



namespace ToolBrowser
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Any exception from decoding, CEF setup or the form is only logged, and Main then
            // returns, ending the process without showing anything.
            try
            {
                // With no argument the static settings keep whatever values they already hold, and
                // startup continues normally.
                if (args.Length == 0)
                {
                    InfoLog.write("无参数", true);
                }
                else
                {
                    //获取传递参数
                    string str_base64 = StaticFunctionHelper.GZipDecompressString(args[0]);
                    // The argument is unpacked in three layers: GZip decompression, then Base64
                    // decoding, then JSON deserialisation into BaseInfo.
                    string str_temp = StaticFunctionHelper.Base64ToStr(str_base64);
                    InfoLog.write("参数信息已接收，长度：" + str_temp.Length, true);
                    //base64转码
                    StaticParam.baseInfo = (BaseInfo)StaticFunctionHelper.Serializerjson(str_temp, typeof(BaseInfo));
                    // These copies into static holders are how the rest of the program reaches the
                    // cookie, server address, storage settings and preview URL.
                    StaticParam.str_cookie = StaticParam.baseInfo.m_cookie;
                    SystemConfigInfo.s_server = StaticParam.baseInfo.m_address;
                    SystemConfigInfo.s_prococol = StaticParam.baseInfo.m_prococol;
                    SystemConfigInfo.s_oss_url = StaticParam.baseInfo.m_oss_url;
                    SystemConfigInfo.s_bucket_name = StaticParam.baseInfo.m_bucket_name;
                    SystemConfigInfo.s_isCloud = StaticParam.baseInfo.m_isCloud;
                    SystemConfigInfo.s_accesskey_id = StaticParam.baseInfo.m_accesskey_id;
                    SystemConfigInfo.s_oss_down_url = StaticParam.baseInfo.m_oss_down_url;
                    StaticParam.strPreViewURL = StaticParam.baseInfo.strPreViewURLALL;
                }
              
                
                Form1.GetRegedit();
                // CefSharp needs Cef.Initialize to run before any browser is created, so this call
                // comes before the form is constructed.
                Program.InitCEF();
                             
                //初始化udp通讯
                PreLessonAssistantHandler.InitUdp();

                // SetCompatibleTextRenderingDefault throws if a window already exists, so both
                // calls stay ahead of constructing Form1.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1() { strFormType = "pptbrowser" });              

            }
            catch (Exception e)
            {
                InfoLog.write("Main异常：" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }

        public static void InitCEF()
        {
            //通过js调用C#
            CefSharpSettings.LegacyJavascriptBindingEnabled = true;
            // The CEF helper subprocesses exit when this process closes, instead of lingering.
            CefSharpSettings.SubprocessExitIfParentProcessClosed = true;

            CefSettings settings = new CefSettings();
            // With MultiThreadedMessageLoop, CEF pumps its own messages on a separate thread,
            // which is why the external message pump stays off.
            settings.MultiThreadedMessageLoop = true;  //启动多线程消息
            settings.ExternalMessagePump = false;

            // The cache sits under the folder in SystemConfigInfo.s_Path; together with
            // PersistSessionCookies, session cookies are kept there between runs.
            settings.CachePath = SystemConfigInfo.s_Path + "\\CefSharp\\Cache"; //设置缓存路径
            InfoLog.write("缓存路径:" + settings.CachePath.ToString(), true);


            //新增修改兼容xp的代码
            //-----------start----------
            settings.CefCommandLineArgs.Add("enable-media-stream", "");
            settings.CefCommandLineArgs.Add("enable-npapi", "true");
            settings.CefCommandLineArgs.Add("enable-pepper-3d", "true");
            settings.CefCommandLineArgs.Add("disable-spell-checking", "");
            settings.CefCommandLineArgs.Add("disable-gpu", string.Empty);

            //-----------end----------

            //cookie跨域追踪
            settings.PersistSessionCookies = true;

            //检测版本
            InfoLog.write(string.Format("Libraries Loaded.\n" +
                                  "Chromium Embedded Framework (CEF) Version: {0}\n" +
                                  "CEF Build Date: {1}\n" +
                                  "CefSharp Version: {2}\n",
                                         Cef.ChromiumVersion,
                                         Cef.CefVersion,
                                         Cef.CefSharpVersion), true);

            //CEF实例化初始化
            if (!Cef.Initialize(settings))
            {
                // A failed Initialize is only logged. Startup goes on, and EnableHighDPISupport
                // and the form still run.
                InfoLog.write("CEF初始化失败", true);
            }



            //启用 高dpi 支持 
            Cef.EnableHighDPISupport();
        }
    }
}
