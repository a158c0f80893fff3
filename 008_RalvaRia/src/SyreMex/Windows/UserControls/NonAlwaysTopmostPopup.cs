using System.Windows.Controls.Primitives;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// The popup the course and preview windows keep open over their browser. A plain Popup; it
    /// does not make itself topmost over other programs' windows.
    /// </summary>
    public class NonAlwaysTopmostPopup : Popup
    {
    }
}
