/*
 * Queues screen commands from any thread and replays them one at a time on a timer to open, show,
 * close and update a DsScreen window. Each public method packs its arguments into an InfoClass and
 * enqueues it under a lock on m_InfoQue. The timer callback takes at most one command every 500 ms
 * and dispatches on its type. m_Style holds the current layout ("1", "4" or "6") and routes start,
 * stop and zoom commands to the matching ScreenEventTool state method. The window lives on its own
 * thread, so calls into it go through BeginInvoke when needed.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using static MiroVio.Tools.ScreenEventTool;

namespace MiroVio
{
    public class ManageScreen
    {
        /// <summary>
        /// Created once on the window thread and never set back to null, so after the first show
        /// every later command reuses the same form.
        /// </summary>
        DsScreen m_screen = null;

        /// <summary>
        /// Fires every 500 ms, starting as soon as it is constructed; no code here stops or
        /// disposes it.
        /// </summary>
        System.Threading.Timer m_Timer = null;

        /// <summary>
        /// Layout chosen by the last ShowScreenForm, or "1" after a close. The default "0" matches
        /// no case, so start, stop and zoom commands sent before any show are dropped.
        /// </summary>
        string m_Style = "0";

        /// <summary>
        /// Shared between caller threads and timer callbacks; every access locks on the queue
        /// itself.
        /// </summary>
        System.Collections.Generic.Queue<InfoClass> m_InfoQue = new System.Collections.Generic.Queue<InfoClass>();

        /// <summary>
        /// One queued command. Only the fields its type needs are set: num for a show, local, IP
        /// and name for start and stop, local and name for zoom; the rest stay null.
        /// </summary>
        struct InfoClass
        {
            public string type;
            public string num;
            public string local;
            public string IP;
            public string name;
        }

        public ManageScreen()
        {
            try
            {
                // If the timer cannot be created, the exception is swallowed and queued commands
                // are never processed.
                m_Timer = new System.Threading.Timer(timer_Elapsed, null, 0, 500);
            }
            catch (Exception)
            {
                
            }
        }


        /// <summary>
        /// Runs on a thread-pool thread. A threading timer can start a new callback while an
        /// earlier one is still running, so the dequeue is done under the lock and each command is
        /// taken exactly once. At two commands per second, a burst of enqueued commands drains
        /// slowly.
        /// </summary>
        void timer_Elapsed(object state)
        {
            InfoClass info = default(InfoClass);
            bool has;
            lock (m_InfoQue)
            {
                has = m_InfoQue.Count != 0;
                if (has) info = m_InfoQue.Dequeue();
            }
            if(has)
            {

                // Logs the command type to the trace listeners before dispatch.
                System.Diagnostics.Trace.WriteLine("收到的指令:" + info.type);

                switch (info.type)
                {
                    case "ShowScreenForm":

                        // The layout is stored before the window exists so that OpenScreen can
                        // apply it on the new thread.
                        m_Style = info.num;

                        if (m_screen==null)
                        {
                            // The form is created and shown modally on a dedicated thread, so
                            // ShowDialog runs its message loop there and does not block the timer.
                            var thread = new Thread(OpenScreen);
                            thread.Name = "OneScreenThread";
                            thread.Start();
                        }
                        else
                        {

                            // The timer thread does not own the form, so this usually takes the
                            // BeginInvoke path and the update runs later on the window thread.
                            if (m_screen.InvokeRequired)
                            {
                                m_screen.BeginInvoke(new MethodInvoker(() => {
                                    m_screen.WindowState = FormWindowState.Maximized;
                                    m_screen.SetState(m_Style);
                                }));
                            }
                            else
                            {
                                m_screen.WindowState = FormWindowState.Maximized;
                                m_screen.SetState(m_Style);
                            }
                        }


                        break;

                    case "CloseScreenForm":

                        CloseScreen();

                        // The style resets to single-screen after a close, so a later stop command
                        // is routed to SetOneScreenState until the next show.
                        m_Style = "1";

                        break;

                    case "StartPushScreen":

                        // Example: after ShowScreenForm("4"), StartPushScreen("2", ip, name)
                        // reaches SetFourScreenState("2", "start", ip, name). Styles other than 1,
                        // 4 and 6 match no case, and the command is dropped.
                        switch (m_Style)
                        {
                            case "1":

                                if (m_screen == null)
                                {
                                    return;
                                }
                                else
                                {
                                    if (m_screen.InvokeRequired)
                                    {
                                        m_screen.BeginInvoke(new MethodInvoker(() =>
                                        {
                                            m_screen.WindowState = FormWindowState.Maximized;
                                        }));
                                    }
                                    else
                                    {
                                        m_screen.WindowState = FormWindowState.Maximized;
                                    }
                                    // The state event is raised on the timer thread, not
                                    // marshalled, so its subscribers must handle their own thread
                                    // switching.
                                    Screen_Event_Tool.SetOneScreenState("start", info.IP,info.name);
                                }
                                break;

                            case "4":

                                Screen_Event_Tool.SetFourScreenState(info.local, "start", info.IP,info.name);

                                break;

                            case "6":

                                Screen_Event_Tool.SetSixScreenState(info.local, "start", info.IP,info.name);

                                break;
                        }
                        break;

                    case "StopPushScreen":

                        switch (m_Style)
                        {
                            case "1":

                                Screen_Event_Tool.SetOneScreenState("stop", info.IP, info.name);

                                break;

                            case "4":

                                Screen_Event_Tool.SetFourScreenState(info.local, "stop", info.IP,info.name);

                                break;

                            case "6":

                                Screen_Event_Tool.SetSixScreenState(info.local, "stop", info.IP, info.name);

                                break;
                        }

                        break;

                    case "Zoom_Big":

                        // Zoom applies only to the four- and six-panel layouts and sends an empty
                        // IP. In style 1 it is ignored.
                        switch (m_Style)
                        {
                            case "4":

                                Screen_Event_Tool.SetFourScreenState(info.local, "zoom_big","",info.name);

                                break;

                            case "6":

                                Screen_Event_Tool.SetSixScreenState(info.local, "zoom_big","",info.name);

                                break;
                        }

                        break;
                    case "Zoom_Small":

                        switch (m_Style)
                        {
                            case "4":

                                Screen_Event_Tool.SetFourScreenState(info.local, "zoom_small","",info.name);

                                break;

                            case "6":

                                Screen_Event_Tool.SetSixScreenState(info.local, "zoom_small","",info.name);

                                break;
                        }

                        break;


                    case "StopAllScreens":

                        // Closes the panels without minimizing the form or changing m_Style,
                        // unlike CloseScreenForm.
                        if (m_screen==null)
                        {
                            return;
                        }
                        else
                        {
                            if (m_screen.InvokeRequired)
                            {
                                m_screen.BeginInvoke(new MethodInvoker(() => {
                                    m_screen.CloseAllScreens();
                                }));
                            }
                            else
                            {
                                m_screen.CloseAllScreens();
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Entry point of the window thread. SetState runs before ShowDialog so the form opens with
        /// the chosen layout. ShowDialog blocks this thread until the dialog closes.
        /// </summary>
        void OpenScreen()
        {
            if(m_screen==null)
            {
                m_screen = new DsScreen();
            }

            m_screen.SetState(m_Style);
            m_screen.WindowState = FormWindowState.Maximized;
            m_screen.ShowDialog();
        }

        /// <summary>
        /// Minimizes the form and closes its panels instead of closing the form, so the next show
        /// can maximize the same form again. Does nothing if no window was ever opened.
        /// </summary>
        void CloseScreen()
        {
            if (m_screen == null)
            {
                return;
            }
            else
            {
                if(m_screen.InvokeRequired)
                {
                    m_screen.BeginInvoke(new MethodInvoker(() => {
                        m_screen.WindowState = FormWindowState.Minimized;
                        m_screen.CloseAllScreens();
                    }));
                }
                else
                {
                    m_screen.WindowState = FormWindowState.Minimized;
                    m_screen.CloseAllScreens();
                }
            }
        }



        /// <summary>
        /// Clearing first discards any commands still waiting, so the show is handled on the next
        /// tick without replaying stale pushes. The clear and the enqueue take the lock separately.
        /// </summary>
        public void ShowScreenForm(string num)
        {
            lock (m_InfoQue) m_InfoQue.Clear();

            InfoClass info = new InfoClass();
            info.type = "ShowScreenForm";
            info.num = num;

            lock (m_InfoQue) m_InfoQue.Enqueue(info);
        }

        /// <summary>
        /// Only enqueues. The effect depends on m_Style at the time the timer processes the
        /// command, not at the time of this call.
        /// </summary>
        public void StartPushScreen(string local,string IP,string name)
        {
            InfoClass info = new InfoClass();
            info.type = "StartPushScreen";
            info.local = local;
            info.IP = IP;
            info.name = name;
            lock (m_InfoQue) m_InfoQue.Enqueue(info);
        }

        public void StopPushScreen(string local, string IP, string name)
        {
            InfoClass info = new InfoClass();
            info.type = "StopPushScreen";
            info.local = local;
            info.IP = IP;
            info.name = name;
            lock (m_InfoQue) m_InfoQue.Enqueue(info);
        }

        /// <summary>
        /// IP is left unset; the dispatcher passes an empty string in its place.
        /// </summary>
        public void Zoom_Big(string local,string name)
        {
            InfoClass info = new InfoClass();
            info.type = "Zoom_Big";
            info.local = local;
            info.name = name;

            lock (m_InfoQue) m_InfoQue.Enqueue(info);
        }

        public void Zoom_Small(string local, string name)
        {
            InfoClass info = new InfoClass();
            info.type = "Zoom_Small";
            info.local = local;
            info.name = name;

            lock (m_InfoQue) m_InfoQue.Enqueue(info);
        }

        /// <summary>
        /// Also clears pending commands so the close is the next command handled.
        /// </summary>
        public void CloseScreenForm()
        {
            lock (m_InfoQue) m_InfoQue.Clear();

            InfoClass info = new InfoClass();
            info.type = "CloseScreenForm";
            lock (m_InfoQue) m_InfoQue.Enqueue(info);
        }

        /// <summary>
        /// Does not clear the queue, so this runs after any commands already waiting.
        /// </summary>
        public void StopAllScreens()
        {
            InfoClass info = new InfoClass();
            info.type = "StopAllScreens";
            lock (m_InfoQue) m_InfoQue.Enqueue(info);
        }
    }
}
