// Stand-in for the PowerPoint host's Application object (Microsoft.Office.Interop.PowerPoint);
// not the real Office interop library and not PowerPoint. It renders nothing: it keeps the
// presentations opened through it and reports what it is asked to do on the console.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// The ProgId lets Mono's Interaction.GetObject/CreateObject("PowerPoint.Application") find
    /// this class in the program's folder.
    /// </summary>
    [ProgId("PowerPoint.Application")]
    public partial class Application
    {
        /// <summary>The presentations opened in this instance.</summary>
        public Presentations Presentations { get; } = new PresentationsStandIn();
    }
}
