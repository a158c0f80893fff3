// Stand-in for the PowerPoint slide and shape members 007's add-in calls
// (Microsoft.Office.Interop.PowerPoint: Slides, Slide, Shapes, Shape, ShapeRange, SlideRange,
// action settings, customer data). Not the real Office interop library: plain objects that keep
// the deck's linked shapes and what the add-in adds and sets (each shape added is reported on the
// console); nothing is drawn and no OLE/ActiveX control is created.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSlideLayout { ppLayoutTitle = 1, ppLayoutText = 2, ppLayoutBlank = 12 }

    public enum PpMouseActivation { ppMouseClick = 1, ppMouseOver = 2 }

    public enum PpActionType { ppActionNone = 0, ppActionHyperlink = 7, ppActionNamedSlideShow = 10 }

    public class Slides : IEnumerable
    {
        private readonly Presentation presentation;
        private readonly List<Slide> slides = new List<Slide>();

        internal Slides(Presentation presentation) { this.presentation = presentation; }

        public int Count { get { return slides.Count; } }

        /// <summary>1-based.</summary>
        public Slide this[object index] { get { return slides[Convert.ToInt32(index) - 1]; } }

        public Slide Add(int Index, PpSlideLayout Layout)
        {
            Slide slide = new Slide(this);
            slides.Insert(Index - 1, slide);
            return slide;
        }

        internal int IndexOf(Slide slide) { return slides.IndexOf(slide) + 1; }

        internal Presentation Presentation { get { return presentation; } }

        public IEnumerator GetEnumerator() { return slides.GetEnumerator(); }
    }

    public partial class Slide
    {
        private readonly Slides owner;

        internal Slide(Slides owner)
        {
            this.owner = owner;
            Shapes = new Shapes(this);
        }

        public Shapes Shapes { get; }
        public int SlideIndex { get { return owner.IndexOf(this); } }
        public int SlideNumber { get { return SlideIndex; } }
        public CustomerData CustomerData { get; } = new CustomerData();

        public void Select()
        {
            Selection sel = new Selection(owner.Presentation);
            sel.SlideRange = new SlideRange { this };
            owner.Presentation.Windows[1].Select(sel);
        }

        internal Presentation Presentation { get { return owner.Presentation; } }
    }

    public class SlideRange : List<Slide>
    {
        /// <summary>1-based.</summary>
        public new Slide this[int index] { get { return base[index - 1]; } }
        public Shapes Shapes { get { return base[0].Shapes; } }
        public int SlideIndex { get { return base[0].SlideIndex; } }
        public int SlideNumber { get { return base[0].SlideNumber; } }
    }

    public class Shapes : IEnumerable
    {
        private readonly Slide slide;
        private readonly List<Shape> shapes = new List<Shape>();

        internal Shapes(Slide slide) { this.slide = slide; }

        public int Count { get { return shapes.Count; } }

        /// <summary>1-based.</summary>
        public Shape this[object index] { get { return shapes[Convert.ToInt32(index) - 1]; } }

        private Shape Add(MsoShapeType type, float left, float top, float width, float height)
        {
            Shape s = new Shape(this, type) { Left = left, Top = top, Width = width, Height = height };
            s.Name = type + " " + (shapes.Count + 1);
            shapes.Add(s);
            Console.WriteLine("PowerPoint stand-in: slide " + slide.SlideIndex + ": added " + type + " at " + left + "," + top + " size " + width + "x" + height);
            return s;
        }

        internal void Remove(Shape shape) { shapes.Remove(shape); }
        internal Slide Slide { get { return slide; } }

        /// <summary>A width or height of -1 takes the picture's own size (pixels at its resolution, in points).</summary>
        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            if (!System.IO.File.Exists(FileName)) throw new COMException("PowerPoint stand-in: no picture " + FileName);
            if (Width == -1 || Height == -1)
            {
                using (System.IO.Stream file = System.IO.File.OpenRead(FileName))
                using (System.Drawing.Image picture = System.Drawing.Image.FromStream(file))
                {
                    if (Width == -1) Width = picture.Width * 72f / picture.HorizontalResolution;
                    if (Height == -1) Height = picture.Height * 72f / picture.VerticalResolution;
                }
            }
            return Add(MsoShapeType.msoPicture, Left, Top, Width, Height);
        }

        public Shape AddOLEObject(float Left = 0, float Top = 0, float Width = -1, float Height = -1, string ClassName = "", string FileName = "", MsoTriState DisplayAsIcon = MsoTriState.msoFalse, string IconFileName = "", int IconIndex = 0, string IconLabel = "", MsoTriState Link = MsoTriState.msoFalse)
        {
            return Add(MsoShapeType.msoOLEControlObject, Left, Top, Width, Height);
        }

        public Shape AddMediaObject(string FileName, float Left = 0, float Top = 0, float Width = -1, float Height = -1)
        {
            return Add(MsoShapeType.msoMedia, Left, Top, Width, Height);
        }

        public Shape AddMediaObject2(string FileName, MsoTriState LinkToFile = MsoTriState.msoFalse, MsoTriState SaveWithDocument = MsoTriState.msoTrue, float Left = 0, float Top = 0, float Width = -1, float Height = -1)
        {
            return Add(MsoShapeType.msoMedia, Left, Top, Width, Height);
        }

        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
        {
            return Add(MsoShapeType.msoTextBox, Left, Top, Width, Height);
        }

        /// <summary>The deck's shapes of this slide that link on a click (a:hlinkClick in
        /// ppt/slides/slideN.xml, its target in the slide's .rels): name, kind, frame and link.</summary>
        internal void Read(ZipArchive deck)
        {
            const string A = "http://schemas.openxmlformats.org/drawingml/2006/main";
            ZipArchiveEntry xml = deck.GetEntry("ppt/slides/slide" + slide.SlideIndex + ".xml"), rels = deck.GetEntry("ppt/slides/_rels/slide" + slide.SlideIndex + ".xml.rels");
            if (xml == null || rels == null) return;
            XmlDocument doc = new XmlDocument(), links = new XmlDocument();
            using (System.IO.Stream s = xml.Open()) doc.Load(s);
            using (System.IO.Stream s = rels.Open()) links.Load(s);
            foreach (XmlElement link in doc.GetElementsByTagName("hlinkClick", A))
            {
                XmlElement nv = (XmlElement)link.ParentNode, shape = (XmlElement)nv.ParentNode.ParentNode;
                if (nv.LocalName != "cNvPr") continue;
                Shape added = new Shape(this, shape.LocalName == "pic" ? MsoShapeType.msoPicture : MsoShapeType.msoAutoShape) { Name = nv.GetAttribute("name") };
                XmlElement off = (XmlElement)shape.GetElementsByTagName("off", A)[0], ext = (XmlElement)shape.GetElementsByTagName("ext", A)[0];
                if (off != null && ext != null)
                {
                    added.Left = long.Parse(off.GetAttribute("x")) / 12700f; added.Top = long.Parse(off.GetAttribute("y")) / 12700f;
                    added.Width = long.Parse(ext.GetAttribute("cx")) / 12700f; added.Height = long.Parse(ext.GetAttribute("cy")) / 12700f;
                }
                foreach (XmlElement r in links.GetElementsByTagName("Relationship", "http://schemas.openxmlformats.org/package/2006/relationships"))
                    if (r.GetAttribute("Id") == link.GetAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
                        added.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address = r.GetAttribute("Target");
                shapes.Add(added);
            }
        }

        public IEnumerator GetEnumerator() { return shapes.GetEnumerator(); }
    }

    public partial class Shape
    {
        private readonly Shapes owner;

        internal Shape(Shapes owner, MsoShapeType type)
        {
            this.owner = owner;
            Type = type;
            Name = "";
            Title = "";
            AlternativeText = "";
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public string AlternativeText { get; set; }
        public MsoShapeType Type { get; }
        /// <summary>The geometry of the shape: every kind this stand-in adds (picture, media, OLE
        /// object, text box) has a rectangular frame, as in PowerPoint.</summary>
        public MsoAutoShapeType AutoShapeType { get { return MsoAutoShapeType.msoShapeRectangle; } }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public ActionSettings ActionSettings { get; } = new ActionSettings();
        public CustomerData CustomerData { get; } = new CustomerData();
        public OLEFormat OLEFormat { get; } = new OLEFormat();
        public TextFrame TextFrame { get; } = new TextFrame();

        public void Delete() { owner.Remove(this); }

        public void Select(MsoTriState Replace = MsoTriState.msoTrue)
        {
            Selection sel = new Selection(owner.Slide.Presentation);
            sel.Type = PpSelectionType.ppSelectionShapes;
            sel.SlideRange = new SlideRange { owner.Slide };
            sel.ShapeRange = new ShapeRange { this };
            owner.Slide.Presentation.Windows[1].Select(sel);
        }
    }

    /// <summary>Selected shapes; the single-shape members read the first.</summary>
    public class ShapeRange : List<Shape>
    {
        /// <summary>1-based.</summary>
        public new Shape this[int index] { get { return base[index - 1]; } }
        public string Name { get { return base[0].Name; } set { base[0].Name = value; } }
        public string Title { get { return base[0].Title; } set { base[0].Title = value; } }
        public string AlternativeText { get { return base[0].AlternativeText; } set { base[0].AlternativeText = value; } }
        public MsoShapeType Type { get { return base[0].Type; } }
        public ActionSettings ActionSettings { get { return base[0].ActionSettings; } }
        public OLEFormat OLEFormat { get { return base[0].OLEFormat; } }
    }

    public class ActionSettings
    {
        private readonly Dictionary<PpMouseActivation, ActionSetting> settings = new Dictionary<PpMouseActivation, ActionSetting>();

        public ActionSetting this[PpMouseActivation index]
        {
            get
            {
                if (!settings.ContainsKey(index)) settings[index] = new ActionSetting();
                return settings[index];
            }
        }
    }

    public class ActionSetting
    {
        public PpActionType Action { get; set; }
        public Hyperlink Hyperlink { get; } = new Hyperlink();
    }

    public class Hyperlink
    {
        public string Address { get; set; } = "";
        public string ScreenTip { get; set; } = "";
    }

    /// <summary>No OLE/ActiveX control is created: Object is a plain object, so setting a control's
    /// property on it fails as it does where the control is not installed.</summary>
    public class OLEFormat
    {
        public object Object { get; } = new object();
    }

    public partial class TextFrame
    {
        public TextRange TextRange { get; } = new TextRange();
    }

    public class TextRange
    {
        public string Text { get; set; } = "";
        public Font Font { get; } = new Font();
    }

    public class Font
    {
        public float Size { get; set; } = 18;
        public ColorFormat Color { get; } = new ColorFormat();
    }

    public class ColorFormat
    {
        public int RGB { get; set; }
    }

    /// <summary>XML parts kept with a presentation, slide or shape.</summary>
    public class CustomerData
    {
        private readonly CustomXMLParts parts = new CustomXMLParts();

        public int Count { get { return parts.Count; } }
        public CustomXMLPart Add() { return parts.Add(); }
        public CustomXMLPart this[string Id] { get { return parts.SelectByID(Id); } }
    }
}
