/*
 * Lets code on a WPF dispatcher thread process queued work without returning to the main loop.
 * Each method queues a callback that clears a nested frame's Continue flag, then pushes that frame
 * so the dispatcher keeps handling messages until the callback runs. The methods differ in the
 * callback's priority and in whether the call waits for it.
 */
using System;
using System.Security.Permissions;
using System.Windows.Threading;

namespace RalvaRia.ObteRix
{
    public static class DispatcherHelper
    {
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            // Background priority runs after all higher-priority work, so pending input and
            // rendering are handled before the frame exits.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(ExitFrames), frame);
            try
            {
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
        /// <summary>
        /// 增加解决UI阻塞函数
        /// </summary>
        public static void DoEvents1()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal,
                new DispatcherOperationCallback(ExitFrames), frame);
            try
            {
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException)
            {
            }
        }
        /// <summary>
        /// 增加异步转同步函数
        /// </summary>
        public static void DoEvents2()
        {
            // Invoke waits for ExitFrames to finish before returning, so Continue is already false
            // when the frame is pushed below.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Normal,
                new DispatcherOperationCallback(ExitFrames), frame);
            try
            {
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
