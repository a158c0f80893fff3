// Stand-in for the PowerPoint interop type Effect, named by the slide-show event handlers of the
// main program (008) (not the real Office interop). It carries nothing.
namespace Microsoft.Office.Interop.PowerPoint
{
    public partial class Effect { }
}
