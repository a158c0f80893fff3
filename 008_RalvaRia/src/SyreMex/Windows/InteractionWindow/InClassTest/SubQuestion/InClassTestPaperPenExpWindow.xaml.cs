/*
 * Runs the maximized explanation screen for a sub-question. The close button asks for confirmation
 * and then ends the explanation, which EndAllAnswer_SubExplain also does without asking. Ending
 * clears the answer panel, clears the main window's current function, resets the sub-question
 * window with true and raises ClickQuestion(3). The return button clears the panel and forces a
 * layout pass. It then resets the sub-question window with false and shows it again. Closing is
 * always cancelled, so the window is only ever hidden and reused.
 */
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObteRix;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>
    /// InClassTestPaperPenExpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InClassTestPaperPenExpWindow : Window
    {

        public InClassTestPaperPenExpWindow()
        {
            InitializeComponent();
            WindowState = WindowState.Maximized;
            try
            {
                // If the icon cannot be loaded, the error is ignored and the window keeps its
                // default icon.
                this.Icon = new BitmapImage(new Uri(DSUtil.StaticFunctionHelper.s_Teaching_ICon));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWindow()
        {
            this.Hide();
        }

        private void M_closebtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DsConfirmWindow w = new DsConfirmWindow($@"是否要结束讲解？", $@"询问", "");
                // Registers the confirmation dialog as the current alert window in the shared
                // window manager before showing it.
                ManageWindows.m_staticmanagewindows.m_alertwindow = w;
                w.ShowDialog();
                if (w.Sure)
                {
                    m_WarpPanel.Children.Clear();
                    m_adminscrollviewer.ScrollToTop();

                    ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                    this.Hide();
                    ManageWindows.m_staticmanagewindows.m_subquestionWindow.ResetFormData(true);
                    ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(3);
                }
                // The dialog is closed whether or not the user confirmed.
                w.Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("InClassTestSubAnswerWindow.M_closebtn_Click Message:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 只结束讲解
        /// </summary>
        public void EndAllAnswer_SubExplain()
        {
            // Runs the same steps as a confirmed close button click, but without asking the user.
            try
            {
                m_WarpPanel.Children.Clear();
                m_adminscrollviewer.ScrollToTop();

                ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
                this.Hide();
                ManageWindows.m_staticmanagewindows.m_subquestionWindow.ResetFormData(true);
                ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickQuestion(3);
            }
            catch (Exception ex)
            {
                InfoLog.write("InClassTestSubAnswerWindow.EndAllAnswer_SubExplain Message:" + ex.Message, true);
            }
           
        }


        private void M_returnbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_WarpPanel.Children.Clear();
                m_adminscrollviewer.ScrollToTop();
                // Remeasures the emptied panel and the window, then lets queued dispatcher work
                // run before the sub-question window is shown.
                m_WarpPanel.InvalidateMeasure();
                m_WarpPanel.UpdateLayout();
                this.InvalidateMeasure();
                this.UpdateLayout();
                DoEvents();
                // Passes false here, while both paths that end the explanation pass true.
                ManageWindows.m_staticmanagewindows.m_subquestionWindow.ResetFormData(false);
                ManageWindows.m_staticmanagewindows.m_subquestionWindow.Show();
                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("InClassTestSubAnswerWindow.M_returnbtn_Click Message:" + ex.Message, true);
            }
        }


        /// <summary>
        /// Pumps the calling thread's dispatcher queue so pending layout and render work can finish
        /// before the method returns.
        /// </summary>
        public void DoEvents()
        {
            try
            {
                DispatcherFrame frame = new DispatcherFrame();
                // ExitFrames is queued at Background priority. Work of higher priority already in
                // the queue runs first, and then the callback ends the nested loop.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                try
                {
                    // Runs a nested message loop until ExitFrames sets Continue to false. If
                    // PushFrame throws InvalidOperationException, the error is ignored and the
                    // method returns without pumping.
                    Dispatcher.PushFrame(frame);
                }
                catch (InvalidOperationException)
                {
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("StaticFunctionHelper.DoEvents Message:" + ex.Message, true);
            }
        }

        private object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            // Returns null only because DispatcherOperationCallback has to return an object.
            return null;
        }


        private void M_lookBoardBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reuses the sub-question window's button handler, passing null as both sender and
                // event arguments.
                ManageWindows.m_staticmanagewindows.m_subquestionWindow.OnClick_ShowQuestionBtn(null, null);
            }
            catch (Exception ex)
            {
                InfoLog.write("InClassTestSubQuestionWindow.M_lookBoardBtn_Click Message:" + ex.Message, true);
            }

        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Cancels every close request, so the window stays alive and can be shown again.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                InfoLog.write("Window_Closing Message:" + ex.Message, true);
            }
        }
    }
}
