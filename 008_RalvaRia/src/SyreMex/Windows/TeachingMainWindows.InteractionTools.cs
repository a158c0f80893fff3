/*
 * Click handlers for the teaching window's interaction tools. Each one records an operation code
 * when called with a sender, choosing the code by whether m_SecondMainGrid is visible, and then
 * opens or toggles one tool. The vote, share-picture and collect-picture handlers share one gate:
 * they hide the tool grids, and they refuse with an alert while DsUseParam's broadcast mark
 * differs from Infostring[10260] or m_bIsRobberScreen is set. They use CurrntFun to track which
 * exclusive function is running, with an empty string meaning none. When another function is
 * active they ask through a modal DsCloseTipWindow, and on confirmation they call
 * CloseAllInteraction and re-enter themselves with a null sender. The listen-carefully handler
 * flips a shared string and publishes MQTT messages, while random selection and the magnifier
 * neither read nor change CurrntFun.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms.Integration;
using RalvaRia.ObvoTor;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.ObteRix;
using System.Drawing;
using System.Reflection.Emit;
using System.Windows.Input;
using System.Windows.Forms;
using System.Windows.Threading;
using ObviBex;
using NewScreenTool;
using static System.Net.Mime.MediaTypeNames;
using Image = System.Windows.Controls.Image;
using Cursors = System.Windows.Input.Cursors;
using Point = System.Windows.Point;
using FontStyle = System.Drawing.FontStyle;
using static RalvaRia.SyreMex.Windows.SysInfoDescribe;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// 授课主窗口
    /// </summary>
    public partial class TeachingMainWindows : Window
    {
        // m_transparent, m_InteractionBtnMouseDownGray, m_collectpicstate, m_sharepicstate, CurrntFun,
        // flag and magnifierWindow (放大镜默认的窗体) are declared once, in TeachingMainWindows.xaml.cs.

        #region 教学主窗口-听讲认真控制

        /// <summary>
        /// 听讲认真按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ListenCarefulltBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // m_listencarefully acts as a two-state toggle between Infostring[10260] and
                // Infostring[908]. Any other value matches neither branch, so the click then does
                // nothing apart from the catch.
                if (SysInfoData.m_staticsysinfodata.m_listencarefully == SysInfoDescribe.Infostring[10260])
                {
                    // A null sender marks a call from code rather than a real click, so only real
                    // clicks add an operation code in the start branch.
                    if (sender != null)
                    {
                        // The same action is logged under a different code depending on whether
                        // the second main grid is showing. For example, a visible grid gives
                        // Infostring[114140], otherwise Infostring[114032].
                        string opertype = m_SecondMainGrid.Visibility == Visibility.Visible ? Infostring[114140] : Infostring[114032];
                        DataStatisticsController.m_DataStatisticsController.AddOperCode(opertype);
                    }

                    // Without a connection to the interaction server the state is not switched and
                    // nothing is published, so the button keeps its old look and the next click
                    // takes the same branch again.
                    if (SysInfoData.m_staticsysinfodata.m_connectinteractser)
                    {
                        m_ListenCarefulltBtn.Background = m_InteractionBtnMouseDownGray;
                        m_ListenCareFullTextBlock.Text = Infostring[114272];
                        // The state field is switched before the payloads below are built, so any
                        // payload that reads it sees the new value.
                        SysInfoData.m_staticsysinfodata.m_listencarefully = Infostring[908];
                        DataStatisticsController.m_DataStatisticsController.AddNewListenCarefully();
                        //发布听讲认真消息
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(Infostring[73394], JsonTool.m_staticjsontool.SendListencarefullyToTea());

                        // The same SendListencarefullyToTea payload goes to two topics,
                        // Infostring[73394] and Infostring[16580], and the class payload then goes
                        // to a third, Infostring[16624].
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(Infostring[16580], JsonTool.m_staticjsontool.SendListencarefullyToTea());//发布教师端听讲开始   

                        MQTTTool.m_staticmqtttool.SendMsgToTopic(Infostring[16624], JsonTool.m_staticjsontool.SendListencarefullyToClass());//发布学生端听讲开始
                    }
                }
                else if (SysInfoData.m_staticsysinfodata.m_listencarefully == Infostring[908])
                {
                    // Unlike the start branch, the stop branch adds its operation code even when
                    // sender is null.
                    string opertype = m_SecondMainGrid.Visibility == Visibility.Visible ? Infostring[114386] : Infostring[114284];
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(opertype);
                    // As with starting, stopping without the server connection leaves
                    // m_listencarefully at Infostring[908], so the feature stays on.
                    if (SysInfoData.m_staticsysinfodata.m_connectinteractser)
                    {
                        m_ListenCarefulltBtn.Background = m_transparent;
                        m_ListenCareFullTextBlock.Text = Infostring[114512];
                        // Setting the value back to Infostring[10260] makes the next click take
                        // the start branch again.
                        SysInfoData.m_staticsysinfodata.m_listencarefully = Infostring[10260];
                        DataStatisticsController.m_DataStatisticsController.StopListenCarefully();
                        //发布结束听讲认真消息
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(Infostring[73394], JsonTool.m_staticjsontool.SendListencarefullyToTea());

                        // The stop messages reuse the same three topics and payload builders as
                        // the start messages; only the state they read differs.
                        MQTTTool.m_staticmqtttool.SendMsgToTopic(Infostring[16580], JsonTool.m_staticjsontool.SendListencarefullyToTea());//发布教师端听讲结束   

                        MQTTTool.m_staticmqtttool.SendMsgToTopic(Infostring[16624], JsonTool.m_staticjsontool.SendListencarefullyToClass());//发布学生端听讲结束
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with their message only and are not rethrown, so a failed
                // publish leaves whatever UI and state changes already ran.
                InfoLog.write(Infostring[114524] + ex.Message, true);
            }
        }
        #endregion

        #region 教学主窗口-投票
        /// <summary>
        /// 互动工具里的投票按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_VoteBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Re-entry after closing another function passes null, which keeps this operation
                // code from being counted twice.
                if (sender != null)
                {
                    string opertype = m_SecondMainGrid.Visibility == Visibility.Visible ? Infostring[114642] : Infostring[114556];
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(opertype);
                }

                //三个按钮都隐藏
                CloseThreeToolGrid();

                // Any broadcast mark other than Infostring[10260] blocks voting. Infostring[908]
                // and Infostring[10948] each pick their own message, and any other value leaves
                // the message empty.
                if (DsUseParam.m_staticuseparam.m_broadcastmark != SysInfoDescribe.Infostring[10260])
                {
                    string info = "";
                    if (DsUseParam.m_staticuseparam.m_broadcastmark == SysInfoDescribe.Infostring[908])
                    {
                        info = Infostring[114752];
                    }
                    else if (DsUseParam.m_staticuseparam.m_broadcastmark == SysInfoDescribe.Infostring[10948])
                    {
                        info = Infostring[114790];
                    }

                    // The prompt is stored in m_alertwindow before ShowDialog, which blocks until
                    // the user closes it, and then the handler returns without opening anything.
                    DsAlertWindow _prompt = new DsAlertWindow(Infostring[7580], info,
                            Infostring[7668]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    return;
                }
                if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                {
                    DsAlertWindow _prompt = new DsAlertWindow(Infostring[7580], Infostring[114824],
                            Infostring[7668]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    return;
                }

                //为空 打开投票
                if (CurrntFun.Equals(""))
                {
                    // A vote is opened only with a server connection. Otherwise the click silently
                    // does nothing and CurrntFun stays empty.
                    if (SysInfoData.m_staticsysinfodata.m_connectinteractser)
                    {
                        // Enables keyboard input for the modeless WPF vote window, which is reused
                        // from ManageWindows rather than created per click.
                        ElementHost.EnableModelessKeyboardInterop(ManageWindows.m_staticmanagewindows.m_votewindow);
                        ManageWindows.m_staticmanagewindows.m_votewindow.Show();
                        // Show alone does not restore a minimized window, so a minimized vote
                        // window is set back to Normal.
                        if (ManageWindows.m_staticmanagewindows.m_votewindow.Visibility == Visibility.Visible && ManageWindows.m_staticmanagewindows.m_votewindow.WindowState == WindowState.Minimized)
                        {
                            ManageWindows.m_staticmanagewindows.m_votewindow.WindowState = WindowState.Normal;
                        }
                        // The student list is loaded after the window is shown, on every opening.
                        ManageWindows.m_staticmanagewindows.m_votewindow.AddStulist();
                        // CurrntFun is set only after the window opens, which marks voting as the
                        // running exclusive function.
                        CurrntFun = Infostring[105410];
                    }
                }
                //投票名字不一样提示不一样
                else if (CurrntFun.Equals(Infostring[105410]))
                {
                    // The prompt text is Infostring[113692] + CurrntFun + Infostring[113704] when
                    // voting itself is already running, and uses suffix Infostring[114860] when
                    // another function is.
                    DsCloseTipWindow _prompt = new DsCloseTipWindow(Infostring[113692] + CurrntFun + Infostring[113704],
                             Infostring[113724], Infostring[113730]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    // flag is read after the modal dialog closes; only a confirmed prompt closes
                    // the running interaction and retries.
                    if (_prompt.flag)
                    {
                        CloseAllInteraction();
                        // The retry reaches the opening branch only if CloseAllInteraction has
                        // left CurrntFun empty; otherwise the same prompt appears again.
                        m_VoteBtn_Click(null, null);
                    }

                }
                else
                {
                    DsCloseTipWindow _prompt = new DsCloseTipWindow(Infostring[113692] + CurrntFun + Infostring[114860],
                             Infostring[113724], Infostring[113730]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    if (_prompt.flag)
                    {
                        CloseAllInteraction();
                        m_VoteBtn_Click(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(Infostring[114898] + ex.Message, true);
            }
        }
        #endregion

        #region 教学主窗口-分享图片

        /// <summary>
        /// 互动工具里的屏幕分享按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_SharePicBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // As in voting, only a real click adds the operation code.
                if (sender != null)
                {
                    string opertype = m_SecondMainGrid.Visibility == Visibility.Visible ? Infostring[115032] : Infostring[114930];
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(opertype);
                }


                //三个按钮都隐藏
                CloseThreeToolGrid();

                // Sharing has the same broadcast-mark gate as voting, but with its own messages,
                // Infostring[115158] and Infostring[115200].
                if (DsUseParam.m_staticuseparam.m_broadcastmark != SysInfoDescribe.Infostring[10260])
                {
                    string info = "";
                    if (DsUseParam.m_staticuseparam.m_broadcastmark == SysInfoDescribe.Infostring[908])
                    {
                        info = Infostring[115158];
                    }
                    else if (DsUseParam.m_staticuseparam.m_broadcastmark == SysInfoDescribe.Infostring[10948])
                    {
                        info = Infostring[115200];
                    }
                    DsAlertWindow _prompt = new DsAlertWindow(Infostring[7580], info,
                            Infostring[7668]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    return;
                }
                if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                {
                    DsAlertWindow _prompt = new DsAlertWindow(Infostring[7580], Infostring[115238],
                            Infostring[7668]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    return;
                }

                // Unlike voting, sharing does not check the server connection before acting.
                if (CurrntFun.Equals(""))
                {
                    // m_sharepicstate selects the argument: 0 sends ClickSharePic(1, ""), and any
                    // other value sends ClickSharePic(0, "").
                    if (m_sharepicstate == 0)
                    {
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(1, "");
                    }
                    else
                    {
                        ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickSharePic(0, "");
                    }
                    // CurrntFun is set to the sharing marker whichever argument was sent.
                    CurrntFun = Infostring[105626];
                }
                else if (CurrntFun.Equals(Infostring[105626]))
                {
                    // When sharing is already the current function, the prompt reuses the common
                    // suffix Infostring[113704].
                    DsCloseTipWindow _prompt = new DsCloseTipWindow(Infostring[113692] + CurrntFun + Infostring[113704],
                             Infostring[113724], Infostring[113730]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    if (_prompt.flag)
                    {
                        CloseAllInteraction();
                        // A confirmed prompt closes all interaction and retries with a null
                        // sender, so the click is counted once.
                        m_SharePicBtn_Click(null, null);
                    }
                }
                else
                {
                    // When a different function is running, the sharing prompt uses its own
                    // suffix, Infostring[115278].
                    DsCloseTipWindow _prompt = new DsCloseTipWindow(Infostring[113692] + CurrntFun + Infostring[115278],
                             Infostring[113724], Infostring[113730]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    if (_prompt.flag)
                    {
                        CloseAllInteraction();
                        m_SharePicBtn_Click(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(Infostring[115320] + ex.Message, true);
            }
        }

        #endregion

        #region 教学主窗口-图片收集

        /// <summary>
        /// 互动工具里的图片收集按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_CollectPicBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a real click records the operation code; retries pass null.
                if (sender != null)
                {
                    string opertype = m_SecondMainGrid.Visibility == Visibility.Visible ? Infostring[115458] : Infostring[115352];
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(opertype);
                }

                CloseThreeToolGrid();
                // Collecting is refused outright with no students online, and this is checked
                // before the broadcast and m_bIsRobberScreen gates.
                if (SysInfoData.m_staticsysinfodata.m_onlinestulist.Count == 0)
                {
                    DsAlertWindow _prompt = new DsAlertWindow(Infostring[7580], Infostring[115588],
                            Infostring[7668]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    return;
                }

                // This is the same broadcast-mark gate as the other tools, with
                // collection-specific messages.
                if (DsUseParam.m_staticuseparam.m_broadcastmark != SysInfoDescribe.Infostring[10260])
                {
                    string info = "";
                    if (DsUseParam.m_staticuseparam.m_broadcastmark == SysInfoDescribe.Infostring[908])
                    {
                        info = Infostring[115630];
                    }
                    else if (DsUseParam.m_staticuseparam.m_broadcastmark == SysInfoDescribe.Infostring[10948])
                    {
                        info = Infostring[115672];
                    }
                    DsAlertWindow _prompt = new DsAlertWindow(Infostring[7580], info,
                            Infostring[7668]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    return;
                }

                if (DsUseParam.m_staticuseparam.m_bIsRobberScreen)
                {
                    DsAlertWindow _prompt = new DsAlertWindow(Infostring[7580], Infostring[115710],
                            Infostring[7668]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    return;
                }
                // CurrntFun must be empty for a new collection to start.
                if (CurrntFun.Equals(""))
                {
                    // In offline mode the collection is toggled through ManageValnoLioEvent
                    // instead of opening the collection window.
                    if (SystemConfigInfo.s_IsOffline)
                    {
                        // m_collectpicstate 0 sends ClickCollectPic(1, null, null); any other
                        // value sends 0.
                        if (m_collectpicstate == 0)
                        {
                            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(1, null, null);
                        }
                        else
                        {
                            ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
                        }
                    }
                    else
                    {
                        // Online mode reuses the shared collection window and restores it if it
                        // was minimized, as voting does.
                        ManageWindows.m_staticmanagewindows.m_CollectPicWindow.Show();
                        if (ManageWindows.m_staticmanagewindows.m_CollectPicWindow.Visibility == Visibility.Visible && ManageWindows.m_staticmanagewindows.m_CollectPicWindow.WindowState == WindowState.Minimized)
                        {
                            ManageWindows.m_staticmanagewindows.m_CollectPicWindow.WindowState = WindowState.Normal;
                        }
                    }
                    // Both the offline and online paths mark collection as the running function.
                    CurrntFun = Infostring[105550];
                }
                else if (CurrntFun.Equals(Infostring[105550]))
                {
                    // When collection is already running, the prompt reuses the common suffix
                    // Infostring[113704].
                    DsCloseTipWindow _prompt = new DsCloseTipWindow(Infostring[113692] + CurrntFun + Infostring[113704],
                             Infostring[113724], Infostring[113730]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    if (_prompt.flag)
                    {
                        CloseAllInteraction();
                        // The retry passes null, so the operation code is not recorded twice and
                        // the online-student check runs again.
                        m_CollectPicBtn_Click(null, null);
                    }
                }
                else
                {
                    DsCloseTipWindow _prompt = new DsCloseTipWindow(Infostring[113692] + CurrntFun + Infostring[115750],
                             Infostring[113724], Infostring[113730]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    if (_prompt.flag)
                    {
                        CloseAllInteraction();
                        m_CollectPicBtn_Click(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(Infostring[115792] + ex.Message, true);
            }
        }

        #endregion

        #region 教学主窗口-随机选择
        /// <summary>
        /// 互动工具里的随机选择按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void m_RandomSelectionBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This method is public and can be called from outside with a null sender, which
                // skips the statistics.
                if (sender != null)
                {
                    string opertype = m_SecondMainGrid.Visibility == Visibility.Visible ? Infostring[115926] : Infostring[115824];
                    DataStatisticsController.m_DataStatisticsController.AddOperCode(opertype);
                }


                //三个按钮都隐藏
                CloseThreeToolGrid();

                // A current class id equal to Infostring[81760] blocks random selection with an
                // alert.
                if (SysInfoData.m_staticsysinfodata.m_currentclassid == Infostring[81760])
                {
                    DsAlertWindow _prompt = new DsAlertWindow(Infostring[7580], Infostring[116052],
                           Infostring[7668]);
                    ManageWindows.m_staticmanagewindows.m_alertwindow = _prompt;
                    _prompt.ShowDialog();
                    return;
                }
                // SetData runs before Show, so the window displays data refreshed on each click.
                ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.SetData();
                ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.Show();
                // Activate brings the reused window to the front even when it is already open.
                ManageWindows.m_staticmanagewindows.m_randomSelectionWindow.Activate();
            }
            catch (Exception ex)
            {
                InfoLog.write(Infostring[116088] + ex.Message, true);
            }
        }
        #endregion

        #region 教学主窗口-放大镜
        /// <summary>
        /// 互动工具里的放大镜按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_MagnifierBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // There is no sender check here, so every call records an operation code.
                string opertype = m_SecondMainGrid.Visibility == Visibility.Visible ? Infostring[116216] : Infostring[116120];
                DataStatisticsController.m_DataStatisticsController.AddOperCode(opertype);
                //三个按钮都隐藏
                CloseThreeToolGrid();

                // DoEvents lets pending UI work, such as hiding the tool grids, run before the
                // magnifier is created.
                DoEvents();
                // A forced garbage collection runs before each new magnifier window is built.
                GC.Collect();
                //放大镜
                magnifierWindow = new MagnifierWindow(true);
                magnifierWindow.Show();

                // The counter rises on every successful opening; if the constructor or Show
                // throws, the catch skips it.
                SysInfoData.m_staticsysinfodata.m_MagnifierNum++;
            }
            catch (Exception ex)
            {
                InfoLog.write(Infostring[116336] + ex.Message, true);
            }

        }
        #endregion
    }
}
