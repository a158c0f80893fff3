/*
 * Swaps the add button's background between a hover picture and a normal picture as the mouse
 * enters and leaves the control. Each handler builds a fresh ImageBrush from a resource in the
 * RalvaRia assembly. Any exception raised while building it is logged rather than allowed to leave
 * the event handler.
 */
using System;
using System.Windows.Controls;
using RalvaRia.ObteRix;

namespace RalvaRia.PelleMex.DSPLMain
{
    /// <summary>
    /// DSAddButton.xaml 的交互逻辑
    /// </summary>
    public partial class DSAddButton : System.Windows.Controls.UserControl
    {
        public DSAddButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on mouse entry, and the hover image stays until MouseLeave replaces it.
        /// </summary>
        private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // A relative pack URI into the RalvaRia assembly's resources, so the image must be
                // built into that assembly.
                grid_main.Background = new System.Windows.Media.ImageBrush() { ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("/RalvaRia;component/Resources/PelleMex/DSPLMain/DSPreparedLessonsMain_AddButton_Hover.png",UriKind.Relative)) };
            }
            catch (Exception ex)
            {
                InfoLog.write("DSAddButton UserControl_MouseEnter:" + ex.Message, true);
            }
        }

        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Restores the normal picture, building a new brush and bitmap on every leave.
                grid_main.Background = new System.Windows.Media.ImageBrush() { ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("/RalvaRia;component/Resources/PelleMex/DSPLMain/DSPreparedLessonsMain_AddButton_Normal.png", UriKind.Relative)) };
            }
            catch (Exception ex)
            {
                InfoLog.write("DSAddButton UserControl_MouseLeave:" + ex.Message, true);
            }
        }
    }
}
