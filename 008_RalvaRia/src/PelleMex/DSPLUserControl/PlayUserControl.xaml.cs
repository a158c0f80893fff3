/*
 * A playback control whose code-behind only builds the layout declared in its XAML.
 */
namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// PlayUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlayUserControl : System.Windows.Controls.UserControl
    {
        public PlayUserControl()
        {
            InitializeComponent();
        }
    }
}
