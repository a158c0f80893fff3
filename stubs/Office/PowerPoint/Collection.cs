// Stand-in for the PowerPoint interop's Collection base interface; not the real Office interop
// library. It adds nothing beyond enumeration; members can be added in another partial file.
using System.Collections;

namespace Microsoft.Office.Interop.PowerPoint
{
    public partial interface Collection : IEnumerable
    {
    }
}
