/*
 * Static events form a process-wide channel: any code can raise a status text or a
 * close-all-screens request, and every subscriber receives it.
 */
namespace ObviBex
{
    public static class StaticExceptionTool
    {
        public static event CloseScreenEventDelegate StaticCloseMessageEvent;
        public delegate void CloseScreenEventDelegate();

        public static event StateMessageEventDelegate StaticStateMessageEvent;
        public delegate void StateMessageEventDelegate(string msg);
        public static void SendStateMessage(string msg)
        {
            // With no subscribers, ?.Invoke does nothing.
            StaticStateMessageEvent?.Invoke(msg);
        }

        public static void CloseAllScreens()
        {
            StaticCloseMessageEvent?.Invoke();
        }
    }
}
