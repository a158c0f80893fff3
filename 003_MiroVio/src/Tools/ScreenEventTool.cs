/*
 * Relays screen commands and state updates between parts of the program through events on one
 * shared instance. Public methods raise events for show, push, zoom, stop and close requests, and
 * for reporting a panel state back with its style. Internal methods raise the one-, four- and
 * six-panel state events that ManageScreen calls from its timer. Each raiser checks for
 * subscribers first, so with none attached a call does nothing, and handlers run synchronously on
 * the caller's thread.
 */
namespace MiroVio.Tools
{
    public class ScreenEventTool
    {
        /// <summary>
        /// The single shared instance. ManageScreen reaches it through a static using, and the
        /// internal constructor keeps other assemblies from creating more.
        /// </summary>
        public static ScreenEventTool Screen_Event_Tool = new ScreenEventTool();

        public delegate void ScreenStateReturnHandle(string style,string local, string state, string ip,string name);
        public event ScreenStateReturnHandle ScreenStateReturn;

        public delegate void ShowScreenFormHandle(string num);
        public event ShowScreenFormHandle ShowScreenFormEvent;

        public delegate void StartPushScreenHandle(string local, string IP, string name);
        public event StartPushScreenHandle StartPushScreenEvent;

        public delegate void Zoom_BigHandle(string local, string name);
        public event Zoom_BigHandle Zoom_BigEvent;

        public delegate void Zoom_SmallHandle(string local, string name);
        public event Zoom_SmallHandle Zoom_SmallEvent;

        public delegate void StopPushScreenHandle(string local, string IP, string name);
        public event StopPushScreenHandle StopPushScreenEvent;

        public delegate void CloseScreenFormHandle();
        public event CloseScreenFormHandle CloseScreenFormEvent;

        public delegate void StopScreenHandle();
        public event StopScreenHandle StopScreenEvent;



        /// <summary>
        /// Internal events reach only subscribers inside this assembly. ManageScreen raises them
        /// with the state "start", "stop", "zoom_big" or "zoom_small".
        /// </summary>
        internal delegate void OneScreenStateHandle(string state,string ip, string name);
        internal event OneScreenStateHandle OneScreenState;

        internal delegate void FourScreenStateHandle(string local, string state,string ip, string name);
        internal event FourScreenStateHandle FourScreenState;

        internal delegate void SixScreenStateHandle(string local, string state, string ip, string name);
        internal event SixScreenStateHandle SixScreenState;

        /// <summary>
        /// Plain fields with no locking; nothing in this class reads or writes them.
        /// </summary>
        internal int MainTrueWidth;
        internal int MainTrueHeight;

        internal ScreenEventTool()
        { }

        public void ShowScreenForm(string num)
        {
            if (ShowScreenFormEvent!=null)
            {
                ShowScreenFormEvent(num);
            }
        }

        public void StartPushScreen(string local,string IP,string name)
        {
            if (StartPushScreenEvent!=null)
            {
                StartPushScreenEvent(local, IP,name);
            }
        }

        public void Zoom_Big(string local,string name)
        {
            if (Zoom_BigEvent!=null)
            {
                Zoom_BigEvent(local,name);
            }
        }

        public void Zoom_Small(string local, string name)
        {
            if (Zoom_SmallEvent!=null)
            {
                Zoom_SmallEvent(local,name);
            }
        }

        public void StopPushScreen(string local,string IP,string name)
        {
            if (StopPushScreenEvent != null)
            {
                StopPushScreenEvent(local,IP,name);
            }
        }

        public void CloseScreenForm()
        {
            if (CloseScreenFormEvent!=null)
            {
                CloseScreenFormEvent();
            }
        }

        /// <summary>
        /// Raises StopScreenEvent; the method name and the event name differ.
        /// </summary>
        public void StopScreens()
        {
            if(StopScreenEvent !=null)
            {
                StopScreenEvent();
            }
        }

        /// <summary>
        /// Passes all five values to ScreenStateReturn unchanged and in the same order.
        /// </summary>
        public void ScreenStateReturnBack(string style,string local,string state,string ip,string name)
        {
            if (ScreenStateReturn!=null)
            {
                ScreenStateReturn(style, local, state, ip, name);
            }
        }

        /// <summary>
        /// Called from ManageScreen's timer callback, so its handlers run on a thread-pool thread
        /// rather than on the window thread.
        /// </summary>
        internal void SetOneScreenState(string state,string ip, string name)
        {
            if (OneScreenState != null)
            {
                OneScreenState(state, ip,name);
            }
        }

        /// <summary>
        /// local is forwarded unchanged from the queued command; its meaning is left to the
        /// handler.
        /// </summary>
        internal void SetFourScreenState(string local, string state, string ip,string name)
        {
            if (FourScreenState != null)
            {
                FourScreenState(local, state, ip, name);
            }
        }

        internal void SetSixScreenState(string local, string state, string ip, string name)
        {
            if (SixScreenState != null)
            {
                SixScreenState(local, state, ip, name);
            }
        }
    }
}
