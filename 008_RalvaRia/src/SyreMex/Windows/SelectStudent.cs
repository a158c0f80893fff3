using System.Windows;
using RalvaRia.SyreMex.Windows.UserControls;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// The student picker of the teaching window: DrowPickerControl draws the picker for an
    /// interaction and calls back with the chosen students' names.
    /// </summary>
    public class SelectStudent : Window
    {
        public SelectStudentBeInterActionUserControl.SelectStudentBeInterActionEventHandler m_callback;
    }
}
