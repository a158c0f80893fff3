using System;
using System.Windows.Forms;
using ToolBrowser.DSUserControl;
using ToolBrowser.ObteRix;

namespace ToolBrowser.CommanForm
{
    /// <summary>
    /// Borderless cover shown over a browser form while an insert is saved and uploaded. It hosts
    /// the WPF WaitControl (ring and close button); where WPF is missing it stays a plain cover.
    /// </summary>
    public class WaitForm : Form
    {
        public WaitForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "WaitForm";
            try
            {
                HostWaitControl();
            }
            catch (Exception ex)
            {
                InfoLog.write("WaitForm: " + ex.Message, true);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HostWaitControl()
        {
            WaitControl control = new WaitControl();
            control.ParentForm = this;
            Controls.Add(new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = control });
        }
    }
}
