/*
 * A WPF window that embeds a browser control showing a group-student page for the current class
 * id. Both close buttons only hide the window and set m_SureClose. When the hidden window is shown
 * again, the old control is disposed and the load handler builds a fresh one, so each showing
 * reloads the page. The top grid lets the user drag the window unless it is maximized.
 */
using RalvaRia.CalteLor;
using RalvaRia.SyreMex.Data;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Windows;
using System.Windows.Input;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.OnlineStudents
{
    /// <summary>
    /// Logika interakcji dla klasy SetGroupWindow.xaml
    /// </summary>
    public partial class SetGroupWindow : Window
    {
        /// <summary>
        /// Created and filled in on each Loaded and again each time the hidden window is shown
        /// (the earlier one disposed), replacing whatever was in root_lesson before it.
        /// </summary>
        private DSCEFControl m_coursecefcontrol;
        

        /// <summary>
        /// Set to true by both close handlers just before the window hides.
        /// </summary>
        public bool m_SureClose = false;
        public SetGroupWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing first keeps repeated loads from stacking browser controls in
                // root_lesson.
                this.root_lesson.Children.Clear();

                m_coursecefcontrol = new RalvaRia.CalteLor.DSCEFControl();
                m_coursecefcontrol.URL = StaticURL.strGroupStudent+ "/studentid/" + SysInfoData.m_staticsysinfodata.m_currentclassid;
                m_coursecefcontrol.Width = this.Width;
                // The browser is 85 pixels shorter than the window, e.g. a 600-high window gives
                // 515.
                m_coursecefcontrol.Height = this.Height-85;
                m_coursecefcontrol.Visibility = Visibility.Visible;
                this.root_lesson.Children.Add(m_coursecefcontrol);
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the window stays open.
                DSUtil.InfoLog.write("Window_Loaded SetGroupWindow " + ex.Message + ex.StackTrace, true);
            }
        }

       

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }

        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {

            this.m_SureClose = true;


            // Hiding keeps this instance alive, so showing it again raises IsVisibleChanged.
            this.Hide();



        }

        private void M_closebtn2_Click(object sender, RoutedEventArgs e)
        {
            this.m_SureClose = true;

            this.Hide();

        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsLoaded leaves the first showing to Window_Loaded, so the control is not built
            // twice.
            if ((bool)e.NewValue && this.IsLoaded)
            {
                m_coursecefcontrol?.Dispose();
                // Null is passed because Window_Loaded never reads its arguments.
                Window_Loaded(sender, null);
            }
        }
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            try
            {
                // DragMove needs the left button held down, and it is skipped while maximized.
                if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized)
                {
                    DragMove();
                }

            }
            catch (Exception ex)
            {
                DSUtil.InfoLog.write("Grid_MouseLeftButtonDown OnlineStudents窗口拖动 " + ex.Message, true);
            }
        }
    }
}
