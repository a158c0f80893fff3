// Stand-in for the PowerPoint presentation, slide show and window members 007's add-in calls
// (Microsoft.Office.Interop.PowerPoint). Not the real Office interop library and not PowerPoint:
// slides are counted from the file's ppt/slides/slideN.xml entries (their linked shapes are read),
// the slide size is read from its ppt/presentation.xml, nothing is rendered, SaveAs writes the deck
// to the path given and binds the presentation to it.
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType { ppSaveAsDefault = 11, ppSaveAsPresentation = 1, ppSaveAsOpenXMLPresentation = 24 }

    public enum PpSlideShowPointerType { ppSlideShowPointerNone = 0, ppSlideShowPointerArrow = 1, ppSlideShowPointerPen = 2 }

    public enum PpSelectionType { ppSelectionNone = 0, ppSelectionSlides = 1, ppSelectionShapes = 2, ppSelectionText = 3 }

    public partial class Presentation
    {
        private Slides slides;
        private SlideShowWindow showWindow;
        private DocumentWindows windows;
        private CustomXMLParts customXMLParts;
        private PageSetup pageSetup;

        public Application Application { get { return Application.Current; } }

        public string FullName { get { return path; } }

        public string Name { get { return Path.GetFileName(path); } }

        public Slides Slides
        {
            get
            {
                if (slides == null)
                {
                    slides = new Slides(this);
                    int count = 0;
                    // The zip's central directory names the parts (PK 01 02 headers; name length at
                    // +28, name at +46); a deck has one ppt/slides/slideN.xml per slide.
                    byte[] data = File.ReadAllBytes(path);
                    for (int i = 0; i + 46 < data.Length; i++)
                    {
                        if (data[i] != 0x50 || data[i + 1] != 0x4b || data[i + 2] != 1 || data[i + 3] != 2) continue;
                        int len = data[i + 28] | (data[i + 29] << 8);
                        if (i + 46 + len > data.Length) break;
                        string name = System.Text.Encoding.UTF8.GetString(data, i + 46, len);
                        if (name.StartsWith("ppt/slides/slide") && name.EndsWith(".xml")) count++;
                    }
                    for (int i = 1; i <= count; i++) slides.Add(i, PpSlideLayout.ppLayoutTitle);
                    using (ZipArchive zip = ZipFile.OpenRead(path))
                        foreach (Slide slide in slides) slide.Shapes.Read(zip);
                }
                return slides;
            }
        }

        public CustomXMLParts CustomXMLParts { get { return customXMLParts ?? (customXMLParts = new CustomXMLParts()); } }

        public CustomerData CustomerData { get; } = new CustomerData();

        /// <summary>The slide size of the deck (ppt/presentation.xml's &lt;p:sldSz&gt;).</summary>
        public PageSetup PageSetup { get { return pageSetup ?? (pageSetup = new PageSetup(path)); } }

        public DocumentWindows Windows { get { return windows ?? (windows = new DocumentWindows(this)); } }

        /// <summary>The window of the running show; like PowerPoint, throws when no show runs.</summary>
        public SlideShowWindow SlideShowWindow
        {
            get
            {
                if (showWindow == null) throw new COMException("PowerPoint stand-in: no slide show is running");
                return showWindow;
            }
        }

        /// <summary>The host starts the show (the user's F5, or SlideShowSettings.Run): a show
        /// window on slide 1, and the host's SlideShowBegin event.</summary>
        public SlideShowWindow BeginSlideShow()
        {
            showWindow = new SlideShowWindow(this);
            Console.WriteLine("PowerPoint stand-in: slide show began for " + path);
            Application?.RaiseSlideShowBegin(showWindow);
            return showWindow;
        }

        internal void EndSlideShow()
        {
            showWindow = null;
            Console.WriteLine("PowerPoint stand-in: slide show ended for " + path);
            Application?.RaiseSlideShowEnd(this);
        }

        public void Save() { }

        public void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            string target = Path.GetFullPath(FileName);
            if (target != path) File.Copy(path, target, true);
            path = target;
        }
    }

    public partial class SlideShowWindow
    {
        private SlideShowView view;

        public Presentation Presentation { get { return presentation; } }

        public SlideShowView View { get { return view ?? (view = new SlideShowView(this)); } }

        public float Left { get; set; }

        public void Activate() { }
    }

    /// <summary>The show's position; moving it raises the host's SlideShowNextSlide, going past
    /// the last slide ends the show (SlideShowEnd).</summary>
    public partial class SlideShowView
    {
        private readonly SlideShowWindow window;

        internal SlideShowView(SlideShowWindow window)
        {
            this.window = window;
            CurrentShowPosition = 1;
        }

        public int CurrentShowPosition { get; private set; }

        public PpSlideShowPointerType PointerType { get; set; }

        public Slide Slide { get { return window.Presentation.Slides[CurrentShowPosition]; } }

        public void Next()
        {
            if (CurrentShowPosition >= window.Presentation.Slides.Count)
            {
                window.Presentation.EndSlideShow();
                return;
            }
            Move(CurrentShowPosition + 1);
        }

        public void Previous()
        {
            if (CurrentShowPosition > 1) Move(CurrentShowPosition - 1);
        }

        public void GotoSlide(int Index, MsoTriState ResetSlide = MsoTriState.msoTrue)
        {
            if (Index < 1 || Index > window.Presentation.Slides.Count)
                throw new COMException("PowerPoint stand-in: no slide " + Index);
            Move(Index);
        }

        public void Exit() { window.Presentation.EndSlideShow(); }

        private void Move(int index)
        {
            CurrentShowPosition = index;
            Console.WriteLine("PowerPoint stand-in: slide show at slide " + index);
            window.Presentation.Application?.RaiseSlideShowNextSlide(window);
        }
    }

    /// <summary>The slide size in points, read from the deck's &lt;p:sldSz cx cy&gt; (EMU, 12700 per
    /// point); a deck without one has PowerPoint's 4:3 default, 720x540.</summary>
    public class PageSetup
    {
        internal PageSetup(string deck)
        {
            using (ZipArchive zip = ZipFile.OpenRead(deck))
            {
                ZipArchiveEntry entry = zip.GetEntry("ppt/presentation.xml");
                if (entry == null) return;
                XmlDocument doc = new XmlDocument();
                using (Stream s = entry.Open()) doc.Load(s);
                XmlElement size = (XmlElement)doc.GetElementsByTagName("sldSz", "http://schemas.openxmlformats.org/presentationml/2006/main")[0];
                if (size == null) return;
                SlideWidth = long.Parse(size.GetAttribute("cx")) / 12700f;
                SlideHeight = long.Parse(size.GetAttribute("cy")) / 12700f;
            }
        }

        public float SlideWidth { get; } = 720;
        public float SlideHeight { get; } = 540;
    }

    public class DocumentWindows
    {
        private readonly DocumentWindow window;

        internal DocumentWindows(Presentation presentation) { window = new DocumentWindow(presentation); }

        public int Count { get { return 1; } }

        /// <summary>The stand-in has one window per presentation: index 1.</summary>
        public DocumentWindow this[int index]
        {
            get
            {
                if (index != 1) throw new COMException("PowerPoint stand-in: no window " + index);
                return window;
            }
        }
    }

    public partial class DocumentWindow
    {
        internal DocumentWindow(Presentation presentation)
        {
            Presentation = presentation;
            Selection = new Selection(presentation);
        }

        public Presentation Presentation { get; }

        public Selection Selection { get; private set; }

        internal void Select(Selection selection)
        {
            Selection = selection;
            Presentation.Application?.RaiseWindowSelectionChange(selection);
        }
    }

    /// <summary>What is selected in the normal view: a slide (the first by default) and shapes on it.</summary>
    public class Selection
    {
        internal Selection(Presentation presentation)
        {
            Type = PpSelectionType.ppSelectionSlides;
            SlideRange = new SlideRange();
            if (presentation.Slides.Count > 0) SlideRange.Add(presentation.Slides[1]);
            ShapeRange = new ShapeRange();
        }

        public PpSelectionType Type { get; internal set; }
        public SlideRange SlideRange { get; internal set; }
        public ShapeRange ShapeRange { get; internal set; }
    }
}
