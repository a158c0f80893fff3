using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{

    /// <summary>
    /// A COM interface: calls go through dispatch IDs, so DispId and Guid must match the installed
    /// PowerPoint type library. Built once as a library type (not type-embedded), so no TypeIdentifier.
    /// </summary>
    [ComImport]
  [Guid("91493462-5A91-11CF-8700-00AA0060263B")]
  [DefaultMember("Item")]
  public interface Presentations : Collection, IEnumerable
  {
    /// <summary>The number of open presentations.</summary>
    [DispId(11)]
    int Count { get; }

    /// <summary>Creates a new, empty presentation.</summary>
    [DispId(2003)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Presentation Add([In] Microsoft.Office.Core.MsoTriState WithWindow = Microsoft.Office.Core.MsoTriState.msoTrue);

    /// <summary>Opens the specified presentation file.</summary>
    /// <returns>A Presentation object that represents the opened file.</returns>
    /// <param name="FileName">The path and file name of the presentation.</param>
    /// <param name="ReadOnly">Specifies whether the file is read-only. The default value for this argument is msoFalse.</param>
    /// <param name="Untitled">Specifies whether the file is opened without a title. The default value for this argument is msoFalse.</param>
    /// <param name="WithWindow">Specifies whether the file is opened in a window. The default value for this argument is msoTrue.</param>
    [DispId(2005)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Presentation Open([In] [MarshalAs(UnmanagedType.BStr)] string FileName, [In] Microsoft.Office.Core.MsoTriState ReadOnly = Microsoft.Office.Core.MsoTriState.msoFalse, [In] Microsoft.Office.Core.MsoTriState Untitled = Microsoft.Office.Core.MsoTriState.msoFalse, [In] Microsoft.Office.Core.MsoTriState WithWindow = Microsoft.Office.Core.MsoTriState.msoTrue);
  }
}
