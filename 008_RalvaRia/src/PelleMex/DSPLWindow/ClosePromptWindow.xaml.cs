/*
 * Shows a label and a question built around tip_name_cur. Each of the Sure, Deny, Cancel and close
 * buttons stores a CloseStates value in c_type and then closes the window, so a caller reads
 * C_type once the window has closed. The mouse handlers only swap the image in app_cls10, and only
 * for the button tagged Btn1, giving it separate hover, leave and press images.
 */
using RalvaRia.Enumeration;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RalvaRia.ObteRix;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// ClosePromptWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClosePromptWindow : Window
    {
        public double _width;

        public double _height;

        /// <summary>
        /// v becomes the content of lb1, and tip_name_cur is placed inside the question shown in
        /// tb. InitializeComponent must run first because it creates both controls.
        /// </summary>
        public ClosePromptWindow(string tip_name_cur, string v)
        {
            this.InitializeComponent();
            this.lb1.Content = v;
            this.tb.Text = "是否要保存“" + tip_name_cur + "”?";
        }

        /// <summary>
        /// If the window is closed without any of the click handlers below running, this keeps the
        /// enum's default value.
        /// </summary>
        private CloseStates c_type;
        public CloseStates C_type { get { return c_type; } set { c_type = value; } }

        private void SureButtonClick(object sender, RoutedEventArgs e)
        {
            c_type = CloseStates.YES;
            this.Close();
        }

        private void DenyButtonClick(object sender, RoutedEventArgs e)
        {
            c_type = CloseStates.NO;
            this.Close();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            c_type = CloseStates.CANCEL;
            this.Close();
        }

        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // A non-Button sender fails the cast, and a button with no Tag fails on
                // Tag.Equals. Either exception lands in the catch and is only logged.
                if (((Button)sender).Tag.Equals("Btn1"))
                {
                    // A relative URI to the application's resource image, shown once the pointer
                    // leaves. Enter shows close-7 and a left press shows close-5.
                    app_cls10.Source = new BitmapImage(new Uri(@"/PelleMex/DSPreLessonAssistant/Resources/close_icon/close-4.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[DsPrepareHomePage][ButtonMouseLeave]exception:" + ex.Message, true);
            }
        }

        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (((Button)sender).Tag.Equals("Btn1"))
                {
                    app_cls10.Source = new BitmapImage(new Uri(@"/PelleMex/DSPreLessonAssistant/Resources/close_icon/close-7.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[DsPrepareHomePage][ButtonMouseEnter]exception:" + ex.Message, true);
            }
        }

        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((Button)sender).Tag.Equals("Btn1"))
                {
                    app_cls10.Source = new BitmapImage(new Uri(@"/PelleMex/DSPreLessonAssistant/Resources/close_icon/close-5.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[DsPrepareHomePage][ButtonMouseEnter]exception:" + ex.Message, true);
            }
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            // The close button reports the same result as Cancel.
            c_type = CloseStates.CANCEL;
            this.Close();
        }

        private void ButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
