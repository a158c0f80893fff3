/*
 * Shows a modal-style time picker that turns the selected minute and second items into a total
 * number of seconds. Every button hides the window instead of closing it, so the caller can read
 * m_sure and m_SumSecond afterwards and show the same instance again.
 */
using RalvaRia.ObteRix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest
{
    /// <summary>
    /// SetUpTimeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetUpTimeWindow : Window
    {
        /// <summary>
        /// 白画刷
        /// </summary>
        private SolidColorBrush m_write = new SolidColorBrush(Colors.White);
        /// <summary>
        /// 红画刷
        /// </summary>
        private SolidColorBrush m_red = new SolidColorBrush(Color.FromArgb(255, 239, 117, 138));

        /// <summary>
        /// True only after the confirm button; the close and cancel buttons both reset it to false.
        /// </summary>
        public bool m_sure = false;
        /// <summary>
        /// Keeps its last value when the user cancels, so callers should check m_sure first.
        /// </summary>
        public int m_SumSecond = 0;


        public SetUpTimeWindow()
        {
            InitializeComponent();
        }

        #region --界面事件--

        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            Hide();
            m_sure = false;
        }


        /// <summary>
        /// Hovering turns the close icon red, and MouseLeave sets it back to white.
        /// </summary>
        private void m_closebtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                m_pathclosebtn.Fill = m_red;
            }
            catch (System.Exception ex)
            {
                InfoLog.write("m_closebtn_MouseEnter Message:" + ex.Message, true);
            }
           
        }

        private void m_closebtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                m_pathclosebtn.Fill = m_write;
            }
            catch (System.Exception ex)
            {
                InfoLog.write("m_closebtn_MouseLeave Message:" + ex.Message, true);
            }
           
        }

        private void m_SureBtn_Click(object sender, RoutedEventArgs e)
        {
            // Both combo boxes need a selected ComboBoxItem whose Content converts to an integer;
            // for example, 2 minutes and 30 seconds give 2 * 60 + 30 = 150.
            m_SumSecond = Convert.ToInt32((m_minutecombobox.SelectedItem as ComboBoxItem).Content) * 60 + Convert.ToInt32((m_secondcombobox.SelectedItem as ComboBoxItem).Content);
            Hide();
            m_sure = true;
        }

        private void m_CanelBtn_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            m_sure = false;
        }
        #endregion

    }
}
