// Stand-in for the PowerPoint interop's SlideShowWindow; not the real Office interop library.
// No window is shown; it only stands for a running show of one presentation.
namespace Microsoft.Office.Interop.PowerPoint
{
    public partial class SlideShowWindow
    {
        /// <summary>The presentation being shown.</summary>
        internal readonly Presentation presentation;

        internal SlideShowWindow(Presentation presentation)
        {
            this.presentation = presentation;
        }
    }
}
