using System.Windows.Controls;

namespace RalvaRia.PelleMex.DSPLMain
{
    /// <summary>
    /// The tabs of the lesson-preparation window (PowerPoint, browser, Word) and the PowerPoint
    /// application they share.
    /// </summary>
    public partial class DSTabControl : UserControl
    {
        public delegate void VisibelTeachingMainWindows();

        public VisibelTeachingMainWindows visibleteachingwindow;
    }
}
