/*
 * Provides the content of an alert window whose OK button closes the hosting DsAlertWindow and
 * whose surface can be dragged to move that window. ParentForm has an internal setter and must be
 * assigned before either action.
 */
using LessonPreparationToolAddIn.WindowsAPI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LessonPreparationToolAddIn.View.Login.CustomUserControl
{
    /// <summary>
    /// DsAlertWindowUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DsAlertWindowUserControl : UserControl
    {
        public DsAlertWindowUserControl()
        {
            InitializeComponent();
        }
        private DsAlertWindow _parentForm;
        public DsAlertWindow ParentForm
        {
            get
            {
                return _parentForm;
            }
            internal set
            {
                _parentForm = value;
            }
        }

        private void OnClickSureBtn(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception, including a NullReferenceException when ParentForm was never
                // assigned, is logged rather than propagated.
                ParentForm.Close();
            }
            catch(Exception ex)
            {
                LessonPreparationToolAddIn.ObteRix.InfoLog.write("error info:" + ex.Message, true);
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Releasing mouse capture and then sending SC_MOVE plus HTCAPTION makes Windows start
            // a window drag, as if the title bar had been grabbed.
            Win32APIS.ReleaseCapture();
            Win32APIS.SendMessage(ParentForm.Handle, Win32APIS.WM_SYSCOMMAND, Win32APIS.SC_MOVE + Win32APIS.HTCAPTION, 0);
        }
    }
}
