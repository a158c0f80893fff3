// Stand-in for the PowerPoint and Office interop enums and types the main program (008) names (not
// the real Office interop).
namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpAlertLevel { ppAlertsNone = 1, ppAlertsAll = 2 }

    public enum PpSlideShowRangeType { ppShowAll = 1, ppShowSlideRange = 2, ppShowNamedSlideShow = 3 }

    public enum PpSlideShowAdvanceMode { ppSlideShowManualAdvance = 1, ppSlideShowUseSlideTimings = 2, ppSlideShowRehearseNewTimings = 3 }

    public partial interface _Slide { }
}

namespace Microsoft.Office.Core
{
    public partial class CommandBar { }
}
