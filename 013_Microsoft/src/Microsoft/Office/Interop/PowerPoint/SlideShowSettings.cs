using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// Run is bound by DispId 2008; changing it would call a different member on the COM object.
    /// Built once as a library type (not type-embedded), so no TypeIdentifier.
    /// </summary>
    [ComImport]
  [Guid("9149345A-5A91-11CF-8700-00AA0060263B")]
  public interface SlideShowSettings
  {
    /// <summary>Runs a presentation (starts a slide show).</summary>
    /// <returns>Returns a SlideShowWindow object that represents the window in which the slide show runs.</returns>
    [DispId(2008)]
    [return: MarshalAs(UnmanagedType.Interface)]
    SlideShowWindow Run();

    [DispId(2005)]
    int StartingSlide { get; set; }

    [DispId(2006)]
    int EndingSlide { get; set; }

    [DispId(2007)]
    PpSlideShowAdvanceMode AdvanceMode { get; set; }

    [DispId(2009)]
    Microsoft.Office.Core.MsoTriState LoopUntilStopped { get; set; }

    [DispId(2012)]
    Microsoft.Office.Core.MsoTriState ShowWithAnimation { get; set; }

    [DispId(2014)]
    PpSlideShowRangeType RangeType { get; set; }
 }
}
