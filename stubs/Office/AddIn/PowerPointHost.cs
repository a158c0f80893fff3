// Stand-in for the PowerPoint host members 007's add-in calls (Microsoft.Office.Interop.PowerPoint:
// the active presentation and window, the slide-show and selection events). Not the real Office
// interop library and not PowerPoint: it renders nothing, it keeps the state the add-in reads and
// raises the host's events when the show or the selection changes.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_SlideShowBeginEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowNextSlideEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowEndEventHandler(Presentation Pres);
    public delegate void EApplication_WindowSelectionChangeEventHandler(Selection Sel);

    public partial class Application
    {
        /// <summary>The host instance the presentations it opens belong to (one host per process).</summary>
        internal static Application Current;

        public Application()
        {
            Current = this;
        }

        /// <summary>The last presentation opened; like PowerPoint, throws when none is open.</summary>
        public Presentation ActivePresentation
        {
            get
            {
                Presentation p = ((PresentationsStandIn)Presentations).Active;
                if (p == null) throw new COMException("PowerPoint stand-in: no presentation is open");
                return p;
            }
        }

        public DocumentWindow ActiveWindow { get { return ActivePresentation.Windows[1]; } }

        /// <summary>The stand-in has no window: handle 0.</summary>
        public int HWND { get { return 0; } }

        public string Version { get; set; } = "16.0";

        public event EApplication_SlideShowBeginEventHandler SlideShowBegin;
        public event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;
        public event EApplication_SlideShowEndEventHandler SlideShowEnd;
        public event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;

        internal void RaiseSlideShowBegin(SlideShowWindow wn) { SlideShowBegin?.Invoke(wn); }
        internal void RaiseSlideShowNextSlide(SlideShowWindow wn) { SlideShowNextSlide?.Invoke(wn); }
        internal void RaiseSlideShowEnd(Presentation pres) { SlideShowEnd?.Invoke(pres); }
        internal void RaiseWindowSelectionChange(Selection sel) { WindowSelectionChange?.Invoke(sel); }
    }

    internal partial class PresentationsStandIn
    {
        internal Presentation Active { get { return opened.Count == 0 ? null : opened[opened.Count - 1]; } }
    }
}
