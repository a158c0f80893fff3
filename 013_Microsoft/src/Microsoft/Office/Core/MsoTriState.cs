using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
  /// <summary>
  /// Specifies a tristate value, which represents true, false, or preset conditions that indicate that the property has been set to all, mixed, or none.
  /// Built once as a library type (not type-embedded), so no TypeIdentifier.
  /// </summary>
  public enum MsoTriState
  {
    /// <summary>True.</summary>
    msoTrue = -1,
    /// <summary>False.</summary>
    msoFalse = 0,
    /// <summary>
    /// Not listed with a summary like the others; its value 1 differs from msoTrue, which is -1.
    /// </summary>
    msoCTrue = 1,
    /// <summary>True/false toggle.</summary>
    msoTriStateToggle = -3,
    /// <summary>Mixed.</summary>
    msoTriStateMixed = -2,
  }
}
