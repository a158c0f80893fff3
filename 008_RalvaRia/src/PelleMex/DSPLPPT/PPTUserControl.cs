using System.Windows.Controls;

namespace RalvaRia.PelleMex.DSPLPPT
{
    /// <summary>
    /// The lesson-preparation tab that embeds a PowerPoint presentation (its window is parented
    /// into the tab). Pres is the open presentation.
    /// </summary>
    public partial class PPTUserControl : UserControl
    {
        public Microsoft.Office.Interop.PowerPoint.Presentation Pres;
    }

    /// <summary>A tab that shows a web page in the embedded browser.</summary>
    public partial class CEFUserControl : UserControl
    {
    }
}
