/*
 * Hosts a paper-and-pen class experience panel that the user leaves either by returning to the
 * home page or by ending the class. Both exits empty m_WarpPanel, scroll it to the top and hide
 * the window rather than close it, since Window_Closing cancels every close request, so the one
 * instance can be shown again. Ending the class first asks for confirmation through a modal
 * dialog, then resets the main window, the sub-question window, the classroom permissions and the
 * stored MQTT restore messages. Most handlers log exceptions through InfoLog instead of rethrowing
 * them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.ObteRix;
using System;
using System.Windows;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.PaperPenClass
{
    /// <summary>
    /// PaperPenClassExpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PaperPenClassExpWindow : Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PaperPenClassExpWindow()
        {
            InitializeComponent();
            // The window always opens maximized.
            WindowState = WindowState.Maximized;

            try
            {
                // If the icon URI cannot be loaded, the error is swallowed and the window keeps
                // its default icon.
                Icon = new BitmapImage(new Uri(StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideWindow()
        {
            // Hiding keeps the instance and its state alive for the next show.
            this.Hide();
        }

        /// <summary>
        /// 结束班级体验
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_closebtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //弹出确认框
                DsConfirmWindow alertwindow = new DsConfirmWindow(StrResourceManageHelper.GetString(StrResource.QueDingJieShuBanJi), StrResourceManageHelper.GetString(StrResource.TiShi), "");
                // The dialog is recorded on the shared ManageWindows instance before ShowDialog,
                // which blocks until the user dismisses it.
                ManageWindows.m_staticmanagewindows.m_alertwindow = alertwindow;
                alertwindow.ShowDialog();
                // Only a confirmed dialog ends the class; otherwise the panel and window stay as
                // they are.
                if (alertwindow.Sure == true)
                {
                    //清除面板内容
                    m_WarpPanel.Children.Clear();
                    //滚动到顶部
                    m_adminscrollviewer.ScrollToTop();

                    ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                    this.Hide();

                    // The sub-question window is reset after this window is hidden, so the next
                    // scene starts from clean form data.
                    ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.ResetFormData(true);// 切换场景时，重置数据..
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(3);// 调用课堂的切换师生权限功能..
                    MQTTTool.m_staticmqtttool.ClearRestoreMessage();//清空所有还原需要的命令...
                }
                // The dialog is closed on both the confirm and cancel paths.
                alertwindow.Close();//关闭弹出框

            }
            catch (Exception ex)
            {
                InfoLog.write("PaperPenClassExpWindow.M_closebtn_Click:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 返回体验首页
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_returnbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //清除面板内容
                m_WarpPanel.Children.Clear();
                //滚动到顶部
                m_adminscrollviewer.ScrollToTop();

                // Forcing measure and layout synchronously makes the emptied panel's layout
                // current before the window is hidden.
                m_WarpPanel.InvalidateMeasure();
                m_WarpPanel.UpdateLayout();
                this.InvalidateMeasure();
                this.UpdateLayout();

                // Lets pending dispatcher work run so the cleared state is processed before Hide.
                DoEvents();

                this.Hide();

            }
            catch (Exception ex)
            {
                InfoLog.write("PaperPenClassExpWindow.M_returnbtn_Click:" + ex.Message, true);
            }
        }

        /// <summary>
        /// DoEvents函数 相当于VB.Net中的DoEvents
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoEvents()
        {
            try
            {
                // ExitFrames is queued at Background priority, so every queued item of higher
                // priority runs inside the nested frame before the frame is told to stop.
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                try
                {
                    // PushFrame runs a nested message loop until ExitFrames sets Continue to
                    // false; an InvalidOperationException, raised when nested loops are not
                    // allowed, is ignored.
                    Dispatcher.PushFrame(frame);
                }
                catch (InvalidOperationException)
                {
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("PaperPenClassExpWindow.DoEvents:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Setting Continue to false makes the pending PushFrame in DoEvents return; the return
        /// value is not used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;

            return null;
        }

        #region 事件处理区

        /// <summary>
        /// “查看看板试卷”按钮的单击事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void M_lookBoardBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sub-question window's button handler is reused with null sender and
                // arguments.
                ManageWindows.m_staticmanagewindows.m_PaperPenClassSubQuestionWindow.OnClick_ShowQuestionBtn(null, null);
            }
            catch (Exception ex)
            {
                InfoLog.write("PaperPenClassExpWindow.M_lookBoardBtn_Click:" + ex.Message, true);
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Every close attempt is cancelled, so the window is only ever hidden.
                e.Cancel = true;//取消关闭..
            }
            catch (Exception ex)
            {
                InfoLog.write("PaperPenClassExpWindow.M_returnbtn_Click:" + ex.Message, true);
            }
        }
    }
}
