using System.Windows;
using System.Windows.Controls;
using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// A minimised window's button on the teaching window's strip: its icon area (m_pathGrid)
    /// and the button that restores it. Clicking it raises RemoveEvent with the window and its kind.
    /// </summary>
    public class MinToolItem : UserControl
    {
        public delegate void RemoveEventHandler(Window window, MiniMizeWindowType miniMizeWindowType);

        public event RemoveEventHandler RemoveEvent;

        public Grid m_pathGrid = new Grid();
        public Button m_backgroundBtn = new Button();
        public Window m_Window;
        public MiniMizeWindowType m_minMizeEnum;

        public MinToolItem(Window window, MiniMizeWindowType minMizeEnum)
        {
            m_Window = window;
            m_minMizeEnum = minMizeEnum;
            m_backgroundBtn.Content = m_pathGrid;
            m_backgroundBtn.Click += (s, e) => RemoveEvent?.Invoke(m_Window, m_minMizeEnum);
            Content = m_backgroundBtn;
        }
    }
}
