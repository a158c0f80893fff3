// Stand-in for the PowerPoint interop's Presentation object; not the real Office interop library.
// It stands for a file opened by the stand-in host and holds only the path of its file.
namespace Microsoft.Office.Interop.PowerPoint
{
    public partial class Presentation
    {
        /// <summary>Full path of the file this presentation was opened from or last saved as.</summary>
        internal string path;

        internal Presentation(string path)
        {
            this.path = path;
        }

        /// <summary>The slide show settings of this presentation; Run starts the show.</summary>
        public SlideShowSettings SlideShowSettings
        {
            get { return new SlideShowSettingsStandIn(this); }
        }
    }
}
