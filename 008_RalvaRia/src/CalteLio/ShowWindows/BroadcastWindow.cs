using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalvaRia.CalteLio.ShowWindows
{
    /// <summary>
    /// The full-screen window that shows the teacher's broadcast with an ink layer over it.
    /// m_canedit says whether the teacher may draw; ClearAll wipes the ink.
    /// </summary>
    public class BroadcastWindow : Window
    {
        public bool m_canedit;
        public InkCanvas m_drawcanvas = new InkCanvas { Background = Brushes.Transparent };

        public BroadcastWindow()
        {
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
            Topmost = true;
            Content = m_drawcanvas;
        }

        public void ClearAll()
        {
            m_drawcanvas.Strokes.Clear();
            m_drawcanvas.Children.Clear();
        }
    }
}
