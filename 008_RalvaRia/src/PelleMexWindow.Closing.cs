/*
 * Closes the PelleMex window and its hosted PowerPoint instance, and keeps the bottom bar of
 * per-document tab buttons in step with the tab object. Window_Closing and Close_btn_Click both
 * ask whether to save an unsaved presentation, then send a close message to tab; the close is
 * cancelled while documents remain open or when the app is not in App_ModeA. Once the last
 * document closes in App_ModeA, teardown follows. PowerPoint's window is hidden and re-parented,
 * its COM objects are released, WM_CLOSE is sent, tab is disposed, and the powerpnt process whose
 * id was read from PowerPoint's window is killed. close_flag set to true lets Window_Closing skip
 * the save prompt; _cur_btn, list_btn and _spanel hold the selected tab, the tab buttons and their
 * on-screen row.
 */
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using RalvaRia.Properties;
using RalvaRia.WindowsAPI;
using Microsoft.Office.Core;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using DialogBox = System.Windows.MessageBox;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.Forms.MessageBox;
using Point = System.Windows.Point;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace RalvaRia
{
    /// <summary>
    /// PelleMexWindow.xaml 的交互逻辑
    /// 繁体：PelleMexWindow.xaml.cs
    /// 简体：PelleMexWindow.xaml.cs
    /// </summary>
    public partial class PelleMexWindow : Window, IDisposable
    {
        #region 关闭--窗口

        /// <summary>
        /// 主窗口关闭功能--窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Two paths run here. While close_flag is false it offers to save the current
            // presentation, closes that tab through tab and sets e.Cancel, so the window stays
            // open or is only hidden; in App_ModeA with no controls left it goes on to the full
            // teardown. With close_flag true the prompt is skipped and teardown runs at once.
            // Every step catches its own exceptions, so one failing COM call does not stop the
            // later steps.
            try
            {
                InfoLog.write("窗口关闭流程--开始", true);

                try
                {
                    // Turning off PowerPoint alerts first keeps its own dialogs from appearing
                    // during the COM calls below.
                    tab.pptApp.DisplayAlerts = PowerPoint.PpAlertLevel.ppAlertsNone;

                    InfoLog.write("设置ppt不显示警告信息", true);
                }
                catch (Exception ex)
                {
                    InfoLog.write("设置ppt不显示警告信息--异常：" + ex.Message, true);
                }

                //关闭PPT幻灯片的演示
                InfoLog.write("点击ESC", true);

                try
                {
                    // Sends an Escape key press (flag 0) and key release (flag 2) to the focused
                    // window, then pumps the dispatcher so the key is handled before the save
                    // prompt appears.
                    keybd_event(VK_ESCAPE, 0, 0, 0);

                    keybd_event(VK_ESCAPE, 0, 2, 0);

                    DispatcherHelper.DoEvents();

                    InfoLog.write("等待1000ms", true);
                }
                catch
                {
                }

                InfoLog.write("等待2000ms", true);

                // close_flag is set to true by CheckPptAppIsLive and by Close_btn_Click just
                // before they call Close(), so those calls skip straight to teardown.
                if (close_flag == false)
                {
                    try
                    {
                        InfoLog.write("关闭保存ppt文件", true);

                        //关闭提示保存文件
                        if (tab.cur_control is PPTUserControl)
                        {
                            // The save prompt is only offered when the displayed control is a
                            // PPTUserControl; other controls go straight to the tab-close message
                            // below.
                            PPTUserControl cur_control = tab.cur_control as PPTUserControl;
                            if (cur_control != null)
                            {
                                //获取需要保存的文件
                                string cur_file_name = cur_control.Pres.Name;

                                //判断文档是否保存
                                MsoTriState tri_state = cur_control.Pres.Saved;
                                // A presentation PowerPoint already reports as saved closes
                                // without any prompt.
                                if (tri_state == MsoTriState.msoTrue)
                                {
                                    try
                                    {
                                        if (cur_control.Pres.Saved == MsoTriState.msoFalse)
                                        {
                                            cur_control.Pres.Saved = MsoTriState.msoTrue;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("保存文件出现异常：" + ex.Message, true);
                                    }
                                }
                                else
                                {
                                    // ShowDialog blocks until the prompt closes; C_type is read
                                    // only after that, so it holds the user's choice.
                                    ClosePromptWindow closePromptWindow = new ClosePromptWindow(cur_file_name, "請問是否要保存此份文件呢?")
                                    {
                                        Owner = this
                                    };
                                    closePromptWindow.ShowDialog();
                                    CloseStates closeStates = closePromptWindow.C_type;
                                    // Save goes through Save As, NO closes without saving, and any
                                    // other result cancels the window close and returns, keeping
                                    // the document open.
                                    if (closeStates == CloseStates.Save)
                                    {
                                        //保存文件
                                        try
                                        {
                                            //通知保存文件
                                            if (tab != null)
                                            {
                                                // RecordSaved comes before the dialog and
                                                // RecoverSaved comes after a successful SaveAs. If
                                                // the user cancels the dialog or SaveAs throws,
                                                // RecoverSaved is also called and the close is cancelled.
                                                tab.RecordSaved();
                                            }

                                            //提示保存文件另存为
                                            string file_path = cur_control.Pres.FullName;//获取文件的全路径
                                            // Takes the text after the last dot of the full path,
                                            // for example "C:\decks\lesson.pptx" gives "pptx"; a
                                            // path with no dot gives the whole path, because
                                            // LastIndexOf returns -1.
                                            string extension_file =
                                            file_path.Substring(file_path.LastIndexOf('.') + 1,
                                            file_path.Length - file_path.LastIndexOf('.') - 1);//获取文件扩展名

                                            SaveFileDialog sfd = new SaveFileDialog();//调用另存为对话框
                                            string fileName = "";//文件全路径
                                            sfd.Filter = "All files (*.*)|*.*";//文件类型
                                            sfd.FileName = cur_file_name;//保存的文件名
                                            sfd.DefaultExt = extension_file;//保存的扩展名
                                            sfd.AddExtension = true;//启用扩展名
                                            // An extension containing "pptx" selects filter index
                                            // 1; any other extension selects 2.
                                            if (extension_file.Contains("pptx"))
                                            {
                                                sfd.FilterIndex = 1;
                                            }
                                            else
                                            {
                                                sfd.FilterIndex = 2;
                                            }
                                            sfd.RestoreDirectory = true;//保存对话框是否记忆上次打开的目录

                                            // ShowDialog returns a nullable bool, so comparing
                                            // with true treats both false and null as a cancelled
                                            // dialog.
                                            if (sfd.ShowDialog() == true)//显示文件保存提示框
                                            {
                                                fileName = sfd.FileName.ToString();//fileName为文件路径
                                                string file_name =
                                                fileName.Substring(fileName.LastIndexOf('\\') + 1,
                                                fileName.Length - fileName.LastIndexOf('\\') - 1);//获取文件名称

                                                // Saves to the chosen path in PowerPoint's default
                                                // format; the third argument is SaveAs's
                                                // EmbedTrueTypeFonts flag, passed as msoFalse.
                                                cur_control.Pres.SaveAs(fileName, PowerPoint.PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoFalse);//执行保存操作

                                                // Blocks the UI thread for one second after SaveAs
                                                // before tab is told the save is finished.
                                                Thread.Sleep(1000);

                                                //通知保存完成
                                                if (tab != null)
                                                {
                                                    tab.RecoverSaved();
                                                }
                                            }
                                            else
                                            {
                                                // RecoverSaved is still called when the dialog is
                                                // cancelled, so each RecordSaved above is paired
                                                // with one RecoverSaved.
                                                try { if (tab != null) { tab.RecoverSaved(); } } catch { }
                                                e.Cancel = true;
                                                return;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            InfoLog.write("保存文件出现异常：" + ex.Message, true);
                                            try { if (tab != null) { tab.RecoverSaved(); } } catch { }
                                            e.Cancel = true;
                                            return;
                                        }
                                    }
                                    else if (closeStates != CloseStates.NO)
                                    {
                                        e.Cancel = true;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("关闭保存ppt文件出现异常：" + ex.Message, true);
                    }

                    // _cur_btn.Tag holds the guid given to that button in ParsingMessage, so tab
                    // can find the document to close.
                    if (_cur_btn != null)
                    {
                        tab.ParsingMessage("Message_Type_Close_Button",
                            _cur_btn.Tag.ToString(), "", true, false);
                    }

                    //取消任务栏隐藏
                    InfoLog.write("设置不关闭ppt软件,切换窗口至任务栏", true);
                    // Setting Cancel here means this branch never lets WPF close the window; it is
                    // either hidden or left open.
                    e.Cancel = true;

                    // Open controls left means only the current document was closed, so the window
                    // stays. With none left, App_ModeA records a safe exit and continues into
                    // teardown; other modes hide the window and reset close_flag so the window can
                    // be shown again later.
                    if (tab.list_Control.Count == 0)
                    {
                        if (ObvoTor.StaticVariableEnum.s_appstate_enum == ObvoTor.StaticVariableEnum.AppState.App_ModeA)
                        {
                            //写入是安全点击退出
                            DSUtil.StaticFunctionHelper.WriteIsSafeClose("PelleMex");
                        }
                        else
                        {
                            e.Cancel = true;
                            close_flag = false;
                            this.Visibility = Visibility.Hidden;
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }

                    InfoLog.write("窗口关闭流程--使用取消按钮--结束", true);
                }

                // The PowerPoint process id is read before teardown because tab.pptApp can no
                // longer be used once its COM object is released; it stays 0 if the read fails,
                // and no powerpnt process then matches in the kill loop below.
                uint ppt_pid = 0;
                try
                {
                    if (tab != null)
                    {
                        PowerPoint.Application app = tab.pptApp;
                        // GetWindowThreadProcessId returns the thread id and writes the owning
                        // process id into ppt_pid.
                        GetPptWindowProcessId((IntPtr)app.HWND, out ppt_pid);
                    }
                }
                catch
                {
                }

                // bClose starts true and is only ever assigned true, so the process kill below
                // runs whenever tab is not null.
                bool bClose = true;

                InfoLog.write("窗口关闭流程--关闭显示的PPT文件", true);
                try
                {
                    //在推出前先关闭显示的PPT文件，若不执行此操作，有用户在重新打开程序时系统提示PPT打开错误的BUG同时会遗留残余PPT文件进程
                    if (tab != null)
                    {
                        if (tab.pptApp != null)
                        {
                            try
                            {
                                // Looks for the first command bar whose trimmed, lowercased name
                                // is "comment", hides it, turns off adaptive menus, resets it, and
                                // stops searching.
                                foreach (Microsoft.Office.Core.CommandBar cb in tab.pptApp.CommandBars)
                                {
                                    string cb_name = cb.Name.ToString().ToLower().Trim();
                                    if (cb_name.Equals("comment"))
                                    {
                                        cb.Visible = false;
                                        cb.AdaptiveMenu = false;
                                        cb.Reset();
                                        break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                InfoLog.write("窗口关闭流程--关闭显示的PPT文件使用异常：" + ex.Message, true);
                            }

                            //移除监视器
                            try
                            {
                                // Failure to detach tab's events is ignored so the window and COM
                                // teardown still run.
                                tab.RemoveEvents();
                            }
                            catch
                            {

                            }

                            // Show command 0 hides PowerPoint's window.
                            ShowWindow((IntPtr)tab.pptApp.HWND, 0);//此状态不为Active状态

                            //将PPT窗口嵌入系统桌面句柄的下方--后续进行关闭
                            SetParent((IntPtr)tab.pptApp.HWND, GetDesktopWindow());

                            // Reads PowerPoint's current window style so the bits below are added
                            // to it rather than replacing it.
                            uint GWL_STYLEls = (uint)GetWindowLong((IntPtr)tab.pptApp.HWND, GWL_STYLE);

                            // Each line ORs fixed bits into the style, together with
                            // WS_EX_TOOLWINDOW; OR only adds bits, so the bits already set are
                            // kept and a constant used twice changes nothing the second time.
                            GWL_STYLEls |= 0x00040000u;
                            GWL_STYLEls |= 0x80880000u;
                            GWL_STYLEls |= 0x00040000u;
                            GWL_STYLEls |= 0x00000100u;
                            GWL_STYLEls |= 0x00C00000u;
                            GWL_STYLEls |= (uint)WS_EX_TOOLWINDOW;
                            GWL_STYLEls |= 0x00010000u;
                            GWL_STYLEls |= 0x00020000u;
                            // Writes the combined style back to PowerPoint's window through
                            // Win32APIS.
                            Win32APIS.SetWindowLong((IntPtr)tab.pptApp.HWND, GWL_STYLE, (int)GWL_STYLEls);

                            //强制垃圾回收
                            GC.Collect();

                            //释放对PowerPoint的共享引用
                            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(tab.pptApp.Presentations);

                            //强制退出PowerPoint应用进程
                            if (SendMessage(tab.pptApp.HWND, WM_CLOSE, 0, 0) == 0)
                            {
                                // bClose is already true; the WM_CLOSE result does not change
                                // whether the process is killed later.
                                bClose = true;
                            }

                            //强制退出PowerPoint应用进程
                            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(tab.pptApp);

                            //执行资源释放方法
                            tab.Dispose();

                            // SuppressFinalize stops this window's own finalizer from running;
                            // WaitForPendingFinalizers then blocks until finalizers queued by the
                            // earlier GC.Collect have finished.
                            GC.SuppressFinalize(this);
                            GC.WaitForPendingFinalizers();
                        }
                    }

                    InfoLog.write("窗口关闭流程--关闭显示的PPT文件--结束", true);
                }
                catch (Exception ex)
                {
                    // An exception during teardown still leaves bClose true, so the process kill
                    // below is still tried.
                    bClose = true;
                    InfoLog.write("窗口关闭流程--关闭显示的PPT文件--异常：" + ex.Message, true);
                }
                finally
                {
                    try
                    {
                        // The welcome window is closed only when the owner window, its m_welcome
                        // and isclose_welcome are all set.
                        if (OwnerWindow != null && OwnerWindow.m_welcome != null && isclose_welcome == true)
                        {
                            OwnerWindow.m_welcome.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("零时启动助手窗口关闭异常：" + ex.Message, true);
                    }

                    try
                    {
                        //捕获错误消息，点击关闭--直接关闭app
                        if (ObvoTor.StaticVariableEnum.s_appstate_enum == ObvoTor.StaticVariableEnum.AppState.App_ModeA)
                        {
                            // This sits in finally, so App_ModeA shuts the application down
                            // whether or not the PowerPoint teardown threw.
                            System.Windows.Application.Current.Shutdown();
                        }

                        InfoLog.write("关闭窗口", true);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("窗口关闭异常：" + ex.Message, true);
                    }
                }

                try
                {
                    // Pumps pending dispatcher work, such as the Shutdown request, before the
                    // process kill.
                    DispatcherHelper.DoEvents();

                    InfoLog.write("Events.DoEvents--成功", true);
                }
                catch (Exception ex)
                {
                    InfoLog.write("Events.DoEvents--异常：" + ex.Message, true);
                }

                try
                {
                    if (tab != null)
                    {
                        //强制结束ppt进程--关闭1.0证明之前只是隐藏、没有关闭
                        if (bClose || tab.open_close_flag == true)
                        {
                            // Kills only a process whose lowercased name contains "powerpnt" and
                            // whose id equals the id captured above, so other PowerPoint instances
                            // are left running.
                            Process[] Objprocess = Process.GetProcesses();
                            for (int n = 0; n < Objprocess.Length; n++)
                            {
                                if (Objprocess[n].ProcessName.ToLower().Contains("powerpnt") && Objprocess[n].Id == (int)ppt_pid)
                                {
                                    InfoLog.write("关闭ppt进程", true);

                                    //利用ID关闭
                                    Objprocess[n].Kill();

                                    // open_close_flag is cleared after the kill, and the loop ends
                                    // after the first match whether or not that assignment throws.
                                    try
                                    {
                                        tab.open_close_flag = false;

                                        break;
                                    }
                                    catch
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    InfoLog.write("窗口关闭流程--关闭显示的PPT文件--强制关闭PPT", true);
                }
                catch (Exception ex)
                {
                    InfoLog.write("窗口关闭流程--关闭显示的PPT文件--强制关闭PPT--异常：" + ex.Message, true);
                }

                InfoLog.write("窗口关闭流程--结束", true);
            }
            catch (Exception ex)
            {
                InfoLog.write("窗口关闭流程--异常：" + ex.Message, true);
            }

            // Written after the outer catch, so this log entry appears on every path through the
            // handler that does not return early.
            InfoLog.write("最后的窗口关闭 - 关闭错误提示框", true);
        }

        #endregion

        /// <summary>
        /// Binds user32's GetWindowThreadProcessId under another name; it returns the thread id and
        /// fills processId with the owning process id.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        private static extern uint GetPptWindowProcessId(IntPtr hWnd, out uint processId);

        /// <summary>
        /// 退出app--
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClosePPTAPPDelegate()
        {
            // Queued on the dispatcher at Normal priority, so the body runs later on the UI
            // thread, not inside the caller.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                InfoLog.write("主app监听关闭ppt后退出", true);

                uint ppt_pid = 0;
                try
                {
                    // The process id is read before the COM releases below, since the HWND cannot
                    // be read once pptApp is released.
                    GetPptWindowProcessId((IntPtr)tab.pptApp.HWND, out ppt_pid);
                }
                catch
                {
                }

                try
                {
                    // The loop ends when tab is null, when WM_CLOSE returns 0, or when pptApp
                    // reads as null. Once the runtime wrapper is fully released, the next HWND
                    // read throws and the catch ends the loop.
                    while (true)
                    {
                        if (tab == null)
                        {
                            break;
                        }

                        int errorCode = SendMessage(tab.pptApp.HWND, WM_CLOSE, 0, 0);
                        if (errorCode == 0)
                        {//如果成功

                            break;
                        }

                        System.Runtime.InteropServices.Marshal.Release(Marshal.GetIUnknownForObject(tab.pptApp));
                        Marshal.ReleaseComObject(tab.pptApp);

                        if (tab.pptApp == null)
                        {
                            break;
                        }
                    }

                    InfoLog.write("退出强制清空ppt进程的循环", true);
                }
                catch (Exception ex)
                {
                    InfoLog.write("监听关闭ppt后退出--出现异常：" + ex.Message, true);
                }
                finally
                {
                    // pptApp is set to null in finally, so tab never keeps the released COM
                    // object, even after an exception.
                    tab.pptApp = null;
                }

                InfoLog.write("主app监听关闭ppt后退出--退出成功", true);

                // Kills the "powerpnt" process that owns this window's PowerPoint window, when its
                // id was found.
                System.Diagnostics.Process[] Objprocess = System.Diagnostics.Process.GetProcesses();
                // Unlike Window_Closing, this loop does not break and kills every process that
                // matches the name and id tests.
                for (int n = 0; n < Objprocess.Length; n++)
                {
                    if (Objprocess[n].ProcessName.ToLower().Contains("powerpnt") && Objprocess[n].Id == (int)ppt_pid)
                    {
                        InfoLog.write("关闭ppt进程，进程名为：" + Objprocess[n].ProcessName, true);

                        //利用ID关闭
                        Objprocess[n].Kill();
                    }
                }
            }));
        }

        #region 底栏

        /// <summary>
        /// Updates the bottom row of tab buttons from a message type: AddButton, ClickButton,
        /// changeName or CloseButton, matched by prefix. _spanel holds the buttons in the same
        /// order as list_btn, followed by one DSAddButton last, so a list index is also a child
        /// index. The selected button gets c_btn_color and imageBrush_select, and the button losing
        /// selection gets n_btn_color and imageBrush. Button widths are recalculated afterwards on
        /// every call, even when the type matches no branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ParsingMessage(string type, string _guid, RalvaRia.Enumeration.ControlType btn_type)
        {
            try
            {
                // The DSAddButton is removed from the end, the new tab button is appended, and a
                // fresh DSAddButton is appended again, so the add button stays last.
                if (type.StartsWith("AddButton"))
                {
                    //移除原先的添加物件
                    _spanel.Children.RemoveAt(_spanel.Children.Count - 1);
                    //初始化一个按钮
                    PelleMex.DSPLMain.DSButtonItem btn1 = new PelleMex.DSPLMain.DSButtonItem();
                    // The guid goes on both the close button's Tag and the item's Tag; ClickButton
                    // and CloseButton match on the first, and changeName and Close_btn_Click's
                    // guid lookup on the second.
                    btn1.close_btn.Tag = _guid.ToString();
                    if (_cur_btn != null)
                    {
                        _cur_btn.lab1.Foreground = new SolidColorBrush(n_btn_color);
                        _cur_btn.gd1.Background = imageBrush;
                    }
                    btn1.lab1.Foreground = new SolidColorBrush(c_btn_color);
                    btn1.gd1.Background = imageBrush_select;
                    btn1.Tag = _guid;
                    // Close_btn_Click closes this document and Btn1_Click selects it; both come
                    // from the same button item.
                    btn1.close_btn.Click += Close_btn_Click;
                    btn1.MyButtonClick += Btn1_Click;
                    btn1.ControlType = btn_type;
                    _spanel.Children.Add(btn1);
                    tab.cur_buttonitem = btn1;
                    list_btn.Add(btn1);
                    _cur_btn = btn1;

                    PelleMex.DSPLMain.DSAddButton btn2 = new PelleMex.DSPLMain.DSAddButton();
                    btn2.btn_add.Click += Btn1_Click1;
                    _spanel.Children.Add(btn2);
                }
                else if (type.StartsWith("ClickButton,"))
                {
                    //点击按钮
                    foreach (PelleMex.DSPLMain.DSButtonItem item in list_btn)
                    {
                        // Only the first button with a matching guid is selected; with no match
                        // nothing changes.
                        if (item.close_btn.Tag.Equals(_guid))
                        {
                            if (_cur_btn != null)
                            {
                                _cur_btn.lab1.Foreground = new SolidColorBrush(n_btn_color);
                                _cur_btn.gd1.Background = imageBrush;
                            }
                            item.lab1.Foreground = new SolidColorBrush(c_btn_color);
                            item.gd1.Background = imageBrush_select;
                            _cur_btn = item;
                            tab.cur_buttonitem = item;
                            break;
                        }
                    }
                }
                else if (type.StartsWith("changeName"))
                {
                    //修改按钮名
                    string name = type.Split(',')[1].ToString();
                    foreach (PelleMex.DSPLMain.DSButtonItem item in list_btn)
                    {
                        if (item.Tag.Equals(_guid))
                        {
                            if (_cur_btn != null)
                            {
                                _cur_btn.lab1.Foreground = new SolidColorBrush(n_btn_color);
                                _cur_btn.gd1.Background = imageBrush;
                            }
                            _cur_btn = item;
                            tab.cur_buttonitem = item;
                            item.lab1.Foreground = new SolidColorBrush(c_btn_color);
                            item.gd1.Background = imageBrush_select;
                            item.lab1.Content = name;
                            break;
                        }
                    }
                }
                else if (type.StartsWith("CloseButton"))
                {
                    // index starts at 0, so when no close button Tag matches, the first button is
                    // removed.
                    int index = 0;
                    //移除按钮
                    foreach (PelleMex.DSPLMain.DSButtonItem item in list_btn)
                    {
                        if (item.close_btn.Tag.Equals(_guid))
                        {
                            index = list_btn.IndexOf(item);
                            break;
                        }
                    }
                    // Removing the same index from list_btn and _spanel keeps the two in step,
                    // since the add button follows all tab buttons.
                    list_btn.RemoveAt(index);
                    _spanel.Children.RemoveAt(index);
                    // If _cur_btn is still in the list after the removal it stays selected;
                    // otherwise the last remaining button becomes selected.
                    int index_cb = list_btn.Count - 1;
                    //修改按钮选中状态 
                    foreach (PelleMex.DSPLMain.DSButtonItem item in list_btn)
                    {
                        if (item == _cur_btn)
                        {
                            index_cb = list_btn.IndexOf(item);
                            break;
                        }
                    }
                    // With no buttons left nothing is selected and _cur_btn is left as it was.
                    if (list_btn.Count > 0)
                    {
                        PelleMex.DSPLMain.DSButtonItem btn_cur = list_btn[index_cb];
                        _cur_btn = btn_cur;
                        btn_cur.lab1.Foreground = new SolidColorBrush(c_btn_color);
                        btn_cur.gd1.Background = imageBrush_select;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PPT准备课程修改:" + ex.Message, true);
            }
            // Layout is updated first so _grid_item.ActualWidth reflects the current row before
            // widths are calculated.
            this.UpdateLayout();

            try
            {
                //重新计算按钮宽度
                double btn_width = (_grid_item.ActualWidth - 35) / (_spanel.Children.Count - 1);
                if ((200 * (_spanel.Children.Count - 1) + 33) > _grid_item.ActualWidth)
                {
                    foreach (System.Windows.Controls.UserControl uc in _spanel.Children)
                    {
                        if (uc is PelleMex.DSPLMain.DSButtonItem)
                        {
                            uc.Width = btn_width;
                        }
                    }
                }
                else//重置至200
                {
                    foreach (System.Windows.Controls.UserControl uc in _spanel.Children)
                    {
                        if (uc is PelleMex.DSPLMain.DSButtonItem)
                        {
                            uc.Width = 200;
                        }
                    }
                }
                this.UpdateLayout();
                _spanel.UpdateLayout();
                _grid_item.UpdateLayout();
            }
            catch (Exception ex)
            {
                InfoLog.write("修改ppt底部按钮宽度异常：" + ex.Message, true);
            }
        }

        #endregion

        #region 左侧菜单按钮

        /// <summary>
        /// 选中按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Btn1_Click(object sender, RoutedEventArgs e)
        {
            // Selects the clicked tab button, then tells tab to show its document, unless
            // PowerPoint is no longer reachable.
            try
            {
                //切换动态库窗口显示状态
                if (_cur_btn != null)
                {
                    _cur_btn.lab1.Foreground = new SolidColorBrush(n_btn_color);
                    _cur_btn.gd1.Background = imageBrush;
                }
                // sender is the DSButtonItem raising MyButtonClick, since this handler is attached
                // to that event in ParsingMessage.
                PelleMex.DSPLMain.DSButtonItem item = sender as PelleMex.DSPLMain.DSButtonItem;
                item.lab1.Foreground = new SolidColorBrush(c_btn_color);
                item.gd1.Background = imageBrush_select;
                _cur_btn = item;
                tab.cur_buttonitem = item;

                try
                {
                    // Reading HWND is a liveness check: if PowerPoint has gone, the COM call
                    // throws and pptApp is set to null.
                    if (tab.pptApp != null)
                    {
                        IntPtr HWND_ = (IntPtr)tab.pptApp.HWND;
                    }
                }
                catch
                {
                    tab.pptApp = null;
                }

                // With no PowerPoint the button is still shown as selected, but no message is sent
                // to tab.
                if (tab.pptApp == null)
                {
                    return;
                }

                // The message type carries the button's control type after a comma, and the guid
                // comes from the item's Tag.
                tab.ParsingMessage("ClickButton," + item.ControlType, item.Tag.ToString(), "", true, false);
            }
            catch (Exception ex)
            {
                InfoLog.write("PelleMex--选中按钮事件--出现异常：" + ex.Message, true);
            }
        }
        #endregion

        #region 关闭PPT软件

        /// <summary>
        /// 关闭窗口判断ppt是否存在 不存在则关闭窗口
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckPptAppIsLive()
        {
            // Returns true while PowerPoint answers a HWND read. Otherwise it starts
            // DSPowerPointLauncher.exe from SystemConfigInfo.s_Path, passing this program's path,
            // closes the window and ends the process.
            try
            {
                if (tab.pptApp != null)
                {
                    IntPtr HWND_ = (IntPtr)tab.pptApp.HWND;
                }
            }
            catch (Exception ex)
            {
                tab.pptApp = null;
                InfoLog.write("PelleMex--关闭窗口判断ppt是否存在 不存在则关闭窗口--出现异常： " + ex.Message, true);
            }
            if (tab.pptApp == null)//此版本退出app
            {
                try
                {
                    // close_flag is set before Close() so Window_Closing skips the save prompt and
                    // goes straight to teardown.
                    close_flag = true;
                    //进程启动信息类
                    ProcessStartInfo startInfo = new ProcessStartInfo(SystemConfigInfo.s_Path + "\\DSPowerPointLauncher.exe");
                    startInfo.Arguments = System.Windows.Forms.Application.ExecutablePath;
                    Process.Start(startInfo);

                    // Close() runs Window_Closing synchronously before the process exit below.
                    Close();
                }
                catch (Exception ex)
                {
                    InfoLog.write("PelleMex--关闭窗口判断ppt是否存在 不存在则关闭窗口--出现异常： " + ex.Message, true);
                }
                finally
                {
                    // Environment.Exit in finally ends the process even if starting the launcher
                    // or closing the window threw.
                    System.Environment.Exit(0);
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// 点击X关闭PPT  先暂停るPPT  同时关闭窗口
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Close_btn_Click(object sender, RoutedEventArgs e)
        {
            //获取tag值
            string _guid = (sender as Button).Tag.ToString();

            // Closes the document behind the clicked tab's close button, offering to save it
            // first, then resizes the tab buttons. finally decides whether the window closes or is
            // hidden once no documents remain. finally runs on every return below, including the
            // early ones.
            try
            {
                //判断app进程是否存在
                if (!CheckPptAppIsLive())
                {
                    return;
                }

                if (tab.cur_control == null)//判断是否存在正在显示的Control
                {
                    return;
                }
                PPTUserControl cur_control = tab.cur_control as PPTUserControl;

                //根据btn正在操作的livecontrol
                try
                {
                    // The control whose Guid matches the button's tag is closed; if none matches,
                    // the currently displayed control is used.
                    foreach (System.Windows.Controls.UserControl user in tab.list_Control)
                    {
                        PPTUserControl item = user as PPTUserControl;
                        if (item.Guid.Equals(_guid))
                        {
                            cur_control = item;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("PelleMex--Close_btn--获取按钮讯息异常：" + ex.Message, true);
                }

                //获取当前要关闭文件名
                string cur_file_name = cur_control.Pres.Name;

                // Same three-way handling as on window close. An already-saved file closes
                // directly, NO or a completed Save closes after the prompt, and any other result
                // returns and keeps the tab.
                if (cur_control.Pres.Saved == MsoTriState.msoTrue)
                {
                    try
                    {
                        if (cur_control.Pres.Saved == MsoTriState.msoFalse)
                        {
                            cur_control.Pres.Saved = MsoTriState.msoTrue;
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("PelleMex--未保存--当前要关闭的文件--关闭时出现异常：" + ex.Message, true);
                    }

                    // tab removes the document for this guid; the window's own button row is
                    // resized afterwards.
                    tab.ParsingMessage("Message_Type_Close_Button", _guid.ToString(),
                        "", true, false);
                }
                else
                {
                    //判断文档是否保存   
                    //提示保存
                    ClosePromptWindow closePromptWindow = new ClosePromptWindow(cur_file_name, "請問是否要保存此份文件呢?")
                    {
                        Owner = this
                    };
                    closePromptWindow.ShowDialog();
                    CloseStates closeStates = closePromptWindow.C_type;
                    // Save follows the same RecordSaved, Save As, RecoverSaved sequence as in
                    // Window_Closing; a cancelled dialog or a failed save returns with the tab
                    // kept open.
                    if (closeStates == CloseStates.Save)//保存
                    {
                        //保存文件
                        try
                        {
                            //通知保存文件
                            if (tab != null)
                            {
                                tab.RecordSaved();
                            }

                            //提示保存文件另存为
                            string file_path = cur_control.Pres.FullName;//获取文件的全路径
                            string extension_file =
                            file_path.Substring(file_path.LastIndexOf('.') + 1,
                            file_path.Length - file_path.LastIndexOf('.') - 1);//获取文件扩展名

                            SaveFileDialog sfd = new SaveFileDialog();//调用另存为对话框
                            string fileName = "";//文件全路径
                            sfd.Filter = "All files (*.*)|*.*";//文件类型
                            sfd.FileName = cur_file_name;//保存的文件名
                            sfd.DefaultExt = extension_file;//保存的扩展名
                            sfd.AddExtension = true;//启用扩展名
                            if (extension_file.Contains("pptx"))
                            {
                                sfd.FilterIndex = 1;
                            }
                            else
                            {
                                sfd.FilterIndex = 2;
                            }
                            sfd.RestoreDirectory = true;//保存对话框是否记忆上次打开的目录

                            // ShowDialog returns a nullable bool, so only an explicit true saves.
                            if (sfd.ShowDialog() == true)//显示文件保存提示框
                            {
                                fileName = sfd.FileName.ToString();//fileName为文件路径
                                string file_name =
                                fileName.Substring(fileName.LastIndexOf('\\') + 1,
                                fileName.Length - fileName.LastIndexOf('\\') - 1);//获取文件名称

                                // SaveAs writes to the chosen path in the default format without
                                // embedding TrueType fonts.
                                cur_control.Pres.SaveAs(fileName, PowerPoint.PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoFalse);//执行保存操作

                                Thread.Sleep(1000);

                                //通知保存完成
                                if (tab != null)
                                {
                                    tab.RecoverSaved();
                                }
                            }
                            else
                            {
                                // RecoverSaved is paired with the RecordSaved call above even when
                                // the user cancels.
                                if (tab != null)
                                {
                                    tab.RecoverSaved();
                                }
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("PelleMex--保存文件出现异常：" + ex.Message, true);
                            if (tab != null)
                            {
                                tab.RecoverSaved();
                            }
                            return;
                        }

                        tab.ParsingMessage("Message_Type_Close_Button", _guid.ToString(),
                        "", true, false);
                    }
                    else if (closeStates == CloseStates.NO)//不保存
                    {
                        // NO closes the document without saving.
                        tab.ParsingMessage("Message_Type_Close_Button", _guid.ToString(),
                        "", true, false);
                    }
                    else
                    {
                        return;
                    }
                }

                //重新计算按钮宽度
                double btn_width = (_grid_item.ActualWidth - 35) / (_spanel.Children.Count - 1);
                if ((200 * (_spanel.Children.Count - 1) + 33) > _grid_item.ActualWidth)
                {
                    foreach (System.Windows.Controls.UserControl uc in _spanel.Children)
                    {
                        if (uc is PelleMex.DSPLMain.DSButtonItem)
                        {
                            uc.Width = btn_width;
                        }
                    }
                }
                else
                {
                    foreach (System.Windows.Controls.UserControl uc in _spanel.Children)
                    {
                        if (uc is PelleMex.DSPLMain.DSButtonItem)
                        {
                            uc.Width = 200;
                        }
                    }
                }
                return;
            }
            catch (Exception outE)
            {
                InfoLog.write("PelleMex--Close按钮--出现异常：" + outE.Message, true);

                try
                {
                    // "Message_Type_Close_Button" matches none of the prefixes ParsingMessage
                    // tests, so this call only re-runs that method's layout and width pass.
                    ParsingMessage("Message_Type_Close_Button", _guid, Enumeration.ControlType.PPT);
                }
                catch
                {

                }

                return;
            }
            finally
            {
                //判断是否关闭
                if (tab.list_Control.Count == 0)
                {
                    if (ObvoTor.StaticVariableEnum.s_appstate_enum == ObvoTor.StaticVariableEnum.AppState.App_ModeA)
                    {
                        //写入是安全点击退出
                        DSUtil.StaticFunctionHelper.WriteIsSafeClose("PelleMex");
                        // close_flag must be set before this.Close(), because Window_Closing reads
                        // it to choose the teardown path.
                        close_flag = true;
                        this.Close();
                    }
                    else
                    {
                        // close_flag is reset so that a later close of the hidden window offers
                        // the save prompt again.
                        close_flag = false;
                        this.Visibility = Visibility.Hidden;
                    }
                }

                //重置UI
                _grid_item.UpdateLayout();
                // The grid, the row and the window are updated in that order, so the new button
                // widths take effect at once.
                _spanel.UpdateLayout();
                this.UpdateLayout();
            }
        }
    }
}
