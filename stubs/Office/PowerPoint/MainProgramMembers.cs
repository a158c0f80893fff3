// Stand-in for the PowerPoint interop members the main program (008) calls on the host, its
// presentations, show windows, slides and shapes (Microsoft.Office.Interop.PowerPoint). Not the
// real Office interop library and not PowerPoint: no window exists (every HWND is 0), a new
// presentation is an empty file under %TEMP%, the states are plain values the caller sets.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_AfterNewPresentationEventHandler(Presentation Pres);
    public delegate void EApplication_AfterPresentationOpenEventHandler(Presentation Pres);

    public partial class Application
    {
        public PpAlertLevel DisplayAlerts { get; set; } = PpAlertLevel.ppAlertsAll;

        public string Name { get { return "Microsoft PowerPoint"; } }

        public CommandBars CommandBars { get; } = new CommandBars();

        /// <summary>The show window of the active presentation, or null when no show runs.</summary>
        public SlideShowWindow SlideShowWindow
        {
            get
            {
                Presentation p = ((PresentationsStandIn)Presentations).Active;
                try { return p == null ? null : p.SlideShowWindow; } catch (System.Runtime.InteropServices.COMException) { return null; }
            }
        }

        public void Activate() { }

        public event EApplication_AfterNewPresentationEventHandler AfterNewPresentation;
        public event EApplication_AfterPresentationOpenEventHandler AfterPresentationOpen;

        internal void RaiseAfterNewPresentation(Presentation pres) { AfterNewPresentation?.Invoke(pres); }
        internal void RaiseAfterPresentationOpen(Presentation pres) { AfterPresentationOpen?.Invoke(pres); }
    }

    internal partial class PresentationsStandIn
    {
        public int Count { get { return opened.Count; } }

        /// <summary>A new deck: an empty package file under %TEMP% (no slides).</summary>
        public Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            string file = Path.Combine(Path.GetTempPath(), "Presentation" + (opened.Count + 1) + "_" + Guid.NewGuid().ToString("N") + ".pptx");
            // An empty zip: only the end-of-central-directory record.
            byte[] empty = new byte[22];
            empty[0] = 0x50; empty[1] = 0x4b; empty[2] = 5; empty[3] = 6;
            File.WriteAllBytes(file, empty);
            Presentation presentation = new Presentation(file);
            opened.Add(presentation);
            Console.WriteLine("PowerPoint stand-in: new presentation " + file);
            Application.Current?.RaiseAfterNewPresentation(presentation);
            return presentation;
        }

        internal void Remove(Presentation presentation) { opened.Remove(presentation); }

        /// <summary>Opening through the host's Presentations also raises AfterPresentationOpen.</summary>
        Presentation Presentations.Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            Presentation presentation = Open(FileName, ReadOnly, Untitled, WithWindow);
            Application.Current?.RaiseAfterPresentationOpen(presentation);
            return presentation;
        }
    }

    public partial class Presentation
    {
        public MsoTriState Saved { get; set; } = MsoTriState.msoTrue;

        public MsoTriState RemovePersonalInformation { get; set; } = MsoTriState.msoFalse;

        public void Close()
        {
            (Application?.Presentations as PresentationsStandIn)?.Remove(this);
            Console.WriteLine("PowerPoint stand-in: closed " + path);
        }
    }

    public partial class SlideShowWindow
    {
        public int HWND { get { return 0; } }
    }

    public class SlideNavigation
    {
        private readonly SlideShowView view;

        internal SlideNavigation(SlideShowView view) { this.view = view; }

        public void Next() { view.Next(); }
    }

    public partial class SlideShowView
    {
        public SlideNavigation SlideShowNavigation { get { return new SlideNavigation(this); } }
    }

    public partial class DocumentWindow
    {
        public int HWND { get { return 0; } }
    }

    public partial class TextFrame
    {
        public MsoTriState HasText { get { return string.IsNullOrEmpty(TextRange.Text) ? MsoTriState.msoFalse : MsoTriState.msoTrue; } }
    }

    public partial class Shape
    {
        public MsoTriState HasTextFrame
        {
            get { return Type == MsoShapeType.msoTextBox || Type == MsoShapeType.msoAutoShape ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
        }
    }

    public partial class Slide
    {
        public MsoTriState HasNotesPage { get { return MsoTriState.msoTrue; } }

        /// <summary>The notes page: an empty slide of its own.</summary>
        public SlideRange NotesPage { get { return new SlideRange { new Slide(Presentation.Slides) }; } }
    }
}

namespace Microsoft.Office.Core
{
    public class CommandBars : IEnumerable
    {
        public IEnumerator GetEnumerator() { return new CommandBar[0].GetEnumerator(); }
    }

    public partial class CommandBar
    {
        public string Name { get; set; } = "";
        public bool Visible { get; set; }
        public bool AdaptiveMenu { get; set; }
        public void Reset() { }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>The show settings 008 sets before Run; kept as plain values.</summary>
    internal partial class SlideShowSettingsStandIn
    {
        public int StartingSlide { get; set; } = 1;
        public int EndingSlide { get; set; }
        public PpSlideShowAdvanceMode AdvanceMode { get; set; } = PpSlideShowAdvanceMode.ppSlideShowUseSlideTimings;
        public MsoTriState LoopUntilStopped { get; set; } = MsoTriState.msoFalse;
        public MsoTriState ShowWithAnimation { get; set; } = MsoTriState.msoTrue;
        public PpSlideShowRangeType RangeType { get; set; } = PpSlideShowRangeType.ppShowAll;
    }
}

/// <summary>Methods the main program (008) calls on the add-in's stand-in classes. In the global
/// namespace so callers that name the types in full see them too.</summary>
public static class PowerPoint008Extensions
{
    /// <summary>Resumes the show at its current slide.</summary>
    public static void Run(this Microsoft.Office.Interop.PowerPoint.SlideShowView view) { }

    public static void Activate(this Microsoft.Office.Interop.PowerPoint.DocumentWindow window) { }

    public static void Delete(this Microsoft.Office.Interop.PowerPoint.ShapeRange range)
    {
        foreach (Microsoft.Office.Interop.PowerPoint.Shape s in range.ToArray()) s.Delete();
        range.Clear();
    }

    /// <summary>No slide is rendered: writes an empty file where the picture was asked for.</summary>
    public static void Export(this Microsoft.Office.Interop.PowerPoint._Slide slide, string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0)
    {
        System.IO.File.WriteAllBytes(FileName, new byte[0]);
    }
}

