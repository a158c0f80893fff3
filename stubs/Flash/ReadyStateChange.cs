// Stand-in for the Flash ActiveX ready-state event the main program (008) subscribes to (not the
// real library). No movie loads here, so the event is never raised.
namespace AxShockwaveFlashObjects
{
    public delegate void _IShockwaveFlashEvents_OnReadyStateChangeEventHandler(object sender, _IShockwaveFlashEvents_OnReadyStateChangeEvent e);

    public partial class _IShockwaveFlashEvents_OnReadyStateChangeEvent
    {
    }

    public partial class AxShockwaveFlash
    {
        public event _IShockwaveFlashEvents_OnReadyStateChangeEventHandler OnReadyStateChange;
    }
}
