/*
 * Starts the WPF desktop client as one running instance, and sends each launch argument either
 * into shared static state or on to a copy that is already running. Main first scans the running
 * processes and exits if a matching one is found, then takes a named mutex whose name depends on
 * StaticVariableEnum.app_product_enum. If this call creates the mutex, the first argument is
 * classified (web link, fixed prefix, .dsek file or other) and stored in StaticVariableEnum and
 * EvreDorSchoolWindow.s_webmodel, and a GuidWindow is run as the main window. Otherwise the
 * argument is encoded as a UTF-8 command and sent over UDP to port 36728 on the local host name,
 * and Main ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Net;
using System.Threading;
using System.Net.Sockets;
using Lierda.WPFHelper;
using System.Net.Http;
using System.Web;
using RalvaRia.Entities;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;

namespace RalvaRia
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Shared helper created once per process; Main calls it with 30 before any other startup
        /// work.
        /// </summary>
        static Lierda.WPFHelper.LierdaCracker cracker = new Lierda.WPFHelper.LierdaCracker();
        /// <summary>
        /// WPF windows need a single-threaded apartment, so Main is marked STAThread; the same
        /// thread later owns the mutex and runs the dispatcher loop.
        /// </summary>
        [STAThread]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void Main(string[] args)
        {
            cracker.Cracker(30);
            // Set by the Mutex constructor below: true only when this call created the named
            // mutex, which makes this process the first instance.
            bool _isRuning;
     
            #region 防止应用打开多次
            // A failure in the process scan is only logged, and startup continues as if no
            // matching process had been found.
            try
            {
                bool _isStart = false; //记录是否要启动应用程序  
                // Every process on the machine is checked by lowercased substring, so a process
                // named "DSTrack_helper" would also count as a match.
                System.Diagnostics.Process[] p1 = System.Diagnostics.Process.GetProcesses();

                for (int i = 0; i < p1.Length; i++)
                {
                    // This reads the product value StaticVariableEnum holds before any argument is
                    // parsed; argument handling may change it later, but not for this check or for
                    // the mutex name.
                    if (ObvoTor.StaticVariableEnum.app_product_enum == RalvaRia.Enumeration.ProductName.DSTEACHING)
                    {
                        if (p1[i].ProcessName.ToLower().Contains("dsstart"))
                        {
                            _isStart = true;
                            break;
                        }
                    }
                    else
                    {
                        if (p1[i].ProcessName.ToLower().Contains("dstrack"))
                        {
                            _isStart = true;
                            break;
                        }
                    }
                }
                // A matching process ends Main before any log line, mutex or window is created.
                if (_isStart)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("Main() 防止应用打开多次 出错了 ：" + ex.Message, true);
            }
            #endregion

            #region 启动程序
            InfoLog.write("启动程序---", true);
            InfoLog.write("创建ABD...", true);
            try
            {
                // WPF allows only one Application object per AppDomain, so an existing
                // app_platform is reused rather than constructing a second one, which would throw.
                if (StaticVariableWindow.app_platform == null)
                {
                    // A plain Application is the host, not App, so the resources, main window and
                    // shutdown mode are all set on this object by code further down.
                    StaticVariableWindow.app_platform = new System.Windows.Application();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("   wew.App   启动    -----2：" + ex.Message + "----" + ex.StackTrace, true);
            }

            InfoLog.write("启动程序---OKOK", true);

            try
            {
                // Lifts the per-host connection cap that ServicePointManager applies to
                // HttpWebRequest-based traffic in the whole process.
                ServicePointManager.DefaultConnectionLimit = int.MaxValue;
                Mutex mutex = null;
                // The mutex name matches the process-name substring checked above for the same
                // product, so both guards use the same key.
                if (ObvoTor.StaticVariableEnum.app_product_enum == RalvaRia.Enumeration.ProductName.DSTEACHING)
                {
                    // initiallyOwned is true, but ownership is granted only when the mutex is
                    // newly created; _isRuning reports that case.
                    mutex = new Mutex(true, "dsstart", out _isRuning);
                }
                else
                {
                    mutex = new Mutex(true, "dstrack", out _isRuning);
                }
                InfoLog.write("启动了互斥函数------", true);
                // First instance: parse the argument, set up shared state and run the UI on this
                // thread until the main window closes.
                if (_isRuning)
                {
                    InfoLog.write("进程互斥函数_isRuning为真---------", true);
                    #region 整个try,finall包含
                    try
                    {
                        // Only args[0] is examined; any further arguments are ignored.
                        if (args != null && args.Length > 0)
                        {
                            InfoLog.write("传入参数AAAAA---------", true);
                            string arg = args[0];
                            // Web launch: the argument is the header followed by Base64 text, with
                            // an optional trailing slash; the text decodes to a FromWebModel.
                            if (arg.StartsWith(StaticVariableEnum.s_WebValue_HEAD))
                            {
                                try
                                {
                                    InfoLog.write("接受到网页参数为--------" + arg, true);
                                    // A single trailing slash is removed first, then as many
                                    // leading characters as the header is long, which leaves only
                                    // the Base64 payload.
                                    if (arg.EndsWith("/"))
                                    {
                                        arg = arg.Remove(arg.Length - 1, 1);
                                    }
                                    object des = null;
                                    string strErrorMsg = "";
                                    arg = arg.Remove(0, StaticVariableEnum.s_WebValue_HEAD.Length);//去掉参数头
                                    arg = StaticFunctionHelper.Base64ToStr(arg);//解密base64
                                    // Serialize reports success with 1 and fills des. Any other
                                    // result logs strErrorMsg and returns; the finally below still
                                    // releases the mutex, and no window is shown.
                                    if (WebUtil.Serialize(arg, typeof(FromWebModel), ref des, ref strErrorMsg) == 1)
                                    {
                                        // des can be null even on success; Main then returns
                                        // without starting the UI.
                                        if (des != null)
                                        {
                                            EvreDorSchoolWindow.s_webmodel.model = des as RalvaRia.Entities.FromWebModel;
                                        }
                                        else
                                        {
                                            InfoLog.write("接受数据为空-------", true);
                                            return;
                                        }

                                        // From here the code reads model fields. A null Label,
                                        // Type or Format throws NullReferenceException, and the
                                        // catch below turns that into a logged return.
                                        EvreDorSchoolWindow.s_webmodel.showLoginWindow = true;
                                        EvreDorSchoolWindow.s_webmodel.signature = EvreDorSchoolWindow.s_webmodel.model.Token;
                                        // For resource links, types 3 and 4 set downfile. Types 1
                                        // and 2, and any other type, leave it unchanged.
                                        if (EvreDorSchoolWindow.s_webmodel.model.Label.Equals("resource"))
                                        {
                                            if (EvreDorSchoolWindow.s_webmodel.model.Type.Equals(StaticVariableEnum.s_WEB_Type_3))
                                            {
                                                EvreDorSchoolWindow.s_webmodel.downfile = true;
                                            }
                                            else if (EvreDorSchoolWindow.s_webmodel.model.Type.Equals(StaticVariableEnum.s_WEB_Type_2) || EvreDorSchoolWindow.s_webmodel.model.Type.Equals(StaticVariableEnum.s_WEB_Type_1))
                                            {

                                            }
                                            else if (EvreDorSchoolWindow.s_webmodel.model.Type.Equals(StaticVariableEnum.s_WEB_Type_4))
                                            {
                                                //打开外联下载付
                                                EvreDorSchoolWindow.s_webmodel.downfile = true;
                                            }
                                        }
                                        else if (EvreDorSchoolWindow.s_webmodel.model.Label.Equals("Preview"))
                                        {
                                            // The outer test passes unless Format is the preview
                                            // format and Type is 2. The inner tests then set
                                            // downfile only for the preview format with Type 1 or
                                            // 3. Traces: preview format with Type 2 does nothing,
                                            // preview format with Type 3 sets downfile, and any
                                            // other format sets nothing.
                                            if (!EvreDorSchoolWindow.s_webmodel.model.Format.Equals(StaticVariableEnum.s_WEB_Type_PREVIEW_FORMAT) ||
                                                  !EvreDorSchoolWindow.s_webmodel.model.Type.Equals(StaticVariableEnum.s_WEB_Type_2))
                                            {
                                                if (EvreDorSchoolWindow.s_webmodel.model.Format.Equals(StaticVariableEnum.s_WEB_Type_PREVIEW_FORMAT) &&
                                                   EvreDorSchoolWindow.s_webmodel.model.Type.Equals(StaticVariableEnum.s_WEB_Type_1))
                                                {
                                                    EvreDorSchoolWindow.s_webmodel.downfile = true;
                                                }
                                                else if (EvreDorSchoolWindow.s_webmodel.model.Format.Equals(StaticVariableEnum.s_WEB_Type_PREVIEW_FORMAT) &&
                                                  EvreDorSchoolWindow.s_webmodel.model.Type.Equals(StaticVariableEnum.s_WEB_Type_3))
                                                {
                                                    EvreDorSchoolWindow.s_webmodel.downfile = true;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        InfoLog.write("接受数据没有解析出来-------" + arg, true);
                                        InfoLog.write("跳转失败的结果反馈------" + strErrorMsg, true);
                                        return;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write("接受网页启动参数时发生异常：" + ex.Message + "----" + ex.StackTrace, true);
                                    return;
                                }
                                // Reached only when the web argument was parsed without an early
                                // return, so the EvreDorSchool teaching type marks a successful
                                // web launch.
                                RalvaRia.ObvoTor.StaticVariableEnum.m_TeachingType = RalvaRia.Enumeration.TeachingType.EvreDorSchool;
                            }
                            else if (arg.StartsWith(StaticVariableEnum.s_WeChatValue_Ideal))//理想课堂
                            {
                                // The Ideal, Star and Course prefixes all select the same product
                                // and keep no other part of the argument.
                                RalvaRia.ObvoTor.StaticVariableEnum.app_product_enum = RalvaRia.Enumeration.ProductName.DSTEACHING;
                            }
                            else if (arg.StartsWith(StaticVariableEnum.s_WeChatValue_Star))//微课制作
                            {
                                RalvaRia.ObvoTor.StaticVariableEnum.app_product_enum = RalvaRia.Enumeration.ProductName.DSTEACHING;
                            }
                            else if (arg.StartsWith(StaticVariableEnum.s_WeChatValue_Course))//一师九案
                            {
                                RalvaRia.ObvoTor.StaticVariableEnum.app_product_enum = RalvaRia.Enumeration.ProductName.DSTEACHING;
                            }
                            else if (arg.StartsWith(StaticVariableEnum.s_DSTackArgs))
                            {
                                // Only this prefix switches the product to EVREDORSCHOOL.
                                RalvaRia.ObvoTor.StaticVariableEnum.app_product_enum = RalvaRia.Enumeration.ProductName.EVREDORSCHOOL;
                            }
                            else if (arg.EndsWith(".dsek"))//文件关联
                            {
                                InfoLog.write("..........命令参数为打开文件" + arg, true);
                                InfoLog.write("--------进入普通演示界面", true);
                                RalvaRia.ObvoTor.StaticVariableEnum.s_appstate_enum = RalvaRia.Enumeration.AppState.IDEALSCHOOL;
                                RalvaRia.ObvoTor.StaticVariableEnum.s_appwindowtype_enum = RalvaRia.Enumeration.AppWindowType.IDEALSCHOOL;
                                RalvaRia.ObvoTor.StaticVariableEnum.s_startdsek_args = arg;
                            }
                            else
                            {
                                // Any other argument is kept whole in s_start_args.
                                RalvaRia.ObvoTor.StaticVariableEnum.s_appstate_enum = RalvaRia.Enumeration.AppState.PREPARE;
                                RalvaRia.ObvoTor.StaticVariableEnum.s_appwindowtype_enum = RalvaRia.Enumeration.AppWindowType.PREPARE;
                                RalvaRia.ObvoTor.StaticVariableEnum.s_start_args = arg;
                            }
                            // These run after every branch of the chain, so they replace the two
                            // values set in the .dsek and fallback branches; the saved argument
                            // strings stay as they are.
                            RalvaRia.ObvoTor.StaticVariableEnum.s_appstate_enum = RalvaRia.Enumeration.AppState.IDEALSCHOOL;
                            RalvaRia.ObvoTor.StaticVariableEnum.s_appwindowtype_enum = RalvaRia.Enumeration.AppWindowType.IDEALSCHOOL;
                        }
                        else
                        {
                            // Launched with no argument: fixed defaults are set for teaching type,
                            // product and state.
                            RalvaRia.ObvoTor.StaticVariableEnum.m_TeachingType = RalvaRia.Enumeration.TeachingType.DsWisdomRoom;
                            RalvaRia.ObvoTor.StaticVariableEnum.app_product_enum = RalvaRia.Enumeration.ProductName.DSTEACHING;
                            InfoLog.write("直接从电脑桌面进入应用", true);
                            RalvaRia.ObvoTor.StaticVariableEnum.s_appstate_enum = RalvaRia.Enumeration.AppState.SCHOOLTEACHING;
                            RalvaRia.ObvoTor.StaticVariableEnum.s_appwindowtype_enum = RalvaRia.Enumeration.AppWindowType.IDEALSCHOOL;
                        }

                        // InitialProduct runs after product and state are settled, and before the
                        // temp path is built from SystemConfigInfo.s_MaterialPath.
                        InfoLog.write("InitialProduct--", true);
                        RalvaRia.ObteRix.StaticFunctionHelper.InitialProduct();
                        RalvaRia.ObteRix.StaticFunctionHelper.GlobleCopyPath = ObvoTor.SystemConfigInfo.s_MaterialPath + "\\DSTeach_Temp";
                        // Clears the DSTeach_Temp folder under the material path; the 3 is passed
                        // through as given.
                        RalvaRia.ObteRix.StaticFunctionHelper.DeleteTempFile(RalvaRia.ObteRix.StaticFunctionHelper.GlobleCopyPath, 3);
                        InfoLog.write("初始化主界面", true);
                        GuidWindow gWindow = new GuidWindow();
                        // The theme dictionary is merged into the host's resources before the
                        // window is run.
                        ResourceDictionary oResourceDictionary = Application.LoadComponent(new Uri("/Resource/MaterialResourceSetThemeRes.xaml", UriKind.Relative)) as ResourceDictionary;
                        ObvoTor.StaticVariableWindow.app_platform.Resources.MergedDictionaries.Add(oResourceDictionary);
                        ObvoTor.StaticVariableWindow.app_platform.MainWindow = gWindow;
                        // With OnMainWindowClose, closing gWindow ends Run even if other windows
                        // are still open.
                        ObvoTor.StaticVariableWindow.app_platform.ShutdownMode = ShutdownMode.OnMainWindowClose;
                        InfoLog.write("ObvoTor.StaticVariableWindow.app_platform.Run(gWindow)", true);
                        // Run blocks this thread until shutdown, so the log lines after it are
                        // written only once the UI has closed.
                        ObvoTor.StaticVariableWindow.app_platform.Run(gWindow);
                        InfoLog.write("ObvoTor.StaticVariableWindow.app_platform.Run(gWindow)", true);

                        InfoLog.write("离开主函数---------", true);
                    }
                    catch (Exception ex)
                    {
                        // Errors during parsing or the UI run are logged, not rethrown; the
                        // finally still releases the mutex.
                        InfoLog.write("传入主函数出错：" + ex.Message + "----" + ex.StackTrace, true);
                    }
                    finally
                    {
                        // ReleaseMutex is called on the thread that created and owns the mutex, as
                        // it must be.
                        if(mutex!=null)
                             mutex.ReleaseMutex();
                    }
                    #endregion
                }
                else
                {
                    #region 整个try,finall包含
                    // Second instance: at most an alert is shown, the argument is forwarded and
                    // Main ends. The mutex is not released here, because when it already existed
                    // this call was not given ownership.
                    try
                    {

                        InfoLog.write("离开主函数---------", true);
                        string arg = "";
                        if (args != null && args.Length > 0)
                        {
                            InfoLog.write("传入参数不为空------", true);
                            arg = args[0];
                            InfoLog.write("有参数的传值进来调用之前的按钮进入..", true);
                            // Same header strip and Base64 decode as in the first-instance path,
                            // but the decoded model is only used to check that the payload is
                            // valid.
                            if (arg.StartsWith(ObvoTor.StaticVariableEnum.s_WebValue_HEAD))
                            {
                                InfoLog.write("传入的参数值为" + arg, true);
                                if (arg.EndsWith("/"))
                                {
                                    arg = arg.Remove(arg.Length - 1, 1);
                                }
                                object des = null;
                                string strErrorMsg = "";
                                arg = arg.Remove(0, ObvoTor.StaticVariableEnum.s_WebValue_HEAD.Length);//去掉参数头
                                // The still-encoded payload is kept, because the forwarded message
                                // carries the Base64 text and not the decoded one.
                                string orginstr = arg;
                                arg = RalvaRia.ObteRix.StaticFunctionHelper.Base64ToStr(arg);//解密base64

                                RalvaRia.ObvoTor.StaticWebModel webtemp = new StaticWebModel();
                                if (WebUtil.Serialize(arg, typeof(FromWebModel), ref des, ref strErrorMsg) == 1)
                                {
                                    if (des != null)
                                    {
                                        // Sends "real_web_comm:" plus the encoded payload, as
                                        // UTF-8, to this machine's own host name on UDP port
                                        // 36728.
                                        System.Net.Sockets.UdpClient clientb = new System.Net.Sockets.UdpClient();
                                        byte[] commandb = System.Text.Encoding.UTF8.GetBytes("real_web_comm:" + orginstr);
                                        clientb.Send(commandb, commandb.Length, System.Net.Dns.GetHostName(), 36728);
                                    }
                                    else
                                    {
                                        InfoLog.write("接受数据为空-------", true);
                                    }
                                }
                                else
                                {
                                    // A payload that fails to deserialize shows a modal alert in
                                    // this process; a null model is only logged.
                                    RalvaRia.SyreMex.Windows.DsAlertWindow dsalert = new RalvaRia.SyreMex.Windows.DsAlertWindow("确认", "客户端启动失败", "请尝试重新启动");
                                    dsalert.ShowDialog();
                                    InfoLog.write("接受数据没有解析出来-------", true);
                                }

                            }
                            else if (arg.StartsWith(ObvoTor.StaticVariableEnum.s_WeChatValue_Ideal))//理想课堂
                            {
                                InfoLog.write("有参数的传值进来调用之前的按钮进入..", true);
                                System.Net.Sockets.UdpClient client = new System.Net.Sockets.UdpClient();
                                // Each of the three course prefixes sends its own fixed command
                                // string from StaticVariableEnum; the argument text itself is not
                                // forwarded.
                                byte[] command = System.Text.Encoding.UTF8.GetBytes(ObvoTor.StaticVariableEnum.s_DSTeach_EvreDor);
                                client.Send(command, command.Length, System.Net.Dns.GetHostName(), 36728);
                                InfoLog.write("已发送再次启动命令---------", true);
                            }
                            else if (arg.StartsWith(ObvoTor.StaticVariableEnum.s_WeChatValue_Star))//微课制作
                            {
                                InfoLog.write("有参数的传值进来调用之前的按钮进入..", true);
                                System.Net.Sockets.UdpClient client = new System.Net.Sockets.UdpClient();
                                byte[] command = System.Text.Encoding.UTF8.GetBytes(ObvoTor.StaticVariableEnum.s_DSTeach_DSTeach_DSTeach);
                                client.Send(command, command.Length, System.Net.Dns.GetHostName(), 36728);
                                InfoLog.write("已发送再次启动命令---------", true);
                            }
                            else if (arg.StartsWith(ObvoTor.StaticVariableEnum.s_WeChatValue_Course))//一师九案
                            {
                                InfoLog.write("有参数的传值进来调用之前的按钮进入..", true);
                                System.Net.Sockets.UdpClient client = new System.Net.Sockets.UdpClient();
                                byte[] command = System.Text.Encoding.UTF8.GetBytes(ObvoTor.StaticVariableEnum.s_DSTeach_Course);
                                client.Send(command, command.Length, System.Net.Dns.GetHostName(), 36728);
                                InfoLog.write("已发送再次启动命令---------", true);
                            }
                            else if (arg.StartsWith(StaticVariableEnum.s_DSTackArgs))
                            {
                                InfoLog.write("再次启动程序主界面命令---------", true);
                                System.Net.Sockets.UdpClient client = new System.Net.Sockets.UdpClient();
                                // The DSTrack prefix forwards only the fixed text "real_dstrack".
                                byte[] command = System.Text.Encoding.UTF8.GetBytes("real_dstrack");
                                client.Send(command, command.Length, System.Net.Dns.GetHostName(), 36728);
                                InfoLog.write("已发送再次启动程序主界面命令---------", true);
                            }
                            else if (arg.EndsWith(".dsek"))//文件关联
                            {
                                InfoLog.write("有参数的传值进来调用之前的按钮进入..", true);
                                System.Net.Sockets.UdpClient client = new System.Net.Sockets.UdpClient();
                                // The file path is appended directly after "real_dsek" with no
                                // separator, so "C:\a.dsek" is sent as "real_dsekC:\a.dsek".
                                byte[] command = System.Text.Encoding.UTF8.GetBytes("real_dsek" + arg);
                                client.Send(command, command.Length, System.Net.Dns.GetHostName(), 36728);
                                InfoLog.write("已发送再次启动命令---------", true);
                            }
                            else
                            {
                                InfoLog.write("再次启动程序主界面命令---------", true);
                                System.Net.Sockets.UdpClient client = new System.Net.Sockets.UdpClient();
                                // Any other argument is forwarded whole after "real_args", also
                                // with no separator.
                                byte[] command = System.Text.Encoding.UTF8.GetBytes("real_args" + arg);
                                client.Send(command, command.Length, System.Net.Dns.GetHostName(), 36728);
                                InfoLog.write("已发送再次启动程序主界面命令---------", true);
                            }
                        }
                        else
                        {
                            // With no argument, the second instance only writes logs and sends
                            // nothing.
                            InfoLog.write("有参数的传值进来调用之前的按钮进入..", true);
                            InfoLog.write("已发送再次启动命令---------", true);
                        }

                        InfoLog.write("离开非 _isRuning---------", true);
                    }
                    catch (Exception ex)
                    {
                        // Send or dialog failures here are logged, and Main returns normally.
                        InfoLog.write("进入非 _isRuning---------出错：" + ex.Message + "----" + ex.StackTrace, true);
                    }
                    #endregion



                }
               

            }
            catch (Exception ex)
            {
                // Catches failures outside the inner blocks, such as in mutex creation, so they
                // are logged instead of propagating out of Main.
                InfoLog.write("启动整个应用程序产生的错误：" + ex.Message + "----" + ex.StackTrace, true);
            }


            #endregion
        }
    }
}
