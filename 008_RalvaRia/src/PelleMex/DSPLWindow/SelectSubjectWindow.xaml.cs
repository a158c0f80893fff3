/*
 * Lets the user pick a subject with radio buttons and, on confirm, writes the chosen value to
 * UserInfo.s_subject_id; cancel and the close button just close without saving.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// SelectSubjectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectSubjectWindow : Window
    {
        /// <summary>
        /// Default value that is saved if no radio button is checked before confirming.
        /// </summary>
        public string subject_str = "语文";

        public SelectSubjectWindow()
        {
            //初始化函数
            InitializeComponent();
        }

        private void SureButtonClick(object sender, RoutedEventArgs e)
        {
            // Only the confirm path stores the choice, so the shared subject is changed nowhere
            // else in this window.
            RalvaRia.ObvoTor.UserInfo.s_subject_id = subject_str;

            this.Close();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton rb = sender as System.Windows.Controls.RadioButton;
            // The value comes from the checked button's Tag, trimmed; a button with no Tag makes
            // this throw.
            subject_str = rb.Tag.ToString().Trim();
        }
    }
}
