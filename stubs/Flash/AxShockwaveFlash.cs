// Stand-in for the Flash Player ActiveX wrapper AxShockwaveFlashObjects.AxShockwaveFlash (aximp
// output over Flash.ocx). It is NOT the real library and plays nothing: it is a plain WinForms
// control that keeps the movie path and flash vars it is given and answers CallFunction with an
// empty reply, so the programs that host it can run where no Flash Player is registered.
// Only the members that the callers use are here; the classes are partial so other parts can add theirs.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public delegate void _IShockwaveFlashEvents_FlashCallEventHandler(object sender, _IShockwaveFlashEvents_FlashCallEvent e);

    /// <summary>Arguments of the FlashCall event: the XML request the movie sent.</summary>
    public partial class _IShockwaveFlashEvents_FlashCallEvent
    {
        public string request;

        public _IShockwaveFlashEvents_FlashCallEvent(string request)
        {
            this.request = request;
        }
    }

    public partial class AxShockwaveFlash : Control, ISupportInitialize
    {
        /// <summary>Path or URL of the movie; kept as given.</summary>
        public virtual string Movie { get; set; } = "";

        /// <summary>Variables passed to the movie; kept as given.</summary>
        public virtual string FlashVars { get; set; } = "";

        /// <summary>Saved state of the ActiveX control (from the form's resources); kept as given.</summary>
        [Browsable(false)]
        public AxHost.State OcxState { get; set; }

        public event _IShockwaveFlashEvents_FlashCallEventHandler FlashCall;

        /// <summary>No movie runs here, so no ActionScript function answers: the reply is empty.</summary>
        public virtual string CallFunction(string request)
        {
            return "";
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
