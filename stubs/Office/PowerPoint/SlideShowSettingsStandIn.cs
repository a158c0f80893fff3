// Stand-in for a presentation's SlideShowSettings (the interface is 013's own
// Microsoft.Office.Interop.PowerPoint.SlideShowSettings); not the real Office interop library.
// Run reports the show on the console and renders nothing.
using System;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal partial class SlideShowSettingsStandIn : SlideShowSettings
    {
        private readonly Presentation presentation;

        internal SlideShowSettingsStandIn(Presentation presentation)
        {
            this.presentation = presentation;
        }

        public SlideShowWindow Run()
        {
            Console.WriteLine("PowerPoint stand-in: slide show started for " + presentation.path);
            return presentation.BeginSlideShow();
        }
    }
}
