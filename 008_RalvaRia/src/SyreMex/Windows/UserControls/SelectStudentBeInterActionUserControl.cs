using System.Collections.Generic;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>Picks the students who take part in an interaction and reports their names.</summary>
    public class SelectStudentBeInterActionUserControl : UserControl
    {
        public delegate void SelectStudentBeInterActionEventHandler(List<string> strList);
    }
}
