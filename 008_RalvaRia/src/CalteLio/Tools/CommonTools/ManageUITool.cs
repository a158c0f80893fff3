using RalvaRia;
using RalvaRia.CalteLio.ShowWindows;
using RalvaRia.CalteLio.Tools;
using RalvaRia.ObteRix;
using System;

namespace CalteLio.Tools.CommonTools
{
    /// <summary>
    /// Holds the lecture display windows as single instances shared by the whole app. They are
    /// created when this class is first touched, so that first access has to happen on the WPF UI
    /// thread.
    /// </summary>
    class ManageUITool
    {
        public static ShowMainWindow m_showwindow = new ShowMainWindow();

        public static BroadcastWindow m_staticbroadcasewindow = new BroadcastWindow();

        public static InClassLiveWindow m_inclassliveWindow = new InClassLiveWindow();

        /// <summary>
        /// Sends the owner reset and the close action to each window's own dispatcher, so this can be
        /// called from any thread. Any failure is logged and not rethrown.
        /// </summary>
        public static void ResetOwner()
        {
            try
            {
                TcpServerTool.m_tcpservertool.m_type = "";
                // Clears Owner before the window is closed, so closing it does not depend on, or
                // act on, a former owner window.
                ManageUITool.m_showwindow.Dispatcher.Invoke(delegate
                {
                    ManageUITool.m_showwindow.Owner = null;
                    ManageUITool.m_showwindow.OnMouseClickCloseBtn(null, null);
                });
                ManageUITool.m_inclassliveWindow.Dispatcher.Invoke(delegate
                {
                    ManageUITool.m_inclassliveWindow.Owner = null;
                    ManageUITool.m_inclassliveWindow.OnMouseClickCloseBtn(null, null);
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("ResetOwner:" + ex.Message + "StackTrace:" + ex.StackTrace, true);
            }
        }
    }
}
