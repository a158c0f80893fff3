/*
 * Lets the user pick one of three background choices and a retention period for annotation files,
 * and writes each choice into the shared SysInfoData instance. A background pick clears every
 * selection border and shows the chosen one. It then stores the choice's zero-based index and,
 * when ManageWindows holds a main window, passes the index plus one to that window's
 * ChangeBackGround. SetSelectBackground replays a stored index through the same handlers, and
 * SetSelectDeleteDays mirrors a stored day count onto the radio buttons. Closing is cancelled and
 * the close button only hides the window, so the same instance is kept and shown again.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObteRix;
using System;
using System.Windows;
using System.Windows.Input;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// ChangeBackGround.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeBackGround : Window
    {
        public ChangeBackGround()
        {
            InitializeComponent();
        }
        #region 选择背景颜色
        /// <summary>
        /// 默认选择
        /// </summary>
        private void SelectWhite(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UnSelectAll();
                this.Bor_Selected.Visibility = Visibility.Visible;
                // UnSelectAll has just made Bor_UnSelected visible, and only the default choice
                // hides it again; the green and blue choices leave it shown.
                this.Bor_UnSelected.Visibility = Visibility.Hidden;
                // The stored setting is zero-based but the main window takes a one-based value, so
                // storing 0 here goes with ChangeBackGround(1).
                SysInfoData.m_staticsysinfodata.m_SelectBackgroud = 0;
                // When no main window is registered yet, only this window's markers and the stored
                // value change.
                if(ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.ChangeBackGround(1);
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("选择皮肤白 失败：" + ex.Message + " Info:" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 黑板绿
        /// </summary>
        private void SelectGreen(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UnSelectAll();
                this.Bor_Selected1.Visibility = Visibility.Visible;
                // Index 1 is stored and the main window receives 2.
                SysInfoData.m_staticsysinfodata.m_SelectBackgroud = 1;
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.ChangeBackGround(2);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("选择皮肤绿 失败：" + ex.Message + " Info:" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 深蓝
        /// </summary>
        private void SelectBlack(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UnSelectAll();
                this.Bor_Selected2.Visibility = Visibility.Visible;
                // Index 2 is stored and the main window receives 3.
                SysInfoData.m_staticsysinfodata.m_SelectBackgroud = 2;
                if (ManageWindows.m_staticmanagewindows.m_mainwindow != null)
                {
                    ManageWindows.m_staticmanagewindows.m_mainwindow.ChangeBackGround(3);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("选择皮肤黑 失败：" + ex.Message + " Info:" + ex.StackTrace, true);
            }
        }
        /// <summary>
        /// 隐藏掉所有
        /// </summary>
        private void UnSelectAll()
        {
            // Every selected border is hidden and the unselected marker shown, so each Select
            // handler starts from a blank state before showing its own border.
            this.Bor_UnSelected.Visibility = Visibility.Visible;
            this.Bor_Selected.Visibility = Visibility.Hidden;
            this.Bor_Selected1.Visibility = Visibility.Hidden;
            this.Bor_Selected2.Visibility = Visibility.Hidden;
        }

        #endregion

        #region 关闭按钮
        private void OnClick_Closebtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hiding keeps the instance usable for later display, since OnWindowClosing blocks
                // a real close.
                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("关闭窗口 失败：" + ex.Message + " Info:" + ex.StackTrace, true);
            }
        }
        #endregion

        #region Window事件处理
        /// <summary>
        /// 窗口关闭事件 (拦截掉)
        /// </summary>
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling every close request keeps the window object alive; callers hide it
            // through HideWindow or the close button instead.
            e.Cancel = true;
        }
        #endregion

        #region 对外提供隐藏
        /// <summary>
        /// 隐藏
        /// </summary>
        public void HideWindow()
        {
            try
            {
                this.Hide();
            }
            catch (Exception ex)
            {
                InfoLog.write("隐藏窗口 失败：" + ex.Message + " Info:" + ex.StackTrace, true);
            }
        }
        #endregion

        #region 设置初始化
        public void Reset()
        {
            // Only the visual markers are cleared; the stored m_SelectBackgroud keeps its value.
            UnSelectAll();
        }
        #endregion

        #region 标题栏鼠标按下事件
        /// <summary>
        /// 标题栏鼠标按下
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove needs the left button held down, and the maximized check stops a
                // full-screen window from being dragged.
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                {
                    this.DragMove();
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("拖动窗口 失败：" + ex.Message + " Info:" + ex.StackTrace, true);
            }
        }
        #endregion

        #region 设置选择背景颜色
        public void SetSelectBackground(int index)
        {
            try
            {
                // The Select handlers use neither sender nor event args, so null is passed for
                // both; an index other than 0, 1 or 2 changes nothing and leaves the previous
                // selection shown.
                switch (index)
                {
                    case 0:
                        SelectWhite(null, null);
                        break;
                    case 1:
                        SelectGreen(null, null);
                        break;
                    case 2:
                        SelectBlack(null, null);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("选择皮肤白 失败：" + ex.Message + " Info:" + ex.StackTrace, true);
            }
        }
        #endregion

        #region 设置批注文件保存时长
        //设置保存时长
        public void SetSelectDeleteDays(int deleteday)
        {
            try
            {
                // All three buttons are cleared first, so a day count other than 7, 10 or 30
                // leaves none checked.
                this.sevenDay.IsChecked = false;
                this.tenDay.IsChecked = false;
                this.thirdtyDay.IsChecked = false;
                switch (deleteday)
                {
                    case 7:
                        sevenDay.IsChecked = true;
                        break;

                    case 10:
                        tenDay.IsChecked = true;
                        break;

                    case 30:
                        thirdtyDay.IsChecked = true;
                        break;

                    default:
                        break;
                }
            }

            catch (Exception ex)
            {
                InfoLog.write("选择批注保存时段 失败：" + ex.Message + " Info:" + ex.StackTrace, true);
            }
        }

        private void RadioBtn_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each button's Tag holds its day count; for example, a Tag of "30" stores 30. A
                // missing or non-numeric Tag throws, and the exception is logged while the
                // previous setting stays as it was.
                int repeatNumber = int.Parse((((System.Windows.Controls.RadioButton)sender).Tag).ToString());
                SysInfoData.m_staticsysinfodata.m_DeleteClassFileSetting = repeatNumber;
            }
            catch (Exception ex)
            {
                InfoLog.write("选择批注保存时段 失败：" + ex.Message + " Info:" + ex.StackTrace, true);
            }

        }

        #endregion
    }
}
