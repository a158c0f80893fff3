/*
 * Lets the user pick one of three screen broadcast quality codes ("ld", "sd" or "hd") and choose
 * whether that choice is remembered. Each quality button writes its code into SystemConfigInfo and
 * into the shared parameter object, then calls SetData to redraw the button highlights from the
 * stored value. Closing or confirming publishes the stored quality to two MQTT topics before the
 * window shuts. Every handler except the checkbox and drag handlers catches its exceptions and
 * logs the method name, message and stack trace.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.SyreMex.Tool.NetTools;
using RalvaRia.Login.CustomUserControl;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.ScreenBroadcast
{
    /// <summary>
    /// ScreenBroadCastSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenBroadCastSettingWindow : Window
    {
        /// <summary>
        /// The blue brush serves both as the fill of the selected button and as the text color of
        /// unselected ones.
        /// </summary>
        SolidColorBrush m_bluebackground;
        SolidColorBrush m_whitebackground;
        /// <summary>
        /// Alpha 0 makes this brush fully transparent, so unselected buttons show no fill.
        /// </summary>
        SolidColorBrush m_defaultbackground;
        public ScreenBroadCastSettingWindow()
        {
            m_bluebackground = new SolidColorBrush(Color.FromArgb(255, 44, 131, 234));
            m_whitebackground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            m_defaultbackground = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            InitializeComponent();
        }

        /// <summary>
        /// Applies the checkbox state and highlights the button that matches the quality code. Any
        /// code other than the three known ones, null included, leaves every button unselected.
        /// </summary>
        public void SetData(bool isremeber, string quality)
        {
            try
            {
                m_rememberChoice.IsChecked = isremeber;
            // All three buttons are reset first, so a button picked earlier loses its highlight
            // and at most one stays marked.
            Btn_BiaoQing.Background = m_defaultbackground;
            Btn_BiaoQing.Foreground = m_bluebackground;
            Btn_GaoQing.Background = m_defaultbackground;
            Btn_GaoQing.Foreground = m_bluebackground;
            Btn_LiuChang.Background = m_defaultbackground;
            Btn_LiuChang.Foreground = m_bluebackground;
            if (quality == "ld")
            { 
                Btn_LiuChang.Background = m_bluebackground;
                Btn_LiuChang.Foreground = m_whitebackground;
            }
            else if (quality == "sd")
            { 
                Btn_BiaoQing.Background = m_bluebackground;
                Btn_BiaoQing.Foreground = m_whitebackground;
            }
            else if (quality == "hd")
            { 
                Btn_GaoQing.Background = m_bluebackground;
                Btn_GaoQing.Foreground = m_whitebackground;
            }
            }
            catch (Exception ee)
            {
                InfoLog.write("ScreenBroadCastSettingWindow::SetData   " + ee.Message + "|" + ee.StackTrace, true);
            }
        }

        /// <summary>
        /// Both topics get the same payload, built from the stored quality. Close runs only after
        /// both sends, so if one of them throws, the window stays open and the error is logged.
        /// </summary>
        private void onClose_setting(object sender, RoutedEventArgs e)
        {
            try
            {
                MQTTTool.m_staticmqtttool.SendMsgToTopic("changescreenQuality", JsonTool.m_staticjsontool.SendChangeScreenQuality(SystemConfigInfo.m_ScreenBroadCastQuality));
                MQTTTool.m_staticmqtttool.SendMsgToTopic("changevideoQuality", JsonTool.m_staticjsontool.SendChangeScreenQuality(SystemConfigInfo.m_ScreenBroadCastQuality));
                this.Close();
            }
            catch (Exception ee)
            {
                InfoLog.write("ScreenBroadCastSettingWindow::onClose_setting   " + ee.Message + "|" + ee.StackTrace, true);
            }
        }

        private void Btn_LiuChang_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The code is stored in both places before SetData runs, because SetData reads it
                // back from SystemConfigInfo. The checkbox state is passed through unchanged.
                SystemConfigInfo.m_ScreenBroadCastQuality = "ld";
                ObviBex.DsUseParam.m_staticuseparam.m_quality = "ld";
                SetData(m_rememberChoice.IsChecked, SystemConfigInfo.m_ScreenBroadCastQuality);
            }
            catch (Exception ee)
            {
                InfoLog.write("ScreenBroadCastSettingWindow::Btn_LiuChang_Click   " + ee.Message + "|" + ee.StackTrace, true);
            }
        }

        private void Btn_BiaoQing_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SystemConfigInfo.m_ScreenBroadCastQuality = "sd";
                ObviBex.DsUseParam.m_staticuseparam.m_quality = "sd";
                SetData(m_rememberChoice.IsChecked, SystemConfigInfo.m_ScreenBroadCastQuality);
            }
            catch (Exception ee)
            {
                InfoLog.write("ScreenBroadCastSettingWindow::Btn_BiaoQing_Click   " + ee.Message + "|" + ee.StackTrace, true);
            }
        }

        private void Btn_GaoQing_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SystemConfigInfo.m_ScreenBroadCastQuality = "hd";
                ObviBex.DsUseParam.m_staticuseparam.m_quality = "hd";
                SetData(m_rememberChoice.IsChecked, SystemConfigInfo.m_ScreenBroadCastQuality);
            }
            catch (Exception ee)
            {
                InfoLog.write("ScreenBroadCastSettingWindow::Btn_GaoQing_Click   " + ee.Message + "|" + ee.StackTrace, true);
            }
        }

        private void m_rememberPwd_OnCheckBoxChanged()
        {
            // Copies the checkbox state straight into the global setting when it changes,
            // independent of which quality is selected.
            SystemConfigInfo.m_RemeberScreenBroadCastQuality = m_rememberChoice.IsChecked;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by pressing the left mouse button anywhere on it.
            this.DragMove();
        }

        private void M_confirmBtn_Click(object sender, RoutedEventArgs e)
        {
            // The confirm button reuses the close path. The null sender and arguments are safe
            // because onClose_setting reads neither.
            onClose_setting(null, null);
        }
    }
}
