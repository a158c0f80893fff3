// Stand-in for the PowerPoint host's Presentations collection (the interface is 013's own
// Microsoft.Office.Interop.PowerPoint.Presentations); not the real Office interop library.
// Open checks that the file exists, records it and reports it; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal partial class PresentationsStandIn : Presentations
    {
        private readonly List<Presentation> opened = new List<Presentation>();

        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName))
            {
                throw new COMException("PowerPoint stand-in: cannot open file " + FileName);
            }
            Presentation presentation = new Presentation(Path.GetFullPath(FileName));
            opened.Add(presentation);
            Console.WriteLine("PowerPoint stand-in: opened " + presentation.path + " (ReadOnly=" + ReadOnly + ", Untitled=" + Untitled + ", WithWindow=" + WithWindow + ")");
            return presentation;
        }

        public IEnumerator GetEnumerator()
        {
            return opened.GetEnumerator();
        }
    }
}
